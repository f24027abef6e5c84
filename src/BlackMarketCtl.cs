using System.Collections;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Controller of the black market, opened by the special button of its map tile: the shop of the
/// map's server (blackmarket_get) and the auction (auction_get). A shop row's buy button buys that
/// good (blackmarket_buy); an auction row's bid button opens BlackMarketBid for that lot, which
/// sends the bid.
/// </summary>
public class BlackMarketCtl : WindowBaseCtl
{
    private Transform m_last_click_trans;

    public override IEnumerator action_open (Hashtable hash_param)
    {
        yield return StartCoroutine (base.action_open (hash_param));
        RenderView (hash_param);

        // The view shows its page once the shop's data is there.
        Hashtable send_map = new Hashtable ();
        send_map.Add ("repos", true);
        send_map.Add ("request_data", true);
        MsgManager.Broadcast (MsgHelper.Action (m_cur_plugin, "action_refresh"), send_map);
    }

    public override IEnumerator action_close (Hashtable hash_param)
    {
        yield return StartCoroutine (base.action_close (hash_param));
        RenderView (hash_param);
    }

    public IEnumerator action_close_btn (Hashtable hash_param)
    {
        MsgManager.Broadcast (MsgHelper.Action (m_cur_plugin, "action_close"), new Hashtable ());
        yield break;
    }

    /// <summary>
    /// Shows the shop; with "request_data" (on open, and from the view once the round is over) it
    /// asks the server for it first.
    /// </summary>
    public IEnumerator action_refresh (Hashtable hash_param)
    {
        int sid = MapModel.GetMapSvrId ();
        if (hash_param.ContainsKey ("request_data")) {
            yield return StartCoroutine (NetProtocol.SyncRequest (BlackMarketModel.RequestBlackMarketDetail (sid)));
        }
        AddParam (hash_param, "shop_detail", BlackMarketModel.GetBlackMarketShopDetail (sid));
        RenderView (hash_param);
    }

    public IEnumerator action_shop_group_btn (Hashtable hash_param)
    {
        AddParam (hash_param, "shop_detail", BlackMarketModel.GetBlackMarketShopDetail (MapModel.GetMapSvrId ()));
        RenderView (hash_param);
        yield break;
    }

    public IEnumerator action_auction_group_btn (Hashtable hash_param)
    {
        yield return StartCoroutine (NetProtocol.SyncRequest (BlackMarketModel.RequestAuctionDetail ()));
        AddParam (hash_param, "auction_detail", BlackMarketModel.GetBlackMarketAuctionDetail ());
        RenderView (hash_param);
    }

    /// <summary>
    /// The good's index is the first parameter of its row's name (the row is the button's
    /// great-grandparent). The gems are confirmed first from the consume-remind threshold up, as
    /// the bid's are.
    /// </summary>
    public IEnumerator action_buy_btn (Hashtable hash_param)
    {
        m_last_click_trans = (Transform)hash_param["button"];
        List<string> param_list = Util.GetParamList (m_last_click_trans.parent.parent.parent.name);
        int idx = int.Parse (param_list[0]);
        BlackMarketShopItem item = BlackMarketModel.GetBlackMarketShopDetail (MapModel.GetMapSvrId ()).m_item_list[idx];

        Hashtable send_map = new Hashtable ();
        send_map.Add ("idx", idx);
        if (item.m_price < DataUtil.GetConsumeRemind ()) {
            MsgManager.Broadcast (MsgHelper.Action (m_cur_plugin, "action_buy_btn_callback"), send_map);
        } else {
            string content = DocmData.GetEscLabel (17050, Util.LongValueToCommaString (item.m_price));
            MdUtil.ConsumeRemind (MsgHelper.Action (m_cur_plugin, "action_buy_btn_callback"), content, send_map);
        }
        yield break;
    }

    /// <summary>
    /// The view waits on the pressed button while the buy goes out, then shows the shop as the
    /// answer left it.
    /// </summary>
    public IEnumerator action_buy_btn_callback (Hashtable hash_param)
    {
        int sid = MapModel.GetMapSvrId ();
        int idx = (int)hash_param["idx"];
        BlackMarketShopDetail detail = BlackMarketModel.GetBlackMarketShopDetail (sid);

        AddParam (hash_param, "button", m_last_click_trans);
        AddParam (hash_param, "last_select_id", idx);
        RenderView (hash_param);

        MdNetParam mdnp = BlackMarketModel.RequestBuy (sid, detail.m_round, idx, detail.m_item_list[idx].m_price);
        yield return StartCoroutine (NetProtocol.SyncRequest (mdnp));

        MsgManager.Broadcast (MsgHelper.Action (m_cur_plugin, "action_refresh"), new Hashtable ());
    }

    /// <summary>
    /// The lot's index is the first parameter of its row's name (the row is the button's
    /// great-grandparent); BlackMarketBid takes it with the auction's id and round.
    /// </summary>
    public IEnumerator action_bid_btn (Hashtable hash_param)
    {
        Transform button = (Transform)hash_param["button"];
        List<string> param_list = Util.GetParamList (button.parent.parent.parent.name);
        BlackMarketAuctionDetail detail = BlackMarketModel.GetBlackMarketAuctionDetail ();

        Hashtable send_map = new Hashtable ();
        send_map.Add ("idx", int.Parse (param_list[0]));
        send_map.Add ("round", detail.m_round);
        send_map.Add ("auction_id", detail.m_auction_id);
        MsgManager.Broadcast (MsgHelper.Action ("BlackMarketBid", "action_open"), send_map);
        yield break;
    }
}
