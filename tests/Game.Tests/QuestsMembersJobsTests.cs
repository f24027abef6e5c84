using System.Collections.Generic;
using Xunit;
using static JobSteps;

/// <summary>
/// Issue 35's buttons and pages, taken the host's way: the scroll store's theme row and the
/// design window it opens, another player's add-friend button, the daily quests' timers.
/// </summary>
public class StoresFriendsJobsTests
{
    [Fact]
    public void AScrollThemeOpensItsDesignWindowWithTheThemesScrolls()
    {
        using (Harness game = Start())
        {
            // The forge (540056), its scroll store, series 1, then its theme 1 (equip_scroll_theme:
            // scroll 1101, shown in the store).
            game.Tap("FreeMap_scene/map_obj_root/540056_d_place/scale_root/block_mesh_collider");
            game.WaitUntil(() => game.IsOpen("BuildingBlockPop"));
            game.Wait(0.6f);
            Open(game, "BuildingBlockPop_uiwindow/function_4_root/root_2/function_status/building_function_1_btn", "Forge");
            Open(game, "Forge_uiwindow/base_grid/store_info_root", "ForgeScrollsStore");
            game.WaitUntil(() => game.Shows("ForgeScrollsStore_uiwindow/series_list_root/1_d_series_list_item"));
            game.Tap("ForgeScrollsStore_uiwindow/series_list_root/1_d_series_list_item");
            game.WaitUntil(() => game.Shows("ForgeScrollsStore_uiwindow/theme_list_root/1_d_theme_list_item"));
            Open(game, "ForgeScrollsStore_uiwindow/theme_list_root/1_d_theme_list_item", "ForgeScrollsDesign");
            string row = "scrolls_equip_list_root/1101_d_scrolls_equip_item/equip_base_root/";
            game.WaitUntil(() => game.Labels("ForgeScrollsDesign").ContainsKey(row + "name_desc"));
            Dictionary<string, string> labels = game.Labels("ForgeScrollsDesign");
            Assert.Equal("Dragonbone", labels["window_top_root/title"]);
            Assert.StartsWith("1101-", labels[row + "name_desc"]);
            Assert.False(game.Shows("ForgeScrollsDesign_uiwindow/non_scrolls_list_status"));
            game.Tap("ForgeScrollsDesign_uiwindow/scrolls_design_page/scrolls_design_page_back_btn");
            game.WaitUntil(() => !game.IsOpen("ForgeScrollsDesign"));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void AnotherPlayersAddFriendButtonSendsTheFriendInvite()
    {
        using (Harness game = Start())
        {
            // Brennan's city at (98, 100), its profile; Brennan is no friend.
            game.Tap("MainMetro_uiwindow/world_map_btn");
            game.WaitUntil(() => SceneManager.GetCurScene() == "WorldMap" && MapModel.GetTile(980100).m_is_valid);
            game.Tap("WorldMap_scene/world_map_panel/world_map/98,100");
            game.WaitUntil(() => game.IsOpen("WorldmapTile") && game.Labels("WorldmapTile").ContainsKey("player_city_page/detail_info/player_name_desc"));
            game.Tap("WorldmapTile_uiwindow/player_city_page/profile_btn");
            game.WaitUntil(() => game.IsOpen("PlayerInfo") && game.Labels("PlayerInfo").ContainsKey("basic_info/level_desc"));
            game.Tap("PlayerInfo_uiwindow/footer_tab_root/other_tab/friend_status/add_friend_btn");
            Assert.Equal("20002", Request(game, "chat_friend_invite")["key0"]);
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void TheDailyQuestsTimersCountDown()
    {
        // A daily quest running for an hour more; the shipped refresh time 4102444800.
        long end = System.DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 3600;
        string quests = "{\"daily\": {\"refresh_time\": 4102444800, \"quest_list\": [[0, 0, " + end + ", 2, 1, [[0, 200, 1]]]]},"
            + " \"alliance\": {\"refresh_time\": 0, \"quest_list\": []}, \"vip\": {\"refresh_time\": 0, \"quest_list\": []}}";
        using (Harness game = Start(("svr_time_quest_new", quests)))
        {
            Open(game, "Quest", () => game.Tap("MainMetro_uiwindow/main_quests_btn"));
            game.WaitUntil(() => game.Labels("Quest").Count > 0);
            game.Tap("Quest_uiwindow/daily_tab_btn");
            string left = "time_quest_list_root/0_d_time_quest_ongoing_item/time_left_lb";
            game.WaitUntil(() => game.Labels("Quest").ContainsKey(left));
            Dictionary<string, string> before = game.Labels("Quest");
            Assert.NotEqual("00:00:00", before["refresh_time_lb"]);
            // The game's clock follows the server's answers: wait until a second has passed.
            game.WaitUntil(() => game.Labels("Quest")["refresh_time_lb"] != before["refresh_time_lb"] && game.Labels("Quest")[left] != before[left], 10f);
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void TheAlliancesMemberWindowClosesByItsCloseButton()
    {
        using (Harness game = Start())
        {
            Open(game, "MainMetro_uiwindow/main_alliance_btn", "Alliance");
            Open(game, "Alliance_uiwindow/member_btn", "AllianceMember");
            game.Tap("AllianceMember_uiwindow/close_btn");
            game.WaitUntil(() => !game.IsOpen("AllianceMember"));
            Assert.Empty(game.Exceptions);
        }
    }
}
