/*
 * Checks, window by window, that text labels, table rows and server answers reach the screen,
 * starting each test from the program's start through JobSteps. Start takes table overrides, often
 * built by Shipped, which edits one field of a shipped table and gives a name and text pair whose
 * Item2 the SetTable calls take. Tests that depend on an answer call SetTable before tapping the
 * button whose request returns it, then Request waits for that request. Helpers of other test
 * classes open buildings, the event list and the forge's themes. Each test ends by asserting that
 * no exceptions were logged.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;
using static JobSteps;

/// <summary>
/// The texts, tables and answers that the jobs still read, by window: doc_label's rows,
/// game_item's categories, the VIP quests' names, the ended event's row, the answers' tables
/// (commands.json, the TABLE:KEY files of the rally's detail, the help given and the scroll
/// bought), svr_channel_list, game_donate_precept, game_buff_type and the rows that now match the code's reading
/// (the help's building, the day's loyalty, Brennan's alliance and kills).
/// </summary>
public class DataFiveJobsTests
{
    [Fact]
    public void TheShopsTabsListTheirOwnItemsAndAChestsUseButtonItsText()
    {
        // One material chest in the bag.
        using (Harness game = Start(Shipped("svr_bag", t => t["item_list"]["2001"] = 1)))
        {
            Open(game, "Shop", () => game.Tap("MainMetro_uiwindow/main_items_btn"));
            const string ROWS = "Shop_uiwindow/items_list_page/normal_item_list_tab/normal_item_list_panel/items_normal_list_root/";
            // game_item's a1: the food, wood and stone 3, the war horn and the dragon's items 2,
            // the speed-ups 1 (and the teleport and the lord's exp 0).
            game.Tap("Shop_uiwindow/resource_group_btn");
            // The resource tab lists food item 300.
            game.WaitUntil(() => game.Shows(ROWS + "300_d_normal_item"));
            // It also lists 320, but not the speed-up 200.
            Assert.True(game.Shows(ROWS + "320_d_normal_item") && !game.Shows(ROWS + "200_d_normal_item"));
            game.Tap("Shop_uiwindow/combat_group_btn");
            game.WaitUntil(() => game.Shows(ROWS + "601_d_normal_item"));
            // The combat tab lists 601 and 1024 but no longer the resource item 300, so each tab
            // holds only its own category's items.
            Assert.True(game.Shows(ROWS + "1024_d_normal_item") && !game.Shows(ROWS + "300_d_normal_item"));
            game.Tap("Shop_uiwindow/speedup_group_btn");
            game.WaitUntil(() => game.Shows(ROWS + "200_d_normal_item"));
            // Rows 0, 501 and 1030 must all be absent from the speed-up tab.
            Assert.False(game.Shows(ROWS + "0_d_normal_item") || game.Shows(ROWS + "501_d_normal_item") || game.Shows(ROWS + "1030_d_normal_item"));
            // The own chest's use button (doc_label 26014).
            game.Tap("Shop_uiwindow/my_item_group_btn");
            // The own-items group first, then its chest tab, whose row 2001 is the chest added to
            // the bag.
            game.Tap("Shop_uiwindow/chest_group_btn");
            const string USE = "items_list_page/my_chest_item_list_tab/my_chest_item_list_panel/items_my_chest_list_root/2001_d_chest_item/can_use_status/use_root/use_btn/use_button_desc";
            // The key appears only once the chest's use button is laid out in its can_use_status.
            game.WaitUntil(() => game.Labels("Shop").ContainsKey(USE));
            Assert.Equal("Use", game.Labels("Shop")[USE]);
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void AReinforcementShowsTheCitysReinforcementsAndLimit()
    {
        // A member of Brennan's alliance (102, svr_map_new), reinforcing his city.
        using (Harness game = Start(Shipped("svr_player", t => t["aid"] = 102)))
        {
            // OpenTile opens the world map tile at 98,100, the city being reinforced.
            OpenTile(game, 98, 100);
            Open(game, "MarchSelect", () => game.Tap("WorldmapTile_uiwindow/player_city_page/no_capture_dragon_status/member_city_status/reinforce_btn"));
            const string DESC = "select_troops_page/reinforce_tab_status/reinforce_troops_desc";
            game.WaitUntil(() => game.Labels("MarchSelect").ContainsKey(DESC));
            // Checks the shape, not the numbers: "Reinforcements:" then two numbers that may hold
            // thousands separators, for example "Reinforcements:0/1,000".
            Assert.Matches("^Reinforcements:[0-9,]+/[0-9,]+$", game.Labels("MarchSelect")[DESC]);
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void ADragonSkillShowsTheSkillItRequires()
    {
        // A dragon of level 3 with 700 exp under a level limit of 10 (buff 195): its upgrade pops
        // at the start, and its claim opens the skill tree.
        JsonNode dragon = JsonNode.Parse("{\"name\": \"Cinder\", \"lv\": 3, \"exp\": 700, \"avatar\": 1, \"dragon_image\": 0, \"status\": 0, \"plan_id\": 1, \"energy\": 80, \"next_recovery_time\": 0, \"action_id\": 0, \"equip\": {}}");
        // Two overrides: svr_player gets has_dragon 1 and the dragon, and entry 195 of svr_buff is
        // set to 10.
        using (Harness game = Start(Shipped("svr_player", t => { t["has_dragon"] = 1; t["dragon"] = dragon.DeepClone(); }), Shipped("svr_buff", t => t[195] = 10)))
        {
            // The upgrade window opens by itself at the start, with no tap.
            game.WaitUntil(() => game.IsOpen("DragonUpgrade"));
            dragon["lv"] = 4;
            // The level-up's answer carries the dragon at level 4; the pair's Item2 is the table
            // text.
            game.SetTable("svr_player", Shipped("svr_player", t => { t["has_dragon"] = 1; t["dragon"] = dragon.DeepClone(); }).Item2);
            game.Tap("DragonUpgrade_uiwindow/fenpei_btn");
            // Request waits for the level-up request before the skill window is awaited.
            Request(game, "dragon_level_up_multiple");
            game.WaitUntil(() => game.IsOpen("DragonSkill"));
            // Scaled Hide (302) asks for a dragon skill's level, Flame Breath's (301) at 1 (doc_label
            // 47226, doc_rewards 21).
            Open(game, "HeroSkillAdd", () => game.Tap("DragonSkill_uiwindow/hero_skill_tree_scroll_view/tech_item_root/1_d_tech_item"));
            const string NEED = "skill_unlock_tab/skill_unlock_lb/0_d_need_lb/not_have_lb";
            game.WaitUntil(() => game.Labels("HeroSkillAdd").ContainsKey(NEED));
            // The label adds how many levels are still missing, here "(1 more)".
            Assert.Equal("Requires Dragon Skill Level (1 more)", game.Labels("HeroSkillAdd")[NEED]);
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void TheResearchTreeNamesTheLastResearch()
    {
        // Drill Yard (research 0) researched to level 2 for 20 minutes more.
        long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        // Built by hand: begin now − 600, duration 1800, end now + 1200 (600 + 1200 = 1800), type
        // 3, with param naming research 0 at target level 2.
        string actions = "{\"9002\":{\"basic\":[9002,10001,1000100,0,0,1000100,0," + (now - 600) + ",1800," + (now + 1200) + ",3,0,1,0,0,1,0,1,1,1,1,1,1],"
            + "\"name_info\":{\"source\":[\"\",\"\",\"\",\"\"],\"target\":[\"\",\"\",\"\",\"\"]},\"param\":{\"id\":0,\"target_lv\":2}}}";
        using (Harness game = Start(("svr_action_list", actions)))
        {
            // TroopsJobsTests.OpenBuilding opens the research building at position 500060.
            TroopsJobsTests.OpenBuilding(game, 500060, "Research", "Research");
            game.Tap("Research_uiwindow/research_list_page/research_list_panel/research_list_root/1_d_research_list_item");
            // The Military tree names it (doc_label 18043).
            const string LAST = "research_tree_page/tree_tab_root/tech_tree_scroll_view/1_d_tech_tree_root/last_operate_research_status/last_operate_research_desc";
            game.WaitUntil(() => game.Labels("Research").ContainsKey(LAST));
            // The pattern allows any text between the prefix and the research's name.
            Assert.Matches("^Last researched: .*Drill Yard$", game.Labels("Research")[LAST]);
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void ARallysDetailShowsItsLeaderTargetAndTroops()
    {
        using (Harness game = Start())
        {
            // A rally on Brennan's city (its answer adds the rally 4101 to the alliance's actions).
            OpenSentRally(game);
            const string ROW = "RallyWar_uiwindow/war_page/war_tab_group/attack_tab_status/have_war_status/attack_dyn_list_panel/attack_list_root/0_d_4101_d_attack_list_item";
            // The row's name ends with 4101, the rally's id.
            game.WaitUntil(() => game.Shows(ROW));
            // The rally's detail: rally_war_info's answer (svr_rally_war_info_4101).
            game.Tap(ROW);
            game.WaitUntil(() => game.Labels("RallyWar").ContainsKey("war_detail_page/attacker_title_root/title_desc"));
            Dictionary<string, string> labels = game.Labels("RallyWar");
            Assert.Equal("[SOK]Aldric's Rally", labels["war_detail_page/attacker_title_root/title_desc"]);
            Assert.Equal("Target: Brennan's Hold", labels["war_detail_page/city_info_root/city_name_desc"]);
            // Each assist slot's label shows the troops it holds.
            Assert.Equal("Troops: 200", labels["war_detail_page/assist_list_panel/assist_list_root/0_d_4101_d_assist_list_item/slot_status_root/occupy_status/status_root/rallied_status/num_desc"]);
            // The leader's own rally, which can't be sped up, offers its cancel button labelled
            // Disband.
            Assert.Equal("Disband", labels["war_detail_page/speedup_status_root/cannot_speedup_rallywar_tab_status/can_cancel_status/cancel_btn/label"]);
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void TheAlliancesHelpPageHelpsAndItsRequestPageListsTheRequest()
    {
        using (Harness game = Start())
        {
            OpenAlliance(game);
            // Cedric's castle to level 6 (svr_al_action_list 4001), the day's loyalty of
            // game_basic 3.
            const string ROW = "alliance_help_page/help_list_status_root/have_alliance_help_tab/have_alliance_help_list_panel/have_alliance_help_list_root/4001_d_alliance_help_item/";
            game.Tap("Alliance_uiwindow/alliance_main_page/alliance_normal_root/alliance_help_list_item");
            game.WaitUntil(() => game.Labels("Alliance").ContainsKey(ROW + "help_info"));
            Dictionary<string, string> labels = game.Labels("Alliance");
            // Title and loyalty are compared as one tuple, so a mismatch shows both.
            Assert.Equal(("Alliance Help", "Loyalty today: 0/1,000"), (labels["alliance_help_page/alliance_help_page_title"], labels["alliance_help_page/loyalty_lb"]));
            Assert.Equal(("Upgrade Castle to Lv.6", "Help: 1/5"), (labels[ROW + "help_info"], labels[ROW + "progress_bar/count_desc"]));
            // Helping all: the answer's actions (svr_al_action_list_4001) leave none to help.
            game.Tap("Alliance_uiwindow/alliance_help_page/help_all_btn_status_root/can_help_all_btn_status/Help_all_btn");
            // Help all sends alliance_help_all with key0 4001, the one action to help.
            Assert.Equal("4001", Request(game, "alliance_help_all")["key0"]);
            game.Wait(0.5f);
            // AllianceBack leaves the help page; opening it again rebuilds the list from the
            // answer's actions, where 4001 is gone.
            AllianceBack(game, "alliance_help_page");
            game.Tap("Alliance_uiwindow/alliance_main_page/alliance_normal_root/alliance_help_list_item");
            game.WaitUntil(() => game.Shows("Alliance_uiwindow/alliance_help_page"));
            // ROW was built as a label key, so Shows needs the window's root in front of it.
            Assert.False(game.Shows("Alliance_uiwindow/" + ROW));

            // The join requests (alliance_apply_get's svr_al_request_list), from the management page.
            AllianceBack(game, "alliance_help_page");
            game.Tap("Alliance_uiwindow/alliance_main_page/manage_btn");
            game.WaitUntil(() => game.Shows("Alliance_uiwindow/alliance_management_page/manage_status_root/chancellor_people_in_alliance_tab/alliance_request_btn"));
            game.Tap("Alliance_uiwindow/alliance_management_page/manage_status_root/chancellor_people_in_alliance_tab/alliance_request_btn");
            // The request row's name joins the applicant's id and name.
            const string REQUEST = "request_page/request_list_panel/request_list_root/10006_d_Fenna_d_alliance_apply_item/";
            game.WaitUntil(() => game.Labels("Alliance").ContainsKey(REQUEST + "force_desc"));
            labels = game.Labels("Alliance");
            Assert.Equal(("Join Requests", "Fenna", "8,200"), (labels["request_page/request_page_title"], labels[REQUEST + "name_desc"], labels[REQUEST + "force_desc"]));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void LeavingTheAllianceAsksAndLeaves()
    {
        // A member (position 2): one question, then the leave.
        using (Harness game = Start(Shipped("svr_player", t => t["alpos"] = 2)))
        {
            OpenAlliance(game);
            game.Tap("Alliance_uiwindow/alliance_main_page/manage_btn");
            game.WaitUntil(() => game.Shows("Alliance_uiwindow/alliance_management_page/leave_alliance_btn"));
            Open(game, "PromptInfo", () => game.Tap("Alliance_uiwindow/alliance_management_page/leave_alliance_btn"));
            Dictionary<string, string> labels = game.Labels("PromptInfo");
            Assert.Equal(("Leave Alliance", "Leave your alliance?", "Leave"), (labels["pop_window_frame/window_title_desc"], labels["base_info_root/info_desc"], labels["blue_suggest_ok_tab_status/right_btn"]));
            // The answer's svr_player: in no alliance.
            game.SetTable("svr_player", Shipped("svr_player", t => { t["aid"] = 0; t["alpos"] = 0; t["alname"] = ""; t["al_nick_name"] = ""; }).Item2);
            game.Tap("PromptInfo_uiwindow/blue_suggest_ok_tab_status/right_btn");
            Request(game, "alliance_leave");
            // Main counts no more the alliance's help.
            game.WaitUntil(() => !game.Labels("Main").ContainsKey("main_help_btn/num_tip/num_lb"));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void TheChancellorsLeaveAsksASecondTime()
    {
        using (Harness game = Start())
        {
            OpenAlliance(game);
            game.Tap("Alliance_uiwindow/alliance_main_page/manage_btn");
            game.WaitUntil(() => game.Shows("Alliance_uiwindow/alliance_management_page/leave_alliance_btn"));
            Open(game, "PromptInfo", () => game.Tap("Alliance_uiwindow/alliance_management_page/leave_alliance_btn"));
            game.Tap("PromptInfo_uiwindow/blue_suggest_ok_tab_status/right_btn");
            // Confirming the first question doesn't leave; a second prompt opens whose text starts
            // with "You are the chancellor". GetValueOrDefault with "" keeps the condition false
            // rather than failing while the label is absent.
            game.WaitUntil(() => game.IsOpen("PromptInfo") && game.Labels("PromptInfo").GetValueOrDefault("base_info_root/info_desc", "").StartsWith("You are the chancellor"));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void TheAlliancesFriendsTabAndAssistanceRequestFollowTheirAnswers()
    {
        // now is read before the start and becomes the time of the player's own assist request in
        // the answer below.
        long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        using (Harness game = Start())
        {
            OpenAlliance(game);
            // The friendly alliances (alliance_relation_get's svr_al_relation_list and svr_al_relation).
            Open(game, "AllianceListInfo", () => game.Tap("Alliance_uiwindow/alliance_main_page/al_list_btn"));
            const string ROW = "member_tab_root/member_tab/member_list_panel/member_list_root/0_d_alliacne_info_item/";
            // The list opens on its first tab; the first row's leader label tells which list is
            // loaded, so switching to the friendly tab must change it.
            game.WaitUntil(() => game.Labels("AllianceListInfo").GetValueOrDefault(ROW + "chancellor_desc") == "Leader: Dagny");
            game.Tap("AllianceListInfo_uiwindow/friendly_tab_btn");
            game.WaitUntil(() => game.Labels("AllianceListInfo").GetValueOrDefault(ROW + "chancellor_desc") == "Leader: Edric");
            game.Tap("AllianceListInfo_uiwindow/back_btn");
            // Waits for the list window to close before tapping the alliance window again.
            game.WaitUntil(() => !game.IsOpen("AllianceListInfo"));

            // The assistance request: its answer's svr_al_assist holds the player's own, sent now.
            Open(game, "AllianceAssistance", () => game.Tap("Alliance_uiwindow/alliance_main_page/alliance_normal_root/alliance_request_list_item"));
            // Waits for the requirement list's row before switching to the request tab.
            game.WaitUntil(() => game.Shows("AllianceAssistance_uiwindow/page_tab_root/requirement_page_tab/requirement_list_panel/requirement_list_root/1000102_d_2_d_1_d_transport_item"));
            game.Tap("AllianceAssistance_uiwindow/request_tab_btn");
            game.Type("AllianceAssistance_uiwindow/page_tab_root/request_page_tab/request_scroll_view/status_root/can_send_status/resource_item[1]/1_d_resource_item/input", "30");
            // The answer's self entry is the player's own request with time now, so after it the
            // page shows can_not_send_request_status in place of the send form.
            game.SetTable("svr_al_assist", Shipped("svr_al_assist", t => t["self"] = JsonNode.Parse("{\"id\": 9002, \"uid\": 10001, \"type\": 0, \"uname\": \"Aldric\", \"city_pos\": 1000100, \"time\": " + now
                + ", \"sid\": 1, \"lack\": [0, 30000, 0, 0, 0], \"need\": [0, 30000, 0, 0, 0]}")).Item2);
            game.Tap("AllianceAssistance_uiwindow/request_page_footer_root/send_btn");
            Request(game, "alliance_assist_ask");
            game.WaitUntil(() => game.Shows("AllianceAssistance_uiwindow/page_tab_root/request_page_tab/request_scroll_view/status_root/can_not_send_request_status"));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void TheVipQuestsShowTheirNames()
    {
        // VIP in force, with two VIP quests of levels 1 and 2 (doc_vip_quest).
        long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        // vip_etime a day ahead (86400 s) keeps VIP in force for the whole test.
        using (Harness game = Start(Shipped("svr_player", t => t["vip_etime"] = now + 86400),
            Shipped("svr_time_quest_new", t => t["vip"] = JsonNode.Parse("{\"refresh_time\": 4102444800, \"quest_list\": [[0, 0, 0, 1, 1, [[0, 200, 1]]], [0, 0, 0, 1, 2, [[0, 300, 2]]]]}"))))
        {
            Open(game, "Quest", () => game.Tap("MainMetro_uiwindow/main_quests_btn"));
            game.Tap("Quest_uiwindow/quest_list_page/vip_tab_btn");
            // Waits for one quest's name, then checks that the other is present too.
            game.WaitUntil(() => game.Labels("Quest").ContainsValue("Royal Errand"));
            Assert.Contains("Noble Hunt", game.Labels("Quest").Values);
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void TheEndedHardEventOpensItsDetail()
    {
        // EventsJobsTests.StartAtEventList starts the game with the event list open; EventRows is
        // the prefix of its rows.
        using (Harness game = EventsJobsTests.StartAtEventList())
        {
            // The ended hard event's row (svr_event_list 1): its detail, with no event running.
            game.Tap("Event_uiwindow/" + EventsJobsTests.EventRows + "1_d_event_list_item/normal_event_status");
            // Waits until the detail's text is the no-event message, which also proves the detail
            // opened.
            game.WaitUntil(() => game.Labels("Event").GetValueOrDefault("event_detail_page/content/event_tab_group/event_tab_status/no_event_status/info_desc") == "No hard event is running now.");
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void MainsChatCountsTheUnreadMessages()
    {
        using (Harness game = Start())
        {
            // svr_channel_list: one unread of the kingdom, one of the alliance.
            game.WaitUntil(() => game.Labels("Main").ContainsKey("chat_root/main_chat_alliance_btn/num_tip/num_lb"));
            Dictionary<string, string> labels = game.Labels("Main");
            Assert.Equal(("1", "1"), (labels["chat_root/main_chat_world_btn/num_tip/num_lb"], labels["chat_root/main_chat_alliance_btn/num_tip/num_lb"]));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void ABoughtScrollsGemsLeaveMain()
    {
        using (Harness game = Start())
        {
            // Opens the scroll store's themes; this Open taps the given path and waits for the
            // named window.
            ForgeScrollsDesignJobsTests.OpenThemes(game);
            Open(game, "ForgeScrollsStore_uiwindow/theme_list_root/1_d_theme_list_item", "ForgeScrollsDesign");
            const string GET = "ForgeScrollsDesign_uiwindow/scrolls_equip_list_root/1101_d_scrolls_equip_item/equip_base_root/can_get_status/get_scrolls_btn";
            // Waits until the scroll shows none owned, so the get button belongs to a scroll still
            // to be bought.
            game.WaitUntil(() => game.Labels("ForgeScrollsDesign").GetValueOrDefault("scrolls_equip_list_root/1101_d_scrolls_equip_item/equip_base_root/own_num_desc") == "Own: 0");
            game.Tap(GET);
            Request(game, "buy_scroll_new");
            // svr_login_1101: 500 gems less the scroll's 200.
            game.WaitUntil(() => game.Labels("Main")["gems_lb"] == "300");
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void TheConsulatesRecallEmptiesItsList()
    {
        // Starts with TroopsJobsTests.Reinforcement's override, a reinforcement camped in the
        // city.
        using (Harness game = Start(TroopsJobsTests.Reinforcement()))
        {
            // Brenna's reinforcement recalled: the answer's svr_p_action_list without it.
            TroopsJobsTests.OpenBuilding(game, 520052, "Allies", "Consulate");
            game.Tap("Consulate_uiwindow/consulate_page/have_encamped_troops_tab/have_encamped_troops_list_panel/have_encamped_troops_list_root/0_d_troop_item");
            game.WaitUntil(() => game.Shows("Consulate_uiwindow/encamped_troops_details_page"));
            // The recall asks for confirmation in the Error window; the table is emptied before
            // its OK, so the recall's answer returns no actions.
            Open(game, "Error", () => game.Tap("Consulate_uiwindow/encamped_troops_details_page/recall_btn"));
            game.SetTable("svr_p_action_list", "{}");
            game.Tap("Error_uiwindow/two_button_status/ok_btn");
            Request(game, "consulate_reinforce_return");
            // With no actions, the page shows its no-troops tab.
            game.WaitUntil(() => game.Shows("Consulate_uiwindow/consulate_page/no_encamped_troops_tab"));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void AGemSpeedUpLeavesItsGemsOnMain()
    {
        // The farm's upgrade to level 4, 20 minutes to go.
        long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        // Begin now − 60, duration 1260, end now + 1200, since 60 + 1200 = 1260.
        string actions = "{\"9001\":{\"basic\":[9001,10001,1000100,0,0,1000100,0," + (now - 60) + ",1260," + (now + 1200) + ",1,0,1,0,0,1,0,1,1,1,1,1,1],"
            + "\"name_info\":{\"source\":[\"\",\"\",\"\",\"\"],\"target\":[\"\",\"\",\"\",\"\"]},\"param\":{\"pos\":420056,\"id\":11,\"target_lv\":4}}}";
        using (Harness game = Start(("svr_action_list", actions)))
        {
            const string QUEUE = "Main_uiwindow/action_queue_root/action_list_root/9001_d_queue_item";
            game.WaitUntil(() => game.Shows(QUEUE));
            Open(game, "SpeedUp", () => game.Tap(QUEUE + "/speed_up_type"));
            // The answer: the actions without it, the gems less its price.
            game.SetTable("svr_action_list", "{}");
            game.SetTable("svr_login", Shipped("svr_login", t => t["gem"] = 480).Item2);
            game.Tap("SpeedUp_uiwindow/instant_btn");
            Request(game, "gem_speed_up");
            // Both are checked in one condition: the gems from the new svr_login and the queue row
            // gone.
            game.WaitUntil(() => game.Labels("Main")["gems_lb"] == "480" && !game.Shows(QUEUE));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void BrennansProfileShowsTheAllianceAndKillsOfHisTile()
    {
        using (Harness game = Start())
        {
            OpenTile(game, 98, 100);
            game.Tap("WorldmapTile_uiwindow/player_city_page/profile_btn");
            // Waits for the alliance label too, since the window can open before the profile's
            // data arrives.
            game.WaitUntil(() => game.IsOpen("PlayerInfo") && game.Labels("PlayerInfo").ContainsKey("basic_info/alliance_desc"));
            Dictionary<string, string> labels = game.Labels("PlayerInfo");
            Assert.Equal(("Alliance: Iron Wolf Fangs", "Position: Member"), (labels["basic_info/alliance_desc"], labels["basic_info/pos_desc"]));
            // The tile's player has no kills, so the count reads 0.
            Assert.Equal("0", labels["info_root/kills_count_info/king_kill_desc"]);
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void TheBuffWindowFindsTheDonatePrecepts()
    {
        using (Harness game = Start())
        {
            Open(game, "Buff", () => game.Tap("Main_uiwindow/buff_info_btn"));
            game.WaitUntil(() => game.Labels("Buff").Keys.Any(k => k.StartsWith("buff_list_page/buff_list_panel/buff_list_root/44_d_")));
            // The game's log must not hold the failure message written when a donate precept
            // lookup fails.
            Assert.DoesNotContain("TryGetDonatePreceptById Fail!", game.Log);
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void TheForgesPartsPageFiltersByTheBuffTypes()
    {
        using (Harness game = Start())
        {
            // game_buff_type's type 0, which part 401's buff 44 has (game_buff_func_info a8): the
            // page's all-selected filter keeps the part, whose details list the buff under their title.
            const string ROW = "ForgeMatter_uiwindow/soul_parts_page/soul_parts_group/parts_status/parts_list_panel/parts_list_root/401_d_soul_part_mat_item";
            // OpenForge opens the forge window; the next Open taps its fragment info and waits for
            // ForgeMatter.
            OpenForge(game);
            Open(game, "Forge_uiwindow/inventory_grid/fragment_info_root", "ForgeMatter");
            game.WaitUntil(() => game.Shows(ROW));
            // The filter's buff type lookup must not have failed while the page was built.
            Assert.DoesNotContain("GetBuffTypeList Fail!", game.Log);
            Open(game, ROW, "ForgeMatterDetails");
            Dictionary<string, string> labels = game.Labels("ForgeMatterDetails");
            Assert.Equal(("Boosts", "March Queue"), (labels["matter_buff_root/matter_buff_title/boost_lb"], labels["matter_buff_root/matter_buff_item/name_desc"]));
            // Only the end of the title's path is fixed, so the label is found by its key's
            // ending; First throws if no key ends that way.
            Assert.Equal("Part", labels.First(label => label.Key.EndsWith("matter_title_desc")).Value);
            Assert.Empty(game.Exceptions);
        }
    }
}
