/*
 * Builds and updates a four-tab window for a theme event: event info, competitors, rewards and
 * contribution ranking, all filled from one ThemeEventDetail. view_init sets up the tween and one
 * vertical scroll view per tab, and view_open then broadcasts the event-tab action. Each tab
 * handler stores the incoming detail and records its tab in m_ui_trans, so view_refresh_window can
 * re-run that same handler. Three repeating timers (UpdateThemeDetailPage, UpdateThemeEventPage
 * and UpdateJewelScore) keep countdowns and scores current. Every tab handler cancels all three
 * timers before rebuilding, and each timer also cancels itself once its page is hidden or the
 * event status no longer fits.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AVAThemeEventView : WindowBaseView
{
    /// <summary>
    /// Taken from the window root in view_init; view_close checks it for null to decide between
    /// playing the tween in reverse and hiding the root directly.
    /// </summary>
    UIPlayTween m_play_tween;
    /// <summary>
    /// One scroll view per tab; each tab handler calls UpdateView on its own view after filling the
    /// content.
    /// </summary>
    CameraView m_event_scroll_view = new CameraView();
    CameraView m_competitor_scroll_view = new CameraView();
    CameraView m_reward_scroll_view = new CameraView();
    CameraView m_contribution_scroll_view = new CameraView();
    /// <summary>
    /// Replaced from hash_param["theme_detail"] by view_open, by every tab handler and by
    /// view_refresh_score, and read by the timers; an m_basic.m_id of -1 makes the handlers skip
    /// all content.
    /// </summary>
    ThemeEventDetail m_theme_detail = new ThemeEventDetail();
    /// <summary>
    /// Name of the current tab root. It stays empty until the first tab handler runs, and until
    /// then view_refresh_window matches no case and does nothing.
    /// </summary>
    string m_ui_trans = string.Empty;
    /// <summary>
    /// Set by SetPictureGray and cleared by SetPictureNormalColor, so the ended-status check in
    /// UpdateThemeDetailPage grays the header only once per build.
    /// </summary>
    bool m_theme_btn_gray = false;

    //public
    public override void view_init(Hashtable hash_param)
    {
        // The base call runs first because the lines below use the inherited m_trans and
        // m_ui_container.
        base.view_init(hash_param);
        m_play_tween = m_trans.GetComponent<UIPlayTween>();
        // Pointing the tween at the window's own object makes Play(true) and Play(false) animate
        // this window.
        m_play_tween.tweenTarget = m_trans.gameObject;
        // The same container lookup is made for all four tabs, so each of these named children
        // must exist under the window.
        m_event_scroll_view.Init(m_ui_container["event_scroll_view"].transform, CameraView.ScrollDirection.Vertical);
        m_competitor_scroll_view.Init(m_ui_container["competitor_scroll_view"].transform, CameraView.ScrollDirection.Vertical);
        m_reward_scroll_view.Init(m_ui_container["reward_scroll_view"].transform, CameraView.ScrollDirection.Vertical);
        m_contribution_scroll_view.Init(m_ui_container["contribution_scroll_view"].transform, CameraView.ScrollDirection.Vertical);
    }

    public override IEnumerator view_open(Hashtable hash_param)
    {
        // Clicks are enabled and the root is activated before the forward tween plays, so the
        // window is visible while it animates in.
        UiUtil.SetClickable(m_trans, true);
        m_ui_container[m_trans].active = true;
        m_play_tween.Play(true);
        // Only the detail is stored here; no content is built until the tab action broadcast below
        // reaches a handler.
        m_theme_detail = (ThemeEventDetail)hash_param["theme_detail"];
        m_ui_container["ancient_jewel_root"]["ancient_jewel_bg_icon"].icon = DataUtil.GetIconName(ICON_TYPE.ICON_BG, 48);

        // The event tab is the landing page, and its action is broadcast with a null parameter
        // table.
        MsgManager.Broadcast(MsgHelper.Action("AVAThemeEvent", "action_event_tab_btn"), null);
        // The coroutine finishes on its first step, so all of the opening work happens
        // synchronously.
        yield break;
    }

    public override IEnumerator view_close(Hashtable hash_param)
    {
        // With a tween, only the reverse animation starts here and the root is not deactivated in
        // this method; without one, the root is hidden at once.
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

    //custom
    void SetEventInfoRoot(string ui_trans, Hashtable hash_param)
    {
        // Cancelling before the InvokeRepeating at the end stops repeated calls from stacking
        // several header countdowns.
        CancelInvoke("UpdateThemeDetailPage");
        ThemeEventBrief theme_brief = m_theme_detail.m_basic;

        // Selects which tab button is highlighted; the event and competitor tabs also fill the
        // shared description text. An unrecognised value highlights nothing, but the header below
        // is still filled.
        switch (ui_trans)
        {
            case "event_root":
                m_ui_container["theme_event_tab_group"]["event_tab_btn"].SetButton();
                m_ui_container["event_desc_root"]["event_info_desc"].text = theme_brief.m_content;
                // Runs after the text is set, so the background height is measured from the new
                // description.
                UiUtil.SetBackgroundHeight(m_ui_container[ui_trans]["event_desc_root"]["event_info_desc"].transform, m_ui_container[ui_trans]["event_desc_root"]["cue_sp"].transform, 24, 4);
                break;
            case "competitor_root":
                m_ui_container["event_desc_root"]["event_info_desc"].text = theme_brief.m_content;
                m_ui_container["theme_event_tab_group"]["competitor_tab_btn"].SetButton();
                break;
            case "reward_root":
                m_ui_container["theme_event_tab_group"]["reward_tab_btn"].SetButton();
                break;
            case "contribution_root":
                m_ui_container["theme_event_tab_group"]["contribution_tab_btn"].SetButton();
                break;
        }

        // The header below is common to every tab and is refilled on each call.
        m_ui_container["event_info_root"]["name_lb"].text = theme_brief.m_title;
        m_ui_container["event_info_root"]["name_bg"].icon = DataUtil.GetIconName(ICON_TYPE.ICON_SMALL_TEXTURE, 76);
        m_ui_container["event_info_root"]["theme_event_item_bg_icon"].icon = DataUtil.GetIconName(ICON_TYPE.REPORT_ILLUST, theme_brief.m_ui_name);
        m_ui_container["event_info_root"]["point_root"]["point_desc"].text = Util.LongValueToCommaString(m_theme_detail.m_ava_alliance_score);
        // Each width is recomputed after its text changes, so the background tracks the
        // comma-formatted score.
        UiUtil.SetBackgroundWidth(m_ui_container["event_info_root"]["point_root"]["point_desc"].transform, m_ui_container["event_info_root"]["point_root"]["desc_bg"].transform, 20);
        UiUtil.SetBackgroundWidth(m_ui_container["event_info_root"]["point_root"]["point_lb"].transform, m_ui_container["event_info_root"]["point_root"]["label_bg"].transform, 40);

        // Resets the tint before the status check, so a header grayed for an earlier ended event
        // does not stay gray, and clears m_theme_btn_gray.
        SetPictureNormalColor(m_ui_container["event_info_root"].transform);

        // Status 0 counts down to m_begin_time, status 1 to m_end_time, and any other value is
        // treated as ended. For example, m_begin_time 1000 with game time 400 gives 600 seconds,
        // which SecToDHMS formats after the cast to int.
        long left_time = 0;
        if (theme_brief.m_theme_status == 0)
        {
            m_ui_container["event_info_root"]["time_root"]["preview_status"].SetTab();
            left_time = theme_brief.m_begin_time - TimerManager.GameTime();
            m_ui_container["event_info_root"]["time_root"]["preview_status"]["time_desc"].text = Util.SecToDHMS((int)left_time);
            UiUtil.SetBackgroundWidth(m_ui_container["event_info_root"]["time_root"]["preview_status"]["time_desc"].transform, m_ui_container["event_info_root"]["time_root"]["preview_status"]["time_bg"].transform, 40);
            UiUtil.SetBackgroundWidth(m_ui_container["event_info_root"]["time_root"]["preview_status"]["preview_lb"].transform, m_ui_container["event_info_root"]["time_root"]["preview_status"]["label_bg"].transform, 40);
        }
        else if (theme_brief.m_theme_status == 1)
        {
            m_ui_container["event_info_root"]["time_root"]["ongoing_status"].SetTab();
            left_time = theme_brief.m_end_time - TimerManager.GameTime();
            m_ui_container["event_info_root"]["time_root"]["ongoing_status"]["time_desc"].text = Util.SecToDHMS((int)left_time);
            UiUtil.SetBackgroundWidth(m_ui_container["event_info_root"]["time_root"]["ongoing_status"]["time_desc"].transform, m_ui_container["event_info_root"]["time_root"]["ongoing_status"]["time_bg"].transform, 40);
            UiUtil.SetBackgroundWidth(m_ui_container["event_info_root"]["time_root"]["ongoing_status"]["ongoing_lb"].transform, m_ui_container["event_info_root"]["time_root"]["ongoing_status"]["label_bg"].transform, 40);
        }
        else
        {
            m_ui_container["event_info_root"]["time_root"]["ended_status"].SetTab();
            UiUtil.SetBackgroundWidth(m_ui_container["event_info_root"]["time_root"]["ended_status"]["ended_lb"].transform, m_ui_container["event_info_root"]["time_root"]["ended_status"]["label_bg"].transform, 40);
            // In the ended branch no countdown text is shown; once m_lable_end has passed (a
            // negative difference), the header is grayed right away.
            left_time = theme_brief.m_lable_end - TimerManager.GameTime();
            if (left_time < 0)
            {
                SetPictureGray(m_ui_container["event_info_root"].transform);
            }
        }
        // Restarts the one-second header ticker; its first tick comes one second from now.
        InvokeRepeating("UpdateThemeDetailPage", 1f, 1f);
    }

    void view_event_tab_btn(Hashtable hash_param)
    {
        // All three tickers are stopped first, so no timer from an earlier tab or an earlier build
        // keeps running; the ones this tab needs are restarted below.
        CancelInvoke("UpdateThemeDetailPage");
        CancelInvoke("UpdateThemeEventPage");
        CancelInvoke("UpdateJewelScore");
        // Recording the tab lets view_refresh_window rebuild this same page later.
        m_ui_trans = "event_root";
        m_ui_container["theme_tab_root"][m_ui_trans].SetTab();
        m_ui_container["bottom_bar_status_group"]["no_bottom_bar_status"].SetTab();
        m_theme_detail = (ThemeEventDetail)hash_param["theme_detail"];
        
        // An m_id of -1 means there is no event data; the page then gets only the scroll view
        // update.
        if (m_theme_detail.m_basic.m_id != -1)
        {
            ThemeEventBrief theme_basic = m_theme_detail.m_basic;
            // Only an ongoing event (status 1) refreshes on its own interval in seconds; for
            // example, an interval of 30 fires first after 30 seconds and then every 30 seconds.
            if (theme_basic.m_theme_status == 1)
            {
                float interval = theme_basic.m_auto_refresh_interval * 1.0f;
                InvokeRepeating("UpdateThemeEventPage", interval, interval);
            }

            // Order matters. SetEventInfoRoot restarts the header ticker, then the top rewards are
            // placed under the description, the jewel block under the top rewards, and the guide
            // under the jewel block, with each step positioning against the one before it.
            SetEventInfoRoot(m_ui_trans, hash_param);
            SetEventTopRewards();

            // need_anim defaults to false; the refresh request from UpdateJewelScore sets it to
            // true, which keeps the effect root visible after the rebuild.
            bool need_anim = false;
            if (hash_param.ContainsKey("need_anim"))
            {
                need_anim = (bool)hash_param["need_anim"];
            }
            SetAncientJewelRoot(need_anim);
            SetGuideInfo();
        }

        // re_pos defaults to true. The refresh requests from UpdateThemeEventPage and
        // UpdateJewelScore pass false, and the value goes straight to UpdateView.
        bool re_pos = true;
        if (hash_param.ContainsKey("re_pos"))
        {
            re_pos = (bool)hash_param["re_pos"];
        }
        // Runs even when m_id is -1, so the scroll view is updated for an empty page too.
        m_event_scroll_view.UpdateView(re_pos);
    }

    void view_competitor_tab_btn(Hashtable hash_param)
    {
        CancelInvoke("UpdateThemeDetailPage");
        CancelInvoke("UpdateThemeEventPage");
        CancelInvoke("UpdateJewelScore");
        m_ui_trans = "competitor_root";
        m_ui_container["theme_tab_root"][m_ui_trans].SetTab();
        m_ui_container["bottom_bar_status_group"]["no_bottom_bar_status"].SetTab();
        m_theme_detail = (ThemeEventDetail)hash_param["theme_detail"];

        if (m_theme_detail.m_basic.m_id != -1)
        {   
            SetEventInfoRoot(m_ui_trans, hash_param);
            // The description is sized before SetCompetitorRoot chains desc_root, title_root and
            // the list beneath one another.
            UiUtil.SetBackgroundHeight(m_ui_container["competitor_root"]["desc_root"]["competitor_info_desc"].transform, m_ui_container["competitor_root"]["desc_root"]["desc_bg"].transform, 24, 4);
            SetCompetitorRoot();
        }
        // This tab always passes true, whatever re_pos the caller supplied.
        m_competitor_scroll_view.UpdateView(true);
    }

    void view_reward_tab_btn(Hashtable hash_param)
    {
        CancelInvoke("UpdateThemeDetailPage");
        CancelInvoke("UpdateThemeEventPage");
        CancelInvoke("UpdateJewelScore");
        m_ui_trans = "reward_root";
        m_ui_container["theme_tab_root"][m_ui_trans].SetTab();
        // Each tab selects its own bottom bar variant; the event and competitor tabs use the empty
        // one.
        m_ui_container["bottom_bar_status_group"]["reward_bottom_bar_status"].SetTab();
        m_theme_detail = (ThemeEventDetail)hash_param["theme_detail"];

        if (m_theme_detail.m_basic.m_id != -1)
        {
            SetEventInfoRoot(m_ui_trans, hash_param);
            // Sizing the title first, then anchoring it under the progress root, keeps a title
            // whose height varies below the progress bar; SetRewardList chains the list under it.
            UiUtil.SetBackgroundHeight(m_ui_container["reward_root"]["rewards_info_desc"].transform, m_ui_container["reward_root"]["title_bg"].transform, 24, 4);
            UiUtil.SetWidgetUpDown(m_ui_container["reward_root"]["point_progress_root"].transform, m_ui_container["reward_root"]["title_root"].transform, 0);

            // The progress bar is filled before the reward rows; SetRewardList then positions the
            // list against the title.
            SetPointProgress();
            SetRewardList();
        }
        m_reward_scroll_view.UpdateView(true);
    }
    
    void view_contribution_tab_btn(Hashtable hash_param)
    {
        CancelInvoke("UpdateThemeDetailPage");
        CancelInvoke("UpdateThemeEventPage");
        CancelInvoke("UpdateJewelScore");
        m_ui_trans = "contribution_root";
        m_ui_container["theme_tab_root"][m_ui_trans].SetTab();
        m_ui_container["bottom_bar_status_group"]["contribution_bottom_bar_status"].SetTab();
        m_theme_detail = (ThemeEventDetail)hash_param["theme_detail"];

        if (m_theme_detail.m_basic.m_id != -1)
        {
            SetEventInfoRoot(m_ui_trans, hash_param);
            // Sizing and anchoring follow the reward tab's pattern, but here desc_root sits
            // between the progress root and the rank title.
            UiUtil.SetBackgroundHeight(m_ui_container["contribution_root"]["contribution_info_desc"].transform, m_ui_container["contribution_root"]["desc_bg"].transform, 24, 4);
            UiUtil.SetWidgetUpDown(m_ui_container["contribution_root"]["point_progress_root"].transform, m_ui_container["contribution_root"]["desc_root"].transform, 0);
            UiUtil.SetWidgetUpDown(m_ui_container["contribution_root"]["desc_root"].transform, m_ui_container["contribution_root"]["rank_title_root"].transform, 0);

            // SetContributionRankList finally places the rank list under rank_title_root, which
            // completes the chain started above.
            SetContributionPointProgress();
            SetContributionRankList();
        }
        m_contribution_scroll_view.UpdateView(true);
    }

    public void view_refresh_window(Hashtable hash_param)
    {
        // Re-runs the current tab's handler with the new table. It is reached through the
        // "action_refresh_window" broadcasts from the timers, which in the countdown case carry a
        // null table.
        switch (m_ui_trans)
        {
            case "event_root":
                view_event_tab_btn(hash_param);
                break;
            case "competitor_root":
                view_competitor_tab_btn(hash_param);
                break;
            case "reward_root":
                view_reward_tab_btn(hash_param);
                break;
            case "contribution_root":
                view_contribution_tab_btn(hash_param);
                break;
        }
    }
    
    void view_refresh_score(Hashtable hash_param)
    {
        // Updates only the event tab and only while it is shown; it changes three labels and does
        // not touch the layout or the timers.
        if (m_ui_container["theme_tab_root"]["event_root"].active == true)
        {
            m_theme_detail = (ThemeEventDetail)hash_param["theme_detail"];

            if (m_theme_detail.m_basic.m_id != -1)
            {
                m_ui_container["event_info_root"]["point_root"]["point_desc"].text = Util.LongValueToCommaString(m_theme_detail.m_ava_alliance_score);
                m_ui_container["ancient_jewel_root"]["ancient_jewel_num_lb"].text = Util.LongValueToCommaString(m_theme_detail.m_ava_ancient_jewel_num);
                // Uses the same formatting as SetAncientJewelRoot, so a score refresh looks
                // identical to a full rebuild.
                m_ui_container["ancient_jewel_root"]["points_lb"].text = DocmData.GetEscLabel(60, Util.LongValueToCommaString(m_theme_detail.m_ava_ancient_jewel_score));
            }
        }
    }

    // Event
    void SetEventTopRewards()
    {
        // Places the top rewards block under the event description before the slots are filled.
        UiUtil.SetWidgetUpDown(m_ui_container["event_desc_root"].transform, m_ui_container["top_rewards_root"].transform, 0);
        List<Reward> rewards_list = m_theme_detail.m_top_reward;
        // There are five fixed slots, "[1]top_reward_icon" to "[5]top_reward_icon". With three
        // rewards, slots 1 to 3 are shown and 4 and 5 are hidden; rewards past the fifth are never
        // displayed.
        for (int i = 0; i < 5; i++)
        {
            string item_num_name = string.Format("[{0}]top_reward_icon", i + 1);
            if (i < rewards_list.Count)
            {
                Reward reward = rewards_list[i];
                m_ui_container["event_root"]["top_rewards_root"]["item_root"][item_num_name].gameObject.SetActive(true);
                m_ui_container["event_root"]["top_rewards_root"]["item_root"][item_num_name].icon = DataUtil.GetIconName(reward.m_type, reward.m_icon_name);
                // Type 1 rewards get an extra true argument in SetReward; every other type uses
                // the three-argument call.
                if (reward.m_type == 1)
                {
                    RewardUtil.SetReward(m_ui_container["event_root"]["top_rewards_root"]["item_root"][item_num_name].transform, reward, true, true);
                }
                else
                {
                    RewardUtil.SetReward(m_ui_container["event_root"]["top_rewards_root"]["item_root"][item_num_name].transform, reward, true);
                }
            }
            else
            {
                m_ui_container["event_root"]["top_rewards_root"]["item_root"][item_num_name].gameObject.SetActive(false);
            }   
        }
    }

    void SetAncientJewelRoot(bool need_anim)
    {
        // Cancelled here and restarted at the end, so a rebuild never runs two jewel tickers at
        // once.
        CancelInvoke("UpdateJewelScore");
        m_ui_container["ancient_jewel_root"]["points_bg"].icon = DataUtil.GetIconName(ICON_TYPE.ICON_MISSING, 214);
        m_ui_container["ancient_jewel_root"]["ancient_jewel_num_lb"].text = Util.LongValueToCommaString(m_theme_detail.m_ava_ancient_jewel_num);
        m_ui_container["ancient_jewel_root"]["points_lb"].text = DocmData.GetEscLabel(60, Util.LongValueToCommaString(m_theme_detail.m_ava_ancient_jewel_score));
        
        TweenAlpha ta = m_ui_container["ancient_jewel_root"]["points_lb"].transform.GetComponent<TweenAlpha>();
        // The effect root is hidden unless animation was requested, but a refresh time that has
        // already passed turns it back on below.
        if (!need_anim)
        {
            m_ui_container["ancient_jewel_root"]["anim_root"].active = false;
        }
        
        if (m_theme_detail.m_basic.m_theme_status == 1)
        {
            // The time left is clamped to 0, so the label shows zero instead of a negative
            // duration.
            long refresh_left_time = m_theme_detail.m_ava_jewel_score_refresh_time - TimerManager.GameTime();
            if (refresh_left_time <= 0)
            {
                refresh_left_time = 0;

                // Starts a one-second ping-pong fade, and the coroutine stops it after one second
                // and restores full alpha, giving a single blink.
                SetPointTweenAlpha(ta);
                StartCoroutine(DelayPointAlpha(ta, 1.0f));

                //play animation
                m_ui_container["ancient_jewel_root"]["anim_root"].active = true;
                ResourceManager.LoadAnimation(m_ui_container["ancient_jewel_root"]["anim_root"].transform, "animation/ava_point_eff");
            }
            // The refresh countdown is shown only while the event is ongoing; the else branch
            // hides both it and the effect.
            m_ui_container["ancient_jewel_root"]["refresh_time_lb"].active = true;
            m_ui_container["ancient_jewel_root"]["refresh_time_lb"].text = DocmData.GetEscLabel(65280, Util.SecToDHMS((int)refresh_left_time));
        }
        else
        {
            m_ui_container["ancient_jewel_root"]["refresh_time_lb"].active = false;
            m_ui_container["ancient_jewel_root"]["anim_root"].active = false;
            ta = m_ui_container["ancient_jewel_root"]["points_lb"].transform.GetComponent<TweenAlpha>();
        }

        // Layout runs after the content is filled: the item block goes under the jewel title, and
        // the jewel block under the top rewards.
        UiUtil.SetWidgetUpDown(m_ui_container["ancient_jewel_root"]["title_root"].transform, m_ui_container["ancient_jewel_root"]["item_root"].transform, 0);
        UiUtil.SetWidgetUpDown(m_ui_container["top_rewards_root"].transform, m_ui_container["ancient_jewel_root"].transform, 0);

        // Started for every status, but UpdateJewelScore cancels itself on its first tick unless
        // the event tab is shown and the status is 1.
        InvokeRepeating("UpdateJewelScore", 1.0f, 1.0f);
    }

    void SetPointTweenAlpha(TweenAlpha ta)
    {
        // Fades from fully opaque to fully transparent over one second; PingPong would then fade
        // back if DelayPointAlpha did not stop it.
        ta.from = 1.0f;
        ta.to = 0.0f;
        ta.duration = 1.0f;
        ta.style = UITweener.Style.PingPong;
        // Resetting before enabling restarts the fade from full opacity even if an earlier blink
        // was still running.
        ta.ResetToBeginning();
        ta.enabled = true;
    }

    IEnumerator DelayPointAlpha(TweenAlpha ta, float delay_time)
    {
        // With a one-second delay and a one-second tween, the label fades out once and then snaps
        // back to opaque here.
        yield return new WaitForSeconds(delay_time);
        ta.enabled = false;
        ta.value = 1.0f;
    }

    void SetGuideInfo()
    {
        List<ThemeEventScoreRule> allianceXPRuleRank = m_theme_detail.m_ava_alliance_score_rule;
        // Both rule lists are created with item_height 74 passed to ObjInstantian.Init.
        float item_height = 74;

        ObjInstantian alliance_obj = new ObjInstantian();
        List<Transform> alliance_trans_list = new List<Transform>();
        Transform alliance_parent_trans = m_ui_container["guide_info_root"]["list_alliance_root"].transform;
        alliance_obj.Init(alliance_parent_trans, item_height, 1);
        // The loop indexes alliance_trans_list up to the rule count, so Instantiate must fill it
        // with at least that many transforms.
        alliance_obj.Instantiate(allianceXPRuleRank.Count, ref alliance_trans_list);
        for (int i = 0; i < allianceXPRuleRank.Count; i++)
        {
            ThemeEventScoreRule scoreRule = allianceXPRuleRank[i];
            alliance_trans_list[i].localScale = Vector3.one;
            Transform temp_item_trans = alliance_trans_list[i];
            m_ui_container[temp_item_trans]["name_desc"].text = scoreRule.m_doc;

            // The label choice depends on whether m_points is above 1, so a value of 1, 0 or a
            // negative one takes the second label. "n0" adds group separators without decimals,
            // for example 1500 becomes "1,500" under a culture that uses commas.
            if (scoreRule.m_points > 1)
            {
                m_ui_container[temp_item_trans]["point_desc"].text = DocmData.GetEscLabel(14152, scoreRule.m_points.ToString("n0"));
            }
            else
            {
                m_ui_container[temp_item_trans]["point_desc"].text = DocmData.GetEscLabel(14072, scoreRule.m_points.ToString("n0"));
            }
            // The depth is set from the row index, so each row's line sprite gets its own depth.
            UiUtil.SetShadowItemDepth(m_ui_container[temp_item_trans]["line_sp"].transform, i);
        }
        // The alliance list goes under its title; the personal block is chained after it below.
        UiUtil.SetWidgetUpDown(m_ui_container["guide_info_root"]["title_alliance_root"].transform, m_ui_container["guide_info_root"]["list_alliance_root"].transform, 1);
         
        List<ThemeEventScoreRule> personalXPRuleRank = m_theme_detail.m_ava_personal_score_rule;
        ObjInstantian personal_obj = new ObjInstantian();
        List<Transform> personal_trans_list = new List<Transform>();
        Transform personal_parent_trans = m_ui_container["guide_info_root"]["list_personal_root"].transform;
        personal_obj.Init(personal_parent_trans, item_height, 1);
        personal_obj.Instantiate(personalXPRuleRank.Count, ref personal_trans_list);
        for (int i = 0; i < personalXPRuleRank.Count; i++)
        {
            ThemeEventScoreRule scoreRule = personalXPRuleRank[i];
            personal_trans_list[i].localScale = Vector3.one;
            Transform temp_item_trans = personal_trans_list[i];
            m_ui_container[temp_item_trans]["name_desc"].text = scoreRule.m_doc;
            if (scoreRule.m_points > 1)
            {
                m_ui_container[temp_item_trans]["point_desc"].text = DocmData.GetEscLabel(14152, scoreRule.m_points.ToString("n0"));
            }
            else
            {
                m_ui_container[temp_item_trans]["point_desc"].text = DocmData.GetEscLabel(14072, scoreRule.m_points.ToString("n0"));
            }
            UiUtil.SetShadowItemDepth(m_ui_container[temp_item_trans]["line_sp"].transform, i);
        }
        // Chains alliance list, personal title and personal list, then places the whole guide
        // under the jewel block.
        UiUtil.SetWidgetUpDown(m_ui_container["guide_info_root"]["list_alliance_root"].transform, m_ui_container["guide_info_root"]["title_personal_root"].transform, 1);
        UiUtil.SetWidgetUpDown(m_ui_container["guide_info_root"]["title_personal_root"].transform, m_ui_container["guide_info_root"]["list_personal_root"].transform, 1);
        UiUtil.SetWidgetUpDown(m_ui_container["event_root"]["ancient_jewel_root"].transform, m_ui_container["event_root"]["guide_root"].transform, 0);

    }
    
    void UpdateThemeDetailPage()
    {
        // Stops the ticker once the current tab root is hidden, so a closed or switched page stops
        // updating.
        if (m_ui_container["theme_tab_root"][m_ui_trans].active == false)
        {
            CancelInvoke("UpdateThemeDetailPage");
            return;
        }
        ThemeEventBrief theme_basic = m_theme_detail.m_basic;
        long left_time = 0;
        // Ongoing and preview events update their countdown each second. When it passes zero, for
        // example m_end_time 5000 with game time 5001, the ticker stops and a refresh is requested
        // so the page rebuilds for the next status.
        if (theme_basic.m_theme_status == 1)
        {
            left_time = theme_basic.m_end_time - TimerManager.GameTime();
            if (left_time >= 0)
            {
                m_ui_container["event_info_root"]["time_root"]["ongoing_status"]["time_desc"].text = Util.SecToDHMS((int)left_time);
                UiUtil.SetBackgroundWidth(m_ui_container["event_info_root"]["time_root"]["ongoing_status"]["time_desc"].transform, m_ui_container["event_info_root"]["time_root"]["ongoing_status"]["time_bg"].transform, 40);
            }
            else
            {
                CancelInvoke("UpdateThemeDetailPage");
                MsgManager.Broadcast(MsgHelper.Action("AVAThemeEvent", "action_refresh_window"), null);
            }
        }
        else if (theme_basic.m_theme_status == 0)
        {
            left_time = theme_basic.m_begin_time - TimerManager.GameTime();
            if (left_time >= 0)
            {
                m_ui_container["event_info_root"]["time_root"]["preview_status"]["time_desc"].text = Util.SecToDHMS((int)left_time);
                UiUtil.SetBackgroundWidth(m_ui_container["event_info_root"]["time_root"]["preview_status"]["time_desc"].transform, m_ui_container["event_info_root"]["time_root"]["preview_status"]["time_bg"].transform, 40);
            }
            else
            {
                CancelInvoke("UpdateThemeDetailPage");
                MsgManager.Broadcast(MsgHelper.Action("AVAThemeEvent", "action_refresh_window"), null);
            }
        }
        else if (theme_basic.m_theme_status == 2)
        {
            left_time = theme_basic.m_lable_end - TimerManager.GameTime();
            if (left_time < 0 && m_theme_btn_gray == false)
            {
                SetPictureGray(m_ui_container["event_info_root"].transform);
            }
        }
    }

    void UpdateThemeEventPage()
    {
        // Cancels itself once the event tab is hidden or the event is no longer ongoing, so the
        // periodic score refresh runs only on the visible event page.
        if (m_ui_container["theme_tab_root"]["event_root"].active == false || m_theme_detail.m_basic.m_theme_status != 1)
        {
            CancelInvoke("UpdateThemeEventPage");
            return;
        }
        Hashtable hash = new Hashtable();
        // re_pos is false so the rebuild requested by this periodic refresh does not ask the
        // scroll view to reposition.
        hash.Add("re_pos", false);
        MsgManager.Broadcast(MsgHelper.Action("AVAThemeEvent", "action_refresh_score"), hash);
    }

    void UpdateJewelScore()
    {
        if (m_ui_container["theme_tab_root"]["event_root"].active == false || m_theme_detail.m_basic.m_theme_status != 1)
        {
            CancelInvoke("UpdateJewelScore");
            return;
        }
        // Hidden on every tick, so the effect turned on at a refresh stays visible only until the
        // next one-second tick of the rebuilt page.
        m_ui_container["ancient_jewel_root"]["anim_root"].active = false;

        long refresh_left_time = m_theme_detail.m_ava_jewel_score_refresh_time - TimerManager.GameTime();
        // When the refresh time is reached, the blink and effect play, this ticker stops, and a
        // full window refresh with need_anim true rebuilds the page, which restarts the ticker in
        // SetAncientJewelRoot.
        if (refresh_left_time <= 0)
        {
            refresh_left_time = 0;

            TweenAlpha ta = m_ui_container["ancient_jewel_root"]["points_lb"].transform.GetComponent<TweenAlpha>();
            SetPointTweenAlpha(ta);
            StartCoroutine(DelayPointAlpha(ta, 1.0f));

            //play animation
            m_ui_container["ancient_jewel_root"]["anim_root"].active = true;
            ResourceManager.LoadAnimation(m_ui_container["ancient_jewel_root"]["anim_root"].transform, "animation/ava_point_eff");

            Hashtable hash = new Hashtable();
            hash.Add("re_pos", false);
            hash.Add("need_anim", true);
            CancelInvoke("UpdateJewelScore");
            MsgManager.Broadcast(MsgHelper.Action("AVAThemeEvent",  "action_refresh_window"), hash);
        }

        // Still runs after the broadcast, showing zero when the time has run out.
        m_ui_container["ancient_jewel_root"]["refresh_time_lb"].text = DocmData.GetEscLabel(65280, Util.SecToDHMS((int)refresh_left_time));
    }

    // Competitor
    void SetCompetitorRoot()
    {
        List<AvaAllianceResult> rank_list = m_theme_detail.m_ava_alliance_rank_result;

        ObjInstantian obj = new ObjInstantian();
        List<Transform> item_trans_list = new List<Transform>();
        Transform parent_trans = m_ui_container["competitor_root"]["competitor_list_root"].transform;
        // Rows are created without built-in spacing; the loop stacks each row under the previous
        // one instead.
        obj.Init(parent_trans, 0, 0);
        obj.Instantiate(rank_list.Count, ref item_trans_list);

        for (int i = 0; i < rank_list.Count; i++)
        {
            AvaAllianceResult al_result = rank_list[i];
            item_trans_list[i].localScale = Vector3.one;
            Transform temp_item_trans = item_trans_list[i];
            SetCompetitorItem(temp_item_trans, al_result, i);

            // The first row keeps its own position and every later row is anchored under the row
            // before it.
            if (i > 0)
            {
                Transform prev_item_trans = item_trans_list[i - 1];
                UiUtil.SetWidgetUpDown(prev_item_trans, temp_item_trans, 0);
            }
        }

        // Chains the description, the title and the list after the rows exist, so the list block
        // is placed at its final height.
        UiUtil.SetWidgetUpDown(m_ui_container["competitor_root"]["desc_root"].transform, m_ui_container["competitor_root"]["title_root"].transform, 0);
        UiUtil.SetWidgetUpDown(m_ui_container["competitor_root"]["title_root"].transform, m_ui_container["competitor_root"]["competitor_list_root"].transform, 0);
    }

    void SetCompetitorItem(Transform trans, AvaAllianceResult rank, int index)
    {
        // Util.AddParam encodes m_aid, m_sid and m_pos into the row's object name, ahead of the
        // "competitor_item" suffix.
        trans.name = Util.AddParam(rank.m_aid) + Util.AddParam(rank.m_sid) + Util.AddParam(rank.m_pos) + "competitor_item";
        m_ui_container[trans]["num_lb"].text = rank.m_rank.ToString();
        m_ui_container[trans]["alliance_icon"].icon = rank.m_owner_al_icon_name;
        
        if (ThemeEventModel.IsAvaEventPreview() == true)
        {
            // trans now points to the status child, so every lookup after this line is relative to
            // that child, not to the row.
            trans = m_ui_container[trans]["preview_status"].transform;
            m_ui_container[trans].SetTab();
            m_ui_container[trans]["name_desc"].text = DocmData.GetEscLabel(65259, rank.m_al_nick);
        }
        else
        {
            trans = m_ui_container[trans]["ongoing_status"].transform;
            m_ui_container[trans].SetTab();
            m_ui_container[trans]["name_desc"].text = DocmData.GetEscLabel(65259, rank.m_al_nick);

            
            // The position id is turned into a coordinate, and the label gets "sid&x&y", for
            // example server 3 at (120, 45) gives "3&120&45".
            Coord coord = CityModel.IdToCoord(rank.m_pos);
            m_ui_container[trans]["fortress_location_btn"].text = DocmData.GetEscLabel(86, rank.m_sid + "&" + coord.m_x + "&" + coord.m_y);

            // When the occupant differs from the owning alliance, the occupier line is shown and
            // placed between the name and the location button; otherwise the button sits directly
            // under the name.
            if (rank.m_occupant_aid != rank.m_aid)
            {
                m_ui_container[trans]["occupied_desc"].active = true;
                m_ui_container[trans]["occupied_desc"].text = DocmData.GetEscLabel(65260, rank.m_occupant_uname);
                UiUtil.SetWidgetUpDown(m_ui_container[trans]["name_desc"].transform, m_ui_container[trans]["occupied_desc"].transform, 3);
                UiUtil.SetWidgetUpDown(m_ui_container[trans]["occupied_desc"].transform, m_ui_container[trans]["fortress_location_btn"].transform, 0);
            }
            else
            {
                m_ui_container[trans]["occupied_desc"].active = false;
                UiUtil.SetWidgetUpDown(m_ui_container[trans]["name_desc"].transform, m_ui_container[trans]["fortress_location_btn"].transform, 3);
            }
            

            // A jewel count other than -1 takes precedence over the score. When both are -1, an
            // error is logged and neither status is selected.
            if (rank.m_ancient_jewel_num != -1)
            {
                m_ui_container[trans]["ancient_jewel_status"].SetTab();
                m_ui_container[trans]["ancient_jewel_status"]["jewel_icon"].icon = DataUtil.GetIconName(ICON_TYPE.ICON_MISSING, 213);
                m_ui_container[trans]["ancient_jewel_status"]["jewel_num_lb"].text = Util.LongValueToCommaString(rank.m_ancient_jewel_num);
                UiUtil.SetWidgetLeftRight(m_ui_container[trans]["ancient_jewel_status"]["jewel_icon"].transform, m_ui_container[trans]["ancient_jewel_status"]["jewel_num_lb"].transform, 0);
            }
            else if (rank.m_score != -1)
            {
                m_ui_container[trans]["score_status"].SetTab();
                m_ui_container[trans]["score_status"]["score_lb"].text = DocmData.GetEscLabel(65262, Util.LongValueToCommaString(rank.m_score));
            }
            else
            {
                Debug.LogError("SCORE AND ANCIENT JEWEL NUM NOT VALID!!");
            }
        }        
    }

    // Reward
    void SetPointProgress()
    {
        List<ThemeEventReward> goals_rewards = m_theme_detail.m_alliance_goal_reward;
        List<long> goals_list = new List<long>();
        // Each goal's m_to threshold is collected in list order; for example, thresholds 100, 500
        // and 1000 with a score of 600 go to InitProgress as ([100, 500, 1000], 600).
        for (int i = 0; i < goals_rewards.Count; i++)
        {
            goals_list.Add(goals_rewards[i].m_to);            
        }

        long get_point = m_theme_detail.m_ava_alliance_score;
        Transform trans = m_ui_container["theme_tab_root"]["reward_root"]["point_progress_bar"].transform;
        SetProgressBar(trans, goals_list, get_point); 

        m_ui_container["theme_tab_root"]["reward_root"]["point_progress_root"]["cur_points_desc"].text = Util.LongValueToCommaString(get_point);
    }

    // Contribution
    void SetContributionPointProgress()
    {
        // Same as SetPointProgress, but it uses the personal goals and the personal score on the
        // contribution tab.
        List<ThemeEventReward> goals_rewards = m_theme_detail.m_user_goal_reward;
        List<long> goals_list = new List<long>();
        for (int i = 0; i < goals_rewards.Count; i++)
        {
            goals_list.Add(goals_rewards[i].m_to);
        }

        long get_point = m_theme_detail.m_ava_personal_score;
        Transform trans = m_ui_container["contribution_root"]["point_progress_bar"].transform;
        SetProgressBar(trans, goals_list, get_point);

        m_ui_container["contribution_root"]["point_progress_root"]["cur_points_desc"].text = Util.LongValueToCommaString(get_point);
    }

    void SetProgressBar(Transform trans, List<long> goals_list, long get_point = 0)
    {
        // The transform must carry a MyOffsetProgress component; get_point defaults to 0 when
        // omitted.
        MyOffsetProgress bar = trans.GetComponent<MyOffsetProgress>();
        bar.InitProgress(goals_list, get_point);
    }

    void SetRewardList()
    {
        List<ThemeEventReward> goals_rewards = m_theme_detail.m_alliance_goal_reward;

        ObjInstantian obj = new ObjInstantian();
        List<Transform> item_trans_list = new List<Transform>();
        Transform parent_trans = m_ui_container["reward_root"]["reward_list_root"].transform;
        obj.Init(parent_trans, 0, 0);
        obj.Instantiate(goals_rewards.Count, ref item_trans_list);

        for (int i = 0; i < goals_rewards.Count; i++)
        {
            ThemeEventReward goals_reward = goals_rewards[i];
            item_trans_list[i].localScale = Vector3.one;
            Transform temp_item_trans = item_trans_list[i];
            
            // Goals are numbered from 1 in the title label, so the first goal passes "1".
            m_ui_container[temp_item_trans]["reward_title_desc"].text = DocmData.GetEscLabel(65063, (i+1).ToString());
            SetGoalRewardItem(temp_item_trans, goals_reward, i);
            
            // Inside each row, the reward items go under the description, and the rows are then
            // chained under one another.
            UiUtil.SetWidgetUpDown(m_ui_container[temp_item_trans]["reward_desc_root"].transform, m_ui_container[temp_item_trans]["reward_list_root"].transform, 0);

            if (i > 0)
            {
                Transform prev_item_trans = item_trans_list[i - 1];
                UiUtil.SetWidgetUpDown(prev_item_trans, temp_item_trans, 0);
            }
        }

        // The whole reward list is positioned under the tab title once every row exists.
        UiUtil.SetWidgetUpDown(m_ui_container["reward_root"]["title_root"].transform, m_ui_container["reward_list_root"].transform, 1);
    }

    void SetGoalRewardItem(Transform cur_tran, ThemeEventReward goal_reward, int index)
    {
        List<Reward> reward_list = goal_reward.m_reward_list;

        float item_width = 106;
        ObjInstantian obj = new ObjInstantian();
        List<Transform> item_trans_list = new List<Transform>();
        Transform parent_trans = m_ui_container[cur_tran]["reward_list_root"].transform;
        // Items are laid out with item_width 106; the remaining Init arguments are passed as they
        // stand.
        obj.Init(parent_trans, item_width, 1, 1, false);
        obj.Instantiate(reward_list.Count, ref item_trans_list);

        for (int i = 0; i < reward_list.Count; i++)
        {
            Reward reward = reward_list[i];
            item_trans_list[i].localScale = Vector3.one;
            Transform temp_item_trans = item_trans_list[i];
            
            // The count gets a "*" prefix and grouping, for example 2500 becomes "*2,500".
            m_ui_container[temp_item_trans]["num_desc"].text = "*" + reward.m_num.ToString("n0");


            if (reward.m_type == 1)
            {
                RewardUtil.SetReward(m_ui_container[temp_item_trans]["reward_icon"].transform, reward, true, true);
            }
            else
            {
                RewardUtil.SetReward(m_ui_container[temp_item_trans]["reward_icon"].transform, reward, true);
            }

            // Release builds show only the name; other builds prefix the type and id, as in
            // "(1)(2001)Name".
            if (Const.IS_RELEASE)
            {
                m_ui_container[temp_item_trans]["name_desc"].text = reward.m_name;
            }
            else
            {
                m_ui_container[temp_item_trans]["name_desc"].text = "(" + reward.m_type + ")(" + reward.m_id + ")" + reward.m_name;
            }
            
            UiUtil.SetWidgetLeftRight(m_ui_container[temp_item_trans]["reward_icon"].transform, m_ui_container[temp_item_trans]["name_desc"].transform, 10);

            // Collection state belongs to the goal, so every item in one goal shows the same got
            // or not-got icon.
            if (goal_reward.m_has_get == true)
            {
                m_ui_container[temp_item_trans]["result_icon_root"]["has_get"].active = true;
                m_ui_container[temp_item_trans]["result_icon_root"]["not_get"].active = false;
            }
            else
            {
                m_ui_container[temp_item_trans]["result_icon_root"]["has_get"].active = false;
                m_ui_container[temp_item_trans]["result_icon_root"]["not_get"].active = true;
            }
            UiUtil.SetShadowItemDepth(m_ui_container[temp_item_trans]["goals_rewards_bg"].transform, i);
        }       
    }

    void SetContributionRankList()
    {
        List<UserResult> rank_list = m_theme_detail.m_ava_alliance_contribution;

        // The list root is activated explicitly before the rows are created inside it.
        m_ui_container["contribution_root"]["contribution_list_root"].active = true;
        ObjInstantian obj = new ObjInstantian();
        List<Transform> item_trans_list = new List<Transform>();
        Transform parent_trans = m_ui_container["contribution_root"]["contribution_list_root"].transform;
        obj.Init(parent_trans, 0, 0);
        obj.Instantiate(rank_list.Count, ref item_trans_list);

        for (int i = 0; i < rank_list.Count; i++)
        {
            UserResult contribution = rank_list[i];
            Transform temp_item_trans = item_trans_list[i];
            SetContributionItem(temp_item_trans, contribution, i);

            // Rows are stacked manually, each under the one before it, as in SetCompetitorRoot.
            if (i > 0)
            {
                Transform prev_item_trans = item_trans_list[i - 1];
                UiUtil.SetWidgetUpDown(prev_item_trans, temp_item_trans, 0);
            }
        }

        UiUtil.SetWidgetUpDown(m_ui_container["contribution_root"]["rank_title_root"].transform, m_ui_container["contribution_root"]["contribution_list_root"].transform, 0);
    }

    void SetContributionItem(Transform trans, UserResult contribution, int index)
    {
        // An m_uid of 0 as the only entry shows one not-joined message; an m_uid of 0 as the first
        // of several entries shows another; every other entry is a joined row.
        if (contribution.m_uid == 0 && m_theme_detail.m_ava_alliance_contribution.Count == 1)
        {
            m_ui_container[trans]["not_join_root"].SetTab();
            m_ui_container[trans]["not_join_root"]["not_join_lb"].text = DocmData.GetLabel(65271);
        }
        else if (contribution.m_uid == 0 && index ==0)
        {
            m_ui_container[trans]["not_join_root"].SetTab();
            m_ui_container[trans]["not_join_root"]["not_join_lb"].text = DocmData.GetLabel(65266);
        }
        else
        {
            m_ui_container[trans]["have_join_root"].SetTab();
            m_ui_container[trans]["name_desc"].text = contribution.m_uname;

            // Indexes 1 to 3 show a serial icon (variants 0, 1 and 2) instead of the number; for
            // example, index 2 uses variant 1. Index 0 and indexes from 4 up show m_rank as text.
            if (index > 0 && index < 4)
            {
                m_ui_container[trans]["num_desc"].active = false;
                m_ui_container[trans]["serial_icon"].icon = DataUtil.GetIconName(92, index - 1);
            }
            else
            {
                m_ui_container[trans]["num_desc"].text = contribution.m_rank.ToString();
                m_ui_container[trans]["serial_icon"].active = false;
            }

            // The first row gets the red styles and every other row gets brown.
            if(index == 0)
            {
                UiUtil.SetLabelStyle(m_ui_container[trans]["num_desc"].transform, LabelStyle.Red24B);
                UiUtil.SetLabelStyle(m_ui_container[trans]["name_desc"].transform, LabelStyle.Red24N);
            }
            else
            {
                UiUtil.SetLabelStyle(m_ui_container[trans]["num_desc"].transform, LabelStyle.Brown24B);
                UiUtil.SetLabelStyle(m_ui_container[trans]["name_desc"].transform, LabelStyle.Brown24N);
            }            
        }
    }
    
    void SetPictureGray(Transform trans)
    {
        UITexture img = m_ui_container[trans]["theme_event_item_bg_icon"].gameObject.GetComponent<UITexture>();
        // Both header textures are tinted to 140/255 (about 0.55) on each channel, and the flag
        // lets UpdateThemeDetailPage skip further graying.
        img.color = new Color(140 / 255.0f, 140 / 255.0f, 140 / 255.0f);

        UITexture img2 = m_ui_container[trans]["name_bg"].gameObject.GetComponent<UITexture>();
        img2.color = new Color(140 / 255.0f, 140 / 255.0f, 140 / 255.0f);

        m_theme_btn_gray = true;
    }

    void SetPictureNormalColor(Transform trans)
    {
        UITexture img = m_ui_container[trans]["theme_event_item_bg_icon"].gameObject.GetComponent<UITexture>();
        // Sets both header textures to the color below and clears m_theme_btn_gray, so a later
        // ended-status check may gray them again.
        img.color = new Color(255f, 255f, 255f);

        UITexture img2 = m_ui_container[trans]["name_bg"].gameObject.GetComponent<UITexture>();
        img2.color = new Color(255f, 255f, 255f);

        m_theme_btn_gray = false;
    }
}
