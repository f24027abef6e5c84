/*
 * Drives the forge equipment pack window: it lists pack equipment, shows the details of one piece,
 * and runs crystal, slot, resolve and filter actions on it. Each action_ coroutine runs when a
 * message is broadcast through MsgManager to a plugin and action name. Most actions add values to
 * the incoming Hashtable with AddParam and then call RenderView. Fields carry state from one
 * action to the next: m_svr_equip is set by the details page and read by the crystal, slot and
 * resolve actions, m_crystal_plan_id runs from the plan item to action_use_crystal_plan, and
 * m_slot_index runs from the move check to its callback. Server actions wait on
 * NetProtocol.SyncRequest, stop on a nonzero error code, and otherwise broadcast a refresh.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// m_page_status decides where closing and the details back button lead: 0 hands control back to
/// the Forge window or the list, and 1 closes the window.
/// </summary>
public class ForgePackCtl : WindowBaseCtl
{
    //页面开启状态
    //0:点击打造背包按钮打开
    //1:在选择合成材料时打开
    private int m_page_status = 0;

    //回调函数名
    private string m_callback;

    //当前选中的晶体计划
    private int m_crystal_plan_id;

    //当前选择的装备位置
    private int m_cur_equip_pos = 0;

    //装备背包装备网格限制
    private int m_equip_gride_limit;

    //装备背包扩充网格消耗
    private int m_equip_gride_cost;

    //当前选中的插槽
    private int m_slot_index;

    //当前选择的套装ID
    private int m_suit_id = -1;

    //服务器装备简要信息列表
    private List<SvrEquipment> m_svr_equip_list = new List<SvrEquipment>();

    //当前选中的装备
    private long m_cur_select_svr_equip_id = -1;

    //正在查看的装备
    private SvrEquipment m_svr_equip = new SvrEquipment();

    //选项配置上次的状态保存
    private List<FilterItem> m_fc_list = new List<FilterItem>();

    private IEnumerator action_init(Hashtable hash_param)
    {
        // Only the base initialisation runs here; the window needs no setup of its own until it is
        // opened.
        yield return StartCoroutine(base.action_init(hash_param));
        yield break;
    }

    /// <summary>
    /// Every open resets the page status and the list selection. In status 1 it reads the given
    /// equipment's suit, and otherwise it may rebuild the filter list. A missing "status" key
    /// counts as 0.
    /// </summary>
    public override IEnumerator action_open(Hashtable hash_param)
    {
        yield return StartCoroutine(base.action_open(hash_param));

        m_page_status = 0;
        m_cur_select_svr_equip_id = -1;

        if (hash_param.ContainsKey("status"))
        {
            m_page_status = (int)hash_param["status"];
        }

        if (m_page_status == 1)
        {
            // Status 1 needs an "svr_equip" entry in hash_param, because m_id is read from it
            // straight away to look up the suit id.
            SvrEquipment svr_equip = (SvrEquipment)hash_param["svr_equip"];
            AddParam(hash_param, "svr_equip", svr_equip);
            m_suit_id = EquipmentModel.GetGameEquipSuitIdByEquipId(svr_equip.m_id);
        }
        else
        {
            // The saved filter items are rebuilt only when the model flags a reset or none are
            // held yet. Otherwise the filter choices from the last visit carry over into this
            // open.
            if (EquipmentModel.need_reset_equip_pack_filter || m_fc_list.Count == 0)
            {
                m_fc_list = BuffInfoModel.GetAllFilterItemList();
                EquipmentModel.need_reset_equip_pack_filter = false;
            }
        }

        // The callback is cleared first so that one opener's callback can't fire when a later
        // opener gave none.
        m_callback = null;
        if (hash_param.ContainsKey("callback"))
        {
            m_callback = (string)hash_param["callback"];
        }

        // The view receives the page status so it can lay itself out for the pack button case or
        // the material choice case.
        AddParam(hash_param, "page_status", m_page_status);
        RenderView(hash_param);
        yield break;
    }

    public override IEnumerator action_close(Hashtable hash_param)
    {
        yield return StartCoroutine(base.action_close(hash_param));

        // The opener's callback message is broadcast once with an empty table and then forgotten,
        // so a second close does not repeat it.
        if (!String.IsNullOrEmpty(m_callback))
        {
            MsgManager.Broadcast(m_callback, new Hashtable());
        }
        m_callback = null;

        // Only an open from the pack button (status 0) sends the still-active Forge window back to
        // its main page.
        if (m_page_status == 0 && WindowManager.GetActive("Forge"))
        {
            MsgManager.Broadcast(MsgHelper.Action("Forge", "action_forge_main_page"), new Hashtable());
        }
        RenderView(hash_param);
        yield break;
    }

    /// <summary>
    /// Many actions below broadcast this first. It only re-renders with whatever parameters came
    /// in.
    /// </summary>
    private IEnumerator action_list_expand_bottom_btn(Hashtable hash_param)
    {
        RenderView(hash_param);
        yield break;
    }

    private IEnumerator action_list_collapse_bottom_btn(Hashtable hash_param)
    {
        // Collapsing is refused while the viewed equipment can't be operated on or the crystal
        // preset popup is showing. Otherwise it renders with re_pos set to true.
        if (DragonModel.EquipmentCanOperate(m_svr_equip.m_svr_equip_id) == false)
        {
            yield break;
        }

        if (MsgUtil.HasCrystalPresetBuffPop())
        {
            yield break;
        }

        AddParam(hash_param, "re_pos", true);
        RenderView(hash_param);
        yield break;
    }

    public IEnumerator action_crystal_plan_btn(Hashtable hash_param)
    {
        // If the crystal preset popup is already up, the bottom buttons are expanded again and no
        // second list is opened.
        if (MsgUtil.HasCrystalPresetBuffPop())
        {
            MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_list_expand_bottom_btn"), hash_param);
            yield break;
        }

        Hashtable param = new Hashtable();
        param.Add("svr_equipment", m_svr_equip);
        // The preset list window gets the equipment that is being viewed now, taken from
        // m_svr_equip.
        MsgManager.Broadcast(MsgHelper.Action("CrystalPresetList", "action_open"), param);

        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_list_expand_bottom_btn"), param);
        yield break;
    }

    /// <summary>
    /// Checks in order whether the chosen crystal plan can be applied, and stops at the first check
    /// that needs the player. An unset plan asks to buy with gems or shows an error. An expired
    /// plan or too few crystals shows an error. A removal gem cost asks to buy. Crystals already
    /// inlaid ask for the common confirmation. The buy and confirm windows lead to
    /// action_use_crystal_plan.
    /// </summary>
    public IEnumerator action__d_plan_list_item(Hashtable hash_param)
    {
        if (MsgUtil.HasCrystalPresetBuffPop())
        {
            MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_list_expand_bottom_btn"), hash_param);
            yield break;
        }

        Transform button = (Transform)hash_param["button"];
        List<string> param_list = Util.GetParamList(button.name);

        // The plan id comes from the first parameter in the button's name. It is kept in the field
        // because the confirm windows call action_use_crystal_plan later without passing it.
        m_crystal_plan_id = int.Parse(param_list[0]);
        if (EquipmentModel.CrystalPlanHasSet(m_crystal_plan_id, m_svr_equip) == false)
        {
            int gem_cost = EquipmentModel.GetRemoveCrystalGemCost(m_crystal_plan_id, m_svr_equip);
            // An unset plan with a positive removal cost is shown as a gem purchase using error
            // text 10309. With no cost it becomes a plain "plan not set" confirmation.
            if (gem_cost > 0)
            {
                MsgUtil.OpenGreenBuyPromInfo(MsgHelper.Action(m_cur_plugin, "action_use_crystal_plan"), DocmData.GetLabel(49508), DocmData.GetErrorDesc(10309), gem_cost, DocmData.GetLabel(49510), DocmData.GetLabel(49511));
                yield break;
            }
            else
            {
                //没有晶体计划，无法替换
                MsgUtil.OpenErrWindow(ERR_CODE.CRYSTAL_PLAN_NOT_SET, MsgHelper.Action(m_cur_plugin, "action_use_crystal_plan"), string.Empty, string.Empty, DocmData.GetLabel(49529), "btn_red_90", "btn_common_90");
                yield break;
            }
        }

        if (EquipmentModel.CrystalPlanIsInValid(m_crystal_plan_id, m_svr_equip) == true)
        {
            //晶体计划过期了
            MsgUtil.OpenErrorWindow(ERR_CODE.CRYSTAL_PLAN_INVALID);
            yield break;
        }

        if (EquipmentModel.CrystalIsMeet(m_crystal_plan_id, m_svr_equip) == false)
        {
            //背包没有足够晶体
            MsgUtil.OpenErrorWindow(ERR_CODE.CRYSTALNUM_NOT_MEET);
            yield break;
        }

        int remove_gem_cost = EquipmentModel.GetRemoveCrystalGemCost(m_crystal_plan_id, m_svr_equip);
        // Crystals that the plan would remove must be paid for in gems first. The confirmation
        // leads to the same use action.
        if (remove_gem_cost > 0)
        {
            //购买所移除的晶体
            MsgUtil.OpenGreenBuyPromInfo(MsgHelper.Action(m_cur_plugin, "action_use_crystal_plan"), DocmData.GetLabel(49508), DocmData.GetErrorDesc(10303), remove_gem_cost, DocmData.GetLabel(49510), DocmData.GetLabel(49511));
            yield break;
        }

        // With crystals already inlaid, the common confirmation opens here directly, and the
        // special check in the callback is skipped.
        if (EquipmentModel.EquipmentHasInlayCrystal(m_svr_equip) == true)
        {
            MsgUtil.OpenErrWindow(ERR_CODE.CRYSTAL_PLAN_COMMON_CONFIRM, MsgHelper.Action(m_cur_plugin, "action_use_crystal_plan"), string.Empty, string.Empty, DocmData.GetLabel(49529), "btn_red_90", "btn_common_90");
            yield break;
        }

        // This point is reached only when no cost, error or inlaid crystal stopped the checks
        // earlier.
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action__d_plan_list_item_callback"), new Hashtable());
        yield break;
    }

    public IEnumerator action__d_plan_list_item_callback(Hashtable hash_param)
    {
        //是否可以提示替换以获得特殊词条缺失提示
        bool is_special = EquipmentModel.IsSpecialComform(m_crystal_plan_id, m_svr_equip);
        // The special confirmation is chosen when the model reports that applying the plan calls
        // for the special-entry warning. Any other case gets the common one.
        ERR_CODE err_code;
        if (is_special == true)
        {
            err_code = ERR_CODE.CRSYAL_PLAN_SPECIAL_CONFIRM;
        }
        else
        {
            err_code = ERR_CODE.CRYSTAL_PLAN_COMMON_CONFIRM;
        }

        MsgUtil.OpenErrWindow(err_code, MsgHelper.Action(m_cur_plugin, "action_use_crystal_plan"), string.Empty, string.Empty, DocmData.GetLabel(49529), "btn_red_90", "btn_common_90");
        yield break;
    }

    public IEnumerator action_use_crystal_plan(Hashtable hash_param)
    {
        // The gem cost is worked out again when the request is sent, so the server gets the cost
        // that holds now, not the one that was shown.
        int gem_cost = EquipmentModel.GetRemoveCrystalGemCost(m_crystal_plan_id, m_svr_equip);
        MdNetParam net_param = EquipmentModel.RequestCrystalPresetImplement(m_crystal_plan_id, m_svr_equip.m_svr_equip_id, gem_cost);
        yield return StartCoroutine(NetProtocol.SyncRequest(net_param));

        int err = NetProtocol.GetErrCode(net_param, true);
        if (err != 0)
        {
            yield break;
        }

        // After a successful request the plan id goes back to 0, the bottom buttons are expanded,
        // and the details are reloaded from the model so the new crystals show.
        m_crystal_plan_id = 0;
        TipModel.AddTips((TipDetail)null);

        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_list_expand_bottom_btn"), hash_param);
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_refresh_forge_equip_details"), new Hashtable());

        yield break;
    }

    public IEnumerator action_forge_pack_page(Hashtable hash_param)
    {
        // A missing "cur_equip_pos" opens the all tab (0). A missing "re_pos" counts as true. The
        // back button passes false so the list keeps its position.
        m_cur_equip_pos = 0;
        if (hash_param.ContainsKey("cur_equip_pos"))
        {
            m_cur_equip_pos = (int)hash_param["cur_equip_pos"];
        }

        bool re_pos = true;
        if (hash_param.ContainsKey("re_pos"))
        {
            re_pos = (bool)hash_param["re_pos"];
        }

        // The list for the position is fetched first and then narrowed by the saved filter items.
        // Grid limit and expansion cost are fetched for the unlock controls.
        m_svr_equip_list = EquipmentModel.GetEquipPackageList(m_cur_equip_pos);
        m_svr_equip_list = EquipmentModel.FilterSvrEquipBriefList(m_svr_equip_list, m_fc_list);

        m_equip_gride_limit = EquipmentModel.GetPlayerGridLimit();
        m_equip_gride_cost = EquipmentModel.GetPlayerCostGrid();

        AddParam(hash_param, "is_filter_on", IsFilterOn());
        AddParam(hash_param, "svr_equip_list", m_svr_equip_list);
        AddParam(hash_param, "cur_equip_pos", m_cur_equip_pos);
        AddParam(hash_param, "equip_gride_limit", m_equip_gride_limit);
        AddParam(hash_param, "equip_gride_cost", m_equip_gride_cost);
        AddParam(hash_param, "cur_select_svr_equip_id", m_cur_select_svr_equip_id);
        AddParam(hash_param, "re_pos", re_pos);
        RenderView(hash_param);
        yield break;
    }

    public IEnumerator action_forge_pack_back_btn(Hashtable hash_param)
    {
        // The bottom buttons are expanded, then the window is closed through its own action_close,
        // which fires any stored callback.
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_list_expand_bottom_btn"), hash_param);
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());

        RenderView(hash_param);
        yield break;
    }

    public IEnumerator action_all_tab_btn(Hashtable hash_param)
    {
        // The tab handlers differ only in the position they pass: all 0, head 1, chest 2, leg 3,
        // widget 4, weapon 5. Each one applies the current filter items the same way the pack page
        // does.
        m_cur_equip_pos = 0;
        m_svr_equip_list = EquipmentModel.GetEquipPackageList(m_cur_equip_pos);
        m_svr_equip_list = EquipmentModel.FilterSvrEquipBriefList(m_svr_equip_list, m_fc_list);
        AddParam(hash_param, "svr_equip_list", m_svr_equip_list);
        AddParam(hash_param, "cur_equip_pos", m_cur_equip_pos);

        RenderView(hash_param);
        yield break;
    }

    public IEnumerator action_head_tab_btn(Hashtable hash_param)
    {
        m_cur_equip_pos = 1;
        m_svr_equip_list = EquipmentModel.GetEquipPackageList(m_cur_equip_pos);
        m_svr_equip_list = EquipmentModel.FilterSvrEquipBriefList(m_svr_equip_list, m_fc_list);
        AddParam(hash_param, "svr_equip_list", m_svr_equip_list);
        AddParam(hash_param, "cur_equip_pos", m_cur_equip_pos);

        RenderView(hash_param);
        yield break;
    }

    public IEnumerator action_chest_tab_btn(Hashtable hash_param)
    {
        m_cur_equip_pos = 2;
        m_svr_equip_list = EquipmentModel.GetEquipPackageList(m_cur_equip_pos);
        m_svr_equip_list = EquipmentModel.FilterSvrEquipBriefList(m_svr_equip_list, m_fc_list);
        AddParam(hash_param, "svr_equip_list", m_svr_equip_list);
        AddParam(hash_param, "cur_equip_pos", m_cur_equip_pos);

        RenderView(hash_param);
        yield break;
    }

    public IEnumerator action_leg_tab_btn(Hashtable hash_param)
    {
        m_cur_equip_pos = 3;
        m_svr_equip_list = EquipmentModel.GetEquipPackageList(m_cur_equip_pos);
        m_svr_equip_list = EquipmentModel.FilterSvrEquipBriefList(m_svr_equip_list, m_fc_list);
        AddParam(hash_param, "svr_equip_list", m_svr_equip_list);
        AddParam(hash_param, "cur_equip_pos", m_cur_equip_pos);

        RenderView(hash_param);
        yield break;
    }

    public IEnumerator action_weapon_tab_btn(Hashtable hash_param)
    {
        m_cur_equip_pos = 5;
        m_svr_equip_list = EquipmentModel.GetEquipPackageList(m_cur_equip_pos);
        m_svr_equip_list = EquipmentModel.FilterSvrEquipBriefList(m_svr_equip_list, m_fc_list);
        AddParam(hash_param, "svr_equip_list", m_svr_equip_list);
        AddParam(hash_param, "cur_equip_pos", m_cur_equip_pos);

        RenderView(hash_param);
        yield break;
    }

    public IEnumerator action_widget_tab_btn(Hashtable hash_param)
    {
        m_cur_equip_pos = 4;
        m_svr_equip_list = EquipmentModel.GetEquipPackageList(m_cur_equip_pos);
        m_svr_equip_list = EquipmentModel.FilterSvrEquipBriefList(m_svr_equip_list, m_fc_list);
        AddParam(hash_param, "svr_equip_list", m_svr_equip_list);
        AddParam(hash_param, "cur_equip_pos", m_cur_equip_pos);

        RenderView(hash_param);
        yield break;
    }

    public IEnumerator action__d_equip_pack_item(Hashtable hash_param)
    {
        // The equipment instance id comes from the first parameter of the button name. A
        // non-numeric id, a negative id, or a model result whose id is -1 each stop here without
        // changing the selection.
        Transform tran = (Transform)hash_param["button"];
        List<string> param_list = Util.GetParamList(tran.name);

        //参数异常判断
        long svr_equip_id = 0;
        if (!long.TryParse(param_list[0], out svr_equip_id))
        {
            Debug.LogError("param error");
            yield break;
        }

        //装备实例Id异常判断
        if (svr_equip_id < 0)
        {
            Debug.Log("svr equip id is invalid, svr_equip_id=" + svr_equip_id);
            yield break;
        }

        //实例id异常判断
        SvrEquipment svr_equip = EquipmentModel.GetSvrEquipment(svr_equip_id);
        if (svr_equip.m_svr_equip_id == -1)
        {
            Debug.LogError("the svr_equip_id is invalid, svr_equip_id=" + svr_equip_id);
            yield break;
        }

        // The selection is stored and rendered first. The details page is broadcast only after the
        // frame has ended, and it goes to the "ForgePack" plugin by name.
        m_cur_select_svr_equip_id = svr_equip_id;
        AddParam(hash_param, "cur_select_svr_equip_id", m_cur_select_svr_equip_id);
        RenderView(hash_param);

        yield return new WaitForEndOfFrame();

        Hashtable param = new Hashtable();
        param.Add("svr_equip", svr_equip);
        MsgManager.Broadcast(MsgHelper.Action("ForgePack", "action_forge_equip_details_page"), param);
    }

    private IEnumerator action_use_item_unlock_btn(Hashtable map)
    {
        // Adds one grid slot. The second argument is true here, for the item path, and false in
        // the gem path below. On success the pack page reopens on the same tab so the new limit
        // shows.
        MdNetParam net_param = EquipmentModel.RequestAddRquipGrid(1, true);
        yield return StartCoroutine(NetProtocol.SyncRequest(net_param));

        int err = NetProtocol.GetErrCode(net_param, true);
        if (err != 0)
        {
            yield break;
        }

        Hashtable param = new Hashtable();
        param.Add("cur_equip_pos", m_cur_equip_pos);
        MsgManager.Broadcast(MsgHelper.Action("ForgePack", "action_forge_pack_page"), param);

        yield break;
    }

    private IEnumerator action_use_gem_unlock_btn(Hashtable map)
    {
        // The gem unlock button only forwards to its callback, which sends the request.
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_use_gem_unlock_btn_callback"), new Hashtable());
        yield break;
    }

    private IEnumerator action_use_gem_unlock_btn_callback(Hashtable map)
    {
        MdNetParam net_param = EquipmentModel.RequestAddRquipGrid(1, false);
        yield return StartCoroutine(NetProtocol.SyncRequest(net_param));

        int err = NetProtocol.GetErrCode(net_param, true);
        if (err != 0)
        {
            yield break;
        }

        Hashtable param = new Hashtable();
        param.Add("cur_equip_pos", m_cur_equip_pos);
        MsgManager.Broadcast(MsgHelper.Action("ForgePack", "action_forge_pack_page"), param);

        yield break;
    }

    public IEnumerator action_forge_equip_details_page(Hashtable hash_param)
    {
        // The equipment from the message becomes m_svr_equip, which every later detail action
        // works on. If the model rejects its id, or the id is -1, the view falls back through the
        // back button action instead of rendering.
        m_svr_equip = (SvrEquipment)hash_param["svr_equip"];
        if (EquipmentModel.CheckSvrEquipValid(m_svr_equip.m_svr_equip_id) == false)
        {
            Debug.LogError("the svr_equip id invalid, id = " + m_svr_equip.m_svr_equip_id);
            MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_forge_equip_details_back_btn"), new Hashtable());
            yield break;
        }

        if (m_svr_equip.m_svr_equip_id == -1)
        {
            Debug.LogError("the svr_equip is invalid");
            MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_forge_equip_details_back_btn"), new Hashtable());
            yield break;
        }

        AddParam(hash_param, "svr_equip", m_svr_equip);
        RenderView(hash_param);
        yield break;
    }

    public IEnumerator action_forge_equip_details_back_btn(Hashtable hash_param)
    {
        // In status 0 this goes back to the list on the same tab with re_pos false, so the list
        // keeps its position. In status 1 the window closes. In both cases the bottom buttons are
        // expanded and the view re-renders.
        if (m_page_status == 0)
        {
            Hashtable param = new Hashtable();
            param.Add("cur_equip_pos", m_cur_equip_pos);
            param.Add("re_pos", false);
            MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_forge_pack_page"), param);
        }
        else if (m_page_status == 1)
        {
            MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());
        }

        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_list_expand_bottom_btn"), hash_param);
        RenderView(hash_param);
        yield break;
    }

    public IEnumerator action_refresh_forge_equip_details(Hashtable hash_param)
    {
        // The equipment is fetched again from the model by its id, so changes made elsewhere
        // (crystals, unlocked slots) show in the details. Other windows are handed this action as
        // their callback.
        Hashtable param = new Hashtable();
        param.Add("svr_equip", EquipmentModel.GetSvrEquipment(m_svr_equip.m_svr_equip_id));
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_forge_equip_details_page"), param);

        yield break;
    }

    public IEnumerator action_inlay_crystal_btn(Hashtable hash_param)
    {
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_list_expand_bottom_btn"), hash_param);

        Transform button = (Transform)hash_param["button"];
        // The slot index comes from the name of the button's grandparent, not the button itself. A
        // name that isn't numeric stops here.
        List<string> param_list = Util.GetParamList(button.parent.parent.name);

        int slot_pos = 0;
        if (!int.TryParse(param_list[0], out slot_pos))
        {
            Debug.LogError("param error");
            yield break;
        }

        Hashtable param = new Hashtable();
        // The inlay selection window gets the slot, the equipment and a callback that reloads
        // these details after a change.
        param.Add("slot_pos", slot_pos);
        param.Add("svr_equip", m_svr_equip);
        param.Add("callback", MsgHelper.Action(m_cur_plugin, "action_refresh_forge_equip_details"));
        MsgManager.Broadcast(MsgHelper.Action("ForgeHeroInlaySelectCrystal", "action_open"), param);

        RenderView(hash_param);
        yield break;
    }

    public IEnumerator action_move_crystal_btn(Hashtable hash_param)
    {
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_list_expand_bottom_btn"), hash_param);

        Transform button = (Transform)hash_param["button"];
        List<string> param_list = Util.GetParamList(button.parent.parent.name);

        // The slot index is stored in the field because the move callback reads it and not the
        // message. With a non-numeric name the field keeps the value 0 set here and nothing opens.
        m_slot_index = 0;
        if (!int.TryParse(param_list[0], out m_slot_index))
        {
            Debug.LogError("param error");
            yield break;
        }

        bool has_specific = false;
        Matter crystal = m_svr_equip.m_crystal_list[m_slot_index];

        // Moving is checked further only when the crystal in this slot has an ebb entry with id
        // 265.
        for (int j = 0; j < crystal.m_ebb_list.Count; ++j)
        {
            if (crystal.m_ebb_list[j].m_id == 265)
            {
                has_specific = true;
                break;
            }
        }

        bool has_same_ebb = false;

        if (has_specific)
        {
            List<int> ebb_list = new List<int>();

            // The other slots are scanned, skipping this slot and empty ones (m_id -1), to see
            // whether two of them share an m_type. For example, if the other slots hold types 7, 4
            // and 7, the second 7 sets has_same_ebb and the scan stops.
            for (int i = 0; i < m_svr_equip.m_crystal_list.Count; ++i)
            {
                if (i == m_slot_index)
                {
                    continue;
                }

                Matter temp = m_svr_equip.m_crystal_list[i];

                if (temp.m_id == -1)
                {
                    continue;
                }


                if (!ebb_list.Contains(temp.m_type))
                {
                    ebb_list.Add(temp.m_type);
                }
                else
                {
                    has_same_ebb = true;
                    break;
                }
            }
        }

        // A shared type shows error text 10259 in a one-button error window. Otherwise the removal
        // window opens through the callback.
        if (!has_same_ebb)
        {
            MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_move_crystal_btn_callback"), new Hashtable());
        }
        else
        {
            Hashtable param = new Hashtable();
            param.Add("button_num", 1);
            param.Add("content", DocmData.GetErrorDesc(10259));
            MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), param);
        }

        yield break;
    }

    public IEnumerator action_move_crystal_btn_callback(Hashtable hash_param)
    {
        Hashtable param = new Hashtable();
        // Passes the slot index stored by action_move_crystal_btn. That makes this callback depend
        // on the check having run first.
        param.Add("slot_index", m_slot_index);
        param.Add("svr_equip", m_svr_equip);
        param.Add("callback", MsgHelper.Action(m_cur_plugin, "action_refresh_forge_equip_details"));
        MsgManager.Broadcast(MsgHelper.Action("ForgeRemoveCrystal", "action_open"), param);

        yield break;
    }

    public IEnumerator action_icon(Hashtable hash_param)
    {
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_list_expand_bottom_btn"), hash_param);

        Transform button = (Transform)hash_param["button"];
        // As in the inlay button, the slot comes from the grandparent's name. The crystal in that
        // slot is shown in the matter details window.
        List<string> param_list = Util.GetParamList(button.parent.parent.name);

        int slot_pos = 0;
        if (!int.TryParse(param_list[0], out slot_pos))
        {
            Debug.LogError("param error");
            yield break;
        }

        Matter crystal = m_svr_equip.m_crystal_list[slot_pos];

        Hashtable param = new Hashtable();
        param.Add("matter", crystal);
        MsgManager.Broadcast(MsgHelper.Action("ForgeMatterDetails", "action_open"), param);
        yield break;
    }

    public IEnumerator action_unlock_slot_btn(Hashtable hash_param)
    {
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_list_expand_bottom_btn"), hash_param);

        // The research that unlocks the special slot is looked up by the equipment's position and
        // category. Node status 0 opens a confirm prompt (type 3) leading to
        // action_ok_unlock_slot. Any other status shows error text 10266.
        int tech_id = EquipmentModel.GetSpecialSlotResearchIdByPos(m_svr_equip.m_ge.m_pos, m_svr_equip.m_ge.m_category);
        Hashtable param = new Hashtable();

        if (ResearchModel.GetResearchBrief(tech_id).m_node_status == 0)
        {
            param.Add("prompt_type", 3);
            param.Add("title", DocmData.GetLabel(49218));
            param.Add("content", DocmData.GetLabel(49219));
            param.Add("right_btn_lb", DocmData.GetLabel(49220));
            param.Add("right_callback", MsgHelper.Action(m_cur_plugin, "action_ok_unlock_slot"));
            MsgManager.Broadcast(MsgHelper.Action("PromptInfo", "action_open"), param);
        }
        else
        {
            param.Add("content", DocmData.GetErrorDesc(10266));
            param.Add("title", DocmData.GetLabel(49218));
            MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), param);
        }

        RenderView(hash_param);
        yield break;
    }

    public IEnumerator action_ok_unlock_slot(Hashtable hash_param)
    {
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_list_expand_bottom_btn"), hash_param);

        // A maximum level of 0 or less for the lab storage building shows error text 10186, and
        // the research window is not opened.
        if (BuildingModel.GetMaxLevelByFunction((int)BUILDING_FUNCTION.LAB_STORAGE) <= 0)
        {
            Hashtable hp = new Hashtable();
            hp.Add("status", 0);
            hp.Add("content", DocmData.GetErrorDesc(10186));
            MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), hp);
            yield break;
        }

        int tech_id = EquipmentModel.GetSpecialSlotResearchIdByPos(m_svr_equip.m_ge.m_pos, m_svr_equip.m_ge.m_category);
        // The research window opens with page status 2 on the slot's research, and its callback
        // reloads these details.
        int page_status = 2;
        Hashtable param = new Hashtable();
        param.Add("page_status", page_status);
        param.Add("tech_id", tech_id);
        param.Add("callback", MsgHelper.Action(m_cur_plugin, "action_refresh_forge_equip_details"));
        MsgManager.Broadcast(MsgHelper.Action("Research", "action_open"), param);

        yield break;
    }

    public IEnumerator action_get_crystal_btn(Hashtable hash_param)
    {
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_list_expand_bottom_btn"), hash_param);

        Hashtable param = new Hashtable();
        // Opens the Get window with chest type 3.
        param.Add("chest_type", 3);
        MsgManager.Broadcast(MsgHelper.Action("Get", "action_open"), param);
        yield break;
    }

    public IEnumerator action_resolve_equip_btn(Hashtable hash_param)
    {
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_list_expand_bottom_btn"), hash_param);

        Hashtable ht = new Hashtable();

        Requirement req = new Requirement();

        // The resolve requirement is read by level, at index level minus one. It is used only when
        // the list has at least as many entries as the level. For example, level 3 with five
        // entries uses the entry at index 2. A requirement with a negative id is ignored, and then
        // need_item is not sent.
        if (m_svr_equip.m_ge.m_resolve_require_list.Count >= m_svr_equip.m_level)
        {
            req = m_svr_equip.m_ge.m_resolve_require_list[m_svr_equip.m_level - 1];
            if (req.m_id >= 0)
            {
                ht.Add("require", req);
                ht.Add("need_item", true);
            }
        }

        // The equipment is always passed to the resolve popup, whether or not a requirement was
        // found.
        ht.Add("svr_equip", m_svr_equip);

        MsgManager.Broadcast(MsgHelper.Action("EquipResolvePop", "action_open"), ht);

        yield break;
    }

    /// <summary>
    /// 分解装备
    /// </summary>
    public IEnumerator action_ok_resolve_equip(Hashtable hash_param)
    {
        MdNetParam mdnp;
        // Category 0 equipment sends true as the second request argument and every other category
        // sends false. Both use RESOLVE as the item source.
        if (m_svr_equip.m_ge.m_category == 0)
        {
            mdnp = EquipmentModel.RequestDestoryEquip(m_svr_equip.m_svr_equip_id, true, false,(int)Item.ITEMFROM.RESOLVE);
        }
        else
        {
            mdnp = EquipmentModel.RequestDestoryEquip(m_svr_equip.m_svr_equip_id, false, false,(int)Item.ITEMFROM.RESOLVE);
        }

        yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));

        int err_code = NetProtocol.GetErrCode(mdnp, true);
        if (err_code != 0)
        {
            yield break;
        }
        // After a successful resolve, the back button action returns to the list in status 0 or
        // closes the window in status 1.
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_forge_equip_details_back_btn"), new Hashtable());

        yield break;
    }

    public IEnumerator action_advice_to_forge_btn(Hashtable hash_param)
    {
        // Closes this window before opening the scrolls store.
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());
        MsgManager.Broadcast(MsgHelper.Action("ForgeScrollsStore", "action_open"), new Hashtable());
        yield break;
    }

    public IEnumerator action_filter_btn(Hashtable hash_param)
    {
        Hashtable param = new Hashtable();
        // The filter window gets the saved filter items and returns its choice through
        // action_refresh_page.
        param.Add("fi_list", m_fc_list);
        param.Add("call_back_action", MsgHelper.Action(m_cur_plugin, "action_refresh_page"));
        MsgManager.Broadcast(MsgHelper.Action("ForgeFilter", "action_open"), param);

        yield break;
    }

    public IEnumerator action_help_info_btn(Hashtable hash_param)
    {
        Hashtable ht = new Hashtable();
        // Opens help for the forge equipment topic.
        ht.Add("src_type", (int)HELP_DOC.FORGE_EQUIP);
        MsgManager.Broadcast(MsgHelper.Action("HelpInfo", "action_open"), ht);
        yield break;
    }

    //当前配置列表是否开启了筛选
    private bool IsFilterOn()
    {
        // The filter counts as on only when some items are selected but not all. With three items,
        // one selected gives true, while all three or none gives false. An empty list gives false.
        if (m_fc_list.Count == 0)
        {
            return false;
        }

        bool is_filter_on = false;
        bool is_select_all = true;

        for (int i = 0; i < m_fc_list.Count; ++i)
        {
            is_filter_on = is_filter_on || m_fc_list[i].m_selected;
            is_select_all = is_select_all && m_fc_list[i].m_selected;
        }

        if (is_select_all == true)
        {
            return false;
        }

        return is_filter_on;
    }

    public IEnumerator action_refresh_page(Hashtable hash_param)
    {
        // New filter items are copied into the existing list with Clear and AddRange rather than
        // replacing the reference. The list is then rebuilt for the current tab.
        if (hash_param.ContainsKey("fi_list"))
        {
            m_fc_list.Clear();
            m_fc_list.AddRange((List<FilterItem>)hash_param["fi_list"]);
        }

        m_svr_equip_list = EquipmentModel.GetEquipPackageList(m_cur_equip_pos);
        m_svr_equip_list = EquipmentModel.FilterSvrEquipBriefList(m_svr_equip_list, m_fc_list);

        AddParam(hash_param, "is_filter_on", IsFilterOn());
        AddParam(hash_param, "svr_equip_list", m_svr_equip_list);
        AddParam(hash_param, "cur_equip_pos", m_cur_equip_pos);
        RenderView(hash_param);
        yield break;
    }

    public IEnumerator action_set_desc(Hashtable hash_param)
    {
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_list_expand_bottom_btn"), hash_param);

        // The suit id is read again from the viewed equipment, and -1 means it has no suit, so no
        // popup opens.
        m_suit_id = EquipmentModel.GetGameEquipSuitIdByEquipId(m_svr_equip.m_id);
        if (m_suit_id != -1)
        {
            Hashtable ht = new Hashtable();
            ht.Add("suit_id", m_suit_id);
            MsgManager.Broadcast(MsgHelper.Action("SuitDetailPop", "action_open"), ht);
        }

        yield break;
    }
}
