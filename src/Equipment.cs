/*
 * Turns raw equipment configuration tables held by DataManager into typed, cached dictionaries and
 * lists, and answers lookups from them. Every static accessor goes through one shared EquipData
 * instance and first calls InitBaseData with a table name. That call parses the table on first
 * use, records the name so later calls skip parsing, and hands null to DataManager.SetTable for
 * that name. Each nested struct implements BaseData with a TryParse that reads one JSON row and a
 * ToString that writes it back, and BaseDataUtil uses them to build and serialize whole tables.
 * Init empties every cache and the record of parsed names, so the next access parses again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Each cache field starts null and is filled only by InitBaseData for its table name. The alchemy
/// fields are public, so outside code can also read or replace them without that load step.
/// </summary>
public class EquipData
{
    // 装备
    private Dictionary<long, Equipment> equip_equipment = null;
    // 装备·魂
    private Dictionary<int, Matter> equip_soul = null;
    // 装备·碎片
    private Dictionary<int, Matter> equip_parts = null;
    // 装备·材料
    private Dictionary<int, Matter> equip_material = null;
    // 装备·晶石
    private Dictionary<int, Matter> equip_crystal = null;
    // 装备·特殊晶石
    private Dictionary<int, Matter> equip_special_crystal = null;
    // 装备·合成新
    private Dictionary<string, CraftNew> equip_craft_new = null;
    // 装备·基础卷轴
    private Dictionary<int, Scroll> equip_scroll = null;
    // 装备·卷轴主题
    private Dictionary<int, ScrollTheme> equip_scroll_theme = null;
    // 装备·卷轴类型
    private Dictionary<int, ScrollType> equip_scroll_type = null;
    // 装备·套装
    private Dictionary<int, Suit> equip_equipment_suit = null;
    // 装备·套装·额外
    private Dictionary<int, SuitExtra> equip_equipment_suit_extra = null;
    // 装备·晶石套装
    private Dictionary<int, CrystalSuit> equip_crystal_suit = null;
    // 装备·炼金·草药
    public Dictionary<int, AlchemyMaterial> equip_alchemy_material = null;
    // 装备·炼金·药
    public Dictionary<int, AlchemyMedicament> equip_alchemy_medicament = null;
    // 装备·炼金·幸运buff
    public Dictionary<int, AlchemyLuckyBuff> equip_alchemy_lucky_buff = null;
    // 装备·炼金·开启费用
    public List<AlchemyCost> equip_alchemy_cost = null;

    /// <summary>
    /// Names of tables already parsed into their fields. InitBaseData returns true at once for any
    /// name found here, and Init clears it. Because the set is public, a name added from outside
    /// makes that table count as loaded without any parsing.
    /// </summary>
    public HashSet<string> m_has_init_set = new HashSet<string>();


    /// <summary>
    /// The single shared instance that every static accessor reads and fills. Its caches persist
    /// between calls until Init resets them.
    /// </summary>
    static EquipData data = new EquipData();

    /// <summary>
    /// Puts the shared instance back into an unloaded state: every cache is set to null and the
    /// parsed-name set is emptied, so the next accessor call parses its table again. A successful
    /// parse earlier handed null to DataManager.SetTable for that name. The new parse therefore
    /// works only if DataManager.GetTable returns the table again by then; otherwise InitBaseData
    /// logs "Table not exist" and returns false.
    /// </summary>
    public static void Init()
    {
        data.equip_equipment = null;
        data.equip_soul = null;
        data.equip_parts = null;
        data.equip_material = null;
        data.equip_crystal = null;
        data.equip_special_crystal = null;
        data.equip_craft_new = null;
        data.equip_scroll = null;
        data.equip_scroll_theme = null;
        data.equip_scroll_type = null;
        data.equip_equipment_suit = null;
        data.equip_equipment_suit_extra = null;
        data.equip_crystal_suit = null;
        data.equip_alchemy_medicament = null;
        data.equip_alchemy_material = null;
        data.equip_alchemy_lucky_buff = null;
        data.equip_alchemy_cost = null;
        data.m_has_init_set.Clear();
    }

    /// <summary>
    /// Serializes the current contents of this instance's caches into one JSON object, with one
    /// field per table name. It only reads fields and never calls InitBaseData, so a table that was
    /// never loaded on this instance is passed to BaseDataUtil.ToJson as null. On a freshly created
    /// EquipData, every cache is null unless InitBaseData was called on that same instance.
    /// </summary>
    public string ToJson()
    {
        JSONObject json = new JSONObject(JSONObject.Type.OBJECT);
        json.AddField("equip_equipment", BaseDataUtil.ToJson<Equipment>(equip_equipment));
        json.AddField("equip_soul", BaseDataUtil.ToJson<Matter>(equip_soul));
        json.AddField("equip_parts", BaseDataUtil.ToJson<Matter>(equip_parts));
        json.AddField("equip_material", BaseDataUtil.ToJson<Matter>(equip_material));
        json.AddField("equip_crystal", BaseDataUtil.ToJson<Matter>(equip_crystal));
        json.AddField("equip_special_crystal", BaseDataUtil.ToJson<Matter>(equip_special_crystal));
        json.AddField("equip_craft_new", BaseDataUtil.ToJson<CraftNew>(equip_craft_new));
        json.AddField("equip_scroll", BaseDataUtil.ToJson<Scroll>(equip_scroll));
        json.AddField("equip_scroll_theme", BaseDataUtil.ToJson<ScrollTheme>(equip_scroll_theme));
        json.AddField("equip_scroll_type", BaseDataUtil.ToJson<ScrollType>(equip_scroll_type));
        json.AddField("equip_equipment_suit", BaseDataUtil.ToJson<Suit>(equip_equipment_suit));
        json.AddField("equip_equipment_suit_extra", BaseDataUtil.ToJson<SuitExtra>(equip_equipment_suit_extra));
        json.AddField("equip_crystal_suit", BaseDataUtil.ToJson<CrystalSuit>(equip_crystal_suit));
        json.AddField("equip_alchemy_medicament", BaseDataUtil.ToJson<AlchemyMedicament>(equip_alchemy_medicament));
        json.AddField("equip_alchemy_material", BaseDataUtil.ToJson<AlchemyMaterial>(equip_alchemy_material));
        json.AddField("equip_alchemy_lucky_buff", BaseDataUtil.ToJson<AlchemyLuckyBuff>(equip_alchemy_lucky_buff));
        json.AddField("equip_alchemy_cost", BaseDataUtil.ToJson<AlchemyCost>(equip_alchemy_cost));

        return json.ToString();

    }

    /// <summary>
    /// Parses one named table into its matching field on demand and reports whether that table is
    /// ready. A name already in m_has_init_set returns true with no work. Otherwise the raw table
    /// must exist in DataManager, and then the switch picks the row type and the target field. Only
    /// a successful parse records the name and releases the raw table, so a failed parse is tried
    /// again on every later call. Example: the first GetSoulDict call parses "equip_soul"; the
    /// second finds the name in the set and returns the same dictionary.
    /// </summary>
    public bool InitBaseData(string table_name)
    {
        if (m_has_init_set.Contains(table_name))
        {
            return true;
        }

        DataTable table = DataManager.GetTable(table_name);
        // This check runs before the switch, so even an unrecognized table name must have a raw
        // table in DataManager to get past this point.
        if (table == null || table.m_data == null)
        {
            Debug.LogError("Table not exist: " + table_name);
            return false;
        }

        bool ret = false;
        // Logged on every parse attempt, including retries after a failure and names the switch
        // does not know.
        Debug.LogWarning("befin : " + table_name);
		switch (table_name)
		{
            // Each case hands the raw JSON and the row type to BaseDataUtil.TryParse. Because the
            // cache field is passed as an out argument, it is overwritten whether or not the parse
            // succeeds.
            case "equip_equipment":
                ret = BaseDataUtil.TryParse<Equipment>(table.m_data, out equip_equipment);
                break;

            case "equip_soul":
                ret = BaseDataUtil.TryParse<Matter>(table.m_data, out equip_soul);
                break;

            case "equip_parts":
                ret = BaseDataUtil.TryParse<Matter>(table.m_data, out equip_parts);
                break;

            case "equip_material":
                ret = BaseDataUtil.TryParse<Matter>(table.m_data, out equip_material);
                break;

            case "equip_crystal":
                ret = BaseDataUtil.TryParse<Matter>(table.m_data, out equip_crystal);
                break;

            case "equip_special_crystal":
                ret = BaseDataUtil.TryParse<Matter>(table.m_data, out equip_special_crystal);
                break;

            case "equip_craft_new":
                ret = BaseDataUtil.TryParse<CraftNew>(table.m_data, out equip_craft_new);
                break;

            case "equip_scroll":
                ret = BaseDataUtil.TryParse<Scroll>(table.m_data, out equip_scroll);
                break;

            case "equip_scroll_theme":
                ret = BaseDataUtil.TryParse<ScrollTheme>(table.m_data, out equip_scroll_theme);
                break;

            case "equip_scroll_type":
                ret = BaseDataUtil.TryParse<ScrollType>(table.m_data, out equip_scroll_type);
                break;

            case "equip_equipment_suit":
                ret = BaseDataUtil.TryParse<Suit>(table.m_data, out equip_equipment_suit);
                break;

            case "equip_equipment_suit_extra":
                ret = BaseDataUtil.TryParse<SuitExtra>(table.m_data, out equip_equipment_suit_extra);
                break;

            case "equip_crystal_suit":
                ret = BaseDataUtil.TryParse<CrystalSuit>(table.m_data, out equip_crystal_suit);
                break;

            case "equip_alchemy_medicament":
                ret = BaseDataUtil.TryParse<AlchemyMedicament>(table.m_data, out equip_alchemy_medicament);
                break;

            case "equip_alchemy_material":
                ret = BaseDataUtil.TryParse<AlchemyMaterial>(table.m_data, out equip_alchemy_material);
                break;

            case "equip_alchemy_lucky_buff":
                ret = BaseDataUtil.TryParse<AlchemyLuckyBuff>(table.m_data, out equip_alchemy_lucky_buff);
                break;

            // This is the only table parsed into a List rather than a Dictionary. Its rows are
            // reached by position, which TryGetAlchemyCostByLevel relies on.
            case "equip_alchemy_cost":
                ret = BaseDataUtil.TryParse<AlchemyCost>(table.m_data, out equip_alchemy_cost);
                break;

            // An unrecognized name returns false here without a failure log and without being
            // recorded, so it goes through the table check again on every call.
            default:
                return false;
		}

        if (ret)
        {
            // Once the typed copy exists, DataManager's entry for this name is replaced with null,
            // and the parsed field is what later lookups use.
            DataManager.SetTable(table_name, null);
            m_has_init_set.Add(table_name);
        }
        else
        {
            Debug.LogError("faild : " + table_name);
        }


        return ret;
    }


    // --------------------------------------
    public struct Equipment : BaseData
    {
        /// <summary>
        /// One row of equip_equipment; the cache keys these rows by a long id, while most other
        /// tables use int keys.
        /// </summary>
        public B b;	// 基础属性
        public GameBaseData.BuffList c;	// 特殊buff
        public List<GameBaseData.BuffDict> buff;	// 等级属性
        public GameBaseData.Requirements r;

        // 基础属性
        public struct B : BaseData
        {
            /// <summary>
            /// B is read from a positional JSON array, not from named keys. The field order here
            /// must therefore match the column order in the data.
            /// </summary>
            public int a0;	// 装备类型（1, 2, 3）
            public int a1;	// 品质（1~4）
            public int a2;	// icon
            public int a3;	// icon的层级
            public List<int> a4;	// 道具属性（具体参照配置表）
            public int a5;	// 可合成
            public int a6;	// 搬运到仓库中是否有红点提示
            public int a7;	// al_id
            public int a8;	// 品级
            public int a9;	// icon2
            public long a10;	// icon2_light
            public int a11;   // 品级特效icon

            /// <summary>
            /// A null value or one that is not an array returns false. Indexes 0 to 8 are read
            /// unconditionally, and a4 must parse as an int list or the row fails. Indexes 9 to 11
            /// are read only when JSONObject.IsValid accepts them, so a row whose tail is not valid
            /// leaves a9, a10 and a11 as they were.
            /// </summary>
            public bool TryParse(JSONObject json)
            {
                if (json != null && json.IsArray())
                {
                    a0 = json[0].AsInt();
                    a1 = json[1].AsInt();
                    a2 = json[2].AsInt();
                    a3 = json[3].AsInt();
                    if (!BaseDataUtil.TryParse(json[4], out a4)) { return false; }
                    a5 = json[5].AsInt();
                    a6 = json[6].AsInt();
                    a7 = json[7].AsInt();
                    a8 = json[8].AsInt();
                    if (JSONObject.IsValid(json[9])) { a9 = json[9].AsInt(); }
                    if (JSONObject.IsValid(json[10])) { a10 = json[10].AsLong(); }
                    if (JSONObject.IsValid(json[11])) { a11 = json[11].AsInt(); }
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Writes all twelve positions in the order they are read, so a row that lacked the
            /// optional tail comes back with those positions filled from the current values. a10 is
            /// written as a double, which holds a long exactly only up to 2^53.
            /// </summary>
            public override string ToString()
            {
                JSONObject json = new JSONObject(JSONObject.Type.ARRAY);
                json.AddField(a0);
                json.AddField(a1);
                json.AddField(a2);
                json.AddField(a3);
                json.AddField(BaseDataUtil.ToJson(a4));
                json.AddField(a5);
                json.AddField(a6);
                json.AddField(a7);
                json.AddField(a8);
                json.AddField(a9);
                json.AddField((double)a10);
                json.AddField(a11);
                return json.ToString();
            }
        }

        /// <summary>
        /// Needs a JSON table whose "b", "c" and "buff" each parse into their types. "r" is checked
        /// only when present: a missing "r" leaves r as it was, while a present but unparseable one
        /// fails the row.
        /// </summary>
        public bool TryParse(JSONObject json)
        {
            if (json != null && json.IsTable())
            {
                if (!BaseDataUtil.TryParse<B>(json["b"], out b)) { return false; }
                if (!BaseDataUtil.TryParse<GameBaseData.BuffList>(json["c"], out c)) { return false; }
                if (!BaseDataUtil.TryParse<GameBaseData.BuffDict>(json["buff"], out buff)) { return false; }
                if (json.HasField("r") && !BaseDataUtil.TryParse<GameBaseData.Requirements>(json["r"], out r)) { return false; }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Always writes "r", even for a row whose data had none, so the output can have a key the
        /// input lacked.
        /// </summary>
        public override string ToString()
        {
            JSONObject json = new JSONObject(JSONObject.Type.OBJECT);
            json.AddField("b", BaseDataUtil.ToJson<B>(b));
            json.AddField("c", BaseDataUtil.ToJson<GameBaseData.BuffList>(c));
            json.AddField("buff", BaseDataUtil.ToJson<GameBaseData.BuffDict>(buff));
            json.AddField("r", BaseDataUtil.ToJson<GameBaseData.Requirements>(r));
            return json.ToString();
        }
    }



    // --------------------------------------
    public static bool TryEquipmentById(long id, ref Equipment doc_data)
    {
        // Loads equip_equipment on first use. doc_data is written only when the id is found, so on
        // a false result the caller's value is unchanged, whether the id was missing or the table
        // failed to load.
        if (data.InitBaseData("equip_equipment") && data.equip_equipment.ContainsKey(id))
        {
            doc_data = data.equip_equipment[id];
            return true;
        }
        return false;
    }

    // --------------------------------------
    public static bool TrySuitById(int id, ref Suit game_data)
    {
        // Same load-then-ContainsKey pattern for suits. A miss or a failed load leaves game_data
        // untouched.
        if (data.InitBaseData("equip_equipment_suit") && data.equip_equipment_suit.ContainsKey(id))
        {
            game_data = data.equip_equipment_suit[id];
            return true;
        }
        return false;
    }

    // ---------- 查找所有
    // 有的话直接给
    public static Dictionary<long, Equipment> GetEquipmentDict()
    {
        // Returns the cached dictionary itself, so any change a caller makes to it changes what
        // every later lookup sees. On a failed load it logs and returns a new empty dictionary
        // that is not stored, so the next call tries to load again.
        if (data.InitBaseData("equip_equipment"))
        {
            return data.equip_equipment;
        }
        else
        {
            Debug.LogError("GetEquipmentDict Fail!");
        }
        return new Dictionary<long, Equipment>();
    }
    


    // --------------------------------------
    public struct Matter : BaseData
    {
        /// <summary>
        /// The shared row type for the soul, parts, material, crystal and special crystal tables.
        /// The scans below read b by fixed index, so they depend on the column layout of b.
        /// </summary>
        public List<int> b;	// 道具属性 std_prop
        public List<int> s;	// 道具属性（限定UI）
        public List<int> c;	// 需要道具
        public GameBaseData.BuffDict buff;	// 特殊buff
        public GameBaseData.Requirements r;	//开启条件
        public GameBaseData.RewardList d;	// 分解道具

        /// <summary>
        /// Only "b" is required. Every other key is parsed only when present, and a present key
        /// that fails to parse fails the whole row; absent keys leave their fields as they were.
        /// </summary>
        public bool TryParse(JSONObject json)
        {
            if (json != null && json.IsTable())
            {
                if (!BaseDataUtil.TryParse(json["b"], out b)) { return false; }
                if (json.HasField("s") && !BaseDataUtil.TryParse(json["s"], out s)) { return false; }
                if (json.HasField("c") && !BaseDataUtil.TryParse(json["c"], out c)) { return false; }
                if (json.HasField("buff") && !BaseDataUtil.TryParse<GameBaseData.BuffDict>(json["buff"], out buff)) { return false; }
                if (json.HasField("r") && !BaseDataUtil.TryParse<GameBaseData.Requirements>(json["r"], out r)) { return false; }
                if (json.HasField("d") && !BaseDataUtil.TryParse<GameBaseData.RewardList>(json["d"], out d)) { return false; }
                return true;
            }
            return false;
        }

        /// <summary>
        /// s and c are written only when non-null, and buff only when its dict is non-null. r and d
        /// are always written, so a row that had neither comes back with both keys.
        /// </summary>
        public override string ToString()
        {
            JSONObject json = new JSONObject(JSONObject.Type.OBJECT);
            json.AddField("b", BaseDataUtil.ToJson(b));
            if (s != null)
            {
                json.AddField("s", BaseDataUtil.ToJson(s));
            }
            if (c != null)
            {
                json.AddField("c", BaseDataUtil.ToJson(c));
            }
            if (buff.dict != null)
            {
                json.AddField("buff", BaseDataUtil.ToJson(buff));
            }
            json.AddField("r", BaseDataUtil.ToJson(r));
            json.AddField("d", BaseDataUtil.ToJson(d));

            return json.ToString();
        }
    }

    // ----------------------------------
    // ---------- 装备魂
    public static bool TrySoulById(int id, ref Matter doc_data)
	{
        // Same first-use load as the other lookups. doc_data changes only on a hit.
        if (data.InitBaseData("equip_soul") && data.equip_soul.ContainsKey(id))
		{
            doc_data = data.equip_soul[id];
			return true;
		}
		return false;
	}

    /// <summary>
    /// Scans every soul row for one whose b[4] is -1 and whose b[0] equals id, and copies that row
    /// into soul_data. Dictionary enumeration order is not specified, so if several rows match,
    /// which one is returned is not fixed by this code. Each visited b needs at least five entries,
    /// because b[4] is read first. Example: for id 7, a row with b[0]=7 and b[4]=2 is skipped, and
    /// one with b[0]=7 and b[4]=-1 is returned.
    /// </summary>
    public static bool TryMaxLevelSoulById(int id, ref Matter soul_data)
    {
        if (data.InitBaseData("equip_soul"))
        {
            foreach (KeyValuePair<int, Matter> kv in data.equip_soul)
            {
                if (kv.Value.b[4] == -1)
                {
                    if (kv.Value.b[0] == id)
                    {
                        soul_data = kv.Value;
                        return true;
                    }
                }
            }
        }
        return false;
    }
    // ---------- 查找所有
    // 有的话直接给
    public static Dictionary<int, Matter> GetSoulDict()
    {
        if (data.InitBaseData("equip_soul"))
        {
            return data.equip_soul;
        }
        else
        {
            Debug.LogError("GetSoulDict Fail!");
        }
        return new Dictionary<int, Matter>();
    }


    // ----------------------------------
    // ---------- 装备碎片
    public static bool TryPartsById(int id, ref Matter doc_data)
    {
        // Same pattern as TrySoulById, against the parts cache.
        if (data.InitBaseData("equip_parts") && data.equip_parts.ContainsKey(id))
        {
            doc_data = data.equip_parts[id];
            return true;
        }
        return false;
    }

    /// <summary>
    /// Collects the keys of parts rows whose b[5] equals series_id and whose b[4] is -1. b[5] is
    /// read first, so each visited b needs at least six entries. Returns an empty list, never null,
    /// when nothing matches or the table fails to load. The order of the keys follows dictionary
    /// enumeration.
    /// </summary>
    public static List<int> GetMaxLevelPartsListBySeriesId(int series_id)
    {
        List<int> parts_list = new List<int>();
        if(data.InitBaseData("equip_parts"))
        {
            foreach (KeyValuePair<int, Matter> kv in data.equip_parts)
            {
                if (kv.Value.b[5] == series_id)
                {
                    if (kv.Value.b[4] == -1)
                    {
                        parts_list.Add(kv.Key);
                    }
                }
            }
        }
        return parts_list;
    }

    // ---------- 查找所有
    // 有的话直接给
    public static Dictionary<int, Matter> GetPartsDict()
    {
        if (data.InitBaseData("equip_parts"))
        {
            return data.equip_parts;
        }
        else
        {
            Debug.LogError("GetPartsDict Fail!");
        }
        return new Dictionary<int, Matter>();
    }


    // ----------------------------------
    // ---------- 装备材料
    public static bool TryMaterialById(int id, ref Matter doc_data)
    {
        // Same pattern against the material cache.
        if (data.InitBaseData("equip_material") && data.equip_material.ContainsKey(id))
        {
            doc_data = data.equip_material[id];
            return true;
        }
        return false;
    }

    // ---------- 查找所有
    // 有的话直接给
    public static Dictionary<int, Matter> GetMaterialDict()
    {
        if (data.InitBaseData("equip_material"))
        {
            return data.equip_material;
        }
        else
        {
            Debug.LogError("GetMaterialDict Fail!");
        }
        return new Dictionary<int, Matter>();
    }


    // ----------------------------------
    // ---------- 装备晶石
    public static bool TryCrystalById(int id, ref Matter doc_data)
    {
        // Same pattern against the crystal cache.
        if (data.InitBaseData("equip_crystal") && data.equip_crystal.ContainsKey(id))
        {
            doc_data = data.equip_crystal[id];
            return true;
        }
        return false;
    }

    // ---------- 查找所有
    // 有的话直接给
    public static Dictionary<int, Matter> GetCrystalDict()
    {
        if (data.InitBaseData("equip_crystal"))
        {
            return data.equip_crystal;
        }
        else
        {
            Debug.LogError("GetCrystalDict Fail!");
        }
        return new Dictionary<int, Matter>();
    }


    // ----------------------------------
    // ---------- 装备特殊晶石
    public static bool TrySpecialCrystalById(int id, ref Matter doc_data)
    {
        // Same pattern against the special crystal cache.
        if (data.InitBaseData("equip_special_crystal") && data.equip_special_crystal.ContainsKey(id))
        {
            doc_data = data.equip_special_crystal[id];
            return true;
        }
        return false;
    }

    // ---------- 查找所有
    // 有的话直接给
    public static Dictionary<int, Matter> GetSpecialCrystalDict()
    {
        if (data.InitBaseData("equip_special_crystal"))
        {
            return data.equip_special_crystal;
        }
        else
        {
            Debug.LogError("GetSpecialCrystalDict Fail!");
        }
        return new Dictionary<int, Matter>();
    }


    // ----------------------------------
    public struct CraftNew : BaseData
    {
        /// <summary>
        /// The only row type here whose cache is keyed by string rather than a number, so
        /// TryCraftNewById takes a string id.
        /// </summary>
        public List<int> p;	// 成本
        public int t;   // 合成时间

        /// <summary>
        /// "p" must parse as an int list. "t" is read with AsInt without a HasField check, unlike
        /// the optional fields of other rows.
        /// </summary>
        public bool TryParse(JSONObject json)
        {
            if (json != null && json.IsTable())
            {
                if (!BaseDataUtil.TryParse(json["p"], out p)) { return false; }
                t = json["t"].AsInt();
                return true;
            }
            return false;
        }

        public override string ToString()
        {
            JSONObject json = new JSONObject(JSONObject.Type.OBJECT);
            json.AddField("p", BaseDataUtil.ToJson(p));
            json.AddField("t", t);
            return json.ToString();
        }
    }


    // ---------- 装备合成·新
    public static bool TryCraftNewById(string id, ref CraftNew doc_data)
    {
        // The key is compared as a string, so an id written differently from the table's key text
        // is not found.
        if (data.InitBaseData("equip_craft_new") && data.equip_craft_new.ContainsKey(id))
        {
            doc_data = data.equip_craft_new[id];
            return true;
        }
        return false;
    }

    // ---------- 查找所有
    // 有的话直接给
    public static Dictionary<string, CraftNew> GetCraftNewDict()
    {
        if (data.InitBaseData("equip_craft_new"))
        {
            return data.equip_craft_new;
        }
        else
        {
            Debug.LogError("GetCraftNewDict Fail!");
        }
        return new Dictionary<string, CraftNew>();
    }

    // ----------------------------------
    // ----------------- 卷轴
    public struct Scroll : BaseData
    {
        /// <summary>
        /// Scroll rows are read by named keys a1 to a7, not by position.
        /// </summary>
        public int a1;	// 卷轴等级
        public int a2;	// 下一级等级
        public int a3;	// 下一级需要数量
        public List<int> a4;	// icon唯一id
        public int a5;	// 卷轴类型
        public int a6;	// 增加属性
        public int a7;	// 基础属性权重


        /// <summary>
        /// Every key is read directly, and only a failed a4 list fails the row. The other values
        /// come from AsInt without presence checks.
        /// </summary>
        public bool TryParse(JSONObject json)
        {
            if (json != null && json.IsTable())
            {
                a1 = json["a1"].AsInt();
                a2 = json["a2"].AsInt();
                a3 = json["a3"].AsInt();
                if (!BaseDataUtil.TryParse(json["a4"], out a4)) { return false; }
                a5 = json["a5"].AsInt();
                a6 = json["a6"].AsInt();
                a7 = json["a7"].AsInt();
                return true;
            }
            return false;
        }

        public override string ToString()
        {
            JSONObject json = new JSONObject(JSONObject.Type.OBJECT);
            json.AddField("a1", a1);
            json.AddField("a2", a2);
            json.AddField("a3", a3);
            json.AddField("a4", BaseDataUtil.ToJson(a4));
            json.AddField("a5", a5);
            json.AddField("a6", a6);
            json.AddField("a7", a7);
            return json.ToString();
        }
    }


    // 卷轴
    public static bool TryScrollById(int id, ref Scroll doc_data)
    {
        // Same load-then-ContainsKey pattern; doc_data changes only on a hit.
        if (data.InitBaseData("equip_scroll") && data.equip_scroll.ContainsKey(id))
        {
            doc_data = data.equip_scroll[id];
            return true;
        }
        return false;
    }

    // ---------- 根据主题查找所有卷轴
    // 有的话直接给
    public static List<Scroll>  GetScrollListByThemeId(int theme_id)
    {
        // Scroll is a struct, so the list holds copies: editing an item in the returned list does
        // not change the cache. Rows are matched on a5 against theme_id. The result is empty, not
        // null, when nothing matches or the load fails, and its order follows dictionary
        // enumeration.
        List<Scroll> scroll_list = new List<Scroll>();
        if (data.InitBaseData("equip_scroll"))
        {
            Dictionary<int, Scroll> dict = data.equip_scroll;
            foreach(KeyValuePair<int, Scroll> kv in dict)
            {
                if(kv.Value.a5 == theme_id)
                {
                    scroll_list.Add(kv.Value);
                }
            }
        }
        return scroll_list;
    }

    // ---------- 查找所有
    // 有的话直接给
    public static Dictionary<int, Scroll> GetScrollDict()
    {
        if (data.InitBaseData("equip_scroll"))
        {
            return data.equip_scroll;
        }
        else
        {
            Debug.LogError("GetScrollDict Fail!");
        }
        return new Dictionary<int, Scroll>();
    }


    // ----------------- 卷轴主题
    public struct ScrollTheme : BaseData
    {
        /// <summary>
        /// ScrollTheme rows are read by named keys. a6 is the only long field.
        /// </summary>
        public int a1;	// 主题等级
        public int a2;	// 下一级等级
        public List<int> a3;	// 下一级需要数量&&开启主题background
        public int a4;	// title
        public int a5;	// 开启主题是否需要开启彩蛋
        public long a6;	// 开启卷轴背景 panel->icon
        public int a7;  // 卷轴主题特殊背景（带激活状态背景）
        public int a8;  // 开启彩蛋音效

        /// <summary>
        /// a3 must parse, and on failure the raw value is logged before returning false. a5 to a8
        /// are optional and keep their previous values when absent.
        /// </summary>
        public bool TryParse(JSONObject json)
        {
            if (json != null && json.IsTable())
            {
                a1 = json["a1"].AsInt();
                a2 = json["a2"].AsInt();
                if (!BaseDataUtil.TryParse(json["a3"], out a3)) { Debug.LogError("ScrollTheme : " + json["a3"]); return false;  }
                a4 = json["a4"].AsInt();
                if (json.HasField("a5")) { a5 = json["a5"].AsInt(); }
                if (json.HasField("a6")) { a6 = json["a6"].AsLong(); }
                if (json.HasField("a7")) { a7 = json["a7"].AsInt(); }
                if (json.HasField("a8")) { a8 = json["a8"].AsInt(); }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Writes every key, including the optional a5 to a8, and writes a6 as a double.
        /// </summary>
        public override string ToString()
        {
            JSONObject json = new JSONObject(JSONObject.Type.OBJECT);
            json.AddField("a1", a1);
            json.AddField("a2", a2);
            json.AddField("a3", BaseDataUtil.ToJson(a3));
            json.AddField("a4", a4);
            json.AddField("a5", a5);
            json.AddField("a6", (double)a6);
            json.AddField("a7", a7);
            json.AddField("a8", a8);
            return json.ToString();
        }
    }

    // 卷轴主题
    public static bool TryScrollThemeById(int id, ref ScrollTheme doc_data)
    {
        // Same pattern against the scroll theme cache.
        if (data.InitBaseData("equip_scroll_theme") && data.equip_scroll_theme.ContainsKey(id))
        {
            doc_data = data.equip_scroll_theme[id];
            return true;
        }
        return false;
    }

    // ---------- 查找所有
    // 有的话直接给
    public static Dictionary<int, ScrollTheme> GetScrollThemeDict()
    {
        if (data.InitBaseData("equip_scroll_theme"))
        {
            return data.equip_scroll_theme;
        }
        else
        {
            Debug.LogError("GetScrollThemeDict Fail!");
        }
        return new Dictionary<int, ScrollTheme>();
    }

    /// <summary>
    /// Reads the raw "wild_res" table from DataManager on every call, with no parsing, no cache and
    /// no InitBaseData. The id is looked up as its decimal text, so 12 looks up field "12". Returns
    /// null when the table, its data or the field is missing, and otherwise returns the raw JSON
    /// node.
    /// </summary>
    public static JSONObject GetWildResById(int id)
    {
        DataTable dt = DataManager.GetTable("wild_res");
        if (dt != null && dt.m_data != null)
        {
            if (dt.m_data.HasField(id.ToString()))
            {
                return dt.m_data[id.ToString()];
            }
        }
        return null;
    }




    // ----------------- 卷轴类型
    public struct ScrollType : BaseData
    {
        /// <summary>
        /// ScrollType rows carry two lists, a4 and a5; both are required.
        /// </summary>
        public int a1;	// 卷轴类型（只有类型）
        public int a2;	// 下一级类别（只有类型）
        public int a3;	// 下一级需求
        public List<int> a4;	// icon
        public List<int> a5;	// icon选定后 的光效
        public int a6;	// 卷轴会增加的静态属性（了解用处）
        public long a7;   // 光效特殊参数

        // 基础属性
        public bool TryParse(JSONObject json)
        {
            // a1 to a3 are read directly. a4 and a5 must each parse, and each is logged on
            // failure. a6 and a7 are read only when present.
            if (json != null && json.IsTable())
            {
                a1 = json["a1"].AsInt();
                a2 = json["a2"].AsInt();
                a3 = json["a3"].AsInt();
                if (!BaseDataUtil.TryParse(json["a4"], out a4)) { Debug.LogError("ScrollType : " + json["a4"]);
                    return false; }
                if (!BaseDataUtil.TryParse(json["a5"], out a5)) { Debug.LogError("ScrollType : " + json["a5"]);
                    return false; }
                if (json.HasField("a6")) { a6 = json["a6"].AsInt(); }
                if (json.HasField("a7")) { a7 = json["a7"].AsLong(); }

                return true;
            }
            return false;
        }

        public override string ToString()
        {
            JSONObject json = new JSONObject(JSONObject.Type.OBJECT);
            json.AddField("a1", a1);
            json.AddField("a2", a2);
            json.AddField("a3", a3);
            json.AddField("a4", BaseDataUtil.ToJson(a4));
            json.AddField("a5", BaseDataUtil.ToJson(a5));
            json.AddField("a6", a6);
            // a7 is written as a double, like the other long fields in this file.
            json.AddField("a7", (double)a7);
            return json.ToString();
        }
    }

    // 卷轴类型
    public static bool TryScrollTypeById(int id, ref ScrollType doc_data)
    {
        // Same pattern against the scroll type cache.
        if (data.InitBaseData("equip_scroll_type") && data.equip_scroll_type.ContainsKey(id))
        {
            doc_data = data.equip_scroll_type[id];
            return true;
        }
        return false;
    }

    // ---------- 查找所有
    // 有的话直接给
    public static Dictionary<int, ScrollType> GetScrollTypeDict()
    {
        if (data.InitBaseData("equip_scroll_type"))
        {
            return data.equip_scroll_type;
        }
        else
        {
            Debug.LogError("GetScrollTypeDict Fail!");
        }
        return new Dictionary<int, ScrollType>();
    }

    // ---------------------------
    // ---------- 装备套装
    // ---------- 查找所有
    // 有的话直接给
    public static Dictionary<int, Suit> GetSuitDict()
    {
        // Same contract as the other Get*Dict accessors: the live cache on success, a new empty
        // dictionary after a logged failure.
        if (data.InitBaseData("equip_equipment_suit"))
        {
            return data.equip_equipment_suit;
        }
        else
        {
            Debug.LogError("GetSuitDict Fail!");
        }
        return new Dictionary<int, Suit>();
    }

    /// <summary>
    /// A suit row: a list in a, a map from int keys to SuitBuff in f, and a count in c.
    /// </summary>
    public struct Suit : BaseData
    {
        // 装备id
        public List<int> a;
        public Dictionary<int, SuitBuff> f;	// 特殊效果属性
        public int c;		// 开启需要的装备数量

        /// <summary>
        /// "a" and "f" must parse, and each is logged on failure. f is built by BaseDataUtil with
        /// SuitBuff.TryParse for every entry, so one bad entry fails the whole suit. c is read
        /// without a presence check.
        /// </summary>
        public bool TryParse(JSONObject json)
        {
            if (json != null && json.IsTable())
            {
                if (!BaseDataUtil.TryParse(json["a"], out a)) {
                    Debug.LogError("Suit : " + json["a"]);
                    return false; }
                if (!BaseDataUtil.TryParse<SuitBuff>(json["f"], out f)) { Debug.LogError("Suit : " + json["f"]);
                    return false; }
                c = json["c"].AsInt();

                return true;
            }
            return false;
        }

        public override string ToString()
        {
            JSONObject json = new JSONObject(JSONObject.Type.OBJECT);
            json.AddField("a", BaseDataUtil.ToJson(a));
            json.AddField("f", BaseDataUtil.ToJson(f));
            json.AddField("c", c);
            return json.ToString();
        }
    }


    /// <summary>
    /// One entry of Suit.f; a, b and c are required and a1 is optional.
    /// </summary>
    public struct SuitBuff : BaseData
    {
        public List<GameBaseData.Buff> a; 	// 武器属性（1件时的加成）
        public Dictionary<int, GameBaseData.BuffList> a1;	// 基础属性（武器数量 >1时）
        public List<int> b;	// 武器属性（两件时的加成）
        public List<int> c;	// 武器属性（两件时的加成）

        /// <summary>
        /// Checks a, then b, then c, and stops at the first that fails. a1 is parsed only when
        /// present, and a present but bad a1 fails the row.
        /// </summary>
        public bool TryParse(JSONObject json)
        {
            if (json != null && json.IsTable())
            {
                if (!BaseDataUtil.TryParse<GameBaseData.Buff>(json["a"], out a)) { return false; }
                if (!BaseDataUtil.TryParse(json["b"], out b)) { return false; }
                if (!BaseDataUtil.TryParse(json["c"], out c)) { return false; }
                if (json.HasField("a1") && !BaseDataUtil.TryParse<GameBaseData.BuffList>(json["a1"], out a1)) { return false; }

                return true;
            }
            return false;
        }

        /// <summary>
        /// Always writes a1, even for an entry whose data had none.
        /// </summary>
        public override string ToString()
        {
            JSONObject json = new JSONObject(JSONObject.Type.OBJECT);
            json.AddField("a", BaseDataUtil.ToJson<GameBaseData.Buff>(a));
            json.AddField("b", BaseDataUtil.ToJson(b));
            json.AddField("c", BaseDataUtil.ToJson(c));
            json.AddField("a1", BaseDataUtil.ToJson<GameBaseData.BuffList>(a1));

            return json.ToString();
        }
    }


    // ---------------------------
    // ---------- 装备套装·额外
    public bool TrySuitExtraById(int id, ref SuitExtra doc_data)
    {
        // An instance method, but it reads the shared static data, so the result does not depend
        // on which instance it is called on. doc_data changes only on a hit.
        if (data.InitBaseData("equip_equipment_suit_extra") && data.equip_equipment_suit_extra.ContainsKey(id))
        {
            doc_data = data.equip_equipment_suit_extra[id];
            return true;
        }
        return false;
    }


    // ---------- 查找所有
    // 有的话直接给
    public static Dictionary<int, SuitExtra> GetSuitExtraDict()
    {
        // Same contract as the other Get*Dict accessors.
        if (data.InitBaseData("equip_equipment_suit_extra"))
        {
            return data.equip_equipment_suit_extra;
        }
        else
        {
            Debug.LogError("GetSuitExtraDict Fail!");
        }
        return new Dictionary<int, SuitExtra>();
    }

    /// <summary>
    /// A SuitExtra row: two int lists and a flag c.
    /// </summary>
    public struct SuitExtra : BaseData
    {
        public List<int> a;    // im_suit_set
        public List<int> b;    // buff
        public int c;          // 1:生效 0失效

        /// <summary>
        /// "a" and "b" must parse, and each is logged on failure. c comes from AsInt without a
        /// presence check.
        /// </summary>
        public bool TryParse(JSONObject json)
        {
            if (json != null && json.IsTable())
            {
                if (!BaseDataUtil.TryParse(json["a"], out a)) { Debug.LogError("SuitExtra : " + json["a"]);
                    return false; }
                if (!BaseDataUtil.TryParse(json["b"], out b)) { Debug.LogError("SuitExtra : " + json["b"]);
                    return false; }
                c = json["c"].AsInt();

                return true;
            }
            return false;
        }

        public override string ToString()
        {
            JSONObject json = new JSONObject(JSONObject.Type.OBJECT);
            json.AddField("a", BaseDataUtil.ToJson(a));
            json.AddField("b", BaseDataUtil.ToJson(b));
            json.AddField("c", c);

            return json.ToString();
        }
    }



    // ----------------------------------
    // ----------------- 晶石套装
    public struct CrystalSuit : BaseData
    {
        public List<int> a;    // im_passive_crystal_item
        public Dictionary<int, CrystalSuitBuff> f;	// 特殊效果属性
        public GameBaseData.Requirements r;	//开启条件

        /// <summary>
        /// "a" and "f" are required and logged on failure, and f parses each entry with
        /// CrystalSuitBuff.TryParse. "r" is checked only when present.
        /// </summary>
        public bool TryParse(JSONObject json)
        {
            if (json != null && json.IsTable())
            {
                if (!BaseDataUtil.TryParse(json["a"], out a)) { Debug.LogError("CrystalSuit : " + json["a"]);
                    return false; }
                if (!BaseDataUtil.TryParse<CrystalSuitBuff>(json["f"], out f)) { Debug.LogError("CrystalSuit : " + json["f"]);
                    return false; }
                if (json.HasField("r") && !BaseDataUtil.TryParse<GameBaseData.Requirements>(json["r"], out r)) { return false; }

                return true;
            }
            return false;
        }

        /// <summary>
        /// Writes "r" even when the row had none, as Equipment.ToString does.
        /// </summary>
        public override string ToString()
        {
            JSONObject json = new JSONObject(JSONObject.Type.OBJECT);
            json.AddField("a", BaseDataUtil.ToJson(a));
            json.AddField("f", BaseDataUtil.ToJson(f));
            json.AddField("r", BaseDataUtil.ToJson(r));
            return json.ToString();
        }
    }

    /// <summary>
    /// Looks like SuitBuff, but it has no list field a, and its a1 is required.
    /// </summary>
    public struct CrystalSuitBuff : BaseData
    {
        public Dictionary<int, GameBaseData.BuffList> a1;	// 基础属性（数量）
        public List<int> b;	// 基础属性效果
        public List<int> c;	// 额外属性所需的装备数量（对应额外属性：a1中的key）

        /// <summary>
        /// Checks b, then c, then a1, and stops at the first failure. Unlike SuitBuff, a missing a1
        /// fails the row here.
        /// </summary>
        public bool TryParse(JSONObject json)
        {
            if (json != null && json.IsTable())
            {
                if (!BaseDataUtil.TryParse(json["b"], out b)) { return false; }
                if (!BaseDataUtil.TryParse(json["c"], out c)) { return false; }
                if (!BaseDataUtil.TryParse<GameBaseData.BuffList>(json["a1"], out a1)) { return false; }

                return true;
            }
            return false;
        }

        public override string ToString()
        {
            JSONObject json = new JSONObject(JSONObject.Type.OBJECT);
            json.AddField("b", BaseDataUtil.ToJson(b));
            json.AddField("c", BaseDataUtil.ToJson(c));
            json.AddField("a1", BaseDataUtil.ToJson(a1));

            return json.ToString();
        }
    }


    /// <summary>
    /// An instance method like TrySuitExtraById: it reads the shared static data, not the
    /// caller's instance.
    /// </summary>
    public bool TryCrystalSuitById(int id, ref CrystalSuit doc_data)
    {
        if (data.InitBaseData("equip_crystal_suit") && data.equip_crystal_suit.ContainsKey(id))
        {
            doc_data = data.equip_crystal_suit[id];
            return true;
        }
        return false;
    }

    // ---------- 查找所有
    // 有的话直接给
    public static Dictionary<int, CrystalSuit> GetCrystalSuitDict()
    {
        if (data.InitBaseData("equip_crystal_suit"))
        {
            // Returns the live cache, so edits by a caller persist for later lookups.
            return data.equip_crystal_suit;
        }
        else
        {
            Debug.LogError("GetCrystalSetDict Fail!");
        }
        return new Dictionary<int, CrystalSuit>();
    }


    // 炼金相关

    // 药草
    public struct AlchemyMaterial : BaseData
    {
        /// <summary>
        /// An AlchemyMaterial row: the list a and the nested RestrainRelation re.
        /// </summary>
        public List<int> a;                 // 药草id
        public RestrainRelation re;         // 相克、任用信息

        /// <summary>
        /// Both "a" and "re" are required. re goes through RestrainRelation.TryParse, which in turn
        /// needs both of its entries, so a gap at any level fails the row.
        /// </summary>
        public bool TryParse(JSONObject json)
        {
            if (json != null && json.IsTable())
            {
                if (!BaseDataUtil.TryParse(json["a"], out a)) { return false; }
                if (!BaseDataUtil.TryParse<RestrainRelation>(json["re"], out re)) { return false; }
                return true;
            }
            return false;
        }

        public override string ToString()
        {
            JSONObject json = new JSONObject(JSONObject.Type.OBJECT);
            json.AddField("a", BaseDataUtil.ToJson(a));
            json.AddField("re", BaseDataUtil.ToJson(re));
            return json.ToString();
        }
    }

    /// <summary>
    /// 炼金幸运buff
    /// </summary>
    public struct AlchemyLuckyBuff : BaseData
    {
        /// <summary>
        /// a1 is the only required field; a2 to a4 are optional counts and rates.
        /// </summary>
        public List<int> a1;    /// 额外属性的权重
        public int a2;          /// 剩余判定次数
        public int a3;          /// 判定成功率
        public int a4;          /// 暴击倍率

        /// <summary>
        /// a1 must parse as an int list. a2, a3 and a4 are read only when present and otherwise
        /// keep their previous values.
        /// </summary>
        public bool TryParse(JSONObject json)
        {
            if (json != null && json.IsTable())
            {
                if (!BaseDataUtil.TryParse(json["a1"], out a1)) { return false; }
                if (json.HasField("a2")) { a2 = json["a2"].AsInt(); }
                if (json.HasField("a3")) { a3 = json["a3"].AsInt(); }
                if (json.HasField("a4")) { a4 = json["a4"].AsInt(); }
                return true;
            }
            return false;
        }

        public override string ToString()
        {
            JSONObject json = new JSONObject(JSONObject.Type.OBJECT);
            json.AddField("a1", BaseDataUtil.ToJson(a1));
            json.AddField("a2", a2);
            json.AddField("a3", a3);
            json.AddField("a4", a4);
            return json.ToString();
        }
    }

    /// <summary>
    /// 相克任用信息
    /// </summary>
    public struct RestrainRelation : BaseData
    {
        public Restrain re; /// 相克
        public Restrain inc;/// 任用

        /// <summary>
        /// The JSON key "in" is stored in the field inc, because in is a C# keyword and cannot be a
        /// plain field name. ToString maps inc back to "in" so the data round-trips.
        /// </summary>
        public bool TryParse(JSONObject json)
        {
            if (json != null && json.IsTable())
            {
                if (!BaseDataUtil.TryParse<Restrain>(json["re"], out re)) { return false; }
                if (!BaseDataUtil.TryParse<Restrain>(json["in"], out inc)) { return false; }
                return true;
            }
            return false;
        }

        public override string ToString()
        {
            JSONObject json = new JSONObject(JSONObject.Type.OBJECT);
            json.AddField("re", BaseDataUtil.ToJson(re));
            json.AddField("in", BaseDataUtil.ToJson(inc));
            return json.ToString();
        }

        /// <summary>
        /// 相克任用信息
        /// </summary>
        public struct Restrain : BaseData
        {
            public int a1;              /// 权重
            public List<int> a2;        /// 相克对应的草药id（若任用为进入区域所需的草药id）

            /// <summary>
            /// a1 is required: without the key the entry fails before a2 is looked at. a2 must also
            /// parse as an int list.
            /// </summary>
            public bool TryParse(JSONObject json)
            {
                if (json != null && json.IsTable())
                {
                    if (json.HasField("a1")) { a1 = json["a1"].AsInt(); }
                    else { return false; }
                    if (!BaseDataUtil.TryParse(json["a2"], out a2)) { return false; }
                    return true;
                }
                return false;
            }

            public override string ToString()
            {
                JSONObject json = new JSONObject(JSONObject.Type.OBJECT);
                json.AddField("a1", a1);
                json.AddField("a2", BaseDataUtil.ToJson(a2));
                return json.ToString();
            }
        }
        
    }
    



    /// <summary>
    /// 药
    /// </summary>
    public struct AlchemyMedicament : BaseData
    {
        public List<int> a;                 // 药
        public List<long> p;                // 万分比列表

        /// <summary>
        /// Both lists are required. p is parsed as longs rather than ints.
        /// </summary>
        public bool TryParse(JSONObject json)
        {
            if (json != null && json.IsTable())
            {
                if (!BaseDataUtil.TryParse(json["a"], out a)) { return false; }
                if (!BaseDataUtil.TryParse(json["p"], out p)) { return false; }
                return true;
            }
            return false;
        }

        public override string ToString()
        {
            JSONObject json = new JSONObject(JSONObject.Type.OBJECT);
            json.AddField("a", BaseDataUtil.ToJson(a));
            json.AddField("p", BaseDataUtil.ToJson(p));
            return json.ToString();
        }
    }

    /// <summary>
    /// 开启费用
    /// </summary>
    public struct AlchemyCost : BaseData
    {
        /// <summary>
        /// The whole row is this one list; there are no named keys.
        /// </summary>
        public List<int> list;      // 开启费用

        /// <summary>
        /// Unlike every other row type here, this one expects a JSON array, and the entire array
        /// becomes list. A table or a null value returns false.
        /// </summary>
        public bool TryParse(JSONObject json)
        {
            if (json != null && json.IsArray())
            {
                return BaseDataUtil.TryParse(json, out list);
            }
            return false;
        }

        public override string ToString()
        {
            // Writes the bare array, so the output has the same shape that TryParse accepts.
            return BaseDataUtil.ToJson(list).ToString();
        }
    }


    // ---------- 装备草药
    public static Dictionary<int, AlchemyMaterial> GetAlchemyMaterialDict()
    {
        if (data.InitBaseData("equip_alchemy_material"))
        {
            return data.equip_alchemy_material;
        }
        else
        {
            Debug.LogError("GetAlchemyMaterialDict Fail!");
        }
        return new Dictionary<int, AlchemyMaterial>();
    }

    /// <summary>
    /// Uses Dictionary.TryGetValue, which sets material to its default on a miss. So once the table
    /// is loaded, a false result overwrites the caller's value, unlike the ContainsKey lookups
    /// above. If the table fails to load, material is left unchanged.
    /// </summary>
    public static bool TryGetAlchemyMaterialById(int id, ref AlchemyMaterial material)
    {
        if (data.InitBaseData("equip_alchemy_material"))
        {
            return data.equip_alchemy_material.TryGetValue(id, out material);
        }
        return false; ;
    }



    // ---------- 装备药
    public static Dictionary<int, AlchemyMedicament> GetAlchemyMedicamentDict()
    {
        if (data.InitBaseData("equip_alchemy_medicament"))
        {
            return data.equip_alchemy_medicament;
        }
        else
        {
            Debug.LogError("GetAlchemyMedicamentDict Fail!");
        }
        return new Dictionary<int, AlchemyMedicament>();
    }

    /// <summary>
    /// Same TryGetValue behaviour as TryGetAlchemyMaterialById: after a successful load, a miss
    /// resets medicament to its default.
    /// </summary>
    public static bool TryGetAlchemyMedicamentById(int id, ref AlchemyMedicament medicament)
    {
        if (data.InitBaseData("equip_alchemy_medicament"))
        {
            return data.equip_alchemy_medicament.TryGetValue(id, out medicament);
        }
        return false;
    }


    // ---------- 装备幸运buff
    public static Dictionary<int, AlchemyLuckyBuff> GetAlchemyLuckyBuffDict()
    {
        if (data.InitBaseData("equip_alchemy_lucky_buff"))
        {
            return data.equip_alchemy_lucky_buff;
        }
        else
        {
            Debug.LogError("GetAlchemyLuckyBuffDict Fail!");
        }
        return new Dictionary<int, AlchemyLuckyBuff>();
    }

    /// <summary>
    /// Same TryGetValue behaviour: after a successful load, a miss resets buff to its default.
    /// </summary>
    public static bool TryGetAlchemyLuckyBuffById(int id, ref AlchemyLuckyBuff buff)
    {
        if (data.InitBaseData("equip_alchemy_lucky_buff"))
        {
            return data.equip_alchemy_lucky_buff.TryGetValue(id, out buff);
        }
        return false;
    }


    // ---------- 装备开启费用
    /// <summary>
    /// 获取开启费用表
    /// </summary>
    public static List<AlchemyCost> GetAlchemyCostList()
    {
        // Returns the live list, so a caller that adds, removes or reorders entries changes which
        // cost every later level lookup finds.
        if (data.InitBaseData("equip_alchemy_cost"))
        {
            return data.equip_alchemy_cost;
        }
        else
        {
            Debug.LogError("GetAlchemyCostList Fail!");
        }
        return new List<AlchemyCost>();
    }

    /// <summary>
    /// Treats level as a 1-based position in the cost list. With 3 rows, level 1 reads index 0 and
    /// level 3 reads index 2. Level 0, a negative level or level 4 returns false and leaves
    /// alchemy_cost unchanged.
    /// </summary>
    public static bool TryGetAlchemyCostByLevel(int level, ref AlchemyCost alchemy_cost)
    {
        // A failed load gives an empty list here, after GetAlchemyCostList logs its failure, so
        // every level then returns false.
        List<AlchemyCost> alchemy_cost_list = GetAlchemyCostList();
        if (alchemy_cost_list.Count >= level && level > 0)
        {
            alchemy_cost = alchemy_cost_list[level - 1];
            return true;
        }
        return false;
    }

    // ---------- 常量
    // The numbers the equipment tables and the server use. Equipment, materials, souls and
    // crystals share the quality levels 1 to 6 (1 white); 0 means none.

    /// <summary>
    /// The highest equipment quality level; the forge chance lists run from index 0 (unused) up
    /// to it.
    /// </summary>
    public const int EQUIP_MAX_LEVEL = 6;

    /// <summary>
    /// Grids that one unlock (one item, or its gem price) adds to the equipment pack. Four makes
    /// GetVipForgeUnlockItemNeedNum right: two unlocks below 3 free grids, one from 3 to 6, so
    /// that a whole set of 7 always fits.
    /// </summary>
    public const int EQUIP_GRID_GOURP_NUM = 4;

    /// <summary>
    /// The id of the "all" item of a filter list.
    /// </summary>
    public const int ALL = 0;

    /// <summary>
    /// An owned count of none.
    /// </summary>
    public const int NOT = 0;

    public enum qua_type
    {
        white = 1,
    }

    public enum EQUIP_QUALITY
    {
        /// <summary>
        /// No piece at the position: the quality icon of an empty slot.
        /// </summary>
        UNFINISHED = 0,
    }

    /// <summary>
    /// Levels an owned piece is counted from: BOTTOM_LEVEL lies below every real level, TOP_LEVEL
    /// is the highest.
    /// </summary>
    public enum EQUIP_AVALIBALE_LEVEL
    {
        BOTTOM_LEVEL = 0,
        /// <summary>
        /// Defined from EQUIP_MAX_LEVEL, so changing that constant moves the top level with it.
        /// </summary>
        TOP_LEVEL = EQUIP_MAX_LEVEL,
    }

    /// <summary>
    /// Material levels a forge may use, tried from the top down.
    /// </summary>
    public enum EQUIP_COST_MATERIAL_LEVEL
    {
        /// <summary>
        /// Both bounds are taken from MATTER_LEVEL, so they always equal that enum's values.
        /// </summary>
        FIRST_CLASS_MATERIAL_LEVEL = MATTER_LEVEL.FIRST_LEVEL,
        TOP_CLASS_MATERIAL_LEVEL = MATTER_LEVEL.TOP_LEVEL,
    }

    /// <summary>
    /// Soul levels with a soul master research each (research 130 for level 1 up to 135).
    /// </summary>
    public enum SOUL_LEVEL
    {
        /// <summary>
        /// The bounds are inclusive: a loop from BEGINNER_SOUL_LEVEL to TOP_SOUL_LEVEL covers six
        /// levels.
        /// </summary>
        BEGINNER_SOUL_LEVEL = 1,
        TOP_SOUL_LEVEL = 6,
    }

    /// <summary>
    /// Equipment b.a9: old equipment is made from materials, soul equipment from a soul and parts.
    /// </summary>
    public enum EQUIP_CATEGORY
    {
        /// <summary>
        /// The values are copied from EQUIP_CATEORY, so an int cast from either enum means the same
        /// category in both.
        /// </summary>
        OLD_EQUIP = EQUIP_CATEORY.NORMAL,
        SOUL_EQUIP = EQUIP_CATEORY.SOUL,
    }

    /// <summary>
    /// The "status" of a server equipment; 2 is worn by the dragon.
    /// </summary>
    public enum EQUIP_STATUS
    {
        UP = 2,
    }

    /// <summary>
    /// The cost a normal equipment is destroyed with (key1 of equip_destroy).
    /// </summary>
    public enum DESTORY_EQUIP_COST_TYPE
    {
        GEM = 0,
    }

    /// <summary>
    /// Index of the first forge chance in the craft_new table's p list (index 0 stands for no
    /// quality).
    /// </summary>
    public enum CRAFT_NEW_ER_PARAMETER
    {
        P0 = 0,
    }

    /// <summary>
    /// Value type of a buff (list[3]); a percentage is kept in hundredths of a percent.
    /// </summary>
    public enum BUFF_VALUE_TYPE
    {
        PERCENTAGE = 1,
    }

    /// <summary>
    /// The category of a buff (BUFF_CATEGORY).
    /// </summary>
    public enum BUFF_EQUIP_ATTRIBUTE
    {
        /// <summary>
        /// The values are copied from BUFF_CATEGORY, so casts between the two enums keep their
        /// meaning.
        /// </summary>
        MILITERY = BUFF_CATEGORY.MILITATY,
        ECONOMY = BUFF_CATEGORY.ECONOMY,
    }

    /// <summary>
    /// Ids of the attribute filter (buff_equip_func, BUFF_EQUIP_ATTRIBUTE): all, then the kinds
    /// from the first to the last.
    /// </summary>
    public enum ATTRIBUTE
    {
        /// <summary>
        /// The global:: prefix is needed because, inside EquipData, the name BUFF_EQUIP_ATTRIBUTE
        /// refers to the nested enum declared above. Only global:: reaches the top-level enum that
        /// these values come from.
        /// </summary>
        ALL = global::BUFF_EQUIP_ATTRIBUTE.ALL,
        POS_ATTACK = global::BUFF_EQUIP_ATTRIBUTE.BUILD,
        ECONOMY = global::BUFF_EQUIP_ATTRIBUTE.FORTS,
    }

    /// <summary>
    /// The groups of the scroll filter, in the order the filter shows them.
    /// </summary>
    public enum FILTER_CONTENT_TYPE
    {
        /// <summary>
        /// The explicit values 0 to 2 follow the order in which the filter groups are shown.
        /// </summary>
        POS = 0,
        ATTRIBUTE = 1,
        HERO_OR_PACK = 2,
    }

    /// <summary>
    /// Items of the HERO_OR_PACK filter group.
    /// </summary>
    public enum EQUIP_SHOW_TYPE
    {
        IS_HERO = 0,
        IN_PACK = 1,
    }

    /// <summary>
    /// Which owned scrolls to list by suit (EQUIP_SUIT_FILTER_CATEORY).
    /// </summary>
    public enum SUIT_FILTER_TYPE
    {
        /// <summary>
        /// The values are copied from EQUIP_SUIT_FILTER_CATEORY, so either enum can be cast to the
        /// other.
        /// </summary>
        HAVE_NOT = EQUIP_SUIT_FILTER_CATEORY.NOT_SUIT,
        HAVE = EQUIP_SUIT_FILTER_CATEORY.SUIT,
        ALL = EQUIP_SUIT_FILTER_CATEORY.BOTH,
    }

    /// <summary>
    /// The server "status" of a suit's extra buff: 0 nothing drawn, 1 a plan drawn and waiting
    /// to be customized, then customized.
    /// </summary>
    public enum SUIT_EXTRA_STATUS
    {
        UPGRADE = 1,
    }

    /// <summary>
    /// Scroll type a1: a type that opens themes, or one that lists its scrolls directly.
    /// </summary>
    public enum UI_STATUS
    {
        THEME_TYPE = 0,
        DIRECT_TYPE = 1,
    }

    /// <summary>
    /// Researches the suits depend on.
    /// </summary>
    public enum RESEARCH_ID
    {
        SUIT_CUSTOMIZATION = 0,
    }
}
