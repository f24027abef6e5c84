/*
 * Reads capital (little throne) state and turns it into view data: tile details, the garrison on a
 * tile, occupation checks, the occupation ranking and the capitals an alliance holds.
 * GetCapitalTileNeedData takes the tile's entry from the user's little-throne detail JSON and
 * passes the same tile to GetStationTroop, which parses the assigned march, the reinforcements and
 * the troop totals into a StationTroop. Most lookups re-read UserData on every call; the alliance
 * list reads the svr_little_throne_info table instead. The class has no fields, so nothing is kept
 * between calls. The Request methods only assemble MdNetParam objects, with arguments passed
 * positionally as key0, key1 and key2.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CapitalModel
{
    /// <summary>
    /// Gets the capital tile need data.
    /// </summary>
    /// <returns>The capital tile need data.</returns>
    /// <param name="tile_id">Tile identifier.</param>
    /// <param name="sid">Sid.</param>
    public static ManorTileNeedData GetCapitalTileNeedData(int tile_id, int sid)
    {
        // When the detail JSON has no entry for tile_id, this freshly built object is returned
        // untouched, so callers get default fields rather than null.
        ManorTileNeedData _data = new ManorTileNeedData();
        JSONObject _littler_throne = UserData.GetLittleThroneDetailInfoJson();
        // The detail JSON is keyed by the tile id written as a decimal string; the same string is
        // used to fetch the entry below.
        if (JSONObject.IsValid(_littler_throne) && _littler_throne.HasField(tile_id.ToString()))
        {
            JSONObject _json_info = _littler_throne[tile_id.ToString()];

            _data.m_type = (int)ICON_TYPE.LITTLE_THRONE;

            // The name lookup is given the little-throne type set just above, so these two
            // assignments must stay in this order.
            _data.m_manor_name = ManorModel.GetManorName(_data.m_type, tile_id, sid.ToString());

            _data.m_owner_data = ManorModel.GetManorOwnerData(_json_info["owner"]);

            _data.m_al_brief = ManorModel.GetManorAlliance(_json_info["al_info"]);

            // Owner data must be parsed first: the coordinate comes from the owner's city
            // position, not from tile_id.
            _data.m_player_coord = Util.IntToCoord(_data.m_owner_data.m_city_pos);

            _data.m_status = _json_info["status"].n1;

            _data.m_status_end_time = _json_info["end_time"].n1;

            // The garrison is looked up by tile_id again inside GetStationTroop; the alliance id
            // is passed so that method can tell whether the player's own alliance holds this tile.
            _data.m_station_troop = GetStationTroop(_data.m_type, _data.m_al_brief.m_id, tile_id);

            // Both counts are optional; when a field is absent the value keeps its default.
            if (_json_info.HasField("troop_total_num"))
            {
                _data.m_total_troop = _json_info["troop_total_num"].l;
            }

            if (_json_info.HasField("reinforce_detail"))
            {
                // Only the number of keys in reinforce_detail is kept here; GetStationTroop parses
                // the entries themselves.
                _data.m_reinforce_queue_num = (int)_json_info["reinforce_detail"].keys_count;
            }
        }

        return _data;
    }
    /// <summary>
    /// Gets the station troop.
    /// </summary>
    /// <returns>The station troop.</returns>
    /// <param name="type">Type.</param>
    /// <param name="al_id">Al identifier.</param>
    /// <param name="pos">Position.</param>
    public static StationTroop GetStationTroop(int type, int al_id, int pos = 2500600)
    {
        // Uses the same detail JSON as GetCapitalTileNeedData, narrowed to the entry for pos; the
        // JSON overload then checks that entry's validity before reading it.
        JSONObject _jfren_json = UserData.GetLittleThroneDetailInfoJson();
        _jfren_json = _jfren_json[pos.ToString()];
        return GetStationTroop(_jfren_json, al_id);
    }
    /// <summary>
    /// Gets the station troop.
    /// </summary>
    /// <returns>The station troop.</returns>
    /// <param name="user_json">User json.</param>
    public static StationTroop GetStationTroop(JSONObject user_json, int al_id)
    {
        // Init runs before any check, so an invalid user_json still yields an initialized, empty
        // garrison.
        StationTroop _station_troop = new StationTroop();
        _station_troop.Init();

        if (JSONObject.IsValid(user_json))
        {
            // main_assign holds the assigned march; an empty object is handled the same way as a
            // missing one.
            JSONObject _dragon_json = user_json["main_assign"];
            if (JSONObject.IsValid(_dragon_json)
                && _dragon_json.keys_count != 0
                )
            {

                // 处理 国王派遣队伍
                _station_troop.m_dragon_owner.m_action = ActionModel.ParseActionDetail(_dragon_json);
                // Owner identity comes from the parsed action's source user, not from the tile
                // entry's owner field.
                _station_troop.m_dragon_owner.m_owner_uid = (int)_station_troop.m_dragon_owner.m_action.m_source_user_id;
                _station_troop.m_dragon_owner.m_owner_name = _station_troop.m_dragon_owner.m_action.m_source_user_name;
                // m_is_self compares against the logged-in user id, so the player's own march can
                // be told apart.
                _station_troop.m_dragon_owner.m_is_self = _station_troop.m_dragon_owner.m_owner_uid == UserData.GetUserId();

                _station_troop.m_dragon_owner.m_action_id = _station_troop.m_dragon_owner.m_action.m_action_id;

                // Dragon, knight and troop data are all read through this cast, so main_assign
                // must parse to an action whose param is an ActionParamMarch.
                ActionParamMarch _station_param = (ActionParamMarch)_station_troop.m_dragon_owner.m_action.m_param;

                _station_troop.m_dragon_owner.m_troop_list = _station_param.m_troop_list;
                _station_troop.m_dragon_owner.m_troop_total_num = _station_param.m_total_num;


                _station_troop.m_has_dragon = _station_param.m_has_dragon;
                if (_station_troop.m_has_dragon)
                {
                    _station_troop.m_dragon = _station_param.m_dragon;
                    // The dragon's icon is replaced with the big dragon icon at index 0, whatever
                    // icon the march carried.
                    _station_troop.m_dragon.m_icon_name = DataUtil.GetIconName(ICON_TYPE.DRAGON_BIG, 0);
                }

                _station_troop.m_leader_knight = new KnightBrief();
                // The leader knight is credited to the march owner's name.
                _station_troop.m_leader_knight_owner = _station_troop.m_dragon_owner.m_owner_name;

                _station_troop.m_leader_knight = _station_param.m_knight;

                // A knight level above 0 is how a knight's presence is detected; level 0 means the
                // march carried none.
                if (_station_param.m_knight.m_level > 0 )
                {
                    _station_troop.m_has_knight = true;
                }
                else
                {
                    _station_troop.m_has_knight = false;
                }

            }
            else
            {
                

                // With no assignment, a blank action whose id is INVALID_ACTION_ID is stored, so
                // callers test the id rather than null.
                _station_troop.m_dragon_owner.m_action = new ActionDetail();
                _station_troop.m_dragon_owner.m_action_id = _station_troop.m_dragon_owner.m_action.m_action_id = ActionDetail.INVALID_ACTION_ID;


                _station_troop.m_has_dragon = false;
                _station_troop.m_has_knight = false;

            }

            // Both conditions are needed: the player's alliance is the champion and the tile's
            // alliance id equals the player's own.
            _station_troop.m_is_chancellor = AllianceModel.IsAllianceChampions() && al_id == UserData.GetAllianceId();

            // Totals are read from the tile entry whether or not a march is assigned.
            _station_troop.m_troop_total_num = user_json["troop_total_num"].l;
            _station_troop.m_troop_total_force = user_json["troop_total_force"].l;

            int _buff_id = 66;

            // Capacity is the GameData basic factor with the fixed id 66.
            _station_troop.m_troop_max_num = GameData.GetBasicFactor(_buff_id);

            _station_troop.m_total_troop_list = ManorModel.ParseTroopList(user_json["total_troop"]);


            // Each reinforcement entry becomes one TroopInfo appended to the list; with no entries
            // the loop does nothing.
            JSONObject _json_detail = user_json["reinforce_detail"];
            for (int i = 0; i < _json_detail.list_count; i++)
            {
                TroopInfo _troop = ManorModel.ParseTroopInfo(_json_detail[i]);

                _station_troop.m_detail_troop_list.Add(_troop);
            }

            // Sorted by action id, largest first; e.g. ids 7, 12, 9 end up as 12, 9, 7.
            _station_troop.m_detail_troop_list.Sort(
                delegate (TroopInfo x, TroopInfo y)
                {
                    return y.m_action_id.CompareTo(x.m_action_id);
                }
            );

        }

        return _station_troop;
    }

    /// <summary>
    /// Gets the occupy bounds.
    /// </summary>
    /// <returns>The occupy bounds.</returns>
    public static List<BuffInfoBrief> GetOccupyBounds()
    {
        // Stays empty when title 901 is not in the game data.
        List<BuffInfoBrief> _list = new List<BuffInfoBrief>();
        GameBaseData.Title _title = new GameBaseData.Title();
        // title with id 901 is occupy little throne for each city
        if (GameData.TryGetTitleById(901, ref _title))
        {
            // Each buff attached to the title becomes one BuffInfoBrief, in the dictionary's
            // enumeration order.
            foreach (KeyValuePair<int, GameBaseData.Buff> kv in _title.buff)
            {
                BuffInfoBrief _info = IronThroneModel.ParseBuffInfo(kv.Value);
                _list.Add(_info);
            }
        }
        return _list;
    }

    /// <summary>
    /// judge player has occupy city
    /// </summary>
    /// <param name="sid"></param>
    /// <returns></returns>
    public static bool HasOccupyOneCapital(int sid)
    {
        // Scans the player's little-throne list and stops at the first node whose server id equals
        // sid and whose uid is the player's; invalid nodes are skipped.
        JSONObject _json = UserData.GetLittleThroneInfoJson();
        if (JSONObject.IsValid(_json))
        {   // loop all capital and check owner's uid is player's
            for (int i = 0; i < _json.keys_count; ++i)
            {
                JSONObject _node = _json[i];
                if (JSONObject.IsValid(_node))
                {
                    if (_node["sid"].n1 == sid && _node["uid"].n1 == UserData.GetUserId())
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// judge player has occupy any capital
    /// </summary>
    /// <returns></returns>
    public static bool HasOccupyOneCapital()
    {
        // Same scan as the sid overload, but any server counts except the super throne server, so
        // holding only that throne returns false.
        JSONObject _json = UserData.GetLittleThroneInfoJson();
        if (JSONObject.IsValid(_json))
        {   // loop all capital and check owner's uid is player's
            for (int i = 0; i < _json.keys_count; ++i)
            {
                JSONObject _node = _json[i];
                if (JSONObject.IsValid(_node))
                {
                    if (_node["sid"].n1 != Const.SUPER_THRONE_SVR_ID && _node["uid"].n1 == UserData.GetUserId())
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Gets the hall of glory rank list.
    /// </summary>
    /// <returns>The capital rank list.</returns>
    /// <param name="pos">Position.</param>
    public static List<ManorRank> GetCapitalRankList(int pos)
    {
        List<ManorRank> _rank_list = new List<ManorRank>();

        JSONObject _rc_json = UserData.GetLittleThroneDetailInfoJson();
        // Returns an empty list when the detail JSON has no entry for pos or the entry has no
        // rank_info.
        if (JSONObject.IsValid(_rc_json) && _rc_json.HasField(pos.ToString()))
        {
            _rc_json = _rc_json[pos.ToString()];
            if (_rc_json.HasField("rank_info"))
            {
                for (int i = 0, _count = (int)_rc_json["rank_info"].list_count; i < _count; ++i)
                {
                    ManorRank _rank = new ManorRank();
                    // Each rank_info row is a positional array: uid, user name, alliance nickname,
                    // accumulated time, start time of the current hold, and ksid.
                    _rank.m_uid = _rc_json["rank_info"][i][0].n1;
                    _rank.m_uname = _rc_json["rank_info"][i][1].str;
                    _rank.m_al_nick_name = _rc_json["rank_info"][i][2].str;
                    _rank.m_total_time = _rc_json["rank_info"][i][3].l;
                    _rank.m_start_time = _rc_json["rank_info"][i][4].l;
                    _rank.m_ksid = _rc_json["rank_info"][i][5].n1;

                    _rank_list.Add(_rank);
                }

                _rank_list.Sort
                ( 
                    delegate(ManorRank x, ManorRank y)
                    {
                        // A positive start time means the hold is still running, so the time since
                        // start is added; e.g. total 100 with GameTime minus start equal to 80
                        // gives 180, ranking ahead of a finished total of 150.
                        long _x_time = x.m_start_time > 0 ? x.m_total_time + TimerManager.GameTime() - x.m_start_time : x.m_total_time;
                        long _y_time = y.m_start_time > 0 ? y.m_total_time + TimerManager.GameTime() - y.m_start_time : y.m_total_time;
                        // Comparing y to x sorts by effective time in descending order.
                        return _y_time.CompareTo(_x_time);
                    }
                );

            }
        }

        return _rank_list;
    }

    /// <summary>
    /// Gets the Iron Throne list owned by alliance.
    /// </summary>
    /// <returns>The iron throne list owned by alliance.</returns>
    /// <param name="alliance_id">Alliance ID.</param>
    public static List<CapitalBasic> GetIronThroneListOwnedByAlliance(int alliance_id)
    {
        // Reads the server-wide table rather than UserData; a missing table, invalid data or
        // non-array data all yield an empty list.
        DataTable _table = DataManager.GetTable("svr_little_throne_info");

        if (_table == null)
        {
            return new List<CapitalBasic>();
        }

        JSONObject _jfreninfo = _table.m_data;

        if (_jfreninfo == null || !JSONObject.IsValid(_jfreninfo) || !_jfreninfo.IsArray() )
        {
            return new List<CapitalBasic>();
        }

        List<CapitalBasic> _list = new List<CapitalBasic>();

        for (int i = 0, count = (int)_jfreninfo.list_count; i < count; ++i)
        {
            JSONObject _jfrenkv = _jfreninfo[i];

            // Keeps entries held by alliance_id and skips the super throne server's entry.
            if (_jfrenkv["sid"].n1 != Const.SUPER_THRONE_SVR_ID && _jfrenkv["alid"].n1 == alliance_id)
            {
                CapitalBasic _cb = new CapitalBasic();

                // 设置 位置
                _cb.m_location = new TileLocation() { m_sid = _jfrenkv["sid"].n1, m_pos_id = _jfrenkv["pos"].n1 };

                // 设置 联盟
                _cb.m_owner = new CapitalOwner() {m_alliance_id = alliance_id};

                // 插入 列表
                _list.Add(_cb);
            }

            
        }

        return _list;
    }

    /// <summary>
    /// Is capital occupier.
    /// </summary>
    /// <returns><c>true</c>, if capital occupier was ised, <c>false</c> otherwise.</returns>
    /// <param name="pos">Position.</param>
    /// <param name="sid">Sid.</param>
    public static bool IsCapitalOccupier(int pos, int sid)
    {
        // Unlike HasOccupyOneCapital, this walks the list by list_count and also requires the
        // position to match, so it answers for one specific capital.
        JSONObject _json = UserData.GetLittleThroneInfoJson();
        if (!JSONObject.IsValid(_json))
        {
            return false;
        }

        for (int i = 0, count = (int)_json.list_count; i < count; ++i)
        {
            JSONObject _node = _json[i];
            if (_node["sid"].n1 == sid && _node["pos"].n1 == pos && _node["uid"].n1 == UserData.GetUserId())
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Gets the capital reinforce number.
    /// </summary>
    /// <returns>The capital reinforce number.</returns>
    /// <param name="sid">Sid.</param>
    /// <param name="pos">Position.</param>
    public static int GetCapitalReinforceNum(int sid, int pos)
    {
        // Returns 0 when the entry for sid and pos is invalid or has no reinforce_troop_num field.
        JSONObject _jfreninfo = UserData.GetIronOrCapitalInfoJson(sid, pos);

        if (JSONObject.IsValid(_jfreninfo) && _jfreninfo.HasField("reinforce_troop_num"))
        {
            return _jfreninfo["reinforce_troop_num"].n1;
        }

        return 0;
    }

    /// <summary>
    /// Gets the name of the capital by position identifier.
    /// </summary>
    /// <returns>The capital name by position identifier.</returns>
    /// <param name="sid">Sid.</param>
    /// <param name="pos_id">Position identifier.</param>
    public static string GetCapitalNameByPosId(int sid, int pos_id)
    {
        // "Capital" is the fallback when the world record for sid is missing or pos_id is not
        // among the first four capital positions.
        string _name = "Capital";
        DocmBaseData.World _world = new DocmBaseData.World();
        if (DocmData.TryGetWorldById(sid, ref _world))
        {
            // Each of the first four entries of MAP_CAPITAL_POS_LIST maps to one province name
            // field of the world record, in this fixed order.
            if (pos_id == Const.MAP_CAPITAL_POS_LIST[0])
            {
                _name = _world.province_200200;

            }
            else if (pos_id == Const.MAP_CAPITAL_POS_LIST[1])
            {
                _name = _world.province_600200;
            }
            else if (pos_id == Const.MAP_CAPITAL_POS_LIST[2])
            {
                _name = _world.province_200600;
            }
            else if (pos_id == Const.MAP_CAPITAL_POS_LIST[3])
            {
                _name = _world.province_600600;
            }
        }

        return _name;
    }

    public static int GetCapitalIndexByPos(int pos)
    {
        // Linear search; an unknown pos returns 0, the same as the first capital, so callers
        // cannot tell the two apart.
        for (int i = 0; i < Const.MAP_CAPITAL_POS_LIST.Count; ++i)
        {
            if (Const.MAP_CAPITAL_POS_LIST[i] == pos)
            {
                return i;
            }
        }
        return 0;
    }

    /// <summary>
    /// Is governor
    /// </summary>
    /// <returns></returns>
    public static bool IsGovernor()
    {
        // Reads the flag from the player's own detail record; no capital is checked.
        return (PlayerModel.GetSelfPlayerDetail().m_is_governor);
    }

    /// <summary>
    /// Requests the recall dragon.
    /// </summary>
    /// <returns>The recall dragon.</returns>
    /// <param name="action_id">Action identifier.</param>
    public static MdNetParam RequestRecallDragon(long action_id)
    {
        // Only builds the request; the action id goes in as key0.
        MdNetParam _param = new MdNetParam(Const.s_server_url, "recall_knight_dragon");

        _param.AddParam("key0", action_id);

        return _param;
    }

    /// <summary>
    /// Requests the recall reinforce.
    /// </summary>
    /// <returns>The recall reinforce.</returns>
    /// <param name="action_id">Action identifier.</param>
    public static MdNetParam RequestRecallReinforce(long action_id)
    {
        // Same shape as RequestRecallDragon, but for the recall_reinforce command.
        MdNetParam _param = new MdNetParam(Const.s_server_url, "recall_reinforce");

        _param.AddParam("key0", action_id);

        return _param;
    }

    /// <summary>
    /// Requests the capital info.
    /// </summary>
    /// <returns>The capital info.</returns>
    /// <param name="pos">Position.</param>
    /// <param name="sid">Sid.</param>
    public static MdNetParam RequestCapitalInfo(int pos, int sid)
    {
        // The constructor's third argument, 19, is passed as given; position goes in key0 and
        // server id in key1.
        MdNetParam _param = new MdNetParam(Const.s_server_url, "op_get_little_throne_info", 19);

        _param.AddParam("key0", pos);

        _param.AddParam("key1", sid);

        return _param;
    }

    /// <summary>
    /// Requests recall all wild troop
    /// </summary>
    /// <returns>The recall all wild troop.</returns>
    public static MdNetParam RequestRecallAllTroop(int sid, int pos, int wild_type)
    {
        // The argument order here is sid then pos, the reverse of RequestCapitalInfo.
        MdNetParam _param = new MdNetParam(Const.s_server_url, "dismiss_all");

        _param.AddParam("key0", sid);

        _param.AddParam("key1", pos);

        _param.AddParam("key2", wild_type);

        return _param;
    }
}
