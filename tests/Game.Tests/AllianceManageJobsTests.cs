/*
 * Drives the alliance window from the program's start through the shared JobSteps helpers (Start,
 * OpenAlliance) and checks which parts of the management, help and main pages show as the player
 * moves between them. Each test opens a page by tapping a button and waits for a part that only
 * that page has. It then asserts on label values and visibility, goes back, and checks that the
 * left page's parts and labels are gone. Every test ends by asserting that the game logged no
 * exceptions.
 */
using System.Collections.Generic;
using Xunit;
using static JobSteps;

/// <summary>
/// The Alliance window's management page (alliance manage job), from the start.
/// </summary>
public class AllianceManageJobsTests
{
    /// <summary>
    /// PAGE ends in a slash so that part names can be appended directly; CHANCELLOR is built from
    /// it, so renaming the page's root path changes both.
    /// </summary>
    const string PAGE = "Alliance_uiwindow/alliance_management_page/";
    const string CHANCELLOR = PAGE + "manage_status_root/chancellor_people_in_alliance_tab/";

    [Fact]
    public void TheManagePageHoldsItsPartsAndTheLeaveButtonAndHidesThemOnBack()
    {
        // svr_player: Aldric leads Silver Oaks (alpos 6); svr_alliance: one join request.
        using (Harness game = Start())
        {
            OpenAlliance(game);
            game.Tap("Alliance_uiwindow/alliance_main_page/manage_btn");
            // Waiting on the leave button rather than the page root makes sure the page's content,
            // not only its frame, is present before the labels are read.
            game.WaitUntil(() => game.Shows(PAGE + "leave_alliance_btn"));
            Dictionary<string, string> labels = game.Labels("Alliance");
            // Label keys are relative to the window, with no "Alliance_uiwindow/" prefix, unlike
            // the full paths given to Shows and Tap; the count 1 matches the single join request
            // in the start data.
            Assert.Equal("1", labels["alliance_management_page/manage_status_root/chancellor_people_in_alliance_tab/request_status_root/have_request_tab/request_num"]);
            Assert.True(game.Shows(CHANCELLOR + "auto_approve_btn") && game.Shows(CHANCELLOR + "langauge_select_info"));
            // With a request pending, the have_request_tab holds the count, and the no_request_tab
            // must stay hidden.
            Assert.False(game.Shows(CHANCELLOR + "request_status_root/no_request_tab"));

            game.Tap(PAGE + "alliance_management_page_back_btn");
            game.WaitUntil(() => game.Shows("Alliance_uiwindow/alliance_main_page"));
            Assert.False(game.Shows(PAGE + "leave_alliance_btn"));
            // Matches by substring over every label key, so a request count or language label left
            // anywhere in the window fails the test, not only one at the known path.
            Assert.DoesNotContain(game.Labels("Alliance").Keys, key => key.Contains("request_num") || key.Contains("langauge_select_info"));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void TheHelpPageShowsItsListAloneAndTheMainPageHidesIt()
    {
        // svr_al_action_list: Cedric's castle (4001) to help.
        const string HELP = "Alliance_uiwindow/alliance_help_page/";
        // LIST has no trailing slash, so the item below is appended with a leading "/".
        const string LIST = HELP + "help_list_status_root/have_alliance_help_tab/have_alliance_help_list_panel/have_alliance_help_list_root";
        using (Harness game = Start())
        {
            OpenAlliance(game);
            game.Tap("Alliance_uiwindow/alliance_main_page/alliance_normal_root/alliance_help_list_item");
            game.WaitUntil(() => game.Shows(LIST + "/4001_d_alliance_help_item"));
            Assert.True(game.Shows(HELP + "help_all_btn_status_root/can_help_all_btn_status/Help_all_btn"));
            // Any one of the three fails the test: the empty-list tab, the gift page, or the main
            // page still showing behind the help page.
            Assert.False(game.Shows(HELP + "help_list_status_root/no_alliance_help_tab") || game.Shows("Alliance_uiwindow/alliance_gift_page")
                || game.Shows("Alliance_uiwindow/alliance_main_page"));

            game.Tap(HELP + "alliance_help_page_back_btn");
            game.WaitUntil(() => game.Shows("Alliance_uiwindow/alliance_main_page"));
            // The leader's main page shows the notice edit button in its can_edit_status; the
            // not_edit_status is checked hidden below.
            Assert.True(game.Shows("Alliance_uiwindow/alliance_main_page/edit_notice_status_root/can_edit_status/edit_notice_btn"));
            Assert.False(game.Shows(LIST) || game.Shows(HELP + "help_all_btn_status_root") || game.Shows("Alliance_uiwindow/alliance_main_page/edit_notice_status_root/not_edit_status"));
            Assert.DoesNotContain(game.Labels("Alliance").Keys, key => key.Contains("alliance_help_item") || key.Contains("loyalty_lb"));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void TheMainPagesRowsShowOnItAloneAndNotOnTheManagePage()
    {
        const string MAIN = "Alliance_uiwindow/alliance_main_page/";
        string[] rows = { "alliance_normal_root/alliance_help_list_item", "alliance_normal_root/alliance_building_list_item",
            "alliance_normal_root/alliance_store_list_item", "alliance_normal_root/alliance_mission_list_item", "alliance_war_item", "member_btn" };
        using (Harness game = Start())
        {
            OpenAlliance(game);
            // Each row's name is passed as the assertion message, so a failure names the row that
            // did not show.
            Assert.All(rows, row => Assert.True(game.Shows(MAIN + row), row));

            game.Tap(MAIN + "manage_btn");
            game.WaitUntil(() => game.Shows(PAGE + "leave_alliance_btn"));
            Assert.All(rows, row => Assert.False(game.Shows(MAIN + row), row));
            // Nor do they stand at the window's root beside the page.
            Assert.All(new[] { "alliance_main_scroll_view", "alliance_normal_root", "manage_btn", "alliance_help_list_item" },
                part => Assert.False(game.Shows(MAIN + part) || game.Shows("Alliance_uiwindow/" + part), part));
            Assert.Empty(game.Exceptions);
        }
    }
}
