/*
 * Drives the mail detail window: each action_* coroutine runs when MsgManager delivers the message
 * built by MsgHelper.Action for this plugin, updates the controller's fields, and hands a
 * Hashtable to RenderView for the view to draw. action_open must run first, because it sets the
 * display type, mail_brief and the conversation list that later handlers index into. Display types
 * 0 and 10 show a conversation built from m_detail_mail_list, type 4 shows the first mail of that
 * list, and other types show the mail passed in. Deletes, accepts and blocks first open a confirm
 * dialog whose ok_callback names a second action here, and that action sends the server request.
 * After success the handler reopens or closes windows by broadcasting to other plugins.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MailDetailCtl : WindowBaseCtl
{
    /// <summary>
    /// Position of m_mail_detail inside m_cache_detail_mail for previous/next paging; action_open
    /// resets it to -1 unless the caller passes idx_in_list.
    /// </summary>
    private int m_idx_in_list;
    /// <summary>
    /// Conversation view of m_detail_mail_list; only action_player_mail_page fills it, and the
    /// mark, delete, reply, block and player-info handlers read it.
    /// </summary>
    private PlayerMail m_player_mail;

    /// <summary>
    /// Button type handed to NetParamCtlModel.AsyncRequest when a reward is collected.
    /// </summary>
    private const BUTTON_TYPE m_cur_btn_type = BUTTON_TYPE.MAIL_DETAIL_COLLECT;

    /// <summary>
    /// The single mail shown; replaced from the open parameters, from the first list entry for type
    /// 4, or from the cache while paging.
    /// </summary>
    private MailDetail m_mail_detail = new MailDetail();

    /// <summary>
    /// Mail list of the current conversation, loaded from MailModel through mail_brief; most
    /// handlers index its first entry.
    /// </summary>
    private DetailMailList m_detail_mail_list = default(DetailMailList);
    /// <summary>
    /// List passed in by the caller for paging; reset on every open so an old list is never paged.
    /// </summary>
    private DetailMailList m_cache_detail_mail = default(DetailMailList);
    /// <summary>
    /// Display type from the mail_type open parameter; -1 only until the first open.
    /// </summary>
    private int m_display_type = -1;
    /// <summary>
    /// Brief that identifies the conversation; kept across opens that do not pass mail_brief, which
    /// is why the reply and gift callbacks can reopen without it.
    /// </summary>
    private MailBrief mail_brief = new MailBrief();
    /// <summary>
    /// Mail id picked by action_item_delete_btn for action_item_confirm_delete_btn; -1 means there
    /// is nothing to delete.
    /// </summary>
    private long m_item_mail_id = -1;

    /// <summary>
    /// Set from open_from_event on each open; decides re_pos when going back and is passed with
    /// collect requests.
    /// </summary>
    private bool m_open_from_event = false;

    /// <summary>
    /// Result of the theme event check in action_mail_detail_page, passed to the view as
    /// is_event_active.
    /// </summary>
    private bool m_is_event_active = false;

    /// <summary>
    /// Registers listeners for the reset, success and fail actions under Const.ASY_REQ_PREFIX;
    /// these are the names that action_collect_btn hands to NetParamCtlModel.AsyncRequest as
    /// callbacks.
    /// </summary>
    public static void Init()
    {
        MsgManager.AddListener(Const.ASY_REQ_PREFIX + MsgHelper.Action("MailDetail", "action_reset_btn"), MsgHelper.Action("MailDetail", "action_reset_btn"), false);
        MsgManager.AddListener(Const.ASY_REQ_PREFIX + MsgHelper.Action("MailDetail", "action_success_callback"), MsgHelper.Action("MailDetail", "action_success_callback"), false);
        MsgManager.AddListener(Const.ASY_REQ_PREFIX + MsgHelper.Action("MailDetail", "action_fail_callback"), MsgHelper.Action("MailDetail", "action_fail_callback"), false);
    }

    public override IEnumerator action_open(Hashtable hash_param)
    {
        // The base open runs to completion before any parameter is read.
        yield return StartCoroutine(base.action_open(hash_param));

        // mail_type is required: unboxing a missing key to int throws.
        m_display_type = (int) hash_param["mail_type"];
        AddParam(hash_param, "mail_type", m_display_type);
        bool delete_refresh = false;
        if (hash_param.ContainsKey("delete_refresh"))
        {
            delete_refresh = (bool) hash_param["delete_refresh"];
        }

        m_open_from_event = false;
        if (hash_param.ContainsKey("open_from_event"))
        {
            m_open_from_event = (bool) hash_param["open_from_event"];
        }

        AddParam(hash_param, "delete_refresh", delete_refresh);

        if (hash_param.ContainsKey("re_pos"))
        {
            AddParam(hash_param, "re_pos", hash_param["re_pos"]);
        }

        // Paging state is cleared on every open so a reopen without a cache cannot page through
        // the previous list.
        m_cache_detail_mail = default(DetailMailList);
        m_idx_in_list = -1;
        if (hash_param.ContainsKey("idx_in_list"))
        {
            m_idx_in_list = (int) hash_param["idx_in_list"];
        }

        if (hash_param.ContainsKey("cache_detail_mail"))
        {
            m_cache_detail_mail = (DetailMailList) hash_param["cache_detail_mail"];
        }

        if (hash_param.ContainsKey("mail_detail"))
        {
            m_mail_detail = (MailDetail) hash_param["mail_detail"];
            AddParam(hash_param, "mail_detail", m_mail_detail);
        }

        if (hash_param.ContainsKey("mail_brief"))
        {
            mail_brief = (MailBrief) hash_param["mail_brief"];
        }

        Hashtable map = new Hashtable();

        // Types 0 and 10 reload the conversation from the model; an empty list closes the window
        // and returns to the mail tab before anything is drawn.
        if (m_display_type == 0 || m_display_type == 10)
        {
            m_detail_mail_list = MailModel.GetDetailMailList(mail_brief);
            if (m_detail_mail_list.m_mail_detail_list.Count == 0)
            {
                map.Add("status", 0);
                map.Add("re_pos", false);
                map.Add("need_update", true);
                MsgManager.Broadcast(MsgHelper.Action("MailDetail", "action_close"), map);
                MsgManager.Broadcast(MsgHelper.Action("Mail", "action_mail_tab_btn"), map);
                yield break;
            }

            AddParam(hash_param, "detail_mail_list", m_detail_mail_list);
        }
        else if (m_display_type == 4)
        {
            m_detail_mail_list = MailModel.GetDetailMailList(mail_brief);
            if (m_detail_mail_list.m_mail_detail_list.Count == 0)
            {
                map.Add("status", 0);
                map.Add("re_pos", false);
                map.Add("need_update", true);
                MsgManager.Broadcast(MsgHelper.Action("MailDetail", "action_close"), map);
                MsgManager.Broadcast(MsgHelper.Action("Mail", "action_mail_tab_btn"), map);
                yield break;
            }

            m_mail_detail = m_detail_mail_list.m_mail_detail_list[0];
            AddParam(hash_param, "mail_detail", m_mail_detail);
        }

        // Other display types draw m_mail_detail as passed in, or the previous one when
        // mail_detail is absent.
        RenderView(hash_param);
    }

    /// <summary>
    /// Shows m_mail_detail as a single page: checks whether its theme event is still active, marks
    /// that one mail read under the window's display type, and passes the index and cache so the
    /// view can offer previous/next.
    /// </summary>
    IEnumerator action_mail_detail_page(Hashtable hash_param)
    {
        if (ThemeEventModel.IsThemeType(m_mail_detail.m_event_type))
        {
            m_is_event_active = ThemeEventModel.IsThemeEventActive(m_mail_detail.m_event_id, m_mail_detail.m_event_type);
            if (m_is_event_active)
            {
                ThemeBasicEventBrief event_brief = ThemeEventModel.GetBriefByEventType(m_mail_detail.m_event_type);
                AddParam(hash_param, "event_brief", event_brief);
            }

            AddParam(hash_param, "is_event_active", m_is_event_active);
        }

        List<long> mail_list = new List<long>();
        mail_list.Add(m_mail_detail.m_id);
        MailModel.DetailMailListRead(m_display_type, mail_list);
        AddParam(hash_param, "mail_detail", m_mail_detail);
        AddParam(hash_param, "idx_in_list", m_idx_in_list);
        AddParam(hash_param, "cache_detail_mail", m_cache_detail_mail);

        RenderView(hash_param);
        yield break;
    }

    IEnumerator action_last_page_btn(Hashtable hash_param)
    {
        // Steps back one entry in the cached list; for example index 2 becomes 1 and cache entry 1
        // becomes the shown mail before the page action redraws it.
        m_idx_in_list--;
        m_mail_detail = m_cache_detail_mail.m_mail_detail_list[m_idx_in_list];
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_mail_detail_page"), null);
        yield break;
    }

    IEnumerator action_next_page_btn(Hashtable hash_param)
    {
        // Steps forward one entry, as action_last_page_btn does in the other direction, then asks
        // action_mail_detail_page to redraw.
        m_idx_in_list++;
        m_mail_detail = m_cache_detail_mail.m_mail_detail_list[m_idx_in_list];
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_mail_detail_page"), null);
        yield break;
    }

    /// <summary>
    /// Draws the conversation view: marks all mails of the list read when any is unread, works out
    /// the scroll reset flag, and rebuilds m_player_mail from the list.
    /// </summary>
    IEnumerator action_player_mail_page(Hashtable hash_param)
    {
        bool delete_refresh = false;

        if (m_detail_mail_list.m_unread_num > 0)
        {
            List<long> mail_list = new List<long>();
            foreach (MailDetail mailDetail in m_detail_mail_list.m_mail_detail_list)
            {
                mail_list.Add(mailDetail.m_id);
            }

            // Only type 0 is marked read as type 0; any other display type, in practice 10 here,
            // is marked as type 10.
            if (m_display_type == 0)
            {
                MailModel.DetailMailListRead(0, mail_list);
            }
            else
            {
                MailModel.DetailMailListRead(10, mail_list);
            }
        }

        // Scroll reset rule: default true, a delete refresh turns it off, and an explicit re_pos
        // overrides both; delete_refresh=true with no re_pos gives false, and adding re_pos=true
        // gives true.
        bool re_pos = true; //reset scrollview position
        if (hash_param.ContainsKey("delete_refresh"))
        {
            delete_refresh = (bool) hash_param["delete_refresh"];
            if (delete_refresh)
            {
                re_pos = false;
            }
        }

        if (hash_param.ContainsKey("re_pos"))
        {
            re_pos = (bool) hash_param["re_pos"];
        }

        // m_player_mail is rebuilt from the list on every conversation redraw, so its star and
        // block flags follow the model.
        m_player_mail = MailModel.ParsePlayerMail(m_detail_mail_list);

        AddParam(hash_param, "re_pos", re_pos);
        AddParam(hash_param, "delete_refresh", delete_refresh);
        AddParam(hash_param, "detail_mail_list", m_detail_mail_list);
        RenderView(hash_param);
        yield break;
    }

    /// <summary>
    /// Toggles the star on the shown mail: the model call uses the mail's own display type, and the
    /// local flag is flipped afterwards so the redraw shows the new state.
    /// </summary>
    IEnumerator action_mark_btn(Hashtable map)
    {
        List<long> mail_list = new List<long>();
        mail_list.Add(m_mail_detail.m_id);
        if (m_mail_detail.m_star)
        {
            MailModel.DetailMailListUnStar(m_mail_detail.m_display_type, mail_list);
        }
        else
        {
            MailModel.DetailMailListStar(m_mail_detail.m_display_type, mail_list);
        }

        m_mail_detail.m_star = !m_mail_detail.m_star;
        RenderView(map);
        yield break;
    }

    /// <summary>
    /// Starts a reward collection: the view is drawn with the pressed button first, then the
    /// request is sent with NetParamCtlModel.AsyncRequest, which reports back through
    /// action_success_callback or action_fail_callback with the param table built here.
    /// </summary>
    IEnumerator action_collect_btn(Hashtable map)
    {
        Transform btn_tran = (Transform) map["button"];
        MdNetParam mnp = MailModel.RequestCollectMailReward(m_mail_detail.m_id);

        AddParam(map, "button", btn_tran);
        RenderView(map);

        // Wait time set on the request before it is queued.
        mnp.m_wait_time = 0.9f;

        Hashtable param = new Hashtable();
        param.Add("mail_detail", m_mail_detail);
        param.Add("display_type", m_display_type);
        param.Add("mail_brief", mail_brief);
        param.Add("open_from_event", m_open_from_event);
        NetParamCtlModel.AsyncRequest(mnp, m_cur_plugin, m_cur_btn_type, btn_tran, MsgHelper.Action(m_cur_plugin, "action_success_callback"), param, MsgHelper.Action(m_cur_plugin, "action_fail_callback"));
        yield break;
    }

    // see action_collect_btn
    IEnumerator action_reset_btn(Hashtable map)
    {
        SeqType type = (SeqType) map["type"];
        AddParam(map, "type", type);
        RenderView(map);
        yield break;
    }

    /// <summary>
    /// Redraws only when the collected mail is still the one shown; a reply for a mail the user has
    /// paged away from is ignored.
    /// </summary>
    IEnumerator action_success_callback(Hashtable hash_param)
    {
        MailDetail mail_detail = (MailDetail) hash_param["mail_detail"];
        if (m_mail_detail.m_id == mail_detail.m_id)
        {
            RenderView(hash_param);
        }
        yield break;
    }

    /// <summary>
    /// A failed collection closes this window.
    /// </summary>
    void action_fail_callback(Hashtable hash_param)
    {
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());
    }
    

    /// <summary>
    /// Acts on the mail's jump type: types 1 and 5 open the URI-escaped jump_result in the browser,
    /// types 2, 3, 4 and 6 open another window and close this one, and any other value does
    /// nothing.
    /// </summary>
    IEnumerator action_jump_btn(Hashtable map)
    {
        string jump_result = string.Empty;
		switch (m_mail_detail.m_jump_type)
        {
            case 1: //web
                jump_result = System.Uri.EscapeUriString(m_mail_detail.m_jump_result);
                Application.OpenURL(jump_result);
                break;
            case 2: //iap
                MsgManager.Broadcast(MsgHelper.Action("Iap", "action_open"), new Hashtable());
                MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());
                break;
            case 3: //event
                MsgManager.Broadcast(MsgHelper.Action("Event", "action_open"), new Hashtable());
                MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());
                break;
            case 4: //player info
                MsgManager.Broadcast(MsgHelper.Action("Account", "action_open"), new Hashtable());
                MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());
                break;
            case 5: //web with identity                
                jump_result = System.Uri.EscapeUriString(m_mail_detail.m_jump_result);
                Application.OpenURL(jump_result);
                break;
            case 6: //help
                MsgManager.Broadcast(MsgHelper.Action("WebPageHelp", "action_open"), new Hashtable());
                MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());
                break;
        }
        yield break;
    }

    /// <summary>
    /// Opens the alliance details of the mail's alliance only when the player's own alliance id is
    /// above 0; otherwise it shows error text 10184.
    /// </summary>
    IEnumerator action_alliance_btn(Hashtable map) // 点击联盟图标
    {
        if (UserData.GetAllianceId() > 0)
        {
            Hashtable hash = new Hashtable();
            hash.Add("aid", (int) m_mail_detail.m_alliance_info.m_al_id);
            MsgManager.Broadcast(MsgHelper.Action("AllianceDetails", "action_open"), hash);
        }
        else
        {
            Hashtable hash = new Hashtable();
            hash.Add("status", 0);
            hash.Add("content", DocmData.GetErrorDesc(10184));
            MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), hash);
            yield break;
        }
    }

    /// <summary>
    /// Checks whether the shown mail may be deleted: an uncollected reward or a star stops it with
    /// an error message, otherwise a confirm dialog routes OK to action_confirm_delete and cancel
    /// to action_cancel.
    /// </summary>
    IEnumerator action_delete_btn(Hashtable hash_param)
    {
        //check reward
        if (m_mail_detail.m_has_reward && !m_mail_detail.m_has_collect_reward)
        {
            Hashtable hash = new Hashtable();
            hash.Add("status", 0);
            hash.Add("content", DocmData.GetErrorDesc(10146));
            MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"),hash);
            yield break;
        }

        if (m_mail_detail.m_star)
        {
            Hashtable hash = new Hashtable();
            hash.Add("status", 0);
            hash.Add("content", DocmData.GetErrorDesc(10138));
            MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), hash);
            yield break;
        }

        // status 1 with ok and cancel callbacks makes a confirm dialog; the error messages
        // elsewhere use status 0 with content alone.
        Hashtable map = new Hashtable();
        map.Add("status", 1);
		map.Add("content", DocmData.GetErrorDesc(10140));
		map.Add("ok_callback", MsgHelper.Action("MailDetail", "action_confirm_delete"));
        map.Add("cancel_callback", MsgHelper.Action("MailDetail", "action_cancel"));
		MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"),map);
		yield break;
    }

    /// <summary>
    /// Deletes the shown mail on the server with op type 0, waiting for the reply; on an error code
    /// it stops and the window stays open.
    /// </summary>
    IEnumerator action_confirm_delete(Hashtable hash_param)
    {
        List<long> list = new List<long>();
        list.Add(m_mail_detail.m_id);
        Hashtable map = new Hashtable();
        List<MailParam> mp_list = new List<MailParam>();
        MailParam mp = default(MailParam);
        mp.m_mail_id = m_mail_detail.m_id;
        mp.m_op_type = 0;
        mp_list.Add(mp);
        MdNetParam net_param = MailModel.RequestDeleteMailList(mp_list);

        yield return StartCoroutine(NetProtocol.SyncRequest(net_param));
        int err_code = NetProtocol.GetErrCode(net_param, true);
        if (err_code != 0)
        {
            yield break;
        }

        // After the server agrees, the mail is removed from the model list of its own display
        // type.
        bool result = MailModel.DetailMailListDelete(m_mail_detail.m_display_type, list);
        // Where to go next depends on the mail's type: the listed types reopen their mail list
        // with delete_need_update, type 4 returns to the mail tab, and any other type only closes
        // this window.
        switch (m_mail_detail.m_display_type)
        {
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
                map.Add("mail_type", m_mail_detail.m_display_type);
                map.Add("re_pos", true);
                map.Add("delete_need_update", true);
                map.Add("mail_brief", mail_brief);
                MsgManager.Broadcast(MsgHelper.Action("MailListInfo", "action_open"), map);
                break;
            case 4:
                map.Add("re_pos", true);
                map.Add("need_update", true);
                MsgManager.Broadcast(MsgHelper.Action("Mail", "action_mail_tab_btn"), map);
                break;
        }
        // The window is closed last, after the next window has been asked to open.
        MsgManager.Broadcast(MsgHelper.Action("MailDetail", "action_close"), hash_param);
    }

    /// <summary>
    /// Loads the next page of the conversation when the model says the list needs it, for example
    /// m_cur_page 2 requests page 3; it indexes entry 0, so it needs the non-empty list that
    /// action_open guarantees for types 0, 4 and 10.
    /// </summary>
    IEnumerator action_add_more_mail_item(Hashtable hash_param)
    {
        bool m_request_mail = MailModel.DetailMailListIsNeedUpdate(m_detail_mail_list.m_mail_detail_list[0]);
        if (m_request_mail)
        {
            MailDetail md = m_detail_mail_list.m_mail_detail_list[0];
            MdNetParam param = MailModel.RequestSecondMailList(md, m_detail_mail_list.m_cur_page + 1);
            yield return StartCoroutine(NetProtocol.SyncRequest(param));
            int err_code = NetProtocol.GetErrCode(param, true);
            if (err_code != 0)
            {
                yield break;
            }

            // On success the list is reread from the model through mail_brief, and re_pos false
            // keeps the scroll position while the new items are added.
            m_detail_mail_list = MailModel.GetDetailMailList(mail_brief);

            AddParam(hash_param, "detail_mail_list", m_detail_mail_list);
            AddParam(hash_param, "refresh_flag", true);
            AddParam(hash_param, "re_pos", false);
        }
        else
        {
            // With nothing to load, refresh_flag false tells the view no new items came.
            AddParam(hash_param, "refresh_flag", false);
        }

        RenderView(hash_param);
    }

    /// <summary>
    /// Closes this window and reopens the screen it came from: the mail tab for types 0, 4 and 10,
    /// or the mail list of the current type and brief otherwise.
    /// </summary>
    public IEnumerator action_mail_page_list_back_btn(Hashtable hash_param)
    {
        MsgManager.Broadcast(MsgHelper.Action("MailDetail", "action_close"), null);
        Hashtable map = new Hashtable();

        // The scroll position is reset only when the window was opened from an event.
        if (m_open_from_event)
        {
            map.Add("open_from_event", true);
            map.Add("re_pos", true);
        }
        else
        {
            map.Add("re_pos", false);
        }

        if (m_display_type == 0 || m_display_type == 4 || m_display_type == 10)
        {
            map.Add("need_update", false);
            map.Add("open_from_maildetail", true);
            MsgManager.Broadcast(MsgHelper.Action("Mail", "action_mail_tab_btn"), map);
        }
        else
        {
            map.Add("mail_type", m_display_type);
            map.Add("mail_brief", mail_brief);
            MsgManager.Broadcast(MsgHelper.Action("MailListInfo", "action_open"), map);
        }

        RenderView(hash_param);
        yield break;
    }

    /// <summary>
    /// Transform of the previously clicked list item; null until the first click.
    /// </summary>
    private Transform last_tran;

    /// <summary>
    /// Passes both the previously and the newly clicked item transforms to the view, then remembers
    /// the new one for the next click.
    /// </summary>
    public IEnumerator action__d__d__d_mail_list_item(Hashtable hash_param)
    {
        AddParam(hash_param, "last_click_transform", last_tran);
        Transform cur_tran = (Transform) hash_param["button"];
        AddParam(hash_param, "item_click_transform", cur_tran);
        last_tran = cur_tran;
        RenderView(hash_param);
        yield break;
    }

    /// <summary>
    /// Stars or unstars every chat in m_player_mail under the window's display type, so
    /// action_player_mail_page must have built m_player_mail first.
    /// </summary>
    public IEnumerator action_mail_mark_btn(Hashtable hash_param)
    {
        List<long> mail_list = new List<long>();
        foreach (MailChat mail_chat in m_player_mail.m_mail_detail_list)
        {
            mail_list.Add(mail_chat.m_id);
        }
        if (m_player_mail.m_star)
        {
            MailModel.DetailMailListUnStar(m_display_type, mail_list);
            m_player_mail.m_star = false;
        }
        else
        {
            MailModel.DetailMailListStar(m_display_type, mail_list);
            m_player_mail.m_star = true;
        }
        RenderView(hash_param);
        yield break;
    }

    /// <summary>
    /// Checks whether the whole conversation may be deleted: a starred conversation is refused, and
    /// so is any mail that is an uncollected, non-pick gift not sent by the user; otherwise a
    /// confirm dialog routes OK to action_mail_confirm_delete.
    /// </summary>
    public IEnumerator action_mail_delete_btn(Hashtable map)
    {
        if (m_player_mail.m_star)
        {
            Hashtable hash = new Hashtable();
            hash.Add("status", 0);
            hash.Add("content", DocmData.GetErrorDesc(10138));
            MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), hash);
            yield break;
        }

        foreach (MailDetail mail in m_detail_mail_list.m_mail_detail_list)
        {
            if (!mail.m_has_collect_reward && GiftModel.IsGift(mail) && !mail.m_is_pick_type && mail.m_player_id.m_sender_id != UserData.GetUserId())
            {
                //is a gift, and not collected
                Hashtable hash = new Hashtable();
                hash.Add("status", 0);
                hash.Add("content", DocmData.GetErrorDesc(10146));
                MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), hash);
                yield break;
            }
        }

        Hashtable confirm_map = new Hashtable();
        confirm_map.Add("status", 1);
        confirm_map.Add("content", DocmData.GetErrorDesc(8));
        confirm_map.Add("ok_callback", MsgHelper.Action("MailDetail", "action_mail_confirm_delete"));
        confirm_map.Add("cancel_callback", MsgHelper.Action("MailDetail", "action_cancel"));
        MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), confirm_map);
    }

    /// <summary>
    /// Deletes the conversation on the server: one MailParam carries the first chat id with op type
    /// 1, while the single-mail deletes here use op type 0; list[0] needs at least one chat.
    /// </summary>
    public IEnumerator action_mail_confirm_delete(Hashtable map)
    {
        Hashtable hash_param = new Hashtable();
        List<long> list = new List<long>();
        foreach (MailChat mail_chat in m_player_mail.m_mail_detail_list)
        {
            list.Add(mail_chat.m_id);
        }

        List<MailParam> mp_list = new List<MailParam>();
        MailParam mp = default(MailParam);
        mp.m_mail_id = list[0];
        mp.m_op_type = 1;
        mp_list.Add(mp);
        MdNetParam md_param = MailModel.RequestDeleteMailList(mp_list);
        yield return StartCoroutine(NetProtocol.SyncRequest(md_param));
        int err_code = NetProtocol.GetErrCode(md_param, true);
        if (err_code != 0)
        {
            yield break;
        }

        // On success this window closes and the mail tab opens with need_update so the list is
        // fetched again.
        MsgManager.Broadcast(MsgHelper.Action("MailDetail", "action_close"), map);
        hash_param.Add("re_pos", true);
        hash_param.Add("need_update", true);
        MsgManager.Broadcast(MsgHelper.Action("Mail", "action_mail_tab_btn"), hash_param);
    }

    /// <summary>
    /// Cancel target for every confirm dialog here; it does nothing.
    /// </summary>
    public IEnumerator action_cancel(Hashtable param)
    {
        yield break;
    }

    /// <summary>
    /// Deletes a single message. The confirm dialog is opened first. The message id is then read
    /// from the nearest ancestor whose name holds a parameter (Util.PARAM_SPLIT), and
    /// m_item_mail_id holds it for the confirm step.
    /// </summary>
    public IEnumerator action_item_delete_btn(Hashtable hash_param)
    {
        if (m_player_mail.m_star)
        {
            Hashtable hash = new Hashtable();
            hash.Add("status", 0);
            hash.Add("content", DocmData.GetErrorDesc(10138));
            MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), hash);
            yield break;
        }

        Hashtable map = new Hashtable();
        map.Add("status", 1);
        map.Add("content", DocmData.GetErrorDesc(8));
        map.Add("ok_callback", MsgHelper.Action("MailDetail", "action_item_confirm_delete_btn"));
        map.Add("cancel_callback", MsgHelper.Action("MailDetail", "action_cancel"));
        MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), map);

        Transform cur_tran = (Transform) hash_param["button"];
        // Climbs from the pressed button through its parents until a name contains the parameter
        // separator; that name carries the mail id as its second parameter.
        while (!cur_tran.name.Contains(Util.PARAM_SPLIT))
        {
            cur_tran = cur_tran.parent;
        }

        List<string> valueList = Util.GetParamList(cur_tran.name);

        // If parsing fails, the id is set to -1 so that the confirm step sends nothing.
        if (!long.TryParse(valueList[1], out m_item_mail_id))
        {
            m_item_mail_id = -1;
        }
    }

    /// <summary>
    /// Deletes the mail picked by action_item_delete_btn: the -1 sentinel stops it, otherwise the
    /// server delete runs with op type 0 and waits for the reply.
    /// </summary>
    public IEnumerator action_item_confirm_delete_btn(Hashtable hash_param)
    {
        if (m_item_mail_id == -1)
        {
            Debug.LogError("invalid playermail id");
            yield break;
        }

        List<long> list = new List<long>();
        list.Add(m_item_mail_id);

        List<MailParam> mp_list = new List<MailParam>();
        MailParam mp = default(MailParam);
        mp.m_mail_id = m_item_mail_id;
        mp.m_op_type = 0;
        mp_list.Add(mp);
        MdNetParam net_param = MailModel.RequestDeleteMailList(mp_list);

        yield return StartCoroutine(NetProtocol.SyncRequest(net_param));
        int err_code = NetProtocol.GetErrCode(net_param, true);
        if (err_code != 0)
        {
            yield break;
        }

        // The local delete uses type 0 only for display type 0 and type 10 for every other display
        // type.
        if (m_display_type == 0)
        {
            bool result1 = MailModel.DetailMailListDelete(0, list);
        }
        else
        {
            bool result2 = MailModel.DetailMailListDelete(10, list);
        }

        // Reopens this window through action_open with delete_refresh, so the conversation is
        // reloaded for the same mail_brief and the scroll position is kept.
        Hashtable map = new Hashtable();
        map.Add("delete_refresh", true);
        map.Add("mail_type", m_display_type);
        map.Add("mail_brief", mail_brief);
        MsgManager.Broadcast(MsgHelper.Action("MailDetail", "action_open"), map);
    }

    /// <summary>
    /// Opens the write window for a reply with the address locked: type 0 replies to the
    /// conversation partner, type 10 sends uid 0 with type 4 and no address, and other types reply
    /// to the sender of the shown mail.
    /// </summary>
    public IEnumerator action_reply_btn(Hashtable hash_param)
    {
        Hashtable map = new Hashtable();
        List<string> address_list = new List<string>();
        if (m_display_type == 0)
        {
            // The address is the last space-separated word of the player name, so "[AB] Name"
            // gives "Name".
            string[] m_name_list = m_player_mail.m_playname.Split(' ');
            string m_name = m_name_list[m_name_list.Length - 1];
            address_list.Add(m_name);

            map.Add("uid", (int) m_player_mail.m_receive_id);
            map.Add("call_back", MsgHelper.Action(m_cur_plugin, "action_reply_call_back"));
        }
        else if (m_display_type == 10)
        {
            map.Add("uid", 0);
            map.Add("type", 4);
            map.Add("call_back", MsgHelper.Action(m_cur_plugin, "action_reply_call_back"));
        }
        else
        {
            address_list.Add(m_mail_detail.m_from);
            map.Add("uid", (int) m_mail_detail.m_player_id.m_sender_id);
            map.Add("call_back", MsgHelper.Action(m_cur_plugin, "action_alliance_mail_reply_call_back"));
            map.Add("type", 0);
        }

        map.Add("address_list", address_list);
        map.Add("can_addr_edit", false);
        MsgManager.Broadcast(MsgHelper.Action("MailWrite", "action_open"), map);
        yield break;
    }

    /// <summary>
    /// After a reply is sent, refreshes page 1 of the main mail list and then page 1 of this
    /// conversation; either failure closes the Mail window, and success reopens this window without
    /// a scroll reset.
    /// </summary>
    public IEnumerator action_reply_call_back(Hashtable hash_param)
    {
        MdNetParam param = MailModel.RequestMainMailList(1);
        yield return StartCoroutine(NetProtocol.SyncRequest(param));
        int err_code = NetProtocol.GetErrCode(param, true);
        if (err_code != 0)
        {
            MsgManager.Broadcast(MsgHelper.Action("Mail", "action_close"), null);
            yield break;
        }

        param = MailModel.RequestSecondMailList(mail_brief, 1);
        yield return StartCoroutine(NetProtocol.SyncRequest(param));
        err_code = NetProtocol.GetErrCode(param, true);
        if (err_code != 0)
        {
            MsgManager.Broadcast(MsgHelper.Action("Mail", "action_close"), null);
            yield break;
        }

        Hashtable map = new Hashtable();
        map.Add("re_pos", false);
        map.Add("mail_type", m_display_type);
        // mail_brief is not passed, so action_open keeps the brief already held in the field.
        MsgManager.Broadcast(MsgHelper.Action("MailDetail", "action_open"), map);
    }

    /// <summary>
    /// Runs the same two refreshes as action_reply_call_back after a gift is sent, but does not
    /// reopen this window.
    /// </summary>
    public IEnumerator action_gift_send_call_back(Hashtable hash_param)
    {
        MdNetParam param = MailModel.RequestMainMailList(1);
        yield return StartCoroutine(NetProtocol.SyncRequest(param));
        int err_code = NetProtocol.GetErrCode(param, true);
        if (err_code != 0)
        {
            MsgManager.Broadcast(MsgHelper.Action("Mail", "action_close"), null);
            yield break;
        }

        param = MailModel.RequestSecondMailList(mail_brief, 1);
        yield return StartCoroutine(NetProtocol.SyncRequest(param));
        err_code = NetProtocol.GetErrCode(param, true);
        if (err_code != 0)
        {
            MsgManager.Broadcast(MsgHelper.Action("Mail", "action_close"), null);
            yield break;
        }
        
    }

    /// <summary>
    /// After a gift is opened, refreshes the main list, marks the gift at item_idx as collected in
    /// the held list, then reopens this window with the held brief.
    /// </summary>
    public IEnumerator action_gift_open_call_back(Hashtable hash_param)
    {
        MdNetParam param = MailModel.RequestMainMailList(1);
        yield return StartCoroutine(NetProtocol.SyncRequest(param));
        int err_code = NetProtocol.GetErrCode(param, true);
        if (err_code != 0)
        {
            MsgManager.Broadcast(MsgHelper.Action("Mail", "action_close"), null);
            yield break;
        }

        int item_idx= (int) hash_param["item_idx"];
        // MailDetail is a struct: the changed copy is put back in its place.
        MailDetail collected_mail = m_detail_mail_list.m_mail_detail_list[item_idx];
        collected_mail.m_has_collect_reward = true;
        m_detail_mail_list.m_mail_detail_list[item_idx] = collected_mail;

        Hashtable map = new Hashtable();
        map.Add("re_pos", false);
        map.Add("mail_type", m_display_type);
        MsgManager.Broadcast(MsgHelper.Action("MailDetail", "action_open"), map);
    }

    /// <summary>
    /// After an alliance mail reply only the main list is refreshed; a failure closes the Mail
    /// window.
    /// </summary>
    public IEnumerator action_alliance_mail_reply_call_back(Hashtable hash_param)
    {
        MdNetParam param = MailModel.RequestMainMailList(1);
        yield return StartCoroutine(NetProtocol.SyncRequest(param));
        int err_code = NetProtocol.GetErrCode(param, true);
        if (err_code != 0)
        {
            MsgManager.Broadcast(MsgHelper.Action("Mail", "action_close"), null);
            yield break;
        }
    }

    /// <summary>
    /// Opens the write window prefilled with the content, sender and recipient of the list mail
    /// whose id sits in the nearest ancestor name.
    /// </summary>
    public IEnumerator action_item_copy_btn(Hashtable hash_param)
    {
        Transform cur_tran = (Transform) hash_param["button"];
        while (!cur_tran.name.Contains(Util.PARAM_SPLIT))
        {
            cur_tran = cur_tran.parent;
        }

        List<string> valueList = Util.GetParamList(cur_tran.name);
        long mail_id;
        // A failed parse leaves mail_id at 0, and an id found in no list entry leaves mail as a
        // default MailDetail, so the fields passed on are its defaults.
        long.TryParse(valueList[1], out mail_id);

        MailDetail mail = new MailDetail();
        for (int i = 0; i < m_detail_mail_list.m_mail_detail_list.Count; i++)
        {
            MailDetail cur_mail = m_detail_mail_list.m_mail_detail_list[i];
            if (mail_id == cur_mail.m_id)
            {
                mail = cur_mail;
                break;
            }
        }

        Hashtable map = new Hashtable();
        map.Add("content", mail.m_content);
        map.Add("from", mail.m_from);
        map.Add("to", mail.m_to);
        map.Add("call_back", MsgHelper.Action(m_cur_plugin, "action_reply_call_back"));

        MsgManager.Broadcast(MsgHelper.Action("MailWrite", "action_open"), map);
        yield break;
    }

    /// <summary>
    /// Opens player info for the sender of the mail whose id sits in the name of the button's
    /// grandparent; this is a fixed two levels, not a search up the parents.
    /// </summary>
    public IEnumerator action_player_icon(Hashtable hash_param)
    {
        Transform btn_tran = (Transform) hash_param["button"];
        List<string> value_list = Util.GetParamList(btn_tran.parent.parent.name);
        long mail_id;
        long.TryParse(value_list[1], out mail_id);
        MailDetail mail = new MailDetail();
        for (int i = 0; i < m_detail_mail_list.m_mail_detail_list.Count; i++)
        {
            MailDetail cur_mail = m_detail_mail_list.m_mail_detail_list[i];
            if (mail_id == cur_mail.m_id)
            {
                mail = cur_mail;
                break;
            }
        }

        // Mails of send type 5 open no player info.
        if (mail.m_send_type == 5)
        {
            yield break;
        }

        Hashtable hash = new Hashtable();
        hash.Add("player_id", (int) mail.m_player_id.m_sender_id);
        hash.Add("callback", MsgHelper.Action(m_cur_plugin, "action_playerinfo_callback"));


        // The player id is sent again as callback_param so action_playerinfo_callback receives it.
        Hashtable callback_param = new Hashtable();
        callback_param.Add("player_id", (int) mail.m_player_id.m_sender_id);
        hash.Add("callback_param", callback_param);
        MsgManager.Broadcast(MsgHelper.Action("PlayerInfo", "action_open"), hash);
    }

    /// <summary>
    /// Updates the block flag of the conversation after the player info window reports back,
    /// skipping the user's own id.
    /// </summary>
    public IEnumerator action_playerinfo_callback(Hashtable hash_param)
    {
        int player_id = (int) hash_param["player_id"];
        if (player_id == UserData.GetUserId())
        {
            yield break;
        }

        if (BlackListModel.IsInBlackList(player_id))
        {
            m_player_mail.m_block = true;
        }
        else
        {
            m_player_mail.m_block = false;
        }

        AddParam(hash_param, "player_mail", m_player_mail);
        RenderView(hash_param);
    }

    /// <summary>
    /// Joining from an invitation asks for confirmation first when the player already has an
    /// alliance; otherwise action_confirm_accept is broadcast straight away.
    /// </summary>
    public IEnumerator action_accept_btn(Hashtable hash_param)
    {
        if (UserData.GetAllianceId() > 0)
        {
            Hashtable map = new Hashtable();
            map.Add("status", 1);
            map.Add("content", DocmData.GetErrorDesc(10198));
            map.Add("ok_callback", MsgHelper.Action("MailDetail", "action_confirm_accept"));
            map.Add("cancel_callback", MsgHelper.Action("MailDetail", "action_cancel"));
            MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), map);
        }
        else
        {
            MsgManager.Broadcast(MsgHelper.Action("MailDetail", "action_confirm_accept"), new Hashtable());
        }
        yield break;
    }

    /// <summary>
    /// Sends the join request for the invited alliance and waits; on success it closes all windows,
    /// opens the Alliance window and caches the accepted invite in MailModel, and on an error code
    /// it stops.
    /// </summary>
    public IEnumerator action_confirm_accept(Hashtable hash_param)
    {
        MdNetParam mdnp = MailModel.RequestAlInvitedJoin(m_mail_detail.m_alliance_info.m_al_id);
        yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));
        int err_code = NetProtocol.GetErrCode(mdnp, true);
        if (err_code != 0)
        {
            yield break;
        }

        TipModel.AddTips(null);

        MdUtil.CloseAllWindow();
        MsgManager.Broadcast(MsgHelper.Action("Alliance", "action_open"), new Hashtable());

        MailModel.CacheAcceptAllianceInvite(m_mail_detail);
    }

    /// <summary>
    /// Closing only redraws with the given table.
    /// </summary>
    public override IEnumerator action_close(Hashtable map)
    {
        RenderView(map);
        yield break;
    }

    /// <summary>
    /// Opens the alliance details of the mail's alliance without the membership check made by
    /// action_alliance_btn.
    /// </summary>
    public IEnumerator action_alliance_bg(Hashtable hash_param)
    {
        Hashtable hash = new Hashtable();
        hash.Add("aid", (int) m_mail_detail.m_alliance_info.m_al_id);
        MsgManager.Broadcast(MsgHelper.Action("AllianceDetails", "action_open"), hash);
        yield break;
    }

    /// <summary>
    /// Passes the id of the list mail found in the nearest ancestor name to the view; a failed
    /// parse passes 0.
    /// </summary>
    public IEnumerator action_item_translate_btn(Hashtable hash_param)
    {
        Transform cur_tran = (Transform) hash_param["button"];
        while (!cur_tran.name.Contains(Util.PARAM_SPLIT))
        {
            cur_tran = cur_tran.parent;
        }

        List<string> valueList = Util.GetParamList(cur_tran.name);
        long mail_id;
        long.TryParse(valueList[1], out mail_id);

        AddParam(hash_param, "mail_id", mail_id);
        RenderView(hash_param);
        yield break;
    }

    /// <summary>
    /// Passes the id of the shown mail for translation.
    /// </summary>
    public IEnumerator action_translate_btn(Hashtable hash_param)
    {
        long mail_id = m_mail_detail.m_id;
        AddParam(hash_param, "mail_id", mail_id);
        RenderView(hash_param);
        yield break;
    }

    /// <summary>
    /// Blocks or unblocks the other side of the conversation, taken from the first mail: when the
    /// receiver is the user the sender is used, otherwise the receiver, so with user 7, sender 3
    /// and receiver 7 the other player is 3.
    /// </summary>
    public IEnumerator action_block_btn(Hashtable hash_param)
    {
        long m_other_player_id = m_detail_mail_list.m_mail_detail_list[0].m_player_id.m_receiver_id == UserData.GetUserId() ? m_detail_mail_list.m_mail_detail_list[0].m_player_id.m_sender_id : m_detail_mail_list.m_mail_detail_list[0].m_player_id.m_receiver_id;
        //I am not blocking myself
        if (m_other_player_id == UserData.GetUserId())
        {
            SetErrorWindow(DocmData.GetErrorDesc(10202), 0);
            yield break;
        }

        // An already blocked player is unblocked at once, without waiting for the server, and the
        // flag is cleared before the redraw.
        if (BlackListModel.IsInBlackList((int)m_other_player_id))
        {
            MdNetParam mdnp = BlackListModel.RequestRemoveBlackList(m_other_player_id);
            NetProtocol.AsyncRequest(mdnp);
            m_player_mail.m_block = false;
            RenderView(hash_param);
            yield break;
        }

        // A new block first asks for confirmation; the other player id goes in the callback
        // parameters as a long.
        string callback = MsgHelper.Action("MailDetail", "action_block_btn_callback");
        Hashtable ok_callback_param = new Hashtable();
        ok_callback_param.Add("other_player_id", m_other_player_id);

        string title = DocmData.GetLabel(31046);
        string content = DocmData.GetLabel(31054);

        MdUtil.ConsumeRemind(callback, title, ok_callback_param, content, string.Empty, string.Empty);

        yield break;
    }

    /// <summary>
    /// Runs after the block confirmation: unblocks a blocked player without waiting, or adds the
    /// player to the block list and waits for the server, setting the flag only after success.
    /// </summary>
    public IEnumerator action_block_btn_callback(Hashtable hash_param)
    {
        long other_player_id = (long) hash_param["other_player_id"];

        // The stored name is the text after the last ')' in the player name, so "(AB)Name" gives
        // "Name".
        string[] player_name = m_player_mail.m_playname.Split(')');
        string real_name = player_name[player_name.Length - 1];

        if (BlackListModel.IsInBlackList((int)other_player_id))
        {
            MdNetParam mdnp = BlackListModel.RequestRemoveBlackList(other_player_id);
            NetProtocol.AsyncRequest(mdnp);
            m_player_mail.m_block = false;
        }
        else
        {
            string icon_name = mail_brief.m_icon_name;
            // The icon id is the number after the first '-' in the brief's icon name, so "icon-12"
            // gives 12; int.Parse throws if that part is not a number.
            int icon_id = int.Parse(icon_name.Split('-')[1]);
                
            MdNetParam md_param = BlackListModel.RequestInsertBlackList(other_player_id, real_name, icon_id);
            yield return StartCoroutine(NetProtocol.SyncRequest(md_param));
            int err_code = NetProtocol.GetErrCode(md_param, true);
            if (err_code != 0)
            {
                yield break;
            }
            m_player_mail.m_block = true;
        }

        RenderView(hash_param);
    }

    /// <summary>
    /// Opens the event detail page of the shown mail's event type as the top page.
    /// </summary>
    IEnumerator action_event_brief_root(Hashtable map)
    {
        EVENT_PAGE event_page = EVENT_PAGE.EVENT_DETAIL_PAGE;
        int event_type = m_mail_detail.m_event_type;

        AddParam(map, "page_state", event_page);
        AddParam(map, "event_type", event_type);
        AddParam(map, "top", true);

        RenderView(map);
        yield break;
    }

    IEnumerator action_theme_event_brief_root(Hashtable hash_param)
    {
        RenderView(hash_param);
        yield break;
    }

    /// <summary>
    /// Shows a message in the Error window; status defaults to 0, the value used for messages
    /// without callbacks.
    /// </summary>
    void SetErrorWindow(string content, int status = 0)
    {
        Hashtable map = new Hashtable();
        map.Add("status",status);
        map.Add("content",content);
        MsgManager.Broadcast(MsgHelper.Action("Error","action_open"),map);
    }

    /// <summary>
    /// Collects a gift's reward: waits for the server, removes the top tip whatever the result, and
    /// stops on an error code; on success it plays the gift animation, waits 1.75 seconds, then
    /// broadcasts the callback named by the caller with the gift data.
    /// </summary>
    IEnumerator action_gift_open_btn(Hashtable map)
    {
        MailChat mail_chat = (MailChat)map["gift"];
        Transform cur_tran = (Transform)map["cur_btn"];
        int is_self = (int)map["is_self"];
        string callback = (string)map["callback"];
        int item_idx = (int) map["item_idx"];

        MdNetParam param = MailModel.RequestCollectMailReward(mail_chat.m_id);
        yield return StartCoroutine(NetProtocol.SyncRequest(param));
        TipModel.RemoveTopTips();
        int err_code = NetProtocol.GetErrCode(param, true);
        if (err_code != 0)
        {
            yield break;
        }
        Hashtable hash = new Hashtable();
        hash.Add("gift", mail_chat);
        hash.Add("cur_btn", cur_tran);
        hash.Add("is_self", is_self);
        hash.Add("item_idx", item_idx);

        MsgManager.Broadcast(MsgHelper.Action("GiftAnim", "action_mail_gift_open"), null);
        yield return new WaitForSeconds(1.75f);

        MsgManager.Broadcast(MsgHelper.Action("MailDetail", callback), hash);

        // The collection is cached against m_mail_detail, the mail held by the controller.
        MailModel.CacheCollectMailReward(m_mail_detail);

        RenderView(map);
    }

    /// <summary>
    /// Passes the gift, its button, is_self and index back to the view with is_collect set to 1.
    /// </summary>
    IEnumerator action_gift_open_btn_callback(Hashtable map)
    {
        MailChat mail_chat = (MailChat) map["gift"];
        Transform cur_tran = (Transform) map["cur_btn"];
        int is_self = (int) map["is_self"];
        int item_idx = (int) map["item_idx"];
        AddParam(map, "gift", mail_chat);
        AddParam(map, "is_self", is_self);
        AddParam(map, "cur_btn", cur_tran);
        AddParam(map, "is_collect", 1);
        AddParam(map, "item_idx", item_idx);

        RenderView(map);
        yield break;
    }

    /// <summary>
    /// Passes the pressed item button on to the view.
    /// </summary>
    IEnumerator action_item_jump_btn(Hashtable map)
    {
        Transform cur_btn = (Transform)map["button"];
        AddParam(map, "button", cur_btn);
        RenderView(map);
        yield break;
    }
}
