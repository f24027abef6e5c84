using System.Collections.Generic;
using System.IO;
using Xunit;
using static JobSteps;

/// <summary>
/// The black market from its world-map tile (svr_map_new: tile type 550 at 104,100): the tile
/// popup's special button opens it, a good is bought, and the auction's lot is bid on from
/// BlackMarketBid.
/// </summary>
public class BlackMarketJobsTests
{
    const string LISTS = "BlackMarket_uiwindow/main_page/list_tab_root/";
    const string GOOD = "normal_item_list_tab/normal_item_list_panel/items_normal_list_root/1_d_normal_item/";
    const string LOT = "auction_item_list_tab/auction_item_list_panel/items_auction_list_root/0_d_auction_item/";

    [Fact]
    public void TheTilesMarketBuysAGoodAndBidsOnTheLotWhileTheTokensCoverIt()
    {
        using (Harness game = Start())
        {
            game.Tap("MainMetro_uiwindow/world_map_btn");
            game.WaitUntil(() => MapModel.GetTile(1040100).m_is_valid);
            Open(game, "WorldMap_scene/world_map_panel/world_map/104,100", "WorldmapTile");
            game.WaitUntil(() => game.Labels("WorldmapTile").Count > 0);
            Assert.Equal("Black Market", game.Labels("WorldmapTile")["space_tile_page/status_root/special_status/button_lb"]);
            Open(game, "WorldmapTile_uiwindow/space_tile_page/status_root/special_status/special_btn", "BlackMarket");

            // blackmarket_get (the map's server): the second good, its price and what is left.
            Assert.Equal("1", Request(game, "blackmarket_get")["key0"]);
            game.WaitUntil(() => game.Shows(LISTS + GOOD + "item_name"));
            Dictionary<string, string> labels = game.Labels("BlackMarket");
            Assert.Equal("Chest Key * 1", labels["main_page/list_tab_root/" + GOOD + "item_name"]);
            Assert.Equal("Left: 3", labels["main_page/list_tab_root/" + GOOD + "item_num"]);
            Open(game, LISTS + GOOD + "btn_tab_group/can_buy_status/buy_btn", "PromptInfo");
            game.Tap("PromptInfo_uiwindow/blue_suggest_ok_tab_status/right_btn");
            // The shop's round 2, good 1, its 500 gems.
            Dictionary<string, string> request = Request(game, "blackmarket_buy");
            Assert.Equal(("1", "2", "1", "500"), (request["key0"], request["key1"], request["key2"], request["key3"]));

            game.Tap("BlackMarket_uiwindow/main_page/shop_auction_btn_group/auction_group_btn");
            game.WaitUntil(() => game.Shows(LISTS + LOT + "cur_price"));
            Assert.Equal("1,000", game.Labels("BlackMarket")["main_page/list_tab_root/" + LOT + "cur_price"]);
            // The server takes the bid's two tokens of the three: its answer leaves one.
            game.SetTable("svr_bag", File.ReadAllText(Path.Combine(game.DataDir, "svr_bag.json")).Replace("\"1661\": 3", "\"1661\": 1"));
            Open(game, LISTS + LOT + "btn_tab_group/participate_status/bid_btn", "BlackMarketBid");
            Assert.Equal("3/2", game.Labels("BlackMarketBid")["token_price"]);
            game.Type("BlackMarketBid_uiwindow/price_input", "1200");
            Open(game, "BlackMarketBid_uiwindow/bid_btn", "PromptInfo");
            game.Tap("PromptInfo_uiwindow/blue_suggest_ok_tab_status/right_btn");
            // Auction 7, round 1, lot 0, its two tokens, the typed price.
            request = Request(game, "auction_bid");
            Assert.Equal(("7", "1", "0", "2", "1200"), (request["key0"], request["key1"], request["key2"], request["key3"], request["key4"]));
            game.WaitUntil(() => !game.IsOpen("BlackMarketBid"));

            // One token is short of the lot's two: the token window opens and no bid goes out.
            Open(game, LISTS + LOT + "btn_tab_group/participate_status/bid_btn", "BlackMarketBid");
            Open(game, "BlackMarketBid_uiwindow/bid_btn", "AuctionTokenGet");
            game.Wait(0.5f);
            Assert.Single(game.ServerLines, l => l.StartsWith("auction_bid "));
            Assert.Empty(game.Exceptions);
        }
    }
}
