/*
 * Runs the quest window, which has an empire tab, daily, alliance and VIP timed-quest tabs and a
 * detail view. Every action_ coroutine takes a Hashtable, fills it with AddParam and hands it to
 * RenderView. Tab handlers record the chosen tab in m_last_select_tab and m_cur_btn_type. Item
 * taps record m_idx or m_top_quest_to_calim_id, and the detail buttons read those fields back
 * later, so an item tap must come before its detail actions. Claim and start buttons send async
 * requests whose success callback reopens the window through action_open. Refresh buttons store a
 * request in m_cur_mdnp until the prompt's confirm callback sends it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class QuestCtl : WindowBaseCtl
{
    // data
    private QuestDetail m_top_quest_detail = new QuestDetail();

    // tab
    private int m_last_select_tab;
    /// <summary>
    /// Button type of the tab last opened. It is passed to NetParamCtlModel to block item taps
    /// while a request is waiting, and it is copied into each callback hash so the success callback
    /// can tell whether the tab changed during the request.
    /// </summary>
    private BUTTON_TYPE m_cur_btn_type;
    /// <summary>
    /// Index of the timed quest last tapped in the list, or -1 while a tap is being parsed. The
    /// detail speed-up, claim, start and refresh actions reuse it against m_last_select_tab, so it
    /// only makes sense for the tab it was taken from.
    /// </summary>
    private int m_idx;
    /// <summary>
    /// Refresh request built by the use or buy refresh buttons. It is held here until
    /// action_refresh_confirm runs from the prompt's right button.
    /// </summary>
    private MdNetParam m_cur_mdnp;
    /// <summary>
    /// Id of the top quest last tapped through action__d_top_quest_to_claim_item. The detail claim
    /// and start buttons send it.
    /// </summary>
    private int m_top_quest_to_calim_id;

    //=========================================================================
    // override function
    //=========================================================================

    public static void Init()
    {
        // Static registration of the three names that asynchronous request results are posted
        // under. Each key is the action name with Const.ASY_REQ_PREFIX in front, and it maps to
        // the same action name without the prefix.
        MsgManager.AddListener(Const.ASY_REQ_PREFIX + MsgHelper.Action("Quest", "action_reset_btn"),
            MsgHelper.Action("Quest", "action_reset_btn"), false);
        MsgManager.AddListener(Const.ASY_REQ_PREFIX + MsgHelper.Action("Quest", "action_request_success_callback"),
            MsgHelper.Action("Quest", "action_request_success_callback"), false);
        MsgManager.AddListener(Const.ASY_REQ_PREFIX + MsgHelper.Action("Quest", "action_request_failed_callback"),
            MsgHelper.Action("Quest", "action_request_failed_callback"), false);
    }

    /// <summary>
    /// Runs the base init to completion first, so m_cur_plugin is set before it is used to build
    /// the listener targets below.
    /// </summary>
    public IEnumerator action_init(Hashtable hash_param)
    {
        yield return StartCoroutine(base.action_init(hash_param));

        // register message callback
        MsgManager.AddListener(MsgHelper.Action("refresh", "adv_data_refresh"),
            MsgHelper.Action(m_cur_plugin, "action_refresh_adv_window"), false);

        // VIP activity changes from the system are routed into this window, so the current tab can
        // be redrawn with the new vip_active flag.
        MsgManager.AddListener(MsgHelper.Action("system", "action_vip_unactive"),
        MsgHelper.Action(m_cur_plugin, "action_vip_unactive"), false);
        MsgManager.AddListener(MsgHelper.Action("system", "action_vip_active"),
        MsgHelper.Action(m_cur_plugin, "action_vip_active"), false);
        // The same system action_vip_unactive message is also bound to action_quest_detail_close,
        // so one broadcast drives both the tab redraw and the detail back navigation.
        MsgManager.AddListener(MsgHelper.Action("system", "action_vip_unactive"),
            MsgHelper.Action(m_cur_plugin, "action_quest_detail_close"), false);
    }

    /// <summary>
    /// Opens or refreshes the window. It refreshes the timed quests from the server, picks the tab
    /// to show, and renders all four lists in one view update.
    /// </summary>
    public override IEnumerator action_open(Hashtable map)
    {
        yield return StartCoroutine(base.action_open(map));

        // layer
        if(false == gameObject.activeInHierarchy)
            gameObject.SetActive(true);

        // manual close
        Hashtable close_hash = new Hashtable();
        // Tells the menu that the window opened, sending BUTTON_TYPE.NONE as the button type.
        close_hash.Add("btn_type", (int)BUTTON_TYPE.NONE);
        MsgManager.Broadcast(MsgHelper.Action("refresh", "action_menu_window_open"), close_hash);

        // request time quest(refresh time quest)
        MdNetParam mdnp = new MdNetParam(Const.s_server_url, proto.get_time_quest, (int)BUTTON_TYPE.NONE);
        // A synchronous request, so the QuestModel reads below see the refreshed timed-quest data.
        yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));

        QuestList empire_list = QuestModel.GetQuestList();
        TimeQuestList daily_list = QuestModel.GetTimeQuest((int)SeqType.TIME_QUEST_DAILY).m_time_quest_list;
        TimeQuestList alliance_list = QuestModel.GetTimeQuest((int)SeqType.TIME_QUEST_ALLIANCE).m_time_quest_list;
        TimeQuestList vip_list = QuestModel.GetTimeQuest((int)SeqType.TIME_QUEST_VIP).m_time_quest_list;

        // decide status
        int status = 0;
        // A tab is picked only while the QuestGuide window is inactive. Otherwise status stays 0.
        // A caller's "status" always wins. Without it, the order is: an empire quest ready to
        // finish; then daily, alliance or VIP when that list has only wait-start entries; then any
        // list with finished entries. Example: empire finish 0, daily waitstart 3, running 0,
        // finish 0 gives TIME_QUEST_DAILY, even when the alliance list has finished entries. If
        // nothing matches, status stays 0.
        if (false == WindowManager.GetActive("QuestGuide"))
        {
            if (map.ContainsKey("status"))
                status = (int)map["status"];
            else if (0 < empire_list.m_finish_list.Count)
                status = (int)SeqType.NORMAL_QUEST;
            else if (0 < daily_list.m_waitstart_list.Count && 0 == daily_list.m_running_list.Count && 0 == daily_list.m_finish_list.Count)
                status = (int)SeqType.TIME_QUEST_DAILY;
            else if (0 < alliance_list.m_waitstart_list.Count && 0 == alliance_list.m_running_list.Count && 0 == alliance_list.m_finish_list.Count)
                status = (int)SeqType.TIME_QUEST_ALLIANCE;
            else if (0 < vip_list.m_waitstart_list.Count && 0 == vip_list.m_running_list.Count && 0 == vip_list.m_finish_list.Count)
                status = (int)SeqType.TIME_QUEST_VIP;
            else if (0 < daily_list.m_finish_list.Count)
                status = (int)SeqType.TIME_QUEST_DAILY;
            else if (0 < alliance_list.m_finish_list.Count)
                status = (int)SeqType.TIME_QUEST_ALLIANCE;
            else if (0 < vip_list.m_finish_list.Count)
                status = (int)SeqType.TIME_QUEST_VIP;
        }

        // decide repos
        bool re_pos = true;
        // Caller flags default to true when absent: re_pos here, then vip_active and refresh_adv
        // below. The refresh and claim paths send re_pos false.
        if (map.ContainsKey("re_pos"))
            re_pos = (bool)map["re_pos"];

        // decide vip_active
        bool vip_active = true;
        if (map.ContainsKey("vip_active"))
            vip_active = (bool)map["vip_active"];


        // data to view
        ClearParam(map);
        // All values are read from map before the parameters added below are rendered. This
        // matters because the same Hashtable object goes on to the view.
        AddParam(map, "status", status);
        AddParam(map, "re_pos", re_pos);
        AddParam(map, "empire_list", empire_list);
        AddParam(map, "daily_list", daily_list);
        AddParam(map, "alliance_list", alliance_list);
        AddParam(map, "vip_list", vip_list);

        // ============================================
        AdvDetail adv_detail = AdvModel.GetAdvDetail();
        // The adv data is rendered together with the quest lists. The callers in this class that
        // reopen the window pass refresh_adv false.
        bool refresh_adv = true;
        if (map.ContainsKey("refresh_adv"))
            refresh_adv = (bool)map["refresh_adv"];
        AddParam(map, "refresh_adv", refresh_adv);
        AddParam(map, "adv_detail", adv_detail);
        // ============================================

        AddParam(map, "vip_active", vip_active);

        RenderView(map);
    }

    //=========================================================================
    // Quest list page function
    //=========================================================================

    IEnumerator action_speedup_btn(Hashtable map)
    {
        // check vip
        if (true == VipUnactive())
            yield break;

        // Parses the quest index from the first parameter of the name three levels above the
        // button. int.Parse throws if that first parameter is not numeric.
        m_idx = -1;
        Transform tf = (Transform)map["button"];
        List<string> to_claim_param_list = Util.GetParamList(tf.parent.parent.parent.name);
        m_idx = int.Parse(to_claim_param_list[0]);

        // get time quest detail by idx
        TimeQuestDetail time_quest_detail = QuestModel.GetTimeQuestDetailByIdx(m_last_select_tab, m_idx);

        // speed up
        Hashtable callback_param = new Hashtable();
        // re_pos false is handed back to action_vip_tab_btn once the speed-up window finishes, so
        // the redrawn VIP list keeps its scroll position.
        callback_param.Add("re_pos", false);
        // map.Add throws if the incoming map already holds any of these keys. The speed-up window
        // receives the quest plus the action to call and its parameters.
        map.Add("vip_quest", time_quest_detail);
        map.Add("m_action_callback", MsgHelper.Action("Quest", "action_vip_tab_btn"));
        map.Add("m_callback_param", callback_param);
        MsgManager.Broadcast(MsgHelper.Action("VipQuestSpeedUp", "action_open"), map);
    }

    /// <summary>
    /// Same as action_speedup_btn, but it reuses m_idx from the earlier item tap instead of parsing
    /// the button. On completion it calls back action_refresh_quest_detail, which redraws the
    /// detail view.
    /// </summary>
    IEnumerator action_quest_detail_speedup_btn(Hashtable map)
    {
        // check vip
        if (true == VipUnactive())
            yield break;

        // get time quest detail by idx
        TimeQuestDetail time_quest_detail = QuestModel.GetTimeQuestDetailByIdx(m_last_select_tab, m_idx);

        // speed up
        Hashtable callback_param = new Hashtable();
        map.Add("vip_quest", time_quest_detail);
        map.Add("m_action_callback", MsgHelper.Action("Quest", "action_refresh_quest_detail"));
        map.Add("m_callback_param", callback_param);
        MsgManager.Broadcast(MsgHelper.Action("VipQuestSpeedUp", "action_open"), map);
    }

    /// <summary>
    /// Polls once per frame until VipModel reports VIP as inactive. The redraw that follows
    /// therefore reads model data that already reflects the change.
    /// </summary>
    IEnumerator action_vip_unactive(Hashtable map)
    {
        while (true == VipModel.IsSelfVipActive())
            yield return new WaitForEndOfFrame();

        // vip tab
        if ((int)SeqType.TIME_QUEST_VIP == m_last_select_tab)
        {
            // The VIP tab needs no server refresh. It is redrawn with vip_active false, and
            // action_vip_tab_btn then shows an empty list.
            map.Add("vip_active", false);
            MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_vip_tab_btn"), map);
            yield break;
        }

        // request time quest(refresh time quest)
        MdNetParam mdnp = new MdNetParam(Const.s_server_url, proto.get_time_quest, (int)BUTTON_TYPE.NONE);
        // Daily and alliance lists are fetched again before redrawing. On the empire tab the
        // request is still made, but no redraw is broadcast.
        yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));

        if ((int)SeqType.TIME_QUEST_DAILY == m_last_select_tab)
        {
            map.Add("vip_active", false);
            MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_daily_tab_btn"), map);
        }
        else if ((int)SeqType.TIME_QUEST_ALLIANCE == m_last_select_tab)
        {
            map.Add("vip_active", false);
            MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_alliance_tab_btn"), map);
        }
    }

    /// <summary>
    /// Mirror of action_vip_unactive with vip_active true. It starts right away instead of waiting
    /// for the model to change.
    /// </summary>
    IEnumerator action_vip_active(Hashtable map)
    {
        // vip tab
        if ((int)SeqType.TIME_QUEST_VIP == m_last_select_tab)
        {
            map.Add("vip_active", true);
            MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_vip_tab_btn"), map);
            yield break;
        }

        // request time quest(refresh time quest)
        MdNetParam mdnp = new MdNetParam(Const.s_server_url, proto.get_time_quest, (int)BUTTON_TYPE.NONE);
        yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));

        if ((int)SeqType.TIME_QUEST_DAILY == m_last_select_tab)
        {
            map.Add("vip_active", true);
            MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_daily_tab_btn"), map);
        }
        else if ((int)SeqType.TIME_QUEST_ALLIANCE == m_last_select_tab)
        {
            map.Add("vip_active", true);
            MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_alliance_tab_btn"), map);
        }
    }

    /// <summary>
    /// Switches to the VIP tab. Data is shown only when VipModel reports VIP active and the caller
    /// did not pass vip_active false. Otherwise the view gets the default values of a fresh
    /// TimeQuest.
    /// </summary>
    IEnumerator action_vip_tab_btn(Hashtable map)
    {
        m_last_select_tab = (int)SeqType.TIME_QUEST_VIP;

        // set btn type
        m_cur_btn_type = BUTTON_TYPE.QUEST_VIP;

        TimeQuest time_quest = new TimeQuest();
        TimeQuestList time_quest_list = new TimeQuestList();
        long refresh_time = 0;
        bool vip_active = true;
        if (map.ContainsKey("vip_active"))
            vip_active = (bool)map["vip_active"];

        if (true == VipModel.IsSelfVipActive() && true == vip_active)
        {
            // Real VIP data is read only on this path. Both the model state and the caller's flag
            // must agree.
            time_quest = QuestModel.GetTimeQuest((int)SeqType.TIME_QUEST_VIP);
            refresh_time = time_quest.m_refresh_time;
            time_quest_list = time_quest.m_time_quest_list;
        }

        // decide repos
        bool re_pos = true;
        if (map.ContainsKey("re_pos"))
            re_pos = (bool)map["re_pos"];

        ClearParam(map);
        // The values come from the time_quest object itself. On the inactive path that object is
        // the new TimeQuest built above.
        AddParam(map, "refresh_time", time_quest.m_refresh_time);
        AddParam(map, "time_quest_list", time_quest.m_time_quest_list);
        AddParam(map, "vip_active", vip_active);
        AddParam(map, "re_pos", re_pos);

        RenderView(map);
        yield break;
    }

    /// <summary>
    /// Switches to the empire tab. It reads the quest list straight from QuestModel without a
    /// server request.
    /// </summary>
    IEnumerator action_empire_tab_btn(Hashtable map)
    {
        // decide repos
        bool re_pos = true;
        if (map.ContainsKey("re_pos"))
            re_pos = (bool)map["re_pos"];

        m_last_select_tab = (int)SeqType.NORMAL_QUEST;

        // set btn type
        m_cur_btn_type = BUTTON_TYPE.QUEST_BEGIN;

        // get empire quest list
        QuestList quest_list = QuestModel.GetQuestList();

        // ClearParam runs after re_pos was read from map, so the caller's flag is kept.
        ClearParam(map);
        AddParam(map, "quest_list", quest_list);
        AddParam(map, "re_pos", re_pos);

        RenderView(map);
        yield break;
    }

    /// <summary>
    /// Switches to the daily tab. Unlike the alliance and VIP tabs there is no gating condition, so
    /// the model's daily data is always shown.
    /// </summary>
    IEnumerator action_daily_tab_btn(Hashtable map)
    {
        Debug.LogError("[Daily quest tab]");
        m_last_select_tab = (int)SeqType.TIME_QUEST_DAILY;

        // set btn type
        m_cur_btn_type = BUTTON_TYPE.QUEST_DAILY;

        TimeQuest time_quest = QuestModel.GetTimeQuest((int)SeqType.TIME_QUEST_DAILY);
        long refresh_time = 0;
        TimeQuestList time_quest_list = new TimeQuestList();
        refresh_time = time_quest.m_refresh_time;
        time_quest_list = time_quest.m_time_quest_list;

        // decide repos
        bool re_pos = true;
        if (map.ContainsKey("re_pos"))
            re_pos = (bool)map["re_pos"];

        ClearParam(map);
        AddParam(map, "refresh_time", refresh_time);
        AddParam(map, "time_quest_list", time_quest_list);
        AddParam(map, "re_pos", re_pos);

        RenderView(map);
        yield break;
    }

    /// <summary>
    /// Switches to the alliance tab. Players outside an alliance get a fresh TimeQuest, so the list
    /// is empty.
    /// </summary>
    IEnumerator action_alliance_tab_btn(Hashtable map)
    {
        // decide repos
        bool re_pos = true;
        if (map.ContainsKey("re_pos"))
            re_pos = (bool)map["re_pos"];

        m_last_select_tab = (int)SeqType.TIME_QUEST_ALLIANCE;

        // set btn type
        m_cur_btn_type = BUTTON_TYPE.QUEST_ALLIANCE;

        TimeQuest time_quest = new TimeQuest();
        TimeQuestList time_quest_list = new TimeQuestList();
        long refresh_time = 0;
        if (AllianceModel.HasJoin())
        {
            time_quest = QuestModel.GetTimeQuest((int)SeqType.TIME_QUEST_ALLIANCE);
            refresh_time = time_quest.m_refresh_time;
            time_quest_list = time_quest.m_time_quest_list;
        }

        ClearParam(map);
        AddParam(map, "refresh_time", time_quest.m_refresh_time);
        AddParam(map, "time_quest_list", time_quest.m_time_quest_list);
        AddParam(map, "re_pos", re_pos);

        RenderView(map);
        yield break;
    }

    /// <summary>
    /// Renders the close and then tells the menu the window closed, using BUTTON_TYPE.NONE.
    /// </summary>
    public override IEnumerator action_close(Hashtable map)
    {
        RenderView(map);

        // manual close
        Hashtable close_hash = new Hashtable();
        close_hash.Add("btn_type", (int)BUTTON_TYPE.NONE);
        MsgManager.Broadcast(MsgHelper.Action("refresh", "action_menu_window_closed"), close_hash);

        yield break;
    }

    IEnumerator action_window_reset(Hashtable map)
    {
        RenderView(map);
        yield break;
    }

    /// <summary>
    /// Back from the list page goes through the Quest action_close message rather than calling
    /// action_close directly.
    /// </summary>
    IEnumerator action_quest_list_page_back_btn(Hashtable map)
    {
        MsgManager.Broadcast(MsgHelper.Action("Quest", "action_close"), map);
        yield break;
    }

    /// <summary>
    /// Opens the empire quest detail for the id parsed from the button's own name. The detail is
    /// stored in m_top_quest_detail, which the guide button reads later.
    /// </summary>
    IEnumerator action__d_normal_quest(Hashtable map)
    {
        Transform tf = (Transform)map["button"];
        List<string> param_list = Util.GetParamList(tf.name);

        m_top_quest_detail = QuestModel.GetQuestDetailById(int.Parse(param_list[0]));

        ClearParam(map);
        AddParam(map, "quest_detail", m_top_quest_detail);

        RenderView(map);
        yield break;
    }

    /// <summary>
    /// Same as action__d_normal_quest, but taps are ignored while a request for the current button
    /// type is still waiting.
    /// </summary>
    IEnumerator action__d_quest_recommended_item(Hashtable map)
    {
        // waiting check
        if (true == NetParamCtlModel.IsWaitingForReq(m_cur_btn_type))
            yield break;

        int id = -1;
        Transform tf = (Transform)map["button"];
        List<string> param_list = Util.GetParamList(tf.name);
        id = int.Parse(param_list[0]);
        m_top_quest_detail = QuestModel.GetQuestDetailById(id);

        ClearParam(map);
        AddParam(map, "quest_detail", m_top_quest_detail);

        RenderView(map);
        yield break;
    }

    IEnumerator action_quest_guide_btn(Hashtable map)
    {
        yield break;
    }

    /// <summary>
    /// Polls each frame until VIP is inactive, then goes back from the detail with vip_active
    /// false.
    /// </summary>
    IEnumerator action_quest_detail_close(Hashtable map)
    {
        while (true == VipModel.IsSelfVipActive())
            yield return new WaitForEndOfFrame();

        map.Add("vip_active", false);
        MsgManager.Broadcast(MsgHelper.Action("Quest","action_quest_detail_page_back_btn"), map);
    }

    /// <summary>
    /// Copies vip_active into the view parameters only when the caller supplied it.
    /// </summary>
    IEnumerator action_quest_detail_page_back_btn(Hashtable map)
    {
        if (map.ContainsKey("vip_active"))
            AddParam(map, "vip_active", map["vip_active"]);

        RenderView(map);
        yield break;
    }

    /// <summary>
    /// Opens the detail of a running timed quest. It records its index in m_idx for the later
    /// detail buttons.
    /// </summary>
    IEnumerator action__d_time_quest_ongoing_item(Hashtable map)
    {
        // waiting check
        if (true == NetParamCtlModel.IsWaitingForReq(m_cur_btn_type))
            yield break;

        // get param
        m_idx = -1;
        Transform tf = (Transform)map["button"];
        List<string> param_list = Util.GetParamList(tf.name);
        m_idx = int.Parse(param_list[0]);

        // get time quest detail by idx
        TimeQuestDetail time_quest_detail = QuestModel.GetTimeQuestDetailByIdx(m_last_select_tab, m_idx);

        // vip reward can only get
        if ((int)SeqType.TIME_QUEST_VIP == m_last_select_tab && (int)TimeQuestDetail.STATUS.COMPLETE == time_quest_detail.m_status)
            yield break;

        // Completed VIP entries have already returned above without rendering, so they open no
        // detail view.
        ClearParam(map);
        AddParam(map, "time_quest_detail", time_quest_detail);

        RenderView(map);
    }

    /// <summary>
    /// Redraws the detail from m_idx and m_last_select_tab. It is used as the speed-up window's
    /// callback.
    /// </summary>
    IEnumerator action_refresh_quest_detail(Hashtable map)
    {
        // get time quest detail by idx
        TimeQuestDetail time_quest_detail = QuestModel.GetTimeQuestDetailByIdx(m_last_select_tab, m_idx);

        ClearParam(map);
        AddParam(map, "time_quest_detail", time_quest_detail);

        RenderView(map);
        yield break;
    }

    /// <summary>
    /// Same as the ongoing item tap, without the VIP-complete exception.
    /// </summary>
    IEnumerator action__d_time_quest_normal_item(Hashtable map)
    {
        // waiting check
        if (true == NetParamCtlModel.IsWaitingForReq(m_cur_btn_type))
            yield break;

        // get param
        m_idx = -1;
        Transform tf = (Transform)map["button"];
        List<string> param_list = Util.GetParamList(tf.name);
        m_idx = int.Parse(param_list[0]);

        // get time quest detail by idx
        TimeQuestDetail time_quest_detail = QuestModel.GetTimeQuestDetailByIdx(m_last_select_tab, m_idx);

        ClearParam(map);
        AddParam(map, "time_quest_detail", time_quest_detail);

        RenderView(map);
    }

    /// <summary>
    /// Auto-finish is forwarded to the daily detail claim with the same map, so the same VIP check
    /// and request apply.
    /// </summary>
    IEnumerator action_daily_detail_auto_finish_btn(Hashtable map)
    {
        MsgManager.Broadcast(MsgHelper.Action("Quest", "action_daily_detail_claim_btn"), map);
        yield break;
    }

    /// <summary>
    /// Claims the top quest stored by the last top-quest item tap. This is the detail-view version
    /// of action_top_quest_collect_btn.
    /// </summary>
    IEnumerator action_quest_detail_claim_btn(Hashtable hash_param)
    {
        // check vip
        if (true == VipUnactive())
            yield break;

        Transform tf = (Transform)hash_param["button"];

        // net
        MdNetParam mdnp = QuestModel.TopQuestToClaim(m_top_quest_to_calim_id);

        // activate waiting
        AddParam(hash_param, "request_step", (int)RequestStep.REQUESTING);
        // The view is switched to the requesting state for this button before the request goes
        // out.
        AddParam(hash_param, "button", tf);
        AddParam(hash_param, "last_select_id", m_top_quest_to_calim_id);
        RenderView(hash_param);

        // Wait time on the request parameters, set here as 0.9f on each request this class sends
        // through AsyncRequest.
        mdnp.m_wait_time = 0.9f;

        // hash_param
        Hashtable callback_hash = new Hashtable();
        // The callback hash records the tab and button type as they are now. If the user switches
        // tab before the reply, action_request_success_callback sees a different btn_type and
        // redraws without reopening.
        callback_hash.Add("status", m_last_select_tab);
        callback_hash.Add("refresh_adv", false);
        callback_hash.Add("btn_type", m_cur_btn_type);

        // Only the button travels to the failure callback, so the view can reset that button.
        Hashtable req_info_hash = new Hashtable();
        req_info_hash.Add("button", tf);

        NetParamCtlModel.AsyncRequest(mdnp, m_cur_plugin, m_cur_btn_type, tf,
            MsgHelper.Action(m_cur_plugin, "action_request_success_callback"), callback_hash,
            MsgHelper.Action(m_cur_plugin, "action_request_failed_callback"), req_info_hash);
        yield break;
    }

    /// <summary>
    /// Claims the daily or other timed quest at m_idx on the current tab, which was set by the last
    /// item tap.
    /// </summary>
    IEnumerator action_daily_detail_claim_btn(Hashtable map)
    {
        // check vip
        if (true == VipUnactive())
            yield break;

        Transform tf = (Transform)map["button"];

        // net
        MdNetParam mdnp = QuestModel.CollectTimeQuest(m_last_select_tab, m_idx);

        // activate waiting
        AddParam(map, "request_step", (int)RequestStep.REQUESTING);
        AddParam(map, "button", tf);
        AddParam(map, "last_select_id", m_idx);
        RenderView(map);

        mdnp.m_wait_time = 0.9f;

        // hash_param
        Hashtable callback_hash = new Hashtable();
        callback_hash.Add("status", m_last_select_tab);
        callback_hash.Add("refresh_adv", false);
        callback_hash.Add("btn_type", m_cur_btn_type);

        Hashtable req_info_hash = new Hashtable();
        req_info_hash.Add("button", tf);

        NetParamCtlModel.AsyncRequest(mdnp, m_cur_plugin, m_cur_btn_type, tf,
            MsgHelper.Action(m_cur_plugin, "action_request_success_callback"), callback_hash,
            MsgHelper.Action(m_cur_plugin, "action_request_failed_callback"), req_info_hash);
        yield break;
    }

    /// <summary>
    /// List-row collect. The quest index comes from the row three levels above the button, not from
    /// m_idx.
    /// </summary>
    IEnumerator action_quest_finish_collect_btn(Hashtable map)
    {
        // check vip
        if (true == VipUnactive())
            yield break;

        Transform tf = (Transform)map["button"];
        List<string> to_claim_param_list = Util.GetParamList(tf.parent.parent.parent.name);
        int id = int.Parse(to_claim_param_list[0]);

        // net
        MdNetParam mdnp = QuestModel.CollectTimeQuest(m_last_select_tab, id);

        // activate waiting
        AddParam(map, "request_step", (int)RequestStep.REQUESTING);
        AddParam(map, "button", tf);
        AddParam(map, "last_select_id", id);
        RenderView(map);

        mdnp.m_wait_time = 0.9f;

        // hash_param
        Hashtable callback_hash = new Hashtable();
        // re_pos false keeps the list's scroll position when action_open reopens it after success.
        callback_hash.Add("re_pos", false);
        callback_hash.Add("status", m_last_select_tab);
        callback_hash.Add("refresh_adv", false);
        callback_hash.Add("btn_type", m_cur_btn_type);

        Hashtable req_info_hash = new Hashtable();
        req_info_hash.Add("button", tf);

        NetParamCtlModel.AsyncRequest(mdnp, m_cur_plugin, m_cur_btn_type, tf,
            MsgHelper.Action(m_cur_plugin, "action_request_success_callback"), callback_hash,
            MsgHelper.Action(m_cur_plugin, "action_request_failed_callback"), req_info_hash);
        yield break;
    }

    /// <summary>
    /// Starts the timed quest of the tapped row. Id parsing and the request flow match
    /// action_quest_finish_collect_btn.
    /// </summary>
    IEnumerator action_quest_list_start_btn(Hashtable map)
    {
        // check vip
        if (true == VipUnactive())
            yield break;

        Transform tf = (Transform)map["button"];
        List<string> to_claim_param_list = Util.GetParamList(tf.parent.parent.parent.name);
        int id = int.Parse(to_claim_param_list[0]);

        // net
        MdNetParam mdnp = QuestModel.StartTimeQuest(m_last_select_tab, id);

        // activate waiting
        AddParam(map, "request_step", (int)RequestStep.REQUESTING);
        AddParam(map, "button", tf);
        AddParam(map, "last_select_id", id);
        RenderView(map);

        mdnp.m_wait_time = 0.9f;

        // hash_param
        Hashtable callback_hash = new Hashtable();
        callback_hash.Add("re_pos", false);
        callback_hash.Add("status", m_last_select_tab);
        callback_hash.Add("refresh_adv", false);
        callback_hash.Add("btn_type", m_cur_btn_type);

        Hashtable req_info_hash = new Hashtable();
        req_info_hash.Add("button", tf);

        NetParamCtlModel.AsyncRequest(mdnp, m_cur_plugin, m_cur_btn_type, tf,
            MsgHelper.Action(m_cur_plugin, "action_request_success_callback"), callback_hash,
            MsgHelper.Action(m_cur_plugin, "action_request_failed_callback"), req_info_hash);
        yield break;
    }

    /// <summary>
    /// Sends the top-quest request for m_top_quest_to_calim_id, like action_quest_detail_claim_btn,
    /// but with no VIP check first.
    /// </summary>
    IEnumerator action_quest_detail_start_btn(Hashtable map)
    {
        Transform tf = (Transform)map["button"];

        // net
        MdNetParam mdnp = QuestModel.TopQuestToClaim(m_top_quest_to_calim_id);

        // activate waiting
        AddParam(map, "request_step", (int)RequestStep.REQUESTING);
        AddParam(map, "button", tf);
        AddParam(map, "last_select_id", m_top_quest_to_calim_id);
        RenderView(map);

        mdnp.m_wait_time = 0.9f;

        // hash_param
        Hashtable callback_hash = new Hashtable();
        callback_hash.Add("status", m_last_select_tab);
        callback_hash.Add("refresh_adv", false);
        callback_hash.Add("btn_type", m_cur_btn_type);

        Hashtable req_info_hash = new Hashtable();
        req_info_hash.Add("button", tf);

        NetParamCtlModel.AsyncRequest(mdnp, m_cur_plugin, m_cur_btn_type, tf,
            MsgHelper.Action(m_cur_plugin, "action_request_success_callback"), callback_hash,
            MsgHelper.Action(m_cur_plugin, "action_request_failed_callback"), req_info_hash);
        yield break;
    }

    /// <summary>
    /// Starts the timed quest at m_idx on the current tab, from the detail view.
    /// </summary>
    IEnumerator action_daily_detail_start_btn(Hashtable map)
    {
        // check vip
        if (true == VipUnactive())
            yield break;

        Transform tf = (Transform)map["button"];

        // net
        MdNetParam mdnp = QuestModel.StartTimeQuest(m_last_select_tab, m_idx);

        // activate waiting
        AddParam(map, "request_step", (int)RequestStep.REQUESTING);
        AddParam(map, "button", tf);
        AddParam(map, "last_select_id", m_idx);
        RenderView(map);

        mdnp.m_wait_time = 0.9f;

        // hash_param
        Hashtable callback_hash = new Hashtable();
        callback_hash.Add("status", m_last_select_tab);
        callback_hash.Add("refresh_adv", false);
        callback_hash.Add("btn_type", m_cur_btn_type);

        Hashtable req_info_hash = new Hashtable();
        req_info_hash.Add("button", tf);

        NetParamCtlModel.AsyncRequest(mdnp, m_cur_plugin, m_cur_btn_type, tf,
            MsgHelper.Action(m_cur_plugin, "action_request_success_callback"), callback_hash,
            MsgHelper.Action(m_cur_plugin, "action_request_failed_callback"), req_info_hash);
        yield break;
    }

    /// <summary>
    /// Reached after an async request succeeds, with the callback hash built when the request was
    /// sent.
    /// </summary>
    IEnumerator action_request_success_callback(Hashtable map)
    {
        // If the user is still on the same tab, the whole window is reopened with the stored
        // status. Otherwise all four lists are re-read and rendered without switching tabs.
        if ((BUTTON_TYPE)map["btn_type"] == m_cur_btn_type)
        {
            // auto scroll
            MsgManager.Broadcast(MsgHelper.Action("Quest", "action_open"), map);
        }
        else
        {
            QuestList empire_list = QuestModel.GetQuestList();
            TimeQuestList daily_list = QuestModel.GetTimeQuest((int)SeqType.TIME_QUEST_DAILY).m_time_quest_list;
            TimeQuestList alliance_list = QuestModel.GetTimeQuest((int)SeqType.TIME_QUEST_ALLIANCE).m_time_quest_list;
            TimeQuestList vip_list = QuestModel.GetTimeQuest((int)SeqType.TIME_QUEST_VIP).m_time_quest_list;
            AddParam(map, "empire_list", empire_list);
            AddParam(map, "daily_list", daily_list);
            AddParam(map, "alliance_list", alliance_list);
            AddParam(map, "vip_list", vip_list);
            RenderView(map);
        }
        yield break;
    }

    /// <summary>
    /// The failure callback gets req_info_hash, so "button" is the Transform captured when the
    /// request was sent. Nothing is rendered when it is null.
    /// </summary>
    IEnumerator action_request_failed_callback(Hashtable map)
    {
        if (null != map["button"])
        {
            AddParam(map, "button", (Transform)map["button"]);
            RenderView(map);
        }
        yield break;
    }

    /// <summary>
    /// Opens the alliance window, waits until the end of the frame, and then closes this one.
    /// </summary>
    IEnumerator action_join_alliance_btn(Hashtable map)
    {
        MsgManager.Broadcast(MsgHelper.Action("Alliance", "action_open"), null);
        yield return new WaitForEndOfFrame();
        MsgManager.Broadcast(MsgHelper.Action("Quest", "action_close"), null);
        RenderView(map);
    }

    IEnumerator action_join_vip_btn(Hashtable map)
    {
        MsgManager.Broadcast(MsgHelper.Action("VIP", "action_open"), new Hashtable());
        yield break;
    }

    /// <summary>
    /// Opens a two-button prompt. The callback is an action name that the prompt triggers from its
    /// right button.
    /// </summary>
    void SetConfirmWindow(string notice_str,string callback)
    {
        Hashtable data = new Hashtable();

        data.Add("prompt_type", (int)PROMPT_TYPE.TWO_BTN);
        data.Add("content", notice_str);
        data.Add("right_callback", callback);
        MsgManager.Broadcast(MsgHelper.Action("PromptInfo", "action_open"), data);
    }

    /// <summary>
    /// Runs when the refresh prompt is confirmed. It sends the request stored in m_cur_mdnp and
    /// waits for it.
    /// </summary>
    IEnumerator action_refresh_confirm(Hashtable map)
    {
        // net
        yield return StartCoroutine(NetProtocol.SyncRequest(m_cur_mdnp));

        // get err code
        int err_code = NetProtocol.GetErrCode(m_cur_mdnp);

        // Any error code other than ERR_CODE_NONE ends the action silently, with no reopen.
        if ((int)ERR_CODE.ERR_CODE_NONE != err_code)
            yield break;

        // request success
        //send success message
        Hashtable success_hash = new Hashtable();
        // No re_pos is sent here, so action_open uses its default of true.
        success_hash.Add("status", m_last_select_tab);
        success_hash.Add("refresh_adv", false);
        MsgManager.Broadcast(MsgHelper.Action("Quest", "action_open"), success_hash);
    }

    /// <summary>
    /// Refresh using an item, with price 0. The daily and alliance tabs use their own label and
    /// item id, and every other tab, VIP included, falls to the last branch.
    /// </summary>
    IEnumerator action_time_quest_refresh_use_buton(Hashtable map)
    {
        string tips = string.Empty;
        if (m_last_select_tab == (int)SeqType.TIME_QUEST_DAILY)
        {
            tips = DocmData.GetLabel(27056);
            m_cur_mdnp = QuestModel.RefreshTimeQuest(m_last_select_tab, 0, 126);
        }
        else if(m_last_select_tab == (int)SeqType.TIME_QUEST_ALLIANCE)
        {
            tips = DocmData.GetLabel(27057);
            m_cur_mdnp = QuestModel.RefreshTimeQuest(m_last_select_tab, 0, 156);
        }
        else
        {
            tips = DocmData.GetLabel(27058);
            m_cur_mdnp = QuestModel.RefreshTimeQuest(m_last_select_tab, 0, 240);
        }

        string callback = MsgHelper.Action(m_cur_plugin, "action_refresh_confirm");

        SetConfirmWindow(tips,callback);
        yield break;
    }

    /// <summary>
    /// Refresh by purchase. Each branch reads the price of the same item id that it sends with the
    /// request.
    /// </summary>
    IEnumerator action_time_quest_refresh_buy_buton(Hashtable map)
    {
        Item refresh_item = new Item();
        string tips = string.Empty;
        if (m_last_select_tab == (int)SeqType.TIME_QUEST_DAILY)
        {
            tips = DocmData.GetLabel(27056);
            refresh_item = ItemModel.GetItemById(126);
            m_cur_mdnp = QuestModel.RefreshTimeQuest(m_last_select_tab, refresh_item.m_price, 126);
        }
        else if (m_last_select_tab == (int)SeqType.TIME_QUEST_ALLIANCE)
        {
            tips = DocmData.GetLabel(27057);
            refresh_item = ItemModel.GetItemById(156);
            m_cur_mdnp = QuestModel.RefreshTimeQuest(m_last_select_tab, refresh_item.m_price, 156);
        }
        else
        {
            tips = DocmData.GetLabel(27058);
            refresh_item = ItemModel.GetItemById(240);
            m_cur_mdnp = QuestModel.RefreshTimeQuest(m_last_select_tab, refresh_item.m_price, 240);
        }

        string callback = MsgHelper.Action(m_cur_plugin, "action_refresh_confirm");

        SetConfirmWindow(tips, callback);
        yield break;
    }

    /// <summary>
    /// Opens a guide for the stored empire quest detail. For relate types 0 and 1 the related id is
    /// first mapped through BuildingModel.GetBuildingAttrByType to that entry's m_id.
    /// </summary>
    IEnumerator action_quest_detail_guide_btn(Hashtable map)
    {
        int quest_type = m_top_quest_detail.m_relate_type;
        int target_id = m_top_quest_detail.m_relate_id;

        if (m_top_quest_detail.m_relate_type == 1 || m_top_quest_detail.m_relate_type == 0)
        {
            target_id = BuildingModel.GetBuildingAttrByType(target_id).m_id;
        }

        BaseQuestGuide guide = QuestGuideModel.GetBaseQuestGuideByQuest(quest_type, target_id);

        // No guide window opens when the guide type is -1.
        if (guide.m_quest_guide_type != -1)
        {
            Hashtable ht = new Hashtable();
            ht.Add("quest_guide_type",guide.m_quest_guide_type);
            ht.Add("id", guide.m_target_id);
            MsgManager.Broadcast(MsgHelper.Action("QuestGuide", "action_open"), ht);
        }

        yield break;
    }

    /// <summary>
    /// Claims the top quest whose id is in the name of the button's direct parent. It does not
    /// change m_top_quest_to_calim_id.
    /// </summary>
    IEnumerator action_top_quest_collect_btn(Hashtable map)
    {
        Transform tf = (Transform)map["button"];
        List<string> to_claim_param_list = Util.GetParamList(tf.parent.name);
        int id = int.Parse(to_claim_param_list[0]);

        // net
        MdNetParam mdnp = QuestModel.TopQuestToClaim(id);

        // activate waiting
        AddParam(map, "button", tf);
        AddParam(map, "last_select_id", id);
        RenderView(map);

        mdnp.m_wait_time = 0.9f;

        // hash_param
        Hashtable callback_hash = new Hashtable();
        callback_hash.Add("re_pos", false);
        callback_hash.Add("status", m_last_select_tab);
        callback_hash.Add("refresh_adv", false);
        callback_hash.Add("btn_type", m_cur_btn_type);

        Hashtable req_info_hash = new Hashtable();
        req_info_hash.Add("button", tf);

        NetParamCtlModel.AsyncRequest(mdnp, m_cur_plugin, m_cur_btn_type, tf,
            MsgHelper.Action(m_cur_plugin, "action_request_success_callback"), callback_hash,
            MsgHelper.Action(m_cur_plugin, "action_request_failed_callback"), req_info_hash);
        yield break;
    }

    /// <summary>
    /// Stores the tapped top quest's id and detail. The detail claim and start buttons and the
    /// guide button then use them.
    /// </summary>
    IEnumerator action__d_top_quest_to_claim_item(Hashtable map)
    {
        // waiting check
        if (true == NetParamCtlModel.IsWaitingForReq(m_cur_btn_type))
            yield break;

        Transform tf = (Transform)map["button"];
        List<string> param_list = Util.GetParamList(tf.name);
        m_top_quest_to_calim_id = int.Parse(param_list[0]);
        m_top_quest_detail = QuestModel.GetQuestDetailById(m_top_quest_to_calim_id);

        ClearParam(map);
        AddParam(map, "quest_detail", m_top_quest_detail);

        RenderView(map);
        yield break;
    }

    /// <summary>
    /// Refreshes the timed quests synchronously. It reopens the window only if the request returns
    /// ERR_CODE_NONE.
    /// </summary>
    IEnumerator action_login_get(Hashtable map)
    {
        // hash_param
        MdNetParam mdnp = new MdNetParam(Const.s_server_url, proto.get_time_quest, (int)BUTTON_TYPE.NONE);

        yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));

        int err_code = NetProtocol.GetErrCode(mdnp);

        if ((int)ERR_CODE.ERR_CODE_NONE != err_code)
            yield break;

        // request success
        //send success message
        Hashtable success_hash = new Hashtable();
        success_hash.Add("re_pos", false);
        success_hash.Add("status", m_last_select_tab);
        success_hash.Add("refresh_adv", false);
        MsgManager.Broadcast(MsgHelper.Action("Quest", "action_open"), success_hash);
        RenderView(map);
    }

    /// <summary>
    /// Reopens the window on the current tab without a server request, keeping the scroll position.
    /// </summary>
    IEnumerator action_refresh_window(Hashtable map)
    {
        //send success message
        Hashtable success_hash = new Hashtable();
        success_hash.Add("re_pos", false);
        success_hash.Add("status", m_last_select_tab);
        success_hash.Add("refresh_adv", false);
        MsgManager.Broadcast(MsgHelper.Action("Quest", "action_open"), success_hash);
        RenderView(map);
        yield break;
    }

    /// <summary>
    /// The three help buttons differ only in the src_type they pass to HelpInfo.
    /// </summary>
    IEnumerator action_daily_help_btn(Hashtable map)
    {
        Hashtable ht = new Hashtable();
        ht.Add("src_type", (int)HELP_INFO_SRC_TYPE.DAILY_QUEST);
        MsgManager.Broadcast(MsgHelper.Action("HelpInfo", "action_open"), ht);
        yield break;
    }

    IEnumerator action_alliance_help_btn(Hashtable map)
    {
        Hashtable ht = new Hashtable();
        ht.Add("src_type", (int)HELP_INFO_SRC_TYPE.ALLIANCE_QUEST);
        MsgManager.Broadcast(MsgHelper.Action("HelpInfo", "action_open"), ht);
        yield break;
    }

    IEnumerator action_vip_help_btn(Hashtable map)
    {
        Hashtable ht = new Hashtable();
        ht.Add("src_type", (int)HELP_INFO_SRC_TYPE.VIP);
        MsgManager.Broadcast(MsgHelper.Action("HelpInfo", "action_open"), ht);
        yield break;
    }

    /// <summary>
    /// Forwards to the list-row collect with a new map that holds only the button, so the quest id
    /// is parsed from the row again.
    /// </summary>
    IEnumerator action_quest_list_instant_finish_btn(Hashtable map)
    {       
        Hashtable ht = new Hashtable();
        ht.Add("button", (Transform)map["button"]);
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_quest_finish_collect_btn"), ht);
        yield break;
    }

    /// <summary>
    /// Passes the reset type to the view. "type" must hold a SeqType, or the cast throws.
    /// </summary>
    IEnumerator action_reset_btn(Hashtable map)
    {
        // decide register status
        SeqType type = (SeqType)map["type"];

        AddParam(map, "type", type);

        RenderView(map);
        yield break;
    }

    /// <summary>
    /// Returns true when the action should stop. That happens only on the VIP tab, and then it
    /// returns whatever MsgUtil.GotoActiveVIP returns. Other tabs always return false.
    /// </summary>
    private bool VipUnactive()
    {
        // is vip tab
        if ((int)SeqType.TIME_QUEST_VIP == m_last_select_tab)
            return MsgUtil.GotoActiveVIP();
        return false;
    }

    /// <summary>
    /// Collect-all works only on the daily and alliance tabs. The matching buff must be above zero,
    /// and the tab must hold at least one wait-start quest.
    /// </summary>
    IEnumerator action_collect_all_quest_btn(Hashtable hash_param)
    {
        if (m_cur_btn_type != BUTTON_TYPE.QUEST_ALLIANCE && m_cur_btn_type != BUTTON_TYPE.QUEST_DAILY)
            yield break;

        int tab = -1;
        //daily quest need check vip
        if (m_cur_btn_type == BUTTON_TYPE.QUEST_DAILY && BuffModel.GetTotalBuff((int)BUFF_TYPE.COLLECT_ALL_DAILY_QUEST) <= 0)
        {

            //判断帐号是否有等级,如果没有等级弹出vip升级界面
            int vipLvlToInc = VipModel.GetStageMinLevel((int)BUFF_TYPE.COLLECT_ALL_DAILY_QUEST);
            // With the buff at zero or less, players below the stage's minimum VIP level get
            // VIP_NOT_MEET_TO_TROOP_PRESET. All others get VIP_UNACTIVE. Both prompts link to the
            // VIP window, and both end the action.
            if (VipModel.GetSelfVIPLevel() < vipLvlToInc)
            {
                MsgUtil.OpenErrWindow(ERR_CODE.VIP_NOT_MEET_TO_TROOP_PRESET, MsgHelper.Action("VIP", "action_open"), string.Empty, string.Empty, DocmData.GetLabel(150), "btn_common_90_01", "btn_common_90");
                yield break;
            }
            else
            {
                MsgUtil.OpenErrWindow(ERR_CODE.VIP_UNACTIVE, MsgHelper.Action("VIP", "action_open"), string.Empty, string.Empty, DocmData.GetLabel(150), "btn_common_90_01", "btn_common_90");
                yield break;
            }
        }
        //alliance quest need check vip
        else if (m_cur_btn_type == BUTTON_TYPE.QUEST_ALLIANCE && BuffModel.GetTotalBuff((int)BUFF_TYPE.COLLECT_ALL_ALLIANCE_QUEST) <= 0)
        {
            //判断帐号是否有等级,如果没有等级弹出vip升级界面
            int vipLvlToInc = VipModel.GetStageMinLevel((int)BUFF_TYPE.COLLECT_ALL_ALLIANCE_QUEST);
            if (VipModel.GetSelfVIPLevel() < vipLvlToInc)
            {
                MsgUtil.OpenErrWindow(ERR_CODE.VIP_NOT_MEET_TO_TROOP_PRESET, MsgHelper.Action("VIP", "action_open"), string.Empty, string.Empty, DocmData.GetLabel(150), "btn_common_90_01", "btn_common_90");
                yield break;
            }
            else
            {
                MsgUtil.OpenErrWindow(ERR_CODE.VIP_UNACTIVE, MsgHelper.Action("VIP", "action_open"), string.Empty, string.Empty, DocmData.GetLabel(150), "btn_common_90_01", "btn_common_90");
                yield break;
            }
           
        }

        //判断是否有可claim的任务
        TimeQuestList waitstart_time_quest_list = new TimeQuestList();
        // tab stays -1 only if neither branch matches, which the check at the top rules out.
        if (m_cur_btn_type == BUTTON_TYPE.QUEST_DAILY)
        {
            waitstart_time_quest_list = QuestModel.GetTimeQuest((int)SeqType.TIME_QUEST_DAILY).m_time_quest_list;
            tab = (int)SeqType.TIME_QUEST_DAILY;
        }
        else if (m_cur_btn_type == BUTTON_TYPE.QUEST_ALLIANCE)
        {
            waitstart_time_quest_list = QuestModel.GetTimeQuest((int)SeqType.TIME_QUEST_ALLIANCE).m_time_quest_list;
            tab = (int)SeqType.TIME_QUEST_ALLIANCE;
        }

        // An empty wait-start list opens the Error window with status 0 and sends no request.
        if (waitstart_time_quest_list.m_waitstart_list.Count <= 0)
        {
            //提示没有可领取的任务通知

            Hashtable param = new Hashtable();
            param.Add("status", 0);
            param.Add("content", DocmData.GetErrorDesc(10340));
            MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), param);

            yield break ;
        }

        //网络请求
        Transform tf = (Transform)hash_param["button"];

        // net
        MdNetParam mdnp = QuestModel.CollectAllTimeQuest(tab);

        // activate waiting
        AddParam(hash_param, "request_step", (int)RequestStep.REQUESTING);
        AddParam(hash_param, "button", tf);
        AddParam(hash_param, "last_select_id", m_top_quest_to_calim_id);
        RenderView(hash_param);

        mdnp.m_wait_time = 0.9f;

        // hash_param
        Hashtable callback_hash = new Hashtable();
        callback_hash.Add("status", m_last_select_tab);
        callback_hash.Add("refresh_adv", false);
        callback_hash.Add("btn_type", m_cur_btn_type);

        Hashtable req_info_hash = new Hashtable();
        req_info_hash.Add("button", tf);

        

        // Same async flow as the single-claim buttons. Because btn_type is stored in the callback
        // hash, switching tab mid-request leads to a redraw instead of a reopen.
        NetParamCtlModel.AsyncRequest(mdnp, m_cur_plugin, m_cur_btn_type, tf,
            MsgHelper.Action(m_cur_plugin, "action_request_success_callback"), callback_hash,
            MsgHelper.Action(m_cur_plugin, "action_request_failed_callback"), req_info_hash);
        
        yield break;
    }
}
