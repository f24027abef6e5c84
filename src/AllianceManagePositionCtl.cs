/*
 * Changes a given alliance member's position or kicks them. action_open stores the target player,
 * proposes that player's current position and renders. Clicking a position row updates the
 * proposal, and the assign button then asks for confirmation, reports a full position, or goes
 * straight to the server request. A successful change or a kick closes the window, and closing
 * broadcasts the caller's optional callback with its parameters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AllianceManagePositionCtl : WindowBaseCtl
{
	private PlayerDetail m_player; 
	private int m_target_user_pos;
	private string m_action_callback;
	private Hashtable m_call_back_param;

	public AllianceManagePositionCtl()
	{
		
	}
	
	public static void Init()
	{
		// A data-layer position change closes this window.
		MsgManager.AddListener(MsgHelper.Action(MsgHelper.DATA, MsgHelper.ACTION_ALLIANCE_POS_CHANGE),
		                       MsgHelper.Action(MsgHelper.AllianceManagePosition, MsgHelper.ACTION_CLOSE), false);
	}

	public override IEnumerator action_open(Hashtable hash_param)
	{
        yield return StartCoroutine(base.action_open(hash_param)); 

		// The map must carry a player; otherwise the cast yields null and reading its position
		// throws.
		m_player = (PlayerDetail)hash_param["player"];
		m_target_user_pos = m_player.m_alliance_position_id;
		m_action_callback = string.Empty;
		if(hash_param.ContainsKey("callback"))
		{
			m_action_callback = (string)(hash_param["callback"]);
		}
		// Defaults to an empty table, so action_close always has parameters to broadcast.
		m_call_back_param = new Hashtable();
		if(hash_param.ContainsKey("callback_param"))
		{
			m_call_back_param = (Hashtable)(hash_param["callback_param"]);
		}

		ClearParam(hash_param);
		AddParam(hash_param, "player" , m_player);
		RenderView(hash_param);
		yield break;
	}
	
	public override IEnumerator action_close(Hashtable hash_param)
	{
		// The caller's callback is sent before the view closes.
		if(!string.IsNullOrEmpty(m_action_callback))
		{
			MsgManager.Broadcast(m_action_callback, m_call_back_param);
		}
		RenderView(hash_param);
		yield break;
	}

	public IEnumerator action_close_button(Hashtable map)
	{
		MsgManager.Broadcast(MsgHelper.Action(MsgHelper.AllianceManagePosition,MsgHelper.ACTION_CLOSE),new Hashtable());
		yield break;
	}

	//点击踢出按钮
	IEnumerator action_kick_btn(Hashtable map)
	{

		Hashtable hash = new Hashtable();
		hash.Add("prompt_type", 6);
		hash.Add("content", DocmData.GetLabel(28131));
		hash.Add("left_btn_lb", DocmData.GetLabel(17));
		hash.Add("right_btn_lb", DocmData.GetLabel(28130));
		hash.Add("right_callback", MsgHelper.Action(m_cur_plugin, MsgHelper.ACTION_KICK_CALLBACK));
		MsgManager.Broadcast(MsgHelper.Action(MsgHelper.PromptInfo, MsgHelper.ACTION_OPEN), hash);
		
		yield break;

	}

	//点击踢出确定的回调
	IEnumerator action_kick_callback(Hashtable map)
	{
		// The kick request targets the member stored by action_open.
		MdNetParam mdnp = AllianceModel.RequestKick(m_player.m_user_id);
		yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));
		int ret = NetProtocol.GetErrCode(mdnp);
		
		MsgManager.Broadcast(MsgHelper.Action(MsgHelper.DATA, MsgHelper.ACTION_ALLIANCE_KICK_MEMBER), null );
		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, MsgHelper.ACTION_CLOSE), new Hashtable());
		yield break;
	}

	IEnumerator action__d_pos_item(Hashtable map)
	{
		Transform button = (Transform)map["button"];
		string string_button = button.name;

		// The view's SetPosInfo named the row Util.AddParam(pos) plus pos_item; a non-numeric
		// first parameter leaves pos at 0.
		List<string> param_list=Util.GetParamList(string_button);
		int pos= 0;
		int.TryParse(param_list[0], out pos);
		m_target_user_pos = pos;
		
		// view__d_pos_item uses pos to move the highlight and toggle the assign buttons.
		AddParam(map, "pos" ,pos);
		RenderView(map);
		yield break;
	}

	IEnumerator action_assign_btn(Hashtable map)
	{
		//是大统领
		if(m_target_user_pos == (int)AllianceModel.ALLIANCE_POS.CHANCELLOR)
		{
			Hashtable hash_param =  new Hashtable();
			hash_param.Add("content", DocmData.GetErrorDesc(10149));

			hash_param.Add("button_num", 2);
			// Making someone chancellor needs confirmation: the error window's right button
			// triggers action_change_pos.
			hash_param.Add("right_callback", MsgHelper.Action(m_cur_plugin, MsgHelper.ACTION_CHANGE_POS));
			MsgManager.Broadcast(MsgHelper.Action(MsgHelper.Error, MsgHelper.ACTION_OPEN), hash_param);
		}
		else if(AllianceModel.GetAlliancePosNum(m_target_user_pos) >= AllianceModel.GetAlliancePosNumLimit(m_target_user_pos))
		{
			// Example: a position with a limit of 4 and 4 holders is full. The error text gets
			// that position's name, or an empty name if the lookup fails.
			Hashtable hash_error =  new Hashtable();
			DocmBaseData.AlliancePosition pos_data = new DocmBaseData.AlliancePosition();
			string pos_name = string.Empty;
			if(DocmData.TryAlliancePositionById(m_target_user_pos, ref pos_data))
			{
				pos_name = pos_data.name;
			}

			hash_error.Add("content", DocmData.GetEscLabel(DocmData.GetErrorDesc(10152), pos_name)  );
			MsgManager.Broadcast(MsgHelper.Action(MsgHelper.Error, MsgHelper.ACTION_OPEN), hash_error);
		}
		else
		{
			// Other positions with a free slot skip confirmation.
			MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, MsgHelper.ACTION_CHANGE_POS), null);
		}
		yield break;
	}

	IEnumerator action_change_pos(Hashtable map)
	{
		// Sends the player's current and target positions. On a nonzero error code nothing is
		// broadcast and the window stays open.
		MdNetParam mdnp = AllianceModel.RequestMemberPosition(m_player.m_user_id, m_player.m_alliance_position_id,m_target_user_pos);
		yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));
		int ret = NetProtocol.GetErrCode(mdnp);
		if(ret == 0)
		{
			Hashtable hash = new Hashtable();
			hash.Add("user_id", m_player.m_user_id);
			MsgManager.Broadcast(MsgHelper.Action(MsgHelper.DATA, MsgHelper.ACTION_ALLIANCE_POS_CHANGE), hash);
			
			MsgManager.Broadcast(MsgHelper.Action(MsgHelper.AllianceManagePosition, MsgHelper.ACTION_CLOSE), new Hashtable());
		}

	}
}
