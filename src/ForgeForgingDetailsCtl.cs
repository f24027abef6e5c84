using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Controller of the forge's forging details window (ForgeForgingDetailsView). The forge's hub
/// opens it on its forging row with the running forge ("status" FORGE_RIGHT_STATUS.MAIN_FORGING,
/// "action_detail", "callback"). An equipment forging hands the view its equipment's
/// "scrolls_equip_brief", whose category opens the ordinary page (its materials, qualities and
/// buffs) or the soul page (its fragments in the research slots); a suit forging has none, and
/// the view asks for the suit page: the suit of its scroll theme, its seven scroll conditions,
/// their requirements and cost, and its forge and instant forge buttons.
/// </summary>
public class ForgeForgingDetailsCtl : WindowBaseCtl
{
	private string m_callback = string.Empty;
	private int m_theme_id = -1;
	private EquipCost m_suit_equip_cost = new EquipCost();

	// The equipment forging's own materials, soul and fragments, and what the player picks on its page.
	private ScrollsEquipBrief m_seb;
	private int m_soul_id;
	private List<Matter> m_mat_list = new List<Matter>();
	private int m_select_mats_idx;
	private int m_select_quality_idx;
	private Dictionary<int, Matter> m_select_fragment_dic = new Dictionary<int, Matter>();
	private int m_select_fragment_idx;
	private int m_btn_group_status;

	private IEnumerator action_init(Hashtable hash_param)
	{
		yield return StartCoroutine(base.action_init(hash_param));
	}

	public override IEnumerator action_open(Hashtable hash_param)
	{
		yield return StartCoroutine(base.action_open(hash_param));

		m_callback = hash_param.ContainsKey("callback") ? (string)hash_param["callback"] : string.Empty;
		// The suit forge action keeps the suit of its theme (ActionModel.ParseParamSuitEquip), the
		// page is built from the theme; an equipment forge keeps its equipment and what it is forged of.
		if (hash_param.ContainsKey("action_detail"))
		{
			ActionDetail action = (ActionDetail)hash_param["action_detail"];
			ActionParamEquip param = (ActionParamEquip)action.m_param;
			if (action.m_action_type == ActionType.EQUIPMENT)
			{
				m_seb = EquipmentModel.GetScrollsEquipBriefById(EquipmentModel.GetGameEquipment(param.m_game_id).m_scroll_id, true);
				m_soul_id = param.m_soul_id;
				m_mat_list = param.m_mat_list;
				m_select_mats_idx = 0;
				m_select_quality_idx = m_seb.m_ge.m_category == 0 ? EquipmentModel.GetMaxChanceIndex(EquipmentModel.GetEquipForgeChance(m_mat_list)) : 0;
				m_select_fragment_dic = new Dictionary<int, Matter>();
				foreach (string part in param.m_parts_list.Split(':'))
				{
					int part_id;
					if (int.TryParse(part, out part_id))
					{
						m_select_fragment_dic[m_select_fragment_dic.Count] = MatterModel.GetMatterById((int)MATTER_TYPE.FRAGMENT, part_id);
					}
				}
				m_select_fragment_idx = 0;
				m_btn_group_status = 0;
				AddParam(hash_param, "scrolls_equip_brief", m_seb);
			}
			else
			{
				m_theme_id = GetThemeIdBySuitId(param.m_suit_id);
			}
		}

		RenderView(hash_param);
	}

	public override IEnumerator action_close(Hashtable hash_param)
	{
		yield return StartCoroutine(base.action_close(hash_param));

		// The opener's page is drawn again with the forge as it now stands.
		if (!string.IsNullOrEmpty(m_callback))
		{
			MsgManager.Broadcast(m_callback, new Hashtable());
		}

		RenderView(hash_param);
	}

	public IEnumerator action_forging_details_page_back_btn(Hashtable hash_param)
	{
		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());
		yield break;
	}

	// 装备打造页：锻造中装备的材料、品质几率与属性
	public IEnumerator action_forging_details_page(Hashtable hash_param)
	{
		AddForgingPageParam(hash_param);
		RenderView(hash_param);
		yield break;
	}

	public IEnumerator action_refresh(Hashtable hash_param)
	{
		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_forging_details_page"), new Hashtable());
		yield break;
	}

	public IEnumerator action_show_buff_desc_btn(Hashtable hash_param)
	{
		RenderView(hash_param);
		yield break;
	}

	public IEnumerator action_hide_buff_desc_btn(Hashtable hash_param)
	{
		RenderView(hash_param);
		yield break;
	}

	public IEnumerator action__d_forge_material_btn(Hashtable hash_param)
	{
		m_select_mats_idx = int.Parse(Util.GetParamList(((Transform)hash_param["button"]).name)[0]);
		AddMaterialParam(hash_param);
		RenderView(hash_param);
		yield break;
	}

	public IEnumerator action__d_material_tab_btn(Hashtable hash_param)
	{
		yield return StartCoroutine(action__d_forge_material_btn(hash_param));
	}

	public IEnumerator action__d_equip_quality_btn(Hashtable hash_param)
	{
		m_select_quality_idx = int.Parse(Util.GetParamList(((Transform)hash_param["button"]).name)[0]);
		AddForgingPageParam(hash_param);
		RenderView(hash_param);
		yield break;
	}

	private void AddForgingPageParam(Hashtable hash_param)
	{
		AddParam(hash_param, "game_equip", m_seb.m_ge);
		AddParam(hash_param, "equip_category", m_seb.m_ge.m_category);
		AddParam(hash_param, "equip_cost", GetEquipCost());
		AddParam(hash_param, "forge_chance_list", EquipmentModel.GetEquipForgeChance(m_mat_list));
		AddParam(hash_param, "select_quality_idx", m_select_quality_idx);
		AddParam(hash_param, "equip_buff_list", EquipmentModel.GetEquipBuffList(m_mat_list));
		AddMaterialParam(hash_param);
	}

	// The page's four material slots: the forging's materials, the rest empty.
	private void AddMaterialParam(Hashtable hash_param)
	{
		List<Matter> select_mats_list = new List<Matter>(m_mat_list);
		while (select_mats_list.Count < 4)
		{
			select_mats_list.Add(new Matter() { m_id = -1, m_level = 1 });
		}
		AddParam(hash_param, "select_mats_list", select_mats_list);
		AddParam(hash_param, "select_mats_idx", m_select_mats_idx);
		AddParam(hash_param, "own_mat_list", MatterModel.GetMatterList((int)MATTER_TYPE.MATERIAL));
	}

	// 锻魄页：锻造中装备的碎片（研究解锁的格子）与属性
	public IEnumerator action_soul_forging_details_page(Hashtable hash_param)
	{
		AddParam(hash_param, "game_equip", m_seb.m_ge);
		AddParam(hash_param, "equip_category", m_seb.m_ge.m_category);
		AddParam(hash_param, "equip_cost", GetEquipCost());
		AddParam(hash_param, "slot_num", EquipmentModel.GetCurResearchSlotNum());
		AddParam(hash_param, "select_fragment_dic", m_select_fragment_dic);
		AddParam(hash_param, "select_fragment_id", m_select_fragment_dic.ContainsKey(m_select_fragment_idx) ? m_select_fragment_dic[m_select_fragment_idx].m_id : -1);
		AddParam(hash_param, "select_fragment_idx", m_select_fragment_idx);
		AddParam(hash_param, "own_mat_list", GetOwnFragmentList());
		AddParam(hash_param, "btn_group_status", m_btn_group_status);
		AddParam(hash_param, "equip_buff_list", EquipmentModel.GetEquipBuffList(GetForgeMatList()));
		RenderView(hash_param);
		yield break;
	}

	public IEnumerator action_show_soul_buff_desc_btn(Hashtable hash_param)
	{
		RenderView(hash_param);
		yield break;
	}

	public IEnumerator action_hide_soul_buff_desc_btn(Hashtable hash_param)
	{
		RenderView(hash_param);
		yield break;
	}

	public IEnumerator action__d_forge_fragment_btn(Hashtable hash_param)
	{
		int idx = int.Parse(Util.GetParamList(((Transform)hash_param["button"]).name)[0]);
		if (idx < EquipmentModel.GetCurResearchSlotNum())
		{
			m_select_fragment_idx = idx;
		}
		RefreshSoulPage();
		yield break;
	}

	// A fragment of the list goes into the chosen slot.
	public IEnumerator action__d_fragment_item(Hashtable hash_param)
	{
		m_select_fragment_dic[m_select_fragment_idx] = MatterModel.GetMatterById((int)MATTER_TYPE.FRAGMENT, int.Parse(Util.GetParamList(((Transform)hash_param["button"]).name)[0]));
		RefreshSoulPage();
		yield break;
	}

	public IEnumerator action_all_tab_btn(Hashtable hash_param)
	{
		SetBtnGroupStatus(0);
		yield break;
	}

	public IEnumerator action_ground_tab_btn(Hashtable hash_param)
	{
		SetBtnGroupStatus(1);
		yield break;
	}

	public IEnumerator action_mounted_tab_btn(Hashtable hash_param)
	{
		SetBtnGroupStatus(2);
		yield break;
	}

	public IEnumerator action_range_tab_btn(Hashtable hash_param)
	{
		SetBtnGroupStatus(3);
		yield break;
	}

	public IEnumerator action_recommend_tab_btn(Hashtable hash_param)
	{
		SetBtnGroupStatus(4);
		yield break;
	}

	private void SetBtnGroupStatus(int btn_group_status)
	{
		m_btn_group_status = btn_group_status;
		RefreshSoulPage();
	}

	private void RefreshSoulPage()
	{
		Hashtable ht = new Hashtable();
		ht.Add("re_pos", false);
		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_soul_forging_details_page"), ht);
	}

	/// <summary>
	/// The owned fragments of the tab: all, those with a ground, mounted or ranged troops' buff
	/// (BUFF_FILTER_TYPE), or the recommended ones, of the forging soul's series.
	/// </summary>
	private List<Matter> GetOwnFragmentList()
	{
		switch (m_btn_group_status)
		{
			case 1:
				return MatterModel.GetPartsMatterListByBuff((int)BUFF_FILTER_TYPE.GROUND);
			case 2:
				return MatterModel.GetPartsMatterListByBuff((int)BUFF_FILTER_TYPE.MOUNTED);
			case 3:
				return MatterModel.GetPartsMatterListByBuff((int)BUFF_FILTER_TYPE.RANGE);
			case 4:
				return MatterModel.GetMatterList((int)MATTER_TYPE.FRAGMENT, MatterModel.GetMatterById((int)MATTER_TYPE.SOUL, m_soul_id).m_series_id);
			default:
				return MatterModel.GetMatterList((int)MATTER_TYPE.FRAGMENT);
		}
	}

	public IEnumerator action_forging_btn(Hashtable hash_param)
	{
		yield return StartCoroutine(ComposeEquip(hash_param, false));
	}

	public IEnumerator action_instant_forging_btn(Hashtable hash_param)
	{
		MsgUtil.OpenGemConsumeWindow(GetEquipCost().m_cost_gem, DocmData.GetLabel(16023), MsgHelper.Action(m_cur_plugin, "action_instant_forging_btn_callback"));
		yield break;
	}

	public IEnumerator action_instant_forging_btn_callback(Hashtable hash_param)
	{
		yield return StartCoroutine(ComposeEquip(hash_param, true));
	}

	// What the equipment is forged of: an ordinary one's materials, a soul one's fragments.
	private List<Matter> GetForgeMatList()
	{
		return m_seb.m_ge.m_category == 0 ? m_mat_list : new List<Matter>(m_select_fragment_dic.Values);
	}

	private EquipCost GetEquipCost()
	{
		return EquipmentModel.GetEquipCost(GetForgeMatList(), m_seb.m_ge.m_id);
	}

	// Ordinary equipment is forged of its materials (compose_equip), soul equipment of its soul
	// and fragments (compose_soul_equip); the view plays its page's forging effect on the answer.
	private IEnumerator ComposeEquip(Hashtable hash_param, bool is_instant)
	{
		MdNetParam mdnp;
		if (m_seb.m_ge.m_category == 0)
		{
			mdnp = EquipmentModel.RequestComposeEquip(m_seb.m_ge, m_mat_list, GetEquipCost(), is_instant);
		}
		else
		{
			mdnp = EquipmentModel.RequestComposeSoulEquip(m_seb.m_ge, GetForgeMatList(), GetEquipCost(), m_soul_id, is_instant);
		}
		yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));
		if (NetProtocol.GetErrCode(mdnp) != (int)ERR_CODE.SUCCESS)
		{
			yield break;
		}

		AddParam(hash_param, "equip_category", m_seb.m_ge.m_category);
		AddParam(hash_param, "is_forging", true);
		RenderView(hash_param);
	}

	// 套装打造页：主题的七件卷轴条件、需求与消耗
	public IEnumerator action_suit_forging_details_page(Hashtable hash_param)
	{
		SuitForgeDetail suit_forge_detail = EquipmentModel.GetSuitForgeDetailByThemeId(m_theme_id);
		m_suit_equip_cost = EquipmentModel.GetSuitEquipCostBySuitForgeDetail(suit_forge_detail);

		AddParam(hash_param, "suit_forge_detail", suit_forge_detail);
		AddParam(hash_param, "suit_equip_cost", m_suit_equip_cost);
		RenderView(hash_param);
		yield break;
	}

	public IEnumerator action_suit_forging_btn(Hashtable hash_param)
	{
		MdNetParam mdnp = EquipmentModel.RequestSuitForge(m_theme_id, 0, m_suit_equip_cost.m_cost_gold, m_suit_equip_cost.m_cost_time, false);
		yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));

		if (NetProtocol.GetErrCode(mdnp) != (int)ERR_CODE.SUCCESS)
		{
			yield break;
		}

		// The page again as the answer leaves it (the scrolls, souls and parts spent), then the
		// forging effect.
		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_suit_forging_details_page"), new Hashtable());
		AddParam(hash_param, "is_forging", true);
		RenderView(hash_param);
	}

	public IEnumerator action_suit_instant_forging_btn(Hashtable hash_param)
	{
		// At or above the spend reminder the player confirms the gems first.
		MsgUtil.OpenGemConsumeWindow(m_suit_equip_cost.m_cost_gem, DocmData.GetLabel(16023), MsgHelper.Action(m_cur_plugin, "action_suit_instant_forging_btn_callback"));
		yield break;
	}

	public IEnumerator action_suit_instant_forging_btn_callback(Hashtable hash_param)
	{
		MdNetParam mdnp = EquipmentModel.RequestSuitForge(m_theme_id, m_suit_equip_cost.m_cost_gem, m_suit_equip_cost.m_cost_gold, m_suit_equip_cost.m_cost_time, true);
		yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));

		if (NetProtocol.GetErrCode(mdnp) != (int)ERR_CODE.SUCCESS)
		{
			yield break;
		}

		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_suit_forging_details_page"), new Hashtable());
		AddParam(hash_param, "is_forging", true);
		RenderView(hash_param);
	}

	/// <summary>
	/// The scroll theme whose suit (equip_scroll_theme's a8) is suit_id; -1 if none.
	/// </summary>
	private int GetThemeIdBySuitId(int suit_id)
	{
		foreach (KeyValuePair<int, EquipData.ScrollTheme> theme_kv in EquipData.GetScrollThemeDict())
		{
			if (theme_kv.Value.a8 == suit_id)
			{
				return theme_kv.Key;
			}
		}
		return -1;
	}
}
