/*
 * Tests type into a window's inputs or tap a row's button, then check the request that reaches the
 * server stub. Each test starts from Start with optional replacement tables, given as pairs of
 * table name and JSON text, some of them read from the stub's data files and edited first. The
 * local OpenAlliance helper starts the host and brings up the named alliance window, and the tests
 * then walk that window's pages.
 */
using System.IO;
using System.Linq;
using Xunit;
using static JobSteps;

/// <summary>
/// Windows whose prefab files give the forms, pages and rows that their jobs use, taken from the
/// host's start on the paths that `screen` prints.
/// </summary>
public class LayoutFormsJobsTests
{
    /// <summary>
    /// Starts the host with the given tables and opens the window named by plugin; the tables go to
    /// Start unchanged.
    /// </summary>
    static Harness OpenAlliance(string plugin, params (string, string)[] tables)
    {
        Harness game = Start(tables);
        if (plugin == "Alliance")
        {
            // The call is qualified because this class's own OpenAlliance hides the one imported
            // by using static JobSteps.
            JobSteps.OpenAlliance(game);
            return game;
        }
        // Any other window is opened from the metro alliance button, with half a second for it to
        // draw.
        Open(game, "MainMetro_uiwindow/main_alliance_btn", plugin);
        game.Wait(0.5f);
        return game;
    }

    [Fact]
    public void TheMorePagesSearchSendsTheTypedName()
    {
        // svr_player.json is read from the stub's data folder, its aid set to 0 and its text
        // passed as the svr_player table.
        JSONObject player = new JSONObject(File.ReadAllText(Path.Combine(Harness.Root, "stubs", "GameServer", "data", "svr_player.json")));
        player.SetField("aid", 0);
        using (Harness game = OpenAlliance("AllianceRecommend", ("svr_player", player.ToString())))
        {
            game.WaitUntil(() => game.Shows("AllianceRecommend_uiwindow/recommend_alliance_page/recommend_list_panel/recommend_list_root/102_d_alliance_recommend_item"));
            game.Tap("AllianceRecommend_uiwindow/more_btn");
            // The recommend list shows row 102 and the more page row 103 before the search is
            // typed.
            game.WaitUntil(() => game.Shows("AllianceRecommend_uiwindow/more_alliance_page/more_list_panel/more_list_root/103_d_alliance_more_item"));
            game.Type("AllianceRecommend_uiwindow/more_alliance_page/search_input_label", "Iron");
            game.Tap("AllianceRecommend_uiwindow/more_alliance_page/search_btn");
            // The typed name must go out as key2 of alliance_search.
            game.WaitUntil(() => Sent(game, "alliance_search", "key2=Iron"));
            // The search must not open the Error window.
            Assert.False(game.IsOpen("Error"));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void TheTagChangeSendsTheTypedTag()
    {
        using (Harness game = OpenAlliance("Alliance"))
        {
            game.Tap("Alliance_uiwindow/alliance_main_page/manage_btn");
            // The tag change form lives in AllianceChangeName, opened from the management page.
            Open(game, "Alliance_uiwindow/alliance_management_page/manage_status_root/chancellor_people_in_alliance_tab/nickname_change_btn", "AllianceChangeName");
            game.Wait(0.2f);
            game.Type("AllianceChangeName_uiwindow/page_tab_root/change_nick_name_page/change_nick_name_input", "gok");
            game.Tap("AllianceChangeName_uiwindow/page_tab_root/change_nick_name_page/btn_status_root/can_change_status/change_nick_name_btn");
            // The tag typed as "gok" must arrive as key0=GOK, so the test fails unless the typed
            // tag is sent upper-cased.
            game.WaitUntil(() => Sent(game, "alliance_nick_change", "key0=GOK"));
            Assert.False(game.IsOpen("Error"));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void AStarredCatalogItemIsUnstarredWhereTheRowShowsItsButton()
    {
        // The text "self_star": 0 is replaced with 1 so that the catalog's items start starred;
        // Replace matches only that exact spacing, and a file written with other spacing would be
        // left unchanged.
        string shop = File.ReadAllText(Path.Combine(Harness.Root, "stubs", "GameServer", "data", "svr_al_shop.json")).Replace("\"self_star\": 0", "\"self_star\": 1");
        using (Harness game = OpenAlliance("Alliance", ("svr_al_shop", shop)))
        {
            Open(game, "Alliance_uiwindow/alliance_main_page/alliance_normal_root/alliance_store_list_item", "AllianceStore");
            game.Tap("AllianceStore_uiwindow/catalog_tab_btn");
            // Row 601_d_0 shows the unstar button under star_status only while the item is
            // starred.
            const string BUTTON = "AllianceStore_uiwindow/catalog_page/catalog_list_panel/catalog_list_root/601_d_0_d_catalog_item/star_root/star_status/star_bg/member_unstar_tab_btn";
            game.WaitUntil(() => game.Shows(BUTTON));
            game.Tap(BUTTON);
            // Unstarring must send alliance_shop_mark with key0=601 and key1=0.
            game.WaitUntil(() => Sent(game, "alliance_shop_mark", "key0=601", "key1=0"));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void TheRivalsFortressLocationOpensTheWorldMap()
    {
        using (Harness game = EventsJobsTests.StartAtEventList())
        {
            game.Tap("Event_uiwindow/" + EventsJobsTests.EventRows + "1003_d_event_list_item/theme_event_status");
            // Row 1003's theme status opens the AVAThemeEvent window.
            game.WaitUntil(() => game.IsOpen("AVAThemeEvent"));
            game.Tap("AVAThemeEvent_uiwindow/theme_event_tab_group/competitor_tab_btn");
            const string BUTTON = "AVAThemeEvent_uiwindow/theme_tab_root/competitor_root/competitor_list_root/102_d_1_d_1200120_d_competitor_item/status_root/ongoing_status/fortress_location_btn";
            game.WaitUntil(() => game.Shows(BUTTON));
            game.Tap(BUTTON);
            // The location button must both switch the scene to WorldMap and close the theme
            // window.
            game.WaitUntil(() => SceneManager.GetCurScene() == "WorldMap" && !game.IsOpen("AVAThemeEvent"));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void TheForgottenPasswordPageSendsTheTypedMail()
    {
        // The system mail tables get one more pair, op_account_status with status 0; ToArray turns
        // them into the array that Start takes.
        using (Harness game = Start(EventsJobsTests.SystemMail(4).Append(("op_account_status", "{\"status\": 0}")).ToArray()))
        {
            EventsJobsTests.OpenMailLink(game);
            game.WaitUntil(() => game.IsOpen("Account"));
            Open(game, "Account_uiwindow/account_page/login_btn", "AccountInput");
            game.Tap("AccountInput_uiwindow/login_page/forget_btn");
            // Before a mail is typed, the enter tab group is in its can-not-enter status.
            Assert.True(game.Shows("AccountInput_uiwindow/forget_page/forget_enter_tab_group/can_not_enter_tab_status"));
            game.Type("AccountInput_uiwindow/forget_page/forget_mail_input_root/mail_input", "aldric@mail.example");
            game.Tap("AccountInput_uiwindow/forget_page/forget_enter_tab_group/can_enter_tab_status/forget_enter_btn");
            // The leading space makes key0 match only as its own field of the forget_passwd line.
            Assert.Contains(" key0=aldric@mail.example", Line(game, "forget_passwd"));
            // The answer must open AccountPop and let the Mask window close.
            game.WaitUntil(() => game.IsOpen("AccountPop") && !game.IsOpen("Mask"));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void AUseRowShowsNoGemPriceAfterTheOrderIsReversed()
    {
        using (Harness game = Start())
        {
            Open(game, "Main_uiwindow/1_d_resouce_item", "Resource");
            // The waits give the window time to draw its rows before and after the order is
            // reversed.
            game.Wait(0.5f);
            game.Tap("Resource_uiwindow/reverse_order_btn");
            game.Wait(0.2f);
            var labels = game.Labels("Resource");
            // game_item 301 (200 gems, none owned) is bought; 300 (3 owned) is used.
            Assert.DoesNotContain(labels.Keys, key => key.StartsWith("resource_list_root/300_d_50_d_item/") && key.EndsWith("gem_num"));
            // A bought row shows its gem price under status_root/buy_status.
            Assert.Equal("200", labels["resource_list_root/301_d_200_d_item/status_root/buy_status/gem_num"]);
            Assert.Empty(game.Exceptions);
        }
    }
}
