/*
 * Controller for the forge matter details popup. On open it picks a page state from the passed
 * crystal suit or matter and hands it, with that object, to the view through RenderView. The
 * matter is kept in m_cur_mat, and the button callbacks use it to sell it, dismantle it or open
 * related windows, each by broadcasting actions to other plugins such as PromptInfo, ForgeMatter,
 * CrystalSuitDetails and HelpInfo. Selling and dismantling take two steps: a button opens a
 * PromptInfo dialog whose callbacks name this plugin's own confirm actions, and those actions send
 * the network request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ForgeMatterDetailsCtl : WindowBaseCtl
{
	//======================
	// Start Coroutine

	public override IEnumerator action_init( Hashtable hash_param ) {
		yield return StartCoroutine (base.action_init(hash_param));
	} // action_init

	public override IEnumerator action_open( Hashtable hash_param ) {
		yield return StartCoroutine (base.action_open(hash_param));

		// A Hashtable returns null for a missing key, so a caller that passes only "matter" falls
		// through to the matter branch. A given crystal suit takes priority, and "matter" is then
		// never read.
		m_crystal_suit = (CrystalSuit)hash_param["crystal_suit"];
		if (m_crystal_suit != null) {
			// The view's view_open switch has cases only for Material and CrystalSoulParts, so
			// this state opens the window without filling either page.
			AddParam(hash_param, "page_state", (int)ForgeMatterDetailsPageState.CrystalSuit);
			AddParam(hash_param, "crystal_suit", m_crystal_suit);
			RenderView (hash_param);
			yield break;
		}		

		// Matter type 0 shows the material page and every other type shows the crystal soul parts
		// page. "cur_mat" and "page_state" are the keys the view reads.
		m_cur_mat = (Matter)hash_param["matter"];
		if(m_cur_mat.m_matter_type == 0){
			AddParam(hash_param, "page_state", (int)ForgeMatterDetailsPageState.Material);
		}else{
			AddParam(hash_param, "page_state", (int)ForgeMatterDetailsPageState.CrystalSoulParts);
		}

		AddParam(hash_param, "cur_mat", m_cur_mat);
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
		// Closing goes through a broadcast to this plugin's own action_close, so it runs the same
		// close path as any other close request.
		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());
		
		RenderView (hash_param);
		yield break;
	} // action_close_btn
	
	public IEnumerator action_sell_btn( Hashtable hash_param ) {
		// The total in the confirm text is unit price times count, e.g. 25 × 4 = 100. The values
		// are joined with "&" as the label's parameters, in the order count, name, total.
		long total_price = m_cur_mat.m_npc_price * m_cur_mat.m_num;
		string p_content = DocmData.GetEscLabel(49488, m_cur_mat.m_num + "&" + m_cur_mat.m_name + "&" + total_price);

		Hashtable param = new Hashtable ();
		param.Add ("prompt_type", (int)PromptInfoCtl.PROMPT_TYPE.LEFT_RIGHT);
		param.Add ("title", DocmData.GetLabel(49487));
		param.Add ("content", p_content);
		param.Add ("right_btn_lb", DocmData.GetLabel(49489));
		// Only the right button gets a callback, and confirming routes to
		// action_sell_btn_ok_callback below.
		param.Add ("right_callback", MsgHelper.Action(m_cur_plugin, "action_sell_btn_ok_callback"));
		MsgManager.Broadcast(MsgHelper.Action("PromptInfo", "action_open"), param);

		yield break;
	} // action_sell_btn

	public IEnumerator action_sell_btn_ok_callback( Hashtable hash_param ) {
		// The type is read before the request is sent, and it is passed on as "type" in the
		// refresh parameters.
		int type = m_cur_mat.m_matter_type;

		MdNetParam mdnp = MatterModel.RequestSoldToSystem (m_cur_mat);
		yield return StartCoroutine (NetProtocol.SyncRequest (mdnp));

		int err_code = NetProtocol.GetErrCode (mdnp, true);
		// On a nonzero error code the coroutine stops here, so this window and the sell confirm
		// window stay open.
		if (err_code != 0) {
			yield break;
		} // if

		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), null);
		// Waits one frame between closing this window and closing SellConfirm.
		yield return null;

		MsgManager.Broadcast(MsgHelper.Action("SellConfirm", "action_close"), new Hashtable());

		// The sold total is computed again from m_cur_mat and passed to ForgeMatter as the tip
		// text.
		long price = m_cur_mat.m_npc_price * m_cur_mat.m_num;
		Hashtable param = new Hashtable ();
		param["re_pos"] = false;
		param["delay"] = 0.15f;
		param["type"] = type;
		param["tip_doc_id"] = 72;
		param["tip_ico"] = DataUtil.GetIconName (ICON_TYPE.RESOURCE, 0);
		param["tip_param"] = Util.LongValueToCommaString (price);
		MsgManager.Broadcast (MsgHelper.Action ("ForgeMatter", "action_delay_refresh"), param);
	} // action_sell_btn_ok_callback

	public IEnumerator action_can_dismantle_btn( Hashtable hash_param ) {
		EquipData.Matter mat = new EquipData.Matter ();
		// Dismantle rewards come from the static material entry for the matter's id, not from
		// m_cur_mat. Without that entry no prompt is shown.
		if (!EquipData.TryMaterialById (m_cur_mat.m_id, ref mat)) {
			Debug.LogError ("CANNOT GET MATERIAL!");
			yield break;
		} // if

		List<Reward> reward_list = DataUtil.ParseRewardList (mat.d);
		Hashtable param = new Hashtable ();
		// With at least one reward, the prompt offers cancel and confirm and shows only the first
		// reward's level, name and count. With no rewards it shows a single-button notice with no
		// callback.
		if (reward_list.Count > 0) {
			Reward reward = reward_list [0];
			param.Add ("title", DocmData.GetLabel(49541));
			param.Add ("prompt_type", (int)PromptInfoCtl.PROMPT_TYPE.LEFT_RIGHT_CALLBACK);
			param.Add ("content", DocmData.GetEscLabel(49542, reward.m_level + "&" + reward.m_name + "&" + reward.m_num));
			param.Add ("left_btn_lb", DocmData.GetLabel(49543));
			param.Add ("right_btn_lb", DocmData.GetLabel(49544));
			// Both choices close this window, but only the right callback sends the dismantle
			// request.
			param.Add ("left_callback", MsgHelper.Action(m_cur_plugin, "action_cancel_dismantle_callback"));
			param.Add ("right_callback", MsgHelper.Action(m_cur_plugin, "action_dismantle_callback"));
			MsgManager.Broadcast (MsgHelper.Action ("PromptInfo", "action_open"), param);
		} else {
			param.Add ("title", DocmData.GetLabel(49545));
			param.Add ("prompt_type", (int)PromptInfoCtl.PROMPT_TYPE.CENTER);
			param.Add ("content", DocmData.GetLabel(49546));
			param.Add ("center_btn_lb", DocmData.GetLabel(49547));
			MsgManager.Broadcast (MsgHelper.Action ("PromptInfo", "action_open"), param);
		} // else
		yield break;
	} // action_can_dismantle_btn

	public IEnumerator action_cancel_dismantle_callback( Hashtable hash_param ) {
		MsgManager.Broadcast (MsgHelper.Action (m_cur_plugin, "action_close"), null);
		yield break;
	} // action_cancel_dismantle_callback

	public IEnumerator action_dismantle_callback( Hashtable hash_param ) {
		MdNetParam mdnp = MatterModel.RequestDismantleMaterial (m_cur_mat.m_id);
		// Once the request returns, this window is closed and ForgeMatter is told to show its
		// crystal material page.
		yield return StartCoroutine (NetProtocol.SyncRequest (mdnp));
		MsgManager.Broadcast (MsgHelper.Action (m_cur_plugin, "action_close"), null);

		Hashtable param = new Hashtable ();
		param.Add ("re_pos", false);
		MsgManager.Broadcast(MsgHelper.Action("ForgeMatter", "action_crystal_material_page"), param);

		yield break;
	} // action_dismantle_callback

	public IEnumerator action__d__d_suit_boost_detail_btn( Hashtable hash_param ) {
		// Expects hash_param["button"] to hold a Transform. The view writes the suit id and
		// crystal level as parameters into the button's child name, and this splits the name back
		// into that parameter list.
		GameObject btn_obj = (hash_param["button"] as Transform).gameObject;
		List<string> trans_name_list = Util.GetParamList(btn_obj.name);

		int suit_id = -1;
		int crystal_lv = 0;
		// With fewer than two parameters the defaults -1 and 0 are kept. int.TryParse writes 0
		// when a parse fails, so an unreadable id becomes 0, not -1.
		if (trans_name_list.Count > 1) {
			int.TryParse (trans_name_list [0], out suit_id);
			int.TryParse (trans_name_list [1], out crystal_lv);
		}

		// The suit found for that id and level is handed to the CrystalSuitDetails window under
		// "crystal_suit".
		CrystalSuit crystal_suit = CrystalSuitModel.GetCrystalSuitById (suit_id, crystal_lv);

		Hashtable param = new Hashtable ();
		param.Add ("crystal_suit", crystal_suit);
		MsgManager.Broadcast (MsgHelper.Action ("CrystalSuitDetails", "action_open"), param);

		yield break;
	} // action__d__d_suit_boost_detail_btn

	public IEnumerator action_crystal_suit_help_info_btn( Hashtable hash_param ) {
		Hashtable param = new Hashtable ();
		param.Add ("src_type", (int)HELP_DOC.CRYSTAL_SUIT_RULE);
		MsgManager.Broadcast (MsgHelper.Action ("HelpInfo", "action_open"), param);

		yield break;
	} // action_crystal_suit_help_info_btn
	
	//======================
	// Fields
	// Model
	private CrystalSuit m_crystal_suit;
	
	// View
	
	// Control
	
	// Custom
	private Matter m_cur_mat = new Matter();
} // ForgeMatterDetailsCtl
