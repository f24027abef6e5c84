/*
 * Drives the training window of a building: it works out which troop list the building offers,
 * remembers the selected tab and the current training job, and answers button messages. Opening
 * reads the building and tab from the message and rebuilds the parameter table for the view. Each
 * tab handler then asks TrainModel for the training state and for the troop briefs of that
 * building type and tab, and passes them on through RenderView. Cancel, speed-up and help act on
 * the job stored by the last tab handler or train callback, and their follow-ups reopen the window
 * through the Train action_open message.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class TrainCtl : BuildingBaseCtl
{
	/// <summary>
	/// Function type of the building this window was opened for; together with m_cur_status it
	/// selects which troop briefs TrainModel returns.
	/// </summary>
	private int m_function_type;
	/// <summary>
	/// True between action_open and action_close; action_train_btn_callback checks it after its
	/// delay so a closed window is not rendered again.
	/// </summary>
	private bool m_window_open;
	/// <summary>
	/// Selected tab: 0 for normal, 1 for savage, 2 for elves, as set by the three tab handlers; it
	/// is sent back as train_status so a reopen lands on the same tab.
	/// </summary>
	private int m_cur_status;
	/// <summary>
	/// Training job last fetched from TrainModel; cancel, speed-up and help send its m_action_id,
	/// so they rely on a tab handler or the train callback having run first.
	/// </summary>
	private TroopTrain m_troop_train;
	private TroopBrief m_last_select_troop;
	private int m_cur_idx = -1;

	public TrainCtl()
	{

	}

	public static void Init()
	{
		// Maps the refresh message onto action_refresh, so an outside refresh reopens the window
		// on the current tab.
		MsgManager.AddListener(MsgHelper.Action("refresh", "action_refresh_train_troop"), MsgHelper.Action("Train", "action_refresh"), false);
	}

    #region data callback
    public override IEnumerator action_open(Hashtable hash_param)
	{
		yield return StartCoroutine(base.action_open(hash_param));
		if (!gameObject.activeSelf)
			gameObject.SetActive(true);

		// The building position leads through the city slot to the building's attributes, whose
		// function type decides the troop list.
		if (hash_param.ContainsKey("building_pos"))
		{
			int pos = (int)hash_param["building_pos"];
			BasicSpaceInfo spaceInfo = CityModel.GetBasicSpaceInfo(pos);
			BuildingAttribute buildingAttr = BuildingModel.GetBuildingAttribute(spaceInfo.m_building_id);
			m_function_type = buildingAttr.m_function_type;
		}
		// Checked after building_pos, so a test_function_type entry overrides the type taken from
		// the building.
		if (hash_param.ContainsKey("test_function_type"))
		{
			m_function_type = (int)hash_param["test_function_type"];
		}
		m_cur_status = 0;
		if (hash_param.ContainsKey("train_status"))
		{
			m_cur_status = (int)hash_param["train_status"];
		}
		// Every key this handler needs is read before this point. After the clear,
		// open_elves, train_status and re_position are added for the view.
		ClearParam(hash_param);
		AddParam(hash_param, "open_elves", true);
		AddParam(hash_param, "train_status", m_cur_status);

		bool is_reposition = true;
		if (hash_param.ContainsKey("re_position"))
		{
			is_reposition = (bool)hash_param["re_position"];
		}
		AddParam(hash_param, "re_position", is_reposition);

		m_window_open = true;
		RenderView(hash_param);
		yield break;
	}

	public override IEnumerator action_close(Hashtable hash_param)
	{
		yield return StartCoroutine(base.action_close(hash_param));
		ClearParam(hash_param);
		m_window_open = false;
		RenderView(hash_param);
		yield break;
	}

	private IEnumerator action_back_btn(Hashtable hash_param)
	{
		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());
		ClearParam(hash_param);
		RenderView(hash_param);
		yield break;
	}

	private IEnumerator action_train_item_list_train(Hashtable hash_param)
	{
		if (hash_param.ContainsKey("troop"))
		{
			TroopBrief troopBrief = (TroopBrief)hash_param["troop"];
			m_last_select_troop = troopBrief;
		}

		TroopDetail detail = new TroopDetail();
		detail = TrainModel.GetTroopDetail(m_last_select_troop.m_id);
		ClearParam(hash_param);
		AddParam(hash_param, "troop_detail", detail);
		RenderView(hash_param);
		yield break;
	}

	private IEnumerator action_items_back_button(Hashtable hash_param)
	{
		Hashtable data = new Hashtable();
		data.Add("status", 1);
		data.Add("re_position", false);
		MsgManager.Broadcast(MsgHelper.Action("Train", "action_open"), data);
		yield break;
	}

	private IEnumerator action__d_train_list_item(Hashtable hash_param)
	{
		Transform trans = (Transform)hash_param["button"];
		// The button name carries the troop id that TrainView.SetTrainItemValue prefixed with
		// Util.AddParam; the first parsed entry is that id, and int.Parse throws a FormatException
		// if it is not numeric.
		List<string> lstParam = Util.GetParamList(trans.name);
		ClearParam(hash_param);
		AddParam(hash_param, "troop_id", int.Parse(lstParam[0]));
		RenderView(hash_param);
		yield break;
	}

	private IEnumerator action_item_cancel_btn(Hashtable hash_param)
	{
		Hashtable data = new Hashtable();
		data.Add("status", 1);
		data.Add("content", DocmData.GetErrorDesc(10129));
		// The confirmation window calls back action_train_cancel only when the player confirms.
		data.Add("confirm", MsgHelper.Action(m_cur_plugin, "action_train_cancel"));
		MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), data);
		yield break;
	}

	private IEnumerator action_item_speed_up_btn(Hashtable hash_param)
	{
		Hashtable data = new Hashtable();
		long action_id = m_troop_train.m_action_id;
		data.Add("action_id", action_id);
		// After a speed-up the SpeedUp window triggers action_refresh, which reopens this window
		// on the current tab.
		data.Add("action_callback", MsgHelper.Action("Train", "action_refresh"));
		MsgManager.Broadcast(MsgHelper.Action("SpeedUp", "action_open"), data);
		yield break;
	}

	private IEnumerator action_items_close_button(Hashtable hash_param)
	{
		MsgManager.Broadcast(MsgHelper.Action("Train", "action_close"), null);
		yield break;
	}

	/// <summary>
	/// All three tab handlers follow the same steps and differ only in the status they store: fetch
	/// whether a troop is training and its job, fetch the briefs for this building type and tab,
	/// then render.
	/// </summary>
	private IEnumerator action_normal_tab_btn(Hashtable hash_param)
	{
		ClearParam(hash_param);
		m_cur_status = 0;
		AddParam(hash_param, "train_status", m_cur_status);
		bool re_position = true;
		if (hash_param.ContainsKey("re_position"))
		{
			re_position = (bool)hash_param["re_position"];
		}
		AddParam(hash_param, "re_position", re_position);

		bool isTraining = TrainModel.HasTrainingTroop();
		AddParam(hash_param, "is_training", isTraining);
		m_troop_train = TrainModel.GetCurTrainingTroop();
		AddParam(hash_param, "troop_train", m_troop_train);
		List<TroopBrief> troopBriefs = TrainModel.GetTroopBriefListByFunctionType(m_function_type, m_cur_status);
		AddParam(hash_param, "troop_brief_list", troopBriefs);

		RenderView(hash_param);
		yield break;
	}

	private IEnumerator action_savage_tab_btn(Hashtable hash_param)
	{
		ClearParam(hash_param);
		m_cur_status = 1;
		AddParam(hash_param, "train_status", m_cur_status);
		bool re_position = true;
		if (hash_param.ContainsKey("re_position"))
		{
			re_position = (bool)hash_param["re_position"];
		}
		AddParam(hash_param, "re_position", re_position);

		bool isTraining = TrainModel.HasTrainingTroop();
		AddParam(hash_param, "is_training", isTraining);
		m_troop_train = TrainModel.GetCurTrainingTroop();
		AddParam(hash_param, "troop_train", m_troop_train);
		List<TroopBrief> troopBriefs = TrainModel.GetTroopBriefListByFunctionType(m_function_type, m_cur_status);
		AddParam(hash_param, "troop_brief_list", troopBriefs);

		RenderView(hash_param);
		yield break;
	}

	private IEnumerator action_elves_tab_btn(Hashtable hash_param)
	{
		ClearParam(hash_param);
		m_cur_status = 2;
		AddParam(hash_param, "train_status", m_cur_status);
		bool re_position = true;
		if (hash_param.ContainsKey("re_position"))
		{
			re_position = (bool)hash_param["re_position"];
		}
		AddParam(hash_param, "re_position", re_position);
 
		bool isTraining = TrainModel.HasTrainingTroop();
		AddParam(hash_param, "is_training", isTraining);
		m_troop_train = TrainModel.GetCurTrainingTroop();
		AddParam(hash_param, "troop_train", m_troop_train);
		List<TroopBrief> troopBriefs = TrainModel.GetTroopBriefListByFunctionType(m_function_type, m_cur_status);
		AddParam(hash_param, "troop_brief_list", troopBriefs);

		RenderView(hash_param);
		yield break;
	}

	private void SetErrorWindow(string content, int status = 0)
	{
		Hashtable data = new Hashtable();
		data.Add("status", status);
		data.Add("content", content);
		MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), data);
	}

	// call back functions
	public IEnumerator action_train_cancel(Hashtable map)
	{
		// Cancels the stored training job; the request is awaited before its error code is
		// checked, and a non-zero code ends the handler without a reopen.
		MdNetParam mdnp = TrainModel.RequestTroopTrainCancel(m_troop_train.m_action_id);
		yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));
		int err_code = NetProtocol.GetErrCode(mdnp, true);
		if (err_code != 0)
		{
			yield break;
		}
		// An empty table reopens on the normal tab, since action_open defaults train_status to 0.
		MsgManager.Broadcast(MsgHelper.Action("Train", "action_open"), new Hashtable());
		yield break;
	}

	public IEnumerator action_refresh(Hashtable map)
	{
		Hashtable data = new Hashtable();
		data.Add("status", 2);
		data.Add("train_status", m_cur_status);
		MsgManager.Broadcast(MsgHelper.Action("Train", "action_open"), data);
		yield break;
	}

	private IEnumerator action_item_help_btn(Hashtable hash_param)
	{
		// Asks for alliance help on the current training job; on success the current plugin is
		// reopened.
		MdNetParam mdnp = AllianceModel.RequestHelpSelf(m_troop_train.m_action_id);
		yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));
		int err_code = NetProtocol.GetErrCode(mdnp, true);
		if (err_code != 0)
		{
			yield break;
		}
		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_open"), null);
		yield break;
	}

	private IEnumerator action_train_btn_callback(Hashtable hash_param)
	{
		// Waits a quarter second, then stops if the window was closed in the meantime.
		yield return new WaitForSeconds(0.25f);
		if (!m_window_open)
		{
			yield break;
		}

		int train_num = -1;
		if (hash_param.ContainsKey("train_num"))
		{
			train_num = (int)hash_param["train_num"];
		}

		ClearParam(hash_param);
		bool is_training = TrainModel.HasTrainingTroop();
		AddParam(hash_param, "is_training", is_training);
		m_troop_train = TrainModel.GetCurTrainingTroop();
		AddParam(hash_param, "troop_train", m_troop_train);
		// Shows an error when a supplied count differs from the job now training: train_num 50
		// against m_num 40 shows it, while the default -1 never does. The list is rendered either
		// way.
		if (train_num > 0 && m_troop_train.m_num != train_num)
		{
			Hashtable data = new Hashtable();
			data.Add("content", DocmData.GetErrorDesc(10270));
			MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), data);
		}
		List<TroopBrief> troop_brief_list = TrainModel.GetTroopBriefListByFunctionType(m_function_type, m_cur_status);
		AddParam(hash_param, "troop_brief_list", troop_brief_list);

		RenderView(hash_param);
		yield break;
	}
    #endregion
}
