/*
 * Turns server data updates into queued pop-up windows and keeps small static queues and flags
 * that other code reads back. Init creates the lists and registers one handler per message, with
 * several handlers sharing the login, player and reward-window messages. Most handlers read a
 * model or the "svr_reward_window_new" table, filter rows by their type and get_type fields, and
 * give PopWindowModel.AddPopWindowItem a PopWindowItem holding a plugin name, a parameter table, a
 * display order and an optional can-pop callback. Static fields remember the last scores, levels
 * and reward status so that repeated updates don't queue the same window again. Init must run
 * before any handler fires or any list accessor is called, because the lists start out null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PopTipsCtl
{
    /// <summary>
    /// Highest reached goal seen for seven-day and type 1003 daily tips; a lower or equal goal for
    /// the same plugin reuses the window already queued.
    /// </summary>
    private static int m_last_event_reward_score = 0;
    /// <summary>
    /// Same idea as the field above, but it is the bound read for alliance theme daily tips.
    /// </summary>
    private static int m_last_theme_event_reward_score = 0;
    /// <summary>
    /// Ordered tip queue read front-first by GetTopEventRewardTips and RemoveTopEventRewardTips and
    /// appended by AddEventRewardTips.
    /// </summary>
    private static List<EventRewardTipDetail> m_event_reward_tip_list = null;

    /// <summary>
    /// Task tips read and pruned by the task accessors; Init creates it empty.
    /// </summary>
    private static List<TaskDetail> m_task_detail_list;
    /// <summary>
    /// True from the start of each task update until the first task window is queued, so only that
    /// first window is marked as needing a delay.
    /// </summary>
    private static bool m_is_first_task_reward;

    /// <summary>
    /// Goal and bounty queues read front-first by the bounty accessors; a non-empty queue also lets
    /// the bounty handler run when the model reports no finished task.
    /// </summary>
    private static List<GoalBrief> m_gb_list;
    private static List<BountyBrief> m_bb_list;
    /// <summary>
    /// Set only by TestSetDragonUnlock and cleared by ResetShowDragonUnlockTipsData; both dragon
    /// unlock flags must be true for the immediate query to report a tip.
    /// </summary>
    private static bool m_is_dragon_unlock_init_data;
    private static bool m_need_pop_dragon_unlock_tips;
    /// <summary>
    /// Last levels that queued an upgrade window; Init sets both to 0, so the first level seen that
    /// can level up is always treated as new.
    /// </summary>
    private static int m_last_lord_level;
    private static int m_last_dragon_level;
    /// <summary>
    /// Challenger reward held back while a dragon fight is running, to be handed out later through
    /// GetChallengerRewardBrief.
    /// </summary>
    private static RewardShowBrief m_challenger_reward_brief;

    /// <summary>
    /// Ultimate reward status seen on the previous seven-day update; its zero value marks "no
    /// status seen yet" and is the only state in which that pop can be queued.
    /// </summary>
    private static REWARD_STATUS m_seven_days_event_ultimate_reward_last_status = (REWARD_STATUS)0;
    /// <summary>
    /// Set once the milestone check has found event info; nothing in this class clears it,
    /// including Init.
    /// </summary>
    private static bool m_checked_milestone_ultimate_reward = false;

    /// <summary>
    /// Newhand alliance quit flags: the first records whether the tip came in on a login update,
    /// the second whether a tip is waiting at all.
    /// </summary>
    private static bool m_is_newhand_alliance_quit_init_data;
    private static bool m_need_pop_newhand_alliance_quit_tips;
    /// <summary>
    /// Plain flag exposed through PopTipsShowing; Init resets it to false.
    /// </summary>
    private static bool m_pop_tips_showing = false;

    /// <summary>
    /// Must run once before any message arrives: it resets state, creates the lists the accessors
    /// index into, and attaches the handlers. Messages that have more than one listener here reach
    /// each of them, and every reward-window handler scans the same table for its own rows.
    /// </summary>
    public static void Init()
    {
        m_pop_tips_showing = false;
        ResetShowNewhandQuitTipsData();
        // New lists replace any held before, so tips queued before a second Init are dropped.
        m_event_reward_tip_list = new List<EventRewardTipDetail>();
        m_task_detail_list = new List<TaskDetail>();
        m_gb_list = new List<GoalBrief>();
        m_bb_list = new List<BountyBrief>();
        m_last_lord_level = 0;
        m_last_dragon_level = 0;
        // Every handler below takes a Hashtable, and most ignore it and read their data from a
        // model or the shared data table.
        MsgManager.AddListener(MsgHelper.Action(Enum_MsgType.DATA, "action_svr_event_reward_window_update"), new Callback<Hashtable>(action_svr_event_reward_window_update));
        MsgManager.AddListener(MsgHelper.Action(Enum_MsgType.DATA, "action_svr_task_update"), new Callback<Hashtable>(action_handle_task_reward_complete));
        MsgManager.AddListener(MsgHelper.Action(Enum_MsgType.DATA, "action_svr_bounty_update"), new Callback<Hashtable>(action_handle_bounty_reward_complete));
        MsgManager.AddListener(MsgHelper.Action(Enum_MsgType.DATA, "action_svr_login_update"), new Callback<Hashtable>(action_newhand_alliance_quit_update));
        // The login update has two listeners, the newhand alliance quit check above and the dragon
        // unlock check here; both read the "svr_login" entry of the same table.
        MsgManager.AddListener(MsgHelper.Action(Enum_MsgType.DATA, "action_svr_login_update"), new Callback<Hashtable>(action_dragon_unlock_update));
        // All listeners on the reward-window message read the whole "svr_reward_window_new" table,
        // so one table row can match more than one handler when its type and get_type satisfy
        // several filters.
        MsgManager.AddListener(MsgHelper.Action(Enum_MsgType.DATA, "action_svr_reward_window_new_update"), new Callback<Hashtable>(action_dragon_challenger_update));
        MsgManager.AddListener(MsgHelper.Action(Enum_MsgType.DATA, "action_svr_reward_window_new_update"), new Callback<Hashtable>(action_gem_palace_reward));
        MsgManager.AddListener(MsgHelper.Action(Enum_MsgType.DATA, "action_svr_reward_window_new_update"), new Callback<Hashtable>(action_equipment_finish_update));
        MsgManager.AddListener(MsgHelper.Action(Enum_MsgType.DATA, "action_svr_reward_window_new_update"), new Callback<Hashtable>(action_suit_equipment_finish_update));
        MsgManager.AddListener(MsgHelper.Action(Enum_MsgType.DATA, "action_svr_reward_window_new_update"), new Callback<Hashtable>(action_refine_medicament_finish_update));
        MsgManager.AddListener(MsgHelper.Action(Enum_MsgType.DATA, "action_svr_reward_window_new_update"), new Callback<Hashtable>(action_stripe_core_finish_update));
        MsgManager.AddListener(MsgHelper.Action(Enum_MsgType.DATA, "action_svr_reward_window_new_update"), new Callback<Hashtable>(action_equipment_destroy_update));
        MsgManager.AddListener(MsgHelper.Action(Enum_MsgType.DATA, "action_svr_player_update"), new Callback<Hashtable>(action_lord_level_update));
        MsgManager.AddListener(MsgHelper.Action(Enum_MsgType.DATA, "action_svr_player_update"), new Callback<Hashtable>(action_dragon_level_update));
        MsgManager.AddListener(MsgHelper.Action(Enum_MsgType.DATA, "action_svr_client_show_flag_update"), new Callback<Hashtable>(action_handle_been_removed));
        MsgManager.AddListener(MsgHelper.Action(Enum_MsgType.DATA, "action_svr_reward_window_new_update"), new Callback<Hashtable>(action_svr_unlock_lord_image_update));
        MsgManager.AddListener(MsgHelper.Action(Enum_MsgType.DATA, "action_svr_reward_window_new_update"), new Callback<Hashtable>(action_svr_castle_image_update));
        MsgManager.AddListener(MsgHelper.Action(Enum_MsgType.DATA, "action_svr_reward_window_new_update"), new Callback<Hashtable>(action_svr_dragon_image_update));
        MsgManager.AddListener(MsgHelper.Action(Enum_MsgType.DATA, "action_svr_reward_window_new_update"), new Callback<Hashtable>(action_get_ransom_by_rescue_dragon));
        MsgManager.AddListener(MsgHelper.Action(Enum_MsgType.DATA, "action_svr_reward_window_new_update"), new Callback<Hashtable>(action_get_ransom_by_release_dragon));
        MsgManager.AddListener(MsgHelper.Action(Enum_MsgType.DATA, "action_svr_reward_window_new_update"), new Callback<Hashtable>(action_get_common_reward_list));
        MsgManager.AddListener(MsgHelper.Action(Enum_MsgType.DATA, "action_svr_reward_window_new_update"), new Callback<Hashtable>(action_get_core_by_defeat_tomb));
        MsgManager.AddListener(MsgHelper.Action(Enum_MsgType.DATA, "action_svr_reward_window_new_update"), new Callback<Hashtable>(action_show_attention_window));
        // These two messages are also the ok callbacks that action_handle_been_removed puts on its
        // window, so pressing OK there leads back into the handlers of this class.
        MsgManager.AddListener(MsgHelper.Action(Enum_MsgType.DATA, "svr_return_to_old_svr"), new Callback<Hashtable>(action_return_to_new_kindom));
        MsgManager.AddListener(MsgHelper.Action(Enum_MsgType.DATA, "svr_jump_to_new_coord"), new Callback<Hashtable>(action_jump_to_new_coord));
        MsgManager.AddListener(MsgHelper.Action(Enum_MsgType.DATA, "action_svr_event_days_update"), new Callback<Hashtable>(action_check_seven_days_event_ultimate_reward));
        MsgManager.AddListener(MsgHelper.Action(Enum_MsgType.DATA, "action_svr_event_milestone_update"), new Callback<Hashtable>(action_check_milestone_event_ultimate_reward));

        // Reply to the shop's item-open request, keyed with the asynchronous request prefix
        // instead of the data message type.
        MsgManager.AddListener(Const.ASY_REQ_PREFIX + MsgHelper.Action("Shop", "action_item_open_success_callback"), new Callback<Hashtable>(action_item_open_success_callback));

        // PopTipsHelper is added to the shared manager object as a component.
        GameObject goController = Manager.GetManagerObj();
        goController.AddComponent<PopTipsHelper>();
    }

    /// <summary>
    /// Builds one pop window per event reward tip and picks its plugin and order from the event
    /// type and theme type. Daily tips (reward type 0) go through a score check that merges lower
    /// goals into a window already queued under the same plugin name.
    /// </summary>
    private static void action_svr_event_reward_window_update(Hashtable hash_param)
    {
        // Each tip gets its own list of one tip, so a window always shows a single tip and the
        // reuse branch below can read it back at index 0.
        List<EventRewardTipDetail> reward_tips = EventModel.GetEventRewardTipList();
        if (reward_tips.Count > 0)
        {
            for (int i = 0; i < reward_tips.Count; ++i)
            {
                EventRewardTipDetail tipDetail = reward_tips[i];
                // These objects are built for every tip, even ones the 1005 branch below skips
                // with continue.
                List<EventRewardTipDetail> rewardTipList = new List<EventRewardTipDetail>();
                PopWindowItem pop_item = new PopWindowItem();
                Hashtable hash_param_new = new Hashtable();
                rewardTipList.Add(tipDetail);
                hash_param_new.Add("reward_tip_list", rewardTipList);

                pop_item.m_param = hash_param_new;
                string plusgin_name = string.Empty;
                int last_event_reward_score = 0;
                // Type 1003 splits on the alliance flag: alliance tips use the theme plugin at
                // order 11, the rest the plain plugin at order 12, and both compare against the
                // event score.
                if (tipDetail.m_event_type == 1003)
                {
                    if (tipDetail.m_is_alliance)
                    {
                        plusgin_name = "ThemeEventRewardTip";
                        pop_item.m_display_order = 11;
                    }
                    else
                    {
                        plusgin_name = "EventRewardTip";
                        pop_item.m_display_order = 12;
                    }

                    last_event_reward_score = m_last_event_reward_score;
                }
                else
                {
                    // Type 1005 queues an ultimate reward claim window at order 6, with the tip's
                    // reward type as stage index, and skips all the score and plugin handling
                    // below.
                    if (tipDetail.m_event_type == 1005)
                    {
                        PopWindowItem item = new PopWindowItem();
                        System.Collections.Hashtable sub_hash = new System.Collections.Hashtable();
                        sub_hash.Add("event_type", 0);
                        sub_hash.Add("stage_index", tipDetail.m_reward_type);
                        sub_hash.Add("page_status", 1);
                        item.m_param = sub_hash;
                        item.m_plugin_name = "UltimateRewardClaimPop";
                        item.m_display_order = 6;
                        item.m_can_pop = new CanPopCallback(EventModel.CanPopEventRewardTip);
                        PopWindowModel.AddPopWindowItem(item);
                        continue;
                    }
                    else
                    {
                        // Seven-day tips use order 12 and the event score; type 4 gets the
                        // recharge plugin. A tip that is neither seven-day nor alliance theme
                        // keeps an empty plugin name and a bound of 0.
                        if (tipDetail.m_theme_event_type == (int)ThemeEventTipType.SEVEN_DAYS)
                        {
                            pop_item.m_display_order = 12;
                            if (tipDetail.m_event_type == 4)
                            {
                                plusgin_name = "RechargeRewardPop";
                            }
                            else
                            {
                                plusgin_name = "EventRewardTip";
                            }
                            last_event_reward_score = m_last_event_reward_score;
                        }
                        else if (tipDetail.m_theme_event_type == (int)ThemeEventTipType.THEME_ALLIANCE)
                        {
                            plusgin_name = "ThemeEventRewardTip";
                            pop_item.m_display_order = 11;
                            last_event_reward_score = m_last_theme_event_reward_score;
                        }
                    }

                }

                // Looks up a window already queued under the chosen plugin name.
                PopWindowItem pop = PopWindowModel.PopWindowByName(plusgin_name);
                // A new window is built when none is queued, when the tip is not daily, or when
                // its goal passes the remembered score. Example: with a remembered event score of
                // 500, a seven-day daily tip at goal 300 while an "EventRewardTip" window is
                // pending fails all three tests, so the pending window is reused; a tip at goal
                // 600 passes and raises the score to 600.
                if (pop == null || tipDetail.m_reward_type != 0 || tipDetail.m_reached_goal > last_event_reward_score)
                {
                    // Only daily tips move the remembered scores; other reward types always build
                    // a new window and leave the scores as they are.
                    if (tipDetail.m_reward_type == 0)
                    {
                        // Seven-day and type 1003 tips update the event score; every other daily
                        // tip updates the theme score, which the comparison above reads only for
                        // alliance theme tips.
                        if (tipDetail.m_theme_event_type == (int)ThemeEventTipType.SEVEN_DAYS || tipDetail.m_event_type == 1003)
                        {
                            m_last_event_reward_score = tipDetail.m_reached_goal;
                        }
                        else
                        {
                            m_last_theme_event_reward_score = tipDetail.m_reached_goal;
                        }
                    }
                    pop_item.m_plugin_name = plusgin_name;
                }
                else
                {
                    // On reuse the queued item and its own first tip take the place of the new
                    // ones, so the callback choice below is made from the older tip.
                    pop_item = pop;
                    tipDetail = (pop.m_param[("reward_tip_list")] as List<EventRewardTipDetail>)[0];
                }

                // An alliance theme tip of reward type 1 clears BroadcastModel.broatcast_receive.
                if (tipDetail.m_reward_type == 1 && tipDetail.m_theme_event_type == (int)ThemeEventTipType.THEME_ALLIANCE)
                {
                    BroadcastModel.broatcast_receive = false;
                }

                // Window option 0 uses the plain event tip check, any other value the option
                // variant.
                if (tipDetail.m_window_option == 0)
                {
                    pop_item.m_can_pop = new CanPopCallback(EventModel.CanPopEventRewardTip);
                }else
                {
                    pop_item.m_can_pop = new CanPopCallback(EventModel.CanPopEventRewardTipInOption);
                }

                // Recharge tips (type 4) override whichever check was chosen above.
                if (tipDetail.m_event_type == 4)
                {
                    pop_item.m_can_pop = new CanPopCallback(EventModel.CanPopRechargeEventRewardTip);
                }

                // Both new and reused items are handed to AddPopWindowItem here.
                PopWindowModel.AddPopWindowItem(pop_item);
            }
        }
    }
    /// <summary>
    /// Reacts to the shop's item-open reply by call_back_status: 0 opens the decoration page, 1 the
    /// single item page, both after the chest sound; any other status does nothing.
    /// </summary>
    private static void action_item_open_success_callback(Hashtable hash_param)
    {
        // The unboxing cast throws if the status is missing or is not a boxed int.
        int arg = (int)hash_param["call_back_status"];
        switch (arg)
        {
            case 0:
                MusicManager.Play(Enum_Music.Open_Chest.ToString());
                MsgManager.Broadcast(MsgHelper.Action("OpenItem", "action_open_decoration_page"), hash_param);
                break;
            case 1:
                MusicManager.Play(Enum_Music.Open_Chest.ToString());
                MsgManager.Broadcast(MsgHelper.Action("OpenItem", "action_open_oneitem_page"), hash_param);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Appends a tip. When the last queued tip and the new one are both daily tips with the same
    /// id, the last tip is taken off, marked m_has_next, and put back through this same method
    /// before the new one is appended. Example: with [A(id 5, daily)] and a new B(id 5, daily), A
    /// is removed, flagged, re-added to the now empty list, and B follows, giving [A(has_next), B].
    /// </summary>
    public static void AddEventRewardTips(EventRewardTipDetail tip_detail)
    {
        if (m_event_reward_tip_list.Count > 0)
        {
            EventRewardTipDetail pre_detail = m_event_reward_tip_list[m_event_reward_tip_list.Count - 1];
            if (pre_detail.m_reward_type == 0 && pre_detail.m_id == tip_detail.m_id && pre_detail.m_reward_type == tip_detail.m_reward_type)//活动每日
            {
                m_event_reward_tip_list.RemoveAt(m_event_reward_tip_list.Count - 1);
                pre_detail.m_has_next = true;
                AddEventRewardTips(pre_detail);
            }
        }
        m_event_reward_tip_list.Add(tip_detail);
    }
    public static EventRewardTipDetail GetTopEventRewardTips()
    {
        // A fresh, initialised detail is returned when the queue is empty, so callers always get a
        // value instead of null.
        EventRewardTipDetail tip_detail = new EventRewardTipDetail(); 
        tip_detail.Init();
        if (m_event_reward_tip_list.Count > 0)
        {
            tip_detail = m_event_reward_tip_list[0];
        }
        return tip_detail;
    }
    public static bool HasEventRewardTips()
    {
        return m_event_reward_tip_list.Count > 0;
    }
    /// <summary>
    /// Removes from the front, matching GetTopEventRewardTips; returns false and does nothing when
    /// the queue is empty.
    /// </summary>
    public static bool RemoveTopEventRewardTips()
    {
        bool ret = false;
        if (m_event_reward_tip_list.Count > 0)
        {
            m_event_reward_tip_list.RemoveAt(0);
            ret = true;
        }

        return ret;
    }

    /// <summary>
    /// Queues one window per completed task from TaskModel. Castle tasks always get "CastleReward"
    /// at order 3; other tasks get "TaskEncourage" at order 1, but only while the city age is not
    /// changing.
    /// </summary>
    private static void action_handle_task_reward_complete(Hashtable hash_param)
    {
        // Reset on each update so the first window queued in this batch carries need_delay true.
        m_is_first_task_reward = true;

        List<TaskDetail> complte_task_list = TaskModel.GetCompleteTask();

        // Example: completed tasks [castle, normal, normal] with no age change queue three windows
        // whose need_delay values are true, false, false.
        foreach (TaskDetail item in complte_task_list)
        {
            if (item.m_style != (int)Enum_Task_Page_Type.CASTLE)
            {
                if (!CityModel.IsAgeChanging())
                {
                    PopWindowItem pop_item = new PopWindowItem();
                    Hashtable hash_param_new = new Hashtable();
                    hash_param_new.Add("task_detail", item);
                    // Reads the flag before it is cleared on the next line; the order matters,
                    // otherwise no window would be marked for delay.
                    hash_param_new.Add("need_delay", m_is_first_task_reward);
                    pop_item.m_param = hash_param_new;
                    m_is_first_task_reward = false;

                    pop_item.m_plugin_name = "TaskEncourage";
                    pop_item.m_display_order = 1;
                    pop_item.m_can_pop = new CanPopCallback(MdUtil.CanPopWindow);
                    PopWindowModel.AddPopWindowItem(pop_item);
                }
            }
            else
            {
                PopWindowItem pop_item = new PopWindowItem();
                Hashtable hash_param_new = new Hashtable();
                hash_param_new.Add("task_detail", item);
                hash_param_new.Add("need_delay", m_is_first_task_reward);
                pop_item.m_param = hash_param_new;
                m_is_first_task_reward = false;

                pop_item.m_plugin_name = "CastleReward";
                pop_item.m_display_order = 3;
                pop_item.m_can_pop = new CanPopCallback(MdUtil.CanPopWindow);
                PopWindowModel.AddPopWindowItem(pop_item);
            }
        }
        // During an age change, non-castle tips are also dropped from the static task list,
        // walking backwards so RemoveAt does not shift entries that have yet to be checked.
        if (CityModel.IsAgeChanging())
        {
            for (int i = m_task_detail_list.Count - 1; i >= 0; --i)
            {
                if (m_task_detail_list[i].m_style != (int)Enum_Task_Page_Type.CASTLE)
                {
                    m_task_detail_list.RemoveAt(i);
                }
            }
        }
    }
    public static bool IsFirstTaskReward()
    {
        return m_is_first_task_reward;
    }
    /// <summary>
    /// Returns the first task of the given style, or a new detail with m_id -1 when none matches;
    /// callers test the id instead of null.
    /// </summary>
    public static TaskDetail GetTopTaskDetail(int task_type)
    {
        TaskDetail task_detail = new TaskDetail();
        task_detail.m_id = -1;
        int len = m_task_detail_list.Count;
        for (int i = 0; i < len; i++)
        {
            if (m_task_detail_list[i].m_style == task_type)
            {
                return m_task_detail_list[i];
            }
        }
        return task_detail;
    }
    /// <summary>
    /// Removes tasks of the given style and clears the first-reward flag for each removal.
    /// </summary>
    public static void RemoveTopTaskDetail(int task_type)
    {
        for (int i = 0; i < m_task_detail_list.Count; i++)
        {
            if (m_task_detail_list[i].m_style == task_type)
            {
                m_task_detail_list.RemoveAt(i);
                m_is_first_task_reward = false;
            }
        }
    }
    /// <summary>
    /// True when a NEW_TASK style tip is queued; stops at the first match.
    /// </summary>
    public static bool HasTaskTips()
    {
        bool has_task_tips = false;
        foreach (TaskDetail task_detail in m_task_detail_list)
        {
            if (task_detail.m_style == (int)Enum_Task_Page_Type.NEW_TASK)
            {
                has_task_tips = true;
                break;
            }
        }
        return has_task_tips;
    }
    /// <summary>
    /// Same scan as HasTaskTips, for CASTLE style tips.
    /// </summary>
    public static bool HasCastleTips()
    {
        bool has_task_tips = false;
        foreach (TaskDetail task_detail in m_task_detail_list)
        {
            if (task_detail.m_style == (int)Enum_Task_Page_Type.CASTLE)
            {
                has_task_tips = true;
                break;
            }
        }
        return has_task_tips;
    }
    public static void ClearTaskList()
    {
        m_task_detail_list.Clear();
    }

    /// <summary>
    /// Runs when the model reports a completed task or either local bounty queue is non-empty, then
    /// queues windows from the model's pop lists, not from the local queues.
    /// </summary>
    private static void action_handle_bounty_reward_complete(Hashtable hash_param)
    {
        if (BountyModel.HasCompleteTask() || m_gb_list.Count > 0 || m_bb_list.Count > 0)
        {
            List<GoalBrief> goal_brief_list = BountyModel.GetPopGoalBriefList();
            List<BountyBrief> bounty_brief_list = BountyModel.GetPopBountyBriefList();

            // Goal windows use page_state 0; bounty windows further down use page_state 1 and the
            // same plugin.
            for (int i = 0; i < goal_brief_list.Count; ++i)
            {
                PopWindowItem pop_item = new PopWindowItem();
                Hashtable hash_param_new = new Hashtable();
                hash_param_new.Add("page_state", 0);
                hash_param_new.Add("goal_brief", goal_brief_list[i]);
                // Example: with three goal briefs, is_last is true only at i == 2, and the orders
                // are 7, 8 and 9.
                hash_param_new.Add("is_last", i == goal_brief_list.Count - 1);
                pop_item.m_param = hash_param_new;

                pop_item.m_plugin_name = "BountyReward";
                pop_item.m_display_order = 7 + i;
                pop_item.m_can_pop = new CanPopCallback(MdUtil.IsOnlyMainSceneOpen);
                PopWindowModel.AddPopWindowItem(pop_item);
            }
            // Every bounty brief window shares order 6 and, like the goal windows, may only pop
            // when just the main scene is open.
            foreach (BountyBrief item in bounty_brief_list)
            {
                PopWindowItem pop_item = new PopWindowItem();
                Hashtable hash_param_new = new Hashtable();
                hash_param_new.Add("page_state", 1);
                hash_param_new.Add("bounty_brief", item);
                pop_item.m_param = hash_param_new;

                pop_item.m_plugin_name = "BountyReward";
                pop_item.m_display_order = 6;
                pop_item.m_can_pop = new CanPopCallback(MdUtil.IsOnlyMainSceneOpen);
                PopWindowModel.AddPopWindowItem(pop_item);
            }
        }
    }
    /// <summary>
    /// An empty queue returns a new brief with m_id -1 as a sentinel.
    /// </summary>
    public static GoalBrief GetTopBountyGoalBrief()
    {
        GoalBrief goal_brief = new GoalBrief(); 
        goal_brief.m_id = -1;
        if (m_gb_list.Count > 0)
        {
            goal_brief = m_gb_list[0];
        }
        return goal_brief;
    }
    public static void RemoveTopBountyGoalBrief()
    {
        if (m_gb_list.Count > 0)
        {
            m_gb_list.RemoveAt(0);
        }
    }
    public static bool HasBountyGoalBriefTips()
    {
        return m_gb_list.Count > 0;
    }
    /// <summary>
    /// Also true when the queue is empty, since it tests for at most one entry.
    /// </summary>
    public static bool IsLastBountyGoalBriefTips()
    {
        return m_gb_list.Count <= 1;
    }
    /// <summary>
    /// Unlike the goal version, the empty-queue result gets no sentinel id, only a new default
    /// brief.
    /// </summary>
    public static BountyBrief GetTopBountyBrief()
    {
        BountyBrief bounty_brief = new BountyBrief(); 
        if (m_bb_list.Count > 0)
        {
            bounty_brief = m_bb_list[0];
        }
        return bounty_brief;
    }
    public static void RemoveTopBountyBrief()
    {
        if (m_bb_list.Count > 0)
        {
            m_bb_list.RemoveAt(0);
        }
    }
    public static bool HasBountyBriefTips()
    {
        return m_bb_list.Count > 0;
    }
    /// <summary>
    /// On a login update, when user data says the dragon unlock tip is due, it is queued as a
    /// window at order 4; on any other update the dragon pop is opened at once by broadcast.
    /// </summary>
    private static void action_dragon_unlock_update(Hashtable hash_param)
    {
        bool need_show_unlock_tip = UserData.NeedShowDragonUnlockTip();
        if (need_show_unlock_tip)
        {
            // A missing "svr_login" entry reads as null from the Hashtable, which leaves login
            // false and takes the broadcast path.
            NetParam param = (NetParam)hash_param["svr_login"];
            bool login = false;
            if (param != null)
            {
                login = param.m_is_login == 1;
            }
            // The queued item carries the incoming update table as its parameter and sets no
            // can-pop callback.
            if (login)
            {
                PopWindowItem pop_item = new PopWindowItem();
                pop_item.m_plugin_name = "DragonPop";
                System.Collections.Hashtable sub_hash = new System.Collections.Hashtable();
                sub_hash.Add("is_unlock", true);
                pop_item.m_param = hash_param;
                pop_item.m_display_order = 4;
                PopWindowModel.AddPopWindowItem(pop_item);
            }
            else
            {
                MsgManager.Broadcast(MsgHelper.Action("DragonPop", "action_open"), null);
            }
        }
    }
    /// <summary>
    /// Sets both dragon unlock flags directly.
    /// </summary>
    public static void TestSetDragonUnlock(bool is_login, bool dragon_unlock)
    {
        m_need_pop_dragon_unlock_tips = dragon_unlock;
        m_is_dragon_unlock_init_data = is_login;
    }
    /// <summary>
    /// True only when both flags are set; HasDragonUnlockTips needs only the pop flag.
    /// </summary>
    public static bool HasDragonUnlockTipsImmediately()
    {
        return m_is_dragon_unlock_init_data && m_need_pop_dragon_unlock_tips;
    }
    public static bool HasDragonUnlockTips()
    {
        return m_need_pop_dragon_unlock_tips;
    }
    public static void ResetShowDragonUnlockTipsData()
    {
        m_is_dragon_unlock_init_data = false;
        m_need_pop_dragon_unlock_tips = false;
    }
    /// <summary>
    /// Queues the hero upgrade window when the player can level up, the level differs from the last
    /// one queued, and that window is not already open. Example: after a queue at level 5, further
    /// player updates at level 5 add nothing; reaching level 6 queues again.
    /// </summary>
    private static void action_lord_level_update(Hashtable hash_param)
    {
        PlayerDetail player = PlayerModel.GetSelfPlayerDetail();
        if (PlayerModel.CanLevelUp() && m_last_lord_level != player.m_level && !WindowManager.GetActive("HeroUpgrade"))
        {
            PopWindowModel.AddPopWindowItem(new PopWindowItem
            {
                m_param = null,
                m_plugin_name = "HeroUpgrade",
                m_display_order = 2,
                m_can_pop = new CanPopCallback(MdUtil.CanPopWindow)
            });
            // Stored only after queueing, so a blocked update, such as one arriving while the
            // window is open, leaves the old level and can queue on a later update.
            m_last_lord_level = player.m_level;
        }
    }

    /// <summary>
    /// Same pattern as the lord level handler, for the dragon, at order 5 and with a check that
    /// also waits out dragon fights.
    /// </summary>
    private static void action_dragon_level_update(Hashtable hash_param)
    {
        int dragon_level = DragonModel.GetSelfDragonLevel();
        if (DragonModel.CanLevelUp() && m_last_dragon_level != dragon_level && !WindowManager.GetActive("DragonUpgrade"))
        {
            PopWindowModel.AddPopWindowItem(new PopWindowItem
            {
                m_param = null,
                m_plugin_name = "DragonUpgrade",
                m_display_order = 5,
                m_can_pop = new CanPopCallback(CanDragonUpdradePopWindow)
            });
            m_last_dragon_level = dragon_level;
        }
    }
    /// <summary>
    /// Holds the dragon upgrade window back while a dragon fight is running.
    /// </summary>
    private static bool CanDragonUpdradePopWindow()
    {
        return MdUtil.CanPopWindow() && !DragonModel.DragonFighting;
    }
    /// <summary>
    /// Returns the held challenger reward and writes m_is_valid false on the held copy, so a second
    /// call finds it marked invalid.
    /// </summary>
    public static RewardShowBrief GetChallengerRewardBrief()
    {
        RewardShowBrief ret = m_challenger_reward_brief;
        m_challenger_reward_brief.m_is_valid = false;
        return ret;
    }
    /// <summary>
    /// During a dragon fight the valid reward is stored instead of queued; otherwise it is queued
    /// at order 8 with a check that also waits for the fight to end.
    /// </summary>
    private static void action_dragon_challenger_update(Hashtable hash_param)
    {
        RewardShowBrief rewardBrief = RewardShowModel.GetRewardShowBriefByType( 14); //获取挑战者奖励的reward数据
        if (rewardBrief.m_is_valid)
        {
            // Only the latest reward is held; a second one during the same fight replaces it.
            if (DragonModel.DragonFighting)
            {
                m_challenger_reward_brief = rewardBrief;
            }
            else
            {
                PopWindowItem pop_item = new PopWindowItem();
                System.Collections.Hashtable sub_hash = new System.Collections.Hashtable();
                sub_hash.Add("reward_brief", rewardBrief);
                pop_item.m_param = sub_hash;
                pop_item.m_plugin_name = "DragonChallengerReward";
                pop_item.m_display_order = 8;
                pop_item.m_can_pop = new CanPopCallback(CanPopDragonChallengerReward);
                PopWindowModel.AddPopWindowItem(pop_item);
            }
        }
    }
    /// <summary>
    /// Queues the reward brief of type 20 at order 12 when it is valid.
    /// </summary>
    private static void action_gem_palace_reward(Hashtable hash_param)
    {
        RewardShowBrief rewardBrief = RewardShowModel.GetRewardShowBriefByType( 20);
        if (rewardBrief.m_is_valid)
        {
            PopWindowItem pop_item = new PopWindowItem();
            System.Collections.Hashtable sub_hash = new System.Collections.Hashtable();
            sub_hash.Add("reward_brief", rewardBrief);
            pop_item.m_param = sub_hash;
            pop_item.m_plugin_name = "GemPalaceRewardPop";
            pop_item.m_display_order = 12;
            pop_item.m_can_pop = new CanPopCallback(MdUtil.CanPopWindow);
            PopWindowModel.AddPopWindowItem(pop_item);
        }
    }

    /// <summary>
    /// Used as the can-pop check for the queued challenger window.
    /// </summary>
    public static bool CanPopDragonChallengerReward()
    {
        return !DragonModel.DragonFighting;
    }

    /// <summary>
    /// Queues a "RewardShow" window at order 9 for every table row with get_type 2 and type 3,
    /// parsing each row into a reward brief.
    /// </summary>
    private static void action_equipment_finish_update(Hashtable param)
    {
        DataTable dataTable = DataManager.GetTable("svr_reward_window_new");
        
        if (dataTable.m_data.list_count != 0)
        {
            for (int i = 0, length = dataTable.m_data.list_count; i < length; i++)
            {
                JSONObject detailObj = dataTable.m_data[i];
                // get_type is tested before type; rows that fail either test are skipped and never
                // parsed.
                if (detailObj["get_type"].n1 == 2)
                {
                    if (detailObj["type"].n1 == 3)
                    {
                        PopWindowItem pop_item = new PopWindowItem();
                        pop_item.m_plugin_name = "RewardShow";
                        System.Collections.Hashtable sub_hash = new System.Collections.Hashtable();
                        RewardShowBrief reward_brief = RewardShowModel.ParseRewardShowBrief(detailObj);
                        sub_hash.Add("reward_brief", reward_brief);
                        pop_item.m_param = sub_hash;
                        pop_item.m_display_order = 9;
                        // Waits for the compose-window conditions in CanPopComposeWindow.
                        pop_item.m_can_pop = new CanPopCallback(CanPopComposeWindow);
                        PopWindowModel.AddPopWindowItem(pop_item);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Same scan as the equipment handler, for rows with get_type 2 and type 19, and with the same
    /// compose check.
    /// </summary>
    private static void action_suit_equipment_finish_update(Hashtable param)
    {
        DataTable dataTable = DataManager.GetTable("svr_reward_window_new");
        
        if (dataTable.m_data.list_count != 0)
        {
            for (int i = 0, length = dataTable.m_data.list_count; i < length; i++)
            {
                JSONObject detailObj = dataTable.m_data[i];
                if (detailObj["get_type"].n1 == 2)
                {
                    if (detailObj["type"].n1 == 19)
                    {
                        PopWindowItem pop_item = new PopWindowItem();
                        pop_item.m_plugin_name = "RewardShow";
                        System.Collections.Hashtable sub_hash = new System.Collections.Hashtable();
                        RewardShowBrief reward_brief = RewardShowModel.ParseRewardShowBrief(detailObj);
                        sub_hash.Add("reward_brief", reward_brief);
                        pop_item.m_param = sub_hash;
                        pop_item.m_display_order = 9;
                        pop_item.m_can_pop = new CanPopCallback(CanPopComposeWindow);
                        PopWindowModel.AddPopWindowItem(pop_item);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Same scan, for rows with get_type 2 and type 25, using the refine medicament check.
    /// </summary>
    private static void action_refine_medicament_finish_update(Hashtable param)
    {
        DataTable dataTable = DataManager.GetTable("svr_reward_window_new");
        
        if (dataTable.m_data.list_count != 0)
        {
            for (int i = 0, length = dataTable.m_data.list_count; i < length; i++)
            {
                JSONObject detailObj = dataTable.m_data[i];
                if (detailObj["get_type"].n1 == 2)
                {
                    if (detailObj["type"].n1 == 25)
                    {
                        PopWindowItem pop_item = new PopWindowItem();
                        pop_item.m_plugin_name = "RewardShow";
                        System.Collections.Hashtable sub_hash = new System.Collections.Hashtable();
                        RewardShowBrief reward_brief = RewardShowModel.ParseRewardShowBrief(detailObj);
                        sub_hash.Add("reward_brief", reward_brief);
                        pop_item.m_param = sub_hash;
                        pop_item.m_display_order = 9;
                        pop_item.m_can_pop = new CanPopCallback(CanPopRefineMedicamentWindow);
                        PopWindowModel.AddPopWindowItem(pop_item);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Same scan, but for get_type 1 with type 24, and it reuses the refine medicament check.
    /// </summary>
    private static void action_stripe_core_finish_update(Hashtable param)
    {
        DataTable dataTable = DataManager.GetTable("svr_reward_window_new");
        
        if (dataTable.m_data.list_count != 0)
        {
            for (int i = 0, length = dataTable.m_data.list_count; i < length; i++)
            {
                JSONObject detailObj = dataTable.m_data[i];
                if (detailObj["get_type"].n1 == 1)
                {
                    if (detailObj["type"].n1 == 24)
                    {
                        PopWindowItem pop_item = new PopWindowItem();
                        pop_item.m_plugin_name = "RewardShow";
                        System.Collections.Hashtable sub_hash = new System.Collections.Hashtable();
                        RewardShowBrief reward_brief = RewardShowModel.ParseRewardShowBrief(detailObj);
                        sub_hash.Add("reward_brief", reward_brief);
                        pop_item.m_param = sub_hash;
                        pop_item.m_display_order = 9;
                        pop_item.m_can_pop = new CanPopCallback(CanPopRefineMedicamentWindow);
                        PopWindowModel.AddPopWindowItem(pop_item);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Queues a "RewardShow" window for every row with get_type 3 of any type.
    /// </summary>
    private static void action_equipment_destroy_update(Hashtable param)
    {
        DataTable dataTable = DataManager.GetTable("svr_reward_window_new");
        
        if (dataTable.m_data.list_count != 0)
        {
            for (int i = 0, length = dataTable.m_data.list_count; i < length; i++)
            {
                JSONObject detailObj = dataTable.m_data[i];
                if (detailObj["get_type"].n1 == 3)
                {
                    PopWindowItem pop_item = new PopWindowItem();
                    pop_item.m_plugin_name = "RewardShow";
                    System.Collections.Hashtable sub_hash = new System.Collections.Hashtable();
                    RewardShowBrief reward_brief = RewardShowModel.ParseRewardShowBrief(detailObj);
                    sub_hash.Add("reward_brief", reward_brief);
                    pop_item.m_param = sub_hash;
                    // No can-pop callback is set here, unlike the other "RewardShow" handlers.
                    pop_item.m_display_order = 9;
                    PopWindowModel.AddPopWindowItem(pop_item);
                }
            }
        }
    }

    /// <summary>
    /// For rows with type 13 and get_type 9, gathers the row's rewards into an "ItemChestDetail"
    /// window at order 6.
    /// </summary>
    private static void action_get_common_reward_list(Hashtable param)
    {
        DataTable dataTable = DataManager.GetTable("svr_reward_window_new");
        
        if (dataTable.m_data.list_count != 0)
        {
            for (int i = 0, length = dataTable.m_data.list_count; i < length; i++)
            {
                JSONObject detailObj = dataTable.m_data[i];
                if (detailObj["type"].n1 == 13)
                {
                    if (detailObj["get_type"].n1 == 9)
                    {
                        PopWindowItem pop_item = new PopWindowItem();
                        pop_item.m_plugin_name = "ItemChestDetail";
                        System.Collections.Hashtable sub_hash = new System.Collections.Hashtable();
                        List<Reward> reward_list = new List<Reward>();
                        // Each reward is parsed on its own; ones that parse with a negative id are
                        // left out, so the list may be empty while the window is still queued.
                        for (int j = 0, len = detailObj["reward"].list_count; j < len; ++j)
                        {
                            JSONObject json_reward = detailObj["reward"][j];
                            Reward reward = DataUtil.ParseReward(json_reward);
                            if (reward.m_id >= 0)
                            {
                                reward_list.Add(reward);
                            }
                        }
                        // The chest id is the raw reward pack item type.
                        sub_hash.Add("chest_id", (int)Item.ItemType.RAW_REWARD_PACK);
                        sub_hash.Add("reward_list", reward_list);
                        pop_item.m_param = sub_hash;
                        pop_item.m_display_order = 6;
                        PopWindowModel.AddPopWindowItem(pop_item);
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// Queues an error window, at order 0, explaining why the castle or kingdom changed, unless a
    /// guide is running.
    /// </summary>
    private static void action_handle_been_removed(Hashtable hash_param)
    {
        if (UserData.HasBeenRemoved() && !GuideModel.IsGuideing())
        {
            PopWindowItem pop_item = new PopWindowItem();
            pop_item.m_param = new Hashtable();
            // Status picks the label: 1 and any unknown value give the kingdom-info-change text, 2
            // removed, 3 moved, 4 moved back.
            int status = UserData.HasBeenRemovedStatus();
            switch (status)
            {
                case 1:
                    pop_item.m_param.Add("content", DocmData.GetLabel((int)Label.KINGDOM_INFO_CHANGE));
                    break;
                case 2:
                    pop_item.m_param.Add("content", DocmData.GetLabel((int)Label.CASTLE_BEEN_REMOVED));
                    break;
                case 3:
                    pop_item.m_param.Add("content", DocmData.GetLabel((int)Label.CASTLE_BEEN_MOVED));
                    break;
                case 4:
                    pop_item.m_param.Add("content", DocmData.GetLabel((int)Label.CASTLE_BEEN_MOVED_BACK));
                    break;
                default:
                    pop_item.m_param.Add("content", DocmData.GetLabel((int)Label.KINGDOM_INFO_CHANGE));
                    break;
            }

            // Statuses 3 and 4 send OK to the return handler, which ends in the jump handler; all
            // others jump straight to the new coordinate.
            if (status != 3 && status != 4)
            {
                pop_item.m_param.Add("ok_callback", MsgHelper.Action(Enum_MsgType.DATA, "svr_jump_to_new_coord"));
            }
            else
            {
                pop_item.m_param.Add("ok_callback", MsgHelper.Action(Enum_MsgType.DATA, "svr_return_to_old_svr"));
            }
            
            pop_item.m_plugin_name = "Error";
            // Can only pop after login finishes and while no "Edit" window is open.
            pop_item.m_display_order = 0;
            pop_item.m_can_pop = new CanPopCallback(CanBeenRemovedPopWindow);
            PopWindowModel.AddPopWindowItem(pop_item);
        }
    }

    /// <summary>
    /// For rows with get_type 1 whose info holds lord_image, queues an "OpenItem" window built from
    /// the image id.
    /// </summary>
    private static void action_svr_unlock_lord_image_update(Hashtable hash_param)
    {
        DataTable dataTable = DataManager.GetTable("svr_reward_window_new");
        
        if (dataTable.m_data.list_count != 0)
        {
            for (int i = 0, length = dataTable.m_data.list_count; i < length; i++)
            {
                JSONObject detailObj = dataTable.m_data[i];

                // HasField guards only the lord_image entry; the nested id is then read without a
                // further check.
                if (detailObj["get_type"].n1 == 1 && detailObj["info"].HasField("lord_image"))
                {
                    PopWindowItem pop_item = new PopWindowItem();
                    pop_item.m_plugin_name = "OpenItem";
                    System.Collections.Hashtable sub_hash = new System.Collections.Hashtable();
                    // The same image id serves both to look up the open-chest brief and as the
                    // chest_id parameter.
                    RewardShowBrief reward_brief = RewardShowModel.GetOpenChestRewardBrief(detailObj["info"]["lord_image"]["id"].n1);
                    sub_hash.Add("chest_id", detailObj["info"]["lord_image"]["id"].n1);
                    sub_hash.Add("status", Enum_UnlockType.HERO_HEADPORTRAIT);
                    sub_hash.Add("reward_brief", reward_brief);
                    pop_item.m_param = sub_hash;                    
                    PopWindowModel.AddPopWindowItem(pop_item);
                }
            }
        }
    }

    /// <summary>
    /// For rows of type 17 with castle_image info, queues a "CastleUseSkin" window at order 13 with
    /// the skin index.
    /// </summary>
    private static void action_svr_castle_image_update(Hashtable hash_param)
    {
        DataTable dataTable = DataManager.GetTable("svr_reward_window_new");
        
        if (dataTable.m_data.list_count != 0)
        {
            for (int i = 0, length = dataTable.m_data.list_count; i < length; i++)
            {
                JSONObject detailObj = dataTable.m_data[i];
                if (detailObj["type"].n1 == 17 && detailObj["info"].HasField("castle_image"))
                {
                    PopWindowItem pop_item = new PopWindowItem();
                    pop_item.m_plugin_name = "CastleUseSkin";
                    System.Collections.Hashtable sub_hash = new System.Collections.Hashtable();
                    int castle_idx = detailObj["info"]["castle_image"]["idx"].n1;
                    sub_hash.Add("castle_idx", castle_idx);
                    pop_item.m_param = sub_hash;
                    pop_item.m_display_order = 13;
                    PopWindowModel.AddPopWindowItem(pop_item);
                }
            }
        }
    }

    /// <summary>
    /// Same as the castle image handler for type 18 dragon_image rows, with the "ValbeReleSkin"
    /// plugin.
    /// </summary>
    private static void action_svr_dragon_image_update(Hashtable hash_param)
    {
        DataTable dataTable = DataManager.GetTable("svr_reward_window_new");
        
        if (dataTable.m_data.list_count != 0)
        {
            for (int i = 0, length = dataTable.m_data.list_count; i < length; i++)
            {
                JSONObject detailObj = dataTable.m_data[i];

                if (detailObj["type"].n1 == 18 && detailObj["info"].HasField("dragon_image"))
                {
                    PopWindowItem pop_item = new PopWindowItem();
                    pop_item.m_plugin_name = "ValbeReleSkin";
                    System.Collections.Hashtable sub_hash = new System.Collections.Hashtable();
                    int dragon_skin_idx = detailObj["info"]["dragon_image"]["idx"].n1;
                    sub_hash.Add("dragon_skin_idx", dragon_skin_idx);
                    pop_item.m_param = sub_hash;
                    pop_item.m_display_order = 13;
                    PopWindowModel.AddPopWindowItem(pop_item);
                }
            }
        }
    }

    /// <summary>
    /// For rows of type 22 with rescue_dragon info, builds a ransom prompt with the resource amount
    /// and the text chosen by dragon count.
    /// </summary>
    private static void action_get_ransom_by_rescue_dragon(Hashtable hash_param)
    {
        DataTable dataTable = DataManager.GetTable("svr_reward_window_new");
        
        if (dataTable.m_data.list_count != 0)
        {
            for (int i = 0, length = dataTable.m_data.list_count; i < length; i++)
            {
                JSONObject detailObj = dataTable.m_data[i];

                if (detailObj["type"].n1 == 22 && detailObj["info"].HasField("rescue_dragon"))
                {
                    System.Collections.Hashtable subHash = new System.Collections.Hashtable();
                    int dragonNum = detailObj["info"]["rescue_dragon"]["dragon_num"].n1;
                    long selfRansom = detailObj["info"]["rescue_dragon"]["self_ransom"].l;
                    string masterName = detailObj["info"]["rescue_dragon"]["master_info"].str;
                    // The player's own ransom is added to both totals. Example: total_ransom 1000,
                    // real_reward 800 and self_ransom 200 give 1200 to show in the text and 1000
                    // as resource_num.
                    long totalRansom = detailObj["info"]["rescue_dragon"]["total_ransom"].l + selfRansom;
                    long realReward = detailObj["info"]["rescue_dragon"]["real_reward"].l + selfRansom;
                    // The integer field is divided by 100 as a float, so 15 becomes 0.15 in the
                    // message.
                    float taxRate = detailObj["info"]["rescue_dragon"]["tax_rate"].l / 100.0f;
                    string content = string.Empty;

                    // One dragon gets the detailed text with master name, comma-formatted total
                    // and tax rate joined by '&'; more than one gets the count-only text.
                    if (dragonNum == 1)
                    {
                        content = DocmData.GetEscLabel((int)Label.DRAGON_BATTLE_RESCUE_RANSOM_1, masterName + "&" + Util.LongValueToCommaString(totalRansom) + "&" + taxRate);
                    }else if (dragonNum > 1)
                    {
                        content = DocmData.GetEscLabel((int)Label.DRAGON_BATTLE_RESCUE_RANSOM_MORE, dragonNum.ToString());
                    }else
                    {
                        // For counts below 1 the error is logged and content stays empty, and the
                        // prompt below is still queued.
                        UnityEngine.Debug.LogError("DRAGON NUM IS NEGATIVE!!");
                    }
                    subHash.Add("prompt_type", 1);
                    subHash.Add("title", DocmData.GetLabel((int)Label.DRAGON_BATTLE_RESCUE_RANSOM_TITLE));
                    subHash.Add("content", content);
                    subHash.Add("resource_type", 0);
                    subHash.Add("resource_num", realReward);
                    subHash.Add("center_btn_lb", DocmData.GetLabel((int)Label.CONFIRM));

                    // Both ransom prompts use order 14 and set no can-pop callback.
                    PopWindowModel.AddPopWindowItem(new PopWindowItem { m_plugin_name = "ResourcePromptInfo", m_param = subHash, m_display_order = 14 });
                }
            }
        }
    }

    /// <summary>
    /// For rows of type 21 with release_dragon info, queues the same prompt style with the release
    /// text and real_reward as the amount.
    /// </summary>
    private static void action_get_ransom_by_release_dragon(Hashtable hash_param)
    {
        DataTable dataTable = DataManager.GetTable("svr_reward_window_new");
        
        if (dataTable.m_data.list_count != 0)
        {
            for (int i = 0, length = dataTable.m_data.list_count; i < length; i++)
            {
                JSONObject detailObj = dataTable.m_data[i];

                if (detailObj["type"].n1 == 21 && detailObj["info"].HasField("release_dragon"))
                {
                    System.Collections.Hashtable subHash = new System.Collections.Hashtable();
                    long realReward = detailObj["info"]["release_dragon"]["real_reward"].l;
                    subHash.Add("prompt_type", 1);
                    subHash.Add("title", DocmData.GetLabel((int)Label.DRAGON_BATTLE_RESCUE_RANSOM_TITLE));
                    subHash.Add("content", DocmData.GetLabel((int)Label.DRAGON_BATTLE_RELEASE_RANSOM));
                    subHash.Add("resource_type", 0);
                    subHash.Add("resource_num", realReward);
                    subHash.Add("center_btn_lb", DocmData.GetLabel((int)Label.CONFIRM));

                    PopWindowModel.AddPopWindowItem(new PopWindowItem { m_plugin_name = "ResourcePromptInfo", m_param = subHash, m_display_order = 14 });
                }
            }
        }
    }

    /// <summary>
    /// For each row of type 23, queues a "CoreGet" window carrying the first reward of the row.
    /// </summary>
    private static void action_get_core_by_defeat_tomb(Hashtable hash_param)
    {
        DataTable dataTable = DataManager.GetTable("svr_reward_window_new");
        
        if (dataTable.m_data.list_count != 0)
        {
            for (int i = 0, length = dataTable.m_data.list_count; i < length; i++)
            {
                JSONObject detailObj = dataTable.m_data[i];
                if (detailObj["type"].n1 == 23)
                {
                    PopWindowItem pop_item = new PopWindowItem();
                    pop_item.m_plugin_name = "CoreGet";
                    System.Collections.Hashtable sub_hash = new System.Collections.Hashtable();

                    // rewardList is never filled or passed on; the window gets at most the single
                    // reward below.
                    List<Reward> rewardList = new List<Reward>();
                    // With no rewards, or a first reward whose id is negative, the window is still
                    // queued without a "reward" entry.
                    if (detailObj["reward"].list_count > 0)
                    {
                        Reward reward = DataUtil.ParseReward(detailObj["reward"][0]);
                        if (reward.m_id >= 0)
                        {
                            sub_hash.Add("reward", reward);
                        }
                    }
                    pop_item.m_param = sub_hash;
                    PopWindowModel.AddPopWindowItem(pop_item);
                }
            }
        }
    }

    /// <summary>
    /// For rows of type 26 whose info holds error_windows with a ret_code, queues a "PromptInfo"
    /// window holding that code's error text.
    /// </summary>
    private static void action_show_attention_window(Hashtable hash_param)
    {
        DataTable dataTable = DataManager.GetTable("svr_reward_window_new");
        if (dataTable.m_data.list_count != 0)
        {
            for (int i = 0, length = dataTable.m_data.list_count; i < length; i++)
            {
                JSONObject detailObj = dataTable.m_data[i];
                // Both nested HasField checks run before reading ret_code, so rows without it are
                // skipped.
                if (detailObj["type"].n1 == 26 && detailObj["info"].HasField("error_windows") && detailObj["info"]["error_windows"].HasField("ret_code"))
                {
                    PopWindowItem pop_item = new PopWindowItem();
                    pop_item.m_plugin_name = "PromptInfo";
                    System.Collections.Hashtable subHash = new System.Collections.Hashtable();
                    int retCode = detailObj["info"]["error_windows"]["ret_code"].n1;
                    subHash.Add("prompt_type", 1);
                    subHash.Add("content", DocmData.GetErrorDesc(retCode));
                    pop_item.m_param = subHash;
                    PopWindowModel.AddPopWindowItem(pop_item);
                }
            }
        }
    }

    /// <summary>
    /// Triggered by the been-removed window's OK for statuses 3 and 4: asks for the map, marks the
    /// city as moved, refreshes chat and events, and then triggers the jump handler.
    /// </summary>
    private static void action_return_to_new_kindom(Hashtable hash_param)
    {
        MsgManager.Broadcast(MsgHelper.Action(Enum_MsgType.SYSTEM, "action_logic_get_map"), new Hashtable());
        MsgManager.Broadcast(MsgHelper.Action(Enum_MsgType.DATA, "city_moved"), new Hashtable());
        MsgManager.Broadcast(MsgHelper.Action(Enum_MsgType.DATA, "action_chat_update"), null);
        MsgManager.Broadcast(MsgHelper.Action(Enum_MsgType.DATA, "action_event_update"), null);
        // Sent last, so the world map switch in action_jump_to_new_coord follows the refresh
        // messages above.
        MsgManager.Broadcast(MsgHelper.Action(Enum_MsgType.DATA, "svr_jump_to_new_coord"), new Hashtable());
    }

    /// <summary>
    /// Moves to the city's current location: closes all windows, then switches the world map to the
    /// stored server and coordinates.
    /// </summary>
    private static void action_jump_to_new_coord(Hashtable hash_param)
    {
        int server_id = UserData.GetServerId();
        // The city id is stored as a single integer and turned into x and y by Util.IntToCoord.
        Coord coord = Util.IntToCoord(UserData.GetCityId());
        MdUtil.CloseAllWindow();
        MdUtil.SwitchToWorldMap(server_id, coord.m_x, coord.m_y);
    }

    /// <summary>
    /// Queues the seven-day ultimate reward claim window at order 6 when the status turns CAN_CLAIM
    /// while the event is running, then always stores the status it saw.
    /// </summary>
    private static void action_check_seven_days_event_ultimate_reward(Hashtable hash_param)
    {
        SevenDaysEventInfo info = SevenDaysEventModel.GetEventInfo();
        if (info == null)
        {
            return;
        }
        // The pop fires only when the stored status is still the zero value. Example: a first
        // update with CAN_CLAIM inside the time window queues it and stores CAN_CLAIM; a second
        // CAN_CLAIM update finds a non-zero stored status and queues nothing. Both time bounds are
        // strict.
        if (m_seven_days_event_ultimate_reward_last_status == (REWARD_STATUS)0
            && info.m_ultimate_reward.m_status == REWARD_STATUS.CAN_CLAIM
            && TimerManager.GameTime() < info.m_basic.m_end_time
            && TimerManager.GameTime() > info.m_basic.m_begin_time)
        {
            PopWindowItem item = new PopWindowItem();
            System.Collections.Hashtable sub_hash = new System.Collections.Hashtable();
            sub_hash.Add("event_type", 1);
            sub_hash.Add("page_status", 1);
            item.m_param = sub_hash;
            item.m_plugin_name = "UltimateRewardClaimPop";
            item.m_display_order = 6;
            item.m_can_pop = new CanPopCallback(EventModel.CanPopEventRewardTip);
            PopWindowModel.AddPopWindowItem(item);
        }

        // Runs even when no window was queued, so a CAN_CLAIM seen outside the event time also
        // stops later pops.
        m_seven_days_event_ultimate_reward_last_status = info.m_ultimate_reward.m_status;
    }

    /// <summary>
    /// Checks the milestone ultimate reward once: after event info first exists, later updates
    /// return at once whatever the outcome.
    /// </summary>
    private static void action_check_milestone_event_ultimate_reward(Hashtable hash_param)
    {
        if (m_checked_milestone_ultimate_reward)
        {
            return;
        }
        MilestoneEventInfo info = MilestoneEventModel.GetEventInfo();
        if (info == null)
        {
            return;
        }
        // The stage list must hold at least one stage, since its last entry is read without a
        // count check; the reward pops only once that last stage is claimed.
        if (info.m_ultimate_reward.m_status == REWARD_STATUS.CAN_CLAIM
            && info.m_stage_list[info.m_stage_list.Count - 1].m_status == MilestoneStageStatus.CLAIMED
            && TimerManager.GameTime() < info.m_basic.m_end_time
            && TimerManager.GameTime() > info.m_basic.m_begin_time)
        {
            PopWindowItem item = new PopWindowItem();
            System.Collections.Hashtable sub_hash = new System.Collections.Hashtable();
            sub_hash.Add("event_type", 0);
            sub_hash.Add("page_status", 2);
            item.m_param = sub_hash;
            item.m_plugin_name = "UltimateRewardClaimPop";
            item.m_display_order = 6;
            item.m_can_pop = new CanPopCallback(EventModel.CanPopEventRewardTip);
            PopWindowModel.AddPopWindowItem(item);
        }

        // Set whether or not the window was queued; a null info earlier returns without setting
        // it, so the check is tried again on the next update.
        m_checked_milestone_ultimate_reward = true;
    }

    private static bool CanBeenRemovedPopWindow()
    {
        return DataManager.LoginOver && !WindowManager.GetActive("Edit");
    }

    /// <summary>
    /// Blocks while a "Mask" window is open. Otherwise &amp;&amp; binds tighter than ||, so it
    /// passes when FreeMap is the scene with only the main scene open, or a forge-type window is
    /// open, or the scene is DragonScene.
    /// </summary>
    public static bool CanPopComposeWindow()
    {
        if (WindowManager.GetActive("Mask"))
        {
            return false;
        }
        if (SceneManager.GetCurScene() == "FreeMap" && WindowManager.IsOnlyMainSceneOpen()
            || WindowManager.IsForgeTypeWindowOpen() || SceneManager.GetCurScene() == "DragonScene")
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Same rule as CanPopComposeWindow, with the refine medicament window check in place of the
    /// forge check.
    /// </summary>
    public static bool CanPopRefineMedicamentWindow()
    {
        if (WindowManager.GetActive("Mask"))
        {
            return false;
        }
        if (SceneManager.GetCurScene() == "FreeMap" && WindowManager.IsOnlyMainSceneOpen()
            || WindowManager.IsRefineMedicanetTypeWindowOpen() || SceneManager.GetCurScene() == "DragonScene")
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// On a login update, records that the quit tip is due and whether the update came from a
    /// login; when user data says no tip is due, both flags keep their values.
    /// </summary>
    private static void action_newhand_alliance_quit_update(Hashtable hash_param)
    {
        bool need_show_quit_tip = UserData.NeedShowNewhandAllianceQuitTip();
        if (need_show_quit_tip)
        {
            m_need_pop_newhand_alliance_quit_tips = true;
            // A missing "svr_login" entry reads as null and leaves the login flag false.
            NetParam param = (NetParam)hash_param["svr_login"];
            bool login = false;
            if (param != null)
            {
                login = param.m_is_login == 1;
            }
            // Overwritten on every update that needs the tip, so the latest update decides.
            m_is_newhand_alliance_quit_init_data = login;
        }
    }
    /// <summary>
    /// True only when a tip is due and the update that set it was not a login;
    /// HasNewhandAllianceQuitTipsWithClick ignores the login flag.
    /// </summary>
    public static bool HasNewhandAllianceQuitTipsImmediately()
    {
        return !m_is_newhand_alliance_quit_init_data && m_need_pop_newhand_alliance_quit_tips;
    }

    public static bool HasNewhandAllianceQuitTipsWithClick()
    {
        return m_need_pop_newhand_alliance_quit_tips;
    }

    /// <summary>
    /// Clears both quit flags; Init calls it, so a new session starts with no quit tip due.
    /// </summary>
    public static void ResetShowNewhandQuitTipsData()
    {
        m_is_newhand_alliance_quit_init_data = false;
        m_need_pop_newhand_alliance_quit_tips = false;
    }
    /// <summary>
    /// Direct get and set on m_pop_tips_showing with no other effect.
    /// </summary>
    public static bool PopTipsShowing
    {
        get
        {
            return m_pop_tips_showing;
        }
        set
        {
            m_pop_tips_showing = value;
        }
    }
}
