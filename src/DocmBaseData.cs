/*
 * Holds parsed lookup tables, one field per table, and converts them between raw JSON and typed
 * records. InitBaseData is the entry point. Given a table name, it fetches the raw table and an
 * optional sub table from DataManager and merges them. It then parses the result with
 * BaseDataUtil.TryParse into the matching field and records the name in m_has_init_set, so repeat
 * calls return at once. Each nested struct implements BaseData with a TryParse that reads one
 * record from a JSON object and a ToString that writes it back. ToJson dumps the tables into one
 * JSON string, and Init empties the fields and the cache set so tables are parsed afresh on their
 * next request.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class DocmBaseData {
    private static Dictionary<string, int> hlc;//Hash lookuptable
    /// <summary>
    /// Holds the names that InitBaseData has parsed successfully. A name in this set makes
    /// InitBaseData return true without touching DataManager. Failed or unknown names are never
    /// added, so they are tried again on every call. Init empties the set.
    /// </summary>
    public HashSet<string> m_has_init_set = new HashSet<string>();
    // 账户特性
    public Dictionary<int, Account> doc_account;
    // 年代表
    public Dictionary<int, Age> doc_age;
    // 联盟爵位表
    public Dictionary<string, AllianceGift> doc_alliance_gift;
    // 联盟语言表
    public List<AllianceLanguage> doc_alliance_language;
    // 联盟职位表
    public Dictionary<int, AlliancePosition> doc_alliance_position;
    // 联盟任务表
    public Dictionary<int, AllianceQuest> doc_alliance_quest;
    // 悬赏表
    public Dictionary<int, Bounty> doc_bounty;
    // 装备功能表
    public Dictionary<int, BuffEquipFunc> doc_buff_equip_func;
    // BuffInfo表
    public Dictionary<int, BuffInfo> doc_buff_info;
    // 建筑表
    public Dictionary<int, Building> doc_building;
    // 聊天表
    public Dictionary<int, Chat> doc_chat;
    // 每日任务表
    public Dictionary<int, DailyQuest> doc_daily_quest;
    // 装饰系列表
    public Dictionary<int, DecorationSeries> doc_decoration_series;
    // 圣兽技能
    public Dictionary<int, DragonMonsterSkill> doc_dragon_monster_skill;
    // 龙技能表
    public Dictionary<int, DragonSkill> doc_dragon_skill;
    // 龙名称
    public Dictionary<int, string> doc_dragon;
    // 装备宝石表
    public Dictionary<int, EquipmentCrystal> doc_equipment_crystal;
    // 装备材料表
    public Dictionary<int, EquipmentMaterial> doc_equipment_material;
    // 装备部件表
    public Dictionary<int, EquipmentParts> doc_equipment_parts;
    // 装备碎片表
    public Dictionary<int, EquipmentFragment> doc_equipment_fragment;
    // 装备之魂表
    public Dictionary<int, EquipmentSoul> doc_equipment_soul;
    // 装备品质表
    public Dictionary<int, string> doc_equipment_quality;
    // 装备特殊宝石表
    public Dictionary<int, EquipmentSpecialCrystal> doc_equipment_special_crystal;
    // 装备子系列表
    public Dictionary<int, EquipmentSubSeries> doc_equipment_sub_series;
    // 装备列表
    public Dictionary<int, Equipment> doc_equipment;
    // 错误信息列表
    public Dictionary<int, ErrInfo> doc_err_info;
    // 事件列表
    public Dictionary<int, Event> doc_event;
    // 要塞表
    public List<Fort> doc_fort;
    // 守护者
    public Dictionary<int, Guardian> doc_guardian;
    // 指导表
    public Dictionary<int, string> doc_guide;
    /// <summary>
    /// Keyed by int, and each record carries only a name. This is separate from doc_guide above,
    /// whose values are plain strings with no record struct.
    /// </summary>
    public Dictionary<int, Guider> doc_guider;
    // 帮助表
    public Dictionary<int, Help> doc_help;
    // 道具表
    public Dictionary<int, Item> doc_item;
    // 骑士表
    public Dictionary<int, Knight> doc_knight;
    // 骑士任务表
    public List<KnightPosition> doc_knight_position;
    // 文字表
    public Dictionary<int, Label> doc_label;
    // 宝石工坊名字表
    public Dictionary<int, GemFactory> doc_gem_factory;
    // buff表
    public Dictionary<int, SelectBuff> doc_select_buff_info;
    // 语言排列顺序
    public Dictionary<int, Lang> doc_lang;
    // 语言表
    public Dictionary<int, Language> doc_language;
    // 领主技能表
    public Dictionary<int, LordSkill> doc_lord_skill;
    // 系统邮件表
    public Dictionary<int, Mail> doc_mail;
    // 行军状态表
    public Dictionary<int, MarchStatus> doc_march_status;
    // 行军状态表1.0
    public Dictionary<int, MarchType> doc_march_type;
    // 更多表
    public Dictionary<int, More> doc_more;
    // 新闻表
    public Dictionary<int, News> doc_news;

    /// <summary>
    /// Parsed from the doc_notification_type table. Each record keeps its Android and iOS sound
    /// values, and a server variant of each, as raw strings.
    /// </summary>
    public Dictionary<int, NotificationType> doc_notification_type;

    /// <summary>
    /// Keyed by string rather than int, so lookups use the key text exactly as it appears in the
    /// source table.
    /// </summary>
    public Dictionary<string, PlayerInfo> doc_player_info;

    /// <summary>
    /// A list, not a dictionary. A province is found by position or by scanning for the id string
    /// each Province record carries, since no key is kept.
    /// </summary>
    public List<Province> doc_province;
    // 任务表
    public Dictionary<int, Quest> doc_quest;
    // 名次表
    public Dictionary<int, Rank> doc_rank;
    // 科技树
    public Dictionary<int, ResearchTree> doc_research_tree;
    // 科技表
    public List<Research> doc_research;
    // 资源列表
    public List<Resource> doc_resource;
    // 奖励表
    public Dictionary<string, string> doc_rewards;
    // 卷宗表
    public Dictionary<int, ScrollType> doc_scroll_type;
    // 装备套装表
    public Dictionary<int, EquipSet> doc_equipment_set;

    /// <summary>
    /// Support mail bodies keyed by int. Each SupportMailBody also stores an id string of its own,
    /// read from the record's own id key.
    /// </summary>
    public Dictionary<int, SupportMailBody> doc_support_mail_body;
    
    /// <summary>
    /// A list of SupportMail records whose two fields come from the keys a0 and a1.
    /// </summary>
    public List<SupportMail> doc_support_mail;

    // 任务表
    public Dictionary<int, Task> doc_task;
    // tile表
    public Dictionary<int, Tile> doc_tile;
    // 浮动文字表
    public Dictionary<int, Tips> doc_tips;
    // 称谓描述
    public Dictionary<int, TitleDesc> doc_title_desc;
    // 王国称谓描述
    public Dictionary<int, TitleDesc> doc_kingdom_title_desc;
    // 称谓表
    public Dictionary<int, Title> doc_title;
    // 宝石计划
    public Dictionary<int, CrystalPlan> doc_crystal_plan;
    // 编队计划
    public Dictionary<int, TroopPlan> doc_troop_plan;

    /// <summary>
    /// A list of troop types. Each record keeps its own id string because the list itself has no
    /// key.
    /// </summary>
    public List<TroopType> doc_troop_type;

    /// <summary>
    /// A list of troops. As with doc_troop_type, finding one by id means scanning the list for a
    /// matching id field.
    /// </summary>
    public List<Troop> doc_troop;
    // Vip任务表
    public Dictionary<int, VipQuest> doc_vip_quest;
    
    /// <summary>
    /// World records keyed by int. Each holds a server name, a throne name and four province
    /// strings.
    /// </summary>
    public Dictionary<int, World> doc_world;
    // 城堡皮肤
    public Dictionary<int, CastleSkin> doc_castle_skin;
    // 龙皮肤集合
    public Dictionary<int, DragonSkin> doc_dragon_skin;
    // 服务器事件表
    public Dictionary<int, EventSvr> doc_event_svr;
    // 药剂
    public Dictionary<int, Medicament> doc_elixir;
    // 药剂材料
    public Dictionary<int, MedicamentMaterial> doc_elixir_material;
    // 药剂宝箱  
    public Dictionary<int, MedicamentChest> doc_elixir_chest;

    /// <summary>
    /// Loaded from the table named doc_crystal_set and written to JSON under that name. Its
    /// CrystalSuit records treat every key as optional.
    /// </summary>
    public Dictionary<int, CrystalSuit> doc_crystal_set;
    // 联盟建筑
    public Dictionary<long, AllianceBuilding> doc_alliance_building;
    // 联盟科技树
    public Dictionary<int, AllianceResearchTree> doc_alliance_research_tree;
    // 联盟科技
    public Dictionary<int, AllianceResearch> doc_alliance_research;
    // 古墓报告表
    public Dictionary<int, TombReport> doc_tomb_report;

    


    /// <summary>
    /// Leaves every doc_ field null. Only m_has_init_set gets an instance, through its field
    /// initializer, so each table must be loaded with InitBaseData before its field is read.
    /// </summary>
    public DocmBaseData()
    {
    }

    /// <summary>
    /// Builds one JSON object with a key per table and returns its text. Each field goes through
    /// BaseDataUtil.ToJson whether it is loaded or still null, so how an unloaded table appears
    /// depends on that helper. A table shows up only if it has its own AddField line below; adding
    /// a field elsewhere does not add it here.
    /// </summary>
    public string ToJson()
    {
        var json = new JSONObject(JSONObject.Type.OBJECT);
        json.AddField("doc_account", BaseDataUtil.ToJson(doc_account));
        json.AddField("doc_age", BaseDataUtil.ToJson(doc_age));
        // Written under doc_alliance_gift, although InitBaseData fills this field from the table
        // named doc_alliance_gift_new.
        json.AddField("doc_alliance_gift", BaseDataUtil.ToJson(doc_alliance_gift));
        json.AddField("doc_alliance_language", BaseDataUtil.ToJson(doc_alliance_language));
        json.AddField("doc_alliance_position", BaseDataUtil.ToJson(doc_alliance_position));
        json.AddField("doc_alliance_quest", BaseDataUtil.ToJson(doc_alliance_quest));
        json.AddField("doc_bounty", BaseDataUtil.ToJson(doc_bounty));
        json.AddField("doc_buff_equip_func", BaseDataUtil.ToJson(doc_buff_equip_func));
        json.AddField("doc_buff_info", BaseDataUtil.ToJson(doc_buff_info));
        json.AddField("doc_building", BaseDataUtil.ToJson(doc_building));
        json.AddField("doc_chat", BaseDataUtil.ToJson(doc_chat));
        json.AddField("doc_daily_quest", BaseDataUtil.ToJson(doc_daily_quest));
        json.AddField("doc_decoration_series", BaseDataUtil.ToJson(doc_decoration_series));
        json.AddField("doc_dragon_monster_skill", BaseDataUtil.ToJson(doc_dragon_monster_skill));
        json.AddField("doc_dragon_skill", BaseDataUtil.ToJson(doc_dragon_skill));
        json.AddField("doc_equipment_crystal", BaseDataUtil.ToJson(doc_equipment_crystal));
        json.AddField("doc_equipment_material", BaseDataUtil.ToJson(doc_equipment_material));
        // The fragment field is written under doc_equipment_pieces, the same name InitBaseData
        // uses to load it, not under the field's own name.
        json.AddField("doc_equipment_pieces", BaseDataUtil.ToJson(doc_equipment_fragment));
        json.AddField("doc_equipment_parts", BaseDataUtil.ToJson(doc_equipment_parts));
        json.AddField("doc_equipment_soul", BaseDataUtil.ToJson(doc_equipment_soul));
        json.AddField("doc_equipment_quality", BaseDataUtil.ToJson(doc_equipment_quality));
        json.AddField("doc_equipment_special_crystal", BaseDataUtil.ToJson(doc_equipment_special_crystal));
        json.AddField("doc_equipment_sub_series", BaseDataUtil.ToJson(doc_equipment_sub_series));
        json.AddField("doc_equipment", BaseDataUtil.ToJson(doc_equipment));
        json.AddField("doc_err_info", BaseDataUtil.ToJson(doc_err_info));
        json.AddField("doc_event", BaseDataUtil.ToJson(doc_event));
        json.AddField("doc_fort", BaseDataUtil.ToJson(doc_fort));
        json.AddField("doc_guide", BaseDataUtil.ToJson(doc_guide));
        json.AddField("doc_guider", BaseDataUtil.ToJson(doc_guider));
        json.AddField("doc_item", BaseDataUtil.ToJson(doc_item));
        json.AddField("doc_knight", BaseDataUtil.ToJson(doc_knight));
        json.AddField("doc_knight_position", BaseDataUtil.ToJson(doc_knight_position));
        json.AddField("doc_label", BaseDataUtil.ToJson(doc_label));
        json.AddField("doc_gem_factory", BaseDataUtil.ToJson(doc_gem_factory));
        json.AddField("doc_select_buff_info", BaseDataUtil.ToJson(doc_select_buff_info));
        json.AddField("doc_lang", BaseDataUtil.ToJson(doc_lang));
        json.AddField("doc_language", BaseDataUtil.ToJson(doc_language));
        json.AddField("doc_mail", BaseDataUtil.ToJson(doc_mail));
        json.AddField("doc_march_status", BaseDataUtil.ToJson(doc_march_status));
        json.AddField("doc_march_type", BaseDataUtil.ToJson(doc_march_type));
        json.AddField("doc_more", BaseDataUtil.ToJson(doc_more));
        json.AddField("doc_news", BaseDataUtil.ToJson(doc_news));
        json.AddField("doc_province", BaseDataUtil.ToJson(doc_province));
        json.AddField("doc_quest", BaseDataUtil.ToJson(doc_quest));
        json.AddField("doc_rank", BaseDataUtil.ToJson(doc_rank));
        json.AddField("doc_research_tree", BaseDataUtil.ToJson(doc_research_tree));
        json.AddField("doc_research", BaseDataUtil.ToJson(doc_research));
        json.AddField("doc_resource", BaseDataUtil.ToJson(doc_resource));
        json.AddField("doc_rewards", BaseDataUtil.ToJson(doc_rewards));
        json.AddField("doc_scroll_type", BaseDataUtil.ToJson(doc_scroll_type));
        json.AddField("doc_equipment_set", BaseDataUtil.ToJson(doc_equipment_set));
        json.AddField("doc_support_mail_body", BaseDataUtil.ToJson(doc_support_mail_body));
        json.AddField("doc_support_mail", BaseDataUtil.ToJson(doc_support_mail));
        json.AddField("doc_task", BaseDataUtil.ToJson(doc_task));
        json.AddField("doc_tile", BaseDataUtil.ToJson(doc_tile));
        json.AddField("doc_tips", BaseDataUtil.ToJson(doc_tips));
        json.AddField("doc_title", BaseDataUtil.ToJson(doc_title));
        json.AddField("doc_title_desc", BaseDataUtil.ToJson(doc_title_desc));
        json.AddField("doc_crystal_plan", BaseDataUtil.ToJson(doc_crystal_plan));
        json.AddField("doc_troop_plan", BaseDataUtil.ToJson(doc_troop_plan));
        json.AddField("doc_kingdom_title_desc", BaseDataUtil.ToJson(doc_kingdom_title_desc));
        json.AddField("doc_troop_type", BaseDataUtil.ToJson(doc_troop_type));
        json.AddField("doc_troop", BaseDataUtil.ToJson(doc_troop));
        json.AddField("doc_vip_quest", BaseDataUtil.ToJson(doc_vip_quest));
        json.AddField("doc_world", BaseDataUtil.ToJson(doc_world));
        json.AddField("doc_castle_skin", BaseDataUtil.ToJson(doc_castle_skin));
        json.AddField("doc_dragon_skin", BaseDataUtil.ToJson(doc_dragon_skin));
        json.AddField("doc_event_svr", BaseDataUtil.ToJson(doc_event_svr));
        json.AddField("doc_elixir", BaseDataUtil.ToJson(doc_elixir));
        json.AddField("doc_elixir_material", BaseDataUtil.ToJson(doc_elixir_material));
        json.AddField("doc_elixir_chest", BaseDataUtil.ToJson(doc_elixir_chest));
        json.AddField("doc_crystal_set", BaseDataUtil.ToJson(doc_crystal_set));
        json.AddField("doc_alliance_building", BaseDataUtil.ToJson(doc_alliance_building));
        json.AddField("doc_alliance_research_tree", BaseDataUtil.ToJson(doc_alliance_research_tree));
        json.AddField("doc_alliance_research", BaseDataUtil.ToJson(doc_alliance_research));
        json.AddField("doc_tomb_report", BaseDataUtil.ToJson(doc_tomb_report));
        // The whole dump is assembled in memory before it is turned into text, so its size grows
        // with every loaded table.
        return json.ToString();
    }

    /// <summary>
    /// Drops the parsed tables and forgets which names were loaded. The next InitBaseData call for
    /// a name then fetches and parses it from DataManager instead of returning early. A field
    /// nulled here reads as unloaded until that call happens.
    /// </summary>
    public void Init()
    {
        doc_account = null;
        doc_age = null;
        doc_alliance_gift = null;
        doc_alliance_language = null;
        doc_alliance_position = null;
        doc_alliance_quest = null;
        doc_bounty = null;
        doc_buff_equip_func = null;
        doc_buff_info = null;
        doc_building = null;
        doc_chat = null;
        doc_daily_quest = null;
        doc_decoration_series = null;
        doc_dragon_monster_skill = null;
        doc_dragon_skill = null;
        doc_equipment_crystal = null;
        doc_equipment_material = null;
        doc_equipment_parts = null;
        doc_equipment_fragment = null;
        doc_equipment_soul = null;
        doc_equipment_quality = null;
        doc_equipment_special_crystal = null;
        doc_equipment_sub_series = null;
        doc_equipment = null;
        doc_err_info = null;
        doc_event = null;
        doc_fort = null;
        doc_guide = null;
        doc_guider = null;
        doc_item = null;
        doc_knight = null;
        doc_knight_position = null;
        doc_label = null;
        doc_gem_factory = null;
        doc_select_buff_info = null;
        doc_lang = null;
        doc_language = null;
        doc_lord_skill = null;
        doc_mail = null;
        doc_march_status = null;
        doc_march_type = null;
        doc_more = null;
        doc_news = null;
        doc_province = null;
        doc_quest = null;
        doc_rank = null;
        doc_research_tree = null;
        doc_research = null;
        doc_resource = null;
        doc_rewards = null;
        doc_scroll_type = null;
        doc_equipment_set = null;
        doc_support_mail_body = null;
        doc_support_mail = null;
        doc_task = null;
        doc_tile = null;
        doc_tips = null;
        doc_title = null;
        doc_title_desc = null;
        doc_crystal_plan = null;
        doc_troop_plan = null;
        doc_kingdom_title_desc = null;
        doc_troop_type = null;
        doc_troop = null;
        doc_vip_quest = null;
        doc_world = null;
        doc_castle_skin = null;
        doc_dragon_skin = null;
        doc_event_svr = null;
        doc_elixir = null;
        doc_elixir_material = null;
        doc_elixir_chest = null;
        doc_crystal_set = null;
        doc_alliance_building = null;
        doc_alliance_research_tree = null;
        doc_alliance_research = null;
        doc_tomb_report = null;
        // Clearing the cache set is what makes reloading happen. If only the fields were nulled,
        // InitBaseData would keep returning true for their names with nothing loaded behind them.
        m_has_init_set.Clear();
    }


    /// <summary>
    /// An account record with a single name string. Like every record here it is a struct, so a
    /// value read out of a table is a copy: changing it leaves the stored entry as it was. List and
    /// dictionary fields inside a record are references, so copies share those.
    /// </summary>
    public struct Account : BaseData
    {
        public string name;

        /// <summary>
        /// Returns false for null or non-table input before any field is assigned. Otherwise it
        /// reads name and reports success without checking that the key was present; most records
        /// below follow this same pattern.
        /// </summary>
        public bool TryParse(JSONObject json)
        {
            if (json == null || !json.IsTable())
            {
                return false;
            }
            name = json["name"].AsString();
            return true;
        }

        /// <summary>
        /// Overrides object.ToString, so logging or concatenating a record prints its JSON form. It
        /// writes the same key TryParse reads.
        /// </summary>
        public override string ToString()
        {
            var json = new JSONObject(JSONObject.Type.OBJECT);
            json.AddField("name", name);
            return json.ToString();
        }
    }



    /// <summary>
    /// An age record holding just a name, parsed exactly like Account and stored in doc_age under
    /// int keys.
    /// </summary>
    public struct Age : BaseData
    {
        public string name;

        public bool TryParse(JSONObject json)
        {
            if (json == null || !json.IsTable())
            {
                return false;
            }
            name = json["name"].AsString();
            return true;
        }

        public override string ToString()
        {
            var json = new JSONObject(JSONObject.Type.OBJECT);
            json.AddField("name", name);
            return json.ToString();
        }
    }



    /// <summary>
    /// A record for the alliance gift table, whose dictionary uses string keys. The record also
    /// keeps its id as a separate string read from the id key, and all three keys are read without
    /// a presence check.
    /// </summary>
    public struct AllianceGift : BaseData
    {
        public string desc;
        public string id;
        public string name;

        public bool TryParse(JSONObject json)
        {
            if (json == null || !json.IsTable())
            {
                return false;
            }
            desc = json["desc"].AsString();
            id = json["id"].AsString();
            name = json["name"].AsString();
            return true;
        }

        public override string ToString()
        {
            var json = new JSONObject(JSONObject.Type.OBJECT);
            json.AddField("desc", desc);
            json.AddField("id", id);
            json.AddField("name", name);
            return json.ToString();
        }
    }



    /// <summary>
    /// Unlike most records, id here is an int read with AsInt, and ToString writes it back as a
    /// number. The record needs its own id because doc_alliance_language is a list with no keys.
    /// </summary>
    public struct AllianceLanguage : BaseData
    {
        public int id;
        public string desc;
        public string name;

        public bool TryParse(JSONObject json)
        {
            if (json == null || !json.IsTable())
            {
                return false;
            }
            // Only id goes through AsInt; desc and name are read as strings in the same call.
            id = json["id"].AsInt();
            desc = json["desc"].AsString();
            name = json["name"].AsString();
            return true;
        }

        public override string ToString()
        {
            var json = new JSONObject(JSONObject.Type.OBJECT);
            json.AddField("id", id);
            json.AddField("desc", desc);
            json.AddField("name", name);
            return json.ToString();
        }
    }



    /// <summary>
    /// A position record holding only a name, keyed by int in doc_alliance_position.
    /// </summary>
    public struct AlliancePosition : BaseData
    {
        public string name;

        public bool TryParse(JSONObject json)
        {
            if (json == null || !json.IsTable())
            {
                return false;
            }
            name = json["name"].AsString();
            return true;
        }

        public override string ToString()
        {
            var json = new JSONObject(JSONObject.Type.OBJECT);
            json.AddField("name", name);
            return json.ToString();
        }
    }



    /// <summary>
    /// Quest text with long desc, name and short_desc strings. TryParse reads all three
    /// unconditionally, and ToString writes them back in the same order.
    /// </summary>
    public struct AllianceQuest : BaseData
    {
        public string desc;
        public string name;
        public string short_desc;

        public bool TryParse(JSONObject json)
        {
            if (json == null || !json.IsTable())
            {
                return false;
            }
            desc = json["desc"].AsString();
            name = json["name"].AsString();
            short_desc = json["short_desc"].AsString();
            return true;
        }

        public override string ToString()
        {
            var json = new JSONObject(JSONObject.Type.OBJECT);
            json.AddField("desc", desc);
            json.AddField("name", name);
            json.AddField("short_desc", short_desc);
            return json.ToString();
        }
    }



    /// <summary>
    /// A two-string record, desc and name, read and written under the same keys.
    /// </summary>
    public struct Bounty : BaseData
    {
        public string desc;
        public string name;

        public bool TryParse(JSONObject json)
        {
            if (json == null || !json.IsTable())
            {
                return false;
            }
            desc = json["desc"].AsString();
            name = json["name"].AsString();
            return true;
        }

        public override string ToString()
        {
            var json = new JSONObject(JSONObject.Type.OBJECT);
            json.AddField("desc", desc);
            json.AddField("name", name);
            return json.ToString();
        }
    }



    /// <summary>
    /// Has the same three fields as DragonSkill. ToString emits id first, so the output key order
    /// differs from the field order, but the set of keys matches what TryParse reads.
    /// </summary>
    public struct BuffEquipFunc : BaseData
    {
        public string desc;
        public string id;
        public string name;

        public bool TryParse(JSONObject json)
        {
            if (json == null || !json.IsTable())
            {
                return false;
            }
            desc = json["desc"].AsString();
            id = json["id"].AsString();
            name = json["name"].AsString();
            return true;
        }

        public override string ToString()
        {
            var json = new JSONObject(JSONObject.Type.OBJECT);
            json.AddField("id", id);
            json.AddField("desc", desc);
            json.AddField("name", name);
            return json.ToString();
        }
    }



    /// <summary>
    /// Six string fields. reward and all_rewards are kept as raw strings, so any structure inside
    /// them is left to whoever reads the record.
    /// </summary>
    public struct BuffInfo : BaseData
    {
        public string all_rewards;
        public string desc;
        public string id;
        public string name;
        public string num_desc;
        public string reward;

        public bool TryParse(JSONObject json)
        {
            if (json == null || !json.IsTable())
            {
                return false;
            }
            desc = json["desc"].AsString();
            all_rewards = json["all_rewards"].AsString();
            id = json["id"].AsString();
            name = json["name"].AsString();
            num_desc = json["num_desc"].AsString();
            reward = json["reward"].AsString();
            return true;
        }

        public override string ToString()
        {
            var json = new JSONObject(JSONObject.Type.OBJECT);
            json.AddField("all_rewards", all_rewards);
            json.AddField("desc", desc);
            json.AddField("id", id);
            json.AddField("name", name);
            json.AddField("num_desc", num_desc);
            json.AddField("reward", reward);
            return json.ToString();
        }
    }



    /// <summary>
    /// A building text record with a list of per-level descriptions. id is private, so code outside
    /// the struct cannot read it; it is only carried through TryParse and ToString.
    /// </summary>
    public struct Building : BaseData
    {
        public string building_details;
        public string desc;
        private string id;
        public List<string> level_desc;
        public string name;
        public string short_desc;
        public string help_info;

        public bool TryParse(JSONObject json)
        {
            if (json == null || !json.IsTable())
            {
                return false;
            }
            building_details = json["building_details"].AsString();
            desc = json["desc"].AsString();
            id = json["id"].AsString();
            name = json["name"].AsString();
            short_desc = json["short_desc"].AsString();
            help_info = json["help_info"].AsString();
            // level_desc is parsed last. If it fails, the method returns false, but the string
            // fields above have already been assigned on this struct.
            if (!BaseDataUtil.TryParse(json["level_desc"], out level_desc))
            {
                return false;
            }
            return true;
        }

        public override string ToString()
        {
            var json = new JSONObject(JSONObject.Type.OBJECT);
            json.AddField("building_details", building_details);
            json.AddField("desc", desc);
            json.AddField("id", id);
            // The list goes through BaseDataUtil.ToJson, the counterpart of the
            // BaseDataUtil.TryParse call that filled it.
            json.AddField("level_desc", BaseDataUtil.ToJson(level_desc));
            json.AddField("name", name);
            json.AddField("short_desc", short_desc);
            json.AddField("help_info", help_info);
            return json.ToString();
        }
    }

    /// <summary>
    /// Has the same fields as Building, but every key is optional. TryParse reads a field only when
    /// HasField reports it, so an absent key leaves that field as it was before the call.
    /// </summary>
    public struct AllianceBuilding : BaseData
    {
        public string building_details;
        public string desc;
        private string id;
        public List<string> level_desc;
        public string name;
        public string short_desc;
        public string help_info;

        public bool TryParse(JSONObject json)
        {
            if (json == null || !json.IsTable())
            {
                return false;
            }

            // Each key is checked with HasField before it is read, whereas Building reads every
            // key directly.
            if (json.HasField("building_details")) {
                building_details = json["building_details"].AsString();
            }

            if (json.HasField("desc")) {
                desc = json["desc"].AsString();
            }
            if (json.HasField("id")) {
                id = json["id"].AsString();
            }
            if (json.HasField("name")) {
                name = json["name"].AsString();
            }
            if (json.HasField("short_desc")) {
                short_desc = json["short_desc"].AsString();
            }
            
            if (json.HasField("help_info")) {
                help_info = json["help_info"].AsString();
            }
            // level_desc is parsed only when present. A present but unparseable value still fails
            // the record. A missing one leaves level_desc untouched, possibly null, and ToString
            // passes it to BaseDataUtil.ToJson as is.
            if (json.HasField("level_desc")) {
                if (!BaseDataUtil.TryParse(json["level_desc"], out level_desc)) {
                    return false;
                }
            }
            return true;
        }

        public override string ToString()
        {
            var json = new JSONObject(JSONObject.Type.OBJECT);
            json.AddField("building_details", building_details);
            json.AddField("desc", desc);
            json.AddField("id", id);
            json.AddField("level_desc", BaseDataUtil.ToJson(level_desc));
            json.AddField("name", name);
            json.AddField("short_desc", short_desc);
            json.AddField("help_info", help_info);
            return json.ToString();
        }
    }



    /// <summary>
    /// A chat line record with the speaking character and the content, both strings read without
    /// presence checks.
    /// </summary>
    public struct Chat : BaseData
    {
        public string character;
        public string content;

        public bool TryParse(JSONObject json)
        {
            if (json == null || !json.IsTable())
            {
                return false;
            }
            character = json["character"].AsString();
            content = json["content"].AsString();
            return true;
        }

        public override string ToString()
        {
            var json = new JSONObject(JSONObject.Type.OBJECT);
            json.AddField("character", character);
            json.AddField("content", content);
            return json.ToString();
        }
    }



    /// <summary>
    /// Daily quest text with desc, name and short_desc. It has the same shape as AllianceQuest and
    /// VipQuest but is a separate type, so values of one cannot be stored in another's table.
    /// </summary>
    public struct DailyQuest : BaseData
    {
        public string desc;
        public string name;
        public string short_desc;

        public bool TryParse(JSONObject json)
        {
            if (json == null || !json.IsTable())
            {
                return false;
            }
            desc = json["desc"].AsString();
            name = json["name"].AsString();
            short_desc = json["short_desc"].AsString();
            return true;
        }

        public override string ToString()
        {
            var json = new JSONObject(JSONObject.Type.OBJECT);
            json.AddField("desc", desc);
            json.AddField("name", name);
            json.AddField("short_desc", short_desc);
            return json.ToString();
        }
    }



    /// <summary>
    /// Decoration series text with desc, name and short_desc, all read unconditionally.
    /// </summary>
    public struct DecorationSeries : BaseData
    {
        public string desc;
        public string name;
        public string short_desc;

        public bool TryParse(JSONObject json)
        {
            if (json == null || !json.IsTable())
            {
                return false;
            }
            desc = json["desc"].AsString();
            name = json["name"].AsString();
            short_desc = json["short_desc"].AsString();
            return true;
        }

        public override string ToString()
        {
            var json = new JSONObject(JSONObject.Type.OBJECT);
            json.AddField("desc", desc);
            json.AddField("name", name);
            json.AddField("short_desc", short_desc);
            return json.ToString();
        }
    }



    /// <summary>
    /// A skill record with desc, id and name. id is a string here even though
    /// doc_dragon_monster_skill is keyed by int.
    /// </summary>
    public struct DragonMonsterSkill : BaseData
    {
        public string desc;
        public string id;
        public string name;

        public bool TryParse(JSONObject json)
        {
            if (json == null || !json.IsTable())
            {
                return false;
            }
            desc = json["desc"].AsString();
            id = json["id"].AsString();
            name = json["name"].AsString();
            return true;
        }

        public override string ToString()
        {
            var json = new JSONObject(JSONObject.Type.OBJECT);
            json.AddField("desc", desc);
            json.AddField("id", id);
            json.AddField("name", name);
            return json.ToString();
        }
    }



    /// <summary>
    /// Same shape and parsing as DragonMonsterSkill, stored in doc_dragon_skill.
    /// </summary>
    public struct DragonSkill : BaseData
    {
        public string desc;
        public string id;
        public string name;

        public bool TryParse(JSONObject json)
        {
            if (json == null || !json.IsTable())
            {
                return false;
            }
            desc = json["desc"].AsString();
            id = json["id"].AsString();
            name = json["name"].AsString();
            return true;
        }

        public override string ToString()
        {
            var json = new JSONObject(JSONObject.Type.OBJECT);
            json.AddField("desc", desc);
            json.AddField("id", id);
            json.AddField("name", name);
            return json.ToString();
        }
    }



    /// <summary>
    /// Gem record with desc and name, keyed by int in doc_equipment_crystal.
    /// </summary>
    public struct EquipmentCrystal : BaseData
    {
        public string desc;
        public string name;

        public bool TryParse(JSONObject json)
        {
            if (json == null || !json.IsTable())
            {
                return false;
            }
            desc = json["desc"].AsString();
            name = json["name"].AsString();
            return true;
        }

        public override string ToString()
        {
            var json = new JSONObject(JSONObject.Type.OBJECT);
            json.AddField("desc", desc);
            json.AddField("name", name);
            return json.ToString();
        }
    }



    /// <summary>
    /// Material record with desc and name, parsed the same way as EquipmentCrystal.
    /// </summary>
    public struct EquipmentMaterial : BaseData
    {
        public string desc;
        public string name;

        public bool TryParse(JSONObject json)
        {
            if (json == null || !json.IsTable())
            {
                return false;
            }
            desc = json["desc"].AsString();
            name = json["name"].AsString();
            return true;
        }

        public override string ToString()
        {
            var json = new JSONObject(JSONObject.Type.OBJECT);
            json.AddField("desc", desc);
            json.AddField("name", name);
            return json.ToString();
        }
    }



    /// <summary>
    /// Equipment part record holding only a name.
    /// </summary>
    public struct EquipmentParts : BaseData
    {
        public string name;

        public bool TryParse(JSONObject json)
        {
            if (json == null || !json.IsTable())
            {
                return false;
            }
            name = json["name"].AsString();
            return true;
        }

        public override string ToString()
        {
            var json = new JSONObject(JSONObject.Type.OBJECT);
            json.AddField("name", name);
            return json.ToString();
        }
    }

    /// <summary>
    /// The record type of doc_equipment_fragment, which is loaded from and written as the
    /// doc_equipment_pieces table. name is read before desc.
    /// </summary>
    public struct EquipmentFragment : BaseData
    {
        public string name;
        public string desc;

        public bool TryParse(JSONObject json)
        {
            if (json == null || !json.IsTable())
            {
                return false;
            }
           
            name = json["name"].AsString();
            desc = json["desc"].AsString();

            return true;
        }

        public override string ToString()
        {
            var json = new JSONObject(JSONObject.Type.OBJECT);
            json.AddField("name", name);
            json.AddField("desc", desc);
            return json.ToString();
        }
    }



    /// <summary>
    /// Equipment soul record with name and desc, both read without presence checks.
    /// </summary>
    public struct EquipmentSoul : BaseData
    {
        public string name;
        public string desc;

        public bool TryParse(JSONObject json)
        {
            if (json == null || !json.IsTable())
            {
                return false;
            }

            name = json["name"].AsString();
            desc = json["desc"].AsString();

            return true;
        }

        public override string ToString()
        {
            var json = new JSONObject(JSONObject.Type.OBJECT);
            json.AddField("name", name);
            json.AddField("desc", desc);
            return json.ToString();
        }
    }



    /// <summary>
    /// Special gem record with desc and name.
    /// </summary>
    public struct EquipmentSpecialCrystal : BaseData
    {
        public string desc;
        public string name;

        public bool TryParse(JSONObject json)
        {
            if (json == null || !json.IsTable())
            {
                return false;
            }
            desc = json["desc"].AsString();
            name = json["name"].AsString();
            return true;
        }

        public override string ToString()
        {
            var json = new JSONObject(JSONObject.Type.OBJECT);
            json.AddField("desc", desc);
            json.AddField("name", name);
            return json.ToString();
        }
    }



    /// <summary>
    /// Equipment sub-series record with desc and name.
    /// </summary>
    public struct EquipmentSubSeries : BaseData
    {
        public string desc;
        public string name;

        public bool TryParse(JSONObject json)
        {
            if (json == null || !json.IsTable())
            {
                return false;
            }
            desc = json["desc"].AsString();
            name = json["name"].AsString();
            return true;
        }

        public override string ToString()
        {
            var json = new JSONObject(JSONObject.Type.OBJECT);
            json.AddField("desc", desc);
            json.AddField("name", name);
            return json.ToString();
        }
    }


    /// <summary>
    /// The record type of doc_elixir. Both keys are optional via HasField, so an object with
    /// neither key still parses as true, with neither field set by this call.
    /// </summary>
    public struct Medicament : BaseData
    {
        public string desc;
        public string name;

        public bool TryParse(JSONObject json)
        {
            if (json == null || !json.IsTable())
            {
                return false;
            }
            if (json.HasField("desc")) {
                desc = json["desc"].AsString();
            }
            if (json.HasField("name")) {
                name = json["name"].AsString();
            }
            return true;
        }

        public override string ToString()
        {
            var json = new JSONObject(JSONObject.Type.OBJECT);
            json.AddField("desc", desc);
            json.AddField("name", name);
            return json.ToString();
        }
    }

    /// <summary>
    /// The record type of doc_elixir_material, with the same optional-key parsing as Medicament.
    /// </summary>
    public struct MedicamentMaterial : BaseData
    {
        public string desc;
        public string name;

        public bool TryParse(JSONObject json)
        {
            if (json == null || !json.IsTable())
            {
                return false;
            }
            if (json.HasField("desc")) {
                desc = json["desc"].AsString();
            }
            if (json.HasField("name")) {
                name = json["name"].AsString();
            }
            return true;
        }

        public override string ToString()
        {
            var json = new JSONObject(JSONObject.Type.OBJECT);
            json.AddField("desc", desc);
            json.AddField("name", name);
            return json.ToString();
        }
    }

    /// <summary>
    /// The record type of doc_elixir_chest, parsed the same way as Medicament.
    /// </summary>
    public struct MedicamentChest : BaseData
    {
        public string desc;
        public string name;

        public bool TryParse(JSONObject json)
        {
            if (json == null || !json.IsTable())
            {
                return false;
            }
            if (json.HasField("desc")) {
                desc = json["desc"].AsString();
            }
            if (json.HasField("name")) {
                name = json["name"].AsString();
            }
            return true;
        }

        public override string ToString()
        {
            var json = new JSONObject(JSONObject.Type.OBJECT);
            json.AddField("desc", desc);
            json.AddField("name", name);
            return json.ToString();
        }
    }


    /// <summary>
    /// Equipment record with desc and name, keyed by int in doc_equipment.
    /// </summary>
    public struct Equipment : BaseData
    {
        public string desc;
        public string name;

        public bool TryParse(JSONObject json)
        {
            if (json == null || !json.IsTable())
            {
                return false;
            }
            desc = json["desc"].AsString();
            name = json["name"].AsString();
            return true;
        }

        public override string ToString()
        {
            var json = new JSONObject(JSONObject.Type.OBJECT);
            json.AddField("desc", desc);
            json.AddField("name", name);
            return json.ToString();
        }
    }



    /// <summary>
    /// Error message record with a single info string, stored in doc_err_info by int key.
    /// </summary>
    public struct ErrInfo : BaseData
    {
        public string info;

        public bool TryParse(JSONObject json)
        {
            if (json == null || !json.IsTable())
            {
                return false;
            }
            info = json["info"].AsString();
            return true;
        }

        public override string ToString()
        {
            var json = new JSONObject(JSONObject.Type.OBJECT);
            json.AddField("info", info);
            return json.ToString();
        }
    }



    /// <summary>
    /// Event record holding only a name.
    /// </summary>
    public struct Event : BaseData
    {
        public string name;

        public bool TryParse(JSONObject json)
        {
            if (json == null || !json.IsTable())
            {
                return false;
            }
            name = json["name"].AsString();
            return true;
        }

        public override string ToString()
        {
            var json = new JSONObject(JSONObject.Type.OBJECT);
            json.AddField("name", name);
            return json.ToString();
        }
    }



    /// <summary>
    /// Fort record. doc_fort is a list, so the id string read here is what identifies a fort.
    /// </summary>
    public struct Fort : BaseData
    {
        public string desc;
        public string id;
        public string name;

        public bool TryParse(JSONObject json)
        {
            if (json == null || !json.IsTable())
            {
                return false;
            }
            desc = json["desc"].AsString();
            id = json["id"].AsString();
            name = json["name"].AsString();
            return true;
        }

        public override string ToString()
        {
            var json = new JSONObject(JSONObject.Type.OBJECT);
            json.AddField("desc", desc);
            json.AddField("id", id);
            json.AddField("name", name);
            return json.ToString();
        }
    }



    /// <summary>
    /// Guardian record with buff_desc and name. InitBaseData fills doc_guardian from the table of
    /// the same name.
    /// </summary>
    public struct Guardian : BaseData
    {
        public string buff_desc;
        public string name;

        public bool TryParse(JSONObject json)
        {
            if (json == null || !json.IsTable())
            {
                return false;
            }
            buff_desc = json["buff_desc"].AsString();
            name = json["name"].AsString();
            return true;
        }

        public override string ToString()
        {
            var json = new JSONObject(JSONObject.Type.OBJECT);
            json.AddField("buff_desc", buff_desc);
            json.AddField("name", name);
            return json.ToString();
        }
    }



    /// <summary>
    /// Guider record holding only a name.
    /// </summary>
    public struct Guider : BaseData
    {
        public string name;

        public bool TryParse(JSONObject json)
        {
            if (json == null || !json.IsTable())
            {
                return false;
            }
            name = json["name"].AsString();
            return true;
        }

        public override string ToString()
        {
            var json = new JSONObject(JSONObject.Type.OBJECT);
            json.AddField("name", name);
            return json.ToString();
        }
    }



    /// <summary>
    /// A help entry whose JSON object is itself a map of HelpContent entries. TryParse hands the
    /// whole object to BaseDataUtil.TryParse as a Dictionary&lt;int, HelpContent&gt;, so the record
    /// has no fixed keys of its own.
    /// </summary>
    public struct Help : BaseData
    {
        public Dictionary<int, HelpContent> help_content;

        public bool TryParse(JSONObject json)
        {
            if (json == null || !json.IsTable())
            {
                return false;
            }
            // The same object that passed the table check is parsed as the dictionary. A false
            // result here fails the whole Help record.
            if (!BaseDataUtil.TryParse(json, out help_content))
            {
                return false;
            }
            return true;
        }

        public override string ToString()
        {
            var json = new JSONObject(JSONObject.Type.OBJECT);
            // Nests the serialized dictionary under the single key "0", one level deeper than the
            // top-level layout TryParse reads.
            json.AddField("0", BaseDataUtil.ToJson(help_content));
            return json.ToString();
        }

        /// <summary>
        /// One help section: a list of Content blocks plus link and name strings.
        /// </summary>
        public struct HelpContent : BaseData
        {
            public List<Content> content;
            public string link;
            public string name;

            public bool TryParse(JSONObject json)
            {
                if (json == null || !json.IsTable())
                {
                    return false;
                }
                // content is parsed first, so a failure here returns false before link and name
                // are read.
                if (!BaseDataUtil.TryParse(json["content"], out content))
                {
                    return false;
                }
                link = json["link"].AsString();
                name = json["name"].AsString();
                return true;
            }

            public override string ToString()
            {
                var json = new JSONObject(JSONObject.Type.OBJECT);
                json.AddField("content", BaseDataUtil.ToJson(content));
                json.AddField("link", link);
                json.AddField("name", name);
                return json.ToString();
            }

            /// <summary>
            /// The innermost block, with a title and its text. Its field content shares a name with
            /// HelpContent's list field but is a plain string.
            /// </summary>
            public struct Content : BaseData
            {
                public string content;
                public string title;

                public bool TryParse(JSONObject json)
                {
                    if (json == null || !json.IsTable())
                    {
                        return false;
                    }
                    content = json["content"].AsString();
                    title = json["title"].AsString();
                    return true;
                }

                public override string ToString()
                {
                    var json = new JSONObject(JSONObject.Type.OBJECT);
                    json.AddField("content", content);
                    json.AddField("title", title);
                    return json.ToString();
                }
            }
        }
    }



    /// <summary>
    /// Item text record. chest_desc is a third description string alongside desc and name.
    /// </summary>
    public struct Item : BaseData
    {
        public string chest_desc;
        public string desc;
        public string name;

        public bool TryParse(JSONObject json)
        {
            if (json == null || !json.IsTable())
            {
                return false;
            }
            chest_desc = json["chest_desc"].AsString();
            desc = json["desc"].AsString();
            name = json["name"].AsString();
            return true;
        }

        public override string ToString()
        {
            var json = new JSONObject(JSONObject.Type.OBJECT);
            json.AddField("chest_desc", chest_desc);
            json.AddField("desc", desc);
            json.AddField("name", name);
            return json.ToString();
        }
    }



    /// <summary>
    /// Knight record holding only a name.
    /// </summary>
    public struct Knight : BaseData
    {
        public string name;

        public bool TryParse(JSONObject json)
        {
            if (json == null || !json.IsTable())
            {
                return false;
            }
            name = json["name"].AsString();
            return true;
        }

        public override string ToString()
        {
            var json = new JSONObject(JSONObject.Type.OBJECT);
            json.AddField("name", name);
            return json.ToString();
        }
    }



    /// <summary>
    /// A record for the doc_knight_position list. It carries its own id string because the list has
    /// no key.
    /// </summary>
    public struct KnightPosition : BaseData
    {
        public string desc;
        public string id;
        public string name;

        public bool TryParse(JSONObject json)
        {
            if (json == null || !json.IsTable())
            {
                return false;
            }
            desc = json["desc"].AsString();
            id = json["id"].AsString();
            name = json["name"].AsString();
            return true;
        }

        public override string ToString()
        {
            var json = new JSONObject(JSONObject.Type.OBJECT);
            json.AddField("desc", desc);
            json.AddField("id", id);
            json.AddField("name", name);
            return json.ToString();
        }
    }



    /// <summary>
    /// UI text record with one info string, stored in doc_label by int key.
    /// </summary>
    public struct Label : BaseData
    {
        public string info;

        public bool TryParse(JSONObject json)
        {
            if (json == null || !json.IsTable())
            {
                return false;
            }
            info = json["info"].AsString();
            return true;
        }

        public override string ToString()
        {
            var json = new JSONObject(JSONObject.Type.OBJECT);
            json.AddField("info", info);
            return json.ToString();
        }
    }

    /// <summary>
    /// Holds an ordered list of names taken from the keys name0, name1 and so on, rather than fixed
    /// fields.
    /// </summary>
    public struct GemFactory : BaseData
    {
        public List<string> name_list;

        public bool TryParse(JSONObject json)
        {
            if (json == null || !json.IsTable())
            {
                return false;
            }
            // A fresh list is created on each parse, so a reused struct does not collect names
            // from earlier calls.
            name_list = new List<string>();
            // The loop runs once per key in the object, and pass i reads the key "name"+i. For
            // example, {"name0":"A","name1":"B"} has keys_count 2 and yields ["A","B"]. The source
            // layout must therefore be exactly name0 through nameN-1 for N keys.
            for (int i = 0; i < json.keys_count; ++i)
            {
                string key = "name" + i;
                name_list.Add(json[key].AsString());
            }
            return true;
        }

        public override string ToString()
        {
            var json = new JSONObject(JSONObject.Type.OBJECT);
            // Needs name_list to have been set by a successful TryParse, because Count is read on
            // it. Keys are rebuilt from list positions, so the output keeps the same
            // name0..nameN-1 layout.
            for (int i = 0; i < name_list.Count; ++i)
            {
                string key = "name" + i;
                json.AddField(key, name_list[i]);
            }
            return json.ToString();
        }
    }

    /// <summary>
    /// Buff name record whose JSON object is read in full as an int-to-string map, the same way
    /// Help reads its content.
    /// </summary>
    public struct SelectBuff : BaseData
    {
        public Dictionary<int, string> name_dic;

        public bool TryParse(JSONObject json)
        {
            if (json == null || !json.IsTable())
            {
                return false;
            }
            if (!BaseDataUtil.TryParse(json, out name_dic))
            {
                return false;
            }
            return true;
        }

        public override string ToString()
        {
            var json = new JSONObject(JSONObject.Type.OBJECT);
            // Written under the key name_dic, so the output holds the map one level deeper than
            // the input TryParse accepts.
            json.AddField("name_dic", BaseDataUtil.ToJson(name_dic));
            return json.ToString();
        }
    }

    /// <summary>
    /// Language ordering entry with a short brief string and a display name.
    /// </summary>
    public struct Lang : BaseData
    {
        public string brief;
        public string name;

        public bool TryParse(JSONObject json)
        {
            if (json == null || !json.IsTable())
            {
                return false;
            }
            brief = json["brief"].AsString();
            name = json["name"].AsString();
            return true;
        }

        public override string ToString()
        {
            var json = new JSONObject(JSONObject.Type.OBJECT);
            json.AddField("brief", brief);
            json.AddField("name", name);
            return json.ToString();
        }
    }

    /// <summary>
    /// Language record with desc text and an int status.
    /// </summary>
    public struct Language : BaseData
    {
        public string desc;
        public int status;

        public bool TryParse(JSONObject json)
        {
            if (json == null || !json.IsTable())
            {
                return false;
            }
            desc = json["desc"].AsString();
            // status is the only int here, read with AsInt, and ToString passes it to AddField as
            // an int rather than as text.
            status = json["status"].AsInt();
            return true;
        }

        public override string ToString()
        {
            var json = new JSONObject(JSONObject.Type.OBJECT);
            json.AddField("desc", desc);
            json.AddField("status", status);
            return json.ToString();
        }
    }



    /// <summary>
    /// Lord skill record with desc, id and name, all strings.
    /// </summary>
    public struct LordSkill : BaseData
    {
        public string desc;
        public string id;
        public string name;

        public bool TryParse(JSONObject json)
        {
            if (json == null || !json.IsTable())
            {
                return false;
            }
            desc = json["desc"].AsString();
            id = json["id"].AsString();
            name = json["name"].AsString();
            return true;
        }

        public override string ToString()
        {
            var json = new JSONObject(JSONObject.Type.OBJECT);
            json.AddField("desc", desc);
            json.AddField("id", id);
            json.AddField("name", name);
            return json.ToString();
        }
    }



    /// <summary>
    /// System mail template with character, content and title strings, read without presence
    /// checks.
    /// </summary>
    public struct Mail : BaseData
    {
        public string character;
        public string content;
        public string title;

        public bool TryParse(JSONObject json)
        {
            if (json == null || !json.IsTable())
            {
                return false;
            }
            character = json["character"].AsString();
            content = json["content"].AsString();
            title = json["title"].AsString();
            return true;
        }

        public override string ToString()
        {
            var json = new JSONObject(JSONObject.Type.OBJECT);
            json.AddField("character", character);
            json.AddField("content", content);
            json.AddField("title", title);
            return json.ToString();
        }
    }


    /// <summary>
    /// March status record with id and name, both strings.
    /// </summary>
    public struct MarchStatus : BaseData
    {
        public string id;
        public string name;

        public bool TryParse(JSONObject json)
        {
            if (json == null || !json.IsTable())
            {
                return false;
            }
            id = json["id"].AsString();
            name = json["name"].AsString();
            return true;
        }

        public override string ToString()
        {
            var json = new JSONObject(JSONObject.Type.OBJECT);
            json.AddField("id", id);
            json.AddField("name", name);
            return json.ToString();
        }
    }
    /// <summary>
    /// Has the same id and name shape as MarchStatus but is its own type, used for doc_march_type.
    /// </summary>
    public struct MarchType : BaseData
    {
        public string id;
        public string name;

        public bool TryParse(JSONObject json)
        {
            if (json == null || !json.IsTable())
            {
                return false;
            }
            id = json["id"].AsString();
            name = json["name"].AsString();
            return true;
        }

        public override string ToString()
        {
            var json = new JSONObject(JSONObject.Type.OBJECT);
            json.AddField("id", id);
            json.AddField("name", name);
            return json.ToString();
        }
    }



    /// <summary>
    /// Single-name record for doc_more.
    /// </summary>
    public struct More : BaseData
    {
        public string name;

        public bool TryParse(JSONObject json)
        {
            if (json == null || !json.IsTable())
            {
                return false;
            }
            name = json["name"].AsString();
            return true;
        }

        public override string ToString()
        {
            var json = new JSONObject(JSONObject.Type.OBJECT);
            json.AddField("name", name);
            return json.ToString();
        }
    }



    /// <summary>
    /// News record with content and name.
    /// </summary>
    public struct News : BaseData
    {
        public string content;
        public string name;

        public bool TryParse(JSONObject json)
        {
            if (json == null || !json.IsTable())
            {
                return false;
            }
            content = json["content"].AsString();
            name = json["name"].AsString();
            return true;
        }

        public override string ToString()
        {
            var json = new JSONObject(JSONObject.Type.OBJECT);
            json.AddField("content", content);
            json.AddField("name", name);
            return json.ToString();
        }
    }

    /// <summary>
    /// Notification record with desc, name and four sound strings: Android and iOS values, plus an
    /// svr_ prefixed version of each. All six are read unconditionally.
    /// </summary>
    public struct NotificationType : BaseData
    {
        public string android_music;
        public string desc;
        public string ios_music;
        public string name;
        public string svr_android_music;
        public string svr_ios_music;

        public bool TryParse(JSONObject json)
        {
            if (json == null || !json.IsTable()) {
                return false;
            }
            android_music = json["android_music"].AsString();
            desc = json["desc"].AsString();
            ios_music = json["ios_music"].AsString();
            name = json["name"].AsString();
            svr_android_music = json["svr_android_music"].AsString();
            svr_ios_music = json["svr_ios_music"].AsString();
            return true;
        }

        public override string ToString()
        {
            var json = new JSONObject(JSONObject.Type.OBJECT);
            json.AddField("android_music", android_music);
            json.AddField("desc", desc);
            json.AddField("ios_music", ios_music);
            json.AddField("name", name);
            json.AddField("svr_android_music", svr_android_music);
            json.AddField("svr_ios_music", svr_ios_music);
            return json.ToString();
        }
    }

    /// <summary>
    /// Single-name record for doc_player_info, whose dictionary uses string keys.
    /// </summary>
    public struct PlayerInfo : BaseData
    {
        public string name;

        public bool TryParse(JSONObject json)
        {
            if (json == null || !json.IsTable())
            {
                return false;
            }
            name = json["name"].AsString();
            return true;
        }

        public override string ToString()
        {
            var json = new JSONObject(JSONObject.Type.OBJECT);
            json.AddField("name", name);
            return json.ToString();
        }
    }

    /// <summary>
    /// Province record with its own id string, needed because doc_province is a list.
    /// </summary>
    public struct Province : BaseData
    {
        public string id;
        public string name;

        public bool TryParse(JSONObject json)
        {
            if (json == null || !json.IsTable())
            {
                return false;
            }
            id = json["id"].AsString();
            name = json["name"].AsString();
            return true;
        }

        public override string ToString()
        {
            var json = new JSONObject(JSONObject.Type.OBJECT);
            json.AddField("id", id);
            json.AddField("name", name);
            return json.ToString();
        }
    }



    /// <summary>
    /// Quest text with character, desc, name and short_desc strings.
    /// </summary>
    public struct Quest : BaseData
    {
        public string character;
        public string desc;
        public string name;
        public string short_desc;

        public bool TryParse(JSONObject json)
        {
            if (json == null || !json.IsTable())
            {
                return false;
            }
            character = json["character"].AsString();
            desc = json["desc"].AsString();
            name = json["name"].AsString();
            short_desc = json["short_desc"].AsString();
            return true;
        }

        public override string ToString()
        {
            var json = new JSONObject(JSONObject.Type.OBJECT);
            json.AddField("character", character);
            json.AddField("desc", desc);
            json.AddField("name", name);
            json.AddField("short_desc", short_desc);
            return json.ToString();
        }
    }



    /// <summary>
    /// Rank record with desc, id and name strings.
    /// </summary>
    public struct Rank : BaseData
    {
        public string desc;
        public string id;
        public string name;

        public bool TryParse(JSONObject json)
        {
            if (json == null || !json.IsTable())
            {
                return false;
            }
            desc = json["desc"].AsString();
            id = json["id"].AsString();
            name = json["name"].AsString();
            return true;
        }

        public override string ToString()
        {
            var json = new JSONObject(JSONObject.Type.OBJECT);
            json.AddField("desc", desc);
            json.AddField("id", id);
            json.AddField("name", name);
            return json.ToString();
        }
    }



    /// <summary>
    /// Research tree record holding only a name.
    /// </summary>
    public struct ResearchTree : BaseData
    {
        public string name;

        public bool TryParse(JSONObject json)
        {
            if (json == null || !json.IsTable())
            {
                return false;
            }
            name = json["name"].AsString();
            return true;
        }

        public override string ToString()
        {
            var json = new JSONObject(JSONObject.Type.OBJECT);
            json.AddField("name", name);
            return json.ToString();
        }
    }



    /// <summary>
    /// Research record with its own id, needed because doc_research is a list.
    /// </summary>
    public struct Research : BaseData
    {
        public string desc;
        public string id;
        public string name;
        public string short_desc;

        public bool TryParse(JSONObject json)
        {
            if (json == null || !json.IsTable())
            {
                return false;
            }
            desc = json["desc"].AsString();
            id = json["id"].AsString();
            name = json["name"].AsString();
            short_desc = json["short_desc"].AsString();
            return true;
        }

        public override string ToString()
        {
            var json = new JSONObject(JSONObject.Type.OBJECT);
            json.AddField("desc", desc);
            json.AddField("id", id);
            json.AddField("name", name);
            json.AddField("short_desc", short_desc);
            return json.ToString();
        }
    }



    /// <summary>
    /// Alliance research tree record holding only a name.
    /// </summary>
    public struct AllianceResearchTree : BaseData
    {
        public string name;

        public bool TryParse(JSONObject json)
        {
            if (json == null || !json.IsTable()) {
                return false;
            }
            name = json["name"].AsString();
            return true;
        }

        public override string ToString()
        {
            var json = new JSONObject(JSONObject.Type.OBJECT);
            json.AddField("name", name);
            return json.ToString();
        }
    }

    /// <summary>
    /// Alliance research text with desc, name and short_desc.
    /// </summary>
    public struct AllianceResearch : BaseData
    {
        public string desc;
        public string name;
        public string short_desc;

        public bool TryParse(JSONObject json)
        {
            if (json == null || !json.IsTable())
            {
                return false;
            }
            desc = json["desc"].AsString();
            name = json["name"].AsString();
            short_desc = json["short_desc"].AsString();
            return true;
        }

        public override string ToString()
        {
            var json = new JSONObject(JSONObject.Type.OBJECT);
            json.AddField("desc", desc);
            json.AddField("name", name);
            json.AddField("short_desc", short_desc);
            return json.ToString();
        }
    }


    /// <summary>
    /// Resource record with its own id, needed because doc_resource is a list.
    /// </summary>
    public struct Resource : BaseData
    {
        public string id;
        public string name;

        public bool TryParse(JSONObject json)
        {
            if (json == null || !json.IsTable())
            {
                return false;
            }
            id = json["id"].AsString();
            name = json["name"].AsString();
            return true;
        }

        public override string ToString()
        {
            var json = new JSONObject(JSONObject.Type.OBJECT);
            json.AddField("id", id);
            json.AddField("name", name);
            return json.ToString();
        }
    }



    /// <summary>
    /// Scroll type record with desc and name.
    /// </summary>
    public struct ScrollType : BaseData
    {
        public string desc;
        public string name;

        public bool TryParse(JSONObject json)
        {
            if (json == null || !json.IsTable())
            {
                return false;
            }
            desc = json["desc"].AsString();
            name = json["name"].AsString();
            return true;
        }

        public override string ToString()
        {
            var json = new JSONObject(JSONObject.Type.OBJECT);
            json.AddField("desc", desc);
            json.AddField("name", name);
            return json.ToString();
        }
    }

    /// <summary>
    /// Equipment set record. desc, name and intro are each read only when HasField finds them, so a
    /// partial entry still parses.
    /// </summary>
    public struct EquipSet : BaseData
    {
        public string desc;
        public string name;
		public string intro;

        public bool TryParse(JSONObject json)
        {
            if (json == null || !json.IsTable())
            {
                return false;
            }
            if (json.HasField("desc"))
            {
                desc = json["desc"].AsString();
            }
            if (json.HasField("name")) {
                name = json["name"].AsString();
            }
            if (json.HasField("intro")) {
                intro = json["intro"].AsString();
            }
            return true;
        }

        public override string ToString()
        {
            var json = new JSONObject(JSONObject.Type.OBJECT);
            json.AddField("desc", desc);
            json.AddField("name", name);
			json.AddField("intro", intro);
            return json.ToString();
        }
    }

    /// <summary>
    /// Support mail body with content, id and title strings.
    /// </summary>
    public struct SupportMailBody : BaseData
    {
        public string content;
        public string id;
        public string title;

        public bool TryParse(JSONObject json)
        {
            if (json == null || !json.IsTable())
            {
                return false;
            }
            content = json["content"].AsString();
            id = json["id"].AsString();
            title = json["title"].AsString();
            return true;
        }

        public override string ToString()
        {
            var json = new JSONObject(JSONObject.Type.OBJECT);
            json.AddField("content", content);
            json.AddField("id", id);
            json.AddField("title", title);
            return json.ToString();
        }
    }

    /// <summary>
    /// A record with the fields a0 and a1, read from and written to keys of the same names.
    /// </summary>
    public struct SupportMail : BaseData
    {
        public string a0;
        public string a1;

        public bool TryParse(JSONObject json)
        {
            if (json == null || !json.IsTable())
            {
                return false;
            }
            a0 = json["a0"].AsString();
            a1 = json["a1"].AsString();
            return true;
        }


        public override string ToString()
        {
            var json = new JSONObject(JSONObject.Type.OBJECT);
            json.AddField("a0", a0);
            json.AddField("a1", a1);
            return json.ToString();
        }
    }


    /// <summary>
    /// Task text record with seven strings, including separate finish_desc, free_desc and
    /// title_desc texts. All seven are read unconditionally.
    /// </summary>
    public struct Task : BaseData
    {
        public string character;
        public string desc;
        public string finish_desc;
        public string free_desc;
        public string name;
        public string short_desc;
        public string title_desc;

        public bool TryParse(JSONObject json)
        {
            if (json == null || !json.IsTable())
            {
                return false;
            }
            character = json["character"].AsString();
            desc = json["desc"].AsString();
            finish_desc = json["finish_desc"].AsString();
            free_desc = json["free_desc"].AsString();
            name = json["name"].AsString();
            short_desc = json["short_desc"].AsString();
            title_desc = json["title_desc"].AsString();
            return true;
        }

        public override string ToString()
        {
            var json = new JSONObject(JSONObject.Type.OBJECT);
            json.AddField("character", character);
            json.AddField("desc", desc);
            json.AddField("finish_desc", finish_desc);
            json.AddField("free_desc", free_desc);
            json.AddField("name", name);
            json.AddField("short_desc", short_desc);
            json.AddField("title_desc", title_desc);
            return json.ToString();
        }
    }



    /// <summary>
    /// Tile record with id, name and a per-level description list parsed the same way as
    /// Building's.
    /// </summary>
    public struct Tile : BaseData
    {
        public string id;
        public List<string> level_desc;
        public string name;

        public bool TryParse(JSONObject json)
        {
            if (json == null || !json.IsTable())
            {
                return false;
            }
            id = json["id"].AsString();
            name = json["name"].AsString();
            // id and name are set before level_desc, so a false result here still leaves them
            // assigned.
            if (!BaseDataUtil.TryParse(json["level_desc"], out level_desc))
            {
                return false;
            }
            return true;
        }

        public override string ToString()
        {
            var json = new JSONObject(JSONObject.Type.OBJECT);
            json.AddField("id", id);
            json.AddField("name", name);
            json.AddField("level_desc", BaseDataUtil.ToJson(level_desc));
            return json.ToString();
        }
    }



    /// <summary>
    /// Floating tip record with content and name.
    /// </summary>
    public struct Tips : BaseData
    {
        public string content;
        public string name;

        public bool TryParse(JSONObject json)
        {
            if (json == null || !json.IsTable())
            {
                return false;
            }
            content = json["content"].AsString();
            name = json["name"].AsString();
            return true;
        }

        public override string ToString()
        {
            var json = new JSONObject(JSONObject.Type.OBJECT);
            json.AddField("content", content);
            json.AddField("name", name);
            return json.ToString();
        }
    }



    /// <summary>
    /// Shared by doc_title_desc and doc_kingdom_title_desc. It has the same fields as Title but is
    /// a distinct type.
    /// </summary>
    public struct TitleDesc : BaseData
    {
        public string buff_desc;
        public string desc;
        public string name;
        public bool TryParse(JSONObject json)
        {
            if (json == null || !json.IsTable())
            {
                return false;
            }
            buff_desc = json["buff_desc"].AsString();
            desc = json["desc"].AsString();
            name = json["name"].AsString();
            return true;
        }

        public override string ToString()
        {
            var json = new JSONObject(JSONObject.Type.OBJECT);
            json.AddField("buff_desc", buff_desc);
            json.AddField("desc", desc);
            json.AddField("name", name);
            return json.ToString();
        }
    }

    /// <summary>
    /// Plan record whose name falls back to string.Empty when the key is missing.
    /// </summary>
    public struct CrystalPlan : BaseData
    {
        public string name;
        public bool TryParse(JSONObject json)
        {
            if (json == null || !json.IsTable()) {
                return false;
            }
            // The reset comes before the HasField check, so a missing name yields string.Empty
            // rather than whatever the struct held before the call.
            name = string.Empty;
            if (json.HasField("name")) {
                name = json["name"].AsString();
            }
            return true;
        }

        public override string ToString()
        {
            var json = new JSONObject(JSONObject.Type.OBJECT);
            json.AddField("name", name);
            return json.ToString();
        }
    }

    /// <summary>
    /// Uses the same default-then-optional name parsing as CrystalPlan, for doc_troop_plan.
    /// </summary>
    public struct TroopPlan : BaseData
    {
        public string name;
        public bool TryParse(JSONObject json)
        {
            if (json == null || !json.IsTable())
            {
                return false;
            }
            name = string.Empty;
            if (json.HasField("name"))
            {
                name = json["name"].AsString();
            }
            return true;
        }

        public override string ToString()
        {
            var json = new JSONObject(JSONObject.Type.OBJECT);
            json.AddField("name", name);
            return json.ToString();
        }
    }

    /// <summary>
    /// Title record with buff_desc, desc and name.
    /// </summary>
    public struct Title : BaseData
    {
        public string buff_desc;
        public string desc;
        public string name;

        public bool TryParse(JSONObject json)
        {
            if (json == null || !json.IsTable())
            {
                return false;
            }
            buff_desc = json["buff_desc"].AsString();
            desc = json["desc"].AsString();
            name = json["name"].AsString();
            return true;
        }

        public override string ToString()
        {
            var json = new JSONObject(JSONObject.Type.OBJECT);
            json.AddField("buff_desc", buff_desc);
            json.AddField("desc", desc);
            json.AddField("name", name);
            return json.ToString();
        }
    }

    /// <summary>
    /// Troop type record with its own id, needed because doc_troop_type is a list.
    /// </summary>
    public struct TroopType : BaseData
    {
        public string id;
        public string name;

        public bool TryParse(JSONObject json)
        {
            if (json == null || !json.IsTable())
            {
                return false;
            }
            id = json["id"].AsString();
            name = json["name"].AsString();
            return true;
        }

        public override string ToString()
        {
            var json = new JSONObject(JSONObject.Type.OBJECT);
            json.AddField("id", id);
            json.AddField("name", name);
            return json.ToString();
        }
    }

    /// <summary>
    /// Troop record with desc and its own id, needed because doc_troop is a list.
    /// </summary>
    public struct Troop : BaseData
    {
        public string desc;
        public string id;
        public string name;

        public bool TryParse(JSONObject json)
        {
            if (json == null || !json.IsTable())
            {
                return false;
            }
            desc = json["desc"].AsString();
            id = json["id"].AsString();
            name = json["name"].AsString();
            return true;
        }

        public override string ToString()
        {
            var json = new JSONObject(JSONObject.Type.OBJECT);
            json.AddField("desc", desc);
            json.AddField("id", id);
            json.AddField("name", name);
            return json.ToString();
        }
    }

    /// <summary>
    /// VIP quest text with desc, name and short_desc.
    /// </summary>
    public struct VipQuest : BaseData
    {
        public string desc;
        public string name;
        public string short_desc;

        public bool TryParse(JSONObject json)
        {
            if (json == null || !json.IsTable())
            {
                return false;
            }
            desc = json["desc"].AsString();
            name = json["name"].AsString();
            short_desc = json["short_desc"].AsString();
            return true;
        }

        public override string ToString()
        {
            var json = new JSONObject(JSONObject.Type.OBJECT);
            json.AddField("desc", desc);
            json.AddField("name", name);
            json.AddField("short_desc", short_desc);
            return json.ToString();
        }
    }

    /// <summary>
    /// World record with server and throne names plus four province strings. Each is read from a
    /// fixed key and written back under the same key.
    /// </summary>
    public struct World : BaseData
    {
        public string svr_name;
        public string throne_name;
        public string province_200200;
        public string province_200600;
        public string province_600200;
        public string province_600600;

        public bool TryParse(JSONObject json)
        {
            if (json == null || !json.IsTable())
            {
                return false;
            }
            svr_name = json["svr_name"].AsString();
            throne_name = json["throne_name"].AsString();
            province_200200 = json["province_200200"].AsString();
            province_200600 = json["province_200600"].AsString();
            province_600200 = json["province_600200"].AsString();
            province_600600 = json["province_600600"].AsString();
            return true;
        }

        public override string ToString()
        {
            var json = new JSONObject(JSONObject.Type.OBJECT);
            json.AddField("svr_name", svr_name);
            json.AddField("throne_name", throne_name);
            json.AddField("province_200200", province_200200);
            json.AddField("province_200600", province_200600);
            json.AddField("province_600200", province_600200);
            json.AddField("province_600600", province_600600);
            return json.ToString();
        }
    }

    /// <summary>
    /// Server event record holding a single svr_name string.
    /// </summary>
    public struct EventSvr : BaseData
    {
        public string svr_name;

        public bool TryParse(JSONObject json)
        {
            if (json == null || !json.IsTable())
            {
                return false;
            }
            svr_name = json["svr_name"].AsString();
            return true;
        }

        public override string ToString()
        {
            var json = new JSONObject(JSONObject.Type.OBJECT);
            json.AddField("svr_name", svr_name);
            return json.ToString();
        }
    }

    /// <summary>
    /// Castle skin record holding only a name.
    /// </summary>
    public struct CastleSkin : BaseData
    {
        public string name;

        public bool TryParse(JSONObject json)
        {
            if (json == null || !json.IsTable())
            {
                return false;
            }
            name = json["name"].AsString();
            return true;
        }

        public override string ToString()
        {
            var json = new JSONObject(JSONObject.Type.OBJECT);
            json.AddField("name", name);
            return json.ToString();
        }
    }

    /// <summary>
    /// Dragon skin record holding only a name.
    /// </summary>
    public struct DragonSkin : BaseData
    {
        public string name;

        public bool TryParse(JSONObject json)
        {
            if (json == null || !json.IsTable())
            {
                return false;
            }
            name = json["name"].AsString();
            return true;
        }

        public override string ToString()
        {
            var json = new JSONObject(JSONObject.Type.OBJECT);
            json.AddField("name", name);
            return json.ToString();
        }
    }

    /// <summary>
    /// The record type of doc_crystal_set, with optional name, intro and desc. ToString writes name
    /// first, which differs from the field declaration order.
    /// </summary>
    public struct CrystalSuit : BaseData
    {
        public string desc;
        public string intro;
        public string name;

        public bool TryParse(JSONObject json)
        {
            if (json == null || !json.IsTable())
            {
                return false;
            }
            if (json.HasField("name")) {
                name = json["name"].AsString();
            }
            if (json.HasField("intro")) {
                intro = json["intro"].AsString();
            }
            if (json.HasField("desc")) {
                desc = json["desc"].AsString();
            }
            return true;
        }

        public override string ToString()
        {
            var json = new JSONObject(JSONObject.Type.OBJECT);
            json.AddField("name", name);
            json.AddField("intro", intro);
            json.AddField("desc", desc);
            return json.ToString();
        }
    }

    /// <summary>
    /// Tomb report record with a single desc string.
    /// </summary>
    public struct TombReport : BaseData
    {
        public string desc;

        public bool TryParse(JSONObject json)
        {
            if (json == null || !json.IsTable())
            {
                return false;
            }

            desc = json["desc"].AsString();
            return true;
        }

        public override string ToString()
        {
            var json = new JSONObject(JSONObject.Type.OBJECT);
            json.AddField("desc", desc);
            return json.ToString();
        }
    }

    /// <summary>
    /// Loads one table by name into its field and reports whether that field is available. The
    /// steps run in a fixed order: cache check, fetch of main and sub tables, merge, parse by name,
    /// then cache or log. True means the field was parsed now or on an earlier call. False covers a
    /// missing table, an unknown name or a parse failure, and none of these mark the name as
    /// loaded.
    /// </summary>
    public bool InitBaseData(string table_name)
    {
        // Returns before any DataManager access, so a loaded name is not read again until Init
        // clears the set.
        if (m_has_init_set.Contains(table_name))
        {
            return true;
        }

        var table = DataManager.GetTable(table_name);
        // The sub table's name is the main name with Const.SUB_PREFIX in front. The sub table is
        // optional, and its absence is not an error.
        var sub_table = DataManager.GetTable(Const.SUB_PREFIX + table_name);
        // Only the main table is required. If it or its data is null, the call fails without
        // logging or caching, and the next call tries again.
        if (table == null || table.m_data == null)
        {
            return false;
        }

        var data = table.m_data;
        // When the sub table has valid data, AddTotalField merges it into the main table's data
        // before parsing, so entries from both end up in the one field.
        if (sub_table != null && JSONObject.IsValid(sub_table.m_data))
        {
            data.AddTotalField(sub_table.m_data);
        }


        bool find = false;
        // Logged as a warning for every name that gets past the checks above, including names the
        // switch does not know.
        Debug.LogWarning("befin : " + table_name);
        // Each case names a table and the field it fills. The case string usually equals the field
        // name, except that doc_alliance_gift_new fills doc_alliance_gift and doc_equipment_pieces
        // fills doc_equipment_fragment. The field's declared type decides what the data is parsed
        // into: a dictionary keyed by int, string or long, or a list.
        switch (table_name)
        {
            case "doc_account":
                find = BaseDataUtil.TryParse(data, out doc_account);
                break;
            case "doc_age":
                find = BaseDataUtil.TryParse(data, out doc_age);
                break;
            // Here the table name differs from the field name, and ToJson writes this field back
            // under doc_alliance_gift.
            case "doc_alliance_gift_new":
                find = BaseDataUtil.TryParse(data, out doc_alliance_gift);
                break;
            case "doc_alliance_language":
                find = BaseDataUtil.TryParse(data, out doc_alliance_language);
                break;
            case "doc_alliance_position":
                find = BaseDataUtil.TryParse(data, out doc_alliance_position);
                break;
            case "doc_alliance_quest":
                find = BaseDataUtil.TryParse(data, out doc_alliance_quest);
                break;
            case "doc_bounty":
                find = BaseDataUtil.TryParse(data, out doc_bounty);
                break;
            case "doc_buff_equip_func":
                find = BaseDataUtil.TryParse(data, out doc_buff_equip_func);
                break;
            case "doc_buff_info":
                find = BaseDataUtil.TryParse(data, out doc_buff_info);
                break;
            case "doc_building":
                find = BaseDataUtil.TryParse(data, out doc_building);
                break;
            case "doc_chat":
                find = BaseDataUtil.TryParse(data, out doc_chat);
                break;
            case "doc_daily_quest":
                find = BaseDataUtil.TryParse(data, out doc_daily_quest);
                break;
            case "doc_decoration_series":
                find = BaseDataUtil.TryParse(data, out doc_decoration_series);
                break;
            case "doc_dragon_monster_skill":
                find = BaseDataUtil.TryParse(data, out doc_dragon_monster_skill);
                break;
            case "doc_dragon_skill":
                find = BaseDataUtil.TryParse(data, out doc_dragon_skill);
                break;
            case "doc_dragon":
                find = BaseDataUtil.TryParse(data, out doc_dragon);
                break;
            case "doc_equipment_crystal":
                find = BaseDataUtil.TryParse(data, out doc_equipment_crystal);
                break;
            case "doc_equipment_material":
                find = BaseDataUtil.TryParse(data, out doc_equipment_material);
                break;
            case "doc_equipment_parts":
                find = BaseDataUtil.TryParse(data, out doc_equipment_parts);
                break;
            // Loaded from doc_equipment_pieces into doc_equipment_fragment, matching the key that
            // ToJson uses for this field.
            case "doc_equipment_pieces":
                find = BaseDataUtil.TryParse(data, out doc_equipment_fragment);
                break;
            case "doc_equipment_soul":
                find = BaseDataUtil.TryParse(data, out doc_equipment_soul);
                break;
            case "doc_equipment_quality":
                find = BaseDataUtil.TryParse(data, out doc_equipment_quality);
                break;
            case "doc_equipment_special_crystal":
                find = BaseDataUtil.TryParse(data, out doc_equipment_special_crystal);
                break;
            case "doc_equipment_sub_series":
                find = BaseDataUtil.TryParse(data, out doc_equipment_sub_series);
                break;
            case "doc_equipment":
                find = BaseDataUtil.TryParse(data, out doc_equipment);
                break;
            case "doc_err_info":
                find = BaseDataUtil.TryParse(data, out doc_err_info);
                break;
            case "doc_event":
                find = BaseDataUtil.TryParse(data, out doc_event);
                break;
            case "doc_fort":
                find = BaseDataUtil.TryParse(data, out doc_fort);
                break;
            case "doc_guardian":
                find = BaseDataUtil.TryParse(data, out doc_guardian);
                break;
            case "doc_guide":
                find = BaseDataUtil.TryParse(data, out doc_guide);
                break;
            case "doc_guider":
                find = BaseDataUtil.TryParse(data, out doc_guider);
                break;
            case "doc_help":
                find = BaseDataUtil.TryParse(data, out doc_help);
                break;
            case "doc_item":
                find = BaseDataUtil.TryParse(data, out doc_item);
                break;
            case "doc_knight":
                find = BaseDataUtil.TryParse(data, out doc_knight);
                break;
            case "doc_knight_position":
                find = BaseDataUtil.TryParse(data, out doc_knight_position);
                break;
            case "doc_label":
                find = BaseDataUtil.TryParse(data, out doc_label);
                break;
            case "doc_gem_factory":
                find = BaseDataUtil.TryParse(data, out doc_gem_factory);
                break;
            case "doc_select_buff_info":
                find = BaseDataUtil.TryParse(data, out doc_select_buff_info);
                break;
            case "doc_lang":
                find = BaseDataUtil.TryParse(data, out doc_lang);
                break;
            case "doc_language":
                find = BaseDataUtil.TryParse(data, out doc_language);
                break;
            case "doc_lord_skill":
                find = BaseDataUtil.TryParse(data, out doc_lord_skill);
                break;
            case "doc_mail":
                find = BaseDataUtil.TryParse(data, out doc_mail);
                break;
            case "doc_march_status":
                find = BaseDataUtil.TryParse(data, out doc_march_status);
                break;
            case "doc_march_type":
                find = BaseDataUtil.TryParse(data, out doc_march_type);
                break;
            case "doc_more":
                find = BaseDataUtil.TryParse(data, out doc_more);
                break;
            case "doc_news":
                find = BaseDataUtil.TryParse(data, out doc_news);
                break;
            case "doc_notification_type":
                find = BaseDataUtil.TryParse(data, out doc_notification_type);
                break;
            case "doc_player_info":
                find = BaseDataUtil.TryParse(data, out doc_player_info);
                break;
            case "doc_province":
                find = BaseDataUtil.TryParse(data, out doc_province);
                break;
            case "doc_quest":
                find = BaseDataUtil.TryParse(data, out doc_quest);
                break;
            case "doc_rank":
                find = BaseDataUtil.TryParse(data, out doc_rank);
                break;
            case "doc_research_tree":
                find = BaseDataUtil.TryParse(data, out doc_research_tree);
                break;
            case "doc_research":
                find = BaseDataUtil.TryParse(data, out doc_research);
                break;
            case "doc_resource":
                find = BaseDataUtil.TryParse(data, out doc_resource);
                break;
            case "doc_rewards":
                find = BaseDataUtil.TryParse(data, out doc_rewards);
                break;
            case "doc_scroll_type":
                find = BaseDataUtil.TryParse(data, out doc_scroll_type);
                break;
            case "doc_equipment_set":
                find = BaseDataUtil.TryParse(data, out doc_equipment_set);
                break;
            case "doc_support_mail_body":
                find = BaseDataUtil.TryParse(data, out doc_support_mail_body);
                break;
            case "doc_support_mail":
                find = BaseDataUtil.TryParse(data, out doc_support_mail);
                break;
            case "doc_task":
                find = BaseDataUtil.TryParse(data, out doc_task);
                break;
            case "doc_tile":
                find = BaseDataUtil.TryParse(data, out doc_tile);
                break;
            case "doc_tips":
                find = BaseDataUtil.TryParse(data, out doc_tips);
                break;
            case "doc_title":
                find = BaseDataUtil.TryParse(data, out doc_title);
                break;
            case "doc_title_desc":
                find = BaseDataUtil.TryParse(data, out doc_title_desc);
                break;
            case "doc_crystal_plan":
                find = BaseDataUtil.TryParse(data, out doc_crystal_plan);
                break;
            case "doc_troop_plan":
                find = BaseDataUtil.TryParse(data, out doc_troop_plan);
                break;
            case "doc_kingdom_title_desc":
                find = BaseDataUtil.TryParse(data, out doc_kingdom_title_desc);
                break;
            case "doc_troop_type":
                find = BaseDataUtil.TryParse(data, out doc_troop_type);
                break;
            case "doc_troop":
                find = BaseDataUtil.TryParse(data, out doc_troop);
                break;
            case "doc_vip_quest":
                find = BaseDataUtil.TryParse(data, out doc_vip_quest);
                break;
            case "doc_world":
                find = BaseDataUtil.TryParse(data, out doc_world);
                break;
            case "doc_castle_skin":
                find = BaseDataUtil.TryParse(data, out doc_castle_skin);
                break;
            case "doc_dragon_skin":
                find = BaseDataUtil.TryParse(data, out doc_dragon_skin);
                break;
            case "doc_event_svr":
                find = BaseDataUtil.TryParse(data, out doc_event_svr);
                break;
            case "doc_crystal_set":
                find = BaseDataUtil.TryParse(data, out doc_crystal_set);
                break;
            case "doc_elixir":
                find = BaseDataUtil.TryParse(data, out doc_elixir);
                break;
            case "doc_elixir_material":
                find = BaseDataUtil.TryParse(data, out doc_elixir_material);
                break;
            case "doc_elixir_chest":
                find = BaseDataUtil.TryParse(data, out doc_elixir_chest);
                break;
            case "doc_alliance_building":
                find = BaseDataUtil.TryParse(data, out doc_alliance_building);
                break;
            case "doc_alliance_research_tree":
                find = BaseDataUtil.TryParse(data, out doc_alliance_research_tree);
                break;
            case "doc_alliance_research":
                find = BaseDataUtil.TryParse(data, out doc_alliance_research);
                break;
            case "doc_tomb_report":
                find = BaseDataUtil.TryParse(data, out doc_tomb_report);
                break;
            // An unknown name returns false here, before the success branch and the error log
            // below, so it is neither cached nor reported as a parse failure.
            default: return false;
        }
        if (find)
        {
            // After a successful parse, DataManager.SetTable is called for this name with three
            // nulls, and the name is cached. Later calls rely on the cache and return before
            // looking the table up again.
            DataManager.SetTable(table_name, null, null, null);
            m_has_init_set.Add(table_name);
        }
        else
        {
            // A failed parse is only logged. The name stays out of the cache, so another call will
            // fetch and parse it again.
            Debug.LogError("faild : " + table_name);
        }
        return find;
    }

}
