/*
 * Runs the jail and Alliance War windows through the Harness from the program's start. Server
 * tables are seeded through Start, and results are read from shown paths, labels and the lines
 * sent to the server. Rally builds one rally record timed around the current clock, used both as
 * the alliance's action-list entry and inside the detail answer, and TapRally is the shared route
 * to its row. Each test ends by checking that no exception was recorded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;
using static JobSteps;

/// <summary>
/// The jail's and the Alliance War's windows: the jail emptied by a release,
/// an empty jail, a rally's detail that the answer does not carry, and the detail's and history's
/// pages, each from the program's start.
/// </summary>
public class JailRallyJobsTests
{
    /// <summary>
    /// These paths are relative, and JAIL_LIST is joined to a row name such as
    /// "10005_d_capture_list_item".
    /// </summary>
    const string JAIL_LIST = "Jail_uiwindow/" + TroopsJobsTests.JailList;
    const string NOTE = "jail_page/have_capture_tab_group/have_no_capture_tab_status/capture_title/desc";
    /// <summary>
    /// The row's name carries its params, 0 and the rally id 8001.
    /// </summary>
    const string RALLY_ROW = "RallyWar_uiwindow/war_page/war_tab_group/attack_tab_status/have_war_status/attack_dyn_list_panel/attack_list_root/0_d_8001_d_attack_list_item";

    /// <summary>
    /// The alliance's rally 8001 (type 24, gathering: status 8) of Aldric on Brennan's Hold, one
    /// slot open, as the alliance's actions list it.
    /// </summary>
    static string Rally()
    {
        // The times come from the real clock so the rally is under way when the window reads it:
        // it started 60 s ago, and now - 60 plus 900 gives the end at now + 840.
        long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        return "{\"basic\": [8001, 10001, 1000100, 101, 20002, 980100, 102, " + (now - 60) + ", 900, " + (now + 840) + ", 24, 8, 0, 0, 0, 0, 1, 1, 3, 1, 1, 1, 1],"
            + " \"name_info\": {\"source\": [\"Aldric\", \"Aldric's Keep\", \"Silver Oaks\", \"SOK\"], \"target\": [\"Brennan\", \"Brennan's Hold\", \"Iron Wolf Fangs\", \"IWF\"]},"
            + " \"param\": {\"troop\": [200, 0], \"troop_num\": 200, \"target_wild_type\": 7},"
            + " \"rally_attacker\": {\"reinforce_troop_num\": 0, \"reinforce_troop_force\": 0, \"total_troop_num\": 200, \"total_troop_force\": 0, \"reinforce_troop_limit\": 1000, \"total_troop\": [], \"slot\": [[0, 0, \"\"]]}}";
    }

    /// <summary>
    /// The Alliance War by Main's button, and the rally's row tapped.
    /// </summary>
    static void TapRally(Harness game)
    {
        Open(game, "RallyWar", () => game.Tap("Main_uiwindow/rally_war_btn"));
        // The row appears only once the window is filled, so the tap waits for it.
        game.WaitUntil(() => game.Shows(RALLY_ROW));
        game.Tap(RALLY_ROW);
    }

    [Fact]
    public void TheJailEmptiedByAReleaseShowsItsNoteAndStopsAsking()
    {
        long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        // One held dragon, Corwin's, whose join time is an hour ago, can_kill_time an hour ahead
        // and auto-release a day ahead.
        string prison = "{\"dragon_list\":[{\"uid\":10005,\"al_nick\":\"\",\"uname\":\"Corwin\",\"dragon_avatar\":1,\"dragon_name\":\"Ember\",\"dragon_lv\":12,"
            + "\"dragon_status\":4,\"dragon_image\":1,\"ransom\":0,\"action_id\":0,\"join_time\":" + (now - 3600) + ",\"can_kill_time\":" + (now + 3600)
            + ",\"auto_release_time\":" + (now + 86400) + ",\"ksid\":1,\"can_kill\":1,\"ransom_add_time\":0}],\"last_check_prison_time\":0}";
        using (Harness game = Start(("svr_prison", prison)))
        {
            TroopsJobsTests.OpenBuilding(game, 480056, "Prisoners", "Jail");
            game.Tap(JAIL_LIST + "10005_d_capture_list_item");
            // The detail's progress-bar label shows that the detail was drawn before the release.
            game.WaitUntil(() => game.Labels("Jail").ContainsKey("jail_detail_page/capture_detail_progress_bar/desc"));

            // The last dragon set free: the release's answer holds none.
            game.SetTable("svr_prison", "{\"dragon_list\": [], \"last_check_prison_time\": 0}");
            // The table was replaced before this tap, so the release is answered with the emptied
            // list.
            game.Tap("Jail_uiwindow/jail_detail_page/footer/release_hero_btn");
            game.WaitUntil(() => game.Labels("Jail").GetValueOrDefault(NOTE) == "No dragons are held here.");
            // Neither a row nor the detail's bar may be left over from the dragon that was freed.
            Assert.DoesNotContain(Shown(game, "Jail"), path => path.Contains("capture_list_item") || path.Contains("capture_detail_progress_bar"));
            // The list's timer asks for the login data only when its count of dragons changes.
            game.Wait(3);
            Assert.DoesNotContain(game.ServerLines, line => line.StartsWith("login_get key0=jailview RefreshCaptureProgressBarList"));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void AnEmptyJailShowsItsNoteWithoutTheRow()
    {
        using (Harness game = Start())
        {
            TroopsJobsTests.OpenBuilding(game, 480056, "Prisoners", "Jail");
            // With no prison seeded, the note is present as soon as the jail opens.
            Assert.Equal("No dragons are held here.", game.Labels("Jail")[NOTE]);
            Assert.DoesNotContain(Shown(game, "Jail"), path => path.Contains("capture_list_item"));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void ARallyThatTheAnswerDoesNotHoldClosesTheWindow()
    {
        // The commands table loses its rally_war_info entry, so the detail request gets no table
        // in its answer.
        using (Harness game = Start(("svr_al_action_list", "{\"8001\": " + Rally() + "}"), Shipped("commands", commands => commands.AsObject().Remove("rally_war_info"))))
        {
            TapRally(game);
            // The request goes out with the rally id and 0, and the window then closes instead of
            // showing a detail.
            game.WaitUntil(() => Sent(game, "rally_war_info", "key0=8001", "key1=0") && !game.IsOpen("RallyWar"));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void TheRallysDetailKeepsItsPartsOffTheHistoryPage()
    {
        string detail = "{\"main_action\": " + Rally() + ", \"reinforce_attacker\": []}";
        // rally_war_info is mapped to svr_rally_war_info, whose main_action is the same rally with
        // no reinforcements.
        using (Harness game = Start(("svr_al_action_list", "{\"8001\": " + Rally() + "}"), ("svr_rally_war_info", detail),
            Shipped("commands", commands => commands["rally_war_info"] = new JsonArray("svr_rally_war_info"))))
        {
            TapRally(game);
            game.WaitUntil(() => game.Shows("RallyWar_uiwindow/war_detail_page"));
            Dictionary<string, string> labels = game.Labels("RallyWar");
            Assert.Equal("Alliance War", labels["war_detail_page/window_top_root/window_title_desc"]);
            // Status 8 shows as "Gathering", as the Rally summary states.
            Assert.Equal("Gathering", labels["war_detail_page/troops_root/time_progress_bar/time_status/status_desc"]);
            // The target's alliance tag and name come from name_info's target entry.
            Assert.Equal("Target: K1 [IWF]Brennan", labels["war_detail_page/target_info_root/target_desc"]);
            // The detail lists the rally's own assist row, named with params 0 and 8001.
            Assert.Contains("war_detail_page/assist_list_panel/assist_list_root/0_d_8001_d_assist_list_item", Shown(game, "RallyWar"));

            game.Tap("RallyWar_uiwindow/history_btn");
            game.WaitUntil(() => game.Shows("RallyWar_uiwindow/war_history_page"));
            // None of the detail's parts may stay visible once the history page is shown.
            Assert.DoesNotContain(Shown(game, "RallyWar"), path => new[] { "assist_list", "attacker_title_root", "target_info_root", "city_info_root", "war_btn_group" }.Any(path.Contains));
            Assert.Empty(game.Exceptions);
        }
    }
}
