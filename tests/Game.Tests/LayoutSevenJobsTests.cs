using System.Collections.Generic;
using Xunit;
using static JobSteps;

/// <summary>
/// Windows whose prefab files hold what their views and controllers read: the alliance
/// thread's footer tabs under its list page, Research's running row with its state buttons and
/// the Consulate's row with its mail button; from the host's start on the paths that `screen`
/// prints.
/// </summary>
public class LayoutSevenJobsTests
{
    [Fact]
    public void AnAllianceThreadsEditButtonShowsTheEditTabsButtons()
    {
        // The alliance thread's mail (svr_mail_detail_list_1).
        using (Harness game = Start())
        {
            Open(game, "Mail", () => game.Tap("MainMetro_uiwindow/main_mail_btn"));
            const string THREAD = "Mail_uiwindow/mail_page/mail_item_list/1_d_5002_d_1_d_mail_list_item";
            game.WaitUntil(() => game.Shows(THREAD));
            Open(game, "MailListInfo", () => game.Tap(THREAD));
            game.WaitUntil(() => game.Labels("MailListInfo").ContainsKey("mail_list_page/mail_item_list/0_d_5002_d_mail_list_item/normal_mail_status/have_unread_status/title_lb"));
            // The footer's tab outside edit mode, with the thread's counts and the edit button.
            const string FOOTER = "mail_list_page/mail_tab_root/";
            Assert.Equal("Total: 1", game.Labels("MailListInfo").GetValueOrDefault(FOOTER + "mail_unedit_tab/total_message_desc"));
            Assert.True(game.Shows("MailListInfo_uiwindow/" + FOOTER + "mail_unedit_tab/mail_edit_btn"));

            game.Tap("MailListInfo_uiwindow/" + FOOTER + "mail_unedit_tab/mail_edit_btn");
            game.WaitUntil(() => game.Shows("MailListInfo_uiwindow/" + FOOTER + "mail_edit_tab/mail_delete_btn"));
            Assert.False(game.Shows("MailListInfo_uiwindow/" + FOOTER + "mail_unedit_tab"));
            Assert.Equal("Total: 1", game.Labels("MailListInfo").GetValueOrDefault(FOOTER + "mail_edit_tab/edit_total_message_desc"));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void ResearchsRunningRowsSpeedUpOpensTheSpeedUp()
    {
        // Drill Yard (research 0) runs for 20 more minutes, helped by the alliance: its row on the
        // list page in the speed-up state.
        const string RUNNING = "Research_uiwindow/research_list_page/researching_info_root/0_d_researching_info_item/";
        using (Harness game = Start(TroopsJobsTests.Actions(7001, 3, 1200, "{\"id\":0,\"target_lv\":2}", 1)))
        {
            TroopsJobsTests.OpenBuilding(game, 500060, "Research", "Research");
            game.WaitUntil(() => game.Shows(RUNNING + "speed_up_status"));
            Assert.True(game.Shows(RUNNING + "speed_up_status/researching_speed_up_btn"));
            Open(game, "SpeedUp", () => game.Tap(RUNNING + "speed_up_status/researching_speed_up_btn"));
            Assert.Matches("^00:(19:[0-5][0-9]|20:00)$", game.Labels("SpeedUp")["normal_tab/progress_bar"]);
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void TheConsulatesRowMailButtonWritesToTheTroopsOwner()
    {
        const string ROW = "Consulate_uiwindow/consulate_page/have_encamped_troops_tab/have_encamped_troops_list_panel/have_encamped_troops_list_root/0_d_troop_item/";
        using (Harness game = Start(TroopsJobsTests.Reinforcement()))
        {
            TroopsJobsTests.OpenBuilding(game, 520052, "Allies", "Consulate");
            game.WaitUntil(() => game.Shows(ROW.TrimEnd('/')));
            Assert.True(game.Shows(ROW + "troop_list_item_mail_btn"));
            Open(game, "MailWrite", () => game.Tap(ROW + "troop_list_item_mail_btn"));
            Assert.Equal("Brenna", game.Labels("MailWrite")["can_not_input_tab/to_display"]);
            Assert.Empty(game.Exceptions);
        }
    }
}
