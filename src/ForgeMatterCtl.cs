/*
 * Drives a forge window that lists the player's matters (souls, fragments, crystals, materials)
 * and crystal suits, and handles its tab and item clicks. Every handler is a coroutine reached by
 * a broadcast action message. action_open reads a page state, and that state sets the starting
 * crystal group and whether the shared filter list is reloaded. Tab handlers fetch a list from
 * MatterModel, run it through that filter where one applies, add the results to the hash with
 * AddParam and call RenderView. Several buttons only change a field and re-broadcast a tab action,
 * so the tab reads the field when it runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ForgeMatterCtl : WindowBaseCtl
{
    /// <summary>
    /// Matter type of the list last shown in the soul/parts area. action__d_soul_part_mat_item
    /// looks items up with it, so it must match the tab last rendered. It starts at 1 until a tab
    /// sets it.
    /// </summary>
    private int m_soul_parts_mat_type = 1;
    private List<Matter> m_soul_parts_mat_list = new List<Matter>();
    private List<Matter> m_crystal_material_mat_list = new List<Matter>();
    /// <summary>
    /// Filter items shared by the parts tab and the crystal tab. They are kept across opens and
    /// only reloaded under the conditions in action_open. action_filter_btn sends this list to the
    /// filter window.
    /// </summary>
    private List<FilterItem> m_fc_list = new List<FilterItem>();
    /// <summary>
    /// Page state from the last open. It picks the starting crystal group and which tab the filter
    /// callback re-runs.
    /// </summary>
    private int m_show_status;
    /// <summary>
    /// Crystal group currently shown. The group buttons compare against it so they only refresh on
    /// a real change.
    /// </summary>
    private int m_crystal_type;
    /// <summary>
    /// Equip position for the soul list. Position buttons set it before broadcasting
    /// action_soul_tab, which reads it.
    /// </summary>
    private int m_soul_pos_type;
    /// <summary>
    /// Type value sent to the view with the crystal/material list. The special crystal tab stores a
    /// CRYSTAL_TYPE value here; the other tabs store a MATTER_TYPE value.
    /// </summary>
    private int m_crystal_material_mat_type;

   

    /// <summary>
    /// Registers a listener so that a "data" store status update is forwarded to ForgeMatterDetails
    /// as action_shop_data_refresh.
    /// </summary>
    public override IEnumerator action_init(Hashtable hash_param)
    {
        yield return StartCoroutine(base.action_init(hash_param));

        MsgManager.AddListener(MsgHelper.Action("data", "action_svr_blackmarket_store_status_update"),
        MsgHelper.Action("ForgeMatterDetails", "action_shop_data_refresh"), false);

        yield break;
    }

    public override IEnumerator action_open(Hashtable hash_param)
    {
        yield return StartCoroutine(base.action_open(hash_param));
        // Reset first so a status from an earlier open does not carry over when the hash has no
        // "status". The cast below expects a boxed int.
        m_show_status = 0;

        if (hash_param.ContainsKey("status"))
        {
            m_show_status = (int)hash_param["status"];
        }
        
        // Page states not tested here leave m_crystal_type as it was.
        if ((int)PAGE_STATE.PS_BLACKMARKET == m_show_status)
        {
            m_crystal_type = (int)CRYSTAL_TYPE.CT_SUIT;
        }
        
        if ((int)PAGE_STATE.PS_CARD_BOOK == m_show_status)
        {
            // In the card book state the filter list is rebuilt only when the model flags it or it
            // is empty, and the flag is cleared, so the user's selections survive reopening. The
            // matter parts state below reloads it on every open.
            if (MatterModel.need_reset_crystal_pack_filter || m_fc_list.Count == 0)
            {
                m_fc_list = BuffInfoModel.GetAllFilterItemList();
                MatterModel.need_reset_crystal_pack_filter = false;
            }
            m_crystal_type = (int)CRYSTAL_TYPE.CT_NORMAL;
        }

        if ((int)PAGE_STATE.PS_MATTER_PARTS == m_show_status)
        {
            m_fc_list = BuffInfoModel.GetAllFilterItemList();
        }

        AddParam(hash_param, "page_state", m_show_status);

        RenderView(hash_param);

        yield break;
    }

    public override IEnumerator action_close(Hashtable hash_param)
    {
        yield return StartCoroutine(base.action_close(hash_param));
        // The Forge window is only told to show its main page when it is active.
        if (WindowManager.GetActive("Forge"))
        {
            MsgManager.Broadcast(MsgHelper.Action("Forge", "action_forge_main_page"), new Hashtable());
        }
        RenderView(hash_param);
        yield break;
    }


    /// <summary>
    /// Resets the position to ALL and enters the soul tab through a broadcast, so the list is built
    /// by action_soul_tab.
    /// </summary>
    public IEnumerator action_soul_page(Hashtable hash_param)
    {
        m_soul_pos_type = (int)EQUIP_POS.ALL;
        MsgManager.Broadcast(MsgHelper.Action("ForgeMatter", "action_soul_tab"), null);
        yield break;
    }

    public IEnumerator action_soul_parts_back_btn(Hashtable hash_param)
    {
        // Closes whatever plugin the base class records as current, then re-renders this window.
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());

        RenderView(hash_param);

        yield break;
    }

    public IEnumerator action_soul_tab(Hashtable hash_param)
    {
        m_soul_parts_mat_type = (int)MATTER_TYPE.SOUL;
        // The list is rebuilt from the model on each call, using the position set by the button
        // handlers.
        m_soul_parts_mat_list = MatterModel.GetSoulMatterListByPos(m_soul_pos_type);

        AddParam(hash_param, "soul_pos_type", m_soul_pos_type);
        AddParam(hash_param, "soul_parts_mat_list", m_soul_parts_mat_list);

        // "re_pos" is forwarded when present, as action_delay_refresh supplies it.
        if (hash_param.ContainsKey("re_pos"))
        {
            AddParam(hash_param, "re_pos", hash_param["re_pos"]);
        }

        RenderView(hash_param);

        yield break;
    }

    public IEnumerator action_parts_tab(Hashtable hash_param)
    {
        // 过滤筛选出来的条件列表
        if (hash_param.ContainsKey("fi_list"))
        {
            // A "fi_list" entry replaces the contents of the shared filter list and is not merged
            // with it.
            m_fc_list.Clear();
            m_fc_list.AddRange((List<FilterItem>)hash_param["fi_list"]);
        }

        // 是否使用了筛选功能
        bool is_on = false;
        // is_on is true if any item is selected and is_full only if all are. With 3 items and 1
        // selected: on=true, full=false. With all 3 selected, full clears on. With an empty list,
        // full stays true and on stays false.
        bool is_full = true;
        for (int i = 0; i < m_fc_list.Count; i++)
        {
            is_on |= m_fc_list[i].m_selected;
            is_full &= m_fc_list[i].m_selected;
        }

        // 都筛选过来了就不再显示，等于没有筛选
        if (is_full)
        {
            is_on = false;
        }

        m_soul_parts_mat_type = (int)MATTER_TYPE.FRAGMENT;
        // Fetches all fragments, then narrows them by the filter items.
        m_soul_parts_mat_list = MatterModel.GetMatterList(m_soul_parts_mat_type);
        m_soul_parts_mat_list = MatterModel.FilterMatterList(m_soul_parts_mat_list, m_fc_list);

        AddParam(hash_param, "soul_parts_mat_list", m_soul_parts_mat_list);
        AddParam(hash_param, "is_filter_on", is_on);

        if (hash_param.ContainsKey("re_pos"))
        {
            AddParam(hash_param, "re_pos", hash_param["re_pos"]);
        }

        RenderView(hash_param);

        yield break;
    }

    /// <summary>
    /// The position buttons below differ only in the EQUIP_POS value they store before re-entering
    /// the soul tab.
    /// </summary>
    public IEnumerator action_all_soul_tab_btn(Hashtable hash_param)
    {
        m_soul_pos_type = (int)EQUIP_POS.ALL;
        MsgManager.Broadcast(MsgHelper.Action("ForgeMatter", "action_soul_tab"), null);
        yield break;
    }

    public IEnumerator action_head_soul_tab_btn(Hashtable hash_param)
    {
        m_soul_pos_type = (int)EQUIP_POS.HEAD;
        MsgManager.Broadcast(MsgHelper.Action("ForgeMatter", "action_soul_tab"), null);
        yield break;
    }

    public IEnumerator action_chest_soul_tab_btn(Hashtable hash_param)  // 躯干
    {
        m_soul_pos_type = (int)EQUIP_POS.CHEST;
        MsgManager.Broadcast(MsgHelper.Action("ForgeMatter", "action_soul_tab"), null);
        yield break;
    }

    public IEnumerator action_leg_soul_tab_btn(Hashtable hash_param)
    {
        m_soul_pos_type = (int)EQUIP_POS.LEG;
        MsgManager.Broadcast(MsgHelper.Action("ForgeMatter", "action_soul_tab"), null);
        yield break;
    }

    public IEnumerator action_tail_soul_tab_btn(Hashtable hash_param)
    {
        m_soul_pos_type = (int)EQUIP_POS.TAIL;
        MsgManager.Broadcast(MsgHelper.Action("ForgeMatter", "action_soul_tab"), null);
        yield break;
    }

    public IEnumerator action_widget_soul_tab_btn(Hashtable hash_param)  // 随行
    {
        // Only the WIDGET1 position is used for this button.
        m_soul_pos_type = (int)EQUIP_POS.WIDGET1;
        MsgManager.Broadcast(MsgHelper.Action("ForgeMatter", "action_soul_tab"), null);
        yield break;
    }

    /// <summary>
    /// The clicked button's name is split by Util.GetParamList, and its first entry must parse as
    /// an integer matter id. On failure the handler logs and stops without rendering.
    /// </summary>
    public IEnumerator action__d_soul_part_mat_item(Hashtable hash_param)
    {
        Transform tran = (Transform)hash_param["button"];
        List<string> param_list = Util.GetParamList(tran.name);

        int mat_id = 0;
        if (!int.TryParse(param_list[0], out mat_id))
        {
            Debug.LogError("param error");
            yield break;
        }

        // Uses whichever soul/parts type the last tab set, so a click always resolves against the
        // list shown.
        Matter matter = MatterModel.GetMatterById(m_soul_parts_mat_type, mat_id);

        Hashtable param = new Hashtable();
        param.Add("matter", matter);
        MsgManager.Broadcast(MsgHelper.Action("ForgeMatterDetails", "action_open"), param);

        // The details window is opened before the selection is rendered here.
        AddParam(hash_param, "matter_type", m_soul_parts_mat_type);
        AddParam(hash_param, "select_id", mat_id);

        RenderView(hash_param);

        yield break;
    }

    /// <summary>
    /// Shows the material list, keeping "re_pos" when a delayed refresh supplies it.
    /// </summary>
    public IEnumerator action_crystal_material_page(Hashtable hash_param)
    {
        m_crystal_material_mat_type = (int)MATTER_TYPE.MATERIAL;
        m_crystal_material_mat_list = MatterModel.GetMatterList(m_crystal_material_mat_type);

        AddParam(hash_param, "crystal_material_mat_type", m_crystal_material_mat_type);
        AddParam(hash_param, "crystal_material_mat_list", m_crystal_material_mat_list);

        if (hash_param.ContainsKey("re_pos"))
        {
            AddParam(hash_param, "re_pos", hash_param["re_pos"]);
        }

        RenderView(hash_param);

        yield break;
    }

    public IEnumerator action_crystal_material_back_btn(Hashtable hash_param)
    {
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());

        RenderView(hash_param);

        yield break;
    }

    /// <summary>
    /// Uses the same filter replacement and on/full logic as action_parts_tab, but over crystals.
    /// </summary>
    public IEnumerator action_crystal_tab_btn(Hashtable hash_param)
    {
        // 过滤筛选出来的条件列表
        if (hash_param.ContainsKey("fi_list"))
        {
            m_fc_list.Clear();
            m_fc_list.AddRange((List<FilterItem>)hash_param["fi_list"]);
        }

        // 是否使用了筛选功能
        bool is_on = false;
        bool is_full = true;
        for (int i = 0; i < m_fc_list.Count; i++)
        {
            is_on |= m_fc_list[i].m_selected;
            is_full &= m_fc_list[i].m_selected;
        }

        // 都筛选过来了就不再显示，等于没有筛选
        if (is_full)
        {
            is_on = false;
        }

        m_crystal_material_mat_type = (int)MATTER_TYPE.CRYSTAL;
        // The crystal list comes from m_crystal_type, the current group, and then the shared
        // filter is applied.
        m_crystal_material_mat_list = MatterModel.GetCrystalListByType(m_crystal_type);
        m_crystal_material_mat_list = MatterModel.FilterMatterList(m_crystal_material_mat_list, m_fc_list);

        AddParam(hash_param, "crystal_type", m_crystal_type);
        AddParam(hash_param, "crystal_material_mat_type", m_crystal_material_mat_type);
        AddParam(hash_param, "is_filter_on", is_on);
        AddParam(hash_param, "crystal_material_mat_list", m_crystal_material_mat_list);

        RenderView(hash_param);

        yield break;
    }

    public IEnumerator action_filter_btn(Hashtable hash_param)
    {
        Hashtable param = new Hashtable();
        param.Add("fi_list", m_fc_list);
        // The callback re-runs the tab matching the page state. Other states add no
        // "call_back_action".
        if ((int)PAGE_STATE.PS_CARD_BOOK == m_show_status)
        {
            param.Add("call_back_action", MsgHelper.Action(m_cur_plugin, "action_crystal_tab_btn"));
        }
        else if ((int)PAGE_STATE.PS_MATTER_PARTS == m_show_status)
        {
            param.Add("call_back_action", MsgHelper.Action(m_cur_plugin, "action_parts_tab"));
        }

        MsgManager.Broadcast(MsgHelper.Action("ForgeFilter", "action_open"), param);

        yield break;
    }

    public IEnumerator action_help_info_btn(Hashtable hash_param)
    {
        Hashtable param = new Hashtable();
        param.Add("src_type", (int)HELP_DOC.BLACK_MARKET);
        MsgManager.Broadcast(MsgHelper.Action("HelpInfo", "action_open"), param);

        yield break;
    }

    /// <summary>
    /// Stores CT_SPECIAL in the type field and queries crystals with it. No filter is applied on
    /// this tab.
    /// </summary>
    public IEnumerator action_special_crystal_tab_btn(Hashtable hash_param)
    {
        m_crystal_material_mat_type = (int)CRYSTAL_TYPE.CT_SPECIAL;
        m_crystal_material_mat_list = MatterModel.GetCrystalListByType(m_crystal_material_mat_type);

        AddParam(hash_param, "crystal_material_mat_type", m_crystal_material_mat_type);
        AddParam(hash_param, "crystal_material_mat_list", m_crystal_material_mat_list);

        RenderView(hash_param);

        yield break;
    }

    public IEnumerator action_material_tab_btn(Hashtable hash_param)
    {
        // Same lookup as action_crystal_material_page, but "re_pos" is not forwarded.
        m_crystal_material_mat_type = (int)MATTER_TYPE.MATERIAL;
        m_crystal_material_mat_list = MatterModel.GetMatterList(m_crystal_material_mat_type);

        AddParam(hash_param, "crystal_material_mat_type", m_crystal_material_mat_type);
        AddParam(hash_param, "crystal_material_mat_list", m_crystal_material_mat_list);

        RenderView(hash_param);

        yield break;
    }


    /// <summary>
    /// Lookup always uses the CRYSTAL matter type. The selection is rendered first and the details
    /// open only after the wait.
    /// </summary>
    public IEnumerator action__d_crystal_mat_item(Hashtable hash_param)
    {
        Transform tran = (Transform)hash_param["button"];
        List<string> param_list = Util.GetParamList(tran.name);

        int mat_id = 0;
        if (!int.TryParse(param_list[0], out mat_id))
        {
            Debug.LogError("param error");
            yield break;
        }

        Matter matter = MatterModel.GetMatterById((int)MATTER_TYPE.CRYSTAL, mat_id);

        AddParam(hash_param, "select_id", mat_id);
        RenderView(hash_param);
        yield return new WaitForSeconds(0.20f); // 避免出现白面

        Hashtable param = new Hashtable();
        param.Add("matter", matter);
        MsgManager.Broadcast(MsgHelper.Action("ForgeMatterDetails", "action_open"), param);

        yield break;
    }

    /// <summary>
    /// Unlike the normal crystal item, this opens details immediately and sets no "select_id".
    /// </summary>
    public IEnumerator action__d_special_crystal_mat_item(Hashtable hash_param)
    {
        Transform tran = (Transform)hash_param["button"];
        List<string> param_list = Util.GetParamList(tran.name);

        int mat_id = 0;
        if (!int.TryParse(param_list[0], out mat_id))
        {
            Debug.LogError("param error");
            yield break;
        }

        Matter matter = MatterModel.GetMatterById((int)MATTER_TYPE.CRYSTAL, mat_id);

        Hashtable param = new Hashtable();
        param.Add("matter", matter);
        MsgManager.Broadcast(MsgHelper.Action("ForgeMatterDetails", "action_open"), param);

        RenderView(hash_param);

        yield break;
    }

    /// <summary>
    /// Same flow as the crystal item click, but the lookup uses the MATERIAL type.
    /// </summary>
    public IEnumerator action__d_material_mat_item(Hashtable hash_param)
    {
        Transform tran = (Transform)hash_param["button"];
        List<string> param_list = Util.GetParamList(tran.name);

        int mat_id = 0;
        if (!int.TryParse(param_list[0], out mat_id))
        {
            Debug.LogError("param error");
            yield break;
        }

        Matter matter = MatterModel.GetMatterById((int)MATTER_TYPE.MATERIAL, mat_id);

        AddParam(hash_param, "select_id", mat_id);
        RenderView(hash_param);
        yield return new WaitForSeconds(0.20f); // 避免出现白面

        Hashtable param = new Hashtable();
        param.Add("matter", matter);
        MsgManager.Broadcast(MsgHelper.Action("ForgeMatterDetails", "action_open"), param);

        yield break;
    }


    // 切换到 普通水晶板块
    public IEnumerator action_crystal_group_btn(Hashtable hash_param)
    {
        // Repeated taps on the current group do nothing. A change re-runs the crystal tab, which
        // reads the new m_crystal_type.
        if ((int)CRYSTAL_TYPE.CT_NORMAL != m_crystal_type)
        {
            m_crystal_type = (int)CRYSTAL_TYPE.CT_NORMAL;
            MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_crystal_tab_btn"), new Hashtable());
        }
        
        yield break;
    }

    public IEnumerator action_special_crystal_group_btn(Hashtable hash_param)
    {
        // Switches to the special group and reuses action_crystal_tab_btn, which fetches by
        // m_crystal_type.
        if (m_crystal_type != (int)CRYSTAL_TYPE.CT_SPECIAL)
        {
            m_crystal_type = (int)CRYSTAL_TYPE.CT_SPECIAL;
            MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_crystal_tab_btn"), new Hashtable());
        }

        yield break;
    }

    // 切换到 卡牌板块
    public IEnumerator action_crystal_suit_group_btn(Hashtable hash_param)
    {
        // The suit group uses its own tab action, not the crystal tab.
        if ((int)CRYSTAL_TYPE.CT_SUIT != m_crystal_type)
        {
            m_crystal_type = (int)CRYSTAL_TYPE.CT_SUIT;
            MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_crystal_suit_tab_btn"), new Hashtable());
        }
        
        yield break;
    }

    public IEnumerator action_crystal_suit_tab_btn(Hashtable hash_param)
    {
        // Only re-renders. No suit list is added to the hash here.
        RenderView(hash_param);

        yield break;
    }

    public IEnumerator action__d_crystal_suit_item(Hashtable hash_param)
    {
        // The id from the button name is read as a long and narrowed to int. The suit is fetched
        // at the model's maximum crystal level.
        int id = (int)Util.GetLongParam(((Transform)hash_param["button"]).name);

        CrystalSuit data = CrystalSuitModel.GetCrystalSuitById(id, MatterModel.GetCrystalMaxLevel());

        Hashtable param = new Hashtable();
        param.Add("crystal_suit", data);
        MsgManager.Broadcast(MsgHelper.Action("CrystalSuitDetails", "action_open"), param);

        yield break;
    }

    public IEnumerator action_crystal_suit_help_info_btn(Hashtable hash_param)
    {
        Hashtable param = new Hashtable();
        param.Add("src_type", (int)HELP_DOC.MAGIC_BOOK);
        MsgManager.Broadcast(MsgHelper.Action("HelpInfo", "action_open"), param);

        yield break;
    }

    // 物品注入时的延迟刷新页面
    public IEnumerator action_delay_refresh(Hashtable hash_param)
    {
        // The hash must hold "delay" as a boxed float, the three tip fields and "type". The
        // unboxing casts throw if the types differ.
        float delay = (float)hash_param["delay"];
        yield return new WaitForSeconds(delay);

        TipModel.AddGetResTips((int)hash_param["tip_doc_id"], (string)hash_param["tip_ico"], (string)hash_param["tip_param"]);

        Hashtable param = new Hashtable();
        // If "re_pos" is absent, the indexer returns null, so the key is still set, with null.
        param["re_pos"] = hash_param["re_pos"];

        // Only SOUL, FRAGMENT and MATERIAL trigger a page refresh. Any other type just shows the
        // tip.
        switch ((MATTER_TYPE)hash_param["type"])
        {
            case MATTER_TYPE.SOUL:
                MsgManager.Broadcast(MsgHelper.Action("ForgeMatter", "action_soul_tab"), param);
                break;
            case MATTER_TYPE.FRAGMENT:
                MsgManager.Broadcast(MsgHelper.Action("ForgeMatter", "action_parts_tab"), param);
                break;
            case MATTER_TYPE.MATERIAL:
                MsgManager.Broadcast(MsgHelper.Action("ForgeMatter", "action_crystal_material_page"), param);
                break;
        }

        yield break;
    }
}
