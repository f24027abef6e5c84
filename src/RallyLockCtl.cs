/*
 * Controls the dialog that unlocks a rally war slot. action_open reads several values from the
 * caller's map: a callback message name, a side, a main action id and a hashtable to send back. It
 * then fetches the private and public unlock items from RallyWarModel and passes them to the view.
 * Each purchase button calls RequestRallyBuySlot with the main action, a 0 or 1 flag, an item id
 * and price, a 1 for the private item or 0 for the public one, and the side. It waits on
 * SyncRequest and, on success, closes this dialog and broadcasts the stored callback with the
 * stored hashtable. The private and unlock buttons first check HasPrivateSlot and open the Error
 * window instead of sending a request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RallyLockCtl : WindowBaseCtl
{
	private int m_side;
	/// <summary>
	/// Message name broadcast once a purchase succeeds, so the opener can go on; it is set in
	/// action_open.
	/// </summary>
	private string m_call_back = string.Empty;
	/// <summary>
	/// Stays -1 until action_open reads "main_action".
	/// </summary>
	private long m_main_action = -1L;
	private Item m_private_item = new Item();
	private Item m_public_item = new Item();
	/// <summary>
	/// Payload handed back with the callback broadcast.
	/// </summary>
	private Hashtable m_hash = new Hashtable();

	private IEnumerator action_init(Hashtable hash_param)
	{
		yield return base.StartCoroutine(base.action_init(hash_param));
	}

	public override IEnumerator action_open(Hashtable hash_param)
	{
		yield return base.StartCoroutine(base.action_open(hash_param));
		// These casts need every key present with the exact boxed type. "side" must be an int and
		// "main_action" must be a long, since unboxing a boxed int as long throws
		// InvalidCastException.
		this.m_call_back = (string)hash_param["m_call_back"];
		this.m_side = (int)hash_param["side"];
		this.m_main_action = (long)hash_param["main_action"];
		this.m_hash = (Hashtable)hash_param["m_hash"];
		this.m_private_item = RallyWarModel.GetPrivateUnLockItem();
		this.m_public_item = RallyWarModel.GetPublicUnLockItem();
		base.AddParam(hash_param, "private_item", this.m_private_item);
		base.AddParam(hash_param, "public_item", this.m_public_item);
		base.RenderView(hash_param);
		yield break;
	}

	public override IEnumerator action_close(Hashtable hash_param)
	{
		yield return base.StartCoroutine(base.action_close(hash_param));
		base.RenderView(hash_param);
		yield break;
	}

	public IEnumerator action_close_btn(Hashtable hash_param)
	{
		MsgManager.Broadcast(MsgHelper.Action("RallyLock", "action_close"));
		yield break;
	}

	public IEnumerator action_private_btn(Hashtable hash_param)
	{
		MdNetParam param = null;
		// When the model reports a private slot for this action and side, an error window is shown
		// with a description looked up by numeric id, and no request is sent.
		if (RallyWarModel.HasPrivateSlot(this.m_main_action, this.m_side))
		{
			Hashtable table = new Hashtable();
			table.Add("status", 0);
			table.Add("content", DocmData.GetErrorDesc(0x27aa));
			MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), table);
		}
		else
		{
			// The second argument is 0 here and 1 in action_unlock_btn; the fifth argument is 1,
			// the private item, and the price comes from the item.
			param = RallyWarModel.RequestRallyBuySlot(this.m_main_action, 0, this.m_private_item.m_id, this.m_private_item.m_price, 1, this.m_side);
			yield return base.StartCoroutine(NetProtocol.SyncRequest(param));
			// An error code of zero means success; any other value leaves the dialog open and
			// fires no callback.
			int err_code = NetProtocol.GetErrCode(param, true);
			if (err_code == 0)
			{
				MsgManager.Broadcast(MsgHelper.Action("RallyLock", "action_close"));
				// The dialog's close is broadcast before the callback, so the opener continues
				// after this window has been told to close.
				MsgManager.Broadcast(this.m_call_back, this.m_hash);
			}
		}
	}

	public IEnumerator action_unlock_btn(Hashtable hash_param)
	{
		MdNetParam param = null;
		if (RallyWarModel.HasPrivateSlot(this.m_main_action, this.m_side))
		{
			Hashtable table = new Hashtable();
			table.Add("status", 0);
			table.Add("content", DocmData.GetErrorDesc(0x27a9));
			MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), table);
		}
		else
		{
			// Same flow as action_private_btn with 1 as the second argument and a different error
			// description id.
			param = RallyWarModel.RequestRallyBuySlot(this.m_main_action, 1, this.m_private_item.m_id, this.m_private_item.m_price, 1, this.m_side);
			yield return base.StartCoroutine(NetProtocol.SyncRequest(param));
			int err_code = NetProtocol.GetErrCode(param, true);
			if (param.m_err_code == 0)
			{
				MsgManager.Broadcast(MsgHelper.Action("RallyLock", "action_close"));
				MsgManager.Broadcast(this.m_call_back, this.m_hash);
			}
		}
	}

	public IEnumerator action_public_btn(Hashtable hash_param)
	{
		// The public item has no slot check before the request; the fifth argument 0 marks it
		// public.
		MdNetParam param = RallyWarModel.RequestRallyBuySlot(this.m_main_action, 0, this.m_public_item.m_id, this.m_public_item.m_price, 0, this.m_side);
		yield return base.StartCoroutine(NetProtocol.SyncRequest(param));
		int err_code = NetProtocol.GetErrCode(param, true);
		if (err_code == 0)
		{
			MsgManager.Broadcast(MsgHelper.Action("RallyLock", "action_close"));
			MsgManager.Broadcast(this.m_call_back, this.m_hash);
		}
	}

	public IEnumerator action_buy_btn(Hashtable hash_param)
	{
		MdNetParam param = null;
		// Public item with 1 as the second argument; success closes the dialog and fires the
		// callback.
		param = RallyWarModel.RequestRallyBuySlot(this.m_main_action, 1, this.m_public_item.m_id, this.m_public_item.m_price, 0, this.m_side);
		yield return base.StartCoroutine(NetProtocol.SyncRequest(param));
		int err_code = NetProtocol.GetErrCode(param, true);
		if (err_code == 0)
		{
			MsgManager.Broadcast(MsgHelper.Action("RallyLock", "action_close"));
			MsgManager.Broadcast(this.m_call_back, this.m_hash);
		}
	}
}
