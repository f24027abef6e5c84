/*
 * Drives the game through a Harness started from the shipped tables, sometimes edited first. Each
 * test taps UI paths, waits for windows, rows and labels to appear, and then asserts on the shown
 * texts or on the keys of the request a job sent, read back through Request. Every test opens its
 * Harness in a using block, so it is disposed even when an assertion fails. Every test ends by
 * asserting that the game recorded no exception. RowTexts reads a rendered list in sibling order,
 * so tests can compare the visible titles in the order they appear.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;
using static JobSteps;

/// <summary>
/// The texts, tables and answers that the jobs still read: doc_label's rows of the
/// rally's disband, the profile's buff groups, the alliance help page's rows and an event's rank
/// ranges; game_knight's march buffs; the forge's filters keeping part 402 and a Dragonbone Helm
/// (its soul's buff); the answers of rally_dismiss, chat_channel_list_get and alliance_help_ask;
/// Brennan's second city holding a captured dragon (svr_map_new's "captured_dragon").
/// </summary>
public class DataSixJobsTests
{
    /// <summary>The texts of the labels named name in the shown rows of that name under the list at path.</summary>
    static List<string> RowTexts(Harness game, string path, string row_name, string name)
    {
        // Children are walked by index, so the texts come back in on-screen order. Rows that are
        // inactive, or whose name is not row_name (such as item rows between title rows), are
        // skipped. Each matching row must hold a child named name that carries a UILabel.
        UnityEngine.Transform list = game.Find(path).transform;
        return Enumerable.Range(0, list.childCount).Select(i => list.GetChild(i))
            .Where(row => row.gameObject.activeSelf && row.name == row_name).Select(row => row.Find(name).GetComponent<UILabel>().text).ToList();
    }

    [Fact]
    public void ARallysDisbandAsksFirstAndItsAnswerLeavesTheRallyOut()
    {
        using (Harness game = Start())
        {
            OpenSentRally(game);
            // The row's name carries the action id 4101, which rally_dismiss sends back as key0
            // below.
            const string ROW = "RallyWar_uiwindow/war_page/war_tab_group/attack_tab_status/have_war_status/attack_dyn_list_panel/attack_list_root/0_d_4101_d_attack_list_item";
            game.WaitUntil(() => game.Shows(ROW));
            game.Tap(ROW);
            const string CANCEL = "war_detail_page/speedup_status_root/cannot_speedup_rallywar_tab_status/can_cancel_status/cancel_btn";
            // Waiting for the cancel button's label to exist makes sure the detail page is built
            // before the tap.
            game.WaitUntil(() => game.Labels("RallyWar").ContainsKey(CANCEL + "/label"));
            // doc_label 43083.
            game.Tap("RallyWar_uiwindow/" + CANCEL);
            const string ASK = "base_info_root/info_desc";
            game.WaitUntil(() => game.IsOpen("PromptInfo") && game.Labels("PromptInfo").ContainsKey(ASK));
            Assert.Equal("Disband the rally? The troops that joined it will return home.", game.Labels("PromptInfo")[ASK]);
            // The answer: the alliance's actions without the rally (svr_al_action_list).
            game.Tap("PromptInfo_uiwindow/blue_suggest_ok_tab_status/right_btn");
            // Request gives the keys of the named request as strings; key0 is the rally's action
            // id.
            Assert.Equal("4101", Request(game, "rally_dismiss")["key0"]);
            // Once the answer's action list lacks the rally, the tab switches to its empty status
            // and the row must be gone.
            game.WaitUntil(() => game.Shows("RallyWar_uiwindow/war_page/war_tab_group/attack_tab_status/no_war_status"));
            Assert.False(game.Shows(ROW));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void TheProfilesBuffTabTitlesItsGroups()
    {
        using (Harness game = Start())
        {
            // game_buff_func_info: March Queue (44) in group 0, Troop Attack (41) in group 1.
            Open(game, "Main_uiwindow/force_btn", "PlayerInfo");
            game.Tap("PlayerInfo_uiwindow/header_tab_root/buff_detail_tab_btn");
            const string LIST = "PlayerInfo_uiwindow/tab_status_root/stats_tab/stats_list_panel/stats_list_root";
            // The list fills after the tab's tap, so the test waits for exactly two title rows
            // before comparing them.
            game.WaitUntil(() => RowTexts(game, LIST, "title_root", "title_desc").Count == 2);
            // doc_label 64007 and 47284.
            Assert.Equal(new[] { "Marches", "Combat" }, RowTexts(game, LIST, "title_root", "title_desc"));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void AKnightsDetailListsItsMarchBuff()
    {
        using (Harness game = Start())
        {
            TroopsJobsTests.OpenBuilding(game, 400048, "Knights", "KnightHall");
            Open(game, "KnightHall_uiwindow/hero_list_panel/hero_list_root/0_d_hero_list_item", "KnightDetail");
            // game_knight: Troop Attack, 0.5% a level, for Gareth of level 1.
            const string BUFF = "march_buff_list_root/item/";
            game.WaitUntil(() => game.Labels("KnightDetail").ContainsKey(BUFF + "buff_num_desc"));
            // Name and amount are compared as one tuple, so a failure shows both texts together.
            Assert.Equal(("Troop Attack", "+0.5%"), (game.Labels("KnightDetail")[BUFF + "buff_name_desc"], game.Labels("KnightDetail")[BUFF + "buff_num_desc"]));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void TheAlliancesHelpPageNamesAMembersNewBuilding()
    {
        // Cedric's farm (building 11) built (level 1), his Drill Yard research (3) to level 2 and
        // 100 swordsmen trained (4).
        using (Harness game = Start(Shipped("svr_al_action_list", t =>
        {
            // Action 4001 becomes the farm's build; the two other actions below start as deep
            // copies of it. A JsonNode can have only one parent, so the copies cannot share 4001's
            // node.
            t["4001"]["param"]["id"] = 11; t["4001"]["param"]["target_lv"] = 1;
            // Each copy rewrites basic[0] to its own key so its row is named after it, sets
            // basic[10] to its action type, and replaces param whole so no building field from
            // 4001 is left behind.
            t["4002"] = t["4001"].DeepClone(); t["4002"]["basic"][0] = 4002; t["4002"]["basic"][10] = 3; t["4002"]["param"] = JsonNode.Parse("{\"id\": 0, \"target_lv\": 2}");
            t["4003"] = t["4001"].DeepClone(); t["4003"]["basic"][0] = 4003; t["4003"]["basic"][10] = 4; t["4003"]["param"] = JsonNode.Parse("{\"id\": 0, \"num\": 100}");
        })))
        {
            Open(game, "Alliance", () => game.Tap("MainMetro_uiwindow/main_alliance_btn"));
            game.Wait(0.5f);
            game.Tap("Alliance_uiwindow/alliance_main_page/alliance_normal_root/alliance_help_list_item");
            const string INFO = "alliance_help_page/help_list_status_root/have_alliance_help_tab/have_alliance_help_list_panel/have_alliance_help_list_root/4001_d_alliance_help_item/help_info";
            game.WaitUntil(() => game.Labels("Alliance").ContainsKey(INFO));
            // doc_label 28188.
            Assert.Equal("Build Farm", game.Labels("Alliance")[INFO]);
            // The other rows' label paths come from swapping the action id in the 4001 path.
            Assert.Equal("Research Drill Yard to Lv.2", game.Labels("Alliance")[INFO.Replace("4001", "4002")]);
            Assert.Equal("Train 100 Swordsman", game.Labels("Alliance")[INFO.Replace("4001", "4003")]);
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void ARunningEventsRankRewardsShowTheirRanks()
    {
        // The shipped solo event listed again as a hard event (event type 1), ranks 1 and 2-10.
        JsonNode events = JsonNode.Parse(Shipped("svr_event_list", t => { }).Item2);
        // Event "2" is deep-copied so the shipped entry stays as it is; the copy gets its own id
        // and event type 1 and is stored under key "1".
        JsonNode hard = events["2"].DeepClone();
        hard["basic"]["id"] = 101;
        hard["basic"]["event_type"] = 1;
        events["1"] = hard;
        using (Harness game = EventsJobsTests.StartAtEventList(("svr_event_list", events.ToJsonString())))
        {
            // The row named "1_d_event_list_item" is the copied event, so waiting on it proves the
            // edited table reached the list.
            game.WaitUntil(() => game.Shows("Event_uiwindow/" + EventsJobsTests.EventRows + "1_d_event_list_item/normal_event_status"));
            game.Tap("Event_uiwindow/" + EventsJobsTests.EventRows + "1_d_event_list_item/normal_event_status");
            game.WaitUntil(() => game.Labels("Event").ContainsKey("event_detail_page/window_title_desc"));
            game.Tap("Event_uiwindow/event_detail_page/header/event_status_root/have_event_top_status/solo_event_tab_group/bg_small/solo_rank_tab_btn");
            // doc_label 65053 and 65054.
            const string LIST = "Event_uiwindow/event_detail_page/content/event_tab_group/event_tab_status/have_event_status/rank_rewards_root/rank_list_root";
            game.WaitUntil(() => RowTexts(game, LIST, "item", "rank_desc").Count == 2);
            Assert.Equal(new[] { "Rank 1", "Ranks 2-10" }, RowTexts(game, LIST, "item", "rank_desc"));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void TheForgesFiltersKeepPart402AndADragonboneHelm()
    {
        // A Dragonbone Helm (equip_equipment 1101, of soul type 20: equip_soul 201's buff) forged
        // beside the Iron Helm; two parts 402.
        string helm = "{\"id\": 1101, \"lv\": 1, \"end_time\": 0, \"get_time\": 200, \"status\": 0, \"pos\": 0, \"effect_time\": 0, \"crystal\": [-1, -1, -1, -1], \"buff\": {}, \"base_buff\": {}, \"mistery_buff\": {}}";
        // Two tables are edited at start: equipment 90002 is added beside the shipped 90001, and
        // fragment 402's count is set to 2.
        using (Harness game = Start(Shipped("svr_equip", t => t["90002"] = JsonNode.Parse(helm)), Shipped("svr_fragment", t => t["402"] = 2)))
        {
            OpenForge(game);
            Open(game, "Forge_uiwindow/inventory_grid/equipment_info_root", "ForgePack");
            const string PACK = "forge_pack_page/content/equip_pack_tab_status/equip_pack_list_panel/equip_pack_list_root/";
            // Waiting on row 90001 makes sure the pack list is filled before the filter label and
            // the new row are read.
            game.WaitUntil(() => game.Labels("ForgePack").ContainsKey(PACK + "90001_d_equip_pack_item/has_equip_status/name_desc"));
            Assert.Equal("All equipment", game.Labels("ForgePack")["forge_pack_page/scroll_filter_root/filter_status_desc"]);
            Assert.Equal("1101-1101-Dragonbone Helm", game.Labels("ForgePack")[PACK + "90002_d_equip_pack_item/has_equip_status/name_desc"]);
            game.Tap("ForgePack_uiwindow/forge_pack_back_btn");
            // ForgePack must be closed before the fragment window is opened from the same forge.
            game.WaitUntil(() => !game.IsOpen("ForgePack"));
            Open(game, "Forge_uiwindow/inventory_grid/fragment_info_root", "ForgeMatter");
            const string PART = "soul_parts_page/soul_parts_group/parts_status/parts_list_panel/parts_list_root/402_d_soul_part_mat_item/status_root/mat_root/num_desc";
            game.WaitUntil(() => game.Labels("ForgeMatter").ContainsKey(PART));
            // The part's count shows the fragment table's 2.
            Assert.Equal("2", game.Labels("ForgeMatter")[PART]);
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void JoiningAnAllianceCountsItsChannelsUnreadMessages()
    {
        // The untouched shipped player, parsed once here, later serves as the join's answer that
        // puts the player in alliance 101.
        JsonNode player = JsonNode.Parse(Shipped("svr_player", t => { }).Item2);
        // In no alliance, the channel list without the alliance's channel.
        using (Harness game = Start(Shipped("svr_player", t => { t["aid"] = 0; t["alpos"] = 0; }), Shipped("svr_channel_list", t => t.AsArray().RemoveAt(1))))
        {
            Open(game, "AllianceRecommend", () => game.Tap("MainMetro_uiwindow/main_alliance_btn"));
            const string ROW = "AllianceRecommend_uiwindow/recommend_alliance_page/recommend_list_panel/recommend_list_root/102_d_alliance_recommend_item";
            game.WaitUntil(() => game.Shows(ROW));
            // The join's answer: the player in alliance 101; the channel list's answer: its channel
            // with a message after the join.
            long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            // Both tables are swapped before the join is tapped, so the answers the join and the
            // channel request get already hold the new data.
            game.SetTable("svr_player", player.ToJsonString());
            // newest_msg_time is set to (now + 600) seconds times 1,000,000; for example, now =
            // 1,000 gives 1,600,000,000, ten minutes after the join.
            game.SetTable("svr_channel_list", Shipped("svr_channel_list", t => t[1]["newest_msg_time"] = (now + 600) * 1000000).Item2);
            game.Tap(ROW + "/alliance_recommend_select_click");
            game.Tap("AllianceRecommend_uiwindow/join_alliance_btn");
            // The channel list must be requested after the join for the alliance channel's unread
            // count to be computed.
            Request(game, "chat_channel_list_get");
            // GetValueOrDefault yields null while the badge label does not exist yet, so the wait
            // keeps polling instead of throwing.
            game.WaitUntil(() => game.Labels("Main").GetValueOrDefault("chat_root/main_chat_alliance_btn/num_tip/num_lb") == "1");
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void AHelpAskedLeavesTheQueuesSpeedUp()
    {
        // The farm's upgrade to level 4, 20 minutes to go, no help asked yet, and the castle's to
        // level 6, 50 minutes to go.
        long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        // Actions(help) builds both queue entries. basic[7] holds the start (now - 60), basic[8]
        // the duration and basic[9] the end. For 9001 that is 1260 = 60 + 1200, ending at now +
        // 1200; for 9002 it is 3060 = 60 + 3000, ending at now + 3000. help goes to basic[12] of
        // 9001 only; 9002's is always 5.
        string Actions(int help) => "{\"9001\":{\"basic\":[9001,10001,1000100,0,0,1000100,0," + (now - 60) + ",1260," + (now + 1200) + ",1,0," + help + ",0,0,1,0,1,1,1,1,1,1],"
            + "\"name_info\":{\"source\":[\"\",\"\",\"\",\"\"],\"target\":[\"\",\"\",\"\",\"\"]},\"param\":{\"pos\":420056,\"id\":11,\"target_lv\":4}},"
            + "\"9002\":{\"basic\":[9002,10001,1000100,0,0,1000100,0," + (now - 60) + ",3060," + (now + 3000) + ",1,0,5,0,0,1,0,1,1,1,1,1,1],"
            + "\"name_info\":{\"source\":[\"\",\"\",\"\",\"\"],\"target\":[\"\",\"\",\"\",\"\"]},\"param\":{\"pos\":480048,\"id\":0,\"target_lv\":6}}}";
        using (Harness game = Start(("svr_action_list", Actions(0))))
        {
            const string QUEUE = "Main_uiwindow/action_queue_root/action_list_root/9001_d_queue_item/";
            game.WaitUntil(() => game.Shows(QUEUE + "help_type"));
            // The answer carries the player's actions as the server holds them once the help is
            // asked: the farm's with its help.
            game.SetTable("svr_action_list", Actions(5));
            game.Tap(QUEUE + "help_type");
            Assert.Equal("9001", Request(game, "alliance_help_ask")["key0"]);
            game.WaitUntil(() => game.Shows(QUEUE + "speed_up_type"));
            Assert.False(game.Shows(QUEUE + "help_type"));
            // Labels keys are relative to the window, so the window prefix is cut. The end is now
            // + 1200, and a few seconds may pass before the read, so the time must lie between
            // 00:19:00 and 00:20:00.
            Assert.Matches("^00:(19:[0-5][0-9]|20:00)$", game.Labels("Main")[QUEUE.Substring("Main_uiwindow/".Length) + "time_lb"]);
            // 9002 already held help 5 from the start, so it shows speed-up as well.
            Assert.True(game.Shows(QUEUE.Replace("9001", "9002") + "speed_up_type"));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void BrennansWatchHoldsACapturedDragonAndItsCaptureButtonOpensThePrison()
    {
        using (Harness game = Start())
        {
            OpenTile(game, 96, 100);
            Assert.False(game.Shows("WorldmapTile_uiwindow/player_city_page/no_capture_dragon_status"));
            Open(game, "WorldmapTile_uiwindow/player_city_page/has_capture_dragon_status/unfriend_join_city_status/capture_btn", "Prison");
            Dictionary<string, string> keys = Request(game, "prison_info");
            // The two keys of prison_info are checked together as one pair.
            Assert.Equal(("20002", "960100"), (keys["key0"], keys["key1"]));
            game.WaitUntil(() => game.Labels("Prison").ContainsKey("hero_brief_list_root/item/has_ransom_status/hero_name_level_desc"));
            // The prison's list must show the captured dragon with its level.
            Assert.Equal("Frost Lv.9", game.Labels("Prison")["hero_brief_list_root/item/has_ransom_status/hero_name_level_desc"]);
            Assert.Empty(game.Exceptions);
        }
    }
}
