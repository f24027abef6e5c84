using System.Collections.Generic;
using System.IO;
using Xunit;

// The framework's windows from the program's start: the developer menu that the start opens, and
// the popups that every part opens (the message box Error, the gem prompt PromptInfo, the windows
// that PopTips queues), each reached the way the program reaches it.
public class FrameworkJobsTests
{
    /// <summary>
    /// The player's table with a field of this test's own.
    /// </summary>
    static Dictionary<string, string> Player(string field, long value)
    {
        JSONObject player = new JSONObject(File.ReadAllText(Path.Combine(Harness.Root, "stubs", "GameServer", "data", "svr_player.json")));
        player.SetField(field, value);
        return new Dictionary<string, string> { { "svr_player", player.ToString() } };
    }

    /// <summary>
    /// Starts the game as on a first start of the process, when the developer menu opens (the
    /// Harness opens it only on the first start: Meau.GAME_RELOAD stays set for later ones).
    /// </summary>
    static Harness StartWithMenu()
    {
        Meau.GAME_RELOAD = false;
        Harness game = Harness.Start();
        game.WaitUntil(() => game.IsOpen("AMeau"));
        return game;
    }

    [Fact]
    public void TheDeveloperMenuOpensAtTheStartAndGoesOnWithTheSettingsServer()
    {
        using (Harness game = StartWithMenu())
        {
            // No quick-login UID in the settings: the normal account flow.
            Assert.Equal("当前走正常账号流程", game.Labels("AMeau")["load_status_info_lb"]);
            Assert.Empty(game.ServerLines);
            // With no entry in the link table the client stays on the settings' server.
            game.SetTable("svr_user_link", "[]");
            game.Login();   // login_original_btn
            Assert.StartsWith("init ", game.ServerLines[0]);
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void TheMessageBoxShowsWhatItIsOpenedWithAndClosesOnOk()
    {
        using (Harness game = StartWithMenu())
        {
            // The menu's "set UID" with no UID typed: AMeau opens Error with its content.
            game.Tap("AMeau_uiwindow/set_uid_btn");
            game.WaitUntil(() => game.IsOpen("Error"));
            Dictionary<string, string> box = game.Labels("Error");
            Assert.Equal("输入的UID格式不正确(全数字并且大于0，不做其他验证)。", box["content_lb"]);
            Assert.Equal("Notice", box["title_lb"]);   // label 124 of the login texts
            game.Tap("Error_uiwindow/one_button_status/ok_btn");
            game.WaitUntil(() => !game.IsOpen("Error"));
            Assert.True(game.IsOpen("AMeau"));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void ABookmarkWithoutANameShowsItsMistakeInTheBoxAndStaysOpen()
    {
        using (Harness game = Harness.Start())
        {
            game.Login();
            // Brennan's city on the world map, its bookmark button, and the name typed away: a
            // name of spaces is none.
            game.Tap("MainMetro_uiwindow/world_map_btn");
            game.WaitUntil(() => SceneManager.GetCurScene() == "WorldMap" && MapModel.GetTile(980100).m_is_valid);
            game.Tap("WorldMap_scene/world_map_panel/world_map/98,100");
            game.WaitUntil(() => game.IsOpen("WorldmapTile") && game.Labels("WorldmapTile").Count > 0);
            game.Tap("WorldmapTile_uiwindow/player_city_page/book_mark_btn");
            game.WaitUntil(() => game.IsOpen("BookmarkRename"));
            game.Type("BookmarkRename_uiwindow/input_bar", "  ");
            game.Tap("BookmarkRename_uiwindow/confirm_btn");
            game.WaitUntil(() => game.IsOpen("Error"));
            Assert.Equal("Enter a name for the bookmark. 10171", game.Labels("Error")["content_lb"]);
            game.Tap("Error_uiwindow/one_button_status/ok_btn");
            game.WaitUntil(() => !game.IsOpen("Error"));
            Assert.True(game.IsOpen("BookmarkRename"));
            Assert.DoesNotContain(game.ServerLines, l => l.StartsWith("bookmark_add"));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void ThePromptAsksBeforeGemsAreSpentAndItsOkSendsTheRequest()
    {
        using (Harness game = Harness.Start())
        {
            game.Login();
            game.Tap("Main_uiwindow/1_d_resouce_item");
            game.WaitUntil(() => game.IsOpen("Resource"));
            game.Wait(0.5f);
            // The 10,000 food item (game_item 301, 200 gems), none in svr_bag: bought and used.
            game.Tap("Resource_uiwindow/resource_list_root/301_d_200_d_item/status_root/buy_status/buy_btn");
            game.WaitUntil(() => game.IsOpen("PromptInfo"));
            Dictionary<string, string> prompt = game.Labels("PromptInfo");
            Assert.Equal("Spend gems on this item?", prompt["base_info_root/info_desc"]);
            Assert.Equal("OK", prompt["blue_suggest_ok_tab_status/right_btn"]);
            game.Tap("PromptInfo_uiwindow/blue_suggest_ok_tab_status/right_btn");
            game.WaitUntil(() => game.ServerLines.Exists(l => l.StartsWith("item_buy_and_use ")));
            string line = game.ServerLines.Find(l => l.StartsWith("item_buy_and_use "));
            Assert.Contains("key0=301", line);
            Assert.Contains("key2=200", line);
            Assert.False(game.IsOpen("PromptInfo"));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void ALordWithTheExperienceOfTheNextLevelGetsTheLevelUpWindow()
    {
        // game_lord_exp: level 6 at 1,600.
        using (Harness game = Harness.Start(Player("exp", 1700)))
        {
            game.Login();
            game.WaitUntil(() => game.IsOpen("HeroUpgrade"));
            Assert.Empty(game.Exceptions);
        }
    }
}
