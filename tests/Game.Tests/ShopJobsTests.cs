/*
 * Drives the shop part's windows end to end through a Harness from JobSteps.Start, whose server
 * tables a test can first edit with Shipped or replace by a name and JSON pair. Each test reaches
 * a window by tapping paths the way a player would, reads its labels by paths below the window's
 * root, and taps its buttons. Request then returns the request that a tap sent, and the test
 * checks its numbered keys (key0, key1, ...). Row objects are named by the id they show, such as
 * 200_d_normal_item for item 200, so a path picks out one row. Every test ends by requiring that
 * the game raised no exception, and the using block disposes the harness.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;
using static JobSteps;

/// <summary>
/// The shop part's windows from the program's start: each opened as the program opens it, showing
/// the server's tables, its buttons sending their requests.
/// </summary>
public class ShopJobsTests
{
    [Fact]
    public void ShopListsATabsItemsAndBuysOneOnceConfirmed()
    {
        using (Harness game = Start())
        {
            // The shop has no button on the main window; it is reached through the MainMetro bar's
            // items button.
            Open(game, "Shop", () => game.Tap("MainMetro_uiwindow/main_items_btn"));
            game.Tap("Shop_uiwindow/speedup_group_btn");
            // The short wait lets the speed-up tab's rows be drawn before their labels are read.
            game.Wait(0.2f);
            // The speed-up tab's rows: name, price and the bag's count of item 200.
            string row = "items_list_page/normal_item_list_tab/normal_item_list_panel/items_normal_list_root/200_d_normal_item/";
            // Labels keys each text by its path under Shop_uiwindow, so the row path here has no
            // window prefix, and the tap below adds it back.
            Dictionary<string, string> labels = game.Labels("Shop");
            // The name label shows the item id before the name, as 200- here.
            Assert.Equal("200-5-Minute Speed-up", labels[row + "item_name"]);
            Assert.Equal("30", labels[row + "gem_info/gem_num_desc"]);
            Assert.Equal("Owned: 4", labels[row + "item_num"]);

            // Buying asks first (PromptInfo), then sends the item and its price.
            Open(game, "PromptInfo", () => game.Tap("Shop_uiwindow/" + row + "buy_root/buy_btn"));
            Assert.Equal("Spend gems on this item?", game.Labels("PromptInfo")["base_info_root/info_desc"]);
            game.Tap("PromptInfo_uiwindow/right_btn");
            // key0 is the item id and key1 the price paid, the same 30 the row shows.
            Dictionary<string, string> request = Request(game, "item_buy");
            Assert.Equal(("200", "30"), (request["key0"], request["key1"]));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void VipShowsTheLevelAndLoginBonusAndUsesAPointItem()
    {
        using (Harness game = Start())
        {
            Open(game, "VIP", () => game.Tap("Main_uiwindow/vip_btn"));
            Dictionary<string, string> labels = game.Labels("VIP");
            Assert.Equal("VIP 1 Privileges", labels["vip_main_page/main_page_title"]);
            Assert.Equal("Stage I", labels["vip_main_page/vip_main_scroll_view/cur_stage_item/cur_vip_stage_desc"]);
            // The login bonus is read from its own label on the main page, apart from the stage
            // list.
            Assert.Equal("VIP points for tomorrow's login: 30", labels["vip_main_page/tomorrow_get_desc"]);

            // The add-points page: the progress to VIP 2 (game_vip_new) and the bag's point item.
            game.Tap("VIP_uiwindow/vip_main_page/vip_main_scroll_view/cur_stage_item/btn_status_tab_group/btn_can_add_point_tab/main_page_add_vip_point_btn");
            // As in the shop, the wait lets the add-points page draw before its labels are read.
            game.Wait(0.2f);
            string row = "add_point_page/point_item_nomal_list_panel/point_item_nomal_list_root/1001_d_item/";
            labels = game.Labels("VIP");
            // The bar's text is points held over points needed, 0 of 100 here.
            Assert.Equal("0/100", labels["add_point_page/addpoint_level_progress_bar/progress_bar"]);
            Assert.Equal("1001-100 VIP Points", labels[row + "point_item_title"]);
            game.Tap("VIP_uiwindow/" + row + "point_item_nomal_tab_root/point_item_use_tab/point_item_use_btn");
            // The use button sends item_use straight away, with the item id as key0 and no
            // confirmation prompt.
            Assert.Equal("1001", Request(game, "item_use")["key0"]);
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void MysteryGiftShowsItsRewardAndCollectsIt()
    {
        using (Harness game = Start())
        {
            // svr_time_quest_idx's gift: two of item 200, its time over.
            Open(game, "MysteryGift", () => game.Tap("Main_uiwindow/mystery_gift_root"));
            // The reward line is the item's name followed by x and its count.
            Assert.Equal("5-Minute Speed-up x 2", game.Labels("MysteryGift")["collect_desc"]);
            game.Tap("MysteryGift_uiwindow/can_collect_tab/can_collect_btn");
            // Only the sending of the collect request is checked here, not its keys.
            Request(game, "mistery_gift_collect");
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void TheGemsOpenTheStoreWhichTellsThatItListsNoProduct()
    {
        // No promotion prices a product, so the store lists none: the error of doc_err_info
        // 10037, and nothing bought.
        using (Harness game = Start(("op_iap_promote", "{}")))
        {
            // Opening the store with no priced product raises the Error window instead of a list.
            Open(game, "Iap", () => game.Tap("Main_uiwindow/gems_info_root"));
            game.WaitUntil(() => game.IsOpen("Error"));
            Assert.StartsWith("The store cannot be reached.", game.Labels("Error")["content_lb"]);
            // ServerLines holds what the server received, so no line naming gem_recharge means no
            // purchase was sent.
            Assert.DoesNotContain(game.ServerLines, l => l.Contains("gem_recharge"));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void ItemOpenMutliUsesSeveralResourceItemsAtOnce()
    {
        // Six of the food item 300 and the several-at-once buff (311) of the Resource window.
        using (Harness game = Start(Shipped("svr_bag", t => t["item_list"]["300"] = 6), Shipped("svr_buff", t => t[311] = 10)))
        {
            Open(game, "Resource", () => game.Tap("Main_uiwindow/1_d_resouce_item"));
            // The use button of item 300's row opens the several-at-once window rather than using
            // a single item.
            Open(game, "ItemOpenMutli", () => game.Tap("Resource_uiwindow/resource_list_root/300_d_50_d_item/status_root/use_status/use_btn"));
            string page = "select_resource_item_page/";
            Dictionary<string, string> labels = game.Labels("ItemOpenMutli");
            Assert.Equal("300-1,000 Food", labels[page + "window_title_lb"]);
            Assert.Equal("Owned: 6", labels[page + "own_num"]);
            // The count to use starts at 1 whatever the bag holds.
            Assert.Equal("1", labels[page + "num_input"]);

            // One tap on plus moves the count from 1 to 2, and the use request below carries that
            // count.
            game.Tap("ItemOpenMutli_uiwindow/" + page + "can_plus_btn");
            Assert.Equal("2", game.Labels("ItemOpenMutli")[page + "num_input"]);
            game.Tap("ItemOpenMutli_uiwindow/" + page + "use_btn");
            // key0 is the item id and key1 the count chosen on the page.
            Dictionary<string, string> request = Request(game, "vip_common_item_use");
            Assert.Equal(("300", "2"), (request["key0"], request["key1"]));

            // The use button hidden behind the loading mark shows again when the window reopens.
            game.WaitUntil(() => !game.IsOpen("ItemOpenMutli"));
            Open(game, "ItemOpenMutli", () => game.Tap("Resource_uiwindow/resource_list_root/300_d_50_d_item/status_root/use_status/use_btn"));
            Assert.True(game.Shows("ItemOpenMutli_uiwindow/" + page + "use_btn"));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void TheTeleportItemMovesTheCityToTheTypedSpot()
    {
        using (Harness game = Start())
        {
            // Item 1 of the bag, used from the shop's own-items tab.
            Open(game, "Shop", () => game.Tap("MainMetro_uiwindow/main_items_btn"));
            game.Tap("Shop_uiwindow/my_item_group_btn");
            Open(game, "Itemlocationshift", () => game.Tap("Shop_uiwindow/items_list_page/my_normal_item_list_tab/my_normal_item_list_panel/items_my_normal_list_root/1_d_normal_item/can_use_status/use_root/use_btn"));
            Dictionary<string, string> labels = game.Labels("Itemlocationshift");
            Assert.Equal("Advanced Teleport", labels["title_desc"]);
            // The current position shows the kingdom after # and then the city's X and Y.
            Assert.Equal("#1 X:100 Y:100", labels["cur_pos_content/cur_pos"]);
            Assert.Equal("Owned: 1", labels["own_num_lb"]);

            string coord = "Itemlocationshift_uiwindow/cordinate/";
            // Type fills the x and y inputs that the submit button reads from their common root.
            game.Type(coord + "x_root/x_input", "120");
            game.Type(coord + "y_root/y_input", "80");
            // The submit button's fifth parent holds the inputs; the move asks first (svr_list_new
            // makes kingdom 1 a valid one).
            Open(game, "PromptInfo", () => game.Tap("Itemlocationshift_uiwindow/submit_btn_status_group/submit_use_status/use_root/btn_root/use_submit_btn"));
            Assert.StartsWith("Move your city to this spot?", game.Labels("PromptInfo")["base_info_root/info_desc"]);
            game.Tap("PromptInfo_uiwindow/right_btn");
            Dictionary<string, string> prepare = Request(game, "move_city_prepare_new");
            // key0 is the item used, 1 here, as the dimension door test below sends 0 for item 0.
            Assert.Equal(("1", "1"), (prepare["key0"], prepare["key4"]));
            // The tile id of (120, 80), x * 10000 + y.
            Assert.Equal("1200080", Request(game, "move_city_new")["key5"]);
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void ARewardIconOfAMailOpensTheRewardDialog()
    {
        // A system mail (display type 4) whose reward is two of item 200 (reward type 0: item).
        string mail = "{\"base\": [5003, 1700000200, 4, 0, \"\", 10001, 0, 0, 4, [], \"\", 2, 1, \"Aldric\", \"\", 0, 0, 0, -1, -1],"
            + " \"text\": {\"title\": \"A gift\", \"content\": \"\", \"url\": \"\", \"jmp_type\": 0}, \"reward\": [[0, 200, 2]], \"collect\": 0, \"read\": 0, \"star\": 0}";
        // The total list gains this mail as its head entry, and the detail list is replaced so
        // that it holds only this mail.
        using (Harness game = Start(
            Shipped("svr_mail_total_list", t => t["entries"].AsArray().Add(JsonNode.Parse("{\"head_mail\": " + mail + ", \"unread_num\": 1, \"total_num\": 1}"))),
            Shipped("svr_mail_detail_list", t => t["entries"] = new JsonArray(JsonNode.Parse(mail)))))
        {
            // The row's name carries the mail id 5003 and the display type 4 from the mail's base
            // array.
            string row = "mail_page/mail_item_list/2_d_5003_d_4_d_mail_list_item";
            game.Tap("MainMetro_uiwindow/main_mail_btn");
            // The wait needs both the window open and the row's title drawn before the row can be
            // tapped.
            game.WaitUntil(() => game.IsOpen("Mail") && game.Labels("Mail").ContainsKey(row + "/title_lb"));
            Open(game, "MailDetail", () => game.Tap("Mail_uiwindow/" + row));
            string list = "MailDetail_uiwindow/reward_list_root/reward_item_list";
            // The reward row is ready once its desc label exists; the icon is only tapped after
            // that.
            game.WaitUntil(() => game.Labels("MailDetail").ContainsKey("reward_list_root/reward_item_list/item/desc"));
            // The list keeps its hidden template first under the row's name: the shown row's icon.
            game.Find(list).transform.GetChild(0).name = "template";
            // Without the rename above, the path ending in item/icon would reach the hidden
            // template's icon, not the shown row's.
            Open(game, "RewardDialog", () => game.Tap(list + "/item/icon"));
            Dictionary<string, string> labels = game.Labels("RewardDialog");
            Assert.Equal("5-Minute Speed-up", labels["item_name"]);
            Assert.Equal("Item: Takes 5 minutes off any timer.", labels["item_desc"]);
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void TenChestsAndTheirKeyOpenTheChestWindowWhichOpensThemAll()
    {
        // Ten of the material chest 2001 (game_chest: opened by key 2002, which opens ten).
        using (Harness game = Start(Shipped("svr_bag", t => { t["item_list"]["2001"] = 10; t["item_list"]["2002"] = 1; })))
        {
            Open(game, "Shop", () => game.Tap("MainMetro_uiwindow/main_items_btn"));
            game.Tap("Shop_uiwindow/chest_group_btn");
            game.Tap("Shop_uiwindow/my_item_group_btn");
            Open(game, "OpenItem", () => game.Tap("Shop_uiwindow/items_list_page/my_chest_item_list_tab/my_chest_item_list_panel/items_my_chest_list_root/2001_d_chest_item/can_use_status/use_root/use_btn"));
            Dictionary<string, string> labels = game.Labels("OpenItem");
            Assert.Equal("2001-Material Chest", labels["select_page/chest_name_lb"]);
            Assert.Equal("Owned: 10", labels["select_page/own_num_lb"]);
            Assert.Equal("2002-Chest Key", labels["select_page/key_name_lb"]);
            // The open-all button counts every chest in the bag, 10 here.
            Assert.Equal("Open 10", labels["select_page/open_all_btn/desc"]);

            // The answer's reward window (svr_reward_window_new) shows what the ten chests gave; a
            // reward pack before it (no info, no chest) is passed over.
            game.SetTable("svr_reward_window_new", "[{\"type\": 13, \"get_type\": 9, \"reward\": [[0, 201, 1]]}, {\"type\": 7, \"get_type\": 1, \"info\": {\"chest\": {\"id\": 2001, \"num\": 10}}, \"reward\": [[0, 200, 10]]}]");
            // The reward table is set before the tap, so the window built after chest_open_all
            // reads these two entries.
            game.Tap("OpenItem_uiwindow/select_page/open_all_btn");
            Dictionary<string, string> request = Request(game, "chest_open_all");
            // key0 is 0, key1 the chest 2001, key2 its key 2002 and key3 the ten chests opened.
            Assert.Equal(("0", "2001", "2002", "10"), (request["key0"], request["key1"], request["key2"], request["key3"]));
            // Only the chest's entry yields a row, so its reward is row 0.
            string row = "reward_list_root/0_d_reward_item/";
            game.WaitUntil(() => game.Labels("OpenItem").ContainsKey(row + "reward_name_lb"));
            Assert.Equal("2001-Material Chest", game.Labels("OpenItem")["reward_page/chest_name_lb"]);
            Assert.Equal("5-Minute Speed-up", game.Labels("OpenItem")[row + "reward_name_lb"]);
            // The count comes from the reward [0, 200, 10]: ten of item 200.
            Assert.Equal("x 10", game.Labels("OpenItem")[row + "reward_num_lb"]);
            Assert.Empty(game.Exceptions);

            // An answer whose reward window holds nothing for the chest shows the reward page empty.
            game.SetTable("svr_reward_window_new", "[]");
            // The shop stays open beneath OpenItem, so its use button reopens the chest window for
            // a second round.
            game.Tap("Shop_uiwindow/items_list_page/my_chest_item_list_tab/my_chest_item_list_panel/items_my_chest_list_root/2001_d_chest_item/can_use_status/use_root/use_btn");
            game.WaitUntil(() => game.Shows("OpenItem_uiwindow/select_page/open_all_btn"));
            game.Tap("OpenItem_uiwindow/select_page/open_all_btn");
            // Two chest_open_all lines on the server mean that the second request has gone out.
            game.WaitUntil(() => game.ServerLines.Count(l => l.StartsWith("chest_open_all ")) == 2);
            // An exception also ends this wait, so that the assertions below report it rather than
            // the wait timing out.
            game.WaitUntil(() => !game.Shows("OpenItem_uiwindow/" + row + "reward_name_lb") || game.Exceptions.Count > 0);
            // The reward page is still shown for the second answer, only without rows.
            Assert.True(game.Shows("OpenItem_uiwindow/reward_page"));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void TrainingChestsOpenInABatchWhileTheBatchBuffLasts()
    {
        // Three training chests 2003 (game_chest function 32) and the batch-opening buff 214 of five.
        using (Harness game = Start(Shipped("svr_bag", t => t["item_list"]["2003"] = 3), Shipped("svr_buff", t => t[214] = 5)))
        {
            Open(game, "Shop", () => game.Tap("MainMetro_uiwindow/main_items_btn"));
            game.Tap("Shop_uiwindow/chest_group_btn");
            game.Tap("Shop_uiwindow/my_item_group_btn");
            Open(game, "OpenItemMulti", () => game.Tap("Shop_uiwindow/items_list_page/my_chest_item_list_tab/my_chest_item_list_panel/items_my_chest_list_root/2003_d_chest_item/can_use_status/use_root/use_btn"));
            Dictionary<string, string> labels = game.Labels("OpenItemMulti");
            // The button offers all three chests in the bag.
            Assert.Equal("Open 3", labels["open_muti_btn/desc"]);
            Assert.Equal("Owned: 3", labels["own_item_count_lb"]);

            game.Tap("OpenItemMulti_uiwindow/open_muti_btn");
            Dictionary<string, string> request = Request(game, "vip_common_item_use");
            // Training chests go through vip_common_item_use with the chest id and the count, not
            // through chest_open_all.
            Assert.Equal(("2003", "3"), (request["key0"], request["key1"]));
            // The window closes on its own once the batch request has gone out.
            game.WaitUntil(() => !game.IsOpen("OpenItemMulti"));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void TheDimensionDoorMovesTheCityToTheChosenProvince()
    {
        // Item 0 is the dimension door to the shop and ItemDimensionDoor: one in the bag.
        using (Harness game = Start(Shipped("svr_bag", t => t["item_list"]["0"] = 1)))
        {
            Open(game, "Shop", () => game.Tap("MainMetro_uiwindow/main_items_btn"));
            game.Tap("Shop_uiwindow/my_item_group_btn");
            // The dimension door sits under the misc tab of the player's own items.
            game.Tap("Shop_uiwindow/misc_group_btn");
            Open(game, "ItemDimensionDoor", () => game.Tap("Shop_uiwindow/items_list_page/my_normal_item_list_tab/my_normal_item_list_panel/items_my_normal_list_root/0_d_normal_item/can_use_status/use_root/use_btn"));
            // doc_province's two provinces, named by labels 33212 and 33213 with the kingdom.
            Dictionary<string, string> labels = game.Labels("ItemDimensionDoor");
            Assert.Equal("Dimension Door", labels["title_desc"]);
            // Each province row names its kingdom before the province.
            Assert.Equal("Kingdom 1: North", labels["itemdimensiondoor_list_root/1_d_province_item/name_desc"]);
            Assert.Equal("Kingdom 1: South", labels["itemdimensiondoor_list_root/2_d_province_item/name_desc"]);

            // Tapping the row chooses province 2 before submitting; the submit button then asks
            // first.
            game.Tap("ItemDimensionDoor_uiwindow/itemdimensiondoor_list_root/2_d_province_item");
            Open(game, "PromptInfo", () => game.Tap("ItemDimensionDoor_uiwindow/submit_btn"));
            // The prompt carries the dimension door's name as its title.
            Assert.Equal("Dimension Door", game.Labels("PromptInfo")["pop_window_frame/window_title_desc"]);
            game.Tap("PromptInfo_uiwindow/right_btn");
            Assert.Equal("0", Request(game, "move_city_prepare_new")["key0"]);
            // key6 is the chosen province, 2, while key0 of the prepare request above is the item
            // used, 0.
            Assert.Equal("2", Request(game, "move_city_new")["key6"]);
            Assert.Empty(game.Exceptions);
        }
    }
}
