/*
 * Builds CrystalSuit view objects from the table returned by EquipData.GetCrystalSuitDict, finding
 * suits by id, by a crystal's list of suit ids, or by matching four crystals' type ids.
 * ParseCrystalSuit is the common path: it steps down to the highest table level not above the
 * requested one, then fills text, buffs, requirements, an icon id and the locked flag. Two lazily
 * built static dictionaries are shared across calls: one maps sorted crystal-type keys to suit
 * ids, the other caches icon ids per suit. The list-returning methods put unlocked suits ahead of
 * locked ones.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using UnityEngine;

/// <summary>
/// View object for one suit; the constructor starts it locked with m_icon_id left at zero until
/// ParseCrystalSuit fills it.
/// </summary>
public class CrystalSuit
{
    public int m_id;
    public string m_name;
    public string m_description;
    public List<int> m_required_crystals;
    public int m_crystal_lv;
    public List<Requirement> m_require_list;
    public List<BuffReward> m_buff_list;
    public int m_icon_id;
    public bool locked;

    public CrystalSuit()
    {
        m_id = -1;
        m_name = string.Empty;
        m_description = string.Empty;
        m_required_crystals = new List<int>();
        m_require_list = new List<Requirement>();
        m_crystal_lv = 0;
        m_buff_list = new List<BuffReward>();
        locked = true;
    }
}

public class CrystalSuitModel
{
    /// <summary>
    /// Suit matching reads exactly the first four crystals of a list; extra entries are ignored.
    /// </summary>
    public const int MIN_CRYSTAL_COUNT = 4;
    /// <summary>
    /// Crystals below this level cannot form a suit; ParseCrystalSuit uses the same floor of 6 as a
    /// literal.
    /// </summary>
    public const int MIN_CRYSTAL_LV = 6;
    /// <summary>
    /// Built once on first use by InitCrystalSuitKeyDict and not refreshed afterwards.
    /// </summary>
    static private Dictionary<string, int> m_crystal_suit_key_dict = null;
    /// <summary>
    /// Caches icon ids by suit id between ParseCrystalSuit calls; created there on first need.
    /// </summary>
    static private Dictionary<int, int> m_crystal_suit_icon_id_dict = null;

    static private void InitCrystalSuitKeyDict()
    {
        if (m_crystal_suit_key_dict == null)
        {
            Dictionary<int, EquipData.CrystalSuit> suits = EquipData.GetCrystalSuitDict();

            m_crystal_suit_key_dict = new Dictionary<string, int>();

            // 把用来拼凑key的几个id按顺序排序，然后拼凑到一起，作为dict的key
            foreach (KeyValuePair<int, EquipData.CrystalSuit> kvp in suits)
            {
                EquipData.CrystalSuit suit_brief = kvp.Value;
                int suit_id = kvp.Key;

                List<int> crystal_id_list = new List<int>();
                crystal_id_list.AddRange(suit_brief.a);
                crystal_id_list.Sort();

                StringBuilder key_sb = new StringBuilder();
                foreach (int crystal_id in crystal_id_list)
                {
                    // Ids are joined with no separator, e.g. 47, 12, 305 sort to 12, 47, 305 and
                    // give "1247305"; GetCrystalSuitByCrystals builds its key the same way so the
                    // two match.
                    key_sb.Append(crystal_id);
                }

                string key = key_sb.ToString();
                // Dictionary.Add throws if two suits produce the same key.
                m_crystal_suit_key_dict.Add(key, suit_id);
            }
        }
    }

    /// <summary>
    /// Returns null, not an empty list, when the table is null; otherwise each suit is parsed at
    /// the maximum crystal level and sorted by id.
    /// </summary>
    static public List<CrystalSuit> GetCrystalSuits()
    {
        List<CrystalSuit> crystal_suits = new List<CrystalSuit>();

        Dictionary<int, EquipData.CrystalSuit> suits = EquipData.GetCrystalSuitDict();
        if (suits == null)
        {
            return null;
        }

        foreach (KeyValuePair<int, EquipData.CrystalSuit> kvp in suits)
        {
            int suit_id = kvp.Key;
            EquipData.CrystalSuit suit_brief = kvp.Value;

            // Entries that ParseCrystalSuit rejects are skipped, so the sort below never sees
            // them.
            CrystalSuit parsed_suit = ParseCrystalSuit(suit_brief, suit_id ,MatterModel.GetCrystalMaxLevel());
            if (parsed_suit != null)
            {
                crystal_suits.Add(parsed_suit);
            }
        }

        // 按id排循序
        crystal_suits.Sort(delegate(CrystalSuit left, CrystalSuit right) {
            if (left.m_id > right.m_id)
            {
                return 1;
            }
            else if (left.m_id == right.m_id)
            {
                return 0;
            }
            else
            {
                return -1;
            }
        });


        // 处理已激活和未解锁下属优先级
        List<CrystalSuit> active_list = new List<CrystalSuit>();
        List<CrystalSuit> lock_list = new List<CrystalSuit>();

        // Suits are appended in id order, so each group keeps that order after the split.
        for (int i = 0, count = crystal_suits.Count; i < count; i++)
        {
            CrystalSuit crystal_suit = crystal_suits[i];

            if (crystal_suit.locked)
            {
                lock_list.Add(crystal_suit);
            }
            else
            {
                active_list.Add(crystal_suit);
            }
        }

        active_list.AddRange(lock_list);

        return active_list;
    }

    static public List<CrystalSuit> GetCrystalSuitsByCrystal(Matter crystal)
    {
        // A negative id or missing or empty suit list logs an error and returns a new empty list
        // rather than null.
        if (crystal.m_id < 0 || crystal.m_crystal_suit_id_list == null || crystal.m_crystal_suit_id_list.Count <= 0)
        {
            UnityEngine.Debug.LogError("[GetCrystalSuitsByIdList] Input suit ids is null or count 0.");
            return new List<CrystalSuit>();
        }
        
        List<CrystalSuit> active_list = new List<CrystalSuit>();
        List<CrystalSuit> lock_list = new List<CrystalSuit>();

        // Sorts the list object held by crystal in place, so the caller sees the ids reordered
        // afterwards.
        crystal.m_crystal_suit_id_list.Sort();
        for (int i = 0, count = crystal.m_crystal_suit_id_list.Count; i < count; i++)
        {
            // Every suit is evaluated at this crystal's own level.
            CrystalSuit suit = CrystalSuitModel.GetCrystalSuitById(crystal.m_crystal_suit_id_list[i], crystal.m_level);

            // Ids absent from the table or rejected by ParseCrystalSuit are dropped without adding
            // anything.
            if (suit != null)
            {
                if (suit.locked)
                {
                    lock_list.Add(suit);
                }
                else
                {
                    active_list.Add(suit);
                }
            }
        }

        active_list.AddRange(lock_list);

        return active_list;
    }
    
    /// <summary>
    /// crystals_min_lv is only the starting level for the step-down search in ParseCrystalSuit, not
    /// the exact level used.
    /// </summary>
    static public CrystalSuit GetCrystalSuitById(int id, int crystals_min_lv)
    {
        UnityEngine.Debug.LogError("[GetCrystalSuitById] id: " + id + ", lv: " + crystals_min_lv);

        if (id < 0)
        {
            UnityEngine.Debug.LogError("[GetCrystalSuitById] invalid id: " + id);
            return null;
        }

        Dictionary<int, EquipData.CrystalSuit> suits = EquipData.GetCrystalSuitDict();

        if (suits.ContainsKey(id))
        {
            EquipData.CrystalSuit suit_brief = suits[id];

            UnityEngine.Debug.LogError("[CrystalSuitModel] Found suit");
            return ParseCrystalSuit(suit_brief, id, crystals_min_lv);
        }
        else
        {
            UnityEngine.Debug.LogError("[CrystalSuitModel] Did not found suit: " + id);
            return null;
        }
    }
        
    static public CrystalSuit GetCrystalSuitByCrystals(List<Matter> crystal_list)
    {
        // Fewer than four crystals returns null.
        if (crystal_list.Count < MIN_CRYSTAL_COUNT)
        {
            UnityEngine.Debug.LogError("[GetCrystalSuitIdByCrystals] Require 4 crystals, current: " + crystal_list.Count);
            return null;
        }

        // 检查材料是否合法
        List<int> crystal_id_list = new List<int>();
        for (int i = 0; i < MIN_CRYSTAL_COUNT; i++)
        {
            Matter mat = crystal_list[i];
            // One under-level crystal among the first four rejects the whole set.
            if (mat.m_level < MIN_CRYSTAL_LV)
            {
                UnityEngine.Debug.LogError("[GetCrystalSuitIdByCrystals] Require least lv" + MIN_CRYSTAL_LV);
                return null;
            }

            crystal_id_list.Add(mat.m_type);
        }

        // 提取关键词（由4个关键类型id拼接，并作为dict的key）
        InitCrystalSuitKeyDict();

        // Sorting makes the key independent of slot order: types 9, 3, 7, 3 and 3, 9, 3, 7 both
        // give "3379".
        crystal_id_list.Sort();

        StringBuilder key_sb = new StringBuilder();
        foreach (int res_id in crystal_id_list)
        {
            key_sb.Append(res_id);
        }
        string key = key_sb.ToString();

        if (m_crystal_suit_key_dict.ContainsKey(key))
        {
            int crystal_suit_id = m_crystal_suit_key_dict[key];

            // 找出材料里的最低等级（因为结果集是一个系列的锻造方式，按最低的算）
            List<int> lv_list = new List<int>();
            // Example: levels 8, 6, 9, 7 sort to 6, 7, 8, 9 and level 6 is passed on.
            for (int i = 0; i < MIN_CRYSTAL_COUNT; i++)
            {
                lv_list.Add(crystal_list[i].m_level);
            }
            lv_list.Sort();
            return GetCrystalSuitById(crystal_suit_id, lv_list[0]);
        }

        // No suit matches this type combination.
        return null;
    }

    static private CrystalSuit ParseCrystalSuit(EquipData.CrystalSuit suit_brief, int id, int crystals_min_lv)
    {
        int min_lv = crystals_min_lv;
        // Steps down until the level table under f[4].a1 has an entry; with entries 6, 8 and 10, a
        // request of 9 settles on 8, 12 settles on 10, and 5 drops to 4 and returns null. Level 6
        // is still tried because the floor check follows the decrement.
        while (!suit_brief.f[4].a1.ContainsKey(min_lv))
        {
            min_lv = min_lv - 1;

            if (min_lv < 6)
            {
                return null;
            }
        }

        CrystalSuit suit = new CrystalSuit();
        suit.m_id = id;

        var static_data = new DocmBaseData.CrystalSuit();
        // A missing text entry does not reject the suit; placeholder name and description are used
        // instead.
        if(DocmData.TryCrystalSuitById(id, ref static_data))
        {
            suit.m_name = static_data.name;
            suit.m_description = static_data.desc;
        }
        else
        {
            suit.m_name = "Crystal name : " + id + " not exist";
            suit.m_description = "Crystal desc : " + id + " not exist";
        }

        // Assigns the same list object as suit_brief.a, not a copy.
        suit.m_required_crystals = suit_brief.a;
        suit.m_crystal_lv = min_lv;
        List<GameBaseData.Buff> buff_list_json = suit_brief.f[4].a1[min_lv].list;

        // A null buff list rejects the suit even though its level was found.
        if (buff_list_json == null)
        {
            UnityEngine.Debug.LogError("[ParseCrystalSuit] Buff list is null.");
            return null;
        }

        // The ids in f[4].b supply the bonus rate applied to percentage-type buffs.
        suit.m_buff_list = ParseSuitBuffList(buff_list_json, suit_brief.f[4].b);

        suit.m_require_list = new List<Requirement>();
        suit.m_require_list = DataUtil.ParseRequireList(suit_brief.r).m_require_list;

        if (m_crystal_suit_icon_id_dict == null)
        {
            m_crystal_suit_icon_id_dict = new Dictionary<int, int>();
        }

        if (m_crystal_suit_icon_id_dict.ContainsKey(suit.m_id))
        {
            suit.m_icon_id = m_crystal_suit_icon_id_dict[suit.m_id];
        }
        else
        {
            // The icon comes from the research linked to the first id in f[4].b, and is cached so
            // this lookup runs once per suit.
            int research_id = ResearchModel.GeteResearchIdByBuffId(suit_brief.f[4].b[0]);
            if (research_id > 0)
            {
                suit.m_icon_id = research_id;
                m_crystal_suit_icon_id_dict.Add(suit.m_id, suit.m_icon_id);
            }
            else
            {
                // 找不到相关科技则记录第一个ID
                suit.m_icon_id = suit.m_require_list[0].m_id;
                m_crystal_suit_icon_id_dict.Add(suit.m_id, suit.m_icon_id);
            }
        }

        // Starts unlocked and locks on the first type-8 requirement whose ResearchModel.GetLevel
        // result is below m_require; other requirement types never lock the suit here.
        suit.locked = false;
        foreach (Requirement req in suit.m_require_list)
        {
            if (req.m_type == 8)
            {
                int my_lv = ResearchModel.GetLevel(req.m_id);
                if (my_lv < req.m_require)
                {
                    suit.locked = true;
                    break;
                }
            }
        }

        return suit;
    }
    
    static private List<BuffReward> ParseSuitBuffList(List<GameBaseData.Buff> base_buff_list_json, List<int> addition_buff_list_json)
    {
        List<BuffReward> buff_list = new List<BuffReward>();

        int addition_rate = 0;
        // Sums the totals of all bonus buff ids into one rate in ten-thousandths.
        foreach (int addition_buff_id in addition_buff_list_json)
        {
            addition_rate += BuffModel.GetTotalBuff(addition_buff_id, true);
        }

        foreach (GameBaseData.Buff json_buff in base_buff_list_json)
        {
            BuffReward buff = new BuffReward();
            // Entries 0, 1 and 3 of each row are id, value and type; entry 2 is not read.
            buff.m_id = json_buff.list[0];
            buff.m_val = json_buff.list[1];
            buff.m_type = json_buff.list[3];

            if (buff.m_type == 1)
            {
                // Only type 1 values are scaled: a value of 500 with addition_rate 2500 becomes
                // 500 * 12500 / 10000 = 625.
                buff.m_val = buff.m_val * (10000 + addition_rate) / 10000L;
            }

            DocmBaseData.BuffInfo static_data = new DocmBaseData.BuffInfo();
            if (DocmData.TryBuffInfoById(buff.m_id, ref static_data))
            {
                buff.m_name = static_data.name;
            }
            else
            {
                buff.m_name = "buff docm not exist:" + buff.m_id;
            }
            // Display order is the buff's real value from DataUtil.GetBuffRewardRealVal cast to
            // int.
            buff.m_display_order = (int)DataUtil.GetBuffRewardRealVal(buff.m_type, buff.m_val);
            buff.m_category = BuffInfoModel.GetBuffRewardCategoryById(buff.m_id);
            buff.m_buff_equip_attr = BuffInfoModel.GetBuffEquipAttributeById(buff.m_id);
            buff_list.Add(buff);
        }

        return buff_list;
    }
}
