/*
 * Shows the troop-training window and keeps its amount input, slider and costs in step. view_open
 * takes the troop's brief and detail from the open parameters, fills in the troop's info and then
 * sets the amount to the most that can be trained now. The slider stands for the count divided by
 * the camp's population. Input edits are clamped to that population, and every change goes through
 * SetTrainNumLabels, which rewrites the count, time, gem price and one row for each requirement.
 * Closing plays the tween backwards, or hides the window when there is no tween; the close button
 * also reopens Train on the tab saved in m_cur_status.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// View for the troop-training window: the troop's info, its training costs, and a linked amount
/// input and slider whose count (num_lb) the train buttons send.
/// </summary>
public class TrainTroopsView : WindowBaseView
{
    /// <summary>
    /// Tween on the window's root; when it is null, closing hides the object instead.
    /// </summary>
    private UIPlayTween play_tween;

    /// <summary>
    /// Looked up once in view_init, so that later lookups by these names find them at once.
    /// </summary>
    private string[] needAddWidgetObj = new string[]{
                                      "item_icon_root",
                                      "info_root",
                                      "train_input",
                                      "train_slider",
                                      "train_time",
                                      "gem_num",
                                      "resource_req_list",
                                      };

    private TroopDetail m_troop_detail;
    /// <summary>
    /// Train tab to return to; an open without cur_status keeps the value from the previous open.
    /// </summary>
    private int m_cur_status;

    private ObjInstantian m_resource_obj = new ObjInstantian();

    #region frame_function
    public override void view_init(Hashtable map)
    {
        play_tween = this.m_trans.GetComponent<UIPlayTween>();
        this.m_ui_container.Prepare(needAddWidgetObj);
        m_resource_obj.Init(m_ui_container["resource_req_list"].transform, 60f, 224f, 3, false);
    }

    /// <summary>
    /// brief and detail come with a troop id only; without them nothing is shown.
    /// </summary>
    public override IEnumerator view_open(Hashtable hash_param)
    {
        if (!hash_param.ContainsKey("brief") || !hash_param.ContainsKey("detail"))
        {
            // Leaves the window untouched: it is neither activated nor tweened.
            yield break;
        }
        TroopBrief brief = (TroopBrief)hash_param["brief"];
        m_troop_detail = (TroopDetail)hash_param["detail"];
        if (hash_param.ContainsKey("cur_status"))
        {
            m_cur_status = (int)hash_param["cur_status"];
        }

        Util.SetActive(m_trans, true);
        play_tween.Play(true);

        SetTroopBasicInfo(brief);
        // Must follow the assignment of m_troop_detail, which SetTrainNum reads.
        SetTrainNum();
    }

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
    #endregion

    #region action_function
    /// <summary>
    /// Closes the window and shows the training screen again on the tab it came from.
    /// </summary>
    IEnumerator view_close_btn(Hashtable map)
    {
        if (play_tween != null)
        {
            play_tween.Play(false);
        }
        else
        {
            m_ui_container[m_trans].active = false;
        }
        Hashtable hash_param = new Hashtable();
        hash_param.Add("re_position", false);
        hash_param.Add("train_status", m_cur_status);
        MsgManager.Broadcast(MsgHelper.Action("Train", "action_open"), hash_param);
        yield break;
    }

    /// <summary>
    /// The troop's details, with the dismiss controls, over this window.
    /// </summary>
    IEnumerator view_item_stats_btn(Hashtable map)
    {
        Hashtable ah = new Hashtable();
        ah.Add("troop_id", map["troop_id"]);
        ah.Add("dismiss_callback", map["dismiss_callback"]);
        MsgManager.Broadcast(MsgHelper.Action("TroopDetail", "action_open"), ah);
        yield break;
    }
    #endregion

    #region private_function
    private void SetTroopBasicInfo(TroopBrief brief)
    {
        m_ui_container["item_icon_root"]["item_icon_sp"].icon = brief.m_icon_name;
        m_ui_container["info_root"]["item_name"].text = brief.m_name;
        m_ui_container["info_root"]["item_type"].text = DocmData.GetLabel(17001) + m_troop_detail.m_attribute.m_category_desc;
        m_ui_container["info_root"]["item_force"].text = DocmData.GetLabel(17005) + m_troop_detail.m_attribute.m_force;
        m_ui_container["info_root"]["item_own"].text = DocmData.GetEscLabel(17002, Util.LongValueToCommaString(brief.m_own));
    }

    /// <summary>
    /// The input and slider start at the most that can be trained now, out of the camp's
    /// population.
    /// </summary>
    private void SetTrainNum()
    {
        m_ui_container["train_input"].inputCallBack = TrainInputOverCallBack;
        m_ui_container["train_slider"].sliderCallBack = OnTrainSliderChange;
        // Example: 300 trainable out of a population of 1,200 puts the slider at 0.25. A
        // population of 0 leaves it at 0 rather than dividing by zero.
        float val = 0;
        if (m_troop_detail.m_max_population_num > 0)
        {
            val = m_troop_detail.m_max_train_num * 1.0f / m_troop_detail.m_max_population_num;
        }
        SetTrainNumLabels(m_troop_detail.m_max_train_num);
        m_ui_container["train_slider"].sliderValue = val;
    }

    private void TrainInputOverCallBack()
    {
        int num = 0;
        // Text that does not parse falls back to the most trainable now.
        if (!int.TryParse(Util.CommaStringToLongValue(m_ui_container["train_input"].text).ToString(), out num))
        {
            num = m_troop_detail.m_max_train_num;
        }
        // The bound is the population, not the trainable maximum: "5,000" with a population of
        // 1,200 becomes 1,200.
        num = Mathf.Clamp(num, 0, m_troop_detail.m_max_population_num);
        // With no population the slider keeps its place; only the labels change.
        if (m_troop_detail.m_max_population_num > 0)
        {
            m_ui_container["train_slider"].sliderValue = num * 1.0f / m_troop_detail.m_max_population_num;
        }
        SetTrainNumLabels(num);
    }

    private void OnTrainSliderChange()
    {
        // Back from the slider to a count: 0.25 × 1,200 gives 300, rounded to the nearest whole
        // troop.
        SetTrainNumLabels(Mathf.RoundToInt(m_troop_detail.m_max_population_num * m_ui_container["train_slider"].sliderValue));
    }

    /// <summary>
    /// The count (num_lb, which the train buttons send), its time, its gem price and what it
    /// costs.
    /// </summary>
    private void SetTrainNumLabels(int num)
    {
        // The input is rewritten too, so a count chosen on the slider shows in the field.
        m_ui_container["train_input"].input.value = Util.LongValueToCommaString(num);
        m_ui_container["train_input"]["num_lb"].text = Util.LongValueToCommaString(num);
        m_ui_container["train_time"]["time_lb"].text = Util.SecToDHMS(TrainModel.GetRealTrainTime(m_troop_detail.m_id, num));
        m_ui_container["gem_num"]["gem_lb"].text = Util.LongValueToCommaString(TrainModel.GetTrainGems(m_troop_detail.m_id, num));

        List<Transform> inst_resource_list = new List<Transform>();
        // One row for each requirement of the troop; the rows' meet state is recomputed for this
        // count.
        m_resource_obj.Instantiate(m_troop_detail.m_requirement.Count, ref inst_resource_list);
        for (int i = 0; i < inst_resource_list.Count; i++)
        {
            Requirement req = TrainModel.UpdateRequirementMeet(m_troop_detail.m_requirement[i], num);
            Transform trans = inst_resource_list[i];
            // The index leads the name for action__d_requirement_item to read back.
            trans.name = Util.AddParam(i) + "requirement_item";
            m_ui_container[trans]["item_icon_sp"].icon = req.m_icon_name;
            m_ui_container[trans]["own_lb"].text = Util.LongValueToString(req.m_own);
            // Need is require × count / (reduce + 1), rounded up: require 10, count 300 and reduce
            // 0.5 give 3,000 / 1.5 = 2,000.
            m_ui_container[trans]["need_desc"].text = Util.LongValueToString(Util.CeilToLong(req.m_require * num / (req.m_reduce_resource + 1f)));
        }
    }
    #endregion
}
