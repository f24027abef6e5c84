using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static JobSteps;

/// <summary>
/// Faults of the framework seen from the host: a list filled again over its earlier
/// rows, a tap that is no press of the pointer, a controller that closes its own window, and the
/// main window on the world map.
/// </summary>
public class FrameworkFixesJobsTests
{
    [Fact]
    public void VipPrivilegesOfAnotherLevelReplaceThoseShownBefore()
    {
        using (Harness game = Start())
        {
            Open(game, "VIP", () => game.Tap("Main_uiwindow/vip_btn"));
            game.Tap("VIP_uiwindow/vip_main_page/vip_main_scroll_view/cur_stage_item/select_icon_btn_group/1_d_detail_select_btn");
            game.Wait(0.2f);
            game.Tap("VIP_uiwindow/vip_detail_page/detail_select_icon_btn_group/2_d_select_btn");
            game.Wait(0.2f);
            // game_vip_new: VIP 2's two privileges, without VIP 1's "+10 min".
            Transform list = game.Find("VIP_uiwindow/vip_detail_page/vip_detail_tab/footer_not_empty_tab/vip_detail_list_panel/list_root").transform;
            List<string> shown = Enumerable.Range(0, list.childCount).Select(i => list.GetChild(i))
                .Where(row => row.gameObject.activeSelf).Select(row => row.Find("buff_bonus_desc").GetComponent<UILabel>().text).ToList();
            Assert.Equal(2, shown.Count);
            Assert.DoesNotContain("+10 min", shown);
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void ATapClosesTheRewardDialogOfAChestsReward()
    {
        // Ten of the material chest 2001 and its key; opened, they give ten of item 200.
        using (Harness game = Start(("svr_bag", "{\"item_list\": {\"2001\": 10, \"2002\": 1}}")))
        {
            Open(game, "Shop", () => game.Tap("MainMetro_uiwindow/main_items_btn"));
            game.Tap("Shop_uiwindow/chest_group_btn");
            game.Tap("Shop_uiwindow/my_item_group_btn");
            Open(game, "OpenItem", () => game.Tap("Shop_uiwindow/items_list_page/my_chest_item_list_tab/my_chest_item_list_panel/items_my_chest_list_root/2001_d_chest_item/can_use_status/use_root/use_btn"));
            game.SetTable("svr_reward_window_new", "[{\"type\": 7, \"get_type\": 1, \"info\": {\"chest\": {\"id\": 2001, \"num\": 10}}, \"reward\": [[0, 200, 10]]}]");
            game.Tap("OpenItem_uiwindow/select_page/open_all_btn");
            string icon = "OpenItem_uiwindow/reward_list_root/0_d_reward_item/reward_icon";
            game.WaitUntil(() => game.Shows(icon));
            Open(game, "RewardDialog", () => game.Tap(icon));
            game.Tap("RewardDialog_uiwindow/item_desc");
            game.Wait(0.2f);
            Assert.False(game.IsOpen("RewardDialog"));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void ASoldMaterialLeavesTheForgesMaterials()
    {
        using (Harness game = Start())
        {
            OpenForge(game);
            Open(game, "Forge_uiwindow/inventory_grid/material_info_root", "ForgeMatter");
            string row = "ForgeMatter_uiwindow/crystal_material_page/caystal_material_tab_group/material_tab_status/material_mat_list_panel/material_mat_list_root/101_d_material_mat_item";
            Open(game, row, "ForgeMatterDetails");
            Open(game, "ForgeMatterDetails_uiwindow/material_detail_page/material_base_info_root/sell_root/sell_btn", "PromptInfo");
            // The server's material table after the sale of all three.
            game.SetTable("svr_material", "{}");
            game.Tap("PromptInfo_uiwindow/blue_suggest_ok_tab_status/right_btn");
            Line(game, "sold_to_system");
            game.WaitUntil(() => !game.IsOpen("ForgeMatterDetails") && !game.Shows(row));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void TheArrowBackHomeShowsAwayFromTheCityAndLeadsBack()
    {
        // svr_action_list: an attack march (type 12) arrived at 300,300 a minute ago, so the main
        // queue offers to view its fight there.
        long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        string march = "{\"9002\":{\"basic\":[9002,10001,1000100,0,0,3000300,0," + (now - 120) + ",60," + (now - 60) + ",12,1,0,0,0,1,0,1,3,1,1,1,1],"
            + "\"name_info\":{\"source\":[\"Aldric\",\"\",\"\",\"\"],\"target\":[\"\",\"\",\"\",\"\"]},\"param\":{}}}";
        using (Harness game = Start(("svr_action_list", march)))
        {
            game.Tap("MainMetro_uiwindow/world_map_btn");
            game.WaitUntil(() => SceneManager.GetCurScene() == "WorldMap" && !game.IsOpen("Cloud"));
            game.Tap("Main_uiwindow/action_queue_root/action_list_root/9002_d_queue_item/view_fighting_type");
            game.WaitUntil(() => Sent(game, "map_get", "key0=286"));
            game.WaitUntil(() => game.Shows("Main_uiwindow/distance_arrow"));
            // Back to the city at 100,100: the tiles around it are asked for again.
            game.Tap("Main_uiwindow/distance_arrow");
            game.WaitUntil(() => game.ServerLines.Count(l => (l + " ").StartsWith("map_get ") && (l + " ").Contains(" key0=86 ")) == 2);
            game.WaitUntil(() => !game.Shows("Main_uiwindow/distance_arrow"));
            Assert.Empty(game.Exceptions);
        }
    }
}
