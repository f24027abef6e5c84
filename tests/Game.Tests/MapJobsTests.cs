using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Xunit;

// The map's windows as the program opens them: the world map from the main city's world button
// (its tiles from the server's svr_map_new, the answer to map_get), a tile's popup from a tap on
// its block, and the town again from the world map.
public class MapJobsTests
{
	// Logs in and opens the world map with the world button of the main city's bar.
	static Harness WorldMap()
	{
		Harness game = Harness.Start();
		game.Login();
		game.Tap("MainMetro_uiwindow/world_map_btn");
		game.WaitUntil(() => SceneManager.GetCurScene() == "WorldMap" && MapModel.GetTile(1000100).m_is_valid);
		return game;
	}

	// A tap on the tile's block, as its block control broadcasts it; waits for the popup.
	static Dictionary<string, string> TapTile(Harness game, int x, int y, string plugin)
	{
		Hashtable map = new Hashtable();
		map.Add("block", game.Find("WorldMap_scene/world_map_panel/world_map/" + x + "," + y));
		game.Send("WorldMap", "action_block_click", map);
		game.WaitUntil(() => game.IsOpen(plugin) && game.Labels(plugin).Count > 0);
		return game.Labels(plugin);
	}

	static string Text(Harness game, string path)
	{
		return game.Find(path).GetComponent<UILabel>().text;
	}

	[Fact]
	public void TheWorldButtonOpensTheWorldMapWithTheTilesAroundTheCity()
	{
		using (Harness game = WorldMap())
		{
			// map_get key0..key3: the rectangle around the city at (100, 100); key4: the server.
			string line = game.ServerLines.First(l => l.StartsWith("map_get "));
			Dictionary<string, int> keys = line.Split(' ').Skip(1).ToDictionary(p => p.Split('=')[0], p => int.Parse(p.Split('=')[1]));
			Assert.True(keys["key0"] < 100 && keys["key2"] > 100 && keys["key1"] < 100 && keys["key3"] > 100, line);
			Assert.Equal(1, keys["key4"]);
			Assert.True(game.Shows("WorldMap_scene/world_map_panel/world_map/100,100"));
			Assert.Equal("Brennan", MapModel.GetTile(980100).m_owner_name);
			Assert.Empty(game.Exceptions);
		}
	}

	[Fact]
	public void TheOwnCityTileShowsTheCityNameLocationAndPower()
	{
		using (Harness game = WorldMap())
		{
			Dictionary<string, string> labels = TapTile(game, 100, 100, "WorldmapTile");
			Assert.EndsWith("Aldric", labels["player_city_page/detail_info/player_name_desc"]);
			Assert.Equal("Lv.5 Aldric's Keep", labels["player_city_page/detail_info/city_name_desc"]);
			Assert.Equal("#1 X:100 Y:100", labels["player_city_page/detail_info/city_location_desc"]);
			Assert.Equal("Power: 15,230", labels["player_city_page/detail_info/force_num_desc"]);
			Assert.Empty(game.Exceptions);
		}
	}

	[Fact]
	public void AResourceTileShowsItsKindLevelAndSupply()
	{
		using (Harness game = WorldMap())
		{
			Dictionary<string, string> labels = TapTile(game, 101, 101, "WorldmapTile");
			Assert.Equal("Lv.3 Lumber Camp", labels["resource_station_page/resource_name_desc"]);
			Assert.Equal("#1 X:101 Y:101", labels["resource_station_page/location_desc"]);
			// The supply left on it (svr_map_new, basic 19).
			Assert.Equal("60,000", labels["resource_station_page/resource_header_status/empty_resource_status/supply_num_desc"]);
			Assert.Empty(game.Exceptions);
		}
	}

	[Fact]
	public void AMonsterTileOpensTheMonsterPopupWithItsNameAndHealth()
	{
		using (Harness game = WorldMap())
		{
			Dictionary<string, string> labels = TapTile(game, 102, 100, "MapMonster");
			Assert.Equal("Goblin Raider Lv.4", labels["monster_page/monster_info/monster_name_desc"]);
			Assert.Equal("#1 X:102 Y:100", labels["monster_page/monster_info/monster_location_desc"]);
			Assert.Equal("80.00%", labels["monster_page/monster_info/monster_hp_progress_bar/monster_hp_value_desc"]);
			game.Tap("MapMonster_uiwindow/monster_page/book_mark_btn");
			game.WaitUntil(() => game.IsOpen("BookmarkRename"));
			Assert.Equal("Goblin Raider Lv.4", game.Labels("BookmarkRename")["input_lb"]);
			Assert.Empty(game.Exceptions);
		}
	}

	[Fact]
	public void ABattlefieldTileOpensTheNestPopup()
	{
		using (Harness game = WorldMap())
		{
			TapTile(game, 103, 101, "MapNest");
			// The page's state tab hides its siblings: without the prefab they stand beside the
			// name labels, so these are read whether shown or not.
			Assert.Equal("Lv.2 Battlefield", Text(game, "MapNest_uiwindow/nest_page/city_name_desc"));
			Assert.Equal("#1 X:103 Y:101", Text(game, "MapNest_uiwindow/nest_page/city_location_desc"));
			Assert.Empty(game.Exceptions);
		}
	}

	[Fact]
	public void TheTownButtonGoesBackFromTheWorldMapToTheTown()
	{
		using (Harness game = WorldMap())
		{
			game.Tap("MainMetro_uiwindow/main_scene_btn");
			game.WaitUntil(() => SceneManager.GetCurScene() == "FreeMap");
			game.WaitUntil(() => game.Shows("FreeMap_scene/map_obj_root/480048_d_place/level/level-5"));
			Assert.Empty(game.Exceptions);
		}
	}
}
