using System.Collections.Generic;
using Xunit;
using static JobSteps;

/// <summary>
/// The Alliance window's management page (alliance manage job), from the start.
/// </summary>
public class AllianceManageJobsTests
{
    const string PAGE = "Alliance_uiwindow/alliance_management_page/";
    const string CHANCELLOR = PAGE + "manage_status_root/chancellor_people_in_alliance_tab/";

    [Fact]
    public void TheManagePageHoldsItsPartsAndTheLeaveButtonAndHidesThemOnBack()
    {
        // svr_player: Aldric leads Silver Oaks (alpos 6); svr_alliance: one join request.
        using (Harness game = Start())
        {
            Open(game, "Alliance", () => game.Tap("MainMetro_uiwindow/main_alliance_btn"));
            game.Tap("Alliance_uiwindow/manage_btn");
            game.WaitUntil(() => game.Shows(PAGE + "leave_alliance_btn"));
            Dictionary<string, string> labels = game.Labels("Alliance");
            Assert.Equal("1", labels["alliance_management_page/manage_status_root/chancellor_people_in_alliance_tab/request_status_root/have_request_tab/request_num"]);
            Assert.True(game.Shows(CHANCELLOR + "auto_approve_btn") && game.Shows(CHANCELLOR + "langauge_select_info"));
            Assert.False(game.Shows(CHANCELLOR + "request_status_root/no_request_tab"));

            game.Tap(PAGE + "alliance_management_page_back_btn");
            game.WaitUntil(() => game.Shows("Alliance_uiwindow/alliance_main_page"));
            Assert.False(game.Shows(PAGE + "leave_alliance_btn") || game.Shows("Alliance_uiwindow/auto_approve_btn") || game.Shows("Alliance_uiwindow/have_request_tab"));
            Assert.DoesNotContain(game.Labels("Alliance").Keys, key => key.Contains("request_num") || key.Contains("langauge_select_info"));
            Assert.Empty(game.Exceptions);
        }
    }
}
