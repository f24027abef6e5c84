/*
 * Serves the game's static data tables through one shared GameBaseData instance. Most methods pass
 * a table name to InitBaseData and read the matching field of that instance only when the call
 * returns true. Get methods hand back the stored table itself; when loading fails they usually log
 * an error and return a new empty collection. TryGet methods fetch one row, either by key or by
 * zero-based position, and report success through their bool. A few helpers derive values from the
 * tables: a research level sum, a sorted achievement list built once and kept, option values read
 * from a JSON config table, and a mystery-gift resource chosen by server and time window.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class GameData
{
    /// <summary>
    /// This is the one GameBaseData instance behind every method here. The tables handed out are
    /// this instance's own Dictionary and List fields, not copies. A caller that adds or removes
    /// entries therefore changes what every later call sees.
    /// </summary>
    static GameBaseData m_base_data = new GameBaseData();
    public static void Init()
    {
        // Forwards to the instance's own Init. The accessors below do not call this; each goes
        // through InitBaseData with a table name.
        m_base_data.Init();
    }

    /// <summary>
    /// 获取初始数据表数据
    /// </summary>
    public static bool TryGetBasicRangeById(int id, ref GameBaseData.BasicRange range)
    {
        // Most keyed TryGet methods follow this pattern: InitBaseData must succeed before the
        // field is touched. If it fails, range keeps the caller's value and false is returned. If
        // it succeeds, Dictionary.TryGetValue writes range either way, so an absent id overwrites
        // the caller's value with the type's default.
        if (m_base_data.InitBaseData("game_basic_range"))
            return m_base_data.game_basic_range.TryGetValue(id, out range);
        return false;
    }

    /// <summary>
    /// 获取研究数据表数据
    /// </summary>
    public static Dictionary<int, GameBaseData.Research> GetResearchDict()
    {
        // Most Get methods follow this pattern. On success the stored table itself is returned. On
        // failure an error is logged and a fresh empty Dictionary comes back, so callers can
        // iterate without a null check, but anything they add to it is discarded.
        if (m_base_data.InitBaseData("game_research"))
            return m_base_data.game_research;
        Debug.LogError("GetResearchDict Fail!");
        return new Dictionary<int, GameBaseData.Research>();
    }

    public static bool TryGetResearchById(int id, ref GameBaseData.Research range)
    {
        if (m_base_data.InitBaseData("game_research"))
            return m_base_data.game_research.TryGetValue(id, out range);
        return false;
    }

    /// <summary>
    /// 获取研究树数据表数据
    /// </summary>
    public static List<int> GetResearchTreeList()
    {
        // List-backed tables come back the same way: the stored List itself on success, or a new
        // empty List after a logged error.
        if (m_base_data.InitBaseData("game_research_tree"))
            return m_base_data.game_research_tree;
        Debug.LogError("GetResearchTreeList Fail!");
        return new List<int>();
    }

    /// <summary>
    /// Walks every research row. A row is skipped when its a.a3 is zero. Otherwise it adds the
    /// Count of its r.r0 list, but only if its a.a2 value appears in the research tree list.
    /// Example: rows (a3=0), (a3=1, a2=5, r0 of 4 items) and (a3=1, a2=9, r0 of 2 items) with a
    /// tree list of [5] give 4. If either table fails to load, the Get methods return empty
    /// collections, so the sum is then 0.
    /// </summary>
    public static long GetResearchLevelSum()
    {
        long sum = 0;
        Dictionary<int, GameBaseData.Research> research = GameData.GetResearchDict();

        List<int> research_tree_list = GameData.GetResearchTreeList();
        foreach (KeyValuePair<int, GameBaseData.Research> research_data in research)
        {
            string key = research_data.Key.ToString();
            GameBaseData.Research find_research = research[research_data.Key];
            if (find_research.a.a3 == 0)
            {
                continue;
            }
            // List.Contains scans the whole tree list for each row, so the cost grows with the
            // research table size times the tree length.
            if (research_tree_list.Contains(find_research.a.a2))
            {
                sum += find_research.r.r0.Count;
            }
        }
        return sum;
    }

    /// <summary>
    /// 获取建筑数据表数据
    /// </summary>
    public static Dictionary<int, GameBaseData.Building> GetBuildingDict()
    {
        if (m_base_data.InitBaseData("game_building"))
            return m_base_data.game_building;
        Debug.LogError("GetBuildingDict Fail!");
        return new Dictionary<int, GameBaseData.Building>();
    }

    public static bool TryGetBuildingById(int id, ref GameBaseData.Building range)
    {
        if (m_base_data.InitBaseData("game_building"))
            return m_base_data.game_building.TryGetValue(id, out range);
        return false;
    }

    /// <summary>
    /// On a hit this returns the b.b0 list stored on the building row, so edits to it reach the
    /// shared table. An unknown id or a table that fails to load gives a new empty list instead.
    /// building is created first only so it is definitely assigned before being passed by ref.
    /// </summary>
    public static List<GameBaseData.BuffDict> GetBuildingBuffListById(int id)
    {
        GameBaseData.Building building = new GameBaseData.Building();
        List<GameBaseData.BuffDict> buff_list = new List<GameBaseData.BuffDict>();
        if (TryGetBuildingById(id, ref building))
        {
            return building.b.b0;
        }
        else
        {
            return buff_list;
        }
    }

    /// <summary>
    /// 获取要塞数据表数据
    /// </summary>
    public static List<GameBaseData.CastleLevel> GetCastleLevelList()
    {
        if (m_base_data.InitBaseData("game_castle_lv"))
            return m_base_data.game_castle_lv;
        Debug.LogError("GetCastleLevelList Fail!");
        return new List<GameBaseData.CastleLevel>();
    }

    /// <summary>
    /// 获取运营建筑配置信息
    /// </summary>
    public static int GetAltarTroopCapacity()
    {
        // The op-config readers that follow go through GetOPConfigInt, so a missing key yields 0
        // after GetOPConfigJson has logged the miss.
        return GetOPConfigInt("altar_troop_capacity");
    }

    public static int GetDragonSuicideIAP()
    {
        return GetOPConfigInt("kill_dragon_iap");
    }

    public static int GetAuctionTokenIAP()
    {
        return GetOPConfigInt("auction_token_iap");
    }

    public static int GetCrystalComposeTokenIAP()
    {
        return GetOPConfigInt("auction_token_iap");
    }

    /// <summary>
    /// Looks up a named entry in the game_op_conf table, which maps names to JSONObject values. Two
    /// failures are logged separately: the table failing to load, and the name being absent. Both
    /// return null, which the Int and String wrappers below turn into 0 and an empty string.
    /// </summary>
    public static JSONObject GetOPConfigJson(string name)
    {
        if (m_base_data.InitBaseData("game_op_conf"))
        {
            JSONObject config;
            if (m_base_data.game_op_conf.TryGetValue(name, out config))
            {
                return config;
            }
            else
            {
                Debug.LogErrorFormat("Get {0} Fail!", name);
            }
        }
        else
        {
            Debug.LogError("InitBaseData game_op_conf Fail!");
        }
        return null;
    }

    public static int GetOPConfigInt(string name)
    {
        JSONObject value = GetOPConfigJson(name);
        // Because null maps to 0, callers of this reader cannot tell an absent entry from a stored
        // 0. Use GetOPConfigJson when that difference matters.
        return value == null ? 0 : value.AsInt();
    }

    public static string GetOPConfigString(string name)
    {
        JSONObject value = GetOPConfigJson(name);
        // As with the int reader, an absent entry and a stored empty string look the same to the
        // caller.
        return value == null ? string.Empty : value.AsString();
    }

    /// <summary>
    /// 获取宝石矿场
    /// </summary>
    public static Dictionary<int, GameBaseData.GemMine> GetGemMineDict()
    {
        if (m_base_data.InitBaseData("game_gems_factory"))
            return m_base_data.game_gems_factory;
        Debug.LogError("GetGemMineDict Fail!");
        return new Dictionary<int, GameBaseData.GemMine>();
    }

    public static Dictionary<int, GameBaseData.Item> GetItemDict()
    {
        if (m_base_data.InitBaseData("game_item"))
            return m_base_data.game_item;
        Debug.LogError("GetItemDict Fail!");
        return new Dictionary<int, GameBaseData.Item>();
    }

    public static Dictionary<int, GameBaseData.AllianceGiftPack> GetAllianceGiftPackDict()
    {
        if (m_base_data.InitBaseData("game_al_gift_pack"))
            return m_base_data.game_al_gift_pack;
        Debug.LogError("GetAllianceGiftPackDict Fail!");
        return new Dictionary<int, GameBaseData.AllianceGiftPack>();
    }

    public static bool TryGetGemMineById(int id, ref GameBaseData.GemMine range)
    {
        if (m_base_data.InitBaseData("game_gems_factory"))
            return m_base_data.game_gems_factory.TryGetValue(id, out range);
        return false;
    }

    public static bool TryGetItemById(int id, ref GameBaseData.Item range)
    {
        if (m_base_data.InitBaseData("game_item"))
            return m_base_data.game_item.TryGetValue(id, out range);
        return false;
    }

    /// <summary>
    /// 获取宝箱
    /// </summary>
    public static Dictionary<int, GameBaseData.Chest> GetChestDict()
    {
        if (m_base_data.InitBaseData("game_chest"))
            return m_base_data.game_chest;
        Debug.LogError("GetChestDict Fail!");
        return new Dictionary<int, GameBaseData.Chest>();
    }

    public static bool TryGetChestById(int id, ref GameBaseData.Chest range)
    {
        if (m_base_data.InitBaseData("game_chest"))
            return m_base_data.game_chest.TryGetValue(id, out range);
        return false;
    }

    /// <summary>
    /// 获取士兵数据表数据
    /// </summary>
    public static List<GameBaseData.Troop> GetTroopList()
    {
        if (m_base_data.InitBaseData("game_troop"))
            return m_base_data.game_troop;
        Debug.LogError("GetTroopList Fail!");
        return new List<GameBaseData.Troop>();
    }

    /// <summary>
    /// List tables are read by position, not by a stored id: id is a zero-based index and must be
    /// below Count. For a list of 3 troops, ids 0 to 2 succeed and 3 returns false with range left
    /// as passed. The check bounds id only from above, so a negative id passes it and List indexing
    /// then throws ArgumentOutOfRangeException.
    /// </summary>
    public static bool TryGetTroopById(int id, ref GameBaseData.Troop range)
    {
        if (m_base_data.InitBaseData("game_troop") && m_base_data.game_troop.Count > id)
        {
            range = m_base_data.game_troop[id];
            return true;
        }
        return false;
    }

    /// <summary>
    /// 获取治愈士兵数据表数据
    /// </summary>
    public static List<GameBaseData.Troop> GetHealTroopList()
    {
        if (m_base_data.InitBaseData("game_heal_troop"))
            return m_base_data.game_heal_troop;
        Debug.LogError("GetHealTroopList Fail!");
        return new List<GameBaseData.Troop>();
    }

    /// <summary>
    /// Same positional lookup as TryGetTroopById, over the heal-troop list.
    /// </summary>
    public static bool TryGetHealTroopById(int id, ref GameBaseData.Troop range)
    {
        if (m_base_data.InitBaseData("game_heal_troop") && m_base_data.game_heal_troop.Count > id)
        {
            range = m_base_data.game_heal_troop[id];
            return true;
        }
        return false;
    }

    /// <summary>
    /// 获取复活士兵数据表数据
    /// </summary>
    public static List<GameBaseData.Troop> GetReviveTroopList()
    {
        if (m_base_data.InitBaseData("game_revive_troop"))
            return m_base_data.game_revive_troop;
        Debug.LogError("GetHealTroopList Fail!");
        return new List<GameBaseData.Troop>();
    }

    /// <summary>
    /// The revive troop-number table is a dictionary keyed by id, unlike the revive troop list,
    /// which is read by position.
    /// </summary>
    public static Dictionary<int, GameBaseData.ReviveTroop> GetReviveTroopNumList()
    {
        if (m_base_data.InitBaseData("game_revive_troop_num"))
            return m_base_data.game_revive_troop_num;
        Debug.LogError("GetReviveTroopNumList Fail!");
        return new Dictionary<int, GameBaseData.ReviveTroop>();
    }

    /// <summary>
    /// This table is a dictionary, so the id is looked up by key. An id that is not a key returns
    /// false.
    /// </summary>
    public static bool TryGetReviveTroopNumById(int id, ref GameBaseData.ReviveTroop range)
    {
        if (m_base_data.InitBaseData("game_revive_troop_num") && m_base_data.game_revive_troop_num.ContainsKey(id))
        {
            range = m_base_data.game_revive_troop_num[id];
            return true;
        }
        return false;
    }

    public static bool TryGetReviveTroopById(int id, ref GameBaseData.Troop range)
    {
        if (m_base_data.InitBaseData("game_revive_troop") && m_base_data.game_revive_troop.Count > id)
        {
            range = m_base_data.game_revive_troop[id];
            return true;
        }
        return false;
    }

    /// <summary>
    /// 获取要塞数据表数据
    /// </summary>
    public static List<GameBaseData.Fort> GetFortList()
    {
        if (m_base_data.InitBaseData("game_fort"))
            return m_base_data.game_fort;
        Debug.LogError("GetFortList Fail!");
        return new List<GameBaseData.Fort>();
    }

    /// <summary>
    /// Forts are read by position like troops, so id 0 is the first row and the id must be below
    /// Count.
    /// </summary>
    public static bool TryGetFortById(int id, ref GameBaseData.Fort range)
    {
        if (m_base_data.InitBaseData("game_fort") && m_base_data.game_fort.Count > id)
        {
            range = m_base_data.game_fort[id];
            return true;
        }
        return false;
    }

    /// <summary>
    /// 获取产兵所里城堡数据表数据
    /// </summary>
    public static List<GameBaseData.Fort> GetHealFortList()
    {
        if (m_base_data.InitBaseData("game_heal_fort"))
            return m_base_data.game_heal_fort;
        Debug.LogError("GetHealFortList Fail!");
        return new List<GameBaseData.Fort>();
    }

    public static bool TryGetHealFortById(int id, ref GameBaseData.Fort range)
    {
        if (m_base_data.InitBaseData("game_heal_fort") && m_base_data.game_heal_fort.Count > id)
        {
            range = m_base_data.game_heal_fort[id];
            return true;
        }
        return false;
    }

    /// <summary>
    /// 获取任务数据表数据
    /// </summary>
    public static Dictionary<int, GameBaseData.Task> GetTaskDict()
    {
        if (m_base_data.InitBaseData("game_task"))
            return m_base_data.game_task;
        Debug.LogError("GetTaskDict Fail!");
        return new Dictionary<int, GameBaseData.Task>();
    }

    public static bool TryGetTaskById(int id, ref GameBaseData.Task range)
    {
        if (m_base_data.InitBaseData("game_task"))
            return m_base_data.game_task.TryGetValue(id, out range);
        return false;
    }

    /// <summary>
    /// 获取头衔数据表数据
    /// </summary>
    public static Dictionary<int, GameBaseData.Title> GetTitleDict()
    {
        if (m_base_data.InitBaseData("game_title_new"))
            return m_base_data.game_title_new;
        Debug.LogError("GetTitleDict Fail!");
        return new Dictionary<int, GameBaseData.Title>();
    }

    public static Dictionary<int, GameBaseData.KingdomTitle> GetKingdomTitleDict()
    {
        if (m_base_data.InitBaseData("game_kingdom_title_new"))
            return m_base_data.game_kingdom_title_new;
        Debug.LogError("GetTitleDict Fail!");
        return new Dictionary<int, GameBaseData.KingdomTitle>();
    }

    public static bool TryGetTitleById(int id, ref GameBaseData.Title range)
    {
        if (m_base_data.InitBaseData("game_title_new"))
            return m_base_data.game_title_new.TryGetValue(id, out range);
        return false;
    }
    public static bool TryGetKingdomTitleById(int id, ref GameBaseData.KingdomTitle range)
    {
        if (m_base_data.InitBaseData("game_kingdom_title_new"))
            return m_base_data.game_kingdom_title_new.TryGetValue(id, out range);
        return false;
    }

    /// <summary>
    /// 获取守卫者数据表数据
    /// </summary>
    public static Dictionary<int, GameBaseData.Guardian> GetGuardianDict()
    {
        if (m_base_data.InitBaseData("game_guardian"))
            return m_base_data.game_guardian;
        Debug.LogError("GetGuardianDict Fail!");
        return new Dictionary<int, GameBaseData.Guardian>();
    }

    public static bool TryGetGuardianById(int id, ref GameBaseData.Guardian range)
    {
        if (m_base_data.InitBaseData("game_guardian"))
            return m_base_data.game_guardian.TryGetValue(id, out range);
        return false;
    }

    /// <summary>
    /// 获取骑士等级表数据
    /// </summary>
    public static List<GameBaseData.KnightExp> GetKnightExpList()
    {
        if (m_base_data.InitBaseData("game_knight_exp"))
            return m_base_data.game_knight_exp;
        Debug.LogError("GetKnightExpList Fail!");
        return new List<GameBaseData.KnightExp>();
    }

    /// <summary>
    /// 获取骑士属性数据
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public static int GetBasicFactor(int id)
    {
        // Returns 0 on every failure path, so a caller cannot tell an absent factor from a stored
        // 0. Only the out-of-range and load-failure paths log. A null instance or a null
        // game_basic list returns 0 silently.
        if (m_base_data == null)
            return 0;
        if (m_base_data.InitBaseData("game_basic"))
        {
            if (m_base_data.game_basic == null)
            {
                return 0;
            }
            // game_basic is read by position: id 4 needs at least five entries.
            if (m_base_data.game_basic.Count > id)
            {
                return m_base_data.game_basic[id];
            }
            else
            {
                Debug.LogError("not esxit GetBasicFactor id! = " + id);
                return 0;
            }
        }
        else
        {
            Debug.LogError("GetBasicFactor Fail!");
            return 0;
        }

    }

    /// <summary>
    /// 获取骑士位置数据表数据
    /// </summary>
    public static Dictionary<int, GameBaseData.KnightPos> GetKnightPosDict()
    {
        if (m_base_data.InitBaseData("game_knight_pos"))
            return m_base_data.game_knight_pos;
        Debug.LogError("GetKnightPosDict Fail!");
        return new Dictionary<int, GameBaseData.KnightPos>();
    }

    public static bool TryGetKnightPosById(int id, ref GameBaseData.KnightPos range)
    {
        if (m_base_data.InitBaseData("game_knight_pos"))
            return m_base_data.game_knight_pos.TryGetValue(id, out range);
        return false;
    }

    /// <summary>
    /// 获取骑士数据表数据
    /// </summary>
    public static bool TryGetKnight(ref GameBaseData.Knight range)
    {
        // Single-object tables such as game_knight have no key. On success the stored value is
        // assigned to range; on failure range keeps what the caller passed in. The other no-id
        // TryGet methods below follow the same rule.
        if (m_base_data.InitBaseData("game_knight"))
        {
            range = m_base_data.game_knight;
            return true;
        }
        return false;
    }

    public static bool TryGetDecorationConfigById(int id, ref GameBaseData.DecorationConfig range)
    {
        if (m_base_data.InitBaseData("game_decoration_config"))
            return m_base_data.game_decoration_config.TryGetValue(id, out range);
        return false;
    }

    public static Dictionary<int, GameBaseData.DecorationConfig> GetDecorationConfigDict() {
        if (m_base_data.InitBaseData("game_decoration_config"))
            return m_base_data.game_decoration_config;
        Debug.LogError("GetDecorationConfigDict Fail!");
        return new Dictionary<int, GameBaseData.DecorationConfig>();
    }

    public static bool TryGetDecorationSeriesById(int id, ref GameBaseData.DecorationSeries range)
    {
        if (m_base_data.InitBaseData("game_decoration_series"))
            return m_base_data.game_decoration_series.TryGetValue(id, out range);
        return false;
    }

    public static Dictionary<int, GameBaseData.DecorationSeries> GetDecorationSeriesDict() {
        if (m_base_data.InitBaseData("game_decoration_series"))
            return m_base_data.game_decoration_series;
        Debug.LogError("GetDecorationSeriesDict Fail!");
        return new Dictionary<int, GameBaseData.DecorationSeries>();
    }


    /// <summary>
    /// 获取领主等级表数据
    /// </summary>
    public static List<GameBaseData.LordExp> GetLordExpList()
    {
        if (m_base_data.InitBaseData("game_lord_exp"))
            return m_base_data.game_lord_exp;
        Debug.LogError("GetLordExpList Fail!");
        return new List<GameBaseData.LordExp>();
    }

    public static bool TryGetLordExpById(int id, ref GameBaseData.LordExp range)
    {
        if (m_base_data.InitBaseData("game_lord_exp") && m_base_data.game_lord_exp.Count > id)
        {
            range = m_base_data.game_lord_exp[id];
            return true;
        }
        return false;
    }

    public static Dictionary<int, GameBaseData.Quest> GetLordLevelUpDict()
    {
        if (m_base_data.InitBaseData("game_lord_level_up"))
            return m_base_data.game_lord_level_up;
        Debug.LogError("GetLordLevelUpDict Fail!");
        return new Dictionary<int, GameBaseData.Quest>();
    }

    public static bool TryGetLordLevelUpById(int id, ref GameBaseData.Quest range)
    {
        if (m_base_data.InitBaseData("game_lord_level_up"))
            return m_base_data.game_lord_level_up.TryGetValue(id, out range);
        return false;
    }

    /// <summary>
    /// 获取龙等级表数据
    /// </summary>
    public static List<GameBaseData.DragonExp> GetDragonExpList()
    {
        if (m_base_data.InitBaseData("game_dragon_exp"))
            return m_base_data.game_dragon_exp;
        Debug.LogError("GetDragonExpList Fail!");
        return new List<GameBaseData.DragonExp>();
    }

    public static bool TryGetDragonExpById(int id, ref GameBaseData.DragonExp range)
    {
        if (m_base_data.InitBaseData("game_dragon_exp") && m_base_data.game_dragon_exp.Count > id)
        {
            range = m_base_data.game_dragon_exp[id];
            return true;
        }
        return false;
    }

    public static Dictionary<int, GameBaseData.Quest> GetDragpnLevelUpDict()
    {
        if (m_base_data.InitBaseData("game_dragon_level_up"))
            return m_base_data.game_dragon_level_up;
        Debug.LogError("GetDragpnLevelUpDict Fail!");
        return new Dictionary<int, GameBaseData.Quest>();
    }

    public static bool TryGetDragpnLevelUpById(int id, ref GameBaseData.Quest range)
    {
        if (m_base_data.InitBaseData("game_dragon_level_up"))
            return m_base_data.game_dragon_level_up.TryGetValue(id, out range);
        return false;
    }

    /// <summary>
    /// 获取技能展示数据表数据
    /// </summary>
    public static Dictionary<int, GameBaseData.ShowSkill> GetLordShowSkillDict()
    {
        if (m_base_data.InitBaseData("game_lord_show_skill"))
            return m_base_data.game_lord_show_skill;
        Debug.LogError("GetLordShowSkillDict Fail!");
        return new Dictionary<int, GameBaseData.ShowSkill>();
    }

    /// <summary>
    /// 获取技能数据表数据
    /// </summary>
    public static Dictionary<int, GameBaseData.Skill> GetLordSkillDict()
    {
        if (m_base_data.InitBaseData("game_lord_skill"))
            return m_base_data.game_lord_skill;
        Debug.LogError("GetLordSkillList Fail!");
        return new Dictionary<int, GameBaseData.Skill>();
    }

    /// <summary>
    /// Returns false when the table fails to load or the id is absent. An absent id leaves `range`
    /// at default.
    /// </summary>
    public static bool TryGetLordSkillById(int id, ref GameBaseData.Skill range)
    {
        if (m_base_data.InitBaseData("game_lord_skill"))
        {
            return m_base_data.game_lord_skill.TryGetValue(id, out range);
        }
        return false;
    }

    /// <summary>
    /// Same pattern: an unknown id returns false and leaves `item` at its default.
    /// </summary>
    public static bool TryGetInstantUpgradeItemById(int id, ref GameBaseData.InstantUpgradeItem item)
    {
        if (m_base_data.InitBaseData("game_item_update"))
        {
            return m_base_data.game_item_update.TryGetValue(id, out item);
        }
        return false;
    }

    /// <summary>
    /// 获取战区
    /// </summary>
    public static Dictionary<int, GameBaseData.IronThroneWarZone> GetIronThroneWarZoneDict()
    {
        if (m_base_data.InitBaseData("game_division"))
            return m_base_data.game_division;
        Debug.LogError("GetIronThroneWarZoneDict Fail!");
        return new Dictionary<int, GameBaseData.IronThroneWarZone>();
    }

    /// <summary>
    /// True only means the table loaded, and an unknown id leaves `war_zone` at its
    /// default.
    /// </summary>
    public static bool TryGetIronThroneWarZoneByPosId(int id, ref GameBaseData.IronThroneWarZone war_zone)
    {
        if (m_base_data.InitBaseData("game_division"))
        {
            m_base_data.game_division.TryGetValue(id, out war_zone);
            return true;
        }
        return false;
    }

    public static Dictionary<int, GameBaseData.Buff> GetIronThroneOccupyBonus()
    {
        // Unlike most table getters, a load failure here returns the empty dictionary without
        // logging. The empty dictionary is built before the check and is simply dropped when the
        // table loads.
        Dictionary<int, GameBaseData.Buff> buff_dic = new Dictionary<int, GameBaseData.Buff>();
        if (m_base_data.InitBaseData("game_iron_throne_buff"))
        {
            return m_base_data.game_iron_throne_buff;
        }
        return buff_dic;
    }

    public static Dictionary<int, GameBaseData.Buff> GetCapitalOccupyBonus()
    {
        // Same shape as GetIronThroneOccupyBonus, but for the game_province_buff table.
        Dictionary<int, GameBaseData.Buff> buff_dic = new Dictionary<int, GameBaseData.Buff>();
        if (m_base_data.InitBaseData("game_province_buff"))
        {
            return m_base_data.game_province_buff;
        }
        return buff_dic;
    }

    public static Dictionary<long, GameBaseData.AllianceBuilding> GetAllianceBuildingJson()
    {
        Dictionary<long, GameBaseData.AllianceBuilding> alliance_building = new Dictionary<long, GameBaseData.AllianceBuilding>();
        // The extra null check means a load that reports success but leaves the field null also
        // yields the empty dictionary. Neither case is logged. Keys here are long building ids.
        if (m_base_data.InitBaseData("game_alliance_building") && m_base_data.game_alliance_building != null)
        {
            return m_base_data.game_alliance_building;
        }
        return alliance_building;
    }

    public static bool TryGetAllianceBuildingJsonById(long building_id, ref GameBaseData.AllianceBuilding alliance_building)
    {
        // Goes through GetAllianceBuildingJson, so a table that fails to load and an unknown
        // building_id both return false. alliance_building is written only on a hit.
        Dictionary<long, GameBaseData.AllianceBuilding> dic_alliance_buildings = GetAllianceBuildingJson();
        if (dic_alliance_buildings.ContainsKey(building_id))
        {
            alliance_building = dic_alliance_buildings[building_id];
            return true;
        }
        return false;
    }

    public static long GetAllianceBuildingTroopMaxNum(long building_id)
    {
        GameBaseData.AllianceBuilding alliance_building = new GameBaseData.AllianceBuilding();
        // Returns a.a9 from the matching building row.
        if (TryGetAllianceBuildingJsonById(building_id, ref alliance_building))
        {
            return alliance_building.a.a9;
        }
        // 1, not 0, is the result for any building id missing from the table, or when the table
        // fails to load.
        return 1;
    }

    public static Dictionary<int, GameBaseData.AllianceResearch> GetAllianceResearchDict()
    {
        if (m_base_data.InitBaseData("game_alliance_research"))
            return m_base_data.game_alliance_research;
        Debug.LogError("GetAllianceResearchDict Fail!");
        return new Dictionary<int, GameBaseData.AllianceResearch>();
    }

    public static bool TryGetAllianceResearchById(int research_id, ref GameBaseData.AllianceResearch alliance_research)
    {
        if (m_base_data.InitBaseData("game_alliance_research"))
        {
            return m_base_data.game_alliance_research.TryGetValue(research_id, out alliance_research);
        }
        // Unlike most TryGet methods here, a load failure is logged with the requested id. An
        // absent id still returns false without a log.
        Debug.LogError("TryGetAllianceResearchById Fail! id: " + research_id);
        return false;
    }

    /// <summary>
    /// 联盟研究树数据表数据
    /// </summary>
    public static List<int> GetAllianceResearchTreeList()
    {
        if (m_base_data.InitBaseData("game_alliance_research_tree"))
            return m_base_data.game_alliance_research_tree;
        Debug.LogError("GetAllianceResearchTreeList Fail!");
        return new List<int>();
    }

    /// <summary>
    /// 联盟科技对应来自于礼物，计算公式
    /// </summary>
    /// <returns></returns>
    public static Dictionary<int, GameBaseData.DonatePrecept> GetDonatePreceptDict()
    {
        // Written with an explicit else, but the result matches the other getters: the table, or a
        // logged error and an empty dictionary.
        if (m_base_data.InitBaseData("game_donate_precept"))
        {
            return m_base_data.game_donate_precept;
        }
        else
        {
            Debug.LogError("GetDonatePreceptDict Fail!");
            return new Dictionary<int, GameBaseData.DonatePrecept>();
        }
    }

    public static bool TryGetDonatePreceptById(int id, ref GameBaseData.DonatePrecept donate_precept)
    {
        if (m_base_data.InitBaseData("game_donate_precept"))
        {
            return m_base_data.game_donate_precept.TryGetValue(id, out donate_precept);
        }
        else
        {
            Debug.LogError("TryGetDonatePreceptById Fail! id: " + id);
            return false;
        }
    }

    public static Dictionary<int, GameBaseData.MonsterCore> GetMonsterCoreDict()
    {
        if (m_base_data.InitBaseData("game_monster_core"))
        {
            return m_base_data.game_monster_core;
        }
        Debug.LogError("GetMonsterCoreDict Fail!");
        return new Dictionary<int, GameBaseData.MonsterCore>();
    }

    public static bool TryGetMonsterCoreById(int id, ref GameBaseData.MonsterCore core)
    {
        if (m_base_data.InitBaseData("game_monster_core"))
        {
            return m_base_data.game_monster_core.TryGetValue(id, out core);
        }
        return false;
    }

    /// <summary>
    /// 召唤龙技能展示数据表数据
    /// </summary>
    public static Dictionary<int, GameBaseData.ShowSkill> GetDragonShowSkillDict()
    {
        if (m_base_data.InitBaseData("game_dragon_show_skill"))
            return m_base_data.game_dragon_show_skill;
        Debug.LogError("GetDragonShowSkillDict Fail!");
        return new Dictionary<int, GameBaseData.ShowSkill>();
    }

    public static Dictionary<int, GameBaseData.ShowSkill> GetDragonShowSkillMonsterDict()
    {
        if (m_base_data.InitBaseData("game_dragon_show_skill_monster"))
            return m_base_data.game_dragon_show_skill_monster;
        Debug.LogError("GetDragonShowSkillMonsterDict Fail!");
        return new Dictionary<int, GameBaseData.ShowSkill>();
    }

    /// <summary>
    /// 获取召唤龙技能数据表数据
    /// </summary>
    public static Dictionary<int, GameBaseData.Skill> GetDragonSkillDict()
    {
        if (m_base_data.InitBaseData("game_dragon_skill"))
            return m_base_data.game_dragon_skill;
        Debug.LogError("GetDragonSkillDict Fail!");
        return new Dictionary<int, GameBaseData.Skill>();
    }

    public static bool TryGetDragonSkillById(int id, ref GameBaseData.Skill range)
    {
        // Returns false when the id is missing. `range` is then left at its default.
        if (m_base_data.InitBaseData("game_dragon_skill"))
        {
            return m_base_data.game_dragon_skill.TryGetValue(id, out range);
        }
        return false;
    }

    public static Dictionary<int, GameBaseData.Skill> GetDragonSkillMonsterDict()
    {
        if (m_base_data.InitBaseData("game_dragon_skill_monster"))
            return m_base_data.game_dragon_skill_monster;
        Debug.LogError("GetDragonSkillMonsterList Fail!");
        return new Dictionary<int, GameBaseData.Skill>();
    }

    public static bool TryGetDragonSkillMonsterById(int id, ref GameBaseData.Skill range)
    {
        // As in TryGetDragonSkillById, a missing id returns false.
        if (m_base_data.InitBaseData("game_dragon_skill_monster"))
        {
            return m_base_data.game_dragon_skill_monster.TryGetValue(id, out range);
        }
        return false;
    }

    /// <summary>
    /// 召唤龙复活集结用时
    /// </summary>
    /// <returns></returns>
    public static bool TryGetRallyWarTime(ref GameBaseData.RallyWarTime range)
    {
        // The rally war data is one object, not keyed rows, so there is no id parameter.
        if (m_base_data.InitBaseData("game_rally_war"))
        {
            range = m_base_data.game_rally_war;
            return true;
        }
        return false;
    }

    public static Dictionary<int, GameBaseData.Quest> GetQuestDict()
    {
        if (m_base_data.InitBaseData("game_quest"))
            return m_base_data.game_quest;
        Debug.LogError("GetQuestDict Fail!");
        return new Dictionary<int, GameBaseData.Quest>();
    }

    public static bool TryGetQuestById(int id, ref GameBaseData.Quest range)
    {
        if (m_base_data.InitBaseData("game_quest"))
            return m_base_data.game_quest.TryGetValue(id, out range);
        return false;
    }

    public static Dictionary<int, GameBaseData.BuffFuncInfo> GetBuffFuncInfoDict()
    {
        if (m_base_data.InitBaseData("game_buff_func_info"))
            return m_base_data.game_buff_func_info;
        Debug.LogError("GetBuffFuncInfoDict Fail!");
        return new Dictionary<int, GameBaseData.BuffFuncInfo>();
    }

    public static bool TryGetBuffFuncInfoById(int id, ref GameBaseData.BuffFuncInfo range)
    {
        if (m_base_data.InitBaseData("game_buff_func_info"))
            return m_base_data.game_buff_func_info.TryGetValue(id, out range);
        return false;
    }

    public static List<GameBaseData.BuffType> GetBuffTypeList()
    {
        if (m_base_data.InitBaseData("game_buff_type"))
            return m_base_data.game_buff_type;
        Debug.LogError("GetBuffTypeList Fail!");
        return new List<GameBaseData.BuffType>();
    }

    public static bool TryGetBuffTypeById(int id, ref GameBaseData.BuffType range)
    {
        if (m_base_data.InitBaseData("game_buff_type") && m_base_data.game_buff_type.Count > id)
        {
            range = m_base_data.game_buff_type[id];
            return true;
        }
        return false;
    }

    /// <summary>
    /// 获取联盟礼物数据表数据
    /// </summary>
    public static bool TryGetAllianceGift(ref GameBaseData.AllianceGift range)
    {
        if (m_base_data.InitBaseData("game_al_gift_new"))
        {
            range = m_base_data.game_al_gift_new;
            return true;
        }
        return false;
    }

    public static bool TryGetAllianceGiftPack(ref Dictionary<int, GameBaseData.AllianceGiftPack> range)
    {
        // On success range receives the shared dictionary itself, the same one
        // GetAllianceGiftPackDict returns. On failure the caller's dictionary reference is left
        // unchanged, and may be null.
        if (m_base_data.InitBaseData("game_al_gift_pack"))
        {
            range = m_base_data.game_al_gift_pack;
            return true;
        }
        return false;
    }

    /// <summary>
    /// 获取vip数据表数据
    /// </summary>
    public static bool TryGetVip(ref GameBaseData.Vip range)
    {
        // The name passed to InitBaseData, game_vip_new, is not the name of the field read,
        // game_vip, so searching the code for one will not find the other.
        if (m_base_data.InitBaseData("game_vip_new"))
        {
            range = m_base_data.game_vip;
            return true;
        }
        return false;
    }

    public static bool TryGetEventById(int id, ref GameBaseData.Event range)
    {
        // Checks ContainsKey before indexing. Unlike the TryGetValue-based methods, an absent id
        // therefore leaves range as the caller passed it.
        if (m_base_data.InitBaseData("game_event") && m_base_data.game_event.ContainsKey(id))
        {
            range = m_base_data.game_event[id];
            return true;
        }
        return false;
    }

    /// <summary>
    /// 获取龙连携数据表数据
    /// </summary>
    public static List<GameBaseData.DragonCombo> GetDragonComboList()
    {
        if (m_base_data.InitBaseData("game_dragon_combo"))
            return m_base_data.game_dragon_combo;
        Debug.LogError("GetDragonComboList Fail!");
        return new List<GameBaseData.DragonCombo>();
    }

    public static List<GameBaseData.DragonCombo> GetDragonAllianceComboList()
    {
        if (m_base_data.InitBaseData("game_dragon_ally_combo"))
            return m_base_data.game_dragon_ally_combo;
        Debug.LogError("GetDragonAllianceComboList Fail!");
        return new List<GameBaseData.DragonCombo>();
    }

    public static List<GameBaseData.DragonCombo> GetDragonAllianceBossComboList()
    {
        if (m_base_data.InitBaseData("game_dragon_ally_boss_combo"))
            return m_base_data.game_dragon_ally_boss_combo;
        Debug.LogError("GetDragonAllianceBossComboList Fail!");
        return new List<GameBaseData.DragonCombo>();
    }

    public static bool TryGetDragon(ref GameBaseData.Dragon range)
    {
        if (m_base_data.InitBaseData("game_dragon"))
        {
            range = m_base_data.game_dragon;
            return true;
        }
        return false;
    }

    public static Dictionary<int, GameBaseData.EquipOpen> GetEquipOpenDict()
    {
        if (m_base_data.InitBaseData("game_equip_open"))
            return m_base_data.game_equip_open;
        Debug.LogError("GetEquipOpenDict Fail!");
        return new Dictionary<int, GameBaseData.EquipOpen>();
    }

    public static bool TryGetEquipOpenById(int id, ref GameBaseData.EquipOpen range)
    {
        if (m_base_data.InitBaseData("game_equip_open"))
            return m_base_data.game_equip_open.TryGetValue(id, out range);
        return false;
    }

    public static Dictionary<int, GameBaseData.MoreInterface> GetMoreInterfaceDict()
    {
        if (m_base_data.InitBaseData("game_more_interface"))
            return m_base_data.game_more_interface;
        Debug.LogError("GetMoreInterfaceDict Fail!");
        return new Dictionary<int, GameBaseData.MoreInterface>();
    }

    public static List<int> GetScoutList()
    {
        if (m_base_data.InitBaseData("game_scout"))
            return m_base_data.game_scout;
        Debug.LogError("GetScoutList Fail!");
        return new List<int>();
    }

    public static List<int> GetControlList()
    {
        if (m_base_data.InitBaseData("game_control"))
            return m_base_data.game_control;
        Debug.LogError("GetControlList Fail!");
        return new List<int>();
    }

    public static bool TryGetControlById(int id, ref int range)
    {
        // Positional lookup over game_control. The int range is left unchanged when id is not
        // below Count.
        if (m_base_data.InitBaseData("game_control") && m_base_data.game_control.Count > id)
        {
            range = m_base_data.game_control[id];
            return true;
        }
        return false;
    }

    public static bool TryGetInitData(ref GameBaseData.InitData range)
    {
        if (m_base_data.InitBaseData("game_init_data"))
        {
            // Init data is a single object. GetUserDefaultNamePrefix reads it through this method.
            range = m_base_data.game_init_data;
            return true;
        }
        return false;
    }


    public static bool TryGetThroneTax(ref GameBaseData.ThroneTax range)
    {
        if (m_base_data.InitBaseData("game_throne_tax"))
        {
            range = m_base_data.game_throne_tax;
            return true;
        }
        return false;
    }

    public static string GetUserDefaultNamePrefix()
    {
        // Starting from an empty string means a failed load yields an empty prefix. Otherwise the
        // method returns the r.a1 field of the init data as stored.
        string default_prefix = string.Empty;
        // new_player is created only so it is definitely assigned before being passed by ref.
        GameBaseData.InitData new_player = new GameBaseData.InitData();
        if (TryGetInitData(ref new_player))
        {
            default_prefix = new_player.r.a1;
        }
        return default_prefix;
    }

    /// <summary>
    /// 获取城堡皮肤
    /// </summary>
    public static Dictionary<int, GameBaseData.CastleSkinItem> GetCastleSkinItemDict()
    {
        // Loads under the name game_city_skin_item but reads the game_castle_skin_item field;
        // TryGetCastleSkinItemById below does the same.
        if (m_base_data.InitBaseData("game_city_skin_item"))
            return m_base_data.game_castle_skin_item;
        Debug.LogError("GetCastleSkinItemDict Fail!");
        return new Dictionary<int, GameBaseData.CastleSkinItem>();
    }

    public static bool TryGetCastleSkinItemById(int id, ref GameBaseData.CastleSkinItem dict)
    {
        if (m_base_data.InitBaseData("game_city_skin_item"))
            return m_base_data.game_castle_skin_item.TryGetValue(id, out dict);
        return false;
    }

    /// <summary>
    /// 获取龙皮肤
    /// </summary>
    public static Dictionary<int, GameBaseData.DragonSkinItem> GetDragonSkinItemDict()
    {
        if (m_base_data.InitBaseData("game_dragon_skin_item"))
            return m_base_data.game_dragon_skin_item;
        Debug.LogError("GetDragonSkinItemDict Fail!");
        return new Dictionary<int, GameBaseData.DragonSkinItem>();
    }

    public static bool TryGetDragonSkinItemById(int id, ref GameBaseData.DragonSkinItem dict)
    {
        if (m_base_data.InitBaseData("game_dragon_skin_item"))
            return m_base_data.game_dragon_skin_item.TryGetValue(id, out dict);
        return false;
    }

    /// <summary>
    /// 获取成就数据
    /// </summary>
    public static Dictionary<int, GameBaseData.Achievement> GetAchievementDict()
    {
        if (m_base_data.InitBaseData("game_achievement"))
            return m_base_data.game_achievement;
        Debug.LogError("GetAchievementDict Fail!");
        return new Dictionary<int, GameBaseData.Achievement>();
    }

    public static List<int> GetAchievementList()
    {
        if (m_base_data.InitBaseData("game_achievement"))
        {
            // The sorted id list is built on the first call that finds it null, and is stored on
            // the shared instance. Later calls return that same list without re-sorting, so a
            // caller's edits to it persist. It is not rebuilt if game_achievement changes while
            // the stored list is non-null.
            if (m_base_data.game_achievement_list == null)
            {
                Dictionary<int, GameBaseData.Achievement> dic = m_base_data.game_achievement;
                List<int> list = new List<int>();
                foreach (KeyValuePair<int, GameBaseData.Achievement> data in dic)
                {
                    list.Add(data.Key);
                }
                // Orders ids by ascending display_order: ids 10, 20 and 30 with orders 3, 1 and 2
                // become [20, 30, 10]. List.Sort is not stable, so ids that share a display_order
                // can come out in any order.
                list.Sort(delegate(int a, int b) { return dic[a].display_order - dic[b].display_order; });
                m_base_data.game_achievement_list = list;
            }
            return m_base_data.game_achievement_list;
        }
        Debug.LogError("GetAchievementList Fail!");
        return new List<int>();
    }

    public static bool TryGetAchievementById(int id, ref GameBaseData.Achievement dict)
    {
        if (m_base_data.InitBaseData("game_achievement"))
            return m_base_data.game_achievement.TryGetValue(id, out dict);
        return false;
    }
    /// <summary>
    /// 拍卖行
    /// </summary>
    public static bool TryGetTradingPit(ref GameBaseData.TradingPit range)
    {
        if (m_base_data.InitBaseData("game_trading_pit"))
        {
            range = m_base_data.game_trading_pit;
            return true;
        }
        return false;
    }

    public static Dictionary<int, GameBaseData.EventSvr> GetEventSvrDict()
    {
        // Loads under the name game_event_svr_new and returns the game_event_svr field.
        if (m_base_data.InitBaseData("game_event_svr_new"))
            return m_base_data.game_event_svr;
        Debug.LogError("GetEventSvrDict Fail!");
        return new Dictionary<int, GameBaseData.EventSvr>();
    }

    public static bool TryGetFortress(ref GameBaseData.Fortress range)
    {
        if (m_base_data.InitBaseData("game_fortress"))
        {
            range = m_base_data.game_fortress;
            return true;
        }
        return false;
    }

    /// <summary>
    /// 获取城堡默认皮肤-美术数据表
    /// </summary>
    public static List<int> GetCastleDefaultSkinList()
    {
        // The name game_castle_skin loads the list kept in game_castle_default_skin, which holds
        // skin ids by castle level.
        if (m_base_data.InitBaseData("game_castle_skin"))
            return m_base_data.game_castle_default_skin;
        Debug.LogError("GetCastleDefaultSkinList Fail!");
        return new List<int>();
    }

    public static bool TryGetCastleDefaultSkinByLv(int lv, ref int range)
    {
        // lv is one-based: lv 3 reads index 2 and needs at least three entries. An lv of 0 or
        // below gives a negative index that passes this check, and the indexer then throws.
        if (m_base_data.InitBaseData("game_castle_skin") && m_base_data.game_castle_default_skin.Count > lv - 1)
        {
            range = m_base_data.game_castle_default_skin[lv - 1];
            return true;
        }
        return false;
    }

    /// <summary>
    /// Picks one UI resource string by the index type. A type outside DefaultRes gives an empty
    /// string before anything is read. The method falls back to MysteryGift.DefaultRes[type] in
    /// several cases: the op-config entry is missing or cannot be parsed, there is no row for this
    /// server or under -1, or the game time is outside the row's window.
    /// </summary>
    public static string GetMysteryGiftRes(int type)
    {
        if (type < 0 || type >= GameBaseData.MysteryGift.DefaultRes.Length)
        {
            return string.Empty;
        }
        JSONObject json = GetOPConfigJson("mystery_gift_ui");
        if (json == null)
        {
            return GameBaseData.MysteryGift.DefaultRes[type];
        }
        // The parsed table is stored on the shared instance the first time it parses. Later calls
        // skip TryParse and reuse it, so a changed mystery_gift_ui entry is not re-read while
        // game_mystery_gift is non-null.
        if (m_base_data.game_mystery_gift == null
            && !BaseDataUtil.TryParse(json, out m_base_data.game_mystery_gift))
        {
            return GameBaseData.MysteryGift.DefaultRes[type];
        }
        int server = UserData.GetServerId();
        GameBaseData.MysteryGift mystery_gift = default(GameBaseData.MysteryGift);
        // The current server's row is tried first, and the row stored under key -1 serves as a
        // fallback. A server row therefore always wins. For server 12 with only a -1 row present,
        // the -1 row is used.
        if (!m_base_data.game_mystery_gift.TryGetValue(server, out mystery_gift) &&
            !m_base_data.game_mystery_gift.TryGetValue(-1, out mystery_gift))
        {
            return GameBaseData.MysteryGift.DefaultRes[type];
        }
        long now = TimerManager.GameTime();
        // The window is inclusive at both ends. With begin 100 and end 200, game times 100 and 200
        // both use m_ui_cfg[type], while 201 falls back to the default resource.
        if (now >= mystery_gift.m_begin_time && now <= mystery_gift.m_end_time)
        {
            return mystery_gift.m_ui_cfg[type];
        }
        return GameBaseData.MysteryGift.DefaultRes[type];
    }
}
