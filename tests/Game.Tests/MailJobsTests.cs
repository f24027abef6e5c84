/*
 * Drives the mail part of the game through a harness, tapping UI paths and reading a window's
 * labels as a dictionary keyed by path. Each test starts a game, either through OpenMail, which
 * logs in and waits for the first thread row, or with replaced or edited server tables. It then
 * checks the labels shown and the requests its taps send. List row names carry the thread or
 * report id and its type, and the report test builds its row name from the type it sets. Each
 * harness is disposed by its using block, and each test ends by checking that no exception was
 * recorded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json.Nodes;
using Xunit;
using static JobSteps;

/// <summary>
/// The mail part's windows as the program opens them from the main city, against the server
/// stand-in's shipped tables (svr_mail_total_list, svr_mail_detail_list, svr_report_total_list,
/// svr_report_info): what they show and the requests their buttons send.
/// </summary>
public class MailJobsTests
{
    /// <summary>
    /// Row paths are relative to their window: label keys leave out the window's "Mail_uiwindow/"
    /// root, while Tap needs it, so taps prefix it.
    /// </summary>
    const string MAIL_ROW = "mail_page/mail_item_list/0_d_5001_d_0_d_mail_list_item";
    const string ALLIANCE_ROW = "mail_page/mail_item_list/1_d_5002_d_1_d_mail_list_item";
    const string REPORT_ROW = "report_page/report_item_list/0_d_7001_d_0_d_report_list_item";

    /// <summary>Logs in and opens the mail window from the main city's menu.</summary>
    static Harness OpenMail()
    {
        Harness game = Harness.Start();
        game.Login();
        game.Tap("MainMetro_uiwindow/main_mail_btn");
        // The wait needs the first row's title as well as the open window, so tests that read
        // labels at once see a filled list.
        game.WaitUntil(() => game.IsOpen("Mail") && game.Labels("Mail").ContainsKey(MAIL_ROW + "/title_lb"));
        // The caller owns the returned harness and disposes it.
        return game;
    }

    [Fact]
    public void MailWindowListsTheThreadsAndCountsOfTheServersTables()
    {
        using (Harness game = OpenMail())
        {
            Dictionary<string, string> labels = game.Labels("Mail");
            Assert.Equal("K1 Brenna", labels[MAIL_ROW + "/title_lb"]);
            Assert.Equal("I can send you 5,000 wood tomorrow.", labels[MAIL_ROW + "/content_lb"]);
            Assert.Equal("All members gather at the hall at noon.", labels[ALLIANCE_ROW + "/content_lb"]);
            // The mail tab counts the two threads and the report tab the one report.
            Assert.Equal("Total: 2", labels["mail_page/total_message_desc"]);
            Assert.Equal("2", labels["mail_tab_btn/num_lb"]);
            Assert.Equal("1", labels["report_tab_btn/num_lb"]);
            // The list being drawn implies the mail list request went out.
            Assert.True(Sent(game, "mail_get"));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void PlayerMailOpensItsThreadAndItsMarkStarsIt()
    {
        using (Harness game = OpenMail())
        {
            game.Tap("Mail_uiwindow/" + MAIL_ROW);
            // The wait ends only once the read request is sent, so opening a thread must mark it
            // read.
            game.WaitUntil(() => game.IsOpen("MailDetail") && Sent(game, "mail_read"));
            // key3 carries the thread's mail id, 5001, the id that also appears in the row name.
            Assert.True(Sent(game, "mail_detail_get", "key0=0", "key1=10002", "key2=10001", "key3=5001"));
            // The wait above ends on requests, not on the thread's labels, so this pause gives the
            // message list time to draw before the labels are read.
            game.Wait(0.5f);
            Dictionary<string, string> labels = game.Labels("MailDetail");
            Assert.Equal("K1 Brenna", labels["player_mail_page/mail_page_title"]);
            // Brenna's message in the thread's list, sent at 1700000000 (2023-11-14 22:13:20 UTC,
            // shown in local time).
            const string MESSAGE = "player_mail_page/mail_list_panel/mail_item_list/0_d_5001_d_1_d_mail_list_item/others_status_root/";
            Assert.Equal("I can send you 5,000 wood tomorrow.", labels[MESSAGE + "mask_root/msg_desc"]);
            // Day and hour, minute vary with the local zone, so the pattern allows the 14th or
            // 15th and any hour and minute; only the seconds are fixed at 20, since zone offsets
            // are whole minutes.
            Assert.Matches("^2023-11-1[45] [0-9]{2}:[0-9]{2}:20$", labels[MESSAGE + "time_desc"]);

            game.Tap("MailDetail_uiwindow/player_mail_page/mail_mark_btn");
            // The star request's key0 joins a value and the mail id 5001 with a colon.
            game.WaitUntil(() => Sent(game, "mail_star", "key0=0:5001"));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void AllianceMailOpensItsListWhoseDeleteSendsTheSelectedMail()
    {
        using (Harness game = OpenMail())
        {
            // The alliance thread's mails (svr_mail_detail_list_1).
            game.Tap("Mail_uiwindow/" + ALLIANCE_ROW);
            // Opening the alliance thread asks for its mails with key0 1, not for a single mail.
            game.WaitUntil(() => game.IsOpen("MailListInfo") && Sent(game, "mail_detail_get", "key0=1"));
            game.Wait(0.5f);
            const string ROW = "mail_list_page/mail_item_list/0_d_5002_d_mail_list_item";
            Dictionary<string, string> labels = game.Labels("MailListInfo");
            Assert.Equal("Corin", labels[ROW + "/normal_mail_status/have_unread_status/title_lb"]);
            Assert.Equal("All members gather at the hall at noon.", labels[ROW + "/normal_mail_status/have_unread_status/content_lb"]);
            // The row opens the mail.
            game.Tap("MailListInfo_uiwindow/" + ROW);
            game.WaitUntil(() => game.IsOpen("MailDetail") && game.Labels("MailDetail").ContainsKey("mail_detail_page/other_status_root/mail_detail_text"));
            Assert.Equal("All members gather at the hall at noon.", game.Labels("MailDetail")["mail_detail_page/other_status_root/mail_detail_text"]);
            game.Tap("MailDetail_uiwindow/mail_detail_page/mail_page_list_back_btn");
            // Back must leave the list showing its row again before the edit taps below can reach
            // it.
            game.WaitUntil(() => !game.IsOpen("MailDetail") && game.Shows("MailListInfo_uiwindow/" + ROW));

            // Edit mode, the row's select toggle (four levels under the row), delete.
            game.Tap("MailListInfo_uiwindow/mail_list_page/mail_tab_root/mail_unedit_tab/mail_edit_btn");
            game.Tap("MailListInfo_uiwindow/" + ROW + "/edit_mail_status/choice_root/choice_bg/mail_item_select_click_under");
            game.Tap("MailListInfo_uiwindow/mail_list_page/mail_tab_root/mail_edit_tab/mail_delete_btn");
            // The delete request names the one selected mail, 5002, after the colon.
            game.WaitUntil(() => Sent(game, "mail_del", "key0=0:5002"));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void ASystemMailShowsItsTextAndCollectsItsReward()
    {
        // A system mail (display type 4) of two of item 200, not collected.
        string mail = "{\"base\": [5003, 1700000200, 4, 0, \"\", 10001, 0, 0, 4, [], \"\", 2, 1, \"Aldric\", \"\", 0, 0, 0, -1, -1],"
            + " \"text\": {\"title\": \"A gift\", \"content\": \"For your help at the walls.\", \"url\": \"\", \"jmp_type\": 0}, \"reward\": [[0, 200, 2]], \"collect\": 0, \"read\": 0, \"star\": 0}";
        // Both tables hold only this mail, so the list shows one row, named from id 5003 and
        // display type 4.
        using (Harness game = JobSteps.Start(("svr_mail_total_list", "{\"cur_page\": 1, \"total_num\": 1, \"unread_num\": 1, \"entries\": [{\"head_mail\": " + mail + ", \"unread_num\": 1, \"total_num\": 1}]}"),
            ("svr_mail_detail_list", "{\"cur_page\": 1, \"total_num\": 1, \"unread_num\": 1, \"entries\": [" + mail + "]}")))
        {
            const string ROW = "mail_page/mail_item_list/0_d_5003_d_4_d_mail_list_item";
            JobSteps.Open(game, "Mail", () => game.Tap("MainMetro_uiwindow/main_mail_btn"));
            game.WaitUntil(() => game.Labels("Mail").ContainsKey(ROW + "/title_lb"));
            JobSteps.Open(game, "MailDetail", () => game.Tap("Mail_uiwindow/" + ROW));
            const string PAGE = "mail_detail_page/other_status_root/";
            game.WaitUntil(() => game.Labels("MailDetail").ContainsKey(PAGE + "mail_detail_text"));
            // A system mail shows its text on the detail page's other status root, not on the
            // player thread page.
            Assert.Equal("For your help at the walls.", game.Labels("MailDetail")[PAGE + "mail_detail_text"]);

            game.Tap("MailDetail_uiwindow/" + PAGE + "collect_status_root/have_collect_status/collect_btn");
            // Request returns the sent request's keys; key0 is the collected mail's id.
            Assert.Equal("5003", JobSteps.Request(game, "mail_reward_collect")["key0"]);
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void WriteSendsTheMailToTheTypedName()
    {
        using (Harness game = OpenMail())
        {
            game.Tap("Mail_uiwindow/mail_page/write_btn");
            game.WaitUntil(() => game.IsOpen("MailWrite"));
            game.Wait(0.5f);
            Assert.Equal("Write Mail", game.Labels("MailWrite")["title"]);
            game.Type("MailWrite_uiwindow/can_input_tab/to_input", "Brenna");
            game.Type("MailWrite_uiwindow/content_input", "Thank you for the wood.");
            game.Tap("MailWrite_uiwindow/send_btn");
            // key1 is the typed recipient and key3 the typed content; key2 is not checked.
            game.WaitUntil(() => Sent(game, "mail_send", "key0=0", "key1=Brenna", "key3=Thank you for the wood."));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void ReportTabListsTheReportsAndARowOpensTheBattleReport()
    {
        using (Harness game = OpenMail())
        {
            // Switching to the report tab is what sends the report list request.
            game.Tap("Mail_uiwindow/report_tab_btn");
            game.WaitUntil(() => game.Labels("Mail").ContainsKey(REPORT_ROW + "/title_lb"));
            Dictionary<string, string> labels = game.Labels("Mail");
            Assert.Equal("Battle Report", labels[REPORT_ROW + "/title_lb"]);
            Assert.Equal("You attacked K1 Corin", labels[REPORT_ROW + "/content_lb"]);
            Assert.True(Sent(game, "report_get"));

            game.Tap("Mail_uiwindow/" + REPORT_ROW);
            // The battle report is fetched by its report id, 7001.
            game.WaitUntil(() => game.IsOpen("Report") && Sent(game, "op_report_get", "key0=7001"));
            game.Wait(0.5f);
            labels = game.Labels("Report");
            // The report's sections are items cloned into the detail list, hence the "(Clone)" in
            // their paths.
            const string FIGHT = "detail_item_list/fight_contrast_info_item(Clone)/";
            Assert.Equal("Attack Succeeded", labels["report_title_name"]);
            Assert.Equal("K1 Aldric", labels[FIGHT + "attack_top_info_root/attack_name"]);
            Assert.Equal("K1 Corin", labels[FIGHT + "defender_top_info_root/defender_name"]);
            Assert.Equal("Troops: 120", labels[FIGHT + "attacker_info/fouget_lb"]);
            Assert.Equal("Lost: 45", labels[FIGHT + "defender_info/normal_status/killed_lb"]);
            Assert.Equal("3,000", labels["detail_item_list/resource_info_item(Clone)/food_lb"]);
            Assert.Empty(game.Exceptions);
        }

        // A dragon attack group (type 9) whose list the server sends empty opens its page too.
        string dragon_attack = File.ReadAllText(Path.Combine(Harness.Root, "stubs", "GameServer", "data", "svr_report_total_list.json"));
        // Replace swaps the type field from 0 to 9 only if the shipped text holds that exact
        // array; otherwise the file is passed unchanged, no row named with type 9 appears, and the
        // wait below never ends.
        dragon_attack = dragon_attack.Replace("[7001, 1700000200, 0, 0]", "[7001, 1700000200, 9, 0]");
        string dragon_attack_info = File.ReadAllText(Path.Combine(Harness.Root, "stubs", "GameServer", "data", "svr_report_info.json"));
        dragon_attack_info = dragon_attack_info.Replace("[7001, 1700000200, 0, 0]", "[7001, 1700000200, 9, 0]");
        using (Harness game = Harness.Start(new Dictionary<string, string> { { "svr_report_total_list", dragon_attack }, { "svr_report_info", dragon_attack_info } }))
        {
            game.Login();
            game.Tap("MainMetro_uiwindow/main_mail_btn");
            game.WaitUntil(() => game.IsOpen("Mail"));
            game.Tap("Mail_uiwindow/report_tab_btn");
            game.WaitUntil(() => game.Labels("Mail").ContainsKey("report_page/report_item_list/0_d_7001_d_9_d_report_list_item/title_lb"));
            game.Tap("Mail_uiwindow/report_page/report_item_list/0_d_7001_d_9_d_report_list_item");
            // A type 9 report is fetched by report_detail_get with its type in key0, not by
            // op_report_get.
            game.WaitUntil(() => game.IsOpen("Report") && Sent(game, "report_detail_get", "key0=9"));
            game.Wait(0.5f);
            Assert.Empty(game.Exceptions);
        }

        // The header of an attack on a strategic target names it: the throne (type 17) of server
        // 2, the target's, by that server's throne name; an alliance building (type 55) by its
        // building (to[8] 2, doc_alliance_building's tower).
        var server_2 = Shipped("doc_world", world =>
        {
            // DeepClone is needed because a System.Text.Json node may have only one parent; the
            // copy keeps all of server 1's fields and only its name and throne name change.
            world["2"] = world["1"].DeepClone();
            world["2"]["svr_name"] = "2";
            world["2"]["throne_name"] = "Throne of Kingdom 2";
        });
        // Each case holds the report type, the fields appended to the report's target array and
        // the header it must produce.
        foreach ((int type, string to, string header) target in new[] { (17, "2, 2", "You defeated K2 Throne of Kingdom 2."), (55, "1, 1, 2", "You defeated Alliance Tower.") })
        {
            // The type is set in both the list's head report and the report info, so the row name
            // and the page opened agree.
            var list = Shipped("svr_report_total_list", reports => reports["entries"][0]["head_report"]["base"][2] = target.type);
            // Six fixed fields plus "2, 2" make eight entries for the throne; plus "1, 1, 2" they
            // make nine, so to[8] is 2 for the alliance building.
            var info = Shipped("svr_report_info", report => { report["base"][2] = target.type; report["to"] = JsonNode.Parse("[10003, 3000300, 0, 7, 0, 0, " + target.to + "]"); });
            // Each case gets a fresh game with all three edited tables.
            using (Harness game = Start(list, info, server_2))
            {
                string row = "report_page/report_item_list/0_d_7001_d_" + target.type + "_d_report_list_item";
                Open(game, "Mail", () => game.Tap("MainMetro_uiwindow/main_mail_btn"));
                game.Tap("Mail_uiwindow/report_tab_btn");
                game.WaitUntil(() => game.Labels("Mail").ContainsKey(row + "/title_lb"));
                Open(game, "Mail_uiwindow/" + row, "Report");
                const string HEADER = "detail_item_list/header_info_item(Clone)/status_root/common_pos_status/describe_desc1";
                game.WaitUntil(() => game.Labels("Report").ContainsKey(HEADER));
                // Type 17 is named by server 2's throne name, prefixed K2; type 55 by its alliance
                // building.
                Assert.Equal(target.header, game.Labels("Report")[HEADER]);
                Assert.Empty(game.Exceptions);
            }
        }
    }
}
