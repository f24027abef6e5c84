/*
 * Drives the hero-related windows of the game through a test harness and checks what they show and
 * which server requests their buttons send. Each test starts a game from the stub server tables,
 * usually after replacing one table or a few player fields, and then logs in. It then taps, types
 * and waits along window paths and reads labels as path-to-text dictionaries. Request lines are
 * matched by their key=value pairs, and every test ends by asserting that the harness recorded no
 * exceptions. The private helpers build on each other: Start and JobSteps.Start make the game,
 * OpenAccount reaches the account window through a mail link, and OpenAccountInput and
 * SwitchAccount build on OpenAccount.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;
using static JobSteps;

/// <summary>
/// The hero part's windows opened as the program opens them, showing the server's
/// tables, and the requests their buttons send: taps and typing on the paths the host's screen
/// prints.
/// </summary>
public class HeroJobsTests
{
    /// <summary>Starts the game with the shipped tables and the player's fields given, and logs in.</summary>
    private static Harness Start(params (string, long)[] player_fields)
    {
        // The shipped player table is read fresh from disk on each call, so field changes made by
        // one test never carry over to the next.
        JSONObject player = new JSONObject(File.ReadAllText(Path.Combine(Harness.Root, "stubs", "GameServer", "data", "svr_player.json")));
        foreach ((string key, long value) in player_fields)
        {
            // SetField overwrites a field the table already has. With no arguments the table goes
            // through unchanged, as in the tests that call Start().
            player.SetField(key, value);
        }
        // Only svr_player is overridden here, so every other table comes from the stub server's
        // own data.
        Harness game = Harness.Start(new Dictionary<string, string> { { "svr_player", player.ToString() } });
        // Login comes after Start, so the changed table is already in place when the client first
        // loads the player.
        game.Login();
        return game;
    }

    /// <summary>
    /// The account window, opened by a system mail's link (jump type 4: player info), as the mail
    /// window holds it. Waits for the label that its page shows.
    /// </summary>
    private static void OpenAccount(Harness game, string label)
    {
        // SystemMail(4) yields name and JSON pairs, which are installed as tables so that the mail
        // the game loads carries a jump of type 4.
        foreach ((string name, string json) in EventsJobsTests.SystemMail(4))
        {
            game.SetTable(name, json);
        }
        EventsJobsTests.OpenMailLink(game);
        // The wait needs both conditions because the window can open before its page is filled.
        // The label that is passed in also picks which page is expected: the logged-in page or the
        // page for a game without an account.
        game.WaitUntil(() => game.IsOpen("Account") && game.Labels("Account").ContainsKey(label));
    }

    [Fact]
    public void TheHeroButtonOpensTheLordsProfile()
    {
        using (Harness game = Start(("exp", 1300L), ("force", 4321L)))
        {
            Open(game, "Main_uiwindow/hero_btn", "Lord");

            Dictionary<string, string> lord = game.Labels("Lord");
            // The 1,300 exp set in Start falls inside level 5's range, so the level label reads
            // Lv.5.
            Assert.Equal("Lord Lv.5", lord["profile_info/exp_progress_bar/level_desc"]);
            // Level 5 starts at 1,000 exp of game_lord_exp and level 6 at 1,600.
            Assert.Equal("300/600", lord["profile_info/exp_progress_bar/exp_desc"]);
            // The force field set to 4321 comes back with a thousands separator, which shows the
            // label is formatted rather than copied from the table.
            Assert.Equal("4,321", lord["tab_root/lord_tab/lord_scroll_view/info_root/force_info/desc"]);
            Assert.Equal("Not Active", lord["tab_root/lord_tab/lord_scroll_view/info_root/vip_time_info/desc"]);
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void TheLordsSkillTabShowsThePointsLeftAndATappedSkillOpensItsWindow()
    {
        using (Harness game = Start())
        {
            Open(game, "Main_uiwindow/hero_btn", "Lord");
            // The skill tab loads its labels later than the tap, which is why the next step waits
            // for the points root before reading it.
            game.Tap("Lord_uiwindow/btn_group_root/skill_tab_btn");

            // svr_buff gives 5 lord skill points (buff 204); svr_lord_skill spends 1 on skill 101.
            game.WaitUntil(() => game.Labels("Lord").ContainsKey("left_point_root"));
            Assert.Equal("Skill Points: 4", game.Labels("Lord")["left_point_root"]);
            // The node path begins with 0_d, which looks like a list index joined to the item
            // name. The tapped node is the first in the tree, and the request below shows it is
            // skill 101.
            Open(game, "Lord_uiwindow/tab_root/skill_tree_tab/lord_skill_tree_scroll_view/0_d_tech_item", "HeroSkillAdd");
            Dictionary<string, string> skill = game.Labels("HeroSkillAdd");
            Assert.Equal("Sharp Blades", skill["heroskilladd_right/right_title"]);
            // This node is the skill the tables have already raised once: 1 point spent out of a
            // top level of 3.
            Assert.Equal("1/3", skill["heroskilladd_left/progress_bar"]);
            // The point count shown here matches the 4 left on the tree tab: 5 from the buff minus
            // the 1 spent.
            Assert.Equal("4", skill["skill_normal_tab/point_desc"]);

            // The point added refreshes the skill's window and the tree's node.
            game.Tap("HeroSkillAdd_uiwindow/skill_normal_tab/skill_normal_btn_status_root/have_status/add_skill_btn");
            // The request carries the skill id joined to its new level: 101 going from 1 to 2.
            Assert.Contains("key0=101:2", Line(game, "lord_skill_upgrade_new"));
            game.WaitUntil(() => game.Labels("HeroSkillAdd")["heroskilladd_left/progress_bar"] == "2/3");
            // GetValueOrDefault keeps the wait from throwing while the tree node's label has not
            // been filled yet.
            game.WaitUntil(() => game.Labels("Lord").GetValueOrDefault("tab_root/skill_tree_tab/lord_skill_tree_scroll_view/0_d_tech_item/tech_level_desc") == "2/3");

            // Pending points preview the level and its bonus up to the top: two on 2/3 stop at 3/3.
            game.Tap("HeroSkillAdd_uiwindow/point_add");
            game.Tap("HeroSkillAdd_uiwindow/point_add");
            // There is no label to wait on here, so a fixed pause passes before the asserts read
            // the preview.
            game.Wait(0.2f);
            // Trace: the level is 2/3, and two pending points would make 4/3, but the preview
            // stops at the top level of 3/3.
            Assert.Equal("3/3", game.Labels("HeroSkillAdd")["heroskilladd_left/progress_bar"]);
            Assert.Equal("+3%", game.Labels("HeroSkillAdd")["skill_normal_tab/skill_normal_box/class_lb"]);
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void ADragonThatCanLevelUpPopsItsUpgradeWhoseButtonClaimsTheLevel()
    {
        // A dragon of level 3 with 700 exp (level 4 of game_dragon_exp starts at 600) under a
        // level limit of 10 (buff 195). Its window plays the model's idle clips (blank) in a loop.
        string data = Path.Combine(Harness.Root, "stubs", "GameServer", "data");
        JSONObject player = new JSONObject(File.ReadAllText(Path.Combine(data, "svr_player.json")));
        // has_dragon is set alongside the dragon object below; the test gives both to the client
        // together.
        player.SetField("has_dragon", 1);
        // AddField puts a new dragon entry on the player. Its level of 3 and exp of 700 are the
        // inputs to the level-up check.
        player.AddField("dragon", new JSONObject("{\"name\": \"Cinder\", \"lv\": 3, \"exp\": 700, \"avatar\": 1, \"dragon_image\": 0, \"status\": 0, \"plan_id\": 1, \"energy\": 80, \"next_recovery_time\": 0, \"action_id\": 0, \"equip\": {}}"));
        JSONObject buff = new JSONObject(File.ReadAllText(Path.Combine(data, "svr_buff.json")));
        // This replaces entry 195 of the buff list, so the shipped svr_buff list must reach at
        // least index 195 or the indexer throws. The value of 10 sets the dragon's level limit.
        buff.list[195] = new JSONObject(10);
        using (Harness game = Harness.Start(new Dictionary<string, string> { { "svr_player", player.ToString() }, { "svr_buff", buff.ToString() } }))
        {
            game.Login();
            // No tap leads here: the upgrade window pops by itself after login, because 700 exp is
            // past level 4's 600 and level 4 is under the limit of 10.
            game.WaitUntil(() => game.IsOpen("DragonUpgrade"));
            game.Tap("DragonUpgrade_uiwindow/ok_btn");
            // key0=4 is the level being claimed: one above the dragon's 3 and still under the
            // limit of 10.
            Assert.Contains("key0=4", Line(game, "dragon_level_up_multiple"));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void ARewardPacksChestWindowClosesByItsCloseButtonAndThePopUpsGoOn()
    {
        // The server's reward window of a reward pack (type 13, get type 9) pops ItemChestDetail,
        // a window of the larger program that opens blank, then a dragon skin's window (type 18).
        string reward = "[{\"type\": 13, \"get_type\": 9, \"reward\": [[0, 200, 2]]}, {\"type\": 18, \"get_type\": 0, \"info\": {\"dragon_image\": {\"idx\": 1}}}]";
        // Only the reward window table is replaced. The two entries are shown one after another,
        // in list order.
        using (Harness game = Harness.Start(new Dictionary<string, string> { { "svr_reward_window_new", reward } }))
        {
            game.Login();
            game.WaitUntil(() => game.IsOpen("ItemChestDetail"));
            game.Tap("ItemChestDetail_uiwindow/close_btn");
            // The skin window opens only once the chest window is closed, which shows the pop-ups
            // wait their turn instead of stacking.
            game.WaitUntil(() => game.IsOpen("ValbeReleSkin"));
            Assert.False(game.IsOpen("ItemChestDetail"));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void TheLordsAddExpButtonListsTheExpItemsAndUsesOne()
    {
        using (Harness game = Start())
        {
            Open(game, "Main_uiwindow/hero_btn", "Lord");
            // The exp button belongs to the Lord window's profile, so the Lord window has to be
            // opened first.
            Open(game, "Lord_uiwindow/profile_info/add_exp_btn", "PlayerAddExp");

            Dictionary<string, string> labels = game.Labels("PlayerAddExp");
            string row = "list_tab_root/hero_buy_experience_tab/hero_buy_experience_list_panel/hero_buy_experience_list_root/501_d_item/";
            // The row path is built from the item id 501, so a row for the same item in any other
            // list would not match it.
            Assert.Equal("501-Lord Experience 1,000", labels[row + "item_name"]);
            // The owned count of 2 comes from the shipped bag table, which this test does not
            // change.
            Assert.Equal("Own: 2", labels[row + "own_lb"]);
            // Like the first test, this reads as exp past the current level's start over that
            // level's span in game_lord_exp.
            Assert.Equal("200/600", labels["level_progress_info/progress_bar/count_desc"]);
            game.Tap("PlayerAddExp_uiwindow/" + row + "have_item_status/btn_root/use_btn");
            // The use button sends item_use with the item id as key0.
            Assert.Contains("key0=501", Line(game, "item_use"));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void TheForceButtonOpensThePlayersInfo()
    {
        // These three fields are set so the info window's level and kill labels can be checked
        // against known values. The force value is not overridden here.
        using (Harness game = Start(("level", 4L), ("exp", 700L), ("force_kill", 2500L)))
        {
            Open(game, "Main_uiwindow/force_btn", "PlayerInfo");

            Dictionary<string, string> info = game.Labels("PlayerInfo");
            Assert.Equal("Level 4", info["basic_info/level_desc"]);
            // The force shown is not among the fields overridden above, so it comes from the
            // tables as shipped.
            Assert.Equal("15,230", info["info_root/force_count_info/king_force_desc"]);
            Assert.Equal("2,500", info["info_root/kills_count_info/king_kill_desc"]);
            // EndsWith is used because the name label holds more text before the lord's name.
            Assert.EndsWith("Aldric", info["basic_info/name_desc"]);
            Assert.Equal("Position: Leader", info["basic_info/pos_desc"]);
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void EnoughExpPopsTheLevelUpWhoseButtonCollectsIt()
    {
        // 1,700 exp is past level 6's 1,600 in game_lord_exp (and short of level 7's).
        using (Harness game = Start(("exp", 1700L)))
        {
            // The level-up window pops by itself after login, without a tap.
            game.WaitUntil(() => game.IsOpen("HeroUpgrade"));

            Dictionary<string, string> upgrade = game.Labels("HeroUpgrade");
            // Trace: 1,700 exp is past level 6's 1,600 and short of level 7's start, so the new
            // level shown is 6.
            Assert.Equal("6", upgrade["rate_desc"]);
            Assert.Equal("+1", upgrade["skill_point_desc"]);
            // This matches the 4 unspent points from the skill test plus the 1 this level grants.
            Assert.Equal("Skill points to spend: 5", upgrade["left_point_lb"]);
            game.Tap("HeroUpgrade_uiwindow/normal_status/ok_btn");
            // The collect button claims the level through lord_level_up_multiple, with the new
            // level 6 as key0.
            Assert.Contains("key0=6", Line(game, "lord_level_up_multiple"));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void TheShopsRenameItemChangesTheLordsName()
    {
        using (Harness game = Start())
        {
            // The rename item (id 6, one in svr_bag) among the owned items of game_item's
            // category 0.
            Open(game, "MainMetro_uiwindow/main_items_btn", "Shop");
            // These two taps narrow the shop to the owned items of the misc group, where the
            // rename item is listed.
            game.Tap("Shop_uiwindow/my_item_group_btn");
            game.Tap("Shop_uiwindow/misc_group_btn");
            // The row is named from the item id 6, and its use button is only under
            // can_use_status, which needs the item to be owned.
            Open(game, "Shop_uiwindow/items_list_page/my_normal_item_list_tab/my_normal_item_list_panel/items_my_normal_list_root/6_d_normal_item/can_use_status/use_root/use_btn", "EditName");
            Dictionary<string, string> labels = game.Labels("EditName");
            Assert.Equal("Change your lord's name", labels["change_name_title"]);
            // The input starts out holding the lord's current name.
            Assert.Equal("Aldric", labels["change_name_input/label"]);

            // A name other than the lord's own offers the owned item's use.
            game.Type("EditName_uiwindow/change_name_input", "Brianna");
            // Typing a name different from the current one is what brings up use_status.
            Assert.True(game.Shows("EditName_uiwindow/use_status"));
            game.Tap("EditName_uiwindow/use_status/use_btn");
            string line = Line(game, "player_name_change");
            Assert.Contains("key0=Brianna", line);
            // key2 is the rename item's id. The test checks key0 and key2 of player_name_change
            // but not key1.
            Assert.Contains("key2=6", line);
            // The window closing after the request is part of what this test checks.
            game.WaitUntil(() => !game.IsOpen("EditName"));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void TheLordsAvatarOpensTheAvatarPickerWhichBuysTheChange()
    {
        using (Harness game = Start())
        {
            Open(game, "Main_uiwindow/hero_btn", "Lord");
            Open(game, "Lord_uiwindow/player_icon_btn", "PlayerAvatarChange");

            // game_basic_range 5 gives the avatars 1 to 4; svr_player's avatar 1 is in use.
            string list = "PlayerAvatarChange_uiwindow/player_avatar_change_list_root/";
            // Item paths join the list index and the avatar id: 0_d_1 is avatar 1 at index 0,
            // which carries the in-use mark.
            Assert.True(game.Shows(list + "0_d_1_d_player_avatar_change_list_item/using_mark"));
            // Index 3 holds avatar 4, the last of the range 1 to 4.
            Assert.True(game.Shows(list + "3_d_4_d_player_avatar_change_list_item"));
            // With the in-use avatar selected, no change is offered, so cant_change_status is
            // shown.
            Assert.True(game.Shows("PlayerAvatarChange_uiwindow/cant_change_status"));

            // No avatar item (216) in svr_bag: the change is bought at its 1,000 gems.
            game.Tap(list + "1_d_2_d_player_avatar_change_list_item");
            game.WaitUntil(() => game.Shows("PlayerAvatarChange_uiwindow/buy_use_status"));
            Assert.Equal("1000", game.Labels("PlayerAvatarChange")["gem_desc"]);
            game.Tap("PlayerAvatarChange_uiwindow/buy_use_status/buy_use_btn");
            // A trailing space is added so that each pair can be matched between spaces. This
            // keeps key2=1000 from also matching a longer value such as key2=10000, and it works
            // for the last pair too.
            string line = Line(game, "player_avatar_change") + " ";
            Assert.Contains(" key0=2 ", line);
            // key1 is checked to be 1 without being tied to any value shown in the window.
            Assert.Contains(" key1=1 ", line);
            Assert.Contains(" key2=1000 ", line);
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void TheAccountWindowShowsTheLoggedInAccountAndAsksForAPasswordChange()
    {
        using (Harness game = Start())
        {
            // op_account_status 2: logged in.
            OpenAccount(game, "current_account_info_root/cur_uid_lb");
            Dictionary<string, string> account = game.Labels("Account");
            Assert.Equal("Aldric (Castle Lv.5)", account["current_account_info_root/player_name_level_desc"]);
            Assert.Equal("UID: 10001", account["current_account_info_root/cur_uid_lb"]);
            // Opening the window is expected to send check_account_status, even though nothing on
            // the page is tested against its reply.
            Assert.Contains("check_account_status", game.ServerLines);

            Open(game, "Account_uiwindow/login_page/change_password_btn", "AccountPop");
            // The change_passwd request is checked only by its name prefix; no key values are
            // compared.
            Assert.StartsWith("change_passwd ", Line(game, "change_passwd"));
            Assert.Equal("A mail to change your password has been sent.", game.Labels("AccountPop")["tips_page/center_desc"]);
            game.Tap("AccountPop_uiwindow/tips_page/enter_btn");
            // The enter button on the tips page closes the pop-up.
            game.WaitUntil(() => !game.IsOpen("AccountPop"));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void ANewDragonSkinPopsItsWindowWhoseButtonGoesOnToTheSkins()
    {
        // The server's reward window of a dragon skin gained (type 18) names svr_dragon_image's
        // skin idx 1: Frost Wyrm of doc_dragon_skin, for 604,800 s.
        string reward = "[{\"type\": 18, \"get_type\": 0, \"info\": {\"dragon_image\": {\"idx\": 1}}}]";
        using (Harness game = Harness.Start(new Dictionary<string, string> { { "svr_reward_window_new", reward } }))
        {
            game.Login();
            // The skin window pops after login from the reward table alone.
            game.WaitUntil(() => game.IsOpen("ValbeReleSkin"));
            Dictionary<string, string> skin = game.Labels("ValbeReleSkin");
            Assert.Equal("Frost Wyrm", skin["skin_name_desc"]);
            // Trace: 604,800 s divided by 86,400 s a day gives 7, shown as 7d.
            Assert.Equal("Time left: 7d", skin["time_tab_group/have_time_status/time_desc"]);

            // The dragon is free (status 0): the button leaves for the skin changer.
            game.Tap("ValbeReleSkin_uiwindow/change_btn");
            // The skin window closes before DragonChangeSkin is looked for among the open windows.
            game.WaitUntil(() => !game.IsOpen("ValbeReleSkin"));
            // Windows() is searched for the full window object name, which carries the _uiwindow
            // suffix.
            Assert.Contains("DragonChangeSkin_uiwindow", game.Windows());
            Assert.Empty(game.Exceptions);
        }
    }

    /// <summary>
    /// A game without an account yet (op_account_status 0), its account window open on the account
    /// page, the page of AccountInput that the button opens, and the mail and password typed there.
    /// </summary>
    private static Harness OpenAccountInput(string button, string page)
    {
        // This uses JobSteps.Start rather than this class's Start. It replaces op_account_status
        // so the game has no account yet, with svr_player left as shipped.
        Harness game = JobSteps.Start(("op_account_status", "{\"status\": 0}"));
        // account_desc is only on the account page, so this wait only succeeds once the no-account
        // page is up.
        OpenAccount(game, "account_root/account_desc");
        Open(game, "Account_uiwindow/account_page/" + button, "AccountInput");
        // The field prefix is the page name up to its first underscore: regist_page gives regist,
        // binding_page gives binding, and login_page gives login. A page name without an
        // underscore would make IndexOf return -1 and Substring throw.
        string prefix = page.Substring(0, page.IndexOf('_'));
        game.Type("AccountInput_uiwindow/" + page + "/" + prefix + "_mail_input_root/mail_input", "aldric@mail.example");
        game.Type("AccountInput_uiwindow/" + page + "/" + prefix + "_password_input_root/password_input", "secret");
        // The game is returned still open, and disposing it is left to the caller's using block.
        return game;
    }

    [Fact]
    public void AnAccountIsCreatedFromTheAccountWindow()
    {
        using (Harness game = OpenAccountInput("create_btn", "regist_page"))
        {
            Assert.Equal("Bind your game to an account to keep it safe.", game.Labels("Account")["account_root/account_desc"]);
            // With only one password typed, the create status stays hidden.
            Assert.False(game.Shows("AccountInput_uiwindow/regist_page/create_btn_tab_group/can_create_tab_status"));
            // The create button shows once the password is typed again too.
            game.Type("AccountInput_uiwindow/regist_page/password_enter_input_root/password_enter_input", "secret");
            Assert.True(game.Shows("AccountInput_uiwindow/regist_page/create_btn_tab_group/can_create_tab_status"));
            game.Tap("AccountInput_uiwindow/regist_page/create_btn_tab_group/can_create_tab_status/create_btn");

            string line = Line(game, "register") + " ";
            Assert.Contains(" key0=aldric@mail.example ", line);
            // key1 has to equal this fixed 32-character hex string rather than the typed password,
            // so the password is sent in transformed form.
            Assert.Contains(" key1=5ebe2294ecd0e0f08eab7690d2a6ee69 ", line);
            // The account window opens again on the account kept.
            game.WaitUntil(() => !game.IsOpen("AccountInput") && game.Labels("Account")["account_root/account_desc"].Contains("aldric@mail.example"));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void AnAccountIsBoundFromTheAccountWindow()
    {
        using (Harness game = OpenAccountInput("bind_btn", "binding_page"))
        {
            game.Tap("AccountInput_uiwindow/binding_page/binding_tab_group/can_binding_tab_status/binding_btn");
            // Binding sends binding_product_check and binding_product, and both carry the typed
            // mail as key0.
            Assert.Contains(" key0=aldric@mail.example ", Line(game, "binding_product_check") + " ");
            Assert.Contains(" key0=aldric@mail.example ", Line(game, "binding_product") + " ");
            game.WaitUntil(() => !game.IsOpen("AccountInput"));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void AnAccountIsLoggedInToFromTheAccountWindow()
    {
        using (Harness game = OpenAccountInput("login_btn", "login_page"))
        {
            game.Tap("AccountInput_uiwindow/login_page/login_tab_group/can_login_tab_status/login_btn");
            string line = Line(game, "login") + " ";
            Assert.Contains(" key0=aldric@mail.example ", line);
            // Login sends the same transformed password as the create test, given the same typed
            // password.
            Assert.Contains(" key1=5ebe2294ecd0e0f08eab7690d2a6ee69 ", line);
            game.WaitUntil(() => !game.IsOpen("AccountInput"));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void AnotherPlayersCityOpensTheirInfoWhoseBlockButtonSendsTheBlock()
    {
        using (Harness game = Start())
        {
            // Brennan's city at (98, 100) on the world map, then its page's profile button.
            OpenTile(game, 98, 100);
            // The tile window fills its city page after it opens, so the test waits for the player
            // name label before tapping the profile button.
            game.WaitUntil(() => game.Labels("WorldmapTile").ContainsKey("player_city_page/detail_info/player_name_desc"));
            game.Tap("WorldmapTile_uiwindow/player_city_page/profile_btn");
            // The profile button sends player_info_get with the other player's id, 20002.
            Assert.Contains("key0=20002", Line(game, "player_info_get"));
            // The info window is only read once its level label exists, meaning the reply for the
            // other player has been applied.
            game.WaitUntil(() => game.IsOpen("PlayerInfo") && game.Labels("PlayerInfo").ContainsKey("basic_info/level_desc"));
            Dictionary<string, string> info = game.Labels("PlayerInfo");
            Assert.Equal("Level 7", info["basic_info/level_desc"]);
            Assert.Equal("40,000", info["info_root/force_count_info/king_force_desc"]);
            Assert.EndsWith("Brennan", info["basic_info/name_desc"]);

            // The footer's other-player tab: Brennan is no friend and not on the black list.
            game.Tap("PlayerInfo_uiwindow/footer_tab_root/other_tab/friend_status/add_friend_btn");
            // Request parses the line into its keys, so key0 is compared exactly here instead of
            // by substring.
            Assert.Equal("20002", Request(game, "chat_friend_invite")["key0"]);
            Assert.True(game.Shows("PlayerInfo_uiwindow/footer_tab_root/other_tab/block_btn"));
            game.Tap("PlayerInfo_uiwindow/footer_tab_root/other_tab/block_btn");
            string line = Line(game, "blackuser_add") + " ";
            Assert.Contains(" key0=20002 ", line);
            Assert.Contains(" key1=Brennan ", line);
            // key0 and key1 are the blocked player's id and name; key2 is checked to be 2.
            Assert.Contains(" key2=2 ", line);
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void TheDeveloperMenuKeepsTheUIDTypedForItsQuickLogin()
    {
        // The menu opens on the first start of the process only (Meau.GAME_RELOAD stays set).
        Meau.GAME_RELOAD = false;
        // Harness.Start is called without table overrides and without Login, so the developer menu
        // is what comes up first.
        using (Harness game = Harness.Start())
        {
            game.WaitUntil(() => game.IsOpen("AMeau"));
            game.Type("AMeau_uiwindow/login_uid_input", "10002");
            game.Tap("AMeau_uiwindow/set_uid_btn");
            // The status label changes once the UID is kept. The wait compares the text exactly as
            // shown.
            game.WaitUntil(() => game.Labels("AMeau")["load_status_info_lb"] == "当前使用UID ：10002");
            // The typed UID is stored in the config, and the quick-login flag is switched on with
            // it.
            Assert.Equal(10002, ConfigUtil.GetIntField(ConfigType.QUICK_LOGIN_KEY));
            Assert.True(ConfigUtil.GetBoolField(ConfigType.USE_QUICK_LOGIN));
            Assert.Empty(game.Exceptions);
        }
    }

    /// <summary>
    /// The logged-in account switched from the account window: the game reloads and the login
    /// opens AccountInput's change page to pick another. Returns the count of inits before.
    /// </summary>
    private static int SwitchAccount(Harness game)
    {
        // Waiting on the UID label requires the logged-in page, which is where change_account_btn
        // is found.
        OpenAccount(game, "current_account_info_root/cur_uid_lb");
        Open(game, "Account_uiwindow/login_page/change_account_btn", "AccountPop");
        // The init lines are counted before the tap, so that a later init from the reload can be
        // told apart from those already sent.
        int inits = game.ServerLines.FindAll(l => l.StartsWith("init ")).Count;
        game.Tap("AccountPop_uiwindow/chose_page/left_btn");
        // After the reload, the login has to open AccountInput and show its change page.
        game.WaitUntil(() => game.IsOpen("AccountInput") && game.Shows("AccountInput_uiwindow/change_page"));
        return inits;
    }

    [Fact]
    public void ASwitchedAccountGoesOnWithANewGame()
    {
        using (Harness game = JobSteps.Start())
        {
            int inits = SwitchAccount(game);
            // The help button opens WebPageHelp. The new-game tap below goes to AccountInput's
            // change page.
            Open(game, "AccountInput_uiwindow/change_page/help_btn", "WebPageHelp");
            game.Tap("AccountInput_uiwindow/change_page/new_game_btn");
            // Because the count was taken before the switch, this wait ends only when an init
            // arrives after the tap.
            game.WaitUntil(() => game.ServerLines.FindAll(l => l.StartsWith("init ")).Count > inits);
            // The newest init line has to carry key4=1. The trailing space lets the pair match
            // even when it ends the line.
            Assert.Contains(" key4=1", game.ServerLines.FindLast(l => l.StartsWith("init ")) + " ");
            // The wait needs login to be over, Main to be open and AccountInput to be closed, all
            // together.
            game.WaitUntil(() => DataManager.LoginOver && game.IsOpen("Main") && !game.IsOpen("AccountInput"));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void ASwitchedAccountLogsInToTheAccountTyped()
    {
        using (Harness game = JobSteps.Start())
        {
            int inits = SwitchAccount(game);
            game.Type("AccountInput_uiwindow/change_page/change_mail_input_root/mail_input", "brenna@mail.example");
            game.Type("AccountInput_uiwindow/change_page/change_password_input_root/password_input", "secret");
            game.Tap("AccountInput_uiwindow/change_page/change_login_tab_group/can_change_tab_status/change_login_btn");
            // The change page sends login with the newly typed mail as key0.
            Assert.Contains(" key0=brenna@mail.example ", Line(game, "login") + " ");
            // A new init after the login shows the game reloaded for the account typed.
            game.WaitUntil(() => game.ServerLines.FindAll(l => l.StartsWith("init ")).Count > inits);
            game.WaitUntil(() => DataManager.LoginOver && game.IsOpen("Main") && !game.IsOpen("AccountInput"));
            Assert.Empty(game.Exceptions);
        }
    }
}
