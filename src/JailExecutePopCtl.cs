/*
 * Runs a popup with two pages, chosen by "page_state". The execute page shows a fixed shop item
 * for one jailed dragon. The other page is a generic confirmation with a center text and two
 * buttons, whose targets are stored as message strings. Opening copies the needed entries into the
 * view parameters and renders. The execute button broadcasts its callback either at once or
 * through a consume reminder. That callback either reopens this popup on the confirmation page or
 * goes straight to the kill request, which closes all windows on success. m_jail_detail and m_item
 * are set only by the execute page, and the later execute actions read them.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class JailExecutePopCtl : WindowBaseCtl 
{
	/// <summary>
	/// Set when the execute page opens; action_execute_callback later sends its uid in the kill
	/// request.
	/// </summary>
	JailDetail m_jail_detail;
	/// <summary>
	/// Fetched by shop id on open; both the price check and the kill request use it.
	/// </summary>
	Item m_item;

	/// <summary>
	/// Message targets copied from the confirmation page's parameters; the left and right buttons
	/// broadcast them with null params.
	/// </summary>
	private string m_left_btn_callback;
	private string m_right_btn_callback;

	private IEnumerator action_init(Hashtable hash_param)
	{
		yield return StartCoroutine(base.action_init(hash_param));
	}

	public override IEnumerator action_open(Hashtable hash_param)
	{
		yield return StartCoroutine(base.action_open(hash_param));
		if (hash_param.ContainsKey("page_state"))
		{
			// The value must be a boxed int. The view reads the same key to pick its tab.
			int page_state = (int)hash_param["page_state"];
			AddParam(hash_param, "page_state", page_state);
			if (page_state == (int)JAIL_EXECUTE_PAGE_STATE.JAIL_EXECUTE_PAGE)
			{
				// Without "jail_detail" the execute page is not rendered at all.
				if (hash_param.ContainsKey("jail_detail"))
				{
					m_jail_detail = (JailDetail)hash_param["jail_detail"];
					long cost_time = m_jail_detail.m_jail_action_time.m_end_time - TimerManager.GameTime();
					
					m_item = ItemModel.GetItemById((int)SHOP_ID.SHOP_ID_JAIL_DRAGON_KILL_ITEM);

					AddParam(hash_param, "item", m_item);

					RenderView(hash_param);
				}
			}
			else if (page_state == (int)JAIL_EXECUTE_PAGE_STATE.JAIL_OTHER_PAGE)
			{
				// All five keys must be present, otherwise nothing renders and the previously
				// stored callbacks remain.
				if (hash_param.ContainsKey("center_desc") && hash_param.ContainsKey("left_btn_callback") && hash_param.ContainsKey("left_btn_desc")
					&& hash_param.ContainsKey("right_btn_callback") && hash_param.ContainsKey("right_btn_desc"))
				{
					AddParam(hash_param, "center_desc", hash_param["center_desc"]);
					AddParam(hash_param, "left_btn_desc", hash_param["left_btn_desc"]);
					AddParam(hash_param, "right_btn_desc", hash_param["right_btn_desc"]);

					m_left_btn_callback = (string)hash_param["left_btn_callback"];
					m_right_btn_callback = (string)hash_param["right_btn_callback"];

					RenderView(hash_param);
				}
			}
		}
		yield break;
	}

	public override IEnumerator action_close(Hashtable hash_param)
	{
		yield return StartCoroutine(base.action_close(hash_param));
		RenderView(hash_param);
	}

	public IEnumerator action_close_btn(Hashtable hash_param)
	{
		// Closing goes through the message bus so that action_close and its base close run.
		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());
		RenderView(hash_param);
		yield break;
	}

	public IEnumerator action_execute_now_btn(Hashtable hash_param)
	{
		int item_id = m_item.m_id;
		// The reminder is skipped when the player owns at least one item or the current price is
		// below the remind threshold. With none owned and a price at or above the threshold,
		// ConsumeRemind gets the same callback and map to fire after the player confirms.
		if (m_item.m_own > 0 || ItemModel.GetItemNowPrice(item_id) < DataUtil.GetConsumeRemind())
		{
			Hashtable map = new Hashtable();
			map.Add("item_id", item_id);
			MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_execute_now_btn_callback"), map);
		}
		else
		{
			Hashtable map = new Hashtable();
			map.Add("item_id", item_id);
			MdUtil.ConsumeRemind(MsgHelper.Action(m_cur_plugin, "action_execute_now_btn_callback"), DocmData.GetLabel(16023), 
			                     map, string.Empty, string.Empty, string.Empty);
			yield return false;
		}
	}

	public IEnumerator action_execute_now_btn_callback(Hashtable hash_param)
	{
		Hashtable map = new Hashtable();
		map.Add("page_state", (int)JAIL_EXECUTE_PAGE_STATE.JAIL_OTHER_PAGE);

		// When execute is active, the popup reopens itself on the confirmation page: left closes
		// it, right runs action_execute_callback. Otherwise execution proceeds with no
		// confirmation.
		if (AltarModel.IsExecuteActive())
		{
			map.Add("center_desc", DocmData.GetLabel(55030));
			map.Add("left_btn_callback", MsgHelper.Action("JailExecutePop", "action_close"));
			map.Add("left_btn_desc", DocmData.GetLabel(17));
			map.Add("right_btn_callback", MsgHelper.Action(m_cur_plugin, "action_execute_callback"));
			map.Add("right_btn_desc", DocmData.GetLabel(55027));
			
			MsgManager.Broadcast(MsgHelper.Action("JailExecutePop", "action_open"), map);
		}
		else
		{
			MsgManager.Broadcast(MsgHelper.Action("JailExecutePop", "action_execute_callback"), map);
		}
		yield break;
	}

	public IEnumerator action_execute_callback(Hashtable hash_param)
	{
		MdNetParam mdnp = DragonModel.RequestDragonKill(m_jail_detail.m_uid, m_item);
		// Waits for the server reply before reading the error code; any non-success code ends the
		// coroutine with the windows left open.
		yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));
		int err_code = NetProtocol.GetErrCode(mdnp, true);
		if (err_code != (int)ERR_CODE.SUCCESS)
		{
			yield break;
		}
		MdUtil.CloseAllWindow(string.Empty);
	}

	public IEnumerator action_use_item_btn(Hashtable hash_param)
	{
		// Reuses the execute-now path, so the same price and reminder check applies.
		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_execute_now_btn"), null);
		yield break;
	}

	public IEnumerator action_other_close_btn(Hashtable hash_param)
	{
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());
        RenderView(hash_param);
        yield break;
    }

	public IEnumerator action_left_btn(Hashtable hash_param)
	{
		// A null or empty callback makes the button only re-render.
		if (!string.IsNullOrEmpty(m_left_btn_callback))
		{
			MsgManager.Broadcast(m_left_btn_callback, null);
		}
		RenderView(hash_param);
		yield break;
	}

	public IEnumerator action_right_btn(Hashtable hash_param)
	{
		if (!string.IsNullOrEmpty(m_right_btn_callback))
		{
			MsgManager.Broadcast(m_right_btn_callback, null);
		}
		RenderView(hash_param);
		yield break;
	}
}
