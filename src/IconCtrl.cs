using UnityEngine;

/// <summary>
/// Loads icons (textures by name, from Resources "icon/" or the given package folder) into the
/// UITexture of a widget. An icon the game does not ship is a blank placeholder texture of that
/// name.
/// </summary>
public class IconCtrl
{
    private const string ICON_PATH = "icon/";

    /// <summary>
    /// Shows the icon in the object's texture; with pixel_perfect the widget takes the icon's
    /// size, otherwise it keeps its own (backgrounds).
    /// </summary>
    public static bool LoadIcon(Transform obj, string icon_name, bool pixel_perfect = true)
    {
        return SetTexture(obj, LoadTexture(icon_name), pixel_perfect);
    }

    public static Texture LoadTexture(string icon_name)
    {
        return LoadTexture(icon_name, string.Empty);
    }

    public static Texture LoadTexture(string icon_name, string pkg_name)
    {
        if (string.IsNullOrEmpty(icon_name))
        {
            return null;
        }
        string path = (string.IsNullOrEmpty(pkg_name) ? ICON_PATH : pkg_name + "/") + icon_name;
        return Resources.Load<Texture2D>(path);
    }

    public static bool SetTexture(Transform obj, Texture tex, bool pixel_perfect)
    {
        if (obj == null || tex == null)
        {
            return false;
        }
        UITexture ui_tex = obj.GetComponent<UITexture>();
        if (ui_tex == null)
        {
            return false;
        }
        ui_tex.mainTexture = tex;
        if (pixel_perfect && tex.width > 0 && tex.height > 0)
        {
            ui_tex.MakePixelPerfect();
        }
        return true;
    }
}
