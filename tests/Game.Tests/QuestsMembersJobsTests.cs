using System.Collections.Generic;
using Xunit;
using static JobSteps;

/// <summary>
/// Pages taken the host's way: the daily quests' timers, the alliance's member window.
/// </summary>
public class QuestsMembersJobsTests
{
    [Fact]
    public void TheDailyQuestsTimersCountDown()
    {
        // A daily quest running for an hour more; the shipped refresh time 4102444800.
        long end = System.DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 3600;
        string quests = "{\"daily\": {\"refresh_time\": 4102444800, \"quest_list\": [[0, 0, " + end + ", 2, 1, [[0, 200, 1]]]]},"
            + " \"alliance\": {\"refresh_time\": 0, \"quest_list\": []}, \"vip\": {\"refresh_time\": 0, \"quest_list\": []}}";
        using (Harness game = Start(("svr_time_quest_new", quests)))
        {
            Open(game, "Quest", () => game.Tap("MainMetro_uiwindow/main_quests_btn"));
            game.WaitUntil(() => game.Labels("Quest").Count > 0);
            game.Tap("Quest_uiwindow/quest_list_page/daily_tab_btn");
            string left = "quest_list_page/list_tab_root/time_quest_list_root/0_d_time_quest_ongoing_item/time_left_lb";
            game.WaitUntil(() => game.Labels("Quest").ContainsKey(left));
            Dictionary<string, string> before = game.Labels("Quest");
            Assert.NotEqual("00:00:00", before["quest_list_page/refresh_time_lb"]);
            // The game's clock follows the server's answers: wait until a second has passed.
            game.WaitUntil(() => game.Labels("Quest")["quest_list_page/refresh_time_lb"] != before["quest_list_page/refresh_time_lb"] && game.Labels("Quest")[left] != before[left], 10f);
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void TheAlliancesMemberWindowClosesByItsCloseButton()
    {
        using (Harness game = Start())
        {
            OpenAlliance(game);
            Open(game, "Alliance_uiwindow/alliance_main_page/member_btn", "AllianceMember");
            game.Tap("AllianceMember_uiwindow/close_btn");
            game.WaitUntil(() => !game.IsOpen("AllianceMember"));
            Assert.Empty(game.Exceptions);
        }
    }
}
