/*
 * Shows the detail window for a forge scroll's equipment: base info, six quality tabs, a buff
 * list, requirement rows, suit status and a get button. view_init prepares the widgets, the tween
 * and the buff row instantiator. view_open reads "can_get" and "srolls_brief" from its parameters
 * and calls SetBaseInfoRoot, which fills each section from one brief. A quality tab click
 * (view__d_equip_item_quality_btn) refills buffs and quality tabs for the chosen index, and
 * refills the requirement rows for category 1. m_scrolls_equip_brief and m_equip_buff_list are
 * shared state, and the buff list must be assigned before SetEquipBuffRoot runs because the
 * SetBuffItem callback reads rows from it by index.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ForgeScrollsDetailView : WindowBaseView
{
    /// <summary>
    /// Names handed to m_ui_container.Prepare during view_init, before any lookup by these keys.
    /// </summary>
    static string[] needAddWidgetObj = new string[] {"equip_base_root", 
                                                     "close_btn", 
                                                     "pop_window_down_root", 
                                                     "add_exp_bg", 
                                                     "equip_buff_panel", 
                                                     "equip_buff_root",
                                                     "center_root",
                                                   };

    /// <summary>
    /// Tween bound to this view's own game object; it plays forward on open and in reverse on
    /// close.
    /// </summary>
    UIPlayTween m_play_tween = null;
    /// <summary>
    /// Taken from the "can_get" open parameter and kept across opens when that key is absent; it
    /// decides which get_root_tab state is shown.
    /// </summary>
    bool m_can_get = false;
    /// <summary>
    /// Brief currently on screen. It is replaced on open, by each quality click, and by the model
    /// lookup in SetGetButtonGroupStatus.
    /// </summary>
    ScrollsEquipBrief m_scrolls_equip_brief = new ScrollsEquipBrief();

    /// <summary>
    /// Instantiator for buff rows under equip_buff_panel/equip_buff_root; each row is filled by
    /// SetBuffItem.
    /// </summary>
    InstantianObjList m_buff_inst = new InstantianObjList();
    /// <summary>
    /// Buffs for the shown quality, taken from m_display_buff_list at (quality index - 1).
    /// </summary>
    List<EquipBuffBrief> m_equip_buff_list = new List<EquipBuffBrief>();

    public override void view_init(Hashtable hash_param)
    {
        base.view_init(hash_param);
        m_ui_container.Prepare(needAddWidgetObj);
        // The view's transform must carry a UIPlayTween; open and close both rely on it.
        m_play_tween = m_trans.GetComponent<UIPlayTween>();
        m_play_tween.tweenTarget = m_trans.gameObject;
        m_buff_inst.Init(m_ui_container["equip_buff_panel"].transform,
                         m_ui_container["equip_buff_root"].transform,
                         (GameObject)null);
        // Registers SetBuffItem as the per-row fill callback, which receives each row transform
        // and its index.
        m_buff_inst.SetDynamic(SetBuffItem);
    }

    public override IEnumerator view_open(Hashtable hash_param)
    {
        // Makes the view clickable and visible before the opening tween starts.
        UiUtil.SetClickable(m_trans, true);
        m_ui_container[m_trans].active = true;
        m_play_tween.Play(true);

        // Both parameters are optional, so a missing key keeps the previous value. On a first open
        // without "srolls_brief", the default-constructed brief is used.
        if (hash_param.ContainsKey("can_get"))
        {
            m_can_get = (bool)hash_param["can_get"];
        }

        // The key is spelled "srolls_brief" here and in the quality click handler, so callers must
        // pass that exact key.
        if (hash_param.Contains("srolls_brief"))
        {
            m_scrolls_equip_brief = (ScrollsEquipBrief)hash_param["srolls_brief"];
        }

        IconCtrl.LoadIcon(m_ui_container["center_root"]["add_exp_bg"]["bg_under"].transform, DataUtil.GetIconName(ICON_TYPE.ICON_SMALL_TEXTURE, 32));
        SetBaseInfoRoot(m_scrolls_equip_brief);

        yield break;
    }

    public override IEnumerator view_close(Hashtable hash_param)
    {
        BoxCollider bc= UiUtil.SetClickable(transform, false);
        if (bc != null)
            bc.enabled = true;

        // With a tween, the reverse play animates the close; without one, the view is hidden at
        // once.
        if(m_play_tween != null)
        {
            m_play_tween.Play(false);
        }
        else
        {
            m_ui_container[m_trans].active = false;
        }

        // Stops any pending Invoke calls on this component when the view closes.
        CancelInvoke();
        yield break;
    }

    public void view_close_btn(Hashtable hash_param)
    {

    }

    /// <summary>
    /// Fills the sections in a fixed order: base info, quality tabs with sizing, buffs, requirement
    /// rows, layout, suit status, and then the get button.
    /// </summary>
    void SetBaseInfoRoot(ScrollsEquipBrief scrolls_equip_brief)
    {
        Transform equip_base_trans = m_ui_container["srolls_equip_detail_root"]["equip_base_root"].transform;
        SetEquipBaseRoot(equip_base_trans, scrolls_equip_brief.m_sb, scrolls_equip_brief.m_ge);

        Transform equip_quality_trans = m_ui_container["equip_quality_root"].transform;
        SetEquipQualityRoot(equip_quality_trans, scrolls_equip_brief.m_max_chance_index,
                            scrolls_equip_brief.m_forge_chance_list, m_scrolls_equip_brief.m_ge.m_category,true);

        // m_max_chance_index is 1-based, so a value of 3 selects m_display_buff_list[2]. A value
        // of 0 or less would index out of range.
        m_equip_buff_list = scrolls_equip_brief.m_display_buff_list[scrolls_equip_brief.m_max_chance_index - 1];
        Transform equip_buff_trans = m_ui_container["equip_buff_root"].transform;
        // The buff title shows a quality name only when m_ge.m_is_meeted is true. Otherwise 0 is
        // passed, and SetEquipBuffRoot keeps the default label.
        int max_index = scrolls_equip_brief.m_ge.m_is_meeted ? scrolls_equip_brief.m_max_chance_index : 0;
        SetEquipBuffRoot(max_index);

        Transform equip_require = m_ui_container["srolls_equip_detail_root"]["equip_require_root"].transform;
        SetNormalRequireRoot(m_ui_container[equip_require]["item_list_root"].transform, 
                             scrolls_equip_brief.m_ge.m_require_list, 
                             scrolls_equip_brief.m_mat_list,
                             scrolls_equip_brief.m_max_chance_index);

        // Places the buff panel background and the requirement block relative to each other with a
        // spacing of 30. It runs after both sections have been filled.
        UiUtil.SetWidgetUpDown(m_ui_container["equip_buff_panel"]["bg"].transform, equip_require, 30f);

        int equip_id = scrolls_equip_brief.m_ge.m_id;
        int equip_set_id = EquipmentModel.GetGameEquipSuitIdByEquipId(equip_id);
        // A suit id of 0 selects the no_set tab. Any other id shows label 49452 formatted with
        // that suit's name.
        if (equip_set_id == 0)
        {
            m_ui_container["equip_base_root"]["equip_set_tab_group"]["no_set_status"].SetTab();
        }
        else
        {
            m_ui_container["equip_base_root"]["equip_set_tab_group"]["have_set_status"].SetTab();
            string set_name = DocmData.GetEquipmentSetNameById(equip_set_id);
            m_ui_container["equip_base_root"]["equip_set_tab_group"]["have_set_status"]["set_desc"].text = DocmData.GetEscLabel(DocmData.GetLabel(49452), set_name);
        }

        SetGetButtonGroupStatus();
    }

    void SetGetButtonGroupStatus()
    {
        // Reloads the brief from EquipmentModel by scroll id, so the gem cost comes from the
        // model's copy, which then also becomes the shared brief.
        m_scrolls_equip_brief = EquipmentModel.GetScrollsEquipBriefById(m_scrolls_equip_brief.m_sb.m_id);
        if(m_can_get)
        {
            m_ui_container["get_root_tab"]["can_get_status"].SetTab();
            // The gem cost is shown with comma grouping.
            m_ui_container["get_root_tab"]["can_get_status"]["num_lb"].text = Util.LongValueToCommaString(m_scrolls_equip_brief.m_sb.m_cost_gem);
        }
        else
        {
            m_ui_container["get_root_tab"]["cant_get_status"].SetTab();
        }
    }
     
    #region buff
    /// <summary>
    /// Row callback for m_buff_inst; index must lie within m_equip_buff_list, so the list is set
    /// before the row count.
    /// </summary>
    void SetBuffItem(Transform trans, int index)
    {
        EquipBuffBrief ebfb = m_equip_buff_list[index];
        m_ui_container[trans]["name_desc"].text = ebfb.m_name;
        // A ranged buff, for example min 5 and max 10, passes "desc(5)&desc(10)" to label 143. A
        // fixed buff shows its single value description.
        if (ebfb.m_min_num != ebfb.m_max_num)
        {
            m_ui_container[trans]["num_desc"].text = DocmData.GetEscLabel(143, DataUtil.GetBuffNumDesc(ebfb.m_id, ebfb.m_type, ebfb.m_min_num)
                + "&" + DataUtil.GetBuffNumDesc(ebfb.m_id, ebfb.m_type, ebfb.m_max_num));
        }
        else
        {
            m_ui_container[trans]["num_desc"].text = DataUtil.GetBuffNumDesc(ebfb.m_id, ebfb.m_type, ebfb.m_min_num);
        }
    }
    #endregion

    #region equip quality
    /// <summary>
    /// Click handler for a quality tab. The parameters carry select_quality_index (1 to 6) and the
    /// brief. Passing false at the end keeps the tab sizes and positions set on open.
    /// </summary>
    public void view__d_equip_item_quality_btn(Hashtable hash_param)
    {
        int select_quality_index = (int)hash_param["select_quality_index"];
        m_scrolls_equip_brief = (ScrollsEquipBrief)hash_param["srolls_brief"];

        // The requirement rows are rebuilt only for category 1, so their type-56 quality icons
        // follow the selected index.
        if(m_scrolls_equip_brief.m_ge.m_category == 1)
        {
            Transform equip_require = m_ui_container["srolls_equip_detail_root"]["equip_require_root"].transform;
            SetNormalRequireRoot(m_ui_container[equip_require]["item_list_root"].transform,
                                 m_scrolls_equip_brief.m_ge.m_require_list,
                                 m_scrolls_equip_brief.m_mat_list,
                                 select_quality_index);
        }

        m_equip_buff_list = m_scrolls_equip_brief.m_display_buff_list[select_quality_index - 1];
        SetEquipBuffRoot(select_quality_index);

        Transform quality_root = m_ui_container["equip_quality_root"].transform;
        SetEquipQualityRoot(quality_root, select_quality_index, m_scrolls_equip_brief.m_forge_chance_list,
                            m_scrolls_equip_brief.m_ge.m_category, false);
    }
    #endregion

    #region base info
    void SetEquipBaseRoot(Transform equip_base_root, ScrollsBrief sb, GameEquipment ge)
    {
        m_ui_container[equip_base_root]["equip_icon"].icon = sb.m_icon_name;
        m_ui_container[equip_base_root]["equip_bg"].icon = DataUtil.GetIconName(ICON_TYPE.ICON_BG, 21);
        m_ui_container[equip_base_root]["name_desc"].text = sb.m_name;
        DocmBaseData.EquipmentParts ep;
        ep = new DocmBaseData.EquipmentParts();
        // When the part id is not found, the part label shows a text naming the missing id.
        if (DocmData.TryEquipmentPartsById(ge.m_pos, ref ep))
        {
            m_ui_container[equip_base_root]["part_desc"].text = ep.name;
        }
        else
        {
            m_ui_container[equip_base_root]["part_desc"].text = "parts name : " + ge.m_pos.ToString() + " not exist";
        }
        // Forge level is shown through label 14.
        m_ui_container[equip_base_root]["lv_desc"].text = DocmData.GetEscLabel(14, ge.m_forge_level.ToString());
    }
    #endregion

    #region equip quality
    /// <summary>
    /// Walks the six tabs named "1equip_item_quality_btn" to "6equip_item_quality_btn". Both
    /// forge_chance_list and bg_width are indexed 1 to 6, so each needs at least 7 entries.
    /// </summary>
    void SetEquipQualityRoot(Transform quality_root, int select_quality_index, List<float> forge_chance_list, int equip_category, bool set_size = true)
    {
        // Tab widths are derived from the chance list, with 665 passed as the total.
        List<int> bg_width = EquipmentModel.GetQualityBgSize(forge_chance_list, 665);

        UITransform selected_tex = null;
        for(int quality_index = 1; quality_index <= 6; quality_index++)
        {
            //设置显示
            Transform item_quality_btn = m_ui_container[quality_root][quality_index + "equip_item_quality_btn"].transform;
            // Category 0 shows each tab's chance through label 5. Other categories show the
            // quality number through label 6.
            if (equip_category == 0)
            {
                m_ui_container[item_quality_btn]["desc"].text = DocmData.GetEscLabel(5, forge_chance_list[quality_index].ToString());
            }
            else
            {
                m_ui_container[item_quality_btn]["desc"].text = DocmData.GetEscLabel(6, quality_index.ToString());
            }
            bool is_selected = quality_index == select_quality_index;
            if (is_selected)
            {
                selected_tex = m_ui_container[item_quality_btn]["tab_selected_bg"];
            }

            //清空选中状态
            m_ui_container[item_quality_btn]["tab_selected_bg"].active = false;
            m_ui_container[item_quality_btn]["tab_unselect_bg"].active = false;

            if (set_size)
            {
                //设置大小
                m_ui_container[item_quality_btn]["tab_selected_bg"].tex_size = new Vector2(bg_width[quality_index] + 12, 50);
                m_ui_container[item_quality_btn].tex_size = new Vector2(bg_width[quality_index], 38);
                m_ui_container[item_quality_btn].boxcollider.size = new Vector3(bg_width[quality_index], 50, 0);

                //设置坐标
                if (quality_index == 1)
                {
                    m_ui_container[item_quality_btn].transform.localPosition = new Vector3(69 + (bg_width[quality_index] - 90) / 2,
                                                                                           0, 0);
                }
                else
                {
                    UiUtil.SetWidgetLeftRight(m_ui_container[quality_root][(quality_index - 1) + "equip_item_quality_btn"].transform,
                                              m_ui_container[item_quality_btn].transform, 3);
                }
            }
        }

        if (selected_tex != null)
        {
            selected_tex.active = true;
        }
    }
    #endregion

    #region equip_buff
    void SetEquipBuffRoot(int max_quality_idx)
    {
        // Sets the buff row count to the list size. The title defaults to label 49354 and becomes
        // the quality name when the index is positive.
        m_buff_inst.SetLayerMaxIdx(m_equip_buff_list.Count);

        m_ui_container["buff_title_item"]["num_lb"].text = DocmData.GetLabel(49354);
        if (max_quality_idx > 0)
        {
            m_ui_container["buff_title_item"]["num_lb"].text = EquipmentModel.GetEquipmentQualityName(max_quality_idx);
        }

    }
    #endregion

    #region requirement
    /// <summary>
    /// Instantiates one row per requirement under require_root on every call, then fills each row.
    /// </summary>
    void SetNormalRequireRoot(Transform require_root, List<Requirement> require_list, List<Matter> mat_list, int select_quality_index)
    {
        ObjInstantian oi = new ObjInstantian();
        oi = new ObjInstantian();
        oi.Init(m_ui_container[require_root].transform, 61, 0, 1);
        List<Transform> require_item_list = new List<Transform>();
        oi.Instantiate(require_list.Count, ref require_item_list);
        // j walks the requirements. j2 walks mat_list and advances only on type 50 and 56 rows, so
        // materials pair with those rows in order. For example, types [3, 50, 56] pair mat_list[0]
        // with the second row and mat_list[1] with the third.
        for (int j = 0, j2 = 0; j < require_list.Count; j++)
        {
            require_item_list[j].localScale = Vector3.one;

            //实例化后填入数据
            Transform items = require_item_list[j];
            Requirement rq = require_list[j];

            // Each row is renamed from its requirement type and id.
            items.name = rq.m_type.ToString() + rq.m_id + "require_item";
            //消耗类型对应的icon
            m_ui_container[items]["icon"].icon = rq.m_icon_name;
            m_ui_container[items]["icon"].limit_tex_size = 46;

            //消耗量描述
            if(rq.m_type == 3/*金币*/)
            {
                m_ui_container[items]["name_desc"].text = Util.LongValueToCommaString(rq.m_require);
            }
            else
            {
                m_ui_container[items]["name_desc"].text = rq.m_name;
            }

            // A met requirement gets brown text and the own icon; an unmet one gets red text and
            // the lack icon. The guide status is hidden in both cases.
            if (rq.m_meeted)
            {
                m_ui_container[items]["name_desc"].labelStyle = LabelStyle.Brown24N;

                m_ui_container[items]["own_status"].active = true;
                m_ui_container[items]["lack_status"].active = false;
                m_ui_container[items]["guide_status"].active = false;
            }
            else
            {
                m_ui_container[items]["name_desc"].labelStyle = LabelStyle.Red24N;

                m_ui_container[items]["own_status"].active = false;
                m_ui_container[items]["lack_status"].active = true;
                m_ui_container[items]["guide_status"].active = false;
            }

            // A met type-50 row shows its material's quality icon unless the material id is -1. A
            // type-56 row shows the icon for select_quality_index. Other rows hide the material
            // status.
            if (rq.m_type == 50/*物品类型*/ && j2 < mat_list.Count)
            {
                if (rq.m_meeted)
                {
                    if (mat_list[j2].m_id != -1)
                    {
                        m_ui_container[items]["matter_status"]["quality_icon"].icon = mat_list[j2].m_quality_icon;
                    }
                    else
                    {
                        m_ui_container[items]["matter_status"].active = false;
                    }
                }
                else
                {
                    m_ui_container[items]["matter_status"].active = false;
                }
                j2++;
            }
            else if (rq.m_type == 56/*材料类型*/ && j2 < mat_list.Count)
            {
                m_ui_container[items]["matter_status"]["quality_icon"].icon = DataUtil.GetIconName(ICON_TYPE.EQUIPMENT_QUALITY, select_quality_index);

                j2++; 
            }
            else
            {
                m_ui_container[items]["matter_status"].active = false;
            }
            // Even rows (0, 2, 4 and so on) show line_bg, which stripes alternate rows.
            if ((j & 1) == 0)
            {
                m_ui_container[items]["line_bg"].active = true;
            }
            else
            {
                m_ui_container[items]["line_bg"].active = false;
            }
        }
        // Adjusts bg_kuang's height to the filled rows, with a margin value of 4.
        UiUtil.SetBackgroundHeight(m_ui_container[require_root].transform, m_ui_container["equip_require_root"]["bg_kuang"].transform, 4);
    }

    /// <summary>
    /// Resets a row's icons to empty and sets its texts to placeholder strings.
    /// </summary>
    void SetRequireItem(Transform trans, int index)
    {
        m_ui_container[trans]["icon"].icon = string.Empty;
        m_ui_container[trans]["name_desc"].text = "name_desc";
        m_ui_container[trans]["guide_btn"]["desc"].text = "desc";
        m_ui_container[trans]["matter_status"]["quality_icon"].icon = string.Empty;
    }

    public void view_guide_btn(Hashtable hash_param)
    {
    }
    #endregion
}
