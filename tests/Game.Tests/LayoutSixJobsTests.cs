/*
 * Buff, KnightExp, RallyWar and ChatSelect are driven through rows whose buttons and states sit at
 * fixed depths under the row, and each test checks which state's children show. The item tests
 * start with a small bag, so the chosen item is unowned and its row begins in the buy state. The
 * buy is then confirmed through PromptInfo. Request returns the parameters of the named request,
 * and the test checks them, while SetTable changes what the host answers with. The rally and chat
 * tests edit shipped tables through Shipped, and then check the labels and the window the row's
 * tap leads to.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;
using static JobSteps;

/// <summary>
/// Rows whose prefab files hold their buttons at the depth where the controllers read the row, and
/// their states each under a parent of its own: Buff's and KnightExp's item
/// rows, RallyWar's slot rows and its detail's coordinate, ChatSelect's channel rows; from the
/// host's start on the paths that `screen` prints.
/// </summary>
public class LayoutSixJobsTests
{
    /// <summary>
    /// The bag holds only items 1 and 200, each keyed by id with its count. Items 601 and 1401 are
    /// absent, so their rows start in the buy state.
    /// </summary>
    const string BAG = "{\"item_list\": {\"1\": 1, \"200\": 4}}";

    [Fact]
    public void ABuffsItemBoughtAndUsedTurnsItsRowToTheUseState()
    {
        using (Harness game = Start(("svr_bag", BAG)))
        {
            Open(game, "Buff", () => game.Tap("Main_uiwindow/buff_info_btn"));
            const string LIST = "buff_list_page/buff_list_panel/buff_list_root/";
            // Buff rows are keyed by a "44_d_" prefix under LIST, and the test waits until one
            // such row has a label.
            game.WaitUntil(() => game.Labels("Buff").Keys.Any(k => k.StartsWith(LIST + "44_d_")));
            // LIST has three segments, so Split('/')[3] is the row's own name. For example,
            // "buff_list_page/buff_list_panel/buff_list_root/44_d_x/title" gives "44_d_x".
            game.Tap("Buff_uiwindow/" + LIST + game.Labels("Buff").Keys.First(k => k.StartsWith(LIST + "44_d_")).Split('/')[3]);
            // The War Horn (601), none owned: its price, 200 gems, in the buy state.
            const string ROW = "Buff_uiwindow/buff_detail_page/item_list_panel/item_list_root/601_d_item/";
            // The price label under item_buy_status reading "200" shows that the detail page's 601
            // row is in the buy state.
            game.WaitUntil(() => game.Labels("Buff").GetValueOrDefault("buff_detail_page/item_list_panel/item_list_root/601_d_item/item_buy_status/gem_num_desc") == "200");
            // The bag is changed before the buy is sent, so the answer to that request carries one
            // 601 and the row can switch to the use state.
            game.SetTable("svr_bag", "{\"item_list\": {\"1\": 1, \"200\": 4, \"601\": 1}}");
            // The buy-and-use button opens a PromptInfo confirmation, and its right button sends
            // the request.
            Open(game, ROW + "item_buy_status/btn_root/item_buy_use_btn", "PromptInfo");
            game.Tap("PromptInfo_uiwindow/blue_suggest_ok_tab_status/right_btn");
            Dictionary<string, string> buy = Request(game, "item_buy_and_use");
            // key0 carries the item and key2 the price, matching the row's 601 and 200.
            Assert.Equal(("601", "200"), (buy["key0"], buy["key2"]));
            // The answer's bag holds one: the use state, without the price.
            game.WaitUntil(() => game.Shows(ROW + "item_use_status/btn_root/item_use_btn"));
            // ShowsNamed searches the whole Buff window by name, so no price label may show
            // anywhere once the row is in the use state.
            Assert.False(ShowsNamed(game, "Buff", "gem_num_desc"));
            game.Tap(ROW + "item_use_status/btn_root/item_use_btn");
            // The use button sends item_use for the same item.
            Assert.Equal("601", Request(game, "item_use")["key0"]);
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void KnightExpsItemNoneOwnedIsBoughtAndUsedForTheKnight()
    {
        using (Harness game = Start(("svr_bag", BAG)))
        {
            // The 400048 building's Knights function opens KnightHall.
            TroopsJobsTests.OpenBuilding(game, 400048, "Knights", "KnightHall");
            Open(game, "KnightHall_uiwindow/hero_list_panel/hero_list_root/0_d_hero_list_item", "KnightDetail");
            Open(game, "KnightDetail_uiwindow/knight_detail_page/knight_detail_root/upgrade_status_root/upgrade_tab_status/knight_upgrade_btn", "KnightExp");
            // need_buy_tab_status is the state for an unowned item. The price and the buy button
            // both sit under it.
            const string ROW = "pop_window_page/exp_item_list_panel/exp_item_list_root/1401_d_exp_item_list_item/own_item_tab_group/need_buy_tab_status/";
            Assert.Equal("100", game.Labels("KnightExp")[ROW + "price_desc"]);
            Open(game, "KnightExp_uiwindow/" + ROW + "buy_use_root/buy_use_btn", "PromptInfo");
            game.Tap("PromptInfo_uiwindow/blue_suggest_ok_tab_status/right_btn");
            Dictionary<string, string> buy = Request(game, "item_buy_and_use");
            // The buy request carries the item 1401, 0 in key1, and the shown price of 100.
            Assert.Equal(("1401", "0", "100"), (buy["key0"], buy["key1"], buy["key2"]));
            // The answer's knights (svr_knight_list_1401): Gareth's 500 exp.
            game.WaitUntil(() => game.Labels("KnightExp").GetValueOrDefault("pop_window_page/basic_info_root/exp_progress_bar/desc") == "500/1,000");
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void ARallySlotsToggleShowsAndHidesItsTroopsAndTheCoordinateGoesToTheMap()
    {
        // Shipped edits the shipped rally table before start, setting main_action.param.troop to
        // [200, 0]. The 200 is what "Troops: 200" and "x200" check below.
        using (Harness game = Start(Shipped("svr_rally_war_info_4101", info => info["main_action"]["param"]["troop"] = new JsonArray(200, 0))))
        {
            OpenSentRally(game);
            const string LIST = "RallyWar_uiwindow/war_page/war_tab_group/attack_tab_status/have_war_status/attack_dyn_list_panel/attack_list_root/0_d_4101_d_attack_list_item";
            game.WaitUntil(() => game.Shows(LIST));
            // The first attack row is keyed with 4101, and tapping it opens war_detail_page.
            game.Tap(LIST);
            // The leader's slot, folded: the name beside its troop count, the troops hidden.
            const string SLOT = "war_detail_page/assist_list_panel/assist_list_root/0_d_4101_d_assist_list_item/";
            const string TROOP = SLOT + "slot_status_root/occupy_status/troop_detail_info_root/troop_info_root/troop_item_list/troop_item0/troop_num_desc";
            // The slot row's name label is the sign that the detail list has been built.
            game.WaitUntil(() => game.Labels("RallyWar").GetValueOrDefault(SLOT + "slot_status_root/occupy_status/info_root/name_desc") == "K1 [SOK]Aldric");
            Assert.Equal("Troops: 200", game.Labels("RallyWar")[SLOT + "slot_status_root/occupy_status/status_root/rallied_status/num_desc"]);
            // While the slot is folded, troop_item0 is not shown anywhere in RallyWar.
            Assert.False(ShowsNamed(game, "RallyWar", "troop_item0"));
            // Tapping hide_btn unfolds the slot, and its first troop item then reads "x200".
            game.Tap("RallyWar_uiwindow/" + SLOT + "show_status_root/hide_btn");
            game.WaitUntil(() => game.Labels("RallyWar").GetValueOrDefault(TROOP) == "x200");
            game.Tap("RallyWar_uiwindow/" + SLOT + "show_status_root/show_btn");
            // Waiting for hide_btn to show again means the fold has finished before the absence
            // check.
            game.WaitUntil(() => game.Shows("RallyWar_uiwindow/" + SLOT + "show_status_root/hide_btn"));
            Assert.False(ShowsNamed(game, "RallyWar", "troop_item0"));

            // The target's coordinate: the world map at Brennan's city, its tile's popup open.
            game.Tap("RallyWar_uiwindow/war_detail_page/city_info_root/city_crood_desc");
            // The coordinate closes RallyWar and opens WorldmapTile, and the test requires both.
            game.WaitUntil(() => !game.IsOpen("RallyWar") && game.IsOpen("WorldmapTile"));
            Assert.Equal("#1 X:98 Y:100", game.Labels("WorldmapTile")["player_city_page/detail_info/city_location_desc"]);
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void ShareOfATileListsAGroupChatByItsNameAndSharesToIt()
    {
        // A group 7001 is added to svr_group_list, and svr_group_list is appended to the init
        // commands so that it is fetched at start. A channel with the same group_7001 id is added
        // to the channel list, and that id becomes the row key.
        using (Harness game = Start(("svr_group_list", "[[7001, \"Oak Council\", 20002, \"Brennan\", 0, 3, \"group_7001\"]]"),
            Shipped("commands", commands => commands["init"].AsArray().Add("svr_group_list")),
            Shipped("svr_channel_list", list => list.AsArray().Add(JsonNode.Parse("{\"channel_id\": \"group_7001\", \"channel_type\": 4, \"name\": \"Oak Council\", \"read_seq\": 0, \"newest_msg_time\": 1700000090000000, \"newest_msg_seq\": 1}")))))
        {
            OpenTile(game, 100, 100);
            Open(game, "WorldmapTile_uiwindow/share_btn", "ChatSelect");
            const string ROW = "primary_page/member_list_panel/member_list_root/group_7001_d_member_list_item";
            // The group name label is the sign that the row has filled in the group state.
            game.WaitUntil(() => game.Labels("ChatSelect").ContainsKey(ROW + "/content_root/status_root/group_status/name_desc"));
            Dictionary<string, string> labels = game.Labels("ChatSelect");
            // The owner label is prefixed with "From: ".
            Assert.Equal(("Oak Council", "From: Brennan"), (labels[ROW + "/content_root/status_root/group_status/name_desc"], labels[ROW + "/content_root/status_root/group_status/owner_desc"]));
            // The row's select state is single_status, and tapping it goes straight to the chat.
            Assert.True(game.Shows("ChatSelect_uiwindow/" + ROW + "/select_status_root/single_status"));
            // A group's chat opens with the coordinate.
            game.Tap("ChatSelect_uiwindow/" + ROW);
            // Tapping the row closes ChatSelect and opens ChatSingle.
            game.WaitUntil(() => !game.IsOpen("ChatSelect") && game.IsOpen("ChatSingle"));
            Assert.Empty(game.Exceptions);
        }
    }
}
