/*
 * Shows one alliance theme event, or its KVK form, in a window with seven pages chosen by
 * m_page_state. view_open reads the event detail, page index and KVK flag from its Hashtable and
 * broadcasts the AllianceThemeEvent action named for that page. Each view_*_tab_btn handler stores
 * its page index, takes a fresh ThemeEventDetail, fills the shared header through SetEventInfoRoot
 * and then its own lists, and ends by updating its scroll view. One-second InvokeRepeating timers
 * run the countdowns and broadcast action_refresh_window once a deadline passes;
 * view_refresh_window re-runs the handler for the stored page.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AllianceThemeEventView : WindowBaseView
{
    /// <summary>
    /// Tween on the window root. view_init points it at the root object, view_open plays it forward
    /// and view_close plays it backward.
    /// </summary>
    private UIPlayTween m_play_tween;
    /// <summary>
    /// Each page owns a vertical CameraView. view_init binds each one to its container widget, and
    /// each tab handler ends with UpdateView on its own view.
    /// </summary>
    private CameraView m_event_scroll_view = new CameraView();
    private CameraView m_goals_scroll_view = new CameraView();
    private CameraView m_rank_scroll_view = new CameraView();
    private CameraView m_contribution_scroll_view = new CameraView();
    /// <summary>
    /// Set by SetPictureGray and cleared by SetPictureNormalColor. UpdateThemeDetailPage reads it
    /// so an ended event's header is grayed once rather than every second.
    /// </summary>
    private bool m_theme_btn_gray;
    private CameraView m_kvk_event_scroll_view = new CameraView();
    private CameraView m_kvk_rank_scroll_view = new CameraView();
    private CameraView m_kvk_contribution_scroll_view = new CameraView();
    /// <summary>
    /// Replaced from hash_param["theme_detail"] by view_open and by every tab handler. The timers
    /// and Update read whatever instance was stored last. The initial empty instance keeps the
    /// field non-null before the window opens.
    /// </summary>
    private ThemeEventDetail m_theme_detail = new ThemeEventDetail();
    /// <summary>
    /// Set only in view_open. SetEventInfoRoot uses it to pick the score source, the score label
    /// and the header icons.
    /// </summary>
    private bool m_is_kvk_evnet;
    /// <summary>
    /// Page index: 0 event, 1 goals, 2 rank, 3 contribution, 4 KVK event, 5 KVK kingdom ranking, 6
    /// KVK contribution. Each handler writes its own value. SetEventInfoRoot and
    /// view_refresh_window switch on it, and any other value makes both of them do nothing.
    /// </summary>
    private int m_page_state;
    /// <summary>
    /// Points added to m_cur_goal_points on each frame of the goal bar animation. It is recomputed
    /// from the current goal's m_to whenever a goal becomes current.
    /// </summary>
    private int point_setp = 1;
    /// <summary>
    /// Index into m_alliance_goal_reward for the goal the progress bar shows. SetGoalProgressBar
    /// moves it to the next goal while animating.
    /// </summary>
    private int m_cur_goal_index;
    /// <summary>
    /// Score currently drawn during the goal animation. It starts at the remembered score and is
    /// reset to 0 each time the bar moves to the next goal.
    /// </summary>
    private long m_cur_goal_points;
    /// <summary>
    /// Gates Update. It is set only when SetPointProgress finds that the remembered score is in an
    /// earlier goal than the current score.
    /// </summary>
    private bool m_need_play_anim;

    /// <summary>
    /// Widget names handed to m_ui_container.Prepare in view_init, before any widget lookup.
    /// </summary>
    private static string[] needAddWidgetObj = new string[]
    {
        "theme_detail_page",
        "theme_event_tab_group",
        "point_progress_bar",
        "bottom_bar_status_group"
    };

    /// <summary>
    /// Runs the base setup first, then prepares the widgets, aims the tween at the window root and
    /// binds all seven scroll views vertically to their named containers.
    /// </summary>
    public override void view_init(Hashtable hash_param)
    {
        base.view_init(hash_param);
        m_ui_container.Prepare(needAddWidgetObj);
        m_play_tween = m_trans.GetComponent<UIPlayTween>();
        m_play_tween.tweenTarget = m_trans.gameObject;
        m_event_scroll_view.Init(m_ui_container["event_scroll_view"].transform, CameraView.ScrollDirection.Vertical);
        m_goals_scroll_view.Init(m_ui_container["goals_scroll_view"].transform, CameraView.ScrollDirection.Vertical);
        m_rank_scroll_view.Init(m_ui_container["rank_scroll_view"].transform, CameraView.ScrollDirection.Vertical);
        m_contribution_scroll_view.Init(m_ui_container["contribution_scroll_view"].transform, CameraView.ScrollDirection.Vertical);
        m_kvk_event_scroll_view.Init(m_ui_container["kvk_event_scroll_view"].transform, CameraView.ScrollDirection.Vertical);
        m_kvk_rank_scroll_view.Init(m_ui_container["kvk_rank_scroll_view"].transform, CameraView.ScrollDirection.Vertical);
        m_kvk_contribution_scroll_view.Init(m_ui_container["kvk_contribution_scroll_view"].transform, CameraView.ScrollDirection.Vertical);
    }

    /// <summary>
    /// Expects three keys in hash_param: "theme_detail" (ThemeEventDetail), "theme_detail_page"
    /// (int) and "is_kvk_event" (bool). A missing int or bool key makes its unboxing cast throw.
    /// The window is made clickable and visible, and its tween starts, before the keys are read.
    /// </summary>
    public override IEnumerator view_open(Hashtable hash_param)
    {
        UiUtil.SetClickable(m_trans, true);
        m_ui_container[m_trans].active = true;
        m_play_tween.Play(true);
        m_theme_detail = (ThemeEventDetail)hash_param["theme_detail"];
        m_page_state = (int)hash_param["theme_detail_page"];
        m_is_kvk_evnet = (bool)hash_param["is_kvk_event"];
        // The KVK flag picks which button tab group is shown and which title label heads the
        // window.
        if (m_is_kvk_evnet)
        {
            m_ui_container["button_tab_group_status"]["kvk_theme_event_tab_group"].SetTab();
            m_ui_container["window_top_root"]["window_title_lb"].text = DocmData.GetLabel(65139);
        }
        else
        {
            m_ui_container["button_tab_group_status"]["theme_event_tab_group"].SetTab();
            m_ui_container["window_top_root"]["window_title_lb"].text = DocmData.GetLabel(65098);
        }
        // Only the detail is forwarded. Neither "repos" nor "re_pos" is present, so a handler
        // reached this way repositions its scroll view.
        Hashtable refresh_param = new Hashtable();
        refresh_param.Add("theme_detail", m_theme_detail);
        // Same page mapping as m_page_state. An index outside 0 to 6 broadcasts nothing, so no
        // page is filled.
        switch (m_page_state)
        {
        case 0:
            MsgManager.Broadcast(MsgHelper.Action("AllianceThemeEvent", "action_event_tab_btn"), refresh_param);
            break;
        case 1:
            MsgManager.Broadcast(MsgHelper.Action("AllianceThemeEvent", "action_goal_tab_btn"), refresh_param);
            break;
        case 2:
            MsgManager.Broadcast(MsgHelper.Action("AllianceThemeEvent", "action_rank_tab_btn"), refresh_param);
            break;
        case 3:
            MsgManager.Broadcast(MsgHelper.Action("AllianceThemeEvent", "action_contribution_tab_btn"), refresh_param);
            break;
        case 4:
            MsgManager.Broadcast(MsgHelper.Action("AllianceThemeEvent", "action_kvk_event_tab_btn"), refresh_param);
            break;
        case 5:
            MsgManager.Broadcast(MsgHelper.Action("AllianceThemeEvent", "action_kvk_kingdom_tab_btn"), refresh_param);
            break;
        case 6:
            MsgManager.Broadcast(MsgHelper.Action("AllianceThemeEvent", "action_kvk_contribution_tab_btn"), refresh_param);
            break;
        default:
            break;
        }
        // The coroutine finishes at once; the base view API only requires the IEnumerator form.
        yield break;
    }

    /// <summary>
    /// With a tween the close plays it backward; without one the root is hidden directly. The
    /// parameterless CancelInvoke stops every Invoke this behaviour scheduled, so the detail, rank,
    /// event-page and KVK relation countdowns all end.
    /// </summary>
    public override IEnumerator view_close(Hashtable hash_param)
    {
        BoxCollider box = UiUtil.SetClickable(this.transform, false);
        if (box != null)
            box.enabled = true;
        if (m_play_tween != null)
            m_play_tween.Play(false);
        else
            m_ui_container[m_trans].active = false;
        this.CancelInvoke();
        yield break;
    }

    /// <summary>
    /// Fills the header every page shares: tab button, title, illustration, score, corner icons,
    /// kingdom badge and status countdown. It cancels the detail and rank timers first because it
    /// restarts the detail timer at the end, and a second InvokeRepeating would otherwise add
    /// another ticking copy.
    /// </summary>
    private void SetEventInfoRoot(Hashtable hash_param)
    {
        this.CancelInvoke("UpdateThemeDetailPage");
        this.CancelInvoke("UpdateThemeRankPage");
        m_theme_detail = (ThemeEventDetail)hash_param["theme_detail"];
        // The brief holds the fields used below: title, illustration name, kingdom flag, status
        // and the begin, end and label-end times.
        ThemeEventBrief brief = m_theme_detail.m_basic;
        #region 设置标签状态
        // Highlights the button for the current page. Pages 0 to 3 use theme_event_tab_group and
        // pages 4 to 6 use kvk_theme_event_tab_group.
        switch (m_page_state)
        {
        case 0:
            m_ui_container["theme_event_tab_group"]["event_tab_btn"].SetButton();
            break;
        case 1:
            m_ui_container["theme_event_tab_group"]["goal_tab_btn"].SetButton();
            break;
        case 2:
            m_ui_container["theme_event_tab_group"]["rank_tab_btn"].SetButton();
            break;
        case 3:
            m_ui_container["theme_event_tab_group"]["contribution_tab_btn"].SetButton();
            break;
        case 4:
            m_ui_container["kvk_theme_event_tab_group"]["kvk_event_tab_btn"].SetButton();
            break;
        case 5:
            m_ui_container["kvk_theme_event_tab_group"]["kvk_kingdom_tab_btn"].SetButton();
            break;
        case 6:
            m_ui_container["kvk_theme_event_tab_group"]["kvk_contribution_tab_btn"].SetButton();
            break;
        default:
            break;
        }
        #endregion
        m_ui_container["event_info_root"]["name_desc"].text = brief.m_title;
        m_ui_container["event_info_root"]["theme_event_item_bg_icon"].icon =
            DataUtil.GetIconName(ICON_TYPE.REPORT_ILLUST, brief.m_ui_name);
        // A KVK event shows the player's own score from m_self_result; otherwise the header shows
        // the alliance score from m_alliance_result. Adding string.Empty turns the number into
        // text.
        if (m_is_kvk_evnet)
        {
            m_ui_container["event_info_root"]["point_root"]["point_desc"].text = m_theme_detail.m_self_result.m_score + string.Empty;
            m_ui_container["event_info_root"]["point_root"]["point_lb"].text = DocmData.GetLabel(14009);
        }
        else
        {
            m_ui_container["event_info_root"]["point_root"]["point_desc"].text = m_theme_detail.m_alliance_result.m_score + string.Empty;
            m_ui_container["event_info_root"]["point_root"]["point_lb"].text = DocmData.GetLabel(65145);
        }
        // Backgrounds are sized after the texts are set so their width follows the new text, with
        // the margins given as the last argument.
        UiUtil.SetBackgroundWidth(m_ui_container["event_info_root"]["point_root"]["point_desc"].transform,
            m_ui_container["event_info_root"]["point_root"]["desc_bg"].transform, 20);
        UiUtil.SetBackgroundWidth(m_ui_container["event_info_root"]["point_root"]["point_lb"].transform,
            m_ui_container["event_info_root"]["point_root"]["label_bg"].transform, 40);
        // KVK and alliance events use different textures for the name banner and the corner mark,
        // and different corner label text.
        if (m_is_kvk_evnet)
        {
            IconCtrl.LoadIcon(m_ui_container["event_info_root"]["name_bg"].transform, DataUtil.GetIconName(ICON_TYPE.ICON_SMALL_TEXTURE, 75), false);
            IconCtrl.LoadIcon(m_ui_container["event_info_root"]["cornermark_status_root"]["show_status"]
                ["cornermark_sp"].transform, DataUtil.GetIconName(ICON_TYPE.ICON_SMALL_TEXTURE, 74), false);
            m_ui_container["event_info_root"]["cornermark_status_root"]["show_status"]["cornermark_lb"].text = DocmData.GetLabel(65119);
        }
        else
        {
            IconCtrl.LoadIcon(m_ui_container["event_info_root"]["name_bg"].transform, DataUtil.GetIconName(ICON_TYPE.ICON_SMALL_TEXTURE, 76), false);
            IconCtrl.LoadIcon(m_ui_container["event_info_root"]["cornermark_status_root"]["show_status"]
                ["cornermark_sp"].transform, DataUtil.GetIconName(ICON_TYPE.ICON_SMALL_TEXTURE, 47), false);
            m_ui_container["event_info_root"]["cornermark_status_root"]["show_status"]["cornermark_lb"].text = DocmData.GetLabel(65060);
        }
        
        // Colours are reset before the status check because the ended branch below may gray them
        // again. Without the reset, a header grayed for an earlier event would stay gray.
        SetPictureNormalColor(m_ui_container["event_info_root"].transform);
        // An m_is_kingdom of 0 hides the kingdom badge; any other value shows it with its label.
        if (brief.m_is_kingdom == 0)
            m_ui_container["event_info_root"]["cornermark_status_root"]["kingdows_status"].active = false;
        else
        {
            m_ui_container["event_info_root"]["cornermark_status_root"]["kingdows_status"].active = true;
            m_ui_container["event_info_root"]["cornermark_status_root"]["kingdows_status"]["lb"].text = DocmData.GetLabel("65057");
        }
        // Status 0 counts down to m_begin_time, status 1 counts down to m_end_time, and any other
        // status is treated as ended. For example, m_begin_time 1000 and a game time of 640 give
        // 360 seconds, which SecToDHMS formats. The long difference is truncated to int.
        long lengetime = 0;
        if (brief.m_theme_status == 0)
        {
            m_ui_container["event_info_root"]["time_root"]["preview_status"].SetTab();
            lengetime = brief.m_begin_time - TimerManager.GameTime();
            m_ui_container["event_info_root"]["time_root"]["preview_status"]["time_desc"].text = Util.SecToDHMS((int)lengetime);
            UiUtil.SetBackgroundWidth(m_ui_container["event_info_root"]["time_root"]["preview_status"]["time_desc"].transform,
                m_ui_container["event_info_root"]["time_root"]["preview_status"]["time_bg"].transform, 40);
            UiUtil.SetBackgroundWidth(m_ui_container["event_info_root"]["time_root"]["preview_status"]["preview_lb"].transform,
                m_ui_container["event_info_root"]["time_root"]["preview_status"]["label_bg"].transform, 40);
        }
        else if (brief.m_theme_status == 1)
        {
            m_ui_container["event_info_root"]["time_root"]["ongoing_status"].SetTab();
            lengetime = brief.m_end_time - TimerManager.GameTime();
            m_ui_container["event_info_root"]["time_root"]["ongoing_status"]["time_desc"].text = Util.SecToDHMS((int)lengetime);
            UiUtil.SetBackgroundWidth(m_ui_container["event_info_root"]["time_root"]["ongoing_status"]["time_desc"].transform,
                m_ui_container["event_info_root"]["time_root"]["ongoing_status"]["time_bg"].transform, 40);
            UiUtil.SetBackgroundWidth(m_ui_container["event_info_root"]["time_root"]["ongoing_status"]["ongoing_lb"].transform,
                m_ui_container["event_info_root"]["time_root"]["ongoing_status"]["label_bg"].transform, 40);
        }
        else
        {
            m_ui_container["event_info_root"]["time_root"]["ended_status"].SetTab();
            UiUtil.SetBackgroundWidth(m_ui_container["event_info_root"]["time_root"]["ended_status"]["ended_lb"].transform,
                m_ui_container["event_info_root"]["time_root"]["ended_status"]["label_bg"].transform, 40);
            // An ended event shows no countdown. Once m_lable_end has also passed, the header
            // pieces are grayed.
            lengetime = brief.m_lable_end - TimerManager.GameTime();
            if (lengetime < 0)
                SetPictureGray(m_ui_container["event_info_root"].transform);
        }
        // Starts 1 second from now and repeats every second. UpdateThemeDetailPage keeps the
        // countdown text current and requests a refresh when the deadline passes.
        this.InvokeRepeating("UpdateThemeDetailPage", 1, 1);
    }

    /// <summary>
    /// Page 0. All three page timers are cancelled so none from the previous page keeps firing.
    /// With an id of -1 the description and task lists are left as they were, and only the scroll
    /// view is refreshed.
    /// </summary>
    public void view_event_tab_btn(Hashtable hash_param)
    {
        this.CancelInvoke("UpdateThemeDetailPage");
        this.CancelInvoke("UpdateThemeRankPage");
        this.CancelInvoke("UpdateThemeEventPage");
        m_page_state = 0;
        m_ui_container["bottom_bar_status_group"]["no_bottom_bar_status"].SetTab();
        m_ui_container["theme_tab_root"]["event_root"].SetTab();
        m_theme_detail = (ThemeEventDetail)hash_param["theme_detail"];
        ThemeEventBrief brief = m_theme_detail.m_basic;
        if (brief.m_id != -1) //有效活动
        {
            SetEventInfoRoot(hash_param);
            m_ui_container["event_root"]["event_desc_root"]["event_info_desc"].text = brief.m_content;
            // The description background grows to the text height, so this must follow the text
            // assignment.
            UiUtil.SetBackgroundHeight(m_ui_container["event_root"]["event_desc_root"]["event_info_desc"].transform,
                m_ui_container["event_root"]["event_desc_root"]["cue_sp"].transform, 24, 4, true);
            // Ongoing tasks are laid out first because SetWaitingTaskRoot anchors the waiting
            // section beneath the ongoing section when ongoing tasks exist.
            SetOngoingTaskRoot(m_ui_container["event_root"].transform);
            SetWaitingTaskRoot(m_ui_container["event_root"].transform);
        }
        // The optional "repos" key controls whether the scroll view resets its position. It
        // defaults to true.
        bool repos = true;
        if (hash_param.ContainsKey("repos"))
            repos = (bool)hash_param["repos"];
        m_event_scroll_view.UpdateView(repos, false, true);
    }

    /// <summary>
    /// Page 1. After the header, it positions the progress block under the title, then sets up the
    /// progress bar (direct or animated) and builds one row per goal.
    /// </summary>
    public void view_goal_tab_btn(Hashtable hash_param)
    {
        this.CancelInvoke("UpdateThemeDetailPage");
        this.CancelInvoke("UpdateThemeRankPage");
        this.CancelInvoke("UpdateThemeEventPage");
        m_page_state = 1;
        m_ui_container["bottom_bar_status_group"]["no_bottom_bar_status"].SetTab();
        m_ui_container["theme_tab_root"]["goals_root"].SetTab();
        m_theme_detail = (ThemeEventDetail)hash_param["theme_detail"];
        if (m_theme_detail.m_basic.m_id != ThemeEventBrief.INVALID_ID) //有效活动
        {
            SetEventInfoRoot(hash_param);
            UiUtil.SetBackgroundHeight(m_ui_container["goals_root"]["goals_rewards_info_lb"].transform,
                m_ui_container["goals_root"]["title_bg"].transform, 24, 4, true);
            UiUtil.SetWidgetUpDown(m_ui_container["goals_root"]["point_progress_root"].transform,
                m_ui_container["goals_root"]["title_root"].transform, 3);
            SetPointProgress();
            SetGoalList();
        }
        // The goals view always repositions, because this handler reads no repos key.
        m_goals_scroll_view.UpdateView(true, false, true);
    }

    /// <summary>
    /// Page 2. Status 0 shows the reward preview. Status 1 shows the live ranking and schedules
    /// UpdateThemeRankPage. Status 2 shows the ranking without a timer. The timer is cancelled at
    /// the top, so each refresh cycle restarts one timer instead of stacking them.
    /// </summary>
    public void view_rank_tab_btn(Hashtable hash_param)
    {
        this.CancelInvoke("UpdateThemeDetailPage");
        this.CancelInvoke("UpdateThemeRankPage");
        this.CancelInvoke("UpdateThemeEventPage");
        m_page_state = 2;
        m_ui_container["theme_tab_root"]["rank_root"].SetTab();

        m_ui_container["bottom_bar_status_group"]["rank_bottom_bar_status"].SetTab();
        m_theme_detail = (ThemeEventDetail)hash_param["theme_detail"];
        if (m_theme_detail.m_basic.m_id != ThemeEventBrief.INVALID_ID) //有效活动
        {
            SetEventInfoRoot(hash_param);
            ThemeEventBrief brief = m_theme_detail.m_basic;
            if (brief.m_theme_status == 0)
            {
                SetRankTabRewardInfo();
            }
            else if (brief.m_theme_status == 1)
            {
                SetRankTabRankInfo();
                // The server interval in seconds is used as both the first delay and the repeat
                // rate. For example, 30 refreshes the page 30 seconds from now and every 30
                // seconds after that.
                float interval = brief.m_auto_refresh_interval * 1.0f;
                this.InvokeRepeating("UpdateThemeRankPage", interval, interval);
            }
            else if (brief.m_theme_status == 2)
                SetRankTabRankInfo();
        }
        // UpdateThemeRankPage sends "re_pos" set to false, so periodic refreshes keep the list's
        // scroll position. A plain open repositions.
        bool repos = true;
        if (hash_param.Contains("re_pos"))
            repos = (bool)hash_param["re_pos"];
        m_rank_scroll_view.UpdateView(repos, false, true);
    }

    /// <summary>
    /// Page 3. The bottom bar depends only on whether contribution rank rewards exist, so it is set
    /// even for an invalid event. The member list is built only when the alliance has contributors.
    /// </summary>
    public void view_contribution_tab_btn(Hashtable hash_param)
    {
        this.CancelInvoke("UpdateThemeDetailPage");
        this.CancelInvoke("UpdateThemeRankPage");
        this.CancelInvoke("UpdateThemeEventPage");
        m_page_state = 3;
        m_theme_detail = (ThemeEventDetail)hash_param["theme_detail"];
        m_ui_container["theme_tab_root"]["contribution_root"].SetTab();
        if (m_theme_detail.m_contribution_rank_reward.Count == 0)
            m_ui_container["bottom_bar_status_group"]["no_bottom_bar_status"].SetTab();
        else
            m_ui_container["bottom_bar_status_group"]["contribution_bottom_bar_status"].SetTab();
        if (m_theme_detail.m_basic.m_id != ThemeEventBrief.INVALID_ID) //有效活动
        {
            SetEventInfoRoot(hash_param);
            // With contributors, the list is built and positioned under its title. With none, the
            // empty state is shown and the contribution button is selected again.
            if (m_theme_detail.m_alliance_contribution.Count > 0)
            {
                m_ui_container["contribution_root"]["have_contribution_root"].SetTab();
                UiUtil.SetBackgroundHeight(m_ui_container["contribution_root"]["member_info_lb"].transform,
                    m_ui_container["contribution_root"]["title_bg"].transform, 24, 4, true);
                SetContributionList();
                UiUtil.SetWidgetUpDown(m_ui_container["contribution_root"]["have_contribution_root"]["title_root"].transform,
                    m_ui_container["contribution_root"]["have_contribution_root"]["member_list_root"].transform, 3);
            }
            else
            {
                m_ui_container["theme_event_tab_group"]["contribution_tab_btn"].SetButton();
                m_ui_container["contribution_root"]["no_contribution_root"].SetTab();
                this.InvokeRepeating("UpdateThemeDetailPage", 1, 1);
            }
                
        }
        // The contribution view always repositions.
        m_contribution_scroll_view.UpdateView(true, false, true);
    }

    /// <summary>
    /// Page 4. It fills the description, then the victory reward, the kingdom relation block and
    /// the score-rule guide, in that order. Each of these positions its block beneath the one
    /// before it.
    /// </summary>
    public void view_kvk_event_tab_btn(Hashtable hash_param)
    {
        this.CancelInvoke("UpdateThemeDetailPage");
        this.CancelInvoke("UpdateThemeRankPage");
        m_page_state = 4;
        m_ui_container["bottom_bar_status_group"]["no_bottom_bar_status"].SetTab();
        m_ui_container["theme_tab_root"]["kvk_event_root"].SetTab();
        m_theme_detail = (ThemeEventDetail)hash_param["theme_detail"];
        ThemeEventBrief brief = m_theme_detail.m_basic;
        if (brief.m_id != -1) //有效活动
        {
            SetEventInfoRoot(hash_param);
            m_ui_container["kvk_event_root"]["event_desc_root"]["event_info_desc"].text = brief.m_content;
            UiUtil.SetBackgroundHeight(m_ui_container["kvk_event_root"]["event_desc_root"]["event_info_desc"].transform,
                m_ui_container["kvk_event_root"]["event_desc_root"]["cue_sp"].transform, 24, 4, true);
            SetKVKEventVictoryReward();
            SetKingdomRelationInfo(m_theme_detail);
            SetKvkGuideInfo(m_ui_container["kvk_event_root"].transform);
        }
        m_kvk_event_scroll_view.UpdateView(true, false, true);
    }

    /// <summary>
    /// For event type 1 it fills four kingdom slots and the relation countdown; any other type
    /// shows the relation's none_status. The previous UpdateKVKRelationTime is cancelled first so
    /// only one countdown runs.
    /// </summary>
    private void SetKingdomRelationInfo(ThemeEventDetail detail)
    {
        this.CancelInvoke("UpdateKVKRelationTime");
        if (detail.m_basic.m_event_type == 1)
        {
            m_ui_container["kindom_relation_root"]["has_status"].SetTab();
            m_ui_container["kindom_relation_root"]["relation_bg_icon"].icon = DataUtil.GetIconName(ICON_TYPE.ICON_SMALL_TEXTURE, 85);
            m_ui_container["kindom_relation_root"]["mul_icon"].icon = DataUtil.GetIconName(ICON_TYPE.VIP_STAGE, 10);
            // The icon name joins 235 and the hunt factor cast to int. For example, a factor of
            // 3.7 gives "235-3".
            m_ui_container["hunter_info_root"]["points_icon"].icon = 235 + "-" + (int)detail.m_hunt_factor;
            // Three deltas from the current game time: to the next kingdom refresh, to the event
            // start and to the event end.
            long remain_time = detail.m_kindom_refresh_time - TimerManager.GameTime();
            long begin_time = detail.m_basic.m_begin_time - TimerManager.GameTime();
            long end_time = detail.m_basic.m_end_time - TimerManager.GameTime();
            // Before the start, the player's own kingdom goes in slot 1 of four fixed slots. The
            // other three slots show none_status with the same throne icon and "?" as their name.
            if (begin_time > 0)
            {
                //没开始显示自己王庄
                ServerBrief server_detail = ServerModel.GetTileBySvrId(PlayerModel.GetSelfPlayerDetail().m_kindom_id);
                m_ui_container["kindom_relation_root"]["time_root"].active = false;
                string icon = DataUtil.GetIconName(ICON_TYPE.MAP_THRONE_ICON, ServerModel.GetSerManorResId(server_detail.m_id));
                int kindom_num = 4;
                for (int i = 0; i < kindom_num; i++)
                {
                    string pre_fix = "[" + i + "]kindom_root";
                    if (i == 1)
                    {
                        m_ui_container[pre_fix]["has_status"].SetTab();
                        m_ui_container[pre_fix]["has_status"]["kindom_icon"].icon = icon;
                        m_ui_container[pre_fix]["has_status"]["svr_name_lb"].text = server_detail.m_name;
                    } else
                    {
                        m_ui_container[pre_fix]["none_status"].SetTab();
                        m_ui_container[pre_fix]["none_status"]["kindom_icon"].icon = icon;
                        m_ui_container[pre_fix]["none_status"]["svr_name_lb"].text = "?";
                    }
                }
            } else if (begin_time <= 0 && end_time > 0)
            {
                ServerBrief server_detail = new ServerBrief();
                // 将自己服排在第二位
                int self_server_index = GetSelfServerIndex(detail);
                int kindom_num = detail.m_kindom_list.Count;

                for (int i = 0; i < kindom_num; i++)
                {
                    // Rotation example with kindom_num 4 and self_server_index 2: i = 0 gives (2 -
                    // 1 + 0 + 4) % 4 = 1, and i = 1 gives 2 (the player's entry). Adding
                    // kindom_num keeps the value non-negative when the player's index is 0. The
                    // entry found is then an index into m_sid_list.
                    int index = (self_server_index - 1 + i + kindom_num) % kindom_num;
                    index = detail.m_kindom_list[index];
                    server_detail = ServerModel.GetTileBySvrId(detail.m_basic.m_sid_list[index].m_sid);
                    string pre_fix = "[" + i + "]kindom_root";
                    string icon = DataUtil.GetIconName(ICON_TYPE.MAP_THRONE_ICON, ServerModel.GetSerManorResId(server_detail.m_id));
                    m_ui_container[pre_fix]["has_status"].SetTab();
                    m_ui_container[pre_fix]["has_status"]["kindom_icon"].icon = icon;
                    m_ui_container[pre_fix]["has_status"]["svr_name_lb"].text = server_detail.m_name;
                }
                // The countdown shows and ticks only while the refresh time is still ahead. At
                // zero or below the time row is hidden.
                m_ui_container["kindom_relation_root"]["time_root"].active = true;
                if (remain_time > 0)
                {
                    m_ui_container["kindom_relation_root"]["time_desc"].text = Util.SecToHMS((int)remain_time);
                    this.InvokeRepeating("UpdateKVKRelationTime", 1, 1);
                } 
                else
                {
                    m_ui_container["kindom_relation_root"]["time_root"].active = false;
                }
            } else //活动结束
            {
                ServerBrief server_detail = ServerModel.GetTileBySvrId(PlayerModel.GetSelfPlayerDetail().m_kindom_id);
                m_ui_container["kindom_relation_root"]["time_root"].active = false;
                string icon = DataUtil.GetIconName(ICON_TYPE.MAP_THRONE_ICON, ServerModel.GetSerManorResId(server_detail.m_id));
                int kindom_num = 4;
                for (int i = 0; i < kindom_num; i++)
                {
                    string pre_fix = "[" + i + "]kindom_root";
                    if (i == 1)
                    {
                        m_ui_container[pre_fix]["has_status"].SetTab();
                        m_ui_container[pre_fix]["has_status"]["kindom_icon"].icon = icon;
                        m_ui_container[pre_fix]["has_status"]["svr_name_lb"].text = server_detail.m_name;
                    } else
                    {
                        m_ui_container[pre_fix]["none_status"].SetTab();
                        m_ui_container[pre_fix]["none_status"]["kindom_icon"].icon = icon;
                        m_ui_container[pre_fix]["none_status"]["svr_name_lb"].text = "?";
                    }
                }
            }
        } else
        {
            m_ui_container["kindom_relation_root"]["none_status"].SetTab();
        }
        // The list is stacked under its title, and the relation block is stacked under the top
        // rewards block, after the content height is known.
        UiUtil.SetWidgetUpDown(m_ui_container["kindom_relation_root"]["title_root"].transform,
            m_ui_container["kindom_relation_root"]["item_root"].transform, 0);
        UiUtil.SetWidgetUpDown(m_ui_container["top_rewards_root"].transform,
            m_ui_container["kindom_relation_root"].transform, 0);
    }

    /// <summary>
    /// Finds the player's kingdom in two steps. First it takes its position in m_sid_list, where
    /// the last match wins and the default is 0. Then it takes the position in m_kindom_list
    /// holding that value. Example: sids [501, 502, 503] with own 503 give 2, and m_kindom_list [1,
    /// 2, 0] then gives 1. It returns 0 when no entry matches.
    /// </summary>
    private int GetSelfServerIndex(ThemeEventDetail theme)
    {
        int selfServerId = PlayerModel.GetSelfPlayerDetail().m_kindom_id;
        List<KindomResult> kindoms = theme.m_basic.m_sid_list;
        int svrIndex = 0;
        for (int i = 0; i < kindoms.Count; i++)
        {
            if (kindoms[i].m_sid == selfServerId)
            {
                svrIndex = i;
            }
        }
        List<int> kindomList = theme.m_kindom_list;
        for (int i = 0; i < kindomList.Count; i++)
        {
            if (kindomList[i] == svrIndex)
            {
                return i;
            }
        }
        return 0;
    }

    /// <summary>
    /// Page 5. The rank bottom bar is shown in its preview state. SetKVKRankInfo fills the kingdom
    /// list, and the two-kingdom contest panel appears only when exactly two servers take part.
    /// </summary>
    public void view_kvk_kingdom_tab_btn(Hashtable hash_param)
    {
        this.CancelInvoke("UpdateThemeDetailPage");
        this.CancelInvoke("UpdateThemeRankPage");
        m_page_state = 5;
        m_ui_container["bottom_bar_status_group"]["rank_bottom_bar_status"].SetTab();
        m_ui_container["rank_bottom_bar_status"]["preview_bottom_bar_root"].SetTab();
        m_ui_container["theme_tab_root"]["kvk_rank_root"].SetTab();
        m_theme_detail = (ThemeEventDetail)hash_param["theme_detail"];
        if (m_theme_detail.m_basic.m_id != ThemeEventBrief.INVALID_ID) //有效活动
        {
            SetEventInfoRoot(hash_param);
            SetKVKRankInfo();
            //显示两个王国的对战信息
            if (m_theme_detail.m_basic.m_sid_list.Count == 2)
            {
                m_ui_container["kvk_rank_root"]["kingdom_contest_root"].active = true;
                SetKVKKingdomContestInfo();
                UiUtil.SetWidgetUpDown(m_ui_container["theme_tab_root"]["kvk_rank_root"]["kingdom_desc_root"].transform,
                    m_ui_container["theme_tab_root"]["kvk_rank_root"]["kingdom_contest_root"].transform, 1);
                UiUtil.SetWidgetUpDown(m_ui_container["theme_tab_root"]["kvk_rank_root"]["kingdom_contest_root"].transform,
                    m_ui_container["theme_tab_root"]["kvk_rank_root"]["rank_info_root"].transform, 1);
            } 
            else
            {
                m_ui_container["kvk_rank_root"]["kingdom_contest_root"].active = false;
                UiUtil.SetWidgetUpDown(m_ui_container["theme_tab_root"]["kvk_rank_root"]["kingdom_desc_root"].transform,
                    m_ui_container["theme_tab_root"]["kvk_rank_root"]["rank_info_root"].transform, 1);
            }
        }
        // Reads the same optional "re_pos" key as the rank page; it defaults to true.
        bool repos = true;
        if (hash_param.Contains("re_pos"))
            repos = (bool)hash_param["re_pos"];
        m_kvk_rank_scroll_view.UpdateView(repos, false, true);
    }

    /// <summary>
    /// Page 6 is the KVK counterpart of page 3. It lists m_kindom_contribution users, and the
    /// bottom bar depends on whether contribution rank rewards exist.
    /// </summary>
    public void view_kvk_contribution_tab_btn(Hashtable hash_param)
    {
        this.CancelInvoke("UpdateThemeDetailPage");
        this.CancelInvoke("UpdateThemeRankPage");
        m_page_state = 6;
        m_ui_container["theme_tab_root"]["kvk_contribution_root"].SetTab();
        m_theme_detail = (ThemeEventDetail)hash_param["theme_detail"];
        if (m_theme_detail.m_contribution_rank_reward.Count == 0)
            m_ui_container["bottom_bar_status_group"]["no_bottom_bar_status"].SetTab();
        else
            m_ui_container["bottom_bar_status_group"]["contribution_bottom_bar_status"].SetTab();
        if (m_theme_detail.m_basic.m_id != ThemeEventBrief.INVALID_ID) //有效活动
        {
            SetEventInfoRoot(hash_param);
            if (m_theme_detail.m_kindom_contribution.Count > 0)
            {
                m_ui_container["kvk_contribution_root"]["have_contribution_root"].SetTab();
                UiUtil.SetBackgroundHeight(m_ui_container["kvk_contribution_root"]["desc_root"]["contribution_lb"].transform,
                    m_ui_container["kvk_contribution_root"]["desc_root"]["desc_bg"].transform, 24, 4, true);
                // The title receives the contributor count as its argument, and the refresh line
                // receives the last update time formatted by SecToYMDHMS.
                m_ui_container["kvk_contribution_root"]["have_contribution_root"]["title_root"]["title_lb"].text = DocmData.GetEscLabel(65126, m_theme_detail.m_kindom_contribution.Count + string.Empty);
                m_ui_container["kvk_contribution_root"]["have_contribution_root"]["title_root"]["refresh_time_desc"].text = DocmData.GetEscLabel(30003,
                    Util.SecToYMDHMS(m_theme_detail.m_basic.m_last_update_time));
                SetKVKContributionList();
                // The description, title and member list are chained top to bottom after the list
                // is built, so the title height is final.
                UiUtil.SetWidgetUpDown(m_ui_container["kvk_contribution_root"]["have_contribution_root"]["desc_root"].transform,
                    m_ui_container["kvk_contribution_root"]["have_contribution_root"]["title_root"].transform, 3);
                UiUtil.SetWidgetUpDown(m_ui_container["kvk_contribution_root"]["have_contribution_root"]["title_root"].transform,
                    m_ui_container["kvk_contribution_root"]["have_contribution_root"]["member_list_root"].transform, 3);
            } else
            {
                // With no contributors the empty state is shown and a one-second detail timer is
                // scheduled.
                m_ui_container["kvk_contribution_root"]["no_contribution_root"].SetTab();
                this.InvokeRepeating("UpdateThemeDetailPage", 1, 1);
            }   
        }
        // The KVK contribution view always repositions.
        m_kvk_contribution_scroll_view.UpdateView(true, false, true);
    }

    /// <summary>
    /// Re-runs the handler for the current page with the same table. Each handler reads
    /// hash_param["theme_detail"], so the table that arrives here must carry it.
    /// </summary>
    public void view_refresh_window(Hashtable hash_param)
    {
        switch (m_page_state)
        {
        case 0:
            view_event_tab_btn(hash_param);
            break;
        case 1:
            view_goal_tab_btn(hash_param);
            break;
        case 2:
            view_rank_tab_btn(hash_param);
            break;
        case 3:
            view_contribution_tab_btn(hash_param);
            break;
        case 4:
            view_kvk_event_tab_btn(hash_param);
            break;
        case 5:
            view_kvk_kingdom_tab_btn(hash_param);
            break;
        case 6:
            view_kvk_contribution_tab_btn(hash_param);
            break;
        default:
            break;
        }
    }

    /// <summary>
    /// With no ongoing tasks only the empty status is shown, and no rows or layout follow.
    /// Otherwise it builds one row per task and, during status 1 with a refresh time other than -1,
    /// shows a task-refresh countdown driven by UpdateThemeEventPage.
    /// </summary>
    private void SetOngoingTaskRoot(Transform parent)
    {
        if (m_theme_detail.m_ongoing_list.Count < 1)
            m_ui_container[parent]["ongoing_task_root"]["has_task_tab_group"]["no_ongoing_task_status"].SetTab();
        else
        {
            m_ui_container[parent]["ongoing_task_root"]["has_task_tab_group"]["has_ongoing_task_status"].SetTab();
            if (m_theme_detail.m_basic.m_theme_status == 1 && m_theme_detail.m_basic.m_alliance_task_refresh_time != -1)
            {
                m_ui_container[parent]["ongoing_task_root"]["title_root"]["title_time_lb"].active = true;
                // Seconds left until the alliance task refresh, truncated to int and formatted by
                // SecToHMS.
                long end_time = m_theme_detail.m_basic.m_alliance_task_refresh_time - TimerManager.GameTime();
                m_ui_container[parent]["ongoing_task_root"]["title_root"]["title_time_lb"].text =
                    DocmData.GetEscLabel(65147, Util.SecToHMS((int)end_time));
                this.InvokeRepeating("UpdateThemeEventPage", 1, 1);
            } 
            else
                m_ui_container[parent]["ongoing_task_root"]["title_root"]["title_time_lb"].active = false;
            #region 设置未完成任务列表
            List<AllianceThemeEventScoreRule> ongoin_task = m_theme_detail.m_ongoing_list;
            // Rows are produced by ObjInstantian with cell width 102. objs is indexed in step with
            // the task list, so it must hold one transform per task.
            float grid_cell_width = 102;
            ObjInstantian instantian = new ObjInstantian();
            List<Transform> objs = new List<Transform>();
            Transform parent_grid = m_ui_container[parent]["ongoing_task_root"]["ongoing_task_item_root"].transform;
            instantian.Init(parent_grid, grid_cell_width, 1, 1, false);
            instantian.Instantiate(ongoin_task.Count, ref objs);
            for (int i = 0; i < ongoin_task.Count; i++)
            {
                AllianceThemeEventScoreRule tmp_item = ongoin_task[i];
                // The row name embeds the task id through Util.AddParam, which lets later lookups
                // identify the task from its row.
                objs[i].name = Util.AddParam(tmp_item.m_id) + "ongoing_task_item";
                objs[i].localScale = Vector3.one;
                Transform cur_item = objs[i];
                m_ui_container[cur_item]["task_desc"].text = tmp_item.m_doc;
                // Point values above 1 use one label and values of 0 or 1 use the other. "n0" adds
                // group separators with no decimals, so 12500 becomes "12,500" under a culture
                // that uses commas.
                if (tmp_item.m_reward_points > 1)
                {
                    m_ui_container[cur_item]["points_lb"].text = DocmData.GetEscLabel(14152, tmp_item.m_reward_points.ToString("n0"));
                }
                else
                {
                    m_ui_container[cur_item]["points_lb"].text = DocmData.GetEscLabel(14072, tmp_item.m_reward_points.ToString("n0"));
                }
                // The fill is the completed count over the target, so 3 of 5 gives 0.6. The text
                // passes both numbers joined by "&", the argument separator used in this file's
                // GetEscLabel calls.
                m_ui_container[cur_item]["progress_bar"].sliderValue = (float)tmp_item.m_cur_complete_num / (float)tmp_item.m_target_num;
                m_ui_container[cur_item]["progress_bar"]["desc"].text = DocmData.GetEscLabel(55018, tmp_item.m_cur_complete_num + "&" + tmp_item.m_target_num);
                // An unfinished task cannot be claimed. A finished task shows as claimed when
                // m_is_claimed is 1, and otherwise as claimable.
                if (tmp_item.m_cur_complete_num < tmp_item.m_target_num) 
                    m_ui_container[cur_item]["claim_btn_tab_group"]["cannot_claim_status"].SetTab();
                else if (tmp_item.m_is_claimed == 1) 
                    m_ui_container[cur_item]["claim_btn_tab_group"]["has_claimed_status"].SetTab();
                else 
                    m_ui_container[cur_item]["claim_btn_tab_group"]["can_claim_status"].SetTab();
                
                // Each row after the first is placed under the previous one with a gap of 2.
                if (i > 0)
                {
                    Transform pre_item = objs[i - 1];
                    UiUtil.SetWidgetUpDown(pre_item, cur_item, 2);
                }
            }
            #endregion
            // The ongoing section goes under the description, and its item list goes under its
            // title.
            UiUtil.SetWidgetUpDown(m_ui_container[parent]["event_desc_root"].transform,
                m_ui_container[parent]["ongoing_task_root"].transform);
            UiUtil.SetWidgetUpDown(m_ui_container[parent]["ongoing_task_root"]["title_root"].transform,
               m_ui_container[parent]["ongoing_task_root"]["ongoing_task_item_root"].transform);
        }
    }

    /// <summary>
    /// When the requirement is not met, only the requirement text shows. Otherwise the title gives
    /// the free task slots or the ended label, a countdown shows as in SetOngoingTaskRoot, and each
    /// waiting task gets a row with its rewards. The whole section is then stacked under the
    /// ongoing section or under the description.
    /// </summary>
    private void SetWaitingTaskRoot(Transform parent)
    {
        List<AllianceThemeEventScoreRule> ongoin_task = m_theme_detail.m_ongoing_list;
        if (!m_theme_detail.m_basic.m_is_reach_requirement)
        {
            m_ui_container[parent]["waiting_task_root"]["require_tab_group"]["require_not_meet_status"].SetTab();
            m_ui_container[parent]["waiting_task_root"]["title_root"]["title_lb"].text = DocmData.GetLabel(27008);
            m_ui_container[parent]["waiting_task_root"]["title_root"]["title_time_lb"].active = false;
            m_ui_container[parent]["waiting_task_root"]["require_not_meet_status"]["require_not_meet_status"]["name_desc"].text = m_theme_detail.m_basic.m_requirement_content;
            UiUtil.SetBackgroundHeight(m_ui_container[parent]["waiting_task_root"]["require_not_meet_status"]["require_not_meet_status"]["name_desc"].transform,
                m_ui_container[parent]["waiting_task_root"]["require_not_meet_status"]["require_not_meet_status"]["line_sp"].transform, 40, 5, true);
        }
        else
        {
            m_ui_container[parent]["waiting_task_root"]["require_tab_group"]["require_meet_status"].SetTab();
            if (TimerManager.GameTime() >= m_theme_detail.m_basic.m_end_time)
                m_ui_container[parent]["waiting_task_root"]["title_root"]["title_lb"].text = DocmData.GetLabel(65201);
            else
            {
                // Free slots are the maximum choices minus the ongoing count. For example, a
                // maximum of 3 with 1 ongoing shows "2".
                int remind_choose = m_theme_detail.m_max_choose_num - ongoin_task.Count;
                m_ui_container[parent]["waiting_task_root"]["title_root"]["title_lb"].text = DocmData.GetEscLabel(65190, remind_choose.ToString());
            }
            if (m_theme_detail.m_basic.m_theme_status == 1 && m_theme_detail.m_basic.m_alliance_task_refresh_time != -1)
            {
                m_ui_container[parent]["waiting_task_root"]["title_root"]["title_time_lb"].active = true;
                long end_time = m_theme_detail.m_basic.m_alliance_task_refresh_time - TimerManager.GameTime();
                m_ui_container[parent]["waiting_task_root"]["title_root"]["title_time_lb"].text = DocmData.GetEscLabel(65147, Util.SecToHMS((int)end_time));
                this.InvokeRepeating("UpdateThemeEventPage", 1, 1);
            }
            else
                m_ui_container[parent]["waiting_task_root"]["title_root"]["title_time_lb"].active = false;
            #region 设置待领取任务列表
            List<AllianceThemeEventScoreRule> waiting_task = m_theme_detail.m_waiting_list;
            float grid_cell_width = 102;
            ObjInstantian instantian = new ObjInstantian();
            List<Transform> objs = new List<Transform>();
            Transform parent_grid = m_ui_container[parent]["waiting_task_root"]["waiting_task_item_root"].transform;
            instantian.Init(parent_grid, grid_cell_width, 1, 1, false);
            instantian.Instantiate(waiting_task.Count, ref objs);
            for (int i = 0; i < waiting_task.Count; i++)
            {
                AllianceThemeEventScoreRule tmp_item = waiting_task[i];
                objs[i].name = Util.AddParam(tmp_item.m_id) + "waiting_task_item";
                objs[i].localScale = Vector3.one;
                Transform cur_item = objs[i];
                m_ui_container[cur_item]["task_desc"].text = tmp_item.m_doc;
                if (tmp_item.m_reward_points > 1)
                {
                    m_ui_container[cur_item]["points_lb"].text = DocmData.GetEscLabel(14152, tmp_item.m_reward_points.ToString("n0"));
                }
                else
                {
                    m_ui_container[cur_item]["points_lb"].text = DocmData.GetEscLabel(14072, tmp_item.m_reward_points.ToString("n0"));
                }
                m_ui_container[cur_item]["reward_desc"].text = DataUtil.RewardListToString(tmp_item.m_reward_list);
                // Selection is off for every row once the end time has passed or the ongoing list
                // is full. For example, a maximum of 3 with 3 ongoing disables all rows.
                if (TimerManager.GameTime() >= m_theme_detail.m_basic.m_end_time 
                    || m_theme_detail.m_ongoing_list.Count >= m_theme_detail.m_max_choose_num) //活动已结束或者任务已满
                    m_ui_container[cur_item]["select_btn_tab_group"]["no_select_status"].SetTab();
                else 
                    m_ui_container[cur_item]["select_btn_tab_group"]["can_select_status"].SetTab();
                if (i > 0)
                {
                    Transform pre_item = objs[i - 1];
                    UiUtil.SetWidgetUpDown(pre_item, cur_item, 2);
                }
            }
            #endregion
        }
        // SetOngoingTaskRoot lays nothing out when there are no ongoing tasks, so the waiting
        // section then anchors to the description instead.
        if (ongoin_task.Count <= 0)
        {
            UiUtil.SetWidgetUpDown(m_ui_container[parent]["event_desc_root"].transform,
               m_ui_container[parent]["waiting_task_root"].transform);
        }
        else
        {
            UiUtil.SetWidgetUpDown(m_ui_container[parent]["ongoing_task_root"].transform,
                m_ui_container[parent]["waiting_task_root"].transform);
        }
        UiUtil.SetWidgetUpDown(m_ui_container[parent]["waiting_task_root"]["title_root"].transform,
                m_ui_container[parent]["waiting_task_root"]["require_tab_group"].transform);
    }

    /// <summary>
    /// Builds one row per score rule (cell width 74) with its text and point value. It then stacks
    /// the list under its title and the guide block under the kingdom relation block.
    /// </summary>
    private void SetKvkGuideInfo(Transform parent)
    {
        List<ThemeEventScoreRule> rule = m_theme_detail.m_score_rule;
        float grid_cell_width = 74;
        ObjInstantian instantian = new ObjInstantian();
        List<Transform> objs = new List<Transform>();
        Transform parent_grid = m_ui_container[parent]["guide_info_root"]["list_root"].transform;
        instantian.Init(parent_grid, grid_cell_width, 1, 1, false);
        instantian.Instantiate(rule.Count, ref objs);
        for (int i = 0; i < rule.Count; i++)
        {
            ThemeEventScoreRule tmp_item = rule[i];
            objs[i].localScale = Vector3.one;
            Transform cur_item = objs[i];
            m_ui_container[cur_item]["name_desc"].text = tmp_item.m_doc;
            if (tmp_item.m_points > 1)
            {
                m_ui_container[cur_item]["point_desc"].text = DocmData.GetEscLabel(14152, tmp_item.m_points.ToString("n0"));
            }
            else
            {
                m_ui_container[cur_item]["point_desc"].text = DocmData.GetEscLabel(14072, tmp_item.m_points.ToString("n0"));
            }
        }
        UiUtil.SetWidgetUpDown(m_ui_container[parent]["guide_info_root"]["title_root"].transform,
            m_ui_container[parent]["guide_info_root"]["list_root"].transform, 0);
        UiUtil.SetWidgetUpDown(m_ui_container[parent]["kindom_relation_root"].transform,
            m_ui_container[parent]["guide_root"].transform, 0);
    }
    
    /// <summary>
    /// Once-a-second header tick. It stops itself when the detail page's header is inactive. For
    /// status 0 or 1 it updates the countdown; when the remaining time turns negative it stops and
    /// broadcasts a window refresh. For example, an end time of 5000 at game time 5001 gives -1 and
    /// triggers the refresh.
    /// </summary>
    void UpdateThemeDetailPage()
    {
        if (!m_ui_container["alliance_theme_detail_page"]["event_info_root"].active)
        {
            this.CancelInvoke("UpdateThemeDetailPage");
            return;
        }
        ThemeEventBrief brief = m_theme_detail.m_basic;
        long length = 0;
        // The status comes from the stored detail and is not recomputed here. The broadcast
        // refresh is what lets a new detail move the page to its next status.
        if (brief.m_theme_status == 1)
        {
            length = brief.m_end_time - TimerManager.GameTime();
            if (length >= 0)
            {
                m_ui_container["event_info_root"]["time_root"]["ongoing_status"]["time_desc"].text = Util.SecToDHMS((int)length);
                UiUtil.SetBackgroundWidth(m_ui_container["event_info_root"]["time_root"]["ongoing_status"]["time_desc"].transform,
                m_ui_container["event_info_root"]["time_root"]["ongoing_status"]["time_bg"].transform, 40);
            } 
            else
            {
                this.CancelInvoke("UpdateThemeDetailPage");
                MsgManager.Broadcast(MsgHelper.Action("AllianceThemeEvent", "action_refresh_window"), null);
            }     
        } 
        else if (brief.m_theme_status == 0)
        {
            length = brief.m_begin_time - TimerManager.GameTime();
            if (length >= 0)
            {
                m_ui_container["event_info_root"]["time_root"]["preview_status"]["time_desc"].text = Util.SecToDHMS((int)length);
                UiUtil.SetBackgroundWidth(m_ui_container["event_info_root"]["time_root"]["preview_status"]["time_desc"].transform,
                m_ui_container["event_info_root"]["time_root"]["preview_status"]["time_bg"].transform, 40);
            }
            else
            {
                this.CancelInvoke("UpdateThemeDetailPage");
                MsgManager.Broadcast(MsgHelper.Action("AllianceThemeEvent", "action_refresh_window"), null);
            }
        }
        else if (brief.m_theme_status == 2)
        {
            length = brief.m_lable_end - TimerManager.GameTime();
            if (length < 0 && !m_theme_btn_gray)
            {
                SetPictureGray(m_ui_container["event_info_root"].transform);
            }
        }
    }

    /// <summary>
    /// Stops when the rank page is hidden or the event is no longer ongoing. Otherwise it requests
    /// a refresh with re_pos false. view_rank_tab_btn cancels and reschedules this timer on each
    /// refresh.
    /// </summary>
    void UpdateThemeRankPage()
    {
        if (!m_ui_container["theme_tab_root"]["rank_root"].active 
            || m_theme_detail.m_basic.m_theme_status != 1)
        {
            this.CancelInvoke("UpdateThemeRankPage");
            return;
        }
        Hashtable param = new Hashtable();
        param.Add("re_pos", false);
        MsgManager.Broadcast(MsgHelper.Action("AllianceThemeEvent", "action_refresh_window"), param);
    }

    /// <summary>
    /// Ticks both task-refresh labels while either one is active. During status 1 both get the same
    /// countdown, and once it passes the timer stops and a refresh is broadcast. In other statuses
    /// it does nothing but keeps running.
    /// </summary>
    void UpdateThemeEventPage()
    {
        UnityEngine.Transform remain_time_bg = m_ui_container["alliance_theme_detail_page"]["theme_tab_root"]["event_root"]
                ["ongoing_task_root"]["title_root"]["title_time_lb"].transform;
        UnityEngine.Transform end_time_bg = m_ui_container["alliance_theme_detail_page"]["theme_tab_root"]["event_root"]
                ["waiting_task_root"]["title_root"]["title_time_lb"].transform;
        if (!m_ui_container[remain_time_bg].active && !m_ui_container[end_time_bg].active)
        {
            this.CancelInvoke("UpdateThemeEventPage");
            return;
        }
        if (m_theme_detail.m_basic.m_theme_status == 1) //正在进行中
        {
            long time =m_theme_detail.m_basic.m_alliance_task_refresh_time - TimerManager.GameTime();
            if (time >= 0)
            {
                m_ui_container[remain_time_bg].text = DocmData.GetEscLabel(65147, Util.SecToHMS((int)time));
                m_ui_container[end_time_bg].text = DocmData.GetEscLabel(65147, Util.SecToHMS((int)time));
            }
            else
            {
                this.CancelInvoke("UpdateThemeEventPage");
                MsgManager.Broadcast(MsgHelper.Action("AllianceThemeEvent", "action_refresh_window"), null);
            }
        } 
    }

    /// <summary>
    /// Counts down to the next kingdom refresh. At exactly zero or below it stops and broadcasts a
    /// refresh, so the rotated kingdom list is rebuilt from new data.
    /// </summary>
    void UpdateKVKRelationTime()
    {
        long remain_time = m_theme_detail.m_kindom_refresh_time - TimerManager.GameTime();
        if (remain_time > 0)
        {
            m_ui_container["kindom_relation_root"]["time_desc"].text = Util.SecToHMS((int)remain_time);
        }
        else
        {
            this.CancelInvoke("UpdateKVKRelationTime");
            MsgManager.Broadcast(MsgHelper.Action("AllianceThemeEvent", "action_refresh_window"), null);
        }
    }

    /// <summary>
    /// Sets the level text and icon, then chooses how to show progress. The bar is drawn directly
    /// when nothing is remembered (-1), the remembered score is above the current one, or both fall
    /// in the same goal. Otherwise it animates from the remembered score. ThemeEventModel keeps the
    /// remembered score between openings.
    /// </summary>
    private void SetPointProgress()
    {
        m_ui_container["theme_tab_root"]["goals_root"]["event_level_info_root"]["cur_level_desc"].text =
            ThemeEventModel.GetEventLvString(m_theme_detail.m_basic.m_alliance_event_level);
        m_ui_container["theme_tab_root"]["goals_root"]["event_level_info_root"]["level_icon"].icon =
            ThemeEventModel.GetEventLvIcon(m_theme_detail.m_basic.m_alliance_event_level);
        if (ThemeEventModel.m_alliance_theme_event_last_goal_point == -1 
            || ThemeEventModel.m_alliance_theme_event_last_goal_point > m_theme_detail.m_alliance_result.m_score
            || GetGoalRewardIndex(ThemeEventModel.m_alliance_theme_event_last_goal_point) == GetGoalRewardIndex(m_theme_detail.m_alliance_result.m_score))
        {
            m_need_play_anim = false;
            ThemeEventModel.m_alliance_theme_event_last_goal_point = m_theme_detail.m_alliance_result.m_score;
            m_cur_goal_index = GetGoalRewardIndex(m_theme_detail.m_alliance_result.m_score);
            SetGoalProgressBar(m_theme_detail.m_alliance_result.m_score);
        }
        else
        {
            // The animation starts from the remembered score and its goal. The step is half the
            // goal threshold times the current frame's deltaTime, so with m_to 10000 and deltaTime
            // 0.02 each frame adds 100 points. Filling one goal from zero takes about two seconds
            // at a steady frame rate.
            m_cur_goal_points = ThemeEventModel.m_alliance_theme_event_last_goal_point;
            m_cur_goal_index = GetGoalRewardIndex(ThemeEventModel.m_alliance_theme_event_last_goal_point);
            ThemeEventReward goal_reward = m_theme_detail.m_alliance_goal_reward[m_cur_goal_index];
            point_setp = Mathf.CeilToInt(goal_reward.m_to / 2 * Time.deltaTime);
            m_need_play_anim = true;
        }
    }

    /// <summary>
    /// Builds one row per goal. Each row shows its ordinal and threshold, a points label and its
    /// reward grid. Rows are chained with no gap, and the list is placed under the goals title.
    /// </summary>
    private void SetGoalList()
    {
        List<ThemeEventReward> goal_reward = m_theme_detail.m_alliance_goal_reward;
        ObjInstantian instantian = new ObjInstantian();
        List<Transform> objs = new List<Transform>();
        Transform parent_grid = m_ui_container["goals_root"]["goal_list_root"].transform;
        instantian.Init(parent_grid, 0f, 0, 1, false);
        instantian.Instantiate(goal_reward.Count, ref objs);
        for (int i = 0; i < goal_reward.Count; i++)
        {
            ThemeEventReward tmp_item = goal_reward[i];
            objs[i].localScale = Vector3.one;
            Transform cur_item = objs[i];
            // The ordinal is 1-based, so the first goal with m_to 5000 passes "1&5,000".
            m_ui_container[cur_item]["goal_desc"].text = DocmData.GetEscLabel(65101, (i + 1) + "&" + tmp_item.m_to.ToString("n0"));
            if (tmp_item.m_to > 1)
            {
                m_ui_container[cur_item]["goal_points_desc"].text = DocmData.GetEscLabel(14152,tmp_item.m_to.ToString("n0"));
            } 
            else
            {
                m_ui_container[cur_item]["goal_points_desc"].text = DocmData.GetEscLabel(14072,tmp_item.m_to.ToString("n0"));
            }
            SetGoalRewardItem(cur_item, tmp_item, i);
            UiUtil.SetWidgetUpDown(m_ui_container[cur_item]["reward_desc_root"].transform,
                m_ui_container[cur_item]["reward_list_root"].transform, 0);
            if (i > 0)
            {
                Transform pre_item = objs[i-1];
                UiUtil.SetWidgetUpDown(pre_item, cur_item, 0);
            }            
        }
        UiUtil.SetWidgetUpDown(m_ui_container["goals_root"]["title_root"].transform,
                m_ui_container["goal_list_root"].transform, 1);
    }

    /// <summary>
    /// Fills a goal's reward grid (cell width 106). Rewards of type 1 get true as SetReward's last
    /// argument and all other types false. Every reward row shows has_get or not_get from the
    /// goal's single m_has_get flag.
    /// </summary>
    private void SetGoalRewardItem(Transform cur_tran, ThemeEventReward goal_reward, int index)
    {
        List<Reward> rewardlist = goal_reward.m_reward_list;
        float grid_cell_width = 106;
        ObjInstantian instantian = new ObjInstantian();
        List<Transform> objs = new List<Transform>();
        Transform parent_grid = m_ui_container[cur_tran]["reward_list_root"].transform;
        instantian.Init(parent_grid, grid_cell_width, 1, 1, false);
        instantian.Instantiate(rewardlist.Count, ref objs);

        for (int i = 0; i < rewardlist.Count; i++)
        {
            Reward reward = rewardlist[i];
            objs[i].localScale = Vector3.one;
            Transform trans = objs[i];
            m_ui_container[trans]["num_desc"].text = "*"+ reward.m_num.ToString("n0");
            if (reward.m_type == 1)
            {
                RewardUtil.SetReward(m_ui_container[trans]["reward_icon"].transform, reward, true, true);
            } 
            else
            {
                RewardUtil.SetReward(m_ui_container[trans]["reward_icon"].transform, reward, true, false);
            }
            #region 设置名称
            // Release builds show only the name. Other builds prefix the type and id, so type 3
            // and id 17 give "(3)(17)" followed by the name.
            if (Const.IS_RELEASE)
            {
                m_ui_container[trans]["name_desc"].text = reward.m_name;
            }
            else
            {
                m_ui_container[trans]["name_desc"].text = "(" + reward.m_type + ")" + "(" + reward.m_id + ")" + reward.m_name;
            }
            #endregion
            UiUtil.SetWidgetLeftRight(m_ui_container[trans]["reward_icon"].transform,
                m_ui_container[trans]["name_desc"].transform, 10);
            //两种类型的结果的区分
            if (goal_reward.m_has_get)
            {
                m_ui_container[trans]["result_icon_root"]["has_get"].active = true;
                m_ui_container[trans]["result_icon_root"]["not_get"].active = false;
            } 
            else
            {
                m_ui_container[trans]["result_icon_root"]["has_get"].active = false;
                m_ui_container[trans]["result_icon_root"]["not_get"].active = true;
            }
        }
    }

    /// <summary>
    /// Shown before the event starts. It lists rank reward tiers, each with a nested reward grid
    /// (cell width 104), and switches the bottom bar to its preview state.
    /// </summary>
    private void SetRankTabRewardInfo()
    {
        m_ui_container["rank_root"]["rank_list_root"]["preview_status"].SetTab();
        m_ui_container["rank_bottom_bar_status"]["preview_bottom_bar_root"].SetTab();
        m_ui_container["rank_root"]["preview_reward_list_root"]["title_root"]["cur_level_desc"].text =
            ThemeEventModel.GetEventLvString(m_theme_detail.m_basic.m_alliance_event_level);
        m_ui_container["rank_root"]["preview_reward_list_root"]["title_root"]["level_icon"].icon =
            ThemeEventModel.GetEventLvIcon(m_theme_detail.m_basic.m_alliance_event_level);
        List<ThemeEventReward> rank_reward = m_theme_detail.m_rank_reward;
        ObjInstantian instantian = new ObjInstantian();
        List<Transform> objs = new List<Transform>();
        Transform parent_grid = m_ui_container["rank_root"]["preview_reward_list_root"]["reward_list_panel"].transform;
        instantian.Init(parent_grid, 0f, 0, 1, false);
        instantian.Instantiate(rank_reward.Count, ref objs);
        for (int i = 0; i < rank_reward.Count; i++)
        {
            ThemeEventReward tmp_item = rank_reward[i];
            objs[i].localScale = Vector3.one;
            Transform cur_item = objs[i];
            // A tier covering one rank passes a single number; a range passes both ends joined by
            // "&". For example, from 4 to 10 passes "4&10".
            if (tmp_item.m_from == tmp_item.m_to)
            {
                m_ui_container[cur_item]["reward_desc"].text = DocmData.GetEscLabel(65103,tmp_item.m_from.ToString());
            } 
            else
            {
                m_ui_container[cur_item]["reward_desc"].text = DocmData.GetEscLabel(65106,tmp_item.m_from.ToString() + "&" + tmp_item.m_to.ToString());
            }
            List<Reward> rewardlist = tmp_item.m_reward_list;
            float grid_cell_width = 104;
            ObjInstantian instantian2 = new ObjInstantian();
            List<Transform> objs2 = new List<Transform>();
            Transform parent_grid2 = m_ui_container[cur_item]["reward_list_root"].transform;
            instantian2.Init(parent_grid2, grid_cell_width, 1, 1, false);
            instantian2.Instantiate(rewardlist.Count, ref objs2);

            for (int j = 0; j < rewardlist.Count; j++)
            {
                Reward reward = rewardlist[j];
                objs2[j].localScale = Vector3.one;
                Transform trans = objs2[j];
                SetRewardItem(trans, reward);
            }
            UiUtil.SetWidgetUpDown(m_ui_container[cur_item]["reward_desc_root"].transform,
                m_ui_container[cur_item]["reward_list_root"].transform, 0);
            if (i > 0)
            {
                Transform pre_item = objs[i - 1];
                UiUtil.SetWidgetUpDown(pre_item, cur_item, 2);
            }
        }
        UiUtil.SetWidgetUpDown(m_ui_container["rank_root"]["preview_status"]["title_root"].transform,
                m_ui_container["rank_root"]["preview_status"]["reward_list_panel"].transform, 0);
    }

    /// <summary>
    /// Shows the live ranking. The self-rank row has three cases: rank 0 (unranked, indicator
    /// hidden), an accurate rank (full row), or an estimated rank (tip with the number). The ranked
    /// list is built only when the server sent entries; an empty list hides it and shows a tip.
    /// </summary>
    private void SetRankTabRankInfo()
    {
        m_ui_container["rank_bottom_bar_status"]["ongoing_bottom_bar_root"].SetTab();
        m_ui_container["rank_root"]["rank_list_root"]["ongoing_status"].SetTab();
        m_ui_container["rank_root"]["ongoing_rank_list_root"]["title_root"]["cur_level_desc"].text =
            ThemeEventModel.GetEventLvString(m_theme_detail.m_basic.m_alliance_event_level);
        m_ui_container["rank_root"]["ongoing_rank_list_root"]["title_root"]["level_icon"].icon =
            ThemeEventModel.GetEventLvIcon(m_theme_detail.m_basic.m_alliance_event_level);
        UiUtil.SetWidgetUpDown(m_ui_container["rank_root"]["ongoing_status"]["title_root"].transform,
            m_ui_container["rank_root"]["ongoing_status"]["rank_desc_root"].transform, 1);
        UiUtil.SetWidgetUpDown(m_ui_container["rank_root"]["ongoing_status"]["rank_desc_root"].transform,
            m_ui_container["rank_root"]["ongoing_status"]["self_rank_root"].transform, 1);
        //设置排行刷新时间
        ThemeEventBrief brief = m_theme_detail.m_basic;
        List<AllianceResult> rank_result = m_theme_detail.m_alliance_rank_result;
        AllianceResult self_rank_info = m_theme_detail.m_alliance_result;
        m_ui_container["ongoing_rank_list_root"]["rank_desc_root"]["refresh_time_desc"].text =
            DocmData.GetEscLabel(30003,Util.SecToYMDHMS(brief.m_last_update_time));
        if (rank_result.Count > 0)
        {
            if (self_rank_info.m_rank == 0)
            {
                m_ui_container["ongoing_rank_list_root"]["no_rank_status"].SetTab();
                m_ui_container["ongoing_rank_list_root"]["no_rank_status"]["tips_desc"].text = DocmData.GetLabel(65112);
                SetLvUpOrDownIcon(m_ui_container["ongoing_rank_list_root"]["no_rank_status"]["level_status_icon"].transform, 0);
            }
            else if (self_rank_info.m_is_accurate == 1)
            {
                m_ui_container["ongoing_rank_list_root"]["have_rank_status"].SetTab();
                m_ui_container["ongoing_rank_list_root"]["have_rank_status"]["rank_desc"].text = self_rank_info.m_rank.ToString();
                // Server ids are prefixed with "K", so sid 12 shows "K12".
                m_ui_container["ongoing_rank_list_root"]["have_rank_status"]["server_desc"].text = "K" + self_rank_info.m_sid;
                if (m_theme_detail.m_basic.m_show_rank_score)
                {
                    m_ui_container["ongoing_rank_list_root"]["have_rank_status"]["points_desc"].active = true;
                    m_ui_container["ongoing_rank_list_root"]["have_rank_status"]["points_desc"].text = Util.LongValueToCommaString(self_rank_info.m_score);
                } 
                else
                {
                    m_ui_container["ongoing_rank_list_root"]["have_rank_status"]["points_desc"].active = false;
                }
                // An alliance short name is wrapped by label 92 and put before the full name;
                // without one, only the full name shows.
                if (string.IsNullOrEmpty(self_rank_info.m_al_short_name))
                {
                    m_ui_container["ongoing_rank_list_root"]["have_rank_status"]["name_desc"].text = self_rank_info.m_al_name;
                } 
                else
                {
                    m_ui_container["ongoing_rank_list_root"]["have_rank_status"]["name_desc"].text =
                    DocmData.GetEscLabel(92, self_rank_info.m_al_short_name) + self_rank_info.m_al_name;
                }
                SetLvUpOrDownIcon(m_ui_container["ongoing_rank_list_root"]["have_rank_status"]["level_status_icon"].transform, self_rank_info.m_level_change);
            } 
            else
            {
                m_ui_container["ongoing_rank_list_root"]["no_rank_status"].SetTab();
                m_ui_container["ongoing_rank_list_root"]["no_rank_status"]["tips_desc"].text = 
                    DocmData.GetEscLabel(65113, self_rank_info.m_rank.ToString());
                SetLvUpOrDownIcon(m_ui_container["ongoing_rank_list_root"]["no_rank_status"]["level_status_icon"].transform, self_rank_info.m_level_change);
            }
            m_ui_container["ongoing_rank_list_root"]["rank_list_root"].active = true;
            SetRankItem();
        }
        else //如果服务器传回来的数据有可能为空的情况
        {
            m_ui_container["ongoing_rank_list_root"]["no_rank_status"].SetTab();
            m_ui_container["ongoing_rank_list_root"]["no_rank_status"]["tips_desc"].text = DocmData.GetLabel(65116);
            m_ui_container["ongoing_rank_list_root"]["rank_list_root"].active = false;
        }
    }

    /// <summary>
    /// Sets a reward cell's name (with type and id outside release), its icon and its count. The
    /// count is written with "*" and the plain number, so 1500 shows "*1500".
    /// </summary>
    private void SetRewardItem(Transform trans, Reward reward)
    {
        #region 设置名称
        if (Const.IS_RELEASE)
        {
            m_ui_container[trans]["name_desc"].text = reward.m_name;
        }
        else
        {
            m_ui_container[trans]["name_desc"].text = "(" + reward.m_type + ")" + "(" + reward.m_id + ")" + reward.m_name;
        }
        RewardUtil.SetReward(m_ui_container[trans]["reward_icon"].transform, reward, true);
        m_ui_container[trans]["num_desc"].text = "*"+reward.m_num.ToString();
        #endregion
    }

    /// <summary>
    /// Builds one row per ranked alliance in server order, names each row "[aid]rank_list_item" and
    /// chains the rows with a gap of 2. Ranks 1 to 3 use icons from set 92 at rank - 1, so rank 2
    /// uses index 1. Other ranks show the number.
    /// </summary>
    private void SetRankItem()
    {
        #region 设置排名列表
        List<AllianceResult> rank_result = m_theme_detail.m_alliance_rank_result;
        ObjInstantian instantian = new ObjInstantian();
        List<Transform> objs = new List<Transform>();
        Transform parent_grid = m_ui_container["ongoing_rank_list_root"]["rank_list_root"]["rank_list_panel"].transform;
        instantian.Init(parent_grid, 0f, 0, 1, false);
        instantian.Instantiate(rank_result.Count, ref objs);
        for (int i = 0; i < rank_result.Count; i++)
        {
            AllianceResult tmp_item = rank_result[i];
            objs[i].localScale = Vector3.one;
            Transform cur_item = objs[i];
            if (tmp_item.m_rank >= 1 && tmp_item.m_rank <= 3)
            {
                m_ui_container[cur_item]["rank_icon"].icon = DataUtil.GetIconName(92, tmp_item.m_rank - 1);
                m_ui_container[cur_item]["rank_desc"].active = false;
            } 
            else
            {
                m_ui_container[cur_item]["rank_desc"].text = tmp_item.m_rank.ToString();
                m_ui_container[cur_item]["rank_icon"].active = false;
            }
            m_ui_container[cur_item]["server_desc"].text = "K" + tmp_item.m_sid;
            #region 排名显示简称的奇怪处理
            if (string.IsNullOrEmpty(tmp_item.m_al_short_name))
            {
                m_ui_container[cur_item]["name_desc"].text = tmp_item.m_al_name;
            }
            else
            {
                m_ui_container[cur_item]["name_desc"].text =
                    DocmData.GetEscLabel(92, tmp_item.m_al_short_name) + tmp_item.m_al_name;
            }
            #endregion
            if (m_theme_detail.m_basic.m_show_rank_score)
            {
                m_ui_container[cur_item]["points_desc"].active = true;
                m_ui_container[cur_item]["points_desc"].text = Util.LongValueToCommaString(tmp_item.m_score);
            }
            else
            {
                m_ui_container[cur_item]["points_desc"].active = false;
            }
            SetLvUpOrDownIcon(m_ui_container[cur_item]["level_status_icon"].transform, tmp_item.m_level_change);
            objs[i].name = "[" + tmp_item.m_aid + "]rank_list_item";
            if (i > 0)
            {
                Transform pre_item = objs[i - 1];
                UiUtil.SetWidgetUpDown(pre_item, cur_item, 2);
            }
                
        }
        #endregion
        // The ranked list goes under the self-rank row.
        UiUtil.SetWidgetUpDown(m_ui_container["rank_root"]["ongoing_status"]["self_rank_root"].transform,
            m_ui_container["rank_root"]["ongoing_status"]["rank_list_root"].transform, 2);
    }

    /// <summary>
    /// Places the top rewards block under the KVK description, then sets its icon, title and text
    /// from the detail.
    /// </summary>
    private void SetKVKEventVictoryReward()
    {
        UiUtil.SetWidgetUpDown(m_ui_container["kvk_event_root"]["event_desc_root"].transform,
                m_ui_container["kvk_event_root"]["top_rewards_root"].transform, 0);
        m_ui_container["kvk_event_root"]["top_rewards_root"]["item_root"]["reward_icon"].icon = m_theme_detail.m_kindom_reward.m_icon_name;
        m_ui_container["kvk_event_root"]["top_rewards_root"]["item_root"]["reward_title_desc"].text = m_theme_detail.m_basic.m_victory_reward_title;
        m_ui_container["kvk_event_root"]["top_rewards_root"]["item_root"]["reward_info_desc"].text = m_theme_detail.m_basic.m_victory_reward_info;
    }

    /// <summary>
    /// 设置kvk排行
    /// </summary>
    private void SetKVKRankInfo()
    {
        // Status 0 uses the preview texts and hides the refresh time. Any other status shows the
        // last update time.
        ThemeEventBrief brief = m_theme_detail.m_basic;
        if (brief.m_theme_status == 0)
        {
            m_ui_container["theme_tab_root"]["kvk_rank_root"]["kingdom_desc_root"]["kingdom_info_lb"].text = DocmData.GetLabel(65146);
            m_ui_container["theme_tab_root"]["kvk_rank_root"]["rank_info_root"]["title_lb"].text = DocmData.GetLabel(65136);
            m_ui_container["theme_tab_root"]["kvk_rank_root"]["rank_info_root"]["refresh_time_desc"].active = false;
        } 
        else
        {
            m_ui_container["theme_tab_root"]["kvk_rank_root"]["kingdom_desc_root"]["kingdom_info_lb"].text = DocmData.GetLabel(65141);
            m_ui_container["theme_tab_root"]["kvk_rank_root"]["rank_info_root"]["title_lb"].text = DocmData.GetLabel(65137);
            m_ui_container["theme_tab_root"]["kvk_rank_root"]["rank_info_root"]["refresh_time_desc"].active = true;
            m_ui_container["theme_tab_root"]["kvk_rank_root"]["rank_info_root"]["refresh_time_desc"].text =
                DocmData.GetEscLabel(65134, Util.SecToYMDHMS(brief.m_last_update_time));
        }
        // The description background is sized before the list is built, and the list root is
        // placed under its title afterwards.
        UiUtil.SetBackgroundHeight(m_ui_container["kvk_rank_root"]["kingdom_desc_root"]["kingdom_info_lb"].transform,
                m_ui_container["kvk_rank_root"]["kingdom_desc_root"]["cue_sp"].transform, 24, 4, true);
        SetKVKRankItem();//设置下面的列表
        UiUtil.SetWidgetUpDown(m_ui_container["theme_tab_root"]["kvk_rank_root"]["rank_info_root"]["title_root"].transform,
            m_ui_container["theme_tab_root"]["kvk_rank_root"]["rank_info_root"]["list_root"].transform, 1);
    }

    /// <summary>
    /// Rank comes from list position (i + 1), so entries are shown in the order received, with
    /// icons for the first three. The scroll view's bottom-right anchor moves to one of two
    /// markers, depending on whether contribution rank rewards exist. This matches the bottom bar
    /// chosen in view_contribution_tab_btn.
    /// </summary>
    private void SetContributionList()
    {
        #region 设置排名列表
        List<ThemeAlMember> member_list = m_theme_detail.m_alliance_contribution;
        ObjInstantian instantian = new ObjInstantian();
        List<Transform> objs = new List<Transform>();
        Transform parent_grid = m_ui_container["contribution_root"]["member_list_root"].transform;
        instantian.Init(parent_grid, 0f, 0, 1, false);
        instantian.Instantiate(member_list.Count, ref objs);
        for (int i = 0; i < member_list.Count; i++)
        {
            ThemeAlMember tmp_item = member_list[i];
            objs[i].localScale = Vector3.one;
            Transform cur_item = objs[i];
            objs[i].name = Util.AddParam(tmp_item.m_id) + "member_item";
            int rank = i + 1;
            if (rank >= 1 && rank <= 3)
            {
                m_ui_container[cur_item]["rank_icon"].icon = DataUtil.GetIconName(92, rank - 1);
                m_ui_container[cur_item]["rank_desc"].active = false;
            }
            else
            {
                m_ui_container[cur_item]["rank_desc"].text = rank.ToString();
                m_ui_container[cur_item]["rank_icon"].active = false;
            }
            m_ui_container[cur_item]["name_desc"].text = tmp_item.m_name;
            if (m_theme_detail.m_basic.m_show_contribution_score)
            {
                m_ui_container[cur_item]["points_desc"].active = true;
                m_ui_container[cur_item]["points_desc"].text = Util.LongValueToCommaString(tmp_item.m_score);
            }
            else
            {
                m_ui_container[cur_item]["points_desc"].active = false;
            }
        }
        #endregion
        Transform br_parent;
        if (m_theme_detail.m_contribution_rank_reward.Count == 0)
            br_parent = m_ui_container["br_no_bottom_pos"].transform;
        else
            br_parent = m_ui_container["br_has_bottom_pos"].transform;
        m_ui_container["contribution_root"]["contribution_scroll_view"]["bottom_right"].transform.position = 
            br_parent.position;
    }

    /// <summary>
    /// KVK version of SetContributionList for UserResult entries. A name with an alliance short
    /// name passes "short&amp;user" to label 76; otherwise the plain user name shows.
    /// </summary>
    private void SetKVKContributionList()
    {
        #region 设置排名列表
        List<UserResult> member_list = m_theme_detail.m_kindom_contribution;
        ObjInstantian instantian = new ObjInstantian();
        List<Transform> objs = new List<Transform>();
        Transform parent_grid = m_ui_container["kvk_contribution_root"]["member_list_root"].transform;
        instantian.Init(parent_grid, 0f, 0, 1, false);
        instantian.Instantiate(member_list.Count, ref objs);
        for (int i = 0; i < member_list.Count; i++)
        {
            UserResult tmp_item = member_list[i];
            objs[i].localScale = Vector3.one;
            Transform cur_item = objs[i];
            objs[i].name = Util.AddParam(tmp_item.m_uid) + "member_item";
            int rank = i + 1;
            if (rank >= 1 && rank <= 3)
            {
                m_ui_container[cur_item]["rank_icon"].icon = DataUtil.GetIconName(92, rank - 1);
                m_ui_container[cur_item]["rank_desc"].active = false;
            }
            else
            {
                m_ui_container[cur_item]["rank_desc"].text = rank.ToString();
                m_ui_container[cur_item]["rank_icon"].active = false;
            }
            if (!string.IsNullOrEmpty(tmp_item.m_al_short_name))
            {
                m_ui_container[cur_item]["name_desc"].text = DocmData.GetEscLabel(76, 
                    tmp_item.m_al_short_name + "&" + tmp_item.m_uname);
            }
            else
            {
                m_ui_container[cur_item]["name_desc"].text = tmp_item.m_uname;
            }
            
            if (m_theme_detail.m_basic.m_show_contribution_score)
            {
                m_ui_container[cur_item]["points_desc"].active = true;
                m_ui_container[cur_item]["points_desc"].text = Util.LongValueToCommaString(tmp_item.m_score);
            }
            else
            {
                m_ui_container[cur_item]["points_desc"].active = false;
            }
               
        }
        #endregion
        Transform br_parent;
        if (m_theme_detail.m_contribution_rank_reward.Count == 0)
            br_parent = m_ui_container["br_no_bottom_pos"].transform;
        else
            br_parent = m_ui_container["br_has_bottom_pos"].transform;
        m_ui_container["kvk_contribution_root"]["kvk_contribution_scroll_view"]["bottom_right"].transform.position = 
            br_parent.position;
    }

    /// <summary>
    /// Finds the player's and the opponent's kingdom and fills the contest panel. Before results
    /// exist (count not 2) the kingdoms come from m_sid_list, otherwise from m_kindom_rank_result.
    /// Any entry that is not the player's becomes the enemy. If no entry matches, the side keeps a
    /// new empty KindomResult.
    /// </summary>
    private void SetKVKKingdomContestInfo()
    {
        ThemeEventBrief brief = m_theme_detail.m_basic;
        KindomResult self_kindom = new KindomResult();
        KindomResult enemy_kindom = new KindomResult();
        int self_kindom_id = PlayerModel.GetSelfPlayerDetail().m_kindom_id;
        if (m_theme_detail.m_kindom_rank_result.Count != 2) //活动前的状态
        {
            for (int i = 0; i < m_theme_detail.m_basic.m_sid_list.Count; i++)
            {
                if (m_theme_detail.m_basic.m_sid_list[i].m_sid == self_kindom_id)
                    self_kindom = m_theme_detail.m_basic.m_sid_list[i];
                else 
                    enemy_kindom = m_theme_detail.m_basic.m_sid_list[i];
            }
        } 
        else
        {
            for (int i = 0; i < m_theme_detail.m_kindom_rank_result.Count; i++)
            {
                if (m_theme_detail.m_kindom_rank_result[i].m_sid == self_kindom_id)
                    self_kindom = m_theme_detail.m_kindom_rank_result[i];
                else
                    enemy_kindom = m_theme_detail.m_kindom_rank_result[i];
            }
        }
        m_ui_container["theme_tab_root"]["kvk_rank_root"]["kingdom_contest_root"]["win_icon_group_status"]["enemy_win_icon"].icon =
            DataUtil.GetIconName(ICON_TYPE.ICON_SMALL_TEXTURE, 72);
        m_ui_container["theme_tab_root"]["kvk_rank_root"]["kingdom_contest_root"]["win_icon_group_status"]["win_icon"].icon =
            DataUtil.GetIconName(ICON_TYPE.ICON_SMALL_TEXTURE, 72);
        m_ui_container["theme_tab_root"]["kvk_rank_root"]["kingdom_contest_root"]["vs_icon"].icon =
            DataUtil.GetIconName(ICON_TYPE.ICON_SMALL_TEXTURE, 71);
        m_ui_container["theme_tab_root"]["kvk_rank_root"]["kingdom_contest_root"]["self_side_info_root"]["flag_icon"].icon = self_kindom.m_icon_name;
        m_ui_container["theme_tab_root"]["kvk_rank_root"]["kingdom_contest_root"]["self_side_info_root"]["kindom_desc"].text
            = "K" + self_kindom.m_sid + " " + self_kindom.m_name;
        m_ui_container["theme_tab_root"]["kvk_rank_root"]["kingdom_contest_root"]["enemy_side_info_root"]["flag_icon"].icon = enemy_kindom.m_icon_name;
        m_ui_container["theme_tab_root"]["kvk_rank_root"]["kingdom_contest_root"]["enemy_side_info_root"]["kindom_desc"].text
            = "K" + enemy_kindom.m_sid + " " + enemy_kindom.m_name;
        //设置进度条相关
        m_ui_container["theme_tab_root"]["kvk_rank_root"]["kingdom_contest_root"]["progress_bar"]["foreground_bg"].icon =
            DataUtil.GetIconName(ICON_TYPE.ICON_SMALL_TEXTURE, 68);
        m_ui_container["theme_tab_root"]["kvk_rank_root"]["kingdom_contest_root"]["progress_bar"]["background_bg"].icon =
            DataUtil.GetIconName(ICON_TYPE.ICON_SMALL_TEXTURE, 69);
        m_ui_container["theme_tab_root"]["kvk_rank_root"]["kingdom_contest_root"]["progress_bar"]["frame_bg"].icon =
            DataUtil.GetIconName(ICON_TYPE.ICON_SMALL_TEXTURE, 70);
        // The effect is loaded only when the thumb has no children, so repeated refreshes keep a
        // single copy. It is parented to the thumb, centred, scaled to one and given the thumb's
        // layer.
        Transform thumb_icon_trans = m_ui_container["theme_tab_root"]["kvk_rank_root"]["kingdom_contest_root"]["progress_bar"]["thumb_bg"].transform;
        #region 设置进度条闪光，使用美术的动画
        if (thumb_icon_trans.childCount == 0)
        {
            GameObject eff_obj = ResourceManager.LoadInstantiate("animation/kvk_vs_effect");
            if (eff_obj != null)
            {
                eff_obj.transform.parent = thumb_icon_trans;
                eff_obj.transform.localPosition = Vector3.zero;    
                m_ui_container[eff_obj].layer = thumb_icon_trans.gameObject.layer;
                eff_obj.transform.localScale = Vector3.one;
            }
        }
        #endregion
        //设置积分，如果是活动前完全0状态下的UI显示
        if (brief.m_theme_status == 0)
        {
            m_ui_container["theme_tab_root"]["kvk_rank_root"]["kingdom_contest_root"]["win_icon_group_status"].active = false;
            m_ui_container["theme_tab_root"]["kvk_rank_root"]["kingdom_contest_root"]["self_point_desc"].active = false;
            m_ui_container["theme_tab_root"]["kvk_rank_root"]["kingdom_contest_root"]["enemy_point_desc"].active = false;
            m_ui_container["theme_tab_root"]["kvk_rank_root"]["kingdom_contest_root"]["progress_bar"].sliderValue = 0.5f;
        } 
        else
        {
            m_ui_container["theme_tab_root"]["kvk_rank_root"]["kingdom_contest_root"]["win_icon_group_status"].active = false;
            m_ui_container["theme_tab_root"]["kvk_rank_root"]["kingdom_contest_root"]["self_point_desc"].active = true;
            m_ui_container["theme_tab_root"]["kvk_rank_root"]["kingdom_contest_root"]["enemy_point_desc"].active = true;
            // When both scores are 0 the bar is set to half and both sides show "50", so the share
            // formula below never divides by zero.
            if (self_kindom.m_score == 0 && enemy_kindom.m_score == 0)
            {
                m_ui_container["theme_tab_root"]["kvk_rank_root"]["kingdom_contest_root"]["progress_bar"].sliderValue = 0.5f;
                m_ui_container["theme_tab_root"]["kvk_rank_root"]["kingdom_contest_root"]["self_point_desc"].text =
                 DocmData.GetEscLabel(69, "50");
                m_ui_container["theme_tab_root"]["kvk_rank_root"]["kingdom_contest_root"]["enemy_point_desc"].text =
                 DocmData.GetEscLabel(69, "50");
            } 
            else
            {
                // Shares of the combined score: self 300 and enemy 100 give a rate of 0.75, shown
                // as "75.00" and "25.00".
                float rate = (float)self_kindom.m_score / (float)(self_kindom.m_score + enemy_kindom.m_score);
                float enemy_rate = 1 - rate;
                m_ui_container["theme_tab_root"]["kvk_rank_root"]["kingdom_contest_root"]["progress_bar"].sliderValue = rate;
                m_ui_container["theme_tab_root"]["kvk_rank_root"]["kingdom_contest_root"]["self_point_desc"].text =
                    DocmData.GetEscLabel(69, (rate * 100).ToString("f2"));
                m_ui_container["theme_tab_root"]["kvk_rank_root"]["kingdom_contest_root"]["enemy_point_desc"].text =
                    DocmData.GetEscLabel(69, (enemy_rate * 100).ToString("f2"));
            }
            // After the end a win icon shows. Own rank 1 selects win_icon; any other rank selects
            // enemy_win_icon.
            if (brief.m_theme_status == 2) //显示胜利返回
            {
                m_ui_container["theme_tab_root"]["kvk_rank_root"]["kingdom_contest_root"]["win_icon_group_status"].active = true;
                if (self_kindom.m_rank == 1)
                {
                    m_ui_container["theme_tab_root"]["kvk_rank_root"]["kingdom_contest_root"]["win_icon_group_status"]["win_icon"].SetTab();
                }
                else
                {
                    m_ui_container["theme_tab_root"]["kvk_rank_root"]["kingdom_contest_root"]["win_icon_group_status"]["enemy_win_icon"].SetTab();
                }
            }
        }
        UiUtil.SetWidgetUpDown(m_ui_container["theme_tab_root"]["kvk_rank_root"]["kingdom_contest_root"]["title_root"].transform,
            m_ui_container["theme_tab_root"]["kvk_rank_root"]["kingdom_contest_root"]["item_root"].transform, 1);
        UiUtil.SetWidgetUpDown(m_ui_container["theme_tab_root"]["kvk_rank_root"]["kingdom_desc_root"].transform,
            m_ui_container["theme_tab_root"]["kvk_rank_root"]["kingdom_contest_root"].transform, 1);
    }

    /// <summary>
    /// Builds one row per kingdom result, with the preview or ongoing layout chosen by event
    /// status. During and after the event, ranks 1 to 3 use icons from set 97 at rank - 1, and
    /// scores show only when m_show_rank_score is set. Rows are chained with a gap of 2.
    /// </summary>
    private void SetKVKRankItem()
    {
        List<KindomResult> rank_result = m_theme_detail.m_kindom_rank_result;
        ObjInstantian instantian = new ObjInstantian();
        List<Transform> objs = new List<Transform>();
        Transform parent_grid = m_ui_container["kvk_rank_root"]["rank_info_root"]["list_root"].transform;
        instantian.Init(parent_grid, 0f, 0, 1, false);
        instantian.Instantiate(rank_result.Count, ref objs);
        for (int i = 0; i < rank_result.Count; i++)
        {
            KindomResult tmp_item = rank_result[i];
            objs[i].localScale = Vector3.one;
            Transform cur_item = objs[i];
            if (m_theme_detail.m_basic.m_theme_status == 0) //活动还没开始
            {
                m_ui_container[cur_item]["preview_status_root"].SetTab();
                m_ui_container[cur_item]["preview_status_root"]["kindom_sp"].icon = tmp_item.m_icon_name;
                m_ui_container[cur_item]["preview_status_root"]["name_desc"].text = "K" + tmp_item.m_sid + " " + tmp_item.m_name;
                
            }
            else
            {
                m_ui_container[cur_item]["ongoing_status_root"].SetTab();
                m_ui_container[cur_item]["ongoing_status_root"]["frame_sp"].active = false;
                m_ui_container[cur_item]["ongoing_status_root"]["kindom_sp"].icon = tmp_item.m_icon_name;
                if (tmp_item.m_rank >= 1 && tmp_item.m_rank <= 3)
                {
                    m_ui_container[cur_item]["ongoing_status_root"]["rank_sp"].icon = DataUtil.GetIconName(97, tmp_item.m_rank - 1);
                    m_ui_container[cur_item]["ongoing_status_root"]["rank_desc"].active = false;
                }
                else
                {
                    m_ui_container[cur_item]["ongoing_status_root"]["rank_desc"].text = tmp_item.m_rank.ToString();
                    m_ui_container[cur_item]["ongoing_status_root"]["rank_sp"].active = false;
                }
                m_ui_container[cur_item]["ongoing_status_root"]["name_desc"].text = "K" + tmp_item.m_sid + " " + tmp_item.m_name;
                if (m_theme_detail.m_basic.m_show_rank_score)
                {
                    m_ui_container[cur_item]["ongoing_status_root"]["point_desc"].active = true;
                    m_ui_container[cur_item]["ongoing_status_root"]["point_desc"].text = Util.LongValueToCommaString(tmp_item.m_score);
                }
                else
                {
                    m_ui_container[cur_item]["ongoing_status_root"]["point_desc"].active = false;
                }
            }
            if (i > 0)
            {
                Transform pre_item = objs[i - 1];
                UiUtil.SetWidgetUpDown(pre_item, cur_item, 2);
            }
        }
    }

    #region 相关按钮颜色处理
    /// <summary>
    /// Tints the illustration, corner mark, name banner and kingdom background to 140/255 (about
    /// 0.55) on each channel, and records that the header is gray.
    /// </summary>
    private void SetPictureGray(Transform trans)
    {
        UITexture icon = m_ui_container[trans]["theme_event_item_bg_icon"].gameObject.GetComponent<UITexture>();
        icon.color = new Color(140 / 255f, 140 / 255f, 140 / 255f);
        UITexture point = m_ui_container[trans]["cornermark_sp"].gameObject.GetComponent<UITexture>();
        point.color = new Color(140 / 255f, 140 / 255f, 140 / 255f);
        UITexture name = m_ui_container[trans]["name_bg"].gameObject.GetComponent<UITexture>();
        name.color = new Color(140 / 255f, 140 / 255f, 140 / 255f);
        UISprite kingdom = m_ui_container[trans]["kingdom_bg"].gameObject.GetComponent<UISprite>();
        kingdom.color = new Color(140 / 255f, 140 / 255f, 140 / 255f);
        m_theme_btn_gray = true;
    }

    /// <summary>
    /// Resets the same four header pieces and clears m_theme_btn_gray. SetEventInfoRoot calls it
    /// before deciding whether the header must be grayed again.
    /// </summary>
    private void SetPictureNormalColor(Transform trans)
    {
        UITexture icon = m_ui_container[trans]["theme_event_item_bg_icon"].gameObject.GetComponent<UITexture>();
        icon.color = new Color(255, 255, 255);
        UITexture point = m_ui_container[trans]["cornermark_sp"].gameObject.GetComponent<UITexture>();
        point.color = new Color(255, 255, 255);
        UITexture name = m_ui_container[trans]["name_bg"].gameObject.GetComponent<UITexture>();
        name.color = new Color(255, 255, 255);
        UISprite kingdom = m_ui_container[trans]["kingdom_bg"].gameObject.GetComponent<UISprite>();
        kingdom.color = new Color(255, 255, 255);
        m_theme_btn_gray = false;
    }
    #endregion

    /// <summary>
    /// A sign of 1 or -1 shows the indicator with icon 201 or 202 respectively. Any other value,
    /// including 0 for an unranked alliance, hides it.
    /// </summary>
    private void SetLvUpOrDownIcon(Transform tran, int sign)
    {
        switch (sign)
        {
            case 1:
                m_ui_container[tran].active = true;
                m_ui_container[tran].icon = DataUtil.GetIconName(ICON_TYPE.ICON_MISSING, 201);
                break;
            case -1:
                m_ui_container[tran].active = true;
                m_ui_container[tran].icon = DataUtil.GetIconName(ICON_TYPE.ICON_MISSING, 202);
                break;
            default:
                m_ui_container[tran].active = false;
                break;
        }
    }

    /// <summary>
    /// Draws the current goal. The shown points are capped at the real score, the fill is points
    /// over threshold, and the completed count adds one when the goal's reward was taken. For
    /// example, index 2 with m_has_get and five goals passes "3&amp;5", and 7500 of 10000 fills
    /// 0.75. Reaching the threshold with goals left moves to the next goal and restarts its points
    /// at 0.
    /// </summary>
    private void SetGoalProgressBar(long score)
    {
        List<ThemeEventReward> rewards = m_theme_detail.m_alliance_goal_reward;
        int reward_count = rewards.Count;
        ThemeEventReward goal_reward = rewards[m_cur_goal_index];
        // Capping at the real score hides the overshoot of the last animation step. On the direct
        // path GetGoalRewardIndex already chose the first goal above the score, so the advance
        // below can only happen during animation.
        long goal_point = (long)Mathf.Min(score, m_theme_detail.m_alliance_result.m_score);
        UnityEngine.Transform trans = m_ui_container["theme_tab_root"]["goals_root"]["progress_info_root"].transform;
        m_ui_container[trans]["goal_point_desc"].text = DocmData.GetEscLabel(8, Util.LongValueToCommaString(goal_point) + "&" +
            Util.LongValueToCommaString(goal_reward.m_to));
        m_ui_container[trans]["goal_level_desc"].text = (m_cur_goal_index + 1).ToString();
        m_ui_container[trans]["point_progress_bar"].sliderValue = (float)goal_point / (float)goal_reward.m_to;
        m_ui_container[trans]["goal_complete_desc"].text = DocmData.GetEscLabel(65161,
            (goal_reward.m_has_get? m_cur_goal_index + 1 : m_cur_goal_index) + "&" + reward_count);
        if (goal_point >= goal_reward.m_to)
        {
            if (m_cur_goal_index + 1 < reward_count)
            {
                m_cur_goal_index += 1;
                ThemeEventReward tmp_goal = rewards[m_cur_goal_index];
                point_setp = Mathf.CeilToInt(tmp_goal.m_to / 2 * Time.deltaTime);
                m_cur_goal_points = 0;
            }              
        }
    }

    /// <summary>
    /// Each frame while animating, it adds the step and redraws the bar. Once the drawn points
    /// reach the real score, it stores that score in ThemeEventModel and stops, so the next opening
    /// with the same score draws the bar directly.
    /// </summary>
    private void Update()
    {
        if(m_need_play_anim) //动画结束的时候这个也会停止
        {
            m_cur_goal_points = point_setp + m_cur_goal_points;
            SetGoalProgressBar(m_cur_goal_points);
            if (m_cur_goal_points >= m_theme_detail.m_alliance_result.m_score)
            {
                ThemeEventModel.m_alliance_theme_event_last_goal_point = m_theme_detail.m_alliance_result.m_score;
                m_need_play_anim = false;
            }               
        }
    }

    /// <summary>
    /// Returns the first goal whose threshold is above the points. If none is, it returns the last
    /// goal, or 0 for an empty list. With thresholds [1000, 5000, 20000]: 999 gives 0, 1000 gives 1
    /// and 25000 gives 2.
    /// </summary>
    private int GetGoalRewardIndex(long point)
    {
        List<ThemeEventReward> rewards = m_theme_detail.m_alliance_goal_reward;
        int reward_count = rewards.Count;
        int index = Mathf.Max(reward_count - 1, 0);
        for (int i = 0; i < reward_count; i++)
        {
            if (point < rewards[i].m_to)
            {
                index = i;
                break;
            }
        }
        return index;
    }
}
