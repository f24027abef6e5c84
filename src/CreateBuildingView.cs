using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// View of the window that builds a new building: the town's count of buildings over its limit
/// (with the warning when it is reached), one row a building that may be built
/// ("index_d_building_item": icon and name), and the chosen building's level 1: its name,
/// description, one row a requirement ("index_d_requirement_item", own over needed, met or not)
/// and the build time on the build button.
/// </summary>
public class CreateBuildingView : WindowBaseView
{
    private UIPlayTween m_play_tween;
    private ObjInstantian m_building_list = new ObjInstantian();
    private ObjInstantian m_require_list = new ObjInstantian();

    public override void view_init(Hashtable map)
    {
        base.view_init(map);
        m_ui_container.Prepare("building_num_lb", "warning_title", "building_list_root", "detail_root", "require_list_root", "build_btn");
        m_play_tween = m_trans.GetComponent<UIPlayTween>();
        m_building_list.Init(m_ui_container["building_list_root"].transform, 100f, 0f, 1, false);
        m_require_list.Init(m_ui_container["require_list_root"].transform, 68f, 0f, 1, false);
    }

    public override IEnumerator view_open(Hashtable map)
    {
        UiUtil.SetClickable(transform, true);
        m_ui_container[m_trans].active = true;
        if (m_play_tween != null)
        {
            m_play_tween.Play(true);
        }

        // Label 8 is the count format ("cur/max").
        m_ui_container["building_num_lb"].text = DocmData.GetEscLabel(8, map["cur_num"] + "&" + map["max_num"]);
        m_ui_container["warning_title"].active = (bool)map["show_warning"];

        List<BuildingBrief> building_list = (List<BuildingBrief>)map["building_list"];
        List<Transform> list = new List<Transform>();
        m_building_list.Instantiate(building_list.Count, ref list, true);
        for (int i = 0; i < list.Count; i++)
        {
            // The index leads the name for action__d_building_item to read back.
            list[i].name = Util.AddParam(i) + "building_item";
            m_ui_container[list[i]]["building_icon"].icon = building_list[i].m_icon_name;
            m_ui_container[list[i]]["name_lb"].text = building_list[i].m_name;
        }
        m_ui_container["detail_root"].active = map.ContainsKey("building_detail");
        view__d_building_item(map);
        yield break;
    }

    /// <summary>
    /// The chosen building's level 1.
    /// </summary>
    void view__d_building_item(Hashtable map)
    {
        if (!map.ContainsKey("building_detail"))
        {
            return;
        }
        BuildingDetail detail = (BuildingDetail)map["building_detail"];
        UITransform detail_root = m_ui_container["detail_root"];
        detail_root["name_lb"].text = detail.m_name;
        detail_root["desc_lb"].text = detail.m_desc;

        List<Transform> list = new List<Transform>();
        m_require_list.Instantiate(detail.m_requirement.Count, ref list, true);
        for (int i = 0; i < list.Count; i++)
        {
            list[i].name = Util.AddParam(i) + "requirement_item";
        }
        DataUtil.SetRequireListValues(list, detail.m_requirement, true);
        m_ui_container["build_btn"]["time_lb"].text = Util.SecToDHMS(detail.m_build_time);
    }

    public override IEnumerator view_close(Hashtable map)
    {
        if (m_play_tween != null)
        {
            m_play_tween.Play(false);
        }
        else
        {
            m_ui_container[m_trans].active = false;
        }
        yield break;
    }
}
