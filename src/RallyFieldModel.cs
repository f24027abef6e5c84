using System.Collections.Generic;
using UnityEngine;

public class RallyFieldModel
{

    public RallyFieldModel() { }

    public static RallyFieldBrief GetRallyFieldBrief()
    {
        RallyFieldBrief brief = new RallyFieldBrief();
        brief.m_march_count = BuffModel.GetTotalBuff(44, true);//buff require
        brief.m_troops_num = BuffModel.GetTotalBuff(48, true);//buff require
        // Buff totals here are scaled by 10000, so 2500 means +25%.
        float speed_effect = BuffModel.GetTotalBuff(110, true) / 10000f;
        // For example 1000 troops with a 2500 buff gives (1 + 0.25) * 1000 = 1250; the cast
        // truncates.
        brief.m_troops_num = (int)((1 + speed_effect) * brief.m_troops_num); //加速部队数量   
        brief.m_rally_war_num = BuffModel.GetTotalBuff(130, true);//buff require
        int max_troops_size = GameData.GetBasicFactor(81);
        // For example a base of 50000 with a 1000 buff gives round(50000 * 1.1) = 55000.
        brief.m_max_march_size = Mathf.RoundToInt(max_troops_size * (1 + BuffModel.GetTotalBuff(188, true) / 10000f));
        // This buff is divided by 100, not 10000, so 1500 becomes 15.
        brief.m_troops_defend = BuffModel.GetTotalBuff(181, true) / 100f;
        return brief;
    }
}


public struct RallyWarDetail
{
    /// <summary>
    /// The two sides of a rally war, as RallyWarModel and the rally war window number them (the
    /// window's "status" and a joining march's m_side): 0 the attackers, 1 the defenders.
    /// </summary>
    public const int TYPE_ATTACKER_RALLY_WAR = 0;
    public const int TYPE_DEFENDER_RALLY_WAR = 1;

    public ActionDetail m_main_action;
    public Dictionary<long, ActionDetail> m_slot_action_hash;
    public ParamRallyCityInfo m_defender_city;

    /// <summary>
    /// A struct cannot declare a parameterless constructor here, so the unused flag gives a way to
    /// create the dictionary and members; default(RallyWarDetail) leaves them null.
    /// </summary>
    public RallyWarDetail(bool init)
    {
        m_main_action = new ActionDetail();
        m_slot_action_hash = new Dictionary<long, ActionDetail>();
        m_defender_city = new ParamRallyCityInfo();
    }
}
