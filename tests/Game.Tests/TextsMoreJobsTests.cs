/*
 * Checks texts the program reads from its label, buff-info and help tables by opening windows as a
 * player would. It covers the mail and report tabs with a report shared to chat, the VIP detail
 * and top-level pages, the solo event's goal, rank and history tabs, and a help page. Some tests
 * build their input from the shipped server tables: they read the raw JSON through the local
 * Shipped and edit it as text or as a JSONObject before passing it to Start or SetTable. Sent and
 * Request match what reached the server, so steps wait on the request that proves the previous tap
 * took effect.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;
using static JobSteps;

/// <summary>
/// The texts that the jobs read, as the program opens the windows: the reports' and a
/// mail's labels, VIP's, the solo event's and two help pages (doc_label, doc_buff_info, doc_help).
/// </summary>
public class TextsMoreJobsTests
{
    /// <summary>
    /// Reads a shipped server table from the stub data folder as raw text, for the caller to edit
    /// as a string or a JSONObject.
    /// </summary>
    static string Shipped(string table) => File.ReadAllText(Path.Combine(Harness.Root, "stubs", "GameServer", "data", table + ".json"));

    [Fact]
    public void ReportsAndAMailShowTheirTexts()
    {
        // The shipped battle report and a scout report (type 1) of Corin's city; mail 5001 a
        // system mail whose link opens the account (jump type 4).
        string reports = Shipped("svr_report_total_list");
        // The first report entry is found by the file's own indentation, so this cut depends on
        // the shipped file's layout.
        int at = reports.IndexOf("  {\n   \"head_report\"");
        // IndexOf finds the entry's closing line; adding 4, the length of a newline, two spaces
        // and the brace, ends the cut just after that brace. The copy gets id 7002 and type 1 in
        // place of the battle report's header values.
        string scout = reports.Substring(at, reports.IndexOf("\n  }\n", at) + 4 - at).Replace("7001, 1700000200, 0, 0", "7002, 1700000300, 1, 0");
        // Inserted just before the array's closing bracket with a leading comma, the copy becomes
        // the array's last entry.
        reports = reports.Insert(reports.LastIndexOf("\n ]"), ",\n" + scout);
        using (Harness game = Start(EventsJobsTests.SystemMail(4).Append(("svr_report_total_list", reports)).ToArray()))
        {
            JobSteps.Open(game, "Mail", () => game.Tap("MainMetro_uiwindow/main_mail_btn"));
            const string ROW = "Mail_uiwindow/mail_page/mail_item_list/0_d_5001_d_4_d_mail_list_item";
            game.WaitUntil(() => game.Shows(ROW));
            game.Tap(ROW);
            const string JUMP = "mail_detail_page/other_status_root/collect_status_root/only_jump_status/jump_btn";
            game.WaitUntil(() => game.IsOpen("MailDetail") && game.Labels("MailDetail").ContainsKey(JUMP));
            Assert.Equal("Open Account", game.Labels("MailDetail")[JUMP]);
            // Back shows the mail tab again, which asks for the mail list once more.
            game.Tap("MailDetail_uiwindow/mail_detail_page/mail_page_list_back_btn");
            // One mail_get came from opening the window, so a count of two proves that the back
            // button asked again.
            game.WaitUntil(() => game.ServerLines.Count(line => line == "mail_get") == 2);
            game.Wait(0.3f);

            // The row name holds position 1, report id 7002 and type 1, all from the copy made
            // above.
            const string SCOUT = "report_page/report_item_list/1_d_7002_d_1_d_report_list_item/";
            game.Tap("Mail_uiwindow/report_tab_btn");
            game.WaitUntil(() => game.Labels("Mail").ContainsKey(SCOUT + "title_lb"));
            Dictionary<string, string> labels = game.Labels("Mail");
            Assert.Equal(("Scout Report", "You scouted K1 Corin"), (labels[SCOUT + "title_lb"], labels[SCOUT + "content_lb"]));

            // The battle report shared to the alliance's chat.
            game.Tap("Mail_uiwindow/report_page/report_item_list/0_d_7001_d_0_d_report_list_item");
            // Waits for the window and for the report fetch with the battle report's id before
            // sharing.
            game.WaitUntil(() => game.IsOpen("Report") && Sent(game, "op_report_get", "key0=7001"));
            game.Wait(0.5f);
            game.Tap("Report_uiwindow/share_btn");
            // The shared chat line ends with # and the report's id.
            game.WaitUntil(() => Sent(game, "chat_send", "key2=I attacked K1 Corin. See the battle report.#7001"));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void VipShowsANextLevelsNeedAndBuffsAndTheTopLevelsLoginPoints()
    {
        using (Harness game = Start())
        {
            JobSteps.Open(game, "VIP", () => game.Tap("Main_uiwindow/vip_btn"));
            game.Tap("VIP_uiwindow/vip_main_page/vip_main_scroll_view/cur_stage_item/select_icon_btn_group/2_d_detail_select_btn");
            game.Wait(0.2f);
            // game_vip_new's VIP 2: 100 points, buff 2 at 5 and buff 1 at 20.
            Dictionary<string, string> labels = game.Labels("VIP");
            Assert.Equal("Gain 100 more VIP points to reach this level.", labels["vip_detail_page/footer_status_root/detail_vip_not_reach_tab/detail_vip_need_points_desc"]);
            Assert.Equal(("Food Production", "+5%"), (labels["vip_detail_page/vip_detail_tab/footer_not_empty_tab/vip_detail_list_panel/list_root/2_d_item/detail_list_item_desc"], labels["vip_detail_page/vip_detail_tab/footer_not_empty_tab/vip_detail_list_panel/list_root/2_d_item/buff_bonus_desc"]));

            // The points item's answer: the player at the top level, VIP 3, the last level of stage I.
            JSONObject player = new JSONObject(Shipped("svr_player"));
            player.SetField("vip_level", 3);
            player.SetField("vip_point", 300);
            game.SetTable("svr_player", player.ToString());
            game.Tap("VIP_uiwindow/vip_detail_page/vip_detai_back_btn");
            game.Tap("VIP_uiwindow/vip_main_page/vip_main_scroll_view/cur_stage_item/btn_status_tab_group/btn_can_add_point_tab/main_page_add_vip_point_btn");
            game.Tap("VIP_uiwindow/add_point_page/point_item_nomal_list_panel/point_item_nomal_list_root/1001_d_item/point_item_nomal_tab_root/point_item_use_tab/point_item_use_btn");
            Request(game, "item_use");
            game.Tap("VIP_uiwindow/add_point_page/add_point_back_btn");
            // The main page's title changes only once that answer is applied.
            game.WaitUntil(() => game.Labels("VIP").GetValueOrDefault("vip_main_page/main_page_title") == "VIP 3 Privileges");
            // At the last level no login points are promised, so the line reads None.
            Assert.Equal("VIP points for tomorrow's login: None", game.Labels("VIP")["vip_main_page/tomorrow_get_desc"]);
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void TheSoloEventShowsItsGoalsRanksAndHistory()
    {
        using (Harness game = EventsJobsTests.StartAtEventList())
        {
            game.Tap("Event_uiwindow/" + EventsJobsTests.EventRows + "2_d_event_list_item/normal_event_status");
            game.WaitUntil(() => game.Labels("Event").ContainsKey("event_detail_page/window_title_desc"));
            // svr_event_list's solo event: its first goal at 1,000 points, its first rank 1.
            game.Tap("Event_uiwindow/event_detail_page/header/event_status_root/have_event_top_status/solo_event_tab_group/bg_small/solo_goal_tab_btn");
            // Each tab's labels fill after the tap, so the waits look for a known value anywhere
            // among the labels.
            game.WaitUntil(() => game.Labels("Event").ContainsValue("Goal 1: 1,000 points"));
            Assert.Contains("Reach these points to win the goal rewards.", game.Labels("Event").Values);
            game.Tap("Event_uiwindow/event_detail_page/header/event_status_root/have_event_top_status/solo_event_tab_group/bg_small/solo_rank_tab_btn");
            game.WaitUntil(() => game.Labels("Event").ContainsValue("Rank 1"));
            Assert.Contains("Rank high when the event ends to win these rewards.", game.Labels("Event").Values);
            // The history's answer (svr_event_history_list): the past event's first rank.
            game.Tap("Event_uiwindow/event_detail_page/history_btn_root/solo_history_btn");
            // Passes only once the history answer has drawn its first player row.
            game.WaitUntil(() => game.Labels("Event").GetValueOrDefault("event_detail_page/content/event_tab_group/history_tab_status/have_history_status/history_list_panel/history_list_root/history_list_item/player_list_root/0_d_0_d_player_item/name_desc") == "Brennan");
            Assert.Contains("Results of the past events", game.Labels("Event").Values);
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void CombatPlansHelpShowsItsText()
    {
        using (Harness game = Start())
        {
            // Only the dragon lair, which is Lua's alone, opens CombatMode.
            JobSteps.Open(game, "CombatMode", () => game.Send("CombatMode", "action_open"));
            JobSteps.Open(game, "HelpInfo", () => game.Tap("CombatMode_uiwindow/help_btn"));
            Dictionary<string, string> labels = game.Labels("HelpInfo");
            Assert.Equal("Combat Plans", labels["word_help_page/window_top_root/title"]);
            Assert.Equal("Plans", labels["word_help_list_root/item/item_title_lb"]);
            Assert.Empty(game.Exceptions);
        }
    }
}
