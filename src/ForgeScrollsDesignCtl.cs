using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Controller of the scroll designs window (ForgeScrollsDesignView), which the scroll store's theme
/// row opens with the theme ("theme_brief") and its name ("title_desc"): the theme's scrolls that
/// the store shows, by the position tab picked ("N_d_pos_tab_btn", 0 all positions).
/// </summary>
public class ForgeScrollsDesignCtl : WindowBaseCtl
{
	private SubSeriesBrief m_theme_brief;
	private int m_cur_select_pos = 0;

	private IEnumerator action_init(Hashtable hash_param)
	{
		yield return StartCoroutine(base.action_init(hash_param));
	}

	public override IEnumerator action_open(Hashtable hash_param)
	{
		yield return StartCoroutine(base.action_open(hash_param));
		m_theme_brief = (SubSeriesBrief)hash_param["theme_brief"];
		m_cur_select_pos = 0;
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
		Dictionary<int, int> select_quality_dic = new Dictionary<int, int>();
		Dictionary<int, bool> require_display_dic = new Dictionary<int, bool>();
		for (int i = 0; i < scrolls_equip_list.Count; i++)
		{
			select_quality_dic[scrolls_equip_list[i].m_sb.m_id] = scrolls_equip_list[i].m_max_chance_index;
			require_display_dic[scrolls_equip_list[i].m_sb.m_id] = false;
		}
		AddParam(hash_param, "scrolls_equip_list", scrolls_equip_list);
		AddParam(hash_param, "select_quality_dic", select_quality_dic);
		AddParam(hash_param, "require_display_dic", require_display_dic);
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
		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_scrolls_design_page"), new Hashtable());
	}

	public IEnumerator action_scrolls_design_page_back_btn(Hashtable hash_param)
	{
		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());
		yield break;
	}
}
