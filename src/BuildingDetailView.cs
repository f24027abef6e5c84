using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// View of the upgrade window of a building: its title, the next level, one row a requirement
/// ("index_d_requirement_item": icon, name, what the player owns over what is needed, met or not),
/// the upgrade button with the build time and the instant button with its gems; at the top level
/// the buttons give way to the top level's note.
/// </summary>
public class BuildingDetailView : BuildingBaseView
{
    private UIPlayTween m_play_tween;
    private ObjInstantian m_require_list = new ObjInstantian();

    public override void view_init(Hashtable map)
    {
        base.view_init(map);
        m_ui_container.Prepare("next_level_lb", "require_list_root", "upgrade_btn", "instant_btn", "max_level_lb");
        m_play_tween = m_trans.GetComponent<UIPlayTween>();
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

        BuildingDetail detail = (BuildingDetail)map["building_detail"];
        bool is_obstacle = (bool)map["is_obstacle"];
        view_set_building_info(map);
        m_ui_container["next_level_lb"].text = DocmData.GetEscLabel(6, detail.m_next_level.ToString());

        List<Transform> list = new List<Transform>();
        m_require_list.Instantiate(detail.m_requirement.Count, ref list, true);
        for (int i = 0; i < list.Count; i++)
        {
            // The index leads the name for action__d_requirement_item to read back.
            list[i].name = Util.AddParam(i) + "requirement_item";
        }
        DataUtil.SetRequireListValues(list, detail.m_requirement, true);

        bool is_top = detail.m_level >= detail.m_top_level;
        m_ui_container["upgrade_btn"].active = !is_top;
        m_ui_container["instant_btn"].active = !is_top;
        m_ui_container["max_level_lb"].active = is_top;
        if (is_top)
        {
            m_ui_container["max_level_lb"].text = DocmData.GetLabel(16035);
            yield break;
        }
        // An obstacle is cleared: its buttons say so (the texts the guide's sounds look for).
        m_ui_container["upgrade_btn"]["btn_lb"].text = DocmData.GetLabel(is_obstacle ? 79 : 16034);
        m_ui_container["upgrade_btn"]["time_lb"].text = Util.SecToDHMS(detail.m_build_time);
        if (is_obstacle)
        {
            m_ui_container["instant_btn"]["btn_lb"].text = DocmData.GetLabel(80);
        }
        m_ui_container["instant_btn"]["gem_lb"].text = Util.LongValueToCommaString(detail.m_building_gem_cost);
        yield break;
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
