using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Color_master;

/// <summary>
/// The world map tiles the client holds. The server answers map_get with the table svr_map_new
/// (and map changes with svr_map_inc_new): "svr_id", "list" (an object keyed by tile id whose
/// tiles hold a "basic" array) and "action" (the marches on the map, keyed by action id, as
/// ActionModel parses them). The "basic" array of a tile is positional:
///  0 tile id, 1 block id, 2 tile type (WILD_NORMAL_TYPE), 3 level, 4 status flags, 5 force,
///  6 player icon id, 7 owner id, 8 owner name, 9 alliance id, 10 alliance tag, 11 tile name,
///  12 alliance name, 13 owner's alliance position, 14 owner VIP level, 15 belong type,
///  16 owner city index, 17 block size, 18 occupy time, 19 supply left, 20 compute time,
///  21 end time, 22 server id, 23 kingdom id, 24 action status, 25 monster hp, 26 monster max hp,
///  27 combo level, 28 age, 29 combo end time, 30 owner VIP end time, 31 city skin id,
///  32 war smoke end time, 33 owner level, 34 protection end time, 35 city tile id,
///  36 war fire end time, 37 province id, 38 magic crystal left, 39 magic crystal rate,
///  40 magic crystal update time, 41 durability, 42 durability time, 43 alliance building id,
///  44 alliance building status, 45 durability status, 46-48 fortress builder alliance id, tag and
///  name, 49-51 occupying alliance id, tag and name, 52 occupier name, 53 last login time, 54 nest
///  type (NEST_TYPE). A city that holds a captured dragon has "captured_dragon" 1 beside "basic".
/// Fortress buff areas come from svr_fortress_pos_list through DataRefreshCtl.
/// </summary>
public class MapModel
{
    /// <summary>
    /// The server whose map the world map shows now.
    /// </summary>
    public static int CurrMapSvrId = 0;

    private static int m_map_svr_id = 0;
    private static string m_svr_theme = string.Empty;

    private static Dictionary<int, MapTileBase> m_tile_dict = new Dictionary<int, MapTileBase>();
    private static Dictionary<int, MapTileBase> m_changed_map_dict = new Dictionary<int, MapTileBase>();
    private static Dictionary<long, ActionDetail> m_map_action_dict = new Dictionary<long, ActionDetail>();

    private static Dictionary<int, AidColorNode> m_fortress_area_dict = new Dictionary<int, AidColorNode>();
    private static Dictionary<int, AidColorNode> m_fortress_area_cache = new Dictionary<int, AidColorNode>();
    private static Dictionary<int, AidColorNode> m_changed_fortress_area_dict = new Dictionary<int, AidColorNode>();

    private static readonly string[] s_roman_numbers = new string[] { "I", "II", "III", "IV", "V", "VI", "VII", "VIII", "IX", "X" };

    public static void Init()
    {
        m_map_svr_id = UserData.GetServerId();
        CurrMapSvrId = m_map_svr_id;
        m_svr_theme = ServerModel.GetMapThemeById(m_map_svr_id);
        ClearCache();
        m_fortress_area_dict.Clear();
        m_fortress_area_cache.Clear();
        m_changed_fortress_area_dict.Clear();
    }

    /// <summary>
    /// Forgets the tiles and marches held, so the map asks for them again.
    /// </summary>
    public static void ClearCache()
    {
        m_tile_dict.Clear();
        m_changed_map_dict.Clear();
        m_map_action_dict.Clear();
    }

    #region server
    public static int GetMapSvrId()
    {
        return m_map_svr_id;
    }

    public static void SetMapSvrId(int svr_id)
    {
        if (svr_id != m_map_svr_id)
        {
            ClearCache();
        }
        m_map_svr_id = svr_id;
    }

    public static bool IsSelfServer()
    {
        return m_map_svr_id == UserData.GetServerId();
    }

    public static bool IsSelfKindom(int sid)
    {
        return ServerModel.IsSelfServer(sid);
    }

    public static bool IsSuperThrone()
    {
        return ServerModel.IsSuperThroneServer(m_map_svr_id);
    }

    public static void SetSvrTheme(int svr_id)
    {
        m_svr_theme = ServerModel.GetMapThemeById(svr_id);
    }

    /// <summary>
    /// The theme of the map shown; empty for the normal look.
    /// </summary>
    public static string GetSvrTheme()
    {
        return m_svr_theme;
    }

    /// <summary>
    /// The atlases a server's map theme draws with; none for the normal look.
    /// </summary>
    public static List<string> GetThemeWorldMapRes(int svr_id)
    {
        List<string> list = new List<string>();
        string theme = ServerModel.GetMapThemeById(svr_id);
        if (!string.IsNullOrEmpty(theme))
        {
            list.Add("world_map_theme_" + theme);
        }
        return list;
    }

    /// <summary>
    /// Turns a coordinate on the server sid into one on the map shown, by the offset of that
    /// server's block among the servers.
    /// </summary>
    public static void CheckAndGetRealCoord(int sid, ref float x, ref float y)
    {
        if (sid == m_map_svr_id || sid <= 0)
        {
            return;
        }
        ServerBrief server = ServerModel.GetTileBySvrId(sid);
        ServerBrief cur_server = ServerModel.GetTileBySvrId(m_map_svr_id);
        if (!server.m_is_valid || !cur_server.m_is_valid)
        {
            return;
        }
        Coord size = ServerModel.GetSvrMapSize();
        x += (server.m_tile_coord.m_x - cur_server.m_tile_coord.m_x) * size.m_x;
        y += (server.m_tile_coord.m_y - cur_server.m_tile_coord.m_y) * size.m_y;
    }
    #endregion

    #region request
    /// <summary>
    /// Asks for the tiles of the rectangle from (x1, y1) to (x2, y2) on the map shown.
    /// </summary>
    public static MdNetParam RequestSyncData(int x1, int y1, int x2, int y2)
    {
        MdNetParam param = new MdNetParam(Const.s_server_url, "map_get", 0);
        param.AddParam("key0", x1);
        param.AddParam("key1", y1);
        param.AddParam("key2", x2);
        param.AddParam("key3", y2);
        param.AddParam("key4", m_map_svr_id);
        return param;
    }

    /// <summary>
    /// Asks for one tile again (after a march to or from it changed).
    /// </summary>
    public static void Fresh(int x, int y)
    {
        NetProtocol.AsyncRequest(RequestSyncData(x, y, x, y));
    }

    public static void Fresh(Coord coord)
    {
        Fresh(coord.m_x, coord.m_y);
    }

    public static void Fresh(int tile_id)
    {
        Fresh(CityModel.IdToCoord(tile_id));
    }
    #endregion

    #region data
    private static long GetLong(JSONObject basic, int index)
    {
        JSONObject value = basic[index];
        return value == null ? 0 : value.l;
    }

    private static int GetInt(JSONObject basic, int index)
    {
        return (int)GetLong(basic, index);
    }

    private static string GetStr(JSONObject basic, int index)
    {
        JSONObject value = basic[index];
        return value == null || value.str == null ? string.Empty : value.str;
    }

    /// <summary>
    /// One tile from its JSON (an object with "basic", see the class comment).
    /// </summary>
    public static MapTileBase ParseMapTileBase(JSONObject tile_json)
    {
        MapTileBase tile = new MapTileBase();
        tile.m_is_valid = false;
        tile.m_tile_name = string.Empty;
        tile.m_tile_desc = string.Empty;
        tile.m_owner_name = string.Empty;
        tile.m_alliance_name = string.Empty;
        tile.m_alliance_nick_name = string.Empty;
        tile.m_player_icon_name = string.Empty;
        tile.m_troop_list = new List<TroopBrief>();
        tile.m_main_title_list = new List<Title>();
        if (!JSONObject.IsValid(tile_json) || !tile_json.HasField("basic"))
        {
            return tile;
        }
        JSONObject basic = tile_json["basic"];
        tile.m_is_valid = true;
        tile.m_tile_id = GetInt(basic, 0);
        tile.m_tile_coord = CityModel.IdToCoord(tile.m_tile_id);
        tile.m_block_id = GetInt(basic, 1);
        tile.m_tile_type = GetInt(basic, 2);
        tile.m_server_type = GetSvrWildTypeByTileType(tile.m_tile_type);
        tile.m_tile_level = GetInt(basic, 3);
        tile.m_wild_base = GetWildBase(tile.m_tile_type, tile.m_tile_level);
        tile.m_status = GetInt(basic, 4);
        tile.m_force = GetLong(basic, 5);
        int icon_id = GetInt(basic, 6);
        tile.m_player_icon_name = icon_id > 0 ? DataUtil.GetIconName(ICON_TYPE.PLAYER, icon_id) : string.Empty;
        tile.m_owner_id = GetInt(basic, 7);
        tile.m_owner_name = GetStr(basic, 8);
        tile.m_alliance_id = GetInt(basic, 9);
        tile.m_alliance_nick_name = GetStr(basic, 10);
        tile.m_tile_name = GetStr(basic, 11);
        tile.m_alliance_name = GetStr(basic, 12);
        tile.m_owner_alliance_pos = GetInt(basic, 13);
        tile.m_owner_vip_level = GetInt(basic, 14);
        tile.m_belong_type = GetInt(basic, 15);
        tile.m_owner_city_idx = GetInt(basic, 16);
        tile.m_block_size = GetInt(basic, 17);
        tile.m_occupy_time = GetLong(basic, 18);
        tile.m_supply_left_num = GetInt(basic, 19);
        tile.m_compute_time = GetLong(basic, 20);
        tile.m_end_time = GetLong(basic, 21);
        tile.m_tile_end_time = tile.m_end_time;
        tile.m_server_id = GetInt(basic, 22);
        tile.m_kindom_id = GetInt(basic, 23);
        tile.m_action_status = GetInt(basic, 24);
        tile.m_monster_cur_hp = GetInt(basic, 25);
        tile.m_monster_total_hp = GetInt(basic, 26);
        tile.m_combo_level = GetInt(basic, 27);
        tile.m_age = GetInt(basic, 28);
        tile.m_combo_end_time = GetLong(basic, 29);
        tile.m_owner_vip_end_time = GetLong(basic, 30);
        tile.m_city_skin_id = GetInt(basic, 31);
        tile.m_war_smoke_end_time = GetLong(basic, 32);
        tile.m_owner_level = GetInt(basic, 33);
        // A protection end past the int range means protection without end.
        tile.m_protect_end_time = (int)Math.Min(GetLong(basic, 34), int.MaxValue);
        tile.m_city_tile_id = GetInt(basic, 35);
        tile.m_war_fire_end_time = GetLong(basic, 36);
        tile.m_province_id = GetInt(basic, 37);
        tile.m_magic_crystal_num_left = GetLong(basic, 38);
        tile.m_magic_crystal_update_rate = GetLong(basic, 39);
        tile.m_magic_crystal_last_update_time = GetLong(basic, 40);
        tile.m_durability_num = GetLong(basic, 41);
        tile.m_durability_calculate_time = GetLong(basic, 42);
        tile.m_alliance_building_id = GetLong(basic, 43);
        tile.m_alliance_building_status = GetLong(basic, 44);
        tile.m_building_durability_status = GetLong(basic, 45);
        tile.m_fortress_build_aid = GetInt(basic, 46);
        tile.m_fortress_build_al_nick_name = GetStr(basic, 47);
        tile.m_fortress_build_al_name = GetStr(basic, 48);
        tile.m_occupy_aid = GetInt(basic, 49);
        tile.m_is_occupy = tile.m_occupy_aid > 0;
        tile.m_occupy_al_nick_name = GetStr(basic, 50);
        tile.m_occupy_al_name = GetStr(basic, 51);
        tile.m_occupy_uname = GetStr(basic, 52);
        tile.m_last_login_time = GetLong(basic, 53);
        tile.m_nest_type = GetInt(basic, 54);
        tile.m_has_capture_dragon = tile_json.HasField("captured_dragon") && tile_json["captured_dragon"].l == 1;
        if (tile.m_city_tile_id == 0)
        {
            tile.m_city_tile_id = tile.m_tile_id;
        }
        tile.m_alliance_relation = AllianceModel.GetAllianceRelation(tile.m_alliance_id);
        UpdateTileBelongType(ref tile);
        UpdateTileNameDesc(ref tile);
        return tile;
    }

    private static void ParseMapJson(JSONObject data, bool clear)
    {
        if (!JSONObject.IsValid(data))
        {
            return;
        }
        if (data.HasField("svr_id"))
        {
            int svr_id = data["svr_id"].n1;
            if (svr_id > 0 && svr_id != m_map_svr_id)
            {
                SetMapSvrId(svr_id);
            }
        }
        if (clear)
        {
            m_map_action_dict.Clear();
        }
        JSONObject list = data["list"];
        if (JSONObject.IsValid(list))
        {
            for (int i = 0; i < list.list_count; i++)
            {
                MapTileBase tile = ParseMapTileBase(list[i]);
                if (tile.m_is_valid)
                {
                    AddBlockCache(tile);
                }
            }
        }
        JSONObject action_list = data["action"];
        if (JSONObject.IsValid(action_list))
        {
            for (int i = 0; i < action_list.list_count; i++)
            {
                ActionDetail action = ActionModel.ParseActionDetail(action_list[i]);
                if (action.m_action_id != ActionDetail.INVALID_ACTION_ID)
                {
                    m_map_action_dict[action.m_action_id] = action;
                }
            }
        }
    }

    /// <summary>
    /// Takes the answer of a map request: its tiles replace those held, and its marches replace
    /// the marches held.
    /// </summary>
    public static void Save(NetParam cache, JSONObject data)
    {
        ParseMapJson(data, true);
    }

    /// <summary>
    /// Takes a change of the map: its tiles and marches are added to those held.
    /// </summary>
    public static void Merge(JSONObject data)
    {
        ParseMapJson(data, false);
    }

    /// <summary>
    /// Holds the tile (in place of one held before) and marks it changed.
    /// </summary>
    public static void AddBlockCache(MapTileBase tile)
    {
        m_tile_dict[tile.m_tile_id] = tile;
        m_changed_map_dict[tile.m_tile_id] = tile;
    }

    public static MapTileBase GetTile(int tile_id)
    {
        MapTileBase tile;
        if (m_tile_dict.TryGetValue(tile_id, out tile))
        {
            return tile;
        }
        // A tile nothing stands on: plain land of the map's own kind.
        tile = new MapTileBase();
        tile.m_tile_id = tile_id;
        tile.m_tile_coord = CityModel.IdToCoord(tile_id);
        tile.m_tile_type = GetTileTypeByPos(tile.m_tile_coord.m_x, tile.m_tile_coord.m_y);
        tile.m_server_type = GetSvrWildTypeByTileType(tile.m_tile_type);
        tile.m_wild_base = GetWildBase(tile.m_tile_type, tile.m_tile_level);
        tile.m_server_id = m_map_svr_id;
        tile.m_belong_type = (int)TILE_BELONG_TYPE.NORMAL;
        tile.m_city_tile_id = tile_id;
        tile.m_is_valid = false;
        tile.m_troop_list = new List<TroopBrief>();
        tile.m_main_title_list = new List<Title>();
        UpdateTileNameDesc(ref tile);
        return tile;
    }

    public static MapTileBase GetTile(Coord coord)
    {
        return GetTile(CityModel.CoordToId(coord));
    }

    public static bool NeedRefreshChangedMapTile()
    {
        return m_changed_map_dict.Count > 0;
    }

    public static Dictionary<int, MapTileBase> GetChangedMapDict()
    {
        return m_changed_map_dict;
    }

    public static void ClearChangedMapDict()
    {
        m_changed_map_dict.Clear();
    }

    /// <summary>
    /// Whether what a tile shows differs between the two.
    /// </summary>
    public static bool IsMapTileChange(MapTileBase new_tile, MapTileBase old_tile)
    {
        return new_tile.m_tile_id != old_tile.m_tile_id
            || new_tile.m_tile_type != old_tile.m_tile_type
            || new_tile.m_tile_level != old_tile.m_tile_level
            || new_tile.m_status != old_tile.m_status
            || new_tile.m_owner_id != old_tile.m_owner_id
            || new_tile.m_owner_name != old_tile.m_owner_name
            || new_tile.m_alliance_id != old_tile.m_alliance_id
            || new_tile.m_alliance_nick_name != old_tile.m_alliance_nick_name
            || new_tile.m_belong_type != old_tile.m_belong_type
            || new_tile.m_protect_end_time != old_tile.m_protect_end_time
            || new_tile.m_end_time != old_tile.m_end_time
            || new_tile.m_action_status != old_tile.m_action_status
            || new_tile.m_city_skin_id != old_tile.m_city_skin_id
            || new_tile.m_war_fire_end_time != old_tile.m_war_fire_end_time
            || new_tile.m_war_smoke_end_time != old_tile.m_war_smoke_end_time
            || new_tile.m_alliance_building_status != old_tile.m_alliance_building_status
            || new_tile.m_occupy_aid != old_tile.m_occupy_aid;
    }
    #endregion

    #region action
    public static Dictionary<long, ActionDetail> GetMapTask()
    {
        return m_map_action_dict;
    }

    public static ActionDetail GetMapAction(long action_id)
    {
        ActionDetail action;
        if (m_map_action_dict.TryGetValue(action_id, out action))
        {
            return action;
        }
        action = new ActionDetail();
        action.m_action_id = ActionDetail.INVALID_ACTION_ID;
        return action;
    }

    /// <summary>
    /// The march of that type aimed at the tile; an invalid id when there is none.
    /// </summary>
    public static ActionDetail GetMapTaskDetail(int tile_id, int action_type)
    {
        foreach (KeyValuePair<long, ActionDetail> kvp in m_map_action_dict)
        {
            if (kvp.Value.m_target_city_id == tile_id && kvp.Value.m_action_type == action_type)
            {
                return kvp.Value;
            }
        }
        ActionDetail action = new ActionDetail();
        action.m_action_id = ActionDetail.INVALID_ACTION_ID;
        return action;
    }
    #endregion

    #region tile
    /// <summary>
    /// The kind of map object (SVR_WILD_TYPE) a tile type is.
    /// </summary>
    public static int GetSvrWildTypeByTileType(int tile_type)
    {
        switch (tile_type)
        {
            case (int)WILD_NORMAL_TYPE.CITY:
                return (int)SVR_WILD_TYPE.CITY;
            case (int)WILD_NORMAL_TYPE.GOLD_STATION:
            case (int)WILD_NORMAL_TYPE.FOOD_STATION:
            case (int)WILD_NORMAL_TYPE.WOOD_STATION:
            case (int)WILD_NORMAL_TYPE.STONE_STATION:
            case (int)WILD_NORMAL_TYPE.IRON_STATION:
            case (int)WILD_NORMAL_TYPE.GEM_STATION:
                return (int)SVR_WILD_TYPE.RESOURCE_STATION;
            case (int)WILD_NORMAL_TYPE.MONSTER:
                return (int)SVR_WILD_TYPE.MONSTER;
            case (int)WILD_NORMAL_TYPE.BATTLE:
                return (int)SVR_WILD_TYPE.BATTLE;
            case (int)WILD_NORMAL_TYPE.PROVINCE:
                return (int)SVR_WILD_TYPE.PROVINCE;
            case (int)WILD_NORMAL_TYPE.THRONE:
            case (int)WILD_NORMAL_TYPE.SUPER_THRONE:
            case (int)WILD_NORMAL_TYPE.IRON_THRONE:
                return (int)SVR_WILD_TYPE.THRONE;
            case (int)WILD_NORMAL_TYPE.CAMP:
                return (int)SVR_WILD_TYPE.CAMP;
            case (int)WILD_NORMAL_TYPE.IDOL:
                return (int)SVR_WILD_TYPE.IDOL;
            case (int)WILD_NORMAL_TYPE.FORTRESS:
                return (int)SVR_WILD_TYPE.FORTRESS;
            case (int)WILD_NORMAL_TYPE.CAPITAL:
                return (int)SVR_WILD_TYPE.CAPITAL;
            case (int)WILD_NORMAL_TYPE.AL_WAR_BUILDING:
                return (int)SVR_WILD_TYPE.AL_WAR_BUILDING;
            case (int)WILD_NORMAL_TYPE.AL_RSS_BUILDING:
                return (int)SVR_WILD_TYPE.AL_RSS_BUILDING;
            case (int)WILD_NORMAL_TYPE.DARK_KNIGHT:
                return (int)SVR_WILD_TYPE.DARK_KNIGHT;
            case (int)WILD_NORMAL_TYPE.DARK_BOSS:
                return (int)SVR_WILD_TYPE.DARK_BOSS;
            case (int)EMAPTILETYPE.EMAPTILETYPE_EAST_ISLAND:
                return (int)SVR_WILD_TYPE.BLACK_MARKET;
        }
        return (int)SVR_WILD_TYPE.NORMAL;
    }

    public static int GetSvrWildTypeFromWildNormalType(int wild_normal_type)
    {
        return GetSvrWildTypeByTileType(wild_normal_type);
    }

    /// <summary>
    /// The tile type at the coordinate: that of the tile held there, else plain land.
    /// </summary>
    public static int GetTileTypeByPos(int x, int y)
    {
        MapTileBase tile;
        if (m_tile_dict.TryGetValue(CityModel.CoordToId(x, y), out tile))
        {
            return tile.m_tile_type;
        }
        return (int)WILD_NORMAL_TYPE.NORMAL;
    }

    /// <summary>
    /// The resource station type of a resource (ids 1 to 6: gold, food, wood, stone, iron, gem);
    /// -1 for any other id.
    /// </summary>
    public static int GetTileTypeByResId(int res_id)
    {
        if (res_id < 1 || res_id > 6)
        {
            return -1;
        }
        return (int)WILD_NORMAL_TYPE.GOLD_STATION + res_id - 1;
    }

    /// <summary>
    /// Map objects that have no level to show: cities and the buildings of kingdoms and
    /// alliances.
    /// </summary>
    public static bool IsWildWithoutLevel(int wild_type)
    {
        switch (wild_type)
        {
            case (int)WILD_NORMAL_TYPE.CITY:
            case (int)WILD_NORMAL_TYPE.THRONE:
            case (int)WILD_NORMAL_TYPE.SUPER_THRONE:
            case (int)WILD_NORMAL_TYPE.IRON_THRONE:
            case (int)WILD_NORMAL_TYPE.IDOL:
            case (int)WILD_NORMAL_TYPE.FORTRESS:
            case (int)WILD_NORMAL_TYPE.CAPITAL:
            case (int)WILD_NORMAL_TYPE.PROVINCE:
            case (int)WILD_NORMAL_TYPE.AL_WAR_BUILDING:
            case (int)WILD_NORMAL_TYPE.AL_RSS_BUILDING:
                return true;
        }
        return false;
    }

    public static bool IsAllianceBuilding(MapTileBase tile)
    {
        return tile.m_alliance_building_id > 0
            || tile.m_server_type == (int)SVR_WILD_TYPE.AL_WAR_BUILDING
            || tile.m_server_type == (int)SVR_WILD_TYPE.AL_RSS_BUILDING;
    }

    /// <summary>
    /// What the wild table (wild_res, keyed by tile type) gives a tile type at a level: who gets
    /// its reward (reward_get_way, ERESOUCEGETWAY), how many may gather on it at once
    /// (max_gather_player_num), the tile type it is drawn as (display_tile_id, else its own) and
    /// its rewards (reward: one list of [type, id, num] for each level, the last one past the last
    /// level). A tile type without a row has no reward.
    /// </summary>
    public static WildBase GetWildBase(int tile_type, int level)
    {
        WildBase wild = new WildBase();
        wild.m_display_tile_id = tile_type;
        wild.m_without_lv = IsWildWithoutLevel(tile_type);
        wild.m_reward_list = new List<Reward>();
        JSONObject row = EquipData.GetWildResById(tile_type);
        if (row == null)
        {
            return wild;
        }
        wild.m_reward_get_way = row.HasField("reward_get_way") ? row["reward_get_way"].AsInt() : 0;
        wild.m_max_gather_player_num = row.HasField("max_gather_player_num") ? row["max_gather_player_num"].AsInt() : 0;
        if (row.HasField("display_tile_id"))
        {
            wild.m_display_tile_id = row["display_tile_id"].AsInt();
        }
        JSONObject reward = row["reward"];
        if (JSONObject.IsValid(reward) && reward.list_count > 0)
        {
            wild.m_reward_list = DataUtil.ParseRewardList(reward[Mathf.Clamp(level - 1, 0, reward.list_count - 1)]);
        }
        return wild;
    }

    public static string TileName(int tile_type)
    {
        DocmBaseData.Tile doc_tile = new DocmBaseData.Tile();
        if (DocmData.TryGetTileById(tile_type, ref doc_tile))
        {
            return doc_tile.name;
        }
        return Const.IS_RELEASE ? string.Empty : "tile id = " + tile_type;
    }

    /// <summary>
    /// The description of the tile type at a level (the last one past the last level).
    /// </summary>
    public static string TileDesc(int tile_type, int level)
    {
        DocmBaseData.Tile doc_tile = new DocmBaseData.Tile();
        if (DocmData.TryGetTileById(tile_type, ref doc_tile) && doc_tile.level_desc != null && doc_tile.level_desc.Count > 0)
        {
            int index = Mathf.Clamp(level - 1, 0, doc_tile.level_desc.Count - 1);
            return doc_tile.level_desc[index];
        }
        return string.Empty;
    }

    /// <summary>
    /// A tile's name and description from its type and level; a city keeps the name its owner
    /// gave it.
    /// </summary>
    public static void UpdateTileNameDesc(ref MapTileBase tile)
    {
        if (tile.m_tile_type != (int)WILD_NORMAL_TYPE.CITY || string.IsNullOrEmpty(tile.m_tile_name))
        {
            tile.m_tile_name = TileName(tile.m_tile_type);
        }
        tile.m_tile_desc = TileDesc(tile.m_tile_type, tile.m_tile_level);
    }

    /// <summary>
    /// How the tile relates to the player: the player's own, the alliance's, a friendly or
    /// hostile alliance's, another kingdom's, someone else's, or nobody's.
    /// </summary>
    public static void UpdateTileBelongType(ref MapTileBase tile)
    {
        int user_id = UserData.GetUserId();
        int alliance_id = UserData.GetAllianceId();
        if (tile.m_owner_id != 0 && tile.m_owner_id == user_id)
        {
            tile.m_belong_type = (int)TILE_BELONG_TYPE.SELF;
        }
        else if (tile.m_owner_id == 0 && tile.m_alliance_id == 0)
        {
            tile.m_belong_type = (int)TILE_BELONG_TYPE.NORMAL;
        }
        else if (alliance_id > 0 && tile.m_alliance_id == alliance_id)
        {
            tile.m_belong_type = (int)TILE_BELONG_TYPE.ALLIANCE;
        }
        else if (tile.m_server_id > 0 && !ServerModel.IsSelfServer(tile.m_server_id))
        {
            tile.m_belong_type = (int)TILE_BELONG_TYPE.HOSTILE_KINGDOM;
        }
        else
        {
            int relation = AllianceModel.GetAllianceRelation(tile.m_alliance_id);
            if (relation == (int)AllianceModel.ALLIANCE_RELATION.ALLIANCE_RELATION_HOSTILE)
            {
                tile.m_belong_type = (int)TILE_BELONG_TYPE.HOSTILE;
            }
            else if (relation == (int)AllianceModel.ALLIANCE_RELATION.ALLIANCE_RELATION_FRIENDLY || relation == (int)AllianceModel.ALLIANCE_RELATION.ALLIANCE_RELATION_UNION)
            {
                tile.m_belong_type = (int)TILE_BELONG_TYPE.FRIENDLY;
            }
            else
            {
                tile.m_belong_type = (int)TILE_BELONG_TYPE.OTHER;
            }
        }
    }

    /// <summary>
    /// Whether every bit of status is set in the tile's status flags.
    /// </summary>
    public static bool IsStatusFit(MapTileBase tile, int status)
    {
        return (tile.m_status & status) == status;
    }

    public static bool IsPeaceTime(MapTileBase tile)
    {
        return tile.m_protect_end_time > TimerManager.GameTime();
    }

    public static bool AllianceBuildingInBuilding(MapTileBase tile)
    {
        return tile.m_alliance_building_status == (int)SVR_ALLIANCE_BUILDING_STATUS.BUILDING;
    }

    public static bool AllianceBuildingInPeaceTime(MapTileBase tile)
    {
        return EventModel.IsAvAPeaceTime(tile.m_fortress_build_aid);
    }

    public static bool AllianceBuildingInFightTime(MapTileBase tile)
    {
        return !EventModel.IsAvAPeaceTime(tile.m_fortress_build_aid);
    }

    /// <summary>
    /// The durability of an alliance building now: the one the server computed at its time,
    /// recovering (durability status 0) or falling (any other) by the building's rate each
    /// second since then, kept between 0 and the building's maximum, which origin gets.
    /// </summary>
    public static long GetCurDurabilityNum(MapTileBase tile, out long origin)
    {
        origin = AllianceBuildingModel.GetMaxDuralibityNumById(tile.m_alliance_building_id);
        long passed = Math.Max(0, TimerManager.GameTime() - tile.m_durability_calculate_time);
        long durability = tile.m_durability_num;
        if (tile.m_building_durability_status == 0)
        {
            durability += passed * AllianceBuildingModel.GetUnitTimeRecoveryNumById(tile.m_alliance_building_id);
        }
        else
        {
            durability -= passed * AllianceBuildingModel.GetUnitTimeReduceNumById(tile.m_alliance_building_id);
        }
        if (origin > 0 && durability > origin)
        {
            durability = origin;
        }
        return Math.Max(0, durability);
    }

    /// <summary>
    /// The magic crystal left on the tile now: while an alliance holds it, it goes down by the
    /// rate each second since the last update.
    /// </summary>
    public static long GetCurMagicCrystalNum(MapTileBase tile)
    {
        long num = tile.m_magic_crystal_num_left;
        if (tile.m_is_occupy)
        {
            long passed = Math.Max(0, TimerManager.GameTime() - tile.m_magic_crystal_last_update_time);
            num -= passed * tile.m_magic_crystal_update_rate;
        }
        return Math.Max(0, num);
    }

    /// <summary>
    /// The icon suffix of a tomb: its type and level.
    /// </summary>
    public static string GetTombTextureSuffix(int tile_type, int level)
    {
        return tile_type + "_" + level;
    }

    /// <summary>
    /// A number in roman numerals (I to X), as levels are shown; the number itself past X.
    /// </summary>
    public static string GetIndexStr(int index)
    {
        if (index >= 1 && index <= s_roman_numbers.Length)
        {
            return s_roman_numbers[index - 1];
        }
        return index.ToString();
    }

    /// <summary>
    /// Which capital of the map stands at the tile; -1 when none.
    /// </summary>
    public static int GetCapitalIndexByPos(int pos)
    {
        for (int i = 0; i < Const.MAP_CAPITAL_POS_LIST.Count; ++i)
        {
            if (Const.MAP_CAPITAL_POS_LIST[i] == pos)
            {
                return i;
            }
        }
        return -1;
    }
    #endregion

    #region distance
    private static float GetDistance(Coord a, Coord b)
    {
        float dx = a.m_x - b.m_x;
        float dy = a.m_y - b.m_y;
        return Mathf.Sqrt(dx * dx + dy * dy);
    }

    /// <summary>
    /// Seconds a march from the player's city takes to the tile, at the world march speed
    /// (tiles per minute).
    /// </summary>
    public static long GetTileArriveTime(Coord target)
    {
        float distance = GetDistance(CityModel.GetCurrCoord(), target);
        float speed = GameData.GetBasicFactor(Const.BASIC_INDEX_WORLD_INVASION_SPEED);
        if (speed <= 0)
        {
            speed = 1;
        }
        return Util.CeilToLong(distance * 60f / speed);
    }

    /// <summary>
    /// The nearest tile of the type held to the player's city; (-1, -1) when none is held.
    /// </summary>
    public static Coord GetMinDistanceCoordByTileType(int tile_type)
    {
        Coord city = CityModel.GetCurrCoord();
        Coord result = new Coord(-1, -1);
        float min_distance = float.MaxValue;
        foreach (KeyValuePair<int, MapTileBase> kvp in m_tile_dict)
        {
            if (kvp.Value.m_tile_type != tile_type)
            {
                continue;
            }
            float distance = GetDistance(city, kvp.Value.m_tile_coord);
            if (distance < min_distance)
            {
                min_distance = distance;
                result = kvp.Value.m_tile_coord;
            }
        }
        return result;
    }

    /// <summary>
    /// The nearest city held of a player the player may attack (no protection, not of the
    /// player or the alliance); (-1, -1) when none is held.
    /// </summary>
    public static Coord GetMinDistanceAttackedPlayerCoord()
    {
        Coord city = CityModel.GetCurrCoord();
        Coord result = new Coord(-1, -1);
        float min_distance = float.MaxValue;
        foreach (KeyValuePair<int, MapTileBase> kvp in m_tile_dict)
        {
            MapTileBase tile = kvp.Value;
            if (tile.m_tile_type != (int)WILD_NORMAL_TYPE.CITY || tile.m_owner_id == 0 || IsPeaceTime(tile)
                || tile.m_belong_type == (int)TILE_BELONG_TYPE.SELF || tile.m_belong_type == (int)TILE_BELONG_TYPE.ALLIANCE)
            {
                continue;
            }
            float distance = GetDistance(city, tile.m_tile_coord);
            if (distance < min_distance)
            {
                min_distance = distance;
                result = tile.m_tile_coord;
            }
        }
        return result;
    }
    #endregion

    #region fortress buff area
    /// <summary>
    /// Marks the fortress area tile of the node changed, so the map draws it again.
    /// </summary>
    public static void CheckChangedFortressBuffAreaTile(AidColorNode node)
    {
        if (node != null)
        {
            m_changed_fortress_area_dict[node.pos] = node;
        }
    }

    /// <summary>
    /// Takes the fortress tiles of a list; a tile with status -1 is no longer held.
    /// </summary>
    public static void UpdateFortressBuffArea(List<AidColorNode> pos_list)
    {
        for (int i = 0; i < pos_list.Count; i++)
        {
            AidColorNode node = pos_list[i];
            if (node.status == -1)
            {
                m_fortress_area_dict.Remove(node.pos);
            }
            else
            {
                m_fortress_area_dict[node.pos] = node;
            }
        }
    }

    /// <summary>
    /// Makes the fortress tiles taken the ones the map reads.
    /// </summary>
    public static void UpdateFortressBuffAreaCache()
    {
        m_fortress_area_cache = new Dictionary<int, AidColorNode>(m_fortress_area_dict);
    }

    /// <summary>
    /// Forgets every fortress tile (before a full list), marking them changed.
    /// </summary>
    public static void RemoveFortressBuffArea()
    {
        foreach (KeyValuePair<int, AidColorNode> kvp in m_fortress_area_dict)
        {
            AidColorNode removed = new AidColorNode();
            removed.pos = kvp.Key;
            removed.status = -1;
            m_changed_fortress_area_dict[kvp.Key] = removed;
        }
        m_fortress_area_dict.Clear();
        m_fortress_area_cache.Clear();
    }

    public static AidColorNode GetFortressBuffAreaByPos(int pos)
    {
        AidColorNode node;
        m_fortress_area_cache.TryGetValue(pos, out node);
        return node;
    }

    public static bool NeedRefreshChangedFortressBuffAreaTile()
    {
        return m_changed_fortress_area_dict.Count > 0;
    }

    public static Dictionary<int, AidColorNode> GetChangedFortressBuffAreaDict()
    {
        return m_changed_fortress_area_dict;
    }

    public static void ClearChangedFortressBuffAreaDict()
    {
        m_changed_fortress_area_dict.Clear();
    }
    #endregion
}
