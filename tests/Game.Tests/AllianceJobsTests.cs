/*
 * Drives the alliance windows end to end through the Harness: each test starts the game,
 * optionally with named server tables replaced by JSON text, logs in, taps widgets by their
 * hierarchy path, waits on conditions, then asserts on label text (read as a path-to-text
 * dictionary per window) and on the requests sent with their key arguments. OpenWithoutAlliance
 * builds a replacement table set and hands it to OpenAlliance, which starts the harness; Open and
 * LabelsWith are the shared tap-and-wait and wait-for-label steps. Every test ends by asserting
 * that the harness recorded no exceptions, so a window that throws while drawing fails even when
 * its labels match.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Xunit;
using static JobSteps;

/// <summary>
/// The alliance part's windows as the program opens them from the main city's alliance button,
/// against the server stand-in's shipped tables (the player is in svr_alliance's alliance, which
/// svr_alliance_list, svr_al_assist and svr_al_shop go with; a player without one gets
/// svr_alliance_recommended): what they show and the requests their buttons send. The alliance's
/// theme events open from the event list's rows, the chat choice from a world map tile's share.
/// </summary>
public class AllianceJobsTests
{
    /// <summary>Logs in and taps the main city's alliance button.</summary>
    static Harness OpenAlliance(string plugin = "Alliance", Dictionary<string, string> tables = null)
    {
        // The tables dictionary goes straight to Harness.Start; null, the default, leaves every
        // table as shipped.
        Harness game = Harness.Start(tables);
        game.Login();
        // Only the default plugin name takes the shared opening path; any other name, such as
        // AllianceRecommend for a player in no alliance, taps the same main city button here and
        // waits for that window instead.
        if (plugin == "Alliance")
        {
            // The class name is needed: unqualified, the call would bind to this class's own
            // OpenAlliance, whose first parameter is a string, and the static import of JobSteps
            // would not be reached.
            JobSteps.OpenAlliance(game);
            return game;
        }
        game.Tap("MainMetro_uiwindow/main_alliance_btn");
        game.WaitUntil(() => game.IsOpen(plugin));
        // The half-second pause after the window counts as open matches Open below, so labels read
        // by the caller come from a drawn window.
        game.Wait(0.5f);
        return game;
    }

    /// <summary>The same for a player who is in no alliance (svr_player's aid 0), with more tables.</summary>
    static Harness OpenWithoutAlliance(string plugin, params string[] name_json)
    {
        // The shipped svr_player table is read from the repository's server data folder and edited
        // in memory; the file itself is never written, so other tests still see the original.
        JSONObject player = new JSONObject(File.ReadAllText(Path.Combine(Harness.Root, "stubs", "GameServer", "data", "svr_player.json")));
        player.SetField("aid", 0);
        player.SetField("alpos", 0);
        player.SetField("level", 6);   // game_basic[25]: the level that creating an alliance asks
        // A fresh dictionary each call: the edited player table is always its first entry, so a
        // caller passing svr_player again in name_json would make Add throw for the duplicate key.
        Dictionary<string, string> tables = new Dictionary<string, string>();
        tables.Add("svr_player", player.ToString());
        // The extra arguments are read in pairs of table name and JSON text, so their count must
        // be even; for the quit tip test below, i = 0 adds svr_login with its edited text and the
        // loop ends at i = 2.
        for (int i = 0; i < name_json.Length; i += 2)
        {
            tables.Add(name_json[i], name_json[i + 1]);
        }
        return OpenAlliance(plugin, tables);
    }

    /// <summary>Taps a button and waits until the window is open and drawn.</summary>
    static Dictionary<string, string> Open(Harness game, string button, string plugin)
    {
        // The labels returned are read right after the pause, so a window that draws only after a
        // server answer may not yet have them; LabelsWith covers that case.
        game.Tap(button);
        game.WaitUntil(() => game.IsOpen(plugin));
        game.Wait(0.5f);
        return game.Labels(plugin);
    }

    /// <summary>
    /// The window's labels once the one at key is drawn: a window that asks the server first
    /// draws with the answer, some frames after it opens.
    /// </summary>
    static Dictionary<string, string> LabelsWith(Harness game, string plugin, string key)
    {
        // The open check comes first because Labels of a window that is not open has nothing to
        // hold the key; the labels are read again after the wait so the caller gets them as they
        // stand once the key is there.
        game.WaitUntil(() => game.IsOpen(plugin) && game.Labels(plugin).ContainsKey(key));
        return game.Labels(plugin);
    }

    [Fact]
    public void AllianceWindowShowsThePlayersAllianceAndReloadsIt()
    {
        using (Harness game = OpenAlliance())
        {
            // The labels come from the window as OpenAlliance left it, so the checks below see the
            // reloaded values.
            Dictionary<string, string> labels = game.Labels("Alliance");
            Assert.Equal("K1 [SOK]Silver Oaks", labels["alliance_main_page/alliance_name_lb"]);
            // The power of the reload, one more than the first drawing (JobSteps.OpenAlliance).
            Assert.Equal("482,301", labels["alliance_main_page/alliance_force_lb"]);
            Assert.Equal("Leader: Aldric", labels["alliance_main_page/alliance_leader_lb"]);
            Assert.Equal("12/50", labels["alliance_main_page/alliance_member_lb"]);
            Assert.Equal("Language: English", labels["alliance_main_page/language_lb"]);
            Assert.Equal("Gather at dawn.", labels["alliance_main_page/write_info/manager_root/alliance_notice_desc"]);
            // The reload request is checked after the labels, waiting until a login_get carrying
            // key0=alliance info has been sent.
            game.WaitUntil(() => Sent(game, "login_get", "key0=alliance info"));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void AllianceListShowsTheSearchedAlliancesAndARowTheirDetails()
    {
        using (Harness game = OpenAlliance())
        {
            Open(game, "Alliance_uiwindow/alliance_main_page/al_list_btn", "AllianceListInfo");
            // The list's rows are drawn from the search answer, so the request with both keys is
            // awaited before the row's labels.
            game.WaitUntil(() => Sent(game, "alliance_search", "key0=2", "key1=1"));
            const string ROW = "member_tab_root/member_tab/member_list_panel/member_list_root/1_d_alliacne_info_item/";
            Dictionary<string, string> labels = LabelsWith(game, "AllianceListInfo", ROW + "name_desc");
            // Only the end of the name label is checked, so any text ahead of the alliance name
            // passes.
            Assert.EndsWith("K1 [DWR]Dawn Riders", labels[ROW + "name_desc"]);
            Assert.Equal("Leader: Edric", labels[ROW + "chancellor_desc"]);
            Assert.Equal("8/50", labels[ROW + "count_desc"]);
            Assert.Equal("120,500", labels[ROW + "force_desc"]);

            // Trimming the trailing slash turns the row's label prefix into the row's own path,
            // which is what is tapped to open its details.
            labels = Open(game, "AllianceListInfo_uiwindow/" + ROW.TrimEnd('/'), "AllianceDetails");
            Assert.Equal("K1 [DWR]Dawn Riders", labels["alliance_name_lb"]);
            Assert.Equal("Language: English", labels["language_lb"]);
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void AssistanceFetchesTheMembersRequests()
    {
        using (Harness game = OpenAlliance())
        {
            Open(game, "Alliance_uiwindow/alliance_main_page/alliance_normal_root/alliance_request_list_item", "AllianceAssistance");
            // The request is awaited first; the rows appear only once its answer is in, hence
            // LabelsWith and not the labels Open returned.
            game.WaitUntil(() => Sent(game, "alliance_assist_get"));
            const string ROW = "page_tab_root/requirement_page_tab/requirement_list_panel/requirement_list_root/1000102_d_2_d_1_d_transport_item/";
            // The rows come with the request's answer.
            Dictionary<string, string> labels = LabelsWith(game, "AllianceAssistance", ROW + "name_desc");
            Assert.Equal("Corin", labels[ROW + "name_desc"]);
            Assert.Equal("2 km", labels[ROW + "distance_root/distance_desc"]);
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void NoticeBoardShowsTheNoticeAndSavesTheEditedOne()
    {
        using (Harness game = OpenAlliance())
        {
            Dictionary<string, string> labels = Open(game, "Alliance_uiwindow/alliance_main_page/edit_notice_status_root/can_edit_status/edit_notice_btn", "AllianceNoticeBoard");
            Assert.Equal("Gather at dawn.", labels["itme_text_box/alliance_desc_lb"]);
            Assert.Equal("Announcement", labels["window_title_desc"]);
            // The order matters: the edit button comes before typing, and the save sends the typed
            // text as key0.
            game.Tap("AllianceNoticeBoard_uiwindow/basic_detail_btn/desc_edit_button");
            game.Type("AllianceNoticeBoard_uiwindow/itme_text_box", "Gather at noon.");
            game.Tap("AllianceNoticeBoard_uiwindow/basic_detail_btn/edit_partent/desc_save_button");
            game.WaitUntil(() => Sent(game, "alliance_notice_change", "key0=Gather at noon."));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void ManagementPageOpensTheDescriptionAndTheNameWhichSaveTheNewOnes()
    {
        using (Harness game = OpenAlliance())
        {
            game.Tap("Alliance_uiwindow/alliance_main_page/manage_btn");
            // The management page is a page of the Alliance window, not a window of its own, so
            // its title label is awaited instead of an open window.
            game.WaitUntil(() => game.Labels("Alliance").ContainsKey("alliance_management_page/alliance_management_page_title"));
            Assert.Equal("Alliance Management", game.Labels("Alliance")["alliance_management_page/alliance_management_page_title"]);

            Dictionary<string, string> labels = Open(game, "Alliance_uiwindow/alliance_management_page/manage_status_root/chancellor_people_in_alliance_tab/alliance_description_btn", "AllianceDescription");
            Assert.Equal("Oaks stand together.", labels["display_desc"]);
            game.Tap("AllianceDescription_uiwindow/basic_detail_btn/desc_edit_btn");
            game.Type("AllianceDescription_uiwindow/text_box", "Oaks grow slowly.");
            game.Tap("AllianceDescription_uiwindow/basic_detail_btn/edit_partent/desc_save_button");
            game.WaitUntil(() => Sent(game, "alliance_desc_change", "key0=Oaks grow slowly."));
            // The answer opens the window again in read mode; a close before it would be undone.
            game.WaitUntil(() => game.Shows("AllianceDescription_uiwindow/basic_detail_btn/desc_edit_btn"));

            // The description window is closed only after the read mode shows again, then the name
            // change window opens from the same management page.
            game.Tap("AllianceDescription_uiwindow/close_button");
            labels = Open(game, "Alliance_uiwindow/alliance_management_page/manage_status_root/chancellor_people_in_alliance_tab/name_change_btn", "AllianceChangeName");
            // The name field starts with the alliance's current name, without its kingdom and tag.
            Assert.Equal("Silver Oaks", labels["page_tab_root/change_name_page/change_name_input/change_name_label"]);
            game.Type("AllianceChangeName_uiwindow/page_tab_root/change_name_page/change_name_input", "Golden Oaks");
            game.Tap("AllianceChangeName_uiwindow/page_tab_root/change_name_page/btn_status_root/can_change_status/change_name_btn");
            game.WaitUntil(() => Sent(game, "alliance_name_change", "key0=Golden Oaks"));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void ChangeFlagListsTheFlagsAndSendsTheChosenOne()
    {
        using (Harness game = OpenAlliance())
        {
            Dictionary<string, string> labels = Open(game, "Alliance_uiwindow/alliance_change_icon_btn", "AllianceChangeFlag");
            Assert.Equal("Alliance Flag", labels["AllianceChange_window_center/title_lb"]);
            // game_op_conf's six flags (ids 1 to 6); each row shows its own flag, and the alliance's
            // flag 3 offers no buy.
            Func<string, string> icon = path => game.Find("AllianceChangeFlag_uiwindow/" + path).GetComponent<UITexture>().mainTexture.name;
            Assert.Equal(icon("select_alliance_flag_sp"), icon("flag_change_list_root/2_d_3_d_flag_change_list_item/flag_icon"));
            // Tapping a flag other than the alliance's own brings up the buy status; tapping the
            // own one again takes it away, checking both directions.
            game.Tap("AllianceChangeFlag_uiwindow/flag_change_list_root/3_d_4_d_flag_change_list_item");
            game.WaitUntil(() => game.Shows("AllianceChangeFlag_uiwindow/buy_use_status"));
            game.Tap("AllianceChangeFlag_uiwindow/flag_change_list_root/2_d_3_d_flag_change_list_item");
            game.WaitUntil(() => !game.Shows("AllianceChangeFlag_uiwindow/buy_use_status"));
            // The fifth is chosen.
            game.Tap("AllianceChangeFlag_uiwindow/flag_change_list_root/4_d_5_d_flag_change_list_item");
            // The buy button sends the row last tapped, so key0=5 follows from the row tapped just
            // before it.
            game.Tap("AllianceChangeFlag_uiwindow/buy_use_btn");
            game.WaitUntil(() => Sent(game, "alliance_flag_change", "key0=5"));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void StoreShowsItsItemsAndACatalogStarMarksAnItem()
    {
        using (Harness game = OpenAlliance())
        {
            Dictionary<string, string> labels = Open(game, "Alliance_uiwindow/alliance_main_page/alliance_normal_root/alliance_store_list_item", "AllianceStore");
            // The loyalty label and the item's price are both read from the store page as drawn on
            // opening.
            Assert.Equal("350", labels["store_page/loyalty_lb"]);
            Assert.EndsWith("5-Minute Speed-up", labels["store_page/store_list_panel/store_list_root/200_d_0_d_store_item/name_lb"]);
            Assert.Equal("300", labels["store_page/store_list_panel/store_list_root/200_d_0_d_store_item/price_lb"]);

            game.Tap("AllianceStore_uiwindow/catalog_tab_btn");
            // The catalog page is drawn after its tab is tapped, so its row's name label is
            // awaited before reading the star count.
            game.WaitUntil(() => game.Labels("AllianceStore").ContainsKey("catalog_page/catalog_list_panel/catalog_list_root/601_d_0_d_catalog_item/name_lb"));
            Assert.Equal("3", game.Labels("AllianceStore")["catalog_page/catalog_list_panel/catalog_list_root/601_d_0_d_catalog_item/star_num_lb"]);
            // The star button sits four levels below its row.
            game.Tap("AllianceStore_uiwindow/catalog_page/catalog_list_panel/catalog_list_root/601_d_0_d_catalog_item/star_root/star_status/star_bg/member_star_tab_btn");
            game.WaitUntil(() => Sent(game, "alliance_shop_mark", "key0=601"));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void GiftPageClearsTheOpenedGiftsAndStillShowsTheOthers()
    {
        // Two gifts of the alliance, 5002 opened; clearing all (key0 -1) answers with 5001 alone.
        long end = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 3600;
        // The gift's end_time is an hour ahead of the current Unix time; the second gift is made
        // from this same text with its id and opened flag replaced.
        string gift = "{\"id\": 5001, \"pkg_id\": 1, \"source\": 1, \"end_time\": " + end + ", \"opened\": 0, \"reward\": [[0, 200, 2]]}";
        (string, string) commands = Shipped("commands", c =>
        {
            c["alliance_gift_get"] = new System.Text.Json.Nodes.JsonArray("svr_al_gift_list");
            // The clear command's entry names the gift table with key0 after a colon; the table
            // named with the suffix _-1 below is the one holding 5001 alone.
            c["alliance_gift_clear"] = new System.Text.Json.Nodes.JsonArray("svr_al_gift_list:key0");
        });
        Dictionary<string, string> tables = new Dictionary<string, string>
        {
            { "commands", commands.Item2 },
            { "svr_al_gift_list", "[" + gift + ", " + gift.Replace("5001", "5002").Replace("\"opened\": 0", "\"opened\": 1") + "]" },
            { "svr_al_gift_list_-1", "[" + gift + "]" },
        };
        const string PAGE = "Alliance_uiwindow/alliance_gift_page/";
        // Each gift row's name carries the gift id and its opened value, 5002_d_1 for the opened
        // gift and 5001_d_0 for the other.
        const string LIST = PAGE + "content/gift_type_tab/alliance_gift_tab_root/alliance_gift_list_panel/alliance_gift_list_root/";
        using (Harness game = OpenAlliance("Alliance", tables))
        {
            game.Tap("Alliance_uiwindow/alliance_main_page/gift_btn");
            // Both the request and the opened gift's row are awaited, so the check of the unopened
            // row runs on a drawn list.
            game.WaitUntil(() => Sent(game, "alliance_gift_get") && game.Shows(LIST + "5002_d_1_d_alliance_gift_item"));
            Assert.True(game.Shows(LIST + "5001_d_0_d_alliance_gift_item"));

            // The clear's answer holds the gifts: the page is drawn from it without asking again.
            game.Tap(PAGE + "footer/gift_type_tab/alliance_hift_btn_tab_root/muti_gift_status_root/can_not_open_muti_gift_status/expired_gift_status_root/have_expired_gift_tab/alliance_gift_clear_all_btn");
            // The opened gift's row going away marks the clear's answer as drawn; the pause before
            // the last check lets any later redraw happen so a lost 5001 row would be caught.
            game.WaitUntil(() => Sent(game, "alliance_gift_clear", "key0=-1") && !game.Shows(LIST + "5002_d_1_d_alliance_gift_item"));
            game.Wait(0.5f);
            Assert.True(game.Shows(LIST + "5001_d_0_d_alliance_gift_item"));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void MainPageListsTheFortressesOfARunningEventWithoutTheAlliancesOwn()
    {
        // The fortress event going on (its table sent with init); of svr_fortress_info's fortresses
        // only Iron Wolf Fangs' (102) stands, the player's alliance (101) has none.
        long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        (string, string) ava = Shipped("svr_ava_event_list", t => { t["basic"]["begin"] = now - 600; t["basic"]["end"] = now + 3600; });
        (string, string) fortress = Shipped("svr_fortress_info", t => t.AsObject().Remove("101"));
        (string, string) commands = Shipped("commands", c => c["init"].AsArray().Add("svr_ava_event_list"));
        const string LIST = "alliance_main_page/alliance_fortress_item/fortress_list_root/";
        // Each Shipped pair becomes one replaced table, name from its first item and text from its
        // second.
        using (Harness game = OpenAlliance("Alliance", new Dictionary<string, string> { { ava.Item1, ava.Item2 }, { fortress.Item1, fortress.Item2 }, { commands.Item1, commands.Item2 } }))
        {
            Assert.True(game.Shows("Alliance_uiwindow/" + LIST + "1_d_1200120_d_102_d_fortress_item"));
            // The row's position button carries the fortress number and its coordinates as one
            // label.
            Assert.Equal("#1 X:120 Y:120", game.Labels("Alliance")[LIST + "1_d_1200120_d_102_d_fortress_item/fortress_pos_btn"]);
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void BuildingsWindowListsTheAlliancesBuildings()
    {
        using (Harness game = OpenAlliance())
        {
            Dictionary<string, string> labels = Open(game, "Alliance_uiwindow/alliance_main_page/alliance_normal_root/alliance_building_list_item", "AllianceBuildingMain");
            // game_alliance_building's building 1 as svr_al_building has it: built, at X:100 Y:105.
            const string ROW = "building_main_tab_group/buff_building_status/buff_building_list_panel/buff_building_list_root/1_d_buff_building_item/building_state_group/building_has_pos_status/";
            // All three labels sit under the has-position state of the row, so a building without
            // a position would not have them at these paths.
            Assert.Equal("Alliance Fortress", labels[ROW + "building_name"]);
            Assert.Equal("#1 X:100 Y:105", labels[ROW + "pos_btn"]);
            Assert.Equal("(Active)", labels[ROW + "building_status"]);

            // The position leads to the world map there.
            game.Tap("AllianceBuildingMain_uiwindow/" + ROW + "pos_btn");
            // The tap leaves the scene: the wait ends only when the world map is current and its
            // tile popup is open, and the buildings window is checked closed afterwards.
            game.WaitUntil(() => SceneManager.GetCurScene() == "WorldMap" && game.IsOpen("WorldmapTile"));
            Assert.False(game.IsOpen("AllianceBuildingMain"));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void WithoutAllianceTheRecommendedOnesShowAndTheSelectedOneIsAskedToJoin()
    {
        using (Harness game = OpenWithoutAlliance("AllianceRecommend"))
        {
            // The recommended list is drawn from this request's answer, so its row labels are
            // awaited after it.
            game.WaitUntil(() => Sent(game, "alliance_recommend"));
            const string ROW = "recommend_alliance_page/recommend_list_panel/recommend_list_root/102_d_alliance_recommend_item";
            Dictionary<string, string> labels = LabelsWith(game, "AllianceRecommend", ROW + "/name_desc");
            Assert.Equal("K1 [IWF]Iron Wolf Fangs", labels[ROW + "/name_desc"]);
            Assert.Equal("Leader: Dagny", labels[ROW + "/chancellor_desc"]);
            Assert.Equal("910,000", labels[ROW + "/force_desc"]);

            // Selecting the row comes before the join button, which sends the selected alliance's
            // id as key0.
            game.Tap("AllianceRecommend_uiwindow/" + ROW + "/alliance_recommend_select_click");
            game.Tap("AllianceRecommend_uiwindow/join_alliance_btn");
            game.WaitUntil(() => Sent(game, "alliance_join", "key0=102", "key1=0"));

            // Tapping the row itself, not its select widget, opens the details window for that
            // alliance.
            labels = Open(game, "AllianceRecommend_uiwindow/" + ROW, "AllianceDetails");
            Assert.Equal("Leader: Dagny", labels["leader_name_lb"]);
            Assert.Equal("30/50", labels["member_lb"]);
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void CreateSendsTheNewAlliancesNameTagAndDescription()
    {
        using (Harness game = OpenWithoutAlliance("AllianceRecommend"))
        {
            Dictionary<string, string> labels = Open(game, "AllianceRecommend_uiwindow/create_btn", "AllianceCreate");
            Assert.Equal("Any language", labels["select_language_lb"]);
            game.Type("AllianceCreate_uiwindow/create_alliance_name_insert", "Golden Oaks");
            // The tag is upper-cased as it is typed.
            game.Type("AllianceCreate_uiwindow/create_alliance_nickname_insert", "gok");
            game.Type("AllianceCreate_uiwindow/create_alliance_desc_insert", "Oaks grow slowly.");
            game.Tap("AllianceCreate_uiwindow/can_create_btn");
            // All four keys are checked together, so a field sent out of order or a tag not
            // upper-cased fails the wait.
            game.WaitUntil(() => Sent(game, "alliance_create", "key0=Golden Oaks", "key1=GOK", "key2=Oaks grow slowly.", "key3=0"));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void NewhandQuitTipLeadsToTheRecommendedAlliances()
    {
        // svr_login's flag for a new player whom the alliance for new players let go.
        JSONObject login = new JSONObject(File.ReadAllText(Path.Combine(Harness.Root, "stubs", "GameServer", "data", "svr_login.json")));
        login.SetField("new_player_al_leave_flag", 1);
        using (Harness game = OpenWithoutAlliance("AllianceNewhandQuitTip", "svr_login", login.ToString()))
        {
            // The tip window opens on its own for this player, so its page is checked right after
            // OpenAlliance returns.
            Assert.True(game.Shows("AllianceNewhandQuitTip_uiwindow/tip_page"));
            Open(game, "AllianceNewhandQuitTip_uiwindow/ok_btn", "AllianceRecommend");
            // Both conditions are needed: the recommend request is sent and the tip window has
            // closed after its OK button.
            game.WaitUntil(() => Sent(game, "alliance_recommend") && !game.IsOpen("AllianceNewhandQuitTip"));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void BuildingDetailAsksForTheFortressAndShowsItsHolderAndDurability()
    {
        using (Harness game = OpenAlliance())
        {
            // The fortress's row of the alliance's buildings: svr_al_building's building 1 at X:100 Y:105.
            Open(game, "Alliance_uiwindow/alliance_main_page/alliance_normal_root/alliance_building_list_item", "AllianceBuildingMain");
            game.Tap("AllianceBuildingMain_uiwindow/building_main_tab_group/buff_building_status/buff_building_list_panel/buff_building_list_root/1_d_buff_building_item");
            // Opening the building's detail sends a request with three keys; the detail window is
            // drawn from its answer.
            game.WaitUntil(() => Sent(game, "al_building_info_get", "key0=1", "key1=1", "key2=1000105"));
            // svr_al_building_detail: building 1, the fortress, built and held by the player's alliance.
            const string PAGE = "page_tab_root/fortress_building_detail_page/";
            const string INFO = PAGE + "fortress_info_root/fortress_basic_info_root/";
            // The title label is awaited because the detail window draws only once the request's
            // answer is in.
            Dictionary<string, string> labels = LabelsWith(game, "AllianceBuildingDetail", PAGE + "window_top_root/window_title_desc");
            Assert.Equal("Alliance Fortress", labels[PAGE + "window_top_root/window_title_desc"]);
            Assert.Equal("SOK's Fortress", labels[INFO + "fortress_name"]);
            Assert.Equal("#1 X:100 Y:105", labels[INFO + "fortress_location_btn"]);
            Assert.Equal("Durability: 5,000", labels[INFO + "durability_lb"]);
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void ShareOfATileOffersTheKingdomChatAndTheChosenChatTakesIt()
    {
        // No tables are replaced and the alliance window is never opened; the test goes from the
        // main city to the world map.
        using (Harness game = Harness.Start())
        {
            game.Login();
            game.Tap("MainMetro_uiwindow/world_map_btn");
            // The tile must be valid before its widget, named by its coordinates, is tapped, or
            // the popup would open for an empty tile.
            game.WaitUntil(() => SceneManager.GetCurScene() == "WorldMap" && MapModel.GetTile(1000100).m_is_valid);
            // The player's city tile's popup.
            Open(game, "WorldMap_scene/world_map_panel/world_map/100,100", "WorldmapTile");
            game.Tap("WorldmapTile_uiwindow/share_btn");
            // The kingdom's chat (CHAT_CHANNEL 1) and the alliance's (2).
            const string LIST = "primary_page/member_list_panel/member_list_root/";
            // The chat list is drawn some frames after the share button, so its first row's label
            // is awaited.
            Dictionary<string, string> labels = LabelsWith(game, "ChatSelect", LIST + "1_d_single_list_item/name_desc");
            Assert.Equal("Share To", labels["primary_page/window_top_root/title"]);
            Assert.Equal("Kingdom Chat", labels[LIST + "1_d_single_list_item/name_desc"]);
            Assert.Equal("Alliance Chat", labels[LIST + "2_d_single_list_item/name_desc"]);

            game.Tap("ChatSelect_uiwindow/" + LIST + "1_d_single_list_item");
            // Choosing a chat closes the select window and opens the chat window; the wait needs
            // both.
            game.WaitUntil(() => !game.IsOpen("ChatSelect") && game.IsOpen("Chat"));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void AllianceThemeEventFromTheEventListShowsItAndSelectsATask()
    {
        // The event list is reached through the events tests' own start helper, and its row paths
        // start with that class's EventRows prefix.
        using (Harness game = EventsJobsTests.StartAtEventList())
        {
            game.Tap("Event_uiwindow/" + EventsJobsTests.EventRows + "1000_d_event_list_item/theme_event_status");
            // svr_theme_al_event_list: the event going on, the alliance's points, a task to choose.
            const string TASK = "theme_tab_root/event_root/waiting_task_root/waiting_task_item_root/12_d_waiting_task_item/";
            // The theme event window draws after its data arrives, so the task's description label
            // is awaited.
            Dictionary<string, string> labels = LabelsWith(game, "AllianceThemeEvent", TASK + "task_desc");
            Assert.Equal("Alliance Event", labels["window_top_root/window_title_lb"]);
            Assert.Equal("Alliance Showdown", labels["event_info_root/name_desc"]);
            Assert.Equal("1200", labels["event_info_root/point_root/point_desc"]);
            Assert.Equal("Alliances race for points.", labels["theme_tab_root/event_root/event_desc_root/event_info_desc"]);
            Assert.Equal("Gather 100,000 resources", labels[TASK + "task_desc"]);
            Assert.Equal("300 points", labels[TASK + "points_lb"]);

            // The selectable state of the task's button sends the task id as key0.
            game.Tap("AllianceThemeEvent_uiwindow/" + TASK + "select_btn_tab_group/can_select_status");
            game.WaitUntil(() => Sent(game, "al_event_select_quest", "key0=12"));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void AvaEventFromTheEventListShowsTheScoresAndTheRivalsFortress()
    {
        using (Harness game = EventsJobsTests.StartAtEventList())
        {
            game.Tap("Event_uiwindow/" + EventsJobsTests.EventRows + "1003_d_event_list_item/theme_event_status");
            // svr_ava_event_list: an ended event (so no other window sees one going on).
            Dictionary<string, string> labels = LabelsWith(game, "AVAThemeEvent", "event_info_root/name_lb");
            Assert.Equal("Fortress Clash", labels["event_info_root/name_lb"]);
            Assert.Equal("4,500", labels["event_info_root/point_root/point_desc"]);
            Assert.Equal("Alliances hold fortresses for jewels.", labels["event_desc_root/event_info_desc"]);

            game.Tap("AVAThemeEvent_uiwindow/theme_event_tab_group/competitor_tab_btn");
            const string ROW = "theme_tab_root/competitor_root/competitor_list_root/102_d_1_d_1200120_d_competitor_item/status_root/ongoing_status/";
            // The competitor tab's rows appear only after the tab is tapped, so the score label is
            // awaited before reading the row.
            labels = LabelsWith(game, "AVAThemeEvent", ROW + "value_root/score_status/score_lb");
            Assert.Equal("Score: 6,000", labels[ROW + "value_root/score_status/score_lb"]);
            Assert.Equal("Alliance: IWF", labels[ROW + "name_desc"]);
            Assert.Equal("#1 X:120 Y:120", labels[ROW + "fortress_location_btn"]);
            Assert.Empty(game.Exceptions);
        }
    }
}
