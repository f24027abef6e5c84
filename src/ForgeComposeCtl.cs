/*
 * Runs the forge window where the player merges owned materials into their upgrade: opening and
 * closing, switching between the crystal, material, soul and fragment tabs, picking an item, and
 * sending the compose request. Every action receives a Hashtable, updates the private selection
 * state (selected matter, its upgrade target, current type, owned list), copies that state into
 * the table with AddParam and calls RenderView. Other windows, and this window's own actions, are
 * reached by broadcasting MsgHelper.Action(plugin, action) messages through MsgManager. A
 * selection is treated as empty when its m_id is -1. Compose runs in order: a compose entry point
 * sets m_is_compose_all, may open a confirmation or crystal popup whose callback is
 * action_ok_compose, and action_ok_compose sends the request and then broadcasts action_refresh.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// m_cur_plugin, AddParam and RenderView are not declared here, so they come from WindowBaseCtl;
/// m_cur_plugin is used to route messages back to this window's own actions.
/// </summary>
public class ForgeComposeCtl : WindowBaseCtl
{
    /// <summary>
    /// Holds a MATTER_TYPE value cast to int and decides which list query fills m_own_mat_list.
    /// </summary>
    private int m_cur_matter_type = 0;              // 界面材料当前类型标志
    /// <summary>
    /// Passed to GetSoulMatterListByPos and sent to the view as soul_pos_type; only ever set to 0
    /// in this class.
    /// </summary>
    private int m_soul_pos_type = 0;                // 界面当前魂玉等级状态
    /// <summary>
    /// Passed to GetPartsMatterListByBuff and sent to the view as parts_buff_type; only ever set to
    /// 0 in this class.
    /// </summary>
    private int m_parts_buff_type = 0;              // 界面当前部件buff状态
    /// <summary>
    /// Set by each compose entry point and read by action_ok_compose, so it has to be set before
    /// that action runs.
    /// </summary>
    private bool m_is_compose_all = false;          // 是否全部合成
    /// <summary>
    /// Message name broadcast on close; it is cleared right after so a later close does not fire it
    /// again.
    /// </summary>
    private string m_callback = string.Empty;       // 关闭回调

    private Matter m_cur_selected_matter = new Matter();     // 当前选中材料
    private Matter m_cur_target_matter = new Matter();       // 当前目标材料
    private List<Matter> m_own_mat_list = new List<Matter>();// 拥有的材料列表

    public ForgeComposeCtl()
    {
    }

    /// <summary>
    /// Adds nothing to the base initialisation.
    /// </summary>
    IEnumerator action_init(Hashtable hash_param)
    {
        yield return StartCoroutine(base.action_init(hash_param));

    }

    public override IEnumerator action_open(Hashtable hash_param)
    {
        yield return StartCoroutine(base.action_open(hash_param));

        // A missing key leaves the callback empty, which skips the close broadcast.
        m_callback = hash_param.ContainsKey("callback") ?
            (string)hash_param["callback"] : string.Empty;
        if (hash_param.ContainsKey("cur_selected_matter"))
        {
            Matter mat = (Matter)hash_param["cur_selected_matter"];
            // The upgrade target is found in the same matter type by the selected item's
            // m_upgrade_id; both go into the table for rendering, but the private state fields are
            // not changed here.
            Matter target_mat = MatterModel.GetMatterById(mat.m_matter_type, mat.m_upgrade_id);
            AddParam(hash_param, "cur_selected_matter", mat);
            AddParam(hash_param, "cur_target_matter", target_mat);
        }

        RenderView(hash_param);
    }

    public override IEnumerator action_close(Hashtable hash_param)
    {
        yield return StartCoroutine(base.action_close(hash_param));
        // Tells the main Forge window to show its main page again, but only when that window is
        // still active.
        if (WindowManager.GetActive("Forge"))
        {
            MsgManager.Broadcast(MsgHelper.Action("Forge", "action_forge_main_page"), 
                new Hashtable());
        }

        if (!string.IsNullOrEmpty(m_callback))
        {
            MsgManager.Broadcast(m_callback, new Hashtable());
        }
        m_callback = string.Empty;
        RenderView(hash_param);
    }

    /// <summary>
    /// Resets every state field to the "nothing selected" form first, so a table without
    /// cur_selected_matter opens the page empty with type 0.
    /// </summary>
    IEnumerator action_forge_compose_page(Hashtable hash_param)
    {
        m_cur_selected_matter = new Matter();
        m_cur_selected_matter.m_id = -1; // id==-1表示当前没有选中材料
        m_cur_target_matter = new Matter();
        m_cur_target_matter.m_id = -1;
        m_cur_matter_type = 0;
        m_soul_pos_type = 0;
        m_parts_buff_type = 0;

        if (hash_param.ContainsKey("cur_selected_matter"))
        {
            m_cur_selected_matter = (Matter)hash_param["cur_selected_matter"];
            m_cur_target_matter =
                MatterModel.GetMatterById(m_cur_selected_matter.m_matter_type, m_cur_selected_matter.m_upgrade_id);
            m_cur_matter_type = m_cur_selected_matter.m_matter_type;
        }

        // 拥有的材料（根据部件buff条件、魂玉的pos值而变化）
        if (m_cur_matter_type == (int)MATTER_TYPE.SOUL)
        {
            // Soul lists are filtered by the pos value and fragment lists by the buff value; every
            // other type, including 0, uses the generic list.
            m_own_mat_list = MatterModel.GetSoulMatterListByPos(m_soul_pos_type);
        }
        else if (m_cur_matter_type == (int)MATTER_TYPE.FRAGMENT)
        {
            m_own_mat_list = MatterModel.GetPartsMatterListByBuff(m_parts_buff_type);
        }
        else
        {
            m_own_mat_list = MatterModel.GetMatterList(m_cur_matter_type);
        }

        // Finds the selected item by matching both type and id; for example owned ids [5, 7, 9]
        // with selected id 7 give preview_idx 1. With no match, no preview_idx is added.
        if (hash_param.ContainsKey("cur_selected_matter")) { // 定位到当前选择装备位置					
            int i = 0, ilen = 0, idx = 0;

            ilen = m_own_mat_list.Count;
            for (i = 0; i < ilen; i++)
            {
                if (m_cur_selected_matter.m_matter_type == m_own_mat_list[i].m_matter_type)
                {
                    if (m_cur_selected_matter.m_id == m_own_mat_list[i].m_id)
                    {
                        idx = i;
                        AddParam(hash_param, "preview_idx", idx);
                        break;
                    }
                }
            }
        }

        // The full state is pushed every time so the view can rebuild the whole page from this
        // table.
        AddParam(hash_param, "cur_selected_matter", m_cur_selected_matter);
        AddParam(hash_param, "cur_target_matter", m_cur_target_matter);
        AddParam(hash_param, "cur_matter_type", m_cur_matter_type);
        AddParam(hash_param, "soul_pos_type", m_soul_pos_type);
        AddParam(hash_param, "own_mat_list", m_own_mat_list);
        AddParam(hash_param, "parts_buff_type", m_parts_buff_type);
        RenderView(hash_param);
        yield break;
    }

    // 返回
    public IEnumerator action_back_btn(Hashtable hash_param)
    {
        // Closing goes through a broadcast rather than a direct call, so action_close runs with
        // its Forge and callback handling.
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());
        yield break;
    }

    // 整体刷新功能
    public IEnumerator action_refresh(Hashtable hash_param)
    {
        // The list always comes from GetMatterList for the current type, whatever that type is.
        m_own_mat_list = MatterModel.GetMatterList(m_cur_matter_type);

        if (m_cur_selected_matter.m_id != -1)
        {
            // The selection is re-read by id to pick up its count after a compose or a purchase,
            // and the target is re-derived from the fresh m_upgrade_id.
            m_cur_selected_matter = MatterModel.GetMatterById(m_cur_selected_matter.m_matter_type, m_cur_selected_matter.m_id);
            m_cur_target_matter = MatterModel.GetMatterById(m_cur_selected_matter.m_matter_type, m_cur_selected_matter.m_upgrade_id);
        }

        // This reduces to "id is -1 or count is 0 or less"; only the selection is cleared, so the
        // target found above is kept.
        if (m_cur_selected_matter.m_id == -1 ||
            (m_cur_selected_matter.m_id != -1 && m_cur_selected_matter.m_num <= 0))
        {
            m_cur_selected_matter = new Matter();
            m_cur_selected_matter.m_id = -1; // 数量小于0，表示没有当前选中材料
        }

        // Unlike the page load, the preview index is found for the target matter, not the selected
        // one.
        int i = 0, ilen = 0, idx = 0;
        ilen = m_own_mat_list.Count;
        for (i = 0; i < ilen; i++)
        {
            if (m_cur_target_matter.m_matter_type == m_own_mat_list[i].m_matter_type)
            {
                if (m_cur_target_matter.m_id == m_own_mat_list[i].m_id)
                {
                    idx = i;
                    AddParam(hash_param, "preview_idx", idx);
                    break;
                }
            }
        }

        // Callers that omit re_pos get true; the compose and invalid-click paths pass false.
        bool re_pos = hash_param.ContainsKey("re_pos") ? (bool)hash_param["re_pos"] : true;
        AddParam(hash_param, "re_pos", re_pos);
        AddParam(hash_param, "cur_selected_matter", m_cur_selected_matter);
        AddParam(hash_param, "cur_target_matter", m_cur_target_matter);
        AddParam(hash_param, "cur_matter_type", m_cur_matter_type);
        AddParam(hash_param, "soul_pos_type", m_soul_pos_type);
        AddParam(hash_param, "own_mat_list", m_own_mat_list);
        AddParam(hash_param, "parts_buff_type", m_parts_buff_type);
        RenderView(hash_param);
        yield break;
    }

    // 提升帮助信息
    public IEnumerator action_help_info_btn(Hashtable hash_param)
    {
        Hashtable in_param = new Hashtable();
        in_param.Add("src_type", (int)HELP_DOC.FORGE_SRC);
        MsgManager.Broadcast(MsgHelper.Action("HelpInfo", "action_open"), in_param);

        RenderView(hash_param);
        yield break;
    }

    // 标签按钮：水晶
    public IEnumerator action_crystal_mat_tab_btn(Hashtable hash_param)
    {
        // If the current selection belongs to another type and its id is not 0, both the selected
        // and the target ids are set to -1 to mark them empty. Only the type and list are sent
        // again, not the selection.
        m_cur_matter_type = (int)MATTER_TYPE.CRYSTAL;
        if (m_cur_selected_matter.m_id != 0 && m_cur_selected_matter.m_matter_type != m_cur_matter_type)
        {
            m_cur_selected_matter.m_id = m_cur_target_matter.m_id = -1;
        }

        m_own_mat_list = MatterModel.GetMatterList(m_cur_matter_type);
        AddParam(hash_param, "cur_matter_type", m_cur_matter_type);
        AddParam(hash_param, "own_mat_list", m_own_mat_list);
        RenderView(hash_param);
        yield break;
    }

    // 标签按钮：材料
    public IEnumerator action_material_mat_tab_btn(Hashtable hash_param)
    {
        // Same flow as the crystal tab, for MATTER_TYPE.MATERIAL.
        m_cur_matter_type = (int)MATTER_TYPE.MATERIAL;
        if (m_cur_selected_matter.m_id != 0 && m_cur_selected_matter.m_matter_type != m_cur_matter_type)
        {
            m_cur_selected_matter.m_id = m_cur_target_matter.m_id = -1;
        }

        m_own_mat_list = MatterModel.GetMatterList(m_cur_matter_type);
        AddParam(hash_param, "cur_matter_type", m_cur_matter_type);
        AddParam(hash_param, "own_mat_list", m_own_mat_list);
        RenderView(hash_param);
        yield break;
    }

    // 标签按钮：魂玉
    public IEnumerator action_soul_mat_tab_btn(Hashtable hash_param)
    {
        // Same flow as the crystal tab, for MATTER_TYPE.SOUL, using the generic list query.
        m_cur_matter_type = (int)MATTER_TYPE.SOUL;
        if (m_cur_selected_matter.m_id != 0 && m_cur_selected_matter.m_matter_type != m_cur_matter_type)
        {
            m_cur_selected_matter.m_id = m_cur_target_matter.m_id = -1;
        }

        m_own_mat_list = MatterModel.GetMatterList(m_cur_matter_type);
        AddParam(hash_param, "cur_matter_type", m_cur_matter_type);
        AddParam(hash_param, "own_mat_list", m_own_mat_list);
        RenderView(hash_param);
        yield break;
    }

    // 标签按钮：部件
    public IEnumerator action_fragment_mat_tab_btn(Hashtable hash_param)
    {
        // Same flow as the crystal tab, for MATTER_TYPE.FRAGMENT, using the generic list query.
        m_cur_matter_type = (int)MATTER_TYPE.FRAGMENT;
        if (m_cur_selected_matter.m_id != 0 && m_cur_selected_matter.m_matter_type != m_cur_matter_type)
        {
            m_cur_selected_matter.m_id = m_cur_target_matter.m_id = -1;
        }

        m_own_mat_list = MatterModel.GetMatterList(m_cur_matter_type);
        AddParam(hash_param, "cur_matter_type", m_cur_matter_type);
        AddParam(hash_param, "own_mat_list", m_own_mat_list);
        RenderView(hash_param);
        yield break;
    }

    // 部件预览列表子项点击
    public IEnumerator action__d__d_parts_mat_item(Hashtable hash_param)
    {
        Transform btn = (Transform)hash_param["button"];
        // The button's name carries its parameters: element 0 is parsed as the matter type and
        // element 1 as its id. A parse failure logs and stops without rendering.
        List<string> param_list = Util.GetParamList(btn.name);
        int type = 0, id = 0;

        if (!int.TryParse(param_list[0], out type))
        {
            UnityEngine.Debug.LogError("param error");
            yield break;
        }
        if (!int.TryParse(param_list[1], out id))
        {
            UnityEngine.Debug.LogError("param error");
            yield break;
        }

        // Clicking the item that is already selected changes nothing.
        if (m_cur_selected_matter.m_id != -1 &&
            m_cur_selected_matter.m_matter_type == type &&
            m_cur_selected_matter.m_id == id)
        { // 点击的为已选择物品，直接退出
            UnityEngine.Debug.Log("selected same matter");
            yield break;
        }

        Matter mat = MatterModel.GetMatterById(type, id);
        // A missing item (id -1) or one with no units left is not selected; a refresh with re_pos
        // false is broadcast instead, so the list is redrawn with current counts.
        if (mat.m_id == -1 || (mat.m_id != -1 && mat.m_num <= 0))
        { // 不存在或者数量不足，为无效选择
            Hashtable param = new Hashtable();
            param.Add("re_pos", false);
            MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_refresh"), param);
            yield break;
        }

        m_cur_selected_matter = mat;
        // The target is the item in the same type whose id is the selection's m_upgrade_id.
        m_cur_target_matter = MatterModel.GetMatterById(type, mat.m_upgrade_id);
        AddParam(hash_param, "cur_selected_matter", m_cur_selected_matter);
        AddParam(hash_param, "cur_target_matter", m_cur_target_matter);

        // The fragment list is reloaded with the buff filter so the view shows current counts next
        // to the new selection.
        m_own_mat_list = MatterModel.GetPartsMatterListByBuff(m_parts_buff_type);
        AddParam(hash_param, "own_mat_list", m_own_mat_list);

        // re_pos false is sent so the view gets the same flag the refresh paths use after a click.
        bool re_pos = false;
        AddParam(hash_param, "re_pos", re_pos);
        RenderView(hash_param);
    }

    // 选择水晶
    public IEnumerator action__d__d_crystal_mat_item(Hashtable hash_param)
    {
        // Same flow as the fragment item click, but the list is reloaded with GetMatterList for
        // the current type.
        Transform btn = (Transform)hash_param["button"];
        List<string> param_list = Util.GetParamList(btn.name);
        int type = 0, id = 0;

        if (!int.TryParse(param_list[0], out type))
        {
            UnityEngine.Debug.LogError("param error");
            yield break;
        }
        if (!int.TryParse(param_list[1], out id))
        {
            UnityEngine.Debug.LogError("param error");
            yield break;
        }


        if (m_cur_selected_matter.m_id != -1 &&
            m_cur_selected_matter.m_matter_type == type &&
            m_cur_selected_matter.m_id == id)
        { // 点击的为已选择物品，直接退出
            UnityEngine.Debug.Log("selected same matter");
            yield break;
        }

        Matter mat = MatterModel.GetMatterById(type, id);
        if (mat.m_id == -1 || (mat.m_id != -1 && mat.m_num <= 0))
        { // 不存在或者数量不足，为无效选择
            Hashtable param = new Hashtable();
            param.Add("re_pos", false);
            MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_refresh"), param);
            yield break;
        }

        m_cur_selected_matter = mat;
        m_cur_target_matter = MatterModel.GetMatterById(type, mat.m_upgrade_id);
        AddParam(hash_param, "cur_selected_matter", m_cur_selected_matter);
        AddParam(hash_param, "cur_target_matter", m_cur_target_matter);

        m_own_mat_list = MatterModel.GetMatterList(m_cur_matter_type);
        AddParam(hash_param, "own_mat_list", m_own_mat_list);

        bool re_pos = false;
        AddParam(hash_param, "re_pos", re_pos);
        RenderView(hash_param);
    }

    // 合成
    public IEnumerator action_compose_btn(Hashtable hash_param)
    {
        // A compose needs a selection and at least four units; either failure only logs, and no
        // request or popup is sent.
        if (m_cur_selected_matter.m_id == -1)
        {
            UnityEngine.Debug.LogError("must select compose matter");
            yield break;
        }
        if (m_cur_selected_matter.m_num < 4)
        {
            UnityEngine.Debug.LogError("not enough compose");
            yield break;
        }

        // Set before branching because action_ok_compose may run later, from the popup callback.
        m_is_compose_all = false;

        if (MatterModel.IsCrystal(m_cur_selected_matter.m_matter_type))
        {
            // 选中的是水晶，检查并弹窗
            Hashtable sendredHash = new Hashtable();
            // The requirement is taken from the target crystal, found in the CRYSTAL type by the
            // selection's m_upgrade_id.
            Matter target_matter = MatterModel.GetMatterById((int)MATTER_TYPE.CRYSTAL, m_cur_selected_matter.m_upgrade_id);
            if (target_matter.m_require_list != null && target_matter.m_require_list.Count > 0)
            {
                // A positive first requirement opens CrystalComposePop with action_ok_compose as
                // use_callback and stops; the request is sent only when that callback is
                // broadcast.
                if (target_matter.m_require_list[0].m_require > 0)
                {
                    sendredHash.Add("require", target_matter.m_require_list[0]);
                    sendredHash.Add("crystal_name", target_matter.m_name);
                    sendredHash.Add("level", target_matter.m_level);
                    sendredHash.Add("use_callback", MsgHelper.Action(m_cur_plugin, "action_ok_compose"));
                    MsgManager.Broadcast(MsgHelper.Action("CrystalComposePop", "action_open"), sendredHash);
                    yield break;
                }
            }
        }
        // Crystals with no positive requirement and all other types go straight to the request.
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_ok_compose"), new Hashtable());
    }

    // 全部合成
    public IEnumerator action_compose_all_btn(Hashtable hash_param)
    {
        if (m_cur_selected_matter.m_id == -1)
        {
            UnityEngine.Debug.LogError("must select compose matter");
            yield break;
        }
        if (m_cur_selected_matter.m_num < 4)
        {
            UnityEngine.Debug.LogError("not enough compose");
            yield break;
        }

        // Same checks and flow as the single compose, with the all flag set.
        m_is_compose_all = true;

        if (MatterModel.IsCrystal(m_cur_selected_matter.m_matter_type))
        {
            // 选中的是水晶，检查并弹窗
            Hashtable sendredHash = new Hashtable();
            Matter target_matter = MatterModel.GetMatterById((int)MATTER_TYPE.CRYSTAL, m_cur_selected_matter.m_upgrade_id);
            if (target_matter.m_require_list != null && target_matter.m_require_list.Count > 0)
            {
                if (target_matter.m_require_list[0].m_require > 0)
                {
                    Requirement req = target_matter.m_require_list[0];
                    // The cost is scaled by the number of full batches using integer division: 10
                    // units give 10 / 4 = 2, so a requirement of 50 is shown as 100.
                    req.m_require *= m_cur_selected_matter.m_num / 4;
                    sendredHash.Add("require", req);
                    sendredHash.Add("crystal_name", target_matter.m_name);
                    sendredHash.Add("level", target_matter.m_level);
                    sendredHash.Add("use_callback", MsgHelper.Action(m_cur_plugin, "action_ok_compose"));
                    MsgManager.Broadcast(MsgHelper.Action("CrystalComposePop", "action_open"), sendredHash);
                    yield break;
                }
            }
        }
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_ok_compose"), new Hashtable());
    }

    // 自定义合成界面
    public IEnumerator action_can_custom_compose_btn(Hashtable hash_param)
    {
        Hashtable in_param = new Hashtable();
        // Sends the selected id, which is -1 when nothing is selected.
        in_param.Add("material_id", m_cur_selected_matter.m_id);
        MsgManager.Broadcast(MsgHelper.Action("CustomCombineMaterial", "action_open"), in_param);
        yield break;
    }

    public IEnumerator action_compose_one(Hashtable hash_param)
    {
        // The flag is set before the prompt opens because the prompt's right button calls
        // action_ok_compose, which reads it.
        m_is_compose_all = false;
        Hashtable in_param = new Hashtable();
        // A two-button PromptInfo is opened with label text from DocmData; only the right button
        // gets a callback.
        in_param.Add("prompt_type", (int)PromptInfoCtl.PROMPT_TYPE.LEFT_RIGHT);
        in_param.Add("title", DocmData.GetLabel(49192));
        in_param.Add("content", DocmData.GetLabel(49244));
        in_param.Add("left_btn_lb", DocmData.GetLabel(17));
        in_param.Add("right_btn_lb", DocmData.GetLabel(49192));
        in_param.Add("right_callback", MsgHelper.Action(m_cur_plugin, "action_ok_compose"));
        MsgManager.Broadcast(MsgHelper.Action("PromptInfo", "action_open"), in_param);
        yield break;
    }
    public IEnumerator action_compose_all(Hashtable hash_param)
    {
        // Same prompt as action_compose_one, but the all flag is set.
        m_is_compose_all = true;
        Hashtable in_param = new Hashtable();
        in_param.Add("prompt_type", (int)PromptInfoCtl.PROMPT_TYPE.LEFT_RIGHT);
        in_param.Add("title", DocmData.GetLabel(49192));
        in_param.Add("content", DocmData.GetLabel(49244));
        in_param.Add("left_btn_lb", DocmData.GetLabel(17));
        in_param.Add("right_btn_lb", DocmData.GetLabel(49192));
        in_param.Add("right_callback", MsgHelper.Action(m_cur_plugin, "action_ok_compose"));
        MsgManager.Broadcast(MsgHelper.Action("PromptInfo", "action_open"), in_param);
        yield break;
    }
    public IEnumerator action_ok_compose(Hashtable hash_param)
    {

        // The request carries the selection's type, id and the all flag; the coroutine waits for
        // SyncRequest to finish before reading the error code.
        MdNetParam mdnp = EquipmentModel.RequestComposeMatter(m_cur_selected_matter.m_matter_type,
            m_cur_selected_matter.m_id, m_is_compose_all);
        yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));
        int err_code = NetProtocol.GetErrCode(mdnp, true);
        // Any non-zero error code closes this window and skips the animation and refresh.
        if (0 != err_code)
        { // 请求错误终止
            MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());
            yield break;
        }

        // The mask is opened with status 1 for the whole animation and closed only at the end,
        // about 2.4 seconds later.
        Hashtable mask_param = new Hashtable();
        mask_param.Add("status", 1);
        MsgManager.Broadcast(MsgHelper.Action("Mask", "action_open"), mask_param);

        // 刷新界面，合成动画
        RenderView(hash_param);
        MusicManager.Play(Enum_Music.ronghe.ToString(), true);
        yield return new WaitForSeconds(1.2f);
        Hashtable param = new Hashtable();
        param.Add("re_pos", false);
        // The refresh is delayed 1.2 seconds so the animation can play first; re_pos false is
        // passed through to the view.
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_refresh"), param);
        yield return new WaitForSeconds(1.2f);

        MsgManager.Broadcast(MsgHelper.Action("Mask", "action_close"), new Hashtable());

    }

    // 获取魂玉
    public IEnumerator action_get_soul_btn(Hashtable hash_param)
    {
        // Opens the Get window with a custom list of two chest types; its callback is
        // action_refresh, so counts are reloaded when it returns.
        Hashtable send = new Hashtable();
        send.Add("chest_type_status", (int)Enum_GetWin_ChestTypeRange.CUSTOM);
        List<int> chest_list = new List<int>();
        chest_list.Add((int)Enum_ChestType.LIANDANG);
        chest_list.Add((int)Enum_ChestType.REWARD);
        send.Add("chest_type_list", chest_list);
        send.Add("window_title", DocmData.GetLabel(61003));
        send.Add("callback", MsgHelper.Action(m_cur_plugin,"action_refresh"));
        MsgManager.Broadcast(MsgHelper.Action("Get", "action_open"), send);
        yield break;
    }

    // 获得部件
    public IEnumerator action_get_parts_btn(Hashtable hash_param)
    {
        // Same as the soul getter, but with the equipment chest type in place of the reward type.
        Hashtable send = new Hashtable();
        send.Add("chest_type_status", (int)Enum_GetWin_ChestTypeRange.CUSTOM);
        List<int> chest_list = new List<int>();
        chest_list.Add((int)Enum_ChestType.LIANDANG);
        chest_list.Add((int)Enum_ChestType.EQUIPMENT);
        send.Add("chest_type_list", chest_list);
        send.Add("window_title", DocmData.GetLabel(61003));
        send.Add("callback", MsgHelper.Action(m_cur_plugin, "action_refresh"));
        MsgManager.Broadcast(MsgHelper.Action("Get", "action_open"), send);
        yield break;
    }

    // 获得水晶
    public IEnumerator action_get_crystal_btn(Hashtable hash_param)
    {
        // Crystal getters send one chest_type instead of a type list and window title.
        Hashtable send = new Hashtable();
        send.Add("chest_type", (int)Enum_ChestType.CRYSTAL);
        send.Add("callback", MsgHelper.Action(m_cur_plugin, "action_refresh"));
        MsgManager.Broadcast(MsgHelper.Action("Get", "action_open"), send);
        yield break;
    }

    // 获取材料
    public IEnumerator action_get_material_btn(Hashtable hash_param)
    {
        // Same as the soul getter, but with the matter chest type in place of the reward type.
        Hashtable send = new Hashtable();
        send.Add("chest_type_status", (int)Enum_GetWin_ChestTypeRange.CUSTOM);
        List<int> chest_list = new List<int>();
        chest_list.Add((int)Enum_ChestType.LIANDANG);
        chest_list.Add((int)Enum_ChestType.MATTER);
        send.Add("chest_type_list", chest_list);
        send.Add("window_title", DocmData.GetLabel(61003));
        send.Add("callback", MsgHelper.Action(m_cur_plugin, "action_refresh"));
        MsgManager.Broadcast(MsgHelper.Action("Get", "action_open"), send);
        yield break;
    }

    // 获取特殊水晶 btn
    public IEnumerator action_get_special_crystal_btn(Hashtable hash_param)
    {
        // Same request as action_get_crystal_btn.
        Hashtable send = new Hashtable();
        send.Add("chest_type", (int)Enum_ChestType.CRYSTAL);
        send.Add("callback", MsgHelper.Action(m_cur_plugin, "action_refresh"));
        MsgManager.Broadcast(MsgHelper.Action("Get", "action_open"), send);
        yield break;
    }

    public IEnumerator action_custom_compose_callback(Hashtable hash_param)
    {
        // target_level is read with a direct cast; a missing key or a non-int value throws. The
        // source is one level lower, so target_level 3 gives source level 2, both with the
        // selection's m_type.
        int level = (int)hash_param["target_level"];
        Matter target_matter = MatterModel.GetMatterById(m_cur_selected_matter.m_matter_type,
            EquipmentModel.LevelTypelToId(new LevelType { m_level = level, m_type = m_cur_selected_matter.m_type }));
        Matter source_matter = MatterModel.GetMatterById(m_cur_selected_matter.m_matter_type,
            EquipmentModel.LevelTypelToId(new LevelType { m_level = level - 1, m_type = m_cur_selected_matter.m_type }));
        // Both matters are fetched again by type and id to become the new target and selection, so
        // later refreshes follow the composed pair.
        m_cur_target_matter = MatterModel.GetMatterById(target_matter.m_matter_type, target_matter.m_id);
        m_cur_selected_matter = MatterModel.GetMatterById(source_matter.m_matter_type, source_matter.m_id);
        // These keys differ from the cur_* keys the other actions send, so the view gets the pair
        // under target_matter and source_matter.
        AddParam(hash_param, "target_matter", target_matter);
        AddParam(hash_param, "source_matter", source_matter);

        // 刷新界面，合成动画
        MusicManager.Play(Enum_Music.ronghe.ToString(), true);
        Hashtable mask_param = new Hashtable();
        mask_param.Add("status", 1);
        MsgManager.Broadcast(MsgHelper.Action("Mask", "action_open"), mask_param);
        RenderView(hash_param);
        yield return new WaitForSeconds(1.2f);
        Hashtable param = new Hashtable();
        param.Add("re_pos", false);
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_refresh"), param);
        yield return new WaitForSeconds(1.2f);
        MsgManager.Broadcast(MsgHelper.Action("Mask", "action_close"), new Hashtable());
    }
}
