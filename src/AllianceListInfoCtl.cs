/*
 * Drives a three-tab alliance list (all, friendly, hostile) with a search term and paging. Opening
 * the window renders it, then broadcasts the selected tab's button action. Each tab handler
 * fetches or reuses m_alliance_info_list, filters it, and renders it with the term and a re_pos
 * flag. The flags re_pos and keep_search travel in the Hashtables between these steps: re_pos true
 * means fetch afresh from page 1, and keep_search true keeps the stored term. Search, input
 * clearing and drag-to-bottom all route back into the same tab handlers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AllianceListInfoCtl : WindowBaseCtl
{
	/// <summary>
	/// Holds an ALLIANCE_INFO_TAB value as an int. action_open uses it when the map has no
	/// select_tab, and search, clear and paging use it to pick which tab to refresh.
	/// </summary>
	private int m_selected_tab;
	/// <summary>
	/// Current search term; a tab handler clears it unless keep_search is true, and any
	/// search_match in the map overwrites it.
	/// </summary>
	private string m_search_match = string.Empty;

	/// <summary>
	/// Rows as last rendered; the index the view encodes into each row name is an index into this
	/// list.
	/// </summary>
	private List<AllianceBrief> m_alliance_info_list = new List<AllianceBrief>();
	/// <summary>
	/// Last page of search results loaded on the all tab; set back to 1 on a fresh fetch and
	/// advanced by action_add_more_item.
	/// </summary>
	private int cur_page = 1;

	public enum ALLIANCE_INFO_TAB : int
	{
		ALL_TAB = 0,
		HOSTILITY_TAB,
		FRIENDLY_TAB
	}

	public AllianceListInfoCtl()
	{
	}

	public static void Init()
	{
		// Ties the data-layer diplomacy-change message to this window's own diplomacy-change
		// action, action_alliance_diplomacy_change.
		MsgManager.AddListener(MsgHelper.Action(MsgHelper.DATA, MsgHelper.ACTION_ALLIANCE_DIPLOMACY_CHANGE), MsgHelper.Action(MsgHelper.AllianceListInfo, MsgHelper.ACTION_ALLIANCE_DIPLOMACY_CHANGE), false );
	}

	public override IEnumerator action_open(Hashtable map)
	{
        yield return StartCoroutine(base.action_open(map)); 

		if(map.Contains("select_tab"))
		{
			m_selected_tab = (int)map["select_tab"];
		}

		// re_pos defaults to true, so a plain open discards the cached list and restarts paging at
		// page 1.
		bool re_pos = true;
		if(map.Contains("re_pos"))
		{
			re_pos = (bool)map["re_pos"];
		}
		if(re_pos)
		{
			m_alliance_info_list.Clear();
			this.cur_page = 1;
		}

		bool keep_search = false;
		if(map.Contains("keep_search"))
		{
			keep_search = (bool)map["keep_search"];
		}

		// view_open reads m_selected_tab to highlight the tab button before any list arrives.
		AddParam(map, "m_selected_tab" , m_selected_tab);

		this.RenderView(map);

		// Only the two flags are forwarded, not search_match, so the tab handler keeps or clears
		// the stored term according to keep_search.
		Hashtable hash_table = new Hashtable();
		hash_table.Add("re_pos", re_pos);
		hash_table.Add("keep_search", keep_search);

		// A tab value outside these three cases renders the window but broadcasts no tab action,
		// so no list is loaded.
		switch(m_selected_tab)
		{
			case (int)ALLIANCE_INFO_TAB.ALL_TAB:
				MsgManager.Broadcast(MsgHelper.Action(MsgHelper.AllianceListInfo, MsgHelper.ACTION_ALL_TAB_BTN), hash_table);
				break;
			case (int)ALLIANCE_INFO_TAB.FRIENDLY_TAB:
				MsgManager.Broadcast(MsgHelper.Action(MsgHelper.AllianceListInfo, MsgHelper.ACTION_FRIENDLY_TAB_BTN), hash_table);
				break;
			case (int)ALLIANCE_INFO_TAB.HOSTILITY_TAB:
				MsgManager.Broadcast(MsgHelper.Action(MsgHelper.AllianceListInfo, MsgHelper.ACTION_HOSTILE_TAB_BTN), hash_table);
				break;
		}
		yield break;
	}

	public override IEnumerator action_close(Hashtable map)
	{
		// Resets term, tab and page, so the next plain open starts on the all tab with an empty
		// search.
		m_search_match = string.Empty;
		m_selected_tab = (int)ALLIANCE_INFO_TAB.ALL_TAB;
		this.cur_page = 1;
		RenderView(map);
		yield break;
	}

	public IEnumerator action_back_btn(Hashtable map)
	{
		MsgManager.Broadcast(MsgHelper.Action(MsgHelper.AllianceListInfo, MsgHelper.ACTION_CLOSE), map);
		yield break;
	}

	IEnumerator action_alliance_diplomacy_change(Hashtable map)
	{
		Hashtable hash_table = new Hashtable();
		// re_pos false skips both action_open's list reset and the network fetch, and keep_search
		// true keeps the term. The friendly or hostile handler therefore only re-filters the
		// cached rows against the new relations; on the all tab they are redrawn unchanged.
		bool re_pos = false;
		hash_table.Add("re_pos", re_pos);
		hash_table.Add("keep_search", true);

		MsgManager.Broadcast(MsgHelper.Action(MsgHelper.AllianceListInfo, MsgHelper.ACTION_OPEN), hash_table);

		yield break;
	}

	IEnumerator action_all_tab_btn(Hashtable map)
	{
		bool has_net_error = false;
		m_selected_tab = (int)ALLIANCE_INFO_TAB.ALL_TAB;

		bool keep_search = false;
		if(map.ContainsKey("keep_search"))
		{
			keep_search = (bool)map["keep_search"];
		}

		// Example: a search broadcast carries only search_match, so keep_search is false here and
		// the term is cleared, then set again from the map below.
		if (!keep_search)
		{
			m_search_match = string.Empty;
		}

		bool re_pos = true;
		if(map.Contains("re_pos"))
		{
			re_pos = (bool)map["re_pos"];
		}
		// A search_match in the map overrides both the kept and the cleared term.
		if(map.ContainsKey("search_match"))
		{
			m_search_match = (string)map["search_match"];
		}
		if(re_pos)
		{
			this.cur_page = 1;
			MdNetParam mdnp = AllianceModel.RequestSearch(2, this.cur_page, m_search_match);
			yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));
			has_net_error = NetProtocol.GetErrCode(mdnp) != 0;
			if(!has_net_error)
			{
				m_alliance_info_list.Clear();
				m_alliance_info_list = AllianceModel.GetAllianceBrieSearchfList(this.cur_page);
			}
			else
			{
				// On a network error nothing is rendered and the previous list stays on screen.
				yield break;
			}

		}
		ClearParam(map);
		// These three keys are the ones view_all_tab_btn reads.
		AddParam(map, "alliance_info_list" , m_alliance_info_list);
		AddParam(map, "search_match" , m_search_match);
		AddParam(map, "re_pos" , re_pos);


		RenderView(map);
		yield break;
	}

	IEnumerator action_friendly_tab_btn(Hashtable map)
	{
		bool has_net_error = false;
		m_selected_tab = (int)ALLIANCE_INFO_TAB.FRIENDLY_TAB;

		bool keep_search = false;
		if(map.ContainsKey("keep_search"))
		{
			keep_search = (bool)map["keep_search"];
		}

		if (!keep_search)
		{
			m_search_match = string.Empty;
		}

		bool re_pos = true;
		if(map.Contains("re_pos"))
		{
			re_pos = (bool)map["re_pos"];
		}
		if(map.ContainsKey("search_match"))
		{
			m_search_match = (string)map["search_match"];
		}
		if(re_pos)
		{
			// The friendly list is built from the model filtered by m_search_match, without
			// paging.
			MdNetParam mdnp = AllianceModel.RequestGetRelation((int)AllianceModel.ALLIANCE_RELATION.ALLIANCE_RELATION_FRIENDLY);
			yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));
			has_net_error = NetProtocol.GetErrCode(mdnp) != 0;
			if(!has_net_error)
			{
				m_alliance_info_list.Clear();
				m_alliance_info_list = AllianceModel.GetAllianceBriefFriendlyList(m_search_match);
			}
			else
			{
				yield break;
			}
		}

		// Walks backwards so RemoveAt does not shift rows not yet visited. Friendly and union
		// relations stay and any other is dropped, which is how a re_pos false pass removes
		// alliances that are no longer friendly.
		for(int i = (m_alliance_info_list.Count - 1); i >= 0; i--)
		{
			switch(AllianceModel.GetAllianceRelation(m_alliance_info_list[i].m_id))
			{
				case (int)AllianceModel.ALLIANCE_RELATION.ALLIANCE_RELATION_FRIENDLY:
					break;
				case (int)AllianceModel.ALLIANCE_RELATION.ALLIANCE_RELATION_UNION:
					break;
				default:
					m_alliance_info_list.RemoveAt(i);
					break;
			}
		}

		ClearParam(map);
		AddParam(map, "alliance_info_list" , m_alliance_info_list);
		AddParam(map, "search_match" , m_search_match);
		AddParam(map, "re_pos" , re_pos);
		RenderView(map);

		yield break;
	}

	IEnumerator action_hostile_tab_btn(Hashtable map)
	{
		bool has_net_error = false;
		m_selected_tab = (int)ALLIANCE_INFO_TAB.HOSTILITY_TAB;

		bool keep_search = false;
		if(map.ContainsKey("keep_search"))
		{
			keep_search = (bool)map["keep_search"];
		}

		if (!keep_search)
		{
			m_search_match = string.Empty;
		}

		bool re_pos = true;
		if(map.Contains("re_pos"))
		{
			re_pos = (bool)map["re_pos"];
		}
		if(map.ContainsKey("search_match"))
		{
			m_search_match = (string)map["search_match"];
		}
		if(re_pos)
		{
			MdNetParam mdnp = AllianceModel.RequestGetRelation((int)AllianceModel.ALLIANCE_RELATION.ALLIANCE_RELATION_HOSTILE);
			yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));
			has_net_error = NetProtocol.GetErrCode(mdnp) != 0;
			if(!has_net_error)
			{
				m_alliance_info_list.Clear();
				m_alliance_info_list = AllianceModel.GetAllianceBriefHostiliyList(m_search_match);
			}
			else
			{
				yield break;
			}
		}

		// Same backward walk, but only hostile relations stay; for example, a row whose relation
		// became none is removed even without a refetch.
		for(int i = (m_alliance_info_list.Count - 1); i >= 0; i--)
		{
			int relation_type = AllianceModel.GetAllianceRelation(m_alliance_info_list[i].m_id);
			if(relation_type!=(int)AllianceModel.ALLIANCE_RELATION.ALLIANCE_RELATION_HOSTILE)
				m_alliance_info_list.RemoveAt(i);

		}		

		ClearParam(map);
		AddParam(map, "alliance_info_list" , m_alliance_info_list);
		AddParam(map, "search_match" , m_search_match);
		AddParam(map, "re_pos" , re_pos);
		RenderView(map);

		yield break;
	}

	IEnumerator action_search_btn(Hashtable map)
	{
		this.m_search_match = string.Empty;

		// member_serach_lb is the key the view's OnKeyBoardClickDone sends.
		string match =  (string)map["member_serach_lb"];

		this.m_search_match = match;
		// The term must pass CheckInputName with a minimum of ALLIANCE_BRIEF+1. A failure opens
		// the error window with description 10008 and leaves the list untouched.
		EnumErrType error_type = Util.CheckInputName(match, (int)DocmData.MIN_LENGTH_TYPE.ALLIANCE_BRIEF+1);
		if(error_type != EnumErrType.none)
		{
			Hashtable hash_params = new Hashtable();
			hash_params.Add("content", DocmData.GetErrorDesc(10008) );
			MsgManager.Broadcast(MsgHelper.Action(MsgHelper.Error, MsgHelper.ACTION_OPEN), hash_params);
			yield break;
		}

		ClearParam(map);

		// Only search_match is sent, so keep_search and re_pos are absent: the tab handler
		// defaults re_pos to true and fetches afresh with the new term.
		Hashtable hash_table = new Hashtable();
		hash_table.Add("search_match", m_search_match);

		// Only ALL and FRIENDLY are checked; any other tab value falls to the hostile action.
		if(m_selected_tab == (int)ALLIANCE_INFO_TAB.ALL_TAB)
		{
			MsgManager.Broadcast(MsgHelper.Action(MsgHelper.AllianceListInfo, MsgHelper.ACTION_ALL_TAB_BTN), hash_table);
		}
		else if(m_selected_tab == (int)ALLIANCE_INFO_TAB.FRIENDLY_TAB)
		{
			MsgManager.Broadcast(MsgHelper.Action(MsgHelper.AllianceListInfo, MsgHelper.ACTION_FRIENDLY_TAB_BTN), hash_table);
		}
		else
		{
			MsgManager.Broadcast(MsgHelper.Action(MsgHelper.AllianceListInfo, MsgHelper.ACTION_HOSTILE_TAB_BTN), hash_table);
		}
		yield break;
	}

	IEnumerator action_input_clear_btn(Hashtable map)
	{
		// An empty search_match makes the tab handler refetch without a filter. The RenderView
		// call below is what lets view_input_clear_btn empty the input box.
		Hashtable ret_map = new Hashtable();
		m_search_match = string.Empty;
		ret_map.Add("search_match", m_search_match);
		if(m_selected_tab == (int)ALLIANCE_INFO_TAB.ALL_TAB)
		{
			MsgManager.Broadcast(MsgHelper.Action(MsgHelper.AllianceListInfo, MsgHelper.ACTION_ALL_TAB_BTN), ret_map);
		}
		else if(m_selected_tab == (int)ALLIANCE_INFO_TAB.FRIENDLY_TAB)
		{
			MsgManager.Broadcast(MsgHelper.Action(MsgHelper.AllianceListInfo, MsgHelper.ACTION_FRIENDLY_TAB_BTN), ret_map);
		}
		else
		{
			MsgManager.Broadcast(MsgHelper.Action(MsgHelper.AllianceListInfo, MsgHelper.ACTION_HOSTILE_TAB_BTN), ret_map);
		}
		RenderView(map);

		yield break;
	}

	IEnumerator action__d_alliacne_info_item(Hashtable map)
	{
		// The view named the row Util.AddParam(idx) plus a suffix, so the first parameter is the
		// row index; int.Parse throws if it is not numeric.
		Transform button = (Transform)map["button"];
		string name = button.name;
		List<string> param_list = Util.GetParamList(name);

		int idx = int.Parse(param_list[0]); 

		Hashtable hash = new Hashtable();
		// The index is used as is, so it relies on m_alliance_info_list still matching the rows on
		// screen.
		AllianceBrief alliance_brief = m_alliance_info_list[idx];
		hash.Add("alliance_brief", alliance_brief);

		MsgManager.Broadcast(MsgHelper.Action(MsgHelper.AllianceDetails, MsgHelper.ACTION_OPEN), hash);
		yield break;
	}

	IEnumerator action_add_more_item(Hashtable map)
	{
		// Only the all tab pages here. Example: with cur_page 1 and a total of 3, page 2 is
		// requested and appended; once cur_page exceeds the total, nothing is fetched.
		cur_page++;
		if(m_selected_tab == (int)ALLIANCE_INFO_TAB.ALL_TAB) //SEARCH
		{
			if(cur_page > AllianceModel.GetSearchListTotalPage())
			{
				yield break;
			}
			MdNetParam mdnp = AllianceModel.RequestSearch(2,cur_page,m_search_match);
			yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));
			bool has_net_error = NetProtocol.GetErrCode(mdnp) != 0;
			if(!has_net_error)
			{
				List<AllianceBrief> alliance_info_list = AllianceModel.GetAllianceBrieSearchfList(cur_page);
				for(int i=0; i<alliance_info_list.Count; i++)
				{
					m_alliance_info_list.Add(alliance_info_list[i]);
				}
			}
			else
			{
				yield break;
			}
		}
		else
		{
			yield break;
		}

		// Only alliance_info_list is sent, which view_add_more_item reads to extend the row count.
		ClearParam(map);
		AddParam(map, "alliance_info_list" , m_alliance_info_list);
		RenderView(map);
		yield break;
	}

}
