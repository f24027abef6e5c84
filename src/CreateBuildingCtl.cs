using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Controller of the window that builds a new building, opened by Main's build button
/// ("building_pos" 0), its first queue button and a tap on a free place ("building_pos"). It lists
/// the buildings that may be built in the town (BuildingModel.GetBuildingBriefList of every area),
/// one row a building ("index_d_building_item"), and shows the chosen one's level 1: its
/// requirements with what the player owns and its build time. The build button hands the building
/// to the town (FreeMap:action_building), which places it and sends its build; the town's limit of
/// buildings and the build status of the detail refuse it as in the upgrade window.
/// </summary>
public class CreateBuildingCtl : WindowBaseCtl
{
    private int m_building_pos = 0;
    private List<BuildingBrief> m_building_list = new List<BuildingBrief>();
    private BuildingDetail m_building_detail;

    public override IEnumerator action_open(Hashtable map)
    {
        yield return StartCoroutine(base.action_open(map));

        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }

        m_building_pos = map.ContainsKey("building_pos") ? (int)map["building_pos"] : 0;
        m_building_list = BuildingModel.GetBuildingBriefList(AREA.ALL);
        AddParam(map, "building_list", m_building_list);
        AddParam(map, "cur_num", BuildingModel.GetCurBuildingNum(AREA.ALL));
        AddParam(map, "max_num", BuildingModel.GetMaxBuildingNum(AREA.ALL));
        AddParam(map, "show_warning", BuildingModel.NeedShowWaringTitle(AREA.ALL));
        if (m_building_list.Count > 0)
        {
            m_building_detail = BuildingModel.GetBuildingDetail(m_building_list[0].m_id, 0, m_building_pos);
            AddParam(map, "building_detail", m_building_detail);
        }
        RenderView(map);
        yield break;
    }

    public override IEnumerator action_close(Hashtable map)
    {
        yield return StartCoroutine(base.action_close(map));
        RenderView(map);
        yield break;
    }

    IEnumerator action_close_btn(Hashtable map)
    {
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());
        yield break;
    }

    /// <summary>
    /// A building's row: its level 1 shown beside the list.
    /// </summary>
    IEnumerator action__d_building_item(Hashtable map)
    {
        Transform btn = (Transform)map["button"];
        int index = int.Parse(Util.GetParamList(btn.name)[0]);
        m_building_detail = BuildingModel.GetBuildingDetail(m_building_list[index].m_id, 0, m_building_pos);
        AddParam(map, "building_detail", m_building_detail);
        RenderView(map);
        yield break;
    }

    /// <summary>
    /// Hands the chosen building to the town to be placed and built (a normal build), while the
    /// town has room for it and its status lets it start; resources short open the Resource
    /// window, a full queue the speed-up of the build that ends first.
    /// </summary>
    IEnumerator action_build_btn(Hashtable map)
    {
        if (m_building_list.Count == 0 || BuildingModel.NeedShowWaringTitle(AREA.ALL))
        {
            yield break;
        }
        m_building_detail = BuildingModel.GetBuildingDetail(m_building_detail.m_id, 0, m_building_pos);
        switch (m_building_detail.m_build_status)
        {
            case BuildingDetail.NORMAL:
                MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());
                Hashtable action_param = new Hashtable();
                action_param.Add("building_detail", m_building_detail);
                action_param.Add("upgrade_type", (int)UPGRADE_TYPE.NORMAL);
                Hashtable param = new Hashtable();
                param.Add("action_param", action_param);
                MsgManager.Broadcast(MsgHelper.Action("FreeMap", "action_building"), param);
                break;
            case BuildingDetail.BUILD_GEM_COST:
                BuildingDetailCtl.OpenFirstResourceShort(m_building_detail, m_cur_plugin);
                break;
            case BuildingDetail.QUEUE:
                Hashtable speed_up = new Hashtable();
                speed_up.Add("action_id", m_building_detail.m_action_id);
                MsgManager.Broadcast(MsgHelper.Action("SpeedUp", "action_open"), speed_up);
                break;
        }
        yield break;
    }

    /// <summary>
    /// A requirement row of the chosen building: one of a resource opens the Resource window for it.
    /// </summary>
    IEnumerator action__d_requirement_item(Hashtable map)
    {
        BuildingDetailCtl.OpenRequirementResource(m_building_detail, (Transform)map["button"], m_cur_plugin);
        yield break;
    }

    IEnumerator action_resource_callback(Hashtable map)
    {
        Hashtable param = new Hashtable();
        param.Add("building_pos", m_building_pos);
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_open"), param);
        yield break;
    }
}
