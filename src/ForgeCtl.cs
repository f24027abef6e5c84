/*
 * Runs the forge building's main page. Open makes sure a building position is present, resets the
 * equipment filter and reads the forging actions. It keeps the first one as m_forging_action and
 * passes the forging state and scroll count to the view. action_forge_main_page repeats that
 * refresh and serves as the callback sub-windows return to. Most buttons just broadcast an open
 * message to a sub-window. Cancel, speed-up, help and free speed-up act on m_forging_action, and
 * cancelling goes through a confirm dialog first. Close marks the pack filters for reset.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class ForgeCtl : BuildingBaseCtl
{
	/*---------------------init---------------------*/
	private IEnumerator action_init(Hashtable hash_param)
	{
		yield return StartCoroutine(base.action_init(hash_param));
	}
	
	public override IEnumerator action_open(Hashtable hash_param)
	{
		// A position from the caller is kept. Otherwise the blacksmith's position is added before
		// the base open reads the table.
		if(!hash_param.ContainsKey("building_pos"))
		{
			int pos = BuildingModel.GetPosByType((int)BUILDING_FUNCTION_TYPE.BLACKSMITH);
			hash_param.Add("building_pos", pos);
		}
		yield return StartCoroutine(base.action_open(hash_param));

		EquipmentModel.ResetFilterList();

		// 锻造状态
		List<ActionDetail> m_forging_action_list = ActionModel.GetEquipForgeActionDetailList();
		// Only the first forging action is tracked, even if there are several.
		m_is_forging = m_forging_action_list.Count > 0 ? true : false;
		
		AddParam(hash_param, "is_forging", m_is_forging);
		// forging_action is only written while forging. When nothing is forging, m_forging_action
		// keeps its last value.
		if(m_is_forging)
		{
			m_forging_action = m_forging_action_list[0];
			AddParam(hash_param, "forging_action", m_forging_action);
		}

		//卷轴数
		int scrolls_num = EquipmentModel.GetOwnSrollsNum();
		AddParam(hash_param, "scrolls_num", scrolls_num);

		RenderView(hash_param);
	}
	
	public override IEnumerator action_close(Hashtable hash_param)
	{
		yield return StartCoroutine(base.action_close(hash_param));

		// These run only after the base close has finished.
		EquipmentModel.need_reset_equip_pack_filter = true;
		MatterModel.need_reset_crystal_pack_filter = true;
		MatterModel.need_reset_crystal_inlay_filter = true;
		EquipmentModel.ResetScrollFilterList();

		RenderView(hash_param);
	}
	
	
	/*---------------------click---------------------*/
	public IEnumerator action_forge_main_page(Hashtable hash_param)
	{
		// 锻造状态
		List<ActionDetail> m_forging_action_list = ActionModel.GetEquipForgeActionDetailList();
		m_is_forging = m_forging_action_list.Count > 0 ? true : false;		
		AddParam(hash_param, "is_forging", m_is_forging);
		if(m_is_forging)
		{
			m_forging_action = m_forging_action_list[0];
			AddParam(hash_param, "forging_action", m_forging_action);
		}

		//卷轴数
		int scrolls_num = EquipmentModel.GetOwnSrollsNum();
		AddParam(hash_param, "scrolls_num", scrolls_num);

		RenderView(hash_param);
		yield break;
	}
	
	
	public IEnumerator action_back_btn(Hashtable hash_param)
	{
		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());
		yield break;
	}

	//进入正在锻造
	public IEnumerator action_forging_equip_info_root(Hashtable hash_param)
	{
		// 询问 //{"status":装备铁匠铺锻造（1）, 装备铁匠铺附魔（2）, 装备铸宝容器（4）, 装备铸宝升级（5）, "action_detail":ActionDetail}
		Hashtable ht = new Hashtable();
		// The detail window gets the current forging action and a callback that refreshes this
		// page when it returns.
		ht.Add("status", (int)FORGE_RIGHT_STATUS.MAIN_FORGING);
		ht.Add("action_detail", m_forging_action);

		//返回回调
		ht.Add("callback", MsgHelper.Action(m_cur_plugin, "action_forge_main_page"));

		MsgManager.Broadcast(MsgHelper.Action("ForgeForgingDetails", "action_open"), ht);
		yield break;
	}

	//进入神秘商店
	public IEnumerator action_store_info_root(Hashtable hash_param)
	{
		Hashtable ht = new Hashtable();
		ht.Add("callback", MsgHelper.Action(m_cur_plugin, "action_forge_main_page"));
		MsgManager.Broadcast(MsgHelper.Action("ForgeScrollsStore", "action_open"), ht);
		yield break;
	}


	//进入卷轴锻造
	public IEnumerator action_forge_info_root(Hashtable hash_param)
	{
		Hashtable ht = new Hashtable();
		// An empty table is sent, so the scroll forge window opens without a return callback.
		MsgManager.Broadcast(MsgHelper.Action("ForgeScrollsForge", "action_open"), ht);
		yield break;
	}

	//进入锻造法则合成
	public IEnumerator action_compose_matter_info_root(Hashtable hash_param)
	{
		MsgManager.Broadcast(MsgHelper.Action("ForgeCompose", "action_open"), new Hashtable());
		yield break;
	}

	

	public IEnumerator action_equipment_info_root(Hashtable hash_param)
	{
		Hashtable ht = new Hashtable();
		// The pack buttons differ only in the target window and status: equipment opens ForgePack,
		// and the other four open ForgeMatter with their own status.
		ht.Add("status", (int)EQUIP_PACK_STATUS.NORMAL);
		MsgManager.Broadcast(MsgHelper.Action("ForgePack", "action_open"), ht);
		yield break;
	}

	public IEnumerator action_material_info_root(Hashtable hash_param)
	{
		Hashtable ht = new Hashtable();
		ht.Add("status", (int)MATTER_PACK_STATUS.MATERIAL);
		MsgManager.Broadcast(MsgHelper.Action("ForgeMatter", "action_open"), ht);
		yield break;
	}

	public IEnumerator action_crystals_info_root(Hashtable hash_param)
	{
		Hashtable ht = new Hashtable();
		ht.Add("status", (int)MATTER_PACK_STATUS.CRYSTALS);
		MsgManager.Broadcast(MsgHelper.Action("ForgeMatter", "action_open"), ht);
		yield break;
	}

	public IEnumerator action_soul_info_root(Hashtable hash_param)
	{
		Hashtable ht = new Hashtable();
		ht.Add("status", (int)MATTER_PACK_STATUS.SOUL);
		MsgManager.Broadcast(MsgHelper.Action("ForgeMatter", "action_open"), ht);
		yield break;
	}

	public IEnumerator action_fragment_info_root(Hashtable hash_param)
	{
		Hashtable ht = new Hashtable();
		ht.Add("status", (int)MATTER_PACK_STATUS.FRAGMENTS);
		MsgManager.Broadcast(MsgHelper.Action("ForgeMatter", "action_open"), ht);
		yield break;
	}



	
	
	public IEnumerator action_forging_cancel_btn(Hashtable hash_param)
	{
		// A two-button confirm dialog. Only the right button has a callback, which leads to
		// action_ok_cancel.
		Hashtable ht = new Hashtable();
		ht.Add("status", 0);
		ht.Add("content", DocmData.GetLabel(49147));
		ht.Add("right_callback", MsgHelper.Action(m_cur_plugin, "action_ok_cancel"));
		ht.Add("left_btn_lb", DocmData.GetLabel(31));
		ht.Add("right_btn_lb", DocmData.GetLabel(30));
		ht.Add("button_num", (int)ERROR_BUTTON_NUM.WITH_TWO_BUTTON);
		MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), ht);
		yield break;
	}
	
	public IEnumerator action_ok_cancel(Hashtable hash_param)
	{
		// The action is looked up again by id and type, so a forge that already ended shows an
		// error instead of sending a cancel request.
		ActionDetail ad = ActionModel.GetActionDetail(m_forging_action.m_action_id, (int)ACTION_TYPE.EQUIP_FORGE);
		if(ad.m_action_id != ActionDetail.INVALID_ACTION_ID)
		{
			MdNetParam param = ActionModel.RequestCancel(m_forging_action.m_action_id);
			yield return StartCoroutine(NetProtocol.SyncRequest(param));
			int err_code = NetProtocol.GetErrCode(param);
			// On a failed cancel it logs and returns without rendering.
			if(err_code != 0)
			{
				Debug.LogError("the cancle equip forge failed, action_id=" + m_forging_action.m_action_id);
				yield break;
			}
			
			// On success the main screen's progress and this page are both refreshed.
			MsgManager.Broadcast(MsgHelper.Action("Main", "action_refresh_progress_status"), new Hashtable());
			MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_forge_main_page"), new Hashtable());
		}
		else
		{
			Hashtable ht = new Hashtable();
			ht.Add("status", 0);
			ht.Add("content", DocmData.GetErrorDesc((int)NET_ERROR_CODE.NET_ERR_CANCEL_PROCESS));
			MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), ht);
		}
		
		// Reached after a successful cancel and after the error dialog, but not after a failed
		// request.
		RenderView(hash_param);
	}
	
	public IEnumerator action_forging_speed_up_btn(Hashtable hash_param)
	{
		Hashtable ht = new Hashtable();
		// The speed-up window gets the action id and returns to the refreshed main page.
		ht.Add("action_id", m_forging_action.m_action_id);
		ht.Add("action_callback", MsgHelper.Action(m_cur_plugin, "action_forge_main_page"));
		MsgManager.Broadcast(MsgHelper.Action("SpeedUp", "action_open"), ht);
		yield break;
	}
	
	public IEnumerator action_forge_help_btn(Hashtable hash_param)
	{
		// Requests alliance help for the current forging action; on an error code nothing else
		// happens.
		MdNetParam param = AllianceModel.RequestHelpSelf(m_forging_action.m_action_id);
		yield return StartCoroutine(NetProtocol.SyncRequest(param));
		
		int err_code = NetProtocol.GetErrCode(param);
		if (err_code != 0)
		{
			yield break;
		}
		
		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_forge_main_page"), new Hashtable());
		yield break;
	}
	
	public IEnumerator action_forge_free_btn(Hashtable hash_param)
	{
		// On success the page is refreshed through the same broadcast as the other forging
		// buttons.
		MdNetParam mdnp = ActionModel.RequestFreeSpeedUp(m_forging_action.m_action_id);
		
		yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));
		
		int err_code = NetProtocol.GetErrCode(mdnp);
		if (err_code != 0)
		{
			yield break;
		}
		
		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_forge_main_page"), new Hashtable());
		yield break;
	}
	
	/*-----------------private--------------------------*/
	private int m_equip_category; //存储当前操作的装备大类 : 武器 头盔 盔甲 鞋子 饰品
	private int m_select_series_id;//存储当前操作的装备小类: 剑 格斗护手 短柄刀 重裂炸弹 长柄刀 指虎
	private int m_equip_forge_type;//当前选中的装备锻造类型
	
	private bool m_is_forging;//当前是否在锻造
	/// <summary>
	/// Set only when a forging action was found; it keeps its default until the first one is seen.
	/// </summary>
	private ActionDetail m_forging_action = default(ActionDetail);
	
}
