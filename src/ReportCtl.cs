/*
 * Drives a report viewer window. action_open copies the incoming parameters into fields, and the
 * page actions load report data from ReportModel, add it to the parameter table and pass it to
 * RenderView. The previous and next buttons move m_idx through m_cache_report_list and fetch
 * missing data with NetProtocol.SyncRequest. SwitchPage then broadcasts a "Report" action named
 * after one of this class's page actions, which loads the detail list for m_idx and renders it.
 * The status field chooses between this list-driven mode (0) and showing one ReportDetail passed
 * in directly (1). Other buttons open mail, info, reward or prompt windows, share a report with
 * the alliance, or jump to a world-map coordinate, all reading fields that action_open sets.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Keeps one report view's state across its action handlers, which are IEnumerator methods so they
/// can wait on network requests and frames.
/// </summary>
public class ReportCtl : WindowBaseCtl
{
	public override IEnumerator action_open(Hashtable hash_param)
	{
		// The base open is waited on before the window is activated and its fields are filled.
		yield return StartCoroutine(base.action_open(hash_param));
		if(!this.gameObject.activeSelf)
		{
			this.gameObject.SetActive(true);
		}
		// Every key is optional, and a missing key leaves the matching field as an earlier open
		// set it. The one exception is status, which is reset first.
		if(hash_param.ContainsKey("idx"))
		{
			m_idx = (int)hash_param["idx"];
		}
		if(hash_param.ContainsKey("cache_report_list"))
		{
			m_cache_report_list = (List<ReportBrief>)hash_param["cache_report_list"];
		}
		// The reset means an open without a "status" key falls back to list mode instead of
		// keeping a 1 from a previous open.
		status = 0;
		if(hash_param.ContainsKey("status"))
		{
			status = (int)hash_param["status"];
		}
		if(hash_param.ContainsKey("report_id"))
		{
			m_report_id = (long)hash_param["report_id"];
		}
		if(hash_param.ContainsKey("report_type"))
		{
			m_report_type = (int)hash_param["report_type"];
		}
		if(hash_param.ContainsKey("report_detail"))
		{
			m_report_detail = (ReportDetail)hash_param["report_detail"];
		}
		// In status 1 the type and id come from the passed detail and override any "report_type"
		// or "report_id" keys. If "report_detail" was not given, the detail from an earlier open
		// is used.
		if (status == 1)
		{
			m_report_type = m_report_detail.m_type;
			m_report_id = m_report_detail.m_id;
		}
		// The chat flag is captured before ClearParam. After that, status, type, id and the flag
		// are re-added for the view.
		var b_chat =  hash_param.ContainsKey("chat") ? true : false;
		// The parameters of an earlier render are dropped; the view reads the values re-added below.
		ClearParam(hash_param);
		// The three values are added for every open, so the view always receives a type and id,
		// even if they are the -1 and 0 defaults.
		AddParam(hash_param, "status", status);
		AddParam(hash_param, "report_type", m_report_type);
		AddParam(hash_param, "report_id", m_report_id);
		if( b_chat )
			AddParam(hash_param, "chat", b_chat);
		RenderView(hash_param);
		yield break;
	}

	public override IEnumerator action_close(Hashtable map)
	{
		// The table is passed to RenderView unchanged, with no ClearParam step as in action_open.
		RenderView(map);
		yield break;
	}

	public IEnumerator action_back_btn(Hashtable hash_param)
	{
		// The close is broadcast first. Only in list mode is the Mail report tab reopened, with
		// status 1 and re_pos false. In status 1 the user simply returns to whatever was
		// underneath.
		MsgManager.Broadcast(MsgHelper.Action("Report", "action_close"), hash_param);
		
		Hashtable param = new Hashtable();
		if (status == 0)
		{
			param.Add("status", 1);
			param.Add("re_pos", false);
			MsgManager.Broadcast(MsgHelper.Action("Mail", "action_report_tab_btn"), param);
		}
		
		yield break;
	}
	
	public IEnumerator action_mail_btn(Hashtable hash_param)
	{
		Hashtable param = new Hashtable();
		// The mail type is always 0 here, and the address list holds exactly one name.
		int type = 0;
		List<string> address = new List<string>();
		// For category 1 the mail goes to the target player. When the target user id is 0 or less,
		// it goes to the m_king of the current server's tile instead, but uid is still the target
		// id. Every other category mails the source player.
		if (m_report_detail.m_category == 1)
		{
			if (m_report_detail.m_target_user_id > 0)
			{
				address.Add(m_report_detail.m_target_user_name);
			}
			else
			{
				address.Add(ServerModel.GetTileBySvrId(UserData.GetServerId()).m_king);
			}
			param.Add("uid", m_report_detail.m_target_user_id);
		}
		else
		{
			address.Add(m_report_detail.m_source_user_name);
			param.Add("uid", m_report_detail.m_source_user_id);
		}
		param.Add("type", type);
		param.Add("address_list", address);
		// can_addr_edit false keeps the recipient fixed in the mail writer.
		param.Add("can_addr_edit", false);
		MsgManager.Broadcast(MsgHelper.Action("MailWrite", "action_open"), param);
		
		yield break;
	}
	
	public IEnumerator action_hero_mail_btn(Hashtable hash_param)
	{
		int type = 0;
		List<string> address = new List<string>();
		// The cast runs before the type checks, so every type that reaches this button must carry
		// a ReportParamDragonDispose in m_param, or the cast throws.
		ReportParamDragonDispose param_dragon_dispose = (ReportParamDragonDispose)m_report_detail.m_param;
		// Type 8 and type 7 with result 14 or 16 behave alike. The captor side mails every
		// dragon's name in m_dragon_hash, so two entries give two recipients, and the other side
		// mails the captor.
		if (m_report_detail.m_type == 8)
		{
			if (param_dragon_dispose.m_is_captor)
			{
				foreach (int creat_id in param_dragon_dispose.m_dragon_hash.Keys)
				{
					ReportParamCaptorDragon dragon = param_dragon_dispose.m_dragon_hash[creat_id];
					address.Add(dragon.m_name);
				}
			}
			else
			{
				address.Add(param_dragon_dispose.m_captor.m_name);
			}
		}
		else if (m_report_detail.m_type == 7)
		{
			// Other results of type 7 add no address, so the mail writer opens with an empty list.
			switch (m_report_detail.m_result)
			{
			case 14:
			case 16:
				if (param_dragon_dispose.m_is_captor)
				{
					foreach (int creat_id in param_dragon_dispose.m_dragon_hash.Keys)
					{
						ReportParamCaptorDragon dragon = param_dragon_dispose.m_dragon_hash[creat_id];
						address.Add(dragon.m_name);
					}
				}
				else
				{
					address.Add(param_dragon_dispose.m_captor.m_name);
				}
				break;
			case 15:
				if (param_dragon_dispose.m_is_captor)
				{
					foreach (int creat_id in param_dragon_dispose.m_dragon_hash.Keys)
					{
						ReportParamCaptorDragon dragon = param_dragon_dispose.m_dragon_hash[creat_id];
						address.Add(dragon.m_name);
					}
				}
				else if (param_dragon_dispose.m_rescue.m_uid == UserData.GetUserId())
				{
					foreach (int creat_id in param_dragon_dispose.m_dragon_hash.Keys)
					{
						ReportParamCaptorDragon dragon = param_dragon_dispose.m_dragon_hash[creat_id];
						address.Add(dragon.m_name);
					}
				}
				else
				{
					address.Add(param_dragon_dispose.m_rescue.m_name);
				}
				break;
			}
		}
		else if (m_report_detail.m_type == 27)
		{
			if (param_dragon_dispose.m_is_captor)
			{
				address.Add(param_dragon_dispose.m_rescue.m_name);
			}
			else
			{
				address.Add(param_dragon_dispose.m_captor.m_name);
			}
		}

		// Unlike action_mail_btn, no "uid" is sent, only the name list.
		Hashtable param = new Hashtable();
		param.Add("type", type);
		param.Add("address_list", address);
		param.Add("can_addr_edit", false);
		MsgManager.Broadcast(MsgHelper.Action("MailWrite", "action_open"), param);
		
		yield break;
	}

	public IEnumerator action_delete_btn(Hashtable hash_param)
	{
		List<long> m_id_list = new List<long>();
		m_id_list.Add(m_report_detail.m_id);
		if (m_id_list.Count > 0)
		{
			List<MailParam> mp_list = new List<MailParam>();
			MailParam mp;
			// A single MailParam carries this report's id with op type 0 to
			// ReportModel.RequestDeleteReportList.
			mp = default(MailParam);
			mp.m_mail_id = m_report_detail.m_id;
			mp.m_op_type = 0;
			mp_list.Add(mp);
			MdNetParam param = ReportModel.RequestDeleteReportList(mp_list);
			// The coroutine waits for the server reply. On an error code the window closes and
			// nothing is reopened.
			yield return StartCoroutine(NetProtocol.SyncRequest(param));
			int err_code = NetProtocol.GetErrCode(param);
			if (err_code != 0)
			{
				MsgManager.Broadcast(MsgHelper.Action("Report", "action_close"), null);
				yield break;
			}
			Hashtable delete_param = new Hashtable();
			delete_param.Add("report_type", m_report_type);
			delete_param.Add("re_pos", true);
			delete_param.Add("delete_need_update", true);
		}
		// After a successful delete, list mode reopens the Mail report tab with re_pos and
		// need_update true so the list reflects the removal. Status 1 reopens AllianceReports with
		// re_pos and refresh false.
		if (status == 0)
		{
			Hashtable param = new Hashtable();
			param.Add("re_pos", true);
			param.Add("need_update", true);
			MsgManager.Broadcast(MsgHelper.Action("Report", "action_close"), hash_param);
			MsgManager.Broadcast(MsgHelper.Action("Mail", "action_report_tab_btn"), param);
		}
		else
		{
			Hashtable param = new Hashtable();
			param.Add("re_pos", false);
			param.Add("refresh", false);
			MsgManager.Broadcast(MsgHelper.Action("Report", "action_close"), hash_param);
			MsgManager.Broadcast(MsgHelper.Action("AllianceReports", "action_open"), param);
		}
	}
	
	public IEnumerator action_recommend_btn(Hashtable hash_param)
	{
		// The cast requires m_param to be a ReportParamScout.
		int skill_level = ((ReportParamScout)m_report_detail.m_param).m_scout_level;
		// Scout levels of 8 or more show the hint text, and lower levels get an error window built
		// from three labels.
		if (skill_level >= 8)
		{
			// The key packs wild type and level as type * 1000 + level. Type 3 at level 12 gives
			// 3012, so levels of 1000 or more would collide with the next type.
			int hash_key = (m_report_detail.m_target_wild_type * 1000) + (m_report_detail.m_target_wild_level);
			Hashtable param = new Hashtable();
			string content = string.Empty;
			DocmBaseData.TombReport data = new DocmBaseData.TombReport();
			if(DocmData.TryGetTombReportHintById(hash_key, ref data))
			{
				content = data.desc;
			}
			else
			{
				// When no hint is found, this message is logged and still shown as the window
				// content.
				content = "CANNOT GET TOMB REPORT HINT. target_wild_type: " + m_report_detail.m_target_wild_type;
				Debug.LogError(content);
			}
			param.Add("title", DocmData.GetLabel(38540));
			param.Add("content", content);
			MsgManager.Broadcast(MsgHelper.Action("Info", "action_open"), param);
		}
		else
		{
			MsgUtil.OpenErrorWindow(DocmData.GetLabel(41054), DocmData.GetLabel(41053), DocmData.GetLabel(41055), null);
		}
		yield break;
	}
	
	public IEnumerator action_battle_btn(Hashtable hash_param)
	{
		Hashtable report_detail_param = new Hashtable();
		report_detail_param.Add("report_detail", m_report_detail);
		// The current detail is handed to the ReportDetail window as it stands.
		MsgManager.Broadcast(MsgHelper.Action("ReportDetail", "action_open"), report_detail_param);
		yield break;
	}
	
	public IEnumerator action_last_page_btn(Hashtable hash_param)
	{
		// The index is clamped at 0, so pressing back on the first report reloads and re-shows
		// that same report. The list must not be empty, or the indexing below throws.
		m_idx--;
		if (m_idx < 0)
		{
			m_idx = 0;
		}
		// For these six types the cached detail list is checked first, and page 1 is requested
		// when ReportModel says it needs an update. A failure closes the Mail window and stops.
		if (m_cache_report_list[m_idx].m_type == 4 ||
		    m_cache_report_list[m_idx].m_type == 10 ||
		    m_cache_report_list[m_idx].m_type == 12 ||
		    m_cache_report_list[m_idx].m_type == 9 ||
		    m_cache_report_list[m_idx].m_type == 2 ||
		    m_cache_report_list[m_idx].m_type == 28)
		{
			bool b_request_report = ReportModel.DetailReportListIsNeedUpdate(m_cache_report_list[m_idx]);
			if (b_request_report)
			{
				MdNetParam param = ReportModel.RequestSecondReportList(m_cache_report_list[m_idx].m_type, 1);
				yield return StartCoroutine(NetProtocol.SyncRequest(param));
				int err_code = NetProtocol.GetErrCode(param);
				if (err_code != 0)
				{
					MsgManager.Broadcast(MsgHelper.Action("Mail", "action_close"), null);
					yield break;
				}
			}
		}
		// A brief whose content was never loaded gets it requested. A failure closes the window
		// named by m_cur_plugin.
		if (!m_cache_report_list[m_idx].m_init)
		{
			MdNetParam param = ReportModel.RequestReportContent(m_cache_report_list[m_idx].m_id);
			yield return StartCoroutine(NetProtocol.SyncRequest(param));
			int err_code = NetProtocol.GetErrCode(param);
			if (err_code != 0)
			{
				MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), null);
				yield break;
			}
			// The changed brief is removed and re-inserted at the same index so the list holds
			// m_init = true and the content is not requested again on the next visit.
			ReportBrief temp_rb = m_cache_report_list[m_idx];
			temp_rb.m_init = true;
			m_cache_report_list.RemoveAt(m_idx);
			m_cache_report_list.Insert(m_idx, temp_rb);
		}
		// The page switch is deferred to the end of the frame after the requests finish.
		yield return new WaitForEndOfFrame();
		SwitchPage(m_cache_report_list[m_idx].m_type);
	}
	
	public IEnumerator action_next_page_btn(Hashtable hash_param)
	{
		// The index is clamped at Count - 1, so next on the last report re-shows it. An empty list
		// gives -1 and the indexing below throws.
		m_idx++;
		if (m_idx >= m_cache_report_list.Count)
		{
			m_idx = m_cache_report_list.Count - 1;
		}
		if (m_cache_report_list[m_idx].m_type == 4 ||
		    m_cache_report_list[m_idx].m_type == 10 ||
		    m_cache_report_list[m_idx].m_type == 12 ||
		    m_cache_report_list[m_idx].m_type == 9 ||
		    m_cache_report_list[m_idx].m_type == 2 ||
		    m_cache_report_list[m_idx].m_type == 28)
		{
			// This mirrors action_last_page_btn: refresh page 1 for the six list types, then load
			// the content once and mark the brief initialised.
			bool b_request_report = ReportModel.DetailReportListIsNeedUpdate(m_cache_report_list[m_idx]);
			if (b_request_report)
			{
				MdNetParam param = ReportModel.RequestSecondReportList(m_cache_report_list[m_idx].m_type, 1);
				yield return StartCoroutine(NetProtocol.SyncRequest(param));
				int err_code = NetProtocol.GetErrCode(param);
				if (err_code != 0)
				{
					MsgManager.Broadcast(MsgHelper.Action("Mail", "action_close"), null);
					yield break;
				}
			}
		}
		if (!m_cache_report_list[m_idx].m_init)
		{
			MdNetParam param = ReportModel.RequestReportContent(m_cache_report_list[m_idx].m_id);
			yield return StartCoroutine(NetProtocol.SyncRequest(param));
			int err_code = NetProtocol.GetErrCode(param);
			if (err_code != 0)
			{
				MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), null);
				yield break;
			}
			ReportBrief temp_rb = m_cache_report_list[m_idx];
			temp_rb.m_init = true;
			m_cache_report_list.RemoveAt(m_idx);
			m_cache_report_list.Insert(m_idx, temp_rb);
		}
		yield return new WaitForEndOfFrame();
		SwitchPage(m_cache_report_list[m_idx].m_type);
	}
	
	public IEnumerator action_reward_detail_btn(Hashtable hash_param)
	{
		Hashtable param = new Hashtable();
		ReportParamAggression report_param_aggression = (ReportParamAggression)m_report_detail.m_param;
		param.Add("reward_list", report_param_aggression.m_reward_list);
		param.Add("show_reward_num", true);
		MsgManager.Broadcast(MsgHelper.Action("NestReward", "action_open"), param);
		yield break;
	}
	
	private void SwitchPage(int report_type)
	{
		// Types 4 and 10 share the resource page, and each listed type not given its own page goes
		// to the generic report page. Types outside every case, such as 53 or anything above 58,
		// broadcast nothing, so the current page stays.
		switch (report_type)
		{
		case 4:
		case 10:
			MsgManager.Broadcast(MsgHelper.Action("Report", "action_resource_page"), new Hashtable());
			break;
		case 12:
			MsgManager.Broadcast(MsgHelper.Action("Report", "action_visit_page"), new Hashtable());
			break;
		case 13:
			MsgManager.Broadcast(MsgHelper.Action("Report", "action_collect_tax_page"), new Hashtable());
			break;
		case 14:
			MsgManager.Broadcast(MsgHelper.Action("Report", "action_tollage_page"), new Hashtable());
			break;
		case 2:
			MsgManager.Broadcast(MsgHelper.Action("Report", "action_transport_page"), new Hashtable());
			break;
		case 28:
			MsgManager.Broadcast(MsgHelper.Action("Report", "action_peace_time_page"), new Hashtable());
			break;
		case 0:
		case 1:
		case 3:
		case 5:
		case 6:
		case 7:
		case 8:
		case 11:
		case 15:
		case 16:
		case 17:
		case 18:
		case 19:
		case 20:
		case 21:
		case 22:
		case 23:
		case 24:
		case 25:
		case 26:
		case 27:
		case 29:
		case 30:
		case 31:
		case 32:
		case 33:
		case 34:
		case 35:
		case 36:
		case 37:
		case 38:
		case 39:
		case 40:
		case 41:
		case 42:
		case 43:
		case 44:
		case 45:
		case 46:
		case 47:
		case 48:
		case 49:
		case 50:
		case 51:
		case 52:
		case 54:
		case 55:
		case 56:
		case 57:
		case 58:
			MsgManager.Broadcast(MsgHelper.Action("Report", "action_report_page"), new Hashtable());
			break;
		case 9:
			MsgManager.Broadcast(MsgHelper.Action("Report", "action_dragon_attack_page"), new Hashtable());
			break;
		}
	}
	
	public IEnumerator action_report_invaild_pos(Hashtable hash_param)
	{
		// The string holds both server and coordinates. Util.StringToKindomCoords returns the
		// coordinate and fills server_id by ref, replacing the Coord created just before.
		string invaild_pos = (string)hash_param["report_invaild_pos"];
		int server_id = 0;
		Coord coord = new Coord();
		coord = Util.StringToKindomCoords(invaild_pos, ref server_id);
		SwitchToWorldMap(coord, server_id);
		yield break;
	}
	
	public IEnumerator action_common_pos(Hashtable hash_param)
	{
		// Same as action_report_invaild_pos, reading the "common_pos" key instead.
		string common_pos = (string)hash_param["common_pos"];
		int server_id = 0;
		Coord coord = new Coord();
		coord = Util.StringToKindomCoords(common_pos, ref server_id);
		SwitchToWorldMap(coord, server_id);
		yield break;
	}

	public IEnumerator action_coord_desc(Hashtable hash_param)
	{
		// Same parse and jump, from the "coord_desc" key.
		string temp_string = (string)hash_param["coord_desc"];
		int server_id = 0;
		Coord coord = new Coord();
		
		coord = Util.StringToKindomCoords(temp_string, ref server_id);
		SwitchToWorldMap(coord, server_id);
		yield break;
	}
	
	public IEnumerator action_num_desc(Hashtable hash_param)
	{
		// Same parse and jump, from the "num_desc" key.
		string temp_string = (string)hash_param["num_desc"];
		int server_id = 0;
		Coord coord = new Coord();

		coord = Util.StringToKindomCoords(temp_string, ref server_id);
		SwitchToWorldMap(coord, server_id);
		yield break;
	}
	
	public IEnumerator action_king_pos_desc(Hashtable hash_param)
	{
		// The cast requires m_param to be a ReportParamTax.
		ReportParamTax report_param_tax = (ReportParamTax)m_report_detail.m_param;
		string server_name = string.Empty;
		DocmBaseData.World world_data = new DocmBaseData.World();
		if (DocmData.TryGetWorldById(UserData.GetServerId(), ref world_data))
		{
			server_name = world_data.svr_name;
		}
		
		// The king position is stored as one int and unpacked by Util.IntToCoord. The jump uses
		// the report's m_sid rather than the user's server, so the lookup above does not affect
		// it.
		Coord coord = Util.IntToCoord(report_param_tax.m_king_pos);
		SwitchToWorldMap(coord, report_param_tax.m_sid);
		yield break;
	}
	
	public IEnumerator action_target_pos(Hashtable hash_param)
	{
		Transform button = (Transform)hash_param["button"];
		// The detail id is the second parameter in the name of the button's grandparent. If
		// parsing fails, detail_id stays 0.
		List<string> param_list = Util.GetParamList(button.parent.parent.name);
		
		long detail_id;
		long.TryParse(param_list[1], out detail_id);
		
		// Only the first detail with a matching id is used, and no match leaves the view
		// unchanged.
		for (int i = 0; i < m_detail_report_list.m_report_detail_list.Count; ++i)
		{
			if (m_detail_report_list.m_report_detail_list[i].m_id == detail_id)
			{
				SwitchToWorldMap(m_detail_report_list.m_report_detail_list[i].m_target_coord, m_detail_report_list.m_report_detail_list[i].m_target_server_id);
				break;
			}
		}
		yield break;
	}
	
	private void SwitchToWorldMap(Coord coord, int server_id)
	{
		// An invalid server or coordinate returns at once, so no window is closed.
		if(!MdUtil.CheckVaild(server_id, coord.m_x, coord.m_y))
			return;
			
		// All windows close before the map switch.
		MdUtil.CloseAllWindow(string.Empty);
		MdUtil.SwitchToWorldMap(server_id, coord.m_x, coord.m_y, true, false);
	}
	
	public IEnumerator action_resource_page(Hashtable hash_param)
	{
		// m_idx selects the detail list, so it must match the list that SwitchPage was called for.
		m_detail_report_list = ReportModel.GetDetailReportList(m_idx);
		int new_count = 0;
		// A last update time of 0 means this list was never viewed, so the model's unread count is
		// used as is.
		if (m_detail_report_list.m_last_updata_time == 0)
		{
			new_count = m_detail_report_list.m_unread_num;
		}
		else
		{
			// Otherwise, entries newer than the last view are counted. Once the count reaches 20
			// it is replaced by m_unread_num. With 25 newer entries and m_unread_num 30, the count
			// reaches 20, becomes 30, and is set back to 30 after each later increment, ending at
			// 30.
			for (int i = 0, imax = m_detail_report_list.m_report_detail_list.Count;i < imax; ++i)
			{
				if (m_detail_report_list.m_report_detail_list[i].m_time > m_detail_report_list.m_last_updata_time)
				{
					new_count ++;
				}
				if (new_count >= 20)
				{
					new_count = m_detail_report_list.m_unread_num;
				}
			}
		}
		
		// The timestamp is written after counting, so the next visit counts only reports that
		// arrive after now.
		ReportModel.SetOccupyReportLastUpdateTime(TimerManager.GameTime());
		if (m_detail_report_list.m_report_detail_list.Count > 0)
		{
			// Only the first, top entry is marked read through MainReportListRead, and an empty
			// list marks nothing.
			ReportModel.MainReportListRead(new List<long>(){m_detail_report_list.m_report_detail_list[0].m_id}, true);
		}
		// The view gets the list, position, cache and new count under these keys. The add-more
		// actions use "detail_report_list" instead.
		AddParam(hash_param, "m_detail_report_list", m_detail_report_list);
		AddParam(hash_param, "idx", m_idx);
		AddParam(hash_param, "cache_report_list", m_cache_report_list);
		AddParam(hash_param, "new_report", new_count);
		RenderView(hash_param);
		yield break;
	}
	
	public IEnumerator action_visit_page(Hashtable hash_param)
	{
		// The visit page computes no new count and writes no timestamp, and otherwise matches the
		// resource page.
		m_detail_report_list = ReportModel.GetDetailReportList(m_idx);
		if (m_detail_report_list.m_report_detail_list.Count > 0)
		{
			ReportModel.MainReportListRead(new List<long>(){m_detail_report_list.m_report_detail_list[0].m_id}, true);
		}
		AddParam(hash_param, "m_detail_report_list", m_detail_report_list);
		AddParam(hash_param, "idx", m_idx);
		AddParam(hash_param, "cache_report_list", m_cache_report_list);
		RenderView(hash_param);
		yield break;
	}
	
	public IEnumerator action_transport_page(Hashtable hash_param)
	{
		// The new count and read marking work as in action_resource_page, but the transport
		// timestamp is stored.
		m_detail_report_list = ReportModel.GetDetailReportList(m_idx);
		int new_count = 0;
		if (m_detail_report_list.m_last_updata_time == 0)
		{
			new_count = m_detail_report_list.m_unread_num;
		}
		else
		{
			for (int i = 0, imax = m_detail_report_list.m_report_detail_list.Count;i < imax; ++i)
			{
				if (m_detail_report_list.m_report_detail_list[i].m_time > m_detail_report_list.m_last_updata_time)
				{
					new_count ++;
				}
				if (new_count >= 20)
				{
					new_count = m_detail_report_list.m_unread_num;
				}
			}
		}
		
		ReportModel.SetTransportReportLastUpdateTime(TimerManager.GameTime());
		if (m_detail_report_list.m_report_detail_list.Count > 0)
		{
			ReportModel.MainReportListRead(new List<long>(){m_detail_report_list.m_report_detail_list[0].m_id}, true);
		}
		AddParam(hash_param, "m_detail_report_list", m_detail_report_list);
		AddParam(hash_param, "idx", m_idx);
		AddParam(hash_param, "cache_report_list", m_cache_report_list);
		AddParam(hash_param, "new_report", new_count);
		RenderView(hash_param);
		yield break;
	}
	
	public IEnumerator action_peace_time_page(Hashtable hash_param)
	{
		// The new count and read marking work as in action_resource_page, but the peace-time
		// timestamp is stored.
		m_detail_report_list = ReportModel.GetDetailReportList(m_idx);
		int new_count = 0;
		if (m_detail_report_list.m_last_updata_time == 0)
		{
			new_count = m_detail_report_list.m_unread_num;
		}
		else
		{
			for (int i = 0, imax = m_detail_report_list.m_report_detail_list.Count;i < imax; ++i)
			{
				if (m_detail_report_list.m_report_detail_list[i].m_time > m_detail_report_list.m_last_updata_time)
				{
					new_count ++;
				}
				if (new_count >= 20)
				{
					new_count = m_detail_report_list.m_unread_num;
				}
			}
		}

		ReportModel.SetPeaceTimeReportLastUpdateTime(TimerManager.GameTime());
		if (m_detail_report_list.m_report_detail_list.Count > 0)
		{
			ReportModel.MainReportListRead(new List<long>(){m_detail_report_list.m_report_detail_list[0].m_id}, true);
		}
		AddParam(hash_param, "m_detail_report_list", m_detail_report_list);
		AddParam(hash_param, "idx", m_idx);
		AddParam(hash_param, "cache_report_list", m_cache_report_list);
		AddParam(hash_param, "new_report", new_count);
		RenderView(hash_param);
		yield break;
	}
	
	public IEnumerator action_dragon_attack_page(Hashtable hash_param)
	{
		// In list mode this follows the resource page, with the dragon-fight timestamp.
		if (status == 0)
		{
			m_detail_report_list = ReportModel.GetDetailReportList(m_idx);
			int new_count = 0;
			if (m_detail_report_list.m_last_updata_time == 0)
			{
				new_count = m_detail_report_list.m_unread_num;
			}
			else
			{
				for (int i = 0, imax = m_detail_report_list.m_report_detail_list.Count;i < imax; ++i)
				{
					if (m_detail_report_list.m_report_detail_list[i].m_time > m_detail_report_list.m_last_updata_time)
					{
						new_count ++;
					}
					if (new_count >= 20)
					{
						new_count = m_detail_report_list.m_unread_num;
					}
				}
			}
			
			ReportModel.SetDragonFightReportLastUpdateTime(TimerManager.GameTime());
			
			// Like the other list pages, only a non-empty dragon-attack list is marked read.
			if (m_detail_report_list.m_report_detail_list.Count > 0)
			{
				ReportModel.MainReportListRead(new List<long>(){m_detail_report_list.m_report_detail_list[0].m_id}, true);
			}
			AddParam(hash_param, "m_detail_report_list", m_detail_report_list);
			AddParam(hash_param, "new_report", new_count);
			AddParam(hash_param, "idx", m_idx);
			AddParam(hash_param, "cache_report_list", m_cache_report_list);
		}
		else
		{
			// In status 1 the list is built from the single passed detail, with a new count of 0,
			// no timestamp and no read marking.
			m_detail_report_list = ReportModel.GetSpecialDetailReportList(m_report_detail);
			AddParam(hash_param, "status", status);
			AddParam(hash_param, "new_report", 0);
			AddParam(hash_param, "m_detail_report_list", m_detail_report_list);
		}
		RenderView(hash_param);
		yield break;
	}
	
	public IEnumerator action_collect_tax_page(Hashtable hash_param)
	{
		if (status == 0)
		{
			// In list mode the first entry of the list becomes the shown detail, so the list must
			// not be empty. In status 1 the detail from action_open is kept.
			m_detail_report_list = ReportModel.GetDetailReportList(m_idx);
			m_report_detail = m_detail_report_list.m_report_detail_list[0];
		}
		List<long> id_list = new List<long>();
		id_list.Add(m_report_detail.m_id);
		// Only this one report is marked read, through the per-type DetailReportListRead.
		ReportModel.DetailReportListRead(m_report_detail.m_type, id_list, true);
		
		// The chat flag is only carried forward when the incoming table already has it.
		if( hash_param.ContainsKey("chat") ) 
			AddParam(hash_param, "chat", true);
			
		AddParam(hash_param, "ReportDetail", m_report_detail);
		AddParam(hash_param, "status", status);
		AddParam(hash_param, "idx", m_idx);
		AddParam(hash_param, "cache_report_list", m_cache_report_list);
		RenderView(hash_param);
		yield break;
	}
	
	public IEnumerator action_tollage_page(Hashtable hash_param)
	{
		if (status == 0)
		{
			// Same flow as the tax page, for the tollage view.
			m_detail_report_list = ReportModel.GetDetailReportList(m_idx);
			m_report_detail = m_detail_report_list.m_report_detail_list[0];
		}
		List<long> id_list = new List<long>();
		id_list.Add(m_report_detail.m_id);
		ReportModel.DetailReportListRead(m_report_detail.m_type, id_list, true);
		
		if( hash_param.ContainsKey("chat") ) 
			AddParam(hash_param, "chat", true);
			
		AddParam(hash_param, "ReportDetail", m_report_detail);
		AddParam(hash_param, "status", status);
		AddParam(hash_param, "idx", m_idx);
		AddParam(hash_param, "cache_report_list", m_cache_report_list);
		RenderView(hash_param);
		yield break;
	}
	
	public IEnumerator action_report_page(Hashtable hash_param)
	{
		if (status == 0)
		{
			// The first entry of the list becomes the detail only in list mode, as on the tax
			// page.
			m_detail_report_list = ReportModel.GetDetailReportList(m_idx);
			m_report_detail = m_detail_report_list.m_report_detail_list[0];
		}
		List<long> id_list = new List<long>();
		id_list.Add(m_report_detail.m_id);
		ReportModel.DetailReportListRead(m_report_detail.m_type, id_list, true);

		AddParam(hash_param, "ReportDetail", m_report_detail);
		AddParam(hash_param, "status", status);
		// Position and cache are sent only in list mode, since paging needs them.
		if (status == 0)
		{
			AddParam(hash_param, "idx", m_idx);
			AddParam(hash_param, "cache_report_list", m_cache_report_list);
		}
		RenderView(hash_param);
		yield break;
	}
	
	public IEnumerator action_add_more_report(Hashtable hash_param)
	{
		// The list must hold at least one entry. Its first entry's type is used to request the
		// next page (m_cur_page + 1), and only when the model says an update is needed.
		bool m_request_report = ReportModel.DetailReportListIsNeedUpdate(m_detail_report_list.m_report_detail_list[0]);
		if (m_request_report)
		{
			ReportDetail report_detail = m_detail_report_list.m_report_detail_list[0];
			MdNetParam param = ReportModel.RequestSecondReportList(report_detail.m_type, m_detail_report_list.m_cur_page + 1);
			yield return StartCoroutine(NetProtocol.SyncRequest(param));
			int err_code = NetProtocol.GetErrCode(param);
			// On an error nothing is rendered, so the view keeps its old rows.
			if (err_code != 0)
			{
				yield break;
			}
			// The list is re-read for m_idx after the request and sent with refresh_flag true.
			// When no request was needed, refresh_flag false is rendered instead.
			m_detail_report_list = ReportModel.GetDetailReportList(m_idx);
			
			AddParam(hash_param, "detail_report_list", m_detail_report_list);
			AddParam(hash_param, "refresh_flag", true);
		}
		else
		{
			AddParam(hash_param, "refresh_flag", false);
		}
		
		RenderView(hash_param);
		yield break;
	}
	
	public IEnumerator action_add_more_transport_report(Hashtable hash_param)
	{
		// Identical to action_add_more_report, for the transport list.
		bool m_request_report = ReportModel.DetailReportListIsNeedUpdate(m_detail_report_list.m_report_detail_list[0]);
		if (m_request_report)
		{
			ReportDetail report_detail = m_detail_report_list.m_report_detail_list[0];
			MdNetParam param = ReportModel.RequestSecondReportList(report_detail.m_type, m_detail_report_list.m_cur_page + 1);
			yield return StartCoroutine(NetProtocol.SyncRequest(param));
			int err_code = NetProtocol.GetErrCode(param);
			if (err_code != 0)
			{
				yield break;
			}
			m_detail_report_list = ReportModel.GetDetailReportList(m_idx);
			
			AddParam(hash_param, "detail_report_list", m_detail_report_list);
			AddParam(hash_param, "refresh_flag", true);
		}
		else
		{
			AddParam(hash_param, "refresh_flag", false);
		}
		
		RenderView(hash_param);
		yield break;
	}
	
	public IEnumerator action_add_more_dragon_attack_report(Hashtable hash_param)
	{
		// In status 1 nothing is requested or rendered.
		if (status == 1)
		{
			yield break;
		}
		bool m_request_report = ReportModel.DetailReportListIsNeedUpdate(m_detail_report_list.m_report_detail_list[0]);
		if (m_request_report)
		{
			ReportDetail report_detail = m_detail_report_list.m_report_detail_list[0];
			MdNetParam param = ReportModel.RequestSecondReportList(report_detail.m_type, m_detail_report_list.m_cur_page + 1);
			yield return StartCoroutine(NetProtocol.SyncRequest(param));
			int err_code = NetProtocol.GetErrCode(param);
			if (err_code != 0)
			{
				yield break;
			}
			m_detail_report_list = ReportModel.GetDetailReportList(m_idx);
			AddParam(hash_param, "detail_report_list", m_detail_report_list);
			AddParam(hash_param, "refresh_flag", true);
		}
		else
		{
			AddParam(hash_param, "refresh_flag", false);
		}
		
		RenderView(hash_param);
		yield break;
	}
	
	public IEnumerator action_add_more_peace_time_report(Hashtable hash_param)
	{
		// Identical to action_add_more_report, for the peace-time list.
		bool m_request_report = ReportModel.DetailReportListIsNeedUpdate(m_detail_report_list.m_report_detail_list[0]);
		if (m_request_report)
		{
			ReportDetail report_detail = m_detail_report_list.m_report_detail_list[0];
			MdNetParam param = ReportModel.RequestSecondReportList(report_detail.m_type, m_detail_report_list.m_cur_page + 1);
			yield return StartCoroutine(NetProtocol.SyncRequest(param));
			int err_code = NetProtocol.GetErrCode(param);
			if (err_code != 0)
			{
				yield break;
			}
			m_detail_report_list = ReportModel.GetDetailReportList(m_idx);
			
			AddParam(hash_param, "detail_report_list", m_detail_report_list);
			AddParam(hash_param, "refresh_flag", true);
		}
		else
		{
			AddParam(hash_param, "refresh_flag", false);
		}
		
		RenderView(hash_param);
		yield break;
	}
	
	public IEnumerator action_share_btn(Hashtable hash_param)
	{
		// An alliance id of 0 or less opens an error window and shares nothing.
		int alliance_id = UserData.GetAllianceId();
		if (alliance_id <= 0)
		{
			Hashtable param_err = new Hashtable();
			param_err.Add("status", 0);
			param_err.Add("content", DocmData.GetErrorDesc(10139));
			MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), param_err);
		}
		else
		{
			// A name that still starts with the default prefix opens the rename prompt instead of
			// sharing.
			if(CheckName() == true)
			{
				SetErrorWindow();
				yield break;
			}
			ReportModel.ShareReport(m_report_detail);
		}
		yield break;
	}
	
	/* 检查默认名字前缀 */
	bool CheckName()
	{
		// A null or empty prefix always gives false, so no name is refused.
		bool flag = false;
		PlayerDetail p = PlayerModel.GetSelfPlayerDetail();
		string name = GameData.GetUserDefaultNamePrefix();
		if(!string.IsNullOrEmpty(name))
		{
			if(p.m_user_name.StartsWith(name))
				flag = true;
		}
		return flag;
	}
	
	void SetErrorWindow()
	{
		// Error Message Box
		Hashtable param = new Hashtable();
		// The two-button prompt's right button broadcasts the EditName open action, with an empty
		// callback table.
		param.Add("prompt_type", (int)(Global.NoticePromptType.TWO_BTN));
		param.Add("title", DocmData.GetLabel(47235));
		param.Add("content", DocmData.GetLabel(47236));
		param.Add("left_btn_lb", DocmData.GetLabel(17));
		param.Add("right_btn_lb", DocmData.GetLabel(16));
		param.Add("right_callback", MsgHelper.Action("EditName", "action_open"));
		
		Hashtable callback_param = new Hashtable();
		param.Add("call_back_param", callback_param);
		MsgManager.Broadcast(MsgHelper.Action("PromptInfo", "action_open"), param);
	}
	
	public IEnumerator action_add_more_visit_report(Hashtable hash_param)
	{
		// Identical to action_add_more_report, for the visit list.
		bool m_request_report = ReportModel.DetailReportListIsNeedUpdate(m_detail_report_list.m_report_detail_list[0]);
		if (m_request_report)
		{
			ReportDetail report_detail = m_detail_report_list.m_report_detail_list[0];
			MdNetParam param = ReportModel.RequestSecondReportList(report_detail.m_type, m_detail_report_list.m_cur_page + 1);
			yield return StartCoroutine(NetProtocol.SyncRequest(param));
			int err_code = NetProtocol.GetErrCode(param);
			if (err_code != 0)
			{
				yield break;
			}
			m_detail_report_list = ReportModel.GetDetailReportList(m_idx);
			
			AddParam(hash_param, "detail_report_list", m_detail_report_list);
			AddParam(hash_param, "refresh_flag", true);
		}
		else
		{
			AddParam(hash_param, "refresh_flag", false);
		}
		
		RenderView(hash_param);
		yield break;
	}
	
	public IEnumerator action_defender_pos_desc(Hashtable hash_param)
	{
		Transform button = (Transform)hash_param["button"];
		// The walk goes up until an ancestor's name holds a parameter (Util.PARAM_SPLIT) because
		// the row index is encoded in that name. If no ancestor has one, button becomes null and
		// this throws.
		while(!button.name.Contains(Util.PARAM_SPLIT))
		{
			button = button.parent;
		}
		List<string> param_name = Util.GetParamList(button.name);
		// The first parameter is the row's index into the loaded detail list.
		int index = int.Parse(param_name[0]);
		ReportDetail report_detail = m_detail_report_list.m_report_detail_list[index];

		// The jump uses the user's own server id, not the report's m_target_server_id.
		SwitchToWorldMap(report_detail.m_target_coord, UserData.GetServerId());
		yield break;
	}
	
	public IEnumerator action_dragon_attack_share_btn(Hashtable hash_param)
	{
		// The row lookup matches action_defender_pos_desc: walk up to the named ancestor and use
		// its first parameter as the list index.
		Transform button = (Transform)hash_param["button"];
		while(!button.name.Contains(Util.PARAM_SPLIT))
		{
			button = button.parent;
		}
		List<string> param_name = Util.GetParamList(button.name);
		int index = int.Parse(param_name[0]);
		ReportDetail detail = m_detail_report_list.m_report_detail_list[index];

		// The sharing checks match action_share_btn, but the row's detail is shared instead of
		// m_report_detail.
		int alliance_id = UserData.GetAllianceId();
		if (alliance_id <= 0)
		{
			Hashtable param_err = new Hashtable();
			param_err.Add("status", 0);
			param_err.Add("content", DocmData.GetErrorDesc(10139));
			MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), param_err);
		}
		else
		{
			if(CheckName() == true)
			{
				SetErrorWindow();
				yield break;
			}
			ReportModel.ShareReport(detail);
		}
		yield break;
	}
	
	public IEnumerator action_bonus_detail_btn(Hashtable hash_param)
	{
		Hashtable param = new Hashtable();
		// Status is passed along with the detail to the ReportBonus window.
		param.Add("report_detail", m_report_detail);
		param.Add("status", status);
		MsgManager.Broadcast(MsgHelper.Action("ReportBonus", "action_open"), param);
		yield break;
	}

	/// <summary>
	/// Index into m_cache_report_list, also used as the index for ReportModel.GetDetailReportList.
	/// Paging clamps it to the list bounds.
	/// </summary>
	int m_idx = 0;
	int m_next_stage_idx = 0;
	/// <summary>
	/// Set from the open parameters or, in status 1, from the passed detail. It is only sent on to
	/// the view.
	/// </summary>
	long m_report_id = 0;
	/// <summary>
	/// Replaced by the list passed to action_open. The paging actions update its m_init flags in
	/// place.
	/// </summary>
	List<ReportBrief> m_cache_report_list = new List<ReportBrief>();
	/// <summary>
	/// Stays -1 until an open supplies a type, and is used as "report_type" for the view.
	/// </summary>
	int m_report_type = -1;
	/// <summary>
	/// 0 for the list-driven mode and 1 for a single passed detail. Many actions branch on it.
	/// </summary>
	int status = 0;
	/// <summary>
	/// Set by the page actions and read by the add-more and row-position handlers, so one of the
	/// page actions must run first.
	/// </summary>
	DetailReportList m_detail_report_list;
	int cur_page = 0;
	/// <summary>
	/// The detail being shown. It is either passed to action_open or taken from the first entry of
	/// the list by the single-report pages.
	/// </summary>
	ReportDetail m_report_detail = default(ReportDetail);
}
