/*
 * Shows one gem mine entry in a popup and lets the player choose how many gems to commit as
 * workers before starting a dig. view_open passes the detail from its hashtable to SetInfo, which
 * fills the shared labels and then branches on the status into one of three layouts. SetInfo also
 * stores the detail and its start and end times, which the slider and input handlers and the
 * repeating countdown later read. The start button handler sends the request, waits for it to
 * finish, then broadcasts a refresh for the mine list and a close for this window.
 */
using System.Collections;
using UnityEngine;

public class SetGemMineView : WindowBaseView
{
    #region 共用字段

    /// <summary>
    /// Widget names that view_init registers with the container so they can be looked up by name
    /// and used as tabs.
    /// </summary>
    private static string[] needAddWidgetObj = new string[]
    {
        "gem_mine_start_item_status",
        "gem_mine_recall_item_status",
    };

    private UIPlayTween m_play_tween;
    /// <summary>
    /// Switches between the start layout and the recall layout; view_init adds both tabs before any
    /// SetTab call.
    /// </summary>
    private TabGroup m_item_statu = new TabGroup();

    /// <summary>
    /// Copied from the detail in SetInfo so the repeating countdown can compute progress without
    /// the detail.
    /// </summary>
    private long m_end_time;
    private long m_start_time;

    /// <summary>
    /// Holds the detail last passed to SetInfo; the slider, input and countdown handlers read
    /// worker limits, rates and id from it.
    /// </summary>
    private GemMineDetail m_cur_detail = new GemMineDetail();

    #endregion

    #region 特有方法――初始化和视图打开关闭时的系统调用

    public SetGemMineView() : base()
    {
    }

    public override void view_init(Hashtable map)
    {
        base.view_init(map);

        m_play_tween = m_trans.GetComponent<UIPlayTween>();

        // Must run before the two tab lookups below, which index the container by these names.
        m_ui_container.Prepare(needAddWidgetObj);

        m_item_statu.AddTab(m_ui_container["gem_mine_start_item_status"].transform);
        m_item_statu.AddTab(m_ui_container["gem_mine_recall_item_status"].transform);
    }

    public override IEnumerator view_open(Hashtable map)
    {
        Util.SetActive(m_trans, true);
        if (m_play_tween)
        {
            m_play_tween.Play(true);
        }

        IconCtrl.LoadIcon(m_ui_container["pop_window_down_root"]["page_bg"]["paper_bg"].transform, DataUtil.GetIconName(ICON_TYPE.ICON_SMALL_TEXTURE, 32), false);
        // The caller must put a detail under this key, since SetInfo reads its fields directly.
        GemMineDetail cur_detail = (GemMineDetail)map["gem_mine_detail"];

        SetInfo(cur_detail);

        yield break;
    }

    public override IEnumerator view_close(Hashtable hash_param)
    {
        if (m_play_tween != null)
        {
            m_play_tween.Play(false);
        }
        else
        {
            // Without a tween there is no closing animation, so the root is hidden at once.
            m_ui_container[m_trans].active = false;
        }
        yield break;
    }
    #endregion

    #region 特有方法
    /// <summary>
    /// Shared labels are filled first, then the status picks the layout: 0 shows the worker slider,
    /// 1 starts the countdown, 2 shows a full progress bar; any other value leaves only the shared
    /// labels.
    /// </summary>
    private void SetInfo(GemMineDetail cur_detail)
    {

        SetItemInfo(cur_detail);
        m_cur_detail = cur_detail;
        m_start_time = cur_detail.m_start_time;
        m_end_time = cur_detail.m_end_time;
        switch (cur_detail.m_status)
        {
            case 0:
                SetFreeInfo(cur_detail);
                break;
            case 1:
                SetDiggingInfo(cur_detail);
                break;
            case 2:
                SetFinishInfo(cur_detail);
                break;
            default:
                break;
        }
    }
    private void SetItemInfo(GemMineDetail cur_detail)
    {
        // The rate is shown divided by 100 with two decimals, so a rate of 1500 displays as 15.00.
        m_ui_container["gem_mine_item_basic_root"]["reward_rate"].text = DocmData.GetEscLabel(67001, GemMineModel.SetDecimal((float)(cur_detail.m_rate / 100f), 2));
        m_ui_container["gem_mine_item_basic_root"]["item_name"].text = cur_detail.m_name;

        long day = cur_detail.m_day;
        // Exactly one day uses one label id; every other count, including zero, uses the other.
        if (day == 1)
        {
            m_ui_container["gem_mine_item_basic_root"]["total_time"].text = DocmData.GetEscLabel(67036, Util.LongValueToCommaString(day));
        }
        else
        {
            m_ui_container["gem_mine_item_basic_root"]["total_time"].text = DocmData.GetEscLabel(67031, Util.LongValueToCommaString(day));
        }


        m_ui_container["gem_mine_item_basic_root"]["item_icon_sp"].icon = cur_detail.m_icon_name;
    }
    private void SetFreeInfo(GemMineDetail cur_detail)
    {
        int default_worker_num = 0;
        int expect_dig = 0;

        m_item_statu.SetTab("gem_mine_start_item_status");

        // Presets the worker count from the player's gems: all gems up to the max, clamped to at
        // least the min. With min 100, max 500 and 300 gems, the middle branch gives slider
        // (300-100)/(500-100) = 0.5 and 300 workers.
        if (UserData.GetGems() >= cur_detail.m_max_workers)
        {
            m_ui_container["item_train_slider"].sliderValue = 1;
            m_ui_container["item_train_slider_input"]["num_lb"].text = Util.LongValueToCommaString(cur_detail.m_max_workers); ;

            m_ui_container["item_train_slider_input"].input.value = Util.LongValueToCommaString(cur_detail.m_max_workers); ;

            default_worker_num = cur_detail.m_max_workers;
        }
        else if (UserData.GetGems() >= cur_detail.m_min_workers)
        {
            float cur_value = (float)(UserData.GetGems() - cur_detail.m_min_workers) / (float)(cur_detail.m_max_workers - cur_detail.m_min_workers);
            m_ui_container["item_train_slider"].sliderValue = cur_value;
            m_ui_container["item_train_slider_input"]["num_lb"].text = Util.LongValueToCommaString(UserData.GetGems()); ;

            m_ui_container["item_train_slider_input"].input.value = Util.LongValueToCommaString(UserData.GetGems());

            default_worker_num = UserData.GetGems();
        }
        else
        {
            m_ui_container["item_train_slider"].sliderValue = 0;
            m_ui_container["item_train_slider_input"]["num_lb"].text = Util.LongValueToCommaString(cur_detail.m_min_workers);

            m_ui_container["item_train_slider_input"].input.value = Util.LongValueToCommaString(cur_detail.m_min_workers);

            default_worker_num = cur_detail.m_min_workers;
        }

        // Expected gems are the workers plus their reward share, with the rate in units of
        // 1/10000; 500 workers at rate 1500 give round(75) + 500 = 575.
        expect_dig = Mathf.RoundToInt(default_worker_num * (float)cur_detail.m_rate / 10000) + default_worker_num;

        m_ui_container["gem_mine_item_basic_root"]["worker_num"].text = DocmData.GetEscLabel(67002, Util.LongValueToCommaString(default_worker_num));
        m_ui_container["gem_mine_item_basic_root"]["expect_gem_num"].text = DocmData.GetEscLabel(67003, Util.LongValueToCommaString(expect_dig));

        m_ui_container["gem_mine_item_basic_root"]["speedup_reward_rate"].text = DocmData.GetEscLabel(67042, GemMineModel.SetDecimal((float)cur_detail.m_speedup_rate / 100, 2));

        // The bonus is floored, not rounded: speedup rate 250 with 500 workers gives 12.5, shown
        // as 12.
        long speedup_exp = Mathf.FloorToInt(cur_detail.m_speedup_rate * (float)default_worker_num / 10000);
        m_ui_container["gem_mine_item_basic_root"]["expect_speedup_num"].text = DocmData.GetEscLabel(67038, Util.LongValueToCommaString(speedup_exp));

        // The player can start only when their gems cover the minimum, whatever preset was chosen
        // above.
        if (UserData.GetGems() >= cur_detail.m_min_workers)
        {
            m_ui_container["can_dig_status"].SetTab();
        }
        else
        {
            m_ui_container["cant_dig_status"].SetTab();
        }
    }

    private void SetDiggingInfo(GemMineDetail cur_detail)
    {
        m_item_statu.SetTab("gem_mine_recall_item_status");

        m_ui_container["items_recall_train_status"].SetTab();

        // Ticks at once and then every 0.9 seconds; SetInTraining cancels itself when its widget
        // is hidden or the time runs out.
        InvokeRepeating("SetInTraining", 0, 0.9f);

        m_ui_container["gem_requirement_info_item"]["time_desc"].active = true;

        // Same formula as the free layout, but applied to the workers already digging instead of a
        // preset count.
        int actual_Dig = Mathf.RoundToInt(cur_detail.m_rate * (float)cur_detail.m_digging_wokers / 10000 + cur_detail.m_digging_wokers);
        int speedup_exp = Mathf.FloorToInt(cur_detail.m_speedup_rate * (float)cur_detail.m_digging_wokers / 10000);

        m_ui_container["gem_mine_item_basic_root"]["worker_num"].text = DocmData.GetEscLabel(67002, Util.LongValueToCommaString(cur_detail.m_digging_wokers));
        m_ui_container["gem_mine_item_basic_root"]["expect_gem_num"].text = DocmData.GetEscLabel(67027, Util.LongValueToCommaString(actual_Dig));

        m_ui_container["gem_mine_item_basic_root"]["speedup_reward_rate"].text = DocmData.GetEscLabel(67042, GemMineModel.SetDecimal((float)cur_detail.m_speedup_rate / 100, 2));
        m_ui_container["gem_mine_item_basic_root"]["expect_speedup_num"].text = DocmData.GetEscLabel(67038, Util.LongValueToCommaString(speedup_exp));

    }

    private void SetFinishInfo(GemMineDetail cur_detail)
    {
        m_item_statu.SetTab("gem_mine_recall_item_status");

        m_ui_container["items_finish_train_status"].SetTab();
        // Hiding the time text also makes any running countdown cancel itself on its next tick.
        m_ui_container["gem_requirement_info_item"]["time_desc"].active = false;

        int actual_Dig = Mathf.RoundToInt(cur_detail.m_rate * (float)cur_detail.m_digging_wokers / 10000 + cur_detail.m_digging_wokers);

        m_ui_container["gem_mine_item_basic_root"]["worker_num"].text = DocmData.GetEscLabel(67002, Util.LongValueToCommaString(cur_detail.m_digging_wokers));
        m_ui_container["gem_mine_item_basic_root"]["expect_gem_num"].text = DocmData.GetEscLabel(67027, Util.LongValueToCommaString(actual_Dig));

        m_ui_container["gem_mine_item_basic_root"]["speedup_reward_rate"].text = DocmData.GetEscLabel(67042, GemMineModel.SetDecimal((float)cur_detail.m_speedup_rate / 100, 2));
        long real_speedup_exp = Mathf.FloorToInt(cur_detail.m_speedup_rate * (float)cur_detail.m_digging_wokers / 10000);

        m_ui_container["gem_mine_item_basic_root"]["expect_speedup_num"].text = DocmData.GetEscLabel(67038, Util.LongValueToCommaString(real_speedup_exp));

        m_ui_container["gem_requirement_info_item"]["item_progress_bar"].sliderValue = 1;
    }

    /// <summary>
    /// The worker count is read back from the input field with commas removed, not from the slider.
    /// </summary>
    public IEnumerator view_start_to_dig_btn(Hashtable hash_param)
    {
        GemMineDetail cur_detail = (GemMineDetail)hash_param["cur_detail"];

        string worker_str = m_ui_container["item_train_slider_input"].input.value;
        int level = BuildingModel.GetMaxLevel(64);

        worker_str = Util.CommaStringToLongValue(worker_str).ToString();
        int worker_num = int.Parse(worker_str);
        int total_time = cur_detail.m_total_time;

        MdNetParam net_param = GemMineModel.RequestGemMineStartDig(worker_num, total_time, cur_detail.m_id, level);
        // Waits for the request to complete so the sound and the refresh broadcast only follow a
        // finished request.
        yield return StartCoroutine(NetProtocol.SyncRequest(net_param));

        MusicManager.Play(Enum_Music.dig_gem.ToString(), false, 1f, false);

        MsgManager.Broadcast(MsgHelper.Action("GemMine", "action_refresh"), hash_param);
        Hashtable hash = new Hashtable();
        // Closing goes out as a broadcast, so this view does not close itself directly.
        MsgManager.Broadcast(MsgHelper.Action("SetGemMine", "action_close"), hash);
    }

    private void SetInTraining()
    {

        // Stops the repeating call once the progress widget is no longer active, such as after a
        // layout switch or close.
        if (!m_ui_container["gem_requirement_info_item"].active)
        {
            CancelInvoke("SetInTraining");
            return;
        }

        // Remaining seconds against game time; the progress bar fills as this shrinks.
        long time_delta = m_end_time - TimerManager.GameTime();

        if (time_delta >= 0)
        {
            if (time_delta == 0)
            {
                m_ui_container["gem_requirement_info_item"]["item_progress_bar"].sliderValue = 1;
            }
            else
            {
                // The fraction left is inverted so the bar grows: start 0, end 1000 and now 250
                // leave 750, so 0.75 left and the bar shows 0.25.
                m_ui_container["gem_requirement_info_item"]["item_progress_bar"].sliderValue = ConvertSliderValue((float)time_delta / (float)(m_end_time - m_start_time));
            }

            m_ui_container["gem_requirement_info_item"]["time_desc"].text = Util.SecToDHMS(time_delta);
        }
        else
        {
            // After expiry the countdown stops and an open request with this mine's id is
            // broadcast, so the view can be shown again with newer data.
            CancelInvoke("SetInTraining");

            Hashtable hash_param1 = new Hashtable();

            hash_param1.Add("id", m_cur_detail.m_id);
            MsgManager.Broadcast(MsgHelper.Action("SetGemMine", "action_open"), hash_param1);
        }
    }
    private float ConvertSliderValue(float left)
    {
        return 1 - left;
    }
    /// <summary>
    /// Maps the slider linearly from min to max workers: with min 100, max 500 and slider 0.5 this
    /// gives round(400*0.5+100) = 300, then refreshes the input, the estimates and the can-dig
    /// state.
    /// </summary>
    public void OnTrainSliderChange()
    {
        int total = m_cur_detail.m_max_workers - m_cur_detail.m_min_workers;
        int target_train = Mathf.RoundToInt(total * m_ui_container["item_train_slider"].sliderValue + m_cur_detail.m_min_workers);

        m_ui_container["item_train_slider_input"].input.value = Util.LongValueToCommaString(target_train);

        m_ui_container["gem_mine_item_basic_root"]["worker_num"].text = DocmData.GetEscLabel(67002, Util.LongValueToCommaString(target_train));

        int excepted_gem_num = Mathf.RoundToInt(target_train * (float)m_cur_detail.m_rate / 10000 + target_train);

        m_ui_container["gem_mine_item_basic_root"]["expect_gem_num"].text = DocmData.GetEscLabel(67003, Util.LongValueToCommaString(excepted_gem_num));

        long speedup_exp = Mathf.FloorToInt(m_cur_detail.m_speedup_rate * target_train / 10000f);

        m_ui_container["gem_mine_item_basic_root"]["expect_speedup_num"].text = DocmData.GetEscLabel(67038, Util.LongValueToCommaString(speedup_exp));

        // Unlike SetFreeInfo, the chosen count rather than the minimum decides whether the player
        // can start.
        if (UserData.GetGems() >= target_train)
        {
            m_ui_container["can_dig_status"].SetTab();
        }
        else
        {
            m_ui_container["cant_dig_status"].SetTab();
        }
    }

    /// <summary>
    /// Turns typed text into a worker count, clamps it to the mine's limits, then syncs the slider,
    /// the input and the estimates.
    /// </summary>
    public void TrainInputOver()
    {
        string worker_str = m_ui_container["item_train_slider_input"].text;

        worker_str = Util.CommaStringToLongValue(worker_str).ToString();

        int worker_num = 0;

        // An empty result is treated as zero, which the clamp below then raises to the minimum.
        if (string.IsNullOrEmpty(worker_str))
        {
            worker_str = "0";
        }

        if (!(int.TryParse(worker_str, out worker_num)))
        {
            // An unparsable entry falls back to the slider position scaled by max alone, not by
            // the min-to-max range.
            worker_num = Mathf.RoundToInt(m_cur_detail.m_max_workers * m_ui_container["item_train_slider"].sliderValue);
        }

        // Keeps the count within the mine's limits; typing 1,200 with max 500 gives 500 and a
        // slider of 1.
        if (worker_num < m_cur_detail.m_min_workers)
        {
            worker_num = m_cur_detail.m_min_workers;
        }
        else if (worker_num > m_cur_detail.m_max_workers)
        {
            worker_num = m_cur_detail.m_max_workers;
        }

        float cur_value = 0;

        // When min equals max the range is zero, so the slider stays at 0 instead of dividing by
        // zero.
        if (m_cur_detail.m_max_workers - m_cur_detail.m_min_workers > 0)
        {
            cur_value = (float)(worker_num - m_cur_detail.m_min_workers) / (float)(m_cur_detail.m_max_workers - m_cur_detail.m_min_workers);
        }


        m_ui_container["item_train_slider"].sliderValue = cur_value;

        // Writes the clamped, comma-formatted count back into the input that just finished
        // editing.
        UIInput.current.value = Util.LongValueToCommaString(worker_num);

        m_ui_container["gem_mine_item_basic_root"]["worker_num"].text = DocmData.GetEscLabel(67002, Util.LongValueToCommaString(worker_num));

        int excepted_gem_num = Mathf.RoundToInt(worker_num * (float)m_cur_detail.m_rate / 10000 + worker_num);

        m_ui_container["gem_mine_item_basic_root"]["expect_gem_num"].text = DocmData.GetEscLabel(67003, Util.LongValueToCommaString(excepted_gem_num));

        // Uses the same floored bonus formula as the slider handler, so both paths show matching
        // estimates.
        long speedup_exp = Mathf.FloorToInt(m_cur_detail.m_speedup_rate * worker_num / 10000f);

        m_ui_container["gem_mine_item_basic_root"]["expect_speedup_num"].text = DocmData.GetEscLabel(67038, Util.LongValueToCommaString(speedup_exp));

    }

    #endregion
}
