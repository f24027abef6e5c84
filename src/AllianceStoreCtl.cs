/*
 * Runs the alliance store window as a set of message-driven coroutines, each invoked by a
 * broadcast action name. Tab handlers record the selected shop or catalog tab in fields, fetch the
 * matching list from AllianceModel, rebuild the render parameters and call RenderView. Buy buttons
 * find a row by parsing a button ancestor's name and index into whichever list the last tab
 * loaded, so a tab handler must run before its rows' buttons are used. Mark, unmark and clear
 * requests go to the server, and the refresh handlers then re-run the current tab with re_pos
 * false so the list keeps its position.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AllianceStoreCtl : WindowBaseCtl
{
	// 商店标签类型
	const int SHOP_TYPE_BASIC = 2;			// 基本道具
	const int SHOP_TYPE_PRODUCTS = 4;		// 联盟物品

	// 商品分类类型
	const int CATALOG_MISC = 0;			// 综合
	const int CATALOG_SPEEDUP = 1;			// 加速
	const int CATALOG_COMBAT = 2;			// 战斗
	const int CATALOG_RESOURCE = 3;		// 资源
	const int CATALOG_CHEST = 4;			// 限时宝箱

	/// <summary>
	/// Holds the button type for the selected catalog tab; it is passed to async mark requests, and
	/// action_refresh_window skips refreshing when it casts to 0.
	/// </summary>
	BUTTON_TYPE m_cur_btn_type;//当前按钮类型

	/// <summary>
	/// Decides whether action_refresh_store_window re-runs the basic tab (SHOP_TYPE_BASIC) or the
	/// alliance items tab (any other value).
	/// </summary>
	int m_selected_shop_type = SHOP_TYPE_BASIC;         // 当前选中的商妇下面按钮的类型
	/// <summary>
	/// Decides which catalog tab handler action_refresh_window re-runs after a purchase or mark
	/// change.
	/// </summary>
	int m_selected_catalog_type = CATALOG_COMBAT;   	// 当前选中的商品列表按钮的类型
	#region band member变量

	/// <summary>
	/// Rows of the current catalog tab; action_chancellor_buy_btn and action_clear_btn index into
	/// it.
	/// </summary>
	List<AllianceStoreItem> m_alliance_store_list = new List<AllianceStoreItem>();		// 联盟商店里的道具
	/// <summary>
	/// Rows of the current basic or alliance items tab; action_loyalty_buy_btn indexes into it.
	/// </summary>
	List<AllianceStoreItem> m_item_list = new List<AllianceStoreItem>();				// 所有基本道具／联盟物品
	#endregion
	// 关闭窗口时广播的消息
	string m_close_callback = string.Empty;


	#region 继承自WindowManager
	/// <summary>
	/// 初始化窗口
	/// </summary>
	/// <returns></returns>
	private IEnumerator action_init(Hashtable hash_param)
	{
		// 执行初始化
		yield return StartCoroutine(base.action_init(hash_param));

		// Each listener maps a key with the async-request prefix to the same store action, so
		// replies to asynchronous requests come back into action_refresh_window and
		// action_reset_btn.
		MsgManager.AddListener(Const.ASY_REQ_PREFIX + MsgHelper.Action("AllianceStore", "action_refresh_window"), MsgHelper.Action("AllianceStore", "action_refresh_window"), false);
		MsgManager.AddListener(Const.ASY_REQ_PREFIX + MsgHelper.Action("AllianceStore", "action_reset_btn"), MsgHelper.Action("AllianceStore", "action_reset_btn"), false);
	}
	/// <summary>
	/// 打开窗口
	/// </summary>
	/// <returns></returns>
	public override IEnumerator action_open(Hashtable map)
	{
		yield return StartCoroutine(base.action_open(map));
		// Reset first so a callback from an earlier open is not broadcast when this one closes
		// without one.
		m_close_callback = string.Empty;
		if(map.ContainsKey ("close_callback"))
		{
			m_close_callback = (string)map["close_callback"];
		}
		// Every open starts on the basic shop tab and the combat catalog with no button type,
		// whatever was selected last time.
		m_selected_shop_type = SHOP_TYPE_BASIC;
		m_selected_catalog_type = CATALOG_COMBAT;
		m_cur_btn_type = BUTTON_TYPE.NONE;

		// Opening drops the parameters of an earlier render after close_callback is read, then asks
		// for the list to be re-positioned.
		ClearParam(map);
		AddParam(map,"re_pos",true);

		RenderView(map);
	}

	public override IEnumerator action_close(Hashtable map)
	{
		// 关闭时广播回调消息
		if(!string.IsNullOrEmpty(m_close_callback))
		{
			// The callback is broadcast with an empty table before the view renders its closed
			// state.
			MsgManager.Broadcast(m_close_callback,new Hashtable());
		}

		RenderView(map);
		yield break;
	}

	/// <summary> 关闭 </summary>
	IEnumerator action_alliance_store_back_btn(Hashtable map)
	{
		MsgManager.Broadcast(MsgHelper.Action("AllianceStore", "action_close"), map);
		yield break;
	}

	/// <summary>
	/// 商城按钮
	/// </summary>
	/// <param name="map"></param>
	/// <returns></returns>
	IEnumerator action_store_tab_btn(Hashtable map) {
		
		// Only selects the basic shop tab; unlike action_basic_tab_btn it loads no item list.
		m_selected_shop_type = SHOP_TYPE_BASIC;
		m_cur_btn_type = BUTTON_TYPE.NONE;
		
		ClearParam(map);
		AddParam(map,"re_pos",true);
		RenderView (map);
		
		yield break;
	}
	/// <summary>
	/// 点击分类按钮
	/// </summary>
	/// <param name="map"></param>
	/// <returns></returns>
	IEnumerator action_catalog_tab_btn(Hashtable map)
	{
		// Selects the combat catalog and its button type but loads no rows; the list comes from a
		// later call such as action_combat_tab_btn.
		m_selected_catalog_type = CATALOG_COMBAT;
		set_curr_btn_type();
		ClearParam(map);
		AddParam(map,"re_pos",true);
		
		RenderView(map);
		
		yield break;
	}
	/// <summary>
	/// 点击历史按钮
	/// </summary>
	/// <param name="map"></param>
	/// <returns></returns>
	IEnumerator action_history_tab_btn(Hashtable map)
	{
		m_cur_btn_type = BUTTON_TYPE.NONE;
		ClearParam(map);
		AddParam(map,"re_pos",true);
		RenderView(map);
		yield break;
	}

	/// <summary>
	/// 设置当前按钮类型
	/// </summary>
	void set_curr_btn_type()
	{
		// Maps each catalog constant to its button type. CATALOG_CHEST has no case, so picking the
		// chest tab leaves the previous button type in place.
		switch(m_selected_catalog_type)
		{
		case CATALOG_MISC:
			m_cur_btn_type = BUTTON_TYPE.ALLIANCE_STORE_MISC;
			break;
		case CATALOG_SPEEDUP:
			m_cur_btn_type = BUTTON_TYPE.ALLIANCE_STORE_SPEEDUP;
			break;
		case CATALOG_COMBAT:
			m_cur_btn_type = BUTTON_TYPE.ALLIANCE_STORE_COMBAT;
			break;
		case CATALOG_RESOURCE:
			m_cur_btn_type = BUTTON_TYPE.ALLIANCE_STORE_RESOURCE;
			break;
		}
	}

	/// <summary>
	/// 点击基本按钮
	/// </summary>
	/// <param name="map"></param>
	/// <returns></returns>
	IEnumerator action_basic_tab_btn(Hashtable map)
	{
		m_selected_shop_type = SHOP_TYPE_BASIC;       // 改变当前的标签分类 点击基本按钮
		// The old list object is emptied, then the field is pointed at the list the model returns.
		m_item_list.Clear();
		m_item_list = AllianceModel.GetStoreBasicItemList();

		// Defaults to true so a user click scrolls the list back; refresh broadcasts pass false to
		// keep the current position.
		bool re_pos = true;
		if(map.ContainsKey("re_pos")) {
			re_pos = (bool)map["re_pos"];
		}

		ClearParam(map);
		AddParam(map,"basic_item_list",m_item_list);
		AddParam(map,"re_pos",re_pos);

		RenderView(map);
		yield break;
	}

	/// <summary> 商品按钮 </summary>
	IEnumerator action_alliance_items_tab_btn(Hashtable map)
	{
		
		m_selected_shop_type = SHOP_TYPE_PRODUCTS;
		m_item_list.Clear();
		m_item_list = AllianceModel.GetStoreAllianceItemList();
		
		bool re_pos = true;
		if(map.ContainsKey("re_pos")) {
			re_pos = (bool)map["re_pos"];
		}
		ClearParam(map);
		AddParam(map,"alliance_item_list",m_item_list);
		AddParam(map,"re_pos",re_pos);
		
		RenderView(map);
		yield break;
	}

	/// <summary>
	/// 点击联盟资金购买按钮
	/// </summary>
	/// <param name="map"></param>
	/// <returns></returns>
	IEnumerator action_loyalty_buy_btn(Hashtable map)
	{
		Transform trans = (Transform)map["button"];
		// The row's name, four parents above the button, is split into parameters; element 1 is
		// the row index into m_item_list. If parsing fails TryParse sets idx to 0, so row 0 is
		// used.
		List<string> param = Util.GetParamList(trans.parent.parent.parent.parent.name);
		int idx = -1;
		int.TryParse(param[1],out idx);

		AllianceStoreItem item = m_item_list[idx];

		// 联盟资金购买
		Hashtable data = new Hashtable(); 
		// 0 军师购买 1 联盟资金购买
		data.Add("page_state", 1);
		data.Add("asi", item);
		// Buying opens the AllianceStoreBuy window with the chosen item rather than sending a
		// request here.
		MsgManager.Broadcast(MsgHelper.Action("AllianceStoreBuy","action_open"),data);
		yield break;
	}

	/// <summary>
	/// 商品分类的帮助按钮
	/// </summary>
	/// <param name="map"></param>
	/// <returns></returns>
	public IEnumerator action_store_help_btn (Hashtable map)
	{
		Hashtable newMap = new Hashtable();
		// src_type 1 picks the store help text; action_catalog_help_btn sends 2.
		newMap.Add("src_type",1);
		MsgManager.Broadcast (MsgHelper.Action ("HelpInfo", "action_open"), newMap);
		yield break;
	}

	/// <summary>
	/// 物品分类的帮助按钮
	/// </summary>
	/// <param name="map"></param>
	/// <returns></returns>
	public IEnumerator action_catalog_help_btn(Hashtable map)
	{
		Hashtable newMap = new Hashtable();
		newMap.Add("src_type",2);
		MsgManager.Broadcast (MsgHelper.Action ("HelpInfo", "action_open"), newMap);
		yield break;
	}

	/// <summary>
	/// 点击战斗按钮
	/// </summary>
	/// <param name="map"></param>
	/// <returns></returns>
	IEnumerator action_combat_tab_btn(Hashtable map)
	{
		m_selected_catalog_type = CATALOG_COMBAT;
		set_curr_btn_type();

		m_alliance_store_list.Clear();
		// Catalog rows come from the model by catalog constant; the same pattern repeats for
		// speed-up, resource, chest and misc, each under its own render key.
		m_alliance_store_list = AllianceModel.GetStoreCatalogList(CATALOG_COMBAT);

		bool re_pos = true;
		if(map.ContainsKey("re_pos")) {
			re_pos = (bool)map["re_pos"];
		}
		
		ClearParam(map);
		AddParam(map,"combat_item_list",m_alliance_store_list);
		AddParam(map,"re_pos",re_pos);


		RenderView(map);
		yield break;
	}

	/// <summary>
	/// 点击加速按钮
	/// </summary>
	/// <param name="map"></param>
	/// <returns></returns>
	IEnumerator action_speed_tab_btn(Hashtable map)
	{
		m_selected_catalog_type = CATALOG_SPEEDUP;
		set_curr_btn_type();
		
		m_alliance_store_list.Clear();
		m_alliance_store_list = AllianceModel.GetStoreCatalogList(CATALOG_SPEEDUP);

		bool re_pos = true;
		if(map.ContainsKey("re_pos")) {
			re_pos = (bool)map["re_pos"];
		}

		ClearParam(map);
		AddParam(map,"speed_item_list",m_alliance_store_list);
		AddParam(map,"re_pos",re_pos);

		RenderView(map);
		yield break;
	}

	/// <summary>
	/// 点击资源按钮
	/// </summary>
	/// <param name="map"></param>
	/// <returns></returns>
	IEnumerator action_resource_tab_btn(Hashtable map)
	{
		m_selected_catalog_type = CATALOG_RESOURCE;
		set_curr_btn_type();
		
		m_alliance_store_list.Clear();
		m_alliance_store_list = AllianceModel.GetStoreCatalogList(CATALOG_RESOURCE);
		
		bool re_pos = true;
		if(map.ContainsKey("re_pos")) {
			re_pos = (bool)map["re_pos"];
		}
		
		ClearParam(map);
		AddParam(map,"resource_item_list",m_alliance_store_list);
		AddParam(map,"re_pos",re_pos);
		
		RenderView(map);
		yield break;
	}

	/// <summary>
	/// 点击宝箱按钮(限时级宝箱)
	/// </summary>
	/// <param name="map"></param>
	/// <returns></returns>
	IEnumerator action_chest_tab_btn(Hashtable map)
	{
		m_selected_catalog_type = CATALOG_CHEST;
		set_curr_btn_type();
		
		m_alliance_store_list.Clear();
		// Chest rows are rendered under the resource_item_list key, the same key the resource tab
		// uses.
		m_alliance_store_list = AllianceModel.GetStoreCatalogList(CATALOG_CHEST);
		
		bool re_pos = true;
		if(map.ContainsKey("re_pos")) {
			re_pos = (bool)map["re_pos"];
		}
		
		ClearParam(map);
		AddParam(map,"resource_item_list",m_alliance_store_list);
		AddParam(map,"re_pos",re_pos);
		
		RenderView(map);
		yield break;
	}

	/// <summary>
	/// 点击综合按钮
	/// </summary>
	/// <param name="map"></param>
	/// <returns></returns>
	IEnumerator action_misc_tab_btn(Hashtable map)
	{

		m_selected_catalog_type = CATALOG_MISC;
		set_curr_btn_type();

		m_alliance_store_list.Clear();
		m_alliance_store_list = AllianceModel.GetStoreCatalogList(CATALOG_MISC);

		bool re_pos = true;
		if(map.ContainsKey("re_pos")) {
			re_pos = (bool)map["re_pos"];
		}
		ClearParam(map);
		AddParam(map,"misc_item_list",m_alliance_store_list);
		AddParam(map,"re_pos",re_pos);


		RenderView(map);
		yield break;

	}

	/// <summary> 点击成员星级的 √ 标签 </summary>
	IEnumerator action_member_star_tab_btn(Hashtable map)
	{
		Transform trans = (Transform)map["button"];
		// Here element 0 of the row name's parameters is the item id sent to the server, not a
		// list index.
		List<string> param = Util.GetParamList(trans.parent.parent.parent.parent.name);
		int id = -1;
		int.TryParse(param[0], out id);
		
		MdNetParam mdnp = AllianceModel.RequestShopCatalogItemMark(id);//请求商店道具标记
		// The view renders at once with request_step 0 and the chosen id so it can show the
		// pending state before the server replies.
		AddParam(map, "last_select_id", id);//最终的 道具id
		AddParam(map, "request_step", 0);
		AddParam(map, "button", trans);
		RenderView(map);
		// The request's wait time is set before AsyncRequest sends it; the reply is routed to
		// action_refresh_window with an empty table.
		mdnp.m_wait_time = 0.9f;
		Hashtable ht2 = new Hashtable();
		NetParamCtlModel.AsyncRequest(mdnp, m_cur_plugin, m_cur_btn_type, trans, MsgHelper.Action(m_cur_plugin, "action_refresh_window"), ht2);
		yield break;
	}

	/// <summary> 点击成员星级的 ×  标签 </summary>
	IEnumerator action_member_unstar_tab_btn(Hashtable map)
	{
		// Mirrors action_member_star_tab_btn, except that it sends the unmark request for the
		// parsed id.
		Transform trans = (Transform)map["button"];
		List<string> param = Util.GetParamList(trans.parent.parent.parent.parent.name);
		int id = -1;
		int.TryParse(param[0],out id);
		MdNetParam mdnp = AllianceModel.RequestShopCatalogItemUnmark(id);
		AddParam(map, "last_select_id",id);
		AddParam(map, "request_step",0);
		AddParam(map, "button",trans);
		RenderView(map);
		mdnp.m_wait_time = 0.9f;
		Hashtable ht2 = new Hashtable();
		NetParamCtlModel.AsyncRequest(mdnp, m_cur_plugin, m_cur_btn_type, trans, MsgHelper.Action(m_cur_plugin, "action_refresh_window"),ht2);
		yield break;
	}

	/// <summary>
	/// Re-runs the current shop tab through a broadcast with re_pos false, so the reloaded list
	/// keeps its scroll position.
	/// </summary>
	IEnumerator action_refresh_store_window(Hashtable map) {
		Hashtable param = new Hashtable();
		param.Add("re_pos", false);
		
		if(m_selected_shop_type == SHOP_TYPE_BASIC) {
			MsgManager.Broadcast(MsgHelper.Action("AllianceStore", "action_basic_tab_btn"), param);
		}
		else{
			MsgManager.Broadcast(MsgHelper.Action("AllianceStore", "action_alliance_items_tab_btn"), param);
		}
		
		yield break;
	}
	/// <summary>
	/// 刷新当前窗口(点击部分标签购买后刷新)
	/// </summary>
	/// <param name="map"></param>
	/// <returns></returns>
	IEnumerator action_refresh_window(Hashtable map)
	{
		// No catalog button type has been set since opening or the last shop or history tab, so
		// there is no catalog list to reload.
		if((int)m_cur_btn_type == 0)
		{
			yield break;
		}
		
		Hashtable param = new Hashtable();
		param.Add("re_pos", false);
		
		// Each branch re-broadcasts the selected catalog's tab action with re_pos false; for
		// example, after marking a speed-up item, action_speed_tab_btn reloads that catalog in
		// place.
		if(m_selected_catalog_type == CATALOG_COMBAT) {
			MsgManager.Broadcast(MsgHelper.Action("AllianceStore", "action_combat_tab_btn"), param);
		}
		else if(m_selected_catalog_type == CATALOG_RESOURCE) {
			MsgManager.Broadcast(MsgHelper.Action("AllianceStore", "action_resource_tab_btn"), param);
		}
		else if(m_selected_catalog_type == CATALOG_SPEEDUP)
		{
			MsgManager.Broadcast(MsgHelper.Action("AllianceStore", "action_speed_tab_btn"), param);
		}
		else if(m_selected_catalog_type == CATALOG_MISC)
		{
			MsgManager.Broadcast(MsgHelper.Action("AllianceStore", "action_misc_tab_btn"), param);
		}
		else if(m_selected_catalog_type == CATALOG_CHEST)
		{
			MsgManager.Broadcast(MsgHelper.Action("AllianceStore", "action_chest_tab_btn"), param);
		}
		yield break;
	}
	/// <summary>
	/// 点击商城商品购买按钮
	/// </summary>
	/// <param name="map"></param>
	/// <returns></returns>
	IEnumerator action_chancellor_buy_btn(Hashtable map)
	{
		Transform trans = (Transform)map["button"];
		// Element 1 of the row name is the index into m_alliance_store_list, the catalog rows, not
		// m_item_list.
		List<string> param = Util.GetParamList(trans.parent.parent.parent.parent.name);
		int idx = -1;
		int.TryParse(param[1],out idx);

		AllianceStoreItem item = m_alliance_store_list[idx];

		// 军师购买
		Hashtable data = new Hashtable();
		// 0 军师购买 1 联盟资金购买
		data.Add("page_state", 0);
		data.Add("asi", item);
		MsgManager.Broadcast(MsgHelper.Action("AllianceStoreBuy","action_open"),data);
		yield break;
	}

	/// <summary>
	/// 点击物品对应的 清除按钮
	/// </summary>
	/// <param name="map"></param>
	/// <returns></returns>
	IEnumerator action_clear_btn(Hashtable map) 
	{
		Transform trans = (Transform)map["button"];
		// Here the button's direct parent holds the name, and element 1 is the row index into
		// m_alliance_store_list.
		List<string> param = Util.GetParamList(trans.parent.name);//star_num_1004
		int idx = -1;
		int.TryParse(param[1],out idx);
		
		AllianceStoreItem asi = m_alliance_store_list[idx];
		
		// An item with no stars has nothing to clear, so no request is sent.
		if(asi.m_star_num == 0) {
			yield break;
		}
		
		MdNetParam mdnp = AllianceModel.RequestShopCatalogItemClearMark(asi.m_id);
		// Unlike mark and unmark, clearing waits for the reply and refreshes only when the error
		// code is 0; on error the view is left as it was.
		yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));
		
		bool has_net_error = NetProtocol.GetErrCode(mdnp, true) != 0;
		
		if(!has_net_error) {
			// The map is null here; action_refresh_window reads only fields, not its argument.
			MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_refresh_window"),null);
		}
		
	}

	/// <summary>
	/// 重新设置某个窗体的状态
	/// </summary>
	/// <param name="map"></param>
	/// <returns></returns>
	IEnumerator action_reset_btn(Hashtable map)
	{
		// The SeqType is read by casting, so the map must carry a "type" entry of that enum.
		SeqType type = (SeqType)map["type"];
		AddParam(map, "type", type);
		RenderView(map);
		
		yield break;
	}

	/// <summary>
	/// 点击成员资金Tag按钮
	/// </summary>
	/// <param name="map"></param>
	/// <returns></returns>
	IEnumerator action_funds_tab_btn(Hashtable map)
	{
		// PreRenderView runs before the member request so the view can update while the request is
		// pending.
		PreRenderView(map);
		
		MdNetParam mdnp = AllianceModel.RequestMembers(-1);
		yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));
		
		bool has_net_error = NetProtocol.GetErrCode(mdnp, true) != 0;
		
		if(!has_net_error) {
			List<PlayerBrief> member_list;
			
			// The list is built only after the members request succeeds; on a network error
			// nothing is rendered.
			member_list = AllianceModel.GetAllianceMemberList(0, string.Empty);
			bool re_pos = true;
			if(map.ContainsKey("re_pos")) {
				re_pos = (bool)map["re_pos"];
			}
			ClearParam(map);
			
			// Sorts by total loyalty, highest first, then by spent loyalty, highest first. For
			// example, A (500 total, 100 spent), B (500, 200) and C (800, 0) sort as C, B, A.
			member_list.Sort((PlayerBrief x,PlayerBrief y)=>{
				int result = y.m_total_loyalty.CompareTo(x.m_total_loyalty);
				if(result == 0){
					result = y.m_cost_loyalty.CompareTo(x.m_cost_loyalty);
				}
				return result;
			});
			
			AddParam(map,"member_list",member_list);
			AddParam(map,"re_pos",re_pos);
			RenderView(map);
		}
		
		yield break;
	}

	/// <summary>
	/// 采购历史标签点击
	/// </summary>
	IEnumerator action_purchase_tab_btn(Hashtable map)
	{
		// The new list is replaced at once by the model's history list, which is what gets
		// rendered.
		List<AllianceShopPurchaseHistory> purchase_history_list = new List<AllianceShopPurchaseHistory>();

		purchase_history_list = AllianceModel.GetPurchaseHistoryList();
		bool re_pos = true;
		if(map.ContainsKey("re_pos")) {
			re_pos = (bool)map["re_pos"];
		}
		ClearParam(map);
		
		AddParam(map,"purchase_history_list",purchase_history_list);
		AddParam(map,"re_pos",re_pos);
		RenderView(map);
		yield break;
	}
	#endregion
}
