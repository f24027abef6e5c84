/*
 * Each test starts the game through Harness, walks a window by tapping paths under
 * "<Window>_uiwindow/", and asserts that one page's rows are shown while another page's rows are
 * not. Rows are recognised through ShowsLabel, which matches a fragment of a label key such as
 * "_d_store_item/", so any row of a list counts. The static JobSteps helpers Start, Open and
 * ShowsLabel do the starting and the opening. Every test then checks that game.Exceptions stayed
 * empty. Each Harness lives in a using block, so every test gets its own game, which is disposed
 * at the end.
 */
using System.IO;
using System.Linq;
using Xunit;
using static JobSteps;

/// <summary>
/// Windows whose prefab files put a page's list under its page and name a list's rows as the code
/// reads them, taken from the host's start on the paths that `screen` prints.
/// </summary>
public class LayoutMoreJobsTests
{
    [Fact]
    public void TheRecommendedAndTheMoreAlliancesShowEachOnItsOwnPage()
    {
        // The shipped player table is read whole, so that only the field set below differs from
        // what the host would serve.
        JSONObject player = new JSONObject(File.ReadAllText(Path.Combine(Harness.Root, "stubs", "GameServer", "data", "svr_player.json")));
        // aid is zeroed before the host starts, and the tap below is then expected to open
        // AllianceRecommend.
        player.SetField("aid", 0);
        // Start takes (table name, JSON text) pairs, and each pair replaces that shipped table for
        // this game.
        using (Harness game = Start(("svr_player", player.ToString())))
        {
            Open(game, "MainMetro_uiwindow/main_alliance_btn", "AllianceRecommend");
            // The trailing slash makes the fragment match only labels under a recommend row, not a
            // key that merely ends with the row's name.
            game.WaitUntil(() => ShowsLabel(game, "AllianceRecommend", "_d_alliance_recommend_item/"));
            game.Tap("AllianceRecommend_uiwindow/more_btn");
            game.WaitUntil(() => ShowsLabel(game, "AllianceRecommend", "_d_alliance_more_item/"));
            // After the switch, no recommend row label may remain, so the two lists never show at
            // once.
            Assert.False(ShowsLabel(game, "AllianceRecommend", "_d_alliance_recommend_item/"));
            // The back button lives under more_alliance_page, so it can be tapped only while that
            // page is the one shown.
            game.Tap("AllianceRecommend_uiwindow/more_alliance_page/more_alliance_page_back_btn");
            game.WaitUntil(() => ShowsLabel(game, "AllianceRecommend", "_d_alliance_recommend_item/"));
            Assert.False(ShowsLabel(game, "AllianceRecommend", "_d_alliance_more_item/"));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void TheAllianceStoresPagesShowEachItsOwnList()
    {
        using (Harness game = Start())
        {
            OpenAlliance(game);
            // A fixed half-second pause after opening the alliance, before its store item is
            // tapped.
            game.Wait(0.5f);
            Open(game, "Alliance_uiwindow/alliance_main_page/alliance_normal_root/alliance_store_list_item", "AllianceStore");
            game.WaitUntil(() => ShowsLabel(game, "AllianceStore", "_d_store_item/"));
            game.Tap("AllianceStore_uiwindow/catalog_tab_btn");
            game.WaitUntil(() => ShowsLabel(game, "AllianceStore", "_d_catalog_item/"));
            Assert.False(ShowsLabel(game, "AllianceStore", "_d_store_item/"));
            game.Tap("AllianceStore_uiwindow/history_tab_btn");
            // History rows carry no "_d_" list suffix here, so their "/user_name_lb" label stands
            // for the history list.
            game.WaitUntil(() => ShowsLabel(game, "AllianceStore", "/user_name_lb"));
            game.Tap("AllianceStore_uiwindow/store_tab_btn");
            game.WaitUntil(() => ShowsLabel(game, "AllianceStore", "_d_store_item/"));
            // Back on the store tab, neither catalog rows nor history names may still show.
            Assert.False(ShowsLabel(game, "AllianceStore", "_d_catalog_item/") || ShowsLabel(game, "AllianceStore", "/user_name_lb"));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void APiecesDetailsAndThePackShowEachOnItsOwnPage()
    {
        using (Harness game = Start())
        {
            OpenForge(game);
            Open(game, "Forge_uiwindow/inventory_grid/equipment_info_root", "ForgePack");
            game.WaitUntil(() => ShowsLabel(game, "ForgePack", "90001_d_equip_pack_item/"));
            // No "no equipment" beside the listed piece.
            Assert.DoesNotContain(game.Labels("ForgePack").Keys, key => key.EndsWith("no_equip_desc"));
            // The key of a label inside the first 90001 row is used to rebuild that row's tap
            // path.
            string name = game.Labels("ForgePack").Keys.First(key => key.Contains("90001_d_equip_pack_item/"));
            // Cutting at "/has_equip_status" leaves the row itself, e.g.
            // "grid/90001_d_equip_pack_item/has_equip_status/x" gives
            // "grid/90001_d_equip_pack_item". The key must contain that segment, or IndexOf
            // returns -1 and Substring throws.
            game.Tap("ForgePack_uiwindow/" + name.Substring(0, name.IndexOf("/has_equip_status")));
            game.WaitUntil(() => ShowsLabel(game, "ForgePack", "forge_equip_details_page/window_top_root/title"));
            Assert.False(ShowsLabel(game, "ForgePack", "_d_equip_pack_item/"));
            // The pack's filter label must also be gone while the details page is shown.
            Assert.False(ShowsLabel(game, "ForgePack", "filter_status_desc"));
            game.Tap("ForgePack_uiwindow/forge_equip_details_page/forge_equip_details_back_btn");
            game.WaitUntil(() => ShowsLabel(game, "ForgePack", "_d_equip_pack_item/"));
            // quality_title_lb belongs to the details page, so it must be gone after going back.
            Assert.False(ShowsLabel(game, "ForgePack", "quality_title_lb"));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void TheWallTrainingsNeedRowOpensItsResource()
    {
        using (Harness game = Start())
        {
            // This Open overload runs the action and waits for BuildingBlockPop. The tap hits the
            // collider of the 400040 place on the free map.
            Open(game, "BuildingBlockPop", () => game.Tap("FreeMap_scene/map_obj_root/400040_d_place/scale_root/block_mesh_collider"));
            game.WaitUntil(() => game.Labels("BuildingBlockPop").ContainsValue("Defend"));
            // The slot is found by its label text "Defend" rather than by position, so the key
            // gives the path prefix of that function slot.
            string slot = game.Labels("BuildingBlockPop").First(label => label.Value == "Defend").Key;
            Open(game, "Citywall", () => game.Tap("BuildingBlockPop_uiwindow/" + slot + "/building_function_1_btn"));
            Open(game, "CitywallTrain", () => game.Tap("Citywall_uiwindow/train_page/train_list_panel/train_list_root/0_d_train_list_item"));
            const string ROW = "CitywallTrain_uiwindow/resource_req_list/0_d_requirement_item";
            // The first requirement row must be visible before it is tapped, or the Open below
            // would fail for a different reason.
            Assert.True(game.Shows(ROW));
            Open(game, "Resource", () => game.Tap(ROW));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void TheDevicesStepsStayOffThePasswordTip()
    {
        // SystemMail(4) gives the mail tables, and the op_account_status pair is appended. ToArray
        // turns the sequence into the pairs Start takes.
        using (Harness game = Start(EventsJobsTests.SystemMail(4).Append(("op_account_status", "{\"status\": 2}")).ToArray()))
        {
            EventsJobsTests.OpenMailLink(game);
            game.WaitUntil(() => game.IsOpen("Account"));
            Open(game, "Account_uiwindow/login_page/multidevice_btn", "AccountPop");
            Assert.True(ShowsLabel(game, "AccountPop", "multidevice_list_root/"));
            game.Tap("AccountPop_uiwindow/close_btn");
            // AccountPop must be closed before the same window is opened from the other button, so
            // the second Open sees a fresh window.
            game.WaitUntil(() => !game.IsOpen("AccountPop"));
            Open(game, "Account_uiwindow/login_page/change_password_btn", "AccountPop");
            game.WaitUntil(() => ShowsLabel(game, "AccountPop", "tips_page/center_desc"));
            // The password tip page must not carry the device list left over from the first
            // opening.
            Assert.False(ShowsLabel(game, "AccountPop", "multidevice_list_root/"));
            Assert.Empty(game.Exceptions);
        }
    }
}
