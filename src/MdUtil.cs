using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Moves between the scenes (the town, the world map, the server map, the dragon's lair), closes
/// windows, checks map coordinates and asks before gems are spent. Scenes and windows are plugins:
/// each is opened and closed with its "Plugin:action_open" and "Plugin:action_close" messages.
/// </summary>
public class MdUtil
{
    public const string MAIN_SCENE = "FreeMap";
    public const string WORLD_SCENE = "WorldMap";
    public const string SERVER_SCENE = "ServerMap";
    public const string DRAGON_SCENE = "DragonScene";

    /// <summary>
    /// The world map of a server, in tiles (x from 1 to 500, y from 1 to 1200, as the map blocks
    /// are laid out).
    /// </summary>
    public const int WORLD_MAP_WIDTH = 500;
    public const int WORLD_MAP_HEIGHT = 1200;

    /// <summary>
    /// The windows that belong to the main scene and stay open when the others close (as
    /// WindowManager keeps them).
    /// </summary>
    private static readonly string[] s_main_scene_window = { "Main", "MainMetro", "Effect" };

    /// <summary>
    /// The guides' windows: a guide closes the windows under it as it opens, and stays.
    /// </summary>
    private static readonly string[] s_guide_window = { "QuestGuide", "NewHandGuide" };

    #region scenes
    /// <summary>
    /// Opens plugin with map. Another scene than the current one opens through the Cloud window,
    /// which closes the current scene behind its clouds; the current scene opens again at once.
    /// </summary>
    private static void SwitchScene(string plugin, Hashtable map)
    {
        if (SceneManager.GetCurScene() == plugin)
        {
            MsgManager.Broadcast(MsgHelper.Action(plugin, "action_open"), map);
            return;
        }
        Hashtable cloud_map = new Hashtable();
        cloud_map.Add("new_scene", plugin);
        cloud_map.Add("scene_param", map);
        MsgManager.Broadcast(MsgHelper.Action("Cloud", "action_open"), cloud_map);
    }

    /// <summary>
    /// To the town, with its main interface.
    /// </summary>
    public static void SwitchToMainScene()
    {
        SwitchScene(MAIN_SCENE, new Hashtable());
        OpenMain(0);
    }

    /// <summary>
    /// Tells the main window the scene shown, as MainCtl's scene_type: 0 the town, 1 the world
    /// map, 2 the map of the servers.
    /// </summary>
    private static void OpenMain(int scene_type)
    {
        Hashtable map = new Hashtable();
        map.Add("scene_type", scene_type);
        MsgManager.Broadcast(MsgHelper.Action("Main", "action_open"), map);
    }

    /// <summary>
    /// To the world map of the current map server, centred on (x, y) when given (0 keeps the
    /// map where it was); offs_center shifts the centre for a march, open_tip opens the tile's
    /// tip there.
    /// </summary>
    public static void SwitchToWorldMap(int x = 0, int y = 0, bool offs_center = false, bool open_tip = false, bool close_windows = false)
    {
        if (close_windows)
        {
            CloseAllWindow(string.Empty);
        }
        Hashtable map = new Hashtable();
        if (x != 0 || y != 0)
        {
            Coord coord = new Coord();
            coord.m_x = x;
            coord.m_y = y;
            map.Add("cur_coord", coord);
        }
        map.Add("offs_center", offs_center);
        map.Add("open_tip", open_tip);
        SwitchScene(WORLD_SCENE, map);
        OpenMain(1);
    }

    /// <summary>
    /// To the world map of server sid at (x, y): isLocate opens the tile's tip, isAction centres
    /// for a march. False, and no move, when the server or the coordinate is not valid.
    /// </summary>
    public static bool SwitchToWorldMap(int sid, int x, int y, bool isLocate = true, bool isAction = false)
    {
        if (!CheckVaild(sid, x, y))
        {
            return false;
        }
        MapModel.SetMapSvrId(sid);
        SwitchToWorldMap(x, y, isAction, isLocate, false);
        return true;
    }

    /// <summary>
    /// To the map of the servers, on server sid (-1 for the current map server); locate_self
    /// centres it on the player's own server instead. False when sid is not a server.
    /// </summary>
    public static bool SwitchToServerMap(int sid = -1, bool locate_self = true)
    {
        if (sid == -1)
        {
            sid = locate_self ? UserData.GetServerId() : MapModel.GetMapSvrId();
        }
        if (!CheckSvrIdVaild(sid))
        {
            return false;
        }
        Hashtable map = new Hashtable();
        map.Add("sid", sid);
        SwitchScene(SERVER_SCENE, map);
        OpenMain(2);
        return true;
    }

    /// <summary>
    /// To the map of the servers, centred on the server tile (x, y) (of server sid when given).
    /// </summary>
    public static void SwitchToServerMap(int x, int y, bool open_tip = false, int sid = -1)
    {
        Hashtable map = new Hashtable();
        Coord coord = new Coord();
        coord.m_x = x;
        coord.m_y = y;
        map.Add("cur_coord", coord);
        map.Add("open_tip", open_tip);
        map.Add("sid", sid == -1 ? MapModel.GetMapSvrId() : sid);
        SwitchScene(SERVER_SCENE, map);
        OpenMain(2);
    }

    public static void SwitchToDargonScene()
    {
        SwitchScene(DRAGON_SCENE, new Hashtable());
    }

    /// <summary>
    /// Opens the tip of the world map tile at coord, the one the map is centred on, when the world
    /// map shows (from another scene the map's open selects it once there).
    /// </summary>
    public static void SelectCenterChild(Coord coord)
    {
        if (SceneManager.GetCurScene() != WORLD_SCENE || !CheckCoordVaild(coord.m_x, coord.m_y, false))
        {
            return;
        }
        Hashtable map = new Hashtable();
        map.Add("position_id", CityModel.CoordToId(coord));
        MsgManager.Broadcast(MsgHelper.Action("WorldmapTile", "action_open"), map);
    }
    #endregion

    #region coordinates
    /// <summary>
    /// Whether (x, y) lies on the world map. It opens no prompt, whatever show_tip says: the map
    /// layers ask it for every cell around the camera, off the map too, and a caller that tells
    /// the player opens its own.
    /// </summary>
    public static bool CheckCoordVaild(int x, int y, bool show_tip = true)
    {
        return x >= 1 && x <= WORLD_MAP_WIDTH && y >= 1 && y <= WORLD_MAP_HEIGHT;
    }

    /// <summary>
    /// Whether sid is a server of the server list or the super throne's.
    /// </summary>
    public static bool CheckSvrIdVaild(int sid)
    {
        if (sid == Const.SUPER_THRONE_SVR_ID)
        {
            return true;
        }
        return sid > 0 && ServerModel.GetTileBySvrId(sid).m_is_valid;
    }

    public static bool CheckVaild(int sid, int x, int y)
    {
        if (!CheckSvrIdVaild(sid))
        {
            MsgUtil.OpenErrorWindow(GetCoordErrorDesc());
            return false;
        }
        return CheckCoordVaild(x, y, true);
    }

    public static string GetCoordErrorDesc()
    {
        return DocmData.GetErrorDesc((int)ERR_CODE.COORD_NOT_EXIST);
    }
    #endregion

    #region windows
    private static bool IsMainSceneWindow(string plugin)
    {
        for (int i = 0; i < s_main_scene_window.Length; i++)
        {
            if (plugin == s_main_scene_window[i])
            {
                return true;
            }
        }
        return false;
    }

    private static string ToPlugin(string window_name)
    {
        if (window_name != null && window_name.EndsWith(WindowManager.WINDOW_END))
        {
            return window_name.Substring(0, window_name.Length - WindowManager.WINDOW_END.Length);
        }
        return window_name;
    }

    /// <summary>
    /// Closes every open window but those of the main scene, the guides' and the one named by
    /// except (plugin or window name); with keep_cloud also the clouds of a change of scene.
    /// </summary>
    public static void CloseAllWindow(string except = "", bool keep_cloud = false)
    {
        string except_plugin = ToPlugin(except);
        List<Transform> window_list = WindowManager.GetActiveWindow();
        for (int i = 0; i < window_list.Count; i++)
        {
            string plugin = ToPlugin(window_list[i].name);
            if (IsMainSceneWindow(plugin) || plugin == except_plugin || System.Array.IndexOf(s_guide_window, plugin) >= 0 || (keep_cloud && plugin == "Cloud"))
            {
                continue;
            }
            MsgManager.Broadcast(MsgHelper.Action(plugin, "action_close"), new Hashtable());
        }
    }

    /// <summary>
    /// Destroys every window but those of the main scene and the ones listed (plugin or window
    /// names); the next action_open makes them again.
    /// </summary>
    public static void RemoveAllWindow(List<string> except_list = null)
    {
        List<Transform> window_list = WindowManager.GetAllWindow();
        for (int i = 0; i < window_list.Count; i++)
        {
            string plugin = ToPlugin(window_list[i].name);
            if (IsMainSceneWindow(plugin))
            {
                continue;
            }
            if (except_list != null && (except_list.Contains(plugin) || except_list.Contains(window_list[i].name)))
            {
                continue;
            }
            WindowManager.RemoveWindow(window_list[i].name);
        }
    }

    /// <summary>
    /// Closes the windows opened over the map, but the one named by except: all the open windows
    /// but those of the main scene and the clouds of a change of scene, which a popup opened as the
    /// map comes (WorldMapView's tip) leaves to end the change.
    /// </summary>
    public static void CloseOtherMapWindow(string except = "")
    {
        CloseAllWindow(except, true);
    }

    public static bool IsOnlyMainSceneOpen()
    {
        return WindowManager.IsOnlyMainSceneOpen();
    }

    /// <summary>
    /// A pop window may show: the game is loaded, no guide runs and no other window is open.
    /// </summary>
    public static bool CanPopWindow()
    {
        return DataManager.LoginOver && !GuideModel.IsGuideing() && WindowManager.IsOnlyMainSceneOpen();
    }

    /// <summary>
    /// A promotion may pop up: as CanPopWindow, and only in the town.
    /// </summary>
    public static bool CanPopIapWindow()
    {
        return CanPopWindow() && SceneManager.GetCurScene() == MAIN_SCENE;
    }

    public static bool CanPopBountyRewardWindow()
    {
        return CanPopWindow();
    }

    /// <summary>
    /// A special guide may start: the game is loaded, the first guide is over, the town shows.
    /// </summary>
    public static bool CanPopSpGuideWindow()
    {
        return DataManager.LoginOver && !GuideModel.IsGuideing() && SceneManager.GetCurScene() == MAIN_SCENE;
    }
    #endregion

    #region prompts
    /// <summary>
    /// Asks before gems are spent: a prompt whose confirm button broadcasts ok_callback with
    /// param; title and the button labels replace the prompt's own where given.
    /// </summary>
    public static void ConsumeRemind(string ok_callback, string content, Hashtable param = null, string title = "", string left_lb = "", string right_lb = "")
    {
        Hashtable msg = new Hashtable();
        msg.Add("prompt_type", (int)PROMPT_INFO_TYPE.BB_SUGGEST_OK);
        msg.Add("content", content);
        if (!string.IsNullOrEmpty(title))
        {
            msg.Add("title", title);
        }
        msg.Add("right_callback", ok_callback);
        msg.Add("left_callback", string.Empty);
        if (!string.IsNullOrEmpty(left_lb))
        {
            msg.Add("left_btn_lb", left_lb);
        }
        if (!string.IsNullOrEmpty(right_lb))
        {
            msg.Add("right_btn_lb", right_lb);
        }
        msg.Add("call_back_param", param == null ? new Hashtable() : param);
        MsgManager.Broadcast(MsgHelper.Action("PromptInfo", "action_open"), msg);
    }

    /// <summary>
    /// The callback message and its params as the prompts take them.
    /// </summary>
    public static Hashtable CallBackHash(string callback, Hashtable param)
    {
        Hashtable hash = new Hashtable();
        hash.Add("ok_callback", callback);
        hash.Add("call_back_param", param == null ? new Hashtable() : param);
        return hash;
    }

    /// <summary>
    /// Opens a mail to the purchase support, with the player's ids for them to find the purchase.
    /// </summary>
    public static void IapMail()
    {
        HelpItem mail_info = MailModel.GetChargeMailInfo();
        string mail_address = MailModel.GetSupportMailAddress(UserData.GetServerId());
        string body = "\n\n\nfrom:" + UserData.GetUserName() + ", SID:" + UserData.GetServerId()
            + ", UID:" + UserData.GetUserId() + ", ACCOUNT:" + AccountUtil.AccountMail
            + ", platform:" + Util.GetPlatform() + "\n" + mail_info.m_content;
        string url = "mailto:" + mail_address + "?&subject=" + mail_info.m_title + "&body=" + body;
        Application.OpenURL(System.Uri.EscapeUriString(url));
    }

    /// <summary>
    /// The server did not accept a promotion's purchase.
    /// </summary>
    public static void IapPromoteServerPurchaseFail()
    {
        OpenIapError(ERR_CODE.SERVER_PURCHASE_FAIL, MsgHelper.Action("Iap", "action_mail"));
    }

    /// <summary>
    /// A promotion could not be bought again; the shop opens instead.
    /// </summary>
    public static void IapPromoteDefaultMorePurchaseFail()
    {
        OpenIapError(ERR_CODE.APPLE_PURCHASE_FAIL, MsgHelper.Action("Iap", "action_open"));
    }

    /// <summary>
    /// A new promotion could not be bought; its window closes.
    /// </summary>
    public static void IapPromoteDefaultNewMorePurchaseFail()
    {
        List<Transform> window_list = WindowManager.GetActiveWindow();
        for (int i = 0; i < window_list.Count; i++)
        {
            if (window_list[i].name.StartsWith("IapPromote"))
            {
                MsgManager.Broadcast(MsgHelper.Action(ToPlugin(window_list[i].name), "action_close"), new Hashtable());
            }
        }
        OpenIapError(ERR_CODE.APPLE_PURCHASE_FAIL, string.Empty);
    }

    private static void OpenIapError(ERR_CODE err, string ok_callback)
    {
        Hashtable msg = new Hashtable();
        msg.Add("content", DocmData.GetErrorDesc((int)err));
        if (!string.IsNullOrEmpty(ok_callback))
        {
            msg.Add("ok_callback", ok_callback);
        }
        MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), msg);
    }

    /// <summary>
    /// Asks for the static data that changed (the "update" request).
    /// </summary>
    public static void RequestUpdate()
    {
        MdNetParam param = new MdNetParam(Const.s_static_url, "update", (int)REQUEST_TYPE.UPDATE);
        NetProtocol.AsyncRequest(param);
    }
    #endregion
}
