// ServerModel.cs
// Feature: server content

using System.Collections.Generic;
using UnityEngine;

public class ServerModel
{
    #region 私有属性
    /// <summary>
    /// Holds the world-map size computed by Save from how far visible servers sit from the centre
    /// (250, 500), plus a margin; GetSvrMapSize returns it.
    /// </summary>
    private static Coord m_map_size = new Coord();

    /// <summary>
    /// Lake configuration, keyed by the first element of each config entry and holding the second
    /// as text; Init rebuilds it on every call.
    /// </summary>
    private static Dictionary<int, string> m_lake_dic;

    /// <summary>
    /// Parsed "Config/server_map" JSON. GetServerTile passes it to GetLocalNormalType, which picks
    /// a random type instead when this is null.
    /// </summary>
    private static JSONObject m_throne_map = null;

    /// <summary>
    /// Parsed lake config. Unlike m_throne_map it is never reset, so the resource is loaded only on
    /// the first Init and reused afterwards.
    /// </summary>
    private static JSONObject m_lake_json = null;

    /// <summary>
    /// Running highest and lowest server ids among the servers Save adds. They start at the
    /// opposite extremes so the first id replaces both, and Save does not reset them.
    /// </summary>
    private static int m_max_server_id = int.MinValue;
    private static int m_min_server_id = int.MaxValue;

    /// <summary>
    /// Briefs of the servers shown on the world map, keyed by tile id rather than server id. Save
    /// fills it, and every lookup in this class reads it.
    /// </summary>
    private static Dictionary<int, ServerBrief> m_server_hash = new Dictionary<int, ServerBrief>();

    #endregion
    public ServerModel()
    {
    }
    #region 公有方法

    /// <summary>
    /// Clears the server cache and lake table, then loads config JSON. The lake file is parsed once
    /// per process, but the throne map is set to null first, so it is reloaded on every call.
    /// </summary>
    public static void Init()
    {
        m_throne_map = null;
        m_server_hash = new Dictionary<int, ServerBrief>();
        m_lake_dic = new Dictionary<int, string>();
        if (m_lake_json == null)
        {
            TextAsset lake_res = ResourceManager.Load("Config/server_center_lake") as TextAsset;
            if (lake_res.text != null)
            {
                m_lake_json = new JSONObject(lake_res.text);
            }
        }
        if (m_lake_json != null)
        {
            for (int i = 0, imax = m_lake_json.list_count; i < imax; i++)
            {
                // Dictionary.Add throws if two lake entries share the same key, so the config must
                // not repeat an id.
                m_lake_dic.Add(m_lake_json[i][0].n1, m_lake_json[i][1].str);
            }
        }
        if (m_throne_map == null)
        {
            TextAsset throne_map_res = ResourceManager.Load("Config/server_map") as TextAsset;
            if (throne_map_res.text != null)
            {
                m_throne_map = new JSONObject(throne_map_res.text);
            }
        }
    }

    /// <summary>
    /// 是否出生服
    /// </summary>
    /// <returns><c>true</c>, if birth server was ised, <c>false</c> otherwise.</returns>
    /// <param name="sid">Sid.</param>
    public static bool IsBirthServer(int sid)
    { 
        // Compares against the id of the server the user was born on, which can differ from the
        // server they currently work on (IsSelfServer).
        return UserData.GetBirthServerId () == sid;
    }

    /// <summary>
    /// 是当前会服
    /// </summary>
    /// <returns><c>true</c>, if work server was ised, <c>false</c> otherwise.</returns>
    /// <param name="sid">Sid.</param>
    public static bool IsSelfServer(int sid)
    {
        int work_sid = UserData.GetServerId();
        return work_sid == sid;
    }

    /// <summary>
    /// 是否是王城服
    /// </summary>
    public static bool IsSuperThroneServer(int sid)
    {
        return Const.SUPER_THRONE_SVR_ID == sid;
    }

    /// <summary>
    /// 是否是黑暗部落服
    /// </summary>
    public static bool IsDarkForceEventServer(int sid)
    {
        // True only for the server id that ThemeEventModel currently reports for the dark-force
        // event.
        return sid == ThemeEventModel.GetDarkForceEventServer();
    }

    /// <summary>
    /// Gets the server list.
    /// </summary>
    /// <returns>The server list.</returns>
    public static List<ServerBrief> GetServerList()
    {
        // Builds a fresh list on every call straight from UserData's server-list JSON, so it
        // ignores the visibility filtering and event rewriting that Save applies to m_server_hash.
        List<ServerBrief> tmp_list = new List<ServerBrief>();
        JSONObject tmp_json = UserData.GetSvrListJson ();
        // An invalid or missing list yields an empty list rather than null.
        if (JSONObject.IsValid (tmp_json)) 
        {
            BetterList<string> tmp_keys = tmp_json.keys;
            for (int i = 0; i < tmp_json.keys_count; i++) 
            {
                // Null slots are skipped here, as in Save.
                if (tmp_json[i].type == JSONObject.Type.NULL)
                    continue;
                string tmp_k = tmp_keys [i];
                ServerBrief brief = ParseSvrData (tmp_json [tmp_k]);
                tmp_list.Add (brief);
            }
        }
        return tmp_list;
    }

    /// <summary>
    /// 是否可以移入移出该服 
    /// </summary>
    public static bool CantMoveInOrMoveOut(int server_id)
    {
        // A server counts as blocked when its id appears in the "svr_list" array of the
        // teleport-restriction JSON; the dictionary is rebuilt on every call.
        Dictionary<int, int>  cant_move_out_in_servers = GetCantMoveInOrMoveOutServerIDDic();
        if (cant_move_out_in_servers.ContainsKey(server_id))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 是否可以移入该服
    /// </summary>
    public static bool CantMoveMoveIn(int server_id)
    {
        // 不能迁入的城池，一定不能移出，多检查一遍完全是为了破解
        return !GetTileBySvrId(server_id).m_can_move || CantMoveInOrMoveOut(server_id);
    }

    /// <summary>
    /// 获取不可移入移出名单字典
    /// </summary>
    public static Dictionary<int, int> GetCantMoveInOrMoveOutServerIDDic()
    {
        // Only keys matter; every value is 1. The dictionary is empty when the JSON is invalid or
        // has no "svr_list", so nothing is blocked in that case.
        Dictionary<int, int> ret_dic = new Dictionary<int, int>();
        JSONObject server_json = UserData.GetInvalidCivilizedKingdomTeleportJson();
        if (JSONObject.IsValid(server_json) && server_json.HasField("svr_list"))
        {
            JSONObject server_ids_json = server_json["svr_list"];
            for (int i = 0; i < server_ids_json.list_count; i++)
            {
                // A repeated id in "svr_list" makes Dictionary.Add throw.
                ret_dic.Add(server_ids_json[i].n1, 1);
            }
        }
        return ret_dic;
    }

    /// <summary>
    /// Rebuilds m_server_hash from the server list. Event servers appear only when the player has
    /// building 63, and only for the current server or the active dark-force server. The current
    /// server always appears. Other servers appear only with show flag 1 after their open time.
    /// Event-config tiles not yet covered are added afterwards. It also records the id range and
    /// the map size.
    /// </summary>
    public static void Save()
    {
        // Only the hash is cleared; the min and max server ids keep values from earlier calls.
        m_server_hash.Clear();
        Dictionary<int, GameBaseData.EventSvr> event_svr_dict = GameData.GetEventSvrDict();
        JSONObject tmp_json = UserData.GetSvrListJson();
        if (JSONObject.IsValid(tmp_json))
        {
            // Largest distances from the map centre column 250 and row 500. They are measured over
            // every non-null entry, including entries that are later filtered out, so hidden
            // servers still widen the map.
            int max_left_right = int.MinValue;
            int max_up_down = int.MinValue;
            BetterList<string> tmp_keys = tmp_json.keys;
            // Holds the last entry with id -1. Its fields are overwritten later to build the
            // briefs for event tiles.
            ServerBrief event_s_brief = new ServerBrief();
            for (int i = 0, imax = tmp_json.keys_count; i < imax; i++)
            {
                if (tmp_json[i].type == JSONObject.Type.NULL)
                    continue;
                string tmp_k = tmp_keys[i];
                JSONObject v_json = tmp_json[tmp_k];
                ServerBrief brief = ParseSvrData(v_json);
                // For example, a server at (240, 520) gives distances 10 and 20. If these are the
                // largest, the map size becomes (13, 26) at the end.
                max_up_down = Mathf.Max(Mathf.Abs(500 - brief.m_tile_coord.m_y), max_up_down);
                max_left_right = Mathf.Max(Mathf.Abs(250 - brief.m_tile_coord.m_x), max_left_right);
                bool to_add = false;
                // Entries with id -1 are not added directly; they only seed the template for event
                // tiles.
                if (brief.m_id == -1)
                {
                    event_s_brief = brief;
                    continue;
                }
                if (brief.m_is_event_server)
                {
                    // Event servers are skipped entirely unless building type 63 has a level above
                    // zero.
                    bool b_has_dark_buiding = BuildingModel.GetMaxLevel(63) > 0;
                    if (b_has_dark_buiding)
                    {
                        ThemeEventModel.SetDarkForceEventStatus();//更新黑暗部落状态
                        bool b_currsvr = brief.m_id == UserData.GetServerId();//是否是当前服务器
                        bool b_has_darkforce = ThemeEventModel.HasDarkForceEvent();
                        bool b_darkforce_server = brief.m_id == ThemeEventModel.GetDarkForceEventServer();
                        // The current server's event tile is shown whether or not the event is
                        // active. Another server's tile is shown only while the dark-force event
                        // exists and targets that server.
                        if (b_currsvr || (b_has_darkforce && b_darkforce_server))
                        {
                            int evt_type = ThemeEventModel.GetThemeEventBrief().m_event_type;
                            // Position, theme and event type are replaced with values from the
                            // event-server config for the current theme event type. The asset and
                            // name are then recomputed, because both depend on those fields.
                            if (event_svr_dict.ContainsKey(evt_type))
                            {
                                GameBaseData.EventSvr curr_evt = event_svr_dict[evt_type];
                                brief.m_is_current = b_currsvr;
                                brief.m_tile_id = curr_evt.pos;
                                brief.m_tile_coord = CityModel.IdToCoord(brief.m_tile_id);
                                brief.m_event_type = curr_evt.event_type;
                                brief.m_svr_theme = curr_evt.theme;
                                brief.m_main_asset = GetSvrMainAsset(brief);
                                brief.m_name = GetSvrName(brief);
                                to_add = true;
                                // Keyed by the event tile position from config, not the server's
                                // own tile. A second brief at the same tile makes Add throw.
                                m_server_hash.Add(brief.m_tile_id, brief);
                            }
                            else
                                Debug.LogError("cannot find event!");
                        }
                    }
                }
                else if (brief.m_id == UserData.GetServerId())
                {
                    to_add = true;
                    m_server_hash.Add(brief.m_tile_id, brief);
                }
                else if ((brief.m_show_flag == 1) && TimerManager.GameTime() > brief.m_open_time)
                {
                    to_add = true;
                    m_server_hash.Add(brief.m_tile_id, brief);
                }
                // Only servers that were actually added move the id range. Event tiles created in
                // the loop below never do.
                if (to_add)
                {
                    if (m_max_server_id < brief.m_id)
                    {
                        m_max_server_id = brief.m_id;
                    }
                    if (m_min_server_id > brief.m_id)
                    {
                        m_min_server_id = brief.m_id;
                    }
                }
            }
            // Adds a brief for each shown event-config tile that no server brief already occupies.
            // These tiles get id -1 and server type 2, so they count as event servers for asset
            // and name lookup.
            foreach (var tmp_item in event_svr_dict)
            {
                if (m_server_hash.ContainsKey(tmp_item.Value.pos))
                {
                    continue;
                }
                if (tmp_item.Value.show_flag == 1)
                {
                    event_s_brief.m_id = -1;
                    event_s_brief.m_tile_id = tmp_item.Value.pos;
                    event_s_brief.m_tile_coord = CityModel.IdToCoord(event_s_brief.m_tile_id);
                    event_s_brief.m_svr_type = 2;
                    event_s_brief.m_is_event_server = event_s_brief.m_svr_type == 2;
                    event_s_brief.m_event_type = tmp_item.Value.event_type;
                    event_s_brief.m_svr_theme = tmp_item.Value.theme;
                    event_s_brief.m_main_asset = GetSvrMainAsset(event_s_brief);
                    event_s_brief.m_name = GetSvrName(event_s_brief);
                    m_server_hash.Add(event_s_brief.m_tile_id, event_s_brief);
                }
            }
            // The margins of 3 columns and 6 rows are added on top of the largest distance from
            // the centre in each direction.
            m_map_size.m_x = max_left_right + 3;
            m_map_size.m_y = max_up_down + 6;
        }
    }

    /// <summary>
    /// Update use ref obj_ref Dictionary
    /// </summary>
    /// <param name="tile_id">Tile identifier.</param>
    /// <param name="is_heart">If set to <c>true</c> is_heart.</param>
    /// <param name="sb">Sb.</param>
    private static void UpdateServerBrief(int tile_id, bool is_heart, ref ServerBrief sb)
    {
        // Moves the brief to a tile and marks it as heart type 1 or non-heart type 2. It writes
        // through ref, so the caller's variable is what changes.
        sb.m_tile_id = tile_id;
        sb.m_tile_coord = CityModel.IdToCoord(tile_id);
        sb.m_city_heart_type = is_heart ? 1 : 2;
    }

    /// <summary>
    /// Gets the server tile.
    /// </summary>
    /// <returns>The server tile.</returns>
    /// <param name="tile_id">Tile identifier.</param>
    public static ServerBrief GetServerTile(int tile_id)
    {
        // Returns the cached brief for the tile. Otherwise it builds one with type 0, an empty
        // asset and the valid flag set, so callers always receive a usable brief even for empty
        // tiles.
        ServerBrief tmp_svr = new ServerBrief();
        if (m_server_hash.ContainsKey(tile_id))
        {
            tmp_svr = m_server_hash[tile_id];
		} 
		else 
		{
			Coord tile_coord = CityModel.IdToCoord (tile_id);
			int local_normal_type = GetLocalNormalType (tile_coord.m_x, tile_coord.m_y, m_throne_map);
			tmp_svr.m_tile_id = tile_id;
			tmp_svr.m_tile_coord = tile_coord;
			tmp_svr.m_type = 0;
			tmp_svr.m_main_asset = string.Empty;
			tmp_svr.m_is_valid = true;
        }
        return tmp_svr;
    }
	
    /// <summary>
    /// Gets the tile by svr identifier.
    /// </summary>
    /// <returns>The tile by svr identifier.</returns>
    /// <param name="server_id">Server identifier.</param>
    public static ServerBrief GetTileBySvrId(int server_id)
    {
        // Linear scan over the hash, because the hash is keyed by tile id. The first match in
        // enumeration order wins.
        foreach (var tmp_svr in m_server_hash)
        {
            int sid = (int)tmp_svr.Value.m_id;
            if (sid == server_id)
            {
                return tmp_svr.Value;
            }
        }
        // A default brief means the server is not on the map; callers such as GetSerManorResId
        // check m_is_valid.
        return new ServerBrief();
    }

    /// <summary>
    /// Gets the curr tile.
    /// </summary>
    /// <returns>The curr tile.</returns>
    public static ServerBrief GetCurrTile()
    {
        int work_sid = UserData.GetServerId();
        return GetTileBySvrId(work_sid);
    }
	
    /// <summary>
    /// Gets the server identifier 区间.
    /// </summary>
    /// <returns>The server identifier 区间.</returns>
    public static Coord GetServerIdnterval()
    {
        // Packs the range with m_x as the maximum and m_y as the minimum. Before any Save adds a
        // server, these are int.MinValue and int.MaxValue.
        Coord tmp_it = new Coord ();
        tmp_it.m_x = m_max_server_id;
        tmp_it.m_y = m_min_server_id;
        return tmp_it;
    }

    /// <summary>
    /// Gets the svr map size.
    /// </summary>
    /// <returns>The svr map size.</returns>
    public static Coord GetSvrMapSize()
    {
        return m_map_size;
    }

    /// <summary>
    /// Gets the manor resource id of the server.
    /// </summary>
    /// <returns>The manor resource id.</returns>
    /// <param name="server_id">Server identifier.</param>
    public static int GetSerManorResId(int server_id)
    {
        // Returns 0 when the server's brief is not marked valid.
        ServerBrief brief = GetTileBySvrId(server_id);
        int manor_res_id = 0;
        if (brief.m_is_valid)
        {
            manor_res_id = brief.m_monor_res_id;
        }
        return manor_res_id;
    }

    #endregion

    #region 网络请求
    public static MdNetParam Request()
    {
        // Only builds the request descriptor for "svr_get_new" with the top priority constant;
        // sending it and handling the reply happen outside this method.
        MdNetParam md = new MdNetParam(Const.s_server_url, "svr_get_new", ApiPriority.P20_MAX_NUM, false, false, false, false, false);
        return md;
    }
    #endregion

    #region private method

    /// <summary>
    /// Reads a positional JSON array, so the element order is the contract: 0 id, 7 tile id, 11
    /// type, 14 manor resource, 15 movable flag, 17 server type, 18 show flag, and so on.
    /// Reordering the server data misassigns every field after the change.
    /// </summary>
    private static ServerBrief ParseSvrData(JSONObject server_data)
    {
        ServerBrief brief = new ServerBrief();
        JSONObject json = server_data;
        brief.m_id = (int)json[0].l;
        brief.m_language = json[1].str;
        brief.m_open_time = json[2].l;
        brief.m_server_status = (int)json[3].l;
        brief.m_is_current = ((int)json[4].l == 1) ? true : false;
        brief.m_has_created = ((int)json[5].l == 1) ? true : false;
        brief.m_is_protected = ((int)json[6].l == 1) ? true : false;
        brief.m_tile_id = (int)json[7].l;
        brief.m_tile_coord = CityModel.IdToCoord(brief.m_tile_id);
        brief.m_alliance = json[8].str;
        brief.m_alliance_short = json[9].str;
        brief.m_king = json[10].str;
        brief.m_type = (int)json[11].l;
        // Every parsed server starts as heart type 1; only UpdateServerBrief sets type 2.
        brief.m_city_heart_type = 1;
        brief.m_block_size = (int)json[12].l;
        brief.m_alliance_flag_id = (int)json[13].l;
        brief.m_monor_res_id = json[14].n1;
        brief.m_is_valid = true;
        brief.m_can_move = json[15].n1 == 1 ? true : false;
        brief.m_owner_sid = json[16].n1;
        brief.m_svr_type = json[17].n1;
        // Server type 2 marks an event server. This flag decides which branch GetSvrMainAsset and
        // GetSvrName take, so it must be set before they are called.
        brief.m_is_event_server = brief.m_svr_type == 2;
        brief.m_show_flag = json[18].n1;
        brief.m_main_asset = GetSvrMainAsset(brief);
        brief.m_name = GetSvrName(brief);
        return brief;
    }

    /// <summary>
    /// Builds the asset key from dash-joined numbers. For type 101, the prefix "8-20-" is followed
    /// by event data, the manor resource id, or 8 for enemy cities. For example, an event server
    /// with event type 5 gives "8-20-2-5". Any other type gives "type-blocksize", such as "3-2".
    /// </summary>
    private static string GetSvrMainAsset(ServerBrief server_item)
    {
        string str_main_asset;
        if (server_item.m_type == 101)
        {
            if (server_item.m_is_event_server)
            {
                str_main_asset = 8 + "-" + 20 + "-" + 2 + "-" + server_item.m_event_type;
            }
            else if (server_item.m_svr_type == 3)
            {
                str_main_asset = 8 + "-" + 20 + "-" + server_item.m_monor_res_id;
            }
            else if (ThemeEventModel.IsEnemiesCity(server_item.m_id))
            {
                str_main_asset = 8 + "-" + 20 + "-" + 8;
            }
            else
            {
                str_main_asset = 8 + "-" + 20 + "-" + server_item.m_monor_res_id;
            }
        }
        else
        {
            str_main_asset = server_item.m_type + "-" + server_item.m_block_size;
        }
        return str_main_asset;
    }

    private static string GetSvrName(ServerBrief server_item)
    {
        // Placeholder name used when the lookup fails, e.g. "server 7 name not exist".
        string m_name = "server " + server_item.m_id + " name not exist";
        // Event servers are named by event type from the event-server table; other servers are
        // named by server id from the world table.
        if (server_item.m_is_event_server)
        {
            DocmBaseData.EventSvr event_svr = new DocmBaseData.EventSvr();
            if (DocmData.TryGetEventSvrById(server_item.m_event_type, ref event_svr))
            {
                m_name = event_svr.svr_name;
            }
        }
        else
        {
            DocmBaseData.World tmp_world = new DocmBaseData.World();
            if (DocmData.TryGetWorldById(server_item.m_id, ref tmp_world))
            {
                m_name = tmp_world.svr_name;
            }
        }
        return m_name;
    }
    /// <summary>
    /// Gets the local type.
    /// </summary>
    /// <returns>The local type.</returns>
    /// <param name="x">The x coordinate.</param>
    /// <param name="y">The y coordinate.</param>
    /// <param name="local_data">Local data.</param>
    private static int GetLocalNormalType(int x, int y, JSONObject local_data)
    {
        // Without map data, a random value from 0 to 4 is returned, so the result can change
        // between calls.
        if (local_data == null)
        {
            int t_r = UnityEngine.Random.Range(0, 5);
            return t_r;
        }
        // Converts 1-based coordinates to array indices: coordinates above 500 or 1200 wrap with a
        // modulo, and others drop by one. Negative results are clamped to 0 below, so x = 0 and x
        // = 1 both read index 0, and x = 600 reads index 100.
        x = x > 500 ? x % 500 : x - 1;
        y = y > 1200 ? y % 1200 : y - 1;
        x = x < 0 ? 0 : x;
        y = y < 0 ? 0 : y;
        int type = 0;
        // The sum of both lookup values plus the indices, taken modulo 5. Results of 1 and 4 are
        // folded into 0 below, so a sum of 14 gives 4, which then becomes 0.
        type = ((int)local_data["x_s"][x].l + (int)local_data["y_s"][y].l + x + y) % 5;
        if (type == 1)
        {
            type = 0;
        }
        else if (type == 4)
        {
            type = 0;
        }
        return type;
    }
	
    /// <summary>
    /// Gets the local type by data.
    /// </summary>
    /// <returns>The local type by data.</returns>
    /// <param name="cur_coord">Current coord.</param>
    /// <param name="type">Type.</param>
    /// <param name="tile_data">Tile data.</param>
    private static string GetLocalSpTypeByData(Coord cur_coord, int type, JSONObject tile_data)
    {
        // Picks how many variants a type has (10 for type 0, 6 for type 1, 4 for types 2 to 4). An
        // unknown type keeps subtype 0, so it yields "type-0".
        int base_num = 0;
        int subType = 0;
        switch (type)
        {
            case 0:
                base_num = 10;
                break;
            case 2:
                base_num = 4;
                break;
            case 3:
                base_num = 4;
                break;
            case 4:
                base_num = 4;
                break;
            case 1:
                base_num = 6;
                break;
            default:
                break;
        }
        if (base_num != 0)
        {
            subType = GetTileLocalSubType(cur_coord, base_num, tile_data);
        }
        string to_return = type + "-" + subType;
        return to_return;
    }

    /// <summary>
    /// Gets the tile local sub type.
    /// </summary>
    /// <returns>The tile local sub type.</returns>
    /// <param name="cur_coord">The current coord.</param>
    /// <param name="random_max_num">Random max number.</param>
    /// <param name="tile_data">Tile data.</param>
    private static int GetTileLocalSubType(Coord cur_coord, int random_max_num, JSONObject tile_data)
    {
        // Without tile data, the variant depends only on the map server id. For example, id 12
        // with 4 variants gives 12 % 4 + 1 = 1.
        if (tile_data == null)
        {
            return MapModel.GetMapSvrId() % random_max_num + 1;
        }
        // Coordinates are capped at indices 499 and 1199 rather than wrapped, unlike
        // GetLocalNormalType, and values below 1 clamp to index 0.
        int local_x = cur_coord.m_x >= 499 ? 499 : (cur_coord.m_x - 1);
        int local_y = cur_coord.m_y >= 1199 ? 1199 : (cur_coord.m_y - 1);
        local_x = local_x < 0 ? 0 : local_x;
        local_y = local_y < 0 ? 0 : local_y;
        // For example, x_s = 7, y_s = 3, map server id 10 and 4 variants give (|7 - 3| + 10) % 4 +
        // 1 = 3, so the result is 1-based.
        return ((Mathf.Abs((int)(tile_data["x_s"][local_x].l) - (int)(tile_data["y_s"][local_y].l)) + MapModel.GetMapSvrId()) % random_max_num) + 1;
    }
	
    /// <summary>
    /// Gets the map theme by identifier.
    /// </summary>
    /// <returns>The map theme by identifier.</returns>
    /// <param name="server_id">Server identifier.</param>
    public static string GetMapThemeById(int server_id)
    {
        foreach (var tmp_svr in m_server_hash)
        {
            int sid = (int)tmp_svr.Value.m_id;
            if (sid == server_id)
            {
                ServerBrief svrtile = tmp_svr.Value;
                return svrtile.m_svr_theme;
            }
        }
        // An empty string means no server with that id is in the map cache.
        return string.Empty;
    }
    #endregion

}
