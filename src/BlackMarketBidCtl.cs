/*
 * Runs the bid window for one black-market auction lot. On open it reads the lot index, round and
 * auction id from the parameters, looks the lot up in BlackMarketModel and passes it to the view
 * through RenderView. A bid first checks that the player holds at least the lot's m_token_num of
 * item 1661; if not, it opens the AuctionTokenGet window instead. Otherwise it reads the
 * comma-formatted price and either sends it straight on or asks for confirmation when the price
 * reaches the consume-remind threshold. action_bid_btn_callback sends the bid request and then
 * broadcasts this window's close, while listeners added in action_init react to auction status and
 * bag updates.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class BlackMarketBidCtl : WindowBaseCtl
{
    /// <summary>
    /// Lot index within the current server's black-market list. It is set in action_open and reused
    /// by refresh and by the bid request, so action_open must run before any button handler.
    /// </summary>
    private int m_cur_idx;
    private int m_self_uid;
    private int m_cur_round;
    /// <summary>
    /// Auction the window was opened for. action_check_need_close compares it with the model's
    /// current auction id to detect that another auction has taken its place.
    /// </summary>
    private long m_auction_id;
    /// <summary>
    /// Snapshot of the lot taken at open. Its m_token_num sets the token requirement for both the
    /// token check and the bid request.
    /// </summary>
    private BlackMarketAuctionItem m_auction_item;

    private const BUTTON_TYPE m_cur_btn_type = BUTTON_TYPE.SHOP_CHEST_USE;

    public override IEnumerator action_init (Hashtable hash_param)
    {
        yield return StartCoroutine (base.action_init (hash_param));

        // Listeners are registered once, at init. Status updates run the stale-auction check, and
        // bag updates refresh the owned-token count shown in the view.
        MsgManager.AddListener (MsgHelper.Action ("data", "action_svr_auction_status_update"),
            MsgHelper.Action ("BlackMarketBid", "action_check_need_close"),false);
        MsgManager.AddListener (MsgHelper.Action ("data", "action_svr_bag_update"),
            MsgHelper.Action ("BlackMarketBid", "action_refresh_token_root"),false);
    }

    public override IEnumerator action_open (Hashtable hash_param)
    {
        yield return StartCoroutine (base.action_open (hash_param));
        m_self_uid = PlayerModel.GetSelfPlayerDetail ().m_user_id;

        int sid = MapModel.GetMapSvrId ();
        // These are unboxing casts, so the caller must store idx and round as int and auction_id
        // as long, or the casts throw InvalidCastException.
        m_cur_idx = (int)hash_param["idx"];
        m_cur_round = (int)hash_param["round"];
        m_auction_id = (long)hash_param["auction_id"];
        m_auction_item = BlackMarketModel.GetBlackMarketItemByIdx (sid, m_cur_idx);

        // The view reads the lot from auction_item to work out its minimum bid and token label.
        AddParam (hash_param, "auction_item", m_auction_item);
        RenderView (hash_param);
    }

    public override IEnumerator action_close (Hashtable hash_param)
    {
        yield return StartCoroutine (base.action_close (hash_param));
        // Also closes the token-purchase window, which action_bid_btn may have opened.
        MsgManager.Broadcast (MsgHelper.Action ("AuctionTokenGet", "action_close"), new Hashtable ());
        RenderView (hash_param);
    }

    public IEnumerator action_close_btn (Hashtable hash_param)
    {
        MsgManager.Broadcast (MsgHelper.Action (m_cur_plugin, "action_close"), new Hashtable ());
        yield break;
    }

    public IEnumerator action_add_btn (Hashtable hash_param)
    {
        RenderView (hash_param);
        yield break;
    }

    public IEnumerator action_minus_btn (Hashtable hash_param)
    {
        RenderView (hash_param);
        yield break;
    }

    //出价按钮回调
    public IEnumerator action_bid_btn (Hashtable hash_param)
    {
        // The token check comes first. When the player is short, the token window opens with the
        // required count and action_bid_token_root as its callback, and no bid is placed.
        if (!CheckTokenEnough()) {
            Hashtable send_map = new Hashtable ();
            send_map.Add ("item_id", 1661);
            send_map.Add ("call_back", MsgHelper.Action ("BlackMarketBid", "action_bid_token_root"));
            send_map.Add ("token_require", m_auction_item.m_token_num);
            MsgManager.Broadcast (MsgHelper.Action ("AuctionTokenGet", "action_open"), send_map);
            yield break;
        }

        if (hash_param.ContainsKey ("num_lb")) {
            string price_str = (string)hash_param["num_lb"];
            // num_lb holds the displayed comma-formatted price; for example "1,500" parses to
            // 1500.
            long price_value = Util.CommaStringToLongValue (price_str);
            // Prices below the remind threshold go straight to the callback. Larger ones go
            // through ConsumeRemind, which is given the same callback and send_map to run once the
            // player confirms.
            if (price_value < DataUtil.GetConsumeRemind ()) {
                Hashtable send_map = new Hashtable ();
                send_map.Add ("item_cost", price_value);
                MsgManager.Broadcast (MsgHelper.Action (m_cur_plugin, "action_bid_btn_callback"), send_map);
            } else {
                string ok_callback = MsgHelper.Action (m_cur_plugin, "action_bid_btn_callback");
                Hashtable send_map = new Hashtable ();
                send_map.Add ("item_cost", price_value);
                string content = DocmData.GetEscLabel (17050, price_str);
                MdUtil.ConsumeRemind (ok_callback, content, send_map, string.Empty, string.Empty, string.Empty);
            }
        } else {
            Debug.LogError ("cannt get price！");
        }
    }

    public IEnumerator action_bid_btn_callback (Hashtable hash_param)
    {
        // item_cost must be a boxed long, which is how both branches of action_bid_btn store it.
        long cost = (long)hash_param["item_cost"];

        int sid = MapModel.GetMapSvrId ();
        // The request carries the auction id, round, lot index, token count and chosen price. The
        // close broadcast follows once SyncRequest has yielded.
        MdNetParam mdnp = BlackMarketModel.RequestAuctionBid (m_auction_id, m_cur_round, m_cur_idx, m_auction_item.m_token_num, cost);
        yield return StartCoroutine (NetProtocol.SyncRequest (mdnp));

        //请求成功 关闭本界面 同步数据
        MsgManager.Broadcast (MsgHelper.Action ("BlackMarketBid", "action_close"), null);
    }

    public IEnumerator action_refresh (Hashtable hash_param)
    {
        int sid = MapModel.GetMapSvrId ();
        BlackMarketAuctionDetail auction_detail = BlackMarketModel.GetBlackMarketAuctionDetail ();
        BlackMarketAuctionItem auction_item = BlackMarketModel.GetBlackMarketItemByIdx (sid, m_cur_idx);
        //如果是自己已经是拍卖获胜者或者已经回合结束 就关闭拍卖界面
        if (auction_item.m_uid == m_self_uid || TimerManager.GameTime () >= auction_detail.m_end_time) {
            MsgManager.Broadcast (MsgHelper.Action ("BlackMarketBid", "action_close"), null);
            yield break;
        }
        AddParam (hash_param, "auction_item", auction_item);
        RenderView (hash_param);
    }

    public IEnumerator action_check_need_close (Hashtable hash_param)
    {
        BlackMarketAuctionDetail detail = BlackMarketModel.GetBlackMarketAuctionDetail ();
        // A different id in the model means the auction being bid on is no longer current. A
        // one-button error dialog appears, and its OK closes this window.
        if (m_auction_id != detail.m_auction_id) {
            Hashtable send_map = new Hashtable ();
            send_map.Add ("status", 0);
            send_map.Add ("button_num", 1);
            send_map.Add ("ok_callback", MsgHelper.Action ("BlackMarketBid", "action_close"));
            send_map.Add ("content", DocmData.GetLabel (58023));
            MsgManager.Broadcast (MsgHelper.Action ("Error", "action_open"), send_map);
        }
        yield break;
    }

    public IEnumerator action_bid_token_root (Hashtable hash_param)
    {
        // Callback from the token window; it starts the purchase flow for the IAP that GameData
        // returns for auction tokens.
        UiUtil.LoadIAP (GameData.GetAuctionTokenIAP ());
        yield break;
    }

    /// <summary>
    /// True when the player owns at least the lot's m_token_num of item 1661, so an equal count
    /// passes.
    /// </summary>
    private bool CheckTokenEnough ()
    {
        int token_own = ItemModel.GetItemOwn (1661);
        return (token_own >= m_auction_item.m_token_num);
    }

    public IEnumerator action_refresh_token_root (Hashtable hash_param)
    {
        // Reads a fresh count after each bag update and passes it as token_own so the view can
        // recolor only the token label.
        int token_own = ItemModel.GetItemOwn (1661);
        AddParam (hash_param, "token_own", token_own);
        RenderView (hash_param);
        yield break;
    }
}
