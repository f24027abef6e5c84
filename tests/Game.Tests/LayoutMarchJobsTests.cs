/*
 * Tests of the march, report, shop, rally and alliance windows follow a job from the first tap to
 * the command it sends or the labels it draws. The march tests share the next button and the first
 * troop input, and Answer edits the shipped commands table so that a command's answer carries the
 * tables a test adds. The rally and wall tests build their tables from the current Unix time so
 * that the ages and times the views show fall around the moment the test runs. The wall test
 * counts the server's login_get lines to know when the alliance page's reloads have been answered.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading;
using Xunit;
using static JobSteps;

/// <summary>
/// The march, report, shop and alliance windows whose prefab files give the states, forms and rows
/// that their jobs use, taken from the host's start on the paths that `screen` prints.
/// </summary>
public class LayoutMarchJobsTests
{
    /// <summary>
    /// NEXT and TROOP_INPUT are shared by both march tests: the send button and the first troop
    /// row's input.
    /// </summary>
    const string NEXT = "MarchSelect_uiwindow/select_troops_page/next_btn";
    const string TROOP_INPUT = "MarchSelect_uiwindow/troops_list_panel/troop_item_list_root/0_d_0_d_item/item_input";

    /// <summary>
    /// The shipped commands with the tables that the command's answer carries.
    /// </summary>
    static (string, string) Answer(string command, params string[] tables)
    {
        // The command's list in the shipped commands is replaced by the given table names; for
        // example Answer("alliance_wall_get", "svr_wall_msg") makes alliance_wall_get carry
        // ["svr_wall_msg"].
        return Shipped("commands", t => t[command] = new JsonArray(tables.Select(n => (JsonNode)n).ToArray()));
    }

    [Fact]
    public void ACampMarchOnAnEmptyTileIsSentWithTheTypedTroops()
    {
        using (Harness game = Start())
        {
            OpenTile(game, 103, 103);
            Open(game, "MarchSelect", () => game.Tap("WorldmapTile_uiwindow/space_tile_page/status_root/camp_status/camp_btn"));
            game.Type(TROOP_INPUT, "50");
            // For a camp march the next button shows its camp_status child, and the back button
            // stays on the page.
            Assert.True(game.Shows(NEXT + "/camp_status") && game.Shows("MarchSelect_uiwindow/select_troops_page/back_btn"));
            game.Tap(NEXT);
            // The march must go out as march_camp with 1030103 as key1 and the typed 50 as key3.
            game.WaitUntil(() => Sent(game, "march_camp", "key1=1030103", "key3=50"));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void AReinforcementOfAnAllysCityIsSent()
    {
        // A member of Brennan's alliance (102, svr_map_new).
        using (Harness game = Start(Shipped("svr_player", t => t["aid"] = 102)))
        {
            OpenTile(game, 98, 100);
            Open(game, "MarchSelect", () => game.Tap("WorldmapTile_uiwindow/player_city_page/no_capture_dragon_status/member_city_status/reinforce_btn"));
            game.Type(TROOP_INPUT, "50");
            // For a reinforcement the next button shows its reinforce_status child instead.
            Assert.True(game.Shows(NEXT + "/reinforce_status"));
            game.Tap(NEXT);
            // The reinforcement sends key1=980100 and the typed 50 as key2.
            game.WaitUntil(() => Sent(game, "reinforce", "key1=980100", "key2=50"));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void TheCoordinatesOfABattleReportOpenTheWorldMap()
    {
        using (Harness game = Start())
        {
            Open(game, "Mail", () => game.Tap("MainMetro_uiwindow/main_mail_btn"));
            game.Tap("Mail_uiwindow/report_tab_btn");
            const string ROW = "Mail_uiwindow/report_page/report_item_list/0_d_7001_d_0_d_report_list_item";
            game.WaitUntil(() => game.Shows(ROW));
            Open(game, "Report", () => game.Tap(ROW));
            // Opening the report row must fetch the report with key0=7001 before its labels are
            // read.
            game.WaitUntil(() => Sent(game, "op_report_get", "key0=7001"));
            game.Wait(0.5f);
            // svr_report_info: the attack on the city at 300,300.
            const string POS = "Report_uiwindow/detail_item_list/header_info_item(Clone)/status_root/common_pos_status/common_pos";
            // The label key drops the window prefix: the Substring after the first '/' turns
            // "Report_uiwindow/detail_item_list/..." into "detail_item_list/...".
            Assert.Equal("#1 X:300 Y:300", game.Labels("Report")[POS.Substring(POS.IndexOf('/') + 1)]);
            game.Tap(POS);
            // The tap has worked once the scene is WorldMap, the Cloud window is closed and
            // map_get went out with key0=286.
            game.WaitUntil(() => SceneManager.GetCurScene() == "WorldMap" && !game.IsOpen("Cloud") && Sent(game, "map_get", "key0=286"));
            Assert.False(game.IsOpen("Error"));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void TheShopShowsTheChosenTabsListAlone()
    {
        using (Harness game = Start())
        {
            const string SHOP_ROW = "Shop_uiwindow/items_list_page/normal_item_list_tab/normal_item_list_panel/items_normal_list_root/200_d_normal_item";
            const string MY_ROW = "items_list_page/my_normal_item_list_tab/my_normal_item_list_panel/items_my_normal_list_root/200_d_normal_item";
            Open(game, "Shop", () => game.Tap("MainMetro_uiwindow/main_items_btn"));
            // The speedup group shows the shop's row for item 200.
            game.Tap("Shop_uiwindow/speedup_group_btn");
            game.WaitUntil(() => game.Shows(SHOP_ROW));
            // The own items' tab: the bag's four of item 200, and no more the shop's row.
            game.Tap("Shop_uiwindow/my_item_group_btn");
            game.WaitUntil(() => game.Shows("Shop_uiwindow/" + MY_ROW));
            Assert.False(game.Shows(SHOP_ROW));
            Assert.Equal("Owned: 4", game.Labels("Shop")[MY_ROW + "/item_num"]);
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void AnAllianceWarRowOpensItsRally()
    {
        // The alliance's rally (type 24, waiting: status 8) on Brennan's Hold, with the alliance's
        // actions at login.
        long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        string rally = "{\"8001\": {\"basic\": [8001, 10001, 1000100, 101, 20002, 980100, 102, " + (now - 60) + ", 900, " + (now + 840) + ", 24, 8, 0, 0, 0, 0, 1, 1, 3, 1, 1, 1, 1],"
            + " \"name_info\": {\"source\": [\"Aldric\", \"Aldric's Keep\", \"Silver Oaks\", \"SOK\"], \"target\": [\"Brennan\", \"Brennan's Hold\", \"Iron Wolf Fangs\", \"IWF\"]},"
            + " \"param\": {\"troop\": [200, 0], \"troop_num\": 200, \"target_wild_type\": 7}}}";
        // svr_al_action_list is added to the init command's tables, so the rally arrives with the
        // login answer.
        using (Harness game = Start(("svr_al_action_list", rally), Shipped("commands", t => t["init"].AsArray().Add("svr_al_action_list"))))
        {
            Open(game, "RallyWar", () => game.Tap("Main_uiwindow/rally_war_btn"));
            const string ROW = "RallyWar_uiwindow/war_page/war_tab_group/attack_tab_status/have_war_status/attack_dyn_list_panel/attack_list_root/0_d_8001_d_attack_list_item";
            game.WaitUntil(() => game.Shows(ROW));
            // The target label must end with the target's name and tag as the row draws them; the
            // window prefix is stripped for the label key.
            Assert.EndsWith("K1 [IWF]Brennan", game.Labels("RallyWar")[ROW.Substring(ROW.IndexOf('/') + 1) + "/target_root/target_desc"]);
            game.Tap(ROW);
            // Tapping the row must ask for rally_war_info with key0=8001 and key1=0.
            game.WaitUntil(() => Sent(game, "rally_war_info", "key0=8001", "key1=0"));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void TheAllianceListSearchesTheTypedNameAndAnEmptyTabShowsNoRow()
    {
        using (Harness game = Start())
        {
            OpenAlliance(game);
            Open(game, "AllianceListInfo", () => game.Tap("Alliance_uiwindow/alliance_main_page/al_list_btn"));
            const string ROW = "AllianceListInfo_uiwindow/member_tab_root/member_tab/member_list_panel/member_list_root/1_d_alliacne_info_item";
            // The member row must show before the name is typed, so the search starts from a drawn
            // list.
            game.WaitUntil(() => game.Shows(ROW));
            game.Type("AllianceListInfo_uiwindow/member_input_item", "Iron");
            game.Tap("AllianceListInfo_uiwindow/search_btn");
            game.WaitUntil(() => Sent(game, "alliance_search", "key2=Iron"));
            Assert.False(game.IsOpen("Error"));
            // No alliance of the answer is hostile (svr_alliance_list).
            game.Tap("AllianceListInfo_uiwindow/hostile_tab_btn");
            // The hostile tab is empty, so the member row must disappear.
            game.WaitUntil(() => !game.Shows(ROW));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void TheWallsRowsKeepTheirAgeWhenTheListIsFilledAgain()
    {
        // A member's message of an hour ago, with the wall's answer.
        long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        // The message's time is now - 3600, one hour before the test runs.
        string wall = "[{\"id\": 9001, \"uid\": 10002, \"uname\": \"Brenna\", \"content\": \"Meet at dawn.\", \"time\": " + (now - 3600) + ", \"alpos\": 2, \"avatar\": 1, \"lang\": 1, \"top\": 0}]";
        // Answer makes alliance_wall_get carry the svr_wall_msg table built above.
        using (Harness game = Start(("svr_wall_msg", wall), Answer("alliance_wall_get", "svr_wall_msg")))
        {
            // The wall opens once the main page's reloads (login_get) have answered.
            int reloads = game.ServerLines.Count(l => l.StartsWith("login_get"));
            // reloaded waits until the count reaches the expected total, then sleeps 100 ms and
            // waits a little more in the game, so the answer is drawn before the next tap.
            Action reloaded = () => { game.WaitUntil(() => game.ServerLines.Count(l => l.StartsWith("login_get")) >= reloads); Thread.Sleep(100); game.Wait(0.2f); };
            OpenAlliance(game);
            // Opening the alliance brings one more login_get.
            reloads += 1;
            reloaded();
            game.Tap("Alliance_uiwindow/alliance_main_page/alliance_normal_root/alliance_comment_list_item");
            const string ROW = "alliance_comment_page/status_root/has_comment/alliance_comment_list_panel/alliance_comment_list_root/9001_d_alliance_comment_item/top_status_root/manage_status/";
            game.WaitUntil(() => game.Shows("Alliance_uiwindow/" + ROW + "top_btn_root/top_btn"));
            Assert.False(game.Shows("Alliance_uiwindow/alliance_main_page"));
            // Back and to the wall again: the list is drawn again on the same rows.
            game.Tap("Alliance_uiwindow/alliance_comment_page/alliance_comment_page_back_btn");
            // Going back from the wall brings two more.
            reloads += 2;
            reloaded();
            game.Tap("Alliance_uiwindow/alliance_main_page/alliance_normal_root/alliance_comment_list_item");
            // The exact line count of 2 shows that the wall's list was fetched and drawn a second
            // time.
            game.WaitUntil(() => game.ServerLines.Count(l => l == "alliance_wall_get") == 2 && game.Shows("Alliance_uiwindow/" + ROW + "top_btn_root/top_btn"));
            // The redrawn row must still show the message's age of one hour as "1h".
            Assert.Equal("1h", game.Labels("Alliance")[ROW + "champion_daycount_desc"]);
            Assert.Empty(game.Exceptions);
        }
    }
}
