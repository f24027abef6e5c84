/*
 * Runs the window where the player picks equipment for one slot, either for the live loadout (plan
 * id 0) or for a numbered plan. action_open records the slot, plan and optional callback.
 * action_hero_select_equip_page then builds the filtered list and chooses the selection, suit and
 * compare data for the view. Item clicks, wear, unload, filter and detail actions all change the
 * shared m_cur_select_equip. Wear, unload, filter and detail all end by broadcasting
 * action_refresh_hero_select_equip_page or action_close rather than calling methods directly.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Diagnostics;

public class HeroSelectEquipCtl : WindowBaseCtl
{
    //控制器内可用的参数 begin//
	int m_equip_pos = 0;
    /// <summary>
    /// A value of 0 routes wear and unload through the EquipmentModel put-on and put-off requests;
    /// any other value goes through CombatModeModel plan requests.
    /// </summary>
    int m_plan_id = 0;
    /// <summary>
    /// Message name broadcast once when the window closes, then cleared.
    /// </summary>
    string m_callback = null;
    //控制器内可用的参数 end//

    int m_suit_id = -1;
    /// <summary>
    /// Rebuilt on every page action and already filtered by m_fc_list, so the view and the
    /// selection checks only see filtered equipment.
    /// </summary>
    List<SvrEquipment> m_svr_equip_list = new List<SvrEquipment>();
    /// <summary>
    /// An m_svr_equip_id of -1 means nothing is selected; wear, unload and refresh all test for it.
    /// </summary>
    SvrEquipment m_cur_select_equip = new SvrEquipment();
    /// <summary>
    /// Result of CompareTwoEquipBuffChange for the selected equipment, passed to the view as
    /// "compare_dic".
    /// </summary>
    Dictionary<int, List<EquipBuffBrief>> m_equip_compare_dic = new Dictionary<int, List<EquipBuffBrief>>();

    /// <summary>
    /// Cleared on every open, seeded with all items from BuffInfoModel on the first filter press,
    /// and replaced when a refresh carries "fi_list".
    /// </summary>
    List<FilterItem> m_fc_list = new List<FilterItem>();
	
	//---------------------------------------------------
    public HeroSelectEquipCtl()
        : base()
    {
        
    }

	//---------------------------------------------------
    IEnumerator action_init(Hashtable hash_param)
    {
        yield return StartCoroutine(base.action_init(hash_param));
	}

	//---------------------------------------------------
	public override IEnumerator action_open(Hashtable hash_param)
    {
        yield return StartCoroutine(base.action_open(hash_param));
		
        //需要打开界面传入的参数
		m_equip_pos = (int)hash_param["pos"];
        // The current dragon plan is the default; a "plan_id" parameter overrides it.
        m_plan_id = DragonModel.GetDragonPlanId();
        if (hash_param.ContainsKey("plan_id") == true)
        {
            m_plan_id = (int)hash_param["plan_id"];
        }

        m_callback = null;
        if (hash_param.ContainsKey("callback") == true)
        {
            m_callback = (string)hash_param["callback"];
        }

        // Clearing here means filter choices do not carry over into a new opening of the window.
        m_fc_list.Clear();
        //添加数据到界面
        AddParam(hash_param, "equip_pos", m_equip_pos);

		//开始渲染界面功能按钮
		RenderView(hash_param);
	}

	//---------------------------------------------------
	public override IEnumerator action_close(Hashtable hash_param)
    {
        yield return StartCoroutine(base.action_close(hash_param));

        // A callback whose name contains "CombatMode" is suppressed when CanOperateDragon returns
        // false; any other callback is always broadcast.
        if (!string.IsNullOrEmpty(m_callback))
        {
            if (DragonModel.CanOperateDragon() == true || !m_callback.Contains("CombatMode"))
            {
                MsgManager.Broadcast(m_callback, new Hashtable());
            }
        }
        // Reset so a later close cannot broadcast the same callback again.
        m_callback = null;

        RenderView(hash_param);
	}

	//---------------------------------------------------
	public IEnumerator action_hero_select_equip_page(Hashtable hash_param)
    {
        m_equip_pos = (int)hash_param["equip_pos"];
        m_cur_select_equip = new SvrEquipment();
        m_cur_select_equip.m_svr_equip_id = -1;

        m_svr_equip_list = EquipmentModel.GetPlanEquipPackageList(m_equip_pos, m_plan_id);
        // Filtering runs before the selection is chosen, so the visibility check below is made
        // against the filtered list.
        m_svr_equip_list = EquipmentModel.FilterSvrEquipBriefList(m_svr_equip_list, m_fc_list);

        // A selection passed in by refresh wins; otherwise the worn equipment is used, and failing
        // that the first list entry whose m_plan_pos is -1.
        if (hash_param.ContainsKey("cur_select_equip") == true)
        {
            m_cur_select_equip = (SvrEquipment)hash_param["cur_select_equip"];
        }
        else
        {
            m_cur_select_equip = EquipmentModel.GetDressPlanEquip(m_equip_pos, m_plan_id);

            if(m_cur_select_equip.m_svr_equip_id == -1)
            {
                for (int i = 0, max = m_svr_equip_list.Count; i < max; ++i)
                {
                    SvrEquipment svr_equip = m_svr_equip_list[i];
                    if (svr_equip.m_plan_pos == -1)
                    {
                        m_cur_select_equip = svr_equip;
                        break;
                    }
                }
            }
        }

        m_suit_id = EquipmentModel.GetGameEquipSuitIdByEquipId(m_cur_select_equip.m_id);

        // If the chosen equipment is not in the filtered list, the selection falls back to the
        // first entry. For example, if the worn item is filtered out of a three-item list, item 0
        // becomes selected; with an empty list the id and suit both end at -1.
        bool is_sel_equip = false;
        for(int i = 0; i < m_svr_equip_list.Count; ++i)
        {
            if(m_svr_equip_list[i].m_svr_equip_id == m_cur_select_equip.m_svr_equip_id)
            {
                is_sel_equip = true;
            }
        }

        if(!is_sel_equip)
        {
            m_cur_select_equip.m_svr_equip_id = -1;
            m_suit_id = -1;
            if (m_svr_equip_list.Count > 0)
            {
                m_cur_select_equip = m_svr_equip_list[0];
                m_suit_id = EquipmentModel.GetGameEquipSuitIdByEquipId(m_cur_select_equip.m_id);
            }
        }

        // The compare data is rebuilt only when a selection exists; otherwise m_equip_compare_dic
        // keeps its earlier value and is still sent to the view.
        if (m_cur_select_equip.m_svr_equip_id != -1)
        {
            m_equip_compare_dic = new Dictionary<int, List<EquipBuffBrief>>();
            if (m_cur_select_equip.m_svr_equip_id != -1)
            {
                m_equip_compare_dic = EquipmentModel.CompareTwoEquipBuffChange(m_cur_select_equip, m_equip_pos, m_plan_id);
            }
        }

        SvrEquipment dress_svr_equip = EquipmentModel.GetDressPlanEquip(m_equip_pos, m_plan_id);
        // has_dressed is true when the slot's worn equipment has an m_id other than -1.
        bool has_dressed = !(dress_svr_equip.m_id == -1);
        AddParam(hash_param, "has_dressed", has_dressed);

        AddParam(hash_param, "equip_pos", m_equip_pos);
        AddParam(hash_param, "svr_equip_list", m_svr_equip_list);
        AddParam(hash_param, "cur_select_equip", m_cur_select_equip);
        AddParam(hash_param, "compare_dic", m_equip_compare_dic);
        RenderView(hash_param);
        yield break;
    }


    //---------------------------------------------------
    public IEnumerator action_refresh_hero_select_equip_page(Hashtable hash_param)
    {
        // Only the filter window's callback passes "fi_list"; the detail window's callback leaves
        // the current filter in place.
        if (hash_param.ContainsKey("fi_list") == true)
        {
            m_fc_list.Clear();
            m_fc_list.AddRange((List<FilterItem>)hash_param["fi_list"]);
        }

        // Reloads the selected equipment by server id, because wearing, unloading or the detail
        // window may have changed its state. An id that comes back as -1 lets the page action pick
        // its default selection.
        m_cur_select_equip = EquipmentModel.GetSvrPlanEquipment(m_cur_select_equip.m_svr_equip_id, m_plan_id);

        Hashtable param = new Hashtable();
        param.Add("equip_pos", m_equip_pos);
        if (m_cur_select_equip.m_svr_equip_id != -1)
        {
            param.Add("cur_select_equip", m_cur_select_equip);
        }
        // The page is rebuilt through a broadcast. The selection is sent only while it still
        // exists, so a vanished item is not forced back in.
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_hero_select_equip_page"), param);
        RenderView(hash_param);
        yield break;
    }
   
	//---------------------------------------------------
	public IEnumerator action_hero_select_equip_back_btn(Hashtable hash_param)
    {
        // Closing through a broadcast runs action_close, which also fires any stored callback.
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());
        RenderView(hash_param);
        yield break;
    }

	//---------------------------------------------------
	public IEnumerator action__d_equip_item(Hashtable hash_param)
    {
		Transform button = (Transform) hash_param["button"];
        // 参数为目标设备的ID
        List<string> param_list = Util.GetParamList(button.name);
        long svr_equip_id = 0;
        // On a bad id the method logs and stops, leaving the current selection and compare data
        // unchanged.
        if (!long.TryParse(param_list[0], out svr_equip_id))
        {
            UnityEngine.Debug.LogError("param error");
            yield break;
        }
        
        // Unlike the page action, this does not check whether the fetched equipment has id -1
        // before comparing.
        m_cur_select_equip = EquipmentModel.GetSvrPlanEquipment(svr_equip_id, m_plan_id);
        m_equip_compare_dic = EquipmentModel.CompareTwoEquipBuffChange(m_cur_select_equip, m_equip_pos, m_plan_id);
        m_suit_id = EquipmentModel.GetGameEquipSuitIdByEquipId(m_cur_select_equip.m_id);
        AddParam(hash_param, "cur_select_equip", m_cur_select_equip);
        AddParam(hash_param, "compare_dic", m_equip_compare_dic);
        RenderView(hash_param);
        yield break;
    }
	//---------------------------------------------------
	public IEnumerator action_check_detail_btn(Hashtable hash_param)
    {
        Hashtable param = new Hashtable();
        param.Add("status", 1); //1查看 2穿载
        param.Add("svr_equip", m_cur_select_equip);
        // The detail window is handed the refresh action so this page rebuilds after anything done
        // there.
        param.Add("callback", MsgHelper.Action(m_cur_plugin, "action_refresh_hero_select_equip_page"));
        MsgManager.Broadcast(MsgHelper.Action("ForgePack", "action_open"), param);
        RenderView(hash_param);
        yield break;
    }

    //---------------------------------------------------
    public IEnumerator action_unload_btn(Hashtable hash_param)
    {
        // Unloading needs a selected item that is placed in the plan, so its m_plan_pos must not
        // be -1.
        if (m_cur_select_equip.m_svr_equip_id == -1 ||
            m_cur_select_equip.m_plan_pos == -1)
        {
            UnityEngine.Debug.LogError("you must select one equipment or the equipment not wear");
            yield break;
        }

        MdNetParam mdnp;
        // Plan 0 removes by the equipment's m_pos. Other plans use RequestSetDragonPlanEquip with
        // the plan position and a final argument of 1, where wear passes 0.
        if (m_plan_id == 0)
        {
            mdnp = EquipmentModel.RequestPutOffEquip(m_cur_select_equip.m_svr_equip_id, m_cur_select_equip.m_pos);
        }
        else
        {
            mdnp = CombatModeModel.RequestSetDragonPlanEquip(m_plan_id, m_cur_select_equip.m_svr_equip_id, m_cur_select_equip.m_plan_pos, 1);
        }
        yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));

        // Any non-zero error code ends the action with no refresh.
        int err_code = NetProtocol.GetErrCode(mdnp, true);
        if (err_code != 0)
        {
            yield break;
        }
        // A successful unload keeps the window open and rebuilds the page; a successful wear
        // closes it instead.
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_refresh_hero_select_equip_page"), new Hashtable());
    }
	
	//---------------------------------------------------
	public IEnumerator action_wear_btn(Hashtable hash_param)
    {
        if (m_cur_select_equip.m_svr_equip_id == -1 ||
            m_cur_select_equip.m_plan_pos != -1)
        {
            UnityEngine.Debug.LogError("you must select one equipment or the equipment is already weared ");
            yield break;
        }

        // A confirmation dialog is shown only for category 1 equipment with m_end_time at or below
        // 0, and only when editing the current dragon plan. Its left button triggers
        // action_ok_wear.
        if (m_cur_select_equip.m_ge.m_category == 1
            && m_cur_select_equip.m_end_time <= 0
            && m_plan_id == DragonModel.GetDragonPlanId())
        {
            Hashtable data = new Hashtable();
            data.Add("status", 0); //已经配置的展示用装备
            // Because this branch requires m_end_time <= 0, the conditional always takes
            // m_up_effect_time; a negative value such as -5 is clamped to 0 below.
            long up_time = (m_cur_select_equip.m_end_time > 0 ? (m_cur_select_equip.m_end_time - TimerManager.GameTime()) : m_cur_select_equip.m_up_effect_time);
            if(up_time < 0)
            {
                up_time = 0;
            }
            data.Add("content", DocmData.GetEscLabel(47218, Util.SecToString(up_time)));

            data.Add("button_num", 2);
		    data.Add("left_btn_lb", DocmData.GetLabel(47012));
		    data.Add("right_btn_lb", DocmData.GetLabel(17));
            data.Add("left_callback", MsgHelper.Action(m_cur_plugin, "action_ok_wear"));
            MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), data);
        }
        else
        { 
            MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_ok_wear"), new Hashtable());
        }

        yield break;
    }


    /// <summary>
    /// Wears whatever m_cur_select_equip holds when the action runs, placing it in slot
    /// m_equip_pos; when it comes from the dialog, that is the selection at confirm time.
    /// </summary>
    public IEnumerator action_ok_wear(Hashtable hash_param)
    {
        MdNetParam mdnp;
        if (m_plan_id == 0)
        {
            mdnp = EquipmentModel.RequestPutOnEquip(m_cur_select_equip.m_svr_equip_id, m_equip_pos);
        }
        else
        {
            mdnp = CombatModeModel.RequestSetDragonPlanEquip(m_plan_id, m_cur_select_equip.m_svr_equip_id, m_equip_pos, 0);
        }
        yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));

        int err_code = NetProtocol.GetErrCode(mdnp, true);
        if (err_code != 0)
        {
            yield break;
        }

        // Success closes the window, which in turn fires the stored callback.
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());
    }
	
	//---------------------------------------------------
	public IEnumerator action_soul_help_info_btn(Hashtable hash_param)
    {
        Hashtable param = new Hashtable();
        param.Add("src_type", 14);
        MsgManager.Broadcast(MsgHelper.Action("HelpInfo", "action_open"), param);
        yield break;
    }
	
	//---------------------------------------------------
	public IEnumerator action_filter_btn(Hashtable hash_param)
    {
        // The same list object is handed to the filter window, so an edit made there in place
        // would also change m_fc_list.
        if(m_fc_list.Count == 0)
        {
            m_fc_list = BuffInfoModel.GetAllFilterItemList();
        }

        Hashtable param = new Hashtable();
        param.Add("fi_list", m_fc_list);
        param.Add("call_back_action", MsgHelper.Action(m_cur_plugin, "action_refresh_hero_select_equip_page"));
        MsgManager.Broadcast(MsgHelper.Action("ForgeFilter", "action_open"), param);
        yield break;
    }
	
	//---------------------------------------------------
	public IEnumerator action_set_desc(Hashtable hash_param)
    {
        // The suit popup opens only when the selected equipment belongs to a suit, meaning
        // m_suit_id is not -1.
        if (m_suit_id != -1)
        {
            Hashtable new_param = new Hashtable();
            new_param.Add("suit_id", m_suit_id);
            MsgManager.Broadcast(MsgHelper.Action("SuitDetailPop", "action_open"), new_param);
        }
        yield break;
    }
}
