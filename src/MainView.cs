using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// View of the main window over the town (the "Main" plugin): the player's head (icon, name,
/// level and power), the gems and the queue of running actions. Each view_ handler draws the
/// Hashtable that MainCtl's action of the same suffix builds; MainCtl's other actions have no
/// handler here and draw nothing.
/// </summary>
public class MainView : WindowBaseView
{
    /// <summary>
    /// The buttons a queue row has, one shown at a time.
    /// </summary>
    private static readonly string[] s_button_names = { "free_type", "help_type", "speed_up_type", "view_type", "view_fighting_type", "recall_type", "confirm_type" };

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
    /// servers); the arrow back to the city belongs to the maps.
    /// </summary>
    public override IEnumerator view_open(Hashtable map)
    {
        if ((int)map["scene_type"] == 0)
        {
            m_ui_container["distance_arrow"].active = false;
        }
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
    /// action_refresh_progress_status: "acs_dic" holds the queue of each action category (its count
    /// on the category's tab), "cateory" the one listed. A row a running action, named by its id
    /// ("action id_d_queue_item"), with its time left and the button of what it offers, named
    /// after MainCtl's action for it (free_type, help_type, speed_up_type ...).
    /// </summary>
    public IEnumerator view_refresh_progress_status(Hashtable map)
    {
        Dictionary<int, ActionCateoryStatus> acs_dic = (Dictionary<int, ActionCateoryStatus>)map["acs_dic"];
        UITransform queue_root = m_ui_container["action_queue_root"];
        foreach (KeyValuePair<int, ActionCateoryStatus> pair in acs_dic)
        {
            queue_root[Util.AddParam(pair.Key) + "cateory_btn"]["num_lb"].text = pair.Value.m_action_num.ToString();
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
