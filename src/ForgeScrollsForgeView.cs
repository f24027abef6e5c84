/*
 * Drives a scroll-forging window. It lists equipment scrolls in a vertical dynamic scroll list,
 * where each entry shows its base info, quality tabs, requirement status and buff rows. view_init
 * must run first because it wires the tab group, the tween and the list callback. The design-page
 * handler then takes the list and the per-scroll selection dictionaries from a Hashtable and
 * refreshes the list, which calls SetScrollsEquipItem once for each visible entry. The
 * quality-button handler redraws a single entry after the selected quality changes. Both
 * dictionaries are keyed by scroll id and must hold every listed scroll.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ForgeScrollsForgeView : WindowBaseView
{
    private TabGroup m_forge_scrolls_forge_window_tab_group = new TabGroup();
    /// <summary>
    /// Widget names passed to m_ui_container.Prepare during view_init.
    /// </summary>
    private static string[] needAddWidgetObj = new string[] { "scrolls_design_page" };
    private UIPlayTween m_play_tween;
    /// <summary>
    /// Replaced on each design-page refresh; SetScrollsEquipItem indexes it by the list item index.
    /// </summary>
    private List<ScrollsEquipBrief> m_scrolls_equip_list;
    private DynamicScrollObjList m_scrolls_equip_list_panel_inst = new DynamicScrollObjList();
    /// <summary>
    /// Scroll id to the selected quality, which is 1-based: quality 3 selects
    /// m_display_buff_list[2].
    /// </summary>
    private Dictionary<int, int> m_select_quality_dic = new Dictionary<int, int>();
    private Dictionary<int, bool> m_require_display_dic = new Dictionary<int, bool>();
    /// <summary>
    /// One template name per listed scroll; SetScrollsEquipItem only fills items whose name matches
    /// this template.
    /// </summary>
    private List<string> m_tran_name_list = new List<string>();

    /// <summary>
    /// If a tween exists it plays in reverse; otherwise the container is hidden directly.
    /// CancelInvoke stops every invoke on this behaviour, including the once-per-second page check.
    /// </summary>
    public override IEnumerator view_close(Hashtable hash_param)
    {
        BoxCollider parent = UiUtil.SetClickable(base.transform, false);
        if (null != parent)
        {
            parent.enabled = true;
        }
        if (null != this.m_play_tween)
        {
            this.m_play_tween.Play(false);
        }
        else
        {
            base.m_ui_container[base.m_trans].active = false;
        }
        base.CancelInvoke();
        yield break;
    }

    /// <summary>
    /// Uses m_play_tween without a null check, so it relies on view_init having assigned it. The
    /// same hash_param is forwarded in the broadcast.
    /// </summary>
    public override IEnumerator view_open(Hashtable hash_param)
    {
        UiUtil.SetClickable(base.m_trans, true);
        base.m_ui_container[base.m_trans].active = true;
        this.m_play_tween.Play(true);
        MsgManager.Broadcast(MsgHelper.Action("ForgeScrollsForge", "action_scrolls_design_page"), hash_param);
        yield break;
    }

    private void SetBuffItem(Transform trans, int index)
    {
        base.m_ui_container[trans]["name_desc"].text = "name_desc";
        base.m_ui_container[trans]["num_desc"].text = "num_desc";
    }

    private void SetEquipBaseRoot(Transform equip_base_root, ScrollsBrief sb, GameEquipment ge, bool can_forge)
    {
        // Own count is formatted with comma grouping before it is inserted into the label.
        base.m_ui_container[equip_base_root]["equip_icon"].icon = sb.m_icon_name;
        base.m_ui_container[equip_base_root]["name_desc"].text = sb.m_name;
        base.m_ui_container[equip_base_root]["can_forge_status"].active = can_forge;
        base.m_ui_container[equip_base_root]["cannot_forge_status"].active = !can_forge;
        base.m_ui_container[equip_base_root]["have_no_core_desc"].active = false;
        base.m_ui_container[equip_base_root]["own_num_desc"].text = DocmData.GetEscLabel(0x26, Util.LongValueToCommaString(sb.m_own_num));
        DocmBaseData.EquipmentParts src = new DocmBaseData.EquipmentParts();
        // If the parts id is unknown, the position text names the missing id rather than staying
        // blank.
        if (DocmData.TryEquipmentPartsById(ge.m_pos, ref src))
        {
            base.m_ui_container[equip_base_root]["pos_desc"].text = src.name;
        }
        else
        {
            base.m_ui_container[equip_base_root]["pos_desc"].text = "parts name : " + ge.m_pos + " not exist";
        }
        base.m_ui_container[equip_base_root]["forge_lv_desc"].text = DocmData.GetEscLabel(0xc0cc, ge.m_forge_level.ToString());
        // Only category 1 entries that can forge and have a selected quality get the core check.
        // If no core item exists for the soul type at the selected quality, the entry is forced
        // into the cannot-forge state and the no-core text is shown.
        if (((ge.m_category == 1) && can_forge) && this.m_select_quality_dic.ContainsKey(sb.m_id))
        {
            int num = this.m_select_quality_dic[sb.m_id];
            if (MatterModel.GetMatterNumById(1, EquipmentModel.LevelTypelToId(ge.m_soul_type, num)) <= 0L)
            {
                base.m_ui_container[equip_base_root]["have_no_core_desc"].active = true;
                base.m_ui_container[equip_base_root]["can_forge_status"].active = false;
                base.m_ui_container[equip_base_root]["cannot_forge_status"].active = true;
            }
        }
        // Both status widgets get the same label, so the text is correct whichever of the two is
        // active.
        if (ge.m_category == 0)
        {
            base.m_ui_container[equip_base_root]["cannot_forge_status"]["lb"].text = DocmData.GetLabel(0xc10a);
            base.m_ui_container[equip_base_root]["can_forge_status"]["lb"].text = DocmData.GetLabel(0xc10a);
        }
        else
        {
            base.m_ui_container[equip_base_root]["cannot_forge_status"]["lb"].text = DocmData.GetLabel(0xc10b);
            base.m_ui_container[equip_base_root]["can_forge_status"]["lb"].text = DocmData.GetLabel(0xc10b);
        }
    }

    /// <summary>
    /// Builds one row per buff under item_list_root, then resizes the background and places the
    /// title above the list.
    /// </summary>
    private void SetEquipBuffRoot(Transform buff_root, List<EquipBuffBrief> equip_buff_list, int max_quality_idx)
    {
        ObjInstantian objInstantian = new ObjInstantian();
        objInstantian.Init(base.m_ui_container[buff_root]["item_list_root"].transform, 0f, 0f, 1, false);
        Transform trans = base.m_ui_container[buff_root]["buff_title_item"].transform;
        // The default title is replaced by a quality name only when max_quality_idx is positive; 0
        // keeps the default label.
        base.m_ui_container[trans]["num_lb"].text = DocmData.GetLabel(0xc0ca);
        if (max_quality_idx > 0)
        {
            base.m_ui_container[trans]["num_lb"].text = EquipmentModel.GetEquipmentQualityName(max_quality_idx);
        }
        List<Transform> orign_list = new List<Transform>();
        objInstantian.Instantiate(equip_buff_list.Count, ref orign_list, true);
        for (int i = 0; i < equip_buff_list.Count; i++)
        {
            orign_list[i].localScale = Vector3.one;
            Transform containerTransform = orign_list[i];
            EquipBuffBrief equipBuffBrief = equip_buff_list[i];
            base.m_ui_container[containerTransform]["name_desc"].text = equipBuffBrief.m_name;
            // A buff with a range shows both ends joined by "&" inside an escape label. A fixed
            // value shows just one number.
            if (equipBuffBrief.m_min_num != equipBuffBrief.m_max_num)
            {
                base.m_ui_container[containerTransform]["num_desc"].text =
                    DocmData.GetEscLabel(0x8f,
                        DataUtil.GetBuffNumDesc(equipBuffBrief.m_id, equipBuffBrief.m_type, equipBuffBrief.m_min_num) +
                        "&" +
                        DataUtil.GetBuffNumDesc(equipBuffBrief.m_id, equipBuffBrief.m_type, equipBuffBrief.m_max_num));
            }
            else
            {
                base.m_ui_container[containerTransform]["num_desc"].text = DataUtil.GetBuffNumDesc(
                    equipBuffBrief.m_id,
                    equipBuffBrief.m_type,
                    equipBuffBrief.m_min_num);
            }
            // Rows alternate by 1-based position: i=0 gives (1)%2=1, so odd_bg is shown; i=1 gives
            // even_bg.
            bool flag = ((i + 1) % 2) == 0;
            base.m_ui_container[containerTransform]["even_bg"].active = flag;
            base.m_ui_container[containerTransform]["odd_bg"].active = !flag;
        }
        // Runs after every row is created, so the background height is measured from the final
        // list.
        UiUtil.SetBackgroundHeight(base.m_ui_container[buff_root]["item_list_root"].transform, base.m_ui_container[buff_root]["item_root"]["item_bg"].transform, 6, 0f, true, 0, 0x7fffffff);
        UiUtil.SetWidgetUpDown(base.m_ui_container[buff_root]["buff_title_item"].transform, base.m_ui_container[buff_root]["item_root"].transform, 0f, true);
    }

    private void SetEquipForgeRoot(Transform equip_forge_root, bool can_forge, bool show_display)
    {
        base.m_ui_container[equip_forge_root].active = false;
    }

    /// <summary>
    /// Loops over buttons 1 to 6 and indexes forge_chance_list and the size list by i. Both lists
    /// therefore need at least 7 entries, and index 0 is never read here.
    /// </summary>
    private void SetEquipQualityRoot(Transform quality_root, int select_quality_index, List<float> forge_chance_list, int equip_category, bool set_size = true, bool show_quality = true)
    {
        if (!show_quality)
        {
            base.m_ui_container[quality_root].active = false;
        }
        else
        {
            List<int> qualityBgSize = EquipmentModel.GetQualityBgSize(forge_chance_list, 0x299);
            UITransform item_bg = null;
            for (int i = 1; i <= 6; i++)
            {
                Transform containerTransform = base.m_ui_container[quality_root][Util.AddParam(i) + "equip_item_quality_btn"].transform;
                if (equip_category == 0)
                {
                    // Category 0 shows each tier's forge chance; other categories show the tier
                    // number instead.
                    base.m_ui_container[containerTransform]["desc"].text = DocmData.GetEscLabel(5, forge_chance_list[i].ToString());
                }
                else
                {
                    base.m_ui_container[containerTransform]["desc"].text = DocmData.GetEscLabel(6, i.ToString());
                }
                bool flag = (i == select_quality_index) ? true : false;
                if (flag)
                {
                    item_bg = base.m_ui_container[containerTransform]["tab_selected_bg"];
                }
                // Both backgrounds are hidden on every button. Only the selected button's selected
                // background is shown again after the loop, and none is shown if
                // select_quality_index is outside 1 to 6.
                base.m_ui_container[containerTransform]["tab_selected_bg"].active = false;
                base.m_ui_container[containerTransform]["tab_unselect_bg"].active = false;
                // Passing false keeps the existing sizes and positions, which the quality-button
                // handler relies on.
                if (set_size)
                {
                    base.m_ui_container[containerTransform]["tab_selected_bg"].tex_size = new Vector2((float) (qualityBgSize[i] + 12), 50f);
                    base.m_ui_container[containerTransform].tex_size = new Vector2((float) qualityBgSize[i], 38f);
                    base.m_ui_container[containerTransform].boxcollider.size = new Vector3((float) qualityBgSize[i], 50f, 0f);
                    if (i == 1)
                    {
                        // The first button is offset by half its extra width beyond 90, using
                        // integer division. A width of 120 gives 69+15=84, and a width of 91 gives
                        // 69.
                        base.m_ui_container[containerTransform].transform.localPosition = new Vector3(69f + ((qualityBgSize[i] - 90) / 2), 0f, 0f);
                    }
                    else
                    {
                        // Every later button is placed to the right of the previous one with a
                        // 3-unit gap, so the buttons must be laid out in order.
                        UiUtil.SetWidgetLeftRight(base.m_ui_container[quality_root][Util.AddParam(i - 1) + "equip_item_quality_btn"].transform, base.m_ui_container[containerTransform].transform, 3f, true);
                    }
                }
            }
            if (item_bg != null)
            {
                item_bg.active = true;
            }
        }
    }

    /// <summary>
    /// Hidden when all requirements are met. Otherwise the first unmet check in a fixed order
    /// chooses the tab: dragon level first, then material for category 0, or soul then fragment for
    /// other categories. If none of the checked flags fails, no tab is set.
    /// </summary>
    private void SetEquipRequireStatusRoot(Transform require_status_root, ScrollsEquipBrief scroll_brief)
    {
        base.m_ui_container[require_status_root].active = true;
        if (scroll_brief.m_ge.m_is_meeted)
        {
            base.m_ui_container[require_status_root].active = false;
        }
        else
        {
            TabGroupGameobject component = require_status_root.GetComponent<TabGroupGameobject>();
            if (!scroll_brief.m_ge.m_is_dragon_lv_meeted)
            {
                component.SetTab("dragon_lv_not_meet_status");
                base.m_ui_container[require_status_root]["dragon_lv_not_meet_status"].text = DocmData.GetEscLabel(0xc0d0, scroll_brief.m_ge.m_forge_level.ToString());
            }
            else if (scroll_brief.m_ge.m_category == 0)
            {
                if (!scroll_brief.m_ge.m_is_mat_meeted)
                {
                    component.SetTab("lack_material_status");
                }
            }
            else if (!scroll_brief.m_ge.m_is_soul_meeted)
            {
                component.SetTab("lack_soul_status");
            }
            else if (!scroll_brief.m_ge.m_is_fragment_meeted)
            {
                component.SetTab("lack_fragment_status");
            }
        }
    }

    private void SetNormalRequireRoot(Transform require_root, List<Requirement> require_list, List<Matter> mat_list)
    {
        base.m_ui_container[require_root].active = false;
    }

    private void SetRequireItem(Transform trans, int index)
    {
        base.m_ui_container[trans]["icon"].icon = string.Empty;
        base.m_ui_container[trans]["name_desc"].text = "name_desc";
        base.m_ui_container[trans]["guide_btn"]["desc"].text = "desc";
        base.m_ui_container[trans]["matter_status"]["quality_icon"].icon = string.Empty;
    }

    /// <summary>
    /// Both values are unboxed as int, so the Hashtable must hold boxed ints under both keys.
    /// Scroll type 0 chooses by suit filter: 0 gives normal, 1 gives not-soul-suit, and any other
    /// value highlights nothing. Type 1 gives soul, and any other type gives all.
    /// </summary>
    private void SetScrollBtnGroup(Hashtable param)
    {
        int num = (int) param["scroll_type"];
        int num2 = (int) param["suit_filter_type"];
        switch (num)
        {
            case 0:
                if (num2 != 0)
                {
                    if (num2 == 1)
                    {
                        base.m_ui_container["scroll_btn_group"]["not_soul_suit_group_btn"].SetButton();
                    }
                    return;
                }
                base.m_ui_container["scroll_btn_group"]["normal_group_btn"].SetButton();
                break;

            case 1:
                base.m_ui_container["scroll_btn_group"]["soul_group_btn"].SetButton();
                break;

            default:
                base.m_ui_container["scroll_btn_group"]["all_group_btn"].SetButton();
                break;
        }
    }

    private void SetScrollsDesignPage(Hashtable hash_param)
    {
        // Cancels the earlier repeating check before the new one is scheduled below, so repeated
        // refreshes do not stack timers.
        base.CancelInvoke("UpdateScrollsDesignPage");
        this.m_forge_scrolls_forge_window_tab_group.SetTab("scrolls_design_page");
        this.SetScrollBtnGroup(hash_param);
        base.m_ui_container["window_top_root"]["title"].text = DocmData.GetLabel(0xc0c6);
        // Stores references from hash_param rather than copies; later handlers may replace the
        // dictionaries again.
        this.m_scrolls_equip_list = (List<ScrollsEquipBrief>)hash_param["scrolls_equip_list"];
        this.m_select_quality_dic = (Dictionary<int, int>)hash_param["select_quality_dic"];
        this.m_require_display_dic = (Dictionary<int, bool>)hash_param["require_display_dic"];
        this.m_tran_name_list = new List<string>();
        for (int i = 0; i < this.m_scrolls_equip_list.Count; i++)
        {
            this.m_tran_name_list.Add("scrolls_equip_item");
        }
        // When re_pos is absent, forward defaults to true.
        bool forward = !hash_param.ContainsKey("re_pos") || ((bool)hash_param["re_pos"]);
        this.m_scrolls_equip_list_panel_inst.SetItemListByMaxIdx(this.m_tran_name_list, forward, false, null, true, false);
        // The empty-list status is shown when the list has zero entries.
        base.m_ui_container["non_scrolls_list_status"].active = this.m_scrolls_equip_list.Count <= 0;
        this.SetVipForgeBtnStatus(hash_param);
        // Polls once per second after a one-second delay, only to stop itself once the page is
        // inactive.
        base.InvokeRepeating("UpdateScrollsDesignPage", 1f, 1f);
    }

    private void UpdateScrollsDesignPage()
    {
        if (!base.m_ui_container["scrolls_design_page"].active)
        {
            base.CancelInvoke("UpdateScrollsDesignPage");
        }
    }

    /// <summary>
    /// Scroll type 0 hides the VIP button and moves the material button to x=0. Any other type
    /// shows the VIP button and moves the material button to x=-37. The y and z positions are kept
    /// in both cases.
    /// </summary>
    private void SetVipForgeBtnStatus(Hashtable hash_param)
    {
        int num = (int) hash_param["scroll_type"];
        if (num == 0)
        {
            base.m_ui_container["footer"]["vip_forge_btn"].active = false;
            Vector3 localPosition = base.m_ui_container["footer"]["get_material_btn"].transform.localPosition;
            base.m_ui_container["footer"]["get_material_btn"].transform.localPosition = new Vector3(0f, localPosition.y, localPosition.z);
        }
        else
        {
            base.m_ui_container["footer"]["vip_forge_btn"].active = true;
            Vector3 vector2 = base.m_ui_container["footer"]["get_material_btn"].transform.localPosition;
            base.m_ui_container["footer"]["get_material_btn"].transform.localPosition = new Vector3(-37f, vector2.y, vector2.z);
        }
    }

    public override void view_init(Hashtable hash_param)
    {
        base.view_init(hash_param);
        base.m_ui_container.Prepare(needAddWidgetObj);
        this.m_play_tween = base.m_trans.GetComponent<UIPlayTween>();
        this.m_play_tween.tweenTarget = base.m_trans.gameObject;
        this.m_forge_scrolls_forge_window_tab_group.AddTab(base.m_ui_container["scrolls_design_page"].transform);
        // SetScrollsEquipItem becomes the item callback, so every list refresh renders entries
        // through it.
        this.m_scrolls_equip_list_panel_inst.Init(base.m_ui_container["scrolls_equip_list_panel"].transform, base.m_ui_container["scrolls_equip_list_root"].transform, new DynamicScrollObjList.SetItemValueDelegate(this.SetScrollsEquipItem), DynamicScrollObjList.ScrollDirection.Vertical, null, null, null, 0, 50, false, null, null);
    }

    /// <summary>
    /// Unlike SetScrollsDesignPage, this handler requires the re_pos key because the value is
    /// unboxed directly. It reuses the existing name list, so the entry count stays the same.
    /// </summary>
    public void view_display_btn(Hashtable hash_param)
    {
        this.m_require_display_dic = (Dictionary< int, bool >)hash_param["require_display_dic"];
        bool forward = (bool) hash_param["re_pos"];
        this.m_scrolls_equip_list_panel_inst.SetItemListByMaxIdx(this.m_tran_name_list, forward, false, null, true, false);
    }

    public void view_scrolls_design_page(Hashtable hash_param)
    {
        this.SetScrollsDesignPage(hash_param);
    }

    public void view_scrolls_design_page_back_btn(Hashtable hash_param)
    {
    }

    /// <summary>
    /// List callback for one entry. Each scroll id must be present in both dictionaries, or a
    /// KeyNotFoundException is thrown.
    /// </summary>
    private void SetScrollsEquipItem(Transform trans, int index)
    {
        if (trans.name == "scrolls_equip_item")
        {
            ScrollsEquipBrief brief = this.m_scrolls_equip_list[index];
            // Renames the entry by prefixing its scroll id.
            base.m_ui_container[trans].transform.name = Util.AddParam(brief.m_sb.m_id) + "scrolls_equip_item";
            Transform equip_base_root = base.m_ui_container[trans]["equip_base_root"].transform;
            this.SetEquipBaseRoot(equip_base_root, brief.m_sb, brief.m_ge, brief.m_can_forge);
            List<EquipBuffBrief> equip_buff_list = brief.m_display_buff_list[this.m_select_quality_dic[brief.m_sb.m_id] - 1];
            Transform buff_root = base.m_ui_container[trans]["equip_buff_root"].transform;
            // The buff title uses the highest-chance quality only when requirements are met;
            // otherwise 0 keeps the default title.
            this.SetEquipBuffRoot(buff_root, equip_buff_list, brief.m_ge.m_is_meeted ? brief.m_max_chance_index : 0);
            Transform quality_root = base.m_ui_container[trans]["equip_quality_root"].transform;
            // The quality row is shown only when requirements are met.
            this.SetEquipQualityRoot(quality_root, this.m_select_quality_dic[brief.m_sb.m_id], brief.m_forge_chance_list, brief.m_ge.m_category, true, brief.m_ge.m_is_meeted);
            Transform equip_forge_root = base.m_ui_container[trans]["equip_forge_root"].transform;
            this.SetEquipForgeRoot(equip_forge_root, brief.m_ge.m_is_meeted, this.m_require_display_dic[brief.m_sb.m_id]);
            Transform require_root = base.m_ui_container[trans]["equip_require_root"].transform;
            if (this.m_require_display_dic[brief.m_sb.m_id])
            {
                this.SetNormalRequireRoot(require_root, brief.m_ge.m_require_list, brief.m_mat_list);
            }
            else
            {
                base.m_ui_container[require_root].active = false;
            }
            Transform require_status_root = base.m_ui_container[trans]["equip_require_status_root"].transform;
            this.SetEquipRequireStatusRoot(require_status_root, brief);
            // Stacks the sections vertically with 10-unit gaps: base, then quality, then status,
            // then buffs. Each step depends on the previous one being placed first.
            UiUtil.SetWidgetUpDown(equip_base_root, quality_root, 10f, true);
            UiUtil.SetWidgetUpDown(quality_root, require_status_root, 10f, true);
            UiUtil.SetWidgetUpDown(require_status_root, buff_root, 10f, true);
            // Shrinks the background before measuring, so the bounds reflect the content rather
            // than the old background. Content 300 units tall gives a background height of 315.
            base.m_ui_container[trans]["item_bg"].tex_size = new Vector2(722f, 10f);
            Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(trans);
            base.m_ui_container[trans]["item_bg"].tex_size = new Vector2(722f, bounds.size.y + 15f);
        }
    }

    public void view_filter_btn(Hashtable hash_param)
    {
       
    }

    public void view_guide_btn(Hashtable hash_param)
    {
    }

    public void view_normal_can_forge_btn(Hashtable hash_param)
    {
    }

    public void view_scrolls_bag_btn(Hashtable hash_param)
    {
  
    }

    public void view_scrolls_design_help_btn(Hashtable hash_param)
    {
    }

    /// <summary>
    /// Redraws only the base, buff and quality sections of one entry. set_size is false, so button
    /// layout, vertical stacking and background height are left as they were. The buff title gets
    /// the selected quality rather than the highest-chance index.
    /// </summary>
    public void view__d_equip_item_quality_btn(Hashtable hash_param)
    {
        this.m_select_quality_dic = (Dictionary<int, int>)hash_param["select_quality_dic"];
        ScrollsEquipBrief brief = (ScrollsEquipBrief) hash_param["scrolls_equip_brief"];
        Transform trans = (Transform) hash_param["trans"];
        Transform equip_base_root = base.m_ui_container[trans]["equip_base_root"].transform;
        this.SetEquipBaseRoot(equip_base_root, brief.m_sb, brief.m_ge, brief.m_can_forge);
        List<EquipBuffBrief> equip_buff_list = brief.m_display_buff_list[this.m_select_quality_dic[brief.m_sb.m_id] - 1];
        Transform buff_root = base.m_ui_container[trans]["equip_buff_root"].transform;
        this.SetEquipBuffRoot(buff_root, equip_buff_list, this.m_select_quality_dic[brief.m_sb.m_id]);
        Transform quality_root = base.m_ui_container[trans]["equip_quality_root"].transform;
        this.SetEquipQualityRoot(quality_root, this.m_select_quality_dic[brief.m_sb.m_id], brief.m_forge_chance_list, brief.m_ge.m_category, false, true);
    }
}
