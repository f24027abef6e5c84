/*
 * Fills a fortress window with a header, a scrolling list of rows and a footer, all built from one
 * FortressDetail. view_open and view_refresh store that detail, then call the head, content and
 * foot setters in turn. SetFortressMainContent builds two parallel lists, row data and row
 * template names. The scroll list calls SetItemValue with each row's transform and index, and
 * SetItemValue picks the row kind from the transform name. Three once-per-second timers keep
 * countdowns and jewel totals current. Each timer cancels itself when its row is gone or its time
 * runs out, and broadcasts an "action_refresh" message so the window can be rebuilt.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FortressMainView : WindowBaseView
{
	/// <summary>
	/// Played forward on open and backward on close. view_init points its tweenTarget at the window
	/// root.
	/// </summary>
	private UIPlayTween m_play_tween;
	/// <summary>
	/// Indexed like the template-name list built with it. Detail rows hold the FortressDetail,
	/// while title, boost and troop rows hold a placeholder string that SetItemValue never reads.
	/// </summary>
	private List<object> m_data_list;
	/// <summary>
	/// Rows are recognised by whether their transform name contains one of these strings, so each
	/// name must not contain another.
	/// </summary>
	private const string c_title_item_name = "title_item";
	private const string c_occupied_protect_item = "occupied_protect_item";
	private const string c_occupied_looting_item = "occupied_looting_item";
	private const string c_occupying_item = "occupying_item";
	private const string c_produce_item = "produce_item";
	private const string c_countdown_item = "countdown_item";
	private const string c_boost_item = "boost_item";
	private const string c_troop_item = "troop_item";
	/// <summary>
	/// Set only in view_open. view_refresh keeps the earlier value.
	/// </summary>
	private int m_self_aid;
	/// <summary>
	/// Floor for the displayed loot figure. A total at or below it is shown in red with the
	/// minimum-status label.
	/// </summary>
	private long m_jewel_min_num;
	private DynamicScrollObjList m_content_obj_list = new DynamicScrollObjList();
	private FortressDetail m_fortress_detail = new FortressDetail();
	
	/// <summary>
	/// Links the tween to the window root and registers SetItemValue as the list's row filler. This
	/// must run before view_open, which plays the tween.
	/// </summary>
	public override void view_init(Hashtable hash_param)
	{
		base.view_init(hash_param);
		
		m_play_tween = m_trans.GetComponent<UIPlayTween>();
		m_play_tween.tweenTarget = m_trans.gameObject;
		
		m_content_obj_list.Init(m_ui_container["fortress_main_list_panel"].transform
		                        , m_ui_container["fortress_main_list_root"].transform
		                        , SetItemValue
		                        , DynamicScrollObjList.ScrollDirection.Vertical);
	}
	
	/// <summary>
	/// The detail and both ids are stored before the three setters run, because all of them read
	/// these fields. The coroutine ends on its first step.
	/// </summary>
	public override IEnumerator view_open(Hashtable hash_param)
	{
		UiUtil.SetClickable(m_trans, true);
		m_ui_container[m_trans].active = true;
		m_play_tween.Play(true);
		
		// The caller must pass a FortressDetail under this key, since the header, content and
		// footer all read its fields.
		m_fortress_detail = (FortressDetail)hash_param["fortress_detail"];
		m_self_aid = UserData.GetAllianceId();
		m_jewel_min_num = FortressModel.GetFortressMagicCrystalMinNum();
		
		SetFortressMainHead();
		SetFortressMainContent();
		SetFortressMainFoot();
		
		yield break;
	}
	
	/// <summary>
	/// If no tween was found, the window is deactivated directly instead of playing the tween
	/// backwards.
	/// </summary>
	public override IEnumerator view_close(Hashtable hash_param)
	{
		if(m_play_tween != null)
		{
			m_play_tween.Play(false);
		}
		else
		{
			m_ui_container[m_trans].active = false;
		}
		
		yield break;
	}
	
	/// <summary>
	/// Rebuilds all three sections from a new detail but leaves m_self_aid, m_jewel_min_num and the
	/// tween as they are.
	/// </summary>
	void view_refresh(Hashtable hash_param)
	{
		m_fortress_detail = (FortressDetail)hash_param["fortress_detail"];
		SetFortressMainHead();
		SetFortressMainContent();
		SetFortressMainFoot();
	}
	
	void SetFortressMainHead()
	{
		// Cancelling first stops repeated calls, such as open followed by refresh, from stacking a
		// second timer.
		CancelInvoke("UpdatePeaceTime");
		
		m_ui_container["header"]["fortress_bg"].icon = DataUtil.GetIconName(ICON_TYPE.ICON_BG, 47);
		// Icon variant 0 marks a fortress owned by the player's alliance and variant 1 any other.
		if(m_self_aid == m_fortress_detail.m_owner_aid)
		{
			m_ui_container["header"]["fortress_icon"].icon = DataUtil.GetIconName(ICON_TYPE.FORTRESS_ICON, 0);
		}
		else
		{
			m_ui_container["header"]["fortress_icon"].icon = DataUtil.GetIconName(ICON_TYPE.FORTRESS_ICON, 1);
		}
		m_ui_container["header"]["fortress_icon_bg"].icon = DataUtil.GetIconName(ICON_TYPE.ICON_MISSING, 217);
		
		m_ui_container["header"]["player_name_desc"].text = FortressModel.GetFortressName(m_fortress_detail.m_owner_al_nick);
		// The owner position is a cell id turned into x and y. Label 86 gets the server id, x and
		// y joined by '&', so server 12 at (300, 450) gives "12&300&450".
		Coord coord = CityModel.IdToCoord(m_fortress_detail.m_owner_pos);
		m_ui_container["header"]["fortress_location_btn"].text = DocmData.GetEscLabel(86, ""
		                                                                                      + m_fortress_detail.m_owner_sid
		                                                                                      + "&" + coord.m_x
		                                                                                      + "&" + coord.m_y);
		
		// True only when the player's alliance owns the fortress and a different alliance occupies
		// it. With self 5, owner 5 and occupant 9 it is true; with occupant 5 it is false.
		bool is_occupied = (m_self_aid == m_fortress_detail.m_owner_aid 
		                    && m_self_aid != m_fortress_detail.m_occupant_aid);
		if(is_occupied)
		{
			m_ui_container["header"]["occupied_desc"].active = true;
			UiUtil.SetWidgetLeftRight(m_ui_container["header"]["player_name_desc"].transform
			                          , m_ui_container["header"]["occupied_desc"].transform
			                          , 6, true);
		}
		else
		{
			m_ui_container["header"]["occupied_desc"].active = false;
		}
		
		// The occupant line stays hidden when there is no occupant name, or when the occupied
		// notice already stands beside the owner name.
		if(string.IsNullOrEmpty(m_fortress_detail.m_occupant_uname) || is_occupied)
		{
			m_ui_container["header"]["occupant_desc"].active = false;
		}
		else
		{
			m_ui_container["header"]["occupant_desc"].active = true;
			string user_name = DataUtil.GetFullUserName(m_fortress_detail.m_occupant_uname
			                                            , m_fortress_detail.m_occupant_kid
			                                            , m_fortress_detail.m_occupant_al_nick
			                                            , !string.IsNullOrEmpty(m_fortress_detail.m_occupant_al_nick));
			if(m_self_aid == m_fortress_detail.m_owner_aid)
			{
				m_ui_container["header"]["occupant_desc"].text = DocmData.GetEscLabel(33257, user_name);
			}
			else
			{
				m_ui_container["header"]["occupant_desc"].text = DocmData.GetEscLabel(33251, user_name);
			}
			UiUtil.SetWidgetUpDown(m_ui_container["header"]["fortress_location_btn"].transform
			                       , m_ui_container["header"]["occupant_desc"].transform
			                       , 16, true);
		}
		
		// In the preview phase the time line is chained under whichever line sits lowest: the
		// occupant line if shown, otherwise the location button. It counts down to the event's
		// begin time.
		if(ThemeEventModel.IsAvaEventPreview())
		{
			m_ui_container["header"]["time_desc"].active = true;
			if(m_ui_container["header"]["occupant_desc"].active)
			{
				UiUtil.SetWidgetUpDown(m_ui_container["header"]["occupant_desc"].transform
				                       , m_ui_container["header"]["time_desc"].transform
				                       , 16, true);
			}
			else
			{
				UiUtil.SetWidgetUpDown(m_ui_container["header"]["fortress_location_btn"].transform
				                       , m_ui_container["header"]["time_desc"].transform
				                       , 16, true);
			}
			ThemeBasicEventBrief theme_brief = ThemeEventModel.GetAvaEventBrief();
			long preview_time = theme_brief.m_begin_time - TimerManager.GameTime();
			m_ui_container["header"]["time_desc"].text 
				= DocmData.GetEscLabel(33258, Util.SecToDHMS((int)preview_time));
			InvokeRepeating("UpdatePeaceTime", 1f, 1f);
		}
		else if(ThemeEventModel.IsAvaEventOngoing())
		{
			m_ui_container["header"]["time_desc"].active = false;
			InvokeRepeating("UpdatePeaceTime", 1f, 1f);
		}
		else
		{
			m_ui_container["header"]["time_desc"].active = false;
		}
	}
	
	void SetFortressMainContent()
	{
		// Both content timers are stopped before the rows are rebuilt and restarted at the end, so
		// only one of each runs.
		CancelInvoke("UpdateOccupantTime");
		CancelInvoke("UpdateAncientJewelNum");
		
		// For example, an owned fortress held by another alliance during the event gives data
		// [detail, "title", "boost"] with names [occupied_looting_item, title_item, boost_item].
		m_data_list = new List<object>();
		List<string> item_name_list = new List<string>();
		
		if(m_fortress_detail.m_owner_aid == m_self_aid)
		{
			if(ThemeEventModel.IsAvaEventOngoing())	//战争进行中
			{
				if(m_fortress_detail.m_occupant_aid == m_self_aid)
				{
					m_data_list.Add(m_fortress_detail);
					item_name_list.Add(c_produce_item);
					
					m_data_list.Add("title");
					item_name_list.Add(c_title_item_name);
					
					m_data_list.Add("boost");
					item_name_list.Add(c_boost_item);
					
					m_data_list.Add("troop");
					item_name_list.Add(c_troop_item);
				}
				else
				{
					m_data_list.Add(m_fortress_detail);
					item_name_list.Add(c_occupied_looting_item);
					
					m_data_list.Add("title");
					item_name_list.Add(c_title_item_name);
					
					m_data_list.Add("boost");
					item_name_list.Add(c_boost_item);
				}
			}
			else//战争结束
			{
				if(m_fortress_detail.m_occupant_aid == m_self_aid)
				{
					m_data_list.Add("title");
					item_name_list.Add(c_title_item_name);
					
					m_data_list.Add("boost");
					item_name_list.Add(c_boost_item);
					
					m_data_list.Add("troop");
					item_name_list.Add(c_troop_item);
				}
				else
				{
					// The protection row is added only while the occupation end time is still
					// ahead. Once it has passed, the list starts at the title row.
					if(m_fortress_detail.m_occupy_endtime > TimerManager.GameTime())
					{
						m_data_list.Add(m_fortress_detail);
						item_name_list.Add(c_occupied_protect_item);
					}
					
					m_data_list.Add("title");
					item_name_list.Add(c_title_item_name);
					
					m_data_list.Add("boost");
					item_name_list.Add(c_boost_item);
				}
			}
		}
		else//非己方要塞
		{
			if(ThemeEventModel.IsAvaEventOngoing())	//战争进行中
			{
				m_data_list.Add(m_fortress_detail);
				item_name_list.Add(c_occupying_item);
				
				m_data_list.Add("title");
				item_name_list.Add(c_title_item_name);
				
				m_data_list.Add("boost");
				item_name_list.Add(c_boost_item);

				m_data_list.Add("troop");
				item_name_list.Add(c_troop_item);
			}
			else//战争结束
			{
				// For another alliance's fortress the countdown row likewise appears only before
				// the occupation end time.
				if(m_fortress_detail.m_occupy_endtime > TimerManager.GameTime())
				{
					m_data_list.Add(m_fortress_detail);
					item_name_list.Add(c_countdown_item);
				}
				
				m_data_list.Add("title");
				item_name_list.Add(c_title_item_name);
				
				m_data_list.Add("boost");
				item_name_list.Add(c_boost_item);

				m_data_list.Add("troop");
				item_name_list.Add(c_troop_item);
			}
		}

		// The timers are restarted whatever rows were added. On its first tick, a timer with no
		// matching row cancels itself.
		m_content_obj_list.SetItemListByMaxIdx(item_name_list);
		InvokeRepeating("UpdateOccupantTime", 1f, 1f);
		InvokeRepeating("UpdateAncientJewelNum", 1f, 1f);
	}
	
	/// <summary>
	/// Shows one of three footer tabs. Relocation is possible when the player's alliance owns the
	/// fortress, the player can manage the alliance, and the owner also occupies it. It is blocked
	/// when the owner can manage but another alliance occupies it. Every other case gets the
	/// no-relocate tab.
	/// </summary>
	void SetFortressMainFoot()
	{
		if(m_fortress_detail.m_owner_aid == m_self_aid
		   && AllianceModel.CanManageAlliance())
		{
			if(m_fortress_detail.m_owner_aid == m_fortress_detail.m_occupant_aid)
			{
				m_ui_container["footer"]["can_relocate_status"].SetTab();
			}
			else
			{
				m_ui_container["footer"]["cannot_relocate_status"].SetTab();
			}
		}
		else
		{
			m_ui_container["footer"]["no_relocate_status"].SetTab();
		}
	}
	
	/// <summary>
	/// Row filler called by the scroll list. The index points into m_data_list, so only the detail
	/// rows cast their entry. Title, boost and troop rows return with nothing filled.
	/// </summary>
	void SetItemValue(Transform trans, int index)
	{
		if(trans.name.Contains(c_title_item_name))
		{
			return;
		}
		
		if(trans.name.Contains(c_boost_item))
		{
			return;
		}
		
		if(trans.name.Contains(c_troop_item))
		{
			return;
		}
		
		if(trans.name.Contains(c_occupied_protect_item))
		{
			// The cast works because this kind of row is only ever added together with the
			// FortressDetail at the same index.
			FortressDetail detial_data = (FortressDetail)m_data_list[index];
			m_ui_container[trans]["alliance_icon"].icon = detial_data.m_occupant_al_icon_name;
			m_ui_container[trans]["name_desc"].text 
				= DocmData.GetEscLabel(33263, detial_data.m_occupant_al_nick);
			
			m_ui_container[trans]["occupant_desc"].text 
				= DocmData.GetEscLabel(33274, detial_data.m_occupant_uname);
			
			Coord detail_coord = CityModel.IdToCoord(m_fortress_detail.m_occupant_pos);
			m_ui_container[trans]["occupant_location_btn"].text 
				= DocmData.GetEscLabel(86, ""
		                                                                                + detial_data.m_occupant_sid
			                                                                                + "&" + detail_coord.m_x
			                                                                                + "&" + detail_coord.m_y);
			// Remaining seconds until the occupation ends, cast to int for the
			// day-hour-minute-second text.
			long update_time = m_fortress_detail.m_occupy_endtime - TimerManager.GameTime();
			m_ui_container[trans]["countdown_desc"].text 
				= DocmData.GetEscLabel(33269, Util.SecToDHMS((int)update_time));
			
			return;
		}
		
		if(trans.name.Contains(c_occupied_looting_item))
		{
			FortressDetail detial_data = (FortressDetail) m_data_list[index];
			m_ui_container[trans]["alliance_icon"].icon = detial_data.m_occupant_al_icon_name;
			m_ui_container[trans]["name_desc"].text 
				= DocmData.GetEscLabel(33263, detial_data.m_occupant_al_nick);
			m_ui_container[trans]["occupant_desc"].text 
				= DocmData.GetEscLabel(33274, detial_data.m_occupant_uname);
			Coord detail_coord = CityModel.IdToCoord(m_fortress_detail.m_occupant_pos);
			m_ui_container[trans]["occupant_location_btn"].text 
				= DocmData.GetEscLabel(86, ""
			                                                                                + detial_data.m_occupant_sid
				                                                                                + "&" + detail_coord.m_x
				                                                                                + "&" + detail_coord.m_y);
			
			// Elapsed seconds since the jewel count was last updated, with a future update time
			// clamped to 0 so the estimate never falls below the stored count.
			long update_time = TimerManager.GameTime() - m_fortress_detail.m_ancient_jewel_update_time;
			update_time = (update_time > 0) ? update_time : 0;
			// Estimated loot is the stored count plus elapsed seconds times rate, raised to the
			// minimum. For example, 1000 plus 30 s at 2 gives 1060, and with a minimum of 2000 it
			// shows 2000.
			long cure_num = m_fortress_detail.m_ancient_jewel_num 
				+ update_time*m_fortress_detail.m_ancient_jewel_produce_rate;
			cure_num = (cure_num < m_jewel_min_num) ? m_jewel_min_num : cure_num;

			// After the clamp this holds only when the total equals the minimum. That case shows
			// the minimum in red, while higher totals show in brown with the occupant alliance
			// named.
			if(cure_num <= m_jewel_min_num)
			{
				m_ui_container[trans]["loot_status_desc"].text = DocmData.GetLabel(33270);
				m_ui_container[trans]["loot_num"].text 
					= Util.LongValueToCommaString(m_jewel_min_num);
				UiUtil.SetLabelStyle(m_ui_container[trans]["loot_num"].transform, LabelStyle.Red24N);
			}
			else
			{
				m_ui_container[trans]["loot_status_desc"].text 
					= DocmData.GetEscLabel(33285, detial_data.m_occupant_al_nick);
				m_ui_container[trans]["loot_num"].text 
					= Util.LongValueToCommaString(cure_num);
				UiUtil.SetLabelStyle(m_ui_container[trans]["loot_num"].transform, LabelStyle.Brown24N);
			}
			m_ui_container[trans]["diamond_icon"].icon = DataUtil.GetIconName(ICON_TYPE.ICON_MISSING, 213);
			// Chains loot_desc, then the diamond icon, then loot_num left to right with a 1-unit
			// gap, so the number moves with the text width.
			UiUtil.SetWidgetLeftRight(m_ui_container[trans]["loot_desc"].transform
			                          , m_ui_container[trans]["diamond_icon"].transform
			                          , 1, true);
			UiUtil.SetWidgetLeftRight(m_ui_container[trans]["diamond_icon"].transform
			                          , m_ui_container[trans]["loot_num"].transform
			                          , 1, true);
			
			return;
		}
		
		// Uses the same loot estimate as the looting row, but the above-minimum label does not
		// name an alliance.
		if(trans.name.Contains(c_occupying_item))
		{
			FortressDetail detial_data = (FortressDetail) m_data_list[index];
			long update_time = TimerManager.GameTime() - m_fortress_detail.m_ancient_jewel_update_time;
			update_time = (update_time > 0) ? update_time : 0;
			long cure_num = m_fortress_detail.m_ancient_jewel_num 
				+ update_time*m_fortress_detail.m_ancient_jewel_produce_rate;
			cure_num = (cure_num < m_jewel_min_num) ? m_jewel_min_num : cure_num;

			if(cure_num <= m_jewel_min_num)
			{
				m_ui_container[trans]["loot_status_desc"].text = DocmData.GetLabel(33270);
				m_ui_container[trans]["loot_num"].text 
					= Util.LongValueToCommaString(m_jewel_min_num);
				UiUtil.SetLabelStyle(m_ui_container[trans]["loot_num"].transform, LabelStyle.Red24N);
			}
			else
			{
				m_ui_container[trans]["loot_status_desc"].text 
					= DocmData.GetLabel(33265);
				m_ui_container[trans]["loot_num"].text 
					= Util.LongValueToCommaString(cure_num);
				UiUtil.SetLabelStyle(m_ui_container[trans]["loot_num"].transform, LabelStyle.Brown24N);
			}
			m_ui_container[trans]["diamond_icon"].icon = DataUtil.GetIconName(ICON_TYPE.ICON_MISSING, 213);
			UiUtil.SetWidgetLeftRight(m_ui_container[trans]["loot_desc"].transform
			                          , m_ui_container[trans]["diamond_icon"].transform
			                          , 1, true);
			UiUtil.SetWidgetLeftRight(m_ui_container[trans]["diamond_icon"].transform
			                          , m_ui_container[trans]["loot_num"].transform
			                          , 1, true);
			return;
		}
		
		// Shows the stored jewel count without elapsed growth. UpdateAncientJewelNum adds the
		// growth from its first tick onwards.
		if(trans.name.Contains(c_produce_item))
		{
			FortressDetail detial_data = (FortressDetail) m_data_list[index];
			m_ui_container[trans]["produce_num"].text 
				= Util.LongValueToCommaString(detial_data.m_ancient_jewel_num);
			m_ui_container[trans]["produce_rate_desc"].text 
				= DocmData.GetEscLabel(33268, detial_data.m_ancient_jewel_produce_rate.ToString());
			m_ui_container[trans]["diamond_icon"].icon = DataUtil.GetIconName(ICON_TYPE.ICON_MISSING, 213);
			UiUtil.SetWidgetLeftRight(m_ui_container[trans]["produce_desc"].transform
			                          , m_ui_container[trans]["diamond_icon"].transform
			                          , 1, true);
			UiUtil.SetWidgetLeftRight(m_ui_container[trans]["diamond_icon"].transform
			                          , m_ui_container[trans]["produce_num"].transform
			                          , 1, true);
			return;
		}
		
		// Countdown row for another alliance's fortress, counting down to the same occupation end
		// time as the protection row.
		if(trans.name.Contains(c_countdown_item))
		{
			FortressDetail detial_data = (FortressDetail) m_data_list[index];
			long update_time = m_fortress_detail.m_occupy_endtime - TimerManager.GameTime();
			m_ui_container[trans]["countdown_desc"].text 
				= DocmData.GetEscLabel(33269, Util.SecToDHMS((int)update_time));
			return;
		}
	}

	/// <summary>
	/// Stops once the main page is inactive. In preview it refreshes the countdown and, once the
	/// begin time has passed, requests a refresh with no parameters. While the event runs it only
	/// watches for the end time, then requests a refresh with need_request set. In any other phase
	/// it just stops.
	/// </summary>
	void UpdatePeaceTime()
	{
		if(!m_ui_container["fortress_main_page"].active)
		{
			CancelInvoke("UpdatePeaceTime");
			return;
		}
		
		ThemeBasicEventBrief theme_brief = ThemeEventModel.GetAvaEventBrief();
		if(ThemeEventModel.IsAvaEventPreview())
		{
			long preview_time = theme_brief.m_begin_time - TimerManager.GameTime();
			if(preview_time>=0)
			{
				m_ui_container["header"]["time_desc"].text 
				= DocmData.GetEscLabel(33258, Util.SecToDHMS((int)preview_time));
			}
			else
			{
				CancelInvoke("UpdatePeaceTime");
				MsgManager.Broadcast(MsgHelper.Action("FortressMain", "action_refresh"), null);
			}
		}
		else if(ThemeEventModel.IsAvaEventOngoing())
		{
			long end_time = theme_brief.m_end_time - TimerManager.GameTime();
			if(end_time < 0)
			{
				CancelInvoke("UpdatePeaceTime");
				Hashtable param = new Hashtable();
				param.Add("need_request", true);
				MsgManager.Broadcast(MsgHelper.Action("FortressMain", "action_refresh"), param);
			}
		}
		else
		{
			CancelInvoke("UpdatePeaceTime");
		}
	}

	void UpdateOccupantTime()
	{
		// Works on the row transforms the list currently holds. is_refresh records whether any
		// countdown row was found.
		List<Transform> item_list = m_content_obj_list.GetTransfromList();
		bool is_refresh = false;
		for(int i=0; i<item_list.Count; ++i)
		{
			Transform item_trans = item_list[i];
			if(item_trans.name.Contains(c_occupied_protect_item))
			{
				is_refresh = true;
				// Recomputes the time left each tick from the occupation end time rather than
				// counting down a stored value.
				if(m_fortress_detail.m_occupy_endtime > TimerManager.GameTime())
				{
					long update_time = m_fortress_detail.m_occupy_endtime - TimerManager.GameTime();
					m_ui_container[item_trans]["countdown_desc"].text 
						= DocmData.GetEscLabel(33269, Util.SecToDHMS((int)update_time));
				}
				else
				{
					// Once the time is up the timer stops and a refresh with need_request is
					// broadcast.
					CancelInvoke("UpdateOccupantTime");
					Hashtable param = new Hashtable();
					param.Add("need_request", true);
					MsgManager.Broadcast(MsgHelper.Action("FortressMain", "action_refresh"), param);
				}
			}
			else if(item_trans.name.Contains(c_countdown_item))
			{
				is_refresh = true;
				if(m_fortress_detail.m_occupy_endtime > TimerManager.GameTime())
				{
					long update_time = m_fortress_detail.m_occupy_endtime - TimerManager.GameTime();
					m_ui_container[item_trans]["countdown_desc"].text 
						= DocmData.GetEscLabel(33269, Util.SecToDHMS((int)update_time));
				}
				else
				{
					CancelInvoke("UpdateOccupantTime");
					Hashtable param = new Hashtable();
					param.Add("need_request", true);
					MsgManager.Broadcast(MsgHelper.Action("FortressMain", "action_refresh"), param);
				}
			}
		}
		// No countdown row among the current rows, so the timer has nothing to update and stops.
		if(!is_refresh)
		{
			CancelInvoke("UpdateOccupantTime");
		}
	}

	/// <summary>
	/// Adds elapsed growth to the loot or production rows each second using the same formula as
	/// SetItemValue. It stops when no such row exists or the loot total reaches the minimum.
	/// </summary>
	void UpdateAncientJewelNum()
	{
		List<Transform> item_list = m_content_obj_list.GetTransfromList();
		bool is_refresh = false;
		for(int i=0; i<item_list.Count; ++i)
		{
			Transform item_trans = item_list[i];
			if(item_trans.name.Contains(c_occupied_looting_item))
			{
				is_refresh = true;
				long update_time = TimerManager.GameTime() - m_fortress_detail.m_ancient_jewel_update_time;
				update_time = (update_time > 0) ? update_time : 0;
				long cure_num = m_fortress_detail.m_ancient_jewel_num 
					+ update_time*m_fortress_detail.m_ancient_jewel_produce_rate;
				cure_num = (cure_num < m_jewel_min_num) ? m_jewel_min_num : cure_num;
				m_ui_container[item_trans]["loot_num"].text 
					= Util.LongValueToCommaString(cure_num);
				// At the minimum the counter stops, and a refresh without parameters rebuilds the
				// rows so the red status appears, unless the row already shows it.
				if(cure_num <= m_jewel_min_num)
				{
					CancelInvoke("UpdateAncientJewelNum");
					if(m_ui_container[item_trans]["loot_status_desc"].text != DocmData.GetLabel(33270))
						MsgManager.Broadcast(MsgHelper.Action("FortressMain", "action_refresh"), null);
				}
			}
			else if(item_trans.name.Contains(c_occupying_item))
			{
				is_refresh = true;
				long update_time = TimerManager.GameTime() - m_fortress_detail.m_ancient_jewel_update_time;
				update_time = (update_time > 0) ? update_time : 0;
				long cure_num = m_fortress_detail.m_ancient_jewel_num 
					+ update_time*m_fortress_detail.m_ancient_jewel_produce_rate;
				cure_num = (cure_num < m_jewel_min_num) ? m_jewel_min_num : cure_num;
				m_ui_container[item_trans]["loot_num"].text 
					= Util.LongValueToCommaString(cure_num);
				if(cure_num <= m_jewel_min_num)
				{
					CancelInvoke("UpdateAncientJewelNum");
					if(m_ui_container[item_trans]["loot_status_desc"].text != DocmData.GetLabel(33270))
						MsgManager.Broadcast(MsgHelper.Action("FortressMain", "action_refresh"), null);
				}
			}
			else if(item_trans.name.Contains(c_produce_item))
			{
				// The production total has no minimum clamp and no stop condition, so it keeps
				// growing for as long as the row exists.
				is_refresh = true;
				long cure_num = m_fortress_detail.m_ancient_jewel_num;
				long update_time = TimerManager.GameTime() - m_fortress_detail.m_ancient_jewel_update_time;
				update_time = (update_time > 0) ? update_time : 0;
				cure_num = cure_num + update_time*m_fortress_detail.m_ancient_jewel_produce_rate;
				m_ui_container[item_trans]["produce_num"].text 
					= Util.LongValueToCommaString(cure_num);
			}
		}
		// None of the jewel rows is present, so the timer stops itself.
		if(!is_refresh)
		{
			CancelInvoke("UpdateAncientJewelNum");
		}
	}
}
