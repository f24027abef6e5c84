using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Controller of the upgrade window of a building of the town, opened with "building_pos" by the
/// building's popup (upgrade and information buttons), by a tap on an obstacle and by Main's clear
/// button. It shows BuildingModel's detail of the building at that place (its next level, the
/// requirements with what the player owns, the build time and the gems of an instant build), and
/// sends the upgrade (building_upgrade, RequestBuild) normal or instant, or for an obstacle its
/// clearing (RequestClearObstacle). What the build status of the detail refuses is not sent: a
/// lack of resources opens the Resource window, a full build queue the speed-up of the build that
/// ends first, a building being built its own speed-up.
/// </summary>
public class BuildingDetailCtl : BuildingBaseCtl
{
    public override IEnumerator action_open(Hashtable map)
    {
        yield return StartCoroutine(base.action_open(map));

        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }

        AddParam(map, "building_detail", m_building_detail);
        AddParam(map, "is_obstacle", m_building_detail.m_type == (int)BUILDING_TYPE.OBSTACLE);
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
    /// The upgrade (or clearing) that takes the build time: sent while the detail's status is
    /// NORMAL; a lack that gems can make up for opens the Resource window for the first resource
    /// short, a full queue or a build already running opens the speed-up of that build.
    /// </summary>
    IEnumerator action_upgrade_btn(Hashtable map)
    {
        m_building_detail = BuildingModel.UpdateBuildingDetail(m_building_detail);
        switch (m_building_detail.m_build_status)
        {
            case BuildingDetail.NORMAL:
                if (m_building_detail.m_level < m_building_detail.m_top_level)
                {
                    yield return StartCoroutine(SendBuild((int)UPGRADE_TYPE.NORMAL));
                }
                break;
            case BuildingDetail.BUILD_GEM_COST:
                OpenFirstResourceShort(m_building_detail, m_cur_plugin);
                break;
            case BuildingDetail.QUEUE:
            case BuildingDetail.UPGRADING:
            case BuildingDetail.CONSTRUCTING:
                Hashtable param = new Hashtable();
                param.Add("action_id", m_building_detail.m_action_id);
                MsgManager.Broadcast(MsgHelper.Action("SpeedUp", "action_open"), param);
                break;
        }
        yield break;
    }

    /// <summary>
    /// The upgrade finished at once for the detail's gems (the time, and the resources that lack):
    /// refused where the status leaves nothing that gems can buy; without the gems the purchase
    /// window opens, and a price from the consume remind on is confirmed first.
    /// </summary>
    IEnumerator action_instant_btn(Hashtable map)
    {
        m_building_detail = BuildingModel.UpdateBuildingDetail(m_building_detail);
        int status = m_building_detail.m_build_status;
        if ((status != BuildingDetail.NORMAL && status != BuildingDetail.BUILD_GEM_COST && status != BuildingDetail.QUEUE)
            || m_building_detail.m_level >= m_building_detail.m_top_level)
        {
            yield break;
        }
        if (m_building_detail.m_building_gem_cost > UserData.GetGems())
        {
            MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());
            MsgManager.Broadcast(MsgHelper.Action("Iap", "action_open"), new Hashtable());
            yield break;
        }
        if (m_building_detail.m_building_gem_cost < DataUtil.GetConsumeRemind())
        {
            MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_instant_btn_callback"), new Hashtable());
            yield break;
        }
        MdUtil.ConsumeRemind(MsgHelper.Action(m_cur_plugin, "action_instant_btn_callback"), DocmData.GetLabel(16026),
            new Hashtable(), string.Empty, string.Empty, string.Empty);
        yield break;
    }

    IEnumerator action_instant_btn_callback(Hashtable map)
    {
        yield return StartCoroutine(SendBuild((int)UPGRADE_TYPE.INSTANT));
    }

    /// <summary>
    /// A requirement row: one of a resource opens the Resource window for it.
    /// </summary>
    IEnumerator action__d_requirement_item(Hashtable map)
    {
        OpenRequirementResource(m_building_detail, (Transform)map["button"], m_cur_plugin);
        yield break;
    }

    /// <summary>
    /// Back from the Resource window: the detail drawn again with what the player owns now.
    /// </summary>
    IEnumerator action_resource_callback(Hashtable map)
    {
        Hashtable param = new Hashtable();
        param.Add("building_pos", m_building_detail.m_pos_id);
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_open"), param);
        yield break;
    }

    /// <summary>
    /// The Resource window for the first resource of the detail's requirements that lacks; back
    /// from it, plugin's action_resource_callback (this window's and CreateBuilding's).
    /// </summary>
    public static void OpenFirstResourceShort(BuildingDetail detail, string plugin)
    {
        for (int i = 0; i < detail.m_requirement.Count; i++)
        {
            Requirement require = detail.m_requirement[i];
            if (require.m_type == (int)REWARD_TYPE.RESOURCE && !require.m_meeted)
            {
                OpenResource(detail, require.m_id, plugin);
                return;
            }
        }
    }

    /// <summary>
    /// A requirement row ("index_d_requirement_item"): one of a resource opens the Resource window
    /// for it.
    /// </summary>
    public static void OpenRequirementResource(BuildingDetail detail, Transform btn, string plugin)
    {
        Requirement require = detail.m_requirement[int.Parse(Util.GetParamList(btn.name)[0])];
        if (require.m_type == (int)REWARD_TYPE.RESOURCE)
        {
            OpenResource(detail, require.m_id, plugin);
        }
    }

    private static void OpenResource(BuildingDetail detail, int resource_id, string plugin)
    {
        Hashtable param = new Hashtable();
        param.Add("resource_id", resource_id);
        param.Add("require_dic", DataUtil.GetRequireResourceIdList(detail.m_requirement, 1));
        param.Add("resource_callback", MsgHelper.Action(plugin, "action_resource_callback"));
        MsgManager.Broadcast(MsgHelper.Action("Resource", "action_open"), param);
    }

    /// <summary>
    /// Sends the build of the detail's next level at its place; once answered the window closes
    /// and the queues are drawn again (the town has been drawn from the tables RequestBuild wrote).
    /// A refusal of the server draws the window again.
    /// </summary>
    private IEnumerator SendBuild(int upgrade_type)
    {
        int pos = m_building_detail.m_pos_id;
        MdNetParam param;
        if (m_building_detail.m_type == (int)BUILDING_TYPE.OBSTACLE)
        {
            param = BuildingModel.RequestClearObstacle(m_building_detail, upgrade_type, pos);
        }
        else
        {
            param = BuildingModel.RequestBuild(m_building_detail, upgrade_type, pos);
        }
        yield return StartCoroutine(NetProtocol.SyncRequest(param));
        if (NetProtocol.GetErrCode(param, true) != 0)
        {
            MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_resource_callback"), new Hashtable());
            yield break;
        }

        if (upgrade_type == (int)UPGRADE_TYPE.NORMAL && m_building_detail.m_build_time > 0)
        {
            MusicManager.Play(Enum_Music.Start_to_Build.ToString(), false, 1.0f);
        }
        else
        {
            MusicManager.Play(Enum_Music.wancheng.ToString(), false, 1.0f);
        }
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());
        MsgManager.Broadcast(MsgHelper.Action("Main", "action_refresh_progress_status"), new Hashtable());
    }
}
