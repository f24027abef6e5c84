/*
 * Drives the Research window through the host: each test starts a Harness with optional table
 * overrides, opens the research building 500060 through the TroopsJobsTests helper, and then taps
 * parts by their full path. It waits on what is shown or on the window's label map, whose keys
 * leave out the "Research_uiwindow/" prefix. Server calls are checked through Request, and each
 * test ends by asserting that the game raised no exceptions.
 */
using System.Collections.Generic;
using Xunit;
using static JobSteps;

/// <summary>
/// The Research window's pages, taken from the host's start: each page's parts show on that page
/// alone (the prefab file puts them under their page).
/// </summary>
public class ResearchPagesJobsTests
{
    [Fact]
    public void ResearchShowsTheListsAndTheTreesPartsOnTheirPageAlone()
    {
        // Drill Yard (research 0) runs for 20 more minutes: the list page shows its running row.
        const string ROW = "Research_uiwindow/research_list_page/research_list_panel/research_list_root/1_d_research_list_item";
        const string RUNNING = "Research_uiwindow/research_list_page/researching_info_root/0_d_researching_info_item";
        // 1200 is the seconds left on the running research, the 20 minutes above; the JSON names
        // research 0 with the level it is going to.
        using (Harness game = Start(TroopsJobsTests.Actions(7001, 3, 1200, "{\"id\":0,\"target_lv\":2}")))
        {
            TroopsJobsTests.OpenBuilding(game, 500060, "Research", "Research");
            game.WaitUntil(() => game.Shows(ROW));
            Assert.True(game.Shows(RUNNING));
            // The gem label is on the list page only, so the test can later check that it is gone
            // on the tree page.
            Assert.True(game.Labels("Research").ContainsKey("research_list_page/gem_num_desc"));

            game.Tap(ROW);
            game.WaitUntil(() => game.Labels("Research").ContainsKey("research_tree_page/tree_page_title_desc"));
            Dictionary<string, string> labels = game.Labels("Research");
            Assert.False(game.Shows(ROW) || game.Shows(RUNNING));
            // Keys are matched by substring, so any list-row, running-info or gem label still
            // reported after the switch fails the test.
            Assert.DoesNotContain(labels.Keys, key => key.Contains("research_list_item") || key.Contains("researching_info") || key.Contains("gem_num_desc"));

            game.Tap("Research_uiwindow/research_tree_page/tree_back_btn");
            game.WaitUntil(() => game.Shows(ROW));
            // The reverse check: after going back, no tree-page title label is left among the
            // labels.
            Assert.DoesNotContain(game.Labels("Research").Keys, key => key.Contains("tree_page_title_desc"));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void ACategorysTreeLeftAndOpenedAgainShowsItsTechs()
    {
        // The label key is the tech path from DepthsTownJobsTests with the window prefix cut off,
        // because label keys are relative to the window.
        string name = DepthsTownJobsTests.TECH.Substring("Research_uiwindow/".Length) + "/research_status_root/normal_status/tech_name_desc";
        using (Harness game = Start())
        {
            TroopsJobsTests.OpenBuilding(game, 500060, "Research", "Research");
            // Two rounds, so the second opening of the same category must show its techs again
            // after the tree was left.
            for (int i = 0; i < 2; i++)
            {
                game.Tap(LIST_ROW);
                game.WaitUntil(() => game.Labels("Research").ContainsKey(name));
                Assert.Equal("0-Drill Yard", game.Labels("Research")[name]);
                game.Tap("Research_uiwindow/research_tree_page/tree_back_btn");
                game.WaitUntil(() => game.Shows(LIST_ROW));
            }
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void AWaitingTechsDetailShownAfterTheRunningOnesPrintsItsRequirements()
    {
        const string TREE = "Research_uiwindow/research_tree_page/tree_tab_root/tech_tree_scroll_view/1_d_tech_tree_root/";
        const string COST = "research_detail_page/require_info_root/require_list_root/item/requirement_item_status/meet_status/Label";
        using (Harness game = DepthsTownJobsTests.StartWhileAnotherResearchRuns())
        {
            TroopsJobsTests.OpenBuilding(game, 500060, "Research", "Research");
            game.Tap("Research_uiwindow/research_list_page/research_list_panel/research_list_root/1_d_research_list_item");
            // Tech 0, then tech 1, then tech 0 again, so the requirements root has to come back
            // after the other tech's detail hid it.
            foreach (string tech in new[] { "0_d_tech_item", "1_d_tech_item", "0_d_tech_item" })
            {
                game.WaitUntil(() => game.Shows(TREE + tech));
                game.Tap(TREE + tech);
                game.WaitUntil(() => game.Shows("Research_uiwindow/research_detail_page"));
                // The running tech's detail hides the requirements; the waiting one's shows them.
                Assert.Equal(tech == "0_d_tech_item", game.Shows("Research_uiwindow/research_detail_page/require_info_root"));
                // GetValueOrDefault gives null when the cost label is missing, so tech 1's detail
                // compares false instead of throwing.
                Assert.Equal(tech == "0_d_tech_item", game.Labels("Research").GetValueOrDefault(COST) == "45K/5K");
                game.Tap("Research_uiwindow/research_detail_page/detail_back_btn");
            }
            Assert.Empty(game.Exceptions);
        }
    }

    /// <summary>
    /// Shared by the tests below; LIST_ROW is the same path as the first test's ROW.
    /// </summary>
    const string LIST_ROW = "Research_uiwindow/research_list_page/research_list_panel/research_list_root/1_d_research_list_item";
    const string TREE_ROOT = "Research_uiwindow/research_tree_page/tree_tab_root/tech_tree_scroll_view/1_d_tech_tree_root/";

    [Fact]
    public void ATopLevelTechAndATechWithALevelBuffNameTheirLevels()
    {
        // Drill Yard (0) at its top level 3, and its copy 1 at level 1 with its level buff (a5: buff 9) shown (a4).
        using (Harness game = Start(Shipped("game_research", t => { t["1"] = t["0"].DeepClone(); t["1"]["a"]["a0"] = 1; t["1"]["a"]["a4"] = 1; t["1"]["a"]["a5"] = 9; }),
            ("svr_research", "{\"0\": 3, \"1\": 1, \"62\": 1}")))
        {
            TroopsJobsTests.OpenBuilding(game, 500060, "Research", "Research");
            game.Tap(LIST_ROW);
            game.WaitUntil(() => game.Shows(TREE_ROOT + "0_d_tech_item"));
            game.Tap(TREE_ROOT + "0_d_tech_item");
            game.WaitUntil(() => game.Labels("Research").ContainsKey("research_detail_page/max_level_status_root/mastered_plus_desc"));
            // Tech 0 is at its top level 3, so the detail shows the max-level status instead of
            // the buff values.
            Assert.Equal("Fully researched", game.Labels("Research")["research_detail_page/max_level_status_root/mastered_plus_desc"]);
            game.Tap("Research_uiwindow/research_detail_page/detail_back_btn");
            // Going back and opening tech 1 checks that the detail page resets what the max-level
            // view had hidden.
            game.WaitUntil(() => game.Shows(TREE_ROOT + "1_d_tech_item"));
            game.Tap(TREE_ROOT + "1_d_tech_item");
            const string BUFF = "research_detail_page/basic_info_root/top_info/buff_desc_root/";
            game.WaitUntil(() => game.Labels("Research").ContainsKey(BUFF + "next_desc"));
            Assert.Equal(("Current: 3%", "Next level: 6%"), (game.Labels("Research")[BUFF + "cur_desc"], game.Labels("Research")[BUFF + "next_desc"]));
            // The top level's detail hid the requirements and rewards; this one shows them again.
            Assert.True(game.Shows("Research_uiwindow/research_detail_page/require_info_root"));
            Assert.True(game.Shows("Research_uiwindow/research_detail_page/reward_info_root"));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void AResearchFinishedFreeShowsItsNewLevelOnTheTree()
    {
        // Drill Yard's level 2 ends in 20 seconds: the free finish shows.
        const string RUNNING = "Research_uiwindow/research_list_page/researching_info_root/0_d_researching_info_item/";
        // Only 20 seconds are left, which brings up the free finish button instead of a paid
        // speed-up.
        using (Harness game = Start(TroopsJobsTests.Actions(7001, 3, 20, "{\"id\":0,\"target_lv\":2}")))
        {
            TroopsJobsTests.OpenBuilding(game, 500060, "Research", "Research");
            game.WaitUntil(() => game.Shows(RUNNING + "free_status/researching_free_btn"));
            // The answer: the research done, no action left.
            game.SetTable("svr_research", "{\"0\": 2, \"62\": 1}");
            game.SetTable("svr_action_list", "{}");
            game.Tap(RUNNING + "free_status/researching_free_btn");
            // The request's first key is the action id 7001 given to Actions above.
            Assert.Equal("7001", Request(game, "free_speed_up")["key0"]);
            // Waits on the model rather than the screen, so that the tree is opened only after the
            // new level has been read.
            game.WaitUntil(() => ResearchModel.GetLevel(0) == 2);
            game.Tap(LIST_ROW);
            game.WaitUntil(() => game.Shows(TREE_ROOT + "0_d_tech_item"));
            // TREE_ROOT.Substring(18) drops "Research_uiwindow/" (18 characters) to form the label
            // key; "2/3" is the new level over the top level 3.
            Assert.Equal("2/3", game.Labels("Research")[TREE_ROOT.Substring(18) + "0_d_tech_item/research_status_root/normal_status/tech_level_desc"]);
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void ACategorysFirstResearchOfTheWindowShowsItAsLastResearched()
    {
        using (Harness game = Start())
        {
            TroopsJobsTests.OpenBuilding(game, 500060, "Research", "Research");
            game.Tap(LIST_ROW);
            game.WaitUntil(() => game.Shows(TREE_ROOT + "0_d_tech_item"));
            // No research has been started in this window yet, so the last-researched status stays
            // hidden.
            Assert.False(game.Shows(TREE_ROOT + "last_operate_research_status"));
            game.Tap(TREE_ROOT + "0_d_tech_item");
            // The instant button opens a PromptInfo confirmation; its right button confirms, and
            // only then is research_upgrade sent.
            Open(game, "Research_uiwindow/research_detail_page/requirements_met_status/research_instant_btn", "PromptInfo");
            game.Tap("PromptInfo_uiwindow/blue_suggest_ok_tab_status/right_btn");
            Request(game, "research_upgrade");
            // The status appears only once the upgrade request has been answered, and it names the
            // tech just researched.
            game.WaitUntil(() => game.Shows(TREE_ROOT + "last_operate_research_status"));
            Assert.Equal("Last researched: 0-Drill Yard", game.Labels("Research")[TREE_ROOT.Substring(18) + "last_operate_research_status/last_operate_research_desc"]);
            Assert.Empty(game.Exceptions);
        }
    }
}
