using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Controller of the forge's scroll forging window (ForgeScrollsForgeView): the player's own
/// scrolls with the equipment each forges, by the scroll button group's choice. scroll_type 0 is
/// the normal equipment (suit_filter_type: without a suit or with one), 1 the soul equipment, any
/// other all of them.
/// </summary>
public class ForgeScrollsForgeCtl : WindowBaseCtl
{
	private const int ALL_SCROLL_TYPE = 2;

	private int m_scroll_type = ALL_SCROLL_TYPE;
	private int m_suit_filter_type = (int)EquipData.SUIT_FILTER_TYPE.ALL;

	private IEnumerator action_init(Hashtable hash_param)
	{
		yield return StartCoroutine(base.action_init(hash_param));
	}

	public override IEnumerator action_open(Hashtable hash_param)
	{
		yield return StartCoroutine(base.action_open(hash_param));
		m_scroll_type = ALL_SCROLL_TYPE;
		m_suit_filter_type = (int)EquipData.SUIT_FILTER_TYPE.ALL;
		RenderView(hash_param);
	}

	public override IEnumerator action_close(Hashtable hash_param)
	{
		yield return StartCoroutine(base.action_close(hash_param));
		RenderView(hash_param);
	}

	// 卷轴锻造页：拥有的卷轴，每个默认选中最高品质，不展开需求
	public IEnumerator action_scrolls_design_page(Hashtable hash_param)
	{
		int category = m_scroll_type == 0 || m_scroll_type == 1 ? m_scroll_type : -1;
		int suit_filter_type = m_scroll_type == 0 ? m_suit_filter_type : (int)EquipData.SUIT_FILTER_TYPE.ALL;
		List<ScrollsEquipBrief> scrolls_equip_list = EquipmentModel.GetOwnScrollsEquipBriefList(category, suit_filter_type);

		Dictionary<int, int> select_quality_dic = new Dictionary<int, int>();
		Dictionary<int, bool> require_display_dic = new Dictionary<int, bool>();
		for (int i = 0; i < scrolls_equip_list.Count; i++)
		{
			select_quality_dic[scrolls_equip_list[i].m_sb.m_id] = scrolls_equip_list[i].m_max_chance_index;
			require_display_dic[scrolls_equip_list[i].m_sb.m_id] = false;
		}

		AddParam(hash_param, "scroll_type", m_scroll_type);
		AddParam(hash_param, "suit_filter_type", m_suit_filter_type);
		AddParam(hash_param, "scrolls_equip_list", scrolls_equip_list);
		AddParam(hash_param, "select_quality_dic", select_quality_dic);
		AddParam(hash_param, "require_display_dic", require_display_dic);
		RenderView(hash_param);
		yield break;
	}

	public IEnumerator action_normal_group_btn(Hashtable hash_param)
	{
		SetScrollType(0, (int)EquipData.SUIT_FILTER_TYPE.HAVE_NOT);
		yield break;
	}

	public IEnumerator action_not_soul_suit_group_btn(Hashtable hash_param)
	{
		SetScrollType(0, (int)EquipData.SUIT_FILTER_TYPE.HAVE);
		yield break;
	}

	public IEnumerator action_soul_group_btn(Hashtable hash_param)
	{
		SetScrollType(1, (int)EquipData.SUIT_FILTER_TYPE.ALL);
		yield break;
	}

	public IEnumerator action_all_group_btn(Hashtable hash_param)
	{
		SetScrollType(ALL_SCROLL_TYPE, (int)EquipData.SUIT_FILTER_TYPE.ALL);
		yield break;
	}

	/// <summary>
	/// The forge button of a row ("scroll id_d_scrolls_equip_item", its can_forge_status): a scroll
	/// of normal equipment (category 0) whose requirements are met and which the player owns forges
	/// its equipment with the materials it asks for (compose_equip). The answer's scrolls and
	/// forge action are drawn again: this page and the forge's hub behind it.
	/// </summary>
	public IEnumerator action_normal_can_forge_btn(Hashtable hash_param)
	{
		Transform row = ForgeScrollsDesignCtl.GetScrollsEquipItem((Transform)hash_param["button"]);
		ScrollsEquipBrief seb = EquipmentModel.GetScrollsEquipBriefById(int.Parse(Util.GetParamList(row.name)[0]), true);
		if (!seb.m_can_forge || seb.m_ge.m_category != (int)EquipData.EQUIP_CATEGORY.OLD_EQUIP)
		{
			yield break;
		}

		MdNetParam mdnp = EquipmentModel.RequestComposeEquip(seb.m_ge, seb.m_mat_list, seb.m_equip_cost);
		yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));
		if (NetProtocol.GetErrCode(mdnp) != (int)ERR_CODE.SUCCESS)
		{
			yield break;
		}

		RenderView(hash_param);
		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_scrolls_design_page"), new Hashtable());
		MsgManager.Broadcast(MsgHelper.Action("Forge", "action_forge_main_page"), new Hashtable());
	}

	public IEnumerator action_scrolls_design_page_back_btn(Hashtable hash_param)
	{
		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());
		yield break;
	}

	private void SetScrollType(int scroll_type, int suit_filter_type)
	{
		m_scroll_type = scroll_type;
		m_suit_filter_type = suit_filter_type;
		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_scrolls_design_page"), new Hashtable());
	}
}
