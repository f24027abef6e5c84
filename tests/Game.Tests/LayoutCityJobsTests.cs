/*
 * Opens city-building, troop, hero and forge windows through the Harness from the program's start.
 * It checks which layout states their views switch on, reading labels keyed by path under the
 * window and the request lines sent to the server. Buttons that must refuse empty input are tapped
 * twice: first with zero, waiting half a second to show that no request line starts with the
 * command, and then with a count, which key1 must carry. Some tables are built from a JSON
 * template whose placeholders are swapped per row, and TroopsJobsTests and
 * ForgeScrollsDesignJobsTests supply shared steps such as opening a building.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;
using static JobSteps;

/// <summary>
/// The city's, troops', hero's and forge's windows whose prefab files give the states that their
/// views switch a parent of their own, and a guarded button a place inside its state: each from
/// the program's start.
/// </summary>
public class LayoutCityJobsTests
{
    [Fact]
    public void CitywallShowsTheRunningTrainingBesideItsHelpButton()
    {
        // 50 Spike Traps in training (type 5), 20 minutes to go.
        using (Harness game = Start(TroopsJobsTests.Actions(7001, 5, 1200, "{\"id\":0,\"num\":50}")))
        {
            TroopsJobsTests.OpenBuilding(game, 400040, "Defend", "Citywall");
            Dictionary<string, string> labels = game.Labels("Citywall");
            Assert.Equal("x50", labels["training_item_tab/num_desc"]);
            // 1200 s is 20 minutes; the pattern accepts 00:20:00 or any 00:19:xx, because the
            // countdown may tick before the label is read.
            Assert.Matches("^00:(19:[0-5][0-9]|20:00)$", labels["training_item_tab/time_desc"]);
            // The help button sits under action_btn_root inside the training row.
            Assert.True(game.Shows("Citywall_uiwindow/training_item_tab/action_btn_root/item_help_btn"));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void TroopDetailSendsNoDismissalOfNone()
    {
        const string BUTTON = "TroopDetail_uiwindow/dismiss_status_root/can_dismiss_status/dismiss_btn";
        using (Harness game = Start())
        {
            // The troop detail is reached through Main's train button, the first list row, and
            // then that row's stats button.
            Open(game, "Train", () => game.Tap("Main_uiwindow/train_start_btn"));
            Open(game, "TrainTroops", () => game.Tap("Train_uiwindow/train_tab_root/train_list_tab/train_list_panel/train_list_root/0_d_train_list_item"));
            Open(game, "TroopDetail", () => game.Tap("TrainTroops_uiwindow/item_stats_btn"));
            // A count of 0 is typed into the slider's input before the dismiss button is tapped.
            game.Type("TroopDetail_uiwindow/dismiss_slider_input", "0");
            game.Tap(BUTTON);
            // Half a second gives any request time to go out, so its absence means something.
            game.Wait(0.5f);
            Assert.False(game.ServerLines.Exists(line => line.StartsWith("troop_dismiss ")));

            game.Type("TroopDetail_uiwindow/dismiss_slider_input", "20");
            game.Tap(BUTTON);
            // With 20 typed, the dismissal is sent and key1 holds the count as text.
            Assert.Equal("20", Request(game, "troop_dismiss")["key1"]);
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void HospitalWoundedDetailSendsNoAbandoningOfNone()
    {
        const string BUTTON = "HospitalWoundedDetail_uiwindow/abandon_status_root/can_abandon_status/abandon_btn";
        using (Harness game = Start())
        {
            TroopsJobsTests.OpenBuilding(game, 500052, "Heal", "Hospital");
            // The first heal row opens the heal window, whose stats button leads to the wounded
            // troops' detail.
            Open(game, "HospitalHeal", () => game.Tap("Hospital_uiwindow/heal_status_root/heal_list_panel/heal_list_root/0_d_troop_list_item"));
            Open(game, "HospitalWoundedDetail", () => game.Tap("HospitalHeal_uiwindow/stats_btn"));
            game.Type("HospitalWoundedDetail_uiwindow/abandon_slider_input", "0");
            game.Tap(BUTTON);
            game.Wait(0.5f);
            Assert.False(game.ServerLines.Exists(line => line.StartsWith("wounded_troop_abandon ")));

            game.Type("HospitalWoundedDetail_uiwindow/abandon_slider_input", "10");
            game.Tap(BUTTON);
            // The abandon request carries the typed 10 in key1.
            Assert.Equal("10", Request(game, "wounded_troop_abandon")["key1"]);
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void ResearchSendsNothingWhileARequirementLacksAndItsBackLeavesTheTreeAlone()
    {
        // Drill Yard's level 2 asks for the castle (building 0, level 5) at level 10.
        const string RESEARCH = "{\"0\": {\"a\": {\"a0\": 0, \"a1\": 1, \"a2\": 1, \"a3\": 1, \"a4\": 0, \"a5\": 0, \"a6\": 0, \"a7\": 0}, "
            + "\"b\": {\"b0\": [{\"9\": [9, 300, 0, 1, 1]}, {\"9\": [9, 600, 0, 1, 1]}, {\"9\": [9, 900, 0, 1, 1]}], \"b1\": [[], [], []]}, "
            + "\"r\": {\"r0\": [{\"a0\": 600, \"a1\": [[3, 1, 2000]]}, {\"a0\": 1800, \"a1\": [[3, 1, 5000], [7, 0, 10]]}, {\"a0\": 3600, \"a1\": [[3, 1, 10000]]}], \"r1\": []}}}";
        // The tree root and the tech item are named with the params 1 and 0.
        const string TECH = "Research_uiwindow/research_tree_page/tree_tab_root/tech_tree_scroll_view/1_d_tech_tree_root/0_d_tech_item";
        using (Harness game = Start(("game_research", RESEARCH)))
        {
            TroopsJobsTests.OpenBuilding(game, 500060, "Research", "Research");
            game.Tap("Research_uiwindow/research_list_page/research_list_panel/research_list_root/1_d_research_list_item");
            game.WaitUntil(() => game.Shows(TECH));
            game.Tap(TECH);
            // lack_rely_status marks an unmet requirement, and require_list_root's labels list
            // what is missing.
            game.WaitUntil(() => game.Shows("Research_uiwindow/research_detail_page/lack_rely_status"));
            Assert.Contains(game.Labels("Research").Keys, key => key.StartsWith("research_detail_page/require_info_root/require_list_root/"));
            // The research button is tapped anyway, and no research_upgrade request may follow.
            game.Tap("Research_uiwindow/research_detail_page/requirements_met_status/research_btn");
            game.Wait(0.5f);
            Assert.False(game.ServerLines.Exists(line => line.StartsWith("research_upgrade ")));

            game.Tap("Research_uiwindow/research_detail_page/detail_back_btn");
            game.WaitUntil(() => !game.Shows("Research_uiwindow/research_detail_page"));
            // Going back shows the tree again and leaves no requirement row among the labels.
            Assert.True(game.Shows(TECH));
            Assert.DoesNotContain(game.Labels("Research").Keys, key => key.Contains("require_list_root"));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void JailRowsKeepTheirValuesWhenFilledAgainAndADetailShowsOneDragon()
    {
        // Corwin's Ember (no ransom) and Isolde's Frost (5,000 ransom, added since the last look).
        long now = System.DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        // UID, NAME, DRAGON, LV and RANSOM are placeholders; string.Replace is case-sensitive, so
        // lowercase keys such as "uid", "uname" and "ransom" are left untouched.
        string dragon = "{\"uid\":UID,\"al_nick\":\"\",\"uname\":\"NAME\",\"dragon_avatar\":1,\"dragon_name\":\"DRAGON\",\"dragon_lv\":LV,\"dragon_status\":4,\"dragon_image\":1,"
            + "\"ransom\":RANSOM,\"action_id\":0,\"join_time\":" + (now - 3600) + ",\"can_kill_time\":" + (now + 3600) + ",\"auto_release_time\":" + (now + 86400)
            + ",\"ksid\":1,\"can_kill\":1,\"ransom_add_time\":" + (now - 60) + "}";
        // last_check_prison_time is 600 s ago and each ransom_add_time is 60 s ago, so both
        // ransoms are newer than the last check.
        string prison = "{\"dragon_list\":[" + dragon.Replace("UID", "10005").Replace("NAME", "Corwin").Replace("DRAGON", "Ember").Replace("LV", "12").Replace("RANSOM", "0") + ","
            + dragon.Replace("UID", "10006").Replace("NAME", "Isolde").Replace("DRAGON", "Frost").Replace("LV", "9").Replace("RANSOM", "5000") + "],\"last_check_prison_time\":" + (now - 600) + "}";
        using (Harness game = Start(("svr_prison", prison)))
        {
            TroopsJobsTests.OpenBuilding(game, 480056, "Prisoners", "Jail");
            // The detail's icon holds a clone of the dragon image object, and its presence marks
            // the detail as drawn.
            const string DRAGON = "Jail_uiwindow/jail_detail_page/capture_detail_icon/hero_img_1(Clone)";
            game.Tap("Jail_uiwindow/" + TroopsJobsTests.JailList + "10005_d_capture_list_item");
            game.WaitUntil(() => game.Shows(DRAGON));
            // Back to the list, filled again.
            game.Tap("Jail_uiwindow/jail_detail_page/detail_back_btn");
            game.WaitUntil(() => game.Shows("Jail_uiwindow/jail_page"));
            Dictionary<string, string> labels = game.Labels("Jail");
            const string ROW = TroopsJobsTests.JailList + "10006_d_capture_list_item/";
            // Each row keeps its own level after the list is refilled: Lv.12 for Corwin and Lv.9
            // for Isolde.
            Assert.Equal(("Lv.12", "Lv.9"), (labels[TroopsJobsTests.JailList + "10005_d_capture_list_item/level_lb"], labels[ROW + "level_lb"]));
            // Isolde's row is in the ransom state, with 5000 shown with a thousands comma.
            Assert.Equal(("Owner: K1 Isolde", "5,000"), (labels[ROW + "status_root/has_ransom_status/player_desc"], labels[ROW + "status_root/has_ransom_status/ransom_lb"]));
            Assert.StartsWith("Execution possible in ", labels[ROW + "status_root/has_ransom_status/time_lb"]);

            // The detail again holds one dragon.
            game.Tap("Jail_uiwindow/" + TroopsJobsTests.JailList + "10005_d_capture_list_item");
            game.WaitUntil(() => game.Shows(DRAGON));
            UnityEngine.Transform icon = game.Find("Jail_uiwindow/jail_detail_page/capture_detail_icon").transform;
            // Reopening the detail must leave exactly one clone under the icon, not one more per
            // visit.
            Assert.Single(Enumerable.Range(0, icon.childCount), i => icon.GetChild(i).name == "hero_img_1(Clone)");
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void LordsProfileTabHidesTheSkillTree()
    {
        using (Harness game = Start())
        {
            Open(game, "Main_uiwindow/hero_btn", "Lord");
            game.Tap("Lord_uiwindow/btn_group_root/skill_tab_btn");
            const string SKILL = "tab_root/skill_tree_tab/lord_skill_tree_scroll_view/0_d_tech_item/tech_level_desc";
            // The skill tree's first tech label shows that the tab has been drawn.
            game.WaitUntil(() => game.Labels("Lord").ContainsKey(SKILL));
            game.Tap("Lord_uiwindow/btn_group_root/profile_tab_btn");
            game.WaitUntil(() => game.Labels("Lord").ContainsKey("profile_info/exp_progress_bar/level_desc"));
            // After the switch to the profile tab, no label under the skill tree remains.
            Assert.DoesNotContain(game.Labels("Lord").Keys, key => key.Contains("lord_skill_tree_scroll_view"));
            Assert.Equal("Lord Lv.5", game.Labels("Lord")["profile_info/exp_progress_bar/level_desc"]);
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void ForgeMatterEmptiesASoldCellAndShowsOnlyItsTabsRows()
    {
        const string LIST = "crystal_material_page/caystal_material_tab_group/material_tab_status/material_mat_list_panel/material_mat_list_root/";
        // Two materials are in stock: 3 of 101 and 2 of 102.
        using (Harness game = Start(("svr_material", "{\"101\": 3, \"102\": 2}")))
        {
            OpenForge(game);
            Open(game, "Forge_uiwindow/inventory_grid/material_info_root", "ForgeMatter");
            // The name label joins the material id and the material's name.
            Assert.Equal("102-Iron Ore", game.Labels("ForgeMatter")[LIST + "102_d_material_mat_item/status_root/mat_root/name_desc"]);

            // Both of 102 sold: its cell is empty.
            Open(game, "ForgeMatter_uiwindow/" + LIST + "102_d_material_mat_item", "ForgeMatterDetails");
            Open(game, "ForgeMatterDetails_uiwindow/material_detail_page/material_base_info_root/sell_root/sell_btn", "PromptInfo");
            // The stock table loses 102 before the sale is confirmed, so the answer that follows
            // holds none of it.
            game.SetTable("svr_material", "{\"101\": 3}");
            game.Tap("PromptInfo_uiwindow/blue_suggest_ok_tab_status/right_btn");
            game.WaitUntil(() => !game.IsOpen("ForgeMatterDetails"));
            // A second after the details window closes, the list should already have been redrawn.
            game.Wait(1f);
            Dictionary<string, string> labels = game.Labels("ForgeMatter");
            Assert.Equal("101-Iron Ore", labels[LIST + "101_d_material_mat_item/status_root/mat_root/name_desc"]);
            // 102's name no longer appears among any of the labels.
            Assert.DoesNotContain("102-Iron Ore", labels.Values);

            // The crystals' tab shows its rows alone.
            game.Tap("ForgeMatter_uiwindow/crystal_tab_btn");
            game.WaitUntil(() => game.Labels("ForgeMatter").ContainsValue("301-Ruby Shard"));
            // The crystal tab's rows replace the material rows rather than being added to them.
            Assert.DoesNotContain("101-Iron Ore", game.Labels("ForgeMatter").Values);
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void ForgeScrollsDesignRowsShowOneStateAfterAPositionTab()
    {
        // Theme 1 with scroll 1101 (its soul lacks) and 1102 (nothing lacks: it can be forged).
        const string SCROLL = "\"1101\": {\"a1\": 1101, \"a2\": 0, \"a3\": 1, \"a4\": [1], \"a5\": 1, \"a6\": 1, \"a7\": 200}";
        const string EQUIP = "\"1101\": {\"b\": [1, 1, 1101, 1, [1], 1, 1000, 600, 1101, 1, 0, 1], \"c\": [[18, 0, 0], [3, 0, 0], [56, 20, 1]], \"buff\": [{}]}";
        // The second scroll and equipment entries are copies of the first with every 1101 changed
        // to 1102; the equipment copy also ends its last c entry with 0 instead of 1, the only
        // other difference.
        using (Harness game = Start(("equip_scroll", "{" + SCROLL + ", " + SCROLL.Replace("1101", "1102") + "}"),
            ("equip_scroll_theme", "{\"1\": {\"a1\": 1, \"a2\": 0, \"a3\": [1101, 1102], \"a4\": 0, \"a8\": 1}}"),
            ("equip_equipment", "{" + EQUIP + ", " + EQUIP.Replace("1101", "1102").Replace("[56, 20, 1]", "[56, 20, 0]") + "}"),
            ("doc_equipment", "{\"1101\": {\"name\": \"Dragonbone Helm\", \"desc\": \"\"}, \"1102\": {\"name\": \"Bronze Helm\", \"desc\": \"\"}}")))
        {
            ForgeScrollsDesignJobsTests.OpenThemes(game);
            Open(game, "ForgeScrollsStore_uiwindow/theme_list_root/1_d_theme_list_item", "ForgeScrollsDesign");
            const string LACKS = "ForgeScrollsDesign_uiwindow/scrolls_equip_list_root/1101_d_scrolls_equip_item/equip_require_status_root/";
            // The wait holds until 1101's row shows that its soul is lacking.
            game.WaitUntil(() => game.Shows(LACKS + "lack_soul_status"));

            // The tab of all positions draws the rows again.
            game.Tap("ForgeScrollsDesign_uiwindow/scrolls_design_page/0_d_pos_tab_btn");
            game.Wait(0.5f);
            const string CAN = "ForgeScrollsDesign_uiwindow/scrolls_equip_list_root/1102_d_scrolls_equip_item/equip_require_status_root/";
            // After the redraw, 1102's row shows it can be forged, with its max quality label,
            // while 1101's row keeps only its lacking state, so no row carries both states.
            Assert.True(game.Shows(CAN + "can_forge_status") && game.Shows(CAN + "max_quality_lb"));
            Assert.True(game.Shows(LACKS + "lack_soul_status"));
            Assert.False(game.Shows(LACKS + "can_forge_status") || game.Shows(LACKS + "max_quality_lb"));
            Assert.Empty(game.Exceptions);
        }
    }
}
