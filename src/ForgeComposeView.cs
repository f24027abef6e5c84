using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// View of the forge's compose window (ForgeComposeCtl): the owned matter of the current type
/// ("own_mat_list"), each item named "type_d_id_d_" as its click handler reads it, and the matter
/// chosen to compose ("cur_selected_matter") beside the one four of it make ("cur_target_matter").
/// </summary>
public class ForgeComposeView : WindowBaseView
{
	private UIPlayTween m_play_tween;
	private InstantianObjList m_mat_list_panel_inst = new InstantianObjList();
	private List<Matter> m_own_mat_list = new List<Matter>();
	private Matter m_cur_selected_matter = new Matter();

	public override void view_init(Hashtable hash_param)
	{
		base.view_init(hash_param);
		m_play_tween = m_trans.GetComponent<UIPlayTween>();
		m_play_tween.tweenTarget = m_trans.gameObject;
		m_mat_list_panel_inst.Init(
			m_ui_container["mat_list_panel"].transform,
			m_ui_container["mat_list_root"].transform,
			null, 184f, 188f, 4, InstantianObjList.ScrollDirection.Vertical, true);
		m_mat_list_panel_inst.SetDynamic(SetMatItem);
	}

	public override IEnumerator view_open(Hashtable hash_param)
	{
		UiUtil.SetClickable(m_trans, true);
		m_ui_container[m_trans].active = true;
		m_play_tween.Play(true);
		m_cur_selected_matter = new Matter();
		m_cur_selected_matter.m_id = -1;
		// The page's lists come from the controller's first page, as the selection given to open.
		MsgManager.Broadcast(MsgHelper.Action("ForgeCompose", "action_forge_compose_page"), hash_param);
		yield break;
	}

	public override IEnumerator view_close(Hashtable hash_param)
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

	private void view_forge_compose_page(Hashtable hash_param) { SetComposePage(hash_param); }
	private void view_refresh(Hashtable hash_param) { SetComposePage(hash_param); }
	private void view_crystal_mat_tab_btn(Hashtable hash_param) { SetComposePage(hash_param); }
	private void view_material_mat_tab_btn(Hashtable hash_param) { SetComposePage(hash_param); }
	private void view_soul_mat_tab_btn(Hashtable hash_param) { SetComposePage(hash_param); }
	private void view_fragment_mat_tab_btn(Hashtable hash_param) { SetComposePage(hash_param); }
	private void view__d__d_crystal_mat_item(Hashtable hash_param) { SetComposePage(hash_param); }
	private void view__d__d_parts_mat_item(Hashtable hash_param) { SetComposePage(hash_param); }

	/// <summary>Draws what the action handed on: the list, then the chosen matter and its target.</summary>
	private void SetComposePage(Hashtable hash_param)
	{
		if (hash_param.ContainsKey("cur_selected_matter"))
		{
			m_cur_selected_matter = (Matter)hash_param["cur_selected_matter"];
		}
		if (hash_param.ContainsKey("own_mat_list"))
		{
			m_own_mat_list = (List<Matter>)hash_param["own_mat_list"];
			bool re_pos = hash_param.ContainsKey("re_pos") ? (bool)hash_param["re_pos"] : true;
			m_mat_list_panel_inst.SetLayerMaxIdx(m_own_mat_list.Count, re_pos, false);
			m_ui_container["no_mat_list_status"].active = m_own_mat_list.Count == 0;
		}

		bool is_selected = m_cur_selected_matter.m_id != -1;
		m_ui_container["compose_root"].active = is_selected;
		if (is_selected)
		{
			SetMatInfo(m_ui_container["compose_root"]["source_mat"], m_cur_selected_matter);
			m_ui_container["compose_root"]["target_mat"].active = hash_param.ContainsKey("cur_target_matter") &&
				((Matter)hash_param["cur_target_matter"]).m_id != -1;
			if (m_ui_container["compose_root"]["target_mat"].active)
			{
				SetMatInfo(m_ui_container["compose_root"]["target_mat"], (Matter)hash_param["cur_target_matter"]);
			}
		}
	}

	private void SetMatInfo(UITransform trans, Matter mat)
	{
		trans["icon"].icon = mat.m_icon_name;
		trans["quality_icon"].icon = mat.m_quality_icon;
		trans["name_desc"].text = mat.m_name;
		trans["num_desc"].text = Util.LongValueToCommaString(mat.m_num);
	}

	private void SetMatItem(Transform trans, int index)
	{
		Matter mat = m_own_mat_list[index];
		// Parts have a click handler of their own; the other kinds share the crystal's.
		string item = mat.m_matter_type == (int)MATTER_TYPE.FRAGMENT ? "parts_mat_item" : "crystal_mat_item";
		m_ui_container[trans].transform.name = Util.AddParam(mat.m_matter_type) + Util.AddParam(mat.m_id) + item;
		SetMatInfo(m_ui_container[trans], mat);
		m_ui_container[trans]["level_desc"].text = DocmData.GetEscLabel(14, mat.m_level.ToString());
		m_ui_container[trans]["tab_selected_bg"].active = mat.m_matter_type == m_cur_selected_matter.m_matter_type &&
			mat.m_id == m_cur_selected_matter.m_id;
	}
}
