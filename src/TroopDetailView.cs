/*
 * Shows a troop's icon, name, category and strong/weak-against text. It also shows owned count,
 * force, upkeep, load, four five-star ratings and six bonus values, plus a dismiss slider paired
 * with a number field. view_open reads brief, detail and buff from the hashtable prepared by the
 * controller and returns before activating the window if any is missing. Slider and field keep
 * each other in step. Typing clamps to 0 to the owned count and moves the slider. Moving the
 * slider rounds to a whole count, writes it to the field and switches between the can-dismiss and
 * cannot-dismiss states.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TroopDetailView : WindowBaseView
{
    private UIPlayTween play_tween;

    private TroopDetail m_detail;
    private TroopBrief m_brief;
    private TroopBuff m_buff;
    private bool m_display_dismiss_status;
    private TabGroup tab_requirements_status_group = new TabGroup();
    /// <summary>
    /// Holds the can-dismiss and cannot-dismiss tabs; SetTab shows one of them.
    /// </summary>
    private TabGroup tab_dismiss_btn_status_group = new TabGroup();

    private string[] needAddWidgetObj = { "item_icon_root", 
                                         "item_basic_root",
                                         "item_detail_root",
                                         "attack_icon_root",
                                         "defense_icon_root",
                                         "life_icon_root",
                                         "speed_icon_root",
                                         "dismiss_slider_input",
                                         "dismiss_slider",
                                         "dismiss_status_root",
                                         "can_dismiss_status",
                                         "can_not_dismiss_status",
                                         "bonuses_panel",
                                         "bonuses_list",
                                         "bonus_attack_root",
                                         "bonus_defense_root",
                                         "bonus_life_root",
                                         "bonus_speed_root",
                                         "bonus_upkeep_root",
                                         "bonus_load_root"};

    //---------------------------------------
    //initialization
    //---------------------------------------
    public override void view_init(Hashtable map)
    {
        // May be null; both close paths then hide the window directly.
        play_tween = m_trans.GetComponent<UIPlayTween>();

        //prepare
        m_ui_container.Prepare(needAddWidgetObj);
        //---- tab group ----
        tab_dismiss_btn_status_group.AddTab(m_ui_container["can_dismiss_status"].transform);
        tab_dismiss_btn_status_group.AddTab(m_ui_container["can_not_dismiss_status"].transform);

        //---- interactive ----
        m_ui_container["dismiss_slider_input"].inputCallBack = DismissInputOverCallBack;
        // Wired once here; every later open reuses these callbacks.
        m_ui_container["dismiss_slider"].sliderCallBack = OnDismisSliderChange;
    }

    public override IEnumerator view_open(Hashtable hash_param)
    {
        m_ui_container["page_bg"]["frame_front_bg_root"].icon = DataUtil.GetIconName(1001, 32);
        if (!hash_param.ContainsKey("brief"))
        {
            yield break;
        }
        m_brief = (TroopBrief) hash_param["brief"];

        if (!hash_param.ContainsKey("detail"))
        {
            yield break;
        }
        m_detail = (TroopDetail) hash_param["detail"];

        if (!hash_param.ContainsKey("buff"))
        {
            yield break;
        }
        m_buff = (TroopBuff) hash_param["buff"];

        Util.SetActive(m_trans, true);
        play_tween.Play(true);

        // Unboxed without a key check; the controller always adds this key.
        m_display_dismiss_status = (bool) hash_param["display_dismiss_status"];

        // These read m_brief, m_detail and m_buff, so they must run after the three checks above.
        SetItemBasicInfo();
        SetItemDetailInfo();
        SetItemBonuses();

        yield break;
    }

    //---------------------------------------
    //close view
    //---------------------------------------
    public override IEnumerator view_close(Hashtable hash_param)
    {
        if (play_tween != null)
        {
            play_tween.Play(false);
        }
        else
        {
            m_ui_container[m_trans].active = false;
        }
        yield break;
    }

    private IEnumerator view_close_btn(Hashtable map)
    {
        if (play_tween != null)
        {
            play_tween.Play(false);
        }
        else
        {
            m_ui_container[m_trans].active = false;
        }
        yield break;
    }

    private IEnumerator view_dismiss_btn(Hashtable map)
    {
        yield break;
    }
    /// <summary>
    /// Strategy troops get labels 17047/17048 and a blue style; others get 17003/17004 and green.
    /// </summary>
    private void SetItemBasicInfo()
    {
        m_ui_container["item_icon_root"]["item_icon_sp"].icon = m_brief.m_icon_name;
        m_ui_container["item_basic_root"]["item_name_lb"].text = m_brief.m_name;
        m_ui_container["item_basic_root"]["item_type_lb"].text = DocmData.GetLabel(17001) + m_detail.m_attribute.m_category_desc;
        if (m_detail.m_attribute.m_is_strategy)
        {
            m_ui_container["item_basic_root"]["Strong_vs_lb"].text = DocmData.GetLabel(17047) + m_detail.m_attribute.m_strong_vs;
            UiUtil.SetLabelStyle(m_ui_container["item_basic_root"]["Strong_vs_lb"].transform, LabelStyle.Blue24N);
            m_ui_container["item_basic_root"]["weak_vs_lb"].text = DocmData.GetLabel(17048) + m_detail.m_attribute.m_weak_vs;
        }
        else
        {
            m_ui_container["item_basic_root"]["Strong_vs_lb"].text = DocmData.GetLabel(17003) + m_detail.m_attribute.m_strong_vs;
            UiUtil.SetLabelStyle(m_ui_container["item_basic_root"]["Strong_vs_lb"].transform, LabelStyle.Green24N);
            m_ui_container["item_basic_root"]["weak_vs_lb"].text = DocmData.GetLabel(17004) + m_detail.m_attribute.m_weak_vs;
        }
    }
    private void SetItemDetailInfo()
    {
        // Owned count from the brief, comma-formatted.
        m_ui_container["item_detail_root"]["other_info_root"]["item_own_lb"].text = DocmData.GetEscLabel(17002, Util.LongValueToCommaString(m_brief.m_own));
        m_ui_container["item_detail_root"]["other_info_root"]["force_lb"].text = DocmData.GetLabel(17005) + m_detail.m_attribute.m_force;
        m_ui_container["item_detail_root"]["other_info_root"]["upkeep_lb"].text = DocmData.GetEscLabel(17006, m_detail.m_attribute.m_upkeep.ToString());
        m_ui_container["item_detail_root"]["other_info_root"]["load_lb"].text = DocmData.GetLabel(17007) + m_detail.m_attribute.m_load;

        m_ui_container["attack_icon_root"].active = true;
        // Star icons are numbered 0 to 4; this shows those below the rating and hides the rest, so
        // a rating of 3 leaves 0 to 2 showing.
        for (int i = 0; i < 5; i++)
        {
            string icon_name = Util.AddParam(i) + "icon_sp";
            m_ui_container["attack_icon_root"][icon_name].active = i < m_detail.m_attribute.m_star_attack;
        }

        // Same star rule as attack; a rating of 5 or more shows all five, and 0 or less shows
        // none.
        m_ui_container["defense_icon_root"].active = true;

        for (int i = 0; i < 5; i++)
        {
            string icon_name = Util.AddParam(i) + "icon_sp";
            m_ui_container["defense_icon_root"][icon_name].active = i < m_detail.m_attribute.m_star_denfense;
        }
        m_ui_container["life_icon_root"].active = true;
        for (int i = 0; i < 5; i++)
        {
            string icon_name = Util.AddParam(i) + "icon_sp";
            m_ui_container["life_icon_root"][icon_name].active = i < m_detail.m_attribute.m_star_health;
        }
        m_ui_container["speed_icon_root"].active = true;
        for (int i = 0; i < 5; i++)
        {
            string icon_name = Util.AddParam(i) + "icon_sp";
            m_ui_container["speed_icon_root"][icon_name].active = i < m_detail.m_attribute.m_star_speed;
        }
        // With nothing owned (0 or less), the thumb, slider and field are made unclickable so no
        // count can be chosen.
        if (m_detail.m_own <= 0)
        {
            UiUtil.SetSelfClickable(m_ui_container["dismiss_slider"]["slider_thumb"].transform, false);
            m_ui_container["dismiss_slider_input"].clickable = false;
            m_ui_container["dismiss_slider"].clickable = false;
        }
        else
        {
            UiUtil.SetSelfClickable(m_ui_container["dismiss_slider"]["slider_thumb"].transform, true);
            m_ui_container["dismiss_slider_input"].clickable = true;
            m_ui_container["dismiss_slider"].clickable = true;
        }
        // Each open resets the count to zero with the cannot-dismiss state, matching the rule in
        // OnDismisSliderChange.
        m_ui_container["dismiss_slider"].sliderValue = 0;
        tab_dismiss_btn_status_group.SetTab(m_ui_container["can_not_dismiss_status"].transform);
        m_ui_container["dismiss_slider_input"].input.value = "0";
        // When the flag is false, the dismiss controls are hidden, though they were still reset
        // above.
        if (!m_display_dismiss_status)
        {
            m_ui_container["dismiss_slider"].active = false;
            m_ui_container["dismiss_slider_input"].active = false;
            m_ui_container["dismiss_status_root"].active = false;
        }
        else
        {
            m_ui_container["dismiss_slider"].active = true;
            m_ui_container["dismiss_slider_input"].active = true;
            m_ui_container["dismiss_status_root"].active = true;
        }
    }
    private void SetItemBonuses()
    {
        // Each bonus value is shown through label 2.
        m_ui_container["bonus_attack_root"]["bonus_attack_num"].text = DocmData.GetEscLabel(2, m_buff.m_troop_attack_buff.ToString());
        m_ui_container["bonus_defense_root"]["bonus_defense_num"].text = DocmData.GetEscLabel(2, m_buff.m_troop_defense_buff.ToString());
        m_ui_container["bonus_life_root"]["bonus_life_num"].text = DocmData.GetEscLabel(2, m_buff.m_troop_life_buff.ToString());
        m_ui_container["bonus_speed_root"]["bonus_speed_num"].text = DocmData.GetEscLabel(2, m_buff.m_troop_speed_buff.ToString());
        m_ui_container["bonus_upkeep_root"]["bonus_upkeep_num"].text = DocmData.GetEscLabel(2, m_buff.m_troop_upkeep_buff.ToString());
        m_ui_container["bonus_load_root"]["bonus_load_num"].text = DocmData.GetEscLabel(2, m_buff.m_troop_load_buff.ToString());
    }

    private void DismissInputOverCallBack()
    {
        // Commas are stripped. Empty text counts as 0, but text that is not a number falls back to
        // the full owned count. The result is clamped to 0 to owned.
        string valueStr = m_ui_container["dismiss_slider_input"].text;
        valueStr = valueStr.Replace(",", string.Empty);

        int selectValue = 0;
        if (string.IsNullOrEmpty(valueStr))
        {
            valueStr = "0";
        }

        if (!int.TryParse(valueStr, out selectValue))
        {
            selectValue = m_detail.m_own;
        }

        if (selectValue < 0)
        {
            selectValue = 0;
        }
        else if (selectValue > m_detail.m_own)
        {
            selectValue = m_detail.m_own;
        }
        float sliderValue = 0;
        if (m_detail.m_own > 0)
        {
            // The slider is set to the chosen share: 30 of 120 gives 0.25.
            sliderValue = (float)selectValue / m_detail.m_own;
        }
        m_ui_container["dismiss_slider"].sliderValue = sliderValue;
        // UIInput.current is the field that fired; it is rewritten with commas. The dismiss status
        // tab is left as it was.
        UIInput.current.value = Util.LongValueToCommaString(selectValue);
    }

    private void OnDismisSliderChange()
    {
        double sliderValue = m_ui_container["dismiss_slider"].sliderValue;
        // Owning 10 with the slider at 0.33 gives 3.3, rounded to 3.
        float count = (float)(m_detail.m_own * sliderValue);
        int countValue = Mathf.RoundToInt(count);

        // Caps the count at the owned amount should rounding go past it.
        if (countValue > m_detail.m_own)
        {
            countValue = m_detail.m_own;
        }

        m_ui_container["dismiss_slider_input"].input.value = Util.LongValueToCommaString(countValue);
        // Dismissal is offered only for a count above zero.
        if (countValue <= 0)
        {
            tab_dismiss_btn_status_group.SetTab(m_ui_container["can_not_dismiss_status"].transform);
        }
        else
        {

            tab_dismiss_btn_status_group.SetTab(m_ui_container["can_dismiss_status"].transform);
        }
    }
}
