/*
 * Builds Matter values for matter types 0 to 3 by joining static EquipData tables with the
 * player's owned counts from UserData JSON. It serves them as sorted lists, filtered lists, counts
 * and combine estimates. ParseMatter is the one path from a table row to a Matter, and every list
 * getter reaches it directly or through GetMatterById, then sorts with SortMatter. The filters
 * take such lists and narrow them by selected buff attributes or equipment series. Names and
 * descriptions come from DocmData lookups keyed by the type part of an id, and the request
 * builders turn a Matter into server parameters.
 */
using System.Collections.Generic;

/// <summary>
/// Matter: material and equipment
/// </summary>
public struct Matter
{
    public int m_matter_type;                           // 0: matel 1:soul 2:parts 3:Crystal
    /// <summary>
    /// GetMatterById and GetMaxLevelMatterByType leave this at -1 when no static table row matches,
    /// which is how callers tell a missing matter apart.
    /// </summary>
    public int m_id;
    public string m_name;
    public string m_desc;
    /// <summary>
    /// Owned count read from the player's JSON for this matter type; it is 0 when the id is not
    /// listed there.
    /// </summary>
    public int m_num;
    public int m_type;
    public int m_level;
    public string m_icon_name;
    public string m_quality_icon;                       // icon name
    public int m_display_order;
    public int m_upgrade_id;
    public int m_series_id;                              // series id
    public List<EquipBuffBrief> m_ebb_list;             // the buff of the matter
    public int m_cost_time;                             // craft time
    public int m_cost_gold;                             // craft gold
    public int m_pos;                                   // 装备位置
    public bool m_can_combine;                          // can combine upgrade
    public int m_crystal_type;
    public long m_npc_price;
    public List<Requirement> m_require_list;
    public List<int> m_crystal_suit_id_list;

    /// <summary>
    /// True only for matter types 0, 1 and 2, so crystals can't be sold.
    /// </summary>
    public bool IsCanSell()
    {
        return m_matter_type == 0 || m_matter_type == 1 || m_matter_type == 2;
    }
}

public class MatterModel
{
    #region model logic
    /// <summary>
    /// Takes the level as the last decimal digit of each crystal id and returns the largest; for
    /// example, ids 2013 and 2016 give 6. An empty crystal table gives 0.
    /// </summary>
    public static int GetCrystalMaxLevel()
    {
        int lv = 0;
        Dictionary<int, EquipData.Matter> crystal_ids = EquipData.GetCrystalDict();
        foreach (KeyValuePair<int, EquipData.Matter> kvp in crystal_ids)
        {
            if (lv < kvp.Key % 10)
                lv = kvp.Key % 10;
        }

        return lv;
    }

    // judge is crystal
    public static bool IsCrystal(int matter_type)
    {
        // Types 3 and 4 both count as crystals; FilterMatterList applies the same test before its
        // crystal-suit check.
        if (matter_type == 3 || matter_type == 4)
            return true;

       return false;
    }

    /// <summary>
    /// Returns a Matter whose m_id is -1 when the type is not 0 to 3 or the id has no table row;
    /// otherwise returns the fully parsed entry, including its owned count.
    /// </summary>
    public static Matter GetMatterById(int matter_type, int id)
    {
        Matter m = new Matter();
        m.m_id = -1;

        EquipData.Matter data = new EquipData.Matter();
        if (GetMatterGameJson(matter_type, id, ref data))
        {
            m = ParseMatter(data, id, matter_type);
        }

        return m;
    }

    /// <summary>
    /// Scans the buff list for buff id 265 and stops at the first hit; m_ebb_list must not be null.
    /// </summary>
    public static bool MatterHasMulitBuff(Matter matter)
    {
        for (int i = 0; i < matter.m_ebb_list.Count; i++)
        {
            if (matter.m_ebb_list[i].m_id == 265)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Walks the whole static table for the matter type rather than the player's holdings, keeping
    /// rows whose first b entry equals type. With filter_owner true, only rows the player holds at
    /// least one of are kept. An unhandled matter_type leaves data null and yields an empty list.
    /// </summary>
    public static List<Matter> GetMatterListByType(int matter_type, int type, bool filter_owner = true)
    {
        List<Matter> m_list = new List<Matter>();

        Dictionary<int, EquipData.Matter> data = null;
        switch (matter_type)
        {
            case 0:
                data = EquipData.GetMaterialDict();
                break;
            case 3:
                data = EquipData.GetCrystalDict();
                break;
            case 1:
                data = EquipData.GetSoulDict();
                break;
            case 2:
                data = EquipData.GetPartsDict();
                break;
        }

        if (data != null)
        {
            foreach (KeyValuePair<int, EquipData.Matter> kvp in data)
            {
                if(kvp.Value.b[0] == type)
                {
                    Matter m = ParseMatter(kvp.Value, kvp.Key, matter_type);

                    if (m.m_num > 0 || !filter_owner)
                        m_list.Add(m);
                }
            }
        }

        m_list.Sort(SortMatter);

        return m_list;
    }

    public static List<Matter> FilterMatterList(List<Matter> matter_list, List<FilterItem> fi_list)
    {
        // A null or empty filter list returns the input list itself, not a copy, so later changes
        // to the result also change the caller's list.
        if (fi_list == null || fi_list.Count == 0)
            return matter_list;

        // Only selected filter items count; if none is selected, filter_ids stays empty, nothing
        // can match and the result is an empty list.
        List<int> filter_ids = new List<int>();
        for (int i = 0; i < fi_list.Count; i++)
        {
            if(fi_list[i].m_selected)
                filter_ids.Add(fi_list[i].m_id);
        }

        List<Matter> filter_matter_list = new List<Matter>();
        for (int i = 0; i < matter_list.Count; i++)
        {
            Matter m = matter_list[i];
            
            List<EquipBuffBrief> m_ebbs = m.m_ebb_list;

            // A matter is added at most once: the loop breaks on its first matching buff, and the
            // crystal-suit check below runs only when no direct buff matched.
            bool has_filter = false;
            for (int j = 0; j < m_ebbs.Count; j++)
            {
                if (filter_ids.Contains(m_ebbs[j].m_buff_equip_attr))
                {
                    filter_matter_list.Add(m);

                    has_filter = true;
                    break;
                }
            }
            if (!has_filter)
            {
                if (m.m_matter_type == 3 || m.m_matter_type == 4)
                {
                    // Only crystals of level 6 or higher are checked against their crystal suits,
                    // and locked suits are skipped, so other crystals pass only through their own
                    // buffs.
                    if (m.m_level >= 6)
                    {
                        List<CrystalSuit> cst_list = CrystalSuitModel.GetCrystalSuitsByCrystal(m);
                        foreach (CrystalSuit cst in cst_list)
                        {
                            if (cst.locked)
                                continue;

                            foreach (BuffReward br in cst.m_buff_list)
                            {
                                if (filter_ids.Contains(br.m_buff_equip_attr))
                                {
                                    filter_matter_list.Add(m);

                                    has_filter = true;
                                    break;
                                }
                            }

                            // Leaves the suit loop once a suit buff matched, so a later suit can't
                            // add the matter a second time.
                            if (has_filter)
                                break;
                        }
                    }
                }
            }
        }

        return filter_matter_list;
    }

    public static List<Matter> FilterMatterListBySeries(List<Matter> matter_list, List<FilterItem> fi_list)
    {
        // As in FilterMatterList, no filters returns the input list unchanged.
        if (fi_list == null || fi_list.Count <= 0)
            return matter_list;

        HashSet<int> filter_ids = new HashSet<int>();
        for (int i = 0; i < fi_list.Count; i++)
        {
            if (fi_list[i].m_selected)
                filter_ids.Add(fi_list[i].m_id);
        }

        // Collects the second value of each c buff from every equipment whose b.a5 is a selected
        // id, skipping buffs whose first value is 3 or 45. A matter is then kept when its m_type
        // is in that set. Example: with selected id 7, an equipment with a5 7 and buffs [3, 12]
        // and [20, 15] adds only 15, so matters of type 15 survive.
        HashSet<int> equip_suits = new HashSet<int>();
        Dictionary<long, EquipData.Equipment> all_equip = EquipData.GetEquipmentDict();
        foreach (KeyValuePair<long, EquipData.Equipment> kvp in all_equip)
        {
            int suit_id = kvp.Value.b.a5;

            if (filter_ids.Contains(suit_id))
            {
                for (int i = 0; i < kvp.Value.c.list.Count; i++)
                {
                    GameBaseData.Buff gd = kvp.Value.c.list[i];

                    if (gd.list[0] == 3 || gd.list[0] == 45)
                    {
                        continue;
                    }
                    else
                    {
                        equip_suits.Add(gd.list[1]);
                    }
                }
            }
        }


        List<Matter> filter_matter_list = new List<Matter>();
        for (int i = 0; i < matter_list.Count; i++)
        {
            Matter m = matter_list[i];

            if (equip_suits.Contains(m.m_type))
            {
                filter_matter_list.Add(m);
            }
        }

        return filter_matter_list;
    }

    public static List<Matter> FilterMatterList(int matter_type, List<int> fi_list)
    {
        List<Matter> matter_list = GetMatterList(matter_type);
        List<Matter> filter_matter_list = new List<Matter>();

        // An id of 0 in the list means no filtering and returns every held matter of the type.
        // Other ids keep a matter when any of its buffs has that equip attribute, adding it once.
        if (fi_list.Contains(0))
        {
            filter_matter_list = matter_list;
        }
        else
        {
            for (int i = 0; i < matter_list.Count; i++)
            {
                List<EquipBuffBrief> m_ebbs = matter_list[i].m_ebb_list;

                for (int j = 0; j < m_ebbs.Count; j++)
                {
                    if (fi_list.Contains(m_ebbs[j].m_buff_equip_attr))
                    {
                        filter_matter_list.Add(matter_list[i]);
                        break;
                    }
                }
            }
        }

        return filter_matter_list;
    }

    /// <summary>
    /// Builds the list from the keys of the player's JSON for the type, so it holds only matters
    /// the player has an entry for. Each key is parsed as an id, and entries with no static row
    /// come back with m_id -1 and are dropped.
    /// </summary>
    public static List<Matter> GetMatterList(int matter_type)
    {
        List<Matter> m_list = new List<Matter>();

        JSONObject user_data = GetMatterUserJson(matter_type);
        if (JSONObject.IsValid(user_data))
        {
            BetterList<string> keys = user_data.keys;

            for (int i = 0; i < user_data.keys_count; ++i)
            {
                string id = keys[i];
                Matter m = GetMatterById(matter_type, int.Parse(id));
                if (m.m_id != -1)
                    m_list.Add(m);
            }
        }

        m_list.Sort(SortMatter);

        return m_list;
    }

    /// <summary>
    /// Filters the player's held crystals (matter type 3) by m_crystal_type, which ParseMatter sets
    /// from b[5] and leaves at 0 when the row is shorter.
    /// </summary>
    public static List<Matter> GetCrystalListByType(int crystal_type)
    {
        List<Matter> m_list = new List<Matter>();

        List<Matter> crystal_list = GetMatterList(3);
        for (int i = 0; i < crystal_list.Count; i++)
        {
            if(crystal_list[i].m_crystal_type == crystal_type)
            {
                m_list.Add(crystal_list[i]);
            }
        }

        return m_list;
    }

    public static List<Matter> GetMatterList(int matter_type, int series_id)
    {
        List<Matter> m_list = new List<Matter>();

        JSONObject user_data = GetMatterUserJson(matter_type);
        if (JSONObject.IsValid(user_data))
        {
            BetterList<string> keys = user_data.keys;

            for (int i = 0; i < user_data.keys_count; ++i)
            {
                string id = keys[i];
                Matter m = GetMatterById(matter_type, int.Parse(id));
                // Both tests are needed: a missing row has m_id -1 and a default series id of 0,
                // so series_id 0 would otherwise match it.
                if (m.m_id != -1 && m.m_series_id == series_id)
                    m_list.Add(m);
            }
        }

        m_list.Sort(SortMatter);

        return m_list;
    }

    public static List<Matter> GetSoulMatterListByPos(int pos)
    {
        List<Matter> m_list = new List<Matter>();

        JSONObject user_data = GetMatterUserJson(1);
        if (JSONObject.IsValid(user_data))
        {
            BetterList<string> keys = user_data.keys;

            for (int i = 0; i < user_data.keys_count; ++i)
            {
                string id = keys[i];
                int id_i = 0;
                // TryParse leaves id_i at 0 when the key is not a number, and the lookup for id 0
                // then decides whether the entry is kept.
                int.TryParse(id, out id_i);
                Matter m = GetMatterById(1, id_i);

                // A pos of 0 selects held souls of every position.
                if (m.m_pos == pos || pos == 0)
                {
                    if(m.m_id != -1)
                        m_list.Add(m);
                }
            }
        }

        m_list.Sort(SortMatter);

        return m_list;
    }

    public static List<Matter> GetSoulMatterListByPos(int pos, int series_id)
    {
        List<Matter> m_list = new List<Matter>();

        return m_list;
    }

    public static List<Matter> GetMatterListBySeries(int matter_type, int series_id)
    {
        List<Matter> m_list = new List<Matter>();

        JSONObject user_data = GetMatterUserJson(matter_type);
        if (JSONObject.IsValid(user_data))
        {
            BetterList<string> keys = user_data.keys;

            for (int i = 0; i < user_data.keys_count; ++i)
            {
                string id = keys[i];
                int id_i = 0;
                int.TryParse(id, out id_i);
                Matter m = GetMatterById(matter_type, id_i);

                if (m.m_series_id == series_id)
                {
                    m_list.Add(m);
                }
            }
        }

        m_list.Sort(SortMatter);

        return m_list;
    }

    /// <summary>
    /// Reads the static parts table, not the player's holdings, and keeps rows whose b[5] equals
    /// series_id and whose id ends in the digit 6. Counts are still filled in, so m_num may be 0.
    /// </summary>
    public static List<Matter> GetMaxLevelPartsListBySeries(int series_id)
    {
        List<Matter> m_list = new List<Matter>();

        Dictionary<int, EquipData.Matter> data = null;

        data = EquipData.GetPartsDict();

        if (data != null)
        {
            foreach (KeyValuePair<int, EquipData.Matter> kvp in data)
            {
                if (kvp.Value.b[5] == series_id && kvp.Key % 10 == 6)
                {
                    Matter m = ParseMatter(kvp.Value, kvp.Key, 2);

                    m_list.Add(m);
                }
            }
        }

        m_list.Sort(SortMatter);

        return m_list;
    }

    public static List<Matter> GetPartsMatterListByBuff(int buff_equip_id)
    {
        List<Matter> m_list = new List<Matter>();

        JSONObject user_data = GetMatterUserJson(2);
        Dictionary<int, EquipData.Matter> data = EquipData.GetPartsDict();
        // Needs both the player's parts JSON and a non-empty parts table; held ids absent from the
        // table are skipped.
        if (JSONObject.IsValid(user_data) && data.Count > 0)
        {
            BetterList<string> keys = user_data.keys;

            for (int i = 0; i < user_data.keys_count; ++i)
            {
                string id = keys[i];
                int id_i = 0;
                int.TryParse(id, out id_i);
                EquipData.Matter mat;
                if (!data.TryGetValue(id_i, out mat))
                    continue;

                foreach (KeyValuePair<int, GameBaseData.Buff> buff in mat.buff.dict)
                {
                    // A buff_equip_id of 0 matches any part with at least one buff. The break
                    // after the first match adds each part once even when several buffs match.
                    if (BuffInfoModel.GetBuffEquipAttributeById(buff.Key) == buff_equip_id || buff_equip_id == 0)
                    {
                        Matter m = GetMatterById(2, int.Parse(id));
                        if (m.m_id != -1)
                            m_list.Add(m);
                        break;
                    }
                }
            }
        }

        m_list.Sort(SortMatter);

        return m_list;
    }

    /// <summary>
    /// sort
    /// </summary>
    /// <param name="mat1"></param>
    /// <param name="mat2"></param>
    /// <returns></returns>
    static int SortMatter(Matter mat1, Matter mat2)
    {
        // Matters of different types sort by m_display_order descending, so display orders 5 and 3
        // put the 5 first; matters of the same type sort by level ascending. Different types with
        // equal display order compare as equal, leaving their relative order to List.Sort, which
        // is not stable.
        if (mat1.m_type != mat2.m_type)
            return mat2.m_display_order.CompareTo(mat1.m_display_order);
        return mat1.m_level.CompareTo(mat2.m_level);
    }

    public static int GetMatterNumById(int matter_type, int id)
    {
        int matter_num = 0;

        JSONObject data = GetMatterUserJson(matter_type);
        if (JSONObject.IsValid(data))
        {
            // The count is stored under the id as a string key and read as a long, then cast to
            // int; an id absent from the JSON, or invalid JSON, gives 0.
            if (data.HasField(id.ToString()))
                matter_num = (int)data[id.ToString()].l;
        }

        return matter_num;
    }

    public static int GetMatterNumByType(int matter_type, int type)
    {
        int num = 0;
        // Sums the held counts of the six ids that EquipmentModel.LevelTypelToId builds for this
        // type, levels 1 to 6.
        for (int i = 1; i <= 6; i++)
        {
            num += GetMatterNumById(matter_type, EquipmentModel.LevelTypelToId(type, i));
        }

        return num;
    }

    public static Dictionary<int, int> GetCanCombineMatterListByType(int matter_type, int type)
    {
        Dictionary <int, int> combine_list = new Dictionary<int,int>();

        // num carries how many items of level i could be made by combining four of level i - 1,
        // including items that were themselves made from the level below. Example: 9 at level 1
        // and 2 at level 2 give num 2 at level 2 ((9 + 0) / 4) and num 1 at level 3 ((2 + 2) / 4),
        // so the result is {2: 2, 3: 1}.
        int num = 0;
        for (int i = 1; i <= 6; i++)
        {
            int combine_num = 0;

            int cur_level_num = GetMatterNumById(matter_type, EquipmentModel.LevelTypelToId(type, i));
            combine_num = (cur_level_num + num) / 4;
            // Levels with nothing to gain are left out, and level 1 is never a key; what level 6
            // could combine into is not reported.
            if (num > 0)
            {
                combine_list.Add(i, num);
            }
            num = combine_num;
        }

        return combine_list;
    }

    public static int GetMatterMaxLevelByType(int matter_type, int type)
    {
        int max_level = 0;

        // The loop runs upward, so the last level with a positive count wins, and 0 means none is
        // held.
        for (int i = 1; i <= 6; i++)
        {
            int level_num = GetMatterNumById(matter_type, EquipmentModel.LevelTypelToId(type, i));

            if (level_num > 0)
                max_level = i;
        }

        return max_level;
    }

    public static Matter GetMaxLevelMatterByType(int matter_type, int type)
    {
        int matter_id = -1;

        for (int i = 1; i <= 6; i++)
        {
            int id = EquipmentModel.LevelTypelToId(type, i);
            int level_num = GetMatterNumById(matter_type, id);

            if (level_num > 0)
                matter_id = id;
        }

        // Returns a Matter with m_id -1 when no level of the type is held.
        Matter m = new Matter();
        m.m_id = -1;

        if (matter_id != -1)
        {
            m = GetMatterById(matter_type, matter_id);
        }

        return m;
    }

    /// <summary>
    /// get matter
    /// </summary>
    /// <param name="matter_type"></param>
    /// <param name="id"></param>
    /// <returns></returns>
    static bool GetMatterGameJson(int matter_type, int id, ref EquipData.Matter data)
    {
        // Each lookup fills a fresh local and copies it into data only on success. On failure, or
        // for a matter type outside 0 to 3, the caller's data is left as passed and false is
        // returned.
        bool ret = false;
        switch (matter_type)
        {
            case 0:
                EquipData.Matter d = new EquipData.Matter();
                if (EquipData.TryMaterialById(id, ref d))
                {
                    data = d;
                    ret = true;
                }
                break;
            case 3:
                EquipData.Matter d1 = new EquipData.Matter();
                if (EquipData.TryCrystalById(id, ref d1))
                {
                    data = d1;
                    ret = true;
                }
                break;
            case 1:
                EquipData.Matter d2 = new EquipData.Matter();
                if (EquipData.TrySoulById(id, ref d2))
                {
                    data = d2;
                    ret = true;
                }
                break;
            case 2:
                EquipData.Matter d3 = new EquipData.Matter();
                if (EquipData.TryPartsById(id, ref d3))
                {
                    data = d3;
                    ret = true;
                }
                break;
        }

        return ret;
    }

    static JSONObject GetMatterUserJson(int matter_type)
    {
        switch (matter_type)
        {
            case 0:
                return UserData.GetMaterialJson();
            case 3:
                return UserData.GetCrystalJson();
            case 1:
                return UserData.GetSoulJson();
            case 2:
                // Matter type 2 reads the fragment JSON, so parts counts come from there.
                return UserData.GetFragmentJson();
        }

        // Any other matter type gets null, which the callers here check with JSONObject.IsValid
        // before reading.
        return null;
    }

    static Matter ParseMatter(EquipData.Matter data, int id, int matter_type)
    {
        Matter m = new Matter();

        m.m_id = id;
        m.m_matter_type = matter_type;
        // Name and description are keyed by the type part of the id from
        // EquipmentModel.IdToLevelType, not by the full id, so all levels of one type share them.
        m.m_name = GetMatterName(matter_type, EquipmentModel.IdToLevelType(id).m_type);
        m.m_desc = GetMatterDesc(matter_type, EquipmentModel.IdToLevelType(id).m_type);
        m.m_ebb_list = new List<EquipBuffBrief>();

        m.m_num = 0;
        JSONObject data_user = GetMatterUserJson(matter_type);
        if (JSONObject.IsValid(data_user))
        {
            if (data_user.HasField(id.ToString()))
                m.m_num = (int)data_user[id.ToString()].l;
        }
            
        // Layout of b as read here: [0] type, [1] level, [3] display order, [4] upgrade id, [5]
        // crystal type for crystals or series id for souls and parts, and [6] position for souls.
        // The sell price sits at [6] for types 0, 2 and 3 and at [7] for souls, because [6] holds
        // the position. Each optional index is guarded by a Count check, so a short row leaves the
        // field at its default.
        if (data.b != null)
        {
            m.m_type = data.b[0];
            m.m_level = data.b[1];
            m.m_display_order = data.b[3];
            m.m_upgrade_id = data.b[4];

            m.m_crystal_type = 0; // 水晶核心 
            if (m.m_matter_type == 3 && data.b.Count > 5)
            {
                m.m_crystal_type = data.b[5];
            }

            if ((m.m_matter_type == 1 || m.m_matter_type == 2) && data.b.Count > 5)
            {
                m.m_series_id = data.b[5];
            }

            if (m.m_matter_type == 1 && data.b.Count > 6)
            {
                m.m_pos = data.b[6];
            }

            if(m.m_matter_type == 0)
            {
                if (data.b.Count > 6)
                    m.m_npc_price = data.b[6];
            }
            else if(m.m_matter_type == 1)
            {
                if (data.b.Count > 7)
                    m.m_npc_price = data.b[7];
            }
            else if (m.m_matter_type == 2)
            {
                if (data.b.Count > 6)
                    m.m_npc_price = data.b[6];
            }
            else if (m.m_matter_type == 3)
            {
                if (data.b.Count > 6)
                    m.m_npc_price = data.b[6];
            }
        }

        if (data.s != null)
        {
            m.m_crystal_suit_id_list = data.s;
        }

        // Craft time and gold are read only when c has at least two entries; otherwise both stay
        // 0.
        if (data.c != null && data.c.Count >= 2)
        {
            m.m_cost_time = data.c[0];
            m.m_cost_gold = data.c[1];
        }

        if (data.buff.dict != null)
        {
            m.m_ebb_list = EquipmentModel.ParseGameEquipBuffBriefList(data.buff.dict);
        }

        if (data.r.r0 != null || data.r.r1 != null)
        {
            m.m_require_list = DataUtil.ParseRequireList(data.r).m_require_list;
        }

        // Outside release builds the id is prefixed to the name, so id 1016 named Iron shows as
        // "1016-Iron".
        if (!Const.IS_RELEASE)
        {
            m.m_name = m.m_id + "-" + m.m_name;
        }
        
        // Must run after m_num and m_upgrade_id are set above, since CanCombine reads both.
        m.m_can_combine = CanCombine(m);

        // Icons depend on m_type and m_level, so they are set last from the parsed values.
        m.m_icon_name = GetMatterIcon(matter_type, m.m_type, m.m_level);
        m.m_quality_icon = DataUtil.GetIconName(ICON_TYPE.EQUIPMENT_QUALITY, m.m_level);
        return m;
    }

    static bool CanCombine(Matter mat)
    {
        // An upgrade id of -1 leaves nothing to combine into. At least four held items are
        // required, the same ratio GetCanCombineMatterListByType divides by.
        if (mat.m_upgrade_id == -1)
            return false;

        if (mat.m_num < 4)
            return false;

        return true;
    }

    #endregion

    #region doc logic
    /// <summary>
    /// Matter types outside 0 to 3 get an empty name; the per-kind getters below instead return a
    /// placeholder text naming the missing type.
    /// </summary>
    public static string GetMatterName(int mat_type, int type)
    {
        string name = string.Empty;
        switch (mat_type)
        {
            case 0:
                name = GetMaterialName(type);
                break;
            case 3:
                name = GetCrystalName(type);
                break;
            case 2:
                name = GetFragmentName(type);
                break;
            case 1:
                name = GetSoulName(type);
                break;

            default:
                name = string.Empty;
                break;
        }

        return name;
    }

    public static string GetMatterDesc(int mat_type, int type)
    {
        string name = string.Empty;
        switch (mat_type)
        {
            case 0:
                name = GetMaterialDesc(type);
                break;
            case 3:
                name = GetCrystalDesc(type);
                break;
            case 2:
                name = GetFragmentDesc(type);
                break;
            case 1:
                name = GetSoulDesc(type);
                break;

            default:
                name = string.Empty;
                break;
        }
        return name;
    }

    //Material
    public static string GetMaterialName(int type)
    {
        // Starts from a not-found message and replaces it only when the document table has a row
        // for the type.
        string name = "Material name : " + type + " not exist";
        DocmBaseData.EquipmentMaterial m = new DocmBaseData.EquipmentMaterial();
        if (DocmData.TryEquipmentMaterialById(type, ref m))
        {
            name = m.name;
        }
        return name;
    }

    public static string GetMaterialDesc(int type)
    {
        string name = "Material desc : " + type + " not exist";
        DocmBaseData.EquipmentMaterial m = new DocmBaseData.EquipmentMaterial();
        if (DocmData.TryEquipmentMaterialById(type, ref m))
        {
            name = m.desc;
        }
        return name;
    }

    //Crystal
    public static string GetCrystalName(int type)
    {
        string name = "Crystal name : " + type + " not exist";
        DocmBaseData.EquipmentCrystal m = new DocmBaseData.EquipmentCrystal();
        if (DocmData.TryEquipmentCrystalById(type, ref m))
        {
            name = m.name;
        }
        return name;
    }

    public static string GetCrystalDesc(int type)
    {
        string name = "Crystal desc : " + type + " not exist";
        DocmBaseData.EquipmentCrystal m = new DocmBaseData.EquipmentCrystal();
        if (DocmData.TryEquipmentCrystalById(type, ref m))
        {
            name = m.desc;
        }
        return name;
    }

    //Fragment
    public static string GetFragmentName(int type)
    {
        string name = "Fragment name : " + type + " not exist";
        DocmBaseData.EquipmentFragment m = new DocmBaseData.EquipmentFragment();
        if (DocmData.TryEquipmentFragmentById(type, ref m))
        {
            name = m.name;
        }
        return name;
    }

    public static string GetFragmentDesc(int type)
    {
        string name = "Fragment desc : " + type + " not exist";
        DocmBaseData.EquipmentFragment m = new DocmBaseData.EquipmentFragment();
        if (DocmData.TryEquipmentFragmentById(type, ref m))
        {
            name = m.desc;
        }
        return name;
    }

    //Soul
    public static string GetSoulName(int type)
    {
        string name = "Soul name : " + type + " not exist";
        DocmBaseData.EquipmentSoul m = new DocmBaseData.EquipmentSoul();
        if (DocmData.TryEquipmentSoulById(type, ref m))
        {
            name = m.name;
        }
        return name;
    }

    public static string GetSoulDesc(int type)
    {
        string name = "Soul desc : " + type + " not exist";
        DocmBaseData.EquipmentSoul m = new DocmBaseData.EquipmentSoul();
        if (DocmData.TryEquipmentSoulById(type, ref m))
        {
            name = m.desc;
        }
        return name;
    }

    /// <summary>
    /// Only crystals use the level, through a separate crystal icon helper; the other kinds take
    /// the icon from type alone, and unknown kinds get an empty string.
    /// </summary>
    public static string GetMatterIcon(int mat_type, int type, int level = 0)
    {
        switch (mat_type)
        {
            case 0:
                return DataUtil.GetIconName(ICON_TYPE.EQUIPMENT_MATERIAL, type);
            case 3:
                return DataUtil.GetCrystalIconName(35, type, level);
            case 1:
                return DataUtil.GetIconName(ICON_TYPE.EQUIPMENT_SOUL, type);
            case 2:
                return DataUtil.GetIconName(ICON_TYPE.EQUIPMENT_PARTS, type);
        }

        return string.Empty;
    }

    #endregion

    #region 补充数据
    public static List<Item> GetRemoveCrystalItem(int level)
    {
        // Iterates backwards so RemoveAt does not shift unvisited items. An item is kept when its
        // first display rule's range from m_min_num to m_max_num includes level, both ends
        // inclusive, and items with no rule are kept as well. Example: a rule of 3 to 5 keeps
        // level 3, 4 or 5 and drops 6.
        List<Item> item_list = ItemModel.GetItemsByFunction(10033, true, false, false);
        for (int i = item_list.Count - 1; i >= 0; i--)
        {
            Item item = item_list[i];

            if (item.m_display_rely_list.Count > 0)
            {
                if (item.m_display_rely_list[0].m_max_num < level || item.m_display_rely_list[0].m_min_num > level)
                {
                    item_list.RemoveAt(i);
                }
            }
        }

        return item_list;
    }

    public static Item GetRemoveCrystalMinItem(int level)
    {
        List<Item> item_list = GetRemoveCrystalItem(level);

        // Picks the candidate whose first rule has the smallest m_max_num, taking the first one on
        // ties. Items without a rule are never chosen, and when nothing qualifies a new default
        // Item is returned instead of null.
        int min_level = int.MaxValue;
        Item min_item = new Item();

        for (int j = 0; j < item_list.Count; j++)
        {
            Item item = item_list[j];

            if (item.m_display_rely_list.Count > 0)
            {
                if (item.m_display_rely_list[0].m_max_num < min_level)
                {
                    min_level = (int)item.m_display_rely_list[0].m_max_num;
                    min_item = item;
                }
            }
        }

        return min_item;
    }
    #endregion

    #region 临时变量
    /// <summary>
    /// Both reset flags start true and are static, so their values persist across callers until set
    /// again.
    /// </summary>
    private static bool m_need_reset_crystal_pack_filter = true;
    public static bool need_reset_crystal_pack_filter
    {
        get { return m_need_reset_crystal_pack_filter; }
        set { m_need_reset_crystal_pack_filter = value; }
    }

    private static bool m_need_reset_crystal_inlay_filter = true;
    public static bool need_reset_crystal_inlay_filter
    {
        get { return m_need_reset_crystal_inlay_filter; }
        set { m_need_reset_crystal_inlay_filter = value; }
    }
    #endregion

    #region Requests

    public static MdNetParam RequestSoldToSystem(Matter matter)
    {
        MdNetParam param = new MdNetParam(Const.s_server_url, "sold_to_system");
        // key2 sends the whole held count in m_num, and key3 sends the total price, unit sell
        // price times that count; for example, price 50 and count 4 send 200.
        param.AddParam("key0", TradeFairModel.MatterTypeToRewardType(matter.m_matter_type));
        param.AddParam("key1", matter.m_id);
        param.AddParam("key2", matter.m_num);
        param.AddParam("key3", matter.m_npc_price * matter.m_num);
        param.AddParam("key4", 0);

        return param;
    }

    // 分解材料
    public static MdNetParam RequestDismantleMaterial(int material_id)
    {
        MdNetParam param = new MdNetParam(Const.s_server_url, "decomposing_material");
        param.AddParam("key0", material_id);
        return param;
    }
    #endregion
}
