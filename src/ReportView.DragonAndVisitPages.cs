/*
 * Builds and refreshes the report window's paged lists for transport, peace-time, dragon-attack
 * and visit reports. Opening a page stores the incoming DetailReportList in the shared field
 * m_detail_report_list, sets the page buttons and the drag row text, and hands the list a plan of
 * row frames: a banner, one row per loaded report, and a drag row while more reports remain. The
 * row fillers SetDragonFightValue and SetVisitValue take a row transform and index and read that
 * same field, so it must be assigned before the list is built. AddMoreDragonFightReport and
 * AddMoreVisitReport broadcast a request with an empty Hashtable, and the view_add_more_* handlers
 * take a table with refresh_flag and the grown list, then rebuild the matching list. The
 * Drag/Release methods swap the drag row's text between labels 38206 and 38173.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public partial class ReportView : WindowBaseView
{
	/// <summary>
	/// Rebuilds the transport list after more reports arrive. hash_param must hold a bool under
	/// "refresh_flag" (a missing key unboxes null and throws) and, when that bool is true, the
	/// grown list under "detail_report_list"; when it is false nothing is touched.
	/// </summary>
	private void view_add_more_transport_report (Hashtable hash_param)
	{
		bool refresh_flag = (bool)hash_param["refresh_flag"];
		if (refresh_flag) {
			// The drag row text goes back to label 38166 before the rows are rebuilt, replacing
			// the drag or release text set while the list was pulled.
			m_ui_container ["transport_page"]["drag_item"]["drag_desc"].text = DocmData.GetLabel (38166);
			// Replaces the shared list that every page and row filler in this class reads, so the
			// rows built next see the new reports.
			m_detail_report_list = (DetailReportList)hash_param ["detail_report_list"];
			// The frame plan is a list of prefab names, one per row: the banner first, then one
			// report row per loaded report.
			List<string> frames = new List<string> ();
			frames.Add ("detail_report_bg_icon");
			for (int i = 0; i < m_detail_report_list.m_report_detail_list.Count; i++) {
				frames.Add ("report_list_item");
			}
			// A drag row is offered only while fewer reports are loaded than m_sum reports exist;
			// for example 10 of 25 adds it, 25 of 25 leaves it out.
			if (m_detail_report_list.m_report_detail_list.Count < m_detail_report_list.m_sum) {
				frames.Add ("drag_item");
			}
			// Passes false here, while the page-opening method view_dragon_attack_page passes true
			// for the same call.
			m_transport_list.SetItemListByMaxIdx (frames, false);
		}		
	}

	/// <summary>
	/// Sets label 38206 on the peace-time list's drag row. Rows are matched by a name that contains
	/// "drag_item" and by being active; the loop stops at the first match, so at most one row
	/// changes, and an empty list or a hidden drag row changes nothing.
	/// </summary>
	public void ReportDragPeaceTimeStatus ()
	{
		List<Transform> peace_time_list_item = m_peace_time_list.GetTransfromList ();
		for (int i = 0; i < peace_time_list_item.Count; i++) {
			Transform list_tran = peace_time_list_item [i];
			if (list_tran.name.Contains ("drag_item") && list_tran.gameObject.activeSelf) {
				m_ui_container [list_tran]["drag_desc"].text = DocmData.GetLabel (38206);
				break;
			}
		}
	}

	/// <summary>
	/// Same search as ReportDragPeaceTimeStatus, but writes label 38173 into the first active drag
	/// row of the peace-time list.
	/// </summary>
	public void ReportReleasePeaceTimeStatus ()
	{
		List<Transform> peace_time_list_item = m_peace_time_list.GetTransfromList ();
		for (int i = 0; i < peace_time_list_item.Count; i++) {
			Transform list_tran = peace_time_list_item [i];
			if (list_tran.name.Contains ("drag_item") && list_tran.gameObject.activeSelf) {
				m_ui_container [list_tran]["drag_desc"].text = DocmData.GetLabel (38173);
				break;
			}
		}
	}

	/// <summary>
	/// Peace-time counterpart of view_add_more_transport_report. It takes the same hash keys and
	/// builds the same frame plan, and it writes the 38166 text on the peace_time_page drag row.
	/// </summary>
	private void view_add_more_peace_time_report (Hashtable hash_param)
	{
		bool refresh_flag = (bool)hash_param["refresh_flag"];
		if (refresh_flag) {
			UITransform peace_time_drag = m_ui_container ["peace_time_page"]["drag_item"];
			peace_time_drag ["drag_desc"].text = DocmData.GetLabel (38166);
			// The shared field is replaced before SetItemListByMaxIdx, so rows filled during the
			// rebuild see the new reports.
			m_detail_report_list = (DetailReportList)hash_param ["detail_report_list"];
			List<string> frames = new List<string> ();
			frames.Add ("detail_report_bg_icon");
			for (int i = 0; i < m_detail_report_list.m_report_detail_list.Count; i++) {
				frames.Add ("report_list_item");
			}
			if (m_detail_report_list.m_report_detail_list.Count < m_detail_report_list.m_sum) {
				frames.Add ("drag_item");
			}
			m_peace_time_list.SetItemListByMaxIdx (frames, false);
		}	
	}

	/// <summary>
	/// Dragon-attack counterpart of the add-more handlers. It resets the drag text, swaps in the
	/// grown list and rebuilds m_dragon_fight_list with the banner, the report rows and, if reports
	/// remain, the drag row.
	/// </summary>
	private void view_add_more_dragon_attack_report (Hashtable hash_param)
	{
		bool refresh_flag = (bool)hash_param["refresh_flag"];
		if (refresh_flag) {
			UITransform dragon_fight_drag = m_ui_container ["dragon_attack_page"]["drag_item"];
			dragon_fight_drag ["drag_desc"].text = DocmData.GetLabel (38166);
			m_detail_report_list = (DetailReportList)hash_param ["detail_report_list"];
			List<string> frames = new List<string> ();
			frames.Add ("detail_report_bg_icon");
			for (int i = 0; i < m_detail_report_list.m_report_detail_list.Count; i++) {
				frames.Add ("report_list_item");
			}
			if (m_detail_report_list.m_report_detail_list.Count < m_detail_report_list.m_sum) {
				frames.Add ("drag_item");
			}
			m_dragon_fight_list.SetItemListByMaxIdx (frames, false);
		}	
	}

	/// <summary>
	/// Opens the dragon-attack page. The list arrives under the key "m_detail_report_list" here,
	/// while the add-more handlers read "detail_report_list". "new_report" is the count of reports
	/// to flag as new, and "status" picks between a paged view and a plain view.
	/// </summary>
	public void view_dragon_attack_page (Hashtable hash_param)
	{
		m_page_tab.SetTab (m_ui_container ["dragon_attack_page"].transform);
		// Sets the dead marker icon on the container's dragon_contrast_info_item each time the
		// page opens, before any rows are built.
		IconCtrl.LoadIcon (m_ui_container ["dragon_contrast_info_item"]["defender_info"]["dead_sp"].transform, 
		                   DataUtil.GetIconName (ICON_TYPE.ICON_SMALL_TEXTURE, 48), false);
		m_detail_report_list = (DetailReportList)hash_param ["m_detail_report_list"];
		// Read by SetDragonFightValue: rows whose report index is below this count show the new
		// marker.
		m_new_report_num = (int)hash_param ["new_report"];
		// When the table has no "status", the field keeps whatever value an earlier call left, and
		// that value also drives the share button hiding in SetDragonFightValue.
		if (hash_param.ContainsKey ("status")) {
			status = (int)hash_param ["status"];
		}
		string tab_name = "dragon_attack_page";
		m_ui_container [tab_name] ["page_status"].SetTab ();
		List<string> list_frames = new List<string> ();
		// Status 0 is the paged view. It gets last/next page buttons, sends the read call for the
		// shown reports, and may get a drag row. Any other status shows only the banner and report
		// rows, and switches to the gem_title_root tab instead.
		if (status == 0) {
			// Both "idx" and "cache_report_list" are read only on this path, so callers passing
			// another status need not supply them.
			int curIdx = (int)hash_param ["idx"];
			List<ReportBrief> cache_report_list = (List<ReportBrief>)hash_param ["cache_report_list"];
			if (IsLastPageBtnShouldShow (curIdx, cache_report_list)) {
				SetLastPageBtn (tab_name, true);
			} else {
				SetLastPageBtn (tab_name, false);
			}
			if (IsNextPageBtnShouldShow (curIdx, cache_report_list)) {
				SetNextPageBtn (tab_name, true);
			} else {
				SetNextPageBtn (tab_name, false);
			}
			// Collects the id of every report on this page and passes them to
			// ReportModel.DetailReportListRead under the dragon-attack type.
			List<long> report_id_list = new List<long> ();
			for (int i = 0; i < m_detail_report_list.m_report_detail_list.Count; i++) {
				report_id_list.Add (m_detail_report_list.m_report_detail_list [i].m_id);
			}
			ReportModel.DetailReportListRead ((int)DetailReportType.DRT_DRAGON_ATTACK, 
			                                  report_id_list);

			list_frames.Add ("detail_report_bg_icon");
			for (int i = 0; i < m_detail_report_list.m_report_detail_list.Count; i++) {
				list_frames.Add ("report_list_item");
			}
			if (m_detail_report_list.m_report_detail_list.Count < m_detail_report_list.m_sum) {
				list_frames.Add ("drag_item");
			}
			// The drag row starts with label 38206, the same text ReportDragDragonFightStatus
			// sets.
			m_ui_container [tab_name]["drag_item"]["drag_desc"].text = DocmData.GetLabel (38206);
		} else {
			list_frames.Add ("detail_report_bg_icon");
			for (int i = 0; i < m_detail_report_list.m_report_detail_list.Count; i++) {
				list_frames.Add ("report_list_item");
			}
			m_ui_container [tab_name] ["gem_title_root"].SetTab ();

		}
		// Passes true here, where the add-more handler passes false. Rows are then filled by
		// SetDragonFightValue with their row index.
		m_dragon_fight_list.SetItemListByMaxIdx (list_frames, true);
		// The page title is set last, after the list is laid out, and is the same on both status
		// paths.
		m_ui_container [tab_name] ["mail_page_title"].text = DocmData.GetLabel (38365);
	}

	/// <summary>
	/// Fills one row of the dragon-attack list. The row's name picks its kind: the banner, the drag
	/// row, or a report row. A report row picks one of three layouts: no damage, challenger kill,
	/// or full fight. It then fits the row background to that layout.
	/// </summary>
	public void SetDragonFightValue (Transform trans, int idx)
	{
		// Row 0 of the list is the banner, so the row index is one ahead of the report index: row
		// 1 shows report 0, row 3 shows report 2.
		idx--;
		if (trans.name.Equals ("detail_report_bg_icon")) {
			UITransform ut_bg_icon = m_ui_container [trans]["detail_report_bg_icon"];
			ut_bg_icon.icon = DataUtil.GetIconName (ICON_TYPE.REPORT_ILLUST, 29);
		} else if (trans.name.Equals ("drag_item")) {
			// Once every report has been loaded (count equals m_sum), the page's drag row is
			// hidden. The return skips the report-row code below for this row.
			if (m_detail_report_list.m_report_detail_list.Count == m_detail_report_list.m_sum) {
				m_ui_container ["dragon_attack_page"]["drag_item"].active = false;
			}
			return;
		} else {
			// The row's name is prefixed with the report index after the decrement, so the prefix
			// holds the report's position in m_report_detail_list, not the row number.
			trans.name = Util.AddParam (idx) + trans.name;
			ReportDetail report_detail = m_detail_report_list.m_report_detail_list [idx];
			ReportParamDragonAttack report_param = (ReportParamDragonAttack)report_detail.m_param;
			// A no-damage result takes the invaild_status layout even for a challenger report,
			// because this test comes first.
			if (report_detail.m_result == (int)BattleResult.BR_NO_DAMAGE) {
				UITransform ut = m_ui_container [trans]["invaild_status"];
				ut.SetTab ();

				// The first m_new_report_num reports get the new marker; with new_report 2,
				// reports 0 and 1 are flagged and report 2 is not.
				if (idx < m_new_report_num) {
					ut["report_new_root"].active = true;
				} else {
					ut["report_new_root"].active = false;
				}
				ut ["header_info_item"] ["detail_report_id_lb"].text = DocmData.GetEscLabel (38003, Util.LongValueToCommaString (report_detail.m_id));
				ut ["header_info_item"] ["detail_date_desc"].text = Util.GetMonthDayTime (report_detail.m_time);
				string wild_name = MapModel.TileName (report_detail.m_target_wild_type);
				ut ["header_info_item"] ["defender_name_desc"].text = DocmData.GetLabel (38355) + " " + wild_name;
				// Server id and coordinates are joined with "&" as the argument string of label
				// 86; server 12 at (300, 450) gives "12&300&450".
				string wild_location = UserData.GetServerId ().ToString () + "&" 
					+ report_detail.m_target_coord.m_x.ToString () + "&" + report_detail.m_target_coord.m_y.ToString ();
				ut ["header_info_item"] ["defender_pos_desc"].text = DocmData.GetEscLabel (86, wild_location);

				Transform content_tran = ut.transform;
				Transform background_tran = m_ui_container [trans]["background"].transform;
				// The background is fitted to the chosen layout, placed at y 187, and the row's
				// widget is then chained under it with a gap of 1. The same three steps close the
				// other two layouts.
				UiUtil.SetBackgroundHeight (content_tran, background_tran, 30, 5f);
				background_tran.localPosition = new Vector3 (0, 187f, 0);
				UiUtil.SetWidgetUpDown (m_ui_container [trans]["background"].transform, m_ui_container [trans]["widget"].transform, 1f);
			} else if (report_param.m_is_challenger_report) {
				UITransform ut = m_ui_container [trans]["killed_elite_monster_status"];
                ut.SetTab();

                if (idx < m_new_report_num)
                {
					ut["report_new_root"].active = true;
				} else {
					ut["report_new_root"].active = false;
				}
				ut ["header_info_item"] ["detail_report_id_lb"].text = DocmData.GetEscLabel (38003, Util.LongValueToCommaString (report_detail.m_id));
				ut ["header_info_item"] ["detail_date_desc"].text = Util.GetMonthDayTime (report_detail.m_time);
				// Name and level go together as "name&level" into label 60123, whose text then
				// goes into label 38024; name "Wolf" at level 5 is passed as "Wolf&5".
				string wild_name = MapModel.TileName (report_param.m_monster.m_wild_id) + 
					"&" + report_param.m_monster.m_level.ToString ();
				ut ["header_info_item"] ["defender_name_desc"].text = DocmData.GetEscLabel (38024, DocmData.GetEscLabel (60123, wild_name));
				string wild_location = UserData.GetServerId ().ToString () + "&" 
					+ report_detail.m_target_coord.m_x.ToString () + "&" + report_detail.m_target_coord.m_y.ToString ();
				ut ["header_info_item"] ["defender_pos_desc"].text = DocmData.GetEscLabel (86, wild_location);

				// The kill line reuses the variable with the bare tile name, without the level.
				wild_name = MapModel.TileName (report_param.m_monster.m_wild_id);
				ut ["monster_info_item"] ["killed_info_desc"].text = DocmData.GetEscLabel (38379, wild_name);

				// The block is shown when the challenger reward list is non-empty, and the items
				// drawn come from that list, so the row count follows it.
				if (report_param.m_challenger_reward_list.Count != 0) {
					ut ["challenger_rewards_info_item"].active = true;
					float item_padding = 70f;
					ut ["challenger_rewards_info_item"] ["challenger_rewards_info"].text = DocmData.GetLabel (38380);
					// A new ObjInstantian is made on every row fill and set up on the reward
					// container with 70 of padding; Instantiate fills reward_list_item with one
					// transform per reward.
					ObjInstantian obj_reward_list = new ObjInstantian ();
					List<Transform> reward_list_item = new List<Transform> ();
					obj_reward_list.Init (ut ["challenger_rewards_info_item"] ["challenger_reward_item_list"].transform, item_padding, 1, 1);
					List<Reward> my_reward_list = new List<Reward>();
					// The rewards are copied into a local list, and the loop reads both that copy
					// and the transforms by the same index j.
					my_reward_list.AddRange(report_param.m_challenger_reward_list);
					obj_reward_list.Instantiate (my_reward_list.Count, ref reward_list_item);
					for(int j = 0; j < my_reward_list.Count; ++j) {
						UITransform reward_item_tran = new UITransform(reward_list_item[j]);
						RewardUtil.SetReward(reward_item_tran["challenger_rewards_icon"].transform, my_reward_list[j], true);
						reward_item_tran["challenger_rewards_name_desc"].text = my_reward_list[j].m_name;
						reward_item_tran["challenger_rewards_num_desc"].text = DocmData.GetEscLabel(48, my_reward_list[j].m_num.ToString());
					}

					// Chains monster info, then the reward block (gap 10). Inside the block, the
					// title is chained to the item list, the separator line is sized to the item
					// list, and the title is chained to the line. Last, the share button is
					// chained under the block.
					Transform temp = ut ["monster_info_item"].transform;
					Transform last = ut ["challenger_rewards_info_item"].transform;
					Transform last2 = ut ["dragon_attack_share_btn"].transform;
					UiUtil.SetWidgetUpDown (temp, last, 10f);

					temp = ut ["luck_rewards_title_info"].transform;

					last = ut ["challenger_reward_item_list"].transform;
					UiUtil.SetWidgetUpDown (temp, last, 10f);
					
					temp = ut ["challenger_rewards_info_item"].transform;
					UiUtil.SetBackgroundHeight (ut ["challenger_rewards_info_item"] ["challenger_reward_item_list"].transform, 
					                            ut ["challenger_rewards_info_item"] ["line_sp"].transform, 32, 0);
					
					UiUtil.SetWidgetUpDown (ut ["challenger_rewards_info_item"] ["luck_rewards_title_info"].transform, 
					                        ut ["challenger_rewards_info_item"] ["line_sp"].transform, 0);
					
					UiUtil.SetWidgetUpDown (temp, last2, 10f);
				} else {
					// Without rewards, the share button is chained straight under the monster
					// info, so no empty space is left for the hidden block.
					ut ["challenger_rewards_info_item"].active = false;

					Transform temp = ut ["monster_info_item"].transform;
					Transform last = ut ["dragon_attack_share_btn"].transform;
					UiUtil.SetWidgetUpDown (temp, last, 10f);
				}

				// Status 1 hides the share button; this test is repeated for the full-fight
				// layout.
				if (status == 1) {
					ut ["dragon_attack_share_btn"].active = false;
				}

				Transform content_tran = ut.transform;
				Transform background_tran = m_ui_container [trans]["background"].transform;
				UiUtil.SetBackgroundHeight (content_tran, background_tran, 30, 5f);
				background_tran.localPosition = new Vector3 (0, 187f, 0);
				UiUtil.SetWidgetUpDown (m_ui_container [trans]["background"].transform, m_ui_container [trans]["widget"].transform, 1f);
			} else {
				// The full-fight layout compares monster and dragon and shows combo stats and
				// rewards by rate.
				UITransform ut = m_ui_container [trans]["vaild_status"];
                ut.SetTab();

                if (idx < m_new_report_num)
                {
					ut["report_new_root"].active = true;
				} else {
					ut["report_new_root"].active = false;
				}
				ut ["header_info_item"] ["detail_report_id_lb"].text = DocmData.GetEscLabel (38003, Util.LongValueToCommaString (report_detail.m_id));
				ut ["header_info_item"] ["detail_date_desc"].text = Util.GetMonthDayTime (report_detail.m_time);

				ut ["dragon_contrast_info_item"] ["defender_info"] ["monster_info"] ["defender_monster_icon"].icon = report_param.m_monster.m_icon_name;
				// A monster left with 0 current hp gets a black icon tint and the dead marker.
				if (report_param.m_monster.m_current_hp == 0) {
					ut ["dragon_contrast_info_item"] ["defender_info"] ["monster_info"] ["defender_monster_icon"].color = new Color (0, 0, 0);
					ut ["dragon_contrast_info_item"] ["defender_info"] ["monster_info"] ["dead_sp"].active = true;
				} else {
					ut ["dragon_contrast_info_item"] ["defender_info"] ["monster_info"] ["defender_monster_icon"].color = new Color (255, 255, 255);
					ut ["dragon_contrast_info_item"] ["defender_info"] ["monster_info"] ["dead_sp"].active = false;
				}
				// The bar's value comes from m_loss_hp_percent as given, while the lost-hp text is
				// worked out from m_loss_hp and m_total_hp, so the two come from different fields.
				float percent = report_param.m_monster.m_loss_hp_percent;
				double loss_percent = (double)(report_param.m_monster.m_loss_hp * 100.0 / report_param.m_monster.m_total_hp);
				// Truncates to two decimals rather than rounding: 1234 lost of 10000 gives 12.34.
				// A raw 12.3456 becomes 1234.56, then 1234, then 12.34, shown as "-12.34".
				loss_percent = (int)(loss_percent * 100.0) / 100.0f;
				ut ["dragon_contrast_info_item"] ["defender_info"] ["monster_info"] ["lose_hp_desc"].text = DocmData.GetEscLabel (5, "-" + loss_percent.ToString ("F2"));
				ut ["dragon_contrast_info_item"] ["defender_info"] ["monster_info"] ["defender_hp_progress_bar"].sliderValue = percent;
				double temp_percent = percent * 100;
				// The bar text is rounded, not truncated: a percent of 0.87654 becomes 87.654 and
				// then 87.65.
				temp_percent = Math.Round (temp_percent, 2);
				ut ["dragon_contrast_info_item"] ["defender_info"] ["monster_info"] ["defender_hp_progress_bar"] ["desc"].text = DocmData.GetEscLabel (5, temp_percent.ToString ());
				
				string wild_name = MapModel.TileName (report_param.m_monster.m_wild_id);
				// Tiles that IsWildWithoutLevel reports show the bare name; the others show name
				// and level through label 60123.
				if (MapModel.IsWildWithoutLevel (report_param.m_monster.m_wild_id)) {
					ut ["dragon_contrast_info_item"] ["defender_info"] ["monster_info"] ["defender_name_desc"].text = wild_name;
				} else {
					wild_name = wild_name + "&" + report_param.m_monster.m_level.ToString ();
					ut ["dragon_contrast_info_item"] ["defender_info"] ["monster_info"] ["defender_name_desc"].text = DocmData.GetEscLabel (60123, wild_name);
				}
				
				string wild_location = UserData.GetServerId ().ToString () + "&" 
					+ report_detail.m_target_coord.m_x.ToString () + "&" + report_detail.m_target_coord.m_y.ToString ();
				ut ["dragon_contrast_info_item"] ["defender_info"] ["monster_info"] ["defender_pos_desc"].text = DocmData.GetEscLabel (86, wild_location);

				ut ["dragon_contrast_info_item"] ["attacker_info"] ["dragon_info"] ["attacker_dragon_icon"].icon = report_param.m_dragon.m_icon_name;

				ut ["dragon_contrast_info_item"] ["attacker_info"] ["dragon_info"] ["exp_icon"].icon 
						= DataUtil.GetIconName (ICON_TYPE.REWARD, 44);
				// The multiplier icon and text appear only for a multiplier above 1; with 2, label
				// 107 gets "2".
				if (report_param.m_dragon.m_exp_mutli > 1) {
					ut ["dragon_contrast_info_item"] ["attacker_info"] ["dragon_info"] ["exp_mutli_icon"].active = true;
					ut ["dragon_contrast_info_item"] ["attacker_info"] ["dragon_info"] ["exp_mutli_icon"].icon 
							= DataUtil.GetIconName (ICON_TYPE.ICON_MISSING, 215);
					ut ["dragon_contrast_info_item"] ["attacker_info"] ["dragon_info"] ["mutli_lb"].text 
							= DocmData.GetEscLabel (107, report_param.m_dragon.m_exp_mutli.ToString ());
				} else {
					ut ["dragon_contrast_info_item"] ["attacker_info"] ["dragon_info"] ["exp_mutli_icon"].active = false;
				}
				// At max level the max-level tab is shown and no exp bar is filled. When that
				// report also has no level-up, the multiplier icon is hidden again, even if the
				// check above showed it.
				if (report_param.m_dragon.m_max_level) {
					ut ["dragon_contrast_info_item"] ["attacker_info"] ["dragon_info"] ["dragon_max_level_status"].SetTab ();
					if (report_param.m_dragon.m_lv_up) {
						ut ["dragon_contrast_info_item"] ["attacker_info"] ["dragon_info"] ["lv_up_root"].active = true;
					} else {
						ut ["dragon_contrast_info_item"] ["attacker_info"] ["dragon_info"] ["lv_up_root"].active = false;
						ut ["dragon_contrast_info_item"] ["attacker_info"] ["dragon_info"] ["exp_mutli_icon"].active = false;
					}
				} else {
					ut ["dragon_contrast_info_item"] ["attacker_info"] ["dragon_info"] ["dragon_normal_status"].SetTab ();
					long cur_exp = report_param.m_dragon.m_cur_exp;
					int dragon_level = report_param.m_dragon.m_level;
					// Exp needed for this level is the next level's value minus this level's value
					// from DragonModel.GetDragonLevelExp. If those are 5000 and 6200, need_exp is
					// 1200, and cur_exp 300 fills the bar to 0.25 with the text 300 over 1200.
					long need_exp = DragonModel.GetDragonLevelExp (dragon_level + 1) - DragonModel.GetDragonLevelExp (dragon_level);
					ut ["dragon_contrast_info_item"] ["attacker_info"] ["dragon_info"] ["dragon_normal_status"] ["attacker_exp_progress_bar"].sliderValue 
							= (float)cur_exp / (float)need_exp;
					ut ["dragon_contrast_info_item"] ["attacker_info"] ["dragon_info"] ["dragon_normal_status"] ["attacker_exp_progress_bar"] ["desc"].text 
							= Util.LongValueToCommaString (cur_exp) + "/" + Util.LongValueToCommaString (need_exp);
					int add_exp = report_param.m_dragon.m_add_exp;
					// Gains above 1,000,000 are shown in thousands with integer division:
					// 2,345,678 becomes 2345 with a "k" suffix; 1,000,000 itself is shown in full.
					if (add_exp > 1000000) {
						add_exp /= 1000;
						ut ["dragon_contrast_info_item"] ["attacker_info"] ["dragon_info"] ["dragon_normal_status"] ["exp_reward_desc"].text
								= "+" + Util.LongValueToCommaString (add_exp) + "k";
					} else {
						ut ["dragon_contrast_info_item"] ["attacker_info"] ["dragon_info"] ["dragon_normal_status"] ["exp_reward_desc"].text
								= "+" + Util.LongValueToCommaString (add_exp);
					}
					if (report_param.m_dragon.m_lv_up) {
						ut ["dragon_contrast_info_item"] ["attacker_info"] ["dragon_info"] ["lv_up_root"].active = true;
					} else {
						ut ["dragon_contrast_info_item"] ["attacker_info"] ["dragon_info"] ["lv_up_root"].active = false;
					}
				}
				// The variable is reused for the dragon's "name&level" argument to label 60123.
				wild_name = report_param.m_dragon.m_name + "&" + report_param.m_dragon.m_level.ToString ();
				ut ["dragon_contrast_info_item"] ["attacker_info"] ["dragon_info"] ["attacker_dragon_name_desc"].text 
						= DocmData.GetEscLabel (60123, wild_name);
				ut ["dragon_attack_effect_item"] ["effect_info"] ["live_status"] ["cur_bonus"] ["info_desc"].text = DocmData.GetEscLabel 
						(5, report_param.m_dragon_attack_info.m_cur_combo_attack_percent.ToString());

			// The next-combo bonus line is shown only while the monster still has hp; its text is
			// set below either way.
			if(report_param.m_monster.m_current_hp == 0)
			{
				ut ["dragon_attack_effect_item"] ["effect_info"] ["live_status"] ["next_bonus"].active = false;
			}
			else
			{
				ut ["dragon_attack_effect_item"] ["effect_info"] ["live_status"] ["next_bonus"].active = true;
			}

				ut [ "dragon_attack_effect_item"] [ "effect_info"] ["live_status"] ["next_bonus"] ["info_desc"].text = DocmData.GetEscLabel 
						(5, report_param.m_dragon_attack_info.m_next_combo_attack_percent.ToString ());
				ut [ "dragon_attack_effect_item"] [ "effect_info"] ["live_status"] ["normal_attack_num"] ["info_lb"].text = DocmData.GetEscLabel 
						(38360, report_param.m_dragon_attack_info.m_normal_attack_num.ToString ());
				// A crit count of 0 hides the crit line; otherwise the raw count is written
				// without a label.
				if (report_param.m_dragon_attack_info.m_crit_attack_num == 0) {
					ut [ "dragon_attack_effect_item"] [ "effect_info"] ["live_status"] ["crits_attack_num"].active = false;
				} else {
					ut [ "dragon_attack_effect_item"] [ "effect_info"] ["live_status"] ["crits_attack_num"]["info_desc"].text =  report_param.m_dragon_attack_info.m_crit_attack_num.ToString ();
				}
				ut [ "dragon_attack_effect_item"] [ "effect_info"] ["live_status"] ["cur_combo_num"] ["info_lb"].text
						= DocmData.GetEscLabel (38362, report_param.m_dragon_attack_info.m_cur_combo_num.ToString ());
				ut [ "dragon_attack_effect_item"] [ "effect_info"] ["live_status"] ["max_combo_num"] ["info_lb"].text 
						= DocmData.GetEscLabel (38363, report_param.m_dragon_attack_info.m_max_combo_num.ToString ());
				ut [ "dragon_attack_effect_item"] [ "effect_info"] ["live_status"] ["cur_al_bonus"] ["info_desc"].text = DocmData.GetEscLabel
						(5, report_param.m_dragon_attack_info.m_cur_al_combo_attack_percent.ToString ());
				// With no hp lost, the no-damage note replaces the rewards block and sits between
				// the effect block (gap 40) and the share button (gap 10). With hp lost, the share
				// button goes under the effect block with gap 35, and that chaining is redone
				// below when rewards are shown.
				if (report_param.m_monster.m_loss_hp == 0) {
					ut ["rewards_info_item"].active = false;
					ut ["no_damage_item"].active = true;
					Transform temp = ut [ "dragon_attack_effect_item"].transform;
					Transform last = ut ["no_damage_item"].transform;
					Transform last2 = ut ["dragon_attack_share_btn"].transform;
					UiUtil.SetWidgetUpDown (temp, last, 40f);
					UiUtil.SetWidgetUpDown (last, last2, 10f);
				} else {
					ut ["no_damage_item"].active = false;
					Transform temp = ut [ "dragon_attack_effect_item"].transform;
					Transform last = ut ["dragon_attack_share_btn"].transform;
					UiUtil.SetWidgetUpDown (temp, last, 35f);
				}
				// Rewards appear only when the dictionary has entries and damage was done; its
				// keys are rates and each key maps to that rate's rewards.
				if (report_param.m_reward_list_dic.Count > 0 && report_param.m_monster.m_loss_hp > 0) {
					int item_count = report_param.m_reward_list_dic.Keys.Count;
					ObjInstantian obj_instantian = new ObjInstantian ();
					List<Transform> transform_list = new List<Transform> ();
					//根据component以及堆叠方向初始化实例化信息
					obj_instantian.Init (ut ["reward_rate_item_list"].transform, 1f, 1, 1);
					//实例化N个对象
					obj_instantian.Instantiate (item_count, ref transform_list);
					List<int> rate_list = new List<int> (report_param.m_reward_list_dic.Keys);
					// Rates are sorted high to low, so the highest rate's row comes first.
					rate_list.Sort ((x, y) => y.CompareTo (x));
					for (int i = 0; i < item_count; i++) {
						int key = rate_list [i];
						// Keys are hundredths: 150 shows as "1.5" and 200 as "2" through label
						// 107.
						m_ui_container [transform_list [i]] ["reward_rate_info"] ["rate_lb"].text = DocmData.GetEscLabel (107, (key / 100.0f).ToString ("0.##"));
						List<DragonAttackRewardItem> reward_item_list = new List<DragonAttackRewardItem> (report_param.m_reward_list_dic [key]);
						if (reward_item_list.Count > 0) {
							float item_padding = 70f;
							// The section title is written on the layout (ut), not on the rate
							// row, so it is set again for each non-empty rate with the same text.
							ut ["generous_rewards_title_lb"].text = DocmData.GetLabel (38050);
							ObjInstantian obj_reward_list = new ObjInstantian ();
							List<Transform> reward_list_item = new List<Transform> ();
							//根据component以及堆叠方向初始化实例化信息
							obj_reward_list.Init (m_ui_container [transform_list [i]] ["reward_item_list"].transform, item_padding, 1, 1);
							//实例化N个对象
							obj_reward_list.Instantiate (reward_item_list.Count, ref reward_list_item);
							for (int j = 0; j < reward_item_list.Count; ++j) {
								UITransform reward_item_tran = new UITransform (reward_list_item [j]);
								RewardUtil.SetReward (reward_item_tran ["generous_rewards_icon"].transform, reward_item_list [j].m_reward, true);
								reward_item_tran ["generous_rewards_name_desc"].text = reward_item_list [j].m_reward.m_name;
								reward_item_tran ["generous_rewards_num_desc"].text = DocmData.GetEscLabel (48, reward_item_list [j].m_reward.m_num.ToString ());
								if(reward_item_list [j].m_is_drop_effect) {
									reward_item_tran ["special_rewards_sp"].active=true;
								} else {
									reward_item_tran ["special_rewards_sp"].active=false;
								}
							}
						}
						// A single rate of 100 hides the rate header and chains the item list to
						// the row's top widget. Otherwise the header is chained above the items.
						if (item_count == 1 && key == 100) {
							m_ui_container[transform_list[i]] ["reward_rate_info"].active=false;
							UiUtil.SetWidgetUpDown (m_ui_container[transform_list[i]] ["reward_item_list"].transform,
							                        m_ui_container[transform_list[i]] ["top_widget"].transform, 0f);
						}else {
							UiUtil.SetWidgetUpDown (m_ui_container[transform_list[i]] ["reward_rate_info"].transform,
							                        m_ui_container[transform_list[i]] ["reward_item_list"].transform, 0f);
						}
						// Each rate row after the first is chained under the row before it, with
						// no gap.
						if (i != 0) {
							UiUtil.SetWidgetUpDown (m_ui_container[transform_list[i-1]].transform,
							                        m_ui_container[transform_list[i]].transform, 0f);
						}

					}
					
					// Once all rate rows exist, this chains effect block, rewards block (36),
					// title and rate list (16), sizes the separator line to the list, chains the
					// title to the line, and puts the share button under the rewards block (10).
					Transform temp = ut [ "dragon_attack_effect_item"].transform;
					Transform last = ut ["rewards_info_item"].transform;
					UiUtil.SetWidgetUpDown (temp, last, 36f);
					
					temp = ut ["luck_rewards_title_info"].transform;
										
					last = ut ["reward_rate_item_list"].transform;
					UiUtil.SetWidgetUpDown (temp, last, 16f);
					
					temp = ut ["rewards_info_item"].transform;
					Transform last2 = ut ["dragon_attack_share_btn"].transform;
					UiUtil.SetBackgroundHeight (ut ["rewards_info_item"] ["reward_rate_item_list"].transform, 
					                            ut ["rewards_info_item"] ["line_sp"].transform, 32, 0);
					
					UiUtil.SetWidgetUpDown (ut ["rewards_info_item"] ["luck_rewards_title_info"].transform, 
					                        ut ["rewards_info_item"] ["line_sp"].transform, 0);
					UiUtil.SetWidgetUpDown (temp, last2, 10f);
				} else {
					ut ["rewards_info_item"].active = false;
				}
				if (status == 1) {
					ut ["dragon_attack_share_btn"].active = false;
				}

				Transform content_tran = ut.transform;
				Transform background_tran = m_ui_container [trans]["background"].transform;
				UiUtil.SetBackgroundHeight (content_tran, background_tran, 30, 5f);
				background_tran.localPosition = new Vector3 (0, 187f, 0);
				UiUtil.SetWidgetUpDown (m_ui_container [trans]["background"].transform, m_ui_container [trans]["widget"].transform, 1f);
			}

		}
	}

	/// <summary>
	/// Static, so it can be called without the view; it only broadcasts the action
	/// "action_add_more_dragon_attack_report" on "Report" with an empty table.
	/// </summary>
	public static void AddMoreDragonFightReport() {
		MsgManager.Broadcast (MsgHelper.Action ("Report", "action_add_more_dragon_attack_report"),
		                      new Hashtable());
	}

	/// <summary>
	/// Writes label 38206 into the first active row of the dragon-attack list whose name contains
	/// "drag_item", and stops there.
	/// </summary>
	public void ReportDragDragonFightStatus ()
	{
		List<Transform> dragon_fight_list_item = m_dragon_fight_list.GetTransfromList ();
		for (int i = 0; i < dragon_fight_list_item.Count; i++) {
			Transform list_tran = dragon_fight_list_item [i];
			if (list_tran.name.Contains ("drag_item") && list_tran.gameObject.activeSelf) {
				m_ui_container [list_tran]["drag_desc"].text = DocmData.GetLabel (38206);
				break;
			}
		}
	}
	
	/// <summary>
	/// Same search as ReportDragDragonFightStatus, but writes label 38173.
	/// </summary>
	public void ReportReleaseDragonFightStatus ()
	{
		List<Transform> dragon_fight_list_item = m_dragon_fight_list.GetTransfromList ();
		for (int i = 0; i < dragon_fight_list_item.Count; i++) {
			Transform list_tran = dragon_fight_list_item [i];
			if (list_tran.name.Contains ("drag_item") && list_tran.gameObject.activeSelf) {
				m_ui_container [list_tran]["drag_desc"].text = DocmData.GetLabel (38173);
				break;
			}
		}
	}

	/// <summary>
	/// Opens the visit page. Unlike the dragon-attack page it has no status branch: the page
	/// buttons, the read call and the drag text are always set. The banner is a fixed part of the
	/// page rather than a row.
	/// </summary>
	public void view_visit_page(Hashtable hash_param)
	{
		m_page_tab.SetTab (m_ui_container ["visit_page"].transform);
		m_ui_container ["visit_page"]["page_status"].SetTab ();
		m_detail_report_list = (DetailReportList)hash_param["m_detail_report_list"];
		int curIdx = (int)hash_param ["idx"];
		List<ReportBrief> cache_report_list = (List<ReportBrief>)hash_param ["cache_report_list"];
		string tab_name = "visit_page";
		// Page buttons depend on "idx" within "cache_report_list", both required in hash_param.
		if (IsLastPageBtnShouldShow (curIdx, cache_report_list)) {
			SetLastPageBtn (tab_name, true);
		} else {
			SetLastPageBtn (tab_name, false);
		}
		if (IsNextPageBtnShouldShow (curIdx, cache_report_list)) {
			SetNextPageBtn (tab_name, true);
		} else {
			SetNextPageBtn (tab_name, false);
		}
		List<long> report_id_list = new List<long> ();
		for (int i = 0; i < m_detail_report_list.m_report_detail_list.Count; i++) {
			report_id_list.Add (m_detail_report_list.m_report_detail_list[i].m_id);
		}
		// The list is sized by report count alone, so row index equals report index in
		// SetVisitValue; it is laid out before the read call and before the labels below are set.
		m_visit_report_list.SetLayerMaxIdx (m_detail_report_list.m_report_detail_list.Count, true);
		ReportModel.DetailReportListRead ((int)DetailReportType.DRT_VISIT_RESOURCE_LAND, 
		                                  report_id_list);
		m_ui_container [tab_name] ["mail_page_title"].text = DocmData.GetLabel (38323);
		m_ui_container [tab_name] ["detail_report_bg_icon"].icon = DataUtil.GetIconName (ICON_TYPE.REPORT_ILLUST, 18);
		// The drag row starts with label 38206, the same text VisitReportDragStatus sets.
		m_ui_container [tab_name] ["drag_item"] ["drag_desc"].text = DocmData.GetLabel (38206);
	}
	/// <summary>
	/// Fills one row of the visit list (no banner row: row i is report i): the other side of the
	/// visit and where it stands, and what the visit brought, worded as the report brief words it.
	/// Category 2 is a visit that the player received, so the visitor is the source; otherwise the
	/// player visited the target.
	/// </summary>
	public void SetVisitValue (Transform trans, int idx)
	{
		// The index in the name lets the row's buttons find their report.
		trans.name = Util.AddParam (idx) + trans.name;
		ReportDetail report_detail = m_detail_report_list.m_report_detail_list [idx];
		ReportParamVisit report_param = (ReportParamVisit)report_detail.m_param;
		UITransform ut = m_ui_container [trans];
		ut ["header_info_item"] ["detail_report_id_lb"].text = DocmData.GetEscLabel (38003, Util.LongValueToCommaString (report_detail.m_id));
		ut ["header_info_item"] ["detail_date_desc"].text = Util.GetMonthDayTime (report_detail.m_time);
		if (report_detail.m_category == 2) {
			ut ["player_icon"].icon = DataUtil.GetIconName (ICON_TYPE.PLAYER, report_param.m_source_avatar);
			ut ["player_name_desc"].text = DataUtil.GetFullUserName (report_detail.m_source_user_name, report_detail.m_source_kindom_id, 
			                                                        report_detail.m_source_alliance_name, !string.IsNullOrEmpty (report_detail.m_source_alliance_name));
			// The position string is "server&x&y" for label 86, taken from the source side in this
			// branch.
			ut ["defender_pos_desc"].text = DocmData.GetEscLabel (86, report_detail.m_source_sever_id + "&" + report_detail.m_source_coord.m_x + "&" + report_detail.m_source_coord.m_y);
			// A failed visit shows label 46071 in place of the reward count.
			if (report_param.m_visit_result) {
				ut ["describe_desc"].text = DocmData.GetEscLabel (60, Util.LongValueToString (report_param.m_target_reward_num, 1, 0L));
			} else {
				ut ["describe_desc"].text = DocmData.GetLabel (46071);
			}
		} else {
			ut ["player_icon"].icon = DataUtil.GetIconName (ICON_TYPE.PLAYER, report_param.m_target_avatar);
			ut ["player_name_desc"].text = DataUtil.GetFullUserName (report_detail.m_target_user_name, report_detail.m_target_kindom_id, 
			                                                        report_detail.m_target_alliance_name, !string.IsNullOrEmpty (report_detail.m_target_alliance_name));
			ut ["defender_pos_desc"].text = DocmData.GetEscLabel (86, report_detail.m_target_server_id + "&" + report_detail.m_target_coord.m_x + "&" + report_detail.m_target_coord.m_y);
			// This branch has no result test and always shows the source reward count.
			ut ["describe_desc"].text = DocmData.GetEscLabel (60, Util.LongValueToString (report_param.m_source_reward_num, 1, 0L));
		}
	}

	/// <summary>
	/// Asks for the next page of visit reports; the reply comes back through
	/// view_add_more_visit_report.
	/// </summary>
	public static void AddMoreVisitReport () {
		MsgManager.Broadcast (MsgHelper.Action ("Report", "action_add_more_visit_report"), new Hashtable ());
	}

	/// <summary>
	/// Sets the dragging hint on the visit list's drag row.
	/// </summary>
	public void VisitReportDragStatus ()
	{
		// The drag row is reached by path on visit_page, not by a search over the list rows.
		m_ui_container ["visit_page"] ["drag_item"] ["drag_desc"].text = DocmData.GetLabel (38206);
	}

	/// <summary>
	/// Sets the release hint on the visit list's drag row when the drag ends.
	/// </summary>
	public void VisitReportReleaseStatus ()
	{
		m_ui_container ["visit_page"] ["drag_item"] ["drag_desc"].text = DocmData.GetLabel (38173);
	}

	/// <summary>
	/// Shows the visit list again after more reports arrived; nothing changes unless refresh_flag
	/// is set.
	/// </summary>
	private void view_add_more_visit_report (Hashtable hash_param)
	{
		bool refresh_flag = (bool)hash_param["refresh_flag"];
		if (refresh_flag) {
			m_ui_container ["visit_page"] ["drag_item"] ["drag_desc"].text = DocmData.GetLabel (38166);
			m_detail_report_list = (DetailReportList)hash_param ["detail_report_list"];
			// Resized to the new report count with false, while view_visit_page passes true.
			m_visit_report_list.SetLayerMaxIdx (m_detail_report_list.m_report_detail_list.Count, false);
		}
	}
}
