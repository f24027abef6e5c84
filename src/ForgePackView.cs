/*
 * Drives a two-page equipment window: a scrolling grid of the player's equipment that can be
 * filtered by slot type, and a details page for one item showing its crystal slots, buff lists and
 * crystal plans. view_open broadcasts a ForgePack action for the requested page. The public view_
 * handlers take a Hashtable, copy what they need into fields and rebuild the page. The grid and
 * plan list are filled on demand through callbacks registered in view_init and read those fields,
 * while the buff list is built in one pass by stacking each new row under the previous one. Each
 * page runs a one-second repeating timer that refreshes soul-equipment countdowns; it stops when
 * its page is hidden or a countdown runs out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Window view for the forge pack. It keeps the current page's data in fields so that the list
/// callbacks and InvokeRepeating timers can read it after the handler that set it has returned.
/// </summary>
public class ForgePackView : WindowBaseView
{
	private UIPlayTween m_play_tween;
	/// <summary>
	/// Switches between the two pages, "forge_pack_page" and "forge_equip_details_page", which are
	/// added in that order in view_init.
	/// </summary>
	private TabGroup m_forge_pack_tab_group = new TabGroup();
	/// <summary>
	/// Slot-type filter buttons. LastClickObj() tells SetEquipPackList and SetEquipPackItem whether
	/// the all-equipment tab is active, so a button must be clicked before the list is rebuilt.
	/// </summary>
	private ButtonGroup m_equip_type_btn_group = new ButtonGroup();
	/// <summary>
	/// Grid of equipment cells; each visible cell is bound by SetEquipPackItem.
	/// </summary>
	private InstantianObjList m_equip_pack_list_panel_inst = new InstantianObjList();
	/// <summary>
	/// Original local position of the buff list's top-left anchor. It is saved at init so the
	/// details page can restore it after shifting the anchor down for the captured-dragon banner.
	/// </summary>
	private Vector3 m_equip_buff_list_top_left_pos;
	/// <summary>
	/// Holds two templates, the title row at index 0 and the buff row at index 1; SetEquipBuffList
	/// picks one through the third argument of GopInstantiate.
	/// </summary>
	private InstantianObjList m_equip_buff_list_panel_inst = new InstantianObjList();
	/// <summary>
	/// Not assigned anywhere in this class.
	/// </summary>
	private int m_page_status;
	/// <summary>
	/// Slot-type index in the range 0–5, as mapped by SetEquipTypeBtnGroup.
	/// </summary>
	private int m_cur_equip_pos;
	/// <summary>
	/// Number of grid cells the all tab shows as normal cells; the cell at or past this index
	/// becomes the grid-unlock cell.
	/// </summary>
	private int m_equip_gride_limit;
	/// <summary>
	/// Cell count for the filtered tabs, computed in SetEquipPackList as a minimum of 28 rounded up
	/// to a multiple of four.
	/// </summary>
	private int m_equip_empty_limit;
	private int m_equip_gride_cost;
	/// <summary>
	/// Last cell bound inside the grid limit; SetEquipPackItem places the unlock cell directly
	/// below it.
	/// </summary>
	private UnityEngine.Transform last_item_trans;
	/// <summary>
	/// True while the crystal plan drop-down is expanded; SetCrystalPlanInfo reads it to choose
	/// which state to draw.
	/// </summary>
	private bool m_plan_list_expand;
	private InstantianObjList m_crystal_plan_objlist = new InstantianObjList();
	/// <summary>
	/// Plans for the item on the details page; SetCrystalPlanItemValue indexes it by row.
	/// </summary>
	private List<CrystalPlan> m_crystal_plan_list = new List<CrystalPlan>();
	/// <summary>
	/// Equipment shown in the grid, already filtered for the current tab by whoever sends the
	/// message.
	/// </summary>
	private List<SvrEquipment> m_svr_equip_list = new List<SvrEquipment>();
	/// <summary>
	/// Maps each grid cell to the soul equipment whose countdown it shows, so UpdateForgePackPage
	/// can refresh only those cells. Every tab switch replaces it with a new dictionary before the
	/// grid is rebound.
	/// </summary>
	private Dictionary<UnityEngine.Transform, SvrEquipment> m_weared_soul_equips = new Dictionary<UnityEngine.Transform, SvrEquipment>();
	/// <summary>
	/// Server id of the highlighted grid item; -1 until a handler supplies one.
	/// </summary>
	private long m_cur_select_svr_equip_id = -1L;
	/// <summary>
	/// Item shown on the details page, set by SetForgeEquipDetailsPage and read by every details
	/// helper and by the details timer.
	/// </summary>
	private SvrEquipment m_svr_equip = default(SvrEquipment);
	/// <summary>
	/// Rows read by SetEquipBuffItem; no method of this class fills it.
	/// </summary>
	private List<EquipBuffBrief> m_svr_equip_buff_list = new List<EquipBuffBrief>();
	/// <summary>
	/// Widget names registered with the UI container in view_init before any lookup by name.
	/// </summary>
	private static string[] needAddWidgetObj = new string[]
	{
		"forge_pack_page",
		"forge_equip_details_page",
		"equip_type_tab_group",
		"no_equip_pack_list_status",
		"scroll_filter_root",
		"dragon_captured_root"
	};

	/// <summary>
	/// One-time setup: registers widgets, the page tabs, the grid and buff list containers, the six
	/// filter buttons and the plan drop-down list. Must run before any view_ handler, since they
	/// all index these objects.
	/// </summary>
	public override void view_init(Hashtable hash_param)
	{
		// Base initialisation runs first because m_ui_container and m_trans are used right after
		// it.
		base.view_init(hash_param);
		this.m_ui_container.Prepare(ForgePackView.needAddWidgetObj);
		// The window's own UIPlayTween, aimed at its root object; view_open plays it forward and
		// view_close plays it in reverse.
		this.m_play_tween = this.m_trans.GetComponent<UIPlayTween>();
		this.m_play_tween.tweenTarget = this.m_trans.gameObject;
		this.m_forge_pack_tab_group.AddTab(this.m_ui_container["forge_pack_page"].transform);
		this.m_forge_pack_tab_group.AddTab(this.m_ui_container["forge_equip_details_page"].transform);
		// The equipment grid is created with no templates and a column count of 4, which matches
		// the rounding to multiples of four in SetEquipPackList.
		this.m_equip_pack_list_panel_inst.Init(this.m_ui_container["equip_pack_list_panel"].transform, this.m_ui_container["equip_pack_list_root"].transform, null, 236f, 184f, 4, InstantianObjList.ScrollDirection.Vertical, false);
		// The grid is bound lazily: SetEquipPackItem runs for each cell index the container asks
		// for.
		this.m_equip_pack_list_panel_inst.SetDynamic(new InstantianObjList.OnInitializeItem(this.SetEquipPackItem));
		List<InstantianObjList.Item> list = new List<InstantianObjList.Item>();
		list.Add(new InstantianObjList.Item
		{
			m_name = "equip_buff_title_item",
			m_line_num = 1
		});
		list.Add(new InstantianObjList.Item
		{
			m_name = "equip_buff_list_item",
			m_line_num = 1
		});
		// Declared template order matters: index 0 (title row) and index 1 (buff row) are the
		// values SetEquipBuffList passes to GopInstantiate.
		this.m_equip_buff_list_panel_inst.Init(this.m_ui_container["equip_buff_list_panel"].transform, this.m_ui_container["equip_buff_list_root"].transform, list, InstantianObjList.ScrollDirection.Vertical, false, 1);
		this.m_equip_buff_list_top_left_pos = this.m_ui_container["equip_buff_list_panel"]["top_left"].transform.localPosition;
		// Button order here is all, head, chest, leg, weapon, widget, while SetEquipTypeBtnGroup
		// maps 4 to widget and 5 to weapon; the handlers always click a button by its transform,
		// never by position.
		this.m_equip_type_btn_group.InitGroup();
		this.m_equip_type_btn_group.AddButtonInGroup(this.m_ui_container["forge_pack_page"]["all_tab_btn"].transform);
		this.m_equip_type_btn_group.AddButtonInGroup(this.m_ui_container["forge_pack_page"]["head_tab_btn"].transform);
		this.m_equip_type_btn_group.AddButtonInGroup(this.m_ui_container["forge_pack_page"]["chest_tab_btn"].transform);
		this.m_equip_type_btn_group.AddButtonInGroup(this.m_ui_container["forge_pack_page"]["leg_tab_btn"].transform);
		this.m_equip_type_btn_group.AddButtonInGroup(this.m_ui_container["forge_pack_page"]["weapon_tab_btn"].transform);
		this.m_equip_type_btn_group.AddButtonInGroup(this.m_ui_container["forge_pack_page"]["widget_tab_btn"].transform);
		// The plan drop-down list lives deep under the details page header; its rows are bound by
		// SetCrystalPlanItemValue.
		this.m_crystal_plan_objlist.Init(this.m_ui_container["forge_equip_details_page"]["header"]["base_info_root"]["crystal_plan_root"]["plan_drop_down_list"]["list_panel"].transform, this.m_ui_container["forge_equip_details_page"]["header"]["base_info_root"]["crystal_plan_root"]["plan_drop_down_list"]["list_panel"]["list_root"].transform, null, 35f, 0f, 1, InstantianObjList.ScrollDirection.Vertical, false);
		this.m_crystal_plan_objlist.SetDynamic(new InstantianObjList.OnInitializeItem(this.SetCrystalPlanItemValue));
	}

	/// <summary>
	/// Shows the window and forwards hash_param unchanged to the page action named by
	/// "page_status". The key must hold a boxed int, or the unboxing cast throws.
	/// </summary>
	public override IEnumerator view_open(Hashtable hash_param)
	{
		UiUtil.SetClickable(this.m_trans, true);
		this.m_ui_container[this.m_trans].active = true;
		this.m_play_tween.Play(true);
		int num = (int)hash_param["page_status"];
		// 0 opens the pack grid and 1 opens the details page; any other value only shows the
		// window and broadcasts nothing.
		switch (num)
		{
		case 0:
			MsgManager.Broadcast(MsgHelper.Action("ForgePack", "action_forge_pack_page"), hash_param);
			break;
		case 1:
			MsgManager.Broadcast(MsgHelper.Action("ForgePack", "action_forge_equip_details_page"), hash_param);
			break;
		}
		yield break;
	}

	/// <summary>
	/// Makes the window unclickable and hides it. With a tween it plays the tween in reverse;
	/// without one it deactivates the root at once.
	/// </summary>
	public override IEnumerator view_close(Hashtable hash_param)
	{
		// SetClickable returns a BoxCollider, which is switched back on here when one exists.
		BoxCollider boxCollider = UiUtil.SetClickable(base.transform, false);
		if (boxCollider != null)
		{
			boxCollider.enabled = true;
		}
		if (this.m_play_tween != null)
		{
			this.m_play_tween.Play(false);
		}
		else
		{
			this.m_ui_container[this.m_trans].active = false;
		}
		yield break;
	}

	public void view_forge_pack_page(Hashtable hash_param)
	{
		this.SetForgePackPage(hash_param);
	}

	/// <summary>
	/// Rebuilds the pack grid page. Required keys: "svr_equip_list", "cur_equip_pos",
	/// "equip_gride_limit" and "equip_gride_cost". Optional keys: "cur_select_svr_equip_id",
	/// "re_pos" (default true) and "is_filter_on" (default false).
	/// </summary>
	private void SetForgePackPage(Hashtable hash_param)
	{
		// Cancels any running countdown before scheduling a new one at the end, so repeated calls
		// never leave two timers ticking.
		base.CancelInvoke("UpdateForgePackPage");
		if (hash_param.ContainsKey("cur_select_svr_equip_id"))
		{
			// The selection is kept when this key is absent, so a refresh that omits it leaves the
			// same item highlighted.
			this.m_cur_select_svr_equip_id = (long)hash_param["cur_select_svr_equip_id"];
		}
		this.m_forge_pack_tab_group.SetTab("forge_pack_page");
		this.m_svr_equip_list = (List<SvrEquipment>)hash_param["svr_equip_list"];
		this.m_cur_equip_pos = (int)hash_param["cur_equip_pos"];
		this.m_equip_gride_limit = (int)hash_param["equip_gride_limit"];
		this.m_equip_gride_cost = (int)hash_param["equip_gride_cost"];
		bool flag = true;
		if (hash_param.Contains("re_pos"))
		{
			flag = (bool)hash_param["re_pos"];
		}
		this.m_ui_container["forge_pack_page"]["window_top_root"]["title"].text = DocmData.GetLabel(49208);
		// Clicks the matching filter button and rebinds the grid. The rebinding fills
		// m_weared_soul_equips, which the timer started below reads.
		this.SetEquipTypeBtnGroup(this.m_cur_equip_pos, flag);
		bool flag2 = false;
		if (hash_param.ContainsKey("is_filter_on"))
		{
			flag2 = (bool)hash_param["is_filter_on"];
		}
		// The filter label shows one text in green when a filter is on and another text in white
		// when it is off; view_refresh_page repeats this logic.
		if (flag2)
		{
			this.m_ui_container["scroll_filter_root"]["filter_status_desc"].text = DocmData.GetLabel(49377);
			this.m_ui_container["scroll_filter_root"]["filter_status_desc"].labelStyle = LabelStyle.Green24N;
		}
		else
		{
			this.m_ui_container["scroll_filter_root"]["filter_status_desc"].text = DocmData.GetLabel(49378);
			this.m_ui_container["scroll_filter_root"]["filter_status_desc"].labelStyle = LabelStyle.White24N;
		}
		// First tick after one second, then every second, running UpdateForgePackPage.
		base.InvokeRepeating("UpdateForgePackPage", 1f, 1f);
	}

	/// <summary>
	/// Timer tick for the grid. It rewrites the countdown of each tracked soul item and asks for a
	/// full page refresh as soon as one has expired.
	/// </summary>
	private void UpdateForgePackPage()
	{
		// Stops itself once the grid page is no longer the visible tab, for example after
		// switching to the details page.
		if (!this.m_ui_container["forge_pack_page"].active)
		{
			base.CancelInvoke("UpdateForgePackPage");
			return;
		}
		foreach (UnityEngine.Transform current in this.m_weared_soul_equips.Keys)
		{
			SvrEquipment svrEquipment = this.m_weared_soul_equips[current];
			// Remaining seconds = end time minus game time; for example 1000 − 940 gives 60, which
			// SecToHMS turns into the label text.
			long num = svrEquipment.m_end_time - TimerManager.GameTime();
			if (num <= 0L)
			{
				// On expiry the timer is cancelled and the page action is re-broadcast with only
				// "cur_equip_pos". The loop then returns, so no further cells are updated from the
				// stale dictionary.
				base.CancelInvoke("UpdateForgePackPage");
				Hashtable hashtable = new Hashtable();
				hashtable.Add("cur_equip_pos", this.m_cur_equip_pos);
				MsgManager.Broadcast(MsgHelper.Action("ForgePack", "action_forge_pack_page"), hashtable);
				return;
			}
			this.m_ui_container[current]["soul_status"]["time_left_desc"].text = Util.SecToHMS((int)num);
		}
	}

	/// <summary>
	/// Maps a slot-type index to its tab: 0 all, 1 head, 2 chest, 3 leg, 4 widget, 5 weapon. Any
	/// other value does nothing, so the grid keeps its previous contents.
	/// </summary>
	private void SetEquipTypeBtnGroup(int btn_status, bool re_pos = true)
	{
		switch (btn_status)
		{
		case 0:
			this.SetAllTabBtn(re_pos);
			break;
		case 1:
			this.SetHeadTabBtn(re_pos);
			break;
		case 2:
			this.SetChestTabBtn(re_pos);
			break;
		case 3:
			this.SetLegTabBtn(re_pos);
			break;
		case 4:
			this.SetWidgetTabBtn(re_pos);
			break;
		case 5:
			this.SetWeaponTabBtn(re_pos);
			break;
		}
	}

	/// <summary>
	/// All six tab handlers behave the same: they take the slot index and the filtered list from
	/// the message and rebuild with re_pos true. The index in the message, not which handler ran,
	/// decides the tab.
	/// </summary>
	public void view_all_tab_btn(Hashtable hash_param)
	{
		this.m_cur_equip_pos = (int)hash_param["cur_equip_pos"];
		this.m_svr_equip_list = (List<SvrEquipment>)hash_param["svr_equip_list"];
		this.SetEquipTypeBtnGroup(this.m_cur_equip_pos, true);
	}

	/// <summary>
	/// Each tab setter clicks its button first, because SetEquipPackList and SetEquipPackItem check
	/// LastClickObj() to choose between the all-tab and filtered layouts.
	/// </summary>
	private void SetAllTabBtn(bool re_pos = true)
	{
		this.m_equip_type_btn_group.ClickOnObject(this.m_ui_container["forge_pack_page"]["all_tab_btn"].transform);
		// The all tab uses its own empty-state text; the other tabs share a different one.
		this.m_ui_container["content"]["equip_pack_tab_status"]["no_equip_pack_list_status"]["no_equip_desc"].text = DocmData.GetLabel(49345);
		// Tracked countdown cells are dropped because every cell is about to be rebound;
		// SetEquipPackItem registers the ones still showing soul items.
		this.m_weared_soul_equips = new Dictionary<UnityEngine.Transform, SvrEquipment>();
		this.SetEquipPackList(re_pos);
	}

	public void view_head_tab_btn(Hashtable hash_param)
	{
		this.m_cur_equip_pos = (int)hash_param["cur_equip_pos"];
		this.m_svr_equip_list = (List<SvrEquipment>)hash_param["svr_equip_list"];
		this.SetEquipTypeBtnGroup(this.m_cur_equip_pos, true);
	}

	private void SetHeadTabBtn(bool re_pos = true)
	{
		this.m_equip_type_btn_group.ClickOnObject(this.m_ui_container["forge_pack_page"]["head_tab_btn"].transform);
		this.m_ui_container["content"]["equip_pack_tab_status"]["no_equip_pack_list_status"]["no_equip_desc"].text = DocmData.GetLabel(49277);
		this.m_weared_soul_equips = new Dictionary<UnityEngine.Transform, SvrEquipment>();
		this.SetEquipPackList(re_pos);
	}

	public void view_chest_tab_btn(Hashtable hash_param)
	{
		this.m_cur_equip_pos = (int)hash_param["cur_equip_pos"];
		this.m_svr_equip_list = (List<SvrEquipment>)hash_param["svr_equip_list"];
		this.SetEquipTypeBtnGroup(this.m_cur_equip_pos, true);
	}

	private void SetChestTabBtn(bool re_pos = true)
	{
		this.m_equip_type_btn_group.ClickOnObject(this.m_ui_container["forge_pack_page"]["chest_tab_btn"].transform);
		this.m_ui_container["content"]["equip_pack_tab_status"]["no_equip_pack_list_status"]["no_equip_desc"].text = DocmData.GetLabel(49277);
		this.m_weared_soul_equips = new Dictionary<UnityEngine.Transform, SvrEquipment>();
		this.SetEquipPackList(re_pos);
	}

	/// <summary>
	/// Chooses between the empty-state panel and the grid, then sets how many cells the grid holds.
	/// </summary>
	private void SetEquipPackList(bool re_pos = true)
	{
		// When the player owns no equipment at all, the empty panel keeps the text the tab setter
		// just wrote.
		if (EquipmentModel.GetUserEquipCount() <= 0)
		{
			this.m_ui_container["equip_pack_list_panel"].active = false;
			this.m_ui_container["no_equip_pack_list_status"].active = true;
			return;
		}
		// When the player owns equipment but none matches this tab, the empty-state text is
		// replaced with a no-match message.
		if (this.m_svr_equip_list.Count == 0)
		{
			this.m_ui_container["equip_pack_list_panel"].active = false;
			this.m_ui_container["no_equip_pack_list_status"].active = true;
			this.m_ui_container["no_equip_pack_list_status"]["no_equip_desc"].text = DocmData.GetLabel(49282);
		}
		else
		{
			this.m_ui_container["equip_pack_list_panel"].active = true;
			this.m_ui_container["no_equip_pack_list_status"].active = false;
			// On the all tab the cell count comes from the server-given grid limit, and cells past
			// the owned items show as empty slots.
			if (this.m_equip_type_btn_group.LastClickObj() == this.m_ui_container["forge_pack_page"]["all_tab_btn"].transform)
			{
				this.m_equip_pack_list_panel_inst.SetLayerMaxIdx(this.m_equip_gride_limit, re_pos, false);
			}
			else
			{
				this.m_equip_empty_limit = 0;
				if (this.m_svr_equip_list.Count > 0)
				{
					// Filtered tabs always show at least 28 cells, otherwise the count rounds up
					// to a full row of four: 5 items gives 28, 30 items gives (30 + 3) / 4 * 4 =
					// 32.
					this.m_equip_empty_limit = ((this.m_svr_equip_list.Count <= 28) ? 28 : ((this.m_svr_equip_list.Count + 3) / 4 * 4));
				}
				this.m_equip_pack_list_panel_inst.SetLayerMaxIdx(this.m_equip_empty_limit, re_pos, false);
			}
		}
	}

	public void view_leg_tab_btn(Hashtable hash_param)
	{
		this.m_cur_equip_pos = (int)hash_param["cur_equip_pos"];
		this.m_svr_equip_list = (List<SvrEquipment>)hash_param["svr_equip_list"];
		this.SetEquipTypeBtnGroup(this.m_cur_equip_pos, true);
	}

	private void SetLegTabBtn(bool re_pos = true)
	{
		this.m_equip_type_btn_group.ClickOnObject(this.m_ui_container["forge_pack_page"]["leg_tab_btn"].transform);
		this.m_ui_container["content"]["equip_pack_tab_status"]["no_equip_pack_list_status"]["no_equip_desc"].text = DocmData.GetLabel(49277);
		this.m_weared_soul_equips = new Dictionary<UnityEngine.Transform, SvrEquipment>();
		this.SetEquipPackList(re_pos);
	}

	public void view_weapon_tab_btn(Hashtable hash_param)
	{
		this.m_cur_equip_pos = (int)hash_param["cur_equip_pos"];
		this.m_svr_equip_list = (List<SvrEquipment>)hash_param["svr_equip_list"];
		this.SetEquipTypeBtnGroup(this.m_cur_equip_pos, true);
	}

	public void view_refresh_page(Hashtable hash_param)
	{
		this.m_cur_equip_pos = (int)hash_param["cur_equip_pos"];
		this.m_svr_equip_list = (List<SvrEquipment>)hash_param["svr_equip_list"];
		this.SetEquipTypeBtnGroup(this.m_cur_equip_pos, true);
		bool flag = (bool)hash_param["is_filter_on"];
		if (flag)
		{
			this.m_ui_container["scroll_filter_root"]["filter_status_desc"].text = DocmData.GetLabel(49377);
			this.m_ui_container["scroll_filter_root"]["filter_status_desc"].labelStyle = LabelStyle.Green24N;
		}
		else
		{
			this.m_ui_container["scroll_filter_root"]["filter_status_desc"].text = DocmData.GetLabel(49378);
			this.m_ui_container["scroll_filter_root"]["filter_status_desc"].labelStyle = LabelStyle.White24N;
		}
	}

	private void SetWeaponTabBtn(bool re_pos = true)
	{
		this.m_equip_type_btn_group.ClickOnObject(this.m_ui_container["forge_pack_page"]["weapon_tab_btn"].transform);
		this.m_ui_container["content"]["equip_pack_tab_status"]["no_equip_pack_list_status"]["no_equip_desc"].text = DocmData.GetLabel(49277);
		this.m_weared_soul_equips = new Dictionary<UnityEngine.Transform, SvrEquipment>();
		this.SetEquipPackList(re_pos);
	}

	public void view_widget_tab_btn(Hashtable hash_param)
	{
		this.m_cur_equip_pos = (int)hash_param["cur_equip_pos"];
		this.m_svr_equip_list = (List<SvrEquipment>)hash_param["svr_equip_list"];
		this.SetEquipTypeBtnGroup(this.m_cur_equip_pos, true);
	}

	private void SetWidgetTabBtn(bool re_pos = true)
	{
		this.m_equip_type_btn_group.ClickOnObject(this.m_ui_container["forge_pack_page"]["widget_tab_btn"].transform);
		this.m_ui_container["content"]["equip_pack_tab_status"]["no_equip_pack_list_status"]["no_equip_desc"].text = DocmData.GetLabel(49277);
		this.m_weared_soul_equips = new Dictionary<UnityEngine.Transform, SvrEquipment>();
		this.SetEquipPackList(re_pos);
	}

	/// <summary>
	/// Selecting a grid item stores its id and rebinds the grid with re_pos false, whereas the tab
	/// handlers pass true.
	/// </summary>
	public void view__d_equip_pack_item(Hashtable hash_param)
	{
		this.m_cur_select_svr_equip_id = (long)hash_param["cur_select_svr_equip_id"];
		this.SetEquipPackList(false);
	}

	/// <summary>
	/// Grid cell callback. Indices below the active limit show either an owned item or an empty
	/// slot. On the all tab the index past the limit shows the grid-unlock cost, and on filtered
	/// tabs cells past the limit are hidden.
	/// </summary>
	private void SetEquipPackItem(UnityEngine.Transform trans, int index)
	{
		bool flag = true;
		if (this.m_equip_type_btn_group.LastClickObj() == this.m_ui_container["forge_pack_page"]["all_tab_btn"].transform)
		{
			if (index >= this.m_equip_gride_limit)
			{
				flag = false;
			}
		}
		else if (index >= this.m_equip_empty_limit)
		{
			flag = false;
		}
		if (flag)
		{
			// Indices at or past the list count but inside the limit are empty slots; for example,
			// on a filtered tab with 5 items, cells 5 to 27 are empty.
			if (index < this.m_svr_equip_list.Count)
			{
				SvrEquipment svrEquipment = this.m_svr_equip_list[index];
				// The cell is renamed with the item's server id as a prefix, and empty cells get
				// -1, so the name tells which item a click refers to.
				this.m_ui_container[trans].transform.name = Util.AddParam(svrEquipment.m_svr_equip_id) + "equip_pack_item";
				this.m_ui_container[trans]["no_equip_status"].active = false;
				this.m_ui_container[trans]["has_equip_status"].active = true;
				UnityEngine.Transform transform = this.m_ui_container[trans]["has_equip_status"].transform;
				this.m_ui_container[transform]["icon"].icon = svrEquipment.m_baisc.m_icon_name;
				this.m_ui_container[transform]["quality_icon"].icon = svrEquipment.m_baisc.m_quality_icon;
				this.m_ui_container[transform]["name_desc"].text = svrEquipment.m_baisc.m_name;
				// At most four crystal slots are shown. A Matter id of -1 marks an empty slot,
				// whose icon is hidden.
				for (int i = 0; i < svrEquipment.m_crystal_list.Count; i++)
				{
					if (i >= 4)
					{
						break;
					}
					Matter matter = svrEquipment.m_crystal_list[i];
					if (matter.m_id == -1)
					{
						this.m_ui_container[transform][Util.AddParam(i) + "slot_crystal_info"].active = false;
					}
					else
					{
						this.m_ui_container[transform][Util.AddParam(i) + "slot_crystal_info"].active = true;
						this.m_ui_container[transform][Util.AddParam(i) + "slot_crystal_info"]["icon"].icon = matter.m_icon_name;
					}
					// The fourth slot has a lock icon that shows while the research for this
					// position and category is below level 1. It is only updated when the item has
					// at least four crystal entries.
					if (i == 3)
					{
						if (ResearchModel.GetLevel(EquipmentModel.GetSpecialSlotResearchIdByPos(svrEquipment.m_ge.m_pos, svrEquipment.m_ge.m_category)) > 0)
						{
							this.m_ui_container[transform]["lock_icon"].active = false;
						}
						else
						{
							this.m_ui_container[transform]["lock_icon"].active = true;
						}
					}
				}
				// Status 2 means worn and category 1 means soul equipment. Soul items swap the
				// normal panel for a countdown panel.
				bool active = svrEquipment.m_status == 2;
				bool flag2 = svrEquipment.m_ge.m_category == 1;
				this.m_ui_container[transform]["normal_status"].active = !flag2;
				this.m_ui_container[transform]["soul_status"].active = flag2;
				this.m_ui_container[transform]["wear_status"].active = active;
				this.m_ui_container[transform]["unwear_status"].active = !active;
				if (flag2)
				{
					// A worn soul item, or one with an end time, counts down to m_end_time.
					// Otherwise the label shows m_up_effect_time as it is.
					long num = (active || svrEquipment.m_end_time > 0L) ? (svrEquipment.m_end_time - TimerManager.GameTime()) : svrEquipment.m_up_effect_time;
					this.m_ui_container[transform]["soul_status"]["time_left_desc"].text = Util.SecToHMS((int)num);
				}
				// Any soul item with a running countdown is registered for UpdateForgePackPage. An
				// existing entry for this recycled cell is removed first, because Dictionary.Add
				// throws on a duplicate key.
				if ((active && flag2) || (flag2 && svrEquipment.m_end_time > 0L))
				{
					if (this.m_weared_soul_equips.ContainsKey(trans))
					{
						this.m_weared_soul_equips.Remove(trans);
					}
					this.m_weared_soul_equips.Add(trans, svrEquipment);
				}
				this.m_ui_container[trans]["lock_item_bg"].active = true;
				// The highlight shows only on the cell whose server id matches the stored
				// selection.
				this.m_ui_container[trans]["select_item_bg"].active = (svrEquipment.m_svr_equip_id == this.m_cur_select_svr_equip_id);
			}
			else
			{
				this.m_ui_container[trans].transform.name = Util.AddParam(-1) + "equip_pack_item";
				this.m_ui_container[trans]["has_equip_status"].active = false;
				this.m_ui_container[trans]["no_equip_status"].active = true;
			}
			// Recorded for both filled and empty cells, so the unlock cell lands below the last
			// cell inside the grid limit.
			this.last_item_trans = trans;
		}
		else if (this.m_equip_type_btn_group.LastClickObj() == this.m_ui_container["forge_pack_page"]["all_tab_btn"].transform)
		{
			// The unlock cell shows how many of item 217 the player owns when any are held;
			// otherwise it shows the gem cost with comma separators.
			int itemOwn = ItemModel.GetItemOwn(217);
			if (itemOwn > 0)
			{
				this.m_ui_container[trans]["itme_spend_tab_root"]["itme_spend_tab"].active = false;
				this.m_ui_container[trans]["itme_spend_tab_root"]["itme_no_spend_tab"]["own_desc"].text = itemOwn.ToString();
			}
			else
			{
				int unlockGridCostGem = EquipmentModel.GetUnlockGridCostGem();
				this.m_ui_container[trans]["itme_spend_tab_root"]["itme_spend_tab"]["gem_num"].text = Util.LongValueToCommaString((long)unlockGridCostGem);
				this.m_ui_container[trans]["itme_spend_tab_root"]["itme_no_spend_tab"].active = false;
			}
			if (this.last_item_trans != null)
			{
				// Places the unlock cell directly under the last in-limit cell, with no gap.
				UiUtil.SetWidgetUpDown(this.last_item_trans, trans, 0f, true);
			}
		}
		else
		{
			// On filtered tabs any cell past m_equip_empty_limit is hidden.
			this.m_ui_container[trans].active = false;
		}
	}

	public void view_forge_equip_details_page(Hashtable hash_param)
	{
		this.SetForgeEquipDetailsPage(hash_param);
	}

	/// <summary>
	/// Rebuilds the details page for the SvrEquipment in "svr_equip". It lays out the captured
	/// banner, info and crystal areas, VIP-dependent plan controls, buff list, plan drop-down,
	/// resolve state and set label, then starts the countdown timer.
	/// </summary>
	private void SetForgeEquipDetailsPage(Hashtable hash_param)
	{
		// Cancelled first so reopening the page never leaves two timers running.
		base.CancelInvoke("UpdateForgeEquipDetailsPage");
		this.m_forge_pack_tab_group.SetTab("forge_equip_details_page");
		this.m_svr_equip = (SvrEquipment)hash_param["svr_equip"];
		this.m_ui_container["forge_equip_details_page"]["window_top_root"]["title"].text = this.m_svr_equip.m_ge.m_baisc.m_name;
		this.m_ui_container["forge_equip_details_page"]["base_info_root"]["title_info"].active = false;
		bool flag = true;
		// For a worn item, any dragon status other than 0 or 1 shows the captured banner;
		// SetCrystalInfoRoot uses the same test to disable the crystal buttons.
		if (this.m_svr_equip.m_status == 2)
		{
			int selfDragonStatus = DragonModel.GetSelfDragonStatus();
			if (selfDragonStatus != 1 && selfDragonStatus != 0)
			{
				flag = false;
			}
		}
		if (flag)
		{
			this.m_ui_container["dragon_captured_root"].active = false;
			this.m_ui_container["forge_equip_details_page"]["base_info_root"].transform.localPosition = Vector3.zero;
			// Without the banner, both the info block and the buff list anchor go back to their
			// original positions, undoing any shift from a previous item.
			this.m_ui_container["equip_buff_list_panel"]["top_left"].transform.localPosition = this.m_equip_buff_list_top_left_pos;
		}
		else
		{
			this.m_ui_container["dragon_captured_root"].active = true;
			UiUtil.SetWidgetUpDown(this.m_ui_container["dragon_captured_root"].transform, this.m_ui_container["forge_equip_details_page"]["base_info_root"].transform, 3f, true);
			float y = NGUIMath.CalculateRelativeWidgetBounds(this.m_ui_container["dragon_captured_root"].transform).size.y;
			// With the banner, the buff list anchor moves down by the banner height plus 13; for
			// example, a saved y of −200 and a height of 60 give −273.
			this.m_ui_container["equip_buff_list_panel"]["top_left"].transform.localPosition = new Vector3(this.m_equip_buff_list_top_left_pos.x, this.m_equip_buff_list_top_left_pos.y - y - 13f, 0f);
		}
		this.SetEquipInfoRoot(this.m_ui_container["forge_equip_details_page"]["equip_info_root"].transform);
		this.SetCrystalInfoRoot(this.m_ui_container["forge_equip_details_page"]["crystal_info_root"].transform);
		// Names the footer group whose resolve widgets are toggled after the branch; each branch
		// assigns it again.
		string status_group_name = "vip_level_not_meet_status";
		// The plan controls are hidden only when the player has neither the required VIP level nor
		// the preset buff. In that case the header widgets are restacked with a −35 gap, the
		// crystal block is nudged down 5, and the buff anchor is placed under the info block.
		if (!VipModel.HasReachCrystalPresetVipLevel() && !VipModel.HasCrystalPresetBuff())
		{
			this.m_ui_container["forge_equip_details_page"]["crystal_plan_root"].active = false;
			status_group_name = "vip_level_not_meet_status";
			this.m_ui_container["forge_equip_details_page"]["footer"]["vip_level_meet_status_group"]["vip_level_not_meet_status"].SetTab();
			UnityEngine.Transform transform = this.m_ui_container["forge_equip_details_page"]["header"]["crystal_info_root"].transform;
			UiUtil.SetWidgetUpDown(this.m_ui_container["forge_equip_details_page"]["header"]["equip_info_root"].transform, this.m_ui_container["forge_equip_details_page"]["header"]["crystal_info_root"].transform, -35f, true);
			transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y - 5f, transform.localPosition.z);
			UiUtil.SetWidgetUpDown(this.m_ui_container["forge_equip_details_page"]["header"]["base_info_root"].transform, this.m_ui_container["equip_buff_list_panel"]["top_left"].transform, 0f, true);
		}
		else
		{
			status_group_name = "vip_level_meet_status";
			this.m_ui_container["forge_equip_details_page"]["footer"]["vip_level_meet_status_group"]["vip_level_meet_status"].SetTab();
			this.m_ui_container["forge_equip_details_page"]["crystal_plan_root"].active = true;
			// Plans are loaded only when the item can be operated on; otherwise the preset button
			// shows its disabled state and m_crystal_plan_list keeps its previous contents.
			if (!DragonModel.EquipmentCanOperate(this.m_svr_equip.m_svr_equip_id))
			{
				this.m_ui_container["forge_equip_details_page"]["crstal_preset_btn_root"]["cant_crstal_preset_status"].SetTab();
			}
			else
			{
				this.m_crystal_plan_list = EquipmentModel.GetCrystalPlanList(this.m_svr_equip);
				this.m_ui_container["forge_equip_details_page"]["crstal_preset_btn_root"]["can_crstal_preset_status"].SetTab();
			}
		}
		// Runs before SetEquipBuffList: it sizes the crystal background and anchors the buff list
		// under it, and it shows the suit-name label whose text SetEquipBuffList fills in.
		this.CheckCrystalSuitExists();
		this.SetEquipBuffList();
		this.SetCrystalPlanInfo(hash_param);
		this.m_ui_container["forge_equip_details_page"][status_group_name]["can_resolve_status"].active = this.m_svr_equip.m_can_reslove;
		this.m_ui_container["forge_equip_details_page"][status_group_name]["cannot_resolve_status"].active = !this.m_svr_equip.m_can_reslove;
		int id = this.m_svr_equip.m_id;
		int gameEquipSuitIdByEquipId = EquipmentModel.GetGameEquipSuitIdByEquipId(id);
		// A suit id of 0 means the item belongs to no equipment set.
		if (gameEquipSuitIdByEquipId == 0)
		{
			this.m_ui_container["equip_info_root"]["equip_set_tab_group"]["no_set_status"].SetTab();
		}
		else
		{
			this.m_ui_container["equip_info_root"]["equip_set_tab_group"]["have_set_status"].SetTab();
			string equipmentSetNameById = DocmData.GetEquipmentSetNameById(gameEquipSuitIdByEquipId);
			this.m_ui_container["equip_info_root"]["equip_set_tab_group"]["have_set_status"]["set_desc"].text = DocmData.GetEscLabel(DocmData.GetLabel(49452), equipmentSetNameById);
		}
		// The details timer starts after the layout is complete; see UpdateForgeEquipDetailsPage.
		base.InvokeRepeating("UpdateForgeEquipDetailsPage", 1f, 1f);
	}

	/// <summary>
	/// Resizes the crystal area depending on whether the inlaid crystals form an unlocked suit. The
	/// suit layout is 40 units taller (270 against 230), and the four slots move down 40 to make
	/// room for the suit name. The buff list anchor is then placed under the background.
	/// </summary>
	private void CheckCrystalSuitExists()
	{
		CrystalSuit crystalSuitByCrystals = CrystalSuitModel.GetCrystalSuitByCrystals(this.m_svr_equip.m_crystal_list);
		if (crystalSuitByCrystals != null && !crystalSuitByCrystals.locked)
		{
			this.m_ui_container["forge_equip_details_page"]["crystal_info_root"]["crystal_suit_name_lb"].active = true;
			UITransform uITransform = this.m_ui_container["forge_equip_details_page"]["crystal_info_root"]["crystal_bg"];
			uITransform.widget_size = new Vector2(uITransform.widget_size.x, 270f);
			for (int i = 0; i < 4; i++)
			{
				UnityEngine.Transform transform = this.m_ui_container["forge_equip_details_page"]["header"]["base_info_root"]["crystal_info_root"][Util.AddParam(i) + "slot_crystal_info"].transform;
				transform.localPosition = new Vector2(transform.localPosition.x, -40f);
			}
			UiUtil.SetWidgetUpDown(uITransform.transform, this.m_ui_container["forge_equip_details_page"]["equip_buff_tab_status"]["equip_buff_list_panel"]["top_left"].transform, 0f, true);
		}
		else
		{
			this.m_ui_container["forge_equip_details_page"]["crystal_info_root"]["crystal_suit_name_lb"].active = false;
			UITransform uITransform2 = this.m_ui_container["forge_equip_details_page"]["crystal_info_root"]["crystal_bg"];
			uITransform2.widget_size = new Vector2(uITransform2.widget_size.x, 230f);
			for (int j = 0; j < 4; j++)
			{
				UnityEngine.Transform transform2 = this.m_ui_container["forge_equip_details_page"]["header"]["base_info_root"]["crystal_info_root"][Util.AddParam(j) + "slot_crystal_info"].transform;
				transform2.localPosition = new Vector2(transform2.localPosition.x, 0f);
			}
			UiUtil.SetWidgetUpDown(uITransform2.transform, this.m_ui_container["forge_equip_details_page"]["equip_buff_tab_status"]["equip_buff_list_panel"]["top_left"].transform, 0f, true);
		}
	}

	/// <summary>
	/// Builds the buff list in one pass. `transform` holds the last row placed, and each new title
	/// or row is stacked directly under it, so the order of the sections below is the order on
	/// screen.
	/// </summary>
	private void SetEquipBuffList()
	{
		List<UnityEngine.Transform> list = new List<UnityEngine.Transform>();
		UnityEngine.Transform transform = null;
		// Items with mystery buffs show two sections: mystery buffs under a green title, then
		// normal buffs under a black title. This layout has no crystal or suit sections.
		if (this.m_svr_equip.m_mystery_buff_list.Count > 0)
		{
			list = new List<UnityEngine.Transform>();
			// This is the only GopInstantiate call in either layout that passes true as its fourth
			// argument, and it is always the first call of the pass.
			this.m_equip_buff_list_panel_inst.GopInstantiate(1, ref list, 0, true, true, false, null);
			if (transform != null)
			{
				UiUtil.SetWidgetUpDown(transform, list[0], 0f, true);
			}
			transform = list[0];
			this.m_ui_container[list[0]]["name_desc"].text = DocmData.GetLabel(49265);
			this.m_ui_container[list[0]]["name_desc"].color = UiUtil.StaticColor.Color_GT_Green1;
			list = new List<UnityEngine.Transform>();
			this.m_equip_buff_list_panel_inst.GopInstantiate(this.m_svr_equip.m_mystery_buff_list.Count, ref list, 1, false, true, false, null);
			for (int i = 0; i < this.m_svr_equip.m_mystery_buff_list.Count; i++)
			{
				EquipBuffBrief equipBuffBrief = this.m_svr_equip.m_mystery_buff_list[i];
				this.m_ui_container[list[i]]["name_desc"].text = equipBuffBrief.m_name;
				this.m_ui_container[list[i]]["num_desc"].text = DataUtil.GetBuffNumDesc(equipBuffBrief.m_id, equipBuffBrief.m_type, equipBuffBrief.m_min_num);
				// Every second row (i = 1, 3, …) shows the striped background. The row is only
				// touched when that child exists.
				bool flag = (i + 1) % 2 == 0;
				if (this.m_ui_container[list[i]]["even_bg"].transform != null)
				{
					this.m_ui_container[list[i]]["even_bg"].active = flag;
				}
				this.m_ui_container[list[i]]["name_desc"].color = UiUtil.StaticColor.Color_GT_Green1;
				this.m_ui_container[list[i]]["num_desc"].color = UiUtil.StaticColor.Color_GT_Green1;
				if (transform != null)
				{
					UiUtil.SetWidgetUpDown(transform, list[i], 0f, true);
				}
				transform = list[i];
			}
			list = new List<UnityEngine.Transform>();
			this.m_equip_buff_list_panel_inst.GopInstantiate(1, ref list, 0, false, true, false, null);
			if (transform != null)
			{
				UiUtil.SetWidgetUpDown(transform, list[0], 0f, true);
			}
			transform = list[0];
			this.m_ui_container[list[0]]["name_desc"].text = DocmData.GetLabel(49279);
			this.m_ui_container[list[0]]["name_desc"].color = UiUtil.StaticColor.Color_GT_Black1;
			list = new List<UnityEngine.Transform>();
			this.m_equip_buff_list_panel_inst.GopInstantiate(this.m_svr_equip.m_buff_list.Count, ref list, 1, false, true, false, null);
			for (int j = 0; j < this.m_svr_equip.m_buff_list.Count; j++)
			{
				EquipBuffBrief equipBuffBrief2 = this.m_svr_equip.m_buff_list[j];
				this.m_ui_container[list[j]]["name_desc"].text = equipBuffBrief2.m_name;
				this.m_ui_container[list[j]]["num_desc"].text = DataUtil.GetBuffNumDesc(equipBuffBrief2.m_id, equipBuffBrief2.m_type, equipBuffBrief2.m_min_num);
				bool flag2 = (j + 1) % 2 == 0;
				if (this.m_ui_container[list[j]]["even_bg"].transform != null)
				{
					this.m_ui_container[list[j]]["even_bg"].active = flag2;
				}
				this.m_ui_container[list[j]]["name_desc"].color = UiUtil.StaticColor.Color_GT_Black1;
				this.m_ui_container[list[j]]["num_desc"].color = UiUtil.StaticColor.Color_GT_Black1;
				if (transform != null)
				{
					UiUtil.SetWidgetUpDown(transform, list[j], 0f, true);
				}
				transform = list[j];
			}
		}
		else
		{
			// Without mystery buffs, an unlocked crystal suit's bonuses are merged into the item's
			// buffs by id. For example, buff 7 at 10 with a suit bonus of 5 for id 7 shows 15, and
			// a suit-only id 9 at 3 is added as a new entry.
			CrystalSuit crystalSuitByCrystals = CrystalSuitModel.GetCrystalSuitByCrystals(this.m_svr_equip.m_crystal_list);
			List<EquipBuffBrief> list2 = this.m_svr_equip.m_buff_list;
			if (crystalSuitByCrystals != null && !crystalSuitByCrystals.locked)
			{
				Dictionary<int, EquipBuffBrief> dictionary = new Dictionary<int, EquipBuffBrief>();
				foreach (EquipBuffBrief current in this.m_svr_equip.m_buff_list)
				{
					// m_buff_list must hold each buff id once, since Dictionary.Add throws on a
					// repeated key.
					dictionary.Add(current.m_id, current);
				}
				foreach (BuffReward current2 in crystalSuitByCrystals.m_buff_list)
				{
					int id = current2.m_id;
					EquipBuffBrief equipBuffBrief3;
					if (dictionary.ContainsKey(id))
					{
						equipBuffBrief3 = dictionary[id];
						// EquipBuffBrief is a struct, so this adds the set bonus to a copy and the
						// item's stored values stay as they are.
						equipBuffBrief3.m_min_num += (int)current2.m_val;
						dictionary.Remove(id);
					}
					else
					{
						equipBuffBrief3 = new EquipBuffBrief();
						equipBuffBrief3.m_id = current2.m_id;
						equipBuffBrief3.m_name = current2.m_name;
						equipBuffBrief3.m_type = current2.m_type;
						equipBuffBrief3.m_min_num = (int)current2.m_val;
					}
					dictionary.Add(id, equipBuffBrief3);
				}
				list2 = new List<EquipBuffBrief>();
				foreach (KeyValuePair<int, EquipBuffBrief> current3 in dictionary)
				{
					list2.Add(current3.Value);
				}
				// The merged entries are sorted by id because the order in which a Dictionary is
				// enumerated is not guaranteed.
				list2.Sort(delegate(EquipBuffBrief x, EquipBuffBrief y)
				{
					return x.m_id.CompareTo(y.m_id);
				});
			}
			list = new List<UnityEngine.Transform>();
			this.m_equip_buff_list_panel_inst.GopInstantiate(1, ref list, 0, true, true, false, null);
			if (transform != null)
			{
				UiUtil.SetWidgetUpDown(transform, list[0], 0f, true);
			}
			transform = list[0];
			this.m_ui_container[list[0]]["quality_title_lb"].text = DocmData.GetLabel(49353);
			this.m_ui_container[list[0]]["quality_name_lb"].text = EquipmentModel.GetEquipmentQualityName(this.m_svr_equip.m_level);
			list = new List<UnityEngine.Transform>();
			// First section: the merged buffs under a quality title naming the item's level.
			this.m_equip_buff_list_panel_inst.GopInstantiate(list2.Count, ref list, 1, false, true, false, null);
			for (int k = 0; k < list2.Count; k++)
			{
				EquipBuffBrief equipBuffBrief4 = list2[k];
				this.m_ui_container[list[k]]["name_desc"].text = equipBuffBrief4.m_name;
				this.m_ui_container[list[k]]["num_desc"].text = DataUtil.GetBuffNumDesc(equipBuffBrief4.m_id, equipBuffBrief4.m_type, equipBuffBrief4.m_min_num);
				if (transform != null)
				{
					UiUtil.SetWidgetUpDown(transform, list[k], 0f, true);
				}
				transform = list[k];
			}
			list = new List<UnityEngine.Transform>();
			this.m_equip_buff_list_panel_inst.GopInstantiate(1, ref list, 0, false, true, false, null);
			if (transform != null)
			{
				UiUtil.SetWidgetUpDown(transform, list[0], 0f, true);
			}
			transform = list[0];
			this.m_ui_container[list[0]]["quality_title_lb"].text = DocmData.GetLabel(49386);
			this.m_ui_container[list[0]]["quality_name_lb"].text = EquipmentModel.GetEquipmentQualityName(this.m_svr_equip.m_level);
			list = new List<UnityEngine.Transform>();
			// Second section: the item's base buffs under another quality title.
			this.m_equip_buff_list_panel_inst.GopInstantiate(this.m_svr_equip.m_base_buff_list.Count, ref list, 1, false, true, false, null);
			for (int l = 0; l < this.m_svr_equip.m_base_buff_list.Count; l++)
			{
				EquipBuffBrief equipBuffBrief5 = this.m_svr_equip.m_base_buff_list[l];
				this.m_ui_container[list[l]]["name_desc"].text = equipBuffBrief5.m_name;
				this.m_ui_container[list[l]]["num_desc"].text = DataUtil.GetBuffNumDesc(equipBuffBrief5.m_id, equipBuffBrief5.m_type, equipBuffBrief5.m_min_num);
				if (transform != null)
				{
					UiUtil.SetWidgetUpDown(transform, list[l], 0f, true);
				}
				transform = list[l];
			}
			// Third section, only for an unlocked suit: the suit's own bonuses under a title
			// carrying its name, with the quality label left blank. The suit name is also written
			// into the crystal area label.
			if (crystalSuitByCrystals != null && !crystalSuitByCrystals.locked)
			{
				this.m_ui_container["forge_equip_details_page"]["crystal_info_root"]["crystal_suit_name_lb"].text = DocmData.GetEscLabel(49570, crystalSuitByCrystals.m_name);
				list = new List<UnityEngine.Transform>();
				this.m_equip_buff_list_panel_inst.GopInstantiate(1, ref list, 0, false, true, false, null);
				if (transform != null)
				{
					UiUtil.SetWidgetUpDown(transform, list[0], 0f, true);
				}
				transform = list[0];
				this.m_ui_container[list[0]]["quality_title_lb"].text = DocmData.GetEscLabel(49559, string.Join("&", new string[]
				{
					crystalSuitByCrystals.m_name
				}));
				this.m_ui_container[list[0]]["quality_name_lb"].text = string.Empty;
				list = new List<UnityEngine.Transform>();
				UnityEngine.Debug.LogError("[ForgePackView] suit buff count: " + crystalSuitByCrystals.m_buff_list.Count);
				this.m_equip_buff_list_panel_inst.GopInstantiate(crystalSuitByCrystals.m_buff_list.Count, ref list, 1, false, true, false, null);
				UnityEngine.Debug.LogError("[ForgePackView] suit buff generated: " + list.Count);
				for (int m = 0; m < crystalSuitByCrystals.m_buff_list.Count; m++)
				{
					BuffReward buffReward = crystalSuitByCrystals.m_buff_list[m];
					this.m_ui_container[list[m]]["name_desc"].text = buffReward.m_name;
					this.m_ui_container[list[m]]["num_desc"].text = DataUtil.GetBuffNumDesc(buffReward.m_id, buffReward.m_type, (int)buffReward.m_val);
					if (transform != null)
					{
						UiUtil.SetWidgetUpDown(transform, list[m], 0f, true);
					}
					transform = list[m];
				}
			}
			// m_level is used as a 1-based index into m_ge.m_buff_list, so it must be at least 1.
			// The crystal sections below index m_crystal_list[0] to [3], so this layout needs at
			// least four crystal entries.
			List<EquipBuffBrief> list3 = this.m_svr_equip.m_ge.m_buff_list[this.m_svr_equip.m_level - 1];
			// One section for each occupied crystal slot, in slot order. Slots 0 to 2 get a
			// numbered title ("1" to "3") plus the crystal's quality, and slot 3 uses its own
			// title text.
			if (this.m_svr_equip.m_crystal_list[0].m_id != -1)
			{
				list = new List<UnityEngine.Transform>();
				this.m_equip_buff_list_panel_inst.GopInstantiate(1, ref list, 0, false, true, false, null);
				if (transform != null)
				{
					UiUtil.SetWidgetUpDown(transform, list[0], 0f, true);
				}
				transform = list[0];
				this.m_ui_container[list[0]]["quality_title_lb"].text = DocmData.GetEscLabel(49387, string.Join("&", new string[]
				{
					"1"
				}));
				this.m_ui_container[list[0]]["quality_name_lb"].text = EquipmentModel.GetEquipmentQualityName(this.m_svr_equip.m_crystal_list[0].m_level);
				list = new List<UnityEngine.Transform>();
				list3 = this.m_svr_equip.m_crystal_list[0].m_ebb_list;
				this.m_equip_buff_list_panel_inst.GopInstantiate(list3.Count, ref list, 1, false, true, false, null);
				for (int n = 0; n < list3.Count; n++)
				{
					EquipBuffBrief equipBuffBrief6 = list3[n];
					this.m_ui_container[list[n]]["name_desc"].text = equipBuffBrief6.m_name;
					this.m_ui_container[list[n]]["num_desc"].text = DataUtil.GetBuffNumDesc(equipBuffBrief6.m_id, equipBuffBrief6.m_type, equipBuffBrief6.m_min_num);
					if (transform != null)
					{
						UiUtil.SetWidgetUpDown(transform, list[n], 0f, true);
					}
					transform = list[n];
				}
			}
			if (this.m_svr_equip.m_crystal_list[1].m_id != -1)
			{
				list = new List<UnityEngine.Transform>();
				this.m_equip_buff_list_panel_inst.GopInstantiate(1, ref list, 0, false, true, false, null);
				if (transform != null)
				{
					UiUtil.SetWidgetUpDown(transform, list[0], 0f, true);
				}
				transform = list[0];
				this.m_ui_container[list[0]]["quality_title_lb"].text = DocmData.GetEscLabel(49387, string.Join("&", new string[]
				{
					"2"
				}));
				this.m_ui_container[list[0]]["quality_name_lb"].text = EquipmentModel.GetEquipmentQualityName(this.m_svr_equip.m_crystal_list[1].m_level);
				list = new List<UnityEngine.Transform>();
				list3 = this.m_svr_equip.m_crystal_list[1].m_ebb_list;
				this.m_equip_buff_list_panel_inst.GopInstantiate(list3.Count, ref list, 1, false, true, false, null);
				for (int num = 0; num < list3.Count; num++)
				{
					EquipBuffBrief equipBuffBrief7 = list3[num];
					this.m_ui_container[list[num]]["name_desc"].text = equipBuffBrief7.m_name;
					this.m_ui_container[list[num]]["num_desc"].text = DataUtil.GetBuffNumDesc(equipBuffBrief7.m_id, equipBuffBrief7.m_type, equipBuffBrief7.m_min_num);
					if (transform != null)
					{
						UiUtil.SetWidgetUpDown(transform, list[num], 0f, true);
					}
					transform = list[num];
				}
			}
			if (this.m_svr_equip.m_crystal_list[2].m_id != -1)
			{
				list = new List<UnityEngine.Transform>();
				this.m_equip_buff_list_panel_inst.GopInstantiate(1, ref list, 0, false, true, false, null);
				if (transform != null)
				{
					UiUtil.SetWidgetUpDown(transform, list[0], 0f, true);
				}
				transform = list[0];
				this.m_ui_container[list[0]]["quality_title_lb"].text = DocmData.GetEscLabel(49387, string.Join("&", new string[]
				{
					"3"
				}));
				this.m_ui_container[list[0]]["quality_name_lb"].text = EquipmentModel.GetEquipmentQualityName(this.m_svr_equip.m_crystal_list[2].m_level);
				list = new List<UnityEngine.Transform>();
				list3 = this.m_svr_equip.m_crystal_list[2].m_ebb_list;
				this.m_equip_buff_list_panel_inst.GopInstantiate(list3.Count, ref list, 1, false, true, false, null);
				for (int num2 = 0; num2 < list3.Count; num2++)
				{
					EquipBuffBrief equipBuffBrief8 = list3[num2];
					this.m_ui_container[list[num2]]["name_desc"].text = equipBuffBrief8.m_name;
					this.m_ui_container[list[num2]]["num_desc"].text = DataUtil.GetBuffNumDesc(equipBuffBrief8.m_id, equipBuffBrief8.m_type, equipBuffBrief8.m_min_num);
					if (transform != null)
					{
						UiUtil.SetWidgetUpDown(transform, list[num2], 0f, true);
					}
					transform = list[num2];
				}
			}
			if (this.m_svr_equip.m_crystal_list[3].m_id != -1)
			{
				list = new List<UnityEngine.Transform>();
				this.m_equip_buff_list_panel_inst.GopInstantiate(1, ref list, 0, false, true, false, null);
				if (transform != null)
				{
					UiUtil.SetWidgetUpDown(transform, list[0], 0f, true);
				}
				transform = list[0];
				this.m_ui_container[list[0]]["quality_title_lb"].text = DocmData.GetLabel(49433);
				this.m_ui_container[list[0]]["quality_name_lb"].text = EquipmentModel.GetEquipmentQualityName(this.m_svr_equip.m_crystal_list[3].m_level);
				list = new List<UnityEngine.Transform>();
				list3 = this.m_svr_equip.m_crystal_list[3].m_ebb_list;
				this.m_equip_buff_list_panel_inst.GopInstantiate(list3.Count, ref list, 1, false, true, false, null);
				for (int num3 = 0; num3 < list3.Count; num3++)
				{
					EquipBuffBrief equipBuffBrief9 = list3[num3];
					this.m_ui_container[list[num3]]["name_desc"].text = equipBuffBrief9.m_name;
					this.m_ui_container[list[num3]]["num_desc"].text = DataUtil.GetBuffNumDesc(equipBuffBrief9.m_id, equipBuffBrief9.m_type, equipBuffBrief9.m_min_num);
					if (transform != null)
					{
						UiUtil.SetWidgetUpDown(transform, list[num3], 0f, true);
					}
					transform = list[num3];
				}
			}
		}
	}

	/// <summary>
	/// Details timer tick. For a soul item that is worn or has an end time it updates the
	/// countdown, and on expiry it stops and broadcasts the details back action with an empty
	/// table. For any other item it stops on the first tick.
	/// </summary>
	private void UpdateForgeEquipDetailsPage()
	{
		// Stops once the details page is no longer the visible tab.
		if (!this.m_ui_container["forge_equip_details_page"].active)
		{
			base.CancelInvoke("UpdateForgeEquipDetailsPage");
			return;
		}
		bool active = this.m_svr_equip.m_status == 2;
		bool flag = this.m_svr_equip.m_ge.m_category == 1;
		if ((flag && active) || (flag && this.m_svr_equip.m_end_time > 0L))
		{
			long num = this.m_svr_equip.m_end_time - TimerManager.GameTime();
			if (num <= 0L)
			{
				base.CancelInvoke("UpdateForgeEquipDetailsPage");
				MsgManager.Broadcast(MsgHelper.Action("ForgePack", "action_forge_equip_details_back_btn"), new Hashtable());
				return;
			}
			this.m_ui_container["forge_equip_details_page"]["equip_info_root"]["soul_status"]["time_left_desc"].text = Util.SecToHMS((int)num);
			return;
		}
		else
		{
			base.CancelInvoke("UpdateForgeEquipDetailsPage");
		}
	}

	public void view_forge_equip_details_back_btn(Hashtable hash_param)
	{
	}

	/// <summary>
	/// Fills the icon, quality, required level, description and, for soul items, the time label.
	/// The required-level text turns red when the player's dragon level is below it.
	/// </summary>
	private void SetEquipInfoRoot(UnityEngine.Transform equip_info_root)
	{
		this.m_ui_container[equip_info_root]["equip_icon"].icon = this.m_svr_equip.m_baisc.m_icon_name;
		this.m_ui_container[equip_info_root]["quality_icon"].icon = this.m_svr_equip.m_baisc.m_quality_icon;
		this.m_ui_container[equip_info_root]["wear_level_desc"].text = DocmData.GetEscLabel(49229, string.Join("&", new string[]
		{
			this.m_svr_equip.m_ge.m_require_level.ToString()
		}));
		this.m_ui_container[equip_info_root]["info_desc"].text = this.m_svr_equip.m_baisc.m_desc;
		bool active = this.m_svr_equip.m_status == 2;
		bool flag = this.m_svr_equip.m_ge.m_category == 1;
		this.m_ui_container[equip_info_root]["normal_status"].active = !flag;
		this.m_ui_container[equip_info_root]["soul_status"].active = flag;
		if (flag)
		{
			// Same time rule as the grid cells: a countdown to m_end_time for a worn item or one
			// with an end time, otherwise m_up_effect_time.
			long num = (active || this.m_svr_equip.m_end_time > 0L) ? (this.m_svr_equip.m_end_time - TimerManager.GameTime()) : this.m_svr_equip.m_up_effect_time;
			this.m_ui_container[equip_info_root]["soul_status"]["time_left_desc"].text = Util.SecToHMS((int)num);
		}
		int selfDragonLevel = DragonModel.GetSelfDragonLevel();
		if (selfDragonLevel >= this.m_svr_equip.m_ge.m_require_level)
		{
			this.m_ui_container[equip_info_root]["wear_level_desc"].labelStyle = LabelStyle.Brown24B;
		}
		else
		{
			this.m_ui_container[equip_info_root]["wear_level_desc"].labelStyle = LabelStyle.Red24B;
		}
	}

	/// <summary>
	/// Sets each crystal slot to one of three tabs: lock (special slot not researched), inlay
	/// (empty) or move (filled). The captured-dragon test decides whether their buttons are shown
	/// or replaced by the cant_remove_btn widget.
	/// </summary>
	private void SetCrystalInfoRoot(UnityEngine.Transform crystal_info_root)
	{
		bool flag = true;
		if (this.m_svr_equip.m_status == 2)
		{
			int selfDragonStatus = DragonModel.GetSelfDragonStatus();
			if (selfDragonStatus != 1 && selfDragonStatus != 0)
			{
				flag = false;
			}
		}
		// At most four slots are drawn, and fewer when the item has fewer crystal entries.
		int num2 = (this.m_svr_equip.m_crystal_list.Count >= 4) ? 4 : this.m_svr_equip.m_crystal_list.Count;
		for (int num = 0; num < num2; num++)
		{
			UnityEngine.Transform transform = this.m_ui_container[crystal_info_root][Util.AddParam(num) + "slot_crystal_info"].transform;
			Matter matter = this.m_svr_equip.m_crystal_list[num];
			if (matter.m_id == -1)
			{
				// Only the last drawn slot can be locked, and only while the special-slot research
				// for this position and category is below level 1. Otherwise an empty slot falls
				// through to the inlay state.
				if (num == num2 - 1)
				{
					int level = ResearchModel.GetLevel(EquipmentModel.GetSpecialSlotResearchIdByPos(this.m_svr_equip.m_ge.m_pos, this.m_svr_equip.m_ge.m_category));
					if (level <= 0)
					{
						this.m_ui_container[transform]["lock_status"].SetTab();
						this.m_ui_container[transform]["lock_status"]["unlock_slot_btn"].active = flag;
						this.m_ui_container[transform]["lock_status"]["cant_remove_btn"].active = !flag;
						continue;
					}
				}
				this.m_ui_container[transform]["inlay_status"].SetTab();
				this.m_ui_container[transform]["inlay_status"]["inlay_crystal_btn"].active = flag;
				this.m_ui_container[transform]["inlay_status"]["cant_remove_btn"].active = !flag;
				// Empty slots show the level-1 quality frame; filled slots use the crystal's own
				// level.
				this.m_ui_container[transform]["inlay_status"]["quality_icon"].icon = DataUtil.GetIconName(75, 1);
			}
			else
			{
				this.m_ui_container[transform]["move_status"].SetTab();
				this.m_ui_container[transform]["move_status"]["icon"].clickable = flag;
				this.m_ui_container[transform]["move_status"]["move_crystal_btn"].active = flag;
				this.m_ui_container[transform]["move_status"]["cant_remove_btn"].active = !flag;
				this.m_ui_container[transform]["move_status"]["icon"].icon = matter.m_icon_name;
				this.m_ui_container[transform]["move_status"]["quality_icon"].icon = DataUtil.GetIconName(75, matter.m_level);
			}
		}
	}

	public void view_inlay_crystal_btn(Hashtable hash_param)
	{
	}

	public void view_move_crystal_btn(Hashtable hash_param)
	{
	}

	/// <summary>
	/// Binds one buff row from m_svr_equip_buff_list at the given index, striping every second row
	/// the same way as SetEquipBuffList.
	/// </summary>
	private void SetEquipBuffItem(UnityEngine.Transform trans, int index)
	{
		EquipBuffBrief equipBuffBrief = this.m_svr_equip_buff_list[index];
		this.m_ui_container[trans]["name_desc"].text = equipBuffBrief.m_name;
		this.m_ui_container[trans]["num_desc"].text = DataUtil.GetBuffNumDesc(equipBuffBrief.m_id, equipBuffBrief.m_type, equipBuffBrief.m_min_num);
		bool flag = (index + 1) % 2 == 0;
		if (this.m_ui_container[trans]["even_bg"].transform != null)
		{
			this.m_ui_container[trans]["even_bg"].active = flag;
		}
	}

	public void view_get_crystal_btn(Hashtable hash_param)
	{
	}

	public void view_resolve_equip_btn(Hashtable hash_param)
	{
	}

	/// <summary>
	/// Draws the plan drop-down in the state recorded in m_plan_list_expand.
	/// </summary>
	private void SetCrystalPlanInfo(Hashtable hash_param)
	{
		if (this.m_plan_list_expand)
		{
			this.SetCrystalPlanExpandInfo(hash_param);
		}
		else
		{
			this.SetCrystalPlanCollapseInfo();
		}
	}

	/// <summary>
	/// Opens the plan list. Here "re_pos" defaults to false, unlike the pack page where it defaults
	/// to true.
	/// </summary>
	private void SetCrystalPlanExpandInfo(Hashtable hash_param)
	{
		bool flag = false;
		if (hash_param.ContainsKey("re_pos"))
		{
			flag = (bool)hash_param["re_pos"];
		}
		UnityEngine.Transform transform = this.m_ui_container["forge_equip_details_page"]["crystal_plan_root"]["plan_drop_down_list"]["expand_status"].transform;
		this.m_ui_container[transform].SetTab();
		int totalBuff = BuffModel.GetTotalBuff(336, true);
		this.m_crystal_plan_list = EquipmentModel.GetCrystalPlanList(this.m_svr_equip);
		// The row count comes from the total of buff 336, not from the plan list, so each row
		// index passed to SetCrystalPlanItemValue must exist in m_crystal_plan_list.
		this.m_crystal_plan_objlist.SetLayerMaxIdx(totalBuff, flag, false);
	}

	private void SetCrystalPlanCollapseInfo()
	{
		UnityEngine.Transform transform = this.m_ui_container["forge_equip_details_page"]["crystal_plan_root"]["plan_drop_down_list"]["collapse_status"].transform;
		this.m_ui_container[transform].SetTab();
	}

	private void SetCrystalPlanItemValue(UnityEngine.Transform trans, int idx)
	{
		// Prefixes the plan id to the row's current name, so the name identifies the plan, and
		// resets the row to its unselected look showing the plan name.
		trans.name = Util.AddParam(this.m_crystal_plan_list[idx].m_id) + trans.name;
		this.m_ui_container[trans]["unselected_status"].SetTab();
		this.m_ui_container[trans]["unselected_status"]["item_desc"].text = this.m_crystal_plan_list[idx].m_plan_name;
	}

	/// <summary>
	/// The bottom button of the expanded list collapses it: the flag is cleared, the visible state
	/// is swapped and the drop-down is redrawn.
	/// </summary>
	private void view_list_expand_bottom_btn(Hashtable hash_param)
	{
		this.m_plan_list_expand = false;
		this.m_ui_container["forge_equip_details_page"]["crystal_plan_root"]["plan_drop_down_list"]["expand_status"].active = false;
		this.m_ui_container["forge_equip_details_page"]["crystal_plan_root"]["plan_drop_down_list"]["collapse_status"].active = true;
		this.SetCrystalPlanInfo(hash_param);
	}

	/// <summary>
	/// The bottom button of the collapsed list expands it and redraws the drop-down, which reloads
	/// the plan list.
	/// </summary>
	private void view_list_collapse_bottom_btn(Hashtable hash_param)
	{
		this.m_plan_list_expand = true;
		this.m_ui_container["forge_equip_details_page"]["crystal_plan_root"]["plan_drop_down_list"]["expand_status"].active = true;
		this.m_ui_container["forge_equip_details_page"]["crystal_plan_root"]["plan_drop_down_list"]["collapse_status"].active = false;
		this.SetCrystalPlanInfo(hash_param);
	}
}
