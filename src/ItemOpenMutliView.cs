/*
 * Runs a window where the player picks how many of one item to use, from 1 up to a maximum, and
 * previews the effect before using them. view_open stores the mode and resource type, then
 * broadcasts a refresh. view_refresh receives the item, the maximum count and the speedup or VIP
 * quest timing, resets the count to 1, and SetPage switches to one of four tab pages by
 * m_cur_type. The plus and minus buttons, the number input and the slider all write
 * m_cur_select_num and then redraw the buttons, slider, input and the mode-specific preview. On
 * speedup pages the time bars are redrawn every half second until view_close cancels the timer.
 * The use button sends the chosen count out by broadcast, and view_use_item_callback swaps that
 * button for a loading animation that the next refresh removes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ItemOpenMutliView : WindowBaseView
{
    /// <summary>
    /// Full pixel width of the free-speedup background bar; SetSpeedupPage scales it by the free
    /// share of the total cost time.
    /// </summary>
    private const float m_free_speedup_bar_max_width = 520f;

    /// <summary>
    /// The loading animation and the button it replaces. Both are set by view_use_item_callback and
    /// undone by CleanLoadAnim.
    /// </summary>
    private GameObject m_load_anim = null;
    private Transform m_hidden_btn = null;
    private TabGroup m_item_open_mutli_tab = new TabGroup();
    private int m_cur_type = 0;
    private int m_cur_select_num = 0;
    /// <summary>
    /// Key of the active page in m_ui_container. Every per-page lookup goes through it, so a
    /// Set*Page method must set it before UpdateInputValue runs.
    /// </summary>
    private string m_cur_page = "";
    private int m_max_item_num = 0;
    private SpeedUpBase m_speedup_base;
    private Item m_item = null;
    /// <summary>
    /// Speedup timing in game-time units. view_refresh copies these from the speedup base or the
    /// VIP quest, and SetTimeProgressBar reads them. In the other modes they keep their previous
    /// values.
    /// </summary>
    private long cost_time = 0;
    private long end_time = 0;
    private long begin_time = 0;
    private long free_time = 0;
    private int m_resource_type = 0;
    private TimeQuestDetail m_vip_quest;

    public ItemOpenMutliView()
    {

    }

    /// <summary>
    /// Extra widget names that view_init passes to Prepare.
    /// </summary>
    static string[] needAddWidgetObj = 
	{ 
		"error_page", 
	};

    public override void view_init(Hashtable hash_param)
    {
        base.view_init(hash_param);

        m_ui_container.Prepare(needAddWidgetObj);

        // Registers the four mode pages so each Set*Page method can switch to its own page by
        // transform.
        m_item_open_mutli_tab.AddTab(m_ui_container["select_resource_item_page"].transform);
        m_item_open_mutli_tab.AddTab(m_ui_container["select_speedup_item_page"].transform);
        m_item_open_mutli_tab.AddTab(m_ui_container["select_vip_add_point_item_page"].transform);
        m_item_open_mutli_tab.AddTab(m_ui_container["select_dragon_add_exp_item_page"].transform);
    }

    public override IEnumerator view_open(Hashtable hash_param)
    {
        m_ui_container[m_trans].active = true;
        // cur_type must be present as a boxed int, or the unboxing cast throws. resource_type is
        // optional; without it the previous value stays.
        m_cur_type = (int)hash_param["cur_type"];
        if(hash_param.ContainsKey("resource_type"))
        {
            m_resource_type = (int)hash_param["resource_type"];
        }
        
        // Nothing is filled in here. The same parameters are broadcast as the refresh action, and
        // the page content is built in view_refresh.
        MsgManager.Broadcast(MsgHelper.Action("ItemOpenMutli", "action_refresh"), hash_param);

        yield break;
    }

    public IEnumerator view_refresh(Hashtable hash_param)
    {
        // Removes any loading animation left by an earlier use and shows its button again before
        // the new data is drawn.
        CleanLoadAnim();
        m_item = (Item)hash_param["item"];
        m_max_item_num = (int)hash_param["max_item_num"];
        m_speedup_base = (SpeedUpBase)hash_param["speedup_base"];
        m_vip_quest = (TimeQuestDetail)hash_param["vip_quest"];

        // The start time is derived as end minus cost. For example, end 1000 and cost 600 give
        // begin 400, so the bars measure progress over the 400 to 1000 span.
        if((int)InstanceType.NORMAL_SPEEDUP == m_cur_type) 
        {
            end_time = m_speedup_base.m_end_time;
            begin_time = m_speedup_base.m_end_time - m_speedup_base.m_cost_time;
            cost_time = m_speedup_base.m_cost_time;    
            free_time = m_speedup_base.m_free_time;
        } 
        else if((int)InstanceType.VIP_SPEED_UP == m_cur_type)  
        {    
            end_time = m_vip_quest.m_end_time;
            begin_time = m_vip_quest.m_end_time - m_vip_quest.m_cost;
            cost_time = m_vip_quest.m_cost; 
            free_time = 0;//非新手VIP无加速不存在免费加速
        }

        // Each refresh starts the selection again at one item.
        m_cur_select_num = 1;
        SetPage();

        yield return false;
    }

    IEnumerator view_use_btn(Hashtable param)
    {
        // Hashtable.Add throws if select_num is already in param, so each click must pass a fresh
        // table.
        param.Add("select_num", m_cur_select_num);
        MsgManager.Broadcast(MsgHelper.Action("ItemOpenMutli", "action_use_item_callback"), param);

        yield break;
    }

    public override IEnumerator view_close(Hashtable hash_param)
    {
        // Stops the half-second bar update started by SetSpeedupPage, so it does not keep running
        // while the window is hidden.
        CancelInvoke("UpdateTimeProgressBar");
        Util.SetActive(m_trans, false);
        yield break;
    }

    public IEnumerator view_use_item_callback(Hashtable param)
    {
        // The pressed button is hidden, and a loading animation is placed at its local position
        // under the same parent, sized to its widget bounds. m_hidden_btn remembers the button so
        // CleanLoadAnim can show it again.
        Transform btn = (Transform)param["button"];
        Bounds btn_anim_bounds = NGUIMath.CalculateRelativeWidgetBounds(btn);
        m_ui_container[btn].active = false;
        m_hidden_btn = btn;

        m_load_anim = UiUtil.LoadWeadLoad(
            m_ui_container[btn].parent,
            btn.localPosition,
            btn_anim_bounds);

        yield break;
    }

    void SetPage()
    {
        // Resource and resource-build share one page, and both speedup kinds share another. Any
        // unknown mode also falls back to the resource page.
        switch (m_cur_type)
        {

            case (int)InstanceType.NORMAL_SPEEDUP://1:
            case (int)InstanceType.VIP_SPEED_UP://3:
                SetSpeedupPage();
                break;
            case (int)InstanceType.RESOURCE://0:
            case (int)InstanceType.RESOURCE_BUILD://2:
                SetResourcePage();
                break;
            case (int)InstanceType.VIP_ADD_POINT://4:
                SetAddVipPointPage();
                break;
            case (int)InstanceType.ADD_DRAGON_EXP://5:
                SetAddDragonExpPage();
                break;
            default:
                SetResourcePage();
                break;
        }
    }

    void SetResourcePage()
    {
        m_item_open_mutli_tab.SetTab(m_ui_container["select_resource_item_page"].transform);
        m_cur_page = "select_resource_item_page";
        m_ui_container[m_cur_page]["window_title_lb"].text = m_item.m_name;
        m_ui_container[m_cur_page]["item_icon"].icon = DataUtil.GetIconName(ICON_TYPE.RESOURCE_MIN_ICON, m_resource_type);

        SetCommonValue();
        UpdateInputValue();
    }

    void SetSpeedupPage()
    {
        m_item_open_mutli_tab.SetTab(m_ui_container["select_speedup_item_page"].transform);
        m_cur_page = "select_speedup_item_page";
        m_ui_container[m_cur_page]["window_title_lb"].text = m_item.m_name;
        // The free share of the total time sets the free bar's width. For example, free 300 of
        // cost 1200 gives 0.25, which is 130 of the 520 pixels.
        float free_time_per = (float)free_time / (float)cost_time;
        m_ui_container["free_time_bg"].widget_size = new Vector2(m_free_speedup_bar_max_width * free_time_per, m_ui_container["free_time_bg"].widget_size.y);
        
        SetCommonValue();
        UpdateInputValue();
        // Cancelling first keeps repeated refreshes from stacking timers. The bar is drawn at
        // once, then every 0.5 seconds.
        CancelInvoke("UpdateTimeProgressBar");
        InvokeRepeating("UpdateTimeProgressBar", 0f, 0.5f); 
    }
    
    void SetAddVipPointPage()
    {
        m_item_open_mutli_tab.SetTab(m_ui_container["select_vip_add_point_item_page"].transform);
        m_cur_page = "select_vip_add_point_item_page";
        m_ui_container[m_cur_page]["window_title_lb"].text = m_item.m_name;

        SetCommonValue();
        UpdateInputValue();
    }

    void SetAddDragonExpPage()
    {
        m_item_open_mutli_tab.SetTab(m_ui_container["select_dragon_add_exp_item_page"].transform);
        m_cur_page = "select_dragon_add_exp_item_page";
        m_ui_container[m_cur_page]["window_title_lb"].text = m_item.m_name;

        SetCommonValue();
        UpdateInputValue();
    }

    void view_can_plus_btn(Hashtable hash_param)
    {
        // This method does not check the range. SetPlusBtnStatus switches to cant_plus_btn once
        // the count reaches the maximum.
        m_cur_select_num += 1;
        UpdateInputValue();
    }

    void view_can_minus_btn(Hashtable hash_param)
    {
        m_cur_select_num -= 1;
        UpdateInputValue();
    }

    /// <summary>
    /// Shared redraw after any change to the count: buttons, slider, input text, then the mode's
    /// own preview. OnItemSliderChange repeats this without rewriting the slider.
    /// </summary>
    void UpdateInputValue()
    {
        SetPlusBtnStatus();
        SetSliderStatus();
        SetInputStatus();

        if ((int)InstanceType.RESOURCE == m_cur_type || (int)InstanceType.RESOURCE_BUILD == m_cur_type)
        {
            SetResourNumInfo();
        }
        else if ((int)InstanceType.NORMAL_SPEEDUP == m_cur_type || (int)InstanceType.VIP_SPEED_UP == m_cur_type)
        {
            SetTimeProgressBar();
        }
        else if ((int)InstanceType.VIP_ADD_POINT == m_cur_type)
        {
            SetAddVipPointInfo();
        }
        else if((int)InstanceType.ADD_DRAGON_EXP == m_cur_type)
        {
            SetAddDragonExpInfo();
        }

    }

    void SetPlusBtnStatus()
    {
        // Both groups are reset to the enabled button first, then switched to the disabled one at
        // a bound. With a maximum of 1, both end up disabled.
        m_ui_container[m_cur_page]["minus_btn_tab_group"]["can_minus_btn"].SetTab();
        m_ui_container[m_cur_page]["plus_btn_tab_group"]["can_plus_btn"].SetTab();

        if (m_cur_select_num <= 1)
        {
            m_ui_container[m_cur_page]["minus_btn_tab_group"]["cant_minus_btn"].SetTab();
        }
        if (m_cur_select_num >= m_max_item_num)
        {
            m_ui_container[m_cur_page]["plus_btn_tab_group"]["cant_plus_btn"].SetTab();
        }
    }

    void SetSliderStatus()
    {
        float slider_value = 0;
        // Maps a count from 1 to max onto 0 to 1. For example, max 5 and count 3 give 2/4 = 0.5.
        // With max 1 or less, the slider stays at 0.
        if (m_max_item_num - 1 > 0)
        {
            slider_value = (float)(m_cur_select_num - 1) / (float)(m_max_item_num - 1);
        }
        m_ui_container[m_cur_page]["item_slider"].sliderValue = slider_value;
    }

    void SetInputStatus()
    {
        // Shown with thousands separators; ItemInputOverCallBack strips them again when it parses
        // the text.
        m_ui_container[m_cur_page]["num_input"].input.value = Util.LongValueToCommaString(m_cur_select_num);
    }

    void SetResourNumInfo()
    {
        SetResourceAddNum();
    }

    void SetTimeProgressBar()
    {
        // cur_time is the time elapsed since begin, and cur_add_time is what the selected items
        // add. For example, with cost 1000, free 200, elapsed 300 and add 400: normal 0.3, add
        // min(700, 800) = 700 → 0.7, free 0 because 700 < 800, remaining 300. With add 600 the
        // total is 900: add is capped at 0.8, free becomes 0.9, remaining 100.
        long cur_time = TimerManager.GameTime() - begin_time;
        long cur_add_time = GetAddTime();

        float already_progress_value = ((float)cur_time) / (float)cost_time;
        long add_time = Util.Min(cur_time + cur_add_time, cost_time - free_time); 
        float add_progress_value = ((float)add_time) / (float)cost_time;
        float free_progress_value = ((float)cur_add_time + cur_time) / (float)cost_time;
        if (cur_add_time + cur_time < cost_time - free_time)
        {
            free_progress_value = 0f;
        }

        long restore_time = cost_time - cur_time - cur_add_time;

        m_ui_container["normal_progress_bar"].sliderValue = already_progress_value;
        m_ui_container["add_progress_bar"].sliderValue = add_progress_value;
        m_ui_container["free_progress_bar"].sliderValue = free_progress_value;

        m_ui_container[m_cur_page]["exceed_lb"].active = false;
        // The exceed label appears only when elapsed plus added time passes the whole cost, not
        // just the free threshold.
        if (cur_add_time + cur_time > cost_time - free_time && cur_add_time + cur_time > cost_time)
        {
            m_ui_container[m_cur_page]["exceed_lb"].active = true;
        }

        // While the timer runs, this check repeats every half second. Once the real end time is
        // reached, the window asks to be closed.
        if (end_time - TimerManager.GameTime() <= 0)
        {
            Hashtable param = new Hashtable();
            MsgManager.Broadcast(MsgHelper.Action("ItemOpenMutli", "action_close"), param);
        }
        // An overshoot makes the remaining time negative and is shown with a leading minus. For
        // example, -150 shows as "-" followed by 150 seconds in DHMS form.
        if (restore_time >= 0)
        {
            m_ui_container[m_cur_page]["time_lb"].text = Util.SecToDHMS(restore_time);
        }
        else
        {
            m_ui_container[m_cur_page]["time_lb"].text = "-" + Util.SecToDHMS(-restore_time);
        }
    }

    void UpdateTimeProgressBar()
    {
        SetTimeProgressBar();
    }

    void SetCommonValue()
    {
        m_ui_container[m_cur_page]["own_num"].text = DocmData.GetEscLabel(12078, m_item.m_own.ToString());

        // Callbacks are detached while the input is reset to "1" and the slider to 0, so these
        // assignments do not run ItemInputOverCallBack or OnItemSliderChange. They are attached
        // again afterwards.
        m_ui_container[m_cur_page]["num_input"].inputCallBack = null;
        m_ui_container[m_cur_page]["item_slider"].sliderCallBack = null;

        m_ui_container[m_cur_page]["num_input"].input.value = "1";
        m_ui_container[m_cur_page]["item_slider"].sliderValue = 0;

        m_ui_container[m_cur_page]["num_input"].inputCallBack = new EventDelegate.Callback(ItemInputOverCallBack);
        m_ui_container[m_cur_page]["item_slider"].sliderCallBack = new EventDelegate.Callback(OnItemSliderChange);
    }

    void ItemInputOverCallBack()
    {
        // Reads the text of the input that fired, under that input's parent. Separators are
        // removed, then the result is parsed as int and clamped to the range 1 to max. For
        // example, "12,000" with max 50 becomes 50.
        Transform parent = UIInput.current.transform.parent;
        List<string> param_list = Util.GetParamList(parent.name);
        string str_value = m_ui_container[parent]["num_input"].text;
        str_value = Util.CommaStringToLongValue(str_value).ToString();

        int item_num = 0;
        if (string.IsNullOrEmpty(str_value))
        {
            str_value = "0";
        }
        // Text that does not parse as an int, such as a number beyond int range, selects the
        // maximum.
        if (!int.TryParse(str_value, out item_num))
        {
            item_num = m_max_item_num;
        }

        if (item_num < 1)
        {
            item_num = 1;
        }

        if (item_num > m_max_item_num)
        {
            item_num = m_max_item_num;
        }

        m_cur_select_num = item_num;
        UpdateInputValue();
    }

    void OnItemSliderChange()
    {
        Transform parent = UIProgressBar.current.transform.parent;
        List<string> param_list = Util.GetParamList(parent.name);
        // Converts the slider position back to a count. For example, max 5 and slider 0.6 give
        // round(2.4) = 2, so the count is 3. The slider itself is not snapped to that step.
        int item_num = Mathf.RoundToInt((m_max_item_num - 1) * m_ui_container[parent]["item_slider"].sliderValue);
        m_cur_select_num = item_num + 1;
        SetPlusBtnStatus();
        SetInputStatus();

        if ((int)InstanceType.RESOURCE == m_cur_type || (int)InstanceType.RESOURCE_BUILD == m_cur_type)
        {
            SetResourNumInfo();
        }
        else if ((int)InstanceType.NORMAL_SPEEDUP == m_cur_type || (int)InstanceType.VIP_SPEED_UP == m_cur_type)
        {
            SetTimeProgressBar();
        }
        else if ((int)InstanceType.VIP_ADD_POINT == m_cur_type)
        {
            SetAddVipPointInfo();
        }
        else if ((int)InstanceType.ADD_DRAGON_EXP == m_cur_type)
        {
            SetAddDragonExpInfo();
        }
    }

    void SetResourceAddNum()
    {
        // Only the first reward entry counts. For example, 1000 per item times 3 selected shows
        // 3000.
        long add_num = m_item.m_reward_list[0].m_num * m_cur_select_num;
        m_ui_container[m_cur_page]["normal_status"].text =  DocmData.GetEscLabel(18022, Util.LongValueToString(add_num, 1, 0));
    }

    void SetAddVipPointInfo()
    {
        // Total VIP points from the selected items. The level reached is capped at the current
        // stage's maximum, and a flag is shown when the cap cuts it. The level-up tab is used only
        // when the capped level is above the player's current VIP level.
        int add_num = (int)m_item.m_reward_list[0].m_num * m_cur_select_num;
        m_ui_container[m_cur_page]["normal_status"].text = DocmData.GetEscLabel(18022, Util.LongValueToString(add_num, 1, 0));

        int target_level = VipModel.GetVipLevelByAddPoint(add_num);
        int max_level = VipModel.GetCurStageMaxVipLevel();
        bool has_reache_max_level = target_level > max_level ? true : false;
        target_level = Mathf.Min(target_level, max_level);

        if (has_reache_max_level)
        {
            m_ui_container[m_cur_page]["has_reache_max_level"].active = true;
        }
        else
        {
            m_ui_container[m_cur_page]["has_reache_max_level"].active = false;
        }
        
        int cur_vip_level = VipModel.GetSelfVIPLevel();
        bool has_level_up = target_level > cur_vip_level ? true : false;

        if (has_level_up)
        {
            m_ui_container[m_cur_page]["level_root"]["level_up_status"].SetTab();
            m_ui_container[m_cur_page]["level_root"]["level_up_status"].text =  DocmData.GetEscLabel(14, target_level.ToString());
        }
        else
        {
            m_ui_container[m_cur_page]["level_root"]["normal_status"].SetTab();
            m_ui_container[m_cur_page]["level_root"]["normal_status"].text =  DocmData.GetEscLabel(14, target_level.ToString());
        }
    }

    void SetAddDragonExpInfo()
    {
        // Same pattern for dragon experience, but the target level has no cap.
        long add_num = m_item.m_reward_list[0].m_num * m_cur_select_num;
        m_ui_container[m_cur_page]["normal_status"].text = DocmData.GetEscLabel(18022, Util.LongValueToString(add_num, 1, 0));
        int cur_dragon_level = DragonModel.GetSelfDragonLevel();
        int target_level = DragonModel.GetDragonLevelByAddExp(add_num);

        bool has_level_up = target_level > cur_dragon_level ? true : false;

        if(has_level_up)
        {
            m_ui_container[m_cur_page]["level_root"]["level_up_status"].SetTab();
            m_ui_container[m_cur_page]["level_root"]["level_up_status"].text = DocmData.GetEscLabel(14, target_level.ToString());
        }
        else
        {
            m_ui_container[m_cur_page]["level_root"]["normal_status"].SetTab();
            m_ui_container[m_cur_page]["level_root"]["normal_status"].text = DocmData.GetEscLabel(14, target_level.ToString());
        }
    }

    void CleanLoadAnim()
    {
        if(m_load_anim != null)
        {
            // DestroyImmediate removes the animation right away, not at the end of the frame. The
            // hidden button is shown again and forgotten, so a second call leaves it alone.
            GameObject.DestroyImmediate(m_load_anim);
        }
        if(m_hidden_btn != null)
        {
            m_ui_container[m_hidden_btn].active = true;
            m_hidden_btn = null;
        }
    }

    long GetAddTime()
    {
        // Uses the first reward of the free-speedup-time type. If none matches, a newly created
        // Reward supplies m_num. The result is that amount times the selected count.
        List<Reward> award_list = m_item.m_reward_list;
        Reward tmp = new Reward();
        for (int i = 0; i < award_list.Count; i++)
        {
            if ((int)RewardType.FREE_SPEEDUP_TIME_ADD == award_list[i].m_type)
            {
                tmp = award_list[i];
                break;
            }
        }

        return (tmp.m_num * m_cur_select_num);
    }

}
