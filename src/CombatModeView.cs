/*
 * Draws the combat plan list. view_init registers the tab, loads the seven equipment slot prefabs
 * and sets up the scroll view and the item instancer. view_open and view_refresh store the
 * "plan_detail" they receive and call SetModePage. That fills one list item per plan through
 * SetModeItemValue and SetModeEquipmentsInfo and stacks the items vertically. Timed equipment
 * shown with a countdown is kept in m_weared_soul_equips, and UpdateSelfEquipment updates it every
 * second; when one expires it asks the controller to refresh, which redraws everything and
 * restarts the timer.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CombatModeView : WindowBaseView {
    private UIPlayTween play_tween;
    private CameraView m_mode_detail_scroll_view = new CameraView();
    private TabGroup m_page_tab_root = new TabGroup();
    private ObjInstantian m_mode_slot_item = new ObjInstantian();
    private List<Transform> m_mode_slot_tran_list = new List<Transform>();
    private InstantianObjList m_mode_buff_listobj = new InstantianObjList();
    private List<BuffReward> m_mode_buff_list;
    private string equipments_name = "equipment_item";
    private string gem_item_name = "_gem_item";
    private DragonPlanDetail m_hero_plan_detail;
    /// <summary>
    /// Maps each equipped slot's equipment_status node to the timed equipment it shows; it is
    /// rebuilt on every render.
    /// </summary>
    private Dictionary<Transform, SvrEquipment> m_weared_soul_equips = new Dictionary<Transform, SvrEquipment>();

	public override void view_init(Hashtable map) {
        play_tween = m_trans.GetComponent<UIPlayTween>();
        m_ui_container.Prepare(needAddWidgetObj);

        m_page_tab_root.AddTab(m_ui_container["mode_page"].transform);
        LoadDynEquipItem();
        m_mode_detail_scroll_view.Init(m_ui_container["mode_detail_scroll_view"].transform, CameraView.ScrollDirection.Vertical);
        m_mode_slot_item.Init(m_ui_container["mode_list_panel"]["mode_list_root"].transform, 100f, 0f);
	}

    public override IEnumerator view_open(Hashtable map) {
        Util.SetActive(m_trans, true);
        play_tween.Play(true);

        m_hero_plan_detail = (DragonPlanDetail)map["plan_detail"];
        SetModePage();

        yield break;
    }

    public override IEnumerator view_close(Hashtable hash_param) {
        if(play_tween != null)
            play_tween.Play(false);
        else
            m_ui_container[m_trans].active = false;

        yield break;
    }

    #region 方案列表

    /// <summary>
    /// re_pos is passed to UpdateView; view_open uses the default true and view_refresh passes
    /// false.
    /// </summary>
    private void SetModePage(bool re_pos = true) {
        m_page_tab_root.SetTab(m_ui_container["mode_page"].transform);
        SetModeDetailScrollView();
        m_mode_detail_scroll_view.UpdateView(re_pos, false, true);
    }

    private void SetModeDetailScrollView() {

        int max_num = GameData.GetBasicFactor(149);
        // Creates or reuses exactly one list item per plan in m_mode_slot_tran_list.
        m_mode_slot_item.Instantiate(m_hero_plan_detail.m_plan_brief_list.Count, ref m_mode_slot_tran_list, true);

        m_weared_soul_equips = new Dictionary<Transform, SvrEquipment>();
        // Each item is placed below the one before it, so the list order follows
        // m_plan_brief_list.
        for (int i = 0, j = m_hero_plan_detail.m_plan_brief_list.Count; i < j; i++) {
            SetModeItemValue(m_mode_slot_tran_list[i], i);
            if (i > 0)
                UiUtil.SetWidgetUpDown(m_mode_slot_tran_list[i - 1], m_mode_slot_tran_list[i]);
        }
        if (m_hero_plan_detail.m_plan_brief_list.Count > 0) {
            UiUtil.SetWidgetUpDown(m_ui_container["mode_title_root"].transform, m_ui_container["mode_list_panel"].transform);
        }

        // While the plan count is at most max_num, the unlock tip sits below the list. With
        // max_num 3, two plans show the tip and four hide it; with zero plans the title and the
        // tip are both hidden.
        if (m_hero_plan_detail.m_plan_brief_list.Count <= max_num) {
            m_ui_container["mode_page"]["mode_detail_scroll_view"]["unlock_plan_tip_lb"].active = true;
            if (m_hero_plan_detail.m_plan_brief_list.Count > 0) {
                UiUtil.SetWidgetUpDown(m_ui_container["mode_list_panel"].transform, 
                    m_ui_container["mode_page"]["mode_detail_scroll_view"]["unlock_plan_tip_lb"].transform);
            }
            else {
                //无法切换方案，隐藏标题
                m_ui_container["mode_title_root"]["list_title_bg"].active = false;
                m_ui_container["mode_title_root"]["list_title_desc"].active = false;
                m_ui_container["mode_page"]["mode_detail_scroll_view"]["unlock_plan_tip_lb"].active = false;
            }
        }
        else {
            m_ui_container["mode_page"]["mode_detail_scroll_view"]["unlock_plan_tip_lb"].active = false;
        }
    }

    private void SetModeItemValue(Transform item_root, int idx) {
        // The 1-based plan id is written into the name, and the controller parses it back on
        // button clicks.
        item_root.name = Util.AddParam(idx + 1) + "mode_list_item";
        DragonPlanBrief brief = m_hero_plan_detail.m_plan_brief_list[idx];

        m_ui_container[item_root]["head_toolbar"]["mode_name_desc"].text = brief.m_plan_name;                     
        UiUtil.SetWidgetLeftRight(m_ui_container[item_root]["head_toolbar"]["mode_name_desc"].transform, 
            m_ui_container[item_root]["head_toolbar"]["rename_btn"].transform, 20f, true);
        SetModeEquipmentsInfo(item_root, brief.m_equip_list, idx + 1);
    }

    private void SetModeEquipmentsInfo(Transform item_root, List<DragonEquip> hero_equip_list, int plan_id) {
        for (int i = 0; i < hero_equip_list.Count; i++) {
            DragonEquipPos equip_pos = hero_equip_list[i].m_equip_pos;
            // Slots are found by m_pos, matching the names LoadDynEquipItem creates for positions
            // 1 to 7.
            UITransform equipments_item = m_ui_container[item_root][Util.AddParam(equip_pos.m_pos) + equipments_name];
            if (equip_pos.m_status == 0) {
                DragonSvrEquipment svr_equip = hero_equip_list[i].m_svr_equip;
                GameEquipment ge = EquipmentModel.GetGameEquipment(svr_equip.m_id);

                //change status
                equipments_item["equipment_status"].active = true;
                equipments_item["no_equipment_status"].active = false;
                equipments_item["lock_status"].active = false;
                equipments_item["equipment_status"]["item_icon"].icon = ge.m_baisc.m_icon_name;
                equipments_item["equipment_status"]["item_quality"].icon = DataUtil.GetIconName(ICON_TYPE.EQUIPMENT_QUALITY, svr_equip.m_level);
                // Draws at most four gem sockets; the last one drawn gets a lock icon based on a
                // research level. With three crystals, socket index 2 is the one checked.
                for (int j = 0, k = Mathf.Min(svr_equip.m_crystal_list.Count, 4); j < k; j++) {
                    string gem_node_name = Util.AddParam(j) + gem_item_name;
                    Matter crystal = svr_equip.m_crystal_list[j];
                    if (j == k - 1) {
                        //检查是否解锁最后一个宝石孔
                        if (ResearchModel.GetLevel(EquipmentModel.GetSpecialSlotResearchIdByPos(ge.m_pos, ge.m_category)) > 0) {
                            equipments_item["equipment_status"]["bottom_gem_info"][gem_node_name]["lock_icon"].active = false;
                        }
                        else {
                            equipments_item["equipment_status"]["bottom_gem_info"][gem_node_name]["lock_icon"].active = true;
                        }
                    }
                    // An m_id of -1 marks an empty socket, whose icon is hidden.
                    if (crystal.m_id == -1) {
                        equipments_item["equipment_status"]["bottom_gem_info"][gem_node_name]["icon"].active = false;
                    }
                    else {
                        equipments_item["equipment_status"]["bottom_gem_info"][gem_node_name]["icon"].active = true;
                        equipments_item["equipment_status"]["bottom_gem_info"][gem_node_name]["icon"].icon = crystal.m_icon_name;
                    }
                }
                //战支装备类型
                if (ge.m_category == 1) {
                    //如果是战支装备
                    equipments_item["equipment_status"]["soul_status"].SetTab();
                    SvrEquipment se = EquipmentModel.GetSvrEquipment(svr_equip.m_svr_equip_id);
                    // Status 2 counts as worn.
                    bool is_wearing = se.m_status == 2 ? true : false;
                    bool is_temporary_soul = se.m_ge.m_category == 1 ? true : false;
                    if (is_temporary_soul) {
                        // When the item is worn or has an end time, the remaining time is end time
                        // minus game time; an end of 1000 at time 400 shows 600s. Otherwise the
                        // full effect duration is shown.
                        long left_time = is_wearing || se.m_end_time > 0 ? se.m_end_time - TimerManager.GameTime()
                            : se.m_up_effect_time;

                        equipments_item["equipment_status"]["soul_status"]["time_left_desc"].text = Util.SecToHMS((int)left_time);
                    }
                    // Only timed items with a running countdown are tracked. The existing key is
                    // removed first because Dictionary.Add throws on a duplicate key.
                    if ((is_wearing && is_temporary_soul) || (is_temporary_soul && se.m_end_time > 0)) {
                        if (m_weared_soul_equips.ContainsKey(equipments_item["equipment_status"].transform)) {
                            m_weared_soul_equips.Remove(equipments_item["equipment_status"].transform);
                        }
                        m_weared_soul_equips.Add(equipments_item["equipment_status"].transform, se);
                    }
                }
                else {
                    equipments_item["equipment_status"]["normal_status"].SetTab();
                }
            }
            else if (equip_pos.m_status == 1) {
                equipments_item["equipment_status"].active = false;
                equipments_item["no_equipment_status"].active = true;
                equipments_item["lock_status"].active = false;
                equipments_item["no_equipment_status"]["item_icon"].icon = DataUtil.GetIconName(ICON_TYPE.EUIPMENT_DEFAULT_TYPE, equip_pos.m_pos);

                bool has_equip = EquipmentModel.HasMorePlanEquipByType(equip_pos.m_pos, plan_id);
                equipments_item["no_equipment_status"]["has_equip_status"].active = has_equip;
            }
            else {
                equipments_item["equipment_status"].active = false;
                equipments_item["no_equipment_status"].active = false;
                equipments_item["lock_status"].active = true;
                equipments_item["lock_status"]["item_icon"].icon = DataUtil.GetIconName(ICON_TYPE.EUIPMENT_DEFAULT_TYPE, equip_pos.m_pos);
            }
        }

        // Cancelling first leaves a single repeating tick, which starts after 1s and then runs
        // every 1s.
        CancelInvoke("UpdateSelfEquipment");
        InvokeRepeating("UpdateSelfEquipment", 1, 1);
    }

    /// <summary>
    /// Stops when the mode page is hidden. When the first tracked item reaches zero, the timer
    /// stops and a refresh is requested instead of updating the rest.
    /// </summary>
    private void UpdateSelfEquipment() {
        if (!m_ui_container["mode_page"].active) {
            CancelInvoke("UpdateSelfEquipment");
            return;
        }
        foreach (Transform t in m_weared_soul_equips.Keys) {
            SvrEquipment se = m_weared_soul_equips[t];
            long left_time = se.m_end_time - TimerManager.GameTime();
            if (left_time <= 0) {
                CancelInvoke("UpdateSelfEquipment");
                MsgManager.Broadcast(MsgHelper.Action("CombatMode", "action_refresh"), new Hashtable());
                return;
            }
            m_ui_container[t]["soul_status"]["time_left_desc"].text = Util.SecToHMS((int)left_time);
        }

    }
    #endregion

    private IEnumerator view_back_btn(Hashtable hash_param) {
        if (play_tween != null)
            play_tween.Play(false);
        else
            m_ui_container[m_trans].active = false;

        yield break;    
    }

    /// <summary>
    /// Keeps the current scroll position by passing re_pos false.
    /// </summary>
    private void view_refresh(Hashtable hash_param) {
        m_hero_plan_detail = (DragonPlanDetail)hash_param["plan_detail"];
        SetModePage(false);
    }

    /// <summary>
    /// Loads the equipment prefab into the seven slot nodes named 1 to 7, which
    /// SetModeEquipmentsInfo later looks up by position.
    /// </summary>
    private void LoadDynEquipItem() {
        for (int i = 1; i <= 7; i++) {
            string equip_item_name = Util.AddParam(i) + equipments_name;
            UiUtil.LoadEquipItemPrefab(m_ui_container["mode_page"]["mode_detail_scroll_view"]["mode_list_panel"]["body_content"][equip_item_name].transform);
        }
    }

    /// <summary>
    /// Passed to m_ui_container.Prepare in view_init; it holds no names.
    /// </summary>
    private static string[] needAddWidgetObj = new string[]{

    };
}
