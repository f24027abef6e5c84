/*
 * Caches and serves throne, fortress and title data for the map screens, and builds the server
 * requests that change them. Tile views come from GetManorTileNeedData, which dispatches by server
 * and encampment type and fills owner, alliance, status and garrison from the throne JSON held by
 * UserData. Titles flow from UserData's title JSON through ParseTitle into two static caches.
 * m_all_title_dic is keyed by server, rebuilt by UpdateAllTitleInfo and patched by
 * UpdateAllTitleIncInfo. m_user_title_dic is keyed by holder, rebuilt by ParseTitleOwner and
 * patched by UpdateTitleOwner. Each full rebuild has to run before its incremental update, and
 * every title lookup reads whatever state those calls last left.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ManorModel {
    /// <summary>
    /// The kind of place whose stationed troops GetStationTroop reads for the throne.
    /// </summary>
    public const int SUSTER_BASE_INDEX_STATION_THRONE = MapTileBase.TYPE.THRONE;
    private static List<Title> m_other_svr_title_list = new List<Title>();
    //<server_id,list<Title>>
    private static Dictionary<int, List<Title>> m_all_title_dic = new Dictionary<int, List<Title>>();
    //<user_id,list<Title>>
    private static Dictionary<int, List<Title>> m_user_title_dic = new Dictionary<int, List<Title>>();

    /// <summary>
    /// Parses a fresh list on every call from UserData's alliance throne JSON, reading each child's
    /// n1 in key order; invalid JSON gives an empty list.
    /// </summary>
    public static List<int> GetAllianceThroneServerList()
    {
        List<int> server_list = new List<int>();

        JSONObject list_data = UserData.GetAllianceThroneServerListJson();
        if (JSONObject.IsValid(list_data))
        {
            int count = list_data.keys_count;
            for(int i=0; i<count; i++)
            {
                server_list.Add(list_data[i].n1);
            }
        }
        
        return server_list;
    }


    /// <summary>
    /// Re-reads the JSON on each call through GetAllianceThroneServerList, so the answer always
    /// follows the latest UserData state.
    /// </summary>
    public static bool IsAllianceOccupyThrone(int server_id)
    {
        List<int> server_list = GetAllianceThroneServerList();
        return server_list.Contains(server_id);
    }
    

    /// <summary>
    /// Empties the per-server title cache and m_other_svr_title_list but leaves m_user_title_dic as
    /// it is; that map is only reset by ParseTitleOwner.
    /// </summary>
    public static void UnInit()
    {
        if (m_other_svr_title_list != null)
            m_other_svr_title_list.Clear();
        if (m_all_title_dic != null)
            m_all_title_dic.Clear();
    }

    /// <summary>
    /// The server id is passed as text, which the three-argument overload parses back with
    /// int.Parse for throne tiles.
    /// </summary>
    public static string GetManorName(MapTileBase mtb) {
        return GetManorName(mtb.m_tile_type, mtb.m_tile_id, mtb.m_server_id.ToString());
    }

    /// <summary>
    /// Dispatch order matters. Const.SUPER_THRONE_SVR_ID takes precedence over every encampment
    /// type, sending IRON_THRONE to IronThroneModel and everything else, THRONE included, to
    /// SuperManorModel. On other servers THRONE, CAPITAL and the two alliance building types each
    /// go to their own model. Any other type returns the empty ManorTileNeedData created first.
    /// building_id is read only by the alliance building branch.
    /// </summary>
    public static ManorTileNeedData GetManorTileNeedData(int tile_id = Const.THRONE_POS,int sid = 0,ENCAMP_TYPE encamp_type = ENCAMP_TYPE.THRONE, Int64 building_id = 1)
    {
        ManorTileNeedData data = new ManorTileNeedData();
		if (sid == Const.SUPER_THRONE_SVR_ID)
		{
            if (encamp_type == ENCAMP_TYPE.IRON_THRONE)
            {
                data = IronThroneModel.GetIronThroneTileNeedData(tile_id);
            }
            else
            {
                data = SuperManorModel.GetManorTileNeedData(tile_id);
            }
		}
		else if (encamp_type == ENCAMP_TYPE.THRONE)
		{
			data = GetThroneManorTileNeedData(tile_id, sid);
		}
        else if (encamp_type == ENCAMP_TYPE.CAPITAL)
        {
            data = CapitalModel.GetCapitalTileNeedData(tile_id, sid);
        }
        else if(encamp_type == ENCAMP_TYPE.BUFF_BUILDING ||encamp_type == ENCAMP_TYPE.FORTRESS)
        {
            data = AllianceBuildingModel.GetAllianceBuildingTileNeedData(building_id);
        }
        return data;
    }

	/// <summary>
	/// Reads the entry for tile_id in UserData's throne JSON; when the JSON is invalid the returned
	/// data keeps its defaults. The tile key must exist, since every field is read from
	/// throneInfo[tile_id]. The owner's city_pos is turned into a map coordinate. The garrison
	/// comes from GetStationTroop, which reads the Const.THRONE_POS entry of the matching throne
	/// JSON whatever tile_id is.
	/// </summary>
	public static ManorTileNeedData GetThroneManorTileNeedData(int tile_id,int sid)
	{
		ManorTileNeedData data = new ManorTileNeedData();
		JSONObject throneInfo = UserData.GetThroneInfoJson();
		if (JSONObject.IsValid (throneInfo)) {
            data.m_type = MapTileBase.TYPE.THRONE;
            data.m_manor_name = GetManorName(MapTileBase.TYPE.THRONE,tile_id,sid.ToString());
			data.m_owner_data = GetManorOwnerData (throneInfo [tile_id.ToString()]["owner"]);
			data.m_al_brief = GetManorAlliance (throneInfo [tile_id.ToString()]["al_info"]);
			data.m_player_coord = Util.IntToCoord(data.m_owner_data.m_city_pos);


			data.m_status = throneInfo [tile_id.ToString()] ["status"].n1;
			data.m_status_end_time = throneInfo [tile_id.ToString()] ["end_time"].n1;

			data.m_station_troop = GetStationTroop(data.m_type,data.m_al_brief.m_id,sid);

			// A notice that is empty after reformatting is replaced by label L59029.
			data.m_notice = DataUtil.ReFormatString (throneInfo [tile_id.ToString()] ["notice"].str);
			if (string.IsNullOrEmpty (data.m_notice)) {
				data.m_notice = DocmData.GetLabel (Label.L59029);
			}
		}

		return data;
	}
    /// <summary>
    /// Same layout as GetThroneManorTileNeedData and also read from the throne JSON, but typed
    /// FORTRESS. GetStationTroop is called with is_fortress, so the garrison comes from UserData's
    /// fortress detail instead.
    /// </summary>
    private static ManorTileNeedData GetFortressTileNeedData(int tile_id,int sid)
    {
        ManorTileNeedData data = new ManorTileNeedData();

        JSONObject throneInfo = UserData.GetThroneInfoJson();
        if (JSONObject.IsValid(throneInfo))
        {
            data.m_type = MapTileBase.TYPE.FORTRESS;
            data.m_manor_name = GetManorName(MapTileBase.TYPE.FORTRESS, tile_id, sid.ToString());
            data.m_owner_data = GetManorOwnerData(throneInfo[tile_id.ToString()]["owner"]);
            data.m_al_brief = GetManorAlliance(throneInfo[tile_id.ToString()]["al_info"]);
            data.m_player_coord = Util.IntToCoord(data.m_owner_data.m_city_pos);


            data.m_status = throneInfo[tile_id.ToString()]["status"].n1;
            data.m_status_end_time = throneInfo[tile_id.ToString()]["end_time"].n1;

            data.m_station_troop = GetStationTroop(data.m_type, data.m_al_brief.m_id, sid, false);

            data.m_notice = DataUtil.ReFormatString(throneInfo[tile_id.ToString()]["notice"].str);
            if (string.IsNullOrEmpty(data.m_notice))
            {
                data.m_notice = DocmData.GetLabel(Label.L59029);
            }
        }

        return data;
    }

	/// <summary>
	/// True only when the JSON for that server kind (super throne JSON for
	/// Const.SUPER_THRONE_SVR_ID, throne JSON otherwise) is valid and has a key for
	/// Const.THRONE_POS.
	/// </summary>
	public static bool ManorDataIsVaild(int sid)
	{
		JSONObject throneInfo = null;
		if (sid == Const.SUPER_THRONE_SVR_ID)
			throneInfo = UserData.GetSuperThroneInfoJson ();
		else
			throneInfo = UserData.GetThroneInfoJson ();
		if (JSONObject.IsValid(throneInfo)) {
			if (throneInfo.HasField(Const.THRONE_POS.ToString())) {
                return true;
            }
		}
		return false;
	}
	/// <summary>
	/// Expects a valid owner object. uid, name, avatar, vip_level, city_pos and sid are read
	/// without checks, while ksid and sex are optional and keep their defaults when absent. The uid
	/// is read as a long and cast to int.
	/// </summary>
	public static ManorOwnerData GetManorOwnerData(JSONObject data)
	{
		ManorOwnerData owner_data = new ManorOwnerData ();
		owner_data.m_id = (int)data ["uid"].l;
		owner_data.m_name = data ["name"].str; 
		owner_data.m_avatar = data ["avatar"].n1; 
		owner_data.m_vip_level = data["vip_level"].n1;
		owner_data.m_city_pos = data ["city_pos"].n1; 
        owner_data.m_sid = data["sid"].n1;
        if (data.HasField("ksid")) {
            owner_data.m_kid = data["ksid"].n1;
        }
        if (data.HasField("sex"))
        {
            owner_data.m_gender_type = data["sex"].n1;
        }
        return owner_data;
	}

	/// <summary>
	/// m_id is preset to -1 so a missing or invalid al_info reads as no alliance;
	/// GetThroneManorTileNeedData passes this id on to GetStationTroop's chancellor check. Both
	/// flag icon names are built from the same flag number.
	/// </summary>
	public static AllianceBrief GetManorAlliance(JSONObject data)
	{
		AllianceBrief al_brief = new AllianceBrief ();
		al_brief.m_id = -1;
		if (JSONObject.IsValid(data))
		{
			al_brief.m_id = (int)data ["alid"].l; 
			al_brief.m_nick_name = data ["al_nick"].str; 
			al_brief.m_name = data ["al_name"].str; 
			al_brief.m_force = data ["al_force"].l; 
			al_brief.m_member_num = data ["member"].n1 ;
			al_brief.m_flag_big_icon_name = DataUtil.GetIconName(ICON_TYPE.ALLIANCE_FLAG_BIG,data ["flag"].n1); 
			al_brief.m_flag_small_icon_name = DataUtil.GetIconName(ICON_TYPE.ALLIANCE_FLAG_SMALL,data ["flag"].n1); 
            al_brief.m_kid = data["sid"].n1;
		}
		return al_brief;
	}

    /// <summary>
    /// Throne and super throne tiles take the throne_name of the world entry for svr_id. int.Parse
    /// throws on non-numeric text, and the dictionary indexer throws if that server is absent.
    /// Occupied main cities scan every world entry for text containing "province_" plus pos and
    /// keep the last match. Any other type returns an empty string.
    /// </summary>
    public static string GetManorName(int type, int pos, string svr_id) {
		string name = string.Empty;
		var world = DocmData.GetWorldDict();
		if (type == MapTileBase.TYPE.THRONE || type == MapTileBase.TYPE.SUPER_THRONE_TILE)
		{
			name = world[int.Parse(svr_id)].throne_name;
		}
        else if(type == MapTileBase.TYPE.OCCUPY_MAIN_CITY) {
            foreach (var item in world) {
                if (item.Value.ToString().Contains("province_" + pos)) {
                    name = item.Value.ToString();
                }
            }
        }
		return name;
	}

	/// <summary>
	/// Remaining reinforcement troop capacity is the limit minus the troops already sent, e.g.
	/// 500000 - 120000 = 380000. A missing limit field gives 0, and the used count is read without
	/// its own check. manorInfo must not be null.
	/// </summary>
	public static Int64 GetThroneReinforceLimit()
	{
		JSONObject manorInfo = UserData.GetManorJson ();
		if (manorInfo.HasField ("reinforce_troop_limit")) {
			Int64 reinforce_troop_limit = manorInfo ["reinforce_troop_limit"].n1;
			Int64 used_reinforce_troop_limit = manorInfo ["reinforce_troop_num"].n1;
			return reinforce_troop_limit  - used_reinforce_troop_limit;
		} else {
			return 0;
		}
	}

	/// <summary>
	/// Same subtraction for reinforcement queues, e.g. a limit of 5 with 3 used leaves 2; a missing
	/// reinforce_limit gives 0.
	/// </summary>
	public static int GetThroneReinforceQueueLimit()
	{
		JSONObject manorInfo = UserData.GetManorJson ();
		if (manorInfo.HasField ("reinforce_limit")) {
			int reinforce_queue_limit = manorInfo ["reinforce_limit"].n1;
			int used_reinforce_queue_limit = manorInfo ["reinforce_num"].n1;
			return reinforce_queue_limit - used_reinforce_queue_limit;
		} else {
			return 0;
		}
	}
	/// <summary>
	/// Returns -1 when the manor JSON has no alid, the same no-alliance value GetManorAlliance
	/// uses.
	/// </summary>
	public static int GetThroneOccupyAllianceId()
	{
		JSONObject manorInfo = UserData.GetManorJson ();
		if (manorInfo.HasField ("alid")) {
			int alliance_id = manorInfo ["alid"].n1;
			return alliance_id;
		} else {
			return -1;
		}
	}
	/// <summary>
	/// Builds a fresh list, so callers can reorder it without touching the cache; server_id -1
	/// means the current map server.
	/// </summary>
	public static List<Title> GetTitleList(int type,int effect = -1, int server_id = -1) {
        server_id = server_id == -1 ? MapModel.GetMapSvrId() : server_id;
        List<Title> title_list = new List<Title>();
        if (m_all_title_dic.ContainsKey(server_id)) {
            title_list.AddRange(m_all_title_dic[server_id]);
        }
        //局内局外合并
        Dictionary<int,GameBaseData.Title> game_title_dict = GameData.GetTitleDict();
		// Config titles with ids 802 to 810 start as placeholders. Any that the super-server list
		// supplies for this server are dropped below, so they are not added twice.
		Dictionary<int,GameBaseData.Title> normal_title_dict = new Dictionary<int, GameBaseData.Title>();
		foreach(KeyValuePair<int,GameBaseData.Title> title in game_title_dict)
		{
			int title_id = title.Key;
			GameBaseData.Title title_data = title.Value;
			if(title_id >801 && title_id<=810)
			{
				normal_title_dict.Add(title_id,title_data);
			}
		}
		// Super-server titles join the list when their m_sid is still negative (ParseTitle's -2
		// default when no owner record was parsed), when IronThroneModel puts their server in the
		// same war zone, or when their type is 101 or 801. This is skipped for the super server
		// itself, whose own list was already added.
		if (server_id != Const.SUPER_THRONE_SVR_ID && m_all_title_dic.ContainsKey(Const.SUPER_THRONE_SVR_ID))
		{
			List<Title> super_title_list = m_all_title_dic[Const.SUPER_THRONE_SVR_ID];
			foreach(Title title in super_title_list)
			{
				if (title.m_sid<0 || IronThroneModel.AreServersInSameWarZone(title.m_sid, server_id) || title.m_type ==101 || title.m_type == 801)
				{
					title_list.Add(title);
					if(normal_title_dict.ContainsKey(title.m_id)){
						normal_title_dict.Remove(title.m_id);
					}
				}
			}
		}
		// Remaining placeholders are parsed without owner JSON; entries whose m_id comes back
		// negative are skipped.
		foreach(KeyValuePair<int,GameBaseData.Title> normal_title in normal_title_dict)
		{
			Title title = ParseTitle(normal_title.Key,null,0);
			if(title.m_id >=0){
				title_list.Add(title);
			}
		}
        
        // type 0 keeps everything, including ids 1, 101 and 801. Any other type keeps only
        // matching titles and always drops those three ids. When effect is not -1 it also drops
        // titles whose m_effect differs. Walking backwards keeps the indexes valid while removing.
        if (type != 0) {
            for (int i = title_list.Count - 1; i >= 0; i--) {
                if (title_list[i].m_type != type || title_list[i].m_id == 1 || title_list[i].m_id == 101||title_list[i].m_id == 801) {
                    title_list.Remove(title_list[i]);
                }
                else if(effect != -1){
                    if(effect != title_list[i].m_effect){
                        title_list.Remove(title_list[i]);
                    }
                }
            }
        }
        // The final order is by display_order only; List.Sort is not stable, so titles with equal
        // display_order can come back in any order.
        title_list.Sort(delegate (Title x, Title y) {
			return	x.display_order.CompareTo(y.display_order);
        });
        return title_list;
    }

    /// <summary>
    /// Full rebuild of m_all_title_dic from UserData's title JSON, one entry per server key; the
    /// keys must parse as int. Titles sent by the server are parsed with their owner data. Every
    /// config title the server did not send is added as an unowned placeholder, so each list covers
    /// the whole config range for that server kind. Must run before UpdateAllTitleIncInfo, which
    /// only patches what is here.
    /// </summary>
    public static void UpdateAllTitleInfo() {
        if (m_all_title_dic == null)
            m_all_title_dic = new Dictionary<int, List<Title>>();
        m_all_title_dic.Clear();
        JSONObject all_title_json = UserData.GetTitleJson();
        for (int j = 0; j < all_title_json.keys_count; j++) {
            JSONObject title_json = all_title_json[j];

            int title_svr_id = int.Parse(all_title_json.keys[j]);

            //局内局外合并
            Dictionary<int, GameBaseData.Title> game_title_dict = new Dictionary<int, GameBaseData.Title> ();
			// Normal servers use config ids below 101 or from 901 up; the super server uses 101 to
			// 900, matching how ParseTitleOwnerInfo files those ids under
			// Const.SUPER_THRONE_SVR_ID.
			if(title_svr_id != Const.SUPER_THRONE_SVR_ID)
			{
				game_title_dict = GetNormalGameTitleDic();
			}else{
				game_title_dict = GetSuperGameTitleDic();
			}

            List<Title> title_list = new List<Title>();
            for (int i = 0; i < title_json.list_count; i++) {
                JSONObject user_json = title_json[i];
                // Element 0 of each entry is the title id; ParseTitleOwnerInfo then reads the same
                // entry array by position.
                int id = (int)user_json[0].l;
                Title title = ParseTitle(id,user_json,title_svr_id);
                if(game_title_dict.ContainsKey(id))
                {
                    game_title_dict.Remove(id);
                }
                title_list.Add(title);
            }
            
            //后端没有收录的职位
            foreach(KeyValuePair<int,GameBaseData.Title> normal_title in game_title_dict)
            {
                int title_id = normal_title.Key;
                GameBaseData.Title title_data = normal_title.Value;
                Title title = ParseTitle(title_id,null,title_svr_id);
                title_list.Add(title);
            }
            
            // Sorted by m_id, the same order UpdateAllTitleIncInfo restores after each insert.
            title_list.Sort(delegate (Title left, Title right) {
                return left.m_id.CompareTo(right.m_id);
            });
            // The dictionary was cleared above, so this branch only appends when two JSON keys
            // parse to the same number, e.g. "07" and "7".
            if (m_all_title_dic.ContainsKey(title_svr_id)) {
                m_all_title_dic[title_svr_id].AddRange(title_list);
            }
            else {
                m_all_title_dic.Add(title_svr_id, title_list);
            }
        }

    }
    
    /// <summary>
    /// Applies UserData's incremental title JSON on top of the cache; invalid JSON leaves the cache
    /// untouched, and unknown servers get an empty list first. Each incoming title is compared with
    /// every cached entry of the same id, with no early break, so all matching entries are handled.
    /// </summary>
    public static void UpdateAllTitleIncInfo() {
        if (m_all_title_dic == null)
            m_all_title_dic = new Dictionary<int, List<Title>>();
        JSONObject all_title_json = UserData.GetTitleIncJson();
		if (!JSONObject.IsValid (all_title_json)) {
			return;
		}
        for (int j = 0; j < all_title_json.keys_count; j++) {
            JSONObject title_json = all_title_json[j];
            int title_svr_id = int.Parse(all_title_json.keys[j]);
            for (int i = 0; i < title_json.list_count; i++) {
                JSONObject user_json = title_json[i];
                int id = (int)user_json[0].l;
                Title title = ParseTitle(id,user_json,title_svr_id);
                if (!m_all_title_dic.ContainsKey(title_svr_id))
                {
                    m_all_title_dic.Add(title_svr_id, new List<Title>());
                }
                bool title_is_new = true;
                for (int k = 0;k<m_all_title_dic[title_svr_id].Count;k++)
                {
                    if (title.m_id == m_all_title_dic[title_svr_id][k].m_id)
                    {
                        int map_sid = MapModel.CurrMapSvrId;
                        int title_sid = title.m_sid;
						// Ids 801 to 900 replace the cached entry only when
						// IronThroneModel.CanEntitleTargetServer allows the title's server. Once a
						// cached entry with that id exists, they are not appended, even when the
						// replacement is refused.
						if(title.m_id>=801 && title.m_id<901){
							if(IronThroneModel.CanEntitleTargetServer(title_sid)){
								//for IronThrone
								m_all_title_dic[title_svr_id][k] = title;
							} 
							//disable state no need to be updated;
							title_is_new = false;
						}else if(title.m_id == 901){
							if(title.m_sid == m_all_title_dic[title_svr_id][k].m_sid){
								if(title.m_source_pos_id == m_all_title_dic[title_svr_id][k].m_source_pos_id){
									m_all_title_dic[title_svr_id][k] = title;
									title_is_new = false;
								}
							}
						}else{
							m_all_title_dic[title_svr_id][k] = title;
							title_is_new = false;
						}
                    }
                }
				
				// Re-sorting after each insert keeps the list in the m_id order UpdateAllTitleInfo
				// left it in.
				if (title_is_new)
                {
                    m_all_title_dic[title_svr_id].Add(title);
                    m_all_title_dic[title_svr_id].Sort(delegate (Title left, Title right) {
                        return left.m_id.CompareTo(right.m_id);
                    });
                }
                
                
            }
        }
    }
	/// <summary>
	/// Picks the config titles used on normal servers: ids below 101 or from 901 up. Remove before
	/// Add keeps Add from throwing on a repeated key. A missing config table gives an empty
	/// dictionary.
	/// </summary>
	public static Dictionary<int,GameBaseData.Title> GetNormalGameTitleDic()
	{
		Dictionary<int,GameBaseData.Title> game_title_dict = GameData.GetTitleDict();
		Dictionary<int,GameBaseData.Title> normal_title_dict = new Dictionary<int, GameBaseData.Title>();
		if(game_title_dict == null)
		{
			return normal_title_dict;
		}
		foreach(KeyValuePair<int,GameBaseData.Title> title in game_title_dict)
		{
			if(title.Key<101 || title.Key>=901)
			{
				normal_title_dict.Remove(title.Key);
				normal_title_dict.Add(title.Key,title.Value);
			}
		}
		return normal_title_dict;
	}
	/// <summary>
	/// Complement of GetNormalGameTitleDic, keeping ids 101 to 900 for the super server.
	/// </summary>
	public static Dictionary<int,GameBaseData.Title> GetSuperGameTitleDic()
	{
		Dictionary<int,GameBaseData.Title> game_title_dict = GameData.GetTitleDict();
		Dictionary<int,GameBaseData.Title> normal_title_dict = new Dictionary<int, GameBaseData.Title>();
		if(game_title_dict == null)
		{
			return normal_title_dict;
		}
		foreach(KeyValuePair<int,GameBaseData.Title> title in game_title_dict)
		{
			if(title.Key>=101 && title.Key<901)
			{
				normal_title_dict.Remove(title.Key);
				normal_title_dict.Add(title.Key,title.Value);
			}
		}
		return normal_title_dict;
	}
	/// <summary>
	/// Full rebuild of m_user_title_dic from the complete title JSON, so it must run before
	/// UpdateTitleOwner patches it. Returns the titles whose m_sid equals the current map server,
	/// occupied or not. Only occupied titles are grouped by m_occupy_player_id.
	/// </summary>
	public static List<Title> ParseTitleOwner() {
        m_user_title_dic.Clear();
        List<Title> cur_server_title_list = new List<Title>();
        List<Title> ret = new List<Title>();
        JSONObject all_title_json = UserData.GetTitleJson();
        for (int j = 0, j_len = all_title_json.keys_count; j < j_len; j++) {
            string svr_id = all_title_json.keys[j];
            JSONObject title_json = all_title_json[j];
            for (int i = 0,i_len = title_json.list_count; i<i_len; i++) {
                JSONObject user_json = title_json[i];
                int id = (int)user_json[0].l;
                Title title = ParseTitle(id,user_json,int.Parse(svr_id));
                cur_server_title_list.Add(title);

                if (title.m_sid == MapModel.GetMapSvrId()) {
                    ret.Add(title);
                }
            }
        }
        for (int m = 0; m < cur_server_title_list.Count; m++) {
            if (!cur_server_title_list[m].m_has_occupy) {
                continue;
            }

            if (m_user_title_dic.ContainsKey(cur_server_title_list[m].m_occupy_player_id)) {
                m_user_title_dic[cur_server_title_list[m].m_occupy_player_id].Add(cur_server_title_list[m]);
            }
            else {
                List<Title> list = new List<Title>();
                list.Add(cur_server_title_list[m]);
                m_user_title_dic.Add(cur_server_title_list[m].m_occupy_player_id,list);
            }
        }
        // The sort key is display_order * 10 plus the award time divided by 10^9. For
        // display_order 30 awarded at 1,500,000,000 the key is 300 + 1.5 = 301.5. While award
        // times stay below 10,000,000,000 the time part is under 10, so display order decides
        // first and earlier awards come first within it.
        foreach (KeyValuePair<int,List<Title>> item in m_user_title_dic) {
            m_user_title_dic[item.Key].Sort (delegate (Title x, Title y) {
                return (x.display_order * 10 + x.m_awarded_time / 1000000000.0).CompareTo (y.display_order * 10 + y.m_awarded_time / 1000000000.0);
            });
        }
        return ret;
    }


    /// <summary>
    /// Patches m_user_title_dic from the incremental title JSON. Returns every incoming title, or
    /// an empty list when the JSON is invalid.
    /// </summary>
    public static List<Title> UpdateTitleOwner() {
        JSONObject all_title_json = UserData.GetTitleIncJson();
        List<Title> cur_server_title_list = new List<Title>();
        List<Title> ret = new List<Title>();
		if (!JSONObject.IsValid (all_title_json)) {
			return ret;
		}
        for (int j = 0, j_len = all_title_json.keys_count; j < j_len; j++) {
            string svr_id = all_title_json.keys[j];
            JSONObject title_json = all_title_json[svr_id];
            for (int i = 0,i_len = title_json.list_count; i<i_len; i++) {
                JSONObject user_json = title_json[i];
                int id = user_json[0].n1;
                Title title = ParseTitle(id,user_json,int.Parse(svr_id));
                cur_server_title_list.Add(title);
                ret.Add(title);
            }
		}

        // First drops every cached holding that matches an incoming title on m_title_sid, m_id and
        // m_source_pos_id, so a title that changed hands leaves its former holder. Holders whose
        // list empties keep their key.
        foreach(KeyValuePair<int,List<Title>> titles in m_user_title_dic)
        {
            for(int i = titles.Value.Count - 1;i>=0;i--)
            {
                for(int j=0;j<cur_server_title_list.Count;j++)
                {
                    if(cur_server_title_list[j].m_title_sid == titles.Value[i].m_title_sid)
                    {  
                        if(cur_server_title_list[j].m_id == titles.Value[i].m_id)
                        {
                            if(cur_server_title_list[j].m_source_pos_id == titles.Value[i].m_source_pos_id)
                            {
                                titles.Value.Remove(titles.Value[i]);
                                break;
                            }
                            
                        }
                        
                    }
                }
            }
           
        }       

        // Then occupied incoming titles are filed under their new holder; unoccupied ones stay
        // removed.
        for (int m = 0; m < cur_server_title_list.Count; m++) {
			if (!cur_server_title_list [m].m_has_occupy) {
                continue;
			}

            if (m_user_title_dic.ContainsKey(cur_server_title_list[m].m_occupy_player_id))
            {
                m_user_title_dic[cur_server_title_list[m].m_occupy_player_id].Add(cur_server_title_list[m]);
            }
            else
            {
                List<Title> list = new List<Title>();
                list.Add(cur_server_title_list[m]);
                m_user_title_dic.Add(cur_server_title_list[m].m_occupy_player_id, list);
               
            }
		}
        foreach (KeyValuePair<int, List<Title>> item in m_user_title_dic) {
            m_user_title_dic[item.Key].Sort(delegate (Title x, Title y) {
                return (x.display_order * 10 + x.m_awarded_time / 1000000000.0).CompareTo(y.display_order * 10 + y.m_awarded_time / 1000000000.0);
            });
        }
        return ret;

	} 


	public static string GetTitleBuffListString(Title title) {
		return GetTitleBuffListString (title.m_buff_list);
	}

    //格式化成 "buff_info: val1 & buff_info: val2"(目前规则限制最多含2个buff, 否则显示可能会有问题);
	public static string GetTitleBuffListString(List<BuffInfoBrief> buff_list) {
		// Each buff's text comes from its BuffInfo label, with the bonus as the argument: reward
		// when the bonus is positive, all_rewards otherwise. A missing doc entry uses the buff id
		// as the label key. From the second buff on, the text so far and the new text, joined by
		// "&", go through label L60051.
		string str = string.Empty;
		for(int i=0;i<buff_list.Count;i++) {
			BuffInfoBrief buff = buff_list [i];

			string buff_info = string.Empty;
            
			DocmBaseData.BuffInfo docmItem = new DocmBaseData.BuffInfo ();
			if (!DocmData.TryBuffInfoById (buff.m_id, ref docmItem)) {
                docmItem.reward = buff.m_id.ToString();
                docmItem.all_rewards = buff.m_id.ToString();
            }

            if (buff.m_bonus > 0) {
				buff_info = DocmData.GetEscLabel(docmItem.reward, buff.m_bonus.ToString());
            }
            else {
				buff_info = DocmData.GetEscLabel(docmItem.all_rewards, buff.m_bonus.ToString ());
            }

            if (i > 0) {
				str = DocmData.GetEscLabel(Label.L60051, str + "&" + buff_info);
            }
            else {
                str = buff_info;
            }
            
		}
		return str;
	}

    /// <summary>
    /// Looks up the main positive title id from the main-title JSON through GetTitle on the current
    /// map server with position 0; a missing field or id -1 returns a new default Title.
    /// </summary>
    public static Title GetMainPositiveTitle() {
        JSONObject main_title_json = UserData.GetMainTitleJson();
        Title title = new Title();
        if (JSONObject.IsValid(main_title_json) && main_title_json.HasField("positive")) {
            int title_id = main_title_json["positive"].n1;
            if (title_id != -1) {
                title = GetTitle(title_id);
            }
        }
        return title;
    }
    /// <summary>
    /// Same lookup as GetMainPositiveTitle for the negative slot.
    /// </summary>
    public static Title GetMainNegativeTitle() {
        JSONObject main_title_json = UserData.GetMainTitleJson();
        Title title = new Title();
        if (JSONObject.IsValid(main_title_json) && main_title_json.HasField("negative")) {
            int title_id = main_title_json["negative"].n1;
            if (title_id != -1) {
                title = GetTitle(title_id);
            }
        }
        return title;
    }

    /// <summary>
    /// Starts from the local player's unexpired titles, from GetUserOwnTitle, and removes those
    /// whose id matches the main positive or negative slot; an unset slot stays -1.
    /// </summary>
    public static List<Title> GetOtherTitle() {
        JSONObject main_title_json = UserData.GetMainTitleJson();
        int positive = -1;
        int negative = -1;
        if (JSONObject.IsValid(main_title_json)) {
            if (main_title_json.HasField("positive")) {
                positive = main_title_json["positive"].n1;
            }
            if (main_title_json.HasField("negative")) {
                negative = main_title_json["negative"].n1;
            }
        }

        List<Title> list = GetUserOwnTitle(PlayerModel.GetSelfPlayerDetail().m_user_id);
        for (int i = list.Count - 1; i >= 0; i--) {
            if (list[i].m_id != positive && list[i].m_id != negative) {
                continue;
            }
            list.Remove(list[i]);
        }
        return list;
    }


    /// <summary>
    /// Keeps the local player's unexpired titles whose m_effect is 1.
    /// </summary>
    public static List<Title> GetCanSetTitle() {
        List<Title> list = GetUserOwnTitle(PlayerModel.GetSelfPlayerDetail().m_user_id);
        for (int i = list.Count - 1; i >= 0; i--) {
            if (list[i].m_effect != 1) {
                list.Remove(list[i]);
            }
        }
        return list;
    }
    /// <summary>
    /// Searches the given server's list, plus the super-server list for normal servers. It takes
    /// the first title with the same id, the same m_source_pos_id and an m_title_sid of either that
    /// server or the super server. No match returns a new Title with its defaults, not null.
    /// </summary>
    public static Title GetTitle(int id,int server_id = -1,int pos_id = 0) {
        server_id = server_id == -1 ? MapModel.GetMapSvrId() : server_id;
        List<Title> title_list = new List<Title>();
        if (m_all_title_dic.ContainsKey(server_id)) {
            title_list.AddRange(m_all_title_dic[server_id]);
        }
		if (server_id != Const.SUPER_THRONE_SVR_ID && m_all_title_dic.ContainsKey(Const.SUPER_THRONE_SVR_ID))
		{
            title_list.AddRange (m_all_title_dic [Const.SUPER_THRONE_SVR_ID]);
		}
        Title title = new Title();
        for (int i = 0; i < title_list.Count; i++) {
            if (title_list[i].m_id == id && title_list[i].m_source_pos_id == pos_id && (title_list[i].m_title_sid == server_id || title_list[i].m_title_sid == Const.SUPER_THRONE_SVR_ID)) {
                title = title_list[i];
                break;
            }
        }
        return title;
    }
    /// <summary>
    /// Builds a display Title from config (GameData), docs (DocmData) and optional owner JSON. id
    /// must be a key of the config table, since the indexer throws otherwise; only a missing table
    /// yields Title.INVALID_ID. display_order is the config order times 10, leaving room just below
    /// it for the variants adjusted further down.
    /// </summary>
    public static Title ParseTitle(int id,JSONObject title_json,int server_id) {
        Title title = new Title ();
        title.m_id = Title.INVALID_ID;
        Dictionary<int, GameBaseData.Title> game_title_dict = GameData.GetTitleDict();
        if (game_title_dict == null) {
            return title;
        }
        title.m_id = id;
        int target_desc_id = id;
        title.display_order = game_title_dict[id].order * 10;

        // m_sid stays -2 when no owner JSON is parsed; GetTitleList reads a negative m_sid as
        // having no owner record.
        title.m_has_occupy = false;
		title.m_sid = -2;
		
        // m_id has to be set before this call, because ParseTitleOwnerInfo derives m_title_sid
        // from it.
        if (JSONObject.IsValid(title_json)) {
            ParseTitleOwnerInfo(title_json, server_id, ref title);
        }

        // Ids 1 and 901 whose m_kid differs from m_title_sid take their description and icons from
        // ids 100 and 902 and sort one step earlier: config order 3 gives 30, lowered to 29.
        if(title.m_id == 1 && title.m_kid != title.m_title_sid){
            target_desc_id = 100;
            title.display_order = title.display_order -1;
        }

        if (title.m_id == 901 && title.m_kid != title.m_title_sid) {
				target_desc_id = 902;
				title.display_order = title.display_order - 1;
			} 

        // A missing description leaves the numeric id as the name.
        DocmBaseData.TitleDesc docmData = new DocmBaseData.TitleDesc();
        if (!DocmData.TryGetTitleDescById(target_desc_id, ref docmData)) {
            docmData.name = id.ToString();
        }
        // Id 1 with gender WOMAN and matching m_kid and m_title_sid takes label L60241 instead of
        // the description name.
        if(title.m_id == 1 && title.gender_type == (int)GENDER_TYPE.WOMAN){
            if(title.m_kid == title.m_title_sid){
                title.m_name = DocmData.GetLabel(Label.L60241);
            }else{
                title.m_name = docmData.name;
            }
        }else{
            title.m_name = docmData.name;
        }
        title.m_desc = docmData.desc;
        title.m_buff_desc = docmData.buff_desc;
        title.m_no_bg_icon_name = DataUtil.GetIconName(ICON_TYPE.BUFF_HONOR_TITLE, target_desc_id);
        title.m_icon_name = DataUtil.GetIconName(ICON_TYPE.HONOR_TITLE, target_desc_id);
        
        title.m_type = game_title_dict[id].type;
        
        // m_end_time is the duration plus the award time; without owner JSON the award time keeps
        // its default. m_is_bouns is true while the end time is later than
        // TimerManager.GameTime().
        title.m_duration_time = game_title_dict[id].time;
        title.m_end_time = title.m_duration_time + title.m_awarded_time;
        title.m_is_bouns = false;
        if (title.m_end_time - TimerManager.GameTime() > 0) {
            title.m_is_bouns = true;
        }
        title.m_effect = game_title_dict[id].effect;
        title.m_buff_list = new List<BuffInfoBrief>();

        // Each config buff is converted by ParseBuffInfo, which rescales percent buffs.
        Dictionary<int, GameBaseData.Buff> buff_dict = game_title_dict[id].buff;
        foreach (KeyValuePair<int, GameBaseData.Buff> kv1 in buff_dict) {
            BuffInfoBrief buff = ParseBuffInfo(kv1.Value);
            title.m_buff_list.Add(buff);
        }
        
        return title;
    }
    public static List<Title> GetUserOwnTitle(int uid,bool force_self_svr = false) {
        List<Title> list = new List<Title>();
        if (uid <= 0) {
            return list;
        }

        if (m_user_title_dic.ContainsKey(uid)) {
            list.AddRange(m_user_title_dic[uid]);
        }
        
        for (int i = list.Count-1; i >=0 ; i--) {
            if (PlayerModel.TitleIsExpire(list[i])) {
                Debug.LogError("[Title Expired] [" + list[i].m_id + "] " + list[i].m_name);
                list.RemoveAt(i);
            }
        }
        return list;
    }
    /// <summary>
    ///  Title pos_id 为头衔对应的 posid; -> 领取头衔对应的 citypos
    /// </summary>
    /// <param name="uid"></param>
    /// <param name="id"></param>
    /// <param name="sid"></param>
    /// <param name="pos_id"></param>
    /// <returns></returns>
    public static Title GetUserOwnTitleById(int uid, int id, int sid = 0, int pos_id = 0) {
        // With pos_id 0, the first unexpired title with that id and m_title_sid matches whatever
        // its source position; otherwise m_source_pos_id must match too. No match returns a new
        // Title.
        List<Title> list = GetUserOwnTitle(uid);
        for (int i = 0; i < list.Count; i++) {
			if (pos_id != 0) {
				if (list [i].m_id == id && list [i].m_title_sid == sid && list[i].m_source_pos_id== pos_id) {
					return list [i];
				}
			} else if (list [i].m_id == id && list [i].m_title_sid == sid) {
				//超级王国第一个领土是主城，所以origin_id是0. sid 可以不是0
				return list [i];
			}

        }
        return new Title();
    }

	/// <summary>
	/// True when the holder has at least one unexpired title.
	/// </summary>
	public static bool HasTitle(int uid){
		bool has_title = false;
		List<Title> list = GetUserOwnTitle (uid);
		if (list.Count > 0) {
			has_title = true;
		}
		return has_title;
	}

    /// <summary>
    /// Unlike GetUserOwnTitle, this keeps expired titles. It keeps titles whose m_title_sid is the
    /// current map server or the super server.
    /// </summary>
    public static List<Title> GetUserOwnTitleInCurrServer(int uid) {
        List<Title> list = new List<Title>();
        if (uid <= 0) {
            return list;
        }

        if (m_user_title_dic.ContainsKey(uid)) {
            list.AddRange(m_user_title_dic[uid]);
        }

        int count = list.Count;

        for (int i = count-1; i >= 0; i--) {
            if (list[i].m_title_sid != MapModel.GetMapSvrId()
                && list[i].m_title_sid != Const.SUPER_THRONE_SVR_ID) {
                list.Remove(list[i]);
            }
        }
        return list;
    }

    /// <summary>
    /// Reads the owner record by position: 1 player id, 2 alliance id, 3 alliance nick, 4 player
    /// name, then optional 5 award time, 6 owner cid, 7 sid, 8 kid, 9 gender, 10 title type, 11
    /// source position. Shorter arrays leave the optional fields at their defaults, except sid and
    /// kid, which fall back to the local player's kingdom id. A player id above 0 marks the title
    /// occupied.
    /// </summary>
    private static void ParseTitleOwnerInfo(JSONObject user_json,int sid,ref Title title) {
        title.m_occupy_player_id = (int)user_json[1].l;
		if (title.m_occupy_player_id > 0) {
			title.m_has_occupy = true;
		}
        title.m_oocupy_alliance_id = (int)user_json[2].l;
        title.m_occupy_al_nick = user_json[3].str;
        title.m_occupy_player_name = user_json[4].str;
        if (user_json.list_count > 5) {
            title.m_awarded_time = user_json[5].l;
        }
        if (user_json.list_count > 6) {
            title.m_owner_cid = user_json[6].n1;
        }
        // Ids 101 to 900 belong to the super server under whatever server key they arrived. For
        // example, id 150 under key 7 gets Const.SUPER_THRONE_SVR_ID, while id 5 gets 7.
        title.m_title_sid = title.m_id >= 101 && title.m_id<901 ? Const.SUPER_THRONE_SVR_ID : sid;
        //921时这之后的组件为 sid, ksid, sex, title_type, source_pos
        //兼容旧版的
        if (user_json.list_count > 7) {
            title.m_sid = user_json[7].n1;
        }
        else {
            title.m_sid = (int)PlayerModel.GetSelfPlayerDetail().m_kindom_id;
        }
        if (user_json.list_count > 8) {
            title.m_kid = user_json[8].n1;
        }
        else {
            title.m_kid = (int)PlayerModel.GetSelfPlayerDetail().m_kindom_id;
        }
        if(user_json.list_count > 9)
        {
            title.gender_type = user_json[9].n1;
        }
		if (user_json.list_count > 10) {
			title.m_title_type = user_json [10].n1;
		}
        if (user_json.list_count> 11) {
            title.m_source_pos_id = user_json[11].n1;
        }
    }
    /// <summary>
    /// The entry is [buff id, bonus]. Percent-type buffs are stored divided by 100, so a raw 1500
    /// becomes 15; other types keep the raw value.
    /// </summary>
    public static BuffInfoBrief ParseBuffInfo(JSONObject data) {
        BuffInfoBrief buff = new BuffInfoBrief ();
        buff.m_id = data [0].n1;
        buff.m_bonus = data [1].n1;
		buff. m_bound_type = BuffInfoModel.GetBuffRewardTypeById (buff.m_id);
		if (buff.m_bound_type == (int)BUFF_REWARD_TYPE.PERCENT) {
			buff.m_bonus = buff.m_bonus / 100f;
		}
        return buff;
    }
	/// <summary>
	/// Same conversion for a config buff, reading list[0] and list[1].
	/// </summary>
	public static BuffInfoBrief ParseBuffInfo(GameBaseData.Buff data) {
		BuffInfoBrief buff = new BuffInfoBrief ();
		buff.m_id = data.list[0];
		buff.m_bonus = data.list[1];
		buff. m_bound_type = BuffInfoModel.GetBuffRewardTypeById (buff.m_id);
		if (buff.m_bound_type == (int)BUFF_REWARD_TYPE.PERCENT) {
			buff.m_bonus = buff.m_bonus / 100f;
		}
		return buff;
	}

	/// <summary>
	/// m_cur_tax is zero-based: the server's tax value minus one, e.g. tax 2 gives index 1. The
	/// config default minus one is used when the throne status is not above 0 or the JSON is
	/// invalid. RequestSetTax adds the one back. If the tax config cannot be read, a default
	/// TaxData is returned.
	/// </summary>
	public static TaxData GetTaxData(){
		TaxData taxData = new TaxData();

		JSONObject throne_info = UserData.GetThroneInfoJson();
		GameBaseData.ThroneTax throneTax = new GameBaseData.ThroneTax ();
		if (!GameData.TryGetThroneTax (ref throneTax))
			return taxData;
		if (JSONObject.IsValid(throne_info)) {
			if(throne_info [Const.THRONE_POS.ToString()]["status"].n1 > 0){
				taxData.m_cur_tax = throne_info [Const.THRONE_POS.ToString()]["tax"].n1;
				taxData.m_cur_tax -- ;
			} else {
				taxData.m_cur_tax = throneTax.default_tax - 1;
			}
		} else {
			taxData.m_cur_tax = throneTax.default_tax - 1;
		}

		//solt data
		List<float> temp_tax_list = new List<float> ();
		// The three levels read config slots 1 to 3 as percentages, e.g. 5 becomes 0.05.
		float tax_level1 = throneTax.a [1]/100.0f;
		temp_tax_list.Add (tax_level1);
		float tax_level2 = throneTax.a [2]/100.0f;
		temp_tax_list.Add (tax_level2);
		float tax_level3 = throneTax.a [3]/100.0f;
		temp_tax_list.Add (tax_level3);
		taxData.m_tax_level_list = temp_tax_list;

		return taxData;
	}

	/// <summary>
	/// Reads buffs from the THRONE_POS entry of the throne JSON, or of the super throne JSON on
	/// request. When that entry has a buff field, its list is returned even if empty. Otherwise it
	/// falls back to the manor JSON's buff list, which must exist whenever the manor JSON is valid.
	/// </summary>
	public static List<BuffInfoBrief> GetOccupyBounds(bool is_super_kingdom = false){
		List<BuffInfoBrief> list_buff_info = new List<BuffInfoBrief> ();
		JSONObject throne_info;
		if (is_super_kingdom) {
			throne_info = UserData.GetSuperThroneInfoJson ();
		} else {
			throne_info = UserData.GetThroneInfoJson ();
		}
		if (JSONObject.IsValid(throne_info)){
			if (throne_info.HasField(Const.THRONE_POS.ToString())) {
				throne_info = throne_info [Const.THRONE_POS.ToString()];
				if (throne_info.HasField ("buff")) {
					for (int i =0, i_len = throne_info ["buff"].list_count; i < i_len; i++) {
						int buff_id = throne_info ["buff"] [i][0].n1;
						int buff_aggregation = throne_info ["buff"] [i][1].n1;
						BuffInfoBrief brief = ParseBuffInfo (throne_info ["buff"] [i]);
						list_buff_info.Add (brief);
					}
					return list_buff_info;
				}
			}
		}

		JSONObject manor_info = UserData.GetManorJson ();
		if(JSONObject.IsValid(manor_info)){
			for(int i =0, i_len = manor_info["buff"].list_count; i < i_len; i++){
				int buff_id = manor_info ["buff"] [i][0].n1;
				int buff_aggregation = manor_info ["buff"] [i][1].n1;
				BuffInfoBrief brief = ParseBuffInfo (manor_info ["buff"] [i]);
				list_buff_info.Add (brief);
			}
		}
		return list_buff_info;
	}
    /// <summary>
    /// target_id 0 means the local user. The returned list is the cached one, not a copy, so
    /// changing it changes m_user_title_dic; expired titles are not filtered.
    /// </summary>
    public static List<Title> GetTargetUserTitleList(int target_id = 0) {
        List<Title> ret = new List<Title> ();
        target_id = target_id == 0 ? UserData.GetUserId() : target_id;
        if (m_user_title_dic.ContainsKey(target_id)) {
            ret = m_user_title_dic[target_id];
        }
        return ret;
    }

    /// <summary>
    /// Builds alliance occupation ranks from the rank_info rows under THRONE_POS, each [alliance
    /// id, nick, name, total time, start time].
    /// </summary>
    public static List<ManorRank> GetManorRankList()
    {
        List<ManorRank> manor_rank = new List<ManorRank>();

        JSONObject throneInfo = UserData.GetThroneInfoJson();
        if (JSONObject.IsValid(throneInfo))
        {
            if (throneInfo.HasField(Const.THRONE_POS.ToString()))
            {
                throneInfo = throneInfo[Const.THRONE_POS.ToString()];
                if (throneInfo.HasField("rank_info"))
                {
                    for (int i = 0, i_len = throneInfo["rank_info"].list_count; i < i_len; i++)
                    {
                        ManorRank rank_data = new ManorRank();

                        rank_data.m_aid = throneInfo["rank_info"][i][0].n1;
                        rank_data.m_al_nick_name = throneInfo["rank_info"][i][1].str;
                        rank_data.m_al_name = throneInfo["rank_info"][i][2].str;
                        rank_data.m_total_time = throneInfo["rank_info"][i][3].l;
                        rank_data.m_start_time = throneInfo["rank_info"][i][4].l;

                        manor_rank.Add(rank_data);
                    }

                    // Sorted by held time, longest first; an alliance still holding (start time
                    // above 0) also counts the time since it started. For example, A with total
                    // 3600 and not holding scores 3600, while B with total 1000 that started 3000
                    // before now scores 4000 and ranks first.
                    manor_rank.Sort(delegate (ManorRank x, ManorRank y) {
                        long x_cou_time = x.m_start_time > 0 ? x.m_total_time + TimerManager.GameTime() - x.m_start_time : x.m_total_time;
                        long y_cou_time = y.m_start_time > 0 ? y.m_total_time + TimerManager.GameTime() - y.m_start_time : y.m_total_time;

                        return y_cou_time.CompareTo(x_cou_time);
                    });
                }
            }
        }


        return manor_rank;
    }

    /// <summary>
    /// Returns the owner's city coordinate for the tile. It returns default(Coord) when the JSON is
    /// invalid, the owner or uid field is missing, or the uid is 0 or less. The tile key must exist
    /// in the JSON.
    /// </summary>
    public static Coord GetPlayerCoord(int tile_id)
    {
        JSONObject throneInfo = UserData.GetThroneInfoJson();
        if (JSONObject.IsValid(throneInfo))
        {
            JSONObject tileThrone = throneInfo[tile_id.ToString()];
            if (tileThrone.HasField("owner"))
            {
                JSONObject owner = tileThrone["owner"];
                if (owner.HasField("uid"))
                {
                    long uid = owner["uid"].l;
                    if (uid > 0)
                    {
                        return Util.IntToCoord((int)owner["city_pos"].l);
                    }

                }
            }

        }
        return default(Coord);
    }

	/// <summary>
	/// Prefers ActionModel's record; when there is none, it falls back to the main-assign action of
	/// the throne garrison on the current map server.
	/// </summary>
	public static ActionDetail GetThroneAssignAction(Int64 action_id, 
		ENCAMP_TYPE encamp_type = ENCAMP_TYPE.THRONE)
	{
		ActionDetail action = ActionModel.GetActionDetail(action_id,ActionType.ACTION_RELATION_TYPE_ALL);
		if (action.m_action_id == ActionDetail.INVALID_ACTION_ID)
		{
			ManorTileNeedData manor_tile_data = GetManorTileNeedData(Const.THRONE_POS,MapModel.GetMapSvrId(),encamp_type);
			action = manor_tile_data.m_station_troop.m_dragon_owner.m_action;
		}
		return action;
	}

	/// <summary>
	/// Same fallback for reinforcements: searches the garrison's reinforcement list for the action
	/// id and keeps the invalid action when nothing matches.
	/// </summary>
	public static ActionDetail GetThroneReinforceAction(Int64 action_id, 
		ENCAMP_TYPE encamp_type = ENCAMP_TYPE.THRONE)
	{
		ActionDetail action = ActionModel.GetActionDetail(action_id, ActionType.ACTION_RELATION_TYPE_ALL);
		if (action.m_action_id == ActionDetail.INVALID_ACTION_ID)
		{

			ManorTileNeedData manor_tile_data = GetManorTileNeedData(Const.THRONE_POS,MapModel.GetMapSvrId(), encamp_type);

			for (int i = 0,i_len = manor_tile_data.m_station_troop.m_detail_troop_list.Count; i < i_len; i++)
			{
				if (manor_tile_data.m_station_troop.m_detail_troop_list[i].m_action_id 
					== action_id)
				{
					action = manor_tile_data.m_station_troop.m_detail_troop_list[i].m_action;
					break;
				}
			}
		}
		return action;
	}
	/// <summary>
	/// Scans each capital position on the current map server, looking only at tiles typed CAPITAL
	/// or IRON_THRONE. It stops at the first reinforcement with the action id.
	/// </summary>
	public static ActionDetail GetCapitalOrIronThroneReinforceAction(Int64 action_id)
	{
		ActionDetail action = ActionModel.GetActionDetail(action_id, ActionType.ACTION_RELATION_TYPE_ALL);
		if (action.m_action_id == ActionDetail.INVALID_ACTION_ID) {
			foreach (int pos in Const.MAP_CAPITAL_POS_LIST) {
                ManorTileNeedData manor_tile_data = CapitalModel.GetCapitalTileNeedData (pos, MapModel.GetMapSvrId());
				if (manor_tile_data.m_type == MapTileBase.TYPE.CAPITAL || manor_tile_data.m_type == MapTileBase.TYPE.IRON_THRONE) {
					for (int i = 0, i_len = manor_tile_data.m_station_troop.m_detail_troop_list.Count; i < i_len; i++)
					{
						if (manor_tile_data.m_station_troop.m_detail_troop_list[i].m_action_id 
							== action_id)
						{
							action = manor_tile_data.m_station_troop.m_detail_troop_list[i].m_action;
							break;
						}
					}
					if(action.m_action_id != ActionDetail.INVALID_ACTION_ID){
						break;
					}
				}
			}
		}
		return action;
	}

	/// <summary>
	/// Builds the garrison from the fortress detail JSON when is_fortress is set; otherwise from
	/// the super or normal throne JSON, narrowed to its Const.THRONE_POS entry. Invalid JSON
	/// returns the initialized empty StationTroop. type only sets the troop cap, and al_id only
	/// sets the chancellor flag.
	/// </summary>
	public static StationTroop GetStationTroop(int type,int al_id, int sid, 
		bool is_fortress = false)
	{
		StationTroop stationTroop = new StationTroop ();
		stationTroop.Init ();
		JSONObject manorInfo;
		if (is_fortress) {
            manorInfo = UserData.GetFortressDetailInfo();
		} else {
			if (Const.SUPER_THRONE_SVR_ID == sid) {
				manorInfo = UserData.GetSuperThroneInfoJson ();
			} else {
				manorInfo = UserData.GetThroneInfoJson ();
			}
			if (JSONObject.IsValid (manorInfo)) {
				manorInfo = manorInfo [Const.THRONE_POS.ToString ()];
			}
		}


		if (JSONObject.IsValid (manorInfo)) {
			JSONObject main_assign = manorInfo ["main_assign"];
			// main_assign describes the leading march, whose owner also owns the dragon and
			// knight. A missing or empty one marks the slot empty with INVALID_ACTION_ID.
			if (JSONObject.IsValid (main_assign) && main_assign.keys_count != 0) {
				stationTroop.m_dragon_owner.m_action = ActionModel.ParseActionDetail (main_assign);
                stationTroop.m_dragon_owner.m_owner_uid = (int)stationTroop.m_dragon_owner.m_action.m_source_user_id;
				stationTroop.m_dragon_owner.m_owner_name = stationTroop.m_dragon_owner.m_action.m_source_user_name;
				stationTroop.m_dragon_owner.m_is_self = stationTroop.m_dragon_owner.m_owner_uid == UserData.GetUserId ();
				stationTroop.m_dragon_owner.m_action_id = stationTroop.m_dragon_owner.m_action.m_action_id;

				// The cast throws InvalidCastException if the main-assign action's parameter is
				// not an ActionParamMarch.
				ActionParamMarch actionParamMarch = (ActionParamMarch)stationTroop.m_dragon_owner.m_action.m_param;
				stationTroop.m_dragon_owner.m_troop_list = actionParamMarch.m_troop_list;
				stationTroop.m_dragon_owner.m_troop_total_num = actionParamMarch.m_total_num;

				stationTroop.m_has_dragon = actionParamMarch.m_has_dragon;
				if (stationTroop.m_has_dragon) {
					stationTroop.m_dragon = actionParamMarch.m_dragon;
					stationTroop.m_dragon.m_icon_name = DataUtil.GetIconName (ICON_TYPE.DRAGON_BIG, 0);
				}
				stationTroop.m_leader_knight = new KnightBrief ();
				stationTroop.m_leader_knight_owner = stationTroop.m_dragon_owner.m_owner_name;
				//knight belongs to the owner of dragon

				stationTroop.m_leader_knight = actionParamMarch.m_knight;

				// A knight counts only when its level is above 0.
				if (actionParamMarch.m_knight.m_level > 0) {
					stationTroop.m_has_knight = true;
				} else {
					stationTroop.m_has_knight = false;
				}

			} else {
				stationTroop.m_dragon_owner.m_action = new ActionDetail ();
				stationTroop.m_dragon_owner.m_action.m_action_id = stationTroop.m_dragon_owner.m_action_id = ActionDetail.INVALID_ACTION_ID;
				stationTroop.m_has_dragon = false;
				stationTroop.m_has_knight = false;
			}

			// The chancellor flag needs both alliance champion status and the tile's alliance
			// being the player's own.
			stationTroop.m_is_chancellor = AllianceModel.IsAllianceChampions () && al_id == UserData.GetAllianceId ();
			stationTroop.m_troop_total_num = manorInfo ["troop_total_num"].l;
			stationTroop.m_troop_total_force = manorInfo ["troop_total_force"].l;

			// Fortresses take their troop cap from FortressModel; main cities and both throne
			// kinds use their basic factor. Other types pass -1 to GetBasicFactor.
			if(is_fortress){
                stationTroop.m_troop_max_num = FortressModel.GetFortressReinforceTroopNumLimit();
            }else {
                int element_id = -1;
                switch (type) {
                    case MapTileBase.TYPE.OCCUPY_MAIN_CITY:
                        element_id = (int)GAME_BASIC_FACTOR.MAX_PROVINCE_TROOP;
                        break;
                    case MapTileBase.TYPE.THRONE:
                    case MapTileBase.TYPE.SUPER_THRONE_TILE:
                        element_id = (int)GAME_BASIC_FACTOR.MAX_THRONE_TROOP;
                        break;
                }
                stationTroop.m_troop_max_num = GameData.GetBasicFactor(element_id);
            }
		   
			stationTroop.m_total_troop_list = ParseTroopList (manorInfo ["total_troop"]);

			JSONObject reinforce_detail = manorInfo ["reinforce_detail"];

			// Each reinforce_detail entry becomes a TroopInfo through ParseTroopInfo, and the list
			// is then sorted by action id, highest first.
			for (int i = 0; i < reinforce_detail.list_count; i++) {
				TroopInfo reinforceInfo = ParseTroopInfo (reinforce_detail [i]);
				stationTroop.m_detail_troop_list.Add (reinforceInfo);
			}

			stationTroop.m_detail_troop_list.Sort (delegate (TroopInfo x, TroopInfo y) {
				return y.m_action_id.CompareTo (x.m_action_id);
			});


		} 
		return stationTroop;
	}

	//the troop list in panel
	public static bool NeedShowManorTroop(MapTileBase mtb){
		// Troops are shown only for tiles held by the player's own alliance; a tile with an
		// alliance id of 0 or less is never shown.
		bool isNeedShowTroop = false;
		if (mtb.m_alliance_id > 0 && mtb.m_alliance_id == UserData.GetAllianceId()) {
			isNeedShowTroop = true;
		}
		return isNeedShowTroop;
	}

	/// <summary>
	/// data is an array of counts indexed by troop id, and ids with counts of 0 or less are
	/// skipped. The config troop list is indexed by the same position, so it must be at least as
	/// long as data. For example, [0, 12, 0, 5] yields troops 1 and 3 with 12 and 5.
	/// </summary>
	public static List<TroopBrief> ParseTroopList(JSONObject data)
	{
		List<TroopBrief> troopList = new List<TroopBrief> ();

		List<GameBaseData.Troop> gameTroopList = GameData.GetTroopList ();
		for (int i = 0; i < data.list_count; i++) {
			int own = (int)data[i].l;
			if (own > 0) {
				TroopBrief troop = new TroopBrief ();
				troop.m_id = i;
				troop.m_icon_name = DataUtil.GetIconName (ICON_TYPE.TROOP, troop.m_id);
				DocmBaseData.Troop docmTroopData = new DocmBaseData.Troop();
				if(!DocmData.TryGetTroopById(troop.m_id, ref docmTroopData)) {
					docmTroopData.name = troop.m_id.ToString();
				}
                troop.m_name = docmTroopData.name;
				troop.m_own = own;
				troop.m_tier = gameTroopList[i].a.a6;
				troop.m_ethnicity = gameTroopList[i].a.a23;
				troop.m_category = gameTroopList[i].a.a5;
				troopList.Add(troop);
			}
		}

		return troopList;
	}
	/// <summary>
	/// Reads one reinforcement as an action; the cast throws if its parameter is not an
	/// ActionParamMarch.
	/// </summary>
	public static TroopInfo ParseTroopInfo(JSONObject detail_json)
	{
		TroopInfo troop_info = new TroopInfo ();

		troop_info.m_action = ActionModel.ParseActionDetail (detail_json);
        ActionParamMarch actionParamMarch = (ActionParamMarch)troop_info.m_action.m_param;
        troop_info.m_troop_list = actionParamMarch.m_troop_list;
        troop_info.m_owner_uid = (int)troop_info.m_action.m_source_user_id;
		troop_info.m_owner_name = troop_info.m_action.m_source_user_name;
		troop_info.m_is_self = troop_info.m_owner_uid == UserData.GetUserId ();
		troop_info.m_troop_total_num = actionParamMarch.m_total_num;
		troop_info.m_action_id = troop_info.m_action.m_action_id;
		return troop_info;
	}

    /// <summary>
    /// Calls GetTitleList with type 0, which skips the filter that would remove id 1. It uses the
    /// server from UserData.GetServerId, not the map server.
    /// </summary>
    public static bool IsKing(int uid) {
        //获取当前服务器的王职位
        List<Title> list = GetTitleList(0,-1,UserData.GetServerId());
        for (int i = 0; i < list.Count; i++) {
            if (list[i].m_id == 1) {
                if (list [i].m_occupy_player_id == uid) {
                    return true;
                }
            }
        }
        return false;
    }

    public static bool IsKing() {
        int uid = UserData.GetUserId();
        return IsKing(uid);
    }

    /// <summary>
    /// Reads the cached list for sid directly, without merging in the super server's titles.
    /// </summary>
    public static bool IsKing(int uid,int sid) {
        List<Title> list = new List<Title>();
        if (m_all_title_dic.ContainsKey(sid)) {
            list = m_all_title_dic[sid];
        }
        for (int i = 0; i < list.Count; i++) {
            if (list[i].m_id == 1) {
                if (list[i].m_occupy_player_id == uid) {
                    return true;
                }
            }
        }
        return false;
    }
	/// <summary>
	/// Compares the alliance with m_grant_alliance_id on id 1, not with the occupant's alliance
	/// field.
	/// </summary>
	public static bool IsKingAlliance(int aid,int sid) {
		List<Title> list = new List<Title>();
		if (m_all_title_dic.ContainsKey(sid)) {
			list = m_all_title_dic[sid];
		}
		for (int i = 0; i < list.Count; i++) {
			if (list[i].m_id == 1) {
				if ((int)list[i].m_grant_alliance_id == aid) {
					return true;
				}
			}
		}
		return false;
	}

    /// <summary>
    /// Walks the holder's sorted list backwards, so kings come out in reverse display order;
    /// GetSuperKingList does the same for id 101.
    /// </summary>
    public static List<Title> GetKingList(int uid) {
        List<Title> list = new List<Title>();
        if (m_user_title_dic.ContainsKey(uid)) {
            list = m_user_title_dic[uid];
        }
        List<Title> ret = new List<Title>();
        for (int i = list.Count-1; i>=0; i--) {
            if (list[i].m_id == 1) {
                ret.Add(list[i]);
            }
        }
        return ret;
    }
    public static List<Title> GetSuperKingList(int uid) {
        List<Title> list = new List<Title>();
        if (m_user_title_dic.ContainsKey(uid)) {
            list = m_user_title_dic[uid];
        }
        List<Title> ret = new List<Title>();
        for (int i = list.Count - 1; i >= 0; i--) {
            if (list[i].m_id == 101) {
                ret.Add(list[i]);
            }
        }
        return ret;
    }

    /// <summary>
    /// Type weight is 60 for ARCHITECTURE, 40 for MILITARY and 0 for anything else.
    /// </summary>
    public static int SortTitle(Title title) {
        int type_sort = 0;
        switch (title.m_type) {
            case (int)TITLE_TYPE.ARCHITECTURE:
                type_sort = 60;
                break;
            case (int)TITLE_TYPE.MILITARY:
                type_sort = 40;
                break;
        }

        return type_sort ;
    }

    /// <summary>
    /// Each request takes the shared server URL, an endpoint name, a request type (0 here) and five
    /// false flags, followed by positional key0..keyN arguments.
    /// </summary>
    public static MdNetParam RequestDismissDragon(Int64 action_id)
	{
		MdNetParam param = new MdNetParam(Const.s_server_url,"throne_dismiss_knight_dragon",0,false,false,false,false,false);
		param.AddParam("key0",action_id);
		return param;
	}

	public static MdNetParam RequestDismissReinforce(Int64 action_id)
	{
		MdNetParam param = new MdNetParam(Const.s_server_url,"throne_dismiss_reinforce",0,false,false,false,false,false);
		param.AddParam("key0",action_id);
		return param;
	}


	/// <summary>
	/// THRONE and 0 build a dismiss-all request whose endpoint depends on whether svr_id is the
	/// super server. FORTRESS delegates to FortressModel with 1. Any other type returns null, which
	/// callers must handle.
	/// </summary>
	public static MdNetParam RequestRecallAll(int svr_id, int pos, int wild_type, ENCAMP_TYPE encamp_type = ENCAMP_TYPE.THRONE)
	{
		if(encamp_type == ENCAMP_TYPE.THRONE || encamp_type == 0){
			MdNetParam param;
			if (Const.SUPER_THRONE_SVR_ID == svr_id)
			{
				param = new MdNetParam (Const.s_server_url, "super_throne_dismiss_all", 0, false, false, false, false, false);
			}
			else
			{
				param = new MdNetParam (Const.s_server_url, "throne_dismiss_all", 0, false, false, false, false, false);
			}

			param.AddParam ("key0", svr_id);
			param.AddParam ("key1", pos);
			param.AddParam ("key2", wild_type);
			return param;
		}else if(encamp_type == ENCAMP_TYPE.FORTRESS){
            return  FortressModel.RequestRecallReinforce(1);
        }
		return null;
	}

	public static MdNetParam RequestRecallDragon(Int64 action_id)
	{
		MdNetParam param = new MdNetParam(Const.s_server_url,"throne_recall_knight_dragon",0,false,false,false,false,false);
		param.AddParam("key0",action_id);
		return param;
	}
	/// <summary>
	/// For the throne case, m_sid picks the endpoint. Fortress, capital, iron throne and buff
	/// building go to their models, with buff buildings also using CapitalModel. Other types return
	/// null.
	/// </summary>
	public static MdNetParam RequestRecallDragon(Int64 action_id,  int m_sid, ENCAMP_TYPE encamp_type = ENCAMP_TYPE.THRONE)
	{
		if(encamp_type == ENCAMP_TYPE.THRONE || encamp_type == 0){

			string requestType = m_sid == Const.SUPER_THRONE_SVR_ID ? "super_throne_recall_knight_dragon" : "throne_recall_knight_dragon";

			MdNetParam param = new MdNetParam (Const.s_server_url, requestType, 0, false, false, false, false, false);
			param.AddParam ("key0", action_id);
			return param;
		}else if(encamp_type == ENCAMP_TYPE.FORTRESS){
            return  FortressModel.RequestRecallDragon(action_id);
		}else if(encamp_type == ENCAMP_TYPE.CAPITAL || encamp_type == ENCAMP_TYPE.IRON_THRONE){
			return CapitalModel.RequestRecallDragon(action_id);
		}else if(encamp_type == ENCAMP_TYPE.BUFF_BUILDING){
			return CapitalModel.RequestRecallDragon(action_id);
		}
		return null;
	}

	public static MdNetParam RequestRecallReinforce(Int64 action_id)
	{
		MdNetParam param = new MdNetParam(Const.s_server_url,"throne_recall_reinforce",0,false,false,false,false,false);
		param.AddParam("key0",action_id);
		return param;
	}

	/// <summary>
	/// Later checks override earlier ones: m_sid picks a throne endpoint first, then FORTRESS,
	/// CAPITAL or IRON_THRONE, and BUFF_BUILDING replace it. Unlike the other overloads this always
	/// returns a request, and unknown types keep the throne endpoint.
	/// </summary>
	public static MdNetParam RequestRecallReinforce(Int64 action_id,  int m_sid, ENCAMP_TYPE encamp_type = ENCAMP_TYPE.THRONE)
	{
		string requestType = m_sid == Const.SUPER_THRONE_SVR_ID ? "super_throne_recall_reinforce" : "throne_recall_reinforce";
        if(encamp_type == ENCAMP_TYPE.FORTRESS)
        {
            requestType = "fortress_recall_reinforce";
        }
		if(encamp_type == ENCAMP_TYPE.CAPITAL || encamp_type == ENCAMP_TYPE.IRON_THRONE){
			requestType = "recall_reinforce";
		}
		if(encamp_type == ENCAMP_TYPE.BUFF_BUILDING){
			requestType = "recall_reinforce";
		}

		MdNetParam param = new MdNetParam(Const.s_server_url, requestType, 0, false, false, false, false, false);
		param.AddParam("key0",action_id);
		return param;
	}

    /// <summary>
    /// Sends the arrival time for the tile and the tile's coordinate converted to a city position
    /// id.
    /// </summary>
    public static MdNetParam RequestDragonAssign(MapTileBase mtb) {
        MdNetParam param = new MdNetParam(Const.s_server_url,"dragon_assign",0,false,false,false,false,false);
        long arrive_time = MapModel.GetTileArriveTime(mtb.m_tile_coord);
        param.AddParam("key0", arrive_time);

        int city_pos = CityModel.CoordToId(mtb.m_tile_coord);
        param.AddParam("key1", city_pos);
        return param;
    }


    /// <summary>
    /// Dubs the request.
    /// </summary>
    /// <returns>The request.</returns>
    /// <param name="targer_uid">Targer user identifier.</param>
    /// <param name="title_id">Title identifier.</param>
    /// <param name="k_sid">K sid.</param>
    public static MdNetParam RequestDub(int targer_uid, int title_id, int k_sid) {
		// Check order matters: ids from 801 go to IronThroneModel first, then ids from 101 use the
		// super throne endpoint, and smaller ids the normal one. For example, 150 goes to the
		// super endpoint and 850 to IronThroneModel.
		if (title_id >= 801) {
			return IronThroneModel.RequestManorDub (targer_uid, title_id, k_sid);
		}
        MdNetParam param;
        if (title_id >= 101) {
            param = new MdNetParam(Const.s_server_url,"super_throne_dub_title",0,false,false,false,false,false);
        }else {
            param = new MdNetParam(Const.s_server_url,"throne_dub_title",0,false,false,false,false,false);
        }
		
		param.AddParam("key0",targer_uid);
		param.AddParam("key1",title_id);
		param.AddParam("key2",k_sid);


		return param;
	}


    public static MdNetParam RequestDismissDub(int targer_uid,int title_id) {
        MdNetParam param = new MdNetParam(Const.s_server_url,"throne_dismiss_title",0,false,false,false,false,false);
        param.AddParam("key0",targer_uid);
        param.AddParam("key1",title_id);
        return param;
    }

    /// <summary>
    /// The target server is sent as op_sid rather than as a numbered key.
    /// </summary>
    public static MdNetParam ReqeustAbandonManor(int pos,int sid) {
        MdNetParam param = new MdNetParam(Const.s_server_url,"throne_abandon",0,false,false,false,false,false);
        param.AddParam("key0",pos);
        param.AddParam("op_sid",sid);
        return param;
    }

    public static MdNetParam RequestManorInfo(MapTileBase mtb) {
        return RequestManorInfo(mtb.m_tile_id);
    }
    /// <summary>
    /// The server comes from the current map, and the super server selects the super throne
    /// endpoint; both send the same arguments.
    /// </summary>
    public static MdNetParam RequestManorInfo(int tile_id) {
        MdNetParam param;
        int map_sid = MapModel.GetMapSvrId();
        if (map_sid == Const.SUPER_THRONE_SVR_ID){
            param = new MdNetParam(Const.s_server_url, "get_super_throne_info", (int)REQUEST_TYPE.MANOR_INFO, false, false, false, false, false);
			param.AddParam("key0",tile_id);
            param.AddParam("key1",map_sid);
        }
        else {
            param = new MdNetParam (Const.s_server_url, "get_throne_info", (int)REQUEST_TYPE.MANOR_INFO, false, false, false, false, false);
			param.AddParam("key0",tile_id);
            param.AddParam("key1",map_sid);
        }
        return param;
    }
	/// <summary>
	/// Same as the tile-only form, but with an explicit server.
	/// </summary>
	public static MdNetParam RequestManorInfo(int pos, int svr_id) {
		MdNetParam param;
		if (svr_id == Const.SUPER_THRONE_SVR_ID)
		{
			param = new MdNetParam (Const.s_server_url, "get_super_throne_info", (int)REQUEST_TYPE.MANOR_INFO, false, false, false, false, false);
			param.AddParam("key0",pos);
			param.AddParam("key1",svr_id);
		
		}
		else
		{
			param = new MdNetParam (Const.s_server_url, "get_throne_info", (int)REQUEST_TYPE.MANOR_INFO, false, false, false, false, false);
			param.AddParam("key0",pos);
			param.AddParam("key1",svr_id);
			
		}
		return param;
	}
	/// <summary>
	/// tex is the zero-based index from GetTaxData, and adding one restores the server's value,
	/// e.g. index 1 is sent as 2. The target is the current map server.
	/// </summary>
	public static MdNetParam RequestSetTax(int tex) {
		MdNetParam param = new MdNetParam (Const.s_server_url, "throne_tax_set", (int)REQUEST_TYPE.MANOR_INFO, false, false, false, false, false);
		tex++;
		param.AddParam ("key0", tex);
		param.AddParam ("op_sid",MapModel.GetMapSvrId());
		return param;
	}

    /// <summary>
    /// 当前服务器是否存在玩家是王
    /// </summary>
    /// <returns><c>true</c>, if self server king was ised, <c>false</c> otherwise.</returns>
    public static bool IsCurrentSvrKing() {
        // True only when the user holds id 1 on UserData.GetServerId's server and the map being
        // viewed is the player's own server.
        bool is_self_server_king = IsKing(UserData.GetUserId()) && MapModel.GetMapSvrId() == PlayerModel.GetSelfPlayerDetail().m_svr_id;
        return is_self_server_king;
    }

    public static MdNetParam RequestChangeNotice(string notice) {
        MdNetParam param = new MdNetParam (Const.s_server_url, "change_kingdom_notice", (int)REQUEST_TYPE.MANOR_INFO, false, false, false, false, false);
        // The notice is encoded with DataUtil.FormatString before sending; notices read back go
        // through DataUtil.ReFormatString.
        param.AddParam ("key0", DataUtil.FormatString(notice));
        return param;
    }
    public static MdNetParam RequestAllTitleInfo() {
        MdNetParam param = new MdNetParam(Const.s_server_url, "get_all_title_info", (int)REQUEST_TYPE.TITLE, false, false, false, false, false);
        return param;
    }
    /// <summary>
    /// effect defaults to 1, the same value GetCanSetTitle filters on.
    /// </summary>
    public static MdNetParam RequestSetMainTitle(Int64 title_id,int effect = 1) {
        MdNetParam param = new MdNetParam(Const.s_server_url, "set_main_title", (int)REQUEST_TYPE.TITLE, false, false, false, false, false);
        param.AddParam("key0",title_id);
        param.AddParam("key1",effect);
        return param;
    }
	/// <summary>
	/// THRONE, 0 and any unknown type build a throne info request. Capital and iron throne go to
	/// CapitalModel, and buff building and fortress go to AllianceBuildingModel with building_id.
	/// </summary>
	public static MdNetParam GetManorInfoRequest(ENCAMP_TYPE manor_type, int sid, int tile_id, Int64 building_id =0)
	{

		if (manor_type == ENCAMP_TYPE.THRONE || manor_type == 0) {
			return RequestManorInfo (tile_id,sid);
		}else if (manor_type == ENCAMP_TYPE.CAPITAL || manor_type == ENCAMP_TYPE.IRON_THRONE){
			return CapitalModel.RequestCapitalInfo (tile_id, sid);
		}else if (manor_type == ENCAMP_TYPE.BUFF_BUILDING || manor_type == ENCAMP_TYPE.FORTRESS) {
			return AllianceBuildingModel.RequestAllianceBuildingTroopInfo (building_id,sid,tile_id);
		} else {
			return RequestManorInfo (tile_id,sid);
		}
	}

}
