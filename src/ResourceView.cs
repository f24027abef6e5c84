/*
 * Runs the resource window, which has five tabs for ids 0 to 4 (gold, food, wood, stone and iron
 * through IdToString) and an item list for the selected tab. view_open sets the tab icons, takes
 * the request's button type and broadcasts Resource action_refresh. view_refresh then enables the
 * tabs, shows owned amounts or the surplus against requirements, selects a tab and broadcasts that
 * tab's action. The tab views and view_reverse_order_btn rebuild the rows from an item list. Use
 * and buy gray the window and swap the pressed button for a loading object stored under
 * m_cur_btn_type, which view_reset_btn undoes when a matching SeqType arrives.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using ICSharpCode.SharpZipLib.Zip;

public class ResourceView : WindowBaseView
{
	private UIPlayTween play_tween;

	/// <summary>
	/// The button type of the current request. It keys m_load_list, decides graying in SetGrayBtn,
	/// and filters refreshes and button resets.
	/// </summary>
	private BUTTON_TYPE m_cur_btn_type;

	private InstantianObjList m_resource_item_list = new InstantianObjList();

	private ButtonGroup resource_group_btn = new ButtonGroup();

	/// <summary>
	/// Loading objects shown in place of pressed buttons, with at most one per button type because
	/// entries are added with Dictionary.Add.
	/// </summary>
	private Dictionary<BUTTON_TYPE, GameObject> m_load_list = new Dictionary<BUTTON_TYPE, GameObject>();

	private List<ResourceItemBrief> m_resource_list = new List<ResourceItemBrief>();

	/// <summary>
	/// The selected tab's items, indexed in step with m_refresh_trans_list when rows are filled.
	/// </summary>
	private List<Item> m_resource_item_info_list = new List<Item>();

	/// <summary>
	/// Maps a resource id to its required amount. Tabs with an entry show surplus or shortfall
	/// instead of the owned amount.
	/// </summary>
	private Dictionary<int, long> m_require_dic = new Dictionary<int, long>();

	private List<Item> m_boost_item_list = new List<Item>();

	private ResourceItemBrief m_brief;

	private List<Transform> m_refresh_trans_list = new List<Transform>();

	public override void view_init(Hashtable map)
	{
		play_tween = m_trans.GetComponent<UIPlayTween>();
		m_ui_container.Prepare(new string[]
		{
			"food_tab", 
			"iron_tab", 
			"stone_tab", 
			"wood_tab", 
			"gold_tab", 
			"resource_list_panel", 
			"full_screen_window_frame"
		});
		this.m_resource_item_list.Init(base.m_ui_container["resource_list_panel"].transform, base.m_ui_container["resource_list_root"].transform, null, 182f, 0f, 1, InstantianObjList.ScrollDirection.Vertical, false);
		this.resource_group_btn.InitGroup(UiUtil.GetEnumColor(58), UiUtil.GetEnumColor(58));
		// Buttons are added in food, wood, stone, iron, gold order, which differs from the id
		// order used by IdToString.
		this.resource_group_btn.AddButtonInGroup(this.m_ui_container["food_tab"].transform);
		this.resource_group_btn.AddButtonInGroup(this.m_ui_container["wood_tab"].transform);
		this.resource_group_btn.AddButtonInGroup(this.m_ui_container["stone_tab"].transform);
		this.resource_group_btn.AddButtonInGroup(this.m_ui_container["iron_tab"].transform);
		this.resource_group_btn.AddButtonInGroup(this.m_ui_container["gold_tab"].transform);
	}

	public override IEnumerator view_open(Hashtable map)
	{
		Util.SetActive(this.m_trans, true);
		this.play_tween.Play(true);
		Hashtable hashtable = new Hashtable();
		hashtable.Add("re_pos", true);
		// Gold uses icon index 0 and food to iron use 1 to 4, matching the ids in IdToString.
		this.m_ui_container["food_tab"]["icon_sp"].icon = DataUtil.GetIconName(ICON_TYPE.RESOURCE_MIN_ICON, 1);
		this.m_ui_container["wood_tab"]["icon_sp"].icon = DataUtil.GetIconName(ICON_TYPE.RESOURCE_MIN_ICON, 2);
		this.m_ui_container["stone_tab"]["icon_sp"].icon = DataUtil.GetIconName(ICON_TYPE.RESOURCE_MIN_ICON, 3);
		this.m_ui_container["iron_tab"]["icon_sp"].icon = DataUtil.GetIconName(ICON_TYPE.RESOURCE_MIN_ICON, 4);
		this.m_ui_container["gold_tab"]["icon_sp"].icon = DataUtil.GetIconName(ICON_TYPE.RESOURCE_MIN_ICON, 0);
		// btn_type must be an int in the map. It becomes the current request type before load
		// animations are cleared and a refresh with re_pos true is requested.
		this.m_cur_btn_type = (BUTTON_TYPE)((int)map["btn_type"]);
		NetParamCtlModel.CleanLoadAnim(this.m_load_list, BUTTON_TYPE.NONE);
		MsgManager.Broadcast(MsgHelper.Action("Resource", "action_refresh"), hashtable);
		yield break;
	}

	/// <summary>
	/// Reads recource_list_brief, recource_id_list, require_dic, re_pos and resource_id from the
	/// map; btn_type is optional.
	/// </summary>
	private IEnumerator view_refresh(Hashtable map)
	{
		ResourceListBrief recource_list_brief = (ResourceListBrief)map["recource_list_brief"];
		List<int> recource_id_list = (List<int>)map["recource_id_list"];
		this.m_require_dic = (Dictionary<int, long>)map["require_dic"];
		// Ids 0 to 4 cover all five tabs. A tab whose id is in recource_id_list becomes clickable,
		// and every other tab is set to its not-click state.
		for (int i = 0; i <= 4; i++)
		{
			string text = this.IdToString(i);
			if (recource_id_list.Contains(i))
			{
				this.m_ui_container[text]["can_click_status"].SetTab();
				this.m_ui_container[text].clickable = true;
			}
			else
			{
				this.m_ui_container[text]["not_click_status"].SetTab();
				this.m_ui_container[text].clickable = false;
			}
		}
		int num = recource_id_list[0];
		string text2 = string.Empty;
		for (int i = 0; i <= 4; i++)
		{
			text2 = this.IdToString(i);
			UITransform uITransform = this.m_ui_container["btn_group"][text2];
			if (!recource_id_list.Contains(i))
			{
				uITransform.active = false;
			}
			else
			{
				long own = 0L;
				// The owned amount comes from the first brief with this id; if none matches it
				// stays 0.
				using (List<ResourceItemBrief>.Enumerator enumerator = recource_list_brief.m_resource_list.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						ResourceItemBrief this_brief = enumerator.Current;
						if (this_brief.m_id == i)
						{
							own = this_brief.m_own;
							break;
						}
					}
				}
				// Example: owning 1500 with 1000 required writes "+" followed by 500 in
				// Util.LongValueToString form on both tab labels, and owning 800 writes "-"
				// followed by 200. Equal amounts count as surplus and get the "+" prefix.
				if (this.m_require_dic.ContainsKey(i))
				{
					if (own >= this.m_require_dic[i])
					{
						uITransform["tab_unselect_bg"]["Label"].text = "+" + Util.LongValueToString(own - this.m_require_dic[i], 1, 0L);
						uITransform["tab_selected_bg"]["Label"].text = "+" + Util.LongValueToString(own - this.m_require_dic[i], 1, 0L);
					}
					else
					{
						uITransform["tab_unselect_bg"]["Label"].text = "-" + Util.LongValueToString(this.m_require_dic[i] - own, 1, 0L);
						uITransform["tab_selected_bg"]["Label"].text = "-" + Util.LongValueToString(this.m_require_dic[i] - own, 1, 0L);
					}
				}
				else
				{
					uITransform["tab_unselect_bg"]["Label"].text = Util.LongValueToString(own, 1, 0L);
					uITransform["tab_selected_bg"]["Label"].text = Util.LongValueToString(own, 1, 0L);
				}
			}
		}
		// UpdateResourceColor must run after the labels are written, because it reads their sign.
		bool re_pos = (bool)map["re_pos"];
		int resource_tab_id = (int)map["resource_id"];
		this.resource_group_btn.ClickOnObject(this.m_ui_container[this.IdToString(resource_tab_id)].transform);
		this.UpdateResourceColor();
		// A refresh tagged with a btn_type other than the current one still updates the tabs, but
		// stops before the item list is reloaded.
		if (map.ContainsKey("btn_type"))
		{
			BUTTON_TYPE bUTTON_TYPE = (BUTTON_TYPE)((int)map["btn_type"]);
			if (bUTTON_TYPE != this.m_cur_btn_type)
			{
				yield break;
			}
		}
		Hashtable hashtable = new Hashtable();
		hashtable.Add("re_pos", re_pos);
		// Broadcasts the Resource action for the selected tab, passing re_pos on. Ids outside 0 to
		// 4 send nothing.
		switch (resource_tab_id)
		{
		case 0:
			MsgManager.Broadcast(MsgHelper.Action("Resource", "action_gold_tab"), hashtable);
			break;
		case 1:
			MsgManager.Broadcast(MsgHelper.Action("Resource", "action_food_tab"), hashtable);
			break;
		case 2:
			MsgManager.Broadcast(MsgHelper.Action("Resource", "action_wood_tab"), hashtable);
			break;
		case 3:
			MsgManager.Broadcast(MsgHelper.Action("Resource", "action_stone_tab"), hashtable);
			break;
		case 4:
			MsgManager.Broadcast(MsgHelper.Action("Resource", "action_iron_tab"), hashtable);
			break;
		}
		yield break;
	}

	private string IdToString(int id)
	{
		string result = string.Empty;
		switch (id)
		{
		case 0:
			result = "gold_tab";
			break;
		case 1:
			result = "food_tab";
			break;
		case 2:
			result = "wood_tab";
			break;
		case 3:
			result = "stone_tab";
			break;
		case 4:
			result = "iron_tab";
			break;
		}
		return result;
	}

	public override IEnumerator view_close(Hashtable map)
	{
		if (this.play_tween != null)
		{
			this.play_tween.Play(false);
		}
		else
		{
			Util.SetActive(this.m_trans, false);
		}
		yield break;
	}

	/// <summary>
	/// Styles the labels of active tabs only. With a requirement, the sign written by view_refresh
	/// picks green for "+" or red for "-", both at font size 24. Without one, the selected label
	/// becomes light yellow and the unselected label yellow. Only the unselected label is read to
	/// decide.
	/// </summary>
	private void UpdateResourceColor()
	{
		for (int i = 0; i <= 4; i++)
		{
			string name = this.IdToString(i);
			UITransform uITransform = this.m_ui_container["btn_group"][name];
			if (uITransform.active)
			{
				if (this.m_require_dic.ContainsKey(i))
				{
					string label = UiUtil.GetLabel(uITransform["tab_unselect_bg"]["Label"].transform);
					if (label.StartsWith("+"))
					{
						UiUtil.SetLabelStyle(uITransform["tab_selected_bg"]["Label"].transform, LabelStyle.Green22BOutline);
						UiUtil.SetLabelStyle(uITransform["tab_unselect_bg"]["Label"].transform, LabelStyle.Green22BOutline);
						uITransform["tab_selected_bg"]["Label"].fnt_size = 24;
						uITransform["tab_unselect_bg"]["Label"].fnt_size = 24;
					}
					else if (label.StartsWith("-"))
					{
						UiUtil.SetLabelStyle(uITransform["tab_selected_bg"]["Label"].transform, LabelStyle.Red22BOutline);
						UiUtil.SetLabelStyle(uITransform["tab_unselect_bg"]["Label"].transform, LabelStyle.Red22BOutline);
						uITransform["tab_selected_bg"]["Label"].fnt_size = 24;
						uITransform["tab_unselect_bg"]["Label"].fnt_size = 24;
					}
				}
				else
				{
					UiUtil.SetLabelStyle(uITransform["tab_selected_bg"]["Label"].transform, LabelStyle.LightYellow24BOutline);
					UiUtil.SetLabelStyle(uITransform["tab_unselect_bg"]["Label"].transform, LabelStyle.Yellow24BOutline);
				}
			}
		}
	}

	/// <summary>
	/// Fills one row from item idx. The item's id and price, built with Util.AddParam, are put in
	/// front of the row's current name. Then the title, icon, description and owned count are set.
	/// </summary>
	private void SetResourceItemValue(Transform trans, int idx)
	{
		trans.name = Util.AddParam(this.m_resource_item_info_list[idx].m_id) + Util.AddParam(this.m_resource_item_info_list[idx].m_price) + trans.name;
		this.m_ui_container[trans]["title_lb"].text = this.m_resource_item_info_list[idx].m_name;
		this.m_ui_container[trans]["icon_sp"].icon = this.m_resource_item_info_list[idx].m_icon_name;
		this.m_ui_container[trans]["resource_desc"].text = this.m_resource_item_info_list[idx].m_desc;
		this.m_ui_container[trans]["own_desc"].text = DocmData.GetEscLabel(11003, Util.LongValueToCommaString(this.m_resource_item_info_list[idx].m_own));
		// Owned items show the use state. Unowned items show the buy state with their gem price
		// when m_is_show is set, and the cannot-use state otherwise.
		if (this.m_resource_item_info_list[idx].m_own > 0L)
		{
			this.m_ui_container[trans]["use_status"].SetTab();
		}
		else if (this.m_resource_item_info_list[idx].m_is_show)
		{
			this.m_ui_container[trans]["buy_status"].SetTab();
			this.m_ui_container[trans]["gem_num"].text = Util.LongValueToCommaString(this.m_resource_item_info_list[idx].m_price);
		}
		else
		{
			this.m_ui_container[trans]["cant_use_status"].SetTab();
		}
		// Graying is applied per row, so rows built while a request is pending match the rest of
		// the window.
		RestoreGrayColor[] componentsInChildren = trans.GetComponentsInChildren<RestoreGrayColor>();
		this.SetGrayBtn(componentsInChildren);
	}

	/// <summary>
	/// Grays every given component while a request of the current button type is pending, and
	/// restores them all otherwise.
	/// </summary>
	private void SetGrayBtn(RestoreGrayColor[] grays)
	{
		if (NetParamCtlModel.IsWaitingForReq(this.m_cur_btn_type))
		{
			foreach (RestoreGrayColor restoreGrayColor in grays)
			{
				restoreGrayColor.SetGray();
			}
		}
		else
		{
			foreach (RestoreGrayColor restoreGrayColor2 in grays)
			{
				restoreGrayColor2.Reset();
			}
		}
	}

	/// <summary>
	/// Applies a re-sorted item list. The order button shows the descend sprite when is_desc_order
	/// is true, and every row is rebuilt with the repositioning flag set to true. Tab label colors
	/// are not touched here.
	/// </summary>
	private void view_reverse_order_btn(Hashtable map)
	{
		bool flag = (bool)map["is_desc_order"];
		this.m_ui_container["reverse_order_btn"].sprite = ((!flag) ? "dark_ascend_btn" : "dark_descend_btn");
		this.m_resource_item_info_list = (List<Item>)map["item_list"];
		this.m_refresh_trans_list.Clear();
		this.m_resource_item_list.GopInstantiate(this.m_resource_item_info_list.Count, ref this.m_refresh_trans_list, true, false, null);
		int i = 0;
		int count = this.m_resource_item_info_list.Count;
		while (i < count)
		{
			this.SetResourceItemValue(this.m_refresh_trans_list[i], i);
			i++;
		}
	}

	/// <summary>
	/// Each tab view follows the same steps and differs only in the tab it selects. It clears load
	/// animations, selects the tab, takes the new item list and button type, sets the order sprite,
	/// rebuilds the rows with re_pos, and then restyles the tab labels.
	/// </summary>
	private IEnumerator view_food_tab(Hashtable map)
	{
		NetParamCtlModel.CleanLoadAnim(this.m_load_list, BUTTON_TYPE.NONE);
		this.resource_group_btn.ClickOnObject(this.m_ui_container["food_tab"].transform);
		this.m_resource_item_info_list = (List<Item>)map["item_list"];
		// The button type is replaced before rows are built, so SetGrayBtn checks pending requests
		// for the new type.
		this.m_cur_btn_type = (BUTTON_TYPE)((int)map["btn_type"]);
		bool is_desc = (bool)map["is_desc_order"];
		this.m_ui_container["reverse_order_btn"].sprite = ((!is_desc) ? "dark_ascend_btn" : "dark_descend_btn");
		bool re_pos = (bool)map["re_pos"];
		this.m_refresh_trans_list.Clear();
		// Rows are indexed up to the item count, so GopInstantiate must leave at least that many
		// transforms in the buffer.
		this.m_resource_item_list.GopInstantiate(this.m_resource_item_info_list.Count, ref this.m_refresh_trans_list, re_pos, false, null);
		int i = 0;
		int count = this.m_resource_item_info_list.Count;
		while (i < count)
		{
			this.SetResourceItemValue(this.m_refresh_trans_list[i], i);
			i++;
		}
		this.UpdateResourceColor();
		yield break;
	}

	private IEnumerator view_iron_tab(Hashtable map)
	{
		NetParamCtlModel.CleanLoadAnim(this.m_load_list, BUTTON_TYPE.NONE);
		this.resource_group_btn.ClickOnObject(this.m_ui_container["iron_tab"].transform);
		this.m_resource_item_info_list = (List<Item>)map["item_list"];
		this.m_cur_btn_type = (BUTTON_TYPE)((int)map["btn_type"]);
		bool is_desc = (bool)map["is_desc_order"];
		this.m_ui_container["reverse_order_btn"].sprite = ((!is_desc) ? "dark_ascend_btn" : "dark_descend_btn");
		bool re_pos = (bool)map["re_pos"];
		this.m_refresh_trans_list.Clear();
		this.m_resource_item_list.GopInstantiate(this.m_resource_item_info_list.Count, ref this.m_refresh_trans_list, re_pos, false, null);
		int i = 0;
		int count = this.m_resource_item_info_list.Count;
		while (i < count)
		{
			this.SetResourceItemValue(this.m_refresh_trans_list[i], i);
			i++;
		}
		this.UpdateResourceColor();
		yield break;
	}

	private IEnumerator view_stone_tab(Hashtable map)
	{
		NetParamCtlModel.CleanLoadAnim(this.m_load_list, BUTTON_TYPE.NONE);
		this.resource_group_btn.ClickOnObject(this.m_ui_container["stone_tab"].transform);
		this.m_resource_item_info_list = (List<Item>)map["item_list"];
		this.m_cur_btn_type = (BUTTON_TYPE)((int)map["btn_type"]);
		bool is_desc = (bool)map["is_desc_order"];
		this.m_ui_container["reverse_order_btn"].sprite = ((!is_desc) ? "dark_ascend_btn" : "dark_descend_btn");
		bool re_pos = (bool)map["re_pos"];
		this.m_refresh_trans_list.Clear();
		this.m_resource_item_list.GopInstantiate(this.m_resource_item_info_list.Count, ref this.m_refresh_trans_list, re_pos, false, null);
		int i = 0;
		int count = this.m_resource_item_info_list.Count;
		while (i < count)
		{
			this.SetResourceItemValue(this.m_refresh_trans_list[i], i);
			i++;
		}
		this.UpdateResourceColor();
		yield break;
	}

	private IEnumerator view_wood_tab(Hashtable map)
	{
		NetParamCtlModel.CleanLoadAnim(this.m_load_list, BUTTON_TYPE.NONE);
		this.resource_group_btn.ClickOnObject(this.m_ui_container["wood_tab"].transform);
		this.m_resource_item_info_list = (List<Item>)map["item_list"];
		this.m_cur_btn_type = (BUTTON_TYPE)((int)map["btn_type"]);
		bool is_desc = (bool)map["is_desc_order"];
		this.m_ui_container["reverse_order_btn"].sprite = ((!is_desc) ? "dark_ascend_btn" : "dark_descend_btn");
		bool re_pos = (bool)map["re_pos"];
		this.m_refresh_trans_list.Clear();
		this.m_resource_item_list.GopInstantiate(this.m_resource_item_info_list.Count, ref this.m_refresh_trans_list, re_pos, false, null);
		int i = 0;
		int count = this.m_resource_item_info_list.Count;
		while (i < count)
		{
			this.SetResourceItemValue(this.m_refresh_trans_list[i], i);
			i++;
		}
		this.UpdateResourceColor();
		yield break;
	}

	private IEnumerator view_gold_tab(Hashtable map)
	{
		NetParamCtlModel.CleanLoadAnim(this.m_load_list, BUTTON_TYPE.NONE);
		this.resource_group_btn.ClickOnObject(this.m_ui_container["gold_tab"].transform);
		this.m_resource_item_info_list = (List<Item>)map["item_list"];
		this.m_cur_btn_type = (BUTTON_TYPE)((int)map["btn_type"]);
		bool is_desc = (bool)map["is_desc_order"];
		this.m_ui_container["reverse_order_btn"].sprite = ((!is_desc) ? "dark_ascend_btn" : "dark_descend_btn");
		bool re_pos = (bool)map["re_pos"];
		this.m_refresh_trans_list.Clear();
		this.m_resource_item_list.GopInstantiate(this.m_resource_item_info_list.Count, ref this.m_refresh_trans_list, re_pos, false, null);
		int i = 0;
		int count = this.m_resource_item_info_list.Count;
		while (i < count)
		{
			this.SetResourceItemValue(this.m_refresh_trans_list[i], i);
			i++;
		}
		this.UpdateResourceColor();
		yield break;
	}

	/// <summary>
	/// Use and buy both lead to the same graying and loading step.
	/// </summary>
	private void view_use_btn(Hashtable map)
	{
		this.SetBtnGrayRequest(map);
	}

	private void view_buy_btn_callback(Hashtable map)
	{
		this.SetBtnGrayRequest(map);
	}

	/// <summary>
	/// Grays every RestoreGrayColor under the window and hides the pressed button. It then puts a
	/// loading object at the button's local position in the same parent, sized from the button's
	/// bounds, and records it under the current button type.
	/// </summary>
	private void SetBtnGrayRequest(Hashtable map)
	{
		Transform transform = (Transform)map["button"];
		RestoreGrayColor[] componentsInChildren = this.m_trans.GetComponentsInChildren<RestoreGrayColor>();
		foreach (RestoreGrayColor restoreGrayColor in componentsInChildren)
		{
			restoreGrayColor.SetGray();
		}
		Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(transform);
		this.m_ui_container[transform].active = false;
		GameObject value = UiUtil.LoadWeadLoad(this.m_ui_container[transform].parent, transform.localPosition, bounds);
		// Dictionary.Add throws on a duplicate key, so this step depends on CleanLoadAnim removing
		// any earlier entry for the current type.
		NetParamCtlModel.CleanLoadAnim(this.m_load_list, this.m_cur_btn_type);
		this.m_load_list.Add(this.m_cur_btn_type, value);
	}

	/// <summary>
	/// Handles the end of a request. Gray components are restored and the button is shown again
	/// only when the SeqType's type equals the current button type. The loading object for that
	/// type is cleared in every case.
	/// </summary>
	private IEnumerator view_reset_btn(Hashtable map)
	{
		SeqType seq = (SeqType)map["type"];
		if (this.m_cur_btn_type == seq.m_type)
		{
			// The false argument leaves inactive components out, so rows that are hidden at this
			// moment keep their gray state.
			RestoreGrayColor[] componentsInChildren = this.m_trans.GetComponentsInChildren<RestoreGrayColor>(false);
			foreach (RestoreGrayColor restoreGrayColor in componentsInChildren)
			{
				restoreGrayColor.Reset();
			}
			if (seq.m_btn != null)
			{
				this.m_ui_container[seq.m_btn].active = true;
			}
		}
		NetParamCtlModel.CleanLoadAnim(this.m_load_list, seq.m_type);
		yield break;
	}
}
