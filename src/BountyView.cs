/*
 * Renders the Bounty window's main page and stage-reward detail page as two tabs. view_open asks
 * the controller for the main page, and the controller answers through view_main_bounty_page or
 * view_bounty_detail_page with the bounty detail and a re_pos flag. Each page stores that detail
 * in m_bounty_detail, fills its widgets and starts a one-second repeating invoke. That invoke
 * re-requests the page once the end time passes and cancels itself when its tab is hidden. The
 * goal list is filled row by row through the SetGoalsListItem callback. The stage reward rows are
 * instantiated per star threshold and stacked vertically.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine;

public class BountyView : WindowBaseView
{
    private UIPlayTween m_play_tween;

    /// <summary>
    /// Tabs are switched by name in SetTab, so only one page is visible at a time.
    /// </summary>
    private TabGroup m_bounty_tab_group = new TabGroup();

    /// <summary>
    /// Rows are built on demand through SetGoalsListItem, which indexes into
    /// m_bounty_detail.m_goals_list.
    /// </summary>
    private InstantianObjList m_goals_list_panel_inst = new InstantianObjList();
    private DynamicScrollObjList m_rewards_list_panel_inst = new DynamicScrollObjList();

    /// <summary>
    /// Creates one row per star stage on the detail page.
    /// </summary>
    private ObjInstantian m_bounty_goal_rewards_instant = new ObjInstantian();

    private CameraView m_bounty_detail_scroll_view = new CameraView();

    /// <summary>
    /// Shared by the page builders, the goal row callback and both repeating timers, so each page
    /// must assign it before anything reads it.
    /// </summary>
    private BountyDetail m_bounty_detail = new BountyDetail();
    /// <summary>
    /// Indexed by SetRewardsListItem. Each entry is a GoalStarBrief or a BountyReward, depending on
    /// which row prefab is being filled.
    /// </summary>
    private List<object> m_bounty_goal_data = new List<object>();

    public BountyView()
    {
    }

    public override void view_init(Hashtable hash_param)
    {
        base.view_init(hash_param);
        // Registers the named widgets before any m_ui_container lookups further down.
        m_ui_container.Prepare(needAddWidgetObj);

        m_play_tween = m_trans.GetComponent<UIPlayTween>();
        // The tween plays on the window's own object, so opening and closing animate the whole
        // window.
        m_play_tween.tweenTarget = m_trans.gameObject;

        m_bounty_tab_group.AddTab(m_ui_container["main_bounty_page"].transform);
        m_bounty_tab_group.AddTab(m_ui_container["bounty_detail_page"].transform);

        m_goals_list_panel_inst.Init(m_ui_container["goals_list_panel"].transform, m_ui_container["goals_list_root"].transform, null, 0, 0, 1, InstantianObjList.ScrollDirection.Vertical);
        // The goal list gets its rows from this callback; SetLayerMaxIdx later sets how many rows
        // there are.
        m_goals_list_panel_inst.SetDynamic(SetGoalsListItem);

        m_bounty_goal_rewards_instant.Init(m_ui_container["bounty_detail_page"]["goal_rewards_list_root"].transform, 168, 0, 1);

        m_bounty_detail_scroll_view.Init(m_ui_container["bounty_detail_scroll_view"].transform, CameraView.ScrollDirection.Vertical);
    }

    public override IEnumerator view_open(Hashtable hash_param)
    {
        UiUtil.SetClickable(m_trans, true);
        m_ui_container[m_trans].active = true;
        m_play_tween.Play(true);

        IconCtrl.LoadIcon(m_ui_container["bounty_info_root"]["star_sp"].transform, DataUtil.GetIconName(ICON_TYPE.ICON_SMALL_TEXTURE, 8), false);

        //--加载数据
        switch (0)
        {
            case 0:
                {
                    MsgManager.Broadcast(MsgHelper.Action("Bounty", "action_main_bounty_page"), hash_param);
                    break;
                }
            case 1:
                {
                    MsgManager.Broadcast(MsgHelper.Action("Bounty", "action_bounty_detail_page"), hash_param);
                    break;
                }
        }

        yield break;
    }

    public override IEnumerator view_close(Hashtable hash_param)
    {
        BoxCollider win_box = UiUtil.SetClickable(transform, false);
        if (win_box != null)
            win_box.enabled = true;

        if (m_play_tween != null)
        {
            m_play_tween.Play(false);
        }
        else
        {
            m_ui_container[m_trans].active = false;
        }


        // Called without arguments, this stops both UpdateMainBountyPage and
        // UpdateBountyDetailPage.
        CancelInvoke();
        yield break;
    }

    public void view_main_bounty_page(Hashtable hash_param)
    {
        SetMainBountyPage(hash_param);
    }
    private void SetMainBountyPage(Hashtable hash_param)
    {
        // Cancelling first stops a second InvokeRepeating from stacking another timer when the
        // page is rebuilt, for example by a refresh.
        CancelInvoke("UpdateMainBountyPage");

        m_bounty_tab_group.SetTab("main_bounty_page");

        m_ui_container["main_bounty_page"]["window_top_root"]["title_desc"].text = DocmData.GetLabel(56000);//--主线任务
        m_ui_container["main_bounty_page"]["bounty_main_bg_icon"].icon = DataUtil.GetIconName(ICON_TYPE.ICON_BG, 13);//--背景图标

        // The detail has to be stored before SetLayerMaxIdx, because the row callback reads
        // m_bounty_detail.m_goals_list.
        m_bounty_detail = (BountyDetail)hash_param["bounty_detail"];

        SetBountyInfoRoot(hash_param);

        // This cast assumes the caller supplied re_pos; the controller's page action always adds
        // it. The detail page instead falls back to true.
        bool re_pos = (bool)hash_param["re_pos"];
        m_goals_list_panel_inst.SetLayerMaxIdx(m_bounty_detail.m_goals_list.Count, re_pos);

        // The first tick comes after one second, then one every second.
        InvokeRepeating("UpdateMainBountyPage", 1, 1);
    }
    private void UpdateMainBountyPage()
    {
        // Switching to the detail tab hides this page, and the timer stops on its next tick.
        if (!m_ui_container["main_bounty_page"].active)
        {
            CancelInvoke("UpdateMainBountyPage");
            return;
        }

        if (m_bounty_detail.m_end_time <= 0)
        {
            Debug.LogError("the bounty end time <= 0");
            CancelInvoke("UpdateMainBountyPage");
            return;
        }
        // For example, with an end of 1000 and a game time of 940, the countdown shows 60 seconds
        // formatted by SecToDHMS.
        long remain_time = m_bounty_detail.m_end_time - TimerManager.GameTime();
        if (remain_time <= 0)
        {
            CancelInvoke("UpdateMainBountyPage");

            // Once the bounty expires, the controller rebuilds the page, or closes the window if
            // BountyModel no longer has a bounty.
            MsgManager.Broadcast(MsgHelper.Action("Bounty", "action_main_bounty_page"), new Hashtable());
            return;
        }
        m_ui_container["bounty_info_root"]["bounty_end_time_desc"].text = DocmData.GetEscLabel(56002, Util.SecToDHMS(remain_time));//--领奖倒计时{0}
    }

    public void view_main_bounty_page_back_btn(Hashtable hash_param)
    {

    }

    private void SetBountyInfoRoot(Hashtable hash_param)
    {
        // Negative remaining time is clamped to 0, so an expired bounty shows a zeroed countdown.
        long remain_time = m_bounty_detail.m_end_time - TimerManager.GameTime();
        if (remain_time < 0)
        {
            remain_time = 0;
        }
        m_ui_container["bounty_info_root"]["bounty_end_time_desc"].text = DocmData.GetEscLabel(56002, Util.SecToDHMS(remain_time));//--领奖倒计时{0}

        if (!m_bounty_detail.m_finish && m_bounty_detail.m_reward_list.Count > m_bounty_detail.m_cur_stage && m_bounty_detail.m_reward_list[m_bounty_detail.m_cur_stage].Count > 0)
        {
            Reward reward = m_bounty_detail.m_reward_list[m_bounty_detail.m_cur_stage][0];
        }

        // Progress is shown only while a threshold exists for the current stage. For example, with
        // cur_stage 2 and two thresholds the label is hidden.
        if (m_bounty_detail.m_star_list.Count > m_bounty_detail.m_cur_stage)
        {
            m_ui_container["bounty_info_root"]["progress_desc"].text = DocmData.GetEscLabel(8, m_bounty_detail.m_cur_star + "&" + m_bounty_detail.m_star_list[m_bounty_detail.m_cur_stage]);//--{0}/{1}
        }
        else
        {
            m_ui_container["bounty_info_root"]["progress_desc"].active = false;
        }

    }

    public void view_help_info_btn(Hashtable hash_param)
    {

    }

    private void SetGoalsListItem(Transform trans, int index)
    {
        // index lies within 0 to Count-1, because SetLayerMaxIdx was given m_goals_list.Count.
        GoalBrief goal_brief = m_bounty_detail.m_goals_list[index];
        m_ui_container[trans]["name_desc"].text = goal_brief.m_name;
        m_ui_container[trans]["info_desc"].text = goal_brief.m_desc;

        //--未完成
        if (!goal_brief.m_finish && goal_brief.m_reward_list.Count > goal_brief.m_cur_stage_idx && goal_brief.m_reward_list[goal_brief.m_cur_stage_idx].Count > 0)
        {
            // This branch runs only for an unfinished goal that has a non-empty reward list for
            // its current stage. Every other goal shows the finished state.
            m_ui_container[trans]["finish_status"].active = false;
            m_ui_container[trans]["unfinish_status"].active = true;

            //--暂时只有一个
            Reward reward = goal_brief.m_reward_list[goal_brief.m_cur_stage_idx][0];
            m_ui_container[trans]["unfinish_status"]["reward_info"]["desc"].text = DocmData.GetEscLabel(107, Util.LongValueToCommaString(reward.m_num));//--{0}-{1}
            // Rewards of type 1 are drawn through RewardUtil.SetReward; other types use the
            // reward's own icon name.
            if (reward.m_type == 1)
            {
                RewardUtil.SetReward(m_ui_container[trans]["unfinish_status"]["reward_info"]["icon"].transform, reward, true, true, false);
            }
            else
            {
                m_ui_container[trans]["unfinish_status"]["reward_info"]["icon"].icon = reward.m_icon_name;
            }
            m_ui_container[trans]["unfinish_status"]["reward_info"]["icon"].clickable = false;

            // The bar uses the stage ratio; for example, 30 of 120 gives 0.25.
            m_ui_container[trans]["unfinish_status"]["progress_bar"].sliderValue = (float)goal_brief.m_cur_progress / goal_brief.m_cur_total_progress;
            m_ui_container[trans]["unfinish_status"]["progress_bar"]["desc"].text = DocmData.GetEscLabel(8, Util.LongValueToCommaString(goal_brief.m_cur_progress) + "&" + Util.LongValueToCommaString(goal_brief.m_cur_total_progress));//--{0}/{1}
        }
        //--完成了
        else
        {
            m_ui_container[trans]["unfinish_status"].active = false;
            m_ui_container[trans]["finish_status"].active = true;
        }

        int star_list_count = goal_brief.m_stage_num_list.Count;
        int cur_star_level = 0;
        if (goal_brief.m_star_list.Count > 0)
        {
            // The last entry of m_star_list is taken as the goal's star level.
            cur_star_level = goal_brief.m_star_list[goal_brief.m_star_list.Count - 1];
        }
        if (cur_star_level >= 1)//--最大。显示。只有星星都有的数字才显示，有时候不同的星星体系数量不同，一个没有，就会出现问题
        {
            m_ui_container[trans]["star_info_root"].active = true;
            Transform star_level_item = m_ui_container[trans]["star_info_root"].transform;
            int star_level = cur_star_level;
            // A level above GOAL_MAX_STAR_NUM is clamped to it, so one of the existing stage roots
            // is always chosen.
            if (star_level >= BountyModel.GOAL_MAX_STAR_NUM)
            {
                star_level = BountyModel.GOAL_MAX_STAR_NUM;
            }

            // Stage roots 1 to GOAL_MAX_STAR_NUM, except the chosen one, are hidden, so only one
            // star layout shows.
            for (int idx = 1; idx <= BountyModel.GOAL_MAX_STAR_NUM; ++idx)
            {
                if (idx != star_level)
                {
                    m_ui_container[star_level_item][Util.AddParam(idx) + "stage_root"].active = false;//--disable掉
                }
            }
            Transform star_stage_root = m_ui_container[star_level_item][Util.AddParam(star_level) + "stage_root"].transform;
            m_ui_container[star_stage_root].active = true;
            // Lights the first m_cur_star stars. For example, star level 3 with m_cur_star 2
            // lights items 0 and 1 and leaves item 2 dark.
            for (int i = 0; i < star_level; ++i)
            {
                Transform item_trans = m_ui_container[star_stage_root][Util.AddParam(i) + "star_level_item"].transform;
                bool is_light = i < goal_brief.m_cur_star ? true : false;
                m_ui_container[item_trans]["finish_sp"].active = is_light;
                m_ui_container[item_trans]["unfinish_sp"].active = !is_light;
            }
        }
        else
        {
            m_ui_container[trans]["star_info_root"].active = false;
        }
    }

    public void view_bounty_detail_page(Hashtable hash_param)
    {
        SetBountyDetailPage(hash_param);
    }
    private void SetBountyDetailPage(Hashtable hash_param)
    {
        CancelInvoke("UpdateBountyDetailPage");

        m_bounty_tab_group.SetTab("bounty_detail_page");
        m_ui_container["bounty_detail_page"]["bounty_main_bg_icon"].icon = DataUtil.GetIconName(ICON_TYPE.ICON_BG, 13); //--背景图标
        m_ui_container["bounty_detail_page"]["window_top_root"]["title_desc"].text = DocmData.GetLabel(56005);//--阶段奖励

        m_bounty_detail = (BountyDetail)hash_param["bounty_detail"];

        // The current count and the total go into two labels, which read together as
        // current/total.
        m_ui_container["bounty_top_info"]["all_bounty_star_num_desc"].text = m_bounty_detail.m_cur_star + "/";
        m_ui_container["bounty_top_info"]["bounty_star_num_desc"].text = m_bounty_detail.m_total_star.ToString();

        // For example, 12 stars of 30 fills the bar to 0.4.
        m_ui_container["bounty_detail_progress_root"]["bounty_detail_progress_bar"].sliderValue = (float)m_bounty_detail.m_cur_star / m_bounty_detail.m_total_star;
        UiUtil.SetBackgroundHeight(m_ui_container["bounty_detail_info_root"]["goals_desc_lb"].transform, m_ui_container["bounty_detail_info_root"]["goals_desc"]["bg"].transform, 24, 4, true);

        if (m_bounty_detail.m_star_list.Count > 0)
        {
            m_ui_container["bounty_detail_progress_root"].active = true;
            // MyOffsetProgress receives the thresholds themselves as well as the current star
            // count.
            MyOffsetProgress offset_progress = m_ui_container["bounty_detail_progress_bar"].transform.GetComponent<MyOffsetProgress>();
            offset_progress.InitProgress(m_bounty_detail.m_star_list, m_bounty_detail.m_cur_star);
        }
        else
        {
            m_ui_container["bounty_detail_progress_root"].active = false;
        }


        //--可领取奖励Info
        List<Transform> trans = new List<Transform>();
        // One row per star threshold. m_status_list and m_reward_list are read with the same index
        // i, so they need at least as many entries as m_star_list.
        m_bounty_goal_rewards_instant.Instantiate(m_bounty_detail.m_star_list.Count, ref trans);
        for (int i = 0; i < trans.Count; ++i)
        {
            Transform item_trans = trans[i];

            m_ui_container[item_trans]["goal_name_desc"].text = DocmData.GetEscLabel(56007, (i + 1).ToString());//--第一个阶段
            m_ui_container[item_trans]["goal_num_desc"].text = DocmData.GetEscLabel(57030, m_bounty_detail.m_star_list[i].ToString());

            // Status 1 marks the stage as finished.
            bool is_finish = m_bounty_detail.m_status_list[i] == 1 ? true : false;
            SetBountyDetailRewardList(m_ui_container[item_trans]["reward_info_root"].transform, m_bounty_detail.m_reward_list[i], is_finish, i);

            Bounds item_bounds = NGUIMath.CalculateRelativeWidgetBounds(item_trans);
            // Each later row is laid out against the row before it with a gap of 10.
            if (i > 0)
            {
                UiUtil.SetWidgetUpDown(trans[i - 1], trans[i], 10f, true);
            }
            else
            {
                Vector3 first_pos = m_ui_container[item_trans].transform.localPosition;
                // The first row's centre is moved down by half its height; for example, a height
                // of 200 gives y = -100.
                m_ui_container[item_trans].transform.localPosition = new Vector3(first_pos.x, -item_bounds.size.y / 2, first_pos.z);
            }

            UiUtil.SetShadowItemDepth(m_ui_container[item_trans]["bg"].transform, i);
        }

        // The top_left_pos anchor goes under the progress area when thresholds exist, otherwise
        // under the top info block. The scroll view's top-left then snaps to that anchor.
        if (m_bounty_detail.m_star_list.Count > 0)
        {
            UiUtil.SetWidgetUpDown(m_ui_container["bounty_detail_progress_root"].transform, m_ui_container["top_left_pos"].transform, -8f, true);
            m_ui_container["bounty_detail_scroll_view"]["top_left"].transform.position = m_ui_container["top_left_pos"].transform.position;
        }
        else
        {
            UiUtil.SetWidgetUpDown(m_ui_container["bounty_top_info"].transform, m_ui_container["top_left_pos"].transform, -8f, true);
            m_ui_container["bounty_detail_scroll_view"]["top_left"].transform.position = m_ui_container["top_left_pos"].transform.position;
        }
        UiUtil.SetWidgetUpDown(m_ui_container["bounty_detail_info_root"]["goals_desc"].transform, m_ui_container["bounty_detail_info_root"]["goals_info_root"].transform, 10f, true);

        UiUtil.SetWidgetUpDown(m_ui_container["bounty_detail_info_root"].transform, m_ui_container["goal_rewards_list_root"].transform, 10f, true);

        // Unlike the main page, a missing re_pos defaults to true here.
        bool re_pos = hash_param.ContainsKey("re_pos") ? (bool)hash_param["re_pos"] : true;
        m_bounty_detail_scroll_view.UpdateView(re_pos, false, true);

        InvokeRepeating("UpdateBountyDetailPage", 1, 1);
    }

    private void SetBountyDetailRewardList(Transform reward_root, List<Reward> reward_list, bool is_finish, int index)
    {
        // A new instantiator is created for each stage row on every rebuild.
        ObjInstantian reward_instant = new ObjInstantian();
        reward_instant.Init(reward_root, 102, 0, 1);

        List<Transform> trans = new List<Transform>();
        reward_instant.Instantiate(reward_list.Count, ref trans);

        for (int i = 0; i < reward_list.Count; ++i)
        {
            Transform item_trans = trans[i];
            Reward reward = reward_list[i];
            if (reward.m_type == 1)//--资源
            {
                m_ui_container[item_trans]["icon"].icon = DataUtil.GetIconName(ICON_TYPE.REWARD_BIG, reward.m_type);
            }
            else
            {
                m_ui_container[item_trans]["icon"].icon = reward.m_big_icon_name;
            }
            m_ui_container[item_trans]["name_desc"].text = DocmData.GetEscLabel(107, Util.LongValueToCommaString(reward.m_num));
            m_ui_container[item_trans]["finish_status"].active = is_finish;
            m_ui_container[item_trans]["unfinish_status"].active = !is_finish;
            {
                // The bar takes the raw ratio, but the text caps the count at the threshold. For
                // example, 25 stars against 20 gives a value of 1.25 and the text "20/20".
                m_ui_container[item_trans]["progress_bar"].sliderValue = (float)m_bounty_detail.m_cur_star / m_bounty_detail.m_star_list[index];
                long cur_star = m_bounty_detail.m_cur_star > m_bounty_detail.m_star_list[index] ? m_bounty_detail.m_star_list[index] : m_bounty_detail.m_cur_star;
                m_ui_container[item_trans]["progress_bar"]["desc"].text = cur_star + "/" + m_bounty_detail.m_star_list[index];//--完成进度
            }
        }
    }

    /// <summary>
    /// Unlike the main page timer, this tick writes no text; it only watches for expiry and for the
    /// tab being hidden.
    /// </summary>
    private void UpdateBountyDetailPage()
    {
        if (!m_ui_container["bounty_detail_page"].active)
        {
            CancelInvoke("UpdateBountyDetailPage");
            return;
        }

        if (m_bounty_detail.m_end_time <= 0)
        {
            CancelInvoke("UpdateBountyDetailPage");
            Debug.LogError("the bounty end time <= 0");
            return;
        }

        long remain_time = m_bounty_detail.m_end_time - TimerManager.GameTime();
        if (remain_time <= 0)
        {
            CancelInvoke("UpdateBountyDetailPage");

            // On expiry the detail page is requested again, and the controller re-checks whether a
            // bounty still exists.
            MsgManager.Broadcast(MsgHelper.Action("Bounty", "action_bounty_detail_page"), new Hashtable());
            return;
        }
    }

    public void view_bounty_detail_page_back_btn(Hashtable hash_param)
    {

    }

    private void SetRewardsTitleItem(Transform trans, int index)
    {
        m_ui_container[trans]["name_desc"].text = "name_desc";
    }

    private void SetRewardsListItem(Transform trans, int index)
    {
        // The row kind is chosen by the prefab's object name, and the m_bounty_goal_data entry at
        // the same index is cast to match.
        if (trans.name == "rewards_title_item")
        {
            GoalStarBrief goal_star = (GoalStarBrief)m_bounty_goal_data[index];
            m_ui_container[trans]["name_desc"].text = DocmData.GetEscLabel(56007, goal_star.m_id + "&" + Util.LongValueToCommaString(goal_star.m_num));

            UiUtil.SetWidgetLeftRight(m_ui_container[trans]["name_desc"].transform, m_ui_container[trans]["star_sp"].transform, 10f, true);
        }
        else if (trans.name == "rewards_list_item")
        {
            BountyReward bounty_reward = (BountyReward)m_bounty_goal_data[index];
            m_ui_container[trans]["icon"].icon = bounty_reward.m_reward.m_big_icon_name;
            m_ui_container[trans]["name_desc"].text = DocmData.GetEscLabel(110, bounty_reward.m_reward.m_name + "&" + Util.LongValueToCommaString(bounty_reward.m_reward.m_num));

            bool is_finish = bounty_reward.m_status == 1 ? true : false;
            m_ui_container[trans]["finish_status"].active = is_finish;
            m_ui_container[trans]["unfinish_status"].active = !is_finish;
        }
    }

    #region win tool and data
    /// <summary>
    /// Widget names passed to Prepare in view_init.
    /// </summary>
    private static string[] needAddWidgetObj = {"main_bounty_page", "bounty_detail_page"
                                                    ,"bounty_progress_bar", "bounty_detail_progress_bar"//--进度条
                                                    ,"bounty_info_root", "bounty_detail_info_root"//--底部区域
                                                    ,"goal_rewards_list_root"
                                                    ,"top_left_pos"
                                               };
    #endregion
}
