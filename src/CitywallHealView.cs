/*
 * Draws the wall-troop heal window: it shows the troop's top info, a count chosen through a slider
 * and a linked input field, the heal time, the gem cost and a list of resource requirements. On
 * open it stores the brief, detail and space passed by the controller and fills everything once.
 * After that, slider changes refresh the count, time, requirement rows and gem label, while typed
 * input refreshes only the slider and time. Requirement rows are six fixed slots named by index
 * plus "resource_item"; type-3 requirements fill them in order and the rest are hidden. The
 * instant-heal button is replaced by a disabled one whenever a shown row lacks resources.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class CitywallHealView : WindowBaseView
{
    private UIPlayTween play_tween;
    private GameObject resource_list_obj;
    private TabGroup tab_requirements_status_group = new TabGroup();

    private TabGroup tab_heal_btn_status_group = new TabGroup();

    /// <summary>
    /// Sent back to Citywall on close and passed to the wounded detail window from the stats
    /// button.
    /// </summary>
    int m_cur_status = 0;

    private CityWallDetail m_troop_detail;
    private CityWallBrief m_brief;
    private CityWallSpace m_space;

    private string resource_item_name = "resource_item";
    private InstantianObjList m_resource_list_inst = new InstantianObjList();

    /// <summary>
    /// Widget names registered with the container in view_init before any lookup.
    /// </summary>
    private string[] needAddWidgetObj = new string[]
	{
        "cannot_heal_tab",
        "can_heal_tab",
        "resource_list_panel",
        "resource_list",
        "item_icon_root",
        "top_info",
        "short_input",
        "slider_bar",
        "time_left",
        "meet_status_root",
        "guide_status_root",
        "pop_window_frame"
	};

    public CitywallHealView()
    {
    }

    public override void view_init(Hashtable map)
    {
        play_tween = (m_trans.GetComponent<UIPlayTween>());

        m_ui_container.Prepare(needAddWidgetObj);
        // The group switches between these two tabs; only one is shown at a time.
        tab_heal_btn_status_group.AddTab(m_ui_container["cannot_heal_tab"].transform);
        tab_heal_btn_status_group.AddTab(m_ui_container["can_heal_tab"].transform);
    }

    public override IEnumerator view_open(Hashtable hash_param)
    {

        // A missing brief or detail ends the open before anything is shown; space is read without
        // a check.
        if (!hash_param.ContainsKey("brief"))
            yield break;
        m_brief = (CityWallBrief)hash_param["brief"];

        if (!hash_param.ContainsKey("detail"))
            yield break;

        if (hash_param.ContainsKey("cur_status"))
        {
            m_cur_status = (int)hash_param["cur_status"];
        }

        m_troop_detail = (CityWallDetail)hash_param["detail"];

        Util.SetActive(m_trans, true);
        play_tween.Play(true);

        IconCtrl.LoadIcon(m_ui_container["pop_window_frame"]["paper_bg"].transform, DataUtil.GetIconName(ICON_TYPE.ICON_SMALL_TEXTURE, 32), false); 

        m_space = (CityWallSpace)hash_param["space"];

        SetCitywallBasicInfo(m_brief,m_troop_detail);
        SetRequirementsStatus();

    }

    public override IEnumerator view_close(Hashtable hash_param)
    {

        if (play_tween != null)
        {
            play_tween.Play(false);
        }
        else
        {
            // Without a tween the root is simply hidden.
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

        // The close button also reopens Citywall without repositioning, passing the remembered
        // status.
        Hashtable hash_table = new Hashtable();
        hash_table.Add("re_position", false);
        hash_table.Add("train_status",m_cur_status);
        MsgManager.Broadcast(MsgHelper.Action("Citywall", "action_open"), hash_table);
        yield break;
    }

    private IEnumerator view_stats_btn(Hashtable map)
    {
        int troop_id = (int)map["troop_id"];
        Hashtable hash_table = new Hashtable();
        hash_table.Add("troop_id", troop_id);
        hash_table.Add("cur_status", m_cur_status);
        MsgManager.Broadcast(MsgHelper.Action("CitywallWoundedDetail", "action_open"), hash_table);
        yield break;
    }

    private IEnumerator view_train_btn(Hashtable map)
    {
        yield break;
    }

    private void SetCitywallBasicInfo(CityWallBrief brief, CityWallDetail detail)
    {
        m_ui_container["top_info"]["item_icon_btn"]["item_icon_sp"].icon = brief.m_icon_name;

        m_ui_container["top_info"]["title_lb"].text = brief.m_name;
        m_ui_container["top_info"]["type_lb"].text = DocmData.GetLabel(24001) + detail.m_attribute.m_category_desc;
        m_ui_container["top_info"]["foce_lb"].text = DocmData.GetLabel(24005) + detail.m_attribute.m_force;
        m_ui_container["top_info"]["strong_lb"].text = DocmData.GetLabel(24003) + detail.m_attribute.m_strong_vs;
        // Only the strong-against label is hidden when empty; the weak-against label is always
        // shown.
        if (string.IsNullOrEmpty(detail.m_attribute.m_strong_vs))
            m_ui_container["top_info"]["strong_lb"].active = false;
        else
            m_ui_container["top_info"]["strong_lb"].active = true;
        m_ui_container["top_info"]["weak_lb"].text = DocmData.GetLabel(24004) + detail.m_attribute.m_weak_vs;
    }


    private void SetRequirementsStatus()
    {
        SetResourceRequirementList();
    }

    private void SetResourceRequirementList()
    {
        // Only the first type-3 limiting requirement is checked; if its id is 1 or 0 and upkeep
        // exceeds production, the starting count is scaled by 0.95, e.g. 200 becomes 190.
        float coefficient = 1;

        for (int i = 0, count = m_troop_detail.m_requirement.Count; i < count; i++)
        {
            Requirement data = m_troop_detail.m_requirement[i];
            if (data.m_is_the_limit && data.m_type == 3)
            {
                if (data.m_id == 1 || data.m_id == 0)
                {
                    if (ResourceModel.GetTotalUpkeep(data.m_id) > ResourceModel.GetTotalProduction(data.m_id))
                    {
                        coefficient = 0.95f;
                    }
                }
                // The loop stops at the first limiting type-3 requirement even if the coefficient
                // is unchanged.
                break;
            }
        }

        // The healable max is capped to the number owned, and this changes the detail object in
        // place.
        if (m_troop_detail.m_max_train_num > m_brief.m_own)
        {
            m_troop_detail.m_max_train_num = m_brief.m_own;
        }

        if (m_space.m_left > 0)
        {
            m_ui_container["can_heal_status"].SetTab();
        }
        else
        {
            m_ui_container["cityfull_tab_status"].SetTab();
        }

        m_ui_container["slider_bar"].sliderValue = 0;

        tab_heal_btn_status_group.SetTab(m_ui_container["can_heal_tab"].transform);

        m_ui_container["short_input"].inputCallBack = TrainInputOverCallBack;
        m_ui_container["slider_bar"].sliderCallBack = OnTrainSliderChange;

        m_ui_container["short_input"].clickable = true;

        // The starting count is clamped to at least 1 and at most the population max, e.g. 190
        // stays 190 with a max of 400; a population max of 0 gives 0.
        int init_num = (int)(m_troop_detail.m_max_train_num * coefficient);

        if (init_num <= 0)
            init_num = 1;

        if (init_num > m_troop_detail.m_max_population_num)
            init_num = m_troop_detail.m_max_population_num;

        m_ui_container["short_input"]["num_lb"].text = Util.LongValueToCommaString(init_num);

        // The slider holds count over population max, e.g. 190/400 = 0.475.
        if (m_troop_detail.m_max_population_num > 0)
            m_ui_container["slider_bar"].sliderValue = (init_num) * 1.0f / (m_troop_detail.m_max_population_num);
        else
            m_ui_container["slider_bar"].sliderValue = 0;

        // Re-derives the count from the slider (round(400*0.475) = 190), writes it to the input,
        // and refreshes time, rows and gems.
        OnTrainSliderChange();

        m_ui_container["resource_list"].active = true;

        int heal_num = 1;
        // Read back from the input after the slider pass, so the requirement amounts use the count
        // actually shown.
        heal_num = (int)Util.CommaStringToLongValue(m_ui_container["short_input"]["num_lb"].text);

        int item_index = 0;
        bool is_lack = false;

        for (int i = 0; i < m_troop_detail.m_requirement.Count; i++)
        {
            Requirement data = m_troop_detail.m_requirement[i];
            // Slot names use item_index, not i, so type-3 rows pack into slots 0, 1, 2 and so on
            // with no gaps.
            string item_name = Util.AddParam(item_index) + resource_item_name;
            if (data.m_type == 3)
            {
                UITransform _item = m_ui_container["resource_list"][item_name];

                if (data.m_is_the_limit)
                {
                    _item["lack_resources_tab"].active = false;
                    _item["have_resources_tab"].active = false;
                    _item["limit_resources_tab"].active = true;

                    _item["limit_resources_tab"]["icon_lb"].text = Util.LongValueToString(data.m_own, 1, 0L);
                }
                else if (data.m_meeted)
                {
                    _item["lack_resources_tab"].active = false;
                    _item["limit_resources_tab"].active = false;
                    _item["have_resources_tab"].active = true;

                    _item["have_resources_tab"]["icon_lb"].text = Util.LongValueToString(data.m_own, 1, 0L);
                }
                else
                {
                    is_lack = true;
                    _item["have_resources_tab"].active = false;
                    _item["limit_resources_tab"].active = false;
                    _item["lack_resources_tab"].active = true;

                    _item["lack_resources_tab"]["icon_lb"].text = Util.LongValueToString(data.m_own, 1, 0L);
                }

                _item["icon_sp"].icon = data.m_icon_name;
                // Amount needed is the per-troop requirement times the count, e.g. 50 * 190 =
                // 9500.
                _item["need_desc"].text = DocmData.GetLabel(89) + Util.LongValueToString(data.m_require * heal_num, 1, 0L);
                UiUtil.SetWidgetLeftRight(_item["requirement_item_status"].transform, _item["need_desc"].transform, 0f, true);

                item_index++;
            }
        }

        if (is_lack)
        {
            m_ui_container["instant_heal_status"]["instant_heal_btn"].active = false;
            m_ui_container["instant_heal_status"]["can_not_instant_heal_btn"].active = true;
        }
        else
        {
            m_ui_container["instant_heal_status"]["instant_heal_btn"].active = true;
            m_ui_container["instant_heal_status"]["can_not_instant_heal_btn"].active = false;
        }

        // Slots left over after the filled rows, up to six in all, are hidden.
        for (int i = item_index; i < 6; i++)
        {
            string item_name = Util.AddParam(i) + resource_item_name;
            m_ui_container["resource_list"][item_name].active = false;
        }


    }

    /// <summary>
    /// Reloads the detail from the model and redraws the type-3 rows for a given count; the meet
    /// state is recomputed only when the count exceeds the healable max, otherwise the model's
    /// stored m_meeted is shown.
    /// </summary>
    private void UpdateResourceRequirementList(int num)
    {
        int item_index = 0;
        m_troop_detail = CityWallModel.GetCityWallWoundedDetail(m_troop_detail.m_id);
        bool is_lack = false;
        for (int i = 0; i < m_troop_detail.m_requirement.Count; i++)
        {

            Requirement data = m_troop_detail.m_requirement[i];

            if (num > m_troop_detail.m_max_train_num)
            {
                data = CityWallModel.UpdateRequirementMeet(data, num);
            }

            string item_name = Util.AddParam(item_index) + resource_item_name;

            // As in the initial fill, only type 3 rows are shown; icons are not set here.
            if (data.m_type == 3)
            {
                UITransform _item = m_ui_container["resource_list"][item_name];

                if (data.m_is_the_limit)
                {
                    _item["lack_resources_tab"].active = false;
                    _item["have_resources_tab"].active = false;
                    _item["limit_resources_tab"].active = true;

                    _item["limit_resources_tab"]["icon_lb"].text = Util.LongValueToString(data.m_own, 1, 0L);
                }
                else if (data.m_meeted)
                {
                    _item["lack_resources_tab"].active = false;
                    _item["limit_resources_tab"].active = false;
                    _item["have_resources_tab"].active = true;

                    _item["have_resources_tab"]["icon_lb"].text = Util.LongValueToString(data.m_own, 1, 0L);
                }
                else
                {
                    is_lack = true;
                    _item["have_resources_tab"].active = false;
                    _item["limit_resources_tab"].active = false;
                    _item["lack_resources_tab"].active = true;

                    _item["lack_resources_tab"]["icon_lb"].text = Util.LongValueToString(data.m_own, 1, 0L);
                }

                _item["need_desc"].text = DocmData.GetLabel(89) + Util.LongValueToString(data.m_require * num, 1, 0L);
                UiUtil.SetWidgetLeftRight(_item["requirement_item_status"].transform, _item["need_desc"].transform, 0f, true);

                item_index++;
            }
        }

        if (is_lack)
        {
            m_ui_container["instant_heal_status"]["instant_heal_btn"].active = false;
            m_ui_container["instant_heal_status"]["can_not_instant_heal_btn"].active = true;
        }
        else
        {
            m_ui_container["instant_heal_status"]["instant_heal_btn"].active = true;
            m_ui_container["instant_heal_status"]["can_not_instant_heal_btn"].active = false;
        }

        for (int i = item_index; i < 6; i++)
        {
            string item_name = Util.AddParam(i) + resource_item_name;
            m_ui_container["resource_list"][item_name].active = false;
        }
    }

    /// <summary>
    /// Gives a sort key where lower means earlier: unmet requirements get -10000, plus a per-type
    /// offset, e.g. an unmet type-9 requirement scores -10005, a met type-6 one scores 0, and other
    /// types get no offset.
    /// </summary>
    private int GetRequireDisplayOrder(Requirement req)
    {
        int ret = 0;

        if (req.m_meeted == false)
        {
            ret -= 10000;
        }
        switch (req.m_type)
        {
            case 6: break;
            case 3:
                ret -= 1;
                break;
            case 7:
            case 31:
                ret -= 2;
                break;
            case 8:
                ret -= 3;
                break;
            case 9:
                ret -= 5;
                break;
            case 0:
                ret -= 6;
                break;
        }
        return ret;
    }


    private void TrainInputOverCallBack()
    {
        // Separators are removed before parsing, e.g. "1,500" becomes 1500.
        string str = m_ui_container["short_input"].text;

        str = Util.CommaStringToLongValue(str).ToString();
        int num = 0;

        if (string.IsNullOrEmpty(str))
            str = "0";

        // Text that cannot be parsed falls back to the healable max.
        if (!int.TryParse(str, out num))
        {
            num = m_troop_detail.m_max_train_num;
        }

        // Clamped to 1..population max, e.g. 1500 with a max of 1200 becomes 1200 and the slider
        // becomes 1.0.
        if (num < 1)
            num = 1;

        if (num > m_troop_detail.m_max_population_num)
            num = m_troop_detail.m_max_population_num;


        float set_slider_bar = 0;

        if (m_troop_detail.m_max_population_num > 0)
            set_slider_bar = (num * 1.0f) / (m_troop_detail.m_max_population_num);


        m_ui_container["slider_bar"].sliderValue = set_slider_bar;

        // Writes the clamped value back through UIInput.current, the input that fired this
        // callback.
        UIInput.current.value = Util.LongValueToCommaString(num);

        // This path updates only the slider and time; requirement rows and gems are refreshed by
        // the slider handler.
        m_ui_container["time_left"]["time_lb"].text = Util.SecToDHMS(CityWallModel.GetRealHealTime(m_troop_detail.m_id, num));


    }

    private void OnTrainSliderChange()
    {

        float sliderValue = m_ui_container["slider_bar"].sliderValue;

        // The slider fraction is converted back to a count, e.g. 0.3 * 400 rounds to 120; 0 is
        // raised to 1, then capped.
        int num = Mathf.RoundToInt(m_troop_detail.m_max_population_num * sliderValue);

        if (num == 0)
            num = 1;

        if (num > m_troop_detail.m_max_population_num)
            num = m_troop_detail.m_max_population_num;

        m_ui_container["short_input"].input.value = Util.LongValueToCommaString(num);

        m_ui_container["time_left"]["time_lb"].text = Util.SecToDHMS(CityWallModel.GetRealHealTime(m_troop_detail.m_id, num));

        // The count is 0 here only when the population max is 0, because 1 is then capped to 0;
        // that case shows the cannot-heal tab.
        if (num == 0)
        {
            tab_heal_btn_status_group.SetTab(m_ui_container["cannot_heal_tab"].transform);
        }
        else
        {
            tab_heal_btn_status_group.SetTab(m_ui_container["can_heal_tab"].transform);
        }

        UpdateResourceRequirementList(num);

        UpdateGemLabel(num);
    }

    private void UpdateGemLabel(int cur_num)
    {
        // Cost comes from the model for this troop id and count and is shown with separators.
        int gem = CityWallModel.GetHealGems(m_troop_detail.m_id, cur_num);

        m_ui_container["gem_num"]["gem_lb"].text = Util.LongValueToCommaString(gem);

    }
}
