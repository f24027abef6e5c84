/*
 * Drives the scroll store window through broadcast actions, each of which fills hash_param and
 * hands it to RenderView. Two fields carry state between actions. m_callback is taken from the
 * open params and broadcast once on close. m_btn_type is the tab last chosen on the series page.
 * Opening resets the tab to the store group; tapping a series row parses its id from the row's
 * name and broadcasts this plugin's action_select_theme_page, and tapping a theme row opens
 * ForgeScrollsDesign. The back buttons also go through broadcasts, so each page is redrawn by its
 * own action.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Controller of the forge's scroll store (ForgeScrollsStoreView): the series page, whose store
/// tab lists the scroll series (equip_scroll_type) and whose bag tab the player's own scrolls, and
/// the theme page of the series tapped, whose theme rows open that theme's designs
/// (ForgeScrollsDesign). The caller's "callback" is broadcast once when the window
/// closes.
/// </summary>
public class ForgeScrollsStoreCtl : WindowBaseCtl
{
	private string m_callback = string.Empty;
	private int m_btn_type = (int)PublicPublicMode.STORE_GROUP_BTN;

	private IEnumerator action_init(Hashtable hash_param)
	{
		yield return StartCoroutine(base.action_init(hash_param));
	}

	public override IEnumerator action_open(Hashtable hash_param)
	{
		yield return StartCoroutine(base.action_open(hash_param));
		// A missing callback key leaves this empty, and then close broadcasts nothing; a value
		// that is not a string throws on the cast.
		m_callback = hash_param.ContainsKey("callback") ? (string)hash_param["callback"] : string.Empty;
		// Reset on every open, so the window starts on the store tab whatever tab was used before
		// it closed.
		m_btn_type = (int)PublicPublicMode.STORE_GROUP_BTN;
		RenderView(hash_param);
	}

	public override IEnumerator action_close(Hashtable hash_param)
	{
		yield return StartCoroutine(base.action_close(hash_param));
		if (!string.IsNullOrEmpty(m_callback))
		{
			MsgManager.Broadcast(m_callback, new Hashtable());
		}
		// Cleared right after the broadcast, so a second close without a new open sends no
		// callback.
		m_callback = string.Empty;
		RenderView(hash_param);
	}

	// The view's open asks for the series page; it goes on to the tab of btn_type.
	public IEnumerator action_select_series_page(Hashtable hash_param)
	{
		// Because m_btn_type is kept while the theme page is open, coming back from it restores
		// whichever tab the player left.
		AddParam(hash_param, "btn_type", m_btn_type);
		RenderView(hash_param);
		yield break;
	}

	public IEnumerator action_store_group_btn(Hashtable hash_param)
	{
		m_btn_type = (int)PublicPublicMode.STORE_GROUP_BTN;
		AddParam(hash_param, "btn_type", m_btn_type);
		AddParam(hash_param, "series_brief_list", EquipmentModel.GetScrollsTypeList());
		RenderView(hash_param);
		yield break;
	}

	// 背包：拥有的卷轴，每个默认选中最高品质，不展开需求
	public IEnumerator action_bag_group_btn(Hashtable hash_param)
	{
		m_btn_type = (int)PublicPublicMode.BAG_GROUP_BTN;
		List<ScrollsEquipBrief> scrolls_equip_list = EquipmentModel.GetOwnScrollsEquipBriefList();
		Dictionary<int, int> select_quality_dic = new Dictionary<int, int>();
		Dictionary<int, bool> require_display_dic = new Dictionary<int, bool>();
		for (int i = 0; i < scrolls_equip_list.Count; i++)
		{
			// Keyed by m_sb.m_id, so two briefs with the same id keep only the later one's values.
			select_quality_dic[scrolls_equip_list[i].m_sb.m_id] = scrolls_equip_list[i].m_max_chance_index;
			require_display_dic[scrolls_equip_list[i].m_sb.m_id] = false;
		}
		AddParam(hash_param, "btn_type", m_btn_type);
		AddParam(hash_param, "scrolls_equip_list", scrolls_equip_list);
		AddParam(hash_param, "select_quality_dic", select_quality_dic);
		AddParam(hash_param, "require_display_dic", require_display_dic);
		RenderView(hash_param);
		yield break;
	}

	public IEnumerator action_series_page_back_btn(Hashtable hash_param)
	{
		// Going back from the series page closes the whole window, which in turn sends the stored
		// callback.
		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());
		yield break;
	}

	// 选择系列：打开其主题页
	public IEnumerator action__d_series_list_item(Hashtable hash_param)
	{
		Transform btn = (Transform)hash_param["button"];
		int series_id = 0;
		// The series id is the first param parsed from the row's name; a non-numeric value logs
		// and ends the action with nothing drawn.
		if (!int.TryParse(Util.GetParamList(btn.name)[0], out series_id))
		{
			Debug.LogError("param error");
			yield break;
		}
		SeriesBrief series = EquipmentModel.GetScrollsTypeById(series_id);
		// An m_id of -1 is taken as no such series.
		if (series.m_id == -1)
		{
			Debug.LogError("the series is invalid, id=" + series_id);
			yield break;
		}
		Hashtable param = new Hashtable();
		param.Add("series_brief", series);
		// Broadcast to this same plugin rather than called directly, so the theme page is drawn by
		// action_select_theme_page like any other request.
		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_select_theme_page"), param);
	}

	public IEnumerator action_select_theme_page(Hashtable hash_param)
	{
		SeriesBrief series = (SeriesBrief)hash_param["series_brief"];
		List<SubSeriesBrief> subseries_list = EquipmentModel.GetScrollThemeList(series.m_theme_list);
		AddParam(hash_param, "subseries_list", subseries_list);
		AddParam(hash_param, "re_pos", true);
		RenderView(hash_param);
		yield break;
	}

	// 选择主题：打开其卷轴设计图
	public IEnumerator action__d_theme_list_item(Hashtable hash_param)
	{
		Transform btn = (Transform)hash_param["button"];
		int theme_id = 0;
		if (!int.TryParse(Util.GetParamList(btn.name)[0], out theme_id))
		{
			Debug.LogError("param error");
			yield break;
		}
		SubSeriesBrief theme = EquipmentModel.GetScrollThemeById(theme_id);
		if (theme.m_id == -1)
		{
			Debug.LogError("the theme is invalid, id=" + theme_id);
			yield break;
		}
		Hashtable param = new Hashtable();
		param.Add("title_desc", theme.m_name);
		param.Add("theme_brief", theme);
		// The theme's name goes along as the design window's title.
		MsgManager.Broadcast(MsgHelper.Action("ForgeScrollsDesign", "action_open"), param);
	}

	public IEnumerator action_theme_page_back_btn(Hashtable hash_param)
	{
		// Returns to the series page rather than closing, so the callback is not sent here.
		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_select_series_page"), new Hashtable());
		yield break;
	}
}
