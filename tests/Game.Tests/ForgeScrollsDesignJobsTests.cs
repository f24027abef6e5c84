/*
 * Walks the forge's scroll windows. OpenThemes goes from the forge to its scroll store and opens
 * series 1 until theme 1's row shows, and OpenDesign taps that row and waits for scroll 1101's row
 * in the design window. OpenThemes must run first, since OpenDesign taps a row that only the store
 * window shows. The tests check the design's labels, the get button's buy request, the theme's new
 * mark after a visit, and the requirements shown when the dragon level falls short.
 */
using System.Collections.Generic;
using Xunit;
using static JobSteps;

/// <summary>
/// The scroll design window's buttons (ForgeScrollsDesignCtl), taken the host's way: the forge
/// (540056), its scroll store, series 1 and its theme 1, whose design lists scroll 1101 (200 gems,
/// equip_scroll).
/// </summary>
public class ForgeScrollsDesignJobsTests
{
    /// <summary>
    /// ROW ends with a slash, so child paths are appended to it directly.
    /// </summary>
    private const string ROW = "ForgeScrollsDesign_uiwindow/scrolls_equip_list_root/1101_d_scrolls_equip_item/";

    /// <summary>
    /// THEME has no trailing slash: it is tapped as it stands, and anything added to it starts with
    /// one.
    /// </summary>
    private const string THEME = "ForgeScrollsStore_uiwindow/theme_list_root/1_d_theme_list_item";

    internal static void OpenThemes(Harness game)
    {
        OpenForge(game);
        Open(game, "Forge_uiwindow/base_grid/store_info_root", "ForgeScrollsStore");
        // The series row is tapped only once it shows; the theme row appears after that tap.
        game.WaitUntil(() => game.Shows("ForgeScrollsStore_uiwindow/series_list_root/1_d_series_list_item"));
        game.Tap("ForgeScrollsStore_uiwindow/series_list_root/1_d_series_list_item");
        game.WaitUntil(() => game.Shows(THEME));
    }

    private static void OpenDesign(Harness game)
    {
        Open(game, THEME, "ForgeScrollsDesign");
        // The design window is ready once row 1101's base root shows.
        game.WaitUntil(() => game.Shows(ROW + "equip_base_root"));
    }

    [Fact]
    public void AScrollThemeOpensItsDesignWindowWithTheThemesScrolls()
    {
        using (Harness game = Start())
        {
            OpenThemes(game);
            OpenDesign(game);
            Dictionary<string, string> labels = game.Labels("ForgeScrollsDesign");
            Assert.Equal("Dragonbone", labels["window_top_root/title"]);
            Assert.StartsWith("1101-", labels["scrolls_equip_list_root/1101_d_scrolls_equip_item/equip_base_root/name_desc"]);
            // With scroll 1101 listed, the empty-list status stays hidden.
            Assert.False(game.Shows("ForgeScrollsDesign_uiwindow/non_scrolls_list_status"));
            game.Tap("ForgeScrollsDesign_uiwindow/scrolls_design_page/scrolls_design_page_back_btn");
            game.WaitUntil(() => !game.IsOpen("ForgeScrollsDesign"));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void TheDetailButtonOpensTheScrollsDetailAndTheGetButtonBuysIt()
    {
        using (Harness game = Start())
        {
            OpenThemes(game);
            OpenDesign(game);
            Assert.Equal("200", game.Labels("ForgeScrollsDesign")["scrolls_equip_list_root/1101_d_scrolls_equip_item/equip_base_root/can_get_status/gem_num_desc"]);
            game.Tap(ROW + "equip_base_root/can_get_status/get_scrolls_btn");
            Dictionary<string, string> buy = Request(game, "buy_scroll_new");
            // The buy request carries the scroll id first and the price second, matching the 200
            // shown.
            Assert.Equal("1101", buy["key0"]);
            Assert.Equal("200", buy["key1"]);
            // The detail button is tapped only after the Mask window has closed.
            game.WaitUntil(() => !game.IsOpen("Mask"));

            Open(game, ROW + "equip_base_root/scrolls_detail_btn", "ForgeScrollsDetail");
            game.WaitUntil(() => game.Labels("ForgeScrollsDetail").ContainsKey("get_root_tab/can_get_status/num_lb"));
            Assert.StartsWith("1101-", game.Labels("ForgeScrollsDetail")["srolls_equip_detail_root/equip_base_root/name_desc"]);
            Assert.Equal("200", game.Labels("ForgeScrollsDetail")["get_root_tab/can_get_status/num_lb"]);
            Assert.Equal("Suit: Dragonbone Set", game.Labels("ForgeScrollsDetail")["equip_base_root/equip_set_tab_group/have_set_status/set_desc"]);
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void OpeningAThemesDesignsClearsItsNewMark()
    {
        // Theme 1 is new until 2100 (a6).
        using (Harness game = Start(("equip_scroll_theme", "{\"1\": {\"a1\": 1, \"a2\": 0, \"a3\": [1101], \"a4\": 0, \"a6\": 4102444800, \"a8\": 1}}")))
        {
            OpenThemes(game);
            Assert.True(game.Shows(THEME + "/status_root/new_scroll_status"));
            OpenDesign(game);
            game.Tap("ForgeScrollsDesign_uiwindow/scrolls_design_page/scrolls_design_page_back_btn");
            game.WaitUntil(() => !game.IsOpen("ForgeScrollsDesign"));
            // Tapping the series again rebuilds the theme rows, which now show empty_status
            // instead of the new mark.
            game.Tap("ForgeScrollsStore_uiwindow/series_list_root/1_d_series_list_item");
            game.WaitUntil(() => game.Shows(THEME + "/status_root/empty_status"));
            Assert.False(game.Shows(THEME + "/status_root/new_scroll_status"));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void AScrollWhoseDragonLevelLacksNamesItsRequirements()
    {
        // The Dragonbone Helm asks for a level 5 dragon; the shipped player has none.
        using (Harness game = Start(Shipped("equip_equipment", t => t["1101"]["c"][0][2] = 5)))
        {
            OpenThemes(game);
            OpenDesign(game);
            // The dragon level row appears once the requirement has been checked against the
            // player.
            game.WaitUntil(() => game.Shows(ROW + "equip_require_status_root/dragon_lv_not_meet_status"));
            Assert.Equal("Requires Dragon Lv.5", game.Labels("ForgeScrollsDesign")["scrolls_equip_list_root/1101_d_scrolls_equip_item/equip_require_status_root/dragon_lv_not_meet_status"]);

            Open(game, ROW + "equip_base_root/scrolls_detail_btn", "ForgeScrollsDetail");
            const string ROWS = "srolls_equip_detail_root/equip_require_root/item_list_root/";
            // The detail's requirement rows are waited for by the first one's name label.
            game.WaitUntil(() => game.Labels("ForgeScrollsDetail").ContainsKey(ROWS + "180require_item/name_desc"));
            // The dragon's level (doc_rewards 18) and a soul equipment's part of any kind.
            Assert.Equal("Dragon Level", game.Labels("ForgeScrollsDetail")[ROWS + "180require_item/name_desc"]);
            Assert.Equal("Any Part", game.Labels("ForgeScrollsDetail")[ROWS + "330require_item/name_desc"]);
            Assert.Empty(game.Exceptions);
        }
    }
}
