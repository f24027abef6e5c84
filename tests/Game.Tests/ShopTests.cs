using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Prime31;
using UnityEngine;
using Xunit;

/// <summary>
/// The shop part's rules as its windows and requests use them: which items the shop lists and at
/// what price, when an item may be used, the in-app purchase against the billing stand-in (it
/// never succeeds), VIP levels, and the goods of the trade fair and the black market.
/// </summary>
public class ShopTests : IDisposable
{
    const int SELF = 100;
    const long NOW = 1700000000;

    public ShopTests()
    {
        Reset();
        Table("svr_player", Player(0, 0, 1, 0));
    }

    public void Dispose()
    {
        IapUtil.consumeFailedCallBack = null;
        IapUtil.consumeSuccessCallBack = null;
        IapUtil.Clear();
        Reset();
    }

    static void Reset()
    {
        Engine.Reset();
        MsgManager.RemoveAllListener();
        DataManager.WRITE_PROTOCOL = false;
        DataManager.Init();
        GameData.Init();
        DocmData.Init();
        PlayerModel.Clear();
        ActionModel.Clear();
        TimerManager.SetGameTime(NOW);
        Table("doc_label", "{\"1\":{\"info\":\"ok\"}}");
    }

    static void Table(string name, string json)
    {
        DataManager.SetTable(name, new JSONObject(json));
    }

    // svr_player as PlayerModel reads it, level 5, with the given VIP figures.
    static string Player(int vip_point, int vip_level, int vip_stage, long vip_end)
    {
        return "{\"sid\":1,\"uid\":" + SELF + ",\"ksid\":1,\"csid\":1,\"uname\":\"me\",\"alname\":\"\",\"al_nick_name\":\"\",\"aid\":0,\"alpos\":0,"
            + "\"utime\":" + NOW + ",\"status\":0,\"exp\":0,\"level\":5,\"force\":0,\"force_got\":0,\"force_kill\":0,\"req_al\":0,\"al_stat\":[0,0,0,0,0],"
            + "\"vip_point\":" + vip_point + ",\"vip_level\":" + vip_level + ",\"vip_stage\":" + vip_stage + ",\"vip_etime\":" + vip_end
            + ",\"avatar\":0,\"city_pos\":0,\"age\":0,\"doubloon\":0,\"can_invite\":0}";
    }

    // One row of game_item: a0 price, a1 category, a2 function, a3 shown, a4 usable, a5 sale price,
    // a7 display order, a8 type mask (1 shop, 4 alliance shop), a17 use relies, a18 display relies.
    static string Item(int id, int category, int price, int sale, int order, int shown = 1, int mask = 1, string use_rely = "[]", string show_rely = "[]")
    {
        return "\"" + id + "\":{\"a0\":" + price + ",\"a1\":" + category + ",\"a2\":0,\"a3\":" + shown + ",\"a4\":1,\"a5\":" + sale + ",\"a6\":0,\"a7\":" + order
            + ",\"a8\":" + mask + ",\"a9\":0,\"a10\":0,\"a11\":0,\"a12\":0,\"a13\":[0],\"a14\":[],\"a15\":0,\"a17\":" + use_rely + ",\"a18\":" + show_rely + ",\"a19\":0,\"a20\":0}";
    }

    [Fact]
    public void ShopListsShownItemsOfACategoryAtTheirCurrentPrice()
    {
        Table("game_item", "{" + string.Join(",",
            Item(10, 1, 100, 80, 2),
            Item(11, 1, 50, 50, 1),
            Item(12, 1, 50, 50, 1, shown: 0),
            Item(13, 1, 50, 50, 1, mask: 4),
            Item(14, 1, 50, 50, 1, show_rely: "[[9,0,10,99]]"),
            Item(15, 2, 50, 50, 1),
            Item(16, 2, 50, 50, 2, use_rely: "[[31,8,3]]")) + "}");
        Table("svr_bag", "{\"item_list\":{\"10\":3}}");
        Table("doc_item", "{\"0\":{\"chest_desc\":\"\",\"desc\":\"\",\"name\":\"\"},\"10\":{\"chest_desc\":\"\",\"desc\":\"d\",\"name\":\"potion\"}}");

        // Shown, in the shop's mask, of the category, within the display relies (lord level 5).
        Assert.Equal(new[] { 11, 10 }, ItemModel.GetShopItemList(1).Select(i => i.m_id).ToArray());
        Assert.Empty(ItemModel.GetShopItemList(ConstDefine.ITEM_TYPE_SUM));
        Assert.Equal(new[] { 13 }, ItemModel.GetItemListByType(ConstDefine.ITEM_TYPE_IN_ALLIANCE_SHOP).Select(i => i.m_id).ToArray());

        // A lower sale price is what the shop shows and what the buy request pays.
        Item sale = ItemModel.GetItemById(10);
        Assert.True(sale.m_is_sale);
        Assert.Equal(3, sale.m_own);
        Assert.Equal(80, ItemModel.GetItemNowPrice(10));
        Assert.Equal(50, ItemModel.GetItemNowPrice(11));
        Assert.Equal(80, ItemModel.ItemBuy(10).m_params["key1"]);
        Assert.Equal(0, ItemModel.GetItemOwn(11));

        // An item whose building function is below the level asked cannot be used, with a notice.
        string notice = string.Empty;
        Assert.True(ItemModel.IsItemUseLimit(16, ref notice));
        Assert.NotEmpty(notice);
        notice = string.Empty;
        Assert.False(ItemModel.IsItemUseLimit(11, ref notice));
        Assert.Empty(notice);
    }

    [Fact]
    public void PurchaseNeverSucceedsAgainstTheBillingStandIn()
    {
        IapUtil.Initialize();
        Assert.False(IapPurchase.CanPurchase());

        // The purchase stops before the store when there is no product list, and says so.
        bool mask = false;
        MsgManager.AddListener(MsgHelper.Action("Mask", "action_open"), delegate (Hashtable map) { mask = true; });
        IEnumerator purchase = IapPurchase.Purchase("100gems9", 1, 2);
        Assert.False(purchase.MoveNext());
        Assert.Equal(10102, IapPurchase.GetLastErrorCode());
        Assert.False(mask);

        // Asked straight, the store answers with a failure and never with a success.
        string failed = null;
        bool succeeded = false;
        IapUtil.consumeFailedCallBack = delegate (string error) { failed = error; };
        IapUtil.consumeSuccessCallBack = delegate (GooglePurchase p) { succeeded = true; };
        IapUtil.Purchase("100gems9", "1_2");
        GoogleIAB.queryInventory(new[] { "100gems9" });
        IapUtil.Purchase("100gems9", "1_2");
        Assert.NotNull(failed);
        Assert.False(succeeded);
        Assert.False(IapUtil.IsProductListValid());

        // What a product grants: a pack id counts fewer gems than it gives; "days" is a subscription.
        Assert.Equal(1100, IapUtil.GetGemByProductId("100gems9"));
        Assert.Equal(100, IapUtil.GetGemByProductId("10gems9"));
        Assert.True(IapUtil.IsSubScriptProduct("30days"));
        Assert.False(IapUtil.IsSubScriptProduct("100gems9"));
    }

    // game_vip_new: per level [points needed, stage, unlock item] and its buffs {id: [id, value, 0, type]}.
    const string VIP = "[{\"a\":[0,1,0],\"b\":[{\"1\":[1,10,0,1]}]},{\"a\":[100,1,0],\"b\":[{\"1\":[1,20,0,1]},{\"2\":[2,5,0,1]}]},"
        + "{\"a\":[300,2,500],\"b\":[{\"1\":[1,30,0,1]},{\"2\":[2,9,0,1]}]}]";

    [Fact]
    public void VipLevelFollowsPointsAndIsCappedByTheStage()
    {
        Table("game_vip_new", VIP);
        Assert.Equal(1, VipModel.VipPointToLevel(0));
        Assert.Equal(2, VipModel.VipPointToLevel(150));
        Assert.Equal(3, VipModel.VipPointToLevel(300));
        Assert.Equal(2, VipModel.GetVIPLevelByBuffId(2));
        Assert.Equal(int.MaxValue, VipModel.GetVIPLevelByBuffId(7));

        // Level 3 reached by points, but stage 1 stops at level 2 until stage 2 is unlocked.
        Table("svr_player", Player(350, 3, 1, NOW + 3600));
        Assert.Equal(2, VipModel.GetSelfVIPLevel());
        Assert.True(VipModel.IsSelfVipActive());
        Assert.Equal(2, VipModel.GetStageMaxLevel(1));
        Assert.Equal(3, VipModel.GetStageMinLevel(2));

        // Each level shows the points to leave it (the last its own), its state, and its new buffs first.
        List<VipBrief> briefs = VipModel.GetVipBriefList();
        Assert.Equal(new[] { 100, 300, 300 }, briefs.Select(b => b.m_need_point).ToArray());
        Assert.Equal(new[] { 2, 1, 0 }, briefs.Select(b => b.m_status).ToArray());
        Assert.Equal(1, briefs[1].m_top_buff_num);
        Assert.Equal(2, briefs[1].m_vip_bonus[0].m_id);
        Assert.Equal(500, briefs[2].m_unlock_item);

        Table("svr_player", Player(350, 3, 2, NOW - 1));
        Assert.Equal(3, VipModel.GetSelfVIPLevel());
        Assert.False(VipModel.IsSelfVipActive());
    }

    // A listing of the trade fair: [trade id, reward type, id, num, status, currency, unit price,
    // expiry, market, server, buyer uid, name, kingdom, -, alliance nick, owner uid, name, kingdom, -, alliance nick].
    static string Goods(long trade_id, int reward_type, int num, long unit_price)
    {
        return "[" + trade_id + "," + reward_type + ",7," + num + ",1,1," + unit_price + "," + (NOW + 600) + ",2,1,0,\"\",0,0,\"\"," + SELF + ",\"me\",1,0,\"\"]";
    }

    [Fact]
    public void TradeAndBlackMarketShowGoodsWithTheirPricesAndWhatRemains()
    {
        Table("svr_market_info", "{\"total_num\":2,\"trade_list\":[" + Goods(1, 25, 3, 1500) + "," + Goods(2, 32, 1, 70) + "]}");
        List<Goods> goods = TradeFairModel.GetGoodsList((int)TradeDefine.eGoodsOwnType.DG_UserGoodsType_Public);
        Assert.Equal(2, goods.Count);
        Assert.Equal(4500, goods[0].m_total_price);
        Assert.Equal(3, goods[0].m_matter.m_num);
        Assert.Equal((int)TradeDefine.eGoodsCategoryType.DG_GoodsCategory_Equip, goods[0].m_goods_category);
        Assert.Equal((int)TradeDefine.eGoodsCategoryType.DG_GoodsCategory_Crystal, goods[1].m_goods_category);
        Assert.Equal(2, TradeFairModel.GetTotalPublicGoodsNum());
        Assert.Equal(-1, TradeFairModel.GetGoodsById(9, (int)TradeDefine.eGoodsOwnType.DG_UserGoodsType_Public).m_status);
        Assert.Empty(TradeFairModel.GetGoodsList((int)TradeDefine.eGoodsOwnType.DG_UserGoodsType_Own));
        Table("svr_market_status", "{\"trade_num\":2,\"last_update_time\":200,\"last_visit_time\":100}");
        Assert.True(TradeFairModel.IsMyTradeUpdated());

        // The black market's goods [type, id, num, price, total] pair with what remains by position.
        Table("svr_blackmarket_store", "{\"1\":{\"goods\":[[0,10,1,500,5],[0,11,2,800,3]]}}");
        Table("svr_blackmarket_store_status", "{\"1\":{\"cur_round\":2,\"btime\":" + NOW + ",\"etime\":" + (NOW + 60) + ",\"blackmarket_etime\":" + (NOW + 600) + ",\"goods_remain\":[4,0,9]}}");
        BlackMarketShopDetail shop = BlackMarketModel.GetBlackMarketShopDetail(1);
        Assert.Equal(2, shop.m_round);
        Assert.Equal(new[] { 4, 0 }, shop.m_item_list.Select(i => i.m_remain_num).ToArray());
        Assert.Equal(800, shop.m_item_list[1].m_price);
        Assert.Empty(BlackMarketModel.GetBlackMarketShopDetail(2).m_item_list);

        // The auction: the status table's auction and the highest bid of each lot.
        Table("svr_auction_list", "{\"next_time\":0,\"auction_id\":7,\"goods\":[[0,10,1,1000,100,2,1],[0,11,1,900,50,1,0]]}");
        Table("svr_auction_status", "{\"auction_id\":8,\"cur_round\":1,\"btime\":0,\"etime\":0,\"auction_etime\":0,\"goods_bid\":[[1200,1,55,\"bidder\",9,\"al\",\"AL\"]]}");
        BlackMarketAuctionDetail auction = BlackMarketModel.GetBlackMarketAuctionDetail();
        Assert.Equal(8, auction.m_auction_id);
        Assert.Equal(1200, auction.m_item_list[0].m_bid_price);
        Assert.Equal(55, auction.m_item_list[0].m_uid);
        Assert.True(auction.m_item_list[0].m_has_bid);
        Assert.Equal(0, auction.m_item_list[1].m_bid_price);
        Assert.False(BlackMarketModel.GetBlackMarketItemByIdx(1, 1).m_has_bid);
    }

    [Fact]
    public void AllianceGiftRecipientsAreGroupedByPositionWithoutThePlayer()
    {
        Table("svr_al_member_list", "[{\"uid\":" + SELF + ",\"uname\":\"me\",\"alpos\":6},{\"uid\":1,\"uname\":\"bob\",\"alpos\":2},"
            + "{\"uid\":2,\"uname\":\"al\",\"alpos\":2},{\"uid\":3,\"uname\":\"zed\",\"alpos\":4}]");
        Dictionary<int, List<PlayerBrief>> groups = GiftModel.GetGiftSelectMemberPosDic(false);
        Assert.Equal(new[] { 1, 2, 3, 4, 6, 7 }, groups.Keys.OrderBy(k => k).ToArray());
        Assert.Empty(groups[6]);
        Assert.Equal(new[] { 1, 2 }, groups[2].Select(p => p.m_user_id).OrderBy(i => i).ToArray());
        Assert.Single(groups[4]);

        // A new-hand alliance offers its leaders' groups, and those of the members it has.
        Assert.Equal(new[] { 2, 4, 6, 7 }, GiftModel.GetGiftSelectMemberPosDic(true).Keys.OrderBy(k => k).ToArray());
        Assert.Equal("5:9", GiftModel.RequestGiftSendAdd(1, "hi", new List<int> { 5, 9 }).m_params["key2"]);
    }
}
