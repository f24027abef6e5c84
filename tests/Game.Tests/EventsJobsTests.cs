using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The events part's windows from the program's start: each opened as the program opens it,
/// showing the server's tables, its buttons sending their requests.
/// </summary>
public class EventsJobsTests
{
    /// <summary>
    /// The game logged in to the main city, on the shipped tables overlaid by the test's own.
    /// </summary>
    static Harness Start(params (string name, string json)[] tables)
    {
        Dictionary<string, string> table_dict = new Dictionary<string, string>();
        foreach (var table in tables) table_dict[table.name] = table.json;
        Harness game = Harness.Start(table_dict);
        game.Login();
        return game;
    }

    static void Open(Harness game, string plugin, Action open)
    {
        open();
        game.WaitUntil(() => game.IsOpen(plugin));
        game.Wait(0.2f);
    }

    /// <summary>
    /// The params of the server's last line for that command (waits for it).
    /// </summary>
    static Dictionary<string, string> Request(Harness game, string command)
    {
        game.WaitUntil(() => game.ServerLines.Any(l => l.StartsWith(command + " ") || l == command));
        string line = game.ServerLines.Last(l => l.StartsWith(command + " ") || l == command);
        return line.Split(' ').Skip(1).Select(p => p.Split('=', 2)).ToDictionary(p => p[0], p => p[1]);
    }

    [Fact]
    public void BountyShowsItsGoalsAndStagesAndItsHelp()
    {
        using (Harness game = Start())
        {
            // svr_bounty: 5 of the first stage's 10 stars, one goal (buy item 200, 1 of 3).
            Open(game, "Bounty", () => game.Tap("Main_uiwindow/bounty_info_btn"));
            Dictionary<string, string> labels = game.Labels("Bounty");
            Assert.Equal("5/10", labels["bounty_info_root/progress_desc"]);
            Assert.Equal("10017: Buy 5-Minute Speed-up", labels["goals_list_root/item/info_desc"]);
            Assert.Equal("1/3", labels["goals_list_root/item/unfinish_status/progress_bar/desc"]);
            game.Tap("Bounty_uiwindow/check_bounty_detail_btn");
            game.Wait(0.2f);
            Assert.Equal("10 stars", game.Labels("Bounty")["bounty_detail_page/goal_rewards_list_root/item/goal_num_desc"]);

            // The help button opens the help text 47 of doc_help.
            Open(game, "HelpInfo", () => game.Tap("Bounty_uiwindow/help_info_btn"));
            labels = game.Labels("HelpInfo");
            Assert.Equal("Main Quests", labels["word_help_page/window_top_root/title"]);
            Assert.Equal("Stars", labels["word_help_list_root/item/item_title_lb"]);
            Assert.Empty(game.Exceptions);
        }
    }
}
