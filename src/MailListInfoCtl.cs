/*
 * Controller for a window that lists the mails of one brief, with a selection mode for bulk delete
 * and mark-as-read. action_open loads the list from MailModel, requesting page 1 from the server
 * first when delete_need_update is set, then hands the list to RenderView. The action methods
 * share the selection state: is_in_edit, m_is_all_select and the id list m_has_select_mail_list.
 * They talk to other windows only through MsgManager.Broadcast, addressing them by plugin name and
 * action name. After a delete or a sent mail, the window reopens itself through its own
 * action_open so the list is fetched again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MailListInfoCtl : WindowBaseCtl
{
    /// <summary>
    /// True while every loaded mail is selected; deselecting any single mail clears it, but
    /// selecting them back one by one does not set it again.
    /// </summary>
    private bool m_is_all_select = false;
    /// <summary>
    /// When true, item clicks toggle selection instead of opening the mail detail.
    /// </summary>
    private bool is_in_edit = false;
    /// <summary>
    /// Set after a delete; passed to the Mail tab as need_update on back, and it makes action_open
    /// request page 1 again.
    /// </summary>
    private bool delete_need_update = false;

    /// <summary>
    /// When set, the back button only closes this window instead of returning to the Mail tab.
    /// </summary>
    private bool m_open_from_event = false;

    /// <summary>
    /// Ids of the selected mails; it holds ids, not indexes, so it stays valid when more pages are
    /// appended.
    /// </summary>
    private List<long> m_has_select_mail_list = new List<long>();

    /// <summary>
    /// -1 means no type; it keeps the last value passed in when a reopen does not supply one.
    /// </summary>
    private int m_mail_type = -1;

    /// <summary>
    /// Cached list of loaded mail details and the current page, read back from MailModel after each
    /// request.
    /// </summary>
    private DetailMailList m_detail_mail_list = default(DetailMailList);
    /// <summary>
    /// Key used both to request pages and to read the cached list from MailModel.
    /// </summary>
    private MailBrief m_mail_brief = new MailBrief();

    public override IEnumerator action_open(Hashtable hash_param)
    {
        yield return StartCoroutine(base.action_open(hash_param));

        if (false == gameObject.activeSelf)
            gameObject.SetActive(true);

        if (hash_param.ContainsKey("mail_type"))
            m_mail_type = (int)hash_param["mail_type"];

        m_open_from_event = false;
        if (hash_param.ContainsKey("open_from_event"))
            m_open_from_event = (bool)hash_param["open_from_event"];

        // Defaults to repositioning the view unless the caller says otherwise.
        bool re_pos = true;
        if (hash_param.ContainsKey("re_pos"))
            re_pos = (bool)hash_param["re_pos"];

        if (hash_param.ContainsKey("mail_brief"))
            m_mail_brief = (MailBrief)hash_param["mail_brief"];

        // The flag is only overwritten when the key is present, so it stays true from a delete
        // until the back button resets it.
        if (hash_param.ContainsKey("delete_need_update"))
            delete_need_update = (bool)hash_param["delete_need_update"];

        m_is_all_select = false;

        is_in_edit = false;

        m_has_select_mail_list.Clear();

        if (delete_need_update)
        {
            // Page 1 is requested again so the cache no longer holds deleted mails; on error the
            // whole Mail window is closed.
            MdNetParam param = MailModel.RequestSecondMailList(m_mail_brief, 1);

            yield return StartCoroutine(NetProtocol.SyncRequest(param));

            int err_code = NetProtocol.GetErrCode(param, true);
            if (0 != err_code)
            {
                MsgManager.Broadcast(MsgHelper.Action("Mail", "action_close"), null);
                yield break;
            }
        }
        m_detail_mail_list = MailModel.GetDetailMailList(m_mail_brief);

        // An empty list sends the Mail window back to tab status 0 with a forced update, and this
        // window closes.
        if(m_detail_mail_list.m_mail_detail_list.Count <= 0)
        {
            Hashtable tab_map = new Hashtable();
            tab_map.Add("status", 0);
            tab_map.Add("re_pos", true);
            tab_map.Add("need_update", true);
            MsgManager.Broadcast(MsgHelper.Action("Mail", "action_mail_tab_btn"), tab_map);
            MsgManager.Broadcast(MsgHelper.Action("MailListInfo", "action_close"), null);

            yield break;
        }

        // The parameters of an earlier render are cleared before the three keys below are added.
        ClearParam(hash_param);

        AddParam(hash_param, "detail_mail_list", m_detail_mail_list);

        AddParam(hash_param, "re_pos", re_pos);

        AddParam(hash_param, "mail_type", m_mail_type);

        RenderView(hash_param);

        yield break;
    }

    public override IEnumerator action_close(Hashtable hash_param)
    {
        // Closing only renders with the given parameters; the view decides what to hide.
        RenderView(hash_param);

        yield break;
    }

    public IEnumerator action_mail_edit_btn(Hashtable hash_param)
    {
        // Edit mode always starts with nothing selected.
        m_has_select_mail_list.Clear();

        is_in_edit = true;

        m_is_all_select = false;

        RenderView(hash_param);

        yield break;
    }

    public IEnumerator action_mail_done_btn(Hashtable hash_param)
    {
        m_has_select_mail_list.Clear();

        m_is_all_select = false;

        is_in_edit = false;

        RenderView(hash_param);

        yield break;
    }

    private IEnumerator action_add_more_mail_item(Hashtable hash_param)
    {
        // Only the first mail is checked to decide whether another page is needed; the next page
        // is m_cur_page + 1, e.g. page 3 after two loaded pages.
        bool m_request_mail = MailModel.DetailMailListIsNeedUpdate(m_detail_mail_list.m_mail_detail_list[0]);

        if (true == m_request_mail)
        {
            MailDetail md = m_detail_mail_list.m_mail_detail_list[0];

            MdNetParam param = MailModel.RequestSecondMailList(md, m_detail_mail_list.m_cur_page + 1);
            yield return StartCoroutine(NetProtocol.SyncRequest(param));

            int err_code = NetProtocol.GetErrCode(param, true);
            if (0 != err_code)
            {
                MsgManager.Broadcast(MsgHelper.Action("Mail", "action_close"), null);
                MsgManager.Broadcast(MsgHelper.Action("MailListInfo", "action_close"), null);
                yield break;
            }
            // The cache is re-read by m_mail_brief, so the appended page is included.
            m_detail_mail_list = MailModel.GetDetailMailList(m_mail_brief);

            // With select-all active, the newly loaded mails are selected too, so select-all still
            // covers the whole list.
            if(is_in_edit == true && m_is_all_select == true)
            {
                List<MailDetail> mail_list = m_detail_mail_list.m_mail_detail_list;
                m_has_select_mail_list.Clear();
                foreach(MailDetail mail in mail_list)
                {
                    m_has_select_mail_list.Add(mail.m_id);
                }
            }

            AddParam(hash_param, "detail_mail_list", m_detail_mail_list);

            // refresh_flag tells the view whether new rows were loaded or nothing changed.
            AddParam(hash_param, "refresh_flag", true);
        }
        else
        {
            AddParam(hash_param, "refresh_flag", false);
        }

        RenderView(hash_param);

        yield break;
    }

    private IEnumerator action_all_select_click_under(Hashtable hash_param)
    {
        // Acts as a toggle: a second press clears the whole selection.
        if (m_is_all_select == true)
        {
            m_is_all_select = false;
            m_has_select_mail_list.Clear();
        }
        else
        {
            List<MailDetail> mail_list = m_detail_mail_list.m_mail_detail_list;
            m_is_all_select = true;
            m_has_select_mail_list.Clear();
            foreach (MailDetail mail in mail_list)
            {
                m_has_select_mail_list.Add(mail.m_id);
            }
        }
        RenderView(hash_param);

        yield break;
    }

    public IEnumerator action_mail_item_select_click_under(Hashtable hash_param)
    {
        Transform button = (Transform)hash_param["button"];
        // The mail id is the second entry of the parameters parsed from the name of the button's
        // fourth ancestor, the list row.
        long m_id = long.Parse(Util.GetParamList(button.parent.parent.parent.parent.name)[1]);
        if (m_has_select_mail_list.Contains(m_id) == true)
        {
            m_has_select_mail_list.Remove(m_id);
            m_is_all_select = false;
        }
        else
        {
            m_has_select_mail_list.Add(m_id);
        }
        AddParam(hash_param, "button", button);
        AddParam(hash_param, "id", m_id);
        RenderView(hash_param);

        yield break;
    }

    public IEnumerator action__d__d_mail_list_item(Hashtable hash_param)
    {
        if(is_in_edit == false)
        {
            // Index and id come either from the clicked row's name or, for calls without a button,
            // from mail_id.
            long m_id = 0;
            int index = 0;
            bool re_pos = true;
            if(hash_param.ContainsKey("button"))
            {
                Transform button = (Transform)hash_param["button"];
                List<string> param_list = Util.GetParamList(button.name);
                int.TryParse( param_list[0], out index);
                long.TryParse(param_list[1], out m_id);
            }
            else
            {
                m_id = (long)hash_param["mail_id"];

                // If no mail matches mail_id, index stays 0 and the first mail is opened; with
                // duplicate ids the last match wins.
                for (int i = 0; i < m_detail_mail_list.m_mail_detail_list.Count; i++)
                {
                    if (m_detail_mail_list.m_mail_detail_list[i].m_id == m_id)
                    {
                        index = i;
                    }
                }
                if(hash_param.ContainsKey("re_pos"))
                {
                    re_pos = (bool)hash_param["re_pos"];
                }
            }


            MailDetail md = new MailDetail();
            md = m_detail_mail_list.m_mail_detail_list[index];

            // The list cache and its position are passed along so the detail window can work with
            // neighbouring mails.
            Hashtable tab_map = new Hashtable();
            tab_map.Add("mail_detail", md);
            tab_map.Add("mail_type", md.m_display_type);
            tab_map.Add("open_from_event", m_open_from_event);
            tab_map.Add("mail_brief", m_mail_brief);
            tab_map.Add("idx_in_list", index);
            tab_map.Add("re_pos", re_pos);
            tab_map.Add("cache_detail_mail", m_detail_mail_list);
            MsgManager.Broadcast(MsgHelper.Action("MailDetail", "action_open"), tab_map);
        }


        yield break;

    }
    
    public IEnumerator action_mail_delete_btn(Hashtable hash_param)
    {
        // Reopen parameters force action_open to request page 1 again, even when nothing was
        // selected.
        Hashtable temp_param = new Hashtable();
        temp_param.Add("mail_type", m_mail_type);
        temp_param.Add("re_pos", true);
        temp_param.Add("delete_need_update", true);
        temp_param.Add("mail_brief", m_mail_brief);

        if (m_has_select_mail_list.Count > 0)
        {
            List<MailParam> mp_list = new List<MailParam>();
            MailParam mp = default(MailParam);
            foreach(long id in m_has_select_mail_list)
            {
                // Ids go out in batches of at most 40: with 95 selected, the 41st and 81st ids
                // trigger sends of 40 each, and the last 15 go out after the loop.
                if (mp_list.Count >= 40)
                {
                    MdNetParam net_param = MailModel.RequestDeleteMailList(mp_list);
                    yield return StartCoroutine(NetProtocol.SyncRequest(net_param));
                    int err_code = net_param.m_err_code;
                    if (0 != err_code)
                        yield break;

                    mp_list.Clear();
                }
                    
                mp.m_mail_id = id;
                mp.m_op_type = (int)MAIL_OP_TYPE.SINGLE;
                mp_list.Add(mp);
            }

            if (mp_list.Count > 0)
            {
                MdNetParam md_param = MailModel.RequestDeleteMailList(mp_list);
                yield return StartCoroutine(NetProtocol.SyncRequest(md_param));
                int err_code = NetProtocol.GetErrCode(md_param, true);
                if (0 != err_code)
                {
                    MsgManager.Broadcast(MsgHelper.Action("MailListInfo", "action_close"), temp_param);
                    MsgManager.Broadcast(MsgHelper.Action("Mail", "action_close"), temp_param);
                    yield break;
                }

            }

            // Once the server has accepted every batch, the same ids are removed from the local
            // cache for this mail type.
            bool result = MailModel.DetailMailListDelete(m_mail_type, m_has_select_mail_list);

            delete_need_update = true;

        }

        m_has_select_mail_list.Clear();

        // Reopening this window reloads page 1 and redraws the list with the remaining mails.
        MsgManager.Broadcast(MsgHelper.Action("MailListInfo", "action_open"), temp_param);
        yield break;
    }

    public IEnumerator action_mail_readed_btn(Hashtable hash_param)
    {
        if (m_has_select_mail_list.Count > 0)
        {
            // Marks the selected mails as read in the local model only; no request is made here.
            MailModel.DetailMailListRead(m_mail_type, m_has_select_mail_list, true);

            TipModel.AddTips(new TipDetail {
                m_content = DocmData.GetTipsContentLabel(179),
                m_icon_name = DataUtil.GetIconName(ICON_TYPE.ICON_MISSING, 18),
                m_music = (int)MUSIC.TIP_TEXT,
                m_tip_type = (int)TIP_TYPE.NORMAL,
                m_content_type = (int)TIP_CONTENT_TYPE.NORMAL_SUCC
            });

            m_detail_mail_list = MailModel.GetDetailMailList(m_mail_brief);

            // The list is redrawn in place, without jumping back to the top.
            AddParam(hash_param, "re_pos", false);

            AddParam(hash_param, "detail_mail_list", m_detail_mail_list);

            RenderView(hash_param);
        }

        m_has_select_mail_list.Clear();

        m_is_all_select = false;

        is_in_edit = false;

        // Edit mode is left through the done action, which clears the selection and renders again.
        MsgManager.Broadcast(MsgHelper.Action("MailListInfo", "action_mail_done_btn"), new Hashtable());

        yield break;
    }

    public IEnumerator action_mail_page_list_back_btn(Hashtable hash_param)
    {
        // When opened from an event there is no Mail tab to return to, so the window only closes.
        if (m_open_from_event)
        {
            MsgManager.Broadcast(MsgHelper.Action("MailListInfo", "action_close"), null);
            yield break;
        }

        Hashtable temp_param = new Hashtable();
        temp_param.Add("re_pos", false);
        // The tab reloads its data only if mails were deleted while this list was open.
        temp_param.Add("need_update", delete_need_update);
        delete_need_update = false;
        m_is_all_select = false;
        m_mail_type = -1;
        is_in_edit = false;

        MsgManager.Broadcast(MsgHelper.Action("Mail", "action_mail_tab_btn"), temp_param);
        MsgManager.Broadcast(MsgHelper.Action("MailListInfo", "action_close"), null);

        RenderView(hash_param);

        yield break;
    }

    public IEnumerator action_write_btn(Hashtable hash_param)
    {
        Hashtable temp_param = new Hashtable();
        // Only alliance mail gets a prefilled recipient, sender type and a callback to this
        // window; other types open an empty writer.
        if (m_mail_type == (int)MAIL_DISPLAY_TYPE.ALLIANCE)
        {
            List<string> address_list = new List<string>();
            AllianceDetail ad = AllianceModel.GetSelfAlliance();
            address_list.Add(DocmData.GetEscLabel(76, ad.m_nick_name + "&" + ad.m_name));
            temp_param.Add("uid", ad.m_id);
            temp_param.Add("address_list", address_list);
            temp_param.Add("type", MAIL_SEND_TYPE.PLAYER_TO_ALLIANCE);
            temp_param.Add("call_back", MsgHelper.Action(m_cur_plugin, "action_mail_call_back"));
        }

        MsgManager.Broadcast(MsgHelper.Action("MailWrite", "action_open"), temp_param);

        yield break;
    }
    public IEnumerator action_mail_call_back(Hashtable hash_param)
    {
        // After sending, page 1 is requested again so the new mail shows up before the window
        // reopens with the callback's parameters.
        MdNetParam param = MailModel.RequestSecondMailList(m_mail_brief, 1);

        yield return StartCoroutine(NetProtocol.SyncRequest(param));

        int err_code = NetProtocol.GetErrCode(param, true);
        if (0 != err_code)
        {
            MsgManager.Broadcast(MsgHelper.Action("MailListInfo", "action_close"), null);
            yield break;
        }

        MsgManager.Broadcast(MsgHelper.Action("MailListInfo", "action_open"), hash_param);

        yield break;
    }

}
