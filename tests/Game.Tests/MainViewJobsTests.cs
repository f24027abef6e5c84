/*
 * Starts the game with its shipped server tables and checks what the main view draws from them:
 * the world and alliance chat previews, the badge counts, the queue and march counts, the two
 * broadcast lines, and which event and offer buttons show. The second test starts with an extra
 * incoming attack action. It then swaps in an empty gift answer, which shows that the view also
 * redraws from answers that arrive later. Each test waits for the view to fill before it reads
 * labels, and ends by checking that no exception was logged.
 */
using System;
using System.Collections.Generic;
using Xunit;
using static JobSteps;

/// <summary>
/// Main's view from the program's start: the chat preview, counts and event and offer buttons that
/// MainCtl computes from the server's tables (svr_chat_list, svr_blog_time, svr_discount_activity,
/// svr_broadcast_new, svr_event_days, svr_bounty, op_iap_promote, svr_time_quest_idx ...).
/// </summary>
public class MainViewJobsTests
{
    [Fact]
    public void MainShowsTheChatPreviewCountsAndButtonsOfTheShippedTables()
    {
        using (Harness game = Start())
        {
            // Label keys are relative to the Main window, so these prefixes leave out the
            // Main_uiwindow/ part that Shows needs.
            string world = "chat_root/main_chat_world_btn/";
            string alliance = "chat_root/main_chat_alliance_btn/";
            // The view fills in over several frames. Waiting for the second alliance row and the
            // senior broadcast, both among the last labels read, keeps the snapshot below from
            // missing keys.
            game.WaitUntil(() => game.Shows("Main_uiwindow/task_extra_btn") && game.Labels("Main").ContainsKey(alliance + "1_d_chat_item/content_lb")
                && game.Labels("Main").ContainsKey("broadcast_root/senior_broadcast_root/content_lb"));
            Dictionary<string, string> labels = game.Labels("Main");
            // The newest message first.
            Assert.Equal("Brennan", labels[world + "0_d_chat_item/name_lb"]);
            Assert.Equal("Who trades food for stone?", labels[world + "0_d_chat_item/content_lb"]);
            Assert.Equal("Rally at noon", labels[alliance + "0_d_chat_item/content_lb"]);
            Assert.Equal("Welcome, Aldric", labels[alliance + "1_d_chat_item/content_lb"]);
            Assert.Equal("2", labels["blog_btn/num_tip/num_lb"]);
            Assert.Equal("1", labels["main_help_btn/num_tip/num_lb"]);
            Assert.Equal("16/20", labels["building_queue_lb"]);
            Assert.Equal("0/2", labels["main_march_btn/num_lb"]);
            Assert.Equal("Brennan slew the kingdom's boss.", labels["broadcast_root/medium_broadcast_root/content_lb"]);
            Assert.Equal(("A New King", "Cedric is crowned king of the kingdom."), (labels["broadcast_root/senior_broadcast_root/title_lb"], labels["broadcast_root/senior_broadcast_root/content_lb"]));
            // The path is passed as the failure message, so a failing case names its button.
            foreach (string shown in new[] { "seven_days_event_btn", "bounty_info_btn", "discount_event_btn", "iap_promote_box", "mystery_gift_root", "main_help_btn", "task_extra_btn/0_d_task_state" })
            {
                Assert.True(game.Shows("Main_uiwindow/" + shown), shown);
            }
            Assert.False(game.Shows("Main_uiwindow/chat_root/main_chat_alliance_btn/join_alliance_tip"));
            // No incoming action is seeded here, so the attack icon stays hidden; the next test
            // seeds one to make it show.
            Assert.False(game.Shows("Main_uiwindow/attack_btn"));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void MainRedrawsTheAttackIconAndTheMysteryGiftFromTheAnswers()
    {
        // svr_p_action_list: Brand of another alliance attacking the city (type 12).
        long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        // The times are built from now so the action is still running whenever the test runs: now
        // - 60 plus 600 gives now + 540.
        string attack = "{\"7001\":{\"basic\":[7001,20002,2000200,77,0,1000100,0," + (now - 60) + ",600," + (now + 540)
            + ",12,0,0,0,0,1,0,1,3,1,1,1,1],\"name_info\":{\"source\":[\"Brand\",\"\",\"\",\"\"],\"target\":[\"\",\"\",\"\",\"\"]},"
            + "\"param\":{\"troop\":[100,0],\"battle_buff\":[],\"resource\":[]}}}";
        using (Harness game = Start(("svr_p_action_list", attack)))
        {
            game.WaitUntil(() => game.Shows("Main_uiwindow/attack_btn"));
            // The gift's collect answers with a gift that holds nothing more.
            game.SetTable("svr_time_quest_idx", "{\"corn_mark\": [1, 0, 0], \"can_collect\": [0, 0, 0], \"end_time\": [0, 0, 0], \"mistery_gift\": {\"end_time\": 0, \"reward\": []}}");
            Open(game, "Main_uiwindow/mystery_gift_root", "MysteryGift");
            game.Wait(0.3f);
            game.Tap("MysteryGift_uiwindow/can_collect_tab/can_collect_btn");
            // The root hiding is the sign that the answer was applied; a fixed wait would not
            // prove it.
            game.WaitUntil(() => !game.Shows("Main_uiwindow/mystery_gift_root"));
            Assert.Empty(game.Exceptions);
        }
    }
}
