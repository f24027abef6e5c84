/*
 * Keeps the client's record of honor titles: static title definitions built from the game and text
 * tables, and who holds each title, read from server JSON tables. Init turns the player and
 * kingdom base tables into TitleInfo maps. The Update methods call Init if needed, fetch a named
 * DataTable and run the parse methods, which turn each JSON array entry into a TitleDetail with
 * owner, source and info, then insert it into per-key lists sorted by display order. All state
 * lives in static dictionaries, and Init must succeed before any parse because ParseTitleDetail
 * indexes the info maps directly. The query methods read the lists back, filtered by uid, kingdom,
 * server or a fixed title id range, and two helpers build the request parameters that fetch the
 * tables.
 */
using System;
using System.Collections.Generic;
/// <summary>
/// 称号Manager
/// </summary>
public class TitleManager : Manager
{
    public TitleManager() {}

    //所有称号信息
    private static Dictionary<int, TitleInfo> m_player_title_info_dict = null;
    /// <summary>
    /// Same as the player map, but built from the kingdom title table. GetTitleTypeByTitleId falls
    /// back to it only when the player map lacks the id.
    /// </summary>
    private static Dictionary<int, TitleInfo> m_server_title_info_dict = null;

    //所有拥有的称号
    private static Dictionary<int, List<TitleDetail>> m_player_title_dict = new Dictionary<int, List<TitleDetail>>();
    /// <summary>
    /// Keyed by the owner's server id, not by title id, because the kingdom parse groups entries by
    /// the server that holds the title.
    /// </summary>
    private static Dictionary<int, List<TitleDetail>> m_server_title_dict = new Dictionary<int, List<TitleDetail>>();

    /// <summary>
    /// Builds both info maps in one pass. It must run before any JSON is parsed, since
    /// ParseTitleDetail looks up info by title id without a check.
    /// </summary>
    public static void Init() 
    {
        Dictionary<int, GameBaseData.Title> title_base_dict = GameData.GetTitleDict();
        Dictionary<int, GameBaseData.KingdomTitle> kingdom_title_dict = GameData.GetKingdomTitleDict();
        // Both tables are required. Returning here leaves the info maps null, so the next Update
        // call tries Init again.
        if (title_base_dict.Count <= 0 || kingdom_title_dict.Count <= 0)
        {
            UnityEngine.Debug.LogError("[TitleManager] Error, no data");
            return;
        }

        m_player_title_info_dict = new Dictionary<int, TitleInfo>();
        foreach( KeyValuePair<int, GameBaseData.Title> kv in title_base_dict)
        {
            int key = kv.Key;
            // Each id comes from the base table, so ParseTitleInfo finds it there, although its
            // text entry may be missing.
            TitleInfo info = ParseTitleInfo(key, true);
            m_player_title_info_dict.Add(key, info);
        }

        m_server_title_info_dict = new Dictionary<int, TitleInfo>();
        foreach (KeyValuePair<int, GameBaseData.KingdomTitle> kv in kingdom_title_dict)
        {
            int key = kv.Key;
            TitleInfo info = ParseTitleInfo(key, false);
            m_server_title_info_dict.Add(key, info);
        }
    }

    public static void UnInit()
    {
        // The Update methods recreate the owned maps, but the query methods read them without
        // recreating them, so run an Update before querying again.
        m_player_title_info_dict = null;
        m_server_title_info_dict = null;
        m_player_title_dict = null;
        m_server_title_dict = null;
    }

    /// <summary>
    /// Full refresh: it clears every owned player title before parsing, so holders missing from the
    /// new table are dropped.
    /// </summary>
    public static void UpdateAllPlayerTitle()
    {
        if (m_player_title_info_dict == null) { Init(); }
        // Init can still leave the map null when base data is missing, which is why the check is
        // repeated.
        if (m_player_title_info_dict == null){
            UnityEngine.Debug.LogError("[UpdateAllPlayerTitle] Error no game data loaded");
            return;
        }

        if (m_player_title_dict == null) { m_player_title_dict = new Dictionary<int, List<TitleDetail>>(); }
        m_player_title_dict.Clear();
        DataTable data_table = DataManager.GetTable("svr_all_title_info");
        
        if (data_table == null || data_table.m_data == null)
        {
            UnityEngine.Debug.LogError("[UpdateAllPlayerTitle] data table error");
            return;
        }

        ParseAllEntitledPlayerTitleDetail(data_table.m_data);
    }

    /// <summary>
    /// Incremental refresh. There is no Clear, so entries from the _inc table merge into the
    /// existing lists: an entry with the same title, server and position replaces the old one, and
    /// any other entry is inserted by display order.
    /// </summary>
    public static void UpdateAllPlayerTitle_Inc()
    {
        if (m_player_title_info_dict == null) { Init(); }
        if (m_player_title_info_dict == null)
        {
            UnityEngine.Debug.LogError("[UpdateAllPlayerTitle] Error no game data loaded");
            return;
        }

        if (m_player_title_dict == null) { m_player_title_dict = new Dictionary<int, List<TitleDetail>>(); }

        DataTable data_table = DataManager.GetTable("svr_all_title_info_inc");

        if (data_table == null || data_table.m_data == null)
        {
            UnityEngine.Debug.LogError("[UpdateAllPlayerTitle_Inc] data table error");
            return;
        }

        ParseAllEntitledPlayerTitleDetail(data_table.m_data);
    }

    /// <summary>
    /// Full refresh of kingdom titles. It clears the map first, so servers that are missing from
    /// the new table lose their titles.
    /// </summary>
    public static void UpdateAllKingdomTitle()
    {
        if (m_server_title_info_dict == null) { Init(); }
        if (m_server_title_info_dict == null)
        {
            UnityEngine.Debug.LogError("[UpdateAllKingdomTitle] Error no game data loaded");
            return;
        }

        if (m_server_title_dict == null) { m_server_title_dict = new Dictionary<int, List<TitleDetail>>(); }
        m_server_title_dict.Clear();
        DataTable data_table = DataManager.GetTable("svr_all_kingdom_title_info");

        if (data_table == null || data_table.m_data == null)
        {
            UnityEngine.Debug.LogError("[UpdateAllPlayerTitle] data table error");
            return;
        }

        ParseAllEntitledServerTitleDetail(data_table.m_data);
    }

    public static MdNetParam GetRequestServerTitleTabelParam(int key = 0)
    {
        if (key == 0)
        {
            // A caller key of 0 becomes 1 when the local player is the super king or the overlord,
            // and stays 0 otherwise. Any other non-zero key is sent as given.
            key = (SuperManorModel.IsSelfSuperKing() || IronThroneModel.IsOverlord()) ? 1 : 0;
        }
        
        MdNetParam param = new MdNetParam(Const.s_server_url, "get_kingdom_title_info", 0, false, false, false, false, false);
        param.AddParam("key0", key);

        return param;
    }

    public static MdNetParam GetRequestPlayerTitleTabelParam()
    {
        MdNetParam param = new MdNetParam(Const.s_server_url, "get_all_title_info", 35, false, false, false, false, false);
        return param;
    }

    /// <summary>
    /// 解析称号的基本信息(和server无关)
    /// </summary>
    private static TitleInfo ParseTitleInfo(int id, bool is_player_title)
    {
        // Kingdom titles copy their fields into this same Title object, so the shared code below
        // handles both kinds alike.
        GameBaseData.Title title_info = new GameBaseData.Title();
        DocmBaseData.TitleDesc docm_info = new DocmBaseData.TitleDesc();
        TitleInfo info = new TitleInfo();
        info.m_id = id;

        if (is_player_title)
        {
            GameData.TryGetTitleById(id, ref title_info);
            // If the text entry is missing, the name falls back to the id, e.g. id 7 gives "Name
            // err: 7"; desc and buff_desc keep their defaults.
            if (!DocmData.TryGetTitleDescById(id, ref docm_info))
            {
                docm_info.name = "Name err: " + id;
            }
            info.m_no_bg_icon_name = DataUtil.GetIconName(ICON_TYPE.BUFF_HONOR_TITLE, id);
            info.m_icon_name = DataUtil.GetIconName(ICON_TYPE.HONOR_TITLE, id);
        }
        else
        {
            GameBaseData.KingdomTitle kingdom_info = new GameBaseData.KingdomTitle();
            GameData.TryGetKingdomTitleById(id, ref kingdom_info);
            
            if (!DocmData.TryGetKingdomTitleDescById(id, ref docm_info))
            {
                docm_info.name = "Name err: " + id;
            }

            // Only order, type, time, buff and effect are copied from the kingdom entry, and those
            // are the only Title fields read below.
            title_info.order = kingdom_info.order;
            title_info.type = kingdom_info.type;
            title_info.time = kingdom_info.time;
            title_info.buff = kingdom_info.buff;
            title_info.effect = kingdom_info.effect;

            info.m_no_bg_icon_name = DataUtil.GetIconName(ICON_TYPE.KINGDOM_BUFF_HONOR_TITLE, id);
            info.m_icon_name = DataUtil.GetIconName(ICON_TYPE.KINGDOM_HONOR_TITLE, id);
        }

        //称号基本信息
        int title_type = title_info.type;
        // An unknown type number is logged and stored as ALL, which the filters treat as matching
        // no specific type.
        if (System.Enum.IsDefined(typeof(TITLE_TYPE), title_type)) {
            info.m_type = (TITLE_TYPE)title_type;
        } else {
            UnityEngine.Debug.LogError("[ParseTitleInfo] Title does not have type, id: " + id);
            info.m_type = TITLE_TYPE.ALL;
        }

        // Order 3 becomes display order 30. The per-key lists sort on this value, lowest first.
        info.m_display_order = title_info.order*10;
        info.m_duration_time = title_info.time;
        info.m_effect = (TITLE_EFFECT_TYPE)title_info.effect;
        
        info.m_buff_list = new List<BuffInfoBrief>();
        Dictionary<int, GameBaseData.Buff> buff_dict = title_info.buff;
        // Each buff entry becomes one BuffInfoBrief, added in dictionary enumeration order.
        foreach (KeyValuePair<int, GameBaseData.Buff> kv in buff_dict)
        {
            BuffInfoBrief buff_info = ManorModel.ParseBuffInfo(kv.Value);
            info.m_buff_list.Add(buff_info);
        }

        //描述
        info.m_name = docm_info.name;
        info.m_desc = docm_info.desc;
        info.m_buff_desc = docm_info.buff_desc;
        return info;
    }

    /// <summary>
    /// 解析所有Title Detail, title id => detail
    /// </summary>
    private static void ParseAllEntitledPlayerTitleDetail(JSONObject all_title_json)
    {
        // The top-level keys are title ids written as strings, and each value is an array of
        // holder entries. int.Parse throws on a key that is not numeric.
        if (!JSONObject.IsValid(all_title_json))
        {
            UnityEngine.Debug.LogError("[ParseAllEntitledPlayerTitleDetail] Input Json is not valid");
            return;
        }

        for (int i = 0, icnt = all_title_json.keys_count; i < icnt; i++)
        {
            int title_id = int.Parse(all_title_json.keys[i]);
            JSONObject single_title_json = all_title_json[all_title_json.keys[i]];

            for (int j = 0, jcnt = single_title_json.list_count; j < jcnt; j++)
            {
                JSONObject title_json = single_title_json[j];
                // The title id from the key is passed as source_sid, but ParseTitleDetail reads
                // the title id again from element 0. The source server comes from the lookup of
                // that value.
                TitleDetail title_detail = ParseTitleDetail(title_id, title_json, true);
                if (title_detail != null)
                {
                    if (!m_player_title_dict.ContainsKey(title_id))
                    {
                        m_player_title_dict.Add(title_id, new List<TitleDetail>());
                    }
                    List<TitleDetail> title_detail_list = m_player_title_dict[title_id];
                    // Keeps the list sorted by display order. A new detail replaces any entry
                    // that has the same title, source server and position. Otherwise it goes in
                    // front of the first entry with an equal or higher order, or at the end.
                    if (title_detail_list.Count <= 0)
                    {
                        title_detail_list.Add(title_detail);
                    }
                    else
                    {
                        int index = 0;
                        for (index = 0; index < title_detail_list.Count; index++)
                        {
                            TitleDetail td = title_detail_list[index];
                            if (td.m_info.m_id == title_detail.m_info.m_id
                                && td.m_source.m_sid == title_detail.m_source.m_sid
                                && td.m_source.m_pos_id == title_detail.m_source.m_pos_id)
                            {
                                title_detail_list[index] = title_detail; //替换
                                break;
                            }
                            else if (title_detail.m_info.m_display_order <= td.m_info.m_display_order
                                && !title_detail_list.Exists(x => x.m_info.m_id == title_detail.m_info.m_id
                                    && x.m_source.m_sid == title_detail.m_source.m_sid
                                    && x.m_source.m_pos_id == title_detail.m_source.m_pos_id)) 
                            {
                                title_detail_list.Insert(index, title_detail);
                                break;
                            }
                        }

                        // Index reaches Count only when the loop ended without a replace or an
                        // insert. For example, a new order of 50 against existing orders 10 and 30
                        // goes to the end; after an insert, Count has grown, so this test is
                        // false.
                        if (index >= title_detail_list.Count)
                        {
                            title_detail_list.Add(title_detail);
                        }
                    }
                }
            }
        }
    }

    private static void ParseAllEntitledServerTitleDetail(JSONObject all_title_json)
    {
        if (!JSONObject.IsValid(all_title_json))
        {
            UnityEngine.Debug.LogError("[ParseAllEntitledPlayerTitleDetail] Input Json is not valid");
            return;
        }

        for (int i = 0, icnt = all_title_json.keys_count; i < icnt; i++)
        {
            // The outer key is not read. Every kingdom entry gets the super throne server as its
            // source, and its position stays 0, so the replace test below matches on title id
            // alone within one owner's list.
            int sid = Const.SUPER_THRONE_SVR_ID;
            JSONObject single_title_json = all_title_json[all_title_json.keys[i]];

            for (int j = 0, jcnt = single_title_json.list_count; j < jcnt; j++)
            {
                JSONObject title_json = single_title_json[j];
                TitleDetail title_detail = ParseTitleDetail(sid, title_json, false);
                if (title_detail != null)
                {
                    // Entries are grouped by the owner server found at JSON index 0, not by the
                    // outer key.
                    int source_sid = title_detail.m_owner.m_sid;
                    if (!m_server_title_dict.ContainsKey(source_sid))
                    {
                        m_server_title_dict.Add(source_sid, new List<TitleDetail>());
                    }
                    List<TitleDetail> title_detail_list = m_server_title_dict[source_sid];
                    if (title_detail_list.Count <= 0)
                    {
                        title_detail_list.Add(title_detail);
                    }
                    else
                    {
                        int index = 0;
                        for (index = 0; index < title_detail_list.Count; index++)
                        {
                            TitleDetail td = title_detail_list[index];
                            if (td.m_info.m_id == title_detail.m_info.m_id
                                && td.m_source.m_sid == title_detail.m_source.m_sid
                                && td.m_source.m_pos_id == title_detail.m_source.m_pos_id)
                            {
                                title_detail_list[index] = title_detail; //替换
                                break;
                            }
                            else if (title_detail.m_info.m_display_order <= td.m_info.m_display_order)
                            {
                                title_detail_list.Insert(index, title_detail);
                                break;
                            }
                        }
                        
                        if (index >= title_detail_list.Count)
                        {
                            title_detail_list.Add(title_detail);
                        }
                    }
                }
                else
                {
                    UnityEngine.Debug.LogError("[ParseAllEntitledServerTitleDetail] title is null, svr: " + i);
                }
            }
        }
    }

    /// <summary>
    /// Returns null only for invalid JSON. A title id that is not in the matching info map makes
    /// the dictionary indexer throw.
    /// </summary>
    public static TitleDetail ParseTitleDetail(int source_sid, JSONObject title_detail_json, bool is_player)
    {
        if (!JSONObject.IsValid(title_detail_json))
        {
            return null;
        }

        TitleDetail detail = new TitleDetail();
        detail.m_owner = ParseTitleOwner(title_detail_json, is_player);
        detail.m_source = ParseTitleSource(source_sid, title_detail_json, is_player);
     
        
        if (is_player)
        {
            // Player entry layout: title id at 0, owner fields at 1 to 9, source position at 11.
            int title_id = (int)title_detail_json[0].l;         //t_id
            detail.m_info = m_player_title_info_dict[title_id];
        }
        else
        {
            // Kingdom entry layout: owner server at 0, title id at 1, award time at 2.
            int title_id = (int)title_detail_json[1].l;         //t_id
            detail.m_info = m_server_title_info_dict[title_id];
        }

        return detail;
    }

    private static TitleOwner ParseTitleOwner(JSONObject title_detail_json, bool is_player)
    {
        if (!JSONObject.IsValid(title_detail_json))
        {
            return null;
        }

        TitleOwner owner_info = new TitleOwner();
        if (is_player)
        {
            // These four fields are required; a shorter array fails on the indexer.
            owner_info.m_uid = (int)title_detail_json[1].l;     //uid
            owner_info.m_al_id = (int)title_detail_json[2].l;   //aid
            owner_info.m_al_short = title_detail_json[3].str;   //al_short
            owner_info.m_name = title_detail_json[4].str;       //name

            //后加上去的字段
            if (title_detail_json.list_count > 5) {
            owner_info.m_awarded_time = title_detail_json[5].l;     //授予时间 
            }         
            if (title_detail_json.list_count > 6) {
                owner_info.m_city_pos = (int)title_detail_json[6].l;    //城市等级
            }
            if (title_detail_json.list_count > 7) {
                owner_info.m_sid = title_detail_json[7].n1;
            } else {
                owner_info.m_sid = PlayerModel.GetSelfPlayerDetail().m_kindom_id;
            }
            if (title_detail_json.list_count > 8) {
                owner_info.m_kid = title_detail_json[8].n1;
            } else {
                owner_info.m_kid = PlayerModel.GetSelfPlayerDetail().m_kindom_id;
            }
            if (title_detail_json.list_count > 9) {
            owner_info.m_gender = title_detail_json[9].n1;   //被授予人性别
            }
        }
        else
        {
            // A kingdom title's owner is a whole server, so its kingdom id equals its server id,
            // and the name comes from the world table.
            owner_info.m_sid = (int)title_detail_json[0].l;     //sid
            owner_info.m_kid = owner_info.m_sid;                //kindom id = sid

            DocmBaseData.World world_info = new DocmBaseData.World();
            if (DocmData.TryGetWorldById(owner_info.m_sid, ref world_info)){
                owner_info.m_name = world_info.svr_name;        //服务器名字
            } else {
                // The fallback name includes the id, e.g. server 12 gives "Svr Name Err, K12".
                owner_info.m_name = "Svr Name Err, K" + owner_info.m_sid;
            }

            owner_info.m_awarded_time = title_detail_json[2].l;     //授予时间 
        }

        return owner_info;
    }

    private static TitleSource ParseTitleSource(int source_sid, JSONObject title_json, bool is_player)
    {
        if (!JSONObject.IsValid(title_json)) { return null; }

        // Kingdom titles keep type ALL and position 0, so the overload below takes its kingdom
        // branch and has no position to resolve.
        int source_pos_id = 0;
        TITLE_TYPE title_type = TITLE_TYPE.ALL;
        if (is_player)
        {
            int title_id = (int)title_json[0].l;         //t_id
            title_type = GetTitleTypeByTitleId(title_id);
            // Player entries must carry at least 12 elements, because the position id is read from
            // index 11.
            source_pos_id = (int)title_json[11].l;      //s_pos_id
        }
        
        return ParseTitleSource(title_type, source_sid, source_pos_id, is_player);
    }


    private static TitleSource ParseTitleSource(TITLE_TYPE title_type, int source_sid, int source_pos_id, bool is_player)
    {
        TitleSource source_info = new TitleSource();

        DocmBaseData.World world_info = new DocmBaseData.World();
        // When the world lookup fails, fallback names are built from the id, e.g. sid 12 gives
        // "Name Err: K12" and "Throne: K12".
        if (!DocmData.TryGetWorldById(source_sid, ref world_info)){
            world_info.svr_name = "Name Err: K" + source_sid;
            world_info.throne_name = "Throne: K" + source_sid;
        }

        if (is_player) {  
            source_info.m_sid = source_sid;
      

            // Only OVERLORD and CAPITAL resolve a name from the position id; every other type uses
            // the server name.
            switch (title_type)
            {
                case TITLE_TYPE.OVERLORD:
                    source_info.m_name = IronThroneModel.GetIronThroneNameByPosId(source_pos_id);
                    break;
                case TITLE_TYPE.CAPITAL:
                    source_info.m_name = CapitalModel.GetCapitalNameByPosId(source_sid, source_pos_id);
                    break;
                case TITLE_TYPE.KINGDOM:
                case TITLE_TYPE.SUPERKINGDOM:
                    source_info.m_name = world_info.svr_name;
                    break;
                default:
                    source_info.m_name = world_info.svr_name;
                    break;
            }
        } else {
            // For kingdom titles the given sid is used only for the name lookup, and the stored
            // source is always the super throne server.
            source_info.m_sid = Const.SUPER_THRONE_SVR_ID;
            source_info.m_name = world_info.svr_name;
        }
        
        source_info.m_pos_id = source_pos_id;
        return source_info;
    }

    /// <summary>
    /// The player map is checked first, so an id present in both maps reports the player type. An
    /// unknown id, or no data at all, gives ALL.
    /// </summary>
    public static TITLE_TYPE GetTitleTypeByTitleId(int title_id)
    {
        if (m_player_title_info_dict == null || !m_player_title_info_dict.ContainsKey(title_id))
        {
            if (m_server_title_info_dict == null || !m_server_title_info_dict.ContainsKey(title_id))
            {
                return TITLE_TYPE.ALL;
            }
            else
            {
                return m_server_title_info_dict[title_id].m_type;
            }
        }
        else
        {
            return m_player_title_info_dict[title_id].m_type;
        }
    }
    
    /// <summary>
    /// Returns null for an unknown id. If Init never built the map, the ContainsKey call throws
    /// instead.
    /// </summary>
    public static TitleInfo GetPlayerTitleInfoById(int title_id)
    {
        if (m_player_title_info_dict.ContainsKey(title_id))
        {
            return m_player_title_info_dict[title_id];
        }
        return null;
    }

    public static TitleInfo GetServerTitleInfoById(int title_id)
    {
        if (m_server_title_info_dict.ContainsKey(title_id))
        {
            return m_server_title_info_dict[title_id];
        }
        return null;
    }

    /// <summary>
    /// Scans every owned list in full. Results follow dictionary enumeration order first, then each
    /// list's display order.
    /// </summary>
    public static List<TitleDetail> GetEntitledPlayerTitleListByPlayerUid(int uid)
    {
        List<TitleDetail> detail_list = new List<TitleDetail>();
        foreach (KeyValuePair<int, List<TitleDetail>> kv in m_player_title_dict)
        {
            List<TitleDetail> title_list = kv.Value;

            foreach (TitleDetail title in title_list)
            {
                if (title.m_owner.m_uid == uid)
                {
                    detail_list.Add(title);
                }
            }
        }

        return detail_list;
    }

    /// <summary>
    /// Same scan as the uid version, but it matches the owner's kingdom id, which may be the local
    /// player's kingdom when the entry had no kid field.
    /// </summary>
    public static List<TitleDetail> GetEntitledPlayerTitleListByPlayerKid(int kid)
    {
        List<TitleDetail> detail_list = new List<TitleDetail>();
        foreach (KeyValuePair<int, List<TitleDetail>> kv in m_player_title_dict)
        {
            List<TitleDetail> title_list = kv.Value;

            foreach (TitleDetail title in title_list)
            {
                if (title.m_owner.m_kid == kid)
                {
                    detail_list.Add(title);
                }
            }
        }

        return detail_list;
    }

    /// <summary>
    /// An unknown sid gives an empty list. Type ALL disables the filter, and any other type keeps
    /// only exact matches.
    /// </summary>
    public static List<TitleDetail> GetEntitledServerTitleListByServerSid(int sid, TITLE_TYPE type = TITLE_TYPE.ALL)
    {
        List<TitleDetail> detail_list = new List<TitleDetail>();
        if (m_server_title_dict.ContainsKey(sid)) {
            foreach (TitleDetail title in m_server_title_dict[sid])
            {
                if (type == TITLE_TYPE.ALL || title.m_info.m_type == type)
                {
                    detail_list.Add(title);
                }
            }
        }

        return detail_list;
    }

    /// <summary>
    /// Returns exactly end_id - start_id + 1 entries in title id order; for example, KINGDOM with
    /// POSITIVE gives ids 2 to 10, nine entries. Types without a range return an empty list.
    /// </summary>
    public static List<TitleDetail> GetEntitlePlayerTitleList(int target_kid, TITLE_TYPE type, TITLE_EFFECT_TYPE effect = TITLE_EFFECT_TYPE.POSITIVE)
    {
        int start_id = 0;
        int end_id = 0;
        switch (type)
        {
            case TITLE_TYPE.SUPERKINGDOM:
                start_id = 102; end_id = 110;
                break;
            case TITLE_TYPE.OVERLORD:
                start_id = 802; end_id = 810;
                break;
            case TITLE_TYPE.KINGDOM:
                if (effect == TITLE_EFFECT_TYPE.POSITIVE){
                    start_id = 2; end_id = 10;
                } else {
                    start_id = 11; end_id = 19;
                }
                break;
            default:
                return new List<TitleDetail>();
        }

        Dictionary<int, TitleDetail> title_2_detail = new Dictionary<int, TitleDetail>();
        if (type == TITLE_TYPE.OVERLORD)
        {
            // Overlord titles are collected from every server in the target's war zone, so a later
            // server overwrites an earlier holder of the same id.
            List<int> svr_list = IronThroneModel.GetWarZoneSvrListBySvrId(target_kid);
            foreach(int sid in svr_list)
            {
                List<TitleDetail> detail_list = GetEntitledPlayerTitleListByPlayerKid(sid);
                foreach (TitleDetail detail in detail_list)
                {
                    // Only the lower bound is tested. Ids above end_id enter the map, but the
                    // loops below never read them.
                    if (detail.m_info.m_type == type && detail.m_info.m_id >= start_id)
                    {
                        if (title_2_detail.ContainsKey(detail.m_info.m_id))
                        {
                            title_2_detail[detail.m_info.m_id] = detail;
                        }
                        else
                        {
                            title_2_detail.Add(detail.m_info.m_id, detail);
                        }
                    }
                }
            }
        }
        else
        {
            List<TitleDetail> detail_list = GetEntitledPlayerTitleListByPlayerKid(target_kid);
            foreach (TitleDetail detail in detail_list)
            {
                if (detail.m_info.m_type == type && detail.m_info.m_id >= start_id)
                {
                    if (detail.m_info.m_type == type && detail.m_info.m_id >= start_id)
                    {
                        if (title_2_detail.ContainsKey(detail.m_info.m_id))
                        {
                            title_2_detail[detail.m_info.m_id] = detail;
                        }
                        else
                        {
                            title_2_detail.Add(detail.m_info.m_id, detail);
                        }
                    }
                }
            }
        }

        // Each unheld id gets a placeholder with only m_info set, so its owner and source are
        // null; callers must check m_owner before using it.
        for (int i = start_id; i <= end_id; i++)
        {
            if (!title_2_detail.ContainsKey(i))
            {
                TitleDetail detail = new TitleDetail();
                detail.m_info = GetPlayerTitleInfoById(i);
                title_2_detail.Add(i, detail);
            }
        }

        List<TitleDetail> ret_detail = new List<TitleDetail>();

        for (int i = start_id; i <= end_id; i++)
        {
            ret_detail.Add(title_2_detail[i]);
        }
        return ret_detail;
    }

    /// <summary>
    /// Same fixed-range shape as the player version: KINGDOM covers ids 1 to 7 and SERVER_OVERLORD
    /// covers 71 to 77. Unheld ids get placeholders built from the server info map.
    /// </summary>
    public static List<TitleDetail> GetEntitleServerTitleList(int target_sid, TITLE_TYPE type)
    {
        int start_id, end_id;
        switch (type)
        {
            case TITLE_TYPE.KINGDOM:
                start_id = 1; end_id = 7;
                break;
            case TITLE_TYPE.SERVER_OVERLORD:
                start_id = 71; end_id = 77;
                break;
            default:
                return new List<TitleDetail>();
        }

        Dictionary<int, TitleDetail> title_2_detail = new Dictionary<int, TitleDetail>();

        switch (type)
        {
            case TITLE_TYPE.KINGDOM:
                // This branch reads every server in the owned map, whatever target_sid is. It
                // takes only the first KINGDOM title from each server's list, which is the one
                // with the lowest display order.
                foreach (KeyValuePair<int, List<TitleDetail>> kv in m_server_title_dict)
                {
                    int sid = kv.Key;
                    List<TitleDetail> title_detail_list = kv.Value;

                    UnityEngine.Debug.LogError("[GetEntitleServerTitleList] svr: " + sid + " has title count: " + title_detail_list.Count);

                    foreach (TitleDetail title in title_detail_list)
                    {
                        if (title.m_info.m_type == type)
                        {
                            if (title_2_detail.ContainsKey(title.m_info.m_id))
                            {
                                title_2_detail[title.m_info.m_id] = title;
                            }
                            else
                            {
                                title_2_detail.Add(title.m_info.m_id, title);
                            }
                            break;
                        }
                    }
                }
                break;
            case TITLE_TYPE.SERVER_OVERLORD:
                {
                    // Only servers in the target's war zone are read, one matching title each. A
                    // later server replaces an earlier one that holds the same id.
                    List<int> svr_list = IronThroneModel.GetWarZoneSvrListBySvrId(target_sid);
                    foreach (int sid in svr_list)
                    {
                        if (m_server_title_dict.ContainsKey(sid))
                        {
                            List<TitleDetail> title_list = m_server_title_dict[sid];
                            foreach (TitleDetail title in title_list)
                            {
                                if (title.m_info.m_type == type)
                                {
                                    if (title_2_detail.ContainsKey(title.m_info.m_id))
                                    {
                                        title_2_detail[title.m_info.m_id] = title;
                                    }
                                    else
                                    {
                                        title_2_detail.Add(title.m_info.m_id, title);
                                    }
                                    break;
                                }
                            }
                        }
                    }
                }
                break;
        }

        for (int i = start_id; i <= end_id; i++)
        {
            if (!title_2_detail.ContainsKey(i))
            {
                TitleDetail detail = new TitleDetail();
                detail.m_info = GetServerTitleInfoById(i);
                title_2_detail.Add(i, detail);
            }
        }

        List<TitleDetail> ret_detail = new List<TitleDetail>();

        for (int i = start_id; i <= end_id; i++)
        {
            ret_detail.Add(title_2_detail[i]);
        }

        return ret_detail;
    }
    
    /// <summary>
    /// The low 16 bits hold the title id. For OVERLORD or CAPITAL types, bits 32 to 39 hold the
    /// source server and bits 40 and up hold the position; for other types, everything from bit 32
    /// up is the server. For example, (3L&lt;&lt;40)|(5L&lt;&lt;32)|802 gives title 802, server 5
    /// and position 3 when 802 is one of those two types. Bits 16 to 31 are not read.
    /// </summary>
    public static TitleDetail GetPlayerTitleDetailByLongId(long id)
    {
        int title_id = (int)(id & 0xFFFF);
       

        TITLE_TYPE type = GetTitleTypeByTitleId(title_id);
        int capital_id = 0;
        int source_sid = -1;
        if (type == TITLE_TYPE.OVERLORD || type == TITLE_TYPE.CAPITAL){
            capital_id = (int)(id >> 40);
            source_sid = (int)((id >> 32) & 0xFF);
        } else {
            source_sid = (int)(id >> 32);
        }

        // Only info and source are filled in, and the owner stays null.
        TitleDetail detail = new TitleDetail();
        detail.m_info = TitleManager.GetPlayerTitleInfoById(title_id);
        detail.m_source = TitleManager.ParseTitleSource(type, source_sid, capital_id, true);
        return detail;
    }

}
