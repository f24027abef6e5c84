/*
 * Assembles city-wall troop data for display and for server requests. It combines static fort
 * tables from GameData, localized text from DocmData, owned and wounded counts from UserData,
 * running actions from ActionModel and totals from BuffModel. Parsers turn one fort entry into a
 * brief or a detail. The detail getters then cap how many units can be trained or healed by free
 * space from GetSpace and by owned resources, flag the requirement that sets the cap, and compute
 * the buff-reduced time. Gem pricing, affordability checks and request builders call back into
 * those getters, and the class keeps no state of its own, so every call recomputes from current
 * data.
 */
using UnityEngine;
using System.Collections.Generic;
using static GameBaseData;

public class CityWallModel
{
    /// <summary>
    /// Parses every fort entry into a brief and keeps those whose m_ethnicity equals the argument,
    /// or all of them when it is -1, then orders them by m_display_order. Each brief's m_own is
    /// read from UserData at parse time, so the list reflects current owned counts.
    /// </summary>
    public static List<CityWallBrief> GetCityWallBriefList(int ethnicity = -1)
    {
        List<CityWallBrief> list = new List<CityWallBrief>();
        List<GameBaseData.Fort> data_list = GameData.GetFortList();
        for (int i = 0; i < data_list.Count; i++ )
        {
            CityWallBrief brief = ParseCityWallBrief(data_list[i]);
            if (ethnicity == -1)
            {
                list.Add(brief);
            }
            else if (brief.m_ethnicity == ethnicity)
            {
                list.Add(brief);
            }
        }

        // List.Sort is not stable, so briefs with equal m_display_order may come out in any
        // relative order.
        list.Sort(
            delegate(CityWallBrief x, CityWallBrief y)
            {
                return x.m_display_order.CompareTo(y.m_display_order);
            }
        );

        return list;
    }

    /// <summary>
    /// Applies the same filtering and ordering, but to wounded troops only: entry i of the wounded
    /// JSON array gives the wounded count for entry i of GetHealFortList. Only entries with a
    /// positive count are parsed, and invalid JSON yields an empty list.
    /// </summary>
    public static List<CityWallBrief> GetCityWallWoundedBriefList(int ethnicity = -1)
    {
        List<CityWallBrief> list = new List<CityWallBrief>();
        List<GameBaseData.Fort> data_list = GameData.GetHealFortList();
        JSONObject json = UserData.GetCityWallWoundedJson();
        if (JSONObject.IsValid(json))
        {
            for (int i = 0, max = json.list_count; i < max; i++)
            {
                int num = (int)json[i].l;
                if (num > 0)
                {
                    // data_list is indexed by the JSON position, so the wounded array must not be
                    // longer than the heal fort list.
                    CityWallBrief brief = ParseCityWallBrief(data_list[i]);
                    // The owned count set by the parser is replaced with the wounded count for
                    // this entry.
                    brief.m_own = num;

                    if (ethnicity == -1)
                    {
                        list.Add(brief);
                    }
                    else if (brief.m_ethnicity == ethnicity)
                    {
                        list.Add(brief);
                    }
                }
            }
        }

        list.Sort(
            delegate(CityWallBrief x, CityWallBrief y)
            {
                return x.m_display_order.CompareTo(y.m_display_order);
            }
        );

        return list;
    }

    /// <summary>
    /// Counts how many troop kinds have wounded units, not the total wounded; for example, [0, 5,
    /// 2] gives 2. Invalid JSON gives 0.
    /// </summary>
    public static int GetWoundedBriefCount()
    {
        JSONObject json = UserData.GetCityWallWoundedJson();
        if (JSONObject.IsValid(json))
        {
            int count = 0;
            for (int i = 0, max = json.list_count; i < max; i++)
            {
                int num = (int)json[i].l;
                if (num > 0)
                {
                    count++;
                }
            }

            return count;
        }

        return 0;
    }

    /// <summary>
    /// Returns the position of troop_id in the display-ordered brief list filtered to ethnicity 0,
    /// or -1 when it is not there. The position follows display order, not fort table order.
    /// </summary>
    public static int GetIndexInTroopBriefListByID(int troop_id)
    {
        List<CityWallBrief> data_list = GetCityWallBriefList(0);
        for (int i = 0; i < data_list.Count; i++)
        {
            if (data_list[i].m_id == troop_id)
            {
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// Performs a linear search of the fort table by attribute a0. When no entry matches, it
    /// returns a default-constructed brief rather than null.
    /// </summary>
    public static CityWallBrief GetCityWallBrief(int troop_id)
    {
        List<GameBaseData.Fort> d_list = GameData.GetFortList();
        for (int i = 0; i < d_list.Count; i++)
        {
            GameBaseData.Fort d = d_list[i];
            if (d.a.a0 == troop_id)
            {
                return ParseCityWallBrief(d_list[i]);
            }
        }

        return new CityWallBrief();
    }

    /// <summary>
    /// Finds troop_id among heal fort entries that have a positive wounded count and returns that
    /// brief with m_own set to the wounded count. A troop with zero wounded, or invalid JSON,
    /// yields a default brief.
    /// </summary>
    public static CityWallBrief GetCityWallWoundedBrief(int troop_id)
    {
        CityWallBrief brief = new CityWallBrief();
        List<GameBaseData.Fort> d_list = GameData.GetHealFortList();
        JSONObject json = UserData.GetCityWallWoundedJson();
        if (JSONObject.IsValid(json))
        {
            for (int i = 0, max = json.list_count; i < max; i++)
            {
                int num = (int)json[i].l;
                if (num > 0)
                {
                    GameBaseData.Fort d = d_list[i];
                    if (d.a.a0 == troop_id)
                    {
                        brief = ParseCityWallBrief(d_list[i]);
                        brief.m_own = num;
                        break;
                    }
                }
            }
        }

        return brief;
    }

    /// <summary>
    /// troop_id is used here as a position in GetFortList, not matched against a0. The requirement
    /// list from ParseCityWallDetail is pruned and annotated according to m_requirement_status,
    /// then ordered with TrainModel.TroopRequirementCompare. An out-of-range troop_id returns a
    /// default detail.
    /// </summary>
    public static CityWallDetail GetCityWallDetail(int troop_id)
    {
        CityWallDetail detail = new CityWallDetail();
        List<GameBaseData.Fort> d_list = GameData.GetFortList();
        if (d_list.Count > troop_id)
        {
            detail = ParseCityWallDetail(d_list[troop_id]);

            if (detail.m_requirement_status == 3)
            {
                // 直接造
                for (int i = detail.m_requirement.Count - 1; i >= 0; i--)
                {
                    // The loop walks backwards so that RemoveAt does not shift entries still to be
                    // visited. Types 0, 3 and 6 are dropped and every other type is kept.
                    switch (detail.m_requirement[i].m_type)
                    {
                        case 0:
                        case 3:
                        case 6:
                            detail.m_requirement.RemoveAt(i);
                            break;
                    }
                }
            }
            else if (detail.m_requirement_status == 0)
            {
                // The cap starts at the total of buff 170 and is lowered to the space left from
                // GetSpace; for example, a buff of 500 with 300 left gives 300.
                int tmp_max = BuffModel.GetTotalBuff(170);
                CityWallSpace space = GetSpace();
                if (space.m_left < tmp_max)
                {
                    tmp_max = space.m_left;
                }
                detail.m_max_population_num = tmp_max;

                // GetSpace can report negative space left, so the displayed population cap is
                // clamped to 0.
                if (detail.m_max_population_num < 0)
                {
                    detail.m_max_population_num = 0;
                }

                // 补充招募 
                int index = -1;
                // Only requirement types 0 and 3 stay. For each with a positive m_require, the
                // affordable count is floor(m_own / m_require), and a value below the current cap
                // becomes the new cap. For example, own 1000 and require 50 give 20, lowering a
                // cap of 300 to 20 and recording that entry's position in index. Zero-amount
                // entries and all other types are removed.
                for (int i = detail.m_requirement.Count - 1; i >= 0; i--)
                {
                    Requirement req = detail.m_requirement[i];
                    switch (req.m_type)
                    {
                        case 3:
                        case 0:
                            if (req.m_require > 0)
                            {
                                int temp_num = Mathf.FloorToInt(req.m_own / (float)req.m_require);
                                if (temp_num < tmp_max)
                                {
                                    tmp_max = temp_num;
                                    index = i;
                                }
                            }
                            else
                            {
                                detail.m_requirement.RemoveAt(i);
                                index--;
                            }
                            break;
                        default:
                            {
                                detail.m_requirement.RemoveAt(i);
                                index--;
                            }
                            break;
                    }
                }

                // The requirement that set the cap is flagged as the limit, and the flagged value
                // is stored back into the list.
                if (index >= 0)
                {
                    Requirement req = detail.m_requirement[index];
                    req.m_is_the_limit = true;
                    detail.m_requirement[index] = req;
                }

                // 重新计算耗时
                detail.m_max_train_num = tmp_max;
                // The training count and its duration both use the final cap, so the time shown is
                // for the largest batch that both fits and is affordable.
                detail.m_max_train_time = GetRealTrainTime(troop_id, tmp_max);
            }
            else
            {
                // 补充兵源
                int tmp_max = BuffModel.GetTotalBuff(170);
                // This branch applies the same space cap but does not lower it by resources and
                // does not set m_max_train_num or m_max_train_time.
                CityWallSpace space = GetSpace();
                if (space.m_left < tmp_max)
                {
                    tmp_max = space.m_left;
                }

                detail.m_max_population_num = tmp_max;

                if (detail.m_max_population_num < 0)
                {
                    detail.m_max_population_num = 0;
                }

                // 补充兵源
                for (int i = detail.m_requirement.Count - 1; i >= 0; i--)
                {
                    // Keeps only types 0 and 3, and among those drops entries whose amount is
                    // zero.
                    Requirement req = detail.m_requirement[i];
                    switch (detail.m_requirement[i].m_type)
                    {
                        case 3:
                        case 0:
                            if (req.m_require == 0)
                            {
                                detail.m_requirement.RemoveAt(i);
                            }

                            break;
                        default:
                            detail.m_requirement.RemoveAt(i);
                            break;
                    }
                }
            }

            // 资源排序一下
            detail.m_requirement.Sort(TrainModel.TroopRequirementCompare);
        }

        return detail;
    }

    /// <summary>
    /// troop_id is a position in both the wounded JSON and GetHealFortList, and m_own becomes the
    /// wounded count. The heal cap starts from that count and is lowered by the space left reported
    /// by GetSpace.
    /// </summary>
    public static CityWallDetail GetCityWallWoundedDetail(int troop_id)
    {
        CityWallDetail detail = new CityWallDetail();
        List<GameBaseData.Fort> d_list = GameData.GetHealFortList();
        JSONObject json = UserData.GetCityWallWoundedJson();
        if (json.list_count > troop_id)
        {
            detail = ParseCityWallDetail(d_list[troop_id]);
            detail.m_own = (int)json[troop_id].l;

            // 补充兵源
            int tmp_max = detail.m_own;
            CityWallSpace space = GetSpace();
            if (space.m_left < tmp_max)
            {
                tmp_max = space.m_left;
            }

            detail.m_max_population_num = tmp_max;

            if (detail.m_max_population_num < 0)
            {
                detail.m_max_population_num = 0;
            }

            // 开始补充
            int index = -1;
            // Any type 0 or 3 entry that costs more per unit than is owned is marked unmet and
            // forces the cap to 0. Because floor(own / require) is never below 0, the cap then
            // stays 0, and once any shortage is found no entry is flagged as the limit. For
            // example, require 40 with own 30 gives a cap of 0.
            for (int i = detail.m_requirement.Count - 1; i >= 0; i--)
            {
                Requirement req = detail.m_requirement[i];
                switch (req.m_type)
                {
                    case 3:
                    case 0:
                        if (req.m_require > 0 && req.m_require > req.m_own)
                        {
                            req.m_meeted = false;
                            detail.m_requirement[i] = req;
                            tmp_max = 0;
                            index = -1;
                        }
                        else if (req.m_require > 0)
                        {
                            int temp_num = Mathf.FloorToInt(req.m_own / (float)req.m_require);
                            if (temp_num < tmp_max)
                            {
                                tmp_max = temp_num;
                                index = i;
                            }
                        }
                        else
                        {
                            detail.m_requirement.RemoveAt(i);
                            index--;
                        }
                        break;
                    default:
                        {
                            detail.m_requirement.RemoveAt(i);
                            index--;
                        }
                        break;
                }
            }

            if (index >= 0)
            {
                Requirement req = detail.m_requirement[index];
                req.m_is_the_limit = true;
                detail.m_requirement[index] = req;
            }

            // 重新计算耗时
            detail.m_max_train_num = tmp_max;
            // The heal duration uses the final cap, which is 0 whenever any resource falls short.
            detail.m_max_train_time = GetRealHealTime(troop_id, tmp_max);

            // 资源排序一下
            detail.m_requirement.Sort(TrainModel.TroopRequirementCompare);
        }

        return detail;
    }

    /// <summary>
    /// Reads the first running action of type 5 and copies its troop id, count, action id and
    /// button type. m_id stays -1 when there is none, which IsTraining and GetSpace test. The cast
    /// requires the action's parameter to be an ActionParamTroop.
    /// </summary>
    public static CityWallTrain GetTraining()
    {
        CityWallTrain train = new CityWallTrain();
        train.m_id = -1;
        List<ActionDetail> as_list = ActionModel.GetActionDetailList(5, 0);
        if (as_list.Count > 0)
        {
            ActionParamTroop param = (ActionParamTroop)as_list[0].m_param;
            train.m_id = param.m_id;
            train.m_num = param.m_num;
            train.m_action_id = as_list[0].m_action_id;
            train.action_btn_type = ActionModel.GetActionButtonType(as_list[0]);
            train.m_icon_name = DataUtil.GetIconName(ICON_TYPE.CITY_WALL, train.m_id);

            // The display name falls back to the numeric id when no resource entry exists for it.
            DocmBaseData.Resource temp_res = new DocmBaseData.Resource();
            if (!DocmData.TryGetResourceById(train.m_id, ref temp_res))
            {
                temp_res.name = train.m_id.ToString();
            }

            train.m_name = temp_res.name;
        }

        return train;
    }

    /// <summary>
    /// Mirrors GetTraining for actions of type 19; IsHealing, GetSpace and GetHealSpace read its
    /// result.
    /// </summary>
    public static CityWallTrain GetHealing()
    {
        CityWallTrain train = new CityWallTrain();
        train.m_id = -1;
        List<ActionDetail> as_list = ActionModel.GetActionDetailList(19, 0);
        if (as_list.Count > 0)
        {
            ActionParamTroop param = (ActionParamTroop)as_list[0].m_param;
            train.m_id = param.m_id;
            train.m_num = param.m_num;
            train.m_action_id = as_list[0].m_action_id;
            train.action_btn_type = ActionModel.GetActionButtonType(as_list[0]);
            train.m_icon_name = DataUtil.GetIconName(ICON_TYPE.CITY_WALL, train.m_id);

            DocmBaseData.Resource temp_res = new DocmBaseData.Resource();
            if (!DocmData.TryGetResourceById(train.m_id, ref temp_res))
            {
                temp_res.name = train.m_id.ToString();
            }

            train.m_name = temp_res.name;
        }

        return train;
    }

    /// <summary>
    /// Capacity is the total of buff 85. Used space is owned troops across all ethnicities plus
    /// units currently training and healing. m_left can go negative: for example, max 1000 with 900
    /// owned, 100 training and 50 healing gives -50.
    /// </summary>
    public static CityWallSpace GetSpace()
    {
        CityWallSpace space = new CityWallSpace();
        space.m_max = BuffModel.GetTotalBuff(85);
        space.m_used = 0;
        // Each call rebuilds the whole brief list and queries both actions again.
        List<CityWallBrief> tb_list = GetCityWallBriefList();
        foreach (CityWallBrief b in tb_list)
        {
            space.m_used += b.m_own;
        }

        // 本身
        CityWallTrain train = GetTraining();
        if (train.m_id != -1)
        {
            space.m_used += train.m_num;
        }

        CityWallTrain heal = GetHealing();
        if (heal.m_id != -1)
        {
            space.m_used += heal.m_num;
        }

        space.m_left = space.m_max - space.m_used;
        return space;
    }

    /// <summary>
    /// Heal capacity is buff 107 measured against wounded counts plus units being healed; units in
    /// training are not counted here.
    /// </summary>
    public static CityWallSpace GetHealSpace()
    {
        CityWallSpace space = new CityWallSpace();
        space.m_max = BuffModel.GetTotalBuff(107);
        space.m_used = 0;
        List<CityWallBrief> tb_list = GetCityWallWoundedBriefList();
        foreach (CityWallBrief b in tb_list)
        {
            space.m_used += b.m_own;
        }

        // 本身
        CityWallTrain train = GetHealing();
        if (train.m_id != -1)
        {
            space.m_used += train.m_num;
        }

        space.m_left = space.m_max - space.m_used;
        return space;
    }

    public static bool IsTraining()
    {
        bool flag = true;
        CityWallTrain train = GetTraining();
        if (train.m_id == -1)
        {
            flag = false;
        }

        return flag;
    }

    /// <summary>
    /// Training is allowed only while neither a training action nor a healing action is running, so
    /// each kind blocks the other.
    /// </summary>
    public static bool IsTrainAvailable()
    {
        bool flag = true;
        if (IsHealing())
        {
            flag = false;
        }

        if (IsTraining())
        {
            flag = false;
        }

        return flag;
    }

    public static bool IsHealing()
    {
        bool flag = true;
        CityWallTrain train = GetHealing();
        if (train.m_id == -1)
        {
            flag = false;
        }

        return flag;
    }

    /// <summary>
    /// Healing follows the same rule, so one running action of either kind blocks both.
    /// </summary>
    public static bool IsHealAvailable()
    {
        return IsTrainAvailable();
    }

    // parse
    private static CityWallBrief ParseCityWallBrief(GameBaseData.Fort data)
    {
        // Fills a brief from fort attributes and reads the current owned count. m_can_train comes
        // from DataUtil.IsRequireMeeted on the fort's requirements. Name and description keep
        // their defaults when there is no localized fort entry.
        CityWallBrief brief = new CityWallBrief();
        GameBaseData.Fort.Attribute attr = data.a;
        brief.m_id = attr.a0;
        brief.m_icon_name = DataUtil.GetIconName(ICON_TYPE.CITY_WALL, brief.m_id);
        brief.m_category = attr.a5;
        // The category icon is the same fixed icon for every brief; it is not derived from
        // m_category.
        brief.m_category_icon_name = DataUtil.GetIconName(1000, 30);
        brief.m_tier = attr.a6;
        brief.m_display_order = attr.a16;
        brief.m_own = UserData.GetCityWallTroopNum(brief.m_id);
        brief.m_can_train = DataUtil.IsRequireMeeted(data.r, 0, 0f);
        brief.m_ethnicity = attr.a23;
        DocmBaseData.Fort temp_fort = new DocmBaseData.Fort();
        if (DocmData.TryFortById(brief.m_id, ref temp_fort))
        {
            brief.m_name = temp_fort.name;
            brief.m_desc = temp_fort.desc;
        }

        return brief;
    }

    /// <summary>
    /// Maps fort attributes into a detail, turns counter-type id lists into display text, and
    /// evaluates build requirements. The resulting list, status and time cost feed
    /// GetCityWallDetail and GetCityWallWoundedDetail.
    /// </summary>
    private static CityWallDetail ParseCityWallDetail(GameBaseData.Fort data)
    {
        CityWallDetail detail = new CityWallDetail();
        detail.m_attribute = new CityWallAttribute();
        detail.m_requirement = new List<Requirement>();
        GameBaseData.Fort.Attribute attr = data.a;
        detail.m_id = attr.a0;
        detail.m_icon_name = DataUtil.GetIconName(ICON_TYPE.CITY_WALL, detail.m_id);
        detail.m_attribute.m_load = attr.a4;
        detail.m_attribute.m_category = attr.a5;
        detail.m_attribute.m_tier = attr.a6;
        detail.m_attribute.m_can_train = attr.a7 == 1 ? true : false;
        detail.m_attribute.m_upkeep = attr.a8;
        detail.m_attribute.m_force = attr.a9;
        List< int> weak_vs = attr.a10;
        // The weak-against text defaults to label 25 when the list is empty. Otherwise it is the
        // first type name followed by label 28 formatted with each further name, so three ids give
        // one name plus two label-28 pieces.
        detail.m_attribute.m_weak_vs = DocmData.GetLabel(25);
        DocmBaseData.TroopType temp_type = new DocmBaseData.TroopType();
        if (weak_vs.Count > 0)
        {
            // temp_type is reused across lookups, so after a failed lookup its name is overwritten
            // with the id text; otherwise the previous type's name would show.
            if (!DocmData.TryGetTroopTypeById(weak_vs[0], ref temp_type))
                temp_type.name = weak_vs[0].ToString();
            detail.m_attribute.m_weak_vs = temp_type.name;
            for (int i = 1, max = weak_vs.Count; i < max; i ++)
            {
                if (!DocmData.TryGetTroopTypeById(weak_vs[i], ref temp_type))
                    temp_type.name = weak_vs[i].ToString();
                detail.m_attribute.m_weak_vs += DocmData.GetEscLabel(28, temp_type.name);
            }
        }

        List<int> strong_vs = attr.a11;
        detail.m_attribute.m_strong_vs = string.Empty;
        // The strong-against text stays empty when the list is empty or its first id is negative;
        // otherwise it is built the same way as the weak list.
        if (strong_vs.Count > 0 && strong_vs[0] >= 0)
        {
            if (!DocmData.TryGetTroopTypeById(strong_vs[0], ref temp_type))
                temp_type.name = strong_vs[0].ToString();
            detail.m_attribute.m_strong_vs = temp_type.name;
            for (int i = 1, max = strong_vs.Count; i < max; i++)
            {
                if (!DocmData.TryGetTroopTypeById(strong_vs[i], ref temp_type))
                    temp_type.name = strong_vs[i].ToString();
                detail.m_attribute.m_strong_vs += DocmData.GetEscLabel(28, temp_type.name);
            }
        }

        // The category text uses the same troop-type table and falls back to the numeric category.
        if (!DocmData.TryGetTroopTypeById(detail.m_attribute.m_category, ref temp_type))
            temp_type.name = detail.m_attribute.m_category.ToString();
        detail.m_attribute.m_category_desc = temp_type.name;
        detail.m_attribute.m_display_order = attr.a16;
        detail.m_attribute.m_star_attack = attr.a18;
        detail.m_attribute.m_star_denfense = attr.a19;
        detail.m_attribute.m_star_health = attr.a20;
        detail.m_attribute.m_star_speed = attr.a21;

        // 开始检查
        float req_rate = BuffModel.GetTotalBuff(193);
        // Requirements are evaluated with the buff 193 total passed as a rate. The returned check
        // result is the status that GetCityWallDetail branches on.
        CheckRequirement cr = DataUtil.ParseRequireList(data.r, 0, req_rate, 0, 0f, false);
        detail.m_requirement = cr.m_require_list;
        detail.m_requirement_status = cr.m_check_result;
        detail.m_time_cost = cr.m_time;
        // This is the healthy owned count; GetCityWallWoundedDetail overwrites it with the wounded
        // count.
        detail.m_own = UserData.GetCityWallTroopNum(attr.a0);
        DocmBaseData.Fort temp_fort = new DocmBaseData.Fort();
        if (DocmData.TryFortById(detail.m_id, ref temp_fort))
        {
            detail.m_name = temp_fort.name;
            detail.m_desc = temp_fort.desc;
        }

        return detail;
    }

    // tools
    public static int GetTrainGems(int troop_id, int num)
    {
        // When num fits within m_max_train_num, only the training time is priced in gems.
        // Otherwise the full per-unit amount of every remaining requirement times num is priced as
        // well. For example, require 50 for 30 units prices 1500 of that resource plus the time.
        CityWallDetail detail = GetCityWallDetail(troop_id);
        bool own_resource = GetTrainNeedResoruce(troop_id, num);
        long train_time = GetRealTrainTime(troop_id, num);
        int needed_gem_num = 0;
        if (own_resource == true)
        {
            needed_gem_num = DataUtil.TimeToGem(train_time);
        }
        else
        {
            // Only type and amount are copied into the priced list; owned amounts are not carried
            // over.
            List<Requirement> req_list = new List<Requirement>();
            foreach (Requirement r in detail.m_requirement)
            {
                Requirement req;
                req = new Requirement();
                req.m_type = r.m_type;
                req.m_require = r.m_require * num;
                req_list.Add(req);
            }

            needed_gem_num = DataUtil.ResourceToGem(req_list) + DataUtil.TimeToGem(train_time);
        }

        return needed_gem_num;
    }

    /// <summary>
    /// Prices healing the same way, using the wounded detail and the heal time. Because the cap is
    /// 0 when any resource is short, every positive num then prices resources too.
    /// </summary>
    public static int GetHealGems(int troop_id, int num)
    {
        CityWallDetail detail = GetCityWallWoundedDetail(troop_id);
        bool own_resource = GetHealNeedResoruce(troop_id, num);
        long recover_time = GetRealHealTime(troop_id, num);
        int needed_gem_num = 0;
        if (own_resource == true)
        {
            needed_gem_num = DataUtil.TimeToGem(recover_time);
        }
        else
        {
            List<Requirement> req_list = new List<Requirement>();
            foreach (Requirement r in detail.m_requirement)
            {
                Requirement req;
                req = new Requirement();
                req.m_type = r.m_type;
                req.m_require = r.m_require * num;
                req_list.Add(req);
            }

            needed_gem_num = DataUtil.ResourceToGem(req_list) + DataUtil.TimeToGem(recover_time);
        }

        return needed_gem_num;
    }

    /// <summary>
    /// Returns true when num does not exceed m_max_train_num, the cap derived from space and owned
    /// resources.
    /// </summary>
    public static bool GetTrainNeedResoruce(int troop_id, int num)
    {
        CityWallDetail detail = GetCityWallDetail(troop_id);
        bool flag = true;
        if (num > detail.m_max_train_num)
        {
            flag = false;
        }

        return flag;
    }

    /// <summary>
    /// Runs the same check against the wounded detail's cap, which is 0 whenever any resource is
    /// short.
    /// </summary>
    public static bool GetHealNeedResoruce(int troop_id, int num)
    {
        CityWallDetail detail = GetCityWallWoundedDetail(troop_id);
        bool flag = true;
        if (num > detail.m_max_train_num)
        {
            flag = false;
        }

        return flag;
    }

    /// <summary>
    /// Marks a requirement unmet when the cost of num units divided by (1 + m_reduce_resource)
    /// exceeds the owned amount; for example, require 10, num 5 and reduce 0.5 give 33.3, which
    /// exceeds own 30. It never sets m_meeted back to true.
    /// </summary>
    public static Requirement UpdateRequirementMeet(Requirement req, int num)
    {
        if (req.m_require * num / (req.m_reduce_resource + 1f) > req.m_own)
        {
            req.m_is_the_limit = false;
            req.m_meeted = false;
        }

        return req;
    }

    /// <summary>
    /// Builds a timed fort_train request: key0 is the id, key1 the count, key2 the buff-reduced
    /// time, key3 the experience, key4 is 1, key5 is 0 gems and key6 is 1.
    /// </summary>
    public static MdNetParam RequestTrain(int id, int num)
    {
        MdNetParam param = new MdNetParam(Const.s_server_url, "fort_train");
        long ori_time = GetBaseTrainTime(id, num);
        long real_time = GetRealTrainTime(id, num);
        // Experience comes from the unreduced base time, so speed buffs do not lower it.
        int exp_num = DataUtil.TrainTimeToExp(ori_time);
        param.AddParam("key0", id);
        param.AddParam("key1", num);
        param.AddParam("key2", real_time);
        param.AddParam("key3", exp_num);
        param.AddParam("key4", 1);
        param.AddParam("key5", 0);
        param.AddParam("key6", 1);
        return param;
    }

    /// <summary>
    /// In the instant variant, key2 is 0, key4 is 1 only when num fits the affordable cap, and key5
    /// carries the gem price from GetTrainGems.
    /// </summary>
    public static MdNetParam RequestInstantTrain(int id, int num)
    {
        MdNetParam param = new MdNetParam(Const.s_server_url, "fort_train");
        long ori_time = GetBaseTrainTime(id, num);
        int exp_num = DataUtil.TrainTimeToExp(ori_time);
        bool own_resource = GetTrainNeedResoruce(id, num);
        int gem_num = GetTrainGems(id, num);
        param.AddParam("key0", id);
        param.AddParam("key1", num);
        param.AddParam("key2", 0);
        param.AddParam("key3", exp_num);
        param.AddParam("key4", own_resource ? 1 : 0);
        param.AddParam("key5", gem_num);
        param.AddParam("key6", 1);
        return param;
    }

    /// <summary>
    /// Builds a timed dead_fort_heal request with the buff-reduced heal time in key2 and 0
    /// experience in key3.
    /// </summary>
    public static MdNetParam RequestHeal(int id, int num)
    {
        MdNetParam param = new MdNetParam(Const.s_server_url, "dead_fort_heal");
        long real_time = GetRealHealTime(id, num);
        param.AddParam("key0", id);
        param.AddParam("key1", num);
        param.AddParam("key2", real_time);
        param.AddParam("key3", 0);
        param.AddParam("key4", 1);
        param.AddParam("key5", 0);
        param.AddParam("key6", 1);
        return param;
    }

    /// <summary>
    /// In the instant heal, key2 is 0, key4 is the own-resource flag and key5 is the gem price from
    /// GetHealGems.
    /// </summary>
    public static MdNetParam RequestInstantHeal(int id, int num)
    {
        MdNetParam param = new MdNetParam(Const.s_server_url, "dead_fort_heal");
        bool own_resource = GetHealNeedResoruce(id, num);
        int gem_num = GetHealGems(id, num);
        param.AddParam("key0", id);
        param.AddParam("key1", num);
        param.AddParam("key2", 0);
        param.AddParam("key3", 0);
        param.AddParam("key4", own_resource ? 1 : 0);
        param.AddParam("key5", gem_num);
        param.AddParam("key6", 1);
        return param;
    }

    /// <summary>
    /// Sends only the action id, the value GetTraining stores in m_action_id.
    /// </summary>
    public static MdNetParam RequestTroopTrainCancel(long action_id)
    {
        MdNetParam param = new MdNetParam(Const.s_server_url, "fort_cancel");
        param.AddParam("key0", action_id);
        return param;
    }

    /// <summary>
    /// Sends only the action id, the value GetHealing stores in m_action_id.
    /// </summary>
    public static MdNetParam RequestTroopHealCancel(long action_id)
    {
        MdNetParam param = new MdNetParam(Const.s_server_url, "fort_heal_cancel");
        param.AddParam("key0", action_id);
        return param;
    }

    // GetTime
    private static long GetBaseTrainTime(int troop_id, int num)
    {
        // The base time is a0 of the first entry in the fort's r.r0 list times num, with troop_id
        // used as a position; for example, a0 of 30 and num of 10 give 300. An out-of-range id or
        // an empty list logs an error and returns 0.
        List<GameBaseData.Fort> troop_data_list = GameData.GetFortList();
        if (troop_data_list.Count > troop_id)
        {
            GameBaseData.Fort attack = troop_data_list[troop_id];
            List< GameBaseData.Requirement> req_list = attack.r.r0;
            if (req_list.Count > 0)
            {
                return req_list[0].a0 * num;
            }
        }

        Debug.LogError("train troop time is null");
        return 0;
    }

    /// <summary>
    /// Divides the base time by 1 + buff54 / 10000 in float and passes the result to
    /// Util.CeilToLong; for example, 300 with a rate of 5000 gives 300 / 1.5 = 200.
    /// </summary>
    public static long GetRealTrainTime(int troop_id, int num)
    {
        int rate = BuffModel.GetTotalBuff(54);
        return Util.CeilToLong(GetBaseTrainTime(troop_id, num) / (1f + rate / 10000f));
    }

    /// <summary>
    /// Follows the same lookup as GetBaseTrainTime, but over GetHealFortList and logging the same
    /// message.
    /// </summary>
    private static long GetBaseHealTime(int troop_id, int num)
    {
        List<GameBaseData.Fort> troop_data_list = GameData.GetHealFortList();
        if (troop_data_list.Count > troop_id)
        {
            GameBaseData.Fort attack = troop_data_list[troop_id];
            List<GameBaseData.Requirement> req_list = attack.r.r0;
            if (req_list.Count > 0)
            {
                return req_list[0].a0 * num;
            }
        }

        Debug.LogError("train troop time is null");
        return 0;
    }

    /// <summary>
    /// Heal speed adds buff 153 to buff 54 before the same division; for example, 2000 + 3000 =
    /// 5000 turns 300 into 200.
    /// </summary>
    public static long GetRealHealTime(int troop_id, int num)
    {
        int rate = BuffModel.GetTotalBuff(153);
        rate += BuffModel.GetTotalBuff(54);
        return Util.CeilToLong(GetBaseHealTime(troop_id, num) / (1f + rate / 10000f));
    }


    /// <summary>
    /// Builds a fort_dismiss request carrying the troop id in key0 and the count in key1.
    /// </summary>
    public static MdNetParam RequestDefendDismiss(int troop_id, int num)
    {
        MdNetParam param = new MdNetParam(Const.s_server_url, "fort_dismiss");
        param.AddParam("key0", troop_id);
        param.AddParam("key1", num);
        return param;
    }

    /// <summary>
    /// Builds a dead_fort_abandon request carrying the same two fields.
    /// </summary>
    public static MdNetParam RequestDefendAbandon(int troop_id, int num)
    {
        MdNetParam param = new MdNetParam(Const.s_server_url, "dead_fort_abandon");
        param.AddParam("key0", troop_id);
        param.AddParam("key1", num);
        return param;
    }
}
