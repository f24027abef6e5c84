/*
 * Shows a queue of reward tips one at a time. On open it takes the caller's list of tip details.
 * GetAnEventRewardTipDetail pops the first entry into m_tip_detail and reports whether more
 * remain, and that entry and flag go to the view. The OK button pops the next entry. The claim
 * button loads system-event mail, opens a mail detail window and closes this one. Closing also
 * clears PopTipsCtl.PopTipsShowing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class EventRewardTipCtl : WindowBaseCtl 
{
	/*---------------------init---------------------*/
	private IEnumerator action_init(Hashtable hash_param)
	{
		yield return StartCoroutine(base.action_init(hash_param));
	}
	
	public override IEnumerator action_open(Hashtable hash_param)
	{
		// Hashtable.Add throws ArgumentException if the caller's table already holds a close_sound
		// key.
		hash_param.Add("close_sound", true);
		yield return StartCoroutine(base.action_open(hash_param));

		// The cast does not copy, so popping tips empties the caller's list in place.
		m_tip_detail_list = (List<EventRewardTipDetail>)hash_param["reward_tip_list"];

		bool has_next = GetAnEventRewardTipDetail();

		AddParam(hash_param, "tip_detail", m_tip_detail);
		AddParam(hash_param, "has_next", has_next);
		PreRenderView(hash_param);
		RenderView(hash_param);
	}
	
	public override IEnumerator action_close(Hashtable hash_param)
	{
		yield return StartCoroutine(base.action_close(hash_param));
		RenderView(hash_param);
		PopTipsCtl.PopTipsShowing = false;
	}
	
	
	/*---------------------click---------------------*/
	public IEnumerator action_ok_btn(Hashtable hash_param)
	{
		// The view shows the OK button only while has_next was true, so another tip is normally
		// waiting here.
		bool has_next = GetAnEventRewardTipDetail();

		AddParam(hash_param, "tip_detail", m_tip_detail);
		AddParam(hash_param, "has_next", has_next);
		RenderView(hash_param);
		yield break;
	}
	
	public IEnumerator action_go_to_claim_btn(Hashtable hash_param)
	{
		MdNetParam param = MailModel.RequestSecondMailList((int)MAIL_DISPLAY_TYPE.SYSTEM_EVENT,
		                                                   m_tip_detail.m_mail_sender_id,
		                                                   UserData.GetUserId(),
		                                                   m_tip_detail.m_mail_id,
		                                                   1);
		yield return StartCoroutine(NetProtocol.SyncRequest(param));
		
		int err_code = NetProtocol.GetErrCode(param);
		// On any error code the window stays open and nothing else is done.
		if (err_code != 0)
		{
			yield break;
		}
		
		DetailMailList cur_detail_mail_list = MailModel.GetDetailMailList((int)MAIL_DISPLAY_TYPE.SYSTEM_EVENT);
		
		// If no mail qualifies in the loop, these empty objects are what MailDetail receives.
		MailBrief cur_mail_brief = new MailBrief();
		MailDetail mail_detail = new MailDetail();
		
		List<MailDetail> cur_detail_mail_list_temp = cur_detail_mail_list.m_mail_detail_list;
		
		for (int i = 0; i < cur_detail_mail_list_temp.Count; i++)
		{
			// Takes the first mail whose event type is neither 999 nor -1.
			if (cur_detail_mail_list_temp[i].m_event_type != 999
			    && cur_detail_mail_list_temp[i].m_event_type != -1)
			{
				cur_mail_brief = MailModel.ParseMailBrief(cur_detail_mail_list.m_mail_detail_list[i]);
				mail_detail = cur_detail_mail_list.m_mail_detail_list[i];
				break;
			}
		}
		
		Hashtable ht = new Hashtable();
		ht.Add("cache_detail_mail", cur_detail_mail_list);
		ht.Add("mail_detail", mail_detail);
		ht.Add("idx_in_list", 0);
		ht.Add("mail_type", (int)MAIL_DISPLAY_TYPE.SYSTEM_EVENT);
		ht.Add("mail_brief", cur_mail_brief);
		ht.Add("open_from_event", true);
		
		// MailWrite is closed before MailDetail opens, and this tip window closes last.
		MsgManager.Broadcast(MsgHelper.Action("MailWrite", "action_close"));
		MsgManager.Broadcast(MsgHelper.Action("MailDetail", "action_open"), ht);
		
		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"));
		yield break;
	}
	

	public IEnumerator action_close_btn(Hashtable hash_param)
	{
		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());
		yield break;
	}
	
	/*--------------------close-------------------------*/
	public bool GetAnEventRewardTipDetail()
	{
		// Example: with 3 tips it takes the first, leaves 2 and returns true. With 1 tip it leaves
		// 0 and returns false. With an empty list m_tip_detail keeps its previous tip and false is
		// returned.
		if (m_tip_detail_list.Count > 0)
		{
			m_tip_detail = m_tip_detail_list[0];
			m_tip_detail_list.RemoveAt(0);

			if (m_tip_detail_list.Count > 0)
			{
				return true;
			}

			return false;
		}

		return false;
	}
	
	/*-----------------private--------------------------*/
	private EventRewardTipDetail m_tip_detail;
	private List<EventRewardTipDetail> m_tip_detail_list;
}
