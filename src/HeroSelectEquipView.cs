/*
 * Shows an equipment picker for one hero equipment position. The caller's parameters supply the
 * position, the candidate pieces, the selected piece and its buff comparison. From these the view
 * fills a grid of pieces, a sorted buff list with category headers, a set name, and one of six
 * action-state tabs. view_hero_select_equip_page builds the page and starts a once-per-second
 * timer that refreshes countdowns on timed pieces, and view__d_equip_item redraws after a new
 * selection. Grid rows and buff rows are filled on demand by the SetEquipItem and SetEquipBuffItem
 * callbacks, which read the lists held in fields.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HeroSelectEquipView : WindowBaseView
{
    /// <summary>
    /// Tween on the window root; view_open plays it forward and view_close plays it back, and
    /// view_init requires the component to exist.
    /// </summary>
    private UIPlayTween m_play_tween;
    /// <summary>
    /// Equipment position this page edits, read from "equip_pos"; it is compared against each
    /// piece's m_plan_pos to tell "worn here" from "worn elsewhere".
    /// </summary>
    private int m_equip_pos = 0;
    /// <summary>
    /// Comes from "has_dressed"; when set, an unplanned piece that meets the level shows the
    /// replace state instead of the wear state.
    /// </summary>
    private bool m_has_dressed = false;

    /// <summary>
    /// Controller name used when building the broadcast actions for opening, refreshing and closing
    /// this page.
    /// </summary>
    private const string action = "HeroSelectEquip";

    /// <summary>
    /// The three tab groups switch visible children: the whole page, the have-equipment versus
    /// no-equipment panels, and the six action-state panels registered in view_init.
    /// </summary>
    private TabGroup m_hero_select_equip_tab_group = new TabGroup();      // 左下角装备tab group
    private TabGroup m_select_equip_tab_group = new TabGroup();          // 没有装备状态tabgroup
    private TabGroup m_select_equip_status_root = new TabGroup();        // 选择装备状态

    private InstantianObjList m_equip_list_panel_inst = new InstantianObjList();
    private DynamicScrollObjList m_equip_buff_dyn_list = new DynamicScrollObjList();
    /// <summary>
    /// Set id of the selected piece; SetSuitStatus treats 0 as "no set" and any other value as a
    /// set whose name is looked up.
    /// </summary>
    private int m_suit_id = -1;
    /// <summary>
    /// Candidate pieces shown in the grid; SetEquipItem indexes it by row index, so it must not be
    /// replaced while the grid is drawn against a different count.
    /// </summary>
    private List<SvrEquipment> m_svr_equip_list = new List<SvrEquipment>();

    /// <summary>
    /// Grid rows that currently show a timed piece, keyed by the row's Transform so the timer can
    /// rewrite that row's countdown; it is rebuilt each time the grid is redrawn.
    /// </summary>
    private Dictionary<Transform, SvrEquipment> m_weared_soul_equips = new Dictionary<Transform, SvrEquipment>();
    private SvrEquipment m_cur_select_equip = default(SvrEquipment);
    /// <summary>
    /// Buff comparison entries grouped by buff type, flattened and sorted in
    /// SetEquipBuffListScrollView.
    /// </summary>
    Dictionary<int, List<EquipBuffBrief>> m_equip_compare_dic = new Dictionary<int, List<EquipBuffBrief>>();
    /// <summary>
    /// After SetEquipBuffListScrollView this holds header and buff entries in display order, one
    /// per row, and SetEquipBuffItem indexes it directly.
    /// </summary>
    List<EquipBuffBrief> m_buff_cmp_brief_list = new List<EquipBuffBrief>();

    /// <summary>
    /// Widget names registered with the UI container in view_init before any lookup by name.
    /// </summary>
    private static string[] needAddWidgetObj = 
    {
        "hero_select_equip_page",
        "select_equip_tab_group",
        "have_equip_tab_status",
        "no_equip_tab_status",

        "lock_item_bg",
        "filter_root",
        "footer_bg",
    };

    public override void view_init(Hashtable hash_param)
    {
        base.view_init(hash_param);
        // Widgets must be prepared before the lookups below, which fetch them by name.
        this.m_ui_container.Prepare(needAddWidgetObj);
        m_play_tween = m_trans.GetComponent<UIPlayTween>();
        m_play_tween.tweenTarget = this.m_trans.gameObject;

        m_hero_select_equip_tab_group.AddTab(m_ui_container["hero_select_equip_page"].transform);

        m_select_equip_tab_group.AddTab(m_ui_container["select_equip_tab_group"]["have_equip_tab_status"].transform);
        m_select_equip_tab_group.AddTab(m_ui_container["select_equip_tab_group"]["no_equip_tab_status"].transform);
        // 有装备的List
        m_equip_list_panel_inst.Init(
            m_ui_container["equip_list_panel"].transform,
            m_ui_container["equip_list_root"].transform,
            null,
            240,
            184,
            4,
            InstantianObjList.ScrollDirection.Vertical,
            false
        );
        // Rows are created lazily: SetEquipItem is called for each row as it needs content.
        m_equip_list_panel_inst.SetDynamic(SetEquipItem);
        
        // The order of these six AddTab calls defines the state panels that
        // SetSelectEquipStatusRoot and the no-selection paths choose between by transform.
        m_select_equip_status_root.AddTab(m_ui_container["hero_select_equip_page"]["equip_put_off_tab_status"].transform);
        m_select_equip_status_root.AddTab(m_ui_container["hero_select_equip_page"]["equip_can_wear_tab_status"].transform);
        m_select_equip_status_root.AddTab(m_ui_container["hero_select_equip_page"]["equip_not_wear_tab_status"].transform);
        m_select_equip_status_root.AddTab(m_ui_container["hero_select_equip_page"]["equip_not_select_tab_status"].transform);
        m_select_equip_status_root.AddTab(m_ui_container["hero_select_equip_page"]["equip_can_replace_tab_status"].transform);
        m_select_equip_status_root.AddTab(m_ui_container["hero_select_equip_page"]["equip_not_replace_tab_status"].transform);

        // buff属性
        m_equip_buff_dyn_list.Init(
            m_ui_container["buff_list_panel"].transform,
            m_ui_container["buff_list_root"].transform,
            SetEquipBuffItem,
            DynamicScrollObjList.ScrollDirection.Vertical
        );

    }

    public override IEnumerator view_open(Hashtable hash_param)
    {
        UiUtil.SetClickable(this.m_trans, true);
        m_ui_container[this.m_trans].active=true;
        this.m_play_tween.Play(true);
        // Passes the open parameters on as the page action, so page content is built from that
        // broadcast and not here.
        MsgManager.Broadcast(MsgHelper.Action(action, "action_hero_select_equip_page"), hash_param);
        yield break;
    }

    public override IEnumerator view_close(Hashtable hash_param)
    {
        // Clicks on the window are turned off during closing, but the collider handed back by
        // SetClickable is switched on again.
        BoxCollider pressed_btn = UiUtil.SetClickable(this.transform, false);
        if (pressed_btn != null)
        {
            pressed_btn.enabled = true;
        }

        // With a tween the panel is hidden by the reverse tween; without one it is hidden at once.
        if(m_play_tween!=null)
        {
            m_play_tween.Play(false);
        }
        else
        {
            m_ui_container[this.m_trans].active=false;
        }
        
        yield break;
    }

    #region private functions
    public void view_hero_select_equip_page(Hashtable hash_param)
    {
        SetHeroSelectEquipPage(hash_param);
    }

    private void SetHeroSelectEquipPage(Hashtable hash_param)
    {
        // Cancels any earlier repeating refresh so rebuilding the page never leaves two timers
        // running.
        CancelInvoke("UpdateHeroSelectEquipPage");

        IconCtrl.LoadIcon(m_ui_container["footer_bg"].transform, DataUtil.GetIconName(ICON_TYPE.ICON_SMALL_TEXTURE, 65), false);
        IconCtrl.LoadIcon(m_ui_container["filter_root"]["filter_btn"].transform, DataUtil.GetIconName(ICON_TYPE.ICON_SMALL_TEXTURE, 20), false);
        m_hero_select_equip_tab_group.SetTab("hero_select_equip_page");
        // These casts expect every key to be present with the right type; a missing "equip_pos" or
        // "has_dressed" would fail to unbox.
        m_equip_pos = (int)hash_param["equip_pos"];
        m_has_dressed = (bool)hash_param["has_dressed"];
        m_svr_equip_list = (List<SvrEquipment>)hash_param["svr_equip_list"];
        m_cur_select_equip = (SvrEquipment)hash_param["cur_select_equip"];
        m_equip_compare_dic = (Dictionary<int, List<EquipBuffBrief>>)hash_param["compare_dic"];

        DocmBaseData.EquipmentParts data = new DocmBaseData.EquipmentParts();
        // If the position has no parts record, the title shows the raw position number in place of
        // a name.
        if (!DocmData.TryEquipmentPartsById(m_equip_pos, ref data))
        {
            m_ui_container["window_top_root"]["title_desc"].text = "parts name : " + m_equip_pos + " not exist";
        }
        else
        {
            m_ui_container["window_top_root"]["title_desc"].text = data.name;
        }

        // An empty candidate list shows the no-equipment panel and hides the selection info;
        // otherwise the grid is built.
        if (m_svr_equip_list.Count > 0)
        {
            SetHaveEquipTabStatus(hash_param);
        }
        else
        {
            SetNoEquipTabStatus(hash_param);
        }

        m_suit_id = EquipmentModel.GetGameEquipSuitIdByEquipId(m_cur_select_equip.m_id);
        // Runs after the tab status is set, because SetSuitStatus draws only while the selection
        // info root is active.
        SetSuitStatus();
        // First refresh one second after building, then every second, until the page is hidden.
        InvokeRepeating("UpdateHeroSelectEquipPage", 1f, 1f);
    }


    private void SetSuitStatus()
    {
        // Nothing is drawn while the selection info is hidden, for example when no piece is
        // selected.
        if (m_ui_container["select_equip_info_root"].active)
        {
            if (m_suit_id == 0)
            {
                m_ui_container["select_equip_info_root"]["equip_set_tab_group"]["no_set_status"].SetTab();
            }
            else
            {
                m_ui_container["select_equip_info_root"]["equip_set_tab_group"]["have_set_status"].SetTab();
                string name = DocmData.GetEquipmentSetNameById(m_suit_id);
                m_ui_container["select_equip_info_root"]["equip_set_tab_group"]["have_set_status"]["set_desc"].text = name;
            }
        }
    }

    /// <summary>
    /// Timer callback: stops itself once the page is inactive, asks for a close when the dragon can
    /// no longer be operated, and otherwise updates each timed row's remaining time.
    /// </summary>
    private void UpdateHeroSelectEquipPage()
    {
        if (!m_ui_container["hero_select_equip_page"].active)
        {
            CancelInvoke("UpdateHeroSelectEquipPage");
            return;
        }

        if (!DragonModel.CanOperateDragon())
        {
            MsgManager.Broadcast(MsgHelper.Action(action, "action_close"), null);
        }

        // On the first timed piece whose time has run out, the page action is broadcast again with
        // only the position, and the loop stops, so the remaining rows are not updated this tick.
        foreach (var soul_equip_item in m_weared_soul_equips.Keys)
        {
            SvrEquipment soul_equip = m_weared_soul_equips[soul_equip_item];
            long left_time = soul_equip.m_end_time - TimerManager.GameTime();
            if (left_time <= 0)
            {
                CancelInvoke("UpdateForgePackPage");
                Hashtable hash_map = new Hashtable();
                hash_map.Add("equip_pos", m_equip_pos);
                MsgManager.Broadcast(MsgHelper.Action(action, "action_hero_select_equip_page"), hash_map);
                return;
            }

            // Remaining seconds are cast to int before formatting as hours, minutes and seconds.
            m_ui_container[soul_equip_item]["soul_status"]["time_left_desc"].text = Util.SecToHMS((int)left_time);
        }
    }

    public void view_hero_select_equip_back_btn(Hashtable hash_param)
    {
    }

    private void SetHaveEquipTabStatus(Hashtable hash_param)
    {
        // EquipList目前只有一页
        m_select_equip_tab_group.SetTab("have_equip_tab_status");
        
        
        // Cleared before the grid is rebuilt, since SetEquipItem re-registers every timed row it
        // draws.
        m_weared_soul_equips = new Dictionary<Transform, SvrEquipment>();
        SetListItem(m_equip_list_panel_inst, m_svr_equip_list.Count, true, true);

        // An m_svr_equip_id of -1 means no piece is selected; the info panel is then hidden and
        // the "not selected" state is shown.
        if (m_cur_select_equip.m_svr_equip_id != -1)
        {
            SetSelectEquipInfoRoot(hash_param);
            SetSelectEquipStatusRoot();
        }
        else
        {

            m_ui_container["select_equip_info_root"].active = false;
            m_select_equip_status_root.SetTab(m_ui_container["hero_select_equip_page"]["equip_not_select_tab_status"].transform);
        }
    }

    /// <summary>
    /// Fills the selected piece's name and required level, colours the level by whether the dragon
    /// meets it, and picks an action state. Example: m_plan_pos -1, level met, m_has_dressed true
    /// gives the replace state; m_plan_pos equal to m_equip_pos gives the take-off state.
    /// </summary>
    private void SetSelectEquipStatusRoot()
    {
        int dragon_level = DragonModel.GetSelfDragonLevel();
        m_ui_container["select_equip_info_root"]["equip_name_desc"].text = m_cur_select_equip.m_baisc.m_name;
        m_ui_container["select_equip_info_root"]["equip_lv_desc"].text = DocmData.GetEscLabel(73, m_cur_select_equip.m_ge.m_require_level.ToString());
        // The level label uses one colour when the dragon level reaches the requirement and
        // another when it falls short.
        if (dragon_level >= m_cur_select_equip.m_ge.m_require_level)
        {
            m_ui_container["select_equip_info_root"]["equip_lv_desc"].color = UiUtil.IntToColor("#005A05");
        }
        else
        {
            m_ui_container["select_equip_info_root"]["equip_lv_desc"].color = UiUtil.IntToColor("#8A0808");
        }
        UiUtil.MergeTwoLabels(
            m_ui_container["select_equip_info_root"]["equip_name_desc"].transform,
            m_ui_container["select_equip_info_root"]["equip_lv_desc"].transform
        );


        // A piece already planned to any position can only be taken off, and only from its own
        // position.
        if (m_cur_select_equip.m_plan_pos != -1)
        {
            if (m_cur_select_equip.m_plan_pos == m_equip_pos)
            {
                // 设置了当前装备，不能替换，不能装备
                m_select_equip_status_root.SetTab(m_ui_container["hero_select_equip_page"]["equip_put_off_tab_status"].transform);
            }
            else
            {
                // 设置了其他装备，不能替换，不能装备
                m_select_equip_status_root.SetTab(m_ui_container["hero_select_equip_page"]["equip_not_wear_tab_status"].transform);
            }
        }
        else
        {
            if (dragon_level >= m_cur_select_equip.m_ge.m_require_level)
            {
                if (m_has_dressed)
                {
                    // 设置了其他装备，等级符合，能替换，不能装备
                    m_select_equip_status_root.SetTab(m_ui_container["hero_select_equip_page"]["equip_can_replace_tab_status"].transform);
                }
                else
                {
                    // 未设置其他装备，等级符合，能替换，能装备
                    m_select_equip_status_root.SetTab(m_ui_container["hero_select_equip_page"]["equip_can_wear_tab_status"].transform);
                }
            }
            else
            {
                if (m_has_dressed)
                {
                    // 设置了其他装备，等级不符合，不能替换，不能装备
                    m_select_equip_status_root.SetTab(m_ui_container["hero_select_equip_page"]["equip_not_replace_tab_status"].transform);
                }
                else
                {
                    // 未设置其他装备，等级不符合，不能替换，不能装备
                    m_select_equip_status_root.SetTab(m_ui_container["hero_select_equip_page"]["equip_not_wear_tab_status"].transform);
                }
            }
        }
    }

    public void view__d_equip_item(Hashtable hash_param)
    {
        // Only the selection and comparison data are refreshed here; the candidate list and
        // position keep their values from the last page build.
        m_cur_select_equip = (SvrEquipment)hash_param["cur_select_equip"];
        m_equip_compare_dic = (Dictionary<int, List<EquipBuffBrief>>)hash_param["compare_dic"];
        m_weared_soul_equips = new Dictionary<Transform, SvrEquipment>(); // 可能会佩戴对应装备上元素水晶，导致soul列表添加对应的equip，需要清空重新添加
        m_suit_id = EquipmentModel.GetGameEquipSuitIdByEquipId(m_cur_select_equip.m_id);

        SetSelectEquipInfoRoot(hash_param);
        // Redraws the grid with the same item count so the selected highlight moves, passing false
        // for re_pos, unlike the first build.
        SetListItem(m_equip_list_panel_inst, m_svr_equip_list.Count, false, true);
        SetSelectEquipStatusRoot();
        SetSuitStatus();
    }

    /// <summary>
    /// Row callback for the grid: indices past the end of the candidate list show the empty slot,
    /// since SetListItem pads the grid above the item count.
    /// </summary>
    private void SetEquipItem(Transform trans, int index)
    {
        if (index < m_svr_equip_list.Count)
        {
            m_ui_container[trans]["mat_root"].SetTab();
            SvrEquipment equip = m_svr_equip_list[index];
            // Embeds the server equipment id in the row name.
            trans.name = Util.AddParam(equip.m_svr_equip_id) + "equip_item";
            // 设置equip icon
            m_ui_container[trans]["icon"].icon = equip.m_baisc.m_icon_name;
            // 设置品质边框
            m_ui_container[trans]["quality_icon"].icon = equip.m_baisc.m_quality_icon;
            // 镶嵌水晶装备的水晶个数
            for (int i = 0; i < equip.m_crystal_list.Count && i < 4; ++i)
            {
                // A crystal id of -1 marks an empty slot, whose crystal info is hidden.
                Matter crystal = equip.m_crystal_list[i];
                if (crystal.m_id == -1)
                {
                    m_ui_container[trans][Util.AddParam(i) + "slot_crystal_info"].active = false;
                }
                else
                {
                    m_ui_container[trans][Util.AddParam(i) + "slot_crystal_info"].active = true;
                    m_ui_container[trans][Util.AddParam(i) + "slot_crystal_info"]["icon"].icon = crystal.m_icon_name;
                }
                // The lock icon for the fourth slot is updated only when the crystal list has at
                // least four entries; it hides once the research for that position and category
                // has a level above zero.
                if (i == 3)
                {
                    if (ResearchModel.GetLevel(EquipmentModel.GetSpecialSlotResearchIdByPos(equip.m_ge.m_pos, equip.m_ge.m_category)) > 0)
                    {
                        m_ui_container[trans]["lock_icon"].active = false;
                    }
                    else
                    {
                        m_ui_container[trans]["lock_icon"].active = true;
                    }
                }
            }

            bool is_selected = equip.m_svr_equip_id == m_cur_select_equip.m_svr_equip_id ? true : false;
            m_ui_container[trans]["tab_selected_status"].active = is_selected;
            m_ui_container[trans]["tab_unselect_status"].active = !is_selected;

            bool is_soul_equip = equip.m_status == 2 ? true : false;
            bool is_template_equip = equip.m_ge.m_category == 1;
            bool same_pos = equip.m_plan_pos == m_equip_pos;
            bool has_planed = !(equip.m_plan_pos == -1);

            m_ui_container[trans]["normal_status"].active = true;
            m_ui_container[trans]["wear_status"].active = has_planed && same_pos;
            m_ui_container[trans]["other_wear_status"].active = has_planed && !same_pos;
            m_ui_container[trans]["unwear_status"].active = !has_planed;
            m_ui_container[trans]["equip_name_desc"].text = equip.m_baisc.m_name;


            // Rows of pieces planned to another position are not clickable.
            m_ui_container[trans].clickable = !has_planed || same_pos ? true : false;

            if (is_template_equip)
            {
                m_ui_container[trans]["soul_status"].SetTab();
                long left_time;
                // Timed pieces show time left until m_end_time; a timed-category piece without an
                // end time shows m_up_effect_time as its duration.
                if (is_soul_equip || equip.m_end_time > 0)
                {
                    left_time = equip.m_end_time - TimerManager.GameTime();
                }
                else
                {
                    left_time = equip.m_up_effect_time;
                }
                m_ui_container[trans]["soul_status"]["time_left_desc"].text = Util.SecToHMS((int)left_time);
            }
            else
            {
                m_ui_container[trans]["normal_status"].SetTab();
            }

            // Rows with a running timer are registered for the per-second refresh; any earlier
            // entry for this reused row Transform is removed first, since Dictionary.Add throws on
            // an existing key.
            if ((is_soul_equip && is_template_equip) || (is_template_equip && equip.m_end_time > 0))
            {
                if (m_weared_soul_equips.ContainsKey(trans))
                {
                    m_weared_soul_equips.Remove(trans);
                }
                m_weared_soul_equips.Add(trans, equip);
            }

            int dragon_level = DragonModel.GetSelfDragonLevel();
            m_ui_container[trans]["require_level_desc"].text = DocmData.GetEscLabel(14, equip.m_ge.m_require_level.ToString());
            // Besides the red style, a shortfall also sets an explicit colour; the green case
            // relies on its style alone.
            if(dragon_level >= equip.m_ge.m_require_level)
            {
                m_ui_container[trans]["require_level_desc"].labelStyle = LabelStyle.Green20N;
            }
            else
            {
                m_ui_container[trans]["require_level_desc"].labelStyle = LabelStyle.Red20N;
                m_ui_container[trans]["require_level_desc"].color = UiUtil.IntToColor("#FF2A00");
            }   
        }
        else
        {
            m_ui_container[trans]["empty_mat_root"].SetTab();
        }
    }

    /// <summary>
    /// Sizes the grid to at least 28 slots and otherwise to the item count rounded up to a multiple
    /// of 4. Example: 5 items give 28, 30 items give (30 + 3) / 4 * 4 = 32, and 0 items give 0.
    /// </summary>
    private void SetListItem(InstantianObjList instan, int count,bool re_pos = true, bool is_muti_camera = false)
    {
        int max_count = 0;
        if (count > 0)
        {
            max_count = count > 28 ? (count + 3) / 4 * 4 : 28;
        }
        instan.SetLayerMaxIdx(max_count, re_pos, is_muti_camera);//设置最大个数
    }

    private void SetNoEquipTabStatus(Hashtable hash_param)
    {
        m_select_equip_tab_group.SetTab("no_equip_tab_status");
        // 状态改变
        m_ui_container["select_equip_info_root"].active = false;
        m_select_equip_status_root.SetTab(m_ui_container["hero_select_equip_page"]["equip_not_select_tab_status"].transform);
    }

    private void SetSelectEquipInfoRoot(Hashtable hash_param)
    {
        m_ui_container["select_equip_info_root"].active = true;
        // 设置 Buff属性列表
        SetEquipBuffListScrollView(hash_param);
    }

    private void SetEquipBuffListScrollView(Hashtable hash_param)
    {
        // Flattens all buff-type groups into one list before sorting.
        m_buff_cmp_brief_list.Clear();
        foreach (int buff_type in m_equip_compare_dic.Keys)
        {
            m_buff_cmp_brief_list.AddRange(m_equip_compare_dic[buff_type]);
        }

        // 根据display_order, template_property_order 进行排序
        m_buff_cmp_brief_list.Sort((x, y) => {
            if(x.m_display_category != y.m_display_category)
            {
                return x.m_display_category.CompareTo(y.m_display_category);
            }
            return x.m_buff_equip_attr_order.CompareTo(y.m_buff_equip_attr_order);
        });

        // Builds two parallel lists: a header entry before each new category, then the buff
        // entries. Example: categories [1, 1, 2] become names [title, item, item, title, item]
        // with five matching entries.
        List<EquipBuffBrief> new_buff_cmp_brief_list = new List<EquipBuffBrief>();
        List<string> obj_name_list = new List<string>();
        int item_display_category = -1;
        for (int i = 0; i < m_buff_cmp_brief_list.Count; ++i)
        {
            if (m_buff_cmp_brief_list[i].m_display_category != item_display_category)
            {
                // Header entries are blank briefs carrying only the display category, which
                // SetEquipBuffItem uses for the title text.
                EquipBuffBrief buff_brief = new EquipBuffBrief();
                obj_name_list.Add("buff_title_item");
                buff_brief.m_display_category = m_buff_cmp_brief_list[i].m_display_category;
                new_buff_cmp_brief_list.Add(buff_brief);
                item_display_category = m_buff_cmp_brief_list[i].m_display_category;
            }
            obj_name_list.Add("buff_item");
            new_buff_cmp_brief_list.Add(m_buff_cmp_brief_list[i]);
        }

        // Replaced before the scroll list is filled so the row callback indexes the list that
        // includes headers.
        m_buff_cmp_brief_list = new_buff_cmp_brief_list;
        
        m_equip_buff_dyn_list.SetItemListByMaxIdx(obj_name_list, true, false, null, true, false);
    }

    /// <summary>
    /// Row callback for the buff list: branches on the two names placed in obj_name_list and reads
    /// the same index from m_buff_cmp_brief_list.
    /// </summary>
    private void SetEquipBuffItem(Transform trans, int item_idx)
    {
        if (trans.name == "buff_title_item") // 标题栏
        {
            EquipBuffBrief buff_brief = m_buff_cmp_brief_list[item_idx];
            m_ui_container[trans]["boost_type_name"].text = BuffInfoModel.GetBuffTitleNameByDisplayCategory(buff_brief.m_display_category);
        }
        else if (trans.name == "buff_item")  // buff item
        {
            EquipBuffBrief buff_brief = m_buff_cmp_brief_list[item_idx];
            m_ui_container[trans]["name_desc"].text = buff_brief.m_name;
            m_ui_container[trans]["sel_desc"].text = DataUtil.GetBuffNumDesc(buff_brief.m_id, buff_brief.m_type, buff_brief.m_max_num);

            // Comparison status 0, 1 and 2 each get their own colour; any other value leaves the
            // label colours unchanged.
            if (buff_brief.m_cmp_status == 0)
            {
                m_ui_container[trans]["name_desc"].color = UiUtil.IntToColor("#4B340EFF");
                m_ui_container[trans]["sel_desc"].color = UiUtil.IntToColor("#4B340EFF");
            }
            else if (buff_brief.m_cmp_status == 1)
            {
                m_ui_container[trans]["name_desc"].color = UiUtil.IntToColor("#127807");
                m_ui_container[trans]["sel_desc"].color = UiUtil.IntToColor("#127807");
            }
            else if (buff_brief.m_cmp_status == 2)
            {
                m_ui_container[trans]["name_desc"].color = UiUtil.IntToColor("#B50D00");
                m_ui_container[trans]["sel_desc"].color = UiUtil.IntToColor("#B50D00");
            }
        }
    }

    /// <summary>
    /// Styles a buff row from a passed brief and comparison status, using label styles instead of
    /// colours, with the same three status values.
    /// </summary>
    private void SetBuffItem(Transform trans, int idx, int buff_compare_status, EquipBuffBrief buff)
    {
        // buff 名字
        m_ui_container[trans]["name_desc"].text = buff.m_name;
        // buff value值
        m_ui_container[trans]["sel_desc"].text = DataUtil.GetBuffNumDesc(buff.m_id, buff.m_type, buff.m_max_num);

        if (buff_compare_status == 0)
        {
            m_ui_container[trans]["name_desc"].labelStyle = LabelStyle.Brown24N;
            m_ui_container[trans]["sel_desc"].labelStyle = LabelStyle.Brown24N;
        }
        else if (buff_compare_status == 1)
        {
            m_ui_container[trans]["name_desc"].labelStyle = LabelStyle.Green24N;
            m_ui_container[trans]["sel_desc"].labelStyle = LabelStyle.Green24N;
        }
        else if (buff_compare_status == 2)
        {
            m_ui_container[trans]["name_desc"].labelStyle = LabelStyle.Red24N;
            m_ui_container[trans]["sel_desc"].labelStyle = LabelStyle.Red24N;
        }
    }
    #endregion

    #region public
    public void view_check_detail_btn(Hashtable hash_param)
    {

    }

    public void view_unload_btn(Hashtable hash_param)
    {

    }

    public void view_wear_btn(Hashtable hash_param)
    {

    }
    #endregion

}
