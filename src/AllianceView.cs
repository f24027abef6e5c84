/*
 * Runs the alliance window: a main overview page and separate help, gift, management, comment-wall
 * and join-request pages, with one tab group choosing which page is visible. view_init must run
 * first, because it registers every page, status pair, camera and list that the later calls use.
 * The view_* methods take a Hashtable and fill one page; several broadcast "Alliance" actions
 * through MsgManager to ask for a refresh. Gift pages keep a gift-id-to-row table so rows hold
 * their places across refreshes, and a repeating one-second timer updates their countdowns.
 * Pending requests gray out the window's buttons and swap the pressed button for a loading
 * animation, tracked by button type.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AllianceView : WindowBaseView
{
	/// <summary>
	/// Switches between the six page roots added in view_init. Each page handler calls SetTab with
	/// its own page root before filling that page.
	/// </summary>
	TabGroup m_alliance_tab_group = new TabGroup ();

	UIPlayTween m_play_tween;

	/// <summary>
	/// Each status group below gets two alternative transforms in view_init, such as a "have" and a
	/// "no" variant. The page code calls SetTab with one of them, usually depending on whether a
	/// count is above zero.
	/// </summary>
	TabGroup m_gift_num_status = new TabGroup ();
	TabGroup m_edit_notice_status = new TabGroup ();
	TabGroup m_comment_status = new TabGroup ();
	TabGroup m_help_status = new TabGroup ();
	TabGroup m_assitance_status = new TabGroup ();
	TabGroup m_mangage_status = new TabGroup ();
	TabGroup m_help_list_status = new TabGroup ();

	//多于一个人
	TabGroup m_leaver_status = new TabGroup ();
	TabGroup m_request_num_status = new TabGroup ();

	/// <summary>
	/// Taken from a component on alliance_flag_tab_root; it picks the editable or read-only flag
	/// icon holder depending on management rights.
	/// </summary>
	TabGroupGameobject m_alliance_flag_tab_group = null;
	
	TabGroup m_all_hlep_btn_status = new TabGroup ();

	/// <summary>
	/// Rows of the help list are filled on demand by SetAllianceActionHelpItemValue, which indexes
	/// m_action_help_list. That list must therefore be replaced before SetLayerMaxIdx is given its
	/// new count.
	/// </summary>
	InstantianObjList m_action_help_obj_list = new InstantianObjList ();
	List<ActionDetail> m_action_help_list = new List<ActionDetail> ();

	/// <summary>
	/// Each dynamic gift list calls its item setter with a transform and an index. The setter uses
	/// the transform name to tell gift rows from the trailing "no gift" filler row.
	/// </summary>
	DynamicScrollObjList m_gift_dyn_obj_list = new DynamicScrollObjList ();
	DynamicScrollObjList m_member_gift_dyn_obj_list = new DynamicScrollObjList ();
	/// <summary>
	/// Raw gift lists as last read from AllianceModel; the rows actually display m_gift_list_temp
	/// and m_member_gift_list_temp.
	/// </summary>
	List<AllianceGift> m_gift_list = new List<AllianceGift> ();
	List<AllianceMemberGift> m_member_gift_list = new List<AllianceMemberGift> ();
	/// <summary>
	/// Transforms of the alliance gift list after the last rebuild; UpdateAllianceGiftTime walks
	/// these to refresh countdown labels.
	/// </summary>
	List<Transform> m_gift_tran_list = new List<Transform> ();

	/// <summary>
	/// Gift ids that are neither opened nor expired, in display order and capped at the open-many
	/// limit; view_alliance_gift_open_muti_btn sends this list.
	/// </summary>
	List<long> m_can_open_gift_id_list = new List<long>();

	InstantianObjList m_comment_obg_list = new InstantianObjList ();
	List<AllianceWallMsg> m_comment_list = new List<AllianceWallMsg> ();
	List<Transform> m_comment_tran_list = new List<Transform> ();

	TabGroup m_manage_roots_status = new TabGroup ();

	/// <summary>
	/// Message ids whose shown text is flipped away from the global translate setting. Values are
	/// always empty strings; only the keys are read.
	/// </summary>
	Hashtable m_no_translate_table = new Hashtable ();

	InstantianObjList m_apply_obj_list = new InstantianObjList ();
	List<PlayerBrief> m_apply_list = new List<PlayerBrief> ();
	List<Transform> m_apply_tran_list = new List<Transform> ();

	CameraView m_manage_camera = null;

	/// <summary>
	/// Loading animations shown in place of a pressed button, keyed by the button type current at
	/// the time of the press.
	/// </summary>
	Dictionary<BUTTON_TYPE,GameObject> m_load_list = new Dictionary<BUTTON_TYPE, GameObject> ();
	/// <summary>
	/// Button type whose pending request decides graying in SetGrayBtn and is matched in
	/// view_reset_btn. view_open resets it to NONE and view_gift_btn sets it to ALLIANCE_GIFT.
	/// </summary>
	BUTTON_TYPE m_cur_btn_type = BUTTON_TYPE.NONE;

	/// <summary>
	/// Maps gift id to the row position it got when the list was first built. Later refreshes put
	/// gifts back in those rows, so rows do not jump. The table is cleared on close, on leaving the
	/// gift page, on switching gift tabs, and when the list comes back empty.
	/// </summary>
	Hashtable m_gift_display_order = new Hashtable ();
	List<AllianceGift> m_gift_list_temp = new List<AllianceGift> ();

	Hashtable m_member_gift_display_order = new Hashtable ();
	List<AllianceMemberGift> m_member_gift_list_temp = new List<AllianceMemberGift> ();

	/// <summary>
	/// Id of the gift whose button was last pressed. The row for this id keeps its loading
	/// animation when rebuilt, while other rows get CleanWeakLoad. It stays -1 until a request map
	/// carries last_select_id.
	/// </summary>
	long m_last_select_id = -1;

	GameObject m_help_item = null;
	GameObject m_comment_item = null;
	bool m_translate_turn_on = false;
	GameObject m_apply_item = null;

	/// <summary>
	/// 0 while the alliance gift tab is shown and 1 for the member gift tab, as set by the two tab
	/// handlers.
	/// </summary>
	int cur_gift_type = 0;

	/// <summary>
	/// Vertical scroll camera over the main page; view_open updates it and PreviewResearchItem
	/// scrolls it to a named item.
	/// </summary>
	public CameraView m_camera_view;

	public AllianceView ()
	{

	}

	public override void view_init (Hashtable map)
	{
		base.view_init (map);
		
		m_play_tween = m_trans.GetComponent<UIPlayTween> ();

		m_ui_container.Prepare (new string[] {"edit_notice_btn",
			"alliance_gift_list_panel", "alliance_gift_list_root" });

		// These six page roots are the only pages the m_alliance_tab_group.SetTab calls in this
		// class switch between.
		m_alliance_tab_group.AddTab (m_ui_container ["alliance_gift_page"].transform);
		m_alliance_tab_group.AddTab (m_ui_container ["alliance_help_page"].transform);
		m_alliance_tab_group.AddTab (m_ui_container ["alliance_management_page"].transform);
		m_alliance_tab_group.AddTab (m_ui_container ["alliance_comment_page"].transform);
		m_alliance_tab_group.AddTab (m_ui_container ["alliance_main_page"].transform);
		m_alliance_tab_group.AddTab (m_ui_container ["request_page"].transform);

		m_gift_num_status.AddTab (m_ui_container ["have_gift_status"].transform);
		m_gift_num_status.AddTab (m_ui_container ["no_gift_status"].transform);

		m_edit_notice_status.AddTab (m_ui_container ["can_edit_status"].transform);
		m_edit_notice_status.AddTab (m_ui_container ["not_edit_status"].transform);

		m_comment_status.AddTab (m_ui_container ["have_comment_tab"].transform);
		m_comment_status.AddTab (m_ui_container ["no_comment_tab"].transform);

		m_help_status.AddTab (m_ui_container ["have_help_tab"].transform);
		m_help_status.AddTab (m_ui_container ["no_help_tab"].transform);
		
		m_assitance_status.AddTab (m_ui_container ["have_assistance_tab"].transform);
		m_assitance_status.AddTab (m_ui_container ["no_assistance_tab"].transform);
		
		m_mangage_status.AddTab (m_ui_container ["have_manage_tab"].transform);
		m_mangage_status.AddTab (m_ui_container ["no_manage_tab"].transform);

		// The flag holder uses a component on the root rather than a TabGroup built here; its two
		// children are picked in SetAllianceMainPageContent.
		m_alliance_flag_tab_group = m_ui_container ["alliance_flag_tab_root"].transform.GetComponent<TabGroupGameobject> ();
	
		m_camera_view = new CameraView ();
		m_camera_view.Init (m_ui_container ["alliance_main_scroll_view"].transform, CameraView.ScrollDirection.Vertical);

		m_help_list_status.AddTab (m_ui_container ["have_alliance_help_tab"].transform);
		m_help_list_status.AddTab (m_ui_container ["no_alliance_help_tab"].transform);

		m_all_hlep_btn_status.AddTab (m_ui_container ["can_help_all_btn_status"].transform);
		m_all_hlep_btn_status.AddTab (m_ui_container ["no_help_all_btn_status"].transform);
	
		// The help list is put in dynamic mode with SetAllianceActionHelpItemValue as its filler.
		// Row count comes later from SetLayerMaxIdx.
		m_action_help_obj_list.Init (m_ui_container ["have_alliance_help_list_panel"].transform, m_ui_container ["have_alliance_help_list_root"].transform, m_help_item, 0, 0, 1, InstantianObjList.ScrollDirection.Vertical, false);
		m_action_help_obj_list.SetDynamic (SetAllianceActionHelpItemValue);

		// Both gift lists are driven later by SetItemListByMaxIdx with a list of transform names:
		// one per gift plus a final "no gift" filler.
		m_gift_dyn_obj_list.Init (m_ui_container ["alliance_gift_list_panel"].transform, m_ui_container ["alliance_gift_list_root"].transform,
			SetAllianceGiftListItem, DynamicScrollObjList.ScrollDirection.Vertical);

		m_member_gift_dyn_obj_list.Init (m_ui_container ["member_gift_list_panel"].transform, m_ui_container ["member_gift_list_root"].transform,
			SetAllianceMemberGiftListItem, DynamicScrollObjList.ScrollDirection.Vertical);
		
		m_request_num_status.AddTab (m_ui_container ["have_request_tab"].transform);
		m_request_num_status.AddTab (m_ui_container ["no_request_tab"].transform);

		m_manage_roots_status.AddTab (m_ui_container ["members_management_tab"].transform);
		m_manage_roots_status.AddTab (m_ui_container ["chancellor_people_in_alliance_tab"].transform);

		m_leaver_status.AddTab (m_ui_container ["over_one_people_tab"].transform);
		m_leaver_status.AddTab (m_ui_container ["only_one_people_tab"].transform);
		
		m_manage_camera = new CameraView ();
		m_manage_camera.Init (m_ui_container ["alliance_management_scroll_view"].transform, CameraView.ScrollDirection.Vertical);

		m_comment_obg_list.Init (m_ui_container ["alliance_comment_list_panel"].transform, m_ui_container ["alliance_comment_list_root"].transform,
			m_comment_item, 142, 0, 1, InstantianObjList.ScrollDirection.Vertical, false);
		
		m_apply_obj_list.Init (m_ui_container ["request_list_panel"].transform, m_ui_container ["request_list_root"].transform, m_apply_item,
			64, 0, 1, InstantianObjList.ScrollDirection.Vertical, false);
	}


	public override IEnumerator view_open (Hashtable map)
	{
		// The base open coroutine is started, not waited on, so the checks below run straight
		// away.
		StartCoroutine (base.view_open (map));
		
		m_cur_btn_type = BUTTON_TYPE.NONE;
		
		// When the map has no need_open key, the window's active state is left alone and the
		// content is filled. False hides the window and ends the open. True shows it and also
		// reads need_anim, which must then be present, to decide whether to play the tween
		// forward.
		bool need_open = true;
		
		if (map.ContainsKey ("need_open")) {
			need_open = (bool)map["need_open"];
			if (!need_open) {
				Util.SetActive (m_trans, false);
				yield break;
			} else {
				Util.SetActive (m_trans, true);
				if ((bool)map["need_anim"]) {
					m_play_tween.Play (true);
				}
			}
		}

		// Content is only filled for a player in an alliance. status picks the page: a missing key
		// or 0 gives the main page, 1 the help page, and 2 the gift page. Any other value leaves
		// the page as it was.
		if (AllianceModel.HasJoin()) {
			int status = 0;

			if (map.ContainsKey ("status")) {
				status = (int)map ["status"];
			}

			switch (status) {
			case 0:
				SetAllianceMainPageContent (map);
				break;
			case 1:
				m_alliance_tab_group.SetTab (m_ui_container ["alliance_help_page"].transform);
				SetAllianceHelpPageContent (map);
				break;
			case 2:
				m_alliance_tab_group.SetTab (m_ui_container ["alliance_gift_page"].transform);
				// For status 2 the gift page is shown with its progress, tab and button roots
				// hidden. The broadcast action is then expected to fill the page.
				m_ui_container ["alliance_gift_page"] ["progress_root"].active = false;
				m_ui_container ["alliance_gift_page"] ["alliance_gift_tab_root"].active = false;
				m_ui_container ["alliance_gift_page"] ["alliance_hift_btn_tab_root"].active = false;

				MsgManager.Broadcast (MsgHelper.Action ("Alliance", "action_gift_btn"), new Hashtable ());
				break;
			}
		}
		
		// Every open that is not cut short by need_open = false reaches this unboxing cast, so
		// such maps must carry a bool re_pos; a missing key would make the cast throw.
		bool re_pos = (bool)map["re_pos"];
		
		m_camera_view.UpdateView (re_pos, false, true);
	}
	
	public override IEnumerator view_close (Hashtable map)
	{
		// Clearing both order tables makes the next gift page visit build row order fresh from the
		// model lists; the tween is then played in reverse.
		m_gift_display_order.Clear ();
		m_member_gift_display_order.Clear ();
		m_play_tween.Play (false);
		yield break;
	}
	
	/// <summary>
	/// Builds the colored hive location text. Without hive rights it returns label 28318. Otherwise
	/// server id, x and y are joined with "&amp;" into label 86 and wrapped in label 28317. The
	/// inner color key is 13 on the main page and 0 elsewhere, such as the management page.
	/// </summary>
	string GetHivePos(AllianceDetail ad, bool main_page = true)
	{
		string pos_str;
		if (!ad.m_can_set_hive) {
			pos_str = UiUtil.InsertColorForString (0, DocmData.GetLabel(28318));
		}
		else {
			int key = main_page ? 13 : 0;
			int svr_id = ad.m_hive_svr;
			Coord coord = CityModel.IdToCoord (ad.m_hive_pos);
			int x = coord.m_x;
			int y = coord.m_y;
			pos_str = UiUtil.InsertColorForString(0, DocmData.GetEscLabel (28317,UiUtil.InsertColorForString(key, DocmData.GetEscLabel (86, svr_id + "&" + x + "&" + y))));
		}
		return pos_str;
	}
	

	/// <summary>
	/// Rebuilds the main page from the player's AllianceDetail: header texts, gift badge and
	/// progress, notice, star level, flag, function icons, badge counts, then the stacked territory
	/// and war items. The mission status is set last.
	/// </summary>
	void SetAllianceMainPageContent (Hashtable hash_param)
	{
		m_alliance_tab_group.SetTab (m_ui_container ["alliance_main_page"].transform);
		m_ui_container ["edit_notice_btn"].icon = DataUtil.GetIconName(ICON_TYPE.ICON_MISSING, 133);

		AllianceDetail self_alliance = AllianceModel.GetSelfAlliance ();

		m_ui_container ["alliance_main_page"] ["alliance_name_lb"].text = DataUtil.GetFullUserName(self_alliance.m_name, self_alliance.m_sid, self_alliance.m_nick_name, true);
		m_ui_container ["alliance_main_page"] ["alliance_force_lb"].text = Util.LongValueToCommaString (self_alliance.m_force);
		m_ui_container ["alliance_main_page"] ["alliance_leader_lb"].text = DocmData.GetEscLabel (28088, self_alliance.m_owner_name);
		m_ui_container ["alliance_main_page"] ["alliance_member_lb"].text = self_alliance.m_member_num + "/" + self_alliance.m_member_limit;
		m_ui_container ["alliance_main_page"] ["language_lb"].text = DocmData.GetEscLabel(28002, AllianceModel.GetLanguageDesc(self_alliance.m_language_id));
		m_ui_container ["alliance_main_page"] ["hive_pos_btn"].clickable = self_alliance.m_can_set_hive;
		m_ui_container ["alliance_main_page"] ["hive_pos_btn"].text = GetHivePos (self_alliance);
		m_ui_container ["alliance_main_page"] ["hive_pos_btn"].active = false;
      
		// The badge counts alliance gifts and member gifts together; for example 2 + 3 shows "5"
		// and starts the gift animation instead of the info icon.
		int gift_count = self_alliance.m_gift_num + self_alliance.m_member_gift_num;

		if (gift_count > 0) {
			m_gift_num_status.SetTab (m_ui_container ["alliance_main_page"] ["have_gift_status"].transform);
			m_ui_container ["alliance_main_page"] ["have_gift_status"].text = gift_count.ToString ();
			DataUtil.SetRedTipInfo (m_ui_container ["alliance_main_page"] ["have_gift_status"] ["Label"].transform,
				m_ui_container ["alliance_main_page"] ["have_gift_status"] ["Sprite"].transform);
			m_ui_container ["alliance_main_page"] ["gift_info"].active = false;
			ResourceManager.LoadAnimation (m_ui_container ["alliance_main_page"] ["gift_anim"].transform,
				"animation/ui-alliancegift");
			m_ui_container ["alliance_main_page"] ["gift_anim"].depth = 22;
		} else {
			m_gift_num_status.SetTab (m_ui_container ["alliance_main_page"] ["no_gift_status"].transform);
			m_ui_container ["alliance_main_page"] ["gift_anim_root"].active = false;
			m_ui_container ["alliance_main_page"] ["gift_info"].active = true;
		}

		m_ui_container ["alliance_main_page"] ["gift_level_lb"].text = DocmData.GetEscLabel(6,self_alliance.m_gift_level.ToString());
		
		//计算百分比
		float progress;
		// A level-up point total of 0 would divide by zero, so progress is 0 then. With 300 of
		// 1200 points the slider is 0.25. At the top gift level the slider is forced full.
		if (self_alliance.m_gift_level_up_point == 0) {
			progress = 0;
		} else {
			progress = 1.0f * self_alliance.m_gift_cur_level_point/ self_alliance.m_gift_level_up_point;
		}

		m_ui_container ["alliance_main_page"] ["gift_progress"].sliderValue = self_alliance.m_is_top_gift_level ? 1 : progress;

		//设置公告显示值
		SetAllianceNoticeDisplay (self_alliance.m_notice);

		//设置联盟等级显示
		AllianceModel.SetAllianceStar (m_ui_container ["alliance_main_page"] ["alliance_level_root"].transform, self_alliance.m_al_star);

		// Managers get the editable notice status and the editable flag holder; others get the
		// read-only pair. Both set the big flag icon with a texture size limit of 130.
		if (AllianceModel.CanManageAlliance ()) {
			//编辑状态显示
			m_edit_notice_status.SetTab (m_ui_container ["can_edit_status"].transform);
			Transform trans = m_ui_container ["alliance_flag_tab_root"] ["can_edit_tab"].transform;
			m_alliance_flag_tab_group.SetTab (trans);
			m_ui_container [trans] ["alliance_icon"].icon = AllianceModel.GetSelfAlliance ().m_flag_big_icon_name;
			m_ui_container [trans] ["alliance_icon"].limit_tex_size = 130;

		} else {
			//编辑状态显示
			m_edit_notice_status.SetTab (m_ui_container ["not_edit_status"].transform);
			Transform trans = m_ui_container ["alliance_flag_tab_root"] ["can_not_edit_tab"].transform;
			m_alliance_flag_tab_group.SetTab (trans);
			m_ui_container [trans] ["alliance_icon_not_edit"].icon = AllianceModel.GetSelfAlliance ().m_flag_big_icon_name;
			m_ui_container [trans] ["alliance_icon_not_edit"].limit_tex_size = 130;
		}

		//设置首页icon显示
		SetMainPageIcon ();
		//设置数量等信息
		SetMainPageNum (self_alliance);
		//设置可移动认建筑列表
		SetListItemPos (self_alliance);
		
		// The mission row shows its "has task" status only when the event id is not -1 and the
		// event status equals 1.
		EventDetail event_detail = AllianceMissionModel.GetMissionDetail ();
		
		if (event_detail.m_basic.m_id != -1 && event_detail.m_basic.m_event_status == 1) {
			m_ui_container ["alliance_main_page"] ["alliance_mission_list_item"] ["task_status_root"] ["have_task_status"].SetTab ();
		} else {
			m_ui_container ["alliance_main_page"] ["alliance_mission_list_item"] ["task_status_root"] ["no_task_status"].SetTab ();
		}
	}

	/// <summary>
	/// Refreshes are ignored while the main page is hidden; the next switch to it rebuilds it
	/// anyway.
	/// </summary>
	public void view_refresh_alliance_main_page (Hashtable map)
	{
		if (m_ui_container ["alliance_main_page"].active) {
			SetAllianceMainPageContent (map);
		}
	}
	
	void SetMainPageIcon ()
	{
		m_ui_container ["alliance_main_page"] ["gift_info"] ["icon"].icon = DataUtil.GetIconName (ICON_TYPE.ALLIANCE_MAIN_FUNCTION, 3);
		m_ui_container ["alliance_main_page"] ["alliance_store_list_item"] ["icon"].icon = DataUtil.GetIconName (ICON_TYPE.ALLIANCE_MAIN_FUNCTION, 5);
		m_ui_container ["alliance_main_page"] ["alliance_mission_list_item"] ["icon"].icon = DataUtil.GetIconName (ICON_TYPE.ALLIANCE_MAIN_FUNCTION, 15);
		m_ui_container ["alliance_main_page"] ["alliance_report_list_item"] ["icon"].icon = DataUtil.GetIconName (ICON_TYPE.ALLIANCE_MAIN_FUNCTION, 4);
		m_ui_container ["alliance_main_page"] ["alliance_help_list_item"] ["icon"].icon = DataUtil.GetIconName (ICON_TYPE.ALLIANCE_MAIN_FUNCTION, 1);
		m_ui_container ["alliance_main_page"] ["alliance_comment_list_item"] ["icon"].icon = DataUtil.GetIconName (ICON_TYPE.ALLIANCE_MAIN_FUNCTION, 0);
		m_ui_container ["alliance_main_page"] ["alliance_war_item"] ["normal_tab"] ["war_sp"].icon = DataUtil.GetIconName (ICON_TYPE.ALLIANCE_MAIN_FUNCTION, 6);
		m_ui_container ["alliance_main_page"] ["member_info"] ["alliance_member_icon"].icon = DataUtil.GetIconName (ICON_TYPE.ALLIANCE_MAIN_FUNCTION, 8);
		m_ui_container ["alliance_main_page"] ["force_info"] ["alliance_force_icon"].icon = DataUtil.GetIconName (ICON_TYPE.POWER_ICON, 67);
		m_ui_container ["alliance_main_page"] ["alliance_request_list_item"] ["icon"].icon = DataUtil.GetIconName (ICON_TYPE.ALLIANCE_MAIN_FUNCTION, 12);
		
		m_ui_container ["alliance_main_page"] ["alliance_research_list_item"] ["icon"].icon = DataUtil.GetIconName (ICON_TYPE.ALLIANCE_MAIN_FUNCTION, 17);
		m_ui_container ["alliance_main_page"] ["alliance_building_list_item"] ["icon"].icon = DataUtil.GetIconName (ICON_TYPE.ALLIANCE_MAIN_FUNCTION, 16);
	}

	/// <summary>
	/// Shows the notice on the manager or member layout. Text wider than its clip panel becomes a
	/// horizontal scroller driven by the label's TweenPosition.
	/// </summary>
	void SetAllianceNoticeDisplay(string content)
	{
		UITransform parent;
		
		if (AllianceModel.CanManageAlliance()) {
			parent = m_ui_container ["write_info"]["manager_root"] as UITransform;
		}
		else {
			parent = m_ui_container ["write_info"]["member_root"] as UITransform;
		}

		parent.SetTab ();

		// Newlines are replaced by spaces so the notice stays on one line and its width can be
		// measured for scrolling.
		content = content.Replace ("\n", " ");
		parent["alliance_notice_desc"].text = content;
		UIPanel pannel = parent["alliance_notice_panel"].transform.GetComponent<UIPanel>();

		float view_panel_width = pannel.width;
		Bounds b = NGUIMath.CalculateRelativeWidgetBounds (parent["alliance_notice_desc"].transform);
		float label_width = b.size.x;
		Vector3 label_pos = parent["alliance_notice_desc"].transform.localPosition;
		TweenPosition tp = parent["alliance_notice_desc"].transform.GetComponent<TweenPosition>();

		parent["read_notice_btn"].active = true;
		//如果label比bg 宽
		if (label_width <= view_panel_width) {
			label_pos.x = 0;
			parent["alliance_notice_desc"].transform.localPosition = label_pos;
			tp.enabled = false;
		}  else {
			tp.enabled = true;
			tp.from = new Vector3(pannel.baseClipRegion.x + view_panel_width / 2 + label_width / 2, label_pos.y, 0);
			tp.to = new Vector3(pannel.baseClipRegion.x - view_panel_width / 2 - label_width / 2, label_pos.y, 0);
			tp.duration = (view_panel_width + label_width) / 100f;
		}

		UiUtil.UpdatePanel(parent["alliance_notice_panel"].transform);
	}
	
	/// <summary>
	/// Sets the number badges for help, comment, management and assistance from the alliance
	/// detail. It then sets red-dot states for research and buildings.
	/// </summary>
	void SetMainPageNum (AllianceDetail ad)
	{
		//帮助
		if (ad.m_can_help_num > 0) {
			m_help_status.SetTab (m_ui_container ["have_help_tab"].transform);
			m_ui_container ["have_help_tab"].text = ad.m_can_help_num.ToString ();
		} else {
			m_help_status.SetTab (m_ui_container ["no_help_tab"].transform);
		}
		
		//留言
		if (ad.m_msg_wall_num > 0) {
			m_comment_status.SetTab (m_ui_container ["have_comment_tab"].transform);
			m_ui_container ["have_comment_tab"].text = ad.m_msg_wall_num.ToString ();
		} else {
			m_comment_status.SetTab (m_ui_container ["no_comment_tab"].transform);
		}
		
		//管理
		if (ad.m_apply_num > 0) {
			m_mangage_status.SetTab (m_ui_container ["have_manage_tab"].transform);
			int apply_count = ad.m_apply_num;
			m_ui_container ["have_manage_tab"].text = apply_count.ToString ();
		} else {
			m_mangage_status.SetTab (m_ui_container ["no_manage_tab"].transform);
		}
		
		//协助
		if (ad.m_assistance_num > 0) {
			m_assitance_status.SetTab (m_ui_container ["have_assistance_tab"].transform);
			m_ui_container ["have_assistance_tab"].text = ad.m_assistance_num.ToString ();
		} else {
			m_assitance_status.SetTab (m_ui_container ["no_assistance_tab"].transform);
		}

		// Research that can be started only counts for players who can manage the alliance; donate
		// and speed-up counts apply to everyone. The building count follows the same rule, passing
		// -1 to each model query.
		int research_num = 0;
		if (AllianceModel.CanManageAlliance()) {
			research_num = AllianceResearchModel.GetCanDonateResearchNum () + AllianceResearchModel.GetCanSpeedupResearchNum () + AllianceResearchModel.GetCanStartResearchNum ();
		} else {
			research_num = AllianceResearchModel.GetCanDonateResearchNum () + AllianceResearchModel.GetCanSpeedupResearchNum ();
		}
		
		if (research_num > 0) {
			m_ui_container ["alliance_main_page"] ["alliance_research_list_item"] ["have_red_tip_status"].SetTab ();
		} else {
			m_ui_container ["alliance_main_page"] ["alliance_research_list_item"] ["no_red_tip_status"].SetTab ();
		}
		
		long building_num = 0;
		if (AllianceModel.CanManageAlliance()) {
			building_num = AllianceBuildingModel.GetCanDonateNum (-1) + AllianceBuildingModel.GetCanSpeedupNum (-1) + AllianceBuildingModel.GetCanBuildNum (-1);
		} else {
			building_num = AllianceBuildingModel.GetCanDonateNum (-1) + AllianceBuildingModel.GetCanSpeedupNum (-1);
		}
		
		if (building_num > 0) {
			m_ui_container ["alliance_main_page"] ["alliance_building_list_item"] ["have_red_tip_status"].SetTab ();
		} else {
			m_ui_container ["alliance_main_page"] ["alliance_building_list_item"] ["no_red_tip_status"].SetTab ();
		}
	}

	/// <summary>
	/// Stacks the optional territory rows under write_info. The order is super manor, iron thrones,
	/// manor, fortresses, war, then the normal list. Each Set*Item call receives top_item by ref
	/// and moves it to its own last row, so the next row is placed beneath it. Rows that do not
	/// apply are hidden and skipped.
	/// </summary>
	void SetListItemPos (AllianceDetail ad)
	{
		UITransform tmp = m_ui_container ["write_info"];
		Transform top_item = tmp.transform;
		
		//设置超级领地
		if (ad.m_super_throne_status) {
			SetSuperManorItem (ad, ref top_item);
		} else {
			m_ui_container ["alliance_super_manor_item"].active = false;
		}
		
		//设置铁王座
		if (ad.m_occupy_iron_throne_list.Count > 0) {
			SetIronThroneRoot (ad, ref top_item);
		} else {
			m_ui_container ["alliance_iron_throne_root"].active = false;
		}

		//设置领地
		bool manor_status = ad.m_throne_status > 0;
		if (manor_status) {
			SetManorItem (ad, ref top_item);
		} else {
			m_ui_container ["alliance_manor_item"].active = false;
		}

		
		//设置要塞
		if (ThemeEventModel.IsAvaEventOngoing ()) {
			m_ui_container ["alliance_fortress_item"].active = true;
			SetFortressItem (ad.m_occupy_fortress_list, ref top_item);
		} else {
			m_ui_container ["alliance_fortress_item"].active = false;
		}
		
		//设置战事
		bool war_status = RallyWarModel.GetCurWarNum () > 0;
		// With wars in progress, the war item shows its count and icon, is stacked before the
		// normal list, and the help item's shadow is hidden.
		if (war_status) {
			m_ui_container ["alliance_war_item"] ["ikon_tab"].SetTab ();
			m_ui_container ["alliance_war_item"] ["ikon_tab"] ["num"].text = RallyWarModel.GetCurWarNum ().ToString ();
			m_ui_container ["alliance_war_item"] ["ikon_tab"] ["ikon_icon"].icon = DataUtil.GetIconName (ICON_TYPE.REPORT_ILLUST, 17);
			UiUtil.SetWidgetUpDown (top_item, m_ui_container ["alliance_war_item"].transform, 0, true);
			top_item = m_ui_container ["alliance_war_item"].transform;
			m_ui_container ["alliance_help_list_item"] ["shadow_trans"].active = false;
		} else {
			m_ui_container ["alliance_war_item"] ["normal_tab"].SetTab ();
			m_ui_container ["alliance_help_list_item"]["shadow_trans"].active = true;
		}


		//捐献修建状态
		m_ui_container ["manor_donate_item"].active = false;

		//设置正常列表
		UiUtil.SetWidgetUpDown (top_item, m_ui_container ["alliance_normal_root"].transform, 0, true);

		// Without wars the war item is placed beneath the normal list instead of above it.
		if (!war_status) {
			UiUtil.SetWidgetUpDown (m_ui_container ["alliance_normal_root"].transform, m_ui_container ["alliance_war_item"].transform, 0, true);
		}
	}
	
	/// <summary>
	/// Fills the manor row with its position link, labels and icon, placing it below top_item.
	/// Labels come from the world data of the throne's server; an unknown server leaves the throne
	/// name empty.
	/// </summary>
	void SetManorItem(AllianceDetail ad, ref Transform top_item)
	{
		int svr_id = ad.m_throne_sid;
		Coord coord = CityModel.IdToCoord (ad.m_throne_pos);
		m_ui_container ["alliance_manor_item"] ["manor_pos_btn"].text = DocmData.GetEscLabel (86, 
		                                                                                      ad.m_throne_sid + "&" + coord.m_x + "&" + coord.m_y);

		// Position id 2500600 selects label keys 60074/60075 and a throne icon for that server.
		// Any other position uses 60076/60077 and the province icon.
		bool kind = ad.m_throne_pos == 2500600;
		int title_main_key = kind ? 60074 : 60076;
		int title_sub_key = kind ? 60075 : 60077;

		string label = string.Empty;
		DocmBaseData.World world = new DocmBaseData.World ();
		if (DocmData.TryGetWorldById (svr_id, ref world)) {
			label = world.throne_name;
		}

		m_ui_container ["alliance_manor_item"] ["kindom_desc"].text = DocmData.GetEscLabel (title_sub_key, label);
		m_ui_container ["alliance_manor_item"] ["throne_desc"].text = DocmData.GetLabel (title_main_key);
		
		UiUtil.SetWidgetUpDown (top_item, m_ui_container ["alliance_manor_item"].transform, 0, true);

		string icon = kind ? DataUtil.GetIconName (ICON_TYPE.MAP_THRONE_ICON, ServerModel.GetSerManorResId (svr_id))
			: DataUtil.GetIconName (ICON_TYPE.MAP_PROVINCE_ICON,0);
		
		m_ui_container ["alliance_manor_item"]["icon"].icon = icon;

		top_item = m_ui_container ["alliance_manor_item"].transform;
	}

	/// <summary>
	/// Makes the iron throne list hold one row per occupied throne, copying the hidden template
	/// row. It then fills each row and chains them 10 units apart below top_item.
	/// </summary>
	void SetIronThroneRoot(AllianceDetail ad, ref Transform top_item)
	{
		m_ui_container ["alliance_iron_throne_root"].active = true;

		GameObject item = m_ui_container ["alliance_iron_throne_root"]["iron_throne_item"].gameObject;
		item.SetActive (false);

		Transform parent = m_ui_container ["alliance_iron_throne_root"] ["iron_throne_list_root"].transform;

		int self_count = ad.m_occupy_iron_throne_list.Count;

		// DestroyImmediate removes the extra children at once, so childCount is correct for the
		// add loop and the GetChild calls below. A deferred Destroy would leave them counted until
		// the end of the frame.
		if (parent.childCount > self_count) {
			for (int i = parent.childCount - 1; i >= self_count; i--) {
				GameObject.DestroyImmediate (parent.GetChild (i).gameObject);
			}
		}

		if (parent.childCount < self_count) {
			for (int i = parent.childCount; i < self_count; i++) {
				Transform tran = GameObject.Instantiate (item, parent).transform;
				tran.gameObject.SetActive(true);
			}
		}

		for (int i = 0; i < ad.m_occupy_iron_throne_list.Count; i++) {
			IronThroneBasic tb = ad.m_occupy_iron_throne_list [i];
			Transform tmp = parent.GetChild (i);

			// The row name carries the throne's server id and position id as parameters; the
			// position link always shows the super throne server id.
			tmp.name = Util.AddParam (tb.m_location.m_sid) + Util.AddParam (tb.m_location.m_pos_id) + "iron_throne_item";
			m_ui_container [tmp] ["iron_throne_title"].text = DocmData.GetLabel(38533);
			m_ui_container [tmp] ["iron_throne_desc"].text = IronThroneModel.GetIronThroneNameByPosId (tb.m_location.m_pos_id);
			Coord coord = CityModel.IdToCoord (tb.m_location.m_pos_id);
			m_ui_container [tmp] ["iron_throne_pos_btn"].text = DocmData.GetEscLabel (86, 
				                                                                      Const.SUPER_THRONE_SVR_ID + "&" + coord.m_x + "&" + coord.m_y);
			
			string icon = DataUtil.GetIconName (ICON_TYPE.IRON_THRONE_ICON, tb.m_location.m_pos_id);
			m_ui_container [tmp] ["icon"].icon = icon;
			
			// Each row goes under the previous one, starting from the item passed in; afterwards
			// top_item points at the last throne row.
			if (top_item != null) {
				UiUtil.SetWidgetUpDown (top_item, tmp, 10, true);
			}
			
			top_item = tmp;
		}

	}

	/// <summary>
	/// Same layout as SetManorItem, but coordinates, world name and icon all use the super throne
	/// server id, and the main title key is 59031 for the special position.
	/// </summary>
	void SetSuperManorItem(AllianceDetail ad, ref Transform top_item)
	{
		Coord coord = CityModel.IdToCoord (ad.m_throne_pos);
		m_ui_container ["alliance_super_manor_item"] ["super_manor_pos_btn"].text = DocmData.GetEscLabel (86, 
		                                                                                Const.SUPER_THRONE_SVR_ID + "&" + coord.m_x + "&" + coord.m_y);
		
		bool kind = ad.m_throne_pos == 2500600;
		int title_main_key = kind ? 59031 : 60076;
		int title_sub_key = kind ? 60075 : 60077;

		string label = string.Empty;
		DocmBaseData.World world = new DocmBaseData.World ();
		if (DocmData.TryGetWorldById (Const.SUPER_THRONE_SVR_ID, ref world)) {
			label = world.throne_name;
		}

		m_ui_container ["alliance_super_manor_item"] ["kindom_desc"].text = DocmData.GetEscLabel (title_sub_key, label);
		m_ui_container ["alliance_super_manor_item"] ["throne_desc"].text = DocmData.GetLabel (title_main_key);
		UiUtil.SetWidgetUpDown (top_item, m_ui_container ["alliance_super_manor_item"].transform, 0, true);

		string icon = kind ? DataUtil.GetIconName (ICON_TYPE.MAP_THRONE_ICON, ServerModel.GetSerManorResId (Const.SUPER_THRONE_SVR_ID))
			: DataUtil.GetIconName (ICON_TYPE.MAP_PROVINCE_ICON,0);
		
		m_ui_container ["alliance_super_manor_item"]["icon"].icon = icon;
		
		top_item = m_ui_container ["alliance_super_manor_item"].transform;
	}

	/// <summary>
	/// Rebuilds the fortress rows each call with a new ObjInstantian under fortress_list_root. The
	/// own alliance's fortress is placed first, then every other alliance's fortress from
	/// fortress_list, chained downward from top_item.
	/// </summary>
	void SetFortressItem(List<FortressBasic> fortress_list , ref Transform top_item)
	{
		m_ui_container ["alliance_fortress_item"].active = true;
		
		ObjInstantian inst_fortress_item = new ObjInstantian ();
		List<Transform> fortress_trans_list = new List<Transform> ();
		Transform fortress_parent = m_ui_container ["alliance_fortress_item"] ["fortress_list_root"].transform;
		inst_fortress_item.Init (fortress_parent, 0, 0, 1, false);
		// For example, with a built fortress and a list [own, A, B] three rows are made: own, A,
		// B. With none built and a list [A, B], three rows are also made.
		int instantiate_num = FortressModel.HasBuiltFortress () ? fortress_list.Count : fortress_list.Count + 1;
		inst_fortress_item.Instantiate (instantiate_num, ref fortress_trans_list, true);
		
		AllianceDetail self_alliance = AllianceModel.GetSelfAlliance ();
		
		// The first instantiated row is always given to the player's own alliance fortress, so a
		// row is added for it when fortress_list holds no own-alliance entry.
		Transform tmp = fortress_trans_list [0];
		m_ui_container [tmp] ["icon"].icon = DataUtil.GetIconName (ICON_TYPE.FORTRESS_ICON, 0);
		
		// Row 0 takes its name, position and text from the model's own-alliance fortress; it is
		// not read from fortress_list.
		FortressBasic fb = FortressModel.GetFortressBasicByAllianceId (self_alliance.m_id);
		tmp.name = Util.AddParam (fb.m_owner_sid) + Util.AddParam (fb.m_owner_pos) + Util.AddParam (fb.m_owner_aid) + "fortress_item";
		m_ui_container [tmp] ["fortress_pos_btn"].active = true;
		m_ui_container [tmp] ["build_fortress_desc"].active= false;
		Coord fb_coord = CityModel.IdToCoord (fb.m_owner_pos);
		m_ui_container [tmp] ["fortress_pos_btn"].text = DocmData.GetEscLabel (86, 
		                                                                 fb.m_owner_sid + "&" + fb_coord.m_x + "&" + fb_coord.m_y);
		
		//占领要塞 文字颜色棕色
		if (fb.m_owner_aid == fb.m_occupant_aid) {
			m_ui_container [tmp] ["fortress_desc"].color = UiUtil.IntToColor ("#4B340E");
			m_ui_container [tmp] ["fortress_desc"].text = DocmData.GetLabel (28399);
		}
		//敌人要塞
		else {
			m_ui_container [tmp] ["fortress_desc"].text = DocmData.GetEscLabel (28389,fb.m_occupant_al_nick);
			m_ui_container [tmp] ["fortress_desc"].color = UiUtil.IntToColor ("#9A3130");
		}
		
		
		UiUtil.SetWidgetUpDown (top_item, tmp, 0, true);
		
		
		top_item = tmp;
		
		// Other fortresses fill rows from index 1 on. Entries owned by the player's alliance are
		// skipped, since row 0 already shows that fortress.
		int index = 1;
		
		for (int i = 0; i < fortress_list.Count; i++) {
			FortressBasic fortress = fortress_list [i];
			if (fortress.m_owner_aid == self_alliance.m_id) {
				continue;
			}
			Transform item = fortress_trans_list [index];
			item.name = Util.AddParam (fortress.m_owner_sid) + Util.AddParam (fortress.m_owner_pos) + Util.AddParam (fortress.m_owner_aid) + "fortress_item";
			m_ui_container [item] ["icon"].icon = DataUtil.GetIconName (ICON_TYPE.FORTRESS_ICON, 1);
			m_ui_container [item] ["fortress_pos_btn"].active = true;
			m_ui_container [item] ["build_fortress_desc"].active = false;
			Coord coord = CityModel.IdToCoord (fortress.m_owner_pos);
			m_ui_container [item] ["fortress_pos_btn"].text = DocmData.GetEscLabel (86, 
			                                                                 fortress.m_owner_sid + "&" + coord.m_x + "&" + coord.m_y);
			m_ui_container [item] ["fortress_desc"].text = DocmData.GetEscLabel (28401, fortress.m_owner_al_nick);
			m_ui_container [item] ["fortress_desc"].color = UiUtil.IntToColor ("#9A3130");
			
			UiUtil.SetWidgetUpDown (top_item, item, 0, true);
			top_item = item;
			index++;
		}
		
	}

	/// <summary>
	/// Switches to the comment page with its title set and its status root hidden;
	/// HandleAllianceNoticeDetail shows the status root again once data arrives.
	/// </summary>
	void preview_alliance_comment_list_item(Hashtable map)
	{
		m_alliance_tab_group.SetTab (m_ui_container ["alliance_comment_page"].transform);
		
		m_ui_container ["alliance_comment_page_title"].text = DocmData.GetLabel (28093);
		m_ui_container ["alliance_comment_page"] ["status_root"].active = false;
	}
	
	public void view_alliance_comment_list_item (Hashtable map)
	{
		HandleAllianceNoticeDetail (map);
	}

	/// <summary>
	/// The map must carry a bool "repos" and an int "language_id". Managers see the chancellor
	/// layout with leave options, request count, hive info, approval toggle and language. Other
	/// members only get the members layout.
	/// </summary>
	public void view_manage_btn(Hashtable map){
		bool re_pos = (bool)map ["repos"];
		int lang_id = (int)map ["language_id"];
		m_alliance_tab_group.SetTab (m_ui_container ["alliance_management_page"].transform);
		
		m_ui_container ["alliance_management_page_title"].text = DocmData.GetLabel (28160);
		
		m_manage_camera.UpdateView (re_pos, false, true);
		
		if (AllianceModel.CanManageAlliance ()) {
			m_manage_roots_status.SetTab (m_ui_container ["chancellor_people_in_alliance_tab"].transform);
			
			AllianceDetail self_alliance = AllianceModel.GetSelfAlliance ();
			
			//联盟超过一人显示
			if (AllianceModel.IsAllianceChampions()) {
				if (self_alliance.m_member_num > 1) {
					m_leaver_status.SetTab (m_ui_container ["over_one_people_tab"].transform);
				} else {
					m_leaver_status.SetTab (m_ui_container ["only_one_people_tab"].transform);
				}
			}
			else {
				m_leaver_status.SetTab (m_ui_container ["only_one_people_tab"].transform);
			}
			
			if (self_alliance.m_apply_num > 0) {
				m_request_num_status.SetTab (m_ui_container ["have_request_tab"].transform);
				m_ui_container ["have_request_tab"] ["request_num"].text = self_alliance.m_apply_num.ToString ();
			} else {
				m_request_num_status.SetTab (m_ui_container ["no_request_tab"].transform);
			}

			
			m_ui_container ["hive_select_info"] ["lb"].text = GetHivePos (self_alliance, false);
			m_ui_container ["hive_select_info"].active = false;
			
			//审批状态
			UITransform auto_approve_btn = m_ui_container ["chancellor_people_in_alliance_tab"] ["auto_approve_btn"];
			// off_lb is shown while joining needs verification and on_lb while it does not;
			// view_auto_approve_btn applies the same rule later.
			auto_approve_btn["off_lb"].active = self_alliance.m_need_verify;
			auto_approve_btn["on_lb"].active = !self_alliance.m_need_verify;
			
			UITransform language_info = m_ui_container["chancellor_people_in_alliance_tab"]["langauge_select_info"] as UITransform;
			//是否为新手联盟
			if(self_alliance.m_for_newhand)
			{
				language_info["langauge_select_btn"].active = false;
			}
			language_info["lb"].text = DocmData.GetEscLabel(28141, AllianceModel.GetLanguageDesc(lang_id));
		} else {
			m_manage_roots_status.SetTab (m_ui_container ["members_management_tab"].transform);
		}
	}

	//联盟帮助列表点击
	public void view_alliance_help_list_item(Hashtable map)
	{
		m_alliance_tab_group.SetTab (m_ui_container ["alliance_help_page"].transform);
		
		SetAllianceHelpPageContent(map);
	}

	
	//联盟物品捐献点击
	public void view_alliance_item_help_btn (Hashtable map)
	{
		SetAllianceHelpPageContent (map);
	}
	
	//帮助全部点击
	public void view_Help_all_btn(Hashtable map)
	{
		SetAllianceHelpPageContent (map);
	}
	
	private void SetPreAllianceHelpPageContent(Hashtable map)
	{
		m_ui_container ["alliance_help_page_title"].text = DocmData.GetLabel (28095);
		PlayerDetail self_player = PlayerModel.GetSelfPlayerDetail ();

		m_ui_container ["loyalty_lb"].text = DocmData.GetEscLabel (28011, Util.LongValueToCommaString (self_player.m_today_loyalty) + "&" + Util.LongValueToCommaString (self_player.m_daily_loyalty));
		m_ui_container ["alliance_help_loyalty_progress_bar"].sliderValue = 1f * self_player.m_today_loyalty / self_player.m_daily_loyalty;

		if (map.ContainsKey ("help_list")) {
			m_action_help_list = (List<ActionDetail>)map ["help_list"];
		} else {
			m_action_help_list = new List<ActionDetail> ();
		}

		m_help_list_status.SetTab (m_ui_container ["have_alliance_help_tab"].transform);
	
		m_action_help_obj_list.SetLayerMaxIdx (m_action_help_list.Count);

		m_all_hlep_btn_status.SetTab (m_ui_container ["no_help_all_btn_status"].transform);

	}

	/// <summary>
	/// Fills the help page: loyalty text and bar, the help list from the map's help_list (empty
	/// when missing), and the help-all button state.
	/// </summary>
	private void SetAllianceHelpPageContent(Hashtable map)
	{
		m_ui_container ["alliance_help_page_title"].text = DocmData.GetLabel (28095);
		PlayerDetail self_player = PlayerModel.GetSelfPlayerDetail ();
		
		m_ui_container ["loyalty_lb"].text = DocmData.GetEscLabel (28011, Util.LongValueToCommaString (self_player.m_today_loyalty) + "&" + Util.LongValueToCommaString (self_player.m_daily_loyalty));
		// The bar is today's loyalty over the daily loyalty, for example 150 of 600 gives 0.25.
		m_ui_container ["alliance_help_loyalty_progress_bar"].sliderValue = 1f * self_player.m_today_loyalty / self_player.m_daily_loyalty;
		
		if (map.ContainsKey ("help_list")) {
			m_action_help_list = (List<ActionDetail>)map ["help_list"];
		} else {
			m_action_help_list = new List<ActionDetail> ();
		}

		if (m_action_help_list.Count < 1) {
			m_help_list_status.SetTab (m_ui_container ["no_alliance_help_tab"].transform);
		} else {
			m_help_list_status.SetTab (m_ui_container ["have_alliance_help_tab"].transform);
			
			m_action_help_obj_list.SetLayerMaxIdx (m_action_help_list.Count);
		}

		// Counts only the leading entries that are the player's own requests, stopping at the
		// first entry from someone else. Help-all is offered when any entry follows them. For
		// [self, self, other]: 2 < 3, offered. For [self, self]: not offered. An empty list gives
		// 0 < 0, not offered.
		int count = 0;

		for (int i = 0; i < m_action_help_list.Count; i++) {

			if (self_player.m_user_id == m_action_help_list [i].m_source_user_id) {
				count ++;
			}
			else {
				break;
			}
		}

		if (count < m_action_help_list.Count) {
			m_all_hlep_btn_status.SetTab (m_ui_container ["can_help_all_btn_status"].transform);
		}
		else {
			m_all_hlep_btn_status.SetTab (m_ui_container ["no_help_all_btn_status"].transform);
		}


	}

	/// <summary>
	/// Filler for one help row at index idx of m_action_help_list. The row name carries the action
	/// id. Own requests get label 28186 in place of a name; others show the requester's name cut to
	/// 45.
	/// </summary>
	void SetAllianceActionHelpItemValue(Transform tran, int idx)
	{
		ActionDetail ad = m_action_help_list [idx];
		tran.name = Util.AddParam (ad.m_action_id) + "alliance_help_item";

		UITransform cur_tran = m_ui_container [tran];
		PlayerDetail self_player = PlayerModel.GetSelfPlayerDetail ();
		// The item background is turned off first, so only the equipment and suit branches below
		// show it.
		cur_tran ["item_bg_icon"].active = false;
		//自己的
		if (self_player.m_user_id == ad.m_source_user_id) {
			cur_tran ["can_help_status"].active = false;
			cur_tran ["name_desc"].text = DocmData.GetLabel (28186);
		} else {
			cur_tran ["no_help_status"].active = false;
			cur_tran ["name_desc"].text = UiUtil.ConstrainStringSafe(DataUtil.GetFullUserName(ad.m_source_user_name, UserData.GetKindomId(), string.Empty, false), 45, true);
		}

		string icon;
		string help_info;

		DocmBaseData.Building building_item = new DocmBaseData.Building ();

		//建造升级
		if (ad.m_action_type == ActionType.BUILD) {

			ActionParamBuild ap = (ActionParamBuild)ad.m_param;
			BuildingAttribute ba = BuildingModel.GetBuildingAttribute (ap.m_id);
			icon = DataUtil.GetIconName(ICON_TYPE.BUILDING, ba.m_icon_id);
			
			if (!DocmData.TryBuildingById (ap.m_id, ref building_item)) {
				building_item.name = ap.m_id.ToString ();
			}
			
			// A target level of 1 uses label 28188, and any higher level uses 28189; both get
			// "level&name".
			if (ap.m_target_level == 1) {
				help_info = DocmData.GetEscLabel (28188, ap.m_target_level + "&" + building_item.name);
			} else {
				help_info = DocmData.GetEscLabel (28189, ap.m_target_level + "&" + building_item.name);
			}

			//研究升级
		} else if (ad.m_action_type == ActionType.RESEARCH_UPGRADE) {
			ActionParamBuild ap = (ActionParamBuild)ad.m_param;
			BuildingAttribute ba = BuildingModel.GetBuildingAttribute (ap.m_id);
			icon = DataUtil.GetIconName (ICON_TYPE.BUILDING, ba.m_icon_id);
			
			if (!DocmData.TryBuildingById (ap.m_id, ref building_item)) {
				building_item.name = ap.m_id.ToString ();
			}

			help_info = DocmData.GetEscLabel (28205, ap.m_target_level + "&" + building_item.name);
		} else if (ad.m_action_type == ActionType.BUILD_DEMOLITION) {
			
			ActionParamBuild ap = (ActionParamBuild)ad.m_param;
			icon = DataUtil.GetIconName (ICON_TYPE.ICON_MISSING, 73);

			if (!DocmData.TryBuildingById (ap.m_id, ref building_item)) {
				building_item.name = ap.m_id.ToString ();
			}

			help_info = DocmData.GetEscLabel (28209, building_item.name);

			//科技
		} else if (ad.m_action_type == ActionType.TRAIN) {
			ActionParamResearch ar = (ActionParamResearch)ad.m_param;
			icon = DataUtil.GetIconName (ICON_TYPE.RESEARCH, ar.m_id);
			DocmBaseData.Research research = new DocmBaseData.Research ();

			if (!DocmData.TryGetResearchById (ar.m_id, ref research)) {
				research.name = string.Empty;
			}

			help_info = DocmData.GetEscLabel (28187, ar.m_target_level + "&" + research.name);

		//炼制装备
		} else if (ad.m_action_type == ActionType.EQUIPMENT) {
			ActionParamEquip ae = (ActionParamEquip)ad.m_param;
			GameEquipment ge = EquipmentModel.GetGameEquipment (ae.m_game_id);
			cur_tran ["item_bg_icon"].active = true;

			icon = ge.m_baisc.m_icon_name;
			help_info = DocmData.GetEscLabel (28206, ge.m_baisc.m_name);
		} else if (ad.m_action_type == ActionType.EQUIP_ENHANCE) {
			cur_tran ["item_bg_icon"].active = false;
			//装备强化

			icon = DataUtil.GetIconName (ICON_TYPE.ICON_MISSING, 226);
			help_info = DocmData.GetLabel (10120);

			//大块装备
		} else if (ad.m_action_type == ActionType.SUIT_EQUIP) {
			ActionParamEquip ae = (ActionParamEquip)ad.m_param;
			cur_tran ["item_bg_icon"].active = true;
			EquipSuit e_suit = EquipmentModel.GetSuitDetail(ae.m_suit_id, new List<EquipSmallBrief>());

			icon = e_suit.m_icon_name;
			
			help_info = DocmData.GetEscLabel (10056, e_suit.m_name);

		} else if (ad.m_action_type == ActionType.TRAN_TROOP || ad.m_action_type == ActionType.CURE_TROOP || ad.m_action_type == ActionType.CURE_CITYWALL) {

			ActionParamTroop apt = (ActionParamTroop)ad.m_param;
			TroopBrief troop = TrainModel.GetTroopBrief (apt.m_id);
			icon = troop.m_icon_name;
			// Troop training uses label 28322, while both cure types use 28323; the wall branch
			// below picks 28322 for DEFEN and 28323 for wall training the same way.
			int help_info_key = ad.m_action_type == ActionType.TRAN_TROOP ? 28322 : 28323;
			help_info = DocmData.GetEscLabel (help_info_key, apt.m_num + "&" + troop.m_name);
			//城防
		} else if (ad.m_action_type == ActionType.DEFEN || ad.m_action_type == ActionType.CITYWALL_TRAIN) {

			ActionParamTroop apt = (ActionParamTroop)ad.m_param;

			CityWallBrief cityWall = CityWallModel.GetCityWallBrief (apt.m_id);
			icon = cityWall.m_icon_name;
			int help_info_key = ad.m_action_type == ActionType.DEFEN ? 28322 : 28323;
			help_info = DocmData.GetEscLabel (help_info_key, apt.m_num + "&" + cityWall.m_name);
		} else {
			// Any other action type leaves the icon and text empty rather than skipping the row.
			icon = string.Empty;
			help_info = string.Empty;
		}

		cur_tran ["item_icon"].icon = icon;

		cur_tran ["help_info"].text = help_info;

		
		cur_tran ["progress_bar"] ["count_desc"].text = DocmData.GetEscLabel (28195, ad.m_cur_get_help + "&" + ad.m_total_can_help);
		// The bar shows help received over total help allowed, for example 3 of 10 gives 0.3.
		cur_tran ["progress_bar"].sliderValue = 1f * ad.m_cur_get_help / ad.m_total_can_help;
	}

	IEnumerator view_alliance_gift_page_back_btn (Hashtable map)
	{
		// Leaving the gift page clears both order tables, so the next visit builds row order
		// fresh.
		m_gift_display_order.Clear ();
		m_member_gift_display_order.Clear ();
		yield break;
	}
	
	/// <summary>
	/// Opens the gift page on the alliance tab when alliance gifts exist, else on the member tab
	/// when member gifts exist, else on the alliance tab. It does this by broadcasting the matching
	/// tab action with the same map.
	/// </summary>
	public void view_gift_btn (Hashtable map)
	{
		m_cur_btn_type = BUTTON_TYPE.ALLIANCE_GIFT;
		cur_gift_type = 0;
		AllianceDetail ad = AllianceModel.GetSelfAlliance ();
		if (ad.m_gift_num > 0) {
			cur_gift_type = 0;
		} else if (ad.m_member_gift_num > 0) {
			cur_gift_type = 1;
		}

		SetGiftRedPointsValue ();

		if (cur_gift_type == 0) {
			MsgManager.Broadcast (MsgHelper.Action ("Alliance", "action_alliance_gift_tab_btn"), map);
		} else {
			MsgManager.Broadcast (MsgHelper.Action ("Alliance", "action_member_gift_tab_btn"), map);
		}
	}

	/// <summary>
	/// Shows the member gift tab's red point with its count, or the "none" status when the alliance
	/// has no member gifts.
	/// </summary>
	void SetMemberGiftRedPointsValue()
	{
		AllianceDetail ad = AllianceModel.GetSelfAlliance ();
		
		int gift_count = ad.m_member_gift_num;
		
		if (gift_count > 0) {
			m_ui_container ["alliance_gift_page"] ["member_gift_red_point_root"] ["has_member_gift_status"].SetTab ();
			m_ui_container ["alliance_gift_page"] ["member_gift_red_point_root"] ["has_member_gift_status"].text = gift_count.ToString ();
			DataUtil.SetRedTipInfo (m_ui_container ["alliance_gift_page"] ["member_gift_red_point_root"] ["has_member_gift_status"] ["daily_waitstart_num_label"].transform,
			                        m_ui_container ["alliance_gift_page"] ["member_gift_red_point_root"] ["has_member_gift_status"] ["collect_bg"].transform);
			
		} else {
			m_ui_container ["alliance_gift_page"] ["member_gift_red_point_root"] ["not_has_member_gift_status"].SetTab ();
		}
	}

	/// <summary>
	/// Refreshes both tab red points together, member first, then alliance.
	/// </summary>
	void SetGiftRedPointsValue()
	{
		SetMemberGiftRedPointsValue ();

		SetAllianceGiftRedPointsValue ();
	}

	void SetAllianceGiftRedPointsValue()
	{
		AllianceDetail ad = AllianceModel.GetSelfAlliance ();

		int gift_count = ad.m_gift_num;
		
		if (gift_count > 0) {
			m_ui_container ["alliance_gift_page"] ["alliance_gift_red_point_root"] ["has_alliance_gift_status"].SetTab ();
			m_ui_container ["alliance_gift_page"] ["alliance_gift_red_point_root"] ["has_alliance_gift_status"] ["daily_waitstart_num_label"].text = gift_count.ToString ();
			DataUtil.SetRedTipInfo (m_ui_container ["alliance_gift_page"] ["alliance_gift_red_point_root"] ["has_alliance_gift_status"] ["daily_waitstart_num_label"].transform,
			                        m_ui_container ["alliance_gift_page"] ["alliance_gift_red_point_root"] ["has_alliance_gift_status"] ["collect_bg"].transform);
			
		} else {
			m_ui_container ["alliance_gift_page"] ["alliance_gift_red_point_root"] ["not_has_alliance_gift_status"].SetTab ();
		}
	}
	
	public void view_alliance_gift_tab_btn (Hashtable map)
	{
		// Switching to the alliance tab clears the member order table, so returning to the member
		// tab rebuilds its order. The map must carry alliance_detail and, for SetAllianceGiftInfo,
		// re_position.
		cur_gift_type = 0;
		
		m_member_gift_display_order.Clear ();
		
		m_alliance_tab_group.SetTab (m_ui_container ["alliance_gift_page"].transform);
		m_ui_container ["alliance_gift_page"]["header"]["tab_group"] ["alliance_gift_tab_btn"].SetButton ();
		AllianceDetail ad = (AllianceDetail)map ["alliance_detail"];
		
		SetAllianceGiftInfo (ad, map);
	}

	public void view_member_gift_tab_btn (Hashtable map)
	{
		cur_gift_type = 1;

		// Mirror of the alliance tab handler: the alliance order table is cleared and the member
		// list is shown.
		m_gift_display_order.Clear ();

		m_alliance_tab_group.SetTab (m_ui_container ["alliance_gift_page"].transform);
		m_ui_container ["alliance_gift_page"]["header"]["tab_group"] ["member_gift_tab_btn"].SetButton ();

		SetAllianceMemberGiftInfo (map);
	}

	/// <summary>
	/// Builds the member gift tab: loading animations cleared, tab roots set, red points, clear-all
	/// button state, then the row list in its kept display order. The map must carry a bool
	/// re_position.
	/// </summary>
	void SetAllianceMemberGiftInfo (Hashtable map)
	{
		NetParamCtlModel.CleanLoadAnim (m_load_list, BUTTON_TYPE.NONE);
		
		m_ui_container ["alliance_gift_page"]["progressbar_tab"]["member_gift_status"].SetTab();
		m_ui_container ["alliance_gift_page"]["content"]["gift_type_tab"] ["menber_gift_tab_root"].SetTab ();
		m_ui_container ["alliance_gift_page"]["footer"]["gift_type_tab"] ["member_gift_root"].SetTab ();

		SetGiftRedPointsValue ();

		if (AllianceModel.HasCollectedMemberGift ()) {
			m_ui_container["alliance_gift_page"]["footer"]["gift_type_tab"]["member_gift_root"]["member_gift_clear_all_btn"].SetTab();
		} else {
			m_ui_container["alliance_gift_page"]["footer"]["gift_type_tab"]["member_gift_root"]["gray_clear_gift_btn"].SetTab();
		}

		bool re_pos = (bool)map ["re_position"];

		m_member_gift_list = AllianceModel.GetAllianceMemberGiftList ();

		if (m_member_gift_list.Count == 0) {
			m_member_gift_display_order.Clear();
		}


		// The scroll view resets when the order is being built fresh or when the caller asks for
		// it with re_position.
		bool scroll_view_reset = m_member_gift_display_order.Count <= 0 || re_pos;
		
		// First build records each gift id's row. On later refreshes, gifts whose ids are in the
		// table return to their recorded rows, and leftover placeholders are removed. Example:
		// order {A:0, B:1, C:2}, new list [C, D, A] gives [A, placeholder, C, placeholder], then
		// [A, C]. D is not shown until the table is cleared.
		if (m_member_gift_display_order.Count <= 0) {
			for (int i = 0, count = m_member_gift_list.Count; i < count; ++i) {
				m_member_gift_display_order.Add (m_member_gift_list [i].m_id, i);
			}
			m_member_gift_list_temp = m_member_gift_list;
		} else {
			
			AllianceMemberGift temp_alliance_member_gift = new AllianceMemberGift();
			
			int key_count = m_member_gift_display_order.Keys.Count;
			m_member_gift_list_temp = new List<AllianceMemberGift> ();
			
			for (int i = 0; i < key_count + 1; i++) {
				m_member_gift_list_temp.Add (temp_alliance_member_gift);
			}
			
			for (int i = 0, count = m_member_gift_list.Count; i < count; ++i) {
				if (m_member_gift_display_order.ContainsKey (m_member_gift_list [i].m_id)) {
					int pos = (int)m_member_gift_display_order [m_member_gift_list [i].m_id];
					m_member_gift_list_temp [pos] = m_member_gift_list [i];
				}
			}
			
			for (int i = m_member_gift_list_temp.Count - 1; i >= 0; --i) {
				if (m_member_gift_list_temp [i].Equals (temp_alliance_member_gift)) {
					m_member_gift_list_temp.RemoveAt (i);
				}
			}
		}

		UiUtil.SetBackgroundHeight (m_ui_container ["member_no_gift_item"] ["lb"].transform, m_ui_container ["member_no_gift_item"] ["bg_sp"].transform, 40);
		
		List<string> tran_name_list = new List<string> ();
		
		for (int i = 0, count = m_member_gift_list_temp.Count; i < count; ++i) {
			tran_name_list.Add ("member_gift_item");
		}

		// A "no gift" filler row always follows the gift rows, so the name list has one more entry
		// than there are gifts.
		tran_name_list.Add ("member_no_gift_item");

		m_member_gift_dyn_obj_list.SetItemListByMaxIdx(tran_name_list, scroll_view_reset);

	}

	/// <summary>
	/// Builds the alliance gift tab: progress bar, gift rows in kept order, the open-many button
	/// state, the expired-gift state, and the countdown timer. The map must carry a bool
	/// re_position.
	/// </summary>
	void SetAllianceGiftInfo (AllianceDetail ad, Hashtable map)
	{
		NetParamCtlModel.CleanLoadAnim (m_load_list, BUTTON_TYPE.NONE);

		m_ui_container ["alliance_gift_page"]["progressbar_tab"]["alliance_gift_status"].SetTab();
		m_ui_container ["alliance_gift_page"]["content"]["gift_type_tab"]["alliance_gift_tab_root"].SetTab ();
		m_ui_container ["alliance_gift_page"]["footer"]["gift_type_tab"]["alliance_hift_btn_tab_root"].SetTab ();

		SetGiftRedPointsValue ();

		if (ad.m_is_top_gift_level) {
			m_ui_container ["alliance_gift_progress_bar"].sliderValue = 1;
			m_ui_container ["alliance_gift_progress_bar"].text = DocmData.GetLabel (38000);
		} else {
			// Below the top level the bar is current over needed points, for example 500 of 2000
			// gives 0.25; at the top level it is full with label 38000.
			float pro = 1f * ad.m_gift_cur_level_point / ad.m_gift_level_up_point;
			m_ui_container ["alliance_gift_progress_bar"].sliderValue = pro;
			m_ui_container ["alliance_gift_progress_bar"].text = DocmData.GetEscLabel (28035, ad.m_gift_level + "&" + Util.LongValueToCommaString (ad.m_gift_cur_level_point) + "&" + Util.LongValueToCommaString (ad.m_gift_level_up_point));
		}

		bool re_pos = (bool)map ["re_position"];

		// Any running countdown is stopped before the rows are rebuilt; it is restarted at the end
		// only if gifts remain, so repeated refreshes never stack timers.
		base.CancelInvoke ("UpdateAllianceGiftTime");

		m_gift_list = AllianceModel.GetAllianceGiftList ();

		if (m_gift_list.Count == 0) {
			m_gift_display_order.Clear ();
		}
		bool scroll_view_reset = m_gift_display_order.Count <= 0 || re_pos;
		if (m_gift_display_order.Count <= 0) {
			for (int i = 0, count = m_gift_list.Count; i < count; ++i) {
				m_gift_display_order.Add (m_gift_list [i].m_gift_id, i);
			}
			m_gift_list_temp = m_gift_list;
		} else {

			AllianceGift temp_alliance_gift = new AllianceGift();

			int key_count = m_gift_display_order.Keys.Count;
			m_gift_list_temp = new List<AllianceGift> ();

			for (int i = 0; i < key_count + 1; i++) {
				m_gift_list_temp.Add (temp_alliance_gift);
			}

			for (int i = 0, count = m_gift_list.Count; i < count; ++i) {
				if (m_gift_display_order.ContainsKey (m_gift_list [i].m_gift_id)) {
					int pos = (int)m_gift_display_order [m_gift_list [i].m_gift_id];
					m_gift_list_temp [pos] = m_gift_list [i];
				}
			}

			for (int i = m_gift_list_temp.Count - 1; i >= 0; --i) {
				if (m_gift_list_temp [i].Equals (temp_alliance_gift)) {
					m_gift_list_temp.RemoveAt (i);
				}
			}
		}


		UiUtil.SetBackgroundHeight (m_ui_container ["alliance_no_gift_item"] ["lb"].transform, m_ui_container ["alliance_no_gift_item"] ["bg_sp"].transform, 40);

		List<string> tran_name_list = new List<string> ();

		for (int i = 0, count = m_gift_list_temp.Count; i < count; ++i) {
			tran_name_list.Add ("alliance_gift_item");
		}
		
		tran_name_list.Add ("alliance_no_gift_item");
		
		m_gift_dyn_obj_list.SetItemListByMaxIdx (tran_name_list, scroll_view_reset);

		// Taken after SetItemListByMaxIdx so the countdown sees the transforms made by this
		// rebuild.
		m_gift_tran_list = m_gift_dyn_obj_list.GetTransfromList ();

		// The flag is set as soon as any listed gift is opened or expired, and it picks the
		// expired-gift tab below. Only gifts that are neither go into the open-many list.
		bool have_not_opened_gift = false;
		int max_open_gift_num = BuffModel.GetTotalBuff(266);
		
		m_can_open_gift_id_list.Clear();
		
		for (int i = 0, count = m_gift_list_temp.Count; i < count; ++i) {
			
			if (m_gift_list_temp[i].m_opened || m_gift_list_temp[i].m_is_expire) {
				have_not_opened_gift = true;
				continue;
			}
			else {

				// The open-many list stops at the total of buff 266. Example: limit 3 with four
				// openable gifts a, b, c, d collects [a, b, c].
				if(m_can_open_gift_id_list.Count < max_open_gift_num)
				{
					m_can_open_gift_id_list.Add(m_gift_list_temp[i].m_gift_id);
				}
			}
		}

		UnityEngine.Transform muti_gift_status;

		if (max_open_gift_num > 0) {
			muti_gift_status = m_ui_container["can_open_muti_gift_status"].transform;
			m_ui_container[muti_gift_status].SetTab();
			
			if(m_can_open_gift_id_list.Count > 0)
			{
				m_ui_container[muti_gift_status]["have_gift_tab"].SetTab();
				
				// The button label shows the number collected, which the cap above keeps at or
				// under the limit. With nothing openable, the gray button shows the limit itself.
				m_ui_container[muti_gift_status] [ "have_gift_tab"]["alliance_gift_open_muti_btn"].text = DocmData.GetEscLabel(28369, m_can_open_gift_id_list.Count > max_open_gift_num ? max_open_gift_num.ToString() : m_can_open_gift_id_list.Count.ToString());
			}
			else {
				m_ui_container[muti_gift_status]["no_gift_tab"].SetTab();
				
				m_ui_container[muti_gift_status]["no_gift_tab"]["gray_open_gift_btn"].text = DocmData.GetEscLabel(28369, max_open_gift_num.ToString());
			}
		} else {
			muti_gift_status = m_ui_container["can_not_open_muti_gift_status"].transform;
			m_ui_container[muti_gift_status].SetTab();
		}

		if (have_not_opened_gift) {
			m_ui_container [muti_gift_status] ["have_expired_gift_tab"].SetTab ();
		} else {
			m_ui_container [muti_gift_status] ["no_expired_gift_tab"].SetTab ();
		}

		if(m_gift_list_temp.Count > 0)
		{
			// Countdown labels are refreshed every second, starting one second from now, while any
			// gift row exists.
			InvokeRepeating("UpdateAllianceGiftTime", 1.0f, 1.0f);
		}
	}
	
	/// <summary>
	/// Callback of the alliance gift list. The filler row only drops its loading animation; gift
	/// rows are filled from m_gift_list_temp at the same index, since the filler comes after every
	/// gift.
	/// </summary>
	void SetAllianceGiftListItem(Transform trans, int idx)
	{
		if (trans.name.Contains ("alliance_no_gift_item")) {
			UiUtil.CleanWeakLoad(trans);
			return;
		}

		if (trans.name.Contains ("alliance_gift_item")) {
			SetAllianceGiftItemValue (trans, m_gift_list_temp[idx], idx);
		}
	}

	/// <summary>
	/// Same routing as the alliance gift list, using the member names and m_member_gift_list_temp.
	/// </summary>
	void SetAllianceMemberGiftListItem(Transform trans, int idx)
	{
		if (trans.name.Contains ("member_no_gift_item")) {
			UiUtil.CleanWeakLoad(trans);
			return;
		}
		
		if (trans.name.Contains ("member_gift_item")) {
			SetAllianceMemberGiftItemValue (trans, m_member_gift_list_temp[idx], idx);
		}
	}

	/// <summary>
	/// Per-second tick for gift countdowns. It stops itself when the gift page is hidden or no row
	/// is still counting down. When any countdown reaches zero, it requests a tab refresh without
	/// repositioning.
	/// </summary>
	void UpdateAllianceGiftTime ()
	{
		if (!m_ui_container ["alliance_gift_page"].active) {
			base.CancelInvoke ("UpdateAllianceGiftTime");
			return;
		}
		
		bool continue_invoke = false;
		bool need_rerfresh = false;

		for (int i = 0, count = m_gift_tran_list.Count; i < count; ++i) {
			if (!m_gift_tran_list[i].name.Contains ("alliance_gift_item")) {
				continue;
			}

			// Row names are built as gift id, index, then "alliance_gift_item", so parameter 1 is
			// the row's index into m_gift_list_temp.
			int idx = int.Parse(Util.GetParamList(m_gift_tran_list[i].name)[1]);

			AllianceGift ag = m_gift_list_temp [idx];
			if (ag.m_opened || ag.m_is_expire) {
				continue;
			}

			continue_invoke = true;

			long left_secs = ag.m_end_time - TimerManager.GameTime ();
			m_ui_container [m_gift_tran_list [i]] ["time_left"].text = Util.SecToDHMS ((int)left_secs);
			if (left_secs <= 0) {
				need_rerfresh = true;
			}
		}

		if (need_rerfresh) {

			// The timer is cancelled before broadcasting; if the refresh rebuilds the tab,
			// SetAllianceGiftInfo starts a fresh one.
			base.CancelInvoke ("UpdateAllianceGiftTime");
			
			Hashtable ht = new Hashtable ();
			ht.Add ("re_position", false);
			MsgManager.Broadcast (MsgHelper.Action ("Alliance", "action_alliance_gift_tab_btn"), ht);
		}

		if (!continue_invoke) {
			base.CancelInvoke ("UpdateAllianceGiftTime");
		}
	}

	/// <summary>
	/// Fills one member gift row. The row name holds the gift id and index. Status 0 shows the
	/// unopened icon with an open button; any other status shows the opened icon with a clear
	/// button.
	/// </summary>
	bool SetAllianceMemberGiftItemValue(Transform tran, AllianceMemberGift gift, int idx)
	{
		tran.name = Util.AddParam (gift.m_id) + Util.AddParam (idx) + "member_gift_item";

		m_ui_container [tran] ["sender_name_lb"].text = DocmData.GetEscLabel(28384, DataUtil.GetFullUserName(gift.m_send_name, gift.m_send_kid, gift.m_send_al_nick_name, true));
		
		m_ui_container [tran] ["gift_desc_lb"].text = DocmData.GetEscLabel (110, gift.m_gift_name + "&" + gift.m_gift_num);
		
		// send_time is divided by 1,000,000 before being subtracted from game time, and the
		// difference is formatted as elapsed time.
		m_ui_container [tran] ["send_time_lb"].text = Util.TimeToFormat ((int)(TimerManager.GameTime () - gift.m_send_time / 1000000));
		
		if (gift.m_status == 0) {
			m_ui_container [tran]["member_gift_icon_root"]["member_has_not_open_status"].SetTab ();
			m_ui_container [tran]["member_gift_icon_root"]["member_has_not_open_status"]["member_gift_icon"].icon = gift.m_gift_icon_name;
			
			m_ui_container [tran] ["member_gift_status_root"] ["member_gift_list_open_status"].SetTab ();
		} else {
			m_ui_container [tran]["member_gift_icon_root"]["member_has_opened_status"].SetTab ();
			m_ui_container [tran]["member_gift_icon_root"]["member_has_opened_status"]["member_gift_icon"].icon = gift.m_gift_icon_name;
			
			m_ui_container [tran] ["member_gift_status_root"] ["member_gift_list_clear_status"].SetTab ();
		}
		
		m_ui_container [tran]["member_gift_icon_root"]["num_info"].text = DocmData.GetEscLabel (28385, gift.m_gift_num.ToString());
		
		RestoreGrayColor[] gray_list = tran.GetComponentsInChildren<RestoreGrayColor> (false);
		
		SetGrayBtn (gray_list);
		
		// Only the row whose gift was last pressed keeps its loading animation; every other
		// rebuilt row drops any leftover one.
		if (m_last_select_id != gift.m_id) {
			UiUtil.CleanWeakLoad(tran);
		}

		UiUtil.SetShadowItemDepth (m_ui_container [tran] ["bg_sp"].transform, idx);

		return true;
	}

	/// <summary>
	/// Fills one alliance gift row and returns false only for a gift that is neither opened nor
	/// expired, which still counts down. Opened gifts with rewards show their rewards and points.
	/// Expired ones show the expired icon and rewards.
	/// </summary>
	bool SetAllianceGiftItemValue(Transform tran, AllianceGift ag, int idx)
	{

		// Source 2 uses the mission gift title layout; every other source uses the general one.
		if (ag.m_source == 2) {
			m_ui_container[tran]["gift_description_info"]["mission_gift_tab_status"].SetTab();
			m_ui_container [tran] ["gift_description_info"]["mission_gift_title_lb"].text = ag.m_type_desc;
		}
		else {
			m_ui_container[tran]["gift_description_info"]["other_gift_tab_status"].SetTab();
			m_ui_container [tran] ["gift_description_info"]["gift_title_lb"].text = ag.m_type_desc;
		}

		// The first reward sets the row image, and the last SetReward flag is true only when that
		// reward's type is 1. The row needs at least one reward.
		if (ag.m_reward_list[0].m_type != 1)
		{
			RewardUtil.SetReward (m_ui_container[tran]["gift_img"].transform, ag.m_reward_list[0], false, true, false);
		} else {
			RewardUtil.SetReward (m_ui_container[tran]["gift_img"].transform, ag.m_reward_list[0], false, true, true);
		}

		bool open_all = true;

		tran.name = Util.AddParam(ag.m_gift_id) + Util.AddParam (idx) + "alliance_gift_item";
		if (ag.m_opened && ag.m_reward_list.Count>0) {

			m_ui_container [tran] ["alliance_gift_list_open_status"].active = false;
			m_ui_container [tran] ["alliance_gift_list_clear_status"].active = true;
			m_ui_container [tran] ["alliance_gift_list_clear_status"] ["gift_reward_lb"].text = GetAlGiftReward (ag);
			m_ui_container [tran] ["alliance_gift_list_clear_status"] ["gift_point_lb"].text = DocmData.GetEscLabel (28207, Util.LongValueToCommaString (ag.m_point));
			
			m_ui_container [tran] ["alliance_gift_open_btn"].active = false;
		} else {
			m_ui_container [tran] ["alliance_gift_list_open_status"].active = true;
			m_ui_container [tran] ["alliance_gift_list_clear_status"].active = false;

			if (ag.m_is_expire) {

				m_ui_container [tran] ["gift_open_status"].active = false;
				IconCtrl.LoadIcon (m_ui_container [tran] ["gift_expired_status"] ["expire_sp"].transform, 
                   DataUtil.GetIconName (ICON_TYPE.ICON_SMALL_TEXTURE, 48));
               
				m_ui_container [tran] ["gift_expired_status"] ["gift_reward_lb"].text = GetAlGiftReward (ag);

			} else {
				open_all = false;
				m_ui_container [tran] ["gift_expired_status"].active = false;

				long left_secs = ag.m_end_time - TimerManager.GameTime ();
				// Seconds left are end time minus game time, shown as days/hours/minutes/seconds,
				// with the description placed 10 units beside the label.
				m_ui_container [tran] ["time_left"].text = Util.SecToDHMS ((int)left_secs);
				UiUtil.SetWidgetLeftRight (m_ui_container [tran] ["time_left"]["lb"].transform,
				                           m_ui_container [tran] ["time_left"]["desc"].transform, 10, true);
			}
		}

		RestoreGrayColor[] gray_list = tran.GetComponentsInChildren<RestoreGrayColor> (false);

		SetGrayBtn (gray_list);
		if (m_last_select_id != ag.m_gift_id) {
			UiUtil.CleanWeakLoad(tran);
		}

		UiUtil.SetShadowItemDepth (m_ui_container [tran] ["bg_sp"].transform, idx);

		return open_all;
	}

	/// <summary>
	/// Joins every reward as label 51 with "name&amp;num", separated by ", ". For example, two
	/// rewards give "L1, L2", and no rewards give an empty string.
	/// </summary>
	private string GetAlGiftReward(AllianceGift ag)
	{
		string str = string.Empty;
		for(int i = 0; i < ag.m_reward_list.Count; i++)
		{
			if(i == 0)
			{
				str += DocmData.GetEscLabel(51, ag.m_reward_list[i].m_name + "&" + ag.m_reward_list[i].m_num);
			}
			else
			{
				str = str + ", " + DocmData.GetEscLabel(51, ag.m_reward_list[i].m_name + "&" + ag.m_reward_list[i].m_num);
			}
		}
		return str;
	}

	/// <summary>
	/// The clear, open and expired buttons of both gift kinds all go through SetBtnGrayRequest,
	/// which grays the window and shows a loading animation.
	/// </summary>
	void view_alliance_gift_clear_btn (Hashtable map)
	{
		SetBtnGrayRequest (map);
	}

	void view_alliance_gift_open_btn (Hashtable map)
	{
		SetBtnGrayRequest (map);
	}
	
	void view_member_gift_clear_btn (Hashtable map)
	{
		SetBtnGrayRequest (map);
	}

	void view_member_gift_open_btn (Hashtable map)
	{
		SetBtnGrayRequest (map);
	}

	/// <summary>
	/// Grays the window, sends one request for every id in m_can_open_gift_id_list, and waits for
	/// it to finish. It then ungrays the window and asks for a gift page refresh without
	/// repositioning or another request.
	/// </summary>
	IEnumerator view_alliance_gift_open_muti_btn (Hashtable map)
	{
		SetBtnGray (true);

		MdNetParam mdnp = AllianceModel.RequestCollectMultiGift (m_can_open_gift_id_list);

		yield return StartCoroutine (NetProtocol.SyncRequest (mdnp));

		SetBtnGray (false);

		Hashtable suc_param = new Hashtable ();
		suc_param.Add ("re_position", false);
		suc_param.Add ("need_request", false);
		MsgManager.Broadcast (MsgHelper.Action ("Alliance", "action_refresh_alliance_gift_page"), suc_param);
	}

	void view_gift_expired_btn (Hashtable map)
	{
		SetBtnGrayRequest (map);
	}

	/// <summary>
	/// Applies the gray or normal look to one row's buttons, depending on whether a request for
	/// m_cur_btn_type is still pending. Rebuilt rows thus match the window's state.
	/// </summary>
	void SetGrayBtn (RestoreGrayColor[] grays)
	{
		if (NetParamCtlModel.IsWaitingForReq (m_cur_btn_type)) {
			foreach(RestoreGrayColor gray in grays)
			{
				gray.SetGray ();
			}
		} else {
			foreach(RestoreGrayColor gray in grays)
			{
				gray.Reset ();
			}
		}
	}

	/// <summary>
	/// When the finished request belongs to the current button type, the window is ungrayed and the
	/// hidden button, if any, is shown again. The loading animation for that type is cleaned either
	/// way.
	/// </summary>
	IEnumerator view_reset_btn (Hashtable map)
	{
		
		SeqType type = (SeqType)map ["type"];
		if (m_cur_btn_type == type.m_type) {
			SetBtnGray (false);
			if (type.m_btn != null) {
				m_ui_container [type.m_btn].active = true;
			}
		}
		
		NetParamCtlModel.CleanLoadAnim (m_load_list, type.m_type);
		yield break;
	}

	/// <summary>
	/// The map must carry the pressed "button" transform. The whole window is grayed, the button is
	/// hidden, and a loading animation sized to the button's bounds takes its place under the same
	/// parent.
	/// </summary>
	void SetBtnGrayRequest (Hashtable map)
	{
		Transform btn = (Transform)map ["button"];
		SetBtnGray (true);
		if (map.Contains ("last_select_id")) {
			m_last_select_id =  (long)map ["last_select_id"];
		}

		Bounds self_bounds = NGUIMath.CalculateRelativeWidgetBounds (btn);


		m_ui_container [btn].active = false;
		GameObject load_anim = UiUtil.LoadWeadLoad (m_ui_container [btn].parent, btn.localPosition, self_bounds);
		
		NetParamCtlModel.CleanLoadAnim (m_load_list, m_cur_btn_type);
		
		// Dictionary.Add throws on an existing key, so this depends on the CleanLoadAnim call
		// above having cleared any entry for m_cur_btn_type.
		m_load_list.Add (m_cur_btn_type, load_anim);

	}

	/// <summary>
	/// Grays or restores every active RestoreGrayColor under the window, not just one row.
	/// </summary>
	void SetBtnGray (bool flag)
	{
		RestoreGrayColor[] gray_list = m_trans.GetComponentsInChildren<RestoreGrayColor> (false);

		foreach (RestoreGrayColor a in gray_list) {
			if (flag) {
				a.SetGray ();
			} else {
				a.Reset ();
			}
		}
	}

	/// <summary>
	/// Renders the comment wall. The translate setting is reread each time. A map without
	/// wall_msg_list re-renders the list kept from the last call, and a null list stops before any
	/// row is touched. re_pos defaults to true.
	/// </summary>
	void HandleAllianceNoticeDetail (Hashtable map)
	{
		m_translate_turn_on = ConfigUtil.GetBoolField (ConfigType.TRANSLATE);
		m_ui_container ["alliance_comment_page"]["status_root"].active = true;
		if (map.ContainsKey ("wall_msg_list")) {
			m_comment_list = (List<AllianceWallMsg>)map ["wall_msg_list"];
		}
		
		bool re_pos = true;
		
		if (map.ContainsKey ("re_pos")) {
			re_pos = (bool)map ["re_pos"];
		}
		
		if (m_comment_list == null) {
			return;
		}

		if (m_comment_list.Count > 0) {
			m_ui_container ["alliance_comment_page"] ["has_comment"].SetTab ();
			m_comment_obg_list.GopInstantiate (m_comment_list.Count, ref m_comment_tran_list, re_pos);
		
			for (int i=0,count=m_comment_list.Count; i<count; ++i) {
				SetAllianceCommentItemValue(m_comment_tran_list[i], i);
				
				if(i>0)
				{
					// Each comment is stacked under the previous one; pinned comments get an
					// offset of -8.
					float add_pos = m_comment_list[i].m_is_top ? -8 : 0;
					UiUtil.SetWidgetUpDown(m_comment_tran_list[i-1], m_comment_tran_list[i], add_pos, true);
				}
			}
		} else {
			m_ui_container ["alliance_comment_page"] ["no_comment"].SetTab ();
		}
	}

	/// <summary>
	/// Flips one message between translated and original text by adding or removing its id, then
	/// asks for a comment refresh that keeps the scroll position.
	/// </summary>
	IEnumerator view_translate_btn (Hashtable map)
	{
		long msg_id = (long)map ["msg_id"];

		if (m_no_translate_table.ContainsKey (msg_id)) {
			m_no_translate_table.Remove (msg_id);
		} else {
			m_no_translate_table.Add(msg_id, string.Empty);
		}

		Hashtable table = new Hashtable ();
		table.Add ("re_pos", false);
		
		MsgManager.Broadcast (MsgHelper.Action ("Alliance", "action_refresh_comment_list"), table);
		yield break;
	}

	IEnumerator view_refresh_comment_list(Hashtable map)
	{
		HandleAllianceNoticeDetail (map);
		yield break;
	}

	/// <summary>
	/// Fills one comment row. Managers get pin or unpin controls; other members get a delete button
	/// only on their own messages. Translation controls appear only on other players' messages.
	/// </summary>
	void SetAllianceCommentItemValue (Transform tran, int idx)
	{
		
		AllianceWallMsg awm = m_comment_list [idx];
		tran.name = Util.AddParam (awm.m_msg_id) + "alliance_comment_item";
		m_ui_container [tran] ["hero_icon"].icon = awm.m_player_icon_name;
		bool can_manage = AllianceModel.CanManageAlliance ();
		bool self_wall_msg = awm.m_user_id == UserData.GetUserId ();
		m_ui_container [tran] ["champion_name_desc"].text = UiUtil.ConstrainStringSafe(awm.m_name, 15, true);
		m_ui_container [tran] ["champion_icon"].icon = DataUtil.GetIconName (ICON_TYPE.ALLIANCE_POSITION, awm.m_position);

		UITransform bot_status;
		UITransform top_status;
		if (can_manage) {

			top_status = m_ui_container [tran] ["top_status_root"] ["manage_status"];
			top_status.SetTab ();

			bot_status = m_ui_container [tran] ["bot_status_root"] ["manage_status"];
			m_ui_container [tran] ["bot_status_root"] ["member_status"].active = false;

			if (awm.m_is_top) {
				top_status ["untop_btn"].SetTab();
			} else {
				top_status ["top_btn"].SetTab();
			}
		} else {
			top_status = m_ui_container [tran] ["top_status_root"] ["member_status"];
			top_status.SetTab ();

			bot_status = m_ui_container [tran] ["bot_status_root"] ["member_status"];
			m_ui_container [tran] ["bot_status_root"] ["manage_status"].active = false;

			bot_status ["alliance_comment_delete_btn"].active = self_wall_msg;
		}
		
		bot_status ["translate_root"].active = !self_wall_msg;
		if (!self_wall_msg) {
			// No translate control is shown when there is no translation, when it equals the
			// original, or when the message is already in the reader's language; the original is
			// shown then.
			if(string.IsNullOrEmpty(awm.m_translate_content) || awm.m_translate_content == awm.m_content || awm.m_raw_language == UserData.GetLanguageId())
			{
				m_ui_container [tran] ["content_lb"].text = awm.m_content;
				bot_status ["translate_root"].active = false;
			}
			else if (m_translate_turn_on) {
				
				if (!m_no_translate_table.ContainsKey (awm.m_msg_id)) {
					m_ui_container [tran] ["content_lb"].text = awm.m_translate_content;
					bot_status ["translate_root"] ["translate_desc"].text = DocmData.GetEscLabel(28310, GetLanguageName(awm.m_raw_language));
				} else {
					m_ui_container [tran] ["content_lb"].text = awm.m_content;
					bot_status ["translate_root"] ["translate_desc"].text = DocmData.GetLabel (28311);
				}
			} else {
				if (m_no_translate_table.ContainsKey (awm.m_msg_id)) {
					m_ui_container [tran] ["content_lb"].text = awm.m_translate_content;
					bot_status ["translate_root"] ["translate_desc"].text = DocmData.GetEscLabel(28310, GetLanguageName(awm.m_raw_language));
				} else {
					m_ui_container [tran] ["content_lb"].text = awm.m_content;
					bot_status ["translate_root"] ["translate_desc"].text = DocmData.GetLabel (28311);
				}
			}
		} else {
			m_ui_container [tran] ["content_lb"].text = awm.m_content;
		}

		top_status ["champion_daycount_desc"].text = Util.TimeToFormatString ((int)(TimerManager.GameTime () - awm.m_time));
		UiUtil.SetWidgetUpDown (m_ui_container [tran] ["content_lb"].transform, bot_status.transform, 0);

		// The backgrounds are hidden while info_root is measured. The background is then sized to
		// the content plus 26 and centered on it: content 100 high centered at y = -40 gives a
		// 126-high background at y = -40.
		m_ui_container [tran] ["bg_sp"].active = false;
		m_ui_container [tran] ["top_sp"].active = false;
		Bounds b = NGUIMath.CalculateRelativeWidgetBounds (m_ui_container [tran] ["info_root"].transform);

		Vector2 bg_tex_size = m_ui_container [tran] ["bg_sp"].tex_size;
		bg_tex_size.y = b.size.y + 26;
		m_ui_container [tran] ["bg_sp"].tex_size = bg_tex_size;
		Vector3 bg_pos = m_ui_container [tran] ["bg_sp"].transform.localPosition;
		bg_pos.y = b.center.y;
		m_ui_container [tran] ["bg_sp"].transform.localPosition = bg_pos;
		m_ui_container [tran] ["bg_sp"].active = true;

		m_ui_container [tran] ["top_sp"].active = awm.m_is_top;
		UiUtil.SetShadowItemDepth (m_ui_container [tran] ["bg_sp"].transform, idx);
	}

	void view_alliance_comment_page_back_btn (Hashtable map)
	{
		// Leaving the comment page forgets every per-message translate choice.
		m_no_translate_table.Clear ();
	}

	/// <summary>
	/// Shows the join request page. With init true the content stays hidden until data arrives.
	/// Otherwise the map must carry apply_list, re_pos and is_all_select. Each row's name holds the
	/// user id and name, and every row starts selected or unselected as a group.
	/// </summary>
	void view_alliance_request_btn (Hashtable map)
	{
		bool init = (bool)map ["init"];

		m_alliance_tab_group.SetTab (m_ui_container ["request_page"].transform);
		
		m_ui_container ["request_page_title"].text = DocmData.GetLabel (28100);

		m_ui_container ["request_page"] ["title_info"] ["all_select_status"].active = false;
		if (init) {
			m_ui_container ["request_page"] ["content"].active = false;
		} else {
			m_ui_container ["request_page"] ["content"].active = true;
			m_apply_list = (List<PlayerBrief>)map ["apply_list"];
			bool re_pos = (bool)map ["re_pos"];
			bool is_all_select = (bool)map ["is_all_select"];
			
			if (m_apply_list.Count > 0) {
				m_ui_container ["request_page"] ["no_request_lb"].active = false;
				m_ui_container ["request_page"] ["request_list_panel"].active = true;
				m_apply_obj_list.GopInstantiate (m_apply_list.Count, ref m_apply_tran_list, re_pos);
				
				for (int i = 0; i < m_apply_list.Count; i++) {
					PlayerBrief apply_item = m_apply_list [i];
					Transform tran = m_apply_tran_list [i];
					tran.name = Util.AddParam (apply_item.m_user_id) + Util.AddParam (apply_item.m_user_name) + "alliance_apply_item";

					m_ui_container [tran] ["name_desc"].text = UiUtil.ConstrainStringSafe(apply_item.m_user_name, 10, true);
					m_ui_container [tran] ["level_desc"].text = apply_item.m_level.ToString ();
					m_ui_container [tran] ["force_desc"].text = Util.LongValueToCommaString (apply_item.m_force);

					m_ui_container [tran] ["select_status"].active = is_all_select;
					m_ui_container [tran] ["unselect_status"].active = !is_all_select;

					UiUtil.SetShadowItemDepth (m_ui_container [tran] ["item_bg"].transform, i);
				}
			} else {
				m_ui_container ["request_page"] ["request_list_panel"].active = false;
				m_ui_container ["request_page"] ["no_request_lb"].active = true;
			}
		}
	}

	/// <summary>
	/// Flips the clicked row between selected and unselected. The page-wide select indicator
	/// follows the map's is_all_select value, not a count of rows.
	/// </summary>
	void view__d__d_alliance_apply_item (Hashtable map)
	{
		Transform apply_item = (Transform)map ["trans"];

		bool is_all_select = (bool)map ["is_all_select"];
		
		m_ui_container [apply_item] ["select_status"].active = !m_ui_container [apply_item] ["select_status"].active;
		m_ui_container [apply_item] ["unselect_status"].active = !m_ui_container [apply_item] ["unselect_status"].active;


		m_ui_container ["request_page"] ["all_select_status"].active = is_all_select;
		m_ui_container ["request_page"] ["all_unselect_status"].active = !is_all_select;
		
	}

	/// <summary>
	/// Sets the page indicator and every current request row to the same selection state.
	/// </summary>
	void view_all_click_under_btn (Hashtable map)
	{
		bool is_all_select = (bool)map ["is_all_select"];
		
		m_ui_container ["request_page"] ["all_select_status"].active = is_all_select;
		m_ui_container ["request_page"] ["all_unselect_status"].active = !is_all_select;
		
		foreach (Transform tran in m_apply_tran_list) {
			m_ui_container [tran] ["select_status"].active = is_all_select;		
			m_ui_container [tran] ["unselect_status"].active = !is_all_select;
		}
		
	}

	/// <summary>
	/// Maps without need_verify leave the approval toggle unchanged.
	/// </summary>
	void view_auto_approve_btn (Hashtable map)
	{
		if (map.ContainsKey ("need_verify")) {
			bool need_verify = (bool)map ["need_verify"];
			
			UITransform auto_approve_btn = m_ui_container ["chancellor_people_in_alliance_tab"] ["auto_approve_btn"];
			auto_approve_btn["off_lb"].active = need_verify;
			auto_approve_btn["on_lb"].active = !need_verify;
		}
		
	}
	
	/// <summary>
	/// Scrolls the main page vertically so the child named item_id is in view.
	/// </summary>
	public void PreviewResearchItem (string item_id)
	{
		CameraView camera_view = m_camera_view;
		Transform research_tran = m_ui_container ["alliance_main_page"][item_id].transform;
		camera_view.LookAtVertical (research_tran);
	}

	/// <summary>
	/// Returns the language name for the id, or an empty string when the id has no language entry.
	/// </summary>
	public string GetLanguageName (int id)
	{
		string name = string.Empty;
		DocmBaseData.Lang param = new DocmBaseData.Lang();
		if (DocmData.TryLangById (id, ref param)) {
			name = param.name;
		}

		return name;
	}
}
