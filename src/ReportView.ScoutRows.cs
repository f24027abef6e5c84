/*
 * Builds the rows of a battle or scout report. Each Set… method takes a named prefab row from
 * m_item_pool, adds it to m_need_trans_list and activates it. It then fills the row's labels,
 * icons and visibility through m_ui_container, which is indexed by the row's Transform, and calls
 * CalChildTransPos on the row as its last step. Data comes from m_report_detail (type, names,
 * coordinates), m_report_param_aggression (attack results) and m_report_param_scout (scouted
 * resources, buildings, research, walls and troops). Several rows branch on numeric report type
 * codes in m_report_detail.m_type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class ReportView : WindowBaseView {

	/// <summary>
	/// Fills one attack-result row: the attacker side first, then the defender side. How much of
	/// the defender side is shown depends on whether any attacking troops survived.
	/// </summary>
	private void SetAttackIdolItem () {
		Transform tf = null;
		tf = m_item_pool.AddItem ("fight_contrast_info_item");
		m_need_trans_list.Add (tf);
		NGUITools.SetActive (tf.gameObject, true);
		m_ui_container [tf] ["attack_top_info_root"] ["attack_sp"].icon = DataUtil.GetIconName (ICON_TYPE.ICON_MISSING, 136);
		m_ui_container [tf] ["defender_top_info_root"] ["defender_sp"].icon = DataUtil.GetIconName (ICON_TYPE.ICON_MISSING, 137);
		// The alliance flag passed to GetFullUserName is true only when the alliance name is
		// non-empty. The result is then limited to 15 characters, while the defender name further
		// down is limited to 10.
		m_ui_container [tf] ["attack_top_info_root"] ["attack_name"].text = UiUtil.ConstrainStringSafe(DataUtil.GetFullUserName(m_report_detail.m_source_user_name,m_report_detail.m_source_kindom_id,m_report_detail.m_source_alliance_name, !string.IsNullOrEmpty(m_report_detail.m_source_alliance_name)),15,true);
		// Escape label 86 takes its arguments as one '&'-joined string. Server 12 at coordinates
		// 300,450 gives "12&300&450".
		m_ui_container [tf] ["attacker_info"] ["num_desc"].text = DocmData.GetEscLabel (86, m_report_detail.m_source_sever_id + "&" + m_report_detail.m_source_coord.m_x + "&" + m_report_detail.m_source_coord.m_y);
		m_ui_container [tf] ["attacker_info"] ["player_icon"].icon = m_report_param_aggression.m_source_player_icon_name;
		m_ui_container [tf] ["attacker_info"] ["kingdom_desc"].text = m_report_detail.m_source_server_name;
		m_ui_container [tf] ["attacker_info"] ["force_lb"].text = DocmData.GetLabel (28110) + ":";
		// Multiplying by the long literal -1l negates the force difference in long arithmetic, so
		// a stored difference of -5000 is shown as 5000 before comma formatting.
		m_ui_container [tf] ["attacker_info"] ["force_desc"].text = Util.LongValueToCommaString (m_report_param_aggression.m_attacker_troop_result.m_force_diff * -1l);
		// Both death counts are read once and reused below: the attacker's at the next line, the
		// defender's in the troop_lost_desc branch further down.
		int attacker_troop_dead_num = m_report_param_aggression.m_attacker_troop_result.m_died_num;
		int idol_troop_dead_num = m_report_param_aggression.m_defender_troop_result.m_died_num;
		m_ui_container [tf] ["attacker_info"] ["troop_lost_desc"].text = Util.LongValueToCommaString (attacker_troop_dead_num);
		//dragon
		if (m_report_param_aggression.m_source_dragon.m_has_dragon) {
			m_ui_container [tf] ["attacker_info"] ["have_hero_tab"].active = true;
			m_ui_container [tf] ["attacker_info"] ["no_hero_tab"].active =false;
			m_ui_container [tf] ["attacker_info"] ["hero_name_lb"].text = m_report_param_aggression.m_source_dragon.m_name;
			m_ui_container [tf] ["attacker_info"] ["hero_lv_desc"].text = DocmData.GetEscLabel (6, m_report_param_aggression.m_source_dragon.m_level.ToString ());
			m_ui_container [tf] ["attacker_info"] ["hero_icon"].icon = m_report_param_aggression.m_source_dragon.m_icon_name;
			// The dragon has three display states, checked in this order. A true status flag wins
			// and hides the exp block, even for a max-level dragon. Otherwise max level shows
			// label 47166 in place of gained exp, and any other dragon shows its gained exp
			// through escape label 60.
			if (m_report_param_aggression.m_source_dragon_status) {
				m_ui_container [tf] ["attacker_info"] ["hero_status"].text = DocmData.GetLabel (38200);
				m_ui_container [tf] ["attacker_info"] ["hero_exp_root"].active = false;
			} else if (m_report_param_aggression.m_source_dragon.m_max_level) {
				m_ui_container [tf] ["attacker_info"] ["hero_exp_desc"].text = DocmData.GetLabel (47166);	
				m_ui_container [tf] ["attacker_info"] ["hero_status"].active = false;
			} else {
				m_ui_container [tf] ["attacker_info"] ["hero_exp_desc"].text = DocmData.GetEscLabel (60, Util.LongValueToCommaString (m_report_param_aggression.m_source_dragon.m_add_exp));
				m_ui_container [tf] ["attacker_info"] ["hero_status"].active = false;
			}
		} else {
			m_ui_container [tf] ["attacker_info"] ["no_hero_tab"].active = true;
			m_ui_container [tf] ["attacker_info"] ["have_hero_tab"].active = false;
		}
		//knight
		m_ui_container [tf] ["attacker_info"] ["knight_info"] ["knight_name_desc"].text = m_report_param_aggression.m_source_knight.m_name;
		m_ui_container [tf] ["attacker_info"] ["knight_info"] ["knight_lv_desc"].text = DocmData.GetEscLabel (6, m_report_param_aggression.m_source_knight.m_level.ToString ());
		m_ui_container [tf] ["attacker_info"] ["knight_info"] ["knight_icon"].icon = DataUtil.GetIconName (ICON_TYPE.KNIGHT_ICON_SMALL, m_report_param_aggression.m_source_knight.m_id);
		// A max-level knight shows label 38218 in green and hides the exp number. Otherwise label
		// 27 is shown in brown, followed by the gained exp in green.
		if (m_report_param_aggression.m_source_knight.m_max_level) {
			m_ui_container [tf] ["attacker_info"] ["knight_info"] ["knight_exp_add_lb"].text = DocmData.GetLabel (38218);
			m_ui_container [tf] ["attacker_info"] ["knight_info"] ["knight_exp_add_lb"].labelStyle = LabelStyle.Green24N;
			m_ui_container [tf] ["attacker_info"] ["knight_info"] ["knight_exp_add_desc"].active = false;
		} else {
			m_ui_container [tf] ["attacker_info"] ["knight_info"] ["knight_exp_add_lb"].text = DocmData.GetLabel (27);
			m_ui_container [tf] ["attacker_info"] ["knight_info"] ["knight_exp_add_lb"].labelStyle = LabelStyle.Brown24N;
			// The gain is prefixed with " +", so m_add_exp 1200 becomes " +1,200" if
			// LongValueToCommaString groups thousands with commas.
			m_ui_container [tf] ["attacker_info"] ["knight_info"] ["knight_exp_add_desc"].text = " +" + Util.LongValueToCommaString (m_report_param_aggression.m_source_knight.m_add_exp);
			m_ui_container [tf] ["attacker_info"] ["knight_info"] ["knight_exp_add_desc"].labelStyle = LabelStyle.Green24N;
		}
		// The fought, survived and killed lines all come from m_attacker_troop_result, each passed
		// as the single argument of its escape label. The wounded line is hidden on the attacker
		// side, and on the defender side further down.
		m_ui_container [tf] ["attacker_info"] ["fouget_lb"].text = DocmData.GetEscLabel (38021, Util.LongValueToCommaString (m_report_param_aggression.m_attacker_troop_result.m_raw_num));
		m_ui_container [tf] ["attacker_info"] ["survived_lb"].text = DocmData.GetEscLabel (38023, Util.LongValueToCommaString (m_report_param_aggression.m_attacker_troop_result.m_survive_num));
		m_ui_container [tf] ["attacker_info"] ["killed_lb"].text =  DocmData.GetEscLabel (38345, Util.LongValueToCommaString (m_report_param_aggression.m_attacker_troop_result.m_died_num));
		m_ui_container [tf] ["attacker_info"] ["wounded_lb"].active = false;
		//defender
		m_ui_container [tf] ["defender_info"] ["idol_status"].SetTab ();;
		// The defender name depends on the report type. Types 30, 33, 41 and 42 combine target
		// level and name through escape label 43, so level 5 and name "X" give the argument "5&X".
		// Types 32 and 34 show the bare target name. Every other type shows the full name,
		// alliance included when it has one, cut to 10 characters.
		if (m_report_detail.m_type == 30 || m_report_detail.m_type == 33 || m_report_detail.m_type == 41|| m_report_detail.m_type == 42) {
			m_ui_container [tf] ["defender_top_info_root"] ["defender_name"].text = DocmData.GetEscLabel (43,m_report_detail.m_target_wild_level+"&"+m_report_detail.m_target_user_name);
		} else if(m_report_detail.m_type == 32||m_report_detail.m_type == 34){
			m_ui_container [tf] ["defender_top_info_root"] ["defender_name"].text = m_report_detail.m_target_user_name;
		}else{
			m_ui_container [tf] ["defender_top_info_root"] ["defender_name"].text = UiUtil.ConstrainStringSafe(DataUtil.GetFullUserName(m_report_detail.m_target_user_name,m_report_detail.m_target_kindom_id,m_report_detail.m_target_alliance_name,!string.IsNullOrEmpty(m_report_detail.m_target_alliance_name)),10,true);
		}
		m_ui_container [tf] ["defender_info"] ["idol_status"] ["num_desc"].text = DocmData.GetEscLabel (86, m_report_detail.m_target_server_id + "&" + m_report_detail.m_target_coord.m_x + "&" + m_report_detail.m_target_coord.m_y);
		// The defender icon is chosen by report type. Type 22 converts the target city id to an
		// idol id. Types 30, 32, 33 and 34 use the monster icon for the wild type. Types 41 and 42
		// use a suffix built from wild type and level. Any other type leaves the icon as the row
		// already had it.
		if (m_report_detail.m_type ==  22){
			int idol_id = MapIdolModel.MapPosToIdolId (m_report_detail.m_target_city_id);
			m_ui_container [tf] ["defender_info"] ["idol_status"] ["player_icon"].icon = MapIdolModel.GetIconName (idol_id, m_report_detail.m_target_server_id);
		}else if (m_report_detail.m_type == 30 || m_report_detail.m_type == 33 ||m_report_detail.m_type == 32||m_report_detail.m_type == 34) {
			m_ui_container [tf] ["defender_info"] ["idol_status"] ["player_icon"].icon = DataUtil.GetIconName (ICON_TYPE.MAP_MONSTER_ICON, m_report_detail.m_target_wild_type);
		}else if(m_report_detail.m_type == 41||m_report_detail.m_type == 42){
			string suffix = MapModel.GetTombTextureSuffix(m_report_detail.m_target_wild_type, m_report_detail.m_target_wild_level);
			m_ui_container [tf] ["defender_info"] ["idol_status"] ["player_icon"].icon = DataUtil.GetIconName (ICON_TYPE.MAP_MONSTER_ICON,suffix);
		}
		m_ui_container [tf] ["defender_info"] ["idol_status"] ["kingdom_desc"].text = m_report_detail.m_target_server_name;
		m_ui_container [tf] ["defender_info"] ["idol_status"] ["force_lb"].text = DocmData.GetLabel (28110) + ":";
		// The defender force uses the same sign flip as the attacker's: a negative stored
		// difference is displayed as a positive number.
		m_ui_container [tf] ["defender_info"] ["idol_status"] ["force_desc"].text = Util.LongValueToCommaString (m_report_param_aggression.m_defender_troop_result.m_force_diff * -1l);
		if (attacker_troop_dead_num != 0) {
			m_ui_container [tf] ["defender_info"] ["idol_status"] ["troop_lost_desc"].text = Util.LongValueToCommaString(idol_troop_dead_num);
		} else {
			m_ui_container [tf] ["defender_info"] ["idol_status"] ["troop_lost_desc"].text = Util.LongValueToCommaString(idol_troop_dead_num);
		}
		// With no surviving attackers (m_survive_num 0 or below) while m_is_active is true, the
		// defender side collapses. Force and the detail panel are hidden, the no-detail root is
		// shown and the bonus button is hidden. If m_is_active is false, even zero survivors get
		// the full detail panel in the else branch.
		if (m_report_param_aggression.m_attacker_troop_result.m_survive_num <= 0&&m_is_active) {
			m_ui_container [tf] ["defender_info"] ["idol_status"] ["top_info"] ["force_lb"].active = false;
			m_ui_container [tf] ["defender_info"] ["idol_status"] ["top_info"] ["force_desc"].active = false;
			m_ui_container [tf] ["defender_info"] ["idol_status"] ["top_info"] ["bg_root"] ["no_lost_troop_status"].active = true;
			m_ui_container [tf] ["defender_info"] ["idol_status"] ["top_info"] ["bg_root"] ["lost_troop_status"].active = false;
			m_ui_container [tf] ["defender_info"] ["idol_status"] ["detail_status_root"].active = false;
			m_ui_container [tf] ["defender_root"] ["idol_status"] ["troop_lost_info"].active = false;
			m_ui_container [tf] ["defender_info"] ["idol_status"] ["no_detail_status_root"].active = true;
			m_ui_container [tf] ["bonus_detail_btn"].active = false;
		} else {
			m_ui_container [tf] ["defender_info"] ["idol_status"] ["top_info"] ["force_lb"].active = true;
			m_ui_container [tf] ["defender_info"] ["idol_status"] ["top_info"] ["force_desc"].active = true;
			m_ui_container [tf] ["defender_info"] ["idol_status"] ["detail_status_root"].active = true;
			m_ui_container [tf] ["defender_info"] ["idol_status"] ["top_info"] ["bg_root"] ["no_lost_troop_status"].active = false;
			m_ui_container [tf] ["defender_info"] ["idol_status"] ["top_info"] ["bg_root"] ["lost_troop_status"].active = true;
			m_ui_container [tf] ["defender_root"] ["idol_status"] ["troop_lost_info"].active = true;
			m_ui_container [tf] ["defender_info"] ["idol_status"] ["no_detail_status_root"].active = false;
			//dragon
			if (m_report_param_aggression.m_target_dragon.m_has_dragon) {
				m_ui_container [tf] ["defender_info"] ["idol_status"] ["have_hero_tab"].active = true;
				m_ui_container [tf] ["defender_info"] ["idol_status"] ["no_hero_tab"].active = false;
				m_ui_container [tf] ["defender_info"] ["idol_status"] ["hero_name_lb"].text = m_report_param_aggression.m_target_dragon.m_name;
				m_ui_container [tf] ["defender_info"] ["idol_status"] ["hero_lv_desc"].text = DocmData.GetEscLabel (6, m_report_param_aggression.m_target_dragon.m_level.ToString ());
				m_ui_container [tf] ["defender_info"] ["idol_status"] ["hero_icon"].icon = m_report_param_aggression.m_target_dragon.m_icon_name;
			} else {
				m_ui_container [tf] ["defender_info"] ["idol_status"] ["have_hero_tab"].active = false;
				m_ui_container [tf] ["defender_info"] ["idol_status"] ["no_hero_tab"].active = true;
			}
			//knight
			if (m_report_param_aggression.m_target_knight.m_level == 0) {
				m_ui_container [tf] ["defender_info"] ["idol_status"] ["knight_info"] ["have_not_knight_status"].active = true;
				m_ui_container [tf] ["defender_info"] ["idol_status"] ["knight_info"] ["have_knight_status"].active = false;
			} else {
				m_ui_container [tf] ["defender_info"] ["idol_status"] ["knight_info"] ["have_not_knight_status"].active = false;
				m_ui_container [tf] ["defender_info"] ["idol_status"] ["knight_info"] ["have_knight_status"].active = true;
				// The icon id combines series and knight id. Series 3 with knight 12 gives
				// 3*1000+12 = 3012, so ids stay distinct per series only while the knight id is
				// below 1000.
				int knight_id = m_report_param_aggression.m_target_icon_series * 1000 + m_report_param_aggression.m_target_knight.m_id;
				m_ui_container [tf] ["defender_info"] ["idol_status"] ["knight_info"] ["have_knight_status"] ["knight_icon"].icon = DataUtil.GetIconName (ICON_TYPE.BLACK_KNIGHT_SQUARE, knight_id);
				m_ui_container [tf] ["defender_info"] ["idol_status"] ["knight_info"] ["have_knight_status"] ["knight_name_desc"].text = m_report_param_aggression.m_target_knight.m_name;
				m_ui_container [tf] ["defender_info"] ["idol_status"] ["knight_info"] ["have_knight_status"] ["knight_lv_desc"].text = DocmData.GetEscLabel (6, m_report_param_aggression.m_target_knight.m_level.ToString ());
			}
			m_ui_container [tf] ["defender_info"] ["idol_status"] ["fouget_lb"].text = DocmData.GetEscLabel (38021, Util.LongValueToCommaString (m_report_param_aggression.m_defender_troop_result.m_raw_num));
			m_ui_container [tf] ["defender_info"] ["idol_status"] ["survived_lb"].text = DocmData.GetEscLabel (38023, Util.LongValueToCommaString (m_report_param_aggression.m_defender_troop_result.m_survive_num));
			m_ui_container [tf] ["defender_info"] ["idol_status"] ["killed_lb"].text =  DocmData.GetEscLabel (38345, Util.LongValueToCommaString (m_report_param_aggression.m_defender_troop_result.m_died_num));
			m_ui_container [tf] ["defender_info"] ["idol_status"] ["wounded_num"].active = false;
			//buff
			if(m_report_param_aggression.m_source_total_buff.Count==0){
				m_ui_container [tf] ["bonus_detail_btn"].active = false;
			}
		}
		// Positioning runs only after every label and visibility flag above has been set.
		CalChildTransPos (tf);
	}

	private void SetScoutResourceInfoItem () {
		Transform tf = null;
		tf = m_item_pool.AddItem ("scout_resource_info_item");
		m_need_trans_list.Add (tf);
		NGUITools.SetActive (tf.gameObject, true);
		// The five resource labels read fixed positions 0 to 4 of m_resource_list, so the list
		// must hold at least five entries in that order, or indexing throws. The order is gold,
		// food, wood, rock, roal.
		m_ui_container [tf] ["scout_gold_Label"].text = Util.LongValueToString (m_report_param_scout.m_resource_list [0].m_own, 1, 0);
		m_ui_container [tf] ["scout_food_Label"].text = Util.LongValueToString (m_report_param_scout.m_resource_list [1].m_own, 1, 0);
		m_ui_container [tf] ["scout_wood_Label"].text = Util.LongValueToString (m_report_param_scout.m_resource_list [2].m_own, 1, 0);
		m_ui_container [tf] ["scout_rock_Label"].text = Util.LongValueToString (m_report_param_scout.m_resource_list [3].m_own, 1, 0);
		m_ui_container [tf] ["scout_roal_Label"].text = Util.LongValueToString (m_report_param_scout.m_resource_list [4].m_own, 1, 0);
		CalChildTransPos (tf);
	}

	private void SetScoutBuildingInfoItem () {
		Transform tf = null;
		tf = m_item_pool.AddItem ("scout_building_item");
		m_need_trans_list.Add (tf);
		NGUITools.SetActive (tf.gameObject, true);
		m_ui_container [tf] ["building_lv_title_lb"].text = DocmData.GetLabel (38035);
		// 36 is passed as the second argument of ObjInstantian.Init for the building rows.
		float font_height = 36f;
		int num = m_report_param_scout.m_building_list.Count;
		ObjInstantian scout_item = new ObjInstantian ();
		List<Transform> scout_item_list = new List<Transform> ();
		Transform scout_child_item = m_ui_container [tf] ["scout_item"].transform;
		Transform pool = m_ui_container [tf] ["scout_item_list"].transform;
		// Init binds the generator to the scout_item_list transform, and Instantiate then fills
		// scout_item_list with num new rows. The loop below indexes that list by building
		// position, so it relies on Instantiate returning at least m_building_list.Count entries.
		scout_item.Init (pool, font_height, 1.0f, 1, false);		
		scout_item.Instantiate (num, ref scout_item_list, true);
		for (int i = 0; i<m_report_param_scout.m_building_list.Count; i++) {
			// Each row gets a distinct name from its index, such as build_item_info0 and
			// build_item_info1.
			scout_item_list [i].name = "build_item_info" + i;
			scout_item_list [i].localScale = Vector3.one;
			Transform child_tf = scout_item_list [i];
			// Escape label 36 receives the building name and its extra string joined by '&'.
			m_ui_container [child_tf] ["info_desc_lb"].text = DocmData.GetEscLabel (36, m_report_param_scout.m_building_list [i].m_name + "&" + m_report_param_scout.m_building_list [i].m_extra_str);
		}
		m_ui_container [tf] ["no_building_desc"].active = false;
		// The background and title layout are adjusted only after all rows exist and are filled,
		// measured against scout_item_list, bg_top, title_info and info_root.
		UiUtil.SetBackgroundHeight (m_ui_container [tf] ["scout_item_list"].transform, m_ui_container [tf] ["bg_top"].transform, 20, 0,true,0);
		UiUtil.SetWidgetUpDown(m_ui_container [tf] ["title_info"].transform,m_ui_container [tf]["info_root"].transform,17f);
		CalChildTransPos (tf);
	}
	private void SetScoutDescItem () {
		Transform tf = null;
		tf = m_item_pool.AddItem ("scout_level_info");
		m_need_trans_list.Add (tf);
		NGUITools.SetActive (tf.gameObject, true);
		// Types 16, 35, 43 and 48 each get their own description, but only when m_target_user_id
		// is 0 or negative. Type 35 with user id 0 shows label 38528, while type 35 with user id 7
		// falls through to the default label 38109, as does any other type.
		if (m_report_detail.m_type == 16 && m_report_detail.m_target_user_id <= 0) {
			m_ui_container [tf] ["scout_desc"].text = DocmData.GetLabel (38470);
		} else if (m_report_detail.m_type == 35 && m_report_detail.m_target_user_id <= 0) {
			m_ui_container [tf] ["scout_desc"].text = DocmData.GetLabel (38528);
		}
		else if (m_report_detail.m_type == 43 && m_report_detail.m_target_user_id <= 0) {
			m_ui_container[tf]["scout_desc"].text = DocmData.GetLabel(38534);
		}else if (m_report_detail.m_type == 48 && m_report_detail.m_target_user_id <= 0) {
			m_ui_container[tf]["scout_desc"].text = DocmData.GetLabel(38535);
		}else{
			m_ui_container [tf] ["scout_desc"].text = DocmData.GetLabel (38109);
		}
		CalChildTransPos (tf);
	}

	/// <summary>
	/// Research reuses the building row prefab with a different title. Its rows are named
	/// research_item_info plus the index, and each pairs the research name with its level.
	/// </summary>
	private void SetScoutResearchInfoItem () {
		Transform tf = null;
		tf = m_item_pool.AddItem ("scout_building_item");
		m_need_trans_list.Add (tf);
		NGUITools.SetActive (tf.gameObject, true);
		m_ui_container [tf] ["building_lv_title_lb"].text = DocmData.GetLabel (38061);
		float font_height = 36f;
		int num = m_report_param_scout.m_research_list.Count;
		m_ui_container [tf] ["no_building_desc"].active = false;
		ObjInstantian scout_item = new ObjInstantian ();
		List<Transform> scout_item_list = new List<Transform> ();

		Transform scout_child_item = m_ui_container [tf] ["scout_item"].transform;
		Transform pool = m_ui_container [tf] ["scout_item_list"].transform;
		scout_item.Init (pool, font_height, 1.0f, 1, false);		
		// Rows are created from m_research_list.Count, and the loop below walks the same list, so
		// row i always shows research entry i.
		scout_item.Instantiate (num, ref scout_item_list, true);
		for (int i = 0; i<m_report_param_scout.m_research_list.Count; i++) {
			scout_item_list [i].name = "research_item_info" + i;
			scout_item_list [i].localScale = Vector3.one;
			Transform child_tf = scout_item_list [i];
			m_ui_container [child_tf] ["info_desc_lb"].text = DocmData.GetEscLabel (36, m_report_param_scout.m_research_list [i].m_name + "&" + m_report_param_scout.m_research_list [i].m_level);
		}
		UiUtil.SetBackgroundHeight (m_ui_container [tf] ["scout_item_list"].transform, m_ui_container [tf] ["bg_top"].transform, 20, 0,true,0);
		UiUtil.SetWidgetUpDown(m_ui_container [tf] ["title_info"].transform,m_ui_container [tf]["info_root"].transform,17f);
		CalChildTransPos (tf);
	}

	private void SetScoutDefendsInfoItem () {
		Transform tf = null;
		tf = m_item_pool.AddItem ("army_list_info_item");
		m_need_trans_list.Add (tf);
		NGUITools.SetActive (tf.gameObject, true);
		// Type 40 gets title 38536 for the wall list; every other report type uses 38032.
		if (m_report_detail.m_type == 40) {
			m_ui_container [tf] ["army_list_troops_title_lb"].text = DocmData.GetLabel (38536);
		} else {
			m_ui_container [tf] ["army_list_troops_title_lb"].text = DocmData.GetLabel (38032);
		}

		Transform army_all_troops = m_ui_container [tf] ["army_list_troops_info"].transform;
		float scout_item_width = 220f;
		float scout_item_height = 160f;
		ObjInstantian scout_item = new ObjInstantian ();
		List<Transform> scout_item_list = new List<Transform> ();
		// Each wall entry gets one 220 by 160 cell, with 4 passed as the layout count. Instantiate
		// runs before the empty check, so an empty wall list creates no cells.
		scout_item.Init (m_ui_container [tf] ["arm_troops_list_item"].transform, scout_item_width, scout_item_height, 4, false);
		scout_item.Instantiate (m_report_param_scout.m_target_citywall_list.Count, ref scout_item_list, true);
		if (m_report_param_scout.m_target_citywall_list.Count <= 0) {
			m_ui_container [tf] ["no_troop_status"].active = true;
			m_ui_container [tf] ["have_troop_status"].active = false;
			m_ui_container [tf] ["no_troop_desc"].text = DocmData.GetLabel (38302);
		} else {
			m_ui_container [tf] ["no_troop_status"].active = false;
			m_ui_container [tf] ["have_troop_status"].active = true;
			// Walls are sorted in place on the report's own list, in descending order of tier*1000
			// minus display order: higher tier first, and within a tier, lower display order
			// first. Tier 3 order 2 gives 2998, tier 3 order 5 gives 2995, and tier 2 order 1
			// gives 1999, which is the order they appear in. A display order of 1000 or more would
			// cross into the next tier.
			m_report_param_scout.m_target_citywall_list.Sort ((TroopSize x, TroopSize y) => {
				return (y.m_tier * 1000 - y.m_display_order).CompareTo (x.m_tier * 1000 - x.m_display_order);
			});
			for (int i = 0; i < m_report_param_scout.m_target_citywall_list.Count; i++) {
				scout_item_list [i].name = "defend_list_troops_info" + i;
				scout_item_list [i].localScale = Vector3.one;
				Transform child_tf = scout_item_list [i];
				m_ui_container [child_tf] ["troop_bg"].icon=DataUtil.GetIconName(ICON_TYPE.ICON_SMALL_TEXTURE,45);
				m_ui_container [child_tf] ["troop_icon"].icon = m_report_param_scout.m_target_citywall_list[i].m_icon_name;
				// Tier for the type badge comes from the wall brief looked up by id, while the
				// category is fixed to defensive for every wall cell.
				CityWallBrief ar_data = CityWallModel.GetCityWallBrief (m_report_param_scout.m_target_citywall_list [i].m_id);
				UiUtil.SetTroopType (m_ui_container [child_tf] ["troop_type_icon"], TroopType.CATEGORY_DEFENSIVE, ar_data.m_tier, m_ui_container [child_tf] ["gem_root"].transform);
				// m_show_citywall_type decides how much of the count is revealed. NONE leaves the
				// label empty, UNIT uses GetTroopNumDesc, and EXACT shows the comma-formatted
				// number. Any other value leaves the label unchanged.
				switch (m_report_param_scout.m_show_citywall_type) {
				case ListModel.ShowTroopNumType.NONE:
					m_ui_container [child_tf] ["item_num_desc"].text = string.Empty;
					break;
				case ListModel.ShowTroopNumType.UNIT:
					m_ui_container [child_tf] ["item_num_desc"].text = DataUtil.GetTroopNumDesc (m_report_param_scout.m_target_citywall_list [i].m_num);
					break;
				case ListModel.ShowTroopNumType.EXACT:
					m_ui_container [child_tf] ["item_num_desc"].text = Util.LongValueToCommaString (m_report_param_scout.m_target_citywall_list [i].m_num);
					break;
				default:
					break;
				}
			}
			// Layout is adjusted only when cells were built; the empty case skips straight to
			// positioning.
			UiUtil.SetBackgroundHeight (m_ui_container [tf] ["arm_troops_list_item"].transform, m_ui_container [tf] ["bg_top"].transform, 20, 0,true,0);
			UiUtil.SetWidgetUpDown(m_ui_container [tf] ["scout_title_info"].transform,m_ui_container [tf]["info_root"].transform,17f);
		}
		CalChildTransPos (tf);
	}

	/// <summary>
	/// The rough wall view hides the cell grid and shows only a one-line text in the no-troop
	/// panel, whether walls exist or not. With walls present, the text is their total from
	/// GetTroopSum passed through GetTroopNumDesc into label 33139. Without walls it is label
	/// 38302.
	/// </summary>
	private void SetScoutDefendsRough () {
		Transform tf = null;
		tf = m_item_pool.AddItem ("army_list_info_item");
		m_need_trans_list.Add (tf);
		NGUITools.SetActive (tf.gameObject, true);
		m_ui_container [tf] ["army_list_troops_title_lb"].text = DocmData.GetLabel (38032);
		m_ui_container [tf] ["army_list_troops_info"].active = false;
		m_ui_container [tf] ["no_troop_desc"].active = true;
		if (m_report_param_scout.m_target_citywall_list.Count > 0) {
			m_ui_container [tf] ["no_troop_status"].active = true;
			m_ui_container [tf] ["have_troop_status"].active = false;
			int troop_sum = ReportModel.GetTroopSum (m_report_param_scout.m_target_citywall_list);
			m_ui_container [tf] ["no_troop_desc"].text = DocmData.GetEscLabel (33139, DataUtil.GetTroopNumDesc (troop_sum));
		} else {
			m_ui_container [tf] ["no_troop_status"].active = true;
			m_ui_container [tf] ["have_troop_status"].active = false;
			m_ui_container [tf] ["no_troop_desc"].text = DocmData.GetLabel (38302);
		}
		CalChildTransPos (tf);
	}

	private void SetScoutArmyRough () {
		Transform tf = null;
		tf = m_item_pool.AddItem ("army_list_info_item");
		m_need_trans_list.Add (tf);
		NGUITools.SetActive (tf.gameObject, true);
		// Types 21, 29, 31 and 40 get title 38418; all other types use 38011. The same split is
		// repeated in the reinforcement and detailed army rows.
		if (m_report_detail.m_type == 21 || m_report_detail.m_type == 29 || m_report_detail.m_type == 31|| m_report_detail.m_type == 40) {
			m_ui_container [tf] ["army_list_troops_title_lb"].text = DocmData.GetLabel (38418);
		} else {
			m_ui_container [tf] ["army_list_troops_title_lb"].text = DocmData.GetLabel (38011);
		}
		m_ui_container [tf] ["army_list_troops_info"].active = false;
		m_ui_container [tf] ["no_troop_desc"].active = true;
		// As in the wall summary, both branches keep the no-troop panel visible and differ only in
		// text: the summed target troops in label 33140, or label 38303 when the list is empty.
		if (m_report_param_scout.m_target_troop_list.Count > 0) {
			int troop_sum = ReportModel.GetTroopSum (m_report_param_scout.m_target_troop_list);
			m_ui_container [tf] ["no_troop_desc"].text = DocmData.GetEscLabel (33140, DataUtil.GetTroopNumDesc (troop_sum));
			m_ui_container [tf] ["no_troop_status"].active = true;
			m_ui_container [tf] ["have_troop_status"].active = false;
		} else {
			m_ui_container [tf] ["no_troop_desc"].text = DocmData.GetLabel (38303);
			m_ui_container [tf] ["no_troop_status"].active = true;
			m_ui_container [tf] ["have_troop_status"].active = false;
		}
		CalChildTransPos (tf);
	}

	/// <summary>
	/// Same layout and title rule as the rough army row, but totals m_reinforce_troop_list instead
	/// of the target troops.
	/// </summary>
	private void SetScoutReinforceRough () {
		Transform tf = null;
		tf = m_item_pool.AddItem ("army_list_info_item");
		m_need_trans_list.Add (tf);
		NGUITools.SetActive (tf.gameObject, true);
		if (m_report_detail.m_type == 21 || m_report_detail.m_type == 29 || m_report_detail.m_type == 31|| m_report_detail.m_type == 40) {
			m_ui_container [tf] ["army_list_troops_title_lb"].text = DocmData.GetLabel (38418);
		} else {
			m_ui_container [tf] ["army_list_troops_title_lb"].text = DocmData.GetLabel (38011);
		}
		m_ui_container [tf] ["army_list_troops_info"].active = false;
		m_ui_container [tf] ["no_troop_desc"].active = true;
		if (m_report_param_scout.m_reinforce_troop_list.Count > 0) {
			int troop_sum = ReportModel.GetTroopSum (m_report_param_scout.m_reinforce_troop_list);
			m_ui_container [tf] ["no_troop_desc"].text = DocmData.GetEscLabel (33140, DataUtil.GetTroopNumDesc (troop_sum));
			m_ui_container [tf] ["no_troop_status"].active = true;
			m_ui_container [tf] ["have_troop_status"].active = false;
		} else {
			m_ui_container [tf] ["no_troop_desc"].text = DocmData.GetLabel (38303);
			m_ui_container [tf] ["no_troop_status"].active = true;
			m_ui_container [tf] ["have_troop_status"].active = false;
		}
		CalChildTransPos (tf);
	}


	/// <summary>
	/// The detailed army grid mirrors the wall grid. It has one 220 by 160 cell per target troop,
	/// four per row count, with the display mode taken from m_show_troop_type instead of
	/// m_show_citywall_type.
	/// </summary>
	private void SetScoutArmyInfoItemContent () {
		Transform tf = null;
		tf = m_item_pool.AddItem ("army_list_info_item");
		m_need_trans_list.Add (tf);
		NGUITools.SetActive (tf.gameObject, true);
		if (m_report_detail.m_type == 21 || m_report_detail.m_type == 29 || m_report_detail.m_type == 31 || m_report_detail.m_type == 40) {
			m_ui_container [tf] ["army_list_troops_title_lb"].text = DocmData.GetLabel (38418);
		} else {
			m_ui_container [tf] ["army_list_troops_title_lb"].text = DocmData.GetLabel (38011);
		}

		Transform army_all_troops = m_ui_container [tf] ["army_list_troops_info"].transform;
		float scout_item_width = 220f;
		float scout_item_height = 160f;
		float original_pos_x = army_all_troops.localPosition.x;
		float original_pos_y = army_all_troops.localPosition.y;
		ObjInstantian scout_item = new ObjInstantian ();
		List<Transform> scout_item_list = new List<Transform> ();
		scout_item.Init(m_ui_container[tf]["arm_troops_list_item"].transform,scout_item_width,scout_item_height,4,false);
		// troops refers to the report's own list. The loop below reads through troops after
		// SortTroop, so whatever order or list SortTroop leaves in it is what gets displayed.
		List<TroopSize> troops = m_report_param_scout.m_target_troop_list;
		scout_item.Instantiate (troops.Count, ref scout_item_list, true);
		if (troops.Count <= 0) {
			m_ui_container [tf] ["no_troop_status"].active = true;
			m_ui_container [tf] ["have_troop_status"].active = false;
			m_ui_container [tf] ["no_troop_desc"].text = DocmData.GetLabel (38303);
		} else {
			m_ui_container [tf] ["no_troop_status"].active = false;
			m_ui_container [tf] ["have_troop_status"].active = true;
			DataUtil.SortTroop (ref troops);
			for (int i = 0; i<troops.Count; i++) {
				scout_item_list [i].name = "army_list_troops_info" + i;
				scout_item_list [i].localScale = Vector3.one;
				Transform child_tf = scout_item_list [i];
				m_ui_container [child_tf] ["troop_bg"].icon=DataUtil.GetIconName(ICON_TYPE.ICON_SMALL_TEXTURE,64);
				m_ui_container [child_tf] ["troop_icon"].icon = troops [i].m_icon_name;
				// Unlike the wall cells, the badge category comes from each troop entry, and only
				// the tier is looked up from TrainModel by troop id.
				TroopBrief troop_data = TrainModel.GetTroopBriefSimpleById (troops [i].m_id);
				UiUtil.SetTroopType (m_ui_container [child_tf] ["troop_type_icon"], troops [i].m_category, troop_data.m_tier, m_ui_container [child_tf] ["gem_root"].transform);
				// NONE hides the count, UNIT shows GetTroopNumDesc's text, and EXACT shows the
				// comma-formatted number. Any other value leaves whatever the cell label already
				// held.
				switch (m_report_param_scout.m_show_troop_type) {
				case ListModel.ShowTroopNumType.NONE:
					m_ui_container [child_tf] ["item_num_desc"].text = string.Empty;
					break;
				case ListModel.ShowTroopNumType.UNIT:
					m_ui_container [child_tf] ["item_num_desc"].text = DataUtil.GetTroopNumDesc (troops [i].m_num);
					break;
				case ListModel.ShowTroopNumType.EXACT:
					m_ui_container [child_tf] ["item_num_desc"].text = Util.LongValueToCommaString (troops [i].m_num);
					break;
				default:
					break;
				}
			}

			// As with walls, background and title layout are only adjusted when at least one troop
			// cell was built.
			UiUtil.SetBackgroundHeight (m_ui_container [tf] ["arm_troops_list_item"].transform, m_ui_container [tf] ["bg_top"].transform, 20, 0,true,0);
			UiUtil.SetWidgetUpDown(m_ui_container [tf] ["scout_title_info"].transform,m_ui_container [tf]["info_root"].transform,17f);
		}
		CalChildTransPos (tf);
	}
}
