using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// View of the castle's window: its overview page, the city's name, troops and defence, the
/// buildings and plots against their limits, and a row a resource with its production (a
/// "resource id_d_production_detail" button, which CastleCtl reads); and the pages that the
/// overview's items and rows open: the troops and forts, the buildings of each area, and a
/// resource's production with its bonuses.
/// </summary>
public class CastleView : BuildingBaseView
{
	private UIPlayTween m_play_tween;

	private static readonly string[] PAGES = { "troops_page", "building_list", "production_page" };
	// The building areas as CastleCtl keys them.
	private static readonly string[] BUILDING_AREAS = { "dragon", "special", "economic", "civil" };
	private ObjInstantian m_troop_list = new ObjInstantian();
	private ObjInstantian m_fort_list = new ObjInstantian();
	private ObjInstantian[] m_building_lists = new ObjInstantian[BUILDING_AREAS.Length];

	public override void view_init(Hashtable map)
	{
		base.view_init(map);
		m_ui_container.Prepare(new string[] { "city_name_lb", "troops_num_lb", "fort_num_lb", "defend_num_lb",
			"unlock_space_lb", "inside_num_lb", "outside_num_lb", "special_num_lb", "production_root" });
		m_play_tween = m_trans.GetComponent<UIPlayTween>();
		m_troop_list.Init(m_ui_container["troops_page"]["troop_list_root"].transform);
		m_fort_list.Init(m_ui_container["troops_page"]["fort_list_root"].transform);
		for (int i = 0; i < BUILDING_AREAS.Length; i++)
		{
			m_building_lists[i] = new ObjInstantian();
			m_building_lists[i].Init(m_ui_container["building_list"][BUILDING_AREAS[i] + "_list_root"].transform);
		}
	}

	public override IEnumerator view_open(Hashtable map)
	{
		Util.SetActive(m_trans, true);
		if (m_play_tween != null)
		{
			m_play_tween.Play(true);
		}
		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_set_building_info"), new Hashtable());
		ShowPage(null);
		SetOverview((CastleListBrief)map["castle_list_brief"]);
		yield break;
	}

	/// <summary>
	/// The overview's tab, which the castle's other pages also go back to: the overview again,
	/// from the brief that CastleCtl builds anew.
	/// </summary>
	private void view_overview_group_btn(Hashtable map)
	{
		ShowPage(null);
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

	/// <summary>
	/// The troops page: the troops and the forts, a row each with its count.
	/// </summary>
	private void view_overview_troops_item(Hashtable map)
	{
		ShowPage("troops_page");
		m_ui_container["troops_page"]["troops_num_lb"].text = Util.LongValueToCommaString((long)map["total_troops_num"]);
		m_ui_container["troops_page"]["fort_num_lb"].text = Util.LongValueToCommaString((long)map["total_fort_num"]);
		List<TroopBrief> troop_list = (List<TroopBrief>)map["total_troop_brief_list"];
		List<Transform> rows = m_troop_list.Instantiate(troop_list.Count);
		for (int i = 0; i < rows.Count; i++)
		{
			SetRow(rows[i], Util.AddParam(troop_list[i].m_id) + "troop_list_item", troop_list[i].m_name, troop_list[i].m_icon_name, troop_list[i].m_own);
		}
		List<CityWallBrief> fort_list = (List<CityWallBrief>)map["total_fort_brief_list"];
		rows = m_fort_list.Instantiate(fort_list.Count);
		for (int i = 0; i < rows.Count; i++)
		{
			SetRow(rows[i], Util.AddParam(fort_list[i].m_id) + "fort_list_item", fort_list[i].m_name, fort_list[i].m_icon_name, fort_list[i].m_own);
		}
	}

	/// <summary>
	/// The buildings page: each area's count against its limit and its buildings, one row a
	/// building and top level with how many the city holds.
	/// </summary>
	private void view_overview_building_item(Hashtable map)
	{
		ShowPage("building_list");
		for (int i = 0; i < BUILDING_AREAS.Length; i++)
		{
			string area = BUILDING_AREAS[i];
			m_ui_container["building_list"][area + "_num_lb"].text = DocmData.GetEscLabel(8, map[area + "_cur_num"] + "&" + map[area + "_max_num"]);
			List<BuildingAbout> building_list = (List<BuildingAbout>)map[area + "_list"];
			List<Transform> rows = m_building_lists[i].Instantiate(building_list.Count);
			for (int j = 0; j < rows.Count; j++)
			{
				BuildingAbout about = building_list[j];
				SetRow(rows[j], Util.AddParam(about.m_id) + Util.AddParam(about.m_level) + "building_list_item", about.m_name, BuildingModel.GetBuildingIcon(about.m_id), about.m_own);
				m_ui_container[rows[j]]["level_lb"].text = about.m_without_level ? string.Empty : DocmData.GetEscLabel(6, about.m_level.ToString());
			}
		}
	}

	/// <summary>
	/// A production row's page (CastleCtl's res_bonus): the resource's production before and after
	/// its bonuses, the bonus in all and each bonus by its source.
	/// </summary>
	private void view__d_production_detail(Hashtable map)
	{
		ResourceBonusDetail detail = (ResourceBonusDetail)map["res_bonus"];
		ShowPage("production_page");
		UITransform page = m_ui_container["production_page"];
		page["name_lb"].text = detail.m_resource_base.m_name;
		page["icon"].icon = detail.m_resource_base.m_icon_name;
		page["base_production_lb"].text = DocmData.GetEscLabel(4, Util.LongValueToCommaString(detail.m_base_production));
		page["final_production_lb"].text = DocmData.GetEscLabel(4, Util.LongValueToCommaString(detail.m_final_production));
		page["total_bonus_amount_lb"].text = DocmData.GetEscLabel(4, Util.LongValueToCommaString(detail.m_total_bonus_amount));
		// Label 2 is the "+STRING0%" of a bonus; the details hold them as fractions.
		string[] sources = { "total", "research", "item", "hero", "vip", "lord", "knight", "other" };
		float[] bonuses = { detail.m_total_bonus, detail.m_research_bonus, detail.m_item_bonus, detail.m_hero_bonus,
			detail.m_vip_bonus, detail.m_lord_bonus, detail.m_knight_bonus, detail.m_other_bonus };
		for (int i = 0; i < sources.Length; i++)
		{
			page[sources[i] + "_bonus_lb"].text = DocmData.GetEscLabel(2, (bonuses[i] * 100).ToString());
		}
	}

	/// <summary>
	/// Shows that page (none for the overview) and hides the castle's other pages.
	/// </summary>
	private void ShowPage(string page)
	{
		for (int i = 0; i < PAGES.Length; i++)
		{
			m_ui_container[PAGES[i]].active = PAGES[i] == page;
		}
	}

	private void SetRow(Transform row, string row_name, string name, string icon_name, long num)
	{
		row.name = row_name;
		m_ui_container[row]["name_lb"].text = name;
		m_ui_container[row]["icon"].icon = icon_name;
		m_ui_container[row]["num_lb"].text = Util.LongValueToCommaString(num);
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
