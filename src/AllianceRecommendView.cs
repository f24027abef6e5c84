/*
 * Shows the alliance lists for a player outside any alliance and keeps track of which row is
 * selected on each page. The view_* handlers take lists and selected aids out of Hashtables. Each
 * one stores the list, records the selection and calls SetLayerMaxIdx, which redraws rows through
 * SetRecommendItemValue or SetMoreItemValue and then the shared SetAllianceItemValue. The more
 * page never loads data by itself. Its button, tab switch and bottom drag broadcast actions to
 * AllianceRecommend, and its lists reach it only through the view_ handlers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// View for the window of a player without an alliance: the recommend page (the recommended
/// alliances, one of them selected for the join button) and the more page (the search list with
/// its three tabs). Rows are named "aid_d_alliance_recommend_item" (or alliance_more_item) and hold
/// their select button as a direct child, as AllianceRecommendCtl reads the aid back from there.
/// </summary>
public class AllianceRecommendView : WindowBaseView
{
	/// <summary>
	/// Read from the window root and may be null, so open and close both check it before playing.
	/// </summary>
	private UIPlayTween m_play_tween;
	private TabGroup m_page_tab_group = new TabGroup();
	/// <summary>
	/// The three search tabs of the more page. SetMoreList marks one of them by the same name it
	/// was registered under here.
	/// </summary>
	private ButtonGroup m_tab_btn_group = new ButtonGroup();
	private InstantianObjList m_recommend_obj_list = new InstantianObjList();
	private InstantianObjList m_more_obj_list = new InstantianObjList();

	private List<AllianceBrief> m_recommend_list = new List<AllianceBrief>();
	private List<AllianceBrief> m_more_list = new List<AllianceBrief>();
	/// <summary>
	/// Stays at -1 until view_open reads the map's aid. A row shows as selected only when its m_id
	/// equals this value, and a click on a recommend row replaces it.
	/// </summary>
	private int m_recommend_aid = -1;
	/// <summary>
	/// Survives list changes from searching or paging. SetMoreList replaces it only when the map
	/// carries aid or m_more_select_aid.
	/// </summary>
	private int m_more_select_aid = -1;

	public override void view_init(Hashtable map)
	{
		base.view_init(map);
		m_play_tween = m_trans.GetComponent<UIPlayTween>();

		m_page_tab_group.AddTab(m_ui_container["recommend_alliance_page"].transform);
		m_page_tab_group.AddTab(m_ui_container["more_alliance_page"].transform);

		// These names are the strings the three tab handlers pass to SetMoreList, so they must
		// match exactly.
		m_tab_btn_group.AddButtonInGroup(m_ui_container["itme_all_btn_tab"].transform);
		m_tab_btn_group.AddButtonInGroup(m_ui_container["itme_verifying_btn_tab"].transform);
		m_tab_btn_group.AddButtonInGroup(m_ui_container["itme_no_verifying_btn_tab"].transform);

		m_recommend_obj_list.Init(m_ui_container["recommend_list_panel"].transform, m_ui_container["recommend_list_root"].transform,
			null, 150, 0, 1, InstantianObjList.ScrollDirection.Vertical, true);
		m_recommend_obj_list.SetDynamic(SetRecommendItemValue);
		m_more_obj_list.Init(m_ui_container["more_list_panel"].transform, m_ui_container["more_list_root"].transform,
			null, 150, 0, 1, InstantianObjList.ScrollDirection.Vertical, true);
		m_more_obj_list.SetDynamic(SetMoreItemValue);
		// Dragging the more list at its bottom calls AddMoreItem, which only broadcasts
		// action_add_more_item. The longer list is handed in through view_add_more_item.
		m_more_obj_list.SetDragBottomCallback(AddMoreItem, 50);
	}

	/// <summary>
	/// The recommend page with the recommended alliances and the one selected for joining.
	/// </summary>
	public override IEnumerator view_open(Hashtable map)
	{
		Util.SetActive(m_trans, true);
		if (m_play_tween != null)
		{
			m_play_tween.Play(true);
		}
		m_page_tab_group.SetTab(m_ui_container["recommend_alliance_page"].transform);
		// The map must carry alliance_list and aid. A missing aid fails the unboxing cast, and a
		// null list fails at Count.
		m_recommend_list = (List<AllianceBrief>)map["alliance_list"];
		m_recommend_aid = (int)map["aid"];
		// The empty label and the row count both come from this list, so an empty list shows the
		// label and no rows.
		m_ui_container["recommend_alliance_page"]["no_list_lb"].active = m_recommend_list.Count == 0;
		m_recommend_obj_list.SetLayerMaxIdx(m_recommend_list.Count, true, false);
		yield break;
	}

	public override IEnumerator view_close(Hashtable map)
	{
		if (m_play_tween != null)
		{
			m_play_tween.Play(false);
		}
		yield break;
	}

	private void SetRecommendItemValue(Transform tran, int idx)
	{
		// An index at or past the end of the list leaves the row as it is instead of throwing.
		if (idx >= m_recommend_list.Count)
		{
			return;
		}
		AllianceBrief alliance_info = m_recommend_list[idx];
		tran.name = Util.AddParam(alliance_info.m_id) + "alliance_recommend_item";
		// The selected state is worked out for each row at draw time, so a new m_recommend_aid
		// shows only after the list is redrawn.
		SetAllianceItemValue(tran, alliance_info, alliance_info.m_id == m_recommend_aid, "alliance_recommend_select_click");
	}

	private void SetMoreItemValue(Transform tran, int idx)
	{
		if (idx >= m_more_list.Count)
		{
			return;
		}
		AllianceBrief alliance_info = m_more_list[idx];
		tran.name = Util.AddParam(alliance_info.m_id) + "alliance_more_item";
		SetAllianceItemValue(tran, alliance_info, alliance_info.m_id == m_more_select_aid, "alliance_more_select_click");
	}

	/// <summary>
	/// One alliance: its name, leader, members, power, language and flag, and whether its select
	/// button shows it selected.
	/// </summary>
	private void SetAllianceItemValue(Transform tran, AllianceBrief alliance_info, bool is_select, string select_btn)
	{
		m_ui_container[tran]["name_desc"].text = DataUtil.GetFullUserName(alliance_info.m_name, alliance_info.m_kid, alliance_info.m_nick_name);
		m_ui_container[tran]["chancellor_desc"].text = DocmData.GetEscLabel(28088, alliance_info.m_owner_name);
		m_ui_container[tran]["count_desc"].text = alliance_info.m_member_num + "/" + alliance_info.m_member_limit;
		m_ui_container[tran]["force_desc"].text = Util.LongValueToCommaString(alliance_info.m_force);
		m_ui_container[tran]["eng_desc"].text = AllianceModel.GetLanguageShortDesc(alliance_info.m_language_id);
		m_ui_container[tran]["flag_icon"].icon = alliance_info.m_flag_big_icon_name;
		AllianceModel.SetAllianceStar(m_ui_container[tran]["alliance_level_root"].transform, alliance_info.m_al_star);
		// Transform.Find with a plain name searches only direct children, so the select button
		// must sit right under the row.
		Transform select = tran.Find(select_btn);
		m_ui_container[select]["selected_bg"].active = is_select;
		m_ui_container[select]["unselected_bg"].active = !is_select;
	}

	private void view_alliance_recommend_select_click(Hashtable map)
	{
		// Only the stored aid changes here. Redrawing with the same count is what repaints the
		// rows, so the old choice loses its selected background and the new one gains it.
		m_recommend_aid = (int)map["aid"];
		m_recommend_obj_list.SetLayerMaxIdx(m_recommend_list.Count, false, false);
	}

	private void view_alliance_more_select_click(Hashtable map)
	{
		m_more_select_aid = (int)map["aid"];
		m_more_obj_list.SetLayerMaxIdx(m_more_list.Count, false, false);
	}

	/// <summary>
	/// The more page opens on its all tab, which loads the first search page.
	/// </summary>
	private void view_more_btn(Hashtable map)
	{
		m_page_tab_group.SetTab(m_ui_container["more_alliance_page"].transform);
		// The search text is cleared before the broadcast. SetMoreList later writes the map's
		// search_match into this field.
		m_ui_container["search_input_label"].input.value = string.Empty;
		Hashtable param = new Hashtable();
		// Only re_pos is passed on, so the caller's map must hold it as a bool.
		param.Add("re_pos", (bool)map["re_pos"]);
		MsgManager.Broadcast(MsgHelper.Action("AllianceRecommend", "action_itme_all_btn_tab"), param);
	}

	private void view_itme_all_btn_tab(Hashtable map)
	{
		SetMoreList(map, "itme_all_btn_tab");
	}

	private void view_itme_verifying_btn_tab(Hashtable map)
	{
		SetMoreList(map, "itme_verifying_btn_tab");
	}

	private void view_itme_no_verifying_btn_tab(Hashtable map)
	{
		SetMoreList(map, "itme_no_verifying_btn_tab");
	}

	private void SetMoreList(Hashtable map, string tab_btn)
	{
		m_tab_btn_group.ClickOnObject(m_ui_container[tab_btn].transform);
		// aid takes precedence over m_more_select_aid. A map with aid 7 and m_more_select_aid 3
		// selects 7, and with neither key the last selection stays.
		if (map.ContainsKey("aid"))
		{
			m_more_select_aid = (int)map["aid"];
		}
		else if (map.ContainsKey("m_more_select_aid"))
		{
			m_more_select_aid = (int)map["m_more_select_aid"];
		}
		// search_match, alliance_list and re_pos are read without checks, so every tab map must
		// carry all three.
		m_ui_container["search_input_label"].input.value = (string)map["search_match"];
		m_more_list = (List<AllianceBrief>)map["alliance_list"];
		m_ui_container["more_alliance_page"]["no_list_lb"].active = m_more_list.Count == 0;
		m_more_obj_list.SetLayerMaxIdx(m_more_list.Count, (bool)map["re_pos"], false);
	}

	private void view_search_btn(Hashtable map)
	{
		// A search replaces the list but keeps the selected aid and the current tab. A row shows
		// as selected again only if that alliance is among the new results.
		m_more_list = (List<AllianceBrief>)map["alliance_list"];
		m_ui_container["more_alliance_page"]["no_list_lb"].active = m_more_list.Count == 0;
		m_more_obj_list.SetLayerMaxIdx(m_more_list.Count, false, false);
	}

	private void view_add_more_item(Hashtable map)
	{
		// The map's list replaces the current one outright, so it must hold every row already
		// shown plus the new page. The empty label is not touched here.
		m_more_list = (List<AllianceBrief>)map["alliance_list"];
		m_more_obj_list.SetLayerMaxIdx(m_more_list.Count, false, false);
	}

	public static void AddMoreItem()
	{
		// It is static so it can serve as the drag callback, and it sends an empty Hashtable.
		MsgManager.Broadcast(MsgHelper.Action("AllianceRecommend", "action_add_more_item"), new Hashtable());
	}
}
