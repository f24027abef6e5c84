using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json.Nodes;
using Xunit;
using static JobSteps;

/// <summary>
/// Lists of a title row and rows below it, taken from the start: the rows after the title are laid
/// out below it (InstantianObjList's first-line flag false) and the title row stays shown.
/// </summary>
public class TitleRowsJobsTests
{
    [Fact]
    public void AShopChestsDetailShowsItsRewardsTitleAndRewards()
    {
        using (Harness game = Start())
        {
            const string LIST = "Shop_uiwindow/reward_item_list_panel/items_reward_list_root/";
            Open(game, "MainMetro_uiwindow/main_items_btn", "Shop");
            game.Tap("Shop_uiwindow/chest_group_btn");
            string chest = "Shop_uiwindow/items_list_page/chest_item_list_tab/chest_item_list_panel/items_chest_list_root/2001_d_chest_item";
            game.WaitUntil(() => game.Shows(chest));
            game.Tap(chest);
            // game_chest 2001 gives one 5-Minute Speed-up.
            game.WaitUntil(() => game.Shows(LIST + "items_reward_list_item"));
            Assert.Equal("5-Minute Speed-up", game.Labels("Shop")["reward_item_list_panel/items_reward_list_root/items_reward_list_item/item_name"]);
            Assert.Equal("x1", game.Labels("Shop")["reward_item_list_panel/items_reward_list_root/items_reward_list_item/item_total_num"]);
            Assert.True(game.Shows(LIST + "rewards_list_title_item"));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void TheConsulatesTroopsListShowsItsTitleAndTheTroops()
    {
        using (Harness game = Start(TroopsJobsTests.Reinforcement()))
        {
            const string LIST = "Consulate_uiwindow/consulate_page/have_encamped_troops_tab/have_encamped_troops_list_panel/have_encamped_troops_list_root/";
            TroopsJobsTests.OpenBuilding(game, 520052, "Allies", "Consulate");
            game.WaitUntil(() => game.Shows(LIST + "0_d_troop_item"));
            Assert.True(game.Shows(LIST + "allies_title"));

            // The reinforce page's list: its title row above the troop's row.
            const string REINFORCE = "Consulate_uiwindow/reinforce_troops_list_panel/reinforce_troops_list_root/";
            game.Send("Consulate", "action_open_reinforce_page");
            game.WaitUntil(() => game.Shows(REINFORCE + "0_d_troop_item"));
            Assert.True(game.Shows(REINFORCE + "title_root"));
            Assert.Equal("Reinforcements: 50/2000", game.Labels("Consulate")["reinforce_troops_list_panel/reinforce_troops_list_root/title_root/lb"]);
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void ACrystalsDetailShowsItsBoostsTitleAndItsBoost()
    {
        // Crystal 301 with one boost: buff 2 (Food Production).
        using (Harness game = Start(Shipped("equip_crystal", t => t["301"]["buff"] = JsonNode.Parse("{\"1\": [2, 5, 5, 0, 1]}"))))
        {
            OpenForge(game);
            Open(game, "Forge_uiwindow/inventory_grid/crystals_info_root", "ForgeMatter");
            string row = "ForgeMatter_uiwindow/crystal_material_page/caystal_material_tab_group/crystal_tab_status/crystal_mat_list_panel/crystal_mat_list_root/301_d_crystal_mat_item";
            game.WaitUntil(() => game.Shows(row));
            Open(game, row, "ForgeMatterDetails");
            game.WaitUntil(() => game.Shows("ForgeMatterDetails_uiwindow/matter_buff_root/matter_buff_item"));
            Dictionary<string, string> details = game.Labels("ForgeMatterDetails");
            Assert.Equal("Boosts", details.GetValueOrDefault("matter_buff_root/matter_buff_title/boost_lb"));
            Assert.Equal("Food Production", details["matter_buff_root/matter_buff_item/name_desc"]);
            Assert.Empty(game.Exceptions);
        }
    }
}
