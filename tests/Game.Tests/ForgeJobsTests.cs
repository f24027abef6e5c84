using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;
using static JobSteps;

/// <summary>
/// The forge part's windows opened as the program opens them: the forge building of the
/// town (svr_city_list 540056, game_building 41, its popup's function button), the windows its
/// buttons open (pack, materials, crystals, souls, parts, compose, scroll store, scroll forging),
/// and the requests they send, with the shipped tables (equip_material, equip_crystal, equip_soul,
/// equip_parts and their doc_ and svr_ tables, equip_scroll_type and _theme, svr_equip_gride,
/// game_item 217).
/// </summary>
public class ForgeJobsTests
{
    const int FORGE = 540056;  // the forge, level 2

    /// <summary>Logs in, taps the forge in the town and its popup's function button.</summary>
    private static Harness OpenForge(Dictionary<string, string> tables = null)
    {
        Harness game = Harness.Start(tables);
        game.Login();
        game.Tap("FreeMap_scene/map_obj_root/" + FORGE + "_d_place/scale_root/block_mesh_collider");
        game.WaitUntil(() => game.IsOpen("BuildingBlockPop"));
        game.Wait(0.6f);
        game.Tap("BuildingBlockPop_uiwindow/function_4_root/root_2/function_status/building_function_1_btn");
        game.WaitUntil(() => game.IsOpen("Forge") && !game.IsOpen("BuildingBlockPop"));
        return game;
    }

    [Fact]
    public void TheForgeBuildingOpensTheForgeWhoseEquipmentButtonOpensThePack()
    {
        // svr_equip: helm 90001 (equip_equipment 1001, doc_equipment's "Iron Helm"), not worn; the
        // hero part's tables carry the same rows, given here so that the test stands alone.
        string equip = "{\"90001\": {\"id\": 1001, \"lv\": 1, \"end_time\": 0, \"get_time\": 100, \"status\": 0, \"pos\": 0, " +
            "\"effect_time\": 0, \"crystal\": [], \"buff\": {}, \"base_buff\": {}, \"mistery_buff\": {}}}";
        Dictionary<string, string> tables = new Dictionary<string, string>
        {
            { "svr_equip", equip },
            { "equip_equipment", "{\"1001\": {\"b\": [1, 0, 1001, 1, [], 0, 0, 0, 0, 0, 0, 0], \"c\": [], \"buff\": [{\"44\": [44, 1, 0, 0]}]}}" },
            { "doc_equipment", "{\"1001\": {\"name\": \"Iron Helm\", \"desc\": \"A plain helm.\"}}" },
        };
        using (Harness game = OpenForge(tables))
        {
            Assert.Equal("Lv.2 Forge", game.Labels("Forge")["forge_main_page/building_info_root/building_name_desc"]);
            // No scrolls: their count is not shown.
            Assert.False(game.Shows("Forge_uiwindow/base_grid/scroll_num_desc"));

            Open(game, "Forge_uiwindow/inventory_grid/equipment_info_root", "ForgePack");
            string row = "forge_pack_page/content/equip_pack_tab_status/equip_pack_list_panel/equip_pack_list_root/90001_d_equip_pack_item";
            game.WaitUntil(() => game.Shows("ForgePack_uiwindow/" + row));
            Assert.Equal("Equipment", game.Labels("ForgePack")["forge_pack_page/window_top_root/title"]);
            // The id is put before the name twice outside release builds (the basic's and the pack's).
            Assert.Equal("1001-1001-Iron Helm", game.Labels("ForgePack")[row + "/has_equip_status/name_desc"]);
            Assert.Empty(game.Exceptions);
        }
    }

    /// <summary>
    /// svr_action_list: suit forge 9101 (action type 64) of scroll theme 1 (equip_scroll_theme:
    /// suit 1, doc_equipment_set's "Dragonbone Set"), 600 s long, ending that many seconds from now,
    /// the alliance's help asked or not.
    /// </summary>
    private static Dictionary<string, string> SuitForge(long ends_in, int help_asked = 0)
    {
        long now = System.DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        string basic = "9101,10001,1000100,0,0,0,0," + (now + ends_in - 600) + ",600," + (now + ends_in) + ",64,0," + help_asked + ",0,0,1,0,1,1,1,1,1,1";
        string action = "{\"9101\":{\"basic\":[" + basic + "],\"name_info\":{\"source\":[\"\",\"\",\"\",\"\"],\"target\":[\"\",\"\",\"\",\"\"]},\"param\":{\"suit_id\":1}}}";
        return new Dictionary<string, string> { { "svr_action_list", action } };
    }

    [Fact]
    public void TheForgeShowsTheSuitBeingForgedAndItsFreeFinishSendsTheRequest()
    {
        // Ended a second ago: the free finish shows.
        using (Harness game = OpenForge(SuitForge(-1)))
        {
            Dictionary<string, string> forge = game.Labels("Forge");
            // One forging row, the page's, in its free state.
            Assert.Single(forge.Keys, key => key.EndsWith("forging_equip_info_root/forging_progress_bar/action_desc"));
            Assert.True(game.Shows("Forge_uiwindow/forge_main_page/forging_equip_info_root/free_status"));
            Assert.Equal("Forging Dragonbone Set", forge["forge_main_page/forging_equip_info_root/forging_progress_bar/action_desc"]);
            Assert.Equal("00:00:00", forge["forge_main_page/forging_equip_info_root/forging_progress_bar/desc"]);
            game.Tap("Forge_uiwindow/forge_main_page/forging_equip_info_root/free_status/forge_free_btn");
            string line = Line(game, "free_speed_up");
            Assert.Contains("key0=9101", line);
            Assert.Empty(game.Exceptions);
        }
    }

    /// <summary>
    /// The Iron Helm's scroll (equip_scroll 1001; equip_equipment 1001: normal equipment of six
    /// qualities, 500 gold and 600 s, asking for a material of type 10, which the shipped player
    /// has at level 1: material 101), one of it owned; equip_craft_new: the chances of the
    /// qualities with one material of level 1.
    /// </summary>
    static readonly Dictionary<string, string> IRON_HELM = new Dictionary<string, string>
    {
        { "equip_scroll", "{\"1001\": {\"a1\": 1001, \"a2\": 0, \"a3\": 1, \"a4\": [1], \"a5\": 0, \"a6\": 0, \"a7\": 0}}" },
        { "equip_equipment", "{\"1001\": {\"b\": [1, 0, 1001, 1, [], 0, 500, 600, 1001, 0, 0, 0], \"c\": [[50, 10, 1]], \"buff\": [{}, {}, {}, {}, {}, {}]}}" },
        { "equip_craft_new", "{\"1\": {\"p\": [6000, 3000, 1000, 0, 0, 0], \"t\": 0}}" },
        { "svr_scrolls_new", "{\"1001\": {\"num\": 1, \"get_time\": 100}}" },
    };

    /// <summary>Material 101 (equip_material) with four buffs.</summary>
    const string MATERIAL_101_OF_FOUR_BUFFS = "{\"101\": {\"b\": [10, 1, 0, 1, 102, 0, 50], \"buff\": {\"2\": [2, 5, 5, 0, 0], \"9\": [9, 5, 5, 0, 0], \"41\": [41, 3, 3, 0, 0], \"44\": [44, 1, 1, 0, 0]}}}";

    /// <summary>The forge with action 9102 (type 18) forging the equipment eid of these materials and parts.</summary>
    static Harness OpenEquipmentForging(int eid, string material, string part, Dictionary<string, string> tables = null)
    {
        (string table, string action) = TroopsJobsTests.Actions(9102, 18, 300, "{\"id\":9102,\"eid\":" + eid + ",\"material\":\"" + material + "\",\"soul\":201,\"part\":\"" + part + "\",\"is_mistery\":0}");
        tables = new Dictionary<string, string>(tables ?? new Dictionary<string, string>()) { { table, action } };
        Harness game = OpenForge(tables);
        game.Tap("Forge_uiwindow/forge_main_page/forging_equip_info_root");
        game.WaitUntil(() => game.IsOpen("ForgeForgingDetails"));
        return game;
    }

    /// <summary>The page's buff list shown by its show button: the names of its rows (in the static list, or the one given); then closed by its hide button.</summary>
    static List<string> ShowAndHideBuffs(Harness game, string page, string show_btn, string hide_btn, string list = "buff_expanded_root/expanded_buff_static_list")
    {
        game.Tap(page + "buff_list_root/" + show_btn);
        game.WaitUntil(() => game.Shows(page + list));
        List<string> names = new List<string>();
        foreach (Transform row in game.Find(page + list).transform)
        {
            if (row.gameObject.activeSelf)
            {
                names.Add(row.Find("name_desc").GetComponent<UILabel>().text);
            }
        }
        game.Tap(page + "buff_expanded_root/" + hide_btn);
        game.WaitUntil(() => !game.Shows(page + "buff_expanded_root"));
        return names;
    }

    [Fact]
    public void AnOrdinaryEquipmentBeingForgedOpensItsPageWithItsMaterialsAndForgesAgain()
    {
        const string PAGE = "ForgeForgingDetails_uiwindow/forging_details_page/";
        const string ROW = "forging_details_page/forge_detail_tab_group/matter_tab_status/matter_list_panel/matter_list_root/101_d_material_item/";
        using (Harness game = OpenEquipmentForging(1001, "101", "", new Dictionary<string, string>(IRON_HELM) { { "equip_material", MATERIAL_101_OF_FOUR_BUFFS } }))
        {
            game.WaitUntil(() => game.Labels("ForgeForgingDetails").ContainsKey(ROW + "status_root/mat_root/num_desc"));
            Dictionary<string, string> labels = game.Labels("ForgeForgingDetails");
            Assert.Equal("1001-Iron Helm", labels["forging_details_page/window_top_root/title_desc"]);
            Assert.Equal("60%", labels["forging_details_page/equip_quality_root/1_d_equip_quality_btn/desc"]);
            // Three of material 101 owned, one of them in the forging's first slot, which is chosen.
            Assert.Equal("2", labels[ROW + "status_root/mat_root/num_desc"]);
            game.WaitUntil(() => game.Shows("ForgeForgingDetails_uiwindow/" + ROW + "status_root/mat_root/tab_selected_bg"));
            game.Tap(PAGE + "material_info_root/1_d_forge_material_btn");
            game.WaitUntil(() => !game.Shows("ForgeForgingDetails_uiwindow/" + ROW + "status_root/mat_root/tab_selected_bg"));
            // Three of the material's four buffs in the page's rows, all four in the list its button shows.
            Assert.Equal("Troop Attack", labels["forging_details_page/buff_list_root/buff_item_list/[2]buff_item/name_desc"]);
            Assert.Equal(new[] { "Food Production", "Training Speed", "Troop Attack", "March Queue" }, ShowAndHideBuffs(game, PAGE, "show_buff_desc_btn", "hide_buff_desc_btn"));
            // Opened again, the list holds each buff once.
            Assert.Equal(new[] { "Food Production", "Training Speed", "Troop Attack", "March Queue" }, ShowAndHideBuffs(game, PAGE, "show_buff_desc_btn", "hide_buff_desc_btn"));
            Assert.True(game.Shows(PAGE + "materials_btn_group/1_d_material_tab_btn/tab_selected_bg"));

            game.Tap(PAGE + "forge_footer_status/forging_btn");
            Dictionary<string, string> request = JobSteps.Request(game, "compose_equip");
            Assert.Equal(("1001", "101", "500"), (request["key0"], request["key2"], request["key5"]));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void ASoulEquipmentBeingForgedOpensTheSoulPageWithItsFragments()
    {
        // The Dragonbone Helm (equip_equipment 1101, a soul equipment of scroll 1101), of soul 201 and part 401,
        // which has four buffs, none of ground troops; fragment 411 has ten.
        const string PAGE = "ForgeForgingDetails_uiwindow/soul_forging_details_page/";
        const string FRAGMENTS = PAGE + "forge_detail_tab_group/matter_tab_status/matter_list_panel/matter_list_root/";
        const string SCROLLING = "forge_detail_tab_group/expand_buff_status/expanded_buff_list_panel/expanded_buff_list_root";
        using (Harness game = OpenEquipmentForging(1101, "", "401", new Dictionary<string, string>
        {
            { "equip_parts", "{\"401\": {\"b\": [40, 1, 0, 1, 402, 1, 30], \"buff\": {\"44\": [44, 1, 1, 0, 0], \"2\": [2, 5, 5, 0, 0], \"9\": [9, 5, 5, 0, 0], \"66\": [66, 1, 1, 0, 0]}}, "
                + "\"411\": {\"b\": [41, 1, 0, 1, 412, 1, 30], \"buff\": {\"1\": [1, 5, 5, 0, 0], \"2\": [2, 7, 7, 0, 0], \"3\": [3, 1, 1, 0, 0], \"4\": [4, 1, 1, 0, 0], \"5\": [5, 1, 1, 0, 0], \"6\": [6, 1, 1, 0, 0], \"7\": [7, 1, 1, 0, 0], \"8\": [8, 1, 1, 0, 0], \"9\": [9, 3, 3, 0, 0], \"41\": [41, 3, 3, 0, 0]}}}" },
            { "svr_fragment", "{\"401\": 7, \"411\": 1}" },
        }))
        {
            game.WaitUntil(() => game.Shows(PAGE + "base_info_root/fragment_info_root/0_d_forge_fragment_btn/status_root/unlock_status/icon"));
            Dictionary<string, string> labels = game.Labels("ForgeForgingDetails");
            Assert.Equal("Forging Dragonbone Helm", game.Labels("Forge")["forge_main_page/forging_equip_info_root/forging_progress_bar/action_desc"]);
            Assert.Equal("1101-Dragonbone Helm", labels["soul_forging_details_page/window_top_root/title_desc"]);
            string fragment = "soul_forging_details_page/forge_detail_tab_group/matter_tab_status/matter_list_panel/matter_list_root/401_d_fragment_item/status_root/mat_root/name_desc";
            Assert.Equal("401-Wyrm Scale", labels[fragment]);
            // Three slots without the slot researches: the fourth is locked.
            Assert.True(game.Shows(PAGE + "base_info_root/fragment_info_root/3_d_forge_fragment_btn/status_root/lock_status"));
            Assert.Equal(new[] { "March Queue", "Food Production", "Training Speed", "Reinforcement Speed" }, ShowAndHideBuffs(game, PAGE, "show_soul_buff_desc_btn", "hide_soul_buff_desc_btn"));
            // Fragment 411 in the slot: its ten buffs scroll, while the list is open only; 401 again: its four once.
            game.Tap(FRAGMENTS + "411_d_fragment_item");
            Assert.Equal(10, ShowAndHideBuffs(game, PAGE, "show_soul_buff_desc_btn", "hide_soul_buff_desc_btn", SCROLLING).Count);
            Assert.False(game.Shows(PAGE + SCROLLING));
            game.Tap(FRAGMENTS + "401_d_fragment_item");
            Assert.Equal(new[] { "March Queue", "Food Production", "Training Speed", "Reinforcement Speed" }, ShowAndHideBuffs(game, PAGE, "show_soul_buff_desc_btn", "hide_soul_buff_desc_btn"));
            // The tabs are back once the buff list is closed; the part has no ground troops' buff.
            game.Tap(PAGE + "fragment_btn_group/ground_tab_btn");
            game.WaitUntil(() => !game.Labels("ForgeForgingDetails").ContainsKey(fragment));

            game.Tap(PAGE + "forge_footer_status/forge_btn_tab_group/can_forge_status/forging_btn");
            Dictionary<string, string> request = JobSteps.Request(game, "compose_soul_equip");
            Assert.Equal(("1101", "201", "401"), (request["key0"], request["key2"], request["key3"]));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void TheForgeWithNothingForgingPrintsNoForgingRow()
    {
        using (Harness game = OpenForge())
        {
            Assert.DoesNotContain(game.Labels("Forge").Keys, key => key.Contains("forging_equip_info_root"));
            Assert.False(game.Shows("Forge_uiwindow/forge_main_page/forging_equip_info_root") || game.Shows("Forge_uiwindow/forging_equip_info_root"));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void TheForgeAsksTheAllianceToHelpASuitBeingForged()
    {
        // Five minutes left, and the player is in an alliance (svr_player aid 101) that has not
        // helped yet: the help button shows.
        using (Harness game = OpenForge(SuitForge(300)))
        {
            game.WaitUntil(() => game.Shows("Forge_uiwindow/forge_main_page/forging_equip_info_root/help_status"));
            Assert.False(game.Shows("Forge_uiwindow/forge_main_page/forging_equip_info_root/free_status"));
            game.Tap("Forge_uiwindow/forge_main_page/forging_equip_info_root/help_status/forge_help_btn");
            Assert.Contains("key0=9101", Line(game, "alliance_help_ask"));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void TheForgeCancelsASuitBeingForgedOnceTheBoxIsConfirmed()
    {
        Dictionary<string, string> tables = SuitForge(300);
        tables["svr_action_list_9101"] = "{}";
        using (Harness game = OpenForge(tables))
        {
            game.Tap("Forge_uiwindow/forge_main_page/forging_equip_info_root/forging_cancel_btn");
            game.WaitUntil(() => game.IsOpen("Error"));
            Assert.DoesNotContain(game.ServerLines, l => l.StartsWith("action_cancel "));
            game.Tap("Error_uiwindow/two_button_status/ok_btn");
            Assert.Contains("key0=9101", Line(game, "action_cancel"));
            // The answer holds no action: the forging row and its texts are gone.
            game.WaitUntil(() => !game.Labels("Forge").Keys.Any(key => key.Contains("forging_equip_info_root")));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void TheForgeOpensTheSpeedUpOfASuitBeingForgedOnceHelpWasAsked()
    {
        using (Harness game = OpenForge(SuitForge(300, 1)))
        {
            game.WaitUntil(() => game.Shows("Forge_uiwindow/forge_main_page/forging_equip_info_root/speed_up_status"));
            Open(game, "Forge_uiwindow/forge_main_page/forging_equip_info_root/speed_up_status/forging_speed_up_btn", "SpeedUp");
            // The forge's five minutes left, less the seconds gone by (none before the first).
            game.WaitUntil(() => game.Labels("SpeedUp").ContainsKey("normal_tab/progress_bar"));
            string left = game.Labels("SpeedUp")["normal_tab/progress_bar"];
            Assert.True(left == "00:05:00" || left.StartsWith("00:04:"), left);
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void TheForgesMaterialsListTheOwnedOnesAndSellOne()
    {
        using (Harness game = OpenForge())
        {
            Open(game, "Forge_uiwindow/inventory_grid/material_info_root", "ForgeMatter");
            string row = "crystal_material_page/caystal_material_tab_group/material_tab_status/material_mat_list_panel/material_mat_list_root/101_d_material_mat_item";
            Dictionary<string, string> labels = game.Labels("ForgeMatter");
            Assert.Equal("101-Iron Ore", labels[row + "/status_root/mat_root/name_desc"]);
            Assert.Equal("3", labels[row + "/status_root/mat_root/num_desc"]);

            Open(game, "ForgeMatter_uiwindow/" + row, "ForgeMatterDetails");
            Assert.Equal("Smelted into the blades of the forge.", game.Labels("ForgeMatterDetails")["material_detail_page/material_base_info_root/desc"]);
            Open(game, "ForgeMatterDetails_uiwindow/material_detail_page/material_base_info_root/sell_root/sell_btn", "PromptInfo");
            // equip_material gives 50 gold a piece.
            Assert.Equal("Sell 3 101-Iron Ore for 150 gold?", game.Labels("PromptInfo")["base_info_root/info_desc"]);
            game.Tap("PromptInfo_uiwindow/blue_suggest_ok_tab_status/right_btn");
            string line = Line(game, "sold_to_system");
            Assert.Contains("key1=101", line);
            Assert.Contains("key3=150", line);
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void TheForgesCrystalsListTheOwnedOnes()
    {
        using (Harness game = OpenForge())
        {
            Open(game, "Forge_uiwindow/inventory_grid/crystals_info_root", "ForgeMatter");
            // svr_crystal: two of crystal 301 (equip_crystal, a normal crystal of doc type 30).
            string row = "crystal_material_page/caystal_material_tab_group/crystal_tab_status/crystal_mat_list_panel/crystal_mat_list_root/301_d_crystal_mat_item";
            game.WaitUntil(() => game.Shows("ForgeMatter_uiwindow/" + row));
            Dictionary<string, string> labels = game.Labels("ForgeMatter");
            Assert.Equal("Crystals", labels["crystal_material_page/window_top_root/title"]);
            Assert.Equal("301-Ruby Shard", labels[row + "/status_root/mat_root/name_desc"]);
            Assert.Equal("2", labels[row + "/status_root/mat_root/num_desc"]);
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void ACrystalsDetailsShowItsNameAndItsBoostsTitle()
    {
        using (Harness game = OpenForge())
        {
            Open(game, "Forge_uiwindow/inventory_grid/crystals_info_root", "ForgeMatter");
            string row = "ForgeMatter_uiwindow/crystal_material_page/caystal_material_tab_group/crystal_tab_status/crystal_mat_list_panel/crystal_mat_list_root/301_d_crystal_mat_item";
            game.WaitUntil(() => game.Shows(row));
            Open(game, row, "ForgeMatterDetails");
            Dictionary<string, string> details = game.Labels("ForgeMatterDetails");
            // A normal crystal (doc_label 49200), level 1.
            Assert.Equal("Crystal", details["crystal_soul_parts_detail_page/matter_title_desc"]);
            Assert.Equal("Lv.1 301-Ruby Shard", details["matter_base_info_root/name_desc"]);
            // The boosts list's title row, made from its template matter_buff_title.
            Assert.Equal("Boosts", details["matter_buff_root/matter_buff_title/boost_lb"]);
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void TheForgesSoulsListTheOwnedOnes()
    {
        using (Harness game = OpenForge())
        {
            Open(game, "Forge_uiwindow/inventory_grid/soul_info_root", "ForgeMatter");
            // svr_soul: five of soul 201 (equip_soul, doc type 20, for the head).
            string row = "soul_parts_page/soul_parts_group/soul_status/soul_list_panel/soul_list_root/201_d_soul_part_mat_item";
            game.WaitUntil(() => game.Shows("ForgeMatter_uiwindow/" + row));
            Dictionary<string, string> labels = game.Labels("ForgeMatter");
            Assert.Equal("Souls", labels["soul_parts_page/window_top_root/title"]);
            Assert.Equal("201-Wyrm Soul", labels[row + "/status_root/mat_root/name_desc"]);
            Assert.Equal("5", labels[row + "/status_root/mat_root/num_desc"]);
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void TheForgesPartsListTheOwnedOnes()
    {
        using (Harness game = OpenForge())
        {
            Open(game, "Forge_uiwindow/inventory_grid/fragment_info_root", "ForgeMatter");
            // svr_fragment: seven of part 401 (equip_parts, doc_equipment_pieces type 40).
            string row = "soul_parts_page/soul_parts_group/parts_status/parts_list_panel/parts_list_root/401_d_soul_part_mat_item";
            game.WaitUntil(() => game.Shows("ForgeMatter_uiwindow/" + row));
            Dictionary<string, string> labels = game.Labels("ForgeMatter");
            Assert.Equal("Parts", labels["soul_parts_page/window_top_root/title"]);
            Assert.Equal("401-Wyrm Scale", labels[row + "/status_root/mat_root/name_desc"]);
            Assert.Equal("7", labels[row + "/status_root/mat_root/num_desc"]);
            Assert.Empty(game.Exceptions);
        }
    }

    /// <summary>A shipped table with a change, as a test's own table.</summary>
    private static string Shipped(string table, System.Action<JsonNode> change)
    {
        JsonNode node = JsonNode.Parse(File.ReadAllText(Path.Combine(Harness.Root, "stubs", "GameServer", "data", table + ".json")));
        change(node);
        return node.ToJsonString();
    }

    [Fact]
    public void TheForgeExpansionUsedOnAFullPackUnlocksEquipmentGrids()
    {
        // One Forge Expansion (game_item 217, a chest that can be used, of game_chest's function
        // 31) and a full pack (svr_equip_gride: its 4 grids used).
        using (Harness game = JobSteps.Start(
            ("game_item", Shipped("game_item", t => { t["217"]["a1"] = 4; t["217"]["a4"] = 1; })),
            ("game_chest", Shipped("game_chest", t => t["217"] = JsonNode.Parse("{\"a0\": 0, \"a1\": [], \"a2\": 31, \"a3\": []}"))),
            ("svr_bag", Shipped("svr_bag", t => t["item_list"]["217"] = 1)),
            ("svr_equip_gride", "{\"limit\": 4, \"cost\": 4}"),
            ("svr_action_list", "{\"7001\": {\"basic\": [7001, 10001, 1000100, 0, 20002, 980100, 0, 0, 30, 4000000000, 12, 0, 0, 0, 0, 0, 1, 1, 3, 1, 1, 1, 1],"
                + " \"name_info\": {\"source\": [\"Aldric\", \"Aldric's Keep\", \"\", \"\"], \"target\": [\"Brennan\", \"Brennan's Hold\", \"\", \"\"]},"
                + " \"param\": {\"troop\": [200, 0], \"troop_num\": 200, \"target_wild_type\": 7}}}")))
        {
            // The same dialog asked first for a march's gem recall, then closed.
            const string RECALL = "March_uiwindow/march_list_page/march_list_list_panel/march_list_list_root/7001_d_12_d_march_item/recall_btn_status_root/recall_use_gem_status/btn_root/recall_use_gem_btn";
            Open(game, "Main_uiwindow/main_march_btn", "March");
            game.WaitUntil(() => game.Shows(RECALL));
            Open(game, RECALL, "ForgeUnlockEquipGride");
            game.Tap("ForgeUnlockEquipGride_uiwindow/close_btn");
            game.WaitUntil(() => !game.IsOpen("ForgeUnlockEquipGride"));
            Open(game, "MainMetro_uiwindow/main_items_btn", "Shop");
            game.Tap("Shop_uiwindow/my_item_group_btn");
            game.Tap("Shop_uiwindow/chest_group_btn");
            Open(game, "Shop_uiwindow/items_list_page/my_chest_item_list_tab/my_chest_item_list_panel/items_my_chest_list_root/217_d_chest_item/can_use_status/use_root/use_btn", "ForgeUnlockEquipGride");

            Dictionary<string, string> dialog = game.Labels("ForgeUnlockEquipGride");
            Assert.Equal("217-Forge Expansion", dialog["item_info/name_desc"]);
            Assert.Equal("Own: 1", dialog["item_info/own_desc"]);
            Assert.False(game.Shows("ForgeUnlockEquipGride_uiwindow/buy_btn"));
            // The item, not gems, pays for a group of four grids.
            game.Tap("ForgeUnlockEquipGride_uiwindow/use_btn");
            Dictionary<string, string> request = JobSteps.Request(game, "add_equip_grid");
            Assert.Equal(("0", "4", "217", "1"), (request["key0"], request["key1"], request["key2"], request["key3"]));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void TheComposeWindowComposesFourMaterialsIntoTheNextLevel()
    {
        // Eight of material 101, enough for a compose (four each).
        using (Harness game = OpenForge(new Dictionary<string, string> { { "svr_material", "{\"101\": 8}" } }))
        {
            Open(game, "Forge_uiwindow/base_grid/compose_matter_info_root", "ForgeCompose");
            string row = "mat_list_root/0_d_101_d_crystal_mat_item";
            game.WaitUntil(() => game.Shows("ForgeCompose_uiwindow/" + row));
            Dictionary<string, string> labels = game.Labels("ForgeCompose");
            Assert.Equal("101-Iron Ore", labels[row + "/name_desc"]);
            Assert.Equal("8", labels[row + "/num_desc"]);

            game.Tap("ForgeCompose_uiwindow/" + row);
            game.WaitUntil(() => game.Shows("ForgeCompose_uiwindow/compose_root"));
            Dictionary<string, string> compose = game.Labels("ForgeCompose");
            Assert.Equal("101-Iron Ore", compose["compose_root/source_mat/name_desc"]);
            // equip_material 101 upgrades to 102.
            Assert.Equal("102-Iron Ore", compose["compose_root/target_mat/name_desc"]);
            game.Tap("ForgeCompose_uiwindow/compose_btn");
            string line = Line(game, "compose_material");
            Assert.Contains("key0=101", line);
            Assert.Contains("key1=0", line);
            // Compose all: key1 1.
            game.Tap("ForgeCompose_uiwindow/compose_all_btn");
            game.WaitUntil(() => game.ServerLines.Exists(l => l.StartsWith("compose_material ") && l.Contains("key1=1")));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void TheScrollStoreListsTheSeriesAndASeriesItsThemes()
    {
        using (Harness game = OpenForge())
        {
            Open(game, "Forge_uiwindow/base_grid/store_info_root", "ForgeScrollsStore");
            // equip_scroll_type 1 and its doc_scroll_type name.
            string row = "series_list_root/1_d_series_list_item";
            game.WaitUntil(() => game.Shows("ForgeScrollsStore_uiwindow/" + row));
            Dictionary<string, string> labels = game.Labels("ForgeScrollsStore");
            Assert.Equal("Dragon Arms", labels[row + "/name_desc"]);
            Assert.Equal("Scrolls of the arms worn against dragons.", labels[row + "/info_desc"]);

            // Its theme 1 (equip_scroll_theme, doc_equipment_sub_series).
            game.Tap("ForgeScrollsStore_uiwindow/" + row);
            string theme = "theme_list_root/1_d_theme_list_item";
            game.WaitUntil(() => game.Shows("ForgeScrollsStore_uiwindow/" + theme));
            labels = game.Labels("ForgeScrollsStore");
            Assert.Equal("Dragon Arms", labels["select_theme_page/window_top_root/title"]);
            Assert.Equal("Dragonbone", labels[theme + "/name_desc"]);

            // Back on the series page, its bag tab: the player owns no scrolls.
            game.Tap("ForgeScrollsStore_uiwindow/select_theme_page/theme_page_back_btn");
            string page = "ForgeScrollsStore_uiwindow/select_series_page/";
            game.WaitUntil(() => game.Shows(page + "select_series_tab"));
            game.Tap(page + "bag_group_btn");
            game.WaitUntil(() => game.Shows(page + "scrolls_design_tab") && !game.Shows(page + "select_series_tab"));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void TheScrollForgingWindowShowsTheOwnedScrollsAndItsTabs()
    {
        using (Harness game = OpenForge())
        {
            Open(game, "Forge_uiwindow/base_grid/forge_info_root", "ForgeScrollsForge");
            game.WaitUntil(() => game.Shows("ForgeScrollsForge_uiwindow/non_scrolls_list_status"));
            // doc_label 49350; the player owns no scrolls (no svr scroll table).
            Dictionary<string, string> forge = game.Labels("ForgeScrollsForge");
            Assert.Equal("Scroll Forging", forge["window_top_root/title"]);
            // All scrolls offer the VIP forge; the normal ones (category 0) do not.
            string vip = "ForgeScrollsForge_uiwindow/footer/vip_forge_btn";
            Assert.True(game.Shows(vip));
            game.Tap("ForgeScrollsForge_uiwindow/scroll_btn_group/normal_group_btn");
            game.WaitUntil(() => !game.Shows(vip));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void AnOwnedScrollForgesItsEquipmentAndItsRowIsDrawnWithTheAnswer()
    {
        // The Iron Helm's scroll, one of it owned.
        using (Harness game = OpenForge(IRON_HELM))
        {
            Open(game, "Forge_uiwindow/base_grid/forge_info_root", "ForgeScrollsForge");
            string row = "ForgeScrollsForge_uiwindow/scrolls_equip_list_root/1001_d_scrolls_equip_item/equip_base_root/";
            game.WaitUntil(() => game.Shows(row + "can_forge_status"));
            // The answer's svr_scrolls_new: the scroll is used.
            game.SetTable("svr_scrolls_new", "{\"1001\": {\"num\": 0, \"get_time\": 100}}");
            game.Tap(row + "can_forge_status/normal_can_forge_btn");
            Dictionary<string, string> request = JobSteps.Request(game, "compose_equip");
            Assert.Equal("1001", request["key0"]);   // the equipment and its scroll
            Assert.Equal("1001", request["key1"]);
            Assert.Equal("101", request["key2"]);    // its material
            Assert.Equal("500", request["key5"]);    // gold
            game.WaitUntil(() => game.Shows(row + "cannot_forge_status"));
            Assert.Empty(game.Exceptions);
        }
    }
}
