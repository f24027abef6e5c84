using Xunit;
using static JobSteps;

/// <summary>
/// Row buttons of the mail and march windows whose controllers read the row from the button's
/// parents: each taps the path that `screen` prints and reaches its row.
/// </summary>
public class MailMarchDepthsJobsTests
{
    const string MAIL_ROW = "Mail_uiwindow/mail_page/mail_item_list/0_d_5001_d_0_d_mail_list_item/";
    const string REPORT_ROW = "Mail_uiwindow/report_page/report_item_list/0_d_7001_d_0_d_report_list_item/";
    const string MARCH_ROW = "March_uiwindow/march_list_page/march_list_list_panel/march_list_list_root/7001_d_12_d_march_item/";

    [Fact]
    public void MailAndReportRowsSelectedInEditModeAreDeleted()
    {
        using (Harness game = Start())
        {
            Open(game, "Mail", () => game.Tap("MainMetro_uiwindow/main_mail_btn"));
            game.WaitUntil(() => game.Shows(MAIL_ROW + "title_lb"));
            game.Tap("Mail_uiwindow/mail_page/mail_unedit_tab/mail_edit_btn");
            // Each toggle shows four levels under its row, where MailCtl reads the row's name.
            string toggle = MAIL_ROW + "edit_status/choice_root/choice_bg/mail_item_select_click_under";
            game.WaitUntil(() => game.Shows(toggle));
            game.Tap(toggle);
            game.WaitUntil(() => game.Shows(MAIL_ROW + "choice_tab_selected_bg"));
            game.Tap("Mail_uiwindow/mail_page/mail_edit_tab/mail_delete_btn");
            Assert.Equal("1:5001", Request(game, "mail_del")["key0"]);
            // The mail tab drawn again from the server's list, out of edit mode.
            game.WaitUntil(() => game.Shows("Mail_uiwindow/mail_page/mail_unedit_tab/mail_edit_btn"));

            game.Tap("Mail_uiwindow/report_tab_btn");
            game.WaitUntil(() => game.Shows(REPORT_ROW + "title_lb"));
            game.Tap("Mail_uiwindow/report_page/report_unedit_tab/report_edit_btn");
            toggle = REPORT_ROW + "edit_status/choice_root/choice_bg/report_item_select_click_under";
            game.WaitUntil(() => game.Shows(toggle));
            game.Tap(toggle);
            game.Tap("Mail_uiwindow/report_page/report_edit_tab/report_delete_btn");
            Assert.Equal("1:7001", Request(game, "report_del")["key0"]);
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void AMessagesIconInAThreadOpensItsSender()
    {
        using (Harness game = Start())
        {
            Open(game, "Mail", () => game.Tap("MainMetro_uiwindow/main_mail_btn"));
            game.WaitUntil(() => game.Shows(MAIL_ROW + "title_lb"));
            Open(game, MAIL_ROW.TrimEnd('/'), "MailDetail");
            const string ICON = "MailDetail_uiwindow/player_mail_page/mail_list_panel/mail_item_list/0_d_5001_d_1_d_mail_list_item/others_status_root/player_icon";
            game.WaitUntil(() => game.Shows(ICON));
            Open(game, ICON, "PlayerInfo");
            Assert.Equal("10002", Request(game, "player_info_get")["key0"]);
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void AMarchRowsSpeedUpAndGemRecallReachTheMarch()
    {
        // One attack march (type 12) of 200 swordsmen to Brennan's Hold, under way.
        using (Harness game = Start(("svr_action_list", "{\"7001\": {\"basic\": [7001, 10001, 1000100, 0, 20002, 980100, 0, 0, 30, 4000000000, 12, 0, 0, 0, 0, 0, 1, 1, 3, 1, 1, 1, 1],"
            + " \"name_info\": {\"source\": [\"Aldric\", \"Aldric's Keep\", \"\", \"\"], \"target\": [\"Brennan\", \"Brennan's Hold\", \"\", \"\"]},"
            + " \"param\": {\"troop\": [200, 0], \"troop_num\": 200, \"target_wild_type\": 7}}}")))
        {
            Open(game, "Main_uiwindow/main_march_btn", "March");
            game.WaitUntil(() => game.Shows(MARCH_ROW + "march_list_target"));
            // The buttons of an own march under way, each in its state, four levels under the row.
            Assert.True(game.Shows(MARCH_ROW + "speedup_status_root/speed_up_status/btn_root/speed_up_btn"));
            Assert.True(game.Shows(MARCH_ROW + "recall_btn_status_root/recall_use_gem_status/btn_root/recall_use_gem_btn"));
            Open(game, MARCH_ROW + "speedup_status_root/speed_up_status/btn_root/speed_up_btn", "SpeedUp");
            game.WaitUntil(() => game.Shows("SpeedUp_uiwindow/normal_tab/progress_bar"));
            Open(game, MARCH_ROW + "recall_btn_status_root/recall_use_gem_status/btn_root/recall_use_gem_btn", "ForgeUnlockEquipGride");
            // The recall item (game_item 306) bought with gems.
            Assert.Equal("306-March Recall", game.Labels("ForgeUnlockEquipGride")["item_info/name_desc"]);
            game.Tap("ForgeUnlockEquipGride_uiwindow/buy_btn");
            Assert.Equal("7001", Request(game, "action_recall")["key0"]);
            Assert.Empty(game.Exceptions);
        }
    }
}
