/*
 * Checks the city's windows end to end from a fresh program. Each test starts a Harness, either
 * with Harness.Start and then Login or with JobSteps.Start, and may replace one server table with
 * an action list it builds. It then taps town buildings, popup buttons or main-window buttons and
 * asserts on labels, on which parts show, and on the request lines sent to the stub server.
 * TapBuilding and OpenFunction hold the tap sequence that reaches a building's window. Action
 * formats one entry of an action list, so tests can place timed upgrades and incoming attacks
 * relative to the current clock.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

// The city's windows from the program's start, opened as a player opens them: a building of the
// town tapped at its place (FreeMap), then a button of its popup; the main city's buttons. The
// values are the shipped tables' (stubs/GameServer/data: svr_city_list, game_building, svr_buff,
// game_item, svr_bag, doc_label).
public class CityJobsTests
{
    /// <summary>
    /// Positions on the town map, used to build each place's path; OpenFunction also compares a
    /// position with CASTLE to pick the popup's layout.
    /// </summary>
    const int CASTLE = 480048;  // castle, level 5
    const int FARM = 420056;    // farm, level 3
    const int HOUSE = 520044;   // house, level 2
    const int HOTEL = 440044;   // hotel, level 1
    const int TOWER = 560056;   // watchtower, level 1

    /// <summary>
    /// Taps the building at pos as a player does (its collider under scale_root, where the place's
    /// prefab holds it) and waits for its popup.
    /// </summary>
    static void TapBuilding(Harness game, int pos)
    {
        // The place's name is the position followed by "_d_place", for example 420056_d_place for
        // the farm.
        game.Tap("FreeMap_scene/map_obj_root/" + pos + "_d_place/scale_root/block_mesh_collider");
        game.WaitUntil(() => game.IsOpen("BuildingBlockPop"));
    }

    /// <summary>
    /// The building's first function button (the slot after the upgrade button; the castle has a
    /// second, its skins), then its window.
    /// </summary>
    static Dictionary<string, string> OpenFunction(Harness game, int pos, string plugin)
    {
        TapBuilding(game, pos);
        // A fixed wait lets the popup's buttons settle before one is tapped.
        game.Wait(0.6f);
        // The castle's popup has five slots (function_5_root) and the other buildings' have four,
        // but the first function button sits in root_2 in both; for FARM the tap goes to
        // function_4_root/root_2/function_status/building_function_1_btn.
        game.Tap("BuildingBlockPop_uiwindow/function_" + (pos == CASTLE ? 5 : 4) + "_root/root_2/function_status/building_function_1_btn");
        // Also waits for the popup to close, so the labels read next come from the function's
        // window alone.
        game.WaitUntil(() => game.IsOpen(plugin) && !game.IsOpen("BuildingBlockPop"));
        game.Wait(0.5f);
        // Returns the window's labels, keyed by path relative to the window, read once after a 0.5
        // s settle.
        return game.Labels(plugin);
    }

    /// <summary>
    /// One action of an action list (ActionModel.ParseActionDetail's layout): id, source user, city
    /// and alliance, target city, begin and end (unix seconds), action type, category, its
    /// source's name and its param.
    /// </summary>
    static string Action(long id, long user, long city, int alliance, long target_city, long begin, long end, int type, int category, string name, string param)
    {
        // Joins the basic array as comma-separated numbers: id, user, city, alliance, a 0, the
        // target city, a 0, begin, the duration end − begin, end, the type, then fixed flags with
        // the category among them. For example, begin now − 60 and end now + 540 put 600 into the
        // duration slot.
        string basic = id + "," + user + "," + city + "," + alliance + ",0," + target_city + ",0," + begin + "," + (end - begin) + "," + end + "," + type + ",0,0,0,0,1,0,1," + category + ",1,1,1,1";
        // Wraps the entry as a one-entry JSON object keyed by the id; name and param are inserted
        // as they are, so name must hold no quote and param must already be valid JSON.
        return "{\"" + id + "\":{\"basic\":[" + basic + "],\"name_info\":{\"source\":[\"" + name + "\",\"\",\"\",\"\"],\"target\":[\"\",\"\",\"\",\"\"]},\"param\":" + param + "}}";
    }

    [Fact]
    public void TappingABuildingPopsItsUpgradeAndFunctionButtons()
    {
        using (Harness game = Harness.Start())
        {
            // Tests started with Harness.Start log in explicitly before touching the town.
            game.Login();
            TapBuilding(game, FARM);
            game.Wait(0.6f);
            Dictionary<string, string> pop = game.Labels("BuildingBlockPop");
            // Slot root_1 holds the upgrade button and root_2 the first function, which is the
            // slot OpenFunction taps.
            Assert.Equal("Upgrade", pop["function_4_root/root_1/function_status"]);
            Assert.Equal("Production", pop["function_4_root/root_2/function_status"]);
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void TheFarmShowsItsProduction()
    {
        using (Harness game = Harness.Start())
        {
            game.Login();
            Dictionary<string, string> farm = OpenFunction(game, FARM, "ResourceBuild");
            Assert.Equal("Lv.3 Farm", farm["building_info_root/building_name_desc"]);
            Assert.Equal("300/h", farm["self_pro_lb"]);       // game_building 11, level 3: buff 87
            Assert.Equal("1,200/h", farm["total_pro_lb"]);    // svr_city_list production of food
            Assert.Equal("100,000", farm["total_cap_lb"]);
            Assert.Equal("Total Food production", farm["total_pro_title"]);
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void TheHouseShowsItsGoldBonus()
    {
        using (Harness game = Harness.Start())
        {
            game.Login();
            Dictionary<string, string> house = OpenFunction(game, HOUSE, "House");
            Assert.Equal("Lv.2 House", house["building_info_root/building_name_desc"]);
            Assert.Equal("+100", house["income_item_lb"]);    // game_building 4, level 2: buff 86
            Assert.Equal("+100", house["overall_item_lb"]);   // svr_buff 86
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void TheHotelShowsTheSpeedBonuses()
    {
        using (Harness game = Harness.Start())
        {
            game.Login();
            Dictionary<string, string> hotel = OpenFunction(game, HOTEL, "Hotel");
            Assert.Equal("Lv.1 Tavern", hotel["building_info_root/building_name_desc"]);
            Assert.Equal("+15%", hotel["march_speed_rate/desc"]);       // svr_buff 185: 1500
            Assert.Equal("+10%", hotel["reinforce_speed_rate/desc"]);   // svr_buff 66: 1000
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void TheCastleShowsTheCityOverview()
    {
        using (Harness game = Harness.Start())
        {
            game.Login();
            Dictionary<string, string> castle = OpenFunction(game, CASTLE, "Castle");
            Assert.Equal("Lv.5 Castle", castle["building_info_root/building_name_desc"]);
            Assert.Equal("Aldric's Keep", castle["city_name_lb"]);
            Assert.Equal("300", castle["troops_num_lb"]);
            Assert.Equal("0/5", castle["unlock_space_lb"]);   // svr_buff 109
            Assert.Equal("1,200/h", castle["production_root/1_d_production_detail/production_lb"]);
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void TheWatchtowerOpensFromTheMainCitysAttackButtonWithTheIncomingAttack()
    {
        // svr_p_action_list: a player of another alliance (77) attacking the city (type 12).
        long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        // Begun a minute ago and ending nine minutes ahead, the attack is in flight during the
        // whole test; its target is the city id that the player's own actions use.
        string attack = Action(7001, 20002, 2000200, 77, 1000100, now - 60, now + 540, 12, 3, "Brand", "{\"troop\":[100,0],\"battle_buff\":[],\"resource\":[]}");
        // Only svr_p_action_list is replaced; every other table is served as shipped.
        using (Harness game = Harness.Start(new Dictionary<string, string> { { "svr_p_action_list", attack } }))
        {
            game.Login();
            game.Tap("Main_uiwindow/attack_btn");
            game.WaitUntil(() => game.IsOpen("GuardTower"));
            game.Wait(0.5f);
            Dictionary<string, string> tower = game.Labels("GuardTower");
            Assert.Equal("Lv.1 Watchtower", tower["building_info_root/building_name_desc"]);
            // The group button counts the single incoming entry.
            Assert.Equal("1", tower["incoming_attack_group_btn/num_lb"]);
            // The row's name starts with the action's id 7001, and its name label comes from the
            // entry's source name.
            Assert.Equal("Brand", tower["page_tab_root/incoming_attack_page/incoming_attack_list_panel/incoming_attack_list_root/7001_d_incoming_attack_list_item/name_lb"]);
            Assert.Equal("200,200", tower["page_tab_root/incoming_attack_page/incoming_attack_list_panel/incoming_attack_list_root/7001_d_incoming_attack_list_item/item_from_xy_desc"]);
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void TheResourceWindowShowsTheStockAndUsesAnItem()
    {
        using (Harness game = Harness.Start())
        {
            game.Login();
            // Each resource's item on Main carries its resource id before "_d_"; 1 is food here.
            game.Tap("Main_uiwindow/1_d_resouce_item");   // food
            game.WaitUntil(() => game.IsOpen("Resource"));
            game.Wait(0.5f);
            Dictionary<string, string> res = game.Labels("Resource");
            // Tab labels shorten large stocks with K; the food tab is selected and gold is not, so
            // their labels sit under different backgrounds.
            Assert.Equal("45K", res["btn_group/food_tab/tab_selected_bg/Label"]);
            Assert.Equal("12K", res["btn_group/gold_tab/tab_unselect_bg/Label"]);
            // The food item of game_item (300, 50 gems), 3 of it in svr_bag.
            const string ROW = "resource_list_root/300_d_50_d_item/";
            // The three labels are compared as one tuple, so a mismatch shows all three at once.
            Assert.Equal(("300-1,000 Food", "Gives 1,000 food.", "Owned: 3"), (res[ROW + "title_lb"], res[ROW + "resource_desc"], res[ROW + "own_desc"]));
            game.Tap("Resource_uiwindow/" + ROW + "status_root/use_status/use_btn");
            // ServerLines records the request lines sent to the stub server; the trailing space in
            // "item_use " keeps longer command names from matching, and the line found must carry
            // item 300 in key0.
            game.WaitUntil(() => game.ServerLines.Exists(l => l.StartsWith("item_use ")));
            Assert.Contains("key0=300", game.ServerLines.Find(l => l.StartsWith("item_use ")));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void TheMainBarOpensTheQuestsMailAndMoreWindows()
    {
        using (Harness game = Harness.Start())
        {
            game.Login();
            // Each pair is a MainMetro button and the window it opens; no window is closed between
            // taps, so each tap is made with the previous window still open.
            foreach (string[] button in new[] { new[] { "main_quests_btn", "Quest" }, new[] { "main_mail_btn", "Mail" }, new[] { "main_more_btn", "More" } })
            {
                game.Tap("MainMetro_uiwindow/" + button[0]);
                game.WaitUntil(() => game.IsOpen(button[1]));
            }
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void TheMainQueueShowsAFinishedUpgradeWhoseFreeButtonSendsItsRequest()
    {
        // svr_action_list: the farm's upgrade to level 4 (action type 1, category 1), ended a
        // second ago, so it offers the free finish.
        long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        // Ending one second in the past (now − 1), the upgrade is already finished when the game
        // starts; param names the farm's position, building id 11 and target level 4.
        string actions = Action(9001, 10001, 1000100, 0, 1000100, now - 120, now - 1, 1, 1, "", "{\"pos\":" + FARM + ",\"id\":11,\"target_lv\":4}");
        using (Harness game = Harness.Start(new Dictionary<string, string> { { "svr_action_list", actions } }))
        {
            game.Login();
            string row = "Main_uiwindow/action_queue_root/action_list_root/9001_d_queue_item";
            // The free_type part shows only once the queue item has been laid out as finished.
            game.WaitUntil(() => game.Shows(row + "/free_type"));
            // The build task button counts this one action.
            Assert.Equal("1", game.Labels("Main")["action_queue_root/task_build_btn/num_lb"]);
            game.Tap(row + "/free_type");
            // Matched by prefix as with item_use; the line found must carry the action id 9001 in
            // key0.
            game.WaitUntil(() => game.ServerLines.Exists(l => l.StartsWith("free_speed_up ")));
            Assert.Contains("key0=9001", game.ServerLines.Find(l => l.StartsWith("free_speed_up ")));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void TheDataRefreshAsksForTheBaseDataEveryMinute()
    {
        using (Harness game = Harness.Start())
        {
            game.Login();
            // Counts the refresh lines seen so far, then after 61 s, just over a minute, waits for
            // more than that count; comparing counts rather than presence keeps lines sent at
            // login from passing the test.
            int count = game.ServerLines.FindAll(l => l == "login_get key0=datarefresh 213").Count;
            game.Wait(61f);
            game.WaitUntil(() => game.ServerLines.FindAll(l => l == "login_get key0=datarefresh 213").Count > count);
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void TheMainBarShowsTheUnreadMailAndQuestCountsAndMarksTheOpenMenu()
    {
        using (Harness game = Harness.Start())
        {
            game.Login();
            // svr_stat: 2 unread mails and 1 unread report; svr_time_quest_idx: 1 quest to start.
            game.WaitUntil(() => game.Labels("MainMetro").ContainsKey("main_mail_btn/num_tip/num_lb"));
            Dictionary<string, string> bar = game.Labels("MainMetro");
            // 3 is the sum of the 2 unread mails and the 1 unread report.
            Assert.Equal("3", bar["main_mail_btn/num_tip/num_lb"]);
            Assert.Equal("1", bar["main_quests_btn/num_tip/num_lb"]);
            game.Tap("MainMetro_uiwindow/main_mail_btn");
            game.WaitUntil(() => game.IsOpen("Mail"));
            // Opening the mail window marks its bar button with selected_bg.
            game.WaitUntil(() => game.Shows("MainMetro_uiwindow/main_mail_btn/selected_bg"));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void ACollectedGiftFliesAsItsIconsOverTheWindows()
    {
        using (Harness game = Harness.Start())
        {
            game.Login();
            // svr_time_quest_idx's mystery gift: two of item 200 (its icon 8-200), so two icons fly.
            game.Tap("Main_uiwindow/mystery_gift_root");
            game.WaitUntil(() => game.IsOpen("MysteryGift"));
            game.Wait(0.3f);
            game.Tap("MysteryGift_uiwindow/can_collect_tab/can_collect_btn");
            // The first flying icon sits under the Effect window, not under the gift window.
            string icon = "Effect_uiwindow/collect_effect_root/0_d_1_d_collect_effect_item/icon";
            game.WaitUntil(() => game.Shows(icon));
            // UITransform reads the icon name set on the found object's transform; 8-200 is item
            // 200's icon.
            Assert.Equal("8-200", new UITransform(game.Find(icon).transform).icon);
            // The icon hides again when its flight ends, with no further tap.
            game.WaitUntil(() => !game.Shows(icon));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void TheMainQueueCountsDownToTheEnd()
    {
        // svr_action_list: the farm's upgrade to level 4, 10 s to go (within the chat's poll of
        // every 30 s, whose answer sets the clock back to the server's).
        long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        // Ending 10 s ahead, the label must change within the 3 s wait and pass the end within the
        // further 10 s, 13 s in all.
        string actions = Action(9001, 10001, 1000100, 0, 1000100, now - 120, now + 10, 1, 1, "", "{\"pos\":" + FARM + ",\"id\":11,\"target_lv\":4}");
        using (Harness game = JobSteps.Start(("svr_action_list", actions)))
        {
            string time = "action_queue_root/action_list_root/9001_d_queue_item/time_lb";
            game.WaitUntil(() => game.Shows("Main_uiwindow/" + time));
            string before = game.Labels("Main")[time];
            game.Wait(3f);
            // Only the change is checked, not the exact value, since the clock is not fixed.
            Assert.NotEqual(before, game.Labels("Main")[time]);
            game.Wait(10f);
            // Past the end the label holds at 00:00:00.
            Assert.Equal("00:00:00", game.Labels("Main")[time]);
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void ABuffsLastItemUsedShowsNoneOwned()
    {
        using (Harness game = JobSteps.Start())
        {
            JobSteps.Open(game, "Buff", () => game.Tap("Main_uiwindow/buff_info_btn"));
            // The March Queue buff (44), which the War Horn (601, one in svr_bag) grants.
            game.WaitUntil(() => game.Labels("Buff").Keys.Any(k => k.StartsWith("buff_list_page/buff_list_panel/buff_list_root/44_d_")));
            // Split('/')[3] takes the fourth path segment, the row's own name; from
            // buff_list_page/buff_list_panel/buff_list_root/44_d_x/label it takes 44_d_x.
            string name = game.Labels("Buff").Keys.First(k => k.StartsWith("buff_list_page/buff_list_panel/buff_list_root/44_d_")).Split('/')[3];
            game.Tap("Buff_uiwindow/buff_list_page/buff_list_panel/buff_list_root/" + name);
            string own = "buff_detail_page/item_list_panel/item_list_root/601_d_item/own_num_label";
            game.WaitUntil(() => game.Labels("Buff").ContainsKey(own));
            Assert.Equal("Owned: 1", game.Labels("Buff")[own]);

            // The answer to the use carries the bag without it.
            game.SetTable("svr_bag", "{\"item_list\": {\"1\": 1, \"200\": 4, \"300\": 3}}");
            game.Tap("Buff_uiwindow/buff_detail_page/item_list_panel/item_list_root/601_d_item/item_use_status/btn_root/item_use_btn");
            // With none owned, the row switches from its use status to item_buy_status.
            game.WaitUntil(() => game.Shows("Buff_uiwindow/buff_detail_page/item_list_panel/item_list_root/601_d_item/item_buy_status"));
            Assert.Equal("Owned: 0", game.Labels("Buff")[own]);
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void TheWatchtowersAttackRowOpensTheAttacksDetail()
    {
        // svr_p_action_list: Brand of another alliance marching 100 troops on the city (type 25).
        long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        // The same attack as above but of type 25; the detail page's troop count comes from
        // param's troop array, 100.
        string attack = Action(7001, 20002, 2000200, 77, 1000100, now - 60, now + 540, 25, 3, "Brand", "{\"troop\":[100,0],\"battle_buff\":[],\"resource\":[]}");
        using (Harness game = JobSteps.Start(("svr_p_action_list", attack)))
        {
            JobSteps.Open(game, "GuardTower", () => game.Tap("Main_uiwindow/attack_btn"));
            // Tapping the row opens the detail page within the same GuardTower window.
            game.Tap("GuardTower_uiwindow/page_tab_root/incoming_attack_page/incoming_attack_list_panel/incoming_attack_list_root/7001_d_incoming_attack_list_item");
            game.WaitUntil(() => game.Shows("GuardTower_uiwindow/page_tab_root/incoming_attack_detail_page/name_lb"));
            Dictionary<string, string> detail = game.Labels("GuardTower");
            Assert.Equal("Brand", detail["page_tab_root/incoming_attack_detail_page/name_lb"]);
            Assert.Equal("200,200", detail["page_tab_root/incoming_attack_detail_page/from_xy_desc"]);
            Assert.Equal("100,100", detail["page_tab_root/incoming_attack_detail_page/to_xy_desc"]);
            Assert.Equal("100", detail["page_tab_root/incoming_attack_detail_page/troops_num_lb"]);
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void TheCastlesOverviewTabShowsTheCityAsItStandsNow()
    {
        // svr_action_list: the farm's upgrade to level 4, ended, so the main queue offers its free
        // finish.
        long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        string actions = Action(9001, 10001, 1000100, 0, 1000100, now - 120, now - 1, 1, 1, "", "{\"pos\":" + FARM + ",\"id\":11,\"target_lv\":4}");
        using (Harness game = JobSteps.Start(("svr_action_list", actions)))
        {
            // OpenFunction's labels are read before the finish, so this is the shipped production.
            Assert.Equal("1,200/h", OpenFunction(game, CASTLE, "Castle")["production_root/1_d_production_detail/production_lb"]);
            // The finish's answer brings the farm's new food production.
            string city = File.ReadAllText(Path.Combine(game.DataDir, "svr_city_list.json"));
            // Replaces only the food entry's second number, 1200 with 1500, by text match on the
            // shipped file's exact spacing; if that text is absent, Replace changes nothing.
            game.SetTable("svr_city_list", city.Replace("\"1\": [960, 1200,", "\"1\": [960, 1500,"));
            game.Tap("Main_uiwindow/action_queue_root/action_list_root/9001_d_queue_item/free_type");
            JobSteps.Request(game, "free_speed_up");
            // Waits on the resource model itself rather than on a label, so the tab switch below
            // draws from data that is already updated.
            game.WaitUntil(() => ResourceModel.GetResourceListBrief().m_resource_list.Exists(r => r.m_id == (int)RESOURCE_ID.FOOD && r.m_production == 1500));
            // Tapping the overview tab again redraws it from the current model, so it reads
            // 1,500/h.
            game.Tap("Castle_uiwindow/overview_group_btn");
            Assert.Equal("1,500/h", game.Labels("Castle")["production_root/1_d_production_detail/production_lb"]);
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void AnIncomingAttackShowsTheAttackWarning()
    {
        // svr_p_action_list: a player of another alliance (77) attacking the city (type 12), which
        // the watchtower (level 1) sees.
        long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        string attack = Action(7001, 20002, 2000200, 77, 1000100, now - 60, now + 540, 12, 3, "Brand", "{\"troop\":[100,0],\"battle_buff\":[],\"resource\":[]}");
        using (Harness game = JobSteps.Start(("svr_p_action_list", attack)))
        {
            // The warning shows with no tap, from the incoming attack in the start data alone.
            game.WaitUntil(() => game.Shows("Effect_uiwindow/attack_warning_root"));
            Assert.Empty(game.Exceptions);
        }
    }
}
