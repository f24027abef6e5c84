/*
 * Opens and closes the wounded-troop detail window and sends abandon requests. When action_open is
 * given a troop id, it loads the troop's brief, detail and buff and adds them under the keys
 * HospitalWoundedDetailView.view_open requires, then renders. action_abandon_btn sends an abandon
 * request. On success it closes this window and the heal window and reopens the Hospital window.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class HospitalWoundedDetailCtl : WindowBaseCtl
{
	/// <summary>
	/// Troop id from the last open; the abandon request uses it.
	/// </summary>
	int m_last_troop_id = 0;
	TroopDetail m_detail;

	public override IEnumerator action_open(Hashtable hash_param) 
	{
		yield return StartCoroutine(base.action_open(hash_param));

		if(!this.gameObject.activeSelf)
		{
			this.gameObject.SetActive(true);
		}

		// Without a troop id, the previous id stays and no data keys are added, so the view stops
		// early unless the map already holds them.
		if(hash_param.ContainsKey("troop_id"))
		{
			m_last_troop_id = (int)hash_param["troop_id"];
			TroopWoundedBrief brief = HospitalModel.GetWoundedBrief(m_last_troop_id);
			AddParam(hash_param, "brief", brief);
			m_detail = HospitalModel.GetWoundedDetail(m_last_troop_id);
			AddParam(hash_param, "detail", m_detail);
			TroopBuff buff = BuffModel.GetTotalTroopBuffById(m_last_troop_id);
			AddParam(hash_param, "buff", buff);
		}
		RenderView (hash_param);
		
		yield break;
	}
	
	public override IEnumerator action_close(Hashtable hash_param)
	{
		RenderView (hash_param);
		
		yield break;
	}
	
	IEnumerator action_close_btn(Hashtable map)
	{
		RenderView (map);
		
		yield break;
	}
	
	IEnumerator action_abandon_btn(Hashtable map)
	{
		// The count comes from the "num_lb" text with commas removed.
		int num = int.Parse(Util.CommaStringToLongValue((string)map["num_lb"]).ToString());
		MdNetParam mdnp = HospitalModel.RequestTroopAbandon(m_last_troop_id, num);
		yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));
		
		// Any nonzero error code ends here and leaves every window as it is.
		if(NetProtocol.GetErrCode(mdnp, true) != 0)
		{
			yield break;
		}

		MsgManager.Broadcast(MsgHelper.Action("HospitalWoundedDetail", "action_close"), new Hashtable());
		MsgManager.Broadcast(MsgHelper.Action("HospitalHeal", "action_close"), new Hashtable());

		MsgManager.Broadcast(MsgHelper.Action("Hospital", "action_open"), new Hashtable());
		RenderView (map);
		
		yield break;
	}
}
