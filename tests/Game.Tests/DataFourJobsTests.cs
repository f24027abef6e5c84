/*
 * Drives the running game through a Harness and checks that windows show the texts, tables and
 * answers that come from the JSON tables under stubs/GameServer/data. Each test starts a game,
 * sometimes with some tables replaced at start, then taps along UI paths and asserts on label
 * texts keyed by their path under the window. Shipped and With build the table text. The
 * statically imported JobSteps helpers, such as Start, Open, Request and OpenTile, and helpers
 * taken from EventsJobsTests and TroopsJobsTests, do the navigation. Where a request's answer
 * matters, the table is swapped with SetTable before the tap that sends the request, and every
 * test ends by asserting that game.Exceptions stayed empty.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;
using static JobSteps;

/// <summary>
/// The texts, tables and answers that the jobs still read, as the program opens the
/// windows: doc_label's and doc_help's rows, game_basic's free time and ransom factor, VIP's
/// stages, the answers' tables (commands.json), the alliance quests' names, the knight hall and
/// the alliance assistance's row.
/// </summary>
public class DataFourJobsTests
{
    /// <summary>
    /// Reads the whole file text of a table, so the tests see the same rows the game is fed by
    /// default. A table name with no file throws FileNotFoundException from File.ReadAllText.
    /// </summary>
    static string Shipped(string table) => File.ReadAllText(Path.Combine(Harness.Root, "stubs", "GameServer", "data", table + ".json"));

    /// <summary>The shipped table with the fields given.</summary>
    static string With(string table, params (string key, object value)[] fields)
    {
        // Works on a parsed copy of the shipped text, so the file itself never changes. Each field
        // overwrites the key of that name, or adds it if it is absent.
        JSONObject json = new JSONObject(Shipped(table));
        foreach (var field in fields)
        {
            // Dispatch is by runtime type. Any value that is neither a string nor a JSONObject is
            // unboxed to int, so ("vip_level", 3) takes the last branch, and a boxed long or
            // double would throw InvalidCastException.
            if (field.value is string text) json.SetField(field.key, text);
            else if (field.value is JSONObject node) json.SetField(field.key, node);
            else json.SetField(field.key, (int)field.value);
        }
        // Returns serialized text, so any later change to a JSONObject passed in does not reach
        // the string returned. The dragon test relies on this when it reuses its dragon node.
        return json.ToString();
    }

    /// <summary>The castle's popup, then its skins button.</summary>
    static void OpenCastleSkins(Harness game)
    {
        // The block at 480048 opens BuildingBlockPop. The test then pauses a fixed 0.6 seconds
        // before tapping the function button that Open waits on to show CastleChangeSkin.
        game.Tap("FreeMap_scene/map_obj_root/480048_d_place/scale_root/block_mesh_collider");
        game.WaitUntil(() => game.IsOpen("BuildingBlockPop"));
        game.Wait(0.6f);
        Open(game, "CastleChangeSkin", () => game.Tap("BuildingBlockPop_uiwindow/function_5_root/root_3/function_status/building_function_2_btn"));
    }

    [Fact]
    public void TheKnightHallInTheTownListsTheKnights()
    {
        using (Harness game = Start())
        {
            // The town's knight hall (game_building 33) at 40,48; its button names KnightHall (a13).
            game.Tap("FreeMap_scene/map_obj_root/400048_d_place/scale_root/block_mesh_collider");
            // Waiting for the "Knights" label as well as the popup makes sure the popup's buttons
            // hold the knight hall's functions before the button is tapped.
            game.WaitUntil(() => game.IsOpen("BuildingBlockPop") && game.Labels("BuildingBlockPop").ContainsValue("Knights"));
            Open(game, "KnightHall", () => game.Tap("BuildingBlockPop_uiwindow/function_4_root/root_2/function_status/building_function_1_btn"));
            // svr_knight_list's two knights, the more exp first (game_knight_exp, doc_knight).
            const string ROOT = "KnightHall_uiwindow/hero_list_panel/hero_list_root/";
            // Both rows must be shown: row 1 for the knight with more exp, and row 0 for the
            // other.
            Assert.True(game.Shows(ROOT + "1_d_hero_list_item") && game.Shows(ROOT + "0_d_hero_list_item"));
            Dictionary<string, string> labels = game.Labels("KnightHall");
            // The two names are compared as one tuple, so a failure reports both texts at once.
            // Row 1 is expected to be Elin and row 0 Gareth.
            Assert.Equal(("Lv.1 1-Elin", "Lv.1 0-Gareth"), (labels["hero_list_panel/hero_list_root/1_d_hero_list_item/hero_name_desc"], labels["hero_list_panel/hero_list_root/0_d_hero_list_item/hero_name_desc"]));
            Assert.Empty(game.Exceptions);
        }
    }

    /// <summary>
    /// Start is given svr_player with vip_level 3 and vip_point 300 in place of the shipped values.
    /// </summary>
    [Fact]
    public void VipAtTheTopLevelShowsItsBarAndTheLevelsPage()
    {
        // VIP 3, the last level of stage I (game_vip_new: ten levels to a stage).
        using (Harness game = Start(("svr_player", With("svr_player", ("vip_level", 3), ("vip_point", 300)))))
        {
            Open(game, "VIP", () => game.Tap("Main_uiwindow/vip_btn"));
            // The title reading "VIP 3 Privileges" shows that the level from the replaced
            // svr_player has been read before any tap.
            game.WaitUntil(() => game.Labels("VIP").GetValueOrDefault("vip_main_page/main_page_title") == "VIP 3 Privileges");
            // The current level's page, then back on the main page the stage's bar at the top level.
            game.Tap("VIP_uiwindow/vip_main_page/vip_main_scroll_view/cur_stage_item/select_icon_btn_group/3_d_detail_select_btn");
            // The detail page counts as filled once its first list item's description label
            // exists.
            game.WaitUntil(() => game.Labels("VIP").ContainsKey("vip_detail_page/vip_detail_tab/footer_not_empty_tab/vip_detail_list_panel/list_root/1_d_item/detail_list_item_desc"));
            game.Tap("VIP_uiwindow/vip_detail_page/vip_detai_back_btn");
            // Back on the main page, the title key shows up again before the bar is read.
            game.WaitUntil(() => game.Labels("VIP").ContainsKey("vip_main_page/main_page_title"));
            // At VIP 3 the stage's bar is expected to read "Max Level" rather than a point count.
            Assert.Equal("Max Level", game.Labels("VIP")["vip_main_page/vip_main_scroll_view/cur_stage_item/progress_bar"]);
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void TheAllianceQuestsShowTheirNamesAndHelp()
    {
        using (Harness game = Start())
        {
            Open(game, "Quest", () => game.Tap("MainMetro_uiwindow/main_quests_btn"));
            // Any label at all means the Quest window has been filled, so the alliance tab can be
            // tapped.
            game.WaitUntil(() => game.Labels("Quest").Count > 0);
            game.Tap("Quest_uiwindow/quest_list_page/alliance_tab_btn");
            // svr_time_quest_new's alliance quests of levels 1 and 2 (doc_alliance_quest).
            game.WaitUntil(() => game.Labels("Quest").ContainsValue("Guard the Caravan"));
            // Guard the Caravan was already waited for, so both quests of the alliance tab are
            // checked.
            Assert.Contains("Mend the Walls", game.Labels("Quest").Values);
            Open(game, "HelpInfo", () => game.Tap("Quest_uiwindow/quest_list_page/alliance_help_btn"));
            // The help window must contain the title text "Alliance Quests".
            Assert.Contains("Alliance Quests", game.Labels("HelpInfo").Values);
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void TheAlliancesHelpWallAndTagShowWhatTheAnswersCarry()
    {
        using (Harness game = Start())
        {
            OpenAlliance(game);
            // A fixed half-second pause after the alliance window opens, before its help button is
            // tapped.
            game.Wait(0.5f);
            Open(game, "HelpInfo", () => game.Tap("Alliance_uiwindow/alliance_main_page/alliance_main_page_help_btn"));
            Assert.Contains("Alliance", game.Labels("HelpInfo").Values);
            // Besides the expected title, no help label may contain the phrase "not exit".
            Assert.DoesNotContain(game.Labels("HelpInfo").Values, text => text.Contains("not exit"));
            game.Tap("HelpInfo_uiwindow/close_btn");
            // Waiting for HelpInfo to close keeps the next taps aimed at the Alliance window.
            game.WaitUntil(() => !game.IsOpen("HelpInfo"));

            // The tag change's answer: svr_alliance with the new tag.
            game.SetTable("svr_alliance", With("svr_alliance", ("al_nick", "GOK")));
            // svr_alliance was swapped to carry al_nick GOK before this tap and before the nick
            // change request below is sent.
            game.Tap("Alliance_uiwindow/alliance_main_page/manage_btn");
            Open(game, "Alliance_uiwindow/alliance_management_page/manage_status_root/chancellor_people_in_alliance_tab/nickname_change_btn", "AllianceChangeName");
            // The typed text is lowercase "gok", while the table holds "GOK". The assertion after
            // the return looks for "GOK".
            game.Type("AllianceChangeName_uiwindow/page_tab_root/change_nick_name_page/change_nick_name_input", "gok");
            game.Tap("AllianceChangeName_uiwindow/page_tab_root/change_nick_name_page/btn_status_root/can_change_status/change_nick_name_btn");
            // Request is called for alliance_nick_change right after the change button's tap,
            // ahead of the wait for the window to close.
            Request(game, "alliance_nick_change");
            game.WaitUntil(() => !game.IsOpen("AllianceChangeName"));
            // The test leaves the management page through AllianceBack before it reads the main
            // page's name label.
            AllianceBack(game, "alliance_management_page");
            Assert.Contains("GOK", game.Labels("Alliance")["alliance_main_page/alliance_name_lb"]);

            // The wall: svr_wall_msg's two messages, then the posted one with the post's answer.
            game.Tap("Alliance_uiwindow/alliance_main_page/alliance_normal_root/alliance_comment_list_item");
            // The wall shows the shipped svr_wall_msg first; one of its two messages is awaited
            // here, and the other is checked on the next line.
            game.WaitUntil(() => game.Labels("Alliance").ContainsValue("Who joins the rally at dawn?"));
            Assert.Contains("Welcome to Silver Oaks.", game.Labels("Alliance").Values);
            // Reads the shipped wall text so a new message can be added in front of the existing
            // ones.
            string wall = Shipped("svr_wall_msg");
            // Inserts a new message object with a trailing comma just before the first '{', so it
            // becomes the first entry. If the text held no '{', IndexOf would return -1 and Insert
            // would throw ArgumentOutOfRangeException.
            game.SetTable("svr_wall_msg", wall.Insert(wall.IndexOf('{'), "{\"id\": 8003, \"uid\": 10001, \"uname\": \"Aldric\", \"content\": \"Rally\", \"time\": 1700000200, \"alpos\": 6, \"avatar\": 1, \"top\": 0},\n "));
            Open(game, "PostNotice", () => game.Tap("Alliance_uiwindow/alliance_comment_page/comment_send_btn"));
            game.Type("PostNotice_uiwindow/alliancedescription_scroll_view/text_box", "Rally");
            game.Tap("PostNotice_uiwindow/send_btn");
            // The post passes only when the window has closed and the wall shows "Rally", which
            // the table set before the send now carries.
            game.WaitUntil(() => !game.IsOpen("PostNotice") && game.Labels("Alliance").ContainsValue("Rally"));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void TheAssistancesRowsShowWhatTheyLackAndTheOwnRequestWhatCame()
    {
        // The player's own request of 5,000 wood, sent just now (another waits an hour, game_basic
        // 94), 2,000 of it still lacking.
        long now = System.DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        // Replace changes only this exact text. If the shipped row differs by any character, the
        // table stays as shipped and the own request keeps time 0 and empty lists. Worked: need
        // 5,000 wood less lack 2,000 means 3,000 came, which is the "3K/5K" awaited below.
        string assist = Shipped("svr_al_assist").Replace("\"time\": 0, \"sid\": 1, \"lack\": [], \"need\": []", "\"time\": " + now + ", \"sid\": 1, \"lack\": [0, 2000, 0, 0, 0], \"need\": [0, 5000, 0, 0, 0]");
        using (Harness game = Start(("svr_al_assist", assist)))
        {
            OpenAlliance(game);
            Open(game, "AllianceAssistance", () => game.Tap("Alliance_uiwindow/alliance_main_page/alliance_normal_root/alliance_request_list_item"));
            // Corin's row: 3,000 wood and 1,000 stone of 5,000 and 3,000 still lacking, no food.
            const string ROW = "page_tab_root/requirement_page_tab/requirement_list_panel/requirement_list_root/1000102_d_2_d_1_d_transport_item/";
            // Item [2] is the last resource label in the row, so once it exists all three can be
            // read.
            game.WaitUntil(() => game.Labels("AllianceAssistance").ContainsKey(ROW + "resource_item[2]/resource_desc"));
            Dictionary<string, string> labels = game.Labels("AllianceAssistance");
            // Items 0, 1 and 2 are expected to read "Enough", "3 needed" and "1 needed", which
            // matches the comment above: no food, 3,000 wood and 1,000 stone lacking.
            Assert.Equal(("Enough", "3 needed", "1 needed"), (labels[ROW + "resource_item[0]/resource_desc"], labels[ROW + "resource_item[1]/resource_desc"], labels[ROW + "resource_item[2]/resource_desc"]));
            game.Tap("AllianceAssistance_uiwindow/request_tab_btn");
            // The request tab shows the player's own request as came over needed.
            game.WaitUntil(() => game.Labels("AllianceAssistance").ContainsValue("3K/5K"));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void TheAccountChangePagesHelpShowsItsTitle()
    {
        // A bound account (status 2) switched from the account window, which a system mail opens.
        using (Harness game = Start(EventsJobsTests.SystemMail(4).Append(("op_account_status", "{\"status\": 2}")).ToArray()))
        {
            EventsJobsTests.OpenMailLink(game);
            game.WaitUntil(() => game.IsOpen("Account") && game.Labels("Account").ContainsKey("current_account_info_root/svr_name_desc"));
            Open(game, "Account_uiwindow/login_page/change_account_btn", "AccountPop");
            game.Tap("AccountPop_uiwindow/chose_page/left_btn");
            // This wait passes 60 as its second argument, for the switch that leads to
            // AccountInput's change page.
            game.WaitUntil(() => game.IsOpen("AccountInput") && game.Shows("AccountInput_uiwindow/change_page"), 60f);
            // The game reloaded: the title comes from Config/doc_account.
            Open(game, "AccountInput_uiwindow/change_page/help_btn", "WebPageHelp");
            // The help window's title must be the one read from doc_account.
            Assert.Equal("Account Help", game.Labels("WebPageHelp")["window_top_root/title_desc"]);
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void TheMapsTilesShowTheirHelpKingdomAndRansomsAndAnOccupyWithoutTroopsItsReason()
    {
        // A town without troops.
        string city = Shipped("svr_city_list").Replace("\"troop\": [300, 0]", "\"troop\": [0, 0]").Replace("\"live_troop\": [300, 0]", "\"live_troop\": [0, 0]");
        using (Harness game = Start(("svr_city_list", city)))
        {
            // The own city's and an empty tile's information (doc_help 3).
            foreach ((int x, int y, string page) in new[] { (100, 100, "player_city_page"), (97, 97, "space_tile_page") })
            {
                // Each pass opens the tile, opens and checks its help, then waits for HelpInfo to
                // close so the next tile can be opened.
                OpenTile(game, x, y);
                Open(game, "HelpInfo", () => game.Tap("WorldmapTile_uiwindow/" + page + "/information_btn"));
                Assert.Equal("Map Tiles", game.Labels("HelpInfo")["word_help_page/window_top_root/title"]);
                game.Tap("HelpInfo_uiwindow/close_btn");
                game.WaitUntil(() => !game.IsOpen("HelpInfo"));
            }
            // Brennan's city of kingdom 1 (doc_world).
            OpenTile(game, 98, 100);
            // The other city's tile must name its kingdom as "Kingdom: 1".
            game.WaitUntil(() => game.Labels("WorldmapTile").GetValueOrDefault("player_city_page/detail_info/kindom_name_desc") == "Kingdom: 1");
            // The prison of his city that holds a dragon: its ransoms, by the factor of game_basic 176.
            OpenTile(game, 96, 100);
            // The capture button sits under the status for a city holding a dragon and not joined
            // to the player's side.
            Open(game, "Prison", () => game.Tap("WorldmapTile_uiwindow/player_city_page/has_capture_dragon_status/unfriend_join_city_status/capture_btn"));
            game.WaitUntil(() => game.Labels("Prison").ContainsKey("prison_info_root/prison_tips_desc"));
            // The tip must end with "(x1.5).", the factor from game_basic 176.
            Assert.EndsWith("(x1.5).", game.Labels("Prison")["prison_info_root/prison_tips_desc"]);
            game.Tap("Prison_uiwindow/close_btn");
            // The prison window is closed before the next tile is opened.
            game.WaitUntil(() => !game.IsOpen("Prison"));
            // The lumber camp's occupy, with no troops to send.
            OpenTile(game, 101, 101);
            // With the troops zeroed at start, the lumber camp's occupy opens MarchSelect.
            Open(game, "WorldmapTile_uiwindow/resource_station_page/resource_status_root/resource_unoccupied_status/occupy_btn", "MarchSelect");
            // The march window must give the reason "No troops to occupy with".
            game.WaitUntil(() => game.Labels("MarchSelect").ContainsValue("No troops to occupy with"));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void ASentRallyShowsUnderAllianceWarWithItsLeaderTargetAndState()
    {
        using (Harness game = Start())
        {
            // A rally of 15 minutes on Brennan's city with the 200 swordsmen; the answer's
            // svr_al_action_list: the rally gathering, which Main's icon counts.
            OpenSentRally(game);
            // "Gathering" shows the sent rally's state, and the leader and target lines are then
            // checked among the same labels.
            game.WaitUntil(() => game.Labels("RallyWar").ContainsValue("Gathering"));
            Dictionary<string, string>.ValueCollection texts = game.Labels("RallyWar").Values;
            Assert.Contains("Leader: K1 [SOK]Aldric", texts);
            Assert.Contains("Target: K1 [IWF]Brennan", texts);
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void TheConsulatesRecallAsksItsConfirmation()
    {
        using (Harness game = Start(TroopsJobsTests.Reinforcement()))
        {
            // Opens building 520052 by its "Allies" function into Consulate, with the
            // reinforcement tables given at start.
            TroopsJobsTests.OpenBuilding(game, 520052, "Allies", "Consulate");
            game.Tap("Consulate_uiwindow/consulate_page/have_encamped_troops_tab/have_encamped_troops_list_panel/have_encamped_troops_list_root/0_d_troop_item");
            game.WaitUntil(() => game.Shows("Consulate_uiwindow/encamped_troops_details_page"));
            Open(game, "Error", () => game.Tap("Consulate_uiwindow/encamped_troops_details_page/recall_btn"));
            // The recall asks for confirmation through the Error window's content label instead of
            // recalling at once.
            Assert.Equal("Recall these troops from the ally's city?", game.Labels("Error")["content_lb"]);
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void AnUpgradesSpeedUpShowsItsFreeTime()
    {
        // The farm's upgrade to level 4 (action type 1), 20 minutes to go, the alliance's
        // help asked (the queue offers the speed-up).
        long now = System.DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        // Times are built around now. The upgrade started 60 seconds ago, runs 1,260 seconds and
        // ends at now + 1,200, so 60 + 1,200 = 1,260.
        string actions = "{\"9001\":{\"basic\":[9001,10001,1000100,0,0,1000100,0," + (now - 60) + ",1260," + (now + 1200) + ",1,0,1,0,0,1,0,1,1,1,1,1,1],"
            + "\"name_info\":{\"source\":[\"\",\"\",\"\",\"\"],\"target\":[\"\",\"\",\"\",\"\"]},\"param\":{\"pos\":420056,\"id\":11,\"target_lv\":4}}}";
        using (Harness game = Start(("svr_action_list", actions)))
        {
            const string ROW = "Main_uiwindow/action_queue_root/action_list_root/9001_d_queue_item";
            // The queue row keyed by action 9001 must be shown before its speed-up can be tapped.
            game.WaitUntil(() => game.Shows(ROW));
            Open(game, "SpeedUp", () => game.Tap(ROW + "/speed_up_type"));
            // game_basic 22: the last 30 seconds free.
            game.WaitUntil(() => game.Labels("SpeedUp").ContainsKey("speedup_item_root/-1_d_item/status_root/speedup_free_status/desc"));
            Assert.Equal("The last 30s are free.", game.Labels("SpeedUp")["speedup_item_root/-1_d_item/status_root/speedup_free_status/desc"]);
            // At start 1,200 seconds remain, which less the 30 free seconds is 00:19:30. The
            // pattern accepts 00:19:30 down to 00:19:00, allowing up to half a minute to pass
            // while the test runs.
            Assert.Matches("^00:(19:[0-2][0-9]|19:30)$", game.Labels("SpeedUp")["speedup_item_root/-1_d_item/status_root/speedup_free_status/desc2"]);
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void TheHardEventShowsItsGoals()
    {
        // The shipped solo event listed again as a hard event (event type 1).
        JSONObject events = new JSONObject(Shipped("svr_event_list"));
        // Re-parsing event "2"'s text gives a separate copy, so changing its id and type leaves
        // the shipped event "2" as it was.
        JSONObject hard = new JSONObject(events["2"].ToString());
        hard["basic"].SetField("id", 101);
        hard["basic"].SetField("event_type", 1);
        // Stored under key "1", which gives the row name 1_d_event_list_item that the waits below
        // use.
        events.SetField("1", hard);
        using (Harness game = EventsJobsTests.StartAtEventList(("svr_event_list", events.ToString())))
        {
            // The row's normal status must show before it is tapped, or the tap could miss.
            game.WaitUntil(() => game.Shows("Event_uiwindow/" + EventsJobsTests.EventRows + "1_d_event_list_item/normal_event_status"));
            game.Tap("Event_uiwindow/" + EventsJobsTests.EventRows + "1_d_event_list_item/normal_event_status");
            game.WaitUntil(() => game.Labels("Event").ContainsKey("event_detail_page/window_title_desc"));
            game.Tap("Event_uiwindow/event_detail_page/header/event_status_root/have_event_top_status/solo_event_tab_group/bg_small/solo_goal_tab_btn");
            // Its first goal at 1,000 points.
            game.WaitUntil(() => game.Labels("Event").ContainsValue("Goal 1: 1,000 points"));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void TheForgesPackAndScrollDesignShowTheirTextsAndABoughtScroll()
    {
        using (Harness game = Start())
        {
            OpenHelmDetail(game);
            // The piece's boosts' and quality's titles and the lord's level it asks (equip_equipment).
            game.WaitUntil(() => game.Labels("ForgePack").ContainsKey("forge_equip_details_page/equip_info_root/wear_level_desc"));
            UnityEngine.Transform list = game.Find("ForgePack_uiwindow/forge_equip_details_page/equip_buff_tab_status/equip_buff_list_panel/equip_buff_list_root").transform;
            // Collects, in child order, the title of each active row that has a quality_title_lb.
            // Inactive rows and rows without the label are skipped.
            List<string> titles = Enumerable.Range(0, list.childCount).Select(i => list.GetChild(i))
                .Where(row => row.gameObject.activeSelf && row.Find("quality_title_lb") != null).Select(row => row.Find("quality_title_lb").GetComponent<UILabel>().text).ToList();
            // Exactly two titles, "Boosts" then "Quality", in that order.
            Assert.Equal(new[] { "Boosts", "Quality" }, titles);
            Assert.Equal("Requires Lord Lv.0", game.Labels("ForgePack")["forge_equip_details_page/equip_info_root/wear_level_desc"]);
            game.Tap("ForgePack_uiwindow/forge_equip_details_page/forge_equip_details_back_btn");
            // A short fixed pause after leaving the details page, before the pack's own back
            // button is tapped.
            game.Wait(0.2f);
            game.Tap("ForgePack_uiwindow/forge_pack_back_btn");
            game.WaitUntil(() => !game.IsOpen("ForgePack"));
            // The scroll store's series 1, its theme 1 and scroll 1101 (200 gems, equip_scroll).
            Open(game, "Forge_uiwindow/base_grid/store_info_root", "ForgeScrollsStore");
            game.WaitUntil(() => game.Shows("ForgeScrollsStore_uiwindow/series_list_root/1_d_series_list_item"));
            game.Tap("ForgeScrollsStore_uiwindow/series_list_root/1_d_series_list_item");
            game.WaitUntil(() => game.Shows("ForgeScrollsStore_uiwindow/theme_list_root/1_d_theme_list_item"));
            Open(game, "ForgeScrollsStore_uiwindow/theme_list_root/1_d_theme_list_item", "ForgeScrollsDesign");
            const string ROW = "scrolls_equip_list_root/1101_d_scrolls_equip_item/";
            const string OWN = ROW + "equip_base_root/own_num_desc";
            // The scroll's own count starts at "Own: 0".
            game.WaitUntil(() => game.Labels("ForgeScrollsDesign").GetValueOrDefault(OWN) == "Own: 0");
            // The get's answer: svr_scrolls_new with the bought scroll.
            game.Tap("ForgeScrollsDesign_uiwindow/" + ROW + "equip_base_root/can_get_status/get_scrolls_btn");
            // svr_scrolls_new is not swapped first, so the count after the buy rests on the
            // buy_scroll_new answer.
            Request(game, "buy_scroll_new");
            // The count must rise to "Own: 1".
            game.WaitUntil(() => game.Labels("ForgeScrollsDesign").GetValueOrDefault(OWN) == "Own: 1");
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void TheDragonsLevelUpAndSkillPointStayAsTheirAnswersCarryThem()
    {
        // A dragon of level 3 with 700 exp (level 4 of game_dragon_exp starts at 600) under a
        // level limit of 10 (buff 195): its upgrade pops at the start.
        JSONObject dragon = new JSONObject("{\"name\": \"Cinder\", \"lv\": 3, \"exp\": 700, \"avatar\": 1, \"dragon_image\": 0, \"status\": 0, \"plan_id\": 1, \"energy\": 80, \"next_recovery_time\": 0, \"action_id\": 0, \"equip\": {}}");
        JSONObject buff = new JSONObject(Shipped("svr_buff"));
        // Replaces entry 195 of the buff list by index, which needs the shipped list to hold at
        // least 196 entries. Otherwise the assignment throws.
        buff.list[195] = new JSONObject(10);
        // Worked: level 3 with 700 exp is past level 4's start at 600, and the limit of 10 allows
        // the rise, so DragonUpgrade is expected at start.
        using (Harness game = Start(("svr_player", With("svr_player", ("has_dragon", 1), ("dragon", dragon))), ("svr_buff", buff.ToString())))
        {
            game.WaitUntil(() => game.IsOpen("DragonUpgrade"));
            // The claim's answer: the dragon at level 4; the skill button opens the skill tree.
            dragon.SetField("lv", 4);
            game.SetTable("svr_player", With("svr_player", ("has_dragon", 1), ("dragon", dragon)));
            game.Tap("DragonUpgrade_uiwindow/fenpei_btn");
            Request(game, "dragon_level_up_multiple");
            // The claim must close DragonUpgrade and open DragonSkill.
            game.WaitUntil(() => game.IsOpen("DragonSkill") && !game.IsOpen("DragonUpgrade"));
            // Flame Breath's point: the answer's svr_dragon_skill holds it.
            Open(game, "HeroSkillAdd", () => game.Tap("DragonSkill_uiwindow/hero_skill_tree_scroll_view/tech_item_root/0_d_tech_item"));
            // The skill table holding 301 at 1 is set before the add tap and its request.
            game.SetTable("svr_dragon_skill", "{\"301\": 1}");
            game.Tap("HeroSkillAdd_uiwindow/skill_normal_tab/skill_normal_btn_status_root/have_status/add_skill_btn");
            Request(game, "dragon_skill_upgrade_new");
            // After a one-second pause, the skill item is tapped again so HeroSkillAdd shows the
            // point.
            game.Wait(1f);
            game.Tap("DragonSkill_uiwindow/hero_skill_tree_scroll_view/tech_item_root/0_d_tech_item");
            game.Wait(0.5f);
            // One of three points after the upgrade.
            Assert.Equal("1/3", game.Labels("HeroSkillAdd")["heroskilladd_left/progress_bar"]);
            // The upgrade popup must not come back, since the new table has the dragon at level 4.
            Assert.False(game.IsOpen("DragonUpgrade"));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void AChangedCastleSkinIsTheOneInUseOnceTheWindowOpensAgain()
    {
        using (Harness game = Start())
        {
            OpenCastleSkins(game);
            // Before the change, the skin in use is "Stone Keep".
            Assert.Equal("Stone Keep", game.Labels("CastleChangeSkin")["skin_name_desc"]);
            // The owned Winter Citadel (svr_castle_image_new), its week's clock started on the change.
            game.Tap("CastleChangeSkin_uiwindow/skin_change_list_panel/skin_change_list_root/1_d_1_d_skin_change_list_item");
            // svr_castle_image_new gets cur_image_idx 1 before the change button is tapped.
            game.SetTable("svr_castle_image_new", Shipped("svr_castle_image_new").Replace("\"cur_image_idx\": 0", "\"cur_image_idx\": 1"));
            Open(game, "Error", () => game.Tap("CastleChangeSkin_uiwindow/can_change_btn"));
            game.Tap("Error_uiwindow/two_button_status/cancel_btn");
            // The request's key0 must carry "1", the same index written into the table.
            Assert.Equal("1", Request(game, "change_castle_image")["key0"]);
            game.WaitUntil(() => !game.IsOpen("CastleChangeSkin") && !game.IsOpen("BuildingBlockPop"));
            game.Wait(1f);
            // Reopens the popup and the skin window the same way to read the skin now in use.
            OpenCastleSkins(game);
            Assert.Equal("Winter Citadel", game.Labels("CastleChangeSkin")["skin_name_desc"]);
            Assert.Empty(game.Exceptions);
        }
    }
}
