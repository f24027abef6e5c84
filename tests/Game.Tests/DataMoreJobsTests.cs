/*
 * Drives the running game through a test harness to check that windows show texts and values read
 * from the game's tables and from server answers. Each test starts a game, sometimes with replaced
 * tables such as an svr_player built by Player from the stub file. It then opens windows by
 * tapping UI paths, waits for labels to appear, and compares their text by path. Where an answer
 * would change the player, the test swaps svr_player with SetTable before the tap, so the windows
 * redrawn afterwards read the new values. Every test ends by asserting that no exceptions were
 * recorded.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;
using static JobSteps;

/// <summary>
/// The texts and tables that the jobs still read, as the program opens the windows:
/// the account pages' labels (Config/doc_account) and kingdom (doc_world), the wood items of the
/// Resource window that the city wall opens (game_item), the level that creating an alliance asks
/// (game_basic) and the rename price (game_op_conf), and Main drawn again from the tables that a
/// rename, a level-up and bought exp answer with (commands.json).
/// </summary>
public class DataMoreJobsTests
{
    /// <summary>svr_player with the fields given.</summary>
    static string Player(params (string key, object value)[] fields)
    {
        // The stub file is read again on every call, so fields set for one test never carry into
        // another, and fields not named keep the stub's values.
        JSONObject player = new JSONObject(File.ReadAllText(Path.Combine(Harness.Root, "stubs", "GameServer", "data", "svr_player.json")));
        foreach (var field in fields)
        {
            // A string is set as text and any other value is unboxed as int, so only strings and
            // boxed ints can be passed; a long or bool would throw InvalidCastException here.
            if (field.value is string text) player.SetField(field.key, text);
            else player.SetField(field.key, (int)field.value);
        }
        // The edited object goes back out as JSON text, the form in which Start and SetTable take
        // a table.
        return player.ToString();
    }

    /// <summary>The account window, opened by a system mail's link (jump type 4).</summary>
    static Harness OpenAccount(string status, string label)
    {
        // The status is spliced in unquoted as raw JSON, so passing "2" gives {"status": 2}; the
        // answer is added after the mail's own tables.
        Harness game = Start(EventsJobsTests.SystemMail(4).Append(("op_account_status", "{\"status\": " + status + "}")).ToArray());
        EventsJobsTests.OpenMailLink(game);
        // The wait is for a caller-chosen label key as well as the window. Status 2 and status 0
        // draw different pages here, so each caller names a key from its own page.
        game.WaitUntil(() => game.IsOpen("Account") && game.Labels("Account").ContainsKey(label));
        return game;
    }

    [Fact]
    public void TheAccountShowsItsKingdomAndDevicesAndItsInputPagesTheirLabels()
    {
        // Status 2 draws the current account's info, with the kingdom label and the login page's
        // buttons used below.
        using (Harness game = OpenAccount("2", "current_account_info_root/svr_name_desc"))
        {
            Assert.Equal("Kingdom: 1", game.Labels("Account")["current_account_info_root/svr_name_desc"]);
            Open(game, "Account_uiwindow/login_page/multidevice_btn", "AccountPop");
            // doc_account's steps, numbered.
            Assert.Equal("Bind this game to an account on the Account page.", game.Labels("AccountPop")["multidevice_page/multidevice_list_panel/multidevice_list_root/item/desc"]);
            // A switch of account reloads the game onto AccountInput's change page.
            game.Tap("AccountPop_uiwindow/close_btn");
            // AccountPop must be fully closed before the change button opens it again, or the next
            // Open could find the old window still open.
            game.WaitUntil(() => !game.IsOpen("AccountPop"));
            Open(game, "Account_uiwindow/login_page/change_account_btn", "AccountPop");
            game.Tap("AccountPop_uiwindow/chose_page/left_btn");
            // The limit is raised to 60 seconds to cover the reload before the change page is
            // shown.
            game.WaitUntil(() => game.IsOpen("AccountInput") && game.Shows("AccountInput_uiwindow/change_page"), 60f);
            Dictionary<string, string> change = game.Labels("AccountInput");
            // Pairs are compared as tuples, so one assertion checks two labels and a mismatch
            // shows both.
            Assert.Equal(("Mail", "Password"), (change["change_page/change_mail_input_root/lb"], change["change_page/change_password_input_root/lb"]));
            Assert.Equal(("Log In", "Forgot password?"), (change["change_page/change_login_tab_group/can_not_change_tab_status/lb"], change["change_page/forget_btn/lb"]));
            Assert.Equal(("New Game", "Help"), (change["change_page/new_game_btn/lb"], change["change_page/help_btn/lb"]));
            Assert.Empty(game.Exceptions);
        }
        // A second game with status 0 draws the account page instead, whose create and log in
        // buttons open AccountInput on different pages.
        using (Harness game = OpenAccount("0", "account_root/account_desc"))
        {
            Open(game, "Account_uiwindow/account_page/create_btn", "AccountInput");
            Assert.Equal("Create Account", game.Labels("AccountInput")["regist_page/pop_window_frame/window_title_desc"]);
            game.Tap("AccountInput_uiwindow/regist_page/regist_close_btn");
            // AccountInput is closed and awaited before the login button reopens it, so the title
            // read next comes from the login page.
            game.WaitUntil(() => !game.IsOpen("AccountInput"));
            Open(game, "Account_uiwindow/account_page/login_btn", "AccountInput");
            Assert.Equal("Log In", game.Labels("AccountInput")["login_page/pop_window_frame/window_title_desc"]);
            game.Tap("AccountInput_uiwindow/login_page/forget_btn");
            // The forget button switches pages inside AccountInput rather than opening a window,
            // so the wait is on Shows and not on Open.
            game.WaitUntil(() => game.Shows("AccountInput_uiwindow/forget_page"));
            Dictionary<string, string> labels = game.Labels("AccountInput");
            Assert.Equal("Forgot Password", labels["forget_page/pop_window_frame/window_title_desc"]);
            // Only the start of the text is pinned.
            Assert.StartsWith("Enter your account's mail", labels["forget_page/forget_lb"]);
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void ANewBuildingsDescriptionAndTheWallsWoodAndStoneItemsShow()
    {
        using (Harness game = Start())
        {
            // This Open overload takes the window name and an action that triggers it; the other
            // form, used above, takes a path to tap and then the window name.
            Open(game, "CreateBuilding", () => game.Tap("Main_uiwindow/build_btn"));
            Assert.Equal("Grows the food your troops eat.", game.Labels("CreateBuilding")["detail_root/desc_lb"]);
            game.Tap("CreateBuilding_uiwindow/close_btn");
            game.WaitUntil(() => !game.IsOpen("CreateBuilding"));
            // The tap goes to a mesh collider under the scene's map objects rather than a UI path,
            // opening the block pop for that placement.
            Open(game, "BuildingBlockPop", () => game.Tap("FreeMap_scene/map_obj_root/400040_d_place/scale_root/block_mesh_collider"));
            game.WaitUntil(() => game.Labels("BuildingBlockPop").ContainsValue("Defend"));
            // The slot is found by the label whose value is Defend, so the test does not fix which
            // slot path holds the wall. First would throw if no label matched, but the wait above
            // guarantees one does.
            string slot = game.Labels("BuildingBlockPop").First(label => label.Value == "Defend").Key;
            Open(game, "Citywall", () => game.Tap("BuildingBlockPop_uiwindow/" + slot + "/building_function_1_btn"));
            game.Tap("Citywall_uiwindow/citywall_btn_group/repair_btn");
            // The repair list fills after the tab switch, so its first row is awaited before it is
            // tapped.
            game.WaitUntil(() => game.Shows("Citywall_uiwindow/repair_page/heal_list_panel/heal_list_root/0_d_heal_list_item"));
            Open(game, "CitywallHeal", () => game.Tap("Citywall_uiwindow/repair_page/heal_list_panel/heal_list_root/0_d_heal_list_item"));
            // The repair's wood (game_fort) opens the Resource window on the wood items of game_item.
            Open(game, "Resource", () => game.Tap("CitywallHeal_uiwindow/resource_list/0_d_resource_item"));
            Assert.Equal("Gives 1,000 wood.", game.Labels("Resource")["resource_list_root/310_d_50_d_item/resource_desc"]);
            game.Tap("Resource_uiwindow/btn_group/stone_tab");
            // The stone tab refills the same Resource window, so the new row is awaited with Shows
            // instead of Open.
            game.WaitUntil(() => game.Shows("Resource_uiwindow/resource_list_root/320_d_50_d_item"));
            Assert.Equal("Gives 1,000 stone.", game.Labels("Resource")["resource_list_root/320_d_50_d_item/resource_desc"]);
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void CreatingAnAllianceAsksLevelSixAndTheRenameShowsItsPrice()
    {
        // aid and alpos set to 0, with everything else from the stub, give a player whom the
        // alliance button sends to AllianceRecommend.
        using (Harness game = Start(("svr_player", Player(("aid", 0), ("alpos", 0)))))
        {
            Open(game, "AllianceRecommend", () => game.Tap("MainMetro_uiwindow/main_alliance_btn"));
            // game_basic[25]: the lord at level 5 is short of 6.
            Open(game, "Error", () => game.Tap("AllianceRecommend_uiwindow/create_btn"));
            // The expected error text ends with the number 20105 after the message.
            Assert.Equal("You can create an alliance once your castle reaches level 6. 20105", game.Labels("Error")["content_lb"]);
            // The failed level check must also keep the create window from opening.
            Assert.False(game.IsOpen("AllianceCreate"));
            Assert.Empty(game.Exceptions);
        }
        // This game uses the unchanged stub player, for whom OpenAlliance reaches the alliance
        // window.
        using (Harness game = Start())
        {
            OpenAlliance(game);
            game.Tap("Alliance_uiwindow/alliance_main_page/manage_btn");
            // The management page's title is awaited so that the name change button exists before
            // it is tapped.
            game.WaitUntil(() => game.Labels("Alliance").ContainsKey("alliance_management_page/alliance_management_page_title"));
            Open(game, "AllianceChangeName", () => game.Tap("Alliance_uiwindow/alliance_management_page/manage_status_root/chancellor_people_in_alliance_tab/name_change_btn"));
            // game_op_conf's alliance_change_name_price, also sent with the new name.
            Assert.Equal("300", game.Labels("AllianceChangeName")["page_tab_root/change_name_page/gem_lb"]);
            game.Type("AllianceChangeName_uiwindow/page_tab_root/change_name_page/change_name_input", "Golden Oaks");
            game.Tap("AllianceChangeName_uiwindow/page_tab_root/change_name_page/btn_status_root/can_change_status/change_name_btn");
            // Sent is polled because the request goes out after the tap; key0 must carry the typed
            // name and key1 the 300 shown above.
            game.WaitUntil(() => Sent(game, "alliance_name_change", "key0=Golden Oaks", "key1=300"));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void MainShowsTheLevelAndNameThatALevelUpARenameAndBoughtExpAnswerWith()
    {
        // 1,700 exp is past level 6's 1,600 (game_lord_exp); no exp item (501) in the bag.
        using (Harness game = Start(("svr_player", Player(("exp", 1700))), ("svr_bag", "{\"item_list\": {\"6\": 1}}")))
        {
            // Each answer's svr_player as the server would send it.
            game.WaitUntil(() => game.IsOpen("HeroUpgrade"));
            game.Wait(0.5f);
            // svr_player is replaced with level 6 before ok is tapped, so the table that Main
            // reads after the level-up already holds the new level.
            game.SetTable("svr_player", Player(("exp", 1700), ("level", 6)));
            game.Tap("HeroUpgrade_uiwindow/normal_status/ok_btn");
            // Main's level label is compared as text, so level 6 must read "6".
            game.WaitUntil(() => game.Labels("Main")["player_level_lb"] == "6");

            Open(game, "Shop", () => game.Tap("MainMetro_uiwindow/main_items_btn"));
            game.Tap("Shop_uiwindow/my_item_group_btn");
            // The my-items group and then the misc group bring up item 6, which the bag given at
            // start holds once.
            game.Tap("Shop_uiwindow/misc_group_btn");
            Open(game, "EditName", () => game.Tap("Shop_uiwindow/items_list_page/my_normal_item_list_tab/my_normal_item_list_panel/items_my_normal_list_root/6_d_normal_item/can_use_status/use_root/use_btn"));
            game.Type("EditName_uiwindow/change_name_input", "Brianna");
            // Exp and level are kept from the step before and only uname is added, so the name is
            // the one change Main can pick up.
            game.SetTable("svr_player", Player(("exp", 1700), ("level", 6), ("uname", "Brianna")));
            game.Tap("EditName_uiwindow/use_status/use_btn");
            game.WaitUntil(() => game.Labels("Main")["player_name_lb"] == "Brianna");

            // The item's 1,000 exp bought: 1,100 past level 6's start, of the 900 to level 7.
            Open(game, "Lord", () => game.Tap("Main_uiwindow/hero_btn"));
            Open(game, "PlayerAddExp", () => game.Tap("Lord_uiwindow/profile_info/add_exp_btn"));
            // An exp of 2700 is the 1700 from before plus the item's 1000.
            game.SetTable("svr_player", Player(("exp", 2700), ("level", 6), ("uname", "Brianna")));
            // Item 501 is absent from the bag, so its row offers buy-and-use, which asks for
            // confirmation in PromptInfo before anything changes.
            game.Tap("PlayerAddExp_uiwindow/list_tab_root/hero_buy_experience_tab/hero_buy_experience_list_panel/hero_buy_experience_list_root/501_d_item/buy_item_status/btn_root/buy_use_btn");
            game.WaitUntil(() => game.IsOpen("PromptInfo"));
            game.Tap("PromptInfo_uiwindow/blue_suggest_ok_tab_status/right_btn");
            // 2,700 less level 6's start of 1,600 gives 1,100, shown over the 900 that level 7
            // needs. The count runs past the bar's total and is written with thousand separators.
            game.WaitUntil(() => game.Labels("PlayerAddExp")["level_progress_info/progress_bar/count_desc"] == "1,100/900");
            Assert.Empty(game.Exceptions);
        }
    }
}
