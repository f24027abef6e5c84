/*
 * Runs a themed-event window with four tabs: event, goals, rank and alliance. Each tab is filled
 * from a ThemeEventDetail passed in a Hashtable. view_open picks the first tab by broadcasting a
 * ThemeEvent action named after it. Each view_*_tab_btn handler records the active tab in
 * m_ui_trans, stops the running countdowns, fills the shared event header through
 * SetEventInfoRoot, and then builds its own lists and bottom bar. Repeating invokes drive the
 * countdowns and the rank refresh. When a deadline passes they broadcast action_refresh_window,
 * and view_refresh_window re-runs the handler for whichever tab m_ui_trans names. force_set and
 * m_theme_btn_gray carry state from those timer ticks into the next rebuild.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// A window view whose content is rebuilt whenever a tab handler or view_refresh_window receives a
/// fresh ThemeEventDetail.
/// </summary>
public class ThemeEventView : WindowBaseView
{
    /// <summary>
    /// Played forward in view_open and backward in view_close. view_close hides the root directly
    /// only when this is null.
    /// </summary>
    UIPlayTween m_play_tween = null;

    /// <summary>
    /// There is one vertical scroll view per tab. Each is bound in view_init and refreshed at the
    /// end of its tab handler, after that tab's content has been laid out.
    /// </summary>
    CameraView m_event_scroll_view = new CameraView();
    CameraView m_goals_scroll_view = new CameraView();
    CameraView m_rank_scroll_view = new CameraView();
    CameraView m_alliance_scroll_view = new CameraView();

    /// <summary>
    /// Every tab handler replaces this from hash_param["theme_detail"]. The timer callbacks read
    /// it, so they work from the detail that was delivered last.
    /// </summary>
    ThemeEventDetail m_theme_detail = new ThemeEventDetail();

    /// <summary>
    /// Holds the root name of the active tab. It stays empty until a tab handler runs, and while it
    /// is empty view_refresh_window matches no case and does nothing. SetViewPortRange also uses it
    /// to index m_ui_container.
    /// </summary>
    string m_ui_trans = string.Empty;

    /// <summary>
    /// Set true by SetPictureGray and false by SetPictureNormalColor. UpdateThemeDetailPage checks
    /// it so an ended event is grayed only once instead of on every one-second tick.
    /// </summary>
    bool m_theme_btn_gray;

    /// <summary>
    /// UpdateThemeDetailPage sets this true when an ongoing event runs out or an ended event passes
    /// m_lable_end. The event and goals tabs pass it to SetViewPortRange, where true forces the
    /// no-bottom-bar layout. Only an ongoing countdown with time left clears it.
    /// </summary>
    bool force_set = false;

    /// <summary>
    /// These widget names are handed to m_ui_container.Prepare in view_init before any lookups are
    /// made.
    /// </summary>
    private static string[] needAddWidgetObj = new string[]
    {
        "theme_detail_page",
        "theme_event_tab_group",
        "point_progress_bar",
        "bottom_bar_status_group",
    };

    /// <summary>
    /// The base initialisation runs first, because everything after it reads m_ui_container and
    /// m_trans. m_trans must carry a UIPlayTween, or the tween setup and view_open will fail.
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
        m_alliance_scroll_view.Init(m_ui_container["alliance_scroll_view"].transform, CameraView.ScrollDirection.Vertical);
    }

    /// <summary>
    /// hash_param must hold both "theme_detail" and an int "theme_detail_page". The unboxing casts
    /// throw if either key is missing or has the wrong type.
    /// </summary>
    public override IEnumerator view_open(Hashtable hash_param)
    {
        UiUtil.SetClickable(m_trans, true);
        m_ui_container[m_trans].active = true;
        m_play_tween.Play(true);

        // The detail is stored before the broadcast, so the field already matches the data the tab
        // handler will receive.
        m_theme_detail = (ThemeEventDetail)hash_param["theme_detail"];
        int theme_detail_page = (int)hash_param["theme_detail_page"];
        Hashtable hash = new Hashtable();
        hash.Add("theme_detail", m_theme_detail);
        // Pages 0–3 map to the event, goals, rank and alliance tabs. Any other value broadcasts
        // nothing, so the window opens with no tab content built.
        switch (theme_detail_page)
        { 
            case 0:
                MsgManager.Broadcast(MsgHelper.Action("ThemeEvent", "action_event_tab_btn"), hash);
                break;
            case 1:
                MsgManager.Broadcast(MsgHelper.Action("ThemeEvent", "action_goal_tab_btn"), hash);
                break;
            case 2:
                // Only the rank tab message carries "get_svr_data", and here it is set to false.
                hash.Add("get_svr_data", false);
                MsgManager.Broadcast(MsgHelper.Action("ThemeEvent", "action_rank_tab_btn"), hash);
                break;
            case 3:
                MsgManager.Broadcast(MsgHelper.Action("ThemeEvent", "action_alliance_tab_btn"), hash);
                break;
        }
        yield break;
    }

    /// <summary>
    /// Closes the window by playing the tween in reverse, or by hiding the root directly when there
    /// is no tween.
    /// </summary>
    public override IEnumerator view_close(Hashtable hash_param)
    {
        var collider = UiUtil.SetClickable(transform, false);
        if (collider != null)
        {
            collider.enabled = true;
        }
        if (m_play_tween != null)
        {
            m_play_tween.Play(false);
        }
        else
        {
            m_ui_container[m_trans].active = false;
        }
        // CancelInvoke with no arguments stops every pending invoke on this behaviour. That covers
        // the detail countdown, the rank refresh and the kingdom relation timer, so none of them
        // fire after the window closes.
        CancelInvoke();
        yield break;
    }

    /// <summary>
    /// Fills the header shared by every tab: title, illustration, own score, kingdom badge and the
    /// status countdown. It also highlights the tab's button, then starts the one-second
    /// UpdateThemeDetailPage tick. It reloads m_theme_detail from hash_param, so the caller's
    /// Hashtable must hold the detail.
    /// </summary>
    void SetEventInfoRoot(string ui_trans, Hashtable hash_param)
    {
        // InvokeRepeating does not replace an earlier schedule of the same method. Both timers are
        // cancelled first so that calling this again does not stack a second tick.
        CancelInvoke("UpdateThemeDetailPage");
        CancelInvoke("UpdateThemeRankPage");
       
		m_theme_detail = (ThemeEventDetail)hash_param["theme_detail"];
       
		ThemeEventBrief theme_info = m_theme_detail.m_basic;
        UserResult user_result = m_theme_detail.m_self_result;
       
		switch (ui_trans)
        {
            case "event_root":
				m_ui_container["theme_event_tab_group"]["event_tab_btn"].SetButton();
               	// Only the event tab writes the description text and resizes its cue background to
               	// fit it.
               	m_ui_container["event_desc_root"]["event_info_desc"].text = theme_info.m_content;
				UiUtil.SetBackgroundHeight(m_ui_container[ui_trans]["event_desc_root"]["event_info_desc"].transform, m_ui_container[ui_trans]["event_desc_root"]["cue_sp"].transform, 12 * 2);

                break;
            case "goals_root":
				m_ui_container["theme_event_tab_group"]["goal_tab_btn"].SetButton();
                break;
            case "rank_root":
                m_ui_container["theme_event_tab_group"]["rank_tab_btn"].SetButton();
                break;
            case "alliance_root":
                m_ui_container["theme_event_tab_group"]["alliance_tab_btn"].SetButton();
               
                break;
        }

        m_ui_container["event_info_root"]["name_lb"].text = theme_info.m_title;
        m_ui_container["event_info_root"]["theme_event_item_bg_icon"].icon = DataUtil.GetIconName(ICON_TYPE.REPORT_ILLUST, theme_info.m_ui_name);
        // The score is turned into text by concatenating it with an empty string, with no
        // thousands separators.
        m_ui_container["event_info_root"]["point_root"]["point_desc"].text = user_result.m_score + "";
        // Each background is stretched to its label's width plus the given padding: 20 for the
        // score value and 20 * 2 for the caption.
        UiUtil.SetBackgroundWidth(m_ui_container["event_info_root"]["point_root"]["point_desc"].transform, m_ui_container["event_info_root"]["point_root"]["desc_bg"].transform, 20);
        UiUtil.SetBackgroundWidth(m_ui_container["event_info_root"]["point_root"]["point_lb"].transform, m_ui_container["event_info_root"]["point_root"]["label_bg"].transform, 20 * 2);

        // The tint is reset to normal before the status branch. A detail that was grayed earlier
        // otherwise stays gray after it is refreshed.
        SetPictureNormalColor(m_ui_container["event_info_root"].transform);
        // An m_is_kingdom of 0 hides the kingdom badge, and any other value shows it.
        if (theme_info.m_is_kingdom == 0)
        {
            m_ui_container["event_info_root"]["cornermark_status_root"]["kingdows_status"].active = false;
        }
        else
        {
            m_ui_container["event_info_root"]["cornermark_status_root"]["kingdows_status"].active = true;
        }

        // Status 0 counts down to m_begin_time, status 1 to m_end_time, and every other value
        // takes the ended branch. For example, begin 1000 with game time 400 gives 600 seconds,
        // which is passed to SecToDHMS after a cast that truncates the long to int.
        long time = 0;
        if (theme_info.m_theme_status == 0)
        {
            m_ui_container["event_info_root"]["time_root"]["preview_status"].SetTab();

            time = theme_info.m_begin_time - TimerManager.GameTime();
            m_ui_container["event_info_root"]["time_root"]["preview_status"]["time_desc"].text = Util.SecToDHMS((int)time);
            UiUtil.SetBackgroundWidth(m_ui_container["event_info_root"]["time_root"]["preview_status"]["time_desc"].transform, m_ui_container["event_info_root"]["time_root"]["preview_status"]["time_bg"].transform, 20 * 2);
            UiUtil.SetBackgroundWidth(m_ui_container["event_info_root"]["time_root"]["preview_status"]["preview_lb"].transform, m_ui_container["event_info_root"]["time_root"]["preview_status"]["label_bg"].transform, 20 * 2);
        }
        else if (theme_info.m_theme_status == 1)
        {
            m_ui_container["event_info_root"]["time_root"]["ongoing_status"].SetTab();

            time = theme_info.m_end_time - TimerManager.GameTime();
            m_ui_container["event_info_root"]["time_root"]["ongoing_status"]["time_desc"].text = Util.SecToDHMS((int)time);
            UiUtil.SetBackgroundWidth(m_ui_container["event_info_root"]["time_root"]["ongoing_status"]["time_desc"].transform, m_ui_container["event_info_root"]["time_root"]["ongoing_status"]["time_bg"].transform, 20 * 2);
            UiUtil.SetBackgroundWidth(m_ui_container["event_info_root"]["time_root"]["ongoing_status"]["ongoing_lb"].transform, m_ui_container["event_info_root"]["time_root"]["ongoing_status"]["label_bg"].transform, 20 * 2);
        }
        else // theme_info.m_theme_status == 2
        {
            m_ui_container["event_info_root"]["time_root"]["ended_status"].SetTab();
            UiUtil.SetBackgroundWidth(m_ui_container["event_info_root"]["time_root"]["ended_status"]["ended_lb"].transform, m_ui_container["event_info_root"]["time_root"]["ended_status"]["label_bg"].transform, 20 * 2);
            // The ended branch shows no time. It only grays the header once m_lable_end has
            // passed, that is, when the difference is negative.
            time = theme_info.m_lable_end - TimerManager.GameTime();
            if (time < 0)
            {
                SetPictureGray(m_ui_container["event_info_root"].transform);
            }
        }
        // The first tick comes one second after the header is drawn and then repeats every second.
        // UpdateThemeDetailPage keeps the countdown current and triggers refreshes.
        InvokeRepeating("UpdateThemeDetailPage", 1, 1);
    }

    /// <summary>
    /// Builds the event tab. An m_id of -1 skips every content section, but the bottom bar and
    /// scroll view are still updated so the tab switches cleanly.
    /// </summary>
    public void view_event_tab_btn(Hashtable hash_param)
    {
        CancelInvoke("UpdateThemeDetailPage");
        CancelInvoke("UpdateThemeRankPage");

        m_ui_trans = "event_root";
        // The bottom bar starts in the no-bar state. SetViewPortRange below may swap it for the
        // event bar.
        m_ui_container["bottom_bar_status_group"]["no_bottom_bar_status"].SetTab();
        m_ui_container["theme_tab_root"]["event_root"].SetTab();

        m_theme_detail = (ThemeEventDetail)hash_param["theme_detail"];
        ThemeEventBrief theme_info = m_theme_detail.m_basic;
        UserResult user_result = m_theme_detail.m_self_result;
        // The description, top rewards, kingdom relations and score guide are stacked in this
        // order. Each later setter positions its block below one placed earlier.
        if (theme_info.m_id != -1)
        {
            SetEventInfoRoot("event_root", hash_param);
            SetEventTopRewards();
            SetKingdomRelationInfo(m_theme_detail);
            SetGuideInfo();
        }

        // The bar appears only for share mode 1, and only while force_set is false. Once
        // UpdateThemeDetailPage has seen the event end, the rebuilt tab shows no bar.
        SetViewPortRange(m_theme_detail.m_basic.m_share_mode == 1, force_set, theme_info.m_theme_status);

        m_event_scroll_view.UpdateView();
    }

    /// <summary>
    /// Only event type 1 shows kingdom slots. Other types switch the section to its none_status
    /// tab.
    /// </summary>
    void SetKingdomRelationInfo(ThemeEventDetail detail)
    {
        // The relation countdown is restarted further down only when the event is running and a
        // refresh time is still ahead, so any earlier schedule is dropped first.
        CancelInvoke("UpdateKVKRelationTime");

        if (detail.m_basic.m_event_type == 1)
        { 
            m_ui_container["kindom_relation_root"]["has_status"].SetTab();

            m_ui_container["kindom_relation_root"]["relation_bg_icon"].icon = DataUtil.GetIconName(ICON_TYPE.ICON_SMALL_TEXTURE, 85);
            m_ui_container["kindom_relation_root"]["mul_icon"].icon = DataUtil.GetIconName(ICON_TYPE.VIP_STAGE, 10);

            // The icon name is 235, a dash and the truncated hunt factor. A factor of 2.7 gives
            // "235-2".
            m_ui_container["hunter_info_root"]["points_icon"].icon = 235 + "-" + (int)detail.m_hunt_factor;
            long refresh_time = detail.m_kindom_refresh_time - TimerManager.GameTime();
            long begin_time = detail.m_basic.m_begin_time - TimerManager.GameTime();
            long end_time = detail.m_basic.m_end_time - TimerManager.GameTime();
            // There are three time cases. Before the start and after the end, slot 1 shows the
            // player's own kingdom and the other three show "?" with the same throne icon. While
            // the event runs, the kingdom list is laid out around the player's own server.
            if (begin_time > 0)
            {
                ServerBrief svr = ServerModel.GetTileBySvrId(PlayerModel.GetSelfPlayerDetail().m_kindom_id);

                m_ui_container["kindom_relation_root"]["time_root"].active = false;
                string icon_name = DataUtil.GetIconName(ICON_TYPE.MAP_THRONE_ICON, ServerModel.GetSerManorResId(svr.m_id));
                // Slots are addressed by name, from "[0]kindom_root" to "[3]kindom_root". Slot 1
                // is the player's own position.
                int safe_count = 4;
                for (int i = 0; i < safe_count; i++)
                {
                    string name = "[" + i + "]kindom_root";
                    if (i != 1)
                    {
                        m_ui_container[name]["none_status"].SetTab();
                        m_ui_container[name]["none_status"]["kindom_icon"].icon = icon_name;
                        m_ui_container[name]["none_status"]["svr_name_lb"].text = "?";
                    }
                    else
                    {
                        m_ui_container[name]["has_status"].SetTab();
                        m_ui_container[name]["has_status"]["kindom_icon"].icon = icon_name;
                        m_ui_container[name]["has_status"]["svr_name_lb"].text = svr.m_name;
                    }
                }
            }
            else if(begin_time <= 0 && end_time > 0)
            {
                ServerBrief item = new ServerBrief();
                int cur_self_index = GetSelfServerIndex(detail);
                // Only imax slots are written in this loop. If the list holds fewer than four
                // kingdoms, the remaining slots keep whatever they showed before.
                for (int i = 0, imax = detail.m_kindom_list.Count; i < imax; i ++)
                {
                    // This rotates the list so the player's own entry lands in slot 1. With imax 4
                    // and self index 2, i = 0..3 gives j = 1, 2, 3, 0. Adding imax keeps the value
                    // non-negative when the self index is 0: (0 - 1 + 0 + 4) % 4 = 3.
                    int j = (cur_self_index - 1 + i + imax) % imax;
                    // m_kindom_list maps a display position to an index into m_sid_list, which in
                    // turn supplies the server id.
                    j = detail.m_kindom_list[j];
                    item = ServerModel.GetTileBySvrId(detail.m_basic.m_sid_list[j].m_sid);

                    string name = "[" + i + "]kindom_root";
                    string icon_name = DataUtil.GetIconName(ICON_TYPE.MAP_THRONE_ICON, ServerModel.GetSerManorResId(item.m_id));
                    m_ui_container[name]["has_status"].SetTab();
                    m_ui_container[name]["has_status"]["kindom_icon"].icon = icon_name;
                    m_ui_container[name]["has_status"]["svr_name_lb"].text = item.m_name;
                }

                m_ui_container["kindom_relation_root"]["time_root"].active = true;
                // The countdown label and its one-second tick run only while a relation refresh is
                // still ahead. Otherwise the time row is hidden.
                if (refresh_time > 0)
                {
                    m_ui_container["kindom_relation_root"]["time_desc"].text = Util.SecToHMS((int)refresh_time);
                    InvokeRepeating("UpdateKVKRelationTime", 1, 1);
                }
                else
                {
                    m_ui_container["kindom_relation_root"]["time_root"].active = false;
                }
            }
            else
            {
                ServerBrief self_svr = ServerModel.GetTileBySvrId(PlayerModel.GetSelfPlayerDetail().m_kindom_id);

                m_ui_container["kindom_relation_root"]["time_root"].active = false;
                string icon_name = DataUtil.GetIconName(ICON_TYPE.MAP_THRONE_ICON, ServerModel.GetSerManorResId(self_svr.m_id));
                int safe_count = 4;
                for (int i = 0; i < safe_count; i++)
                {
                    string name = "[" + i + "]kindom_root";
                    if (i != 1)
                    {
                        m_ui_container[name]["none_status"].SetTab();
                        m_ui_container[name]["none_status"]["kindom_icon"].icon = icon_name;
                        m_ui_container[name]["none_status"]["svr_name_lb"].text = "?";
                    }
                    else
                    {
                        m_ui_container[name]["has_status"].SetTab();
                        m_ui_container[name]["has_status"]["kindom_icon"].icon = icon_name;
                        m_ui_container[name]["has_status"]["svr_name_lb"].text = self_svr.m_name;
                    }
                }
            }
        }
        else
        {
            m_ui_container["kindom_relation_root"]["none_status"].SetTab();
        }

        // The title and slots are re-stacked after the content changes, and then the whole
        // relation block is placed below the top rewards.
        UiUtil.SetWidgetUpDown(m_ui_container["kindom_relation_root"]["title_root"].transform, m_ui_container["kindom_relation_root"]["item_root"].transform, 0, true);
        UiUtil.SetWidgetUpDown(m_ui_container["top_rewards_root"].transform, m_ui_container["kindom_relation_root"].transform, 0, true);
    }

    /// <summary>
    /// Works in two steps. First it finds the position of the player's kingdom id in m_sid_list;
    /// the last match wins, and 0 is used if there is none. Then it returns the index in
    /// m_kindom_list whose entry equals that position, or 0 if no entry does. Example: sid list
    /// [101, 205, 330] with own id 205 gives position 1, and kindom list [2, 1, 0] returns 1.
    /// </summary>
    int GetSelfServerIndex(ThemeEventDetail theme)
    {
        int self_svr_id = PlayerModel.GetSelfPlayerDetail().m_kindom_id;
        List<KindomResult> list = theme.m_basic.m_sid_list;
        int index = 0;
        for (int i = 0; i < list.Count; i ++)
        {
            if (list[i].m_sid == self_svr_id)
            {
                index = i;
            }
        }

        List<int> server_list = theme.m_kindom_list;
        for (int i = 0; i < server_list.Count; i++)
        {
            if (server_list[i] == index)
            {
                return i;
            }
        }

        return 0;
    }

    /// <summary>
    /// Builds the goals tab, which shows a progress bar over the personal goal thresholds and one
    /// row per goal. As with the event tab, an m_id of -1 skips the content but still updates the
    /// bar and scroll view.
    /// </summary>
    public void view_goal_tab_btn(Hashtable hash_param)
    {
        CancelInvoke("UpdateThemeDetailPage");
        CancelInvoke("UpdateThemeRankPage");

        m_ui_trans = "goals_root";
        m_ui_container["bottom_bar_status_group"]["no_bottom_bar_status"].SetTab();
        m_ui_container["theme_tab_root"]["goals_root"].SetTab();
        m_theme_detail = (ThemeEventDetail)hash_param["theme_detail"];
        if (m_theme_detail.m_basic.m_id != -1)
        {
            SetEventInfoRoot("goals_root", hash_param);

            // The title background is sized to the rewards description first, and then the
            // progress block is placed below the title. Both happen before the bar and the list
            // are filled.
            UiUtil.SetBackgroundHeight(m_ui_container["goals_root"]["goals_rewards_info_desc"].transform, m_ui_container["goals_root"]["title_bg"].transform, 12 * 2, 4, true);
            UiUtil.SetWidgetUpDown(m_ui_container["goals_root"]["point_progress_root"].transform, m_ui_container["goals_root"]["title_root"].transform, 3, true);

            SetPointProgress();
            SetGoalList();
        }

        // The goals bar uses the same share-mode and force_set rule as the event tab.
        SetViewPortRange(m_theme_detail.m_basic.m_share_mode == 1, force_set, m_theme_detail.m_basic.m_theme_status);

        m_goals_scroll_view.UpdateView();
    }

    /// <summary>
    /// Builds the rank tab. Status 0 shows the reward brackets. Status 1 shows live rankings and
    /// re-broadcasts a refresh every m_auto_refresh_interval seconds. Status 2 shows the final
    /// rankings with no refresh.
    /// </summary>
    public void view_rank_tab_btn(Hashtable hash_param)
    {
        CancelInvoke("UpdateThemeDetailPage");
        CancelInvoke("UpdateThemeRankPage");

        m_ui_trans = "rank_root";
        // The rank tab always uses the rank bottom bar and never calls SetViewPortRange, so
        // force_set has no effect here.
        m_ui_container["bottom_bar_status_group"]["rank_bottom_bar_status"].SetTab();
        m_ui_container["theme_tab_root"]["rank_root"].SetTab();
        m_theme_detail = (ThemeEventDetail)hash_param["theme_detail"];
        if (m_theme_detail.m_basic.m_id != -1)
        {
            SetEventInfoRoot("rank_root", hash_param);
            ThemeEventBrief theme_info = m_theme_detail.m_basic;
            if (theme_info.m_theme_status == 0)
            {
                SetRankTabRewardInfo();
            }
            else if(theme_info.m_theme_status == 1)
            {
                SetRankTabRankInfo();
                // The interval is converted to float seconds for InvokeRepeating. The first
                // refresh waits one full interval.
                float interval = theme_info.m_auto_refresh_interval * 1.0f;
                InvokeRepeating("UpdateThemeRankPage", interval, interval);
            }
            else if (theme_info.m_theme_status == 2)
            {
                SetRankTabRankInfo();
            }
        }

        // re_pos defaults to true and is passed on to the rank scroll view's update.
        // UpdateThemeRankPage sends false in its periodic refresh.
        bool re_pos = true;
        if (hash_param.Contains("re_pos"))
        {
            re_pos = (bool)hash_param["re_pos"];
        }
        m_rank_scroll_view.UpdateView(re_pos, false, true);
    }

    /// <summary>
    /// Builds the alliance tab. Players in an alliance get the header, progress bar and alliance
    /// goal list. Players without one get a placeholder and a plain one-second tick, because
    /// SetEventInfoRoot, which normally starts that tick, is skipped.
    /// </summary>
    public void view_alliance_tab_btn(Hashtable hash_param)
    {
        CancelInvoke("UpdateThemeDetailPage");
        CancelInvoke("UpdateThemeRankPage");

        m_ui_trans = "alliance_root";
        m_ui_container["theme_tab_root"]["alliance_root"].SetTab();
        // The no-bar state is set first. The alliance bar replaces it only when the player has
        // joined an alliance.
        m_ui_container["bottom_bar_status_group"]["no_bottom_bar_status"].SetTab();
        
        m_theme_detail = (ThemeEventDetail)hash_param["theme_detail"];
        if (m_theme_detail.m_basic.m_id != -1)
        {
            if (AllianceModel.HasJoin())
            {
                m_ui_container["alliance_root"]["have_alliance_root"].SetTab();
                SetEventInfoRoot("alliance_root", hash_param);
                m_ui_container["bottom_bar_status_group"]["alliance_bottom_bar_status"].SetTab();

                UiUtil.SetBackgroundHeight(m_ui_container["alliance_root"]["goals_rewards_info_desc"].transform, m_ui_container["alliance_root"]["title_bg"].transform, 12 * 2, 4, true);
                UiUtil.SetWidgetUpDown(m_ui_container["alliance_root"]["point_progress_root"].transform, m_ui_container["alliance_root"]["title_root"].transform, 3, true);

                SetAlliancePointProgress();
                SetAllianceGoalList();
            }
            else
			{
				m_ui_container["theme_event_tab_group"]["alliance_tab_btn"].SetButton();
                m_ui_container["alliance_root"]["no_alliance_root"].SetTab();
				m_ui_container["bottom_bar_status_group"]["no_bottom_bar_status"].SetTab();
                InvokeRepeating("UpdateThemeDetailPage", 1, 1);
            }
        }

        m_alliance_scroll_view.UpdateView();
    }

    /// <summary>
    /// Re-runs the handler for the tab recorded in m_ui_trans. Each handler casts
    /// hash_param["theme_detail"], so hash_param must hold a detail. Before any tab has been shown,
    /// m_ui_trans is empty and nothing happens.
    /// </summary>
    public void view_refresh_window(Hashtable hash_param)
    {
        switch (m_ui_trans)
        { 
            case "event_root":
                view_event_tab_btn(hash_param);
                break;
            case "goals_root":
                view_goal_tab_btn(hash_param);
                break;
            case "rank_root":
                view_rank_tab_btn(hash_param);
                break;
            case "alliance_root":
                view_alliance_tab_btn(hash_param);
                break;
        }
    }

    /// <summary>
    /// Chooses the bottom bar variant for the current tab and moves that tab's bottom_right anchor
    /// to the matching footer marker. The force_set parameter shadows the field of the same name.
    /// </summary>
    void SetViewPortRange(bool has_bottom, bool force_set, int theme_status)
    {
        Transform pos_tran;
        // Only the event and goals tabs have bar variants. Another tab that passes has_bottom true
        // only gets its anchor moved to the has-bottom position.
        if (has_bottom && !force_set)
        {
            switch(m_ui_trans)
            {
                case "event_root":
                    m_ui_container["bottom_bar_status_group"]["event_bottom_bar_status"].SetTab();
                    // Event type 2 uses a layout with two buttons, send and go, and every other
                    // type uses a single send button. In both, the active buttons appear only
                    // while status is 1, and the gray versions are shown otherwise.
                    if (m_theme_detail.m_basic.m_event_type == 2)
                    { 
                        m_ui_container["bottom_bar_status_group"]["event_bottom_bar_status"]["lost_battle_event_root"].SetTab();
                        if (theme_status == 1)
                        {
                            m_ui_container["bottom_bar_status_group"]["lost_battle_event_root"]["send_btn"].SetTab();
                            m_ui_container["bottom_bar_status_group"]["lost_battle_event_root"]["go_btn"].SetTab();
                        }
                        else
                        {
                            m_ui_container["bottom_bar_status_group"]["lost_battle_event_root"]["gray_send_btn"].SetTab();
                            m_ui_container["bottom_bar_status_group"]["lost_battle_event_root"]["gray_go_btn"].SetTab();
                        }
                    }
                    else
                    {
                        m_ui_container["bottom_bar_status_group"]["event_bottom_bar_status"]["normal_event_root"].SetTab();
                        if (theme_status == 1)
                        {
                            m_ui_container["bottom_bar_status_group"]["normal_event_root"]["send_btn"].SetTab();
                        }
                        else
                        {
                            m_ui_container["bottom_bar_status_group"]["normal_event_root"]["gray_send_btn"].SetTab();
                        }
                    }
                    break;
                case "goals_root":
                    m_ui_container["bottom_bar_status_group"]["goals_bottom_bar_status"].SetTab();
                    if (theme_status == 1)
                    {
                        m_ui_container["bottom_bar_status_group"]["goals_bottom_bar_status"]["send_btn"].SetTab();
                    }
                    else
                    {
                        m_ui_container["bottom_bar_status_group"]["goals_bottom_bar_status"]["gray_send_btn"].SetTab();
                    }
                    break;
            }

            pos_tran = m_ui_container["footer"]["br_has_bottom_pos"].transform;
        }
        else
        {
            m_ui_container["bottom_bar_status_group"]["no_bottom_bar_status"].SetTab();
            pos_tran = m_ui_container["footer"]["br_no_bottom_pos"].transform;
        }

        // m_ui_trans must already name a root with a bottom_right child, which is why every
        // handler sets it before calling here.
        m_ui_container[m_ui_trans]["bottom_right"].transform.position = pos_tran.position;
    }

    /// <summary>
    /// Fills up to five reward slots, named "[1]top_reward_icon" to "[5]top_reward_icon". Slots
    /// without a reward are hidden, and any rewards beyond the fifth are not shown.
    /// </summary>
    void SetEventTopRewards()
    {
        // The rewards block is placed below the description first, so the kingdom section that
        // follows can stack below it.
        UiUtil.SetWidgetUpDown(m_ui_container["event_desc_root"].transform, m_ui_container["top_rewards_root"].transform, 0, true);

        List<Reward> list = m_theme_detail.m_top_reward;
        for (int i = 0; i < 5; i++)
        {
            string name = string.Format("[{0}]top_reward_icon", (i + 1));
            if (i < list.Count)
            {
                Reward reward = list[i];
                m_ui_container["event_root"]["top_rewards_root"]["item_root"][name].gameObject.SetActive(true);
                m_ui_container["event_root"]["top_rewards_root"]["item_root"][name].icon = DataUtil.GetIconName(reward.m_type, reward.m_icon_name);
                // The only difference between the two calls is the fourth flag passed to
                // RewardUtil.SetReward, which is true only for rewards of type 1.
                if (reward.m_type == 1)
                {
                    RewardUtil.SetReward(m_ui_container["event_root"]["top_rewards_root"]["item_root"][name].transform, reward, true, true, true);
                }
                else
                {
                    RewardUtil.SetReward(m_ui_container["event_root"]["top_rewards_root"]["item_root"][name].transform, reward, true, false, true);
                }
            }
            else
            {
                m_ui_container["event_root"]["top_rewards_root"]["item_root"][name].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Builds one row per score rule in the guide list, with rows spaced 148 / 2 = 74 units apart.
    /// It then stacks the list under its title and the guide block under the kingdom section.
    /// </summary>
    void SetGuideInfo()
    {
        m_ui_container["guide_info_root"]["title_root"]["title_desc"].text = DocmData.GetLabel(14070);

        List<ThemeEventScoreRule> guide_list = m_theme_detail.m_score_rule;
        float item_height = 148 / 2.0f;
        ObjInstantian obj = new ObjInstantian();
        List<Transform> all_list = new List<Transform>();
        Transform grid_tran = m_ui_container["guide_info_root"]["list_root"].transform;
        obj.Init(grid_tran, item_height);
        // The list is sized to exactly the rule count, so all_list[i] exists for every rule in the
        // loop below.
        obj.Instantiate(guide_list.Count, ref all_list, true);

        for (int i = 0; i < guide_list.Count; i++)
        {
            ThemeEventScoreRule score_rule = guide_list[i];
            all_list[i].localScale = Vector3.one;
            Transform cur_tran = all_list[i];
            m_ui_container[cur_tran]["name_desc"].text = score_rule.m_doc;
            // Rules worth more than one point and rules worth one point or less use different
            // label ids. Both format the value with "n0", which uses group separators and no
            // decimals, so 12345 becomes "12,345" in an English culture.
            if (score_rule.m_points > 1)
            {
                m_ui_container[cur_tran]["point_desc"].text = DocmData.GetEscLabel(14152, score_rule.m_points.ToString("n0"));
            }
            else
            {
                m_ui_container[cur_tran]["point_desc"].text = DocmData.GetEscLabel(14072, score_rule.m_points.ToString("n0"));
            }

            // Each row's line sprite gets a depth derived from its index, so consecutive rows do
            // not share a depth.
            UiUtil.SetShadowItemDepth(m_ui_container[cur_tran]["line_sp"].transform, i);

        }

        UiUtil.SetWidgetUpDown(m_ui_container["guide_info_root"]["title_root"].transform, m_ui_container["guide_info_root"]["list_root"].transform, 1, true);
        UiUtil.SetWidgetUpDown(m_ui_container["event_root"]["kindom_relation_root"].transform, m_ui_container["event_root"]["guide_root"].transform, 0, true);
    }

    /// <summary>
    /// Ticks every second while a kingdom relation refresh is pending. When the time reaches zero,
    /// it stops itself and broadcasts a window refresh so the tab is rebuilt from newer detail.
    /// </summary>
    void UpdateKVKRelationTime()
    {
        long refresh_time = m_theme_detail.m_kindom_refresh_time - TimerManager.GameTime();
        if (refresh_time > 0)
        {
            m_ui_container["kindom_relation_root"]["time_desc"].text = Util.SecToHMS((int)refresh_time);
        }
        else
        {
            CancelInvoke("UpdateKVKRelationTime");
            MsgManager.Broadcast(MsgHelper.Action("ThemeEvent", "action_refresh_window"), null);
        }
    }

    /// <summary>
    /// Keeps the header countdown current, once per second. It stops when the active tab root is
    /// hidden. It does not change the status itself; when a deadline passes it broadcasts a refresh
    /// and relies on a new detail to move to the next status.
    /// </summary>
    void UpdateThemeDetailPage()
    {
        if (m_ui_container["theme_tab_root"][m_ui_trans].active == false)
        {
            CancelInvoke("UpdateThemeDetailPage");
            return;
        }

        ThemeEventBrief theme_info = m_theme_detail.m_basic;
        long time = 0;
        if (theme_info.m_theme_status == 1)
        {
            time = theme_info.m_end_time - TimerManager.GameTime();
            // While time remains, force_set is cleared so the bottom bar comes back on the next
            // rebuild. Once the end passes, force_set is set before the refresh, so the rebuilt
            // tab drops the bar.
            if (time >= 0)
            {
                force_set = false;
                m_ui_container["event_info_root"]["time_root"]["ongoing_status"]["time_desc"].text = Util.SecToDHMS((int)time);
                UiUtil.SetBackgroundWidth(m_ui_container["event_info_root"]["time_root"]["ongoing_status"]["time_desc"].transform, m_ui_container["event_info_root"]["time_root"]["ongoing_status"]["time_bg"].transform, 20 * 2);
            }
            else
            {
                CancelInvoke("UpdateThemeDetailPage");
                force_set = true;
                MsgManager.Broadcast(MsgHelper.Action("ThemeEvent", "action_refresh_window"), null);
            }
        }
        else if (theme_info.m_theme_status == 0)
        {
            // In the preview state, passing the start time triggers a refresh but leaves force_set
            // unchanged.
            time = theme_info.m_begin_time - TimerManager.GameTime();
            if (time >= 0)
            {
                m_ui_container["event_info_root"]["time_root"]["preview_status"]["time_desc"].text = Util.SecToDHMS((int)time);
                UiUtil.SetBackgroundWidth(m_ui_container["event_info_root"]["time_root"]["preview_status"]["time_desc"].transform, m_ui_container["event_info_root"]["time_root"]["preview_status"]["time_bg"].transform, 20 * 2);
            }
            else
            {
                CancelInvoke("UpdateThemeDetailPage");
                MsgManager.Broadcast(MsgHelper.Action("ThemeEvent", "action_refresh_window"), null);
            }
        }
        else if (theme_info.m_theme_status == 2)
        {
            time = theme_info.m_lable_end - TimerManager.GameTime();
            // The m_theme_btn_gray guard means an ended event is tinted and flagged on the first
            // tick after m_lable_end, not on every tick.
            if (time < 0 && !m_theme_btn_gray)
            {
                force_set = true;
                SetPictureGray(m_ui_container["event_info_root"].transform);
            }
        }
    }

    /// <summary>
    /// Ticks at the event's auto-refresh interval. It stops itself once the rank tab is hidden or
    /// the event is no longer ongoing; otherwise it asks for a refresh with re_pos set to false.
    /// </summary>
    void UpdateThemeRankPage()
    {
        if (m_ui_container["theme_tab_root"]["rank_root"].active == false || m_theme_detail.m_basic.m_theme_status != 1)
        {
            CancelInvoke("UpdateThemeRankPage");
            return;
        }

        Hashtable hash = new Hashtable();
        hash.Add("re_pos", false);
        MsgManager.Broadcast(MsgHelper.Action("ThemeEvent", "action_refresh_window"), hash);
    }

    /// <summary>
    /// Collects each personal goal's m_to value as a threshold and passes them to the progress bar
    /// together with the player's score. The score is also shown with comma grouping.
    /// </summary>
    void SetPointProgress()
    {
        List<ThemeEventReward> goals_reward = m_theme_detail.m_user_goal_reward;
        List<long> goals_points = new List<long>();
        for (int i = 0; i < goals_reward.Count; i++)
        {
            goals_points.Add(goals_reward[i].m_to);
        }
        long get_point = m_theme_detail.m_self_result.m_score;

        Transform progress_tran = m_ui_container["theme_tab_root"]["goals_root"]["point_progress_bar"].transform;
        SetProgressBar(progress_tran, goals_points, get_point);

        m_ui_container["theme_tab_root"]["goals_root"]["point_progress_root"]["cur_points_desc"].text = Util.LongValueToCommaString(get_point);
    }

    /// <summary>
    /// Works like SetPointProgress, but uses the alliance goal thresholds, the alliance score and
    /// the alliance tab's widgets.
    /// </summary>
    void SetAlliancePointProgress()
    {
        List<ThemeEventReward> goals_reward = m_theme_detail.m_alliance_goal_reward;
        List<long> goals_points = new List<long>();
        for (int i = 0; i < goals_reward.Count; i++)
        {
            goals_points.Add(goals_reward[i].m_to);
        }
        long get_point = m_theme_detail.m_alliance_result.m_score;

        Transform progress_tran = m_ui_container["theme_tab_root"]["alliance_root"]["point_progress_bar"].transform;
        SetProgressBar(progress_tran, goals_points, get_point);

        m_ui_container["theme_tab_root"]["alliance_root"]["point_progress_root"]["cur_points_desc"].text = Util.LongValueToCommaString(get_point);
    }

    /// <summary>
    /// The transform must carry a MyOffsetProgress component, because GetComponent is not
    /// null-checked before InitProgress.
    /// </summary>
    void SetProgressBar(Transform trans, List<long> goals_list, long get_point = 0)
    {
        MyOffsetProgress point_progress_bar = trans.GetComponent<MyOffsetProgress>();
        point_progress_bar.InitProgress(goals_list, get_point);
    }

    /// <summary>
    /// Creates one row per personal goal. Each row gets its label, its reward items and an internal
    /// layout, and is then stacked below the previous row. The finished list is placed below the
    /// goals title.
    /// </summary>
    void SetGoalList()
    {
        List<ThemeEventReward> goals_reward = m_theme_detail.m_user_goal_reward;

        ObjInstantian obj = new ObjInstantian();
        List<Transform> all_list = new List<Transform>();
        Transform grid_tran = m_ui_container["goals_root"]["goal_list_root"].transform;
        obj.Init(grid_tran, 0, 0);
        obj.Instantiate(goals_reward.Count, ref all_list, true);

        for (int i = 0; i < goals_reward.Count; i++)
        {
            ThemeEventReward reward = goals_reward[i];
            all_list[i].localScale = Vector3.one;
            Transform cur_tran = all_list[i];

            // The 1-based goal number and the thousands-grouped threshold are passed to the label
            // joined by "&". Goal index 2 with m_to 50000 sends "3&50,000".
            m_ui_container[cur_tran]["goal_desc"].text = DocmData.GetEscLabel(65063, (i + 1) + "&" + reward.m_to.ToString("n0"));
            SetGoalRewardItem(cur_tran, reward, i);
            UiUtil.SetWidgetUpDown(m_ui_container[cur_tran]["reward_desc_root"].transform, m_ui_container[cur_tran]["reward_list_root"].transform, 0, true);

            // The first row keeps its position from instantiation. Every later row is positioned
            // relative to the one before it.
            if (i != 0)
            {
                Transform last_tran = all_list[i - 1];
                UiUtil.SetWidgetUpDown(last_tran, cur_tran, 0, true);
            }
        }
        UiUtil.SetWidgetUpDown(m_ui_container["goals_root"]["title_root"].transform, m_ui_container["goal_list_root"].transform, 1, true);
    }

    /// <summary>
    /// Mirrors SetGoalList for alliance goals, using a different label id and the alliance list
    /// root.
    /// </summary>
    void SetAllianceGoalList()
    {
        List<ThemeEventReward> goals_reward = m_theme_detail.m_alliance_goal_reward;
        ObjInstantian obj = new ObjInstantian();
        List<Transform> all_list = new List<Transform>();
        Transform grid_tran = m_ui_container["alliance_root"]["alliance_goal_list_root"].transform;
        obj.Init(grid_tran, 0, 0);
        obj.Instantiate(goals_reward.Count, ref all_list, true);

        for (int i = 0; i < goals_reward.Count; i++)
        {
            ThemeEventReward reward = goals_reward[i];
            all_list[i].localScale = Vector3.one;
            Transform cur_tran = all_list[i];

            m_ui_container[cur_tran]["goal_desc"].text = DocmData.GetEscLabel(65065, (i + 1) + "&" + reward.m_to.ToString("n0"));
            SetGoalRewardItem(cur_tran, reward, i);
            UiUtil.SetWidgetUpDown(m_ui_container[cur_tran]["reward_desc_root"].transform, m_ui_container[cur_tran]["reward_list_root"].transform, 0, true);

            if (i != 0)
            {
                Transform last_tran = all_list[i - 1];
                UiUtil.SetWidgetUpDown(last_tran, cur_tran, 0, true);
            }
        }
        UiUtil.SetWidgetUpDown(m_ui_container["alliance_root"]["title_root"].transform, m_ui_container["alliance_root"]["alliance_goal_list_root"].transform, 0, true);
    }

    /// <summary>
    /// Lays out a goal's rewards horizontally, 212 / 2 = 106 units apart. The collected marker
    /// comes from the goal's m_has_get, so every item of one goal shows the same state.
    /// </summary>
    void SetGoalRewardItem(Transform cur_tran, ThemeEventReward goal_reward, int index)
    {
        List<Reward> reward_list = goal_reward.m_reward_list;
        float item_wight = 212 / 2.0f;
        ObjInstantian obj = new ObjInstantian();
        List<Transform> all_list = new List<Transform>();
        Transform grid_tran = m_ui_container[cur_tran]["reward_list_root"].transform;
        obj.Init(grid_tran, item_wight);
        obj.Instantiate(reward_list.Count, ref all_list, true);

        for (int i = 0; i < reward_list.Count; i++)
        {
            Reward reward = reward_list[i];
            all_list[i].localScale = Vector3.one;
            Transform item_tran = all_list[i];
            // The amount is shown as "*" followed by the grouped number, so 1500 appears as
            // "*1,500".
            m_ui_container[item_tran]["num_desc"].text = "*" + reward.m_num.ToString("n0");
            if (reward.m_type == 1)
            {
                RewardUtil.SetReward(m_ui_container[item_tran]["reward_icon"].transform, reward, true, true, true);
            }
            else
            {
                RewardUtil.SetReward(m_ui_container[item_tran]["reward_icon"].transform, reward, true, false, true);
            }
            // Outside release builds the name is prefixed with the reward's type and id, for
            // example "(1)(2001)" followed by the name.
            if (Const.IS_RELEASE)
            {
                m_ui_container[item_tran]["name_desc"].text = reward.m_name;
            }
            else
            {
                m_ui_container[item_tran]["name_desc"].text = "(" + reward.m_type + ")" + "(" + reward.m_id + ")" + reward.m_name;
            }
            // The name label is placed to the right of the icon with a 10-unit gap, after the icon
            // has been set.
            UiUtil.SetWidgetLeftRight(m_ui_container[item_tran]["reward_icon"].transform, m_ui_container[item_tran]["name_desc"].transform, 10, true);
            if (goal_reward.m_has_get == true)
            {
                m_ui_container[item_tran]["result_icon_root"]["has_get"].active = true;
                m_ui_container[item_tran]["result_icon_root"]["not_get"].active = false;
            }
            else
            {
                m_ui_container[item_tran]["result_icon_root"]["has_get"].active = false;
                m_ui_container[item_tran]["result_icon_root"]["not_get"].active = true;
            }

            UiUtil.SetShadowItemDepth(m_ui_container[item_tran]["goals_rewards_bg"].transform, i);
        }
    }

    /// <summary>
    /// Shows the preview of rank rewards. There is one row per rank bracket, each with a nested row
    /// of rewards spaced 208 / 2 = 104 units apart, and rows stack with a gap of 2.
    /// </summary>
    void SetRankTabRewardInfo()
    {
        m_ui_container["rank_root"]["rank_list_root"]["preview_status"].SetTab();
        m_ui_container["rank_bottom_bar_status"]["preview_bottom_bar_root"].SetTab();

        UiUtil.SetBackgroundHeight(m_ui_container["rank_root"]["preview_status"]["rank_rewards_info_desc"].transform, m_ui_container["rank_root"]["preview_status"]["title_bg"].transform, 12 * 2, 4, true);

        List<ThemeEventReward> reward_list = m_theme_detail.m_rank_reward;
        ObjInstantian obj = new ObjInstantian();
        List<Transform> all_list = new List<Transform>();
        Transform grid_tran = m_ui_container["rank_root"]["preview_reward_list_root"]["reward_list_panel"].transform;
        obj.Init(grid_tran, 0, 0);
        obj.Instantiate(reward_list.Count, ref all_list, true);

        for (int i = 0; i < reward_list.Count; i++)
        {
            ThemeEventReward reward = reward_list[i];
            all_list[i].localScale = Vector3.one;
            Transform cur_tran = all_list[i];
            // A bracket covering a single rank, such as from 1 to 1, uses the single-rank label. A
            // range, such as 4 to 10, passes "4&10" to the range label.
            if (reward.m_from == reward.m_to)
            {
                m_ui_container[cur_tran]["reward_desc"].text = DocmData.GetEscLabel(65064, reward.m_from.ToString());
            }
            else
            {
                m_ui_container[cur_tran]["reward_desc"].text = DocmData.GetEscLabel(65082, reward.m_from.ToString() + "&" + reward.m_to.ToString());
            }

            List<Reward> one_rewards = reward.m_reward_list;
            float item_wight = 208 / 2.0f;
            ObjInstantian new_obj = new ObjInstantian();
            List<Transform> child_list = new List<Transform>();
            Transform child_tran = m_ui_container[cur_tran]["reward_list_root"].transform;
            new_obj.Init(child_tran, item_wight);
            new_obj.Instantiate(one_rewards.Count, ref child_list, true);

            for (int j = 0; j < one_rewards.Count; j++)
            {
                Reward child_reward = one_rewards[j];
                child_list[j].localScale = Vector3.one;
                Transform child_cur_tran = child_list[j];
                SetRewardItem(child_cur_tran, child_reward);
                UiUtil.SetShadowItemDepth(m_ui_container[child_cur_tran]["rank_rewards_bg"].transform, j);
            }

            UiUtil.SetWidgetUpDown(m_ui_container[cur_tran]["reward_desc_root"].transform, m_ui_container[cur_tran]["reward_list_root"].transform, 0, true);
            if (i != 0)
            {
                Transform last_tran = all_list[i - 1];
                UiUtil.SetWidgetUpDown(last_tran, cur_tran, 2, true);
            }
        }

        UiUtil.SetWidgetUpDown(m_ui_container["rank_root"]["preview_status"]["title_root"].transform, m_ui_container["rank_root"]["preview_status"]["reward_list_panel"].transform, 0, true);
    }

    /// <summary>
    /// Shows live or final rankings. The branch chosen depends on whether the ranking is empty,
    /// whether the player is unranked (rank 0), and whether the player's rank is exact
    /// (m_is_accurate is 1).
    /// </summary>
    void SetRankTabRankInfo()
    {
        m_ui_container["rank_bottom_bar_status"]["ongoing_bottom_bar_root"].SetTab();
        m_ui_container["rank_root"]["rank_list_root"]["ongoing_status"].SetTab();

        UiUtil.SetBackgroundHeight(m_ui_container["rank_root"]["ongoing_status"]["rank_rewards_info_desc"].transform, m_ui_container["rank_root"]["ongoing_status"]["title_bg"].transform, 12 * 2, 4, true);
        UiUtil.SetWidgetUpDown(m_ui_container["rank_root"]["ongoing_status"]["title_root"].transform, m_ui_container["rank_root"]["ongoing_status"]["rank_desc_root"].transform, 1, true);
        UiUtil.SetWidgetUpDown(m_ui_container["rank_root"]["ongoing_status"]["rank_desc_root"].transform, m_ui_container["rank_root"]["ongoing_status"]["self_rank_root"].transform, 1, true);

        ThemeEventBrief theme_info = m_theme_detail.m_basic;
        List<UserResult> rank_list = m_theme_detail.m_rank_result;
        UserResult user_result = m_theme_detail.m_self_result;
        // The last server update time is formatted as a full date-time before it is passed to the
        // label.
        m_ui_container["ongoing_rank_list_root"]["rank_desc_root"]["refresh_time_desc"].text = DocmData.GetEscLabel(30003, Util.SecToYMDHMS(theme_info.m_last_update_time));
        if (rank_list.Count > 0)
        {
            // A rank of 0 means the player is not ranked. A non-zero rank that is not exact goes
            // to the final else branch, which shows the value inside a tip label instead of a rank
            // row.
            if (user_result.m_rank == 0)
            {
                m_ui_container["ongoing_rank_list_root"]["no_rank_status"].SetTab();
                m_ui_container["ongoing_rank_list_root"]["no_rank_status"]["tips_desc"].text = DocmData.GetLabel(65073);
            }
            else if (user_result.m_is_accurate == 1)
            {
                m_ui_container["ongoing_rank_list_root"]["have_rank_status"].SetTab();
                m_ui_container["ongoing_rank_list_root"]["have_rank_status"]["rank_desc"].text = user_result.m_rank.ToString();
                m_ui_container["ongoing_rank_list_root"]["have_rank_status"]["server_desc"].text = "K" + user_result.m_sid;
                if (string.IsNullOrEmpty(user_result.m_al_short_name))
                {
                    m_ui_container["ongoing_rank_list_root"]["have_rank_status"]["name_desc"].text = user_result.m_uname;
                }
                else
                {
                    // When an alliance short name is present, it is formatted through label 92 and
                    // placed in front of the user name.
                    m_ui_container["ongoing_rank_list_root"]["have_rank_status"]["name_desc"].text = DocmData.GetEscLabel(92, user_result.m_al_short_name) + user_result.m_uname;
                }
                
                if (m_theme_detail.m_basic.m_show_rank_score)
                {
                    m_ui_container["ongoing_rank_list_root"]["have_rank_status"]["points_desc"].active = true;
                    m_ui_container["ongoing_rank_list_root"]["have_rank_status"]["points_desc"].text = Util.LongValueToCommaString(user_result.m_score);
                }
                else
                {
                    m_ui_container["ongoing_rank_list_root"]["have_rank_status"]["points_desc"].active = false;
                }
            }
            else
            {
                m_ui_container["ongoing_rank_list_root"]["no_rank_status"].SetTab();
                m_ui_container["ongoing_rank_list_root"]["no_rank_status"]["tips_desc"].text = DocmData.GetEscLabel(65083, user_result.m_rank.ToString());
            }

            // The list is shown and filled only when the ranking has entries. With no entries the
            // list is hidden and an empty-state tip is shown.
            m_ui_container["ongoing_rank_list_root"]["rank_list_root"].active = true;
            SetRankItem();
        }
        else
        {
            m_ui_container["ongoing_rank_list_root"]["no_rank_status"].SetTab();
            m_ui_container["ongoing_rank_list_root"]["no_rank_status"]["tips_desc"].text = DocmData.GetLabel(65074);
            m_ui_container["ongoing_rank_list_root"]["rank_list_root"].active = false;
        }
    }

    /// <summary>
    /// Fills a single rank-reward cell. Unlike the goal items, the count here has no thousands
    /// formatting.
    /// </summary>
    void SetRewardItem(Transform trans, Reward reward)
    {
        if (Const.IS_RELEASE)
        {
            m_ui_container[trans]["name_desc"].text = reward.m_name;
        }
        else
        {
            m_ui_container[trans]["name_desc"].text = "(" + reward.m_type + ")" + "(" + reward.m_id + ")" + reward.m_name;
        }
        RewardUtil.SetReward(m_ui_container[trans]["reward_icon"].transform, reward, true);
        m_ui_container[trans]["num_desc"].text = "*" + reward.m_num;
    }

    /// <summary>
    /// Creates one row per entry in the ranking, using the same name, server and score rules as the
    /// player's own row. The rows are stacked with a gap of 2 below the player's own rank block.
    /// </summary>
    void SetRankItem()
    {
        List<UserResult> rank_list = m_theme_detail.m_rank_result;

        ObjInstantian obj = new ObjInstantian();
        List<Transform> all_list = new List<Transform>();
        Transform grid_tran = m_ui_container["ongoing_rank_list_root"]["rank_list_root"]["rank_list_panel"].transform;
        obj.Init(grid_tran, 0, 0);
        obj.Instantiate(rank_list.Count, ref all_list, true);

        for (int i = 0; i < rank_list.Count; i++)
        {
            UserResult rank_result = rank_list[i];
            all_list[i].localScale = Vector3.one;
            Transform cur_tran = all_list[i];
            // Ranks 1 to 3 use a medal sprite selected by rank - 1, so 0 to 2, and the number
            // label is hidden. Any other rank shows the number and hides the sprite.
            if (rank_result.m_rank >= 1 && rank_result.m_rank <= 3)
            {
                m_ui_container[cur_tran]["rank_sp"].icon = DataUtil.GetIconName(92, (rank_result.m_rank - 1));
                m_ui_container[cur_tran]["rank_desc"].active = false;
            }
            else
            {
                m_ui_container[cur_tran]["rank_desc"].text = rank_result.m_rank + "";
                m_ui_container[cur_tran]["rank_sp"].active = false;
            }
            m_ui_container[cur_tran]["server_desc"].text = "K" + rank_result.m_sid;
            if (string.IsNullOrEmpty(rank_result.m_al_short_name))
            {
                m_ui_container[cur_tran]["name_desc"].text = rank_result.m_uname;
            }
            else
            {
                m_ui_container[cur_tran]["name_desc"].text = DocmData.GetEscLabel(92, rank_result.m_al_short_name) + rank_result.m_uname;
            }

            if (m_theme_detail.m_basic.m_show_rank_score)
            {
                m_ui_container[cur_tran]["points_desc"].active = true;
                m_ui_container[cur_tran]["points_desc"].text = Util.LongValueToCommaString(rank_result.m_score);
            }
            else
            {
                m_ui_container[cur_tran]["points_desc"].active = false;
            }

            // The row's game object is renamed to include the user id, so user 12345 gives
            // "[12345]rank_list_item".
            m_ui_container[cur_tran].gameObject.name = "[" + rank_result.m_uid + "]rank_list_item";

            if (i != 0)
            {
                Transform last_tran = all_list[i - 1];
                UiUtil.SetWidgetUpDown(last_tran, cur_tran, 2, true);
            }
            UiUtil.SetShadowItemDepth(m_ui_container[cur_tran]["click_background"].transform, i);
        }

        UiUtil.SetWidgetUpDown(m_ui_container["rank_root"]["ongoing_status"]["self_rank_root"].transform, m_ui_container["rank_root"]["ongoing_status"]["rank_list_root"].transform, 2, true);
    }

    /// <summary>
    /// Tints the illustration, the kingdom background and the name background to 140 / 255, about
    /// 0.55 per channel with alpha 1. It then sets m_theme_btn_gray so the ended-status tick does
    /// not repeat this.
    /// </summary>
    void SetPictureGray(Transform trans)
    {
        UITexture biao = m_ui_container[trans]["theme_event_item_bg_icon"].gameObject.GetComponent<UITexture>();
        biao.color = new Color(140 / 255.0f, 140 / 255.0f, 140 / 255.0f);

        UISprite kuang = m_ui_container[trans]["kingdom_bg"].gameObject.GetComponent<UISprite>();
        kuang.color = new Color(140 / 255.0f, 140 / 255.0f, 140 / 255.0f);

        UISprite name_kuang = m_ui_container[trans]["name_bg"].gameObject.GetComponent<UISprite>();
        name_kuang.color = new Color(140 / 255.0f, 140 / 255.0f, 140 / 255.0f);

        m_theme_btn_gray = true;
    }
    /// <summary>
    /// Sets the same three widgets back to their normal tint and clears m_theme_btn_gray, so a
    /// later ended-status tick can gray them again.
    /// </summary>
    void SetPictureNormalColor(Transform trans)
    {
        UITexture biao = m_ui_container[trans]["theme_event_item_bg_icon"].gameObject.GetComponent<UITexture>();
        biao.color = new Color(255f, 255f, 255f);

        UISprite kuang = m_ui_container[trans]["kingdom_bg"].gameObject.GetComponent<UISprite>();
        kuang.color = new Color(255f, 255f, 255f);

        UISprite name_kuang = m_ui_container[trans]["name_bg"].gameObject.GetComponent<UISprite>();
        name_kuang.color = new Color(255f, 255f, 255f);

        m_theme_btn_gray = false;

    }
}
