/*
 * Checks that town objects work from the places their controllers read them: the town map's
 * building colliders, the shop's chest buy button, and the research detail's gem-buy and instant
 * buttons. Each test starts a Harness, walks the UI by path, and asserts on the keys of the
 * request sent and on an empty exception list. OpenDrillYard and TapAndConfirm give the research
 * tests their shared route: open the research building, pick the tree item, then tap a detail
 * button and confirm the gems' prompt.
 */
using System.Linq;
using Xunit;
using static JobSteps;

/// <summary>
/// Objects that stand where their controllers read them, taken from
/// the host's start by printed paths: the town's building colliders, the shop's chest buy button
/// and the research detail's buy and instant buttons.
/// </summary>
public class DepthsTownJobsTests
{
    public const string TECH = "Research_uiwindow/research_tree_page/tree_tab_root/tech_tree_scroll_view/1_d_tech_tree_root/0_d_tech_item";

    /// <summary>Starts with Drill Yard (0) waiting while a second research (1, its copy) runs for 20 more minutes.</summary>
    public static Harness StartWhileAnotherResearchRuns()
    {
        // Research 1 is a deep copy of research 0 with a.a0 set to 1; the action list holds action
        // 7001 with 1200 s to run on research 1.
        return Start(Shipped("game_research", t => { t["1"] = t["0"].DeepClone(); t["1"]["a"]["a0"] = 1; }),
            TroopsJobsTests.Actions(7001, 3, 1200, "{\"id\":1,\"target_lv\":1}"));
    }

    /// <summary>Drill Yard's (research 0) detail, from the town's research building.</summary>
    internal static void OpenDrillYard(Harness game)
    {
        TroopsJobsTests.OpenBuilding(game, 500060, "Research", "Research");
        game.Tap("Research_uiwindow/research_list_page/research_list_panel/research_list_root/1_d_research_list_item");
        // The tree item is tapped only once it shows.
        game.WaitUntil(() => game.Shows(TECH));
        game.Tap(TECH);
    }

    /// <summary>Taps the detail's button, which the view shows, and the gems' confirmation.</summary>
    static void TapAndConfirm(Harness game, string button)
    {
        string path = "Research_uiwindow/research_detail_page/" + button;
        // The button is tapped only once the view shows it; Open then waits for PromptInfo before
        // the confirm tap.
        game.WaitUntil(() => game.Shows(path));
        Open(game, path, "PromptInfo");
        game.Tap("PromptInfo_uiwindow/blue_suggest_ok_tab_status/right_btn");
    }

    [Fact]
    public void EachBuildingsColliderStandsUnderItsScaleRootAndOpensTheBuilding()
    {
        using (Harness game = Start())
        {
            UnityEngine.Transform root = game.Scene().Find("map_obj_root");
            string[] places = Enumerable.Range(0, root.childCount).Select(i => "FreeMap_scene/map_obj_root/" + root.GetChild(i).name).ToArray();
            // The map must hold exactly 16 building places.
            Assert.Equal(16, places.Length);
            // Each collider must sit under scale_root and not directly under its place.
            Assert.All(places, place => Assert.True(game.Shows(place + "/scale_root/block_mesh_collider") && !game.Shows(place + "/block_mesh_collider")));

            game.Tap("FreeMap_scene/map_obj_root/480056_d_place/scale_root/block_mesh_collider");
            // The popup's "Prisoners" text shows it is for the tapped building before its function
            // button is tapped.
            game.WaitUntil(() => game.IsOpen("BuildingBlockPop") && game.Labels("BuildingBlockPop").ContainsValue("Prisoners"));
            Open(game, "BuildingBlockPop_uiwindow/function_4_root/root_2/function_status/building_function_1_btn", "Jail");
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void AShopChestsBuyButtonBuysTheChest()
    {
        const string BUY = "Shop_uiwindow/items_list_page/chest_item_list_tab/chest_item_list_panel/items_chest_list_root/2001_d_chest_item/buy_root/buy_btn";
        using (Harness game = Start())
        {
            Open(game, "MainMetro_uiwindow/main_items_btn", "Shop");
            game.Tap("Shop_uiwindow/chest_group_btn");
            game.WaitUntil(() => game.Shows(BUY));
            Open(game, BUY, "PromptInfo");
            game.Tap("PromptInfo_uiwindow/blue_suggest_ok_tab_status/right_btn");
            // item_buy's two keys are checked together: the chest's id 2001 and 300.
            Assert.Equal(("2001", "300"), (Request(game, "item_buy")["key0"], Request(game, "item_buy")["key1"]));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void AResearchThatLacksFoodIsBoughtWithGems()
    {
        // Drill Yard's level 2 asks for 5,000,000 food; the city holds 45,000.
        using (Harness game = Start(Shipped("game_research", t => t["0"]["r"]["r0"][1]["a1"][0][2] = 5000000)))
        {
            OpenDrillYard(game);
            TapAndConfirm(game, "lack_resources_status/buy_btn");
            // All three keys of research_upgrade are compared as one tuple.
            Assert.Equal(("2", "0", "2"), (Request(game, "research_upgrade")["key0"], Request(game, "research_upgrade")["key1"], Request(game, "research_upgrade")["key2"]));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void AResearchWaitingForAnotherIsFinishedAtOnce()
    {
        using (Harness game = StartWhileAnotherResearchRuns())
        {
            OpenDrillYard(game);
            TapAndConfirm(game, "researching_other_status/normal_status/research_instant_btn");
            // The same three keys as in the gem-buy test, taken from the instant button while
            // research 1 runs.
            Assert.Equal(("1", "0", "2"), (Request(game, "research_upgrade")["key0"], Request(game, "research_upgrade")["key1"], Request(game, "research_upgrade")["key2"]));
            Assert.Empty(game.Exceptions);
        }
    }
}
