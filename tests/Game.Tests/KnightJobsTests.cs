using System.Collections.Generic;
using Xunit;
using static JobSteps;

/// <summary>
/// The knights, taken the host's way from the start: the town's knight hall, a knight's
/// row opening its detail, the detail's upgrade opening KnightExp, an exp item's use, and the hall
/// with no knights.
/// </summary>
public class KnightJobsTests
{
    /// <summary>The town's knight hall (building 33 at 40,48) from its popup.</summary>
    static void OpenHall(Harness game)
    {
        game.Tap("FreeMap_scene/map_obj_root/400048_d_place/scale_root/block_mesh_collider");
        game.WaitUntil(() => game.IsOpen("BuildingBlockPop") && game.Labels("BuildingBlockPop").ContainsValue("Knights"));
        Open(game, "KnightHall", () => game.Tap("BuildingBlockPop_uiwindow/function_4_root/root_2/function_status/building_function_1_btn"));
    }

    [Fact]
    public void AKnightsRowOpensItsDetailAndItsUpgradeUsesAnExpItem()
    {
        using (Harness game = Start())
        {
            OpenHall(game);
            // Gareth (knight 0): level 1, none of the 1,000 exp that level 2 needs (game_knight_exp).
            Open(game, "KnightHall_uiwindow/hero_list_panel/hero_list_root/0_d_hero_list_item", "KnightDetail");
            const string BAR = "knight_detail_page/knight_detail_root/exp_progress_bar/desc";
            Assert.Equal(("0-Gareth", "Level 1", "0/1,000"), (game.Labels("KnightDetail")["knight_detail_page/basic_info_root/knight_name"],
                game.Labels("KnightDetail")["knight_detail_page/basic_info_root/knight_level"], game.Labels("KnightDetail")[BAR]));
            // The upgrade lists the knight's exp item (game_item 1401, two in the bag); its use asks
            // the server, whose answer gives Gareth 500 exp (svr_knight_list_1401).
            Open(game, "KnightDetail_uiwindow/knight_detail_page/knight_detail_root/upgrade_status_root/upgrade_tab_status/knight_upgrade_btn", "KnightExp");
            const string ROW = "pop_window_page/exp_item_list_panel/exp_item_list_root/1401_d_exp_item_list_item/";
            Assert.Equal("Own: 2", game.Labels("KnightExp")[ROW + "own_num_desc"]);
            game.Tap("KnightExp_uiwindow/" + ROW + "own_item_tab_group/owned_item_tab_status/use_root/use_btn");
            Dictionary<string, string> use = Request(game, "item_use");
            Assert.Equal(("1401", "0"), (use["key0"], use["key1"]));
            game.WaitUntil(() => game.Labels("KnightExp").GetValueOrDefault("pop_window_page/basic_info_root/exp_progress_bar/desc") == "500/1,000");
            // KnightExp's close draws the detail anew; the detail closes by its button.
            game.Tap("KnightExp_uiwindow/back_btn");
            game.WaitUntil(() => !game.IsOpen("KnightExp") && game.Labels("KnightDetail")[BAR] == "500/1,000");
            game.Tap("KnightDetail_uiwindow/close_btn");
            game.WaitUntil(() => !game.IsOpen("KnightDetail"));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void TheHallWithNoKnightsSaysSo()
    {
        using (Harness game = Start(("svr_knight_list", "[]")))
        {
            OpenHall(game);
            Assert.Equal("You have no knights yet.", game.Labels("KnightHall")["no_hero_lb"]);
            Assert.Empty(game.Exceptions);
        }
    }
}
