/*
 * Runs a watch tower window with two list pages, incoming attacks from the unfriendly list and
 * reinforcements or transports from the friendly list, plus detail views. Init wires a system
 * warning message and two data messages into this controller. m_page_status decides which list a
 * warning update rebuilds. Opening a detail stores its source and target coordinates and server
 * ids, which the coordinate buttons later use to jump to the world map. An open incoming-attack
 * detail also keeps its action id, so data updates can fetch and render it again.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class GuardTowerCtl : BuildingBaseCtl
{
	/// <summary>
	/// Filled when a detail is opened and read by action_from_xy_desc and action_to_xy_desc.
	/// Reinforce and transport details set only the source pair, so the target keeps whatever an
	/// earlier attack detail left.
	/// </summary>
	private Coord m_source_crood;
	private Coord m_target_crood;
	private int m_source_sid;
	private int m_target_sid;
	
	/// <summary>
	/// Which list page is showing; it picks the list that action_attack_warning_update rebuilds.
	/// </summary>
	private int m_page_status;
	/// <summary>
	/// The incoming-attack detail on screen; INVALID_ACTION_ID means none, and the update handler
	/// then does nothing.
	/// </summary>
	private long m_income_attack_action_id = ActionDetail.INVALID_ACTION_ID;

	/// <summary>
	/// Static setup that maps broadcast messages to this controller's actions; both data messages
	/// lead to action_incoming_attack_list_item_update.
	/// </summary>
	public static void Init()
	{
		// 受警報通知時
        MsgManager.AddListener(MsgHelper.System("action_attack_warning_update"), MsgHelper.Action("GuardTower", "action_attack_warning_update"));

        // 傳回敵方行軍部隊資訊時
        MsgManager.AddListener(MsgHelper.Data("action_svr_al_p_action_index_update"), MsgHelper.Action("GuardTower", "action_incoming_attack_list_item_update"));
        // 傳回敵方行軍部隊資訊時
        MsgManager.AddListener(MsgHelper.Data("action_svr_p_action_list_update"), MsgHelper.Action("GuardTower", "action_incoming_attack_list_item_update"));

    }

    public override IEnumerator action_open(Hashtable hash_param)
	{
        // When the caller gives no building position, the watch tower's position is looked up and
        // added before base.action_open sees the table.
        if (hash_param.ContainsKey("building_pos") == false)
        {
            int building_pos = BuildingModel.GetPosByType((int)BUILDING_FUNCTION_TYPE.WATCH_TOWER);
            hash_param.Add("building_pos", building_pos);
        }
		yield return StartCoroutine(base.action_open(hash_param));
		int incoming_attack_count = WatchTowerModel.GetUnfriendlyList().Count;
		int reinforce_transport_count = WatchTowerModel.GetFriendlyList().Count;
		// An explicit status wins. Otherwise the reinforce page opens only when there are no
		// incoming attacks and at least one friendly action. For example, 0 and 2 opens reinforce,
		// while 0 and 0 or 3 and 2 open incoming.
		if(hash_param.ContainsKey("status"))
		{
			AddParam(hash_param, "status", (int)hash_param["status"]);
			m_page_status = (int)hash_param["status"];
		}
		else
		{
			if(incoming_attack_count <= 0 && reinforce_transport_count > 0)
			{
				AddParam(hash_param, "status", (int)GuardTowerPageType.TYPE_REINFORCE_TRANSPORT_PAGE);
				m_page_status = (int)GuardTowerPageType.TYPE_REINFORCE_TRANSPORT_PAGE;
			}
			else
			{
				AddParam(hash_param, "status", (int)GuardTowerPageType.TYPE_INCOMING_ATTACK_PAGE);
				m_page_status = (int)GuardTowerPageType.TYPE_INCOMING_ATTACK_PAGE;
			}
		}
		int guard_tower_level = m_building_detail.m_level;
		AddParam(hash_param, "guard_tower_level", guard_tower_level);
		
		RenderView(hash_param);
	}
	
	/// <summary>
	/// Not an iterator, so RenderView runs as soon as this is called, and the caller then runs the
	/// base close enumerator.
	/// </summary>
	public override IEnumerator action_close(Hashtable hash_param)
	{
		RenderView(hash_param);
		return base.action_close(hash_param);
	}
	
	/// <summary>
	/// Only the list of the page on screen is rebuilt, but both counts and the page status always
	/// go out, so both tab headers stay current.
	/// </summary>
	private IEnumerator action_attack_warning_update(Hashtable hash_param)
	{
		int incoming_attack_count = WatchTowerModel.GetUnfriendlyList().Count;
		int reinforce_transport_count = WatchTowerModel.GetFriendlyList().Count;

		if(m_page_status == (int)GuardTowerPageType.TYPE_INCOMING_ATTACK_PAGE)
		{
			GetIncomingAttackList(hash_param);
		}
		else
		{
			GetReinforceTransportList(hash_param);
		}
		
		AddParam(hash_param, "incoming_attack_count", incoming_attack_count);
		AddParam(hash_param, "reinforce_transport_count", reinforce_transport_count);
		AddParam(hash_param, "page_status", m_page_status);
				
		RenderView(hash_param);
        yield break;
	}

	private IEnumerator action_guard_tower_page_back_btn(Hashtable hash_param)
	{
		MsgManager.Broadcast(MsgHelper.Action("GuardTower", "action_close"), new Hashtable());
		yield break;
	}
	
	/// <summary>
	/// The param is cleared first so that list data from the other page is not rendered along with
	/// this one.
	/// </summary>
	private IEnumerator action_incoming_attack_group_btn(Hashtable hash_param)
	{
		m_page_status = (int)GuardTowerPageType.TYPE_INCOMING_ATTACK_PAGE;
		ClearParam(hash_param);
		GetIncomingAttackList(hash_param);
		RenderView(hash_param);
        yield break;
	}
	
	private IEnumerator action_reinforce_transport_group_btn(Hashtable hash_param)
	{
		m_page_status = (int)GuardTowerPageType.TYPE_REINFORCE_TRANSPORT_PAGE;
		ClearParam(hash_param);
		GetReinforceTransportList(hash_param);
		RenderView(hash_param);
        yield break;
	}
	
	/// <summary>
	/// Refreshes by going through the tab action, so it behaves exactly like pressing the tab.
	/// </summary>
	private IEnumerator action_refresh_incoming_attack_list(Hashtable hash_param)
	{
		MsgManager.Broadcast(MsgHelper.Action("GuardTower", "action_incoming_attack_group_btn"), new Hashtable());
        yield break;
	}
	
	private IEnumerator action_refresh_reinforce_transport_list(Hashtable hash_param)
	{
		MsgManager.Broadcast(MsgHelper.Action("GuardTower", "action_reinforce_transport_group_btn"), new Hashtable());
        yield break;
	}
	
	/// <summary>
	/// The row name carries the action id as its first parameter; a row that doesn't parse is
	/// ignored.
	/// </summary>
	private IEnumerator action__d_incoming_attack_list_item(Hashtable hash_param)
	{
		Transform tran = (Transform)hash_param["button"];
		List<string> param_list =  Util.GetParamList(tran.name);
		long action_id = 0;
		if(long.TryParse(param_list[0], out action_id))
		{
			ActionDetail action_detail = new ActionDetail();
			// 詳細情報
			if(ActionModel.IsAlliancePassivityAction(action_id))
			{
				MdNetParam mdnp = ActionModel.RequestActionInfo(action_id);
                yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));
                int err_code = NetProtocol.GetErrCode(mdnp);
				if(err_code != (int)ERR_CODE.SUCCESS)
				{
					yield break;
				}
				action_detail = ActionModel.GetAlliancePassivityActionDetail(action_id);
			}
			else
			{
				action_detail = ActionModel.GetActionDetail(action_id, (int)ActionType.TYPE_ACTION);
			}
			
			// Only a valid detail is rendered and stored for the coordinate buttons.
			if(action_detail.m_action_id != ActionDetail.INVALID_ACTION_ID)
			{
				int guard_tower_level = this.m_building_detail.m_level;
				AddParam(hash_param, "action_detail", action_detail);
				AddParam(hash_param, "guard_tower_level", guard_tower_level);
			
				m_source_crood = action_detail.m_source_crood;
				m_target_crood = action_detail.m_target_crood;
				m_source_sid	= action_detail.m_source_sid;
				m_target_sid	= action_detail.m_target_sid;
				RenderView(hash_param);
			}
			
			// Stored even when invalid, which switches off the data-driven redraw for this detail.
			m_income_attack_action_id = action_detail.m_action_id;
		}
        yield break;
	}
	
	/// <summary>
	/// Triggered by the data messages from Init, and it does work only while an incoming-attack
	/// detail is open.
	/// </summary>
	private IEnumerator action_incoming_attack_list_item_update(Hashtable hash_param)
	{
		if(m_income_attack_action_id != ActionDetail.INVALID_ACTION_ID)
		{
			ActionDetail action_detail = new ActionDetail();
			// 詳細情報
			if(ActionModel.IsAlliancePassivityAction(m_income_attack_action_id))
			{
				MdNetParam mdnp = ActionModel.RequestActionInfo(m_income_attack_action_id);
				yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));
                int err_code = NetProtocol.GetErrCode(mdnp);
				if(err_code != (int)ERR_CODE.SUCCESS)
				{
					yield break;
				}
			
				action_detail = ActionModel.GetAlliancePassivityActionDetail(m_income_attack_action_id);
			}
			if(action_detail.m_action_id != ActionDetail.INVALID_ACTION_ID)
			{
				int guard_tower_level = this.m_building_detail.m_level;
				AddParam(hash_param, "action_detail", action_detail);
				AddParam(hash_param, "guard_tower_level", guard_tower_level);
				
				m_source_crood = action_detail.m_source_crood;
				m_target_crood = action_detail.m_target_crood;
				m_source_sid	= action_detail.m_source_sid;
				m_target_sid	= action_detail.m_target_sid;
				
				RenderView(hash_param);
			}
			
			m_income_attack_action_id = action_detail.m_action_id;
		}
        yield break;
	}
	
	private IEnumerator action_more_info_item(Hashtable hash_param)
	{
        yield break;
	}
	
	/// <summary>
	/// Reinforce and transport details update only the source coordinate and server id.
	/// </summary>
	private IEnumerator action__d_reinforce_list_item(Hashtable hash_param)
	{
		Transform tran = (Transform)hash_param["button"];
		List<string> param_list =  Util.GetParamList(tran.name);
		long action_id = 0;
		if(long.TryParse(param_list[0], out action_id))
		{
			ActionDetail action_detail = ActionModel.GetActionDetail(action_id, (int)ActionType.TYPE_ACTION);
			if(action_detail.m_action_id != ActionDetail.INVALID_ACTION_ID)
			{
				int guard_tower_level = this.m_building_detail.m_level;
				AddParam(hash_param, "action_detail", action_detail);
				AddParam(hash_param, "guard_tower_level", guard_tower_level);
				
				m_source_crood = action_detail.m_source_crood;
				m_source_sid = action_detail.m_source_sid;
				RenderView(hash_param);
			}
		}
        yield break;
	}
	
	private IEnumerator action__d_transport_list_item(Hashtable hash_param)
	{
		Transform tran = (Transform)hash_param["button"];
		List<string> param_list =  Util.GetParamList(tran.name);
		long action_id = 0;
		if(long.TryParse(param_list[0], out action_id))
		{
			ActionDetail action_detail = ActionModel.GetActionDetail(action_id, (int)ActionType.TYPE_ACTION);
			if(action_detail.m_action_id != ActionDetail.INVALID_ACTION_ID)
			{
				int guard_tower_level = this.m_building_detail.m_level;
				AddParam(hash_param, "action_detail", action_detail);
				AddParam(hash_param, "guard_tower_level", guard_tower_level);
				
				m_source_crood = action_detail.m_source_crood;
				m_source_sid = action_detail.m_source_sid;
				RenderView(hash_param);
			}
		}
        yield break;
	}
	
	private IEnumerator action_incoming_attack_detail_page_back_btn(Hashtable hash_param)
	{
		// Cleared before going back, so later data updates no longer redraw a detail that is gone.
		m_income_attack_action_id = ActionDetail.INVALID_ACTION_ID;
		MsgManager.Broadcast(MsgHelper.Action("GuardTower", "action_incoming_attack_group_btn"), new Hashtable());
        yield break;
	}
	
	private IEnumerator action_reinforce_details_page_back_btn(Hashtable hash_param)
	{
		MsgManager.Broadcast(MsgHelper.Action("GuardTower", "action_reinforce_transport_group_btn"), new Hashtable());
        yield break;
	}
	
	private IEnumerator action_transport_details_page_back_btn(Hashtable hash_param)
	{
		MsgManager.Broadcast(MsgHelper.Action("GuardTower", "action_reinforce_transport_group_btn"), new Hashtable());
        yield break;
	}
	
	/// <summary>
	/// Both counts are added with the incoming list so the page can show the numbers for both tabs.
	/// </summary>
	private void GetIncomingAttackList(Hashtable hash_param)
	{
		List<ActionDetail> incoming_action_list = WatchTowerModel.GetUnfriendlyList();
		int incoming_attack_count = incoming_action_list.Count;
		List<ActionDetail> reinforce_transport_action_list = WatchTowerModel.GetFriendlyList();
		int reinforce_transport_count = reinforce_transport_action_list.Count;
		AddParam(hash_param, "incoming_action_list", incoming_action_list);
		AddParam(hash_param, "incoming_attack_count", incoming_attack_count);
		AddParam(hash_param, "reinforce_transport_count", reinforce_transport_count);
	}
	
	private void GetReinforceTransportList(Hashtable hash_param)
	{
		List<ActionDetail> reinforce_transport_action_list = WatchTowerModel.GetFriendlyList();
		int reinforce_transport_count = reinforce_transport_action_list.Count;
		List<ActionDetail> incoming_action_list = WatchTowerModel.GetUnfriendlyList();
		int incoming_attack_count = incoming_action_list.Count;
		AddParam(hash_param, "reinforce_transport_action_list", reinforce_transport_action_list);
		AddParam(hash_param, "reinforce_transport_count", reinforce_transport_count);
		AddParam(hash_param, "incoming_attack_count", incoming_attack_count);
	}

	/// <summary>
	/// Jumps to the source of the detail shown last. SwitchToWorldMap also closes this window,
	/// after which the world map tile at that coordinate is opened.
	/// </summary>
	private IEnumerator action_from_xy_desc(Hashtable hash_param)
	{
		Coord coord = m_source_crood;
		
		SwitchToWorldMap(coord, m_source_sid);
		
		Hashtable param = new Hashtable();
		int position_id = CityModel.CoordToId(coord);
		param.Add("position_id", position_id);
		MsgManager.Broadcast(MsgHelper.Action("WorldmapTile", "action_open"), param);
        yield break;
	}
	
	private IEnumerator action_to_xy_desc(Hashtable hash_param)
	{
		Coord coord = m_target_crood;
		
		SwitchToWorldMap(coord, m_target_sid);
		
		Hashtable param = new Hashtable();
		int position_id = CityModel.CoordToId(coord);
		param.Add("position_id", position_id);
		MsgManager.Broadcast(MsgHelper.Action("WorldmapTile", "action_open"), param);
        yield break;
	}
	
	/// <summary>
	/// Climbs the parents to the first one whose name contains "_item", which is the list row
	/// holding the action id. The button must sit inside such a row.
	/// </summary>
	private IEnumerator action_item_from_xy_desc(Hashtable hash_param)
	{
		Transform tran = (Transform)hash_param["button"];
		Transform pTran = tran.parent;

		while(pTran.name.Contains("_item") == false)
		{
			pTran = pTran.parent;
		}
		List<string> param_list =  Util.GetParamList(pTran.name);
		// long.Parse throws on a name it can't read, unlike the TryParse in the click handlers.
		ActionDetail action_detail = ActionModel.GetActionDetail(long.Parse(param_list[0]), (int)ActionType.TYPE_ACTION);
		Coord coord = action_detail.m_source_crood;
		int src_sid = action_detail.m_source_sid;
		
		SwitchToWorldMap(coord, src_sid);
		
		Hashtable param = new Hashtable();
		int position_id = CityModel.CoordToId(coord);
		param.Add("position_id", position_id);
		MsgManager.Broadcast(MsgHelper.Action("WorldmapTile", "action_open"), param);
        yield break;
	}
	
	private IEnumerator action_item_to_xy_desc(Hashtable hash_param)
	{
		Transform tran = (Transform)hash_param["button"];
		// Reaches the row by going exactly four levels up, so this depends on the prefab's
		// nesting. It only switches the map and opens no tile.
		Transform pTran = tran.parent.parent.parent.parent;
		List<string> param_list =  Util.GetParamList(pTran.name);
		ActionDetail action_detail = ActionModel.GetActionDetail(long.Parse(param_list[0]), (int)ActionType.TYPE_ACTION);
		Coord coord = action_detail.m_target_crood;
		int target_sid = action_detail.m_target_sid;

		SwitchToWorldMap(coord, target_sid);
		yield break;
	}

	/// <summary>
	/// Moves the world map to the given server id and coordinate, then closes the guard tower
	/// window.
	/// </summary>
	private void SwitchToWorldMap(Coord coord, int sid)
	{
		MdUtil.SwitchToWorldMap(sid, coord.m_x, coord.m_y); 
		
		MsgManager.Broadcast(MsgHelper.Action("GuardTower", "action_close"), new Hashtable());
	}
}
