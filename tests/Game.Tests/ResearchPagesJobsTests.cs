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
        using (Harness game = Start(TroopsJobsTests.Actions(7001, 3, 1200, "{\"id\":0,\"target_lv\":2}")))
        {
            TroopsJobsTests.OpenBuilding(game, 500060, "Research", "Research");
            game.WaitUntil(() => game.Shows(ROW));
            Assert.True(game.Shows(RUNNING));
            Assert.True(game.Labels("Research").ContainsKey("research_list_page/gem_num_desc"));

            game.Tap(ROW);
            game.WaitUntil(() => game.Labels("Research").ContainsKey("research_tree_page/tree_page_title_desc"));
            Dictionary<string, string> labels = game.Labels("Research");
            Assert.False(game.Shows(ROW) || game.Shows(RUNNING));
            Assert.DoesNotContain(labels.Keys, key => key.Contains("research_list_item") || key.Contains("researching_info") || key.Contains("gem_num_desc"));

            game.Tap("Research_uiwindow/research_tree_page/tree_back_btn");
            game.WaitUntil(() => game.Shows(ROW));
            Assert.DoesNotContain(game.Labels("Research").Keys, key => key.Contains("tree_page_title_desc"));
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
            foreach (string tech in new[] { "0_d_tech_item", "1_d_tech_item", "0_d_tech_item" })
            {
                game.WaitUntil(() => game.Shows(TREE + tech));
                game.Tap(TREE + tech);
                game.WaitUntil(() => game.Shows("Research_uiwindow/research_detail_page"));
                // The running tech's detail hides the requirements; the waiting one's shows them.
                Assert.Equal(tech == "0_d_tech_item", game.Shows("Research_uiwindow/research_detail_page/require_info_root"));
                Assert.Equal(tech == "0_d_tech_item", game.Labels("Research").GetValueOrDefault(COST) == "45K/5K");
                game.Tap("Research_uiwindow/research_detail_page/detail_back_btn");
            }
            Assert.Empty(game.Exceptions);
        }
    }
}
