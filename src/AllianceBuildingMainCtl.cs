using System.Collections;
using UnityEngine;

/// <summary>
/// Controller of the alliance buildings window: its war (buff) and resource pages, which the view
/// fills from AllianceBuildingModel and refreshes through action_refresh. A row ("building
/// id_d_buff_building_item", "..._resource_building_item") opens the detail of its building on
/// the map; its pos_btn goes to the world map there.
/// </summary>
public class AllianceBuildingMainCtl : WindowBaseCtl
{
    /// <summary>
    /// Name this window is registered under (GamePlugin).
    /// </summary>
    public const string plugin_name = "AllianceBuildingMain";

    public override IEnumerator action_open(Hashtable hash_param)
    {
        yield return StartCoroutine(base.action_open(hash_param));
        RenderView(hash_param);
    }

    public override IEnumerator action_close(Hashtable hash_param)
    {
        RenderView(hash_param);
        yield break;
    }

    public IEnumerator action_back_btn(Hashtable hash_param)
    {
        MsgManager.Broadcast(MsgHelper.Action(plugin_name, "action_close"), null);
        yield break;
    }

    public IEnumerator action_refresh(Hashtable hash_param)
    {
        RenderView(hash_param);
        yield break;
    }

    public IEnumerator action_buff_building_group_btn(Hashtable hash_param)
    {
        RenderView(hash_param);
        yield break;
    }

    public IEnumerator action_resource_building_group_btn(Hashtable hash_param)
    {
        RenderView(hash_param);
        yield break;
    }

    public IEnumerator action__d_buff_building_item(Hashtable hash_param)
    {
        OpenBuildingDetail((Transform)hash_param["button"]);
        yield break;
    }

    public IEnumerator action__d_resource_building_item(Hashtable hash_param)
    {
        OpenBuildingDetail((Transform)hash_param["button"]);
        yield break;
    }

    /// <summary>
    /// The row's position: every window closes and the world map shows the building.
    /// </summary>
    public IEnumerator action_pos_btn(Hashtable hash_param)
    {
        AllianceBuildingDetail building_detail = GetRowBuilding((Transform)hash_param["button"]);
        Coord coord = CityModel.IdToCoord(building_detail.m_pos);
        MdUtil.CloseAllWindow();
        MdUtil.SwitchToWorldMap((int)building_detail.m_build_sid, coord.m_x, coord.m_y);
        yield break;
    }

    /// <summary>
    /// The detail window of the row's building, as a building tile's enter button opens it; a
    /// building not yet placed on the map (no position) has none.
    /// </summary>
    private void OpenBuildingDetail(Transform row)
    {
        AllianceBuildingDetail building_detail = GetRowBuilding(row);
        if (building_detail.m_pos <= 0)
        {
            return;
        }
        Hashtable hash = new Hashtable();
        hash.Add("building_id", building_detail.m_building_id);
        hash.Add("sid", building_detail.m_build_sid);
        hash.Add("pos", building_detail.m_pos);
        MsgManager.Broadcast(MsgHelper.Action("AllianceBuildingDetail", "action_open"), hash);
    }

    /// <summary>
    /// The building of the row that holds trans: the view puts the building id before the row's
    /// name.
    /// </summary>
    private AllianceBuildingDetail GetRowBuilding(Transform trans)
    {
        while (!trans.name.EndsWith("building_item"))
        {
            trans = trans.parent;
        }
        long building_id = long.Parse(Util.GetParamList(trans.name)[0]);
        return AllianceBuildingModel.GetAllianceBuildingDetailById(building_id);
    }
}
