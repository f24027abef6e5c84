/*
 * Shows the detail window for one alliance building on one of three pages: fortress, buff building
 * or resource building. view_refresh takes the page index and an AllianceBuildingDetail from its
 * Hashtable, selects the page tab and calls that page's setter. Each setter fills the header
 * widgets and builds a list of item template names. A DynamicScrollObjList renders those items and
 * calls back SetFortressItem, SetBuffBuildingItem or SetResourceBuildingItem for each item
 * transform. The setters and item callbacks store the countdown and count labels in fields.
 * Repeating half-second timers then redraw those labels and cancel themselves once the window root
 * is inactive or their field is null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AllianceBuildingDetailView : WindowBaseView {
	/// <summary>
	/// Fetched from the window root in view_init. view_open plays it forward, and view_close plays
	/// it backward when it is present.
	/// </summary>
	private UIPlayTween m_play_tween = null;
	/// <summary>
	/// Page index: 0 is fortress, 1 is buff building, 2 is resource building. The index is kept
	/// between refreshes when the Hashtable has no "page" key.
	/// </summary>
	private int m_building_page = 0;
	private Transform m_cur_page_trans = null;

	/// <summary>
	/// Label that UpdateDurabilityNum redraws. It is either the header "durability_lb" or a list
	/// item's "loot_desc", and its name picks the label id used.
	/// </summary>
	private Transform m_durability_trans = null;
	/// <summary>
	/// Label that UpdateMagicCrystalNum redraws, either "produce_num" or "loot_num". Its name
	/// decides whether the minimum floor is applied.
	/// </summary>
	private Transform m_magic_crystal_trans = null;
	/// <summary>
	/// Countdown label for UpdatePeaceTime. While it is null, that timer cancels itself on its next
	/// tick.
	/// </summary>
	private Transform m_peace_time_trans = null;
	/// <summary>
	/// Countdown label for UpdateExpireTime, set by SetResourceBuildingPage.
	/// </summary>
	private Transform m_expire_time_trans = null;

	/// <summary>
	/// One scroll list per page, bound to its item callback in view_init.
	/// </summary>
	private DynamicScrollObjList m_fortress_obj_list = new DynamicScrollObjList();
	private DynamicScrollObjList m_buff_building_obj_list = new DynamicScrollObjList();
	private DynamicScrollObjList m_resource_building_obj_list = new DynamicScrollObjList();

	private TabGroup m_building_tab_group = new TabGroup();
	/// <summary>
	/// Starts as an empty instance and is replaced only when a refresh carries "building_detail".
	/// The page setters read its m_tile, level and attribute fields.
	/// </summary>
	private AllianceBuildingDetail m_building_detail = new AllianceBuildingDetail();


	/// <summary>
	/// Container key of the current page. The title line in view_refresh and the relocate footer
	/// look up their widgets under it.
	/// </summary>
	private string m_cur_trans_name = string.Empty;
	/// <summary>
	/// Item name list shared by all three page setters. Each setter clears it before adding the
	/// names for the current state.
	/// </summary>
	private List<string> str_list = new List<string>();

	public AllianceBuildingDetailView() {
	}

	/// <summary>
	/// Must run before view_open or view_refresh. The tabs are added in the same order as the page
	/// indices 0, 1 and 2, and each scroll list gets its panel, its root and the callback that
	/// fills its items.
	/// </summary>
	public override void view_init(Hashtable hash_param) {
		base.view_init( hash_param );
		m_play_tween = m_trans.GetComponent<UIPlayTween>();
		m_play_tween.tweenTarget = m_trans.gameObject;
		m_building_tab_group.AddTab(m_ui_container["fortress_building_detail_page"].transform);
		m_building_tab_group.AddTab(m_ui_container["buff_building_detail_page"].transform);
		m_building_tab_group.AddTab(m_ui_container["resource_building_detail_page"].transform);

		m_fortress_obj_list.Init( m_ui_container["fortress_main_list_panel"].transform
			                      , m_ui_container["fortress_main_list_root"].transform
			                      , SetFortressItem );

		m_buff_building_obj_list.Init( m_ui_container["buff_building_main_list_panel"].transform
			                           , m_ui_container["buff_building_main_list_root"].transform
			                           , SetBuffBuildingItem );

		m_resource_building_obj_list.Init( m_ui_container["resource_building_main_list_panel"].transform
			                               , m_ui_container["resource_building_main_list_root"].transform
			                               , SetResourceBuildingItem );
	}

	public override IEnumerator view_open(Hashtable hash_param) {
		// Makes the window clickable and visible before the tween starts, so the opening animation
		// plays on an active root.
		UiUtil.SetClickable(m_trans, true);
		m_ui_container[m_trans].active = true;
		// Forward play opens the window. view_close reverses the same tween.
		m_play_tween.Play(true);
		//防止缓存时间不小心走到事件前
		MsgManager.Broadcast(MsgHelper.Action("AllianceBuildingDetail", "action_refresh"), new Hashtable());
		yield break;
	}

	/// <summary>
	/// Without a tween the root is hidden directly. The repeating timers check root.active on every
	/// tick and stop once it is false.
	/// </summary>
	public override IEnumerator view_close(Hashtable hash_param) {
		if (m_play_tween != null) {
			m_play_tween.Play(false);
		}
		else {
			m_ui_container[m_trans].active = false;
		}

		yield break;
	}

	/// <summary>
	/// Both Hashtable keys are optional. Missing keys keep the previous values, so a refresh with
	/// only "page" redraws the new page from the old detail. "page" must hold a boxed int for the
	/// cast to succeed.
	/// </summary>
	private void view_refresh(Hashtable hash_param) {
		if (hash_param.ContainsKey("page")) {
			m_building_page = (int)hash_param["page"];
		}
		if (hash_param.ContainsKey("building_detail")) {
			m_building_detail = (AllianceBuildingDetail)hash_param["building_detail"];
		}

		// Example: page 1 selects the buff tab, records "buff_building_detail_page" and calls
		// SetBuffBuildingPage. Any value other than 0, 1 or 2 selects nothing and leaves
		// m_cur_trans_name from the last refresh.
		switch (m_building_page) {
			case 0: {
				m_building_tab_group.SetTab(m_ui_container["fortress_building_detail_page"].transform);
				m_cur_page_trans = m_ui_container["fortress_building_detail_page"].transform;
				// The name is stored before the setter runs, because SetBuildingFooterButtonGroup
				// inside the setter looks up the footer under it.
				m_cur_trans_name = "fortress_building_detail_page";
				SetFortressBuildingPage();
				break;
			}
			case 1: {
				m_building_tab_group.SetTab(m_ui_container["buff_building_detail_page"].transform);
				m_cur_page_trans = m_ui_container["buff_building_detail_page"].transform;
				m_cur_trans_name = "buff_building_detail_page";
				SetBuffBuildingPage();
				break;
			}
			case 2: {
				m_building_tab_group.SetTab(m_ui_container["resource_building_detail_page"].transform);
				m_cur_page_trans = m_ui_container["resource_building_detail_page"].transform;
				m_cur_trans_name = "resource_building_detail_page";
				SetResourceBuildingPage();
				break;
			}
		}
		//标题
		m_ui_container[m_cur_trans_name]["window_top_root"]["window_title_desc"].text = m_building_detail.m_name;
	}

	/// <summary>
	/// Callback from the fortress scroll list. It dispatches on a substring of the item transform's
	/// name, and index is not used. Order matters: "fight_occupying_item" also contains
	/// "occupying_item", so its branch must come first and return. The title branch does not return
	/// and falls through the remaining checks.
	/// </summary>
	private void SetFortressItem(Transform trans, int index) {
		if (trans.name.Contains("title_item")) {
			m_ui_container[trans]["tip_desc"].text = DocmData.GetEscLabel(71146, m_building_detail.m_name);
		}
		if (trans.name.Contains("peace_time_countdown_item")) {
			// Seconds until protection ends. The value goes negative once protection is over and
			// is cast to int for SecToDHMS.
			long time_left = m_building_detail.m_tile.m_protect_end_time - TimerManager.GameTime();
			m_ui_container[trans]["countdown_desc"].text = DocmData.GetEscLabel(33249, Util.SecToDHMS((int)time_left));
			// Stored so UpdatePeaceTime keeps this countdown running.
			m_peace_time_trans = m_ui_container[trans]["countdown_desc"].transform;
			return;
		}
		if (trans.name.Contains("boost_item")) {
			// The warning label is shown when the occupying alliance differs from the alliance
			// that built the fortress.
			bool active = m_building_detail.m_tile.m_occupy_aid == m_building_detail.m_tile.m_fortress_build_aid;
			m_ui_container[trans]["invalid_desc"].active = !active;
			return;
		}
		if (trans.name.Contains("occupied_item")) {
			m_ui_container[trans]["alliance_icon"].icon = DataUtil.GetIconName(ICON_TYPE.ALLIANCE_FLAG_BIG, 0);
			// The label arguments are joined with "&". Here they are the occupying alliance's
			// nickname and its name.
			m_ui_container[trans]["name_desc"].text = DocmData.GetEscLabel(33250, m_building_detail.m_tile.m_occupy_al_nick_name + "&" + m_building_detail.m_tile.m_occupy_al_name);
      // Unlike the other occupant lines, this one passes an empty nickname and false, so the name
      // is built without the alliance nickname.
      string ownFullName = DataUtil.GetFullUserName(m_building_detail.m_tile.m_occupy_uname, m_building_detail.m_tile.m_occupy_kid, string.Empty, false);
			m_ui_container[trans]["occupant_desc"].text = DocmData.GetEscLabel(33274, ownFullName);
			Coord coord = CityModel.IdToCoord(m_building_detail.m_occupier_city_pos);
			// Formats the occupier's city as server id, x and y, after converting the city
			// position id to a Coord.
			m_ui_container[trans]["occupant_location_btn"].text = DocmData.GetEscLabel(86, m_building_detail.m_occupy_sid + "&" + coord.m_x + "&" + coord.m_y);
			long max_durability = 0;
			long durability = MapModel.GetCurDurabilityNum(m_building_detail.m_tile, out max_durability);
			// Durability is clamped to its maximum. For example, a current value of 1200 with a
			// maximum of 1000 shows "1,000".
			durability = Util.Min(durability, max_durability);
			m_ui_container[trans]["loot_desc"].text = DocmData.GetEscLabel(71048, Util.LongValueToCommaString(durability));
			// The stored label is named "loot_desc", not "durability_lb", so UpdateDurabilityNum
			// keeps using label 71048 for it.
			m_durability_trans = m_ui_container[trans]["loot_desc"].transform;
			return;
		}
		if (trans.name.Contains("fight_occupying_item")) {
			long max_durability = 0;
			long durability = MapModel.GetCurDurabilityNum(m_building_detail.m_tile, out max_durability);
			durability = Util.Min(durability, max_durability);
			m_ui_container[trans]["loot_desc"].text = DocmData.GetEscLabel(71048, Util.LongValueToCommaString(durability));
			m_durability_trans = m_ui_container[trans]["loot_desc"].transform;
			return;
		}
		if (trans.name.Contains("produce_item")) {
			// The produce item shows the raw crystal count with no minimum floor.
			// UpdateMagicCrystalNum recognises "produce_num" by name and also skips the floor.
			m_ui_container[trans]["produce_num"].text = Util.LongValueToCommaString(MapModel.GetCurMagicCrystalNum(m_building_detail.m_tile));
			m_magic_crystal_trans = m_ui_container[trans]["produce_num"].transform;

			m_ui_container[trans]["produce_rate_desc"].text = DocmData.GetEscLabel(33268, m_building_detail.m_tile.m_magic_crystal_update_rate.ToString());
			m_ui_container[trans]["diamond_icon"].icon = DataUtil.GetIconName(ICON_TYPE.ICON_MISSING, 213);
			// Chains the description, the diamond icon and the number from left to right so the
			// icon sits between them.
			UiUtil.SetWidgetLeftRight(m_ui_container[trans]["produce_desc"].transform, m_ui_container[trans]["diamond_icon"].transform, 1, true);
			UiUtil.SetWidgetLeftRight(m_ui_container[trans]["diamond_icon"].transform, m_ui_container[trans]["produce_num"].transform, 1, true);
			return;
		}
		if (trans.name.Contains("occupied_looting_item")) {
			m_ui_container[trans]["alliance_icon"].icon = DataUtil.GetIconName(ICON_TYPE.ALLIANCE_FLAG_BIG, 0);
			m_ui_container[trans]["name_desc"].text = DocmData.GetEscLabel(33250, m_building_detail.m_tile.m_occupy_al_nick_name + "&" + m_building_detail.m_tile.m_occupy_al_name);
			string occupant_full_name = DataUtil.GetFullUserName(m_building_detail.m_tile.m_occupy_uname, m_building_detail.m_tile.m_occupy_kid, m_building_detail.m_tile.m_occupy_al_nick_name, !string.IsNullOrEmpty(m_building_detail.m_tile.m_occupy_al_nick_name));
			m_ui_container[trans]["occupant_desc"].text = DocmData.GetEscLabel(33274, occupant_full_name);
			Coord coord = CityModel.IdToCoord(m_building_detail.m_occupier_city_pos);
			m_ui_container[trans]["occupant_location_btn"].text = DocmData.GetEscLabel(86, m_building_detail.m_occupy_sid + "&" + coord.m_x + "&" + coord.m_y);
			long magic_crystal_num = MapModel.GetCurMagicCrystalNum(m_building_detail.m_tile);
			long min_loot_num = FortressModel.GetFortressMagicCrystalMinNum();
			// Applies the loot floor, so the value shown is never below the minimum. For example,
			// with 30 crystals and a minimum of 50 it shows 50, and the "<=" test below then picks
			// the red style and status 33270. With 80 crystals it shows 80 in brown, and status
			// 33285 names the tile alliance's nickname.
			magic_crystal_num = Util.Max(magic_crystal_num, min_loot_num);
			m_ui_container[trans]["loot_num"].text = Util.LongValueToCommaString(magic_crystal_num);
			if (magic_crystal_num <= min_loot_num) {
				m_ui_container[trans]["loot_status_desc"].text = DocmData.GetLabel(33270);
				UiUtil.SetLabelStyle(m_ui_container[trans]["loot_num"].transform, LabelStyle.Red24N);
			}
			else {
				m_ui_container[trans]["loot_status_desc"].text = DocmData.GetEscLabel(33285, m_building_detail.m_tile.m_alliance_nick_name);
				UiUtil.SetLabelStyle(m_ui_container[trans]["loot_num"].transform, LabelStyle.Brown24N);
			}
			m_magic_crystal_trans = m_ui_container[trans]["loot_num"].transform;

			m_ui_container[trans]["diamond_icon"].icon = DataUtil.GetIconName(ICON_TYPE.ICON_MISSING, 213);
			UiUtil.SetWidgetLeftRight(m_ui_container[trans]["loot_desc"].transform, m_ui_container[trans]["diamond_icon"].transform, 1, true);
			UiUtil.SetWidgetLeftRight(m_ui_container[trans]["diamond_icon"].transform, m_ui_container[trans]["loot_num"].transform, 1, true);
			return;
		}
		// The plain occupying branch has the same floor and red/brown styling, but its
		// above-minimum status is label 33265 with no argument.
		if (trans.name.Contains("occupying_item")) {
			long magic_crystal_num = MapModel.GetCurMagicCrystalNum(m_building_detail.m_tile);
			long min_loot_num = FortressModel.GetFortressMagicCrystalMinNum();
			long loot_num = Util.Max(magic_crystal_num, min_loot_num);
			m_ui_container[trans]["loot_num"].text = Util.LongValueToCommaString(loot_num);
			if (loot_num <= min_loot_num) {
				m_ui_container[trans]["loot_status_desc"].text = DocmData.GetLabel(33270);
				UiUtil.SetLabelStyle(m_ui_container[trans]["loot_num"].transform, LabelStyle.Red24N);
			}
			else {
				m_ui_container[trans]["loot_status_desc"].text = DocmData.GetLabel(33265);
				UiUtil.SetLabelStyle(m_ui_container[trans]["loot_num"].transform, LabelStyle.Brown24N);
			}
			m_magic_crystal_trans = m_ui_container[trans]["loot_num"].transform;

			m_ui_container[trans]["diamond_icon"].icon = DataUtil.GetIconName(ICON_TYPE.ICON_MISSING, 213);
			UiUtil.SetWidgetLeftRight(m_ui_container[trans]["loot_desc"].transform, m_ui_container[trans]["diamond_icon"].transform, 1, true);
			UiUtil.SetWidgetLeftRight(m_ui_container[trans]["diamond_icon"].transform, m_ui_container[trans]["loot_num"].transform, 1, true);
			return;
		}
	}

	/// <summary>
	/// Callback from the buff scroll list. The peace countdown branch does not return, so the later
	/// checks still run for that item.
	/// </summary>
	private void SetBuffBuildingItem(Transform trans, int index) {
		if (trans.name.Contains("peace_time_countdown_item")) {
			long time_left = m_building_detail.m_tile.m_protect_end_time - TimerManager.GameTime();
			m_ui_container[trans]["countdown_desc"].text = DocmData.GetEscLabel(33249, Util.SecToDHMS((int)time_left));
			m_peace_time_trans = m_ui_container[trans]["countdown_desc"].transform;
		}
		if (trans.name.Contains("boost_item")) {
			// Activity comes from the building id here, whereas the fortress boost item compares
			// alliance ids on the tile.
			bool active = AllianceBuildingModel.AllianceBuildingIsActive(m_building_detail.m_building_id);
			m_ui_container[trans]["invalid_desc"].active = !active;
			return;
		}
		if (trans.name.Contains("title_item")) {
			m_ui_container[trans]["tip_desc"].text = DocmData.GetEscLabel(71146, m_building_detail.m_name);
		}
	}

	/// <summary>
	/// The resource list has a single handled item type: the buff reward block is filled from the
	/// detail's reward list.
	/// </summary>
	private void SetResourceBuildingItem(Transform trans, int index) {
		if (trans.name.Contains("buff_reward_item")) {
			SetBuffPopInfoRoot(trans);
		}
	}

	/// <summary>
	/// Builds one row per BuffReward under "buff_info_root", using a fresh ObjInstantian on each
	/// call. Rows are filled by index i from both lists, so the instantiated list must not be
	/// longer than buff_list.
	/// </summary>
	private void SetBuffPopInfoRoot(Transform trans) {
		List<BuffReward> buff_list = m_building_detail.m_buff_reward_list;
		//实例化buff属性信息
		ObjInstantian m_popinfo_instantian = new ObjInstantian();
		List<Transform> m_popinfo_list = new List<Transform>();
		m_popinfo_instantian.Init(m_ui_container[trans]["buff_info_root"].transform, 72f, 1f, 1);
		m_popinfo_instantian.Instantiate(buff_list.Count, ref m_popinfo_list);
		for (int i = 0; i < m_popinfo_list.Count; i++) {
			UITransform popinfo = new UITransform(m_popinfo_list[i]);
			// The value is truncated to int before GetBuffNumDesc formats it for this buff id and
			// type.
			popinfo["buff_num"].text = DocmData.GetEscLabel(18022, DataUtil.GetBuffNumDesc(buff_list[i].m_id, buff_list[i].m_type, (int)buff_list[i].m_val));
			DocmBaseData.BuffInfo buff_info = new DocmBaseData.BuffInfo();
			if (DocmData.TryBuffInfoById(buff_list[i].m_id, ref buff_info)) {
				// Release builds show only the buff name. Other builds prefix the id, for example
				// "(105)" followed by the name. An id with no BuffInfo shows just the id number.
				if (Const.IS_RELEASE)
					popinfo["buff_name"].text = buff_info.name;
				else
					popinfo["buff_name"].text = "(" + buff_list[i].m_id + ")" + buff_info.name;
			}
			else
				popinfo["buff_name"].text = buff_list[i].m_id.ToString();
			popinfo["buff_icon"].icon = DataUtil.GetIconName(ICON_TYPE.BUFF_SMALL_ICON, buff_list[i].m_id);
		}
		// Repositions the title relative to the info root after the rows exist, so the layout
		// follows the row count.
		UiUtil.SetWidgetUpDown(m_ui_container[trans]["buff_title"].transform, m_ui_container[trans]["buff_info_root"].transform, 0, true);
	}

	/// <summary>
	/// Rebuilds the fortress page. It first chooses between non-peace AvA, peace time and fight
	/// time, then by who occupies the tile. Each case fills the header, sets the durability label
	/// and hands a list of item names to the fortress scroll list. If none of the three conditions
	/// holds, no list is set.
	/// </summary>
	private void SetFortressBuildingPage() {
		// All three timers are cancelled before being restarted at the end. InvokeRepeating on a
		// name that is already scheduled adds a second schedule rather than replacing it.
		CancelInvoke("UpdatePeaceTime");
		CancelInvoke("UpdateMagicCrystalNum");
		CancelInvoke("UpdateDurabilityNum");
		str_list.Clear();
		// Cleared so that a countdown label from an earlier list is not updated when the new list
		// has no peace countdown item.
		m_peace_time_trans = null;
		bool in_peace_time = MapModel.AllianceBuildingInPeaceTime(m_building_detail.m_tile);
		bool in_fight_time = MapModel.AllianceBuildingInFightTime(m_building_detail.m_tile);
		Transform basic_info_root_trans = m_ui_container["fortress_building_detail_page"]["fortress_info_root"]["fortress_basic_info_root"].transform;
		bool is_max_level = m_building_detail.m_level == m_building_detail.m_attribute.m_max_level;
		bool active = AllianceBuildingModel.BuffAreaIsActive();

		// Level progress is filled in and then hidden, together with the upgrade block, on the
		// fortress page.
		m_ui_container[basic_info_root_trans]["building_level_progress_bar"].sliderValue = (float)m_building_detail.m_level / (float)m_building_detail.m_attribute.m_max_level;
		m_ui_container[basic_info_root_trans]["building_level_progress_bar"].text = m_building_detail.m_level + "/" + m_building_detail.m_attribute.m_max_level;
		m_ui_container[basic_info_root_trans]["building_level_progress_bar"].active = false;
		m_ui_container[basic_info_root_trans]["upgrade_root"].active = false;
		SetBuildingFooterButtonGroup();

		if (!EventModel.IsAvAPeaceTime(m_building_detail.m_tile.m_fortress_build_aid)) {
			m_ui_container[basic_info_root_trans]["fortress_icon"].icon = m_building_detail.m_icon_name;
			m_ui_container[basic_info_root_trans]["fortress_name"].text = FortressModel.GetFortressName(m_building_detail.m_tile.m_fortress_build_al_nick_name);
			Coord fortress_coord = Util.IntToCoord((int)m_building_detail.m_pos);
			m_ui_container[basic_info_root_trans]["fortress_location_btn"].text = DocmData.GetEscLabel(86, m_building_detail.m_build_sid + "&" + fortress_coord.m_x + "&" + fortress_coord.m_y);
			// Both the builder and the occupier must be the player's alliance. is_empty is true
			// whenever the occupier is not. Because in_self_alliance is tested first, the final
			// else is reached only when the occupier is the player's alliance but the builder is
			// not.
			bool in_self_alliance = AllianceModel.IsSelfAlliance(m_building_detail.m_tile.m_fortress_build_aid) && AllianceModel.IsSelfAlliance(m_building_detail.m_tile.m_occupy_aid);
			bool is_empty = !AllianceModel.IsSelfAlliance(m_building_detail.m_tile.m_occupy_aid);
			if (in_self_alliance) {
				string occupant_full_name = DataUtil.GetFullUserName(m_building_detail.m_tile.m_occupy_uname, m_building_detail.m_tile.m_occupy_kid, m_building_detail.m_tile.m_occupy_al_nick_name, !string.IsNullOrEmpty(m_building_detail.m_tile.m_occupy_al_nick_name));
				m_ui_container[basic_info_root_trans]["occupant_desc"].text = DocmData.GetEscLabel(33257, occupant_full_name);
				long max_durability = 0;
				long durability = MapModel.GetCurDurabilityNum(m_building_detail.m_tile, out max_durability);
				durability = Util.Min(durability, max_durability);
				m_ui_container[basic_info_root_trans]["durability_lb"].text = DocmData.GetEscLabel(71124, Util.LongValueToCommaString(durability));
				m_durability_trans = m_ui_container[basic_info_root_trans]["durability_lb"].transform;
				// The order of these names is the order of the items handed to the fortress list.
				str_list.Add("produce_item");
				str_list.Add("title_item");
				str_list.Add("troop_item");
				str_list.Add("boost_item");
				m_fortress_obj_list.SetItemListByMaxIdx(str_list);
			}
			else if (is_empty) {
				m_ui_container[basic_info_root_trans]["occupant_desc"].active = false;
				long max_durability = 0;
				long durability = MapModel.GetCurDurabilityNum(m_building_detail.m_tile, out max_durability);
				durability = Util.Min(durability, max_durability);
				m_ui_container[basic_info_root_trans]["durability_lb"].text = DocmData.GetEscLabel(71124, Util.LongValueToCommaString(durability));
				m_durability_trans = m_ui_container[basic_info_root_trans]["durability_lb"].transform;
				str_list.Add("occupied_looting_item");
				str_list.Add("title_item");
				str_list.Add("boost_item");
				m_fortress_obj_list.SetItemListByMaxIdx(str_list);
			}
			else {
				string occupant_full_name = DataUtil.GetFullUserName(m_building_detail.m_tile.m_occupy_uname, m_building_detail.m_tile.m_occupy_kid, m_building_detail.m_tile.m_occupy_al_nick_name, !string.IsNullOrEmpty(m_building_detail.m_tile.m_occupy_al_nick_name));
				m_ui_container[basic_info_root_trans]["occupant_desc"].text = DocmData.GetEscLabel(33257, occupant_full_name);
				long max_durability = 0;
				long durability = MapModel.GetCurDurabilityNum(m_building_detail.m_tile, out max_durability);
				durability = Util.Min(durability, max_durability);
				m_ui_container[basic_info_root_trans]["durability_lb"].text = DocmData.GetEscLabel(71124, Util.LongValueToCommaString(durability));
				m_durability_trans = m_ui_container[basic_info_root_trans]["durability_lb"].transform;
				str_list.Add("occupying_item");
				str_list.Add("title_item");
				str_list.Add("troop_item");
				str_list.Add("boost_item");
				m_fortress_obj_list.SetItemListByMaxIdx(str_list);
			}
		}
		else if (in_peace_time) {
			m_ui_container[basic_info_root_trans]["fortress_icon"].icon = m_building_detail.m_icon_name;
			m_ui_container[basic_info_root_trans]["fortress_name"].text = FortressModel.GetFortressName(m_building_detail.m_tile.m_fortress_build_al_nick_name);
			Coord fortress_coord = Util.IntToCoord((int)m_building_detail.m_pos);
			m_ui_container[basic_info_root_trans]["fortress_location_btn"].text = DocmData.GetEscLabel(86, m_building_detail.m_build_sid + "&" + fortress_coord.m_x + "&" + fortress_coord.m_y);
			string occupant_full_name = DataUtil.GetFullUserName(m_building_detail.m_tile.m_occupy_uname, m_building_detail.m_tile.m_occupy_kid, m_building_detail.m_tile.m_occupy_al_nick_name, !string.IsNullOrEmpty(m_building_detail.m_tile.m_occupy_al_nick_name));
			m_ui_container[basic_info_root_trans]["occupant_desc"].text = DocmData.GetEscLabel(33247, occupant_full_name);
			long max_durability = 0;
			long durability = MapModel.GetCurDurabilityNum(m_building_detail.m_tile, out max_durability);
			durability = Util.Min(durability, max_durability);
			m_ui_container[basic_info_root_trans]["durability_lb"].text = DocmData.GetEscLabel(71124, Util.LongValueToCommaString(durability));
			m_durability_trans = m_ui_container[basic_info_root_trans]["durability_lb"].transform;
			str_list.Add("peace_time_countdown_item");
			str_list.Add("title_item");
			str_list.Add("troop_item");
			str_list.Add("boost_item");
			m_fortress_obj_list.SetItemListByMaxIdx(str_list);
		}
		else if (in_fight_time) {
			m_ui_container[basic_info_root_trans]["fortress_icon"].icon = m_building_detail.m_icon_name;
			m_ui_container[basic_info_root_trans]["fortress_name"].text = FortressModel.GetFortressName(m_building_detail.m_tile.m_fortress_build_al_nick_name);
			Coord fortress_coord = Util.IntToCoord((int)m_building_detail.m_pos);
			m_ui_container[basic_info_root_trans]["fortress_location_btn"].text = DocmData.GetEscLabel(86, m_building_detail.m_build_sid + "&" + fortress_coord.m_x + "&" + fortress_coord.m_y);
			bool in_self_alliance = AllianceModel.IsSelfAlliance(m_building_detail.m_tile.m_fortress_build_aid) && AllianceModel.IsSelfAlliance(m_building_detail.m_tile.m_occupy_aid);
			bool is_empty = !AllianceModel.IsSelfAlliance(m_building_detail.m_tile.m_occupy_aid);
			if (in_self_alliance) {
				string occupant_full_name = DataUtil.GetFullUserName(m_building_detail.m_tile.m_occupy_uname, m_building_detail.m_tile.m_occupy_kid, m_building_detail.m_tile.m_occupy_al_nick_name, !string.IsNullOrEmpty(m_building_detail.m_tile.m_occupy_al_nick_name));
				m_ui_container[basic_info_root_trans]["occupant_desc"].text = DocmData.GetEscLabel(33247, occupant_full_name);
				long max_durability = 0;
				long durability = MapModel.GetCurDurabilityNum(m_building_detail.m_tile, out max_durability);
				durability = Util.Min(durability, max_durability);
				m_ui_container[basic_info_root_trans]["durability_lb"].text = DocmData.GetEscLabel(71124, Util.LongValueToCommaString(durability));
				m_durability_trans = m_ui_container[basic_info_root_trans]["durability_lb"].transform;
				str_list.Add("title_item");
				str_list.Add("troop_item");
				str_list.Add("boost_item");
				m_fortress_obj_list.SetItemListByMaxIdx(str_list);
			}
			else if (is_empty) {
				m_ui_container[basic_info_root_trans]["occupant_desc"].active = false;
				m_ui_container[basic_info_root_trans]["durability_lb"].active = false;
				// "occupied_item" draws occupier details and durability, and sets
				// m_durability_trans to its "loot_desc" label.
				str_list.Add("occupied_item");
				str_list.Add("title_item");
				str_list.Add("boost_item");
				m_fortress_obj_list.SetItemListByMaxIdx(str_list);
			}
			else {
				string occupant_full_name = DataUtil.GetFullUserName(m_building_detail.m_tile.m_occupy_uname, m_building_detail.m_tile.m_occupy_kid, m_building_detail.m_tile.m_occupy_al_nick_name, !string.IsNullOrEmpty(m_building_detail.m_tile.m_occupy_al_nick_name));
				m_ui_container[basic_info_root_trans]["occupant_desc"].text = DocmData.GetEscLabel(33257, occupant_full_name);
				m_ui_container[basic_info_root_trans]["durability_lb"].active = false;
				str_list.Add("fight_occupying_item");
				str_list.Add("title_item");
				str_list.Add("troop_item");
				str_list.Add("boost_item");
				m_fortress_obj_list.SetItemListByMaxIdx(str_list);
			}
		}
		// All three timers restart after the list is built. Any timer whose label field is still
		// null cancels itself on its first tick after 0.5 seconds.
		InvokeRepeating("UpdatePeaceTime", 0.5f, 0.5f);
		InvokeRepeating("UpdateDurabilityNum", 0.5f, 0.5f);
		InvokeRepeating("UpdateMagicCrystalNum", 0.5f, 0.5f);
	}

	/// <summary>
	/// Builds the buff building page. Only the durability timer is cancelled and restarted here,
	/// because the others are not used on this page.
	/// </summary>
	private void SetBuffBuildingPage() {
		CancelInvoke("UpdateDurabilityNum");
		str_list.Clear();
		bool is_max_level = m_building_detail.m_level == m_building_detail.m_attribute.m_max_level;
		bool active = AllianceBuildingModel.AllianceBuildingIsActive(m_building_detail.m_building_id);
		Transform root_trans = m_ui_container["buff_building_detail_page"]["buff_building_info_root"].transform;
		m_ui_container[root_trans]["buff_building_icon"].icon = m_building_detail.m_icon_name;
		m_ui_container[root_trans]["buff_building_desc"].text = m_building_detail.m_name;
		Coord fortress_coord = Util.IntToCoord((int)m_building_detail.m_pos);
		m_ui_container[root_trans]["fortress_location_btn"].text = DocmData.GetEscLabel(86, m_building_detail.m_build_sid + "&" + fortress_coord.m_x + "&" + fortress_coord.m_y);
		string occupant_full_name = DataUtil.GetFullUserName(m_building_detail.m_tile.m_occupy_uname, m_building_detail.m_tile.m_occupy_kid, m_building_detail.m_tile.m_occupy_al_nick_name, !string.IsNullOrEmpty(m_building_detail.m_tile.m_occupy_al_nick_name));
		m_ui_container[root_trans]["occupant_desc"].text = DocmData.GetEscLabel(33257, occupant_full_name);
		long max_durability = 0;
		long durability = MapModel.GetCurDurabilityNum(m_building_detail.m_tile, out max_durability);
		durability = Util.Min(durability, max_durability);
		m_ui_container[root_trans]["durability_lb"].text = DocmData.GetEscLabel(71124, Util.LongValueToCommaString(durability));
		m_durability_trans = m_ui_container[root_trans]["durability_lb"].transform;
		m_ui_container[root_trans]["building_level_progress_bar"].sliderValue = (float)m_building_detail.m_level / (float)m_building_detail.m_attribute.m_max_level;
		m_ui_container[root_trans]["building_level_progress_bar"].text = m_building_detail.m_level + "/" + m_building_detail.m_attribute.m_max_level;
		// At max level the max status tab is shown. Otherwise can_upgrade_btn is selected first
		// and then cant_upgrade_btn when the building is inactive, so an inactive building ends on
		// the cannot-upgrade button.
		if (is_max_level) {
			m_ui_container[root_trans]["upgrade_root"]["max_level_status"].SetTab();
		}
		else {
			m_ui_container[root_trans]["upgrade_root"]["not_max_level_status"].SetTab();
			m_ui_container[root_trans]["upgrade_root"]["not_max_level_status"]["can_upgrade_btn"].SetTab();
			if (!active) {
				m_ui_container[root_trans]["upgrade_root"]["not_max_level_status"]["cant_upgrade_btn"].SetTab();
			}
		}

		// When inactive, "unactive_item" is placed at the head of the list, before the title.
		if (!active) {
			str_list.Add("unactive_item");
		}
		str_list.Add("title_item");
		str_list.Add("troop_item");
		str_list.Add("boost_item");
		m_buff_building_obj_list.SetItemListByMaxIdx(str_list);
		SetBuildingFooterButtonGroup();
		InvokeRepeating("UpdateDurabilityNum", 0.5f, 0.5f);
	}

	/// <summary>
	/// Builds the resource building page, with an expire countdown instead of durability or crystal
	/// timers.
	/// </summary>
	private void SetResourceBuildingPage() {
		CancelInvoke("UpdateExpireTime");
		str_list.Clear();
		// Writes the title into the "buff_reward_item" template under the list root before the
		// list is built from it.
		m_ui_container["resource_building_detail_page"]["resource_building_main_list_root"]["buff_reward_item"]["buff_title"]["lb"].text = DocmData.GetEscLabel(71146, m_building_detail.m_name);
		bool is_max_level = m_building_detail.m_level == m_building_detail.m_attribute.m_max_level;
		bool active = AllianceBuildingModel.AllianceBuildingIsActive(m_building_detail.m_building_id);
		Transform root_trans = m_ui_container["resource_building_detail_page"]["resource_building_info_root"].transform;
		m_ui_container[root_trans]["resource_building_icon"].icon = m_building_detail.m_icon_name;
		m_ui_container[root_trans]["resource_building_name"].text = m_building_detail.m_name;
		Coord building_coord = Util.IntToCoord((int)m_building_detail.m_pos);
		m_ui_container[root_trans]["fortress_location_btn"].text = DocmData.GetEscLabel(86, m_building_detail.m_build_sid + "&" + building_coord.m_x + "&" + building_coord.m_y);
		m_ui_container[root_trans]["building_level_progress_bar"].active = false;
		m_ui_container[root_trans]["building_level_progress_bar"].sliderValue = (float)m_building_detail.m_level / (float)m_building_detail.m_attribute.m_max_level;
		m_ui_container[root_trans]["building_level_progress_bar"].text = m_building_detail.m_level + "/" + m_building_detail.m_attribute.m_max_level;

		// buff 剩余时间
		long time_left = m_building_detail.m_expire_time - TimerManager.GameTime();
		m_ui_container["resource_building_detail_page"]["resource_building_info_root"]["resource_building_basic_info_root"]["time_desc"].text = DocmData.GetEscLabel(71131, Util.SecToDHMS((int)time_left));
		m_expire_time_trans = m_ui_container["resource_building_detail_page"]["resource_building_info_root"]["resource_building_basic_info_root"]["time_desc"].transform;
		
		// The upgrade block is hidden on this page, and the progress bar is hidden above.
		m_ui_container[root_trans]["upgrade_root"].active = false;

		if (!active) {
			str_list.Add("unactive_item");
		}
		str_list.Add("buff_reward_item");
		m_resource_building_obj_list.SetItemListByMaxIdx(str_list);
		SetBuildingFooterButtonGroup();
		InvokeRepeating("UpdateExpireTime", 0.5f, 0.5f);
	}

	/// <summary>
	/// Ticks every half second. When protection has run out it asks for fresh building data and
	/// stops. For example, an end time of 1000 at game time 1001 gives -1, which broadcasts the
	/// refresh action once.
	/// </summary>
	private void UpdatePeaceTime() {
		if (!m_ui_container.root.active || m_peace_time_trans == null) {
			CancelInvoke("UpdatePeaceTime");
			return;
		}
		long time_left = m_building_detail.m_tile.m_protect_end_time - TimerManager.GameTime();
		m_ui_container[m_peace_time_trans].text = DocmData.GetEscLabel(33249, Util.SecToDHMS((int)time_left));
		if (time_left < 0) {
			MsgManager.Broadcast(MsgHelper.Action("AllianceBuildingDetail", "action_svr_al_building_detail_refresh_update"), new Hashtable());
			CancelInvoke("UpdatePeaceTime");
		}
	}

	/// <summary>
	/// Same countdown as UpdatePeaceTime, but for the expire label. When the time runs out it only
	/// cancels, with no broadcast.
	/// </summary>
	private void UpdateExpireTime() {
		if (!m_ui_container.root.active || m_expire_time_trans == null) {
			CancelInvoke("UpdateExpireTime");
			return;
		}
		long time_left = m_building_detail.m_expire_time - TimerManager.GameTime();
		m_ui_container[m_expire_time_trans].text = DocmData.GetEscLabel(71131, Util.SecToDHMS((int)time_left));
		if (time_left < 0) {
			CancelInvoke("UpdateExpireTime");
		}
	}

	/// <summary>
	/// Recomputes the crystal count on every tick and writes it to whichever label was stored last.
	/// </summary>
	private void UpdateMagicCrystalNum() {
		if (m_ui_container.root == null || !m_ui_container.root.active || m_magic_crystal_trans == null) {
			CancelInvoke("UpdateMagicCrystalNum");
			return;
		}
		long magic_crystal_num = MapModel.GetCurMagicCrystalNum(m_building_detail.m_tile);
		long min_loot_num = FortressModel.GetFortressMagicCrystalMinNum();
		// Uses the same minimum floor as the loot list items, so the live value and the first drawn
		// value agree. The produce item is drawn without the floor.
		if (!m_magic_crystal_trans.name.Contains("produce_num")) {
			magic_crystal_num = Util.Max(magic_crystal_num, min_loot_num);
		}
      m_ui_container[m_magic_crystal_trans].text = Util.LongValueToCommaString(magic_crystal_num);
		// The status label and style are reached through the tracked label's parent, which holds
		// "loot_status_desc" and "loot_num" as siblings.
		if (m_magic_crystal_trans.name.Contains("occupying_item")) {
			if (magic_crystal_num <= min_loot_num) {
				m_ui_container[m_magic_crystal_trans.parent]["loot_status_desc"].text = DocmData.GetLabel(33270);
				UiUtil.SetLabelStyle(m_ui_container[m_magic_crystal_trans.parent]["loot_num"].transform, LabelStyle.Red24N);
			}
			else {
				m_ui_container[m_magic_crystal_trans.parent]["loot_status_desc"].text = DocmData.GetLabel(33265);
				UiUtil.SetLabelStyle(m_ui_container[m_magic_crystal_trans.parent]["loot_num"].transform, LabelStyle.Brown24N);
			}
		}
		if (m_magic_crystal_trans.name.Contains("occupied_looting_item")) {
			if (magic_crystal_num <= min_loot_num) {
				m_ui_container[m_magic_crystal_trans.parent]["loot_status_desc"].text = DocmData.GetLabel(33270);
				UiUtil.SetLabelStyle(m_ui_container[m_magic_crystal_trans.parent]["loot_num"].transform, LabelStyle.Red24N);
			}
			else {
				m_ui_container[m_magic_crystal_trans.parent]["loot_status_desc"].text = DocmData.GetEscLabel(33285, m_building_detail.m_tile.m_alliance_nick_name);
				UiUtil.SetLabelStyle(m_ui_container[m_magic_crystal_trans.parent]["loot_num"].transform, LabelStyle.Brown24N);
			}
		}
	}

	/// <summary>
	/// Ticks every half second and redraws the stored durability label with the same clamp to the
	/// maximum that the first draw used.
	/// </summary>
	private void UpdateDurabilityNum() {
		if (m_ui_container.root == null || !m_ui_container.root.active || m_durability_trans == null) {
			CancelInvoke("UpdateDurabilityNum");
			return;
		}
		long max_durability = 0;
		long durability = MapModel.GetCurDurabilityNum(m_building_detail.m_tile, out max_durability);
		durability = Util.Min(durability, max_durability);
		// Matches the label id of the first draw. The header "durability_lb" uses 71124, and a
		// list item's "loot_desc" uses 71048.
		int durability_label = m_durability_trans.name.Contains("durability_lb") ? 71124 : 71048;
		m_ui_container[m_durability_trans].text = DocmData.GetEscLabel(durability_label, Util.LongValueToCommaString(durability));
	}

	/// <summary>
	/// Projects the crystal count as the stored amount plus elapsed seconds times rate. Elapsed
	/// time is floored at 0, so a last-update time ahead of game time adds nothing. For example,
	/// 100 left with rate 2 after 30 seconds gives 160.
	/// </summary>
	private long GetMagicCrystalNum() {
		long passTime = TimerManager.GameTime() - m_building_detail.m_tile.m_magic_crystal_last_update_time;
		passTime = passTime > 0 ? passTime : 0;
		long magic_crystal_num = m_building_detail.m_tile.m_magic_crystal_num_left + passTime * m_building_detail.m_tile.m_magic_crystal_update_rate;
		return magic_crystal_num;
	}

	/// <summary>
	/// Relocation is offered only when the tile's builder and occupier are the same alliance and it
	/// is the player's own. That case writes to the current page's footer. The no-relocate status
	/// is always written to the fortress page footer. Building id 1 outside AvA peace time is then
	/// forced back to no-relocate on that footer.
	/// </summary>
	private void SetBuildingFooterButtonGroup() {
		if (m_building_detail.m_tile.m_fortress_build_aid == m_building_detail.m_tile.m_occupy_aid && 
			 AllianceModel.IsSelfAlliance(m_building_detail.m_tile.m_fortress_build_aid)) {
			m_ui_container[m_cur_trans_name]["footer"]["relocate_btn_tab_group"]["can_relocate_status"].SetTab();
		}
		else {
			m_ui_container["fortress_building_detail_page"]["footer"]["relocate_btn_tab_group"]["no_relocate_status"].SetTab();
		}
		if (m_building_detail.m_building_id == 1 && !EventModel.IsAvAPeaceTime(m_building_detail.m_tile.m_fortress_build_aid)) {
			m_ui_container["fortress_building_detail_page"]["footer"]["relocate_btn_tab_group"]["no_relocate_status"].SetTab();
		}
	}
}
