/*
 * Opens the VIP, PlayerInfo, Lord, Research and Alliance windows through the Harness and checks
 * that only the active page's or tab's parts are shown and labelled. Pages are switched by
 * tapping, then waiting for a label that belongs to the new page. Labels are keyed by path under
 * the window, so a page's parts are tested by key prefix or substring. Tables are either seeded or
 * shipped ones edited before the start, and some flows borrow steps from DepthsTownJobsTests.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;
using static JobSteps;

/// <summary>
/// Windows whose prefab files put each page's or tab's parts under it (VIP, PlayerInfo,
/// Lord, Research, Alliance), taken from the host's start: one page's parts at a time.
/// </summary>
public class LayoutFiveJobsTests
{
    /// <summary>Whether VIP shows that page alone, and every label under it.</summary>
    static bool VipShowsOnly(Harness game, string page)
    {
        string[] pages = { "vip_main_page", "vip_detail_page", "active_page", "add_point_page" };
        // This is true only when exactly the given page of the four is shown and every label key
        // starts with that page's name and a slash; one label left on another page makes it false.
        return pages.All(p => game.Shows("VIP_uiwindow/" + p) == (p == page)) && game.Labels("VIP").Keys.All(key => key.StartsWith(page + "/"));
    }

    [Fact]
    public void VipShowsOnePagesPartsAtATime()
    {
        const string STAGE = "VIP_uiwindow/vip_main_page/vip_main_scroll_view/cur_stage_item/";
        using (Harness game = Start())
        {
            Open(game, "VIP", () => game.Tap("Main_uiwindow/vip_btn"));
            // Waiting for the first page's title makes sure the window has filled before it is
            // checked.
            game.WaitUntil(() => game.Labels("VIP").ContainsValue("VIP 1 Privileges"));
            Assert.True(VipShowsOnly(game, "vip_main_page"));

            // The detail select button's name carries the param 1.
            game.Tap(STAGE + "select_icon_btn_group/1_d_detail_select_btn");
            game.WaitUntil(() => game.Labels("VIP").ContainsValue("VIP Privileges"));
            Assert.True(VipShowsOnly(game, "vip_detail_page"));

            // Each back button returns to the main page, and the next page is opened from there.
            game.Tap("VIP_uiwindow/vip_detail_page/vip_detai_back_btn");
            game.WaitUntil(() => game.Shows("VIP_uiwindow/vip_main_page"));
            game.Tap(STAGE + "btn_status_tab_group/btn_can_add_point_tab/main_page_add_vip_point_btn");
            game.WaitUntil(() => game.Labels("VIP").Keys.Any(key => key.EndsWith("add_point_title")));
            Assert.True(VipShowsOnly(game, "add_point_page"));

            game.Tap("VIP_uiwindow/add_point_page/add_point_back_btn");
            game.WaitUntil(() => game.Shows("VIP_uiwindow/vip_main_page"));
            game.Tap("VIP_uiwindow/vip_main_page/main_page_active_vip_btn");
            game.WaitUntil(() => game.Labels("VIP").Keys.Any(key => key.EndsWith("active_title")));
            Assert.True(VipShowsOnly(game, "active_page"));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void PlayerInfosStatsListAndDragonSlotsShowOnTheirTabsOnly()
    {
        // Brennan with a dragon that wears nothing.
        using (Harness game = Start(Shipped("svr_player_info_list", t => { t[0]["has_dragon"] = 1;
            // Only the first record of the shipped list changes: has_dragon is set, and a dragon
            // with an empty equip object is added.
            t[0]["dragon"] = JsonNode.Parse("{\"name\": \"Ember\", \"lv\": 3, \"avatar\": 1, \"dragon_image\": 1, \"status\": 0, \"equip\": {}}"); })))
        {
            OpenTile(game, 98, 100);
            // The tile's player-name label shows the tile window has filled before its profile
            // button is tapped.
            game.WaitUntil(() => game.Labels("WorldmapTile").ContainsKey("player_city_page/detail_info/player_name_desc"));
            game.Tap("WorldmapTile_uiwindow/player_city_page/profile_btn");
            game.WaitUntil(() => game.IsOpen("PlayerInfo") && game.Labels("PlayerInfo").ContainsKey("basic_info/level_desc"));

            game.Tap("PlayerInfo_uiwindow/header_tab_root/other_tab/dragon_tab_btn");
            // The dragon tab counts as drawn once both the dragon's name and the first equipment
            // slot show.
            game.WaitUntil(() => game.Labels("PlayerInfo").ContainsValue("Ember") && ShowsNamed(game, "PlayerInfo", "1_d_equipment_item"));
            Assert.False(ShowsNamed(game, "PlayerInfo", "stats_list_panel"));

            game.Tap("PlayerInfo_uiwindow/header_tab_root/other_tab/stats_tab_btn");
            // Back on the stats tab, the stats list returns and the slot is hidden.
            game.WaitUntil(() => ShowsNamed(game, "PlayerInfo", "stats_list_panel"));
            Assert.False(ShowsNamed(game, "PlayerInfo", "1_d_equipment_item"));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void LordsSkillTabHidesTheProfilesRows()
    {
        using (Harness game = Start())
        {
            Open(game, "Main_uiwindow/hero_btn", "Lord");
            game.WaitUntil(() => game.Labels("Lord").ContainsValue("Lord Lv.5") && game.Labels("Lord").Keys.Any(key => key.EndsWith("city_info/desc")));

            game.Tap("Lord_uiwindow/btn_group_root/skill_tab_btn");
            game.WaitUntil(() => game.Labels("Lord").ContainsKey("tab_root/skill_tree_tab/lord_skill_tree_scroll_view/0_d_tech_item/tech_level_desc"));
            // No profile key, meaning one containing "_info/" or the experience bar, may survive
            // the switch to the skill tab.
            Assert.DoesNotContain(game.Labels("Lord").Keys, key => key.Contains("_info/") || key.Contains("exp_progress_bar"));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void ResearchsDetailCountsDownWhileAnotherResearchRunsAndItsBarGoesWithIt()
    {
        const string TIME = "research_detail_page/researching_other_status/researching_time_desc";
        using (Harness game = DepthsTownJobsTests.StartWhileAnotherResearchRuns())
        {
            DepthsTownJobsTests.OpenDrillYard(game);
            game.WaitUntil(() => game.Labels("Research").ContainsKey(TIME));
            string first = game.Labels("Research")[TIME];
            // The time label changing from its first reading shows that the countdown runs while
            // the detail is open.
            game.WaitUntil(() => game.Labels("Research")[TIME] != first);
            Assert.True(ShowsNamed(game, "Research", "research_level_progress_bar"));

            game.Tap("Research_uiwindow/research_detail_page/detail_back_btn");
            game.WaitUntil(() => game.Shows(DepthsTownJobsTests.TECH));
            // Leaving the detail hides both its bar and the other research's status.
            Assert.False(ShowsNamed(game, "Research", "research_level_progress_bar"));
            Assert.False(ShowsNamed(game, "Research", "researching_other_status"));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void AlliancesEmptiedRequestListShowsNoRow()
    {
        using (Harness game = Start(("svr_al_request_list", "[{\"uid\": 20003, \"uname\": \"Cedric\", \"level\": 4, \"force\": 9000}]"),
            Shipped("commands", t => t["alliance_apply_get"] = new JsonArray("svr_al_request_list"))))
        {
            OpenAlliance(game);
            game.Tap("Alliance_uiwindow/alliance_main_page/manage_btn");
            game.Tap("Alliance_uiwindow/alliance_management_page/manage_status_root/chancellor_people_in_alliance_tab/alliance_request_btn");
            // The row's name carries Cedric's uid and name as params.
            game.WaitUntil(() => game.Labels("Alliance").Keys.Any(key => key.EndsWith("20003_d_Cedric_d_alliance_apply_item/force_desc")));
            string row = game.Labels("Alliance").Keys.First(key => key.EndsWith("20003_d_Cedric_d_alliance_apply_item/force_desc"));
            // The force of 9000 is shown with a thousands comma.
            Assert.Equal("9,000", game.Labels("Alliance")[row]);

            // Cedric approved: the list's answer is empty.
            game.SetTable("svr_al_request_list", "[]");
            // Cutting the key at its last slash gives the row's own path, and tapping it opens the
            // request page.
            game.Tap("Alliance_uiwindow/" + row.Substring(0, row.LastIndexOf('/')));
            game.Tap("Alliance_uiwindow/request_page/approve_btn");
            // Approving sends the uid in key0.
            Assert.Equal("20003", Request(game, "alliance_apply_accept")["key0"]);
            game.WaitUntil(() => !game.Labels("Alliance").Keys.Any(key => key.Contains("alliance_apply_item")));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void AllianceWithoutAnAllianceShowsNoWallRow()
    {
        using (Harness game = Start(Shipped("svr_player", t => t["aid"] = 0)))
        {
            // With the player's aid set to 0, the alliance button opens the recommend window.
            game.Tap("MainMetro_uiwindow/main_alliance_btn");
            game.WaitUntil(() => game.IsOpen("AllianceRecommend"));
            // The alliance window's comment row must not be shown either.
            Assert.False(game.Shows("Alliance_uiwindow/alliance_comment_page/status_root/has_comment/alliance_comment_list_panel/alliance_comment_list_root/alliance_comment_item"));
            Assert.Empty(game.Exceptions);
        }
    }
}
