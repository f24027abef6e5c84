/*
 * View for another player's equipment brief: a single-tab page showing the equipment's name,
 * description, icon and quality icon, read from "dragon_svr_equip" in the controller's parameters.
 * Opening makes the window clickable, plays its tween and fills the page. Closing reverses the
 * tween or hides the window, then cancels pending invokes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ForgeOthersEquipBriefView : WindowBaseView
{
	//======================
	// Mono
	
	//======================
	// Interface
	public override void view_init( Hashtable hash_param ) {
		base.view_init(hash_param);
		m_ui_container.Prepare(needAddWidgetObj);
		m_play_tween = m_trans.GetComponent<UIPlayTween>();
		m_play_tween.tweenTarget = m_trans.gameObject;

		m_forge_others_equip_brief_tab_group.AddTab(m_ui_container ["others_equip_brief_page"].transform);
	} // view_init
	
	public override IEnumerator view_open( Hashtable hash_param ) {
		UiUtil.SetClickable(m_trans, true);
		m_ui_container[m_trans].active = true;
		m_play_tween.Play(true);

		// page_state is fixed at 0 and the switch has only a default case, so every open fills the
		// brief page.
		int page_state = 0;
		switch (page_state) {
		default:
			SetOthersEquipBriefPage (hash_param);
			break;
		} // switch
		yield break;
	} // view_open
	
	public override IEnumerator view_close( Hashtable hash_param ) {
		BoxCollider m_p = UiUtil.SetClickable(transform, false);
		if (m_p != null) {
			m_p.enabled = true;
		} // if
		
		if (m_play_tween != null) {
			m_play_tween.Play(false);
		} else {
			m_ui_container[m_trans].active = false;
		} // esle
		// CancelInvoke with no name stops every pending Invoke on this component, including
		// UpdateOthersEquipBriefPage.
		CancelInvoke ();
		yield break;
	} // view_close
	
	//======================
	// Method
	private void SetOthersEquipBriefPage( Hashtable hash_param ) {
		// Cancels any repeating update left from an earlier open before the page is filled.
		CancelInvoke ("UpdateOthersEquipBriefPage");
		
		m_forge_others_equip_brief_tab_group.SetTab ("others_equip_brief_page");
		
		SetBaseInfoRoot (hash_param);
	} // SetOthersEquipBriefPage
	
	private void UpdateOthersEquipBriefPage() {
		if (!m_ui_container ["others_equip_brief_page"].active) {
			CancelInvoke ("UpdateOthersEquipBriefPage");
			return;
		} // if
	} // UpdateOthersEquipBriefPage
	
	public void view_close_btn( Hashtable hash_param ) {
		
	} // view_close_btn

	private void SetBaseInfoRoot( Hashtable hash_param ) {
		DragonSvrEquipment equip = (DragonSvrEquipment)hash_param ["dragon_svr_equip"];
		// The name and description come from m_ge.m_baisc, while the quality icon below uses the
		// equipment's own m_level.
		m_ui_container ["others_equip_brief_page"] ["equip_title_desc"].text = equip.m_ge.m_baisc.m_name;

		m_ui_container ["base_info_root"] ["desc"].text = equip.m_ge.m_baisc.m_desc;

		SetEquipInfoRoot (equip);
	} // SetBaseInfoRoot

	private void SetEquipInfoRoot( DragonSvrEquipment hse ) {
		m_ui_container ["equip_info_root"] ["icon"].icon = hse.m_ge.m_baisc.m_icon_name;
		m_ui_container ["equip_info_root"] ["quality_icon"].icon = DataUtil.GetIconName(ICON_TYPE.EQUIPMENT_QUALITY, hse.m_level);
	} // SetEquipInfoRoot
	
	//======================
	// Field
	// Model
	
	// View
	private UIPlayTween m_play_tween;
	
	// Control
	private TabGroup m_forge_others_equip_brief_tab_group = new TabGroup();
	/// <summary>
	/// Names passed to m_ui_container.Prepare; the lookups in this view index these same three
	/// roots.
	/// </summary>
	private static string[] needAddWidgetObj = new string[]
		{ "others_equip_brief_page","base_info_root","equip_info_root" };
	
	// Custom
} // ForgeOthersEquipBriefView
