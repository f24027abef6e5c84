/*
 * Drives the house building panel: it looks up the house summary for the building's current level,
 * hands it to the view through a render parameter, and re-renders whenever city list data changes.
 * Opening or updating data broadcasts the House refresh action, which lands in action_refresh,
 * where the stored summary is attached as "house_brief" before rendering.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class HouseCtl : BuildingBaseCtl
{
	private HouseBrief m_house_brief = new HouseBrief();

	public override IEnumerator action_init(Hashtable map)
	{
		yield return StartCoroutine(base.action_init(map));
		// Each server city-list update message is routed to action_refresh_data, so the panel
		// follows level changes.
		MsgManager.AddListener("data:action_svr_city_list_update", MsgHelper.Action("House", "action_refresh_data"), false);
	}

	public override IEnumerator action_open(Hashtable map)
	{
		yield return StartCoroutine(base.action_open(map));

		// 窗口这种Plugin可能因为重复open导致第一次的close产生的协程还是运行了，从而关掉窗口。这里要强制打开窗口。
		if (!gameObject.activeSelf)
			gameObject.SetActive(true);

		m_house_brief = HouseModel.GetHouseBrief(m_building_detail.m_level);

		RenderView(map);
		MsgManager.Broadcast(MsgHelper.Action("House", "action_refresh"), null);

		yield break;
	}

	public override IEnumerator action_close(Hashtable map)
	{
		yield return StartCoroutine(base.action_close(map));

		RenderView(map);

		yield break;
	}

	public IEnumerator action_refresh_data(Hashtable hash_param)
	{
		BuildingDetail bd = BuildingModel.UpdateBuildingDetail(m_building_detail);
		m_house_brief = HouseModel.GetHouseBrief(bd.m_level);

		RenderView(hash_param);
		MsgManager.Broadcast(MsgHelper.Action("House", "action_refresh"), null);

		yield break;
	}

	public IEnumerator action_back_btn(Hashtable map)
	{
		MsgManager.Broadcast(MsgHelper.Action("House", "action_close"), null);
		yield break;
	}

	public IEnumerator action_refresh(Hashtable map)
	{
		AddParam(map, "house_brief", m_house_brief);
		RenderView(map);

		yield break;
	}
}
