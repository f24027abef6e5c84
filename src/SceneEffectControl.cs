using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The effects a server's theme lays over a scene (the op_svr_conf "theme" list that
/// SceneEffectModel reads): each theme shows its scene effect among the scene's objects and its
/// camera effect before the camera for its duration, then the next one; after the last the first
/// comes again. A theme of no duration stays. The world map (SceneEffectType.WORLD_MAP_SCENE_EFFECT)
/// shows only the camera effects, as its ground moves under the camera.
/// </summary>
public class SceneEffectControl : MonoBehaviour
{
    private const string EFFECT_PATH = "animation/";

    private Transform m_scene_effect_root;
    private Transform m_camera_effect_root;
    private SceneEffectType m_effect_type = SceneEffectType.MAIN_SCENE_EFFECT;
    private int m_layer;
    private List<SceneEffectParam> m_param_list = new List<SceneEffectParam>();

    /// <summary>
    /// scene_root takes the scene effects, camera_root the camera effects; effect_type is a
    /// SceneEffectType; the effects are drawn on layer.
    /// </summary>
    public void Init(Transform scene_root, Transform camera_root, int effect_type, int layer)
    {
        m_effect_type = (SceneEffectType)effect_type;
        m_layer = layer;
        m_scene_effect_root = CreateRoot(scene_root, "scene_effect_root");
        m_camera_effect_root = CreateRoot(camera_root, "camera_effect_root");
    }

    private Transform CreateRoot(Transform parent, string name)
    {
        if (parent == null)
        {
            return null;
        }
        GameObject root = new GameObject(name);
        root.transform.parent = parent;
        root.transform.localPosition = Vector3.zero;
        root.transform.localScale = Vector3.one;
        root.layer = m_layer;
        return root.transform;
    }

    /// <summary>
    /// Reads the themes again and shows them from the first.
    /// </summary>
    public void RefreshSceneEffect()
    {
        StopCoroutine("PlaySceneEffect");
        ClearEffect();
        m_param_list = SceneEffectModel.GetSceneEffectParamList();
        if (m_param_list.Count > 0 && gameObject.activeInHierarchy)
        {
            StartCoroutine("PlaySceneEffect");
        }
    }

    private IEnumerator PlaySceneEffect()
    {
        int index = 0;
        while (m_param_list.Count > 0)
        {
            SceneEffectParam param = m_param_list[index % m_param_list.Count];
            ShowEffect(param);
            if (param.duration <= 0f)
            {
                yield break;
            }
            yield return new WaitForSeconds(param.duration);
            ClearEffect();
            index = (index + 1) % m_param_list.Count;
        }
    }

    private void ShowEffect(SceneEffectParam param)
    {
        if (m_effect_type != SceneEffectType.WORLD_MAP_SCENE_EFFECT)
        {
            LoadEffect(m_scene_effect_root, param.scene_effect_prefab);
        }
        LoadEffect(m_camera_effect_root, param.camera_effect_prefab);
    }

    private void LoadEffect(Transform root, string prefab_name)
    {
        if (root == null || string.IsNullOrEmpty(prefab_name))
        {
            return;
        }
        GameObject effect = ResourceManager.LoadAnimation(root, EFFECT_PATH + prefab_name);
        if (effect != null)
        {
            Util.SetLayer(effect, m_layer);
        }
    }

    private void ClearEffect()
    {
        ClearRoot(m_scene_effect_root);
        ClearRoot(m_camera_effect_root);
    }

    private static void ClearRoot(Transform root)
    {
        if (root == null)
        {
            return;
        }
        while (root.childCount > 0)
        {
            Object.DestroyImmediate(root.GetChild(0).gameObject);
        }
    }
}
