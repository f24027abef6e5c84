/*
 * Drives a main menu bar that shows badge counts and keeps itself drawn above full-screen windows.
 * action_init subscribes to data, menu and window messages, and each one is routed by name to a
 * handler coroutine of this controller. Count handlers read the quest, item, alliance and mail
 * models, store the results with AddParam and pass them to RenderView. The window-open and
 * window-close handlers share the static full-screen name list and the m_is_open flag, and use
 * them to move this bar's window depth up or down. Button handlers play a click sound, then
 * broadcast open or reset messages to other plugins or switch scenes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MainMetroCtl : WindowBaseCtl
{
    /// <summary>
    /// Names of windows that the open handler has judged full-screen, shared by every instance.
    /// Names are only added, never removed, so the close handler also checks activeSelf before
    /// counting an entry.
    /// </summary>
    private static List<string> s_full_window_list = new List<string>();
    /// <summary>
    /// True from the end of action_open until action_close completes; the window handlers read it
    /// to decide whether to broadcast this plugin's own open message first.
    /// </summary>
    private bool m_is_open;
    public MainMetroCtl()
    {
    }
    public static void Init()
    {
    }
    private IEnumerator action_init(Hashtable hash_param)
    {
        // Base init runs to completion before any listener is added, so no routed message can
        // reach a handler before base setup is done.
        yield return base.StartCoroutine(base.action_init(hash_param));
        MsgManager.AddListener(MsgHelper.Action("data", "action_svr_login_update"), MsgHelper.Action("MainMetro", "action_update_icon_status"), false);
        MsgManager.AddListener(MsgHelper.Action("data", "action_update_mail_count"), MsgHelper.Action("MainMetro", "action_refresh_mail_count"), false);
        MsgManager.AddListener(MsgHelper.Action("data", "action_alliance_statue_update"), MsgHelper.Action("MainMetro", "action_refresh_alliance_count"), false);
        MsgManager.AddListener(MsgHelper.Action("refresh", "action_menu_window_closed"), MsgHelper.Action("MainMetro", "action_menu_btn_unselected"), false);
        MsgManager.AddListener(MsgHelper.Action("refresh", "action_menu_window_open"), MsgHelper.Action("MainMetro", "action_menu_btn_selected"), false);
        // Three data messages (blog time, AI help clear and AI help update) all lead to the same
        // re-render.
        MsgManager.AddListener(MsgHelper.Action("data", "action_svr_blog_time_update"), MsgHelper.Action("MainMetro", "action_refresh_blog_count"), false);
        MsgManager.AddListener(MsgHelper.Action("data", "action_svr_ai_help_clear"), MsgHelper.Action("MainMetro", "action_refresh_blog_count"), false);
        MsgManager.AddListener(MsgHelper.Action("data", "action_svr_ai_help_update"), MsgHelper.Action("MainMetro", "action_refresh_blog_count"), false);
        // Both the begin and end phases of a window opening route here, so the handler runs twice
        // per open; the Contains check keeps a name from being listed twice.
        MsgManager.AddListener("window_action_open:begin", MsgHelper.Action("MainMetro", "action_other_view_open"), true);
        MsgManager.AddListener("window_action_open:end", MsgHelper.Action("MainMetro", "action_other_view_open"), true);
        MsgManager.AddListener("window_action_close:begin", MsgHelper.Action("MainMetro", "action_other_view_close"), true);
        yield break;
    }
    public override IEnumerator action_open(Hashtable hash_param)
    {
        yield return base.StartCoroutine(base.action_open(hash_param));
        RenderView(hash_param);
        // The flag is set only after the base open and the render have finished.
        this.m_is_open = true;
        yield break;
    }
    public IEnumerator action_other_view_open(Hashtable hash_param)
    {
        // Expects a Transform under "trans"; a value of another type makes the cast throw.
        Transform window_trans = (Transform)hash_param["trans"];
        if (WindowManager.NeedAdjustOffsetUpWindow(window_trans) && UiUtil.IsFullScreenWindow(window_trans))
        {
            if (!MainMetroCtl.s_full_window_list.Contains(window_trans.name))
            {
                MainMetroCtl.s_full_window_list.Add(window_trans.name);
            }
            // When a full-screen window appears while this bar is closed, the bar asks itself to
            // open so it can sit on top.
            if (!this.m_is_open)
            {
                MsgManager.Broadcast(MsgHelper.Action(this.m_cur_plugin, "action_open"), null);
            }
            WindowBaseView window_view = window_trans.GetComponent<WindowBaseView>();
            int window_depth = window_view.m_camera_obj.m_camera_depth;
            // Depths above 500 are reset to 100 and written back to the opened window. For
            // example, a camera depth of 600 becomes 100, and the target below becomes 100 +
            // WINDOW_DEPTH - 1.
            if (window_depth > 500)
            {
                window_depth = 100;
                window_view.window_depth = window_depth;
            }
            window_depth += UICameraManeger.WINDOW_DEPTH - 1;
            WindowBaseView cur_view = base.transform.GetComponent<WindowBaseView>();
            // The depth is only ever raised here. Lowering happens in action_other_view_close,
            // which recomputes the depth from the windows still open.
            if (cur_view.window_depth < window_depth)
            {
                cur_view.window_depth = window_depth;
                MsgManager.Broadcast(MsgHelper.Action(this.m_cur_plugin, "action_update_stay_scene_status"), new Hashtable());
            }
            // The bottom anchor is pointed at this view's camera again after the depth change. The
            // Find chain throws if the common_page/bottom_info_container path is missing.
            UIAnchor anchor = cur_view.transform.Find("common_page").Find("bottom_info_container").GetComponent<UIAnchor>();
            anchor.uiCamera = cur_view.m_camera_obj.m_camera.GetComponent<Camera>();
            anchor.enabled = true;
        }
        yield break;
    }
    public IEnumerator action_other_view_close(Hashtable hash_param)
    {
        // Closing windows in DragonScene leaves the bar's depth untouched.
        if (SceneManager.GetCurScene() == "DragonScene")
        {
            yield break;
        }
        Transform window_trans = (Transform)hash_param["trans"];
        // Ignores the close of this controller's own window, compared by name with the WINDOW_END
        // suffix removed.
        if (window_trans.name.Replace(WindowManager.WINDOW_END, string.Empty) != this.m_cur_plugin)
        {
            if (MainMetroCtl.s_full_window_list.Contains(window_trans.name))
            {
                if (MainModel.IsWorldMaxStatus() && SceneManager.GetCurScene() == "WorldMap")
                {
                    MsgManager.Broadcast(MsgHelper.Action("Main", "action_normal_btn"), null);
                }
                if (!this.m_is_open)
                {
                    MsgManager.Broadcast(MsgHelper.Action(this.m_cur_plugin, "action_open"), null);
                }
                // Waits frame by frame until the closing window is destroyed or inactive, so the
                // depth scan below does not count it.
                while (window_trans != null && window_trans.gameObject.activeSelf)
                {
                    yield return new WaitForEndOfFrame();
                }
                // Finds the highest camera depth among the full-screen windows that are still
                // active.
                List<Transform> window_list = WindowManager.GetAllWindow();
                int max_depth = 0;
                using (List<Transform>.Enumerator enumerator = window_list.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        Transform item = enumerator.Current;
                        if (item.gameObject.activeSelf)
                        {
                            if (MainMetroCtl.s_full_window_list.Contains(item.name))
                            {
                                WindowBaseView window_view = item.GetComponent<WindowBaseView>();
                                max_depth = Mathf.Max(max_depth, window_view.m_camera_obj.m_camera_depth);
                            }
                        }
                    }
                }
                // If any remain, the bar sits at the same offset used when opening. For example,
                // remaining depths 30 and 50 give 50 + WINDOW_DEPTH - 1. A window whose depth is 0
                // counts the same as no window, so the bar falls back to depth 4 and broadcasts
                // the switch-scene status.
                if (max_depth > 0)
                {
                    max_depth += UICameraManeger.WINDOW_DEPTH - 1;
                }
                else
                {
                    max_depth = 4;
                    MsgManager.Broadcast(MsgHelper.Action(this.m_cur_plugin, "action_update_switch_scene_status"), new Hashtable());
                }
                WindowBaseView cur_view = base.transform.GetComponent<WindowBaseView>();
                cur_view.window_depth = max_depth;
                UIAnchor anchor = cur_view.transform.Find("common_page").Find("bottom_info_container").GetComponent<UIAnchor>();
                anchor.uiCamera = cur_view.m_camera_obj.m_camera.GetComponent<Camera>();
                anchor.enabled = true;
            }
        }
        yield break;
    }
    public override IEnumerator action_close(Hashtable hash_param)
    {
        yield return base.StartCoroutine(base.action_close(hash_param));
        RenderView(hash_param);
        // Cleared after the base close and the render, so action_other_view_close may then
        // broadcast an open again.
        this.m_is_open = false;
        yield break;
    }
    public IEnumerator action_menu_btn_unselected(Hashtable hash_param)
    {
        // Unboxing throws if "btn_type" is absent. This handler and action_menu_btn_selected run
        // identical code; they differ only in the message that triggers them.
        menuItem.MENU_TYPE btn_type = (menuItem.MENU_TYPE)hash_param["btn_type"];
        this.AddParam(hash_param, "btn_type", btn_type);
        RenderView(hash_param);
        yield break;
    }
    public IEnumerator action_menu_btn_selected(Hashtable hash_param)
    {
        menuItem.MENU_TYPE btn_type = (menuItem.MENU_TYPE)hash_param["btn_type"];
        this.AddParam(hash_param, "btn_type", btn_type);
        RenderView(hash_param);
        yield break;
    }
    private IEnumerator action_update_icon_status(Hashtable map)
    {
        // Defaults to waiting 0.2 seconds before reading the models unless the caller passes
        // need_wait = false.
        bool need_wait = true;
        if (map.ContainsKey("need_wait"))
        {
            need_wait = (bool)map["need_wait"];
        }
        if (need_wait)
        {
            yield return new WaitForSeconds(0.2f);
        }
        this.AddParam(map, "has_claimd_quest", QuestModel.HasClaimQuest());
        this.AddParam(map, "can_start_quest", QuestModel.GetCanStartQuestCount());
        // Filled from the same call as has_claimd_quest, so both keys always carry the same value.
        this.AddParam(map, "can_collect_quest", QuestModel.HasClaimQuest());
        int item_count = ItemModel.GetChestNum();
        this.AddParam(map, "item_count", item_count);
        // Also triggers the alliance and mail refreshes. The alliance refresh is addressed through
        // m_cur_plugin, while the mail refresh uses the literal "MainMetro".
        MsgManager.Broadcast(MsgHelper.Action(this.m_cur_plugin, "action_refresh_alliance_count"), new Hashtable());
        MsgManager.Broadcast(MsgHelper.Action("MainMetro", "action_refresh_mail_count"), new Hashtable());
        RenderView(map);
        yield break;
    }
    private IEnumerator action_refresh_alliance_count(Hashtable hash_param)
    {
        // Clearing first stops keys from an earlier call reaching RenderView. When the player has
        // not joined, only has_join_al = false is passed.
        this.ClearParam(hash_param);
        bool has_join_al = AllianceModel.HasJoin();
        this.AddParam(hash_param, "has_join_al", has_join_al);
        if (has_join_al)
        {
            AllianceDetail al_info = AllianceModel.GetSelfAlliance();
            int member_gift_num = al_info.m_member_gift_num;
            // Summed as long. For example, help 2, wall 1, apply 0, gift 3, member gift 1, war 0
            // and assistance 0 give 7.
            long count = (long)al_info.m_can_help_num +
                         (long)al_info.m_msg_wall_num +
                         (long)al_info.m_apply_num +
                         (long)al_info.m_gift_num +
                         (long)member_gift_num +
                         RallyWarModel.GetCurWarNum()+
                         al_info.m_assistance_num;

            
            long research_donate_num = AllianceResearchModel.GetCanDonateResearchNum() + AllianceResearchModel.GetCanSpeedupResearchNum();
            long building_donate_num = AllianceBuildingModel.GetCanDonateNum(-1) + AllianceBuildingModel.GetCanSpeedupNum(-1);
            // Managers also get the start-research and can-build counts added. Others get only the
            // donate and speed-up counts: continuing the example, research 2 plus building 1 makes
            // 10.
            if (AllianceModel.CanManageAlliance())
            {
                count += research_donate_num + AllianceResearchModel.GetCanStartResearchNum() + building_donate_num + AllianceBuildingModel.GetCanBuildNum(-1);
            }
            else
            {
                count += (research_donate_num + building_donate_num);
            }
            this.AddParam(hash_param, "al_count", count);
            // True whenever any alliance or member gift is pending; in the example, 3 + 1 gives
            // true.
            this.AddParam(hash_param, "has_gift", (al_info.m_gift_num + member_gift_num) > 0);
        }
        RenderView(hash_param);
        yield break;
    }
    private IEnumerator action_refresh_mail_count(Hashtable hash_param)
    {
        this.ClearParam(hash_param);
        bool has_new_unread_mail = MailModel.UpdateStatus();
        bool has_new_unread_report = ReportModel.UpdateStatus();
        // When either model reports new unread items, the badge update waits at least 0.5 seconds
        // and then until only the main scene is open, so the alert sound plays outside other
        // windows. The count is rendered only after that wait.
        if (has_new_unread_mail || has_new_unread_report)
        {
            yield return new WaitForSeconds(0.5f);
            while (!WindowManager.IsOnlyMainSceneOpen())
            {
                yield return new WaitForSeconds(0.1f);
            }
            MusicManager.Play(Enum_Music.Mail_Alert.ToString(), false, 1.3f, false);
        }
        int mail_count = MailModel.GetUnreadMailNum() + ReportModel.GetUnreadReportNum();
        this.AddParam(hash_param, "mail_count", mail_count);
        RenderView(hash_param);
        yield break;
    }
    public IEnumerator action_main_items_btn(Hashtable hash_param)
    {
        MusicManager.Play(Enum_Music.Click_Menu.ToString(), true, 1f, false);
        // Opens the shop only when it is not already the sole open window; otherwise the shop is
        // told to go back to its list.
        if (!WindowManager.IsOnlyOpenWithWindow("Shop_uiwindow"))
        {
            MdUtil.CloseAllWindow("Shop_uiwindow");
            MsgManager.Broadcast(MsgHelper.Action("Shop", "action_open"), new Hashtable());
        }
        else
        {
            MsgManager.Broadcast(MsgHelper.Action("Shop", "action_detail_back_to_list"), new Hashtable());
        }
        RenderView(hash_param);
        yield break;
    }
    public IEnumerator action_main_quests_btn(Hashtable hash_param)
    {
        MusicManager.Play(Enum_Music.Click_Menu.ToString(), true, 1f, false);
        // Same pattern as the shop button: open when needed, otherwise reset the quest window.
        if (!WindowManager.IsOnlyOpenWithWindow("Quest_uiwindow"))
        {
            MdUtil.CloseAllWindow("Quest_uiwindow");
            MsgManager.Broadcast(MsgHelper.Action("Quest", "action_open"), new Hashtable());
        }
        else
        {
            MsgManager.Broadcast(MsgHelper.Action("Quest", "action_window_reset"), new Hashtable());
        }
        RenderView(hash_param);
        yield break;
    }
    public IEnumerator action_main_alliance_btn(Hashtable hash_param)
    {
        MusicManager.Play(Enum_Music.Click_Menu.ToString(), true, 1f, false);
        // A pending newhand quit tip takes priority over all other branches, and its data is reset
        // once it is shown.
        if (PopTipsCtl.HasNewhandAllianceQuitTipsWithClick())
        {
            Hashtable param = new Hashtable();
            MsgManager.Broadcast(MsgHelper.Action("AllianceNewhandQuitTip", "action_open"), param);
            PopTipsCtl.ResetShowNewhandQuitTipsData();
        }
        else if (AllianceModel.HasJoin())
        {
            // The joined branch sends an empty parameter table when the alliance window is already
            // the only one open, and sends page_status 0 after closing windows otherwise.
            if (WindowManager.IsOnlyOpenWithWindow("Alliance_uiwindow"))
            {
                Hashtable param = new Hashtable();
                MsgManager.Broadcast(MsgHelper.Action("Alliance", "action_open"), param);
            }
            else
            {
                Hashtable param = new Hashtable();
                param.Add("page_status", 0);
                MdUtil.CloseAllWindow("Alliance_uiwindow");
                MsgManager.Broadcast(MsgHelper.Action("Alliance", "action_open"), param);
            }
        }
        else if (!WindowManager.IsOnlyOpenWithWindow("AllianceRecommend_uiwindow"))
        {
            MdUtil.CloseAllWindow("AllianceRecommend_uiwindow");
            Hashtable param = new Hashtable();
            if (WindowManager.GetActive("AllianceRecommend"))
            {
                param.Add("open_al_join", false);
            }
            param.Add("page_status", 0);
            param.Add("pageRecommand_status", 0);
            MsgManager.Broadcast(MsgHelper.Action("Alliance", "action_open"), param);
        }
        else
        {
            Hashtable param = new Hashtable();
            param.Add("open_al_join", false);
            param.Add("page_status", 0);
            MsgManager.Broadcast(MsgHelper.Action("Alliance", "action_open"), param);
        }
        RenderView(hash_param);
        yield break;
    }
    public IEnumerator action_main_mail_btn(Hashtable hash_param)
    {
        MusicManager.Play(Enum_Music.Click_Menu.ToString(), true, 1f, false);
        // Nothing is broadcast when the mail window is already the sole open window.
        if (!WindowManager.IsOnlyOpenWithWindow("Mail_uiwindow"))
        {
            Hashtable param = new Hashtable();
 
            // With Mail active, detail, list info, or write without report leads to the mail tab.
            // Write with report active falls through to the report-tab branch.
            if ((this.IsWindowActive("MailDetail") || this.IsWindowActive("MailListInfo") || (this.IsWindowActive("MailWrite") && !this.IsWindowActive("Report"))) && this.IsWindowActive("Mail"))
            {
                param.Add("need_update", false);
                param.Add("re_pos", false);
                MdUtil.CloseAllWindow("Mail_uiwindow");
                MsgManager.Broadcast(MsgHelper.Action("Mail", "action_mail_tab_btn"), param);
            }
            else if ((this.IsWindowActive("Report") || this.IsWindowActive("MailWrite")) && this.IsWindowActive("Mail"))
            {
                MdUtil.CloseAllWindow("Mail_uiwindow");
                param.Add("status", 1);
                param.Add("re_pos", false);
                MsgManager.Broadcast(MsgHelper.Action("Mail", "action_report_tab_btn"), param);
            }
            else
            {
                MdUtil.CloseAllWindow("Mail_uiwindow");
                MsgManager.Broadcast(MsgHelper.Action("Mail", "action_open"), new Hashtable());
            }
        }
        RenderView(hash_param);
        yield break;
    }
    private bool IsWindowActive(string window_name)
    {
        // Unity's bool conversion makes this false both when no controller is registered under the
        // name and when it has been destroyed.
        MonoBehaviour ctl = Manager.GetPluginCtl(window_name);
        if (!ctl)
        {
            return false;
        }
        return ctl.gameObject.activeSelf;
    }
    public IEnumerator action_main_more_btn(Hashtable hash_param)
    {
        MusicManager.Play(Enum_Music.Click_Menu.ToString(), true, 1f, false);
        if (!WindowManager.IsOnlyOpenWithWindow("More_uiwindow"))
        {
            MdUtil.CloseAllWindow("More_uiwindow");
            MsgManager.Broadcast(MsgHelper.Action("More", "action_open"), new Hashtable());
        }
        RenderView(hash_param);
        yield break;
    }
    public IEnumerator action_world_map_btn(Hashtable hash_param)
    {
        if (SceneManager.GetCurScene() == "WorldMap")
        {
            MusicManager.Play(Enum_Music.Click_Common.ToString(), true, 1f, false);
        }
        else
        {
            MusicManager.Play(Enum_Music.Click_Map.ToString(), true, 1f, false);
        }
        MdUtil.CloseAllWindow(string.Empty);
        int sio_svr_id = UserData.GetServerId();
        // During the guide, the view always centres on the player's city on the login server.
        if (GuideModel.IsGuideing())
        {
            MdUtil.SwitchToWorldMap(sio_svr_id, CityModel.GetCurrCoord().m_x, CityModel.GetCurrCoord().m_y, true, false);
        }
        else
        {
            int map_svr_id = MapModel.GetMapSvrId();
            // When the map server differs from the login server, it is reset and the view centres
            // on the city. Otherwise it switches with coordinates 0, 0. This handler makes no
            // RenderView call.
            if (map_svr_id != sio_svr_id)
            {
                MapModel.SetMapSvrId(sio_svr_id);
                Coord coord = CityModel.GetCurrCoord();
                MdUtil.SwitchToWorldMap(coord.m_x, coord.m_y, false, false, false);
            }
            else
            {
                MdUtil.SwitchToWorldMap(0, 0, false, false, false);
            }
        }
        yield break;
    }
    public IEnumerator action_main_scene_btn(Hashtable hash_param)
    {
        // The plain click sound plays when already in FreeMap; otherwise the map-switch sound
        // plays.
        if (SceneManager.GetCurScene() == "FreeMap")
        {
            MusicManager.Play(Enum_Music.Click_Common.ToString(), true, 1f, false);
        }
        else
        {
            MusicManager.Play(Enum_Music.Click_Map.ToString(), true, 1f, false);
        }
        MdUtil.CloseAllWindow(string.Empty);
        MdUtil.SwitchToMainScene();
        RenderView(hash_param);
        yield break;
    }
    public IEnumerator action_server_map_btn(Hashtable hash_param)
    {
        if (SceneManager.GetCurScene() == "ServerMap")
        {
            MusicManager.Play(Enum_Music.Click_Common.ToString(), true, 1f, false);
        }
        else
        {
            MusicManager.Play(Enum_Music.Click_Map.ToString(), true, 1f, false);
        }
        MdUtil.CloseAllWindow(string.Empty);
        // Switches to the server map with -1 as the server argument and false as the flag.
        MdUtil.SwitchToServerMap(-1, false);
        RenderView(hash_param);
        yield break;
    }
    /// <summary>
    /// Broadcast by action_other_view_open when the depth is raised; it only re-renders with the
    /// given table.
    /// </summary>
    public IEnumerator action_update_stay_scene_status(Hashtable hash_param)
    {
        RenderView(hash_param);
        yield break;
    }
    /// <summary>
    /// Broadcast by action_other_view_close when no full-screen window remains.
    /// </summary>
    public IEnumerator action_update_switch_scene_status(Hashtable hash_param)
    {
        RenderView(hash_param);
        yield break;
    }
    /// <summary>
    /// Target of the blog and AI-help data messages; no count is computed here, and the incoming
    /// table is rendered as received.
    /// </summary>
    public IEnumerator action_refresh_blog_count(Hashtable hash_param)
    {
        RenderView(hash_param);
        yield break;
    }
}
