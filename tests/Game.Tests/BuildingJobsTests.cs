using System;
using System.Collections.Generic;
using System.IO;
using Xunit;
using static JobSteps;

/// <summary>
/// Building and upgrading from the town, as a player does: a building tapped at its place, its
/// popup's upgrade button, the upgrade window's buttons; Main's build button, a building chosen and
/// placed. The server stand-in answers building_upgrade with the tables a server holds after it
/// (svr_city_list, svr_action_list), which the tests write as that server would.
/// </summary>
public class BuildingJobsTests
{
    const int FARM = 420056;    // farm (game_building 11), level 3: to level 4 for 5,000 food and castle level 5, 900 s
    const int HOUSE = 520044;   // house (game_building 4), level 2: to level 3 for 50,000 wood (30,000 in the city)

    /// <summary>
    /// The upgrade window of the building at pos, through its popup's upgrade button.
    /// </summary>
    static void OpenUpgrade(Harness game, int pos)
    {
        game.Tap("FreeMap_scene/map_obj_root/" + pos + "_d_place/scale_root/block_mesh_collider");
        game.WaitUntil(() => game.IsOpen("BuildingBlockPop"));
        game.Wait(0.6f);
        Open(game, "BuildingDetail", () => game.Tap("BuildingBlockPop_uiwindow/function_4_root/root_1/function_status/building_upgrade_btn"));
    }

    /// <summary>
    /// The server's svr_city_list as shipped, with the farm at level.
    /// </summary>
    static string CityWithFarmAt(Harness game, int level)
    {
        string city = File.ReadAllText(Path.Combine(game.DataDir, "svr_city_list.json"));
        return city.Replace("\"" + FARM + "\": [11, 3]", "\"" + FARM + "\": [11, " + level + "]");
    }

    [Fact]
    public void TheUpgradeShowsItsRequirementsAndSendsTheBuildThatTheTownThenShows()
    {
        using (Harness game = Start())
        {
            OpenUpgrade(game, FARM);
            Dictionary<string, string> labels = game.Labels("BuildingDetail");
            Assert.Equal("Lv.3 Farm", labels["building_info_root/building_name_desc"]);
            Assert.Equal("Lv.4", labels["next_level_lb"]);
            Assert.Equal("Food", labels["require_list_root/0_d_requirement_item/name_desc"]);
            Assert.Equal("45K/5K", labels["require_list_root/0_d_requirement_item/requirement_item_status/meet_status/Label"]);
            Assert.Equal("Castle", labels["require_list_root/1_d_requirement_item/name_desc"]);
            Assert.Equal("5/5", labels["require_list_root/1_d_requirement_item/requirement_item_status/meet_status/Label"]);
            Assert.Equal("00:15:00", labels["upgrade_btn/time_lb"]);
            Assert.Equal("15", labels["instant_btn/gem_lb"]);   // 900 s at 60 s a gem

            // The server then holds the farm's upgrade (action type 1) ending in 900 s.
            long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            string basic = "9001,10001,1000100,0,0,1000100,0," + now + ",900," + (now + 900) + ",1,0,0,0,0,1,0,1,1,1,1,1,1";
            game.SetTable("svr_action_list", "{\"9001\":{\"basic\":[" + basic + "],\"name_info\":{\"source\":[\"\",\"\",\"\",\"\"],\"target\":[\"\",\"\",\"\",\"\"]}," +
                "\"param\":{\"pos\":" + FARM + ",\"id\":11,\"target_lv\":4}}}");
            game.Tap("BuildingDetail_uiwindow/upgrade_btn");
            Dictionary<string, string> request = Request(game, "building_upgrade");
            Assert.Equal(("0", FARM.ToString(), "11", "4", "900"), (request["key0"], request["key1"], request["key2"], request["key3"], request["key4"]));

            game.WaitUntil(() => game.Shows("FreeMap_scene/map_obj_root/" + FARM + "_d_place/scale_root/main_root/in-building-1"));
            game.WaitUntil(() => !game.IsOpen("BuildingDetail"));
            Assert.Equal("1", game.Labels("Main")["action_queue_root/task_build_btn/num_lb"]);
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void TheInstantUpgradeSpendsTheGemsOnceConfirmedAndTheTownShowsTheNewLevel()
    {
        using (Harness game = Start())
        {
            OpenUpgrade(game, FARM);
            game.SetTable("svr_city_list", CityWithFarmAt(game, 4));
            Open(game, "PromptInfo", () => game.Tap("BuildingDetail_uiwindow/instant_btn"));
            Assert.Equal("Spend gems to finish it at once?", game.Labels("PromptInfo")["base_info_root/info_desc"]);
            game.Tap("PromptInfo_uiwindow/blue_suggest_ok_tab_status/right_btn");
            Dictionary<string, string> request = Request(game, "building_upgrade");
            Assert.Equal(("1", FARM.ToString(), "4", "15"), (request["key0"], request["key1"], request["key3"], request["key4"]));

            game.WaitUntil(() => game.Shows("FreeMap_scene/map_obj_root/" + FARM + "_d_place/level/level-4"));
            game.WaitUntil(() => !game.IsOpen("BuildingDetail"));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void AnUpgradeWithAResourceShortOpensTheResourceWindowInsteadOfBuilding()
    {
        using (Harness game = Start())
        {
            OpenUpgrade(game, HOUSE);
            Dictionary<string, string> labels = game.Labels("BuildingDetail");
            Assert.Equal("Wood", labels["require_list_root/0_d_requirement_item/name_desc"]);
            Assert.Equal("30K/50K", labels["require_list_root/0_d_requirement_item/requirement_item_status/not_meet_status/Label"]);
            Assert.Equal("215", labels["instant_btn/gem_lb"]);  // 20,000 wood at 100 a gem and 900 s at 60 s a gem

            Open(game, "Resource", () => game.Tap("BuildingDetail_uiwindow/upgrade_btn"));
            Assert.DoesNotContain(game.ServerLines, l => l.StartsWith("building_upgrade"));
            // The wood tab shows what lacks.
            Assert.Contains("-20K", game.Labels("Resource").Values);
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void ANewBuildingChosenFromMainIsPlacedInTheTownAndSent()
    {
        using (Harness game = Start())
        {
            Open(game, "CreateBuilding", () => game.Tap("Main_uiwindow/build_btn"));
            Dictionary<string, string> labels = game.Labels("CreateBuilding");
            Assert.Equal("16/20", labels["building_num_lb"]);   // svr_buff 81 and 82: 5 outside, 15 inside
            Assert.Equal("11-Farm", labels["building_list_root/0_d_building_item/name_lb"]);
            game.Tap("CreateBuilding_uiwindow/building_list_root/0_d_building_item");
            game.Wait(0.3f);
            labels = game.Labels("CreateBuilding");
            Assert.Equal("Food", labels["require_list_root/0_d_requirement_item/name_desc"]);
            Assert.Equal("45K/1K", labels["require_list_root/0_d_requirement_item/requirement_item_status/meet_status/Label"]);
            Assert.Equal("00:01:00", labels["build_btn/time_lb"]);

            // The build button hands the farm to the town, which places it near the view; its
            // placing grid's select marker confirms the place.
            game.Tap("CreateBuilding_uiwindow/build_btn");
            string block = "FreeMap_scene/map_obj_root/moving_block";
            game.WaitUntil(() => game.Shows(block + "/scale_root/main_root/11-1"));
            Assert.False(game.IsOpen("CreateBuilding"));
            game.Wait(0.5f);
            game.Tap(block + "/block_root/free_obj_under_root/select");
            Dictionary<string, string> request = Request(game, "building_upgrade");
            Assert.Equal(("0", "11", "1", "60"), (request["key0"], request["key2"], request["key3"], request["key4"]));
            Assert.Empty(game.Exceptions);
        }
    }
}
