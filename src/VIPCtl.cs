/*
 * Drives the VIP window: each action_* coroutine takes a Hashtable, reads player, VIP and item
 * data, adds the values it needs, and hands the map to RenderView. Pages call one another by
 * broadcasting the name MsgHelper.Action builds from "VIP" and an action name. The add-point,
 * activation and detail pages store which page opened them in m_switchback_page, and their back
 * buttons reopen that page through switch_back_page. Item buttons store the clicked transform and
 * send async use or buy-use requests tagged with call_back_status 0 for activation or 1 for
 * points. action_request_success_callback sends each result to the matching success handler, but
 * only while the window is active.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class VIPCtl : WindowBaseCtl
{
    /// <summary>
    /// Page that the back buttons of the add-point, activation and detail pages return to. The
    /// button that opens one of those pages sets it, and switch_back_page resets it to INVALID_PAGE
    /// after use.
    /// </summary>
    private VIP_PAGE m_switchback_page = VIP_PAGE.INVALID_PAGE;
    /// <summary>
    /// Absolute VIP level picked on the detail page, computed as (stage - 1) * 10 + row index. The
    /// header, content and footer refreshes all read it.
    /// </summary>
    private int m_cur_select_level;
    /// <summary>
    /// Item-row button pressed most recently. The buy-use callbacks receive only item_id in their
    /// table, so they take the button from here for rendering and for the async request.
    /// </summary>
    private Transform m_last_click_trans;
    /// <summary>
    /// Stage cached by action_open_vip_main_page and action_unlock_stage_callback. The select
    /// buttons read it, so one of those must have run for the current stage to be used.
    /// </summary>
    private int m_cur_vip_stage;
    /// <summary>
    /// Page issuing item requests, set when the activation or add-point page opens. It is sent with
    /// every async request and its callback table.
    /// </summary>
    private BUTTON_TYPE m_cur_btn_type;
    /// <summary>
    /// Sort order of the point-item list. action_open resets it to false and
    /// action_reverse_order_btn flips it.
    /// </summary>
    private bool m_is_exp_add_desc_order;

    public VIPCtl()
    {
    }

    /// <summary>
    /// Registers the two handlers under ASY_REQ_PREFIX-prefixed names, so messages sent under those
    /// names reach action_reset_btn and action_request_success_callback. action_point_item_use_btn
    /// gives the multi-use popup that prefixed name as its callback.
    /// </summary>
    public static void Init()
    {
        MsgManager.AddListener((Const.ASY_REQ_PREFIX + MsgHelper.Action("VIP", "action_reset_btn")), MsgHelper.Action("VIP", "action_reset_btn"), false);
        MsgManager.AddListener((Const.ASY_REQ_PREFIX + MsgHelper.Action("VIP", "action_request_success_callback")), MsgHelper.Action("VIP", "action_request_success_callback"), false);
    }

    public override IEnumerator action_open(Hashtable map)
    {
        // Waits for the base open to finish before reading the map or showing the window.
        yield return StartCoroutine(base.action_open(map));
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }
        m_is_exp_add_desc_order = false;
        // Defaults to the main page when no page is given. switch_back_page always passes
        // page_status, so the back buttons land on the page that was stored.
        VIP_PAGE status = VIP_PAGE.VIP_MAIN_PAGE;
        if (map.ContainsKey("page_status"))
        {
            // The cast needs a boxed VIP_PAGE, which is what switch_back_page stores.
            status = (VIP_PAGE)map["page_status"];
        }
        AddParam(map, "page_status", status);
        RenderView(map);
        yield break;
    }

    public override IEnumerator action_close(Hashtable map)
    {
        // Closing only passes the incoming map to the view and changes no fields.
        RenderView(map);
        yield break;
    }

    /// <summary>
    /// Remembers the main page as the return target, then opens the add-point page.
    /// action_detail_page_add_vip_point_btn does the same with the detail page as the target.
    /// </summary>
    private IEnumerator action_main_page_add_vip_point_btn(Hashtable map)
    {
        m_switchback_page = VIP_PAGE.VIP_MAIN_PAGE;
        MsgManager.Broadcast(MsgHelper.Action("VIP", "action_open_add_point_page"), null);
        yield break;
    }

    private IEnumerator action_detail_page_add_vip_point_btn(Hashtable map)
    {
        m_switchback_page = VIP_PAGE.VIP_DETAIL_PAGE;
        MsgManager.Broadcast(MsgHelper.Action("VIP", "action_open_add_point_page"), null);
        yield break;
    }

    /// <summary>
    /// Same pattern as the add-point buttons, but opens the activation page. Each of the two
    /// active-vip buttons records its own page to return to.
    /// </summary>
    private IEnumerator action_main_page_active_vip_btn(Hashtable map)
    {
        m_switchback_page = VIP_PAGE.VIP_MAIN_PAGE;
        MsgManager.Broadcast(MsgHelper.Action("VIP", "action_open_active_page"), null);
        yield break;
    }

    private IEnumerator action_detail_page_active_vip_btn(Hashtable map)
    {
        m_switchback_page = VIP_PAGE.VIP_DETAIL_PAGE;
        MsgManager.Broadcast(MsgHelper.Action("VIP", "action_open_active_page"), null);
        yield break;
    }

    private IEnumerator action__d_select_btn(Hashtable map)
    {
        Transform button = (Transform)map["button"];
        // The button name carries parameters, and the first one is the row index within the
        // current stage.
        List<string> param_list = Util.GetParamList(button.name);
        // Each stage covers ten levels. Example: stage 2 with row param "3" gives (2 - 1) * 10 + 3
        // = 13. int.Parse throws if that first param is not numeric.
        m_cur_select_level = (((m_cur_vip_stage - 1)*10) + int.Parse(param_list[0]));
        // A detail page opened from here always returns to the main page.
        m_switchback_page = VIP_PAGE.VIP_MAIN_PAGE;
        MsgManager.Broadcast(MsgHelper.Action("VIP", "action_open_vip_detail_page"), null);
        yield break;
    }

    private IEnumerator action_reverse_order_btn(Hashtable map)
    {
        // Flips the order, then rebroadcasts the page open so the item list is fetched again with
        // the new descending flag.
        m_is_exp_add_desc_order = (!m_is_exp_add_desc_order);
        MsgManager.Broadcast(MsgHelper.Action("VIP", "action_open_add_point_page"), null);
        yield break;
    }

    private void switch_back_page()
    {
        // Sends whatever page is stored, including INVALID_PAGE if none was set. action_open
        // replaces the value only when the key is absent.
        Hashtable param_table = new Hashtable();
        param_table.Add("page_status", m_switchback_page);
        MsgManager.Broadcast(MsgHelper.Action("VIP", "action_open"), param_table);
        // Cleared after broadcasting, so a later back press without a new page button sends
        // INVALID_PAGE.
        m_switchback_page = VIP_PAGE.INVALID_PAGE;
    }

    private IEnumerator action_open_vip_main_page(Hashtable map)
    {
        VipGain vip_gain = VipModel.GetVipGain();
        PlayerDetail detail = PlayerModel.GetSelfPlayerDetail();
        int cur_vip_level = detail.m_vip_level;
        int cur_real_vip_level = detail.m_real_vip_level;
        int cur_vip_point = detail.m_vip_point;
        // Caches the stage here so later select-button math uses the stage that is shown.
        m_cur_vip_stage = detail.m_vip_stage;
        int cur_stage_max_point = VipModel.GetStageMaxPoint(m_cur_vip_stage);
        // Points shown are capped at the stage maximum. Example: stage max 5000 with 6200 points
        // shows 5000.
        cur_vip_point = Mathf.Min(cur_stage_max_point, cur_vip_point);
        long cur_vip_end_time = detail.m_vip_end_time;
        int max_vip_level = VipModel.GetVipMaxLevel();
        int cur_stage_max_vip_level = VipModel.GetStageMaxLevel(m_cur_vip_stage);
        int cur_stage_min_vip_level = VipModel.GetStageMinLevel(m_cur_vip_stage);
        // The current level's brief supplies the point threshold the progress display is measured
        // against.
        VipBrief cur_vip_brief = VipModel.GetVipBrief(cur_vip_level);
        int cur_level_vip_point = cur_vip_brief.m_need_point;
        AddParam(map, "vip_gain", vip_gain);
        AddParam(map, "cur_vip_level", cur_vip_level);
        AddParam(map, "cur_real_vip_level", cur_real_vip_level);
        AddParam(map, "cur_vip_point", cur_vip_point);
        AddParam(map, "cur_vip_end_time", cur_vip_end_time);
        AddParam(map, "max_vip_level", max_vip_level);
        AddParam(map, "cur_level_vip_point", cur_level_vip_point);
        AddParam(map, "cur_stage_max_vip_level", cur_stage_max_vip_level);
        AddParam(map, "cur_stage_min_vip_level", cur_stage_min_vip_level);
        AddParam(map, "cur_vip_stage", m_cur_vip_stage);
        RenderView(map);
        yield break;
    }

    private IEnumerator action_vip_main_help_btn(Hashtable map)
    {
        PlayerDetail detail = PlayerModel.GetSelfPlayerDetail();
        int cur_vip_level = detail.m_vip_level;
        Hashtable param_table = new Hashtable();
        // Opens the shared help window with source type 7 and the player's current level.
        param_table.Add("src_type", 7);
        param_table.Add("lv", cur_vip_level);
        MsgManager.Broadcast(MsgHelper.Action("HelpInfo", "action_open"), param_table);
        yield break;
    }

    private IEnumerator action_vip_next_stage_help_btn(Hashtable map)
    {
        PlayerDetail detail = PlayerModel.GetSelfPlayerDetail();
        int cur_vip_level = detail.m_vip_level;
        Hashtable param_table = new Hashtable();
        // Shows the next-stage explanation in the generic error popup using three text labels. The
        // popup gets only the labels, not the level read above.
        param_table.Add("err_title", DocmData.GetLabel(0x2f07));
        param_table.Add("content", DocmData.GetLabel(0x2f08));
        param_table.Add("center_btn_lb", DocmData.GetLabel(0x2f09));
        MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), param_table);
        yield break;
    }

    private IEnumerator action_vip_main_back_btn(Hashtable map)
    {
        MsgManager.Broadcast(MsgHelper.Action("VIP", "action_close"), null);
        yield break;
    }

    private IEnumerator action_open_vip_detail_page(Hashtable map)
    {
        // The detail page is built in three parts, each filled by its own action_refresh_detail_*
        // handler from m_cur_select_level.
        RenderView(map);
        yield break;
    }

    private IEnumerator action_refresh_detail_header_part(Hashtable map)
    {
        PlayerDetail detail = PlayerModel.GetSelfPlayerDetail();
        int cur_vip_level = detail.m_vip_level;
        AddParam(map, "cur_vip_level", cur_vip_level);
        // The header gets both the player's level and the selected level so the view can compare
        // them.
        AddParam(map, "cur_select_level", m_cur_select_level);
        RenderView(map);
        yield break;
    }

    private IEnumerator action_refresh_detail_content_part(Hashtable map)
    {
        VipBrief cur_vip_brief = VipModel.GetVipBrief(m_cur_select_level);
        PlayerDetail detail = PlayerModel.GetSelfPlayerDetail();
        long cur_vip_end_time = detail.m_vip_end_time;
        // Active only while the end time is strictly later than game time. Example: end 1000 with
        // game time 1000 gives false.
        bool is_active = ((cur_vip_end_time - TimerManager.GameTime()) <= 0L) ? false : true;
        AddParam(map, "vip_brif", cur_vip_brief);
        AddParam(map, "is_active", is_active);
        RenderView(map);
        yield break;
    }

    private IEnumerator action_refresh_detail_footer_part(Hashtable map)
    {
        VipBrief cur_vip_brief = VipModel.GetVipBrief(m_cur_select_level);
        PlayerDetail detail = PlayerModel.GetSelfPlayerDetail();
        int cur_vip_point = detail.m_vip_point;
        long cur_vip_end_time = detail.m_vip_end_time;
        // Level 1 has no previous level, so it keeps a requirement of 0.
        int need_point = 0;
        if (m_cur_select_level > 1)
        {
            VipBrief pre_vip_brief = VipModel.GetVipBrief(m_cur_select_level - 1);
            // Points still missing to meet the previous level's requirement. Example: selected
            // level 5, level 4 needs 3000, player has 2200, giving 800. The result is negative
            // once the player has more than that.
            need_point = pre_vip_brief.m_need_point - cur_vip_point;
        }
        bool is_active = ((cur_vip_end_time - TimerManager.GameTime()) <= 0L) ? false : true;
        AddParam(map, "vip_status", cur_vip_brief.m_status);
        AddParam(map, "need_point", need_point);
        AddParam(map, "is_active", is_active);
        RenderView(map);
        yield break;
    }

    private IEnumerator action__d_detail_select_btn(Hashtable map)
    {
        Transform button = (Transform)map["button"];
        List<string> param_list = Util.GetParamList(button.name);
        // Same level math as action__d_select_btn. m_switchback_page is left unchanged, so back
        // still returns to the page that first opened the detail view.
        m_cur_select_level = (((m_cur_vip_stage - 1) * 10) + int.Parse(param_list[0]));
        MsgManager.Broadcast(MsgHelper.Action("VIP", "action_open_vip_detail_page"), null);
        yield break;
    }

    private IEnumerator action_vip_detai_back_btn(Hashtable map)
    {
        switch_back_page();
        yield break;
    }

    private IEnumerator action_open_active_page(Hashtable map)
    {
        // Marks activation as the current button type so requests from this page carry it.
        m_cur_btn_type = BUTTON_TYPE.VIP_ACTIVE;
        List<Item> active_item_list = ItemModel.GetItemsByFunction(0x2f, true, false, false);
        // repos is passed to the view only when the caller supplied it.
        if (map.ContainsKey("repos"))
        {
            AddParam(map, "repos", map["repos"]);
        }
        AddParam(map, "active_item_list", active_item_list);
        RenderView(map);
        yield break;
    }

    private IEnumerator action_main_page_unlock_vip_stage_btn(Hashtable map)
    {
        PlayerDetail detail = PlayerModel.GetSelfPlayerDetail();
        // The unlock item comes from the brief of the player's own current level, not from the
        // stage maximum.
        int cur_vip_level = VipModel.GetStageMaxLevel(m_cur_vip_stage);
        int current_player_vip_level = detail.m_vip_level;
        VipBrief cur_vip_brief = VipModel.GetVipBrief(current_player_vip_level);
        Hashtable param_table = new Hashtable();
        param_table.Add("item_id", cur_vip_brief.m_unlock_item);
        // The popup receives this action name and calls back into action_unlock_stage_callback
        // when it finishes.
        param_table.Add("callback", MsgHelper.Action("VIP", "action_unlock_stage_callback"));
        MsgManager.Broadcast(MsgHelper.Action("UnlockVipStagePop", "action_open"), param_table);
        yield break;
    }

    private IEnumerator action_unlock_stage_callback(Hashtable map)
    {
        PlayerDetail detail = PlayerModel.GetSelfPlayerDetail();
        // Re-reads the stage after the unlock so the cached stage and the level-selection math
        // move to the new stage.
        m_cur_vip_stage = detail.m_vip_stage;
        int stage_max_vip_level = VipModel.GetStageMaxLevel(m_cur_vip_stage);
        int stage_min_vip_level = VipModel.GetStageMinLevel(m_cur_vip_stage);
        AddParam(map, "cur_stage_max_vip_level", stage_max_vip_level);
        AddParam(map, "cur_stage_min_vip_level", stage_min_vip_level);
        AddParam(map, "cur_point", detail.m_vip_point);
        AddParam(map, "cur_level", detail.m_vip_level);
        AddParam(map, "cur_stage", m_cur_vip_stage);
        AddParam(map, "cur_vip_end_time", detail.m_vip_end_time);
        RenderView(map);
        yield break;
    }

    private IEnumerator action_active_item_use_btn(Hashtable hash_param)
    {
        Transform button = (Transform)hash_param["button"];
        m_last_click_trans = button;
        // The item row sits three levels above the button, and the row name's first param is the
        // item id.
        Transform row = button.parent.parent.parent;
        List<string> param_list = Util.GetParamList(row.name);
        int item_id = int.Parse(param_list[0]);
        MdNetParam param_table = ItemModel.ItemUse(item_id, -1L, -1, 0L, 0, 0);
        // request_step 0 and the button are rendered before the request is sent.
        AddParam(hash_param, "request_step", 0);
        AddParam(hash_param, "button", m_last_click_trans);
        RenderView(hash_param);
        // Wait time for the request is set before AsyncRequest is called.
        param_table.m_wait_time = 0.9f;
        Hashtable call_back_param = new Hashtable();
        // Status 0 routes the result to action_active_success_callback.
        call_back_param.Add("call_back_status", 0);
        call_back_param.Add("btn_type", m_cur_btn_type);
        NetParamCtlModel.AsyncRequest(param_table, "VIP", m_cur_btn_type, m_last_click_trans, MsgHelper.Action("VIP", "action_request_success_callback"), call_back_param, string.Empty, null);
        yield break;
    }

    private IEnumerator action_active_item_buy_use_btn(Hashtable hash_param)
    {
        Transform button = (Transform)hash_param["button"];
        m_last_click_trans = button;
        Transform row = button.parent.parent.parent;
        List<string> param_list = Util.GetParamList(row.name);
        int item_id = int.Parse(param_list[0]);
        int now_price = ItemModel.GetItemNowPrice(item_id);
        // Prices at or above the consume-remind threshold first show a confirmation that calls
        // back into action_active_item_buy_use_btn_callback. Cheaper items go straight to that
        // callback. Both paths send only item_id.
        if (now_price >= DataUtil.GetConsumeRemind())
        {
            string action = MsgHelper.Action("VIP", "action_active_item_buy_use_btn_callback");
            string content = DocmData.GetLabel(0x3e97);
            Hashtable param_table = new Hashtable();
            param_table.Add("item_id", item_id);
            MdUtil.ConsumeRemind(action, content, param_table, string.Empty, string.Empty, string.Empty);
            yield break;
        }
        else
        {
            Hashtable param_table = new Hashtable();
            param_table.Add("item_id", item_id);
            MsgManager.Broadcast(MsgHelper.Action("VIP", "action_active_item_buy_use_btn_callback"), param_table);
        }
        yield break;
    }

    private IEnumerator action_active_item_buy_use_btn_callback(Hashtable hash_param)
    {
        // item_id stays 0 if the table lacks it.
        int item_id = 0;
        if (hash_param.Contains("item_id"))
        {
            item_id = (int)hash_param["item_id"];
        }
        // The price is read again at send time rather than taken from the button handler.
        int now_price = ItemModel.GetItemNowPrice(item_id);
        MdNetParam param_table = ItemModel.ItemBuyUse(item_id, now_price, -1L, -1, 0L, 0, 0);
        AddParam(hash_param, "request_step", 0);
        // The confirmation table carries no button, so the stored m_last_click_trans is used.
        AddParam(hash_param, "button", m_last_click_trans);
        RenderView(hash_param);
        param_table.m_wait_time = 0.9f;
        Hashtable call_back_param = new Hashtable();
        call_back_param.Add("call_back_status", 0);
        call_back_param.Add("btn_type", m_cur_btn_type);
        NetParamCtlModel.AsyncRequest(param_table, "VIP", m_cur_btn_type, m_last_click_trans, MsgHelper.Action("VIP", "action_request_success_callback"), call_back_param, string.Empty, null);
        yield break;
    }

    private IEnumerator action_active_page_back_btn(Hashtable map)
    {
        switch_back_page();
        yield break;
    }

    private IEnumerator action_open_add_point_page(Hashtable map)
    {
        // Marks add-point as the button type so requests and callbacks from this page carry it.
        m_cur_btn_type = BUTTON_TYPE.VIP_ADD_POINT;
        // The point-item list is sorted by the current descending flag.
        List<Item> point_item_list = ItemModel.GetItemsByFunction(0x2728, true, false, m_is_exp_add_desc_order);
        PlayerDetail detail = PlayerModel.GetSelfPlayerDetail();
        int cur_vip_level = detail.m_vip_level;
        int cur_vip_point = detail.m_vip_point;
        int cur_vip_stage = detail.m_vip_stage;
        int max_vip_level = VipModel.GetVipMaxLevel();
        VipBrief cur_vip_brief = VipModel.GetVipBrief(cur_vip_level);
        int cur_stage_max_vip_level = VipModel.GetStageMaxLevel(cur_vip_stage);
        int cur_stage_min_vip_level = VipModel.GetStageMinLevel(cur_vip_stage);
        int cur_level_vip_point = cur_vip_brief.m_need_point;
        bool play_ani = false;
        // play_ani is true only when action_request_success_callback passes it after a successful
        // point gain. Otherwise it defaults to false.
        if (map.Contains("play_ani"))
        {
            play_ani = (bool)map["play_ani"];
        }
        AddParam(map, "play_ani", play_ani);
        AddParam(map, "cur_vip_level", cur_vip_level);
        AddParam(map, "max_vip_level", max_vip_level);
        AddParam(map, "cur_vip_point", cur_vip_point);
        AddParam(map, "cur_level_vip_point", cur_level_vip_point);
        AddParam(map, "point_item_list", point_item_list);
        AddParam(map, "cur_vip_stage", cur_vip_stage);
        AddParam(map, "cur_stage_max_vip_level", cur_stage_max_vip_level);
        AddParam(map, "cur_stage_min_vip_level", cur_stage_min_vip_level);
        AddParam(map, "is_desc_order", m_is_exp_add_desc_order);
        RenderView(map);
        yield break;
    }

    private IEnumerator action_point_item_use_btn(Hashtable hash_param)
    {
        Transform button = (Transform)hash_param["button"];
        m_last_click_trans = button;
        Transform row = button.parent.parent.parent;
        List<string> param_list = Util.GetParamList(row.name);
        int item_id = int.Parse(param_list[0]);
        Item item = ItemModel.GetItemById(item_id);
        // Points still needed to reach the next stage, compared against what one item grants.
        long vip_sum = VipModel.GetNextVipStageNeedPoint();
        long item_num = DataUtil.GetItemRewardNum(item, REWARD_TYPE.VIP_POINT, 4);
        int muti_num = BuffModel.GetTotalBuff(0x15b, true);
        // The multi-use popup opens only when all three hold: the buff total is positive, the
        // player owns at least 5, and the stage needs more than one item gives. Example: need
        // 10000, one item grants 2000, own 7, buff 1, so the popup opens.
        if (((muti_num > 0) && (item.m_own >= 5)) && (vip_sum > item_num))
        {
            Hashtable callback_param = new Hashtable();
            // Status 1 marks a point gain. The popup's callback uses the prefixed name registered
            // in Init, so its result reaches action_request_success_callback.
            callback_param.Add("call_back_status", 1);
            Hashtable opn_mutil_item_param = new Hashtable();
            opn_mutil_item_param.Add("item_id", item_id);
            opn_mutil_item_param.Add("type", 4);
            opn_mutil_item_param.Add("action_callback", (Const.ASY_REQ_PREFIX + MsgHelper.Action("VIP", "action_request_success_callback")));
            opn_mutil_item_param.Add("callback_param", callback_param);
            MsgManager.Broadcast(MsgHelper.Action("ItemOpenMutli", "action_open"), opn_mutil_item_param);
        }
        else
        {
            // Otherwise a single item is used with the same request flow as the activation page,
            // but tagged with status 1.
            MdNetParam param_table = ItemModel.ItemUse(item_id, -1L, -1, 0L, 0, 0);
            AddParam(hash_param, "request_step", 0);
            AddParam(hash_param, "button", m_last_click_trans);
            RenderView(hash_param);
            param_table.m_wait_time = 0.9f;
            Hashtable call_back_param = new Hashtable();
            call_back_param.Add("call_back_status", 1);
            call_back_param.Add("btn_type", m_cur_btn_type);
            NetParamCtlModel.AsyncRequest(param_table, "VIP", m_cur_btn_type, m_last_click_trans, MsgHelper.Action("VIP", "action_request_success_callback"), call_back_param, string.Empty, null);
        }
        yield break;
    }

    private IEnumerator action_point_item_buy_use_btn(Hashtable hash_param)
    {
        Transform button = (Transform)hash_param["button"];
        m_last_click_trans = button;
        Transform row = button.parent.parent.parent;
        List<string> param_list = Util.GetParamList(row.name);
        int item_id = int.Parse(param_list[0]);
        int now_price = ItemModel.GetItemNowPrice(item_id);
        // Same threshold check as the activation buy-use button, routed to the point-item
        // callback.
        if (now_price >= DataUtil.GetConsumeRemind())
        {
            string action = MsgHelper.Action("VIP", "action_point_item_buy_use_btn_callback");
            string content = DocmData.GetLabel(0x3e97);
            Hashtable param_table = new Hashtable();
            param_table.Add("item_id", item_id);
            MdUtil.ConsumeRemind(action, content, param_table, string.Empty, string.Empty, string.Empty);
            yield break;
        }
        else
        {
            Hashtable param_table = new Hashtable();
            param_table.Add("item_id", item_id);
            MsgManager.Broadcast(MsgHelper.Action("VIP", "action_point_item_buy_use_btn_callback"), param_table);
        }
        yield break;
    }

    private IEnumerator action_point_item_buy_use_btn_callback(Hashtable hash_param)
    {
        int item_id = 0;
        if (hash_param.Contains("item_id"))
        {
            // item_id stays 0 if it is absent, in which case the price lookup and buy-use run for
            // item 0.
            item_id = (int)hash_param["item_id"];
        }
        int now_price = ItemModel.GetItemNowPrice(item_id);
        MdNetParam param_table = ItemModel.ItemBuyUse(item_id, now_price, -1L, -1, 0L, 0, 0);
        AddParam(hash_param, "request_step", 0);
        AddParam(hash_param, "button", m_last_click_trans);
        RenderView(hash_param);
        param_table.m_wait_time = 0.9f;
        Hashtable call_back_param = new Hashtable();
        // Status 1 sends the result to the add-point success path with animation.
        call_back_param.Add("call_back_status", 1);
        call_back_param.Add("btn_type", m_cur_btn_type);
        NetParamCtlModel.AsyncRequest(param_table, "VIP", m_cur_btn_type, m_last_click_trans, MsgHelper.Action("VIP", "action_request_success_callback"), call_back_param, string.Empty, null);
        yield break;
    }

    private IEnumerator action_add_point_back_btn(Hashtable map)
    {
        switch_back_page();
        yield break;
    }

    private IEnumerator action_vip_level_up(Hashtable map)
    {
        // Takes the new level string from the map, then clears every other param so only vip
        // reaches the view.
        string new_vip_level = (string)map["vip"];
        ClearParam(map);
        AddParam(map, "vip", new_vip_level);
        RenderView(map);
        yield break;
    }

    private IEnumerator action_can_not_add_point_btn(Hashtable map)
    {
        Hashtable param_table = new Hashtable();
        // Error popup with the error description for this code.
        param_table.Add("content", DocmData.GetErrorDesc(0x2804));
        MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), param_table);
        yield break;
    }

    private IEnumerator action_request_success_callback(Hashtable map)
    {
        // The cast needs call_back_status to be a boxed int. Values other than 0 and 1 do nothing.
        switch (((int)map["call_back_status"]))
        {
            case 0:
            {
                // Results that arrive after the window has closed are dropped.
                if (WindowManager.GetActive("VIP"))
                {
                    Hashtable active_map = new Hashtable();
                    MsgManager.Broadcast(MsgHelper.Action("VIP", "action_active_success_callback"), active_map);
                }
                break;
            }
            case 1:
            {
                if (WindowManager.GetActive("VIP"))
                {
                    Hashtable add_point_map = new Hashtable();
                    // The point-gain path asks action_add_point_success_callback to animate.
                    add_point_map.Add("play_ani", true);
                    MsgManager.Broadcast(MsgHelper.Action("VIP", "action_add_point_success_callback"), add_point_map);
                }
                break;
            }
        }
        yield break;
    }

    private IEnumerator action_active_success_callback(Hashtable map)
    {
        RenderView(map);
        yield break;
    }

    private IEnumerator action_add_point_success_callback(Hashtable map)
    {
        // Rebuilds the same data as action_open_add_point_page. The map arrives with play_ani
        // already set by the dispatcher.
        List<Item> point_item_list = ItemModel.GetItemsByFunction(0x2728, true, false, m_is_exp_add_desc_order);
        PlayerDetail detail = PlayerModel.GetSelfPlayerDetail();
        int cur_vip_level = detail.m_vip_level;
        int cur_vip_point = detail.m_vip_point;
        int cur_vip_stage = detail.m_vip_stage;
        int max_vip_level = VipModel.GetVipMaxLevel();
        VipBrief cur_vip_brief = VipModel.GetVipBrief(cur_vip_level);
        int cur_stage_max_vip_level = VipModel.GetStageMaxLevel(cur_vip_stage);
        int cur_stage_min_vip_level = VipModel.GetStageMinLevel(cur_vip_stage);
        // Points are capped at the current level's requirement, not at the stage maximum used on
        // the main page. Example: requirement 800 with 950 points shows 800.
        cur_vip_point = (cur_vip_point <= cur_vip_brief.m_need_point) ? cur_vip_point : cur_vip_brief.m_need_point;
        int cur_level_vip_point = cur_vip_brief.m_need_point;
        AddParam(map, "cur_vip_level", cur_vip_level);
        AddParam(map, "max_vip_level", max_vip_level);
        AddParam(map, "cur_vip_point", cur_vip_point);
        AddParam(map, "cur_level_vip_point", cur_level_vip_point);
        AddParam(map, "cur_vip_stage", cur_vip_stage);
        AddParam(map, "point_item_list", point_item_list);
        AddParam(map, "cur_stage_max_vip_level", cur_stage_max_vip_level);
        AddParam(map, "cur_stage_min_vip_level", cur_stage_min_vip_level);
        RenderView(map);
        yield break;
    }

    private IEnumerator action_reset_btn(Hashtable map)
    {
        // The cast needs a boxed SeqType, which is added back to the map unchanged for the view.
        SeqType seq_id = (SeqType)map["type"];
        AddParam(map, "type", seq_id);
        RenderView(map);
        yield break;
    }
}
