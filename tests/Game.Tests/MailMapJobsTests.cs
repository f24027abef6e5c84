/*
 * Two ways lead from the town to a world-map coordinate: a coordinate in a player mail's text, and
 * a march's queue item. Each test waits for the WorldMap scene with the Cloud window gone and a
 * map_get sent with the same key0, 286, since both targets are 300,300.
 */
using System;
using Xunit;
using static JobSteps;

/// <summary>
/// The ways from the town to a coordinate of the world map: a coordinate in a player mail and a
/// march's view of its fight.
/// </summary>
public class MailMapJobsTests
{
    [Fact]
    public void ACoordinateInAPlayerMailJumpsToTheWorldMap()
    {
        // The content carries a "(k:1,x:300,y:300)" coordinate, which the jump button below acts
        // on.
        string mail = "{\"base\": [5001, 1700000000, 0, 10002, \"Brenna\", 10001, 101, 0, 0, [], \"SOK\", 1, 1, \"Aldric\", \"\", 0, 0, 0, -1, -1],"
            + " \"text\": {\"title\": \"\", \"content\": \"Meet me at (k:1,x:300,y:300).\", \"url\": \"\", \"jmp_type\": 0}, \"reward\": [], \"collect\": 0, \"read\": 0, \"star\": 0}";
        using (Harness game = Start(("svr_mail_total_list", "{\"cur_page\": 1, \"total_num\": 1, \"unread_num\": 1, \"entries\": [{\"head_mail\": " + mail + ", \"unread_num\": 1, \"total_num\": 1}]}"),
            ("svr_mail_detail_list", "{\"cur_page\": 1, \"total_num\": 1, \"unread_num\": 1, \"entries\": [" + mail + "]}")))
        {
            Open(game, "Mail", () => game.Tap("MainMetro_uiwindow/main_mail_btn"));
            game.WaitUntil(() => game.Labels("Mail").ContainsKey("mail_page/mail_item_list/0_d_5001_d_0_d_mail_list_item/title_lb"));
            Open(game, "MailDetail", () => game.Tap("Mail_uiwindow/mail_page/mail_item_list/0_d_5001_d_0_d_mail_list_item"));
            const string ROW = "MailDetail_uiwindow/player_mail_page/mail_list_panel/mail_item_list/0_d_5001_d_1_d_mail_list_item";
            // Tapping the message row opens its click state with the jump button.
            game.Tap(ROW);
            game.Wait(0.2f);
            Assert.True(game.Shows(ROW + "/others_status_root/click_status/tips_tab_group/three_btn_status"));
            game.Tap(ROW + "/others_status_root/click_status/tips_tab_group/three_btn_status/item_jump_btn");
            // The jump has finished only when the scene is WorldMap, Cloud is closed, and map_get
            // has been sent.
            game.WaitUntil(() => SceneManager.GetCurScene() == "WorldMap" && !game.IsOpen("Cloud") && Sent(game, "map_get", "key0=286"));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void TheViewOfAMarchsFightFromTheTownShowsTheWorldMapAtItsTarget()
    {
        // svr_action_list: an attack march (type 12) arrived at 300,300 a minute ago.
        long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        string march = "{\"9002\":{\"basic\":[9002,10001,1000100,0,0,3000300,0," + (now - 120) + ",60," + (now - 60) + ",12,1,0,0,0,1,0,1,3,1,1,1,1],"
            + "\"name_info\":{\"source\":[\"Aldric\",\"\",\"\",\"\"],\"target\":[\"\",\"\",\"\",\"\"]},\"param\":{}}}";
        using (Harness game = Start(("svr_action_list", march)))
        {
            // The queue item is keyed by the action id 9002, and its view_fighting_type button
            // leads to the map.
            game.Tap("Main_uiwindow/action_queue_root/action_list_root/9002_d_queue_item/view_fighting_type");
            game.WaitUntil(() => SceneManager.GetCurScene() == "WorldMap" && !game.IsOpen("Cloud") && Sent(game, "map_get", "key0=286"));
            Assert.Empty(game.Exceptions);
        }
    }
}
