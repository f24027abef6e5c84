/*
 * Each test starts the game host through the Harness, opens one window by tapping widget paths,
 * and checks that moving between its pages, tabs or states shows only the current page's rows and
 * labels. Tap and Shows take the full path with the window's "_uiwindow" prefix, while
 * Labels(window) is keyed by the path without that prefix, so label keys and tapped paths are
 * written in two forms. Some tests first edit a shipped table through Shipped so that the server
 * stub answers with the data the page needs. Every test ends by asserting that game.Exceptions
 * stayed empty, so an error thrown anywhere in the flow fails it.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;
using static JobSteps;

/// <summary>
/// Windows whose prefab files keep each page's lists under its page and put a button where the code
/// reads it (the event's detail, the bounty, the more alliances' filters, the alliance buildings,
/// the buffs, an ally's city popup and the shop's own chests), taken from the host's start on the
/// paths that `screen` prints.
/// </summary>
public class LayoutFiveMoreJobsTests
{
    [Fact]
    public void TheSoloEventsRankRewardsAndHistoryShowEachOnItsOwnPage()
    {
        // StartAtEventList gives a host already on the event list, whose rows sit under
        // EventsJobsTests.EventRows.
        using (Harness game = EventsJobsTests.StartAtEventList())
        {
            // The rank tab exists only inside the detail page's header, so the test waits for it
            // to show after tapping the row.
            const string TABS = "Event_uiwindow/event_detail_page/header/event_status_root/have_event_top_status/solo_event_tab_group/bg_small/";
            game.Tap("Event_uiwindow/" + EventsJobsTests.EventRows + "2_d_event_list_item/normal_event_status");
            game.WaitUntil(() => game.Shows(TABS + "solo_rank_tab_btn"));
            game.Tap(TABS + "solo_rank_tab_btn");
            // "Rank 1" appears only once the rank tab has drawn its rows, which is the first sign
            // the tab took effect.
            game.WaitUntil(() => game.Labels("Event").ContainsValue("Rank 1"));
            // The history's answer (svr_event_history_list): the past event's first rank, Brennan.
            game.Tap("Event_uiwindow/event_detail_page/history_btn_root/solo_history_btn");
            game.WaitUntil(() => game.Labels("Event").ContainsValue("Brennan"));
            // The history page must replace the rank rows, not draw over them.
            Assert.DoesNotContain("Rank 1", game.Labels("Event").Values);
            // Back from the history to the rank tab, and back from it to the list.
            game.Tap("Event_uiwindow/event_detail_page/event_list_back_btn");
            game.WaitUntil(() => game.Labels("Event").ContainsValue("Rank 1"));
            Assert.DoesNotContain("Brennan", game.Labels("Event").Values);
            game.Tap("Event_uiwindow/event_detail_page/event_list_back_btn");
            game.WaitUntil(() => game.Shows("Event_uiwindow/" + EventsJobsTests.EventRows + "2_d_event_list_item"));
            Assert.DoesNotContain("Rank 1", game.Labels("Event").Values);
            // After the list is back, the solo tab group must not show at the window's root
            // either.
            Assert.False(game.Shows("Event_uiwindow/solo_event_tab_group"));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void TheBountysGoalsAndItsStagesShowEachOnItsOwnPage()
    {
        using (Harness game = Start())
        {
            // Open is given the window's name and the tap that opens it.
            Open(game, "Bounty", () => game.Tap("Main_uiwindow/bounty_info_btn"));
            game.WaitUntil(() => ShowsLabel(game, "Bounty", "goals_list_root/item/info_desc"));
            // The main page's progress label must read 5/10 before the detail page is opened.
            Assert.Equal("5/10", game.Labels("Bounty")["main_bounty_page/bounty_info_root/progress_desc"]);
            game.Tap("Bounty_uiwindow/main_bounty_page/check_bounty_detail_btn");
            game.WaitUntil(() => ShowsLabel(game, "Bounty", "goal_rewards_list_root/item/goal_num_desc"));
            // On the detail page, neither the goals list nor the info root may keep any label.
            Assert.False(ShowsLabel(game, "Bounty", "goals_list_root/") || ShowsLabel(game, "Bounty", "bounty_info_root/"));
            game.Tap("Bounty_uiwindow/bounty_detail_page/bounty_detail_page_back_btn");
            game.WaitUntil(() => ShowsLabel(game, "Bounty", "goals_list_root/item/info_desc"));
            // Going back must also remove the detail's reward rows.
            Assert.False(ShowsLabel(game, "Bounty", "goal_rewards_list_root/"));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void TheMoreAlliancesFilterTabsStayOnTheirPage()
    {
        // The player's aid is set to 0, and with it the alliance button opens AllianceRecommend,
        // as the next step expects.
        using (Harness game = Start(Shipped("svr_player", t => t["aid"] = 0)))
        {
            const string PAGE = "AllianceRecommend_uiwindow/more_alliance_page/";
            Open(game, "MainMetro_uiwindow/main_alliance_btn", "AllianceRecommend");
            game.WaitUntil(() => ShowsLabel(game, "AllianceRecommend", "_d_alliance_recommend_item/"));
            game.Tap("AllianceRecommend_uiwindow/more_btn");
            // The more page's rows show only after more_btn is tapped.
            game.WaitUntil(() => ShowsLabel(game, "AllianceRecommend", "_d_alliance_more_item/"));
            // The filter tabs on the more page: the verifying one asks for the alliances that verify.
            Assert.True(game.Shows(PAGE + "itme_all_btn_tab") && game.Shows(PAGE + "itme_no_verifying_btn_tab"));
            game.Tap(PAGE + "itme_verifying_btn_tab");
            // The verifying tab's tap must send alliance_search with key0=0.
            game.WaitUntil(() => Sent(game, "alliance_search", "key0=0"));
            game.Tap(PAGE + "more_alliance_page_back_btn");
            game.WaitUntil(() => ShowsLabel(game, "AllianceRecommend", "_d_alliance_recommend_item/"));
            // After going back, the filter tabs must be gone both at the window's root and on the
            // more page.
            Assert.False(game.Shows("AllianceRecommend_uiwindow/itme_all_btn_tab") || game.Shows(PAGE + "itme_all_btn_tab"));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void TheAlliancesWarAndResourceBuildingsShowEachOnItsOwnTab()
    {
        using (Harness game = Start())
        {
            // WAR is the first row of the buff building list, under the tab group's buff status.
            const string WAR = "AllianceBuildingMain_uiwindow/building_main_tab_group/buff_building_status/buff_building_list_panel/buff_building_list_root/1_d_buff_building_item";
            OpenAlliance(game);
            game.Wait(0.5f);
            Open(game, "Alliance_uiwindow/alliance_main_page/alliance_normal_root/alliance_building_list_item", "AllianceBuildingMain");
            game.WaitUntil(() => game.Shows(WAR));
            // The resource tab must show the resource panel and hide the war row and the fortress
            // name.
            game.Tap("AllianceBuildingMain_uiwindow/building_main_btn_group/resource_building_group_btn");
            game.WaitUntil(() => game.Shows("AllianceBuildingMain_uiwindow/building_main_tab_group/resource_building_status/resource_building_list_panel"));
            Assert.False(game.Shows(WAR));
            Assert.DoesNotContain("Alliance Fortress", game.Labels("AllianceBuildingMain").Values);
            game.Tap("AllianceBuildingMain_uiwindow/building_main_btn_group/buff_building_group_btn");
            game.WaitUntil(() => game.Shows(WAR));
            // Switching back to the buff tab must hide the resource status again.
            Assert.False(game.Shows("AllianceBuildingMain_uiwindow/building_main_tab_group/resource_building_status"));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void ABuffsDetailRowsLeaveWithItsPage()
    {
        using (Harness game = Start())
        {
            const string LIST = "buff_list_page/buff_list_panel/buff_list_root/";
            Open(game, "Buff", () => game.Tap("Main_uiwindow/buff_info_btn"));
            game.WaitUntil(() => ShowsLabel(game, "Buff", LIST + "44_d_"));
            // The row's name is taken from a label key: for a key such as
            // "buff_list_page/buff_list_panel/buff_list_root/44_d_x/title", splitting on '/' gives
            // "44_d_x" at index 3, because LIST itself has three parts.
            string name = game.Labels("Buff").Keys.First(k => k.StartsWith(LIST + "44_d_")).Split('/')[3];
            game.Tap("Buff_uiwindow/" + LIST + name);
            // The detail page is ready once row 601's title is among its labels.
            game.WaitUntil(() => game.Labels("Buff").ContainsKey("buff_detail_page/item_list_panel/item_list_root/601_d_item/title"));
            // While the detail shows, no label of the buff list may remain.
            Assert.False(ShowsLabel(game, "Buff", LIST));
            game.Tap("Buff_uiwindow/buff_detail_page/buff_detail_page_back_btn");
            game.WaitUntil(() => ShowsLabel(game, "Buff", LIST + "44_d_"));
            // Going back must also remove the detail's item rows.
            Assert.False(ShowsLabel(game, "Buff", "item_list_root/"));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void AnAllysCityPopupShowsItsReinforceButton()
    {
        // A member of Brennan's alliance (102, svr_map_new).
        using (Harness game = Start(Shipped("svr_player", t => t["aid"] = 102)))
        {
            // OpenTile opens the tile window on 98,100, where the shipped map puts the ally's
            // city.
            OpenTile(game, 98, 100);
            const string STATUS = "WorldmapTile_uiwindow/player_city_page/no_capture_dragon_status/member_city_status/";
            // A member's city shows both the reinforce and the transport button under
            // member_city_status.
            Assert.True(game.Shows(STATUS + "reinforce_btn") && game.Shows(STATUS + "transport_btn"));
            Open(game, "MarchSelect", () => game.Tap(STATUS + "reinforce_btn"));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void AnOwnChestsUseButtonStandsInItsUseState()
    {
        // The bag gets one of item 2001 so that the chest list has that row.
        using (Harness game = Start(Shipped("svr_bag", t => t["item_list"]["2001"] = 1)))
        {
            const string ROW = "Shop_uiwindow/items_list_page/my_chest_item_list_tab/my_chest_item_list_panel/items_my_chest_list_root/2001_d_chest_item/";
            Open(game, "MainMetro_uiwindow/main_items_btn", "Shop");
            // Two group buttons choose the list: first the own items, then the chests.
            game.Tap("Shop_uiwindow/my_item_group_btn");
            game.Tap("Shop_uiwindow/chest_group_btn");
            game.WaitUntil(() => game.Shows(ROW + "can_use_status/use_root/use_btn"));
            // The use button stands under can_use_status/use_root, not directly on the row.
            Assert.False(game.Shows(ROW + "use_btn"));
            game.Tap(ROW + "can_use_status/use_root/use_btn");
            // Tapping it must send item_use with the chest's id 2001 as key0.
            Assert.Equal("2001", Request(game, "item_use")["key0"]);
            Assert.Empty(game.Exceptions);
        }
    }
}
