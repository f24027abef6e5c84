/*
 * Holds the game's static configuration tables as typed public fields on GameBaseData, and turns
 * raw JSON tables into those fields when asked. A caller passes a table name to InitBaseData. It
 * fetches that table and a companion table named with Const.SUB_PREFIX from DataManager, merges
 * them, and hands the JSON to BaseDataUtil.TryParse for the matching field. It then records the
 * name so later calls return at once. Each nested struct implements BaseData with a TryParse that
 * reads either a keyed object or a positional array, and most override ToString to write the same
 * shape back. ToJson dumps the fields as one JSON object, and Init wipes the load record and the
 * collection fields.
 */
using System.Collections.Generic;

/// <summary>
/// Container for every parsed configuration table. Each field keeps its default until InitBaseData
/// parses its table: null for the List, Dictionary and HashSet fields, and a default struct for the
/// struct-typed ones. Readers must therefore check for null, or for null inner lists, before
/// indexing.
/// </summary>
public class GameBaseData
{
    /// <summary>
    /// Each field below receives the table that InitBaseData maps to it. Most share the field's
    /// name, but game_vip, game_castle_skin_item, game_event_svr and game_castle_default_skin are
    /// loaded from tables named game_vip_new, game_city_skin_item, game_event_svr_new and
    /// game_castle_skin.
    /// </summary>
    public List<int>                            game_basic;
    /// <summary>
    /// Values stay as raw JSONObject nodes under string keys, so callers here read op settings
    /// directly from JSON instead of from a typed struct.
    /// </summary>
    public Dictionary<string, JSONObject>       game_op_conf;
    public Dictionary<int, Buff>                game_basic_buff;
    public Dictionary<int, DecorationConfig>    game_decoration_config;
    public Dictionary<int, DecorationSeries>    game_decoration_series;
    /// <summary>
    /// Dragon is a struct, so this field can never be null. Before its table loads it holds a
    /// default Dragon whose list and nested fields are null or zero, and Init does not reset it.
    /// </summary>
    public Dragon                               game_dragon;
    public List<DragonExp>                      game_dragon_exp;
    public List<LordExp>                        game_lord_exp;
    public List<KnightExp>                      game_knight_exp;
    public Knight                               game_knight;
    public Dictionary<int, KnightPos>           game_knight_pos;
    /// <summary>
    /// AllianceGift is a struct, so this field cannot be nulled and keeps its last parsed value
    /// across Init. game_al_gift_pack holds standalone pack entries with the same shape as
    /// AllianceGift.Pack.
    /// </summary>
    public AllianceGift                         game_al_gift_new;    
    public Dictionary<int, AllianceGiftPack>    game_al_gift_pack;    
    public Dictionary<int, Building>            game_building;
    public Dictionary<int, Research>            game_research;
    /// <summary>
    /// Parsed from the table named game_vip_new, not game_vip. Because Vip is a struct, Init leaves
    /// its last value in place.
    /// </summary>
    public Vip                                  game_vip;
    public List<Troop>                          game_troop;
    /// <summary>
    /// The heal and revive troop tables reuse the Troop struct, so they need the same a, r and ab
    /// keys as game_troop.
    /// </summary>
    public List<Troop>                          game_heal_troop;
    public List<Troop>                          game_revive_troop;
    /// <summary>
    /// Keyed by int, unlike the three troop lists above, which are positional lists.
    /// </summary>
    public Dictionary<int, ReviveTroop>         game_revive_troop_num;
    public List<Fort>                           game_fort;
    /// <summary>
    /// The heal fort table reuses the Fort struct and parses exactly like game_fort.
    /// </summary>
    public List<Fort>                           game_heal_fort;
    public Dictionary<int, Skill>               game_dragon_skill;
    /// <summary>
    /// The monster skill tables share the Skill and ShowSkill structs with the dragon ones, so
    /// their JSON must use the same keys.
    /// </summary>
    public Dictionary<int, Skill>               game_dragon_skill_monster;
    public Dictionary<int, Skill>               game_lord_skill;
    public Dictionary<int, ShowSkill>           game_dragon_show_skill;
    public Dictionary<int, ShowSkill>           game_dragon_show_skill_monster;
    public Dictionary<int, ShowSkill>           game_lord_show_skill;
    public Dictionary<int, BuffFuncInfo>        game_buff_func_info;
    public List<BuffType>                       game_buff_type;
    public Dictionary<int, Item>                game_item;
    public Dictionary<int, GemMine>             game_gems_factory;
    public Dictionary<int, Chest>               game_chest;
    public Dictionary<int, Quest>               game_quest;
    /// <summary>
    /// Three tables share the Quest struct: game_quest, game_lord_level_up and
    /// game_dragon_level_up.
    /// </summary>
    public Dictionary<int, Quest>               game_lord_level_up;
    public Dictionary<int, Quest>               game_dragon_level_up;
    public InitData                             game_init_data;
    public Dictionary<int, Task>                game_task;
    public List<CastleLevel>                    game_castle_lv;
    /// <summary>
    /// Three combo tables share DragonCombo, which is a plain int array per entry.
    /// </summary>
    public List<DragonCombo>                    game_dragon_combo;
    public List<DragonCombo>                    game_dragon_ally_combo;
    public List<DragonCombo>                    game_dragon_ally_boss_combo;
    public Dictionary<int, Title>               game_title_new;
    public Dictionary<int, KingdomTitle>        game_kingdom_title_new;
    public RallyWarTime                         game_rally_war;
    public Dictionary<int, EquipOpen>           game_equip_open;
    public List<int>                            game_research_tree;
    public Dictionary<int, MoreInterface>       game_more_interface;
    public List<int>                            game_scout;
    public List<int>                            game_control ;
    public ThroneTax                            game_throne_tax;
    public Dictionary<int, BasicRange>          game_basic_range;
    public Dictionary<int, FuncOpen>            game_func_open;
    public Dictionary<int, Guardian>            game_guardian;
    public Dictionary<int, Event>               game_event;
    /// <summary>
    /// Loaded from the table named game_city_skin_item.
    /// </summary>
    public Dictionary<int, CastleSkinItem>      game_castle_skin_item;
    public Dictionary<int, DragonSkinItem>      game_dragon_skin_item;
    public Dictionary<int, Achievement>         game_achievement;
    public Dictionary<int, MysteryGift>         game_mystery_gift;
    public List<int>                            game_achievement_list;
    public TradingPit                           game_trading_pit;
    /// <summary>
    /// Loaded from the table named game_event_svr_new.
    /// </summary>
    public Dictionary<int, EventSvr>            game_event_svr;
    public Dictionary<int, MonsterCore>         game_monster_core;
    public Fortress                             game_fortress;
    /// <summary>
    /// Loaded from the table named game_castle_skin.
    /// </summary>
    public List<int>                            game_castle_default_skin;
    public Dictionary<int, InstantUpgradeItem>  game_item_update;
    public Dictionary<int, IronThroneWarZone>   game_division;
    public Dictionary<int, Buff>                game_iron_throne_buff;
    public Dictionary<int, Buff>                game_province_buff;
    /// <summary>
    /// The only table here keyed by long rather than int.
    /// </summary>
    public Dictionary<long, AllianceBuilding>   game_alliance_building;
    public Dictionary<int, AllianceResearch>    game_alliance_research;
    public Dictionary<int, DonatePrecept>       game_donate_precept;
    public List<int>                            game_alliance_research_tree;

    /// <summary>
    /// Holds the table names, not the field names, that InitBaseData has parsed successfully, for
    /// example "game_vip_new". A name in this set makes InitBaseData return true without touching
    /// DataManager. Init empties the set.
    /// </summary>
    public HashSet<string> m_has_init_set = new HashSet<string>();

    public GameBaseData() { }

    /// <summary>
    /// Resets the object so tables can be parsed again. It empties the load record and sets each
    /// List and Dictionary field back to null. Struct-typed fields such as game_dragon,
    /// game_knight, game_vip, game_fortress and game_trading_pit cannot be null and keep whatever
    /// they last held.
    /// </summary>
    public void Init()
    {
        // Clearing the record first means the next InitBaseData call for any name goes back to
        // DataManager. A successful load passes null to DataManager.SetTable for that name, so
        // re-parsing a table after Init depends on DataManager being given the table again or on
        // its sub table still being present.
        m_has_init_set.Clear();
        game_basic                  = null ;
        game_op_conf                = null;
        game_basic_buff             = null;
        game_decoration_config      = null;
        game_decoration_series      = null;
        game_dragon_exp             = null;
        game_lord_exp               = null;
        game_knight_exp             = null;
        game_knight_pos             = null;
        game_building               = null;
        game_research               = null;
        game_troop                  = null;
        game_fort                   = null;
        game_heal_fort              = null;
        game_heal_troop             = null;
        game_revive_troop           = null;
        game_revive_troop_num       = null;
        game_dragon_skill           = null;
        game_dragon_skill_monster   = null;
        game_lord_skill             = null;
        game_dragon_show_skill      = null;
        game_dragon_show_skill_monster = null;
        game_lord_show_skill        = null;
        game_buff_func_info         = null;
        game_buff_type              = null;
        game_gems_factory           = null;
        game_item                   = null;
        game_chest                  = null;
        game_quest                  = null;
        game_lord_level_up          = null;
        game_dragon_level_up        = null;
        game_task                   = null;
        game_castle_lv              = null;
        game_dragon_combo           = null;
        game_dragon_ally_combo      = null;
        game_dragon_ally_boss_combo = null;
        game_title_new              = null;
        game_kingdom_title_new      = null;
        game_equip_open             = null;
        game_research_tree          = null;
        game_more_interface         = null;
        game_scout                  = null;
        game_control                = null ;
        game_basic_range            = null;
        game_func_open              = null ;
        game_guardian               = null;         
        game_event                  = null ;        
        game_al_gift_pack           = null ;
        game_castle_skin_item       = null ;
        game_dragon_skin_item       = null ;
        game_achievement            = null;
        game_achievement_list       = null;
        game_mystery_gift           = null;
        game_event_svr              = null ;
        game_monster_core           = null ;
        game_castle_default_skin    = null;
        game_item_update            = null ;
        game_division               = null ;
        game_iron_throne_buff       = null ;
        game_province_buff          = null ;
        game_alliance_building      = null ;
        game_alliance_research      = null ;
        game_donate_precept         = null ;
        game_alliance_research_tree = null ;
}

    private static Dictionary<string, int> hnc;
    /// <summary>
    /// Serializes the fields into one JSON object string by converting each with
    /// BaseDataUtil.ToJson and adding it under a key. Several keys follow the table names
    /// InitBaseData accepts rather than the field names. For example, game_castle_skin_item goes
    /// under "game_city_skin_item" and game_event_svr goes under "game_event_svr_new".
    /// </summary>
    public string ToJson()
    {
        JSONObject node = new JSONObject(JSONObject.Type.OBJECT);
        node.AddField("game_basic", BaseDataUtil.ToJson(game_basic));
        node.AddField("game_op_conf", BaseDataUtil.ToJson(game_op_conf));
        node.AddField("game_basic_buff", BaseDataUtil.ToJson(game_basic_buff));
        node.AddField("game_decoration_config", BaseDataUtil.ToJson(game_decoration_config));
        node.AddField("game_decoration_series", BaseDataUtil.ToJson(game_decoration_series));
        node.AddField("game_dragon", BaseDataUtil.ToJson(game_dragon));
        node.AddField("game_dragon_exp", BaseDataUtil.ToJson(game_dragon_exp));
        node.AddField("game_lord_exp", BaseDataUtil.ToJson(game_lord_exp));
        node.AddField("game_knight_exp", BaseDataUtil.ToJson(game_knight_exp));
        node.AddField("game_knight", BaseDataUtil.ToJson(game_knight));
        node.AddField("game_knight_pos", BaseDataUtil.ToJson(game_knight_pos));
        node.AddField("game_al_gift_new", BaseDataUtil.ToJson(game_al_gift_new));
        node.AddField("game_al_gift_pack", BaseDataUtil.ToJson(game_al_gift_pack));
        node.AddField("game_building", BaseDataUtil.ToJson(game_building));
        node.AddField("game_research", BaseDataUtil.ToJson(game_research));
        node.AddField("game_vip", BaseDataUtil.ToJson(game_vip));
        node.AddField("game_troop", BaseDataUtil.ToJson(game_troop));
        node.AddField("game_fort", BaseDataUtil.ToJson(game_fort));
        node.AddField("game_heal_fort", BaseDataUtil.ToJson(game_heal_fort));
        node.AddField("game_heal_troop", BaseDataUtil.ToJson(game_heal_troop));
        node.AddField("game_revive_troop", BaseDataUtil.ToJson(game_revive_troop));
        node.AddField("game_revive_troop_num", BaseDataUtil.ToJson(game_revive_troop_num));
        node.AddField("game_dragon_skill", BaseDataUtil.ToJson(game_dragon_skill));
        // This field is written under the key game_monster_skill.
        node.AddField("game_monster_skill", BaseDataUtil.ToJson(game_dragon_skill_monster));
        node.AddField("game_lord_skill", BaseDataUtil.ToJson(game_lord_skill));
        node.AddField("game_dragon_show_skill", BaseDataUtil.ToJson(game_dragon_show_skill));
        node.AddField("game_dragon_show_skill_monster", BaseDataUtil.ToJson(game_dragon_show_skill_monster));
        node.AddField("game_lord_show_skill", BaseDataUtil.ToJson(game_lord_show_skill));
        node.AddField("game_buff_func_info", BaseDataUtil.ToJson(game_buff_func_info));
        node.AddField("game_buff_type", BaseDataUtil.ToJson(game_buff_type));
        node.AddField("game_gems_factory", BaseDataUtil.ToJson(game_gems_factory));
        node.AddField("game_item", BaseDataUtil.ToJson(game_item));
        node.AddField("game_chest", BaseDataUtil.ToJson(game_chest));
        node.AddField("game_quest", BaseDataUtil.ToJson(game_quest));
        node.AddField("game_lord_level_up", BaseDataUtil.ToJson(game_lord_level_up));
        node.AddField("game_dragon_level_up", BaseDataUtil.ToJson(game_dragon_level_up));
        node.AddField("game_init_data", BaseDataUtil.ToJson(game_init_data));
        node.AddField("game_task", BaseDataUtil.ToJson(game_task));
        node.AddField("game_castle_lv", BaseDataUtil.ToJson(game_castle_lv));
        node.AddField("game_dragon_combo", BaseDataUtil.ToJson(game_dragon_combo));
        node.AddField("game_dragon_ally_combo", BaseDataUtil.ToJson(game_dragon_ally_combo));
        node.AddField("game_dragon_ally_boss_combo", BaseDataUtil.ToJson(game_dragon_ally_boss_combo));
        node.AddField("game_title_new", BaseDataUtil.ToJson(game_title_new));
        node.AddField("game_kingdom_title_new", BaseDataUtil.ToJson(game_kingdom_title_new));
        node.AddField("game_rally_war", BaseDataUtil.ToJson(game_rally_war));
        node.AddField("game_equip_open", BaseDataUtil.ToJson(game_equip_open));
        node.AddField("game_research_tree", BaseDataUtil.ToJson(game_research_tree));
        node.AddField("game_more_interface", BaseDataUtil.ToJson(game_more_interface));
        node.AddField("game_scout", BaseDataUtil.ToJson(game_scout));
        node.AddField("game_control", BaseDataUtil.ToJson(game_control));
        node.AddField("game_throne_tax", BaseDataUtil.ToJson(game_throne_tax));
        node.AddField("game_basic_range", BaseDataUtil.ToJson(game_basic_range));
        node.AddField("game_func_open", BaseDataUtil.ToJson(game_func_open));
        node.AddField("game_guardian", BaseDataUtil.ToJson(game_guardian));
        node.AddField("game_event", BaseDataUtil.ToJson(game_event));
        // These three keys match the table names used in the InitBaseData switch, not the C# field
        // names.
        node.AddField("game_city_skin_item", BaseDataUtil.ToJson(game_castle_skin_item));
        node.AddField("game_dragon_skin_item", BaseDataUtil.ToJson(game_dragon_skin_item));
        node.AddField("game_achievement", BaseDataUtil.ToJson(game_achievement));
        node.AddField("game_trading_pit", BaseDataUtil.ToJson(game_trading_pit));
        node.AddField("game_event_svr_new", BaseDataUtil.ToJson(game_event_svr));
        node.AddField("game_fortress", BaseDataUtil.ToJson(game_fortress));
        node.AddField("game_monster_core", BaseDataUtil.ToJson(game_monster_core));
        node.AddField("game_castle_skin", BaseDataUtil.ToJson(game_castle_default_skin));
        node.AddField("game_item_update", BaseDataUtil.ToJson(game_item_update));
        node.AddField("game_division", BaseDataUtil.ToJson(game_division));
        node.AddField("game_iron_throne_buff", BaseDataUtil.ToJson(game_iron_throne_buff));
        node.AddField("game_province_buff", BaseDataUtil.ToJson(game_province_buff));
        node.AddField("game_alliance_building", BaseDataUtil.ToJson(game_alliance_building));
        node.AddField("game_alliance_research", BaseDataUtil.ToJson(game_alliance_research));
        node.AddField("game_donate_precept", BaseDataUtil.ToJson(game_donate_precept));
        node.AddField("game_alliance_research_tree", BaseDataUtil.ToJson(game_alliance_research_tree));
        return node.ToString();
    }

    /// <summary>
    /// Parses one named table into its field and returns whether the field now holds parsed data.
    /// It reads the table and its sub-prefixed companion from DataManager and merges the sub table
    /// into the main one when both exist. It dispatches on the name to the matching field, and on
    /// success it releases the raw table and records the name. Unknown names, missing data and
    /// parse failures all return false and leave the record unchanged, so a later call retries.
    /// </summary>
    public bool InitBaseData(string table_name)
    {
        // A repeat request is answered from the record without re-reading DataManager, so a second
        // call after success costs one set lookup.
        if (m_has_init_set.Contains(table_name))
        {
            return true;
        }

        DataTable dt = DataManager.GetTable(table_name);
        // The companion table's name is the prefix joined to the requested name. For "game_item",
        // this looks up Const.SUB_PREFIX + "game_item". Either table alone is enough to proceed.
        DataTable sub_dt = DataManager.GetTable(Const.SUB_PREFIX + table_name);
        // Fails only when neither table has data. Nothing is recorded, so calling again after
        // DataManager receives the table can still succeed.
        if ((dt == null || dt.m_data == null) && (sub_dt == null || sub_dt.m_data == null))
        {
            return false;
        }
        else
        {
            // The main table is preferred as the base object. The sub table either extends it or
            // stands in for it.
            JSONObject jsonObj = null;
            if (dt != null)
            {
                jsonObj = dt.m_data;
            }
            if (jsonObj != null)
            {
                // When both exist and the sub data is valid, AddTotalField merges the sub table's
                // fields into the main table's JSON object before parsing. The parsed field
                // therefore reflects both tables.
                if (sub_dt != null && JSONObject.IsValid(sub_dt.m_data))
                {
                    jsonObj.AddTotalField(sub_dt.m_data);
                }
            }
            else
            {
                // Reaching here means the main table or its data is null. The earlier check then
                // forces sub_dt and sub_dt.m_data to be non-null, so this assignment gives a
                // usable object.
                jsonObj = sub_dt.m_data;
            }

            bool ret = false;
            // Each case parses into one field by out parameter. The case label is the table name,
            // which for a few fields differs from the field name.
            switch (table_name)
            {
                case "game_basic":
                    ret = BaseDataUtil.TryParse(jsonObj, out game_basic);
                    break;
                case "game_op_conf":
                    ret = BaseDataUtil.TryParse(jsonObj, out game_op_conf);
                    break;
                case "game_basic_buff":
                    ret = BaseDataUtil.TryParse(jsonObj, out game_basic_buff);
                    break;
                case "game_decoration_config":
                    ret = BaseDataUtil.TryParse(jsonObj, out game_decoration_config);
                    break;
                case "game_decoration_series":
                    ret = BaseDataUtil.TryParse(jsonObj, out game_decoration_series);
                    break;
                // Struct-typed targets such as game_dragon are written in place by the out
                // parameter, the same way as the collection fields.
                case "game_dragon":
                    ret = BaseDataUtil.TryParse(jsonObj, out game_dragon);
                    break;
                case "game_dragon_exp":
                    ret = BaseDataUtil.TryParse(jsonObj, out game_dragon_exp);
                    break;
                case "game_lord_exp":
                    ret = BaseDataUtil.TryParse(jsonObj, out game_lord_exp);
                    break;
                case "game_knight_exp":
                    ret = BaseDataUtil.TryParse(jsonObj, out game_knight_exp);
                    break;
                case "game_knight":
                    ret = BaseDataUtil.TryParse(jsonObj, out game_knight);
                    break;
                case "game_knight_pos":
                    ret = BaseDataUtil.TryParse(jsonObj, out game_knight_pos);
                    break;
                case "game_al_gift_new":
                    ret = BaseDataUtil.TryParse(jsonObj, out game_al_gift_new);
                    break;
                case "game_al_gift_pack":
                    ret = BaseDataUtil.TryParse(jsonObj, out game_al_gift_pack);
                    break;
                case "game_building":
                    ret = BaseDataUtil.TryParse(jsonObj, out game_building);
                    break;
                case "game_research":
                    ret = BaseDataUtil.TryParse(jsonObj, out game_research);
                    break;
                case "game_troop":
                    ret = BaseDataUtil.TryParse(jsonObj, out game_troop);
                    break;
                case "game_fort":
                    ret = BaseDataUtil.TryParse(jsonObj, out game_fort);
                    break;
                case "game_heal_fort":
                    ret = BaseDataUtil.TryParse(jsonObj, out game_heal_fort);
                    break;
                case "game_heal_troop":
                    ret = BaseDataUtil.TryParse(jsonObj, out game_heal_troop);
                    break;
                case "game_revive_troop":
                    ret = BaseDataUtil.TryParse(jsonObj, out game_revive_troop);
                    break;
                case "game_revive_troop_num":
                    ret = BaseDataUtil.TryParse(jsonObj, out game_revive_troop_num);
                    break;
                case "game_dragon_skill":
                    ret = BaseDataUtil.TryParse(jsonObj, out game_dragon_skill);
                    break;
                case "game_dragon_skill_monster":
                    ret = BaseDataUtil.TryParse(jsonObj, out game_dragon_skill_monster);
                    break;
                case "game_dragon_show_skill":
                    ret = BaseDataUtil.TryParse(jsonObj, out game_dragon_show_skill);
                    break;
                case "game_dragon_show_skill_monster":
                    ret = BaseDataUtil.TryParse(jsonObj, out game_dragon_show_skill_monster);
                    break;
                case "game_lord_skill":
                    ret = BaseDataUtil.TryParse(jsonObj, out game_lord_skill);
                    break;
                case "game_lord_show_skill":
                    ret = BaseDataUtil.TryParse(jsonObj, out game_lord_show_skill);
                    break;
                case "game_buff_func_info":
                    ret = BaseDataUtil.TryParse(jsonObj, out game_buff_func_info);
                    break;
                case "game_buff_type":
                    ret = BaseDataUtil.TryParse(jsonObj, out game_buff_type);
                    break;
                case "game_gems_factory":
                    ret = BaseDataUtil.TryParse(jsonObj, out game_gems_factory);
                    break;
                case "game_item":
                    ret = BaseDataUtil.TryParse(jsonObj, out game_item);
                    break;
                case "game_chest":
                    ret = BaseDataUtil.TryParse(jsonObj, out game_chest);
                    break;
                case "game_quest":
                    ret = BaseDataUtil.TryParse(jsonObj, out game_quest);
                    break;
                case "game_lord_level_up":
                    ret = BaseDataUtil.TryParse(jsonObj, out game_lord_level_up);
                    break;
                case "game_dragon_level_up":
                    ret = BaseDataUtil.TryParse(jsonObj, out game_dragon_level_up);
                    break;
                case "game_task":
                    ret = BaseDataUtil.TryParse(jsonObj, out game_task);
                    break;
                case "game_castle_lv":
                    ret = BaseDataUtil.TryParse(jsonObj, out game_castle_lv);
                    break;
                case "game_dragon_combo":
                    ret = BaseDataUtil.TryParse(jsonObj, out game_dragon_combo);
                    break;
                case "game_dragon_ally_combo":
                    ret = BaseDataUtil.TryParse(jsonObj, out game_dragon_ally_combo);
                    break;
                case "game_dragon_ally_boss_combo":
                    ret = BaseDataUtil.TryParse(jsonObj, out game_dragon_ally_boss_combo);
                    break;
                case "game_title_new":
                    ret = BaseDataUtil.TryParse(jsonObj, out game_title_new);
                    break;
                case "game_kingdom_title_new":
                    ret = BaseDataUtil.TryParse(jsonObj, out game_kingdom_title_new);
                    break;
                case "game_equip_open":
                    ret = BaseDataUtil.TryParse(jsonObj, out game_equip_open);
                    break;
                case "game_research_tree":
                    ret = BaseDataUtil.TryParse(jsonObj, out game_research_tree);
                    break;
                case "game_more_interface":
                    ret = BaseDataUtil.TryParse(jsonObj, out game_more_interface);
                    break;
                case "game_scout":
                    ret = BaseDataUtil.TryParse(jsonObj, out game_scout);
                    break;
                case "game_control":
                    ret = BaseDataUtil.TryParse(jsonObj, out game_control);
                    break;
                case "game_throne_tax":
                    ret = BaseDataUtil.TryParse(jsonObj, out game_throne_tax);
                    break;
                case "game_basic_range":
                    ret = BaseDataUtil.TryParse(jsonObj, out game_basic_range);
                    break;
                case "game_func_open":
                    ret = BaseDataUtil.TryParse(jsonObj, out game_func_open);
                    break;
                case "game_guardian":
                    ret = BaseDataUtil.TryParse(jsonObj, out game_guardian);
                    break;
                case "game_event":
                    ret = BaseDataUtil.TryParse(jsonObj, out game_event);
                    break;
                // The VIP table arrives under the name game_vip_new but lands in game_vip. Callers
                // must request "game_vip_new".
                case "game_vip_new":
                    ret = BaseDataUtil.TryParse(jsonObj, out game_vip);
                    break;
                case "game_init_data":
                    ret = BaseDataUtil.TryParse(jsonObj, out game_init_data);
                    break;
                case "game_rally_war":
                    ret = BaseDataUtil.TryParse(jsonObj, out game_rally_war);
                    break;
                // Table name game_city_skin_item fills game_castle_skin_item.
                case "game_city_skin_item":
                    ret = BaseDataUtil.TryParse(jsonObj, out game_castle_skin_item);
                    break;
                case "game_dragon_skin_item":
                    ret = BaseDataUtil.TryParse(jsonObj, out game_dragon_skin_item);
                    break;
                case "game_achievement":
                    ret = BaseDataUtil.TryParse(jsonObj, out game_achievement);
                    break;
                case "game_trading_pit":
                    ret = BaseDataUtil.TryParse(jsonObj, out game_trading_pit);
                    break;
                // Table name game_event_svr_new fills game_event_svr.
                case "game_event_svr_new":
                    ret = BaseDataUtil.TryParse(jsonObj, out game_event_svr);
                    break;
                case "game_fortress":
                    ret = BaseDataUtil.TryParse(jsonObj, out game_fortress);
                    break;
                case "game_monster_core":
                    ret = BaseDataUtil.TryParse(jsonObj, out game_monster_core);
                    break;
                // Table name game_castle_skin fills game_castle_default_skin.
                case "game_castle_skin":
                    ret = BaseDataUtil.TryParse(jsonObj, out game_castle_default_skin);
                    break;
                case "game_item_update":
                    ret = BaseDataUtil.TryParse(jsonObj, out game_item_update);
                    break;

                case "game_division":
                    ret = BaseDataUtil.TryParse(jsonObj, out game_division);
                    break;
                case "game_iron_throne_buff":
                    ret = BaseDataUtil.TryParse(jsonObj, out game_iron_throne_buff);
                    break;
                case "game_province_buff":
                    ret = BaseDataUtil.TryParse(jsonObj, out game_province_buff);
                    break;
                case "game_alliance_building":
                    ret = BaseDataUtil.TryParse(jsonObj, out game_alliance_building);
                    break;
                case "game_alliance_research":
                    ret = BaseDataUtil.TryParse(jsonObj, out game_alliance_research);
                    break;
                case "game_donate_precept":
                    ret = BaseDataUtil.TryParse(jsonObj, out game_donate_precept);
                    break;
                case "game_alliance_research_tree":
                    ret = BaseDataUtil.TryParse(jsonObj, out game_alliance_research_tree);
                    break;
                // An unrecognised name returns false before any DataManager change or record
                // entry, even when the raw table exists.
                default:
                    return false;
            }
            // Releasing and recording happen only after a successful parse. A failed parse keeps
            // the raw table in DataManager for a retry.
            if (ret)
            {
                // Only the main table's entry is set to null. The sub-prefixed table stays in
                // DataManager.
                DataManager.SetTable(table_name, null);
                m_has_init_set.Add(table_name);
            }
            return ret;
        }
    }

    /// <summary>
    /// One reward entry, read from a JSON array of longs. Input that is null or not an array
    /// returns false and leaves list untouched.
    /// </summary>
    public struct Reward : BaseData
    {
        public List<long> list;

        public bool TryParse(JSONObject json)
        {
            if (json != null && json.IsArray())
            {
                return BaseDataUtil.TryParse(json, out list);
            }
            return false;
        }

        /// <summary>
        /// Writes list back as a JSON array string, the same shape TryParse reads.
        /// </summary>
        public override string ToString()
        {
            return BaseDataUtil.ToJson(list).ToString();
        }
    }

    /// <summary>
    /// A JSON array of reward arrays, for example [[a,b],[c,d]], parsed into a list of Reward.
    /// </summary>
    public struct RewardList : BaseData
    {
        public List<Reward> list;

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
            return BaseDataUtil.ToJson(list).ToString();
        }

        /// <summary>
        /// Bounds-checked read that returns an empty Reward instead of throwing.
        /// </summary>
        public Reward this[int index]
        {
            get
            {
                // A null list or an out-of-range index gives a default Reward whose list is null.
                // With two entries, index 2 or index -1 falls here, so callers must check the
                // returned list for null.
                if (list == null || index < 0 || index >= list.Count)
                {
                    return new Reward();
                }
                return list[index];

            }
        }
    }
    /// <summary>
    /// A buff entry held as a flat int array. It is the value type of several int-keyed tables such
    /// as game_basic_buff and the title buff maps.
    /// </summary>
    public struct Buff : BaseData
    {
        public List<int> list;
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
            return BaseDataUtil.ToJson(list).ToString();
        }
    }

    /// <summary>
    /// A decoration config row stored as an int array. Input that is not an array fails.
    /// </summary>
    public struct DecorationConfig : BaseData
    {
        public List<int> list;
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
            return BaseDataUtil.ToJson(list).ToString();
        }
    }
    /// <summary>
    /// A decoration series object with keys a1 to a4. Only a2 is a list, and it is the only part
    /// that can fail.
    /// </summary>
    public struct DecorationSeries : BaseData
    {
        public int      a1;
        public List<int>a2;
        public int      a3;
        public int      a4;
        public bool TryParse(JSONObject json)
        {
            // Scalars are assigned in key order before and after a2. If a2 fails, a1 has already
            // been set while a3 and a4 keep their prior values.
            if (json != null && json.IsTable())
            {
                a1 = json["a1"].AsInt();
                if (!BaseDataUtil.TryParse(json["a2"], out a2))
                {
                    return false;
                }
                a3 = json["a3"].AsInt();
                a4 = json["a4"].AsInt();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Writes all four keys back, so the output matches the input shape.
        /// </summary>
        public override string ToString()
        {
            JSONObject node = new JSONObject(JSONObject.Type.OBJECT);
            node.AddField("a1", a1);
            node.AddField("a2", BaseDataUtil.ToJson(a2));
            node.AddField("a3", a3);            
            node.AddField("a4", a4);
            return node.ToString();
        }
    }

    /// <summary>
    /// An array of Buff arrays, for example [[..],[..]], each inner array parsed as one Buff.
    /// </summary>
    public struct BuffList : BaseData
    {
        public List<Buff> list;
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
            return BaseDataUtil.ToJson(list).ToString();
        }
    }

    /// <summary>
    /// A JSON object whose values are buff int arrays, parsed into an int-keyed dictionary. An
    /// input that is not an object fails before any parsing.
    /// </summary>
    public struct BuffDict : BaseData
    {
        public Dictionary<int, Buff> dict;
        public bool TryParse(JSONObject json)
        {
            if (json != null && json.IsTable())
            {
                // The branch only maps a failed parse to false. The result equals
                // BaseDataUtil.TryParse's own return value.
                if (!BaseDataUtil.TryParse(json, out dict))
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        public override string ToString()
        {
            return BaseDataUtil.ToJson(dict).ToString();
        }
    }

    /// <summary>
    /// Per-stat int lists for a troop or fort, read from named keys. Six are required and two are
    /// optional.
    /// </summary>
    public struct TroopBuffOrigin : BaseData
    {
        public List<int> attack;
        public List<int> defense;
        public List<int> life;
        public List<int> speed;
        public List<int> upkeep;
        public List<int> load;
        public List<int> train_rss;
        public List<int> train_speed;
        public bool TryParse(JSONObject json)
        {
            if (json != null && json.IsTable())
            {
                // The required lists are checked in order, and the first failure returns. Lists
                // after the failing one are not assigned in that call.
                if (!BaseDataUtil.TryParse(json["attack"], out attack))
                {
                    return false;
                }
                if (!BaseDataUtil.TryParse(json["defense"], out defense))
                {
                    return false;
                }
                if (!BaseDataUtil.TryParse(json["life"], out life))
                {
                    return false;
                }
                if (!BaseDataUtil.TryParse(json["speed"], out speed))
                {
                    return false;
                }
                if (!BaseDataUtil.TryParse(json["upkeep"], out upkeep))
                {
                    return false; 
                }
                if (!BaseDataUtil.TryParse(json["load"], out load))
                {
                    return false;
                }
                // These two results are ignored, so a missing or malformed train_rss or
                // train_speed does not fail the entry, and whatever the call left in the field
                // remains.
                BaseDataUtil.TryParse(json["train_rss"], out train_rss);
                BaseDataUtil.TryParse(json["train_speed"], out train_speed);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Writes all eight keys, including the optional two, whether or not they were present in
        /// the input.
        /// </summary>
        public override string ToString()
        {
            JSONObject node = new JSONObject(JSONObject.Type.OBJECT);
            node.AddField("attack", BaseDataUtil.ToJson(attack));
            node.AddField("defense", BaseDataUtil.ToJson(defense));
            node.AddField("life", BaseDataUtil.ToJson(life));
            node.AddField("speed", BaseDataUtil.ToJson(speed));
            node.AddField("upkeep", BaseDataUtil.ToJson(upkeep));
            node.AddField("load", BaseDataUtil.ToJson(load));
            node.AddField("train_rss", BaseDataUtil.ToJson(train_rss));
            node.AddField("train_speed", BaseDataUtil.ToJson(train_speed));
            return node.ToString();
        }
    }

    /// <summary>
    /// Revive-cost lists, revive_rss and revive_gem. Both must parse for the entry to succeed.
    /// </summary>
    public struct ReviveTroopBuffOrigin : BaseData
    {
        public List<int> revive_rss;
        public List<int> revive_gem;
        public bool TryParse(JSONObject json)
        {
            if (json != null && json.IsTable())
            {
                if (!BaseDataUtil.TryParse(json["revive_rss"], out revive_rss))
                {
                    return false;
                }
                if (!BaseDataUtil.TryParse(json["revive_gem"], out revive_gem))
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        public override string ToString()
        {
            JSONObject node = new JSONObject(JSONObject.Type.OBJECT);
            node.AddField("revive_rss", BaseDataUtil.ToJson(revive_rss));
            node.AddField("revive_gem", BaseDataUtil.ToJson(revive_gem));
            return node.ToString();
        }
    }

    /// <summary>
    /// Three ints read from keys a0, a1 and a2. Once the input is an object, none of these reads
    /// has a failure branch.
    /// </summary>
    public struct AttackExp : BaseData
    {
        public int a0;
        public int a1;
        public int a2;

        public bool TryParse(JSONObject json)
        {
            if (json != null && json.IsTable())
            {
                a0 = json["a0"].AsInt();
                a1 = json["a1"].AsInt();
                a2 = json["a2"].AsInt();
                return true;
            }
            return false;
        }

        public override string ToString()
        {
            JSONObject json = new JSONObject(JSONObject.Type.OBJECT);
            json.AddField("a0", a0);
            json.AddField("a1", a1);
            json.AddField("a2", a2);
            return json.ToString();
        }
    }

    /// <summary>
    /// One requirement entry, made of an optional long a0, a required Reward list a1 and an
    /// optional int a2.
    /// </summary>
    public struct Requirement : BaseData
    {
        public long         a0;
        public List<Reward> a1;
        public int      a2;
        public bool TryParse(JSONObject json)
        {
            if (json != null && json.IsTable())
            {
                // The HasField guard leaves a0 unchanged when the key is absent, which is zero for
                // a freshly created struct.
                if (json.HasField("a0"))
                {
                    a0 = json["a0"].AsLong();
                }
                // a1 is the only part whose failure rejects the requirement.
                if(!BaseDataUtil.TryParse(json["a1"], out a1))
                {
                    return false;
                }
                if (json.HasField("a2"))
                {//有a2标志着不参与“why not”列表计算
                    a2 = json["a2"].AsInt();                    
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Always writes a0 and a2, so an input without them comes back with both present as zero.
        /// </summary>
        public override string ToString()
        {
            JSONObject node = new JSONObject(JSONObject.Type.OBJECT);
            node.AddField("a0", a0);
            node.AddField("a1", BaseDataUtil.ToJson(a1));
            node.AddField("a2", a2);
            return node.ToString();
        }
    }

    /// <summary>
    /// A pair of optional lists: r0 of Requirement and r1 of RewardList. An object with neither key
    /// parses successfully and leaves both lists as they were, null on a fresh struct.
    /// </summary>
    public struct Requirements : BaseData
    {
        public List<Requirement>   r0;
        public List<RewardList>    r1;
        public bool TryParse(JSONObject json)
        {
            if (json != null && json.IsTable())
            {
                // Short-circuit evaluation means BaseDataUtil.TryParse runs only when the key
                // exists. Only a present but malformed value fails the whole Requirements.
                if (json.HasField("r0")&&!BaseDataUtil.TryParse(json["r0"], out r0))
                {
                    return false;
                }
                if (json.HasField("r1") && !BaseDataUtil.TryParse(json["r1"], out r1))
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        public override string ToString()
        {
            JSONObject node = new JSONObject(JSONObject.Type.OBJECT);
            // Both keys are written even when a list is null. The output then depends on what
            // BaseDataUtil.ToJson produces for null.
            node.AddField("r0", BaseDataUtil.ToJson(r0));
            node.AddField("r1", BaseDataUtil.ToJson(r1));
            return node.ToString();
        }
    }

    /// <summary>
    /// The dragon configuration object, with keys a0 to a5 and a7 to a20. It mixes plain ints with
    /// nested structs and lists.
    /// </summary>
    public struct Dragon : BaseData
    {
        public AttackExp        a0;
        public int              a1;

        public List<int>        a2;
        public int              a3;
        public List<int>        a4;
        public int              a5;
        public int              a7;

        public List<int>        a8;
        public DragonUnlock     a9;

        public int              a10;
        public int              a11;
        public int              a12;
        public int              a13;
        public int              a14;
        public int              a15;
        public int              a16;
        public int              a17;
        public int              a18;

        public List<DragonMaterialLimit> a19;
        public List<int> a20;

        /// <summary>
        /// The nested parts a0, a2, a4, a8, a9, a19 and a20 each return false on failure, in that
        /// order. The int keys between them have no failure branch. A failure partway through
        /// leaves the earlier fields assigned and the later ones unchanged.
        /// </summary>
        public bool TryParse(JSONObject json)
        {
            if (json != null && json.IsTable())
            {
                if (!BaseDataUtil.TryParse(json["a0"], out a0))
                {
                    return false;
                }
                a1 = json["a1"].AsInt();
                if (!BaseDataUtil.TryParse(json["a2"], out a2))
                {
                    return false;
                }
                a3 = json["a3"].AsInt();
                if (!BaseDataUtil.TryParse(json["a4"], out a4))
                {
                    return false;
                }
                a5 = json["a5"].AsInt();
                a7 = json["a7"].AsInt();
                if (!BaseDataUtil.TryParse(json["a8"], out a8))
                {
                    return false;
                }
                if (!BaseDataUtil.TryParse(json["a9"], out a9))
                {
                    return false;
                }
                a10 = json["a10"].AsInt();
                a11 = json["a11"].AsInt();
                a12 = json["a12"].AsInt();
                a13 = json["a13"].AsInt();
                a14 = json["a14"].AsInt();
                a15 = json["a15"].AsInt();
                a16 = json["a16"].AsInt();
                a17 = json["a17"].AsInt();
                a18 = json["a18"].AsInt();

                if (!BaseDataUtil.TryParse(json["a19"], out a19))
                {
                    return false;
                }
                if (!BaseDataUtil.TryParse(json["a20"], out a20))
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Writes every key TryParse reads, in the same order, so the output can be fed back to
        /// TryParse.
        /// </summary>
        public override string ToString()
        {
            JSONObject node = new JSONObject(JSONObject.Type.OBJECT);
            node.AddField("a0", BaseDataUtil.ToJson(a0));
            node.AddField("a1", a1);
            node.AddField("a2", BaseDataUtil.ToJson(a2));
            node.AddField("a3", a3);
            node.AddField("a4", BaseDataUtil.ToJson(a4));
            node.AddField("a5", a5);
            node.AddField("a7", a7);
            node.AddField("a8", BaseDataUtil.ToJson(a8));
            node.AddField("a9", BaseDataUtil.ToJson(a9));
            node.AddField("a10", a10);
            node.AddField("a11", a11);
            node.AddField("a12", a12);
            node.AddField("a13", a13);
            node.AddField("a14", a14);
            node.AddField("a15", a15);
            node.AddField("a16", a16);
            node.AddField("a17", a17);
            node.AddField("a18", a18);
            node.AddField("a19", BaseDataUtil.ToJson(a19));
            node.AddField("a20", BaseDataUtil.ToJson(a20));
            return node.ToString();
        }

        /// <summary>
        /// Unlock requirements for the dragon, an object whose r0 key holds a list of Requirement.
        /// A missing or bad r0 fails the whole Dragon through its a9 check.
        /// </summary>
        public struct DragonUnlock : BaseData
        {
            public List<Requirement> r0;
            public bool TryParse(JSONObject json)
            {
                if (json != null && json.IsTable())
                {
                    return BaseDataUtil.TryParse(json["r0"], out r0);
                }
                return false;
            }

            public override string ToString()
            {
                JSONObject node = new JSONObject(JSONObject.Type.OBJECT);
                node.AddField("r0", BaseDataUtil.ToJson(r0));
                return node.ToString();
            }
        }

        /// <summary>
        /// One material limit entry stored as an int array. Input that is not an array fails.
        /// </summary>
        public struct DragonMaterialLimit : BaseData
        {
            public List<int> list;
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
                JSONObject node = BaseDataUtil.ToJson(list);
                return node.ToString();
            }
        }
    }
    /// <summary>
    /// One dragon level row read by position from a nine-element array. Positions 0 and 3 are
    /// longs, 1, 2 and 4 to 6 are ints, 7 is a Reward list and 8 is a Buff list.
    /// </summary>
    public struct DragonExp : BaseData
    {
        public long a0;
        public int a1;
        public int a2;
        public long a3;
        public int a4;
        public int a5;
        public int a6;
        public List<Reward> a7;
        public List<Buff>   a8;

        public bool TryParse(JSONObject json)
        {
            if (json != null && json.IsArray())
            {
                a0 = json[0].AsLong();
                a1 = json[1].AsInt();
                a2 = json[2].AsInt();
                a3 = json[3].AsLong();
                a4 = json[4].AsInt();
                a5 = json[5].AsInt();
                a6 = json[6].AsInt();
                // Only the two list positions can fail, and they are checked after all seven
                // scalars have been stored.
                if (!BaseDataUtil.TryParse(json[7], out a7))
                {
                    return false; 
                }
                if (!BaseDataUtil.TryParse(json[8], out a8))
                {
                    return false;
                }
                return true;
            }
            return false;
        }


        /// <summary>
        /// Rebuilds the row as an array in the same position order, so index n of the output
        /// matches index n that TryParse read.
        /// </summary>
        public override string ToString()
        {
            JSONObject node = new JSONObject(JSONObject.Type.ARRAY);
            node.AddField(a0);
            node.AddField(a1);
            node.AddField(a2);
            node.AddField(a3);
            node.AddField(a4);
            node.AddField(a5);
            node.AddField(a6);
            node.AddField(BaseDataUtil.ToJson(a7));
            node.AddField(BaseDataUtil.ToJson(a8));
            return node.ToString();
        }
    }
    /// <summary>
    /// One lord level row as a three-element array of long, int and long. Once the input is an
    /// array, nothing here can fail.
    /// </summary>
    public struct LordExp : BaseData
    {
        public long a0;
        public int a1;
        public long a2;

        public bool TryParse(JSONObject json)
        {
            if (json != null && json.IsArray())
            {
                a0 = json[0].AsLong();
                a1 = json[1].AsInt();
                a2 = json[2].AsLong();
                return true;
            }
            return false;
        }


        public override string ToString()
        {
            JSONObject node = new JSONObject(JSONObject.Type.ARRAY);
            node.AddField(a0);
            node.AddField(a1);
            node.AddField(a2);
            return node.ToString();
        }
    }
    /// <summary>
    /// One knight level row as an array of a long, an int and a Reward list at position 2. Only
    /// position 2 can fail.
    /// </summary>
    public struct KnightExp : BaseData
    {
        public long a0;
        public int a1;
        public List<Reward> a2;

        public bool TryParse(JSONObject json)
        {
            if (json != null && json.IsArray())
            {
                a0 = json[0].AsLong();
                a1 = json[1].AsInt();
                if (!BaseDataUtil.TryParse(json[2], out a2))
                {
                    return false;
                }
                return true;
            }
            return false;
        }


        public override string ToString()
        {
            JSONObject node = new JSONObject(JSONObject.Type.ARRAY);
            node.AddField(a0);
            node.AddField(a1);
            node.AddField(BaseDataUtil.ToJson(a2));
            return node.ToString();
        }
    }

    /// <summary>
    /// Knight settings with keys a (an AttackExp object) and b (a list of Buff arrays). Both must
    /// parse.
    /// </summary>
    public struct Knight : BaseData
    {
        public AttackExp        a;
        public List<Buff>       b;

        public bool TryParse(JSONObject json)
        {
            if (json != null && json.IsTable())
            {
                if (!BaseDataUtil.TryParse(json["a"], out a))
                {
                    return false;
                }
                if (!BaseDataUtil.TryParse(json["b"], out b))
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        public override string ToString()
        {
            JSONObject node = new JSONObject(JSONObject.Type.OBJECT);
            node.AddField("a", BaseDataUtil.ToJson(a));
            node.AddField("b", BaseDataUtil.ToJson(b));
            return node.ToString();
        }
    }

    /// <summary>
    /// Knight position entry holding a single Bonus under key b.
    /// </summary>
    public struct KnightPos : BaseData
    {
        public Bonus   b;

        public bool TryParse(JSONObject json)
        {
            if (json != null && json.IsTable())
            {
                if (!BaseDataUtil.TryParse(json["b"], out b))
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        public override string ToString()
        {
            JSONObject node = new JSONObject(JSONObject.Type.OBJECT);
            node.AddField("b", BaseDataUtil.ToJson(b));
            return node.ToString();
        }

        /// <summary>
        /// Holds b0, a list of BuffList, which is three array levels deep: a list, whose entries
        /// are lists, whose entries are int arrays.
        /// </summary>
        public struct Bonus : BaseData
        {
            public List<BuffList> b0;
            public bool TryParse(JSONObject json)
            {
                if (json != null && json.IsTable())
                {
                    if (!BaseDataUtil.TryParse(json["b0"], out b0))
                    {
                        return false;
                    }
                    return true;
                }
                return false;
            }

            public override string ToString()
            {
                JSONObject node = new JSONObject(JSONObject.Type.OBJECT);
                node.AddField("b0", BaseDataUtil.ToJson(b0));
                return node.ToString();
            }
        }
    }

    /// <summary>
    /// Alliance gift settings. a0 is a list of longs and pack maps long ids to Pack objects. Both
    /// keys are required.
    /// </summary>
    public struct AllianceGift: BaseData
    {
        public List<long> a0;
        public Dictionary<long, Pack> pack;
        public bool TryParse(JSONObject json)
        {
            if (json != null && json.IsTable())
            {
                if (!BaseDataUtil.TryParse(json["a0"], out a0))
                {
                    return false;
                }
                if (!BaseDataUtil.TryParse(json["pack"], out pack))
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        public override string ToString()
        {
            JSONObject node = new JSONObject(JSONObject.Type.OBJECT);
            node.AddField("a0", BaseDataUtil.ToJson(a0));
            node.AddField("pack", BaseDataUtil.ToJson(pack));
            return node.ToString();
        }

        /// <summary>
        /// One gift pack with gift_point (long), icon_id (int) and source (int list). Only source
        /// can fail, and the two scalars are set before it is tried.
        /// </summary>
        public struct Pack : BaseData
        {
            public long gift_point;
            public int icon_id;
            public List<int> source;
            public bool TryParse(JSONObject json)
            {
                if (json != null && json.IsTable())
                {
                    gift_point = json["gift_point"].AsLong();
                    icon_id = json["icon_id"].AsInt();
                    if (!BaseDataUtil.TryParse(json["source"], out source))
                    {
                        return false;
                    }
                    return true;
                }
                return false;
            }

            public override string ToString()
            {
                JSONObject node = new JSONObject(JSONObject.Type.OBJECT);
                node.AddField("gift_point", gift_point);
                node.AddField("icon_id", icon_id);
                node.AddField("source", BaseDataUtil.ToJson(source));
                return node.ToString();
            }
        }
    }    

    /// <summary>
    /// Same keys and parsing as AllianceGift.Pack, declared as a separate type for the
    /// game_al_gift_pack table.
    /// </summary>
    public struct AllianceGiftPack : BaseData
    {
        public long       gift_point ;
        public int        icon_id   ;
        public List<int>  source    ;
        public bool TryParse(JSONObject json)
        {
            if (json != null && json.IsTable())
            {
                gift_point = json["gift_point"].AsLong();
                icon_id = json["icon_id"].AsInt() ;

                if (!BaseDataUtil.TryParse(json["source"], out source))
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        public override string ToString()
        {
            JSONObject node = new JSONObject(JSONObject.Type.OBJECT);
            node.AddField("gift_point", gift_point);
            node.AddField("icon_id"   , icon_id   );
            node.AddField("source"    , BaseDataUtil.ToJson(source)) ;
            return node.ToString();
        }
    }

    /// <summary>
    /// A building level entry with attributes under a, bonuses under b and requirements under r.
    /// The parse order is a, b, then r, and any failure stops it.
    /// </summary>
    public struct Building : BaseData
    {
        public Attribute a;
        public Requirements r;
        public Bonus b;
        public bool TryParse(JSONObject json)
        {
            if (json != null && json.IsTable())
            {
                if (!BaseDataUtil.TryParse(json["a"], out a))
                {
                    return false;
                }
                if (!BaseDataUtil.TryParse(json["b"], out b))
                {
                    return false;
                }
                if (!BaseDataUtil.TryParse(json["r"], out r))
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        public override string ToString()
        {
            JSONObject node = new JSONObject(JSONObject.Type.OBJECT);
            node.AddField("a", BaseDataUtil.ToJson(a));
            node.AddField("b", BaseDataUtil.ToJson(b));
            node.AddField("r", BaseDataUtil.ToJson(r));
            return node.ToString();
        }

        /// <summary>
        /// Building attributes, mostly ints from keys a0 to a15. a13 is a string list and a16 and
        /// a17 are int lists.
        /// </summary>
        public struct Attribute : BaseData
        {
            public int a0;
		    public int a1;
		    public int a2;
		    public int a3;
		    public int a4;
		    public int a5;
		    public int a6;
		    public int a7;
		    public int a8; 
            public int a9;
            public int a10;
		    public int a11;
		    public int a12;
		    public List<string> a13; 
                // 右键菜单的操作列表 
		    public int a14; 
                // 时间相关的tips id t21_hint_01 (没有表示不用鼠标停留提示,-1代表受拥有上限限制限制不提示，-2：代表计算不到时间)
		    public int a15;
		    public List<int> a16;
                // 4个元素的数组，作用为是否显示某些UI，第一个为何时显示building name，第二个为何时显示进度
                // 第三个为何时显示的数值，第四个为xxx建筑槽数，不销毁，此个数量是小红圈
		    public List<int> a17;

            /// <summary>
            /// Only the three list keys a13, a16 and a17 can fail. The int keys are read in between
            /// with no failure branch.
            /// </summary>
            public bool TryParse(JSONObject json)
            {
                if (json != null && json.IsTable())
                {
                    a0  = json["a0"].AsInt();
                    a1  = json["a1"].AsInt();
                    a2  = json["a2"].AsInt();
                    a3  = json["a3"].AsInt();
                    a4  = json["a4"].AsInt();
                    a5  = json["a5"].AsInt();
                    a6  = json["a6"].AsInt();
                    a7  = json["a7"].AsInt();
                    a8  = json["a8"].AsInt();
                    a9  = json["a9"].AsInt();
                    a10 = json["a10"].AsInt();
                    a11 = json["a11"].AsInt();
                    a12 = json["a12"].AsInt();
                    if (!BaseDataUtil.TryParse(json["a13"], out a13))
                    {
                        return false;
                    }
                    a14 = json["a14"].AsInt();
                    a15 = json["a15"].AsInt();
                    if (!BaseDataUtil.TryParse(json["a16"], out a16))
                    {
                        return false;
                    }
                    if (!BaseDataUtil.TryParse(json["a17"], out a17))
                    {
                        return false;
                    }
                    return true;
                }
                return false;
            }

            public override string ToString()
            {
                JSONObject node = new JSONObject(JSONObject.Type.OBJECT);
                node.AddField("a0", a0);
                node.AddField("a1", a1);
                node.AddField("a2", a2);
                node.AddField("a3", a3);
                node.AddField("a4", a4);
                node.AddField("a5", a5);
                node.AddField("a6", a6);
                node.AddField("a7", a7);
                node.AddField("a8", a8);
                node.AddField("a9", a9);
                node.AddField("a10", a10);
                node.AddField("a11", a11);
                node.AddField("a12", a12);
                node.AddField("a13", BaseDataUtil.ToJson(a13));
                node.AddField("a14", a14);
                node.AddField("a15", a15);
                node.AddField("a16", BaseDataUtil.ToJson(a16));
                node.AddField("a17", BaseDataUtil.ToJson(a17));

                return node.ToString();
            }
        }

        /// <summary>
        /// Building bonus lists. b0, b3 and b4 hold BuffDict objects, b1 and b2 hold RewardList
        /// arrays, and b5 holds HelpBonus pairs.
        /// </summary>
        public struct Bonus : BaseData
        {
            public List<BuffDict> b0;
		    public List<RewardList> b1;
		    public List<RewardList> b2;
		    public List<BuffDict> b3;
		    public List<BuffDict> b4; 
		    public List<HelpBonus> b5;

            public bool TryParse(JSONObject json)
            {
                if (json != null && json.IsTable())
                {
                    if (!BaseDataUtil.TryParse(json["b0"], out b0))
                    {
                        return false;
                    }
                    if (!BaseDataUtil.TryParse(json["b1"], out b1))
                    {
                        return false;
                    }
                    if (!BaseDataUtil.TryParse(json["b2"], out b2))
                    {
                        return false;
                    }
                    // b3 alone is optional: it is parsed only when present, and its absence leaves
                    // b3 unchanged. b4 and b5 are still required after it.
                    if (json.HasField("b3")&&!BaseDataUtil.TryParse(json["b3"], out b3))
                    {
                        return false;
                    }
                    if (!BaseDataUtil.TryParse(json["b4"], out b4))
                    {
                        return false;
                    }
                    if (!BaseDataUtil.TryParse(json["b5"], out b5))
                    {
                        return false;
                    }
                    return true;
                }
                return false;
            }

            public override string ToString()
            {
                JSONObject node = new JSONObject(JSONObject.Type.OBJECT);
                node.AddField("b0", BaseDataUtil.ToJson(b0));
                node.AddField("b1", BaseDataUtil.ToJson(b1));
                node.AddField("b2", BaseDataUtil.ToJson(b2));
                node.AddField("b3", BaseDataUtil.ToJson(b3));
                node.AddField("b4", BaseDataUtil.ToJson(b4));
                node.AddField("b5", BaseDataUtil.ToJson(b5));
                return node.ToString();
            }
        }

        /// <summary>
        /// A positional pair: an int at index 0 and an int array at index 1. Only index 1 can fail.
        /// </summary>
        public struct HelpBonus : BaseData
        {
            public int a0;
            public List<int> a1;
            public bool TryParse(JSONObject json)
            {
                if (json != null && json.IsArray())
                {
                    a0 = json[0].AsInt();
                    if (!BaseDataUtil.TryParse(json[1], out a1))
                    {
                        return false;
                    }
                    return true;
                }
                return false;
            }

            public override string ToString()
            {
                JSONObject node = new JSONObject(JSONObject.Type.ARRAY);
                node.AddField(a0);
                node.AddField(BaseDataUtil.ToJson(a1));
                return node.ToString();
            }
        }
    }

    /// <summary>
    /// An alliance building entry. Its r2 list sits inside the r object rather than at top level.
    /// </summary>
    public struct AllianceBuilding : BaseData
    {
        public Attribute                  a;
        public Requirements               r;
        public List<BuffDict>             b;
        public List<int>                  r2;
        public bool TryParse(JSONObject json)
        {
            if (json != null && json.IsTable())
            {
                if (!BaseDataUtil.TryParse(json["a"], out a))
                {
                    return false;
                }  

                if (!BaseDataUtil.TryParse(json["b"], out b))
                {
                    return false;
                }

                if (!BaseDataUtil.TryParse(json["r"], out r))
                {
                    return false;
                }

                // The same r object feeds both the Requirements parse above, which reads only r0
                // and r1, and this lookup of its nested r2 key.
                if (!BaseDataUtil.TryParse(json["r"]["r2"], out r2))
                {
                    return false;
                }

                return true;
            }
            return false;
        }

        public override string ToString()
        {
            JSONObject node = new JSONObject(JSONObject.Type.OBJECT);
            node.AddField("a", BaseDataUtil.ToJson(a));
            node.AddField("b", BaseDataUtil.ToJson(b));
            node.AddField("r", BaseDataUtil.ToJson(r));
            // Here r2 is written as its own top-level key next to r.
            node.AddField("r2" , BaseDataUtil.ToJson(r2)) ;
            return node.ToString();
        }

        /// <summary>
        /// Fourteen long attributes from keys a0 to a13. None of these reads has a failure branch,
        /// so only a non-object input fails.
        /// </summary>
        public struct Attribute : BaseData
        {
            public  long a0;
            public  long a1;
            public  long a2;
            public  long a3;
            public  long a4;
            public  long a5;
            public  long a6;
            public  long a7;
            public  long a8;
            public  long a9;
            public  long a10;
            public  long a11;
            public  long a12;
            public  long a13;

            public bool TryParse(JSONObject json)
            {
                if (json != null && json.IsTable())
                {
                    a0 = json["a0"].AsLong();
                    a1 = json["a1"].AsLong();
                    a2 = json["a2"].AsLong();
                    a3 = json["a3"].AsLong();
                    a4 = json["a4"].AsLong();
                    a5 = json["a5"].AsLong();
                    a6 = json["a6"].AsLong();
                    a7 = json["a7"].AsLong();
                    a8 = json["a8"].AsLong();
                    a9 = json["a9"].AsLong();
                    a10 = json["a10"].AsLong();
                    a11 = json["a11"].AsLong();
                    a12 = json["a12"].AsLong();
                    a13 = json["a13"].AsLong();

                    return true;
                }
                return false;
            }

            public override string ToString()
            {
                JSONObject node = new JSONObject(JSONObject.Type.OBJECT);
                node.AddField("a0", a0);
                node.AddField("a1", a1);
                node.AddField("a2", a2);
                node.AddField("a3", a3);
                node.AddField("a4", a4);
                node.AddField("a5", a5);
                node.AddField("a6", a6);
                node.AddField("a7", a7);
                node.AddField("a8", a8);
                node.AddField("a9", a9);
                node.AddField("a10", a10);
                node.AddField("a11", a11);
                node.AddField("a12", a12);
                node.AddField("a13", a13);

                return node.ToString();
            }
        }
    }

    /// <summary>
    /// A research level entry with the same a, b and r layout as Building but simpler attribute and
    /// bonus types.
    /// </summary>
    public struct Research : BaseData
    {
        public Attribute a;
        public Requirements r;
        public Bonus b;
        public bool TryParse(JSONObject json)
        {
            if (json != null && json.IsTable())
            {
                if (!BaseDataUtil.TryParse(json["a"], out a))
                {
                    return false;
                }  

                if (!BaseDataUtil.TryParse(json["b"], out b))
                {
                    return false;
                }
                
                if (!BaseDataUtil.TryParse(json["r"], out r))
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        public override string ToString()
        {
            JSONObject node = new JSONObject(JSONObject.Type.OBJECT);
            node.AddField("a", BaseDataUtil.ToJson(a));
            node.AddField("b", BaseDataUtil.ToJson(b));
            node.AddField("r", BaseDataUtil.ToJson(r));
            return node.ToString();
        }

        /// <summary>
        /// Research attributes a0 to a7. Only a7 is optional.
        /// </summary>
        public struct Attribute : BaseData
        {
            public int a0;
            public int a1;
            public int a2;
		    public int a3;
		    public int a4;
		    public int a5;
		    public int a6;
            public int a7;

            public bool TryParse(JSONObject json)
            {
                if (json != null && json.IsTable())
                {
                    a0 = json["a0"].AsInt();
                    a1 = json["a1"].AsInt();
                    a2 = json["a2"].AsInt();
                    a3 = json["a3"].AsInt();
                    a4 = json["a4"].AsInt();
                    a5 = json["a5"].AsInt();
                    a6 = json["a6"].AsInt();
                    // JSONObject.IsValid, not HasField, gates a7, so the key is skipped whenever
                    // its value is not valid. a7 then stays zero on a fresh struct.
                    if (JSONObject.IsValid(json["a7"]))
                    {
                        a7 = json["a7"].AsInt();
                    }
                    return true;
                }
                return false;
            }

            public override string ToString()
            {
                JSONObject node = new JSONObject(JSONObject.Type.OBJECT);
                node.AddField("a0", a0);
                node.AddField("a1", a1);
                node.AddField("a2", a2);
                node.AddField("a3", a3);
                node.AddField("a4", a4);
                node.AddField("a5", a5);
                node.AddField("a6", a6);
                node.AddField("a7", a7);
                return node.ToString();
            }
        }

        /// <summary>
        /// Research bonus with b0 (a list of BuffDict) and b1 (a list of RewardList). Both are
        /// required.
        /// </summary>
        public struct Bonus : BaseData
        {
            public List<BuffDict> b0;
            public List<RewardList> b1;
            public bool TryParse(JSONObject json)
            {
                if (json != null && json.IsTable())
                {
                    if (!BaseDataUtil.TryParse(json["b0"], out b0))
                    {
                        return false;
                    }
                    if (!BaseDataUtil.TryParse(json["b1"], out b1))
                    {
                        return false;
                    }
                    return true;
                }
                return false;
            }

            public override string ToString()
            {
                JSONObject node = new JSONObject(JSONObject.Type.OBJECT);
                node.AddField("b0", BaseDataUtil.ToJson(b0));
                node.AddField("b1", BaseDataUtil.ToJson(b1));
                return node.ToString();
            }
        }
    }

    /// <summary>
    /// An alliance research entry with the same r-nested r2 layout as AllianceBuilding, and int
    /// attributes.
    /// </summary>
    public struct AllianceResearch : BaseData
    {
        public Attribute                  a;
        public Requirements               r;
        public List<int>                  r2;
        public List<BuffDict>             b;
        public bool TryParse(JSONObject json)
        {
            if (json != null && json.IsTable())
            {
                if (!BaseDataUtil.TryParse(json["a"], out a))
                {
                    return false;
                }  

                if (!BaseDataUtil.TryParse(json["b"], out b))
                {
                    return false;
                }

                if (!BaseDataUtil.TryParse(json["r"], out r))
                {
                    return false;
                }

                // r2 comes from inside the r object, which also supplies r0 and r1 to the
                // Requirements parse above.
                if (!BaseDataUtil.TryParse(json["r"]["r2"], out r2))
                {
                    return false;
                }

                return true;
            }
            return false;
        }

        public override string ToString()
        {
            JSONObject node = new JSONObject(JSONObject.Type.OBJECT);
            node.AddField("a", BaseDataUtil.ToJson(a));
            node.AddField("b", BaseDataUtil.ToJson(b));
            node.AddField("r", BaseDataUtil.ToJson(r));
            node.AddField("r2", BaseDataUtil.ToJson(r2));
            return node.ToString();
        }

        /// <summary>
        /// Seven int attributes from keys a0 to a6. None of these reads has a failure branch.
        /// </summary>
        public struct Attribute : BaseData
        {
            public int a0;
		    public int a1;
		    public int a2; 
		    public int a3; 
            public int a4;
            public int a5;
            public int a6; 

            public bool TryParse(JSONObject json)
            {
                if (json != null && json.IsTable())
                {
                    a0 = json["a0"].AsInt();
                    a1 = json["a1"].AsInt();
                    a2 = json["a2"].AsInt();
                    a3 = json["a3"].AsInt();
                    a4 = json["a4"].AsInt();
                    a5 = json["a5"].AsInt();
                    a6 = json["a6"].AsInt();

                    return true;
                }
                return false;
            }

            public override string ToString()
            {
                JSONObject node = new JSONObject(JSONObject.Type.OBJECT);
                node.AddField("a0", a0);
                node.AddField("a1", a1);
                node.AddField("a2", a2);
                node.AddField("a3", a3);
                node.AddField("a4", a4);
                node.AddField("a5", a5);
                node.AddField("a6", a6);

                return node.ToString();
            }
        }
    }

    /// <summary>
    /// A donate precept row held as an int array.
    /// </summary>
    public struct DonatePrecept : BaseData
    {
        public List<int>  list;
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
            return BaseDataUtil.ToJson(list).ToString();
        }
    }

    /// <summary>
    /// VIP settings. The whole table is parsed as a list of VipDetail, and no array or object check
    /// is made before handing it on.
    /// </summary>
    public struct Vip : BaseData
    {
        public List<VipDetail> brief;
        public bool TryParse(JSONObject json)
        {
            if (json != null)
            {
                // Only a null input is rejected here. Whether a non-array table is accepted
                // depends on BaseDataUtil.TryParse.
                if (!BaseDataUtil.TryParse(json, out brief))
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        public override string ToString()
        {
            // Writes the list itself, with no wrapping key, matching the shape TryParse consumed.
            return BaseDataUtil.ToJson(brief).ToString();
        }

        /// <summary>
        /// One VIP level with a (an int list) and b (a list of BuffDict). Both are required.
        /// </summary>
        public struct VipDetail : BaseData
        {
            public List<int>        a    ;
            public List<BuffDict>   b    ;
            public bool TryParse(JSONObject json)
            {
                if (json != null && json.IsTable())
                {
                    if (!BaseDataUtil.TryParse(json["a"], out a))
                    {
                        return false;
                    }
                    if (!BaseDataUtil.TryParse(json["b"], out b))
                    {
                        return false;
                    }
                    return true;
                }
                return false;
            }

            public override string ToString()
            {
                JSONObject node = new JSONObject(JSONObject.Type.OBJECT);
                node.AddField("a", BaseDataUtil.ToJson(a));
                node.AddField("b", BaseDataUtil.ToJson(b));
                return node.ToString();
            }
        }
    }

    /// <summary>
    /// A troop entry with attributes a, requirements r and per-stat buff origins ab. All three are
    /// required.
    /// </summary>
    public struct Troop : BaseData
    {
        public Attribute a;
        public Requirements r;
        public TroopBuffOrigin ab;
        public bool TryParse(JSONObject json)
        {
            if (json != null && json.IsTable())
            {
                if (!BaseDataUtil.TryParse(json["a"], out a))
                {
                    return false;
                }
                if (!BaseDataUtil.TryParse(json["r"], out r))
                {
                    return false;
                }
                if (!BaseDataUtil.TryParse(json["ab"], out ab))
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        public override string ToString()
        {
            JSONObject node = new JSONObject(JSONObject.Type.OBJECT);
            node.AddField("a", BaseDataUtil.ToJson(a));
            node.AddField("r", BaseDataUtil.ToJson(r));
            node.AddField("ab", BaseDataUtil.ToJson(ab));
            return node.ToString();
        }

        /// <summary>
        /// Troop attributes from keys a0 to a11 and a16 to a25. There are no fields for a12 to a15.
        /// a10 and a11 are int lists and a17 is a float.
        /// </summary>
        public struct Attribute : BaseData
        {
            public int a0;
            public int a1;
		    public int a2;
		    public int a3;
		    public int a4;
		    public int a5;
		    public int a6; 
            public int a7;
            public int a8;
            public int a9;
            public List<int> a10;
            public List<int> a11;
            public int a16;
            public float a17;
            public int a18;
            public int a19;
            public int a20;
            public int a21;
            public int a22;
            public int a23;
            public int a24;
            public int a25;
            public bool TryParse(JSONObject json)
            {
                if (json != null && json.IsTable())
                {
                    a0 = json["a0"].AsInt();
                    a1 = json["a1"].AsInt();
                    a2 = json["a2"].AsInt();
                    a3 = json["a3"].AsInt();
                    a4 = json["a4"].AsInt();
                    a5 = json["a5"].AsInt();
                    a6 = json["a6"].AsInt();
                    a7 = json["a7"].AsInt();
                    a8 = json["a8"].AsInt();
                    a9 = json["a9"].AsInt();
                    // The two lists are the only keys that can fail. The ten ints before them are
                    // already stored when they are tried.
                    if (!BaseDataUtil.TryParse(json["a10"], out a10))
                    {
                        return false;
                    }
                    if (!BaseDataUtil.TryParse(json["a11"], out a11))
                    {
                        return false;
                    }
                    a16 = json["a16"].AsInt();
                    // a17 is the only float here and is read with AsFloat. An integer in the JSON
                    // still parses.
                    a17 = json["a17"].AsFloat();
                    a18 = json["a18"].AsInt();
                    a19 = json["a19"].AsInt();
                    a20 = json["a20"].AsInt();
                    a21 = json["a21"].AsInt();
                    a22 = json["a22"].AsInt();
                    a23 = json["a23"].AsInt();
                    a24 = json["a24"].AsInt();
                    a25 = json["a25"].AsInt();
                    return true;
                }
                return false;
            }

            public override string ToString()
            {
                JSONObject node = new JSONObject(JSONObject.Type.OBJECT);
                node.AddField("a0", a0);
                node.AddField("a1", a1);
                node.AddField("a2", a2);
                node.AddField("a3", a3);
                node.AddField("a4", a4);
                node.AddField("a5", a5);
                node.AddField("a6", a6);
                node.AddField("a7", a7);
                node.AddField("a8", a8);
                node.AddField("a9", a9);
                node.AddField("a10", BaseDataUtil.ToJson(a10));
                node.AddField("a11", BaseDataUtil.ToJson(a11));
                node.AddField("a16", a16);
                node.AddField("a17", a17);
                node.AddField("a18", a18);
                node.AddField("a19", a19);
                node.AddField("a20", a20);
                node.AddField("a21", a21);
                node.AddField("a22", a22);
                node.AddField("a23", a23);
                node.AddField("a24", a24);
                node.AddField("a25", a25);

                return node.ToString();
            }
        }
    }

    /// <summary>
    /// A revive cost entry. The ints a1 and a2 are read directly, a3 is optional, and r and ab must
    /// parse.
    /// </summary>
    public struct ReviveTroop:BaseData
    {
        public int        a1;
        public int        a2;
        public int        a3;
        public Requirements r;
        public ReviveTroopBuffOrigin ab;

        public bool TryParse(JSONObject json)
        {
            if (json != null && json.IsTable())
            {
                a1 = json["a1"].AsInt();
                a2 = json["a2"].AsInt();
                // Without this guard an absent a3 would go through AsInt. With it, a3 is left
                // unchanged, which is zero on a fresh struct.
                if(json.HasField("a3"))
                {
                    a3 = json["a3"].AsInt();
                }
                
                if (!BaseDataUtil.TryParse(json["r"], out r))
                {
                    return false;
                }
                if (!BaseDataUtil.TryParse(json["ab"], out ab))
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Writes a3 even when the input lacked it, so it comes back as zero.
        /// </summary>
        public override string ToString()
        {
            JSONObject node = new JSONObject(JSONObject.Type.OBJECT);
            node.AddField("a1", a1);
            node.AddField("a2", a2);
            node.AddField("a3", a3);
            node.AddField("r", BaseDataUtil.ToJson(r));
            node.AddField("ab", BaseDataUtil.ToJson(ab));
            return node.ToString();
        }
    }

    /// <summary>
    /// A fort entry with the same a, r and ab layout as Troop. The parse order a, r, ab stops at
    /// the first failure.
    /// </summary>
    public struct Fort : BaseData
    {
        public Attribute a;
        public Requirements r;
        public TroopBuffOrigin ab;
        public bool TryParse(JSONObject json)
        {
            if (json != null && json.IsTable())
            {
                if (!BaseDataUtil.TryParse(json["a"], out a))
                {
                    return false;
                }
                if (!BaseDataUtil.TryParse(json["r"], out r))
                {
                    return false;
                }
                if (!BaseDataUtil.TryParse(json["ab"], out ab))
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        public override string ToString()
        {
            JSONObject node = new JSONObject(JSONObject.Type.OBJECT);
            node.AddField("a", BaseDataUtil.ToJson(a));
            node.AddField("r", BaseDataUtil.ToJson(r));
            node.AddField("ab", BaseDataUtil.ToJson(ab));
            return node.ToString();
        }

        /// <summary>
        /// Fort attributes from keys a0 to a11, a16 to a21 and a23. a10 and a11 are int lists and
        /// a17 is a float.
        /// </summary>
        public struct Attribute : BaseData
        {
            public int a0;
            public int a1;
            public int a2;
            public int a3;
            public int a4;
            public int a5;
            public int a6;
            public int a7;
            public int a8;
            public int a9;
            public List<int> a10;
            public List<int> a11;
            public int a16;
            public float a17;
            public int a18;
            public int a19;
            public int a20;
            public int a21;
            public int a23;
            public bool TryParse(JSONObject json)
            {
                if (json != null && json.IsTable())
                {
                    a0 = json["a0"].AsInt();
                    a1 = json["a1"].AsInt();
                    a2 = json["a2"].AsInt();
                    a3 = json["a3"].AsInt();
                    a4 = json["a4"].AsInt();
                    a5 = json["a5"].AsInt();
                    a6 = json["a6"].AsInt();
                    a7 = json["a7"].AsInt();
                    a8 = json["a8"].AsInt();
                    a9 = json["a9"].AsInt();
                    if (!BaseDataUtil.TryParse(json["a10"], out a10))
                    {
                        return false;
                    }
                    if (!BaseDataUtil.TryParse(json["a11"], out a11))
                    {
                        return false;
                    }
                    a16 = json["a16"].AsInt();
                    a17 = json["a17"].AsFloat();
                    a18 = json["a18"].AsInt();
                    a19 = json["a19"].AsInt();
                    a20 = json["a20"].AsInt();
                    a21 = json["a21"].AsInt();
                    a23 = json["a23"].AsInt();

                    return true;
                }
                return false;
            }

            public override string ToString()
            {
                JSONObject node = new JSONObject(JSONObject.Type.OBJECT);
                node.AddField("a0", a0);
                node.AddField("a1", a1);
                node.AddField("a2", a2);
                node.AddField("a3", a3);
                node.AddField("a4", a4);
                node.AddField("a5", a5);
                node.AddField("a6", a6);
                node.AddField("a7", a7);
                node.AddField("a8", a8);
                node.AddField("a9", a9);
                node.AddField("a10", BaseDataUtil.ToJson(a10));
                node.AddField("a11", BaseDataUtil.ToJson(a11));
                node.AddField("a16", a16);
                node.AddField("a17", a17);
                node.AddField("a18", a18);
                node.AddField("a19", a19);
                node.AddField("a20", a20);
                node.AddField("a21", a21);
                node.AddField("a23", a23);

                return node.ToString();
            }
        }
    }

    /// <summary>
    /// A monster core entry with a (an int list) and r (Requirements). Both must parse.
    /// </summary>
    public struct MonsterCore : BaseData
    {
	    public List<int> a;
		public Requirements r;
        public bool TryParse(JSONObject json)
        {
            if (json != null && json.IsTable())
            {
                if (!BaseDataUtil.TryParse(json["a"], out a))
                {
                    return false;
                }
                if (!BaseDataUtil.TryParse(json["r"], out r))
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        public override string ToString()
        {
            JSONObject node = new JSONObject(JSONObject.Type.OBJECT);
            node.AddField("a", BaseDataUtil.ToJson(a));
            node.AddField("r", BaseDataUtil.ToJson(r));
            return node.ToString();
        }
    }

    /// <summary>
    /// A skill entry with a (two ints), r (Requirements) and b (a BuffDict list). The parse order
    /// is a, r, b.
    /// </summary>
    public struct Skill : BaseData
    {
        public Attribute a;
        public Requirements r;
        public Bonus b;
        public bool TryParse(JSONObject json)
        {
            if (json != null && json.IsTable())
            {
                if (!BaseDataUtil.TryParse(json["a"], out a))
                {
                    return false;
                }
                if (!BaseDataUtil.TryParse(json["r"], out r))
                {
                    return false;
                }
                if (!BaseDataUtil.TryParse(json["b"], out b))
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        public override string ToString()
        {
            JSONObject node = new JSONObject(JSONObject.Type.OBJECT);
            node.AddField("a", BaseDataUtil.ToJson(a));
            node.AddField("r", BaseDataUtil.ToJson(r));
            node.AddField("b", BaseDataUtil.ToJson(b));
            return node.ToString();
        }

        /// <summary>
        /// Two ints from keys a0 and a1. Once the input is an object, nothing here can fail.
        /// </summary>
        public struct Attribute : BaseData
        {
            public int a0;
            public int a1;
            public bool TryParse(JSONObject json)
            {
                if (json != null && json.IsTable())
                {
                    a0 = json["a0"].AsInt();
                    a1 = json["a1"].AsInt();
                    return true;
                }
                return false;
            }

            public override string ToString()
            {
                JSONObject node = new JSONObject(JSONObject.Type.OBJECT);
                node.AddField("a0", a0);
                node.AddField("a1", a1);
                return node.ToString();
            }
        }

        /// <summary>
        /// Holds b0, a list of BuffDict objects, which is the only part of a skill bonus.
        /// </summary>
        public struct Bonus : BaseData
        {
            public List<BuffDict> b0;
            public bool TryParse(JSONObject json)
            {
                if (json != null && json.IsTable())
                {
                    if (!BaseDataUtil.TryParse(json["b0"], out b0))
                    {
                        return false;
                    }
                    return true;
                }
                return false;
            }

            public override string ToString()
            {
                JSONObject node = new JSONObject(JSONObject.Type.OBJECT);
                node.AddField("b0", BaseDataUtil.ToJson(b0));
                return node.ToString();
            }
        }
    }

    /// <summary>
    /// Holds one int read from key a.
    /// </summary>
    public struct ShowSkill : BaseData
    {
        public int  a;
        public bool TryParse(JSONObject json)
        {
            if (json != null && json.IsTable())
            {
                a = json["a"].AsInt();
                return true;
            }
            return false;
        }

        public override string ToString()
        {
            JSONObject node = new JSONObject(JSONObject.Type.OBJECT);
            node.AddField("a", a);
            return node.ToString();
        }
    }

    /// <summary>
    /// Buff function info. a0 is an int list and the only part that can fail. a1 to a11 are ints
    /// read after it.
    /// </summary>
    public struct BuffFuncInfo : BaseData
    {
        public List<int> a0;
        public int a1;
        public int a2;
        public int a3;
        public int a4;
        public int a5;
        public int a6;
        public int a7;
        public int a8;
        public int a9;
        public int a10;
        public int a11;

        public bool TryParse(JSONObject json)
        {
            if (json != null && json.IsTable())
            {
                if (!BaseDataUtil.TryParse(json["a0"], out a0))
                {
                    return false;
                }
                a1 = json["a1"].AsInt();
                a2 = json["a2"].AsInt();
                a3 = json["a3"].AsInt();
                a4 = json["a4"].AsInt();
                a5 = json["a5"].AsInt();
                a6 = json["a6"].AsInt();
                a7 = json["a7"].AsInt();
                a8 = json["a8"].AsInt();
                a9 = json["a9"].AsInt();
                a10 = json["a10"].AsInt();
                a11 = json["a11"].AsInt();
                return true;
            }
            return false;
        }

        public override string ToString()
        {
            JSONObject node = new JSONObject(JSONObject.Type.OBJECT);
            node.AddField("a0", BaseDataUtil.ToJson(a0));
            node.AddField("a1", a1);
            node.AddField("a2", a2);
            node.AddField("a3", a3);
            node.AddField("a4", a4);
            node.AddField("a5", a5);
            node.AddField("a6", a6);
            node.AddField("a7", a7);
            node.AddField("a8", a8);
            node.AddField("a9", a9);
            node.AddField("a10", a10);
            node.AddField("a11", a11);

            return node.ToString();
        }
    }

    /// <summary>
    /// A buff type row as a two-element array, with the id at index 0 and the order at index 1.
    /// </summary>
    public struct BuffType : BaseData
    {
        public int id;
        public int order;
        public bool TryParse(JSONObject json)
        {
            if (json != null && json.IsArray())
            {
                id = json[0].AsInt();
                order = json[1].AsInt();
                return true;
            }
            return false;
        }

        public override string ToString()
        {
            JSONObject node = new JSONObject(JSONObject.Type.ARRAY);
            node.AddField(id);
            node.AddField(order);
            return node.ToString();
        }
    }

    /// <summary>
    /// A gem mine row read by position from an array.
    /// </summary>
    public struct GemMineBrief : BaseData
    {
        public int t;
        public int r;  //矿在地图上的range半径
        public int g1;
        public int g2;
        public int r2; //矿在地球上展示时间

        public bool TryParse(JSONObject json)
        {
            if (json != null && json.IsArray())
            {
                t  = json[0].AsInt();
                r  = json[1].AsInt();
                g1 = json[2].AsInt();
                g2 = json[3].AsInt();
                // Positions 0 to 3 fill t, r, g1 and g2, position 5 fills r2, and position 4 is
                // not read.
                r2 = json[5].AsInt();
                return true;
            }
            return false;
        }


        public override string ToString()
        {
            JSONObject node = new JSONObject(JSONObject.Type.ARRAY);
            node.AddField(t);
            node.AddField(r);
            node.AddField(g1);
            node.AddField(g2);
            node.AddField(r2);
            return node.ToString();
        }
    }

    /// <summary>
    /// An array of gem mine rows, each an array parsed into GemMineBrief.
    /// </summary>
    public struct GemMine : BaseData
    {
        public List<GemMineBrief> list;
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
            return BaseDataUtil.ToJson(list).ToString();
        }
    }

    /// <summary>
    /// An item definition from keys a0 to a24, with no fields for a16, a21 or a23. a13 is a Buff
    /// array, a14 and a17 are Reward lists, and a18 is a Rely list.
    /// </summary>
    public struct Item : BaseData
    {
        public int a0;
        public int a1;
        public int a2;
        public int a3;
        public int a4;
        public int a5;
        public int a6;
        public int a7;
        public int a8;
        public int a9; 
        public int a10; 
        public int a11; 
        public int a12; 
        public Buff a13; 
        public List<Reward> a14; 
        public int a15; 
        public List<Reward> a17; 
        public List<Rely> a18; 
        public int a19;
        public int a20; 
        public int a22;
        public int a24;

        public bool TryParse(JSONObject json)
        {
            if (json != null && json.IsTable())
            {
                a0 = json["a0"].AsInt();
                a1 = json["a1"].AsInt();
                a2 = json["a2"].AsInt();
                a3 = json["a3"].AsInt();
                a4 = json["a4"].AsInt();
                a5 = json["a5"].AsInt();
                a6 = json["a6"].AsInt();
                a7 = json["a7"].AsInt();
                a8 = json["a8"].AsInt();
                a9 = json["a9"].AsInt();
                a10 = json["a10"].AsInt();
                a11 = json["a11"].AsInt();
                a12 = json["a12"].AsInt();
                // The nested keys a13, a14, a17 and a18 are checked in that order, and the first
                // failure stops the parse. The ints before each have already been stored.
                if (!BaseDataUtil.TryParse(json["a13"], out a13))
                {
                    return false;
                }            
                if (!BaseDataUtil.TryParse(json["a14"], out a14))
                {
                    return false;
                }
                a15 = json["a15"].AsInt();
                if (!BaseDataUtil.TryParse(json["a17"], out a17))
                {
                    return false;
                }
                if (!BaseDataUtil.TryParse(json["a18"], out a18))
                {
                    return false;
                }
                a19 = json["a19"].AsInt();
                a20 = json["a20"].AsInt();
                // a22 and a24 are optional and are read only when present. Absent keys leave them
                // at zero on a fresh struct.
                if (json.HasField("a22"))
                {
                    a22 = json["a22"].AsInt();
                }
                if (json.HasField("a24"))
                {
                    a24 = json["a24"].AsInt();
                }
                return true;
            }
            return false;
        }

        public override string ToString()
        {
            JSONObject node = new JSONObject(JSONObject.Type.OBJECT);
            node.AddField("a0", a0);
            node.AddField("a1", a1);
            node.AddField("a2", a2);
            node.AddField("a3", a3);
            node.AddField("a4", a4);
            node.AddField("a5", a5);
            node.AddField("a6", a6);
            node.AddField("a7", a7);
            node.AddField("a8", a8);
            node.AddField("a9", a9);
            node.AddField("a10", a10);
            node.AddField("a11", a11);
            node.AddField("a12", a12);
            node.AddField("a13", BaseDataUtil.ToJson(a13));
            node.AddField("a14", BaseDataUtil.ToJson(a14));
            node.AddField("a15", a15);
            node.AddField("a17", BaseDataUtil.ToJson(a17));
            node.AddField("a18", BaseDataUtil.ToJson(a18));
            node.AddField("a19", a19);
            node.AddField("a20", a20);
            // a22 and a24 are written even when the input lacked them.
            node.AddField("a22", a22);
            node.AddField("a24", a24);
            return node.ToString();
        }

        /// <summary>
        /// One dependency entry stored as an int array.
        /// </summary>
        public struct Rely : BaseData
        {
            public List<int>    list;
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
                return BaseDataUtil.ToJson(list).ToString();
            }
        }
    }

    /// <summary>
    /// A chest entry with int a0, a Reward list a1, int a2 and an int list a3. Only the two lists
    /// can fail.
    /// </summary>
    public struct Chest : BaseData
    {
        public int               a0;
        public List<Reward>      a1;
        public int               a2;
        public List<int>         a3;

        public bool TryParse(JSONObject json)
        {
            if (json != null && json.IsTable())
            {
                a0 = json["a0"].AsInt();
                if (!BaseDataUtil.TryParse(json["a1"], out a1))
                {
                    return false;
                }             
                a2 = json["a2"].AsInt();
                if (!BaseDataUtil.TryParse(json["a3"], out a3))
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        public override string ToString()
        {
            JSONObject node = new JSONObject(JSONObject.Type.OBJECT);
            node.AddField("a0", a0);
            node.AddField("a1", BaseDataUtil.ToJson(a1));
            node.AddField("a2", a2);
            node.AddField("a3", BaseDataUtil.ToJson(a3));
            return node.ToString();
        }
    }

    /// <summary>
    /// A quest with attributes a, condition o and reward r. All three are required.
    /// </summary>
    public struct Quest : BaseData
    {
        public Attribute                a;
        public Condition                o;
        public GetReward                r;
        public bool TryParse(JSONObject json)
        {
            if (json != null && json.IsTable())
            {
                if (!BaseDataUtil.TryParse(json["a"], out a))
                {
                    return false;
                }
                if (!BaseDataUtil.TryParse(json["o"], out o))
                {
                    return false;
                }
                if (!BaseDataUtil.TryParse(json["r"], out r))
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        public override string ToString()
        {
            JSONObject node = new JSONObject(JSONObject.Type.OBJECT);
            node.AddField("a", BaseDataUtil.ToJson(a));
            node.AddField("o", BaseDataUtil.ToJson(o));
            node.AddField("r", BaseDataUtil.ToJson(r));
            return node.ToString();
        }

        /// <summary>
        /// Quest attributes. a0 to a3 are ints and a4 and a5 are strings read with AsString.
        /// </summary>
        public struct Attribute : BaseData
        {
            public int               a0;
		    public int               a1;

		    public int               a2;
		    public int               a3;
		    public string            a4;
		    public string            a5;
            public bool TryParse(JSONObject json)
            {
                if (json != null && json.IsTable())
                {
                    a0 = json["a0"].AsInt();
                    a1 = json["a1"].AsInt();
                    a2 = json["a2"].AsInt();
                    a3 = json["a3"].AsInt();
                    a4 = json["a4"].AsString();
                    a5 = json["a5"].AsString();            
                    return true;
                }
                return false;
            }

            public override string ToString()
            {
                JSONObject node = new JSONObject(JSONObject.Type.OBJECT);
                node.AddField("a0", a0);
                node.AddField("a1", a1);
                node.AddField("a2", a2);
                node.AddField("a3", a3);
                node.AddField("a4", a4);
                node.AddField("a5", a5);
                return node.ToString();
            }
        }

        /// <summary>
        /// Three ints from keys a0 to a2. Once the input is an object, none of these can fail.
        /// </summary>
        public struct Condition : BaseData
        {
            public int               a0;
            public int               a1;
            public int               a2;
            public bool TryParse(JSONObject json)
            {
                if (json != null && json.IsTable())
                {
                    a0 = json["a0"].AsInt();
                    a1 = json["a1"].AsInt();
                    a2 = json["a2"].AsInt();            
                    return true;
                }
                return false;
            }

            public override string ToString()
            {
                JSONObject node = new JSONObject(JSONObject.Type.OBJECT);
                node.AddField("a0", a0);
                node.AddField("a1", a1);
                node.AddField("a2", a2);
                return node.ToString();
            }
        }

        /// <summary>
        /// Quest reward with int a0 and a RewardList a1, which is an array of reward arrays.
        /// </summary>
        public struct GetReward : BaseData
        {
            public int                  a0;
            public RewardList           a1;
            public bool TryParse(JSONObject json)
            {
                if (json != null && json.IsTable())
                {
                    a0 = json["a0"].AsInt();
                    if (!BaseDataUtil.TryParse(json["a1"], out a1))
                    {
                        return false;
                    }
                    return true;
                }
                return false;
            }

            public override string ToString()
            {
                JSONObject node = new JSONObject(JSONObject.Type.OBJECT);
                node.AddField("a0", a0);
                node.AddField("a1", BaseDataUtil.ToJson(a1));
                return node.ToString();
            }
        }
    }

    /// <summary>
    /// Init data, parsed from an object holding a Mass under key r.
    /// </summary>
    public struct InitData : BaseData
    {
        public Mass r;
        public bool TryParse(JSONObject json)
        {
            if (json != null && json.IsTable())
            {
                if (!BaseDataUtil.TryParse(json["r"], out r))
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        public override string ToString()
        {
            JSONObject node = new JSONObject(JSONObject.Type.ARRAY);
            node.AddField("r", BaseDataUtil.ToJson(r));
            return node.ToString();
        }

        /// <summary>
        /// Holds a string a1 and an int a5. Neither read has a failure branch.
        /// </summary>
        public struct Mass : BaseData
        {
            public string a1;
            public int a5;

            public bool TryParse(JSONObject json)
            {
                if (json != null && json.IsTable())
                {
                    a1 = json["a1"].AsString();
                    a5 = json["a5"].AsInt();
                    return true;
                }
                return false;
            }

            public override string ToString()
            {
                JSONObject node = new JSONObject(JSONObject.Type.OBJECT);
                node.AddField("a1", a1);
                node.AddField("a5", a5);
                return node.ToString();
            }
        }
    }

    /// <summary>
    /// A task with required a and o, plus g and r, which are parsed only when present.
    /// </summary>
    public struct Task : BaseData
    {
        public Attribute a;
        public List<Condition> o;
        public List<Guide> g;
        public GetReward r;

        public bool TryParse(JSONObject json)
        {
            if (json != null && json.IsTable())
            {
                if (!BaseDataUtil.TryParse(json["a"], out a))
                {
                    return false;
                }
                if (!BaseDataUtil.TryParse(json["o"], out o))
                {
                    return false;
                }
                // Absent g or r leaves that field unchanged: a null list for g, or a default
                // GetReward for r on a fresh struct.
                if (json.HasField("g")&&!BaseDataUtil.TryParse(json["g"], out g))
                {
                    return false;
                }
                if (json.HasField("r") && !BaseDataUtil.TryParse(json["r"], out r))
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        public override string ToString()
        {
            JSONObject node = new JSONObject(JSONObject.Type.OBJECT);
            node.AddField("a", BaseDataUtil.ToJson(a));
            node.AddField("o", BaseDataUtil.ToJson(o));         
            node.AddField("g", BaseDataUtil.ToJson(g));         
            node.AddField("r", BaseDataUtil.ToJson(r));         
            return node.ToString();
        }

        /// <summary>
        /// Task attributes from keys a0 to a12. a1 and a4 are int lists and are the only keys that
        /// can fail.
        /// </summary>
        public struct Attribute : BaseData
        {
            public int       a0;
            public List<int> a1;
            public int       a2;      
            public int       a3;

            public List<int> a4;
            public int       a5; 
            public int       a6;
            public int       a7;
            public int       a8;
            public int       a9;
            public int       a10;
            public int       a11;
            public int       a12;
            public bool TryParse(JSONObject json)
            {
                if (json != null && json.IsTable())
                {
                    a0 = json["a0"].AsInt();
                    if (!BaseDataUtil.TryParse(json["a1"], out a1))
                    {
                        return false;
                    }
                    a2 = json["a2"].AsInt();
                    a3 = json["a3"].AsInt();
                    if (!BaseDataUtil.TryParse(json["a4"], out a4))
                    {
                        return false;
                    }
                    a5 = json["a5"].AsInt();
                    a6 = json["a6"].AsInt();
                    a7 = json["a7"].AsInt();
                    a8 = json["a8"].AsInt();
                    a9 = json["a9"].AsInt();
                    a10 = json["a10"].AsInt();
                    a11 = json["a11"].AsInt();
                    a12 = json["a12"].AsInt();  
                    return true;
                }
                return false;
            }

            public override string ToString()
            {
                JSONObject node = new JSONObject(JSONObject.Type.OBJECT);
                node.AddField("a0", a0);
                node.AddField("a1", BaseDataUtil.ToJson(a1));
                node.AddField("a2", a2);
                node.AddField("a3", a3);
                node.AddField("a4", BaseDataUtil.ToJson(a4));
                node.AddField("a5", a5);
                node.AddField("a6", a6);
                node.AddField("a7", a7);
                node.AddField("a8", a8);
                node.AddField("a9", a9);
                node.AddField("a10", a10);
                node.AddField("a11", a11);
                node.AddField("a12", a12);
                return node.ToString();
            }
        }

        /// <summary>
        /// One task condition held as an int array. o is a list of these.
        /// </summary>
        public struct Condition : BaseData
        {
            public List<int> list;
            public bool TryParse(JSONObject json)
            {
                if (json != null && json.IsArray())
                {
                    if (!BaseDataUtil.TryParse(json, out list))
                    {
                        return false;
                    }                      
                    return true;                    
                }
                return false;
            }

            public override string ToString()
            {
                return BaseDataUtil.ToJson(list).ToString();
            }
        }


        /// <summary>
        /// A guide step read by position: an int list at 0, an int at 1 and a string list at 2.
        /// </summary>
        public struct Guide : BaseData
        {
            public List<int>         a0;
            public int               a1; 
            public List<string>      a2; 
            public bool TryParse(JSONObject json)
            {
                if (json != null && json.IsArray())
                {
                    if (!BaseDataUtil.TryParse(json[0], out a0))
                    {
                        return false;
                    }
                    a1 = json[1].AsInt();
                    if (!BaseDataUtil.TryParse(json[2], out a2))
                    {
                        return false;
                    }
                    return true;
                }
                return false;
            }

            public override string ToString()
            {
                JSONObject node = new JSONObject(JSONObject.Type.ARRAY);
                node.AddField(BaseDataUtil.ToJson(a0));
                node.AddField(a1);
                node.AddField(BaseDataUtil.ToJson(a2));
                return node.ToString();
            }
        }

        /// <summary>
        /// Task reward with ints a0 and a2 and Reward lists a1 and a3. Both lists are required.
        /// </summary>
        public struct GetReward : BaseData
        {
            public int               a0;
            public List<Reward>      a1;
            public int               a2; 
            public List<Reward>      a3;

            public bool TryParse(JSONObject json)
            {
                if (json != null && json.IsTable())
                {
                    a0 = json["a0"].AsInt();
                    if (!BaseDataUtil.TryParse(json["a1"], out a1))
                    {
                        return false;
                    }
                    a2 = json["a2"].AsInt();
                    if (!BaseDataUtil.TryParse(json["a3"], out a3))
                    {
                        return false;
                    }
                    return true;
                }
                return false;
            }

            public override string ToString()
            {
                JSONObject node = new JSONObject(JSONObject.Type.OBJECT);
                node.AddField("a0", a0);
                node.AddField("a1", BaseDataUtil.ToJson(a1));
                node.AddField("a2", a2);
                node.AddField("a3", BaseDataUtil.ToJson(a3));
                return node.ToString();
            }
        }
    }

    /// <summary>
    /// One castle level row holding only age. Because game_castle_lv is a list, the level is the
    /// row's position.
    /// </summary>
    public struct CastleLevel:BaseData
    {
        public int age;
        public bool TryParse(JSONObject json)
        {
            if (json != null && json.IsTable())
            {
                age = json["age"].AsInt();
                return true;
            }
            return false;
        }

        public override string ToString()
        {
            JSONObject node = new JSONObject(JSONObject.Type.OBJECT);
            node.AddField("age", age);
            return node.ToString();
        }
    }

    /// <summary>
    /// One combo as an int array. The three combo tables share this type.
    /// </summary>
    public struct DragonCombo : BaseData
    {
        public List<int> list;

        public bool TryParse(JSONObject json)
        {
            if (json != null && json.IsArray())
            {
                if (!BaseDataUtil.TryParse(json, out list))
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        public override string ToString()
        {
            return BaseDataUtil.ToJson(list).ToString();
        }
    }

    /// <summary>
    /// A title with type, time, effect, a buff map and a sort order. The sort order is read from
    /// and written to the key display_order, not order.
    /// </summary>
    public struct Title : BaseData
    {
        public int type;
        public int time;
        public int order;
        public int effect;
        public Dictionary<int, Buff> buff;

        public bool TryParse(JSONObject json)
        {
            if (json != null && json.IsTable())
            {
                type = json["type"].AsInt();
                time = json["time"].AsInt();
                order = json["display_order"].AsInt();
                effect = json["effect"].AsInt();

                // buff maps int ids to Buff arrays and is the only key whose failure rejects the
                // title.
                if (!BaseDataUtil.TryParse(json["buff"], out buff))
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        public override string ToString()
        {
            JSONObject node = new JSONObject(JSONObject.Type.OBJECT);
            node.AddField("type", type);
            node.AddField("time", time);
            node.AddField("display_order", order);
            node.AddField("effect", effect);
            node.AddField("buff", BaseDataUtil.ToJson(buff));
            return node.ToString();
        }
    }

    /// <summary>
    /// A kingdom title, parsed and written exactly like Title, including the display_order key.
    /// </summary>
    public struct KingdomTitle : BaseData
    {
        public int type;
        public int time;
        public int order;
        public int effect;
        public Dictionary<int, Buff> buff;

        public bool TryParse(JSONObject json)
        {
            if (json != null && json.IsTable())
            {
                type = json["type"].AsInt();
                time = json["time"].AsInt();
                order = json["display_order"].AsInt();
                effect = json["effect"].AsInt();
                if (!BaseDataUtil.TryParse(json["buff"], out buff))
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        public override string ToString()
        {
            JSONObject node = new JSONObject(JSONObject.Type.OBJECT);
            node.AddField("type", type);
            node.AddField("time", time);
            node.AddField("display_order", order);
            node.AddField("effect", effect);
            node.AddField("buff", BaseDataUtil.ToJson(buff));
            return node.ToString();
        }
    }

    /// <summary>
    /// Rally war timing, held as an int array under key a0.
    /// </summary>
    public struct RallyWarTime : BaseData
    {
        public Time a0;

        public bool TryParse(JSONObject json)
        {
            if (json != null && json.IsTable())
            {
                if (!BaseDataUtil.TryParse(json["a0"], out a0))
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        public override string ToString()
        {
            JSONObject node = new JSONObject(JSONObject.Type.OBJECT);
            node.AddField("a0", BaseDataUtil.ToJson(a0));
            return node.ToString();
        }

        /// <summary>
        /// The a0 value as a plain int list. Input that is not an array fails.
        /// </summary>
        public struct Time : BaseData
        {
            public List<int> list;

            public bool TryParse(JSONObject json)
            {
                if (json != null && json.IsArray())
                {
                    if (!BaseDataUtil.TryParse(json, out list))
                    {
                        return false;
                    }
                    return true;
                }
                return false;
            }

            public override string ToString()
            {
                return BaseDataUtil.ToJson(list).ToString();
            }
        }
    }

    /// <summary>
    /// Equipment unlock data held as an array of Reward arrays.
    /// </summary>
    public struct EquipOpen : BaseData
    {
        public List<Reward> list;

        public bool TryParse(JSONObject json)
        {
            if (json != null && json.IsArray())
            {
                if (!BaseDataUtil.TryParse(json, out list))
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        public override string ToString()
        {
            return BaseDataUtil.ToJson(list).ToString();
        }
    }

    /// <summary>
    /// A more-interface entry with string p and ints u, d and c. None of these reads has a failure
    /// branch.
    /// </summary>
    public struct MoreInterface : BaseData
    {
        public string p;
        public int u;
        public int d;
        public int c;

        public bool TryParse(JSONObject json)
        {
            if (json != null && json.IsTable())
            {
                p = json["p"].AsString();
                u = json["u"].AsInt();
                d = json["d"].AsInt();
                c = json["c"].AsInt();

                return true;
            }
            return false;
        }

        public override string ToString()
        {
            JSONObject node = new JSONObject(JSONObject.Type.OBJECT);
            node.AddField("p", p);
            node.AddField("u", u);
            node.AddField("d", d);
            node.AddField("c", c);
            return node.ToString();
        }
    }

    /// <summary>
    /// A basic range row held as an int array.
    /// </summary>
    public struct BasicRange : BaseData
    {
        public List<int> list;
        public bool TryParse(JSONObject json)
        {
            if (json != null && json.IsArray())
            {
                if (!BaseDataUtil.TryParse(json, out list))
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        public override string ToString()
        {
            return BaseDataUtil.ToJson(list).ToString();
        }
    }

    /// <summary>
    /// Two optional Reward lists, r0 and r1, each parsed only when its key exists. An empty object
    /// succeeds with both lists unchanged.
    /// </summary>
    public struct FuncOpen : BaseData
    {
        public List<Reward> r0;
        public List<Reward> r1;

        public bool TryParse(JSONObject json)
        {
            if (json != null && json.IsTable())
            {
                if (json.HasField("r0")&&!BaseDataUtil.TryParse(json["r0"], out r0))
                {
                    return false;
                }
                if (json.HasField("r1") && !BaseDataUtil.TryParse(json["r1"], out r1))
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        public override string ToString()
        {
            JSONObject node = new JSONObject(JSONObject.Type.OBJECT);
            node.AddField("r0", BaseDataUtil.ToJson(r0));
            node.AddField("r1", BaseDataUtil.ToJson(r1));
            return node.ToString();
        }
    }

    /// <summary>
    /// Throne tax settings. a maps int to int, and default_tax comes from the JSON key "default",
    /// which is a reserved word in C# and so cannot be the field name.
    /// </summary>
    public struct ThroneTax : BaseData
    {
        public Dictionary<int, int> a;
        public int default_tax;

        public bool TryParse(JSONObject json)
        {
            if (json != null && json.IsTable())
            {
                // The map must parse before default_tax is read. A bad a returns false without
                // reading "default".
                if (!BaseDataUtil.TryParse(json["a"], out a))
                {
                    return false;
                }
                default_tax = json["default"].AsInt();
                return true;
            }
            return false;
        }

        public override string ToString()
        {
            JSONObject node = new JSONObject(JSONObject.Type.OBJECT);
            node.AddField("a", BaseDataUtil.ToJson(a));
            node.AddField("default", default_tax);
            return node.ToString();
        }
    }

    /// <summary>
    /// Guardian data holding one int-to-Buff map under key b.
    /// </summary>
    public struct Guardian : BaseData
    {
        public Dictionary<int, Buff> b;

        public bool TryParse(JSONObject json)
        {
            if (json != null && json.IsTable())
            {
                if (!BaseDataUtil.TryParse(json["b"], out b))
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        public override string ToString()
        {
            JSONObject node = new JSONObject(JSONObject.Type.OBJECT);
            node.AddField("b", BaseDataUtil.ToJson(b));
            return node.ToString();
        }
    }

    public struct Event : BaseData
    {
        public List<int> idlist;
        public int point;
        public int type;

        /// <summary>
        /// type 0:其他 
        /// type 1枪手小镇 
        /// type 2兽人小镇 
        /// type 3抵抗军小镇 
        /// type 4传送门小镇
        /// </summary>
        public bool TryParse(JSONObject json)
        {
            // idlist is required, and point and type are read only after it parses.
            if (json != null && json.IsTable())
            {
                if (!BaseDataUtil.TryParse(json["idlist"], out idlist))
                {
                    return false;
                }
                point = json["point"].AsInt();
                type = json["type"].AsInt();
                return true;
            }
            return false;
        }

        public override string ToString()
        {
            JSONObject node = new JSONObject(JSONObject.Type.OBJECT);
            node.AddField("idlist", BaseDataUtil.ToJson(idlist));
            node.AddField("point", point);
            node.AddField("type", type);
            return node.ToString();
        }
    }

    /// <summary>
    /// A castle skin entry read from short keys. b fills buff_dict, a0 fills skin_id, a1 fills
    /// last_time (a long), a2 fills version, and p fills iap_id.
    /// </summary>
    public struct CastleSkinItem : BaseData
    {
        public int      skin_id;
        public long     last_time;
        public int      version;
        public BuffDict buff_dict;
        public int       iap_id;
        public bool TryParse(JSONObject json)
        {
            if (json != null && json.IsTable())
            {
                // The buff map is parsed first, so a bad b returns before any scalar field is set.
                if (!BaseDataUtil.TryParse(json["b"], out buff_dict))
                {
                    return false;
                }
                skin_id   = json["a0"].AsInt();
                last_time = json["a1"].AsLong();
                version   = json["a2"].AsInt();
                iap_id    = json["p"].AsInt();
                return true;
            }
            return false;
        }
        public override string ToString()
        {
            JSONObject node = new JSONObject(JSONObject.Type.OBJECT);

            node.AddField("b", BaseDataUtil.ToJson(buff_dict));
            node.AddField("a0", skin_id);
            node.AddField("a1", last_time);
            node.AddField("a2", version);
            node.AddField("p" , iap_id );
            return node.ToString();
        }
    }

    /// <summary>
    /// A dragon skin entry with the same key mapping as CastleSkinItem, except that p is optional.
    /// </summary>
    public struct DragonSkinItem : BaseData
    {
        public int      skin_id;
        public long     last_time;
        public int      version;
        public int      iap_id;

        public BuffDict buff_dict;
        public bool TryParse(JSONObject json)
        {
            if (json != null && json.IsTable())
            {
                if (!BaseDataUtil.TryParse(json["b"], out buff_dict))
                {
                    return false;
                }
                skin_id   = json["a0"].AsInt();
                last_time = json["a1"].AsLong();
                version   = json["a2"].AsInt();
                // iap_id is set only when p exists, and stays zero on a fresh struct when p is
                // absent.
                if (json.HasField("p"))
                {
                    iap_id = json["p"].AsInt();
                }
                return true;
            }
            return false;
        }
        public override string ToString()
        {
            JSONObject node = new JSONObject(JSONObject.Type.OBJECT);

            node.AddField("b", BaseDataUtil.ToJson(buff_dict));
            node.AddField("a0", skin_id);
            node.AddField("a1", last_time);
            node.AddField("a2", version);
            node.AddField("p" , iap_id  );
            return node.ToString();
        }
    }

    /// <summary>
    /// An achievement row read by position from a nine-element array. Positions 0 to 5 are ints, 6
    /// is a long list, 7 is an int list and 8 is a list of RewardList.
    /// </summary>
    public struct Achievement : BaseData
    {
        public int              display_order   ;
        public int              star            ;
        public int              op_type         ;
        public int              goal_type       ;
        public int              goal_id         ;
        public int              goal_value      ;
        public List<long>       goal_list       ;
        public List<int>        star_list       ;
        public List<RewardList> star_reward_list;

        public bool TryParse(JSONObject json)
        {
            if (json != null && json.IsArray())
            {
                display_order = json[0].AsInt();
                star          = json[1].AsInt();
                op_type       = json[2].AsInt();
                goal_type     = json[3].AsInt();
                goal_id       = json[4].AsInt();
                goal_value    = json[5].AsInt();

                // The three list positions are checked in order after all six scalars have been
                // stored, and the first failure stops the parse.
                if (!BaseDataUtil.TryParse(json[6], out goal_list))
                {
                    return false;
                }

                if (!BaseDataUtil.TryParse(json[7], out star_list))
                {
                    return false;
                }

                if (!BaseDataUtil.TryParse(json[8], out star_reward_list))
                {
                    return false;
                }

                return true;
            }
            return false;
        }

        /// <summary>
        /// Rebuilds the same nine positions in the same order as TryParse reads them.
        /// </summary>
        public override string ToString()
        {
            JSONObject node = new JSONObject(JSONObject.Type.ARRAY);
            node.AddField(display_order);
            node.AddField(star);
            node.AddField(op_type);
            node.AddField(goal_type);
            node.AddField(goal_id);
            node.AddField(goal_value);
            node.AddField(BaseDataUtil.ToJson(goal_list));
            node.AddField(BaseDataUtil.ToJson(star_list));
            node.AddField(BaseDataUtil.ToJson(star_reward_list));
            return node.ToString();
        }
    }

    /// <summary>
    /// A mystery gift window with begin and end times in longs, plus three UI strings taken from a
    /// nested ui_conf object.
    /// </summary>
    public struct MysteryGift : BaseData
    {
        /// <summary>
        /// A shared static array with three entries, the same count as m_ui_cfg. TryParse does not
        /// read it.
        /// </summary>
        public static string[]                      DefaultRes = new string[3] { "ui-mystery gift-box", "1000-80", "1000-123" };
        public long                                 m_begin_time;
        public long                                 m_end_time;
        public string[]                              m_ui_cfg;
        public bool TryParse(JSONObject json)
        {
            if (json != null && json.IsTable())
            {
                m_begin_time = json["begin_time"].AsLong();
                m_end_time = json["end_time"].AsLong();
                JSONObject json_ui_cfg = json["ui_conf"];
                // A fresh three-slot array is made on every parse. When ui_conf is missing or not
                // an object, all three slots stay null.
                m_ui_cfg = new string[3];
                if (json_ui_cfg != null && json_ui_cfg.IsTable())
                {
                    // Slot order is fixed: ani goes to index 0, close to 1 and open to 2.
                    m_ui_cfg[0] = json_ui_cfg["ani"].AsString();
                    m_ui_cfg[1] = json_ui_cfg["close"].AsString();
                    m_ui_cfg[2] = json_ui_cfg["open"].AsString();
                }

                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Trading settings read from short keys. a1 is the tradeable type list, a2 to a5 are ints, and
    /// r is a single Reward.
    /// </summary>
    public struct TradingPit : BaseData
    {
        public List<int>  can_trade_type_list;
        public int        service_fee        ;
        public int        max_sell_num       ;
        public int        transaction_rate   ;
        public int        valid_period       ;
        public Reward     req                ;
        public bool TryParse(JSONObject json)
        {
            if (json != null && json.IsTable())
            {
                // The type list and the Reward under r are the only keys that can fail. The four
                // ints between them are stored before r is tried.
                if (!BaseDataUtil.TryParse(json["a1"], out can_trade_type_list))
                {
                    return false;
                }
				service_fee      = json["a2"].AsInt();
				max_sell_num     = json["a3"].AsInt();
				transaction_rate = json["a4"].AsInt();
				valid_period     = json["a5"].AsInt(); 
                if (!BaseDataUtil.TryParse(json["r"], out req))
                {
                    return false;
                }
                return true;
            }
            return false;
        }
        public override string ToString()
        {
            JSONObject node = new JSONObject(JSONObject.Type.OBJECT);
            node.AddField("a1"             , BaseDataUtil.ToJson(can_trade_type_list));
            node.AddField("a2"             , service_fee);
            node.AddField("a3"             , max_sell_num);
            node.AddField("a4"             , transaction_rate);
            node.AddField("a5"             , valid_period);
            node.AddField("r"              , BaseDataUtil.ToJson(req));
            return node.ToString();
        }
    }

    /// <summary>
    /// A server event entry with pos, event_type, theme (a string) and show_flag, which is read
    /// from the key show.
    /// </summary>
    public struct EventSvr : BaseData
    {
        public  int     pos         ;
        public  int     event_type  ;
        public  string  theme       ;
        public  int     show_flag   ;
        public  bool TryParse(JSONObject json)
        {
            if (json != null && json.IsTable())
            {
                pos         = json["pos"].AsInt();
                event_type  = json["event_type"].AsInt();
                theme       = json["theme"].AsString();
                show_flag   = json["show"].AsInt();
                return true;
            }
            return false;
        }
        public override string ToString()
        {
            JSONObject node = new JSONObject(JSONObject.Type.OBJECT);
            node.AddField("pos"         , pos);
            node.AddField("event_type"  , event_type);
            node.AddField("theme"       , theme);
            node.AddField("show"        , show_flag);
            return node.ToString();
        }
    }

    public struct Fortress : BaseData
    {
        //r0
        public List<int>                condition ;
        //r
        public Requirements             requirement_list;
        //a
        public List<int>                basic ;
        //b
        public Dictionary<int, BuffList>    buff_dict ;

        /// <summary>
        /// All four parts are required and are parsed in the order r0, r, a, b. A failure leaves
        /// later fields unchanged.
        /// </summary>
        public bool TryParse(JSONObject json)
        {
            if (json != null && json.IsTable())
            {
                if (!BaseDataUtil.TryParse(json["r0"], out condition))
                {
                    return false;
                }                
                if (!BaseDataUtil.TryParse(json["r"], out requirement_list))
                {
                    return false;
                }
                if (!BaseDataUtil.TryParse(json["a"], out basic))
                {
                    return false;
                }
                if (!BaseDataUtil.TryParse(json["b"], out buff_dict))
                {
                    return false;
                }
                return true;
            }
            return false;
        }
        public override string ToString()
        {
            JSONObject node = new JSONObject(JSONObject.Type.OBJECT);
            node.AddField("r0", BaseDataUtil.ToJson(condition));
            node.AddField("r", BaseDataUtil.ToJson(requirement_list));
            node.AddField("a", BaseDataUtil.ToJson(basic));
            node.AddField("b", BaseDataUtil.ToJson(buff_dict));
            return node.ToString();
        }
    }

    /// <summary>
    /// An instant upgrade item with an int list a, a list of target arrays b and requirements r.
    /// All three must parse.
    /// </summary>
    public struct InstantUpgradeItem : BaseData
    {
	    public List<int>                    a;
	    public List<InstantUpgradeTarget>    b;
		public Requirements              r;
        public bool TryParse(JSONObject json)
        {
            if (json != null && json.IsTable())
            {
                if (!BaseDataUtil.TryParse(json["a"], out a))
                {
                    return false;
                }
                if (!BaseDataUtil.TryParse(json["b"], out b))
                {
                    return false;
                }
                if (!BaseDataUtil.TryParse(json["r"], out r))
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        public override string ToString()
        {
            JSONObject node = new JSONObject(JSONObject.Type.OBJECT);
            node.AddField("a", BaseDataUtil.ToJson(a));
            node.AddField("b", BaseDataUtil.ToJson(b));
            node.AddField("r", BaseDataUtil.ToJson(r));
            return node.ToString();
        }
    }

    /// <summary>
    /// One upgrade target, parsed from a plain int array into a.
    /// </summary>
    public struct InstantUpgradeTarget : BaseData
    {
        public List<int> a;
        public bool TryParse(JSONObject json)
        {
            if (json != null && json.IsArray())
            {
                if (!BaseDataUtil.TryParse(json, out a))
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Writes the list wrapped in an object under key a.
        /// </summary>
        public override string ToString()
        {
            JSONObject node = new JSONObject(JSONObject.Type.OBJECT);
            node.AddField("a", BaseDataUtil.ToJson(a));
            return node.ToString();
        }
    }

    /// <summary>
    /// A war zone holding one required int list read from key sid_list.
    /// </summary>
    public struct IronThroneWarZone : BaseData
    {
        public List<int> sid_list;
        public bool TryParse(JSONObject json)
        {
            if (json != null && json.IsTable())
            {
                if (!BaseDataUtil.TryParse(json["sid_list"], out sid_list))
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        public override string ToString()
        {
            JSONObject node = new JSONObject(JSONObject.Type.OBJECT);
            node.AddField("sid_list", BaseDataUtil.ToJson(sid_list));
            return node.ToString();
        }
    }

}
