/*
 * Drives a buff window with a list page and a detail page, tracked in m_cur_page. action_init
 * subscribes data-update messages to action_refresh_buff_list, which re-renders only while the
 * list page shows, and routes async-request replies back to this plugin. Clicking a list item
 * parses four keys from the button name into fields that GetBuffinfoDetail, the refresh action and
 * the map jumps reuse. Item use and buy-use build a network request, then show an error or confirm
 * dialog when needed and otherwise send it asynchronously. A successful reply refreshes the detail
 * page when the detail button type is active.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BuffCtl : WindowBaseCtl
{
    private enum BUFF_WINDOW_PAGE
    {
        NONE = -1,
        LIST = 0,
        DETAIL = 1,
    };

    /// <summary>
    /// Request held between a confirm dialog and action_confirm_use, which sends it.
    /// </summary>
    MdNetParam m_last_param = null;
    /// <summary>
    /// Keys of the buff last opened in detail, parsed from the list item's button name and reused
    /// by refresh and map-jump actions.
    /// </summary>
    int m_buff_type;
    int m_brief_type;
    int m_title_sid;
    int m_pos_id;

    Transform m_last_click_trans = null;
    /// <summary>
    /// Passed to every async request and checked on its reply; only BUFF_DETAIL leads to a detail
    /// refresh.
    /// </summary>
    BUTTON_TYPE m_cur_btn_type;

    private List<BuffInfoBrief> m_buff_list = new List<BuffInfoBrief>();

    /// <summary>
    /// NONE while closed and LIST or DETAIL while open; action_refresh_buff_list acts only on LIST.
    /// </summary>
    private int m_cur_page = (int)BUFF_WINDOW_PAGE.NONE;

    public BuffCtl()
    {
    }

#region init
    public IEnumerator action_init(Hashtable hash_param)
    {
        yield return StartCoroutine(base.action_init(hash_param));

        MsgManager.AddListener(MsgHelper.Action("refresh", "adv_data_refresh"),
            MsgHelper.Action(m_cur_plugin, "action_refresh_adv_window"), false);
        // Four data updates share one handler, which does nothing outside the list page.
        MsgManager.AddListener(MsgHelper.Action("data", "action_svr_idol_info_update"),
            MsgHelper.Action(m_cur_plugin, "action_refresh_buff_list"), false);
        MsgManager.AddListener(MsgHelper.Action("data", "action_svr_throne_info_new_update"),
            MsgHelper.Action(m_cur_plugin, "action_refresh_buff_list"), false);
        MsgManager.AddListener(MsgHelper.Action("data", "action_game_buff_func_info_update"),
            MsgHelper.Action(m_cur_plugin, "action_refresh_buff_list"), false);
        MsgManager.AddListener(MsgHelper.Action("data", "action_svr_action_list_update"),
            MsgHelper.Action(m_cur_plugin, "action_refresh_buff_list"), false);

        // Replies to requests sent under the ASY_REQ_PREFIX key come back to the Buff plugin's own
        // actions of the same name.
        MsgManager.AddListener(Const.ASY_REQ_PREFIX + MsgHelper.Action("Buff", "action_request_success_callback"),
            MsgHelper.Action("Buff", "action_request_success_callback"), false);
        MsgManager.AddListener(Const.ASY_REQ_PREFIX + MsgHelper.Action("Buff", "action_reset_btn"),
            MsgHelper.Action("Buff", "action_reset_btn"), false);
    }

#endregion

    public override IEnumerator action_open(Hashtable hash_param)
    {
        yield return StartCoroutine(base.action_open(hash_param));

        m_cur_btn_type = BUTTON_TYPE.NONE;
        // The list page is set before the login request, so data updates that arrive while it
        // waits are rendered.
        m_cur_page = (int)BUFF_WINDOW_PAGE.LIST;

        MdNetParam param = LoginModel.RequestLoginGet("buff info");
        yield return StartCoroutine(NetProtocol.SyncRequest(param));
        int ret = NetProtocol.GetErrCode(param);
        // A nonzero error code broadcasts a close for this window.
        if (0 != ret)
        {
            MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());
        }

        m_buff_list = BuffInfoModel.GetBuffBriefList();
        AddParam(hash_param, "buff_brief_list", m_buff_list);
        AdvDetail adv_detail = AdvModel.GetAdvDetail();
        // refresh_adv defaults to true unless the caller supplies it.
        bool refresh_adv = true;
        if(hash_param.ContainsKey("refresh_adv")){
            refresh_adv = (bool)hash_param["refresh_adv"];
        }
        AddParam(hash_param, "refresh_adv", refresh_adv);
        AddParam(hash_param, "adv_detail", adv_detail);
        RenderView(hash_param);
    }

    public override IEnumerator action_close(Hashtable hash_param)
    {
        // Back to NONE so that data updates after closing do not re-render the list.
        m_cur_page = (int)BUFF_WINDOW_PAGE.NONE;

        ClearParam(hash_param);
        RenderView(hash_param);
        yield break;
    }

    IEnumerator action_refresh_buff_list(Hashtable hash_param)
    {
        //not in buff list page
        if (m_cur_page != (int)BUFF_WINDOW_PAGE.LIST)
        {
            yield break;
        }

        ClearParam(hash_param);

        // re_pos defaults to false; the detail back button also sends false.
        bool re_pos = false;
        if (hash_param.ContainsKey("re_pos"))
        {
            re_pos = (bool)hash_param["re_pos"];
        }
        m_buff_list = BuffInfoModel.GetBuffBriefList();
        AddParam(hash_param, "buff_brief_list", m_buff_list);
        AddParam(hash_param, "re_pos", re_pos);
        RenderView(hash_param);
    }

    IEnumerator action_buff_list_page_back_btn(Hashtable hash_param)
    {
        ClearParam(hash_param);
        MsgManager.Broadcast(MsgHelper.Action("Buff", "action_close"), new Hashtable());
        yield break;
    }

    IEnumerator action__d__d__d__d_buff_normal_list_item(Hashtable hash_param)
    {
        m_cur_page = (int)BUFF_WINDOW_PAGE.DETAIL;
        m_cur_btn_type = BUTTON_TYPE.BUFF_DETAIL;

        Transform btn_trans = (Transform)hash_param["button"];
        // The button name carries four values read in order: buff type, brief type, title sid and
        // pos id. A name with fewer than four values, or with non-numeric ones, makes the indexer
        // or int.Parse throw.
        List<string> param_list = Util.GetParamList(btn_trans.name);
        m_buff_type = int.Parse(param_list[0]);
        m_brief_type = int.Parse(param_list[1]);
        m_title_sid = int.Parse(param_list[2]);
        m_pos_id = int.Parse(param_list[3]);

        BuffinfoDetail buff_detail = GetBuffinfoDetail(m_buff_type, m_brief_type, m_title_sid, m_pos_id);
        AddParam(hash_param, "buff_detail", buff_detail);
        RenderView(hash_param);
        yield break;
    }

    IEnumerator action_refresh_buff_detail(Hashtable hash_param)
    {
        ClearParam(hash_param);
        BuffinfoDetail buff_detail = GetBuffinfoDetail(m_buff_type, m_brief_type, m_title_sid, m_pos_id);
        AddParam(hash_param, "buff_detail", buff_detail);
        RenderView(hash_param);
        yield break;
    }

    IEnumerator action_buff_detail_page_back_btn(Hashtable hash_param)
    {
        // The page is set to LIST before the refresh broadcast, since action_refresh_buff_list
        // returns early on any other page.
        m_cur_page = (int)BUFF_WINDOW_PAGE.LIST;
        m_cur_btn_type = BUTTON_TYPE.NONE;

        ClearParam(hash_param);

        //re pos
        Hashtable table = new Hashtable();
        table.Add("re_pos", false);
        MsgManager.Broadcast(MsgHelper.Action("Buff", "action_refresh_buff_list"), table);
        yield break;
    }

    IEnumerator action_alliance_store_btn(Hashtable hash_param)
    {
        ClearParam(hash_param);

        //open alliance store
        Hashtable param = new Hashtable();
        // When the alliance store closes, the detail page is rebuilt from the stored keys.
        param.Add("close_callback", MsgHelper.Action("Buff", "action_refresh_buff_detail"));
        MsgManager.Broadcast(MsgHelper.Action("AllianceStore", "action_open"), param);
        yield break;
    }

    IEnumerator action_item_use_btn(Hashtable hash_param)
    {
        Transform button = (Transform)hash_param["button"];
        m_last_click_trans = button;

        // The item id is the first value in the name of the button's third ancestor.
        List<string> param_list = Util.GetParamList(button.parent.parent.parent.name);
        int item_id = int.Parse(param_list[0]);
        string notice_str = string.Empty;
        Item item = ItemModel.GetItemById(item_id);
        MdNetParam param;
        // Function type 264 uses DragonModel.RequestDragonSuicide instead of ItemModel.ItemUse.
        if (item.m_function_type == 264)
        {
            param = DragonModel.RequestDragonSuicide(item_id);
        }
        else
        {
            param = ItemModel.ItemUse(item_id);
        }
        DocmBaseData.ErrInfo errinfo = new DocmBaseData.ErrInfo();
        // With HasRename true, a function type 45 item shows error 20593, or fixed text when that
        // entry is missing, and stops before the request is sent.
        if (PlayerModel.HasRename() && item.m_function_type == 45)
        {
            if(!DocmData.TryErrInfoById(20593, ref errinfo))
            {
                errinfo.info = "no err_info desc data!";
            }
            Hashtable ht = new Hashtable();
            ht.Add("status", 0);
            ht.Add("content", errinfo.info);
            MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), ht);
            yield break;
        }
        // When confirmation is needed, the request is parked in m_last_param and the dialog routes
        // OK to action_confirm_use and cancel to action_cancel.
        if (ItemModel.NeedConfirm(item_id, ref notice_str))
        {
            m_last_param = param;
            //open error window to confirm
            Hashtable err_param = new Hashtable();
            err_param.Add("status", 1);
            err_param.Add("content", notice_str);
            err_param.Add("ok_callback", MsgHelper.Action("Buff", "action_confirm_use"));
            err_param.Add("cancel_callback", MsgHelper.Action("Buff", "action_cancel"));
            yield return MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), err_param);
        }
        else
        {
            AddParam(hash_param, "button", m_last_click_trans);
            RenderView(hash_param);
            // Each send sets m_wait_time to 0.9 and call_back_status to 0, which
            // action_request_success_callback requires before acting.
            param.m_wait_time = 0.9f;
            Hashtable request_param = new Hashtable();
            request_param.Add("call_back_status", 0);
            NetParamCtlModel.AsyncRequest(param, m_cur_plugin, m_cur_btn_type, m_last_click_trans, MsgHelper.Action(m_cur_plugin, "action_request_success_callback"), request_param, string.Empty);
        }
    }

    IEnumerator action_item_buy_use_btn(Hashtable hash_param)
    {
        Transform button = (Transform)hash_param["button"];
        m_last_click_trans = button;

        List<string> param_list = Util.GetParamList(button.parent.parent.parent.name);
        int item_id = int.Parse(param_list[0]);
        int item_price = ItemModel.GetItemNowPrice(item_id);
        
        Item item = ItemModel.GetItemById(item_id);
        DocmBaseData.ErrInfo errinfo = new DocmBaseData.ErrInfo();
        // Same rename check as in action_item_use_btn, done before any price prompt.
        if (PlayerModel.HasRename() && item.m_function_type == 45)
        {
            if (!DocmData.TryErrInfoById(20593, ref errinfo))
            {
                errinfo.info = "no err_info desc data!";
            }
            Hashtable ht = new Hashtable();
            ht.Add("status", 0);
            ht.Add("content", errinfo.info);
            MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), ht);
            yield break;
        }

        // Prices below the consume-remind threshold skip the prompt. With a threshold of 100, a
        // price of 50 goes straight to the callback, while a price of 100 or more asks first
        // through MdUtil.ConsumeRemind with label 16023.
        if (item_price < DataUtil.GetConsumeRemind())
        {
            Hashtable temp = new Hashtable();
            temp.Add("item_id", item_id);
            MsgManager.Broadcast(MsgHelper.Action("Buff", "action_item_buy_use_btn_callback"), temp);
            yield break;
        }

        string ok_cb = MsgHelper.Action("Buff", "action_item_buy_use_btn_callback");
        string notice_content = DocmData.GetLabel(16023);
        Hashtable param = new Hashtable();
        param.Add("item_id", item_id);
        MdUtil.ConsumeRemind(ok_cb, notice_content, param);
    }

    IEnumerator action_item_buy_use_btn_callback(Hashtable hash_param)
    {
        // A missing item_id leaves 0, which is still looked up.
        int item_id = 0;
        if (hash_param.Contains("item_id"))
        {
            item_id = (int)hash_param["item_id"];
        }

        Item item = ItemModel.GetItemById(item_id);
        MdNetParam param;
        if (item.m_function_type == 264)
        {
            // The request carries item.m_price, while the threshold check used
            // ItemModel.GetItemNowPrice.
            param = DragonModel.RequestDragonSuicide(item_id, item.m_price);
        }
        else
        {
            param = ItemModel.ItemBuyUse(item_id, item.m_price);
        }
        string notice_str = string.Empty;
        // Confirmation and sending follow the same two paths as in action_item_use_btn.
        if (ItemModel.NeedConfirm(item_id, ref notice_str))
        {
            m_last_param = param;
            //open error window to confirm
            Hashtable err_param = new Hashtable();
            err_param.Add("status", 1);
            err_param.Add("content", notice_str);
            err_param.Add("ok_callback", MsgHelper.Action("Buff", "action_confirm_use"));
            err_param.Add("cancel_callback", MsgHelper.Action("Buff", "action_cancel"));
            MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), err_param);
        }
        else
        {
            AddParam(hash_param, "button", m_last_click_trans);
            RenderView(hash_param);
            param.m_wait_time = 0.9f;
            Hashtable request_param = new Hashtable();
            request_param.Add("call_back_status", 0);
            NetParamCtlModel.AsyncRequest(param, m_cur_plugin, m_cur_btn_type, m_last_click_trans, MsgHelper.Action(m_cur_plugin, "action_request_success_callback"), request_param, string.Empty);
        }
        yield break;
    }

    IEnumerator action_manor_btn(Hashtable hash_param)
    {
        // The fixed id is converted to map coordinates and the world map opens on server
        // m_title_sid; the close is broadcast with null parameters.
        Coord coord = CityModel.IdToCoord(2500600L);
        MdUtil.SwitchToWorldMap(m_title_sid, coord.m_x, coord.m_y);
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), null);
        yield break;
    }

    IEnumerator action_idol_btn(Hashtable hash_param)
    {
        // The idol position comes from MAP_IDOL_POS_LIST indexed by m_buff_type, so it depends on
        // the buff last opened in detail.
        Coord coord = CityModel.IdToCoord((long)Const.MAP_IDOL_POS_LIST[m_buff_type]);
        MdUtil.SwitchToWorldMap(m_title_sid, coord.m_x, coord.m_y);
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), null);
        yield break;
    }

    IEnumerator action_confirm_use(Hashtable hash_param)
    {
        // Sends the request parked by a confirm dialog, along with the button saved at click time.
        AddParam(hash_param, "button", m_last_click_trans);
        RenderView(hash_param);
        m_last_param.m_wait_time = 0.9f;
        Hashtable request_param = new Hashtable();
        request_param.Add("call_back_status", 0);
        NetParamCtlModel.AsyncRequest(m_last_param, m_cur_plugin, m_cur_btn_type, m_last_click_trans, MsgHelper.Action(m_cur_plugin, "action_request_success_callback"), request_param, string.Empty);
        yield break;
    }

    /// <summary>
    /// Cancelling leaves m_last_param as it is; the next confirmed use replaces it.
    /// </summary>
    IEnumerator action_cancel(Hashtable param)
    {
        yield break;
    }

    IEnumerator action_reset_btn(Hashtable map)
    {
        // The type is cast to SeqType and re-added before rendering.
        SeqType seq_type = (SeqType)map["type"];
        AddParam(map, "type", seq_type);
        RenderView(map);
        yield break;
    }

    IEnumerator action_request_success_callback(Hashtable map)
    {
        int call_back_status = (int)map["call_back_status"];
        // Only status 0 continues; every request sent here uses 0.
        if(0 != call_back_status)
        {
            yield break;
        }
        if (m_cur_btn_type == BUTTON_TYPE.BUFF_DETAIL)
        {
            MsgManager.Broadcast(MsgHelper.Action("Buff", "action_refresh_buff_detail"), null);
        }
    }

    BuffinfoDetail GetBuffinfoDetail(int buff_id, int brief_type, int title_sid, int m_pos_id)
    {
        foreach (BuffInfoBrief brief in m_buff_list)
        {
            // A brief matches only when all four keys agree.
            if (brief.m_id == buff_id
                    && brief.m_title_sid == title_sid
                    && brief.m_brief_type == brief_type
                    && brief.m_title_source_pos_id == m_pos_id)
            {
                BuffinfoDetail buff_detail = BuffInfoModel.GetBuffDetail(brief, title_sid);
                return buff_detail;
            }
        }
        // Without a match, the detail is built from the keys themselves; both callers pass the
        // stored fields, so these equal the arguments.
        return BuffInfoModel.GetBuffDetail(m_buff_type, m_brief_type, title_sid, m_pos_id);
    }

    IEnumerator action__d_iron_throne_btn(Hashtable param)
    {
        Transform button = (Transform)param["button"];
        // The whole button name is read as one long position id, and the map opens on
        // SUPER_THRONE_SVR_ID.
        int pos_id = (int)Util.GetLongParam(button.name);

        Coord coord = CityModel.IdToCoord(pos_id);
        MdUtil.SwitchToWorldMap(Const.SUPER_THRONE_SVR_ID, coord.m_x, coord.m_y);
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), null);
        yield break;
    }

    IEnumerator action__d__d_capital_btn(Hashtable param)
    {
        Transform button = (Transform)param["button"];
        // Here the name holds the server id first and then the position id.
        List<string> param_list = Util.GetParamList(button.name);
        int svr_id = int.Parse(param_list[0]);
        int pos_id = int.Parse(param_list[1]);

        Coord coord = CityModel.IdToCoord(pos_id);
        MdUtil.SwitchToWorldMap(svr_id, coord.m_x, coord.m_y);
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), null);
        yield break;
    }
}
