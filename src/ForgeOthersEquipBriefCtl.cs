/*
 * Controller for the popup that shows another player's equipment. On open it forwards the
 * "dragon_svr_equip" entry from the caller's parameters to the view and renders it, and the close
 * button broadcasts this plugin's own close action.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ForgeOthersEquipBriefCtl : WindowBaseCtl
{
	//======================
	// Start Coroutine
	private IEnumerator action_init( Hashtable hash_param ) {
		yield return StartCoroutine (base.action_init(hash_param));
	} // action_init
	
	public override IEnumerator action_open( Hashtable hash_param ) {
		yield return StartCoroutine (base.action_open (hash_param)); // load view resource

		DragonSvrEquipment dragon_svr_equip = (DragonSvrEquipment)hash_param ["dragon_svr_equip"];
		// The equipment is stored under the same key because the view's SetBaseInfoRoot reads it
		// from there.
		AddParam (hash_param, "dragon_svr_equip", dragon_svr_equip);
		RenderView (hash_param);
	} // action_open
	
	public override IEnumerator action_close( Hashtable hash_param ) {
		yield return StartCoroutine (base.action_close(hash_param));
		RenderView (hash_param);
	} // action_close
	
	//======================
	// Coroutine

	//======================
	// Callback
	public IEnumerator action_close_btn( Hashtable hash_param ) {
		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());
		
		RenderView (hash_param);
		yield break;
	} // action_close_btn
	
	//======================
	// Fields
	// Model

	// View

	// Control
	
	// Custom
} // ForgeOthersEquipBriefCtl
