/*
 * Drives a scroll detail popup. action_open reads the scroll brief, looks up its suit id,
 * recomputes soul requirements at the highest chance index, records optional callbacks and
 * renders. Quality buttons recompute the requirements for the chosen index. The get button sends a
 * buy request and waits for it; on success it broadcasts the get callback and closes. Closing
 * broadcasts m_callback when set, and a successful get clears it first.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class ForgeScrollsDetailCtl : WindowBaseCtl {

	bool m_can_get = false;
	string m_callback = string.Empty;
	string m_get_callback = string.Empty;
	Hashtable m_callback_param = new Hashtable ();
	ScrollsEquipBrief m_srolls_brief = new ScrollsEquipBrief();
	/// <summary>
	/// -1 means no suit, and action_set_desc then opens nothing.
	/// </summary>
	int m_suit_id = -1;

	#region action
	private IEnumerator action_init(Hashtable hash_param){
		yield return StartCoroutine(base.action_init(hash_param)); 

		m_can_get = false;

		yield break;
	}
	
	public override IEnumerator action_open(Hashtable hash_param){
		yield return StartCoroutine(base.action_open(hash_param));

		m_callback_param = new Hashtable ();
		m_srolls_brief = (ScrollsEquipBrief)hash_param ["srolls_brief"];
		m_suit_id = EquipmentModel.GetGameEquipSuitIdByEquipId (m_srolls_brief.m_ge.m_id);
		// Passed by ref, so the stored brief is updated in place.
		EquipmentModel.ProcessSoulRequirementByLv(ref m_srolls_brief, m_srolls_brief.m_max_chance_index);

		m_can_get = false;
		if (hash_param.ContainsKey ("can_get") == true) {
			m_can_get = (bool)hash_param ["can_get"];
			AddParam (hash_param, "can_get", m_can_get);
		}

		m_callback = string.Empty;
		m_get_callback = string.Empty;
		if (hash_param.ContainsKey ("callback") == true) {
			m_callback = (string)hash_param ["callback"];
		}

		if (hash_param.ContainsKey ("get_callback") == true) {
			m_get_callback = (string)hash_param ["get_callback"];
		}

		if (hash_param.ContainsKey ("callback_param") == true) {
			m_callback_param = (Hashtable)hash_param ["callback_param"];
		}

		AddParam (hash_param, "srolls_brief", m_srolls_brief);

		RenderView(hash_param);
	}

	public override IEnumerator action_close(Hashtable hash_param){
		yield return StartCoroutine(base.action_close(hash_param));

		if (string.IsNullOrEmpty (m_callback) == false) {
			MsgManager.Broadcast(m_callback, new Hashtable());
		}

		RenderView(hash_param);
	}
	#endregion	

	public IEnumerator action_close_btn(Hashtable hash_param) {
		MsgManager.Broadcast (MsgHelper.Action (m_cur_plugin, "action_close"), new Hashtable ());

		RenderView(hash_param);
		yield break;
	}

	//
	// quality chance begin..
	// 
	public IEnumerator action__d_equip_item_quality_btn(Hashtable hash_param) {
		Transform button = (Transform)hash_param ["button"];
		// The button name carries the quality index as its first parameter. A non-numeric value
		// logs an error and stops without rendering.
		List<string> param_list = Util.GetParamList (button.name);
		int quality_idx = 0;
		if (Int32.TryParse (param_list [0], out quality_idx) == false) {
			Debug.LogError ("param error");
			yield break;
		}

		EquipmentModel.ProcessSoulRequirementByLv (ref m_srolls_brief, quality_idx);

		AddParam (hash_param, "srolls_brief", m_srolls_brief);
		AddParam (hash_param, "select_quality_index", quality_idx);
		RenderView(hash_param);
		yield break;
	}

	public IEnumerator action_guide_btn(Hashtable hash_param) {

		RenderView(hash_param);
		yield break;
	}

	public IEnumerator action_set_desc(Hashtable hash_param) {
		if (m_suit_id != -1) {
			Hashtable ht = new Hashtable ();
			ht.Add ("suit_id", m_suit_id);
			
			MsgManager.Broadcast (MsgHelper.Action ("SuitDetailPop", "action_open"), ht);
		}

		yield break;
	}

	public IEnumerator action_get_scroll_btn(Hashtable hash_param) {
		ScrollsBrief sb = EquipmentModel.GetSrollsBriefById (m_srolls_brief.m_sb.m_id);

		MdNetParam mdnp = EquipmentModel.RequestBuyScroll (sb);
		yield return StartCoroutine (NetProtocol.SyncRequest (mdnp));


		int err_code = NetProtocol.GetErrCode (mdnp);
		// A nonzero error code logs and returns, leaving the popup open with no callback.
		if (err_code != 0) {
			Debug.LogError("get scrolls failed, err_code=" + err_code.ToString());
			yield break;
		}

		// add tips
		TipModel.AddTips (null);

		if (string.IsNullOrEmpty (m_get_callback) == false) {
			MsgManager.Broadcast (m_get_callback, m_callback_param);
		}

		// Cleared so the close action broadcast next does not also send the close callback.
		m_callback = string.Empty;
		MsgManager.Broadcast (MsgHelper.Action (m_cur_plugin, "action_close"), new Hashtable ());
	}
}
