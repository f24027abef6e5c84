/*
 * Builds and refreshes the hospital window from the table HospitalCtl fills. view_init registers
 * the named widgets, loads the item prefabs and sets up the scrolling wounded list. view_open then
 * fills the capacity bar, the healing tab and the list, in that order. The healing tab is shown or
 * hidden by setting its height scale to 1 or 0, and the widgets below are restacked under it.
 * SetInHealing repeats every second to update the progress bar and countdown, stops once nothing
 * is healing or the tab is hidden, and asks for a full hospital reload when the time runs out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HospitalView : BuildingBaseView {
    public InstantianObjList m_heal_troops_item_list = new InstantianObjList();
    private InstantianObjList m_in_heal_list_item_list = new InstantianObjList();

    /// <summary>
    /// Widget names handed to m_ui_container.Prepare in view_init, before any of them is looked up
    /// by name.
    /// </summary>
    private static string[] needAddWidgetObj = new string[]{
        "heal_list_tab","split_bg",
        "no_wounded_status_root", "heal_status_root", 
        "no_healing_status", "have_healing_status",
        "progress_bar","heal_list_panel","heal_list_root"};

    private UIPlayTween play_tween;
    /// <summary>
    /// Switches the wounded area between the empty-state root and the list root.
    /// </summary>
    private TabGroup tab_heal_group = new TabGroup();
    private TabGroup tab_heal_list_group = new TabGroup();
    private TabGroup tab_heal_item_group = new TabGroup();
    private TabGroup tab_healing_item_group = new TabGroup();
    /// <summary>
    /// Prefab name appended to m_item_path when the list item is loaded.
    /// </summary>
    private string heal_item_name = "troop_list_item";
    private GameObject heal_list_obj;

    InstantianObjList m_heal_list_inst = new InstantianObjList();
    /// <summary>
    /// Replaced from the table on each open or refresh; the empty defaults only cover use before
    /// the first one.
    /// </summary>
    List<TroopWoundedBrief> m_wounded_brief = new List<TroopWoundedBrief>();
    HospitalSpace m_heal = new HospitalSpace();

    LevelHelpInfo m_help_info;
    TroopHealBrief m_troop_healing;
    TroopDetail m_troop_detail;

    Transform m_traning_trans;

    public override void view_init(Hashtable map) {
        base.view_init(map);
        play_tween = m_trans.GetComponent<UIPlayTween>();
        // Widgets must be prepared before the tab group and list below look them up.
        m_ui_container.Prepare(needAddWidgetObj);

        tab_heal_list_group.AddTab(m_ui_container["no_wounded_status_root"].transform);
        tab_heal_list_group.AddTab(m_ui_container["heal_status_root"].transform);

        // Must run before Init, which receives heal_list_obj; calling it later would pass null.
        DynamicLoadNode();

        m_heal_list_inst.Init(m_ui_container["heal_list_panel"].transform,
            m_ui_container["heal_list_root"].transform, heal_list_obj, 320f, 240f,
            3, InstantianObjList.ScrollDirection.Vertical, false);
    }

    public void DynamicLoadNode() {
        heal_list_obj = ResourceManager.LoadInstantiate(
            m_item_path + heal_item_name);
        // The loaded list item is parented under the list root that Init is given next.
        UiUtil.SetParent(heal_list_obj, m_ui_container["heal_list_root"].transform);

        GameObject healing_info_obj = ResourceManager.LoadInstantiate(
            m_item_path + "troop_simple_item");
        // The simple troop item goes under the healing tab's info root.
        UiUtil.SetParent(healing_info_obj,
            m_ui_container["healing_item_tab"]["healing_info_item"]["troop_simple_root"].transform);
    }

    public override IEnumerator view_open(Hashtable map) {
        // Makes the window clickable and active and plays its tween forward before any content is
        // filled.
        UiUtil.SetClickable(transform, true);
        Util.SetActive(m_trans, true);
        play_tween.Play(true);

        m_help_info = (LevelHelpInfo)map["help_info"];

        SetBuildingInfo(map);

        // Healing info runs after building info and before the list, because it moves the list
        // root to its new anchor.
        SetHealingInfo(map);

        SetWounededInfo(map);
        yield break;
    }

    private void SetWounededInfo(Hashtable map) {
        m_wounded_brief = (List<TroopWoundedBrief>)map["wouneded_brief"];

        // An empty list shows the empty-state tab. Otherwise GopInstantiate fills healing_list
        // with one transform per wounded brief, and each is filled by its index.
        if (m_wounded_brief.Count <= 0) {
            tab_heal_list_group.SetTab(m_ui_container["no_wounded_status_root"].transform);
        } else {
            tab_heal_list_group.SetTab(m_ui_container["heal_status_root"].transform);
            List<Transform> healing_list = new List<Transform>();
            bool re_position = true;
            if (map.Contains("re_position")) {
                re_position = (bool)map["re_position"];
            }
            m_heal_list_inst.GopInstantiate(m_wounded_brief.Count, ref healing_list,
                re_position, false);
            for (int i = 0; i < m_wounded_brief.Count; i++) {
                SetHealItemValue(healing_list[i], i);
            }
        }
    }

    private void SetHealingInfo(Hashtable map) {
        bool is_healing = (bool)map["is_healing"];
        // When healing, the tab gets full height and the stack is building info, then the healing
        // tab, then split_bg, then troop_top_left. When not healing, the tab collapses and
        // split_bg sits directly under building info. In both cases the list root moves by the gap
        // between troop_top_left and the panel's top_left marker, and the marker then snaps onto
        // it. For example, with an anchor at y -300 and a marker at y -200, the root moves down
        // 100.
        if(is_healing) {
            m_ui_container["healing_item_tab"].transform.localScale = Vector3.one;
            SetHealingItemTabValue(map);
            UiUtil.SetWidgetUpDown(m_ui_container["building_info_root"].transform,
                m_ui_container["healing_item_tab"].transform, 0, true);
            UiUtil.SetWidgetUpDown(m_ui_container["healing_item_tab"].transform, 
                m_ui_container["split_bg"].transform, 0, true);
            UiUtil.SetWidgetUpDown(m_ui_container["split_bg"].transform,
                m_ui_container["troop_top_left"].transform, 0, true);
            m_ui_container["heal_list_panel"]["heal_list_root"].transform.position +=
                m_ui_container["troop_top_left"].transform.position -
                m_ui_container["heal_status_root"]["heal_list_panel"]["top_left"].transform.position;
            m_ui_container["heal_status_root"]["heal_list_panel"]["top_left"].transform.position =
                    m_ui_container["troop_top_left"].transform.position;
        } else {
            m_ui_container["healing_item_tab"].transform.localScale = new Vector3(1, 0, 1);
            UiUtil.SetWidgetUpDown(m_ui_container["building_info_root"].transform,
                m_ui_container["split_bg"].transform, 0, true);
            UiUtil.SetWidgetUpDown(m_ui_container["split_bg"].transform,
                m_ui_container["troop_top_left"].transform, 0, true);
            m_ui_container["heal_list_panel"]["heal_list_root"].transform.position +=
                m_ui_container["troop_top_left"].transform.position -
                m_ui_container["heal_status_root"]["heal_list_panel"]["top_left"].transform.position;
            m_ui_container["heal_status_root"]["heal_list_panel"]["top_left"].transform.position =
                    m_ui_container["troop_top_left"].transform.position;
        }
        bool re_position = true;
        if (map.Contains("re_position")) {
            re_position = (bool)map["re_position"];
        }
        // The list camera is updated after the move, repositioning when re_position is true or
        // absent.
        m_heal_list_inst.UpdateCamera(re_position, false);
    }

    public override IEnumerator view_close(Hashtable hash_param) {
        BoxCollider box_col = UiUtil.SetClickable(transform, false);
        if (box_col != null) {
            box_col.enabled = true;
        }
        // With a tween the window plays backward; without one it is deactivated directly.
        if (play_tween != null) {
            play_tween.Play(false);
        } else {
            m_ui_container[m_trans].active = false;
        }
        
        yield break;
    }

    #region UI回调
    IEnumerator view_back_btn(Hashtable map) {
        if (play_tween != null) {
            play_tween.Play(false);
        } else {
            m_ui_container[m_trans].active = false;
        }
        yield break;
    }

    IEnumerator view_item_cancel_btn(Hashtable map) {
        yield break;
    }

    private void SetBuildingInfo(Hashtable map) {
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_set_building_info"),
            new Hashtable());
        m_heal = (HospitalSpace)map["hospital_space"];
        // With zero capacity the bar is drawn full, which avoids the float division by zero below.
        // For example, 300 used of 1000 gives 0.3. The label joins used and maximum with "&" in
        // label 8.
        if (m_heal.m_max == 0) {
            m_ui_container["progress_bar"].sliderValue = 1.0f;
            m_ui_container["progress_bar"]["Label"].text =
                DocmData.GetEscLabel(8, Util.LongValueToCommaString(m_heal.m_used)
                + "&" + Util.LongValueToCommaString(m_heal.m_max));
        } else {
            m_ui_container["progress_bar"].sliderValue = (float)m_heal.m_used / m_heal.m_max;
            m_ui_container["progress_bar"]["Label"].text =
                DocmData.GetEscLabel(8, Util.LongValueToCommaString(m_heal.m_used)
                + "&" + Util.LongValueToCommaString(m_heal.m_max));
        }
    }

    private void SetHealItemValue(Transform trans, int idx) {
        // The troop id is prefixed onto the item name; HospitalCtl.action__d_troop_list_item
        // parses it back as the first parameter.
        trans.name = Util.AddParam(m_wounded_brief[idx].m_id) + trans.name;

        m_ui_container[trans]["troop_bg"].icon =
            DataUtil.GetIconName(ICON_TYPE.ICON_SMALL_TEXTURE, 63);
        m_ui_container[trans]["troop_icon"].icon = m_wounded_brief[idx].m_icon_name;
        m_ui_container[trans]["troop_name_desc"].text = m_wounded_brief[idx].m_name;
        m_ui_container[trans]["item_own_lb"].text =
            Util.LongValueToCommaString(m_wounded_brief[idx].m_own);
        UiUtil.SetTroopType(m_ui_container[trans]["troop_type_icon"],
            m_wounded_brief[idx].m_category, m_wounded_brief[idx].m_tier,
            m_ui_container[trans]["gem_root"].transform);
    }

    private void SetHealingItemTabValue(Hashtable map) {
        m_troop_healing = (TroopHealBrief)map["troop_healing"];
        // An id of -1 means nothing is healing, so filling stops before the repeating update is
        // started.
        if (m_troop_healing.m_id == -1) {
            return;
        }

        m_ui_container["healing_item_tab"]["healing_info_item"]["troop_bg"].icon =
            DataUtil.GetIconName(ICON_TYPE.ICON_SMALL_TEXTURE, 64);
        m_ui_container["healing_item_tab"]["troop_icon"].icon =
            m_troop_healing.m_icon_name;
        // Category and tier come from TrainModel's brief for the healing troop's id.
        TroopBrief troop_heal_brief = TrainModel.GetTroopBriefSimpleById(m_troop_healing.m_id);
        UiUtil.SetTroopType(m_ui_container["healing_item_tab"]["troop_type_icon"],
            troop_heal_brief.m_category, troop_heal_brief.m_tier,
            m_ui_container["healing_item_tab"]["gem_root"].transform);
        m_ui_container["healing_item_tab"]["num_desc"].text =
            DocmData.GetEscLabel(61, Util.LongValueToCommaString(m_troop_healing.m_num));
        
        // A button type of 1 shows the help button; any other value shows the speed-up button.
        if (m_troop_healing.action_btn_type == 1) {
            m_ui_container["healing_item_tab"]["item_help_btn"].SetTab();
        } else {
            m_ui_container["healing_item_tab"]["item_speed_up_btn"].SetTab();
        }
        ActionDetail action_detail = 
            ActionModel.GetActionDetail(m_troop_healing.m_action_id);
        // The bar shows elapsed progress. For example, with a total cost of 600 and 150 left, 0.25
        // becomes 0.75. A negative remaining time leaves the bar and text unchanged.
        long left_time = action_detail.m_time_end - TimerManager.GameTime();
        if (left_time >= 0) {
            if (action_detail.m_time_cost == 0) {
                m_ui_container["healing_item_tab"]["item_progress_bar"].sliderValue = 1.0f;
            } else {
                m_ui_container["healing_item_tab"]["item_progress_bar"].sliderValue =
                    ConvertSliderValue((float)left_time / action_detail.m_time_cost);
            }
            m_ui_container["healing_item_tab"]["time_desc"].text =
                Util.SecToDHMS(left_time);
        }
        // Cancelling first stops repeated opens from stacking timers; the first tick comes after
        // 0.1 seconds and then every second.
        CancelInvoke("SetInHealing");
        InvokeRepeating("SetInHealing", 0.1f, 1f);
    }

    /// <summary>
    /// Runs after a heal that still needs time. The table carries no re_position, so both list
    /// updates reposition by default, and the healing tab then plays its tween forward.
    /// </summary>
    void view_heal_btn_callback(Hashtable map) {
        SetWounededInfo(map);
        SetHealingItemTabValue(map);
        SetHealingInfo(map);
        Transform trans =
            m_ui_container["hospital_page"]["healing_item_tab"].transform;
        m_ui_container[trans].PlayTween(true,null);
    }

    /// <summary>
    /// Forwards the troop id that HospitalCtl.action__d_troop_list_item placed in the table to the
    /// heal window.
    /// </summary>
    private void view__d_troop_list_item(Hashtable map) {
        Hashtable hash_table = new Hashtable();
        hash_table.Add("troop_id", map["troop_id"]);
        MsgManager.Broadcast(MsgHelper.Action("HospitalHeal", "action_open"), hash_table);
    }

    private void SetInHealing() {
        // The timer stops itself when no troop is healing, when the tab is inactive, or when the
        // tab has collapsed to zero height.
        if (m_troop_healing.m_id == -1 ||
            m_ui_container["healing_item_tab"].active == false ||
            m_ui_container["healing_item_tab"].transform.localScale.y == 0) {
            CancelInvoke("SetInHealing");
            return;
        }
        ActionDetail action_detail =
            ActionModel.GetActionDetail(m_troop_healing.m_action_id);
        long left_time = action_detail.m_time_end - TimerManager.GameTime();
        if (left_time >= 0) {
            if (action_detail.m_time_cost == 0) {
                m_ui_container["healing_item_tab"]["item_progress_bar"].sliderValue = 1.0f;
            } else {
                m_ui_container["healing_item_tab"]["item_progress_bar"].sliderValue =
                    ConvertSliderValue((float)left_time / action_detail.m_time_cost);
            }
            m_ui_container["healing_item_tab"]["time_desc"].text =
                Util.SecToDHMS(left_time);
        } else {
            // Once the end time has passed, the hospital is reopened so the models reload; that
            // reopen restarts or stops this timer.
            MsgManager.Broadcast(MsgHelper.Action("Hospital", "action_open"), new Hashtable());
        }
    }

    /// <summary>
    /// Turns the fraction of time left into the fraction done, for example 0.25 left into 0.75.
    /// </summary>
    private float ConvertSliderValue(float left) {
        return 1f - left;
    }
    #endregion
}
