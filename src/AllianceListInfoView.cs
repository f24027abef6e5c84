/*
 * Shows the alliance list window: three tab buttons in a button group, a search input, and a
 * scroll list whose rows are filled on demand from m_alliance_info_list. Each tab handler takes
 * the list, term and re_pos flag from the map, sets the input text and tab highlight, then either
 * sizes the scroll list or shows the empty-list label. Keyboard completion on the search box and
 * dragging the list to its bottom become broadcasts back to AllianceListInfoCtl. Each row's name
 * encodes its index, so a click can be mapped back to the list entry.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AllianceListInfoView : WindowBaseView
{
	private UIPlayTween m_play_tween;
	private GameObject alliance_info_item;
	private ButtonGroup m_alliance_btn_group = new ButtonGroup();
	private InstantianObjList m_alliance_instantobj_list = new InstantianObjList();

	/// <summary>
	/// The reference comes from the last map that carried alliance_info_list. Row callbacks index
	/// into it, so it must cover every index the scroll list asks for.
	/// </summary>
	private List<AllianceBrief> m_alliance_info_list = new List<AllianceBrief>();

	public override void view_init(Hashtable map)
	{
		base.view_init(map);

		m_play_tween = m_trans.GetComponent<UIPlayTween>();

		m_alliance_btn_group.InitGroup(UiUtil.GetEnumColor(UiUtil.ENUM_COLOR.DARK_GREEN_240_255_232),
			UiUtil.GetEnumColor(UiUtil.ENUM_COLOR.DARK_GREEN_240_255_232)
			);

		m_alliance_btn_group.AddButtonInGroup(m_ui_container["all_tab_btn"].transform);
		m_alliance_btn_group.AddButtonInGroup(m_ui_container["friendly_tab_btn"].transform);
		m_alliance_btn_group.AddButtonInGroup(m_ui_container["hostile_tab_btn"].transform);

		m_alliance_instantobj_list.Init(m_ui_container["member_list_panel"].transform,
		                                m_ui_container["member_list_root"].transform,
		                                alliance_info_item,
		                                62,
		                                0, 1,
		                                InstantianObjList.ScrollDirection.Vertical,
		                                false);
		// Rows are not built up front: the scroll list hands each row transform and its index to
		// SetAllianceInfoItemValue, and a drag to the bottom calls AddMoreReportItem.
		m_alliance_instantobj_list.SetDynamic(SetAllianceInfoItemValue);
		m_alliance_instantobj_list.SetDragBottomCallback(AddMoreReportItem, 50);

		// Touching the input only hooks the keyboard's done event; the search itself is sent from
		// OnKeyBoardClickDone.
		m_ui_container["member_input_item"].touchCallBack = SearchTouchCallBack;

	}

	public override IEnumerator view_open(Hashtable map)
	{
		Util.SetActive(m_trans, true);
		m_play_tween.Play(true);
		// The list area stays hidden until a tab handler shows member_tab_root, and the input
		// stays empty until that handler writes the term back.
		m_ui_container["member_tab_root"].active = false;
		m_ui_container["member_input_item"].input.value = string.Empty;
		// Falls back to the all tab when the controller sent no m_selected_tab.
		int selected_tab = 0;
		if(map.Contains("m_selected_tab"))
		{
			selected_tab = (int)map["m_selected_tab"];
		}

		switch(selected_tab)
		{
			case (int)AllianceListInfoCtl.ALLIANCE_INFO_TAB.ALL_TAB:
				m_alliance_btn_group.ClickOnObject(m_ui_container["all_tab_btn"].transform);
				break;
			case (int)AllianceListInfoCtl.ALLIANCE_INFO_TAB.FRIENDLY_TAB:
				m_alliance_btn_group.ClickOnObject(m_ui_container["friendly_tab_btn"].transform);
				break;
			case (int)AllianceListInfoCtl.ALLIANCE_INFO_TAB.HOSTILITY_TAB:
				m_alliance_btn_group.ClickOnObject(m_ui_container["hostile_tab_btn"].transform);
				break;
		}

		yield break;
	}

	public override IEnumerator view_close(Hashtable map)
	{
		m_play_tween.Play(false);
		yield break;
	}

	private void SearchTouchCallBack()
	{
		m_ui_container["member_input_item"].nativeEdit.SetClickDoneEvent(OnKeyBoardClickDone);
	}

	private void OnKeyBoardClickDone()
	{
		Hashtable hash_params = new Hashtable();
		// This key must match what the controller's action_search_btn reads.
		hash_params.Add("member_serach_lb", m_ui_container["member_input_item"].input.value);
		MsgManager.Broadcast(MsgHelper.Action(MsgHelper.AllianceListInfo, MsgHelper.ACTION_SEARCH_BTN), hash_params);
	}

	private void SetAllianceInfoItemValue(Transform tran, int idx)
	{
		AllianceBrief alliance_info = m_alliance_info_list[idx];

		// The index goes into the row name so the controller's action__d_alliacne_info_item can
		// recover it with Util.GetParamList.
		tran.name = Util.AddParam(idx) + "alliacne_info_item";
		m_ui_container[tran]["chancellor_desc"].text = DocmData.GetEscLabel(28088, alliance_info.m_owner_name);

        // When Const.IS_RELEASE is false, the name gets kid and id prefixes; for example, kid 3
        // and id 1205 give (3)(1205) before the full name.
        if (Const.IS_RELEASE)
        {
            m_ui_container[tran]["name_desc"].text = DataUtil.GetFullUserName(alliance_info.m_name, alliance_info.m_kid, alliance_info.m_nick_name);
        }
        else
        {
            m_ui_container[tran]["name_desc"].text = "(" + alliance_info.m_kid + ")(" + alliance_info.m_id + ")" + DataUtil.GetFullUserName(alliance_info.m_name, alliance_info.m_kid,alliance_info.m_nick_name);
        }

		// Shown as current members over limit, e.g. 12/50.
		m_ui_container[tran]["count_desc"].text = alliance_info.m_member_num + "/" + alliance_info.m_member_limit;
		m_ui_container[tran]["force_desc"].text = Util.LongValueToCommaString(alliance_info.m_force);
		m_ui_container[tran]["eng_desc"].text = AllianceModel.GetLanguageShortDesc(alliance_info.m_language_id);



		m_ui_container[tran]["eng_icon"].icon =DataUtil.GetIconName(ICON_TYPE.ALLIANCE_ICON, (int)DataUtil.ALLIANCE_SPRITE.ICON_LOCATION);
		m_ui_container[tran]["count_icon"].icon =DataUtil.GetIconName(ICON_TYPE.ICON_MISSING, (int)DataUtil.ICON_MISSING_SPRITE.ICON_MEMBER);
		m_ui_container[tran]["force_icon"].icon =DataUtil.GetIconName(ICON_TYPE.ICON_MISSING, (int)DataUtil.ICON_MISSING_SPRITE.ICON_FORCE);

		m_ui_container[tran]["flag_icon"].icon =alliance_info.m_flag_big_icon_name;
		m_ui_container[tran]["flag_icon"].limit_tex_size = 150f;

		// The relation is read live when a row is drawn, so icons follow diplomacy changes without
		// a refetch. When the relation is none, the icon is hidden, and it is shown again otherwise.
		int relation_type = AllianceModel.GetAllianceRelation(alliance_info.m_id);
		if(relation_type == (int)AllianceModel.ALLIANCE_RELATION.ALLIANCE_RELATION_NONE)
		{
			m_ui_container[tran]["relation_icon"].active = false;
		}
		else
		{
			m_ui_container[tran]["relation_icon"].active = true;
			m_ui_container[tran]["relation_icon"].icon = DataUtil.GetIconName(ICON_TYPE.ALLIANCE_RELATION, relation_type);
			m_ui_container[tran]["relation_icon"].MakePixelPerfect();
		}

	}

	public static void AddMoreReportItem()
	{
		MsgManager.Broadcast(MsgHelper.Action(MsgHelper.AllianceListInfo, MsgHelper.ACTION_ADD_MORE_ITEM), new Hashtable() );
	}

	/// <summary>
	/// Runs after a paging fetch. It replaces the list reference and grows the scroll list's
	/// maximum index to the new count, passing false where the tab handlers pass re_pos.
	/// </summary>
	private void view_add_more_item(Hashtable map)
	{
		m_alliance_info_list = (List<AllianceBrief>)map["alliance_info_list"];
		m_alliance_instantobj_list.SetLayerMaxIdx(m_alliance_info_list.Count, false);
	}

	private void view_all_tab_btn(Hashtable map)
	{
		m_ui_container["member_tab_root"].active = true;

		string search_match = string.Empty;
		if(map.ContainsKey("search_match"))
		{
			search_match = (string)map["search_match"];
		}

		// re_pos comes from the controller: true after a fresh fetch, and false on the
		// diplomacy-change path, where cached rows are redrawn.
		bool re_pos = true;
		if(map.Contains("re_pos"))
		{
			re_pos = (bool)map["re_pos"];
		}


		m_ui_container["member_input_item"].input.value = search_match;
		m_alliance_btn_group.ClickOnObject(m_ui_container["all_tab_btn"].transform);
		// A map without alliance_info_list only refreshes the search box and the tab highlight.
		// With an empty list the member_tab is hidden, and no_list_lb is shown.
		if(map.ContainsKey("alliance_info_list"))
		{
			m_alliance_info_list = (List<AllianceBrief>)map["alliance_info_list"];

			if(m_alliance_info_list.Count>0)
			{
				m_ui_container["no_list_lb"].active = false;
				m_ui_container["member_tab"].active = true;
				m_alliance_instantobj_list.SetLayerMaxIdx(m_alliance_info_list.Count,re_pos);
			}
			else
			{
				m_ui_container["member_tab"].active = false;
				m_ui_container["no_list_lb"].active = true;
			}
		}

	}

	/// <summary>
	/// Same steps as view_all_tab_btn, with the friendly tab button highlighted.
	/// </summary>
	private void view_friendly_tab_btn(Hashtable map)
	{
		m_ui_container["member_tab_root"].active = true;
		string search_match = string.Empty;
		if(map.ContainsKey("search_match"))
		{
			search_match = (string)map["search_match"];
		}

		bool re_pos = true;
		if(map.Contains("re_pos"))
		{
			re_pos = (bool)map["re_pos"];
		}

		m_ui_container["member_input_item"].input.value = search_match;
		m_alliance_btn_group.ClickOnObject(m_ui_container["friendly_tab_btn"].transform);
		if(map.ContainsKey("alliance_info_list"))
		{
			m_alliance_info_list = (List<AllianceBrief>)map["alliance_info_list"];

			if(m_alliance_info_list.Count>0)
			{
				m_ui_container["no_list_lb"].active = false;
				m_ui_container["member_tab"].active = true;
				m_alliance_instantobj_list.SetLayerMaxIdx(m_alliance_info_list.Count,re_pos);
			}
			else
			{
				m_ui_container["member_tab"].active = false;
				m_ui_container["no_list_lb"].active = true;
			}
		}
	}

	/// <summary>
	/// Same steps as view_all_tab_btn, with the hostile tab button highlighted.
	/// </summary>
	private void view_hostile_tab_btn(Hashtable map)
	{
		m_ui_container["member_tab_root"].active = true;
		string search_match = string.Empty;
		if(map.ContainsKey("search_match"))
		{
			search_match = (string)map["search_match"];
		}

		bool re_pos = true;
		if(map.Contains("re_pos"))
		{
			re_pos = (bool)map["re_pos"];
		}

		m_ui_container["member_input_item"].input.value = search_match;
		m_alliance_btn_group.ClickOnObject(m_ui_container["hostile_tab_btn"].transform);
		if(map.ContainsKey("alliance_info_list"))
		{
			m_alliance_info_list = (List<AllianceBrief>)map["alliance_info_list"];
			if(m_alliance_info_list.Count>0)
			{
				m_ui_container["no_list_lb"].active = false;
				m_ui_container["member_tab"].active = true;
				m_alliance_instantobj_list.SetLayerMaxIdx(m_alliance_info_list.Count, re_pos);
			}
			else
			{
				m_ui_container["member_tab"].active = false;
				m_ui_container["no_list_lb"].active = true;
			}
		}
	}

	/// <summary>
	/// Only empties the input box; the refetch comes from the controller's tab broadcast.
	/// </summary>
	private void view_input_clear_btn(Hashtable map)
	{
		m_ui_container["member_input_item"].input.value = string.Empty;
	}
}
