/*
 * Drives a goods picker window with four category tabs: matter, soul, fragment and crystal. Each
 * tab keeps its own filter list across tab switches. action_refresh rebuilds the current tab's
 * matter list and hands cur_tab, matter_list and sel_matter_id to the view through RenderView. Tab
 * buttons clear the selection and loop back into action_refresh by broadcasting to this same
 * plugin. The filter button opens ForgeFilter and names action_refresh as its callback, so a
 * returned "fi_list" becomes the tab's new filters. Confirm passes the market type, category and
 * selected id on to EditGoodsInfo.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GoodsSelectCtl : WindowBaseCtl {
	/// <summary>
	/// Read once on open and used only when confirming.
	/// </summary>
	private int m_market_type;
	private int m_cur_tab;
	/// <summary>
	/// One filter list per tab, so leaving a tab and coming back keeps the filters set on it.
	/// </summary>
	private List<FilterItem> m_mat_fi_list = new List<FilterItem>();
	private List<FilterItem> m_soul_fi_list = new List<FilterItem>();
	private List<FilterItem> m_frag_fi_list = new List<FilterItem>();
	private List<FilterItem> m_cry_fi_list = new List<FilterItem>();
	private List<Matter> m_matter_list = new List<Matter>();
	/// <summary>
	/// -1 means nothing is selected; tab changes and an item_placed flag of true reset it to -1.
	/// </summary>
	private int m_sel_matter_id;
	
	public override IEnumerator action_open(Hashtable hash_param) {
		yield return StartCoroutine(base.action_open(hash_param));
		
		// Unboxing needs "market_type" present as an int; a missing key or another type throws
		// here.
		m_market_type = (int)hash_param["market_type"];
		// Each open starts on the matter tab with no selection, but the filter lists are not
		// cleared, so earlier filters carry over.
		m_cur_tab = (int)ForgeData.CategoryType.MATTER;
		m_sel_matter_id = -1;
		
		//render
		RenderView(hash_param);
	}
	
	public override IEnumerator action_close(Hashtable hash_param)
	{
		ClearParam(hash_param);
		RenderView(hash_param);
		yield break;
	}
	
	public IEnumerator action_back_btn(Hashtable hash_param) {
		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), null);
		yield break;
	}
	
	public IEnumerator action_material_group_btn(Hashtable hash_param) {
		// Clicking the tab that is already active does nothing, so it neither drops the selection
		// nor triggers a refresh.
		if(m_cur_tab != (int)ForgeData.CategoryType.MATTER) {
			m_cur_tab = (int)ForgeData.CategoryType.MATTER;
			m_sel_matter_id = -1;
			MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_refresh"), null);			
		}
		yield break;
	}
	
	public IEnumerator action_soul_group_btn(Hashtable hash_param) {
		if(m_cur_tab != (int)ForgeData.CategoryType.SOUL) {
			m_cur_tab = (int)ForgeData.CategoryType.SOUL;
			m_sel_matter_id = -1;
			MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_refresh"), null);			
		}
		yield break;
	}
	
	public IEnumerator action_fragment_group_btn(Hashtable hash_param) {
		if(m_cur_tab != (int)ForgeData.CategoryType.FRAGMENT) {
			m_cur_tab = (int)ForgeData.CategoryType.FRAGMENT;
			m_sel_matter_id = -1;
			MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_refresh"), null);			
		}
		yield break;
	}
	
	public IEnumerator action_crystal_group_btn(Hashtable hash_param) {
		if(m_cur_tab != (int)ForgeData.CategoryType.CRYSTAL) {
			m_cur_tab = (int)ForgeData.CategoryType.CRYSTAL;
			m_sel_matter_id = -1;
			MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_refresh"), null);			
		}
		yield break;
	}
	
	public IEnumerator action_refresh(Hashtable hash_param) {
		//data -> param
		if(m_cur_tab == (int)ForgeData.CategoryType.MATTER) {
			// A "fi_list" coming back from the filter window wins. Clear plus AddRange refills the
			// same list object that was handed to ForgeFilter. Without it, defaults load only when
			// the tab has no filters yet.
			if (hash_param.ContainsKey("fi_list")) {
				m_mat_fi_list.Clear();
				m_mat_fi_list.AddRange((List<FilterItem>)hash_param["fi_list"]);
			} else if (m_mat_fi_list.Count <= 0) {
				m_mat_fi_list = TradeFairModel.GetSeriesFilterItemList(m_cur_tab);
			}
			// The list key passed here is 0 for matter, 1 for soul, 2 for fragment and 3 for
			// crystal. Matter and soul filter by series, while fragment and crystal filter against
			// the buff filter items.
			m_matter_list = MatterModel.GetMatterList(0);
			m_matter_list = MatterModel.FilterMatterListBySeries(m_matter_list, m_mat_fi_list);
		} else if(m_cur_tab == (int)ForgeData.CategoryType.SOUL) {
			if (hash_param.ContainsKey("fi_list")) {
				m_soul_fi_list.Clear();
				m_soul_fi_list.AddRange((List<FilterItem>)hash_param["fi_list"]);
			} else if (m_soul_fi_list.Count <= 0) {
				m_soul_fi_list = TradeFairModel.GetSeriesFilterItemList(m_cur_tab);
			}
			m_matter_list = MatterModel.GetMatterList(1);
			m_matter_list = MatterModel.FilterMatterListBySeries(m_matter_list, m_soul_fi_list);
		} else if(m_cur_tab == (int)ForgeData.CategoryType.FRAGMENT) {
			if (hash_param.ContainsKey("fi_list")) {
				m_frag_fi_list.Clear();
				m_frag_fi_list.AddRange((List<FilterItem>)hash_param["fi_list"]);
			} else if (m_frag_fi_list.Count <= 0) {
				m_frag_fi_list = BuffInfoModel.GetAllFilterItemList();
			}
			m_matter_list = MatterModel.GetMatterList(2);
			m_matter_list = MatterModel.FilterMatterList(m_matter_list, m_frag_fi_list);
		} else if(m_cur_tab == (int)ForgeData.CategoryType.CRYSTAL) {
			if (hash_param.ContainsKey("fi_list")) {
				m_cry_fi_list.Clear();
				m_cry_fi_list.AddRange((List<FilterItem>)hash_param["fi_list"]);
			} else if (m_cry_fi_list.Count <= 0) {
				m_cry_fi_list = BuffInfoModel.GetAllFilterItemList();
			}
			m_matter_list = MatterModel.GetMatterList(3);
			m_matter_list = MatterModel.FilterMatterList(m_matter_list, m_cry_fi_list);
		}
		// Only a true item_placed clears the selection; false keeps the current one.
		if (hash_param.ContainsKey("item_placed")) {
			m_sel_matter_id = ((bool)hash_param["item_placed"]) ? -1 : m_sel_matter_id;
		}
		// view_refresh reads exactly these three keys, so each must be set before rendering.
		AddParam(hash_param, "cur_tab", m_cur_tab);
		AddParam(hash_param, "matter_list", m_matter_list);
		AddParam(hash_param, "sel_matter_id", m_sel_matter_id);
		//render
		RenderView(hash_param);
		yield break;
	}
	
	/// <summary>
	/// The clicked cell's name was built by the view with the matter id as its first parameter.
	/// Because the field is the out target, a failed parse leaves it at 0 before the early exit.
	/// </summary>
	public IEnumerator action__d_matter_item(Hashtable hash_param) {
		
		Transform tran = (Transform)hash_param["button"];
		List<string> param_list  = Util.GetParamList(tran.name);
		if (!int.TryParse(param_list[0], out m_sel_matter_id)) {
			Debug.LogError("param error");
			yield break;
		}
		
		AddParam(hash_param, "sel_matter_id", m_sel_matter_id);
		RenderView(hash_param);
		yield break;
	}
	
	public IEnumerator action_filter_btn(Hashtable hash_param) {
		Hashtable param = new Hashtable();
		if(m_cur_tab == (int)ForgeData.CategoryType.MATTER) {
			// The list goes by reference, so the filter window sees this tab's live filters.
			param.Add("fi_list", m_mat_fi_list);
		} else if(m_cur_tab == (int)ForgeData.CategoryType.SOUL) {
			param.Add("fi_list", m_soul_fi_list);
		} else if(m_cur_tab == (int)ForgeData.CategoryType.FRAGMENT) {
			param.Add("fi_list", m_frag_fi_list);
		} else if(m_cur_tab == (int)ForgeData.CategoryType.CRYSTAL) {
			param.Add("fi_list", m_cry_fi_list);
		}
		// The filter window reports back through this action, which lands in action_refresh with
		// "fi_list" set.
		param.Add("call_back_action", MsgHelper.Action(m_cur_plugin, "action_refresh"));
		MsgManager.Broadcast(MsgHelper.Action("ForgeFilter", "action_open"), param);
		yield break;
	}
	
	public IEnumerator action_confirm_btn(Hashtable hash_param) {
		Hashtable param = new Hashtable();
		param.Add("market_type", m_market_type);
		param.Add("goods_category", m_cur_tab);
		// Sent as it is, so it is -1 when nothing is selected.
		param.Add("matter_id",m_sel_matter_id);
		MsgManager.Broadcast(MsgHelper.Action("EditGoodsInfo", "action_open"), param);
		yield break;
	}
}
