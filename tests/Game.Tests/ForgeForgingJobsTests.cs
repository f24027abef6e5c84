using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static JobSteps;

/// <summary>
/// The forge's forging details window (ForgeForgingDetails), opened as the program opens it: the
/// forge hub's forging row while a suit is forged (svr_action_list: suit forge 9101, action type 64,
/// of scroll theme 1, suit 1). Its suit page shows the theme's suit: equip_scroll 1101 (equipment
/// 1101, 1,000 gold and 600 s a piece) in all seven conditions, the soul and the part of the highest
/// level (equip_soul 202, equip_parts 402), researches 242 and 253 (named by doc_rewards' type 8)
/// and the dragon level; the shipped player owns no scroll, no soul 202 and no part 402.
/// </summary>
public class ForgeForgingJobsTests
{
    const int FORGE = 540056;
    const string PAGE = "ForgeForgingDetails_uiwindow/suit_forging_details_page/";

    /// <summary>
    /// Logs in with a suit being forged (five minutes left, help asked), opens the forge from the
    /// town and taps its forging row.
    /// </summary>
    private static Harness OpenDetails(Dictionary<string, string> tables)
    {
        long now = System.DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        string basic = "9101,10001,1000100,0,0,0,0," + (now - 300) + ",600," + (now + 300) + ",64,0,1,0,0,1,0,1,1,1,1,1,1";
        tables["svr_action_list"] = "{\"9101\":{\"basic\":[" + basic + "],\"name_info\":{\"source\":[\"\",\"\",\"\",\"\"],\"target\":[\"\",\"\",\"\",\"\"]},\"param\":{\"suit_id\":1}}}";
        Harness game = Harness.Start(tables);
        game.Login();
        game.Tap("FreeMap_scene/map_obj_root/" + FORGE + "_d_place/scale_root/block_mesh_collider");
        game.WaitUntil(() => game.IsOpen("BuildingBlockPop"));
        game.Wait(0.6f);
        game.Tap("BuildingBlockPop_uiwindow/function_4_root/root_2/function_status/building_function_1_btn");
        game.WaitUntil(() => game.IsOpen("Forge") && !game.IsOpen("BuildingBlockPop"));
        game.Tap("Forge_uiwindow/forge_main_page/forging_equip_info_root");
        game.WaitUntil(() => game.IsOpen("ForgeForgingDetails") && game.Shows(PAGE + "header"));
        return game;
    }

    /// <summary>The texts of the requirement rows (all named "item"), in their order.</summary>
    private static List<string> Rows(Harness game)
    {
        List<string> rows = new List<string>();
        Transform root = game.Find(PAGE + "item_list_root").transform;
        for (int i = 0; i < root.childCount; i++)
        {
            if (root.GetChild(i).gameObject.activeSelf)
            {
                rows.Add(root.GetChild(i).Find("name_desc").GetComponent<UILabel>().text);
            }
        }
        return rows;
    }

    [Fact]
    public void TheForgingRowShowsTheSuitsConditionsAndWhatLacks()
    {
        using (Harness game = OpenDetails(new Dictionary<string, string>()))
        {
            // Seven pieces at 1,000 gold; the player has 12,000.
            Assert.Equal("7,000", game.Labels("ForgeForgingDetails")["suit_forging_details_page/header/base_info_root/gold_num_desc"]);
            // What lacks first (research, souls, the part), then what is met.
            List<string> rows = Rows(game);
            Assert.Equal(new[] { "(242)Research", "(253)Research" }, rows.GetRange(0, 2));
            Assert.Equal(4, rows.FindAll(r => r == "(202)202-Wyrm Soul   0/1").Count);
            Assert.Equal("(202)202-Wyrm Soul   0/3", rows[6]);
            Assert.Equal("(402)402-Wyrm Scale   0/7", rows[7]);
            Assert.Equal(new[] { "(0)Gold   12000/7000", "(0)Dragon Level" }, rows.GetRange(8, 2));
            // Neither button.
            string footer = PAGE + "forge_footer_status/";
            Assert.True(game.Shows(footer + "forge_btn_tab_group/cannot_forge_status") && game.Shows(footer + "instant_btn_tab_group/cannot_instant_status"));
            Assert.False(game.Shows(footer + "forge_btn_tab_group/can_forge_status"));
            Assert.False(game.Shows(footer + "instant_btn_tab_group/can_instant_status"));
            Assert.Empty(game.Exceptions);
        }
    }

    /// <summary>
    /// Seven scrolls 1101 (svr_scrolls_new), three souls 202, seven parts 402 and both researches:
    /// every condition is met.
    /// </summary>
    private static Dictionary<string, string> AllMet()
    {
        return new Dictionary<string, string>
        {
            { "svr_scrolls_new", "{\"1101\": {\"num\": 7, \"get_time\": 0}}" },
            { "svr_soul", "{\"201\": 5, \"202\": 3}" },
            { "svr_fragment", "{\"401\": 7, \"402\": 7}" },
            { "svr_research", "{\"0\": 1, \"62\": 1, \"242\": 1, \"253\": 1}" },
        };
    }

    [Fact]
    public void TheSuitPagesForgeButtonForgesTheSuit()
    {
        using (Harness game = OpenDetails(AllMet()))
        {
            Assert.Contains("(202)202-Wyrm Soul   3/3", Rows(game));
            Assert.Contains("(402)402-Wyrm Scale   7/7", Rows(game));
            string forge = "forge_footer_status/forge_btn_tab_group/can_forge_status/";
            // 600 s a piece at game_dragon's rate 3 for the level-2 part (a20), seven pieces.
            Assert.Equal("03:30:00", game.Labels("ForgeForgingDetails")["suit_forging_details_page/" + forge + "time_info/time_desc"]);
            game.Tap(PAGE + forge + "suit_forging_btn");
            // Theme 1, no gems, the gold and the seconds shown.
            string line = Line(game, "forge_soul_suit_equip");
            foreach (string param in new[] { "key0=1", "key1=0", "key2=7000", "key3=12600" })
            {
                Assert.Contains(param, line);
            }
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void TheSuitPagesInstantButtonForgesTheSuitForGems()
    {
        using (Harness game = OpenDetails(AllMet()))
        {
            string instant = "forge_footer_status/instant_btn_tab_group/can_instant_status/";
            Assert.Equal("210", game.Labels("ForgeForgingDetails")["suit_forging_details_page/" + instant + "gem_info/gem_num_desc"]);
            // game_basic's gem reminder is 0: the gems are confirmed first.
            game.Tap(PAGE + instant + "suit_instant_forging_btn");
            game.WaitUntil(() => game.IsOpen("PromptInfo"));
            game.Tap("PromptInfo_uiwindow/blue_suggest_ok_tab_status/right_btn");
            string line = Line(game, "forge_soul_suit_equip");
            foreach (string param in new[] { "key0=1", "key1=210", "key2=7000", "key3=0" })
            {
                Assert.Contains(param, line);
            }
            Assert.Empty(game.Exceptions);
        }
    }
}
