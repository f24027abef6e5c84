/*
 * Fills the header ("title") area of a report detail window by writing labels, choosing status
 * tabs and toggling widgets through m_ui_container, which is indexed by a Transform or widget
 * name. The Set...Detail methods set the window title, call SetTitleContent and the content
 * builders for one report kind, then choose a footer tab from the status field. The Set...Title
 * methods take the root Transform of a title panel and pick one layout from
 * m_report_detail.m_result and m_is_active. GetReportResultInfo turns a failure result code into a
 * localized reason shown on the invalid layouts. Every method reads the shared m_report_detail, so
 * it must hold the report being shown before any of them runs.
 */
using UnityEngine;
using System;

public partial class ReportView : WindowBaseView {

	/// <summary>
	/// Header, both sides' battle comparison and attack effect are always built; the reward block
	/// is built only when m_report_param_hero_attack.m_show_attack_reward is set. That field must
	/// already hold this report's parameters.
	/// </summary>
	void SetHeroAttackDetail()
	{
		m_ui_container["report_title_name"].text = m_report_detail.m_title;
		SetTitleContent();
		//创建对方详情内容,创建我方详情内容,
		SetHeroFightContrastInfo();
		SetHeroAttackEffect();
		if(m_report_param_hero_attack.m_show_attack_reward)
			SetHeroRewardInfo();
		// A status of 1 selects the alliance footer; any other value, including 0 or an unknown
		// one, falls back to the monster footer.
		if(status == 1)
		{
			m_report_footer_tab.SetTab(m_ui_container["alliance_report_tab"].transform);
		}
		else
		{
			m_report_footer_tab.SetTab(m_ui_container["report_monster_tab"].transform);
		}
	}

	/// <summary>
	/// Collect reports have no fight data, so only the header, rewards and the occupy footer are
	/// filled.
	/// </summary>
	void SetHeroCollectDetail()
	{
		m_ui_container["report_title_name"].text = m_report_detail.m_title;
		SetTitleContent();
		SetHeroRewardInfo();
		m_report_footer_tab.SetTab(m_ui_container["report_occupy_tab"].transform);
	}

	/// <summary>
	/// Resource items are filled before the battle comparison; the footer is the same tribe tab
	/// that SetAttackBattleDetail uses.
	/// </summary>
	void SetAttackTribleDetail()
	{
		m_ui_container["report_title_name"].text = m_report_detail.m_title;
		SetTitleContent();
		SetResourceInfoItem();
		SetTribeBattleFightContrastInfo();
		
		m_report_footer_tab.SetTab(m_ui_container["trible_report_tab"].transform);
	}


	void SetAttackBattleDetail()
	{
		m_ui_container["report_title_name"].text = m_report_detail.m_title;
		SetTitleContent();
		// Rewards are shown only when the result equals ReportResult.WIN; any other result skips
		// straight to the battle comparison.
		if(m_report_detail.m_result == (int)ReportResult.WIN)
		{
			SetHeroRewardInfo();
		}
		SetTribeBattleFightContrastInfo();
		m_report_footer_tab.SetTab(m_ui_container["trible_report_tab"].transform);
	}

	/// <summary>
	/// Both reward item lists are filled for every status. Only status 0 and 1 choose a footer tab,
	/// so any other status leaves whatever tab was active before.
	/// </summary>
	void SetReportInvaildDetail()
	{
		m_ui_container["report_title_name"].text = m_report_detail.m_title;
		SetTitleContent();
		SetRewardsInfoItem();
		SetRewardsCollectItem();
		if(status == 0)
		{
			m_report_footer_tab.SetTab(m_ui_container["invalid_report_tab"].transform);

			// This runs after the invalid tab has been set, so for a missed detection the scout
			// tab is the last one set. Its recommend button is hidden for this case.
			if(m_report_detail.m_result == (int)ReportResult.DETECT_MISS)
			{
				m_report_footer_tab.SetTab(m_ui_container["report_scout_tab"].transform);
				m_ui_container["report_scout_tab"]["recommend_btn"].active = false;
			}
		}
		else if(status == 1)
		{
			m_report_footer_tab.SetTab(m_ui_container["alliance_report_tab"].transform);
		}
	}

	/// <summary>
	/// Changes footer buttons only when the target is a HIVE, FIELD_BOSS or HATCH_NEST wild type.
	/// For every other target the buttons keep their current state. tab_name names the footer tab
	/// whose buttons are changed.
	/// </summary>
	void SetFooterMailBtnShow(string tab_name,int type = 0)
	{
		if((m_report_detail.m_target_wild_type == Datas.WildMonster.WildType.HIVE ||
		    m_report_detail.m_target_wild_type == Datas.WildMonster.WildType.FIELD_BOSS) ||
		   m_report_detail.m_target_wild_type == Datas.WildMonster.WildType.HATCH_NEST)
		{
			// With type 0 the mail button follows the target user id: visible for an id above 0,
			// hidden for 0 or a negative id. Any other type always hides the hero mail button
			// instead.
			if(type == 0)
			{
				m_ui_container[tab_name] ["mail_btn"].active = (m_report_detail.m_target_user_id > 0);
			}
			else
			{
				m_ui_container[tab_name] ["hero_mail_btn"].active = false;
			}
			
			// A target user id of 0 or below also hides the battle button. An id above 0 leaves it
			// unchanged rather than forcing it on.
			if(m_report_detail.m_target_user_id <= 0)
			{
				m_ui_container[tab_name] ["battle_btn"].active = false;
			}
		}
		
		
	}

	/// <summary>
	/// Normalizes a transform: scale becomes one, x and z of the local position become 0 while y is
	/// kept, and rotation is cleared.
	/// </summary>
	void CalChildTransPos(Transform trans)
	{
		Transform cur_trans = trans;
		// Unity's bool conversion makes this skip both a null and a destroyed transform.
		if(cur_trans)
		{
			cur_trans.localScale = Vector3.one;
			Bounds bound = NGUIMath.CalculateRelativeWidgetBounds(cur_trans);
			float cur_width = bound.center.x;
			float cur_height = bound.center.y;
			
			// Only the vertical offset survives. For example, a local position of (35, -120, 4)
			// becomes (0, -120, 0).
			cur_trans.localPosition = new Vector3(0,cur_trans.localPosition.y ,0);
			cur_trans.localEulerAngles = Vector3.zero;
		}

	}

	/// <summary>
	/// Calls SetAttackHeroStatus first so the dragon/icon line is set whatever layout is chosen
	/// below. Then exactly one of three tabs is chosen: passive_pos_status, common_pos_status or
	/// report_invaild_status.
	/// </summary>
	void SetAttackTitle(Transform cur_tran)
	{
		SetAttackHeroStatus(cur_tran);
		// Results 0, 1 and 21 take the normal layouts; every other code is treated as a failure
		// and shows the reason text from GetReportResultInfo.
		if(m_report_detail.m_result == 0 ||
		   m_report_detail.m_result == 1 ||
		   m_report_detail.m_result == 21)
		{
			// When m_is_active is false, the passive layout shows the target city name in
			// describe_desc4 instead of a per-target-type description line.
			if(!m_is_active)
			{
				m_ui_container[cur_tran]["passive_pos_status"].SetTab();
				m_ui_container[cur_tran]["passive_pos_status"]["report_detial_title_lb"].text = m_report_detail.m_title;
				m_ui_container[cur_tran]["passive_pos_status"]["detail_date_desc"].text = Util.SecToYMDHMS(m_report_detail.m_time);
				m_ui_container[cur_tran]["passive_pos_status"]["detail_report_id_lb"].text = DocmData.GetEscLabel(38003,Util.LongValueToCommaString(m_report_detail.m_id));
				m_ui_container[cur_tran]["passive_pos_status"]["describe_desc4"].text = m_report_detail.m_target_city_name;
				
				// The coordinate argument is server id, x and y joined by "&". For example, server
				// 12 at (300, 450) gives "12&300&450", which label 86 formats. The same join is
				// used for every coordinate label in this file.
				m_ui_container[cur_tran]["passive_pos_status"] ["common_pos"].text = DocmData.GetEscLabel(86,m_report_detail.m_target_server_id + "&" + m_report_detail.m_target_coord.m_x + "&" + m_report_detail.m_target_coord.m_y);
				
				
			}
			else
			{
				m_ui_container[cur_tran]["common_pos_status"].SetTab();
				m_ui_container[cur_tran]["common_pos_status"]["report_detial_title_lb"].text = m_report_detail.m_title;
				m_ui_container[cur_tran]["common_pos_status"]["detail_date_desc"].text = Util.SecToYMDHMS(m_report_detail.m_time);
				m_ui_container[cur_tran]["common_pos_status"]["detail_report_id_lb"].text = DocmData.GetEscLabel(38003,Util.LongValueToCommaString(m_report_detail.m_id));
				
				
				m_ui_container[cur_tran]["common_pos_status"] ["common_pos"].text = DocmData.GetEscLabel(86,m_report_detail.m_target_server_id + "&" + m_report_detail.m_target_coord.m_x + "&" + m_report_detail.m_target_coord.m_y);
				
				// Each branch chooses the name passed to label 38066 from the report type. Each
				// special type and its _BE_SCOUT counterpart are paired so both directions show
				// the same target name.
				if(m_report_detail.m_type == (int)StrategyTarget.HERO_CENTER || m_report_detail.m_type == (int)StrategyTarget.HERO_CENTER_BE_SCOUT)
				{
					DocmBaseData.World world;
					world = new DocmBaseData.World();
					// The World is created before the call because a ref argument must be
					// definitely assigned. If the server id is not found, describe_desc1 keeps its
					// previous text.
					if(DocmData.TryGetWorldById(m_report_detail.m_target_server_id,ref world))
					{
						m_ui_container[cur_tran]["common_pos_status"] ["describe_desc1"].text = DocmData.GetEscLabel(38066,DataUtil.GetFullUserName(world.throne_name,m_report_detail.m_target_kindom_id,string.Empty,false));
						
					}
				}
				else if(m_report_detail.m_type == (int)StrategyTarget.LUSHAN_PALACE ||
				        m_report_detail.m_type == (int)StrategyTarget.LUSHAN_BE_SCOUT)
				{
					m_ui_container[cur_tran]["common_pos_status"] ["describe_desc1"].text = DocmData.GetEscLabel(38066,FortressModel.GetFortressName(m_report_detail.m_target_alliance_name));
				}
				else if(m_report_detail.m_type == (int)StrategyTarget.IRON_THRONE ||
				        m_report_detail.m_type == (int)StrategyTarget.IRON_THRONE_BE_SCOUT)
				{
					m_ui_container[cur_tran]["common_pos_status"] ["describe_desc1"].text = DocmData.GetEscLabel(38066,IronThroneModel.GetIronThroneNameByPosId(CityModel.CoordToId(m_report_detail.m_target_coord)));
				}
				else if(m_report_detail.m_type == (int)StrategyTarget.ROYAL_CAPITAL ||
				        m_report_detail.m_type == (int)StrategyTarget.ROYAL_CAPITAL_BE_SCOUT)
				{
					m_ui_container[cur_tran]["common_pos_status"] ["describe_desc1"].text = DocmData.GetEscLabel(38066,CapitalModel.GetCapitalNameByPosId(m_report_detail.m_target_server_id,CityModel.CoordToId(m_report_detail.m_target_coord)));
				}
				else if (m_report_detail.m_type == (int)StrategyTarget.ALLIANCE_BUILDING ||
				        m_report_detail.m_type == (int)StrategyTarget.ALLIANCE_BUILDING_BE_SCOUT)
				{
					m_ui_container[cur_tran]["common_pos_status"] ["describe_desc1"].text = DocmData.GetEscLabel(38066,AllianceBuildingModel.GetAllianceBuildingName(m_report_detail.m_wild_sec_type));
				}
				else if (m_report_detail.m_type == (int)StrategyTarget.FIELD_BOSS ||
				         m_report_detail.m_type == (int)StrategyTarget.FIELD_BOSS_BE_SCOUT) 
				{
					// Field boss targets nest two labels: label 43 receives level and name joined
					// by "&", for example "25&Name", and its result fills label 38066.
					m_ui_container[cur_tran]["common_pos_status"] ["describe_desc1"].text = DocmData.GetEscLabel(38066,DocmData.GetEscLabel(43,m_report_detail.m_target_wild_level +"&"+ m_report_detail.m_target_user_name));
				}
				else if (m_report_detail.m_type == (int)StrategyTarget.BARBARIAN_KING)
				{
					m_ui_container[cur_tran]["common_pos_status"] ["describe_desc1"].text = DocmData.GetEscLabel(38066,m_report_detail.m_target_user_name);
				}
				else
				{
					// The last argument is true when the target alliance name is non-empty.
					// Calling Equals on it needs m_target_alliance_name to be non-null, or this
					// line throws.
					m_ui_container[cur_tran]["common_pos_status"] ["describe_desc1"].text = DocmData.GetEscLabel(38066,DataUtil.GetFullUserName(m_report_detail.m_target_user_name,m_report_detail.m_target_kindom_id,m_report_detail.m_target_alliance_name,!m_report_detail.m_target_alliance_name.Equals(string.Empty)));
				}
				
			}
		}
		else
		{
			//invaild status
			m_ui_container[cur_tran]["report_invaild_status"].SetTab();
			
			// The invalid layout repeats title, date and report id because it replaces the normal
			// tabs rather than adding to them.
			m_ui_container[cur_tran]["report_invaild_status"]["report_detial_title_lb"].text = m_report_detail.m_title;
			m_ui_container[cur_tran]["report_invaild_status"]["detail_date_desc"].text = Util.SecToYMDHMS(m_report_detail.m_time);
			m_ui_container[cur_tran]["report_invaild_status"]["detail_report_id_lb"].text = DocmData.GetEscLabel(38003,Util.LongValueToCommaString(m_report_detail.m_id));
			
			m_ui_container[cur_tran]["report_invaild_status"]["describe_desc1"].text = DocmData.GetEscLabel(38114,DataUtil.GetFullUserName(m_report_detail.m_target_user_name,m_report_detail.m_target_kindom_id,string.Empty,false));
			m_ui_container[cur_tran]["report_invaild_status"] ["report_invaild_pos"].text = DocmData.GetEscLabel(86,m_report_detail.m_target_server_id + "&" + m_report_detail.m_target_coord.m_x + "&" + m_report_detail.m_target_coord.m_y);
			m_ui_container[cur_tran]["report_invaild_status"] ["describe_desc2"].text = GetReportResultInfo(m_report_detail.m_result);
			// Called after describe_desc2 gets its reason text, so the background height follows
			// that text. The values 20 and 5f are passed as they stand.
			UiUtil.SetBackgroundHeight(m_ui_container[cur_tran]["report_invaild_status"]["describe_desc2"].transform,
			                           m_ui_container[cur_tran]["report_invaild_status"]["bg"].transform,20,5f);
			// Realigns the top and bottom info roots after the background resize, so a multi-line
			// reason does not overlap the content below.
			UiUtil.SetWidgetUpDown(m_ui_container[cur_tran]["top_info_root"].transform,m_ui_container[cur_tran]["bottom_info_root"].transform,0);
			
			
		}
	}

	/// <summary>
	/// Same layout choice as SetAttackTitle, except only results 0 and 1 count as normal here. Code
	/// 21 goes to the invalid layout. The descriptive line uses label 38296 instead of 38066.
	/// </summary>
	void SetRallyAttackTitle(Transform cur_tran)
	{
		SetAttackHeroStatus(cur_tran);
		if(m_report_detail.m_result == 0 ||
		   m_report_detail.m_result == 1)
		{
			if(!m_is_active)
			{
				m_ui_container[cur_tran]["passive_pos_status"].SetTab();
				
				m_ui_container[cur_tran]["passive_pos_status"]["report_detial_title_lb"].text = m_report_detail.m_title;
				m_ui_container[cur_tran]["passive_pos_status"]["detail_date_desc"].text = Util.SecToYMDHMS(m_report_detail.m_time);
				m_ui_container[cur_tran]["passive_pos_status"]["detail_report_id_lb"].text = DocmData.GetEscLabel(38003,Util.LongValueToCommaString(m_report_detail.m_id));
				m_ui_container[cur_tran]["passive_pos_status"]["describe_desc4"].text = m_report_detail.m_target_city_name;
				m_ui_container[cur_tran]["passive_pos_status"] ["common_pos"].text = DocmData.GetEscLabel(86,m_report_detail.m_target_server_id + "&" + m_report_detail.m_target_coord.m_x + "&" + m_report_detail.m_target_coord.m_y);
				
				
				
			}
			else
			{
				m_ui_container[cur_tran]["common_pos_status"].SetTab();
				m_ui_container[cur_tran]["common_pos_status"]["report_detial_title_lb"].text = m_report_detail.m_title;
				m_ui_container[cur_tran]["common_pos_status"]["detail_date_desc"].text = Util.SecToYMDHMS(m_report_detail.m_time);
				m_ui_container[cur_tran]["common_pos_status"]["detail_report_id_lb"].text = DocmData.GetEscLabel(38003,Util.LongValueToCommaString(m_report_detail.m_id));
				m_ui_container[cur_tran]["common_pos_status"] ["common_pos"].text = DocmData.GetEscLabel(86,m_report_detail.m_target_server_id + "&" + m_report_detail.m_target_coord.m_x + "&" + m_report_detail.m_target_coord.m_y);
				// Two report types take the level-plus-name form through label 43; type 34 shows
				// the bare target name. Every other type gets the full user name with alliance.
				if(m_report_detail.m_type == (int)StrategyTarget.BARBARIAN_KING_1 ||
				   m_report_detail.m_type == 42)
				{
					m_ui_container[cur_tran]["common_pos_status"] ["describe_desc1"].text = DocmData.GetEscLabel(38296,DocmData.GetEscLabel(43,m_report_detail.m_target_wild_level +"&"+ m_report_detail.m_target_user_name));
				}
				else if(m_report_detail.m_type == 34)
				{
					m_ui_container[cur_tran]["common_pos_status"] ["describe_desc1"].text = DocmData.GetEscLabel(38296,m_report_detail.m_target_user_name);
				}
				else
				{
					m_ui_container[cur_tran]["common_pos_status"] ["describe_desc1"].text = DocmData.GetEscLabel(38296,DataUtil.GetFullUserName(m_report_detail.m_target_user_name,m_report_detail.m_target_kindom_id,m_report_detail.m_target_alliance_name,!m_report_detail.m_target_alliance_name.Equals(string.Empty)));
				}
			}
		}
		else
		{
			//invaild status
			m_ui_container[cur_tran]["report_invaild_status"].SetTab();
			
			m_ui_container[cur_tran]["report_invaild_status"]["report_detial_title_lb"].text = m_report_detail.m_title;
			m_ui_container[cur_tran]["report_invaild_status"]["detail_date_desc"].text = Util.SecToYMDHMS(m_report_detail.m_time);
			m_ui_container[cur_tran]["report_invaild_status"]["detail_report_id_lb"].text = DocmData.GetEscLabel(38003,Util.LongValueToCommaString(m_report_detail.m_id));
			
			// Unlike SetAttackTitle, the invalid rally layout passes the bare target user name to
			// label 38114. It also does not resize the background or realign the info roots.
			m_ui_container[cur_tran]["report_invaild_status"]["describe_desc1"].text = DocmData.GetEscLabel(38114,m_report_detail.m_target_user_name);
			m_ui_container[cur_tran]["report_invaild_status"] ["report_invaild_pos"].text = DocmData.GetEscLabel(86,m_report_detail.m_target_server_id + "&" + m_report_detail.m_target_coord.m_x + "&" + m_report_detail.m_target_coord.m_y);
			
			
			m_ui_container[cur_tran]["report_invaild_status"] ["describe_desc2"].text = GetReportResultInfo(m_report_detail.m_result);
			
			
		}
	}


	//减员驻防
	void SetDemissedReinforceStatus(Transform cur_tran)
	{
		// This always makes the icon root visible, whereas SetAttackHeroStatus may hide it.
		// Calling this later wins. The take-back type picks label 38286, all others 38285, both
		// with the target user name.
		m_ui_container[cur_tran]["detail_icon_info_root"].active = true;
		if(m_report_detail.m_type == (int)StrategyTarget.HERO_CENTER_TAKE_BACK)
		{
			m_ui_container[cur_tran] ["detail_icon_info_root"] ["title_desc"].text = DocmData.GetEscLabel(38286,m_report_detail.m_target_user_name);
		}
		else
		{
			m_ui_container[cur_tran] ["detail_icon_info_root"] ["title_desc"].text = DocmData.GetEscLabel(38285,m_report_detail.m_target_user_name);
		}
	}


	/// <summary>
	/// Writes the one-line dragon/outcome note in detail_icon_info_root, or hides that root when
	/// there is nothing to say. It never sets the root active, so visibility it does not hide stays
	/// as it was.
	/// </summary>
	void SetAttackHeroStatus(Transform cur_tran)
	{
		// This is a direct cast, so m_param must be a ReportParamAggression. Any other type throws
		// InvalidCastException here before anything is written.
		ReportParamAggression param_hero_attack= (ReportParamAggression)m_report_detail.m_param;
		if(!m_is_active)
		{
			// For a defender of a hatch nest or field boss, a non-win result shows label 38480 and
			// returns early. This makes the dragon status checks below unreachable for that case.
			if(m_report_detail.m_target_wild_type == Datas.WildMonster.WildType.HATCH_NEST ||
			   m_report_detail.m_target_wild_type == Datas.WildMonster.WildType.FIELD_BOSS)
			{
				if(m_report_detail.m_result != (int)ReportResult.WIN)
				{
					m_ui_container[cur_tran] ["detail_icon_info_root"] ["title_desc"].text = DocmData.GetLabel(38480);
					return;
				}
			}
			// The source dragon flag is checked before the target one, so when both are set only
			// the source message (38249) appears.
			if(param_hero_attack.m_source_dragon_status)
			{
				m_ui_container[cur_tran] ["detail_icon_info_root"] ["title_desc"].text = DocmData.GetEscLabel(38249,m_report_detail.m_target_user_name);
			}
			else if(param_hero_attack.m_target_dragon_status)
			{
				m_ui_container[cur_tran] ["detail_icon_info_root"] ["title_desc"].text = DocmData.GetEscLabel(38250,m_report_detail.m_target_user_name);
			}
			else
			{
				m_ui_container[cur_tran] ["detail_icon_info_root"].active = false;
			}
		}
		else
		{
			// For the active side the two dragon labels are swapped relative to the passive branch
			// (38250 for source, 38249 for target). The source user name is shown instead of the
			// target's.
			if(param_hero_attack.m_source_dragon_status)
			{
				m_ui_container[cur_tran] ["detail_icon_info_root"] ["title_desc"].text = DocmData.GetEscLabel(38250,m_report_detail.m_source_user_name);
			}
			else if(param_hero_attack.m_target_dragon_status)
			{
				m_ui_container[cur_tran] ["detail_icon_info_root"] ["title_desc"].text = DocmData.GetEscLabel(38249,m_report_detail.m_source_user_name);

			}
			else
			{
				// Without a dragon event, a win shows a note only for HIVE, FIELD_BOSS or
				// HATCH_NEST targets. A win against anything else hides the root.
				if(m_report_detail.m_result == (int)ReportResult.WIN)
				{
					if(m_report_detail.m_target_wild_type == Datas.WildMonster.WildType.HIVE ||
					   m_report_detail.m_target_wild_type == Datas.WildMonster.WildType.FIELD_BOSS ||
					   m_report_detail.m_target_wild_type == Datas.WildMonster.WildType.HATCH_NEST)
					{
						// Field boss and hatch nest share label 38319; only the remaining case of
						// the outer check, HIVE, reaches 38320.
						if(m_report_detail.m_target_wild_type == Datas.WildMonster.WildType.FIELD_BOSS ||
						   m_report_detail.m_target_wild_type == Datas.WildMonster.WildType.HATCH_NEST)
						{
							m_ui_container[cur_tran] ["detail_icon_info_root"] ["title_desc"].text = DocmData.GetLabel(38319);
						}
						else
						{
							m_ui_container[cur_tran] ["detail_icon_info_root"] ["title_desc"].text = DocmData.GetLabel(38320);
						}
						
					}
					else
					{
						m_ui_container[cur_tran] ["detail_icon_info_root"].active = false;
					}
				}
				else if(m_report_detail.m_result == (int)ReportResult.UNLEASH_DRAGON_FAILED)
				{
					m_ui_container[cur_tran] ["detail_icon_info_root"] ["title_desc"].text = DocmData.GetLabel(38377);
				}
				else
				{
					m_ui_container[cur_tran] ["detail_icon_info_root"].active = false;
				}

			}
		}
	}
	/// <summary>
	/// Always hides the icon root first. Then it chooses the normal coordinate layout for WIN or
	/// result 1, or the invalid layout with a reason for anything else.
	/// </summary>
	void SetHeroFightTitle(Transform cur_tran)
	{
		m_ui_container[cur_tran]["detail_icon_info_root"].active = false;
		if(m_report_detail.m_result == (int)ReportResult.WIN ||
		   m_report_detail.m_result == 1)
		{
			m_ui_container[cur_tran]["common_pos_status"].SetTab();
			m_ui_container[cur_tran]["common_pos_status"]["describe_desc1"].text = DocmData.GetEscLabel(38299,DocmData.GetEscLabel(43,m_report_detail.m_target_wild_level +"&"+ m_report_detail.m_target_user_name));
			m_ui_container[cur_tran]["common_pos_status"]["common_pos"].text = DocmData.GetEscLabel(86,m_report_detail.m_target_server_id + "&" + m_report_detail.m_target_coord.m_x + "&" + m_report_detail.m_target_coord.m_y);
			
		}
		else
		{
			m_ui_container[cur_tran]["report_invaild_status"].SetTab();
			// The failure layout formats level and name with label 38306 rather than label 43 used
			// on success, both inside label 38299.
			m_ui_container[cur_tran]["report_invaild_status"]["describe_desc1"].text = DocmData.GetEscLabel(38299,DocmData.GetEscLabel(38306,m_report_detail.m_target_wild_level +"&"+ m_report_detail.m_target_user_name));
			m_ui_container[cur_tran]["report_invaild_status"]["report_invaild_pos"].text = DocmData.GetEscLabel(86,m_report_detail.m_target_server_id + "&" + m_report_detail.m_target_coord.m_x + "&" + m_report_detail.m_target_coord.m_y);
			
			m_ui_container[cur_tran]["report_invaild_status"] ["describe_desc2"].text = GetReportResultInfo(m_report_detail.m_result);
		}
	}

	void SetTribeBattleTitle(Transform cur_tran)
	{
		
	}
	
	/// <summary>
	/// Hides the icon root. A WIN then shows either the be-scouted layout, when m_is_active is
	/// false, or the scouting layout. DETECT_MISS is handed to SetAntiScoutTitle, and any other
	/// result gets the invalid layout.
	/// </summary>
	void SetScoutTitle(Transform cur_tran)
	{
		m_ui_container[cur_tran]["detail_icon_info_root"].active = false;
		if(m_report_detail.m_result == (int)ReportResult.WIN)
		{
			
			if(!m_is_active)
			{
				m_ui_container[cur_tran]["be_scout_status"].SetTab();
				m_ui_container[cur_tran]["be_scout_status"]["detail_date_desc"].text = Util.SecToYMDHMS(m_report_detail.m_time);
				m_ui_container[cur_tran]["be_scout_status"]["report_detial_title_lb"].text = m_report_detail.m_title;
				m_ui_container[cur_tran]["be_scout_status"]["detail_report_id_lb"].text = DocmData.GetEscLabel(38003,Util.LongValueToCommaString(m_report_detail.m_id));
				
				m_ui_container[cur_tran]["be_scout_status"] ["describe_desc1"].text = DocmData.GetLabel(38341);
				m_ui_container[cur_tran]["be_scout_status"] ["describe_desc3"].text = DocmData.GetLabel(38342);
				// On the scouted side, the scouter is the source, so the source name, kingdom and
				// alliance fill describe_desc2. The target city name fills describe_desc4.
				m_ui_container[cur_tran]["be_scout_status"] ["describe_desc2"].text = DataUtil.GetFullUserName(m_report_detail.m_source_user_name,m_report_detail.m_source_kindom_id,m_report_detail.m_source_alliance_name,!m_report_detail.m_source_alliance_name.Equals(string.Empty));
				m_ui_container[cur_tran]["be_scout_status"] ["describe_desc4"].text = m_report_detail.m_target_city_name;
				m_ui_container[cur_tran]["be_scout_status"] ["common_pos"].text = DocmData.GetEscLabel(86,m_report_detail.m_target_server_id + "&" + m_report_detail.m_target_coord.m_x + "&" + m_report_detail.m_target_coord.m_y);
				
			}
			else
			{
				m_ui_container[cur_tran]["common_pos_status"].SetTab();
				m_ui_container[cur_tran]["common_pos_status"]["report_detial_title_lb"].text = m_report_detail.m_title;
				m_ui_container[cur_tran]["common_pos_status"]["detail_date_desc"].text = Util.SecToYMDHMS(m_report_detail.m_time);
				m_ui_container[cur_tran]["common_pos_status"]["detail_report_id_lb"].text = DocmData.GetEscLabel(38003,Util.LongValueToCommaString(m_report_detail.m_id));
				m_ui_container[cur_tran]["common_pos_status"]["describe_desc1"].text = DocmData.GetLabel(38082);
				// This chain switches on m_report_type rather than m_report_detail.m_type, which
				// the attack titles use. Each branch, including the final else, overwrites
				// describe_desc1 with label 38082.
				if(m_report_type == 16)
				{
					// The server id string is the fallback name. For example, if server 7 has no
					// World entry, "7" is passed on as the name.
					string target_name = m_report_detail.m_target_server_id.ToString();
					DocmBaseData.World world;
					world = new DocmBaseData.World();
					if(DocmData.TryGetWorldById(m_report_detail.m_target_server_id,ref world))
					{
						target_name = world.throne_name;
					}
					m_ui_container[cur_tran]["common_pos_status"]["describe_desc1"].text = DocmData.GetEscLabel(38082,DataUtil.GetFullUserName(target_name,m_report_detail.m_target_kindom_id,string.Empty,false));
				}
				else if(m_report_type == 43)
				{
					m_ui_container[cur_tran]["common_pos_status"]["describe_desc1"].text = DocmData.GetEscLabel(38082,IronThroneModel.GetIronThroneNameByPosId(CityModel.CoordToId(m_report_detail.m_target_coord)));
				}
				else if(m_report_type == 48)
				{
					m_ui_container[cur_tran]["common_pos_status"]["describe_desc1"].text = DocmData.GetEscLabel(38082,CapitalModel.GetCapitalNameByPosId(m_report_detail.m_target_server_id,CityModel.CoordToId(m_report_detail.m_target_coord)));
				}
				else if(m_report_type == 54)
				{
					m_ui_container[cur_tran]["common_pos_status"]["describe_desc1"].text = DocmData.GetEscLabel(38082,AllianceBuildingModel.GetAllianceBuildingName(m_report_detail.m_wild_sec_type));
				}
				else if(m_report_type == 35)
				{
					m_ui_container[cur_tran]["common_pos_status"]["describe_desc1"].text = DocmData.GetEscLabel(38082,FortressModel.GetFortressName(m_report_detail.m_target_alliance_name));
				}
				else if(m_report_type == 29 || m_report_type == 40)
				{
					m_ui_container[cur_tran]["common_pos_status"]["describe_desc1"].text = DocmData.GetEscLabel(38082,DocmData.GetEscLabel(43,m_report_detail.m_target_wild_level +"&"+ m_report_detail.m_target_user_name));
				}
				else if(m_report_type == 31)
				{
					m_ui_container[cur_tran]["common_pos_status"]["describe_desc1"].text = DocmData.GetEscLabel(38082,m_report_detail.m_target_user_name);
				}
				else
				{
					m_ui_container[cur_tran]["common_pos_status"]["describe_desc1"].text = DocmData.GetEscLabel(38082,DataUtil.GetFullUserName(m_report_detail.m_target_user_name,m_report_detail.m_target_kindom_id,m_report_detail.m_target_alliance_name,!m_report_detail.m_target_alliance_name.Equals(string.Empty)));
				}
				
				// The coordinates are written after describe_desc1 in every branch, so each scout
				// target type shows the same position line.
				m_ui_container[cur_tran]["common_pos_status"] ["common_pos"].text = DocmData.GetEscLabel(86,m_report_detail.m_target_server_id + "&" + m_report_detail.m_target_coord.m_x + "&" + m_report_detail.m_target_coord.m_y);
				
			}
		}
		else if(m_report_detail.m_result == (int)ReportResult.DETECT_MISS)
		{
			// A missed detection has its own anti-scout panel instead of the generic invalid
			// layout.
			SetAntiScoutTitle(cur_tran);
		}
		else
		{
			// The invalid scout layout passes the bare target user name to label 38119 and fills
			// describe_desc2 with the failure reason.
			m_ui_container[cur_tran]["report_invaild_status"].SetTab();
			
			
			m_ui_container[cur_tran]["report_invaild_status"]["detail_date_desc"].text = Util.SecToYMDHMS(m_report_detail.m_time);
			m_ui_container[cur_tran]["report_invaild_status"]["detail_report_id_lb"].text = DocmData.GetEscLabel(38003,Util.LongValueToCommaString(m_report_detail.m_id));
			m_ui_container[cur_tran]["report_invaild_status"]["report_detial_title_lb"].text = m_report_detail.m_title;
			m_ui_container[cur_tran]["report_invaild_status"]["describe_desc1"].text = DocmData.GetEscLabel(38119,m_report_detail.m_target_user_name);
			m_ui_container[cur_tran]["report_invaild_status"] ["report_invaild_pos"].text = DocmData.GetEscLabel(86,m_report_detail.m_target_server_id + "&" + m_report_detail.m_target_coord.m_x + "&" + m_report_detail.m_target_coord.m_y);
			m_ui_container[cur_tran]["report_invaild_status"] ["describe_desc2"].text = GetReportResultInfo(m_report_detail.m_result);
			
		}
	}

	/// <summary>
	/// The switch reads m_report_detail.m_result, not result_code; every call in this file passes
	/// that same field. Any code without a case returns the literal "no code info".
	/// </summary>
	String GetReportResultInfo(int result_code)
	{
		String str = string.Empty;
		switch(m_report_detail.m_result)
		{
		case (int)ReportResult.GARRISON_IN_CD: //驻扎处于冷却时间
			str = DocmData.GetLabel(38074);
			break;
		case (int)ReportResult.GARRISON_IN_WORLD_BOSS:
			str= DocmData.GetLabel(38073);
			break;
		case (int)ReportResult.TARGET_FLY:
			str= DocmData.GetLabel(38075);
			break;
		case (int)ReportResult.CITY_NO_EXIST:
			str= DocmData.GetLabel(38096);
			break;
		case (int)ReportResult.GARRISON_IN_DEMANDPOINT:
			str= DocmData.GetLabel(38088);
			break;
		case (int)ReportResult.GARRISON_IN_MONSTER_NEST:
			str= DocmData.GetLabel(38087);
			break;
		// The reason depends on the viewer's side. The passive side gets 38310, the same label
		// used for CAN_NOT_ATTACK.
		case (int)ReportResult.NOT_TURN_DRAGON:
		{
			if(m_is_active)
				str= DocmData.GetLabel(38089);
			else
				str= DocmData.GetLabel(38310);
		}
			break;
		case (int)ReportResult.SELF_DRAGON_LESS:
			str= DocmData.GetLabel(38076);
			break;
		case (int)ReportResult.ATTACKER_NOT_LEADER:
			str= DocmData.GetLabel(38172);
			break;
		case (int)ReportResult.ATTACKER_RELIVE_INSUFFICIENT:
			str= DocmData.GetLabel(38283);
			break;
		case (int)ReportResult.ATTACKER_TEAM_NOT_ENOUGH:
			str= DocmData.GetLabel(38255);
			break;
		case (int)ReportResult.CAN_NOT_ATTACK:
			str= DocmData.GetLabel(38310);
			break;
		case (int)ReportResult.ON_WORLD_BOSS_TEAM:
			str= DocmData.GetLabel(38311);
			break;
		case (int)ReportResult.HERO_IS_LIMITED:
			str= DocmData.GetLabel(39008);
			break;
		case (int)ReportResult.WILD_LEVEL:
			str= DocmData.GetLabel(38315);
			break;
		case (int)ReportResult.WILD_MOOD:
			str= DocmData.GetLabel(38314);
			break;
		case (int)ReportResult.OCCUPY_KINGDOM_DIFF:
			str= DocmData.GetLabel(38435);
			break;
		case (int)ReportResult.OCCUPY_CORP_DIFF:
			str= DocmData.GetLabel(38436);
			break;
		case (int)ReportResult.IN_BATTLE:
			str= DocmData.GetLabel(38433);
			break;
		case (int)ReportResult.IN_PROTECTION:
			str= DocmData.GetLabel(38434);
			break;
		// The passive/active split here uses the same labels as the result_desc lines in
		// SetAntiScoutTitle: 38466 when m_is_active is false, 38469 otherwise. The active text
		// equals the DETECT_COMPLETE text.
		case (int)ReportResult.DETECT_MISS:
			if(!m_is_active)
				str= DocmData.GetLabel(38466);
			else
				str= DocmData.GetLabel(38469);
			break;			
		case (int)ReportResult.DETECT_COMPLETE:
			str= DocmData.GetLabel(38469);
			break;
		case (int)ReportResult.CONDITION_NOT_ENOUGH:
			str= (DocmData.GetLabel(38530));
			break;
		case (int)ReportResult.RALLY_FULLY:
			str= DocmData.GetLabel(38531);
			break;
		case (int)ReportResult.IN_THE_MISSION:
			str= DocmData.GetLabel(38537);
			break;
		case (int)ReportResult.BUILDING_DESTROY:
			str= DocmData.GetLabel(38538);
			break;
		default:
			str = "no code info";
			break;
		}
		return str;
	}

	/// <summary>
	/// Shows the anti_scout_status tab and fills either its defender_info_root or its
	/// attack_info_root, depending on m_is_active. The icon root is hidden first in both cases.
	/// </summary>
	void SetAntiScoutTitle(Transform cur_tran)
	{
		m_ui_container[cur_tran]["detail_icon_info_root"].active = false;
		m_ui_container[cur_tran]["anti_scout_status"].SetTab();
		
		// The background illustration is switched to index 4 only for the defender. The active
		// side keeps whatever icon was set before.
		if(!m_is_active)
		{
			m_ui_container[cur_tran]["detail_report_bg_icon"].icon = DataUtil.GetIconName(ICON_TYPE.REPORT_ILLUST,4);
			// The order matters: detail_report_bg_icon must be looked up under the original root
			// before cur_tran is rebound. After this line every lookup, including
			// result_status_root, is relative to the anti_scout_status panel.
			cur_tran = m_ui_container[cur_tran]["anti_scout_status"].transform;
			m_ui_container[cur_tran] ["defender_info_root"].SetTab();
			m_ui_container[cur_tran] ["defender_info_root"] ["time_desc"].text = Util.SecToYMDHMS(m_report_detail.m_time);
			m_ui_container[cur_tran] ["defender_info_root"] ["id_desc"].text = DocmData.GetEscLabel(38003,Util.LongValueToCommaString(m_report_detail.m_id));
			
			m_ui_container[cur_tran] ["defender_info_root"] ["alliance_desc"].text = m_report_detail.m_source_alliance_name;
			
			m_ui_container[cur_tran] ["defender_info_root"] ["player_desc"].text = m_report_detail.m_target_city_name;
			m_ui_container[cur_tran] ["defender_info_root"] ["alliance_desc"].text = DataUtil.GetFullUserName(m_report_detail.m_source_user_name,m_report_detail.m_source_kindom_id,m_report_detail.m_source_alliance_name,!string.IsNullOrEmpty(m_report_detail.m_source_alliance_name));
			m_ui_container[cur_tran] ["defender_info_root"] ["coord_desc"].text = DocmData.GetEscLabel(86,m_report_detail.m_target_server_id + "&" + m_report_detail.m_target_coord.m_x + "&" + m_report_detail.m_target_coord.m_y);
			// result_desc uses label 38466, the same text GetReportResultInfo returns for
			// DETECT_MISS when m_is_active is false.
			m_ui_container[cur_tran]["result_status_root"] ["result_desc"].text  = DocmData.GetLabel(38466);
			
		}
		else
		{
			// The active branch also rebinds cur_tran, so attack_info_root and result_status_root
			// are found inside anti_scout_status. Here the player line shows the target rather
			// than the source.
			cur_tran = m_ui_container[cur_tran]["anti_scout_status"].transform;
			m_ui_container[cur_tran] ["attack_info_root"].SetTab();
			m_ui_container[cur_tran] ["attack_info_root"] ["time_desc"].text = Util.SecToYMDHMS(m_report_detail.m_time);
			m_ui_container[cur_tran] ["attack_info_root"] ["id_desc"].text = DocmData.GetEscLabel(38003,Util.LongValueToCommaString(m_report_detail.m_id));
			
			m_ui_container[cur_tran] ["attack_info_root"] ["player_desc"].text = DataUtil.GetFullUserName(m_report_detail.m_target_user_name,m_report_detail.m_target_kindom_id,m_report_detail.m_target_alliance_name,!string.IsNullOrEmpty(m_report_detail.m_target_alliance_name));
			m_ui_container[cur_tran] ["attack_info_root"] ["coord_desc"].text = DocmData.GetEscLabel(86,m_report_detail.m_target_server_id + "&" + m_report_detail.m_target_coord.m_x + "&" + m_report_detail.m_target_coord.m_y);
			m_ui_container[cur_tran]["result_status_root"] ["result_desc"].text  = DocmData.GetLabel(38469);
			
		}
	}
	void SetOccupyTitle(Transform cur_tran)
	{
	}
	void SetHeroOcuppyTitle(Transform cur_tran)
	{
		
	}

}
