/*
 * Runs a dialog where the player picks a province and moves their base there through a random-move
 * request. action_open stores the caller's cancel and callback action names, loads the province
 * list and preselects the first entry. Row clicks update m_last_select_id and rerender. Submitting
 * shows a cost confirmation whose confirm path is action_submit_btn_callback: it sends a
 * move-prepare request, waits the prepare time, then sends the random-move request for the
 * selected province. The selection and callback fields persist between these calls, so action_open
 * must run before any button handler.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
public class ItemDimensionDoorCtl : WindowBaseCtl
{
	Hashtable callback_param;
	int m_last_select_id = 0;
	string confirm_action = string.Empty;
	string cancel_action = string.Empty;
	string callback_action = string.Empty;
	
	public ItemDimensionDoorCtl():base(){}



	public override IEnumerator action_init(Hashtable map)
	{
		yield return StartCoroutine(base.action_init(map));
	}

	public override IEnumerator action_open(Hashtable map)
	{
		yield return StartCoroutine(base.action_open(map));

		if (!gameObject.activeSelf)
		{
			gameObject.SetActive(true);
		}
		confirm_action = (string)map["confirm"];
		cancel_action = (string)map["cancel"];
		callback_action = (string)map["callback"];
		callback_param = (Hashtable)map["callback_param"];
		List<province> province_list = ItemModel.GetProvinceList();
		// Clears the parameters of an earlier render before re-adding the keys the view reads.
		ClearParam(map);
		// Preselects the first province, so the list must be non-empty; ids arrive as strings and
		// are parsed to int here.
		m_last_select_id = int.Parse(province_list[0].id);
		AddParam(map, "province_list", province_list);
		AddParam(map, "m_last_select_id", m_last_select_id);

		RenderView(map);
	}

	public override IEnumerator action_close(Hashtable map)
	{
		ClearParam(map);
		RenderView(map);
		yield return null;
	}



	public IEnumerator action_cancel_btn(Hashtable map)
	{
		ClearParam(map);
		if (!string.IsNullOrEmpty(cancel_action))
		{
			// The cancel notice goes out before the window closes, with an empty table rather than
			// callback_param.
			MsgManager.Broadcast(cancel_action, new Hashtable());
		}
		yield return MsgManager.Broadcast(MsgHelper.Action("ItemDimensionDoor", "action_close"), null);
	}

	IEnumerator action__d_province_item(Hashtable map)
	{
		// The view builds each row's name from its province id, so the first name parameter is
		// that id.
		Transform m_item = (Transform)map["button"];
		List<string> param = Util.GetParamList(m_item.name);
		int id = int.Parse(param[0]);
		m_last_select_id = id;
		ClearParam(map);
		AddParam(map, "m_last_select_id", m_last_select_id);
		RenderView(map);
		yield return false;
	}

	public IEnumerator action_submit_btn(Hashtable map)
	{
		ClearParam(map);
		string remind_action = MsgHelper.Action(m_cur_plugin, "action_submit_btn_callback");
		string remind_title = DocmData.GetLabel(61017);

		string remind_msg = DocmData.GetErrorDesc(10233);
		Hashtable tmpMap = new Hashtable();
		Transform tf = (Transform)map["button"];
		tmpMap.Add("button", tf);
		// The reminder calls back action_submit_btn_callback on this plugin only if the player
		// confirms; the clicked button travels in tmpMap.
		MdUtil.ConsumeRemind(remind_action, remind_msg, tmpMap, remind_title, string.Empty, DocmData.GetLabel(33222));
		yield break;
	}

	public IEnumerator action_submit_btn_callback(Hashtable map)
	{
		string ProvinceId = m_last_select_id.ToString();
		// Captured before the requests because after a successful move the same lookup returns the
		// new coordinate, and both map cells are refreshed below.
		Coord old_coord = UserData.GetBaseBasic().m_coord;
		// The Mask window stays open across both requests and the wait, and is closed on each exit
		// path below.
		MsgManager.Broadcast(MsgHelper.Action("Mask", "action_open"), null);
		MdNetParam net_param = ItemModel.GetMovePrepareParam(0, UserData.GetServerId());
		net_param.m_show_mask = false;
		int err_code = 0;
		yield return StartCoroutine(NetProtocol.SyncRequest(net_param));
		err_code = NetProtocol.GetErrCode(net_param, true);
		if (err_code != 0)
		{
			MsgManager.Broadcast(MsgHelper.Action("Mask", "action_close"), null);
			yield break;
		}
		int wait_time = UserData.GetMoveCityPrepareTime();

		// A zero or negative prepare time skips the wait and goes straight to the move request.
		if (wait_time > 0)
		{
			yield return new WaitForSeconds(wait_time);
		}

		net_param = ItemModel.GetMoveParamRandom(ProvinceId);
		net_param.m_show_mask = false;
		yield return StartCoroutine(NetProtocol.SyncRequest(net_param));
		err_code = NetProtocol.GetErrCode(net_param, true);

		MsgManager.Broadcast(MsgHelper.Action("Mask", "action_close"), null);
		if (err_code != 0)
		{
			yield break;
		}

		Coord new_coord = UserData.GetBaseBasic().m_coord;

		MapModel.Fresh(old_coord.m_x, old_coord.m_y);
		MapModel.Fresh(new_coord.m_x, new_coord.m_y);

		MsgManager.Broadcast("system:action_logic_get_map", new Hashtable());
		MsgManager.Broadcast("system:action_update_city_distance", null);
		MsgManager.Broadcast(MsgHelper.Action("ItemDimensionDoor", "action_close"), null);

		// The caller's callback fires only after a successful move, after the close message; a
		// null callback_param is replaced by an empty table.
		if (!string.IsNullOrEmpty(callback_action))
		{
			if (callback_param != null)
			{
				MsgManager.Broadcast(callback_action, callback_param);
			}
			else
			{
				MsgManager.Broadcast(callback_action, new Hashtable());
			}
		}
	}
}
