/*
 * Reads the dragon's combat plans and builds what the plan screens show: a plan list sorted by id
 * with the plan in use, each plan's spent skill points, skill briefs and details that use the
 * plan's points instead of the dragon's own, and a buff list that merges equipment buffs with
 * skill buffs. All skill work goes through one private path keyed by SKILL_TYPE_DRAGON or
 * SKILL_TYPE_MONSTER. That key picks the matching show dictionary, game data lookup and UserData
 * point queries. Nothing is cached, so every call reads the tables and user data again. The
 * request methods only build MdNetParam objects, and the caller sends them.
 */
using UnityEngine;
using System.Collections.Generic;
using static GameBaseData;

/// <summary>
/// The dragon's combat plans: each plan keeps its own dragon and ancient dragon skill points and
/// its own equipment, and one plan is in use. The plans are the table svr_dragon_plan, an object
/// keyed by plan id whose values hold "name", "dragon_skill" and "monster_skill" (skill id to
/// points) and "equip" (slot "1" to "7" to the equipment, as the dragon's own equipment).
/// </summary>
public class CombatModeModel
{
    /// <summary>
    /// These values select the skill kind in the private helpers. TryGetSkill and GetPlanSkillBrief
    /// treat any value other than SKILL_TYPE_DRAGON as monster.
    /// </summary>
    private const int SKILL_TYPE_DRAGON = 0;
    private const int SKILL_TYPE_MONSTER = 1;

    #region plan
    /// <summary>
    /// Returns null both when the table is not loaded and when its data is not valid, so callers
    /// need only one null check.
    /// </summary>
    private static JSONObject GetPlanTableJson()
    {
        DataTable table = DataManager.GetTable("svr_dragon_plan");
        if (table == null || !JSONObject.IsValid(table.m_data))
        {
            return null;
        }
        return table.m_data;
    }

    /// <summary>
    /// The plans the player has, by plan id, and the one in use.
    /// </summary>
    public static DragonPlanDetail GetDragonPlanDetail()
    {
        // The plan id in use is filled in before the table is read. With no table, the caller
        // still gets that id, an empty name and an empty list.
        DragonPlanDetail detail = new DragonPlanDetail();
        detail.m_cur_plan_id = DragonModel.GetDragonPlanId();
        detail.m_cur_plan_name = string.Empty;
        detail.m_plan_brief_list = new List<DragonPlanBrief>();

        JSONObject plan_table = GetPlanTableJson();
        if (plan_table == null)
        {
            return detail;
        }
        List<int> plan_id_list = new List<int>();
        // Keys that do not parse as integers are skipped. The ids are then sorted as numbers, so
        // plan 10 comes after plan 2, which sorting the key strings would not give.
        for (int i = 0; i < plan_table.keys_count; i++)
        {
            int plan_id = 0;
            if (int.TryParse(plan_table.keys[i], out plan_id))
            {
                plan_id_list.Add(plan_id);
            }
        }
        plan_id_list.Sort();
        for (int i = 0; i < plan_id_list.Count; i++)
        {
            int plan_id = plan_id_list[i];
            JSONObject plan_json = plan_table[plan_id.ToString()];
            DragonPlanBrief brief = new DragonPlanBrief(plan_id);
            // When the name is absent or empty, the brief keeps whatever name its constructor set.
            if (plan_json.HasField("name") && !string.IsNullOrEmpty(plan_json["name"].str))
            {
                brief.m_plan_name = plan_json["name"].str;
            }
            if (plan_json.HasField("equip"))
            {
                brief.m_equip_list = DragonModel.ParseDragonEquipList(plan_json["equip"]);
            }
            // When the plan in use is not among the table's keys, m_cur_plan_name stays empty.
            if (plan_id == detail.m_cur_plan_id)
            {
                detail.m_cur_plan_name = brief.m_plan_name;
            }
            detail.m_plan_brief_list.Add(brief);
        }
        return detail;
    }

    /// <summary>
    /// Whether the plan wears soul equipment whose time has not run out.
    /// </summary>
    public static bool IsPlanHasUsefulSoulEquip(int plan_id)
    {
        // Reads the plan through UserData.GetDragonPlanJson rather than GetPlanTableJson.
        JSONObject plan_json = UserData.GetDragonPlanJson(plan_id);
        if (!JSONObject.IsValid(plan_json) || !plan_json.HasField("equip"))
        {
            return false;
        }
        List<DragonEquip> equip_list = DragonModel.ParseDragonEquipList(plan_json["equip"]);
        long now = TimerManager.GameTime();
        for (int i = 0; i < equip_list.Count; i++)
        {
            DragonSvrEquipment equip = equip_list[i].m_svr_equip;
            // A slot counts only when it holds equipment (id not -1) and its end time is strictly
            // later than game time. For example, with end time 1000 and now 1000, the slot counts
            // as run out.
            if (equip.m_svr_equip_id != -1 && equip.m_end_time > now)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The buffs of a plan: those of its equipment and those its skill points give.
    /// </summary>
    public static List<BuffReward> GetPlanBuffList(int plan_id, List<DragonEquip> equip_list)
    {
        // Starts from the equipment's buffs, then folds in the plan's skills, dragon skills first
        // and then ancient dragon skills.
        List<BuffReward> buff_list = DragonModel.GetDragonBuffList(equip_list);
        List<HeroSkillBrief> skill_list = new List<HeroSkillBrief>();
        skill_list.AddRange(GetDragonSkillBriefListByPlanId(plan_id));
        skill_list.AddRange(GetMonsterSkillBriefListByPlanId(plan_id));
        for (int i = 0; i < skill_list.Count; i++)
        {
            HeroSkillBrief skill = skill_list[i];
            // A skill with no points in this plan, or with no buff id, adds nothing.
            if (skill.m_cur_point <= 0 || skill.m_buff_id <= 0)
            {
                continue;
            }
            // A skill buff whose id is already in the list adds to that entry instead of making a
            // second one. For example, equipment gives buff 5 at 10 and a skill gives buff 5 at 3,
            // which leaves one entry at 13. Two skills with the same buff merge the same way.
            int index = buff_list.FindIndex(delegate (BuffReward b) { return b.m_id == skill.m_buff_id; });
            if (index >= 0)
            {
                BuffReward merged = buff_list[index];
                merged.m_display_val += skill.m_cur_point_buff_value;
                buff_list[index] = merged;
            }
            else
            {
                // A new entry takes its id, type, name and value from the skill brief and is
                // always marked for display.
                BuffReward buff = new BuffReward();
                buff.m_id = skill.m_buff_id;
                buff.m_type = skill.m_display_type;
                buff.m_display_val = skill.m_cur_point_buff_value;
                buff.m_name = skill.m_buff_name;
                buff.m_is_display = true;
                buff_list.Add(buff);
            }
        }
        return buff_list;
    }
    #endregion

    #region skill point
    /// <summary>
    /// Adds up every point value stored under skill_key in the plan. For example, {"101":3,"102":2}
    /// gives 5. A missing plan or key gives 0. Each value is read as a long and cut to int.
    /// </summary>
    private static int GetPlanConsumedSkillPoint(int plan_id, string skill_key)
    {
        JSONObject plan_json = UserData.GetDragonPlanJson(plan_id);
        if (!JSONObject.IsValid(plan_json) || !plan_json.HasField(skill_key))
        {
            return 0;
        }
        JSONObject skill_json = plan_json[skill_key];
        int consumed_all = 0;
        for (int i = 0; i < skill_json.keys_count; i++)
        {
            consumed_all += (int)skill_json[skill_json.keys[i]].l;
        }
        return consumed_all;
    }

    public static int GetPlanDragonConsumedSkillPoint(int plan_id)
    {
        return GetPlanConsumedSkillPoint(plan_id, "dragon_skill");
    }

    public static int GetPlanMonsterConsumedSkillPoint(int plan_id)
    {
        return GetPlanConsumedSkillPoint(plan_id, "monster_skill");
    }
    #endregion

    #region skill brief
    /// <summary>
    /// Fills skill_data from game data and returns false when the id is not found.
    /// </summary>
    private static bool TryGetSkill(int skill_type, int skill_id, ref Skill skill_data)
    {
        if (skill_type == SKILL_TYPE_DRAGON)
        {
            return GameData.TryGetDragonSkillById(skill_id, ref skill_data);
        }
        return GameData.TryGetDragonSkillMonsterById(skill_id, ref skill_data);
    }

    /// <summary>
    /// The brief of a skill with the plan's points in place of the dragon's own: the points, the
    /// status and the buff values of this and the next point.
    /// </summary>
    private static HeroSkillBrief GetPlanSkillBrief(int plan_id, int skill_type, int skill_id, int show_id)
    {
        // The base brief comes from HeroSkillModel with the plan's remaining points as its third
        // argument. The plan's own point for this skill then replaces m_cur_point.
        HeroSkillBrief brief;
        int plan_point;
        if (skill_type == SKILL_TYPE_DRAGON)
        {
            brief = HeroSkillModel.GetDragonSkillBrief(skill_id, show_id, UserData.GetPlanDragonRemainPoint(plan_id));
            plan_point = UserData.GetDragonSkillPointByPlanId(plan_id, skill_id);
        }
        else
        {
            brief = HeroSkillModel.GetMonsterSkillBrief(skill_id, show_id, UserData.GetPlanMonsterRemainPoint(plan_id));
            plan_point = UserData.GetMonsterSkillPointByPlanId(plan_id, skill_id);
        }

        Skill skill_data = new Skill();
        if (!TryGetSkill(skill_type, skill_id, ref skill_data))
        {
            // When game data has no such skill, the HeroSkillModel brief is returned unchanged, so
            // its points are not replaced by the plan's.
            return brief;
        }
        brief.m_cur_point = plan_point;
        // Below the top point, the status is AVAILABLE when the requirements are met at the
        // current point and LOCKED otherwise, and the next point is the current point plus one. At
        // the top, for example top 5 with current 5, the status is LEARNED and the next point
        // stays 5.
        if (brief.m_cur_point < brief.m_top_point)
        {
            bool can_learn = DataUtil.IsRequireMeeted(skill_data.r, brief.m_cur_point);
            brief.m_status = can_learn ? (int)HeroSkillBrief.Status.AVAILABLE : (int)HeroSkillBrief.Status.LOCKED;
            brief.m_next_point = brief.m_cur_point + 1;
        }
        else
        {
            brief.m_status = (int)HeroSkillBrief.Status.LEARNED;
            brief.m_next_point = brief.m_cur_point;
        }

        // The list is read at index point minus 1, one BuffDict per point.
        List<BuffDict> buff_dict_list = skill_data.b.b0;
        brief.m_cur_point_buff_value = 0;
        brief.m_next_point_buff_value = 0;
        // Only points from 1 to the list's length are read, so 0 or a point past the list leaves
        // the value at 0. Only the first buff in the dictionary is used, because of the break.
        if (brief.m_cur_point > 0 && brief.m_cur_point <= buff_dict_list.Count)
        {
            BuffDict buff_dict = buff_dict_list[brief.m_cur_point - 1];
            foreach (KeyValuePair<int, Buff> buff_kv in buff_dict.dict)
            {
                // The value is built from entries 3 and 1 of that buff's list.
                brief.m_cur_point_buff_value = DataUtil.GetBuffRewardRealVal(buff_kv.Value.list[3], buff_kv.Value.list[1]);
                break;
            }
        }
        // For a LEARNED skill the next point equals the current point, so both buff values come
        // out the same.
        if (brief.m_next_point > 0 && brief.m_next_point <= buff_dict_list.Count)
        {
            BuffDict buff_dict = buff_dict_list[brief.m_next_point - 1];
            foreach (KeyValuePair<int, Buff> buff_kv in buff_dict.dict)
            {
                brief.m_next_point_buff_value = DataUtil.GetBuffRewardRealVal(buff_kv.Value.list[3], buff_kv.Value.list[1]);
                break;
            }
        }
        return brief;
    }

    /// <summary>
    /// Positions 0 up to the dictionary's Count minus 1 are tried, and missing ones are skipped.
    /// For example, keys {0,1,3} give Count 3, so positions 0 and 1 are listed, 2 is skipped and 3
    /// is never reached.
    /// </summary>
    private static List<HeroSkillBrief> GetSkillBriefListByPlanId(int plan_id, int skill_type)
    {
        List<HeroSkillBrief> list = new List<HeroSkillBrief>();
        // Chooses the ancient dragon show dictionary for every type other than SKILL_TYPE_DRAGON.
        Dictionary<int, ShowSkill> skill_dict = skill_type == SKILL_TYPE_DRAGON ? GameData.GetDragonShowSkillDict() : GameData.GetDragonShowSkillMonsterDict();
        int size = skill_dict == null ? 0 : skill_dict.Count;
        // Show positions are 0-based, as the dragon's own skill lists read them.
        for (int i = 0; i < size; i++)
        {
            if (!skill_dict.ContainsKey(i))
            {
                continue;
            }
            list.Add(GetPlanSkillBrief(plan_id, skill_type, skill_dict[i].a, i));
        }
        return list;
    }

    public static List<HeroSkillBrief> GetDragonSkillBriefListByPlanId(int plan_id)
    {
        return GetSkillBriefListByPlanId(plan_id, SKILL_TYPE_DRAGON);
    }

    public static List<HeroSkillBrief> GetMonsterSkillBriefListByPlanId(int plan_id)
    {
        return GetSkillBriefListByPlanId(plan_id, SKILL_TYPE_MONSTER);
    }

    /// <summary>
    /// Returns an empty HeroSkillDetail, with no brief, when the position is not shown or the skill
    /// is not in game data.
    /// </summary>
    private static HeroSkillDetail GetPlanSkillDetail(int plan_id, int skill_type, int show_pos)
    {
        HeroSkillDetail detail = new HeroSkillDetail();
        Dictionary<int, ShowSkill> skill_dict = skill_type == SKILL_TYPE_DRAGON ? GameData.GetDragonShowSkillDict() : GameData.GetDragonShowSkillMonsterDict();
        if (skill_dict == null || !skill_dict.ContainsKey(show_pos))
        {
            return detail;
        }
        int skill_id = skill_dict[show_pos].a;
        Skill skill_data = new Skill();
        if (!TryGetSkill(skill_type, skill_id, ref skill_data))
        {
            return detail;
        }
        detail.m_brief = GetPlanSkillBrief(plan_id, skill_type, skill_id, show_pos);
        // Requirements are parsed against the plan's current point. The buff list is built from b0
        // between the current and next points.
        detail.m_requirement = DataUtil.ParseRequireList(skill_data.r, detail.m_brief.m_cur_point);
        detail.m_buff_list = DataUtil.ParseBuffRewardMinus(skill_data.b.b0, detail.m_brief.m_cur_point, detail.m_brief.m_next_point);
        return detail;
    }

    public static HeroSkillDetail GetPlanDragonSkillDetail(int plan_id, int show_pos)
    {
        return GetPlanSkillDetail(plan_id, SKILL_TYPE_DRAGON, show_pos);
    }

    public static HeroSkillDetail GetPlanMonsterSkillDetail(int plan_id, int show_pos)
    {
        return GetPlanSkillDetail(plan_id, SKILL_TYPE_MONSTER, show_pos);
    }
    #endregion

    #region request
    /// <summary>
    /// Makes the plan the one in use.
    /// </summary>
    public static MdNetParam RequestChangeDragonPlan(int plan_id)
    {
        // Sends only the plan id, as key0.
        MdNetParam param = new MdNetParam(Const.s_server_url, "change_dragon_plan", 0);
        param.AddParam("key0", plan_id);
        return param;
    }

    /// <summary>
    /// Puts the equipment on the plan's slot (put_on 1) or takes it off (put_on 0).
    /// </summary>
    public static MdNetParam RequestSetDragonPlanEquip(int plan_id, long svr_equip_id, int pos, int put_on)
    {
        // The server reads the arguments by position: key0 plan, key1 equipment, key2 slot, key3
        // on or off.
        MdNetParam param = new MdNetParam(Const.s_server_url, "set_dragon_plan_equip", 0);
        param.AddParam("key0", plan_id);
        param.AddParam("key1", svr_equip_id);
        param.AddParam("key2", pos);
        param.AddParam("key3", put_on);
        return param;
    }
    #endregion
}
