/*
 * Turns cached server JSON (UserData and the "svr_little_throne_info" table) and static game
 * config (GameData war zones, kingdom titles and occupy bonuses) into iron throne view data, and
 * builds MdNetParam request objects for throne actions. The only shared state is the kingdom title
 * list: UpdateServerTitleList fills it, and the title getters read it, so they see an empty list
 * until it has run. War-zone lookups treat each config key as a throne position id that maps to a
 * list of server ids. The entitle checks chain IsOverlord, the occupied throne position and that
 * throne's war zone.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class IronThroneModel
{
	/// <summary>
	/// The title cache. UpdateServerTitleList refills it and GetKingdomTitleList prunes it in
	/// place. Both return this same instance, so callers hold a live view that changes on the next
	/// update or prune.
	/// </summary>
	private static List<Title> m_kingdom_title_list = new List<Title>();

	public IronThroneModel()
	{
	}

    /// <summary>
    /// Reads the detail object keyed by the tile id as a string. When that JSON is invalid, the
    /// result keeps every field at its default and m_type stays unset. Troop total and reinforce
    /// count are filled only when the server sent them.
    /// </summary>
    public static ManorTileNeedData GetIronThroneTileNeedData(int tile_id)
    {
        ManorTileNeedData tile_data = new ManorTileNeedData();

        JSONObject iron_throne_detail = UserData.GetLittleThroneDetailInfoJson();
        if (JSONObject.IsValid(iron_throne_detail))
        {
            JSONObject tile_detail = iron_throne_detail[tile_id.ToString()];
            tile_data.m_type = MapTileBase.TYPE.IRON_THRONE;
            // The name is looked up as a CAPITAL manor on the super throne server, while m_type is
            // set to IRON_THRONE.
            tile_data.m_manor_name = ManorModel.GetManorName(MapTileBase.TYPE.CAPITAL, tile_id, Const.SUPER_THRONE_SVR_ID.ToString());
            tile_data.m_owner_data = ManorModel.GetManorOwnerData(iron_throne_detail[tile_id.ToString()]["owner"]);
            tile_data.m_al_brief = ManorModel.GetManorAlliance(iron_throne_detail[tile_id.ToString()]["al_info"]);
            // The owner's city position is stored as one int and converted to map coordinates
            // here.
            tile_data.m_player_coord = Util.IntToCoord(tile_data.m_owner_data.m_city_pos);
            tile_data.m_status = iron_throne_detail[tile_id.ToString()]["status"].n1;
            tile_data.m_status_end_time = iron_throne_detail[tile_id.ToString()]["end_time"].n1;
            // The stationed troop lookup is keyed by the tile type, the owning alliance id and the
            // tile id, so it depends on m_al_brief being parsed first.
            tile_data.m_station_troop = CapitalModel.GetStationTroop(tile_data.m_type, tile_data.m_al_brief.m_id, tile_id);

            if (tile_detail.HasField("troop_total_num")) {
                tile_data.m_total_troop = tile_detail["troop_total_num"].l;
            }
            if (tile_detail.HasField("reinforce_detail")) {
                // The queue count is the number of keys in reinforce_detail, one per reinforcement
                // entry.
                tile_data.m_reinforce_queue_num = tile_detail["reinforce_detail"].keys_count;
            }
        }

        return tile_data;
    }

    /// <summary>
    /// Returns false only when cur_time lies inside some war window and cur_sid is in that window's
    /// limit_sid list. Otherwise it returns true, including when no limit info is cached. For
    /// example, with btime 100, etime 200 and limit_sid [5], server 5 at time 200 gets false and at
    /// time 201 gets true.
    /// </summary>
    public static bool CanAttackOtherZonePlayer(long cur_time, int cur_sid)
    {
        bool can_atk = false;

		JSONObject war_limit_time_json = UserData.GetIronThroneWarLimitInfo();
		if (JSONObject.IsValid(war_limit_time_json) && war_limit_time_json.HasField("war_time"))
		{
			JSONObject war_limit_json = war_limit_time_json["war_time"];


			for(int i = 0; i < war_limit_json.keys_count; i++)
			{
				JSONObject data = war_limit_json[i];
				
				long start_time = data["btime"].l;
				long end_time = data["etime"].l;

				// Both window ends are inclusive.
				if(cur_time >= start_time && end_time >= cur_time)
				{
					JSONObject limit_sid_list_json = data["limit_sid"];

					for(int j = 0; j < limit_sid_list_json.keys_count; j++)
					{
						long json_sid = limit_sid_list_json[j].l;

						if(json_sid == cur_sid){
							return false;
						}
					}
				}
			}
		}

        return true;
    }


	/// <summary>
	/// Falls back to 0 when the info for that server and position is invalid or lacks the field.
	/// </summary>
	public static long GetIronThroneReinforceTroopNum(int sid, int pos)
	{
		long reinforce_troop_num = 0L;

		JSONObject iron_throne_detail = UserData.GetIronOrCapitalInfoJson(sid, pos);

		if(JSONObject.IsValid(iron_throne_detail) && iron_throne_detail.HasField("reinforce_troop_num"))
		{
			return iron_throne_detail["reinforce_troop_num"].l;
		}

		return reinforce_troop_num;
	}

	/// <summary>
	/// Converts each configured occupy bonus in dictionary enumeration order.
	/// </summary>
	public static List<BuffInfoBrief> GetOccupyBounds()
	{
		Dictionary<int, GameBaseData.Buff> bound_list = GameData.GetIronThroneOccupyBonus();
		List<BuffInfoBrief> ret = new List<BuffInfoBrief>();

		foreach(KeyValuePair<int, GameBaseData.Buff> p in bound_list)
		{
			BuffInfoBrief d = ParseBuffInfo(p.Value);
			ret.Add(d);
		}

		return ret;
	}

	/// <summary>
	/// The buff id and bonus are read from fixed positions in data.list given by BUFF_ATTRS; the
	/// reward type is then derived from the id.
	/// </summary>
	public static BuffInfoBrief ParseBuffInfo(GameBaseData.Buff data)
	{
		BuffInfoBrief bound_detail = new BuffInfoBrief();

		bound_detail.m_id = data.list[(int)BUFF_ATTRS.BUFF_ID];
		bound_detail.m_bonus = data.list[(int)BUFF_ATTRS.BUFF_BONUS];
		bound_detail.m_bound_type = BuffInfoModel.GetBuffRewardTypeById(bound_detail.m_id);

		return bound_detail;
	}


	/// <summary>
	/// Walks backwards so RemoveAt never shifts an entry that has not been checked yet. Titles with
	/// a negative m_sid (unheld) are kept. Held titles on servers the player cannot entitle are
	/// removed, so for a non-overlord every held title drops out until the next
	/// UpdateServerTitleList.
	/// </summary>
	public static List<Title> GetKingdomTitleList()
    {
        for (int i = m_kingdom_title_list.Count - 1; i >= 0; i--)
        {
            var title = m_kingdom_title_list[i];

            if (title.m_sid >= 0 && !CanEntitleTargetServer(title.m_sid))
            {
                m_kingdom_title_list.RemoveAt(i);
            }
        }

        return m_kingdom_title_list;
    }

	/// <summary>
	/// Linear search. An unknown id yields a new default Title rather than null, so callers must
	/// check the fields instead of null.
	/// </summary>
	public static Title GetKingdomTitle(int id)
	{
		var title = new Title();

		for (int i = 0; i < m_kingdom_title_list.Count; i++)
		{
			if (m_kingdom_title_list[i].m_id == id)
			{
				title = m_kingdom_title_list[i];
				break;
			}
		}

		return title;
	}

    /// <summary>
    /// Only location and alliance id are filled; owner uid is left at its default.
    /// </summary>
    public static List<IronThroneBasic> GetIronThroneListOwnedByAlliance(int alliance_id)
    {
        DataTable dt = DataManager.GetTable("svr_little_throne_info");
        if (dt == null)
        {
            return new List<IronThroneBasic>();
        }

        JSONObject throne_decl_data = dt.m_data;
        if (throne_decl_data == null || (!JSONObject.IsValid(throne_decl_data)) || (!throne_decl_data.IsArray()))
        {
            return new List<IronThroneBasic>();
        }

        int count = throne_decl_data.list_count;

        List<IronThroneBasic> retList = new List<IronThroneBasic>();

        for (int i = 0; i < count; i++)
        {
            JSONObject json = throne_decl_data[i];

            if (json["sid"].n1 == Const.SUPER_THRONE_SVR_ID
                && json["alid"].n1 == alliance_id)
            {
                IronThroneBasic item = new IronThroneBasic();
                item.m_location = new TileLocation()
                {
                    m_sid = json["sid"].n1,
                    m_pos_id = json["pos"].n1,
                };
                item.m_owner = new IronThroneOwner()
                {
                    m_alliance_id = alliance_id
                };

                retList.Add(item);
            }
        }

        return retList;
    }

    /// <summary>
    /// True only when the current user's uid is the owner of the super throne server row at this
    /// position.
    /// </summary>
    public static bool IsIronThroneOccupier(int pos)
    {
        DataTable dt = DataManager.GetTable("svr_little_throne_info");
        if (dt == null)
        {
            return false;
        }

        JSONObject throne_decl_data = dt.m_data;
        if (throne_decl_data == null || (!JSONObject.IsValid(throne_decl_data)) || (!throne_decl_data.IsArray()))
        {
            return false;
        }

        int count = throne_decl_data.list_count;

        for (int i = 0; i < count; i++)
        {
            JSONObject json = throne_decl_data[i];

            if (json["sid"].n1 == Const.SUPER_THRONE_SVR_ID
                && json["pos"].n1 == pos
                && json["uid"].n1 == UserData.GetUserId())
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Rebuilds the cache in two passes. First come the grant entries from the IronThrone array,
    /// each read by ParseKingdomTitle as [sid, title id, awarded time]. Then come the config titles
    /// 71–77 that had no entry, added as unheld. The list is sorted by id and broadcast, then
    /// returned.
    /// </summary>
    public static List<Title> UpdateServerTitleList()
    {
        if (m_kingdom_title_list == null)
            m_kingdom_title_list = new List<Title>();

        m_kingdom_title_list.Clear();

        var data_dict = GameData.GetKingdomTitleDict();
        var game_data = new Dictionary<int, GameBaseData.KingdomTitle>();

        foreach (var p in data_dict)
        {
            var title_id = p.Key;
            var title = p.Value;

            // The inclusive range admits seven title ids as unheld candidates.
            if (title_id >= 71 && title_id <= 77)
            {
                game_data.Add(title_id, title);
            }
        }

        var json = UserData.GetKingdomTitleJson();

        var roles = json["IronThrone"];

        for (int i = 0; i < roles.list_count; i++)
        {
            var title_json = roles[i];
            int id = (int)title_json[0].l;
            // Index 1 of each entry is the title id; ParseKingdomTitle reads the same entry again
            // for sid and award time.
            int title_id = (int)title_json[1].l;

            var title = ParseKingdomTitle(title_id, title_json);
            m_kingdom_title_list.Add(title);

            // A title with a grant entry, held or not, is removed from the fallback set, so
            // it is not added a second time as unheld.
            if (game_data.ContainsKey(title_id))
            {
                game_data.Remove(title_id);
            }
        }

        // These candidates had no grant entry. A null JSON gives them m_sid -2 and m_has_occupy
        // false, and ids whose config type is not IRON_THRONE come back as -1 and are skipped.
        foreach (var p in game_data)
        {
            var title = ParseKingdomTitle(p.Key, null);

            if (title.m_id >= 0)
                m_kingdom_title_list.Add(title);
        }

        // Sorting by id fixes the display order whatever order the server array used.
        m_kingdom_title_list.Sort((x, y) => x.m_id.CompareTo(y.m_id));

        // Broadcast only after the list is complete, so listeners that read the cache see the new
        // contents.
        MsgManager.Broadcast(MsgHelper.Action("user", "kingdom_title_update"), null);

        return m_kingdom_title_list;
    }

    /// <summary>
    /// Filters the cache by m_sid; a sid of -2 returns the titles nobody holds.
    /// </summary>
    public static List<Title> GetServerOwnTitle(int sid)
    {
        var list = new List<Title>();
        for (int i = 0; i < m_kingdom_title_list.Count; i++)
        {
            if (m_kingdom_title_list[i].m_sid == sid)
            {
                list.Add(m_kingdom_title_list[i]);
            }
        }
        return list;
    }

	public static List<int> GetSelfWarZoneSvrList()
	{
		int sid = PlayerModel.GetSelfPlayerDetail().m_kindom_id;
		return GetWarZoneSvrListBySvrId(sid);
	}


	/// <summary>
	/// Returns the first zone whose server list contains sid. The list is the config's own
	/// instance, not a copy; when no zone matches, a new empty list is returned.
	/// </summary>
	public static List<int> GetWarZoneSvrListBySvrId(int sid)
	{

		Dictionary<int, GameBaseData.IronThroneWarZone> dict = GameData.GetIronThroneWarZoneDict();
		
		foreach(var p in dict)
		{
			GameBaseData.IronThroneWarZone val = p.Value;

			foreach(int sid_in_up_list in val.sid_list)
			{
				if(sid_in_up_list == sid)
				{
					return val.sid_list;
				}
			}
		}
		return new List<int>();
	}

	public static List<int> GetWarZoneSvrListByThronePosId(int pos_id)
	{
		
		Dictionary<int, GameBaseData.IronThroneWarZone> dict = GameData.GetIronThroneWarZoneDict();

		if(dict.ContainsKey(pos_id))
		{
			return dict[pos_id].sid_list;
		}
			
		return new List<int>();
	}


	/// <summary>
	/// Keeps ServerModel's order, not the zone's. Zone servers missing from ServerModel's list are
	/// left out.
	/// </summary>
	public static List<ServerBrief> GetWarZoneSvrbriefListByThronePosId(int pos_id)
	{
		List<ServerBrief> server_list = new List<ServerBrief>();

		List<int> sid_list = GetWarZoneSvrListByThronePosId(pos_id);
		List<ServerBrief> cur_all_b_svr_list = ServerModel.GetServerList();
		for(int i=0; i<cur_all_b_svr_list.Count; i++)
		{
			if(sid_list.IndexOf(cur_all_b_svr_list[i].m_id)>=0)
			{
				server_list.Add(cur_all_b_svr_list[i]);
			}
		}

		return server_list;
	}

	/// <summary>
	/// Returns the zone's key, which is the throne position id, or -1 when sid is in no zone.
	/// </summary>
	public static int GetWarZoneIdBySid(int sid)
	{

		Dictionary<int, GameBaseData.IronThroneWarZone> dict = GameData.GetIronThroneWarZoneDict();
		
		foreach(var p in dict)
		{
			GameBaseData.IronThroneWarZone val = p.Value;
			int pos_id = p.Key;

			foreach(int sid_in_up_list in val.sid_list)
			{
				if(sid_in_up_list == sid)
				{
					return pos_id;
				}
			}
		}
		return -1;
	}

	/// <summary>
	/// Joins names with commas. For example, servers named A, B and C give "A,B,C"; an empty zone
	/// gives an empty string.
	/// </summary>
	public static string GetWarZoneSvrListNameByThronePosId(int pos_id)
	{
		string name = string.Empty;
		List<ServerBrief> b_svr_list = GetWarZoneSvrbriefListByThronePosId(pos_id);
		if(b_svr_list.Count > 0)
		{
			name = b_svr_list[0].m_name;
		}

		for(int i=1; i<b_svr_list.Count; i++)
		{
			name += ","+b_svr_list[i].m_name;
		}
		return name;
	}

	public static bool IsSelfWarZoneIronThrone(int pos)
	{
		List<int> sid_list = GetWarZoneSvrListByThronePosId(pos);
		int user_sid = UserData.GetKindomId();

		for(int i=0; i<sid_list.Count; i++)
		{
			if(sid_list[i] == user_sid)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// The same search as GetWarZoneIdBySid, but a server in no zone yields 0 instead of -1.
	/// </summary>
	public static int GetWarZoneIronThronePos(int cur_sid)
	{
		int pos_id = 0;
		Dictionary<int, GameBaseData.IronThroneWarZone> dict = GameData.GetIronThroneWarZoneDict();
		
		foreach(var p in dict)
		{
			List<int> sid_list = p.Value.sid_list;
			foreach(int sid in sid_list)
			{
				if(sid == cur_sid)
				{
					return p.Key;
				}
			}
		}

		return pos_id;
	}

	public static int GetSelfWarZoneIronThronePos()
	{
		return GetWarZoneIronThronePos(UserData.GetKindomId());
	}

	/// <summary>
	/// True when sid and the user's kingdom share a war zone; false when sid belongs to no zone.
	/// </summary>
	public static bool IsSelfWarZonePlayer(int sid)
	{
		List<int> sid_list = GetWarZoneSvrListBySvrId(sid);
		int user_sid = UserData.GetKindomId();
		for(int i=0; i<sid_list.Count; i++)
		{
			if(sid_list[i] == user_sid)
			{
				return true;
			}
		}

		return false;
	}


	/// <summary>
	/// Gets the occupied iron throne pos.
	/// </summary>
	/// <returns>The occupied iron throne pos.</returns>
	public static long GetOccupiedIronThronePos()
	{
		return PlayerModel.GetSelfPlayerDetail().m_iron_throne_pos_id;
	}


	/// <summary>
	/// Keeps the default "Iron Throne" when the super throne world lookup fails or pos matches none
	/// of the first four entries of MAP_IRON_THRONE_POS_LIST. Each of those four maps to one
	/// province name field.
	/// </summary>
	public static string GetIronThroneNameByPosId(int pos_id)
	{
		string name = "Iron Throne";

		DocmBaseData.World w;
		w = new DocmBaseData.World();
		if(DocmData.TryGetWorldById(Const.SUPER_THRONE_SVR_ID, ref w))
		{
			if(pos_id == Const.MAP_IRON_THRONE_POS_LIST[0])
			{
				name = w.province_200200;
			}
			else if(pos_id == Const.MAP_IRON_THRONE_POS_LIST[1])
			{
				name = w.province_600200;
			}
			else if(pos_id == Const.MAP_IRON_THRONE_POS_LIST[2])
			{
				name = w.province_200600;
			}
			else if(pos_id == Const.MAP_IRON_THRONE_POS_LIST[3])
			{
				name = w.province_600600;
			}
		}
		
		return name;
	}

    /// <summary>
    /// Counts every super throne server row, with no check on owner uid or alliance.
    /// </summary>
    public static int GetSelfOrAllianceIronThroneOccupiedCount()
    {
        DataTable dt = DataManager.GetTable("svr_little_throne_info");
        if (dt == null)
        {
            return 0;
        }

        JSONObject throne_decl_data = dt.m_data;
        if (throne_decl_data == null || (!JSONObject.IsValid(throne_decl_data)) || (!throne_decl_data.IsArray()))
        {
            return 0;
        }

        int count = throne_decl_data.list_count;

        int ret_count = 0;

        for (int i = 0; i < count; i++)
        {
            JSONObject json = throne_decl_data[i];

            if (json["sid"].n1 == Const.SUPER_THRONE_SVR_ID)
            {
                ret_count++;
            }
        }

        return ret_count;
    }

    /// <summary>
    /// Counts the super throne server rows whose uid is the current user.
    /// </summary>
    public static int GetSelfIronThroneOccupiedCount()
    {
        DataTable dt = DataManager.GetTable("svr_little_throne_info");
        if (dt == null)
        {
            return 0;
        }

        JSONObject throne_decl_data = dt.m_data;
        if (throne_decl_data == null || (!JSONObject.IsValid(throne_decl_data)) || (!throne_decl_data.IsArray()))
        {
            return 0;
        }

        int count = throne_decl_data.list_count;

        int ret_count = 0;
        int uid = UserData.GetUserId();

        for (int i = 0; i < count; i++)
        {
            JSONObject json = throne_decl_data[i];

            if (json["sid"].n1 == Const.SUPER_THRONE_SVR_ID
                && json["uid"].n1 == uid)
            {
                ret_count++;
            }
        }

        return ret_count;
    }

    /// <summary>
    /// Builds one item per throne position. The dictionary drops repeated rows for the same
    /// position, and the result follows its enumeration order.
    /// </summary>
    public static List<IronThroneBasic> GetSelfOrAllianceOccupiedIronThrone()
    {
        DataTable dt = DataManager.GetTable("svr_little_throne_info");
        if (dt == null)
        {
            return new List<IronThroneBasic>();
        }

        JSONObject throne_decl_data = dt.m_data;
        if (throne_decl_data == null || (!JSONObject.IsValid(throne_decl_data)) || (!throne_decl_data.IsArray()))
        {
            return new List<IronThroneBasic>();
        }

        int count = throne_decl_data.list_count;

        List<IronThroneBasic> retList = new List<IronThroneBasic>();
        Dictionary<int, IronThroneBasic> tempDict = new Dictionary<int, IronThroneBasic>();

        for (int i = 0; i < count; i++)
        {
            JSONObject json = throne_decl_data[i];

            if (json["sid"].n1 == Const.SUPER_THRONE_SVR_ID)
            {
                IronThroneBasic item = new IronThroneBasic();
                int pos_id = (int)json["pos"].l;
                item.m_location = new TileLocation()
                {
                    m_pos_id = pos_id,
                    m_sid = Const.SUPER_THRONE_SVR_ID,
                };
                item.m_owner = new IronThroneOwner()
                {
                    m_id = json["uid"].n1,
                    m_alliance_id = json["alid"].n1
                };

                // The first row seen for a position wins; later rows with that position are
                // ignored.
                if (!tempDict.ContainsKey(pos_id))
                    tempDict.Add(pos_id, item);
            }
        }

        foreach (var p in tempDict)
            retList.Add(p.Value);

        return retList;
    }
    public static bool IsOverlord()
    {
        var user = PlayerModel.GetSelfPlayerDetail();

        return user.m_is_overlord;
    }

    public static bool CanEntitlePlayerInCurrentSvr()
    {
        int target_sid = MapModel.CurrMapSvrId;

        return CanEntitleTargetServer(target_sid);
    }

    /// <summary>
    /// Needs overlord status. The occupied throne position, narrowed to int, selects a war zone,
    /// and only servers in that zone qualify. A position that is no zone key gives an empty list,
    /// so the result is false.
    /// </summary>
    public static bool CanEntitleTargetServer(int sid)
    {
        if (!IsOverlord())
        {
            return false;
        }

        int pos = (int)GetOccupiedIronThronePos();

        var warzone_list = GetWarZoneSvrListByThronePosId(pos);

        if (warzone_list.Contains(sid))
            return true;

        return false;
    }

    /// <summary>
    /// Uses sid1's zone only, so if sid1 is in no zone the result is false even when sid1 equals
    /// sid2.
    /// </summary>
    public static bool AreServersInSameWarZone(int sid1, int sid2)
    {

        List<int> sid_list = GetWarZoneSvrListBySvrId(sid1);

        return sid_list.Contains(sid2);
    }

    /// <summary>
    /// Only builds the request; the caller sends it, with the action id as key0.
    /// </summary>
    public static MdNetParam RequestRecallDragon(long action_id)
    {
        var param = new MdNetParam(Const.s_server_url, "recall_knight_dragon", 0);
        param.AddParam("key0", action_id);

        return param;
    }

    public static MdNetParam RequestRecallReinforce(long action_id)
    {
        var param = new MdNetParam(Const.s_server_url, "recall_reinforce", 0);
        param.AddParam("key0", action_id);

        return param;
    }

	/// <summary>
	/// key1 packs the occupied throne position into the upper 32 bits and the title id into the
	/// lower bits. For example, position 5 and title 72 give 5 &lt;&lt; 32 = 21474836480, plus 72,
	/// which is 21474836552.
	/// </summary>
	public static MdNetParam RequestKingdomDub(int targer_sid, int title_id)
	{
		var param = new MdNetParam(Const.s_server_url, "super_throne_dub_kingdom_title", 0);
		param.AddParam("key0", targer_sid);

		
		long key1 = (GetOccupiedIronThronePos() << 32) + title_id;
		param.AddParam("key1", key1);

		return param;
	}

    /// <summary>
    /// Uses the same position and title packing as RequestKingdomDub; key0 is the target player and
    /// key2 that player's kingdom server.
    /// </summary>
    public static MdNetParam RequestManorDub(int targer_uid, int title_id, int k_sid)
    {
        var param = new MdNetParam(Const.s_server_url, "super_throne_dub_title", 0);
        param.AddParam("key0", targer_uid);

        long key1 = (GetOccupiedIronThronePos() << 32) + title_id;
        param.AddParam("key1", key1);
        param.AddParam("key2", k_sid);

        return param;
    }

    /// <summary>
    /// key0 carries the throne position and key1 the server id.
    /// </summary>
    public static MdNetParam RequestIronThroneInfo(int pos, int sid)
    {
        var param = new MdNetParam(Const.s_server_url, "op_get_little_throne_info", 19);
        param.AddParam("key0", pos);
        param.AddParam("key1", sid);

        return param;
    }


    /// <summary>
    /// Builds one Title from config and, when given, a grant entry. A title whose config type is
    /// not IRON_THRONE comes back with m_id -1 and no other fields set. The entry is applied only
    /// when its index 1 equals id.
    /// </summary>
    private static Title ParseKingdomTitle(int id, JSONObject title_json)
    {
        var data = new Title();
        data.m_id = id;

        var title_data = new GameBaseData.KingdomTitle();
        GameData.TryGetKingdomTitleById(data.m_id, ref title_data);
        if (title_data.type != (int)KINGDOM_TITLE_TYPE.IRON_THRONE)
        {
            data.m_id = -1;
            return data;
        }

        data.m_has_occupy = false;
        // -2 marks a title with no grant entry; GetKingdomTitleList keeps every negative sid.
        data.m_sid = -2;
        if (JSONObject.IsValid(title_json) && (int)title_json[1].l == id)
        {
            data.m_sid = title_json[0].n1;
            // A negative sid in the entry leaves m_has_occupy false, but the award time is still
            // read.
            if (data.m_sid >= 0)
                data.m_has_occupy = true;
            data.m_awarded_time = title_json[2].l;
        }
        var title_desc = new DocmBaseData.TitleDesc();
        // Without a description, the name falls back to the id as text, and desc and buff_desc
        // stay at their defaults.
        if (!DocmData.TryGetKingdomTitleDescById(data.m_id, ref title_desc))
        {
            title_desc.name = data.m_id.ToString();
        }
        data.m_name = title_desc.name;
        data.m_desc = title_desc.desc;
        data.m_buff_desc = title_desc.buff_desc;
        data.m_no_bg_icon_name = DataUtil.GetIconName(ICON_TYPE.KINGDOM_BUFF_HONOR_TITLE, data.m_id);
        data.m_icon_name = DataUtil.GetIconName(ICON_TYPE.KINGDOM_HONOR_TITLE, data.m_id);
        data.m_type = title_data.type;
        data.m_duration_time = title_data.time;
        data.m_effect = title_data.effect;
        data.m_buff_list = new List<BuffInfoBrief>();
        var buff_dict = title_data.buff;
        foreach (var pp in buff_dict)
        {
            // Buffs are parsed by ManorModel's ParseBuffInfo, not the one in this class.
            var buff = ManorModel.ParseBuffInfo(pp.Value);
            data.m_buff_list.Add(buff);
        }


        return data;
    }
}
