using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

/// <summary>
/// The theme event windows of the events part (the daily theme event, the super kingdom event and
/// the iron throne event in the same window), opened from their rows of the event list, against
/// the server stand-in's svr_theme_event_list and svr_super_throne_event_list.
/// </summary>
public class EventsThemeJobsTests
{
    /// <summary>
    /// The event list as a mail's link opens it, on the shipped tables overlaid by tables, and the
    /// row of the theme event of that type tapped; waits until the window shows key.
    /// </summary>
    static Harness Open(string plugin, int event_type, string key, params (string, string)[] tables)
    {
        Harness game = EventsJobsTests.StartAtEventList(tables);
        game.Tap("Event_uiwindow/" + EventsJobsTests.EventRows + event_type + "_d_event_list_item/theme_event_status");
        game.WaitUntil(() => game.IsOpen(plugin) && game.Labels(plugin).ContainsKey(key));
        return game;
    }

    /// <summary>How many times the server has had that command.</summary>
    static int Count(Harness game, string command)
    {
        return game.ServerLines.FindAll(line => line.Split(' ')[0] == command).Count;
    }

    /// <summary>Taps a tab that asks for the events again; the window's labels once it is drawn.</summary>
    static Dictionary<string, string> TapAsking(Harness game, string plugin, string path, string key)
    {
        int asked = Count(game, "all_event_get");
        game.Tap(plugin + "_uiwindow/" + path);
        game.WaitUntil(() => Count(game, "all_event_get") > asked);
        // The answer, drawn.
        game.Wait(0.5f);
        game.WaitUntil(() => game.Labels(plugin).ContainsKey(key));
        return game.Labels(plugin);
    }

    [Fact]
    public void ThemeEventFromTheEventListShowsItsGoals()
    {
        using (Harness game = Open("ThemeEvent", 999, "event_info_root/name_lb"))
        {
            Dictionary<string, string> labels = game.Labels("ThemeEvent");
            Assert.Equal("Gathering Frenzy", labels["event_info_root/name_lb"]);
            Assert.Equal("2400", labels["event_info_root/point_root/point_desc"]);
            Assert.Equal("Gather resources for points.", labels["event_desc_root/event_info_desc"]);
            Assert.Equal("Gather 1,000 food", labels["guide_info_root/list_root/item/name_desc"]);
            Assert.Equal("5 points", labels["guide_info_root/list_root/item/point_desc"]);

            game.Tap("ThemeEvent_uiwindow/theme_event_tab_group/goal_tab_btn");
            const string GOALS = "theme_tab_root/goals_root/";
            game.WaitUntil(() => game.Labels("ThemeEvent").ContainsKey(GOALS + "goal_list_root/item/goal_desc"));
            labels = game.Labels("ThemeEvent");
            Assert.Equal("2,400", labels[GOALS + "point_progress_root/cur_points_desc"]);
            Assert.Equal("Goal 1: 2,000 points", labels[GOALS + "goal_list_root/item/goal_desc"]);
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void ThemeEventsRankTabAsksForTheEventsAndShowsTheRanking()
    {
        const string RANK = "ongoing_rank_list_root/";
        using (Harness game = Open("ThemeEvent", 999, "event_info_root/name_lb"))
        {
            Dictionary<string, string> labels = TapAsking(game, "ThemeEvent", "theme_event_tab_group/rank_tab_btn", RANK + "have_rank_status/rank_desc");
            Assert.Equal("(SOK)Bryn", labels[RANK + "rank_list_root/rank_list_panel/[10002]rank_list_item/name_desc"]);
            Assert.Equal("3,100", labels[RANK + "rank_list_root/rank_list_panel/[10002]rank_list_item/points_desc"]);
            Assert.Equal("2", labels[RANK + "have_rank_status/rank_desc"]);
            Assert.Equal("Aldric", labels[RANK + "have_rank_status/name_desc"]);
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void SuperKingdomEventFromTheEventListShowsTheEventAndItsFinalRanking()
    {
        const string PAGE = "skvk_theme_detail_page/";
        using (Harness game = Open("SKVKThemeEvent", 1002, PAGE + "event_info_root/name_lb"))
        {
            Dictionary<string, string> labels = game.Labels("SKVKThemeEvent");
            Assert.Equal("Kingdom Clash", labels[PAGE + "event_info_root/name_lb"]);
            Assert.Equal("7,800", labels[PAGE + "event_info_root/point_root/point_desc"]);
            Assert.Equal("Kingdoms fight for the super throne.", labels[PAGE + "event_desc_root/event_info_desc"]);
            Assert.Equal("Defeat 10 troops", labels[PAGE + "guide_info_root/list_root/item/name_desc"]);

            // The event has ended: the rank tab shows the ranking, asked for again.
            const string RANK = PAGE + "ongoing_rank_list_root/";
            labels = TapAsking(game, "SKVKThemeEvent", PAGE + "theme_event_tab_group/rank_tab_btn", RANK + "have_rank_status/rank_desc");
            Assert.Equal("1", labels[RANK + "have_rank_status/rank_desc"]);
            Assert.Equal("Aldric", labels[RANK + "rank_list_root/rank_list_panel/[10001]rank_list_item/name_desc"]);
            Assert.Equal("7,800", labels[RANK + "rank_list_root/rank_list_panel/[10001]rank_list_item/points_desc"]);
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void IronThroneEventFromTheEventListLeadsToTheThroneOnTheWorldMap()
    {
        // The same table with the iron throne's event_type; game_division puts kingdom 1 under
        // the throne at 2500300.
        string json = File.ReadAllText(Path.Combine(Harness.Root, "stubs", "GameServer", "data", "svr_super_throne_event_list.json"));
        const string THRONE = "iron_throne_theme_detail_page/available_iron_throne_root/";
        using (Harness game = Open("SKVKThemeEvent", 1004, THRONE + "name_desc", ("svr_super_throne_event_list", json.Replace("\"event_type\": 0", "\"event_type\": 1"))))
        {
            Dictionary<string, string> labels = game.Labels("SKVKThemeEvent");
            Assert.Equal("Kingdom Clash", labels["iron_throne_theme_detail_page/event_info_root/name_lb"]);
            Assert.Equal("Iron Throne", labels[THRONE + "name_desc"]);
            Assert.Equal("#9999 X:250 Y:300", labels[THRONE + "iron_throne_pos_btn"]);

            game.Tap("SKVKThemeEvent_uiwindow/" + THRONE + "iron_throne_pos_btn_status/2500300_d_iron_throne_pos");
            game.WaitUntil(() => game.ServerLines.Exists(line => line.StartsWith("map_get ") && line.Contains(" key4=9999")));
            Assert.Equal("WorldMap", SceneManager.GetCurScene());
            Assert.Empty(game.Exceptions);
        }
    }
}
