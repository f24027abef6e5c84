using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The forge part's windows opened as the program opens them (issue 11): the forge building of the
/// town (svr_city_list 540056, game_building 41, its popup's function button), the windows its
/// buttons open, and the requests they send, with the shipped tables (equip_material, svr_material,
/// svr_equip_gride, game_item 217). Parts that a view's tab group hides (a placeholder's tabs
/// share the window's root, the prefab is not shipped) are read through Text.
/// </summary>
public class ForgeJobsTests
{
    const int FORGE = 540056;  // the forge, level 2

    /// <summary>Logs in, taps the forge in the town and its popup's function button.</summary>
    private static Harness OpenForge()
    {
        Harness game = Harness.Start();
        game.Login();
        game.Tap("FreeMap_scene/map_obj_root/" + FORGE + "_d_place/scale_root/block_mesh_collider");
        game.WaitUntil(() => game.IsOpen("BuildingBlockPop"));
        game.Wait(0.6f);
        game.Tap("BuildingBlockPop_uiwindow/function_4_root/root_2/function_status/building_function_1_btn");
        game.WaitUntil(() => game.IsOpen("Forge") && !game.IsOpen("BuildingBlockPop"));
        return game;
    }

    private static void Open(Harness game, string button, string plugin)
    {
        game.Tap(button);
        game.WaitUntil(() => game.IsOpen(plugin));
    }

    /// <summary>The text of the label at path, shown or hidden.</summary>
    private static string Text(Harness game, string path)
    {
        return game.Find(path).GetComponent<UILabel>().text;
    }

    /// <summary>The server's last line for the command, once it came.</summary>
    private static string Line(Harness game, string command)
    {
        game.WaitUntil(() => game.ServerLines.Exists(l => l.StartsWith(command + " ")));
        return game.ServerLines.FindLast(l => l.StartsWith(command + " "));
    }

    [Fact]
    public void TheForgeBuildingOpensTheForgeWhoseEquipmentButtonOpensThePack()
    {
        using (Harness game = OpenForge())
        {
            Assert.Equal("Lv.2 Forge", game.Labels("Forge")["building_info_root/building_name_desc"]);
            Assert.Equal("0", Text(game, "Forge_uiwindow/base_grid/scroll_num_desc"));

            Open(game, "Forge_uiwindow/inventory_grid/equipment_info_root", "ForgePack");
            Dictionary<string, string> pack = game.Labels("ForgePack");
            Assert.Equal("Equipment", pack["forge_pack_page/window_top_root/title"]);
            Assert.Equal("You have no equipment yet.", pack["content/equip_pack_tab_status/no_equip_pack_list_status/no_equip_desc"]);
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void TheForgesMaterialsListTheOwnedOnesAndSellOne()
    {
        using (Harness game = OpenForge())
        {
            Open(game, "Forge_uiwindow/inventory_grid/material_info_root", "ForgeMatter");
            string row = "ForgeMatter_uiwindow/material_mat_list_root/101_d_material_mat_item";
            Assert.Equal("101-Iron Ore", Text(game, row + "/name_desc"));
            Assert.Equal("3", Text(game, row + "/num_desc"));

            Open(game, row, "ForgeMatterDetails");
            Assert.Equal("Smelted into the blades of the forge.", Text(game, "ForgeMatterDetails_uiwindow/material_base_info_root/desc"));
            Open(game, "ForgeMatterDetails_uiwindow/sell_btn", "PromptInfo");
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
    public void TheUnlockDialogBuysEquipmentGrids()
    {
        using (Harness game = Harness.Start())
        {
            game.Login();
            // As the shop's forge-grid item opens it when the pack is full.
            game.Send("ForgeUnlockEquipGride", "action_open", new Hashtable());
            game.WaitUntil(() => game.IsOpen("ForgeUnlockEquipGride"));

            Dictionary<string, string> dialog = game.Labels("ForgeUnlockEquipGride");
            Assert.Equal("217-Forge Expansion", dialog["item_info/name_desc"]);
            Assert.Equal("Own: 0", dialog["item_info/own_desc"]);
            // game_item 217's 200 gems, at game_basic's factor 197 (10000, one to one).
            Assert.Equal("200", dialog["buy_btn/gem_num"]);
            // game_basic's gem reminder (factor 25) is 0: every gem price asks first.
            Open(game, "ForgeUnlockEquipGride_uiwindow/buy_btn", "PromptInfo");
            game.Tap("PromptInfo_uiwindow/blue_suggest_ok_tab_status/right_btn");
            string line = Line(game, "add_equip_grid");
            Assert.Contains("key0=200", line);
            Assert.Contains("key1=4", line);
            Assert.Empty(game.Exceptions);
        }
    }
}
