/*
 * Drives a window for a staged, timed event. Opening plays a tween and builds the page from event
 * data, and the window closes itself when there is no data or the game time is outside the event
 * window. UpdateEventPage fills the header, progress and ultimate-reward area, then builds one
 * first-layer tab per stage and chains into view__d_event_layer_1_tab. That builds one
 * second-layer tab per task pool of the chosen stage and chains into view__d_event_layer_2_tab,
 * which shows either a locked countdown or the task list. The two current tab indexes are shared
 * by every step; -1 means no choice yet, and closing resets both. Button handlers grey out the
 * page, keep a loading object per button type, and undo this on reset or failure.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SevenDaysEventView : WindowBaseView
{
    /// <summary>
    /// Played forward on open and backward on close; view_init points it at the window's own
    /// object.
    /// </summary>
    private UIPlayTween m_play_tween;

    private SevenDaysEventInfo m_event_info;

    /// <summary>
    /// Key for the loading object stored by SetBtnGrayRequest, and compared with the incoming type
    /// in view_reset_btn to decide whether greyed sprites are restored.
    /// </summary>
    private BUTTON_TYPE m_cur_btn_type;

    /// <summary>
    /// Guards UpdateEventPage against overlapping runs; every exit path of that coroutine must
    /// clear it, or later updates are skipped for good.
    /// </summary>
    private bool m_updating_page = false;

    /// <summary>
    /// Shared evenly by the first-layer tabs, e.g. 7 stages give each tab about 107 wide.
    /// </summary>
    private float TabLayer1Width = 750f;

    private float TabLayer2Width = 722f;

    /// <summary>
    /// Selected stage tab; a negative value makes the next page update pick the last unlocked
    /// stage.
    /// </summary>
    private int m_current_layer_1_index = -1;

    /// <summary>
    /// Selected task-pool tab inside the selected stage; a negative value falls back to 0.
    /// </summary>
    private int m_current_layer_2_index = -1;

    /// <summary>
    /// Passed to m_ui_container.Prepare in view_init before any lookup by name.
    /// </summary>
    private static string[] needAddWidgetObj = new string[]
    {
        "theme_detail_page",
        "theme_event_tab_group",
        "point_progress_bar",
        "bottom_bar_status_group"
    };

    /// <summary>
    /// Recycled vertical row list; SetTaskListItemValue fills each row from the currently selected
    /// stage and pool, and SetLayerMaxIdx sets the row count.
    /// </summary>
    private DynamicScrollObjList m_task_scroll_list = new DynamicScrollObjList();

    /// <summary>
    /// Holds loading objects by button type; CleanLoadAnim is called with the same key just before
    /// Add, which throws if the key is still present.
    /// </summary>
    private Dictionary<BUTTON_TYPE, GameObject> m_load_list = new Dictionary<BUTTON_TYPE, GameObject>();

    public override void view_init(Hashtable hash_param)
    {
        base.view_init(hash_param);

        m_ui_container.Prepare(needAddWidgetObj);

        this.m_play_tween = this.m_trans.GetComponent<UIPlayTween>();
        this.m_play_tween.tweenTarget = this.m_trans.gameObject;

        // Rows are filled lazily by SetTaskListItemValue, which reads m_event_info and both tab
        // indexes, so those must be set before the list asks for rows.
        m_task_scroll_list.Init(m_ui_container["event_quest_list_panel"].transform, m_ui_container["event_quest_list_root"].transform,
                                SetTaskListItemValue, DynamicScrollObjList.ScrollDirection.Vertical,
                                null, null, null,
                                0, 50, false);
    }

    public override IEnumerator view_open(Hashtable hash_param)
    {
        // Re-enables clicks that view_close turned off.
        UiUtil.SetClickable(this.m_trans, true);
        m_ui_container[this.m_trans].active = true;
        this.m_play_tween.Play(true);

        // The open coroutine finishes only after the whole page, including both tab layers, is
        // built.
        yield return StartCoroutine(UpdateEventPage());
    }

    public override IEnumerator view_close(Hashtable hash_param)
    {
        BoxCollider collider = UiUtil.SetClickable(this.transform, false);
        if (collider != null)
        {
            collider.enabled = true;
        }

        if (this.m_play_tween != null)
        {
            m_play_tween.Play(false);
        }
        else
        {
            // Without a tween there is no closing animation, so the window is hidden directly.
            m_ui_container[this.m_trans].active = false;
        }

        // Forces the next open to choose default tabs again instead of reusing the last selection.
        m_current_layer_1_index = -1;
        m_current_layer_2_index = -1;

        yield break;
    }

    private void view_handle_event_update(Hashtable hash_param)
    {
        // Message handler that rebuilds the page; it is a no-op while an update is already running
        // because of m_updating_page.
        StartCoroutine(UpdateEventPage());
    }

    private IEnumerator UpdateEventPage(SevenDaysEventInfo event_info = null)
    {
        if (m_updating_page)
        {
            yield break;
        }
        m_updating_page = true;

        // A caller may pass event data; otherwise the latest data is read from the model.
        m_event_info = (event_info == null) ? SevenDaysEventModel.GetEventInfo() : event_info;

        bool re_pos = m_current_layer_1_index < 0 || m_current_layer_2_index < 0;

        if (m_event_info == null)
        {
            // Missing data closes the window, and the guard is cleared before leaving.
            MsgManager.Broadcast(MsgHelper.Action("SevenDaysEvent", "action_close"));
            m_updating_page = false;
            yield break;
        }

        long cur_time = TimerManager.GameTime();
        // The event is live in the half-open range [begin, end): with begin 1000 and end 2000,
        // time 2000 already closes the window.
        if (cur_time < m_event_info.m_basic.m_begin_time ||
            cur_time >= m_event_info.m_basic.m_end_time)
        {
            MsgManager.Broadcast(MsgHelper.Action("SevenDaysEvent", "action_close"));
            m_updating_page = false;
            yield break;
        }

        m_ui_container["event_info_root"]["event_bg"].icon = DataUtil.GetIconName(ICON_TYPE.REPORT_ILLUST, (int)m_event_info.m_basic.m_event_ui);
        m_ui_container["event_info_root"]["event_title"]["text"].text = m_event_info.m_basic.m_title;
        m_ui_container["event_info_root"]["event_title"]["bg"].icon = DataUtil.GetIconName(ICON_TYPE.ICON_SMALL_TEXTURE, 76);

        // Stops any earlier tick before deciding whether to restart it, so at most one countdown
        // runs.
        CancelInvoke("UpdateEventCountdown");
        long time = TimerManager.GameTime();
        // Task end time is checked separately from event end time; after tasks end but before the
        // event ends, the countdown is replaced by an end-status text.
        if (time < m_event_info.m_basic.m_task_end_time)
        {
            m_ui_container["event_info_root"]["event_countdown"].active = true;
            m_ui_container["event_info_root"]["end_status"].active = false;

            // Called once at once so the text is filled without waiting for the first one-second
            // tick.
            UpdateEventCountdown();
            InvokeRepeating("UpdateEventCountdown", 1f, 1f);
        }
        else
        {
            m_ui_container["event_info_root"]["event_countdown"].active = false;
            m_ui_container["event_info_root"]["end_status"].active = true;

            // The end-status text depends on the ultimate reward status; CAN_CLAIM hides it.
            if (m_event_info.m_ultimate_reward.m_status == REWARD_STATUS.CLAIMED)
            {
                m_ui_container["event_info_root"]["end_status"].text = DocmData.GetLabel(70004);
            }
            else if (m_event_info.m_ultimate_reward.m_status == REWARD_STATUS.CANNOT_CLAIM)
            {
                m_ui_container["event_info_root"]["end_status"].text = DocmData.GetLabel(70005);
            }
            else
            {
                m_ui_container["event_info_root"]["end_status"].active = false;
            }
        }

        // Fraction of finished tasks, e.g. 3 of 12 gives 0.25.
        m_ui_container["event_info_root"]["event_progress_slider"].sliderValue =
            (float)m_event_info.m_finished_task_count / (float)m_event_info.m_total_task_count;
        // Both counts are comma-formatted and joined with "&" into a single parameter for the
        // label.
        m_ui_container["event_info_root"]["event_progress_slider"]["text"].text =
            DocmData.GetEscLabel(70003,
                                 Util.LongValueToCommaString(m_event_info.m_finished_task_count) + "&" +
                                 Util.LongValueToCommaString(m_event_info.m_total_task_count));

        // CANNOT_CLAIM and CLAIMED show a static icon built from the reward's ui id; CAN_CLAIM
        // hides the icon and plays an animation instead.
        switch (m_event_info.m_ultimate_reward.m_status)
        {
            case REWARD_STATUS.CANNOT_CLAIM:
                m_ui_container["event_info_root"]["ultimate_reward_btn"]["btn_icon"].active = true;
                m_ui_container["event_info_root"]["ultimate_reward_btn"]["anim_root"].active = false;
                m_ui_container["event_info_root"]["ultimate_reward_btn"]["btn_icon"].icon =
                    DataUtil.GetIconName(ICON_TYPE.ICON_MISSING, 230) + "-" + m_event_info.m_ultimate_reward.m_ui_id;
                break;

            case REWARD_STATUS.CAN_CLAIM:
                m_ui_container["event_info_root"]["ultimate_reward_btn"]["btn_icon"].active = false;
                m_ui_container["event_info_root"]["ultimate_reward_btn"]["anim_root"].active = true;

                // Old animation children are removed first so reloading on every update does not
                // stack animations.
                UiUtil.DestroyImmediateAllChild(m_ui_container["event_info_root"]["ultimate_reward_btn"]["anim_root"].transform);
                ResourceManager.LoadAnimation(m_ui_container["event_info_root"]["ultimate_reward_btn"]["anim_root"].transform,
                                              "animation/seven_days_ulti_reward_" + m_event_info.m_ultimate_reward.m_ui_id,
                                              null);
                break;

            case REWARD_STATUS.CLAIMED:
                m_ui_container["event_info_root"]["ultimate_reward_btn"]["btn_icon"].active = true;
                m_ui_container["event_info_root"]["ultimate_reward_btn"]["anim_root"].active = false;
                m_ui_container["event_info_root"]["ultimate_reward_btn"]["btn_icon"].icon =
                    DataUtil.GetIconName(ICON_TYPE.ICON_MISSING,
                                         237 + "-" + m_event_info.m_ultimate_reward.m_ui_id);
                break;
        }
        SetUltimateRewardCount();

        Transform tab_root = m_ui_container["event_layer_1_tab_group"]["event_layer_1_tab_root"].transform;
        GameObject original_tab_obj = m_ui_container["event_layer_1_tab_group"]["event_layer_1_tab"].gameObject;

        // Reuses existing tab objects and only adds or removes to match the stage count.
        List<Transform> tab_trans_list = SetLayerTab(tab_root,
                                        original_tab_obj,
                                        m_event_info.m_stage_list.Count,
                                        TabLayer1Width);

        Debug.LogError("[view_handle_event_update] generate layer 1 tabs");

        ButtonGroupGameobject tab_layer_1_group = m_ui_container["event_layer_1_tab_group"].transform.GetComponent<ButtonGroupGameobject>();
        // The button group needs the current tab list so its click selection matches the rebuilt
        // tabs.
        tab_layer_1_group.button_list = tab_trans_list;

        for (int i = 0, imax = tab_trans_list.Count; i < imax; ++i)
        {
            Transform tab_trans = tab_trans_list[i];
            // Both the selected and unselected labels show the 1-based stage number.
            m_ui_container[tab_trans]["tab_selected_bg"]["lb"].text = DocmData.GetEscLabel(70002, (i + 1).ToString());
            m_ui_container[tab_trans]["tab_unselect_bg"]["lb"].text = DocmData.GetEscLabel(70002, (i + 1).ToString());
        }

        // Default choice is the last unlocked stage: with locked flags [false, false, true, true]
        // it picks index 1; if every stage is locked the index stays -1.
        if (m_current_layer_1_index < 0)
        {
            for (int i = m_event_info.m_stage_list.Count - 1; i >= 0; --i)
            {
                if (!m_event_info.m_stage_list[i].m_locked)
                {
                    m_current_layer_1_index = i;
                    break;
                }
            }
        }

        var param = new Hashtable();
        param.Add("index", m_current_layer_1_index);
        // Selects the stage through the same handler a tab click uses, which goes on to build the
        // second layer and the content.
        yield return StartCoroutine(view__d_event_layer_1_tab(param));

        // Cleared only after the chained tab coroutines have finished.
        m_updating_page = false;
    }

    private IEnumerator view__d_event_layer_1_tab(Hashtable hash_param)
    {
        int index = (int)hash_param["index"];
        // Reselecting the same stage keeps the current pool tab (0 if none), while switching to
        // another stage always starts at pool 0.
        if (m_current_layer_1_index >= 0 && (m_current_layer_1_index == index)) // if the index is same, we keep current repeater index
        {
            if (m_current_layer_2_index < 0)
            {
                m_current_layer_2_index = 0;
            }
        }
        else
        {
            m_current_layer_2_index = 0;
        }
        m_current_layer_1_index = index;
        // Finds the tab by the name SetLayerTab gave it, an AddParam(index) prefix plus the
        // template's name.
        m_ui_container["event_layer_1_tab_group"].transform.GetComponent<ButtonGroupGameobject>().ClickOnObject(m_ui_container["event_layer_1_tab_group"][Util.AddParam(index) + "event_layer_1_tab"].transform);

        var tab_2_root = m_ui_container["event_layer_2_tab_group"]["event_layer_2_tab_root"].transform;
        var original_tab_2_obj = m_ui_container["event_layer_2_tab_group"]["event_layer_2_tab"].gameObject;
        SevenDaysEventStageInfo stage = m_event_info.m_stage_list[m_current_layer_1_index];
        // A locked stage hides the whole second-layer tab row.
        if (stage.m_locked)
        {
            m_ui_container[tab_2_root.parent].active = false;
        }
        else
        {
            m_ui_container[tab_2_root.parent].active = true;
            var tab_trans_list = SetLayerTab(tab_2_root,
                                            original_tab_2_obj,
                                            stage.m_task_pool_list.Count,
                                            TabLayer2Width);

            var tab_layer_2_group = m_ui_container["event_layer_2_tab_group"].transform.GetComponent<ButtonGroupGameobject>();
            tab_layer_2_group.button_list = tab_trans_list;

            for (int i = 0, imax = tab_trans_list.Count; i < imax; ++i)
            {
                var tab_trans = tab_trans_list[i];
                // Each task pool gets one tab, labelled with the pool's title in both states.
                SevenDaysEventTaskPool task_pool = stage.m_task_pool_list[i];
                m_ui_container[tab_trans]["tab_selected_bg"]["lb"].text = task_pool.m_title;
                m_ui_container[tab_trans]["tab_unselect_bg"]["lb"].text = task_pool.m_title;
            }
        }

        var param = new Hashtable();
        param.Add("index", m_current_layer_2_index);
        yield return StartCoroutine(view__d_event_layer_2_tab(param));
    }

    private IEnumerator view__d_event_layer_2_tab(Hashtable hash_param)
    {
        int index_delta = (int)hash_param["index"];
        // Selecting a pool tab updates the shared index before badges and content are refreshed.
        m_current_layer_2_index = index_delta;
        m_ui_container["event_layer_2_tab_group"].transform.GetComponent<ButtonGroupGameobject>().ClickOnObject(m_ui_container["event_layer_2_tab_group"][Util.AddParam(index_delta) + "event_layer_2_tab"].transform);

        // Badges depend on the selected stage, so they are refreshed after every selection.
        SetTabSign();

        // Stops a countdown left from a previously selected stage before choosing the content tab.
        CancelInvoke("UpdateLockedStatusCountdown");
        if (m_event_info.m_stage_list[m_current_layer_1_index].m_locked)
        {
            m_ui_container["content"]["locked_status"].SetTab();
            UpdateLockedStatusCountdown();
            // Runs once at once, then every second until the stage unlocks or the panel is hidden.
            InvokeRepeating("UpdateLockedStatusCountdown", 1f, 1f);
        }
        else
        {
            m_ui_container["content"]["unlocked_status"].SetTab();
            // Row count equals the selected pool's task count; rows are then filled through
            // SetTaskListItemValue.
            m_task_scroll_list.SetLayerMaxIdx(
                m_event_info.m_stage_list[m_current_layer_1_index].m_task_pool_list[m_current_layer_2_index].m_task_list.Count,
                true);
        }
        yield break;
    }

    private void UpdateEventCountdown()
    {
        // The tick stops itself once its countdown object is hidden.
        if (!m_ui_container["header"]["event_countdown"].active)
        {
            CancelInvoke("UpdateEventCountdown");
            return;
        }

        // Seconds left until tasks end; cast to int for the day/hour/minute/second text.
        long remain_time = m_event_info.m_basic.m_task_end_time - TimerManager.GameTime();
        if (remain_time >= 0)
        {
            m_ui_container["header"]["event_countdown"]["time_desc"].text = Util.SecToDHMS((int)remain_time);
            if (m_event_info.m_ultimate_reward.m_status == REWARD_STATUS.CANNOT_CLAIM &&
                m_event_info.m_ultimate_reward.m_num > 0 && TimerManager.GameTime() > m_event_info.m_basic.m_task_end_time)
            {
                Hashtable param = new Hashtable();
                MsgManager.Broadcast(MsgHelper.Action("SevenDaysEvent", "action_refresh_data"), param);
            }
        }
        else
        {
            // Once the task end time passes, ticking stops and a data refresh is broadcast.
            CancelInvoke("UpdateEventCountdown");

            Hashtable param = new Hashtable();
            MsgManager.Broadcast(MsgHelper.Action("SevenDaysEvent", "action_refresh_data"), param);
            return;
        }
    }

    private void UpdateLockedStatusCountdown()
    {
        // Stops ticking when the locked panel is hidden, data is missing, or the stage index is
        // outside the range this check accepts.
        if (!m_ui_container["content"]["locked_status"].active ||
            m_event_info == null || m_event_info.m_stage_list == null ||
            m_current_layer_1_index <= 0 || m_current_layer_1_index >= m_event_info.m_stage_list.Count)
        {
            CancelInvoke("UpdateLockedStatusCountdown");
            return;
        }

        long current_time = TimerManager.GameTime();
        // Stages start at equal steps after the event begins, e.g. begin 1000, duration 86400 and
        // index 2 give 173800.
        long stage_begin_time = m_event_info.m_basic.m_begin_time + m_current_layer_1_index * m_event_info.m_basic.m_stage_duration;
        // When the locked stage's start time is reached, ticking stops and fresh data is
        // requested.
        if (m_event_info.m_stage_list[m_current_layer_1_index].m_locked && current_time >= stage_begin_time)
        {
            CancelInvoke("UpdateLockedStatusCountdown");

            Hashtable param = new Hashtable();
            MsgManager.Broadcast(MsgHelper.Action("SevenDaysEvent", "action_refresh_data"), param);
            return;
        }
        else
        {
            // Shows the seconds left until the stage start time through the label formatter.
            m_ui_container["content"]["locked_status"]["unlock_countdown"]["text"].text =
                DocmData.GetEscLabel(70006, Util.SecToDHMS((int)(stage_begin_time - current_time)));
        }
    }

    /// <summary>
    /// Makes tab_root hold exactly count children and returns all of them in child order; only
    /// newly made tabs are sized and placed, existing ones keep their layout.
    /// </summary>
    private List<Transform> SetLayerTab(Transform tab_root, GameObject original_tab_obj, int count, float total_width)
    {
        // Each tab gets an equal share of the row width.
        float tab_width = total_width / count;
        // The template stays hidden; clones are activated one by one.
        original_tab_obj.SetActive(false);

        // The last existing tab is the anchor, so new tabs continue the row after it.
        Transform cur_tab_trans = tab_root.childCount > 0 ? tab_root.GetChild(tab_root.childCount - 1) : null;

        List<Transform> trans_list = new List<Transform>();
        if (count < tab_root.childCount)
        {
            // need destroy
            while (tab_root.childCount > count)
            {
                // Removes the child at index count until only count remain; DestroyImmediate is
                // needed because a deferred Destroy would not lower childCount and the loop would
                // not end.
                GameObject.DestroyImmediate(tab_root.GetChild(count).gameObject);
            }
        }
        else if (count > tab_root.childCount)
        {
            // need instantiate
            for (int i = tab_root.childCount; i < count; ++i)
            {
                GameObject event_tab_obj = GameObject.Instantiate(original_tab_obj, tab_root);
                event_tab_obj.SetActive(true);
                Transform event_tab_trans = event_tab_obj.transform;
                // The AddParam(i) prefix is the name other methods use to find tab i.
                event_tab_trans.name = Util.AddParam(i) + original_tab_obj.name;
                m_ui_container[event_tab_trans]["tab_selected_bg"].widget_size =
                    new Vector2(tab_width, m_ui_container[event_tab_trans]["tab_selected_bg"].widget_size.y);
                m_ui_container[event_tab_trans]["tab_unselect_bg"].widget_size =
                    new Vector2(tab_width, m_ui_container[event_tab_trans]["tab_unselect_bg"].widget_size.y);
                // The click area is resized to the same width as the backgrounds.
                event_tab_trans.GetComponent<BoxCollider>().size = new Vector3(tab_width,
                                                                               event_tab_trans.GetComponent<BoxCollider>().size.y,
                                                                               1f);

                // The first tab is centred at half a width, each later one a full width to the
                // right, e.g. width 150 gives centres 75, 225, 375.
                if (i == 0)
                {
                    event_tab_trans.localPosition = new Vector3(tab_width / 2f, 0f, 0f);
                }
                else
                {
                    event_tab_trans.localPosition = new Vector3(cur_tab_trans.localPosition.x + tab_width, 0f, 0f);
                }
                cur_tab_trans = event_tab_trans;
            }
        }

        for (int i = 0; i < tab_root.childCount; ++i)
        {
            trans_list.Add(tab_root.GetChild(i));
        }

        return trans_list;
    }

    private void SetUltimateRewardCount()
    {
        // The chest badge shows the reward count only while the reward cannot be claimed yet and
        // the count is positive.
        if (m_event_info.m_ultimate_reward.m_status == REWARD_STATUS.CANNOT_CLAIM && m_event_info.m_ultimate_reward.m_num > 0)
        {
            m_ui_container["event_info_root"]["chest_count_sign"].active = true;
            m_ui_container["event_info_root"]["chest_count_sign"]["text"].text = m_event_info.m_ultimate_reward.m_num.ToString();
        }
        else
        {
            m_ui_container["event_info_root"]["chest_count_sign"].active = false;
        }
    }

    /// <summary>
    /// Refreshes badges: reward count and lock marks on every stage tab, and a claimable mark on
    /// each pool tab of the selected stage.
    /// </summary>
    private void SetTabSign()
    {
        Transform layer_1_tab_root = m_ui_container["event_layer_1_tab_group"]["event_layer_1_tab_root"].transform;
        for (int i = 0, imax = m_event_info.m_stage_list.Count; i < imax; ++i)
        {
            SevenDaysEventStageInfo event_stage = m_event_info.m_stage_list[i];
            Transform layer_1_tab = m_ui_container["event_layer_1_tab_group"]["event_layer_1_tab_root"][Util.AddParam(i) + "event_layer_1_tab"].transform;
            // The reward count badge appears only on unlocked stages that have rewards.
            if (event_stage.m_reward_num > 0 && !event_stage.m_locked)
            {
                m_ui_container[layer_1_tab]["can_claim_count_sign"].active = true;
                m_ui_container[layer_1_tab]["can_claim_count_sign"]["text"].text = event_stage.m_reward_num.ToString();
            }
            else
            {
                m_ui_container[layer_1_tab]["can_claim_count_sign"].active = false;
            }
            m_ui_container[layer_1_tab]["locked_sign"].active = event_stage.m_locked;
        }

        Transform layer_2_tab_root = m_ui_container["event_layer_2_tab_group"]["event_layer_2_tab_root"].transform;
        for (int i = 0, imax = m_event_info.m_stage_list[m_current_layer_1_index].m_task_pool_list.Count; i < imax; ++i)
        {
            SevenDaysEventTaskPool sub_event_pool = m_event_info.m_stage_list[m_current_layer_1_index].m_task_pool_list[i];
            Transform layer_2_tab = m_ui_container["event_layer_2_tab_group"]["event_layer_2_tab_root"][Util.AddParam(i) + "event_layer_2_tab"].transform;
            // Cleared first, then set on the first claimable task found; locked stages never show
            // it.
            m_ui_container[layer_2_tab]["can_claim_sign"].active = false;
            foreach (var task in sub_event_pool.m_task_list)
            {
                if (task.m_status == REWARD_STATUS.CAN_CLAIM && !m_event_info.m_stage_list[m_current_layer_1_index].m_locked)
                {
                    m_ui_container[layer_2_tab]["can_claim_sign"].active = true;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Hides the label when total is not positive; otherwise shows "current/total", with current in
    /// a different colour tag while unfinished, e.g. 3/10 versus 10/10.
    /// </summary>
    private void SetTaskProgress(UITransform label, long current, long total)
    {
        if (total <= 0)
        {
            label.active = false;
            return;
        }

        label.active = true;
        if (current < total)
        {
            label.text = "[FF0000]" + Util.LongValueToCommaString(current) + "[4B340EFF]/" + Util.LongValueToCommaString(total);
        }
        else
        {
            label.text = "[4B340EFF]" + Util.LongValueToCommaString(current) + "/" + Util.LongValueToCommaString(total);
        }
    }

    /// <summary>
    /// Row filler for the task list; index is the row's position in the selected pool's task list.
    /// </summary>
    private void SetTaskListItemValue(Transform trans, int index)
    {
        SevenDaysEventTaskInfo sub_event_task =
            m_event_info.m_stage_list[m_current_layer_1_index].m_task_pool_list[m_current_layer_2_index].m_task_list[index];

        // Row names carry the stage index, pool index and task id.
        trans.name = Util.AddParam(m_current_layer_1_index) +
                     Util.AddParam(m_current_layer_2_index) +
                     Util.AddParam(sub_event_task.m_tid) + "event_quest_list_item";

        m_ui_container[trans]["quest_title"].text = sub_event_task.m_title;

        SetRewardList(m_ui_container[trans]["reward_list_root"].transform, sub_event_task.m_reward_list);

        SetTaskProgress(m_ui_container[trans]["quest_progress"]["content"], sub_event_task.m_score, sub_event_task.m_target);

        // Each reward status selects a matching claim-status tab.
        switch (sub_event_task.m_status)
        {
            case REWARD_STATUS.CANNOT_CLAIM:
                m_ui_container[trans]["quest_claim_status"]["cannot_claim_root"].SetTab();
                break;

            case REWARD_STATUS.CAN_CLAIM:
                m_ui_container[trans]["quest_claim_status"]["can_claim_root"].SetTab();
                break;

            case REWARD_STATUS.CLAIMED:
                m_ui_container[trans]["quest_claim_status"]["claimed_root"].SetTab();
                break;
        }
    }

    /// <summary>
    /// Rebuilds the reward icons under root from scratch, using a template found next to root under
    /// its parent.
    /// </summary>
    private void SetRewardList(Transform root, List<Reward> reward_list)
    {
        if (root == null)
        {
            Debug.LogError("[SetRewardList] Reward list root is NULL!!!");
            return;
        }

        GameObject reward_obj = m_ui_container[root.parent.transform]["reward_item"].gameObject;
        reward_obj.SetActive(false);

        // DestroyImmediate makes childCount drop at once, so this loop empties root.
        while (root.childCount > 0)
        {
            GameObject.DestroyImmediate(root.GetChild(0).gameObject);
        }

        Transform last_trans = null;
        for (int i = 0, imax = reward_list.Count; i < imax; ++i)
        {
            Reward reward = reward_list[i];

            Transform event_reward_trans = GameObject.Instantiate(reward_obj, root).transform;
            event_reward_trans.gameObject.SetActive(true);
            event_reward_trans.localPosition = Vector3.zero;

            m_ui_container[event_reward_trans]["icon"].icon = reward.m_icon_name;

            // Item rewards pass true as the fourth flag to SetReward; all others pass false.
            if (reward.m_type == (int)REWARD_TYPE.ITEM)
            {
                RewardUtil.SetReward(m_ui_container[event_reward_trans]["icon"].transform,
                                     reward,
                                     true, true,
                                     true);
            }
            else
            {
                RewardUtil.SetReward(m_ui_container[event_reward_trans]["icon"].transform,
                                     reward,
                                     true, false,
                                     true);
            }

            m_ui_container[event_reward_trans]["count"].text = "*" + reward.m_num;

            // Each reward after the first is laid out next to the previous one with a gap of 8.
            if (last_trans != null)
            {
                UiUtil.SetWidgetLeftRight(last_trans, event_reward_trans, 8, true);
            }
            last_trans = event_reward_trans;
        }
    }

    private void view_quest_reward_btn(Hashtable hash_param)
    {
        SetBtnGrayRequest(hash_param);
    }

    /// <summary>
    /// Greys out the content and footer, hides the pressed button and puts a loading object where
    /// it was, stored under m_cur_btn_type.
    /// </summary>
    private void SetBtnGrayRequest(Hashtable map)
    {
        Transform button = (Transform)(map["button"]);
        Transform detail_page = m_ui_container["content"].transform;
        Transform list_root = m_ui_container["footer"].transform;
        // With includeInactive false, only active children are greyed.
        RestoreGrayColor[] sprites = detail_page.GetComponentsInChildren<RestoreGrayColor>(false);
        for (int i = 0; i < sprites.Length; i++)
        {
            sprites[i].SetGray();
        }

        sprites = list_root.GetComponentsInChildren<RestoreGrayColor>(false);

        for (int i = 0; i < sprites.Length; i++)
        {
            sprites[i].SetGray();
        }

        // Bounds are measured before the button is hidden so the loading object matches its size.
        Bounds bBox = NGUIMath.CalculateRelativeWidgetBounds(button);
        m_ui_container[button].active = false;
        GameObject obj = UiUtil.LoadWeadLoad(m_ui_container[button].parent, button.localPosition, bBox);

        NetParamCtlModel.CleanLoadAnim(m_load_list, m_cur_btn_type);
        m_load_list.Add(m_cur_btn_type, obj);
    }

    private void view_reset_btn(Hashtable map)
    {
        SeqType seq_type = (SeqType)map["type"];
        // Greyed sprites are restored only when the reset type matches the current button type,
        // but the loading object for the given type is cleaned either way.
        if (m_cur_btn_type == seq_type.m_type)
        {
            Transform detail_page = m_ui_container["content"].transform;
            Transform list_root = m_ui_container["footer"].transform;

            RestoreGrayColor[] sprites = detail_page.GetComponentsInChildren<RestoreGrayColor>(false);
            for (int i = 0; i < sprites.Length; i++)
            {
                sprites[i].Reset();
            }

            sprites = list_root.GetComponentsInChildren<RestoreGrayColor>(false);

            for (int i = 0; i < sprites.Length; i++)
            {
                sprites[i].Reset();
            }
        }
        NetParamCtlModel.CleanLoadAnim(m_load_list, seq_type.m_type);
    }

    private void view_request_success_callback(Hashtable hash_param)
    {
    }

    private void view_request_failed_callback(Hashtable hash_param)
    {
        // A failed request shows the pressed button again.
        if (m_ui_container[(Transform)(hash_param["button"])] != null)
        {
            m_ui_container[(Transform)(hash_param["button"])].active = true;
        }
    }
}
