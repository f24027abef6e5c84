/*
 * Reads the player's dragon state out of cached server JSON and static game tables, and builds the
 * network parameters for dragon actions. Readers pull from UserData JSON or DataManager tables and
 * turn it into DragonBrief, DragonDetail and DragonEquip values. Level and experience helpers
 * compare total experience with the cumulative thresholds in GameData's dragon experience table,
 * capped by the DRAGON_LEVEL_LIMIT buff total. The Request methods only build an MdNetParam and
 * return it for the caller to send. GetSelfDragonDetail caches its result in a static field, and
 * RequestPayRansom reads that cache, so the detail has to be fetched before a ransom request is
 * built.
 */
using UnityEngine;
using System.Collections.Generic;
using static GameBaseData;
using DWORD = System.UInt32;

/// <summary>
/// Every member is static, so the cached fields below are shared by all callers.
/// </summary>
public class DragonModel
{
    /// <summary>
    /// The option of RequestDragonSuicide that uses (or, while one is active, cancels) a kill
    /// potion the player owns: nothing is paid.
    /// </summary>
    public const int POTION_OPT_TYPE_USE = 0;
    /// <summary>
    /// Sequence number of the svr_player table that was last parsed into m_dragon_detail. It starts
    /// at 0, so the first table with a positive sequence number triggers a parse.
    /// </summary>
    static long m_user_update_seq = 0;
    /// <summary>
    /// Cached result of GetSelfDragonDetail. It keeps its default value until a svr_player table
    /// that contains a "dragon" field has been parsed, and RequestPayRansom reads its captor data.
    /// </summary>
    static DragonDetail m_dragon_detail;
    public static string	m_dragon_item_name = "hero_img";
    public static string	m_dragon_item_path = "animation/hero/";
    /// <summary>
    /// Backing field for the UpgradeShowing property.
    /// </summary>
    static bool m_upgrade_showing = false;

    /// <summary>
    /// Each call attaches another DragonUpgradeTipHelper component to the shared manager object, so
    /// a single call at startup gives a single helper.
    /// </summary>
    public static void Init()
    {
        GameObject manager = Manager.GetManagerObj();
        manager.AddComponent<DragonUpgradeTipHelper>();
    }

    /// <summary>
    /// Only the target level is sent, as key0. The parameter is returned unsent.
    /// </summary>
    public static MdNetParam RequestCollectLevelUpReward(int target_lv)
    {
        MdNetParam param = new MdNetParam(Const.s_server_url, "dragon_level_up_multiple");
		param.AddParam("key0", target_lv);
        return param;
    }

    /// <summary>
    /// Builds a brief from the given values with no lookup. The small icon name comes from the skin
    /// id, and the big icon name comes from the icon id.
    /// </summary>
    public static DragonBrief GetDragonBrief(string name, int icon_id, int level, int skin_id)
    {
        DragonBrief brief = new DragonBrief();
        brief.m_name = name;
        brief.m_level = level;
        brief.m_skin_id = skin_id;
        brief.m_icon_id = icon_id;
        brief.m_icon_name = DataUtil.GetIconName(ICON_TYPE.DRAGON_SMALL,brief.m_skin_id);
        brief.m_icon_big = DataUtil.GetIconName(ICON_TYPE.DRAGON, brief.m_icon_id);
        return brief;
    }

    /// <summary>
    /// When UserData holds no dragon JSON, this returns a brief whose fields all keep their
    /// defaults. Otherwise it maps the fields the same way GetDragonBrief does: avatar gives the
    /// big icon and dragon_image gives the small one.
    /// </summary>
    public static DragonBrief GetSelfDragonBrief()
    {
        DragonBrief brief = new DragonBrief();
        JSONObject json = UserData.GetDragonJson();
        if (json == null)
        {
            return brief;
        }
        
        brief.m_name = json["name"].str;
        brief.m_icon_id = json["avatar"].n1;
        brief.m_skin_id = json["dragon_image"].n1;
        brief.m_icon_name = DataUtil.GetIconName(ICON_TYPE.DRAGON_SMALL, brief.m_skin_id);
        brief.m_icon_big = DataUtil.GetIconName(ICON_TYPE.DRAGON, brief.m_icon_id);
        brief.m_level = (int)(json["lv"].l);
        return brief;
    }

    /// <summary>
    /// Re-parses only when the svr_player table is newer than the last parse. For example, with 5
    /// cached, a table at sequence 5 returns the cache and a table at 6 parses again. A missing
    /// table, or a table without a "dragon" field, returns whatever is cached, possibly the
    /// default.
    /// </summary>
    public static DragonDetail GetSelfDragonDetail()
    {
        DataTable table = DataManager.GetTable("svr_player");
        if (table == null || m_user_update_seq >= table.m_seq_num)
        {
            return m_dragon_detail;
        }
        if (!table.m_data.HasField("dragon"))
        {
            return m_dragon_detail;
        }
        m_dragon_detail = ParseDragonDetail(table.m_data["dragon"]);
        // The uid lives at the root of the player table, not inside the dragon object.
        m_dragon_detail.m_user_id = (int)(table.m_data["uid"].l);
        // The sequence number advances only after a successful parse, so a table that lacked
        // "dragon" is checked again on the next call.
        m_user_update_seq = table.m_seq_num;
        return m_dragon_detail;
    }

    public static bool SelfDragonHasCapture()
    {
        bool capture = false;
        int dragon_status = GetSelfDragonStatus();
        // Status 3 and above counts as captured; ParseDragonDetail reads capture info for statuses
        // 3, 4 and 5.
        if (dragon_status >= 3) { capture = true; }
        return capture;
    }

    /// <summary>
    /// Equipment is blocked only when the dragon is dead or captured and the item is one it is
    /// wearing. An item that is not worn can always be operated.
    /// </summary>
    public static bool EquipmentCanOperate(long equip_id)
    {
        if (SelfDragonHasDead() || SelfDragonHasCapture())
        {
            if (EquipmentIsPutOnDragon(equip_id)) { return false; }
        }
        return true;
    }
    /// <summary>
    /// Status 2 is the only value treated as dead. Like the status helpers below, this reads the
    /// status fresh from UserData each time.
    /// </summary>
    public static bool SelfDragonHasDead()
    {
        bool dead = false;
        int dragon_status = GetSelfDragonStatus();
        if(dragon_status == 2) { dead = true; }
        return dead;
    }
    /// <summary>
    /// A missing or invalid dragon JSON yields status 0, so this also returns true when there is no
    /// dragon data.
    /// </summary>
    public static bool SelfDragonStatusIsNormal()
    {
        bool normal = false;
        int dragon_status = GetSelfDragonStatus();
        if (dragon_status == 0) { normal = true; }
        return normal;
    }
    public static bool SelfDragonStatusIsMarching()
    {
        bool marching = false;
        int dragon_status = GetSelfDragonStatus();
        if (dragon_status == 1) { marching = true; }
        return marching;
    }
    
    /// <summary>
    /// Uses only the first entry of svr_player_info_list. When the table is missing or empty, a
    /// default DragonDetail is returned with no user id set.
    /// </summary>
    public static DragonDetail GetOhterDragonDetail()
    {
        DataTable table = DataManager.GetTable("svr_player_info_list");
        DragonDetail detail = new DragonDetail();
        if (table != null)
        {
            JSONObject json = table.m_data;
            if (json.list_count > 0)
            {
                detail = ParseDragonDetail(json[0]["dragon"]);
                detail.m_user_id = (int)(json[0]["uid"].l);
            }
        }
        return detail;
    }

    /// <summary>
    /// Converts a dragon JSON object into a DragonDetail. It works out level progress against the
    /// level cap, reads capture info for statuses 3 to 5, and resolves the marching target through
    /// ActionModel.
    /// </summary>
    static DragonDetail ParseDragonDetail(JSONObject json)
    {
        DragonDetail detail = new DragonDetail();

        detail.m_name = json["name"].str;
        detail.m_level = (int)json["lv"].l;
        // The level cap is the total of the DRAGON_LEVEL_LIMIT buff, the same cap that CanLevelUp
        // and GetAvailableMaxLevel use.
        detail.m_top_level = BuffModel.GetTotalBuff((int)BUFF_TYPE.DRAGON_LEVEL_LIMIT, true);
        detail.m_exp = json["exp"].l;
        if (detail.m_level == 0) { Debuger.LogError("GetSelfHeroDetail: error hero level"); }
        else if (detail.m_level < detail.m_top_level)
        {
            // Table thresholds are cumulative. With threshold 1000 at level 3, 1600 at level 4 and
            // exp 1300, the next level needs 600 and the current progress is 300.
            detail.m_next_level_exp = GetDragonLevelExp(detail.m_level + 1) - GetDragonLevelExp(detail.m_level);
            detail.m_cur_level_exp = detail.m_exp - GetDragonLevelExp(detail.m_level);
        }
        else
        {
            // At or above the cap, both values are set to the current level's cumulative
            // threshold, so progress reads as full.
            detail.m_next_level_exp = GetDragonLevelExp(detail.m_level);
            detail.m_cur_level_exp = detail.m_next_level_exp;
        }
        detail.m_icon_id = json["avatar"].n1;
        detail.m_skin_id = json["dragon_image"].n1;
        detail.m_icon_name = DataUtil.GetIconName(ICON_TYPE.DRAGON_SMALL, detail.m_skin_id);
        detail.m_icon_big = DataUtil.GetIconName(ICON_TYPE.DRAGON, detail.m_icon_id);
        detail.m_status = (int)json["status"].l;
        detail.m_equip_json = json["equip"];
        // Capture info is read only in statuses 3, 4 and 5, and only if the object is present,
        // valid and non-empty; otherwise the captor brief keeps its defaults.
        if (detail.m_status == 3 || detail.m_status == 4 || detail.m_status == 5)
        {
            if (json.HasField("capture_info") && JSONObject.IsValid(json["capture_info"]) && json["capture_info"].list_count > 0)
            {

                detail.m_hero_captor_brief.m_uid = json["capture_info"]["uid"].l;
                detail.m_hero_captor_brief.m_alliance_nickname = json["capture_info"]["al_nick"].str;  
                detail.m_hero_captor_brief.m_playr_name = json["capture_info"]["uname"].str;
                detail.m_hero_captor_brief.m_join_time = (long)json["capture_info"]["join_time"].l;
                detail.m_hero_captor_brief.m_can_kill_time = (long)json["capture_info"]["can_kill_time"].l;
                detail.m_hero_captor_brief.m_auto_release_time = (long)json["capture_info"]["auto_release_time"].l;
                detail.m_hero_captor_brief.m_pos_id = (int)json["capture_info"]["pos"].l;
                // A missing sid falls back to the player's own server id; ksid below falls back to
                // the player's kingdom id in the same way.
                if (json["capture_info"].HasField("sid"))
                {
                    detail.m_hero_captor_brief.m_sid = (int)json["capture_info"]["sid"].l;
                }
                else {
                    detail.m_hero_captor_brief.m_sid = UserData.GetServerId();
                }
                // The flag is inverted: a server value of 0 sets m_can_kill to true, and any other
                // value sets it to false.
                detail.m_hero_captor_brief.m_can_kill = ((int)json["capture_info"]["can_kill"].l == 0);
                // In status 5 with killing not allowed, can_kill_time is overwritten with
                // join_time.
                if (detail.m_status == 5 && !detail.m_hero_captor_brief.m_can_kill)
                {
                    detail.m_hero_captor_brief.m_can_kill_time = detail.m_hero_captor_brief.m_join_time;
                }
                if (json["capture_info"].HasField("ksid"))
                {
                    detail.m_hero_captor_brief.m_ksid = (int)json["capture_info"]["ksid"].l;
                }
                else
                {
                    detail.m_hero_captor_brief.m_ksid = UserData.GetKindomId();
                }
                // Ransom is set only when the server sends it; otherwise it keeps its default.
                if (json["capture_info"].HasField("ransom"))
                {
                    detail.m_hero_captor_brief.m_ransom = (int)json["capture_info"]["ransom"].l;
                }
                if (json["capture_info"].HasField("capturer_avatar")){
                    int icon_id = json["capture_info"]["capturer_avatar"].n1;
                    detail.m_hero_captor_brief.m_captor_avatar = DataUtil.GetIconName(ICON_TYPE.PLAYER, icon_id);
                }
            }
        }
        #region TargetInfo
        // The target comes from the dragon's current action id, read as a marching action, and its
        // coordinate is turned into a position id.
        long dragon_action = json["action_id"].l;
        ActionDetail detail_marching = ActionModel.GetActionDetail(dragon_action, ActionType.ACTION_MARCHING_BASE);
        detail.m_target_pos_id = CityModel.CoordToId(detail_marching.m_target_crood);
        detail.m_target_sid = detail_marching.m_target_sid;
        #endregion
        return detail;
    }

    /// <summary>
    /// The dragon is weak when the energy ratio is at or below the configured factor, which is
    /// stored in units of 1/10000. For example, 2000 gives 0.2, and max 500 with current 100 gives
    /// 0.2, which is not above 0.2, so the result is true. A factor of 0 or less falls back to 0.2.
    /// No dragon JSON returns false.
    /// </summary>
    public static bool IsSelfDragonWeak()
    {
        JSONObject json = UserData.GetDragonJson();
        if(json == null)
        {
            return false;
        }
        int   max_em = UserData.GetHeroMaxEnergy();
        int   cur_em = UserData.GetHeroEnergy();
        float base_factor = GameData.GetBasicFactor((int)GAME_BASIC_FACTOR.DRAGON_WEAK_BLOOD_PERCENT) / 10000.0f;

        if (base_factor <= 0f) base_factor = 0.2f;
        // With max energy 0, a positive current value gives infinity, which returns false, while
        // 0/0 gives NaN, which fails the comparison and returns true.
        if (((float)cur_em / (float)max_em) > base_factor) return false;
        return true;
    }


    /// <summary>
    /// Returns 0 when the dragon JSON is invalid or has no status, so callers see the same value as
    /// the normal state.
    /// </summary>
    public static int GetSelfDragonStatus()
    {
        JSONObject json = UserData.GetDragonJson();
        if (JSONObject.IsValid(json) && json.HasField("status"))
        {
            return (int)(json["status"].l);
        }
        return 0;
    }

    /// <summary>
    /// Reads the server-wide flag svr_has_dragon. Only the value 1 counts, and a missing field
    /// gives false.
    /// </summary>
    public static bool IsSvrDragonUnlock()
    {
        JSONObject player_json = UserData.GetPlayerJson();
        
        if (JSONObject.IsValid(player_json) && player_json.HasField("svr_has_dragon"))
        {
            return ((int)player_json["svr_has_dragon"].l == 1);
        }
        return false;
    }

    /// <summary>
    /// Reads the player's own has_dragon flag; only 1 counts as unlocked.
    /// </summary>
    public static bool IsSelfDragonUnlock()
    {
        JSONObject json = UserData.GetPlayerJson();
        
        if (JSONObject.IsValid(json) && json.HasField("has_dragon"))
        {
            return ((int)json["has_dragon"].l == 1);
        }
        return false;
    }

    /// <summary>
    /// Looks up the level-up quest keyed by the current level. It logs and returns null when that
    /// quest has no reward list.
    /// </summary>
    public static List<Reward> GetLevelUpReward()
    {
        int target_level = GetSelfDragonBrief().m_level;
        QuestDetail quest_detail = QuestModel.GetDragonLevelUpQuestDetail(target_level);
        if (quest_detail.m_reward_list == null)
        {
            Debuger.LogError("level up quest not exist: " + target_level);
            return null;
        }
        return quest_detail.m_reward_list ;

    }

    /// <summary>
    /// Sums the level-up quest rewards for every level from the current one up to target_level
    /// minus one, merging entries that share a reward id. For example, at current level 3 with
    /// target 5, quests 3 and 4 each give reward 100 counts of 2 and 3, and the result holds one
    /// entry of 5. A target at or below the current level returns an empty list, and any missing
    /// quest makes the whole result null.
    /// </summary>
    public static List<Reward> GetLevelUpToTargetLevelReward(int target_level)
    {
        int cur_level = GetSelfDragonBrief().m_level;
        List<Reward> result_list = new List<Reward>();
        Dictionary<long, Reward> reward_list_dict = new Dictionary<long, Reward>();
        for (int index = cur_level; index < target_level; index++)
        {
            QuestDetail quest_detail = QuestModel.GetDragonLevelUpQuestDetail(index);
            if (quest_detail.m_reward_list == null)
            {
                Debuger.LogError("level up quest not exist: " + index);
                return null;
            }
            List<Reward> reward_list = quest_detail.m_reward_list;
            foreach (Reward reward in reward_list)
            {
                if (reward_list_dict.ContainsKey(reward.m_id))
                {
                    // Removing the entry and adding it back stores the summed count under the same
                    // id.
                    Reward old_reward = reward_list_dict[reward.m_id];
                    reward_list_dict.Remove(reward.m_id);
                    old_reward.m_num += reward.m_num;
                    reward_list_dict.Add(reward.m_id, old_reward);
                }
                else
                {
                    reward_list_dict.Add(reward.m_id, reward);
                }
            }
        }
        foreach (KeyValuePair<long, Reward> pair in reward_list_dict)
        {
            Reward reward = pair.Value;
            result_list.Add(reward);
        }
        // Sorts by ascending reward id, so the order does not depend on dictionary enumeration.
        result_list.Sort((left, right) =>
        {
            return left.m_id.CompareTo(right.m_id);
        });
        return result_list;
    }

        public static List<DragonEquip> GetDragonEquipList(DragonDetail dragon_detail)
    {
        // Slot lock checks apply only when the detail belongs to the logged-in user.
        bool is_self = (dragon_detail.m_user_id == UserData.GetUserId())?  true : false;
        List<DragonEquip> equip_list = ParseDragonEquipList(dragon_detail.m_equip_json, is_self);
        return equip_list;
    }
    /// <summary>
    /// Scans every slot of the player's own equipment JSON for an e_id equal to the given id.
    /// </summary>
    public static bool EquipmentIsPutOnDragon(long svr_equip_id)
    {
        JSONObject equip_json = UserData.GetDragonEquipJson();
        for (int i = 0; i < equip_json.keys.Count; ++i)
        {
            JSONObject equip = equip_json[equip_json.keys[i]];
            if (equip.HasField("e_id") && (svr_equip_id == equip["e_id"].l))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Builds one entry for each of slots 1 to 7 from the player's own equipment JSON, so the list
    /// holds seven entries unless the JSON is null, in which case it is empty.
    /// </summary>
    public static List<DragonEquip> GetSelfDragonEquipList()
    {
        List<DragonEquip> equip_list = new List<DragonEquip>();
        JSONObject equip_json = UserData.GetDragonEquipJson();
        if(equip_json == null)
        {
            Debuger.LogError("equip_json null!");
            return equip_list;
        }
        // Slots are keyed by the strings "1" to "7" in the JSON.
        for (int index = 1; index < 8; ++index)
        {            
            DragonEquip equip = new DragonEquip();
            equip.m_equip_pos = GetDragonEquipPosInfo(equip_json, index);
            if (equip.m_equip_pos.m_status == 0)
            {
                equip.m_svr_equip = ParseDragonSvrEquipment(equip_json[index.ToString()], equip.m_equip_pos.m_svr_equip_id);
            }
            else
            {
                // Unworn slots get a placeholder with id -1 and empty lists, so GetDragonBuffList
                // can walk every slot's lists in the same way.
                equip.m_svr_equip = new DragonSvrEquipment();
                equip.m_svr_equip.m_svr_equip_id = -1;
                equip.m_svr_equip.m_buff_list = new List<EquipBuffBrief>();
                equip.m_svr_equip.m_mystery_buff_list = new List<EquipBuffBrief>();
                equip.m_svr_equip.m_crystal_list = new List<Matter>();
            }
            equip_list.Add(equip);
        }
        return equip_list;
    }
    /// <summary>
    /// Same slot walk as GetSelfDragonEquipList for any dragon's JSON. A null JSON yields seven
    /// placeholders, because GetDragonEquipPosInfo then reports every slot as status 1.
    /// </summary>
    public static List<DragonEquip> ParseDragonEquipList(JSONObject equip_json, bool is_self = true )
    {
        List<DragonEquip> equip_list = new List<DragonEquip>();
        for (int index = 1; index < 8; ++index)
        {
            DragonEquip equip = new DragonEquip();
            equip.m_equip_pos = GetDragonEquipPosInfo(equip_json, index, is_self);
            if (equip.m_equip_pos.m_status == 0)
            {
                equip.m_svr_equip = ParseDragonSvrEquipment(equip_json[index.ToString()], equip.m_equip_pos.m_svr_equip_id);
            }
            else
            {
                equip.m_svr_equip = new DragonSvrEquipment();
                equip.m_svr_equip.m_svr_equip_id = -1; 
                equip.m_svr_equip.m_buff_list = new List<EquipBuffBrief>();
                equip.m_svr_equip.m_mystery_buff_list = new List<EquipBuffBrief>();
                equip.m_svr_equip.m_crystal_list = new List<Matter>();
            }
            equip_list.Add(equip);
        }
        return equip_list;
    }

    /// <summary>
    /// Slot status is 0 when an item is worn, 1 when the slot is empty and 2 when it is locked.
    /// Worn slots also carry the item's e_id, and the others carry -1.
    /// </summary>
    public static DragonEquipPos GetDragonEquipPosInfo(JSONObject equip_json,int pos, bool is_self = true)
    {
        DragonEquipPos info = new DragonEquipPos();
        info.m_status = 1;
        info.m_pos = pos;
        if (equip_json == null)
        {
            Debug.LogError("dragon has no equip");
            return info;
        }
        // The unlock check takes a zero-based index, so slot 1 checks IsEquipPosUnlock(0). Because
        // it runs first, a locked slot of the player's own dragon reports 2 even if the JSON holds
        // an item there.
        if (is_self && !EquipmentModel.IsEquipPosUnlock(pos - 1))
        {
            info.m_status = 2;
            info.m_svr_equip_id = -1;
        }
        else if (equip_json.HasField(pos.ToString()))
        {
            info.m_status = 0;
            info.m_svr_equip_id = equip_json[pos.ToString()]["e_id"].l;
        }
        else
        {
            info.m_status = 1;
            info.m_svr_equip_id = -1;
        }
        return info;
    }

    /// <summary>
    /// Adds up buff totals by buff id from dragon skills, monster skills, equipment suit buffs,
    /// each item's buff and mystery buff lists, unlocked crystal suits and the current skin. Each
    /// id and total is then turned into a BuffReward through BuffInfoModel, and the list is sorted
    /// by display order. Values are truncated to int before they are added.
    /// </summary>
    public static List<BuffReward> GetDragonBuffList(List<DragonEquip> equip_list)
    {
        int equip_index = 0;
        int value_index = 0;
        Dictionary<int, int> dragon_buff_dict = new Dictionary<int, int>();
        List<BuffReward> buff_list = new List<BuffReward>();
       
        //获取所有英雄技能Buff   //获取所有魔物Buff
        JSONObject json_dragon_skill = UserData.GetDragonSkillJson();
        Dictionary<int, Skill> dragon_skill_dict = GameData.GetDragonSkillDict();

        int dragon_skill_level = 0;
        int skillVal = 0;
        int skill_id = 0;
        if(dragon_skill_dict != null && JSONObject.IsValid(json_dragon_skill))
        {
            foreach(KeyValuePair<int,Skill> pair in dragon_skill_dict)
            {
                skill_id = pair.Key;
                if(json_dragon_skill.HasField(skill_id.ToString()))
                {
                    // The stored value is used as the skill's level, and a skill absent from the
                    // JSON counts as 0.
                    skillVal = (int)json_dragon_skill[skill_id.ToString()].l;
                }
                else
                {
                    skillVal = 0;
                }

                Skill dragon_skill = dragon_skill_dict[skill_id];
                // The stored value minus one is passed as the level index, so an absent skill is
                // passed -1. buff_list is reassigned on each pass here and is reused later as the
                // result list.
                buff_list = DataUtil.ParseBuffRewardListByLevel(dragon_skill.b.b0, (int)(skillVal - 1));

                for (value_index = 0; value_index < buff_list.Count; ++value_index)
                {
                    BuffReward reward = buff_list[value_index];
                    if (dragon_buff_dict.ContainsKey(reward.m_id))
                    {
                        dragon_buff_dict[reward.m_id] += (int)reward.m_val;
                    }
                    else
                    {
                        dragon_buff_dict[reward.m_id] = (int)reward.m_val;
                    }
                }
            }
        }
        
        JSONObject json_monster_skill = UserData.GetMonsterSkillJson();
        Dictionary<int, Skill> dragon_monster_skill_dict = GameData.GetDragonSkillMonsterDict();
        
        int monster_skill_level = 0;
        int skill_val = 0;
        int monster_skill_id = 0;
        if(dragon_monster_skill_dict != null && JSONObject.IsValid(json_monster_skill))
        {
            foreach(KeyValuePair<int,Skill> pair in dragon_monster_skill_dict)
            {
                monster_skill_id = pair.Key;
                if(json_monster_skill.HasField(monster_skill_id.ToString()))
                {
                    skill_val = (int)json_monster_skill[monster_skill_id.ToString()].l;
                }
                else
                {
                    skill_val = 0;
                }

                Skill monster_skill = dragon_monster_skill_dict[monster_skill_id];
                // Monster skills follow the same level-minus-one lookup and summing as dragon
                // skills.
                buff_list = DataUtil.ParseBuffRewardListByLevel(monster_skill.b.b0, (int)(skill_val - 1));

                for (value_index = 0; value_index < buff_list.Count; ++value_index)
                {
                    BuffReward reward = buff_list[value_index];
                    if (dragon_buff_dict.ContainsKey(reward.m_id))
                    {
                        dragon_buff_dict[reward.m_id] += (int)reward.m_val;
                    }
                    else
                    {
                        dragon_buff_dict[reward.m_id] = (int)reward.m_val;
                    }
                }
            }
        }
        
        //获取装备stats Buff
        List<BuffReward> suite_buff_list = EquipmentModel.GetSvrEquipsTotalSuitBuff(equip_list);
        for (value_index = 0; value_index < suite_buff_list.Count; ++value_index)
        {
            BuffReward reward = suite_buff_list[value_index];
            if (dragon_buff_dict.ContainsKey(reward.m_id))
            {
                dragon_buff_dict[reward.m_id] += (int)reward.m_val;
            }
            else
            {
                dragon_buff_dict[reward.m_id] = (int)reward.m_val;
            }
        }

        for (equip_index = 0; equip_index < equip_list.Count; ++equip_index)
        {
            List<EquipBuffBrief> buff;
            // Equipment stats add m_min_num; ParseDragonSvrEquipment sets min and max to the same
            // value.
            buff = equip_list[equip_index].m_svr_equip.m_buff_list;
            for (value_index = 0; value_index < buff.Count; ++value_index)
            {
                EquipBuffBrief stat_rewards = buff[value_index];
                if (dragon_buff_dict.ContainsKey(stat_rewards.m_id))
                {
                    dragon_buff_dict[stat_rewards.m_id] += stat_rewards.m_min_num;
                }
                else
                {
                    dragon_buff_dict[stat_rewards.m_id] = stat_rewards.m_min_num;
                }
            }

            buff = equip_list[equip_index].m_svr_equip.m_mystery_buff_list;

            for (value_index = 0; value_index < buff.Count; ++value_index)
            {
                EquipBuffBrief stat_rewards = buff[value_index];
                if (dragon_buff_dict.ContainsKey(stat_rewards.m_id))
                {
                    dragon_buff_dict[stat_rewards.m_id] += stat_rewards.m_min_num;
                }
                else
                {
                    dragon_buff_dict[stat_rewards.m_id] = stat_rewards.m_min_num;
                }
            }

            //获取晶石套装BUFF
            CrystalSuit suit = CrystalSuitModel.GetCrystalSuitByCrystals(equip_list[equip_index].m_svr_equip.m_crystal_list);
            // A crystal suit adds its buffs only when one matches the slot's crystals and it is
            // not locked.
            if (suit != null && !suit.locked)
            {
                List<BuffReward> crystal_buff_list = suit.m_buff_list;
                foreach (BuffReward buff_reward in crystal_buff_list)
                {
                    if (dragon_buff_dict.ContainsKey(buff_reward.m_id))
                    {
                        dragon_buff_dict[buff_reward.m_id] += (int)buff_reward.m_val;
                    }
                    else
                    {
                        dragon_buff_dict[buff_reward.m_id] = (int)buff_reward.m_val;
                    }
                }
            }
        }
        //换皮buff
        DragonSkin skin = DragonSkinModel.GetCurrDragonSkin();
        List<BuffReward> skin_buff_list = skin.m_buff_list;
        for (int i = 0; i < skin_buff_list.Count;++i)
        {
            BuffReward stat_rewards = skin_buff_list[i];
            if (dragon_buff_dict.ContainsKey(stat_rewards.m_id))
            {
                dragon_buff_dict[stat_rewards.m_id] += (int)stat_rewards.m_val;
            }
            else
            {
                dragon_buff_dict[stat_rewards.m_id] = (int)stat_rewards.m_val;
            }
        }

        // Clears whatever the last skill parse left in buff_list so it can hold the final results.
        buff_list.Clear();

        foreach (KeyValuePair<int, int> pair in dragon_buff_dict)
        {
            BuffReward stat_rewards = BuffInfoModel.GetBuffRewardInfo(pair.Key, pair.Value);
            buff_list.Add(stat_rewards);
        }
        buff_list.Sort((BuffReward x, BuffReward y) =>
        {
            return x.m_display_order.CompareTo(y.m_display_order);
        });

        return buff_list;
    }

    /// <summary>
    /// Total cumulative experience, or 0 when there is no dragon JSON.
    /// </summary>
    public static long GetSelfDragonExp()
    {
        JSONObject json = UserData.GetDragonJson();
        if (json == null)
        {
            return 0;
        }
        return json["exp"].l;
    }

    /// <summary>
    /// Returns 0 when the dragon JSON is invalid.
    /// </summary>
    public static int GetDragonPlanId()
    {
        JSONObject json = UserData.GetDragonJson();
        if (!JSONObject.IsValid(json))
        {
            return 0;
        }
        return json["plan_id"].n1;
    }

    /// <summary>
    /// Returns level 0 when there is no dragon JSON, which CanLevelUp treats as unable to level.
    /// </summary>
    public static int GetSelfDragonLevel()
    {
        JSONObject json = UserData.GetDragonJson();
        if (json == null)
        {
            return 0;
        }
        
        return (int)json["lv"].l;
    }

    /// <summary>
    /// If total experience reaches the cap level's threshold, the dragon can level whenever it is
    /// below the cap. For example, with cap 10 and a threshold of 50000, exp 60000 at level 8 gives
    /// true, and at level 10 gives false. Otherwise the level must be between 1 and the cap minus
    /// one, with exp at least the next level's threshold.
    /// </summary>
    public static bool CanLevelUp()
    {
        long exp = GetSelfDragonExp();
        int cur_level = GetSelfDragonLevel();
        int top_dragon_lv = BuffModel.GetTotalBuff((int)BUFF_TYPE.DRAGON_LEVEL_LIMIT, true);
        if (exp >= GetDragonLevelExp(top_dragon_lv))
        {
            // at max level
            return (cur_level < top_dragon_lv);
        }
        else if (cur_level > 0 && cur_level < top_dragon_lv)
        {
            if (exp >= GetDragonLevelExp(cur_level + 1))
            {
                return true;
            }else{
                return false;
            }
        }
        return false;
    }

    /// <summary>
    /// Requires room for at least two levels under the cap and enough exp for level plus two. For
    /// example, at level 5 with cap 10 and a level 7 threshold of 9000, exp 9500 gives true. At the
    /// cap minus one this is always false, even with excess exp.
    /// </summary>
    public static bool CanLevelUpMoreTimes()
    {
        if (CanLevelUp())
        {
            long exp = GetSelfDragonExp();
            int curLevel = GetSelfDragonLevel();
            int topDragonLv = BuffModel.GetTotalBuff((int)BUFF_TYPE.DRAGON_LEVEL_LIMIT, true);
            if (curLevel <= topDragonLv - 2)
            {
                if (exp >= GetDragonLevelExp(curLevel + 2))
                {
                    return true;
                }else{
                    return false;
                }
            }
            return false;
        }
        return false;
    }

    /// <summary>
    /// Returns the highest level the current exp reaches. That is the current level when no
    /// level-up is possible, and the cap when exp covers the cap's threshold. Otherwise it steps up
    /// through the table. For example, at level 3 with thresholds 1000, 2000 and 3500 for levels 4
    /// to 6, exp 2500 steps to 5 and stops.
    /// </summary>
    public static int GetAvailableMaxLevel()
    {
        int curLevel = GetSelfDragonLevel();
        if (!CanLevelUp())
        {
            return curLevel;
        }


        long exp = GetSelfDragonExp();
        int topDragonLv = BuffModel.GetTotalBuff((int)BUFF_TYPE.DRAGON_LEVEL_LIMIT, true);
        if (exp >= GetDragonLevelExp(topDragonLv))
        {
            return topDragonLv;
        }
        else
        {
            int next_level = curLevel;
            // 计算最大等级
            while (CanLevelUpFromLvWithExp(next_level, exp))
            {
                ++next_level;
            }
            // The loop can pass the cap when table thresholds allow it, so the result is clamped
            // to the cap.
            next_level = (int)Util.Min(next_level, topDragonLv);
            return next_level;
        }
    }

    /// <summary>
    /// Returns false when level plus one is not in the table, which also ends
    /// GetAvailableMaxLevel's loop at the end of the table.
    /// </summary>
    static bool CanLevelUpFromLvWithExp(int level, long exp)
    {
        DragonExp next_level_data = new DragonExp();
        if (GameData.TryGetDragonExpById(level+ 1, ref next_level_data) ) 
        {
            if (exp >= next_level_data.a0)
            {
                return true;
            }
        }
        return false;
    }

    public static bool HasReachedMaxLevel()
    {
        int level = DragonModel.GetSelfDragonLevel();
        int maxLevel = BuffModel.GetTotalBuff((int)BUFF_TYPE.DRAGON_LEVEL_LIMIT, true);
        return level >= maxLevel;
    }

    /// <summary>
    /// Same decision as CanLevelUp with extra experience added, except that level 0 is not
    /// excluded: it compares against the level 1 threshold.
    /// </summary>
    public static bool CanLevelUpWithExp(int more_exp)
    {
        long exp = GetSelfDragonExp() + (long)more_exp;
        int cur_level = GetSelfDragonLevel();
        int top_dragon_lv = BuffModel.GetTotalBuff((int)BUFF_TYPE.DRAGON_LEVEL_LIMIT, true);
        if (exp >= GetDragonLevelExp(top_dragon_lv))
        {
            return (cur_level < top_dragon_lv);
        }
        else if (exp >= GetDragonLevelExp(cur_level + 1))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Walks the table in order and returns the index of the last entry whose threshold is at or
    /// below exp, so a list index is treated as a level. For thresholds 0, 100, 300 and 600, exp
    /// 350 gives 2. Exp below the first entry gives 0.
    /// </summary>
    public static int DragonExpToLevel(long exp)
    {
        int level = 0;
        List<DragonExp> exp_list = GameData.GetDragonExpList(); ;
        for (int i = 0, len = exp_list.Count; i < len; i++)
        {
            if (exp < exp_list[i].a0) break;
            level = i;
        }
        return level;
    }
    public static int GetDragonLevelByAddExp(long add_exp)
    {
        long exp = GetSelfDragonExp() + add_exp;
        return DragonExpToLevel(exp);
    }
    /// <summary>
    /// The last table entry's threshold is taken as the maximum cumulative experience.
    /// </summary>
    public static long GetMaxLevelDragonExp()
    {
        List<DragonExp> exp_list = GameData.GetDragonExpList();
        return exp_list[exp_list.Count - 1].a0;
    }

    public static long NeedExpToMaxLevel()
    {
        // Goes negative when the dragon's exp exceeds the last threshold.
        return GetMaxLevelDragonExp() - GetSelfDragonExp();
    }
    /// <summary>
    /// Skill points gained by reaching the next level, as the difference of the cumulative a1
    /// values. For example, a1 of 12 at level 5 and 15 at level 6 gives 3. int.MaxValue is returned
    /// when either row is missing.
    /// </summary>
    public static int GetNextLevelDragonSkillPoint(int level)
    {
        int result = int.MaxValue;
        DragonExp current_level_data = new DragonExp();
        DragonExp next_level_data = new DragonExp();
        if (!GameData.TryGetDragonExpById(level, ref current_level_data)) { return result; }
        if (!GameData.TryGetDragonExpById(level + 1, ref next_level_data)) { return result; }
        int current_level_skillpoint = current_level_data.a1;
        int next_level_skillpoint = next_level_data.a1;
        return (next_level_skillpoint - current_level_skillpoint); 
    }

    /// <summary>
    /// Same difference as GetNextLevelDragonSkillPoint, taken from the a2 column.
    /// </summary>
    public static int GetNextLevelMonsterSkillPoint(int level)
    {
        int result = int.MaxValue;
        DragonExp current_level_data = new DragonExp();
        DragonExp next_level_data = new DragonExp();
        if (!GameData.TryGetDragonExpById(level, ref current_level_data)) { return result; }
        if (!GameData.TryGetDragonExpById(level + 1, ref next_level_data)) { return result; }
        int current_level_skillpoint = current_level_data.a2;
        int next_level_skillpoint = next_level_data.a2;
        return (next_level_skillpoint - current_level_skillpoint); 
    }
    
    public static List<Item> GetDragonExpItemList(bool is_desc_order = false)
    {
        List<Item> result_list = ItemModel.GetItemsByFunction((int)ItemType.DRAGON_ADD_EXP, true, false,is_desc_order);
        return result_list;
    }

    public static List<Item> GetPlayerExpItemList(bool is_desc_order)
    {
        List<Item> add_exp_item_list = ItemModel.GetItemsByFunction((int)ItemType.PLAYER_ADD_EXP, true, false, is_desc_order);
        return add_exp_item_list;
    }

    /// <summary>
    /// Sends all four values in argument order as key0 to key3.
    /// </summary>
    public static MdNetParam RequestChangeDragonIcon(int new_icon_id, int type, int gem_cost, int item_id)
    {
        MdNetParam param = new MdNetParam(Const.s_server_url, "dragon_avatar_change");
        param.AddParam("key0", new_icon_id);
        param.AddParam("key1", type);
        param.AddParam("key2", gem_cost);
        param.AddParam("key3", item_id);
        return param;
    }

    /// <summary>
    /// key0 is the name, key1 the gem cost and key2 the item id.
    /// </summary>
    public static MdNetParam RequestChangeDragonName(string new_dragon_name,int type, int gem_cost, int item_id)
    {
        MdNetParam param = new MdNetParam(Const.s_server_url, "dragon_name_change");
        param.AddParam("key0", new_dragon_name);
        param.AddParam("key1", gem_cost);
        param.AddParam("key2", item_id);
        return param;
    }

    public static MdNetParam RequestResetDragonSkill(int type, int gem_cost, int item_id)
    {
        MdNetParam param = new MdNetParam(Const.s_server_url, "dragon_skill_reset");
        param.AddParam("key0", type);
        param.AddParam("key1", gem_cost);
        param.AddParam("key2", item_id);
        // The local svr_dragon_skill table is cleared when the request is built, before any
        // response comes back.
        DataManager.ClearLocalTableTotalList("svr_dragon_skill");
        return param;
    }

    public static MdNetParam RequestResetMonsterSkill(int type, int gem_cost, int item_id)
    {
        MdNetParam param = new MdNetParam(Const.s_server_url, "dragon_monster_skill_reset");
        param.AddParam("key0", type);
        param.AddParam("key1", gem_cost);
        param.AddParam("key2", item_id);
        // Clears the local svr_dragon_monster_skill table at build time, as the dragon skill reset
        // does.
        DataManager.ClearLocalTableTotalList("svr_dragon_monster_skill");

        return param;
    }

    /// <summary>
    /// Parses one worn item. Invalid JSON leaves the id at -1 with nothing else filled in. Valid
    /// JSON gets the given server id, the equipment's crystals, its buff and mystery buff lists,
    /// its game equipment entry and its level.
    /// </summary>
    public static DragonSvrEquipment ParseDragonSvrEquipment(JSONObject svr_equip,long svr_equip_id)
    {
        DragonSvrEquipment equip = new DragonSvrEquipment();
        equip.m_svr_equip_id = -1;
        if (JSONObject.IsValid(svr_equip))
        {
            equip.m_svr_equip_id = svr_equip_id;
            equip.m_id = (int)(svr_equip["id"].l);
            equip.m_end_time = svr_equip["end_time"].l;
            equip.m_crystal_list = new List<Matter>();
            // crystal is an array of ids, and each one is resolved to a Matter of the
            // dragon-equipment crystal type.
            for (int i = 0; i < svr_equip["crystal"].list_count; ++i)
            {
                int crystal_id = (int)svr_equip["crystal"][i].l;
                equip.m_crystal_list.Add(MatterModel.GetMatterById((int)MatterType.MatterDragonEquipCrystal, crystal_id));
            }
            equip.m_buff_list = new List<EquipBuffBrief>();
            JSONObject obj = svr_equip["buff"];
            BetterList<string> keys = obj.keys;
            // Each buff value is an array read as id, value and type; min and max both take the
            // value, and the time is fixed at 0.
            for (int i = 0; i < obj.keys_count; ++i)
            {
                JSONObject buff = obj[keys[i]];
                EquipBuffBrief brief = new EquipBuffBrief();
                brief.m_id = (int)(buff[0].l);
                brief.m_min_num = (int)(buff[1].l);
                brief.m_max_num = (int)(buff[1].l);
                brief.m_time = 0;
                brief.m_type = (int)(buff[2].l);
                brief.m_name = BuffInfoModel.GetBuffName(brief.m_id);
                equip.m_buff_list.Add(brief);
            }

            equip.m_mystery_buff_list = new List<EquipBuffBrief>();
            // Mystery buffs are read from the "mistery_buff" key with the same three-element
            // layout.
            obj = svr_equip["mistery_buff"];
            BetterList<string> keys2 = obj.keys;
            for (int i = 0; i < obj.keys_count; ++i)
            {
                JSONObject buff = obj[keys2[i]];
                EquipBuffBrief brief = new EquipBuffBrief();
                brief.m_id = (int)(buff[0].l);
                brief.m_min_num = (int)(buff[1].l);
                brief.m_max_num = (int)(buff[1].l);
                brief.m_time = 0;
                brief.m_type = (int)(buff[2].l);
                brief.m_name = BuffInfoModel.GetBuffName(brief.m_id);
                equip.m_mystery_buff_list.Add(brief);
            }
            equip.m_ge = EquipmentModel.GetGameEquipment(equip.m_id);
            equip.m_level = (int)(svr_equip["lv"].l);
        }
        return equip;
    }

    /// <summary>
    /// Static flag that other code sets; CheckDragonFighting is the only place shown that clears
    /// it.
    /// </summary>
    public static bool DragonFighting
    {
        get; set;
    }

    /// <summary>
    /// Clears DragonFighting only when it is set and the given item is a dragon experience item.
    /// </summary>
    public static void CheckDragonFighting(int item_id)
    {
        if (DragonFighting)
        {
            Item item = ItemModel.GetItemById(item_id);
            if (item.m_function_type == (int)ItemType.DRAGON_ADD_EXP)
            {
                DragonFighting = false;
            }
        }
    }

    /// <summary>
    /// Returns the cumulative threshold for a level, or long.MaxValue when the level is not in the
    /// table. That makes any "exp &gt;=" comparison against an unknown level false; for example,
    /// CanLevelUp's cap branch cannot fire if the cap is beyond the table.
    /// </summary>
    public static long GetDragonLevelExp(int dragon_level = 1)
    {
        long exp = long.MaxValue;
        DragonExp template = new DragonExp();
        if (GameData.TryGetDragonExpById(dragon_level, ref template) )
        {
            exp = template.a0;
        }
        return exp;
    }
    /// <summary>
    /// With no dragon config, the result keeps ACTION_REQUIRE_RESOURCE and an empty list. Otherwise
    /// it is replaced by the parse of the config's a9.r0 requirement alone.
    /// </summary>
    public static CheckRequirement GetDragonUnlockRequirement()
    {
        CheckRequirement require_result = new CheckRequirement();
        Dragon hero = new Dragon();
        require_result.m_check_result = DataUtil.ACTION_REQUIRE_RESOURCE;
        require_result.m_require_list = new List<Requirement>();
        if(GameData.TryGetDragon(ref hero))
        {
            require_result = DataUtil.ParseRequireList(new Requirements() { r0 = hero.a9.r0 });
        }
        return require_result;
    }

    /// <summary>
    /// The cost goes in key1 for an instant unlock and in key0 otherwise, with 0 in the other slot.
    /// For example, an instant unlock with cost 500 sends key0 0 and key1 500.
    /// </summary>
    public static MdNetParam RequestDragonUnlock(bool instant, long cost)
    {
        long free = 0;
        MdNetParam param = new MdNetParam(Const.s_server_url, "dragon_unlock");
        if (instant) 
        {
            param.AddParam("key0", free);
            param.AddParam("key1", cost);
        }
        else
        {
            param.AddParam("key0", cost);
            param.AddParam("key1", free);
        }
        return param;
    }
    
    public static MdNetParam RequestDragonRelease(long uid)
    {
        MdNetParam param = new MdNetParam(Const.s_server_url, "dragon_release");
        param.AddParam("key0", uid);
        return param;
    }
    
    /// <summary>
    /// Encodes how the kill is paid for. No item sends a price of 0 and item -1. An owned item
    /// sends price 0 and the item id. An item that is not owned sends its sale price and item -1.
    /// </summary>
    public static MdNetParam RequestDragonKill(long uid, Item item)
    {
        MdNetParam param = new MdNetParam(Const.s_server_url, "dragon_kill");
        if (item == null)
        {
            param.AddParam("key0", uid);
            param.AddParam("key1", 0);
            param.AddParam("key2", -1);
        }
        else if (item.m_own > 0)
        {
            param.AddParam("key0", uid);
            param.AddParam("key1", 0);
            param.AddParam("key2", item.m_id);
        }
        else
        {
            param.AddParam("key0", uid);
            param.AddParam("key1", item.m_sale_price);
            param.AddParam("key2", -1);
        }
        return param;
    }

    /// <summary>
    /// Sends the item id and cost unchanged; the cost defaults to 0.
    /// </summary>
    public static MdNetParam RequestDragonSuicide(int item_id, int cost = 0)
    {
        MdNetParam param = new MdNetParam(Const.s_server_url, "dragon_suicide");
        param.AddParam("key0", item_id);
        param.AddParam("key1", cost);
        return param;
    }

    /// <summary>
    /// An owned item sends key0 -1 and the item id; otherwise key0 carries the sale price and key1
    /// is 0. These placeholder values differ from RequestDragonKill's.
    /// </summary>
    static public MdNetParam RequestReviveSelfDragon(Item item)
    {
        MdNetParam param = new MdNetParam(Const.s_server_url, "dragon_revive");
        if (item.m_own > 0)
        {
            param.AddParam("key0", -1);
            param.AddParam("key1", item.m_id);
        }
        else
        {
            param.AddParam("key0", item.m_sale_price);
            param.AddParam("key1", 0);
        }
        return param;
    }
    public static bool UpgradeShowing
    {
        get { return DragonModel.m_upgrade_showing; }
        set { DragonModel.m_upgrade_showing = value; }
    }

    /// <summary>
    /// Only status 0 or 1 allows dragon operations; dead and captured states return false.
    /// </summary>
    public static bool CanOperateDragon()
    {
        int status = GetSelfDragonStatus();
        bool canOperate = false;
        if (status == 0 || status == 1)
        {
            canOperate = true;
        }

        return canOperate;
    }

    public static MdNetParam RequestPayRansom(long ransom)
    {
        MdNetParam param = new MdNetParam(Const.s_server_url, "add_dragon_ransom");
        // Reads the captor data cached by GetSelfDragonDetail, not fresh data.
        int posid = m_dragon_detail.m_hero_captor_brief.m_pos_id;
        int serverId = m_dragon_detail.m_hero_captor_brief.m_sid;
        // Packs the server id and position into one number. For example, server 12 and position
        // 345 give 120000345.
        int mixPosid = serverId * 10000000 + posid;
        param.AddParam("key0", mixPosid);
        param.AddParam("key1", ransom);
        return param;
    }
}
