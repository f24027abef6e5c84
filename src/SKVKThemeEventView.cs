/*
 * Drives a themed-event window with three tabs (event details, goals, ranking), drawn on one of
 * two detail pages picked by the event type passed at open. view_open shows that page, builds or
 * reuses the three scroll views, stores the ThemeEventDetail and broadcasts one tab action
 * carrying it. The view_*_tab_btn handlers fill the page from m_theme_detail and record the shown
 * tab in m_ui_trans, which view_refresh_window uses to redraw the same tab. SetEventInfoRoot fills
 * the shared header and starts a one-second repeating UpdateThemeDetailPage countdown; that
 * countdown cancels itself when its tab is hidden and broadcasts a refresh when a countdown runs
 * out. Each tab handler cancels both repeating updates before redrawing, and view_close cancels
 * every invoke on the component.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

#endregion

public class SKVKThemeEventView : WindowBaseView
{
    /// <summary>
    /// Vertical scroll views for the event, goals and rank tabs. Each one is bound to the page that
    /// m_current_tab named when it was built. view_init clears all three, so the first open always
    /// builds them.
    /// </summary>
    private CameraView m_event_scroll_view;
    private CameraView m_goals_scroll_view;

    /// <summary>
    /// True while the header art is tinted gray. SetPictureGray sets it and SetPictureNormalColor
    /// clears it. UpdateThemeDetailPage checks it so the tint is applied once per ended state
    /// rather than on every tick.
    /// </summary>
    private bool m_theme_btn_gray;
    /// <summary>
    /// The detail being shown. Each tab handler replaces it from the theme_detail entry of its
    /// table, and the timer callbacks read it between redraws.
    /// </summary>
    private ThemeEventDetail m_theme_detail = new ThemeEventDetail();
    /// <summary>
    /// Name of the last shown tab root: event_root, goals_root or rank_root. view_refresh_window
    /// dispatches on it. It stays empty until a tab handler runs, so a refresh before then does
    /// nothing.
    /// </summary>
    private string m_ui_trans = string.Empty;
    private CameraView m_rank_scroll_view;

    /// <summary>
    /// Widget names handed to the container's Prepare in view_init.
    /// </summary>
    private static string[] needAddWidgetObj = {"theme_detail_page", "theme_event_tab_group", "point_progress_bar", "bottom_bar_status_group"};

    /// <summary>
    /// Tween on the window root. It plays forward on open and in reverse on close.
    /// </summary>
    private UIPlayTween m_play_tween;

    // 添加 TabGroup 组件，管理子组件 GameObject 的显示和隐藏
    private TabGroup m_theme_detail_page_tab_group = new TabGroup();

    /// <summary>
    /// Event type from the open parameters. 1004 selects the iron throne page and adds the iron
    /// throne section to the event tab. Any other value uses the default page.
    /// </summary>
    private int m_theme_event_type = 1002;

    /// <summary>
    /// Container key of the active detail page. Nearly every widget lookup in the tab code starts
    /// from it.
    /// </summary>
    private string m_current_tab = "skvk_theme_detail_page";

    /// <summary>
    /// Runs before view_open. It prepares the container widgets and aims the tween at the window
    /// root. It also registers both detail pages with the tab group, so SetTab can show one and
    /// hide the other. Nulling the scroll views forces view_open to build them on first use.
    /// </summary>
    public override void view_init(System.Collections.Hashtable hash_param)
    {
        base.view_init(hash_param);

        this.m_ui_container.Prepare(needAddWidgetObj);

        this.m_play_tween = this.m_trans.GetComponent<UIPlayTween>();
        this.m_play_tween.tweenTarget = this.m_trans.gameObject;
        this.m_event_scroll_view = null;
        this.m_goals_scroll_view = null;
        this.m_rank_scroll_view = null;

        this.m_theme_detail_page_tab_group.AddTab(this.m_ui_container["skvk_theme_detail_page"].transform);
        this.m_theme_detail_page_tab_group.AddTab(this.m_ui_container["iron_throne_theme_detail_page"].transform);
    }

    /// <summary>
    /// hash_param must hold theme_detail and theme_detail_page; theme_event_type is optional.
    /// theme_detail_page must be a boxed int, because unboxing a missing entry or a value of
    /// another type throws. The same applies to theme_event_type when that key is present.
    /// </summary>
    public override IEnumerator view_open(System.Collections.Hashtable hash_param)
    {
        UiUtil.SetClickable(this.m_trans, true);
        this.m_ui_container[this.m_trans].active = true;
        this.m_play_tween.Play(true);
        // Captured before the reset below, so the scroll-view checks can tell whether this open
        // switched pages.
        var last_tab = this.m_current_tab;
        // The defaults are reset on every open. A missing theme_event_type therefore means type
        // 1002 even if the previous open used 1004.
        this.m_theme_event_type = 1002;
        this.m_current_tab = "skvk_theme_detail_page";

        if (hash_param.Contains("theme_event_type"))
        {
            this.m_theme_event_type = (int) hash_param["theme_event_type"];
        }

        UnityEngine.Debug.LogError("[SKVK Theme Event] Event type: " + this.m_theme_event_type);

        // Unknown types fall through with the skvk page already set above. Example: type 1004
        // selects iron_throne_theme_detail_page, while type 1003 keeps skvk_theme_detail_page.
        switch (this.m_theme_event_type)
        {
            case 1002:
                this.m_current_tab = "skvk_theme_detail_page";
                break;
            case 1004:
                this.m_current_tab = "iron_throne_theme_detail_page";
                break;
        }

        // Shows the chosen page before its child scroll views are looked up below.
        this.m_theme_detail_page_tab_group.SetTab(this.m_current_tab);

        // The scroll views are built on the page picked at open. A later open reuses them only
        // while it picks the same page.
        if (this.m_event_scroll_view == null || last_tab != this.m_current_tab)
        {
            this.m_event_scroll_view = new CameraView();
            this.m_event_scroll_view.Init(this.m_ui_container[this.m_current_tab]["event_scroll_view"].transform, CameraView.ScrollDirection.Vertical);
        }

        if (this.m_goals_scroll_view == null || last_tab != this.m_current_tab)
        {
            this.m_goals_scroll_view = new CameraView();
            this.m_goals_scroll_view.Init(this.m_ui_container[this.m_current_tab]["goals_scroll_view"].transform, CameraView.ScrollDirection.Vertical);
        }

        if (this.m_rank_scroll_view == null || last_tab != this.m_current_tab)
        {
            this.m_rank_scroll_view = new CameraView();
            this.m_rank_scroll_view.Init(this.m_ui_container[this.m_current_tab]["rank_scroll_view"].transform, CameraView.ScrollDirection.Vertical);
        }

        // Stored here as well as broadcast, so the timer callbacks have data even before a tab
        // handler replaces it.
        this.m_theme_detail = (ThemeEventDetail) hash_param["theme_detail"];

        // Values 0, 1 and 2 pick the event, goal and rank tab. Any other value broadcasts nothing,
        // so the page gets no tab content until some tab action arrives.
        var theme_detail_page = (int) hash_param["theme_detail_page"];
        Hashtable ht = new Hashtable();
        ht.Add("theme_detail", this.m_theme_detail);

        switch (theme_detail_page)
        {
            case 0:
                MsgManager.Broadcast(MsgHelper.Action("SKVKThemeEvent", "action_event_tab_btn"), ht);
                break;
            case 1:
                MsgManager.Broadcast(MsgHelper.Action("SKVKThemeEvent", "action_goal_tab_btn"), ht);
                break;
            case 2:
                // Only the rank action gets the extra get_svr_data entry, set to false. The other
                // two actions carry just the detail.
                ht.Add("get_svr_data", false);
                MsgManager.Broadcast(MsgHelper.Action("SKVKThemeEvent", "action_rank_tab_btn"), ht);
                break;
        }

        // Finishes within its first step, with no frame waits.
        yield break;
    }

    /// <summary>
    /// Turns off clicks on the root, then plays the open tween in reverse, or hides the root
    /// outright when no tween was found. CancelInvoke with no name stops every Invoke scheduled on
    /// this component, so both the countdown and the rank refresh end with the window.
    /// </summary>
    public override IEnumerator view_close(System.Collections.Hashtable hash_param)
    {
        BoxCollider trans_collider = UiUtil.SetClickable(this.transform, false);
        if (trans_collider != null)
        {
            trans_collider.enabled = true;
        }

        if (this.m_play_tween != null)
        {
            this.m_play_tween.Play(false);
        }
        else
        {
            this.m_ui_container[this.m_trans].active = false;
        }

        this.CancelInvoke();
        yield break;
    }

    /// <summary>
    /// Fills the header shared by all three tabs (title, art, score, kingdom mark, time state) and
    /// highlights the tab button for ui_trans. ui_trans must be event_root, goals_root or
    /// rank_root; any other value skips the tab-specific part. It cancels both timers first so
    /// repeated calls never stack two repeating invokes. It ends by starting the countdown again.
    /// </summary>
    private void SetEventInfoRoot(string ui_trans, System.Collections.Hashtable hash_param)
    {
        this.CancelInvoke("UpdateThemeDetailPage");
        this.CancelInvoke("UpdateThemeRankPage");

        // Reads theme_detail from hash_param again, so the method works from its table alone,
        // whatever the caller stored earlier.
        this.m_theme_detail = (ThemeEventDetail) hash_param["theme_detail"];
        var theme_brief_info = this.m_theme_detail.m_basic;
        var self_result = this.m_theme_detail.m_self_result;

        switch (ui_trans)
        {
            case "event_root":
                this.m_ui_container[this.m_current_tab]["theme_event_tab_group"]["event_tab_btn"].SetButton();
                this.m_ui_container[this.m_current_tab]["event_desc_root"]["event_info_desc"].text = theme_brief_info.m_content;


                // Statuses 0 and 1 show the active go button; any other status shows the gray one.
                if (this.m_theme_detail.m_basic.m_theme_status == 1 || this.m_theme_detail.m_basic.m_theme_status == 0)
                {
                    this.m_ui_container[this.m_current_tab]["bottom_bar_status_group"]["event_bottom_bar_status"]["go_btn"].SetTab();
                }
                else
                {
                    this.m_ui_container[this.m_current_tab]["bottom_bar_status_group"]["event_bottom_bar_status"]["gray_go_btn"].SetTab();
                }

                // Sizes the cue background to the description text set above, so it must follow
                // that text assignment.
                UiUtil.SetBackgroundHeight(this.m_ui_container[this.m_current_tab][ui_trans]["event_desc_root"]["event_info_desc"].transform, this.m_ui_container[this.m_current_tab][ui_trans]["event_desc_root"]["cue_sp"].transform);
                break;

            case "goals_root":
                this.m_ui_container[this.m_current_tab]["theme_event_tab_group"]["goal_tab_btn"].SetButton();
                break;

            case "rank_root":
                this.m_ui_container[this.m_current_tab]["theme_event_tab_group"]["rank_tab_btn"].SetButton();
                break;
        }

        this.m_ui_container[this.m_current_tab]["event_info_root"]["name_lb"].text = theme_brief_info.m_title;
        this.m_ui_container[this.m_current_tab]["event_info_root"]["name_bg"].icon = DataUtil.GetIconName(ICON_TYPE.ICON_SMALL_TEXTURE, 81);
        this.m_ui_container[this.m_current_tab]["event_info_root"]["theme_event_item_bg_icon"].icon = DataUtil.GetIconName(ICON_TYPE.REPORT_ILLUST, theme_brief_info.m_ui_name);
        // The score gets comma grouping. The two background widths after it are computed from the
        // label text, so they must come after the text is set.
        this.m_ui_container[this.m_current_tab]["event_info_root"]["point_root"]["point_desc"].text = Util.LongValueToCommaString(self_result.m_score);
        UiUtil.SetBackgroundWidth(this.m_ui_container[this.m_current_tab]["event_info_root"]["point_root"]["point_desc"].transform, this.m_ui_container[this.m_current_tab]["event_info_root"]["point_root"]["desc_bg"].transform, 20, 0f);
        UiUtil.SetBackgroundWidth(this.m_ui_container[this.m_current_tab]["event_info_root"]["point_root"]["point_lb"].transform, this.m_ui_container[this.m_current_tab]["event_info_root"]["point_root"]["label_bg"].transform, 40, 0f);

        // Restores full color before the time branch below, which grays the art again only for an
        // ended event past its label end. Without this reset, a window reused for another event
        // would keep an earlier gray tint.
        this.SetPictureNormalColor(this.m_ui_container[this.m_current_tab]["event_info_root"].transform);

        // m_is_kingdom 0 hides the kingdom corner mark; any other value shows it.
        if (theme_brief_info.m_is_kingdom == 0)
        {
            this.m_ui_container[this.m_current_tab]["event_info_root"]["cornermark_status_root"]["kingdows_status"].active = false;
        }
        else
        {
            this.m_ui_container[this.m_current_tab]["event_info_root"]["cornermark_status_root"]["kingdows_status"].active = true;
        }

        long time = 0L;

        // Status 0 counts down to m_begin_time and status 1 counts down to m_end_time; any other
        // status shows the ended label. Example: m_begin_time 5000 with GameTime 1400 gives 3600,
        // which SecToDHMS formats for the preview label.
        if (theme_brief_info.m_theme_status == 0)
        {
            this.m_ui_container[this.m_current_tab]["event_info_root"]["time_root"]["preview_status"].SetTab();
            time = theme_brief_info.m_begin_time - TimerManager.GameTime();
            this.m_ui_container[this.m_current_tab]["event_info_root"]["time_root"]["preview_status"]["time_desc"].text = Util.SecToDHMS((int) time);
            UiUtil.SetBackgroundWidth(this.m_ui_container[this.m_current_tab]["event_info_root"]["time_root"]["preview_status"]["time_desc"].transform, this.m_ui_container[this.m_current_tab]["event_info_root"]["time_root"]["preview_status"]["time_bg"].transform, 40, 0f);
            UiUtil.SetBackgroundWidth(this.m_ui_container[this.m_current_tab]["event_info_root"]["time_root"]["preview_status"]["preview_lb"].transform, this.m_ui_container[this.m_current_tab]["event_info_root"]["time_root"]["preview_status"]["label_bg"].transform, 40, 0f);
        }
        else if (theme_brief_info.m_theme_status == 1)
        {
            this.m_ui_container[this.m_current_tab]["event_info_root"]["time_root"]["ongoing_status"].SetTab();
            time = theme_brief_info.m_end_time - TimerManager.GameTime();
            this.m_ui_container[this.m_current_tab]["event_info_root"]["time_root"]["ongoing_status"]["time_desc"].text = Util.SecToDHMS((int) time);
            UiUtil.SetBackgroundWidth(this.m_ui_container[this.m_current_tab]["event_info_root"]["time_root"]["ongoing_status"]["time_desc"].transform, this.m_ui_container[this.m_current_tab]["event_info_root"]["time_root"]["ongoing_status"]["time_bg"].transform, 40, 0f);
            UiUtil.SetBackgroundWidth(this.m_ui_container[this.m_current_tab]["event_info_root"]["time_root"]["ongoing_status"]["ongoing_lb"].transform, this.m_ui_container[this.m_current_tab]["event_info_root"]["time_root"]["ongoing_status"]["label_bg"].transform, 40, 0f);
        }
        else
        {
            this.m_ui_container[this.m_current_tab]["event_info_root"]["time_root"]["ended_status"].SetTab();
            UiUtil.SetBackgroundWidth(this.m_ui_container[this.m_current_tab]["event_info_root"]["time_root"]["ended_status"]["ended_lb"].transform, this.m_ui_container[this.m_current_tab]["event_info_root"]["time_root"]["ended_status"]["label_bg"].transform, 40, 0f);
            // For ended events, the time left until m_lable_end is only tested for sign. A
            // negative value grays the header art.
            time = theme_brief_info.m_lable_end - TimerManager.GameTime();

            if (time < 0L)
            {
                this.SetPictureGray(this.m_ui_container[this.m_current_tab]["event_info_root"].transform);
            }
        }

        // The first tick comes one second from now, then one every second after that.
        // UpdateThemeDetailPage keeps the countdown text current until it cancels itself.
        this.InvokeRepeating("UpdateThemeDetailPage", 1f, 1f);
    }

    /// <summary>
    /// Shows the event tab with the event bottom bar. The scroll view is updated last, after all
    /// content has been placed.
    /// </summary>
    public void view_event_tab_btn(Hashtable hash_param)
    {
        this.CancelInvoke("UpdateThemeDetailPage");
        this.CancelInvoke("UpdateThemeRankPage");

        // Recorded first, so a refresh redraws this tab even if filling it is skipped below.
        this.m_ui_trans = "event_root";
        this.m_ui_container[this.m_current_tab]["bottom_bar_status_group"]["event_bottom_bar_status"].SetTab();
        this.m_ui_container[this.m_current_tab]["theme_tab_root"]["event_root"].SetTab();
        this.m_theme_detail = (ThemeEventDetail) hash_param["theme_detail"];
        var theme_brief_info = this.m_theme_detail.m_basic;
        var self_result = this.m_theme_detail.m_self_result;

        // An m_id of -1 skips the header and all tab content. Only the tab switch and the scroll
        // view update happen.
        if (theme_brief_info.m_id != -1L)
        {
            this.SetEventInfoRoot("event_root", hash_param);

            // Must run before SetEventTopRewards, which places the top rewards under the iron
            // throne section for type 1004.
            if (this.m_theme_event_type == 1004)
                this.SetAvailableIronThroneRoot();

            this.SetEventTopRewards();
            // Comes after the top rewards because it positions the guide block relative to
            // top_rewards_root.
            this.SetGuideInfo();
        }

        this.m_event_scroll_view.UpdateView();
    }

    /// <summary>
    /// Shows the goals tab with no bottom bar. Header, layout, progress bar and goal list are
    /// filled only when m_id is not -1.
    /// </summary>
    public void view_goal_tab_btn(Hashtable hash_param)
    {
        this.CancelInvoke("UpdateThemeDetailPage");
        this.CancelInvoke("UpdateThemeRankPage");

        this.m_ui_trans = "goals_root";
        this.m_ui_container[this.m_current_tab]["bottom_bar_status_group"]["no_bottom_bar_status"].SetTab();
        this.m_ui_container[this.m_current_tab]["theme_tab_root"]["goals_root"].SetTab();
        this.m_theme_detail = (ThemeEventDetail) hash_param["theme_detail"];

        if (this.m_theme_detail.m_basic.m_id != -1L)
        {
            this.SetEventInfoRoot("goals_root", hash_param);
            // Sizes the title background to the description, then places the progress root under
            // the title root with an offset of 3.
            UiUtil.SetBackgroundHeight(this.m_ui_container[this.m_current_tab]["goals_root"]["goals_rewards_info_desc"].transform, this.m_ui_container[this.m_current_tab]["goals_root"]["title_bg"].transform);
            UiUtil.SetWidgetUpDown(this.m_ui_container[this.m_current_tab]["goals_root"]["point_progress_root"].transform, this.m_ui_container[this.m_current_tab]["goals_root"]["title_root"].transform, 3f);

            this.SetPointProgress();
            this.SetGoalList();
        }

        // Runs even when m_id is -1, so the goals page always has its bottom-right marker moved,
        // before the scroll view update.
        this.SetViewPortRange();
        this.m_goals_scroll_view.UpdateView();
    }

    /// <summary>
    /// Shows the rank tab. Statuses 0 and 1 show the reward preview, status 2 shows the rank list,
    /// and any other status shows neither.
    /// </summary>
    public void view_rank_tab_btn(Hashtable hash_param)
    {
        this.CancelInvoke("UpdateThemeDetailPage");
        this.CancelInvoke("UpdateThemeRankPage");

        this.m_ui_trans = "rank_root";
        this.m_ui_container[this.m_current_tab]["bottom_bar_status_group"]["rank_bottom_bar_status"].SetTab();
        this.m_ui_container[this.m_current_tab]["theme_tab_root"]["rank_root"].SetTab();
        this.m_theme_detail = (ThemeEventDetail) hash_param["theme_detail"];

        if (this.m_theme_detail.m_basic.m_id != -1L)
        {
            this.SetEventInfoRoot("rank_root", hash_param);
            var theme_brief_info = this.m_theme_detail.m_basic;

            if (theme_brief_info.m_theme_status == 0)
            {
                this.SetRankTabRewardInfo();
            }
            else if (theme_brief_info.m_theme_status == 1)
            {
                this.SetRankTabRewardInfo();
            }
            else if (theme_brief_info.m_theme_status == 2)
            {
                this.SetRankTabRankInfo();
            }
        }

        // re_pos defaults to true when absent. UpdateThemeRankPage's refresh table sets it to
        // false. The value goes straight to UpdateView.
        var relocate_pos = true;

        if (hash_param.Contains("re_pos"))
        {
            relocate_pos = (bool) hash_param["re_pos"];
        }

        this.m_rank_scroll_view.UpdateView(relocate_pos);
    }

    /// <summary>
    /// Redraws whichever tab was last shown and passes hash_param on unchanged. Each handler reads
    /// theme_detail from it and dereferences the result, so the table must carry that entry the way
    /// a tab action does.
    /// </summary>
    public void view_refresh_window(Hashtable hash_param)
    {
        switch (this.m_ui_trans)
        {
            case "event_root":
                this.view_event_tab_btn(hash_param);
                break;

            case "goals_root":
                this.view_goal_tab_btn(hash_param);
                break;

            case "rank_root":
                this.view_rank_tab_btn(hash_param);
                break;
        }
    }

    /// <summary>
    /// Set the view port range of camera
    /// </summary>
    private void SetViewPortRange()
    {
        // Forces the no-bottom-bar state, then moves the current tab's bottom_right marker onto
        // the footer's br_no_bottom_pos mark. It indexes by m_ui_trans, so a tab handler must have
        // set it first. Only the goals handler calls this.
        this.m_ui_container[this.m_current_tab]["bottom_bar_status_group"]["no_bottom_bar_status"].SetTab();

        var mark = this.m_ui_container[this.m_current_tab]["footer"]["br_no_bottom_pos"].transform;
        this.m_ui_container[this.m_current_tab][this.m_ui_trans]["bottom_right"].transform.position = mark.position;
    }

    /// <summary>
    /// Called only for event type 1004. It shows the iron throne section under the event
    /// description and fills it from the player's own kingdom. The kingdom id maps to a war-zone
    /// position id, which then gives the name, the icon and the coordinates.
    /// </summary>
    private void SetAvailableIronThroneRoot()
    {
        this.m_ui_container[this.m_current_tab]["available_iron_throne_root"].active = true;
        UiUtil.SetWidgetUpDown(this.m_ui_container[this.m_current_tab]["event_desc_root"].transform, this.m_ui_container[this.m_current_tab]["available_iron_throne_root"].transform);

        var self_sid = PlayerModel.GetSelfPlayerDetail().m_kindom_id;
        var target_pos_id = IronThroneModel.GetWarZoneIdBySid(self_sid);
        var target_name = IronThroneModel.GetIronThroneNameByPosId(target_pos_id);
        var target_icon_name = DataUtil.GetIconName(ICON_TYPE.IRON_THRONE_ICON, target_pos_id);

        this.m_ui_container[this.m_current_tab]["available_iron_throne_root"]["name_desc"].text = target_name;
        this.m_ui_container[this.m_current_tab]["available_iron_throne_root"]["icon"].icon = target_icon_name;

        // The position id is encoded into the name of the button status widget's first child
        // through Util.AddParam, followed by iron_throne_pos.
        this.m_ui_container[this.m_current_tab]["available_iron_throne_root"]["iron_throne_pos_btn_status"].transform.GetChild(0).gameObject.name = Util.AddParam(target_pos_id) + "iron_throne_pos";
        var coord = CityModel.IdToCoord(target_pos_id);
        // Label 86 receives its arguments joined by '&': the server id constant, then the x and y
        // of the position's coordinates.
        this.m_ui_container[this.m_current_tab]["available_iron_throne_root"]["iron_throne_pos_btn"].text = DocmData.GetEscLabel(86, Const.SUPER_THRONE_SVR_ID + "&" + coord.m_x + "&" + coord.m_y);
    }

    /// <summary>
    /// Shows at most five top rewards in fixed slots named [1]top_reward_icon to
    /// [5]top_reward_icon. Rewards after the fifth are ignored, and slots without a reward are
    /// hidden. Example: three rewards fill slots 1 to 3 and hide slots 4 and 5.
    /// </summary>
    private void SetEventTopRewards()
    {
        // The top rewards sit below the iron throne section for type 1004 and below the
        // description otherwise. This is why view_event_tab_btn runs SetAvailableIronThroneRoot
        // first.
        if (this.m_theme_event_type == 1004)
        {
            UiUtil.SetWidgetUpDown(this.m_ui_container[this.m_current_tab]["available_iron_throne_root"].transform, this.m_ui_container[this.m_current_tab]["top_rewards_root"].transform);
        }
        else
        {
            UiUtil.SetWidgetUpDown(this.m_ui_container[this.m_current_tab]["event_desc_root"].transform, this.m_ui_container[this.m_current_tab]["top_rewards_root"].transform);
        }

        var top_rewards = this.m_theme_detail.m_top_reward;

        for (int i = 0; i < 5; i++)
        {
            var icon_name = String.Format("[{0}]top_reward_icon", i + 1);

            if (i < top_rewards.Count)
            {
                var reward = top_rewards[i];
                this.m_ui_container[this.m_current_tab]["event_root"]["top_rewards_root"]["item_root"][icon_name].gameObject.SetActive(true);
                this.m_ui_container[this.m_current_tab]["event_root"]["top_rewards_root"]["item_root"][icon_name].icon = DataUtil.GetIconName(reward.m_type, reward.m_icon_name);

                // Type 1 rewards pass true as the fourth SetReward argument; every other type
                // passes false.
                if (reward.m_type == 1)
                {
                    RewardUtil.SetReward(this.m_ui_container[this.m_current_tab]["event_root"]["top_rewards_root"]["item_root"][icon_name].transform, reward, true, true, true);
                }
                else
                {
                    RewardUtil.SetReward(this.m_ui_container[this.m_current_tab]["event_root"]["top_rewards_root"]["item_root"][icon_name].transform, reward, true, false, true);
                }
            }
            else
            {
                this.m_ui_container[this.m_current_tab]["event_root"]["top_rewards_root"]["item_root"][icon_name].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Builds one row per score rule under list_root with a row height of 74. It then places the
    /// list under the title and the guide root under the top rewards block.
    /// </summary>
    private void SetGuideInfo()
    {
        this.m_ui_container[this.m_current_tab]["guide_info_root"]["title_root"]["title_desc"].text = DocmData.GetLabel(14070);

        var score_rule_list = this.m_theme_detail.m_score_rule;
        var item_height = 74f;

        var objInstans = new ObjInstantian();
        var obj_list = new List<Transform>();
        var shared_parent = this.m_ui_container[this.m_current_tab]["guide_info_root"]["list_root"].transform;
        objInstans.Init(shared_parent, item_height, 1f);
        objInstans.Instantiate(score_rule_list.Count, ref obj_list);

        for (int i = 0; i < score_rule_list.Count; i++)
        {
            var score_rule = score_rule_list[i];
            obj_list[i].localScale = Vector3.one;

            var item_transform = obj_list[i];
            this.m_ui_container[item_transform]["name_desc"].text = score_rule.m_doc;

            // Points above 1 use label 14152, and anything else, including exactly 1, uses 14072.
            // Both format with n0, which rounds to a whole number. For example, 1.4 shows as 1 but
            // still takes the 14152 label, because the test uses the raw value.
            if (score_rule.m_points > 1f)
            {
                this.m_ui_container[item_transform]["point_desc"].text = DocmData.GetEscLabel(14152, score_rule.m_points.ToString("n0"));
            }
            else
            {
                this.m_ui_container[item_transform]["point_desc"].text = DocmData.GetEscLabel(14072, score_rule.m_points.ToString("n0"));
            }

            UiUtil.SetShadowItemDepth(this.m_ui_container[item_transform]["line_sp"].transform, i);
        }

        UiUtil.SetWidgetUpDown(this.m_ui_container[this.m_current_tab]["guide_info_root"]["title_root"].transform, this.m_ui_container[this.m_current_tab]["guide_info_root"]["list_root"].transform, 1f);
        UiUtil.SetWidgetUpDown(this.m_ui_container[this.m_current_tab]["event_root"]["top_rewards_root"].transform, this.m_ui_container[this.m_current_tab]["event_root"]["guide_root"].transform);
    }

    /// <summary>
    /// Repeating one-second callback started by SetEventInfoRoot. It cancels itself once the root
    /// of the current tab is hidden, so it stops updating a page the player has left.
    /// </summary>
    private void UpdateThemeDetailPage()
    {
        if (!this.m_ui_container[this.m_current_tab]["theme_tab_root"][this.m_ui_trans].active)
        {
            this.CancelInvoke("UpdateThemeDetailPage");
            return;
        }

        var theme_brief_info = this.m_theme_detail.m_basic;
        long time = 0L;

        // Ongoing and preview events update their countdown text. Once the remaining time goes
        // negative, the timer stops and a refresh is broadcast. Example: m_end_time 1000 with
        // GameTime 1001 gives -1, which triggers the refresh.
        if (theme_brief_info.m_theme_status == 1)
        {
            time = theme_brief_info.m_end_time - TimerManager.GameTime();

            // Zero still counts as running, so the countdown can show zero and the refresh fires
            // on a later tick.
            if (time >= 0L)
            {
                this.m_ui_container[this.m_current_tab]["event_info_root"]["time_root"]["ongoing_status"]["time_desc"].text = Util.SecToDHMS((int) time);
                UiUtil.SetBackgroundWidth(this.m_ui_container[this.m_current_tab]["event_info_root"]["time_root"]["ongoing_status"]["time_desc"].transform, this.m_ui_container[this.m_current_tab]["event_info_root"]["time_root"]["ongoing_status"]["time_bg"].transform, 40, 0f);
            }
            else
            {
                this.CancelInvoke("UpdateThemeDetailPage");
                MsgManager.Broadcast(MsgHelper.Action("SKVKThemeEvent", "action_refresh_window"), null);
            }
        }
        else if (theme_brief_info.m_theme_status == 0)
        {
            time = theme_brief_info.m_begin_time - TimerManager.GameTime();

            if (time >= 0L)
            {
                this.m_ui_container[this.m_current_tab]["event_info_root"]["time_root"]["preview_status"]["time_desc"].text = Util.SecToDHMS((int) time);
                UiUtil.SetBackgroundWidth(this.m_ui_container[this.m_current_tab]["event_info_root"]["time_root"]["preview_status"]["time_desc"].transform, this.m_ui_container[this.m_current_tab]["event_info_root"]["time_root"]["preview_status"]["time_bg"].transform, 40, 0f);
            }
            else
            {
                this.CancelInvoke("UpdateThemeDetailPage");
                MsgManager.Broadcast(MsgHelper.Action("SKVKThemeEvent", "action_refresh_window"), null);
            }
        }
        else if (theme_brief_info.m_theme_status == 2)
        {
            // Ended events only check the label end. The gray flag keeps SetPictureGray from
            // running again on later ticks, and the timer keeps going in this state until the tab
            // is hidden.
            time = theme_brief_info.m_lable_end - TimerManager.GameTime();

            if (time < 0L && !this.m_theme_btn_gray)
            {
                this.SetPictureGray(this.m_ui_container["event_info_root"].transform);
            }
        }
    }

    /// <summary>
    /// Cancels itself unless the rank tab is visible and the event is ongoing (status 1). Otherwise
    /// each run broadcasts a refresh whose table sets re_pos to false, the flag view_rank_tab_btn
    /// passes to UpdateView.
    /// </summary>
    private void UpdateThemeRankPage()
    {
        if (!this.m_ui_container[this.m_current_tab]["theme_tab_root"]["rank_root"].active ||
            this.m_theme_detail.m_basic.m_theme_status != 1)
        {
            this.CancelInvoke("UpdateThemeRankPage");
            return;
        }

        Hashtable data = new Hashtable()
        {
            {"re_pos", false}
        };

        MsgManager.Broadcast(MsgHelper.Action("SKVKThemeEvent", "action_refresh_window"), data);
    }

    #region 进度条

    /// <summary>
    /// Gives the progress bar each goal's m_to threshold, in list order, along with the player's
    /// score, then prints the score with comma grouping. Example: goals at 100, 500 and 2000 with a
    /// score of 750 pass the list [100, 500, 2000] and 750.
    /// </summary>
    private void SetPointProgress()
    {
        var goals_list = this.m_theme_detail.m_user_goal_reward;
        var reward_point_list = new List<long>();

        for (int i = 0; i < goals_list.Count; i++)
        {
            reward_point_list.Add(goals_list[i].m_to);
        }

        long get_point = this.m_theme_detail.m_self_result.m_score;

        Transform trans = this.m_ui_container[this.m_current_tab]["theme_tab_root"]["goals_root"]["point_progress_bar"].transform;
        this.SetProgressBar(trans, reward_point_list, get_point);
        this.m_ui_container[this.m_current_tab]["theme_tab_root"]["goals_root"]["point_progress_root"]["cur_points_desc"].text = Util.LongValueToCommaString(get_point);
    }

    /// <summary>
    /// Requires a MyOffsetProgress component on trans. get_point defaults to 0.
    /// </summary>
    private void SetProgressBar(Transform trans, List<long> goals_list, long get_point = 0)
    {
        MyOffsetProgress proBar = trans.GetComponent<MyOffsetProgress>();
        proBar.InitProgress(goals_list, get_point);
    }

    #endregion 进度条

    #region Tab主页签 Goal Tab

    /// <summary>
    /// Builds one row per goal with zero spacing, because the rows are stacked by hand below. Label
    /// 65063 gets the 1-based goal number and the n0-formatted threshold joined by '&amp;'. For
    /// example, the third goal at 5000 points passes 3&amp;5,000 under an English culture.
    /// </summary>
    private void SetGoalList()
    {
        List<ThemeEventReward> goal_list = this.m_theme_detail.m_user_goal_reward;

        ObjInstantian objInstans = new ObjInstantian();
        List<Transform> obj_list = new List<Transform>();
        Transform shared_parent = this.m_ui_container[this.m_current_tab]["goals_root"]["goal_list_root"].transform;
        objInstans.Init(shared_parent, 0f, 0f);
        objInstans.Instantiate(goal_list.Count, ref obj_list);

        for (int i = 0; i < goal_list.Count; i++)
        {
            ThemeEventReward reward_info = goal_list[i];
            obj_list[i].localScale = Vector3.one;

            Transform item_transform = obj_list[i];
            this.m_ui_container[item_transform]["goal_desc"].text = DocmData.GetEscLabel(65063, (i + 1) + "&" + reward_info.m_to.ToString("n0"));

            this.SetGoalRewardItem(item_transform, reward_info, i);

            UiUtil.SetWidgetUpDown(this.m_ui_container[item_transform]["reward_desc_root"].transform, this.m_ui_container[item_transform]["reward_list_root"].transform);

            // Each row from the second on is placed under the row before it, which was positioned
            // in the previous pass. The loop order therefore decides the layout.
            if (i > 0)
            {
                Transform last_trans = obj_list[i - 1];
                UiUtil.SetWidgetUpDown(last_trans, item_transform);
            }
        }

        // Runs after every row exists, placing the whole goal list under the goals title with an
        // offset of 1.
        UiUtil.SetWidgetUpDown(this.m_ui_container[this.m_current_tab]["goals_root"]["title_root"].transform, this.m_ui_container[this.m_current_tab]["goal_list_root"].transform, 1f);
    }

    /// <summary>
    /// Fills one goal row's rewards at a spacing of 106. The has_get and not_get icons come from
    /// the goal's m_has_get, so every reward in a row shows the same state.
    /// </summary>
    private void SetGoalRewardItem(Transform cur_tran, ThemeEventReward goal_reward, int index)
    {
        List<Reward> reward_list = goal_reward.m_reward_list;

        ObjInstantian objInstans = new ObjInstantian();
        List<Transform> obj_list = new List<Transform>();
        Transform shared_parent = this.m_ui_container[cur_tran]["reward_list_root"].transform;
        objInstans.Init(shared_parent, 106f, 1f);
        objInstans.Instantiate(reward_list.Count, ref obj_list);

        for (int i = 0; i < reward_list.Count; i++)
        {
            Reward reward = reward_list[i];
            obj_list[i].localScale = Vector3.one;

            Transform item_transform = obj_list[i];
            this.m_ui_container[item_transform]["num_desc"].text = "*" + reward.m_num.ToString("n0");

            if (reward.m_type == 1)
            {
                RewardUtil.SetReward(this.m_ui_container[item_transform]["reward_icon"].transform, reward, true, true, true);
            }
            else
            {
                RewardUtil.SetReward(this.m_ui_container[item_transform]["reward_icon"].transform, reward, true, false, true);
            }

            // Release builds show only the name. Other builds add the type and id in front: for
            // example, type 2, id 305 and name Gold give (2)(305)Gold.
            if (Const.IS_RELEASE)
            {
                this.m_ui_container[item_transform]["name_desc"].text = reward.m_name;
            }
            else
            {
                this.m_ui_container[item_transform]["name_desc"].text = "(" + reward.m_type + ")" + "(" + reward.m_id + ")" + reward.m_name;
            }

            UiUtil.SetWidgetLeftRight(this.m_ui_container[item_transform]["reward_icon"].transform, this.m_ui_container[item_transform]["name_desc"].transform, 10f);

            if (goal_reward.m_has_get)
            {
                this.m_ui_container[item_transform]["result_icon_root"]["has_get"].active = true;
                this.m_ui_container[item_transform]["result_icon_root"]["not_get"].active = false;
            }
            else
            {
                this.m_ui_container[item_transform]["result_icon_root"]["has_get"].active = false;
                this.m_ui_container[item_transform]["result_icon_root"]["not_get"].active = true;
            }
            UiUtil.SetShadowItemDepth(this.m_ui_container[item_transform]["goals_rewards_bg"].transform, i);
        }
    }

    #endregion

    #region Tab主页签 Rank Tab

    /// <summary>
    /// Rank reward preview for upcoming and ongoing events. It builds one block per rank band, each
    /// with its own nested reward list at a spacing of 104. The blocks are stacked by hand with an
    /// offset of 2, and the list is placed under the preview title.
    /// </summary>
    private void SetRankTabRewardInfo()
    {
        this.m_ui_container[this.m_current_tab]["rank_root"]["rank_list_root"]["preview_status"].SetTab();
        this.m_ui_container[this.m_current_tab]["rank_bottom_bar_status"]["preview_bottom_bar_root"].SetTab();

        UiUtil.SetBackgroundHeight(this.m_ui_container[this.m_current_tab]["rank_root"]["preview_status"]["rank_rewards_info_desc"].transform, this.m_ui_container[this.m_current_tab]["rank_root"]["preview_status"]["title_bg"].transform);

        List<ThemeEventReward> rank_reward = this.m_theme_detail.m_rank_reward;

        ObjInstantian objInstans = new ObjInstantian();
        List<Transform> obj_list = new List<Transform>();
        Transform shared_parent = this.m_ui_container[this.m_current_tab]["rank_root"]["preview_reward_list_root"]["reward_list_panel"].transform;
        objInstans.Init(shared_parent, 0f, 0f);
        objInstans.Instantiate(rank_reward.Count, ref obj_list);

        for (int i = 0; i < rank_reward.Count; i++)
        {
            ThemeEventReward reward_info = rank_reward[i];
            obj_list[i].localScale = Vector3.one;

            Transform item_transform = obj_list[i];

            // A band covering a single rank uses label 65064 with that rank. A range uses 65082
            // with from&to; for example, ranks 4 to 10 pass 4&10.
            if (reward_info.m_from == reward_info.m_to)
            {
                this.m_ui_container[item_transform]["reward_desc"].text = DocmData.GetEscLabel(65064, reward_info.m_from.ToString());
            }
            else
            {
                this.m_ui_container[item_transform]["reward_desc"].text = DocmData.GetEscLabel(65082, reward_info.m_from.ToString() + "&" + reward_info.m_to.ToString());
            }

            var reward_list = reward_info.m_reward_list;

            ObjInstantian objInstans2 = new ObjInstantian();
            List<Transform> obj_list2 = new List<Transform>();
            Transform shared_parent2 = this.m_ui_container[item_transform]["reward_list_root"].transform;
            objInstans2.Init(shared_parent2, 104f, 1f);
            objInstans2.Instantiate(reward_list.Count, ref obj_list2);

            for (int j = 0; j < reward_list.Count; j++)
            {
                var reward = reward_list[j];
                obj_list2[j].localScale = Vector3.one;

                var item_trans = obj_list2[j];
                this.SetRewardItem(item_trans, reward);
                UiUtil.SetShadowItemDepth(this.m_ui_container[item_trans]["rank_rewards_bg"].transform, j);
            }

            UiUtil.SetWidgetUpDown(this.m_ui_container[item_transform]["reward_desc_root"].transform, this.m_ui_container[item_transform]["reward_list_root"].transform);

            if (i > 0)
            {
                Transform last_trans = obj_list[i - 1];
                UiUtil.SetWidgetUpDown(last_trans, item_transform, 2f);
            }
        }

        UiUtil.SetWidgetUpDown(this.m_ui_container[this.m_current_tab]["rank_root"]["preview_status"]["title_root"].transform, this.m_ui_container[this.m_current_tab]["rank_root"]["preview_status"]["reward_list_panel"].transform);
    }

    /// <summary>
    /// Unlike the goal rows, this passes false as the fourth SetReward argument for every reward
    /// type. It also prints the count without digit grouping, so 1500 shows as *1500.
    /// </summary>
    private void SetRewardItem(Transform trans, Reward reward)
    {
        if (Const.IS_RELEASE)
        {
            this.m_ui_container[trans]["name_desc"].text = reward.m_name;
        }
        else
        {
            this.m_ui_container[trans]["name_desc"].text = "(" + reward.m_type + ")" + "(" + reward.m_id + ")" + reward.m_name;
        }

        RewardUtil.SetReward(this.m_ui_container[trans]["reward_icon"].transform, reward, true, false, true);
        this.m_ui_container[trans]["num_desc"].text = "*" + reward.m_num.ToString();
    }

    /// <summary>
    /// Ranking for ended events (status 2). It shows the last update time, then either the player's
    /// own row or a notice, then the full list.
    /// </summary>
    private void SetRankTabRankInfo()
    {
        this.m_ui_container[this.m_current_tab]["rank_bottom_bar_status"]["ongoing_bottom_bar_root"].SetTab();
        this.m_ui_container[this.m_current_tab]["rank_root"]["rank_list_root"]["ongoing_status"].SetTab();

        UiUtil.SetBackgroundHeight(this.m_ui_container[this.m_current_tab]["rank_root"]["ongoing_status"]["rank_rewards_info_desc"].transform, this.m_ui_container[this.m_current_tab]["rank_root"]["ongoing_status"]["title_bg"].transform);

        UiUtil.SetWidgetUpDown(this.m_ui_container[this.m_current_tab]["rank_root"]["ongoing_status"]["title_root"].transform, this.m_ui_container[this.m_current_tab]["rank_root"]["ongoing_status"]["rank_desc_root"].transform, 1f);
        UiUtil.SetWidgetUpDown(this.m_ui_container[this.m_current_tab]["rank_root"]["ongoing_status"]["rank_desc_root"].transform, this.m_ui_container[this.m_current_tab]["rank_root"]["ongoing_status"]["self_rank_root"].transform, 1f);

        var basic_info = this.m_theme_detail.m_basic;
        var rank_result = this.m_theme_detail.m_rank_result;
        var self_rank_result = this.m_theme_detail.m_self_result;

        // 刷新时间
        this.m_ui_container[this.m_current_tab]["ongoing_rank_list_root"]["rank_desc_root"]["refresh_time_desc"].text = DocmData.GetEscLabel(30003, Util.SecToYMDHMS(basic_info.m_last_update_time));

        // For a non-empty list, rank 0 means unranked and shows label 65073. m_is_accurate 1 shows
        // the player's own rank row. Any other value shows label 65083 with the rank number
        // instead. An empty list shows 65074 and hides the list.
        if (rank_result.Count > 0)
        {
            if (self_rank_result.m_rank == 0)
            {
                this.m_ui_container[this.m_current_tab]["ongoing_rank_list_root"]["no_rank_status"].SetTab();
                this.m_ui_container[this.m_current_tab]["ongoing_rank_list_root"]["no_rank_status"]["tips_desc"].text = DocmData.GetLabel(65073);
            }
            else if (self_rank_result.m_is_accurate == 1)
            {
                this.m_ui_container[this.m_current_tab]["ongoing_rank_list_root"]["have_rank_status"].SetTab();
                this.m_ui_container[this.m_current_tab]["ongoing_rank_list_root"]["have_rank_status"]["rank_desc"].text = self_rank_result.m_rank.ToString();

                // Server ids show with a K prefix; for example, sid 12 shows as K12.
                this.m_ui_container[this.m_current_tab]["ongoing_rank_list_root"]["have_rank_status"]["server_desc"].text = "K" + self_rank_result.m_sid;

                // A non-empty alliance short name is formatted through label 92 and placed in
                // front of the user name.
                if (String.IsNullOrEmpty(self_rank_result.m_al_short_name))
                {
                    this.m_ui_container[this.m_current_tab]["ongoing_rank_list_root"]["have_rank_status"]["name_desc"].text = self_rank_result.m_uname;
                }
                else
                {
                    this.m_ui_container[this.m_current_tab]["ongoing_rank_list_root"]["have_rank_status"]["name_desc"].text = DocmData.GetEscLabel(92, self_rank_result.m_al_short_name) + self_rank_result.m_uname;
                }

                this.m_ui_container[this.m_current_tab]["ongoing_rank_list_root"]["have_rank_status"]["points_desc"].text = Util.LongValueToCommaString(self_rank_result.m_score);
            }
            else
            {
                this.m_ui_container[this.m_current_tab]["ongoing_rank_list_root"]["no_rank_status"].SetTab();
                this.m_ui_container[this.m_current_tab]["ongoing_rank_list_root"]["no_rank_status"]["tips_desc"].text = DocmData.GetEscLabel(65083, self_rank_result.m_rank.ToString());
            }

            this.m_ui_container[this.m_current_tab]["ongoing_rank_list_root"]["rank_list_root"].active = true;
            this.SetRankItem();
        }
        else
        {
            this.m_ui_container[this.m_current_tab]["ongoing_rank_list_root"]["no_rank_status"].SetTab();
            this.m_ui_container[this.m_current_tab]["ongoing_rank_list_root"]["no_rank_status"]["tips_desc"].text = DocmData.GetLabel(65074);
            this.m_ui_container[this.m_current_tab]["ongoing_rank_list_root"]["rank_list_root"].active = false;
        }
    }

    /// <summary>
    /// Builds one row per ranked entry with zero spacing. The rows are stacked by hand with an
    /// offset of 2, then the list is placed under the self-rank block.
    /// </summary>
    private void SetRankItem()
    {
        var rank_result = this.m_theme_detail.m_rank_result;

        ObjInstantian objInstans = new ObjInstantian();
        List<Transform> obj_list = new List<Transform>();
        Transform shared_parent = this.m_ui_container[this.m_current_tab]["ongoing_rank_list_root"]["rank_list_root"]["rank_list_panel"].transform;
        objInstans.Init(shared_parent, 0f, 0f);
        objInstans.Instantiate(rank_result.Count, ref obj_list);

        for (int i = 0; i < rank_result.Count; i++)
        {
            UserResult user_result = rank_result[i];
            obj_list[i].localScale = Vector3.one;

            Transform item_transform = obj_list[i];

            // Ranks 1 to 3 use icon index rank minus 1, so rank 1 gives index 0, and their text
            // label is hidden. Every other rank, including 0 or negative values, shows the number
            // and hides the icon.
            if (user_result.m_rank >= 1 && user_result.m_rank <= 3)
            {
                this.m_ui_container[item_transform]["rank_sp"].icon = DataUtil.GetIconName(92, user_result.m_rank - 1);
                this.m_ui_container[item_transform]["rank_desc"].active = false;
            }
            else
            {
                this.m_ui_container[item_transform]["rank_desc"].text = user_result.m_rank.ToString();
                this.m_ui_container[item_transform]["rank_sp"].active = false;
            }

            this.m_ui_container[item_transform]["server_desc"].text = "K" + user_result.m_sid;

            if (String.IsNullOrEmpty(user_result.m_al_short_name))
            {
                this.m_ui_container[item_transform]["name_desc"].text = user_result.m_uname;
            }
            else
            {
                this.m_ui_container[item_transform]["name_desc"].text = DocmData.GetEscLabel(92, user_result.m_al_short_name) + user_result.m_uname;
            }

            this.m_ui_container[item_transform]["points_desc"].text = Util.LongValueToCommaString(user_result.m_score);

            // The row object is renamed to carry the user id in brackets; for example, uid 77
            // gives [77]rank_list_item.
            this.m_ui_container[item_transform].gameObject.name = "[" + user_result.m_uid + "]rank_list_item";

            if (i > 0)
            {
                Transform last_trans = obj_list[i - 1];
                UiUtil.SetWidgetUpDown(last_trans, item_transform, 2f);
            }

            UiUtil.SetShadowItemDepth(this.m_ui_container[item_transform]["click_background"].transform, i);
        }

        UiUtil.SetWidgetUpDown(this.m_ui_container[this.m_current_tab]["rank_root"]["ongoing_status"]["self_rank_root"].transform, this.m_ui_container[this.m_current_tab]["rank_root"]["ongoing_status"]["rank_list_root"].transform, 2f);
    }

    #endregion

    /// <summary>
    /// Tints the three header images to 140/255 (about 0.55) in each channel. It also sets the gray
    /// flag that UpdateThemeDetailPage checks.
    /// </summary>
    private void SetPictureGray(Transform trans)
    {
        // 最左边的背景图
        UITexture bgTex = this.m_ui_container[trans]["theme_event_item_bg_icon"].gameObject.GetComponent<UITexture>();
        bgTex.color = new Color(140f / 255f, 140f / 255f, 140f / 255f);

        // 寶箱背景图
        UISprite basic = this.m_ui_container[trans]["kingdom_bg"].gameObject.GetComponent<UISprite>();
        basic.color = new Color(140f / 255f, 140f / 255f, 140f / 255f);

        // 标题背景图
        UITexture txTitle = this.m_ui_container[trans]["name_bg"].gameObject.GetComponent<UITexture>();
        txTitle.color = new Color(140f / 255f, 140f / 255f, 140f / 255f);

        this.m_theme_btn_gray = true;
    }

    /// <summary>
    /// Reverses SetPictureGray and clears the flag, so a later ended state can gray the header
    /// again.
    /// </summary>
    private void SetPictureNormalColor(Transform trans)
    {
        // 最左边的背景图
        UITexture bgTex = this.m_ui_container[trans]["theme_event_item_bg_icon"].gameObject.GetComponent<UITexture>();
        bgTex.color = new Color(255f, 255f, 255f);

        // 寶箱背景图
        UISprite basic = this.m_ui_container[trans]["kingdom_bg"].gameObject.GetComponent<UISprite>();
        basic.color = new Color(255f, 255f, 255f);

        // 标题背景图
        UITexture txTitle = this.m_ui_container[trans]["name_bg"].gameObject.GetComponent<UITexture>();
        txTitle.color = new Color(255f, 255f, 255f);

        this.m_theme_btn_gray = false;
    }
}
