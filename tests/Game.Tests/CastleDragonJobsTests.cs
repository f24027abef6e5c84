/*
 * Exercises the castle's window, its skin list and the dragon trial window by tapping buildings on
 * the town map and then their popup's function buttons. Trial builds a modified copy of the
 * shipped svr_trial table, so a test can start or answer with a chosen shard count and monster
 * mode. OpenCastleFunction and OpenTrial hold the tap-and-wait sequences the tests share. Tests
 * that change a server answer call SetTable before tapping the button whose request reads it, then
 * check the labels that answer produces.
 */
using System.Collections.Generic;
using System.IO;
using Xunit;

/// <summary>
/// The castle's pages and skins and the dragon trial's buttons from the
/// program's start: the castle (level 5) tapped in the town, the trial from its altar.
/// </summary>
public class CastleDragonJobsTests
{
    /// <summary>svr_trial as shipped with the shards and the monster's mode set.</summary>
    static string Trial(long shards, int rage_mode)
    {
        // Reads the shipped file from disk on every call, so each result starts from the
        // unmodified table and changes never accumulate between calls.
        JSONObject trial = new JSONObject(File.ReadAllText(Path.Combine(Harness.Root, "stubs", "GameServer", "data", "svr_trial.json")));
        // Only these two fields change; for example Trial(5, 1) gives the shipped table with
        // dragon_shard 5 and the monster's rage_mode 1.
        trial.SetField("dragon_shard", shards);
        trial["monster"].SetField("rage_mode", rage_mode);
        // Returns the serialized text, the form that Start and SetTable take.
        return trial.ToString();
    }

    /// <summary>The castle's popup, then its function button of that number.</summary>
    static void OpenCastleFunction(Harness game, int number, string plugin)
    {
        game.Tap("FreeMap_scene/map_obj_root/480048_d_place/scale_root/block_mesh_collider");
        game.WaitUntil(() => game.IsOpen("BuildingBlockPop"));
        // A fixed wait, not a condition, stands between the popup's opening and the button tap.
        game.Wait(0.6f);
        // The slot maps from number: root_(number + 1) holds building_function_number_btn, so
        // number 1 taps root_2/function_status/building_function_1_btn under the castle's
        // five-slot function_5_root; Open wraps the tap and waits for the plugin's window.
        JobSteps.Open(game, plugin, () => game.Tap("BuildingBlockPop_uiwindow/function_5_root/root_" + (number + 1) + "/function_status/building_function_" + number + "_btn"));
    }

    static void OpenTrial(Harness game)
    {
        game.Tap("FreeMap_scene/map_obj_root/560048_d_place/scale_root/block_mesh_collider");
        // The popup must also carry a "Trial" label before the tap, so the tap lands on this
        // building's popup and not on one still closing.
        game.WaitUntil(() => game.IsOpen("BuildingBlockPop") && game.Labels("BuildingBlockPop").ContainsValue("Trial"));
        // The trial building's popup has four slots, and its first function button sits in root_2.
        game.Tap("BuildingBlockPop_uiwindow/function_4_root/root_2/function_status/building_function_1_btn");
        // Waiting for the monster's HP label key makes sure the trial's data is laid out, not only
        // that the window is open.
        game.WaitUntil(() => game.IsOpen("DragonTrial") && game.Labels("DragonTrial").ContainsKey("monster_info_root/monster_hp_progress/desc"));
    }

    [Fact]
    public void TheCastlesTroopsBuildingsAndProductionPagesShowTheirValues()
    {
        using (Harness game = JobSteps.Start())
        {
            OpenCastleFunction(game, 1, "Castle");
            // svr_buff 108: room for 500 defenders; svr_city_list's 300 troops all defend.
            Assert.Equal("300/500", game.Labels("Castle")["defend_num_lb"]);
            // Each overview item switches the Castle window to its page; the short fixed waits let
            // the page's labels fill before they are read.
            game.Tap("Castle_uiwindow/overview_troops_item");
            game.Wait(0.2f);
            // svr_city_list: 300 of troop 0, 120 of fort 0.
            Dictionary<string, string> labels = game.Labels("Castle");
            Assert.Equal("300", labels["troops_page/troop_list_root/0_d_troop_list_item/num_lb"]);
            Assert.Equal("120", labels["troops_page/fort_list_root/0_d_fort_list_item/num_lb"]);
            game.Tap("Castle_uiwindow/overview_building_item");
            game.Wait(0.2f);
            // The row's name carries both 11 and 3, and its level label reads Lv.3.
            Assert.Equal("Lv.3", game.Labels("Castle")["building_list/economic_list_root/11_d_3_d_building_list_item/level_lb"]);
            // Switching to the building page hides the troops page opened just before.
            Assert.False(game.Shows("Castle_uiwindow/troops_page"));
            // The food row: 960 base, 1,200 in all, the bonuses 25% in all and 10% of research.
            game.Tap("Castle_uiwindow/production_root/1_d_production_detail");
            game.Wait(0.2f);
            labels = game.Labels("Castle");
            // Labels format thousands with commas and add "/h" for hourly production.
            Assert.Equal("1,200/h", labels["production_page/final_production_lb"]);
            Assert.Equal("+25%", labels["production_page/total_bonus_lb"]);
            Assert.Equal("+10%", labels["production_page/research_bonus_lb"]);
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void TheTrialsShardButtonOpensTheShardShopAndTheRageSwitchChangesTheMode()
    {
        // 5 shards, short of an attack's 10 (game_basic 132).
        using (Harness game = JobSteps.Start(("svr_trial", Trial(5, 0))))
        {
            OpenTrial(game);
            // With 5 shards, below the attack cost, the get-shards root shows.
            Assert.True(game.Shows("DragonTrial_uiwindow/get_dragonshard_root"));
            game.Tap("DragonTrial_uiwindow/get_dragonshard_root/get_dragonshard_btn");
            game.WaitUntil(() => game.IsOpen("DragonShardBuy"));
            // Once the shard shop opens, the trial's get-shards root is hidden.
            Assert.False(game.Shows("DragonTrial_uiwindow/get_dragonshard_root"));
            // The rage mode's answer: the monster in rage, an attack at 20 shards (game_basic 133).
            game.SetTable("svr_trial", Trial(5, 1));
            game.Tap("DragonTrial_uiwindow/dragon_trial_base_root/violent_btn_status/violent_btn");
            // The rage request goes out with key0 set to 1; the normal request below goes out with
            // 0.
            Assert.Equal("1", JobSteps.Request(game, "trial_rage_mode")["key0"]);
            // The switch flips once the answer is applied: the violent button gives way to the
            // normal one.
            game.WaitUntil(() => game.Shows("DragonTrial_uiwindow/dragon_trial_base_root/violent_btn_status/normal_btn"));
            Assert.Equal("20", game.Labels("DragonTrial")["dragon_trial_base_root/status_root/cant_free_attack_status/attack_cost_desc"]);
            // No Mask window stays open after the switch.
            Assert.False(game.IsOpen("Mask"));
            game.Tap("DragonTrial_uiwindow/dragon_trial_base_root/violent_btn_status/normal_btn");
            Assert.Equal("0", JobSteps.Request(game, "trial_normal_mode")["key0"]);
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void TheTrialKeepsTheShardsAndTheRageSwitchAfterAnAttack()
    {
        using (Harness game = JobSteps.Start())
        {
            OpenTrial(game);
            game.Tap("DragonTrial_uiwindow/trial_bg");
            // Waits for the trial_attack request; the fixed 1 s wait after it lets the answer
            // apply before the labels are read.
            JobSteps.Request(game, "trial_attack");
            game.Wait(1f);
            // After the attack the shard count reads 120, and the switch still shows its violent
            // button.
            Assert.Equal("120", game.Labels("DragonTrial")["dragon_trial_base_root/dragonshard_own_root/dragonshard_own_desc"]);
            Assert.True(game.Shows("DragonTrial_uiwindow/dragon_trial_base_root/violent_btn_status/violent_btn"));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void TheCastlesSkinButtonListsTheDefaultAndTheOwnedSkin()
    {
        using (Harness game = JobSteps.Start())
        {
            game.Tap("FreeMap_scene/map_obj_root/480048_d_place/scale_root/block_mesh_collider");
            game.WaitUntil(() => game.IsOpen("BuildingBlockPop"));
            game.Wait(0.6f);
            // The castle's popup has a third slot, root_3, labelled Skins, whose button is
            // building_function_2_btn.
            Assert.Equal("Skins", game.Labels("BuildingBlockPop")["function_5_root/root_3/function_status"]);
            JobSteps.Open(game, "CastleChangeSkin", () => game.Tap("BuildingBlockPop_uiwindow/function_5_root/root_3/function_status/building_function_2_btn"));
            // game_castle_skin: skin 1 at castle level 5, in use; svr_castle_image_new: skin 2 owned.
            Assert.Equal("Stone Keep", game.Labels("CastleChangeSkin")["skin_name_desc"]);
            // Tapping the other skin's row replaces the name shown for the skin in use.
            game.Tap("CastleChangeSkin_uiwindow/skin_change_list_panel/skin_change_list_root/1_d_1_d_skin_change_list_item");
            game.Wait(0.2f);
            Assert.Equal("Winter Citadel", game.Labels("CastleChangeSkin")["skin_name_desc"]);
            Assert.Empty(game.Exceptions);
        }
    }
}
