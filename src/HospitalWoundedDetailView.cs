/*
 * Shows a wounded troop's name, type, stats, star ratings and buff bonuses, plus a count picker
 * for abandoning some of them. view_init wires the input and slider callbacks. These keep the
 * count text and slider in step and switch the abandon tab according to whether the count is above
 * zero. view_open needs "brief", "detail" and "buff", as supplied by HospitalWoundedDetailCtl, and
 * then fills the basic, detail and bonus sections in turn. The controller makes the abandon
 * request itself, reading the count label.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HospitalWoundedDetailView : WindowBaseView
{
	//UIPlaytween
	UIPlayTween play_tween;

	/// <summary>
	/// The three data fields are set by view_open and read by the fill methods and callbacks.
	/// </summary>
	TroopDetail m_detail;
	TroopWoundedBrief m_brief;
	TroopBuff m_buff;

	TabGroup tab_requirements_status_group = new TabGroup();
	/// <summary>
	/// Switches between the can-abandon and cannot-abandon tabs.
	/// </summary>
	TabGroup tab_dismiss_btn_status_group = new TabGroup();
	
	/// <summary>
	/// Names passed to Prepare in view_init before any lookup by them.
	/// </summary>
	string[] needAddWidgetObj = new string[]{
		"item_icon_root", "item_basic_root", "item_detail_root",

		"attack_icon_root", "defense_icon_root", "life_icon_root", "speed_icon_root",

		"abandon_slider_input", "abandon_slider",

		"abandon_status_root", "can_abandon_status", "can_not_abandon_status",

		"bonuses_panel", "bonuses_list",
	};

	public HospitalWoundedDetailView()
	{	
		
	}
	
	public override void view_init(Hashtable map)
	{
		play_tween = m_trans.GetComponent<UIPlayTween> ();
		
		m_ui_container.Prepare(needAddWidgetObj);
		
		tab_dismiss_btn_status_group.AddTab(m_ui_container["can_abandon_status"].transform);
		tab_dismiss_btn_status_group.AddTab(m_ui_container["can_not_abandon_status"].transform);
		
		// Wired once here, so the callbacks read whatever brief and detail view_open stored most
		// recently.
		m_ui_container["abandon_slider_input"].inputCallBack = DismissInputOverCallBack;
		m_ui_container["abandon_slider"].sliderCallBack = OnDismisSliderChange;

	}
	
	public override IEnumerator view_open(Hashtable hash_param)
	{
		// If any of the three keys is missing, the coroutine ends before the window is activated.
		if (!hash_param.ContainsKey("brief"))
		{
			yield break;
		}
		m_brief = (TroopWoundedBrief)hash_param["brief"];
		if (!hash_param.ContainsKey("detail"))
		{
			yield break;
		}
		m_detail = (TroopDetail)hash_param["detail"];
		if (!hash_param.ContainsKey("buff"))
		{
			yield break;
		}
		m_buff = (TroopBuff)hash_param["buff"];

		Util.SetActive(m_trans, true);

		play_tween.Play(true);

		SetItemBasicInfo();

		SetItemDetailInfo();

		SetItemBonuses();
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
		
		yield break;
	}
	
	IEnumerator view_abandon_btn(Hashtable map)
	{
		yield break;
	}
	
	void SetItemBasicInfo()
	{
		m_ui_container["item_icon_root"]["item_icon_sp"].icon = m_brief.m_icon_name;
		m_ui_container["item_basic_root"]["item_name_lb"].text = m_brief.m_name;
		m_ui_container["item_basic_root"]["item_type_lb"].text = DocmData.GetLabel(24001) + m_detail.m_attribute.m_category_desc;
		// Strategy troops use a different pair of label ids for strong and weak versus.
		if(m_detail.m_attribute.m_is_strategy)
		{
			m_ui_container["item_basic_root"]["Strong_vs_lb"].text = DocmData.GetLabel(17047) + m_detail.m_attribute.m_strong_vs;
			m_ui_container["item_basic_root"]["weak_vs_lb"].text = DocmData.GetLabel(17048) + m_detail.m_attribute.m_weak_vs;
		}
		else
		{
			m_ui_container["item_basic_root"]["Strong_vs_lb"].text = DocmData.GetLabel(17003) + m_detail.m_attribute.m_strong_vs;
			m_ui_container["item_basic_root"]["weak_vs_lb"].text = DocmData.GetLabel(17004) + m_detail.m_attribute.m_weak_vs;
		}
	}
	
	void SetItemDetailInfo()
	{
		m_ui_container["item_detail_root"]["other_info_root"]["item_own_lb"].text = DocmData.GetLabel(24002) + Util.LongValueToCommaString(m_brief.m_own);
		m_ui_container["item_detail_root"]["other_info_root"]["force_lb"].text = DocmData.GetLabel(24005) + Util.LongValueToCommaString(m_detail.m_attribute.m_force);
		// Upkeep inserts its value into an escaped label instead of appending it to a prefix.
		m_ui_container["item_detail_root"]["other_info_root"]["upkeep_lb"].text = DocmData.GetEscLabel(24006, Util.LongValueToCommaString(m_detail.m_attribute.m_upkeep));
		m_ui_container["item_detail_root"]["other_info_root"]["load_lb"].text = DocmData.GetLabel(24007) + Util.LongValueToCommaString(m_detail.m_attribute.m_load);
		
		//Attack
		m_ui_container["attack_icon_root"].active = true;
		// Each row has five star icons; those at or past the rating are hidden. A rating of 3
		// hides indices 3 and 4. Stars below the rating are shown here.
		for(int i = 0; i < 5; i++)
		{
			string _star_name = Util.AddParam(i)+"icon_sp";
			m_ui_container["attack_icon_root"][_star_name].active = i < m_detail.m_attribute.m_star_attack;
		}
		
		//Defense
		m_ui_container["defense_icon_root"].active = true;
		for(int i = 0; i < 5; i++)
		{
			string _star_name = Util.AddParam(i)+"icon_sp";
			m_ui_container["defense_icon_root"][_star_name].active = i < m_detail.m_attribute.m_star_denfense;
		}
		
		//Life
		m_ui_container["life_icon_root"].active = true;
		for(int i = 0; i < 5; i++)
		{
			string _star_name = Util.AddParam(i)+"icon_sp";
			m_ui_container["life_icon_root"][_star_name].active = i < m_detail.m_attribute.m_star_health;
		}
		
		//Speed
		m_ui_container["speed_icon_root"].active = true;
		for(int i = 0; i < 5; i++)
		{
			string _star_name = Util.AddParam(i)+"icon_sp";
			m_ui_container["speed_icon_root"][_star_name].active = i < m_detail.m_attribute.m_star_speed;
		}

		// Entry is disabled when none are owned. Either way the count resets to 0 and the
		// cannot-abandon tab is selected.
		if (m_detail.m_own <= 0) {
			m_ui_container["abandon_slider_input"].clickable = false;
		} else {
			m_ui_container["abandon_slider_input"].clickable = true;
		}
		m_ui_container["abandon_slider_input"]["num_lb"].text = "0";
		m_ui_container["abandon_slider"].sliderValue = 0;
		this.tab_dismiss_btn_status_group.SetTab(m_ui_container["can_not_abandon_status"].transform);

	}
	
	void SetItemBonuses()
	{
		// Each buff value is inserted into escaped label 2.
		m_ui_container["bonus_attack_root"]["bonus_attack_num"].text = DocmData.GetEscLabel(2, m_buff.m_troop_attack_buff.ToString());
		m_ui_container["bonus_defense_root"]["bonus_defense_num"].text = DocmData.GetEscLabel(2, m_buff.m_troop_defense_buff.ToString());
		m_ui_container["bonus_life_root"]["bonus_life_num"].text = DocmData.GetEscLabel(2, m_buff.m_troop_life_buff.ToString());
		m_ui_container["bonus_speed_root"]["bonus_speed_num"].text = DocmData.GetEscLabel(2, m_buff.m_troop_speed_buff.ToString());
		m_ui_container["bonus_upkeep_root"]["bonus_upkeep_num"].text = DocmData.GetEscLabel(2, m_buff.m_troop_upkeep_buff.ToString());
		m_ui_container["bonus_load_root"]["bonus_load_num"].text = DocmData.GetEscLabel(2, m_buff.m_troop_load_buff.ToString());
	}
	
	/// <summary>
	/// Maps a troop category to a string; any other value gives an empty string.
	/// </summary>
	string GetType(int type)
	{
		string _type = string.Empty;
		switch (type) {
		case (int)TROOP_CATEGORY.INFANTRY:
			_type = "0";
			break;
		case (int)TROOP_CATEGORY.CAVALRY:
			_type = "Sky";
			break;
		case (int)TROOP_CATEGORY.REMOTE:
			_type = "Ground";
			break;
		case (int)TROOP_CATEGORY.SIEGE:
			_type = "3";
			break;
		}
		return _type;
	}
	
	/// <summary>
	/// Runs when text entry ends. Commas are dropped, empty text becomes 0, and an unparsable value
	/// falls back to the owned count. The result is held between 0 and m_brief.m_own. Example: own
	/// 400 and "1,000" give 400 and a slider of 1.0.
	/// </summary>
	void DismissInputOverCallBack()
	{
		var _cur_str = m_ui_container["abandon_slider_input"].text;
		_cur_str = _cur_str.Replace(",", string.Empty);
		
		int _cur_num = 0;
		if (string.IsNullOrEmpty(_cur_str))
		{
			_cur_str = "0";
		}
		
		if(!int.TryParse(_cur_str, out _cur_num))
		{		
			//如果玩家没有，要输入几，则默认输入拥有的
			_cur_num = m_brief.m_own;
		}
		if(_cur_num < 0)
		{
			_cur_num = 0;
		}
		else if(_cur_num > m_brief.m_own)
		{
			_cur_num = m_brief.m_own;
		}
		
		float ratio = 0f;
		// A zero owned count leaves the ratio at 0 instead of dividing by zero.
		if(m_brief.m_own > 0)
		{
			ratio = (float)_cur_num/m_brief.m_own;
		}
		
		m_ui_container["abandon_slider"].sliderValue = ratio;
		UIInput.current.value = Util.LongValueToCommaString(_cur_num);
	}
	
	/// <summary>
	/// Turns the slider ratio into a count of m_detail.m_own, rounded and capped at that value.
	/// Example: own 7 at 0.3 gives 2.1, so 2. A count of zero or less selects the cannot-abandon
	/// tab.
	/// </summary>
	void OnDismisSliderChange()
	{
		double ratio = this.m_ui_container["abandon_slider"].sliderValue;
		float a = (float)(m_detail.m_own*ratio);
		int cur_num = Mathf.RoundToInt(a);
		
		if(cur_num > m_detail.m_own)
		{
			cur_num = m_detail.m_own;
		}
		
		m_ui_container["abandon_slider_input"].input.value = Util.LongValueToCommaString(cur_num);

		if (cur_num <= 0) {
			this.tab_dismiss_btn_status_group.SetTab (m_ui_container["can_not_abandon_status"].transform);
		} else {
			this.tab_dismiss_btn_status_group.SetTab (m_ui_container["can_abandon_status"].transform);
		}
	}
}
