using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The shop part's windows from the program's start: each opened as the program opens it, showing
/// the server's tables, its buttons sending their requests.
/// </summary>
public class ShopJobsTests
{
    /// <summary>
    /// The game logged in to the main city, on the shipped tables overlaid by the test's own.
    /// </summary>
    static Harness Start(params (string name, string json)[] tables)
    {
        Dictionary<string, string> table_dict = new Dictionary<string, string>();
        foreach (var table in tables) table_dict[table.name] = table.json;
        Harness game = Harness.Start(table_dict);
        game.Login();
        return game;
    }

    static void Open(Harness game, string plugin, Action open)
    {
        open();
        game.WaitUntil(() => game.IsOpen(plugin));
        game.Wait(0.2f);
    }

    /// <summary>
    /// The params of the server's last line for that command (waits for it).
    /// </summary>
    static Dictionary<string, string> Request(Harness game, string command)
    {
        game.WaitUntil(() => game.ServerLines.Any(l => l.StartsWith(command + " ") || l == command));
        string line = game.ServerLines.Last(l => l.StartsWith(command + " ") || l == command);
        return line.Split(' ').Skip(1).Select(p => p.Split('=', 2)).ToDictionary(p => p[0], p => p[1]);
    }

    [Fact]
    public void ShopListsATabsItemsAndBuysOneOnceConfirmed()
    {
        using (Harness game = Start())
        {
            Open(game, "Shop", () => game.Tap("MainMetro_uiwindow/main_items_btn"));
            game.Tap("Shop_uiwindow/speedup_group_btn");
            game.Wait(0.2f);
            // The speed-up tab's rows: name, price and the bag's count of item 200.
            string row = "items_normal_list_root/200_d_normal_item/";
            Dictionary<string, string> labels = game.Labels("Shop");
            Assert.Equal("200-5-Minute Speed-up", labels[row + "item_name"]);
            Assert.Equal("30", labels[row + "gem_info/gem_num_desc"]);
            Assert.Equal("Owned: 4", labels[row + "item_num"]);

            // Buying asks first (PromptInfo), then sends the item and its price.
            Open(game, "PromptInfo", () => game.Tap("Shop_uiwindow/" + row + "gem_info/buy_btn"));
            Assert.Equal("Spend gems on this item?", game.Labels("PromptInfo")["base_info_root/info_desc"]);
            game.Tap("PromptInfo_uiwindow/right_btn");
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
            Assert.Equal("VIP 1 Privileges", labels["main_page_title"]);
            Assert.Equal("Stage I", labels["cur_stage_item/cur_vip_stage_desc"]);
            Assert.Equal("Tomorrow: +30 VIP points", labels["tomorrow_get_desc"]);

            // The add-points page: the progress to VIP 2 (game_vip_new) and the bag's point item.
            game.Tap("VIP_uiwindow/main_page_add_vip_point_btn");
            game.Wait(0.2f);
            string row = "point_item_nomal_list_root/1001_d_item/";
            labels = game.Labels("VIP");
            Assert.Equal("0/100", labels["addpoint_level_progress_bar/progress_bar"]);
            Assert.Equal("1001-100 VIP Points", labels[row + "point_item_title"]);
            game.Tap("VIP_uiwindow/" + row + "point_item_nomal_tab_root/point_item_use_tab/point_item_use_btn");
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
            Assert.Equal("5-Minute Speed-up x 2", game.Labels("MysteryGift")["collect_desc"]);
            game.Tap("MysteryGift_uiwindow/can_collect_tab/can_collect_btn");
            Request(game, "mistery_gift_collect");
            Assert.Empty(game.Exceptions);
        }
    }
}
