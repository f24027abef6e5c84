/*
 * Drives the game through Harness as a player would, one test per window of the events part. Each
 * test starts the game, taps window paths and waits on conditions. It reads a window's labels by
 * paths without the window's "_uiwindow/" prefix, checks the values of the request a button sent
 * through Request's key0, key1 and so on, and ends by asserting that no exception was recorded.
 * SystemMail rewrites the stub server's shipped mail tables as text so that mail 5001 carries a
 * link, and OpenMailLink follows that link through the mail windows. StartAtEventList joins the
 * two to reach the event list, and FaultsFourJobsTests reuses SystemMail and OpenMailLink.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;
using static JobSteps;

/// <summary>
/// The events part's windows from the program's start: each opened as the program opens it,
/// showing the server's tables, its buttons sending their requests.
/// </summary>
public class EventsJobsTests
{
    /// <summary>
    /// The shipped mail tables with mail 5001 made a system mail (display type 4) whose link
    /// button jumps by jump_type (6: the help pages).
    /// </summary>
    internal static (string, string)[] SystemMail(int jump_type)
    {
        // Both tables come from the stub game server's data folder under Harness.Root, one JSON
        // file named after each table; the second item of each pair starts null and receives the
        // edited text.
        string dir = Path.Combine(Harness.Root, "stubs", "GameServer", "data");
        (string, string)[] tables = { ("svr_mail_total_list", null), ("svr_mail_detail_list", null) };
        for (int i = 0; i < tables.Length; i++)
        {
            string json = File.ReadAllText(Path.Combine(dir, tables[i].Item1 + ".json"));
            // IndexOf finds only the first match, so the mail to change must be the first entry
            // with this text in each table; if the text is absent IndexOf gives -1 and Substring
            // throws, stopping the test before the game starts.
            int at = json.IndexOf("10001, 0, 0, 0, []");
            // The fourth value goes from 0 to 4, and at + 18 resumes just past the 18 characters
            // of the matched text, so the rest of the JSON is kept unchanged.
            json = json.Substring(0, at) + "10001, 0, 0, 4, []" + json.Substring(at + 18);
            // The second search runs on the already edited text and again takes only the first
            // match.
            at = json.IndexOf("\"jmp_type\": 0");
            // 13 is the length of the matched text, and jump_type is concatenated as decimal
            // digits: SystemMail(6) leaves "jmp_type": 6 in both tables.
            tables[i].Item2 = json.Substring(0, at) + "\"jmp_type\": " + jump_type + json.Substring(at + 13);
        }
        // The pairs can be passed straight to Start or concatenated with more tables, as
        // StartAtEventList does.
        return tables;
    }

    /// <summary>Where the event list's rows stand in its window.</summary>
    internal const string EventRows = "event_list_page/event_list_panel/event_list_root/";

    /// <summary>
    /// The game on the shipped tables overlaid by tables, with the event list opened as a system
    /// mail's link opens it (the list has no other opener).
    /// </summary>
    internal static Harness StartAtEventList(params (string, string)[] tables)
    {
        // Jump type 3 is the one whose link opens the event list; the caller's tables follow the
        // two mail tables in the array Start receives.
        Harness game = Start(SystemMail(3).Concat(tables).ToArray());
        OpenMailLink(game);
        // The wait ends only once row 2 of the list is shown, so callers begin on a filled list.
        game.WaitUntil(() => game.Shows("Event_uiwindow/" + EventRows + "2_d_event_list_item"));
        return game;
    }

    /// <summary>
    /// Needs a game started on SystemMail's tables: the row it waits for and taps carries mail 5001
    /// and display type 4, which only the edited tables give. Where jump_btn leads follows
    /// jmp_type, as the tests here show: 3 the event list, 4 the account window, 6 the help pages.
    /// </summary>
    internal static void OpenMailLink(Harness game)
    {
        game.Tap("MainMetro_uiwindow/main_mail_btn");
        // The unread count label appearing marks the mail row as filled, not just the window as
        // open.
        game.WaitUntil(() => game.IsOpen("Mail") && game.Labels("Mail").ContainsKey("mail_page/mail_item_list/0_d_5001_d_4_d_mail_list_item/unread_num_lb"));
        game.Tap("Mail_uiwindow/mail_page/mail_item_list/0_d_5001_d_4_d_mail_list_item");
        game.WaitUntil(() => game.IsOpen("MailDetail"));
        // The jump button is tapped only after MailDetail is open and a further short wait has
        // passed.
        game.Wait(0.2f);
        game.Tap("MailDetail_uiwindow/jump_btn");
    }

    [Fact]
    public void BountyShowsItsGoalsAndStagesAndItsHelp()
    {
        // Every test owns its Harness in a using block, so the game is disposed even when an
        // assertion fails.
        using (Harness game = Start())
        {
            // svr_bounty: 5 of the first stage's 10 stars, one goal (buy item 200, 1 of 3).
            Open(game, "Bounty", () => game.Tap("Main_uiwindow/bounty_info_btn"));
            // Label keys are the paths inside the Bounty window, without the Bounty_uiwindow
            // prefix that Tap needs.
            Dictionary<string, string> labels = game.Labels("Bounty");
            Assert.Equal("5/10", labels["main_bounty_page/bounty_info_root/progress_desc"]);
            Assert.Equal("10017: Buy 5-Minute Speed-up", labels["main_bounty_page/goals_list_panel/goals_list_root/item/info_desc"]);
            Assert.Equal("1/3", labels["main_bounty_page/goals_list_panel/goals_list_root/item/unfinish_status/progress_bar/desc"]);
            // The detail page opens inside the same window; its reward row shows the first stage's
            // 10 stars, the total against which the progress label counted 5.
            game.Tap("Bounty_uiwindow/main_bounty_page/check_bounty_detail_btn");
            game.Wait(0.2f);
            Assert.Equal("10 stars", game.Labels("Bounty")["bounty_detail_page/goal_rewards_list_root/item/goal_num_desc"]);

            // The help button opens the help text 47 of doc_help.
            Open(game, "HelpInfo", () => game.Tap("Bounty_uiwindow/help_info_btn"));
            // labels now reads the help window opened over the bounty.
            labels = game.Labels("HelpInfo");
            Assert.Equal("Main Quests", labels["word_help_page/window_top_root/title"]);
            Assert.Equal("Stars", labels["word_help_list_root/item/item_title_lb"]);
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void EmpireQuestsShowTheOnesToClaimAndClaimOne()
    {
        using (Harness game = Start())
        {
            // svr_quest: quest 101 to claim, so the window opens on the empire quests.
            Open(game, "Quest", () => game.Tap("MainMetro_uiwindow/main_quests_btn"));
            // The quest list fills after the window opens, so the test waits until the window has
            // at least one label.
            game.WaitUntil(() => game.Labels("Quest").Count > 0);
            Assert.Equal("Stock the Granary", game.Labels("Quest")["quest_list_page/list_tab_root/empire_list_root/101_d_top_quest_to_claim_item/quest_name_lb"]);
            // The row's path carries quest 101; tapping the row itself, not its collect button,
            // opens the detail page.
            game.Tap("Quest_uiwindow/quest_list_page/list_tab_root/empire_list_root/101_d_top_quest_to_claim_item");
            game.Wait(0.2f);
            Assert.Equal("Gather 1,000 food for the city's granary.", game.Labels("Quest")["quest_detail_page/detail_desc_lb"]);
            game.Tap("Quest_uiwindow/quest_detail_page/quest_detail_page_back_btn");
            // Back on the list, the collect button sends quest_claim with the quest id as its
            // first value.
            game.Tap("Quest_uiwindow/quest_list_page/list_tab_root/empire_list_root/101_d_top_quest_to_claim_item/top_quest_collect_btn");
            Assert.Equal("101", Request(game, "quest_claim")["key0"]);
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void DailyQuestsShowTheirRewardsAndStartOne()
    {
        using (Harness game = Start())
        {
            // svr_time_quest_new: two daily quests waiting to start.
            Open(game, "Quest", () => game.Tap("MainMetro_uiwindow/main_quests_btn"));
            game.WaitUntil(() => game.Labels("Quest").Count > 0);
            // The daily tab lists time quests in rows named by index, 0 and 1, rather than by
            // quest id.
            game.Tap("Quest_uiwindow/quest_list_page/daily_tab_btn");
            game.Wait(0.2f);
            Dictionary<string, string> labels = game.Labels("Quest");
            Assert.Equal("Patrol the Roads", labels["quest_list_page/list_tab_root/time_quest_list_root/0_d_time_quest_normal_item/quest_name_lb"]);
            Assert.Equal("1,000 Food x2", labels["quest_list_page/list_tab_root/time_quest_list_root/1_d_time_quest_normal_item/reward_lb"]);
            // Row 1's detail is read, then row 0's start button is pressed, so the asserts cover
            // both quests.
            game.Tap("Quest_uiwindow/quest_list_page/list_tab_root/time_quest_list_root/1_d_time_quest_normal_item");
            game.Wait(0.2f);
            Assert.Equal("Gather herbs in the woods for the healers.", game.Labels("Quest")["quest_detail_page/detail_desc_lb"]);
            game.Tap("Quest_uiwindow/quest_detail_page/quest_detail_page_back_btn");
            game.Tap("Quest_uiwindow/quest_list_page/list_tab_root/time_quest_list_root/0_d_time_quest_normal_item/btn_root/start_status/quest_list_start_btn");
            Dictionary<string, string> start = Request(game, "quest_start");
            Assert.Equal(("1", "0"), (start["key0"], start["key1"]));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void RefreshingDailyQuestsAsksFirstThenSendsTheRefresh()
    {
        using (Harness game = Start())
        {
            Open(game, "Quest", () => game.Tap("MainMetro_uiwindow/main_quests_btn"));
            game.WaitUntil(() => game.Labels("Quest").Count > 0);
            game.Tap("Quest_uiwindow/quest_list_page/daily_tab_btn");
            // The refresh button opens PromptInfo rather than sending anything itself.
            Open(game, "PromptInfo", () => game.Tap("Quest_uiwindow/quest_list_page/time_quest_refresh_use_buton"));
            Dictionary<string, string> labels = game.Labels("PromptInfo");
            Assert.Equal("Refresh the daily quests?", labels["base_info_root/info_desc"]);
            Assert.Equal("OK", labels["blue_suggest_ok_tab_status/right_btn"]);
            // No refresh_time_quest line may have reached the server while the prompt waits for an
            // answer.
            Assert.DoesNotContain(game.ServerLines, l => l.StartsWith("refresh_time_quest"));

            // The daily refresh uses item 126 and no gems.
            game.Tap("PromptInfo_uiwindow/button_tab_group/blue_suggest_ok_tab_status/right_btn");
            Dictionary<string, string> refresh = Request(game, "refresh_time_quest");
            Assert.Equal(("1", "0", "126"), (refresh["key0"], refresh["key1"], refresh["key2"]));
            // The prompt closes once the refresh has been sent.
            game.WaitUntil(() => !game.IsOpen("PromptInfo"));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void AllianceWallPostIsTypedAndSent()
    {
        using (Harness game = Start())
        {
            // OpenAlliance reaches the alliance's main page; the half-second wait comes before
            // tapping its comment row.
            OpenAlliance(game);
            game.Wait(0.5f);
            game.Tap("Alliance_uiwindow/alliance_main_page/alliance_normal_root/alliance_comment_list_item");
            game.WaitUntil(() => game.Shows("Alliance_uiwindow/alliance_comment_page"));
            Open(game, "PostNotice", () => game.Tap("Alliance_uiwindow/alliance_comment_page/comment_send_btn"));
            game.Type("PostNotice_uiwindow/alliancedescription_scroll_view/text_box", "Rally");
            // The counter counts typed characters against a limit of 100 inside color markup:
            // "Rally" is five characters, so it reads 5/100.
            Assert.Equal("[FFFFFF]5/100[-]", game.Labels("PostNotice")["bg_root/text_desc"]);

            game.Tap("PostNotice_uiwindow/send_btn");
            // The post is sent as alliance_wall_add with the typed text as its first value.
            Assert.Equal("Rally", Request(game, "alliance_wall_add")["key0"]);
            game.WaitUntil(() => !game.IsOpen("PostNotice"));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void SevenDaysEventShowsTheDaysTasksAndClaimsOne()
    {
        using (Harness game = Start())
        {
            // svr_event_days: day 1 open with task 11 (5 of 6) and task 12 (done, to claim); day 2 locked.
            Open(game, "SevenDaysEvent", () => game.Tap("Main_uiwindow/seven_days_event_btn"));
            Dictionary<string, string> labels = game.Labels("SevenDaysEvent");
            Assert.Equal("Seven Days of Glory", labels["event_info_root/event_title/text"]);
            // Task 12 done and task 11 at 5 of 6 make one of the day's two tasks done.
            Assert.Equal("Tasks done: 1/2", labels["event_info_root/event_progress_slider/text"]);
            // A tab a day, made from the tab template beside their root; the first day's is chosen.
            Assert.Equal("Day 1", labels["event_layer_1_tab_group/event_layer_1_tab_root/0_d_event_layer_1_tab/tab_selected_bg/lb"]);
            Assert.Equal("Day 2", labels["event_layer_1_tab_group/event_layer_1_tab_root/1_d_event_layer_1_tab/tab_unselect_bg/lb"]);
            // The row's path carries task 12, the one ready to claim.
            string row = "content/unlocked_status/event_quest_list_panel/event_quest_list_root/0_d_0_d_12_d_event_quest_list_item";
            Assert.Equal("Train 100 troops", labels[row + "/quest_title"]);
            Assert.Equal("*2", labels[row + "/reward_list_root/reward_item(Clone)/count"]);

            game.Tap("SevenDaysEvent_uiwindow/content/unlocked_status/event_quest_list_panel/event_quest_list_root/0_d_0_d_12_d_event_quest_list_item/quest_claim_status/can_claim_root/quest_reward_btn");
            Dictionary<string, string> claim = Request(game, "get_novice_event_reward");
            // The claim names task 12 as its second value.
            Assert.Equal(("1", "12", "1"), (claim["key0"], claim["key1"], claim["key2"]));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void BountyGoalRewardPopsUpAndLeadsToTheBounty()
    {
        // The server marks stage 1 (the first) of goal 7 finished: the reward pops up over the main city.
        string bounty = File.ReadAllText(Path.Combine(Harness.Root, "stubs", "GameServer", "data", "svr_bounty.json"));
        // Replace changes every empty finish_node list in the shipped table to one holding goal 7,
        // stage 1; if the text is missing, the table is sent unchanged and the popup never shows.
        using (Harness game = Start(("svr_bounty", bounty.Replace("\"finish_node\": []", "\"finish_node\": [[7, 1]]"))))
        {
            // No tap is needed: the popup opens from the start-up answers alone.
            game.WaitUntil(() => game.IsOpen("BountyReward"));
            game.Wait(0.2f);
            Dictionary<string, string> labels = game.Labels("BountyReward");
            Assert.Equal("Goal Complete", labels["goal_page/window_title_desc"]);
            Assert.Equal("10017: Buy 5-Minute Speed-up", labels["goal_info_root/info_desc"]);
            Assert.Equal("5-Minute Speed-up x1", labels["goal_page/reward_info_root/name_desc"]);

            game.Tap("BountyReward_uiwindow/check_bounty_btn");
            // The check button both opens Bounty and closes the popup; the wait needs both.
            game.WaitUntil(() => game.IsOpen("Bounty") && !game.IsOpen("BountyReward"));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void EventRewardTipPopsUpAfterAClaimAndLeadsToItsMail()
    {
        using (Harness game = Start())
        {
            // The claim's answer carries svr_event_reward_window: 300 points reached, the rewards in mail 5003.
            Open(game, "SevenDaysEvent", () => game.Tap("Main_uiwindow/seven_days_event_btn"));
            game.Tap("SevenDaysEvent_uiwindow/content/unlocked_status/event_quest_list_panel/event_quest_list_root/0_d_0_d_12_d_event_quest_list_item/quest_claim_status/can_claim_root/quest_reward_btn");
            // The claim request is looked up, but its values are not checked here.
            Request(game, "get_novice_event_reward");
            // Closing the event window frees the main city, which the tip waits for.
            game.Tap("SevenDaysEvent_uiwindow/close_btn");
            // The tip waits until the main city is free.
            game.WaitUntil(() => game.IsOpen("EventRewardTip"));
            game.Wait(0.2f);
            Dictionary<string, string> labels = game.Labels("EventRewardTip");
            Assert.Equal("Points reached: 300", labels["reward_type_root/completed_desc"]);
            Assert.Equal("300", labels["reward_type_root/score_desc"]);

            game.Tap("EventRewardTip_uiwindow/go_to_claim_btn");
            Dictionary<string, string> mail = Request(game, "mail_detail_get");
            // The tip's button asks the server for the mail's detail: 5 as the first value and
            // mail 5003 as the fourth.
            Assert.Equal(("5", "5003"), (mail["key0"], mail["key3"]));
            // The server's event mails (svr_mail_detail_list_5): mail 5003 with its rewards.
            game.WaitUntil(() => game.IsOpen("MailDetail") && game.Labels("MailDetail").GetValueOrDefault("system_mail_status/title_content_lb") != "");
            labels = game.Labels("MailDetail");
            Assert.Equal("Event Rewards", labels["system_mail_status/title_content_lb"]);
            Assert.Equal("5-Minute Speed-up * 1", labels["reward_list_root/reward_item_list/item/desc"]);
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void EventsListOpensFromAMailsLinkAndARowTheEventsDetail()
    {
        // svr_city_list: the trial altar (building 63) stands in the city; svr_event_list: the solo
        // event (type 2) runs, the others have ended.
        using (Harness game = StartAtEventList())
        {
            // Opening the event list asks the server for all events; Request finds that request
            // among those sent.
            Request(game, "all_event_get");
            string row = EventRows + "2_d_event_list_item/normal_event_status/";
            game.WaitUntil(() => game.Labels("Event").ContainsKey(row + "name_desc"));
            // The list page counts down each second, on the rows of the events.
            game.Wait(1.5f);
            Dictionary<string, string> labels = game.Labels("Event");
            Assert.Equal("Solo Event", labels[row + "name_desc"]);
            // The end countdown shows days, then hours, minutes and seconds, as in 3d 04:05:06;
            // the pattern checks only the shape, not the time left.
            Assert.Matches(@"^\d+d \d\d:\d\d:\d\d$", labels[row + "status_root/end_status/progress_bar/desc"]);
            // A row for each listed event: the ended hard event's too.
            Assert.True(labels.ContainsKey(EventRows + "1_d_event_list_item/normal_event_status/name_desc"));
            Assert.False(game.IsOpen("MailDetail"));

            // The row's shown status is its button: the solo event's detail, with the player's
            // 1,250 points, in place of the list.
            game.Tap("Event_uiwindow/" + row.TrimEnd('/'));
            game.WaitUntil(() => game.Labels("Event").ContainsKey("event_detail_page/window_title_desc"));
            labels = game.Labels("Event");
            Assert.Equal("Solo Event", labels["event_detail_page/window_title_desc"]);
            Assert.Equal("Normal", labels["event_detail_page/difficulty_desc"]);
            Assert.Equal("1,250", labels["event_detail_page/content/event_tab_group/event_tab_status/have_event_status/info_root/point_root/point_desc"]);
            // The list row is hidden once the detail page takes the list's place.
            Assert.False(game.Shows("Event_uiwindow/" + EventRows + "2_d_event_list_item"));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void HelpPagesOpenFromAMailsLink()
    {
        // Jump type 6 makes the mail's link open the help pages.
        using (Harness game = Start(SystemMail(6)))
        {
            OpenMailLink(game);
            game.WaitUntil(() => game.IsOpen("WebPageHelp"));
            game.Wait(0.2f);
            Assert.Equal("Help Center", game.Labels("WebPageHelp")["window_top_root/title_desc"]);
            // The mail detail window is closed once the link has opened the help pages.
            Assert.False(game.IsOpen("MailDetail"));
            UniWebView web = game.Find("WebPageHelp_uiwindow/web_page_obj").GetComponent<UniWebView>();
            // Only the start of the web view's url is compared with Const.s_help_url.
            Assert.StartsWith(Const.s_help_url, web.url);
            Assert.Empty(game.Exceptions);
        }
    }
}
