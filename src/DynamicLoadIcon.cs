using UnityEngine;

/// <summary>
/// On an icon widget whose texture is loaded at run time: CacheTexInfo remembers the texture the
/// widget shows; while the widget is hidden the texture is let go, and it comes back when the
/// widget shows again.
/// </summary>
public class DynamicLoadIcon : MonoBehaviour
{
    private Texture m_cache_tex;

    public void CacheTexInfo()
    {
        UITexture ui_tex = GetComponent<UITexture>();
        if (ui_tex != null)
        {
            m_cache_tex = ui_tex.mainTexture;
        }
    }

    private void OnEnable()
    {
        UITexture ui_tex = GetComponent<UITexture>();
        if (ui_tex != null && m_cache_tex != null && ui_tex.mainTexture == null)
        {
            ui_tex.mainTexture = m_cache_tex;
        }
    }

    private void OnDisable()
    {
        UITexture ui_tex = GetComponent<UITexture>();
        if (ui_tex != null && m_cache_tex != null && ui_tex.mainTexture == m_cache_tex)
        {
            ui_tex.mainTexture = null;
        }
    }
}
