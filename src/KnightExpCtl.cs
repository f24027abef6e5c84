/*
 * Controls the knight experience window: it fetches a knight's detail and experience item list
 * from KnightModel, adds them to the parameter table and passes it to RenderView. The use and
 * buy-and-use buttons send item requests through NetParamCtlModel with action_knight_exp_update as
 * the completion action, and that handler reopens the window with re_pos false. m_window_active
 * separates a fresh open, which resets the sort to ascending, from a refresh while open, which
 * keeps it. Buying keeps the chosen item id in m_cur_select_id between the button and its
 * callback.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;


public class KnightExpCtl : WindowBaseCtl {

	/// <summary>
	/// Set in action_open, and every button handler reads it, so they rely on the window having
	/// been opened with a knight_id.
	/// </summary>
	private KnightDetail m_knight_detail;
	/// <summary>
	/// Message broadcast when the window closes, and carried through refresh reopens so it is not
	/// lost.
	/// </summary>
	private string m_upgrade_callback;
	private BUTTON_TYPE m_cur_btn_type;
	private bool m_window_active = false;
	private bool m_is_desc_order;
	/// <summary>
	/// Item id parsed by action_buy_use_btn and read back in action_buy_use_btn_callback after any
	/// reminder dialog.
	/// </summary>
	private int m_cur_select_id;

	public override IEnumerator action_init(Hashtable hash_param)
	{
		yield return StartCoroutine(base.action_init(hash_param));
		// Registers the update and reset handlers under their ASY_REQ_PREFIX message names so the
		// private actions below can be reached by message.
		MsgManager.AddListener(Const.ASY_REQ_PREFIX + MsgHelper.Action("KnightExp", "action_knight_exp_update"), MsgHelper.Action("KnightExp", "action_knight_exp_update"), false);
		MsgManager.AddListener(Const.ASY_REQ_PREFIX + MsgHelper.Action("KnightExp", "action_reset_btn"), MsgHelper.Action("KnightExp", "action_reset_btn"), false);
	}

	public override IEnumerator action_open(Hashtable hash_param)
	{
		yield return StartCoroutine(base.action_open(hash_param));
		// Only a fresh open resets the order; a reopen from action_knight_exp_update happens while
		// the flag is true and keeps the user's order.
		if (!m_window_active)
		{
			m_is_desc_order = false;
		}
		m_cur_btn_type = BUTTON_TYPE.KNIGHT_EXP;
		m_window_active = true;

		// Without a knight id the window object is deactivated and nothing is rendered.
		if (!hash_param.ContainsKey("knight_id"))
		{
			Util.SetActive(gameObject, false);
			yield break;
		}
		int knight_id = (int)hash_param["knight_id"];
		// Cleared on every open so a callback from an earlier open is not broadcast unless it is
		// passed in again.
		m_upgrade_callback = string.Empty;
		if (hash_param.ContainsKey("upgrade_callback"))
		{
			m_upgrade_callback = (string)hash_param["upgrade_callback"];
		}
		bool re_pos = true;
		// re_pos defaults to true; the refresh path passes false.
		if (hash_param.ContainsKey("re_pos"))
		{
			re_pos = (bool)hash_param["re_pos"];
		}
		m_knight_detail = KnightModel.GetKnightDetail(knight_id);

		List<Item> item_list = KnightModel.GetExpItemList(knight_id, m_is_desc_order);

		AddParam(hash_param, "knight_item_list", item_list);
		AddParam(hash_param, "knight_detail", m_knight_detail);
		AddParam(hash_param, "re_pos", re_pos);
		AddParam(hash_param, "is_desc_order", m_is_desc_order);
		RenderView(hash_param);
	}

	public override IEnumerator action_close(Hashtable hash_param)
	{
		yield return StartCoroutine(base.action_close(hash_param));
		m_window_active = false;
		// The callback is broadcast once with null parameters, and only when one was supplied.
		if (!string.IsNullOrEmpty(m_upgrade_callback))
		{
			MsgManager.Broadcast(m_upgrade_callback, null);
		}
		RenderView(hash_param);
	}

	public IEnumerator action_back_btn(Hashtable hash_param)
	{
		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), null);
		yield break;
	}


	private IEnumerator action_reverse_order_btn(Hashtable hash_param)
	{
		// Flips the order and fetches the list again for the same knight, adding only the list and
		// the order flag to the table.
		m_is_desc_order = !m_is_desc_order;
		List<Item> item_list = KnightModel.GetExpItemList(m_knight_detail.m_id, m_is_desc_order);

		AddParam(hash_param, "knight_item_list", item_list);
		AddParam(hash_param, "is_desc_order", m_is_desc_order);
		RenderView(hash_param);
		yield break;
	}

	public IEnumerator action_use_btn(Hashtable hash_param)
	{
		// A knight that cannot level up gets error 10208 and no request is sent.
		if (!m_knight_detail.m_can_level_up)
		{
			SetErrorWindow(DocmData.GetErrorDesc(10208));
			yield break;
		}
		Transform  item_trans = (Transform)hash_param["button"];
		// The list row is four parents above the button, and its name starts with a parameter list
		// whose first entry is the item id that KnightExpView.SetExpItem prefixed.
		Transform list_item_trans = item_trans.parent.parent.parent.parent;
		List<string> str_list = Util.GetParamList(list_item_trans.name);
		int id = int.Parse(str_list[0]);
		MdNetParam param = ItemModel.ItemUse(id, m_knight_detail.m_id, -1, 0, 0, 0);
		AddParam(hash_param, "button", item_trans);
		// Passes the pressed button on to the view before the request goes out.
		RenderView(hash_param);
		param.m_wait_time = 0.9f;
		Hashtable map = new Hashtable();

		// When the request completes, action_knight_exp_update is the action it triggers.
		NetParamCtlModel.AsyncRequest(param, "KnightExp", m_cur_btn_type, item_trans, MsgHelper.Action("KnightExp", "action_knight_exp_update"), map, string.Empty);
	}

	public IEnumerator action_buy_use_btn(Hashtable hash_param)
	{
		if (!m_knight_detail.m_can_level_up)
		{
			SetErrorWindow(DocmData.GetErrorDesc(10208));
			yield break;
		}

		Transform  trans = (Transform)hash_param["button"];
		trans = trans.parent.parent.parent.parent;
		List<string> str_list = Util.GetParamList(trans.name);
		m_cur_select_id = int.Parse(str_list[0]);

		Hashtable map = new Hashtable();
		map.Add("button", (Transform)hash_param["button"]);
		// An item priced below the consume reminder threshold goes straight to the callback with
		// the same map, and any other price first shows the reminder dialog with that callback.
		if (ItemModel.GetItemNowPrice(m_cur_select_id) < DataUtil.GetConsumeRemind())
		{
			MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_buy_use_btn_callback"), map);
			yield break;
		}
		string call_back = MsgHelper.Action(m_cur_plugin, "action_buy_use_btn_callback");
		string content = DocmData.GetLabel(16023);
		MdUtil.ConsumeRemind(call_back, content, map);
		yield return false;
	}

	public IEnumerator action_buy_use_btn_callback(Hashtable hash_param)
	{
		// The price is read again when the callback runs, not when the button was pressed.
		int price = ItemModel.GetItemNowPrice(m_cur_select_id);
		MdNetParam param = ItemModel.ItemBuyUse(m_cur_select_id, price, m_knight_detail.m_id, -1, 0, 0, 0);
		AddParam(hash_param, "button", (Transform)hash_param["button"]);
		RenderView(hash_param);
		param.m_wait_time = 0.9f;
		Hashtable map = new Hashtable();
		NetParamCtlModel.AsyncRequest(param, "KnightExp", m_cur_btn_type, (Transform)hash_param["button"], MsgHelper.Action("KnightExp", "action_knight_exp_update"), map, string.Empty);
		yield break;
	}

	private void SetErrorWindow (string content, int status = 0) {
		Hashtable map = new Hashtable();
		map.Add("status", status);
		map.Add("content", content);
		MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), map);
	}

	private IEnumerator action_knight_exp_update(Hashtable hash_param)
	{
		// Refreshes only while both this controller's flag and WindowManager report the window
		// active, reopening with re_pos false and the same upgrade callback.
		if (m_window_active && WindowManager.GetActive("KnightExp"))
		{
			Hashtable map = new Hashtable();
			map.Add("knight_id", m_knight_detail.m_id);
			map.Add("re_pos", false);
			if (!string.IsNullOrEmpty(m_upgrade_callback))
			{
				map.Add("upgrade_callback", m_upgrade_callback);
			}
			MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_open"), map);
		}
		yield break;
	}

	private IEnumerator action_reset_btn(Hashtable map)
	{
		// Puts the SeqType back under "type" so the view's reset can compare its button type.
		SeqType act = (SeqType)map["type"];
		AddParam(map, "type", act);
		RenderView(map);
		yield break;
	}
}
