/*
 * Checks more windows against table texts and server answers. Each test starts the game, often
 * with tables edited through Shipped, which takes a table name and a function that changes the
 * table's parsed JSON, and returns the pair that Start accepts. Tests then tap UI paths, wait for
 * labels to appear, since most are drawn only after an answer arrives, and compare their text.
 * Steps shared with other test classes, such as opening an alliance, a rally or a building, are
 * called from those classes. Each test ends with no recorded exceptions.
 */
using System;
using System.Text.Json.Nodes;
using Xunit;
using static JobSteps;

/// <summary>
/// The texts, tables and answers that the jobs still read: doc_label's rows of
/// Mail's block prompt, the alliance and VIP quests' refresh prompts, a member's forge help row, a
/// built Alliance Tower's occupant and RallyWar's joining slot and join button; a member's suit
/// forge help row (ActionType.SUIT_EQUIP, action 64); action_cancel's answer of a research; the
/// forge's special slot research (game_research 259).
/// </summary>
public class DataSevenJobsTests
{
    [Fact]
    public void BlockingAMailsSenderAsksFirst()
    {
        using (Harness game = Start())
        {
            // Brenna's mail (svr_mail_total_list 5001).
            Open(game, "Mail", () => game.Tap("MainMetro_uiwindow/main_mail_btn"));
            // The row path joins its indices with _d_ and carries the mail id 5001.
            const string ROW = "Mail_uiwindow/mail_page/mail_item_list/0_d_5001_d_0_d_mail_list_item";
            game.WaitUntil(() => game.Shows(ROW));
            Open(game, ROW, "MailDetail");
            // The page title is awaited so the detail is drawn before the block button is tapped.
            game.WaitUntil(() => game.Labels("MailDetail").ContainsKey("player_mail_page/mail_page_title"));
            game.Tap("MailDetail_uiwindow/block_btn");
            // doc_label 31046 as the prompt's text, 31054 as its title.
            game.WaitUntil(() => game.IsOpen("PromptInfo") && game.Labels("PromptInfo").ContainsKey("base_info_root/info_desc"));
            Assert.Equal("Block this player? You will no longer get their mail.", game.Labels("PromptInfo")["base_info_root/info_desc"]);
            Assert.Equal("Block Player", game.Labels("PromptInfo")["pop_window_frame/window_title_desc"]);
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void TheAllianceAndVipQuestsRefreshesAskFirst()
    {
        // VIP in force, with a VIP quest (doc_vip_quest).
        long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        // vip_etime is set a day past now, so VIP stays in force for the whole run, and the VIP
        // entry of the time quests is replaced with one quest.
        using (Harness game = Start(Shipped("svr_player", t => t["vip_etime"] = now + 86400),
            Shipped("svr_time_quest_new", t => t["vip"] = JsonNode.Parse("{\"refresh_time\": 4102444800, \"quest_list\": [[0, 0, 0, 1, 1, [[0, 200, 1]]]]}"))))
        {
            Open(game, "Quest", () => game.Tap("MainMetro_uiwindow/main_quests_btn"));
            // The window asks for the time quests as it opens; its answer draws the first tab.
            game.WaitUntil(() => !game.IsOpen("Mask"));
            // doc_label 27057 and 27058.
            foreach ((string tab, string ask) in new[] { ("alliance_tab_btn", "Refresh the alliance quests?"), ("vip_tab_btn", "Refresh the VIP quests?") })
            {
                game.Tap("Quest_uiwindow/quest_list_page/" + tab);
                // Each tab switch redraws the page, so the refresh button must show again before
                // it is tapped.
                game.WaitUntil(() => game.Shows("Quest_uiwindow/quest_list_page/time_quest_refresh_use_buton"));
                Open(game, "PromptInfo", () => game.Tap("Quest_uiwindow/quest_list_page/time_quest_refresh_use_buton"));
                game.WaitUntil(() => game.Labels("PromptInfo").ContainsKey("base_info_root/info_desc"));
                Assert.Equal(ask, game.Labels("PromptInfo")["base_info_root/info_desc"]);
                // The prompt is left by its left button and awaited until closed, so the next
                // round's Open meets a new PromptInfo.
                game.Tap("PromptInfo_uiwindow/blue_suggest_ok_tab_status/left_btn");
                game.WaitUntil(() => !game.IsOpen("PromptInfo"));
            }
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void TheAlliancesHelpPageNamesAMembersForgeAndSuitForge()
    {
        // Cedric forges an Iron Helm (action 18, equip_equipment 1001) and the Dragonbone Set (action
        // 64, equip_scroll_theme 1).
        using (Harness game = Start(Shipped("svr_al_action_list", t =>
        {
            // Index 10 of basic holds the action type. The param is replaced with forge fields
            // naming equipment 1001.
            t["4001"]["basic"][10] = 18; t["4001"]["param"] = JsonNode.Parse("{\"id\": 0, \"eid\": 1001, \"material\": \"\", \"soul\": 0, \"part\": \"\", \"is_mistery\": 0}");
            // 4002 is cloned from the already edited 4001 and then given its own id at basic[0],
            // action 64 and a suit param. Without the new id both rows would carry 4001.
            t["4002"] = t["4001"].DeepClone(); t["4002"]["basic"][0] = 4002; t["4002"]["basic"][10] = 64; t["4002"]["param"] = JsonNode.Parse("{\"suit_id\": 1}");
        })))
        {
            OpenAlliance(game);
            game.Tap("Alliance_uiwindow/alliance_main_page/alliance_normal_root/alliance_help_list_item");
            const string INFO = "alliance_help_page/help_list_status_root/have_alliance_help_tab/have_alliance_help_list_panel/have_alliance_help_list_root/4001_d_alliance_help_item/help_info";
            // Both rows' labels must exist before either is read; Replace swaps the row id inside
            // the same path.
            game.WaitUntil(() => game.Labels("Alliance").ContainsKey(INFO) && game.Labels("Alliance").ContainsKey(INFO.Replace("4001", "4002")));
            // doc_label 28206 and 10056.
            Assert.Equal("Forge 1001-Iron Helm", game.Labels("Alliance")[INFO]);
            Assert.Equal("Forging Dragonbone Set", game.Labels("Alliance")[INFO.Replace("4001", "4002")]);
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void ABuiltAllianceTowersDetailNamesItsOccupant()
    {
        // The Alliance Tower (building 2) built at X:100 Y:110, held by Aldric of SOK.
        (string, string) buildings = Shipped("svr_al_building", t => { t["2"] = t["1"].DeepClone(); t["2"][0] = 2; t["2"][4] = 1000110; });
        (string, string) detail = Shipped("svr_al_building_detail", t =>
        {
            // The detail's building entry is moved from key 1 to key 2 by cloning and then
            // removing 1, so only the tower is described.
            t["building"]["2"] = t["building"]["1"].DeepClone(); t["building"].AsObject().Remove("1");
            // The map entry's position gets the same 1000110 as the building, so the detail's
            // building and map agree.
            t["building"]["2"][0] = 2; t["building"]["2"][4] = 1000110; t["map"]["pos"]["basic"][0] = 1000110;
        });
        using (Harness game = Start(buildings, detail))
        {
            OpenAlliance(game);
            Open(game, "Alliance_uiwindow/alliance_main_page/alliance_normal_root/alliance_building_list_item", "AllianceBuildingMain");
            const string ROW = "AllianceBuildingMain_uiwindow/building_main_tab_group/buff_building_status/buff_building_list_panel/buff_building_list_root/2_d_buff_building_item";
            game.WaitUntil(() => game.Shows(ROW));
            Open(game, ROW, "AllianceBuildingDetail");
            // doc_label 33257.
            const string OCCUPANT = "page_tab_root/buff_building_detail_page/buff_building_info_root/occupant_desc";
            game.WaitUntil(() => game.Labels("AllianceBuildingDetail").ContainsKey(OCCUPANT));
            Assert.Equal("Occupant: [SOK]Aldric", game.Labels("AllianceBuildingDetail")[OCCUPANT]);
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void ARallysDetailShowsAJoiningMarchAndTheSlotKeptForThePlayer()
    {
        // Cedric's rally 8001 on Brennan's Hold, its two slots (game_basic 0): Brenna's 100 troops
        // on their way (her march 8002, status 0), and one kept for Aldric.
        long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        // March times are counted from now: it began 60 seconds ago, runs 300 seconds in all and
        // ends 240 seconds ahead, so it is still on its way.
        string march = "{\"basic\": [8002, 10002, 1000102, 101, 10003, 1020100, 101, " + (now - 60) + ", 300, " + (now + 240) + ", 25, 0, 0, 0, 0, 0, 1, 1, 3, 1, 1, 1, 1],"
            + " \"name_info\": {\"source\": [\"Brenna\", \"Brenna's Keep\", \"Silver Oaks\", \"SOK\"], \"target\": [\"Cedric\", \"Cedric's Keep\", \"Silver Oaks\", \"SOK\"]},"
            + " \"param\": {\"troop\": [100, 0], \"troop_num\": 100}}";
        // Two slots are passed: one filled by march 8002 and one with march 0, kept for a named
        // player.
        using (Harness game = FaultsSixJobsTests.OpenCedricsRally(1000, "[10002, 8002, \"Brenna\"], [10001, 0, \"Aldric\"]", march))
        {
            const string JOINING = "war_detail_page/assist_list_panel/assist_list_root/1_d_8002_d_assist_list_item/slot_status_root/occupy_status/status_root/march_status/progress_bar/num_desc";
            // The kept slot's row path carries -1 where a march id would stand, unlike the 8002 of
            // the joining row.
            const string KEPT = "war_detail_page/assist_list_panel/assist_list_root/2_d_-1_d_assist_list_item/slot_status_root/private_status/private_join_btn/private_join_btn/btn_desc";
            game.WaitUntil(() => game.Labels("RallyWar").ContainsKey(JOINING) && game.Labels("RallyWar").ContainsKey(KEPT));
            // doc_label 43061 and 43062.
            Assert.Equal("Joining: 100 troops", game.Labels("RallyWar")[JOINING]);
            Assert.Equal("Join as [SOK]Aldric", game.Labels("RallyWar")[KEPT]);
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void ACancelledResearchLeavesTheList()
    {
        // Drill Yard (research 0) runs for 20 more minutes; the answer: the actions without it
        // (svr_action_list_7001).
        const string RUNNING = "Research_uiwindow/research_list_page/researching_info_root/0_d_researching_info_item";
        // The research action 7001 is given 1200 seconds left, the twenty minutes above.
        using (Harness game = Start(TroopsJobsTests.Actions(7001, 3, 1200, "{\"id\":0,\"target_lv\":2}")))
        {
            TroopsJobsTests.OpenBuilding(game, 500060, "Research", "Research");
            game.WaitUntil(() => game.Shows(RUNNING));
            game.Tap(RUNNING + "/researching_cancel_btn");
            game.WaitUntil(() => game.IsOpen("PromptInfo"));
            // The right button of the red prompt confirms the cancel.
            game.Tap("PromptInfo_uiwindow/red_suggest_cancel_tab_status/right_btn");
            // Request returns the sent action_cancel's parameters, and key0 must name the
            // cancelled action 7001.
            Assert.Equal("7001", Request(game, "action_cancel")["key0"]);
            // The running row must then disappear once the answer's action list comes back without
            // that action.
            game.WaitUntil(() => !game.Shows(RUNNING));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void TheForgesSpecialSlotOffersItsResearch()
    {
        using (Harness game = Start())
        {
            OpenHelmDetail(game);
            // The Iron Helm's fourth crystal slot, locked until research 259.
            const string UNLOCK = "ForgePack_uiwindow/forge_equip_details_page/crystal_info_root/3_d_slot_crystal_info/lock_status/unlock_slot_btn";
            game.WaitUntil(() => game.Shows(UNLOCK));
            Open(game, UNLOCK, "PromptInfo");
            // doc_label 49218 to 49220.
            game.WaitUntil(() => game.Labels("PromptInfo").ContainsKey("base_info_root/info_desc"));
            Assert.Equal("Research unlocks this crystal slot. Open the research?", game.Labels("PromptInfo")["base_info_root/info_desc"]);
            // The prompt's confirm button is relabelled Research.
            Assert.Equal("Research", game.Labels("PromptInfo")["blue_suggest_ok_tab_status/right_btn"]);
            game.Tap("PromptInfo_uiwindow/blue_suggest_ok_tab_status/right_btn");
            // Confirming opens Research, and its detail title is awaited before it is read.
            game.WaitUntil(() => game.IsOpen("Research") && game.Labels("Research").ContainsKey("research_detail_page/detail_page_title_desc"));
            Assert.Equal("259-Helm Crystal Slot", game.Labels("Research")["research_detail_page/detail_page_title_desc"]);
            Assert.Empty(game.Exceptions);
        }
    }
}
