using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

// The map's windows as the program opens them: the world map from the main city's world button
// (its tiles from the server's svr_map_new, the answer to map_get), a tile's popup from a tap on
// its block, and the town again from the world map. The dragon's windows: the unlock popup that
// the login's flag pops, the skill trees of a combat plan, the trial of the trial altar.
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

	// A tap on the tile's block (its prefab's MapBlockControl takes it); waits for the popup.
	static Dictionary<string, string> TapTile(Harness game, int x, int y, string plugin)
	{
		game.Tap("WorldMap_scene/world_map_panel/world_map/" + x + "," + y);
		game.WaitUntil(() => game.IsOpen(plugin) && game.Labels(plugin).Count > 0);
		return game.Labels(plugin);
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

			// A collect reward, its params as a dragon attack's rewards send them (WorldMapArrow),
			// of type 2 sends each reward into a collect effect; the first one with its sound.
			List<bool> sounds = new List<bool>();
			MsgManager.AddListener("Effect:action_collect_effect", (Hashtable effect) => sounds.Add(effect.ContainsKey("play_sound")));
			Hashtable collect = new Hashtable();
			collect.Add("anim_type", 2);
			collect.Add("start_screen_pos", new UnityEngine.Vector3(640f, 360f, 0f));
			collect.Add("reward_list", new List<DragonAttackReward> { new DragonAttackReward { m_reward = new Reward { m_type = 1, m_id = 1, m_num = 100 } }, new DragonAttackReward { m_reward = new Reward { m_type = 1, m_id = 2, m_num = 100 } } });
			game.Send("WorldMap", "action_play_collect_reward", collect);
			game.WaitUntil(() => sounds.Count == 2);
			Assert.Equal(new[] { true, false }, sounds);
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
			Assert.Equal("Goblin Raider Lv.4", game.Labels("BookmarkRename")["input_bar/input_lb"]);
			Assert.Empty(game.Exceptions);
		}
	}

	[Fact]
	public void ABattlefieldTileOpensTheNestPopup()
	{
		using (Harness game = WorldMap())
		{
			Dictionary<string, string> labels = TapTile(game, 103, 101, "MapNest");
			Assert.Equal("Lv.2 Battlefield", labels["nest_page/city_name_desc"]);
			Assert.Equal("#1 X:103 Y:101", labels["nest_page/city_location_desc"]);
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

	// The params of the server's count-th line of the command (waits for it).
	static Dictionary<string, string> Keys(Harness game, string command, int count)
	{
		game.WaitUntil(() => game.ServerLines.Count(l => l.StartsWith(command + " ")) >= count);
		string line = game.ServerLines.Where(l => l.StartsWith(command + " ")).ElementAt(count - 1);
		return line.Split(' ').Skip(1).ToDictionary(p => p.Split('=')[0], p => p.Substring(p.IndexOf('=') + 1));
	}

	// The shipped player's table with one field more.
	static string With(string table, string field, string value)
	{
		string json = File.ReadAllText(Path.Combine(Harness.Root, "stubs", "GameServer", "data", table + ".json"));
		return "{\"" + field + "\": " + value + "," + json.Substring(json.IndexOf('{') + 1);
	}

	[Fact]
	public void TheDragonUnlockFlagPopsTheDragonWindowWhoseButtonsUnlockIt()
	{
		// svr_login's dragon_unlock_flag; svr_player: the server has dragons, the player none yet.
		using (Harness game = Harness.Start(new Dictionary<string, string> { { "svr_login", With("svr_login", "dragon_unlock_flag", "1") } }))
		{
			game.Login();
			game.WaitUntil(() => game.IsOpen("DragonPop") && game.Labels("DragonPop").Count > 0);
			Dictionary<string, string> labels = game.Labels("DragonPop");
			// game_dragon a9: 10,000 gold and 20,000 food over an hour; the city has 12,000 and 45,000.
			string page = "dragon_status_root/can_unlock_dragon_status/";
			Assert.Equal("Dragon Lair", labels["title_desc"]);
			Assert.Equal("12K/10K", labels[page + "resource_req_list/0_d_requirement_item/requirement_item_status/meet_status/item_resource_lb"]);
			Assert.Equal("45K/20K", labels[page + "resource_req_list/1_d_requirement_item/requirement_item_status/meet_status/item_resource_lb"]);
			Assert.Equal("01:00:00", labels[page + "btn_status_root/can_unlock_status/time_lb"]);
			string gems = labels[page + "btn_status_root/instant_unlock_btn/gem_lb"];
			// For resources and time nothing is paid; at once, the gems shown (key1).
			game.Tap("DragonPop_uiwindow/" + page + "btn_status_root/can_unlock_status/unlock_btn");
			Dictionary<string, string> request = Keys(game, "dragon_unlock", 1);
			Assert.Equal(("0", "0"), (request["key0"], request["key1"]));
			game.Tap("DragonPop_uiwindow/" + page + "btn_status_root/instant_unlock_btn");
			request = Keys(game, "dragon_unlock", 2);
			Assert.Equal(("0", gems), (request["key0"], request["key1"]));
			Assert.Empty(game.Exceptions);
		}
	}

	[Fact]
	public void TheCombatPlansSkillButtonOpensTheDragonSkillTreesOfThatPlan()
	{
		using (Harness game = Harness.Start())
		{
			game.Login();
			// The combat plans open from the dragon's lair, which the Lua side draws (absent here):
			// its message. Then plan 1's skill button.
			game.Send("CombatMode", "action_open");
			game.WaitUntil(() => game.IsOpen("CombatMode"));
			game.Tap("CombatMode_uiwindow/mode_page/mode_detail_scroll_view/mode_list_panel/mode_list_root/1_d_mode_list_item/head_toolbar/skill_preset_btn");
			game.WaitUntil(() => game.IsOpen("DragonSkill") && game.Labels("DragonSkill").ContainsKey("skill_point_desc"));
			// svr_buff: 3 dragon skill points (buff 203), 2 monster (205); plan 1 spends none.
			Dictionary<string, string> labels = game.Labels("DragonSkill");
			Assert.Equal("Skill points: 3", labels["skill_point_desc"]);
			Assert.Equal("2", labels["hero_monster_root/num_lb"]);
			Assert.Equal("301:Flame Breath", labels["hero_skill_tree_scroll_view/tech_item_root/0_d_tech_item/tech_name_desc"]);
			Assert.Equal("0/3", labels["hero_skill_tree_scroll_view/tech_item_root/0_d_tech_item/tech_level_desc"]);
			// Scaled Hide asks for a point of Flame Breath first.
			Assert.True(game.Shows("DragonSkill_uiwindow/hero_skill_tree_scroll_view/tech_item_root/1_d_tech_item/lock_status"));
			game.Tap("DragonSkill_uiwindow/monster_skill_tab_btn");
			game.WaitUntil(() => game.Labels("DragonSkill").ContainsKey("hero_monster_skill_tree_scroll_view/tech_item_root/0_d_tech_item/tech_name_desc"));
			Assert.Equal("401:Beast Slayer", game.Labels("DragonSkill")["hero_monster_skill_tree_scroll_view/tech_item_root/0_d_tech_item/tech_name_desc"]);
			// A tapped skill opens its window on the plan's points.
			game.Tap("DragonSkill_uiwindow/hero_monster_skill_tree_scroll_view/tech_item_root/0_d_tech_item");
			game.WaitUntil(() => game.IsOpen("HeroSkillAdd"));
			Assert.Equal("Beast Slayer", game.Labels("HeroSkillAdd")["heroskilladd_right/right_title"]);
			Assert.Equal("2", game.Labels("HeroSkillAdd")["skill_normal_tab/point_desc"]);
			Assert.Empty(game.Exceptions);
		}
	}

	[Fact]
	public void TheDragonTrialShowsTheMonsterAndTheShardsAndItsBackgroundAttacks()
	{
		using (Harness game = Harness.Start())
		{
			game.Login();
			// The trial altar's (building 63) trial button.
			game.Tap("FreeMap_scene/map_obj_root/560048_d_place/scale_root/block_mesh_collider");
			game.WaitUntil(() => game.IsOpen("BuildingBlockPop") && game.Labels("BuildingBlockPop").ContainsValue("Trial"));
			game.Tap("BuildingBlockPop_uiwindow/function_4_root/root_2/function_status/building_function_1_btn");
			game.WaitUntil(() => game.IsOpen("DragonTrial") && game.Labels("DragonTrial").ContainsKey("monster_info_root/monster_hp_progress/desc"));
			// svr_trial: 120 shards; the monster in normal mode, hit once of its 4 rewards;
			// game_basic 132: 10 shards an attack.
			Dictionary<string, string> labels = game.Labels("DragonTrial");
			Assert.Equal("75%", labels["monster_info_root/monster_hp_progress/desc"]);
			Assert.Equal("120", labels["dragon_trial_base_root/dragonshard_own_root/dragonshard_own_desc"]);
			Assert.Equal("10", labels["dragon_trial_base_root/status_root/cant_free_attack_status/attack_cost_desc"]);
			// A tap on the background attacks once more in normal mode (key0), up to 2 (key1),
			// and the reward won flies into the list.
			game.Tap("DragonTrial_uiwindow/trial_bg");
			Dictionary<string, string> request = Keys(game, "trial_attack", 1);
			Assert.Equal(("0", "2"), (request["key0"], request["key1"]));
			game.WaitUntil(() => game.Labels("DragonTrial").Any(l => l.Key.EndsWith("_d_reward_item/reward_num") && l.Value == "*1000"));
			Assert.Empty(game.Exceptions);
		}
	}

	[Fact]
	public void TheWorldButtonChangesTheSceneBehindTheClouds()
	{
		using (Harness game = JobSteps.Start())
		{
			game.Tap("MainMetro_uiwindow/world_map_btn");
			game.WaitUntil(() => game.IsOpen("Cloud"));
			Assert.Equal("FreeMap", SceneManager.GetCurScene());
			game.WaitUntil(() => SceneManager.GetCurScene() == "WorldMap");
			Assert.True(game.IsOpen("Cloud"));
			game.WaitUntil(() => !game.IsOpen("Cloud"));
			Assert.Empty(game.Exceptions);
		}
	}
}
