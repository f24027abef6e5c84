/*
 * Static lookup layer over one shared DocmBaseData instance that holds the game's configuration
 * tables, each named by a "doc_..." string. Every table accessor first calls data.InitBaseData
 * with its table name, and it reads the matching field of data only when that call returns true.
 * Try...ById methods copy one row into a ref argument and return true; otherwise they leave the
 * argument as passed and return false. Get... methods hand back the stored collection itself, or
 * log an error and return a new empty one. Helpers near the end turn label, tips, error and world
 * rows into display text, falling back to placeholder strings when a row is missing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Each region pairs a single-row reader with a whole-table accessor for one table, and both pass
/// the same table name to InitBaseData before touching the field of data they read. Tables stored
/// as Lists are indexed by position and bounded with Count &gt; id; Dictionaries are checked with
/// ContainsKey, so their ids need not start at zero or be contiguous.
/// </summary>
public class DocmData {
    /// <summary>
    /// Ids of the labels with parameters (GetEscLabel) that the code names: LVCN is "Lv. level".
    /// </summary>
    public enum EscEnumType
    {
        /// <summary>
        /// Code uses this value as an int label id: GetEscLabel(int, ...) resolves it through
        /// GetLabel against the doc_label dictionary, so 14 must stay equal to that row's key.
        /// </summary>
        LVCN = 14,
    }

    /// <summary>
    /// The single store behind every accessor, created when the class is first used; no member here
    /// reassigns it, so every collection handed out by the Get methods is a field of this one
    /// object.
    /// </summary>
    static DocmBaseData data = new DocmBaseData();

    /// <summary>
    /// Lengths of text input that the checks build their minimum from (Util.CheckInputName): an
    /// alliance search needs one more than ALLIANCE_BRIEF, three letters, as the other name
    /// searches do.
    /// </summary>
    public enum MIN_LENGTH_TYPE {
        ALLIANCE_BRIEF = 2,
    }

    /// <summary>
    /// Empty because every member is static; instances carry no state of their own.
    /// </summary>
    public DocmData() {
    }

    // 初始化数据
    public static void Init() {
        // Forwards to the shared store. None of the accessors below call Init themselves; each
        // goes through InitBaseData with its own table name instead.
        data.Init();
    }

    #region 账号

    // 账号
    public static bool TryAccountById(int id, ref DocmBaseData.Account doc_data) {
        // A false result comes back without logging both when InitBaseData fails and when the id
        // is absent, so callers cannot tell the two apart; doc_data keeps whatever value the
        // caller passed in, so it should hold a usable default.
        if (data.InitBaseData("doc_account")) {
            if (data.doc_account.ContainsKey(id)) {
                doc_data = data.doc_account[id];
                return true;
            }
        }
        return false;
    }

    // 获取账号
    public static Dictionary<int, DocmBaseData.Account> GetAccountDict() {
        if (data.InitBaseData("doc_account")) {
            // This is the stored dictionary itself, not a copy, so adding or removing entries
            // through it changes what every later TryAccountById call and every other caller sees.
            return data.doc_account;
        }

        // On a failed load each call builds a fresh empty dictionary: callers can iterate without
        // a null check, but anything they add to it is lost.
        Debug.LogError("GetAccountDict Fail!");
        return new Dictionary<int, DocmBaseData.Account>();
    }

    #endregion

    #region 年龄段

    // 年龄段
    public static bool TryAgeById(int id, ref DocmBaseData.Age doc_data) {
        // Age rows are keyed by their int id in doc_age, not by position, so gaps in the ids are
        // fine.
        if (data.InitBaseData("doc_age")) {
            if (data.doc_age.ContainsKey(id)) {
                doc_data = data.doc_age[id];
                return true;
            }
        }
        return false;
    }

    // 获取年龄段list
    public static Dictionary<int, DocmBaseData.Age> GetAgeDict() {
        if (data.InitBaseData("doc_age")) {
            return data.doc_age;
        }

        Debug.LogError("GetAgeDict Fail!");
        return new Dictionary<int, DocmBaseData.Age>();
    }

    #endregion

    #region 联盟礼品

    // 联盟礼品
    public static bool TryAllianceGiftById(int id, ref DocmBaseData.AllianceGift doc_data) {
        // The table name given to InitBaseData is doc_alliance_gift_new, while the row is read
        // from the doc_alliance_gift field; GetAllianceGiftList uses the same pair, so both must
        // change together.
        if (data.InitBaseData("doc_alliance_gift_new")) {
            // Rows here are keyed by string, so the int id is turned into text first: id 305 looks
            // up the key "305", and a key stored as "0305" would not match.
            if (data.doc_alliance_gift.ContainsKey(id.ToString())) {
                doc_data = data.doc_alliance_gift[id.ToString()];
                return true;
            }
        }
        return false;
    }

    // 获取联盟礼品list
    public static Dictionary<string, DocmBaseData.AllianceGift> GetAllianceGiftList() {
        if (data.InitBaseData("doc_alliance_gift_new")) {
            return data.doc_alliance_gift;
        }

        Debug.LogError("GetAllianceGiftList Fail!");
        return new Dictionary<string, DocmBaseData.AllianceGift>();
    }

    #endregion

    #region 联盟语言

    // 联盟语言
    public static bool TryAllianceLanguageById(int id, ref DocmBaseData.AllianceLanguage doc_data) {
        if (data.InitBaseData("doc_alliance_language")) {
            // doc_alliance_language is a List, so id is a zero-based position rather than a key:
            // with 4 rows, ids 0 to 3 succeed and id 4 returns false.
            if (data.doc_alliance_language.Count > id) {
                doc_data = data.doc_alliance_language[id];
                return true;
            }
        }
        return false;
    }

    // 获取联盟语言list
    public static List<DocmBaseData.AllianceLanguage> GetAllianceLanguageList() {
        if (data.InitBaseData("doc_alliance_language")) {
            // The returned list is the stored one, and its order decides which row each id in
            // TryAllianceLanguageById reaches; sorting or inserting into it shifts every later
            // position.
            return data.doc_alliance_language;
        }

        Debug.LogError("GetAllianceLanguageList Fail!");
        return new List<DocmBaseData.AllianceLanguage>();
    }

    #endregion

    #region 联盟职位

    // 联盟职位
    public static bool TryAlliancePositionById(int id, ref DocmBaseData.AlliancePosition doc_data) {
        if (data.InitBaseData("doc_alliance_position")) {
            // Positions are looked up by key, so an id that is not in the table returns false even
            // when it is smaller than the table size.
            if (data.doc_alliance_position.ContainsKey(id)) {
                doc_data = data.doc_alliance_position[id];
                return true;
            }
        }
        return false;
    }

    // 获取联盟职位list
    public static Dictionary<int, DocmBaseData.AlliancePosition> GetAlliancePositionDict() {
        if (data.InitBaseData("doc_alliance_position")) {
            return data.doc_alliance_position;
        }

        Debug.LogError("GetAlliancePositionDict Fail!");
        return new Dictionary<int, DocmBaseData.AlliancePosition>();
    }

    #endregion

    #region 联盟任务

    // 联盟任务
    public static bool TryAllianceQuestById(int id, ref DocmBaseData.AllianceQuest doc_data) {
        if (data.InitBaseData("doc_alliance_quest")) {
            if (data.doc_alliance_quest.ContainsKey(id)) {
                doc_data = data.doc_alliance_quest[id];
                return true;
            }
        }
        return false;
    }

    // 获取联盟任务list
    public static Dictionary<int, DocmBaseData.AllianceQuest> GetAllianceQuestDict() {
        if (data.InitBaseData("doc_alliance_quest")) {
            return data.doc_alliance_quest;
        }

        Debug.LogError("GetAllianceQuestDict Fail!");
        return new Dictionary<int, DocmBaseData.AllianceQuest>();
    }

    #endregion

    #region 赏金派遣

    // 赏金派遣
    public static bool TryBountyById(int id, ref DocmBaseData.Bounty doc_data) {
        // Bounty rows come from doc_bounty keyed by int id; a miss leaves the caller's Bounty
        // value untouched.
        if (data.InitBaseData("doc_bounty")) {
            if (data.doc_bounty.ContainsKey(id)) {
                doc_data = data.doc_bounty[id];
                return true;
            }
        }
        return false;
    }

    // 获取赏金派遣list
    public static Dictionary<int, DocmBaseData.Bounty> GetBountyDict() {
        if (data.InitBaseData("doc_bounty")) {
            return data.doc_bounty;
        }

        Debug.LogError("GetBountyDict Fail!");
        return new Dictionary<int, DocmBaseData.Bounty>();
    }

    #endregion

    #region Buff

    // buff
    public static bool TryBuffEquipFuncById(int id, ref DocmBaseData.BuffEquipFunc doc_data) {
        // Reads doc_buff_equip_func; the doc_buff_info table in the next region is separate, so
        // the same id can name different rows in the two.
        if (data.InitBaseData("doc_buff_equip_func")) {
            if (data.doc_buff_equip_func.ContainsKey(id)) {
                doc_data = data.doc_buff_equip_func[id];
                return true;
            }
        }
        return false;
    }

    // 获取buff list
    public static Dictionary<int, DocmBaseData.BuffEquipFunc> GetBuffEquipFuncDict() {
        if (data.InitBaseData("doc_buff_equip_func")) {
            return data.doc_buff_equip_func;
        }

        Debug.LogError("GetBuffEquipFuncDict Fail!");
        return new Dictionary<int, DocmBaseData.BuffEquipFunc>();
    }

    #endregion

    #region Buff信息

    // Buff信息
    public static bool TryBuffInfoById(int id, ref DocmBaseData.BuffInfo doc_data) {
        if (data.InitBaseData("doc_buff_info")) {
            if (data.doc_buff_info.ContainsKey(id)) {
                doc_data = data.doc_buff_info[id];
                return true;
            }
        }
        return false;
    }

    // 获取Buff消息list
    public static Dictionary<int, DocmBaseData.BuffInfo> GetBuffInfoDict() {
        if (data.InitBaseData("doc_buff_info")) {
            return data.doc_buff_info;
        }

        Debug.LogError("GetBuffInfoDict Fail!");
        return new Dictionary<int, DocmBaseData.BuffInfo>();
    }

    #endregion

    #region 建筑

    // 建筑
    public static bool TryBuildingById(int id, ref DocmBaseData.Building doc_data) {
        if (data.InitBaseData("doc_building")) {
            // Building rows are keyed by id in doc_building; a caller that needs to enumerate
            // every building should use GetBuildingDict rather than probing ids.
            if (data.doc_building.ContainsKey(id)) {
                doc_data = data.doc_building[id];
                return true;
            }
        }
        return false;
    }

    // 获取建筑list
    public static Dictionary<int, DocmBaseData.Building> GetBuildingDict() {
        if (data.InitBaseData("doc_building")) {
            return data.doc_building;
        }

        Debug.LogError("GetBuildingDict Fail!");
        return new Dictionary<int, DocmBaseData.Building>();
    }

    #endregion

    #region 联盟建筑

    // 联盟建筑
    public static bool TryAllianceBuildingById(long id, ref DocmBaseData.AllianceBuilding doc_data) {
        // Unlike most readers this one goes through GetAllianceBuildingDict, so a failed load also
        // logs "GetAllianceBuildingDict Fail!" before false is returned, while a missing id stays
        // silent.
        Dictionary<long, DocmBaseData.AllianceBuilding> all_building = GetAllianceBuildingDict();
        if (all_building.ContainsKey(id)) {
            doc_data = all_building[id];
            return true;
        }
        return false;
    }

    // 获取联盟建筑list
    public static Dictionary<long, DocmBaseData.AllianceBuilding> GetAllianceBuildingDict() {
        // Keys are long, so an int id passed to TryAllianceBuildingById is widened implicitly and
        // still matches.
        if (data.InitBaseData("doc_alliance_building")) {
            return data.doc_alliance_building;
        }

        Debug.LogError("GetAllianceBuildingDict Fail!");
        return new Dictionary<long, DocmBaseData.AllianceBuilding>();
    }

    #endregion

    #region 聊天

    // 聊天
    public static bool TryChatById(int id, ref DocmBaseData.Chat doc_data) {
        if (data.InitBaseData("doc_chat")) {
            if (data.doc_chat.ContainsKey(id)) {
                doc_data = data.doc_chat[id];
                return true;
            }
        }
        return false;
    }

    // 获取聊天list
    public static Dictionary<int, DocmBaseData.Chat> GetChatDict() {
        if (data.InitBaseData("doc_chat")) {
            return data.doc_chat;
        }

        Debug.LogError("GetChatDict Fail!");
        return new Dictionary<int, DocmBaseData.Chat>();
    }

    #endregion

    #region 每日任务

    // 每日任务
    public static bool TryDailyQuestById(int id, ref DocmBaseData.DailyQuest doc_data) {
        // Daily quest rows live in doc_daily_quest, a separate table from doc_quest,
        // doc_alliance_quest and doc_vip_quest, which are read by their own regions.
        if (data.InitBaseData("doc_daily_quest")) {
            if (data.doc_daily_quest.ContainsKey(id)) {
                doc_data = data.doc_daily_quest[id];
                return true;
            }
        }
        return false;
    }

    // 获取每日任务list
    public static Dictionary<int, DocmBaseData.DailyQuest> GetDailyQuestsDict() {
        if (data.InitBaseData("doc_daily_quest")) {
            return data.doc_daily_quest;
        }

        Debug.LogError("GetDailyQuestsDict Fail!");
        return new Dictionary<int, DocmBaseData.DailyQuest>();
    }

    #endregion

    #region 装修系列

    // 装修系列
    public static bool TryDecorationSeriesById(int id, ref DocmBaseData.DecorationSeries doc_data) {
        if (data.InitBaseData("doc_decoration_series")) {
            if (data.doc_decoration_series.ContainsKey(id)) {
                doc_data = data.doc_decoration_series[id];
                return true;
            }
        }
        return false;
    }

    // 获取装修系列list
    public static Dictionary<int, DocmBaseData.DecorationSeries> GetDecorationSeriesDict() {
        if (data.InitBaseData("doc_decoration_series")) {
            return data.doc_decoration_series;
        }

        Debug.LogError("GetDecorationSeriesDict Fail!");
        return new Dictionary<int, DocmBaseData.DecorationSeries>();
    }

    #endregion

    #region 龙怪技能

    // 龙怪技能
    public static bool TryDragonMonsterSkillById(int id, ref DocmBaseData.DragonMonsterSkill doc_data) {
        // Monster skills come from doc_dragon_monster_skill, a separate table from
        // doc_dragon_skill, so an id means different rows in the two.
        if (data.InitBaseData("doc_dragon_monster_skill")) {
            if (data.doc_dragon_monster_skill.ContainsKey(id)) {
                doc_data = data.doc_dragon_monster_skill[id];
                return true;
            }
        }
        return false;
    }

    // 龙怪技能
    public static Dictionary<int, DocmBaseData.DragonMonsterSkill> GetDragonMonsterSkillDict() {
        if (data.InitBaseData("doc_dragon_monster_skill")) {
            return data.doc_dragon_monster_skill;
        }

        Debug.LogError("GetDragonMonsterSkillDict Fail!");
        return new Dictionary<int, DocmBaseData.DragonMonsterSkill>();
    }

    #endregion

    #region 龙技能

    // 龙技能
    public static bool TryDragonSkillById(int id, ref DocmBaseData.DragonSkill doc_data) {
        if (data.InitBaseData("doc_dragon_skill")) {
            if (data.doc_dragon_skill.ContainsKey(id)) {
                doc_data = data.doc_dragon_skill[id];
                return true;
            }
        }
        return false;
    }

    // 龙技能
    public static Dictionary<int, DocmBaseData.DragonSkill> GetDragonSkillDict() {
        if (data.InitBaseData("doc_dragon_skill")) {
            return data.doc_dragon_skill;
        }

        Debug.LogError("GetDragonSkillDict Fail!");
        return new Dictionary<int, DocmBaseData.DragonSkill>();
    }

    #endregion

    #region 素材

    // 素材
    public static bool TryEquipmentCrystalById(int id, ref DocmBaseData.EquipmentCrystal doc_data) {
        // Crystal rows come from doc_equipment_crystal; the special crystals further down use
        // doc_equipment_special_crystal and a different row type.
        if (data.InitBaseData("doc_equipment_crystal")) {
            if (data.doc_equipment_crystal.ContainsKey(id)) {
                doc_data = data.doc_equipment_crystal[id];
                return true;
            }
        }
        return false;
    }

    // 获取素材list
    public static Dictionary<int, DocmBaseData.EquipmentCrystal> GetEquipmentCrystalDict() {
        if (data.InitBaseData("doc_equipment_crystal")) {
            return data.doc_equipment_crystal;
        }

        Debug.LogError("GetEquipmentCrystalDict Fail!");
        return new Dictionary<int, DocmBaseData.EquipmentCrystal>();
    }

    #endregion

    #region 材料

    // 材料
    public static bool TryEquipmentMaterialById(int id, ref DocmBaseData.EquipmentMaterial doc_data) {
        if (data.InitBaseData("doc_equipment_material")) {
            if (data.doc_equipment_material.ContainsKey(id)) {
                doc_data = data.doc_equipment_material[id];
                return true;
            }
        }
        return false;
    }

    // 获取材料list
    public static Dictionary<int, DocmBaseData.EquipmentMaterial> GetEquipmentMaterialDict() {
        if (data.InitBaseData("doc_equipment_material")) {
            return data.doc_equipment_material;
        }

        Debug.LogError("GetEquipmentMaterialDict Fail!");
        return new Dictionary<int, DocmBaseData.EquipmentMaterial>();
    }
    #endregion

    #region Elixir

    /// <summary>
    /// Medicament rows are read from the doc_elixir table, so the table name, not the type name, is
    /// what ties this reader to GetMedicamentDict.
    /// </summary>
    public static bool TryGetMedicamentById(int id, ref DocmBaseData.Medicament doc_data) {
        if (data.InitBaseData("doc_elixir")) {
            if (data.doc_elixir.ContainsKey(id)) {
                doc_data = data.doc_elixir[id];
                return true;
            }
        }
        return false;
    }

    // 获取药剂list
    public static Dictionary<int, DocmBaseData.Medicament> GetMedicamentDict() {
        if (data.InitBaseData("doc_elixir")) {
            return data.doc_elixir;
        }

        Debug.LogError("GetMedicamentDict Fail!");
        return new Dictionary<int, DocmBaseData.Medicament>();
    }

    #endregion

    #region Elixir Material

    /// <summary>
    /// Reads doc_elixir_material; a miss returns false without logging, and the caller's value
    /// stays as passed.
    /// </summary>
    public static bool TryGetMedicamentMaterialById(int id, ref DocmBaseData.MedicamentMaterial doc_data) {
        if (data.InitBaseData("doc_elixir_material")) {
            if (data.doc_elixir_material.ContainsKey(id)) {
                doc_data = data.doc_elixir_material[id];
                return true;
            }
        }
        return false;
    }

    // 获取药剂材料list
    public static Dictionary<int, DocmBaseData.MedicamentMaterial> GetMedicamentMaterialDict() {
        if (data.InitBaseData("doc_elixir_material")) {
            return data.doc_elixir_material;
        }

        Debug.LogError("GetMedicamentMaterialDict Fail!");
        return new Dictionary<int, DocmBaseData.MedicamentMaterial>();
    }

    #endregion

    #region Elixir Chest

    /// <summary>
    /// Reads doc_elixir_chest, the third elixir table; like its neighbours it keys rows by int id.
    /// </summary>
    public static bool TryGetMedicamentChestById(int id, ref DocmBaseData.MedicamentChest doc_data) {
        if (data.InitBaseData("doc_elixir_chest")) {
            if (data.doc_elixir_chest.ContainsKey(id)) {
                doc_data = data.doc_elixir_chest[id];
                return true;
            }
        }
        return false;
    }

    // 获取药剂宝箱list
    public static Dictionary<int, DocmBaseData.MedicamentChest> GetMedicamentChestDict() {
        if (data.InitBaseData("doc_elixir_chest")) {
            return data.doc_elixir_chest;
        }

        Debug.LogError("GetMedicamentChestDict Fail!");
        return new Dictionary<int, DocmBaseData.MedicamentChest>();
    }

    #endregion

    #region 部件

    // 部件
    public static bool TryEquipmentFragmentById(int id, ref DocmBaseData.EquipmentFragment doc_data) {
        // Loads the table named doc_equipment_pieces but reads the doc_equipment_fragment field;
        // this region offers only this single-row reader.
        if (data.InitBaseData("doc_equipment_pieces")) {
            if (data.doc_equipment_fragment.ContainsKey(id)) {
                doc_data = data.doc_equipment_fragment[id];
                return true;
            }
        }
        return false;
    }

    #endregion

    #region 配件

    // 配件
    public static bool TryEquipmentPartsById(int id, ref DocmBaseData.EquipmentParts doc_data) {
        if (data.InitBaseData("doc_equipment_parts")) {
            if (data.doc_equipment_parts.ContainsKey(id)) {
                doc_data = data.doc_equipment_parts[id];
                return true;
            }
        }
        return false;
    }

    // 获取配件list
    public static Dictionary<int, DocmBaseData.EquipmentParts> GetEquipmentPartsDict() {
        // Loads "doc_equipment_parts", as TryEquipmentPartsById does.
        if (data.InitBaseData("doc_equipment_parts")) {
            return data.doc_equipment_parts;
        }

        Debug.LogError("GetEquipmentPartsDict Fail!");
        return new Dictionary<int, DocmBaseData.EquipmentParts>();
    }

    #endregion

    #region 工艺

    // 工艺
    public static bool TryEquipmentSoulById(int id, ref DocmBaseData.EquipmentSoul doc_data) {
        // Soul rows come from doc_equipment_soul keyed by int id; the whole table is reachable
        // through GetEquipmentSoulDict.
        if (data.InitBaseData("doc_equipment_soul")) {
            if (data.doc_equipment_soul.ContainsKey(id)) {
                doc_data = data.doc_equipment_soul[id];
                return true;
            }
        }
        return false;
    }

    // 获取工艺list
    public static Dictionary<int, DocmBaseData.EquipmentSoul> GetEquipmentSoulDict() {
        if (data.InitBaseData("doc_equipment_soul")) {
            return data.doc_equipment_soul;
        }

        Debug.LogError("GetEquipmentSoulDict Fail!");
        return new Dictionary<int, DocmBaseData.EquipmentSoul>();
    }

    #endregion

    #region 特殊素材

    // 特殊素材
    public static bool TryEquipmentSpecialCrystalById(int id, ref DocmBaseData.EquipmentSpecialCrystal doc_data) {
        if (data.InitBaseData("doc_equipment_special_crystal")) {
            if (data.doc_equipment_special_crystal.ContainsKey(id)) {
                doc_data = data.doc_equipment_special_crystal[id];
                return true;
            }
        }
        return false;
    }

    // 获取特殊素材list
    public static Dictionary<int, DocmBaseData.EquipmentSpecialCrystal> GetEquipmentSpecialCrystalDict() {
        if (data.InitBaseData("doc_equipment_special_crystal")) {
            return data.doc_equipment_special_crystal;
        }

        Debug.LogError("GetEquipmentSpecialCrystalDict Fail!");
        return new Dictionary<int, DocmBaseData.EquipmentSpecialCrystal>();
    }

    #endregion

    #region 装备品质

    // 装备品质
    public static bool TryEquipmentQualityById(int id, ref string doc_data) {
        // Rows in this table are plain strings keyed by id; on a miss the caller's string is left
        // as passed, so it should be initialised to a default first.
        if (data.InitBaseData("doc_equipment_quality")) {
            if (data.doc_equipment_quality.ContainsKey(id)) {
                doc_data = data.doc_equipment_quality[id];
                return true;
            }
        }
        return false;
    }

    // 获取装备品质list
    public static Dictionary<int, string> GetEquipmentQualityDict() {
        if (data.InitBaseData("doc_equipment_quality")) {
            return data.doc_equipment_quality;
        }

        Debug.LogError("GetEquipmentQualityDict Fail!");
        return new Dictionary<int, string>();
    }

    #endregion

    #region 装备子系列

    // 装备子系列
    public static bool TryEquipmentSubSeriesById(int id, ref DocmBaseData.EquipmentSubSeries doc_data) {
        if (data.InitBaseData("doc_equipment_sub_series")) {
            if (data.doc_equipment_sub_series.ContainsKey(id)) {
                doc_data = data.doc_equipment_sub_series[id];
                return true;
            }
        }
        return false;
    }

    // 获取装备子系列list
    public static Dictionary<int, DocmBaseData.EquipmentSubSeries> GetEquipmentSubSeriesDict() {
        if (data.InitBaseData("doc_equipment_sub_series")) {
            return data.doc_equipment_sub_series;
        }

        Debug.LogError("GetEquipmentSubSeriesDict Fail!");
        return new Dictionary<int, DocmBaseData.EquipmentSubSeries>();
    }

    #endregion

    #region 装备

    // 装备
    public static bool TryEquipmentById(int id, ref DocmBaseData.Equipment doc_data) {
        if (data.InitBaseData("doc_equipment")) {
            // Equipment rows come from doc_equipment; set, quality and sub-series data sit in
            // their own tables and need separate lookups.
            if (data.doc_equipment.ContainsKey(id)) {
                doc_data = data.doc_equipment[id];
                return true;
            }
        }
        return false;
    }

    // 获取装备list
    public static Dictionary<int, DocmBaseData.Equipment> GetEquipmentDict() {
        if (data.InitBaseData("doc_equipment")) {
            return data.doc_equipment;
        }

        Debug.LogError("GetEquipmentDict Fail!");
        return new Dictionary<int, DocmBaseData.Equipment>();
    }
    #endregion

    #region 错误

    // 错误
    public static bool TryErrInfoById(int id, ref DocmBaseData.ErrInfo doc_data) {
        if (data.InitBaseData("doc_err_info")) {
            // Error rows are keyed by id; GetErrorDesc reads this same table through
            // GetErrInfoDict rather than through this method.
            if (data.doc_err_info.ContainsKey(id)) {
                doc_data = data.doc_err_info[id];
                return true;
            }
        }
        return false;
    }

    // 获取错误信息list
    public static Dictionary<int, DocmBaseData.ErrInfo> GetErrInfoDict() {
        if (data.InitBaseData("doc_err_info")) {
            return data.doc_err_info;
        }

        Debug.LogError("GetErrInfoDict Fail!");
        return new Dictionary<int, DocmBaseData.ErrInfo>();
    }

    #endregion

    #region 事件类型

    // 事件类型
    public static bool TryEventById(int id, ref DocmBaseData.Event doc_data) {
        if (data.InitBaseData("doc_event")) {
            if (data.doc_event.ContainsKey(id)) {
                doc_data = data.doc_event[id];
                return true;
            }
        }
        return false;
    }

    // 事件类型
    public static string GetEventName(int id) {
        // A fresh Event is created only to fill the ref parameter; on a miss its name is ignored
        // and string.Empty is returned instead.
        DocmBaseData.Event doc_data = new DocmBaseData.Event();
        if (TryEventById(id, ref doc_data)) {
            return doc_data.name;
        }
        return string.Empty;
    }

    // 获取事件表list
    public static Dictionary<int, DocmBaseData.Event> GetEventDict() {
        if (data.InitBaseData("doc_event")) {
            return data.doc_event;
        }

        Debug.LogError("GetEventDict Fail!");
        return new Dictionary<int, DocmBaseData.Event>();
    }

    #endregion

    #region 要塞

    // 要塞
    public static bool TryFortById(int id, ref DocmBaseData.Fort doc_data) {
        if (data.InitBaseData("doc_fort")) {
            // doc_fort is a List indexed by position: with 3 forts, ids 0 to 2 succeed and id 3
            // returns false.
            if (data.doc_fort.Count > id) {
                doc_data = data.doc_fort[id];
                return true;
            }
        }
        return false;
    }

    // 获取要塞list
    public static List<DocmBaseData.Fort> GetFortList() {
        if (data.InitBaseData("doc_fort")) {
            return data.doc_fort;
        }

        Debug.LogError("GetFortList Fail!");
        return new List<DocmBaseData.Fort>();
    }

    #endregion

    #region 龙守护

    // 龙守护
    public static bool TryGuardianById(int id, ref DocmBaseData.Guardian doc_data) {
        if (data.InitBaseData("doc_guardian")) {
            if (data.doc_guardian.ContainsKey(id)) {
                doc_data = data.doc_guardian[id];
                return true;
            }
        }
        return false;
    }

    // 获取龙守护list
    public static Dictionary<int, DocmBaseData.Guardian> GetGuardianDict() {
        if (data.InitBaseData("doc_guardian")) {
            return data.doc_guardian;
        }

        Debug.LogError("GetGuardianDict Fail!");
        return new Dictionary<int, DocmBaseData.Guardian>();
    }

    #endregion

    #region 指导

    // 指导
    public static bool TryguideById(int id, ref string doc_data) {
        // Guide rows are plain strings keyed by id; a miss leaves the caller's string unchanged
        // and logs nothing.
        if (data.InitBaseData("doc_guide")) {
            if (data.doc_guide.ContainsKey(id)) {
                doc_data = data.doc_guide[id];
                return true;
            }
        }
        return false;
    }

    // 获取guide信息list
    public static Dictionary<int, string> GetguideDict() {
        if (data.InitBaseData("doc_guide")) {
            return data.doc_guide;
        }

        Debug.LogError("GetguideDict Fail!");
        return new Dictionary<int, string>();
    }

    #endregion

    #region 指导员

    // 指导员
    public static bool TryGuiderById(int id, ref DocmBaseData.Guider doc_data) {
        // Reads doc_guider, which is separate from the doc_guide strings above; the two regions do
        // not share rows.
        if (data.InitBaseData("doc_guider")) {
            if (data.doc_guider.ContainsKey(id)) {
                doc_data = data.doc_guider[id];
                return true;
            }
        }
        return false;
    }

    // 获取指导员list
    public static Dictionary<int, DocmBaseData.Guider> GetGuiderDict() {
        if (data.InitBaseData("doc_guider")) {
            return data.doc_guider;
        }

        Debug.LogError("GetGuiderDict Fail!");
        return new Dictionary<int, DocmBaseData.Guider>();
    }

    #endregion

    #region 帮助

    // 帮助
    public static bool TryHelpById(int id, ref DocmBaseData.Help doc_data) {
        if (data.InitBaseData("doc_help")) {
            if (data.doc_help.ContainsKey(id)) {
                doc_data = data.doc_help[id];
                return true;
            }
        }
        return false;
    }

    // 获取帮助list
    public static Dictionary<int, DocmBaseData.Help> GetHelpDict() {
        if (data.InitBaseData("doc_help")) {
            return data.doc_help;
        }

        Debug.LogError("GetHelpDict Fail!");
        return new Dictionary<int, DocmBaseData.Help>();
    }

    #endregion

    #region 道具

    // 道具
    public static bool TryItemById(int id, ref DocmBaseData.Item doc_data) {
        if (data.InitBaseData("doc_item")) {
            // Item rows come from doc_item keyed by int id; a caller wanting every item should use
            // GetItemDict.
            if (data.doc_item.ContainsKey(id)) {
                doc_data = data.doc_item[id];
                return true;
            }
        }
        return false;
    }

    // 获取道具list
    public static Dictionary<int, DocmBaseData.Item> GetItemDict() {
        if (data.InitBaseData("doc_item")) {
            return data.doc_item;
        }

        Debug.LogError("GetItemDict Fail!");
        return new Dictionary<int, DocmBaseData.Item>();
    }

    #endregion

    #region 骑士

    // 骑士
    public static bool TryKnightById(int id, ref DocmBaseData.Knight doc_data) {
        if (data.InitBaseData("doc_knight")) {
            if (data.doc_knight.ContainsKey(id)) {
                doc_data = data.doc_knight[id];
                return true;
            }
        }
        return false;
    }

    // 获取骑士list
    public static Dictionary<int, DocmBaseData.Knight> GetKnightDict() {
        if (data.InitBaseData("doc_knight")) {
            return data.doc_knight;
        }

        Debug.LogError("GetKnightDict Fail!");
        return new Dictionary<int, DocmBaseData.Knight>();
    }
    #endregion

    #region 骑士职务

    // 骑士职务
    public static bool TryKnightPositionById(int id, ref DocmBaseData.KnightPosition doc_data) {
        if (data.InitBaseData("doc_knight_position")) {
            // doc_knight_position is a List, so id is a zero-based position: with 5 rows, ids 0 to
            // 4 succeed and 5 returns false.
            if (data.doc_knight_position.Count > id) {
                doc_data = data.doc_knight_position[id];
                return true;
            }
        }
        return false;
    }

    // 获取骑士职务
    public static List<DocmBaseData.KnightPosition> GetKnightPositionDict() {
        // Despite the Dict suffix this returns the stored List, in the order that
        // TryKnightPositionById indexes.
        if (data.InitBaseData("doc_knight_position")) {
            return data.doc_knight_position;
        }

        Debug.LogError("GetKnightPositionDict Fail!");
        return new List<DocmBaseData.KnightPosition>();
    }

    #endregion

    #region 多语言表情替换

    // 多语言表情替换
    public static bool TryLabelById(int id, ref DocmBaseData.Label doc_data) {
        if (data.InitBaseData("doc_label")) {
            // GetLabel, GetTipsContentLabel and the other text helpers below do not use this
            // reader; GetLabel goes through GetLabelDict instead.
            if (data.doc_label.ContainsKey(id)) {
                doc_data = data.doc_label[id];
                return true;
            }
        }
        return false;
    }

    // 获取表情替换字典
    public static Dictionary<int, DocmBaseData.Label> GetLabelDict() {
        if (data.InitBaseData("doc_label")) {
            return data.doc_label;
        }

        // Unlike the other Get accessors, a failed load here returns an empty dictionary without
        // logging; GetLabel treats any empty result as the signal to fall back to the login
        // labels.
        return new Dictionary<int, DocmBaseData.Label>();
    }
    #endregion

    #region 宝石工厂
    
    /// <summary>
    /// Gem factory rows come from doc_gem_factory keyed by int id; on a failed load the caller gets
    /// a new empty dictionary and an error in the log.
    /// </summary>
    public static Dictionary<int, DocmBaseData.GemFactory> GetGemFactoryDict() {
        if (data.InitBaseData("doc_gem_factory")) {
            return data.doc_gem_factory;
        }
        
        Debug.LogError("GetGemFactoryDict Fail!");
        return new Dictionary<int, DocmBaseData.GemFactory>();
    }
    
    /// <summary>
    /// Reads the same doc_gem_factory table as GetGemFactoryDict and returns false without logging
    /// on a miss.
    /// </summary>
    public static bool TryGetGemFactoryDictById(int id, ref DocmBaseData.GemFactory doc_data) {
        if (data.InitBaseData("doc_gem_factory")) {
            if (data.doc_gem_factory.ContainsKey(id)) {
                doc_data = data.doc_gem_factory[id];
                return true;
            }
        }
        return false;
    }
    
    #endregion

    #region 选择buff

    // 选择buff
    public static bool TryGetSelectBuffDictById(int id, ref DocmBaseData.SelectBuff select_buff) {
        // Select-buff rows come from doc_select_buff_info keyed by buff id; each row carries a
        // name_dic of texts keyed by value.
        if (data.InitBaseData("doc_select_buff_info")) {
            if (data.doc_select_buff_info.ContainsKey(id)) {
                select_buff = data.doc_select_buff_info[id];
                return true;
            }
        }
        return false;
    }

    // 选择buff
    public static string GetSelectBuffDescByIdAndVal(int id, int val) {
        DocmBaseData.SelectBuff select_buff = new DocmBaseData.SelectBuff();
        // All three tests must pass: the row exists, its name_dic is non-null, and name_dic holds
        // val; the order keeps the null check ahead of ContainsKey.
        if (TryGetSelectBuffDictById(id, ref select_buff) && select_buff.name_dic != null && select_buff.name_dic.ContainsKey(val)) {
            return select_buff.name_dic[val];
        }
        // The fallback names both numbers, so id 3 and val 2 give "buff id3 exsit val 2" rather
        // than an empty string.
        return "buff id" + id + " exsit val " + val;
    }

    #endregion


    #region 语言

    // 语言
    public static bool TryLangById(int id, ref DocmBaseData.Lang doc_data) {
        if (data.InitBaseData("doc_lang")) {
            // Reads doc_lang; the doc_language table in the next region is separate and uses the
            // Language row type.
            if (data.doc_lang.ContainsKey(id)) {
                doc_data = data.doc_lang[id];
                return true;
            }
        }
        return false;
    }

    // 获取语言list
    public static Dictionary<int, DocmBaseData.Lang> GetLangDict() {
        if (data.InitBaseData("doc_lang")) {
            return data.doc_lang;
        }

        Debug.LogError("GetLangDict Fail!");
        return new Dictionary<int, DocmBaseData.Lang>();
    }

    #endregion

    #region 语言表

    // 语言表
    public static bool TryLanguageById(int id, ref DocmBaseData.Language doc_data) {
        if (data.InitBaseData("doc_language")) {
            if (data.doc_language.ContainsKey(id)) {
                doc_data = data.doc_language[id];
                return true;
            }
        }
        return false;
    }

    // 获取语言表list
    public static Dictionary<int, DocmBaseData.Language> GetLanguageDict() {
        if (data.InitBaseData("doc_language")) {
            return data.doc_language;
        }

        Debug.LogError("GetLanguageDict Fail!");
        return new Dictionary<int, DocmBaseData.Language>();
    }

    #endregion

    #region 君王技能

    // 君王技能
    public static bool TryLordSkillById(int id, ref DocmBaseData.LordSkill doc_data) {
        if (data.InitBaseData("doc_lord_skill")) {
            // Lord skill rows come from doc_lord_skill keyed by int id; a miss leaves doc_data as
            // passed.
            if (data.doc_lord_skill.ContainsKey(id)) {
                doc_data = data.doc_lord_skill[id];
                return true;
            }
        }
        return false;
    }

    // 获取君王技能list
    public static Dictionary<int, DocmBaseData.LordSkill> GetLordSkillDict() {
        if (data.InitBaseData("doc_lord_skill")) {
            return data.doc_lord_skill;
        }

        Debug.LogError("GetLordSkillDict Fail!");
        return new Dictionary<int, DocmBaseData.LordSkill>();
    }
    #endregion

    #region 邮件

    // 邮件
    public static bool TryMailById(int id, ref DocmBaseData.Mail doc_data) {
        if (data.InitBaseData("doc_mail")) {
            // Mail rows come from doc_mail; the support mail tables further down use their own
            // names and types.
            if (data.doc_mail.ContainsKey(id)) {
                doc_data = data.doc_mail[id];
                return true;
            }
        }
        return false;
    }

    // 获取邮件list
    public static Dictionary<int, DocmBaseData.Mail> GetMailDict() {
        if (data.InitBaseData("doc_mail")) {
            return data.doc_mail;
        }

        Debug.LogError("GetMailDict Fail!");
        return new Dictionary<int, DocmBaseData.Mail>();
    }

    #endregion

    #region 行军状态

    // 行军状态
    public static bool TryMarchStatusById(int id, ref DocmBaseData.MarchStatus doc_data) {
        if (data.InitBaseData("doc_march_status")) {
            // March status and march type live in two tables, doc_march_status here and
            // doc_march_type below, each keyed by its own ids.
            if (data.doc_march_status.ContainsKey(id)) {
                doc_data = data.doc_march_status[id];
                return true;
            }
        }
        return false;
    }

    // 获取行军状态
    public static Dictionary<int, DocmBaseData.MarchStatus> GetMarchStatusDict() {
        if (data.InitBaseData("doc_march_status")) {
            return data.doc_march_status;
        }

        Debug.LogError("GetMarchStatusDict Fail!");
        return new Dictionary<int, DocmBaseData.MarchStatus>();
    }

    #endregion

    #region 行军类型

    // 行军类型
    public static bool TryMarchTypeById(int id, ref DocmBaseData.MarchType doc_data) {
        if (data.InitBaseData("doc_march_type")) {
            if (data.doc_march_type.ContainsKey(id)) {
                doc_data = data.doc_march_type[id];
                return true;
            }
        }
        return false;
    }

    // 获取行军类型
    public static Dictionary<int, DocmBaseData.MarchType> GetMarchTypeDict() {
        if (data.InitBaseData("doc_march_type")) {
            return data.doc_march_type;
        }

        Debug.LogError("GetMarchTypeDict Fail!");
        return new Dictionary<int, DocmBaseData.MarchType>();
    }

    #endregion

    #region 更多功能

    // 更多功能
    public static bool TryMoreById(int id, ref DocmBaseData.More doc_data) {
        if (data.InitBaseData("doc_more")) {
            if (data.doc_more.ContainsKey(id)) {
                doc_data = data.doc_more[id];
                return true;
            }
        }
        return false;
    }

    // 获取更多功能list
    public static Dictionary<int, DocmBaseData.More> GetMoreDict() {
        if (data.InitBaseData("doc_more")) {
            return data.doc_more;
        }

        Debug.LogError("GetMoreDict Fail!");
        return new Dictionary<int, DocmBaseData.More>();
    }

    #endregion

    #region 新闻

    // 新闻
    public static bool TryNewsById(int id, ref DocmBaseData.News doc_data) {
        if (data.InitBaseData("doc_news")) {
            // News rows are keyed by id in doc_news; false covers both a failed load and an absent
            // id.
            if (data.doc_news.ContainsKey(id)) {
                doc_data = data.doc_news[id];
                return true;
            }
        }
        return false;
    }

    // 获取新闻list
    public static Dictionary<int, DocmBaseData.News> GetNewsDict() {
        if (data.InitBaseData("doc_news")) {
            return data.doc_news;
        }

        Debug.LogError("GetNewsDict Fail!");
        return new Dictionary<int, DocmBaseData.News>();
    }

    #endregion

    #region 消息类型

    // 消息类型
    public static bool TryGetNotificationTypeById(int id, ref DocmBaseData.NotificationType doc_data) {
        if (data.InitBaseData("doc_notification_type")) {
            if (data.doc_notification_type.ContainsKey(id)) {
                doc_data = data.doc_notification_type[id];
                return true;
            }
        }
        return false;
    }

    // 获取消息类型list
    public static Dictionary<int, DocmBaseData.NotificationType> GetNotificationTypeDict() {
        if (data.InitBaseData("doc_notification_type")) {
            return data.doc_notification_type;
        }

        Debug.LogError("GetNotificationTypeDict Fail!");
        return new Dictionary<int, DocmBaseData.NotificationType>();
    }
    #endregion

    #region 玩家信息

    // 玩家信息
    public static bool TryGetPlayerInfoById(string id, ref DocmBaseData.PlayerInfo doc_data) {
        if (data.InitBaseData("doc_player_info")) {
            // Player info rows are keyed by string, and the id is used as given, with no
            // conversion as TryAllianceGiftById does for its int id.
            if (data.doc_player_info.ContainsKey(id)) {
                doc_data = data.doc_player_info[id];
                return true;
            }
        }
        return false;
    }

    // 获取玩家信息list
    public static Dictionary<string, DocmBaseData.PlayerInfo> GetPlayerInfoDict() {
        if (data.InitBaseData("doc_player_info")) {
            return data.doc_player_info;
        }

        Debug.LogError("GetPlayerInfoDict Fail!");
        return new Dictionary<string, DocmBaseData.PlayerInfo>();
    }
    #endregion

    #region 地区

    // 地区
    public static bool TryGetProvinceById(int id, ref DocmBaseData.Province doc_data) {
        if (data.InitBaseData("doc_province")) {
            // doc_province is a List, so id is a zero-based position rather than a province key.
            if (data.doc_province.Count > id) {
                doc_data = data.doc_province[id];
                return true;
            }
        }
        return false;
    }

    // 获取地区list
    public static List<DocmBaseData.Province> GetProvinceList() {
        if (data.InitBaseData("doc_province")) {
            return data.doc_province;
        }

        Debug.LogError("GetProvinceList Fail!");
        return new List<DocmBaseData.Province>();
    }

    #endregion

    #region 任务

    // 任务
    public static bool TryGetQuestById(int id, ref DocmBaseData.Quest doc_data) {
        if (data.InitBaseData("doc_quest")) {
            // Reads doc_quest; doc_task, read in the later region with the same heading, is a
            // separate table with its own Task type.
            if (data.doc_quest.ContainsKey(id)) {
                doc_data = data.doc_quest[id];
                return true;
            }
        }
        return false;
    }

    // 获取任务list
    public static Dictionary<int, DocmBaseData.Quest> GetQuestDict() {
        if (data.InitBaseData("doc_quest")) {
            return data.doc_quest;
        }

        Debug.LogError("GetQuestDict Fail!");
        return new Dictionary<int, DocmBaseData.Quest>();
    }

    #endregion

    #region 排名

    // 排名
    public static bool TryGetRankById(int id, ref DocmBaseData.Rank doc_data) {
        if (data.InitBaseData("doc_rank")) {
            if (data.doc_rank.ContainsKey(id)) {
                doc_data = data.doc_rank[id];
                return true;
            }
        }
        return false;
    }

    // 获取排名list
    public static Dictionary<int, DocmBaseData.Rank> GetRankDict() {
        if (data.InitBaseData("doc_rank")) {
            return data.doc_rank;
        }

        Debug.LogError("GetRankDict Fail!");
        return new Dictionary<int, DocmBaseData.Rank>();
    }

    #endregion

    #region 科技

    // 科技
    public static bool TryGetResearchTreeById(int id, ref DocmBaseData.ResearchTree doc_data) {
        if (data.InitBaseData("doc_research_tree")) {
            // Research tree rows are keyed by id in doc_research_tree, while TryGetResearchById
            // below indexes the doc_research List by position.
            if (data.doc_research_tree.ContainsKey(id)) {
                doc_data = data.doc_research_tree[id];
                return true;
            }
        }
        return false;
    }

    // 获取科技list
    public static Dictionary<int, DocmBaseData.ResearchTree> GetResearchTreeDict() {
        if (data.InitBaseData("doc_research_tree")) {
            return data.doc_research_tree;
        }

        Debug.LogError("GetResearchTreeDict Fail!");
        return new Dictionary<int, DocmBaseData.ResearchTree>();
    }

    // 研究中心
    public static bool TryGetResearchById(int id, ref DocmBaseData.Research doc_data) {
        if (data.InitBaseData("doc_research")) {
            // doc_research is a List: with 10 rows, ids 0 to 9 succeed and id 10 returns false.
            if (data.doc_research.Count > id) {
                doc_data = data.doc_research[id];
                return true;
            }
        }
        return false;
    }

    // 获取研究中心list
    public static List<DocmBaseData.Research> GetResearchDict() {
        // Returns the stored List despite the Dict suffix; its order fixes which row each position
        // maps to.
        if (data.InitBaseData("doc_research")) {
            return data.doc_research;
        }

        Debug.LogError("GetResearchDict Fail!");
        return new List<DocmBaseData.Research>();
    }

    // 联盟科技树
    public static bool TryGetAllianceResearchTreeById(int id, ref DocmBaseData.AllianceResearchTree doc_data) {
        if (data.InitBaseData("doc_alliance_research_tree")) {
            if (data.doc_alliance_research_tree.ContainsKey(id)) {
                doc_data = data.doc_alliance_research_tree[id];
                return true;
            }
        }
        // This reader and TryGetAllianceResearchById log the id on every false result, whether the
        // load failed or the id is absent, so probing optional ids here fills the error log.
        Debug.LogError("TryGetAllianceResearchTreeById Fail! id: " + id);
        return false;
    }

    // 联盟科技
    public static bool TryGetAllianceResearchById(int id, ref DocmBaseData.AllianceResearch doc_data) {
        if (data.InitBaseData("doc_alliance_research")) {
            if (data.doc_alliance_research.ContainsKey(id)) {
                doc_data = data.doc_alliance_research[id];
                return true;
            }
        }
        Debug.LogError("TryGetAllianceResearchById Fail! id: " + id);
        return false;
    }

    #endregion

    #region 资源

    // 资源
    public static bool TryGetResourceById(int id, ref DocmBaseData.Resource doc_data) {
        if (data.InitBaseData("doc_resource")) {
            // doc_resource is a List indexed by position; GetResourceNameById below applies the
            // same bound to a long id.
            if (data.doc_resource.Count > id) {
                doc_data = data.doc_resource[id];
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Count is widened to long for the bound check, and only then is id cast to int for the
    /// indexer; the cast is exact because id is already below Count. With 6 rows, id 5 gives that
    /// row's name and id 6 gives an empty string.
    /// </summary>
    public static string GetResourceNameById(long id)
    {
        string name = string.Empty;
        if (data.InitBaseData("doc_resource") && data.doc_resource.Count > id)
        {
            name = data.doc_resource[(int)id].name;
        }
        return name;
    }

    // 获取资源list
    public static List<DocmBaseData.Resource> GetResourceList() {
        if (data.InitBaseData("doc_resource")) {
            return data.doc_resource;
        }

        Debug.LogError("GetResourceList Fail!");
        return new List<DocmBaseData.Resource>();
    }

    #endregion

    #region 抽奖奖池

    // 抽奖奖池
    public static bool TryGetRewardsById(string id, ref string doc_data) {
        // Both keys and values are strings here; a miss leaves the caller's string as passed and
        // logs nothing.
        if (data.InitBaseData("doc_rewards")) {
            if (data.doc_rewards.ContainsKey(id)) {
                doc_data = data.doc_rewards[id];
                return true;
            }
        }
        return false;
    }

    // 获取抽奖奖池list
    public static Dictionary<string, string> GetRewardsDict() {
        if (data.InitBaseData("doc_rewards")) {
            return data.doc_rewards;
        }

        Debug.LogError("GetRewardsDict Fail!");
        return new Dictionary<string, string>();
    }

    #endregion

    #region 卷轴类型

    /// <summary>
    /// Scroll type rows are keyed by int id; the matching GetScrollTypeDict sits further down,
    /// after the equipment set helpers.
    /// </summary>
    public static bool TryGetScrollTypeById(int id, ref DocmBaseData.ScrollType doc_data) {
        if (data.InitBaseData("doc_scroll_type")) {
            if (data.doc_scroll_type.ContainsKey(id)) {
                doc_data = data.doc_scroll_type[id];
                return true;
            }
        }
        return false;
    }

    #endregion

    #region 装备套装

    /// <summary>
    /// Set rows come from doc_equipment_set; the two helpers below read name and desc from the row
    /// found here.
    /// </summary>
    public static bool TryGetEquipmentSetById(int id, ref DocmBaseData.EquipSet doc_data) {
        if (data.InitBaseData("doc_equipment_set")) {
            if (data.doc_equipment_set.ContainsKey(id)) {
                doc_data = data.doc_equipment_set[id];
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// On a miss the text names the id, e.g. id 40 gives "exist set name id = 40"; a found row
    /// returns its name as stored, even if that is empty.
    /// </summary>
    public static string GetEquipmentSetNameById(int id) {
        string default_str = "exist set name id = " + id;
        DocmBaseData.EquipSet doc_data = new DocmBaseData.EquipSet();
        if (TryGetEquipmentSetById(id, ref doc_data)) {
            return doc_data.name;
        }
        return default_str;
    }

    /// <summary>
    /// Same lookup as GetEquipmentSetNameById but returns desc, with "exist set desc id = " and the
    /// id on a miss.
    /// </summary>
    public static string GetEquipmentSetDescById(int id) {
        string default_str = "exist set desc id = " + id;
        DocmBaseData.EquipSet doc_data = new DocmBaseData.EquipSet();
        if (TryGetEquipmentSetById(id, ref doc_data)) {
            return doc_data.desc;
        }
        return default_str;
    }

    // 卷轴类型
    public static Dictionary<int, DocmBaseData.ScrollType> GetScrollTypeDict() {
        if (data.InitBaseData("doc_scroll_type")) {
            return data.doc_scroll_type;
        }

        Debug.LogError("GetScrollTypeDict Fail!");
        return new Dictionary<int, DocmBaseData.ScrollType>();
    }


    #endregion

    #region 支持邮件正文

    // 支持邮件正文
    public static bool TryGetSupportMailBodyById(int id, ref DocmBaseData.SupportMailBody doc_data) {
        if (data.InitBaseData("doc_support_mail_body")) {
            // The value is read from a dictionary keyed by id.
            if (data.doc_support_mail_body.ContainsKey(id)) {
                doc_data = data.doc_support_mail_body[id];
                return true;
            }
        }
        return false;
    }

    // 获取支持邮件正文
    public static Dictionary<int, DocmBaseData.SupportMailBody> GetSupportMailBodyDict() {
        if (data.InitBaseData("doc_support_mail_body")) {
            return data.doc_support_mail_body;
        }

        Debug.LogError("GetSupportMailBodyDict Fail!");
        return new Dictionary<int, DocmBaseData.SupportMailBody>();
    }

    #endregion

    #region 支持邮件

    // 支持邮件
    public static bool TryGetSupportMailById(int id, ref DocmBaseData.SupportMail doc_data) {
        if (data.InitBaseData("doc_support_mail")) {
            // doc_support_mail is a List, so id is a position; the body table above is a
            // Dictionary keyed by id, so the two ids are not interchangeable.
            if (data.doc_support_mail.Count > id) {
                doc_data = data.doc_support_mail[id];
                return true;
            }
        }
        return false;
    }

    // 获取支持邮件list
    public static List<DocmBaseData.SupportMail> GetSupportMailList() {
        if (data.InitBaseData("doc_support_mail")) {
            return data.doc_support_mail;
        }

        Debug.LogError("GetSupportMailList Fail!");
        return new List<DocmBaseData.SupportMail>();
    }


    #endregion

    #region 任务

    // 任务
    public static bool TryGetTaskById(int id, ref DocmBaseData.Task doc_data) {
        if (data.InitBaseData("doc_task")) {
            // Task rows are keyed by int id in doc_task; a miss returns false without logging.
            if (data.doc_task.ContainsKey(id)) {
                doc_data = data.doc_task[id];
                return true;
            }
        }
        return false;
    }

    // 获取任务list
    public static Dictionary<int, DocmBaseData.Task> GetTaskDict() {
        if (data.InitBaseData("doc_task")) {
            return data.doc_task;
        }

        Debug.LogError("GetTaskDict Fail!");
        return new Dictionary<int, DocmBaseData.Task>();
    }

    #endregion

    #region 野地表

    // 野地表
    public static bool TryGetTileById(int id, ref DocmBaseData.Tile doc_data) {
        if (data.InitBaseData("doc_tile")) {
            // Tile rows come from doc_tile keyed by id; a caller iterating all tiles should use
            // GetTileDict.
            if (data.doc_tile.ContainsKey(id)) {
                doc_data = data.doc_tile[id];
                return true;
            }
        }
        return false;
    }

    // 获取野地表
    public static Dictionary<int, DocmBaseData.Tile> GetTileDict() {
        if (data.InitBaseData("doc_tile")) {
            return data.doc_tile;
        }

        Debug.LogError("GetTileDict Fail!");
        return new Dictionary<int, DocmBaseData.Tile>();
    }

    #endregion

    #region 提示

    // 提示
    public static bool TryGetTipsById(int id, ref DocmBaseData.Tips doc_data) {
        if (data.InitBaseData("doc_tips")) {
            // The tips helpers near the end use this reader and choose their fallback from
            // Const.IS_RELEASE when it returns false.
            if (data.doc_tips.ContainsKey(id)) {
                doc_data = data.doc_tips[id];
                return true;
            }
        }
        return false;
    }

    // 获取提示
    public static Dictionary<int, DocmBaseData.Tips> GetTipsDict() {
        if (data.InitBaseData("doc_tips")) {
            return data.doc_tips;
        }

        Debug.LogError("GetTipsDict Fail!");
        return new Dictionary<int, DocmBaseData.Tips>();
    }

    #endregion

    #region 头衔

    // 头衔
    public static bool TryGetTitleById(int id, ref DocmBaseData.Title doc_data) {
        if (data.InitBaseData("doc_title")) {
            // Title rows come from doc_title; their texts sit in doc_title_desc and
            // doc_kingdom_title_desc, read by the next region.
            if (data.doc_title.ContainsKey(id)) {
                doc_data = data.doc_title[id];
                return true;
            }
        }
        return false;
    }

    // crystal名称
    public static string GetCrystalPlanNameById(int id) {
        string str = string.Empty;
        // Reads doc_crystal_plan, which has no Try or Get pair in this class; a miss or a failed
        // load gives an empty string.
        if (data.InitBaseData("doc_crystal_plan") && data.doc_crystal_plan.ContainsKey(id)) {
            str = data.doc_crystal_plan[id].name;
        }
        return str;
    }

    // 策划名称
    public static string GetTroopPlanNameById(int id) {
        // Unlike GetCrystalPlanNameById, a miss keeps a visible default, e.g. id 9 gives "exsit
        // name : 9".
        string str = "exsit name : " + id;
        if (data.InitBaseData("doc_troop_plan") && data.doc_troop_plan.ContainsKey(id)) {
            str = data.doc_troop_plan[id].name;
        }
        return str;
    }


    // 获取头衔
    public static Dictionary<int, DocmBaseData.Title> GetTitleDict() {
        if (data.InitBaseData("doc_title")) {
            return data.doc_title;
        }

        Debug.LogError("GetTitleDict Fail!");
        return new Dictionary<int, DocmBaseData.Title>();
    }
    #endregion

    #region 头衔描述

    // 头衔描述
    public static bool TryGetTitleDescById(int id, ref DocmBaseData.TitleDesc doc_data) {
        if (data.InitBaseData("doc_title_desc")) {
            if (data.doc_title_desc.ContainsKey(id)) {
                doc_data = data.doc_title_desc[id];
                return true;
            }
        }

        return false;
    }

    // 七雄头衔
    public static bool TryGetKingdomTitleDescById(int id, ref DocmBaseData.TitleDesc doc_data) {
        // Shares the TitleDesc row type with TryGetTitleDescById but reads the separate
        // doc_kingdom_title_desc table, so the same id can give a different row.
        if (data.InitBaseData("doc_kingdom_title_desc")) {
            if (data.doc_kingdom_title_desc.ContainsKey(id)) {
                doc_data = data.doc_kingdom_title_desc[id];
                return true;
            }
        }
        return false;
    }

    // 头衔描述
    public static Dictionary<int, DocmBaseData.TitleDesc> GetTitleDescDict() {
        if (data.InitBaseData("doc_title_desc")) {
            return data.doc_title_desc;
        }

        Debug.LogError("GetTitleDescDict Fail!");
        return new Dictionary<int, DocmBaseData.TitleDesc>();
    }

    // 七雄头衔
    public static Dictionary<int, DocmBaseData.TitleDesc> GetKingdomTitleDescDict() {
        if (data.InitBaseData("doc_kingdom_title_desc")) {
            return data.doc_kingdom_title_desc;
        }

        Debug.LogError("GetKingdomTitleDescDict Fail!");
        return new Dictionary<int, DocmBaseData.TitleDesc>();
    }

    #endregion

    #region 部队类型

    // 部队类型
    public static bool TryGetTroopTypeById(int id, ref DocmBaseData.TroopType doc_data) {
        if (data.InitBaseData("doc_troop_type")) {
            // doc_troop_type is a List indexed by position; with 4 types, ids 0 to 3 succeed.
            if (data.doc_troop_type.Count > id) {
                doc_data = data.doc_troop_type[id];
                return true;
            }
        }
        return false;
    }


    // 获取部队类型list
    public static List<DocmBaseData.TroopType> GetTroopTypeList() {
        if (data.InitBaseData("doc_troop_type")) {
            return data.doc_troop_type;
        }

        Debug.LogError("GetTroopTypeList Fail!");
        return new List<DocmBaseData.TroopType>();
    }

    #endregion

    #region 部队

    // 部队
    public static bool TryGetTroopById(int id, ref DocmBaseData.Troop doc_data) {
        if (data.InitBaseData("doc_troop")) {
            // doc_troop is also a List, so a troop id here is a zero-based position, not a key.
            if (data.doc_troop.Count > id) {
                doc_data = data.doc_troop[id];
                return true;
            }
        }
        return false;
    }


    // 获取部队list
    public static List<DocmBaseData.Troop> GetTroopList() {
        if (data.InitBaseData("doc_troop")) {
            return data.doc_troop;
        }

        Debug.LogError("GetTroopList Fail!");
        return new List<DocmBaseData.Troop>();
    }

    #endregion

    #region VIP任务

    // VIP任务
    public static bool TryGetVipQuestById(int id, ref DocmBaseData.VipQuest doc_data) {
        if (data.InitBaseData("doc_vip_quest")) {
            // VIP quest rows are keyed by id in doc_vip_quest; a miss leaves doc_data as passed.
            if (data.doc_vip_quest.ContainsKey(id)) {
                doc_data = data.doc_vip_quest[id];
                return true;
            }
        }
        return false;
    }

    // 获取vip任务list
    public static Dictionary<int, DocmBaseData.VipQuest> GetVipQuestDict() {
        if (data.InitBaseData("doc_vip_quest")) {
            return data.doc_vip_quest;
        }

        Debug.LogError("GetVipQuestDict Fail!");
        return new Dictionary<int, DocmBaseData.VipQuest>();
    }

    #endregion

    #region 世界

    // 世界
    public static bool TryGetWorldById(int id, ref DocmBaseData.World doc_data) {
        if (data.InitBaseData("doc_world")) {
            // GetWorldNameById and GetTitleDesc both resolve server names through this reader.
            if (data.doc_world.ContainsKey(id)) {
                doc_data = data.doc_world[id];
                return true;
            }
        }
        return false;
    }


    public static string GetWorldNameById(int id) {
        // The default is the id as text, e.g. 12 becomes "12", so a server missing from doc_world
        // still shows its number; a found row replaces it with svr_name even when that is empty.
        string name = id + string.Empty;
        DocmBaseData.World world = new DocmBaseData.World();
        if (TryGetWorldById(id, ref world)) {
            name = world.svr_name;
        }
        return name;
    }

    // 获取世界list
    public static Dictionary<int, DocmBaseData.World> GetWorldDict() {
        if (data.InitBaseData("doc_world")) {
            return data.doc_world;
        }

        Debug.LogError("GetWorldDict Fail!");
        return new Dictionary<int, DocmBaseData.World>();
    }
    #endregion

    #region 限时活动

    // 限时活动
    public static bool TryGetEventSvrById(int id, ref DocmBaseData.EventSvr doc_data) {
        if (data.InitBaseData("doc_event_svr")) {
            // Limited-time event rows come from doc_event_svr, separate from the doc_event table
            // read by TryEventById.
            if (data.doc_event_svr.ContainsKey(id)) {
                doc_data = data.doc_event_svr[id];
                return true;
            }
        }
        return false;
    }

    // 获取限时活动list
    public static Dictionary<int, DocmBaseData.EventSvr> GetEventSvrDict() {
        if (data.InitBaseData("doc_event_svr")) {
            return data.doc_event_svr;
        }

        Debug.LogError("GetEventSvrDict Fail!");
        return new Dictionary<int, DocmBaseData.EventSvr>();
    }

    #endregion

    #region 城堡皮肤

    // 城堡皮肤
    public static bool TryCastleSkinById(int id, ref DocmBaseData.CastleSkin doc_data) {
        if (data.InitBaseData("doc_castle_skin")) {
            // Castle skin rows are keyed by int id; dragon skins use the separate doc_dragon_skin
            // table below.
            if (data.doc_castle_skin.ContainsKey(id)) {
                doc_data = data.doc_castle_skin[id];
                return true;
            }
        }
        return false;
    }

    // 获取城堡皮肤list
    public static Dictionary<int, DocmBaseData.CastleSkin> GetCastleSkinDict() {
        if (data.InitBaseData("doc_castle_skin")) {
            return data.doc_castle_skin;
        }

        Debug.LogError("GetCastleSkinDict Fail!");
        return new Dictionary<int, DocmBaseData.CastleSkin>();
    }

    #endregion

    #region 龙皮肤

    // 龙皮肤
    public static bool TryDragonSkinById(int id, ref DocmBaseData.DragonSkin doc_data) {
        if (data.InitBaseData("doc_dragon_skin")) {
            if (data.doc_dragon_skin.ContainsKey(id)) {
                doc_data = data.doc_dragon_skin[id];
                return true;
            }
        }
        return false;
    }

    // 获取龙皮肤
    public static Dictionary<int, DocmBaseData.DragonSkin> GetDragonSkinDict() {
        if (data.InitBaseData("doc_dragon_skin")) {
            return data.doc_dragon_skin;
        }

        Debug.LogError("GetDragonSkinDict Fail!");
        return new Dictionary<int, DocmBaseData.DragonSkin>();
    }

    #endregion

    #region 龙

    // 龙
    public static bool TryDragonById(int id, ref string doc_data) {
        if (data.InitBaseData("doc_dragon")) {
            // Dragon rows are plain strings keyed by id; the caller's string is untouched on a
            // miss.
            if (data.doc_dragon.ContainsKey(id)) {
                doc_data = data.doc_dragon[id];
                return true;
            }
        }
        return false;
    }

    // 获取龙List
    public static Dictionary<int, string> GetDragonDict() {
        if (data.InitBaseData("doc_dragon")) {
            return data.doc_dragon;
        }

        Debug.LogError("GetDragonDict Fail!");
        return new Dictionary<int, string>();
    }

    #endregion



    #region 扩展函数

    // label
    public static string GetLabel(string id) {
        int v = 0;
        // Text that is not a number, or null, fails TryParse and gives an empty string, not the
        // "label" placeholder that the int overload produces; "12" is handled exactly like
        // GetLabel(12).
        if (int.TryParse(id, out v)) {
            return GetLabel(v);
        }
        return string.Empty;
    }

    public static string GetLabel(int id) {
        // Placeholder used when nothing better is found: id 7 gives "label7".
        string label = "label" + id;
        Dictionary<int, DocmBaseData.Label> label_dict = GetLabelDict();
        // An empty dictionary, whether the table failed to load or has no rows, sends the lookup
        // to LoginModel.GetLoginAccountLabel, and that result is returned as is, skipping the
        // placeholder check below.
        if (label_dict.Count == 0) {
            return LoginModel.GetLoginAccountLabel(id);
        }
        if (label_dict.ContainsKey(id)) {
            label = label_dict[id].info;
        }
        // A row whose info is null or empty falls back to the placeholder, so this path never
        // returns an empty string.
        if( string.IsNullOrEmpty(label)) {
            label = "label" + id;
        }
        return label;
    }

    // 获取提示内容label
    public static string GetTipsContentLabel(int id) {
        string label = string.Empty;
        DocmBaseData.Tips doc_json = new DocmBaseData.Tips();
        // In release builds a missing tip gives an empty string; in other builds it gives the id,
        // e.g. "Docm error, id = 9".
        if (TryGetTipsById(id, ref doc_json)){
            label = doc_json.content;
        } else if (!Const.IS_RELEASE){
            label = "Docm error, id = " + id.ToString();
        }
        return label;
    }

    // 获取提示name
    public static string GetTipsNameLabel(int id) {
        string label = string.Empty;
        DocmBaseData.Tips doc_json = new DocmBaseData.Tips();
        // Same fallback rule as GetTipsContentLabel, but the tip's name field is returned instead
        // of content.
        if (TryGetTipsById(id, ref doc_json)){
            label = doc_json.name;
        } else if (!Const.IS_RELEASE) {
            label = "Docm error, id = " + id.ToString();
        }
        return label;
    }

    //转义String
    public static string GetEscLabel(int id, string param) {
        // The label is resolved first, so an unknown id comes back as the "label" placeholder,
        // which holds no STRING markers and passes through unchanged.
        string label = GetLabel(id);
        return GetEscLabel(label, param);
    }

    static public string GetEscLabel(string label, string param) {
        // A null or empty param leaves the label as given.
        if (!string.IsNullOrEmpty(param)) {
            // Pieces are matched by position: param "A&B" replaces every STRING0 with A and every
            // STRING1 with B, so "STRING0 of STRING1" becomes "A of B"; markers with no piece stay
            // in the text.
            string[] array = param.Split('&');
            for (int i = 0, imax = array.Length; i < imax; i++) {
                label = label.Replace("STRING" + i, array[i]);
            }
        }
        return label;
    }

    // 获取文本
    public static string GetErrorDesc(int id) {
        string desc = string.Empty;
        // Goes through GetErrInfoDict, so a failed load logs "GetErrInfoDict Fail!" and then takes
        // the empty-table branch below.
        Dictionary<int, DocmBaseData.ErrInfo> error_info = GetErrInfoDict();
        if (error_info.Count > 0) {
            if (error_info.ContainsKey(id)) {
                desc = error_info[id].info;
            }else {
                // When the table has rows but not this id, the row keyed 1000 is used as the
                // generic message; that row must exist, because the dictionary indexer throws
                // KeyNotFoundException otherwise.
                desc = error_info[1000].info;
            }
        } else {
            desc = "no err_info desc data!";
        }
        // Outside release builds the id is appended after a space, e.g. id 42 gives the message
        // followed by " 42"; this happens before any STRING substitution in the overload below.
        if (!Const.IS_RELEASE)
        {

            desc = desc + " " + id.ToString();
        }
        return desc;
    }

    public static string GetErrorDesc(int id, string param) {
        string desc = GetErrorDesc(id);
        // Unlike GetEscLabel, param is split without a null check, so it must not be null; an
        // empty param splits into one empty piece, which removes every STRING0 marker.
        string[] array = param.Split('&');
        for (int i = 0, imax = array.Length; i < imax; i++) {
            desc = desc.Replace("STRING" + i, array[i]);
        }
        return desc;
    }

    public static string GetTitleDesc(int svr_id, string title_name) {
        DocmBaseData.World doc_world = new DocmBaseData.World();
        string server_name = string.Empty;
        // A server id not found in doc_world leaves server_name empty rather than failing.
        if (TryGetWorldById(svr_id, ref doc_world)) {
            server_name = doc_world.svr_name;
        }
        // Label 131 gets the server name as STRING0 and the title as STRING1; with an unknown
        // server and title "Duke" the param is "&Duke", so STRING0 becomes empty and STRING1
        // becomes "Duke".
        return GetEscLabel(131, server_name + "&" + title_name);
    }

    //获取文本里的short_desc
    private static string GetJsonShortDesc(JSONObject json, int id) {
        // Accepts both shapes a table can take: for an ARRAY the id is a position checked against
        // list_count, for an OBJECT it is the field name id.ToString(); an invalid json, any other
        // type, or a miss returns an empty string.
        string desc = string.Empty;
        if (JSONObject.IsValid(json)) {
            if (json.type == JSONObject.Type.ARRAY) {
                if (json.list_count > id) {
                    desc = json[id]["short_desc"].str;
                }
            } else if (json.type == JSONObject.Type.OBJECT) {
                if (json.HasField(id.ToString())) {
                    desc = json[id.ToString()]["short_desc"].str;
                }
            }
        }
        return desc;
    }

    #endregion

    #region 水晶套装

    public static bool TryCrystalSuitById(int id, ref DocmBaseData.CrystalSuit doc_data) {
        // CrystalSuit rows are read from the doc_crystal_set table, keyed by int id.
        if (data.InitBaseData("doc_crystal_set")) {
            if (data.doc_crystal_set.ContainsKey(id)) {
                doc_data = data.doc_crystal_set[id];
                return true;
            }
        }

        return false;
    }
    #endregion

    public static bool TryGetTombReportHintById(int id, ref DocmBaseData.TombReport doc_data) {
        if (data.InitBaseData("doc_tomb_report")) {
            if (data.doc_tomb_report.ContainsKey(id)) {
                doc_data = data.doc_tomb_report[id];
                return true;
            }
        }
        // Like the alliance research readers, this logs the id on every false result, whether the
        // load failed or the id is absent.
        Debug.LogError("TryGetTombReportHintById Fail! id: " + id);
        return false;
    }
}
