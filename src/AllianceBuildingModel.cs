/*
 * Builds AllianceBuildingDetail views of alliance buildings by combining the static building table
 * (GameData), localized name and description (DocmData) and the alliance's server JSON (UserData),
 * then maps server state to a client display status. Single lookups go through
 * GetAllianceBuildingDetailById, or GetOtherAllianceBuildingDetailById for other data, and both
 * end in the private ParseAllianceBuildingDetail overloads. The JSON overload reads positional
 * fields, while the table overload adds text, attributes, level-based requirements, build time,
 * donation and tile, and then calls ServerBuildingStatusToClientBuildingStatus. List, count and
 * activity helpers build fresh details from the current UserData on every call. Request* methods
 * only assemble MdNetParam objects naming a server action and its keyed parameters.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class AllianceBuildingModel
{
    // Building types (a3 of the alliance building table): BuildingTypeToWildType and
    // HasBuildingQueue read 2 as the resource buildings.
    public const long BUFF_BUILDING = 0;
    public const long FUNCTIONAL_BUILDING = 1;
    public const long RESOURCE_BUILDING = 2;

    /// <summary>
    /// AllianceBuildingDetail.m_client_building_status, the numbers that
    /// ServerBuildingStatusToClientBuildingStatus gives: 0 not active and its requirements unmet,
    /// 1 it can be activated, 2 members donate, 3 the build's requirements are unmet, 4 it can be
    /// built, 5 it is being built, 6 built at its top level.
    /// </summary>
    public enum ClientBuildingStatus
    {
        UNABLE_USE = 0,
        CAN_BUILD = 1,
        IN_BUILD = 2,
        UNDO = 3,
        BUILD_FINISH = 4,
        DESTROY = 5,
        WAR_STATE = 6,
    }

    /// <summary>
    /// Icon ids (ICON_TYPE.ALLIANCE_BUILDING) besides the buildings' own ids, which start at 1:
    /// the house shown for a resource building not yet started.
    /// </summary>
    public enum ClientBuildingType
    {
        BUILD_HOUSE = 0,
    }

    /// public functions//////
    public AllianceBuildingModel()
    {
    }

    /// <summary>
    /// Reads the building from the detail JSON rather than the brief list, and adds occupier data.
    /// If the id is not in the building table, the returned detail is left unparsed.
    /// </summary>
    public static AllianceBuildingDetail GetOtherAllianceBuildingDetailById(long building_id)
    {
        AllianceBuildingDetail building_detail = new AllianceBuildingDetail();
        GameBaseData.AllianceBuilding alliance_building = new GameBaseData.AllianceBuilding();
        JSONObject user_building_json = UserData.GetAllianceBuildingDetailBuildingJsonById(building_id);
        JSONObject user_building_occupy_json = UserData.GetAllianceBuildingOccupyUserJsonById(building_id);

        if (GameData.TryGetAllianceBuildingJsonById(building_id, ref alliance_building))
        {
            building_detail.m_building_id = building_id;
            building_detail = AllianceBuildingModel.ParseAllianceBuildingDetail(alliance_building, user_building_json, building_id);
            // Index 0 holds the occupier's server id and index 1 the occupier's city position, so
            // at least two entries are needed before either is read.
            if (JSONObject.IsValid(user_building_occupy_json) && user_building_occupy_json.keys_count >= 2)
            {
                building_detail.m_occupy_sid = user_building_occupy_json[0].l;
                building_detail.m_occupier_city_pos = (int)user_building_occupy_json[1].l;
            }
        }
        return building_detail;
    }

    /// <summary>
    /// Scans the alliance building list, where each entry is the positional array read by
    /// ParseAllianceBuildingDetail: index 4 is the position and index 10 is the builder's user id.
    /// The first entry in key order whose position matches wins, and -1 means no building stands at
    /// pos. Empty entries are skipped before indexing.
    /// </summary>
    public static int GetBuildUserIdByPos(int pos)
    {
        JSONObject alliance_building_list_json = UserData.GetAllianceBuildingListJson();

        foreach (string key in alliance_building_list_json.keys)
        {
            if (alliance_building_list_json[key].keys_count > 0 && alliance_building_list_json[key][4].l == pos)
            {
                return (int)alliance_building_list_json[key][10].l;
            }
        }
        return -1;
    }

    /// <summary>
    /// Uses the brief JSON of the alliance building list. A building id missing from the table
    /// yields a new, unfilled AllianceBuildingDetail.
    /// </summary>
    public static AllianceBuildingDetail GetAllianceBuildingDetailById(long building_id)
    {
        AllianceBuildingDetail building_detail = new AllianceBuildingDetail();
        JSONObject user_building_json = UserData.GetAllianceBuildingBriefJsonById(building_id);
        GameBaseData.AllianceBuilding alliance_building = new GameBaseData.AllianceBuilding();
        if (GameData.TryGetAllianceBuildingJsonById(building_id, ref alliance_building))
        {
            building_detail = AllianceBuildingModel.ParseAllianceBuildingDetail(alliance_building, user_building_json, building_id);
            return building_detail;
        }
        return building_detail;
    }

    /// <summary>
    /// Returns table column a12, which ParseAllianceBuildingAttribute stores as
    /// m_durability_recovery_value; returns 0 when the id is unknown.
    /// </summary>
    public static long GetUnitTimeRecoveryNumById(long building_id)
    {
        GameBaseData.AllianceBuilding alliance_building = new GameBaseData.AllianceBuilding();
        if (GameData.TryGetAllianceBuildingJsonById(building_id, ref alliance_building))
        {
            return alliance_building.a.a12;
        }
        return 0L;
    }

    /// <summary>
    /// Returns table column a11, which ParseAllianceBuildingAttribute stores as
    /// m_durability_recovery_time; returns 0 when the id is unknown.
    /// </summary>
    public static long GetUnitTimeReduceNumById(long building_id)
    {
        GameBaseData.AllianceBuilding alliance_building = new GameBaseData.AllianceBuilding();
        if (GameData.TryGetAllianceBuildingJsonById(building_id, ref alliance_building))
        {
            return alliance_building.a.a11;
        }
        return 0L;
    }

    /// <summary>
    /// Returns table column a10 (m_max_durability); returns 0 when the id is unknown.
    /// </summary>
    public static long GetMaxDuralibityNumById(long building_id)
    {
        GameBaseData.AllianceBuilding alliance_building = new GameBaseData.AllianceBuilding();
        if (GameData.TryGetAllianceBuildingJsonById(building_id, ref alliance_building))
        {
            return alliance_building.a.a10;
        }
        return 0L;
    }

    /// private functions//////
    private static void ParseAllianceBuildingDetail(JSONObject user_building_json, ref AllianceBuildingDetail building_detail)
    {
        if (JSONObject.IsValid(user_building_json) && user_building_json.keys_count > 0)
        {
            AllianceDetail alliance = AllianceModel.GetSelfAlliance();
            building_detail.m_build_aid = user_building_json[1].l;
            building_detail.m_level = user_building_json[2].l;
            building_detail.m_build_sid = user_building_json[3].l;
            building_detail.m_pos = user_building_json[4].l;
            building_detail.m_expire_time = user_building_json[5].l;
            building_detail.m_init_state = user_building_json[6].l;
            building_detail.m_svr_building_status = user_building_json[7].l;
            building_detail.m_init_point = user_building_json[8].l;
            building_detail.m_upgrade_point = user_building_json[9].l;
            building_detail.m_build_uid = user_building_json[10].l;
            building_detail.m_build_uname = user_building_json[11].str;
            building_detail.m_build_al_nick_name = alliance.m_nick_name;
            building_detail.m_build_al_name = alliance.m_name;
            building_detail.m_reinforce_queue = user_building_json[12].l;
            building_detail.m_reinforce_num = user_building_json[13].l;

            // Occupier data at index 14 is optional, so the count is checked before reading it.
            if (user_building_json.keys_count > 14)
            {
                JSONObject occupy_json = user_building_json[14];

                if (occupy_json.keys_count > 0)
                {
                    building_detail.m_occupy_aid = occupy_json[0].l;
                    building_detail.m_occupy_al_nick_name = occupy_json[1].str;
                    building_detail.m_occupy_al_name = occupy_json[2].str;
                    building_detail.m_occupy_uid = occupy_json[3].l;
                }
            }
        }
        else
        {
            building_detail.m_svr_building_status = 0;
            building_detail.m_build_aid = UserData.GetAllianceId();
        }
    }

    /// <summary>
    /// Assembles the full detail in a fixed order. Server fields come first, then the table-derived
    /// data that depends on level, and the client status is set last because it reads the level,
    /// the attributes and both requirement flags.
    /// </summary>
    private static AllianceBuildingDetail ParseAllianceBuildingDetail(GameBaseData.AllianceBuilding alliance_building, JSONObject user_building_json, long building_id)
    {
        AllianceBuildingDetail building_detail = new AllianceBuildingDetail();
        building_detail.m_building_id = building_id;

        if (JSONObject.IsValid(user_building_json))
        {
            BuglyAgent.PrintLog(LogSeverity.LogError, "user_json_building" + user_building_json.ToString());
            BuglyAgent.PrintLog(LogSeverity.LogError, "user_json_building . type " + user_building_json.type);
            AllianceBuildingModel.ParseAllianceBuildingDetail(user_building_json, ref building_detail);
        }
        // Counts as present on the server when it has a position or a non-zero status. For
        // example, pos 0 with status 0 gives false, and GetAllianceResourceBuildingDetailList
        // filters on this.
        building_detail.m_has_in_server = building_detail.m_pos > 0 || building_detail.m_svr_building_status > 0;

        DocmBaseData.AllianceBuilding alliance_building_doc = new DocmBaseData.AllianceBuilding();
        if (DocmData.TryAllianceBuildingById(building_detail.m_building_id, ref alliance_building_doc))
        {
            building_detail.m_name = alliance_building_doc.name;
            building_detail.m_desc = alliance_building_doc.desc;
        }
        else
        {
            // The fallback text carries the id, so a building without a localized entry still
            // shows something identifying it.
            building_detail.m_name = "building id = " + building_id;
            building_detail.m_desc = "building id = " + building_id;
        }
        building_detail.m_attribute = AllianceBuildingModel.ParseAllianceBuildingAttribute(alliance_building.a);

        building_detail.m_icon_name = DataUtil.GetIconName(ICON_TYPE.ALLIANCE_BUILDING, (int)building_id);

        // level_index selects the row of r1, r0, b and r2 for the level being worked toward. If
        // the building is initialized or at level 0, the index is the level itself. Otherwise it
        // is level - 1, the row for rebuilding the current level. For example, level 3 with
        // init_state 1 gives index 3 and next level 4, while level 3 with init_state 0 gives index
        // 2 and next level 3, matching GetTargetLevel.
        int level_index = 0;
        if (building_detail.m_init_state == 1 || building_detail.m_level == 0)
        {
            level_index = (int)building_detail.m_level;
        }
        else
        {
            level_index = (int)building_detail.m_level - 1;
        }
        if (level_index < 0)
        {
            level_index = 0;
        }
        // Clamps to the last r1 row. For example, with 5 rows, an initialized level-7 building
        // uses index 4 and m_next_level 5.
        if (level_index >= alliance_building.r.r1.Count)
        {
            level_index = alliance_building.r.r1.Count - 1;
        }
        building_detail.m_next_level = level_index + 1;

        {
            // Activation requirements come from the r1 row, and activation is allowed only if
            // every requirement is met; an empty list counts as met.
            CheckRequirement cr = DataUtil.ParseRequireList(alliance_building.r.r1, level_index);
            building_detail.m_active_requirement_meet = true;
            for (int i = 0; i < cr.m_require_list.Count; ++i)
            {
                if (!cr.m_require_list[i].m_meeted)
                {
                    building_detail.m_active_requirement_meet = false;
                    break;
                }
            }
            building_detail.m_active_requirement_list = cr.m_require_list;
        }


        {
            // Build requirements and base time come from the r0 row.
            CheckRequirement cr = DataUtil.ParseRequireList(alliance_building.r.r0, level_index);
            building_detail.m_original_build_time = cr.m_time;
            // Buff 381 shortens build time as time * 10000 / (10000 + buff). For example, 3600
            // with a buff of 2000 gives 3600 / 12000 * 10000 = 3000; the cast to long truncates
            // any fraction.
            building_detail.m_build_time = (long)(building_detail.m_original_build_time / (float)(10000 + BuffModel.GetTotalBuff(381, true)) * 10000f);
            building_detail.m_build_requirement_meet = true;
            for (int i = 0; i < cr.m_require_list.Count; ++i)
            {
                Requirement req = cr.m_require_list[i];
                // Type 65 is the donation-points requirement. Its target becomes
                // m_need_donate_point and its progress is the donated m_init_point. It is forced
                // to met, so donation progress never clears m_build_requirement_meet, and the
                // changed entry is written back into the list.
                if (req.m_type == 65)
                {
                    building_detail.m_need_donate_point = req.m_require;
                    req.m_own = building_detail.m_init_point;
                    req.m_icon_name = DataUtil.GetIconName(ICON_TYPE.ICON_MISSING, 240);
                    DocmData.TryGetRewardsById(req.m_type.ToString(), ref req.m_name);
                    req.m_meeted = true;
                    cr.m_require_list[i] = req;
                }

                // The loop does not break, so every type-65 entry is rewritten even after an unmet
                // requirement is found.
                if(!req.m_meeted)
                {
                    building_detail.m_build_requirement_meet = false;
                }
            }
            building_detail.m_build_requirement_list = cr.m_require_list;
        }
        building_detail.m_buff_reward_list = DataUtil.ParseBuffRewardListByLevel(alliance_building.b, level_index);
        // r2 holds one donation id per level row, indexed like the requirement rows.
        building_detail.m_donate_id = alliance_building.r2[level_index];
        building_detail.m_donate_precept = new GameBaseData.DonatePrecept();
        GameBaseData.DonatePrecept donate_precept = new GameBaseData.DonatePrecept();
        // The donation precept is kept only if its list has more than four entries and its first
        // reward, built from entries 0 to 2, parses to type 3. Otherwise m_donate_precept stays an
        // empty precept.
        if (GameData.TryGetDonatePreceptById((int)building_detail.m_donate_id, ref donate_precept) && donate_precept.list.Count > 4)
        {
            if (DataUtil.ParseReward(donate_precept.list[0], donate_precept.list[1], donate_precept.list[2], 0, 0, 1).m_type == 3)
            {
                building_detail.m_donate_precept = donate_precept;
            }
        }

        building_detail = AllianceBuildingModel.ServerBuildingStatusToClientBuildingStatus(building_detail);

        // The map tile is filled only when the detail JSON carries map.pos; otherwise m_tile keeps
        // its default.
        JSONObject building_json = UserData.GetAllianceBuildingDetailJsonById(building_id);
        if (JSONObject.IsValid(building_json) && building_json.HasField("map") && JSONObject.IsValid(building_json["map"]) && building_json["map"].HasField("pos"))
        {
            building_detail.m_tile = MapModel.ParseMapTileBase(building_json["map"]["pos"]);
        }
        return building_detail;
    }

    /// <summary>
    /// Copies table columns a0 to a13 into named fields. The flags from a2, a4 and a6 are true only
    /// when the value is exactly 1.
    /// </summary>
    private static AllianceBuildingAttribute ParseAllianceBuildingAttribute(GameBaseData.AllianceBuilding.Attribute attribute)
    {
        AllianceBuildingAttribute alliance_building_attribute_attribute = new AllianceBuildingAttribute();
        alliance_building_attribute_attribute.m_id = attribute.a0;
        alliance_building_attribute_attribute.m_display_order = attribute.a1;
        alliance_building_attribute_attribute.m_can_deconstruct = (attribute.a2 == 1);
        alliance_building_attribute_attribute.m_building_type = attribute.a3;
        alliance_building_attribute_attribute.m_in_used = (attribute.a4 == 1);
        alliance_building_attribute_attribute.m_scale = attribute.a5;
        alliance_building_attribute_attribute.m_can_upgrade = (attribute.a6 == 1);
        alliance_building_attribute_attribute.m_max_level = attribute.a7;
        alliance_building_attribute_attribute.m_disappear_time = attribute.a8;
        alliance_building_attribute_attribute.m_camp_troop_num_limit = attribute.a9;
        alliance_building_attribute_attribute.m_max_durability = attribute.a10;
        alliance_building_attribute_attribute.m_durability_recovery_time = attribute.a11;
        alliance_building_attribute_attribute.m_durability_recovery_value = attribute.a12;
        alliance_building_attribute_attribute.m_resource_id = attribute.a13;
        return alliance_building_attribute_attribute;
    }

    /// <summary>
    /// A building at or above its max level that is initialized shows status 6 whatever the server
    /// says. For example, level 5 of max 5 with init_state 0 falls through to the switch, since it
    /// still needs rebuilding. Otherwise server status 0 splits on activation requirements, 1
    /// becomes 2, 2 splits on build requirements, 3 becomes 5, and any other value becomes 0.
    /// </summary>
    public static AllianceBuildingDetail ServerBuildingStatusToClientBuildingStatus(AllianceBuildingDetail building_detail)
    {
        if (building_detail.m_level >= building_detail.m_attribute.m_max_level && building_detail.m_init_state == 1)
        {
            building_detail.m_client_building_status = 6;
        }
        else
        {
            long svr_status = building_detail.m_svr_building_status;
            switch (svr_status)
            {
                case 0:
                    if (building_detail.m_active_requirement_meet)
                    {
                        building_detail.m_client_building_status = 1;
                    }
                    else
                    {
                        building_detail.m_client_building_status = 0;
                    }
                    break;
                case 1:
                    building_detail.m_client_building_status = 2;
                    break;
                case 2:

                    if (!building_detail.m_build_requirement_meet)
                    {
                        building_detail.m_client_building_status = 3;
                    }
                    else
                    {
                        building_detail.m_client_building_status = 4;
                    }
                    break;
                case 3:
                    building_detail.m_client_building_status = 5;
                    break;
                default:
                    building_detail.m_client_building_status = 0;
                    break;
            }
        }
        return building_detail;
    }

    /// <summary>
    /// Each type list is sorted by id separately, so buff buildings come first, followed by
    /// functional buildings.
    /// </summary>
    public static List<AllianceBuildingDetail> GetAllianceWarBuildingDetailList()
    {
        List<AllianceBuildingDetail> building_detail_list = new List<AllianceBuildingDetail>();
        building_detail_list.AddRange(AllianceBuildingModel.GetAllianceBuildingBriefListByType(0, -1));
        building_detail_list.AddRange(AllianceBuildingModel.GetAllianceBuildingBriefListByType(1, -1));

        return building_detail_list;
    }

    /// <summary>
    /// Keeps only resource buildings present on the server. If none are present, the lowest-id
    /// resource building is returned alone, so the list is empty only when the table has no
    /// resource buildings.
    /// </summary>
    public static List<AllianceBuildingDetail> GetAllianceResourceBuildingDetailList()
    {
        List<AllianceBuildingDetail> building_list = AllianceBuildingModel.GetAllianceBuildingBriefListByType(2, -1);
        List<AllianceBuildingDetail> building_detail_list = new List<AllianceBuildingDetail>();
        foreach (AllianceBuildingDetail building_detail in building_list)
        {
            if (building_detail.m_has_in_server)
            {
                building_detail_list.Add(building_detail);
            }
        }

        if (building_detail_list.Count <= 0 && building_list.Count > 0)
        {
            building_detail_list.Add(building_list[0]);
        }
        return building_detail_list;
    }

    /// <summary>
    /// -1 is a wildcard for either filter. A full detail is built for every table entry whose type
    /// matches before the status filter applies, so the cost grows with the table size. The result
    /// is sorted by ascending building id.
    /// </summary>
    public static List<AllianceBuildingDetail> GetAllianceBuildingBriefListByType(long building_type = -1, long svr_status = -1)
    {
        List<AllianceBuildingDetail> building_list = new List<AllianceBuildingDetail>();
        Dictionary<long, GameBaseData.AllianceBuilding> building_json = GameData.GetAllianceBuildingJson();
        GameBaseData.AllianceBuilding alliance_building;
        foreach (KeyValuePair<long, GameBaseData.AllianceBuilding> pair in building_json)
        {
            alliance_building = pair.Value;
            if (alliance_building.a.a3 == building_type || building_type == -1)
            {
                AllianceBuildingDetail building_detail = AllianceBuildingModel.GetAllianceBuildingDetailById(pair.Key);
                if (svr_status == building_detail.m_svr_building_status || svr_status == -1)
                {
                    building_list.Add(building_detail);
                }
            }
        }

        building_list.Sort(
            delegate (AllianceBuildingDetail left, AllianceBuildingDetail right)
            {
                return left.m_building_id.CompareTo(right.m_building_id);
            }
            );

        return building_list;
    }
    /// <summary>
    /// Unknown ids give 0, the same value as BUFF_BUILDING.
    /// </summary>
    public static long GetAllianceBuildingTypeById(long building_id)
    {
        long building_type = 0;
        GameBaseData.AllianceBuilding alliance_building = new GameBaseData.AllianceBuilding();
        if (GameData.TryGetAllianceBuildingJsonById(building_id, ref alliance_building))
        {
            building_type = alliance_building.a.a3;
        }

        return building_type;
    }

    public static string GetAllianceBuildingName(long building_id)
    {
        DocmBaseData.AllianceBuilding alliance_building = new DocmBaseData.AllianceBuilding();
        if (DocmData.TryAllianceBuildingById(building_id, ref alliance_building))
        {
            return alliance_building.name;
        }
        return string.Empty;
    }

    /// <summary>
    /// Fills tile data only when the detail JSON is valid. The owner id comes from slot 3 of the
    /// occupier array at index 14 of the building's entry, the slot that
    /// ParseAllianceBuildingDetail reads as m_occupy_uid.
    /// </summary>
    public static ManorTileNeedData GetAllianceBuildingTileNeedData(long building_id)
    {
        ManorTileNeedData manor_tile_data = new ManorTileNeedData();
        JSONObject building_detail_json = UserData.GetAllianceBuildingDetailJsonById(building_id);
        if (JSONObject.IsValid(building_detail_json))
        {
            long building_type = GetAllianceBuildingTypeById(building_id);
            manor_tile_data.m_building_id = building_id;
            manor_tile_data.m_type = AllianceBuildingModel.BuildingTypeToWildType(building_type);
            manor_tile_data.m_owner_data = new ManorOwnerData();
            JSONObject building_json = building_detail_json["building"][building_id.ToString()];
            if (JSONObject.IsValid(building_json) && building_json.keys_count > 14 && building_json[14].keys_count > 3)
            {
                manor_tile_data.m_owner_data.m_id = (int)building_json[14][3].l;
            }
            manor_tile_data.m_al_brief = new AllianceBrief();
            manor_tile_data.m_player_coord = Util.IntToCoord(manor_tile_data.m_owner_data.m_city_pos);
            manor_tile_data.m_station_troop = GetAllianceBuildingStationTroop(building_id);
            if (building_detail_json.HasField("troop_total_num"))
            {
                manor_tile_data.m_total_troop = building_detail_json["troop_total_num"].l;
            }
            if (building_detail_json.HasField("reinforce_detail"))
            {
                manor_tile_data.m_reinforce_queue_num = building_detail_json["reinforce_detail"].keys_count;
            }
        }
        return manor_tile_data;
    }

    /// <summary>
    /// The main_assign action is the lead garrison: it supplies the owner, troops, dragon and
    /// knight, and the knight counts as present only with level above 0. Without it, the action id
    /// is INVALID_ACTION_ID. Totals, the troop cap and reinforcements come from the detail JSON. If
    /// that JSON is invalid, only the Init state is returned.
    /// </summary>
    public static StationTroop GetAllianceBuildingStationTroop(long building_id = 1)
    {
        StationTroop station_troop = new StationTroop();
        station_troop.Init();
        JSONObject assign_action_json = UserData.GetAllianceBuildingDetailJson();
        if (JSONObject.IsValid(assign_action_json))
        {
            JSONObject assign_detail_json = assign_action_json["main_assign"];
            if (JSONObject.IsValid(assign_detail_json) && assign_detail_json.keys_count != 0)
            {
                station_troop.m_dragon_owner.m_action = ActionModel.ParseActionDetail(assign_detail_json);
                station_troop.m_dragon_owner.m_owner_uid = (int)station_troop.m_dragon_owner.m_action.m_source_user_id;
                station_troop.m_dragon_owner.m_owner_name = station_troop.m_dragon_owner.m_action.m_source_user_name;
                station_troop.m_dragon_owner.m_is_self = (station_troop.m_dragon_owner.m_owner_uid == UserData.GetUserId());
                station_troop.m_dragon_owner.m_action_id = station_troop.m_dragon_owner.m_action.m_action_id;
                ActionParamMarch assign_param = (ActionParamMarch)station_troop.m_dragon_owner.m_action.m_param;
                station_troop.m_dragon_owner.m_troop_list = assign_param.m_troop_list;
                station_troop.m_dragon_owner.m_troop_total_num = assign_param.m_total_num;
                station_troop.m_has_dragon = assign_param.m_has_dragon;
                if (station_troop.m_has_dragon)
                {
                    station_troop.m_dragon = assign_param.m_dragon;
                    station_troop.m_dragon.m_icon_name = DataUtil.GetIconName(ICON_TYPE.DRAGON_BIG, 0);
                }

                station_troop.m_leader_knight = new KnightBrief();
                station_troop.m_leader_knight_owner = station_troop.m_dragon_owner.m_owner_name;
                station_troop.m_leader_knight = assign_param.m_knight;
                if (assign_param.m_knight.m_level > 0)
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

            station_troop.m_troop_total_num = assign_action_json["troop_total_num"].l;
            station_troop.m_troop_total_force = assign_action_json["troop_total_force"].l;
            // The building_id parameter is replaced by the first key under "building", and a
            // failed parse sets it to 0. The troop cap therefore follows the loaded building, not
            // the argument.
            long.TryParse(assign_action_json["building"].keys[0], out building_id);
            station_troop.m_troop_max_num = GameData.GetAllianceBuildingTroopMaxNum(building_id);
            station_troop.m_total_troop_list = ManorModel.ParseTroopList(assign_action_json["total_troop"]);

            JSONObject reinforce_json = assign_action_json["reinforce_detail"];
            for (int i = 0; i < reinforce_json.list_count; ++i)
            {
                TroopInfo troop_info = ManorModel.ParseTroopInfo(reinforce_json[i]);
                station_troop.m_detail_troop_list.Add(troop_info);
            }

            // Reinforcements are ordered by descending action id.
            station_troop.m_detail_troop_list.Sort(
                delegate (TroopInfo x, TroopInfo y)
                {
                    return y.m_action_id.CompareTo(x.m_action_id);
                }
                );
        }
        return station_troop;
    }

    /// <summary>
    /// Returns the main-assign action only if its id matches; otherwise returns a detail carrying
    /// INVALID_ACTION_ID.
    /// </summary>
    public static ActionDetail GetAllianceBuildingAssignAction(long action_id)
    {
        ActionDetail action_detail = new ActionDetail();
        action_detail.m_action_id = ActionDetail.INVALID_ACTION_ID;
        StationTroop station_troop = AllianceBuildingModel.GetAllianceBuildingStationTroop();
        if (station_troop.m_dragon_owner.m_action.m_action_id == action_id)
        {
            return station_troop.m_dragon_owner.m_action;
        }

        return action_detail;
    }

    /// <summary>
    /// Looks first in the ALLIANCE_BUILDING_ASSIGN action channel, then falls back to the
    /// garrison's reinforcement list. The result stays invalid if neither has the id.
    /// </summary>
    public static ActionDetail GetAllianceBuildingReinforceAction(long action_id)
    {
        ActionDetail action_detail = ActionModel.GetActionDetail(action_id, ACTION_CHANNEL.ALLIANCE_BUILDING_ASSIGN);
        if (action_detail.m_action_id == ActionDetail.INVALID_ACTION_ID)
        {
            StationTroop station_troop = AllianceBuildingModel.GetAllianceBuildingStationTroop();
            for (int i = 0, count = station_troop.m_detail_troop_list.Count; i < count; ++i)
            {
                if (station_troop.m_detail_troop_list[i].m_action_id == action_id)
                {
                    action_detail = station_troop.m_detail_troop_list[i].m_action;
                    break;
                }
            }
        }
        return action_detail;
    }

    /// <summary>
    /// Maps building type to a wild tile type; unknown types map like type 0.
    /// </summary>
    public static int BuildingTypeToWildType(long building_type)
    {
        if (building_type == 0)
        {
            return 23;
        }

        if (building_type == 1)
        {
            return 26;
        }

        if (building_type == 2)
        {
            return 27;
        }
        return 23;
    }

    /// <summary>
    /// Building id 1 is the fortress here. The buff area is active only when the player's own
    /// alliance occupies it and its init_state is non-zero.
    /// </summary>
    public static bool BuffAreaIsActive()
    {
        AllianceBuildingDetail fort_detail = GetAllianceBuildingDetailById(1);

        if (!AllianceModel.IsSelfAlliance((int)fort_detail.m_occupy_aid))
        {
            return false;
        }

        if (fort_detail.m_init_state == 0)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Requires an active buff area, an initialized building, and a position within the fortress
    /// buff range.
    /// </summary>
    public static bool AllianceBuildingIsActive(long building_id)
    {
        AllianceBuildingDetail fort_detail = GetAllianceBuildingDetailById(1);
        AllianceBuildingDetail building_detail = GetAllianceBuildingDetailById(building_id);

        if (!BuffAreaIsActive())
        {
            return false;
        }

        if (building_detail.m_init_state == 0)
        {
            return false;
        }

        if (!IsInFortressBuffCiycle((int)building_detail.m_build_sid, (int)building_detail.m_pos))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// The server ids must match. Distance is (|dx| + |dy|) / 2 in integer math. For example,
    /// fortress (10,10) and building (13,12) give (3 + 2) / 2 = 2, which is inside a range of 2
    /// rounds.
    /// </summary>
    public static bool IsInFortressBuffCiycle(int sid, int pos)
    {
        int fortress_round = FortressModel.GetFortressMaxRounds();
        AllianceBuildingDetail fort_detail = GetAllianceBuildingDetailById(1);
        if (sid != fort_detail.m_build_sid)
        {
            return false;
        }

        Coord building_coord = Util.IntToCoord(pos);
        Coord fort_coord = Util.IntToCoord((int)fort_detail.m_pos);
        int building_distance = (System.Math.Abs(fort_coord.m_x - building_coord.m_x) + System.Math.Abs(fort_coord.m_y - building_coord.m_y)) / 2;
        return building_distance <= fortress_round;
    }

    /// <summary>
    /// True as soon as any listed resource building is initialized or has server status 1, 2 or 3.
    /// </summary>
    public static bool ShouldCloseResourceBuildingList()
    {
        bool close = false;
        List<AllianceBuildingDetail> resource_building_detail_list = GetAllianceResourceBuildingDetailList();
        for (int i = 0; i < resource_building_detail_list.Count; ++i)
        {
            AllianceBuildingDetail building_detail = resource_building_detail_list[i];
            if (building_detail.m_init_state == 1)
            {
                close = true;
                break;
            }

            if (building_detail.m_svr_building_status == 1 ||
                building_detail.m_svr_building_status == 2 ||
                building_detail.m_svr_building_status == 3)
            {
                close = true;
                break;
            }
        }
        return close;
    }

    /// <summary>
    /// An uninitialized building that still has a level needs rebuilding at that level.
    /// </summary>
    public static bool AllianceBuildingNeedReBuild(AllianceBuildingDetail building_detail)
    {
        if (building_detail.m_init_state == 0 && building_detail.m_level > 0)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// For example, level 2 with init_state 0 targets 2, and level 2 with init_state 1 targets 3.
    /// </summary>
    public static long GetTargetLevel(AllianceBuildingDetail building_detail)
    {
        return AllianceBuildingModel.AllianceBuildingNeedReBuild(building_detail) ? building_detail.m_level : building_detail.m_level + 1;
    }

    /// <summary>
    /// Capacity comes from buff 370 for functional buildings or 373 for resource buildings, and
    /// usage is the number of that type with server status 3. Any other type uses the functional
    /// values. For example, capacity 2 with 1 in use returns true.
    /// </summary>
    public static bool HasBuildingQueue(long building_type)
    {
        int count = BuffModel.GetTotalBuff(370, true);
        int used = AllianceBuildingModel.GetAllianceBuildingBriefListByType(1, 3).Count;
        if (building_type == 1)
        {
            count = BuffModel.GetTotalBuff(370, true);
            used = AllianceBuildingModel.GetAllianceBuildingBriefListByType(1, 3).Count;
        }
        else if (building_type == 2)
        {
            count = BuffModel.GetTotalBuff(373, true);
            used = AllianceBuildingModel.GetAllianceBuildingBriefListByType(2, 3).Count;
        }

        if (count > used)
        {
            return true;
        }

        return false;
    }

    public static List<Item> GetDonateItemListById(long building_id)
    {
        List<Item> item_list = new List<Item>();
        return item_list;
    }

    public static List<Item> GetSpeedUpItemListById(long building_id)
    {
        List<Item> item_list = new List<Item>();
        return item_list;
    }

    public static long GetCanDonateNum(long building_type = -1)
    {
        long num = AllianceBuildingModel.GetAllianceBuildingScriptNumByStatus((long)SVR_ALLIANCE_BUILDING_STATUS.CAN_DONATE, building_type);
        return num;
    }

    public static long GetCanSpeedupNum(long building_type = -1)
    {
        long num = AllianceBuildingModel.GetAllianceBuildingScriptNumByStatus((long)SVR_ALLIANCE_BUILDING_STATUS.BUILDING, building_type);
        return num;
    }

    public static long GetCanBuildNum(long building_type = -1)
    {
        long num = AllianceBuildingModel.GetAllianceBuildingScriptNumByStatus((long)SVR_ALLIANCE_BUILDING_STATUS.CAN_BUILD, building_type);

        return num;
    }

    /// <summary>
    /// Counts list entries whose index 7, the server status, equals status. A type filter looks up
    /// each entry's table type by its index-0 id, and unknown ids count as type 0.
    /// </summary>
    public static long GetAllianceBuildingScriptNumByStatus(long status, long building_type = -1)
    {
        long num = 0;
        JSONObject alliance_building_list_json = UserData.GetAllianceBuildingListJson();
        if (JSONObject.IsValid(alliance_building_list_json))
        {
            foreach (string key in alliance_building_list_json.keys)
            {
                JSONObject building_json = alliance_building_list_json[key];
                if (building_json.keys_count > 0)
                {
                    long building_id = building_json[0].l;

                    if (status == building_json[7].l)
                    {
                        if (building_type == -1)
                        {
                            ++num;
                        }
                        else
                        {
                            long type = AllianceBuildingModel.GetAllianceBuildingTypeById(building_id);
                            if (type == building_type)
                            {
                                ++num;
                            }
                        }
                    }
                }
            }
        }
        return num;
    }

    ////////// net /////////
    public static MdNetParam RequestAllianceBuildingActive(long building_id, long target_lv, long redo)
    {
        // Each request maps its arguments to keys key0, key1 and so on in the order added here,
        // which is not always the parameter order.
        MdNetParam md = new MdNetParam(Const.s_server_url, "al_building_active");
        md.AddParam("key0", building_id);
        md.AddParam("key1", target_lv);
        md.AddParam("key2", redo);
        return md;
    }

    public static MdNetParam RequestAllianceBuildingInterruptActive(long building_id, long target_lv, long redo, int building_state)
    {
        MdNetParam md = new MdNetParam(Const.s_server_url, "al_building_interrupt");
        md.AddParam("key0", building_id);
        md.AddParam("key1", target_lv);
        md.AddParam("key2", redo);
        md.AddParam("key3", building_state);
        return md;
    }

    public static MdNetParam RequestAllianceBuildingDonate(long building_id, long donate_id, long gem_cost, long target_lv, long redo)
    {
        // target_lv and redo go in key1 and key2 ahead of donate_id and gem_cost, matching the
        // activate request's layout.
        MdNetParam md = new MdNetParam(Const.s_server_url, "al_building_donate");
        md.AddParam("key0", building_id);
        md.AddParam("key1", target_lv);
        md.AddParam("key2", redo);
        md.AddParam("key3", donate_id);
        md.AddParam("key4", gem_cost);
        return md;
    }

    public static MdNetParam RequestAllianceBuildingStartBuild(long building_id, long sid, long pos, long target_level, long cost_time, long redo)
    {
        // The first three keys follow the activate layout, followed by server id, position and
        // build time.
        MdNetParam md = new MdNetParam(Const.s_server_url, "al_building_start");
        md.AddParam("key0", building_id);
        md.AddParam("key1", target_level);
        md.AddParam("key2", redo);
        md.AddParam("key3", sid);
        md.AddParam("key4", pos);
        md.AddParam("key5", cost_time);
        return md;
    }


    public static MdNetParam RequestAllianceBuildingTroopInfo(long building_id, long sid, long pos)
    {
        MdNetParam md = new MdNetParam(Const.s_server_url, "al_building_info_get");
        md.AddParam("key0", building_id);
        md.AddParam("key1", sid);
        md.AddParam("key2", pos);
        return md;
    }

    public static MdNetParam RequestCancelAllianceBuildingAction(long action_id, long sec_class, long building_id, long target_lv)
    {
        MdNetParam md = new MdNetParam(Const.s_server_url, "al_building_action_cancel");
        md.AddParam("key0", action_id);
        md.AddParam("key1", sec_class);
        md.AddParam("key2", building_id);
        md.AddParam("key3", target_lv);
        return md;
    }

    public static MdNetParam RequestRelocateAllianceBuildingPrepare(long building_id, int sid, int old_pos, int new_pos, int gem_cost)
    {
        // key4 carries the same fixed value in both relocation requests.
        MdNetParam md = new MdNetParam(Const.s_server_url, "al_building_move_prepare");
        md.AddParam("key0", building_id);
        md.AddParam("key1", sid);
        md.AddParam("key2", old_pos);
        md.AddParam("key3", new_pos);
        md.AddParam("key4", 1663);
        md.AddParam("key5", gem_cost);
        return md;
    }

    public static MdNetParam RequestRelocateAllianceBuilding(long building_id, int sid, int old_pos, int new_pos, int gem_cost)
    {
        MdNetParam md = new MdNetParam(Const.s_server_url, "al_building_move");
        md.AddParam("key0", building_id);
        md.AddParam("key1", sid);
        md.AddParam("key2", old_pos);
        md.AddParam("key3", new_pos);
        md.AddParam("key4", 1663);
        md.AddParam("key5", gem_cost);
        return md;
    }

    ///////member//////
    private static Dictionary<long, AllianceBuildingScriptItem> m_alliance_building_script_dic = new Dictionary<long, AllianceBuildingScriptItem>();
}
