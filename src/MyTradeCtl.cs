/*
 * Shows the player's own trade-fair listings and handles the buttons on each listing row, with the
 * matching MyTradeView drawing the results. action_refresh fetches the list from the server with a
 * blocking request and then renders it. Row handlers find their goods by parsing the name of the
 * button's third ancestor transform, which the view sets to encode the trade id. Remove opens a
 * confirmation through the Error window and keeps the chosen id in a field until the confirm
 * callback runs. Claim and recycle send tagged asynchronous requests that end in a refresh with
 * re_pos false.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

public class MyTradeCtl : WindowBaseCtl
{
    /// <summary>
    /// Goods id picked by the last remove click, read later by action_remove_goods_callback; a
    /// second remove click before confirming replaces it.
    /// </summary>
    private long m_remove_trade_id;
    /// <summary>
    /// Set by the claim and recycle handlers and passed to AsyncRequest so the pending request is
    /// tagged with the button kind that started it.
    /// </summary>
    private BUTTON_TYPE m_cur_btn_type;

    public MyTradeCtl()
    {
    }

    private IEnumerator action_init(Hashtable hash_param)
    {
        // Base initialisation runs to completion before the listeners below are registered.
        yield return StartCoroutine(this.iwg(hash_param));
        // Maps the ASY_REQ_PREFIX-prefixed message to the plain action, so replies routed with
        // that prefix reach action_refresh and action_reset_btn.
        MsgManager.AddListener(Const.ASY_REQ_PREFIX + MsgHelper.Action("MyTrade", "action_refresh"), MsgHelper.Action("MyTrade", "action_refresh"), false);
        MsgManager.AddListener(Const.ASY_REQ_PREFIX + MsgHelper.Action("MyTrade", "action_reset_btn"), MsgHelper.Action("MyTrade", "action_reset_btn"), false);
        yield break;
    }

    public override IEnumerator action_open(Hashtable hash_param)
    {
        yield return StartCoroutine(this.iwh(hash_param));
        // The refresh broadcast fetches and renders the goods list; the open itself is then
        // rendered with the original parameters.
        MsgManager.Broadcast(MsgHelper.Action("MyTrade", "action_refresh"), null);
        this.RenderView(hash_param);
        yield break;
    }

    public override IEnumerator action_close(Hashtable hash_param)
    {
        // Asks the TradeFair window to reload its goods list when this window closes.
        MsgManager.Broadcast(MsgHelper.Action("TradeFair", "action_refresh_goods_list"), null);
        this.ClearParam(hash_param);
        this.RenderView(hash_param);
        yield break;
    }

    public IEnumerator action_back_btn(Hashtable hash_param)
    {
        MsgManager.Broadcast(MsgHelper.Action(this.m_cur_plugin, "action_close"), null);
        yield break;
    }

    public IEnumerator action_refresh(Hashtable hash_param)
    {
        MdNetParam mdnp = TradeFairModel.RequestMyGoodsList();
        yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));
        int err_code = NetProtocol.GetErrCode(mdnp, true);
        if (err_code != 0)
        {
            MsgManager.Broadcast(MsgHelper.Action(this.m_cur_plugin, "action_close"), null);
        }
        // Reads the list that the request above filled; the same list argument 1 is used by every
        // GetGoodsById call in this controller and the view.
        List<Goods> goods_list = TradeFairModel.GetGoodsList(1);
        // re_pos defaults to true unless the caller supplies it. Remove, claim and recycle pass
        // false; the view hands the flag to SetLayerMaxIdx.
        bool re_pos = true;
        if (hash_param.ContainsKey("re_pos"))
        {
            re_pos = (bool)hash_param["re_pos"];
        }
        this.AddParam(hash_param, "goods_list", goods_list);
        this.AddParam(hash_param, "re_pos", re_pos);
        this.RenderView(hash_param);
        yield break;
    }

    public IEnumerator action_buyer_btn(Hashtable hash_param)
    {
        Transform button = (Transform)hash_param["button"];
        // The row is button.parent.parent.parent, and the view named it Util.AddParam(trade_id) +
        // "my_trade_list_item", so the first parsed parameter is the trade id.
        List<string> param_list = Util.GetParamList(button.parent.parent.parent.name);
        long goods_id;
        if (!long.TryParse(param_list[0], out goods_id))
        {
            UnityEngine.Debug.LogError("param error");
            yield break;
        }
        // Looks the goods up again by id and opens PlayerInfo for its buyer.
        Goods cur_goods = TradeFairModel.GetGoodsById(goods_id, 1);
        Hashtable player_map = new Hashtable();
        player_map.Add("player_id", cur_goods.m_buyer_uid);
        MsgManager.Broadcast(MsgHelper.Action("PlayerInfo", "action_open"), player_map);
        yield break;
    }

    public IEnumerator action_remove_btn(Hashtable hash_param)
    {
        Transform button = (Transform)hash_param["button"];
        List<string> param_list = Util.GetParamList(button.parent.parent.parent.name);
        // Parses straight into the field so the confirm callback can use the id after the dialog
        // closes.
        if (!long.TryParse(param_list[0], out m_remove_trade_id))
        {
            UnityEngine.Debug.LogError("param error");
            yield break;
        }
        Hashtable map = new Hashtable();
        map.Add("status", 1);
        map.Add("content", DocmData.GetLabel(25086));
        map.Add("ok_btn_desc", DocmData.GetLabel(25087));
        // The dialog calls this action back only through ok_callback, so the put-off request is
        // sent only on confirmation.
        map.Add("ok_callback", MsgHelper.Action(this.m_cur_plugin, "action_remove_goods_callback"));
        MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), map);
        yield break;
    }

    private IEnumerator action_remove_goods_callback(Hashtable hash_param)
    {
        MdNetParam mdnp = TradeFairModel.RequestGoodsPutOff(m_remove_trade_id);
        yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));
        int err_code = NetProtocol.GetErrCode(mdnp, true);
        // A failed put-off closes the window; a successful one refreshes with re_pos false.
        if (err_code != 0)
        {
            MsgManager.Broadcast(MsgHelper.Action(this.m_cur_plugin, "action_close"), null);
        }
        else
        {
            Hashtable map = new Hashtable();
            map.Add("re_pos", false);
            MsgManager.Broadcast(MsgHelper.Action(this.m_cur_plugin, "action_refresh"), map);
        }
        yield break;
    }

    public IEnumerator action_claim_btn(Hashtable hash_param)
    {
        this.m_cur_btn_type = BUTTON_TYPE.CLAIM_TRADE;
        Transform button = (Transform)hash_param["button"];
        List<string> param_list = Util.GetParamList(button.parent.parent.parent.name);
        long goods_id;
        if (!long.TryParse(param_list[0], out goods_id))
        {
            UnityEngine.Debug.LogError("param error");
            yield break;
        }
        MdNetParam mdnp = TradeFairModel.RequestGoodsProfitGain(goods_id);
        // Rendering with the button calls the view's claim handler, which grays all buttons and
        // puts a loading animation in place of this one until the reply.
        this.AddParam(hash_param, "button", button);
        this.RenderView(hash_param);
        mdnp.m_wait_time = 0.9f;
        Hashtable map = new Hashtable();
        map.Add("re_pos", false);
        // The refresh action and the map with re_pos false are handed over together, so the list
        // reloads after the claim without re_pos being true.
        NetParamCtlModel.AsyncRequest(mdnp, "MyTrade", this.m_cur_btn_type, button, MsgHelper.Action("MyTrade", "action_refresh"), map, string.Empty, null);
        yield break;
    }

    private IEnumerator action_reset_btn(Hashtable map)
    {
        SeqType seq_type = (SeqType)map["type"];
        // Re-adds the SeqType so the view can compare its m_type with the button kind it is
        // waiting on.
        this.AddParam(map, "type", seq_type);
        this.RenderView(map);
        yield break;
    }

    public IEnumerator action_recycle_btn(Hashtable hash_param)
    {
        this.m_cur_btn_type = BUTTON_TYPE.RECYCLE_TRADE;
        Transform button = (Transform)hash_param["button"];
        List<string> param_list = Util.GetParamList(button.parent.parent.parent.name);
        long goods_id;
        if (!long.TryParse(param_list[0], out goods_id))
        {
            UnityEngine.Debug.LogError("param error");
            yield break;
        }
        MdNetParam mdnp = TradeFairModel.RequestGoodsRecycle(goods_id);
        this.AddParam(hash_param, "button", button);
        this.RenderView(hash_param);
        mdnp.m_wait_time = 0.9f;
        Hashtable map = new Hashtable();
        map.Add("re_pos", false);
        // Same flow as claim but tagged RECYCLE_TRADE, so a reset only restores the view when it
        // matches this type.
        NetParamCtlModel.AsyncRequest(mdnp, "MyTrade", this.m_cur_btn_type, button, MsgHelper.Action("MyTrade", "action_refresh"), map, string.Empty, null);
        yield break;
    }

    [DebuggerHidden]
    private IEnumerator iwg(Hashtable map)
    {
        // Returns the base init iterator so action_init can yield on it as a nested coroutine.
        return base.action_init(map);
    }

    [DebuggerHidden]
    private IEnumerator iwh(Hashtable map)
    {
        return base.action_open(map);
    }
}
