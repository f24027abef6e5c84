/*
 * Runs the main-scene HUD. Each action_* coroutine handles one message: it reads model state,
 * packs it into the incoming hash table with AddParam (often after ClearParam) and passes it to
 * RenderView, or it broadcasts a MsgHelper.Action message that opens another window. The static
 * Init wires data and system events to these handlers, so model updates arrive through MsgManager
 * rather than through direct calls. The static m_cur_scene records the scene being shown, and
 * several handlers use it to decide whether to show icons. The action-queue panel keeps m_acs_dic,
 * m_select_cateory and m_is_fold across calls: action_refresh_progress_status rebuilds the
 * dictionary, the category and fold buttons change the selection, and AddActionListParam sorts and
 * publishes it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//**** 按钮对应方法写到_On***形式的方法中
//**** 打开界面。设置位置方法写到_Init***方法中
//**** 方法经常放在最后，初始化工作写在前面
//**** UI与逻辑分离开来。ctl在于控制逻辑流程，Model在于计算，初始化UI让ctl调用model让model去填充UI
//**** 全局的东西管理一下
//**** ctl fround里面全部使用yield return　进行同步操作，尽量不要新建thread
public class MainCtl : WindowBaseCtl
{
    /// <summary>
    /// Shared by every MainCtl instance because it is static. action_init resets it to 0, and
    /// action_open or action_force_change_scene overwrite it. Handlers compare it with 0
    /// (main_scene flags), 1 (march icon and world-map return) and 2 (server-map return).
    /// </summary>
    private static int m_cur_scene = 0;
    /// <summary>
    /// Written only by action_handle_click_obstacle. action_clear_btn later sends it as
    /// building_pos, so a clear needs a prior obstacle click to target the right tile.
    /// </summary>
    private int m_last_pos_id;

    /// <summary>
    /// Set by action_show_enter_status. The kingdom enter and entitle buttons read its name to find
    /// the server, so they need that handler to have run first.
    /// </summary>
    private Transform cur_server_block;

    /// <summary>
    /// Resets the per-window state before the base init runs. m_acs_dic starts empty, and
    /// EnsureAcsDic fills in placeholder entries the first time a category is read.
    /// </summary>
    public override IEnumerator action_init(Hashtable hash_param)
    {
        m_cur_scene = 0;
        m_select_cateory = 1;
        m_is_fold = true;
        m_acs_dic = new Dictionary<int, ActionCateoryStatus>();
        yield return StartCoroutine(base.action_init(hash_param));
    }

    /// <summary>
    /// Static registration of every event this controller reacts to. It must run before the
    /// handlers can receive model updates. Some events fan out to several handlers
    /// (action_join_alliance to three, data:action_broadcast_update to two, the IAP subscription
    /// update to two). Several different theme-event list updates all feed the single
    /// action_svr_theme_event_update handler.
    /// </summary>
    public static void Init()
    {
        MsgManager.AddListener("data:action_svr_login_update",
                                MsgHelper.Action("Main", "action_update_sceneinfo"), false);
         MsgManager.AddListener("system:action_change_to_main_scene",
                                MsgHelper.Action("Main", "action_force_change_scene"), false);
        MsgManager.AddListener("refresh:action_update_city_distance",
                                MsgHelper.Action("Main", "action_refresh_cur_pos"), false);
        MsgManager.AddListener("data:action_op_iap_promote_update",
                                MsgHelper.Action("Main", "action_iap_promote_update"), false);
        MsgManager.AddListener("data:action_svr_event_list_update",
                                MsgHelper.Action("Main", "action_recharge_event_update"), false);
        MsgManager.AddListener("data:action_svr_time_quest_idx_update",
                                MsgHelper.Action("Main", "action_mystery_gift_update"), false);
        MsgManager.AddListener("data:action_chat_main_update",
                                MsgHelper.Action("Main", "action_chat_update"), false);
        MsgManager.AddListener("data:action_svr_action_list_update",
                                MsgHelper.Action("Main", "action_march_update"), false);
        MsgManager.AddListener(MsgHelper.Action("data", "action_alliance_leave_update"),
                                MsgHelper.Action("Main", "action_alliance_leave_update"), false);        
        MsgManager.AddListener("system:action_action_status_change",
                                MsgHelper.Action("Main", "action_refresh_progress_status"), false);
        MsgManager.AddListener(MsgHelper.Action("data", "action_alliance_statue_update"),
                                MsgHelper.Action("Main", "action_update_alliance_count"), false);
        MsgManager.AddListener(MsgHelper.Action("system", "action_main_scene_click_space"),
                                MsgHelper.Action("Main", "action_handle_click_space"), false);
        MsgManager.AddListener(MsgHelper.Action("system", "guide_begin"),
                                MsgHelper.Action("Main", "action_guide_begin"), false);
        MsgManager.AddListener("data:action_broadcast_update",
                                MsgHelper.Action("Main", "action_medium_broadcast_update"), false);
        MsgManager.AddListener("data:action_broadcast_update",
                                MsgHelper.Action("Main", "action_senior_broadcast_update"), false);
        MsgManager.AddListener("data:action_svr_bounty_update",
                                MsgHelper.Action("Main", "action_svr_bounty_update"), false);
        MsgManager.AddListener("data:action_svr_discount_activity_update",
                               MsgHelper.Action("Main", "action_svr_discount_activity_update"), false);
        MsgManager.AddListener("data:action_svr_theme_event_list_update",
                                MsgHelper.Action("Main", "action_svr_theme_event_update"), false);
        MsgManager.AddListener("data:action_svr_theme_al_event_list_update",
                                MsgHelper.Action("Main", "action_svr_theme_event_update"), false);
        MsgManager.AddListener("data:action_svr_kvk_event_list_update",
                                MsgHelper.Action("Main", "action_svr_theme_event_update"), false);
        MsgManager.AddListener("data:action_svr_super_throne_event_list_update",
                                MsgHelper.Action("Main", "action_svr_theme_event_update"), false);
        MsgManager.AddListener("data:action_svr_ava_event_list_update",
                                MsgHelper.Action("Main", "action_svr_theme_event_update"), false);
        MsgManager.AddListener("data:action_svr_event_days_update",
                                MsgHelper.Action("Main", "action_svr_event_days_update"), false);
        MsgManager.AddListener("data:action_svr_event_milestone_update",
                                MsgHelper.Action("Main", "action_svr_event_milestone_update"), false);
        MsgManager.AddListener("data:action_svr_blog_time_update",
                                MsgHelper.Action("Main", "action_svr_blog_time_update"), false);
        // Unlike the other keys, this listener key is the handler's own Main action name with
        // Const.ASY_REQ_PREFIX in front, not a data or system event name.
        MsgManager.AddListener(Const.ASY_REQ_PREFIX + MsgHelper.Action("Main", "action_reset_btn"),
                               MsgHelper.Action("Main", "action_reset_btn"), false);
        MsgManager.AddListener(MsgHelper.Action("system", "action_join_alliance"),
                               MsgHelper.Action("Main", "action_refresh_theme_btn_status"), false);
        MsgManager.AddListener(MsgHelper.Action("system", "action_join_alliance"),
                               MsgHelper.Action("Main", "action_refresh_progress_status"), false);
        MsgManager.AddListener(MsgHelper.Action("system", "action_join_alliance"),
                               MsgHelper.Action("Main", "action_refresh_alliance_chat"), false);
        MsgManager.AddListener(MsgHelper.Action("user", "refresh_kingdom_chat"),
                               MsgHelper.Action("Main", "action_refresh_kingdom_chat"), false);
        MsgManager.AddListener(MsgHelper.Action("system", "action_background_back"),
                               MsgHelper.Action("Main", "action_chat_data_refresh"), false);
        MsgManager.AddListener(MsgHelper.Action("system", "action_alliance_leave"),
                               MsgHelper.Action("Main", "action_refresh_progress_status"), false);
        MsgManager.AddListener("data:action_svr_iap_card_update", 
                               MsgHelper.Action("Main", "action_update_iap_card_info"), false);
        MsgManager.AddListener("data:action_svr_op_gift_update",
                               MsgHelper.Action("Main", "action_update_iap_card_info"), false);
        MsgManager.AddListener("data:action_svr_iap_subscription_update",
                               MsgHelper.Action("Main", "action_check_iap_subcribe"), false);
        MsgManager.AddListener("data:action_svr_iap_subscription_update",
                               MsgHelper.Action("Main", "action_update_ipa_promote_data"), false);      
    }

    /// <summary>
    /// Copies the clicked pos_id back into the render parameters. The (int) cast throws if the key
    /// is missing or not a boxed int.
    /// </summary>
    IEnumerator action_handle_click_building(Hashtable map)
    {
        int pos_id = (int)map["pos_id"];

        AddParam(map, "pos_id", pos_id);
        RenderView(map);
        yield break;
    }

    /// <summary>
    /// Remembers the clicked position in m_last_pos_id before rendering, so that action_clear_btn
    /// can open the detail window for the same spot later.
    /// </summary>
    IEnumerator action_handle_click_obstacle(Hashtable map)
    {
        m_last_pos_id = (int)map["pos_id"];
        AddParam(map, "pos_id", m_last_pos_id);
        RenderView(map);
        yield break;
    }

    /// <summary>
    /// Forwards force_hide and trans only when the caller supplied them, so the view must treat
    /// both as optional.
    /// </summary>
    IEnumerator action_handle_click_space(Hashtable map)
    {
        if (map.ContainsKey("force_hide"))
        {
            AddParam(map, "force_hide", map["force_hide"]);
        }
        if (map.ContainsKey("trans"))
        {
            AddParam(map, "trans", map["trans"]);
        }
        RenderView(map);
        yield break;
    }

    IEnumerator action_handle_click_other(Hashtable map)
    {
        RenderView(map);
        yield break;
    }

    IEnumerator action_show_enter_status(Hashtable map)
    {
        // Stores the tapped server block so the enter and entitle buttons can work out which
        // server it belongs to.
        cur_server_block = (Transform)map["trans"];
        AddParam(map, "trans", cur_server_block);
        RenderView(map);
        yield break;
    }

    /// <summary>
    /// Resolves the server from the stored block: the transform name becomes a coordinate, then a
    /// city id, then a server tile id. If that server is under maintenance, an error window opens
    /// whose OK callback is action_maintain_callback. Otherwise the world map of that server opens
    /// at the coordinate of a fixed city id, the same id used by action_manor_idol_guide_btn.
    /// </summary>
    IEnumerator action_kindom_enter_btn(Hashtable map)
    {
        string uiName = cur_server_block.name;
        int city_id = (int)CityModel.CoordToId(MapBlockCreate.NameToCoord(uiName));
        int server_id = ServerModel.GetServerTile(city_id).m_id;
        if (MaintainModel.IsCurSvrInMaintain(server_id))
        {
            SetErrorWindow(DocmData.GetLabel(10114), MsgHelper.Action(m_cur_plugin, "action_maintain_callback"));
            yield break;
        }

        Coord entiltle_pos = CityModel.IdToCoord(2500600);
        MdUtil.SwitchToWorldMap(server_id, entiltle_pos.m_x, entiltle_pos.m_y);
    }

    /// <summary>
    /// Uses the same server resolution and maintenance check as action_kindom_enter_btn. When the
    /// server is available it opens ServerAwardTitle with that server_id instead of switching maps.
    /// </summary>
    IEnumerator action_kindom_entitle_btn(Hashtable map)
    {
        string uiName = cur_server_block.name;
        int city_id = (int)CityModel.CoordToId(MapBlockCreate.NameToCoord(uiName));
        int server_id = ServerModel.GetServerTile(city_id).m_id;
        if (MaintainModel.IsCurSvrInMaintain(server_id))
        {
            SetErrorWindow(DocmData.GetLabel(10114), MsgHelper.Action(m_cur_plugin, "action_maintain_callback"));
            yield break;
        }
        Hashtable param = new Hashtable();
        param.Add("server_id", server_id);
        MsgManager.Broadcast(MsgHelper.Action("ServerAwardTitle", "action_open"), param);
    }

    /// <summary>
    /// OK callback of the maintenance error window. It returns the player to their own server's
    /// world map, centred on their city coordinate.
    /// </summary>
    IEnumerator action_maintain_callback(Hashtable map)
    {
        int server_id = UserData.GetServerId();
        Coord pos = CityModel.GetCurrCoord();
        MdUtil.SwitchToWorldMap(server_id, pos.m_x, pos.m_y);
        yield break;
    }

    /// <summary>
    /// Builds the Error window payload from status, content and ok_callback and broadcasts its open
    /// action. status defaults to 0.
    /// </summary>
    void SetErrorWindow(string content,
                        string ok_callback,
                        string cancel_callback = "",
                        int status = 0)
    {
        Hashtable map = new Hashtable();
        map.Add("status", status);
        map.Add("content", content);
        map.Add("ok_callback", ok_callback);
        MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), map);
    }

    /// <summary>
    /// A long press opens Edit with status 1 for the pressed position. action_edit_btn opens the
    /// same window with status 0 and no position.
    /// </summary>
    IEnumerator action_handle_long_press(Hashtable map)
    {
        int pos_id = (int)map["pos_id"];

        Hashtable param = new Hashtable();
        param.Add("pos_id", pos_id);
        param.Add("status", 1);
        MsgManager.Broadcast(MsgHelper.Action("Edit", "action_open"), param);
        yield break;
    }

    /// <summary>
    /// Opens BuildingDetail for the position last stored by an obstacle click, then asks FreeMap to
    /// reset object colours before re-rendering.
    /// </summary>
    IEnumerator action_clear_btn(Hashtable map)
    {
        Hashtable param = new Hashtable();
        param.Add("building_pos", m_last_pos_id);
        MsgManager.Broadcast(MsgHelper.Action("BuildingDetail", "action_open"), param);

        MsgManager.Broadcast(MsgHelper.Action("FreeMap", "action_reset_obj_color"), new Hashtable());
        RenderView(map);
        yield break;
    }

    /// <summary>
    /// Opens CreateBuilding with building_pos 0, unlike action_first_queue_btn, which sends an
    /// empty table.
    /// </summary>
    IEnumerator action_build_btn(Hashtable map)
    {
        Hashtable param = new Hashtable();
        param.Add("building_pos", 0);
        MsgManager.Broadcast(MsgHelper.Action("CreateBuilding", "action_open"), param);

        RenderView(map);
        yield break;
    }

    /// <summary>
    /// Opens Edit first, then closes Main and resets FreeMap colours, and only then renders this
    /// view with the incoming parameters.
    /// </summary>
    IEnumerator action_edit_btn(Hashtable map)
    {
        Hashtable param = new Hashtable();
        param.Add("status", 0);
        MsgManager.Broadcast(MsgHelper.Action("Edit", "action_open"), param);

        MsgManager.Broadcast(MsgHelper.Action("Main", "action_close"), new Hashtable());
        MsgManager.Broadcast(MsgHelper.Action("FreeMap", "action_reset_obj_color"), new Hashtable());
        RenderView(map);
        yield break;
    }

    IEnumerator action_iap_promote_update(Hashtable map)
    {
        // The promote is shown only when the model has one and no guide is running. iap_detail is
        // added only in that case, so the view must check iap_promote before reading it.
        bool has_iap_promote = IapPromoteModel.HasIapPromote() && !GuideModel.IsGuideing();
        if (has_iap_promote)
        {
             IapPromoteBrief top_iap_promote = IapPromoteModel.GetTopIapPromote();
            AddParam(map, "iap_detail", top_iap_promote);
        }
        // main_scene is true only while m_cur_scene is 0. The recharge, mystery gift and blog
        // handlers send the same flag.
        AddParam(map, "main_scene", m_cur_scene == 0);
        AddParam(map, "iap_promote", has_iap_promote);
        RenderView(map);
        yield break;
    }

    IEnumerator action_recharge_event_update(Hashtable map)
    {
        AddParam(map, "main_scene", m_cur_scene == 0);
        RenderView(map);
        yield break;
    }

    IEnumerator action_iap_promote_box(Hashtable map)
    {
        // Logs the chest click under the IAP log type before opening the Iap window.
        // action_gems_info_root does the same with a different label.
        LogManager.CBLog(CB_LOG_TYPE.IAP, "iap_chest_click");
        MsgManager.Broadcast(MsgHelper.Action("Iap", "action_open"), new Hashtable());
        yield break;
    }

    IEnumerator action_mystery_gift_update(Hashtable map)
    {
        AddParam(map, "main_scene", m_cur_scene == 0);
        AddParam(map, "gift", UserData.GetMysteryGift());
        RenderView(map);
        yield break;
    }

    IEnumerator action_chat_update(Hashtable map)
    {
        RenderView(map);
        yield break;
    }

    /// <summary>
    /// Last update times already pushed to the view for each chat list (indices 0, 1 and 2 of
    /// ChatModel's main lists). A list counts as changed when the model's time differs from the
    /// cached value.
    /// </summary>
    long m_world_chat_update_time;
    long m_alliance_chat_update_time;
    long m_friend_chat_update_time;
    /// <summary>
    /// For each channel, compares the model's update time with the cached time, sets the matching
    /// *_update flag and caches the new time. For example, cached world time 400 and model time 500
    /// give world_update true and cache 500; a second call with 500 gives false. The world list is
    /// sent on every call, while the alliance and friend lists are added only when their flag is
    /// true. The unread counters are sent on every call.
    /// </summary>
    IEnumerator action_update_peak_chat(Hashtable map)
    {
        List<Chat> world_chat_list = ChatModel.GetMainChatList(0);
        long world_time = ChatModel.GetMainChatUtime(0);
        if (world_time != m_world_chat_update_time)
        {
            AddParam(map, "world_update", true);
            m_world_chat_update_time = world_time;
        }
        else
        {
            AddParam(map, "world_update", false);
        }
        AddParam(map, "world_list", world_chat_list);

        // Preset to false so the key exists even when the player is not in an alliance and the
        // branch below skips the alliance check.
        AddParam(map, "ally_update", false);
        if (AllianceModel.HasJoin())
        {
            AddParam(map, "join_alliance", true);
            List<Chat> ally_chat_list = ChatModel.GetMainChatList(1);
            long ally_time = ChatModel.GetMainChatUtime(1);
            if (ally_time != m_alliance_chat_update_time)
            {
                AddParam(map, "ally_update", true);
                AddParam(map, "ally_list", ally_chat_list);                
                m_alliance_chat_update_time = ally_time;
            }
            else
            {
                AddParam(map, "ally_update", false);
            }            
        }
        else
        {
            // While the player has no alliance, the alliance cache is set to -1. After joining,
            // the first check then sends the alliance list unless the model's time is also -1.
            ChatChannelModel.SetAllianceChangeTime();
            AddParam(map, "join_alliance", false);
            m_alliance_chat_update_time = -1;
        }

        List<Chat> friend_chat_list = ChatModel.GetMainChatList(2);
        long friend_time = ChatModel.GetMainChatUtime(2);
        if (friend_time != m_friend_chat_update_time)
        {
            AddParam(map, "friend_update", true);
            AddParam(map, "friend_list", friend_chat_list);
            m_friend_chat_update_time = friend_time;
        }
        else
        {
            AddParam(map, "friend_update", false);
        }

        // Unread counts are gathered on every call, independent of the change flags above.
        // Alliance uses a second argument of true, world does not.
        int world_unread_num = ChatChannelModel.GetKingdomAndAllianceUnreadNum(0);
        int alliance_unread_num = ChatChannelModel.GetKingdomAndAllianceUnreadNum(1, true);
        int friend_unread_num = ChatChannelModel.GetFriendChannelUnreadNum();
        int request_friend_unread_num = ContactsModel.GetFriendRequestShowNum();
        AddParam(map, "world_unread_num", world_unread_num);
        AddParam(map, "alliance_unread_num", alliance_unread_num);
        AddParam(map, "friend_unread_num", friend_unread_num);
        AddParam(map, "friend_request_num", request_friend_unread_num);

        RenderView(map);
        yield break;
    }

    IEnumerator action_set_chat_channel(Hashtable map)
    {
        // Passes only the old and new category values on to the view after clearing the other
        // parameters.
        ClearParam(map);
        int old_cate = (int)map["category_old"];
        int new_cate = (int)map["category_new"];
        AddParam(map, "category_old", old_cate);
        AddParam(map, "category_new", new_cate);
	    RenderView(map);
        yield break;
    }

    IEnumerator action_drag_main_chat_world_btn(Hashtable map)
    {
        // A drag with negative x on the world button opens Chat at status 1, but only for players
        // without an alliance. The friend button reacts to positive x under the same condition.
        Vector2 delta = (Vector2)map["delta"];
        if (delta.x < 0 && !AllianceModel.HasJoin())
        {
            Hashtable param = new Hashtable();
            param.Add("status", 1);
            MsgManager.Broadcast(MsgHelper.Action("Chat", "action_open"), param);
        }
        yield break;
    }

    IEnumerator action_drag_main_chat_friend_btn(Hashtable map)
    {
        Vector2 delta = (Vector2)map["delta"];
        if (delta.x > 0 && !AllianceModel.HasJoin())
        {
            Hashtable param = new Hashtable();
            param.Add("status", 1);
            MsgManager.Broadcast(MsgHelper.Action("Chat", "action_open"), param);
        }
        yield break;
    }

    IEnumerator action_alliance_leave_update(Hashtable map)
    {
        // Resets the alliance cache to 0, so the next peak-chat update compares the model's time
        // against 0 rather than the old alliance's time.
        m_alliance_chat_update_time = 0;
        yield break;
    }

    IEnumerator action_refresh_alliance_chat(Hashtable map)
    {
        // Requests a range of the alliance channel with the same arguments as the kingdom refresh
        // below. The final 40 matches the page size used in action_chat_data_refresh.
        string channel_id = ChatModel.GetAllianceChannelId();
        MdNetParam param = ChatModel.RequestGetMessageRange(channel_id, 0, 0, 40);
        NetProtocol.AsyncRequest(param);
        yield break;
    }

    IEnumerator action_refresh_kingdom_chat(Hashtable map)
    {
        string channel_id = ChatModel.GetKingdomChannelId();
        MdNetParam param = ChatModel.RequestGetMessageRange(channel_id, 0, 0, 40);
        NetProtocol.AsyncRequest(param);
        yield break;
    }

    /// <summary>
    /// Called when the app returns from the background. It first sends a general chat fetch, then a
    /// kingdom range request starting from the last id reported by NeedRequestChatPage, and an
    /// alliance range request only when the player has joined. last_id is overwritten by each
    /// NeedRequestChatPage call, so the two range requests do not share a start point.
    /// </summary>
    IEnumerator action_chat_data_refresh(Hashtable map)
    {
        MdNetParam param = ChatModel.RequestChatGet(true);
        NetProtocol.AsyncRequest(param);    
        string channel_id = "";
        long last_id = 0;
        channel_id = ChatModel.GetKingdomChannelId();
        ChatModel.NeedRequestChatPage(channel_id, out last_id);
        param = ChatModel.RequestGetMessageRange(channel_id, 0, last_id, 40);
        NetProtocol.AsyncRequest(param);

        if (AllianceModel.HasJoin())
        {
            channel_id = ChatModel.GetAllianceChannelId();
            ChatModel.NeedRequestChatPage(channel_id, out last_id);
            param = ChatModel.RequestGetMessageRange(channel_id, 0, last_id, 40);
            NetProtocol.AsyncRequest(param);
        }

        yield break;
    }

    IEnumerator action_march_update(Hashtable map)
    {
        // The march icon shows only when m_cur_scene is 1 and at least one march exists. For
        // example, scene 1 with 3 marches gives show_icon true and march_num 3; scene 0 hides it
        // whatever the count.
        bool main_scene = (m_cur_scene == 1);
        int list_num = ActionModel.GetMarchListNum();
        int max_num = ActionModel.GetMaxMarcheNum();
        bool has_march = list_num > 0;

        AddParam(map, "show_icon", main_scene && has_march);
        AddParam(map, "march_num", list_num);
        AddParam(map, "max_num", max_num);

        RenderView(map);

        yield break;
    }

    IEnumerator action_main_march_btn(Hashtable map)
    {
        MsgManager.Broadcast(MsgHelper.Action("March", "action_open"), new Hashtable());
        yield break;
    }

    #region 显示头像等信息

    IEnumerator action_update_user_info(Hashtable map)
    {
        // Sends the player's own detail record together with the remaining-point flag from
        // PlayerModel.
        PlayerDetail user_detail = PlayerModel.GetSelfPlayerDetail();
        AddParam(map, "user", user_detail);
        AddParam(map, "has_remain_point", PlayerModel.HasRemainPoint());
        RenderView(map);
        yield break;
    }

    IEnumerator action_update_gems(Hashtable map)
    {
        int gems = UserData.GetGems();
        AddParam(map, "gems", gems);

        RenderView(map);
        yield break;
    }

    #endregion

    #region 显示左上方资源包

    /// <summary>
    /// The resource id is parsed from the tapped button's name with Util.GetLongParam and narrowed
    /// to int before the Resource window opens.
    /// </summary>
    IEnumerator action__d_resouce_item(Hashtable map)
    {
        Transform par_tran = (Transform)map["button"];

        int resource_id =
            (int)Util.GetLongParam(par_tran.name);

        Hashtable param = new Hashtable();
        param.Add("resource_id", resource_id);
        MsgManager.Broadcast(MsgHelper.Action("Resource", "action_open"), param);

        yield break;
    }    

    #endregion

    #region 任务的extra按钮

    /// <summary>
    /// When the main-scene task switch is on, it waits for the end of the frame and then reads the
    /// task notification status. Statuses 2 and 3 are forced to 0 while a guide, an age change, a
    /// pop window, a tip, an active Tip window or a disabled MAIN_TASK_NEW animation switch is
    /// present. For example, status 3 while a pop window is showing renders as 0. When the switch
    /// is off, no status key is sent at all.
    /// </summary>
    IEnumerator action_update_task_status(Hashtable map)
    {
        ClearParam(map);
        bool task_turn_on = ConfigUtil.GetBoolField(ConfigType.MAIN_SCENE_TASK);
        if (task_turn_on)
        {
            yield return new WaitForEndOfFrame();
            int status = TaskModel.GetTaskNotiStatus();

            if (status == 3 ||
                status == 2)
            {
                if (GuideModel.IsGuideing() || 
                    CityModel.IsAgeChanging() ||
                    GuideModel.IsNotForceGuideing() || 
                    PopWindowModel.HasPopWindow() ||
                    PopWindowModel.IsShowingWindow() ||
                    !PopQueueModel.GetAnimSwitch(AnimSwitchType.MAIN_TASK_NEW) ||
                    TipModel.HasTips() ||
                    WindowManager.GetActive("Tip"))
                {
                    status = 0;
                }
            }

            AddParam(map, "status", status);
        }
        AddParam(map, "task_turn_on", task_turn_on);

        RenderView(map);
        yield break;
    }

    IEnumerator action_task_extra_btn(Hashtable map)
    {
        // Re-broadcasts action_task_btn on the current plugin, so the extra button shares the tap
        // guard in action_task_btn.
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_task_btn"), new Hashtable());
        yield break;
    }
    #endregion

    #region 部落问候和联盟帮助（直接显示，不需要记住位置，都是纯图片）

    IEnumerator action_update_alliance_count(Hashtable map)
    {
        // al_help_count is added only for alliance members, so the view must read has_join_al
        // first.
        bool has_join_al = AllianceModel.HasJoin();
        AddParam(map, "has_join_al", has_join_al);
        if (has_join_al)
        {
            int help_count = AllianceModel.GetCanHelpNum();
            AddParam(map, "al_help_count", help_count);
        }

        RenderView(map);
        yield break;
    }

    #endregion

    #region 显示需要的icon
    /// <summary>
    /// Starts by broadcasting an alliance count refresh. The attack and help icons require a watch
    /// tower with level above 0 and a non-empty unfriendly or friendly list, for example two
    /// incoming attacks without a tower still give false. Each icon's config switch is sent as a
    /// separate flag alongside its data.
    /// </summary>
    IEnumerator action_update_icon_status(Hashtable map)
    {
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_update_alliance_count"), null);

        bool has_wath_tower = BuildingModel.GetMaxLevelByFunction((int)BUILDING_FUNCTION.WATCH_TOWER) > 0;

        //** 敌人来侵入口
        bool has_incoming_attack = WatchTowerModel.GetUnfriendlyList().Count > 0 && has_wath_tower;
        bool attack_icon_turn_on = ConfigUtil.GetBoolField(ConfigType.MAIN_SCENE_ATTACK);
        AddParam(map, "has_incoming_attack", has_incoming_attack);
        AddParam(map, "attack_icon_turn_on", attack_icon_turn_on);

        bool has_friendly_incoming_help = WatchTowerModel.GetFriendlyList().Count > 0 && has_wath_tower;
        AddParam(map, "has_incoming_help", has_friendly_incoming_help);

        bool rally_war_icon_turn_on = ConfigUtil.GetBoolField(ConfigType.MAIN_SCENE_RALLY_WAR);
        int rally_war_num = RallyWarModel.GetCurWarNum();
        AddParam(map, "rally_war_count", rally_war_num);
        AddParam(map, "rally_war_icon_turn_on", rally_war_icon_turn_on);

        //** 是否有BUFF信息
        bool has_active_buff = BuffInfoModel.HasActiveBuff();
        AddParam(map, "has_active_buff", has_active_buff);

        //** IDFA广告按钮
        IdfaAd idfa_ad = OpData.GetIdfaAd();
        AddParam(map, "idfa_ad", idfa_ad);

        bool broadcast_turn_on = ConfigUtil.GetBoolField(ConfigType.MAIN_SCENE_BROADCAST);
        AddParam(map, "broadcast_turn_on", broadcast_turn_on);
        RenderView(map);
	    yield break;
    }

    //** 长城按钮
    IEnumerator action_attack_btn(Hashtable map)
    {
        // GetPosByType returns a negative position when no watch tower exists, and then nothing
        // opens. The attack button sends status 0 and the reinforce button status 1 to the same
        // GuardTower window.
        int position = BuildingModel.GetPosByType((int)BUILDING_FUNCTION.WATCH_TOWER);
        if (position < 0)
        {
            yield break;
        }

        Hashtable param = new Hashtable();
        param.Add("status", 0);
        param.Add("building_pos", position);
        MsgManager.Broadcast(MsgHelper.Action("GuardTower", "action_open"), param);
    }

    IEnumerator action_reinforce_btn(Hashtable map)
    {
        int position = BuildingModel.GetPosByType((int)BUILDING_FUNCTION.WATCH_TOWER);
        if (position < 0)
        {
            yield break;
        }

        Hashtable param = new Hashtable();
        param.Add("status", 1);
        param.Add("building_pos", position);
        MsgManager.Broadcast(MsgHelper.Action("GuardTower", "action_open"), param);
    }

    /// <summary>
    /// status is 0 whenever any attack rally exists. Otherwise it is 1 if there are defend rallies,
    /// else 0. For example, 0 attacks and 2 defends give 1; 3 attacks give 0 whatever the defend
    /// count.
    /// </summary>
    IEnumerator action_rally_war_btn(Hashtable map)
    {
        Hashtable param = new Hashtable();
        param.Add("page_state", 0);
        int num = RallyWarModel.GetRallyWarAttack().Count;
        int state = 0;
        if (num > 0)
        {
            state = 0;
        }
        else
        {
            int can_join = RallyWarModel.GetRallyWarDefend().Count;
            state = can_join > 0 ? 1 : 0;
        }
        param.Add("status", state);
        MsgManager.Broadcast(MsgHelper.Action("RallyWar", "action_open"), param);
        yield break;
    }
    #endregion

    #region 建筑队列和行动队列
    /// <summary>
    /// Goes through a broadcast instead of calling the handler directly, so the refresh runs as its
    /// own dispatched coroutine.
    /// </summary>
    void UpdateProgressStatus()
    {
        Hashtable map = new Hashtable();
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_refresh_progress_status"), map);       
    }


    /// <summary>
    /// Refreshes the HUD in stages: user info and gems, then icons, building queue and task status.
    /// With need_wait (default true) it pauses 0.1 s before each stage, about 0.4 s in total;
    /// passing need_wait false runs every stage in the same frame. The rate popup is queued at most
    /// once per controller, guarded by has_open_rate, and only when UserData.OpenRating is true.
    /// </summary>
    IEnumerator action_update_sceneinfo(Hashtable hash_param)
    {
        ClearParam(hash_param);
        bool need_wait = true;
        if (hash_param.ContainsKey("need_wait"))
        {
            need_wait = (bool)hash_param["need_wait"];
        }
        if (need_wait)
        {
            yield return new WaitForSeconds(0.1f);
        }
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_update_user_info"), null);
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_update_gems"), null);

        if (need_wait)
        {
            yield return new WaitForSeconds(0.1f);
        }
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_update_icon_status"), null);
        if (need_wait)
        {
            yield return new WaitForSeconds(0.1f);
        }
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_building_queue_status"), null);
        if (need_wait) {
            yield return new WaitForSeconds(0.1f);
        }
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_update_task_status"), null);

        if (!has_open_rate && UserData.OpenRating())
        {
            has_open_rate = true;
            MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_update_rate"), null);
        }
    }

    #endregion

    #region 打开部落联盟界面

    /// <summary>
    /// has_open_rate makes action_update_rate run at most once per controller. is_first is read
    /// only by action_bookmark_btn.
    /// </summary>
    bool has_open_rate = false;
    bool is_first = true;
    public override IEnumerator action_open(Hashtable hash_param)
    {
        // Hashtable.Add throws if close_sound is already present, so callers must not pass that
        // key.
        hash_param.Add("close_sound", true);
        yield return StartCoroutine(base.action_open(hash_param));

        ClearParam(hash_param);

        // A scene_type in the parameters replaces the static scene. Without it, the previous scene
        // is kept and re-rendered.
        if (hash_param.Contains("scene_type"))
        {
            m_cur_scene = (int)hash_param["scene_type"];
        }

        //** 当前是那种显示场景
        AddParam(hash_param, "scene_type", m_cur_scene);

        AddParam(hash_param, "cur_pos", CityModel.GetCurrCoord());

        if (hash_param.ContainsKey("login"))
        {
            bool login = (bool)hash_param["login"];
            AddParam(hash_param, "login", login);
        }

        RenderView(hash_param);

        //** 相关窗口
        Hashtable metro_param = new Hashtable();
        metro_param.Add("scene_type", m_cur_scene);
        // MainMetro is opened with the same scene value so both windows agree on which scene is
        // showing.
        MsgManager.Broadcast(MsgHelper.Action("MainMetro", "action_open"), metro_param);

        //** 如果内测服, 弹出id信息
        if (Const.ISFIRST_OPEN_WHITE)
        {
            WhiteInfoBrief info = White_InfoModel.GetWhiteInfo();
            // The test-account popup appears only when either white flag equals 1.
            // Const.ISFIRST_OPEN_WHITE is cleared only after it is shown, so the check repeats on
            // every open until then.
            if (info.is_white == 1 || info.m_isWhite == 1)
            {
                Hashtable white_param = new Hashtable();
                AddParam(white_param, "white_info", info);
                Const.ISFIRST_OPEN_WHITE = false;
                MsgManager.Broadcast(MsgHelper.Action("InnerTestAccount", "action_open"), white_param);
            }
        }
        MsgManager.Broadcast(MsgHelper.Action("Main", "action_check_iap_subcribe"), null);

        yield return false;
    }

    public override IEnumerator action_close(Hashtable hash_param)
    {
        // Renders with cleared parameters and then closes the companion MainMetro window opened by
        // action_open.
        ClearParam(hash_param);
        RenderView(hash_param);
        MsgManager.Broadcast(MsgHelper.Action("MainMetro", "action_close"), null);
        yield return false;
    }

    #endregion

    #region 右上buff信息
    public IEnumerator action_buff_info_btn(Hashtable hash_param)
    {
        ClearParam(hash_param);
        RenderView(hash_param);
        yield return false;
    }
    #endregion

    #region 跳转到今日推荐页面
    /// <summary>
    /// Re-entry guard for action_task_btn. Taps that arrive before the coroutine resets it, about
    /// one second later, are ignored.
    /// </summary>
    bool is_action_task_btn_doing = false;
    /// <summary>
    /// With status 2 and a positive latest task id, it marks the notification and that task as
    /// checked and opens Task with task_id. With status 2 and no valid id, it sets the current task
    /// status to 0 and opens Task without an id, while task_status still reports 2. After one frame
    /// it refreshes the task badge, then waits 1 s before releasing the guard.
    /// </summary>
    public IEnumerator action_task_btn(Hashtable hash_param)
    {
        if (is_action_task_btn_doing)
        {
            yield break;
        }
        is_action_task_btn_doing = true;
        ClearParam(hash_param);

        int status = TaskModel.GetTaskNotiStatus();
        Hashtable hash = new Hashtable();
        hash.Add("task_status", status);
        if (status == 2)
        {
            int id = TaskModel.GetLatestUpdateTaskId();
            if (id > 0)
            {
                hash.Add("task_id", id);
                TaskModel.MarkNotiAsCheck();

                TaskModel.MarkAsCheck(id);
                MsgManager.Broadcast(MsgHelper.Action("Task", "action_open"), hash);
            }
            else
            {
                TaskModel.SetCurTaskStatus(0);
                MsgManager.Broadcast(MsgHelper.Action("Task", "action_open"), hash);
            }            
        }
        else
        {
            MsgManager.Broadcast(MsgHelper.Action("Task", "action_open"), hash);
        }
        
        yield return new WaitForEndOfFrame();
        MsgManager.Broadcast(MsgHelper.Action("Main", "action_update_task_status"), new Hashtable());

        yield return new WaitForSeconds(1.0f); 

        is_action_task_btn_doing = false;
        RenderView(hash_param);
    }
    #endregion

    #region 刷新显示当期位置
    IEnumerator action_refresh_cur_pos(Hashtable hash_param)
    {
        // Requires cur_pos and cur_city_pos; the two local positions are optional and fall back to
        // Vector3.zero. All values are read before ClearParam. Keys are renamed on the way out:
        // the Coord under cur_city_pos becomes cur_city_coord, and cur_city_local_pos becomes
        // cur_city_pos.
        Coord cur_pos = (Coord)hash_param["cur_pos"];

        Vector3 cur_center_pos = Vector3.zero;
        Vector3 cur_city_pos = Vector3.zero;
        Coord cur_city_coord = (Coord)hash_param["cur_city_pos"];

        if (hash_param.Contains("cur_center_local_pos"))
        {
            cur_center_pos = (Vector3)hash_param["cur_center_local_pos"];
        }
        if (hash_param.Contains("cur_city_local_pos"))
        {
            cur_city_pos = (Vector3)hash_param["cur_city_local_pos"];
        }

        ClearParam(hash_param);

        AddParam(hash_param, "cur_city_coord", cur_city_coord);
        AddParam(hash_param, "cur_pos", cur_pos);
        AddParam(hash_param, "cur_center_pos", cur_center_pos);
        AddParam(hash_param, "cur_city_pos", cur_city_pos);
        RenderView(hash_param);
        yield return false;
    }
    #endregion

    #region 跳转到聊天界面
    /// <summary>
    /// 弹出聊天界面
    /// </summary>
    /// <param name="hash_param"></param>
    /// <returns></returns>
    IEnumerator action_main_chat_world_btn(Hashtable hash_param)
    {
        ClearParam(hash_param);

        Hashtable map = new Hashtable();
        map.Add("status", 0);
        MsgManager.Broadcast(MsgHelper.Action("Chat", "action_open"), map);
        yield return false;
    }

    IEnumerator action_main_chat_alliance_btn(Hashtable hash_param)
    {
        // Status 1 matches the status used by the drag handlers, while the world and friend
        // buttons use 0 and 2.
        Hashtable map = new Hashtable();
        map.Add("status", 1);
        MsgManager.Broadcast(MsgHelper.Action("Chat", "action_open"), map);
        yield return false;
    }

    IEnumerator action_main_chat_friend_btn(Hashtable hash_param)
    {
        Hashtable map = new Hashtable();
        map.Add("status", 2);
        MsgManager.Broadcast(MsgHelper.Action("Chat", "action_open"), map);
        yield return false;
    }

    #endregion

    #region 跳转到坐标界面
    IEnumerator action_kindom_coord_btn(Hashtable hash_param)
    {
        // The kingdom button opens CoordJump with no parameters. The server button below opens it
        // with status 1.
        MsgManager.Broadcast(MsgHelper.Action("CoordJump", "action_open"), null);
        yield return false;
    }
    IEnumerator action_server_coord_btn(Hashtable hash_param)
    {
        Hashtable hash = new Hashtable();
        hash.Add("status", 1);
        MsgManager.Broadcast(MsgHelper.Action("CoordJump", "action_open"), hash);
        yield return false;
    }
    #endregion

    #region 切换地图
    IEnumerator action_kindom_server_btn(Hashtable hash_param)
    {
        // Switches to the server map of the player's own server.
        int server_id = UserData.GetServerId();
        MdUtil.SwitchToServerMap(server_id);
        yield return false;
    }

    /// <summary>
    /// On an event server, it jumps to the coordinate of the same fixed city id used by the kingdom
    /// enter button, on the map currently shown. On any other server it opens the manor guide
    /// window instead.
    /// </summary>
    IEnumerator action_manor_idol_guide_btn(Hashtable hash_param)
    {
        ServerBrief sb = ServerModel.GetTileBySvrId(MapModel.CurrMapSvrId);
        if (sb.m_is_event_server)
        {
            Coord newPos = CityModel.IdToCoord(2500600);
            MdUtil.SwitchToWorldMap(MapModel.CurrMapSvrId, newPos.m_x, newPos.m_y);
        }
        else
        {
            MsgManager.Broadcast(MsgHelper.Action("MapManorGuide", "action_open"), null);
        }
        yield return false;
    }

    IEnumerator action_server_btn(Hashtable hash_param)
    {
        ChangeToWorldMap();
        yield return false;
    }

    /// <summary>
    /// cur_scene and delay are both optional. delay must be a boxed float for the cast to succeed.
    /// Re-opening Main afterwards re-renders the HUD with the updated static scene.
    /// </summary>
    IEnumerator action_force_change_scene(Hashtable map)
    {
        if (map.ContainsKey("cur_scene"))
        {
            m_cur_scene = (int)map["cur_scene"];
        }

        if (map.ContainsKey("delay"))
        {
            yield return new WaitForSeconds((float)map["delay"]);
        }

        MsgManager.Broadcast(MsgHelper.Action("Main", "action_open"), null);
    }

    IEnumerator action_server_map_btn(Hashtable hash_param)
    {
        ChangeToWorldMap();
        yield return false;
    }

    /// <summary>
    /// During a guide, the world map is centred on the player's city; otherwise 0, 0 is passed.
    /// Both calls use the same two trailing flags, and other map windows are closed afterwards.
    /// </summary>
    private void ChangeToWorldMap()
    {
        if (GuideModel.IsGuideing())
        {
            MdUtil.SwitchToWorldMap(CityModel.GetCurrCoord().m_x, CityModel.GetCurrCoord().m_y, false, true);
		}
		else
        {
            MdUtil.SwitchToWorldMap(0, 0, false, true);
	    }

	    MdUtil.CloseOtherMapWindow();
    }

    /// <summary>
    /// Plays the map click sound, switches to the main scene and closes other map windows.
    /// </summary>
    IEnumerator action_world_map_btn(Hashtable hash_param)
    {
        MusicManager.Play(Enum_Music.Click_Map.ToString(), true);
        MdUtil.SwitchToMainScene();
	    MdUtil.CloseOtherMapWindow();
        yield return false;
    }

    #endregion

    #region 跳转到麻袋
    public IEnumerator action_mystery_gift_root(Hashtable map)
    {
        // Clears the HUD parameters and opens the MysteryGift window with an empty table.
        ClearParam(map);
        MsgManager.Broadcast(MsgHelper.Action("MysteryGift", "action_open"), new Hashtable());
        yield return false;
    }
    #endregion

    #region 点击任务队列
    IEnumerator action_click_task(Hashtable hash_param)
    {
        // Stores the tapped category and lets the broadcast refresh rebuild and publish the queue.
        // The log line casts the value to ACTION_CATEGORY for its name.
        m_select_cateory = (int)hash_param["cateory"];
        Debug.Log("Action Update : " + ((ACTION_CATEGORY)m_select_cateory));
        UpdateProgressStatus();
        yield return false;
    }
    #endregion

    #region 点击任务按钮
    /// <summary>
    /// SetSelectCateory returns true when the already selected category is tapped again and holds
    /// two or fewer actions. In that case nothing is rendered. The train and march buttons follow
    /// the same pattern.
    /// </summary>
    IEnumerator action_task_build_btn(Hashtable hash_param)
    {
        if (SetSelectCateory((int)ACTION_CATEGORY.BUILDING))
        {
            yield break;
        }
        AddActionListParam(hash_param);
        RenderView(hash_param);

        yield return false;
    }

    IEnumerator action_task_train_btn(Hashtable hash_param)
    {
        if (SetSelectCateory((int)ACTION_CATEGORY.TRAINING))
        {
            yield break;
        }
        AddActionListParam(hash_param);
        RenderView(hash_param);
        yield return false;
    }

    IEnumerator action_task_march_btn(Hashtable hash_param)
    {
        if (SetSelectCateory((int)ACTION_CATEGORY.MARCH))
        {
            yield break;
        }
        AddActionListParam(hash_param);
        RenderView(hash_param);
        yield return false;
    }

    /// <summary>
    /// Tapping the selected category toggles m_is_fold only when it has more than two actions.
    /// Tapping another category selects it and folds it when it has two or fewer. For example, with
    /// BUILDING selected and 5 actions, tapping BUILDING flips the fold; tapping TRAINING with 1
    /// action folds and selects TRAINING. EnsureAcsDic guarantees keys only for BUILDING through
    /// MARCH.
    /// </summary>
    bool SetSelectCateory(int cateory)
    {
        bool roll_back = false;
        EnsureAcsDic();
        ActionCateoryStatus acs = m_acs_dic[cateory];
        if (m_select_cateory == cateory)
        {
            roll_back = acs.m_action_list.Count <= 2;
            if (!roll_back)
            {
                m_is_fold = !m_is_fold;
            }
        }
        else
        {
            m_is_fold = acs.m_action_list.Count <= 2;
            m_select_cateory = cateory;
        }
        return roll_back;
    }

    /// <summary>
    /// Sorts the selected category's list in place with SortAction, newest first. It then publishes
    /// the dictionary itself rather than a copy, plus the fold state, the selected category and
    /// is_click true.
    /// </summary>
    void AddActionListParam(Hashtable hash_param)
    {
        EnsureAcsDic();
        m_acs_dic[m_select_cateory].m_action_list.Sort(SortAction);
        AddParam(hash_param, "acs_dic", m_acs_dic);
        AddParam(hash_param, "is_fold", m_is_fold);
        AddParam(hash_param, "cateory", m_select_cateory);
        AddParam(hash_param, "is_click", true);
    }
    #endregion

    #region 折叠展开行动队列
    IEnumerator action_fold_btn(Hashtable hash_param)
    {
        // Forces the fold state instead of toggling it. action_guide_begin uses this to collapse
        // the queue when a guide starts.
        m_is_fold = true;
        AddActionListParam(hash_param);
        RenderView(hash_param);
        yield return false;
    }

    IEnumerator action_unfold_btn(Hashtable hash_param)
    {
        m_is_fold = false;
        AddActionListParam(hash_param);
        RenderView(hash_param);
        yield return false;
    }
    #endregion

    #region 外部Update行动队列状态
    IEnumerator action_refresh_progress_status(Hashtable hash_param)
    {
        // Rebuilds the dictionary from the model before publishing. is_click false follows
        // AddActionListParam's true, so the view can tell a refresh from a tap.
        UpdateAcsDic();
        AddActionListParam(hash_param);
        AddParam(hash_param, "is_click", false);
        RenderView(hash_param);
        yield return false;
    }

    /// <summary>
    /// Groups the model's action details by category, keeping only categories accepted by
    /// MainModel.IsTargetCateory. Then, for every category from BUILDING to MARCH, it takes the
    /// entry out (or creates an empty one), fills in its status, and adds it back. Writing it back
    /// means the dictionary holds the updated value whether ActionCateoryStatus is a class or a
    /// struct. Target categories outside that range keep their raw lists without status info.
    /// </summary>
    void UpdateAcsDic()
    {
        m_acs_dic = new Dictionary<int, ActionCateoryStatus>();
        List<ActionDetail> ad_list = ActionModel.GetActionDetailListByRelation();
        foreach (ActionDetail ad in ad_list)
        {
            int cat = ad.m_action_category;
            if (MainModel.IsTargetCateory(cat))
            {
                if (m_acs_dic.ContainsKey(cat))
                {
                    m_acs_dic[cat].m_action_list.Add(ad);
                }
                else
                {
                    ActionCateoryStatus acs = new ActionCateoryStatus(true);
                    acs.m_action_list.Add(ad);
                    m_acs_dic.Add(cat, acs);
                }
            }
        }

        for (int i = (int)ACTION_CATEGORY.BUILDING; i <= (int)ACTION_CATEGORY.MARCH; ++i)
        {
            ActionCateoryStatus acs = new ActionCateoryStatus(true);
            if (m_acs_dic.ContainsKey(i))
            {
                acs = m_acs_dic[i];
                m_acs_dic.Remove(i);
            }
            AddActionCateoryStatusInfo(i, ref acs);
            m_acs_dic.Add(i, acs);
        }
    }

    /// <summary>
    /// Adds empty entries only for missing categories in the BUILDING to MARCH range. Existing
    /// entries are left untouched.
    /// </summary>
    void EnsureAcsDic()
    {
        for (int i = (int)ACTION_CATEGORY.BUILDING; i <= (int)ACTION_CATEGORY.MARCH; ++i)
        {
            if (!m_acs_dic.ContainsKey(i))
            {
                ActionCateoryStatus acs = new ActionCateoryStatus(true);
                m_acs_dic.Add(i, acs);
            }
        }
    }

    /// <summary>
    /// Replaces the list with its filtered version and counts it after filtering. Bit 1 marks a
    /// speed-up button and bit 2 a help button. For example, actions with speed-up, help and view
    /// buttons give m_action_num 3 and m_action_status 3.
    /// </summary>
    void AddActionCateoryStatusInfo(int cateory, ref ActionCateoryStatus acs)
    {
        acs.m_cateory = cateory;
        acs.m_action_list = GetFilterActionList(acs.m_action_list);
        acs.m_action_num = acs.m_action_list.Count;
        acs.m_action_status = 0;
        foreach (ActionDetail ad in acs.m_action_list)
        {
            if (ActionModel.GetActionButtonType(ad) == (int)ACTION_BUTTON_TYPE.SPEED_UP)
            {
                acs.m_action_status |= 1;
            }
            else if (ActionModel.GetActionButtonType(ad) == (int)ACTION_BUTTON_TYPE.HELP)
            {
                acs.m_action_status |= 2;
            }
        }
    }

    /// <summary>
    /// Orders by start time descending, and by action id descending when the start times are equal.
    /// For example, starts 200 and 100 put 200 first; two starts of 150 with ids 7 and 9 put 9
    /// first.
    /// </summary>
    int SortAction(ActionDetail x, ActionDetail y)
    {
        int res = 0;
        if (y.m_time_begin != x.m_time_begin)
        {
            res = y.m_time_begin.CompareTo(x.m_time_begin);
        }
        else
        {
            res = y.m_action_id.CompareTo(x.m_action_id);
        }

        return res;
    }
    #endregion

    #region 按钮事件
    /// <summary>
    /// Scores an action by its button type: speed-up 100000, help 10000,
    /// recall/confirm/max-level/roll 1000. A view button scores 100 while fighting and 10 while
    /// waiting, and anything else scores 0.
    /// </summary>
    int ActionType(ActionDetail ad)
    {
        int button_type = ActionModel.GetActionButtonType(ad);
        int res = 0;
        switch (button_type)
        {
            case (int)ACTION_BUTTON_TYPE.SPEED_UP: res += 100000; break;
            case (int)ACTION_BUTTON_TYPE.HELP: res += 10000; break;
            case (int)ACTION_BUTTON_TYPE.RECALL:
            case (int)ACTION_BUTTON_TYPE.CONFIRM:
            case (int)ACTION_BUTTON_TYPE.MAX_LEVEL:
            case (int)ACTION_BUTTON_TYPE.ROLL: res += 1000; break;
            case (int)ACTION_BUTTON_TYPE.VIEW:
                if (ad.m_action_status == (int)ACTION_STATUS.FIGHTING)
                {
                    res += 100;
                }
                else if (ad.m_action_status == (int)ACTION_STATUS.WAITTING)
                {
                    res += 10;
                }
                break;
            default:break;
        }
        return res;
    }

    /// <summary>
    /// Keeps the input order and skips actions that NeedShowInMainUiwindow rejects. A stationed
    /// reinforce or friendly-rally action is replaced by its rally main action when the lookup
    /// returns a valid id; otherwise the original action stays.
    /// </summary>
    List<ActionDetail> GetFilterActionList(List<ActionDetail> ad_list)
    {
        List<ActionDetail> new_list = new List<ActionDetail>();

        int count = ad_list.Count;
        for (int i = 0; i < count; ++i)
        {
            ActionDetail ad = ad_list[i];

            if (!NeedShowInMainUiwindow(ad))
            {
                continue;
            }

            if (IsRallyReinforceAction(ad))//** 集结驻扎用main action显示
            {
                ActionDetail rally_ad = RallyWarModel.GetRallyMainActionForReinforce(ad.m_action_id);
                if (rally_ad.m_action_id != ActionDetail.INVALID_ACTION_ID)
                {
                    ad = rally_ad;
                }
            }
            new_list.Add(ad);
        }
        return new_list;
    }

    bool IsRallyReinforceAction(ActionDetail ad)
    {
        return (ad.m_action_type == (int)ACTION_ACT_TYPE.REINFORCE ||
                ad.m_action_type == (int)ACTION_ACT_TYPE.RALLY_FRIENDLY_ATTACK) &&
                ad.m_action_status == (int)ACTION_STATUS.STATIONING;
    }

    /// <summary>
    /// Allow-list of action types shown in the main queue: building, upgrade and the listed
    /// production and transmit types, a few raw type numbers, altar revive, and every march type
    /// except 31.
    /// </summary>
    bool NeedShowInMainUiwindow(ActionDetail ad)
    {
        int act_type = ad.m_action_type;
        int status = ad.m_action_status;
        return act_type == ActionModel.ACTION_BUILD ||
                act_type == ActionModel.ACTION_UPGRADE ||
                act_type == (int)ACTION_ACT_TYPE.DROP    ||
                act_type == (int)ACTION_ACT_TYPE.DRILL   ||
                act_type == (int)ACTION_ACT_TYPE.CREATE_OBJECT_SINGLE ||
                act_type == (int)ACTION_ACT_TYPE.CREATE_OBJECT_QUEUE ||
                act_type == (int)ACTION_ACT_TYPE.OBJECT_MAKE ||
                act_type == (int)ACTION_ACT_TYPE.OCCUPY ||
                act_type == (int)ACTION_ACT_TYPE.PLAYER_TRANSMIT ||
                act_type == (int)ACTION_ACT_TYPE.EMPIRE_TRANSMIT ||
                act_type == 18 ||
                act_type == 73 ||
                act_type == 64 ||
                act_type == (int)ACTION_ACT_TYPE.ALTAR_REVIVE_ARMY ||
                (ActionModel.IsMarchType(act_type) &&
                 act_type != 31);
    }

    /// <summary>
    /// The action id is the first parameter in the name of the button's parent, and it is 0 when
    /// parsing fails. The view first renders request_step 0 for the tapped button. The free
    /// speed-up request is then sent with a 0.9 s wait and action_refresh_progress_status as its
    /// completion action.
    /// </summary>
    IEnumerator action_free_type(Hashtable hash_param)
    {
        ClearParam(hash_param);
        Transform button_trans = (Transform)hash_param["button"];
        button_trans = button_trans.parent;
        List<string> str_list = Util.GetParamList(button_trans.name);
        long id = 0;
        Int64.TryParse(str_list[0], out id);
        ActionDetail action_detail = ActionModel.GetActionDetail(id, 4);

        MdNetParam mdnp = ActionModel.RequestFreeSpeedUp(id);

        AddParam(hash_param, "action_id", id);
        AddParam(hash_param, "button", hash_param["button"]);
        AddParam(hash_param, "request_step", 0);
        RenderView(hash_param);

        mdnp.m_wait_time = 0.9f;
        NetParamCtlModel.AsyncRequest(mdnp, "Main", BUTTON_TYPE.MAIN_FREE, (Transform)hash_param["button"], "", null,
                                      MsgHelper.Action("Main", "action_refresh_progress_status"), new Hashtable());

        yield break;
    }

    IEnumerator action_speed_up_type(Hashtable hash_param)
    {
        // Opens the SpeedUp window for the action whose id is encoded in the parent row's name.
        // Unlike the free button, it sends no request here.
        ClearParam(hash_param);
        Transform trans = (Transform)hash_param["button"];
        trans = trans.parent;
        List<string> str_list = Util.GetParamList(trans.name);
        long id = 0;
        Int64.TryParse(str_list[0], out id);

        Hashtable hash = new Hashtable();
        hash.Add("action_id", id);
        MsgManager.Broadcast(MsgHelper.Action("SpeedUp", "action_open"), hash);
        yield return false;
    }

    /// <summary>
    /// Follows the same pattern as action_free_type, but sends an alliance help request for the
    /// action and tags it with BUTTON_TYPE.MAIN_HELP.
    /// </summary>
    IEnumerator action_help_type(Hashtable hash_param)
    {
        Transform trans = (Transform)hash_param["button"];
        trans = trans.parent;
        List<string> str_list = Util.GetParamList(trans.name);
        long id = 0;
        Int64.TryParse(str_list[0], out id);

        MdNetParam mdnp = AllianceModel.RequestHelpSelf(id);

        AddParam(hash_param, "action_id", id);
        AddParam(hash_param, "button", hash_param["button"]);
        AddParam(hash_param, "request_step", 0);
        RenderView(hash_param);

        mdnp.m_wait_time = 0.9f;
        NetParamCtlModel.AsyncRequest(mdnp, "Main", BUTTON_TYPE.MAIN_HELP, (Transform)hash_param["button"], "", null,
                                      MsgHelper.Action("Main", "action_refresh_progress_status"), new Hashtable());

        yield return false;
    }

    /// <summary>
    /// Only renders the row and its action id. No request is sent here; the recall request is sent
    /// by action_confirm_type.
    /// </summary>
    IEnumerator action_recall_type(Hashtable hash_param)
    {
        Transform trans = (Transform)hash_param["button"];
        trans = trans.parent;
        List<string> str_list = Util.GetParamList(trans.name);
        long id = 0;
        Int64.TryParse(str_list[0], out id);
        AddParam(hash_param, "action_id", id);
        AddParam(hash_param, "item_tran", trans);
        RenderView(hash_param);
        yield return false;
    }

    /// <summary>
    /// Renders twice: first the row and action id, then the button with request_step 0. It then
    /// sends the recall request, tagged MAIN_CONFIRM, with the same progress refresh on completion.
    /// </summary>
    IEnumerator action_confirm_type(Hashtable hash_param)
    {
        Transform trans = (Transform)hash_param["button"];
        trans = trans.parent;
        List<string> str_list = Util.GetParamList(trans.name);
        long id = 0;
        Int64.TryParse(str_list[0], out id);

        ClearParam(hash_param);
        AddParam(hash_param, "item_tran", trans);
        AddParam(hash_param, "action_id", id);
        RenderView(hash_param);

        //** 撤回
        MdNetParam mdnp = ActionModel.RequestReCall(id);

        AddParam(hash_param, "button", hash_param["button"]);
        AddParam(hash_param, "request_step", 0);
        RenderView(hash_param);

        mdnp.m_wait_time = 0.9f;
        NetParamCtlModel.AsyncRequest(mdnp, "Main", BUTTON_TYPE.MAIN_CONFIRM, (Transform)hash_param["button"], "", null,
                                      MsgHelper.Action("Main", "action_refresh_progress_status"), new Hashtable());
        
        yield break;
    }

    IEnumerator action_reset_btn(Hashtable map)
    {
        // Reached through the prefixed listener in Init. It simply triggers a queue refresh.
        MsgManager.Broadcast(MsgHelper.Action("Main", "action_refresh_progress_status"), new Hashtable());
        yield break;
    }

    IEnumerator action_view_type(Hashtable hash_param)
    {
        Hashtable hash = new Hashtable();
        Transform trans = (Transform)hash_param["button"];
        trans = trans.parent;
        List<string> str_list = Util.GetParamList(trans.name);
        long id = 0;
        Int64.TryParse(str_list[0], out id);
        // Altar revive marches open ReviveQueueDetail on the reviving tab. Otherwise it looks up
        // the rally main action by the rally status and falls back to the reinforce lookup with 2.
        // A valid rally opens RallyWar on page 1 with open_main; with no rally found, all windows
        // are closed and TroopPop opens with the freshly fetched action.
        ActionDetail action_detail = ActionModel.GetActionDetail(id, 4);
        //如果是复活的行军
        if (action_detail.m_action_type == (int)ACTION_ACT_TYPE.ALTAR_REVIVE_ARMY)
        {
            ActionParamAltarRevive param = (ActionParamAltarRevive)action_detail.m_param;
            Hashtable reviving_hash = new Hashtable();
            reviving_hash.Add("revive_tab", REVIVE_TAB.REVIVING);
            reviving_hash.Add("action_id", action_detail.m_action_id);
            MsgManager.Broadcast(MsgHelper.Action("ReviveQueueDetail", "action_open"), reviving_hash);
        }
        else
        {
            ActionDetail rally_ad = RallyWarModel.GetRallyMainAction(id, RallyWarModel.GetRallyStatus(id));
            if (rally_ad.m_action_id == ActionDetail.INVALID_ACTION_ID)
            {
                rally_ad = RallyWarModel.GetRallyMainActionForReinforce(id, 2);
            }

            if (rally_ad.m_action_id != ActionDetail.INVALID_ACTION_ID)
            {
                hash.Add("main_action_id", rally_ad.m_action_id);
                hash.Add("page_state", 1);
                hash.Add("open_main", true);
                MsgManager.Broadcast(MsgHelper.Action("RallyWar", "action_open"), hash);
            }
            else
            {
                action_detail = ActionModel.GetActionDetail(id, 4);
                MdUtil.CloseAllWindow();
                Hashtable param = new Hashtable();
                param.Add("action", action_detail);
                MsgManager.Broadcast(MsgHelper.Action("TroopPop", "action_open"), param);
            }
        }

        yield return false;
    }

    IEnumerator action_view_fighting_type(Hashtable hash_param)
    {
        Transform trans = (Transform)hash_param["button"];
        trans = trans.parent;
        List<string> str_list = Util.GetParamList(trans.name);
        long id = 0;
        Int64.TryParse(str_list[0], out id);
        // Switches to the action's server world map at its target coordinate without locating.
        // isAction is set only when the status is not a fake march status. The target tile is
        // selected afterwards in either case.
        ActionDetail action = ActionModel.GetActionDetail(id, 4);
        if (ActionModel.IsMarchFakeStatus(action.m_action_status))
        {
            MdUtil.SwitchToWorldMap(action.m_svr_id, action.m_target_crood.m_x, action.m_target_crood.m_y, isLocate: false);
        }
        else
        {
            MdUtil.SwitchToWorldMap(action.m_svr_id, action.m_target_crood.m_x, action.m_target_crood.m_y, isLocate: false, isAction: true);
        }
        MdUtil.SelectCenterChild(action.m_target_crood);
        yield return false;
    }

    IEnumerator action_build_start_btn(Hashtable hash_param)
    {
        // Build passes category 1 and train passes 2. MainModel decides which message to send, and
        // an empty action name means nothing is broadcast.
        HandleStartProgress(1);
        yield return false;
    }

    IEnumerator action_train_start_btn(Hashtable hash_param)
    {
        HandleStartProgress(2);
        yield return false;
    }

    void HandleStartProgress(int cateory)
    {
        ActionParam ap = MainModel.GetStartActionParam(cateory);
        if (!string.IsNullOrEmpty(ap.m_action_name))
        {
            MsgManager.Broadcast(ap.m_action_name, ap.m_action_param);
        }
    }


    void PlayCollectEffect(ActionDetail action_detail)
    {
        if (action_detail.m_action_type == (int)ACTION_ACT_TYPE.ARRIVE)
        {
            return;
        }
        else if (action_detail.m_action_type == (int)ACTION_ACT_TYPE.RECALL ||
            action_detail.m_action_type == (int)ACTION_ACT_TYPE.RECALL_BACK)
        {
            return;
        }
    }
    #endregion 按钮事件结束

    #region 跳转到我的城市
    IEnumerator action_my_city_locate_btn(Hashtable hash_param)
    {
        // Renders the player's city coordinate so the view can move to it.
        ClearParam(hash_param);
        AddParam(hash_param, "cur_coord", CityModel.GetCurrCoord());
        RenderView(hash_param);
        yield return false;
    }
    #endregion

    #region 回到世界地图按钮
    IEnumerator action_distance_arrow(Hashtable hash_param)
    {
        // Scene 1 returns to the world map at the player's city and selects it. Scene 2 returns to
        // the server map at the current server tile. Any other scene only re-renders.
        if (m_cur_scene == 1)
        {
            Coord home_coord = CityModel.GetCurrCoord();
            MdUtil.SwitchToWorldMap(home_coord.m_x, home_coord.m_y);
            MdUtil.SelectCenterChild(home_coord);
            MdUtil.CloseOtherMapWindow();
        }
        else if (m_cur_scene == 2)
        {
            Coord home_coord = ServerModel.GetCurrTile().m_tile_coord;
            MdUtil.SwitchToServerMap(home_coord.m_x, home_coord.m_y);
        }

        RenderView(hash_param);

        yield break;
    }
    #endregion

    #region IDFA广告
    IEnumerator action_idfa_ad_btn(Hashtable hash_param)
    {
        // Clears the parameters, opens an escaped external address with Application.OpenURL, and
        // then renders.
        ClearParam(hash_param);
        Application.OpenURL(System.Uri.EscapeUriString("http://itunes.apple.com/app/id0000000000"));
        RenderView(hash_param);
        yield break;
    }
    #endregion

    #region 调到英雄界面
    IEnumerator action_hero_btn(Hashtable hash_param)
    {
        //打开英雄界面
        MsgManager.Broadcast(MsgHelper.Action("Lord", "action_open"), null);
        yield return false;
    }
    #endregion

    #region vip按钮
    IEnumerator action_vip_btn(Hashtable hash_param)
    {
        Hashtable param = new Hashtable();
        // Opens the VIP window on its main page.
        param.Add("page_status", VIP_PAGE.VIP_MAIN_PAGE);
        MsgManager.Broadcast(MsgHelper.Action("VIP", "action_open"), param);
        yield return false;
    }
    #endregion

    #region 书签按钮
    IEnumerator action_bookmark_btn(Hashtable hash_param)
    {
        Hashtable param = new Hashtable();
        // The first press on this controller always asks Bookmark to reposition. Later presses
        // skip repositioning only when the Bookmark window's transform already exists. For
        // example, first press gives true; a later press with the window loaded gives false.
        bool re_pos = true;
        if (is_first)
        {
            re_pos = true;
            is_first = false;
        }
        else
        {
            if (WindowManager.GetPluginTrans("Bookmark"))
            {
                re_pos = false;
            }
        }

        param.Add("re_pos", re_pos);
        MsgManager.Broadcast(MsgHelper.Action("Bookmark", "action_open"), param);
        yield return false;
    }
    #endregion  

    #region 联盟帮助按钮
    IEnumerator action_main_help_btn(Hashtable hash_param)
    {
        Hashtable param = new Hashtable();
        param.Add("status", 1);//1为联盟界面打开 0为世界界面打开
        MsgManager.Broadcast(MsgHelper.Action("Alliance", "action_open"), param);
        yield break;
    }
    #endregion

    # region 跳转到充值界面


    IEnumerator action_gems_info_root(Hashtable map)
    {
        // Logs the main gems button click under the IAP type before opening the Iap window.
        LogManager.CBLog(CB_LOG_TYPE.IAP, "iap_main_button_click");
    	MsgManager.Broadcast(MsgHelper.Action("Iap", "action_open"), new Hashtable());
        yield break;
    }

    #endregion

    #region 跳转到个人信息
    IEnumerator action_force_btn(Hashtable map)
    {
        // Opens the PlayerInfo window with an empty table.
        MsgManager.Broadcast(MsgHelper.Action("PlayerInfo", "action_open"), new Hashtable());
        yield break;
    }

    #endregion

    #region 开始引导
    IEnumerator action_guide_begin(Hashtable map)
    {
        // Collapses the action queue through a broadcast before rendering the guide state.
        MsgManager.Broadcast(MsgHelper.Action("Main", "action_fold_btn"), null);
        RenderView(map);
        yield break;
    }
    #endregion

    #region 建筑队列显示

    IEnumerator action_building_queue_status(Hashtable map)
    {
        // Counts across all areas, so cur_num and max_num cover the whole city's building queue.
        int max_num = BuildingModel.GetMaxBuildingNum(AREA.ALL);
        int cur_num = BuildingModel.GetCurBuildingNum(AREA.ALL);

        AddParam(map, "max_num", max_num);
        AddParam(map, "cur_num", cur_num);

        RenderView(map);
        yield break;
    }

    #endregion

    #region 第一个建筑100%按钮
    IEnumerator action_first_queue_btn(Hashtable map)
    {
        // The guide click sound plays only while a quest or new-hand guide window is active.
        // CreateBuilding then opens without a building_pos key.
        if (WindowManager.GetActive("QuestGuide") || WindowManager.GetActive("NewHandGuide"))
        {
            MusicManager.Play(Enum_Music.Click_Guide_NewPlayer.ToString());
        }
        Hashtable building_param = new Hashtable();
        MsgManager.Broadcast(MsgHelper.Action("CreateBuilding", "action_open"), building_param);

        RenderView(map);
        yield break;
    }
    #endregion

    IEnumerator action_max_btn(Hashtable hash_param)
    {
        RenderView(hash_param);
        yield break;
    }
    IEnumerator action_normal_btn(Hashtable hash_param)
    {
        RenderView(hash_param);
        yield break;
    }
    #region 打开评分界面
    /// <summary>
    /// Queues a Rate pop-window with display order 10 instead of opening it directly.
    /// PopWindowModel shows it later, when MdUtil.IsOnlyMainSceneOpen allows.
    /// </summary>
    IEnumerator action_update_rate(Hashtable hash_param)
    {
        PopWindowItem popWindowItem = new PopWindowItem();
        //** 参数
        Hashtable param1 = new Hashtable();
        popWindowItem.m_param = param1;
        //** 窗口插件名
        popWindowItem.m_plugin_name = "Rate";
        //** 弹出时机
        popWindowItem.m_display_order = 10;
        //** 方法名
        popWindowItem.m_can_pop = MdUtil.IsOnlyMainSceneOpen;
        //** 添加
        PopWindowModel.AddPopWindowItem(popWindowItem);
        yield break;
    }
    #endregion

    #region 播报部分
    IEnumerator action_medium_broadcast_update(Hashtable hash_param)
    {
        // This handler and the senior one below share the same broadcast event. The medium waits
        // 0.5 s and the senior 0.6 s, so the medium renders first.
        yield return new WaitForSeconds(0.5f);
        RenderView(hash_param);
        yield break;
    }

    IEnumerator action_senior_broadcast_update(Hashtable hash_param)
    {
        yield return new WaitForSeconds(0.6f);
        // Sets BroadcastModel.broatcast_receive before rendering the senior broadcast.
        BroadcastModel.broatcast_receive = true;
        RenderView(hash_param);
        yield break;
    }

    IEnumerator action_senior_broadcast_bg(Hashtable hash_param)
    {
        RenderView(hash_param);
        yield break;
    }

    IEnumerator action_medium_broadcast_bg(Hashtable hash_param)
    {
        RenderView(hash_param);
        yield break;
    }
    #endregion

    #region 生育岛悬赏

    IEnumerator action_svr_bounty_update(Hashtable hash_param)
    {
        // Passes the bounty flag and next refresh time unchanged to the view.
        bool has_bounty = BountyModel.HasBounty();
        long next_refresh_time = BountyModel.GetNextRefreshTime();
        AddParam(hash_param, "has_bounty", has_bounty);
        AddParam(hash_param, "next_refresh_time", next_refresh_time);
        RenderView(hash_param);
        yield break;
    }
    #endregion

    #region 限时优惠活动
    IEnumerator action_svr_event_days_update(Hashtable hash_param)
    {
        RenderView(hash_param);
        yield break;
    }

    IEnumerator action_svr_event_milestone_update(Hashtable hash_param)
    {
        RenderView(hash_param);
        yield break;
    }

    IEnumerator action_svr_discount_activity_update(Hashtable hash_param)
    {
        // The event is active when game time is within begin and end, both inclusive. Before
        // begin, RefreshDiscountEvent is scheduled for the remaining difference, which Invoke
        // counts in seconds; CancelInvoke first keeps only one pending call. For example, begin
        // 1000 and now 940 schedule a re-check in 60 s. After end nothing is scheduled.
        bool has_discount_event = false;
        DiscountEventPeriod period = DiscountEventModel.GetDiscountEventPeriod();
        long cur_time = TimerManager.GameTime();
        if (cur_time >= period.m_begin_time && cur_time <= period.m_end_time)
        {
            has_discount_event = true;
        }
        else if (cur_time < period.m_begin_time)
        {
            long interval = period.m_begin_time - cur_time;
            CancelInvoke("RefreshDiscountEvent");
            Invoke("RefreshDiscountEvent", (float)interval);
        }
        AddParam(hash_param, "has_discount_event", has_discount_event);
        RenderView(hash_param);
        yield break;
    }
    
    /// <summary>
    /// Invoked by name from the discount handler, so renaming it breaks the timer. It re-broadcasts
    /// the discount update so the active check runs again.
    /// </summary>
    void RefreshDiscountEvent()
    {
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_svr_discount_activity_update"), null);
    }
    #endregion

    #region 活动期间的按钮
    IEnumerator action_svr_theme_event_update(Hashtable hash_param)
    {
        // Gathers all six theme event statuses plus the event building flag in one render. Every
        // theme, alliance, KvK, super throne and AvA list update routes here through Init.
        ThemeEventStatusDetail status_detail = ThemeEventModel.GetThemeEventStatus(ThemeEventConst.THEME_COMA_EVENT_TYPE);
        ThemeEventStatusDetail alliance_status_detail = ThemeEventModel.GetThemeEventStatus(ThemeEventConst.ALLIANCE_THEME_EVENT_TYPE);
        ThemeEventStatusDetail kvk_status_detail = ThemeEventModel.GetThemeEventStatus(ThemeEventConst.KINGDOM_EVENT_TYPE);
        ThemeEventStatusDetail skvk_status_detail = ThemeEventModel.GetThemeEventStatus(ThemeEventConst.SKVK_EVENT_TYPE);
        ThemeEventStatusDetail ava_status_detail = ThemeEventModel.GetThemeEventStatus(ThemeEventConst.AVA_EVENT_TYPE);
        ThemeEventStatusDetail iron_throne_status = ThemeEventModel.GetThemeEventStatus(ThemeEventConst.IRON_THRONE_EVETN_TYPE);
        bool has_building = BuildingModel.HasBuilding((int)BUILDING_FUNCTION.EVENT_BUILDING);
        AddParam(hash_param, "has_building", has_building);
        AddParam(hash_param, "status_detail", status_detail);
        AddParam(hash_param, "alliance_status_detail", alliance_status_detail);
        AddParam(hash_param, "kvk_status_detail", kvk_status_detail);
        AddParam(hash_param, "skvk_status_detail", skvk_status_detail);
        AddParam(hash_param, "ava_status_detail", ava_status_detail);
        AddParam(hash_param, "iron_throne_status", iron_throne_status);
        RenderView(hash_param);
        yield break;
    }

    IEnumerator action_theme_event_btn(Hashtable hash_param)
    {
        // Passes the tapped button on as button_click so the view knows which event button was
        // pressed.
        Transform button = (Transform)hash_param["button"];
        AddParam(hash_param, "button_click", button);
        RenderView(hash_param);
        yield break;
    }
    #endregion

    #region 悬赏信息
    IEnumerator action_bounty_info_btn(Hashtable hash_param)
    {
        Hashtable map = new Hashtable();
        MsgManager.Broadcast(MsgHelper.Action("Bounty", "action_open"), map);
        yield break;
    }

    #endregion

    #region 限时活动
    IEnumerator action_refresh_all_event(Hashtable hash_param)
    {
        // Sends an asynchronous request for all event info; the results arrive later through the
        // event update listeners.
        MdNetParam mdnp = EventModel.RequestAllEventInfo();
        NetProtocol.AsyncRequest(mdnp);
        yield break;
    }

    IEnumerator action_seven_days_event_btn(Hashtable hash_param)
    {
        Hashtable map = new Hashtable();
        MsgManager.Broadcast(MsgHelper.Action("SevenDaysEvent", "action_open"), map);
        yield break;
    }

    IEnumerator action_milestone_event_btn(Hashtable hash_param)
    {
        Hashtable map = new Hashtable();
        MsgManager.Broadcast(MsgHelper.Action("MilestoneEvent", "action_open"), map);
        yield break;
    }

    IEnumerator action_discount_event_btn(Hashtable hash_param)
    {
        // Waits for a synchronous discount request. DiscountItemMain opens only when the error
        // code is 0.
        MdNetParam mdnp = DiscountEventModel.RequestDiscountEvent();
        yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));
        int err_code = NetProtocol.GetErrCode(mdnp);
        if (err_code == 0)
        {
            MsgManager.Broadcast(MsgHelper.Action("DiscountItemMain", "action_open"));
        }
        yield break;
    }
    #endregion
    #region 资源动画
    IEnumerator action_play_resource_anim(Hashtable hash_param)
    {
        // Reads reward and gem before ClearParam and adds them back, so only these two values
        // reach the view. gem must be a boxed int.
        Reward reward = (Reward)hash_param["reward"];
        int gem = (int)hash_param["gem"];
        ClearParam(hash_param);
        AddParam(hash_param, "gem", gem);
        AddParam(hash_param, "reward", reward);
        RenderView(hash_param);

        yield break;
    }

    #endregion

    #region 跳转到官方博客
    IEnumerator action_blog_btn(Hashtable hash_param)
    {
        Hashtable map = new Hashtable();
        // Opens the WebPageBlog window with an empty table.
        MsgManager.Broadcast(MsgHelper.Action("WebPageBlog", "action_open"), map);
        yield break;
    }
    #endregion

    IEnumerator action_svr_blog_time_update(Hashtable hash_param)
    {
        // Sends the unread blog count together with the main_scene flag.
        int unread_num = MoreModel.GetBlogUnReadNum();
        AddParam(hash_param, "main_scene",m_cur_scene == 0);
        AddParam(hash_param, "unread_num", unread_num);
        RenderView(hash_param);
        yield break;
    }

    IEnumerator action_refresh_theme_btn_status(Hashtable hash_param)
    {
        RenderView(hash_param);
        yield break;
    }

    #region 充值卡打开
    IEnumerator action_update_iap_card_info(Hashtable hash_param)
    {
        RenderView(hash_param);
        yield break;
    }

    IEnumerator action_card_info_btn(Hashtable hash_param)
    {
        // Passes the incoming parameters straight through to the opened IapCard window. The
        // subscribe button below does the same for its window.
        MsgManager.Broadcast(MsgHelper.Action("IapCard", "action_open"), hash_param);
        yield break;
    }

    IEnumerator action_subscribe_info_btn(Hashtable hash_param)
    {
        MsgManager.Broadcast(MsgHelper.Action("SubScribeCollect", "action_open"), hash_param);
        yield break;
    }
    #endregion

    IEnumerator action_check_iap_subcribe(Hashtable hash_param)
    {
        RenderView(hash_param);
        yield break;
    }

    IEnumerator action_update_ipa_promote_data(Hashtable hash_param)
    {
        // Requests fresh IAP promote data. Its success callback refreshes the Iap window; this
        // handler and action_check_iap_subcribe both run on a subscription update.
        MdNetParam mdnp = IapPromoteModel.RequestIapPromote();
        mdnp.m_suc_callback = delegate(NetParam param)
        {
            MsgManager.Broadcast(MsgHelper.Action("Iap", "action_refresh_window"), new Hashtable());
        };
        NetProtocol.AsyncRequest(mdnp);
        yield break;
    }


    /// <summary>
    /// Maps an action category to its filtered list, count and button-status bits. The dictionary
    /// is replaced wholesale by action_init and UpdateAcsDic, and the same instance is handed to
    /// the view.
    /// </summary>
    Dictionary<int, ActionCateoryStatus> m_acs_dic;

    /// <summary>
    /// Category whose list is expanded in the queue, set to 1 by action_init. The fold flag below
    /// applies to it.
    /// </summary>
    int m_select_cateory;
    bool m_is_fold;
}
