using Xunit;
using static JobSteps;

/// <summary>
/// Faults of the Lord's and the dragon's skill reset and of the quests' empire tab,
/// taken the host's way from the start.
/// </summary>
public class FaultsSevenJobsTests
{
    [Fact]
    public void TheLordsResetButtonOpensTheSkillReset()
    {
        // svr_lord_skill spends a point on skill 101.
        using (Harness game = Start())
        {
            Open(game, "Main_uiwindow/hero_btn", "Lord");
            game.Tap("Lord_uiwindow/btn_group_root/skill_tab_btn");
            const string RESET = "Lord_uiwindow/tab_root/skill_tree_tab/lord_skill_tree_scroll_view/reset_skill_btn";
            game.WaitUntil(() => game.Shows(RESET));
            Open(game, RESET, "HeroResetSkill");
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void TheDragonsResetButtonOpensTheSkillReset()
    {
        using (Harness game = FaultsFiveJobsTests.OpenDragonSkill())
        {
            const string RESET = "DragonSkill_uiwindow/hero_skill_tree_scroll_view/reset_skill_btn";
            game.WaitUntil(() => game.Shows(RESET));
            Open(game, RESET, "HeroResetSkill");
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void OnlyTheTimeQuestTabsShowTheirRefresh()
    {
        using (Harness game = Start())
        {
            Open(game, "Quest", () => game.Tap("MainMetro_uiwindow/main_quests_btn"));
            const string REFRESH = "Quest_uiwindow/quest_list_page/time_quest_refresh_use_buton";
            game.WaitUntil(() => game.Shows("Quest_uiwindow/quest_list_page/list_tab_root/empire_list_root/101_d_top_quest_to_claim_item"));
            Assert.False(game.Shows(REFRESH));
            game.Tap("Quest_uiwindow/quest_list_page/daily_tab_btn");
            game.WaitUntil(() => game.Shows(REFRESH) && game.Labels("Quest").ContainsKey("quest_list_page/refresh_time_lb"));
            // Back on the empire tab the daily tab's refresh and refresh time are gone.
            game.Tap("Quest_uiwindow/quest_list_page/empire_tab_btn");
            game.WaitUntil(() => game.Shows("Quest_uiwindow/quest_list_page/list_tab_root/empire_list_root"));
            Assert.False(game.Shows(REFRESH));
            Assert.False(game.Labels("Quest").ContainsKey("quest_list_page/refresh_time_lb"));
            Assert.Empty(game.Exceptions);
        }
    }
}
