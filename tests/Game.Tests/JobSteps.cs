using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;

/// <summary>
/// The steps that the parts' job tests share: a start logged in to the main city, a window opened
/// by the program's own way (the forge, a world map tile's popup), and the params of the request
/// that the server printed.
/// </summary>
public static class JobSteps
{
    /// <summary>
    /// The game logged in to the main city, on the shipped tables overlaid by the test's own.
    /// </summary>
    public static Harness Start(params (string name, string json)[] tables)
    {
        Dictionary<string, string> table_dict = new Dictionary<string, string>();
        foreach (var table in tables) table_dict[table.name] = table.json;
        Harness game = Harness.Start(table_dict);
        game.Login();
        return game;
    }

    public static void Open(Harness game, string plugin, Action open)
    {
        open();
        game.WaitUntil(() => game.IsOpen(plugin));
        game.Wait(0.2f);
    }

    /// <summary>
    /// Taps the button and waits for the window it opens.
    /// </summary>
    public static void Open(Harness game, string button, string plugin)
    {
        game.Tap(button);
        game.WaitUntil(() => game.IsOpen(plugin));
    }

    /// <summary>
    /// The forge (540056) opened from its building's popup.
    /// </summary>
    public static void OpenForge(Harness game)
    {
        game.Tap("FreeMap_scene/map_obj_root/540056_d_place/scale_root/block_mesh_collider");
        game.WaitUntil(() => game.IsOpen("BuildingBlockPop"));
        game.Wait(0.6f);
        Open(game, "BuildingBlockPop_uiwindow/function_4_root/root_2/function_status/building_function_1_btn", "Forge");
    }

    /// <summary>
    /// The forge's pack opened by its equipment button, and the Iron Helm's (90001) row tapped for
    /// its detail.
    /// </summary>
    public static void OpenHelmDetail(Harness game)
    {
        OpenForge(game);
        Open(game, "Forge_uiwindow/inventory_grid/equipment_info_root", "ForgePack");
        game.WaitUntil(() => game.Labels("ForgePack").Keys.Any(key => key.Contains("90001_d_equip_pack_item/")));
        string name = game.Labels("ForgePack").Keys.First(key => key.Contains("90001_d_equip_pack_item/"));
        game.Tap("ForgePack_uiwindow/" + name.Substring(0, name.IndexOf("/has_equip_status")));
    }

    /// <summary>
    /// Opens the world map by the main city's world button (or closes the tile popup that shows),
    /// taps the tile at (x, y) and waits for its popup.
    /// </summary>
    public static void OpenTile(Harness game, int x, int y)
    {
        if (SceneManager.GetCurScene() != "WorldMap")
        {
            game.Tap("MainMetro_uiwindow/world_map_btn");
            game.WaitUntil(() => SceneManager.GetCurScene() == "WorldMap" && MapModel.GetTile(1000100).m_is_valid);
        }
        if (game.IsOpen("WorldmapTile"))
        {
            game.Tap("WorldmapTile_uiwindow/close_btn");
            game.WaitUntil(() => !game.IsOpen("WorldmapTile"));
        }
        Open(game, "WorldmapTile", () => game.Tap("WorldMap_scene/world_map_panel/world_map/" + x + "," + y));
    }

    /// <summary>
    /// A rally of 15 minutes on Brennan's city (98,100) with the 200 swordsmen, sent from its tile's
    /// popup; then the Alliance War window opened by Main's rally icon, which the answer shows.
    /// </summary>
    public static void OpenSentRally(Harness game)
    {
        OpenTile(game, 98, 100);
        Open(game, "WorldmapTile_uiwindow/player_city_page/no_capture_dragon_status/unfriend_join_city_status/rally_war_btn", "RallyTime");
        game.Tap("RallyTime_uiwindow/item_list_root/1_d_item/select_box_btn");
        Open(game, "RallyTime_uiwindow/set_btn", "MarchSelect");
        game.Tap("MarchSelect_uiwindow/select_troops_page/quick_select_btn");
        game.WaitUntil(() => game.Labels("MarchSelect")["troops_list_panel/troop_item_list_root/0_d_0_d_item/item_input"] == "200");
        game.Tap("MarchSelect_uiwindow/select_troops_page/next_btn");
        Request(game, "rally_attack");
        game.WaitUntil(() => !game.IsOpen("MarchSelect") && game.Shows("Main_uiwindow/rally_war_btn"));
        Open(game, "Main_uiwindow/rally_war_btn", "RallyWar");
    }

    /// <summary>
    /// The server's last line for the command, once it came.
    /// </summary>
    public static string Line(Harness game, string command)
    {
        game.WaitUntil(() => game.ServerLines.Exists(l => l.StartsWith(command + " ")));
        return game.ServerLines.FindLast(l => l.StartsWith(command + " "));
    }

    /// <summary>
    /// Whether the server printed the command with each of the key=value pairs.
    /// </summary>
    public static bool Sent(Harness game, string command, params string[] pairs)
    {
        return game.ServerLines.Exists(line => line.Split(' ')[0] == command
            && Array.TrueForAll(pairs, pair => (line + " ").Contains(" " + pair + " ")));
    }

    /// <summary>
    /// The params of the server's last line for that command ("key0" to its value), once the
    /// request has reached it.
    /// </summary>
    public static Dictionary<string, string> Request(Harness game, string command)
    {
        game.WaitUntil(() => game.ServerLines.Any(l => l.StartsWith(command + " ") || l == command));
        string line = game.ServerLines.Last(l => l.StartsWith(command + " ") || l == command);
        return line.Split(' ').Skip(1).Select(p => p.Split('=', 2)).ToDictionary(p => p[0], p => p[1]);
    }

    /// <summary>
    /// A shipped table with a change, as a test's own table.
    /// </summary>
    public static (string, string) Shipped(string table, Action<JsonNode> change)
    {
        JsonNode node = JsonNode.Parse(File.ReadAllText(Path.Combine(Harness.Root, "stubs", "GameServer", "data", table + ".json")));
        change(node);
        return (table, node.ToJsonString());
    }

    /// <summary>
    /// Whether the window shows a label whose path holds part.
    /// </summary>
    public static bool ShowsLabel(Harness game, string plugin, string part)
    {
        return game.Labels(plugin).Keys.Any(key => key.Contains(part));
    }

    /// <summary>
    /// The paths of the window's shown objects, as `screen` prints them.
    /// </summary>
    public static List<string> Shown(Harness game, string plugin)
    {
        List<string> paths = new List<string>();
        void Walk(UnityEngine.Transform trans, string path)
        {
            for (int i = 0; i < trans.childCount; i++)
            {
                UnityEngine.Transform child = trans.GetChild(i);
                if (child.gameObject.activeSelf && !Harness.Flat(child))
                {
                    paths.Add(path + child.name);
                    Walk(child, path + child.name + "/");
                }
            }
        }
        Walk(game.Find(plugin + "_uiwindow").transform, string.Empty);
        return paths;
    }

    /// <summary>
    /// Whether an object of that name is shown anywhere in the window.
    /// </summary>
    public static bool ShowsNamed(Harness game, string plugin, string name)
    {
        return Shown(game, plugin).Exists(path => path == name || path.EndsWith("/" + name));
    }

    /// <summary>
    /// Opens the Alliance window by the main city's button (see AllianceDrawnAgain).
    /// </summary>
    public static void OpenAlliance(Harness game)
    {
        AllianceDrawnAgain(game, () => Open(game, "Alliance", () => game.Tap("MainMetro_uiwindow/main_alliance_btn")));
    }

    /// <summary>
    /// Taps the back button of an Alliance page, which opens the window again (see AllianceDrawnAgain).
    /// </summary>
    public static void AllianceBack(Harness game, string page)
    {
        AllianceDrawnAgain(game, () => game.Tap("Alliance_uiwindow/" + page + "/" + page + "_back_btn"));
    }

    /// <summary>
    /// The Alliance window's opening draws the alliance, then again as login_get reloads it, which
    /// shows the main page again: once by the table's update and once by the opening itself, a
    /// frame or so later (AllianceCtl.action_open). The server's alliance gets one more power, so
    /// the wait ends on the reload's drawing, and a second of game time more takes the opening's.
    /// </summary>
    static void AllianceDrawnAgain(Harness game, Action open)
    {
        JsonNode alliance = JsonNode.Parse(File.ReadAllText(Path.Combine(game.DataDir, "svr_alliance.json")));
        long force = (long)alliance["force"] + 1;
        alliance["force"] = force;
        game.SetTable("svr_alliance", alliance.ToJsonString());
        open();
        game.WaitUntil(() => game.Labels("Alliance").GetValueOrDefault("alliance_main_page/alliance_force_lb") == Util.LongValueToCommaString(force));
        game.Wait(1f);
    }
}
