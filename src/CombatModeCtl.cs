/*
 * Controls the combat plan window. action_open and action_refresh fetch the plan detail from
 * CombatModeModel, cache it and hand it to the view as "plan_detail". Button actions read the plan
 * id or slot position back from the names of the clicked transform and its ancestors, which the
 * view writes with Util.AddParam. They then open other windows, often passing action_refresh as
 * the callback so the list redraws after a change. Init forwards the player-update data message to
 * action_check_need_close.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CombatModeCtl : WindowBaseCtl {
    private int item_id; //道具Id
    private int gem_num; //材料满足宝石个数
    private int m_operate_plan_id; //正在操作的方案id
    /// <summary>
    /// Cached by action_open and action_refresh; rename and slot clicks index it with a 1-based
    /// plan id minus one, so it must match what the view drew.
    /// </summary>
    private DragonPlanDetail m_hero_plan_detail = new DragonPlanDetail();

	public static void Init(){
        // Each player-data update triggers action_check_need_close on this window.
        MsgManager.AddListener(MsgHelper.Action("data", Constant.k_action_svr_player_update), MsgHelper.Action("CombatMode", "action_check_need_close"), false);
    }

    public override IEnumerator action_open(Hashtable hash_param) {

        yield return StartCoroutine(base.action_open(hash_param));

        m_hero_plan_detail = CombatModeModel.GetDragonPlanDetail();
        AddParam(hash_param, "plan_detail", m_hero_plan_detail);
        RenderView(hash_param);
    }

    public override IEnumerator action_close(Hashtable hash_param) {
        ClearParam(hash_param);
        RenderView(hash_param);

        yield break;
    }

    private IEnumerator action_refresh(Hashtable hash_param) {
        m_hero_plan_detail = CombatModeModel.GetDragonPlanDetail();
        AddParam(hash_param, "plan_detail", m_hero_plan_detail);
        RenderView(hash_param);
        yield break;
    }

    private IEnumerator action_rename_btn(Hashtable hash_param) {
        Transform go = (Transform)hash_param["button"];
        // The list item two levels up is named with its 1-based plan id as the first parameter.
        m_operate_plan_id = int.Parse(Util.GetParamList(go.transform.parent.parent.name)[0]);

        Hashtable param = new Hashtable();
        param.Add("plan_id", m_operate_plan_id);
        param.Add("plan_name", m_hero_plan_detail.m_plan_brief_list[m_operate_plan_id - 1].m_plan_name);
        // The rename window calls back into action_refresh so the new name is redrawn.
        param.Add("callback", MsgHelper.Action(m_cur_plugin, "action_refresh"));
        MsgManager.Broadcast(MsgHelper.Action("CombatModeChangeName", "action_open"), param);
        yield break;

    }

    private IEnumerator action_skill_preset_btn(Hashtable hash_param) {
        Transform go = (Transform)hash_param["button"];
        m_operate_plan_id = int.Parse(Util.GetParamList(go.transform.parent.parent.name)[0]);

        Hashtable param = new Hashtable();
        param.Add("plan_id", m_operate_plan_id);
        MsgManager.Broadcast(MsgHelper.Action("DragonSkill", "action_open"), param);
        yield break;
    }

    private IEnumerator action_back_btn(Hashtable hash_param) {
        RenderView(hash_param);
        MsgManager.Broadcast(MsgHelper.Action("Hero", "action_open"), hash_param);
        yield break;
    }

    private IEnumerator action__d_equipment_item(Hashtable hash_param) {
        //镶嵌装备
        Transform go = (Transform)hash_param["button"];
        // The slot position comes from the button's own name; the plan id comes from the list item
        // three levels up.
        int equip_pos = int.Parse(Util.GetParamList(go.transform.name)[0]);
        int plan_id = int.Parse(Util.GetParamList(go.transform.parent.parent.parent.name)[0]);

        //检查是否已经解锁
        if (BuildingModel.GetMaxLevelByFunction(8) <= 0)
        {
            SetErrorWindow(DocmData.GetErrorDesc(10145));
            yield break;
        }

        DragonEquip equip = m_hero_plan_detail.m_plan_brief_list[plan_id - 1].m_equip_list[equip_pos - 1];
		// The view draws status 0 as equipped and 1 as empty. Here 2 shows an error, and any other
		// value does nothing.
		switch (equip.m_equip_pos.m_status) {
            case 2:
                SetErrorWindow(DocmData.GetErrorDesc(10125));
                yield break;

            case 0:
            case 1:
                List<SvrEquipment> equip_list_package = EquipmentModel.GetEquipPackageList(equip_pos);
                // With nothing in the package for this slot, a prompt is shown whose right button
                // leads to action_ok_forge.
                if (equip_list_package.Count <= 0) {
                    Hashtable prompt_hash = new Hashtable();
			        prompt_hash.Add("prompt_type", 3);
                    prompt_hash.Add("title", DocmData.GetLabel(49291));
                    prompt_hash.Add("content", DocmData.GetLabel(49292));
                    prompt_hash.Add("left_btn_lb", DocmData.GetLabel(17));
                    prompt_hash.Add("right_btn_lb", DocmData.GetLabel(49293));
			        prompt_hash.Add("right_callback", MsgHelper.Action(m_cur_plugin, "action_ok_forge"));
                    MsgManager.Broadcast(MsgHelper.Action("PromptInfo", Constant.k_action_open), prompt_hash);
                    yield break;
                }

                // The selection window receives the slot and plan, and refreshes this window
                // through the callback.
                Hashtable h_op = new Hashtable();
                h_op.Add("pos", equip_pos);
                h_op.Add("plan_id", plan_id);
                h_op.Add("callback", MsgHelper.Action(m_cur_plugin, "action_refresh"));
                MsgManager.Broadcast(MsgHelper.Action("HeroSelectEquip", "action_open"), h_op);
                break;

            default:
                break;
		}
	}

    /// <summary>
    /// Opens the shared Error window; status defaults to 0.
    /// </summary>
    private void SetErrorWindow(string content, int status=0) {
        Hashtable param = new Hashtable();//错误信息弹窗
        param.Add("status", status);
        param.Add("content", content);
        MsgManager.Broadcast(MsgHelper.Action("Error", Constant.k_action_open), param);
    }            

    private IEnumerator action_total_boost_btn(Hashtable hash_param) {
        Transform go = (Transform)hash_param["button"];
        // Here the plan id is read from the first parameter of the item name.
        int plan_id = int.Parse(Util.GetParamList(go.transform.parent.parent.name)[0]);

        // Reads a fresh plan detail rather than the cached one.
        DragonPlanDetail hero_plan_detail = CombatModeModel.GetDragonPlanDetail();
        List<BuffReward> buff_list = EquipmentModel.GetPlanBuffList(plan_id, hero_plan_detail.m_plan_brief_list[plan_id - 1].m_equip_list);

        Hashtable param = new Hashtable();
        param.Add("buff_list", buff_list);
        MsgManager.Broadcast(MsgHelper.Action("CombatModeTotalBuff", "action_open"), param);
        yield break;
    }

    private IEnumerator action_ok_forge(Hashtable hash_param) {
        Hashtable param = new Hashtable();
        param.Add("quest_guide_type", 147);//困到装备熔炼处教学
        MsgManager.Broadcast(MsgHelper.Action("QuestGuide", Constant.k_action_open), param);
        // This window closes right after the guide is broadcast.
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), null);
        yield break;
    }

	public IEnumerator action_help_btn(Hashtable hash_param) {
		Hashtable param = new Hashtable();
		param.Add("src_type", 65);
		MsgManager.Broadcast(MsgHelper.Action("HelpInfo", Constant.k_action_open), param);
		yield break;
	}

    /// <summary>
    /// Waits one frame before closing when the dragon can no longer be operated; otherwise it does
    /// nothing.
    /// </summary>
    private IEnumerator action_check_need_close(Hashtable hash_param) {
        if (DragonModel.CanOperateDragon())
        {
            yield break;
        }
        else
        {
            yield return new WaitForEndOfFrame();
            MsgManager.Broadcast(MsgHelper.Action("CombatMode", Constant.k_action_close), null);
        }
    }
}
