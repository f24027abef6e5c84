/*
 * Displays the jail building as two pages: a list of captured dragons and a detail page for one
 * capture. The list page fills a dynamic scroll list with a title row plus one row per JailBrief.
 * Each row is renamed to carry its uid so the per-second refresh can look the brief up again in
 * JailModel and update its countdown. When a countdown expires or the capture count changes, it
 * requests fresh login data and broadcasts a list refresh. The detail page loads a 3D dragon model
 * with lights and shows ransom, owner and execute status, plus a progress bar. Once that bar's
 * timer runs out, the view either closes the popup and goes back, or asks for a refreshed detail.
 * Each page runs its own one-second repeating invoke, which cancels itself when the page is
 * hidden.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class JailView : BuildingBaseView
{
	/// <summary>
	/// Names passed to m_ui_container.Prepare in view_init.
	/// </summary>
	static string[] needAddWidgetObj =
	{
		"jail_page",
		"jail_detail_page",
		"have_capture_tab_group",
		"have_capture_tab_status",
		"have_no_capture_tab_status",
		"space_progress_bar",
		"capture_detail_progress_bar",
		"can_execute_hero_tab_group",
		"can_execute_hero_tab_status",
		"can_not_execute_hero_tab_status",
		"progress_bar",
		"capture_bg",
		"capture_detail_icon",
	};

	private UIPlayTween              m_play_tween;

	/// <summary>
	/// Switches between the list page and the detail page.
	/// </summary>
	private TabGroup m_jail_page_tab_group = new TabGroup();

	/// <summary>
	/// Switches the list page between the populated list and its empty state.
	/// </summary>
	private TabGroup m_have_capture_tab_group = new TabGroup();
	private DynamicScrollObjList m_capture_list_panel_inst = new DynamicScrollObjList();
	/// <summary>
	/// Aligned with the scroll rows: index 0 holds the title string, and indices 1 to n hold
	/// JailBrief entries, so the fill callback reads m_data_list at the row index.
	/// </summary>
	private List<object> m_data_list = new List<object>();
	private const string STATS_TITLE_ITEM_NAME = "capture_title";
	private const string STATS_ITEM_NAME = "capture_list_item";

	private CameraView m_jail_detail_scroll_view = new CameraView();
	private CameraView m_footer_camera_view = new CameraView();

	private TabGroup m_can_execute_hero_tab_group = new TabGroup();

	private Animation m_dragon_animation;
	/// <summary>
	/// The brief count when the list was built; each tick compares it with JailModel's current
	/// count to detect added or removed captures.
	/// </summary>
	private int m_capture_dragon_count;
	/// <summary>
	/// Null until a model load completes; SetJailDetailPage skips its light mask step while it is
	/// null.
	/// </summary>
	private GameObject m_dragon_light;

	private JailBrief m_max_level_hero;
	/// <summary>
	/// Ransoms added after this time get the "new ransom" marker on their row.
	/// </summary>
	private long  m_last_check_jail_time;

	List<JailBrief> m_jail_brief_list = new List<JailBrief>();

	JailDetail m_jail_detail;

	public override void view_init(Hashtable hash_param)
	{
		base.view_init(hash_param);
		m_ui_container.Prepare(needAddWidgetObj);
		m_play_tween = m_trans.GetComponent<UIPlayTween>();
		m_play_tween.tweenTarget = m_trans.gameObject;

		m_jail_page_tab_group.AddTab(m_ui_container["jail_page"].transform);
		m_jail_page_tab_group.AddTab(m_ui_container["jail_detail_page"].transform);

		m_have_capture_tab_group.AddTab(m_ui_container["have_capture_tab_group"]["have_capture_tab_status"].transform);
		m_have_capture_tab_group.AddTab(m_ui_container["have_no_capture_tab_status"].transform);

		// SetStatsAllValue is called with each row's transform and index to fill it.
		m_capture_list_panel_inst.Init(m_ui_container["capture_list_panel"].transform, m_ui_container["capture_list_root"].transform,
		                            SetStatsAllValue, DynamicScrollObjList.ScrollDirection.Vertical, null, null, null, 0, 50, false, null, null);
		
		m_can_execute_hero_tab_group.AddTab(m_ui_container["can_execute_hero_tab_group"]["can_execute_hero_tab_status"].transform);
		m_can_execute_hero_tab_group.AddTab(m_ui_container["can_not_execute_hero_tab_status"].transform);

		m_ui_container["capture_detail_icon"].transform.localEulerAngles = new Vector3(-23, 0, 0);
	}

	public override IEnumerator view_open(Hashtable hash_param)
	{
		UiUtil.SetClickable(m_trans, true);
		m_ui_container[m_trans].active = true;
		m_play_tween.Play(true);

		// Any page_status other than the two pages only shows the window.
		int page_status = (int)hash_param["page_status"];
		switch (page_status) {
		case (int)JAIL_PAGE_STATUS.PAGE_JAILVIEW:
			SetJailPage(hash_param);
			break;
		case (int)JAIL_PAGE_STATUS.PAGE_JAILDETAILVIEW:
			SetJailDetailPage(hash_param);
			break;
		}
		yield break;
	}
	
	public override IEnumerator view_close(Hashtable hash_param)
	{
		BoxCollider collider = UiUtil.SetClickable(transform, false);
		if (collider != null)
		{
			collider.enabled = true;
		}
		if (m_play_tween != null)
		{
			m_play_tween.Play(false);
		}
		else
		{
			m_ui_container[m_trans].active = false;
		}
		yield break;
	}
	
	private void SetJailPage(Hashtable hash_param)
	{
		// Cancel and re-schedule so that rebuilding the page never stacks timers.
		CancelInvoke("UpdateJailPage");
		m_jail_page_tab_group.SetTab("jail_page");
		Hashtable map = new Hashtable();
		map.Add("page_trans", m_ui_container["jail_page"].transform);
		// Asks the plugin to fill building info into this page's transform.
		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_set_building_info"), map);

		m_jail_brief_list = (List<JailBrief>)hash_param["jail_brief_list"];
		// Optional; when absent, the previous check time is kept.
		if (hash_param.ContainsKey("last_check_jail_time"))
		{
			m_last_check_jail_time = (long)hash_param["last_check_jail_time"];
		}
		if (m_jail_brief_list.Count > 0)
		{
			SetHaveCaptureTabStatus(hash_param);
		}
		else
		{
			SetHaveNoCaptureTabStatus(hash_param);
		}
		InvokeRepeating("UpdateJailPage", 1f, 1f);
	}

	private void UpdateJailPage()
	{
		// Stops when the list page or its populated tab is hidden, which includes the empty state.
		if (!m_ui_container["jail_page"].active
			|| !m_ui_container["have_capture_tab_group"]["have_capture_tab_status"].active)
		{
			CancelInvoke("UpdateJailPage");
			return;
		}
		RefreshCaptureProgressBarList();
	}

	public void view_back_btn(Hashtable hash_param)
	{
	}

	private void SetHaveCaptureTabStatus(Hashtable hash_param)
	{
		m_have_capture_tab_group.SetTab("have_capture_tab_status");
		
		// Rebuilt from scratch. name_list tells the scroll list which prefab each row uses, in the
		// same order as m_data_list. For example, three briefs give [title, item, item, item] and
		// four data entries.
		m_data_list = new List<object>();
		List<string> name_list = new List<string>();

		name_list.Add(STATS_TITLE_ITEM_NAME);
		m_data_list.Add(STATS_TITLE_ITEM_NAME);

		m_max_level_hero = (JailBrief)hash_param["max_level_hero"];

				// Must be a boxed bool; it is handed to SetItemListByMaxIdx.
				bool re_pos = (bool)hash_param["re_pos"];
		m_capture_dragon_count = m_jail_brief_list.Count;
		for (int i = 0; i < m_capture_dragon_count; ++i)
		{
			name_list.Add(STATS_ITEM_NAME);
			m_data_list.Add(m_jail_brief_list[i]);
		}

		m_capture_list_panel_inst.SetItemListByMaxIdx(name_list, re_pos, false, null);
	}

	public void view__d_capture_list_item(Hashtable hash_param)
	{
                // The params must contain "jail_detail", which SetJailDetailPage casts.
                SetJailDetailPage(hash_param);
	}

	private void SetStatsAllValue(Transform trans, int item_idx)
	{
		// Matching uses Contains because item rows are renamed to a uid prefix followed by
		// STATS_ITEM_NAME.
		if (trans.name.Contains(STATS_TITLE_ITEM_NAME))
		{
			// Level and name of the max level hero, joined by "&" for label substitution.
			m_ui_container[trans]["desc"].text = DocmData.GetEscLabel(16066, m_max_level_hero.m_dragon_level + "&" + m_max_level_hero.m_dragon_name);
                }
		else if (trans.name.Contains(STATS_ITEM_NAME))
		{
			SetCaptureListItem(trans, item_idx);
		}
	}

	private void SetCaptureListItem(Transform trans, int index)
	{
		// Ignores indices past the data list.
		if (index >= m_data_list.Count)
		{
			return;
		}
		
		JailBrief brief = (JailBrief)m_data_list[index];
		// The uid in the name lets RefreshCaptureProgressBarList parse it back with
		// Util.GetParamList, and the suffix keeps the Contains test matching.
		trans.name = Util.AddParam(brief.m_uid) + STATS_ITEM_NAME;

		m_ui_container[trans]["capture_icon"].icon = brief.m_dragon_small_icon_name;

		Transform t;
		// A positive ransom uses the ransom layout and chains positions from description to gold
		// icon to amount. Either way, t then points at the status node holding the player and time
		// labels.
		if (brief.m_ransom > 0)
		{
			m_ui_container[trans]["has_ransom_status"].SetTab();
			m_ui_container[trans]["ransom_lb"].text = Util.LongValueToCommaString(brief.m_ransom);
			UiUtil.SetWidgetLeftRight(m_ui_container[trans]["has_ransom_status"]["ransom_desc"].transform, m_ui_container[trans]["has_ransom_status"]["gold_icon"].transform);
			UiUtil.SetWidgetLeftRight(m_ui_container[trans]["has_ransom_status"]["gold_icon"].transform, m_ui_container[trans]["has_ransom_status"]["ransom_lb"].transform);
			// The marker shows when the ransom was added after the last check time, and the marker
			// group is placed 10 past the amount label.
			if (JailModel.GetRansomAddTimeByUid(brief.m_uid) > m_last_check_jail_time)
			{
				m_ui_container[trans]["has_ransom_status"]["has_new_ransom_status"].SetTab();
				UiUtil.SetWidgetLeftRight(m_ui_container[trans]["has_ransom_status"]["ransom_lb"].transform,
				                          m_ui_container[trans]["has_ransom_status"]["new_ransom_tab_group"].transform, 10);
			}
			else
			{
				m_ui_container[trans]["has_ransom_status"]["no_new_ransom_status"].SetTab();
			}
			t = m_ui_container[trans]["has_ransom_status"].transform;
		}
		else
		{
			m_ui_container[trans]["no_ransom_status"].SetTab();
			t = m_ui_container[trans]["no_ransom_status"].transform;
		}

		m_ui_container[trans]["level_lb"].text = DocmData.GetEscLabel(6, brief.m_dragon_level.ToString());
		
		string title = DataUtil.GetFullUserName(brief.m_playr_name, brief.m_kid, brief.m_alliance_nickname, !string.IsNullOrEmpty(brief.m_alliance_nickname));
		m_ui_container[t]["player_desc"].text = DocmData.GetEscLabel(47358, title);
		
		SetCaptureProgressBar(t, brief);

		// The row index sets the depth of the row's line shadow.
		UiUtil.SetShadowItemDepth(m_ui_container[trans]["line_sp"].transform, index);
	}

	private bool SetCaptureProgressBar(Transform trans, JailBrief brief)
	{
		// Remaining seconds; negative once the end time has passed.
		long time = brief.m_jail_action_time.m_end_time - TimerManager.GameTime();
		// A status other than the three listed leaves label id 0.
		int str_id = 0;
		if (brief.m_dragon_status == (int)DRAGON_STATUS.WAIT_KILL)
		{
			str_id = 55031;
		}
		else if (brief.m_dragon_status == (int)DRAGON_STATUS.WAIT_RELEASE)
		{
			str_id = 55023;
		}
		else if (brief.m_dragon_status == (int)DRAGON_STATUS.BEING_ESCORT)
		{
			str_id = 55024;
		}
		// Returns true when expired and shows zero time. For example, an end of 1000 at game time
		// 1005 gives -5, so the row shows 0 and returns true; an end of 1010 gives 10 and returns
		// false.
		if (time < 0)
		{
			m_ui_container[trans]["time_lb"].text = DocmData.GetEscLabel(str_id, Util.SecToDHMS(0));
			return true;
		}
		else
		{
			m_ui_container[trans]["time_lb"].text = DocmData.GetEscLabel(str_id, Util.SecToDHMS(time));
			return false;
		}
	}

	private void RefreshCaptureProgressBarList()
	{
		// Nothing to refresh until a list has been built.
		if (m_data_list.Count <= 0)
		{
			return;
		}
		bool del = false;
		
		List<Transform> list = m_capture_list_panel_inst.GetTransfromList();
		for (int i = 0; i < list.Count; ++i)
		{
			Transform trans = list[i];
			List<string> params_list = Util.GetParamList(trans.name);
			// Rows whose names carry no params are skipped.
			if (params_list.Count <= 0)
			{
				continue;
			}
			
			// int.Parse throws if the first param is not numeric.
			int uid = int.Parse(params_list[0]);
			JailBrief brief = JailModel.GetJailBrief(uid);
			// A uid above zero is treated as found. The ransom is read fresh from the model to
			// pick the node that holds the time label.
			if (brief.m_uid > 0)
			{
				Transform t;
				if (brief.m_ransom > 0)
				{
					t = m_ui_container[trans]["has_ransom_status"].transform;
				}
				else
				{
					t = m_ui_container[trans]["no_ransom_status"].transform;
				}
				bool d = SetCaptureProgressBar(t, brief);
				// Any single expired row is enough to trigger the refresh below.
				del = d || del;
			}
		}
		// Refreshes when a timer expired or the model's count differs from the count at build
		// time. The login request runs asynchronously, and the broadcast leads to
		// view_refresh_jail_brief_list rebuilding the page from the params it receives.
		if (del || m_capture_dragon_count != JailModel.GetJailBriefList().Count)
		{
				MdNetParam param = LoginModel.RequestLoginGet("jailview RefreshCaptureProgressBarList", true);
				NetProtocol.AsyncRequest(param);
				MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_refresh_jail_brief_list"), new Hashtable());
		}
	}

	public void view_refresh_jail_brief_list(Hashtable hash_param)
	{
		SetJailPage(hash_param);
	}
	
	private void SetHaveNoCaptureTabStatus(Hashtable hash_param)
	{
		m_have_capture_tab_group.SetTab("have_no_capture_tab_status");
		// Reset so that the count no longer reflects a previous list.
		m_capture_dragon_count = 0;
                // The empty-state text goes into the title element's desc label.
                m_ui_container[STATS_TITLE_ITEM_NAME]["desc"].text = DocmData.GetLabel(16065);
	}

    private void SetJailDetailPage(Hashtable hash_param)
    {
        CancelInvoke("UpdateJailDetailPage");
        m_jail_page_tab_group.SetTab("jail_detail_page");

        m_jail_detail = (JailDetail)hash_param["jail_detail"];
        // The model is added inside the load callback, so the animation and light fields used
        // below come from the most recent completed load.
        SetDragonModel(hash_param);

        DocmBaseData.Building data;
        data = new DocmBaseData.Building();
        // When no building data is found, the building type number is shown as the title.
        if (!DocmData.TryBuildingById((int)CityBuildingType.BUILDING_252, ref data))
        {
            data.name = ((int)CityBuildingType.BUILDING_252).ToString();
        }
        m_ui_container["jail_detail_page"]["window_top_root"]["title_desc"].text = data.name;

        m_ui_container["capture_bg"].icon = DataUtil.GetIconName(ICON_TYPE.ICON_BG, (int)ICON_BG_ID.JAIL_BG);
        m_ui_container["show_captured_status"]["tielian_sp1"].icon = DataUtil.GetIconName(ICON_TYPE.ICON_BG, (int)ICON_BG_ID.JAIL_DECORATE);
        m_ui_container["show_captured_status"]["tielian_sp2"].icon = DataUtil.GetIconName(ICON_TYPE.ICON_BG, (int)ICON_BG_ID.JAIL_DECORATE);

        SetJailDetailScrollView(hash_param);
        m_ui_container["jail_detail_page"]["footer"].sortingLayerID = (int)SortingLayer.QUEST_BUBBLE;

        Transform t;
        // A positive ransom shows the ransom status; t points at whichever status node holds the
        // name and owner labels.
        if (m_jail_detail.m_ransom > 0)
        {
            m_ui_container["jail_detail_page"]["has_ransom_status"].SetTab();
            m_ui_container["jail_detail_page"]["has_ransom_status"]["ransom_desc"].text = DocmData.GetEscLabel(47318, Util.LongValueToCommaString(m_jail_detail.m_ransom));
            t = m_ui_container["jail_detail_page"]["has_ransom_status"].transform;
        }
        else
        {
            m_ui_container["jail_detail_page"]["no_ransom_status"].SetTab();
            t = m_ui_container["jail_detail_page"]["no_ransom_status"].transform;
        }
        m_ui_container[t]["hero_name_level_desc"].text = DocmData.GetEscLabel(55004, m_jail_detail.m_dragon_name + "&" + m_jail_detail.m_dragon_level);
        string title = DataUtil.GetFullUserName(m_jail_detail.m_playr_name, m_jail_detail.m_kid, m_jail_detail.m_alliance_nickname, !string.IsNullOrEmpty(m_jail_detail.m_alliance_nickname));
        m_ui_container[t]["owner_btn"].text = DocmData.GetEscLabel(47357, title);

        if (m_dragon_light != null)
        {
            Light[] light_list = m_dragon_light.GetComponentsInChildren<Light>();
            for (int i = 0; i < light_list.Length; ++i)
            {
                // Replaces each light's mask with only the window's layer bit; for example, layer
                // 5 gives mask 32.
                light_list[i].cullingMask = 1 << m_trans.gameObject.layer;
            }
        }

        InvokeRepeating("UpdateJailDetailPage", 1f, 1f);
    }

    private void UpdateJailDetailPage()
    {
        // Stops once the detail page is hidden; otherwise the bar is refreshed each second.
        if (!m_ui_container["jail_detail_page"].active)
        {
            CancelInvoke("UpdateJailDetailPage");
            return;
        }
        RefreshCaptureDetailProgressBar();
    }
    public void view_detail_back_btn(Hashtable hash_param)
    {

    }

    private void SetJailDetailScrollView(Hashtable hash_param)
    {
        SetCaptureDetailInfoRoot(hash_param);
    }

    private void SetCaptureDetailInfoRoot(Hashtable hash_param)
    {
        if (m_dragon_animation != null)
        {
            // Restarts the stand animation every time the detail page is filled.
            m_dragon_animation.Play("stand_01");
        }
        SetCaptureDetailProgressBar();

        // Only the "can" execute status shows the execute buttons; every other status shows a
        // reason text.
        if (m_jail_detail.m_execute_status == (int)JAIL_EXECUTE_STATUS.JAIL_EXECUTE_STATUS_CAN)
        {
            SetCanExecuteHeroTabStatus(hash_param);
        }
        else
        {
            SetCanNotExecuteHeroTabStatus(hash_param);
        }
    }

    private void SetCaptureDetailProgressBar()
    {
        // Remaining seconds of the current jail action.
        long time = m_jail_detail.m_jail_action_time.m_end_time - TimerManager.GameTime();

        string cur_status_desc = string.Empty;
        if (m_jail_detail.m_dragon_status == (int)DRAGON_STATUS.WAIT_KILL)
        {
            cur_status_desc = DocmData.GetLabel(47370);
        }
        else if (m_jail_detail.m_dragon_status == (int)DRAGON_STATUS.WAIT_RELEASE)
        {
            cur_status_desc = DocmData.GetLabel(47368);
        }
        else if (m_jail_detail.m_dragon_status == (int)DRAGON_STATUS.BEING_ESCORT)
        {
            cur_status_desc = DocmData.GetLabel(47369);
        }

        // When expired, the bar shows full with zero time and the status text is left out.
        if (time < 0)
        {
            m_ui_container["capture_detail_progress_bar"].sliderValue = 1f;
            m_ui_container["capture_detail_progress_bar"]["desc"].text = Util.SecToDHMS(0);
                }
		else
		{
            // Fraction elapsed: with a cost time of 100 and 25 seconds remaining, the bar reads 1
            // - 0.25 = 0.75.
            m_ui_container["capture_detail_progress_bar"].sliderValue = 1f - (float)(1f * time / m_jail_detail.m_jail_action_time.m_cost_time);
            m_ui_container["capture_detail_progress_bar"]["desc"].text = cur_status_desc + Util.SecToDHMS(time);
        }
    }
    
    private void RefreshCaptureDetailProgressBar()
    {
        long time = m_jail_detail.m_jail_action_time.m_end_time - TimerManager.GameTime();
        // Once expired, fresh login data is requested asynchronously. A dragon waiting for release
        // closes the popup and returns to the list; other statuses ask for a refreshed detail by
        // uid.
        if (time < 0)
		{
                MdNetParam param = LoginModel.RequestLoginGet("jailview RefreshCaptureDetailProgressBar", true);
                NetProtocol.AsyncRequest(param);
            if (m_jail_detail.m_dragon_status == (int)DRAGON_STATUS.WAIT_RELEASE)
            {
                MsgManager.Broadcast(MsgHelper.Action("JailExecutePop", "action_close"), null);
                MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_detail_back_btn"), new Hashtable());
            }
            else
            {
                Hashtable map = new Hashtable();
                map.Add("hero_uid", m_jail_detail.m_uid);
                MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_refresh_jail_detail"), map);
            }
		}
		else
		{
            SetCaptureDetailProgressBar();
        }
    }

    public void view_release_hero_btn(Hashtable hash_param)
    {

    }

    public void view_hero_equip_btn(Hashtable hash_param)
    {

    }

    public void view_hero_research_btn(Hashtable hash_param)
    {

    }

    private void SetCanExecuteHeroTabStatus(Hashtable hash_param)
    {
        m_can_execute_hero_tab_group.SetTab("can_execute_hero_tab_status");

        // Waiting-to-kill shows the plain execute status; any other status shows the item execute
        // status.
        if (m_jail_detail.m_dragon_status == (int)DRAGON_STATUS.WAIT_KILL)
        {
            m_ui_container["execute_hero_status"].SetTab();
        }
        else
        {
            m_ui_container["item_execute_hero_status"].SetTab();
        }
    }
        
    public void view_execute_hero_btn(Hashtable hash_param)
    {

    }

    private void SetCanNotExecuteHeroTabStatus(Hashtable hash_param)
    {
        m_can_execute_hero_tab_group.SetTab("can_not_execute_hero_tab_status");

        // Guard status gets one text, and every other non-"can" status gets another.
        if (m_jail_detail.m_execute_status == (int)JAIL_EXECUTE_STATUS.JAIL_EXECUTE_STATUS_GUARD)
        {
            m_ui_container["can_not_execute_hero_tab_status"]["can_not_execute_desc"].text = DocmData.GetLabel(55006);
        }
        else
        {
            m_ui_container["can_not_execute_hero_tab_status"]["can_not_execute_desc"].text = DocmData.GetLabel(55025);
                }
            }

	public void view_mail_owner_btn(Hashtable hash_param)
	{

	}

	public void view_refresh_jail_detail(Hashtable hash_param)
	{
		SetJailDetailPage(hash_param);
	}

	public void SetDragonModel(Hashtable hash_param)
	{
		GameObject model_root = m_ui_container["jail_detail_page"]["capture_detail_icon"].gameObject;
		// Removes the previous model and lights before loading a new one.
		if (model_root.transform.childCount != 0)
		{
			UiUtil.RemoveAllChildObject(model_root);
		}
		UiUtil.LoadDragonModel(model_root, m_jail_detail.m_dragon_skin_id, delegate(UnityEngine.Object obj) {
			// A null load result leaves the model root empty.
			if (obj != null) {
				UiUtil.CleanWeakLoad(m_ui_container["capture_detail_icon"].transform);
				
				// The root is scaled by 10 while the particles below are scaled by 0.01500375.
				m_ui_container["capture_detail_icon"].transform.localScale = Vector3.one * 10f;
				
				GameObject dragon = Util.AddChild(m_ui_container["capture_detail_icon"].gameObject, obj as GameObject);
				ShaderUtil.FixDragonModel(dragon.transform);
				
				GameObject dragon_lights_src = ResourceManager.Load("prefab/scene/DragonScene/DragonLights") as GameObject;
				m_dragon_light = Util.AddChild(m_ui_container["capture_detail_icon"].gameObject, dragon_lights_src);
				Light[] light_list = m_dragon_light.GetComponentsInChildren<Light>();
				for (int i = 0; i < light_list.Length; ++i) {
					// Adds the dragon's layer bit to each light's existing mask. SetJailDetailPage
					// later sets the masks of an already loaded light set to the window layer
					// alone.
					light_list[i].cullingMask = light_list[i].cullingMask | (1 << dragon.layer);
				}
				
				m_dragon_animation = dragon.GetComponentInChildren<Animation>();
				dragon.transform.localEulerAngles = new Vector3(0,145,0);
				m_dragon_light.transform.localEulerAngles = new Vector3(0, 145, 0);
				// Skin id 7 gets its own offset; every other skin sits just above the origin.
				if (m_jail_detail.m_dragon_skin_id == 7)
				{
					dragon.transform.localPosition = new Vector3(14, -36, 0);
				}
				else
				{
					dragon.transform.localPosition = new Vector3(0, 0.01f, 0);
				}
				
				// Loops the stand animation, the same clip SetCaptureDetailInfoRoot replays.
				m_dragon_animation.wrapMode = WrapMode.Loop;
				m_dragon_animation.Play("stand_01");
				UiUtil.ScaleParticles(0.01500375f, m_ui_container["capture_detail_icon"].transform);
			}
		});
	}
}
