/*
 * Shows the detail window for one map nest tile: its name, location, time left, rewards and owner,
 * plus one status panel and buttons picked from ownership, server, alliance and gather state.
 * view_init caches the needed widgets and the four reward slots. view_open plays the intro tween
 * and hands its parameters to SetNestPage, and view_refresh reruns the same path. SetNestPage
 * stores the tile in m_map_tile, which SetBookMark and the two once-per-second timers
 * (RefreshNestLeaveTime, RefreshBattleLoadResProgress) read afterwards. Each timer cancels itself
 * once nest_page is no longer active. The progress timer also closes the window and asks for a map
 * refresh once gathering completes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MapNestView : WindowBaseView {
    // 根节点下面的动画
    private UIPlayTween m_play_tween;
    /// <summary>
    /// Widget names handed to m_ui_container.Prepare in view_init, which runs before the first
    /// lookup of either name below.
    /// </summary>
    private static string[] needAddWidgetObj = new string[] { "nest_page", "progress_bar"}; 
    // 巢穴
    private MapTileBase m_map_tile;
    private int m_position_id;
    private bool m_show_equip_btn;
    /// <summary>
    /// Number of reward slots. SetNestPage shows rewards from index 1 on, so a tile shows at most
    /// four of them, and slots without a reward are hidden.
    /// </summary>
    private static int reward_show_count = 4;
    private TabGroup m_map_nest_tab_group = new TabGroup();
    /// <summary>
    /// Filled once in view_init and reused by every SetNestPage call through FillEquipRewardData.
    /// </summary>
    private List<Transform> m_battle_reward_trans_list = new List<Transform>();

    public MapNestView() {
    }

    //------------------------------------
    // 视图状态

    public override void view_init(Hashtable hash_param)
    {
        base.view_init(hash_param);
        // Must run before any m_ui_container["nest_page"] or ["progress_bar"] lookup below.
        m_ui_container.Prepare(needAddWidgetObj);
        m_play_tween = m_trans.GetComponent<UIPlayTween>();
        // The tween animates the window root itself, so view_open plays it forward and view_close
        // plays it in reverse.
        m_play_tween.tweenTarget = m_trans.gameObject;

        m_map_nest_tab_group.AddTab(m_ui_container["nest_page"].transform);

        for (int i = 0; i < reward_show_count; i++)
        {
            // Slot child names are Util.AddParam(i) followed by "reward_item", under
            // nest_page/rewards_info, for i from 0 to 3.
            m_battle_reward_trans_list.Add(m_ui_container["nest_page"]["rewards_info"][Util.AddParam(i) + "reward_item"].transform);
        }
    }

    public override IEnumerator view_open(Hashtable hash_param)
    {
        UiUtil.SetClickable(m_trans, true);
        m_ui_container[m_trans].active = true;
        m_play_tween.Play(true);
        SetNestPage(hash_param);
        yield break;
    }

    public override IEnumerator view_close(Hashtable hash_param)
    {
        // With a tween the close is animated. Without one the root is simply hidden.
        if (m_play_tween != null)
        {
            m_play_tween.Play(false);
        }
        else
        {
            m_ui_container[m_trans].active = false;
        }

        yield break;
    }

    //------------------------------------
    // 关注服务器返回的事件

    private void view_refresh(Hashtable hash_param)
    {
        // Goes through the same rendering path as view_open, so refreshed parameters must carry
        // the same keys.
        SetNestPage(hash_param);
    }

    private void SetNestPage(Hashtable hash_param)
    {
        m_map_nest_tab_group.SetTab("nest_page");
        // hash_param must hold map_tile_base, position_id and show_equip_btn. A missing int or
        // bool key fails on unboxing null, and a wrong type throws InvalidCastException.
        m_map_tile = (MapTileBase)hash_param["map_tile_base"];
        m_position_id = (int)hash_param["position_id"];
        m_show_equip_btn = (bool)hash_param["show_equip_btn"];

        // Runs after m_map_tile is assigned because it reads the tile's server and tile ids.
        SetBookMark();
        // Cancelling first keeps repeated refreshes from stacking a second countdown timer. The
        // new one first fires after 1 second and then every second.
        CancelInvoke("RefreshNestLeaveTime");
        InvokeRepeating("RefreshNestLeaveTime", 1f, 1f);
        // Fills the tile's name and description before they are read on the next lines.
        MapModel.UpdateTileNameDesc(ref m_map_tile);
        // The label arguments are joined with "&", here the level and then the name.
        m_ui_container["nest_page"]["city_name_desc"].text =  DocmData.GetEscLabel(43, m_map_tile.m_tile_level+"&"+m_map_tile.m_tile_name);
        m_ui_container["nest_page"]["detail_info"]["desc"].text = m_map_tile.m_tile_desc;
        m_ui_container["nest_page"]["city_location_desc"].text = DocmData.GetEscLabel(86, m_map_tile.m_server_id + "&" + m_map_tile.m_tile_coord.m_x + "&" + m_map_tile.m_tile_coord.m_y);
        m_ui_container["nest_page"]["detail_info"]["nest_icon"].icon = DataUtil.GetIconName(ICON_TYPE.MAP_NEST_ICON, m_map_tile.m_tile_type);        
        // The first reward entry drives only the supply icon, so the list needs at least one
        // entry. Type 3 takes a resource icon by the reward id; any other type uses the reward's
        // own icon name.
        if (m_map_tile.m_wild_base.m_reward_list[0].m_type != 3)
        {
            m_ui_container["nest_page"]["supply_icon"].icon = m_map_tile.m_wild_base.m_reward_list[0].m_icon_name;
        }
        else
        {
            m_ui_container["nest_page"]["supply_icon"].icon = DataUtil.GetIconName(ICON_TYPE.RESOURCE_MIN_ICON, (int)m_map_tile.m_wild_base.m_reward_list[0].m_id);
        }
        m_ui_container["nest_page"]["supply_icon"].limit_tex_size = 36f;

        // Time left is end time minus game time, for example 1000 − 400 = 600, passed to
        // Util.SecToString. RefreshNestLeaveTime repeats this every second.
        long left_time = m_map_tile.m_tile_end_time - TimerManager.GameTime();
        m_ui_container["nest_page"]["detail_info"]["detail_info"]["left_time_root"]["left_time_desc"].text = Util.SecToString(left_time);
        // True once gatherers reach the cap, for example max 5 and 5 gathering. It picks
        // cant_occupy_btn over occupy_btn in the belong-type-1 branch.
        bool show_full_load = m_map_tile.m_wild_base.m_max_gather_player_num > m_map_tile.m_gathering_player_num ? false : true;
        List<Reward> rewardList = new List<Reward>();
        // Starts at index 1 because entry 0 is already shown as the supply icon.
        for (int i = 1; i < m_map_tile.m_wild_base.m_reward_list.Count; i++)
        {
            Reward curReward = m_map_tile.m_wild_base.m_reward_list[i];
            rewardList.Add(curReward);
        }

        FillEquipRewardData(ref m_battle_reward_trans_list, rewardList);

        m_ui_container["nest_page"]["detail_info"]["desc"].active = false;
        // Other players' tiles show alliance_status with the full user name, or label 33015
        // without a valid alliance. The player's own tile shows owner_status as "(nick)name".
        if (m_map_tile.m_owner_id != UserData.GetUserId())
        {
            m_ui_container["nest_page"]["detail_info"]["alliance_status"].active = true;
            m_ui_container["nest_page"]["detail_info"]["owner_status"].active = false;
            if (AllianceModel.IsValidId(m_map_tile.m_alliance_id))
            {
                m_ui_container["nest_page"]["detail_info"]["alliance_status"]["name_desc"].text = DataUtil.GetFullUserName(m_map_tile.m_owner_name, m_map_tile.m_kindom_id, m_map_tile.m_alliance_nick_name, true);
            }
            else
            {
                m_ui_container["nest_page"]["detail_info"]["alliance_status"]["name_desc"].text = DocmData.GetLabel(33015);
            }
        }
        else
        {
            m_ui_container["nest_page"]["detail_info"]["alliance_status"].active = false;
            m_ui_container["nest_page"]["detail_info"]["owner_status"].active = true;
            if (AllianceModel.IsValidId(m_map_tile.m_alliance_id))
            {
                m_ui_container["nest_page"]["detail_info"]["owner_status"]["name_desc"].text = "(" + m_map_tile.m_alliance_nick_name + ")" + m_map_tile.m_owner_name;
            }
            else
            {
                m_ui_container["nest_page"]["detail_info"]["owner_status"]["name_desc"].text = m_map_tile.m_owner_name;
            }
        }

        // Belong type 0 is the case SetBookMark treats as the player's own nest. It gets the
        // own-status panel and the live progress bar.
        if (m_map_tile.m_belong_type == 0)
        {
            m_ui_container["nest_page"]["occupied_myself_status"].SetTab();
            m_ui_container["nest_page"]["occupied_myself_status"]["gathering_player_num_desc"].text = DocmData.GetEscLabel(64044, m_map_tile.m_gathering_player_num +"&" + m_map_tile.m_wild_base.m_max_gather_player_num);
            if (m_show_equip_btn)
            { 
                m_ui_container["nest_page"]["occupied_myself_status"]["equip_btn"].SetTab(); 
            }
            else
            {
                m_ui_container["nest_page"]["occupied_myself_status"]["reward_btn"].SetTab();
            }      
            Transform slider_transform = m_ui_container["nest_page"]["progress_bar"].transform;
            // Draws the bar at once so it is not empty until the first timer tick a second later.
            SetBattleLoadResProgress(slider_transform);
            InvokeRepeating("RefreshBattleLoadResProgress", 1f, 1f);
        }
        else
        {
            // Tiles on another server: an owned one shows occupied_friend_status, and an unowned
            // one shows ally_status with occupation disabled.
            if (UserData.GetServerId() != m_map_tile.m_server_id)
            {
                if (m_map_tile.m_owner_id > 0)
                {
                    m_ui_container["nest_page"]["occupied_friend_status"].SetTab();
                    if (m_show_equip_btn)
                    {
                        m_ui_container["nest_page"]["occupied_friend_status"]["equip_btn"].SetTab(); 
                    }
                    else
                    {
                        m_ui_container["nest_page"]["occupied_friend_status"]["reward_btn"].SetTab();
                    }
                     
                }
                else
                { 
                    m_ui_container["nest_page"]["ally_status"].SetTab();
                    m_ui_container["nest_page"]["ally_status"]["gathering_player_num_desc"].text = DocmData.GetEscLabel(64044, m_map_tile.m_gathering_player_num + "&" + m_map_tile.m_wild_base.m_max_gather_player_num);
                    m_ui_container["nest_page"]["ally_status"]["cant_occupy_btn"].SetTab();
                    if (m_show_equip_btn)
                    {
                        m_ui_container["nest_page"]["ally_status"]["equip_btn"].SetTab(); 
                    }
                    else
                    {
                        m_ui_container["nest_page"]["ally_status"]["reward_btn"].SetTab();
                    }
                }
            }
            else
            {
                if (m_map_tile.m_owner_id > 0)
                {
                    // Stops any progress timer left from an earlier render before the restart
                    // below.
                    CancelInvoke("RefreshBattleLoadResProgress");
                    // Stays null, so SetBattleLoadResProgress only updates the supply text and the
                    // completion check, not a slider.
                    Transform refresh_trans = null;
                    switch (m_map_tile.m_belong_type)
                    {
                        // Belong type 1 shows ally_status. Its occupy button is enabled only while
                        // gatherers are below the cap.
                        case 1:
                            m_ui_container["nest_page"]["ally_status"].SetTab();
                            m_ui_container["nest_page"]["ally_status"]["gathering_player_num_desc"].text = DocmData.GetEscLabel(64044, m_map_tile.m_gathering_player_num + "&" + m_map_tile.m_wild_base.m_max_gather_player_num);
                            if (m_show_equip_btn)
                            { 
                                m_ui_container["nest_page"]["ally_status"]["equip_btn"].SetTab();
                            }
                            else
                            {
                                m_ui_container["nest_page"]["ally_status"]["reward_btn"].SetTab();
                            }
                            if (show_full_load)
                            {
                                m_ui_container["nest_page"]["ally_status"]["cant_occupy_btn"].SetTab();
                            }
                            else
                            {
                                m_ui_container["nest_page"]["ally_status"]["occupy_btn"].SetTab();
                            }
                            break;
                        default:
                            m_ui_container["nest_page"]["occupied_unfriend_status"].SetTab();
                                if (m_show_equip_btn)
                                {
                                    m_ui_container["nest_page"]["occupied_unfriend_status"]["equip_btn"].SetTab();
                                }
                                else
                                {
                                    m_ui_container["nest_page"]["occupied_unfriend_status"]["reward_btn"].SetTab();
                                }
                            break;
                    }
                    SetBattleLoadResProgress(refresh_trans);
                    InvokeRepeating("RefreshBattleLoadResProgress", 1f, 1f);
                }
                else
                {
                    // Unowned tile on the player's server. Alliance members get unoccupied_status
                    // with the gather count; others get no_join_alliance_status.
                    if (UserData.GetAllianceId() > 0)
                    {
                        m_ui_container["nest_page"]["unoccupied_status"].SetTab();
                        m_ui_container["nest_page"]["unoccupied_status"]["gathering_player_num_desc"].text = DocmData.GetEscLabel(64044, m_map_tile.m_gathering_player_num + "&" + m_map_tile.m_wild_base.m_max_gather_player_num);
                        if (m_show_equip_btn)
                        {
                            m_ui_container["nest_page"]["unoccupied_status"]["equip_btn"].SetTab();
                        }
                        else
                        {
                            m_ui_container["nest_page"]["unoccupied_status"]["reward_btn"].SetTab();
                        }
                    }
                    else
                    {
                        m_ui_container["nest_page"]["no_join_alliance_status"].SetTab();
                    }
                    m_ui_container["nest_page"]["detail_info"]["name_desc"].text = DocmData.GetLabel(33015);
                    m_ui_container["nest_page"]["supply_num_desc"].text = Util.LongValueToCommaString(m_map_tile.m_supply_left_num);
                }
            }
        }
    }

    private void view_refresh_bookmark(Hashtable map)
    {
        SetBookMark();
    }

    private void SetBookMark()
    {
        // Both icons are hidden first, so the early return below leaves no bookmark state shown.
        // For server types 4 and 6 the returned bookmark must be non-null.
        BookmarkBrief bookmark = BookmarkModel.GetBookmark(m_map_tile.m_server_id, m_map_tile.m_tile_id);
        m_ui_container["nest_page"]["book_mark_btn"]["marked_icon"].active = false;
        m_ui_container["nest_page"]["book_mark_btn"]["not_mark"].active = false;
        if (m_map_tile.m_belong_type == 0 && m_map_tile.m_server_type == 1)//僵尸服自己的巢穴不显示收藏
		{
			return;
		}
        switch (m_map_tile.m_server_type)
        {
            case 6:
            case 4:
                // A non-zero bookmark type counts as marked and shows the bookmark's own icon.
                // Otherwise the not_mark icon is shown.
                if (bookmark.m_type != 0)
                {
                    m_ui_container["nest_page"]["book_mark_btn"]["marked_icon"].active = true;
                    m_ui_container["nest_page"]["book_mark_btn"]["not_mark"].active = false;
                    m_ui_container["nest_page"]["book_mark_btn"]["marked_icon"].icon = bookmark.m_icon_name;
                    m_ui_container["nest_page"]["book_mark_btn"]["marked_icon"].limit_tex_size = 66;
                }
                else
                {
                    m_ui_container["nest_page"]["book_mark_btn"]["marked_icon"].active = false;
                    m_ui_container["nest_page"]["book_mark_btn"]["not_mark"].active = true;
                }
                break;
            default:
                break;
        }
    }

    private void RefreshNestLeaveTime()
    {
        // Once the page is hidden the timer cancels itself, so it stops without needing a close
        // hook.
        if (!m_ui_container["nest_page"].active)
        {
            CancelInvoke("RefreshNestLeaveTime");
            return;
        }
        long left_time = m_map_tile.m_tile_end_time - TimerManager.GameTime();
        m_ui_container["nest_page"]["detail_info"]["detail_info"]["left_time_root"]["left_time_desc"].text = Util.SecToString(left_time);
    }

    /// <summary>
    /// Updates the gather text, slider and supply count. It returns true only when status 4
    /// gathering has reached its target, which RefreshBattleLoadResProgress uses to close the
    /// window.
    /// </summary>
    private bool SetBattleLoadResProgress(Transform progress_trans = null)
    {
        string title = string.Empty;
        float value = 1f;
        bool show_load_progress = true; 
        string supply_left_num_str = m_map_tile.m_supply_left_num.ToString();
        string supply_str = Util.LongValueToCommaString(m_map_tile.m_supply_left_num);
        if (m_map_tile.m_action_status == 4)
        {
            // Loaded so far is elapsed × speed / 3600000, floored, plus the amount already loaded.
            // For example 1,800,000 × 1000 / 3,600,000 = 500, plus has_load.
            long currentLoadNum = Mathf.FloorToInt((TimerManager.GameTime() - m_map_tile.m_occupy_time) *
                m_map_tile.m_draw_speed / 3600000f +
                m_map_tile.m_has_load_num);
            // Same formula over the full span up to m_end_time, rounded up, giving the amount this
            // gather can reach.
            long fullLoadnum = Mathf.CeilToInt((m_map_tile.m_end_time - m_map_tile.m_occupy_time) *
                m_map_tile.m_draw_speed / 3600000f +
                m_map_tile.m_has_load_num);

            long supply = m_map_tile.m_supply_left_num;
            long sumdiff = 0;
            // Adds up every loader's floored elapsed × rate / 3600000 plus has_load, so the
            // displayed supply drops in real time. m_all_load_time needs at least as many entries
            // as the rate list.
            for (int i = 0; i < m_map_tile.m_all_load_rate_list.Count; i++)
            {
                sumdiff += Mathf.FloorToInt((TimerManager.GameTime() - m_map_tile.m_all_load_time[i]) *
                            m_map_tile.m_all_load_rate_list[i] / 3600000f);
            }
            sumdiff += m_map_tile.m_has_load_num;
            long tmpSupply = m_map_tile.m_supply_left_num - sumdiff;//停止计时的集结部队，实时显示采集进度，已采集数量，持续刷新资源量
            supply_str = Util.LongValueToCommaString(tmpSupply);

            // Caps the target at what the gather can reach, so the bar fills at the end. For
            // example supply 2000, full 800 and current 400 give 400/800 = 0.5.
            if (supply > fullLoadnum)
            {
                supply = fullLoadnum;
            }
            title = DocmData.GetEscLabel(8, Util.LongValueToString(currentLoadNum) + "&" + Util.LongValueToString(supply));
            value = currentLoadNum * 1.0f / supply;
            long tmpNum = m_map_tile.m_supply_left_num - currentLoadNum;
            if (tmpNum < 0)
            {
                tmpNum = 0;
            }
            supply_left_num_str = Util.LongValueToCommaString(tmpNum);
            // Returns before any widget is written, so the finishing tick leaves the last drawn
            // values in place.
            if (currentLoadNum >= supply || sumdiff >= m_map_tile.m_supply_left_num)
            {
                return true;
            }
        }
        else if (m_map_tile.m_action_status == 6 ||
                m_map_tile.m_action_status == 0)
        {
            title = DocmData.GetLabel(10045);
            value = 1f;
        }
        else if (m_map_tile.m_action_status == 100 || 
                    m_map_tile.m_action_status == 2)
        {
            title = DocmData.GetLabel(10054);
            value = 1f;
        }
        else
        {
            show_load_progress = false;
        }

        if (progress_trans != null)
        {
            // Only written when a bar transform is passed. recall_btn is shown only while status
            // is 4.
            m_ui_container[progress_trans].text = title;
            m_ui_container[progress_trans].sliderValue = value;
            m_ui_container[progress_trans].active = show_load_progress;

            if (m_map_tile.m_action_status == 4)
            {
                if (!m_ui_container["nest_page"]["occupied_myself_status"]["recall_btn"].active)
                {
                    m_ui_container["nest_page"]["occupied_myself_status"]["recall_btn"].active = true;
                }
            }
            else
            {
                m_ui_container["nest_page"]["occupied_myself_status"]["recall_btn"].active = false;
            }
        }

        // The supply count is written on every non-finishing call, even when no bar is passed.
        m_ui_container["nest_page"]["supply_num_desc"].text = supply_str;

        return false;
    }

    private void RefreshBattleLoadResProgress()
    {
        if (!m_ui_container["nest_page"].active)
        {
            CancelInvoke("RefreshBattleLoadResProgress");
            return;
        }
        Transform progress_trans = null;
        // Only the player's own nest (belong type 0) has its bar refreshed. Other branches get
        // supply text and the completion check only.
        if (m_map_tile.m_belong_type == 0)
        {
            progress_trans = m_ui_container["nest_page"]["progress_bar"].transform;
        }
        // On completion the timer stops, a MapNest action_close message closes this window, the
        // tile is refreshed, and a map fetch is broadcast.
        if (SetBattleLoadResProgress(progress_trans))
        {
            CancelInvoke("RefreshBattleLoadResProgress");
            MsgManager.Broadcast(MsgHelper.Action("MapNest", "action_close"), new Hashtable());
            MapModel.Fresh(m_map_tile.m_tile_id);
            MsgManager.Broadcast("system:action_logic_get_map", new Hashtable());
        }
    }

    private void FillEquipRewardData(ref List<Transform> trans_list, List<Reward> reward_list)
    {
        // Walks the slots rather than the rewards, so slots past the reward count are hidden and
        // rewards past the slot count are not shown.
        for (int i = 0; i < trans_list.Count; i++)
        {
            Transform show_trans = trans_list[i];
            if (i < reward_list.Count)
            {
                Reward reward = reward_list[i];
                m_ui_container[show_trans].active = true;
                // Type 1 goes through RewardUtil.SetReward and shows the amount as "*" plus a
                // comma-formatted number. Other types assign the reward to the icon widget and
                // hide the amount.
                if (reward.m_type == 1)
                {
                    RewardUtil.SetReward(m_ui_container[show_trans]["reward_item_icon"].transform, reward, true, true, true);
                    m_ui_container[show_trans]["reward_num_desc"].active = true;
                    m_ui_container[show_trans]["reward_num_desc"].text = "*" + Util.LongValueToCommaString(reward.m_num);
                }
                else
                {
                    m_ui_container[show_trans]["reward_item_icon"].reward = reward;
                    m_ui_container[show_trans]["reward_num_desc"].active = false;
                }

                // These reward types hide level_info. Nothing here shows it again for other types,
                // so it keeps its earlier state.
                if (reward.m_type == 24 || reward.m_type == 35 ||
                   reward.m_type == 25 || reward.m_type == 33 || reward.m_type == 32)
                {
                    m_ui_container[show_trans]["level_info"].active = false;
                }
            }
            else
            {
                m_ui_container[show_trans].active = false;
            }
        }
    }

    private void SetRewardItem(Transform trans, int index)
    {
        // Resets the "[0]reward_item" child under trans: the level text becomes that literal
        // string and both icons are cleared. The index argument is not read.
        m_ui_container[trans]["[0]reward_item"]["reward_item_level_desc"].text = "reward_item_level_desc";
        m_ui_container[trans]["[0]reward_item"]["reward_item_icon"].icon = string.Empty;
        m_ui_container[trans]["[0]reward_item"]["reward_item_quality_icon"].icon = string.Empty;
    }
}
