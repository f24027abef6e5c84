using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;
using static JobSteps;

// The march windows as the program opens them: from a tile's popup on the world map (attack,
// scout, transport, bookmark, rally), from the main city's buttons (marches, bookmarks, alliance
// war) and from the rally field in the town; each sends its request to the server stand-in.
public class MarchJobsTests
{
	// Logs in (with the test's own tables), opens the world map with the world button and taps
	// the tile's block; waits for the popup's page.
	static Harness TileOnWorldMap(int x, int y, string plugin, Dictionary<string, string> tables = null)
	{
		Harness game = Harness.Start(tables);
		game.Login();
		game.Tap("MainMetro_uiwindow/world_map_btn");
		game.WaitUntil(() => SceneManager.GetCurScene() == "WorldMap" && MapModel.GetTile(1000100).m_is_valid);
		game.Tap("WorldMap_scene/world_map_panel/world_map/" + x + "," + y);
		game.WaitUntil(() => game.IsOpen(plugin) && game.Labels(plugin).Count > 0);
		return game;
	}

	// The buttons of a city of another alliance and of an alliance member's city on its popup.
	const string OtherCity = "WorldmapTile_uiwindow/player_city_page/no_capture_dragon_status/unfriend_join_city_status/";
	const string MemberCity = "WorldmapTile_uiwindow/player_city_page/no_capture_dragon_status/member_city_status/";

	// The nest page of an unoccupied nest, as a member of an alliance sees it.
	const string NestPage = "MapNest_uiwindow/nest_page/";
	const string UnoccupiedNest = NestPage + "status_root/unoccupied_status/reward_btn_tab_group/";

	// The troop page's first row and its buttons.
	const string TroopRow = "troops_list_panel/troop_item_list_root/0_d_0_d_item/";
	const string TroopsPage = "MarchSelect_uiwindow/select_troops_page/";

	// The shipped player's table with a field of the test's own.
	static Dictionary<string, string> Player(string field, long value)
	{
		JSONObject player = new JSONObject(File.ReadAllText(Path.Combine(Harness.Root, "stubs", "GameServer", "data", "svr_player.json")));
		player.SetField(field, value);
		return new Dictionary<string, string> { { "svr_player", player.ToString() } };
	}

	[Fact]
	public void TheAttackButtonOfACityChoosesTroopsAndSendsTheMarch()
	{
		using (Harness game = TileOnWorldMap(98, 100, "WorldmapTile"))
		{
			Open(game, OtherCity + "attack_btn", "MarchSelect");
			// The city's 300 swordsmen against the march's limit of 200 (svr_buff_without_dragon).
			Dictionary<string, string> labels = game.Labels("MarchSelect");
			Assert.Equal("Swordsman", labels[TroopRow + "item_name"]);
			Assert.Equal("300", labels[TroopRow + "own_num"]);
			game.Tap(TroopsPage + "quick_select_btn");
			game.WaitUntil(() => game.Labels("MarchSelect")[TroopRow + "item_input"] == "200");
			game.Tap(TroopsPage + "next_btn");
			Dictionary<string, string> keys = Request(game, "march_attack");
			Assert.Equal("980100", keys["key1"]);
			Assert.Equal("200", keys["key3"]);
			Assert.Equal("7", keys["key5"]);
			game.WaitUntil(() => !game.IsOpen("MarchSelect"));
			Assert.Empty(game.Exceptions);
		}
	}

	[Fact]
	public void TheOccupyButtonOfAResourceTileSendsAGatheringMarch()
	{
		using (Harness game = TileOnWorldMap(101, 101, "WorldmapTile"))
		{
			Open(game, "WorldmapTile_uiwindow/resource_station_page/resource_status_root/resource_unoccupied_status/occupy_btn", "MarchSelect");
			game.Tap(TroopsPage + "quick_select_btn");
			game.WaitUntil(() => game.Labels("MarchSelect")[TroopRow + "item_input"] == "200");
			game.Tap(TroopsPage + "next_btn");
			// To the lumber camp (tile type 103) with the 200 swordsmen.
			Dictionary<string, string> keys = Request(game, "march_occupy");
			Assert.Equal("1010101", keys["key1"]);
			Assert.Equal("200", keys["key3"]);
			Assert.Equal("103", keys["key5"]);
			Assert.Empty(game.Exceptions);
		}
	}

	[Fact]
	public void TheScoutButtonShowsTheCostAndSendsTheScouts()
	{
		using (Harness game = TileOnWorldMap(98, 100, "WorldmapTile"))
		{
			Open(game, OtherCity + "scout_btn", "MarchScout");
			// game_scout by the city's level (7).
			Dictionary<string, string> labels = game.Labels("MarchScout");
			Assert.Equal("700", labels["status_root/normal_status/resource_num_desc"]);
			Assert.Equal("#1 X:98 Y:100", labels["id_desc"]);
			game.Tap("MarchScout_uiwindow/scout_btn");
			Dictionary<string, string> keys = Request(game, "march_scout");
			Assert.Equal("980100", keys["key1"]);
			Assert.Equal("700:0:0:0:0", keys["key3"]);
			Assert.Empty(game.Exceptions);
		}

		// Under the player's own peace shield (an item action of buff 45), the instant scout
		// asks to break the peace first and then goes out as an instant scout (key0 1).
		string peace = "{\"9001\": {\"basic\": [9001, 10001, 1000100, 0, 0, 1000100, 0, 0, 4000000000, 4000000000, 11, 0, 0, 0, 0, 1, 0, 1, 1, 1, 1, 1, 1],"
			+ " \"name_info\": {\"source\": [\"\", \"\", \"\", \"\"], \"target\": [\"\", \"\", \"\", \"\"]},"
			+ " \"param\": {\"buffer_id\": 45, \"buffer_num\": 0, \"buffer_time\": 0, \"item_id\": 0}}}";
		string buffs = File.ReadAllText(Path.Combine(Harness.Root, "stubs", "GameServer", "data", "game_buff_func_info.json"));
		buffs = buffs.Replace("{\n", "{\n \"45\": {\"a0\": [45], \"a1\": 0, \"a2\": 1, \"a3\": 0, \"a4\": 0, \"a5\": 0, \"a6\": 0, \"a7\": 0, \"a8\": 0, \"a9\": 1, \"a10\": 0, \"a11\": 0},\n");
		Dictionary<string, string> tables = new Dictionary<string, string> { { "svr_action_list", peace }, { "game_buff_func_info", buffs } };
		using (Harness game = TileOnWorldMap(98, 100, "WorldmapTile", tables))
		{
			Open(game, OtherCity + "scout_btn", "MarchScout");
			Open(game, "MarchScout_uiwindow/scout_instantly_btn", "Error");
			game.Tap("Error_uiwindow/two_button_status/ok_btn");
			Dictionary<string, string> keys = Request(game, "march_scout");
			Assert.Equal("980100", keys["key1"]);
			Assert.Equal("1", keys["key0"]);
			Assert.Empty(game.Exceptions);
		}
	}

	[Fact]
	public void TheTransportButtonSendsTheResourcesChosenWithTheirTax()
	{
		// A member of Brennan's alliance (102, svr_map_new).
		using (Harness game = TileOnWorldMap(98, 100, "WorldmapTile", Player("aid", 102)))
		{
			Open(game, MemberCity + "transport_btn", "TransportSelect");
			Dictionary<string, string> labels = game.Labels("TransportSelect");
			Assert.Equal("Wood", labels["resource_list_root/2_d_item/item_name_desc"]);
			Assert.Equal("0/50K", labels["load_progress_bar/desc"]);
			game.Type("TransportSelect_uiwindow/resource_list_root/2_d_item/item_input", "1000");
			Assert.Equal("1K/50K", game.Labels("TransportSelect")["load_progress_bar/desc"]);
			game.Tap("TransportSelect_uiwindow/transport_btn");
			// 1,000 wood, and 5% of it as the market's tax (svr_buff 83).
			Dictionary<string, string> keys = Request(game, "transport");
			Assert.Equal("980100", keys["key1"]);
			Assert.Equal("0:0:1000:0:0", keys["key2"]);
			Assert.Equal("0:0:50:0:0", keys["key3"]);
			Assert.Empty(game.Exceptions);
		}
	}

	[Fact]
	public void TheBookmarkButtonOfATileSavesItsPlaceUnderItsName()
	{
		using (Harness game = TileOnWorldMap(98, 100, "WorldmapTile"))
		{
			Open(game, "WorldmapTile_uiwindow/player_city_page/book_mark_btn", "BookmarkRename");
			Dictionary<string, string> labels = game.Labels("BookmarkRename");
			Assert.Equal("Brennan", labels["input_bar/input_lb"]);
			Assert.Equal("#1 X:98 Y:100", labels["desc_lb"]);
			// A name of the player's own replaces the owner's.
			game.Type("BookmarkRename_uiwindow/input_bar", "Rival");
			game.Tap("BookmarkRename_uiwindow/confirm_btn");
			Dictionary<string, string> keys = Request(game, "bookmark_add");
			Assert.Equal("980100", keys["key0"]);
			Assert.Equal("Rival", keys["key1"]);
			Assert.Equal("1", keys["key3"]);
			game.WaitUntil(() => !game.IsOpen("BookmarkRename"));
			Assert.Empty(game.Exceptions);
		}
	}

	[Fact]
	public void TheBookmarkListShowsTheBookmarksAndDeletesOne()
	{
		using (Harness game = Harness.Start())
		{
			game.Login();
			Open(game, "Main_uiwindow/bookmark_btn", "Bookmark");
			string item = "bookmark_list_root/1_d_1010101_d_1_d_bookmark_item/";
			game.WaitUntil(() => game.Labels("Bookmark").ContainsKey(item + "normal_item_name"));
			Assert.Equal("Lumber Camp", game.Labels("Bookmark")[item + "normal_item_name"]);
			Assert.Equal("#1 X:101 Y:101", game.Labels("Bookmark")[item + "normal_item_loc"]);
			game.Tap("Bookmark_uiwindow/footer_normal_status/footer_edit_btn");
			game.Tap("Bookmark_uiwindow/" + item.TrimEnd('/'));
			game.Tap("Bookmark_uiwindow/footer_edit_status/footer_delete_btn");
			Dictionary<string, string> keys = Request(game, "bookmark_del");
			Assert.Equal("1010101", keys["key0"]);
			Assert.Equal("1", keys["key1"]);
			Assert.Empty(game.Exceptions);
		}
		// One position bookmarked on servers 1 and 2, and another on server 1: choosing all three
		// deletes each, its server and position paired.
		string rows = "[[1, 1010101, 1, \"Lumber Camp\", 1700000000], [2, 1010102, 1, \"Farm\", 1700000000], [1, 1010102, 1, \"Farm\", 1700000000]]";
		using (Harness game = Harness.Start(new Dictionary<string, string> { { "svr_bookmark_list", rows } }))
		{
			game.Login();
			Open(game, "Main_uiwindow/bookmark_btn", "Bookmark");
			game.WaitUntil(() => game.Labels("Bookmark").ContainsKey("bookmark_list_root/1_d_1010102_d_1_d_bookmark_item/normal_item_name"));
			game.Tap("Bookmark_uiwindow/footer_normal_status/footer_edit_btn");
			foreach (string row in new[] { "1_d_1010101", "2_d_1010102", "1_d_1010102" })
			{
				game.Tap("Bookmark_uiwindow/bookmark_list_root/" + row + "_d_1_d_bookmark_item");
			}
			game.Tap("Bookmark_uiwindow/footer_edit_status/footer_delete_btn");
			Dictionary<string, string> keys = Request(game, "bookmark_del");
			Assert.Equal(("1010101,1010102,1010102", "1,2,1"), (keys["key0"], keys["key1"]));
			Assert.Empty(game.Exceptions);
		}
	}

	[Fact]
	public void TheMarchButtonListsTheMarchesWithTheirTargetAndTroops()
	{
		// One attack march (type 12) of 200 swordsmen to Brennan's Hold.
		Dictionary<string, string> tables = new Dictionary<string, string>();
		tables.Add("svr_action_list", "{\"7001\": {\"basic\": [7001, 10001, 1000100, 0, 20002, 980100, 0, 0, 30, 4000000000, 12, 0, 0, 0, 0, 0, 1, 1, 3, 1, 1, 1, 1],"
			+ " \"name_info\": {\"source\": [\"Aldric\", \"Aldric's Keep\", \"\", \"\"], \"target\": [\"Brennan\", \"Brennan's Hold\", \"\", \"\"]},"
			+ " \"param\": {\"troop\": [200, 0], \"troop_num\": 200, \"target_wild_type\": 7}}}");
		using (Harness game = Harness.Start(tables))
		{
			game.Login();
			Open(game, "Main_uiwindow/main_march_btn", "March");
			string item = "march_list_page/march_list_list_panel/march_list_list_root/7001_d_12_d_march_item/";
			game.WaitUntil(() => game.Labels("March").ContainsKey(item + "march_list_target"));
			Dictionary<string, string> labels = game.Labels("March");
			Assert.Equal("Aldric's Marches", labels["march_list_page_title"]);
			Assert.Equal("Attack", labels[item + "march_list_type"]);
			Assert.Equal("Target: Brennan's Hold", labels[item + "march_list_target"]);
			Assert.Equal("Troops: 200", labels[item + "march_list_troop_num"]);
			Assert.Equal("#1 X:98 Y:100", labels[item + "march_list_location"]);
			Assert.Empty(game.Exceptions);
		}
	}

	[Fact]
	public void TheRallyFieldOfTheTownShowsTheMarchesAndTroopsItAllows()
	{
		using (Harness game = Harness.Start())
		{
			game.Login();
			// The building's collider, two levels below its place as in the prefab.
			Open(game, "FreeMap_scene/map_obj_root/460060_d_place/scale_root/block_mesh_collider", "BuildingBlockPop");
			game.WaitUntil(() => game.Labels("BuildingBlockPop").ContainsValue("Rally"));
			Open(game, "BuildingBlockPop_uiwindow/function_4_root/root_2/function_status/building_function_1_btn", "RallyField");
			Dictionary<string, string> labels = game.Labels("RallyField");
			Assert.Equal("Lv.1 Rally Field", labels["building_info_root/building_name_desc"]);
			// svr_buff 44 (marches) and 48 (troops in a march).
			Assert.Equal("2", labels["march_num_item/desc"]);
			Assert.Equal("200", labels["troops_num_item/desc"]);
			Assert.Empty(game.Exceptions);
		}
	}

	[Fact]
	public void TheMarchNumberButtonOffersTheWarHornAndUsesIt()
	{
		using (Harness game = TileOnWorldMap(103, 101, "MapNest"))
		{
			Open(game, NestPage + "improve_march_num", "MarchEffect");
			string item = "items_list_panel/items_list_root/0_d_601_d_items_list_item/";
			game.WaitUntil(() => game.Labels("MarchEffect").ContainsKey(item + "item_name"));
			Dictionary<string, string> labels = game.Labels("MarchEffect");
			Assert.Equal("601-War Horn", labels[item + "item_name"]);
			Assert.Equal("Own: 1", labels[item + "have_item_status/own_lb"]);
			// The use button stands three levels below its row (the controller reads the row's
			// name from there).
			game.Tap("MarchEffect_uiwindow/" + item + "have_item_status/btn_root/use_btn");
			Assert.Equal("601", Request(game, "item_use")["key0"]);
			Assert.Empty(game.Exceptions);
		}
	}

	[Fact]
	public void TheRallyButtonTakesAPreparationTimeAndSendsTheRally()
	{
		// A member of an alliance (the shipped player is in none).
		using (Harness game = TileOnWorldMap(98, 100, "WorldmapTile", Player("aid", 5)))
		{
			Open(game, OtherCity + "rally_war_btn", "RallyTime");
			// game_rally_war: 5, 15, 30 and 60 minutes.
			Assert.Equal("00:15", game.Labels("RallyTime")["item_list_root/1_d_item/time_desc"]);
			game.Tap("RallyTime_uiwindow/item_list_root/1_d_item/select_box_btn");
			Open(game, "RallyTime_uiwindow/set_btn", "MarchSelect");
			game.Tap(TroopsPage + "quick_select_btn");
			game.WaitUntil(() => game.Labels("MarchSelect")[TroopRow + "item_input"] == "200");
			game.Tap(TroopsPage + "next_btn");
			Dictionary<string, string> keys = Request(game, "rally_attack");
			Assert.Equal("980100", keys["key1"]);
			Assert.Equal("200", keys["key3"]);
			Assert.Equal("900", keys["key4"]);
			Assert.Empty(game.Exceptions);
		}
	}

	[Fact]
	public void TheAllianceWarButtonShowsTheWarAndAsksForItsHistory()
	{
		using (Harness game = Harness.Start())
		{
			game.Login();
			Open(game, "Main_uiwindow/rally_war_btn", "RallyWar");
			Assert.Equal("Alliance War", game.Labels("RallyWar")["war_page/window_top_root/window_title_desc"]);
			game.Tap("RallyWar_uiwindow/history_btn");
			Request(game, "rally_history");
			Assert.Empty(game.Exceptions);
		}
	}

	[Fact]
	public void TheNestsRewardButtonListsItsRewardsButTheFirst()
	{
		// The nest at 103,101 of nest type 1 (basic 54), whose page offers its rewards.
		string map = File.ReadAllText(Path.Combine(Harness.Root, "stubs", "GameServer", "data", "svr_map_new.json"));
		int row = map.IndexOf("\"1030101\"");
		int end = map.IndexOf("]}", row);
		map = map.Substring(0, end) + ", 1" + map.Substring(end);
		using (Harness game = TileOnWorldMap(103, 101, "MapNest", new Dictionary<string, string> { { "svr_map_new", map } }))
		{
			Assert.True(game.Shows(UnoccupiedNest + "reward_btn") && !game.Shows(UnoccupiedNest + "equip_btn"));
			Open(game, UnoccupiedNest + "reward_btn", "NestReward");
			// wild_res: food, then 1,000 gold; the first is the nest's supply.
			game.WaitUntil(() => game.Labels("NestReward").ContainsValue("Gold"));
			Assert.DoesNotContain("Food", game.Labels("NestReward").Values);
			game.Tap("NestReward_uiwindow/ok_btn");
			game.WaitUntil(() => !game.IsOpen("NestReward"));
			Assert.Empty(game.Exceptions);
		}
	}

	[Fact]
	public void TheNestsEquipButtonTellsWhatTheNestYields()
	{
		using (Harness game = TileOnWorldMap(103, 101, "MapNest"))
		{
			Open(game, UnoccupiedNest + "equip_btn", "NestHelp");
			// wild_res: a battlefield yields food first.
			Dictionary<string, string> labels = game.Labels("NestHelp");
			Assert.Equal("Gather at the Battlefield together.", labels["detail_info/prompt_desc"]);
			Assert.Equal("Battlefield yields Food.", labels["detail_info/reward_desc"]);
			Assert.Empty(game.Exceptions);
		}
	}

	[Fact]
	public void TransportShowsEachResourcesStockUnderItsLabel()
	{
		using (Harness game = TileOnWorldMap(98, 100, "WorldmapTile", Player("aid", 102)))
		{
			Open(game, MemberCity + "transport_btn", "TransportSelect");
			// svr_city_list: 12,000 gold, 45,000 food, 30,000 wood, 8,000 stone, 2,000 ore.
			Dictionary<string, string> labels = game.Labels("TransportSelect");
			Assert.Equal("45K", labels["food_info/food_desc"]);
			Assert.Equal("12K", labels["gold_info/gold_desc"]);
			Assert.Empty(game.Exceptions);
		}
	}
}
