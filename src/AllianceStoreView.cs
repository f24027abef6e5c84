/*
 * Shows the alliance store across three pages and fills their scrolling lists. Opening calls the
 * store-page handler with the open map, which shows the loyalty total and broadcasts
 * action_basic_tab_btn. The catalog page broadcasts action_combat_tab_btn in the same way. Each
 * category handler reads a list under its own key and passes it to SetStoreList or SetCatalogList,
 * which store it and set the row count. Rows are then drawn through the three row callbacks, and
 * only the history page reads its list straight from AllianceModel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// View for the alliance store: the store page (basic items and alliance items, bought with the
/// alliance's loyalty), the catalog page (the items members star for the leaders to stock, by
/// category) and the purchase history. Rows are named "id_d_idx_d_store_item" (or catalog_item),
/// and their buttons sit four levels below the row, as AllianceStoreCtl reads both back there.
/// </summary>
public class AllianceStoreView : WindowBaseView
{
	/// <summary>
	/// May be null when the root has no UIPlayTween, so open and close check it first.
	/// </summary>
	private UIPlayTween m_play_tween;
	private TabGroup m_page_tab_group = new TabGroup();
	private InstantianObjList m_store_obj_list = new InstantianObjList();
	private InstantianObjList m_catalog_obj_list = new InstantianObjList();
	private InstantianObjList m_history_obj_list = new InstantianObjList();

	/// <summary>
	/// Each list backs one InstantianObjList: its Count sets the number of rows, and an index into
	/// it fills one row.
	/// </summary>
	private List<AllianceStoreItem> m_store_list = new List<AllianceStoreItem>();
	private List<AllianceStoreItem> m_catalog_list = new List<AllianceStoreItem>();
	private List<AllianceShopPurchaseHistory> m_history_list = new List<AllianceShopPurchaseHistory>();

	public override void view_init(Hashtable map)
	{
		base.view_init(map);
		m_play_tween = m_trans.GetComponent<UIPlayTween>();
		m_page_tab_group.AddTab(m_ui_container["store_page"].transform);
		m_page_tab_group.AddTab(m_ui_container["catalog_page"].transform);
		m_page_tab_group.AddTab(m_ui_container["history_page"].transform);

		m_store_obj_list.Init(m_ui_container["store_list_panel"].transform, m_ui_container["store_list_root"].transform,
			null, 150, 0, 1, InstantianObjList.ScrollDirection.Vertical, true);
		m_store_obj_list.SetDynamic(SetStoreItemValue);
		m_catalog_obj_list.Init(m_ui_container["catalog_list_panel"].transform, m_ui_container["catalog_list_root"].transform,
			null, 150, 0, 1, InstantianObjList.ScrollDirection.Vertical, true);
		m_catalog_obj_list.SetDynamic(SetCatalogItemValue);
		m_history_obj_list.Init(m_ui_container["history_list_panel"].transform, m_ui_container["history_list_root"].transform,
			null, 60, 0, 1, InstantianObjList.ScrollDirection.Vertical, true);
		m_history_obj_list.SetDynamic(SetHistoryItemValue);
	}

	/// <summary>
	/// Opens on the store page, whose basic tab loads its items.
	/// </summary>
	public override IEnumerator view_open(Hashtable map)
	{
		Util.SetActive(m_trans, true);
		if (m_play_tween != null)
		{
			m_play_tween.Play(true);
		}
		// Passing the open map through means it must carry re_pos as a bool, or the unboxing in
		// view_store_tab_btn throws.
		view_store_tab_btn(map);
		yield break;
	}

	public override IEnumerator view_close(Hashtable map)
	{
		if (m_play_tween != null)
		{
			m_play_tween.Play(false);
		}
		yield break;
	}

	private void view_store_tab_btn(Hashtable map)
	{
		m_page_tab_group.SetTab(m_ui_container["store_page"].transform);
		// The loyalty total is read again from the player's own alliance each time the store page
		// is chosen, so it shows the value at that moment.
		m_ui_container["store_page"]["loyalty_lb"].text = Util.LongValueToCommaString(AllianceModel.GetSelfAlliance().m_cur_loyalty);
		Hashtable param = new Hashtable();
		param.Add("re_pos", (bool)map["re_pos"]);
		MsgManager.Broadcast(MsgHelper.Action("AllianceStore", "action_basic_tab_btn"), param);
	}

	private void view_catalog_tab_btn(Hashtable map)
	{
		m_page_tab_group.SetTab(m_ui_container["catalog_page"].transform);
		Hashtable param = new Hashtable();
		param.Add("re_pos", (bool)map["re_pos"]);
		// The catalog page opens on its combat category: the broadcast names
		// action_combat_tab_btn, whose list is handed in through view_combat_tab_btn.
		MsgManager.Broadcast(MsgHelper.Action("AllianceStore", "action_combat_tab_btn"), param);
	}

	private void view_history_tab_btn(Hashtable map)
	{
		m_page_tab_group.SetTab(m_ui_container["history_page"].transform);
		// No action is broadcast here. The list comes straight from AllianceModel each time this
		// tab is chosen, and its own re_pos decides the scroll reset.
		m_history_list = AllianceModel.GetPurchaseHistoryList();
		m_ui_container["history_page"]["no_history_lb"].active = m_history_list.Count == 0;
		m_history_obj_list.SetLayerMaxIdx(m_history_list.Count, (bool)map["re_pos"], false);
	}

	private void view_basic_tab_btn(Hashtable map)
	{
		SetStoreList((List<AllianceStoreItem>)map["basic_item_list"], (bool)map["re_pos"]);
	}

	private void view_alliance_items_tab_btn(Hashtable map)
	{
		SetStoreList((List<AllianceStoreItem>)map["alliance_item_list"], (bool)map["re_pos"]);
	}

	private void SetStoreList(List<AllianceStoreItem> item_list, bool re_pos)
	{
		// The view keeps the caller's list object without copying it, so later changes to that
		// list show on the next redraw.
		m_store_list = item_list;
		m_store_obj_list.SetLayerMaxIdx(m_store_list.Count, re_pos, false);
	}

	private void view_combat_tab_btn(Hashtable map)
	{
		SetCatalogList((List<AllianceStoreItem>)map["combat_item_list"], (bool)map["re_pos"]);
	}

	private void view_speed_tab_btn(Hashtable map)
	{
		SetCatalogList((List<AllianceStoreItem>)map["speed_item_list"], (bool)map["re_pos"]);
	}

	/// <summary>
	/// The resource and the chest catalog come under the same key.
	/// </summary>
	private void view_resource_tab_btn(Hashtable map)
	{
		SetCatalogList((List<AllianceStoreItem>)map["resource_item_list"], (bool)map["re_pos"]);
	}

	private void view_chest_tab_btn(Hashtable map)
	{
		SetCatalogList((List<AllianceStoreItem>)map["resource_item_list"], (bool)map["re_pos"]);
	}

	private void view_misc_tab_btn(Hashtable map)
	{
		SetCatalogList((List<AllianceStoreItem>)map["misc_item_list"], (bool)map["re_pos"]);
	}

	private void SetCatalogList(List<AllianceStoreItem> item_list, bool re_pos)
	{
		m_catalog_list = item_list;
		m_catalog_obj_list.SetLayerMaxIdx(m_catalog_list.Count, re_pos, false);
	}

	private void SetStoreItemValue(Transform tran, int idx)
	{
		// Like the other row callbacks, an index past the end of the list leaves the row as it is.
		if (idx >= m_store_list.Count)
		{
			return;
		}
		AllianceStoreItem item = m_store_list[idx];
		tran.name = Util.AddParam(item.m_id) + Util.AddParam(idx) + "store_item";
		SetItemBase(tran, item);
		m_ui_container[tran]["price_lb"].text = Util.LongValueToCommaString(item.m_price);
		// The supply count is written for every item but shown only when m_is_limit is set.
		m_ui_container[tran]["supply_lb"].active = item.m_is_limit;
		m_ui_container[tran]["supply_lb"].text = item.m_total_supply.ToString();
	}

	private void SetCatalogItemValue(Transform tran, int idx)
	{
		if (idx >= m_catalog_list.Count)
		{
			return;
		}
		AllianceStoreItem item = m_catalog_list[idx];
		tran.name = Util.AddParam(item.m_id) + Util.AddParam(idx) + "catalog_item";
		SetItemBase(tran, item);
		m_ui_container[tran]["star_num_lb"].text = item.m_star_num.ToString();
		// A member stars an item once; the starred row offers to take the star back.
		m_ui_container[tran]["member_star_tab_btn"].active = !item.m_self_star;
		m_ui_container[tran]["member_unstar_tab_btn"].active = item.m_self_star;
	}

	private void SetItemBase(Transform tran, AllianceStoreItem item)
	{
		m_ui_container[tran]["name_lb"].text = item.m_name;
		m_ui_container[tran]["desc_lb"].text = item.m_desc;
		m_ui_container[tran]["item_icon"].icon = item.m_icon_name;
	}

	private void SetHistoryItemValue(Transform tran, int idx)
	{
		if (idx >= m_history_list.Count)
		{
			return;
		}
		AllianceShopPurchaseHistory history = m_history_list[idx];
		m_ui_container[tran]["user_name_lb"].text = history.m_user_name;
		m_ui_container[tran]["item_name_lb"].text = history.m_item_name + " x" + history.m_num;
		// The difference is cast to int before formatting: with GameTime 1000 and m_time 400,
		// TimeToFormat gets 600.
		m_ui_container[tran]["time_lb"].text = Util.TimeToFormat((int)(TimerManager.GameTime() - history.m_time));
	}
}
