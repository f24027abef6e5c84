using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;
using static JobSteps;

/// <summary>
/// Faults of Main, Research, PlayerInfo and the dragon's skills, taken the host's way
/// from the start.
/// </summary>
public class FaultsFiveJobsTests
{
    /// <summary>One entry of svr_action_list: its id, type, category and params, an hour to go.</summary>
    static string Action(long id, int type, int category, string param)
    {
        long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        string basic = id + ",10001,1000100,0,0,1000100,0," + now + ",3600," + (now + 3600) + "," + type + ",0,0,0,0,1,0,1," + category + ",1,1,1,1";
        return "\"" + id + "\":{\"basic\":[" + basic + "],\"name_info\":{\"source\":[\"\",\"\",\"\",\"\"],\"target\":[\"\",\"\",\"\",\"\"]},\"param\":" + param + "}";
    }

    [Fact]
    public void MainsQueueTabsSwitchTheList()
    {
        // The farm's upgrade (category 1, listed first) and a troop training (category 2).
        string actions = "{" + Action(9001, 1, 1, "{\"pos\":420056,\"id\":11,\"target_lv\":4}") + "," + Action(9002, 4, 2, "{\"id\":1,\"num\":10}") + "}";
        using (Harness game = Start(("svr_action_list", actions)))
        {
            string rows = "Main_uiwindow/action_queue_root/action_list_root/";
            game.WaitUntil(() => game.Shows(rows + "9001_d_queue_item"));
            Assert.Equal("1", game.Labels("Main")["action_queue_root/task_train_btn/num_lb"]);
            game.Tap("Main_uiwindow/action_queue_root/task_train_btn");
            game.WaitUntil(() => game.Shows(rows + "9002_d_queue_item"));
            Assert.False(game.Shows(rows + "9001_d_queue_item"));
            game.Tap("Main_uiwindow/action_queue_root/task_build_btn");
            game.WaitUntil(() => game.Shows(rows + "9001_d_queue_item") && !game.Shows(rows + "9002_d_queue_item"));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void ResearchsTreeFillsAgainWhenItOpensASecondTime()
    {
        const string TECH = "Research_uiwindow/research_tree_page/tree_tab_root/tech_tree_scroll_view/1_d_tech_tree_root/0_d_tech_item";
        using (Harness game = Start())
        {
            // The research building's tree, closed by its back button, twice.
            for (int i = 0; i < 2; i++)
            {
                TroopsJobsTests.OpenBuilding(game, 500060, "Research", "Research");
                game.Tap("Research_uiwindow/research_list_page/research_list_panel/research_list_root/1_d_research_list_item");
                game.WaitUntil(() => game.Shows(TECH + "/research_status_root"));
                game.Tap("Research_uiwindow/back_btn");
                game.WaitUntil(() => !game.IsOpen("Research"));
            }
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void PlayerInfosStatsTabShowsEachGroupUnderItsTitle()
    {
        // svr_player's stats: two in group 0 (Honor), one in group 1 (Rule).
        using (Harness game = Start(Shipped("svr_player", t => t["key"] = JsonNode.Parse("{\"0\": [1200, 30], \"1\": [5]}"))))
        {
            Open(game, "Main_uiwindow/force_btn", "PlayerInfo");
            game.Tap("PlayerInfo_uiwindow/header_tab_root/stats_tab_btn");
            game.WaitUntil(() => game.Labels("PlayerInfo").Keys.Any(key => key.EndsWith("stats_list_root/item_root/item_list_root/item/data_desc")));
            // The first shown title and block are group 0's.
            Dictionary<string, string> labels = game.Labels("PlayerInfo");
            Assert.Equal("Honor", labels.First(pair => pair.Key.EndsWith("stats_list_root/title_root/title_desc")).Value);
            Assert.Equal("1,200", labels.First(pair => pair.Key.EndsWith("stats_list_root/item_root/item_list_root/item/data_desc")).Value);
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void ASkillWhoseSkillLevelRequirementIsMetIsUnlocked()
    {
        // Flame Breath (301) at 2 of 3; Scaled Hide (302) asks for it at 1.
        using (Harness game = OpenDragonSkill())
        {
            const string SKILL = "hero_skill_tree_scroll_view/tech_item_root/1_d_tech_item/";
            game.WaitUntil(() => game.IsOpen("DragonSkill") && game.Labels("DragonSkill").ContainsKey(SKILL + "tech_level_desc"));
            Assert.False(game.Shows("DragonSkill_uiwindow/" + SKILL + "lock_status"));
            Assert.Empty(game.Exceptions);
        }
    }

    /// <summary>
    /// Flame Breath (301) at 2. A dragon of level 3 with 700 exp (level 4 starts at 600) under a
    /// level limit of 10 (buff 195): its upgrade pops at the start; the claim's answer holds it at
    /// level 4, and the skill button opens the skill tree.
    /// </summary>
    internal static Harness OpenDragonSkill()
    {
        JsonNode dragon = JsonNode.Parse("{\"name\": \"Cinder\", \"lv\": 3, \"exp\": 700, \"avatar\": 1, \"dragon_image\": 0, \"status\": 0, \"plan_id\": 1, \"energy\": 80, \"next_recovery_time\": 0, \"action_id\": 0, \"equip\": {}}");
        Func<(string, string)> player = () => Shipped("svr_player", t => { t["has_dragon"] = 1; t["dragon"] = dragon.DeepClone(); });
        Harness game = Start(("svr_dragon_skill", "{\"301\": 2}"), Shipped("svr_buff", t => t[195] = 10), player());
        game.WaitUntil(() => game.IsOpen("DragonUpgrade"));
        dragon["lv"] = 4;
        game.SetTable("svr_player", player().Item2);
        game.Tap("DragonUpgrade_uiwindow/fenpei_btn");
        game.WaitUntil(() => game.IsOpen("DragonSkill"));
        return game;
    }
}
