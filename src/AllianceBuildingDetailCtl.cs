using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Controller of an alliance building's detail window (AllianceBuildingDetailView), opened from a
/// building tile's enter button and the alliance's fortress row with "building_id", "sid" and
/// "pos": it asks the server for the building (al_building_info_get, whose answer is
/// svr_al_building_detail) and shows the fortress page (building 1), the resource building page
/// or the buff building page.
/// </summary>
public class AllianceBuildingDetailCtl : WindowBaseCtl
{
	private long m_building_id = 0;
	private long m_sid = 0;
	private long m_pos = 0;

	public static void Init()
	{
		// A push of the building's new state asks for it again while the window is open.
		MsgManager.AddListener(MsgHelper.Action("data", "action_svr_al_building_detail_refresh_update"),
			MsgHelper.Action("AllianceBuildingDetail", "action_svr_al_building_detail_refresh_update"));
	}

	public override IEnumerator action_open(Hashtable hash_param)
	{
		yield return StartCoroutine(base.action_open(hash_param));
		m_building_id = (long)hash_param["building_id"];
		m_sid = System.Convert.ToInt64(hash_param["sid"]);
		m_pos = System.Convert.ToInt64(hash_param["pos"]);
		// The window opens with the answer only; a failed request leaves it shut.
		MdNetParam mdnp = AllianceBuildingModel.RequestAllianceBuildingTroopInfo(m_building_id, m_sid, m_pos);
		yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));
		if (NetProtocol.GetErrCode(mdnp) != 0)
		{
			yield break;
		}
		RenderView(hash_param);
	}

	public override IEnumerator action_close(Hashtable hash_param)
	{
		RenderView(hash_param);
		yield break;
	}

	/// <summary>
	/// The page of the building (0 fortress, 1 buff building, 2 resource building) and its detail
	/// from svr_al_building_detail.
	/// </summary>
	public IEnumerator action_refresh(Hashtable hash_param)
	{
		AllianceBuildingDetail building_detail = AllianceBuildingModel.GetOtherAllianceBuildingDetailById(m_building_id);
		int page = 1;
		if (m_building_id == 1)
		{
			page = 0;
		}
		else if (building_detail.m_attribute.m_building_type == AllianceBuildingModel.RESOURCE_BUILDING)
		{
			page = 2;
		}
		AddParam(hash_param, "page", page);
		AddParam(hash_param, "building_detail", building_detail);
		RenderView(hash_param);
		yield break;
	}

	/// <summary>
	/// The building's state changed (its peace time ended, or the server said so): asked again and
	/// drawn again while the window is open.
	/// </summary>
	public IEnumerator action_svr_al_building_detail_refresh_update(Hashtable hash_param)
	{
		if (!WindowManager.GetActive(m_cur_plugin))
		{
			yield break;
		}
		MdNetParam mdnp = AllianceBuildingModel.RequestAllianceBuildingTroopInfo(m_building_id, m_sid, m_pos);
		yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));
		if (NetProtocol.GetErrCode(mdnp) == 0)
		{
			MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_refresh"), new Hashtable());
		}
	}

	public IEnumerator action_close_btn(Hashtable hash_param)
	{
		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), null);
		yield break;
	}

	/// <summary>
	/// The building's location: to the world map there.
	/// </summary>
	public IEnumerator action_fortress_location_btn(Hashtable hash_param)
	{
		Coord coord = CityModel.IdToCoord((int)m_pos);
		MdUtil.CloseAllWindow();
		MdUtil.SwitchToWorldMap((int)m_sid, coord.m_x, coord.m_y);
		yield break;
	}
}
