using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Turns what the tables hold into what the windows show: icon names, rewards and requirements
/// with their names, icons and the player's amounts, buffs with their texts, troop lists of the
/// marches and reports, and the gem and exp prices of time and resources.
/// </summary>
public class DataUtil
{
    #region requirement check results (CheckRequirement.m_check_result)
    /// <summary>
    /// Every requirement is met.
    /// </summary>
    public const int ACTION_REQUIRE_RESOURCE = 0;
    /// <summary>
    /// Only resources or items lack, which gems can make up for.
    /// </summary>
    public const int ACTION_REQUIRE_NOT_GEM = 1;
    /// <summary>
    /// A condition lacks (a building or research level, the lord's level...) that gems cannot
    /// make up for.
    /// </summary>
    public const int ACTION_REQUIRE_ORDER = 3;
    /// <summary>
    /// The table has no requirement for that level, so the action does not exist.
    /// </summary>
    public const int ACTION_REQUIRE_NOT_EXIST = -1;

    /// <summary>
    /// Requirement types (REWARD_TYPE) whose lack gems can make up for.
    /// </summary>
    private const ulong GEM_REPLACEABLE_LACK = (1UL << (int)REWARD_TYPE.ITEM) | (1UL << (int)REWARD_TYPE.RESOURCE);
    #endregion

    #region game_basic indexes of the prices
    /// <summary>
    /// Seconds of waiting that one gem buys.
    /// </summary>
    public const int BASIC_INDEX_SECONDS_PER_GEM = 20;
    /// <summary>
    /// Resources that one gem buys.
    /// </summary>
    public const int BASIC_INDEX_RESOURCE_PER_GEM = 21;
    /// <summary>
    /// Seconds of a building or research that may be finished for free.
    /// </summary>
    public const int BASIC_INDEX_FREE_INSTANT_TIME = 22;
    /// <summary>
    /// Seconds of building that give one lord exp.
    /// </summary>
    public const int BASIC_INDEX_BUILDING_SECONDS_PER_EXP = 23;
    /// <summary>
    /// Seconds of training that give one lord exp.
    /// </summary>
    public const int BASIC_INDEX_TRAIN_SECONDS_PER_EXP = 24;
    /// <summary>
    /// Gem price from which a spending is confirmed first.
    /// </summary>
    public const int BASIC_INDEX_CONSUME_REMIND = 26;
    #endregion

    #region sprites named by callers
    /// <summary>
    /// Ids in the ICON_MISSING group.
    /// </summary>
    public enum ICON_MISSING_SPRITE
    {
        ICON_MEMBER = 88,
        ICON_FORCE = 89,
    }

    /// <summary>
    /// Ids in the ALLIANCE_ICON group.
    /// </summary>
    public enum ALLIANCE_SPRITE
    {
        ICON_LOCATION = 1,
    }

    /// <summary>
    /// Icon groups that callers name as plain numbers.
    /// </summary>
    public enum IconType
    {
        Quality = (int)ICON_TYPE.QUALITY,
    }
    #endregion

    #region icon names
    /// <summary>
    /// The sprite of an icon: its group and its id, "group-id".
    /// </summary>
    public static string GetIconName(ICON_TYPE icon_type, int id)
    {
        return GetIconName((int)icon_type, id);
    }

    public static string GetIconName(int icon_type, int id)
    {
        return icon_type + "-" + id;
    }

    public static string GetIconName(ICON_TYPE icon_type, long id)
    {
        return (int)icon_type + "-" + id;
    }

    /// <summary>
    /// A sprite given by name within its group ("group-name").
    /// </summary>
    public static string GetIconName(ICON_TYPE icon_type, string name)
    {
        return GetIconName((int)icon_type, name);
    }

    public static string GetIconName(int icon_type, string name)
    {
        return icon_type + "-" + name;
    }

    /// <summary>
    /// The icon of one of a series of look-alike units ("group-series-id").
    /// </summary>
    public static string GetSeriesIconName(ICON_TYPE icon_type, int series, int id)
    {
        return (int)icon_type + "-" + series + "-" + id;
    }

    /// <summary>
    /// A crystal's icon by its kind and level ("group-id-level").
    /// </summary>
    public static string GetCrystalIconName(int icon_type, int id, int level)
    {
        return icon_type + "-" + id + "-" + level;
    }

    /// <summary>
    /// The icons of a group from min_id to max_id, both included.
    /// </summary>
    public static List<SelectIconItem> GetIconListByType(int icon_type, int min_id, int max_id)
    {
        List<SelectIconItem> list = new List<SelectIconItem>();
        for (int id = min_id; id <= max_id; id++)
        {
            SelectIconItem item = new SelectIconItem();
            item.m_id = id;
            item.m_icon_name = GetIconName(icon_type, id);
            list.Add(item);
        }
        return list;
    }

    public static List<SelectIconItem> GetIconListByType(ICON_TYPE icon_type, int min_id, int max_id)
    {
        return GetIconListByType((int)icon_type, min_id, max_id);
    }
    #endregion

    #region names and texts
    /// <summary>
    /// A player's name as the map and reports show it: the kingdom, the alliance's short name,
    /// the name, e.g. "K12 [ABC]Name".
    /// </summary>
    public static string GetFullUserName(string name, int kingdom_id, string alliance_nick = "", bool has_alliance = true)
    {
        string full_name = name;
        if (has_alliance && !string.IsNullOrEmpty(alliance_nick))
        {
            full_name = "[" + alliance_nick + "]" + full_name;
        }
        if (kingdom_id > 0)
        {
            full_name = "K" + kingdom_id + " " + full_name;
        }
        return full_name;
    }

    /// <summary>
    /// Text typed by the player made safe to send as one request param: the characters that
    /// separate params ('&' and '=') and line breaks are sent escaped.
    /// </summary>
    public static string FormatString(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return string.Empty;
        }
        return text.Replace("\r\n", "\n").Replace("%", "%25").Replace("&", "%26").Replace("=", "%3D").Replace("\n", "%0A");
    }

    /// <summary>
    /// Text back from FormatString's form (and the \n that the tables write for line breaks).
    /// </summary>
    public static string ReFormatString(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return string.Empty;
        }
        return text.Replace("\\n", "\n").Replace("%0A", "\n").Replace("%3D", "=").Replace("%26", "&").Replace("%25", "%");
    }

    /// <summary>
    /// The rewards as one line: "name xnum" joined by ", ".
    /// </summary>
    public static string RewardListToString(List<Reward> reward_list)
    {
        StringBuilder builder = new StringBuilder();
        if (reward_list == null)
        {
            return string.Empty;
        }
        for (int i = 0; i < reward_list.Count; i++)
        {
            if (i > 0)
            {
                builder.Append(", ");
            }
            builder.Append(reward_list[i].m_name);
            builder.Append(" x");
            builder.Append(Util.LongValueToCommaString(reward_list[i].m_num));
        }
        return builder.ToString();
    }

    /// <summary>
    /// A troop count as a scout of low level sees it: rounded to two figures, e.g. "~1,200".
    /// </summary>
    public static string GetTroopNumDesc(int num)
    {
        if (num <= 0)
        {
            return "0";
        }
        long rounded = num;
        long unit = 1;
        while (rounded >= 100)
        {
            rounded /= 10;
            unit *= 10;
        }
        return "~" + Util.LongValueToCommaString(rounded * unit);
    }
    #endregion

    #region buffs
    /// <summary>
    /// The value of a buff as shown: type 1 values are hundredths of a percent (2500 is 25).
    /// </summary>
    public static float GetBuffRewardRealVal(int type, long val)
    {
        if (type == 1)
        {
            return val / 100f;
        }
        return val;
    }

    /// <summary>
    /// The value of a buff as text, through the buff's num_desc (doc_buff_info) where it has one,
    /// e.g. "+25%".
    /// </summary>
    public static string GetBuffNumDesc(int id, int type, int val)
    {
        float real_val = GetBuffRewardRealVal(type, val);
        string num = real_val.ToString("0.##");
        DocmBaseData.BuffInfo info = new DocmBaseData.BuffInfo();
        if (DocmData.TryBuffInfoById(id, ref info) && !string.IsNullOrEmpty(info.num_desc))
        {
            return DocmData.GetEscLabel(info.num_desc, num);
        }
        string sign = real_val >= 0 ? "+" : string.Empty;
        return sign + num + (type == 1 ? "%" : string.Empty);
    }

    /// <summary>
    /// The text template of a buff's reward (its "STRING0" takes the value), or the buff's id.
    /// </summary>
    public static string GetBuffRewardDesc(int id)
    {
        DocmBaseData.BuffInfo info = new DocmBaseData.BuffInfo();
        if (DocmData.TryBuffInfoById(id, ref info) && !string.IsNullOrEmpty(info.reward))
        {
            return info.reward;
        }
        return id.ToString();
    }

    public static string GetBuffRewardDesc(int id, int type, int val)
    {
        return DocmData.GetEscLabel(GetBuffRewardDesc(id), GetBuffNumDesc(id, type, val));
    }

    public static string GetBuffRewardDesc(BuffReward buff)
    {
        return GetBuffRewardDesc(buff.m_id, buff.m_type, (int)buff.m_val);
    }

    /// <summary>
    /// A buff of the tables (a list: id, value, ...) as a BuffReward with its texts.
    /// </summary>
    private static BuffReward ParseBuffReward(int id, long val)
    {
        BuffReward buff = new BuffReward();
        buff.m_id = id;
        buff.m_val = val;
        buff.m_type = -1;
        buff.m_category = -1;
        GameBaseData.BuffFuncInfo func_info = new GameBaseData.BuffFuncInfo();
        if (GameData.TryGetBuffFuncInfoById(id, ref func_info))
        {
            buff.m_type = func_info.a3;
            buff.m_display_order = func_info.a1;
        }
        buff.m_display_val = GetBuffRewardRealVal(buff.m_type, val);
        DocmBaseData.BuffInfo info = new DocmBaseData.BuffInfo();
        buff.m_name = DocmData.TryBuffInfoById(id, ref info) ? info.name : id.ToString();
        buff.m_icon_name = GetIconName(ICON_TYPE.BUFF_INFO, id);
        buff.m_is_display = true;
        return buff;
    }

    public static List<BuffReward> ParseBuffRewardList(GameBaseData.BuffDict buff_dict)
    {
        List<BuffReward> list = new List<BuffReward>();
        if (buff_dict.dict == null)
        {
            return list;
        }
        foreach (KeyValuePair<int, GameBaseData.Buff> pair in buff_dict.dict)
        {
            long val = (pair.Value.list != null && pair.Value.list.Count > 1) ? pair.Value.list[1] : 0;
            BuffReward buff = ParseBuffReward(pair.Key, val);
            if (pair.Value.list != null && pair.Value.list.Count > 4)
            {
                buff.m_is_display = pair.Value.list[4] > 0;
            }
            list.Add(buff);
        }
        return list;
    }

    /// <summary>
    /// Buffs held as an object of id to value, or as an array of [id, value] pairs.
    /// </summary>
    public static List<BuffReward> ParseBuffRewardList(JSONObject json)
    {
        List<BuffReward> list = new List<BuffReward>();
        if (!JSONObject.IsValid(json))
        {
            return list;
        }
        if (json.IsTable())
        {
            for (int i = 0; i < json.keys_count; i++)
            {
                int id;
                if (int.TryParse(json.keys[i], out id))
                {
                    JSONObject value = json[json.keys[i]];
                    list.Add(ParseBuffReward(id, value.IsArray() ? value[1].AsLong() : value.AsLong()));
                }
            }
        }
        else if (json.IsArray())
        {
            for (int i = 0; i < json.list_count; i++)
            {
                JSONObject pair = json[i];
                if (pair.list_count > 1)
                {
                    list.Add(ParseBuffReward(pair[0].AsInt(), pair[1].AsLong()));
                }
            }
        }
        return list;
    }

    /// <summary>
    /// The buffs of one level of a levelled table (index level; none below 0 or past the end).
    /// </summary>
    public static List<BuffReward> ParseBuffRewardListByLevel(List<GameBaseData.BuffDict> buff_list, int level)
    {
        if (buff_list == null || level < 0 || level >= buff_list.Count)
        {
            return new List<BuffReward>();
        }
        return ParseBuffRewardList(buff_list[level]);
    }

    /// <summary>
    /// The buffs at next_level with m_diff the gain over cur_level (level 0 has none).
    /// </summary>
    public static List<BuffReward> ParseBuffRewardMinus(List<GameBaseData.BuffDict> buff_list, int cur_level, int next_level)
    {
        List<BuffReward> next_list = ParseBuffRewardListByLevel(buff_list, next_level - 1);
        List<BuffReward> cur_list = ParseBuffRewardListByLevel(buff_list, cur_level - 1);
        for (int i = 0; i < next_list.Count; i++)
        {
            BuffReward buff = next_list[i];
            long cur_val = 0;
            for (int j = 0; j < cur_list.Count; j++)
            {
                if (cur_list[j].m_id == buff.m_id)
                {
                    cur_val = cur_list[j].m_val;
                    break;
                }
            }
            buff.m_diff = (int)(buff.m_val - cur_val);
            next_list[i] = buff;
        }
        return next_list;
    }

    /// <summary>
    /// The battle buffs of a march: an object of buff id to value or an array of [id, value].
    /// </summary>
    public static List<BuffBasic> ParseBuffList(JSONObject json)
    {
        List<BuffBasic> list = new List<BuffBasic>();
        List<BuffReward> buffs = ParseBuffRewardList(json);
        for (int i = 0; i < buffs.Count; i++)
        {
            BuffBasic buff = new BuffBasic();
            buff.m_buff_id = buffs[i].m_id;
            buff.m_buff_name = buffs[i].m_name;
            buff.m_buff_bound = (int)buffs[i].m_val;
            buff.m_buff_bound_type = buffs[i].m_type;
            buff.m_display_order = buffs[i].m_display_order;
            list.Add(buff);
        }
        return list;
    }
    #endregion

    #region rewards
    /// <summary>
    /// A reward of the tables, [type, id, num], with its name, text, icon and price.
    /// </summary>
    public static Reward ParseReward(long type, long id, long num, int rate = 0, int price = 0, int level = 0)
    {
        Reward reward = new Reward();
        reward.m_type = (int)type;
        reward.m_id = id;
        reward.m_num = num;
        reward.m_rate = rate;
        reward.m_price = price;
        reward.m_level = level;
        reward.m_name = GetRewardName(reward.m_type, id);
        reward.m_desc = string.Empty;
        reward.m_icon_name = GetRewardIconName(reward.m_type, id);
        reward.m_big_icon_name = reward.m_icon_name;
        switch ((REWARD_TYPE)reward.m_type)
        {
            case REWARD_TYPE.ITEM:
                DocmBaseData.Item doc_item = new DocmBaseData.Item();
                if (DocmData.TryItemById((int)id, ref doc_item))
                {
                    reward.m_desc = doc_item.desc;
                }
                GameBaseData.Item game_item = new GameBaseData.Item();
                if (GameData.TryGetItemById((int)id, ref game_item))
                {
                    if (price == 0)
                    {
                        reward.m_price = game_item.a0;
                    }
                    reward.m_dispaly_order = game_item.a7;
                }
                reward.m_big_icon_name = GetIconName(ICON_TYPE.REWARD_BIG, (int)id);
                break;
            case REWARD_TYPE.EQUIP:
            case REWARD_TYPE.EQUIP_CRYSTAL:
            case REWARD_TYPE.EQUIP_MATERIAL:
            case REWARD_TYPE.EQUIP_SOUL:
            case REWARD_TYPE.EQUIP_PARTS:
            case REWARD_TYPE.EQUIP_SPECIAL_CRYSTAL:
                reward.m_quality_icon = GetIconName(ICON_TYPE.QUALITY, level);
                break;
        }
        return reward;
    }

    public static Reward ParseReward(GameBaseData.Reward data)
    {
        List<long> list = data.list;
        if (list == null || list.Count < 3)
        {
            return new Reward();
        }
        return ParseReward(list[0], list[1], list[2], 0, 0, list.Count > 3 ? (int)list[3] : 0);
    }

    /// <summary>
    /// A reward as [type, id, num] or as an object with "type", "id" and "num".
    /// </summary>
    public static Reward ParseReward(JSONObject json)
    {
        if (!JSONObject.IsValid(json))
        {
            return new Reward();
        }
        if (json.IsArray())
        {
            if (json.list_count < 3)
            {
                return new Reward();
            }
            return ParseReward(json[0].AsLong(), json[1].AsLong(), json[2].AsLong(), 0, 0, json.list_count > 3 ? json[3].AsInt() : 0);
        }
        long type = json.HasField("type") ? json["type"].AsLong() : 0;
        long id = json.HasField("id") ? json["id"].AsLong() : 0;
        long num = json.HasField("num") ? json["num"].AsLong() : 0;
        int level = json.HasField("level") ? json["level"].AsInt() : 0;
        return ParseReward(type, id, num, 0, 0, level);
    }

    public static List<Reward> ParseRewardList(JSONObject json)
    {
        List<Reward> list = new List<Reward>();
        if (!JSONObject.IsValid(json))
        {
            return list;
        }
        // One reward on its own ([type, id, num]) is a list of one.
        if (json.IsArray() && json.list_count > 0 && !json[0].IsArray() && !json[0].IsTable())
        {
            list.Add(ParseReward(json));
            return list;
        }
        for (int i = 0; i < json.list_count; i++)
        {
            list.Add(ParseReward(json[i]));
        }
        return list;
    }

    public static List<Reward> ParseRewardList(List<GameBaseData.Reward> data_list)
    {
        List<Reward> list = new List<Reward>();
        if (data_list == null)
        {
            return list;
        }
        for (int i = 0; i < data_list.Count; i++)
        {
            list.Add(ParseReward(data_list[i]));
        }
        return list;
    }

    public static List<Reward> ParseRewardList(GameBaseData.RewardList data)
    {
        return ParseRewardList(data.list);
    }

    /// <summary>
    /// The rewards that reaching the next level brings: entry level of b1; none at the top level.
    /// </summary>
    public static List<Reward> ParseRewardList(GameBaseData.Building.Bonus bonus, int level, int top_level)
    {
        return ParseLevelRewardList(bonus.b1, level, top_level);
    }

    public static List<Reward> ParseRewardList(GameBaseData.Research.Bonus bonus, int level, int top_level)
    {
        return ParseLevelRewardList(bonus.b1, level, top_level);
    }

    private static List<Reward> ParseLevelRewardList(List<GameBaseData.RewardList> level_list, int level, int top_level)
    {
        if (level_list == null || level < 0 || level >= top_level || level >= level_list.Count)
        {
            return new List<Reward>();
        }
        return ParseRewardList(level_list[level]);
    }

    /// <summary>
    /// How much of a reward type using the item gives: the num of its first reward of that type.
    /// effect_type names the kind of effect the caller asks about (ITEM_EFFECT_TYPE, e.g. BONUS);
    /// an item's reward list holds the rewards of the effect it has.
    /// </summary>
    public static long GetItemRewardNum(Item item, REWARD_TYPE type, int effect_type)
    {
        if (item == null || item.m_reward_list == null)
        {
            return 0;
        }
        for (int i = 0; i < item.m_reward_list.Count; i++)
        {
            if (item.m_reward_list[i].m_type == (int)type)
            {
                return item.m_reward_list[i].m_num;
            }
        }
        return 0;
    }

    /// <summary>
    /// Seconds that a speed-up item takes off: the num of its SPEEDUP_TIME reward, else its
    /// function value.
    /// </summary>
    public static long GetSpeedupTime(Item item, int effect_type)
    {
        long time = GetItemRewardNum(item, REWARD_TYPE.SPEEDUP_TIME, effect_type);
        if (time <= 0 && item != null)
        {
            time = item.m_function_value;
        }
        return time;
    }

    private static string GetRewardName(int type, long id)
    {
        string name = string.Empty;
        switch ((REWARD_TYPE)type)
        {
            case REWARD_TYPE.ITEM:
                DocmBaseData.Item doc_item = new DocmBaseData.Item();
                if (DocmData.TryItemById((int)id, ref doc_item))
                {
                    name = doc_item.name;
                }
                break;
            case REWARD_TYPE.RESOURCE:
                name = DocmData.GetResourceNameById(id);
                break;
            case REWARD_TYPE.TROOP:
                DocmBaseData.Troop troop = new DocmBaseData.Troop();
                if (DocmData.TryGetTroopById((int)id, ref troop))
                {
                    name = troop.name;
                }
                break;
            case REWARD_TYPE.FORT:
                DocmBaseData.Fort fort = new DocmBaseData.Fort();
                if (DocmData.TryFortById((int)id, ref fort))
                {
                    name = fort.name;
                }
                break;
            case REWARD_TYPE.BUILDING_LEVEL:
            case REWARD_TYPE.BUILDING:
                DocmBaseData.Building building = new DocmBaseData.Building();
                if (DocmData.TryBuildingById((int)id, ref building))
                {
                    name = building.name;
                }
                break;
            case REWARD_TYPE.RESEARCH_LEVEL:
                DocmBaseData.Research research = new DocmBaseData.Research();
                if (DocmData.TryGetResearchById((int)id, ref research))
                {
                    name = research.name;
                }
                break;
            case REWARD_TYPE.EQUIP:
                DocmBaseData.Equipment equipment = new DocmBaseData.Equipment();
                if (DocmData.TryEquipmentById((int)id, ref equipment))
                {
                    name = equipment.name;
                }
                break;
            case REWARD_TYPE.EQUIP_CRYSTAL:
                DocmBaseData.EquipmentCrystal crystal = new DocmBaseData.EquipmentCrystal();
                if (DocmData.TryEquipmentCrystalById((int)id, ref crystal))
                {
                    name = crystal.name;
                }
                break;
            case REWARD_TYPE.EQUIP_MATERIAL:
                DocmBaseData.EquipmentMaterial material = new DocmBaseData.EquipmentMaterial();
                if (DocmData.TryEquipmentMaterialById((int)id, ref material))
                {
                    name = material.name;
                }
                break;
            case REWARD_TYPE.EQUIP_SOUL:
                name = MatterModel.GetMatterById((int)MATTER_TYPE.SOUL, (int)id).m_name;
                break;
            case REWARD_TYPE.EQUIP_PARTS:
                name = MatterModel.GetMatterById((int)MATTER_TYPE.FRAGMENT, (int)id).m_name;
                break;
        }
        if (string.IsNullOrEmpty(name))
        {
            // Types without a table of their own are named by doc_rewards.
            DocmData.TryGetRewardsById(type.ToString(), ref name);
        }
        if (string.IsNullOrEmpty(name))
        {
            name = type + "-" + id;
        }
        return name;
    }

    private static string GetRewardIconName(int type, long id)
    {
        switch ((REWARD_TYPE)type)
        {
            case REWARD_TYPE.ITEM:
                return GetIconName(ICON_TYPE.ITEM, id);
            case REWARD_TYPE.RESOURCE:
                return GetIconName(ICON_TYPE.RESOURCE, id);
            case REWARD_TYPE.TROOP:
                return GetIconName(ICON_TYPE.TROOP, id);
            case REWARD_TYPE.FORT:
                return GetIconName(ICON_TYPE.CITY_WALL, id);
            case REWARD_TYPE.BUILDING_LEVEL:
            case REWARD_TYPE.BUILDING:
                return GetIconName(ICON_TYPE.BUILDING, id);
            case REWARD_TYPE.RESEARCH_LEVEL:
                return GetIconName(ICON_TYPE.RESEARCH, id);
            case REWARD_TYPE.EQUIP:
                return GetIconName(ICON_TYPE.EQUIPMENT, id);
            case REWARD_TYPE.EQUIP_MATERIAL:
                return GetIconName(ICON_TYPE.EQUIPMENT_MATERIAL, id);
            case REWARD_TYPE.EQUIP_SOUL:
                return GetIconName(ICON_TYPE.EQUIPMENT_SOUL, id);
            case REWARD_TYPE.EQUIP_PARTS:
                return GetIconName(ICON_TYPE.EQUIPMENT_PARTS, id);
            case REWARD_TYPE.CASTLE_SKIN:
                return GetIconName(ICON_TYPE.CASTLE_SKIN, id);
            case REWARD_TYPE.DRAGON_SKIN:
                return GetIconName(ICON_TYPE.DRAGON_SKIN, id);
            case REWARD_TYPE.MEDICAMENT:
                return GetIconName(ICON_TYPE.MEDICAMENT_ICON, id);
            case REWARD_TYPE.MEDICAMENT_MATERIAL:
                return GetIconName(ICON_TYPE.MEDICAMENT_MATERIAL_ICON, id);
            case REWARD_TYPE.MONSTER_CORE:
                return GetIconName(ICON_TYPE.MONSTER_CORE_ICON, id);
            default:
                return GetIconName(ICON_TYPE.REWARD, type);
        }
    }
    #endregion

    #region requirements
    /// <summary>
    /// A requirement of the tables, [type, id, num], with the player's amount of it.
    /// </summary>
    public static Requirement ParseRequire(List<long> list, float reduce_resource = 0f)
    {
        Requirement require = new Requirement(false);
        if (list == null || list.Count < 3)
        {
            return require;
        }
        require.m_type = (int)list[0];
        require.m_id = (int)list[1];
        require.m_require = list[2];
        // m_require keeps the table's cost; the reduction stays apart in m_reduce_resource, as the
        // callers divide by (1 + m_reduce_resource) themselves (TrainModel, the train views).
        require.m_reduce_resource = reduce_resource;
        require.m_name = GetRewardName(require.m_type, require.m_id);
        require.m_icon_name = GetRequireIconName(require.m_type, require.m_id);
        require.m_own = GetRequireOwn(require.m_type, require.m_id);
        require.m_meeted = require.m_own >= ReducedRequire(require);
        require.m_desc = require.m_name;
        return require;
    }

    /// <summary>
    /// What a requirement asks for after the resource reduction: 0.25 makes 100 into 80 (100 / 1.25).
    /// </summary>
    private static long ReducedRequire(Requirement require)
    {
        if (require.m_type == (int)REWARD_TYPE.RESOURCE && require.m_reduce_resource > 0f)
        {
            return (long)Math.Ceiling(require.m_require / (1f + require.m_reduce_resource));
        }
        return require.m_require;
    }

    public static Requirement ParseRequire(JSONObject json)
    {
        List<long> list = new List<long>();
        if (JSONObject.IsValid(json))
        {
            for (int i = 0; i < json.list_count; i++)
            {
                list.Add(json[i].AsLong());
            }
        }
        return ParseRequire(list);
    }

    public static Requirement ParseRequire(GameBaseData.Reward data, float reduce_resource = 0f)
    {
        return ParseRequire(data.list, reduce_resource);
    }

    /// <summary>
    /// The player's amount of what a requirement asks for; 0 for what the client does not track.
    /// </summary>
    private static long GetRequireOwn(int type, int id)
    {
        switch ((REWARD_TYPE)type)
        {
            case REWARD_TYPE.ITEM:
                return ItemModel.GetItemOwn(id);
            case REWARD_TYPE.GEM:
                return UserData.GetGems();
            case REWARD_TYPE.RESOURCE:
                return ResourceModel.GetTotalResourceById(id);
            case REWARD_TYPE.TROOP:
                return UserData.GetTroopNum(id);
            case REWARD_TYPE.FORT:
                return UserData.GetCityWallTroopNum(id);
            case REWARD_TYPE.BUILDING_LEVEL:
                return BuildingModel.GetMaxLevel(id);
            case REWARD_TYPE.RESEARCH_LEVEL:
                return ResearchModel.GetLevel(id);
            case REWARD_TYPE.LORD_LEVEL:
                return UserData.GetUserLevel();
            case REWARD_TYPE.DRAGON_SKILL_LEVEL:
                return UserData.GetDragonSkillPoint(id);
            case REWARD_TYPE.EQUIP_CRYSTAL:
                return UserData.GetUserCrystalNum(id);
            case REWARD_TYPE.EQUIP_MATERIAL:
                return UserData.GetUserMaterialNum(id);
            case REWARD_TYPE.EQUIP_SOUL:
                return MatterModel.GetMatterById((int)MATTER_TYPE.SOUL, id).m_num;
            case REWARD_TYPE.EQUIP_PARTS:
                return MatterModel.GetMatterById((int)MATTER_TYPE.FRAGMENT, id).m_num;
            case REWARD_TYPE.HERO_ENERGY:
                return UserData.GetHeroEnergy();
            case REWARD_TYPE.HERO_LEVEL:
            case REWARD_TYPE.DRAGON_LEVEL:
                return DragonModel.GetSelfDragonLevel();
            default:
                return 0;
        }
    }

    private static string GetRequireIconName(int type, int id)
    {
        if (type == (int)REWARD_TYPE.RESOURCE)
        {
            return GetIconName(ICON_TYPE.RESOURCE_MIN_ICON, id);
        }
        return GetRewardIconName(type, id);
    }

    /// <summary>
    /// The requirements of one level of a table (r0[level]) checked against what the player has:
    /// the list, which kinds lack (one bit per requirement type), the result, the time the action
    /// takes (the entry's a0) and the gems that would make up for the lack. Entries of r1 (one
    /// reward list per level) that are all met stand in for the whole of r0.
    /// </summary>
    public static CheckRequirement ParseRequireList(GameBaseData.Requirements data, int level = 0, float reduce_resource = 0f, int reduce_time = 0, float reduce_gem = 0f, bool ignore_why_not = false)
    {
        CheckRequirement check = ParseRequireList(data.r0, level, reduce_resource, reduce_time, reduce_gem, ignore_why_not);
        if (check.m_check_result != ACTION_REQUIRE_RESOURCE && check.m_check_result != ACTION_REQUIRE_NOT_EXIST
            && data.r1 != null && level >= 0 && level < data.r1.Count)
        {
            CheckRequirement alternative = ParseRequireList(data.r1[level].list, reduce_resource);
            if (alternative.m_require_list.Count > 0 && alternative.m_check_result == ACTION_REQUIRE_RESOURCE)
            {
                check.m_lack_classify = 0;
                check.m_check_result = ACTION_REQUIRE_RESOURCE;
            }
        }
        return check;
    }

    public static CheckRequirement ParseRequireList(List<GameBaseData.Requirement> level_list, int level = 0, float reduce_resource = 0f, int reduce_time = 0, float reduce_gem = 0f, bool ignore_why_not = false)
    {
        CheckRequirement check = new CheckRequirement(ACTION_REQUIRE_RESOURCE);
        if (level_list == null || level < 0 || level >= level_list.Count)
        {
            check.m_check_result = ACTION_REQUIRE_NOT_EXIST;
            return check;
        }
        GameBaseData.Requirement entry = level_list[level];
        check.m_time = Math.Max(0L, entry.a0 - reduce_time);
        List<Requirement> require_list = new List<Requirement>();
        if (entry.a1 != null)
        {
            for (int i = 0; i < entry.a1.Count; i++)
            {
                Requirement require = ParseRequire(entry.a1[i], reduce_resource);
                require.m_reduce_gem = reduce_gem;
                require_list.Add(require);
            }
        }
        FillCheck(ref check, require_list);
        // An entry marked a2 takes no part in the "why not" list of what lacks.
        if (ignore_why_not && entry.a2 != 0)
        {
            check.m_lack_classify = 0;
            check.m_check_result = ACTION_REQUIRE_RESOURCE;
        }
        return check;
    }

    /// <summary>
    /// Requirements given as one reward list per level.
    /// </summary>
    public static CheckRequirement ParseRequireList(List<GameBaseData.RewardList> level_list, int level, int reduce_resource = 0, int reduce_time = 0, int reduce_gem = 0, bool ignore_why_not = false)
    {
        if (level_list == null || level < 0 || level >= level_list.Count)
        {
            CheckRequirement check = new CheckRequirement(ACTION_REQUIRE_NOT_EXIST);
            return check;
        }
        return ParseRequireList(level_list[level].list, reduce_resource);
    }

    private static CheckRequirement ParseRequireList(List<GameBaseData.Reward> reward_list, float reduce_resource)
    {
        CheckRequirement check = new CheckRequirement(ACTION_REQUIRE_RESOURCE);
        List<Requirement> require_list = new List<Requirement>();
        if (reward_list != null)
        {
            for (int i = 0; i < reward_list.Count; i++)
            {
                require_list.Add(ParseRequire(reward_list[i], reduce_resource));
            }
        }
        FillCheck(ref check, require_list);
        return check;
    }

    private static void FillCheck(ref CheckRequirement check, List<Requirement> require_list)
    {
        ulong lack_classify = 0UL;
        for (int i = 0; i < require_list.Count; i++)
        {
            if (!require_list[i].m_meeted && require_list[i].m_type >= 0 && require_list[i].m_type < 64)
            {
                lack_classify |= 1UL << require_list[i].m_type;
            }
        }
        check.m_require_list = require_list;
        check.m_lack_classify = lack_classify;
        check.m_check_result = GetRequireCheckResult(lack_classify);
        check.m_max_gem_cost = ResourceToGem(require_list) + TimeToGem(check.m_time);
    }

    /// <summary>
    /// The check result from the kinds that lack: none, only resources and items (gems make up
    /// for them), or some other condition.
    /// </summary>
    public static int GetRequireCheckResult(ulong lack_classify)
    {
        if (lack_classify == 0UL)
        {
            return ACTION_REQUIRE_RESOURCE;
        }
        if ((lack_classify & ~GEM_REPLACEABLE_LACK) == 0UL)
        {
            return ACTION_REQUIRE_NOT_GEM;
        }
        return ACTION_REQUIRE_ORDER;
    }

    /// <summary>
    /// Whether the requirements of a level are met; reduce_resource lowers the resources needed.
    /// </summary>
    public static bool IsRequireMeeted(GameBaseData.Requirements data, int level, float reduce_resource = 0f)
    {
        return ParseRequireList(data, level, reduce_resource).m_check_result == ACTION_REQUIRE_RESOURCE;
    }

    /// <summary>
    /// Whether the conditions of a level that gems cannot buy (all but resources and items) are
    /// met, so the action may be forced with gems.
    /// </summary>
    public static bool CheckForceRequire(GameBaseData.Requirements data, int level)
    {
        int result = ParseRequireList(data, level).m_check_result;
        return result == ACTION_REQUIRE_RESOURCE || result == ACTION_REQUIRE_NOT_GEM;
    }

    /// <summary>
    /// The resources that lack for num times the requirements (all the resources asked for when
    /// with_all), by id, with the amount needed; the Resource window shows each against the stock.
    /// </summary>
    public static Dictionary<int, long> GetRequireResourceIdList(List<Requirement> require_list, int num, bool with_all = false)
    {
        Dictionary<int, long> list = new Dictionary<int, long>();
        if (require_list == null)
        {
            return list;
        }
        for (int i = 0; i < require_list.Count; i++)
        {
            Requirement require = require_list[i];
            if (require.m_type != (int)REWARD_TYPE.RESOURCE)
            {
                continue;
            }
            long need = (long)(require.m_require * (long)Math.Max(num, 1) / (require.m_reduce_resource + 1f));
            if ((with_all || need > require.m_own) && !list.ContainsKey(require.m_id))
            {
                list.Add(require.m_id, need);
            }
        }
        return list;
    }
    #endregion

    #region gems and exp
    private static int GetBasicFactor(int index, int fallback)
    {
        int factor = GameData.GetBasicFactor(index);
        return factor > 0 ? factor : fallback;
    }

    /// <summary>
    /// Gems that finish a wait of seconds at once: one per BASIC_INDEX_SECONDS_PER_GEM seconds
    /// begun, nothing for no wait.
    /// </summary>
    public static int TimeToGem(long seconds)
    {
        if (seconds <= 0)
        {
            return 0;
        }
        long per_gem = GetBasicFactor(BASIC_INDEX_SECONDS_PER_GEM, 60);
        return (int)((seconds + per_gem - 1) / per_gem);
    }

    /// <summary>
    /// Gems that buy an amount of resources: one per BASIC_INDEX_RESOURCE_PER_GEM begun.
    /// </summary>
    public static int SingleResourceToGem(long amount)
    {
        if (amount <= 0)
        {
            return 0;
        }
        long per_gem = GetBasicFactor(BASIC_INDEX_RESOURCE_PER_GEM, 100);
        return (int)((amount + per_gem - 1) / per_gem);
    }

    /// <summary>
    /// Gems that buy the resources that lack for the requirements.
    /// </summary>
    public static int ResourceToGem(List<Requirement> require_list)
    {
        int gems = 0;
        if (require_list == null)
        {
            return gems;
        }
        for (int i = 0; i < require_list.Count; i++)
        {
            Requirement require = require_list[i];
            long need = ReducedRequire(require);
            if (require.m_type == (int)REWARD_TYPE.RESOURCE && need > require.m_own)
            {
                int gem = SingleResourceToGem(need - Math.Max(0L, require.m_own));
                if (require.m_reduce_gem > 0f)
                {
                    gem = (int)Math.Ceiling(gem / (1f + require.m_reduce_gem));
                }
                gems += gem;
            }
        }
        return gems;
    }

    /// <summary>
    /// Seconds of a building or research that may be finished for free.
    /// </summary>
    public static int GetFreeInstantTime()
    {
        return GameData.GetBasicFactor(BASIC_INDEX_FREE_INSTANT_TIME);
    }

    public static int BuildingTimeToExp(long seconds)
    {
        return (int)(Math.Max(0L, seconds) / GetBasicFactor(BASIC_INDEX_BUILDING_SECONDS_PER_EXP, 60));
    }

    public static int TrainTimeToExp(long seconds)
    {
        return (int)(Math.Max(0L, seconds) / GetBasicFactor(BASIC_INDEX_TRAIN_SECONDS_PER_EXP, 60));
    }

    /// <summary>
    /// Gem price from which spending is confirmed first.
    /// </summary>
    public static int GetConsumeRemind()
    {
        return GameData.GetBasicFactor(BASIC_INDEX_CONSUME_REMIND);
    }
    #endregion

    #region troops, resources and buildings of marches and reports
    /// <summary>
    /// Troops held as an array of counts by troop id (series 0), or of an NPC series.
    /// </summary>
    public static List<TroopSize> ParseTroopList(JSONObject json, int series = 0)
    {
        List<TroopSize> list = new List<TroopSize>();
        if (!JSONObject.IsValid(json) || !json.IsArray())
        {
            return list;
        }
        List<GameBaseData.Troop> troop_list = GameData.GetTroopList();
        int count = Math.Min(json.list_count, troop_list.Count);
        for (int i = 0; i < count; i++)
        {
            int num = json[i].AsInt();
            if (num <= 0)
            {
                continue;
            }
            GameBaseData.Troop.Attribute attribute = troop_list[i].a;
            TroopSize troop = new TroopSize();
            troop.m_id = i;
            troop.m_num = num;
            troop.m_force = attribute.a9;
            troop.m_tier = attribute.a6;
            troop.m_category = attribute.a5;
            troop.m_ethnicity = attribute.a23;
            troop.m_display_order = attribute.a16;
            troop.m_troop_type = 0;
            troop.m_icon_name = series == 0 ? GetIconName(ICON_TYPE.TROOP, i) : GetSeriesIconName(ICON_TYPE.EVIL_TROOP, series, i);
            DocmBaseData.Troop doc_troop = new DocmBaseData.Troop();
            troop.m_name = DocmData.TryGetTroopById(i, ref doc_troop) ? doc_troop.name : (series * 1000 + i).ToString();
            list.Add(troop);
        }
        SortTroop(ref list);
        return list;
    }

    /// <summary>
    /// The traps of the city wall, as ParseTroopList for forts.
    /// </summary>
    public static List<TroopSize> ParseCitywallList(JSONObject json, int series = 0)
    {
        List<TroopSize> list = new List<TroopSize>();
        if (!JSONObject.IsValid(json) || !json.IsArray())
        {
            return list;
        }
        List<GameBaseData.Fort> fort_list = GameData.GetFortList();
        int count = Math.Min(json.list_count, fort_list.Count);
        for (int i = 0; i < count; i++)
        {
            int num = json[i].AsInt();
            if (num <= 0)
            {
                continue;
            }
            TroopSize fort = new TroopSize();
            fort.m_id = i;
            fort.m_num = num;
            fort.m_force = fort_list[i].a.a9;
            fort.m_tier = fort_list[i].a.a6;
            fort.m_category = fort_list[i].a.a5;
            fort.m_ethnicity = fort_list[i].a.a23;
            fort.m_display_order = fort_list[i].a.a16;
            fort.m_troop_type = 1;
            fort.m_icon_name = series == 0 ? GetIconName(ICON_TYPE.CITY_WALL, i) : GetSeriesIconName(ICON_TYPE.EVIL_FORT, series, i);
            DocmBaseData.Fort doc_fort = new DocmBaseData.Fort();
            fort.m_name = DocmData.TryFortById(i, ref doc_fort) ? doc_fort.name : string.Empty;
            list.Add(fort);
        }
        SortTrap(ref list);
        return list;
    }

    /// <summary>
    /// Troops in display order, the higher tier first among equals.
    /// </summary>
    public static void SortTroop(ref List<TroopSize> list)
    {
        if (list == null)
        {
            return;
        }
        list.Sort(delegate (TroopSize a, TroopSize b)
        {
            if (a.m_display_order != b.m_display_order)
            {
                return a.m_display_order.CompareTo(b.m_display_order);
            }
            if (a.m_tier != b.m_tier)
            {
                return b.m_tier.CompareTo(a.m_tier);
            }
            return a.m_id.CompareTo(b.m_id);
        });
    }

    public static void SortTrap(ref List<TroopSize> list)
    {
        SortTroop(ref list);
    }

    public static int GetTotalTroopNum(List<TroopSize> list)
    {
        int num = 0;
        if (list != null)
        {
            for (int i = 0; i < list.Count; i++)
            {
                num += list[i].m_num;
            }
        }
        return num;
    }

    public static long GetTotalTroopForce(List<TroopSize> list)
    {
        long force = 0;
        if (list != null)
        {
            for (int i = 0; i < list.Count; i++)
            {
                force += (long)list[i].m_num * list[i].m_force;
            }
        }
        return force;
    }

    /// <summary>
    /// What the troops can carry: each troop's load (the troop table's a4) times its count.
    /// </summary>
    public static int GetTotalTroopLoad(List<TroopSize> list)
    {
        long load = 0;
        if (list == null)
        {
            return 0;
        }
        List<GameBaseData.Troop> troop_list = GameData.GetTroopList();
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].m_troop_type == 0 && list[i].m_id >= 0 && list[i].m_id < troop_list.Count)
            {
                load += (long)list[i].m_num * troop_list[list[i].m_id].a.a4;
            }
        }
        return (int)Math.Min(load, int.MaxValue);
    }

    /// <summary>
    /// Resources held as an array of amounts by resource id.
    /// </summary>
    public static List<Resource> ParseResourceList(JSONObject json)
    {
        List<Resource> list = new List<Resource>();
        if (!JSONObject.IsValid(json) || !json.IsArray())
        {
            return list;
        }
        for (int i = 0; i < json.list_count; i++)
        {
            list.Add(NewResource(i, json[i].AsLong()));
        }
        return list;
    }

    /// <summary>
    /// The resources a scout saw: an array of amounts by resource id, or of [id, amount] pairs.
    /// </summary>
    public static List<Resource> ParseScoutResourceList(JSONObject json)
    {
        List<Resource> list = new List<Resource>();
        if (!JSONObject.IsValid(json) || !json.IsArray())
        {
            return list;
        }
        for (int i = 0; i < json.list_count; i++)
        {
            JSONObject entry = json[i];
            if (entry.IsArray() && entry.list_count > 1)
            {
                list.Add(NewResource(entry[0].AsInt(), entry[1].AsLong()));
            }
            else
            {
                list.Add(NewResource(i, entry.AsLong()));
            }
        }
        return list;
    }

    private static Resource NewResource(int id, long amount)
    {
        Resource resource = new Resource();
        resource.m_id = id;
        resource.m_own = amount;
        resource.m_name = DocmData.GetResourceNameById(id);
        resource.m_icon_name = GetIconName(ICON_TYPE.RESOURCE_MIN_ICON, id);
        resource.m_is_unlock = true;
        return resource;
    }

    /// <summary>
    /// Buildings a scout saw: [id, level] pairs, or an object of building id to level.
    /// </summary>
    public static List<BuildingBasic> ParseBuildingBasicList(JSONObject json)
    {
        List<BuildingBasic> list = new List<BuildingBasic>();
        if (!JSONObject.IsValid(json))
        {
            return list;
        }
        if (json.IsTable())
        {
            for (int i = 0; i < json.keys_count; i++)
            {
                int id;
                if (int.TryParse(json.keys[i], out id))
                {
                    list.Add(NewBuildingBasic(id, json[json.keys[i]].AsInt()));
                }
            }
        }
        else
        {
            for (int i = 0; i < json.list_count; i++)
            {
                JSONObject entry = json[i];
                if (entry.list_count > 1)
                {
                    list.Add(NewBuildingBasic(entry[0].AsInt(), entry[1].AsInt()));
                }
            }
        }
        return list;
    }

    private static BuildingBasic NewBuildingBasic(int id, int level)
    {
        BuildingBasic building = new BuildingBasic();
        building.m_id = id;
        building.m_level = level;
        building.m_icon_name = GetIconName(ICON_TYPE.BUILDING, id);
        DocmBaseData.Building doc_building = new DocmBaseData.Building();
        building.m_name = DocmData.TryBuildingById(id, ref doc_building) ? doc_building.name : id.ToString();
        building.m_extra_str = string.Empty;
        return building;
    }

    /// <summary>
    /// The knight of a march ({"id", "level"}); false when it has none.
    /// </summary>
    public static bool ParseKnight(ref KnightBrief knight, JSONObject json)
    {
        if (!JSONObject.IsObject(json) || !json.HasField("id") || json["id"].AsInt() < 0)
        {
            return false;
        }
        int level = json.HasField("level") ? json["level"].AsInt() : 0;
        knight = KnightModel.GetKnightBrief(json["id"].AsInt(), level);
        if (json.HasField("skin_id"))
        {
            knight.m_skin_id = json["skin_id"].AsInt();
        }
        return true;
    }

    /// <summary>
    /// The dragon of a march ({"name", "level", "icon_id", "skin_id"}); false when it has none.
    /// </summary>
    public static bool ParseDragon(ref DragonBrief dragon, JSONObject json)
    {
        if (!JSONObject.IsObject(json) || json.keys_count == 0)
        {
            return false;
        }
        dragon.m_name = json.HasField("name") ? json["name"].AsString() : string.Empty;
        dragon.m_level = json.HasField("level") ? json["level"].AsInt() : 0;
        dragon.m_icon_id = json.HasField("icon_id") ? json["icon_id"].AsInt() : 0;
        dragon.m_skin_id = json.HasField("skin_id") ? json["skin_id"].AsInt() : 0;
        int look = dragon.m_skin_id > 0 ? dragon.m_skin_id : dragon.m_icon_id;
        dragon.m_icon_name = GetIconName(ICON_TYPE.DRAGON_SMALL, look);
        dragon.m_icon_big = GetIconName(ICON_TYPE.DRAGON_BIG, look);
        return true;
    }
    #endregion

    #region widgets
    /// <summary>
    /// Centres the icon and label inside a button's info root after their text changed.
    /// </summary>
    public static void SetBtnInnerInfo(Transform root, Transform exclude = null)
    {
        if (root == null)
        {
            return;
        }
        bool exclude_active = exclude != null && exclude.gameObject.activeSelf;
        if (exclude_active)
        {
            exclude.gameObject.SetActive(false);
        }
        UiUtil.TransformContentAllignCenter(root);
        if (exclude_active)
        {
            exclude.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Stretches a red tip's background to the width of its number.
    /// </summary>
    public static void SetRedTipInfo(Transform label, Transform background)
    {
        if (label == null || background == null)
        {
            return;
        }
        UIWidget bg_widget = background.GetComponent<UIWidget>();
        if (bg_widget == null)
        {
            return;
        }
        Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(label);
        int padding = bg_widget.height / 2;
        bg_widget.width = Math.Max(bg_widget.height, (int)bounds.size.x + padding);
    }

    /// <summary>
    /// Fills the requirement rows: the icon, the name, and the player's amount over what is
    /// needed in the met or the not-met state.
    /// </summary>
    public static void SetRequireListValues(List<Transform> item_list, List<Requirement> require_list, bool show_own)
    {
        if (item_list == null || require_list == null)
        {
            return;
        }
        for (int i = 0; i < item_list.Count && i < require_list.Count; i++)
        {
            Requirement require = require_list[i];
            UITransform item = new UITransform(item_list[i]);
            item["item_icon_sp"].icon = require.m_icon_name;
            item["name_desc"].text = require.m_name;
            string value = show_own
                ? Util.LongValueToString(require.m_own, 1, 0) + "/" + Util.LongValueToString(ReducedRequire(require), 1, 0)
                : Util.LongValueToString(ReducedRequire(require), 1, 0);
            item["requirement_item_status"]["meet_status"].active = require.m_meeted;
            item["requirement_item_status"]["not_meet_status"].active = !require.m_meeted;
            if (require.m_meeted)
            {
                item["requirement_item_status"]["meet_status"]["Label"].text = value;
            }
            else
            {
                item["requirement_item_status"]["not_meet_status"]["Label"].text = value;
            }
        }
    }

    /// <summary>
    /// Fills the reward rows of an upgrade: the buffs first, then the rewards.
    /// </summary>
    public static void SetUpgradeRewardsListValues(List<Transform> item_list, List<BuffReward> buff_list, List<Reward> reward_list)
    {
        if (item_list == null)
        {
            return;
        }
        int buff_count = buff_list == null ? 0 : buff_list.Count;
        for (int i = 0; i < item_list.Count; i++)
        {
            UITransform item = new UITransform(item_list[i]);
            if (i < buff_count)
            {
                BuffReward buff = buff_list[i];
                item["icon"].icon = buff.m_icon_name;
                DocmBaseData.BuffInfo info = new DocmBaseData.BuffInfo();
                item["name_desc"].text = DocmData.TryBuffInfoById(buff.m_id, ref info) ? info.name : buff.m_id.ToString();
                item["num_desc"].text = GetBuffNumDesc(buff.m_id, buff.m_type, (int)buff.m_val);
            }
            else if (reward_list != null && i - buff_count < reward_list.Count)
            {
                Reward reward = reward_list[i - buff_count];
                item["icon"].icon = reward.m_icon_name;
                item["name_desc"].text = reward.m_name;
                item["num_desc"].text = Util.LongValueToCommaString(reward.m_num);
            }
        }
    }
    #endregion
}
