using System;
using System.Collections.Generic;
using UnityEngine;
using static GameBaseData;

/// <summary>
/// The hospital: the wounded troops of the city (svr_city_list "troop_wounded", one count per
/// troop id, in the order of the heal troop table game_heal_troop), the heal under way (the
/// player's heal action, type 6) and the room the hospital has (the hospital capacity buff). Built
/// the same way as AltarHospitalModel builds the altar's fallen troops.
/// </summary>
public class HospitalModel
{
    // 治疗行为的类型
    private const int ACTION_TYPE_HEAL = 6;

    #region space
    /// <summary>
    /// Used space counts the wounded plus the batch being healed; left can go negative when they
    /// exceed the capacity.
    /// </summary>
    public static HospitalSpace GetHospitalSpace()
    {
        HospitalSpace space = new HospitalSpace();
        space.m_max = BuffModel.GetTotalBuff((int)BUFF_TYPE.HOSPITAL_CAPICATY);
        space.m_used = 0;
        List<TroopWoundedBrief> wounded_list = GetWoundedBriefList();
        for (int i = 0; i < wounded_list.Count; i++)
        {
            space.m_used += wounded_list[i].m_own;
        }
        TroopHealBrief healing = GetHealingBreif();
        if (healing.m_id != -1)
        {
            space.m_used += healing.m_num;
        }
        space.m_left = space.m_max - space.m_used;
        return space;
    }
    #endregion

    #region wounded
    private static TroopWoundedBrief ParseWoundedBrief(Troop troop, int num)
    {
        TroopWoundedBrief brief = new TroopWoundedBrief();
        Troop.Attribute attribute = troop.a;
        brief.m_id = attribute.a0;
        brief.m_icon_name = DataUtil.GetIconName(ICON_TYPE.TROOP, brief.m_id);
        brief.m_category = attribute.a5;
        brief.m_category_icon_name = DataUtil.GetIconName(ICON_TYPE.TROOP_CATEGORY, brief.m_category);
        brief.m_tier = attribute.a6;
        brief.m_ethnicity = attribute.a23;
        brief.m_own = num;
        DocmBaseData.Troop dt = new DocmBaseData.Troop();
        if (DocmData.TryGetTroopById(brief.m_id, ref dt))
        {
            brief.m_name = dt.name;
            brief.m_desc = dt.desc;
        }
        else
        {
            brief.m_name = brief.m_id.ToString();
            brief.m_desc = string.Empty;
        }
        return brief;
    }

    /// <summary>
    /// 获取所有大于0的受伤士兵, highest tier first.
    /// </summary>
    public static List<TroopWoundedBrief> GetWoundedBriefList()
    {
        List<TroopWoundedBrief> wounded_list = new List<TroopWoundedBrief>();
        List<Troop> heal_troops = GameData.GetHealTroopList();
        JSONObject wounded_json = UserData.GetTroopWoundedJson();
        if (JSONObject.IsValid(wounded_json))
        {
            for (int i = 0, cnt = wounded_json.list_count; i < cnt; ++i)
            {
                int num = (int)wounded_json[i].l;
                if (num > 0 && heal_troops.Count > i)
                {
                    wounded_list.Add(ParseWoundedBrief(heal_troops[i], num));
                }
            }
        }
        wounded_list.Sort(delegate (TroopWoundedBrief x, TroopWoundedBrief y)
        {
            return (y.m_tier * 100 - y.m_category * 10 - y.m_ethnicity).CompareTo(x.m_tier * 100 - x.m_category * 10 - x.m_ethnicity);
        });
        return wounded_list;
    }

    /// <summary>
    /// The wounded of one troop id; a default brief when none of it is wounded.
    /// </summary>
    public static TroopWoundedBrief GetWoundedBrief(int troop_id)
    {
        List<Troop> heal_troops = GameData.GetHealTroopList();
        JSONObject wounded_json = UserData.GetTroopWoundedJson();
        if (JSONObject.IsValid(wounded_json) && wounded_json.list_count > troop_id && heal_troops.Count > troop_id && troop_id >= 0)
        {
            int num = (int)wounded_json[troop_id].l;
            if (num > 0)
            {
                return ParseWoundedBrief(heal_troops[troop_id], num);
            }
        }
        return new TroopWoundedBrief();
    }

    public static bool HasWoundedTroop()
    {
        JSONObject wounded_json = UserData.GetTroopWoundedJson();
        if (JSONObject.IsValid(wounded_json))
        {
            for (int i = 0, cnt = wounded_json.list_count; i < cnt; ++i)
            {
                if (wounded_json[i].l > 0)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// The heal detail of one wounded troop: its heal costs, and how many can be healed at most
    /// (all wounded, fewer when a resource runs short; the requirement that limits is marked).
    /// </summary>
    public static TroopDetail GetWoundedDetail(int troop_id)
    {
        TroopDetail detail = new TroopDetail();
        List<Troop> heal_troops = GameData.GetHealTroopList();
        JSONObject wounded_json = UserData.GetTroopWoundedJson();
        if (JSONObject.IsValid(wounded_json) && wounded_json.list_count > troop_id && heal_troops.Count > troop_id && troop_id >= 0)
        {
            detail = TrainModel.ParseTroopDetail(heal_troops[troop_id]);
            detail.m_own = (int)wounded_json[troop_id].l;
            int max_number = detail.m_own;
            detail.m_max_population_num = max_number;
            int limit_index = -1;
            for (int i = detail.m_requirement.Count - 1; i >= 0; i--)
            {
                Requirement re = detail.m_requirement[i];
                // Types 0 and 3 are the item and resource costs, as CityWallModel reads them;
                // other requirements are not costs of a heal.
                switch (re.m_type)
                {
                    case 0:
                    case 3:
                        if (re.m_require > 0 && re.m_require > re.m_own * (1 + re.m_reduce_resource))
                        {
                            re.m_meeted = false;
                            detail.m_requirement[i] = re;
                            max_number = 0;
                            limit_index = -1;
                        }
                        else if (re.m_require > 0)
                        {
                            // Owned resource, raised by the reduction, divided by the unit cost.
                            int max_req_num = Mathf.FloorToInt(re.m_own * (1 + re.m_reduce_resource) / re.m_require);
                            if (max_req_num < max_number)
                            {
                                max_number = max_req_num;
                                limit_index = i;
                            }
                        }
                        else
                        {
                            detail.m_requirement.RemoveAt(i);
                            limit_index--;
                        }
                        break;
                    default:
                        detail.m_requirement.RemoveAt(i);
                        limit_index--;
                        break;
                }
            }
            if (limit_index >= 0)
            {
                Requirement limit_req = detail.m_requirement[limit_index];
                limit_req.m_is_the_limit = true;
                detail.m_requirement[limit_index] = limit_req;
            }
            detail.m_max_train_num = max_number;
            detail.m_max_train_time = GetRealTrainTime(troop_id, max_number);
            detail.m_requirement.Sort(TrainModel.TroopRequirementCompare);
        }
        return detail;
    }

    public static Requirement UpdateRequirementMeet(Requirement req, long num)
    {
        // Marks the requirement as unmet when num units cost more than is owned, with the
        // reduction applied as TrainModel does; it is never set back to met.
        if (req.m_require * num / (req.m_reduce_resource + 1) > req.m_own)
        {
            req.m_is_the_limit = false;
            req.m_meeted = false;
        }
        return req;
    }
    #endregion

    #region healing
    /// <summary>
    /// The heal under way; m_id is -1 when none is.
    /// </summary>
    public static TroopHealBrief GetHealingBreif()
    {
        TroopHealBrief heal_brief = new TroopHealBrief();
        heal_brief.m_id = -1;
        List<ActionDetail> details = ActionModel.GetActionDetailList(ACTION_TYPE_HEAL, ActionType.ACTION_RELATION_TYPE_SELF);
        if (details.Count > 0)
        {
            ActionParamTroop troop_param = (ActionParamTroop)(details[0].m_param);
            heal_brief.m_id = troop_param.m_id;
            heal_brief.m_num = troop_param.m_num;
            heal_brief.m_action_id = details[0].m_action_id;
            heal_brief.action_btn_type = ActionModel.GetActionButtonType(details[0]);
            heal_brief.m_icon_name = DataUtil.GetIconName(ICON_TYPE.TROOP, heal_brief.m_id);
            DocmBaseData.Troop dt = new DocmBaseData.Troop();
            if (!DocmData.TryGetTroopById(heal_brief.m_id, ref dt))
            {
                dt.name = heal_brief.m_id.ToString();
            }
            heal_brief.m_name = dt.name;
        }
        return heal_brief;
    }

    public static bool HasHealingTroop()
    {
        return GetHealingBreif().m_id != -1;
    }

    /// <summary>
    /// The heal queue is full when as many heals run as the healing queue buff allows (one when
    /// the buff gives none).
    /// </summary>
    public static bool IsHealMaxQueue()
    {
        int queue_num = Mathf.Max(1, BuffModel.GetTotalBuff((int)BUFF_TYPE.TROOP_HEALING_QUEUE_NUM));
        return ActionModel.GetActionDetailList(ACTION_TYPE_HEAL, ActionType.ACTION_RELATION_TYPE_SELF).Count >= queue_num;
    }

    public static bool IsHealAvailable()
    {
        return !IsHealMaxQueue();
    }
    #endregion

    #region cost
    static long GetBaseHealTime(int troop_id, int num)
    {
        Troop troop = new Troop();
        if (GameData.TryGetHealTroopById(troop_id, ref troop) && troop.r.r0 != null && troop.r.r0.Count > 0)
        {
            return (long)troop.r.r0[0].a0 * num;
        }
        return 0;
    }

    /// <summary>
    /// The heal time of num troops: the base time divided by the heal speed buffs of the troop
    /// (in ten-thousandths), rounded up.
    /// </summary>
    public static long GetRealTrainTime(int troop_id, int num)
    {
        Troop troop = new Troop();
        if (!GameData.TryGetHealTroopById(troop_id, ref troop))
        {
            return 0;
        }
        int buff = 0;
        if (troop.ab.train_speed != null)
        {
            for (int i = 0; i < troop.ab.train_speed.Count; i++)
            {
                buff += BuffModel.GetTotalBuff(troop.ab.train_speed[i]);
            }
        }
        return Util.CeilToLong(GetBaseHealTime(troop_id, num) / (1 + (float)buff / 10000.0f));
    }

    /// <summary>
    /// Whether the player's resources pay for healing num troops.
    /// </summary>
    private static bool GetNeedResoruce(int troop_id, int num)
    {
        return num <= GetWoundedDetail(troop_id).m_max_train_num;
    }

    /// <summary>
    /// Gems for an instant heal: the time, and the resources too when the player's do not cover
    /// them.
    /// </summary>
    public static int GetHealGems(int troop_id, int num)
    {
        TroopDetail detail = GetWoundedDetail(troop_id);
        long need_time = GetRealTrainTime(troop_id, num);
        if (num <= detail.m_max_train_num)
        {
            return DataUtil.TimeToGem(need_time);
        }
        List<Requirement> reqs = new List<Requirement>();
        foreach (Requirement re in detail.m_requirement)
        {
            Requirement req = new Requirement();
            req.m_type = re.m_type;
            req.m_require = re.m_require * num;
            reqs.Add(req);
        }
        return DataUtil.ResourceToGem(reqs) + DataUtil.TimeToGem(need_time);
    }
    #endregion

    #region request
    public static MdNetParam RequestTroopHeal(int troop_id, int num)
    {
        MdNetParam param = new MdNetParam(Const.s_server_url, "troop_heal", 0);
        param.AddParam("key0", troop_id);
        param.AddParam("key1", num);
        param.AddParam("key2", GetRealTrainTime(troop_id, num));
        param.AddParam("key3", 0);
        // A queued heal pays resources and no gems.
        param.AddParam("key4", 1);
        param.AddParam("key5", 0);
        return param;
    }

    public static MdNetParam RequestInstantTroopHeal(int troop_id, int num)
    {
        MdNetParam param = new MdNetParam(Const.s_server_url, "troop_heal", 0);
        param.AddParam("key0", troop_id);
        param.AddParam("key1", num);
        // An instant heal sends no time and the gem price, with whether resources are paid.
        param.AddParam("key2", 0);
        param.AddParam("key3", 0);
        param.AddParam("key4", GetNeedResoruce(troop_id, num) ? 1 : 0);
        param.AddParam("key5", GetHealGems(troop_id, num));
        return param;
    }

    public static MdNetParam RequestTroopHealCancel(long action_id)
    {
        MdNetParam param = new MdNetParam(Const.s_server_url, "troop_heal_cancel", 0);
        param.AddParam("key0", action_id);
        return param;
    }

    /// <summary>
    /// Gives up num wounded troops, which are lost.
    /// </summary>
    public static MdNetParam RequestTroopAbandon(int troop_id, int num)
    {
        MdNetParam param = new MdNetParam(Const.s_server_url, "wounded_troop_abandon", 0);
        param.AddParam("key0", troop_id);
        param.AddParam("key1", num);
        return param;
    }
    #endregion
}
