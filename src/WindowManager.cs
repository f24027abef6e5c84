using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The windows that Manager has made, by plugin name. A window object is named plugin +
/// WINDOW_END; it counts as open while its object is active.
/// </summary>
public class WindowManager
{
    public const string WINDOW_END = "_uiwindow";

    /// <summary>
    /// The windows that belong to the main scene and stay open with it.
    /// </summary>
    private static readonly string[] s_main_scene_window = { "Main", "MainMetro", "Effect" };

    private static Dictionary<string, Transform> s_window_dic = new Dictionary<string, Transform>();
    /// <summary>
    /// Window names in the order the windows were made.
    /// </summary>
    private static List<string> s_window_list = new List<string>();

    public static void AddWindow(string plugin, Transform trans)
    {
        if (!s_window_dic.ContainsKey(plugin))
        {
            s_window_list.Add(plugin);
        }
        s_window_dic[plugin] = trans;
    }

    public static void RemoveWindowRecord(string plugin)
    {
        if (s_window_dic.Remove(plugin))
        {
            s_window_list.Remove(plugin);
        }
    }

    public static void Clear()
    {
        s_window_dic.Clear();
        s_window_list.Clear();
    }

    /// <summary>
    /// Whether the plugin's window (plugin name, or window name with WINDOW_END) is open.
    /// </summary>
    public static bool GetActive(string plugin)
    {
        Transform trans = GetPluginTrans(plugin);
        return trans != null && trans.gameObject.activeSelf;
    }

    /// <summary>
    /// The plugin's window, null while it has not been made.
    /// </summary>
    public static Transform GetPluginTrans(string plugin)
    {
        if (string.IsNullOrEmpty(plugin))
        {
            return null;
        }
        if (plugin.EndsWith(WINDOW_END))
        {
            plugin = plugin.Substring(0, plugin.Length - WINDOW_END.Length);
        }
        Transform trans;
        if (!s_window_dic.TryGetValue(plugin, out trans) || trans == null)
        {
            return null;
        }
        return trans;
    }

    /// <summary>
    /// Every window made, in the order they were made.
    /// </summary>
    public static List<Transform> GetAllWindow()
    {
        List<Transform> list = new List<Transform>();
        for (int i = 0; i < s_window_list.Count; i++)
        {
            Transform trans = GetPluginTrans(s_window_list[i]);
            if (trans != null)
            {
                list.Add(trans);
            }
        }
        return list;
    }

    /// <summary>
    /// The open windows, in the order they were made.
    /// </summary>
    public static List<Transform> GetActiveWindow()
    {
        List<Transform> list = GetAllWindow();
        list.RemoveAll(t => !t.gameObject.activeSelf);
        return list;
    }

    /// <summary>
    /// The plugin name of the window that trans lies in, string.Empty when it is in none.
    /// </summary>
    public static string GetWindowName(Transform trans)
    {
        for (Transform t = trans; t != null; t = t.parent)
        {
            if (t.name.EndsWith(WINDOW_END))
            {
                return t.name.Substring(0, t.name.Length - WINDOW_END.Length);
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// Destroys the window (by window name, e.g. "Login_uiwindow"); a later action_open makes
    /// it again.
    /// </summary>
    public static void RemoveWindow(string window_name)
    {
        Transform trans = GetPluginTrans(window_name);
        if (trans == null)
        {
            return;
        }
        Manager.DestroyPluginObj(trans.name.Substring(0, trans.name.Length - WINDOW_END.Length));
    }

    /// <summary>
    /// True when no window is open but those of the main scene.
    /// </summary>
    public static bool IsOnlyMainSceneOpen()
    {
        List<Transform> list = GetActiveWindow();
        for (int i = 0; i < list.Count; i++)
        {
            if (!IsMainSceneWindow(list[i].name))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// True when that window (window name) is open and no other but those of the main scene.
    /// </summary>
    public static bool IsOnlyOpenWithWindow(string window_name)
    {
        if (!GetActive(window_name))
        {
            return false;
        }
        List<Transform> list = GetActiveWindow();
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].name != window_name && !IsMainSceneWindow(list[i].name))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Whether one of the forge windows ("Forge...") is open.
    /// </summary>
    public static bool IsForgeTypeWindowOpen()
    {
        return IsTypeWindowOpen("Forge");
    }

    /// <summary>
    /// Whether one of the medicament windows (refining, activating, packs ...) is open.
    /// </summary>
    public static bool IsRefineMedicanetTypeWindowOpen()
    {
        return IsTypeWindowOpen("Medicament");
    }

    /// <summary>
    /// Whether one of the promotion windows ("IapPromote...") is open.
    /// </summary>
    public static bool GetIapPromoteActive()
    {
        List<Transform> list = GetActiveWindow();
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].name.StartsWith("IapPromote"))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Whether the main bar (MainMetro) is raised above this window when it opens: the ordinary
    /// windows, not the main scene's own, not the promotion layer and not scenes.
    /// </summary>
    public static bool NeedAdjustOffsetUpWindow(Transform window_trans)
    {
        if (window_trans == null || !window_trans.name.EndsWith(WINDOW_END))
        {
            return false;
        }
        string plugin = window_trans.name.Substring(0, window_trans.name.Length - WINDOW_END.Length);
        return Manager.GetParentIndex(plugin) == Manager.PARENT_WINDOW && !IsMainSceneWindow(window_trans.name);
    }

    private static bool IsTypeWindowOpen(string part)
    {
        List<Transform> list = GetActiveWindow();
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].name.Contains(part))
            {
                return true;
            }
        }
        return false;
    }

    private static bool IsMainSceneWindow(string window_name)
    {
        for (int i = 0; i < s_main_scene_window.Length; i++)
        {
            if (window_name == s_main_scene_window[i] + WINDOW_END)
            {
                return true;
            }
        }
        return false;
    }
}
