/*
 * Controls a dialog for using several copies of one item at once, with the cap on the count
 * depending on m_cur_type. action_open stores the type, the item id and the caller's callback,
 * plus targets for two types: an action id and type for type 1, a quest detail for type 3.
 * action_refresh rereads the item and its limits and either closes the dialog or renders the item
 * with max_item_num. Plus, minus and use presses only forward to the view.
 * action_use_item_callback sends the request with the chosen select_num, closes on success and
 * then broadcasts the caller's callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
public class ItemOpenMutliCtl : WindowBaseCtl 
{
	
	int m_cur_type = 0;
	long m_action_id = 0;
	int m_action_type = 0;
    SpeedUpBase m_speedup_base;
	int m_item_id = 0;
	Item m_item;
	int m_min_value = 1;
	int m_cur_value = 1;

	string m_action_callback;
	Hashtable m_callback_param;
	
	TimeQuestDetail m_vip_quest;

	public ItemOpenMutliCtl():base(){}

	public override IEnumerator action_open(Hashtable hash_param)
	{
		yield return StartCoroutine(base.action_open(hash_param));
		ClearParam(hash_param);
		
		if (!gameObject.activeSelf)
		{
			gameObject.SetActive(true);
		}
		
		if (hash_param.ContainsKey("type"))
		{
			m_cur_type = (int)hash_param["type"];
		}
		
		if ( hash_param.ContainsKey("item_id") )
		{
			m_item_id = (int)hash_param["item_id"];
		}

		if (hash_param.ContainsKey("action_callback"))
		{
			m_action_callback = (string)hash_param["action_callback"];
		}
		else
		{
			// Reset to null so a callback from an earlier open is not fired for this one.
			m_action_callback = null;
		}

		if (hash_param.ContainsKey("callback_param"))
		{
			m_callback_param = (Hashtable)hash_param["callback_param"];
		}
		else
		{
			// An empty table instead of null keeps the final callback broadcast's argument
			// non-null.
			m_callback_param = new Hashtable();
		}
		
		if (m_cur_type == 1) // 建设和科技
		{
			if (hash_param.ContainsKey("action_id"))
			{
				m_action_id = (long)hash_param["action_id"];
			}
			if (hash_param.ContainsKey("action_type"))
			{
				m_action_type = (int)hash_param["action_type"];
			}
		}
		
		if (m_cur_type == 3)
		{
			// Type 3 casts without a key check, so callers of that type must pass vip_quest.
			m_vip_quest = (TimeQuestDetail)hash_param["vip_quest"];
		}

		if (hash_param.ContainsKey("resource_type"))
		{
			AddParam(hash_param, "resource_type", hash_param["resource_type"]);
		}

		AddParam(hash_param, "cur_type", m_cur_type);
		RenderView(hash_param);
	}
	
	public override IEnumerator action_close(Hashtable hash_param)
	{
		
		RenderView(hash_param);
		yield break;
	}

	public IEnumerator action_refresh(Hashtable hash_param)
	{
		m_item = ItemModel.GetItemById(m_item_id);
		int max_item_num = 0;
		int vip_limit_num = 0;
		// Each branch that finds nothing left to use closes the dialog through the plugin's own
		// action_close message instead of rendering.
		if (m_item.m_own <= 0)
		{
			MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), hash_param);
			yield break;
		}

		if (m_cur_type == 1)
		{
			vip_limit_num = BuffModel.GetTotalBuff(296);
			if (vip_limit_num <= 0)
			{
				MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), hash_param);
				yield break;
			}

            m_speedup_base = SpeedUpModel.GetSpeedUpBase(m_action_id, m_action_type);


			if (!ActionModel.ActionCanFreeSpeedUp(m_action_type))
			{
				// When the action cannot get free speed-up time, none is subtracted, so the whole
				// remaining time counts.
				m_speedup_base.m_free_time = 0;
			}
			
			long speed_time = m_speedup_base.m_end_time - TimerManager.GameTime() - m_speedup_base.m_free_time;
			if (speed_time <= 0)
			{
				MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), hash_param);
				yield break;
			}
		}
		else if (m_cur_type == 3)
		{
			vip_limit_num = BuffModel.GetTotalBuff(296);
			if (vip_limit_num <= 0)
			{
				MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), hash_param);
				yield break;
			}
			
			// Reloads the quest by its index so the end time reflects current state rather than
			// the copy passed to action_open.
			m_vip_quest = QuestModel.GetTimeQuestDetailByIdx(6, m_vip_quest.m_idx);
			
			long speed_time = m_vip_quest.m_end_time - TimerManager.GameTime();
			if (speed_time <= 0)
			{
				MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), hash_param);
				yield break;
			}
		}
		else if (m_cur_type == 0 || m_cur_type == 2)
		{
			vip_limit_num = BuffModel.GetTotalBuff(311);
			if (vip_limit_num <= 0)
			{
				MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), hash_param);
				yield break;
			}
		}
		else if (m_cur_type == 4)
		{
			vip_limit_num = BuffModel.GetTotalBuff(347);
			if (vip_limit_num <= 0)
			{
				MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), hash_param);
				yield break;
			}
		}
		else if (m_cur_type == 5)
		{
			vip_limit_num = BuffModel.GetTotalBuff(348);
			if (vip_limit_num <= 0)
			{
				MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), hash_param);
				yield break;
			}
		}

		// The cap is the smallest of the buff limit, the owned count and the count still needed;
		// for example, limit 10, own 5 and needed 13 give 5. A type outside 0 to 5 leaves
		// vip_limit_num at 0, so the cap is 0.
		max_item_num = Mathf.Min(vip_limit_num, m_item.m_own);
		max_item_num = Mathf.Min(max_item_num, GetMaxItemNumValue());
		ClearParam(hash_param);
		AddParam(hash_param, "item", m_item);
		AddParam(hash_param, "max_item_num", max_item_num);
		AddParam(hash_param, "speedup_base", m_speedup_base);
		AddParam(hash_param, "vip_quest", m_vip_quest);
		RenderView(hash_param);
		yield return null;
	}

	IEnumerator action_use_btn(Hashtable param)
	{
		AddParam(param, "button", param["button"]);
		RenderView(param);
		yield break;
	}
	
	IEnumerator action_close_btn(Hashtable param)
	{
		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), param);
		yield break;
	}

	IEnumerator action_use_item_callback(Hashtable param)
	{
		int select_num = (int)param["select_num"];
		MdNetParam net_param = null;
		if (m_cur_type == 1)
		{
			// The last two arguments name what the items apply to: the speed-up target for type 1,
			// the quest index with a fixed 67 for type 3, and 1, 1 for the rest.
			net_param = ItemModel.RequestUseItemMutli(m_cur_type, m_item_id, select_num, m_action_id, m_action_type);
		}
		else if (m_cur_type == 3)
		{
			net_param = ItemModel.RequestUseItemMutli(m_cur_type, m_item_id, select_num, m_vip_quest.m_idx, 67);
		}
		else
		{
			net_param = ItemModel.RequestUseItemMutli(m_cur_type, m_item_id, select_num, 1, 1);
		}

		MsgManager.Broadcast(MsgHelper.Action("Mask", "action_open"));

		AddParam(param, "button", param["button"]);
		RenderView(param);
		net_param.m_wait_time = 0.9f;
		
		yield return StartCoroutine(NetProtocol.SyncRequest(net_param));
		MsgManager.Broadcast(MsgHelper.Action("Mask", "action_close"));
		int err_code = NetProtocol.GetErrCode(net_param);
		if (err_code == 0)
		{
			// The callback is broadcast only on success, after the close message.
			MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), param);
			if (m_action_callback != null)
			{
				MsgManager.Broadcast(m_action_callback, m_callback_param);
			}
		}
	}
	
	public IEnumerator action_can_plus_btn(Hashtable hash_param)
	{
		RenderView(hash_param);
		yield break;
	}

	public IEnumerator action_can_minus_btn(Hashtable hash_param)
	{
		RenderView(hash_param);
		yield break;
	}
	
	int GetMaxItemNumValue()
	{
		// int.MaxValue means no extra cap; types 0 and 2, and any type without a branch here, keep
		// it.
		int nRet = int.MaxValue;
		if (m_cur_type == 1)
		{
            long speed_time = m_speedup_base.m_end_time - TimerManager.GameTime() - m_speedup_base.m_free_time;
			Reward cost_reward = GetReward(19);
			// Remaining time divided by the per-item amount of reward type 19, rounded up: 3700
			// over 300 gives 12.33, so 13 items.
			nRet = (int)Mathf.Ceil(speed_time / (float)cost_reward.m_num);
		}
		else if (m_cur_type == 3)
		{
			long speed_time = m_vip_quest.m_end_time - TimerManager.GameTime();
			Reward cost_reward = GetReward(19);
			nRet = (int)Mathf.Ceil(speed_time / (float)cost_reward.m_num);
		}
		else if (m_cur_type == 4)
		{
			// The points still needed for the next VIP stage, divided by the per-item amount of
			// reward type 11 and rounded up.
			int speed_time = VipModel.GetNextVipStageNeedPoint();
			Reward cost_reward = GetReward(11);
			nRet = (int)Mathf.Ceil(speed_time / (float)cost_reward.m_num);
		}
		else if (m_cur_type == 5)
		{
			long speed_time = DragonModel.NeedExpToMaxLevel();
			Reward cost_reward = GetReward(44);
			// Uses double because the experience need is a long, whose large values a float would
			// round.
			nRet = (int)Util.CeilToLong(speed_time / (double)cost_reward.m_num);
		}
		return nRet;
	}

	Reward GetReward(int reward_type)
	{
		// Returns the first reward of the given type in list order; with no match, a fresh Reward
		// is returned rather than null.
		List<Reward> itemReward = m_item.m_reward_list;
		Reward reward = new Reward();
		for (int i = 0; i <= itemReward.Count - 1; i++)
		{
			if (itemReward[i].m_type == reward_type)
			{
				reward = itemReward[i];
				break;
			}
		}
		
		return reward;
	}

}
