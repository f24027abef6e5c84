/*
 * Reads the super throne state cached in UserData to build the tile view data and the station
 * troop summary, and keeps a static list of the player's self-use kingdom titles. UpdateTitleList
 * rebuilds that list from the base title table plus the super-throne server's title JSON, then
 * broadcasts an update. GetKingdomTitleList, GetKingdomTitle and GetServerOwnTitle only read the
 * list, so they see it empty until UpdateTitleList has run. The Request methods build MdNetParam
 * objects for super throne server calls without sending them. The remaining helpers compare server
 * ids and king flags against Const.SUPER_THRONE_SVR_ID.
 */
using System.Collections.Generic;
using UnityEngine;
using static GameBaseData;
using static DocmBaseData;

public class SuperManorModel
{
    private static List<Title> m_title_list = new List<Title>();
    private static Dictionary<int, List<Title>> m_kingdom_title_dic = new Dictionary<int, List<Title>>();

    public SuperManorModel()
    {

    }

    /// <summary>
    /// 超级王城data
    /// </summary>
    public static ManorTileNeedData GetManorTileNeedData(int tile_id = Const.SUPER_MANOR_TILE_ID)
    {
        // Every field is read from the entry keyed by tile_id inside the super throne JSON; when
        // that JSON is invalid, the data comes back default-constructed.
        ManorTileNeedData data = new ManorTileNeedData();

        JSONObject super_throne_json = UserData.GetSuperThroneInfoJson();

        if (JSONObject.IsValid(super_throne_json))
        {
            data.m_type = MapTileBase.TYPE.SUPER_THRONE_TILE;
            data.m_manor_name = ManorModel.GetManorName(MapTileBase.TYPE.SUPER_THRONE_TILE, tile_id, Const.SUPER_THRONE_SVR_ID.ToString());
            data.m_owner_data = ManorModel.GetManorOwnerData(super_throne_json[tile_id.ToString()]["owner"]);
            data.m_al_brief = ManorModel.GetManorAlliance(super_throne_json[tile_id.ToString()]["al_info"]);

            data.m_player_coord = Util.IntToCoord(data.m_owner_data.m_city_pos);
            data.m_status = super_throne_json[tile_id.ToString()]["status"].n1;
            data.m_status_end_time = super_throne_json[tile_id.ToString()]["end_time"].n1;

			// GetStationTroop reads the Const.SUPER_MANOR_TILE_ID entry rather than tile_id, and
			// uses the tile type only to choose the troop cap.
			data.m_station_troop = GetStationTroop(data.m_type,data.m_al_brief.m_id);
			data.m_notice = DataUtil.ReFormatString(super_throne_json[tile_id.ToString()]["notice"].str);

			// An empty or missing notice falls back to a localized default label.
			if(string.IsNullOrEmpty(data.m_notice)){
				data.m_notice = DocmData.GetLabel(59001);
			}
        }
    

        return data;
    }

    public static List<Title> GetKingdomTitleList()
    {
        // Returns the live static list, so later UpdateTitleList calls change what callers hold.
        return m_title_list;
    }

    //获取当前玩家的称号
    public static List<Title> UpdateTitleList()
    {
        if (m_title_list == null)
        {
            m_title_list = new List<Title>();
        }

        // The list is cleared and refilled in place rather than replaced, so references from
        // GetKingdomTitleList stay valid.
        m_title_list.Clear();

        Dictionary<int, KingdomTitle> kt_dic = GameData.GetKingdomTitleDict(); //base data

        // Title ownership for the super throne server. Each entry is an array of server id, title
        // id and awarded time, and ParseKingdomTitle matches entries by title id.
        JSONObject self_json = UserData.GetKingdomTitleJson()[Const.SUPER_THRONE_SVR_ID.ToString()];

        foreach (KeyValuePair<int, KingdomTitle> pair in kt_dic)
        {
            Title t = ParseKingdomTitle(pair.Key, self_json);
            // ParseKingdomTitle marks titles that are not self-use with id -1, so only self-use
            // titles enter the list.
            if (t.m_id >= 0)
            {
                m_title_list.Add(t);
            }
        }

        m_title_list.Sort((x, y) => x.m_id.CompareTo(y.m_id));



        // Listeners are notified after sorting, so they read the final order.
        MsgManager.Broadcast(MsgHelper.Action("user", "kingdom_title_update"), null);

        return m_title_list;
    }


    /// <summary>
    /// Returns a new empty Title when no listed title has the id, so callers get an object rather
    /// than null.
    /// </summary>
    public static Title GetKingdomTitle(int id)
    {
        Title t = new Title();
        for (int i = 0; i < m_title_list.Count; ++i)
        {
            if (m_title_list[i].m_id == id)
            {
                t = m_title_list[i];
                break;
            }
        }
        return t;
    }

    /// <summary>
    /// Unowned titles keep m_sid -2 and m_has_occupy false; a matching JSON entry with a server id
    /// of 0 or more marks the title occupied. A title without a description entry uses its id as
    /// its name.
    /// </summary>
    public static Title ParseKingdomTitle(int id, JSONObject title_list_json)
    {
        Title t = new Title();
        t.m_id = id;

        KingdomTitle base_data = new KingdomTitle();
        GameData.TryGetKingdomTitleById(t.m_id, ref base_data);

        if (base_data.type != (int)Const.KINGDOM_TITLE_TYPE.SELF_USE)
        {
            t.m_id = -1;
            return t;
        }

        t.m_has_occupy = false;
        t.m_sid = -2;


        if (JSONObject.IsValid(title_list_json))
        {
            for (int i = 0; i < title_list_json.list_count; ++i)
            {
                // Index 1 of each entry is the title id, and the first match wins.
                if ((int)title_list_json[i][1].l == id)
                {
                    ParseKingdomTitleOwnerInfo(title_list_json[i], ref t);
                    break;
                }
            }
        }

        TitleDesc desc = new TitleDesc();
        if (!DocmData.TryGetKingdomTitleDescById(t.m_id, ref desc))
        {
            desc.name = t.m_id.ToString();
        }

        t.m_name = desc.name;
        t.m_desc = desc.desc;
        t.m_buff_desc = desc.buff_desc;

        t.m_no_bg_icon_name = DataUtil.GetIconName(ICON_TYPE.KINGDOM_BUFF_HONOR_TITLE, t.m_id);
        t.m_icon_name = DataUtil.GetIconName(ICON_TYPE.KINGDOM_HONOR_TITLE, t.m_id);
        t.m_type = base_data.type;
        t.m_duration_time = base_data.time;
        t.m_effect = base_data.effect;
        t.m_buff_list = new List<BuffInfoBrief>();
        Dictionary<int, GameBaseData.Buff> buff_dict = base_data.buff;
        foreach (KeyValuePair<int, GameBaseData.Buff> pair in buff_dict)
        {
            BuffInfoBrief buff = ManorModel.ParseBuffInfo(pair.Value);
            t.m_buff_list.Add(buff);
        }

        return t;
    }

    private static void ParseKingdomTitleOwnerInfo(JSONObject user_json, ref Title title)
    {
        title.m_sid = user_json[0].n1;
        if (title.m_sid >= 0)
        {
            title.m_has_occupy = true;
        }

        title.m_awarded_time = user_json[2].l;
    }

	/// <summary>
	/// Builds the garrison view from the super throne entry. A main_assign object with at least one
	/// key supplies the owner, dragon and knight through its march action; otherwise the owner
	/// action gets the invalid id and there is no dragon or knight. Totals, the capacity factor for
	/// the tile type and the per-reinforcement troops follow, with reinforcements sorted by action
	/// id from highest to lowest. If the entry is invalid, the troop is returned as Init left it.
	/// </summary>
	public static StationTroop GetStationTroop(int type, int al_id)
	{
		StationTroop station_troop = new StationTroop();
		station_troop.Init();

		JSONObject ret_json = UserData.GetSuperThroneInfoJson();
		ret_json = ret_json[Const.SUPER_MANOR_TILE_ID.ToString()];
		if(JSONObject.IsValid(ret_json))
		{
			//守卫城堡
			JSONObject owner_json = ret_json["main_assign"];
			if(JSONObject.IsValid(owner_json) &&
				owner_json.keys_count != 0)
			{
				station_troop.m_dragon_owner.m_action = ActionModel.ParseActionDetail(owner_json);
				station_troop.m_dragon_owner.m_owner_uid = (int)station_troop.m_dragon_owner.m_action.m_source_user_id;
				station_troop.m_dragon_owner.m_owner_name = station_troop.m_dragon_owner.m_action.m_source_user_name;
				station_troop.m_dragon_owner.m_is_self = station_troop.m_dragon_owner.m_owner_uid == UserData.GetUserId();
				station_troop.m_dragon_owner.m_action_id = station_troop.m_dragon_owner.m_action.m_action_id;
				
				// main_assign must parse to an action whose m_param is an ActionParamMarch for
				// this cast to succeed.
				ActionParamMarch t = (ActionParamMarch)station_troop.m_dragon_owner.m_action.m_param;
				
				station_troop.m_dragon_owner.m_troop_list = t.m_troop_list;
				station_troop.m_dragon_owner.m_troop_total_num = t.m_total_num;
				
				station_troop.m_has_dragon = t.m_has_dragon;
				if(station_troop.m_has_dragon)
				{
					station_troop.m_dragon = t.m_dragon;
					station_troop.m_dragon.m_icon_name = DataUtil.GetIconName(ICON_TYPE.DRAGON_BIG, 0);
				}
				
				station_troop.m_leader_knight = new KnightBrief();
				station_troop.m_leader_knight_owner = station_troop.m_dragon_owner.m_owner_name;
				station_troop.m_leader_knight = t.m_knight;
				// A knight counts as present only when its level is above 0.
				if(t.m_knight.m_level > 0)
				{
					station_troop.m_has_knight = true;
				}
				else
				{
					station_troop.m_has_knight = false;
				}
			}
			else
			{
				station_troop.m_dragon_owner.m_action = new ActionDetail();
				station_troop.m_dragon_owner.m_action.m_action_id = station_troop.m_dragon_owner.m_action_id = ActionDetail.INVALID_ACTION_ID;
				station_troop.m_has_dragon = false;
				station_troop.m_has_knight = false;
			}
				
			// True only when AllianceModel.IsAllianceChampions holds and al_id is the player's own
			// alliance.
			station_troop.m_is_chancellor = AllianceModel.IsAllianceChampions() && al_id == UserData.GetAllianceId();

			station_troop.m_troop_total_num = ret_json["troop_total_num"].l;
			station_troop.m_troop_total_force = ret_json["troop_total_force"].l;
			
			int factor_type;
			
			switch (type)
			{
				case MapTileBase.TYPE.CAPITAL:
					factor_type = (int)Const.BASIC_FACTOR_KEY.CAPITAL_TROOP_NUM_MAX;
					break;
				case MapTileBase.TYPE.SUPER_THRONE_TILE:
					factor_type = (int)Const.BASIC_FACTOR_KEY.KICK_TROOP_NUM_MAX;
					break;
				default:
					// Tile types other than capital and super throne pass -1 to GetBasicFactor.
					factor_type = -1;
					break;
			}
			station_troop.m_troop_max_num = GameData.GetBasicFactor(factor_type);
			station_troop.m_total_troop_list = ManorModel.ParseTroopList(ret_json["total_troop"]);

			JSONObject detail_json = ret_json["reinforce_detail"];
			for (int i = 0; i < detail_json.list_count; ++i)
			{
				TroopInfo ti = ManorModel.ParseTroopInfo(detail_json[i]);
				station_troop.m_detail_troop_list.Add(ti);
			}

			station_troop.m_detail_troop_list.Sort((x,y) => {
				return y.m_action_id.CompareTo(x.m_action_id);
			});
		}
		
		return station_troop;
	}

    public static MdNetParam RequestRecallDragon(long action_id)
    {
        MdNetParam nd = new MdNetParam(Const.s_server_url, "super_throne_recall_knight_dragon");

        nd.AddParam("key0", action_id);

        return nd;
    }

    /// <summary>
    /// 召回增援
    /// </summary>
    public static MdNetParam RequestRecallReinforce(long action_id)
    {
        MdNetParam nd = new MdNetParam(Const.s_server_url, "super_throne_recall_reinforce");

        nd.AddParam("key0", action_id);

        return nd;
    }

	/// <summary>
	/// 更改文案
	/// </summary>
	public static MdNetParam RequestChangeNotice(string notice)
	{
		MdNetParam nd = new MdNetParam(Const.s_server_url, "change_super_kingdom_notice");
		
		nd.AddParam("key0", DataUtil.FormatString(notice));
		
		return nd;
	}

    public static bool HaveSuperKingInAlliance(int alliance_id)
    {
        // Compares the occupying alliance of the SUPER-type title on the super throne server with
        // the given id.
        return ManorModel.GetTitle((int)Const.KINGDOM_TITLE_TYPE.SUPER, Const.SUPER_THRONE_SVR_ID, 0).m_oocupy_alliance_id == alliance_id;
    }

    //是否在超级服
    public static bool IsSuperServer()
    {
        // Uses the player's own server id, whereas IsMapSuperServer uses the server of the map
        // being viewed.
        int sid = UserData.GetServerId();

        return Const.SUPER_THRONE_SVR_ID == sid;

    }

    //超级服
    public static bool IsMapSuperServer()
    {
        int sid = MapModel.GetMapSvrId();

        return Const.SUPER_THRONE_SVR_ID == sid;
    }



    //是否是超级王
    public static bool IsSelfSuperKing()
    {
        bool isSuperKing = PlayerModel.GetSelfPlayerDetail().m_is_super_king;
        return isSuperKing;
    }

    public static List<Title> GetServerOwnTitle(int sid)
    {
        List<Title> t_list = new List<Title>();
        for (int i = 0; i < m_title_list.Count; ++i)
        {
            if (m_title_list[i].m_sid == sid)
            {
                t_list.Add(m_title_list[i]);
            }
        }
        return t_list;
    }

    public static MdNetParam RequestKingdomDub(int targer_sid, int title_id)
    {
        MdNetParam nd = new MdNetParam(Const.s_server_url, "super_throne_dub_kingdom_title", 0, false, false,false);
        
        nd.AddParam("key0", targer_sid);
        nd.AddParam("key1", title_id);
        
        return nd;
    }

    
    public static bool IsInSuperKing()
    {
        // Unlike IsSuperKing and IsSelfSuperKing, this also requires the viewed map to be the
        // super server.
        bool isSuperKing = PlayerModel.GetSelfPlayerDetail().m_is_super_king && IsMapSuperServer();
        return isSuperKing;
    }

    public static bool IsSuperKing()
    {
        bool isSuperKing = PlayerModel.GetSelfPlayerDetail().m_is_super_king;
        return isSuperKing;
    }

    public static MdNetParam RequestKingdomTitle()
    {
        // key0 is 1 for a super king and 0 otherwise.
        int type = IsSelfSuperKing() ? 1 : 0;
        MdNetParam nd = new MdNetParam(Const.s_server_url, "get_kingdom_title_info");
        nd.AddParam("key0", type);
        return nd;
    }

}
