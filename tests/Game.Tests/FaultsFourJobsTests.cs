/*
 * Drives the game through Harness in separate scenarios covering the account switch, quests,
 * items, the consulate, another player's profile, the lord, the forge and the watchtower. Each
 * scenario checks what a window shows after a start-up table or a button's answer. Tables reach
 * Start as name and JSON text pairs: literal strings with times worked out from the current Unix
 * time, or shipped tables edited through Shipped. Where a tap's answer must differ from start-up,
 * SetTable replaces the table just before the tap. Helpers from EventsJobsTests and
 * TroopsJobsTests reach the account window and the consulate.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json.Nodes;
using Xunit;
using static JobSteps;

/// <summary>
/// Faults taken the host's way from the start: each job's window showing what its
/// answer carries.
/// </summary>
public class FaultsFourJobsTests
{
    [Fact]
    public void NewGameAfterTheAccountSwitchShowsThePlayerOnMain()
    {
        // Jump type 4 makes the system mail's link open the account window.
        using (Harness game = Start(EventsJobsTests.SystemMail(4)))
        {
            // The account window by the system mail's link, its change button, then New Game.
            EventsJobsTests.OpenMailLink(game);
            game.WaitUntil(() => game.IsOpen("Account") && game.Labels("Account").ContainsKey("current_account_info_root/cur_uid_lb"));
            // This Open takes the button's path first and the window it opens second.
            Open(game, "Account_uiwindow/login_page/change_account_btn", "AccountPop");
            game.Tap("AccountPop_uiwindow/chose_page/left_btn");
            // The left button leads to AccountInput, whose change page holds New Game.
            game.WaitUntil(() => game.IsOpen("AccountInput") && game.Shows("AccountInput_uiwindow/change_page"));
            game.Tap("AccountInput_uiwindow/change_page/new_game_btn");
            // New Game closes AccountInput and returns to Main.
            game.WaitUntil(() => game.IsOpen("Main") && !game.IsOpen("AccountInput"));
            // The name is waited for on its own, because Main can be open before its labels show
            // the player.
            game.WaitUntil(() => game.Labels("Main").GetValueOrDefault("player_name_lb") == "Aldric");
            Assert.Equal(("5", "500"), (game.Labels("Main")["player_level_lb"], game.Labels("Main")["gems_lb"]));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void TheVipTabWithoutVipShowsNoQuests()
    {
        // A daily quest running: the daily tab's list and refresh time, then the VIP tab's none.
        long end = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 3600;
        string quests = "{\"daily\": {\"refresh_time\": 4102444800, \"quest_list\": [[0, 0, " + end + ", 2, 1, [[0, 200, 1]]]]},"
            + " \"alliance\": {\"refresh_time\": 0, \"quest_list\": []}, \"vip\": {\"refresh_time\": 0, \"quest_list\": []}}";
        using (Harness game = Start(("svr_time_quest_new", quests)))
        {
            Open(game, "Quest", () => game.Tap("MainMetro_uiwindow/main_quests_btn"));
            // Waiting for the empire list's row 101 makes sure the quest window has loaded before
            // the tabs are used.
            game.WaitUntil(() => game.Shows("Quest_uiwindow/quest_list_page/list_tab_root/empire_list_root/101_d_top_quest_to_claim_item"));
            game.Tap("Quest_uiwindow/quest_list_page/daily_tab_btn");
            // A running quest appears as an ongoing item, not as the normal item of a quest
            // waiting to start.
            string row = "Quest_uiwindow/quest_list_page/list_tab_root/time_quest_list_root/0_d_time_quest_ongoing_item";
            game.WaitUntil(() => game.Shows(row));
            game.Tap("Quest_uiwindow/quest_list_page/vip_tab_btn");
            game.Wait(0.2f);
            Assert.False(game.Shows(row));
            // The VIP table has refresh_time 0 and no quests, and its tab is expected to leave the
            // refresh time label empty.
            Assert.Equal("", game.Labels("Quest")["quest_list_page/refresh_time_lb"]);
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void TheVipPointItemAtTheStagesTopLevelIsRefused()
    {
        // VIP 3, the top of stage 1 (game_vip_new).
        using (Harness game = Start(Shipped("svr_player", t => { t["vip_level"] = 3; t["vip_point"] = 300; })))
        {
            Open(game, "Shop", () => game.Tap("MainMetro_uiwindow/main_items_btn"));
            game.Tap("Shop_uiwindow/my_item_group_btn");
            // Using item 1001 opens Error instead of sending the use.
            Open(game, "Error", () => game.Tap("Shop_uiwindow/items_list_page/my_normal_item_list_tab/my_normal_item_list_panel/items_my_normal_list_root/1001_d_normal_item/can_use_status/use_root/use_btn"));
            Assert.StartsWith("Your VIP level is already at the top of this stage.", game.Labels("Error")["content_lb"]);
            // The trailing space matches only item_use requests, not longer names that start with
            // the same letters.
            Assert.DoesNotContain(game.ServerLines, l => l.StartsWith("item_use "));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void TheConsulatesTotalTroopClosesByItsCloseButton()
    {
        using (Harness game = Start())
        {
            // OpenBuilding opens the Consulate window, whose all-troop button leads to TotalTroop.
            TroopsJobsTests.OpenBuilding(game, 520052, "Allies", "Consulate");
            Open(game, "Consulate_uiwindow/all_troop_btn", "TotalTroop");
            game.Tap("TotalTroop_uiwindow/close_btn");
            game.WaitUntil(() => !game.IsOpen("TotalTroop"));
            // Closing TotalTroop leaves the consulate open beneath it.
            Assert.True(game.IsOpen("Consulate"));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void AnotherPlayersBlockAndUnblockSwitchTheFooter()
    {
        using (Harness game = Start())
        {
            // Brennan's city at (98, 100), its profile; the answers carry the black list with him
            // (svr_blacklist_20002), then without.
            OpenTile(game, 98, 100);
            // The tile window's player name marks the city's details as loaded before the profile
            // button is tapped.
            game.WaitUntil(() => game.Labels("WorldmapTile").ContainsKey("player_city_page/detail_info/player_name_desc"));
            game.Tap("WorldmapTile_uiwindow/player_city_page/profile_btn");
            game.WaitUntil(() => game.IsOpen("PlayerInfo") && game.Labels("PlayerInfo").ContainsKey("basic_info/level_desc"));
            string footer = "PlayerInfo_uiwindow/footer_tab_root/other_tab/";
            game.Tap(footer + "block_btn");
            // Blocking swaps the footer's buttons: unblock shown, block hidden.
            game.WaitUntil(() => game.Shows(footer + "unblock_btn") && !game.Shows(footer + "block_btn"));
            game.Tap(footer + "unblock_btn");
            // Unblocking sends blackuser_del with the other player's id, 20002.
            Assert.Equal("20002", Request(game, "blackuser_del")["key0"]);
            game.WaitUntil(() => game.Shows(footer + "block_btn") && !game.Shows(footer + "unblock_btn"));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void TheLordsExpBarFollowsAnExpItemsUse()
    {
        using (Harness game = Start())
        {
            Open(game, "Main_uiwindow/hero_btn", "Lord");
            // The bar reads 200/600 on the shipped player.
            Assert.Equal("200/600", game.Labels("Lord")["profile_info/exp_progress_bar/exp_desc"]);
            Open(game, "Lord_uiwindow/profile_info/add_exp_btn", "PlayerAddExp");
            // The use's answer: 300 exp more.
            (string name, string json) = Shipped("svr_player", t => t["exp"] = 1500);
            game.SetTable(name, json);
            game.Tap("PlayerAddExp_uiwindow/list_tab_root/hero_buy_experience_tab/hero_buy_experience_list_panel/hero_buy_experience_list_root/501_d_item/have_item_status/btn_root/use_btn");
            // The 200 shown plus the item's 300 gives 500/600, and the wait ends on that text.
            game.WaitUntil(() => game.Labels("Lord")["profile_info/exp_progress_bar/exp_desc"] == "500/600");
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void TheSuitForgesAnswerLeavesThePageWithoutItsScrollsAndItsButton()
    {
        // A suit forging (ForgeForgingJobsTests' action 9101) and every condition met.
        long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        // The action started 300 seconds ago and lasts 600, so it ends 300 seconds from now: now -
        // 300 + 600 = now + 300.
        string basic = "9101,10001,1000100,0,0,0,0," + (now - 300) + ",600," + (now + 300) + ",64,0,1,0,0,1,0,1,1,1,1,1,1";
        using (Harness game = Start(
            ("svr_action_list", "{\"9101\":{\"basic\":[" + basic + "],\"name_info\":{\"source\":[\"\",\"\",\"\",\"\"],\"target\":[\"\",\"\",\"\",\"\"]},\"param\":{\"suit_id\":1}}}"),
            ("svr_scrolls_new", "{\"1101\": {\"num\": 7, \"get_time\": 0}}"), ("svr_soul", "{\"201\": 5, \"202\": 3}"),
            ("svr_fragment", "{\"401\": 7, \"402\": 7}"), ("svr_research", "{\"0\": 1, \"62\": 1, \"242\": 1, \"253\": 1}")))
        {
            OpenForge(game);
            string page = "ForgeForgingDetails_uiwindow/suit_forging_details_page/";
            Open(game, "Forge_uiwindow/forge_main_page/forging_equip_info_root", "ForgeForgingDetails");
            string forge = page + "forge_footer_status/forge_btn_tab_group/";
            // The forge button is waited for before the spent tables are set, so the page first
            // shows every condition met.
            game.WaitUntil(() => game.Shows(forge + "can_forge_status"));

            // The answer: the scrolls, souls and parts spent.
            game.SetTable("svr_scrolls_new", "{}");
            game.SetTable("svr_soul", "{\"201\": 5}");
            game.SetTable("svr_fragment", "{\"401\": 7}");
            game.Tap(forge + "can_forge_status/suit_forging_btn");
            // After the tap, the footer shows cannot_forge_status in place of the forge button.
            game.WaitUntil(() => game.Shows(forge + "cannot_forge_status") && !game.Shows(forge + "can_forge_status"));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void TheWatchtowersAttackRowCountsDown()
    {
        // svr_p_action_list: Brand of another alliance attacking the city (type 12), nine minutes
        // left.
        long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        // Started 60 seconds ago with 600 in all, the attack ends at now + 540, the nine minutes
        // left.
        string basic = "7001,20002,2000200,77,0,1000100,0," + (now - 60) + ",600," + (now + 540) + ",12,0,0,0,0,1,0,1,3,1,1,1,1";
        string attack = "{\"7001\":{\"basic\":[" + basic + "],\"name_info\":{\"source\":[\"Brand\",\"\",\"\",\"\"],\"target\":[\"\",\"\",\"\",\"\"]},"
            + "\"param\":{\"troop\":[100,0],\"battle_buff\":[],\"resource\":[]}}}";
        using (Harness game = Start(("svr_p_action_list", attack)))
        {
            Open(game, "GuardTower", () => game.Tap("Main_uiwindow/attack_btn"));
            string time = "page_tab_root/incoming_attack_page/incoming_attack_list_panel/incoming_attack_list_root/7001_d_incoming_attack_list_item/time_lb";
            game.WaitUntil(() => game.Labels("GuardTower").ContainsKey(time));
            // The first reading is kept to compare against.
            string before = game.Labels("GuardTower")[time];
            // The game's clock follows the server's answers: wait until a second has passed.
            game.WaitUntil(() => game.Labels("GuardTower")[time] != before, 10f);
            Assert.Empty(game.Exceptions);
        }
    }
}
