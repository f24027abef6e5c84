/*
 * Drives the forge building's main page: opening plays a show tween and builds the page from a
 * parameter table, and closing plays it in reverse or hides the view. view_init must run first,
 * because it prepares the widget container, finds the tween and sets up the tab group and the
 * vertical scroll view that the other methods use. The table says whether a forging task is
 * running and carries its action detail and the remaining scroll count. While a task runs, a
 * one-second repeating Invoke refreshes the progress bar, its status variant and its label. The
 * timer stops itself when the page or the forging panel is hidden, or asks for a rebuild once the
 * task's end time passes.
 */
using System.Collections;
using UnityEngine;
using static DocmBaseData;


public class ForgeView : BuildingBaseView
{
	/// <summary>
	/// Widget names handed to the container's Prepare in view_init; other names such as base_grid
	/// are also looked up later.
	/// </summary>
	private static string[] needAddWidgetObj = {"split_bg", "forge_main_page","progress_bar","forging_equip_info_root", "split_lb", "top_left_pos"} ;

	/// <summary>
	/// Taken from this view's own transform; view_init does not check for null before using it.
	/// </summary>
	private UIPlayTween m_play_tween = null ;

	private bool m_is_forging = false ;                                         //    当前是否处于任务中
	private ActionDetail m_forging_action = new ActionDetail() ;                //    铁匠铺相关的action
	private TabGroup m_forge_tab_group = new TabGroup() ;		//	主页和锻造界面切换
	private CameraView m_forge_base_info_scroll_view = new CameraView() ;		//	锻造界面的滚动容器

	
	public override void view_init(Hashtable hash_param)
	{
		base.view_init(hash_param) ;
		m_ui_container.Prepare(needAddWidgetObj) ;

		m_play_tween = m_trans.GetComponent<UIPlayTween>() ;
		m_play_tween.tweenTarget = m_trans.gameObject ;

		m_forge_tab_group.AddTab(m_ui_container["forge_main_page"].transform) ;
		m_forge_base_info_scroll_view.Init(m_ui_container["forge_base_info_scroll_view"].transform, CameraView.ScrollDirection.Vertical) ;
	}
	
	public override IEnumerator view_open(Hashtable hash_param)
	{
		UiUtil.SetClickable(m_trans, true) ;
		m_ui_container[m_trans].active = true ;
		m_play_tween.Play(true) ;
		// Hashtable.Add throws on an existing key, so the old entry is removed first; opening
		// therefore always asks the scroll view to reset its position.
		hash_param.Remove("re_pos"); 
		hash_param.Add("re_pos", true); 
		SetForgeMainPage(hash_param) ;
		yield break ;
	}
	
	public override IEnumerator view_close(Hashtable hash_param)
	{
		// SetClickable returns a BoxCollider, which is then enabled again when one was found.
		BoxCollider widget = UiUtil.SetClickable(transform, false) ;
		if (widget != null)
		{
			widget.enabled = true ;
		}

		// With a tween the view hides by playing it backwards; without one it is switched off at
		// once.
		if (m_play_tween != null)
		{
			m_play_tween.Play(false) ;
		}
		else
		{
			m_ui_container[m_trans].active = false ;
		}
		yield break ;
	}

	public void view_forge_main_page(Hashtable hash_param)
	{
		SetForgeMainPage(hash_param) ;
	}

	void SetForgeMainPage(Hashtable hash_param)
	{
		// Stops any refresh timer left from the last build; it is only restarted when the new data
		// says a task is running.
		CancelInvoke("UpdateForgeMainPage");
		m_forge_tab_group.SetTab("forge_main_page") ;
		// Sends an empty table to this view's own plugin, asking it to refresh the building info.
		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_set_building_info"), new Hashtable()) ;
		SetForgeBaseInfoScrollView(hash_param) ;
		// A missing re_pos key counts as false, so the scroll view keeps its current position.
		bool redo_position = (hash_param.ContainsKey("re_pos") ? (bool)hash_param["re_pos"] : false );
		m_forge_base_info_scroll_view.UpdateView(redo_position, false, true);			//	更新视图
	}

	/// <summary>
	/// Runs once per second through InvokeRepeating and always cancels its own schedule before
	/// leaving for good.
	/// </summary>
	void UpdateForgeMainPage()
	{
		if (!m_ui_container["forge_main_page"].active || !m_ui_container["forging_equip_info_root"].active)
		{
			CancelInvoke("UpdateForgeMainPage");
			return ;
		}

		if (m_is_forging)
		{
			// Game time and m_time_end are subtracted directly, so both must use the same time
			// unit.
			long rest_time = m_forging_action.m_time_end - TimerManager.GameTime() ; 
			if (rest_time <= 0)
			{
				CancelInvoke("UpdateForgeMainPage");
				// When the task is done, a rebuild of the main page is requested from the Forge
				// plugin rather than updated here.
				MsgManager.Broadcast(MsgHelper.Action("Forge", "action_forge_main_page"), new Hashtable()) ;
			}
			else
			{
				SetForgingProgressBar() ;
			}
		}
	}

	public void view_back_btn(Hashtable hash_param)
	{
	}

	void SetForgeBaseInfoScrollView(Hashtable hash_param)
	{
		m_ui_container["base_grid"]["forge_info_root"]["icon"].icon = DataUtil.GetIconName(ICON_TYPE.ICON_MISSING, 83);
		m_ui_container["base_grid"]["store_info_root"]["icon"].icon = DataUtil.GetIconName(ICON_TYPE.ICON_MISSING, 109);
		m_ui_container["base_grid"]["compose_matter_info_root"]["icon"].icon = DataUtil.GetIconName(ICON_TYPE.ICON_MISSING, 84);

		m_ui_container["inventory_grid"]["equipment_info_root"]["icon"].icon = DataUtil.GetIconName(ICON_TYPE.ICON_MISSING,126);
		m_ui_container["inventory_grid"]["material_info_root"]["icon"].icon = DataUtil.GetIconName(ICON_TYPE.ICON_MISSING,127);
		m_ui_container["inventory_grid"]["crystals_info_root"]["icon"].icon = DataUtil.GetIconName(ICON_TYPE.ICON_MISSING,128);
		m_ui_container["inventory_grid"]["soul_info_root"]["icon"].icon = DataUtil.GetIconName(ICON_TYPE.ICON_MISSING,88);
		m_ui_container["inventory_grid"]["fragment_info_root"]["icon"].icon = DataUtil.GetIconName(ICON_TYPE.ICON_MISSING,86);


		// is_forging is a required key; if it is missing, unboxing the null value throws.
		m_is_forging = (bool)hash_param["is_forging"] ;

		if (m_is_forging)
		{
			m_ui_container["forge_main_page"]["forging_equip_info_root"].active = true;
			UiUtil.SetWidgetUpDown(m_ui_container["forge_main_page"]["forging_equip_info_root"].transform, m_ui_container["top_left_pos"].transform, 0.0f,true);
			m_ui_container["forge_base_info_scroll_view"]["top_left"].transform.position = m_ui_container["top_left_pos"].transform.position;

			m_forging_action = (ActionDetail)hash_param["forging_action"] ;
			SetForgingInfoRoot();
			// Cancelling before InvokeRepeating stops two timers from running when the page is
			// rebuilt during a task.
			CancelInvoke("UpdateForgeMainPage");
			InvokeRepeating("UpdateForgeMainPage", 1.0f, 1.0f) ;
		}
		else
		{
			m_ui_container["forge_main_page"]["forging_equip_info_root"].active = false;
			UiUtil.SetWidgetUpDown(m_ui_container["forge_main_page"]["building_info_root"].transform, m_ui_container["top_left_pos"].transform, 0.0f,true);
			m_ui_container["forge_base_info_scroll_view"]["top_left"].transform.position = m_ui_container["top_left_pos"].transform.position;
		}

		int scrolls_num = (int)hash_param["scrolls_num"] ;			//	剩余的重铸卷轴数量
		m_ui_container["base_grid"]["scroll_num_desc"].text = scrolls_num.ToString() ;
		// The badge is shown only when at least one scroll remains and the config flag is on.
		m_ui_container["base_grid"]["scroll_num_desc"].active = scrolls_num > 0 && ConfigUtil.GetBoolField(ConfigType.FORGE_SCROLL_NUM) ? true : false ;
		float scroll_num_desc_height = m_ui_container["base_grid"]["scroll_num_desc"]["bg"].tex_size.y ;
		// Shrinking the background to 5 first keeps its old width out of the bounds measured next.
		m_ui_container["base_grid"]["scroll_num_desc"]["bg"].tex_size = new Vector2(5.0f, scroll_num_desc_height);
		Bounds scroll_num_desc_size = NGUIMath.CalculateRelativeWidgetBounds(m_ui_container["base_grid"]["scroll_num_desc"].transform);
		// Padding is 5 on top of the measured width: bounds 40 wide give a 45-wide background.
		m_ui_container["base_grid"]["scroll_num_desc"]["bg"].tex_size = new Vector2(scroll_num_desc_size.size.x + 5.0f,scroll_num_desc_height);
		if( EquipmentModel.HasNewScrollTheme() )
		{
			m_ui_container["base_grid"]["new_scroll_status"].SetTab();
		}
		else
		{
			m_ui_container["base_grid"]["empty_status"].SetTab();
		}
	}

	void SetForgingInfoRoot()
	{
		// Every forging action is assumed to carry an ActionParamEquip; a different type makes
		// this cast throw.
		ActionParamEquip param = (ActionParamEquip)m_forging_action.m_param ;
		//进阶额外特殊处理
		if (m_forging_action.m_action_type == (int)(ActionType.EQUIP_UPSTAR))
		{
			// Upgrade actions show the equipment's own icon by game id; all other actions show the
			// suit icon by suit id.
			GameEquipment equip = EquipmentModel.GetGameEquipment(param.m_game_id);
			m_ui_container["forge_main_page"]["forging_equip_info_root"]["equip_icon"].icon = equip.m_baisc.m_icon_name;
		}
		else
		{
			m_ui_container["forge_main_page"]["forging_equip_info_root"]["equip_icon"].icon = DataUtil.GetIconName(ICON_TYPE.SUIT_ICON_TYPE, param.m_suit_id);
		}


		SetForgingProgressBar() ;
	}

	void SetForgingProgressBar()
	{
		long progress_rest_time = m_forging_action.m_time_end - TimerManager.GameTime() ;
		// Clamped so that a finished task shows zero rather than negative time.
		if (progress_rest_time < 0)
		{
			progress_rest_time = 0;
		}
		int free_instant_time = DataUtil.GetFreeInstantTime() ;
		// Status picks one of three panels: free when the remaining time fits within the
		// free-instant allowance, help when the player is in an alliance and the task has no help
		// count and no source alliance, speed-up otherwise.
		if(free_instant_time >= progress_rest_time)
		{
			m_ui_container["forging_equip_info_root"]["speed_up_status"].active = false;
			m_ui_container["forging_equip_info_root"]["free_status"].active = true;
			m_ui_container["forging_equip_info_root"]["help_status"].active = false;
			m_ui_container["forging_equip_info_root"]["forging_progress_bar"]["fg_sp"].icon = DataUtil.GetIconName(215,0) ;
		}
		else if( AllianceModel.HasJoin()  && m_forging_action.m_total_can_help == 0 && m_forging_action.m_source_alliance_id == 0)
		{
			m_ui_container["forging_equip_info_root"]["forging_progress_bar"]["fg_sp"].icon = DataUtil.GetIconName(215,1) ;
			m_ui_container["forging_equip_info_root"]["speed_up_status"].active = false;
			m_ui_container["forging_equip_info_root"]["free_status"].active = false;
			m_ui_container["forging_equip_info_root"]["help_status"].active = true;
		}
		else
		{
			m_ui_container["forging_equip_info_root"]["forging_progress_bar"]["fg_sp"].icon = DataUtil.GetIconName(215,2) ;
			m_ui_container["forging_equip_info_root"]["speed_up_status"].active = true;
			m_ui_container["forging_equip_info_root"]["free_status"].active = false;
			m_ui_container["forging_equip_info_root"]["help_status"].active = false;
		}
		// Progress is the elapsed fraction: cost 600 and 150 remaining give (600-150)/600 = 0.75.
		m_ui_container["forging_equip_info_root"]["forging_progress_bar"].sliderValue = (float)(m_forging_action.m_time_cost - progress_rest_time) / (float)m_forging_action.m_time_cost ;
		m_ui_container["forging_equip_info_root"]["forging_progress_bar"]["desc"].text = Util.SecToDHMS(progress_rest_time) ;

		string name_str = string.Empty ;
		if (m_forging_action.m_action_type == (int)(ActionType.EQUIP_UPSTAR))
		{
			ActionParamEquip param = (ActionParamEquip)m_forging_action.m_param ;
            Equipment equip_info = new Equipment();
            // An unknown game id puts a fallback text with the id into the label instead of
            // failing.
            if (!DocmData.TryEquipmentById(param.m_game_id, ref equip_info))
            {
                name_str = "equip name : " + param.m_game_id + " not exist";
            }
            else
            {
                name_str = equip_info.name;
            }

		}
		else
		{
			name_str = DocmData.GetEquipmentSetNameById(((ActionParamEquip)m_forging_action.m_param).m_suit_id);
		}
        // The name is inserted into a labelled text template by its numeric id.
        m_ui_container["forging_equip_info_root"]["forging_progress_bar"]["action_desc"].text = DocmData.GetEscLabel((int)10056,name_str) ;
	}
}
