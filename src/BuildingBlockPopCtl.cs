using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Controller of the popup over a tapped building of the town (FreeMap opens it with
/// "building_pos" and "building_trans"). The function buttons come from the building's operation
/// list in game_building (a13), one "Plugin:label id" entry a button: the label is the button's
/// text and the plugin the window it opens with the building's position. The upgrade and
/// information buttons open the building's detail window.
/// </summary>
public class BuildingBlockPopCtl : WindowBaseCtl
{
    private const char OPERATION_SPLIT = ':';

    private int m_building_pos;
    private List<string> m_function_plugin_list = new List<string>();

    public override IEnumerator action_open(Hashtable map)
    {
        yield return StartCoroutine(base.action_open(map));
        m_building_pos = (int)map["building_pos"];
        BuildingDetail bd = BuildingModel.GetBuildingDetailByPos(m_building_pos);

        List<string> building_lb_list = new List<string>();
        m_function_plugin_list.Clear();
        Dictionary<int, GameBaseData.Building> game_building_dict = GameData.GetBuildingDict();
        if (game_building_dict.ContainsKey(bd.m_id))
        {
            List<string> operation_list = game_building_dict[bd.m_id].a.a13;
            for (int i = 0; i < operation_list.Count; i++)
            {
                string[] operation = operation_list[i].Split(OPERATION_SPLIT);
                m_function_plugin_list.Add(operation[0]);
                building_lb_list.Add(DocmData.GetLabel(int.Parse(operation[1])));
            }
        }

        AddParam(map, "building_lb_list", building_lb_list);
        RenderView(map);
    }

    public override IEnumerator action_close(Hashtable map)
    {
        RenderView(map);
        yield break;
    }

    IEnumerator action_building_upgrade_btn(Hashtable map)
    {
        OpenWindow("BuildingDetail");
        yield break;
    }

    IEnumerator action_building_information_btn(Hashtable map)
    {
        OpenWindow("BuildingDetail");
        yield break;
    }

    IEnumerator action_building_function_1_btn(Hashtable map)
    {
        OpenWindow(m_function_plugin_list[0]);
        yield break;
    }

    IEnumerator action_building_function_2_btn(Hashtable map)
    {
        OpenWindow(m_function_plugin_list[1]);
        yield break;
    }

    /// <summary>
    /// Closes the popup as a button does (no close sound) and opens the plugin's window on the
    /// building.
    /// </summary>
    private void OpenWindow(string plugin)
    {
        Hashtable close_param = new Hashtable();
        close_param.Add("click_btn", true);
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), close_param);

        Hashtable param = new Hashtable();
        param.Add("building_pos", m_building_pos);
        MsgManager.Broadcast(MsgHelper.Action(plugin, "action_open"), param);
    }
}
