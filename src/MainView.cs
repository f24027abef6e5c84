using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// View of the main window over the town (the "Main" plugin): the player's head (icon, name,
/// level and power), the gems, the queue of running actions, the chat preview, the task hint, the
/// alliance's helps, the icons of what comes, the marches, the server's broadcasts, and the event
/// and offer buttons. Each view_ handler draws the Hashtable that MainCtl's action of the same
/// suffix builds; the actions that only pass a tap on have no handler here.
/// </summary>
public class MainView : WindowBaseView
{
    /// <summary>
    /// The buttons a queue row has, one shown at a time.
    /// </summary>
    private static readonly string[] s_button_names = { "free_type", "help_type", "speed_up_type", "view_type", "view_fighting_type", "recall_type", "confirm_type" };

    /// <summary>
    /// The queue's tabs, by action category from BUILDING (1), named after MainCtl's actions for them.
    /// </summary>
    private static readonly string[] s_cateory_btn_names = { "task_build_btn", "task_train_btn", "task_march_btn" };

    /// <summary>
    /// The chat preview's pages, by channel (0 world, 1 alliance, 2 friend).
    /// </summary>
    private static readonly string[] s_chat_btn_names = { "main_chat_world_btn", "main_chat_alliance_btn", "main_chat_friend_btn" };

    /// <summary>
    /// The events that action_svr_theme_event_update hands, each a mark on the theme event button.
    /// </summary>
    private static readonly string[] s_theme_event_keys = { "status_detail", "alliance_status_detail", "kvk_status_detail", "skvk_status_detail", "ava_status_detail", "iron_throne_status" };

    private Dictionary<Transform, long> m_end_time_dict = new Dictionary<Transform, long>();
    private InstantianObjList m_action_list = new InstantianObjList();
    private List<Transform> m_refresh_trans_list = new List<Transform>();
    private List<ActionDetail> m_shown_action_list = new List<ActionDetail>();

    public override void view_init(Hashtable map)
    {
        base.view_init(map);
        m_action_list.Init(m_ui_container["action_queue_root"]["action_list_panel"].transform, m_ui_container["action_queue_root"]["action_list_root"].transform,
            null, 60f, 0f, 1, InstantianObjList.ScrollDirection.Vertical, false);
    }

    /// <summary>
    /// action_open: "scene_type" is the scene shown (0 the town, 1 the world map, 2 the map of the
    /// servers); the arrow back to the city belongs to the maps. The chat preview asks for its
    /// messages and counts.
    /// </summary>
    public override IEnumerator view_open(Hashtable map)
    {
        if ((int)map["scene_type"] == 0)
        {
            m_ui_container["distance_arrow"].active = false;
        }
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_update_peak_chat"), null);
        return base.view_open(map);
    }

    /// <summary>
    /// action_refresh_cur_pos, as the world map's camera moves: the arrow back to the city
    /// (distance_arrow) shows while the tile in the middle ("cur_pos") is not the city's
    /// ("cur_city_coord"), turned from the middle ("cur_center_pos") towards the city
    /// ("cur_city_pos"), local places on the map.
    /// </summary>
    public IEnumerator view_refresh_cur_pos(Hashtable map)
    {
        Coord cur_pos = (Coord)map["cur_pos"];
        Coord city_coord = (Coord)map["cur_city_coord"];
        Vector3 to_city = (Vector3)map["cur_city_pos"] - (Vector3)map["cur_center_pos"];
        m_ui_container["distance_arrow"].active = cur_pos.m_x != city_coord.m_x || cur_pos.m_y != city_coord.m_y;
        m_ui_container["distance_arrow"].transform.localEulerAngles = new Vector3(0f, 0f, Mathf.Atan2(to_city.y, to_city.x) * Mathf.Rad2Deg);
        yield break;
    }

    /// <summary>
    /// action_update_user_info: "user" is the player's PlayerDetail, "has_remain_point" whether
    /// skill points wait to be spent (the tip on the head).
    /// </summary>
    public IEnumerator view_update_user_info(Hashtable map)
    {
        PlayerDetail user = (PlayerDetail)map["user"];
        m_ui_container["hero_btn"]["player_icon"].icon = user.m_player_icon_name;
        m_ui_container["hero_btn"]["remain_point_tip"].active = (bool)map["has_remain_point"];
        m_ui_container["player_name_lb"].text = user.m_user_name;
        m_ui_container["player_level_lb"].text = user.m_level.ToString();
        m_ui_container["player_power_lb"].text = Util.LongValueToCommaString(user.m_force);
        yield break;
    }

    /// <summary>
    /// action_update_gems: "gems" is the player's gem count.
    /// </summary>
    public IEnumerator view_update_gems(Hashtable map)
    {
        m_ui_container["gems_lb"].text = Util.LongValueToCommaString((int)map["gems"]);
        yield break;
    }

    /// <summary>
    /// action_chat_update, when a channel's messages came: the chat preview asks for its messages
    /// and counts.
    /// </summary>
    public IEnumerator view_chat_update(Hashtable map)
    {
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_update_peak_chat"), null);
        yield break;
    }

    /// <summary>
    /// action_update_peak_chat: the chat preview, a page for each channel under chat_root (world,
    /// alliance, friend), each with its newest messages ("world_list", and "ally_list" and
    /// "friend_list" when their "*_update" says they changed; an empty slot has no sender) and its
    /// unread count; the alliance page tells to join one without "join_alliance", the friend page
    /// shows the friend requests ("friend_request_num").
    /// </summary>
    public IEnumerator view_update_peak_chat(Hashtable map)
    {
        if ((bool)map["world_update"])
        {
            SetChatRows("main_chat_world_btn", (List<Chat>)map["world_list"]);
        }
        if ((bool)map["ally_update"])
        {
            SetChatRows("main_chat_alliance_btn", (List<Chat>)map["ally_list"]);
        }
        if ((bool)map["friend_update"])
        {
            SetChatRows("main_chat_friend_btn", (List<Chat>)map["friend_list"]);
        }
        m_ui_container["main_chat_alliance_btn"]["join_alliance_tip"].active = !(bool)map["join_alliance"];
        SetCount(m_ui_container["main_chat_world_btn"]["num_tip"], (int)map["world_unread_num"]);
        SetCount(m_ui_container["main_chat_alliance_btn"]["num_tip"], (int)map["alliance_unread_num"]);
        SetCount(m_ui_container["main_chat_friend_btn"]["num_tip"], (int)map["friend_unread_num"]);
        SetCount(m_ui_container["main_chat_friend_btn"]["request_tip"], (int)map["friend_request_num"]);
        yield break;
    }

    /// <summary>
    /// action_set_chat_channel: "category_new" the channel whose page the preview shows (0 world,
    /// 1 alliance, 2 friend).
    /// </summary>
    public IEnumerator view_set_chat_channel(Hashtable map)
    {
        m_ui_container[s_chat_btn_names[(int)map["category_new"]]].SetTab();
        yield break;
    }

    /// <summary>
    /// action_update_task_status: the task hint (task_extra_btn) shows while "task_turn_on", in the
    /// state of its "status" ("status_d_task_state").
    /// </summary>
    public IEnumerator view_update_task_status(Hashtable map)
    {
        bool task_turn_on = (bool)map["task_turn_on"];
        m_ui_container["task_extra_btn"].active = task_turn_on;
        if (task_turn_on)
        {
            m_ui_container["task_extra_btn"][Util.AddParam((int)map["status"]) + "task_state"].SetTab();
        }
        yield break;
    }

    /// <summary>
    /// action_update_alliance_count: the alliance help button shows in an alliance ("has_join_al"),
    /// with the helps that its members ask for ("al_help_count").
    /// </summary>
    public IEnumerator view_update_alliance_count(Hashtable map)
    {
        bool has_join_al = (bool)map["has_join_al"];
        m_ui_container["main_help_btn"].active = has_join_al;
        if (has_join_al)
        {
            SetCount(m_ui_container["main_help_btn"]["num_tip"], (int)map["al_help_count"]);
        }
        yield break;
    }

    /// <summary>
    /// action_update_icon_status: the incoming attack and help (attack_btn, reinforce_btn), the
    /// alliance wars with their count (rally_war_btn), the active buff's mark on the buff button,
    /// the IDFA ad and the broadcast bars, each where its switch is on.
    /// </summary>
    public IEnumerator view_update_icon_status(Hashtable map)
    {
        m_ui_container["attack_btn"].active = (bool)map["attack_icon_turn_on"] && (bool)map["has_incoming_attack"];
        m_ui_container["reinforce_btn"].active = (bool)map["has_incoming_help"];
        int rally_war_count = (int)map["rally_war_count"];
        m_ui_container["rally_war_btn"].active = (bool)map["rally_war_icon_turn_on"] && rally_war_count > 0;
        m_ui_container["rally_war_btn"]["num_lb"].text = rally_war_count.ToString();
        m_ui_container["buff_info_btn"]["active_buff_icon"].active = (bool)map["has_active_buff"];
        m_ui_container["idfa_ad_btn"].active = ((IdfaAd)map["idfa_ad"]).m_valid;
        m_ui_container["broadcast_root"].active = (bool)map["broadcast_turn_on"];
        yield break;
    }

    /// <summary>
    /// action_march_update: the march button's icon ("show_icon") and the marches out and their
    /// most ("march_num" / "max_num").
    /// </summary>
    public IEnumerator view_march_update(Hashtable map)
    {
        m_ui_container["main_march_btn"]["march_icon"].active = (bool)map["show_icon"];
        m_ui_container["main_march_btn"]["num_lb"].text = map["march_num"] + "/" + map["max_num"];
        yield break;
    }

    /// <summary>
    /// action_building_queue_status: the buildings in work and the most that can be
    /// ("cur_num" / "max_num").
    /// </summary>
    public IEnumerator view_building_queue_status(Hashtable map)
    {
        m_ui_container["building_queue_lb"].text = map["cur_num"] + "/" + map["max_num"];
        yield break;
    }

    /// <summary>
    /// action_fold_btn, action_unfold_btn and the queue's tabs (action_task_build_btn,
    /// action_task_train_btn, action_task_march_btn) hand the queue as
    /// action_refresh_progress_status does.
    /// </summary>
    public IEnumerator view_fold_btn(Hashtable map)
    {
        return view_refresh_progress_status(map);
    }

    public IEnumerator view_unfold_btn(Hashtable map)
    {
        return view_refresh_progress_status(map);
    }

    public IEnumerator view_task_build_btn(Hashtable map)
    {
        return view_refresh_progress_status(map);
    }

    public IEnumerator view_task_train_btn(Hashtable map)
    {
        return view_refresh_progress_status(map);
    }

    public IEnumerator view_task_march_btn(Hashtable map)
    {
        return view_refresh_progress_status(map);
    }

    /// <summary>
    /// action_svr_bounty_update: the bounty button ("has_bounty") with the time to its next
    /// refresh ("next_refresh_time").
    /// </summary>
    public IEnumerator view_svr_bounty_update(Hashtable map)
    {
        m_ui_container["bounty_info_btn"].active = (bool)map["has_bounty"];
        SetEndTime(m_ui_container["bounty_info_btn"]["time_lb"], (long)map["next_refresh_time"]);
        yield break;
    }

    /// <summary>
    /// action_svr_theme_event_update: the theme event button, where the town has no event building
    /// ("has_building"), with a mark for each event that shows ("*_status_detail",
    /// "iron_throne_status") and the time to its next stage.
    /// </summary>
    public IEnumerator view_svr_theme_event_update(Hashtable map)
    {
        m_ui_container["theme_event_btn"].active = !(bool)map["has_building"];
        for (int i = 0; i < s_theme_event_keys.Length; i++)
        {
            ThemeEventStatusDetail status = (ThemeEventStatusDetail)map[s_theme_event_keys[i]];
            UITransform mark = m_ui_container["theme_event_btn"][s_theme_event_keys[i]];
            mark.active = status.m_should_display;
            SetEndTime(mark["time_lb"], status.m_nearest_time);
        }
        yield break;
    }

    /// <summary>
    /// action_svr_discount_activity_update: the discount button while the discount runs
    /// ("has_discount_event").
    /// </summary>
    public IEnumerator view_svr_discount_activity_update(Hashtable map)
    {
        m_ui_container["discount_event_btn"].active = (bool)map["has_discount_event"];
        yield break;
    }

    /// <summary>
    /// action_svr_event_days_update and action_svr_event_milestone_update: the event's table came,
    /// so its button shows.
    /// </summary>
    public IEnumerator view_svr_event_days_update(Hashtable map)
    {
        m_ui_container["seven_days_event_btn"].active = true;
        yield break;
    }

    public IEnumerator view_svr_event_milestone_update(Hashtable map)
    {
        m_ui_container["milestone_event_btn"].active = true;
        yield break;
    }

    /// <summary>
    /// action_recharge_event_update: the recharge event button, in the town ("main_scene").
    /// </summary>
    public IEnumerator view_recharge_event_update(Hashtable map)
    {
        m_ui_container["recharge_event_btn"].active = (bool)map["main_scene"];
        yield break;
    }

    /// <summary>
    /// action_mystery_gift_update: the mystery gift in the town ("main_scene") while it holds a
    /// reward ("gift"), with the reward and the time it stays.
    /// </summary>
    public IEnumerator view_mystery_gift_update(Hashtable map)
    {
        MysteryGift gift = (MysteryGift)map["gift"];
        m_ui_container["mystery_gift_root"].active = (bool)map["main_scene"] && gift.m_is_valid;
        if (gift.m_is_valid)
        {
            m_ui_container["mystery_gift_root"]["reward_item"].reward = gift.m_reward;
            SetEndTime(m_ui_container["mystery_gift_root"]["time_lb"], gift.m_end_time);
        }
        yield break;
    }

    /// <summary>
    /// action_iap_promote_update: the promote box in the town ("main_scene") while a promote runs
    /// ("iap_promote"), with the top one's icon and time left ("iap_detail").
    /// </summary>
    public IEnumerator view_iap_promote_update(Hashtable map)
    {
        bool iap_promote = (bool)map["iap_promote"];
        m_ui_container["iap_promote_box"].active = (bool)map["main_scene"] && iap_promote;
        if (iap_promote)
        {
            IapPromoteBrief iap_detail = (IapPromoteBrief)map["iap_detail"];
            m_ui_container["iap_promote_box"]["promote_icon"].icon = iap_detail.m_icon_name;
            SetEndTime(m_ui_container["iap_promote_box"]["time_lb"], iap_detail.m_end_time);
        }
        yield break;
    }

    /// <summary>
    /// action_svr_blog_time_update: the blog button in the town ("main_scene") with its unread
    /// posts ("unread_num").
    /// </summary>
    public IEnumerator view_svr_blog_time_update(Hashtable map)
    {
        m_ui_container["blog_btn"].active = (bool)map["main_scene"];
        SetCount(m_ui_container["blog_btn"]["num_tip"], (int)map["unread_num"]);
        yield break;
    }

    /// <summary>
    /// action_medium_broadcast_update and action_senior_broadcast_update: the bar of each category
    /// shows the newest of the server's notices that BroadcastModel holds of it, with its title.
    /// </summary>
    public IEnumerator view_medium_broadcast_update(Hashtable map)
    {
        SetBroadcast(m_ui_container["broadcast_root"]["medium_broadcast_root"], BROADCAST_CATEGORY.MEDIUM);
        yield break;
    }

    public IEnumerator view_senior_broadcast_update(Hashtable map)
    {
        SetBroadcast(m_ui_container["broadcast_root"]["senior_broadcast_root"], BROADCAST_CATEGORY.SENIOR);
        yield break;
    }

    /// <summary>
    /// action_refresh_progress_status: "acs_dic" holds the queue of each action category (its count
    /// on the category's tab), "cateory" the one listed, "is_fold" whether it is folded (the
    /// button that unfolds it shows, else the one that folds it). A row a running action, named by its id
    /// ("action id_d_queue_item"), with its time left and the button of what it offers, named
    /// after MainCtl's action for it (free_type, help_type, speed_up_type ...).
    /// </summary>
    public IEnumerator view_refresh_progress_status(Hashtable map)
    {
        Dictionary<int, ActionCateoryStatus> acs_dic = (Dictionary<int, ActionCateoryStatus>)map["acs_dic"];
        UITransform queue_root = m_ui_container["action_queue_root"];
        queue_root["fold_btn"].active = !(bool)map["is_fold"];
        queue_root["unfold_btn"].active = (bool)map["is_fold"];
        foreach (KeyValuePair<int, ActionCateoryStatus> pair in acs_dic)
        {
            queue_root[s_cateory_btn_names[pair.Key - (int)ACTION_CATEGORY.BUILDING]]["num_lb"].text = pair.Value.m_action_num.ToString();
        }
        m_shown_action_list = acs_dic[(int)map["cateory"]].m_action_list;
        m_refresh_trans_list.Clear();
        m_action_list.GopInstantiate(m_shown_action_list.Count, ref m_refresh_trans_list, false, false, null);
        for (int i = 0; i < m_shown_action_list.Count; i++)
        {
            m_refresh_trans_list[i].name = Util.AddParam(m_shown_action_list[i].m_action_id) + "queue_item";
        }
        UpdateQueueTime();
        // Cancelled first, so that refreshes never stack several one-second timers.
        CancelInvoke("UpdateQueueTime");
        InvokeRepeating("UpdateQueueTime", 1f, 1f);
        yield break;
    }

    /// <summary>
    /// Each second, the time left of the listed actions and the button that each offers by then.
    /// </summary>
    private void UpdateQueueTime()
    {
        for (int i = 0; i < m_shown_action_list.Count && i < m_refresh_trans_list.Count; i++)
        {
            Transform row = m_refresh_trans_list[i];
            m_ui_container[row]["time_lb"].text = Util.SecToHMS(System.Math.Max(0L, m_shown_action_list[i].m_time_end - TimerManager.GameTime()));
            string button_name = ButtonName(ActionModel.GetActionButtonType(m_shown_action_list[i]));
            for (int j = 0; j < s_button_names.Length; j++)
            {
                m_ui_container[row][s_button_names[j]].active = s_button_names[j] == button_name;
            }
        }
    }

    /// <summary>
    /// A chat page's rows, one a message ("index_d_chat_item"): its sender and text.
    /// </summary>
    private void SetChatRows(string btn_name, List<Chat> chat_list)
    {
        for (int i = 0; i < chat_list.Count; i++)
        {
            UITransform row = m_ui_container[btn_name][Util.AddParam(i) + "chat_item"];
            row.active = chat_list[i].m_user_info != null;
            if (chat_list[i].m_user_info != null)
            {
                row["name_lb"].text = chat_list[i].m_user_info.m_user_name;
                row["content_lb"].text = chat_list[i].m_content;
            }
        }
    }

    /// <summary>
    /// A broadcast bar with the newest notice of its category, hidden while it has none.
    /// </summary>
    private void SetBroadcast(UITransform bar, BROADCAST_CATEGORY category)
    {
        List<BroadcastBrief> list = BroadcastModel.GetBroadcastList(category);
        bar.active = list.Count > 0;
        if (list.Count > 0)
        {
            bar["title_lb"].text = list[list.Count - 1].GetTitle();
            bar["content_lb"].text = list[list.Count - 1].ToString();
        }
    }

    /// <summary>
    /// A tip with its number, hidden at 0.
    /// </summary>
    private void SetCount(UITransform tip, int count)
    {
        tip.active = count > 0;
        tip["num_lb"].text = count.ToString();
    }

    /// <summary>
    /// The label counts down to end_time (a game time), each second from now on.
    /// </summary>
    private void SetEndTime(UITransform label, long end_time)
    {
        m_end_time_dict[label.transform] = end_time;
        UpdateEndTime();
        CancelInvoke("UpdateEndTime");
        InvokeRepeating("UpdateEndTime", 1f, 1f);
    }

    private void UpdateEndTime()
    {
        foreach (KeyValuePair<Transform, long> pair in m_end_time_dict)
        {
            m_ui_container[pair.Key].text = Util.SecToHMS(System.Math.Max(0L, pair.Value - TimerManager.GameTime()));
        }
    }

    /// <summary>
    /// action_buff_info_btn: the buff button at the top right opens the buff window.
    /// </summary>
    public IEnumerator view_buff_info_btn(Hashtable map)
    {
        MsgManager.Broadcast(MsgHelper.Action("Buff", "action_open"), new Hashtable());
        yield break;
    }

    private static string ButtonName(int button_type)
    {
        switch (button_type)
        {
            case (int)ActionButtonType.BTN_TYPE_FREESPEEDUP:
                return "free_type";
            case (int)ActionButtonType.BTN_TYPE_HELP:
                return "help_type";
            case (int)ActionButtonType.BTN_TYPE_VIEW:
                return "view_type";
            case (int)ActionButtonType.BTN_TYPE_IN_FIGHT:
                return "view_fighting_type";
            case (int)ACTION_BUTTON_TYPE.RECALL:
                return "recall_type";
            case (int)ACTION_BUTTON_TYPE.CONFIRM:
                return "confirm_type";
            default:
                return "speed_up_type";
        }
    }
}
