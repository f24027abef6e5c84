/*
 * Drives a Unity lottery window with two modes, chosen by the lottery info's m_type: a normal mode
 * with featured prizes and a chest bonus, and an activity mode (m_type 2) with a goal progress bar
 * and single or multi ("crazy") draws. view_init caches the widgets and tab groups once, and
 * view_open fills them from the LotteryInfo passed in its map. Every other handler reads that
 * stored info, so view_open must run with "lottery_info" first. A draw button calls StartSpin,
 * which only sets spin state. Update then steps a highlight frame around 16 prize slots, slowing
 * near the end, and on the final step opens the prize page or chest page or broadcasts a reopen
 * with "refresh". Update also swaps the flashing separator every frame while the window is active.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Window view for the lottery. It receives button callbacks through the view_* methods and runs
/// the spin and separator flash from Unity's Update.
/// </summary>
public class LotteryView : WindowBaseView {

    /// <summary>
    /// Number of featured prizes read from m_lottery_info.m_big_list. view_open and HideAnims index
    /// that list from 0 to 3, so it must hold at least four entries. The popup placement in
    /// view__d_best_prize_item mirrors entries from index 3 upward.
    /// </summary>
    private static int best_prize_count = 4;
    private UIPlayTween play_tween;

    // chest tween
    private UIPlayTween m_chest_tween;

    // prize tween
    private UIPlayTween m_prize_tween;

	// lottery tabgroup In app_widget
    private TabGroup m_lottery_type_tabgroup = new TabGroup();

    // draw button
    private TabGroup m_normal_operation_tabgroup = new TabGroup();

    // activity goal list
    private ObjInstantian m_activity_goal_list = new ObjInstantian();
    /// <summary>
    /// Horizontal span for the activity goal markers. With n goals, marker i is placed at 490 * (i
    /// + 1) / n, so the last marker always sits at the right end. For n = 5 the markers fall at 98,
    /// 196, 294, 392 and 490.
    /// </summary>
    private static int goal_bar_offset_left = 0;
    private static int goal_bar_offset_right = 490;

    // activity once enough status
    private TabGroup m_activity_once_tabgroup = new TabGroup();

    // activity crazy tab root
    private TabGroup m_activity_crazy_tabgroup = new TabGroup();

    // activity goal reward tab root
    private TabGroup m_activity_goal_reward_btn_tabgroup = new TabGroup();

    // lucky point obj instantian
    InstantianObjList m_goal_reward_obj_list = new InstantianObjList();

    // prize detail obj instantian
    InstantianObjList m_prize_detail_obj_list = new InstantianObjList();

    /// <summary>
    /// Set only in view_open from the "lottery_info" map entry. StartSpin, Update, ShowPrize, the
    /// chest handlers and the goal page all read it without a null check.
    /// </summary>
    private LotteryInfo m_lottery_info;

    private string m_current_lottery_type;
    /// <summary>
    /// Tab name ("enough_status" or "not_enough_status") chosen in view_open. StartSpin reuses it
    /// to reach the same child when switching that button to its drawing look.
    /// </summary>
    private string m_once_enough_status;
    private string m_crazy_enough_status;

    // prize seletor process
    private const int PRIZE_COUNT = 16;
    /// <summary>
    /// Step interval at the start of a spin. Every step waits this long until the slowing phase
    /// begins.
    /// </summary>
    private const float MIN_SPIN_INTERVAL = 0.025f; // 秒
    private const float MAX_SPIN_INTERVAL = 0.6f; // 秒
    /// <summary>
    /// Factor applied to m_spin_interval on each step after m_start_slowing_step, so the wait grows
    /// 0.025, 0.0425, 0.07225, 0.1228, 0.2088, 0.3550 and is then clipped to MAX_SPIN_INTERVAL.
    /// </summary>
    private const float SPIN_ACCELORATE = 1.7f; // coefficient
    /// <summary>
    /// Seconds between swaps of the two "prize_seperator" children in Update.
    /// </summary>
    private const float FLASH_INTERVAL = 0.3f; // 秒

    // best_prize_item
    private List<Transform> m_prize_trans_list = new List<Transform>();

    // selected_anim
    private SPIN_TYPE m_spin_type;
    private int m_cur_step;         // 当前转动到第几步
    private int m_select_step;      // 转动到第几步时停止
    private int m_start_slowing_step;// 从第几步开始减速
    private bool m_is_spining;
    /// <summary>
    /// Current wait between steps. StartSpin resets it to MIN_SPIN_INTERVAL, and Update grows it
    /// during the slowing phase.
    /// </summary>
    private float m_spin_interval;
    /// <summary>
    /// Time gathered since the last step. Update sets it back to 0 on each step, so any time beyond
    /// the interval is dropped.
    /// </summary>
    private float m_spin_time;
    /// <summary>
    /// Slot (0 to 15) the single highlight frame sits on. StartSpin sets it to 0 and Update
    /// advances it one slot per step. view_open resets it to 0 unless its map has "refresh", so
    /// after a refresh the frame stays on the last result.
    /// </summary>
    private int m_cur_selecetd_idx;

    // seperator blink
    private float m_cur_flash_time;
    /// <summary>
    /// 0 or 1, matching the "prize_seperator" child of that name that is currently shown.
    /// </summary>
    private int m_cur_flash_idx;

    /// <summary>
    /// Score captured in view_open. ShowPrize subtracts it from LotteryModel.GetLuckyPoint() to
    /// show the points a draw added.
    /// </summary>
    private int m_last_user_score;

    // need reposition
    private bool m_need_repos;

    // chest
    private TabGroup m_chest_status_tabgroup = new TabGroup();
    /// <summary>
    /// Filled in view_init with CHEST_NUM chest items, in index order.
    /// </summary>
    private List<Transform> m_chest_trans_list = new List<Transform>();
    private const int CHEST_NUM = 3;

    /// <summary>
    /// Icon put on every chest while it is closed in ShowClosedChest. Opening a chest replaces it
    /// with the prize icon.
    /// </summary>
    public string chest_icon_name = "8-273";

    /// <summary>
    /// Set false by ShowClosedChest and true by either open path. view__d_chest_item and
    /// view_open_all_btn return early once it is true, so only one open action takes effect per
    /// chest round.
    /// </summary>
    private bool m_is_chest_open;
    
    public  LotteryView()
    {

    }

    //------------------------------------- button callbacks -------------------------
    public override void view_init(System.Collections.Hashtable map)
    {
        // The root tween is played forward in view_open and backward in the close handlers.
        play_tween = m_trans.GetComponent<UIPlayTween>();
        play_tween.tweenTarget = m_trans.gameObject;

        m_ui_container.Prepare(
            new string[] {  "close_btn", 

                            // lottery page
                            "lottery_page",

                           // chest page
                           "chest_page",

                           // goal_reward_page
                           "activity_goal_reward_page",

                           // detail_pop_window 
                           "detail_pop_window", 

                           // prize page
                           "prize_page",

                           // curtain bg
                           "curtain_bg",

                           // lottery type root
                            "lottery_normal",
                            "lottery_type_root",
                            "lottery_activity",

                            // normal operation start
                            "normal_operation_root",

                            // activity once tabgroup
                            "activity_once_root",

                            // activity crazy start
                            "activity_crazy_root",

                            // best_prize_item root
                            "normal_best_prize_item_root",
                            "normal_title_scroll_view",
                            "normal_title_lb",

                            // activity pregress
                            "lucky_point_progress_lb",
                            "activity_progress_bar",

                            // goal_item_list_root
                            "goal_item_list_root",

                            // activity goal reaad lamp
                            "activity_goal_reached_sp",
                            "activity_goal_reached_count_lb",

                            // countdown root
                            "activity_time_left_lb",

                            // activity goal reward tab root
                            "activity_goal_reward_root",

                            // prize item root
                            "prize_seperator",

                            // drawing_anim
                            "drawing_anim",
                    
                            // selected frames
                            "selected_frames",

                            // prize_selected_anim
                            "prize_selected_border",
                            "prize_selected_icon",
                            "prize_selected_name_lb",
                            "prize_selected_anim",

                        // goal reward page
                            "goal_reward_list_panel",
                            "goal_reward_list_root",
                            "lucky_point_goal_item",
                            "goal_reward_item",
                            "lucky_point_desc",

                        // prize page
						    "prize_detail_list_panel",
				            "prize_detail_list_root",
				            "prize_detail_item",
                            "lucky_point_add_lb",

                            "chest_detail_item_list",

                            // open status
                            "open_status",
                            
                            // not open status
                            "not_open_status",
                            "openall_gem_num_lb",
            }
        );

        // prize page
        m_chest_tween = m_ui_container["chest_page"].transform.GetComponent<UIPlayTween>();
        // resetOnPlay makes each Play(true) start the chest page animation from its beginning,
        // even after an earlier run.
        m_chest_tween.tweenTarget = m_ui_container["chest_page"].transform.gameObject;
        m_chest_tween.resetOnPlay = true;

        // Same setup for the prize result page, which ShowPrize plays each time a result appears.
        m_prize_tween = m_ui_container["prize_page"].transform.GetComponent<UIPlayTween>();
        m_prize_tween.tweenTarget = m_ui_container["prize_page"].transform.gameObject;
        m_prize_tween.resetOnPlay = true;

        // set  curtain_bg icon
        m_ui_container["curtain_bg"].icon = "1000-38";

        // lottery type tabgroup
        m_lottery_type_tabgroup.AddTab(m_ui_container["lottery_type_root"]["lottery_normal"].transform);
        // Tabs are later picked by name through SetTab("lottery_normal") or
        // SetTab("lottery_activity").
        m_lottery_type_tabgroup.AddTab(m_ui_container["lottery_type_root"]["lottery_activity"].transform);

        // normal tabgroup
        m_normal_operation_tabgroup.AddTab(m_ui_container["normal_operation_root"]["not_enough_status"].transform);
        m_normal_operation_tabgroup.AddTab(m_ui_container["normal_operation_root"]["enough_status"].transform);
        // view_open picks one of the first two from m_normal_is_enough. StartSpin switches to
        // "drawing_status" for the length of a spin.
        m_normal_operation_tabgroup.AddTab(m_ui_container["normal_operation_root"]["drawing_status"].transform);

        // activity goal list
        m_activity_goal_list.Init(m_ui_container["goal_item_list_root"].transform, 0f, 0f, 1, false);

        // activity once tabgroup
        m_activity_once_tabgroup.AddTab(m_ui_container["activity_once_root"]["not_enough_status"].transform);
        m_activity_once_tabgroup.AddTab(m_ui_container["activity_once_root"]["enough_status"].transform);

        // activity crazy tabgroup
        m_activity_crazy_tabgroup.AddTab(m_ui_container["activity_crazy_root"]["not_enough_status"].transform);
        m_activity_crazy_tabgroup.AddTab(m_ui_container["activity_crazy_root"]["enough_status"].transform);

        // view_open sets "not_drawing" and StartSpin sets "drawing_status" for activity spins.
        m_activity_goal_reward_btn_tabgroup.AddTab(m_ui_container["activity_goal_reward_root"]["not_drawing"].transform);
        m_activity_goal_reward_btn_tabgroup.AddTab(m_ui_container["activity_goal_reward_root"]["drawing_status"].transform);

        // prize item root
        for (int i = 0; i < PRIZE_COUNT; i++)
        {
            // Slot i is looked up under "prize_item_list_root" by Util.AddParam(i) + "prize_item".
            // SelectPrizeItem copies these transforms' localPositions onto the highlight frames,
            // so list order must match m_show_list order.
            m_prize_trans_list.Add(m_ui_container["prize_item_list_root"][Util.AddParam(i) + "prize_item"].transform);
        }

        // goal reward initialize
        List<InstantianObjList.Item> item_list = new List<InstantianObjList.Item>();
        // Template order matters. The calls in view_activity_goal_reward_btn pass 0 for goal
        // headers and 1 for reward rows, matching this list.
        item_list.Add(new InstantianObjList.Item { m_name = "lucky_point_goal_item", m_height = 41, m_line_num = 1 });
        item_list.Add(new InstantianObjList.Item { m_name = "goal_reward_item", m_height = 130, m_line_num = 1 });
        m_goal_reward_obj_list.Init(
            m_ui_container["goal_reward_list_panel"].transform,
            m_ui_container["goal_reward_list_root"].transform,
            item_list,
            InstantianObjList.ScrollDirection.Vertical,
            true, 1);

        // prize detail initialize
        m_prize_detail_obj_list.Init(
			m_ui_container["prize_detail_list_panel"].transform,
			m_ui_container["prize_detail_list_root"].transform,
			null,
			190, 150, 50,
			InstantianObjList.ScrollDirection.Horizontal, false);

        // chest status tabgroup
        m_chest_status_tabgroup.AddTab(m_ui_container["open_status"].transform);
        m_chest_status_tabgroup.AddTab(m_ui_container["not_open_status"].transform);

        // Chest items are looked up by Util.AddParam(i) + "chest_item". All three must exist,
        // because the chest handlers index this list from 0 to CHEST_NUM - 1.
        for (int i = 0; i < CHEST_NUM; ++i)
        {
            Transform prize_trans = m_ui_container["chest_detail_item_list"][Util.AddParam(i) + "chest_item"].transform;
            m_chest_trans_list.Add(prize_trans);
        }

        // The base init runs only after all the lookups above are cached.
        base.view_init(map);
    }

    public override void view_uninit(System.Collections.Hashtable map)
    {
        base.view_uninit(map);
    }

    public override IEnumerator view_open(System.Collections.Hashtable map)
    {
        // The root is activated before the tween plays, so the open animation is visible.
        m_ui_container[m_trans].active = true;
        play_tween.Play(true);

        // A map carrying "refresh" keeps the current highlight slot. Update broadcasts such a map
        // after a normal draw that did not land on a chest slot.
        if (map.ContainsKey("refresh")) {
            m_need_repos = false;
        }
        else {
            m_need_repos = true;
        }

        // Every open starts with the chest page, goal reward page, prize page and detail popup
        // hidden.
        m_ui_container["chest_page"].active = false;
        m_ui_container["activity_goal_reward_page"].active = false;
        m_ui_container["prize_page"].active = false;
        m_ui_container["detail_pop_window"].active = false;
        // Without "lottery_info" only the tween and page hiding happen, and the widgets keep what
        // an earlier open wrote.
        if (map.ContainsKey("lottery_info"))
        {
            m_lottery_info = (LotteryInfo)map["lottery_info"];

            // save current user score to compute lucky point later
            m_last_user_score = m_lottery_info.m_user_score;

            // m_type 2 selects the activity layout, and any other value uses the normal layout.
            if (m_lottery_info.m_type != 2)
            {
                m_lottery_type_tabgroup.SetTab("lottery_normal");

                // 最佳大奖
                bool is_some_one_get = false;
                string message = string.Empty;
                // Each featured prize gets its reward icon, an optional level badge and one of
                // three status overlays. For statuses 1 and 2 a line is appended to the scrolling
                // headline text.
                for (int i = 0; i < best_prize_count; ++i)
                {
                    LotteryNormalBigItem item = m_lottery_info.m_big_list[i];
                    ServerBrief brief = new ServerBrief();
                    Transform prize_trans = m_ui_container["normal_best_prize_item_root"][Util.AddParam(i) + "best_prize_item"].transform;
                    Transform prize_level_lb_trans = m_ui_container[prize_trans]["prize_level_lb"].transform;
                    Transform prize_level_bg_trans = m_ui_container[prize_trans]["prize_level_bg"].transform;

                    RewardUtil.SetReward(m_ui_container[prize_trans]["prize_icon"].transform, item.m_reward, false, false, false);
                    // The level badge is shown only for level above 0. AdaptWidgetSize then fits
                    // the background to the label text.
                    if (item.m_reward.m_level > 0) {
                        m_ui_container[prize_level_lb_trans].active = true;
                        m_ui_container[prize_level_bg_trans].active = true;

                        m_ui_container[prize_level_lb_trans].text = DocmData.GetEscLabel(14, item.m_reward.m_level.ToString());
                        UiUtil.AdaptWidgetSize(prize_level_lb_trans, prize_level_bg_trans, 4, 1);
                    }
                    else {
                        m_ui_container[prize_level_lb_trans].active = false;
                        m_ui_container[prize_level_bg_trans].active = false;
                    }

                    // Status 0 shows "prize_nobody_status", 1 shows "prize_mine_status" and 2
                    // shows "prize_other_status". Any other value leaves the overlays as they
                    // were.
                    switch (item.m_collect_status) {
                    case 0:
                        m_ui_container[prize_trans]["prize_nobody_status"].active = true;
                        m_ui_container[prize_trans]["prize_mine_status"].active = false;
                        m_ui_container[prize_trans]["prize_other_status"].active = false;
                        break;
                    case 1:
                        m_ui_container[prize_trans]["prize_nobody_status"].active = false;
                        m_ui_container[prize_trans]["prize_mine_status"].active = true;
                        m_ui_container[prize_trans]["prize_other_status"].active = false;

                        is_some_one_get = true;
                        // An unknown m_sid gives the default brief, whose name is empty.
                        brief = ServerModel.GetTileBySvrId(item.m_sid);
                        // GetEscLabel gets three '&'-joined values here: the winner's name, the
                        // server name and the reward name. The spaces appended after each entry
                        // keep the headline entries apart.
                        message += DocmData.GetEscLabel(32022, item.m_uname + "&" + brief.m_name + "&" + item.m_reward.m_name);
                        message += "          ";
                        break;
                    case 2:
                        m_ui_container[prize_trans]["prize_nobody_status"].active = false;
                        m_ui_container[prize_trans]["prize_mine_status"].active = false;
                        m_ui_container[prize_trans]["prize_other_status"].active = true;

                        is_some_one_get = true;
                        brief = ServerModel.GetTileBySvrId(item.m_sid);
                        message += DocmData.GetEscLabel(32022, item.m_uname + "&" + brief.m_name + "&" + item.m_reward.m_name);
                        message += "          ";
                        break;
                    }
                }

                TweenPosition tween_pos = m_ui_container["normal_title_lb"].transform.GetComponent<TweenPosition>();
                Transform title_lb_trans = m_ui_container["normal_title_lb"].transform;
                Vector3 origin_pos = title_lb_trans.localPosition;

                // With at least one winner, the headline scrolls in a loop. A TweenPosition is
                // added to the label if it has none.
                if (is_some_one_get == true) {
                    m_ui_container["normal_title_lb"].text = message;

                    // lable pos animation
                    if (tween_pos == null) {
                        title_lb_trans.gameObject.AddComponent<TweenPosition>();
                    }
                    tween_pos = title_lb_trans.GetComponent<TweenPosition>();

                    float play_width = title_lb_trans.GetComponent<UIWidget>().localSize.x;
                    Transform title_scroll_view_trans = m_ui_container["normal_title_scroll_view"].transform;
                    float clip_width = title_scroll_view_trans.GetComponent<UIPanel>().finalClipRegion.z;

                    // The tween runs from +offset to -offset, so the label starts just off the
                    // right edge of the clip and ends just off the left edge. With a 400-wide clip
                    // and a 600-wide label, the offset is 500, so it runs from x = 500 to x = -500
                    // over 30 seconds, then repeats.
                    float position_offset = (clip_width + play_width) / 2.0f;
                    tween_pos.from = new Vector3(position_offset, origin_pos.y, origin_pos.z);
                    tween_pos.to = new Vector3(-position_offset, origin_pos.y, origin_pos.z);
                    tween_pos.style = UITweener.Style.Loop;
                    tween_pos.duration = 30.0f;
                    tween_pos.Play();
                }
                else {
                    // With no winners, a fixed label is centred at x = 0 and any existing tween is
                    // disabled, so it stays still.
                    m_ui_container[title_lb_trans].text = DocmData.GetLabel(32020);

                    // lable pos animation
                    title_lb_trans.localPosition = new Vector3(0f, origin_pos.y, origin_pos.z);
                    if (tween_pos != null) {
                        tween_pos.enabled = false;
                    }
                }

                // 普通lottery
                string current_enough_status;
                // The tab chosen here is also the one whose "normal_require_lb" receives the owned
                // and required counts below.
                if (m_lottery_info.m_normal_is_enough == REQUIRE_STATUS.ENOUGH)
                    current_enough_status = "enough_status";
                else
                    current_enough_status = "not_enough_status";

                // set enough status
                m_normal_operation_tabgroup.SetTab(current_enough_status);
                // The result animation is hidden until Update reaches the stop step of a normal
                // spin.
                m_ui_container["prize_selected_anim"].active = false;
                m_ui_container["normal_operation_root"][current_enough_status]["normal_require_lb"].text = DocmData.GetEscLabel(32023, ItemModel.GetItemOwn(252) + "&" + LotteryModel.GetNormalRequireCount());
            }
            else
            {
                m_lottery_type_tabgroup.SetTab("lottery_activity");
                m_activity_goal_reward_btn_tabgroup.SetTab("not_drawing");

                //显示ValentioneDay活动进度条数值
                if (m_lottery_info.m_user_score < m_lottery_info.m_max_score)
                {
                    m_ui_container["lucky_point_progress_lb"].text = DocmData.GetEscLabel(32007, m_lottery_info.m_user_score + "&" + m_lottery_info.m_max_score);
                }
                else
                {
                    m_ui_container["lucky_point_progress_lb"].text = DocmData.GetLabel(32026);
                }

                int goal_count = m_lottery_info.m_goal_list.Count;
                if (goal_count > 0)
                {
                    // update goal items & progress bar
                    List<Transform> goal_trans_list = new List<Transform>();
                    // One marker is made for each goal. Each gets its score as text and is moved
                    // along x as set by goal_bar_offset_left and goal_bar_offset_right.
                    m_activity_goal_list.Instantiate(m_lottery_info.m_goal_list.Count, ref goal_trans_list, true);
                    for (int i = 0; i < goal_trans_list.Count; ++i )
                    {
                        LotteryEventGoal goal = m_lottery_info.m_goal_list[i];
                        m_ui_container[goal_trans_list[i]]["goal_point_lb"].text = goal.m_score.ToString();
                        Vector3 goal_local_pos = m_ui_container[goal_trans_list[i]].transform.localPosition;
                        float goal_offset_value = goal_bar_offset_left + (goal_bar_offset_right - goal_bar_offset_left) * 1.0f / (goal_trans_list.Count) * (i + 1);
                        m_ui_container[goal_trans_list[i]].transform.localPosition = new Vector3(goal_offset_value, goal_local_pos.y, goal_local_pos.z);

                        // fill progress bar with analysis
                        if (m_lottery_info.m_user_score <= goal.m_score)
                        {
                            if (i == 0)
                            {
                                m_ui_container["activity_progress_bar"].sliderValue = m_lottery_info.m_user_score * 1.0f / goal.m_score / m_lottery_info.m_goal_list.Count;
                            }
                            else
                            {
                                int last_goal_score = m_lottery_info.m_goal_list[i - 1].m_score;
                                if (m_lottery_info.m_user_score > last_goal_score)
                                {
                                    m_ui_container["activity_progress_bar"].sliderValue = (m_lottery_info.m_user_score - last_goal_score) * 1.0f / (goal.m_score - last_goal_score) / m_lottery_info.m_goal_list.Count + i * 1.0f / m_lottery_info.m_goal_list.Count;
                                }
                            }
                        }
                    }

                    // hide last separater
                    m_ui_container[goal_trans_list[goal_count - 1]]["vertical_line_sp"].active = false;
                }

                // Reach goal count & icon
                if (m_lottery_info.m_prize_count > 0)
                {
                    m_ui_container["activity_goal_reached_sp"].active = true;
                    m_ui_container["activity_goal_reached_count_lb"].text = m_lottery_info.m_prize_count.ToString();
                }
                else
                {
                    m_ui_container["activity_goal_reached_sp"].active = false;
                }

                // 活动lottery
                if (m_lottery_info.m_activity_is_once_enough == REQUIRE_STATUS.ENOUGH)
                {
                    m_once_enough_status = "enough_status";
                    m_ui_container["activity_once_root"][m_once_enough_status]["activity_require_lb"].color = Color.white;
                }
                else
                    m_once_enough_status = "not_enough_status";

                m_activity_once_tabgroup.SetTab(m_once_enough_status);
                // The button starts in its non-drawing look, and StartSpin flips these two
                // children during a spin.
                m_ui_container["activity_once_root"][m_once_enough_status]["not_drawing_status"].active = true;
                m_ui_container["activity_once_root"][m_once_enough_status]["drawing_status"].active = false;
                m_ui_container["activity_once_root"][m_once_enough_status]["activity_require_lb"].text = DocmData.GetEscLabel(32023, ItemModel.GetItemOwn(252) + "&" + LotteryModel.GetOnceRequireCount());

                if (m_lottery_info.m_activity_is_crazy_enough == REQUIRE_STATUS.ENOUGH)
                {
                    m_crazy_enough_status = "enough_status";
                    m_ui_container["activity_crazy_root"][m_crazy_enough_status]["activity_crazy_require_lb"].color = Color.white;
                }
                else
                    m_crazy_enough_status = "not_enough_status";

                m_activity_crazy_tabgroup.SetTab(m_crazy_enough_status);
                m_ui_container["activity_crazy_root"][m_crazy_enough_status]["not_drawing_status"].active = true;
                m_ui_container["activity_crazy_root"][m_crazy_enough_status]["drawing_status"].active = false;
                m_ui_container["activity_crazy_root"][m_crazy_enough_status]["activity_crazy_require_lb"].text = DocmData.GetEscLabel(32023, ItemModel.GetItemOwn(252) + "&" + LotteryModel.GetCrazyRequireCount());

                // The remaining seconds are shown now, and UpdateActivityLeftTime refreshes the
                // label every second after that.
                long left_second = m_lottery_info.m_end_time - TimerManager.GameTime();
                m_ui_container["activity_time_left_lb"].text = DocmData.GetEscLabel(32024, Util.SecToString(left_second));

                // Cancelling first keeps repeated opens from stacking several one-second repeats
                // of the same method.
                CancelInvoke("UpdateActivityLeftTime");
                InvokeRepeating("UpdateActivityLeftTime", 1.0f, 1.0f);
            }

            // update prize item
            for (int i = 0; i < PRIZE_COUNT; i++)
            {
                Reward show_prize = m_lottery_info.m_show_list[i];
                Transform prize_count_lb_trans = m_ui_container[m_prize_trans_list[i]]["prize_count_lb"].transform;
                Transform prize_count_bg_trans = m_ui_container[m_prize_trans_list[i]]["prize_count_bg"].transform;
                Transform prize_level_lb_trans = m_ui_container[m_prize_trans_list[i]]["prize_level_lb"].transform;
                Transform prize_level_bg_trans = m_ui_container[m_prize_trans_list[i]]["prize_level_bg"].transform;
                m_ui_container[m_prize_trans_list[i]]["prize_item_icon"].icon = show_prize.m_icon_name;

                // The count badge appears only for amounts above 1, and the level badge only for
                // levels above 0.
                if (show_prize.m_num > 1) // num == 1 时 不现实
                {
                    m_ui_container[prize_count_bg_trans].active = true;
                    m_ui_container[prize_count_lb_trans].active = true;
                    m_ui_container[prize_count_lb_trans].text = DocmData.GetEscLabel(62, show_prize.m_num.ToString());
                    UiUtil.AdaptWidgetSize(prize_count_lb_trans, prize_count_bg_trans, 4, 1);
                }
                else
                {
                    m_ui_container[prize_count_bg_trans].active = false;
                    m_ui_container[prize_count_lb_trans].active = false;
                }

                if (show_prize.m_level > 0)
                {
                    m_ui_container[prize_level_bg_trans].active = true;
                    m_ui_container[prize_level_lb_trans].active = true;
                    m_ui_container[prize_level_lb_trans].text = DocmData.GetEscLabel(14, show_prize.m_level.ToString());
                    UiUtil.AdaptWidgetSize(prize_level_lb_trans, prize_level_bg_trans, 4, 1);
                }
                else
                {
                    m_ui_container[prize_level_bg_trans].active = false;
                    m_ui_container[prize_level_lb_trans].active = false;
                }
            }

            // A full open, without "refresh", puts the highlight back on slot 0.
            if (m_need_repos == true) {
                m_cur_selecetd_idx = 0;
            }

            // select the first item
            SelectPrizeItem(m_cur_selecetd_idx);

            // Seperator flash
            m_ui_container["prize_seperator"][m_cur_flash_idx.ToString()].active = true;
            m_ui_container["prize_seperator"][((m_cur_flash_idx + 1) % 2).ToString()].active = false;
        }

        yield return false;
    }

    public override IEnumerator view_close(System.Collections.Hashtable map)
    {
        // Clearing m_is_spining stops Update from stepping or finishing a spin after the window
        // closes.
        m_is_spining = false;
        // Without a root tween the window is hidden at once.
        if (play_tween != null) {
            play_tween.Play(false);
        } else {
            m_ui_container[m_trans].active = false;
        }
        yield return false;
    }

    public IEnumerator view_close_btn(System.Collections.Hashtable map)
    {
        // Same close steps as view_close, for the close button.
        m_is_spining = false;
        if (play_tween != null) {
            play_tween.Play(false);
        } else {
            m_ui_container[m_trans].active = false;
        }
        yield return false;
    }

    /// <summary>
    /// Swaps the lottery page for the goal reward page. For each goal it adds one header (template
    /// 0) and then one row per reward (template 1), in goal order.
    /// </summary>
    public void view_activity_goal_reward_btn(System.Collections.Hashtable map)
    {
        // open activity_goal_reward_page 
        m_ui_container["activity_goal_reward_page"].active = true;
        m_ui_container["lottery_page"].active = false;
        m_ui_container["chest_page"].active = false;
        m_ui_container["prize_page"].active = false;
        m_ui_container["lucky_point_desc"].text = DocmData.GetEscLabel(32016, m_lottery_info.m_user_score.ToString()+"&"+m_lottery_info.m_max_score.ToString());

        // goal reward items
        for (int i = 0, count = m_lottery_info.m_goal_list.Count; i < count; i++)
        {
            List<Transform> cur_trans_list = new List<Transform>();
            // The fourth argument is true only for the first goal. The header's name gets
            // Util.AddParam(i) prepended so each goal item gets its own index-based name.
            m_goal_reward_obj_list.GopInstantiate(1, ref cur_trans_list, 0, i == 0, true);
            Transform goal_trans = cur_trans_list[0];
            goal_trans.name = Util.AddParam(i) + goal_trans.name;

            LotteryEventGoal goal = m_lottery_info.m_goal_list[i];
            m_ui_container[goal_trans]["lucky_point_lb"].text = DocmData.GetEscLabel(32017, goal.m_score.ToString());

            // Claim status 0, 1 and 2 each show exactly one of the achieving, claim and claimed
            // children. Other values leave them unchanged.
            switch (goal.m_claim_status)
            {
                case 0:
                    m_ui_container[goal_trans]["lucky_point_achieving_status"].active = true;
                    m_ui_container[goal_trans]["lucky_point_claim_status"].active = false;
                    m_ui_container[goal_trans]["lucky_point_claimed_status"].active = false;
                    break;
                case 1:
                    m_ui_container[goal_trans]["lucky_point_achieving_status"].active = false;
                    m_ui_container[goal_trans]["lucky_point_claim_status"].active = true;
                    m_ui_container[goal_trans]["lucky_point_claimed_status"].active = false;
                    break;
                case 2:
                    m_ui_container[goal_trans]["lucky_point_achieving_status"].active = false;
                    m_ui_container[goal_trans]["lucky_point_claim_status"].active = false;
                    m_ui_container[goal_trans]["lucky_point_claimed_status"].active = true;
                    break;
            }

            // reward lists
            List<Transform> reward_trans_list = new List<Transform>();
            int cur_reward_count = goal.m_reward_list.Count;
            // The row count equals the reward count, so reward_trans_list is indexed from 0 to
            // cur_reward_count - 1 below.
            m_goal_reward_obj_list.GopInstantiate(goal.m_reward_list.Count, ref reward_trans_list, 1);
            for (int j = 0; j < cur_reward_count; j++)
            {
                Reward goal_reward = goal.m_reward_list[j];
                m_ui_container[reward_trans_list[j]]["goal_reward_name_lb"].text = goal_reward.m_name;
                m_ui_container[reward_trans_list[j]]["goal_reward_icon_sp"].reward = goal_reward;
                m_ui_container[reward_trans_list[j]]["goal_reward_info_lb"].text = goal_reward.m_desc;
                m_ui_container[reward_trans_list[j]]["goal_reward_number_lb"].text = DocmData.GetEscLabel(62, goal_reward.m_num.ToString());
            }
        }

        m_ui_container["drawing_anim"].active = false;
    }

    /// <summary>
    /// The featured-prize popup is closed before a normal spin starts.
    /// </summary>
    public void  view_normal_draw_btn(System.Collections.Hashtable map)
    {
        m_ui_container["detail_pop_window"].active = false;
        StartSpin(SPIN_TYPE.NORMAL);
    }
    public void view_activity_draw_btn(System.Collections.Hashtable map)
    {
        StartSpin(SPIN_TYPE.ONCE);
    }

    public void view_activity_crazy_draw_btn(System.Collections.Hashtable map)
    {
        StartSpin(SPIN_TYPE.CRAZY);
    }

    /// <summary>
    /// Runs only for m_type 1 and hides the "prize_unselected_anim" child of the four featured
    /// prizes. ShowClosedChest calls it when the chest page opens.
    /// </summary>
    private void HideAnims()
    {
        if (m_lottery_info.m_type == 1)
        {
            for (int i = 0; i < best_prize_count; ++i)
            {
                LotteryNormalBigItem item = m_lottery_info.m_big_list[i];
                Transform prize_trans = m_ui_container["normal_best_prize_item_root"][Util.AddParam(i) + "best_prize_item"].transform;
                m_ui_container[prize_trans]["prize_unselected_anim"].active = false;
            }
        }
    }
    /// <summary>
    /// Single-slot form, used for each spin step and on open.
    /// </summary>
    private void SelectPrizeItem(int idx)
    {
        List<int> idx_list = new List<int>();
        idx_list.Add(idx);
        SelectPrizeItem(idx_list);
    }

    /// <summary>
    /// Uses the children of "selected_frames" as a pool. Each distinct index takes the next child
    /// and is moved onto that slot's position. Repeated indices are skipped, and unused children
    /// are hidden. For [3, 7, 3] with four children, child 0 goes to slot 3 and child 1 to slot 7,
    /// and children 2 and 3 are hidden. GetChild runs before the duplicate check, so there must be
    /// at least as many children as distinct indices.
    /// </summary>
    private void SelectPrizeItem(List<int> idx_list)
    {
        int total_num = idx_list.Count;
        int idx = 0;


        Transform seleted_parent_trans = m_ui_container["selected_frames"].transform;
        int had_num = seleted_parent_trans.childCount;
        int cur_num = 0;

        HashSet<int> hash_num = new HashSet<int>();
        for (int i = 0; i < idx_list.Count; i++ ) {
            idx = idx_list[i];

            // cur_num rises only for new indices, so a duplicate reuses the child fetched for the
            // next free position without moving it.
            Transform seleted_trans = seleted_parent_trans.GetChild(cur_num);
            if (hash_num.Contains(idx) == false) {
                hash_num.Add(idx);

                seleted_trans.localPosition = m_prize_trans_list[idx].localPosition;
                m_ui_container[seleted_trans].active = true;
                

                // 显示图片
                if (m_lottery_info.m_type != 2) {
                    Reward show_prize = m_lottery_info.m_show_list[idx];
                    m_ui_container["prize_selected_icon"].icon = show_prize.m_icon_name;
                    // 显示物品数量
                    if (idx % 4 == 2) {
                        m_ui_container["prize_selected_name_lb"].text = DocmData.GetLabel(67);
                    }
                    else {
                        m_ui_container["prize_selected_name_lb"].text = DocmData.GetEscLabel(65, show_prize.m_num + "&" + show_prize.m_name);
                    }
                }

                cur_num++;
            }
        }

        // set the remainning non-active
        for (int i = cur_num; i < had_num; i++)
        {
            m_ui_container[seleted_parent_trans.GetChild(i)].active = false;
        }

    }

    /// <summary>
    /// Called once a second by InvokeRepeating from view_open. It stops itself when the activity
    /// layout is no longer active.
    /// </summary>
    private void UpdateActivityLeftTime()
    {
        if ( m_ui_container["lottery_activity"].active == false ) {
            CancelInvoke("UpdateActivityLeftTime");
            return;
        }

        long left_second = m_lottery_info.m_end_time - TimerManager.GameTime();
        m_ui_container["activity_time_left_lb"].text = DocmData.GetEscLabel(32024, Util.SecToString(left_second));

        // When time runs out it broadcasts action_open with "request" and cancels the repeat, so
        // the broadcast happens once.
        if (left_second <= 0)
        {
            Hashtable table = new Hashtable();
            table.Add("request", true);
            MsgManager.Broadcast(MsgHelper.Action("Lottery", "action_open"), table);
            CancelInvoke("UpdateActivityLeftTime");
        }
    }

    /// <summary>
    /// Only sets spin state and switches the buttons to their drawing look. Update does the
    /// stepping. m_lottery_info must already hold the result (m_result, or m_result_list for crazy
    /// draws).
    /// </summary>
    private void StartSpin(SPIN_TYPE spin_type)
    {
        // save spin type to show prize later on Update
        m_spin_type = spin_type;

        m_cur_selecetd_idx = 0;
        // A crazy spin stops on the slot whose m_id matches the first result's m_id. If the result
        // list is empty or no id matches, slot 0 is used.
        if (spin_type == SPIN_TYPE.CRAZY) {
            int idx = 0;
            if (m_lottery_info.m_result_list.Count > 0) {
                for (int i = 0, count = m_lottery_info.m_show_list.Count; i < count; ++i) {
                    if (m_lottery_info.m_show_list[i].m_id == m_lottery_info.m_result_list[0].m_id) {
                        idx = i;
                        break;
                    }
                }
            }
            // Three full laps of 16 plus the target index. Because the highlight starts at 0 and
            // advances one slot per step, step s sits on slot s % 16. Result 5 gives step 53,
            // which is 53 % 16 = 5.
            m_select_step = idx + PRIZE_COUNT * 3;
        }
        else {
            // m_result is used directly as the slot index, so it is expected to be in 0 to 15.
            m_select_step = m_lottery_info.m_result + PRIZE_COUNT * 3;
        }

        // The last seven steps slow down. For m_select_step 53, steps 47 to 53 each multiply the
        // interval after they are taken.
        m_start_slowing_step = m_select_step - 7;
        m_cur_step = 0;
        m_spin_time = 0;
        m_spin_interval = MIN_SPIN_INTERVAL;
        m_is_spining = true;
        m_cur_flash_time = 0;


        if (m_lottery_info.m_type != 2)
        {
            m_normal_operation_tabgroup.SetTab("drawing_status");
            // When the result lands on a chest slot, the label shows the owned count minus one
            // normal requirement. It turns red when that remainder is below another requirement.
            if (m_lottery_info.m_result % 4 == 2)
            {
                m_ui_container["normal_operation_root"]["drawing_status"]["normal_require_lb"].text = DocmData.GetEscLabel(32023, ItemModel.GetItemOwn(252) - LotteryModel.GetNormalRequireCount() + "&" + LotteryModel.GetNormalRequireCount());

                if (ItemModel.GetItemOwn(252) - LotteryModel.GetNormalRequireCount() < LotteryModel.GetNormalRequireCount())
                    m_ui_container["normal_operation_root"]["drawing_status"]["normal_require_lb"].color = Color.red;
                else
                    m_ui_container["normal_operation_root"]["drawing_status"]["normal_require_lb"].color = Color.white;
            }
            else
            {
                m_ui_container["normal_operation_root"]["drawing_status"]["normal_require_lb"].text = DocmData.GetEscLabel(32023, ItemModel.GetItemOwn(252) + "&" + LotteryModel.GetNormalRequireCount());

                // Otherwise the owned count is shown unchanged and goes red only when it is below
                // the requirement.
                if (ItemModel.GetItemOwn(252) < LotteryModel.GetNormalRequireCount())
                    m_ui_container["normal_operation_root"]["drawing_status"]["normal_require_lb"].color = Color.red;
                else
                    m_ui_container["normal_operation_root"]["drawing_status"]["normal_require_lb"].color = Color.white;
            }

            // hide selected frames
            m_ui_container["prize_selected_anim"].active = false;
        }
        else
        {
            // Both activity buttons switch to their drawing children under the enough or
            // not-enough tab saved in view_open.
            m_activity_goal_reward_btn_tabgroup.SetTab("drawing_status");

            m_ui_container["activity_once_root"][m_once_enough_status]["drawing_status"].active = true;
            m_ui_container["activity_once_root"][m_once_enough_status]["not_drawing_status"].active = false;

            m_ui_container["activity_crazy_root"][m_crazy_enough_status]["drawing_status"].active = true;
            m_ui_container["activity_crazy_root"][m_crazy_enough_status]["not_drawing_status"].active = false;

            m_ui_container["activity_once_root"][m_once_enough_status]["activity_require_lb"].text = DocmData.GetEscLabel(32023, ItemModel.GetItemOwn(252)+"&"+ LotteryModel.GetOnceRequireCount());
            m_ui_container["activity_crazy_root"][m_crazy_enough_status]["activity_crazy_require_lb"].text = DocmData.GetEscLabel(32023, ItemModel.GetItemOwn(252) + "&" + LotteryModel.GetCrazyRequireCount());

            // Indicate that current Once item not enough
            if (ItemModel.GetItemOwn(252) < LotteryModel.GetOnceRequireCount())
                m_ui_container["activity_once_root"][m_once_enough_status]["activity_require_lb"].color = Color.red;
            else
                m_ui_container["activity_once_root"][m_once_enough_status]["activity_require_lb"].color = Color.white;

            // Indicate that current crazy item not enough
            if (ItemModel.GetItemOwn(252) < LotteryModel.GetCrazyRequireCount())
                m_ui_container["activity_crazy_root"][m_crazy_enough_status]["activity_crazy_require_lb"].color = Color.red;
            else
                m_ui_container["activity_crazy_root"][m_crazy_enough_status]["activity_crazy_require_lb"].color = Color.white;
        }

        // The drawing animation runs and the close button is hidden from here until the result is
        // handled.
        m_ui_container["drawing_anim"].active = true;
        m_ui_container["close_btn"].active = false;
    }

    /// <summary>
    /// Needs "goal_item_trans" in the map and returns quietly without it. It then shows only the
    /// claimed state on that goal item.
    /// </summary>
    public void view_lucky_point_claim_btn(System.Collections.Hashtable map)
    {
        if (!map.ContainsKey("goal_item_trans"))
            return;
        Transform goal_item_trans = (Transform)map["goal_item_trans"];
        m_ui_container[goal_item_trans]["lucky_point_claimed_status"].active = true;
        m_ui_container[goal_item_trans]["lucky_point_claim_status"].active = false;
        m_ui_container[goal_item_trans]["lucky_point_achieving_status"].active = false;
    }

    /// <summary>
    /// Fills one detail card. Util.AddParam(idx) is prepended to its name, so repeated calls on the
    /// same object keep adding prefixes.
    /// </summary>
    private void InitializePrizeDetail(Transform prize_trans, int idx, Reward reward_item)
    {
        prize_trans.name = Util.AddParam(idx) + prize_trans.name;
        m_ui_container[prize_trans]["prize_icon"].icon = reward_item.m_icon_name;
        m_ui_container[prize_trans]["prize_neme_lb"].text = reward_item.m_name;
        m_ui_container[prize_trans]["prize_number_lb"].text = DocmData.GetEscLabel(62, reward_item.m_num.ToString());
        if (reward_item.m_level > 0)
        {
            m_ui_container[prize_trans]["prize_level"].active = true;
            m_ui_container[prize_trans]["prize_level_lb"].text = DocmData.GetEscLabel(14, reward_item.m_level.ToString());
        }
        else
        {
            m_ui_container[prize_trans]["prize_level"].active = false;
        }
    }

    /// <summary>
    /// Opens the result page for activity draws. Non-crazy spins show one card for
    /// m_show_list[m_result], and crazy spins show one card per entry of m_result_list in order.
    /// </summary>
    private void ShowPrize(SPIN_TYPE spin_type)
    {
        m_ui_container["prize_page"].active = true;
        m_prize_tween.Play(true);
        m_ui_container["drawing_anim"].active = false;

        // all prize details
        List<Transform> cur_trans_list = new List<Transform>();
        Transform prize_trans;
        Reward prize;

        // update lucky point
        int update_lucky_point = LotteryModel.GetLuckyPoint() - m_last_user_score;
        string lucky_point_count = DocmData.GetEscLabel(60, update_lucky_point.ToString());
        m_ui_container["lucky_point_add_lb"].text = DocmData.GetEscLabel(32017, lucky_point_count);

        if (spin_type != SPIN_TYPE.CRAZY)
        {
            m_prize_detail_obj_list.GopInstantiate(1, ref cur_trans_list);
            prize_trans = cur_trans_list[0];
            prize = m_lottery_info.m_show_list[m_lottery_info.m_result];
            InitializePrizeDetail(prize_trans, m_lottery_info.m_result, prize);
        }
        else
        {
            int result_count = m_lottery_info.m_result_list.Count;
            m_prize_detail_obj_list.GopInstantiate(result_count, ref cur_trans_list);
            for (int  i = 0; i < result_count; i++)
            {
                prize_trans = cur_trans_list[i];
                prize = m_lottery_info.m_result_list[i];
                InitializePrizeDetail(prize_trans, i, prize);
            }
        }
    }

	/// <summary>
	/// Opens the chest page with all three chests closed: chest icon set, count, level and
	/// selection overlays hidden, and m_is_chest_open cleared so one open action is allowed.
	/// </summary>
	private void ShowClosedChest()
	{
        m_ui_container["detail_pop_window"].active = false;

		m_ui_container["chest_page"].active = true;

        m_chest_tween.Play(true);
        
		// chest status
		m_chest_status_tabgroup.SetTab("not_open_status");

        // The open-all cost comes from LotteryModel each time the page is shown.
        m_ui_container["openall_gem_num_lb"].text = LotteryModel.GetOpenallChestCost().ToString();

		// prize icon num
		for (int i =0; i<CHEST_NUM; ++i)
		{
            m_ui_container[m_chest_trans_list[i]]["select_status_root"]["not_selected"].active = false;
            m_ui_container[m_chest_trans_list[i]]["select_status_root"]["selected"].active = false;
            m_ui_container[m_chest_trans_list[i]]["chest_item_num"].active = false;
            m_ui_container[m_chest_trans_list[i]]["chest_item_level"].active = false;
            m_ui_container[m_chest_trans_list[i]]["chest_item_icon"].icon = chest_icon_name;
        }

        // chest_closed_anim
        m_is_chest_open = false;
        m_ui_container["drawing_anim"].active = false;
        m_ui_container["prize_selected_anim"].active = false;
        HideAnims();
	}

	/// <summary>
	/// Opens the chest at "chest_idx". That chest shows m_chest_show_list[m_chest_result], and the
	/// other two show the remaining entries in order.
	/// </summary>
	private void view__d_chest_item(Hashtable map)
	{
        // Ignored once a chest is open or when the map has no "chest_idx".
        if (m_is_chest_open || !map.ContainsKey("chest_idx"))
            return;
		// save_current chest index
		m_chest_status_tabgroup.SetTab("open_status");

		int chest_index = (int)(map["chest_idx"]);
		int open_all_index = m_lottery_info.m_chest_result;

		// chest_show_index walks m_chest_show_list and skips the entry the picked chest shows.
		// With chest_index 1 and m_chest_result 0: chest 0 skips to entry 1, chest 1 shows entry 0
		// and chest 2 shows entry 2.
		int chest_show_index = 0;
		for (int i =0; i<CHEST_NUM; ++i)
		{
            Reward prize;
            Transform prize_num_lb_trans = m_ui_container[m_chest_trans_list[i]]["chest_item_num_lb"].transform;
            Transform prize_num_bg_trans = m_ui_container[m_chest_trans_list[i]]["chest_item_num_bg"].transform;
            Transform level_bg_trans = m_ui_container[m_chest_trans_list[i]]["chest_item_level_bg"].transform;
            Transform level_lb_trans = m_ui_container[m_chest_trans_list[i]]["chest_item_level_lb"].transform;

			if (i == chest_index)
			{
				m_ui_container[m_chest_trans_list[i]]["select_status_root"]["selected"].active = true;
				// The big-prize flag is read at m_chest_result, and its value 1 picks the
				// "best_prize" overlay over "normal_prize".
				if (m_lottery_info.m_chest_big_list.Count <= i) {
					Debug.LogError("[Lottery]chest_big_list index out of range");
				}
				else if (m_lottery_info.m_chest_big_list[open_all_index] == 1)
				{
					m_ui_container[m_chest_trans_list[i]]["select_status_root"]["selected"]["best_prize"].active = true;
					m_ui_container[m_chest_trans_list[i]]["select_status_root"]["selected"]["normal_prize"].active = false;
				}
				else
				{
					m_ui_container[m_chest_trans_list[i]]["select_status_root"]["selected"]["best_prize"].active = false;
					m_ui_container[m_chest_trans_list[i]]["select_status_root"]["selected"]["normal_prize"].active = true;
				}

                m_ui_container[m_chest_trans_list[i]]["select_status_root"]["not_selected"].active = false;
                m_ui_container[m_chest_trans_list[i]]["select_status_root"]["selected"].active = true;

				prize = m_lottery_info.m_chest_show_list[open_all_index];
			}
			else
			{
				if (chest_show_index == open_all_index)
				{
					++chest_show_index;
				}
				prize = m_lottery_info.m_chest_show_list[chest_show_index];

                m_ui_container[m_chest_trans_list[i]]["select_status_root"]["selected"].active = false;
                m_ui_container[m_chest_trans_list[i]]["select_status_root"]["not_selected"].active = true;
				++chest_show_index;
			}

            m_ui_container[m_chest_trans_list[i]]["chest_item_icon"].icon = prize.m_icon_name;

                // Count and level badges follow the same rules as the prize slots: count only
                // above 1 and level only above 0.
                if (prize.m_num > 1)
                {
                    m_ui_container[m_chest_trans_list[i]]["chest_item_num"].active = true;
                    m_ui_container[prize_num_lb_trans].text = DocmData.GetEscLabel(62, prize.m_num.ToString());
                    UiUtil.AdaptWidgetSize(prize_num_lb_trans, prize_num_bg_trans, 4, 1);
                }
                else
                {
                    m_ui_container[m_chest_trans_list[i]]["chest_item_num"].active = false;
                }

                if (prize.m_level > 0)
                {
                    m_ui_container[m_chest_trans_list[i]]["chest_item_level"].active = true;
                    m_ui_container[level_lb_trans].text = DocmData.GetEscLabel(14, prize.m_level.ToString());
                    UiUtil.AdaptWidgetSize(level_lb_trans, level_bg_trans, 4, 1);
                }
                else
                {
                    m_ui_container[m_chest_trans_list[i]]["chest_item_level"].active = false;
                }
		}
        m_is_chest_open = true;
	}


	/// <summary>
	/// Shows all three chests at once as selected, chest i with m_chest_show_list[i] and its own
	/// big-prize flag. Ignored if a chest was already opened this round.
	/// </summary>
	private void view_open_all_btn(Hashtable map)
	{
        if (m_is_chest_open)
            return;

		m_chest_status_tabgroup.SetTab("open_status");
		// set all prize
		for (int i =0; i<CHEST_NUM; ++i)
		{
			Reward prize = m_lottery_info.m_chest_show_list[i];
            Transform prize_num_lb_trans = m_ui_container[m_chest_trans_list[i]]["chest_item_num_lb"].transform;
            Transform prize_num_bg_trans = m_ui_container[m_chest_trans_list[i]]["chest_item_num_bg"].transform;
            Transform level_bg_trans = m_ui_container[m_chest_trans_list[i]]["chest_item_level_bg"].transform;
            Transform level_lb_trans = m_ui_container[m_chest_trans_list[i]]["chest_item_level_lb"].transform;
			m_ui_container[m_chest_trans_list[i]]["select_status_root"]["selected"].active = true;
            m_ui_container[m_chest_trans_list[i]]["select_status_root"]["not_selected"].active = false;

			m_ui_container[m_chest_trans_list[i]]["chest_item_icon"].icon = prize.m_icon_name;
			if (prize.m_num > 1)
			{
				m_ui_container[m_chest_trans_list[i]]["chest_item_num"].active = true;
                m_ui_container[m_chest_trans_list[i]]["chest_item_num_lb"].text = DocmData.GetEscLabel(62, prize.m_num.ToString());
                UiUtil.AdaptWidgetSize(prize_num_lb_trans, prize_num_bg_trans, 4, 1);
			}
			else
			{
				m_ui_container[m_chest_trans_list[i]]["chest_item_num"].active = false;
			}

			if (prize.m_level > 0)
			{
				m_ui_container[m_chest_trans_list[i]]["chest_item_level"].active = true;
                m_ui_container[m_chest_trans_list[i]]["chest_item_level_lb"].text = DocmData.GetEscLabel(14, prize.m_level.ToString());
                UiUtil.AdaptWidgetSize(level_lb_trans, level_bg_trans, 4, 1);
			}
			else
			{
				m_ui_container[m_chest_trans_list[i]]["chest_item_level"].active = false;
			}

			// A flag list shorter than i + 1 logs an error and leaves that chest's overlays as
			// they were.
			if (m_lottery_info.m_chest_big_list.Count <= i) {
				Debug.LogError("[Lottery]chest_big_list index out of range");
			}
			else if (m_lottery_info.m_chest_big_list[i] == 1)
			{
				m_ui_container[m_chest_trans_list[i]]["select_status_root"]["selected"]["best_prize"].active = true;
				m_ui_container[m_chest_trans_list[i]]["select_status_root"]["selected"]["normal_prize"].active = false;
			}
			else
			{
				m_ui_container[m_chest_trans_list[i]]["select_status_root"]["selected"]["best_prize"].active = false;
				m_ui_container[m_chest_trans_list[i]]["select_status_root"]["selected"]["normal_prize"].active = true;
			}
		}
        m_is_chest_open = true;
	}
    //----------------------------------------------------------

    void Update()
    {
        // Nothing runs, not even the flash, while the window root is inactive.
        if (m_ui_container[m_trans].active == false)
            return;

        // Seperator flash
        m_cur_flash_time += Time.deltaTime;
        if (m_cur_flash_time > FLASH_INTERVAL)
        {
            m_cur_flash_time = 0;
            // update flash index
            m_ui_container["prize_seperator"][m_cur_flash_idx.ToString()].active = false;
            m_cur_flash_idx = (m_cur_flash_idx + 1) % 2;
            m_ui_container["prize_seperator"][m_cur_flash_idx.ToString()].active = true;
        }

        // Below this point only a running spin is advanced.
        if (!m_is_spining)
            return;

        m_spin_time += Time.deltaTime;
        // At most one step happens per frame, so a frame longer than the interval still moves the
        // highlight only one slot.
        if (m_spin_time > m_spin_interval)
        {
            m_cur_step++;
            // The spin ends one interval after the highlight lands, so the final slot stays
            // visible for a moment before the result is handled.
            if (m_cur_step == m_select_step + 1)
            {
                m_is_spining = false;

                // show prize and update data
                if ( m_lottery_info.m_type == 2 ) {
                    ShowPrize(m_spin_type);
				}
                else if (m_lottery_info.m_result % 4 == 2)
                {
                    ShowClosedChest();
                }
                else
                {
                    Hashtable tab_normal = new Hashtable();
                    tab_normal.Add("refresh", true);
                    MsgManager.Broadcast(MsgHelper.Action("Lottery", "action_open"), tab_normal);

                    // 显示NormalLottery 结果提示
                    Hashtable tab = new Hashtable();
                    tab.Add("type", m_lottery_info.m_type);
                    MsgManager.Broadcast(MsgHelper.Action("data", "action_lottery_tips"), tab);
                }
                return;
            }

            // Stepping forward from 0 keeps the slot equal to m_cur_step % 16, which is what
            // StartSpin's target step relies on.
            m_cur_selecetd_idx = (m_cur_selecetd_idx + 1) % PRIZE_COUNT;
            SelectPrizeItem(m_cur_selecetd_idx);
            // On the stop step, normal spins show the result animation, and crazy spins spread
            // frames over every slot whose m_id matches a result. Results without a matching slot
            // are skipped. Once spins show nothing extra here.
            if (m_cur_step == m_select_step) {
                if ((int)m_spin_type == (int)SPIN_TYPE.NORMAL) {
                    m_ui_container["prize_selected_anim"].active = true;
                }
                else if ( m_spin_type == SPIN_TYPE.CRAZY ) {
                    List<int> idx_list = new List<int>();
                    for (int i = 0, cnt1 = m_lottery_info.m_result_list.Count; i < cnt1; ++i) {
                        for (int j = 0, cnt2 = m_lottery_info.m_show_list.Count; j < cnt2; ++j) {
                            if (m_lottery_info.m_result_list[i].m_id == m_lottery_info.m_show_list[j].m_id) {
                                idx_list.Add(j);
                                break;
                            }
                        }
                    }
                    SelectPrizeItem(idx_list);
                }
            }


            // The clock restarts after each step, and the interval grows only once the step passes
            // m_start_slowing_step, up to the 0.6 s cap.
            m_spin_time = 0;
            if (m_cur_step > m_start_slowing_step)
            {
                // speed down
                m_spin_interval *= SPIN_ACCELORATE;
                if (m_spin_interval > MAX_SPIN_INTERVAL)
                {
                    m_spin_interval = MAX_SPIN_INTERVAL;
                }
            }
        }
    }

    /// <summary>
    /// Opens or closes the featured-prize popup. The map must carry "item_index", "to_open" and
    /// "big_item", because the casts read all three before to_open is checked.
    /// </summary>
    public void view__d_best_prize_item(System.Collections.Hashtable map)
    {
        int item_index = (int)(map["item_index"]);
        bool to_open = (bool)(map["to_open"]);
        LotteryNormalBigItem big_item = (LotteryNormalBigItem)(map["big_item"]);
        Reward item_reward = big_item.m_reward;

        if (!to_open)
        {
            m_ui_container["detail_pop_window"].active = false;
            return;
        }
        else
        {
            m_ui_container["detail_pop_window"].active = true;
        }

        // The anchor is the clicked featured prize, reached through the full page path, and its
        // local position is the base the popup is placed from.
        Transform anchor_trans = m_ui_container["lottery_page"]["lottery_type_root"]["lottery_normal"]["normal_best_prize_item_root"][Util.AddParam(item_index) +"best_prize_item"].transform;
        Transform detail_root = m_ui_container["detail_pop_window"]["item_detail_status_root"].transform;

        m_ui_container[detail_root]["box_icon"].icon = item_reward.m_icon_name;
        m_ui_container[detail_root]["item_name"].text = item_reward.m_name;
        m_ui_container[detail_root]["item_desc"].text = item_reward.m_desc;
        if (item_reward.m_level > 0)
        {
            m_ui_container[detail_root]["item_level_root"].active = true;
            m_ui_container[detail_root]["item_level_root"]["item_level_lb"].text = DocmData.GetEscLabel(14, item_reward.m_level.ToString());
        }
        else
        {
            m_ui_container[detail_root]["item_level_root"].active = false;
        }

        Bounds anchor_bounds = NGUIMath.CalculateRelativeWidgetBounds(anchor_trans);
        Bounds detail_bounds = NGUIMath.CalculateRelativeWidgetBounds(detail_root);
        // This x term scales with popup width. A 270-wide popup gives 80, so its x offset is 135 -
        // 80 = 55 from the anchor.
        float triangle_pos = detail_bounds.size.x * 80f / 270f;
        
        Vector3 anchor_pos = anchor_trans.localPosition;
        Vector3 offect_position;
        // The popup sits below the anchor by half its own height plus half the anchor's height. It
        // sits 5 units higher when the "mine" overlay is showing.
        if (m_ui_container[anchor_trans]["prize_mine_status"].active)
            offect_position = new Vector3(detail_bounds.size.x / 2f - triangle_pos, -(detail_bounds.size.y / 2f + anchor_bounds.size.y / 2f - 5), 0);
        else
            offect_position = new Vector3(detail_bounds.size.x / 2f - triangle_pos, -(detail_bounds.size.y / 2f + anchor_bounds.size.y / 2f), 0);

        Vector3 scale = new Vector3(1,1,1);
        // Prizes from index 3 up get the x offset negated and the dialog mirrored with scale x =
        // -1, so the popup opens toward the inside.
        if (item_index >= 3)
        {
            offect_position.x *= -1;
            scale = new Vector3(-1,1,1);
        }
        detail_root.localPosition = anchor_pos + offect_position;
        m_ui_container[detail_root]["dialog"].transform.localScale = scale;
    }
}
