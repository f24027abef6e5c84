using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// View of the castle's window: its overview page, the city's name, troops and defence, the
/// buildings and plots against their limits, and a row a resource with its production (a
/// "resource id_d_production_detail" button, which CastleCtl reads).
/// </summary>
public class CastleView : BuildingBaseView
{
	private UIPlayTween m_play_tween;

	public override void view_init(Hashtable map)
	{
		base.view_init(map);
		m_ui_container.Prepare(new string[] { "city_name_lb", "troops_num_lb", "fort_num_lb", "defend_num_lb",
			"unlock_space_lb", "inside_num_lb", "outside_num_lb", "special_num_lb", "production_root" });
		m_play_tween = m_trans.GetComponent<UIPlayTween>();
	}

	public override IEnumerator view_open(Hashtable map)
	{
		Util.SetActive(m_trans, true);
		if (m_play_tween != null)
		{
			m_play_tween.Play(true);
		}
		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_set_building_info"), new Hashtable());
		SetOverview((CastleListBrief)map["castle_list_brief"]);
		yield break;
	}

	/// <summary>
	/// The overview's tab, which the castle's other pages also go back to: the overview again,
	/// from the brief that CastleCtl builds anew.
	/// </summary>
	private void view_overview_group_btn(Hashtable map)
	{
		SetOverview((CastleListBrief)map["castle_list_brief"]);
	}

	private void SetOverview(CastleListBrief brief)
	{
		m_ui_container["city_name_lb"].text = UserData.GetBaseBasic().m_name;
		m_ui_container["troops_num_lb"].text = Util.LongValueToCommaString(brief.troops_num);
		m_ui_container["fort_num_lb"].text = Util.LongValueToCommaString(brief.fort_num);
		// Label 8 is the "STRING0/STRING1" of a count against its limit.
		m_ui_container["defend_num_lb"].text = DocmData.GetEscLabel(8, brief.cur_defend_num + "&" + brief.max_defend_num);
		m_ui_container["unlock_space_lb"].text = DocmData.GetEscLabel(8, brief.cur_can_unlock_space + "&" + brief.max_can_unlock_space);
		m_ui_container["inside_num_lb"].text = DocmData.GetEscLabel(8, brief.cur_can_building_inside + "&" + brief.max_can_building_inside);
		m_ui_container["outside_num_lb"].text = DocmData.GetEscLabel(8, brief.cur_can_building_outside + "&" + brief.max_can_building_outside);
		m_ui_container["special_num_lb"].text = DocmData.GetEscLabel(8, brief.cur_can_building_special + "&" + brief.max_can_building_special);

		List<ResourceItemBrief> resource_list = brief.resource_list_brief.m_resource_list;
		for (int i = 0; resource_list != null && i < resource_list.Count; i++)
		{
			UITransform row = m_ui_container["production_root"][Util.AddParam(resource_list[i].m_id) + "production_detail"];
			row["name_lb"].text = resource_list[i].m_name;
			row["production_lb"].text = DocmData.GetEscLabel(4, Util.LongValueToCommaString(resource_list[i].m_production));
		}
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

	/// <summary>
	/// After the city was renamed (EditName's callback).
	/// </summary>
	private void view_refresh_city_name(Hashtable map)
	{
		m_ui_container["city_name_lb"].text = UserData.GetBaseBasic().m_name;
	}
}
