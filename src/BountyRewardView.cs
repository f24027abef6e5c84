/*
 * Renders the reward popup as two tabbed pages, goal and bounty, chosen by the page_state the
 * controller sends. view_init prepares the widget lookups and registers both pages with the tab
 * group, which must happen before view_open selects a tab by name. view_open plays the open tween
 * and fills one page from its brief. The goal page shows star progress and the reward of the
 * finished stage, and the bounty page shows star progress as a slider and an offset progress bar.
 * view_close reverses the tween and cancels any pending Invoke calls.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class BountyRewardView : WindowBaseView
{
    /// <summary>
    /// Names handed to m_ui_container.Prepare in view_init; SetBountyPage looks up
    /// bounty_progress_bar directly by one of them.
    /// </summary>
    static string[] needAddWidgetObj = {"goal_page",
        "bounty_page",
        "bounty_progress_bar",
    };

    UIPlayTween m_play_tween;
    TabGroup m_bounty_reward_tab_group = new TabGroup();
    ObjInstantian m_bounty_stage_instant = new ObjInstantian();
    GoalBrief m_goal_brief = new GoalBrief();
    BountyBrief m_bounty_brief = new BountyBrief();

    public BountyRewardView() {}

    public override void view_init(Hashtable hash_param)
    {
        base.view_init(hash_param);
        m_ui_container.Prepare(needAddWidgetObj);
        // The tween plays forward on open and backward on close.
        m_play_tween = m_trans.GetComponent<UIPlayTween>();
        m_play_tween.tweenTarget = m_trans.gameObject;

        m_bounty_reward_tab_group.AddTab(m_ui_container["goal_page"].transform);
        m_bounty_reward_tab_group.AddTab(m_ui_container["bounty_page"].transform);
    }

    public override IEnumerator view_open(Hashtable hash_param)
    {
        UiUtil.SetClickable(m_trans, true);

		m_ui_container[m_trans].active = true;
        m_play_tween.Play(true);

        int page_state = (int)hash_param["page_state"];
        // Values other than 0 and 1 show the window with neither page filled.
        switch(page_state)
        {
            case 0:
                SetGoalPage(hash_param);
                break;
            case 1:
                SetBountyPage(hash_param);
                break;
        }

        yield break;
    }

    public override IEnumerator view_close(Hashtable hash_param)
    {
        // The collider returned by SetClickable is re-enabled right after, when one exists.
        BoxCollider box_collider = UiUtil.SetClickable(transform, false);
        if (box_collider != null)
        {
            box_collider.enabled = true;
        }

        // Without a tween component the window is hidden directly instead of animated out.
        if (m_play_tween != null)
        {
            m_play_tween.Play(false);
        }
        else
        {
            m_ui_container[m_trans].active = false;
        }

        // Stops any UpdateGoalPage or UpdateBountyPage repeats along with every other Invoke on
        // this component.
        CancelInvoke();
        yield break;
    }

    void SetGoalPage(Hashtable hash_param)
    {
        // Any pending UpdateGoalPage Invoke is cancelled before the page is refilled.
        CancelInvoke("UpdateGoalPage");

        m_bounty_reward_tab_group.SetTab("goal_page");
        m_ui_container["goal_page"]["bg_left"].icon = DataUtil.GetIconName(1001, 33);
        //window title desc
        m_goal_brief = (GoalBrief)hash_param["goal_brief"];
        m_ui_container["goal_page"]["window_title_desc"].text = DocmData.GetLabel(56009);

        //goal info 
        m_ui_container["goal_info_root"]["name_desc"].text = m_goal_brief.m_name;
        m_ui_container["goal_info_root"]["info_desc"].text = m_goal_brief.m_finish_stage_desc;

        int goal_star_list_count = m_goal_brief.m_stage_num_list.Count;
        // An empty m_star_list leaves 0, which falls to the else branch and hides the star block.
        int goal_star_list_last = 0;
        if (m_goal_brief.m_star_list.Count > 0)
        {
            goal_star_list_last = m_goal_brief.m_star_list[m_goal_brief.m_star_list.Count - 1];//max stage num
        }
        if (goal_star_list_last >= 1)
        {
            //goal_ station info
            Transform star_info_root_trans = m_ui_container["goal_page"]["star_info_root"].transform;
            m_ui_container[star_info_root_trans].active = true;

            //hide useless stage_root
            int max_stage_num = goal_star_list_last;
            // Capped at GOAL_MAX_STAR_NUM because the loop below only addresses stage_root keys 1
            // through the cap.
            if (max_stage_num >= BountyModel.GOAL_MAX_STAR_NUM)
            {
                max_stage_num = BountyModel.GOAL_MAX_STAR_NUM;
            }
            // Every stage_root except the one matching the star count is hidden; for example, a
            // last entry of 3 keeps only the root keyed by Util.AddParam(3).
            for (int i = 1; i <= BountyModel.GOAL_MAX_STAR_NUM; i++)
            {
                if (i != max_stage_num)
                {
                    m_ui_container[star_info_root_trans][Util.AddParam(i) + "stage_root"].active = false;
                }
            }
            m_ui_container[star_info_root_trans][Util.AddParam(max_stage_num) + "stage_root"].active = true;
            Transform stage_root_trans = m_ui_container[star_info_root_trans][Util.AddParam(max_stage_num) + "stage_root"].transform;
            // Star items are indexed from 0, and item i is marked finished when i is below
            // m_finish_stage_star. With 3 stars and 2 finished, items 0 and 1 show finished and
            // item 2 unfinished.
            for (int i = 0; i < max_stage_num; i++)
            {
                Transform star_item_trans = m_ui_container[stage_root_trans][Util.AddParam(i) + "star_level_item"].transform;
                bool is_finish = i < m_goal_brief.m_finish_stage_star ? true : false;
                m_ui_container[star_item_trans]["finish_sp"].active = is_finish;
                m_ui_container[star_item_trans]["unfinish_sp"].active = !is_finish;
            }
        }
        else
        {
            m_ui_container["goal_page"]["star_info_root"].active = false;
        }

        //reward info
        if (m_goal_brief.m_reward_list.Count > m_goal_brief.m_finish_stage_idx && m_goal_brief.m_reward_list[m_goal_brief.m_finish_stage_idx].Count > 0)
        {
            m_ui_container["goal_page"]["reward_info_root"].active = true;
            // Only the first reward of the stage is displayed, its name and comma-formatted count
            // joined with & for label 110.
            Reward reward = m_goal_brief.m_reward_list[m_goal_brief.m_finish_stage_idx][0];
            m_ui_container["goal_page"]["reward_info_root"]["name_desc"].text = DocmData.GetEscLabel(110, reward.m_name + "&" + Util.LongValueToCommaString(reward.m_num));

            //icon
            m_ui_container["goal_page"]["reward_info_root"]["icon"].reward = reward;
            RewardUtil.SetReward(m_ui_container["goal_page"]["reward_info_root"]["icon"].transform, reward, false, true, false);
        }
        else
        {
            m_ui_container["goal_page"]["reward_info_root"].active = false;
        }

        // Cast without a key check, so goal pages require is_last in hash_param; it toggles
        // last_status against unlast_status.
        bool is_last = (bool)hash_param["is_last"];
        m_ui_container["goal_page"]["base_info_root"]["last_status"].active = is_last;
        m_ui_container["goal_page"]["base_info_root"]["unlast_status"].active = !is_last;
    }

    private void UpdateGoalPage()
    {
        // Stops its own repeat once the goal page is hidden; while the page is visible it does
        // nothing further.
        if (!m_ui_container["goal_page"].active)
        {
            CancelInvoke("UpdateGoalPage");
            return;
        }
    }

    public void view_close_btn(Hashtable hash_param)
    {
    }

    public void view_check_bounty_btn(Hashtable hash_param)
    {
    }

    public void view_next_bounty_btn(Hashtable hash_param)
    {
        
    }

    void SetBountyPage(Hashtable hash_param)
    {
        CancelInvoke("UpdateBountyPage");

        m_bounty_reward_tab_group.SetTab("bounty_page");
        m_ui_container["bounty_page"]["bg_left"].icon = DataUtil.GetIconName(1001, 33);
        //window title desc
        m_bounty_brief = (BountyBrief)hash_param["bounty_brief"];
        m_ui_container["bounty_page"]["window_title_desc"].text = DocmData.GetLabel(56009);

        //bounty info
        m_ui_container["bounty_info_root"]["goal_name_desc"].text = DocmData.GetEscLabel(56010, m_bounty_brief.m_cur_stage.ToString());//goal

        // A star count of 3 out of 10 sets the slider to 0.3; with m_total_star 0 the float
        // division gives NaN or infinity instead of throwing.
        m_ui_container["bounty_info_root"]["bounty_progress_bar"].sliderValue = (float)m_bounty_brief.m_cur_star / (float)m_bounty_brief.m_total_star;
        if (m_bounty_brief.m_reward_list.Count > 0)
        {
            m_ui_container["bounty_page"]["reward_info_root"].active = true;
            // As on the goal page, only the first reward is shown.
            Reward reward = m_bounty_brief.m_reward_list[0];
            m_ui_container["bounty_page"]["reward_info_root"]["name_desc"].text = DocmData.GetEscLabel(110, reward.m_name + "&" + Util.LongValueToCommaString(reward.m_num));
            //icon
            m_ui_container["bounty_page"]["reward_info_root"]["icon"].reward = reward;
            RewardUtil.SetReward(m_ui_container["bounty_page"]["reward_info_root"]["icon"].transform, reward, false, true, false);
        }
        else
        {
            m_ui_container["bounty_page"]["reward_info_root"].active = false;
        }

        MyOffsetProgress offset_progress = m_ui_container["bounty_progress_bar"].transform.GetComponent<MyOffsetProgress>();
        // The offset bar receives the full star list and the current star count, separately from
        // the slider value above.
        offset_progress.InitProgress(m_bounty_brief.m_star_list, m_bounty_brief.m_cur_star);
    }

    private void UpdateBountyPage()
    {
        // Same self-cancelling check as UpdateGoalPage, for the bounty page.
        if (!m_ui_container["bounty_page"].active)
        {
            CancelInvoke("UpdateBountyPage");
            return;
        }
    }

    public void view_ok_bounty_btn(Hashtable hash_param)
    {
    }
}
