using UnityEngine;

/// <summary>
/// Helpers for the 3D models that windows show (the dragon in its upgrade, player info and jail
/// windows).
/// </summary>
public class ShaderUtil
{
    /// <summary>
    /// NGUI draws a window's widgets in the transparent queue from 3000 up; a model put into a
    /// window draws after them, so it stands in front of the window's background.
    /// </summary>
    public const int UI_MODEL_RENDER_QUEUE = 3100;

    /// <summary>
    /// Makes a model loaded into a window draw with the window: every material of its renderers
    /// goes to the queue after the window's widgets.
    /// </summary>
    public static void FixDragonModel(Transform model)
    {
        if (model == null)
        {
            return;
        }
        Renderer[] renderers = model.GetComponentsInChildren<Renderer>(true);
        for (int i = 0; i < renderers.Length; i++)
        {
            Material material = renderers[i].sharedMaterial;
            if (material != null)
            {
                material.renderQueue = UI_MODEL_RENDER_QUEUE;
            }
        }
    }
}
