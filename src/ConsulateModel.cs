using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The consulate: the troops that other players sent to reinforce the player's city, and how much
/// room the city has for them. The reinforcements are the other players' reinforce marches
/// (action type 9) whose target is the player's city; the room is the be-reinforced buff.
/// </summary>
public class ConsulateModel
{
    public static List<ActionDetail> GetReinforceList()
    {
        List<ActionDetail> list = new List<ActionDetail>();
        int city_id = CityModel.GetCurrId();
        List<ActionDetail> action_list = ActionModel.GetActionDetailList((int)ACTION_ACT_TYPE.REINFORCE, ActionType.ACTION_RELATION_TYPE_OTHER);
        for (int i = 0; i < action_list.Count; i++)
        {
            if (action_list[i].m_target_city_id == city_id)
            {
                list.Add(action_list[i]);
            }
        }
        return list;
    }

    /// <summary>
    /// Troops the city can take in (the be-reinforced buff), troops already in it and the room
    /// left.
    /// </summary>
    public static ConsulateSpace GetConsulateSpace()
    {
        ConsulateSpace space = new ConsulateSpace();
        space.m_total = BuffModel.GetTotalBuffLong((int)BUFF_TYPE.BE_REINFORCED_NUM);
        List<ActionDetail> reinforce_list = GetReinforceList();
        for (int i = 0; i < reinforce_list.Count; i++)
        {
            if (reinforce_list[i].m_param is ActionParamMarch)
            {
                space.m_used += ((ActionParamMarch)reinforce_list[i].m_param).m_total_num;
            }
        }
        space.m_left = space.m_total > space.m_used ? space.m_total - space.m_used : 0;
        return space;
    }

    /// <summary>
    /// Sends back one reinforcement of another player.
    /// </summary>
    public static MdNetParam RequestRecall(long action_id)
    {
        MdNetParam param = new MdNetParam(Const.s_server_url, "consulate_reinforce_return", 0);
        param.AddParam("key0", action_id);
        return param;
    }

    /// <summary>
    /// Sends back every reinforcement in the city.
    /// </summary>
    public static MdNetParam RequestDismiss()
    {
        MdNetParam param = new MdNetParam(Const.s_server_url, "consulate_reinforce_dismiss", 0);
        return param;
    }
}
