/*
 * Opens the hotel building window. On open it fetches the hotel brief from HoteldModel and passes
 * it to the view as "hotel_brief". On close it clears the parameters before rendering, and the
 * back button broadcasts a close to the current plugin.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class HotelCtl : BuildingBaseCtl
{
	/// <summary>
	/// Starts as an empty brief and is replaced on each open.
	/// </summary>
	private HotelBrief m_hotel_brief = new HotelBrief();
	
	public override IEnumerator action_init(Hashtable map) 
	{
		yield return StartCoroutine(base.action_init(map));
	}
	
	public override IEnumerator action_open(Hashtable map)
	{
		yield return StartCoroutine(base.action_open(map));
		
		// 构建HotelBrief
		m_hotel_brief = HoteldModel.GetHotelBrief();
		
		AddParam(map, "hotel_brief", m_hotel_brief);
		
		RenderView (map);
	}
	
	public override IEnumerator action_close(Hashtable map)
	{
		yield return StartCoroutine(base.action_close(map));

		ClearParam (map);

		RenderView (map);

		yield return null;
	}

	IEnumerator action_back_btn(Hashtable map)
	{
		ClearParam (map);

		yield return MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), null);
	}
}
