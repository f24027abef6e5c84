/*
 * Drives the scroll designs window through coroutine actions that are reached by broadcasting
 * their names to this plugin. Opening stores the theme and resets the position to 0. The page
 * action then filters the theme's scrolls by position and resets each scroll's quality choice and
 * requirement toggle. Later button actions change these choices and pass them to RenderView. Rows
 * and buttons carry their parameters in their Transform names, read with Util.GetParamList. Buying
 * a scroll, and the detail window's get callback, both run the page action again, so the list and
 * the choices are rebuilt.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Controller of the scroll designs window (ForgeScrollsDesignView), which the scroll store's theme
/// row opens with the theme ("theme_brief") and its name ("title_desc"): the theme's scrolls that
/// the store shows, by the position tab picked ("N_d_pos_tab_btn", 0 all positions). A row's
/// buttons ("scroll id_d_scrolls_equip_item") act on its scroll.
/// </summary>
public class ForgeScrollsDesignCtl : WindowBaseCtl
{
	/// <summary>
	/// Set only in action_open. Every other action reads it, so they depend on the window having
	/// been opened first.
	/// </summary>
	private SubSeriesBrief m_theme_brief;
	private int m_cur_select_pos = 0;
	/// <summary>
	/// Both dictionaries are keyed by scroll id and rebuilt on every page action. Quality picks and
	/// open requirements are lost when the tab changes and after a purchase.
	/// </summary>
	private Dictionary<int, int> m_select_quality_dic = new Dictionary<int, int>();
	private Dictionary<int, bool> m_require_display_dic = new Dictionary<int, bool>();

	private IEnumerator action_init(Hashtable hash_param)
	{
		yield return StartCoroutine(base.action_init(hash_param));
	}

	public override IEnumerator action_open(Hashtable hash_param)
	{
		yield return StartCoroutine(base.action_open(hash_param));
		m_theme_brief = (SubSeriesBrief)hash_param["theme_brief"];
		// Every open starts on all positions, whichever tab was picked before.
		m_cur_select_pos = 0;
		// 看过主题的设计图，其"新"标记消去
		EquipmentModel.SaveNewScrollOperateRecord(true, m_theme_brief.m_id, m_theme_brief.time_stamp);
		RenderView(hash_param);
	}

	public override IEnumerator action_close(Hashtable hash_param)
	{
		yield return StartCoroutine(base.action_close(hash_param));
		RenderView(hash_param);
	}

	// 设计图页：主题的卷轴，每个默认选中最高品质，不展开需求
	public IEnumerator action_scrolls_design_page(Hashtable hash_param)
	{
		List<ScrollsEquipBrief> scrolls_equip_list = EquipmentModel.FilterScrollsEquipBriefList(m_cur_select_pos, EquipmentModel.GetScrollsEquipBriefList(m_theme_brief.m_scrolls_list));
		m_select_quality_dic = new Dictionary<int, int>();
		m_require_display_dic = new Dictionary<int, bool>();
		for (int i = 0; i < scrolls_equip_list.Count; i++)
		{
			m_select_quality_dic[scrolls_equip_list[i].m_sb.m_id] = scrolls_equip_list[i].m_max_chance_index;
			m_require_display_dic[scrolls_equip_list[i].m_sb.m_id] = false;
		}
		AddParam(hash_param, "scrolls_equip_list", scrolls_equip_list);
		AddParam(hash_param, "select_quality_dic", m_select_quality_dic);
		AddParam(hash_param, "require_display_dic", m_require_display_dic);
		AddParam(hash_param, "cur_select_pos", m_cur_select_pos);
		RenderView(hash_param);
		yield break;
	}

	public IEnumerator action__d_pos_tab_btn(Hashtable hash_param)
	{
		Transform btn = (Transform)hash_param["button"];
		int pos = 0;
		if (!int.TryParse(Util.GetParamList(btn.name)[0], out pos))
		{
			Debug.LogError("param error");
			yield break;
		}
		m_cur_select_pos = pos;
		// The tab only stores the position. The page action reads it and rebuilds the list, which
		// resets quality picks and requirement toggles.
		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_scrolls_design_page"), new Hashtable());
	}

	public IEnumerator action_scrolls_design_page_back_btn(Hashtable hash_param)
	{
		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());
		yield break;
	}

	// 详情：卷轴详情窗口，可购买，购买后刷新设计图页
	public IEnumerator action_scrolls_detail_btn(Hashtable hash_param)
	{
		Hashtable ht = new Hashtable();
		ht.Add("srolls_brief", EquipmentModel.GetScrollsEquipBriefById(GetScrollId((Transform)hash_param["button"])));
		ht.Add("can_get", true);
		// Passes this window's page action by name as the callback.
		ht.Add("get_callback", MsgHelper.Action(m_cur_plugin, "action_scrolls_design_page"));
		MsgManager.Broadcast(MsgHelper.Action("ForgeScrollsDetail", "action_open"), ht);
		RenderView(hash_param);
		yield break;
	}

	// 购买卷轴：请求期间按钮置灰（request_step 0），返回后恢复（1）
	public IEnumerator action_get_scrolls_btn(Hashtable hash_param)
	{
		MdNetParam mdnp = EquipmentModel.RequestBuyScroll(EquipmentModel.GetSrollsBriefById(GetScrollId((Transform)hash_param["button"])));
		// request_step is set back to 1 after the response whether or not it failed, so the button
		// is always restored.
		AddParam(hash_param, "request_step", 0);
		PreRenderView(hash_param);
		yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));
		AddParam(hash_param, "request_step", 1);
		RenderView(hash_param);
		// On an error code there is no tip and no rebuild, and the page keeps its current state.
		if (NetProtocol.GetErrCode(mdnp) != 0)
		{
			yield break;
		}
		TipModel.AddTips(null);
		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_scrolls_design_page"), new Hashtable());
	}

	// 品质切换："品质_d_equip_item_quality_btn"
	public IEnumerator action__d_equip_item_quality_btn(Hashtable hash_param)
	{
		Transform btn = (Transform)hash_param["button"];
		int quality_idx = 0;
		if (!int.TryParse(Util.GetParamList(btn.name)[0], out quality_idx))
		{
			Debug.LogError("param error");
			yield break;
		}
		int scroll_id = GetScrollId(btn);
		m_select_quality_dic[scroll_id] = quality_idx;
		AddParam(hash_param, "select_quality_dic", m_select_quality_dic);
		AddParam(hash_param, "scrolls_equip_brief", EquipmentModel.GetScrollsEquipBriefById(scroll_id));
		AddParam(hash_param, "trans", GetScrollsEquipItem(btn));
		RenderView(hash_param);
	}

	// 展开/收起需求
	public IEnumerator action_display_btn(Hashtable hash_param)
	{
		int scroll_id = GetScrollId((Transform)hash_param["button"]);
		// The indexer throws for a scroll id that is not in the current page list, so this relies
		// on the button belonging to a listed row.
		m_require_display_dic[scroll_id] = !m_require_display_dic[scroll_id];
		AddParam(hash_param, "require_display_dic", m_require_display_dic);
		AddParam(hash_param, "re_pos", false);
		RenderView(hash_param);
		yield break;
	}

	// 按钮所在的卷轴行（"卷轴id_d_scrolls_equip_item"）
	public static Transform GetScrollsEquipItem(Transform btn)
	{
		// Walks up through the parents until a name ends with "scrolls_equip_item". The button
		// itself is returned when it is the row.
		while (!btn.name.EndsWith("scrolls_equip_item"))
		{
			btn = btn.parent;
		}
		return btn;
	}

	private int GetScrollId(Transform btn)
	{
		// int.Parse throws on a first parameter that is not an integer, while the tab and quality
		// handlers log an error and stop instead.
		return int.Parse(Util.GetParamList(GetScrollsEquipItem(btn).name)[0]);
	}
}
