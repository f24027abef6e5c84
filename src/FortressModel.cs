/*
 * Reads fortress state from the player's cached server JSON and from the game's fortress config,
 * and builds requests for fortress server actions. Occupied fortresses are parsed from a keyed
 * JSON object into FortressBasic values, and every lookup rebuilds its result from that JSON
 * rather than keeping state of its own. The detail view combines owner, occupant and crystal
 * fields with station troops from ManorModel, and tile data and action lookups are built on top of
 * that detail. Config getters read fixed positions in the fortress config arrays, log an error and
 * fall back to zero or empty values if loading fails.
 */
using System.Collections.Generic;

public class FortressModel
{

    /// <summary>
    /// True only when a fortress owned at this server id and position is found and its occupant uid
    /// is the current user; a missing fortress gives false.
    /// </summary>
    public static bool IsFortressKing(int sid, int pos)
    {
        FortressBasic fortressBasic = new FortressBasic();
        // The out argument replaces the instance created above, so that allocation is never used.
        if (GetOccupyFortress(sid, pos, out fortressBasic))
        {
            if (UserData.IsSelf(fortressBasic.m_occupant_uid))
                return true;
        }
        return false;
    }
    /// <summary>
    /// Linear scan over a freshly parsed list, stopping at the first fortress whose owner sid and
    /// pos both match. On a miss it returns false and fortress_out is a default FortressBasic
    /// rather than null.
    /// </summary>
    public static bool GetOccupyFortress(int sid, int pos, out FortressBasic fortress_out)
    {
        List<FortressBasic> occupyFortressList = GetOccupyFortressList();
        fortress_out = new FortressBasic();
        foreach (var data in occupyFortressList)
        {
            if (data.m_owner_pos == pos && data.m_owner_sid == sid)
            {
                fortress_out = data;
                return true;
            }
        }
        return false;
    }
    public static List<FortressBasic> GetOccupyFortressList()
    {
        // Returns an empty list when the cached JSON is invalid, so callers can iterate without a
        // null check.
        List<FortressBasic> retList = new List<FortressBasic>();
        JSONObject json = UserData.GetOccupiedFortressInfo();
        if (JSONObject.IsValid(json))
        {
            BetterList<string> keys = json.keys;
            // Each key of the occupied-fortress object maps to one positional array, and entries
            // are added in key order.
            for (int i = 0; i < json.keys_count; i++)
            {
                JSONObject fortressJson = json[keys[i]];
                FortressBasic fortress = ParseFortressBasic(fortressJson);
                retList.Add(fortress);
            }
        }
        return retList;
    }
    /// <summary>
    /// Fields are read by array index, so index 0 to 10 must follow the server's layout: owner sid,
    /// pos, alliance id, nick and name, then occupant alliance id, nick, name and uid, then
    /// reinforce slot and troop counts.
    /// </summary>
    static FortressBasic ParseFortressBasic(JSONObject json)
    {
        FortressBasic fortress = new FortressBasic
        {
            m_owner_sid = json[0].n1,
            m_owner_pos = json[1].n1,
            m_owner_aid = json[2].n1,
            m_owner_al_nick = json[3].str,
            m_owner_al_name = json[4].str,
            m_occupant_aid = json[5].n1,
            m_occupant_al_nick = json[6].str,
            m_occupant_al_name = json[7].str,
            m_occupant_uid = json[8].n1,
            m_reinforce_slot_num = json[9].l,
            m_reinforce_troop_num = json[10].l
        };
        return fortress;
    }

    /// <summary>
    /// Each JSON section is optional: a missing fortress_info or occupant block leaves those fields
    /// at their defaults, and the whole detail stays default if the top-level JSON is invalid.
    /// </summary>
    public static FortressDetail GetFortressDetail()
    {
        JSONObject fortressJson = UserData.GetFortressDetailInfo();
        FortressDetail detail = new FortressDetail();
        if (JSONObject.IsValid(fortressJson))
        {
            if (JSONObject.IsValid(fortressJson["fortress_info"]))
            {
                JSONObject dJson = fortressJson["fortress_info"];
                detail.m_owner_aid = dJson["aid"].n1;
                detail.m_owner_al_nick = dJson["al_nick"].str;
                detail.m_owner_al_name = dJson["al_name"].str;
                detail.m_owner_sid = dJson["sid"].n1;
                detail.m_owner_pos = dJson["pos"].n1;
                detail.m_owner_al_gift_lv = dJson["al_gift_lv"].n1;
            }
            if (JSONObject.IsValid(fortressJson["occupant"]))
            {
                JSONObject aJson = fortressJson["occupant"];
                detail.m_occupant_aid = aJson["aid"].n1;
                detail.m_occupant_al_nick = aJson["al_nick"].str;
                detail.m_occupant_al_name = aJson["al_name"].str;
                detail.m_occupant_uname = aJson["uname"].str;
                detail.m_occupant_uid = aJson["uid"].n1;
                detail.m_occupant_kid = aJson["ksid"].n1;
                detail.m_occupant_sid = aJson["sid"].n1;
                detail.m_occupant_pos = aJson["pos"].n1;
                // The occupant's avatar index selects the large alliance-flag icon, so only the
                // resulting icon name is stored.
                int avatar_index = aJson["avatar"].n1;
                detail.m_occupant_al_icon_name = DataUtil.GetIconName(ICON_TYPE.ALLIANCE_FLAG_BIG, avatar_index);
                detail.m_occupy_endtime = aJson["occupy_endtime"].l;
            }
            detail.m_ancient_jewel_num = fortressJson["magic_crystal"].l;
            detail.m_ancient_jewel_produce_rate = fortressJson["magic_crystal_rate"].l;
            detail.m_ancient_jewel_update_time = fortressJson["magic_crystal_time"].l;

        }
        // Runs even when the JSON was invalid, in which case it is called with the default owner
        // aid and sid.
        detail.m_station_troop = ManorModel.GetStationTroop(MapTileBase.TYPE.FORTRESS, detail.m_owner_aid, detail.m_owner_sid, true);


        return detail;
    }

    /// <summary>
    /// Each call rebuilds the full fortress detail, including station troops, before copying parts
    /// of it into the tile data.
    /// </summary>
    public static ManorTileNeedData GetFortressTileNeedData()
    {
        ManorTileNeedData commandCenter = new ManorTileNeedData();
        FortressDetail detail = GetFortressDetail();
        commandCenter.m_type = MapTileBase.TYPE.FORTRESS;
        commandCenter.m_manor_name = "fortress";
        // The tile's owner is the occupant's user id, not the alliance that built the fortress.
        commandCenter.m_owner_data = new ManorOwnerData { m_id = detail.m_occupant_uid };
        commandCenter.m_al_brief = GetManorAlliance(detail);
        commandCenter.m_player_coord = Util.IntToCoord(commandCenter.m_owner_data.m_city_pos);
        commandCenter.m_station_troop = detail.m_station_troop;

        return commandCenter;
    }


    /// <summary>
    /// Uses the occupant's alliance fields, so the brief describes whoever holds the fortress
    /// rather than its owner.
    /// </summary>
    public static AllianceBrief GetManorAlliance(FortressDetail fortress)
    {
        return new AllianceBrief
        {
            m_id = fortress.m_occupant_aid,
            m_nick_name = fortress.m_occupant_al_nick,
            m_name = fortress.m_occupant_al_name
        };
    }

    /// <summary>
    /// On a config load failure, an empty CheckRequirement is returned after the error is logged.
    /// </summary>
    public static CheckRequirement GetBuildFortressRequirement()
    {
        CheckRequirement check_require = new CheckRequirement();
        GameBaseData.Fortress fortress_data = new GameBaseData.Fortress();
        if (GameData.TryGetFortress(ref fortress_data))
        {
            check_require = DataUtil.ParseRequireList(fortress_data.requirement_list);
        }
        else
        {
            UnityEngine.Debug.LogError("game_fortress loading error");
        }
        return check_require;
    }
    /// <summary>
    /// Slot limit comes from position 2 of the config's basic array; returns 0 if the config cannot
    /// be loaded.
    /// </summary>
    public static int GetFortressReinforceTroopSlotLimit()
    {
        int reinforce_num = 0;
        GameBaseData.Fortress fortress_data = new GameBaseData.Fortress();
        if (GameData.TryGetFortress(ref fortress_data))
        {
            reinforce_num = fortress_data.basic[2];
        }
        else
        {
            UnityEngine.Debug.LogError("game_fortress loading error");
        }
        return reinforce_num;

    }
    /// <summary>
    /// Troop limit comes from position 1 of the basic array, with 0 on load failure.
    /// </summary>
    public static int GetFortressReinforceTroopNumLimit()
    {
        int reinforce_num = 0;
        GameBaseData.Fortress fortress_data = new GameBaseData.Fortress();
        if (GameData.TryGetFortress(ref fortress_data))
        {
            reinforce_num = fortress_data.basic[1];
        }
        else
        {
            UnityEngine.Debug.LogError("game_fortress loading error");
        }
        return reinforce_num;
    }
    /// <summary>
    /// Looks in the incremental table first, so a newer entry for the position takes precedence
    /// over the full table. The alliance id is the first element of the entry, and 0 is returned
    /// when neither table has the position.
    /// </summary>
    public static int GetAllianceIdByFortressPos(int pos)
    {
        DataTable tbl = DataManager.GetTable("svr_fortress_pos_list_inc");
        if (tbl != null && JSONObject.IsValid(tbl.m_data) && tbl.m_data.HasField(pos.ToString()))
        {
            JSONObject fortressJsonObj = tbl.m_data[pos.ToString()];
            int aid = fortressJsonObj[0].n1;
            return aid;
        }
        tbl = DataManager.GetTable("svr_fortress_pos_list");
        if (tbl != null && JSONObject.IsValid(tbl.m_data) && tbl.m_data.HasField(pos.ToString()))
        {
            JSONObject fortressJsonObj = tbl.m_data[pos.ToString()];
            int aid = fortressJsonObj[0].n1;
            return aid;
        }
        return 0;
    }

    /// <summary>
    /// Minimum crystal count from position 7 of the basic array, with 0 on load failure.
    /// </summary>
    public static long GetFortressMagicCrystalMinNum()
    {
        long fortress_magic_crystal_min_num = 0;
        GameBaseData.Fortress fortress_data = new GameBaseData.Fortress();
        if (GameData.TryGetFortress(ref fortress_data))
        {
            fortress_magic_crystal_min_num = fortress_data.basic[7];
        }
        else
        {
            UnityEngine.Debug.LogError("game_fortress loading error");
        }
        return fortress_magic_crystal_min_num;
    }
    /// <summary>
    /// Maximum rounds from position 8 of the basic array, with 0 on load failure.
    /// </summary>
    public static int GetFortressMaxRounds()
    {
        int fortress_max_rounds = 0;
        GameBaseData.Fortress fortress_data = new GameBaseData.Fortress();
        if (GameData.TryGetFortress(ref fortress_data))
        {
            fortress_max_rounds = fortress_data.basic[8];
        }
        else
        {
            UnityEngine.Debug.LogError("game_fortress loading error");
        }
        return fortress_max_rounds;
    }
    /// <summary>
    /// The occupied-fortress JSON is keyed by alliance id as a string; an absent key returns a
    /// default FortressBasic instead of null.
    /// </summary>
    public static FortressBasic GetFortressBasicByAllianceId(int alliance_id)
    {
        JSONObject occuJson = UserData.GetOccupiedFortressInfo();
        if (JSONObject.IsValid(occuJson))
        {
            if (JSONObject.IsValid(occuJson[alliance_id.ToString()]))
            {

                FortressBasic basic = ParseFortressBasic(occuJson[alliance_id.ToString()]);

                return basic;
            }

        }
        return new FortressBasic();

    }
    /// <summary>
    /// True only when the cached occupied-fortress JSON has an entry under the player's own
    /// alliance id.
    /// </summary>
    public static bool HasBuiltFortress()
    {
        bool has_build = false;
        JSONObject occuJson = UserData.GetOccupiedFortressInfo();
        int self_aid = UserData.GetAllianceId();
        if (JSONObject.IsValid(occuJson))
        {
            if (JSONObject.IsValid(occuJson[self_aid.ToString()]))
            {
                has_build = true; ;
            }
        }
        return has_build;
    }
    public static string GetFortressName(string al_nick)
    {
        // Fills a localized label with the alliance nickname.
        string fortress_base = DocmData.GetEscLabel(38532, al_nick);
        return fortress_base;
    }
    /// <summary>
    /// Participation is decided only by whether the alliance id is a key in the event's alliance
    /// dictionary.
    /// </summary>
    public static bool IsAvaPaticipate(int alliance_id)
    {
        bool is_ava_paticipated = false;
        Dictionary<int, AvaPaticipateAlliance> ava_alliance_dict = ThemeEventModel.GetAvaAllianceDict();
        if (ava_alliance_dict.ContainsKey(alliance_id))
        {
            is_ava_paticipated = true;
        }
        return is_ava_paticipated;

    }
    /// <summary>
    /// All three config thresholds must be reached. For example, with condition [20, 500000, 3] and
    /// an alliance of 25 members, force 600000 and gift level 2, the gift-level check fails and the
    /// result is false. A config load failure also returns false.
    /// </summary>
    public static bool IsBuildFortressContidionMeet()
    {

        bool is_meet = false;
        GameBaseData.Fortress fortress_data = new GameBaseData.Fortress();
        if (GameData.TryGetFortress(ref fortress_data))
        {
            int gift_multiple = fortress_data.condition[0];
            int gift_num = fortress_data.condition[1];
            int gift_level = fortress_data.condition[2];
            AllianceDetail allianceDetail = AllianceModel.GetSelfAlliance();
            if (allianceDetail.m_member_num >= gift_multiple && allianceDetail.m_force >= gift_num && allianceDetail.m_gift_level >= gift_level)
            {
                is_meet = true;
            }
        }
        else
        {
            UnityEngine.Debug.LogError("game_fortress loading error");
        }
        return is_meet;
    }


    /// <summary>
    /// The loop does not stop at the first match, so if the alliance appears in several war_time
    /// entries, the last one's begin and end times win. With no match, both times keep their
    /// defaults.
    /// </summary>
    public static FortressPeaceTime GetFortressPeaceTime(int alliance_id)
    {
        FortressPeaceTime peace_time = new FortressPeaceTime();
        JSONObject json = UserData.GetFortressStat();
        if (JSONObject.IsValid(json))
        {
            JSONObject timesJson = json["war_time"];
            if (JSONObject.IsValid(timesJson))
            {
                for (int i = 0; i < timesJson.list_count; i++)
                {
                    JSONObject a_time_json = timesJson[i];
                    JSONObject aidJson = a_time_json["aid_list"];
                    if (JSONObject.IsValid(aidJson))
                    {
                        for (int j = 0; j < aidJson.list_count; j++)
                        {
                            int cur_aid = aidJson[j].n1;
                            if (cur_aid == alliance_id)
                            {
                                peace_time.m_begin_time = a_time_json["btime"].l;
                                peace_time.m_end_time = a_time_json["etime"].l;
                            }
                        }
                    }
                }
            }

        }
        return peace_time;
    }

    /// <summary>
    /// Each config buff is a triple read as id, value, type, in that order. An unknown gift level
    /// yields an empty list.
    /// </summary>
    public static List<BuffReward> GetFortressBuffListByGiftLv(int al_gift_lv)
    {
        List<BuffReward> buff_reward_list = new List<BuffReward>();
        GameBaseData.Fortress fortress_data = new GameBaseData.Fortress();
        if (GameData.TryGetFortress(ref fortress_data))
        {
            if (fortress_data.buff_dict.ContainsKey(al_gift_lv))
            {
                List<GameBaseData.Buff> cur_buff_list = fortress_data.buff_dict[al_gift_lv].list;
                for (int i = 0; i < cur_buff_list.Count; ++i)
                {
                    GameBaseData.Buff cur_buff_data = cur_buff_list[i];
                    BuffReward reward_buff = new BuffReward();
                    reward_buff.m_id = cur_buff_data.list[0];
                    reward_buff.m_val = cur_buff_data.list[1];
                    reward_buff.m_type = cur_buff_data.list[2];
                    DocmBaseData.BuffInfo buffInfo = new DocmBaseData.BuffInfo();
                    if (DocmData.TryBuffInfoById(reward_buff.m_id, ref buffInfo))
                    {
                        reward_buff.m_name = buffInfo.name;
                    }
                    else
                    {
                        // If no localized buff info exists, the id itself is shown as the name.
                        reward_buff.m_name = reward_buff.m_id.ToString();
                    }
                    reward_buff.m_icon_name = DataUtil.GetIconName(ICON_TYPE.BUFF_SMALL_ICON, reward_buff.m_id);
                    buff_reward_list.Add(reward_buff);
                }
            }
        }
        return buff_reward_list;
    }
    /// <summary>
    /// Falls back to the fortress's station troops when the action model has no valid action for
    /// this id. The first troop with a matching action id supplies the action; if none match, the
    /// invalid action is returned as-is.
    /// </summary>
    public static ActionDetail GetFortressReinforceAction(long action_id)
    {
        ActionDetail action = ActionModel.GetActionDetail(action_id, 4);
        if (action.m_action_id == ActionDetail.INVALID_ACTION_ID)
        {
            FortressDetail fortressDetail = GetFortressDetail();
            for (int i = 0, max = fortressDetail.m_station_troop.m_detail_troop_list.Count; i < max; ++i)
            {
                if (fortressDetail.m_station_troop.m_detail_troop_list[i].m_action_id == action_id)
                {
                    action = fortressDetail.m_station_troop.m_detail_troop_list[i].m_action;
                    break;
                }
            }
        }
        return action;
    }
    /// <summary>
    /// The fallback ignores action_id and returns the dragon owner's action from the current
    /// fortress detail.
    /// </summary>
    public static ActionDetail GetFortressAssignAction(long action_id)
    {
        ActionDetail action = ActionModel.GetActionDetail(action_id, 4);
        if (action.m_action_id == ActionDetail.INVALID_ACTION_ID)
        {
            FortressDetail fortressDetail = GetFortressDetail();
            action = fortressDetail.m_station_troop.m_dragon_owner.m_action;
        }
        return action;
    }

    /// <summary>
    /// Server parameters are named key0, key1 and so on, so each argument must go under the key the
    /// endpoint expects.
    /// </summary>
    public static MdNetParam RequestFortressDetailInfo(int pos, int sid)
    {
        MdNetParam param = new MdNetParam(Const.s_server_url, "get_fortress_info");
        param.AddParam("key0", pos);
        param.AddParam("key1", sid);
        return param;
    }
    public static MdNetParam RequestBuildFortress(int cost_type, int pos)
    {
        MdNetParam param = new MdNetParam(Const.s_server_url, "unlock_al_fortress");
        param.AddParam("key0", cost_type);
        // The move-cost buff id is sent alongside the cost type for unlocking as well as for
        // relocation.
        param.AddParam("key1", (int)buff.Buffs.CK_FORTRESS_MOVE_COST_V);
        param.AddParam("key2", pos);
        return param;
    }
    /// <summary>
    /// Prepare and final relocation send identical parameters and differ only in the endpoint name.
    /// </summary>
    public static MdNetParam RequestRelocateFortressPrepare(int cost_type, int old_pos, int new_pos)
    {
        MdNetParam param = new MdNetParam(Const.s_server_url, "relocate_al_fortress_prepare");
        param.AddParam("key0", cost_type);
        param.AddParam("key1", (int)buff.Buffs.CK_FORTRESS_MOVE_COST_V);
        param.AddParam("key2", old_pos);
        param.AddParam("key3", new_pos);
        return param;
    }
    public static MdNetParam RequestRelocateFortress(int cost_type, int old_pos, int new_pos)
    {
        MdNetParam param = new MdNetParam(Const.s_server_url, "relocate_al_fortress");
        param.AddParam("key0", cost_type);
        param.AddParam("key1", (int)buff.Buffs.CK_FORTRESS_MOVE_COST_V);
        param.AddParam("key2", old_pos);
        param.AddParam("key3", new_pos);
        return param;
    }
    public static MdNetParam RequestRecycleFortress(int aid)
    {
        MdNetParam param = new MdNetParam(Const.s_server_url, "op_recovery_fortress");
        param.AddParam("key0", aid);
        return param;
    }
    public static MdNetParam RequestRecallReinforce(long action_id)
    {
        MdNetParam param = new MdNetParam(Const.s_server_url, "fortress_recall_reinforce");
        param.AddParam("key0", action_id);
        return param;
    }
    public static MdNetParam RequestRecallDragon(long action_id)
    {
        MdNetParam param = new MdNetParam(Const.s_server_url, "fortress_recall_knight_dragon");
        param.AddParam("key0", action_id);
        return param;
    }
    public static MdNetParam RequestRecallAllTroop(int sid, int fortress_pos)
    {
        MdNetParam param = new MdNetParam(Const.s_server_url, "fortress_dismiss_all");
        param.AddParam("key0", sid);
        param.AddParam("key1", fortress_pos);
        MapTileBase tile = MapModel.GetTile(fortress_pos);
        // Always sends the fortress tile type, whatever tile is found at that position.
        param.AddParam("key2", MapTileBase.TYPE.FORTRESS);
        return param;
    }

}
