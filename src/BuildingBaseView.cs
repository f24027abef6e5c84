using System.Collections;
using UnityEngine;

/// <summary>
/// Base of the views of the city's building windows: draws the building's title in a page.
/// </summary>
public class BuildingBaseView : WindowBaseView
{
    /// <summary>
    /// Shows the name with the level and the icon of "building_detail" in the page's
    /// building_info_root ("page_trans", or the window's own).
    /// </summary>
    public virtual void view_set_building_info(Hashtable map)
    {
        if (!map.ContainsKey("building_detail"))
        {
            return;
        }
        BuildingDetail detail = (BuildingDetail)map["building_detail"];
        Transform page = map.ContainsKey("page_trans") ? (Transform)map["page_trans"] : m_trans;
        UITransform info_root = m_ui_container[page]["building_info_root"];
        // Label 43 is the "level & name" title the forge and market lists use.
        info_root["building_name_desc"].text = DocmData.GetEscLabel(43, detail.m_level + "&" + detail.m_name);
        if (!string.IsNullOrEmpty(detail.m_icon_name))
        {
            info_root["building_icon"].icon = detail.m_icon_name;
        }
    }
}
