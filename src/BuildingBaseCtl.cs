using System.Collections;
using UnityEngine;

/// <summary>
/// Base of the controllers of the city's building windows (Hotel, Hospital, Castle ...). The
/// window is opened with the building's position ("building_pos"); action_open reads the
/// building's detail from BuildingModel into m_building_detail, and the pages of the view ask for
/// the building's title (name, level, icon) with "Plugin:action_set_building_info".
/// </summary>
public class BuildingBaseCtl : WindowBaseCtl
{
    public BuildingDetail m_building_detail;

    public override IEnumerator action_open(Hashtable map)
    {
        yield return StartCoroutine(base.action_open(map));
        if (map != null && map.ContainsKey("building_pos"))
        {
            m_building_detail = BuildingModel.GetBuildingDetailByPos((int)map["building_pos"]);
        }
    }

    /// <summary>
    /// Hands the building's detail to the view, which shows it in the page given by "page_trans"
    /// (the window when there is none).
    /// </summary>
    public IEnumerator action_set_building_info(Hashtable map)
    {
        AddParam(map, "building_detail", m_building_detail);
        RenderView(map);
        yield break;
    }
}
