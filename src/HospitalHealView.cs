/*
 * Shows the heal panel for one wounded troop type and keeps its heal count, time, gem cost and
 * resource rows in step. view_open needs "brief" and "detail" in its parameters. It stores them,
 * fills the header through SetTroopBasicInfo, then builds the count controls and rows in
 * SetResourceRequirementList. After that, the slider callback OnTrainSliderChange and the input
 * callback TrainInputOverCallBack drive every update, with the slider path redrawing rows through
 * UpdateResourceRequirementList and refreshing the gem label. The close button reopens the
 * Hospital window and the stats button opens HospitalWoundedDetail for a troop id.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HospitalHealView : WindowBaseView
{
	//UIPlaytween
	UIPlayTween play_tween;
	
	GameObject resource_list_obj = null;
	
	/// <summary>
	/// Set by view_open. SetResourceRequirementList lowers its m_max_train_num to the owned count,
	/// and UpdateResourceRequirementList replaces it with a fresh copy from HospitalModel.
	/// </summary>
	TroopDetail m_troop_detail;
	/// <summary>
	/// Set by view_open; its m_own is the upper bound on the starting heal count.
	/// </summary>
	TroopWoundedBrief m_brief;

	TabGroup tab_requirements_status_group = new TabGroup();
	/// <summary>
	/// Switches between the cannot-heal and can-heal button tabs registered in view_init.
	/// </summary>
	TabGroup tab_heal_btn_status_group = new TabGroup();

	/// <summary>
	/// Suffix of each row slot name; the prefix comes from Util.AddParam with the slot index.
	/// </summary>
	readonly string resource_item_name = "resource_item";
	InstantianObjList m_resource_list_inst = new InstantianObjList();
	
	/// <summary>
	/// Widget names handed to m_ui_container.Prepare in view_init, which runs before any lookup by
	/// these names.
	/// </summary>
	string[] needAddWidgetObj = new string[]{
		"cannot_heal_tab", "can_heal_tab",
		
		"resource_list_panel", "resource_list", "item_icon_root",
		
		"top_info", "short_input", "slider_bar",
		
		"time_left",
		
		// meet_status_root
		"meet_status_root", "guide_status_root",
		
		"pop_window_frame",
	};
	
	public HospitalHealView()
	{	
		
	}
	
	public override void view_init(Hashtable map)
	{
		play_tween = m_trans.GetComponent<UIPlayTween> ();
		
		m_ui_container.Prepare(needAddWidgetObj);

		tab_heal_btn_status_group.AddTab(m_ui_container["cannot_heal_tab"].transform);
		tab_heal_btn_status_group.AddTab(m_ui_container["can_heal_tab"].transform);
	}
	
	public override IEnumerator view_open(Hashtable hash_param)
	{
		// Without both "brief" and "detail" the coroutine ends before the window is activated, so
		// nothing is shown.
		if (!hash_param.ContainsKey("brief"))
		{
			yield break;
		}
		m_brief = (TroopWoundedBrief)hash_param["brief"];
		if (!hash_param.ContainsKey("detail"))
		{
			yield break;
		}
		m_troop_detail = (TroopDetail)hash_param["detail"];

		Util.SetActive(m_trans, true);

		play_tween.Play(true);

		IconCtrl.LoadIcon(m_ui_container["pop_window_frame"]["paper_bg"].transform, DataUtil.GetIconName(ICON_TYPE.ICON_SMALL_TEXTURE, 32), false);
		// Header first, then the count controls and rows, which all read the m_troop_detail stored
		// above.
		SetTroopBasicInfo(m_brief, m_troop_detail);
		
		//Resource requirements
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
			m_ui_container[m_trans].active = false;
		}

		yield break;
	}
	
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

		// Reopens the Hospital window, passing "re_position" as false.
		Hashtable table = new Hashtable();
		table.Add("re_position", false);
		MsgManager.Broadcast(MsgHelper.Action("Hospital", "action_open"), table);

		yield break;
	}
	
	IEnumerator view_stats_btn(Hashtable map)
	{
		// The click map must carry an int "troop_id". It is forwarded to HospitalWoundedDetail,
		// whose controller loads the brief, detail and buff for it.
		int _troop_id = (int)map["troop_id"];
		Hashtable table = new Hashtable();

		table.Add("troop_id", _troop_id);
		MsgManager.Broadcast(MsgHelper.Action("HospitalWoundedDetail", "action_open"), table);
		yield break;
	}
	
	IEnumerator view_train_btn(Hashtable map)
	{
		yield break;
	}
	
	/// <summary>
	/// Fills the header labels. Strategy troops get one pair of label ids and a blue strong-versus
	/// style; other troops get another pair and green.
	/// </summary>
	void SetTroopBasicInfo(TroopWoundedBrief brief, TroopDetail detail)
	{
		m_ui_container["top_info"]["item_icon_btn"]["item_icon_sp"].icon = brief.m_icon_name;
		m_ui_container["top_info"]["title_lb"].text = brief.m_name;
		//Item type
		m_ui_container["top_info"]["type_lb"].text = DocmData.GetLabel(24001) + detail.m_attribute.m_category_desc;
		//Force
		m_ui_container["top_info"]["foce_lb"].text = DocmData.GetLabel(24005) + detail.m_attribute.m_force;

		if(detail.m_attribute.m_is_strategy)
		{
			m_ui_container["top_info"]["strong_lb"].text = DocmData.GetLabel(17047) + detail.m_attribute.m_strong_vs;
			UiUtil.SetLabelStyle(m_ui_container["top_info"]["strong_lb"].transform, LabelStyle.Blue24N);

			m_ui_container["top_info"]["weak_lb"].text = DocmData.GetLabel(17048) + detail.m_attribute.m_weak_vs;
		}
		else
		{
			m_ui_container["top_info"]["strong_lb"].text = DocmData.GetLabel(17003) + detail.m_attribute.m_strong_vs;
			UiUtil.SetLabelStyle(m_ui_container["top_info"]["strong_lb"].transform, LabelStyle.Green24N);

			m_ui_container["top_info"]["weak_lb"].text = DocmData.GetLabel(17004) + detail.m_attribute.m_weak_vs;
		}

	}
	
	void SetRequirementsStatus()
	{		
		SetResourceRequirementList();
	}
	
	/// <summary>
	/// Computes the starting heal count, wires the count controls and draws one row per resource
	/// requirement in up to six slots. The bonus loop looks only at the first requirement that is
	/// both a limit and a resource. If that requirement is food or population and total upkeep
	/// exceeds production, the starting count is scaled by 0.95.
	/// </summary>
	void SetResourceRequirementList()
	{
		float _bonus = 1.0f;
		for(int i = 0, count = this.m_troop_detail.m_requirement.Count; i < count; i++)
		{
			Requirement _requirement = m_troop_detail.m_requirement[i];
			if(_requirement.m_is_the_limit)
			{
				if(_requirement.m_type == (int)CLASS_REQUIREMENT.RESOURCE)
				{
					if(_requirement.m_id == (int)RESOURCE_TYPE.FOOD || _requirement.m_id == (int)RESOURCE_TYPE.POPULATION)
					{
						if(ResourceModel.GetTotalUpkeep(_requirement.m_id) > ResourceModel.GetTotalProduction(_requirement.m_id))
						{
							_bonus = 0.95f;
						}
					}
					// The break stops at the first limit resource whether or not the bonus was
					// applied.
					break;
				}
			}
		}
		
		// Caps healing at what is owned; this writes into the detail object held in
		// m_troop_detail.
		if(this.m_troop_detail.m_max_train_num > this.m_brief.m_own)
		{
			this.m_troop_detail.m_max_train_num = this.m_brief.m_own;
		}
		
		m_ui_container["slider_bar"].sliderValue = 0;
		
		this.tab_heal_btn_status_group.SetTab(m_ui_container["can_heal_tab"].transform);
		
		m_ui_container["short_input"].inputCallBack = TrainInputOverCallBack;
		m_ui_container["slider_bar"].sliderCallBack = OnTrainSliderChange;
		
		m_ui_container["short_input"].clickable = true;
		// Truncated toward zero and floored at 1. Example: max train 200 with the 0.95 bonus gives
		// 190; max train 0 gives 1.
		int _cur_num = (int)(this.m_troop_detail.m_max_train_num*_bonus);
		if (_cur_num <= 0)
		{
			_cur_num = 1;
		}
		m_ui_container["short_input"]["num_lb"].text = Util.LongValueToCommaString(_cur_num);
		// The slider holds count over m_max_population_num, so 190 out of 1000 is 0.19.
		m_ui_container["slider_bar"].sliderValue = (float)_cur_num / (float)this.m_troop_detail.m_max_population_num;
		// Runs the slider path once so the time, gem label and rows match the starting count; the
		// loop below then draws the rows again.
		OnTrainSliderChange();
		
		m_ui_container["resource_list"].active = true;
		//set resource requirement
		int _cur_train = 1;
		// Reads the count back from the label text just written, with commas removed.
		_cur_train = (int)Util.CommaStringToLongValue(m_ui_container["short_input"]["num_lb"].text);
		
		int _item_start_index = 0;
		bool _can_not_instant_heal = false;
		
		for(int i = 0; i < m_troop_detail.m_requirement.Count; i++)
		{
			Requirement _requirement = m_troop_detail.m_requirement[i];
			string _item_name = Util.AddParam(_item_start_index)+resource_item_name;
			
			// Need is the per-unit requirement times the count, divided by the reduction plus one,
			// rounded up. Example: require 50, count 10, reduce 1 gives 500/2 = 250; reduce 0
			// gives 500.
			long _need_num = Util.CeilToLong((float)(_requirement.m_require)*_cur_train/(_requirement.m_reduce_resource+1));
			bool import_cond_meeted = _need_num <= _requirement.m_own;
			// Only resource requirements take a slot here, so slots are packed by
			// _item_start_index rather than by i.
			if(_requirement.m_type == (int)CLASS_REQUIREMENT.RESOURCE)
			{
				UITransform target_item=m_ui_container["resource_list"][_item_name];
				
				// A limit row shows the limit tab with the owned amount and never blocks instant
				// heal.
				if(_requirement.m_is_the_limit) //如果是上限
				{
					target_item["lack_resources_tab"].active = false;
					target_item["have_resources_tab"].active = false;
					target_item["limit_resources_tab"].active = true;
					target_item["limit_resources_tab"]["icon_lb"].text = Util.LongValueToString(_requirement.m_own, 1);
				}
				else if(import_cond_meeted)
				{
					target_item["lack_resources_tab"].active = false;
					target_item["limit_resources_tab"].active = false;
					target_item["have_resources_tab"].active = true;
					target_item["have_resources_tab"]["icon_lb"].text = Util.LongValueToString(_requirement.m_own, 1);
				}
				else
				{
					// A single lacking row is enough to disable instant heal for the whole panel.
					_can_not_instant_heal = true;

					target_item["have_resources_tab"].active = false;
					target_item["limit_resources_tab"].active = false;
					target_item["lack_resources_tab"].active = true;
					target_item["lack_resources_tab"]["icon_lb"].text = Util.LongValueToString(_requirement.m_own, 1);
				}
				
				target_item["icon_sp"].icon = _requirement.m_icon_name;
				target_item["need_desc"].text = DocmData.GetLabel(89)+Util.LongValueToString(Util.CeilToLong(_need_num), 1);
				
				UiUtil.SetWidgetLeftRight(target_item["requirement_item_status"].transform, target_item["need_desc"].transform, 0, true);
				
				_item_start_index += 1;
			}
		}

		// Shows exactly one of the two instant-heal buttons.
		if (_can_not_instant_heal)
		{
			m_ui_container["instant_heal_root"]["instant_heal_btn"].active = false;
			m_ui_container["instant_heal_root"]["can_not_instant_heal_btn"].active = true;
		}
		else
		{
			m_ui_container["instant_heal_root"]["instant_heal_btn"].active = true;
			m_ui_container["instant_heal_root"]["can_not_instant_heal_btn"].active = false;
		}
		
		// Hides the slots left unused out of the fixed six; with three rows, slots 3 to 5 are
		// hidden.
		for(int i = _item_start_index; i < 6; i++)
		{
			string _item_name = Util.AddParam(i)+resource_item_name;
			m_ui_container["resource_list"][_item_name].active = false;
		}
	}
	
	/// <summary>
	/// Redraws the rows for a count num. It first refetches m_troop_detail by id, while the rows
	/// come from the detail argument, which still refers to the object passed in. When num exceeds
	/// the refetched m_max_train_num, each requirement goes through
	/// HospitalModel.UpdateRequirementMeet with num before its need is computed.
	/// </summary>
	void UpdateResourceRequirementList(TroopDetail detail, long num)
	{
		m_troop_detail = HospitalModel.GetWoundedDetail(m_troop_detail.m_id);

		int _item_start_index = 0;
		bool _can_not_instant_heal = false;
		
		for(int i = 0; i < detail.m_requirement.Count; i++)
		{
			Requirement _requirement = detail.m_requirement[i];
			
			if (num > m_troop_detail.m_max_train_num)
			{
				_requirement = HospitalModel.UpdateRequirementMeet(_requirement, num);
			}
			
			string _item_name = Util.AddParam(_item_start_index)+resource_item_name;
			
			long _need_num = Util.CeilToLong((float)(_requirement.m_require)*num/(_requirement.m_reduce_resource+1));
			bool import_cond_meeted = _need_num <= _requirement.m_own;
			// Unlike the first build, item requirements get a row here as well as resources.
			if(_requirement.m_type == (int)CLASS_REQUIREMENT.RESOURCE || _requirement.m_type == (int)CLASS_REQUIREMENT.ITEM)
			{
				UITransform target_item=m_ui_container["resource_list"][_item_name];
				
				if(_requirement.m_is_the_limit) //limit resource
				{
					target_item["lack_resources_tab"].active = false;
					target_item["have_resources_tab"].active = false;
					target_item["limit_resources_tab"].active = true;
					target_item["limit_resources_tab"]["icon_lb"].text = Util.LongValueToString(_requirement.m_own, 1);
				}
				else if(import_cond_meeted) 
				{
					target_item["lack_resources_tab"].active = false;
					target_item["limit_resources_tab"].active = false;
					target_item["have_resources_tab"].active = true;
					target_item["have_resources_tab"]["icon_lb"].text = Util.LongValueToString(_requirement.m_own, 1);
				}
				else
				{
					_can_not_instant_heal = true;

					target_item["have_resources_tab"].active = false;
					target_item["limit_resources_tab"].active = false;
					target_item["lack_resources_tab"].active = true;
					target_item["lack_resources_tab"]["icon_lb"].text = Util.LongValueToString(_requirement.m_own, 1);
				}

				target_item["icon_sp"].icon = _requirement.m_icon_name;
				target_item["need_desc"].text = DocmData.GetLabel(89)+Util.LongValueToString(_need_num, 1);

				UiUtil.SetWidgetLeftRight(target_item["requirement_item_status"].transform, target_item["need_desc"].transform, 0, true);				
				
				_item_start_index += 1;
			}
		}

		if (_can_not_instant_heal)
		{
			m_ui_container["instant_heal_root"]["instant_heal_btn"].active = false;
			m_ui_container["instant_heal_root"]["can_not_instant_heal_btn"].active = true;
		}
		else
		{
			m_ui_container["instant_heal_root"]["instant_heal_btn"].active = true;
			m_ui_container["instant_heal_root"]["can_not_instant_heal_btn"].active = false;
		}

		for(int i = _item_start_index; i < 6; i++)
		{
			string _item_name = Util.AddParam(i) + resource_item_name;
			m_ui_container["resource_list"][_item_name].active = false;
		}
	}
	
	/// <summary>
	/// Sort key for a requirement. Unmet ones drop by 10000, so in ascending order they come before
	/// every met one; the type offset then orders within each group. Example: an unmet resource
	/// scores -10001, a met faction -6, a met item 0. Types not listed add nothing.
	/// </summary>
	int GetRequireDisplayOrder(Requirement req)
	{
		int display_order = 0;
		if(!req.m_meeted)
		{
			display_order -= 10000;
		}
		
		switch(req.m_type)
		{
		case (int)CLASS_REQUIREMENT.ITEM:
			break;
		case (int)CLASS_REQUIREMENT.RESOURCE:
			display_order -= 1;
			break;
		case (int)CLASS_REQUIREMENT.HONOUR_TITLE_LEVEL:
		case (int)CLASS_REQUIREMENT.WONDER_NUMBER:
			display_order -= 2;
			break;
		case (int)CLASS_REQUIREMENT.RANKING_POS:
			display_order -= 3;
			break;
		case (int)CLASS_REQUIREMENT.TITLE:
			display_order -= 5;
			break;
		case (int)CLASS_REQUIREMENT.FACTION:
			display_order -= 6;
			break;
		}
		
		return display_order;
	}
	
	/// <summary>
	/// Runs when text entry ends. Commas are removed by converting to a number and back, and empty
	/// text becomes 0. A value int.TryParse rejects falls back to m_max_train_num, and the result
	/// is held between 1 and m_max_population_num. Example: "1,500" with a max of 1000 becomes 1000
	/// and the slider 1.0; "0" becomes 1.
	/// </summary>
	void TrainInputOverCallBack()
	{
		var _cur_str = m_ui_container["short_input"].text;
		_cur_str = Util.CommaStringToLongValue(_cur_str).ToString();
		
		int _cur_num = 0;
		if (string.IsNullOrEmpty(_cur_str))
		{
			_cur_str = "0";
		}
		
		if(!int.TryParse(_cur_str, out _cur_num))
		{
			_cur_num = this.m_troop_detail.m_max_train_num;
		}
		
		if(_cur_num < 1)
		{
			_cur_num = 1;
		}
		else if(_cur_num > m_troop_detail.m_max_population_num)
		{
			_cur_num = m_troop_detail.m_max_population_num;
		}
		
		// Stays 0 when the max population is 0, so there is no division by zero.
		float ratio = 0f;
		if(m_troop_detail.m_max_population_num > 0)
		{
			ratio = (float)_cur_num/(float)m_troop_detail.m_max_population_num;
		}
		
		m_ui_container["slider_bar"].sliderValue = ratio;
		// Writes the clamped count back in comma form into the input being edited.
		UIInput.current.value = Util.LongValueToCommaString(_cur_num);
		
		// This method updates only the slider and the time label; rows and gems are redrawn in
		// OnTrainSliderChange.
		m_ui_container["time_left"]["time_lb"].text = Util.SecToDHMS(HospitalModel.GetRealTrainTime(m_troop_detail.m_id, _cur_num));
		DataUtil.SetBtnInnerInfo(m_ui_container["time_left"].transform);

	}
	
	/// <summary>
	/// Converts the slider ratio to a count, rounded, with 0 raised to 1. Example: max population
	/// 1000 at 0.2504 gives 250. The count then drives the input text, the time label, the heal
	/// tab, the rows and the gem label, in that order.
	/// </summary>
	void OnTrainSliderChange()
	{
		float ratio = m_ui_container["slider_bar"].sliderValue;
		int cur_num = Mathf.RoundToInt(m_troop_detail.m_max_population_num*ratio);
		
		if(cur_num == 0)
		{
			cur_num = 1;
		}
		
		m_ui_container["short_input"].input.value = Util.LongValueToCommaString(cur_num);
		
		m_ui_container["time_left"]["time_lb"].text = Util.SecToDHMS(HospitalModel.GetRealTrainTime(m_troop_detail.m_id, cur_num));
		DataUtil.SetBtnInnerInfo(m_ui_container["time_left"].transform);
		
		if(cur_num == 0)
		{
			this.tab_heal_btn_status_group.SetTab(m_ui_container["cannot_heal_tab"].transform);
		}
		else
		{
			this.tab_heal_btn_status_group.SetTab(m_ui_container["can_heal_tab"].transform);
		}
		
		UpdateResourceRequirementList(m_troop_detail, cur_num);

		UpdateGemLabel(cur_num);
	}

	/// <summary>
	/// Shows the gem cost HospitalModel gives for healing cur_num of this troop.
	/// </summary>
	void UpdateGemLabel(int cur_num)
	{
		int gems = HospitalModel.GetHealGems(m_troop_detail.m_id, cur_num);

		m_ui_container["gem_num"]["gem_lb"].text = Util.LongValueToCommaString(gems);
		DataUtil.SetBtnInnerInfo(m_ui_container["gem_num"].transform);
	}
}
