/*
 * Reads the alliance tables that DataManager holds and turns their JSON into view types:
 * AllianceDetail, AllianceBrief, PlayerBrief, gifts, wall messages, assist requests and store
 * items. It also builds the MdNetParam requests that ask the server for these tables. Every getter
 * re-reads its table on each call through GetTableJson and the null-tolerant Get helpers, so a
 * missing table or field gives zeros, empty strings and empty lists rather than errors. The only
 * state kept here is m_collected_member_gift_list, which holds the ids of member gifts hidden
 * after collection; Initialize and UpdateAllianceMemberGiftList empty it. The request builders
 * return their parameters without sending them.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The player's alliance and the alliances around it, from the server's tables:
/// svr_alliance (the own alliance), svr_alliance_list (a search page: "page", "total_page",
/// "list"), svr_alliance_recommended ("list"), svr_al_info (another alliance),
/// svr_al_member_list and svr_al_request_list (members and applicants), svr_wall_msg (the message
/// wall), svr_al_gift_list and svr_user_gift_list (alliance and member gifts), svr_al_relation
/// (alliance id to relation), svr_al_assist ("list" of resource requests and "self", the
/// player's own) and svr_al_shop ("basic", "alliance", "catalog", "history"). Alliances, members
/// and the other entries are objects with named fields, read in the Parse functions below.
/// Requests go to the game server as the neighbouring models' do.
/// </summary>
public class AllianceModel
{
    /// <summary>
    /// Alliance positions 1 to 6; members have 2, the chancellor 6.
    /// </summary>
    public enum ALLIANCE_POS
    {
        MEMBER = 2,
        CHANCELLOR = 6,
    }

    /// <summary>
    /// How another alliance stands to the player's.
    /// </summary>
    public enum ALLIANCE_RELATION
    {
        ALLIANCE_RELATION_NONE = 0,
        ALLIANCE_RELATION_FRIENDLY = 1,
        ALLIANCE_RELATION_UNION = 2,
        ALLIANCE_RELATION_HOSTILE = 3,
    }

    // Positions from which a member manages the alliance (vice chancellor and chancellor).
    private const int MANAGE_POSITION = 5;
    /// <summary>
    /// Type value for which GetChangeNamePrice returns the tag price; any other type gives the name
    /// price.
    /// </summary>
    private const int NICK_NAME_PRICE_TYPE = 1;

    /// <summary>
    /// Ids of member gifts hidden by CleanMemberGiftById; GetAllianceMemberGiftList skips them
    /// until Initialize or UpdateAllianceMemberGiftList clears this list.
    /// </summary>
    private static List<long> m_collected_member_gift_list = new List<long>();

    public static void Initialize()
    {
        m_collected_member_gift_list.Clear();
    }

    #region json
    private static JSONObject GetTableJson(string table_name)
    {
        DataTable table = DataManager.GetTable(table_name);
        // A missing table and one whose data is not valid JSON are treated alike, so callers only
        // have to check for null.
        if (table == null || !JSONObject.IsValid(table.m_data))
        {
            return null;
        }
        return table.m_data;
    }

    private static long GetLong(JSONObject json, string key)
    {
        // An absent json or key gives 0, which GetInt, GetBool and the parsers rely on for their
        // defaults.
        return json != null && json.HasField(key) ? json[key].l : 0;
    }

    private static int GetInt(JSONObject json, string key)
    {
        // Truncating cast of the long value; ids and counts are read as int this way.
        return (int)GetLong(json, key);
    }

    private static string GetStr(JSONObject json, string key)
    {
        // Never returns null, so callers can call IndexOf and similar methods on the result.
        if (json == null || !json.HasField(key) || json[key].str == null)
        {
            return string.Empty;
        }
        return json[key].str;
    }

    private static bool GetBool(JSONObject json, string key)
    {
        // Any non-zero number counts as true, so policy 1 or 2 both give true; a missing field
        // gives false.
        return GetLong(json, key) != 0;
    }

    /// <summary>
    /// The entries of a list field, or of the json itself when it is the list.
    /// </summary>
    private static List<JSONObject> GetList(JSONObject json, string key)
    {
        List<JSONObject> list = new List<JSONObject>();
        JSONObject list_json = json;
        // With a key, a missing field gives an empty list; with a null key the json itself is
        // iterated, as for the member, request, wall and gift tables.
        if (json != null && key != null)
        {
            list_json = json.HasField(key) ? json[key] : null;
        }
        if (list_json != null)
        {
            for (int i = 0; i < list_json.list_count; i++)
            {
                // Invalid entries are dropped, so positions in the result may not match those in
                // the server array.
                if (JSONObject.IsValid(list_json[i]))
                {
                    list.Add(list_json[i]);
                }
            }
        }
        return list;
    }
    #endregion

    #region self alliance
    public static int AllianceId()
    {
        return UserData.GetAllianceId();
    }

    public static bool HasJoin()
    {
        return UserData.GetAllianceId() > 0;
    }

    public static bool IsValidId(int alliance_id)
    {
        return alliance_id > 0;
    }

    public static bool IsSelfAlliance(int alliance_id)
    {
        // The check for an id above 0 keeps 0 from matching 0 when the player has no alliance.
        return alliance_id > 0 && alliance_id == UserData.GetAllianceId();
    }

    public static bool CanManageAlliance()
    {
        // HasJoin is checked first, so without an alliance the position value is never consulted.
        return HasJoin() && UserData.GetAlliancePos() >= MANAGE_POSITION;
    }

    /// <summary>
    /// Whether the player is the chancellor of the alliance.
    /// </summary>
    public static bool IsAllianceChampions()
    {
        return HasJoin() && UserData.GetAlliancePos() == (int)ALLIANCE_POS.CHANCELLOR;
    }

    /// <summary>
    /// The gift level the gift points reach: the number of level thresholds (game_alliance_gift
    /// a0) they pass.
    /// </summary>
    public static int GetGiftLevelByPoint(int point)
    {
        GameBaseData.AllianceGift gift = new GameBaseData.AllianceGift();
        // The level starts at 1, so points below the first threshold still give level 1. With a0
        // {0, 100, 300}, 150 points pass indices 0 and 1 and give level 2, and 300 or more gives
        // level 3.
        int level = 1;
        if (GameData.TryGetAllianceGift(ref gift) && gift.a0 != null)
        {
            for (int i = 0; i < gift.a0.Count; i++)
            {
                // The level is the highest index whose threshold is reached; the loop runs to the
                // end rather than stopping at the first miss.
                if (point >= gift.a0[i])
                {
                    level = i + 1;
                }
            }
        }
        return level;
    }

    public static AllianceDetail GetSelfAlliance()
    {
        // Strings and lists are preset, so a player without an alliance, or before svr_alliance
        // exists, gets a usable empty detail with id 0.
        AllianceDetail detail = new AllianceDetail();
        detail.m_name = string.Empty;
        detail.m_owner_name = string.Empty;
        detail.m_desc = string.Empty;
        detail.m_notice = string.Empty;
        detail.m_nick_name = string.Empty;
        detail.m_flag_small_icon_name = string.Empty;
        detail.m_flag_big_icon_name = string.Empty;
        detail.m_occupy_fortress_list = new List<FortressBasic>();
        detail.m_occupy_iron_throne_list = new List<IronThroneBasic>();
        detail.m_occupy_capital_list = new List<CapitalBasic>();
        JSONObject json = GetTableJson("svr_alliance");
        // Fields are read only when the table exists and UserData also reports an alliance.
        if (json == null || !HasJoin())
        {
            return detail;
        }
        detail.m_id = GetInt(json, "aid");
        detail.m_sid = GetInt(json, "sid");
        detail.m_name = GetStr(json, "alname");
        detail.m_owner_id = GetInt(json, "oid");
        detail.m_owner_name = GetStr(json, "oname");
        detail.m_member_num = GetInt(json, "member");
        detail.m_force = GetLong(json, "force");
        detail.m_desc = GetStr(json, "desc");
        detail.m_notice = GetStr(json, "notice");
        detail.m_language_id = GetInt(json, "lang");
        detail.m_need_verify = GetBool(json, "policy");
        detail.m_apply_num = GetInt(json, "apply_num");
        // Counted from the members' actions in ActionModel, not read from the table.
        detail.m_can_help_num = GetCanHelpNum();
        detail.m_msg_wall_num = GetInt(json, "wall_num");
        detail.m_assistance_num = GetInt(json, "assist_num");
        detail.m_gift_num = GetInt(json, "gift_num");
        detail.m_member_gift_num = GetInt(json, "member_gift_num");
        int gift_point = GetInt(json, "gift_point");
        detail.m_gift_level = GetGiftLevelByPoint(gift_point);
        GameBaseData.AllianceGift gift = new GameBaseData.AllianceGift();
        // Progress within the current level. With a0 {0, 100, 300} and 150 points: level 2,
        // level_index 1, not top, current points 150 - 100 = 50, points needed for the next level
        // 300 - 100 = 200. At 300 points, level 3 is the top, so level_up_point is 0.
        if (GameData.TryGetAllianceGift(ref gift) && gift.a0 != null && gift.a0.Count > 0)
        {
            // The clamp keeps the index inside a0. index + 1 is read only when the level is not
            // the top, so it stays in range too.
            int level_index = Mathf.Clamp(detail.m_gift_level - 1, 0, gift.a0.Count - 1);
            detail.m_is_top_gift_level = detail.m_gift_level >= gift.a0.Count;
            detail.m_gift_cur_level_point = gift_point - gift.a0[level_index];
            detail.m_gift_level_up_point = detail.m_is_top_gift_level ? 0 : gift.a0[level_index + 1] - gift.a0[level_index];
        }
        detail.m_cur_loyalty = GetLong(json, "loyalty");
        detail.m_flag_id = GetInt(json, "flag");
        detail.m_flag_small_icon_name = DataUtil.GetIconName(ICON_TYPE.ALLIANCE_FLAG_SMALL, detail.m_flag_id);
        detail.m_flag_big_icon_name = DataUtil.GetIconName(ICON_TYPE.ALLIANCE_FLAG_BIG, detail.m_flag_id);
        detail.m_nick_name = GetStr(json, "al_nick");
        // The member limit comes from a game-data factor, not from the table, and is read the same
        // way in ParseAllianceBrief.
        detail.m_member_limit = GameData.GetBasicFactor(7);
        detail.m_throne_pos = GetInt(json, "throne_pos");
        detail.m_throne_status = GetInt(json, "throne_status");
        detail.m_throne_sid = GetInt(json, "throne_sid");
        detail.m_for_newhand = GetBool(json, "newhand");
        detail.m_al_star = GetInt(json, "al_star");
        detail.m_hive_pos = GetInt(json, "hive_pos");
        detail.m_hive_svr = GetInt(json, "hive_svr");
        detail.m_can_set_hive = GetBool(json, "can_set_hive");
        detail.m_super_throne_status = GetBool(json, "super_throne_status");
        // Occupied fortresses, thrones and capitals come from their own models; the last two are
        // filtered by this alliance's id.
        detail.m_occupy_fortress_list = FortressModel.GetOccupyFortressList();
        detail.m_occupy_iron_throne_list = IronThroneModel.GetIronThroneListOwnedByAlliance(detail.m_id);
        detail.m_occupy_capital_list = CapitalModel.GetIronThroneListOwnedByAlliance(detail.m_id);
        return detail;
    }

    public static AllianceBrief GetSelfAllianceBrief()
    {
        // Parsed even when the player is not in an alliance; zeroing m_id afterwards makes
        // IsValidId and IsSelfAlliance false for such a brief, whatever the table still holds.
        AllianceBrief brief = ParseAllianceBrief(GetTableJson("svr_alliance"));
        if (!HasJoin())
        {
            brief.m_id = 0;
        }
        return brief;
    }
    #endregion

    #region brief
    private static AllianceBrief ParseAllianceBrief(JSONObject json)
    {
        // Fields default to empty strings, so a null json gives a brief with id 0 that callers can
        // display without null checks.
        AllianceBrief brief = new AllianceBrief();
        brief.m_name = string.Empty;
        brief.m_owner_name = string.Empty;
        brief.m_desc = string.Empty;
        brief.m_nick_name = string.Empty;
        brief.m_flag_small_icon_name = string.Empty;
        brief.m_flag_big_icon_name = string.Empty;
        if (json == null)
        {
            return brief;
        }
        brief.m_id = GetInt(json, "aid");
        brief.m_name = GetStr(json, "alname");
        brief.m_owner_id = GetInt(json, "oid");
        brief.m_owner_name = GetStr(json, "oname");
        brief.m_member_num = GetInt(json, "member");
        brief.m_need_verify = GetBool(json, "policy");
        brief.m_rank = GetInt(json, "rank");
        brief.m_force = GetLong(json, "force");
        brief.m_force_kill = GetLong(json, "force_kill");
        brief.m_gift_level = GetGiftLevelByPoint(GetInt(json, "gift_point"));
        brief.m_desc = GetStr(json, "desc");
        brief.m_language_id = GetInt(json, "lang");
        // Looked up in svr_al_relation on each parse, so the relation always comes from that
        // table, not from the list this brief was read from.
        brief.m_relation = GetAllianceRelation(brief.m_id);
        brief.m_flag_id = GetInt(json, "flag");
        brief.m_flag_small_icon_name = DataUtil.GetIconName(ICON_TYPE.ALLIANCE_FLAG_SMALL, brief.m_flag_id);
        brief.m_flag_big_icon_name = DataUtil.GetIconName(ICON_TYPE.ALLIANCE_FLAG_BIG, brief.m_flag_id);
        brief.m_nick_name = GetStr(json, "al_nick");
        brief.m_member_limit = GameData.GetBasicFactor(7);
        brief.m_for_newhand = GetBool(json, "newhand");
        brief.m_al_star = GetInt(json, "al_star");
        brief.m_kid = GetInt(json, "kid");
        return brief;
    }

    private static List<AllianceBrief> ParseAllianceBriefList(JSONObject json, string key)
    {
        List<AllianceBrief> list = new List<AllianceBrief>();
        List<JSONObject> json_list = GetList(json, key);
        for (int i = 0; i < json_list.Count; i++)
        {
            list.Add(ParseAllianceBrief(json_list[i]));
        }
        return list;
    }

    /// <summary>
    /// The alliances of the search page, as the last search brought them; none for another page.
    /// </summary>
    public static List<AllianceBrief> GetAllianceBrieSearchfList(int page)
    {
        JSONObject json = GetTableJson("svr_alliance_list");
        // The table holds one page at a time. A page field that differs from the requested page
        // gives an empty list; a table with no page field is returned for any page.
        if (json == null || (json.HasField("page") && GetInt(json, "page") != page))
        {
            return new List<AllianceBrief>();
        }
        return ParseAllianceBriefList(json, "list");
    }

    public static int GetSearchListTotalPage()
    {
        // A missing table gives 0 pages through GetInt's null handling.
        return GetInt(GetTableJson("svr_alliance_list"), "total_page");
    }

    public static List<AllianceBrief> GetAllianceBriefRecommendedList()
    {
        return ParseAllianceBriefList(GetTableJson("svr_alliance_recommended"), "list");
    }

    /// <summary>
    /// The recommended alliance with that id; an empty brief when it is not recommended.
    /// </summary>
    public static AllianceBrief GetAllianceBriefRecommended(int alliance_id)
    {
        List<AllianceBrief> list = GetAllianceBriefRecommendedList();
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].m_id == alliance_id)
            {
                return list[i];
            }
        }
        // When the id is not found, returns the empty brief that ParseAllianceBrief gives for
        // null, with id 0.
        return ParseAllianceBrief(null);
    }

    /// <summary>
    /// The alliance last asked for with RequestAllianceInfo.
    /// </summary>
    public static AllianceBrief GetOtherAllianceBrief()
    {
        return ParseAllianceBrief(GetTableJson("svr_al_info"));
    }

    private static List<AllianceBrief> GetRelationBriefList(string search_match, int relation_a, int relation_b)
    {
        // Filters a list parsed fresh from svr_al_relation_list; each brief's relation comes from
        // svr_al_relation.
        List<AllianceBrief> list = ParseAllianceBriefList(GetTableJson("svr_al_relation_list"), "list");
        // Walks backwards so that RemoveAt does not shift entries still to be checked.
        for (int i = list.Count - 1; i >= 0; i--)
        {
            AllianceBrief brief = list[i];
            bool relation_fit = brief.m_relation == relation_a || brief.m_relation == relation_b;
            // Empty search text keeps every alliance; otherwise the text may appear anywhere in
            // the name or the tag, ignoring case, so "ar" matches a name of "Warriors".
            bool name_fit = string.IsNullOrEmpty(search_match)
                || brief.m_name.IndexOf(search_match, StringComparison.OrdinalIgnoreCase) >= 0
                || brief.m_nick_name.IndexOf(search_match, StringComparison.OrdinalIgnoreCase) >= 0;
            if (!relation_fit || !name_fit)
            {
                list.RemoveAt(i);
            }
        }
        return list;
    }

    /// <summary>
    /// The friendly and united alliances whose name or tag holds the search text.
    /// </summary>
    public static List<AllianceBrief> GetAllianceBriefFriendlyList(string search_match)
    {
        return GetRelationBriefList(search_match, (int)ALLIANCE_RELATION.ALLIANCE_RELATION_FRIENDLY, (int)ALLIANCE_RELATION.ALLIANCE_RELATION_UNION);
    }

    public static List<AllianceBrief> GetAllianceBriefHostiliyList(string search_match)
    {
        // Hostile is passed twice because the filter always takes two relations.
        return GetRelationBriefList(search_match, (int)ALLIANCE_RELATION.ALLIANCE_RELATION_HOSTILE, (int)ALLIANCE_RELATION.ALLIANCE_RELATION_HOSTILE);
    }
    #endregion

    #region relation
    /// <summary>
    /// How the alliance stands to the player's (ALLIANCE_RELATION): from svr_al_relation, none when
    /// it is not listed there.
    /// </summary>
    public static int GetAllianceRelation(int alliance_id)
    {
        JSONObject json = GetTableJson("svr_al_relation");
        // svr_al_relation is keyed by the alliance id written as a string.
        string key = alliance_id.ToString();
        // Ids of 0 or below are never looked up, so they always give NONE.
        if (alliance_id > 0 && json != null && json.HasField(key))
        {
            return json[key].n1;
        }
        return (int)ALLIANCE_RELATION.ALLIANCE_RELATION_NONE;
    }

    /// <summary>
    /// The colour kind (Color_master.COLOR_TYPE) an alliance has on the map during the AvA event:
    /// the own alliance, a friendly one, any other, or nobody's.
    /// </summary>
    public static int GetAVAEventRelation(int alliance_id)
    {
        if (alliance_id <= 0)
        {
            return (int)Color_master.COLOR_TYPE.NORMAL;
        }
        if (IsSelfAlliance(alliance_id))
        {
            return (int)Color_master.COLOR_TYPE.SELF;
        }
        // Any relation other than friendly or union, including NONE for an unlisted alliance, is
        // shown as hostile. For example, id 0 gives NORMAL, the player's alliance gives SELF, a
        // union alliance gives FRIENDLY and an unrelated one gives HOSTILITY.
        int relation = GetAllianceRelation(alliance_id);
        if (relation == (int)ALLIANCE_RELATION.ALLIANCE_RELATION_FRIENDLY || relation == (int)ALLIANCE_RELATION.ALLIANCE_RELATION_UNION)
        {
            return (int)Color_master.COLOR_TYPE.FRIENDLY;
        }
        return (int)Color_master.COLOR_TYPE.HOSTILITY;
    }
    #endregion

    #region language, flag, star
    public static string GetLanguageDesc(int language_id)
    {
        DocmBaseData.AllianceLanguage language = new DocmBaseData.AllianceLanguage();
        if (DocmData.TryAllianceLanguageById(language_id, ref language))
        {
            return language.desc;
        }
        return string.Empty;
    }

    public static string GetLanguageShortDesc(int language_id)
    {
        DocmBaseData.AllianceLanguage language = new DocmBaseData.AllianceLanguage();
        if (DocmData.TryAllianceLanguageById(language_id, ref language))
        {
            return language.name;
        }
        return string.Empty;
    }

    /// <summary>
    /// The flags an alliance may take: flags 1 to the number op_conf "alliance_flag_num" gives.
    /// </summary>
    public static List<SelectIconItem> GetAllianceFlagIconList()
    {
        int flag_num = GameData.GetOPConfigInt("alliance_flag_num");
        // A config value of zero or below, or a missing one, gives no flags instead of asking for
        // an empty range.
        if (flag_num <= 0)
        {
            return new List<SelectIconItem>();
        }
        return DataUtil.GetIconListByType(ICON_TYPE.ALLIANCE_FLAG_BIG, 1, flag_num);
    }

    /// <summary>
    /// Shows the alliance's stars: the first star_num stars under root (star1, star2 ...).
    /// </summary>
    public static void SetAllianceStar(Transform root, int star_num)
    {
        UiUtil.SetMarkNumber(root, "star", star_num);
    }

    /// <summary>
    /// Gems to rename the alliance (type 0) or change its tag (type 1), from op_conf.
    /// </summary>
    public static int GetChangeNamePrice(int type)
    {
        // Type 1 reads the tag price; 0 or any other value reads the name price.
        return GameData.GetOPConfigInt(type == NICK_NAME_PRICE_TYPE ? "alliance_change_nick_price" : "alliance_change_name_price");
    }
    #endregion

    #region members
    /// <summary>
    /// Used for both the member list and the applicant list; missing fields read as 0 or empty.
    /// </summary>
    private static PlayerBrief ParsePlayerBrief(JSONObject json)
    {
        PlayerBrief brief = new PlayerBrief();
        brief.m_user_id = GetInt(json, "uid");
        brief.m_alliance_id = GetInt(json, "aid");
        brief.m_alliance_position_id = GetInt(json, "alpos");
        brief.m_user_name = GetStr(json, "uname");
        brief.m_city_pos = GetInt(json, "city_pos");
        brief.m_force = GetLong(json, "force");
        brief.m_force_kill = GetLong(json, "force_kill");
        brief.m_level = GetInt(json, "level");
        brief.m_svr_id = GetInt(json, "sid");
        brief.m_kingdom_id = GetInt(json, "kid");
        brief.m_last_online_time = GetLong(json, "last_online");
        brief.m_player_icon_id = GetInt(json, "avatar");
        brief.m_player_icon_name = DataUtil.GetIconName(ICON_TYPE.PLAYER, brief.m_player_icon_id);
        brief.m_is_on_line = GetBool(json, "online");
        brief.m_beg_alliance_id = GetInt(json, "req_al");
        brief.m_cur_loyalty = GetLong(json, "loyalty");
        brief.m_total_loyalty = GetLong(json, "total_loyalty");
        brief.m_cost_loyalty = GetLong(json, "cost_loyalty");
        brief.m_event_score = GetInt(json, "event_score");
        brief.m_contribute_tech_point = GetLong(json, "tech_point");
        brief.m_contribute_speedup_time = GetLong(json, "speedup_time");
        brief.m_contribute_rank = GetInt(json, "contribute_rank");
        return brief;
    }

    /// <summary>
    /// The members of a position (0 for all) whose name holds the text (empty for all), highest
    /// position first.
    /// </summary>
    public static List<PlayerBrief> GetAllianceMemberList(int position, string name_match)
    {
        List<PlayerBrief> list = new List<PlayerBrief>();
        List<JSONObject> json_list = GetList(GetTableJson("svr_al_member_list"), null);
        for (int i = 0; i < json_list.Count; i++)
        {
            PlayerBrief brief = ParsePlayerBrief(json_list[i]);
            // Position 0 keeps every position; a non-empty search text keeps only names that
            // contain it, ignoring case.
            if (position != 0 && brief.m_alliance_position_id != position)
            {
                continue;
            }
            if (!string.IsNullOrEmpty(name_match) && brief.m_user_name.IndexOf(name_match, StringComparison.OrdinalIgnoreCase) < 0)
            {
                continue;
            }
            list.Add(brief);
        }
        // Highest position first, and within one position the higher force first; a chancellor
        // with 1000 force comes before a position-5 member with 5000.
        list.Sort(delegate (PlayerBrief x, PlayerBrief y)
        {
            int result = y.m_alliance_position_id.CompareTo(x.m_alliance_position_id);
            return result != 0 ? result : y.m_force.CompareTo(x.m_force);
        });
        return list;
    }

    /// <summary>
    /// The members on the player's own server.
    /// </summary>
    public static List<PlayerBrief> GetAllianceMemberExceptOtherSvr()
    {
        List<PlayerBrief> list = GetAllianceMemberList(0, string.Empty);
        int svr_id = UserData.GetServerId();
        // Members with server id 0 are kept, along with those on the player's server.
        list.RemoveAll(delegate (PlayerBrief p) { return p.m_svr_id != 0 && p.m_svr_id != svr_id; });
        return list;
    }

    public static int GetAlliancePosNum(int position)
    {
        // Counts by parsing the whole member table again on each call.
        return GetAllianceMemberList(position, string.Empty).Count;
    }

    /// <summary>
    /// How many members may hold the position: one chancellor, any number of members, and for the
    /// offices between the limit in op_conf "alliance_pos_limit_N".
    /// </summary>
    public static int GetAlliancePosNumLimit(int position)
    {
        // Positions 2 and below are unlimited and 6 is capped at 1. Positions in between read
        // their own key, so position 4 reads alliance_pos_limit_4.
        if (position == (int)ALLIANCE_POS.CHANCELLOR)
        {
            return 1;
        }
        if (position <= (int)ALLIANCE_POS.MEMBER)
        {
            return int.MaxValue;
        }
        return GameData.GetOPConfigInt("alliance_pos_limit_" + position);
    }

    public static List<PlayerBrief> GetAllianceApplyList()
    {
        List<PlayerBrief> list = new List<PlayerBrief>();
        List<JSONObject> json_list = GetList(GetTableJson("svr_al_request_list"), null);
        for (int i = 0; i < json_list.Count; i++)
        {
            list.Add(ParsePlayerBrief(json_list[i]));
        }
        return list;
    }
    #endregion

    #region help
    /// <summary>
    /// The timed actions of alliance members that can still take help, other than the player's.
    /// </summary>
    public static List<ActionDetail> GetAcitonDetailHelpList()
    {
        List<ActionDetail> list = new List<ActionDetail>();
        List<ActionDetail> action_list = ActionModel.GetActionDetailListByRelation(ActionType.ACTION_RELATION_TYPE_SELF_ALLIANCE);
        int user_id = UserData.GetUserId();
        for (int i = 0; i < action_list.Count; i++)
        {
            ActionDetail action = action_list[i];
            // Keeps other players' actions that can take help and are not yet full. An action with
            // total 5 and 5 received is dropped; one with total 5 and 3 received is kept.
            if (action.m_source_user_id != user_id && action.m_total_can_help > 0 && action.m_cur_get_help < action.m_total_can_help)
            {
                list.Add(action);
            }
        }
        return list;
    }

    public static int GetCanHelpNum()
    {
        // Recomputed from ActionModel on every call; GetSelfAlliance uses it for m_can_help_num.
        return GetAcitonDetailHelpList().Count;
    }
    #endregion

    #region wall
    private static AllianceWallMsg ParseWallMsg(JSONObject json)
    {
        AllianceWallMsg msg = new AllianceWallMsg();
        msg.m_msg_id = GetLong(json, "id");
        msg.m_user_id = GetInt(json, "uid");
        msg.m_name = GetStr(json, "uname");
        msg.m_content = GetStr(json, "content");
        msg.m_time = GetLong(json, "time");
        msg.m_position = GetInt(json, "alpos");
        // Only the icon name is kept; the avatar id itself is not stored.
        msg.m_player_icon_name = DataUtil.GetIconName(ICON_TYPE.PLAYER, GetInt(json, "avatar"));
        msg.m_translate_content = GetStr(json, "translate");
        msg.m_raw_language = GetInt(json, "lang");
        msg.m_is_top = GetBool(json, "top");
        return msg;
    }

    /// <summary>
    /// The wall, pinned messages first, then the newest first.
    /// </summary>
    public static List<AllianceWallMsg> GetWallMsgList()
    {
        List<AllianceWallMsg> list = new List<AllianceWallMsg>();
        List<JSONObject> json_list = GetList(GetTableJson("svr_wall_msg"), null);
        for (int i = 0; i < json_list.Count; i++)
        {
            list.Add(ParseWallMsg(json_list[i]));
        }
        list.Sort(delegate (AllianceWallMsg x, AllianceWallMsg y)
        {
            // Pinned messages come before unpinned ones; within each group the newest comes first.
            if (x.m_is_top != y.m_is_top)
            {
                return x.m_is_top ? -1 : 1;
            }
            return y.m_time.CompareTo(x.m_time);
        });
        return list;
    }

    public static int GetWallMsgTopNum()
    {
        List<AllianceWallMsg> list = GetWallMsgList();
        int num = 0;
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].m_is_top)
            {
                num++;
            }
        }
        return num;
    }
    #endregion

    #region gift
    private static AllianceGift ParseAllianceGift(JSONObject json)
    {
        AllianceGift gift = new AllianceGift();
        gift.m_gift_id = GetLong(json, "id");
        gift.m_pkg_id = GetInt(json, "pkg_id");
        gift.m_source = GetInt(json, "source");
        gift.m_end_time = GetLong(json, "end_time");
        // A gift with end_time 0 never counts as expired; otherwise it expires once game time
        // reaches end_time.
        gift.m_is_expire = gift.m_end_time > 0 && gift.m_end_time <= TimerManager.GameTime();
        gift.m_opened = GetBool(json, "opened");
        gift.m_al_status = GetInt(json, "status");
        gift.m_display_order = GetInt(json, "order");
        // A gift without rewards gets an empty list, unlike member gifts, where a missing reward
        // stays null.
        gift.m_reward_list = json != null && json.HasField("reward") ? DataUtil.ParseRewardList(json["reward"]) : new List<Reward>();
        Dictionary<int, GameBaseData.AllianceGiftPack> pack_dict = GameData.GetAllianceGiftPackDict();
        GameBaseData.AllianceGiftPack pack;
        // A package unknown to game data leaves m_point at 0 and the icon name empty.
        if (pack_dict.TryGetValue(gift.m_pkg_id, out pack))
        {
            gift.m_point = (int)pack.gift_point;
            gift.m_icon_name = DataUtil.GetIconName(ICON_TYPE.GIFT, pack.icon_id);
        }
        else
        {
            gift.m_icon_name = string.Empty;
        }
        DocmBaseData.AllianceGift doc_gift = new DocmBaseData.AllianceGift();
        if (DocmData.TryAllianceGiftById(gift.m_pkg_id, ref doc_gift))
        {
            gift.m_type_desc = doc_gift.name;
            gift.m_desc = doc_gift.desc;
        }
        else
        {
            gift.m_type_desc = string.Empty;
            gift.m_desc = string.Empty;
        }
        return gift;
    }

    /// <summary>
    /// The alliance gifts, those still to open first.
    /// </summary>
    public static List<AllianceGift> GetAllianceGiftList()
    {
        List<AllianceGift> list = new List<AllianceGift>();
        List<JSONObject> json_list = GetList(GetTableJson("svr_al_gift_list"), null);
        for (int i = 0; i < json_list.Count; i++)
        {
            list.Add(ParseAllianceGift(json_list[i]));
        }
        list.Sort(delegate (AllianceGift x, AllianceGift y)
        {
            // Opened and expired gifts sink below those still to open. Within each group the
            // earliest end_time comes first, and an end_time of 0 sorts before any set time.
            bool x_done = x.m_opened || x.m_is_expire;
            bool y_done = y.m_opened || y.m_is_expire;
            if (x_done != y_done)
            {
                return x_done ? 1 : -1;
            }
            return x.m_end_time.CompareTo(y.m_end_time);
        });
        return list;
    }

    /// <summary>
    /// Forgets the alliance gifts held, before they are fetched again.
    /// </summary>
    public static void CleanGiftDic()
    {
        // Replaces the table with an empty array, so GetAllianceGiftList returns nothing until the
        // table is set again.
        DataManager.SetTable("svr_al_gift_list", new JSONObject(JSONObject.Type.ARRAY));
    }

    private static AllianceMemberGift ParseMemberGift(JSONObject json)
    {
        AllianceMemberGift gift = new AllianceMemberGift();
        gift.m_id = GetLong(json, "id");
        gift.m_gift_id = GetInt(json, "gift_id");
        gift.m_gift_num = GetInt(json, "num");
        gift.m_gift_icon_name = ItemModel.GetItemIconName(gift.m_gift_id);
        gift.m_send_uid = GetLong(json, "send_uid");
        gift.m_send_name = GetStr(json, "send_name");
        gift.m_send_time = GetLong(json, "send_time");
        gift.m_collect_time = GetLong(json, "collect_time");
        gift.m_send_user_icon_name = DataUtil.GetIconName(ICON_TYPE.PLAYER, GetInt(json, "send_avatar"));
        gift.m_send_alid = GetInt(json, "send_aid");
        gift.m_send_al_nick_name = GetStr(json, "send_al_nick");
        gift.m_send_kid = GetInt(json, "send_kid");
        Item item = ItemModel.GetItemById(gift.m_gift_id);
        gift.m_gift_name = item.m_name;
        gift.m_gift_desc = item.m_desc;
        gift.m_message = GetStr(json, "message");
        gift.m_status = GetInt(json, "status");
        // Null when the field is missing, so UpdateMemberGiftById can tell a detail without
        // rewards from one with an empty reward list.
        gift.m_reward_list = json != null && json.HasField("reward") ? DataUtil.ParseRewardList(json["reward"]) : null;
        return gift;
    }

    /// <summary>
    /// The gifts members sent the player, leaving out those collected and cleaned away here.
    /// </summary>
    public static List<AllianceMemberGift> GetAllianceMemberGiftList()
    {
        List<AllianceMemberGift> list = new List<AllianceMemberGift>();
        // The player's gift list comes from UserData rather than from a DataManager table.
        List<JSONObject> json_list = GetList(UserData.GetAllianceMemberGiftListJson(), null);
        for (int i = 0; i < json_list.Count; i++)
        {
            AllianceMemberGift gift = ParseMemberGift(json_list[i]);
            // Gifts hidden by CleanMemberGiftById are skipped; the rest are sorted newest sent
            // first.
            if (!m_collected_member_gift_list.Contains(gift.m_id))
            {
                list.Add(gift);
            }
        }
        list.Sort(delegate (AllianceMemberGift x, AllianceMemberGift y) { return y.m_send_time.CompareTo(x.m_send_time); });
        return list;
    }

    public static AllianceMemberGift GetAllianceMemberGiftById(long id)
    {
        List<AllianceMemberGift> list = GetAllianceMemberGiftList();
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].m_id == id)
            {
                return list[i];
            }
        }
        // An unknown or hidden id gives a new, empty gift with id 0.
        return new AllianceMemberGift();
    }

    /// <summary>
    /// The member gift after it was opened: its contents from svr_user_gift_detail.
    /// </summary>
    public static AllianceMemberGift UpdateMemberGiftById(long id)
    {
        AllianceMemberGift gift = GetAllianceMemberGiftById(id);
        JSONObject detail = UserData.GetAllianceMemberGiftDetailJson();
        // The detail json is used only when it belongs to this gift; otherwise the listed gift is
        // returned unchanged.
        if (JSONObject.IsValid(detail) && GetLong(detail, "id") == id)
        {
            AllianceMemberGift updated = ParseMemberGift(detail);
            // Rewards are taken only when the detail carries them, while status and collect time
            // always come from the detail.
            if (updated.m_reward_list != null)
            {
                gift.m_reward_list = updated.m_reward_list;
            }
            gift.m_status = updated.m_status;
            gift.m_collect_time = updated.m_collect_time;
        }
        return gift;
    }

    /// <summary>
    /// Whether a member gift has been opened and may be cleaned away.
    /// </summary>
    public static bool HasCollectedMemberGift()
    {
        List<AllianceMemberGift> list = GetAllianceMemberGiftList();
        for (int i = 0; i < list.Count; i++)
        {
            // A collect_time above 0 marks a gift as opened; hidden gifts are not in the list and
            // are not counted.
            if (list[i].m_collect_time > 0)
            {
                return true;
            }
        }
        return false;
    }

    public static void CleanMemberGiftById(long id)
    {
        // Skipping duplicates keeps each id in the list once, however often it is cleaned.
        if (!m_collected_member_gift_list.Contains(id))
        {
            m_collected_member_gift_list.Add(id);
        }
    }

    public static void CleanAllCollectedMemberGift()
    {
        List<AllianceMemberGift> list = GetAllianceMemberGiftList();
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].m_collect_time > 0)
            {
                CleanMemberGiftById(list[i].m_id);
            }
        }
    }

    /// <summary>
    /// A new member gift list from the server replaces what was cleaned away here.
    /// </summary>
    public static void UpdateAllianceMemberGiftList()
    {
        // Forgets the hidden ids, so any of those gifts still in the new list show again.
        m_collected_member_gift_list.Clear();
    }
    #endregion

    #region assist
    private static AllianceResourceHelp ParseResourceHelp(JSONObject json)
    {
        AllianceResourceHelp help = new AllianceResourceHelp();
        help.m_id = GetLong(json, "id");
        help.m_user_id = GetInt(json, "uid");
        help.m_type = GetInt(json, "type");
        help.m_name = GetStr(json, "uname");
        help.m_city_pos = GetInt(json, "city_pos");
        help.m_time = GetLong(json, "time");
        help.m_sid = GetInt(json, "sid");
        help.m_lack_resource_list = new List<int>();
        help.m_need_resource_list = new List<int>();
        if (json != null && json.HasField("lack"))
        {
            // Each lack and need entry is read with n1, in the order of the server arrays.
            for (int i = 0; i < json["lack"].list_count; i++)
            {
                help.m_lack_resource_list.Add(json["lack"][i].n1);
            }
        }
        if (json != null && json.HasField("need"))
        {
            for (int i = 0; i < json["need"].list_count; i++)
            {
                help.m_need_resource_list.Add(json["need"][i].n1);
            }
        }
        Coord self = CityModel.GetCurrCoord();
        Coord target = CityModel.IdToCoord(help.m_city_pos);
        // Straight-line distance on the map grid, rounded: an own city at (10, 10) and a target at
        // (13, 14) give sqrt(9 + 16) = 5.
        help.m_distance = Mathf.RoundToInt(Mathf.Sqrt(Mathf.Pow(self.m_x - target.m_x, 2) + Mathf.Pow(self.m_y - target.m_y, 2)));
        return help;
    }

    /// <summary>
    /// The resource requests of the other members, nearest first.
    /// </summary>
    public static List<AllianceResourceHelp> GetAssistResource()
    {
        List<AllianceResourceHelp> list = new List<AllianceResourceHelp>();
        List<JSONObject> json_list = GetList(GetTableJson("svr_al_assist"), "list");
        int user_id = UserData.GetUserId();
        for (int i = 0; i < json_list.Count; i++)
        {
            AllianceResourceHelp help = ParseResourceHelp(json_list[i]);
            // The player's own request is left out here and is read through GetSelfAssistResource.
            if (help.m_user_id != user_id)
            {
                list.Add(help);
            }
        }
        list.Sort(delegate (AllianceResourceHelp x, AllianceResourceHelp y) { return x.m_distance.CompareTo(y.m_distance); });
        return list;
    }

    public static AllianceResourceHelp GetSelfAssistResource()
    {
        JSONObject json = GetTableJson("svr_al_assist");
        // Without a self field, ParseResourceHelp gets null and returns a help whose table fields
        // are at their defaults.
        return ParseResourceHelp(json != null && json.HasField("self") ? json["self"] : null);
    }
    #endregion

    #region store
    private static AllianceStoreItem ParseStoreItem(JSONObject json)
    {
        AllianceStoreItem store_item = new AllianceStoreItem();
        store_item.m_id = GetInt(json, "id");
        Item item = ItemModel.GetItemById(store_item.m_id);
        store_item.m_name = item.m_name;
        store_item.m_desc = item.m_desc;
        store_item.m_icon_name = ItemModel.GetItemIconName(store_item.m_id);
        store_item.m_total_supply = GetInt(json, "supply");
        store_item.m_price = GetInt(json, "price");
        store_item.m_is_limit = GetBool(json, "limit");
        store_item.m_end_time = GetLong(json, "end_time");
        store_item.m_display_order = GetInt(json, "order");
        store_item.m_star_num = GetInt(json, "star");
        store_item.m_self_star = GetBool(json, "self_star");
        return store_item;
    }

    private static List<AllianceStoreItem> GetStoreItemList(string key, int catalog)
    {
        List<AllianceStoreItem> list = new List<AllianceStoreItem>();
        List<JSONObject> json_list = GetList(GetTableJson("svr_al_shop"), key);
        for (int i = 0; i < json_list.Count; i++)
        {
            // A catalog of -1 keeps every item; otherwise only items whose catalog field matches
            // are kept.
            if (catalog >= 0 && GetInt(json_list[i], "catalog") != catalog)
            {
                continue;
            }
            list.Add(ParseStoreItem(json_list[i]));
        }
        // Ascending by order, so a lower order value is shown first.
        list.Sort(delegate (AllianceStoreItem x, AllianceStoreItem y) { return x.m_display_order.CompareTo(y.m_display_order); });
        return list;
    }

    /// <summary>
    /// The items the alliance can stock for its members.
    /// </summary>
    public static List<AllianceStoreItem> GetStoreBasicItemList()
    {
        return GetStoreItemList("basic", -1);
    }

    /// <summary>
    /// The items the alliance has in stock.
    /// </summary>
    public static List<AllianceStoreItem> GetStoreAllianceItemList()
    {
        return GetStoreItemList("alliance", -1);
    }

    /// <summary>
    /// The items of a catalog (0 general, 1 speed-ups, 2 combat, 3 resources, 4 chests) that
    /// members may mark as wanted.
    /// </summary>
    public static List<AllianceStoreItem> GetStoreCatalogList(int catalog)
    {
        return GetStoreItemList("catalog", catalog);
    }

    public static List<AllianceShopPurchaseHistory> GetPurchaseHistoryList()
    {
        List<AllianceShopPurchaseHistory> list = new List<AllianceShopPurchaseHistory>();
        List<JSONObject> json_list = GetList(GetTableJson("svr_al_shop"), "history");
        for (int i = 0; i < json_list.Count; i++)
        {
            AllianceShopPurchaseHistory history = new AllianceShopPurchaseHistory();
            history.m_user_name = GetStr(json_list[i], "uname");
            history.m_item_name = ItemModel.GetItemById(GetInt(json_list[i], "item_id")).m_name;
            history.m_num = GetInt(json_list[i], "num");
            history.m_time = GetLong(json_list[i], "time");
            list.Add(history);
        }
        // Newest purchases first.
        list.Sort(delegate (AllianceShopPurchaseHistory x, AllianceShopPurchaseHistory y) { return y.m_time.CompareTo(x.m_time); });
        return list;
    }
    #endregion

    #region request
    private static MdNetParam NewRequest(string command)
    {
        // Every request goes to Const.s_server_url with the given command and 0 as the third
        // argument; the builders add parameters as key0, key1 and so on, in order.
        return new MdNetParam(Const.s_server_url, command, 0);
    }

    public static MdNetParam RequestAllianceInfo(int alliance_id)
    {
        MdNetParam param = NewRequest("alliance_info_get");
        param.AddParam("key0", alliance_id);
        return param;
    }

    /// <summary>
    /// Searches alliances: type 1 the name or tag, 2 any match of the text; page from 1.
    /// </summary>
    public static MdNetParam RequestSearch(int search_type, int page, string match)
    {
        MdNetParam param = NewRequest("alliance_search");
        param.AddParam("key0", search_type);
        param.AddParam("key1", page);
        param.AddParam("key2", match);
        return param;
    }

    public static MdNetParam RequestRecommend()
    {
        return NewRequest("alliance_recommend");
    }

    public static MdNetParam RequestCreate(string name, string nick_name, string desc, int language)
    {
        MdNetParam param = NewRequest("alliance_create");
        param.AddParam("key0", name);
        param.AddParam("key1", nick_name);
        param.AddParam("key2", desc);
        param.AddParam("key3", language);
        return param;
    }

    /// <summary>
    /// Joins the alliance, or applies when it verifies its members; is_invite tells that the
    /// player answers an invitation.
    /// </summary>
    public static MdNetParam RequestJoin(int alliance_id, bool is_invite = true)
    {
        MdNetParam param = NewRequest("alliance_join");
        param.AddParam("key0", alliance_id);
        // Booleans are sent as 1 or 0; without an argument the join counts as an answer to an
        // invitation.
        param.AddParam("key1", is_invite ? 1 : 0);
        return param;
    }

    public static MdNetParam RequestLeave()
    {
        return NewRequest("alliance_leave");
    }

    /// <summary>
    /// The members of a position (-1 for all).
    /// </summary>
    public static MdNetParam RequestMembers(int position)
    {
        MdNetParam param = NewRequest("alliance_member_get");
        // The request takes -1 for all positions, while the local filter in GetAllianceMemberList
        // uses 0.
        param.AddParam("key0", position);
        return param;
    }

    public static MdNetParam RequestMemberPosition(int user_id, int cur_position, int target_position)
    {
        MdNetParam param = NewRequest("alliance_member_position");
        param.AddParam("key0", user_id);
        param.AddParam("key1", cur_position);
        param.AddParam("key2", target_position);
        return param;
    }

    public static MdNetParam RequestKick(int user_id)
    {
        MdNetParam param = NewRequest("alliance_kick");
        param.AddParam("key0", user_id);
        return param;
    }

    public static MdNetParam RequestGetApply()
    {
        return NewRequest("alliance_apply_get");
    }

    private static string JoinIds(List<int> id_list)
    {
        // Ids are sent as one comma-separated string, so {12, 34} becomes "12,34"; a null list
        // sends an empty string.
        return id_list == null ? string.Empty : string.Join(",", id_list);
    }

    public static MdNetParam RequestAcceptJoin(List<int> user_id_list)
    {
        MdNetParam param = NewRequest("alliance_apply_accept");
        param.AddParam("key0", JoinIds(user_id_list));
        return param;
    }

    public static MdNetParam RequestRejectJoin(List<int> user_id_list)
    {
        MdNetParam param = NewRequest("alliance_apply_reject");
        param.AddParam("key0", JoinIds(user_id_list));
        return param;
    }

    /// <summary>
    /// need_verify: new members must be accepted (1) or join at once (0).
    /// </summary>
    public static MdNetParam RequestChangeJoinPolicy(bool need_verify)
    {
        MdNetParam param = NewRequest("alliance_join_policy");
        param.AddParam("key0", need_verify ? 1 : 0);
        return param;
    }

    public static MdNetParam RequestChangeDescription(string desc)
    {
        MdNetParam param = NewRequest("alliance_desc_change");
        param.AddParam("key0", desc);
        return param;
    }

    public static MdNetParam RequestChangeNotice(string notice)
    {
        MdNetParam param = NewRequest("alliance_notice_change");
        param.AddParam("key0", notice);
        return param;
    }

    public static MdNetParam RequestChangeAlName(string name)
    {
        MdNetParam param = NewRequest("alliance_name_change");
        param.AddParam("key0", name);
        // The price is read from op_conf here and sent with the request.
        param.AddParam("key1", GetChangeNamePrice(0));
        return param;
    }

    public static MdNetParam RequestChangeAlNickName(string nick_name)
    {
        MdNetParam param = NewRequest("alliance_nick_change");
        param.AddParam("key0", nick_name);
        param.AddParam("key1", GetChangeNamePrice(NICK_NAME_PRICE_TYPE));
        return param;
    }

    public static MdNetParam RequestChangeAllianceFlagIcon(int flag_id, int type, int gems)
    {
        MdNetParam param = NewRequest("alliance_flag_change");
        param.AddParam("key0", flag_id);
        param.AddParam("key1", type);
        param.AddParam("key2", gems);
        return param;
    }

    /// <summary>
    /// Fetches the alliances of a relation (ALLIANCE_RELATION) into svr_al_relation_list.
    /// </summary>
    public static MdNetParam RequestGetRelation(int relation)
    {
        MdNetParam param = NewRequest("alliance_relation_get");
        param.AddParam("key0", relation);
        return param;
    }

    /// <summary>
    /// Asks the alliance for help with the player's own timed action.
    /// </summary>
    public static MdNetParam RequestHelpSelf(long action_id)
    {
        MdNetParam param = NewRequest("alliance_help_ask");
        param.AddParam("key0", action_id);
        return param;
    }

    /// <summary>
    /// Helps the action of a member.
    /// </summary>
    public static MdNetParam RequestHelpFriend(long action_id)
    {
        MdNetParam param = NewRequest("alliance_help");
        param.AddParam("key0", action_id);
        return param;
    }

    public static MdNetParam RequestHelpAllFriend()
    {
        MdNetParam param = NewRequest("alliance_help_all");
        // Helps exactly the actions that GetAcitonDetailHelpList offers at this moment, sent as
        // comma-separated action ids.
        List<ActionDetail> list = GetAcitonDetailHelpList();
        List<string> id_list = new List<string>();
        for (int i = 0; i < list.Count; i++)
        {
            id_list.Add(list[i].m_action_id.ToString());
        }
        param.AddParam("key0", string.Join(",", id_list));
        return param;
    }

    public static MdNetParam RequestMessageWallGet()
    {
        return NewRequest("alliance_wall_get");
    }

    public static MdNetParam RequestMessageWallAdd(string content)
    {
        MdNetParam param = NewRequest("alliance_wall_add");
        param.AddParam("key0", content);
        return param;
    }

    public static MdNetParam RequestMessageWallDelete(long msg_id)
    {
        MdNetParam param = NewRequest("alliance_wall_delete");
        param.AddParam("key0", msg_id);
        return param;
    }

    public static MdNetParam RequestMessageWallTop(long msg_id)
    {
        MdNetParam param = NewRequest("alliance_wall_top");
        param.AddParam("key0", msg_id);
        // key1 1 pins the message; RequestMessageWallUntop sends 0 under the same command.
        param.AddParam("key1", 1);
        return param;
    }

    public static MdNetParam RequestMessageWallUntop(long msg_id)
    {
        MdNetParam param = NewRequest("alliance_wall_top");
        param.AddParam("key0", msg_id);
        param.AddParam("key1", 0);
        return param;
    }

    public static MdNetParam RequestGetAlGift()
    {
        return NewRequest("alliance_gift_get");
    }

    public static MdNetParam RequestCollectGift(long gift_id)
    {
        MdNetParam param = NewRequest("alliance_gift_open");
        // Sent as a string, the same form as RequestCollectMultiGift's comma list holding one id.
        param.AddParam("key0", gift_id.ToString());
        return param;
    }

    public static MdNetParam RequestCollectMultiGift(List<long> gift_id_list)
    {
        MdNetParam param = NewRequest("alliance_gift_open");
        param.AddParam("key0", gift_id_list == null ? string.Empty : string.Join(",", gift_id_list));
        return param;
    }

    public static MdNetParam RequestClearGift(long gift_id)
    {
        MdNetParam param = NewRequest("alliance_gift_clear");
        param.AddParam("key0", gift_id);
        return param;
    }

    public static MdNetParam RequestClearAllGift()
    {
        MdNetParam param = NewRequest("alliance_gift_clear");
        // Sends -1 where RequestClearGift sends one gift id.
        param.AddParam("key0", -1);
        return param;
    }

    public static MdNetParam RequestAssistGet()
    {
        return NewRequest("alliance_assist_get");
    }

    /// <summary>
    /// Asks the members for resources; the list holds the amount of each resource.
    /// </summary>
    public static MdNetParam RequestResourceNeed(List<int> resource_list)
    {
        MdNetParam param = NewRequest("alliance_assist_ask");
        // The amounts go as a comma-separated string, in the list's order.
        param.AddParam("key0", JoinIds(resource_list));
        return param;
    }

    public static MdNetParam RequestShopCatalogItemMark(int item_id)
    {
        MdNetParam param = NewRequest("alliance_shop_mark");
        param.AddParam("key0", item_id);
        // 1 marks the item; RequestShopCatalogItemUnmark sends 0 under the same command.
        param.AddParam("key1", 1);
        return param;
    }

    public static MdNetParam RequestShopCatalogItemUnmark(int item_id)
    {
        MdNetParam param = NewRequest("alliance_shop_mark");
        param.AddParam("key0", item_id);
        param.AddParam("key1", 0);
        return param;
    }

    /// <summary>
    /// Clears every member's mark of the item.
    /// </summary>
    public static MdNetParam RequestShopCatalogItemClearMark(int item_id)
    {
        MdNetParam param = NewRequest("alliance_shop_mark_clear");
        param.AddParam("key0", item_id);
        return param;
    }
    #endregion
}
