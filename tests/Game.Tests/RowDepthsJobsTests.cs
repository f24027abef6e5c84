using System.Collections.Generic;
using Xunit;
using static JobSteps;

/// <summary>
/// Row buttons whose controllers read the row from the button's parents, tapped where the window
/// shows them; the quest window's list and detail pages.
/// </summary>
public class RowDepthsJobsTests
{
    [Fact]
    public void ABookmarksRowGoesToItsPlaceAndAnEditableOneIsRenamed()
    {
        using (Harness game = Start())
        {
            // The goto button's fourth parent, the edit button's sixth, is the row: sid, tile.
            const string ROW = "Bookmark_uiwindow/bookmark_list_root/1_d_1010101_d_1_d_bookmark_item/";
            const string GOTO = ROW + "normal_status/goto_root/btn_root/item_goto_btn";
            Open(game, "Main_uiwindow/bookmark_btn", "Bookmark");
            game.WaitUntil(() => game.Shows(GOTO));
            Open(game, GOTO, "WorldmapTile");
            game.WaitUntil(() => game.Labels("WorldmapTile").ContainsValue("#1 X:101 Y:101"));
            Assert.False(game.IsOpen("Bookmark"));

            // The map's cloud takes the taps until it lifts.
            game.WaitUntil(() => !game.IsOpen("Cloud"));
            Open(game, "Main_uiwindow/bookmark_btn", "Bookmark");
            game.WaitUntil(() => game.Shows(GOTO));
            game.Tap("Bookmark_uiwindow/footer_normal_status/footer_edit_btn");
            game.WaitUntil(() => game.Shows(ROW + "edit_status/can_edit_status/edit_root/btn_root/btn_bg/item_edit_btn"));
            Open(game, ROW + "edit_status/can_edit_status/edit_root/btn_root/btn_bg/item_edit_btn", "BookmarkRename");
            Assert.Equal("Lumber Camp", game.Labels("BookmarkRename")["input_bar/input_lb"]);
            game.Type("BookmarkRename_uiwindow/input_bar", "Camp");
            game.Tap("BookmarkRename_uiwindow/confirm_btn");
            Dictionary<string, string> keys = Request(game, "bookmark_updt");
            Assert.Equal(("1010101", "Camp", "1"), (keys["key0"], keys["key1"], keys["key3"]));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void AQuestsDetailHidesTheListAndAFinishedDailyQuestIsCollectedFromItsRow()
    {
        // Daily quest 1 finished (status 3), quest 0 waiting.
        using (Harness game = Start(Shipped("svr_time_quest_new", t => t["daily"]["quest_list"][1][3] = 3)))
        {
            const string LIST = "Quest_uiwindow/quest_list_page/list_tab_root/time_quest_list_root/";
            const string COLLECT = LIST + "1_d_time_quest_normal_item/btn_root/collect_status/quest_finish_collect_btn";
            Open(game, "Quest", () => game.Tap("MainMetro_uiwindow/main_quests_btn"));
            // The window drawn from its time quests' answer (the empire tab, quest 101 to claim).
            game.WaitUntil(() => game.Shows("Quest_uiwindow/quest_list_page/list_tab_root/empire_list_root/101_d_top_quest_to_claim_item"));
            game.Tap("Quest_uiwindow/quest_list_page/daily_tab_btn");
            game.WaitUntil(() => game.Shows(COLLECT));
            game.Tap(LIST + "0_d_time_quest_normal_item");
            game.WaitUntil(() => game.Shows("Quest_uiwindow/quest_detail_page"));
            Assert.Equal("Send a patrol along the roads around the city.", game.Labels("Quest")["quest_detail_page/detail_desc_lb"]);
            Assert.DoesNotContain(Shown(game, "Quest"), path => path.StartsWith("quest_list_page"));
            game.Tap("Quest_uiwindow/quest_detail_page/quest_detail_page_back_btn");
            Assert.False(game.Shows("Quest_uiwindow/quest_detail_page"));
            // The refresh time counts on after the detail page.
            string refresh = game.Labels("Quest")["quest_list_page/refresh_time_lb"];
            game.WaitUntil(() => game.Labels("Quest")["quest_list_page/refresh_time_lb"] != refresh);

            // The collect button's third parent is the row, named by the quest's index.
            game.Tap(COLLECT);
            Dictionary<string, string> keys = Request(game, "quest_reward_collect");
            Assert.Equal(("1", "1"), (keys["key0"], keys["key1"]));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void TheExpItemsUseButtonAndTheTeleportsSubmitButtonShowAtTheDepthTheirControllersRead()
    {
        using (Harness game = Start())
        {
            // The row three parents above the use button; the inputs' root five above the submit.
            Open(game, "Main_uiwindow/hero_btn", "Lord");
            Open(game, "Lord_uiwindow/profile_info/add_exp_btn", "PlayerAddExp");
            Assert.True(game.Shows("PlayerAddExp_uiwindow/list_tab_root/hero_buy_experience_tab/hero_buy_experience_list_panel/hero_buy_experience_list_root/501_d_item/have_item_status/btn_root/use_btn"));
            Open(game, "Shop", () => game.Tap("MainMetro_uiwindow/main_items_btn"));
            game.Tap("Shop_uiwindow/my_item_group_btn");
            Open(game, "Itemlocationshift", () => game.Tap("Shop_uiwindow/items_list_page/my_normal_item_list_tab/my_normal_item_list_panel/items_my_normal_list_root/1_d_normal_item/can_use_status/use_root/use_btn"));
            Assert.True(game.Shows("Itemlocationshift_uiwindow/submit_btn_status_group/submit_use_status/use_root/btn_root/use_submit_btn"));
            Assert.False(game.Shows("Itemlocationshift_uiwindow/submit_btn_status_group/submit_buy_use_status"));
            Assert.Empty(game.Exceptions);
        }
    }
}
