/*
 * Drives a troop-training window. Opening with a troop id loads that troop's brief and detail,
 * computes a baseline train count and renders the view. Buttons and popups talk to each other and
 * to other windows by broadcasting plugin/action messages, not by direct calls. Train requests go
 * out either synchronously while a guide runs or asynchronously with callbacks. Those callbacks
 * depend on the troop id, count and baseline that earlier actions stored in fields. A failure with
 * code 20008 on a count that differs from the baseline leads to the resource-shortage flow; any
 * other failure shows the error window.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class TrainTroopsCtl : WindowBaseCtl
{
	/// <summary>
	/// Zero unless the opener passes "status"; it is reset on each open with a troop id. After
	/// dismiss it decides whether Train (0) or MysteryShop mercenaries (anything else) is
	/// refreshed.
	/// </summary>
	private int status = 0;
	/// <summary>
	/// Minus one means no troop has been opened yet; the fail callback and action_lack_btn do
	/// nothing troop-specific in that case.
	/// </summary>
	private int m_last_troop_id = -1;
	/// <summary>
	/// Only overwritten when "cur_status" is passed, so it survives opens that omit it. It is sent
	/// back as "train_status" after a speed-up.
	/// </summary>
	private int m_troop_status = 0;
	
	/// <summary>
	/// Baseline count from CalOnceOpenCanTrainNum; a request is flagged accurate whenever its count
	/// differs from this.
	/// </summary>
	private int m_once_open_train_num = 0;
	private bool m_need_accurate_train = false;
	
	public TrainTroopsCtl ()
	{
	}
	
	#region MsgHandler
	/// <summary>
	/// A Resource refresh sent with the async-request prefix is routed to this window's
	/// action_resource_callback, which reopens it for the last troop.
	/// </summary>
	public static void Init()
	{
		MsgManager.AddListener(Const.ASY_REQ_PREFIX + MsgHelper.Action("Resource", "action_refresh"), MsgHelper.Action("TrainTroops", "action_resource_callback"), false);
	}
	#endregion
	
	#region main action
	public override IEnumerator action_open(Hashtable hash_param)
	{
		yield return StartCoroutine(base.action_open(hash_param));
		
		if (!this.gameObject.activeSelf)
		{
			this.gameObject.SetActive(true);
		}
		
		// Without "troop_id" nothing is loaded or rendered, and the fields keep the previous
		// troop's values.
		if (hash_param.ContainsKey("troop_id"))
		{
			m_last_troop_id = (int)hash_param["troop_id"];
			
			TroopBrief brief = TrainModel.GetTroopBrief(m_last_troop_id);
			AddParam(hash_param, "brief", brief);
			
			TroopDetail detail = TrainModel.GetTroopDetail(m_last_troop_id);
			AddParam(hash_param, "detail", detail);
	
			// Must follow the assignment of m_last_troop_id, because it reads that troop's detail.
			CalOnceOpenCanTrainNum();
	
			status = 0;
			if (hash_param.Contains("status"))
			{
				status = (int)hash_param["status"];
			}
			
			if (hash_param.Contains("cur_status"))
			{
				m_troop_status = (int)hash_param["cur_status"];
			}

			// Written back so the view always receives both keys, even when the caller omitted
			// them.
			AddParam (hash_param, "cur_status", m_troop_status);
			AddParam(hash_param, "status", status);
	
			RenderView(hash_param);
		}
		
		yield break;
	}
	
	public override IEnumerator action_close(Hashtable hash_param)
	{
		RenderView(hash_param);
		yield break;
	}
	#endregion
	
	#region user interfaces
	private IEnumerator action_close_btn(Hashtable map)
	{
		RenderView(map);
		yield break;
	}
	
	private IEnumerator action_item_icon_btn(Hashtable map)
	{
		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_item_stats_btn"), new Hashtable());
		yield break;
	}
	
	private IEnumerator action_item_stats_btn(Hashtable map)
	{
		// Cleared first so the stats view receives only the troop id and the dismiss callback.
		ClearParam(map);
		AddParam(map, "troop_id", m_last_troop_id);
		AddParam(map, "dismiss_callback", MsgHelper.Action(m_cur_plugin, "action_dismiss_callback"));
		RenderView(map);
		yield break;
	}

	private IEnumerator action_dismiss_callback(Hashtable map)
	{
		if (status == 0)
		{
			MsgManager.Broadcast(MsgHelper.Action("TrainTroops", "action_close"), new Hashtable());
			MsgManager.Broadcast(MsgHelper.Action("Train", "action_refresh"), new Hashtable());
		}
		else
		{
			MsgManager.Broadcast(MsgHelper.Action("TrainTroops", "action_close"), new Hashtable());
			MsgManager.Broadcast(MsgHelper.Action("MysteryShop", "action_refresh_mercenary"), new Hashtable());
		}

		yield break;
	}
	
	/// <summary>
	/// Static so the static action_train_callback can report the count; every instance shares it.
	/// </summary>
	static int m_train_num = 0; /// need call-back knew here
	private IEnumerator action_train_btn(Hashtable map)
	{
		if (map != null && map.ContainsKey("num_lb"))
		{
			// When "num_lb" is absent or the map is null, the previous count is reused. This is
			// how the retry from action_train_pop_real_callback, which passes null, repeats the
			// earlier click.
			m_train_num = int.Parse(Util.CommaStringToLongValue((string)map["num_lb"]).ToString());
		}

		//1.判断是否有造兵队列
		if (!TrainModel.HasTrainingTroop())
		{
			//1.1.无队列时 数量 == 0 不进行点击
			if (m_train_num == 0)
			{
				SetErrorWindow(DocmData.GetErrorDesc(10009));
				yield break;
			}

			//1.2.发送造兵协议
			m_need_accurate_train = m_train_num != m_once_open_train_num;
			MdNetParam mdnp = TrainModel.RequestTrainTroop(m_last_troop_id, m_train_num, m_need_accurate_train);

			//1.3.资源足够的前提下 造兵引导时预处理
			if (GuideModel.IsGuideing()){
				// During a guide the request is awaited. The window closes and Train is told
				// (status 2) only on success; on an error nothing more happens.
				yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));
				int err_code = NetProtocol.GetErrCode(mdnp,true);
				if (err_code != 0)
				{
					yield break;
				}
				MusicManager.Play(Enum_Music.xunlian_1.ToString(), false, 1, false);
				MsgManager.Broadcast(MsgHelper.Action("TrainTroops", "action_close"), null);
				System.Collections.Hashtable train_btn_callback_param = new System.Collections.Hashtable();
				train_btn_callback_param.Add("status", 2);
				MsgManager.Broadcast(MsgHelper.Action("Train", "action_train_btn_callback"), train_btn_callback_param);
			}
			else{
				// Callbacks are attached before sending, and the window closes at once without
				// waiting for the reply.
				mdnp.m_suc_callback = action_train_callback;
				mdnp.m_fail_callback = action_train_fail_callback;
				NetProtocol.AsyncRequest(mdnp);
				
				MsgManager.Broadcast(MsgHelper.Action("TrainTroops", "action_close"), null);
			}
		}
		else
		{
			//1.4.有队列时 预处理
			if (TrainModel.IsTrainMaxQueue(m_last_troop_id) == true)
			{
				SetMaxQueueErrorWindow ( DocmData.GetLabel(17030));
				yield break;
			}
			else
			{
				SetErrorWindow(DocmData.GetErrorDesc(10001));
				yield break;
			}
		}
	}
	
	/// <summary>
	/// Reads the static count set by the last train click, so it reports whatever m_train_num holds
	/// when the reply arrives.
	/// </summary>
	public static void action_train_callback(NetParam param)
	{
		System.Collections.Hashtable train_btn_callback_param = new System.Collections.Hashtable();
		train_btn_callback_param.Add("status", 2);
		train_btn_callback_param.Add ("train_num", m_train_num);
		MsgManager.Broadcast(MsgHelper.Action("Train", "action_train_btn_callback"), train_btn_callback_param);
	}
	
	private IEnumerator action_instant_train_btn(Hashtable map)
	{
		//1.判断数量
		int num = int.Parse(Util.CommaStringToLongValue((string)map["num_lb"]).ToString());
		if (num == 0)
		{
			SetErrorWindow(DocmData.GetErrorDesc(10009));
			yield break;
		}
		
		// A count above the troop's maximum reopens the window via action_resource_callback and
		// shows error 10219.
		if (num > TrainModel.GetTroopDetail(m_last_troop_id).m_max_train_num)
		{
			MsgManager.Broadcast (MsgHelper.Action (m_cur_plugin, "action_resource_callback"), new Hashtable ());
			SetErrorWindow (DocmData.GetErrorDesc (10219));
			yield break;
		}
		
		// Built only to read its gem cost under "key5"; no request is sent with this object.
		MdNetParam mdnp = TrainModel.RequestInstantTrainTroop(m_last_troop_id, num, false);
		int cost_resource_gems = (int)mdnp.m_params ["key5"];
		//2.判断钻石的消耗是否超过提示消耗值
		if (cost_resource_gems < DataUtil.GetConsumeRemind())
		{
			//调用各自界面的扣钻提示
			System.Collections.Hashtable ht = new System.Collections.Hashtable();
			ht.Add("troop_num", num);		
			MsgManager.Broadcast(MsgHelper.Action("TrainTroops", "action_instant_train_btn_callback"), ht);
		}
		//3.否则走全局扣钻提示
		else
		{
			string cb = MsgHelper.Action("TrainTroops", "action_instant_train_btn_callback");
			System.Collections.Hashtable ht = new System.Collections.Hashtable();
			ht.Add("troop_num", num);
			
			string SPEED_UP_CONSUME_REMIND = DocmData.GetLabel(16027);
			MdUtil.ConsumeRemind(cb, SPEED_UP_CONSUME_REMIND, ht,string.Empty,string.Empty, string.Empty);
		}
		
		yield break;
	}
	
	private IEnumerator action_instant_train_btn_callback(Hashtable hash_param)
	{
		int num = 0;
		
		if (hash_param.Contains("troop_num"))
		{
			num = (int)hash_param["troop_num"];
		}
		// Gems are checked again at confirm time. If there are too few, the window closes and Iap
		// opens.
		int need_gems = TrainModel.GetTrainGems(m_last_troop_id, num);
		
		if (need_gems > UserData.GetGems())
		{
			MsgManager.Broadcast(MsgHelper.Action("TrainTroops", "action_close"), null);
			MsgManager.Broadcast(MsgHelper.Action("Iap", "action_open"), new Hashtable());
		}
		else
		{
			// The flag is recomputed because the confirmed count may differ from the opened
			// baseline.
			m_need_accurate_train = num != m_once_open_train_num;
			MdNetParam mdnp = TrainModel.RequestInstantTrainTroop(m_last_troop_id, num, m_need_accurate_train);
			mdnp.m_suc_callback = action_instant_train_callback;
			mdnp.m_fail_callback = action_train_fail_callback;
			NetProtocol.AsyncRequest(mdnp);
			
			MsgManager.Broadcast(MsgHelper.Action("TrainTroops", "action_close"), null);
		}
		
		yield break;
	}


	public void action_train_fail_callback(NetParam param)
	{
		// The shortage flow needs all three conditions. For example, code 20008 on a non-accurate
		// request falls through to the generic error window. Note that m_train_num is not updated
		// by instant training, so here it holds the last value set by a train click or requirement
		// item.
		if ((param.m_err_code == 20008) && (m_need_accurate_train == true) && (m_last_troop_id != -1))
		{
			TroopDetail detail = TrainModel.GetTroopDetail(m_last_troop_id);
			// Only counts above the maximum open the lack flow; otherwise this error is silently
			// dropped.
			if (m_train_num > detail.m_max_train_num)
			{
				System.Collections.Hashtable data = new System.Collections.Hashtable();
				data.Add("train_num", m_train_num);
				MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_lack_btn"), data);
			}
		}
		else
		{
			string err_desc = DocmData.GetErrorDesc(param.m_err_code);
			Hashtable ht = new Hashtable();
			ht.Add("status", 0);
			ht.Add("content", err_desc);
			MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), ht);
			
			// Reopens the window so the view reflects current resources after the error.
			MsgManager.Broadcast(MsgHelper.Action("TrainTroops", "action_resource_callback"), new Hashtable());
		}
	}
	
	/// <summary>
	/// Unlike action_train_callback, this sends no status or count to Train.
	/// </summary>
	public static void action_instant_train_callback(NetParam param)
	{
		System.Collections.Hashtable ht = new System.Collections.Hashtable();
		MsgManager.Broadcast(MsgHelper.Action("Train", "action_train_btn_callback"), ht);
	}
	
	private IEnumerator action_speed_up_btn(Hashtable hash_param)
	{
		Hashtable speed_up_hash = new Hashtable();
		
		TroopDetail detail = TrainModel.GetTroopDetail(m_last_troop_id);
		// The speed-up targets the training queue for this troop's function type, not the troop
		// itself.
		TroopTrain training = TrainModel.GetTrainingByFunctionType(detail.m_attribute.m_function_type);
		long action_id = training.m_action_id;
		
		speed_up_hash.Add("action_id", action_id);
		speed_up_hash.Add("action_callback", MsgHelper.Action(m_cur_plugin, "action_speed_up_callback"));
		
		MsgManager.Broadcast(MsgHelper.Action("SpeedUp", "action_open"), speed_up_hash);
		
		yield break;
	}
	
	private IEnumerator action_speed_up_callback(Hashtable hash_param)
	{
		Hashtable hashtable = new Hashtable();
		
		hashtable.Add("troop_id", m_last_troop_id);
		hashtable.Add("train_status", m_troop_status);
		
		MsgManager.Broadcast(MsgHelper.Action("Train", "action_open"), hashtable);
		// The same table reopens both windows with the stored troop and status.
		MsgManager.Broadcast(MsgHelper.Action("TrainTroops", "action_open"), hashtable);
		
		yield break;
	}
	#endregion
	
	#region 满队列处理 ==
	/// <summary>
	/// Set by SetMaxQueueErrorWindow and read by both popup callbacks, so the popup must open
	/// before they run.
	/// </summary>
	int m_cost_gems = 0;
	private void SetMaxQueueErrorWindow(string content)
	{
		TroopDetail detail = TrainModel.GetTroopDetail(m_last_troop_id);
		TroopTrain train = TrainModel.GetTrainingByFunctionType(detail.m_attribute.m_function_type);
		ActionDetail action = ActionModel.GetActionDetail(train.m_action_id, 4);
		
		
		// Time left on the queue's action (end minus current game time) is converted to gems.
		int remain_time = (int)(action.m_time_end - TimerManager.GameTime());
		m_cost_gems = DataUtil.TimeToGem(remain_time);
		
		System.Collections.Hashtable ht = new System.Collections.Hashtable();
		ht.Add("recommend_desc", content);
		ht.Add("speed_up_callback", MsgHelper.Action(m_cur_plugin, "action_train_pop_callback"));
		ht.Add("cost_gems", m_cost_gems);
		MsgManager.Broadcast(MsgHelper.Action("TroopTrainingPop", "action_open"), ht);
	}
	
	private IEnumerator action_train_pop_callback(Hashtable hash_param)
	{
		// Same threshold rule as instant training: below it, no confirmation is asked.
		if (m_cost_gems < DataUtil.GetConsumeRemind())
		{
			MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_train_pop_real_callback"),new Hashtable());
		}
		else
		{
			string SPEED_UP_CONSUME_REMIND = DocmData.GetLabel(16027);
			string confirm_cb = MsgHelper.Action(m_cur_plugin, "action_train_pop_real_callback");
			MdUtil.ConsumeRemind(confirm_cb, SPEED_UP_CONSUME_REMIND, new Hashtable(), string.Empty, string.Empty, string.Empty);		
		}
		
		yield break;
	}
	
	private IEnumerator action_train_pop_real_callback(Hashtable hash_param)
	{
		TroopDetail detail = TrainModel.GetTroopDetail(m_last_troop_id);
		TroopTrain train = TrainModel.GetTrainingByFunctionType(detail.m_attribute.m_function_type);

		// An action id of 0 skips the speed-up and retries training directly.
		if (train.m_action_id != 0)
		{
			MdNetParam mdnp = ActionModel.RequestGemSpeedUp(train.m_action_id, m_cost_gems);
			// The speed-up must succeed before training is retried; on error the retry is skipped.
			yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));

			int err_code = NetProtocol.GetErrCode(mdnp, true);
			if (err_code != 0)
			{
				yield break;
			}
		}

		// A null map makes action_train_btn reuse the stored m_train_num.
		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_train_btn"),null);
		yield break;
	}
	
	/// <summary>
	/// Status defaults to 0, which every caller in this class relies on.
	/// </summary>
	private void SetErrorWindow(string content, int status=0)
	{
		System.Collections.Hashtable ht = new System.Collections.Hashtable();
		ht.Add("status", status);
		ht.Add("content", content);
		MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), ht);
	}
	#endregion
	#region Field
	
	public IEnumerator action_guide_btn(Hashtable map)
	{
		Transform btn = (Transform)map["button"];
		
		// The parameters come from the name of the button's fourth ancestor: index 0 is the guide
		// kind, 1 the id, 2 a flag.
		List<string> param_list = Util.GetParamList(btn.parent.parent.parent.parent.name);
		int quest_guide_type = int.Parse(param_list[0]);
		int id_temp = int.Parse(param_list[2]);
		// 8 maps to 103; 7 and 31 map to 100 when the flag is 0 and to 101 otherwise; anything
		// else maps to -1.
		switch (int.Parse(param_list[0]))
		{
			case 8:
				quest_guide_type = 103;
				break;
			case 7:
				if (id_temp == 0)
				{
					quest_guide_type = 100;
				}
				else
				{
					quest_guide_type = 101;
				}
				break;
			case 31:
				if (id_temp == 0)
				{
					quest_guide_type = 100;
				}
				else
				{
					quest_guide_type = 101;
				}
				break;
			default:
				quest_guide_type = -1;
				break;
		}
		
		int id = int.Parse(param_list[1]);
		if (quest_guide_type == 100 || quest_guide_type == 101)
		{
			// For 100 and 101 the id is a building type and is replaced by that building's
			// attribute id.
			id = BuildingModel.GetBuildingAttrByType(id).m_id;
		}
		
		if (quest_guide_type == 100)
		{
			// A building with a construct position (not -1) switches the guide to 150.
			int pos = BuildingModel.GetConstructBuildingPos(id);
			if (pos != -1)
			{
				quest_guide_type = 150;
			}
		}
		
		System.Collections.Hashtable hash_table = new System.Collections.Hashtable();
		hash_table.Add("quest_guide_type", quest_guide_type);
		hash_table.Add("id", id);
		MsgManager.Broadcast(MsgHelper.Action("QuestGuide", "action_open"), hash_table);
		
		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new System.Collections.Hashtable());
		yield break;
	}
	
	public IEnumerator action_lack_btn(Hashtable map)
	{
		// Defaults to one unit when no count is supplied.
		int num = 1;
		if (map.ContainsKey("train_num"))
		{
			num = (int)map["train_num"];
		}
		
		if (m_last_troop_id == -1)
		{
			yield break;
		}
		
		TroopDetail detail = TrainModel.GetTroopDetail(m_last_troop_id);
		// Opens the resource window for the first unmet requirement only. It passes the full
		// requirement list scaled to num.
		for (int i = 0; i < detail.m_requirement.Count; i++)
		{
			Requirement require = detail.m_requirement[i];
			require = TrainModel.UpdateRequirementMeet(require, num);
			if (!require.m_meeted)
			{
				Hashtable ht = new Hashtable();
				
				ht.Add("resource_id", require.m_id);
				ht.Add("require_dic", DataUtil.GetRequireResourceIdList(detail.m_requirement, num, true));
				ht.Add("resource_callback", MsgHelper.Action(m_cur_plugin, "action_resource_callback"));
				MsgManager.Broadcast(MsgHelper.Action("Resource", "action_open"), ht);
				break;
			}
		}
		
		yield break;
	}
	
	private IEnumerator action_resource_callback(Hashtable map)
	{
		Hashtable ht = new Hashtable();
		
		ht.Add("troop_id", m_last_troop_id);
		MsgManager.Broadcast(MsgHelper.Action("TrainTroops", "action_open"), ht);
		
		yield break;
	}
	
	private IEnumerator action__d_requirement_item(Hashtable map)
	{
		Transform btn = (Transform)map["button"];
		// The first name parameter is the index into the troop's requirement list.
		List<string> param = Util.GetParamList(btn.name);
		
		if (param.Count > 0)
		{
			int require_index = int.Parse(param[0]);
			TroopDetail detail = TrainModel.GetTroopDetail(m_last_troop_id);
			Requirement require = detail.m_requirement[require_index];
			
			// Stored in the shared static count, so a later fail callback compares against this
			// value.
			m_train_num = int.Parse(Util.CommaStringToLongValue((string)map["num_lb"]).ToString());
			Hashtable ht = new Hashtable();
			ht.Add("resource_id", require.m_id);
			ht.Add("require_dic", DataUtil.GetRequireResourceIdList(detail.m_requirement, m_train_num, true));
			ht.Add("resource_callback", MsgHelper.Action(m_cur_plugin, "action_resource_callback"));
			MsgManager.Broadcast(MsgHelper.Action("Resource", "action_open"), ht);
		}
		
		yield break;
	}
	#endregion
	
	private IEnumerator action_ui_mask(Hashtable map)
	{
		// A mask tap behaves exactly like the close button.
		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close_btn"), new System.Collections.Hashtable());
		yield break;
	}
	
	private void CalOnceOpenCanTrainNum()
	{
		// Cleared here so a stale flag from a previous troop cannot reach the fail callback.
		m_need_accurate_train = false;
		TroopDetail detail = TrainModel.GetTroopDetail(m_last_troop_id);
		
		float factor = 1;
		for (int i = 0, count = detail.m_requirement.Count; i < count; ++i)
		{
			Requirement require = detail.m_requirement[i];
			// Only the first limiting type-3 requirement is examined; the loop stops there whether
			// or not its id is 0 or 1.
			if (require.m_is_the_limit == true && require.m_type == 3)
			{
				if (require.m_id == 1 || require.m_id == 0)
				{
					if (ResourceModel.GetTotalUpkeep(require.m_id) > ResourceModel.GetTotalProduction(require.m_id))
					{
						// Upkeep above production trims the baseline to 95 percent.
						factor = 0.95f;
					}
				}
				
				break;
			}
		}
		
		// The cast truncates. For example, a max of 200 gives 190, and a max of 7 gives 6 (from
		// 6.65).
		m_once_open_train_num = (int)(detail.m_max_train_num * factor);
	}
}
