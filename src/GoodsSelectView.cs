/*
 * Shows the picker as a recycled grid, four 188×188 cells to a row, scrolling vertically, and
 * fills each cell through SetMatterItem. On open it plays the tween, clears the selection and asks
 * the GoodsSelect controller for data with action_refresh. view_refresh then applies the
 * controller's tab, list and selection. Cell clicks go through view__d_matter_item, which only
 * redraws cells and leaves the scroll position alone.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GoodsSelectView : WindowBaseView {
	private UIPlayTween m_play_tween;
	private int m_cur_tab;
	private List<Matter> m_matter_list = new List<Matter>();
	/// <summary>
	/// Mirrors the controller's selection; -1 means none and keeps the confirm button in its
	/// disabled-looking state.
	/// </summary>
	private int m_sel_matter_id = -1;
	private InstantianObjList m_matter_inst = new InstantianObjList();
	
	public override void view_init(Hashtable hash_param) {
		m_play_tween = m_trans.GetComponent<UIPlayTween>();
		m_play_tween.tweenTarget = m_trans.gameObject;
		
		// The arguments are the panel, the content root, no template, cell width and height of
		// 188, four cells per row, and vertical scrolling.
		m_matter_inst.Init(m_ui_container["matter_list_panel"].transform, 
		                           m_ui_container["matter_list_root"].transform, 
		                           null, 188.0f, 188.0f, 4, InstantianObjList.ScrollDirection.Vertical);
		// SetMatterItem is called with each cell's transform and index to fill that cell.
		m_matter_inst.SetDynamic(SetMatterItem);
	}
	
	public override IEnumerator view_open(Hashtable hash_param) {
		// The base open is started but not awaited, so the lines below run in the same frame.
		StartCoroutine(base.view_open(hash_param));
		
		UiUtil.SetClickable(m_trans, true);
		m_ui_container[m_trans].active = true;
		
		m_play_tween.Play(true);
		m_sel_matter_id = -1;
		m_ui_container["confirm_btn_tab_group"]["cant_confirm_status"].SetTab();
		
		// The controller must be registered under "GoodsSelect" for the data to arrive.
		MsgManager.Broadcast(MsgHelper.Action("GoodsSelect", "action_refresh"), null);
		yield break;
	}
	
	public override IEnumerator view_close(Hashtable hash_param) {
		// Without a tween the window is hidden at once instead of being animated out.
		if(m_play_tween != null) {
			m_play_tween.Play(false);
		}
		else {
			m_ui_container[m_trans].active = false;
		}

		yield break;
	}
	
	private void view_refresh(Hashtable hash_param) {
		m_cur_tab = (int)hash_param["cur_tab"];
		m_matter_list = (List<Matter>)hash_param["matter_list"];
		m_sel_matter_id = (int)hash_param["sel_matter_id"];
		
		SetTabGroupBtn();
		
		// An empty list only switches to the empty state and does not resize the grid.
		if(m_matter_list.Count > 0) {
			m_ui_container["matter_list_tab_group"]["have_matter_status"].SetTab();
			SetListItem(m_matter_inst, m_matter_list.Count, true/*re_pos*/);
		}
		else {
			m_ui_container["matter_list_tab_group"]["no_matter_status"].SetTab();
		}
		
		// The state follows the preselected id here; with nothing preselected, enabling happens on
		// the first click in view__d_matter_item.
		if(m_sel_matter_id == -1) {
			m_ui_container["confirm_btn_tab_group"]["cant_confirm_status"].SetTab();
		}
		else {
			m_ui_container["confirm_btn_tab_group"]["can_confirm_status"].SetTab();
		}
	}
	
	private void view__d_matter_item(Hashtable hash_param) {
		// Only the first selection turns the confirm button on; later clicks leave it as it is.
		if(m_sel_matter_id == -1) {
			m_ui_container["confirm_btn_tab_group"]["can_confirm_status"].SetTab();
		}
		
		m_sel_matter_id = (int)hash_param["sel_matter_id"];
		// re_pos false redraws the selection marks without jumping the scroll back to the top.
		SetListItem(m_matter_inst, m_matter_list.Count, false/*re_pos*/);
	}
	
	private void SetTabGroupBtn() {
		switch(m_cur_tab) {
		case (int)ForgeData.CategoryType.MATTER: m_ui_container["category_btn_group"]["material_group_btn"].SetButton(); break;
		case (int)ForgeData.CategoryType.CRYSTAL: m_ui_container["category_btn_group"]["crystal_group_btn"].SetButton(); break;
		case (int)ForgeData.CategoryType.SOUL: m_ui_container["category_btn_group"]["soul_group_btn"].SetButton(); break;
		case (int)ForgeData.CategoryType.FRAGMENT: m_ui_container["category_btn_group"]["fragment_group_btn"].SetButton(); break;
		// Unknown tab values fall back to the material button.
		default: m_ui_container["category_btn_group"]["material_group_btn"].SetButton(); break;
		}
	}
	
	private void SetListItem(InstantianObjList instan, int count, bool re_pos = true) {
		int temp = 0;
		if (count > 0)
		{
			// Rounds up to a full row of four, e.g. a count of 5 gives (5+3)/4*4 = 8 cells. Cells
			// 5 to 7 then hit the padding branch in SetMatterItem.
			temp = count % 4 == 0 ? count : (count + 3) / 4 * 4;
		}
		instan.SetLayerMaxIdx(temp, re_pos);
	}
	
	private void SetMatterItem(Transform trans, int idx) {
		// Padding cells past the end of the list show the empty look and are not filled.
		if(idx >= m_matter_list.Count) {
			m_ui_container[trans]["no_item_status"].SetTab();
			return;
		} else {
			m_ui_container[trans]["has_item_status"].SetTab();
		}
		
		Matter temp_matter = m_matter_list[idx];
		// Puts the matter id into the cell's name so the controller's click handler can parse it
		// back out.
		m_ui_container[trans].transform.name = Util.AddParam(temp_matter.m_id) + "matter_item";
		
		m_ui_container[trans]["icon"].icon = temp_matter.m_icon_name;
		m_ui_container[trans]["quality_icon"].icon = temp_matter.m_quality_icon;
		m_ui_container[trans]["name_desc"].text = temp_matter.m_name;
		m_ui_container[trans]["num_desc"].text = Util.LongValueToCommaString(temp_matter.m_num);
		m_ui_container[trans]["level_desc"].text = DocmData.GetEscLabel((int)DocmData.EscEnumType.LVCN, temp_matter.m_level.ToString());
		
		// The highlight is chosen by comparing ids, not by position in the list.
		if(temp_matter.m_id == m_sel_matter_id) {
			m_ui_container[trans]["selected_status"].SetTab();
		}
		else {
			m_ui_container[trans]["not_selected_status"].SetTab();
		}
	}
}
