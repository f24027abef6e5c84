/*
 * Shows one knight's detail window, filled from the KnightDetail stored under "knight_detail" in
 * the parameter table. view_init looks up the widgets once and registers the tabs and the buff row
 * template, view_open plays the opening tween and fills the page, and view_knight_upgrade_callback
 * fills it again the same way. SetKnightDetailPage stores the detail in m_knight_detail before the
 * basic info, experience and march buff sections read it. A check repeats every second and cancels
 * itself once the page is inactive, and view_close cancels every pending invoke.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class KnightDetailView : WindowBaseView {

	/// <summary>
	/// Names handed to m_ui_container.Prepare in view_init before any widget is looked up by name.
	/// </summary>
	private static string[] needAddWidgetObj = {"knight_detail_page", "exp_progress_bar",
												"hero_status_tab_group", "normal_tab_status", "out_tab_status", "positioned_tab_status"};

	private UIPlayTween m_play_tween;
	/// <summary>
	/// Holds only the detail page, which SetKnightDetailPage selects by name on every fill.
	/// </summary>
	private TabGroup m_knight_detail_window_tab_group = new TabGroup();
	/// <summary>
	/// Holds the normal, out and positioned status tabs, and SetBasicInfoRoot selects one of them
	/// from the knight's status.
	/// </summary>
	private TabGroup m_hero_status_tab_group = new TabGroup();
	private KnightDetail m_knight_detail;
	/// <summary>
	/// Makes one row per march buff under the list root and is set up once in view_init.
	/// </summary>
	private InstantianObjList m_march_buff_list_panel_inst = new InstantianObjList();

	public override void view_init(Hashtable hash_param)
	{
		base.view_init(hash_param);
		m_ui_container.Prepare(needAddWidgetObj);

		m_play_tween = m_trans.GetComponent<UIPlayTween>();
		// Targeting the window's own object makes Play(true) and Play(false) animate the whole
		// window in and out.
		m_play_tween.tweenTarget = m_trans.gameObject;

		m_knight_detail_window_tab_group.AddTab(m_ui_container["knight_detail_page"].transform);

		m_hero_status_tab_group.AddTab(m_ui_container["hero_status_tab_group"]["normal_tab_status"].transform);
		m_hero_status_tab_group.AddTab(m_ui_container["hero_status_tab_group"]["out_tab_status"].transform);
		m_hero_status_tab_group.AddTab(m_ui_container["hero_status_tab_group"]["positioned_tab_status"].transform);
		m_march_buff_list_panel_inst.Init(m_ui_container["march_buff_list_panel"].transform,
				m_ui_container["march_buff_list_root"].transform, null, 0, 0);
	}

	public override IEnumerator view_open(Hashtable hash_param)
	{
		UiUtil.SetClickable(m_trans);
		m_ui_container[m_trans].active = true;
		m_play_tween.Play(true);

		IconCtrl.LoadIcon(m_ui_container["knight_detail_page"]["page_bg"]["paper_bg"].transform, DataUtil.GetIconName(ICON_TYPE.ICON_SMALL_TEXTURE, 32), false);

		SetKnightDetailPage(hash_param);
		yield break;
	}

	public override IEnumerator view_close(Hashtable hash_param)
	{
		// SetClickable with false returns the window's collider, which is then re-enabled, and
		// nothing happens when no collider comes back.
		BoxCollider window_collider = UiUtil.SetClickable(transform, false);
		if (window_collider != null)
			window_collider.enabled = true;

		// Without a tween there is no closing animation, so the window object is hidden at once.
		if (m_play_tween != null) {
			m_play_tween.Play(false);
		}
		else {
			m_ui_container[m_trans].active = false;
		}
		// Stops the repeating UpdateKnightDetailPage so it does not keep running after the window
		// closes.
		CancelInvoke();
		yield break;
	}

	private void SetKnightDetailPage(Hashtable hash_param)
	{
		// Cancelling before the InvokeRepeating below stops a second fill, from reopening or from
		// the upgrade callback, from stacking two repeating checks.
		CancelInvoke("UpdateKnightDetailPage");
		m_knight_detail_window_tab_group.SetTab("knight_detail_page");
		// The table must hold a KnightDetail here, because every section filled below reads
		// m_knight_detail.
		m_knight_detail = (KnightDetail)hash_param["knight_detail"];

		SetBasicInfoRoot(hash_param);
		SetProgressInfoRoot(hash_param);
		SetMarchBuffInfoRoot(hash_param);
		// First call after one second, then once every second until cancelled.
		InvokeRepeating("UpdateKnightDetailPage", 1f, 1f);
	}

	private void UpdateKnightDetailPage()
	{
		// The check only ends its own repetition once the page widget is no longer active.
		if (!m_ui_container["knight_detail_page"].active)
		{
			CancelInvoke("UpdateKnightDetailPage");
			return;
		}
	}

	private void SetBasicInfoRoot(Hashtable hash_param)
	{
		m_ui_container["basic_info_root"]["knight_bg"].icon = DataUtil.GetIconName(ICON_TYPE.ICON_SMALL_TEXTURE, 41);
		m_ui_container["basic_info_root"]["knight_icon"].icon = m_knight_detail.m_icon_name;
		m_ui_container["basic_info_root"]["knight_level"].text = DocmData.GetEscLabel(14, m_knight_detail.m_level.ToString());
		m_ui_container["basic_info_root"]["knight_name"].text = m_knight_detail.m_name;
		// The status is an int compared with enum values: OVERTIME shows the positioned tab,
		// RETREAT shows the out tab, and any other value hides the status text and shows the
		// normal tab.
		if (m_knight_detail.m_status == (int)BattleArmyStatus.OVERTIME)
		{
			m_ui_container["basic_info_root"]["item_status_desc"].active = true;
			m_ui_container["basic_info_root"]["item_status_desc"].text = DocmData.GetEscLabel(20028, DocmData.GetLabel(20030));
			SetPositionedTabStatus(hash_param);
		}
		else if (m_knight_detail.m_status == (int)BattleArmyStatus.RETREAT)
		{
			m_ui_container["basic_info_root"]["item_status_desc"].active = true;
			m_ui_container["basic_info_root"]["item_status_desc"].text = DocmData.GetEscLabel(20028, DocmData.GetLabel(20029));
			SetOutTabStatus(hash_param);
		}
		else
		{
			m_ui_container["basic_info_root"]["item_status_desc"].active = false;
			SetNormalTabStatus(hash_param);
		}
	}

	private void SetNormalTabStatus(Hashtable hash_param)
	{
		m_hero_status_tab_group.SetTab("normal_tab_status");
	}

	private void SetOutTabStatus(Hashtable hash_param)
	{
		m_hero_status_tab_group.SetTab("out_tab_status");
	}

	private void SetPositionedTabStatus(Hashtable hash_param)
	{
		m_hero_status_tab_group.SetTab("positioned_tab_status");
		// The position text comes from the knight's m_pos_id, so it is set only when the
		// positioned tab is shown.
		m_ui_container["positioned_tab_status"]["positioned_desc"].text = KnightModel.GetKnightPosName(m_knight_detail.m_pos_id);
	}

	public void view_knight_upgrade_btn(Hashtable hash_param)
	{
	}

	private void SetMarchBuffInfoRoot(Hashtable hash_param)
	{
		List<KnightBuffBrief> brief_list = m_knight_detail.m_march_buff_brief;
		List<Transform> instance_list = new List<Transform>();
		// Asks for one row per buff brief; the loop then runs over the rows actually returned, and
		// row i shows brief i, so 3 briefs give rows 0 to 2.
		m_march_buff_list_panel_inst.GopInstantiate(brief_list.Count, ref instance_list, true, false);
		for (int i = 0; i < instance_list.Count; i++)
		{
			SetMarchBuffListItem(instance_list[i], i);
		}
	}

	private void SetMarchBuffListItem(Transform trans, int index)
	{
		KnightBuffBrief brief = m_knight_detail.m_march_buff_brief[index];
		DocmBaseData.BuffInfo info = new DocmBaseData.BuffInfo();
		// If no buff info exists for the id, the row shows the raw id number as its name.
		if (DocmData.TryBuffInfoById(brief.m_id, ref info))
		{
			m_ui_container[trans]["buff_name_desc"].text = info.name;
		}
		else
		{
			m_ui_container[trans]["buff_name_desc"].text = brief.m_id.ToString();
		}
		m_ui_container[trans]["buff_num_desc"].text = DocmData.GetEscLabel(2, brief.m_num.ToString());
	}

	private void SetProgressInfoRoot(Hashtable hash_param)
	{
		// The fraction is worked out in double so integer experience values do not truncate, so
		// 250 of 1000 gives 0.25; a knight that cannot level up shows a full bar and a fixed
		// label.
		if (m_knight_detail.m_can_level_up)
		{
			m_ui_container["knight_detail_root"]["exp_progress_bar"].sliderValue = (float)((double)m_knight_detail.m_cur_exp / m_knight_detail.m_level_up_exp);
			m_ui_container["exp_progress_bar"]["desc"].text = DocmData.GetEscLabel(8,
					Util.LongValueToCommaString(m_knight_detail.m_cur_exp) + "&" + Util.LongValueToCommaString(m_knight_detail.m_level_up_exp));
			m_ui_container["upgrade_tab_status"].SetTab();
		}
		else
		{
			m_ui_container["knight_detail_root"]["exp_progress_bar"].sliderValue = 1;
			m_ui_container["exp_progress_bar"]["desc"].text = DocmData.GetLabel(20032);
			m_ui_container["can_not_upgrade_tab_status"].SetTab();
		}
		m_ui_container["exp_progress_bar"]["icon"].icon = DataUtil.GetIconName(ICON_TYPE.ICON_MISSING, 111);
	}

	public void view_close_btn(Hashtable hash_param)
	{
	}

	/// <summary>
	/// Runs the full page setup again with the new parameters, which also restarts the one-second
	/// check.
	/// </summary>
	private void view_knight_upgrade_callback(Hashtable hash_param)
	{
		SetKnightDetailPage(hash_param);
	}

}
