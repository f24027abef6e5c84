/*
 * Drives the item shop window. It tracks the selected tab (shop or owned items) and the item
 * category, derives a button type from that pair, and builds the parameter table that RenderView
 * draws. Tab and category handlers change that state and re-render. Buy and use handlers read the
 * item or chest id from the clicked button's ancestor names, then open a confirmation or another
 * window, or send a request through NetParamCtlModel.AsyncRequest. Replies return to
 * action_item_open_success_callback, which sorts them by call_back_status and mostly broadcasts
 * action_refresh. Shared fields (last chest id, last used id, last clicked button, closed flag)
 * link a click to its later confirmation or reply.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class ShopCtl : WindowBaseCtl
{
		/// <summary>
		/// The least seconds an item request takes before its reply is handled, so that the
		/// button's pending state is seen.
		/// </summary>
		private const float WAIT_TIME_TINY = 0.9f;
		/// <summary>
		/// Chests owned from which the open window offers to open several at once.
		/// </summary>
		private const int TEN_ITEM_OPEN = 10;
		/// <summary>
		/// Category shown in the list; set_curr_btn_type combines it with cur_tab to pick
		/// m_cur_btn_type.
		/// </summary>
		private ITEM_CATEGORY cur_button = ITEM_CATEGORY.NONE;
		private ItemButton.TAB_TYPE cur_tab = ItemButton.TAB_TYPE.NONE;
		/// <summary>
		/// Button type for the current tab and category. It is sent with requests and compared in
		/// action_refresh, so a reply made under another category does not redraw this one.
		/// </summary>
		private BUTTON_TYPE m_cur_btn_type;
		/// <summary>
		/// Chest id chosen in action__d_chest_item. The chest detail handlers (open, buy, detail
		/// refresh, pick reply) read it later, so -1 means no chest has been picked yet.
		/// </summary>
		private int m_last_chest_id = -1;
		/// <summary>
		/// Item id that action_use_btn remembers for confirm dialogs. Each action_confirm_* handler
		/// acts only when it is 0 or more and then resets it to -1, so a repeated confirm sends
		/// nothing.
		/// </summary>
		private int m_last_use_id = -1;
		/// <summary>
		/// Button last clicked; passed to RenderView and AsyncRequest so the view and the reply can
		/// find the pending button.
		/// </summary>
		private Transform m_last_click_trans;
		/// <summary>
		/// Message broadcast on close together with m_callback_param. It comes from the open map
		/// and is null when the map has none.
		/// </summary>
		private string m_callback = string.Empty;
		private Hashtable m_callback_param;
		private Dictionary<BUTTON_TYPE, Transform> req_btn_dic = new Dictionary<BUTTON_TYPE, Transform> ();
		/// <summary>
		/// Starts true, so refresh, reset and chest refresh messages are ignored until action_open
		/// runs. action_close sets it back to true.
		/// </summary>
		private bool m_is_window_closed = true;
		public ShopCtl()
		{
		}

		/// <summary>
		/// Registers the static message routes. An IAP purchase success triggers a Shop refresh,
		/// and the ASY_REQ_PREFIX names, such as the call_back set in action_use_btn, are mapped
		/// onto the plain Shop actions of the same name.
		/// </summary>
		public static void Init()
		{
				MsgManager.AddListener (MsgHelper.Action (Const.DIR_SYSTEM, "action_iap_purchase_success"), MsgHelper.Action ("Shop", "action_refresh"), false);
				MsgManager.AddListener (Const.ASY_REQ_PREFIX + MsgHelper.Action ("Shop", "action_reset_btn"), MsgHelper.Action ("Shop", "action_reset_btn"),false);
				MsgManager.AddListener (Const.ASY_REQ_PREFIX + MsgHelper.Action ("Shop", "action_item_open_success_callback"), MsgHelper.Action ("Shop", "action_item_open_success_callback"),false);
				MsgManager.AddListener (Const.ASY_REQ_PREFIX + MsgHelper.Action ("Shop", "action_refresh"), MsgHelper.Action ("Shop", "action_refresh"),false);
		}

		public override IEnumerator action_init(Hashtable map)
		{
				// The tab is always the shop before the base initialisation runs.
				cur_tab = ItemButton.TAB_TYPE.SHOP;
				yield return StartCoroutine (base.action_init(map));
		}

		public override IEnumerator action_open(Hashtable map)
		{

				yield return StartCoroutine(base.action_open (map));
				ClearParam (map);
				cur_tab = ItemButton.TAB_TYPE.SHOP;
				cur_button = ITEM_CATEGORY.MISC;
				m_cur_btn_type = BUTTON_TYPE.SHOP_MISC_BUY;

				// The default view is shop/misc. Owning a castle level-up chest switches the
				// default to the player's chest list, and explicit Tab or Button entries in the
				// map then override either default.
				bool has_castle_chest = ItemModel.HasCastleLevelUpChest ();
				if (has_castle_chest) {
						cur_tab = ItemButton.TAB_TYPE.MY_ITEM;
						cur_button = ITEM_CATEGORY.CHEST;
				}

				if (map.ContainsKey ("Tab")) {
						cur_tab = ((ItemButton.TAB_TYPE)map ["Tab"]);
				}
				if (map.ContainsKey ("Button")) {
						cur_button = ((ITEM_CATEGORY)map ["Button"]);
				}

				// A caller can ask for a message on close. A missing callback_param becomes an
				// empty table, and a missing callback sets m_callback to null, so action_close
				// broadcasts nothing.
				if (map.ContainsKey ("callback")) {
						m_callback = (string)map ["callback"];
						if (map.ContainsKey ("callback_param")) {
								m_callback_param =(Hashtable)map ["callback_param"];
						} else {
								m_callback_param = new Hashtable ();
						}
				} else {
						m_callback = null;
				}

				// Must run after cur_tab and cur_button are final, since the button type comes
				// from both; e.g. tab MY_ITEM with button CHEST gives SHOP_CHEST_USE.
				set_curr_btn_type ();

				AddParam (map, "Tab", cur_tab);
				AddParam (map, "Button", cur_button);
				AddParam (map, "btn_type", m_cur_btn_type);
				AddParam (map, "chest_num", ItemModel.GetChestNum());
				// A tab value of 0 lists shop items for sale; any other tab lists the owned items
				// of the same category.
				if ((int)cur_tab == 0)
				{
						List<Item> shop_item = ItemModel.GetShopItemList ((int)cur_button);
						AddParam (map,"shop_item",shop_item);
				}
				else
				{
						List<PlayerItem> my_item = ItemModel.GetMyItemList((int)cur_button);
						AddParam(map,"my_item",my_item);
				}
				
				RenderView(map);

				// Cleared only after the first render, so async messages handled before this point
				// still return early.
				m_is_window_closed = false;

				// Tells the menu bar that the MORE button's window opened; action_close sends the
				// matching closed message.
				Hashtable param = new Hashtable ();
				param.Add ("btn_type",(int)menuItem.MENU_TYPE.MORE);
				MsgManager.Broadcast(MsgHelper.Action("refresh","action_menu_window_open"),param);

				yield return false;
		}

		/// <summary>
		/// Maps tab and category to a button type: tab 0 gives the *_BUY types and any other tab
		/// the *_USE types. A category outside the five listed leaves m_cur_btn_type unchanged.
		/// </summary>
		private void set_curr_btn_type()
		{
			if ((int)cur_tab == 0)
			{
				switch (cur_button) 
				{
				case ITEM_CATEGORY.MISC:
						m_cur_btn_type = BUTTON_TYPE.SHOP_MISC_BUY;
						break;
				case ITEM_CATEGORY.SPEED_UP:
						m_cur_btn_type = BUTTON_TYPE.SHOP_SPDUP_BUY;
						break;
				case ITEM_CATEGORY.COMBAT:
						m_cur_btn_type = BUTTON_TYPE.SHOP_COMBAT_BUY;
						break;
				case ITEM_CATEGORY.RESOURCE:
						m_cur_btn_type = BUTTON_TYPE.SHOP_RESOURCE_BUY;
						break;
				case ITEM_CATEGORY.CHEST:
						m_cur_btn_type = BUTTON_TYPE.SHOP_CHEST_BUY;
						break;
				default:
						break;
				}
			}
			else
			{
				switch (cur_button) 
				{
				case ITEM_CATEGORY.MISC:
						m_cur_btn_type = BUTTON_TYPE.SHOP_MISC_USE;
						break;
				case ITEM_CATEGORY.SPEED_UP:
						m_cur_btn_type = BUTTON_TYPE.SHOP_SPDUP_USE;
						break;
				case ITEM_CATEGORY.COMBAT:
						m_cur_btn_type = BUTTON_TYPE.SHOP_COMBAT_USE;
						break;
				case ITEM_CATEGORY.RESOURCE:
						m_cur_btn_type = BUTTON_TYPE.SHOP_RESOURCE_USE;
						break;
				case ITEM_CATEGORY.CHEST:
						m_cur_btn_type = BUTTON_TYPE.SHOP_CHEST_USE;
						break;
				default:
						break;
				}
			}
		}

		public IEnumerator action_detail_back_to_list(Hashtable hash_param)
		{
				// Redraws with the map as given, without rebuilding the list parameters.
				RenderView(hash_param);
				yield break;
		}

		public override IEnumerator action_close(Hashtable hash_param)
		{
				// Fires the caller's close callback first. The window is then marked closed, so
				// later refresh, reset and chest refresh messages return early.
				if (!string.IsNullOrEmpty (m_callback))
				{
						MsgManager.Broadcast (m_callback, m_callback_param);
				}
				m_is_window_closed = true;
				RenderView(hash_param);

				Hashtable param = new Hashtable ();
				param.Add ("btn_type",(int)menuItem.MENU_TYPE.MORE);
				MsgManager.Broadcast(MsgHelper.Action("refresh","action_menu_window_closed"),param);

				yield break;
		}

		/// <summary>
		/// Does nothing when the tab is already 0. Otherwise it switches to the shop tab, keeps the
		/// category, rederives the button type and rebuilds the full parameter set for RenderView.
		/// </summary>
		private IEnumerator action_shop_group_btn(Hashtable map)
		{
				// 已经商店界面
				if ((int)cur_tab == 0)
				{
						yield return false;
				}
				else// 进入商店界面
				{

						cur_tab = ItemButton.TAB_TYPE.SHOP;
						set_curr_btn_type();
		
						// 清空参数
						ClearParam(map);
						List<Item> shop_item = ItemModel.GetShopItemList ((int)cur_button);
						AddParam (map,"shop_item",shop_item);
						AddParam (map, "Tab", cur_tab);
						AddParam (map, "Button", cur_button);
						AddParam (map, "btn_type", m_cur_btn_type);
						AddParam (map, "chest_num", ItemModel.GetChestNum());
						RenderView (map);
				}
				yield return false;
		}
		
		/// <summary>
		/// Mirror of action_shop_group_btn for the owned-items tab: the category is kept and the
		/// button type switches to its *_USE form.
		/// </summary>
		private IEnumerator action_my_item_group_btn(Hashtable map)
		{
				// 已经个人物品界面
				if (cur_tab == ItemButton.TAB_TYPE.MY_ITEM)
				{
					yield return false;
				}
				else// 进入个人物品界面
				{
						cur_tab = ItemButton.TAB_TYPE.MY_ITEM;
						set_curr_btn_type();

						// 清空参数
						ClearParam(map);
						List<PlayerItem> my_item = ItemModel.GetMyItemList((int)cur_button);
						AddParam(map,"my_item",my_item);
						AddParam (map, "Tab", cur_tab);
						AddParam (map, "Button", cur_button);
						AddParam (map, "btn_type", m_cur_btn_type);
						AddParam (map, "chest_num", ItemModel.GetChestNum());
						RenderView (map);
				}
				yield return false;
		}
		/// <summary>
		/// Every category handler follows one pattern. A click on the category already shown is
		/// ignored; otherwise the category changes, the button type is rederived for the current
		/// tab, and AddButtonParam rebuilds the list.
		/// </summary>
		private IEnumerator action_misc_group_btn(Hashtable map)
		{
				// 已经杂物界面
				if (cur_button == ITEM_CATEGORY.MISC)
				{
						yield return false;
				}
				else// 进入杂物页面
				{
						cur_button = ITEM_CATEGORY.MISC;
						set_curr_btn_type();

						ClearParam(map);

						AddButtonParam(map);
						
						RenderView (map);

						yield return false;
				}
		}
		/// <summary>
		/// Same pattern as action_misc_group_btn, for the speed-up category.
		/// </summary>
		private IEnumerator action_speedup_group_btn(Hashtable map)
		{
				// 已经速度界面
				if (cur_button == ITEM_CATEGORY.SPEED_UP)
				{
						yield return false;
				}
				else// 进入速度页面
				{
						cur_button = ITEM_CATEGORY.SPEED_UP;
						set_curr_btn_type();

						ClearParam(map);
						
						AddButtonParam(map);
						
						RenderView (map);
		
						yield return false;
				}
		}
		/// <summary>
		/// Same pattern, for the combat category.
		/// </summary>
		private IEnumerator action_combat_group_btn(Hashtable map)
		{
				// 已经战力界面
				if (cur_button == ITEM_CATEGORY.COMBAT)
				{
						yield return false;
				}
				else// 进入战力页面
				{
						cur_button = ITEM_CATEGORY.COMBAT;
						set_curr_btn_type();

						ClearParam(map);
						
						AddButtonParam(map);
						
						RenderView (map);
		
						yield return false;
				}
		}
		/// <summary>
		/// Same pattern, for the resource category.
		/// </summary>
		private IEnumerator action_resource_group_btn(Hashtable map)
		{
				// 已经资源界面
				if (cur_button == ITEM_CATEGORY.RESOURCE)
				{
						yield return false;
				}
				else// 进入资源页面
				{
						cur_button = ITEM_CATEGORY.RESOURCE;
						set_curr_btn_type();

						ClearParam(map);
		
						AddButtonParam(map);
						
						RenderView (map);
		
						yield return false;
				}
		}
		/// <summary>
		/// Same pattern, for the chest category.
		/// </summary>
		private IEnumerator action_chest_group_btn(Hashtable map)
		{
				// 已经宝箱界面
				if (cur_button == ITEM_CATEGORY.CHEST)
				{
					yield return false;
				}
				else// 进入宝箱页面
				{
						cur_button = ITEM_CATEGORY.CHEST;
						set_curr_btn_type();

						ClearParam(map);
						
						AddButtonParam(map);
						
						RenderView (map);
		
						yield return false;
				}
		}

		/// <summary>
		/// Opens a chest's detail. The chest id is the first parameter in the clicked item's name,
		/// and it is kept in m_last_chest_id for the open, buy and refresh handlers that act on
		/// this detail later.
		/// </summary>
		private IEnumerator action__d_chest_item(Hashtable map)
		{
				Transform m_item = (Transform)map["button"];
				List<string> param=Util.GetParamList(m_item.name);
				int id = int.Parse(param[0]);
				m_last_chest_id = id;
				Chest chest = ItemModel.GetChestById(id);

				AddParam(map,"Tab",cur_tab);
				AddParam(map,"Chest",chest);
				RenderView(map);

			yield return false;
		}

		/// <summary>
		/// Redraws the chest detail from m_last_chest_id after a reply, so the counts shown there
		/// follow the latest data. Skipped once the window is closed.
		/// </summary>
		private IEnumerator action_refresh_chest_item(Hashtable map){
				if (m_is_window_closed) {
						yield break;
				}
				Chest chest = ItemModel.GetChestById (m_last_chest_id);

				AddParam (map, "Tab", cur_tab);
				AddParam (map, "Chest", chest);
				RenderView (map);
		}

		/// <summary>
		/// The item id is the first parameter in the name of the button's grandparent. An item
		/// priced below the consume-remind threshold goes straight to action_buy_btn_callback. At
		/// or above it, ConsumeRemind asks first and is given the same callback and item id; e.g.
		/// with a threshold of 100, a price of 99 buys at once and 100 asks.
		/// </summary>
		private IEnumerator action_buy_btn(Hashtable map)
		{
				Transform button = (Transform)map["button"];
				m_last_click_trans = button;
				Transform m_item_root = button.parent.parent;
				List<string> param=Util.GetParamList(m_item_root.name);
				int id = int.Parse(param[0]);
				int priceStamina = ItemModel.GetItemNowPrice (id);
				if (priceStamina < DataUtil.GetConsumeRemind()) {
						Hashtable OpenItemMenu_param = new Hashtable ();
						OpenItemMenu_param.Add ("item_id", id);
						MsgManager.Broadcast (MsgHelper.Action ("Shop", "action_buy_btn_callback"), OpenItemMenu_param);
						yield break;
				}

				string call_back = MsgHelper.Action("Shop","action_buy_btn_callback");
				Hashtable call_back_param = new Hashtable();
				call_back_param.Add("item_id",id);
				string lackText = DocmData.GetLabel(16022);
				MdUtil.ConsumeRemind(call_back,lackText,call_back_param);
				yield break;
		}

		/// <summary>
		/// Sends the purchase. RenderView gets request_step 0 and the clicked button to show a
		/// pending state. The reply goes to action_item_open_success_callback with BUY_NOT_USE,
		/// which refreshes the list and the chest detail; the btn_type in pop_param lets
		/// action_refresh drop it if the category changed meanwhile.
		/// </summary>
		private IEnumerator action_buy_btn_callback(Hashtable map)
		{
				int id = (int)map ["item_id"];
				MdNetParam buy_param =  ItemModel.ItemBuy(id);
				buy_param.m_wait_time = WAIT_TIME_TINY;

				AddParam(map,"request_step",0);
				AddParam(map,"button",m_last_click_trans);
				AddParam(map,"last_select_id",id);
				RenderView(map);

				Hashtable pop_param = new Hashtable ();
				pop_param.Add ("btn_type",m_cur_btn_type);
				pop_param.Add ("call_back_status",BtnCallBackStatus.BUY_NOT_USE);
				NetParamCtlModel.AsyncRequest (buy_param, DataManager.DIR_SHOP, m_cur_btn_type, m_last_click_trans, MsgHelper.Action ("Shop", "action_item_open_success_callback"), pop_param);
				yield break;
		}

		/// <summary>
		/// Resets a button's look after a request by passing the map's SeqType on to the view.
		/// Skipped when the window is closed.
		/// </summary>
		private IEnumerator action_reset_btn(Hashtable map)
		{
				if (m_is_window_closed) {
						yield break;
				}
				SeqType resetType = (SeqType)map["type"];
				AddParam (map, "type", resetType);
				RenderView (map);
		}


		/// <summary>
		/// Finds the item id in the name of the button's great-grandparent, one level deeper than
		/// for buy, then takes one path of an if/else chain. Order matters: function-type tests run
		/// before the fixed item ids, those run before ItemModel.NeedConfirm, and the chest branch
		/// comes after that. An item matching two tests therefore takes the earlier one. Each path
		/// opens a window or dialog, or shows the button pending and sends an AsyncRequest whose
		/// call_back_status tells the reply handler how to finish.
		/// </summary>
		private IEnumerator action_use_btn(Hashtable map)
		{
				Transform button = (Transform)map ["button"];
				m_last_click_trans = button;
				Transform m_item_root = button.parent.parent.parent;

				List<string> name_params = Util.GetParamList (m_item_root.name);
				int id = int.Parse (name_params [0]);

				Item use_item = ItemModel.GetItemById(id);
				// Stops when the lookup does not return the item with the requested id.
				if(use_item.m_id != id)
				{
					yield break;
				}

				// Remembered so that a confirm dialog opened below can act on this item later.
				m_last_use_id = id;
				string notice_str = string.Empty;

				// 使用加速减少巨龙卸下时间 数量大于等于5 且当前版本实现
				if((use_item.m_function_type>=ITEM_FUNCTION.SPEEDUP_DRAGON_TAKEOFF_1_TYPE && 
					    use_item.m_function_type<=ITEM_FUNCTION.SPEEDUP_DRAGON_TAKEOFF_5_TYPE) &&
					BuffModel.GetTotalBuff((int)BUFF_TYPE.BUFF_BATCH_USE_DRAGON_TAKEOFF_SPEEDUP_ITEM) > 0 && use_item.m_own >= 5)
				{
						// Batch use of dragon take-off speed-ups needs the buff and at least 5
						// owned. Hashtable.Add throws if the map already holds one of these keys.
						map.Add("item_id",id);
						map.Add("type",ITEM_OPEN_MUTLI_TYPE.ITEM_OPEN_TYPE_DRAGON_TAKEOFF);
						map.Add("action_callback",MsgHelper.Action(m_cur_plugin, MsgHelper.ACTION_REFRESH));
						// Offset of this item within the take-off range; e.g. the third type in
						// the range gives 2.
						map.Add("resource_type",(use_item.m_function_type-ITEM_FUNCTION.SPEEDUP_DRAGON_TAKEOFF_1_TYPE));
						MsgManager.Broadcast(MsgHelper.Action("ItemOpenMutli","action_open"),map);
						yield break;
				}else if(use_item.m_function_type == ITEM_FUNCTION.REWARD_2_ITEM){
						// point is the dragon experience one item gives. Batch use is offered only
						// when the experience still needed exceeds it: at 1000 per item, 3000
						// needed opens the batch window, while 800 needed uses one item directly.
						long point = DataUtil.GetItemRewardNum(use_item,REWARD_TYPE.DRAGON_EXP,ITEM_EFFECT_TYPE.BONUS);
						long needExpToMaxLevel = DragonModel.NeedExpToMaxLevel();
						if (DragonModel.SelfDragonHasDead() || DragonModel.SelfDragonHasCapture()) {
								//巨龙强化经验道具状态异常
								Hashtable tmp_param = new Hashtable ();
								tmp_param.Add("content",DocmData.GetErrorDesc(10180));
								MsgManager.Broadcast (MsgHelper.Action(Const.DIR_ERROR,MsgHelper.ACTION_OPEN), tmp_param);
								yield break;
						}

						if(BuffModel.GetTotalBuff((int)BUFF_TYPE.BUFF_BATCH_USE_DRGON_FREE_EXP_POTION_5) > 0 && 
							use_item.m_own >= 5 && needExpToMaxLevel > point)
						{
								map.Add("item_id",id);
								map.Add("type",ITEM_OPEN_MUTLI_TYPE.ITEM_OPEN_TYPE_DRAGON_EXP);
								map.Add("action_callback",MsgHelper.Action(m_cur_plugin, MsgHelper.ACTION_REFRESH));
								MsgManager.Broadcast (MsgHelper.Action("ItemOpenMutli","action_open"),map);
								yield break;
						}
						// Single use. USE_NOT_BUY with ChestDetailOpen false makes the reply
						// refresh only the list.
						MdNetParam item_use_param = ItemModel.ItemUse(id,-1,-1,0,0,0);
						item_use_param.m_wait_time = WAIT_TIME_TINY;

						AddParam(map,"button",m_last_click_trans);
						AddParam(map,"last_select_id",id);
						RenderView(map);

						Hashtable pop_param = new Hashtable ();
						pop_param.Add ("ChestDetailOpen",false);
						pop_param.Add ("btn_type",m_cur_btn_type);
						pop_param.Add ("call_back_status",BtnCallBackStatus.USE_NOT_BUY);
						NetParamCtlModel.AsyncRequest (item_use_param, DataManager.DIR_SHOP, m_cur_btn_type, m_last_click_trans, MsgHelper.Action ("Shop", "action_item_open_success_callback"), pop_param);

				} else if ((use_item.m_function_type == ITEM_FUNCTION.ONE_CLICK_UPGRADE_BUILDING_1_TYPE) || (use_item.m_function_type == ITEM_FUNCTION.ONE_CLICK_UPGRADE_1_TYPE)){
						string content = "Requirements are not met.";
						InstantUpgradeItem iu_item = ItemModel.GetInstantUpgradeItemById(use_item.m_id);
						bool show_pop = true;
						foreach(Requirement req in iu_item.m_require_list)
						{
								if(req.m_type == REQ_TYPE.SCIENCE && req.m_meeted != true)
								{
										show_pop = false;
										if(req.m_id == SCIENCE_TYPE.UPGRADE_BUILDING_1_TYPE)
										{
												content = DocmData.GetErrorDesc(10334);
										}else if(req.m_id == SCIENCE_TYPE.UPGRADE_1_TYPE)
										{
												content = DocmData.GetErrorDesc(10336);
										}
										break;
								}
								if(req.m_type == REQ_TYPE.RESEARCH_ACTION && req.m_meeted != true)
								{
										show_pop = false;
										content = DocmData.GetErrorDesc(10209);
										break;
								}
						}

						if(show_pop)
						{
								Hashtable tmp_param = new Hashtable ();
								tmp_param.Add("item",iu_item);
								MsgManager.Broadcast(MsgHelper.Action("OneClickUpgrade","action_open"),tmp_param);
						}else{
								Hashtable tmp_param = new Hashtable ();
								tmp_param.Add("err_title",DocmData.GetLabel(49512));
								tmp_param.Add("content",content);
								tmp_param.Add("center_lb",DocmData.GetLabel(21081));
								MsgManager.Broadcast (MsgHelper.Action(Const.DIR_ERROR,MsgHelper.ACTION_OPEN), tmp_param);
						}

				}else if(id == 1){
						//Open item box list
						Hashtable openHall_param= new Hashtable ();
						openHall_param.Add("callback",MsgHelper.Action (Const.DIR_SHOP, "action_refresh"));
						openHall_param.Add("item_id",id);
						Hashtable called_param_1= new Hashtable ();
						called_param_1.Add("need_re_pos",false);
						openHall_param.Add("callback_param",called_param_1);
						MsgManager.Broadcast(MsgHelper.Action("Itemlocationshift","action_open"),openHall_param);
				}else if((id == 333) || (id == 296)){
						Hashtable openHall_param= new Hashtable ();
						openHall_param.Add("callback",MsgHelper.Action (Const.DIR_SHOP, "action_refresh"));
						openHall_param.Add("item_id",id);
						Hashtable called_param_1= new Hashtable ();
						called_param_1.Add("need_re_pos",ItemModel.GetItemOwn(id)<=1);
						openHall_param.Add("callback_param",called_param_1);
						MsgManager.Broadcast (MsgHelper.Action ("Itemlocationshift", "action_open"), openHall_param);
				}else if(id == 0){
						//Open item dimension door list
						Hashtable openHall_param= new Hashtable ();
						openHall_param.Add("callback",MsgHelper.Action (Const.DIR_SHOP, "action_refresh"));
						Hashtable called_param_1= new Hashtable ();
						called_param_1.Add("need_re_pos",false);
						openHall_param.Add("callback_param",called_param_1);
						MsgManager.Broadcast (MsgHelper.Action ("ItemDimensionDoor", "action_open"), openHall_param);
				}else if(id == 1552){
						Hashtable openHall_param= new Hashtable ();
						map.Add("item_id",id);
						map.Add("svr_id",PlayerModel.GetSelfPlayerDetail().m_csid);
						map.Add("callback",MsgHelper.Action (Const.DIR_DATA, "svr_jump_to_new_coord"));
						MsgManager.Broadcast (MsgHelper.Action ("Itemlocationshift", "action_open"), map);
				}else if(id == 6){
						Hashtable openEditName_param = new Hashtable ();
						openEditName_param.Add ("callback", MsgHelper.Action ("Shop", "action_refresh"));
						Hashtable called_param_1= new Hashtable ();
						called_param_1.Add("need_re_pos",false);
						openEditName_param.Add("callback_param",called_param_1);
						openEditName_param.Add ("status", 0);
						MsgManager.Broadcast (MsgHelper.Action("EditName","action_open"), openEditName_param);
				}else if(id == 8){
						Hashtable openEditName_param = new Hashtable ();
						openEditName_param.Add ("callback", MsgHelper.Action ("Shop", "action_refresh"));
						Hashtable called_param_1= new Hashtable ();
						called_param_1.Add("need_re_pos",false);
						openEditName_param.Add("callback_param",called_param_1);
						openEditName_param.Add ("status", 1);
						MsgManager.Broadcast (MsgHelper.Action("EditName","action_open"), openEditName_param);
				}else if(id == 208){
						if(DragonModel.IsSelfDragonUnlock())
						{
								Hashtable tmp_param = new Hashtable ();
								tmp_param.Add("callback",MsgHelper.Action (Const.DIR_SHOP, "action_refresh"));
								Hashtable called_param_1= new Hashtable ();
								called_param_1.Add("need_re_pos",false);
								tmp_param.Add("callback_param",called_param_1);
								MsgManager.Broadcast (MsgHelper.Action ("HeroChangeName", "action_open"), tmp_param);
						}else{
								Hashtable tmp_param = new Hashtable ();
								tmp_param.Add("content",DocmData.GetErrorDesc(10209));
								MsgManager.Broadcast (MsgHelper.Action(Const.DIR_ERROR,MsgHelper.ACTION_OPEN), tmp_param);
						}
				} else if (use_item.m_function_type == ITEM_FUNCTION.USE_KILL_DRAGON_POTION_TYPE) {
						//使用杀死巨龙药水
						Hashtable tmp_param = new Hashtable ();
						if(!DragonModel.IsSelfDragonUnlock())
						{
								//展示无法使用药水的tips
								tmp_param.Add("content",DocmData.GetErrorDesc(10265));
						}else if(DragonModel.GetSelfDragonStatus() == 4 || DragonModel.GetSelfDragonStatus() == 5)
						{
								//巨龙在外 巨龙在野外  在武装状态 都能杀死巨龙
								ActionDetail potionAction = ActionModel.GetItemActionByBuffId(264);
								if(potionAction.m_action_id!=ActionDetail.INVALID_ACTION_ID && potionAction.m_time_end>TimerManager.GameTime()){
										//正在使用药水 确认取消使用该药水
										tmp_param.Add("content",DocmData.GetErrorDesc(20116));
								}else
								{
										//不在使用药水 确认是否使用该药水
										tmp_param.Add("content",DocmData.GetErrorDesc(10261));
								}
								tmp_param.Add("status",DATA_CONSTANTS_DEFINE.ERR_COMM_TWO_BTN);
								tmp_param.Add("button_num",DATA_CONSTANTS_DEFINE.CLOSE_BTN_NUM_2);
								tmp_param.Add("ok_callback",MsgHelper.Action(m_cur_plugin, "action_confirm_use_kill_potion"));
						}else{
								//回城内不能杀死巨龙 提示关闭回城
								tmp_param.Add("content",DocmData.GetErrorDesc(10263));
						}
						MsgManager.Broadcast (MsgHelper.Action(Const.DIR_ERROR,MsgHelper.ACTION_OPEN), tmp_param);
				} else if (ItemModel.NeedConfirm (id, ref notice_str)) {
						Hashtable openItemView_param = new Hashtable ();
						openItemView_param.Add ("status", DATA_CONSTANTS_DEFINE.ERR_COMM_TWO_BTN);
						openItemView_param.Add ("content", notice_str);
						openItemView_param.Add ("confirm", MsgHelper.Action ("Shop", "action_confirm_use"));
						MsgManager.Broadcast (MsgHelper.Action (Const.DIR_ERROR, MsgHelper.ACTION_OPEN), openItemView_param);
				} else if (use_item.m_function_type == ITEM_FUNCTION.USE_ALLIANCE_FREE_GIFT){
						//联盟福利
						AllianceDetail self_alliance = AllianceModel.GetSelfAlliance();
						Hashtable tmp_param = new Hashtable ();
						tmp_param.Add("aid",self_alliance.m_id);
						if(!AllianceModel.HasJoin()) {
							//未加入联盟
							Hashtable param = new Hashtable ();
							param.Add("status",DATA_CONSTANTS_DEFINE.ERR_COMM_ONE_BTN);
							param.Add("content",DocmData.GetErrorDesc(10139));
							MsgManager.Broadcast (MsgHelper.Action(Const.DIR_ERROR,MsgHelper.ACTION_OPEN), param);
							yield break;
						}
							
						tmp_param.Add("newhand_alliance", self_alliance.m_for_newhand);
						tmp_param.Add("gift_id",id);
						tmp_param.Add("num",use_item.m_own);
						tmp_param.Add("type",GIFT_TYPES.GIFT);
						MsgManager.Broadcast(MsgHelper.Action("GiftSelectMember", "action_open"), tmp_param);
						yield break;

				}else if (use_item.m_function_type == ITEM_FUNCTION.CHANGE_FASHION) {
						//使用lord形像
						MdNetParam net_param = ItemModel.GetLordImage(id);
						net_param.m_wait_time = WAIT_TIME_TINY;
						AddParam(map,"button",m_last_click_trans);
						AddParam(map,"last_select_id",id);
						RenderView(map);
						Hashtable pop_param = new Hashtable ();
						pop_param.Add ("btn_type",m_cur_btn_type);
						pop_param.Add ("call_back_status",BtnCallBackStatus.NOT_BUY_NOT_USE);
						NetParamCtlModel.AsyncRequest (net_param, DataManager.DIR_SHOP, m_cur_btn_type, m_last_click_trans, MsgHelper.Action ("Shop", "action_item_open_success_callback"), pop_param);	
						yield break;
						
				}else if(use_item.m_function_type==ITEM_FUNCTION.USE_VIP_POINT_POTION_TYPE){
						PlayerDetail playDetail = PlayerModel.GetSelfPlayerDetail();
						//客户端先限制vip点数等级达到最高等级
						if(playDetail.m_vip_level >= VipModel.GetStageMaxLevel(playDetail.m_vip_stage)){
								Hashtable tmp_param = new Hashtable ();
								tmp_param.Add("content",DocmData.GetErrorDesc(10245));
								MsgManager.Broadcast (MsgHelper.Action(Const.DIR_ERROR,MsgHelper.ACTION_OPEN),tmp_param);
								yield break;
						}

						long needPoint = VipModel.GetNextVipStageNeedPoint();
						long point = DataUtil.GetItemRewardNum(use_item,REWARD_TYPE.VIP_POINT,ITEM_EFFECT_TYPE.BONUS);
						if(BuffModel.GetTotalBuff((int)BUFF_TYPE.BUFF_BATCH_USE_VIP_POINT_POTION) > 0 &&
						   use_item.m_own >= 5 && needPoint > point)
						{
								map.Add("item_id",id);
								map.Add("type",ITEM_OPEN_MUTLI_TYPE.ITEM_OPEN_TYPE_VIP);
								map.Add("action_callback",MsgHelper.Action(m_cur_plugin, MsgHelper.ACTION_REFRESH));
								MsgManager.Broadcast (MsgHelper.Action("ItemOpenMutli","action_open"),map);
								yield break;
						}
						Hashtable pop_param = new Hashtable ();

						MdNetParam net_param = ItemModel.ItemUse(id,-1,-1,0,0,0);
						net_param.m_wait_time = WAIT_TIME_TINY;
						AddParam(map,"button",m_last_click_trans);
						AddParam(map,"last_select_id",id);
						RenderView(map);
						pop_param.Add ("ChestDetailOpen",false);
						pop_param.Add ("btn_type",m_cur_btn_type);
						pop_param.Add ("call_back_status",BtnCallBackStatus.USE_NOT_BUY);
						NetParamCtlModel.AsyncRequest (net_param, DataManager.DIR_SHOP, m_cur_btn_type, m_last_click_trans, MsgHelper.Action ("Shop", "action_item_open_success_callback"), pop_param);
				
				}else if(use_item.m_function_type == ITEM_FUNCTION.USE_CASTLE_SKIN_ITEM_TYPE){//使用城堡皮肤道具
						int lordLevel = PlayerModel.Age();
						if(lordLevel == 3)//领主等级达到3级
						{
								MdNetParam net_param = CastleSkinModel.RequestUseCastleSkinItem(id);
								net_param.m_wait_time = WAIT_TIME_TINY;
								AddParam(map,"button",m_last_click_trans);
								AddParam(map,"last_select_id",id);
								RenderView(map);
								Hashtable pop_param = new Hashtable ();
								pop_param.Add ("btn_type",m_cur_btn_type);
								pop_param.Add ("call_back_status",BtnCallBackStatus.NOT_BUY_NOT_USE);
								NetParamCtlModel.AsyncRequest (net_param, DataManager.DIR_SHOP, m_cur_btn_type, m_last_click_trans, MsgHelper.Action ("Shop", "action_item_open_success_callback"), pop_param);
								yield break;
						}else{
								Hashtable tmp_param = new Hashtable ();
								tmp_param.Add("status",DATA_CONSTANTS_DEFINE.ERR_COMM_ONE_BTN);
								tmp_param.Add("content",DocmData.GetLabel(68022));
								MsgManager.Broadcast(MsgHelper.Action(Const.DIR_ERROR,MsgHelper.ACTION_OPEN),tmp_param);
								yield break;
						}
				}else if(use_item.m_function_type == ITEM_FUNCTION.USE_DRAGON_SKIN_ITEM_TYPE){//使用龙皮道具
						bool isDragonUnlock = DragonModel.IsSelfDragonUnlock();
						if(isDragonUnlock){
								MdNetParam net_param = DragonSkinModel.RequestUseDragonSkinItem(id);
								net_param.m_wait_time = WAIT_TIME_TINY;
								AddParam(map,"button",m_last_click_trans);
								AddParam(map,"last_select_id",id);
								RenderView(map);
								Hashtable pop_param = new Hashtable ();
								pop_param.Add ("btn_type",m_cur_btn_type);
								pop_param.Add ("call_back_status",BtnCallBackStatus.NOT_BUY_NOT_USE);
								NetParamCtlModel.AsyncRequest (net_param, DataManager.DIR_SHOP, m_cur_btn_type, m_last_click_trans, MsgHelper.Action ("Shop", "action_item_open_success_callback"), pop_param);
						}else{
								Hashtable tmp_param = new Hashtable ();
								tmp_param.Add("status",DATA_CONSTANTS_DEFINE.ERR_COMM_ONE_BTN);
								tmp_param.Add("content",DocmData.GetErrorDesc(10271));
								MsgManager.Broadcast(MsgHelper.Action(Const.DIR_ERROR,MsgHelper.ACTION_OPEN),tmp_param);
						}
						yield break;
				}else if (m_item_root.name.Contains ("chest_item")) {
						Chest chestItem = new Chest ();
						Item otherItem = new Item ();
						chestItem = ItemModel.GetChestById (id);
						Hashtable param = new Hashtable ();
						param.Add ("chest_id", id);
						param.Add ("call_back", Const.ASY_REQ_PREFIX + MsgHelper.Action ("Shop", "action_refresh"));
						MdNetParam net_param;
						// Chests of this get type let the player pick the contents in
						// ItemChestPick, which receives action_item_open_success_callback and
						// call_back_status 5 as its callback.
						if (chestItem.m_get_type == ConstDefine.ITEM_CHEST_GET_TYPE)//Hardcode crystal
                        {
								Hashtable openPickChest_param = new Hashtable ();
								openPickChest_param.Add ("callback", MsgHelper.Action (DataManager.DIR_SHOP, "action_item_open_success_callback"));
								openPickChest_param.Add ("item_id", id);
								Hashtable openPickChest_callback_param = new Hashtable ();
								openPickChest_callback_param.Add("call_back_status", 5);
								openPickChest_param.Add("callback_param",openPickChest_callback_param);
								MsgManager.Broadcast (MsgHelper.Action ("ItemChestPick", "action_open"), openPickChest_param);
								yield break;
						} else {
								//equipment box
								if (chestItem.m_function_type == ConstDefine.ITEM_FUNCTION_EQUIPMENT_CHEST)//equipment box
                                {//open equipment chest
										// Equipment chests are opened at once, with
										// call_back_status 0 in param.
										net_param = ItemModel.ItemUse(id,-1,-1,0,0,0);
										net_param.m_wait_time= WAIT_TIME_TINY;
					
										AddParam(map,"button",m_last_click_trans);
										AddParam(map,"last_select_id",id);
										RenderView(map);
										param.Add ("call_back_status", 0);
										NetParamCtlModel.AsyncRequest (net_param, DataManager.DIR_SHOP, m_cur_btn_type, m_last_click_trans, MsgHelper.Action ("Shop", "action_item_open_success_callback"), param);
										yield break;
								} else if (chestItem.m_function_type == ITEM_FUNCTION.OPEN_ONE_FORGE_GRIDE)//open forge gride item
                                {
										// When the used grid count has reached the limit, the
										// unlock window opens instead. Otherwise the extra grid is
										// used, and status 2 makes the reply refresh the whole
										// list.
										if (EquipmentModel.GetPlayerGridLimit() <= EquipmentModel.GetPlayerCostGrid()) {
												Hashtable forgeUnLockgrideParam = new Hashtable ();
												m_last_click_trans = button;
												MsgManager.Broadcast (MsgHelper.Action ("ForgeUnlockEquipGride", "action_open"), forgeUnLockgrideParam);
												yield break;
								
										} else {
												//使用锻造工坊额外格子
												net_param = ItemModel.ItemUse (id, -1, -1, 0, 0, 0);
												net_param.m_wait_time = WAIT_TIME_TINY;
								
												AddParam (map, "button", m_last_click_trans);
												AddParam (map, "last_select_id", id);
												RenderView (map);
												param.Add ("call_back_status", 2);
												param.Add ("btn_type", m_cur_btn_type);
												NetParamCtlModel.AsyncRequest (net_param, DataManager.DIR_SHOP, m_cur_btn_type, m_last_click_trans, MsgHelper.Action ("Shop", "action_item_open_success_callback"), param);
												yield break;
										}
								} else if (chestItem.m_function_type != ITEM_FUNCTION.OPEN_ONE_FORGE_GRIDE 
										&& chestItem.m_function_type != 1 
										&& chestItem.m_function_type != 10) {
										// Looks for the first item in the chest's open list that
										// the player owns. If none is owned, otherItem ends as the
										// last one checked, or stays the new Item when the list is
										// empty.
										Reward tmp = new Reward ();
										for (int i = 0; i < chestItem.m_open_item_list.Count; i++) {
												otherItem = ItemModel.GetItemById (chestItem.m_open_item_list [i]);
												tmp = ItemModel.GetOtherReward (otherItem);
												if (otherItem.m_own > 0) {
														break;
												}
										}
										//培训加成功能：使用初级を查阅隐藏城堡的秘密 :Function_number（10030）文本条目50750 
										//使用教孄泰尔的大法师门徒学习って冠军之战 :Function_number（10031）文本条目50751 
										//使用教萨林的指导とfree for all :Function_number（10055）文本条目71405
										bool isTrainBufferUse = ((use_item.m_function_type == ITEM_FUNCTION.TRAINING_BUFFER_TYPE && 
												BuffModel.GetTotalBuff((int)BUFF_TYPE.BUFF_BATCH_USE_BUILDING_TRAINNING_ITEM_BOX) > 0) ||
													((use_item.m_function_type == ITEM_FUNCTION.TRAINING_BUFFER_TYPE_DI || 
													use_item.m_function_type == ITEM_FUNCTION.TRAINING_BUFFER_TYPE_FREE_FOR_ALL) &&
													BuffModel.GetTotalBuff((int)BUFF_TYPE.BUFF_BATCH_USE_DRAGON_TRAINNING_ITEM_BOX) > 0));
										// Batch opening of training boxes needs more than one
										// owned. The limit is the buff total for the chest's kind,
										// capped by the count owned; e.g. a buff of 20 with 7
										// owned gives 7.
										if(isTrainBufferUse && chestItem.m_own > 1){
												int use_limit;
												if(chestItem.m_function_type == ITEM_FUNCTION.OPEN_BUILDING_TRAINING_CHEST){
														use_limit = BuffModel.GetTotalBuff((int)BUFF_TYPE.BUFF_BATCH_USE_BUILDING_TRAINNING_ITEM_BOX);
												}else{
														use_limit = BuffModel.GetTotalBuff((int)BUFF_TYPE.BUFF_BATCH_USE_DRAGON_TRAINNING_ITEM_BOX);
												}
												use_limit = Mathf.Min(use_limit,chestItem.m_own);
												param.Add("use_limit",use_limit);
												param.Add("own_item_count",chestItem.m_own);
												MsgManager.Broadcast(MsgHelper.Action("OpenItemMulti","action_open"),param);
										}else if(chestItem.m_own >= TEN_ITEM_OPEN && otherItem.m_own > 0){
										//openitem痢嗑输じ橱open multi item窗口
										param.Add("status",2);
										// Ten or more owned, plus an owned item from the open
										// list, opens the OpenItem window with status 2 instead of
										// a single use.
										MsgManager.Broadcast(MsgHelper.Action("OpenItem","action_open"),param);
								}else {
										param.Add("status",2);
										// A single open uses an owned chest. When none is owned,
										// it buys and uses one at the current price.
										if(chestItem.m_own > 0){
												net_param = ItemModel.ItemUse(id,-1,-1,0,0,0);
										}else{
												net_param = ItemModel.ItemBuyUse(id,ItemModel.GetItemNowPrice(id),-1,-1,0,0,0);
										}
										net_param.m_wait_time = WAIT_TIME_TINY;
										AddParam(map,"button",m_last_click_trans);
										AddParam(map,"last_select_id",id);
										RenderView(map);
										param.Add ("call_back_status", 1);
										NetParamCtlModel.AsyncRequest (net_param, DataManager.DIR_SHOP, m_cur_btn_type, m_last_click_trans, MsgHelper.Action ("Shop", "action_item_open_success_callback"), param);
										}
										yield break;
								} else {
										// Chests of function type 1 or 10: ChestDetailOpen is true
										// only for type 1, so only then does the USE_NOT_BUY reply
										// also refresh the chest detail.
										param = new Hashtable ();
										net_param = ItemModel.ItemUse (id, -1, -1, 0, 0, 0);
										net_param.m_wait_time = WAIT_TIME_TINY;
					
										AddParam (map, "button", m_last_click_trans);
										AddParam (map, "last_select_id", id);
										RenderView (map);
										param.Add ("chest_id", id);
										param.Add ("call_back", Const.ASY_REQ_PREFIX + MsgHelper.Action ("Shop", "action_refresh"));
										param.Add ("ChestDetailOpen", chestItem.m_function_type == 1);
										// 回调详情参数
										param.Add ("btn_type", m_cur_btn_type);
										param.Add ("call_back_status", BtnCallBackStatus.USE_NOT_BUY);
					
										NetParamCtlModel.AsyncRequest (net_param, DataManager.DIR_SHOP, m_cur_btn_type, m_last_click_trans, MsgHelper.Action ("Shop", "action_item_open_success_callback"), param);
								}
						}
				}else if(id == 835){
						//永恒之心
						if(!DragonTrialModel.CheckDragonTrialHasInit())
						{
							//对龙神领主详细信息1相关信息进行初始化
							MdNetParam mdnp = DragonTrialModel.RequestDragonTrialInit();
							yield return StartCoroutine (NetProtocol.SyncRequest (mdnp));
							int err_code = 0;
							err_code = NetProtocol.GetErrCode(mdnp,true);
							if(err_code!=0){
								//当前龙神领主未开放 关闭当前窗口
								MsgManager.Broadcast (MsgHelper.Action(m_cur_plugin,"action_close"),null);
								yield break;
							}	
						}

						int cur_times = 0;
						// The attack count is read from the server model once and cached in
						// config; later uses read the cached value.
						if(!ConfigUtil.HasField(ConfigType.DRAGON_TRIAL_ATTACK))
						{
							cur_times = DragonTrialModel.GetDragonTrialMonsterInfo().m_cur_attack_times;
							ConfigUtil.ModifyField(ConfigType.DRAGON_TRIAL_ATTACK,new JSONObject(cur_times));
						}else{
							cur_times = ConfigUtil.GetIntField(ConfigType.DRAGON_TRIAL_ATTACK);
						}
						MdNetParam net_param = DragonTrialModel.RequestViolentMode(cur_times);
						net_param.m_wait_time = WAIT_TIME_TINY;
						AddParam(map,"button",m_last_click_trans);
						AddParam(map,"last_select_id",id);
						RenderView(map);

						Hashtable pop_param = new Hashtable ();
						pop_param.Add ("ChestDetailOpen",false);
						pop_param.Add ("btn_type",m_cur_btn_type);
						pop_param.Add ("call_back_status",BtnCallBackStatus.USE_NOT_BUY);
						NetParamCtlModel.AsyncRequest (net_param, DataManager.DIR_SHOP, m_cur_btn_type, m_last_click_trans, MsgHelper.Action ("Shop", "action_item_open_success_callback"), pop_param);
						yield break;
				}else if(use_item.m_function_type == ITEM_FUNCTION.ACTIVE_BUILDING_QUEUE_TYPE || 
						 use_item.m_function_type == ITEM_FUNCTION.ACTIVE_RESEARCH_QUEUE_TYPE){
						//march_queue && research_queue item
						string noticeText = string.Empty;
						noticeText = DocmData.GetErrorDesc (10269);			

						// && binds tighter than ||, so this asks for confirmation when a building
						// item finds an extra build queue already present, or when a research item
						// finds more than one research slot.
						if(use_item.m_function_type == ITEM_FUNCTION.ACTIVE_BUILDING_QUEUE_TYPE && BuildingModel.GetExBuildQueueNum() > 0 ||
								use_item.m_function_type == ITEM_FUNCTION.ACTIVE_RESEARCH_QUEUE_TYPE && ResearchModel.GetResearchSlotNum() > 1)
						{
							Hashtable OpenItem_param = new Hashtable();
							OpenItem_param.Add ("status", DATA_CONSTANTS_DEFINE.ERR_COMM_TWO_BTN);
							OpenItem_param.Add ("content", noticeText);
							OpenItem_param.Add ("confirm", MsgHelper.Action ("Shop", "action_confirm_use_active_queue"));
							MsgManager.Broadcast (MsgHelper.Action (Const.DIR_ERROR, MsgHelper.ACTION_OPEN), OpenItem_param);
							yield break;
						}
						else
						{
							// Queue type 1 is building and 2 is research. The ACTION_QUEUE_EX
							// reply shows the matching activation text.
							int exQueueType = use_item.m_function_type == ITEM_FUNCTION.ACTIVE_BUILDING_QUEUE_TYPE?1:
								2;
							MdNetParam net_param = PlayerModel.RequestAcitveExQueue(exQueueType,use_item.m_id);
							net_param.m_wait_time = WAIT_TIME_TINY;
							AddParam(map,"button",m_last_click_trans);
							AddParam(map,"last_select_id",id);
							RenderView(map);
							Hashtable pop_param = new Hashtable ();
							pop_param.Add("function_type",use_item.m_function_type);
							pop_param.Add ("ChestDetailOpen",false);
							pop_param.Add ("btn_type",m_cur_btn_type);
							pop_param.Add ("call_back_status",BtnCallBackStatus.ACTION_QUEUE_EX);
							NetParamCtlModel.AsyncRequest (net_param, DataManager.DIR_SHOP, m_cur_btn_type, m_last_click_trans, MsgHelper.Action ("Shop", "action_item_open_success_callback"), pop_param);
							yield break;
						}					
				}else{
					//使用道具
					Hashtable pop_param = new Hashtable ();
					// Any other item is used once, and the reply only refreshes the list.
					MdNetParam net_param = ItemModel.ItemUse(id,-1,-1,0,0,0);
					net_param.m_wait_time = WAIT_TIME_TINY;
					AddParam(map,"button",m_last_click_trans);
					AddParam(map,"last_select_id",id);
					RenderView(map);
					pop_param.Add ("ChestDetailOpen",false);
					pop_param.Add ("btn_type",m_cur_btn_type);
					pop_param.Add ("call_back_status",BtnCallBackStatus.USE_NOT_BUY);
					NetParamCtlModel.AsyncRequest (net_param, DataManager.DIR_SHOP, m_cur_btn_type, m_last_click_trans, MsgHelper.Action ("Shop", "action_item_open_success_callback"), pop_param);				
				}
				yield return false;
	}


 		/// <summary>
 		/// Finishes replies by their call_back_status. Each AsyncRequest in this class that targets
 		/// this handler puts that key in its table, and values without a case fall to default and
 		/// do nothing. Most cases broadcast action_refresh with the same map, so a btn_type in it
 		/// stops the redraw when the category has changed meanwhile.
 		/// </summary>
 		private IEnumerator action_item_open_success_callback(Hashtable map)
		{
				switch ((int)map["call_back_status"]) {
						case 2://询问是否购买时候后使用道具 刷新整个页面
								MsgManager.Broadcast (MsgHelper.Action (DataManager.DIR_SHOP, "action_refresh"), map);
								break;
						case BtnCallBackStatus.NOT_BUY_NOT_USE://不购买不使用 并且更换皮肤  
								//播放更换皮肤时候的音效
								MusicManager.Play(Enum_Music.Open_Chest.ToString(),true);
								MsgManager.Broadcast (MsgHelper.Action (DataManager.DIR_SHOP, "action_refresh"), map);
								break;
						case BtnCallBackStatus.USE_NOT_BUY:
								MsgManager.Broadcast (MsgHelper.Action (DataManager.DIR_SHOP, "action_refresh"), map);
								// Every USE_NOT_BUY request above adds ChestDetailOpen, which this
								// cast needs.
								if ((bool)map ["ChestDetailOpen"]) {
										MsgManager.Broadcast (MsgHelper.Action (DataManager.DIR_SHOP, "action_refresh_chest_item"), map);
								}	
								break;
						case BtnCallBackStatus.PICK_USE_NOT_BUY:
								// After opening from the chest detail, having none of that chest
								// left returns to the list. Otherwise the list and the detail are
								// both refreshed.
								if (ItemModel.GetChestById (m_last_chest_id).m_own <= 0) {
										MsgManager.Broadcast (MsgHelper.Action (DataManager.DIR_SHOP, "action_items_chest_detail_back_btn"), new Hashtable ());
								} else {
										MsgManager.Broadcast (MsgHelper.Action (DataManager.DIR_SHOP, "action_refresh"), map);
										MsgManager.Broadcast (MsgHelper.Action (DataManager.DIR_SHOP, "action_refresh_chest_item"), map);
						
								}
								TipModel.AddTips (null);
								break;
						case BtnCallBackStatus.BUY_NOT_USE:
								MsgManager.Broadcast (MsgHelper.Action (DataManager.DIR_SHOP, "action_refresh"), map);
								MsgManager.Broadcast (MsgHelper.Action (DataManager.DIR_SHOP, "action_refresh_chest_item"), map);
								break;
						case BtnCallBackStatus.ACTION_QUEUE_EX:
								MusicManager.Play(Enum_Music.Open_Chest.ToString(),false);
								MsgManager.Broadcast (MsgHelper.Action (DataManager.DIR_SHOP, "action_refresh"), map);
								// Only the queue activation request adds function_type, and this
								// case is the only one that reads it.
								int function_type = (int)map["function_type"];
								string noticeText = string.Empty;
								if(function_type == ITEM_FUNCTION.ACTIVE_BUILDING_QUEUE_TYPE)
								{
									noticeText = DocmData.GetErrorDesc (10267);
								}else if(function_type == ITEM_FUNCTION.ACTIVE_RESEARCH_QUEUE_TYPE){
									noticeText = DocmData.GetErrorDesc (10268);
								}
								Hashtable err_param = new Hashtable();
								err_param.Add("content",noticeText);
								MsgManager.Broadcast (MsgHelper.Action(Const.DIR_ERROR,MsgHelper.ACTION_OPEN),err_param);
								break;
						// Status 8 comes from action_confirm_use_active_queue.
						case 8:
								TipModel.AddTips(null);					
								MsgManager.Broadcast (MsgHelper.Action(DataManager.DIR_SHOP,"action_refresh"),map);
								break;
						default:
								break;
				}
				yield break;
		}

		/// <summary>
		/// Opens the item in m_last_use_id with a blocking request. RenderView shows request_step 0
		/// before the request and 1 after it, whatever the outcome. On success the list refreshes,
		/// and the first entry in the server reward window table with the window get type and the
		/// equipment chest type opens RewardShow; later matches are ignored.
		/// </summary>
		private IEnumerator action_open_equipment_chest_callback(Hashtable map)
		{
				MdNetParam net_param = ItemModel.ItemUse(m_last_use_id,-1,-1,0,0,0);

				AddParam(map,"request_step",0);
				AddParam(map,"button",m_last_click_trans);
				RenderView(map);

				net_param.m_wait_time = WAIT_TIME_TINY;
				yield return StartCoroutine (NetProtocol.SyncRequest(net_param));

				AddParam(map,"request_step",1);
				AddParam(map,"button",m_last_click_trans);
				RenderView(map);

				int err_code = NetProtocol.GetErrCode(net_param,true);
				if (err_code == 0)
				{
						Hashtable tmp_param = new Hashtable ();
						tmp_param.Add ("need_re_pos",false);
						//装备箱子不需要位置信息
						MsgManager.Broadcast(MsgHelper.Action (DataManager.DIR_SHOP, MsgHelper.ACTION_REFRESH),tmp_param);

						DataTable svr_reward_window= DataManager.GetTable(DataManager.DIR_DATA_SVR_REWARD_WINDOW_NEW);
						//假如该节点的get_type是1（弹出面板）& type是15（设备箱购买后出现的面板效果）
						for (int i =0; i< svr_reward_window.m_data.list_count; i++) {
								JSONObject item = svr_reward_window.m_data[i];
								if(item ["get_type"].n1 == (int)ConstDefine.REWARD_STYLE_WINDOW && item ["type"].n1 == (int)REWARD_ICON_TYPE.REWARD_EQUIP_CHEST_TYPE){
										Hashtable tmp_reward_param = new Hashtable ();
										RewardShowBrief tmp_RewardShowBrief = RewardShowModel.ParseRewardShowBrief(item);
										tmp_reward_param.Add("reward_brief",tmp_RewardShowBrief);
										MsgManager.Broadcast(MsgHelper.Action("RewardShow", "action_open"),tmp_reward_param);
										break;
								}
						}
				}
		}

		/// <summary>
		/// Leaves the chest detail by rebuilding the list for the current tab and category.
		/// </summary>
		private IEnumerator action_items_chest_detail_back_btn(Hashtable map)
		{
				//刷新道具列表
				AddButtonParam (map);
				RenderView (map);
				yield return false;
		}

		private IEnumerator action_item_list_back_btn(Hashtable map)
		{
				// Closes this window by broadcasting its own close action.
				MsgManager.Broadcast (MsgHelper.Action(m_cur_plugin,MsgHelper.ACTION_CLOSE), null);
				yield return false;
		}

		/// <summary>
		/// Rebuilds the list for the current state. Dropped when the window is closed, or when the
		/// map carries a btn_type other than the current one; e.g. a reply sent while on
		/// SHOP_MISC_BUY that arrives after a switch to SHOP_CHEST_BUY.
		/// </summary>
		private IEnumerator action_refresh(Hashtable map)
		{
				if (m_is_window_closed )
				{
						yield break;
				}

				//接受返回协议是否需要刷新位置
				if(map.ContainsKey("btn_type")&&m_cur_btn_type!=(BUTTON_TYPE)map["btn_type"])
				{
						//返回的btn和当前btn不一致时
						yield break;
				}

				ClearParam(map);
				AddParam(map,"Tab",cur_tab);
				AddParam(map,"Button",cur_button);
				AddParam(map,"btn_type",m_cur_btn_type);
				AddParam(map, "chest_num", ItemModel.GetChestNum());

				// need_re_pos reaches the view only when the incoming map carries it.
				if(map.ContainsKey("need_re_pos"))
				{
						AddParam(map,"need_re_pos",(bool)map["need_re_pos"]);
				}

				// Unlike AddButtonParam, a tab that is neither 0 nor MY_ITEM logs an error and
				// adds no list.
				if ((int)cur_tab == 0)
				{
						List<Item> shop_item = ItemModel.GetShopItemList ((int)cur_button);
						AddParam (map,"shop_item",shop_item);
				}
				else if(cur_tab == ItemButton.TAB_TYPE.MY_ITEM)
				{
						List<PlayerItem> my_item = ItemModel.GetMyItemList((int)cur_button);
						AddParam(map,"my_item",my_item);
				}else{
					UnityEngine.Debug.LogError("[shop]cur_tab error!");
				}
				
				RenderView(map);
				
				yield return false;
		}

		/// <summary>
		/// Shared list setup for the category and back handlers: tab 0 lists shop items and any
		/// other tab lists owned items.
		/// </summary>
		private void AddButtonParam(Hashtable map){
				AddParam (map, "Tab", cur_tab);
				AddParam (map, "Button", cur_button);
				AddParam (map, "btn_type", m_cur_btn_type);
				AddParam (map, "chest_num", ItemModel.GetChestNum());
				
				if ((int)cur_tab == 0) {
						List<Item> shop_item = ItemModel.GetShopItemList ((int)cur_button);
						AddParam (map, "shop_item", shop_item);
				} else {
						List<PlayerItem> my_item = ItemModel.GetMyItemList ((int)cur_button);
						AddParam (map, "my_item", my_item);
				}
		}

		/// <summary>
		/// Opens the chest in m_last_chest_id from its detail. A pick-type chest opens
		/// ItemChestPick instead, and the ItemUse request built here is not sent. Otherwise it is
		/// sent, and PICK_USE_NOT_BUY makes the reply check whether any of that chest remain.
		/// </summary>
		private IEnumerator action_chest_open_btn(Hashtable map)
		{
				Transform button = (Transform)map ["button"];
				m_last_click_trans = button;

				Chest detail = ItemModel.GetChestById (m_last_chest_id);
				MdNetParam net_param = ItemModel.ItemUse (m_last_chest_id, -1, -1, 0, 0, 0);

				AddParam (map, "button", m_last_click_trans);
				AddParam (map, "last_select_id", m_last_chest_id);
				AddParam (map, "is_pick_chest",(detail.m_get_type == ConstDefine.ITEM_CHEST_GET_TYPE));
				RenderView (map);

				if (detail.m_get_type == ConstDefine.ITEM_CHEST_GET_TYPE) {
						Hashtable openPickChestUseInChest_param = new Hashtable ();
						openPickChestUseInChest_param.Add ("callback", MsgHelper.Action (DataManager.DIR_SHOP, "action_item_open_success_callback"));
						openPickChestUseInChest_param.Add ("item_id", m_last_chest_id);
					Hashtable openPickChestUseInChest_callback_param = new Hashtable ();
					openPickChestUseInChest_callback_param.Add ("call_back_status", 5);
					openPickChestUseInChest_param.Add ("callback_param", openPickChestUseInChest_callback_param);
					MsgManager.Broadcast (MsgHelper.Action ("ItemChestPick", "action_open"), openPickChestUseInChest_param);
					yield break;
				} else {
						net_param.m_wait_time = WAIT_TIME_TINY;
						Hashtable tmp = new Hashtable ();
						tmp.Add ("call_back_status", BtnCallBackStatus.PICK_USE_NOT_BUY);
						NetParamCtlModel.AsyncRequest (net_param, DataManager.DIR_SHOP, m_cur_btn_type, m_last_click_trans, MsgHelper.Action ("Shop", "action_item_open_success_callback"), tmp);
				}
				yield return false;
		}

		private IEnumerator action_chest_not_open_btn(Hashtable map)
		{
				yield return false;
		}


		/// <summary>
		/// Same threshold rule as action_buy_btn, applied to the sale price of the chest in
		/// m_last_chest_id: a price at or above the threshold asks first. No id travels with the
		/// callback because the callback reads m_last_chest_id.
		/// </summary>
		private IEnumerator action_chest_buy_btn(Hashtable map)
		{

				Transform button = (Transform)map["button"];
				m_last_click_trans = button;

				int priceStamina = ItemModel.GetChestById (m_last_chest_id).m_sale_price;
				if (priceStamina >= DataUtil.GetConsumeRemind()) {
					string call_back = MsgHelper.Action("Shop","action_chest_buy_btn_callback");
					string lackText = DocmData.GetLabel(16022);
					MdUtil.ConsumeRemind(call_back,lackText);
					yield break;
				}

				MsgManager.Broadcast (MsgHelper.Action ("Shop", "action_chest_buy_btn_callback"), new Hashtable());
				yield break;
		}

		/// <summary>
		/// Buys one chest. BUY_NOT_USE makes the reply refresh both the list and the chest detail.
		/// </summary>
		private IEnumerator action_chest_buy_btn_callback(Hashtable map)
		{
	
				Chest detail = ItemModel.GetChestById (m_last_chest_id);
				MdNetParam net_param = ItemModel.ItemBuy (m_last_chest_id);
				AddParam (map, "request_step", 0);
				AddParam (map, "button", m_last_click_trans);
				AddParam (map, "last_select_id", m_last_chest_id);
				RenderView (map);
				net_param.m_wait_time = WAIT_TIME_TINY;
				
				Hashtable tmp = new Hashtable ();
				tmp.Add ("call_back_status", BtnCallBackStatus.BUY_NOT_USE);
				NetParamCtlModel.AsyncRequest (net_param, DataManager.DIR_SHOP, m_cur_btn_type, m_last_click_trans, MsgHelper.Action ("Shop", "action_item_open_success_callback"), tmp);
				yield return false;
		}
		
		private IEnumerator UserItem(int id)
		{
				yield return false;
		}


		/// <summary>
		/// Runs from the NeedConfirm dialog and uses the item remembered in m_last_use_id. The
		/// reply goes straight to action_refresh instead of action_item_open_success_callback.
		/// </summary>
		private IEnumerator action_confirm_use(Hashtable map)
		{
				//刷新页面
				if(m_last_use_id >= 0){
					MdNetParam net_param = ItemModel.ItemUse(m_last_use_id,-1,-1,0,0,0);
					AddParam(map,"button",m_last_click_trans);
					AddParam(map,"last_select_id",m_last_use_id);
					RenderView(map);
					net_param.m_wait_time = WAIT_TIME_TINY;
					NetParamCtlModel.AsyncRequest (net_param, DataManager.DIR_SHOP, m_cur_btn_type, m_last_click_trans, MsgHelper.Action (DataManager.DIR_SHOP, "action_refresh"));
				}	
				m_last_use_id = -1;
				yield break;
		}

		/// <summary>
		/// Runs from the queue confirm dialog. The queue type is rederived from the item's function
		/// type as in action_use_btn, and status 8 makes the reply add tips and refresh.
		/// </summary>
		private IEnumerator action_confirm_use_active_queue(Hashtable map)
		{
				//刷新页面
				if(m_last_use_id >= 0){
							Item use_item = ItemModel.GetItemById(m_last_use_id);
							int exQueueType = use_item.m_function_type == ITEM_FUNCTION.ACTIVE_BUILDING_QUEUE_TYPE?1:
									2;
							MdNetParam net_param = PlayerModel.RequestAcitveExQueue(exQueueType,m_last_use_id);
							AddParam(map,"button",m_last_click_trans);
							AddParam(map,"last_select_id",m_last_use_id);
							RenderView(map);
							net_param.m_wait_time = WAIT_TIME_TINY;
							Hashtable pop_param = new Hashtable ();
							pop_param.Add ("call_back_status",8);
							NetParamCtlModel.AsyncRequest (net_param, DataManager.DIR_SHOP, m_cur_btn_type, m_last_click_trans, MsgHelper.Action ("Shop", "action_item_open_success_callback"), pop_param);
							}	
				m_last_use_id = -1;
				yield break;
		}

		/// <summary>
		/// Runs from the kill potion dialog and sends RequestDragonSuicide with POTION_OPT_TYPE_USE
		/// for the remembered potion; the reply goes straight to action_refresh.
		/// </summary>
		private IEnumerator action_confirm_use_kill_potion(Hashtable map)
		{
				//刷新页面
				if(m_last_use_id >= 0){
						MdNetParam net_param = DragonModel.RequestDragonSuicide(m_last_use_id,DragonModel.POTION_OPT_TYPE_USE);
						AddParam(map,"button",m_last_click_trans);
						AddParam(map,"last_select_id",m_last_use_id);
						RenderView(map);
						net_param.m_wait_time = WAIT_TIME_TINY;
						NetParamCtlModel.AsyncRequest (net_param, DataManager.DIR_SHOP, m_cur_btn_type, m_last_click_trans, MsgHelper.Action (DataManager.DIR_SHOP, "action_refresh"));
				}	
				m_last_use_id = -1;
				yield break;
		}


}
