/*
 * Caches the player's reports on the client and turns server JSON into display-ready ReportDetail
 * and ReportBrief values. The status, total-list, detail-list and report-info tables are read into
 * a main list and five per-type detail lists. The main list has one head report per group; the
 * detail lists cover types 4 and 10, 12, 9, 2 and 28. ParseReportDetail fills base fields, the
 * type's param and the category (whether the player's side sent the report). It then swaps results
 * for the receiving side and derives icons, illustration and titles. Read and delete operations
 * change the cached counters locally first, then send the ids in batches of at most 40.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ReportModel
{
	/// <summary>
	/// Total unread count from svr_stat. Reads and deletes also lower it locally, so it changes
	/// before the next status refresh.
	/// </summary>
	public static int m_unread_num;

	/// <summary>
	/// Set from has_report in svr_stat. While it is true, MainReportListFirstPageIsNeedUpdate asks
	/// for page 1 again.
	/// </summary>
	public static bool m_has_new;

	/// <summary>
	/// Last report_newest_id seen. It stays 0 after Init or Clear, so the first status update does
	/// not count as a change.
	/// </summary>
	public static long m_newest_id;

	private const int m_max_request_num_once = 40;

	/// <summary>
	/// One head report per report group, each carrying that group's m_unread_num and m_total_num.
	/// OperateReport keeps these counts in step with the per-type lists below.
	/// </summary>
	private static DetailReportList m_main_report_list;

	/// <summary>
	/// Per-type detail lists: occupy holds types 4 and 10, visit 12, dragon fight 9, transport 2
	/// and peace time 28. Each is a struct, so the public getters hand out copies. A copy's
	/// counters are independent of the cache, but its inner list is the same object.
	/// </summary>
	private static DetailReportList m_occupy_report_list;

	private static DetailReportList m_visit_report_list;

	private static DetailReportList m_dragon_fight_report_list;

	private static DetailReportList m_transport_report_list;

	private static DetailReportList m_peace_time_report_list;

	/// <summary>
	/// Research id removed from city scout reports whose scout level is below 9.
	/// </summary>
	private static int SCOUT_ID = 62;

	/// <summary>
	/// Must run before the list-based members. A default struct has null list fields, and Init
	/// allocates them. Clear later empties those same lists instead of replacing them.
	/// </summary>
	public static void Init()
	{
		ReportModel.m_unread_num = 0;
		ReportModel.m_has_new = false;
		ReportModel.m_newest_id = 0L;
		ReportModel.m_main_report_list = default(DetailReportList);
		ReportModel.m_main_report_list.Init();
		ReportModel.m_occupy_report_list = default(DetailReportList);
		ReportModel.m_occupy_report_list.Init();
		ReportModel.m_visit_report_list = default(DetailReportList);
		ReportModel.m_visit_report_list.Init();
		ReportModel.m_dragon_fight_report_list = default(DetailReportList);
		ReportModel.m_dragon_fight_report_list.Init();
		ReportModel.m_transport_report_list = default(DetailReportList);
		ReportModel.m_transport_report_list.Init();
		ReportModel.m_peace_time_report_list = default(DetailReportList);
		ReportModel.m_peace_time_report_list.Init();
	}

	public static void Clear()
	{
		ReportModel.m_unread_num = 0;
		ReportModel.m_has_new = false;
		ReportModel.m_newest_id = 0L;
		ReportModel.m_main_report_list.Clear();
		ReportModel.m_occupy_report_list.Clear();
		ReportModel.m_visit_report_list.Clear();
		ReportModel.m_dragon_fight_report_list.Clear();
		ReportModel.m_transport_report_list.Clear();
		ReportModel.m_peace_time_report_list.Clear();
	}

	public static bool UpdateStatus()
	{
		bool result = false;
		DataTable table = DataManager.GetTable("svr_stat");
		JSONObject jSONObject = (table != null) ? table.m_data : null;
		if (table != null && JSONObject.IsValid(jSONObject))
		{
			// Returns true only when a previous, nonzero newest id differs from the server's. For
			// example, after Init m_newest_id is 0: a first status of 1500 returns false, and a
			// later 1510 returns true. The counters are overwritten from the table on every valid
			// read.
			if (ReportModel.m_newest_id != jSONObject["report_newest_id"].l && ReportModel.m_newest_id != 0L)
			{
				result = true;
			}
			if (jSONObject["has_report"].l > 0L)
			{
				ReportModel.m_has_new = true;
			}
			else
			{
				ReportModel.m_has_new = false;
			}
			ReportModel.m_newest_id = jSONObject["report_newest_id"].l;
			ReportModel.m_unread_num = (int)jSONObject["unread_report"].l;
		}
		return result;
	}

	/// <summary>
	/// These setters write m_last_updata_time on the static cached list itself, not on a copy
	/// handed out by a getter.
	/// </summary>
	public static void SetOccupyReportLastUpdateTime(long last_update_time)
	{
		ReportModel.m_occupy_report_list.m_last_updata_time = last_update_time;
	}

	public static void SetDragonFightReportLastUpdateTime(long last_update_time)
	{
		ReportModel.m_dragon_fight_report_list.m_last_updata_time = last_update_time;
	}

	public static void SetTransportReportLastUpdateTime(long last_update_time)
	{
		ReportModel.m_transport_report_list.m_last_updata_time = last_update_time;
	}

	public static void SetPeaceTimeReportLastUpdateTime(long last_update_time)
	{
		ReportModel.m_peace_time_report_list.m_last_updata_time = last_update_time;
	}

	/// <summary>
	/// Converts every cached main entry through ParseReportBrief into a new list, and copies the
	/// main list's counters into the result.
	/// </summary>
	public static MainReportList GetMainReportList(int page = 1)
	{
		MainReportList mainReportList = new MainReportList();
		mainReportList.Init();
		mainReportList.m_sum = ReportModel.m_main_report_list.m_sum;
		mainReportList.m_unread_num = ReportModel.m_main_report_list.m_unread_num;
		mainReportList.m_cur_page = ReportModel.m_main_report_list.m_cur_page;
		mainReportList.m_update_time = ReportModel.m_main_report_list.m_update_time;
		List<ReportBrief> list = new List<ReportBrief>();
		foreach (ReportDetail current in ReportModel.m_main_report_list.m_report_detail_list)
		{
			ReportBrief item = ReportModel.ParseReportBrief(current);
			list.Add(item);
		}
		mainReportList.m_report_brief_list = list;
		return mainReportList;
	}

	public static void MainReportListDelete(List<long> id_list)
	{
		List<MailParam> list = new List<MailParam>();
		MailParam item = default(MailParam);
		// Marks the ids read locally first, without sending a read request, so the unread counters
		// drop before the entries are removed.
		ReportModel.MainReportListRead(id_list, false);
		using (List<long>.Enumerator enumerator = id_list.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				long current = enumerator.Current;
				// Ids are sent in batches of 40; a batch is flushed just before the 41st entry
				// would be added. So 95 deletable ids produce requests of 40 and 40, plus the
				// remaining 15 after the loop. Only ids whose local delete succeeded are queued,
				// with op type 1, which addresses a whole group.
				if (list.Count >= 40)
				{
					MdNetParam mdNetParam = ReportModel.RequestDeleteReportList(list);
					NetProtocol.AsyncRequest(mdNetParam);
					list.Clear();
				}
				long mail_id = current;
				// The report type comes from the main list. An id missing there yields -1, which
				// OperateReport sends to its default branch. That branch returns true, so the id
				// is queued even though no cached entry changed.
				if (ReportModel.OperateReport(mail_id, 1, ReportModel.GetReportTypeInReportTotalList(current), 1))
				{
					item.m_mail_id = mail_id;
					item.m_op_type = 1;
					list.Add(item);
				}
			}
		}
		if (list.Count > 0)
		{
			MdNetParam mdNetParam2 = ReportModel.RequestDeleteReportList(list);
			NetProtocol.AsyncRequest(mdNetParam2);
		}
	}

	public static void MainReportListRead(List<long> id_list, bool send_request = true)
	{
		List<MailParam> list = new List<MailParam>();
		MailParam item = default(MailParam);
		foreach (long current in id_list)
		{
			// With send_request false nothing is sent, but OperateReport still updates local read
			// state. The delete methods call this method in that mode.
			if (list.Count >= 40 && send_request)
			{
				MdNetParam mdNetParam = ReportModel.RequestMarkAsReadReportList(list);
				NetProtocol.AsyncRequest(mdNetParam);
				list.Clear();
			}
			long mail_id = current;
			if (ReportModel.OperateReport(mail_id, 1, ReportModel.GetReportTypeInReportTotalList(current), 0))
			{
				item.m_mail_id = mail_id;
				item.m_op_type = 1;
				list.Add(item);
			}
		}
		if (list.Count > 0 && send_request)
		{
			MdNetParam mdNetParam2 = ReportModel.RequestMarkAsReadReportList(list);
			NetProtocol.AsyncRequest(mdNetParam2);
		}
	}

	public static bool MainReportListFirstPageIsNeedUpdate()
	{
		bool result = false;
		// Page 1 is due when the main list was never loaded (update time 0) or when the status
		// table flagged new reports.
		if (ReportModel.m_main_report_list.m_update_time == 0L || ReportModel.m_has_new)
		{
			result = true;
		}
		return result;
	}

	public static bool MainReportListNewPageIsNeedUpdate()
	{
		bool result = false;
		// More pages exist while loaded pages times MAIL_NUM_PER_PAGE is below the total. With 20
		// per page, page 2 and 45 reports gives 40 < 45, so the result is true.
		if (ReportModel.m_main_report_list.m_cur_page * Const.MAIL_NUM_PER_PAGE < ReportModel.m_main_report_list.m_sum)
		{
			result = true;
		}
		return result;
	}

	public static DetailReportList GetDetailReportList(int main_idx)
	{
		DetailReportList detailReportList = new DetailReportList();
		detailReportList.Init();
		// main_idx indexes the cached main list and must be in range. A grouped type returns a
		// copy of its cached detail list, sharing the inner list. Every other listed type gets a
		// fresh list holding just this head report. A type in no case, such as 53, returns the
		// fresh empty list.
		ReportDetail reportDetail = ReportModel.m_main_report_list.m_report_detail_list[main_idx];
		switch (reportDetail.m_type)
		{
		case 4:
		case 10:
			detailReportList = ReportModel.m_occupy_report_list;
			break;
		case 12:
			detailReportList = ReportModel.m_visit_report_list;
			break;
		case 9:
			detailReportList = ReportModel.m_dragon_fight_report_list;
			break;
		case 2:
			detailReportList = ReportModel.m_transport_report_list;
			break;
		case 28:
			detailReportList = ReportModel.m_peace_time_report_list;
			break;
		case 0:
		case 1:
		case 3:
		case 5:
		case 6:
		case 7:
		case 8:
		case 11:
		case 13:
		case 14:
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
			detailReportList.m_report_detail_list.Add(reportDetail);
			break;
		}
		return detailReportList;
	}

	/// <summary>
	/// Wraps one report in a fresh list so it can be passed where a DetailReportList is expected.
	/// The counters stay at 0.
	/// </summary>
	public static DetailReportList GetSpecialDetailReportList(ReportDetail report_detail)
	{
		DetailReportList detailReportList = new DetailReportList();
		detailReportList.Init();
		detailReportList.m_report_detail_list.Add(report_detail);
		return detailReportList;
	}

	public static DetailReportList GetDetailReportListByType(int report_type)
	{
		DetailReportList result = new DetailReportList();
		result.Init();
		// Only dragon fight reports (type 9) return the cached list; any other type gets a new
		// empty list.
		if (report_type == 9)
		{
			result = ReportModel.m_dragon_fight_report_list;
		}
		return result;
	}

	public static void DetailReportListDelete(int type, List<long> id_list)
	{
		// Marks the ids read locally without a request, then deletes them one by one with op type
		// 0, which addresses a single report inside the type's list. Batching is 40 ids per
		// request, as in MainReportListDelete.
		ReportModel.DetailReportListRead(type, id_list, false);
		List<MailParam> list = new List<MailParam>();
		MailParam item = default(MailParam);
		foreach (long current in id_list)
		{
			if (list.Count >= 40)
			{
				MdNetParam mdNetParam = ReportModel.RequestDeleteReportList(list);
				NetProtocol.AsyncRequest(mdNetParam);
				list.Clear();
			}
			long mail_id = current;
			if (ReportModel.OperateReport(mail_id, 0, type, 1))
			{
				item.m_mail_id = mail_id;
				item.m_op_type = 0;
				list.Add(item);
			}
		}
		if (list.Count > 0)
		{
			MdNetParam mdNetParam2 = ReportModel.RequestDeleteReportList(list);
			NetProtocol.AsyncRequest(mdNetParam2);
		}
	}

	public static void DetailReportListRead(int type, List<long> id_list, bool send_request = true)
	{
		List<MailParam> list = new List<MailParam>();
		MailParam item = default(MailParam);
		foreach (long current in id_list)
		{
			if (list.Count >= 40 && send_request)
			{
				MdNetParam mdNetParam = ReportModel.RequestMarkAsReadReportList(list);
				NetProtocol.AsyncRequest(mdNetParam);
				list.Clear();
			}
			long mail_id = current;
			// Each id is marked read in the given type's list with op type 0. Only ids whose read
			// state actually changed are queued for the server.
			if (ReportModel.OperateReport(mail_id, 0, type, 0))
			{
				item.m_mail_id = mail_id;
				item.m_op_type = 0;
				list.Add(item);
			}
		}
		if (list.Count > 0 && send_request)
		{
			MdNetParam mdNetParam2 = ReportModel.RequestMarkAsReadReportList(list);
			NetProtocol.AsyncRequest(mdNetParam2);
		}
	}

	public static bool DetailReportListIsNeedUpdate(ReportBrief brief)
	{
		bool result = false;
		int type = brief.m_type;
		long num = 0L;
		// A grouped type's cached detail list is stale when it was never loaded, or was last
		// loaded before the main list's latest refresh. For example, detail update time 900 and
		// main 1000 gives true. Other types give false.
		switch (type)
		{
		case 4:
		case 10:
			num = ReportModel.m_occupy_report_list.m_update_time;
			if (num == 0L || num < ReportModel.m_main_report_list.m_update_time)
			{
				result = true;
			}
			break;
		case 12:
			num = ReportModel.m_visit_report_list.m_update_time;
			if (num == 0L || num < ReportModel.m_main_report_list.m_update_time)
			{
				result = true;
			}
			break;
		case 9:
			num = ReportModel.m_dragon_fight_report_list.m_update_time;
			if (num == 0L || num < ReportModel.m_main_report_list.m_update_time)
			{
				result = true;
			}
			break;
		case 2:
			num = ReportModel.m_transport_report_list.m_update_time;
			if (num == 0L || num < ReportModel.m_main_report_list.m_update_time)
			{
				result = true;
			}
			break;
		case 28:
			num = ReportModel.m_peace_time_report_list.m_update_time;
			if (num == 0L || num < ReportModel.m_main_report_list.m_update_time)
			{
				result = true;
			}
			break;
		}
		return result;
	}

	public static bool DetailReportListIsNeedUpdate(ReportDetail detail)
	{
		bool result = false;
		int type = detail.m_type;
		int num = 0;
		int num2 = 0;
		// Another page of a grouped type is available while its cur_page times MAIL_NUM_PER_PAGE
		// is below that list's sum. Other types give false.
		switch (type)
		{
		case 4:
		case 10:
			num = ReportModel.m_occupy_report_list.m_cur_page;
			num2 = ReportModel.m_occupy_report_list.m_sum;
			if (num * Const.MAIL_NUM_PER_PAGE < num2)
			{
				result = true;
			}
			break;
		case 12:
			num = ReportModel.m_visit_report_list.m_cur_page;
			num2 = ReportModel.m_visit_report_list.m_sum;
			if (num * Const.MAIL_NUM_PER_PAGE < num2)
			{
				result = true;
			}
			break;
		case 9:
			num = ReportModel.m_dragon_fight_report_list.m_cur_page;
			num2 = ReportModel.m_dragon_fight_report_list.m_sum;
			if (num * Const.MAIL_NUM_PER_PAGE < num2)
			{
				result = true;
			}
			break;
		case 2:
			num = ReportModel.m_transport_report_list.m_cur_page;
			num2 = ReportModel.m_transport_report_list.m_sum;
			if (num * Const.MAIL_NUM_PER_PAGE < num2)
			{
				result = true;
			}
			break;
		case 28:
			num = ReportModel.m_peace_time_report_list.m_cur_page;
			num2 = ReportModel.m_peace_time_report_list.m_sum;
			if (num * Const.MAIL_NUM_PER_PAGE < num2)
			{
				result = true;
			}
			break;
		}
		return result;
	}

	/// <summary>
	/// Applies a read or delete to the main entry with this id. operate_type 0 reads and 1 deletes;
	/// op_type 0 affects one report in the group and 1 the whole group. flag is cleared when a read
	/// finds nothing unread, which stops the caller from queueing the id. A missing id leaves every
	/// counter and flag unchanged.
	/// </summary>
	private static void OperateReportInTotalList(long mail_id, int op_type, int operate_type, ref bool flag)
	{
		ReportDetail reportDetail = default(ReportDetail);
		for (int i = 0; i < ReportModel.m_main_report_list.m_report_detail_list.Count; i++)
		{
			if (mail_id == ReportModel.m_main_report_list.m_report_detail_list[i].m_id)
			{
				reportDetail = ReportModel.m_main_report_list.m_report_detail_list[i];
				switch (operate_type)
				{
				case 0:
					if (op_type == 0)
					{
						if (reportDetail.m_unread_num > 0)
						{
							// Reading one report lowers the group, main-list and global unread
							// counts by one each.
							reportDetail.m_unread_num--;
							ReportModel.m_main_report_list.m_unread_num--;
							ReportModel.m_unread_num--;
						}
						else
						{
							flag = false;
						}
					}
					else if (reportDetail.m_unread_num > 0)
					{
						// Reading a whole group subtracts its unread count from the main list,
						// then copies that total into the global count. For example, main 12 and
						// group 3 gives 9 for both.
						ReportModel.m_main_report_list.m_unread_num -= reportDetail.m_unread_num;
						ReportModel.m_unread_num = ReportModel.m_main_report_list.m_unread_num;
						reportDetail.m_unread_num = 0;
					}
					else
					{
						flag = false;
					}
					reportDetail.m_has_read = true;
					// The entry is copied out, changed and written back by index, so the list
					// holds the new values.
					ReportModel.m_main_report_list.m_report_detail_list[i] = reportDetail;
					break;
				case 1:
					if (op_type == 0)
					{
						// Deleting one report lowers the group's total; the entry is removed, and
						// m_sum lowered, only when the total reaches 0. Deleting the whole group
						// lowers m_sum and removes the entry at once.
						reportDetail.m_total_num--;
						ReportModel.m_main_report_list.m_report_detail_list[i] = reportDetail;
						if (ReportModel.m_main_report_list.m_report_detail_list[i].m_total_num == 0)
						{
							ReportModel.m_main_report_list.m_report_detail_list.Remove(ReportModel.m_main_report_list.m_report_detail_list[i]);
							ReportModel.m_main_report_list.m_sum--;
						}
					}
					else
					{
						ReportModel.m_main_report_list.m_sum--;
						reportDetail.m_total_num = 0;
						ReportModel.m_main_report_list.m_report_detail_list[i] = reportDetail;
						ReportModel.m_main_report_list.m_report_detail_list.Remove(ReportModel.m_main_report_list.m_report_detail_list[i]);
					}
					break;
				}
				break;
			}
		}
	}

	/// <summary>
	/// Routes a read or delete by report type. For a grouped type with a loaded detail list, the
	/// change is made there first. If that fails, for instance because the report was already read,
	/// false is returned and the main list is not touched. On success, the main-list target becomes
	/// the first report left in the detail list, because a delete may have replaced the group's
	/// head entry. With an empty detail list, or an ungrouped type, the main list is changed
	/// directly by report_id.
	/// </summary>
	private static bool OperateReport(long report_id, int op_type, int type, int operate_type)
	{
		bool flag = false;
		bool need_remove = false;
		long mail_id = report_id;
		switch (type)
		{
		case 4:
		case 10:
			if (ReportModel.m_occupy_report_list.m_report_detail_list.Count > 0)
			{
				if (ReportModel.OperateReportList(report_id, op_type, operate_type, ref ReportModel.m_occupy_report_list, ref need_remove))
				{
					// mail_id switches to the first remaining report's id unless that id equals
					// MailDetail.INVALID_MAIL_ID. An empty list yields id -1 here.
					long first_id = ReportModel.GetFirstReportInDetailList(ReportModel.m_occupy_report_list.m_report_detail_list).m_id;
					if (first_id != MailDetail.INVALID_MAIL_ID)
					{
						mail_id = first_id;
					}
					// need_remove is set when the list's sum reached zero or the whole group was
					// deleted. Clearing the cached list resets its update time to 0, so
					// DetailReportListIsNeedUpdate reports it as due again.
					if (need_remove)
					{
						ReportModel.m_occupy_report_list.Clear();
					}
					flag = true;
				}
			}
			else
			{
				flag = true;
			}
			break;
		case 12:
			if (ReportModel.m_visit_report_list.m_report_detail_list.Count > 0)
			{
				if (ReportModel.OperateReportList(report_id, op_type, operate_type, ref ReportModel.m_visit_report_list, ref need_remove))
				{
					long first_id = ReportModel.GetFirstReportInDetailList(ReportModel.m_visit_report_list.m_report_detail_list).m_id;
					if (first_id != MailDetail.INVALID_MAIL_ID)
					{
						mail_id = first_id;
					}
					if (need_remove)
					{
						ReportModel.m_visit_report_list.Clear();
					}
					flag = true;
				}
			}
			else
			{
				flag = true;
			}
			break;
		case 9:
			if (ReportModel.m_dragon_fight_report_list.m_report_detail_list.Count > 0)
			{
				if (ReportModel.OperateReportList(report_id, op_type, operate_type, ref ReportModel.m_dragon_fight_report_list, ref need_remove))
				{
					long first_id = ReportModel.GetFirstReportInDetailList(ReportModel.m_dragon_fight_report_list.m_report_detail_list).m_id;
					if (first_id != MailDetail.INVALID_MAIL_ID)
					{
						mail_id = first_id;
					}
					if (need_remove)
					{
						ReportModel.m_dragon_fight_report_list.Clear();
					}
					flag = true;
				}
			}
			else
			{
				flag = true;
			}
			break;
		case 2:
			if (ReportModel.m_transport_report_list.m_report_detail_list.Count > 0)
			{
				if (ReportModel.OperateReportList(report_id, op_type, operate_type, ref ReportModel.m_transport_report_list, ref need_remove))
				{
					long first_id = ReportModel.GetFirstReportInDetailList(ReportModel.m_transport_report_list.m_report_detail_list).m_id;
					if (first_id != MailDetail.INVALID_MAIL_ID)
					{
						mail_id = first_id;
					}
					if (need_remove)
					{
						ReportModel.m_transport_report_list.Clear();
					}
					flag = true;
				}
			}
			else
			{
				flag = true;
			}
			break;
		case 28:
			if (ReportModel.m_peace_time_report_list.m_report_detail_list.Count > 0)
			{
				if (ReportModel.OperateReportList(report_id, op_type, operate_type, ref ReportModel.m_peace_time_report_list, ref need_remove))
				{
					long first_id = ReportModel.GetFirstReportInDetailList(ReportModel.m_peace_time_report_list.m_report_detail_list).m_id;
					if (first_id != MailDetail.INVALID_MAIL_ID)
					{
						mail_id = first_id;
					}
					if (need_remove)
					{
						ReportModel.m_peace_time_report_list.Clear();
					}
					flag = true;
				}
			}
			else
			{
				flag = true;
			}
			break;
		default:
			flag = true;
			break;
		}
		if (flag)
		{
			ReportModel.OperateReportInTotalList(mail_id, op_type, operate_type, ref flag);
		}
		return flag;
	}

	/// <summary>
	/// Applies the operation inside one detail list and returns whether anything changed. For a
	/// single report, a delete removes it and lowers m_sum; the list is then flagged for removal at
	/// 0, or the group's main entry moves to the new first report. A read marks the report only if
	/// it was unread. For a whole group, a delete clears the list and a read marks every unread
	/// entry.
	/// </summary>
	private static bool OperateReportList(long mail_id, int op_type, int operate_type, ref DetailReportList detailml, ref bool need_remove)
	{
		bool flag = false;
		if (op_type == 0)
		{
			for (int i = 0; i < detailml.m_report_detail_list.Count; i++)
			{
				if (detailml.m_report_detail_list[i].m_id == mail_id)
				{
					if (operate_type != 0)
					{
						if (operate_type == 1)
						{
							// The deleted id is kept because UpdateReportInTotalList finds the
							// main entry by that old head id before replacing it.
							long id = detailml.m_report_detail_list[i].m_id;
							detailml.m_report_detail_list.Remove(detailml.m_report_detail_list[i]);
							detailml.m_sum--;
							if (detailml.m_sum == 0)
							{
								need_remove = true;
							}
							else
							{
								ReportModel.UpdateReportInTotalList(id, ReportModel.GetFirstReportInDetailList(detailml.m_report_detail_list));
							}
							flag = true;
						}
					}
					else if (!detailml.m_report_detail_list[i].m_has_read)
					{
						detailml.m_unread_num--;
						ReportDetail value = detailml.m_report_detail_list[i];
						value.m_has_read = true;
						detailml.m_report_detail_list[i] = value;
						flag = true;
					}
					break;
				}
			}
		}
		else
		{
			for (int i = 0; i < detailml.m_report_detail_list.Count; i++)
			{
				if (operate_type != 0)
				{
					if (operate_type == 1)
					{
						// Clear empties the list, so the loop condition ends the loop after this
						// first pass.
						detailml.Clear();
						need_remove = true;
						flag = true;
					}
				}
				else if (!detailml.m_report_detail_list[i].m_has_read)
				{
					detailml.m_unread_num--;
					ReportDetail value2 = detailml.m_report_detail_list[i];
					value2.m_has_read = true;
					detailml.m_report_detail_list[i] = value2;
					flag = true;
				}
			}
		}
		return flag;
	}

	/// <summary>
	/// An empty list gives a default report with id -1.
	/// </summary>
	private static ReportDetail GetFirstReportInDetailList(List<ReportDetail> rd_list)
	{
		ReportDetail result = default(ReportDetail);
		result.m_id = -1L;
		if (rd_list.Count > 0)
		{
			result = rd_list[0];
		}
		return result;
	}

	/// <summary>
	/// Swaps the main entry that has this id for rd at the same position. The group's unread and
	/// total counts carry over, so only the head report changes.
	/// </summary>
	private static void UpdateReportInTotalList(long report_id, ReportDetail rd)
	{
		for (int i = 0; i < ReportModel.m_main_report_list.m_report_detail_list.Count; i++)
		{
			if (report_id == ReportModel.m_main_report_list.m_report_detail_list[i].m_id)
			{
				rd.m_unread_num = ReportModel.m_main_report_list.m_report_detail_list[i].m_unread_num;
				rd.m_total_num = ReportModel.m_main_report_list.m_report_detail_list[i].m_total_num;
				ReportModel.m_main_report_list.m_report_detail_list.Remove(ReportModel.m_main_report_list.m_report_detail_list[i]);
				ReportModel.m_main_report_list.m_report_detail_list.Insert(i, rd);
				break;
			}
		}
	}

	/// <summary>
	/// Each param is cast to ReportParamDispatch, which holds for types 4 and 10 because both param
	/// builders create that type for them. Resources and gems are copied only for result 0; rewards
	/// are always copied. The entry is marked as having rewards when either reward list is
	/// non-empty. Results 2, 5, 6, 7 and 22 to 24 pick a description label; other results leave it
	/// unset.
	/// </summary>
	public static List<ResourceReport> GetOccupyReportList(DetailReportList drl)
	{
		List<ResourceReport> list = new List<ResourceReport>();
		foreach (ReportDetail current in drl.m_report_detail_list)
		{
			ResourceReport resourceReport = new ResourceReport();
			resourceReport.m_id = current.m_id;
			resourceReport.m_time = current.m_time;
			resourceReport.m_source_wild_name = current.m_target_city_name;
			resourceReport.m_source_wild_level = current.m_target_wild_level;
			resourceReport.m_target_coord = current.m_target_coord;
			resourceReport.m_has_reward = false;
			resourceReport.m_target_server_id = current.m_target_server_id;
			if (current.m_result == 0)
			{
				resourceReport.m_resource_list = ((ReportParamDispatch)current.m_param).m_resource_list;
				resourceReport.m_gems_num = ((ReportParamDispatch)current.m_param).m_gems_num;
			}
			ReportParamDispatch reportParamDispatch = (ReportParamDispatch)current.m_param;
			resourceReport.m_knight_detail = reportParamDispatch.m_knight;
			resourceReport.m_reward_list = reportParamDispatch.m_reward_list;
			resourceReport.m_extra_reward_list = reportParamDispatch.m_extra_reward_list;
			if (resourceReport.m_reward_list.Count > 0 || resourceReport.m_extra_reward_list.Count > 0)
			{
				resourceReport.m_has_reward = true;
			}
			resourceReport.m_result = current.m_result;
			resourceReport.m_target_wild_type = current.m_target_wild_type;
			switch (current.m_result)
			{
			case 6:
				resourceReport.m_result_desc = DocmData.GetLabel(38088);
				break;
			case 7:
				resourceReport.m_result_desc = DocmData.GetLabel(38087);
				break;
			case 22:
				resourceReport.m_result_desc = DocmData.GetLabel(38381);
				break;
			case 23:
				resourceReport.m_result_desc = DocmData.GetLabel(38382);
				break;
			case 24:
				resourceReport.m_result_desc = DocmData.GetLabel(38383);
				break;
			case 2:
				resourceReport.m_result_desc = DocmData.GetLabel(38454);
				break;
			case 5:
				resourceReport.m_result_desc = DocmData.GetLabel(38541);
				break;
			}
			list.Add(resourceReport);
		}
		return list;
	}

	/// <summary>
	/// Linear search of the main list; returns -1 when the id is absent.
	/// </summary>
	public static int GetReportTypeInReportTotalList(long mail_id)
	{
		int result = -1;
		foreach (ReportDetail current in ReportModel.m_main_report_list.m_report_detail_list)
		{
			if (current.m_id == mail_id)
			{
				result = current.m_type;
				break;
			}
		}
		return result;
	}

	public static void CheckAndUpdateReportTotalList()
	{
		JSONObject jSONObject = null;
		DataTable table = DataManager.GetTable("svr_report_total_list");
		if (table != null && JSONObject.IsValid(table.m_data))
		{
			jSONObject = table.m_data;
			int num = (int)jSONObject["cur_page"].l;
			// Page 1 replaces the cached main list; later pages append to it. The totals and page
			// number come from the reply, and the update time is the game time when the reply is
			// parsed.
			if (num == 1)
			{
				ReportModel.m_main_report_list.Clear();
			}
			ReportModel.m_main_report_list.m_sum = (int)jSONObject["total_num"].l;
			ReportModel.m_main_report_list.m_unread_num = (int)jSONObject["unread_num"].l;
			ReportModel.m_main_report_list.m_cur_page = (int)jSONObject["cur_page"].l;
			ReportModel.m_main_report_list.m_update_time = TimerManager.GameTime();
			List<ReportDetail> list = new List<ReportDetail>();
			JSONObject jSONObject2 = jSONObject["entries"];
			for (int i = 0; i < jSONObject2.list_count; i++)
			{
				ReportDetail reportDetail = new ReportDetail();
				// Each entry's head_report is parsed as a personal report. The entry's unread and
				// total counts for the group are then attached to it.
				ReportModel.ParseReportDetail(jSONObject2[i]["head_report"], ref reportDetail, false, -1);
				reportDetail.m_unread_num = (int)jSONObject2[i]["unread_num"].l;
				reportDetail.m_total_num = (int)jSONObject2[i]["total_num"].l;
				list.Add(reportDetail);
			}
			if (num == 1)
			{
				ReportModel.m_main_report_list.m_report_detail_list = list;
			}
			else
			{
				ReportModel.m_main_report_list.m_report_detail_list.AddRange(list);
			}
		}
	}

	public static void CheckAndUpdateReportDetailList()
	{
		JSONObject jSONObject = null;
		DataTable table = DataManager.GetTable("svr_report_detail_list");
		if (table != null && JSONObject.IsValid(table.m_data))
		{
			jSONObject = table.m_data;
			DetailReportList detailReportList = new DetailReportList();
			detailReportList.m_sum = (int)jSONObject["total_num"].l;
			detailReportList.m_unread_num = (int)jSONObject["unread_num"].l;
			detailReportList.m_cur_page = (int)jSONObject["cur_page"].l;
			detailReportList.m_update_time = TimerManager.GameTime();
			List<ReportDetail> list = new List<ReportDetail>();
			JSONObject jSONObject2 = jSONObject["entries"];
			for (int i = 0; i < jSONObject2.list_count; i++)
			{
				ReportDetail reportDetail = new ReportDetail();
				// Only entries that parse successfully are kept. If none do, the error is logged
				// and every cached list stays unchanged.
				if (ReportModel.ParseReportDetail(jSONObject2[i], ref reportDetail, false, -1))
				{
					list.Add(reportDetail);
				}
			}
			detailReportList.m_report_detail_list = list;
			if (list.Count == 0)
			{
				Debug.LogError("no detail mail info");
				return;
			}
			// The target list is chosen by the first entry's type, so all entries are stored under
			// that type. On page 1 the previous update time moves to m_last_updata_time before the
			// new time is stored. For example, a list refreshed at 1000 and again at 1600 ends
			// with 1000 and 1600. The visit list stores its update time without that step. Types
			// outside the five grouped ones are not stored.
			switch (list[0].m_type)
			{
			case 4:
			case 10:
				ReportModel.m_occupy_report_list.m_sum = detailReportList.m_sum;
				ReportModel.m_occupy_report_list.m_unread_num = detailReportList.m_unread_num;
				ReportModel.m_occupy_report_list.m_cur_page = detailReportList.m_cur_page;
				if (detailReportList.m_cur_page == 1)
				{
					ReportModel.m_occupy_report_list.m_last_updata_time = ReportModel.m_occupy_report_list.m_update_time;
					ReportModel.m_occupy_report_list.m_report_detail_list = detailReportList.m_report_detail_list;
				}
				else
				{
					ReportModel.m_occupy_report_list.m_report_detail_list.AddRange(detailReportList.m_report_detail_list);
				}
				ReportModel.m_occupy_report_list.m_update_time = detailReportList.m_update_time;
				break;
			case 9:
				ReportModel.m_dragon_fight_report_list.m_sum = detailReportList.m_sum;
				ReportModel.m_dragon_fight_report_list.m_unread_num = detailReportList.m_unread_num;
				ReportModel.m_dragon_fight_report_list.m_cur_page = detailReportList.m_cur_page;
				if (detailReportList.m_cur_page == 1)
				{
					ReportModel.m_dragon_fight_report_list.m_last_updata_time = ReportModel.m_dragon_fight_report_list.m_update_time;
					ReportModel.m_dragon_fight_report_list.m_report_detail_list = detailReportList.m_report_detail_list;
				}
				else
				{
					ReportModel.m_dragon_fight_report_list.m_report_detail_list.AddRange(detailReportList.m_report_detail_list);
				}
				ReportModel.m_dragon_fight_report_list.m_update_time = detailReportList.m_update_time;
				break;
			case 12:
				ReportModel.m_visit_report_list.m_sum = detailReportList.m_sum;
				ReportModel.m_visit_report_list.m_unread_num = detailReportList.m_unread_num;
				ReportModel.m_visit_report_list.m_cur_page = detailReportList.m_cur_page;
				ReportModel.m_visit_report_list.m_update_time = detailReportList.m_update_time;
				if (detailReportList.m_cur_page == 1)
				{
					ReportModel.m_visit_report_list.m_report_detail_list = detailReportList.m_report_detail_list;
				}
				else
				{
					ReportModel.m_visit_report_list.m_report_detail_list.AddRange(detailReportList.m_report_detail_list);
				}
				break;
			case 2:
				ReportModel.m_transport_report_list.m_sum = detailReportList.m_sum;
				ReportModel.m_transport_report_list.m_unread_num = detailReportList.m_unread_num;
				ReportModel.m_transport_report_list.m_cur_page = detailReportList.m_cur_page;
				if (detailReportList.m_cur_page == 1)
				{
					ReportModel.m_transport_report_list.m_last_updata_time = ReportModel.m_transport_report_list.m_update_time;
					ReportModel.m_transport_report_list.m_report_detail_list = detailReportList.m_report_detail_list;
				}
				else
				{
					ReportModel.m_transport_report_list.m_report_detail_list.AddRange(detailReportList.m_report_detail_list);
				}
				ReportModel.m_transport_report_list.m_update_time = detailReportList.m_update_time;
				break;
			case 28:
				ReportModel.m_peace_time_report_list.m_sum = detailReportList.m_sum;
				ReportModel.m_peace_time_report_list.m_unread_num = detailReportList.m_unread_num;
				ReportModel.m_peace_time_report_list.m_cur_page = detailReportList.m_cur_page;
				if (detailReportList.m_cur_page == 1)
				{
					ReportModel.m_peace_time_report_list.m_last_updata_time = ReportModel.m_peace_time_report_list.m_update_time;
					ReportModel.m_peace_time_report_list.m_report_detail_list = detailReportList.m_report_detail_list;
				}
				else
				{
					ReportModel.m_peace_time_report_list.m_report_detail_list.AddRange(detailReportList.m_report_detail_list);
				}
				ReportModel.m_peace_time_report_list.m_update_time = detailReportList.m_update_time;
				break;
			}
		}
	}

	/// <summary>
	/// Replaces the main entry with the same id by the full content from svr_report_info, keeping
	/// the group's counts. Nothing changes when no entry matches.
	/// </summary>
	public static void ReportContentDetailUpdate()
	{
		DataTable table = DataManager.GetTable("svr_report_info");
		if (table != null && JSONObject.IsValid(table.m_data))
		{
			JSONObject data = table.m_data;
			ReportDetail reportDetail = new ReportDetail();
			ReportModel.ParseReportDetail(data, ref reportDetail, false, -1);
			for (int i = 0; i < ReportModel.m_main_report_list.m_report_detail_list.Count; i++)
			{
				if (ReportModel.m_main_report_list.m_report_detail_list[i].m_id == reportDetail.m_id)
				{
					reportDetail.m_unread_num = ReportModel.m_main_report_list.m_report_detail_list[i].m_unread_num;
					reportDetail.m_total_num = ReportModel.m_main_report_list.m_report_detail_list[i].m_total_num;
					ReportModel.m_main_report_list.m_report_detail_list.RemoveAt(i);
					ReportModel.m_main_report_list.m_report_detail_list.Insert(i, reportDetail);
					break;
				}
			}
		}
	}

	public static int GetUnreadReportNum()
	{
		return ReportModel.m_unread_num;
	}

	public static bool HasNewReport()
	{
		return ReportModel.m_has_new;
	}

	/// <summary>
	/// Builds the list row for one report. Title, content text and icons come from label tables
	/// chosen by type, result and category, where category 1 means the player's side sent the
	/// report. Id, type, time, counts, result and the secondary wild type are copied as they are.
	/// </summary>
	private static ReportBrief ParseReportBrief(ReportDetail rd)
	{
		ReportBrief reportBrief = new ReportBrief();
		reportBrief.m_id = rd.m_id;
		reportBrief.m_type = rd.m_type;
		reportBrief.m_time = rd.m_time;
		reportBrief.m_unread_num = rd.m_unread_num;
		reportBrief.m_total_num = rd.m_total_num;
		reportBrief.m_resource_icon = string.Empty;
		reportBrief.m_icon_name = rd.m_self_result_icon_name;
		reportBrief.m_result = rd.m_result;
		reportBrief.m_init = rd.m_init;
		reportBrief.m_wild_sec_type = rd.m_wild_sec_type;
		switch (rd.m_type)
		{
		// Attack types against named targets. For results 0 and 1, the result picks the icon. The
		// sender's view names the target by kind: iron throne, capital, alliance building or, for
		// type 17, a world's throne, using the server id as text when the world lookup fails. The
		// receiver's view names the sender. Any other result shows the report's own title.
		case 17:
		case 44:
		case 49:
		case 55:
			reportBrief.m_title = DocmData.GetLabel(38147);
			if (rd.m_result == 0 || rd.m_result == 1)
			{
				if (rd.m_result == 0 || rd.m_result == 21)
				{
					reportBrief.m_result_icon = DataUtil.GetIconName(ICON_TYPE.ATTACK_REPORT_RESULT, 0);
				}
				else
				{
					reportBrief.m_result_icon = DataUtil.GetIconName(ICON_TYPE.ATTACK_REPORT_RESULT, 1);
				}
				if (rd.m_category == 1)
				{
					if (rd.m_type == 44)
					{
						reportBrief.m_content = DocmData.GetEscLabel(38155, IronThroneModel.GetIronThroneNameByPosId(CityModel.CoordToId(rd.m_target_coord)));
					}
					else if (rd.m_type == 49)
					{
						reportBrief.m_content = DocmData.GetEscLabel(38155, CapitalModel.GetCapitalNameByPosId(rd.m_target_server_id, CityModel.CoordToId(rd.m_target_coord)));
					}
					else if (rd.m_type == 55)
					{
						reportBrief.m_content = DocmData.GetEscLabel(38155, AllianceBuildingModel.GetAllianceBuildingName(reportBrief.m_wild_sec_type));
					}
					else
					{
						DocmBaseData.World world3 = default(DocmBaseData.World);
						if (!DocmData.TryGetWorldById(rd.m_target_server_id, ref world3))
						{
							world3.throne_name = rd.m_target_server_id.ToString();
						}
						reportBrief.m_content = DocmData.GetEscLabel(38155, DataUtil.GetFullUserName(world3.throne_name, rd.m_target_kindom_id, string.Empty, false));
					}
				}
				else
				{
					reportBrief.m_content = DocmData.GetEscLabel(38157, DataUtil.GetFullUserName(rd.m_source_user_name, rd.m_source_kindom_id, rd.m_source_alliance_name, !string.IsNullOrEmpty(rd.m_source_alliance_name)));
				}
			}
			else
			{
				reportBrief.m_content = rd.m_title;
			}
			break;
		// Same pattern for types 0 and 22, with the target player's full name on the sender's
		// side.
		case 0:
		case 22:
			reportBrief.m_title = DocmData.GetLabel(38147);
			if (rd.m_result == 0 || rd.m_result == 1)
			{
				if (rd.m_result == 0 || rd.m_result == 21)
				{
					reportBrief.m_result_icon = DataUtil.GetIconName(ICON_TYPE.ATTACK_REPORT_RESULT, 0);
				}
				else
				{
					reportBrief.m_result_icon = DataUtil.GetIconName(ICON_TYPE.ATTACK_REPORT_RESULT, 1);
				}
				if (rd.m_category == 1)
				{
					reportBrief.m_content = DocmData.GetEscLabel(38155, DataUtil.GetFullUserName(rd.m_target_user_name, rd.m_target_kindom_id, rd.m_target_alliance_name, !string.IsNullOrEmpty(rd.m_target_alliance_name)));
				}
				else
				{
					reportBrief.m_content = DocmData.GetEscLabel(38157, DataUtil.GetFullUserName(rd.m_source_user_name, rd.m_source_kindom_id, rd.m_source_alliance_name, !string.IsNullOrEmpty(rd.m_source_alliance_name)));
				}
			}
			else
			{
				reportBrief.m_content = rd.m_title;
			}
			break;
		// Type 36 names the target fortress from the target alliance name.
		case 36:
			reportBrief.m_title = DocmData.GetLabel(38147);
			if (rd.m_result == 0 || rd.m_result == 1)
			{
				if (rd.m_result == 0)
				{
					reportBrief.m_result_icon = DataUtil.GetIconName(ICON_TYPE.ATTACK_REPORT_RESULT, 0);
				}
				else
				{
					reportBrief.m_result_icon = DataUtil.GetIconName(ICON_TYPE.ATTACK_REPORT_RESULT, 1);
				}
				if (rd.m_category == 1)
				{
					reportBrief.m_content = DocmData.GetEscLabel(38155, FortressModel.GetFortressName(rd.m_target_alliance_name));
				}
				else
				{
					reportBrief.m_content = DocmData.GetEscLabel(38157, DataUtil.GetFullUserName(rd.m_source_user_name, rd.m_source_kindom_id, rd.m_source_alliance_name, !string.IsNullOrEmpty(rd.m_source_alliance_name)));
				}
			}
			else
			{
				reportBrief.m_content = rd.m_title;
			}
			break;
		// These types name the target directly. Types 30, 32 and 41 use one label, while 33, 34
		// and 42 use another.
		case 30:
		case 32:
		case 33:
		case 34:
		case 41:
		case 42:
			reportBrief.m_title = DocmData.GetLabel(38147);
			if (rd.m_result == 0 || rd.m_result == 1)
			{
				if (rd.m_result == 0)
				{
					reportBrief.m_result_icon = DataUtil.GetIconName(ICON_TYPE.ATTACK_REPORT_RESULT, 0);
				}
				else
				{
					reportBrief.m_result_icon = DataUtil.GetIconName(ICON_TYPE.ATTACK_REPORT_RESULT, 1);
				}
				if (rd.m_type == 30 || rd.m_type == 32 || rd.m_type == 41)
				{
					reportBrief.m_content = DocmData.GetEscLabel(38155, rd.m_target_user_name);
				}
				else
				{
					reportBrief.m_content = DocmData.GetEscLabel(38296, rd.m_target_user_name);
				}
			}
			else
			{
				reportBrief.m_content = rd.m_title;
			}
			break;
		// These types also accept result 21, which takes the same icon as result 0.
		case 5:
		case 18:
		case 37:
		case 45:
		case 50:
		case 56:
			reportBrief.m_title = DocmData.GetLabel(38147);
			if (rd.m_result == 0 || rd.m_result == 1 || rd.m_result == 21)
			{
				if (rd.m_result == 0 || rd.m_result == 21)
				{
					reportBrief.m_result_icon = DataUtil.GetIconName(ICON_TYPE.ATTACK_REPORT_RESULT, 0);
				}
				else
				{
					reportBrief.m_result_icon = DataUtil.GetIconName(ICON_TYPE.ATTACK_REPORT_RESULT, 1);
				}
				if (rd.m_category == 1)
				{
					reportBrief.m_content = DocmData.GetEscLabel(38296, DataUtil.GetFullUserName(rd.m_target_user_name, rd.m_target_kindom_id, rd.m_target_alliance_name, !string.IsNullOrEmpty(rd.m_target_alliance_name)));
				}
				else
				{
					reportBrief.m_content = DocmData.GetEscLabel(38297, DataUtil.GetFullUserName(rd.m_source_user_name, rd.m_source_kindom_id, rd.m_source_alliance_name, !string.IsNullOrEmpty(rd.m_source_alliance_name)));
				}
			}
			else
			{
				reportBrief.m_content = rd.m_title;
			}
			break;
		// For result 0, the sender's view names the target by kind for types 16, 35, 43, 48 and
		// 54, and otherwise the target player. The receiver's view names the throne, capital or
		// building for 16, 43, 48 and 54, and otherwise the sender. Result 31 switches both title
		// and content to fixed labels chosen by side. Other results show the report's own title.
		case 1:
		case 16:
		case 21:
		case 35:
		case 43:
		case 48:
		case 54:
			reportBrief.m_title = DocmData.GetLabel(38148);
			if (rd.m_result == 0)
			{
				if (rd.m_category == 1)
				{
					if (rd.m_type == 16)
					{
						DocmBaseData.World world = default(DocmBaseData.World);
						if (!DocmData.TryGetWorldById(rd.m_target_server_id, ref world))
						{
							world.throne_name = rd.m_target_server_id.ToString();
						}
						reportBrief.m_content = DocmData.GetEscLabel(38151, DataUtil.GetFullUserName(world.throne_name, rd.m_target_kindom_id, string.Empty, false));
					}
					else if (rd.m_type == 35)
					{
						reportBrief.m_content = DocmData.GetEscLabel(38151, FortressModel.GetFortressName(rd.m_target_alliance_name));
					}
					else if (rd.m_type == 43)
					{
						reportBrief.m_content = DocmData.GetEscLabel(38151, IronThroneModel.GetIronThroneNameByPosId(CityModel.CoordToId(rd.m_target_coord)));
					}
					else if (rd.m_type == 48)
					{
						reportBrief.m_content = DocmData.GetEscLabel(38151, CapitalModel.GetCapitalNameByPosId(rd.m_target_server_id, CityModel.CoordToId(rd.m_target_coord)));
					}
					else if (rd.m_type == 54)
					{
						reportBrief.m_content = DocmData.GetEscLabel(38151, AllianceBuildingModel.GetAllianceBuildingName(rd.m_wild_sec_type));
					}
					else
					{
						reportBrief.m_content = DocmData.GetEscLabel(38151, DataUtil.GetFullUserName(rd.m_target_user_name, rd.m_target_kindom_id, rd.m_target_alliance_name, !string.IsNullOrEmpty(rd.m_target_alliance_name)));
					}
				}
				else if (rd.m_type == 16)
				{
					DocmBaseData.World world2 = default(DocmBaseData.World);
					if (!DocmData.TryGetWorldById(rd.m_source_sever_id, ref world2))
					{
						world2.throne_name = rd.m_source_sever_id.ToString();
					}
					reportBrief.m_content = DocmData.GetEscLabel(38153, DataUtil.GetFullUserName(world2.throne_name, rd.m_source_kindom_id, string.Empty, false));
				}
				else if (rd.m_type == 43)
				{
					reportBrief.m_content = DocmData.GetEscLabel(38153, IronThroneModel.GetIronThroneNameByPosId(CityModel.CoordToId(rd.m_target_coord)));
				}
				else if (rd.m_type == 48)
				{
					reportBrief.m_content = DocmData.GetEscLabel(38153, CapitalModel.GetCapitalNameByPosId(rd.m_target_server_id, CityModel.CoordToId(rd.m_target_coord)));
				}
				else if (rd.m_type == 54)
				{
					reportBrief.m_content = DocmData.GetEscLabel(38153, AllianceBuildingModel.GetAllianceBuildingName(rd.m_wild_sec_type));
				}
				else
				{
					reportBrief.m_content = DocmData.GetEscLabel(38153, DataUtil.GetFullUserName(rd.m_source_user_name, rd.m_source_kindom_id, rd.m_source_alliance_name, !string.IsNullOrEmpty(rd.m_source_alliance_name)));
				}
			}
			else if (rd.m_result == 31)
			{
				if (rd.m_category == 1)
				{
					reportBrief.m_content = DocmData.GetLabel(38468);
					reportBrief.m_title = DocmData.GetLabel(38468);
				}
				else
				{
					reportBrief.m_content = DocmData.GetEscLabel(38464, DataUtil.GetFullUserName(rd.m_source_user_name, rd.m_source_kindom_id, rd.m_source_alliance_name, !string.IsNullOrEmpty(rd.m_source_alliance_name)));
					reportBrief.m_title = DocmData.GetLabel(38465);
				}
			}
			else
			{
				reportBrief.m_content = rd.m_title;
			}
			break;
		// Only the target name is shown, and only for result 0.
		case 29:
		case 31:
		case 40:
			reportBrief.m_title = DocmData.GetLabel(38148);
			if (rd.m_result == 0)
			{
				reportBrief.m_content = DocmData.GetEscLabel(38151, rd.m_target_user_name);
			}
			else
			{
				reportBrief.m_content = rd.m_title;
			}
			break;
		case 3:
		case 6:
		case 11:
		case 19:
		case 20:
		case 38:
		case 39:
		case 46:
		case 47:
		case 51:
		case 52:
		case 57:
		case 58:
			reportBrief.m_title = DocmData.GetLabel(38145);
			if (rd.m_result == 0)
			{
				if (rd.m_category == 1)
				{
					reportBrief.m_content = DocmData.GetEscLabel(38159, DataUtil.GetFullUserName(rd.m_target_user_name, rd.m_target_kindom_id, rd.m_target_alliance_name, !string.IsNullOrEmpty(rd.m_target_alliance_name)));
				}
				else
				{
					reportBrief.m_content = DocmData.GetEscLabel(38160, DataUtil.GetFullUserName(rd.m_source_user_name, rd.m_source_kindom_id, rd.m_source_alliance_name, !string.IsNullOrEmpty(rd.m_source_alliance_name)));
				}
			}
			else
			{
				reportBrief.m_content = rd.m_title;
			}
			break;
		// Transport. Targets of wild type 20 or 22 use one fixed label as both title and content.
		// Otherwise the alliance and user names are joined with & and passed to label 76 before
		// the full name is formed.
		case 2:
			reportBrief.m_title = DocmData.GetLabel(38146);
			if (rd.m_result == 0)
			{
				if (rd.m_category == 1)
				{
					if (rd.m_target_wild_type == 20 || rd.m_target_wild_type == 22)
					{
						reportBrief.m_title = DocmData.GetLabel(38367);
						reportBrief.m_content = DocmData.GetLabel(38367);
					}
					else
					{
						reportBrief.m_content = DocmData.GetEscLabel(38098, DataUtil.GetFullUserName(DocmData.GetEscLabel(76, rd.m_target_alliance_name + "&" + rd.m_target_user_name), rd.m_target_kindom_id, string.Empty, false));
					}
				}
				else
				{
					reportBrief.m_content = DocmData.GetEscLabel(38100, DataUtil.GetFullUserName(DocmData.GetEscLabel(76, rd.m_source_alliance_name + "&" + rd.m_source_user_name), rd.m_source_kindom_id, string.Empty, false));
				}
			}
			else
			{
				reportBrief.m_content = rd.m_title;
			}
			break;
		case 4:
		case 10:
			reportBrief.m_title = DocmData.GetLabel(38144);
			if (rd.m_result == 0)
			{
				// Shows gems when the target wild type is 106; otherwise it shows the first
				// resource with a positive amount. num becomes the icon index: 6 for gems, or the
				// resource id. With no positive resource, both the value and the icon index stay
				// 0.
				long value_ = 0L;
				int num = 0;
				if (rd.m_target_wild_type == 106)
				{
					value_ = ((ReportParamDispatch)rd.m_param).m_gems_num;
					num = 6;
				}
				else
				{
					List<Resource> resource_list = ((ReportParamDispatch)rd.m_param).m_resource_list;
					foreach (Resource current in resource_list)
					{
						if (current.m_own > 0L)
						{
							value_ = current.m_own;
							num = current.m_id;
							break;
						}
					}
				}
				reportBrief.m_content = DocmData.GetEscLabel(60, Util.LongValueToString(value_, 1, 0L));
				reportBrief.m_resource_icon = DataUtil.GetIconName(ICON_TYPE.RESOURCE_MIN_ICON, num);
			}
			else
			{
				reportBrief.m_content = rd.m_title;
			}
			break;
		case 12:
		{
			reportBrief.m_title = DocmData.GetLabel(38323);
			ReportParamVisit reportParamVisit = (ReportParamVisit)rd.m_param;
			// Category 2 is the visited side. A failed visit forces the brief's result to 1 and
			// shows a fixed label; a successful one shows the target's reward. The visitor sees
			// its own reward.
			if (rd.m_category == 2)
			{
				if (reportParamVisit.m_visit_result)
				{
					reportBrief.m_content = DocmData.GetEscLabel(60, Util.LongValueToString(reportParamVisit.m_target_reward_num, 1, 0L));
				}
				else
				{
					reportBrief.m_result = 1;
					reportBrief.m_content = DocmData.GetLabel(46071);
				}
			}
			else
			{
				reportBrief.m_content = DocmData.GetEscLabel(60, Util.LongValueToString(reportParamVisit.m_source_reward_num, 1, 0L));
			}
			break;
		}
		case 9:
		{
			reportBrief.m_title = DocmData.GetLabel(38365);
			ReportParamDragonAttack reportParamDragonAttack = (ReportParamDragonAttack)rd.m_param;
			reportBrief.m_icon_name = DataUtil.GetIconName(ICON_TYPE.REPORT_RESULT, rd.m_type);
			// Max dragon level takes priority, then a challenger notice, then the gained
			// experience. Result 2 replaces the experience text with a fixed label and no icon.
			if (reportParamDragonAttack.m_dragon.m_max_level)
			{
				reportBrief.m_content = DocmData.GetLabel(38374);
				reportBrief.m_content_icon_name = DataUtil.GetIconName(ICON_TYPE.REWARD, 44);
			}
			else if (reportParamDragonAttack.m_is_challenger_report)
			{
				reportBrief.m_content_icon_name = string.Empty;
				reportBrief.m_content = DocmData.GetLabel(38387);
			}
			else
			{
				reportBrief.m_content_icon_name = DataUtil.GetIconName(ICON_TYPE.REWARD, 44);
				reportBrief.m_content = "+ " + Util.LongValueToCommaString(reportParamDragonAttack.m_dragon.m_add_exp);
				if (rd.m_result == 2)
				{
					reportBrief.m_content = DocmData.GetLabel(38012);
					reportBrief.m_content_icon_name = string.Empty;
				}
			}
			break;
		}
		case 7:
		case 8:
		case 27:
			reportBrief.m_title = DocmData.GetLabel(38147);
			reportBrief.m_content = rd.m_title;
			break;
		case 13:
			reportBrief.m_title = DocmData.GetLabel(38347);
			reportBrief.m_content = DocmData.GetLabel(38349);
			break;
		case 14:
			reportBrief.m_title = DocmData.GetLabel(38347);
			reportBrief.m_content = DocmData.GetLabel(38348);
			break;
		case 15:
			reportBrief.m_icon_name = DataUtil.GetIconName(ICON_TYPE.REPORT_RESULT, rd.m_type);
			reportBrief.m_title = DocmData.GetLabel(38392);
			if (rd.m_result == 0)
			{
				// Coordinates are joined as x&y for the label, e.g. 120&45.
				reportBrief.m_content = DocmData.GetEscLabel(38393, string.Concat(new object[]
				{
					rd.m_target_coord.m_x,
					"&",
					rd.m_target_coord.m_y
				}));
			}
			else
			{
				reportBrief.m_content = DocmData.GetEscLabel(38396, string.Concat(new object[]
				{
					rd.m_target_coord.m_x,
					"&",
					rd.m_target_coord.m_y
				}));
			}
			break;
		case 24:
			reportBrief.m_title = DocmData.GetLabel(38428);
			reportBrief.m_icon_name = DataUtil.GetIconName(ICON_TYPE.REPORT_RESULT, rd.m_type);
			reportBrief.m_content = DocmData.GetLabel(38422);
			break;
		case 23:
			reportBrief.m_title = DocmData.GetLabel(38428);
			reportBrief.m_icon_name = DataUtil.GetIconName(ICON_TYPE.REPORT_RESULT, rd.m_type);
			reportBrief.m_content = DocmData.GetLabel(38420);
			break;
		case 25:
			reportBrief.m_title = DocmData.GetLabel(38428);
			reportBrief.m_icon_name = DataUtil.GetIconName(ICON_TYPE.REPORT_RESULT, rd.m_type);
			reportBrief.m_content = DocmData.GetLabel(38424);
			break;
		case 26:
			reportBrief.m_title = DocmData.GetLabel(38428);
			reportBrief.m_icon_name = DataUtil.GetIconName(ICON_TYPE.REPORT_RESULT, rd.m_type);
			reportBrief.m_content = DocmData.GetLabel(38426);
			break;
		case 28:
			reportBrief.m_title = DocmData.GetLabel(38491);
			// Peace time content depends on result 34, 35 or 36; other results leave the content
			// unset.
			switch (rd.m_result)
			{
			case 34:
				reportBrief.m_content = DocmData.GetLabel(38492);
				break;
			case 35:
				reportBrief.m_content = DocmData.GetLabel(38493);
				break;
			case 36:
				reportBrief.m_content = DocmData.GetLabel(38494);
				break;
			}
			break;
		// Unlisted types get empty title and content.
		default:
			reportBrief.m_title = string.Empty;
			reportBrief.m_content = string.Empty;
			break;
		}
		return reportBrief;
	}

	/// <summary>
	/// Searches the main list and then each detail list, so a head report found in the main list
	/// wins over its copy in a detail list. Returns a report with id -1 when nothing matches.
	/// </summary>
	public static ReportDetail GetReportDetail(long report_id)
	{
		ReportDetail result = default(ReportDetail);
		result.m_id = -1L;
		List<ReportDetail> list = new List<ReportDetail>();
		list.AddRange(ReportModel.m_main_report_list.m_report_detail_list);
		list.AddRange(ReportModel.m_occupy_report_list.m_report_detail_list);
		list.AddRange(ReportModel.m_visit_report_list.m_report_detail_list);
		list.AddRange(ReportModel.m_dragon_fight_report_list.m_report_detail_list);
		list.AddRange(ReportModel.m_transport_report_list.m_report_detail_list);
		list.AddRange(ReportModel.m_peace_time_report_list.m_report_detail_list);
		foreach (ReportDetail current in list)
		{
			if (current.m_id == report_id)
			{
				result = current;
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Uses svr_report_info only when its first base value matches report_id. The content is then
	/// parsed as an alliance report for uid, so the category follows that user instead of the
	/// player.
	/// </summary>
	public static ReportDetail GetOpReportDetail(long report_id, int uid)
	{
		ReportDetail result = default(ReportDetail);
		result.m_id = -1L;
		DataTable table = DataManager.GetTable("svr_report_info");
		if (table != null && JSONObject.IsValid(table.m_data))
		{
			long num = table.m_data["base"][0].l;
			if (num == report_id)
			{
				ReportModel.ParseReportDetail(table.m_data, ref result, true, uid);
			}
		}
		return result;
	}

	/// <summary>
	/// Shares a report to the alliance chat channel and shows a confirmation tip.
	/// </summary>
	public static void ShareReport(ReportDetail report)
	{
		string content = string.Empty;
		// The message is a label followed by # and the report id, e.g. text#1234. Player names are
		// built with the player's own kingdom id. Types or results that match no case leave
		// content empty, and the message is still sent carrying the report id.
		switch (report.m_type)
		{
		case 17:
		case 18:
			if (report.m_result == 0 || report.m_result == 1 || report.m_result == 21)
			{
				if (report.m_category == 1)
				{
					content = DocmData.GetLabel(31055) + "#" + report.m_id;
				}
				else
				{
					content = DocmData.GetLabel(31062) + "#" + report.m_id;
				}
			}
			break;
		case 44:
		case 45:
			if (report.m_result == 0 || report.m_result == 1 || report.m_result == 21)
			{
				if (report.m_category == 1)
				{
					content = DocmData.GetLabel(31252) + "#" + report.m_id;
				}
				else
				{
					content = DocmData.GetLabel(31253) + "#" + report.m_id;
				}
			}
			break;
		case 49:
		case 50:
			if (report.m_result == 0 || report.m_result == 1 || report.m_result == 21)
			{
				if (report.m_category == 1)
				{
					content = DocmData.GetLabel(31254) + "#" + report.m_id;
				}
				else
				{
					content = DocmData.GetLabel(31255) + "#" + report.m_id;
				}
			}
			break;
		case 55:
		case 56:
			if (report.m_result == 0 || report.m_result == 1 || report.m_result == 21)
			{
				string allianceBuildingName = AllianceBuildingModel.GetAllianceBuildingName(report.m_wild_sec_type);
				if (report.m_category == 1)
				{
					content = DocmData.GetEscLabel(31256, allianceBuildingName) + "#" + report.m_id;
				}
				else
				{
					content = DocmData.GetEscLabel(31257, allianceBuildingName) + "#" + report.m_id;
				}
			}
			break;
		case 22:
			if (report.m_result == 0 || report.m_result == 1 || report.m_result == 21)
			{
				if (report.m_category == 1)
				{
					content = DocmData.GetLabel(31056) + "#" + report.m_id;
				}
				else
				{
					content = DocmData.GetLabel(31063) + "#" + report.m_id;
				}
			}
			break;
		case 36:
		case 37:
			if (report.m_result == 0 || report.m_result == 1)
			{
				if (report.m_category == 1)
				{
					content = DocmData.GetLabel(31248) + "#" + report.m_id;
				}
				else
				{
					content = DocmData.GetLabel(31249) + "#" + report.m_id;
				}
			}
			break;
		case 30:
			if (report.m_result == 0 || report.m_result == 1)
			{
				content = DocmData.GetLabel(31067) + "#" + report.m_id;
			}
			break;
		case 32:
			if (report.m_result == 0 || report.m_result == 1)
			{
				content = DocmData.GetLabel(31068) + "#" + report.m_id;
			}
			break;
		case 33:
			if (report.m_result == 0 || report.m_result == 1)
			{
				content = DocmData.GetLabel(31238) + "#" + report.m_id;
			}
			break;
		case 34:
			if (report.m_result == 0 || report.m_result == 1)
			{
				content = DocmData.GetLabel(31239) + "#" + report.m_id;
			}
			break;
		case 41:
			if (report.m_result == 0 || report.m_result == 1)
			{
				content = DocmData.GetLabel(31250) + "#" + report.m_id;
			}
			break;
		case 42:
			if (report.m_result == 0 || report.m_result == 1)
			{
				content = DocmData.GetLabel(31251) + "#" + report.m_id;
			}
			break;
		case 5:
			if (report.m_result == 0 || report.m_result == 1 || report.m_result == 21)
			{
				if (report.m_category == 1)
				{
					content = DocmData.GetEscLabel(31039, DataUtil.GetFullUserName(report.m_target_user_name, UserData.GetKindomId(), report.m_target_alliance_name, !string.IsNullOrEmpty(report.m_target_alliance_name))) + "#" + report.m_id;
				}
				else
				{
					content = DocmData.GetEscLabel(31040, DataUtil.GetFullUserName(report.m_source_user_name, UserData.GetKindomId(), report.m_source_alliance_name, !string.IsNullOrEmpty(report.m_source_alliance_name))) + "#" + report.m_id;
				}
			}
			break;
		case 0:
			if (report.m_result == 0 || report.m_result == 1 || report.m_result == 21)
			{
				if (report.m_category == 1)
				{
					if (string.IsNullOrEmpty(report.m_target_alliance_name))
					{
						content = DocmData.GetEscLabel(31021, DataUtil.GetFullUserName(report.m_target_user_name, UserData.GetKindomId(), string.Empty, false)) + "#" + report.m_id;
					}
					else
					{
						content = DocmData.GetEscLabel(31021, DataUtil.GetFullUserName(report.m_target_user_name, UserData.GetKindomId(), report.m_target_alliance_name, true)) + "#" + report.m_id;
					}
				}
				else if (string.IsNullOrEmpty(report.m_source_alliance_name))
				{
					content = DocmData.GetEscLabel(31020, DataUtil.GetFullUserName(report.m_source_user_name, UserData.GetKindomId(), string.Empty, false)) + "#" + report.m_id;
				}
				else
				{
					content = DocmData.GetEscLabel(31020, DataUtil.GetFullUserName(report.m_source_user_name, UserData.GetKindomId(), report.m_source_alliance_name, true)) + "#" + report.m_id;
				}
			}
			break;
		case 1:
		case 16:
		case 21:
		case 35:
		case 43:
		case 48:
		case 54:
			if (report.m_result == 0)
			{
				if (report.m_category == 1)
				{
					content = DocmData.GetEscLabel(31022, DataUtil.GetFullUserName(report.m_target_user_name, UserData.GetKindomId(), report.m_target_alliance_name, !string.IsNullOrEmpty(report.m_target_alliance_name))) + "#" + report.m_id;
				}
				else
				{
					content = DocmData.GetEscLabel(31023, DataUtil.GetFullUserName(report.m_source_user_name, UserData.GetKindomId(), report.m_source_alliance_name, !string.IsNullOrEmpty(report.m_source_alliance_name))) + "#" + report.m_id;
				}
			}
			else if (report.m_result == 31)
			{
				if (report.m_category == 1)
				{
					content = DocmData.GetLabel(31058) + "#" + report.m_id;
				}
				else
				{
					content = DocmData.GetLabel(31057) + "#" + report.m_id;
				}
			}
			break;
		case 29:
		case 31:
		case 40:
			if (report.m_result == 0)
			{
				content = DocmData.GetEscLabel(31022, report.m_target_user_name) + "#" + report.m_id;
			}
			break;
		case 8:
		{
			ReportParamDragonDispose reportParamDragonDispose = (ReportParamDragonDispose)report.m_param;
			if (reportParamDragonDispose.m_is_captor)
			{
				report.m_title = DocmData.GetLabel(31036);
				// Only the first captured dragon in the hash is named, because the loop breaks
				// after one pass.
				foreach (int current in reportParamDragonDispose.m_dragon_hash.Keys)
				{
					ReportParamCaptorDragon reportParamCaptorDragon = reportParamDragonDispose.m_dragon_hash[current];
					content = DocmData.GetEscLabel(31036, reportParamCaptorDragon.m_name) + "#" + report.m_id;
					break;
				}
			}
			else
			{
				report.m_title = DocmData.GetLabel(31037);
				content = DocmData.GetEscLabel(31037, reportParamDragonDispose.m_captor.m_name) + "#" + report.m_id;
			}
			break;
		}
		case 9:
		{
			ReportParamDragonAttack reportParamDragonAttack = (ReportParamDragonAttack)report.m_param;
			if (report.m_result == 0)
			{
				DocmBaseData.Tile tile = default(DocmBaseData.Tile);
				if (!DocmData.TryGetTileById(reportParamDragonAttack.m_monster.m_wild_id, ref tile))
				{
					tile.name = "fake_tile_name";
				}
				string label_var2 = string.Empty;
				if (MapModel.IsWildWithoutLevel(reportParamDragonAttack.m_monster.m_wild_id))
				{
					label_var2 = tile.name;
				}
				else
				{
					label_var2 = DocmData.GetEscLabel(43, string.Concat(new object[]
					{
						reportParamDragonAttack.m_monster.m_level,
						"&",
						tile.name
					}));
				}
				// A monster at 0 hp or below uses one label, and a living monster another. A
				// challenger report then replaces either text.
				if (reportParamDragonAttack.m_monster.m_current_hp <= 0)
				{
					content = DocmData.GetEscLabel(31041, label_var2) + "#" + report.m_id;
				}
				else
				{
					content = DocmData.GetEscLabel(31051, label_var2) + "#" + report.m_id;
				}
			}
			if (reportParamDragonAttack.m_is_challenger_report)
			{
				content = DocmData.GetLabel(31053) + "#" + report.m_id;
			}
			break;
		}
		case 7:
		{
			ReportParamDragonDispose reportParamDragonDispose2 = (ReportParamDragonDispose)report.m_param;
			if (reportParamDragonDispose2.m_is_captor)
			{
				content = DocmData.GetLabel(31049) + "#" + report.m_id;
			}
			else
			{
				content = DocmData.GetLabel(31050) + "#" + report.m_id;
			}
			break;
		}
		case 27:
		{
			ReportParamDragonDispose reportParamDragonDispose3 = (ReportParamDragonDispose)report.m_param;
			if (reportParamDragonDispose3.m_is_captor)
			{
				content = DocmData.GetLabel(31065) + "#" + report.m_id;
			}
			else
			{
				content = DocmData.GetLabel(31064) + "#" + report.m_id;
			}
			break;
		}
		case 13:
		case 14:
		{
			ReportParamTax reportParamTax = (ReportParamTax)report.m_param;
			// Tax reports use only the first resource amount; type 14 also includes the king's
			// name.
			if (report.m_type == 13)
			{
				content = DocmData.GetEscLabel(31047, Util.LongValueToString(reportParamTax.m_resource_list[0], 1, 0L)) + "#" + report.m_id;
			}
			else
			{
				string m_king_name = reportParamTax.m_king_name;
				string label_var = m_king_name + "&" + Util.LongValueToString(reportParamTax.m_resource_list[0], 1, 0L);
				content = DocmData.GetEscLabel(31048, label_var) + "#" + report.m_id;
			}
			break;
		}
		}
		// The message goes to the alliance channel as a report share carrying the report id. Tip
		// 182 is then shown; when that tip is missing, its text is empty in release builds and an
		// error marker in other builds.
		string allianceChannelId = ChatModel.GetAllianceChannelId();
		Chat defaultChatForSendMsg = ChatModel.GetDefaultChatForSendMsg(allianceChannelId);
		defaultChatForSendMsg.m_msg_type = Const.CHAT_MSG_TYPE.REPORT_SHARE;
		defaultChatForSendMsg.m_content = content;
		defaultChatForSendMsg.m_report_id = report.m_id;
		ChatModel.SendMessage(defaultChatForSendMsg);
		TipDetail tipDetail = new TipDetail();
		DocmBaseData.Tips tips = default(DocmBaseData.Tips);
		if (!DocmData.TryGetTipsById(182, ref tips))
		{
			if (Const.IS_RELEASE)
			{
				tips.content = string.Empty;
			}
			else
			{
				tips.content = "Docm error, id = " + 182;
			}
		}
		tipDetail.m_content = tips.content;
		tipDetail.m_icon_name = DataUtil.GetIconName(ICON_TYPE.ICON_MISSING, 18);
		tipDetail.m_music = 76;
		tipDetail.m_tip_type = 1;
		tipDetail.m_content_type = 1011;
		TipModel.AddTips(tipDetail);
	}

	/// <summary>
	/// Parses one report JSON into rd and returns whether it succeeded. base is [id, time, type,
	/// result]. from is [user, city, alliance, wild type, wild level, ..., server, kingdom], where
	/// index 5 is not read. to has the same layout, plus the tile type at 5 and a secondary wild
	/// type at 8. name_info holds four source names followed by four target names. Any exception is
	/// logged and returns false, leaving rd partly filled.
	/// </summary>
	public static bool ParseReportDetail(JSONObject report_json, ref ReportDetail rd, bool alliance_report = false, int uid = -1)
	{
		if (!JSONObject.IsValid(report_json))
		{
			return false;
		}
		try
		{
			rd.m_id = report_json["base"][0].l;
			rd.m_time = report_json["base"][1].l;
			rd.m_type = (int)report_json["base"][2].l;
			rd.m_result = (int)report_json["base"][3].l;
			if (report_json.HasField("read"))
			{
				rd.m_has_read = ((int)report_json["read"].l == 1);
			}
			rd.m_source_user_id = (int)report_json["from"][0].l;
			rd.m_source_city_id = (int)report_json["from"][1].l;
			rd.m_source_coord = CityModel.IdToCoord(rd.m_source_city_id);
			rd.m_source_alliance_id = (int)report_json["from"][2].l;
			rd.m_source_wild_type = (int)report_json["from"][3].l;
			rd.m_source_wild_level = (int)report_json["from"][4].l;
			// Optional trailing entries: the server id is set only when present, the kingdom id
			// falls back to the player's own kingdom, and the secondary wild type defaults to 1.
			if (report_json["from"].list_count > 6)
			{
				rd.m_source_sever_id = (int)report_json["from"][6].l;
			}
			if (report_json["from"].list_count > 7)
			{
				rd.m_source_kindom_id = (int)report_json["from"][7].l;
			}
			else
			{
				rd.m_source_kindom_id = PlayerModel.GetSelfPlayerDetail().m_kindom_id;
			}
			rd.m_source_user_name = report_json["name_info"][0].str;
			rd.m_source_city_name = report_json["name_info"][1].str;
			rd.m_source_alliance_name = report_json["name_info"][2].str;
			rd.m_source_server_name = report_json["name_info"][3].str;
			rd.m_target_user_id = (int)report_json["to"][0].l;
			rd.m_target_city_id = (int)report_json["to"][1].l;
			rd.m_target_coord = CityModel.IdToCoord(rd.m_target_city_id);
			rd.m_target_alliance_id = (int)report_json["to"][2].l;
			rd.m_target_wild_type = (int)report_json["to"][3].l;
			rd.m_target_wild_level = (int)report_json["to"][4].l;
			rd.m_target_wild_tile_type = report_json["to"][5].n1;
			if (report_json["to"].list_count > 6)
			{
				rd.m_target_server_id = (int)report_json["to"][6].l;
			}
			if (report_json["to"].list_count > 7)
			{
				rd.m_target_kindom_id = (int)report_json["to"][7].l;
			}
			else
			{
				rd.m_target_kindom_id = PlayerModel.GetSelfPlayerDetail().m_kindom_id;
			}
			if (report_json["to"].list_count > 8)
			{
				rd.m_wild_sec_type = (int)report_json["to"][8].l;
			}
			else
			{
				rd.m_wild_sec_type = 1;
			}
			rd.m_target_user_name = report_json["name_info"][4].str;
			rd.m_target_city_name = report_json["name_info"][5].str;
			rd.m_target_alliance_name = report_json["name_info"][6].str;
			rd.m_target_server_name = report_json["name_info"][7].str;
			// m_init is true when has_content is absent, or when it is 1 and content exists. False
			// selects the light param built by GetFakeReportParam.
			if (report_json.HasField("has_content"))
			{
				rd.m_init = (report_json["content"] != null && report_json["has_content"].n1 == 1);
			}
			else
			{
				rd.m_init = true;
			}
			rd.m_distance = MarchSelectModel.GetDistance(rd.m_source_coord, rd.m_target_coord);
			rd.m_display_type = ReportModel.GetReportDisplayType(report_json["to"], rd.m_type);
			rd.m_content_icon_name = string.Empty;
			rd.m_content = string.Empty;
			rd.m_is_self_active = (rd.m_source_user_id == UserData.GetUserId());
			// Target names depend on wild type. 0 takes the map tile at the target position, 21 an
			// idol, 20 and 22 a manor, 23 a fortress, 26 and 27 an alliance building, 24 a capital
			// and 25 the iron throne. Any other type except 7 takes the tile with that id. For 21
			// the user name always becomes this place name; for the others it does so when the
			// target has no user id.
			if (rd.m_target_wild_type == 0)
			{
				int tileId = MapModel.GetTileTypeByPos(rd.m_target_coord.m_x, rd.m_target_coord.m_y);
				DocmBaseData.Tile tile = default(DocmBaseData.Tile);
				if (!DocmData.TryGetTileById(tileId, ref tile))
				{
					tile.name = "fake_tile_name";
				}
				rd.m_target_city_name = tile.name;
				if (rd.m_target_user_id == 0)
				{
					rd.m_target_user_name = rd.m_target_city_name;
				}
			}
			else if (rd.m_target_wild_type == 21)
			{
				int idolId = MapIdolModel.MapPosToIdolId(CityModel.CoordToId(rd.m_target_coord));
				rd.m_target_city_name = MapIdolModel.GetIdolName(idolId, rd.m_target_server_id);
				rd.m_target_user_name = rd.m_target_city_name;
			}
			else if (rd.m_target_wild_type == 20 || rd.m_target_wild_type == 22)
			{
				rd.m_target_city_name = ManorModel.GetManorName(rd.m_target_wild_type, CityModel.CoordToId(rd.m_target_coord), rd.m_target_server_id.ToString());
				if (rd.m_target_user_id <= 0)
				{
					rd.m_target_user_name = rd.m_target_city_name;
				}
			}
			else if (rd.m_target_wild_type == 23)
			{
				rd.m_target_city_name = FortressModel.GetFortressName(rd.m_target_alliance_name);
				if (rd.m_target_user_id <= 0)
				{
					rd.m_target_user_name = rd.m_target_city_name;
				}
			}
			else if (rd.m_target_wild_type == 26)
			{
				rd.m_target_city_name = AllianceBuildingModel.GetAllianceBuildingName(rd.m_wild_sec_type);
				if (rd.m_target_user_id <= 0)
				{
					rd.m_target_user_name = rd.m_target_city_name;
				}
			}
			else if (rd.m_target_wild_type == 27)
			{
				rd.m_target_city_name = AllianceBuildingModel.GetAllianceBuildingName(rd.m_wild_sec_type);
				if (rd.m_target_user_id <= 0)
				{
					rd.m_target_user_name = rd.m_target_city_name;
				}
			}
			else if (rd.m_target_wild_type == 24)
			{
				rd.m_target_city_name = CapitalModel.GetCapitalNameByPosId(rd.m_target_server_id, Util.CoordToInt(rd.m_target_coord));
				if (rd.m_target_user_id <= 0)
				{
					rd.m_target_user_name = rd.m_target_city_name;
				}
			}
			else if (rd.m_target_wild_type == 25)
			{
				rd.m_target_city_name = IronThroneModel.GetIronThroneNameByPosId(Util.CoordToInt(rd.m_target_coord));
				if (rd.m_target_user_id <= 0)
				{
					rd.m_target_user_name = rd.m_target_city_name;
				}
			}
			else if (rd.m_target_wild_type != 7)
			{
				DocmBaseData.Tile tile = default(DocmBaseData.Tile);
				if (!DocmData.TryGetTileById(rd.m_target_wild_type, ref tile))
				{
					tile.name = "fake_tile_name";
				}
				rd.m_target_city_name = tile.name;
				if (rd.m_target_user_id == 0)
				{
					rd.m_target_user_name = rd.m_target_city_name;
				}
			}
			// A failed full param parse ends the whole parse with false. The light path has no
			// failure result.
			if (rd.m_init)
			{
				if (!ReportModel.GetReportParam(ref rd, report_json["content"]))
				{
					return false;
				}
			}
			else
			{
				ReportModel.GetFakeReportParam(ref rd, report_json["content"]);
			}
			// Category must be set before the result swap and the icon and title steps, since all
			// of them read m_category. Alliance reports use alliance ids when uid is -1, and the
			// shared-report rule when a uid is given. Personal reports use the player's id.
			if (alliance_report)
			{
				if (uid == -1)
				{
					ReportModel.SetAllianceReportCategory(ref rd);
				}
				else
				{
					ReportModel.SetShareReportCategory(ref rd, uid);
				}
			}
			else
			{
				ReportModel.SetReportCategory(ref rd);
			}
			// For attack-like types, the receiving side's result is swapped between 0 and 1, so
			// the later steps see it from the viewer's side.
			ReportModel.FixReportResult(ref rd);
			// Scout-like types share one type icon, attack-like types another, and dragon fights
			// use the monster's icon from the parsed param. Other types keep the existing value.
			switch (rd.m_type)
			{
			case 16:
			case 21:
			case 29:
			case 31:
			case 35:
			case 40:
			case 43:
			case 48:
			case 54:
			case 1:
				rd.m_type_icon_name = DataUtil.GetIconName(ICON_TYPE.REPORT_TYPE, 34);
				break;
			case 17:
			case 18:
			case 19:
			case 22:
			case 30:
			case 32:
			case 33:
			case 34:
			case 36:
			case 37:
			case 38:
			case 41:
			case 42:
			case 44:
			case 45:
			case 46:
			case 49:
			case 50:
			case 51:
			case 55:
			case 56:
			case 57:
			case 0:
			case 5:
			case 6:
				rd.m_type_icon_name = DataUtil.GetIconName(ICON_TYPE.REPORT_TYPE, 35);
				break;
			case 9:
			{
				ReportParamDragonAttack reportParamDragonAttack = (ReportParamDragonAttack)rd.m_param;
				rd.m_type_icon_name = reportParamDragonAttack.m_monster.m_icon_name;
				break;
			}
			}
			// These steps read the final type, result, category and display type, so they run
			// last.
			ReportModel.GetReportResultIconName(ref rd);
			ReportModel.GetReportIllust(ref rd);
			ReportModel.GetReportTitleDesc(ref rd);
			ReportModel.SetShareDragonReport(alliance_report, uid, ref rd);
		}
		catch (Exception ex)
		{
			if (ex != null && !string.IsNullOrEmpty(ex.Message))
			{
				Debuger.LogError(ex.Message);
			}
			else
			{
				Debuger.LogError("Exception null");
			}
			Debug.LogError(ex.StackTrace);
			return false;
		}
		return true;
	}

	/// <summary>
	/// Sets the player-side result icon by type. Attack types pick the alliance icon by whether the
	/// result is 0. Types 7 to 9, 12 to 15, 23 to 26 and 28 set only the player icon and leave the
	/// alliance icon as it was. Unlisted types use icon index 4 for both.
	/// </summary>
	private static void GetReportResultIconName(ref ReportDetail rd)
	{
		switch (rd.m_type)
		{
		case 0:
		case 17:
		case 22:
		case 30:
		case 32:
		case 36:
		case 41:
		case 44:
		case 49:
		case 55:
			rd.m_self_result_icon_name = DataUtil.GetIconName(ICON_TYPE.RESULT_ICON, 0);
			rd.m_al_result_icon_name = ((rd.m_result != 0) ? DataUtil.GetIconName(ICON_TYPE.ALLIANCE_REPORT_RESULT, 1) : DataUtil.GetIconName(ICON_TYPE.ALLIANCE_REPORT_RESULT, 0));
			break;
		case 1:
		case 16:
		case 21:
		case 29:
		case 31:
		case 40:
		case 43:
		case 48:
		case 54:
			rd.m_self_result_icon_name = DataUtil.GetIconName(ICON_TYPE.RESULT_ICON, 1);
			rd.m_al_result_icon_name = rd.m_self_result_icon_name;
			break;
		case 2:
			rd.m_self_result_icon_name = DataUtil.GetIconName(ICON_TYPE.RESULT_ICON, 2);
			rd.m_al_result_icon_name = rd.m_self_result_icon_name;
			break;
		case 3:
		case 6:
		case 11:
		case 19:
		case 20:
		case 38:
		case 39:
		case 46:
		case 47:
		case 51:
		case 52:
		case 57:
		case 58:
			rd.m_self_result_icon_name = DataUtil.GetIconName(ICON_TYPE.RESULT_ICON, 3);
			rd.m_al_result_icon_name = rd.m_self_result_icon_name;
			break;
		case 5:
		case 18:
		case 33:
		case 34:
		case 37:
		case 42:
		case 45:
		case 50:
		case 56:
			rd.m_self_result_icon_name = DataUtil.GetIconName(ICON_TYPE.RESULT_ICON, 0);
			rd.m_al_result_icon_name = ((rd.m_result != 0) ? DataUtil.GetIconName(ICON_TYPE.ALLIANCE_REPORT_RESULT, 1) : DataUtil.GetIconName(ICON_TYPE.ALLIANCE_REPORT_RESULT, 0));
			break;
		case 9:
			rd.m_self_result_icon_name = DataUtil.GetIconName(ICON_TYPE.RESULT_ICON, 0);
			break;
		case 7:
		case 8:
		case 27:
			rd.m_self_result_icon_name = DataUtil.GetIconName(ICON_TYPE.RESULT_ICON, 0);
			break;
		case 4:
		case 10:
			rd.m_self_result_icon_name = DataUtil.GetIconName(ICON_TYPE.RESULT_ICON, 4);
			rd.m_al_result_icon_name = rd.m_self_result_icon_name;
			break;
		case 12:
			rd.m_self_result_icon_name = DataUtil.GetIconName(ICON_TYPE.RESULT_ICON, 12);
			break;
		case 13:
			rd.m_self_result_icon_name = DataUtil.GetIconName(ICON_TYPE.RESULT_ICON, 5);
			break;
		case 14:
			rd.m_self_result_icon_name = DataUtil.GetIconName(ICON_TYPE.RESULT_ICON, 5);
			break;
		case 15:
			rd.m_self_result_icon_name = DataUtil.GetIconName(ICON_TYPE.RESULT_ICON, 15);
			break;
		case 23:
			rd.m_self_result_icon_name = DataUtil.GetIconName(ICON_TYPE.RESULT_ICON, 24);
			break;
		case 24:
			rd.m_self_result_icon_name = DataUtil.GetIconName(ICON_TYPE.RESULT_ICON, 24);
			break;
		case 25:
			rd.m_self_result_icon_name = DataUtil.GetIconName(ICON_TYPE.RESULT_ICON, 24);
			break;
		case 26:
			rd.m_self_result_icon_name = DataUtil.GetIconName(ICON_TYPE.RESULT_ICON, 24);
			break;
		case 28:
			rd.m_self_result_icon_name = DataUtil.GetIconName(ICON_TYPE.RESULT_ICON, 28);
			break;
		default:
			rd.m_self_result_icon_name = DataUtil.GetIconName(ICON_TYPE.RESULT_ICON, 4);
			rd.m_al_result_icon_name = rd.m_self_result_icon_name;
			break;
		}
	}

	/// <summary>
	/// Category 3 for type 4; 1 when the player sent the report; 2 when the player was its target.
	/// Otherwise the player is looked up among the reinforcements, with the attacker side (1) as
	/// the fallback.
	/// </summary>
	private static void SetReportCategory(ref ReportDetail rd)
	{
		if (rd.m_type == 4)
		{
			rd.m_category = 3;
		}
		else if (rd.m_source_user_id == UserData.GetUserId())
		{
			rd.m_category = 1;
		}
		else if (rd.m_target_user_id == UserData.GetUserId())
		{
			rd.m_category = 2;
		}
		else
		{
			bool flag = ReportModel.SetAttackReinforceCategopy(rd);
			if (flag)
			{
				rd.m_category = 1;
			}
			else
			{
				rd.m_category = 2;
			}
		}
	}

	/// <summary>
	/// For attack-like types with result 0 or 1, defender helpers are checked before attacker
	/// helpers, so a player in both lists counts as a defender. Full reports use the helper lists
	/// and light reports the uid lists. Any other case, or not finding the player, returns true.
	/// </summary>
	private static bool SetAttackReinforceCategopy(ReportDetail rd)
	{
		bool result = true;
		int userId = UserData.GetUserId();
		if (rd.m_type == 0 || rd.m_type == 5 || rd.m_type == 17 || rd.m_type == 18 || rd.m_type == 22 || rd.m_type == 30 || rd.m_type == 33 || rd.m_type == 32 || rd.m_type == 34 || rd.m_type == 36 || rd.m_type == 37 || rd.m_type == 41 || rd.m_type == 42 || rd.m_type == 44 || rd.m_type == 45 || rd.m_type == 49 || rd.m_type == 50 || rd.m_type == 55 || rd.m_type == 56)
		{
			if (rd.m_result == 0 || rd.m_result == 1)
			{
				ReportParamAggression reportParamAggression = (ReportParamAggression)rd.m_param;
				if (rd.m_init)
				{
					for (int i = 0; i < reportParamAggression.m_helper_list.Count; i++)
					{
						if (reportParamAggression.m_helper_list[i].m_user_id == userId)
						{
							return false;
						}
					}
					for (int j = 0; j < reportParamAggression.m_attacker_helper_list.Count; j++)
					{
						if (reportParamAggression.m_attacker_helper_list[j].m_user_id == userId)
						{
							return true;
						}
					}
				}
				else
				{
					for (int k = 0; k < reportParamAggression.m_defender_reinforce_uid_list.Count; k++)
					{
						if (reportParamAggression.m_defender_reinforce_uid_list[k] == userId)
						{
							return false;
						}
					}
					for (int l = 0; l < reportParamAggression.m_attacker_reinforce_uid_list.Count; l++)
					{
						if (reportParamAggression.m_attacker_reinforce_uid_list[l] == userId)
						{
							return true;
						}
					}
				}
			}
		}
		return result;
	}

	/// <summary>
	/// When neither alliance matches the player's, m_category keeps its previous value.
	/// </summary>
	private static void SetAllianceReportCategory(ref ReportDetail rd)
	{
		if (rd.m_source_alliance_id == UserData.GetAllianceId())
		{
			rd.m_category = 1;
		}
		else if (rd.m_target_alliance_id == UserData.GetAllianceId())
		{
			rd.m_category = 2;
		}
	}

	/// <summary>
	/// uid is the sharing user. The report is category 1 when uid is the sender or, for rally
	/// types, one of the attacker reinforcements; otherwise it is category 2.
	/// </summary>
	private static void SetShareReportCategory(ref ReportDetail rd, int uid)
	{
		List<int> list = new List<int>();
		list.Add(rd.m_source_user_id);
		if (rd.m_type == 5 || rd.m_type == 18 || rd.m_type == 33 || rd.m_type == 34 || rd.m_type == 37 || rd.m_type == 42 || rd.m_type == 45 || rd.m_type == 50 || rd.m_type == 56)
		{
			ReportParamAggression reportParamAggression = (ReportParamAggression)rd.m_param;
			if (reportParamAggression.m_attacker_reinforce_uid_list != null)
			{
				list.AddRange(reportParamAggression.m_attacker_reinforce_uid_list);
			}
		}
		if (list.Contains(uid))
		{
			rd.m_category = 1;
		}
		else
		{
			rd.m_category = 2;
		}
	}

	/// <summary>
	/// Only attack-like types on category 2 are changed: 0 becomes 1 and 1 becomes 0. For example,
	/// a defender's report with result 0 ends as 1. Other results, such as 21, stay as they are.
	/// </summary>
	private static void FixReportResult(ref ReportDetail rd)
	{
		if (rd.m_type == 0 || rd.m_type == 5 || rd.m_type == 17 || rd.m_type == 18 || rd.m_type == 22 || rd.m_type == 30 || rd.m_type == 33 || rd.m_type == 32 || rd.m_type == 34 || rd.m_type == 36 || rd.m_type == 37 || rd.m_type == 41 || rd.m_type == 42 || rd.m_type == 44 || rd.m_type == 45 || rd.m_type == 49 || rd.m_type == 50 || rd.m_type == 55 || rd.m_type == 56)
		{
			if (rd.m_result == 0)
			{
				if (rd.m_category == 2)
				{
					rd.m_result = 1;
				}
			}
			else if (rd.m_result == 1 && rd.m_category == 2)
			{
				rd.m_result = 0;
			}
		}
	}

	/// <summary>
	/// Picks the param type for a report whose content was not loaded. Attack-like types still read
	/// the reinforcement uid lists, which category detection needs. Dispatch types get empty lists
	/// from ReportParamDispatch(false), and the rest get default values. Types matching no branch
	/// leave m_param unchanged.
	/// </summary>
	private static void GetFakeReportParam(ref ReportDetail rd, JSONObject content_json = null)
	{
		switch (rd.m_type)
		{
		case 0:
		case 5:
		case 17:
		case 18:
		case 22:
		case 30:
		case 32:
		case 33:
		case 34:
		case 36:
		case 37:
		case 41:
		case 42:
		case 44:
		case 45:
		case 49:
		case 50:
		case 55:
		case 56:
		{
			ReportParamAggression reportParamAggression = default(ReportParamAggression);
			ReportModel.ParseFakeAggressionParam(content_json, ref reportParamAggression);
			rd.m_param = reportParamAggression;
			break;
		}
		case 1:
		case 16:
		case 21:
		case 29:
		case 31:
		case 35:
		case 40:
		case 43:
		case 48:
		case 54:
			rd.m_param = default(ReportParamScout);
			break;
		default:
			switch (rd.m_type)
			{
			case 2:
			case 4:
			case 6:
			case 10:
			{
				ReportParamDispatch reportParamDispatch = new ReportParamDispatch(false);
				rd.m_param = reportParamDispatch;
				break;
			}
			default:
				switch (rd.m_type)
				{
				case 7:
				case 8:
				case 27:
					rd.m_param = default(ReportParamDragonDispose);
					break;
				case 9:
					rd.m_param = default(ReportParamDragonAttack);
					break;
				default:
					if (rd.m_type == 3 || rd.m_type == 11 || rd.m_type == 19 || rd.m_type == 20 || rd.m_type == 38 || rd.m_type == 39 || rd.m_type == 46 || rd.m_type == 47 || rd.m_type == 51 || rd.m_type == 52 || rd.m_type == 57 || rd.m_type == 58)
					{
						ReportParamDispatch reportParamDispatch2 = new ReportParamDispatch(false);
						rd.m_param = reportParamDispatch2;
					}
					else if (rd.m_type == 12)
					{
						rd.m_param = default(ReportParamVisit);
					}
					else if (rd.m_type == 13 || rd.m_type == 14)
					{
						rd.m_param = default(ReportParamTax);
					}
					else if (rd.m_type == 15)
					{
						rd.m_param = default(ReportParamCamp);
					}
					else if (rd.m_type == 23 || rd.m_type == 24 || rd.m_type == 25)
					{
						rd.m_param = default(ReportParamThroneState);
					}
					else if (rd.m_type == 26)
					{
						rd.m_param = default(ReportParamThroneState);
					}
					else if (rd.m_type == 28)
					{
						rd.m_param = default(ReportParamPeaceTime);
					}
					break;
				}
				break;
			}
			break;
		}
	}

	/// <summary>
	/// Builds the full param. flag is true for results 0, 1 and 21; most types parse content only
	/// then, and otherwise store an empty param. Dragon dispose, tax, camp, throne states 24 and
	/// 25, and peace time parse whatever the result. The method returns the parser's result, or
	/// true when no parser ran.
	/// </summary>
	private static bool GetReportParam(ref ReportDetail rd, JSONObject param_json)
	{
		bool result = true;
		bool flag = rd.m_result == 0 || rd.m_result == 1 || rd.m_result == 21;
		switch (rd.m_type)
		{
		case 0:
		case 5:
		case 17:
		case 18:
		case 22:
		case 30:
		case 32:
		case 33:
		case 34:
		case 36:
		case 37:
		case 41:
		case 42:
		case 44:
		case 45:
		case 49:
		case 50:
		case 55:
		case 56:
		{
			ReportParamAggression reportParamAggression = new ReportParamAggression();
			if (flag)
			{
				result = ReportModel.ParseAggressionParam(param_json, ref reportParamAggression);
			}
			rd.m_param = reportParamAggression;
			break;
		}
		case 1:
		case 16:
		case 21:
		case 29:
		case 31:
		case 35:
		case 40:
		case 43:
		case 48:
		case 54:
		{
			ReportParamScout reportParamScout = new ReportParamScout();
			if (flag)
			{
				result = ReportModel.ParseScoutParam(param_json, ref reportParamScout, rd.m_type);
				// After parsing, the scout level decides which sections are visible, using the
				// rule for the display type. Among idol scouts, type 40 uses the tomb rule. Every
				// scout that is not city, throne or idol uses the wild rule. City scouts also have
				// their buildings merged by id.
				if (rd.m_display_type == REPORT_DISPLAY_TYPE.SCOUT_CITY)
				{
					ReportModel.UpdateCityScoutReportByScoutLevel(ref reportParamScout);
					reportParamScout.m_building_list = ReportModel.UpdateScoutBuildingList(reportParamScout.m_building_list);
				}
				else if (rd.m_display_type == REPORT_DISPLAY_TYPE.SCOUT_THRONE || rd.m_display_type == REPORT_DISPLAY_TYPE.THRONE_SCOUT)
				{
					ReportModel.UpdateThroneScoutReportByScoutLevel(ref reportParamScout);
				}
				else if (rd.m_display_type == REPORT_DISPLAY_TYPE.IDOL_SCOUT)
				{
					if (rd.m_type == 40)
					{
						ReportModel.UpdataTombScoutReportByScoutLevel(ref reportParamScout);
					}
					else
					{
						ReportModel.UpdataIdolScoutReportByScoutLevel(ref reportParamScout);
					}
				}
				else
				{
					ReportModel.UpdateWildScoutReportByScoutLevel(ref reportParamScout, rd);
				}
			}
			rd.m_param = reportParamScout;
			break;
		}
		default:
			switch (rd.m_type)
			{
			case 2:
			case 4:
			case 6:
			case 10:
			{
				ReportParamDispatch reportParamDispatch = new ReportParamDispatch(false);
				if (flag)
				{
					result = ReportModel.ParseDispatchParam(param_json, ref reportParamDispatch);
				}
				rd.m_param = reportParamDispatch;
				break;
			}
			default:
				switch (rd.m_type)
				{
				case 7:
				case 8:
				case 27:
				{
					ReportParamDragonDispose reportParamDragonDispose = new ReportParamDragonDispose();
					result = ReportModel.ParseDragonDispose(param_json, ref reportParamDragonDispose);
					rd.m_param = reportParamDragonDispose;
					break;
				}
				case 9:
				{
					ReportParamDragonAttack reportParamDragonAttack = new ReportParamDragonAttack();
					if (flag)
					{
						result = ReportModel.ParseDragonAttackParam(param_json, rd.m_source_user_id, ref reportParamDragonAttack);
						if (reportParamDragonAttack.m_reward_list.Count > 0)
						{
							reportParamDragonAttack.m_show_attack_reward = true;
						}
						if (reportParamDragonAttack.m_extra_list.Count > 0)
						{
							reportParamDragonAttack.m_show_extra_reward = true;
						}
						// Max dragon level is compared with the total of buff 195. The next bonus
						// is shown while the monster still has hp.
						int totalBuff = BuffModel.GetTotalBuff(195, true);
						if (reportParamDragonAttack.m_dragon.m_level >= totalBuff)
						{
							reportParamDragonAttack.m_show_dragon_maxlevel = true;
						}
						if (reportParamDragonAttack.m_monster.m_current_hp > 0)
						{
							reportParamDragonAttack.m_show_next_bonus = true;
						}
					}
					rd.m_param = reportParamDragonAttack;
					break;
				}
				default:
					if (rd.m_type == 3 || rd.m_type == 11 || rd.m_type == 19 || rd.m_type == 20 || rd.m_type == 38 || rd.m_type == 39 || rd.m_type == 46 || rd.m_type == 47 || rd.m_type == 51 || rd.m_type == 52 || rd.m_type == 57 || rd.m_type == 58)
					{
						ReportParamDispatch reportParamDispatch2 = new ReportParamDispatch(false);
						// Reinforce-like types also parse content for result 11.
						if (flag || rd.m_result == 11)
						{
							result = ReportModel.ParseDispatchParam(param_json, ref reportParamDispatch2);
						}
						rd.m_param = reportParamDispatch2;
					}
					else if (rd.m_type == 12)
					{
						ReportParamVisit reportParamVisit = new ReportParamVisit();
						if (flag)
						{
							result = ReportModel.ParseVisitParam(param_json, ref reportParamVisit);
						}
						rd.m_param = reportParamVisit;
					}
					else if (rd.m_type == 13 || rd.m_type == 14)
					{
						ReportParamTax reportParamTax = new ReportParamTax();
						ReportModel.ParseTaxParam(param_json, ref reportParamTax);
						rd.m_param = reportParamTax;
					}
					else if (rd.m_type == 15)
					{
						ReportParamCamp reportParamCamp = new ReportParamCamp();
						result = ReportModel.ParseCampParam(param_json, ref reportParamCamp);
						rd.m_param = reportParamCamp;
					}
					else if (rd.m_type == 24 || rd.m_type == 25)
					{
						ReportParamThroneState reportParamThroneState = new ReportParamThroneState();
						result = ReportModel.ParseThroneStateParam(param_json, ref reportParamThroneState);
						rd.m_param = reportParamThroneState;
					}
					else if (rd.m_type == 23)
					{
						rd.m_param = default(ReportParamThroneState);
					}
					else if (rd.m_type == 26)
					{
						rd.m_param = default(ReportParamThroneState);
					}
					else if (rd.m_type == 28)
					{
						ReportParamPeaceTime reportParamPeaceTime = new ReportParamPeaceTime();
						ReportModel.ParsePeaceTimeParam(param_json, ref reportParamPeaceTime);
						rd.m_param = reportParamPeaceTime;
					}
					break;
				}
				break;
			}
			break;
		}
		return result;
	}

	/// <summary>
	/// Picks the illustration. Dragon kill, release and suicide, tax and tollage display types are
	/// decided first, whatever the result. After that, result 0 or 21, result 1, and every other
	/// result each have their own table. Display types not listed leave the illustration unchanged.
	/// </summary>
	private static void GetReportIllust(ref ReportDetail rd)
	{
		if (rd.m_display_type == REPORT_DISPLAY_TYPE.DRAGON_KILLED)
		{
			rd.m_illust_icon_name = DataUtil.GetIconName(ICON_TYPE.REPORT_ILLUST, 9);
		}
		else if (rd.m_display_type == REPORT_DISPLAY_TYPE.DRAGON_RELEASE)
		{
			rd.m_illust_icon_name = DataUtil.GetIconName(ICON_TYPE.REPORT_ILLUST, 8);
		}
		else if (rd.m_display_type == REPORT_DISPLAY_TYPE.DRAGON_SUICIDE)
		{
			rd.m_illust_icon_name = DataUtil.GetIconName(ICON_TYPE.REPORT_ILLUST, 45);
		}
		else if (rd.m_display_type == REPORT_DISPLAY_TYPE.COLLECT_TAX)
		{
			rd.m_illust_icon_name = DataUtil.GetIconName(ICON_TYPE.REPORT_ILLUST, 24);
		}
		else if (rd.m_display_type == REPORT_DISPLAY_TYPE.TOLLAGE)
		{
			rd.m_illust_icon_name = DataUtil.GetIconName(ICON_TYPE.REPORT_ILLUST, 24);
		}
		else if (rd.m_result == 0 || rd.m_result == 21)
		{
			switch (rd.m_display_type)
			{
			case REPORT_DISPLAY_TYPE.ATTACK:
			case REPORT_DISPLAY_TYPE.THRONE_ATTACK:
			{
				ReportParamAggression reportParamAggression = (ReportParamAggression)rd.m_param;
				// Attacks on wild type 20, 111 or 22 choose the illustration by side. Otherwise a
				// captured dragon on either side takes precedence over the plain illustration.
				if (rd.m_target_wild_type == 20 || rd.m_target_wild_type == 111 || rd.m_target_wild_type == 22)
				{
					if (rd.m_category == 1)
					{
						rd.m_illust_icon_name = DataUtil.GetIconName(ICON_TYPE.REPORT_ILLUST, 44);
					}
					else
					{
						rd.m_illust_icon_name = DataUtil.GetIconName(ICON_TYPE.REPORT_ILLUST, 25);
					}
				}
				else if (reportParamAggression.m_source_dragon_status || reportParamAggression.m_target_dragon_status)
				{
					rd.m_illust_icon_name = DataUtil.GetIconName(ICON_TYPE.REPORT_ILLUST, 26);
				}
				else
				{
					rd.m_illust_icon_name = DataUtil.GetIconName(ICON_TYPE.REPORT_ILLUST, 1);
				}
				break;
			}
			case REPORT_DISPLAY_TYPE.IDOL_ATTACK:
				rd.m_illust_icon_name = DataUtil.GetIconName(ICON_TYPE.REPORT_ILLUST, 34);
				break;
			case REPORT_DISPLAY_TYPE.DARK_FORCE_ATTACK:
			case REPORT_DISPLAY_TYPE.DARK_FORCE_RALLY:
				rd.m_illust_icon_name = DataUtil.GetIconName(ICON_TYPE.REPORT_ILLUST, 47);
				break;
			case REPORT_DISPLAY_TYPE.BATTLE:
			case REPORT_DISPLAY_TYPE.TRIBE:
				rd.m_illust_icon_name = DataUtil.GetIconName(ICON_TYPE.REPORT_ILLUST, 14);
				break;
			case REPORT_DISPLAY_TYPE.SCOUT_CITY:
			case REPORT_DISPLAY_TYPE.SCOUT_WILD:
			case REPORT_DISPLAY_TYPE.SCOUT_BATTLE_TRIBE:
			case REPORT_DISPLAY_TYPE.SCOUT_THRONE:
			case REPORT_DISPLAY_TYPE.THRONE_SCOUT:
			case REPORT_DISPLAY_TYPE.IDOL_SCOUT:
				if (rd.m_category == 1)
				{
					rd.m_illust_icon_name = DataUtil.GetIconName(ICON_TYPE.REPORT_ILLUST, 3);
				}
				else
				{
					rd.m_illust_icon_name = DataUtil.GetIconName(ICON_TYPE.REPORT_ILLUST, 4);
				}
				break;
			case REPORT_DISPLAY_TYPE.DRAGON_ASSIGN:
			case REPORT_DISPLAY_TYPE.THRONE_DISPATCH:
				rd.m_illust_icon_name = DataUtil.GetIconName(ICON_TYPE.REPORT_ILLUST, 5);
				if (rd.m_result == 11)
				{
					ReportParamDispatch reportParamDispatch = (ReportParamDispatch)rd.m_param;
					if (reportParamDispatch.m_dragon.m_has_dragon)
					{
						rd.m_illust_icon_name = DataUtil.GetIconName(ICON_TYPE.REPORT_ILLUST, 31);
					}
				}
				break;
			case REPORT_DISPLAY_TYPE.REINFORCE:
			case REPORT_DISPLAY_TYPE.THRONE_REINFORCE:
				rd.m_illust_icon_name = DataUtil.GetIconName(ICON_TYPE.REPORT_ILLUST, 5);
				break;
			case REPORT_DISPLAY_TYPE.TRANSPORT:
			case REPORT_DISPLAY_TYPE.OCCUPY:
			case REPORT_DISPLAY_TYPE.MONSTER_NEST_COLLECT:
				rd.m_illust_icon_name = DataUtil.GetIconName(ICON_TYPE.REPORT_ILLUST, 6);
				break;
			case REPORT_DISPLAY_TYPE.DRAGON_FIGHT:
				rd.m_illust_icon_name = DataUtil.GetIconName(ICON_TYPE.REPORT_ILLUST, 29);
				break;
			case REPORT_DISPLAY_TYPE.RALLY_WAR:
			case REPORT_DISPLAY_TYPE.THRONE_RALLY_WAR:
			{
				ReportParamAggression reportParamAggression2 = (ReportParamAggression)rd.m_param;
				rd.m_illust_icon_name = DataUtil.GetIconName(ICON_TYPE.REPORT_ILLUST, 1);
				if (reportParamAggression2.m_source_dragon_status || reportParamAggression2.m_target_dragon_status)
				{
					rd.m_illust_icon_name = DataUtil.GetIconName(ICON_TYPE.REPORT_ILLUST, 26);
				}
				break;
			}
			case REPORT_DISPLAY_TYPE.RALLY_REINFORCE:
				rd.m_illust_icon_name = DataUtil.GetIconName(ICON_TYPE.REPORT_ILLUST, 5);
				break;
			case REPORT_DISPLAY_TYPE.DRAGON_KILLED:
				rd.m_illust_icon_name = DataUtil.GetIconName(ICON_TYPE.REPORT_ILLUST, 9);
				break;
			case REPORT_DISPLAY_TYPE.DRAGON_RELEASE:
				rd.m_illust_icon_name = DataUtil.GetIconName(ICON_TYPE.REPORT_ILLUST, 8);
				break;
			case REPORT_DISPLAY_TYPE.CAMP:
				rd.m_illust_icon_name = DataUtil.GetIconName(ICON_TYPE.REPORT_ILLUST, 18);
				break;
			case REPORT_DISPLAY_TYPE.THRONE_STATE_REPORT:
				if (rd.m_type == 24)
				{
					rd.m_illust_icon_name = DataUtil.GetIconName(ICON_TYPE.REPORT_ILLUST, 25);
				}
				else if (rd.m_type == 23)
				{
					rd.m_illust_icon_name = DataUtil.GetIconName(ICON_TYPE.REPORT_ILLUST, 2);
				}
				else if (rd.m_type == 25)
				{
					rd.m_illust_icon_name = DataUtil.GetIconName(ICON_TYPE.REPORT_ILLUST, 18);
				}
				else if (rd.m_type == 26)
				{
					rd.m_illust_icon_name = DataUtil.GetIconName(ICON_TYPE.REPORT_ILLUST, 18);
				}
				break;
			}
		}
		else if (rd.m_result == 1)
		{
			switch (rd.m_display_type)
			{
			case REPORT_DISPLAY_TYPE.ATTACK:
			case REPORT_DISPLAY_TYPE.THRONE_ATTACK:
			{
				ReportParamAggression reportParamAggression = (ReportParamAggression)rd.m_param;
				if (reportParamAggression.m_source_dragon_status || reportParamAggression.m_target_dragon_status)
				{
					rd.m_illust_icon_name = DataUtil.GetIconName(ICON_TYPE.REPORT_ILLUST, 26);
				}
				else
				{
					rd.m_illust_icon_name = DataUtil.GetIconName(ICON_TYPE.REPORT_ILLUST, 2);
				}
				break;
			}
			case REPORT_DISPLAY_TYPE.IDOL_ATTACK:
				rd.m_illust_icon_name = DataUtil.GetIconName(ICON_TYPE.REPORT_ILLUST, 35);
				break;
			case REPORT_DISPLAY_TYPE.DARK_FORCE_ATTACK:
			case REPORT_DISPLAY_TYPE.DARK_FORCE_RALLY:
				rd.m_illust_icon_name = DataUtil.GetIconName(ICON_TYPE.REPORT_ILLUST, 48);
				break;
			case REPORT_DISPLAY_TYPE.BATTLE:
			case REPORT_DISPLAY_TYPE.TRIBE:
				rd.m_illust_icon_name = DataUtil.GetIconName(ICON_TYPE.REPORT_ILLUST, 16);
				break;
			case REPORT_DISPLAY_TYPE.SCOUT_CITY:
			case REPORT_DISPLAY_TYPE.SCOUT_WILD:
			case REPORT_DISPLAY_TYPE.SCOUT_BATTLE_TRIBE:
			case REPORT_DISPLAY_TYPE.SCOUT_THRONE:
			case REPORT_DISPLAY_TYPE.THRONE_SCOUT:
			case REPORT_DISPLAY_TYPE.IDOL_SCOUT:
				if (rd.m_category == 1)
				{
					rd.m_illust_icon_name = DataUtil.GetIconName(ICON_TYPE.REPORT_ILLUST, 3);
				}
				else
				{
					rd.m_illust_icon_name = DataUtil.GetIconName(ICON_TYPE.REPORT_ILLUST, 4);
				}
				break;
			case REPORT_DISPLAY_TYPE.RALLY_WAR:
			case REPORT_DISPLAY_TYPE.THRONE_RALLY_WAR:
			{
				ReportParamAggression reportParamAggression2 = (ReportParamAggression)rd.m_param;
				rd.m_illust_icon_name = DataUtil.GetIconName(ICON_TYPE.REPORT_ILLUST, 2);
				if (reportParamAggression2.m_source_dragon_status || reportParamAggression2.m_target_dragon_status)
				{
					rd.m_illust_icon_name = DataUtil.GetIconName(ICON_TYPE.REPORT_ILLUST, 26);
				}
				break;
			}
			case REPORT_DISPLAY_TYPE.RALLY_REINFORCE:
				rd.m_illust_icon_name = DataUtil.GetIconName(ICON_TYPE.REPORT_ILLUST, 5);
				break;
			case REPORT_DISPLAY_TYPE.DRAGON_KILLED:
				rd.m_illust_icon_name = DataUtil.GetIconName(ICON_TYPE.REPORT_ILLUST, 9);
				break;
			case REPORT_DISPLAY_TYPE.DRAGON_RELEASE:
				rd.m_illust_icon_name = DataUtil.GetIconName(ICON_TYPE.REPORT_ILLUST, 8);
				break;
			}
		}
		else
		{
			// For other results, result 11 on a reinforce or dispatch display, result 25, and
			// everything else each get one illustration.
			if (rd.m_result == 11 && (rd.m_display_type == REPORT_DISPLAY_TYPE.REINFORCE || rd.m_display_type == REPORT_DISPLAY_TYPE.DRAGON_ASSIGN || rd.m_display_type == REPORT_DISPLAY_TYPE.THRONE_DISPATCH || rd.m_display_type == REPORT_DISPLAY_TYPE.THRONE_REINFORCE))
			{
				rd.m_illust_icon_name = DataUtil.GetIconName(ICON_TYPE.REPORT_ILLUST, 5);
			}
			else if (rd.m_result == 25)
			{
				rd.m_illust_icon_name = DataUtil.GetIconName(ICON_TYPE.REPORT_ILLUST, 18);
			}
			else
			{
				rd.m_illust_icon_name = DataUtil.GetIconName(ICON_TYPE.REPORT_ILLUST, 7);
			}
		}
	}

	/// <summary>
	/// Builds title and description from labels chosen by display type, result and side. text and
	/// text2 are the source and target as name&amp;x&amp;y, e.g. Name&amp;120&amp;45, and are
	/// passed into labels that show a place.
	/// </summary>
	private static void GetReportTitleDesc(ref ReportDetail rd)
	{
		string text = string.Concat(new object[]
		{
			rd.m_source_user_name,
			"&",
			rd.m_source_coord.m_x,
			"&",
			rd.m_source_coord.m_y
		});
		string text2 = string.Concat(new object[]
		{
			rd.m_target_user_name,
			"&",
			rd.m_target_coord.m_x,
			"&",
			rd.m_target_coord.m_y
		});
		// flag marks results 0, 1 and 21; other results use each display type's failure labels.
		bool flag = rd.m_result == 0 || rd.m_result == 1 || rd.m_result == 21;
		switch (rd.m_display_type)
		{
		case REPORT_DISPLAY_TYPE.ATTACK:
		case REPORT_DISPLAY_TYPE.THRONE_ATTACK:
		case REPORT_DISPLAY_TYPE.IDOL_ATTACK:
		case REPORT_DISPLAY_TYPE.DARK_FORCE_ATTACK:
			if (flag)
			{
				if (rd.m_category == 1)
				{
					// On the sender's side, 0 and 21 share one title. On the receiving side only 0
					// takes that branch, and 1 and 21 share the other.
					if (rd.m_result == 0 || rd.m_result == 21)
					{
						rd.m_title = DocmData.GetLabel(38065);
						rd.m_desc = DocmData.GetEscLabel(38066, text2);
					}
					else
					{
						rd.m_title = DocmData.GetLabel(38069);
						rd.m_desc = DocmData.GetEscLabel(38070, text2);
					}
				}
				else if (rd.m_result == 0)
				{
					rd.m_title = DocmData.GetLabel(38077);
					rd.m_desc = DocmData.GetEscLabel(38078, text);
				}
				else
				{
					rd.m_title = DocmData.GetLabel(38079);
					rd.m_desc = DocmData.GetEscLabel(38080, text);
				}
			}
			else
			{
				rd.m_title = DocmData.GetLabel(38071);
				rd.m_desc = DocmData.GetEscLabel(38072, text2);
			}
			break;
		case REPORT_DISPLAY_TYPE.RALLY_WAR:
		case REPORT_DISPLAY_TYPE.THRONE_RALLY_WAR:
		case REPORT_DISPLAY_TYPE.DARK_FORCE_RALLY:
			if (flag)
			{
				if (rd.m_category == 1)
				{
					if (rd.m_result == 0 || rd.m_result == 21)
					{
						rd.m_title = DocmData.GetLabel(38290);
					}
					else
					{
						rd.m_title = DocmData.GetLabel(38291);
					}
				}
				else if (rd.m_result == 0)
				{
					rd.m_title = DocmData.GetLabel(38292);
				}
				else
				{
					rd.m_title = DocmData.GetLabel(38293);
				}
			}
			else
			{
				rd.m_title = DocmData.GetLabel(38294);
			}
			break;
		case REPORT_DISPLAY_TYPE.BATTLE:
		case REPORT_DISPLAY_TYPE.TRIBE:
			if (flag)
			{
				if (rd.m_result == 0)
				{
					// Battle and tribe labels take the wild level before the name, e.g. 5&Name.
					rd.m_title = DocmData.GetEscLabel(38160, rd.m_target_wild_level + "&" + rd.m_target_user_name);
					rd.m_desc = DocmData.GetEscLabel(38156, rd.m_target_wild_level + "&" + text2);
				}
				else
				{
					rd.m_title = DocmData.GetEscLabel(38162, rd.m_target_wild_level + "&" + rd.m_target_user_name);
					rd.m_desc = DocmData.GetEscLabel(38155, rd.m_target_wild_level + "&" + text2);
				}
			}
			else
			{
				rd.m_title = DocmData.GetEscLabel(38163, rd.m_target_wild_level + "&" + rd.m_target_user_name);
				rd.m_desc = DocmData.GetEscLabel(38158, rd.m_target_wild_level + "&" + text2);
			}
			break;
		case REPORT_DISPLAY_TYPE.DRAGON_FIGHT:
			if (flag)
			{
				ReportParamDragonAttack reportParamDragonAttack = (ReportParamDragonAttack)rd.m_param;
				rd.m_title = DocmData.GetLabel(38365);
				rd.m_content = "+ " + reportParamDragonAttack.m_dragon.m_add_exp;
			}
			else
			{
				rd.m_title = DocmData.GetLabel(38071);
			}
			rd.m_content_icon_name = DataUtil.GetIconName(ICON_TYPE.REWARD, 44);
			break;
		case REPORT_DISPLAY_TYPE.MONSTER_NEST_COLLECT:
			if (flag)
			{
				rd.m_title = DocmData.GetEscLabel(38161, string.Concat(new object[]
				{
					rd.m_target_coord.m_x,
					"&",
					rd.m_target_coord.m_y
				}));
				rd.m_desc = DocmData.GetEscLabel(38157, string.Concat(new object[]
				{
					rd.m_target_coord.m_x,
					"&",
					rd.m_target_coord.m_y
				}));
			}
			else
			{
				rd.m_title = DocmData.GetEscLabel(38185, string.Concat(new object[]
				{
					rd.m_target_coord.m_x,
					"&",
					rd.m_target_coord.m_y
				}));
				rd.m_desc = DocmData.GetEscLabel(38159, string.Concat(new object[]
				{
					rd.m_target_coord.m_x,
					"&",
					rd.m_target_coord.m_y
				}));
			}
			break;
		case REPORT_DISPLAY_TYPE.SCOUT_CITY:
		case REPORT_DISPLAY_TYPE.SCOUT_WILD:
		case REPORT_DISPLAY_TYPE.SCOUT_BATTLE_TRIBE:
		case REPORT_DISPLAY_TYPE.SCOUT_THRONE:
		case REPORT_DISPLAY_TYPE.THRONE_SCOUT:
		case REPORT_DISPLAY_TYPE.IDOL_SCOUT:
			if (flag)
			{
				if (rd.m_category == 1)
				{
					rd.m_title = DocmData.GetLabel(38081);
					rd.m_desc = DocmData.GetEscLabel(38082, text2);
				}
				else
				{
					rd.m_title = DocmData.GetLabel(38083);
					rd.m_desc = DocmData.GetEscLabel(38084, text);
				}
			}
			else
			{
				rd.m_title = DocmData.GetLabel(38085);
				rd.m_desc = DocmData.GetEscLabel(38086, text2);
			}
			break;
		case REPORT_DISPLAY_TYPE.REINFORCE:
		case REPORT_DISPLAY_TYPE.RALLY_REINFORCE:
		case REPORT_DISPLAY_TYPE.THRONE_REINFORCE:
			// For a received reinforcement, the title depends on the target wild type. Results 11
			// and 12 have their own titles.
			if (flag)
			{
				if (rd.m_category == 1)
				{
					rd.m_title = DocmData.GetLabel(38090);
				}
				else if (rd.m_target_wild_type == 20 || rd.m_target_wild_type == 22)
				{
					rd.m_title = DocmData.GetLabel(38353);
				}
				else if (rd.m_target_wild_type == 111)
				{
					rd.m_title = DocmData.GetLabel(38354);
				}
				else if (rd.m_target_wild_type == 23)
				{
					rd.m_title = DocmData.GetLabel(38529);
				}
				else
				{
					rd.m_title = DocmData.GetLabel(38092);
				}
			}
			else if (rd.m_result == 11)
			{
				rd.m_title = DocmData.GetLabel(38283);
			}
			else if (rd.m_result == 12)
			{
				rd.m_title = DocmData.GetLabel(38255);
			}
			else
			{
				rd.m_title = DocmData.GetLabel(38268);
			}
			break;
		case REPORT_DISPLAY_TYPE.DRAGON_ASSIGN:
		case REPORT_DISPLAY_TYPE.THRONE_DISPATCH:
			if (flag)
			{
				if (rd.m_category == 1)
				{
					rd.m_title = DocmData.GetLabel(38090);
				}
				else
				{
					rd.m_title = DocmData.GetLabel(38092);
				}
			}
			else if (rd.m_result == 11)
			{
				rd.m_title = DocmData.GetLabel(38284);
			}
			else if (rd.m_result == 12)
			{
				rd.m_title = DocmData.GetLabel(38256);
			}
			else
			{
				rd.m_title = DocmData.GetLabel(38268);
			}
			break;
		case REPORT_DISPLAY_TYPE.TRANSPORT:
			if (flag)
			{
				if (rd.m_category == 1)
				{
					if (rd.m_target_wild_type == 20 || rd.m_target_wild_type == 22)
					{
						rd.m_title = DocmData.GetLabel(38366);
						rd.m_desc = DocmData.GetLabel(38367);
					}
					else
					{
						rd.m_title = DocmData.GetLabel(38269);
						rd.m_desc = DocmData.GetEscLabel(38098, text2);
					}
				}
				else
				{
					rd.m_title = DocmData.GetLabel(38099);
					rd.m_desc = DocmData.GetEscLabel(38100, text);
				}
			}
			else
			{
				rd.m_title = DocmData.GetLabel(38270);
				rd.m_desc = DocmData.GetEscLabel(38102, text2);
			}
			break;
		case REPORT_DISPLAY_TYPE.OCCUPY:
			if (flag)
			{
				rd.m_title = DocmData.GetLabel(38104);
				rd.m_desc = DocmData.GetEscLabel(38105, text2);
			}
			else
			{
				rd.m_title = DocmData.GetLabel(38106);
				rd.m_desc = DocmData.GetEscLabel(38107, text2);
			}
			break;
		case REPORT_DISPLAY_TYPE.DRAGON_KILLED:
		{
			ReportParamDragonDispose reportParamDragonDispose = (ReportParamDragonDispose)rd.m_param;
			if (reportParamDragonDispose.m_is_captor)
			{
				rd.m_title = DocmData.GetLabel(38281);
			}
			else
			{
				rd.m_title = DocmData.GetLabel(38282);
			}
			break;
		}
		case REPORT_DISPLAY_TYPE.DRAGON_RELEASE:
		{
			ReportParamDragonDispose reportParamDragonDispose2 = (ReportParamDragonDispose)rd.m_param;
			ReportParamPlayerDragon rescue = reportParamDragonDispose2.m_rescue;
			// Release titles depend on result 14, 16 or 15 and on the side. For result 15, a
			// non-captor who is the rescuer gets a different title when the rescuer's id is a key
			// in the dragon hash.
			if (rd.m_result == 14)
			{
				if (reportParamDragonDispose2.m_is_captor)
				{
					rd.m_title = DocmData.GetLabel(38274);
				}
				else
				{
					rd.m_title = DocmData.GetLabel(38275);
				}
			}
			else if (rd.m_result == 16)
			{
				if (reportParamDragonDispose2.m_is_captor)
				{
					rd.m_title = DocmData.GetLabel(38272);
				}
				else
				{
					rd.m_title = DocmData.GetLabel(38273);
				}
			}
			else if (rd.m_result == 15)
			{
				if (reportParamDragonDispose2.m_is_captor)
				{
					rd.m_title = DocmData.GetLabel(38276);
				}
				else if (rescue.m_uid == UserData.GetUserId())
				{
					if (reportParamDragonDispose2.m_dragon_hash.ContainsKey((int)rescue.m_uid))
					{
						rd.m_title = DocmData.GetLabel(38278);
					}
					else
					{
						rd.m_title = DocmData.GetLabel(38312);
					}
				}
				else
				{
					rd.m_title = DocmData.GetLabel(38277);
				}
			}
			break;
		}
		case REPORT_DISPLAY_TYPE.DRAGON_SUICIDE:
		{
			ReportParamDragonDispose reportParamDragonDispose3 = (ReportParamDragonDispose)rd.m_param;
			if (reportParamDragonDispose3.m_is_captor)
			{
				rd.m_title = DocmData.GetLabel(38486);
			}
			else
			{
				rd.m_title = DocmData.GetLabel(38489);
			}
			break;
		}
		case REPORT_DISPLAY_TYPE.COLLECT_TAX:
			rd.m_title = DocmData.GetLabel(38347);
			rd.m_desc = DocmData.GetLabel(38349);
			break;
		case REPORT_DISPLAY_TYPE.TOLLAGE:
			rd.m_title = DocmData.GetLabel(38347);
			rd.m_desc = DocmData.GetLabel(38348);
			break;
		case REPORT_DISPLAY_TYPE.CAMP:
			rd.m_title = DocmData.GetLabel(38392);
			rd.m_desc = DocmData.GetEscLabel(38393, string.Concat(new object[]
			{
				rd.m_target_coord.m_x,
				"&",
				rd.m_target_coord.m_y
			}));
			break;
		// Each throne state type sets its own description; all of them share one title.
		case REPORT_DISPLAY_TYPE.THRONE_STATE_REPORT:
			if (rd.m_type == 24)
			{
				rd.m_title = DocmData.GetLabel(38428);
				rd.m_desc = DocmData.GetLabel(38422);
			}
			if (rd.m_type == 23)
			{
				rd.m_title = DocmData.GetLabel(38428);
				rd.m_desc = DocmData.GetLabel(38420);
			}
			if (rd.m_type == 25)
			{
				rd.m_title = DocmData.GetLabel(38428);
				rd.m_desc = DocmData.GetLabel(38424);
			}
			if (rd.m_type == 26)
			{
				rd.m_title = DocmData.GetLabel(38428);
				rd.m_desc = DocmData.GetLabel(38426);
			}
			break;
		// Unhandled display types, including visit and peace time, get an empty title and
		// description.
		default:
			rd.m_title = string.Empty;
			rd.m_desc = string.Empty;
			break;
		}
	}

	/// <summary>
	/// Reads the attacker's remaining troops, knight and dragon, plus resources and rewards; gems
	/// are optional. Any exception is logged and returns false.
	/// </summary>
	private static bool ParseDispatchParam(JSONObject disp_json, ref ReportParamDispatch rdp)
	{
		if (!JSONObject.IsValid(disp_json))
		{
			return false;
		}
		try
		{
			rdp.m_troop_list = DataUtil.ParseTroopList(disp_json["attacker"]["lefttroop"], 0);
			rdp.m_resource_list = DataUtil.ParseResourceList(disp_json["resource"]);
			rdp.m_reward_list = DataUtil.ParseRewardList(disp_json["reward"]);
			rdp.m_extra_reward_list = DataUtil.ParseRewardList(disp_json["surprise"]);
			rdp.m_knight = ReportModel.ParseReportKnight(disp_json["attacker"]["knight"], 0, false);
			rdp.m_dragon = ReportModel.ParseReportDragon(disp_json["attacker"]["dragon"], 0, false);
			if (disp_json.HasField("gem"))
			{
				rdp.m_gems_num = disp_json["gem"].n1;
			}
		}
		catch (Exception ex)
		{
			if (ex != null && !string.IsNullOrEmpty(ex.Message))
			{
				Debuger.LogError(ex.Message);
			}
			else
			{
				Debuger.LogError("Exception null");
			}
			return false;
		}
		return true;
	}

	/// <summary>
	/// Parses scout content. report_type 1 keeps knight positions from the data; other types force
	/// position 2 through reinforce_not_scout.
	/// </summary>
	private static bool ParseScoutParam(JSONObject scout_json, ref ReportParamScout rsp, int report_type = 1)
	{
		if (!JSONObject.IsValid(scout_json))
		{
			return false;
		}
		try
		{
			rsp.m_scout_level = (int)scout_json["scoutlv"].l;
			JSONObject jSONObject = scout_json["info"];
			if (jSONObject.HasField("series_id"))
			{
				rsp.m_icon_series = jSONObject["series_id"].n1;
			}
			else
			{
				rsp.m_icon_series = 0;
			}
			List<ReportKnight> list = new List<ReportKnight>();
			bool reinforce_not_scout = (report_type == 1) ? false : true;
			if (JSONObject.IsValid(jSONObject["knight"]) && jSONObject["knight"].type != JSONObject.Type.NULL && jSONObject["knight"].list_count > 0)
			{
				int i = 0;
				int list_count = jSONObject["knight"].list_count;
				while (i < list_count)
				{
					ReportKnight reportKnight = ReportModel.ParseReportKnight(jSONObject["knight"][i], rsp.m_icon_series, reinforce_not_scout);
					// Only knights in positions 4 and 2 are kept.
					if (reportKnight.m_knight_pos == 4)
					{
						list.Add(reportKnight);
					}
					else if (reportKnight.m_knight_pos == 2)
					{
						list.Add(reportKnight);
					}
					i++;
				}
			}
			rsp.m_knight = list;
			rsp.m_dragon = ReportModel.ParseReportDragon(jSONObject["dragon"], rsp.m_icon_series, false);
			rsp.m_buff_list = ReportModel.ParseReportBuff(jSONObject["battle_buff"]);
			rsp.m_resource_list = DataUtil.ParseScoutResourceList(jSONObject["resource"]);
			rsp.m_building_list = DataUtil.ParseBuildingBasicList(jSONObject["building"]);
			// Buildings without levels, or of area type 3, are removed. The loop walks backward so
			// RemoveAt does not skip entries.
			for (int j = rsp.m_building_list.Count - 1; j >= 0; j--)
			{
				BuildingAttribute buildingAttribute = BuildingModel.GetBuildingAttribute(rsp.m_building_list[j].m_id);
				if (buildingAttribute.m_without_level || buildingAttribute.m_area_type == 3)
				{
					rsp.m_building_list.RemoveAt(j);
				}
			}
			// The research list is set to a new empty list here.
			rsp.m_research_list = new List<ResearchBasic>();
			rsp.m_target_troop_list = DataUtil.ParseTroopList(jSONObject["troop"], rsp.m_icon_series);
			rsp.m_target_citywall_list = DataUtil.ParseCitywallList(jSONObject["fort"], rsp.m_icon_series);
			rsp.m_helper_list = new List<ReportWarHelper>();
			rsp.m_reinforce_troop_list = new List<TroopSize>();
			if (jSONObject.HasField("defender_reinforce"))
			{
				JSONObject jSONObject2 = jSONObject["defender_reinforce"];
				for (int k = 0; k < jSONObject2.list_count; k++)
				{
					JSONObject jSONObject3 = jSONObject2[k];
					ReportWarHelper reportWarHelper = new ReportWarHelper();
					reportWarHelper.m_user_id = (int)jSONObject3["player_uid"].l;
					reportWarHelper.m_name = jSONObject3["player_name"].str;
					reportWarHelper.m_coord = CityModel.IdToCoord((int)jSONObject3["player_spos"].l);
					// Scout helpers carry only raw and surviving troops. Died and wounded get
					// zero-count copies of raw, so the four lists line up.
					reportWarHelper.m_troop = default(ReportWarTroopsResult);
					reportWarHelper.m_troop.m_raw = ReportModel.ParseReportTroopList(jSONObject3["rawtroop"], rsp.m_icon_series);
					reportWarHelper.m_troop.m_survive = ReportModel.ParseReportTroopList(jSONObject3["lefttroop"], rsp.m_icon_series);
					reportWarHelper.m_troop.m_died = ReportModel.ProduceClearTroopList(reportWarHelper.m_troop.m_raw);
					reportWarHelper.m_troop.m_wounded = ReportModel.ProduceClearTroopList(reportWarHelper.m_troop.m_raw);
					rsp.m_helper_list.Add(reportWarHelper);
				}
				// The reinforcement total adds each helper's survivors by index into a zeroed row
				// per troop, then keeps only rows above 0. For example, helpers with 100 and 50 of
				// the same troop give one row of 150.
				List<TroopSize> list2 = ReportModel.ProduceEmptyTroopList();
				int l = 0;
				int count = rsp.m_helper_list.Count;
				while (l < count)
				{
					ReportWarHelper reportWarHelper2 = rsp.m_helper_list[l];
					List<TroopSize> survive = reportWarHelper2.m_troop.m_survive;
					List<GameBaseData.Troop> troopList = GameData.GetTroopList();
					int num = Mathf.Min(survive.Count, troopList.Count);
					for (int m = 0; m < num; m++)
					{
						TroopSize value = list2[m];
						value.m_num += survive[m].m_num;
						list2[m] = value;
					}
					l++;
				}
				for (int n = 0; n < list2.Count; n++)
				{
					if (list2[n].m_num > 0)
					{
						rsp.m_reinforce_troop_list.Add(list2[n]);
					}
				}
			}
			return true;
		}
		catch (Exception ex)
		{
			if (ex != null && !string.IsNullOrEmpty(ex.Message))
			{
				Debuger.LogError(ex.Message);
			}
			else
			{
				Debuger.LogError("Exception null");
			}
		}
		return false;
	}

	/// <summary>
	/// Sums m_num over the list; an empty list gives 0.
	/// </summary>
	public static int GetTroopSum(List<TroopSize> troop_list)
	{
		int num = 0;
		for (int i = 0; i < troop_list.Count; i++)
		{
			num += troop_list[i].m_num;
		}
		return num;
	}

	/// <summary>
	/// Resets every visibility flag, then sets flags by scout level. The flags accumulate from
	/// level 1 to 9. Level 10 sets m_show_dragon_type to 2 and leaves the scout text off. Levels
	/// outside 1 to 10 leave everything hidden. Below level 9, the first research entry with
	/// SCOUT_ID is also removed.
	/// </summary>
	private static void UpdateCityScoutReportByScoutLevel(ref ReportParamScout rsp)
	{
		rsp.ResetFlag();
		if (rsp.m_scout_level < 9)
		{
			for (int i = 0; i < rsp.m_research_list.Count; i++)
			{
				if (rsp.m_research_list[i].m_id == ReportModel.SCOUT_ID)
				{
					Debug.LogError(string.Concat(new object[]
					{
						"index =",
						i,
						"research is ",
						rsp.m_research_list[i].m_name,
						"count",
						rsp.m_research_list.Count
					}));
					rsp.m_research_list.RemoveAt(i);
					break;
				}
			}
		}
		switch (rsp.m_scout_level)
		{
		case 1:
			rsp.m_show_resource = true;
			rsp.m_show_scout_desc = true;
			rsp.m_show_dragon = false;
			break;
		case 2:
			rsp.m_show_building = true;
			rsp.m_show_resource = true;
			rsp.m_show_scout_desc = true;
			rsp.m_show_dragon = false;
			break;
		case 3:
			rsp.m_show_building = true;
			rsp.m_show_resource = true;
			rsp.m_show_citywall_type = 1;
			rsp.m_show_scout_desc = true;
			rsp.m_show_dragon = false;
			break;
		case 4:
			rsp.m_show_building = true;
			rsp.m_show_resource = true;
			rsp.m_show_troop_type = 1;
			rsp.m_show_citywall_type = 1;
			rsp.m_show_scout_desc = true;
			rsp.m_show_dragon = false;
			break;
		case 5:
			rsp.m_show_building = true;
			rsp.m_show_resource = true;
			rsp.m_show_troop_type = 2;
			rsp.m_show_citywall_type = 2;
			rsp.m_show_scout_desc = true;
			rsp.m_show_dragon = false;
			break;
		case 6:
			rsp.m_show_building = true;
			rsp.m_show_resource = true;
			rsp.m_show_troop_type = 2;
			rsp.m_show_citywall_type = 2;
			rsp.m_show_scout_desc = true;
			rsp.m_show_dragon = false;
			rsp.m_show_knight = true;
			break;
		case 7:
			rsp.m_show_building = true;
			rsp.m_show_resource = true;
			rsp.m_show_troop_type = 2;
			rsp.m_show_citywall_type = 2;
			rsp.m_show_reinforce_troop = 3;
			rsp.m_show_scout_desc = true;
			rsp.m_show_dragon = false;
			rsp.m_show_knight = true;
			break;
		case 8:
			rsp.m_show_building = true;
			rsp.m_show_resource = true;
			rsp.m_show_troop_type = 3;
			rsp.m_show_citywall_type = 3;
			rsp.m_show_reinforce_troop = 3;
			rsp.m_show_knight = true;
			rsp.m_show_scout_desc = true;
			rsp.m_show_dragon = false;
			break;
		case 9:
			rsp.m_show_building = true;
			rsp.m_show_resource = true;
			rsp.m_show_troop_type = 3;
			rsp.m_show_citywall_type = 3;
			rsp.m_show_reinforce_troop = 3;
			rsp.m_show_knight = true;
			rsp.m_show_scout_desc = true;
			rsp.m_show_dragon = true;
			break;
		case 10:
			rsp.m_show_building = true;
			rsp.m_show_resource = true;
			rsp.m_show_troop_type = 3;
			rsp.m_show_citywall_type = 3;
			rsp.m_show_reinforce_troop = 3;
			rsp.m_show_dragon = true;
			rsp.m_show_knight = true;
			rsp.m_show_dragon_type = 2;
			break;
		}
	}

	/// <summary>
	/// Idol scouts never set the resource or building flags. Troop detail rises from 1 at level 4
	/// to 3 at level 8; knights appear at level 6 and the dragon at level 9.
	/// </summary>
	private static void UpdataIdolScoutReportByScoutLevel(ref ReportParamScout rsp)
	{
		rsp.ResetFlag();
		switch (rsp.m_scout_level)
		{
		case 1:
			rsp.m_show_scout_desc = true;
			break;
		case 2:
			rsp.m_show_scout_desc = true;
			break;
		case 3:
			rsp.m_show_scout_desc = true;
			break;
		case 4:
			rsp.m_show_scout_desc = true;
			rsp.m_show_troop_type = 1;
			break;
		case 5:
			rsp.m_show_scout_desc = true;
			rsp.m_show_troop_type = 2;
			break;
		case 6:
			rsp.m_show_scout_desc = true;
			rsp.m_show_dragon = false;
			rsp.m_show_troop_type = 2;
			rsp.m_show_knight = true;
			break;
		case 7:
			rsp.m_show_troop_type = 2;
			rsp.m_show_scout_desc = true;
			rsp.m_show_dragon = false;
			rsp.m_show_knight = true;
			break;
		case 8:
			rsp.m_show_troop_type = 3;
			rsp.m_show_scout_desc = true;
			rsp.m_show_dragon = false;
			rsp.m_show_knight = true;
			break;
		case 9:
			rsp.m_show_troop_type = 3;
			rsp.m_show_scout_desc = true;
			rsp.m_show_dragon = true;
			rsp.m_show_knight = true;
			break;
		case 10:
			rsp.m_show_troop_type = 3;
			rsp.m_show_dragon = true;
			rsp.m_show_knight = true;
			rsp.m_show_dragon_type = 2;
			break;
		}
	}

	/// <summary>
	/// Same as the idol rule, plus city wall detail from level 3 onward.
	/// </summary>
	private static void UpdataTombScoutReportByScoutLevel(ref ReportParamScout rsp)
	{
		rsp.ResetFlag();
		switch (rsp.m_scout_level)
		{
		case 1:
			rsp.m_show_scout_desc = true;
			break;
		case 2:
			rsp.m_show_scout_desc = true;
			break;
		case 3:
			rsp.m_show_scout_desc = true;
			rsp.m_show_citywall_type = 1;
			break;
		case 4:
			rsp.m_show_scout_desc = true;
			rsp.m_show_troop_type = 1;
			rsp.m_show_citywall_type = 1;
			break;
		case 5:
			rsp.m_show_scout_desc = true;
			rsp.m_show_troop_type = 2;
			rsp.m_show_citywall_type = 2;
			break;
		case 6:
			rsp.m_show_scout_desc = true;
			rsp.m_show_dragon = false;
			rsp.m_show_troop_type = 2;
			rsp.m_show_citywall_type = 2;
			rsp.m_show_knight = true;
			break;
		case 7:
			rsp.m_show_troop_type = 2;
			rsp.m_show_citywall_type = 2;
			rsp.m_show_scout_desc = true;
			rsp.m_show_dragon = false;
			rsp.m_show_knight = true;
			break;
		case 8:
			rsp.m_show_troop_type = 3;
			rsp.m_show_citywall_type = 3;
			rsp.m_show_scout_desc = true;
			rsp.m_show_dragon = false;
			rsp.m_show_knight = true;
			break;
		case 9:
			rsp.m_show_troop_type = 3;
			rsp.m_show_citywall_type = 3;
			rsp.m_show_scout_desc = true;
			rsp.m_show_dragon = true;
			rsp.m_show_knight = true;
			break;
		case 10:
			rsp.m_show_troop_type = 3;
			rsp.m_show_citywall_type = 3;
			rsp.m_show_dragon = true;
			rsp.m_show_knight = true;
			rsp.m_show_dragon_type = 2;
			break;
		}
	}

	/// <summary>
	/// Throne scouts set reinforcement troop detail instead of troop detail, rising from 1 at level
	/// 4 to 3 at level 8.
	/// </summary>
	private static void UpdateThroneScoutReportByScoutLevel(ref ReportParamScout rsp)
	{
		rsp.ResetFlag();
		switch (rsp.m_scout_level)
		{
		case 1:
			rsp.m_show_scout_desc = true;
			break;
		case 2:
			rsp.m_show_scout_desc = true;
			break;
		case 3:
			rsp.m_show_scout_desc = true;
			break;
		case 4:
			rsp.m_show_scout_desc = true;
			rsp.m_show_reinforce_troop = 1;
			break;
		case 5:
			rsp.m_show_scout_desc = true;
			rsp.m_show_reinforce_troop = 2;
			break;
		case 6:
			rsp.m_show_scout_desc = true;
			rsp.m_show_dragon = false;
			rsp.m_show_reinforce_troop = 2;
			rsp.m_show_knight = true;
			break;
		case 7:
			rsp.m_show_reinforce_troop = 2;
			rsp.m_show_scout_desc = true;
			rsp.m_show_dragon = false;
			rsp.m_show_knight = true;
			break;
		case 8:
			rsp.m_show_reinforce_troop = 3;
			rsp.m_show_scout_desc = true;
			rsp.m_show_dragon = false;
			rsp.m_show_knight = true;
			break;
		case 9:
			rsp.m_show_reinforce_troop = 3;
			rsp.m_show_scout_desc = true;
			rsp.m_show_dragon = true;
			rsp.m_show_knight = true;
			break;
		case 10:
			rsp.m_show_reinforce_troop = 3;
			rsp.m_show_dragon = true;
			rsp.m_show_knight = true;
			rsp.m_show_dragon_type = 2;
			break;
		}
	}

	/// <summary>
	/// Wild scouts never set the knight flag. Levels 9 and 10 show troops and dragon but no scout
	/// text.
	/// </summary>
	private static void UpdateWildScoutReportByScoutLevel(ref ReportParamScout rsp, ReportDetail rd)
	{
		rsp.ResetFlag();
		switch (rsp.m_scout_level)
		{
		case 1:
			rsp.m_show_scout_desc = true;
			break;
		case 2:
			rsp.m_show_scout_desc = true;
			break;
		case 3:
			rsp.m_show_scout_desc = true;
			break;
		case 4:
			rsp.m_show_scout_desc = true;
			rsp.m_show_troop_type = 1;
			break;
		case 5:
			rsp.m_show_scout_desc = true;
			rsp.m_show_troop_type = 2;
			break;
		case 6:
			rsp.m_show_scout_desc = true;
			rsp.m_show_troop_type = 2;
			rsp.m_show_dragon = false;
			break;
		case 7:
			rsp.m_show_scout_desc = true;
			rsp.m_show_troop_type = 2;
			rsp.m_show_dragon = false;
			break;
		case 8:
			rsp.m_show_scout_desc = true;
			rsp.m_show_troop_type = 3;
			rsp.m_show_dragon = false;
			break;
		case 9:
			rsp.m_show_troop_type = 3;
			rsp.m_show_dragon = true;
			break;
		case 10:
			rsp.m_show_troop_type = 3;
			rsp.m_show_dragon = true;
			break;
		}
		// An empty troop list hides troops whatever the level, and tile type 10 hides dragon and
		// resources.
		if (rsp.m_target_troop_list.Count == 0)
		{
			rsp.m_show_troop_type = 0;
		}
		if (rd.m_target_wild_tile_type == 10)
		{
			rsp.m_show_dragon = false;
			rsp.m_show_resource = false;
		}
	}

	/// <summary>
	/// Merges adjacent entries with the same id into one entry whose m_extra_str lists their
	/// levels. For example, (5, level 3), (5, level 4), (7, level 1) become id 5 with "3,4" and id
	/// 7 with "1". Only neighbours merge, so equal ids must sit together. The last group is added
	/// only when its id is positive, which also keeps an empty input from adding the -1 starting
	/// value.
	/// </summary>
	private static List<BuildingBasic> UpdateScoutBuildingList(List<BuildingBasic> in_list)
	{
		List<BuildingBasic> list = new List<BuildingBasic>();
		BuildingBasic item = default(BuildingBasic);
		item.m_id = -1;
		int i = 0;
		int count = in_list.Count;
		while (i < count)
		{
			if (item.m_id != in_list[i].m_id)
			{
				if (i != 0)
				{
					list.Add(item);
				}
				item = in_list[i];
				item.m_extra_str = item.m_level.ToString();
			}
			else
			{
				item.m_extra_str = item.m_extra_str + "," + in_list[i].m_level;
			}
			i++;
		}
		if (item.m_id > 0)
		{
			list.Add(item);
		}
		return list;
	}

	/// <summary>
	/// Light parse for reports without content. Only the reinforcement uid lists are filled, after
	/// being created empty. Invalid JSON returns before the lists are created.
	/// </summary>
	private static void ParseFakeAggressionParam(JSONObject aggr_json, ref ReportParamAggression rap)
	{
		if (!JSONObject.IsValid(aggr_json))
		{
			return;
		}
		try
		{
			rap.m_attacker_reinforce_uid_list = new List<int>();
			rap.m_defender_reinforce_uid_list = new List<int>();
			if (aggr_json.HasField("attacker_reinforce_uid"))
			{
				for (int i = 0; i < aggr_json["attacker_reinforce_uid"].list_count; i++)
				{
					rap.m_attacker_reinforce_uid_list.Add(aggr_json["attacker_reinforce_uid"][i].n1);
				}
			}
			if (aggr_json.HasField("defender_reinforce_uid"))
			{
				for (int j = 0; j < aggr_json["defender_reinforce_uid"].list_count; j++)
				{
					rap.m_defender_reinforce_uid_list.Add(aggr_json["defender_reinforce_uid"][j].n1);
				}
			}
		}
		catch (Exception ex)
		{
			if (ex != null && !string.IsNullOrEmpty(ex.Message))
			{
				Debuger.LogError(ex.Message);
			}
			else
			{
				Debuger.LogError("Exception null");
			}
		}
	}

	/// <summary>
	/// Full parse of an attack report. The attacker block fills the source side, the defender block
	/// the target side, and all_attacker and all_defender fill the totals. Resource shares are
	/// based on surviving carry load. Returns false on invalid input, on an invalid
	/// attacker_reinforce, or on any exception.
	/// </summary>
	private static bool ParseAggressionParam(JSONObject aggr_json, ref ReportParamAggression rap)
	{
		if (!JSONObject.IsValid(aggr_json))
		{
			return false;
		}
		try
		{
			rap.m_resource_list = DataUtil.ParseResourceList(aggr_json["resource"]);
			rap.m_reward_list = DataUtil.ParseRewardList(aggr_json["reward"]);
			rap.m_extra_reward_list = DataUtil.ParseRewardList(aggr_json["surprise"]);
			if (aggr_json.HasField("gem"))
			{
				rap.m_gems_num = aggr_json["gem"].n1;
			}
			// Series ids select alternate icons and names. Both default to 0 when
			// attacker_series_id is absent; defender_series_id is read only when
			// attacker_series_id is present.
			if (aggr_json.HasField("attacker_series_id"))
			{
				rap.m_source_icon_series = aggr_json["attacker_series_id"].n1;
				rap.m_target_icon_series = aggr_json["defender_series_id"].n1;
			}
			else
			{
				rap.m_source_icon_series = 0;
				rap.m_target_icon_series = 0;
			}
			if (aggr_json.HasField("attacker_avatar"))
			{
				rap.m_source_player_icon_name = DataUtil.GetIconName(ICON_TYPE.PLAYER, aggr_json["attacker_avatar"].n1);
				rap.m_target_player_icon_name = DataUtil.GetIconName(ICON_TYPE.PLAYER, aggr_json["defender_avatar"].n1);
			}
			else
			{
				rap.m_source_player_icon_name = DataUtil.GetIconName(ICON_TYPE.PLAYER, 0);
				rap.m_target_player_icon_name = DataUtil.GetIconName(ICON_TYPE.PLAYER, 0);
			}
			JSONObject jSONObject = aggr_json["attacker"];
			rap.m_source_troop_result = default(ReportWarTroopsResult);
			rap.m_source_troop_result.m_raw = ReportModel.ParseReportTroopList(jSONObject["rawtroop"], rap.m_source_icon_series);
			rap.m_source_troop_result.m_survive = ReportModel.ParseReportTroopList(jSONObject["lefttroop"], rap.m_source_icon_series);
			rap.m_source_troop_result.m_died = ReportModel.ParseReportTroopList(jSONObject["deadtroop"], rap.m_source_icon_series);
			rap.m_source_troop_result.m_wounded = ReportModel.ParseReportTroopList(jSONObject["woundedtroop"], rap.m_source_icon_series);
			// StatReportWarTroopsResult fills the totals and drops rows with no raw troops,
			// keeping the four lists aligned.
			rap.m_source_troop_result = ReportModel.StatReportWarTroopsResult(rap.m_source_troop_result);
			rap.m_source_knight = ReportModel.ParseReportKnight(jSONObject["knight"], rap.m_source_icon_series, false);
			rap.m_source_dragon = ReportModel.ParseReportDragon(jSONObject["dragon"], rap.m_source_icon_series, false);
			rap.m_source_dragon_status = (jSONObject["dragon_be_captured"].l == 1L);
			rap.m_source_troop_num = jSONObject["kill_troop_num"].l;
			rap.m_source_fort_num = jSONObject["kill_fort_num"].l;
			if (jSONObject.HasField("buff"))
			{
				rap.m_source_dragon_buff = ReportModel.ParseReportBuffList(jSONObject["buff"]["dragon"]);
				rap.m_source_research_buff = ReportModel.ParseReportBuffList(jSONObject["buff"]["research"]);
			}
			else
			{
				rap.m_source_dragon_buff = new List<BuffReward>();
				rap.m_source_research_buff = new List<BuffReward>();
			}
			if (jSONObject.HasField("troop_buff"))
			{
				rap.m_source_total_buff = ReportModel.ParseTroopCategoryBuff(jSONObject["troop_buff"]);
			}
			else
			{
				rap.m_source_total_buff = new List<ReportAttackTroopCategoryBuff>();
			}
			jSONObject = aggr_json["defender"];
			ReportWarTroopsResult rwtr;
			rwtr = new ReportWarTroopsResult();
			rwtr.m_raw = ReportModel.ParseReportCitywallList(jSONObject["rawfort"], rap.m_target_icon_series);
			rwtr.m_survive = ReportModel.ParseReportCitywallList(jSONObject["leftfort"], rap.m_target_icon_series);
			rwtr.m_died = ReportModel.ParseReportCitywallList(jSONObject["deadfort"], rap.m_target_icon_series);
			rwtr.m_wounded = ReportModel.ParseReportCitywallList(jSONObject["woundedfort"], rap.m_target_icon_series);
			rap.m_target_troop_result = default(ReportWarTroopsResult);
			rap.m_target_knight = ReportModel.ParseReportKnight(jSONObject["knight"], rap.m_target_icon_series, false);
			rap.m_target_troop_result.m_raw = ReportModel.ParseReportTroopList(jSONObject["rawtroop"], rap.m_target_icon_series);
			rap.m_target_troop_result.m_survive = ReportModel.ParseReportTroopList(jSONObject["lefttroop"], rap.m_target_icon_series);
			rap.m_target_troop_result.m_died = ReportModel.ParseReportTroopList(jSONObject["deadtroop"], rap.m_target_icon_series);
			rap.m_target_troop_result.m_wounded = ReportModel.ParseReportTroopList(jSONObject["woundedtroop"], rap.m_target_icon_series);
			// Defender forts are parsed once and appended after the troop rows, in all four lists
			// of both the target and the all-defender results. This keeps the row-by-index removal
			// in StatReportWarTroopsResult valid.
			rap.m_target_troop_result.m_raw.AddRange(rwtr.m_raw);
			rap.m_target_troop_result.m_survive.AddRange(rwtr.m_survive);
			rap.m_target_troop_result.m_died.AddRange(rwtr.m_died);
			rap.m_target_troop_result.m_wounded.AddRange(rwtr.m_wounded);
			rap.m_target_troop_result = ReportModel.StatReportWarTroopsResult(rap.m_target_troop_result);
			rap.m_target_dragon = ReportModel.ParseReportDragon(jSONObject["dragon"], rap.m_target_icon_series, false);
			rap.m_target_dragon_status = (jSONObject["dragon_be_captured"].l == 1L);
			rap.m_target_troop_num = jSONObject["kill_troop_num"].l;
			rap.m_target_fort_num = jSONObject["kill_fort_num"].l;
			if (jSONObject.HasField("buff"))
			{
				rap.m_target_dragon_buff = ReportModel.ParseReportBuffList(jSONObject["buff"]["dragon"]);
				rap.m_target_research_buff = ReportModel.ParseReportBuffList(jSONObject["buff"]["research"]);
			}
			else
			{
				rap.m_target_dragon_buff = new List<BuffReward>();
				rap.m_target_research_buff = new List<BuffReward>();
			}
			if (jSONObject.HasField("troop_buff"))
			{
				rap.m_target_total_buff = ReportModel.ParseTroopCategoryBuff(jSONObject["troop_buff"]);
			}
			else
			{
				rap.m_target_total_buff = new List<ReportAttackTroopCategoryBuff>();
			}
			jSONObject = aggr_json["all_attacker"];
			rap.m_attacker_troop_result = default(ReportWarTroopsResult);
			rap.m_attacker_troop_result.m_raw = ReportModel.ParseReportTroopList(jSONObject["rawtroop"], rap.m_source_icon_series);
			rap.m_attacker_troop_result.m_survive = ReportModel.ParseReportTroopList(jSONObject["lefttroop"], rap.m_source_icon_series);
			rap.m_attacker_troop_result.m_died = ReportModel.ParseReportTroopList(jSONObject["deadtroop"], rap.m_source_icon_series);
			rap.m_attacker_troop_result.m_wounded = ReportModel.ParseReportTroopList(jSONObject["woundedtroop"], rap.m_source_icon_series);
			rap.m_attacker_troop_result = ReportModel.StatReportWarTroopsResult(rap.m_attacker_troop_result);
			jSONObject = aggr_json["all_defender"];
			rap.m_defender_troop_result = default(ReportWarTroopsResult);
			rap.m_defender_troop_result.m_raw = ReportModel.ParseReportTroopList(jSONObject["rawtroop"], rap.m_target_icon_series);
			rap.m_defender_troop_result.m_survive = ReportModel.ParseReportTroopList(jSONObject["lefttroop"], rap.m_target_icon_series);
			rap.m_defender_troop_result.m_died = ReportModel.ParseReportTroopList(jSONObject["deadtroop"], rap.m_target_icon_series);
			rap.m_defender_troop_result.m_wounded = ReportModel.ParseReportTroopList(jSONObject["woundedtroop"], rap.m_target_icon_series);
			rap.m_defender_troop_result.m_raw.AddRange(rwtr.m_raw);
			rap.m_defender_troop_result.m_survive.AddRange(rwtr.m_survive);
			rap.m_defender_troop_result.m_died.AddRange(rwtr.m_died);
			rap.m_defender_troop_result.m_wounded.AddRange(rwtr.m_wounded);
			rap.m_defender_troop_result = ReportModel.StatReportWarTroopsResult(rap.m_defender_troop_result);
			// totalTroopLoad2 is the surviving load of all attackers. Each share is the looted
			// resources scaled by that side's own load over this total.
			int totalTroopLoad = DataUtil.GetTotalTroopLoad(rap.m_source_troop_result.m_survive);
			int totalTroopLoad2 = DataUtil.GetTotalTroopLoad(rap.m_attacker_troop_result.m_survive);
			rap.m_source_troop_result.m_resource = ReportModel.GetResourceListByLoad(totalTroopLoad, totalTroopLoad2, rap.m_resource_list);
			rap.m_helper_list = new List<ReportWarHelper>();
			if (aggr_json.HasField("defender_reinforce"))
			{
				JSONObject jSONObject2 = aggr_json["defender_reinforce"];
				for (int i = 0; i < jSONObject2.list_count; i++)
				{
					JSONObject jSONObject3 = jSONObject2[i];
					ReportWarHelper reportWarHelper = new ReportWarHelper();
					reportWarHelper.m_user_id = (int)jSONObject3["player_uid"].l;
					reportWarHelper.m_name = jSONObject3["player_name"].str;
					reportWarHelper.m_coord = CityModel.IdToCoord((int)jSONObject3["player_spos"].l);
					reportWarHelper.m_troop = default(ReportWarTroopsResult);
					reportWarHelper.m_troop.m_raw = ReportModel.ParseReportTroopList(jSONObject3["rawtroop"], rap.m_target_icon_series);
					reportWarHelper.m_troop.m_survive = ReportModel.ParseReportTroopList(jSONObject3["lefttroop"], rap.m_target_icon_series);
					reportWarHelper.m_troop.m_died = ReportModel.ParseReportTroopList(jSONObject3["deadtroop"], rap.m_target_icon_series);
					reportWarHelper.m_troop.m_wounded = ReportModel.ParseReportTroopList(jSONObject3["woundedtroop"], rap.m_target_icon_series);
					reportWarHelper.m_troop = ReportModel.StatReportWarTroopsResult(reportWarHelper.m_troop);
					reportWarHelper.m_kill_troop_num = jSONObject3["kill_troop_num"].l;
					reportWarHelper.m_kill_fort_num = jSONObject3["kill_fort_num"].l;
					int totalTroopLoad3 = DataUtil.GetTotalTroopLoad(reportWarHelper.m_troop.m_survive);
					// Defender helpers are also given a share, measured against the attacker
					// total.
					reportWarHelper.m_resource = ReportModel.GetResourceListByLoad(totalTroopLoad3, totalTroopLoad2, rap.m_resource_list);
					rap.m_helper_list.Add(reportWarHelper);
				}
			}
			rap.m_attacker_helper_list = new List<ReportWarHelper>();
			rap.m_attacker_reinforce_uid_list = new List<int>();
			if (aggr_json.HasField("attacker_reinforce"))
			{
				JSONObject jSONObject4 = aggr_json["attacker_reinforce"];
				if (!JSONObject.IsValid(jSONObject4))
				{
					return false;
				}
				for (int j = 0; j < jSONObject4.list_count; j++)
				{
					JSONObject jSONObject5 = jSONObject4[j];
					ReportWarHelper reportWarHelper2 = new ReportWarHelper();
					reportWarHelper2.m_user_id = (int)jSONObject5["player_uid"].l;
					reportWarHelper2.m_name = jSONObject5["player_name"].str;
					reportWarHelper2.m_coord = CityModel.IdToCoord((int)jSONObject5["player_spos"].l);
					reportWarHelper2.m_troop = default(ReportWarTroopsResult);
					reportWarHelper2.m_troop.m_raw = ReportModel.ParseReportTroopList(jSONObject5["rawtroop"], rap.m_source_icon_series);
					reportWarHelper2.m_troop.m_survive = ReportModel.ParseReportTroopList(jSONObject5["lefttroop"], rap.m_source_icon_series);
					reportWarHelper2.m_troop.m_died = ReportModel.ParseReportTroopList(jSONObject5["deadtroop"], rap.m_source_icon_series);
					reportWarHelper2.m_troop.m_wounded = ReportModel.ParseReportTroopList(jSONObject5["woundedtroop"], rap.m_source_icon_series);
					reportWarHelper2.m_troop = ReportModel.StatReportWarTroopsResult(reportWarHelper2.m_troop);
					reportWarHelper2.m_kill_troop_num = jSONObject5["kill_troop_num"].l;
					reportWarHelper2.m_kill_fort_num = jSONObject5["kill_fort_num"].l;
					int totalTroopLoad4 = DataUtil.GetTotalTroopLoad(reportWarHelper2.m_troop.m_survive);
					reportWarHelper2.m_resource = ReportModel.GetResourceListByLoad(totalTroopLoad4, totalTroopLoad2, rap.m_resource_list);
					rap.m_attacker_helper_list.Add(reportWarHelper2);
					// The uid list mirrors the attacker helpers and is what SetShareReportCategory
					// checks for rally types.
					rap.m_attacker_reinforce_uid_list.Add(reportWarHelper2.m_user_id);
				}
			}
			return true;
		}
		catch (Exception ex)
		{
			if (ex != null && !string.IsNullOrEmpty(ex.Message))
			{
				Debuger.LogError(ex.Message);
			}
			else
			{
				Debuger.LogError("Exception null");
			}
			return false;
		}
	}

	/// <summary>
	/// Parses a dragon fight. The reward array fills two separate lists. drop_effect and
	/// reward_rate run parallel to the rewards and may be shorter: a missing rate counts as 100 and
	/// a missing flag as false. Rewards are then grouped by rate. For example, rewards A, B, C with
	/// rates 50 and 100 give 50 → A and 100 → B, C.
	/// </summary>
	private static bool ParseDragonAttackParam(JSONObject dragon_attack_json, int attacker_uid, ref ReportParamDragonAttack rpha)
	{
		if (!JSONObject.IsValid(dragon_attack_json))
		{
			return false;
		}
		try
		{
			if (dragon_attack_json.HasField("reward"))
			{
				rpha.m_reward_list = DataUtil.ParseRewardList(dragon_attack_json["reward"]);
				rpha.m_challenger_reward_list = DataUtil.ParseRewardList(dragon_attack_json["reward"]);
			}
			else
			{
				rpha.m_reward_list = new List<Reward>();
				rpha.m_challenger_reward_list = new List<Reward>();
			}
			rpha.m_is_special_reward_list = new List<bool>();
			if (dragon_attack_json.HasField("drop_effect"))
			{
				for (int i = 0; i < dragon_attack_json["drop_effect"].list_count; i++)
				{
					rpha.m_is_special_reward_list.Add(dragon_attack_json["drop_effect"][i].n1 > 0);
				}
			}
			rpha.m_reward_rate_list = new List<int>();
			if (dragon_attack_json.HasField("reward_rate"))
			{
				for (int j = 0; j < dragon_attack_json["reward_rate"].list_count; j++)
				{
					rpha.m_reward_rate_list.Add(dragon_attack_json["reward_rate"][j].n1);
				}
			}
			if (dragon_attack_json.HasField("surprise"))
			{
				rpha.m_extra_list = DataUtil.ParseRewardList(dragon_attack_json["surprise"]);
			}
			else
			{
				rpha.m_extra_list = new List<Reward>();
			}
			if (dragon_attack_json.HasField("kill_notice_owner"))
			{
				if (dragon_attack_json["kill_notice_owner"].n1 != 0)
				{
					rpha.m_is_challenger_report = true;
				}
				else
				{
					rpha.m_is_challenger_report = false;
				}
			}
			else
			{
				rpha.m_is_challenger_report = false;
			}
			if (dragon_attack_json.HasField("attacker"))
			{
				JSONObject jSONObject = dragon_attack_json["attacker"];
				rpha.m_dragon = ReportModel.ParseReportDragon(jSONObject["dragon"], 0, true);
				rpha.m_dragon_attack_info = ReportModel.ParseDragonAttackInfo(jSONObject["info"]);
			}
			else
			{
				rpha.m_dragon = default(ReportDragon);
				rpha.m_dragon_attack_info = default(DragonAttackInfo);
			}
			if (dragon_attack_json.HasField("defender"))
			{
				rpha.m_monster = ReportModel.ParseReportMonster(dragon_attack_json["defender"]);
			}
			else
			{
				rpha.m_monster = default(ReportMonster);
			}
			rpha.m_show_combo_effect = true;
			rpha.m_cur_bonus = 0f;
			if (rpha.m_dragon_attack_info.m_combo_level > 0)
			{
				rpha.m_cur_bonus = HeroSkillModel.GetHeroComboEffect(rpha.m_dragon_attack_info.m_combo_level);
			}
			// The next combo level wraps after the maximum: (level + 1) mod (max + 1). With max 3,
			// level 2 gives 3 and a bonus, while level 3 gives 0 and no bonus.
			int num = (rpha.m_dragon_attack_info.m_combo_level + 1) % (rpha.m_dragon_attack_info.m_max_combo_num + 1);
			rpha.m_next_bonus = 0f;
			if (num > 0)
			{
				rpha.m_next_bonus = HeroSkillModel.GetHeroComboEffect(num);
			}
			rpha.m_reward_list_dic = new Dictionary<int, List<DragonAttackRewardItem>>();
			for (int k = 0; k < rpha.m_reward_list.Count; k++)
			{
				DragonAttackRewardItem dragonAttackRewardItem = new DragonAttackRewardItem();
				Reward reward = rpha.m_reward_list[k];
				int num2 = 100;
				bool flag = false;
				if (rpha.m_is_special_reward_list.Count > k)
				{
					flag = rpha.m_is_special_reward_list[k];
				}
				if (rpha.m_reward_rate_list.Count > k)
				{
					num2 = rpha.m_reward_rate_list[k];
				}
				dragonAttackRewardItem.m_reward = reward;
				dragonAttackRewardItem.m_reward_rate = num2;
				dragonAttackRewardItem.m_is_drop_effect = flag;
				if (!rpha.m_reward_list_dic.ContainsKey(dragonAttackRewardItem.m_reward_rate))
				{
					List<DragonAttackRewardItem> value = new List<DragonAttackRewardItem>();
					rpha.m_reward_list_dic.Add(dragonAttackRewardItem.m_reward_rate, value);
				}
				rpha.m_reward_list_dic[dragonAttackRewardItem.m_reward_rate].Add(dragonAttackRewardItem);
			}
		}
		catch (Exception ex)
		{
			if (ex != null && !string.IsNullOrEmpty(ex.Message))
			{
				Debuger.LogError(ex.Message);
			}
			else
			{
				Debuger.LogError("Exception null");
			}
			return false;
		}
		return true;
	}

	/// <summary>
	/// Parses the captor, an optional rescuer, the ransom and the dragon list. The player is the
	/// captor when the captor's uid is theirs. dragon_list keys are numeric strings read with
	/// int.Parse; a non-numeric key throws, and the method returns false.
	/// </summary>
	private static bool ParseDragonDispose(JSONObject dragon_dispose_json, ref ReportParamDragonDispose rhd)
	{
		if (!JSONObject.IsValid(dragon_dispose_json))
		{
			return false;
		}
		try
		{
			ReportParamPlayerDragon reportParamPlayerDragon = ReportModel.ParsePlayerDragon(dragon_dispose_json["captor"]);
			rhd.m_captor = reportParamPlayerDragon;
			if (reportParamPlayerDragon.m_uid == (long)UserData.GetUserId())
			{
				rhd.m_is_captor = true;
			}
			if (dragon_dispose_json.HasField("saver"))
			{
				ReportParamPlayerDragon rescue = ReportModel.ParsePlayerDragon(dragon_dispose_json["saver"]);
				rhd.m_rescue = rescue;
			}
			if (dragon_dispose_json.HasField("ransom_info"))
			{
				rhd.m_total_ransom = dragon_dispose_json["ransom_info"]["total_ransom"].l;
				rhd.m_ransom_tax_rate = dragon_dispose_json["ransom_info"]["tax_rate"].l;
			}
			if (dragon_dispose_json.HasField("dragon_list"))
			{
				Dictionary<int, ReportParamCaptorDragon> dictionary = new Dictionary<int, ReportParamCaptorDragon>();
				dragon_dispose_json = dragon_dispose_json["dragon_list"];
				JSONObject jSONObject = null;
				BetterList<string> keys = dragon_dispose_json.keys;
				int i = 0;
				int keys_count = dragon_dispose_json.keys_count;
				while (i < keys_count)
				{
					string key = keys[i];
					int key2 = int.Parse(key);
					jSONObject = dragon_dispose_json[key];
					ReportParamCaptorDragon value = default(ReportParamCaptorDragon);
					value.m_alnick = jSONObject["al_nick"].str;
					value.m_name = jSONObject["uname"].str;
					value.m_dragon_lv = (int)jSONObject["dragon_lv"].l;
					value.m_dragon_name = jSONObject["dragon_name"].str;
					if (jSONObject.HasField("ksid"))
					{
						value.m_ksid = jSONObject["ksid"].n1;
					}
					else
					{
						value.m_ksid = UserData.GetKindomId();
					}
					if (jSONObject.HasField("dragon_ransom"))
					{
						value.m_dragon_ransom = jSONObject["dragon_ransom"].l;
					}
					else
					{
						value.m_dragon_ransom = 0L;
					}
					dictionary.Add(key2, value);
					i++;
				}
				rhd.m_dragon_hash = dictionary;
			}
		}
		catch (Exception ex)
		{
			if (ex != null && !string.IsNullOrEmpty(ex.Message))
			{
				Debuger.LogError(ex.Message);
			}
			else
			{
				Debuger.LogError("Exception null");
			}
			return false;
		}
		return true;
	}

	/// <summary>
	/// Invalid JSON gives a default value. ksid falls back to the player's kingdom.
	/// </summary>
	private static ReportParamPlayerDragon ParsePlayerDragon(JSONObject player_json)
	{
		ReportParamPlayerDragon result = default(ReportParamPlayerDragon);
		if (!JSONObject.IsValid(player_json))
		{
			return result;
		}
		result.m_uid = player_json["uid"].l;
		result.m_alnick = player_json["al_nick"].str;
		result.m_name = player_json["uname"].str;
		if (player_json.HasField("ksid"))
		{
			result.m_ksid = player_json["ksid"].n1;
		}
		else
		{
			result.m_ksid = UserData.GetKindomId();
		}
		return result;
	}

	/// <summary>
	/// last_time is stored after a cast to int.
	/// </summary>
	private static bool ParseThroneStateParam(JSONObject throne_json, ref ReportParamThroneState rpts)
	{
		if (!JSONObject.IsValid(throne_json))
		{
			return false;
		}
		try
		{
			rpts.m_time = (int)throne_json["last_time"].l;
		}
		catch (Exception ex)
		{
			if (ex != null && !string.IsNullOrEmpty(ex.Message))
			{
				Debuger.LogError(ex.Message);
			}
			else
			{
				Debuger.LogError("Exception null");
			}
			return false;
		}
		return true;
	}

	/// <summary>
	/// Reads the attacker block. The dragon counts as present when its level is above 0. The knight
	/// flag is copied from the parsed knight when its id is 0 or more. Troops are optional.
	/// </summary>
	private static bool ParseCampParam(JSONObject camp_json, ref ReportParamCamp rpc)
	{
		if (!JSONObject.IsValid(camp_json))
		{
			return false;
		}
		try
		{
			camp_json = camp_json["attacker"];
			if (camp_json.HasField("dragon"))
			{
				rpc.m_dragon = ReportModel.ParseReportDragon(camp_json["dragon"], 0, false);
				if (rpc.m_dragon.m_level > 0)
				{
					rpc.m_has_dragon = true;
				}
				else
				{
					rpc.m_has_dragon = false;
				}
			}
			else
			{
				rpc.m_has_dragon = false;
				rpc.m_dragon = default(ReportDragon);
			}
			if (camp_json.HasField("knight"))
			{
				rpc.m_knight = ReportModel.ParseReportKnight(camp_json["knight"], 0, false);
				if (rpc.m_knight.m_id >= 0)
				{
					rpc.m_has_knight = rpc.m_knight.m_has_knight;
				}
			}
			else
			{
				rpc.m_has_knight = false;
				rpc.m_knight = default(ReportKnight);
			}
			if (camp_json.HasField("lefttroop"))
			{
				rpc.m_troop = DataUtil.ParseTroopList(camp_json["lefttroop"], 0);
			}
		}
		catch (Exception ex)
		{
			if (ex != null && !string.IsNullOrEmpty(ex.Message))
			{
				Debuger.LogError(ex.Message);
			}
			else
			{
				Debuger.LogError("Exception null");
			}
			return false;
		}
		return true;
	}

	/// <summary>
	/// This method performs no validity check; exceptions reach the handler in ParseReportDetail.
	/// Exactly five tax_resource values are read, in order. King info and tax rank are optional,
	/// and without ksid the player's own kingdom and server are used.
	/// </summary>
	private static void ParseTaxParam(JSONObject tax_json, ref ReportParamTax rpt)
	{
		if (tax_json.HasField("king_info"))
		{
			rpt.m_king_uid = tax_json["king_info"]["uid"].l;
			rpt.m_king_avatar = tax_json["king_info"]["avatar"].n1;
			rpt.m_king_vip_level = tax_json["king_info"]["vip_level"].n1;
			rpt.m_king_name = tax_json["king_info"]["uname"].str;
			rpt.m_king_alnick = tax_json["king_info"]["alnick"].str;
			rpt.m_king_pos = tax_json["king_info"]["city_pos"].n1;
			if (tax_json["king_info"].HasField("ksid"))
			{
				rpt.m_ksid = tax_json["king_info"]["ksid"].n1;
				rpt.m_sid = tax_json["king_info"]["sid"].n1;
				rpt.m_throne_sid = tax_json["king_info"]["throne_sid"].n1;
			}
			else
			{
				rpt.m_ksid = UserData.GetKindomId();
				rpt.m_sid = UserData.GetServerId();
				rpt.m_throne_sid = UserData.GetServerId();
			}
		}
		List<long> list = new List<long>();
		for (int i = 0; i < 5; i++)
		{
			list.Add(tax_json["tax_resource"][i].l);
		}
		rpt.m_resource_list = list;
		List<TaxRank> list2 = new List<TaxRank>();
		if (tax_json.HasField("tax_rank"))
		{
			for (int j = 0; j < tax_json["tax_rank"].list_count; j++)
			{
				TaxRank item = default(TaxRank);
				item.m_uid = (int)tax_json["tax_rank"][j]["uid"].l;
				item.m_al_nick = tax_json["tax_rank"][j]["alnick"].str;
				item.m_uname = tax_json["tax_rank"][j]["uname"].str;
				item.m_gold_num = tax_json["tax_rank"][j]["gold_num"].l;
				list2.Add(item);
			}
		}
		rpt.m_tax_rank_list = list2;
	}

	/// <summary>
	/// Reads the visit result flag (1 means success), both reward amounts and both avatars.
	/// </summary>
	private static bool ParseVisitParam(JSONObject visit_json, ref ReportParamVisit rpv)
	{
		if (!JSONObject.IsValid(visit_json))
		{
			return false;
		}
		try
		{
			rpv.m_visit_result = ((int)visit_json["visit_result"].l == 1);
			rpv.m_source_reward_num = (int)visit_json["source_reward_num"].l;
			rpv.m_target_reward_num = (int)visit_json["target_reward_num"].l;
			rpv.m_source_avatar = (int)visit_json["source_avatar"].l;
			rpv.m_target_avatar = (int)visit_json["target_avatar"].l;
		}
		catch (Exception ex)
		{
			if (ex != null && !string.IsNullOrEmpty(ex.Message))
			{
				Debuger.LogError(ex.Message);
			}
			else
			{
				Debuger.LogError("Exception null");
			}
			return false;
		}
		return true;
	}

	/// <summary>
	/// item_id is required. expire_time and reason are optional and keep their prior values when
	/// absent.
	/// </summary>
	private static bool ParsePeaceTimeParam(JSONObject pt_json, ref ReportParamPeaceTime rpp)
	{
		if (!JSONObject.IsValid(pt_json))
		{
			return false;
		}
		try
		{
			rpp.m_item_id = pt_json["item_id"].n1;
			if (pt_json.HasField("expire_time"))
			{
				rpp.m_expire_time = pt_json["expire_time"].l;
			}
			if (pt_json.HasField("reason"))
			{
				rpp.m_reason_type = pt_json["reason"].n1;
			}
		}
		catch (Exception ex)
		{
			if (ex != null && !string.IsNullOrEmpty(ex.Message))
			{
				Debuger.LogError(ex.Message);
			}
			else
			{
				Debuger.LogError("Exception null");
			}
			return false;
		}
		return true;
	}

	/// <summary>
	/// Each key is a REPORT_TROOP_CATEGORY name read with Enum.Parse, which throws on an unknown
	/// name. The list is sorted by category.
	/// </summary>
	private static List<ReportAttackTroopCategoryBuff> ParseTroopCategoryBuff(JSONObject buff_json)
	{
		List<ReportAttackTroopCategoryBuff> list = new List<ReportAttackTroopCategoryBuff>();
		BetterList<string> keys = buff_json.keys;
		int i = 0;
		int keys_count = buff_json.keys_count;
		while (i < keys_count)
		{
			ReportAttackTroopCategoryBuff item = default(ReportAttackTroopCategoryBuff);
			string value = keys[i];
			REPORT_TROOP_CATEGORY category = (REPORT_TROOP_CATEGORY)((int)Enum.Parse(typeof(REPORT_TROOP_CATEGORY), value));
			item.m_category = category;
			item.m_buff_category_list = ReportModel.ParseCategoryDetailBuff(buff_json[value]);
			list.Add(item);
			i++;
		}
		list.Sort((ReportAttackTroopCategoryBuff x, ReportAttackTroopCategoryBuff y) => x.m_category.CompareTo(y.m_category));
		return list;
	}

	/// <summary>
	/// Reads the four TROOP_BUFF_CATEGORY values 0 to 3, using their names as keys. The name round
	/// trip yields the same category as the index.
	/// </summary>
	private static List<ReportAttackCategoryBuff> ParseCategoryDetailBuff(JSONObject buff_json)
	{
		List<ReportAttackCategoryBuff> list = new List<ReportAttackCategoryBuff>();
		for (int i = 0; i < 4; i++)
		{
			ReportAttackCategoryBuff item = default(ReportAttackCategoryBuff);
			string value = ((TROOP_BUFF_CATEGORY)i).ToString();
			TROOP_BUFF_CATEGORY category = (TROOP_BUFF_CATEGORY)((int)Enum.Parse(typeof(TROOP_BUFF_CATEGORY), value));
			item.m_category = category;
			List<int> list2 = new List<int>();
			int j = 0;
			int list_count = buff_json[value].list_count;
			while (j < list_count)
			{
				list2.Add(buff_json[value][j].n1);
				j++;
			}
			item.m_buff_val_list = list2;
			list.Add(item);
		}
		return list;
	}

	/// <summary>
	/// Each item is an [id, value] pair resolved through BuffInfoModel.
	/// </summary>
	private static List<BuffReward> ParseReportBuffList(JSONObject json_list)
	{
		List<BuffReward> list = new List<BuffReward>();
		int i = 0;
		int list_count = json_list.list_count;
		while (i < list_count)
		{
			BuffReward buffRewardInfo = BuffInfoModel.GetBuffRewardInfo(json_list[i][0].n1, json_list[i][1].n1);
			list.Add(buffRewardInfo);
			i++;
		}
		return list;
	}

	/// <summary>
	/// Array position is the troop id, and only as many entries as the troop table holds are read.
	/// Stats come from the troop table. Names come from the label table, with series*1000+id as
	/// fallback text; for example, series 2, id 7 gives 2007. The result is ordered by
	/// DataUtil.SortTroop.
	/// </summary>
	private static List<TroopSize> ParseReportTroopList(JSONObject json_list, int series = 0)
	{
		List<TroopSize> list = new List<TroopSize>();
		List<GameBaseData.Troop> troopList = GameData.GetTroopList();
		if (JSONObject.IsValid(json_list) && json_list.type == JSONObject.Type.ARRAY)
		{
			int num = Mathf.Min(json_list.list_count, troopList.Count);
			for (int i = 0; i < num; i++)
			{
				TroopSize item = default(TroopSize);
				item.m_id = i;
				item.m_num = (int)json_list[i].l;
				item.m_force = troopList[i].a.a9;
				item.m_tier = troopList[i].a.a6;
				item.m_ethnicity = troopList[i].a.a23;
				item.m_category = troopList[i].a.a5;
				if (series == 0)
				{
					item.m_icon_name = DataUtil.GetIconName(ICON_TYPE.TROOP, item.m_id);
				}
				else
				{
					item.m_icon_name = DataUtil.GetSeriesIconName(ICON_TYPE.EVIL_TROOP, series, item.m_id);
				}
				DocmBaseData.Troop troop = default(DocmBaseData.Troop);
				if (!DocmData.TryGetTroopById(item.m_id, ref troop))
				{
					troop.name = (series * 1000 + item.m_id).ToString();
				}
				item.m_name = troop.name;
				item.m_display_order = troopList[i].a.a16;
				item.m_troop_type = 0;
				list.Add(item);
			}
			DataUtil.SortTroop(ref list);
		}
		return list;
	}

	/// <summary>
	/// Same as the troop list, but for forts from the fort table, with an empty name as fallback,
	/// troop type 1, and DataUtil.SortTrap ordering.
	/// </summary>
	private static List<TroopSize> ParseReportCitywallList(JSONObject json_list, int series = 0)
	{
		List<TroopSize> list = new List<TroopSize>();
		List<GameBaseData.Fort> fortList = GameData.GetFortList();
		if (JSONObject.IsValid(json_list) && json_list.type == JSONObject.Type.ARRAY)
		{
			int num = Mathf.Min(json_list.list_count, fortList.Count);
			for (int i = 0; i < num; i++)
			{
				TroopSize item = default(TroopSize);
				item.m_id = i;
				item.m_num = (int)json_list[i].l;
				item.m_force = fortList[i].a.a9;
				if (series == 0)
				{
					item.m_icon_name = DataUtil.GetIconName(ICON_TYPE.CITY_WALL, item.m_id);
				}
				else
				{
					item.m_icon_name = DataUtil.GetSeriesIconName(ICON_TYPE.EVIL_FORT, series, item.m_id);
				}
				item.m_tier = fortList[i].a.a6;
				item.m_category = fortList[i].a.a5;
				item.m_ethnicity = fortList[i].a.a23;
				DocmBaseData.Fort fort = default(DocmBaseData.Fort);
				if (!DocmData.TryFortById(item.m_id, ref fort))
				{
					fort.name = string.Empty;
				}
				item.m_name = fort.name;
				item.m_display_order = fortList[i].a.a16;
				item.m_troop_type = 1;
				list.Add(item);
			}
			DataUtil.SortTrap(ref list);
		}
		return list;
	}

	/// <summary>
	/// Copies each row with its count set to 0, keeping ids and order.
	/// </summary>
	private static List<TroopSize> ProduceClearTroopList(List<TroopSize> ts_list)
	{
		List<TroopSize> list = new List<TroopSize>();
		int i = 0;
		int count = ts_list.Count;
		while (i < count)
		{
			TroopSize item = ts_list[i];
			item.m_num = 0;
			list.Add(item);
			i++;
		}
		return list;
	}

	/// <summary>
	/// One zero-count row per troop in the table, sorted the same way as parsed troop lists.
	/// </summary>
	private static List<TroopSize> ProduceEmptyTroopList()
	{
		List<TroopSize> list = new List<TroopSize>();
		List<GameBaseData.Troop> troopList = GameData.GetTroopList();
		int count = troopList.Count;
		for (int i = 0; i < count; i++)
		{
			TroopSize item = default(TroopSize);
			item.m_id = i;
			item.m_num = 0;
			item.m_force = troopList[i].a.a9;
			item.m_icon_name = DataUtil.GetIconName(ICON_TYPE.TROOP, item.m_id);
			item.m_tier = troopList[i].a.a6;
			item.m_ethnicity = troopList[i].a.a23;
			item.m_category = troopList[i].a.a5;
			DocmBaseData.Troop troop = default(DocmBaseData.Troop);
			if (!DocmData.TryGetTroopById(item.m_id, ref troop))
			{
				troop.name = item.m_id.ToString();
			}
			item.m_name = troop.name;
			item.m_display_order = troopList[i].a.a16;
			list.Add(item);
		}
		DataUtil.SortTroop(ref list);
		return list;
	}

	/// <summary>
	/// Fills the totals for each list, and the force lost as dead plus wounded force. It then
	/// removes every row whose raw count is 0 from all four lists at the same index. The lists must
	/// have the same length and order; walking backward keeps the indices valid. For example, raw
	/// counts 10, 0, 5 leave two rows.
	/// </summary>
	private static ReportWarTroopsResult StatReportWarTroopsResult(ReportWarTroopsResult rwtr)
	{
		rwtr.m_raw_num = DataUtil.GetTotalTroopNum(rwtr.m_raw);
		rwtr.m_survive_num = DataUtil.GetTotalTroopNum(rwtr.m_survive);
		rwtr.m_died_num = DataUtil.GetTotalTroopNum(rwtr.m_died);
		rwtr.m_wounded_num = DataUtil.GetTotalTroopNum(rwtr.m_wounded);
		rwtr.m_force_diff = DataUtil.GetTotalTroopForce(rwtr.m_died);
		rwtr.m_force_diff += DataUtil.GetTotalTroopForce(rwtr.m_wounded);
		int num = rwtr.m_raw.Count;
		num--;
		while (num >= 0)
		{
			if (rwtr.m_raw[num].m_num == 0)
			{
				rwtr.m_raw.RemoveAt(num);
				rwtr.m_survive.RemoveAt(num);
				rwtr.m_died.RemoveAt(num);
				rwtr.m_wounded.RemoveAt(num);
			}
			num--;
		}
		return rwtr;
	}

	/// <summary>
	/// knight_json is [id, level, added exp, position]; a level of 0 or below leaves m_has_knight
	/// false. Names use the key series*1000+id, e.g. series 3, id 12 gives 3012. Position is forced
	/// to 2 for series knights or when force_add is set. Otherwise it comes from index 3 when
	/// present, or defaults to 2.
	/// </summary>
	private static ReportKnight ParseReportKnight(JSONObject knight_json, int series = 0, bool force_add = false)
	{
		ReportKnight result = default(ReportKnight);
		result.m_has_knight = false;
		if (JSONObject.IsValid(knight_json))
		{
			result.m_level = (int)knight_json[1].l;
			if (result.m_level > 0)
			{
				result.m_id = (int)knight_json[0].l;
				DocmBaseData.Knight knight = default(DocmBaseData.Knight);
				int key = series * 1000 + result.m_id;
				if (!DocmData.TryKnightById(key, ref knight))
				{
					knight.name = key.ToString();
				}
				result.m_name = knight.name;
				if (series == 0)
				{
					result.m_icon_name = DataUtil.GetIconName(ICON_TYPE.KNIGHT_ICON_BIG, result.m_id);
				}
				else
				{
					result.m_icon_name = DataUtil.GetSeriesIconName(ICON_TYPE.EVIL_KNIGHT, series, result.m_id);
				}
				result.m_add_exp = (int)knight_json[2].l;
				result.m_has_knight = true;
				if (result.m_level == KnightModel.GetKnightMaxLevel())
				{
					result.m_max_level = true;
				}
				else
				{
					result.m_max_level = false;
				}
				if (series != 0 || force_add)
				{
					result.m_knight_pos = 2;
				}
				else if (knight_json.list_count > 3)
				{
					result.m_knight_pos = knight_json[3].n1;
				}
				else
				{
					result.m_knight_pos = 2;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// dragon_json starts [name, level, ?, added exp]. In a fight, index 4 is the total exp, 5 the
	/// id and 6 the multiplier. Otherwise, 4 is the id and 5 the multiplier. A level of 0 means no
	/// dragon.
	/// </summary>
	private static ReportDragon ParseReportDragon(JSONObject dragon_json, int series = 0, bool is_dragon_attack = false)
	{
		ReportDragon result = default(ReportDragon);
		result.m_has_dragon = false;
		result.m_max_level = false;
		result.m_lv_up = false;
		if (JSONObject.IsValid(dragon_json))
		{
			result.m_level = (int)dragon_json[1].l;
			long num = 0L;
			int level = result.m_level;
			if (level == 0)
			{
				result.m_has_dragon = false;
				return result;
			}
			if (is_dragon_attack)
			{
				num = dragon_json[4].l;
				if (dragon_json.list_count >= 7)
				{
					result.m_exp_mutli = dragon_json[6].n1;
				}
			}
			else if (dragon_json.list_count >= 6)
			{
				result.m_exp_mutli = dragon_json[5].n1;
			}
			// Raises m_level while the total exp reaches each level's threshold; outside fights,
			// num is 0. For example, level 3 with exp 500 and thresholds of 300, 450 and 700 for
			// levels 3 to 5 gives level 4, and in a fight a current exp of 50.
			while (num >= DragonModel.GetDragonLevelExp(level))
			{
				result.m_level = level;
				level++;
			}
			if (result.m_level > 0)
			{
				result.m_has_dragon = true;
				if (is_dragon_attack)
				{
					if (dragon_json.list_count >= 6)
					{
						result.m_id = dragon_json[5].n1;
					}
					else
					{
						result.m_id = 0;
					}
				}
				else if (dragon_json.list_count >= 5)
				{
					result.m_id = dragon_json[4].n1;
				}
				else
				{
					result.m_id = 0;
				}
				if (series == 0)
				{
					result.m_icon_name = DataUtil.GetIconName(ICON_TYPE.DRAGON_SMALL, result.m_id);
					result.m_name = dragon_json[0].str;
				}
				else
				{
					result.m_icon_name = DataUtil.GetSeriesIconName(ICON_TYPE.EVIL_DRAGON, series, result.m_id);
					string text = string.Empty;
					int key = series * 1000 + result.m_id;
					if (!DocmData.TryDragonById(key, ref text))
					{
						text = key.ToString();
					}
					result.m_name = text;
				}
				if (dragon_json.list_count > 3)
				{
					result.m_add_exp = (int)dragon_json[3].l;
				}
				else
				{
					result.m_add_exp = 0;
				}
				if (is_dragon_attack)
				{
					result.m_cur_exp = num - DragonModel.GetDragonLevelExp(result.m_level);
				}
				int totalBuff = BuffModel.GetTotalBuff(195, true);
				if (result.m_level >= totalBuff)
				{
					result.m_max_level = true;
				}
				// lv_up is set when the added exp exceeds the current exp. Outside fights the
				// current exp stays 0, so any positive added exp counts.
				if (result.m_cur_exp < result.m_add_exp && result.m_add_exp != 0)
				{
					result.m_lv_up = true;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// attack_info indexes: 0 normal hits, 1 crits, 2 current combo, 3 max combo. Indexes 4 to 6
	/// are percentages stored times 100 and divided with integer division, e.g. 2550 becomes 25.
	/// </summary>
	private static DragonAttackInfo ParseDragonAttackInfo(JSONObject dragon_info_json)
	{
		DragonAttackInfo result = default(DragonAttackInfo);
		if (JSONObject.IsValid(dragon_info_json))
		{
			result.m_normal_attack_num = (int)dragon_info_json["attack_info"][0].l;
			result.m_crit_attack_num = dragon_info_json["attack_info"][1].n1;
			result.m_cur_combo_num = (int)dragon_info_json["attack_info"][2].l;
			result.m_max_combo_num = (int)dragon_info_json["attack_info"][3].l;
			result.m_cur_combo_attack_percent = (int)dragon_info_json["attack_info"][4].l;
			result.m_cur_combo_attack_percent /= 100;
			result.m_next_combo_attack_percent = (int)dragon_info_json["attack_info"][5].l;
			result.m_next_combo_attack_percent /= 100;
			result.m_cur_al_combo_attack_percent = (int)dragon_info_json["attack_info"][6].l;
			result.m_cur_al_combo_attack_percent /= 100;
			if (result.m_crit_attack_num > 0)
			{
				result.m_is_crit = true;
			}
		}
		return result;
	}

	/// <summary>
	/// The monster array is [wild id, level, total hp, defense, current hp, lost hp].
	/// m_loss_hp_percent is current hp over total hp, e.g. 300 of 1200 gives 0.25. The icon is set
	/// from the wild id even when the monster entry is missing, in which case id 0 is used.
	/// </summary>
	private static ReportMonster ParseReportMonster(JSONObject defense_json)
	{
		ReportMonster result = default(ReportMonster);
		if (JSONObject.IsValid(defense_json))
		{
			JSONObject jSONObject = defense_json["monster"];
			if (JSONObject.IsValid(jSONObject))
			{
				result.m_wild_id = (int)jSONObject[0].l;
				result.m_level = (int)jSONObject[1].l;
				result.m_total_hp = (int)jSONObject[2].l;
				result.m_defense = (int)jSONObject[3].l;
				result.m_current_hp = (int)jSONObject[4].l;
				result.m_loss_hp = (int)jSONObject[5].l;
				result.m_loss_hp_percent = 1f * (float)result.m_current_hp / (float)result.m_total_hp;
			}
			result.m_icon_name = DataUtil.GetIconName(ICON_TYPE.WILD, result.m_wild_id);
		}
		return result;
	}

	/// <summary>
	/// Each buff is [id, value*100], so 1250 becomes 12.5. Buff 201 uses its description as its
	/// name. The list is sorted by display order.
	/// </summary>
	private static List<ReportBuff> ParseReportBuff(JSONObject buffs_json)
	{
		List<ReportBuff> list = new List<ReportBuff>();
		if (JSONObject.IsValid(buffs_json))
		{
			int i = 0;
			int list_count = buffs_json.list_count;
			while (i < list_count)
			{
				ReportBuff item = default(ReportBuff);
				item.m_id = (int)buffs_json[i][0].l;
				item.m_bouns = (float)buffs_json[i][1].l / 100f;
				item.m_type = BuffInfoModel.GetBuffRewardTypeById(item.m_id);
				if (item.m_id == 201)
				{
					item.m_name = BuffInfoModel.GetBuffDesc(item.m_id);
				}
				else
				{
					item.m_name = BuffInfoModel.GetBuffName(item.m_id);
				}
				item.m_icon_name = DataUtil.GetIconName(ICON_TYPE.BUFF_INFO, item.m_id);
				item.m_display_order = BuffInfoModel.GetBuffDisplayOrderById(item.m_id);
				list.Add(item);
				i++;
			}
			list.Sort((ReportBuff x, ReportBuff y) => x.m_display_order.CompareTo(y.m_display_order));
		}
		return list;
	}

	/// <summary>
	/// wild_json index 5 is the tile type, or -1 when the JSON is invalid. Report types 0 and 1
	/// split by tile type. Every other type maps to one display type, and unknown types give
	/// INVILAD.
	/// </summary>
	public static REPORT_DISPLAY_TYPE GetReportDisplayType(JSONObject wild_json, int report_type)
	{
		REPORT_DISPLAY_TYPE result = REPORT_DISPLAY_TYPE.INVILAD;
		int num = -1;
		if (JSONObject.IsValid(wild_json))
		{
			num = (int)wild_json[5].l;
		}
		switch (report_type)
		{
		case 0:
			if (num == 6)
			{
				result = REPORT_DISPLAY_TYPE.BATTLE;
			}
			else if (num == 5)
			{
				result = REPORT_DISPLAY_TYPE.TRIBE;
			}
			else
			{
				result = REPORT_DISPLAY_TYPE.ATTACK;
			}
			break;
		case 1:
			if (num == 2 || num == 4 || num == 10)
			{
				result = REPORT_DISPLAY_TYPE.SCOUT_WILD;
			}
			else if (num == 6)
			{
				result = REPORT_DISPLAY_TYPE.SCOUT_BATTLE_TRIBE;
			}
			else if (num == 5)
			{
				result = REPORT_DISPLAY_TYPE.SCOUT_BATTLE_TRIBE;
			}
			else if (num == 8 || num == 7)
			{
				result = REPORT_DISPLAY_TYPE.SCOUT_THRONE;
			}
			else
			{
				result = REPORT_DISPLAY_TYPE.SCOUT_CITY;
			}
			break;
		case 2:
			result = REPORT_DISPLAY_TYPE.TRANSPORT;
			break;
		case 3:
			result = REPORT_DISPLAY_TYPE.REINFORCE;
			break;
		case 4:
			result = REPORT_DISPLAY_TYPE.OCCUPY;
			break;
		case 5:
			result = REPORT_DISPLAY_TYPE.RALLY_WAR;
			break;
		case 6:
			result = REPORT_DISPLAY_TYPE.RALLY_REINFORCE;
			break;
		case 7:
			result = REPORT_DISPLAY_TYPE.DRAGON_RELEASE;
			break;
		case 8:
			result = REPORT_DISPLAY_TYPE.DRAGON_KILLED;
			break;
		case 9:
			result = REPORT_DISPLAY_TYPE.DRAGON_FIGHT;
			break;
		case 10:
			result = REPORT_DISPLAY_TYPE.MONSTER_NEST_COLLECT;
			break;
		case 11:
			result = REPORT_DISPLAY_TYPE.DRAGON_ASSIGN;
			break;
		case 12:
			result = REPORT_DISPLAY_TYPE.VISIT;
			break;
		case 13:
			result = REPORT_DISPLAY_TYPE.COLLECT_TAX;
			break;
		case 14:
			result = REPORT_DISPLAY_TYPE.TOLLAGE;
			break;
		case 15:
			result = REPORT_DISPLAY_TYPE.CAMP;
			break;
		case 16:
		case 35:
		case 43:
		case 48:
		case 54:
			result = REPORT_DISPLAY_TYPE.THRONE_SCOUT;
			break;
		case 17:
		case 36:
		case 44:
		case 49:
		case 55:
			result = REPORT_DISPLAY_TYPE.THRONE_ATTACK;
			break;
		case 18:
		case 37:
		case 45:
		case 50:
		case 56:
			result = REPORT_DISPLAY_TYPE.THRONE_RALLY_WAR;
			break;
		case 19:
		case 38:
		case 46:
		case 51:
		case 57:
			result = REPORT_DISPLAY_TYPE.THRONE_REINFORCE;
			break;
		case 20:
		case 39:
		case 47:
		case 52:
		case 58:
			result = REPORT_DISPLAY_TYPE.THRONE_DISPATCH;
			break;
		case 21:
		case 29:
		case 31:
		case 40:
			result = REPORT_DISPLAY_TYPE.IDOL_SCOUT;
			break;
		case 22:
			result = REPORT_DISPLAY_TYPE.IDOL_ATTACK;
			break;
		case 30:
		case 32:
		case 41:
			result = REPORT_DISPLAY_TYPE.DARK_FORCE_ATTACK;
			break;
		case 33:
		case 34:
		case 42:
			result = REPORT_DISPLAY_TYPE.DARK_FORCE_RALLY;
			break;
		case 23:
		case 24:
		case 25:
		case 26:
			result = REPORT_DISPLAY_TYPE.THRONE_STATE_REPORT;
			break;
		case 27:
			result = REPORT_DISPLAY_TYPE.DRAGON_SUICIDE;
			break;
		case 28:
			result = REPORT_DISPLAY_TYPE.SELF_PEACE_TIME;
			break;
		default:
			result = REPORT_DISPLAY_TYPE.INVILAD;
			break;
		}
		return result;
	}

	/// <summary>
	/// Returns a copy of the cached struct. Its inner list is the same object as the cache's, but
	/// counters changed on the copy do not reach the cache.
	/// </summary>
	public static DetailReportList GetOccupyReportList()
	{
		return ReportModel.m_occupy_report_list;
	}

	public static DetailReportList GetVisitReportList()
	{
		return ReportModel.m_visit_report_list;
	}

	public static DetailReportList GetDragonFightReportList()
	{
		return ReportModel.m_dragon_fight_report_list;
	}

	public static DetailReportList GetTransportReportList()
	{
		return ReportModel.m_transport_report_list;
	}

	public static DetailReportList GetPeaceTimeReportList()
	{
		return ReportModel.m_peace_time_report_list;
	}

	/// <summary>
	/// All report requests use Const.s_server_url and result handler 21.
	/// </summary>
	public static MdNetParam RequestReportContent(long report_id)
	{
		MdNetParam mdNetParam = new MdNetParam(Const.s_server_url, "op_report_get", 21, false, false, false, false, false);
		mdNetParam.AddParam("key0", report_id);
		return mdNetParam;
	}

	/// <summary>
	/// The page number travels in m_cur_page, not as a key.
	/// </summary>
	public static MdNetParam RequestMainReportList(int page = 1)
	{
		return new MdNetParam(Const.s_server_url, "report_get", 21, false, false, false, false, false)
		{
			m_cur_page = page
		};
	}

	public static MdNetParam RequestSecondReportList(int type, int page = 1)
	{
		MdNetParam mdNetParam = new MdNetParam(Const.s_server_url, "report_detail_get", 21, false, false, false, false, false);
		mdNetParam.AddParam("key0", type);
		mdNetParam.m_cur_page = page;
		return mdNetParam;
	}

	/// <summary>
	/// Encodes the list as op:id pairs joined by commas, e.g. 1:501,0:502, with the trailing comma
	/// removed. An empty list would make Remove(-1) throw; the batching callers only send non-empty
	/// lists.
	/// </summary>
	public static MdNetParam RequestMarkAsReadReportList(List<MailParam> mail_list)
	{
		MdNetParam mdNetParam = new MdNetParam(Const.s_server_url, "report_read", 21, false, false, false, false, false);
		string text = string.Empty;
		foreach (MailParam current in mail_list)
		{
			text = string.Concat(new object[]
			{
				text,
				current.m_op_type,
				":",
				current.m_mail_id,
				","
			});
		}
		text = text.Remove(text.Length - 1);
		mdNetParam.AddParam("key0", text);
		return mdNetParam;
	}

	public static MdNetParam RequestDeleteReportList(List<MailParam> mail_list)
	{
		MdNetParam mdNetParam = new MdNetParam(Const.s_server_url, "report_del", 21, false, false, false, false, false);
		string text = string.Empty;
		foreach (MailParam current in mail_list)
		{
			text = string.Concat(new object[]
			{
				text,
				current.m_op_type,
				":",
				current.m_mail_id,
				","
			});
		}
		text = text.Remove(text.Length - 1);
		mdNetParam.AddParam("key0", text);
		return mdNetParam;
	}

	public static MdNetParam RequestGetReportDetail(long report_id)
	{
		MdNetParam mdNetParam = new MdNetParam(Const.s_server_url, "op_report_get", 21, false, false, false, false, false);
		mdNetParam.AddParam("key0", report_id);
		return mdNetParam;
	}

	/// <summary>
	/// True for any result outside 0, 1, 11, 14, 15, 16, 21 and 33.
	/// </summary>
	public static bool IsInvalidReport(int report_result)
	{
		return report_result != 0 && report_result != 21 && report_result != 14 && report_result != 16 && report_result != 15 && report_result != 1 && report_result != 11 && report_result != 33;
	}

	/// <summary>
	/// For shared dragon kill reports (type 8), captor status is set relative to the sharing user
	/// instead of the player, then stored back into rd.m_param.
	/// </summary>
	public static void SetShareDragonReport(bool alliance_report, int uid, ref ReportDetail rd)
	{
		if (alliance_report && uid != -1 && rd.m_type == 8)
		{
			ReportParamDragonDispose reportParamDragonDispose = (ReportParamDragonDispose)rd.m_param;
			if (reportParamDragonDispose.m_captor.m_uid == (long)uid)
			{
				reportParamDragonDispose.m_is_captor = true;
			}
			else
			{
				reportParamDragonDispose.m_is_captor = false;
			}
			rd.m_param = reportParamDragonDispose;
		}
	}

	/// <summary>
	/// Each resource amount is scaled by load / total_load and truncated. For example, load 300 of
	/// 1200 gives 0.25, so 1000 becomes 250.
	/// </summary>
	public static List<Resource> GetResourceListByLoad(int load, int total_load, List<Resource> resource_list)
	{
		List<Resource> list = new List<Resource>();
		float num = (float)load / (float)total_load;
		for (int i = 0; i < resource_list.Count; i++)
		{
			Resource item;
			item = default(Resource);
			item.m_own = (long)((float)resource_list[i].m_own * num);
			item.m_id = resource_list[i].m_id;
			item.m_name = resource_list[i].m_name;
			item.m_icon_name = resource_list[i].m_icon_name;
			item.m_is_unlock = resource_list[i].m_is_unlock;
			list.Add(item);
		}
		return list;
	}
}
