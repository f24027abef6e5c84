using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Controller of the forge's forging details window (ForgeForgingDetailsView). The forge's hub
/// opens it on its forging row with the running forge ("status" FORGE_RIGHT_STATUS.MAIN_FORGING,
/// "action_detail", "callback"); with no "scrolls_equip_brief" the view asks for the suit page:
/// the suit of the action's scroll theme, its seven scroll conditions, their requirements and
/// cost, and its forge and instant forge buttons.
/// </summary>
public class ForgeForgingDetailsCtl : WindowBaseCtl
{
	private string m_callback = string.Empty;
	private int m_theme_id = -1;
	private EquipCost m_suit_equip_cost = new EquipCost();

	private IEnumerator action_init(Hashtable hash_param)
	{
		yield return StartCoroutine(base.action_init(hash_param));
	}

	public override IEnumerator action_open(Hashtable hash_param)
	{
		yield return StartCoroutine(base.action_open(hash_param));

		m_callback = hash_param.ContainsKey("callback") ? (string)hash_param["callback"] : string.Empty;
		// The suit forge action keeps the suit of its theme (ActionModel.ParseParamSuitEquip), an
		// equipment forge its equipment, whose scroll has a theme; the page is built from the theme.
		if (hash_param.ContainsKey("action_detail"))
		{
			ActionDetail action = (ActionDetail)hash_param["action_detail"];
			ActionParamEquip param = (ActionParamEquip)action.m_param;
			if (action.m_action_type == ActionType.EQUIPMENT)
			{
				m_theme_id = EquipmentModel.GetSrollsBriefById(EquipmentModel.GetGameEquipment(param.m_game_id).m_scroll_id).m_scroll_theme;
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
