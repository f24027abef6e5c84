/*
 * Collects the rewards for one reward window and passes them to the view. On open it reads a page
 * status from the parameters. The single-reward statuses take one reward, a number and a player
 * name, and the all-reward statuses take a ready reward list. All four values are written back
 * into the table before rendering. Closing renders after the base close, and the close button asks
 * the window's own plugin to close.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class EventRewardCtl : WindowBaseCtl 
{
	/*---------------------init---------------------*/
	private IEnumerator action_init(Hashtable hash_param)
	{
		yield return StartCoroutine(base.action_init(hash_param));
	}
	
	public override IEnumerator action_open(Hashtable hash_param)
	{
		yield return StartCoroutine(base.action_open(hash_param));
		
		m_page_status = (EVENT_REWARD_PAGE_STATUS)hash_param["page_status"];
		m_reward_list = new List<EventReward>();
		m_player_name = string.Empty;
		m_number = 0;

		// A status matching no case keeps the empty list, the empty name and 0 set above.
		switch(m_page_status)
		{
		case EVENT_REWARD_PAGE_STATUS.SOLO_ONE:
		case EVENT_REWARD_PAGE_STATUS.ALLIANCE_ONE:
			m_number = (int)hash_param["number"];
			m_player_name = (string)hash_param["player_name"];
			m_reward_list.Add((EventReward)hash_param["reward"]);
			break;
		case EVENT_REWARD_PAGE_STATUS.SOLO_ALL:
		case EVENT_REWARD_PAGE_STATUS.ALLIANCE_ALL:
			// The caller's list is used as it is, so the view shows exactly what the caller
			// passed.
			m_reward_list = (List<EventReward>)hash_param["reward_list"];
			break;
		}

		// These four calls run for every status, so for the ALL statuses the view receives an
		// empty name and number 0.
		AddParam(hash_param, "reward_list", m_reward_list);
		AddParam(hash_param, "page_status", m_page_status);
		AddParam(hash_param, "player_name", m_player_name);
		AddParam(hash_param, "number", m_number);
		
		RenderView(hash_param);
	}

	public override IEnumerator action_close(Hashtable hash_param)
	{
		yield return StartCoroutine(base.action_close(hash_param));
		RenderView(hash_param);
	}
	

	/*---------------------click---------------------*/	
	public IEnumerator action_close_btn(Hashtable hash_param)
	{
		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"));
		yield break;
	}
	
	/*-----------------private--------------------------*/
	private EVENT_REWARD_PAGE_STATUS m_page_status;
	private int m_number;
	private List<EventReward> m_reward_list = new List<EventReward>();
	private string m_player_name = string.Empty;
}
