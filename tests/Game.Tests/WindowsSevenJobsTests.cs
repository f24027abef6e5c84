/*
 * Drives the game through a started Harness, opening each window by tapping its main-screen button
 * through Open and reading back shown paths and label texts. Shows and Tap take full paths under
 * the window's root, while the keys of Labels are relative to that window. Each test waits for a
 * path that only the new state shows before asserting, and ends by requiring that no exceptions
 * were recorded.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;
using static JobSteps;

/// <summary>
/// The seven days event, Resource and VIP windows from the host's start: each opened by
/// the program's own button, its printed tab or day tapped, showing what its view sets there.
/// </summary>
public class WindowsSevenJobsTests
{
    [Fact]
    public void SevenDaysEventsLockedDayShowsNoTasks()
    {
        using (Harness game = Start())
        {
            // svr_event_days: day 1 open with tasks 11 and 12, day 2 locked.
            Open(game, "SevenDaysEvent", () => game.Tap("Main_uiwindow/seven_days_event_btn"));
            // Prefix for keys in the window's Labels, which omit the SevenDaysEvent_uiwindow root.
            const string LIST = "content/unlocked_status/event_quest_list_panel/event_quest_list_root/";
            Assert.Equal("Train 100 troops", game.Labels("SevenDaysEvent")[LIST + "0_d_0_d_12_d_event_quest_list_item/quest_title"]);

            const string DAY_2 = "SevenDaysEvent_uiwindow/event_layer_1_tab_group/event_layer_1_tab_root/1_d_event_layer_1_tab";
            Assert.True(game.Shows(DAY_2));
            game.Tap(DAY_2);
            // The selected background on day 2 marks the switch as done, so the locked-content
            // checks can't read day 1's view.
            game.WaitUntil(() => game.Shows(DAY_2 + "/tab_selected_bg"));
            Assert.True(game.Shows("SevenDaysEvent_uiwindow/content/locked_status"));
            // A locked day must show the locked panel and no quest titles.
            Assert.False(ShowsLabel(game, "SevenDaysEvent", "quest_title"));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void ResourceShowsItsTabsOnceAndTheTappedOneChosen()
    {
        using (Harness game = Start())
        {
            // The main city's food bar opens the window on food; svr_city_list: 8K stone.
            Open(game, "Resource", () => game.Tap("Main_uiwindow/1_d_resouce_item"));
            Assert.True(game.Shows("Resource_uiwindow/btn_group/stone_tab"));
            game.Tap("Resource_uiwindow/btn_group/stone_tab");
            // Item 320_d_50_d_item appears only once the stone list has loaded.
            game.WaitUntil(() => game.Shows("Resource_uiwindow/resource_list_root/320_d_50_d_item"));
            // Only the chosen tab's label sits under tab_selected_bg, so exactly one entry, stone
            // with 8K, proves a single selection.
            Dictionary<string, string> chosen = game.Labels("Resource").Where(label => label.Key.Contains("tab_selected_bg")).ToDictionary(label => label.Key, label => label.Value);
            Assert.Equal(new Dictionary<string, string> { { "btn_group/stone_tab/tab_selected_bg/Label", "8K" } }, chosen);
            // Food, the tab the window opened on, must fall back to its unselected label.
            Assert.Equal("45K", game.Labels("Resource")["btn_group/food_tab/tab_unselect_bg/Label"]);
            // Any tab path outside btn_group would mean the tabs were drawn twice.
            Assert.DoesNotContain(Shown(game, "Resource"), path => path.EndsWith("_tab") && !path.StartsWith("btn_group/"));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void VipDetailShowsOnlyTheChosenLevelAsChosen()
    {
        using (Harness game = Start())
        {
            Open(game, "VIP", () => game.Tap("Main_uiwindow/vip_btn"));
            game.Tap("VIP_uiwindow/vip_main_page/vip_main_scroll_view/cur_stage_item/select_icon_btn_group/1_d_detail_select_btn");
            const string LEVELS = "VIP_uiwindow/vip_detail_page/detail_select_icon_btn_group/";
            game.WaitUntil(() => game.Shows(LEVELS + "2_d_select_btn"));
            game.Tap(LEVELS + "2_d_select_btn");
            // game_vip_new: VIP 2's two privileges.
            game.WaitUntil(() => game.Labels("VIP").ContainsKey("vip_detail_page/vip_detail_tab/footer_not_empty_tab/vip_detail_list_panel/list_root/2_d_item/detail_list_item_desc"));
            // Of levels 1 to 3, only level 2 may show the selected background.
            Assert.Equal(new[] { "2_d_select_btn" }, new[] { 1, 2, 3 }.Select(level => level + "_d_select_btn").Where(button => game.Shows(LEVELS + button + "/tab_selected_bg")));
            Assert.True(game.Shows(LEVELS + "1_d_select_btn/tab_unselect_bg"));
            Assert.Empty(game.Exceptions);
        }
    }
}
