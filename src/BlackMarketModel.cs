/*
 * Combines the static server tables and the status server tables into black-market shop and
 * auction view data, and builds the matching network requests. Each detail getter first lists
 * goods from the goods table and gives each item its array position as m_idx. It then fills
 * per-round data from the status table by matching positions, so both tables must list goods in
 * the same order. The request builders only fill positional key parameters. Two static auction
 * ids, reset by Init, track the hotel auction, and ClearHotelBubble clears the current one.
 */
using System.Collections.Generic;
using UnityEngine;


public class BlackMarketModel
{
    public enum BlackMarketTab
    {
        Shop,
        Auction
    }
    
    public BlackMarketModel()
    { }
    public static long LastHotelAuctionId
    {
        get;
        set;
    }

    /// <summary>
    /// Both ids are 0 after Init; ClearHotelBubble treats a nonzero CurHotelAuctionId as a bubble
    /// to clear.
    /// </summary>
    public static long CurHotelAuctionId
    {
        get;
        set;
    }

    public static void Init()
    {
        CurHotelAuctionId = 0;
        LastHotelAuctionId = 0;
    }
    /// <summary>
    /// Missing tables or a missing sid entry leave the item list empty and the round and times at
    /// 0.
    /// </summary>
    public static BlackMarketShopDetail GetBlackMarketShopDetail(int sid)
    {
        BlackMarketShopDetail black = new BlackMarketShopDetail();
        black.m_item_list = new List<BlackMarketShopItem>();

        black.m_round = 0;
        black.m_begin_time = 0;
        black.m_end_time = 0;
        black.m_market_end_time = 0;

        DataTable dt = DataManager.GetTable("svr_blackmarket_store");
        if (dt !=null && dt.m_data != null)
        {
            JSONObject json = dt.m_data;
            if(JSONObject.IsValid(json[sid.ToString()]))
            {
                JSONObject goods_json = json[sid.ToString()]["goods"];
                for(int i = 0; i< goods_json.list_count; i++)
                {
                    JSONObject info_json = goods_json[i];
                    BlackMarketShopItem info = new BlackMarketShopItem();
                    info.m_idx = i;
                    // A goods entry is an array of type, id, count, price and total count; the
                    // display name, description and icon come from DataUtil.ParseReward.
                    info.m_type = info_json[0].n1;
                    info.m_id = info_json[1].n1;
                    info.m_num = info_json[2].n1;
                    info.m_price = info_json[3].l;
                    info.m_total_num = info_json[4].n1;
                    Reward reward = DataUtil.ParseReward(info.m_type, info.m_id, info.m_num, 0, 0, 1);
                    info.m_item_name = reward.m_name;
                    info.m_item_desc = reward.m_desc;
                    info.m_icon_name = reward.m_icon_name;
                    // Stays 0 unless the status table supplies a remaining count.
                    info.m_remain_num = 0;
                    black.m_item_list.Add(info);
                }
            }
        }

        DataTable dt1 = DataManager.GetTable("svr_blackmarket_store_status");
        if (dt1 != null && dt1.m_data != null)
        {
            JSONObject json = dt1.m_data;
            if (JSONObject.IsValid(json[sid.ToString()]))
            {
                JSONObject info_json = json[sid.ToString()];
                black.m_round = info_json["cur_round"].n1;
                black.m_begin_time = info_json["btime"].l;
                black.m_end_time = info_json["etime"].l;
                black.m_market_end_time = info_json["blackmarket_etime"].l;

                JSONObject goods_json = info_json["goods_remain"];
                for (int i = 0; i < goods_json.list_count; i++)
                {
                    // Status entries beyond the listed goods are ignored.
                    if (i >= black.m_item_list.Count)
                    {
                        break;
                    }

                    BlackMarketShopItem info = black.m_item_list[i];
                    info.m_remain_num = goods_json[i].n1;
                    // Assigning back stores the changed item in the list.
                    black.m_item_list[i] = info;
                }
            }
        }

        return black;
    }

    /// <summary>
    /// Fills goods from svr_auction_list, then bid state from svr_auction_status; when the status
    /// table exists, its auction_id replaces the one from the list table.
    /// </summary>
    public static BlackMarketAuctionDetail GetBlackMarketAuctionDetail()
    {
        BlackMarketAuctionDetail auction = new BlackMarketAuctionDetail();
        auction.m_auction_id = 0;
        auction.m_item_list = new List<BlackMarketAuctionItem>();

        auction.m_round = 0;
        auction.m_begin_time = 0;
        auction.m_end_time = 0;
        auction.m_market_end_time = 0;
        auction.m_next_time = 0;

        DataTable dt = DataManager.GetTable("svr_auction_list");
        if (dt != null && dt.m_data != null)
        {
            JSONObject json = dt.m_data;
            //服务器下发
            auction.m_next_time = json["next_time"].l;
            auction.m_auction_id = json["auction_id"].l;
          
            if (JSONObject.IsValid(json["goods"]))
            {
                JSONObject goods_json = json["goods"];
                for (int i = 0; i < goods_json.list_count; i++)
                {
                    JSONObject info_json = goods_json[i];
                    BlackMarketAuctionItem info = new BlackMarketAuctionItem();
                    info.m_idx = i;
                    // A goods entry is an array of type, id, count, starting price, delta, token
                    // count and a bid flag, where 1 sets m_has_bid.
                    info.m_type = info_json[0].n1;
                    info.m_id = info_json[1].n1;
                    info.m_num = info_json[2].n1;
                    info.m_start_price = info_json[3].l;
                    info.m_delta = info_json[4].n1;
                    info.m_token_num = info_json[5].n1;
                    info.m_has_bid = info_json[6].n1 ==1;
                    Reward reward = DataUtil.ParseReward(info.m_type, info.m_id, info.m_num, 0, 0, 1);
                    info.m_item_name = reward.m_name;
                    info.m_item_desc = reward.m_desc;
                    info.m_icon_name = reward.m_icon_name;

                    info.m_bid_price = 0;
     
                    auction.m_item_list.Add(info);
                }
            }
        }

        DataTable dt1 = DataManager.GetTable("svr_auction_status");
        if (dt1 != null && dt1.m_data != null)
        {
            JSONObject json = dt1.m_data;
            auction.m_auction_id = json["auction_id"].l;
            auction.m_round = json["cur_round"].n1;
            auction.m_begin_time = json["btime"].l;
            auction.m_end_time = json["etime"].l;
            auction.m_market_end_time = json["auction_etime"].l;
            JSONObject goods_json = json["goods_bid"];
            for (int i = 0; i < goods_json.list_count; i++)
            {
                if (i >= auction.m_item_list.Count)
                {
                    break;
                }
                JSONObject stat_json = goods_json[i];
                BlackMarketAuctionItem info = auction.m_item_list[i];
                // Each goods_bid entry holds bid price, ksid, uid, player name, aid, alliance name
                // and alliance nickname, matched to goods by position.
                info.m_bid_price = stat_json[0].l;
                info.m_ksid = stat_json[1].n1;
                info.m_uid = stat_json[2].n1;
                info.m_uname = stat_json[3].str;
                info.m_aid = stat_json[4].n1;
                info.m_al_name = stat_json[5].str;
                info.m_al_nick = stat_json[6].str;

                auction.m_item_list[i] = info;
            }
        }

        return auction;
    }

    /// <summary>
    /// Builds the full auction detail only to read its round, which is 0 when the status table is
    /// missing.
    /// </summary>
    public static int GetBlackMarketAuctionCurRound()
    {
        BlackMarketAuctionDetail dt = GetBlackMarketAuctionDetail();
        return dt.m_round;
    }

    public static MdNetParam RequestBlackMarketDetail(int sid)
    {
        MdNetParam param = new MdNetParam(Const.s_server_url, "blackmarket_get", 0);
        param.AddParam("key0", sid);
        return param;
    }

    public static MdNetParam RequestAuctionDetail()
    {
        MdNetParam param = new MdNetParam(Const.s_server_url, "auction_get", 0);
        return param;
    }

    /// <summary>
    /// key0 is sid, key1 the round, key2 the goods index (m_idx) and key3 the cost.
    /// </summary>
    public static MdNetParam RequestBuy(int sid, int round, int goods_idx, long cost)
    {
        MdNetParam param = new MdNetParam(Const.s_server_url, "blackmarket_buy", 0);

        param.AddParam("key0", sid);
        param.AddParam("key1", round);
        param.AddParam("key2", goods_idx);
        param.AddParam("key3", cost);

        return param;
    }

    /// <summary>
    /// key0 is the auction id, key1 the round, key2 the goods index, key3 the token cost and key4
    /// the price.
    /// </summary>
    public static MdNetParam RequestAuctionBid(long auction_id, int round, int goods_idx, int token_cost, long cost)
    {
        MdNetParam param = new MdNetParam(Const.s_server_url, "auction_bid", 0);
        param.AddParam("key0", auction_id);
        param.AddParam("key1", round);
        param.AddParam("key2", goods_idx);
        param.AddParam("key3", token_cost);
        param.AddParam("key4", cost);
        return param;
    }

    /// <summary>
    /// Returns the first auction item whose m_idx equals idx, which is also its list position, or a
    /// default item when idx is out of range.
    /// </summary>
    public static BlackMarketAuctionItem GetBlackMarketItemByIdx(int sid, int idx)
    {
        BlackMarketAuctionItem item = new BlackMarketAuctionItem();

        BlackMarketAuctionDetail detail = GetBlackMarketAuctionDetail();
        foreach(BlackMarketAuctionItem info in detail.m_item_list)
        {
            if (info.m_idx == idx)
            {
                item = info;
                break;
            }
        }

        return item;

       
    }

    /// <summary>
    /// svr_auction_flag data is an array whose element 0 is the hotel auction id and whose element
    /// 1 is its end time; each getter returns 0 when the table or the element is absent.
    /// </summary>
    public static long GetHotelAuctionId()
    {
        long auction_id = 0;
        DataTable dt = DataManager.GetTable("svr_auction_flag");
        JSONObject info_json = dt != null ? dt.m_data : null;
        if (dt != null && JSONObject.IsValid(info_json) && info_json.list_count > 0)
        {
            auction_id = info_json[0].l;
        }
        return auction_id;
    }

    //返回竞拍结束时间
    public static long GetAuctionEndTime()
    {
        long end_time = 0;
        DataTable dt = DataManager.GetTable("svr_auction_flag");
        JSONObject info_json = dt != null ? dt.m_data : null;
        // At least two elements are needed to read the end time.
        if (dt != null && JSONObject.IsValid(info_json) && info_json.list_count > 1)
        {
            end_time = info_json[1].l;
        }
        return end_time;
    }

    /// <summary>
    /// Resets only when an id is set, so repeated calls broadcast refresh_free_map_building at most
    /// once until the id is set again.
    /// </summary>
    public static void ClearHotelBubble()
    {
        if (CurHotelAuctionId != 0)
        {
            CurHotelAuctionId = 0;
            MsgManager.Broadcast(MsgHelper.Action("user", "refresh_free_map_building"), null);
        }
    }
}
