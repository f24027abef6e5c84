/*
 * Runs the mail window's two tabs, mail and reports, and keeps each tab's first-page brief list,
 * its edit-mode flag and its list of selected ids on this controller. Each action_ coroutine
 * handles one UI or message event. It updates that state, requests pages, details, deletions or
 * read marks through NetProtocol.SyncRequest and the mail and report models, then passes the
 * results to RenderView as keys in hash_param. Most server errors end with a broadcast of Mail
 * action_close. Steps are chained by broadcasts rather than direct calls: a delete broadcasts the
 * tab action, and the tab action broadcasts the set-value action that reloads the cached list and
 * renders it. The static Init sets up listeners for server push messages, which only forward to
 * model update checks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MailCtl : WindowBaseCtl
{
    /// <summary>
    /// No statement in this class assigns this private static, so it holds the int default of 0.
    /// The report read path writes this value into each read brief's unread count.
    /// </summary>
    private static int init_read;
    /// <summary>
    /// Tab chosen when the window opens. It is 1 only when there are no unread mails but some
    /// unread reports, and 0 otherwise. The report delete path also asks for 1 when it returns to
    /// the report tab.
    /// </summary>
    private int status = 0;
    private int m_last_select_report_mail_tab = -1;
    /// <summary>
    /// True while every brief in m_mail_list counts as selected. The select-all and per-item click
    /// handlers recompute it, and loading another page rebuilds the selection while it is set.
    /// </summary>
    private bool m_is_all_select = false;
    private bool m_is_all_report_select = false;
    /// <summary>
    /// While true, tapping a mail list item does nothing, so taps only toggle selection. Leaving
    /// edit mode always clears the selection.
    /// </summary>
    private bool m_mail_edit = false;
    private bool m_report_edit = false;
    /// <summary>
    /// Static, so it is shared by every instance. It is set on the first open and never reset in
    /// this class, and it lets the update coroutines refresh the cached lists after that.
    /// </summary>
    private static bool m_has_init = false;
    /// <summary>
    /// Report ids picked in edit mode. A per-item click adds an id only when it is absent, so that
    /// path never creates duplicates.
    /// </summary>
    private List<long> m_has_select_report_list = new List<long>();
    private List<long> m_has_select_mail_list = new List<long>();
    /// <summary>
    /// Local copy of the model's main mail list. The read path edits it directly so the view
    /// updates without another request.
    /// </summary>
    private MainMailList m_mail_list = new MainMailList();
    private MainReportList m_report_list = new MainReportList();

    /// <summary>
    /// Registers static handlers for server push updates, alliance leave and the language confirm
    /// button. The report-info message is routed by action name to this controller's
    /// action_svr_report_content_update rather than to a static callback.
    /// </summary>
    public static void Init()
    {
        MsgManager.AddListener("data:action_svr_mail_total_list_update", new Callback<Hashtable>(MailCtl.action_svr_mail_total_list));
        MsgManager.AddListener("data:action_svr_mail_detail_list_update", new Callback<Hashtable>(MailCtl.action_svr_mail_detail_list));
        MsgManager.AddListener("data:action_svr_report_total_list_update", new Callback<Hashtable>(MailCtl.action_svr_report_total_list));
        MsgManager.AddListener("data:action_svr_report_detail_list_update", new Callback<Hashtable>(MailCtl.action_svr_report_detail_list));
        MsgManager.AddListener("data:action_svr_report_info_update", MsgHelper.Action("Mail", "action_svr_report_content_update"), false);
        MsgManager.AddListener(MsgHelper.Action("system", "action_alliance_leave"), new Callback<Hashtable>(MailCtl.action_alliance_leave));
        MsgManager.AddListener(MsgHelper.Action("SettingSelectLanguage", "action_confrm_btn"), new Callback<Hashtable>(MailCtl.action_change_language));
    }

    public override IEnumerator action_open(Hashtable hash_param)
    {
        // Lets the base window finish opening before this method reads any state or renders.
        yield return base.StartCoroutine(base.action_open(hash_param));
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }
        Hashtable param = new Hashtable();
        param.Add("btn_type", 3);
        // Tells the menu bar that the window of button type 3 is open. action_close sends the
        // matching closed message with the same type.
        MsgManager.Broadcast(MsgHelper.Action("refresh", "action_menu_window_open"), param);
        m_has_init = true;
        // re_pos defaults to true when the caller does not say otherwise.
        bool re_pos = true;
        if (hash_param.ContainsKey("re_pos"))
        {
            re_pos = (bool)hash_param["re_pos"];
        }
        if (hash_param.ContainsKey("need_update"))
        {
            bool need_update = (bool)hash_param["need_update"];
            // Writes need_update back under the same key, so the view receives it through
            // hash_param.
            AddParam(hash_param, "need_update", need_update);
        }
        if (hash_param.ContainsKey("status"))
        {
            this.status = (int)hash_param["status"];
        }
        else
        {
            // With no requested tab, unread counts decide. For example, 0 unread mails and 2
            // unread reports give status 1. With 3 unread mails, or nothing unread at all, status
            // is 0.
            int new_mail_num = MailModel.GetUnreadMailNum();
            int new_report_num = ReportModel.GetUnreadReportNum();
            if (new_mail_num > 0)
            {
                this.status = 0;
            }
            else if (new_report_num > 0)
            {
                this.status = 1;
            }
            else
            {
                this.status = 0;
            }
        }
        AddParam(hash_param, "status", this.status);
        AddParam(hash_param, "re_pos", re_pos);
        this.RenderView(hash_param);
    }

    public override IEnumerator action_close(Hashtable hash_param)
    {
        // Asks for the mail count to be updated before the window renders its closed state.
        MsgManager.Broadcast(MsgHelper.Action("data", "action_update_mail_count"), null);
        this.RenderView(hash_param);
        Hashtable param = new Hashtable();
        param.Add("btn_type", 3);
        MsgManager.Broadcast(MsgHelper.Action("refresh", "action_menu_window_closed"), param);
        yield break;
    }

    public IEnumerator action_mail_edit_btn(Hashtable hash_param)
    {
        this.m_has_select_mail_list.Clear();
        this.m_is_all_select = false;
        this.m_mail_edit = true;
        // The view gets is_all_select here, but the select-all toggle sends the key
        // m_is_all_select.
        AddParam(hash_param, "is_all_select", this.m_is_all_select);
        this.RenderView(hash_param);
        yield break;
    }

    public IEnumerator action_mail_done_btn(Hashtable hash_param)
    {
        this.m_has_select_mail_list.Clear();
        this.m_is_all_select = false;
        this.m_mail_edit = false;
        this.RenderView(hash_param);
        yield break;
    }

    private IEnumerator action_add_more_mail_item(Hashtable hash_param)
    {
        // Fetches another page only when the model says one is needed. Otherwise refresh_flag
        // false tells the view that nothing new was loaded.
        bool m_request_mail = MailModel.MainMailListNewPageIsNeedUpdate();
        if (m_request_mail)
        {
            // Requests the page after the cached one. For example, with m_cur_page at 2 it asks
            // for page 3.
            MdNetParam param = MailModel.RequestMainMailList(this.m_mail_list.m_cur_page + 1);
            yield return base.StartCoroutine(NetProtocol.SyncRequest(param));
            int err_code = NetProtocol.GetErrCode(param, true);
            if (err_code != 0)
            {
                MsgManager.Broadcast(MsgHelper.Action("Mail", "action_close"), null);
                yield break;
            }
            this.m_mail_list = MailModel.GetMainMailList();
            // In select-all mode the selection is rebuilt from the grown list, so briefs that just
            // arrived are selected too.
            if (this.m_mail_edit && this.m_is_all_select)
            {
                List<MailBrief> mail_list = this.m_mail_list.m_mail_brief_list;
                this.m_has_select_mail_list.Clear();
                foreach (MailBrief item in mail_list)
                {
                    this.m_has_select_mail_list.Add(item.m_id);
                }
            }
            AddParam(hash_param, "mail_list", this.m_mail_list);
            AddParam(hash_param, "refresh_flag", true);
        }
        else
        {
            AddParam(hash_param, "refresh_flag", false);
        }
        this.RenderView(hash_param);
    }

    private IEnumerator action_add_more_report_item(Hashtable hash_param)
    {
        bool m_request_report = ReportModel.MainReportListNewPageIsNeedUpdate();
        if (m_request_report)
        {
            // Same flow as the mail paging above, applied to the report list. The reloaded list is
            // read back through GetMainReportList(1).
            MdNetParam param = ReportModel.RequestMainReportList(this.m_report_list.m_cur_page + 1);
            yield return base.StartCoroutine(NetProtocol.SyncRequest(param));
            int err_code = NetProtocol.GetErrCode(param, true);
            if (err_code != 0)
            {
                MsgManager.Broadcast(MsgHelper.Action("Mail", "action_close"), null);
                yield break;
            }
            this.m_report_list = ReportModel.GetMainReportList(1);
            // Keeps select-all covering the newly loaded reports.
            if (this.m_report_edit && this.m_is_all_report_select)
            {
                List<ReportBrief> report_list = this.m_report_list.m_report_brief_list;
                this.m_has_select_report_list.Clear();
                foreach (ReportBrief item in report_list)
                {
                    this.m_has_select_report_list.Add(item.m_id);
                }
            }
            AddParam(hash_param, "report_list", this.m_report_list);
            AddParam(hash_param, "refresh_flag", true);
        }
        else
        {
            AddParam(hash_param, "refresh_flag", false);
        }
        this.RenderView(hash_param);
    }

    private IEnumerator action_refresh_mail_tab(Hashtable hash_param)
    {
        this.RenderView(hash_param);
        yield break;
    }

    private IEnumerator action_all_select_click_under(Hashtable hash_param)
    {
        // Toggles between selecting nothing and selecting every brief loaded so far. Briefs on
        // pages not yet fetched are not included.
        if (this.m_is_all_select)
        {
            this.m_is_all_select = false;
            this.m_has_select_mail_list.Clear();
        }
        else
        {
            List<MailBrief> mail_list = this.m_mail_list.m_mail_brief_list;
            this.m_is_all_select = true;
            this.m_has_select_mail_list.Clear();
            foreach (MailBrief item in mail_list)
            {
                this.m_has_select_mail_list.Add(item.m_id);
            }
        }
        AddParam(hash_param, "m_is_all_select", this.m_is_all_select);
        this.RenderView(hash_param);
        yield break;
    }

    public IEnumerator action_mail_item_select_click_under(Hashtable hash_param)
    {
        Transform button = (Transform)hash_param["button"];
        // The mail id is the second segment of the name of the button's fourth ancestor. If that
        // segment does not parse, TryParse leaves the id at 0.
        List<string> param_list = Util.GetParamList(button.parent.parent.parent.parent.name);
        long mail_id = 0;
        long.TryParse(param_list[1], out mail_id);
        if (this.m_has_select_mail_list.Contains(mail_id))
        {
            this.m_has_select_mail_list.Remove(mail_id);
            this.m_is_all_select = false;
        }
        else
        {
            this.m_has_select_mail_list.Add(mail_id);
        }
        // Select-all is recomputed by comparing counts. For example, with 5 briefs and 4 selected,
        // clicking the fifth gives 5 == 5 and the flag becomes true.
        if (this.m_has_select_mail_list.Count == this.m_mail_list.m_mail_brief_list.Count)
        {
            this.m_is_all_select = true;
        }
        else
        {
            this.m_is_all_select = false;
        }
        AddParam(hash_param, "button", button);
        AddParam(hash_param, "id", mail_id);
        this.RenderView(hash_param);
        yield break;
    }

    public IEnumerator action_mail_tab_btn(Hashtable hash_param)
    {
        // Opening the mail tab always leaves edit mode and drops the selection.
        this.m_has_select_mail_list.Clear();
        this.m_is_all_select = false;
        this.m_mail_edit = false;
        bool open_from_maildetail = false;
        if (hash_param.ContainsKey("open_from_maildetail"))
        {
            open_from_maildetail = (bool)hash_param["open_from_maildetail"];
        }
        bool m_request_mail = MailModel.MainMailListFirstPageIsNeedUpdate();
        int new_mail_num = MailModel.GetUnreadMailNum();
        bool need_update = false;
        if (hash_param.ContainsKey("need_update"))
        {
            need_update = (bool)hash_param["need_update"];
        }
        // Page 1 is fetched when the caller forces it, for example after a delete, or when the
        // model reports the first page as stale. UpdateStatus runs only after a successful fetch.
        if (need_update || m_request_mail)
        {
            MdNetParam param = MailModel.RequestMainMailList(1);
            yield return base.StartCoroutine(NetProtocol.SyncRequest(param));
            int err_code = NetProtocol.GetErrCode(param, true);
            if (err_code != 0)
            {
                MsgManager.Broadcast(MsgHelper.Action("Mail", "action_close"), null);
                yield break;
            }
            MailModel.UpdateStatus();
        }
        // Delays rendering until the end of the current frame.
        yield return new WaitForEndOfFrame();
        this.RenderView(hash_param);
        // When returning from a mail detail and the data was refetched, a fresh map with re_pos
        // true replaces the caller's parameters. Otherwise the caller's hash_param is forwarded as
        // it is.
        if (open_from_maildetail)
        {
            if (need_update || m_request_mail)
            {
                Hashtable map = new Hashtable();
                map.Add("re_pos", true);
                MsgManager.Broadcast(MsgHelper.Action("Mail", "action_set_mail_value"), map);
                yield break;
            }
        }
        MsgManager.Broadcast(MsgHelper.Action("Mail", "action_set_mail_value"), hash_param);
    }

    private IEnumerator action_set_mail_value(Hashtable hash_param)
    {
        // Re-reads the model's list so the cache reflects any fetch made by the tab action.
        this.m_mail_list = MailModel.GetMainMailList();
        int m_unread_num = this.m_mail_list.m_unread_num;
        int m_mail_sum = this.m_mail_list.m_mail_sum;
        // re_pos is read before ClearParam below, because ClearParam would remove it.
        bool re_pos = true;
        if (hash_param.ContainsKey("re_pos"))
        {
            re_pos = (bool)hash_param["re_pos"];
        }
        int new_mail_num = MailModel.GetUnreadMailNum();
        int new_report_num = ReportModel.GetUnreadReportNum();
        ClearParam(hash_param);
        AddParam(hash_param, "new_mail_num", new_mail_num);
        AddParam(hash_param, "new_report_num", new_report_num);
        AddParam(hash_param, "mail_list", this.m_mail_list);
        AddParam(hash_param, "re_pos", re_pos);
        this.RenderView(hash_param);
        yield break;
    }

    public IEnumerator action__d__d__d_mail_list_item(Hashtable hash_param)
    {
        // In edit mode a tap on an item only selects it, so opening is skipped.
        if (this.m_mail_edit)
        {
            yield break;
        }
        long mail_id = 0;
        int m_index = 0;
        int mail_type = 0;
        PlayerId m_player_id = new PlayerId();
        if (hash_param.ContainsKey("button"))
        {
            Transform button = (Transform)hash_param["button"];
            // The button name carries the index, mail id and type as segments 0, 1 and 2. Without
            // a button the index stays 0 and the first brief is opened.
            List<string> param_list = Util.GetParamList(button.name);
            int.TryParse(param_list[0], out m_index);
            long.TryParse(param_list[1], out mail_id);
            int.TryParse(param_list[2], out mail_type);
        }
        MailBrief mb = new MailBrief();
        mb = this.m_mail_list.m_mail_brief_list[m_index];
        // The type parsed from the name is replaced by the brief's m_display_type, so only the
        // index, and the id for type 4, come from the name.
        mail_type = mb.m_display_type;
        m_player_id = mb.m_player_id;
        // Fetches the first detail page for this brief only when the model says its detail list is
        // out of date.
        bool is_update = MailModel.DetailMailListIsNeedUpdate(mb);
        if (is_update)
        {
            MdNetParam param = MailModel.RequestSecondMailList(mb, 1);
            yield return base.StartCoroutine(NetProtocol.SyncRequest(param));
            int err_code = NetProtocol.GetErrCode(param, true);
            if (err_code != 0)
            {
                MsgManager.Broadcast(MsgHelper.Action("Mail", "action_close"), null);
                yield break;
            }
        }
        Hashtable map = new Hashtable();
        // Types 0 and 10 open MailDetail with re_pos. Type 4 opens MailDetail with the mail id and
        // no re_pos. The listed types 1–3, 5–9 and 11–17 open MailListInfo. Any other value opens
        // nothing. For example, display type 7 goes to MailListInfo.
        switch (mail_type)
        {
            case 0:
            case 10:
                map.Add("mail_brief", mb);
                map.Add("mail_type", mail_type);
                map.Add("idx", m_index);
                map.Add("re_pos", true);
                MsgManager.Broadcast(MsgHelper.Action("MailDetail", "action_open"), map);
                break;
            case 4:
                map.Add("mail_brief", mb);
                map.Add("m_id", mail_id);
                map.Add("mail_type", mail_type);
                map.Add("idx", m_index);
                MsgManager.Broadcast(MsgHelper.Action("MailDetail", "action_open"), map);
                break;
            case 1:
            case 2:
            case 3:
            case 5:
            case 6:
            case 7:
            case 8:
            case 9:
            case 11:
            case 12:
            case 13:
            case 14:
            case 15:
            case 16:
            case 17:
                map.Add("mail_brief", mb);
                map.Add("mail_type", mail_type);
                map.Add("re_pos", true);
                MsgManager.Broadcast(MsgHelper.Action("MailListInfo", "action_open"), map);
                break;
            default:
                break;
        }
    }

    public IEnumerator action_mail_delete_btn(Hashtable hash_param)
    {
        bool need_update = false;
        // With nothing selected, no request is made. The method still leaves edit mode and reopens
        // the tab with need_update false.
        if (this.m_has_select_mail_list.Count > 0)
        {
            List<MailParam> mp_list = new List<MailParam>();
            MailParam mp = new MailParam();
            foreach (long id in this.m_has_select_mail_list)
            {
                // Ids are sent in batches of at most 40. The size check runs before each add, so
                // 85 ids are sent as 40 when the 41st arrives, 40 when the 81st arrives, and the
                // last 5 after the loop.
                if (mp_list.Count >= 40)
                {
                    MdNetParam net_param = MailModel.RequestDeleteMailList(mp_list);
                    yield return base.StartCoroutine(NetProtocol.SyncRequest(net_param));
                    int err_code = NetProtocol.GetErrCode(net_param, true);
                    if (err_code != 0)
                    {
                        // A failed delete ends the coroutine here, so the selection and edit mode
                        // stay as they were and the tab is not reopened.
                        yield break;
                    }
                    mp_list.Clear();
                }
                mp.m_mail_id = id;
                mp.m_op_type = 1;
                mp_list.Add(mp);
            }
            if (mp_list.Count > 0)
            {
                MdNetParam net_param = MailModel.RequestDeleteMailList(mp_list);
                yield return base.StartCoroutine(NetProtocol.SyncRequest(net_param));
                int err_code = NetProtocol.GetErrCode(net_param, true);
                if (err_code != 0)
                {
                    yield break;
                }
            }
            // After deleting, page 1 is refetched. need_update true then makes action_mail_tab_btn
            // request page 1 again and render it.
            MdNetParam param = MailModel.RequestMainMailList(1);
            yield return base.StartCoroutine(NetProtocol.SyncRequest(param));
            int err_code1 = NetProtocol.GetErrCode(param, true);
            if (err_code1 != 0)
            {
                MsgManager.Broadcast(MsgHelper.Action("Mail", "action_close"), null);
                yield break;
            }
            need_update = true;
        }
        this.m_has_select_mail_list.Clear();
        this.m_mail_edit = false;
        this.m_is_all_select = false;
        ClearParam(hash_param);
        hash_param.Add("re_pos", true);
        hash_param.Add("need_update", need_update);
        MsgManager.Broadcast(MsgHelper.Action("Mail", "action_mail_tab_btn"), hash_param);
    }

    public IEnumerator action_mail_readed_btn(Hashtable hash_param)
    {
        // If the cached unread total differs from the model's, page 1 is re-requested first. This
        // request's error code is not checked.
        if (this.m_mail_list.m_unread_num != MailModel.GetUnreadMailNum())
        {
            MdNetParam param = MailModel.RequestMainMailList(1);
            yield return base.StartCoroutine(NetProtocol.SyncRequest(param));
        }
        if (this.m_has_select_mail_list.Count > 0)
        {
            int type = -1;
            int i = 0;
            int imax = this.m_has_select_mail_list.Count;
            while (i < imax)
            {
                int j = 0;
                int jmax = this.m_mail_list.m_mail_brief_list.Count;
                while (j < jmax)
                {
                    // For each selected id, the matching brief may have its detail list fetched
                    // when it still has unread items and its detail data is stale.
                    if (this.m_has_select_mail_list[i] == this.m_mail_list.m_mail_brief_list[j].m_id)
                    {
                        MailBrief mb = this.m_mail_list.m_mail_brief_list[j];
                        if (MailModel.IsThisTypeHaveSecondList(type) && mb.m_unread_num > 0 && MailModel.DetailMailListIsNeedUpdate(mb))
                        {
                            MdNetParam param_1 = MailModel.RequestSecondMailList(mb, 1);
                            yield return base.StartCoroutine(NetProtocol.SyncRequest(param_1));
                            int err_code = NetProtocol.GetErrCode(param_1, true);
                            if (err_code != 0)
                            {
                                MsgManager.Broadcast(MsgHelper.Action("Mail", "action_close"), new Hashtable());
                                yield break;
                            }
                        }
                    }
                    j++;
                }
                i++;
            }
        }
        if (this.m_has_select_mail_list.Count > 0)
        {
            // Marks the ids read in the model first, then updates the local cache so the view
            // matches without another request.
            MailModel.MainMailListRead(this.m_has_select_mail_list, true);
            int i = 0;
            for (int imax_1 = this.m_has_select_mail_list.Count; i < imax_1; i++)
            {
                int j = 0;
                for (int jmax_1 = this.m_mail_list.m_mail_brief_list.Count; j < jmax_1; j++)
                {
                    if (this.m_has_select_mail_list[i] == this.m_mail_list.m_mail_brief_list[j].m_id)
                    {
                        // The list's unread total drops by the brief's own count. For example, a
                        // total of 7 with a brief of 3 unread leaves 4.
                        this.m_mail_list.m_unread_num -= this.m_mail_list.m_mail_brief_list[j].m_unread_num;
                        MailBrief temp_rb = this.m_mail_list.m_mail_brief_list[j];
                        // The brief is taken out, changed and put back at the same index, which
                        // keeps the list order.
                        this.m_mail_list.m_mail_brief_list.RemoveAt(j);
                        temp_rb.m_unread_num = 0;
                        this.m_mail_list.m_mail_brief_list.Insert(j, temp_rb);
                    }
                }
            }
            this.m_has_select_mail_list.Clear();
            this.m_mail_edit = false;
            ClearParam(hash_param);
            // re_pos false is passed to the set-value action here, where the open and tab paths
            // pass true.
            hash_param.Add("re_pos", false);
            MsgManager.Broadcast(MsgHelper.Action("Mail", "action_set_mail_value"), hash_param);
            TipDetail tip_detail_1 = new TipDetail();
            tip_detail_1.m_content = DocmData.GetTipsContentLabel(179);
            tip_detail_1.m_icon_name = DataUtil.GetIconName(ICON_TYPE.ICON_MISSING, 18);
            tip_detail_1.m_music = 113;
            tip_detail_1.m_tip_type = 1;
            tip_detail_1.m_content_type = 1011;
            TipModel.AddTips(tip_detail_1);
        }
        // Always broadcast, so edit mode ends even when nothing was selected.
        MsgManager.Broadcast(MsgHelper.Action("Mail", "action_mail_done_btn"), new Hashtable());
    }

    public IEnumerator action_mail_page_list_back_btn(Hashtable hash_param)
    {
        // Closing is requested by broadcast before this controller renders.
        MsgManager.Broadcast(MsgHelper.Action("Mail", "action_close"), null);
        this.RenderView(hash_param);
        yield break;
    }

    /// <summary>
    /// Entering report edit mode always starts from an empty selection.
    /// </summary>
    public IEnumerator action_report_edit_btn(Hashtable hash_param)
    {
        this.m_has_select_report_list.Clear();
        this.m_is_all_report_select = false;
        this.m_report_edit = true;
        this.RenderView(hash_param);
        yield break;
    }

    public IEnumerator action_report_done_btn(Hashtable hash_param)
    {
        this.m_has_select_report_list.Clear();
        this.m_is_all_report_select = false;
        this.m_report_edit = false;
        this.RenderView(hash_param);
        yield break;
    }

    private IEnumerator action_all_report_select_click_under(Hashtable hash_param)
    {
        // Same toggle as the mail select-all, applied to the reports loaded so far.
        if (this.m_is_all_report_select)
        {
            this.m_is_all_report_select = false;
            this.m_has_select_report_list.Clear();
        }
        else
        {
            List<ReportBrief> report_list = this.m_report_list.m_report_brief_list;
            this.m_is_all_report_select = true;
            this.m_has_select_report_list.Clear();
            foreach (ReportBrief item in report_list)
            {
                this.m_has_select_report_list.Add(item.m_id);
            }
        }
        this.RenderView(hash_param);
        yield break;
    }

    public IEnumerator action_report_item_select_click_under(Hashtable hash_param)
    {
        Transform button = (Transform)hash_param["button"];
        // long.Parse throws if the name segment is not a number or is out of long range.
        long report_id = long.Parse(Util.GetParamList(button.parent.parent.parent.parent.name)[1]);
        // Toggling an id that is already present removes it. Select-all is then set from the count
        // comparison below.
        if (this.m_has_select_report_list.Contains(report_id))
        {
            this.m_has_select_report_list.Remove(report_id);
            this.m_is_all_report_select = false;
        }
        else
        {
            this.m_has_select_report_list.Add(report_id);
        }
        if (this.m_has_select_report_list.Count == this.m_report_list.m_report_brief_list.Count)
        {
            this.m_is_all_report_select = true;
        }
        else
        {
            this.m_is_all_report_select = false;
        }
        AddParam(hash_param, "button", button);
        AddParam(hash_param, "id", report_id);
        this.RenderView(hash_param);
        yield break;
    }

    public IEnumerator action_report_tab_btn(Hashtable hash_param)
    {
        // Opening the report tab always leaves report edit mode and drops the selection.
        this.m_has_select_report_list.Clear();
        this.m_is_all_report_select = false;
        this.m_report_edit = false;
        bool m_request_report = ReportModel.MainReportListFirstPageIsNeedUpdate();
        bool need_update = false;
        int new_report_num = ReportModel.GetUnreadReportNum();
        if (hash_param.ContainsKey("need_update"))
        {
            need_update = (bool)hash_param["need_update"];
        }
        // Page 1 of reports is fetched when the caller forces it or the model says the first page
        // is stale. Unlike the mail tab, no status update follows.
        if (need_update || m_request_report)
        {
            MdNetParam param = ReportModel.RequestMainReportList(1);
            yield return base.StartCoroutine(NetProtocol.SyncRequest(param));
            int err_code = NetProtocol.GetErrCode(param, true);
            if (err_code != 0)
            {
                MsgManager.Broadcast(MsgHelper.Action("Mail", "action_close"), null);
                yield break;
            }
        }
        yield return new WaitForEndOfFrame();
        this.RenderView(hash_param);
        // The caller's hash_param is forwarded, so keys such as status and re_pos reach
        // action_set_report_value.
        MsgManager.Broadcast(MsgHelper.Action("Mail", "action_set_report_value"), hash_param);
    }

    private IEnumerator action_set_report_value(Hashtable hash_param)
    {
        this.m_report_list = ReportModel.GetMainReportList(1);
        bool re_pos = true;
        if (hash_param.ContainsKey("re_pos"))
        {
            re_pos = (bool)hash_param["re_pos"];
        }
        int new_mail_num = MailModel.GetUnreadMailNum();
        int new_report_num = ReportModel.GetUnreadReportNum();
        // This method does not clear hash_param before adding its keys, so the caller's other keys
        // also reach RenderView.
        AddParam(hash_param, "new_mail_num", new_mail_num);
        AddParam(hash_param, "new_report_num", new_report_num);
        AddParam(hash_param, "report_list", this.m_report_list);
        AddParam(hash_param, "re_pos", re_pos);
        this.RenderView(hash_param);
        yield break;
    }

    public IEnumerator action__d__d__d_report_list_item(Hashtable hash_param)
    {
        if (this.m_report_edit)
        {
            yield break;
        }
        long report_id = 0;
        int m_index = 0;
        int report_type = 0;
        if (hash_param.ContainsKey("button"))
        {
            Transform button = (Transform)hash_param["button"];
            // Index, report id and report type come from the button name segments 0, 1 and 2. Here
            // the parsed type is kept and used for the detail request.
            List<string> param_list = Util.GetParamList(button.name);
            int.TryParse(param_list[0], out m_index);
            long.TryParse(param_list[1], out report_id);
            int.TryParse(param_list[2], out report_type);
        }
        // m_index taken from the button name must fall within the cached report list.
        bool is_request_report = ReportModel.DetailReportListIsNeedUpdate(this.m_report_list.m_report_brief_list[m_index]);
        if (is_request_report)
        {
            MdNetParam param = ReportModel.RequestSecondReportList(report_type, 1);
            yield return base.StartCoroutine(NetProtocol.SyncRequest(param));
            int err_code = NetProtocol.GetErrCode(param, true);
            if (err_code != 0)
            {
                MsgManager.Broadcast(MsgHelper.Action("Mail", "action_close"), null);
                yield break;
            }
        }
        // Report content is fetched only once per brief. The brief is then marked m_init in the
        // cached list, so opening it again skips the request.
        if (!this.m_report_list.m_report_brief_list[m_index].m_init)
        {
            MdNetParam param = ReportModel.RequestReportContent(this.m_report_list.m_report_brief_list[m_index].m_id);
            yield return base.StartCoroutine(NetProtocol.SyncRequest(param));
            int err_code = NetProtocol.GetErrCode(param, true);
            if (err_code != 0)
            {
                MsgManager.Broadcast(MsgHelper.Action("Mail", "action_close"), null);
                yield break;
            }
            ReportBrief temp_rb = this.m_report_list.m_report_brief_list[m_index];
            temp_rb.m_init = true;
            this.m_report_list.m_report_brief_list.RemoveAt(m_index);
            this.m_report_list.m_report_brief_list.Insert(m_index, temp_rb);
        }
        Hashtable map = new Hashtable();
        map.Add("report_type", report_type);
        map.Add("report_id", report_id);
        map.Add("status", 0);
        map.Add("idx", m_index);
        // Report receives a reference to the cached brief list itself, not a copy made here.
        map.Add("cache_report_list", this.m_report_list.m_report_brief_list);
        MsgManager.Broadcast(MsgHelper.Action("Report", "action_open"), map);
    }

    public IEnumerator action_report_delete_btn(Hashtable hash_param)
    {
        bool need_update = false;
        if (this.m_has_select_report_list.Count > 0)
        {
            List<MailParam> mp_list = new List<MailParam>();
            MailParam mp = new MailParam();
            foreach (long id in this.m_has_select_report_list)
            {
                // Reports are deleted in batches of at most 40, with the same counting as the mail
                // delete. Unlike the mail path, a failed batch also broadcasts action_close.
                if (mp_list.Count >= 40)
                {
                    MdNetParam net_param = ReportModel.RequestDeleteReportList(mp_list);
                    yield return base.StartCoroutine(NetProtocol.SyncRequest(net_param));
                    int err_code = NetProtocol.GetErrCode(net_param, true);
                    if (err_code != 0)
                    {
                        MsgManager.Broadcast(MsgHelper.Action("Mail", "action_close"), null);
                        yield break;
                    }
                    mp_list.Clear();
                }
                long mail_id = id;
                mp.m_mail_id = mail_id;
                mp.m_op_type = 1;
                mp_list.Add(mp);
            }
            if (mp_list.Count > 0)
            {
                MdNetParam net_param = ReportModel.RequestDeleteReportList(mp_list);
                yield return base.StartCoroutine(NetProtocol.SyncRequest(net_param));
                int err_code = NetProtocol.GetErrCode(net_param, true);
                if (err_code != 0)
                {
                    MsgManager.Broadcast(MsgHelper.Action("Mail", "action_close"), null);
                    yield break;
                }
            }
            // Page 1 is refetched and need_update is set true, so the report tab requests it again
            // before rendering.
            MdNetParam param = ReportModel.RequestMainReportList(1);
            yield return base.StartCoroutine(NetProtocol.SyncRequest(param));
            int err_code1 = NetProtocol.GetErrCode(param, true);
            if (err_code1 != 0)
            {
                MsgManager.Broadcast(MsgHelper.Action("Mail", "action_close"), null);
                yield break;
            }
            need_update = true;
        }
        this.m_has_select_report_list.Clear();
        this.m_report_edit = false;
        // A fresh map carries status 1, re_pos true and need_update to the report tab action.
        Hashtable map = new Hashtable();
        map.Add("status", 1);
        map.Add("re_pos", true);
        map.Add("need_update", need_update);
        MsgManager.Broadcast(MsgHelper.Action("Mail", "action_report_tab_btn"), map);
    }

    public IEnumerator action_report_readed_btn(Hashtable hash_param)
    {
        if (this.m_has_select_report_list.Count > 0)
        {
            int type = -1;
            int i = 0;
            int imax = this.m_has_select_report_list.Count;
            while (i < imax)
            {
                // The type comes from the model's total list, not from the cached brief.
                type = ReportModel.GetReportTypeInReportTotalList(this.m_has_select_report_list[i]);
                DetailReportList dr_list = new DetailReportList();
                // The unread check and the m_time comparison use the brief whose id matches the
                // selected id.
                int brief_idx = this.m_report_list.m_report_brief_list.FindIndex(b => b.m_id == this.m_has_select_report_list[i]);
                if (brief_idx >= 0 && this.m_report_list.m_report_brief_list[brief_idx].m_unread_num > 0)
                {
                    bool target_type = false;
                    // Only the listed report types have a detail list checked for freshness here:
                    // 4 and 10 share the occupy list, and 12, 2, 9 and 28 each have their own.
                    // Other types never trigger a request in this loop.
                    if (type == 10 || type == 4)
                    {
                        target_type = true;
                        dr_list = ReportModel.GetOccupyReportList();
                    }
                    else if (type == 12)
                    {
                        target_type = true;
                        dr_list = ReportModel.GetVisitReportList();
                    }
                    else if (type == 2)
                    {
                        target_type = true;
                        dr_list = ReportModel.GetTransportReportList();
                    }
                    else if (type == 9)
                    {
                        target_type = true;
                        dr_list = ReportModel.GetDragonFightReportList();
                    }
                    else if (type == 28)
                    {
                        target_type = true;
                        dr_list = ReportModel.GetPeaceTimeReportList();
                    }
                    if (target_type)
                    {
                        // The detail list is refetched when it is older than the brief. For
                        // example, an m_update_time of 100 against a brief m_time of 150 triggers
                        // the request.
                        if (dr_list.m_update_time < this.m_report_list.m_report_brief_list[brief_idx].m_time)
                        {
                            MdNetParam param = ReportModel.RequestSecondReportList(type, 1);
                            yield return base.StartCoroutine(NetProtocol.SyncRequest(param));
                            int err_code = NetProtocol.GetErrCode(param, true);
                            if (err_code != 0)
                            {
                                MsgManager.Broadcast(MsgHelper.Action("Mail", "action_close"), new Hashtable());
                                yield break;
                            }
                        }
                    }
                }
                i++;
            }
        }
        if (this.m_has_select_report_list.Count > 0)
        {
            // The ids are marked read in the model, then the cached briefs and total are lowered
            // to match.
            ReportModel.MainReportListRead(this.m_has_select_report_list, true);
            int i = 0;
            for (int imax_1 = this.m_has_select_report_list.Count; i < imax_1; i++)
            {
                int j = 0;
                for (int jmax_1 = this.m_report_list.m_report_brief_list.Count; j < jmax_1; j++)
                {
                    if (this.m_has_select_report_list[i] == this.m_report_list.m_report_brief_list[j].m_id)
                    {
                        this.m_report_list.m_unread_num -= this.m_report_list.m_report_brief_list[j].m_unread_num;
                        ReportBrief temp_rb = this.m_report_list.m_report_brief_list[j];
                        // The unread count is set to init_read, which stays 0 in this class.
                        temp_rb.m_unread_num = MailCtl.init_read;
                        this.m_report_list.m_report_brief_list.RemoveAt(j);
                        this.m_report_list.m_report_brief_list.Insert(j, temp_rb);
                    }
                }
            }
            TipDetail tip_detail_1 = new TipDetail();
            tip_detail_1.m_content = DocmData.GetTipsContentLabel(179);
            tip_detail_1.m_icon_name = DataUtil.GetIconName(ICON_TYPE.ICON_MISSING, 18);
            tip_detail_1.m_music = 113;
            tip_detail_1.m_tip_type = 1;
            tip_detail_1.m_content_type = 1011;
            TipModel.AddTips(tip_detail_1);
            this.m_has_select_report_list.Clear();
            this.m_report_edit = false;
            ClearParam(hash_param);
            hash_param.Add("re_pos", false);
            // The cached, locally edited list is replaced when action_set_report_value re-reads
            // the model.
            MsgManager.Broadcast(MsgHelper.Action("Mail", "action_set_report_value"), hash_param);
        }
        // Always broadcast, so report edit mode ends even when nothing was selected.
        MsgManager.Broadcast(MsgHelper.Action("Mail", "action_report_done_btn"), new Hashtable());
    }

    public IEnumerator action_write_btn(Hashtable hash_param)
    {
        ClearParam(hash_param);
        // The callback action name is built from m_cur_plugin and points back at
        // action_mail_call_back on this controller.
        hash_param.Add("call_back", MsgHelper.Action(this.m_cur_plugin, "action_mail_call_back"));
        MsgManager.Broadcast(MsgHelper.Action("MailWrite", "action_open"), hash_param);
        yield break;
    }

    public IEnumerator action_mail_call_back(Hashtable hash_param)
    {
        // After writing a mail, page 1 is refetched before the mail tab action runs and renders
        // it.
        MdNetParam param = MailModel.RequestMainMailList(1);
        yield return base.StartCoroutine(NetProtocol.SyncRequest(param));
        int err_code = NetProtocol.GetErrCode(param, true);
        if (err_code != 0)
        {
            MsgManager.Broadcast(MsgHelper.Action("Mail", "action_close"), null);
            yield break;
        }
        MsgManager.Broadcast(MsgHelper.Action("Mail", "action_mail_tab_btn"), hash_param);
    }

    private static void action_svr_mail_total_list(Hashtable map)
    {
        // Server push handler. It only asks the model to check and update its total mail list and
        // does not touch this instance's cache.
        MailModel.CheckAndUpdateMailTotalList();
    }

    public IEnumerator action_update_mail_list(Hashtable map)
    {
        // The cache is refreshed only after some window has opened, because m_has_init is static.
        // Before that the coroutine ends without doing anything.
        if (m_has_init)
        {
            this.m_mail_list = MailModel.GetMainMailList();
            yield break;
        }
    }

    private static void action_svr_report_total_list(Hashtable map)
    {
        ReportModel.CheckAndUpdateReportTotalList();
    }

    public IEnumerator action_update_report_list(Hashtable map)
    {
        if (m_has_init)
        {
            // Uses the same GetMainReportList(1) call as the other report reloads.
            this.m_report_list = ReportModel.GetMainReportList(1);
            yield break;
        }
    }

    private static void action_svr_mail_detail_list(Hashtable map)
    {
        MailModel.CheckAndUpdateMailDetailList();
    }

    private static void action_svr_report_detail_list(Hashtable map)
    {
        ReportModel.CheckAndUpdateReportDetailList();
    }

    private IEnumerator action_svr_report_content_update(Hashtable map)
    {
        // Invoked through the report-info message routed by action name in Init.
        ReportModel.ReportContentDetailUpdate();
        yield break;
    }

    private static void action_alliance_leave(Hashtable map)
    {
        // Requests are sent with AsyncRequest and nothing waits for the result. The mail list
        // page-1 request and the event info request are both fire-and-forget.
        MdNetParam param = MailModel.RequestMainMailList(1);
        NetProtocol.AsyncRequest(param);
        // Removes the first integrated mail for argument 1 from the model's main list, unless the
        // model returns MailDetail.INVALID_MAIL_ID.
        long mail_id = MailModel.GetIntegrateMailFirstMailId(1);
        if (mail_id != MailDetail.INVALID_MAIL_ID)
        {
            MailModel.MainMailListDelete(new List<long>() { mail_id });
        }
        param = EventModel.RequestAllEventInfo();
        NetProtocol.AsyncRequest(param);
    }

    private static void action_change_language(Hashtable hash_param)
    {
        // After the language confirm button, the cached data in both models is dropped.
        MailModel.Clear();
        ReportModel.Clear();
    }
}
