/*
 * Drives the alliance windows down to buttons nested deep under list rows or inside state roots,
 * and checks that each tap opens the expected window or sends the expected request with no
 * exception logged. Each test starts a harness, sometimes with shipped tables edited first, and
 * opens the alliance window through JobSteps. It then taps widgets by their full paths and polls
 * with WaitUntil, because a window draws some frames after the tap that opens it. The two path
 * constants hold the manage page prefix that several tests share.
 */
using System.Collections.Generic;
using Xunit;
using static JobSteps;

/// <summary>
/// The alliance windows' buttons where their controllers read them (a row button at its depth
/// under the row, a manager's button inside the state that guards it) and the pages and lists
/// that their views switch (alliance, alliance manage and alliance buildings jobs).
/// </summary>
public class AllianceDepthsJobsTests
{
    /// <summary>
    /// Prefix of the management page inside the alliance window; the chancellor tab below it holds
    /// the name and nickname buttons that the first test expects a member not to see.
    /// </summary>
    const string MANAGE = "Alliance_uiwindow/alliance_management_page/";
    const string CHANCELLOR = MANAGE + "manage_status_root/chancellor_people_in_alliance_tab/";

    /// <summary>
    /// A member (alpos 1) gets the members tab and the leave button. The four managing buttons are
    /// looked up by name anywhere under the window, and none of them may be shown.
    /// </summary>
    [Fact]
    public void AMemberSeesOnlyTheLeaveButtonOnTheManagePage()
    {
        // svr_player's alpos 1: a member, who cannot manage the alliance.
        using (Harness game = Start(Shipped("svr_player", t => t["alpos"] = 1)))
        {
            OpenAlliance(game);
            game.Tap("Alliance_uiwindow/alliance_main_page/manage_btn");
            // The leave button showing means the manage page has drawn; checking the hidden
            // buttons before this could pass on a page that is not built yet.
            game.WaitUntil(() => game.Shows(MANAGE + "leave_alliance_btn"));
            Assert.True(game.Shows(MANAGE + "manage_status_root/members_management_tab"));
            // The button name is passed as Assert.False's message, so a failure names the button
            // that showed.
            Assert.All(new[] { "alliance_description_btn", "name_change_btn", "nickname_change_btn", "alliance_request_btn" },
                button => Assert.False(ShowsNamed(game, "Alliance", button), button));
            Assert.Empty(game.Exceptions);
        }
    }

    /// <summary>
    /// Both name buttons open the same AllianceChangeName window on different pages. After it has
    /// been opened once and closed, the nickname button must open it again with a close button that
    /// still works.
    /// </summary>
    [Fact]
    public void ChangeNamesCloseButtonClosesItAtItsSecondOpening()
    {
        using (Harness game = Start())
        {
            OpenAlliance(game);
            game.Tap("Alliance_uiwindow/alliance_main_page/manage_btn");
            game.WaitUntil(() => game.Shows(CHANCELLOR + "name_change_btn"));
            Open(game, CHANCELLOR + "name_change_btn", "AllianceChangeName");
            game.Tap("AllianceChangeName_uiwindow/close_btn");
            // The wait for the close keeps the second Open from finding the first window still
            // open and returning at once.
            game.WaitUntil(() => !game.IsOpen("AllianceChangeName"));

            Open(game, CHANCELLOR + "nickname_change_btn", "AllianceChangeName");
            // The nickname label appearing shows that the nickname page drew, so the close button
            // checked next belongs to this second opening.
            game.WaitUntil(() => game.Labels("AllianceChangeName").ContainsKey("page_tab_root/change_nick_name_page/change_nick_name_input/change_nick_name_label"));
            Assert.True(game.Shows("AllianceChangeName_uiwindow/close_btn"));
            // Only one page of the window shows at a time: the nickname page is up, so the name
            // page stays hidden.
            Assert.False(game.Shows("AllianceChangeName_uiwindow/page_tab_root/change_name_page"));
            game.Tap("AllianceChangeName_uiwindow/close_btn");
            game.WaitUntil(() => !game.IsOpen("AllianceChangeName"));
            Assert.Empty(game.Exceptions);
        }
    }

    /// <summary>
    /// The row's name starts with the request key 4001, the same value the help request must send
    /// as key0.
    /// </summary>
    [Fact]
    public void AHelpRowsButtonHelpsItsRequest()
    {
        // svr_al_action_list: Cedric's castle (4001) to help.
        const string ROW = "Alliance_uiwindow/alliance_help_page/help_list_status_root/have_alliance_help_tab/have_alliance_help_list_panel/have_alliance_help_list_root/4001_d_alliance_help_item/";
        using (Harness game = Start())
        {
            OpenAlliance(game);
            game.Tap("Alliance_uiwindow/alliance_main_page/alliance_normal_root/alliance_help_list_item");
            // The help button sits under the can-help state and a button root, and the list draws
            // some frames after the page opens, so the test waits for the button itself.
            game.WaitUntil(() => game.Shows(ROW + "can_help_status/help_btn_root/alliance_item_help_btn"));
            game.Tap(ROW + "can_help_status/help_btn_root/alliance_item_help_btn");
            game.WaitUntil(() => Sent(game, "alliance_help", "key0=4001"));
            Assert.Empty(game.Exceptions);
        }
    }

    /// <summary>
    /// Store rows buy through loyalty_buy_btn and catalog rows through chancellor_buy_btn, each
    /// four levels below its row; both must open AllianceStoreBuy.
    /// </summary>
    [Fact]
    public void TheStoresAndTheCatalogsBuyButtonsOpenTheBuyWindow()
    {
        // svr_al_shop: item 200 in the store, 601 in the catalog.
        const string STORE = "AllianceStore_uiwindow/store_page/store_list_panel/store_list_root/200_d_0_d_store_item/buy_root/buy_status/buy_bg/loyalty_buy_btn";
        const string CATALOG = "AllianceStore_uiwindow/catalog_page/catalog_list_panel/catalog_list_root/601_d_0_d_catalog_item/buy_root/buy_status/buy_bg/chancellor_buy_btn";
        using (Harness game = Start())
        {
            OpenAlliance(game);
            Open(game, "Alliance_uiwindow/alliance_main_page/alliance_normal_root/alliance_store_list_item", "AllianceStore");
            game.WaitUntil(() => game.Shows(STORE));
            Open(game, STORE, "AllianceStoreBuy");
            game.Tap("AllianceStoreBuy_uiwindow/close_btn");
            // The buy window is closed before the tab switch, so the second Open waits for a fresh
            // opening instead of seeing the first one.
            game.WaitUntil(() => !game.IsOpen("AllianceStoreBuy"));

            game.Tap("AllianceStore_uiwindow/catalog_tab_btn");
            game.WaitUntil(() => game.Shows(CATALOG));
            Open(game, CATALOG, "AllianceStoreBuy");
            Assert.Empty(game.Exceptions);
        }
    }

    /// <summary>
    /// Adds a third building by cloning building 1 in both the game table and the server table,
    /// then turning the clone into a resource building.
    /// </summary>
    [Fact]
    public void TheWarTabListsBothWarBuildingsAndAResourceBuildingsDetailShowsItsOwnList()
    {
        // A resource building (game_alliance_building a3 2) that the alliance has at X:100 Y:110.
        (string, string) building = Shipped("game_alliance_building", t => { t["3"] = t["1"].DeepClone(); t["3"]["a"]["a0"] = 3; t["3"]["a"]["a3"] = 2; });
        (string, string) svr_building = Shipped("svr_al_building", t => { t["3"] = t["1"].DeepClone(); t["3"][0] = 3; t["3"][4] = 1000110; });
        // Rows of the war tab's list, each named by its building id.
        const string WAR = "building_main_tab_group/buff_building_status/buff_building_list_panel/buff_building_list_root/";
        const string DETAIL = "AllianceBuildingDetail_uiwindow/page_tab_root/resource_building_detail_page/";
        using (Harness game = Start(building, svr_building))
        {
            OpenAlliance(game);
            Open(game, "Alliance_uiwindow/alliance_main_page/alliance_normal_root/alliance_building_list_item", "AllianceBuildingMain");
            // game_alliance_building's fortress (1) and tower (2), both war buildings (a3 0 and 1).
            game.WaitUntil(() => game.Labels("AllianceBuildingMain").ContainsKey(WAR + "2_d_buff_building_item/building_state_group/building_no_pos_status/building_name"));
            // Fortress 1 draws its name under the has-position state, while tower 2 draws under
            // the no-position state and shows "(Not built)".
            Dictionary<string, string> labels = game.Labels("AllianceBuildingMain");
            Assert.Equal("Alliance Fortress", labels[WAR + "1_d_buff_building_item/building_state_group/building_has_pos_status/building_name"]);
            Assert.Equal("Alliance Tower", labels[WAR + "2_d_buff_building_item/building_state_group/building_no_pos_status/building_name"]);
            Assert.Equal("(Not built)", labels[WAR + "2_d_buff_building_item/building_state_group/building_no_pos_status/building_status"]);

            // The resource tab's list, with the row for building 3, shows only after its group
            // button is tapped.
            game.Tap("AllianceBuildingMain_uiwindow/building_main_btn_group/resource_building_group_btn");
            const string ROW = "AllianceBuildingMain_uiwindow/building_main_tab_group/resource_building_status/resource_building_list_panel/resource_building_list_root/3_d_resource_building_item";
            game.WaitUntil(() => game.Shows(ROW));
            Open(game, ROW, "AllianceBuildingDetail");
            // The detail window picks its page by the kind of building. The resource page's reward
            // row must show, and no fortress page or fortress list may show anywhere in the
            // window.
            game.WaitUntil(() => game.Shows(DETAIL + "resource_building_main_list_panel/resource_building_main_list_root/buff_reward_item"));
            Assert.False(ShowsNamed(game, "AllianceBuildingDetail", "fortress_main_list_root") || ShowsNamed(game, "AllianceBuildingDetail", "fortress_building_detail_page"));
            Assert.Empty(game.Exceptions);
        }
    }
}
