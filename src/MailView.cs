/*
 * Keeps the mail and report tabs in step with MailCtl through broadcasts. view_open asks the
 * controller for the chosen tab, and the controller answers with view_set_mail_value or
 * view_set_report_value, which store the list and tell the recycling row list how many rows exist.
 * Rows are then filled on demand by SetMailValue and SetReportValue, and dragging to the bottom
 * asks the controller for more. Per tab, an edit flag, a list of selected ids and a list of every
 * row ever filled are shared by the edit, select and select-all handlers. Switching tab, or
 * entering or leaving edit mode, clears the selection.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// View for the mail window: the mail tab (one row per thread of the main mail list) and the
/// report tab (one row per report group), each with its counters, edit mode and selection. Rows
/// are named "idx_d_id_d_type_d_mail_list_item" (or report_list_item), which MailCtl reads back;
/// a row's select toggle sits four levels below the row.
/// </summary>
public class MailView : WindowBaseView
{
	private UIPlayTween m_play_tween;

	private MainMailList m_mail_list;
	private MainReportList m_report_list;
	private TabGroup m_page_tab_group = new TabGroup();
	private TabGroup m_mail_footer_tab_group = new TabGroup();
	private TabGroup m_report_footer_tab_group = new TabGroup();
	private InstantianObjList m_mail_item = new InstantianObjList();
	private InstantianObjList m_report_item = new InstantianObjList();
	private List<long> m_has_select_mail_list = new List<long>();
	private List<long> m_has_select_report_list = new List<long>();
	/// <summary>
	/// Every row filled at least once; edit, done and select-all walk these lists.
	/// </summary>
	private List<Transform> m_mail_exist_list = new List<Transform>();
	private List<Transform> m_report_exist_list = new List<Transform>();
	private bool m_mail_edit = false;
	private bool m_report_edit = false;
	private bool m_is_all_report_select = false;

	public MailView()
	{
	}

	public override void view_init(Hashtable map)
	{
		base.view_init(map);
		m_play_tween = m_trans.GetComponent<UIPlayTween>();
		m_mail_list.Init();
		m_report_list.Init();
		m_page_tab_group.AddTab(m_ui_container["mail_page"].transform);
		m_page_tab_group.AddTab(m_ui_container["report_page"].transform);
		m_mail_footer_tab_group.AddTab(m_ui_container["mail_page"]["mail_edit_tab"].transform);
		m_mail_footer_tab_group.AddTab(m_ui_container["mail_page"]["mail_unedit_tab"].transform);
		m_report_footer_tab_group.AddTab(m_ui_container["report_page"]["report_edit_tab"].transform);
		m_report_footer_tab_group.AddTab(m_ui_container["report_page"]["report_unedit_tab"].transform);

		m_mail_item.Init(m_ui_container["mail_page"]["mail_list_panel"].transform, m_ui_container["mail_page"]["mail_item_list"].transform, null, 138, 0, 1, InstantianObjList.ScrollDirection.Vertical, true);
		// Rows are recycled: the dynamic callback refills a row transform for a list index, and
		// the drag-bottom callback asks MailCtl for the next page.
		m_mail_item.SetDynamic(SetMailValue);
		m_mail_item.SetDragBottomCallback(AddMoreMailItem, 50);
		m_report_item.Init(m_ui_container["report_page"]["report_list_panel"].transform, m_ui_container["report_page"]["report_item_list"].transform, null, 138, 0, 1, InstantianObjList.ScrollDirection.Vertical, true);
		m_report_item.SetDynamic(SetReportValue);
		m_report_item.SetDragBottomCallback(AddMoreReportItem, 50);
	}

	/// <summary>
	/// Shows the window and loads the tab MailCtl chose (status 0 mail, 1 report).
	/// </summary>
	public override IEnumerator view_open(Hashtable map)
	{
		Util.SetActive(m_trans, true);
		if (m_play_tween != null) {
			m_play_tween.Play(true);
		}
		m_ui_container["mail_page"]["write_btn"]["lb"].text = DocmData.GetLabel(46024);
		Hashtable param = new Hashtable();
		// re_pos and status must be in map, since unboxing a missing value throws; need_update is
		// forwarded only when present.
		param.Add("re_pos", (bool)map["re_pos"]);
		param.Add("status", (int)map["status"]);
		if (map.ContainsKey("need_update")) {
			param.Add("need_update", (bool)map["need_update"]);
		}
		// Status 1 opens the report tab; every other value opens the mail tab.
		if ((int)map["status"] == 1) {
			MsgManager.Broadcast(MsgHelper.Action("Mail", "action_report_tab_btn"), param);
		} else {
			MsgManager.Broadcast(MsgHelper.Action("Mail", "action_mail_tab_btn"), param);
		}
		yield break;
	}

	public override IEnumerator view_close(Hashtable map)
	{
		if (m_play_tween != null) {
			m_play_tween.Play(false);
		}
		yield break;
	}

	private void view_mail_tab_btn(Hashtable map)
	{
		m_page_tab_group.SetTab(m_ui_container["mail_page"].transform);
		// Switching tab always leaves edit mode, which also drops any selection.
		SetMailEdit(false);
	}

	private void view_report_tab_btn(Hashtable map)
	{
		m_page_tab_group.SetTab(m_ui_container["report_page"].transform);
		SetReportEdit(false);
	}

	/// <summary>
	/// The unread counters on both tab buttons.
	/// </summary>
	private void SetTabNum(Hashtable map)
	{
		int new_mail_num = (int)map["new_mail_num"];
		int new_report_num = (int)map["new_report_num"];
		// A count of 0 or below hides the counter, though its text is still written.
		m_ui_container["mail_tab_btn"]["num_lb"].active = new_mail_num > 0;
		m_ui_container["mail_tab_btn"]["num_lb"].text = new_mail_num.ToString();
		m_ui_container["report_tab_btn"]["num_lb"].active = new_report_num > 0;
		m_ui_container["report_tab_btn"]["num_lb"].text = new_report_num.ToString();
	}

	private void view_set_mail_value(Hashtable map)
	{
		SetTabNum(map);
		m_mail_list = (MainMailList)map["mail_list"];
		m_ui_container["mail_page"]["no_mail_status"].active = m_mail_list.m_mail_brief_list.Count == 0;
		m_ui_container["mail_page"]["total_message_desc"].text = DocmData.GetEscLabel(46036, m_mail_list.m_mail_sum.ToString());
		m_ui_container["mail_page"]["new_message_desc"].text = DocmData.GetEscLabel(46023, m_mail_list.m_unread_num.ToString());
		// The row count is the number of loaded briefs, not m_mail_sum, so the list grows only as
		// pages arrive.
		m_mail_item.SetLayerMaxIdx(m_mail_list.m_mail_brief_list.Count, (bool)map["re_pos"], false);
	}

	private void view_set_report_value(Hashtable map)
	{
		SetTabNum(map);
		m_report_list = (MainReportList)map["report_list"];
		m_ui_container["report_page"]["no_report_status"].active = m_report_list.m_report_brief_list.Count == 0;
		m_ui_container["report_page"]["total_report_desc"].text = DocmData.GetEscLabel(46036, m_report_list.m_sum.ToString());
		m_ui_container["report_page"]["new_report_desc"].text = DocmData.GetEscLabel(46023, m_report_list.m_unread_num.ToString());
		m_report_item.SetLayerMaxIdx(m_report_list.m_report_brief_list.Count, (bool)map["re_pos"], false);
	}

	/// <summary>
	/// Fills the row of one thread: the head mail's title, summary, age and icons, and the thread's
	/// unread count.
	/// </summary>
	private void SetMailValue(Transform trans, int idx)
	{
		// A recycled row asked for an index past the loaded briefs keeps its old content.
		if (idx >= m_mail_list.m_mail_brief_list.Count) {
			return;
		}
		// The list only grows; a transform is added once, however often it is refilled with other
		// indexes.
		if (!m_mail_exist_list.Contains(trans)) {
			m_mail_exist_list.Add(trans);
		}
		MailBrief mb = m_mail_list.m_mail_brief_list[idx];
		trans.name = Util.AddParam(idx) + Util.AddParam(mb.m_id) + Util.AddParam(mb.m_display_type) + "mail_list_item";
		m_ui_container[trans]["title_lb"].text = mb.m_mail_title;
		m_ui_container[trans]["content_lb"].text = mb.m_mail_content;
		// The age is game time minus the mail's time, cast to int; e.g. 1000 and 400 give 600 to
		// TimeToFormat.
		m_ui_container[trans]["date_lb"].text = Util.TimeToFormat((int)(TimerManager.GameTime() - mb.m_time));
		m_ui_container[trans]["mail_icon"].icon = mb.m_icon_name;
		m_ui_container[trans]["unread_bg"].active = mb.m_unread_num > 0;
		m_ui_container[trans]["unread_num_lb"].active = mb.m_unread_num > 0;
		m_ui_container[trans]["unread_num_lb"].text = mb.m_unread_num.ToString();
		m_ui_container[trans]["star_icon"].active = mb.m_star;
		m_ui_container[trans]["mail_reward_icon"].active = mb.m_has_reward;
		// The reward icon is replaced only when there is a reward; otherwise it is just hidden.
		if (mb.m_has_reward) {
			m_ui_container[trans]["mail_reward_icon"].icon = mb.m_reward_icon_name;
		}
		// Selection comes from the id list, so a recycled row shows its new mail's state rather
		// than the one it showed before.
		SetItemSelect(trans, m_mail_edit, m_has_select_mail_list.Contains(mb.m_id));
	}

	/// <summary>
	/// Fills the row of one report group: title, summary, age, icons and unread count.
	/// </summary>
	private void SetReportValue(Transform trans, int idx)
	{
		if (idx >= m_report_list.m_report_brief_list.Count) {
			return;
		}
		if (!m_report_exist_list.Contains(trans)) {
			m_report_exist_list.Add(trans);
		}
		ReportBrief rb = m_report_list.m_report_brief_list[idx];
		trans.name = Util.AddParam(idx) + Util.AddParam(rb.m_id) + Util.AddParam(rb.m_type) + "report_list_item";
		m_ui_container[trans]["title_lb"].text = rb.m_title;
		m_ui_container[trans]["content_lb"].text = rb.m_content;
		m_ui_container[trans]["date_lb"].text = Util.TimeToFormat((int)(TimerManager.GameTime() - rb.m_time));
		m_ui_container[trans]["report_icon"].icon = rb.m_icon_name;
		m_ui_container[trans]["result_icon"].icon = rb.m_result_icon;
		m_ui_container[trans]["unread_bg"].active = rb.m_unread_num > 0;
		m_ui_container[trans]["unread_num_lb"].active = rb.m_unread_num > 0;
		m_ui_container[trans]["unread_num_lb"].text = rb.m_unread_num.ToString();
		SetItemSelect(trans, m_report_edit, m_has_select_report_list.Contains(rb.m_id));
	}

	/// <summary>
	/// A row's edit root and its select toggle's two states.
	/// </summary>
	private void SetItemSelect(Transform trans, bool is_edit, bool is_select)
	{
		m_ui_container[trans]["edit_status"].active = is_edit;
		// Outside edit mode both backgrounds are off; in edit mode exactly one of them is on.
		m_ui_container[trans]["choice_tab_selected_bg"].active = is_edit && is_select;
		m_ui_container[trans]["choice_tab_unselect_bg"].active = is_edit && !is_select;
	}

	private void SetMailEdit(bool is_edit)
	{
		m_mail_edit = is_edit;
		// Clearing here, together with the select-all mark below, means no selection survives a
		// switch into or out of edit mode.
		m_has_select_mail_list.Clear();
		if (is_edit) {
			m_mail_footer_tab_group.SetTab(m_ui_container["mail_page"]["mail_edit_tab"].transform);
		} else {
			m_mail_footer_tab_group.SetTab(m_ui_container["mail_page"]["mail_unedit_tab"].transform);
		}
		m_ui_container["mail_page"]["choice_all_selected_bg"].active = false;
		foreach (Transform trans in m_mail_exist_list) {
			SetItemSelect(trans, is_edit, false);
		}
	}

	private void SetReportEdit(bool is_edit)
	{
		m_report_edit = is_edit;
		// The report tab also resets its select-all flag, which view_all_report_select_click_under
		// flips instead of reading a state from the message.
		m_is_all_report_select = false;
		m_has_select_report_list.Clear();
		if (is_edit) {
			m_report_footer_tab_group.SetTab(m_ui_container["report_page"]["report_edit_tab"].transform);
		} else {
			m_report_footer_tab_group.SetTab(m_ui_container["report_page"]["report_unedit_tab"].transform);
		}
		m_ui_container["report_page"]["choice_all_selected_bg"].active = false;
		foreach (Transform trans in m_report_exist_list) {
			SetItemSelect(trans, is_edit, false);
		}
	}

	private void view_mail_edit_btn(Hashtable map)
	{
		SetMailEdit(true);
	}

	private void view_mail_done_btn(Hashtable map)
	{
		SetMailEdit(false);
	}

	private void view_report_edit_btn(Hashtable map)
	{
		SetReportEdit(true);
	}

	private void view_report_done_btn(Hashtable map)
	{
		SetReportEdit(false);
	}

	/// <summary>
	/// The toggle sits four levels below its row, as MailCtl reads the id from there.
	/// </summary>
	private void view_mail_item_select_click_under(Hashtable map)
	{
		// If the row prefab gains or loses a level, row is a different transform and the toggle is
		// drawn on the wrong widgets; map["id"] must hold a boxed long, or the cast fails.
		Transform row = ((Transform)map["button"]).parent.parent.parent.parent;
		ToggleSelect(m_has_select_mail_list, (long)map["id"], row);
		// The mark is on only when every loaded brief is selected, e.g. 3 of 3 loaded; it compares
		// with the loaded count, not the total.
		m_ui_container["mail_page"]["choice_all_selected_bg"].active = m_has_select_mail_list.Count == m_mail_list.m_mail_brief_list.Count;
	}

	private void view_report_item_select_click_under(Hashtable map)
	{
		Transform row = ((Transform)map["button"]).parent.parent.parent.parent;
		ToggleSelect(m_has_select_report_list, (long)map["id"], row);
		// Kept in the flag as well, so the next select-all click flips from the state the single
		// clicks left.
		m_is_all_report_select = m_has_select_report_list.Count == m_report_list.m_report_brief_list.Count;
		m_ui_container["report_page"]["choice_all_selected_bg"].active = m_is_all_report_select;
	}

	private void ToggleSelect(List<long> select_list, long id, Transform row)
	{
		// An id is removed if present and added otherwise, so this path never stores it twice.
		if (select_list.Contains(id)) {
			select_list.Remove(id);
		} else {
			select_list.Add(id);
		}
		SetItemSelect(row, true, select_list.Contains(id));
	}

	private void view_all_select_click_under(Hashtable map)
	{
		// Unlike the report tab, the target state comes from the message.
		bool is_all_select = (bool)map["m_is_all_select"];
		m_has_select_mail_list.Clear();
		if (is_all_select) {
			// Only loaded briefs are selected; mails that arrive with later pages are not in the
			// list, so their rows come up unselected.
			foreach (MailBrief mb in m_mail_list.m_mail_brief_list) {
				m_has_select_mail_list.Add(mb.m_id);
			}
		}
		m_ui_container["mail_page"]["choice_all_selected_bg"].active = is_all_select;
		foreach (Transform trans in m_mail_exist_list) {
			// Rows are drawn in edit mode whatever m_mail_edit holds.
			SetItemSelect(trans, true, is_all_select);
		}
	}

	/// <summary>
	/// MailCtl toggles select-all on its own flag; this one follows it.
	/// </summary>
	private void view_all_report_select_click_under(Hashtable map)
	{
		// Selecting every row by hand sets this flag through the single-row handler, so the next
		// click here clears them all.
		m_is_all_report_select = !m_is_all_report_select;
		m_has_select_report_list.Clear();
		if (m_is_all_report_select) {
			foreach (ReportBrief rb in m_report_list.m_report_brief_list) {
				m_has_select_report_list.Add(rb.m_id);
			}
		}
		m_ui_container["report_page"]["choice_all_selected_bg"].active = m_is_all_report_select;
		foreach (Transform trans in m_report_exist_list) {
			SetItemSelect(trans, true, m_is_all_report_select);
		}
	}

	public static void AddMoreMailItem()
	{
		// Static and parameterless to fit the drag-bottom callback; MailCtl's
		// action_add_more_mail_item handles the request.
		MsgManager.Broadcast(MsgHelper.Action("Mail", "action_add_more_mail_item"), new Hashtable());
	}

	public static void AddMoreReportItem()
	{
		MsgManager.Broadcast(MsgHelper.Action("Mail", "action_add_more_report_item"), new Hashtable());
	}

	/// <summary>
	/// refresh_flag false means no further page came, and the list stays as it is.
	/// </summary>
	private void view_add_more_mail_item(Hashtable map)
	{
		if ((bool)map["refresh_flag"]) {
			m_mail_list = (MainMailList)map["mail_list"];
			// re_pos is false here, unlike view_set_mail_value, which takes it from the message;
			// the edit state and selection are kept.
			m_mail_item.SetLayerMaxIdx(m_mail_list.m_mail_brief_list.Count, false, false);
		}
	}

	private void view_add_more_report_item(Hashtable map)
	{
		if ((bool)map["refresh_flag"]) {
			m_report_list = (MainReportList)map["report_list"];
			m_report_item.SetLayerMaxIdx(m_report_list.m_report_brief_list.Count, false, false);
		}
	}
}
