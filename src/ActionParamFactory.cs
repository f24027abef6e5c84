using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The parts of a march request that ActionParamFactory builds from the structs of the march:
/// each list becomes an ArrayList of small tables in the list's order, and a null list an empty
/// ArrayList, as CreateParamDragonAttackReward does, so a key is always present.
/// </summary>
public partial class ActionParamFactory
{
    private static Hashtable CreateParamKnight(KnightBrief knight)
    {
        Hashtable arg = new Hashtable();
        arg.Add("id", knight.m_id);
        arg.Add("level", knight.m_level);
        arg.Add("skin_id", knight.m_skin_id);
        return arg;
    }

    private static Hashtable CreateParamDragon(DragonBrief dragon)
    {
        Hashtable arg = new Hashtable();
        arg.Add("name", dragon.m_name);
        arg.Add("level", dragon.m_level);
        arg.Add("skin_id", dragon.m_skin_id);
        return arg;
    }

    private static ArrayList CreateParamTroopList(List<TroopSize> troop_list)
    {
        ArrayList list = new ArrayList();
        if (troop_list == null)
            return list;

        for (int idx = 0; idx < troop_list.Count; ++idx)
        {
            Hashtable arg = new Hashtable();
            arg.Add("id", troop_list[idx].m_id);
            arg.Add("num", troop_list[idx].m_num);
            list.Add(arg);
        }
        return list;
    }

    private static ArrayList CreateParamResourceList(List<Resource> resource_list)
    {
        ArrayList list = new ArrayList();
        if (resource_list == null)
            return list;

        for (int idx = 0; idx < resource_list.Count; ++idx)
        {
            Hashtable arg = new Hashtable();
            arg.Add("id", resource_list[idx].m_id);
            arg.Add("num", resource_list[idx].m_own);
            list.Add(arg);
        }
        return list;
    }

    /// <summary>
    /// The load part carries the same three keys as a march back request (CreateParamMarchBack).
    /// </summary>
    private static Hashtable CreateParamLoad(ActionParamMarch param)
    {
        Hashtable arg = new Hashtable();
        arg.Add("load_time", param.m_load_time);
        arg.Add("load_rate", param.m_load_rate);
        arg.Add("new_load_rate", param.m_new_load_rate);
        return arg;
    }

    private static ArrayList CreateParamBuffInfoList(List<BuffBasic> buff_list)
    {
        ArrayList list = new ArrayList();
        if (buff_list == null)
            return list;

        for (int idx = 0; idx < buff_list.Count; ++idx)
        {
            Hashtable arg = new Hashtable();
            arg.Add("id", buff_list[idx].m_buff_id);
            arg.Add("bound", buff_list[idx].m_buff_bound);
            arg.Add("bound_type", buff_list[idx].m_buff_bound_type);
            list.Add(arg);
        }
        return list;
    }

    private static ArrayList CreateParamMarchRoadList(List<MarchRoad> road_list)
    {
        ArrayList list = new ArrayList();
        if (road_list == null)
            return list;

        for (int idx = 0; idx < road_list.Count; ++idx)
        {
            Hashtable arg = new Hashtable();
            arg.Add("x", road_list[idx].m_x);
            arg.Add("y", road_list[idx].m_y);
            arg.Add("type", road_list[idx].m_type);
            list.Add(arg);
        }
        return list;
    }

    private static ArrayList CreateParamIdList(List<int> id_list)
    {
        ArrayList list = new ArrayList();
        if (id_list == null)
            return list;

        for (int idx = 0; idx < id_list.Count; ++idx)
        {
            list.Add(id_list[idx]);
        }
        return list;
    }

    /// <summary>
    /// Only the filled front of a slot list: the ids before the first empty slot (an id of 0 or
    /// less). For example, 12, 15, 0, 9 sends 12 and 15.
    /// </summary>
    private static ArrayList CreateParamIdListSubRange(List<int> id_list)
    {
        ArrayList list = new ArrayList();
        if (id_list == null)
            return list;

        for (int idx = 0; idx < id_list.Count && id_list[idx] > 0; ++idx)
        {
            list.Add(id_list[idx]);
        }
        return list;
    }
}
