/*
 * Drives a three-page rally-war window: a list of rally actions split into attack and defense
 * tabs, a detail page with one row per rally slot, and a history list. view_open picks the page
 * from page_state, and each Set…Page method fills its widgets from Hashtable data. Each page then
 * starts a one-second InvokeRepeating timer that refreshes countdowns and cancels itself once its
 * page is hidden. When a countdown runs out, the timers stop and broadcast RallyWar messages so
 * that fresh data can come back through the view_ handlers. m_status (0 attack, 1 defense) and
 * m_rally_war are shared by every page and list callback, so they must be set before a list is
 * built.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class RallyWarView : WindowBaseView {
    /// <summary>
    /// Tween on the window root; view_open plays it forward, and view_close plays it backward when
    /// it exists.
    /// </summary>
    private UIPlayTween m_play_tween;
    /// <summary>
    /// Side being shown: view_attack_tab_btn sets 0 and view_defense_tab_btn sets 1. Every list
    /// callback and detail builder reads it to choose between attacker and defender data, so it
    /// must be set before those run.
    /// </summary>
    private int m_status;
    /// <summary>
    /// Copied from the optional open_al parameter in view_open so that UpdateWarPage can pass the
    /// same value back when it asks for the war page to be reopened.
    /// </summary>
    private bool m_open_al;
    /// <summary>
    /// Holds the three page roots registered in view_init (war, detail, history); the Set…Page
    /// methods select a page by its node name.
    /// </summary>
    private TabGroup m_rally_war_tab_group = new TabGroup();
    private ButtonGroup m_war_btn_group = new ButtonGroup();
    private TabGroup m_war_tab_group = new TabGroup();
    private TabGroup m_countdown_status_tab_group = new TabGroup();
    private TabGroup m_attack_war_tab_group = new TabGroup();
    private TabGroup m_defense_war_tab_group = new TabGroup();
    /// <summary>
    /// Pooled row lists for the attack tab, the defense tab and the history page. Each gets its row
    /// builder through SetDynamic right before its item count is set.
    /// </summary>
    private InstantianObjList m_attack_dyn_list_panel_inst = new InstantianObjList();
    private InstantianObjList m_defense_dyn_list_panel_inst = new InstantianObjList();
    private InstantianObjList m_history_list_panel_inst = new InstantianObjList();
    /// <summary>
    /// Scroll list of the detail page. Row 0 is the main rally action and row i &gt; 0 is
    /// m_rally_slot_list[i - 1], so the list is always sized to the slot count plus one.
    /// </summary>
    private DynamicScrollObjList m_rallywar_slot_obj_list = new DynamicScrollObjList();
    /// <summary>
    /// Expanded or collapsed flag per detail row, indexed like the scroll rows (0 is the main
    /// action). It is replaced whole from display_troop_drop_down and must have an entry for every
    /// row SetTroopDropDown is asked to draw.
    /// </summary>
    private List<bool> m_is_display_troop_drop_down = new List<bool>();
    /// <summary>
    /// Rally actions of the current tab. Rows store their index into this list in their names, and
    /// UpdateWarPage uses that index to find the action again.
    /// </summary>
    private List<ActionDetail> m_rally_war_list = new List<ActionDetail>();
    /// <summary>
    /// Detail shown on the detail page. The per-second updaters and the slot builders read its main
    /// action, m_slot_action_hash and m_defender_city. UpdateFightingStatus replaces it each tick.
    /// </summary>
    private RallyWarDetail m_rally_war;
    private List<RallyHistory> m_rally_history_list = new List<RallyHistory>();
    /// <summary>
    /// Slot list of the side being shown on the detail page, sorted in place by m_display_order in
    /// SetWarDetailScrollView.
    /// </summary>
    private List<RallyWarSlot> m_rally_slot_list = new List<RallyWarSlot>();
    private List<bool> m_slot_status = new List<bool>();

    /// <summary>
    /// Wires every tab group and row list to its child widgets. Prepare must run before any lookup
    /// by name on m_ui_container. DynamicLoadNode runs right after it so the loaded items sit under
    /// assist_list_panel before the slot list is initialised.
    /// </summary>
    public override void view_init(Hashtable hash_param) {
        base.view_init(hash_param);

        m_ui_container.Prepare(needAddWidgetObj);
        DynamicLoadNode();

        m_play_tween = m_trans.GetComponent<UIPlayTween>();
        m_play_tween.tweenTarget = m_trans.gameObject;

        // Page tabs are registered in the order war, detail, history.
        m_rally_war_tab_group.AddTab(m_ui_container["war_page"].transform);
        m_rally_war_tab_group.AddTab(m_ui_container["war_detail_page"].transform);
        m_rally_war_tab_group.AddTab(m_ui_container["war_history_page"].transform);

        m_war_btn_group.AddButtonInGroup(m_ui_container["war_btn_group"]["attack_tab_btn"].transform);
        m_war_btn_group.AddButtonInGroup(m_ui_container["war_btn_group"]["defense_tab_btn"].transform);

        // Attack and defense tab contents; SetAttackTabStatus and SetDefenseTabStatus select one
        // by name.
        m_war_tab_group.AddTab(m_ui_container["war_tab_group"]["attack_tab_status"].transform);
        m_war_tab_group.AddTab(m_ui_container["war_tab_group"]["defense_tab_status"].transform);

        // Each side has a have-war and a no-war state. The tab methods pick one depending on
        // whether m_rally_war_list is empty.
        m_attack_war_tab_group.AddTab(m_ui_container["war_page"]["attack_tab_status"]["have_war_status"].transform);
        m_attack_war_tab_group.AddTab(m_ui_container["war_page"]["attack_tab_status"]["no_war_status"].transform);

        m_defense_war_tab_group.AddTab(m_ui_container["war_page"]["defense_tab_status"]["have_war_status"].transform);
        m_defense_war_tab_group.AddTab(m_ui_container["war_page"]["defense_tab_status"]["no_war_status"].transform);

        // Countdown area of the detail page: time_status shows a running timer and normal_status a
        // static caption. SetAttackerInfoRoot picks one per action status.
        m_countdown_status_tab_group.AddTab(m_ui_container["war_detail_page"]["time_progress_bar"]["time_status"].transform);
        m_countdown_status_tab_group.AddTab(m_ui_container["war_detail_page"]["time_progress_bar"]["normal_status"].transform);

        // No row builder is given here. SetAttackTabStatus, SetDefenseTabStatus and
        // SetWarHistoryPage attach one with SetDynamic before filling their lists.
        m_attack_dyn_list_panel_inst.Init(m_ui_container["attack_dyn_list_panel"].transform, m_ui_container["attack_list_root"].transform, null, 0f, 0f, 1, InstantianObjList.ScrollDirection.Vertical, false);
        m_defense_dyn_list_panel_inst.Init(m_ui_container["defense_dyn_list_panel"].transform, m_ui_container["defense_list_root"].transform, null, 0f, 0f, 1, InstantianObjList.ScrollDirection.Vertical, false);
        m_history_list_panel_inst.Init(m_ui_container["history_list_panel"].transform, m_ui_container["history_list_root"].transform, null, 0f, 0f, 1, InstantianObjList.ScrollDirection.Vertical, false);
        // Only the detail list gets its row builder up front. SetAssistListItem is then called
        // with each row index the list draws.
        m_rallywar_slot_obj_list.Init(m_ui_container["assist_list_panel"].transform, m_ui_container["assist_list_panel"]["assist_list_root"].transform, SetAssistListItem, DynamicScrollObjList.ScrollDirection.Vertical, null, null, null, 0, 50, false, null, null);
    }

    /// <summary>
    /// Loads the troop and knight item prefabs from m_item_path and parents each one under its root
    /// inside assist_list_panel's slot_status_root.
    /// </summary>
    public void DynamicLoadNode() {
        GameObject node = ResourceManager.LoadInstantiate(m_item_path + "troop_simple_item");
        UiUtil.SetParent(node, m_ui_container["assist_list_panel"]["slot_status_root"]["troop_info_root"]["troop_simple_root"].transform);

        node = ResourceManager.LoadInstantiate(m_item_path + "knight_simple_item");
        UiUtil.SetParent(node, m_ui_container["assist_list_panel"]["slot_status_root"]["hero_status_root"]["knight_simple_root"].transform);
    }

    /// <summary>
    /// hash_param must carry page_state as a boxed int, because unboxing a missing key throws.
    /// open_al is optional and defaults to false. A page_state other than 0, 1 or 2 only shows the
    /// window and leaves its pages as they were.
    /// </summary>
    public override IEnumerator view_open(Hashtable hash_param) {
        UiUtil.SetClickable(m_trans, true);
        m_ui_container[m_trans].active = true;
        m_play_tween.Play(true);

        int page_state = (int)hash_param["page_state"];

        // Reset before the lookup so a value from an earlier open does not carry over when open_al
        // is absent.
        m_open_al = false;
        if (hash_param.Contains("open_al")) {
            m_open_al = (bool)hash_param["open_al"];
        }

        switch (page_state) {
        case 0:
            SetWarPage(hash_param);
            break;
        case 1:
            SetWarDetailPage(hash_param);
            break;
        case 2:
            SetWarHistoryPage(hash_param);
            break;
        }

        yield break;
    }

    /// <summary>
    /// When a tween exists it is played in reverse; without one the root is hidden at once.
    /// </summary>
    public override IEnumerator view_close(Hashtable hash_param) {
        BoxCollider collider = UiUtil.SetClickable(transform, false);
        if (collider != null) {
            collider.enabled = true;
        }

        if (m_play_tween != null) {
            m_play_tween.Play(false);
        }
        else {
            m_ui_container[m_trans].active = false;
        }

        yield break;
    }

    /// <summary>
    /// hash_param needs status, attack_war_num and defend_war_num, plus m_rally_war_list and
    /// re_pos, which the tab status methods read. The timer is cancelled before it is started, so
    /// repeated calls such as view_back_btn never leave two UpdateWarPage timers running.
    /// </summary>
    private void SetWarPage(Hashtable hash_param) {
        m_status = (int)hash_param["status"];
        CancelInvoke("UpdateWarPage");
        m_rally_war_tab_group.SetTab("war_page");
        // Title label 43031 is also used by the detail page.
        m_ui_container["war_page"]["window_top_root"]["window_title_desc"].text = DocmData.GetLabel(43031);
        SetWarBtnGroup(hash_param);
        // InvokeRepeating finds the method by its string name, so renaming UpdateWarPage means
        // changing this string and every CancelInvoke string with it. The first call comes after
        // one second, then once every second.
        InvokeRepeating("UpdateWarPage", 1f, 1f);
    }

    /// <summary>
    /// Runs once per second and refreshes the countdown of every visible row of the current tab. It
    /// stops itself as soon as the war page is hidden, which covers switching to another page
    /// without an explicit cancel.
    /// </summary>
    private void UpdateWarPage() {
        if (!m_ui_container["war_page"].active) {
            CancelInvoke("UpdateWarPage");
            return;
        }

        // Only the list of the current tab is walked, so rows of the other tab keep their last
        // values until they are rebuilt.
        List<Transform> item_list = new List<Transform>();
        if (m_status == 0) {
            item_list = m_attack_dyn_list_panel_inst.GetTransfromList();
        }
        else {
            item_list = m_defense_dyn_list_panel_inst.GetTransfromList();
        }

        for (int i = 0, count = item_list.Count; i < count; i++) {
            Transform item = item_list[i];
            // Pooled rows that are hidden are skipped, so their stale names are never parsed.
            if (!m_ui_container[item].active) {
                continue;
            }

            // Row names carry parameters prepended by SetAttackListItem or SetDefenseListItem, and
            // the first one is the row's index into m_rally_war_list. A failed parse leaves
            // war_index at 0.
            List<string> param_list = Util.GetParamList(item.name);
            int war_index = 0;
            int.TryParse(param_list[0], out war_index);
            ActionDetail action = m_rally_war_list[war_index];

            // Seconds left from game time. For example, m_time_end 1600 at game time 1450 gives
            // 150.
            long left_time = action.m_time_end - TimerManager.GameTime();
            if (left_time >= 0) {
                switch (action.m_action_status) {
                case 8:
                    // Multiplying by 1f first forces float division. With m_time_cost 600 and 150
                    // seconds left the bar reads 1 - 150 / 600 = 0.75. Statuses 8, 0 and 1 share
                    // this update. Status 9 keeps a full bar with the time hidden, and other
                    // statuses are left untouched.
                    m_ui_container[item]["troops_root"]["time_progress_bar"].sliderValue = 1f - 1f * left_time / action.m_time_cost;
                    m_ui_container[item]["time_progress_bar"]["time_desc"].text = Util.SecToDHMS((int)left_time);
                    break;
                case 9:
                    m_ui_container[item]["troops_root"]["time_progress_bar"].sliderValue = 1f;
                    m_ui_container[item]["time_progress_bar"]["time_desc"].active = false;
                    break;
                case 0:
                    m_ui_container[item]["troops_root"]["time_progress_bar"].sliderValue = 1f - 1f * left_time / action.m_time_cost;
                    m_ui_container[item]["time_progress_bar"]["time_desc"].text = Util.SecToDHMS((int)left_time);
                    break;
                case 1:
                    m_ui_container[item]["troops_root"]["time_progress_bar"].sliderValue = 1f - 1f * left_time / action.m_time_cost;
                    m_ui_container[item]["time_progress_bar"]["time_desc"].text = Util.SecToDHMS((int)left_time);
                    break;
                default:
                    break;
                }
            }
            else {
                // An expired row stops the timer and asks for the war page to reopen with the same
                // tab and open_al. re_pos is false here, unlike the default of true used by the
                // detail and history pages. The main screen is also asked to refresh its icon
                // status.
                CancelInvoke("UpdateWarPage");

                Hashtable hash = new Hashtable();
                hash.Add("page_state", 0);
                hash.Add("status", m_status);
                hash.Add("re_pos", false);
                hash.Add("open_al", m_open_al);
                MsgManager.Broadcast(MsgHelper.Action("RallyWar", "action_open"), hash);
                MsgManager.Broadcast(MsgHelper.Action("Main", "action_update_icon_status"), hash);
            }
        }
    }

    public void view_rallywar_list_item_update(Hashtable hash_param) {
        if (m_ui_container["war_page"].active && m_ui_container["war_page"][string.Empty].active) {
        }
    }

    /// <summary>
    /// Returns to the war page; hash_param needs the same keys SetWarPage reads.
    /// </summary>
    public void view_back_btn(Hashtable hash_param) {
        SetWarPage(hash_param);
    }

    /// <summary>
    /// Shows the unread badge of each tab only when its count is above zero, then selects the tab
    /// for m_status. Callers must therefore set m_status first, as view_attack_tab_btn and
    /// view_defense_tab_btn do. An m_status other than 0 or 1 updates only the badges.
    /// </summary>
    private void SetWarBtnGroup(Hashtable hash_param) {
        int status = m_status;

        int attack_war_num = (int)hash_param["attack_war_num"];
        if (attack_war_num > 0) {
            m_ui_container["war_page"]["attack_war_num"].active = true;
            m_ui_container["war_page"]["attack_war_num"]["unread_num_lb"].text = attack_war_num.ToString();
        }
        else {
            m_ui_container["war_page"]["attack_war_num"].active = false;
        }

        int defend_war_num = (int)hash_param["defend_war_num"];
        if (defend_war_num > 0) {
            m_ui_container["war_page"]["defend_war_num"].active = true;
            m_ui_container["war_page"]["defend_war_num"]["unread_num_lb"].text = defend_war_num.ToString();
        }
        else {
            m_ui_container["war_page"]["defend_war_num"].active = false;
        }

        switch (status) {
        case 0:
            SetAttackTabBtn(hash_param);
            break;
        case 1:
            SetDefenseTabBtn(hash_param);
            break;
        }
    }

    /// <summary>
    /// Switches to the attack side. hash_param carries the badge counts and the list data that
    /// SetWarBtnGroup and SetAttackTabStatus read.
    /// </summary>
    public void view_attack_tab_btn(Hashtable hash_param) {
        m_status = 0;
        SetWarBtnGroup(hash_param);
    }

    /// <summary>
    /// Highlights the attack button in the button group, then fills the attack list.
    /// </summary>
    private void SetAttackTabBtn(Hashtable hash_param) {
        m_war_btn_group.ClickOnObject("attack_tab_btn");
        SetAttackTabStatus(hash_param);
    }

    public void view_defense_tab_btn(Hashtable hash_param) {
        m_status = 1;
        SetWarBtnGroup(hash_param);
    }

    /// <summary>
    /// Highlights the defense button, then fills the defense list.
    /// </summary>
    private void SetDefenseTabBtn(Hashtable hash_param) {
        m_war_btn_group.ClickOnObject("defense_tab_btn");
        SetDefenseTabStatus(hash_param);
    }

    /// <summary>
    /// The row builder is attached before the item count is set, so the list has a builder when it
    /// creates rows. With no actions the no_war_status tab is shown and the list is not resized.
    /// </summary>
    private void SetAttackTabStatus(Hashtable hash_param) {
        m_war_tab_group.SetTab("attack_tab_status");
        m_attack_dyn_list_panel_inst.SetDynamic(SetAttackListItem);
        // Replaces the shared list. UpdateWarPage and the row builder index into it, so it must be
        // the same list the row count comes from.
        m_rally_war_list = (List<ActionDetail>)hash_param["m_rally_war_list"];

        if (m_rally_war_list.Count > 0) {
            m_ui_container["war_page"]["attack_tab_status"]["have_war_status"].SetTab();
            bool re_pos = (bool)hash_param["re_pos"];
            // One row per action. re_pos is passed through from the caller, and UpdateWarPage
            // sends false when it reloads.
            m_attack_dyn_list_panel_inst.SetLayerMaxIdx(m_rally_war_list.Count, re_pos, false);
        }
        else {
            m_ui_container["war_page"]["attack_tab_status"]["no_war_status"].SetTab();
        }
    }

    public void view_attack_list_item(Hashtable hash_param) {
    }

    /// <summary>
    /// Fills one attack row from m_rally_war_list[index]: the source player, a target line chosen
    /// by the target's wild type, the troop fill bar and the countdown. m_param is cast to
    /// ActionParamMarch, so every action in the list must carry that type.
    /// </summary>
    private void SetAttackListItem(Transform trans, int index) {
        ActionDetail action = m_rally_war_list[index];
        ActionParamMarch param = (ActionParamMarch)action.m_param;
        // Index and action id are prepended to the existing name, so the newest index is always
        // the first parameter UpdateWarPage reads back.
        trans.name = Util.AddParam(index) + Util.AddParam(action.m_action_id) + trans.name;

        // Server-side wild type for the target tile. It is checked below alongside the raw tile
        // type 520 to choose the level-and-name label.
        int svr_wild_type = MapModel.GetSvrWildTypeByTileType(param.m_target_wild_type);

        m_ui_container[trans]["source_root"]["source_desc"].text = DocmData.GetEscLabel(23035, DataUtil.GetFullUserName(action.m_source_user_name, action.m_source_kid, action.m_source_alliance_nickname, !string.IsNullOrEmpty(action.m_source_alliance_nickname)));

        // Target line by wild type: 20, 111 and 22 give the manor name; 520 or server type 17 give
        // level plus tile name; 530 the tile name; 23 the fortress; 24 the capital; 25 the iron
        // throne. Any other type gives label 64003 followed by the target player's full name.
        if (param.m_target_wild_type == 20 || param.m_target_wild_type == 111 || param.m_target_wild_type == 22) {
            m_ui_container[trans]["target_root"]["target_desc"].text = DocmData.GetEscLabel(43074, ManorModel.GetManorName(param.m_target_wild_type, 2500600, action.m_svr_id.ToString()));
        }
        else if (param.m_target_wild_type == 520 || svr_wild_type == 17) {
            string wild_name = DocmData.GetEscLabel(43, param.m_target_wild_level + "&" + MapModel.TileName(param.m_target_wild_type));
            m_ui_container[trans]["target_root"]["target_desc"].text = DocmData.GetEscLabel(43074, wild_name);
        }
        else if (param.m_target_wild_type == 530) {
            string tile_name = MapModel.TileName(param.m_target_wild_type);
            m_ui_container[trans]["target_root"]["target_desc"].text = DocmData.GetEscLabel(43074, tile_name);
        }
        else if (param.m_target_wild_type == 23) {
            m_ui_container[trans]["target_root"]["target_desc"].text = DocmData.GetEscLabel(43010, FortressModel.GetFortressName(action.m_target_alliance_nickname));
        }
        else if (param.m_target_wild_type == 24) {
            m_ui_container[trans]["target_root"]["target_desc"].text = DocmData.GetEscLabel(43074, CapitalModel.GetCapitalNameByPosId(action.m_target_sid, Util.CoordToInt(action.m_target_crood)));
        }
        else if (param.m_target_wild_type == 25) {
            m_ui_container[trans]["target_root"]["target_desc"].text = DocmData.GetEscLabel(43074, IronThroneModel.GetIronThroneNameByPosId(Util.CoordToInt(action.m_target_crood)));
        }
        else {
            m_ui_container[trans]["target_root"]["target_desc"].text = DocmData.GetLabel(64003) + DataUtil.GetFullUserName(action.m_target_user_name, action.m_target_kid, action.m_target_alliance_nickname, !string.IsNullOrEmpty(action.m_target_alliance_nickname));
        }

        // Attack strength is the reinforcement already gathered plus the leader's own march,
        // measured against the reinforcement limit. For example, 4,000 + 1,000 against 10,000
        // fills half the bar. The label turns red once the count reaches the limit.
        long troop_num = param.m_attacker.m_reinforce_troop_num + param.m_total_num;
        long troop_limit = param.m_attacker.m_reinforce_troop_limit;
        m_ui_container[trans]["force_progress_bar"]["desc"].text = DocmData.GetEscLabel(8, Util.LongValueToCommaString(troop_num) + "&" + Util.LongValueToCommaString(troop_limit));
        m_ui_container[trans]["force_progress_bar"].sliderValue = troop_num * 1f / troop_limit;
        if (troop_num < troop_limit) {
            m_ui_container[trans]["force_progress_bar"]["desc"].labelStyle = LabelStyle.White24N;
        }
        else {
            m_ui_container[trans]["force_progress_bar"]["desc"].labelStyle = LabelStyle.Red24N;
        }

        // left_time is not checked here; UpdateWarPage takes over the countdown on its next tick.
        long left_time = action.m_time_end - TimerManager.GameTime();
        m_ui_container[trans]["time_progress_bar"]["time_desc"].active = true;
        // Statuses 8, 0 and 1 show a countdown with their own caption, while 9 shows a full bar
        // and hides the time. Other statuses keep whatever the pooled row showed before, except
        // that time_desc has just been switched on.
        switch (action.m_action_status) {
        case 8:
            m_ui_container[trans]["troops_root"]["time_progress_bar"].sliderValue = 1f - 1f * left_time / action.m_time_cost;
            m_ui_container[trans]["time_progress_bar"]["time_desc"].text = Util.SecToDHMS((int)left_time);
            m_ui_container[trans]["time_progress_bar"]["name_desc"].text = DocmData.GetLabel(43012);
            break;
        case 9:
            m_ui_container[trans]["troops_root"]["time_progress_bar"].sliderValue = 1f;
            m_ui_container[trans]["time_progress_bar"]["time_desc"].active = false;
            m_ui_container[trans]["time_progress_bar"]["name_desc"].text = DocmData.GetLabel(43064);
            break;
        case 0:
            m_ui_container[trans]["troops_root"]["time_progress_bar"].sliderValue = 1f - 1f * left_time / action.m_time_cost;
            m_ui_container[trans]["time_progress_bar"]["time_desc"].text = Util.SecToDHMS((int)left_time);
            m_ui_container[trans]["time_progress_bar"]["name_desc"].text = DocmData.GetLabel(43044);
            break;
        case 1:
            m_ui_container[trans]["troops_root"]["time_progress_bar"].sliderValue = 1f - 1f * left_time / action.m_time_cost;
            m_ui_container[trans]["time_progress_bar"]["time_desc"].text = Util.SecToDHMS((int)left_time);
            m_ui_container[trans]["time_progress_bar"]["name_desc"].text = DocmData.GetLabel(43026);
            break;
        default:
            break;
        }

        // Rally icon is the same for every row.
        m_ui_container[trans]["troops_root"]["mass_icon"].icon = DataUtil.GetIconName(ICON_TYPE.ICON_MISSING, 93);
    }

    /// <summary>
    /// Mirror of SetAttackTabStatus for the defense side: builder first, then either the row count
    /// or the no_war_status tab.
    /// </summary>
    private void SetDefenseTabStatus(Hashtable hash_param) {
        m_war_tab_group.SetTab("defense_tab_status");
        m_defense_dyn_list_panel_inst.SetDynamic(SetDefenseListItem);
        m_rally_war_list = (List<ActionDetail>)hash_param["m_rally_war_list"];

        if (m_rally_war_list.Count > 0) {
            m_ui_container["war_page"]["defense_tab_status"]["have_war_status"].SetTab();
            bool re_pos = (bool)hash_param["re_pos"];
            m_defense_dyn_list_panel_inst.SetLayerMaxIdx(m_rally_war_list.Count, re_pos, false);
        }
        else {
            m_ui_container["war_page"]["defense_tab_status"]["no_war_status"].SetTab();
        }
    }

    public void view_defense_list_item(Hashtable hash_param) {
    }

    /// <summary>
    /// Builds one defense row. It uses the same layout as the attack row, but the target line knows
    /// fewer wild types (no 111, 520 or 530) and strength comes from the defender side of the march
    /// parameter.
    /// </summary>
    private void SetDefenseListItem(Transform trans, int index) {
        ActionDetail action = m_rally_war_list[index];
        trans.name = Util.AddParam(index) + Util.AddParam(action.m_action_id) + trans.name;

        m_ui_container[trans]["source_root"]["source_desc"].text = DocmData.GetEscLabel(23035, DataUtil.GetFullUserName(action.m_source_user_name, action.m_source_kid, action.m_source_alliance_nickname, !string.IsNullOrEmpty(action.m_source_alliance_nickname)));

        ActionParamMarch param = (ActionParamMarch)action.m_param;
        if (param.m_target_wild_type == 20 || param.m_target_wild_type == 22) {
            m_ui_container[trans]["target_root"]["target_desc"].text = DocmData.GetEscLabel(43074, ManorModel.GetManorName(param.m_target_wild_type, 2500600, action.m_svr_id.ToString()));
        }
        else if (param.m_target_wild_type == 23) {
            m_ui_container[trans]["target_root"]["target_desc"].text = DocmData.GetEscLabel(43010, FortressModel.GetFortressName(action.m_target_alliance_nickname));
        }
        else if (param.m_target_wild_type == 24) {
            m_ui_container[trans]["target_root"]["target_desc"].text = DocmData.GetEscLabel(43074, CapitalModel.GetCapitalNameByPosId(action.m_target_sid, Util.CoordToInt(action.m_target_crood)));
        }
        else if (param.m_target_wild_type == 25) {
            m_ui_container[trans]["target_root"]["target_desc"].text = DocmData.GetEscLabel(43074, IronThroneModel.GetIronThroneNameByPosId(Util.CoordToInt(action.m_target_crood)));
        }
        else {
            m_ui_container[trans]["target_root"]["target_desc"].text = DocmData.GetLabel(64003) + DataUtil.GetFullUserName(action.m_target_user_name, action.m_target_kid, action.m_target_alliance_nickname, !string.IsNullOrEmpty(action.m_target_alliance_nickname));
        }

        long troop_num = param.m_defender.m_total_troop_num;
        // By default the limit is the defender's own troops plus room for reinforcements. For
        // example, a total of 5,000 with 2,000 of it reinforcement and a limit of 3,000 gives
        // 5,000 - 2,000 + 3,000 = 6,000.
        long troop_limit = param.m_defender.m_total_troop_num - param.m_defender.m_reinforce_troop_num + param.m_defender.m_reinforce_troop_limit;

        // Some action types replace these numbers. Types 40 and 52 use MarchSelectModel's throne
        // figures; 69 reads the occupied fortress count and the fortress base data; 75, 80 and 86
        // use the iron throne reinforcement count against basic factor 65. For type 69, each
        // number keeps its default when its own lookup fails.
        if (action.m_action_type == 40 || action.m_action_type == 52) {
            troop_num = MarchSelectModel.GetThroneReinforceNum(true, -1);
            troop_limit = MarchSelectModel.GetThroneReinforceLimit(true, -1);
        }
        else if (action.m_action_type == 69) {
            FortressBasic fortress_basic;
            // Only an occupied fortress at the target's server and coordinate supplies a count.
            if (FortressModel.GetOccupyFortress(action.m_target_sid, Util.CoordToInt(action.m_target_crood), out fortress_basic)) {
                troop_num = (int)fortress_basic.m_reinforce_troop_num;
            }

            GameBaseData.Fortress fortress = new GameBaseData.Fortress();
            // The fortress limit comes from entry 1 of the base data's basic array. A failed load
            // is only logged, and the default limit is kept.
            if (GameData.TryGetFortress(ref fortress)) {
                troop_limit = fortress.basic[1];
            }
            else {
                Debug.LogError("game_fortress loading error");
            }
        }
        else if (action.m_action_type == 75 || action.m_action_type == 80) {
            troop_num = (int)IronThroneModel.GetIronThroneReinforceTroopNum(action.m_svr_id, Util.CoordToInt(action.m_target_crood));
            troop_limit = GameData.GetBasicFactor(65);
        }
        else if (action.m_action_type == 86) {
            troop_num = (int)IronThroneModel.GetIronThroneReinforceTroopNum(action.m_svr_id, Util.CoordToInt(action.m_target_crood));
            troop_limit = GameData.GetBasicFactor(65);
        }

        m_ui_container[trans]["force_progress_bar"]["desc"].text = DocmData.GetEscLabel(8, Util.LongValueToCommaString(troop_num) + "&" + Util.LongValueToCommaString(troop_limit));
        m_ui_container[trans]["force_progress_bar"].sliderValue = troop_num * 1f / troop_limit;
        if (troop_num < troop_limit) {
            m_ui_container[trans]["force_progress_bar"]["desc"].labelStyle = LabelStyle.White24N;
        }
        else {
            m_ui_container[trans]["force_progress_bar"]["desc"].labelStyle = LabelStyle.Red24N;
        }

        // When the target is on a server other than the local player's, the bar is drawn full and
        // white, with label 158 in place of the numbers.
        if (action.m_target_sid != PlayerModel.GetSelfPlayerDetail().m_svr_id) {
            m_ui_container[trans]["force_progress_bar"]["desc"].labelStyle = LabelStyle.White24N;
            m_ui_container[trans]["force_progress_bar"]["desc"].text = DocmData.GetLabel(158);
            m_ui_container[trans]["force_progress_bar"].sliderValue = 1f;
        }

        // Unlike the attack row, the countdown is written for every status before the switch, and
        // status 9 then overrides it.
        long left_time = action.m_time_end - TimerManager.GameTime();
        m_ui_container[trans]["troops_root"]["time_progress_bar"].sliderValue = 1f - 1f * left_time / action.m_time_cost;
        m_ui_container[trans]["time_progress_bar"]["time_desc"].text = Util.SecToDHMS((int)left_time);
        m_ui_container[trans]["time_progress_bar"]["time_desc"].active = true;

        // Only the caption differs per status here; status 9 also fills the bar and hides the
        // time.
        switch (action.m_action_status) {
        case 8:
            m_ui_container[trans]["time_progress_bar"]["name_desc"].text = DocmData.GetLabel(43065);
            break;
        case 9:
            m_ui_container[trans]["troops_root"]["time_progress_bar"].sliderValue = 1f;
            m_ui_container[trans]["time_progress_bar"]["time_desc"].active = false;
            m_ui_container[trans]["time_progress_bar"]["name_desc"].text = DocmData.GetLabel(43072);
            break;
        case 0:
            m_ui_container[trans]["time_progress_bar"]["name_desc"].text = DocmData.GetLabel(43073);
            break;
        case 1:
            m_ui_container[trans]["time_progress_bar"]["name_desc"].text = DocmData.GetLabel(43026);
            break;
        default:
            break;
        }

        m_ui_container[trans]["troops_root"]["mass_icon"].icon = DataUtil.GetIconName(ICON_TYPE.ICON_MISSING, 93);
    }

    public void view_explain_btn(Hashtable hash_param) {
    }

    /// <summary>
    /// Opens the history page; hash_param must carry m_rally_history_list.
    /// </summary>
    public void view_history_btn(Hashtable hash_param) {
        SetWarHistoryPage(hash_param);
    }

    /// <summary>
    /// hash_param needs m_rally_war. status, display_troop_drop_down and re_pos are optional: the
    /// first two keep their previous values and re_pos defaults to true when missing. The detail
    /// timer is cancelled first and restarted only after the widgets are filled.
    /// </summary>
    private void SetWarDetailPage(Hashtable hash_param) {
        CancelInvoke("UpdateWarDetailPage");
        m_rally_war_tab_group.SetTab("war_detail_page");
        m_ui_container["war_detail_page"]["window_top_root"]["window_title_desc"].text = DocmData.GetLabel(43031);

        if (hash_param.ContainsKey("status")) {
            m_status = (int)hash_param["status"];
        }

        if (hash_param.ContainsKey("display_troop_drop_down")) {
            // The list is replaced, not merged, and its length must cover the slot count plus one.
            m_is_display_troop_drop_down = (List<bool>)hash_param["display_troop_drop_down"];
        }

        m_rally_war = (RallyWarDetail)hash_param["m_rally_war"];
        SetWarDetailScrollView(hash_param);
        InvokeRepeating("UpdateWarDetailPage", 1f, 1f);
    }

    /// <summary>
    /// Each second, dispatches on the main action's status: 8 UpdatePreparingStatus, 9
    /// UpdateWaittingStatus, 0 UpdateMarchingStatus, 1 UpdateFightingStatus. Any other status sends
    /// the window back to the war page.
    /// </summary>
    private void UpdateWarDetailPage() {
        if (!m_ui_container["war_detail_page"].active) {
            CancelInvoke("UpdateWarDetailPage");
            return;
        }

        switch (m_rally_war.m_main_action.m_action_status) {
        case 8:
            UpdatePreparingStatus(m_rally_war);
            break;
        case 9:
            UpdateWaittingStatus(m_rally_war);
            break;
        case 0:
            UpdateMarchingStatus(m_rally_war);
            break;
        case 1:
            UpdateFightingStatus();
            break;
        default:
            UpdateDefaultStatus();
            break;
        }
    }

    /// <summary>
    /// Stops the detail timer and broadcasts a request for fresh detail data for this main action
    /// id. The timer starts again only when SetWarDetailPage runs.
    /// </summary>
    private void RefreshWarDetail(ActionDetail main_action) {
        CancelInvoke("UpdateWarDetailPage");
        Hashtable hash = new Hashtable();
        hash.Add("main_action_id", main_action.m_action_id);
        MsgManager.Broadcast(MsgHelper.Action("RallyWar", "action_refresh_war_detail"), hash);
    }

    /// <summary>
    /// Refreshes the main countdown and, for the rally owner, the speed-up buttons. Buff 276 is
    /// compared with the seconds left: a buff of 120 against 300 left shows time_not_enough with
    /// 180 remaining, while a buff of 300 or more shows attack_now. A slot march that has arrived,
    /// or a main countdown that has run out, triggers RefreshWarDetail.
    /// </summary>
    private void UpdatePreparingStatus(RallyWarDetail m_rally_war) {
        ActionDetail main_action = m_rally_war.m_main_action;
        long left_time = main_action.m_time_end - TimerManager.GameTime();
        if (left_time >= 0) {
            m_ui_container["war_detail_page"]["troops_root"]["time_progress_bar"].sliderValue = 1f - 1f * left_time / main_action.m_time_cost;
            m_ui_container["war_detail_page"]["time_progress_bar"]["time_desc"].text = Util.SecToDHMS((int)left_time);

            int speedup_buff = BuffModel.GetTotalBuff(276, true);
            // Only the rally owner sees speed-up buttons. With no buff, neither button is
            // reselected.
            if (main_action.m_source_user_id == UserData.GetUserId()) {
                if (speedup_buff >= left_time) {
                    m_ui_container["can_speedup_rallywar_tab_status"]["can_cancel_status"]["attack_now_btn"].SetTab();
                }
                else if (speedup_buff > 0) {
                    m_ui_container["can_speedup_rallywar_tab_status"]["can_cancel_status"]["time_not_enough_btn"].SetTab();
                    m_ui_container["can_speedup_rallywar_tab_status"]["can_cancel_status"]["time_not_enough_btn"]["time_left_desc"].text = Util.SecToDHMS(left_time - speedup_buff);
                }
            }

            if (UpdatePreparingSlot()) {
                RefreshWarDetail(main_action);
            }
        }
        else {
            RefreshWarDetail(main_action);
        }
    }

    /// <summary>
    /// No main countdown in this status, so only the slot marches are tracked; one that arrives
    /// triggers a reload.
    /// </summary>
    private void UpdateWaittingStatus(RallyWarDetail m_rally_war) {
        ActionDetail main_action = m_rally_war.m_main_action;
        if (UpdatePreparingSlot()) {
            RefreshWarDetail(main_action);
        }
    }

    /// <summary>
    /// Walks the visible detail rows, skipping row 0 (the main action). It updates the march bar of
    /// every occupied slot (slot status 0) whose action has status 0. It returns true at the first
    /// such march whose time has run out, so the caller can reload; rows after that one are not
    /// updated in that tick.
    /// </summary>
    private bool UpdatePreparingSlot() {
        List<Transform> slot_items = m_rallywar_slot_obj_list.GetTransfromList();
        for (int i = 0; i < slot_items.Count; i++) {
            Transform item = slot_items[i];
            List<string> param_list = Util.GetParamList(item.name);
            // int.Parse throws when the first name parameter is not a number. SetAssistListItem
            // always writes the row index there.
            int slot_index = int.Parse(param_list[0]);
            if (slot_index == 0) {
                continue;
            }

            if (m_rally_slot_list[slot_index - 1].m_status == 0) {
                // An occupied slot's action id must be present in m_slot_action_hash for this
                // lookup to find it.
                ActionDetail slot_action = m_rally_war.m_slot_action_hash[m_rally_slot_list[slot_index - 1].m_action_id];
                if (slot_action.m_action_status == 0) {
                    long left_time = slot_action.m_time_end - TimerManager.GameTime();
                    if (left_time >= 0) {
                        m_ui_container[item]["occupy_status"]["march_status"]["progress_bar"].sliderValue = 1f - 1f * left_time / slot_action.m_time_cost;
                        m_ui_container[item]["progress_bar"]["num_desc"].text = DocmData.GetEscLabel(43061, Util.LongValueToCommaString(((ActionParamMarch)slot_action.m_param).m_total_num));
                        m_ui_container[item]["progress_bar"]["time_desc"].text = Util.SecToDHMS((int)left_time);
                    }
                    else {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Same as the preparing update but without speed-up buttons: main countdown, slot marches, and
    /// a reload when either runs out.
    /// </summary>
    private void UpdateMarchingStatus(RallyWarDetail m_rally_war) {
        ActionDetail main_action = m_rally_war.m_main_action;
        long left_time = main_action.m_time_end - TimerManager.GameTime();
        if (left_time >= 0) {
            m_ui_container["war_detail_page"]["troops_root"]["time_progress_bar"].sliderValue = 1f - 1f * left_time / main_action.m_time_cost;
            m_ui_container["war_detail_page"]["time_progress_bar"]["time_desc"].text = Util.SecToDHMS((int)left_time);

            if (UpdatePreparingSlot()) {
                RefreshWarDetail(main_action);
            }
        }
        else {
            RefreshWarDetail(main_action);
        }
    }

    /// <summary>
    /// Re-reads the detail from RallyWarModel each tick, replacing m_rally_war. It then returns to
    /// the war page once the main action's time has passed or a slot march has run out.
    /// </summary>
    private void UpdateFightingStatus() {
        m_rally_war = RallyWarModel.GetRallyWarDetail(m_rally_war.m_main_action.m_action_id);
        ActionDetail main_action = m_rally_war.m_main_action;
        long left_time = main_action.m_time_end - TimerManager.GameTime();
        if (left_time < 0) {
            CancelInvoke("UpdateWarDetailPage");
            MsgManager.Broadcast(MsgHelper.Action("RallyWar", "action_back_btn"), new Hashtable());
        }
        else if (UpdatePreparingSlot()) {
            CancelInvoke("UpdateWarDetailPage");
            MsgManager.Broadcast(MsgHelper.Action("RallyWar", "action_back_btn"), new Hashtable());
        }
    }

    /// <summary>
    /// Stops the timer and asks to go back to the war page.
    /// </summary>
    private void UpdateDefaultStatus() {
        CancelInvoke("UpdateWarDetailPage");
        MsgManager.Broadcast(MsgHelper.Action("RallyWar", "action_back_btn"), new Hashtable());
    }

    /// <summary>
    /// Sets the header and info blocks, then picks the slot list of the current side and sorts it
    /// in place by m_display_order. Since this is the list object held by the march parameter, the
    /// new order is also what anything else reading that parameter sees. The scroll list gets one
    /// extra row for the main action at index 0.
    /// </summary>
    private void SetWarDetailScrollView(Hashtable hash_param) {
        m_ui_container["attacker_title_root"]["title_desc"].text = DocmData.GetEscLabel(43008, m_rally_war.m_main_action.m_source_alliance_nickname + "&" + m_rally_war.m_main_action.m_source_user_name);
        SetAttackerInfoRoot(hash_param);

        bool re_pos = true;
        if (hash_param.ContainsKey("re_pos")) {
            re_pos = (bool)hash_param["re_pos"];
        }

        ActionParamMarch param = (ActionParamMarch)m_rally_war.m_main_action.m_param;
        if (m_status == 0) {
            m_rally_slot_list = param.m_attacker.m_slot_list;
        }
        else {
            m_rally_slot_list = param.m_defender.m_slot_list;
        }

        // With display orders 3, 1, 2 the slots come out as 1, 2, 3, so row i shows the slot with
        // the i-th smallest order.
        m_rally_slot_list.Sort((x, y) => x.m_display_order.CompareTo(y.m_display_order));
        m_rallywar_slot_obj_list.SetLayerMaxIdx(m_rally_slot_list.Count + 1, re_pos, false, null);
    }

    /// <summary>
    /// Builds the summary above the slot list: target texts, troop bar, countdown and action
    /// buttons. The button block depends on who the local user is. The rally owner gets cancel
    /// label 17016 plus speed-up. The target gets cancel label 17013, but only when some defender
    /// slot holds an action. Anyone else gets all_troop_status.
    /// </summary>
    private void SetAttackerInfoRoot(Hashtable hash_param) {
        SetAttackerTroopInfoRoot(hash_param);

        ActionDetail main_action = m_rally_war.m_main_action;
        ActionParamMarch param = (ActionParamMarch)main_action.m_param;
        List<RallyWarSlot> slot_list = new List<RallyWarSlot>();
        int occupied_slot_num = 0;
        if (m_status == 0) {
            slot_list = param.m_attacker.m_slot_list;
        }
        else {
            slot_list = param.m_defender.m_slot_list;
            // Occupied slots (action id above 0) are counted only on the defense side; on the
            // attack side the count stays 0.
            for (int i = 0, count = slot_list.Count; i < count; i++) {
                if (slot_list[i].m_action_id > 0) {
                    occupied_slot_num++;
                }
            }
        }

        long troop_num = 0;
        long troop_limit = 0;
        if (m_status == 0) {
            troop_num = param.m_attacker.m_reinforce_troop_num + param.m_total_num;
            troop_limit = param.m_attacker.m_reinforce_troop_limit;
        }
        else {
            troop_num = param.m_defender.m_total_troop_num;
            troop_limit = param.m_defender.m_total_troop_num - param.m_defender.m_reinforce_troop_num + param.m_defender.m_reinforce_troop_limit;
        }

        UITransform status_root;
        // The can_speedup block is used only when the local user owns the rally and has a positive
        // buff 276. Otherwise the cannot_speedup block is used, and it is addressed through the
        // same child names.
        int speedup_buff = BuffModel.GetTotalBuff(276, true);
        bool can_speedup = speedup_buff > 0;
        if (main_action.m_source_user_id == UserData.GetUserId() && can_speedup) {
            status_root = m_ui_container["war_detail_page"]["can_speedup_rallywar_tab_status"];
            status_root.SetTab();
        }
        else {
            status_root = m_ui_container["war_detail_page"]["cannot_speedup_rallywar_tab_status"];
            status_root.SetTab();
        }

        long left_time = main_action.m_time_end - TimerManager.GameTime();
        switch (main_action.m_action_status) {
        case 8:
            m_countdown_status_tab_group.SetTab(m_ui_container["war_detail_page"]["time_progress_bar"]["time_status"].transform);
            m_ui_container["war_detail_page"]["troops_root"]["time_progress_bar"].sliderValue = 1f - 1f * left_time / main_action.m_time_cost;
            if (m_status == 0) {
                m_ui_container["war_detail_page"]["time_progress_bar"]["status_desc"].text = DocmData.GetLabel(43012);
            }
            else {
                m_ui_container["war_detail_page"]["time_progress_bar"]["status_desc"].text = DocmData.GetLabel(43065);
            }
            m_ui_container["war_detail_page"]["time_progress_bar"]["time_desc"].text = Util.SecToDHMS((int)left_time);

            if (main_action.m_source_user_id == UserData.GetUserId()) {
                status_root["can_cancel_status"].SetTab();
                status_root["can_cancel_status"]["cancel_btn"]["label"].text = DocmData.GetLabel(17016);
                // Seconds of buff against seconds left. A buff of 300 with 250 left shows
                // attack_now; a buff of 100 with 250 left shows the remaining 150.
                if (can_speedup && speedup_buff >= left_time) {
                    status_root["can_cancel_status"]["attack_now_btn"].SetTab();
                }
                else if (can_speedup) {
                    status_root["can_cancel_status"]["time_not_enough_btn"].SetTab();
                    status_root["can_cancel_status"]["time_not_enough_btn"]["time_left_desc"].text = Util.SecToDHMS(left_time - speedup_buff);
                }
            }
            else if (main_action.m_target_user_id == UserData.GetUserId()) {
                if (occupied_slot_num > 0) {
                    status_root["can_cancel_status"].SetTab();
                    status_root["can_cancel_status"]["cancel_btn"]["label"].text = DocmData.GetLabel(17013);
                }
                else {
                    status_root["all_troop_status"].SetTab();
                }
            }
            else {
                status_root["all_troop_status"].SetTab();
            }
            break;
        // No countdown while in status 9: the bar is full and the owner can attack at once with
        // any positive buff.
        case 9:
            m_countdown_status_tab_group.SetTab(m_ui_container["war_detail_page"]["time_progress_bar"]["normal_status"].transform);
            m_ui_container["war_detail_page"]["troops_root"]["time_progress_bar"].sliderValue = 1f;
            if (m_status == 0) {
                m_ui_container["war_detail_page"]["time_progress_bar"]["desc"].text = DocmData.GetLabel(43064);
            }
            else {
                m_ui_container["war_detail_page"]["time_progress_bar"]["desc"].text = DocmData.GetLabel(43072);
            }

            if (main_action.m_source_user_id == UserData.GetUserId()) {
                status_root["can_cancel_status"].SetTab();
                status_root["can_cancel_status"]["cancel_btn"]["label"].text = DocmData.GetLabel(17016);
                if (speedup_buff > 0) {
                    status_root["can_cancel_status"]["attack_now_btn"].SetTab();
                }
            }
            else if (main_action.m_target_user_id == UserData.GetUserId()) {
                if (occupied_slot_num > 0) {
                    status_root["can_cancel_status"].SetTab();
                    status_root["can_cancel_status"]["cancel_btn"]["label"].text = DocmData.GetLabel(17013);
                }
                else {
                    status_root["all_troop_status"].SetTab();
                }
            }
            else {
                status_root["all_troop_status"].SetTab();
            }
            break;
        // While the march is under way the countdown runs again, and an owner with buff sees
        // cant_attack_btn instead of attack_now.
        case 0:
            m_countdown_status_tab_group.SetTab(m_ui_container["war_detail_page"]["time_progress_bar"]["time_status"].transform);
            m_ui_container["war_detail_page"]["troops_root"]["time_progress_bar"].sliderValue = 1f - 1f * left_time / main_action.m_time_cost;
            if (m_status == 0) {
                m_ui_container["war_detail_page"]["time_progress_bar"]["status_desc"].text = DocmData.GetLabel(43028);
            }
            else {
                m_ui_container["war_detail_page"]["time_progress_bar"]["status_desc"].text = DocmData.GetLabel(43073);
            }
            m_ui_container["war_detail_page"]["time_progress_bar"]["time_desc"].text = Util.SecToDHMS((int)left_time);

            if (main_action.m_source_user_id == UserData.GetUserId()) {
                status_root["can_cancel_status"].SetTab();
                status_root["can_cancel_status"]["cancel_btn"]["label"].text = DocmData.GetLabel(17016);
                if (speedup_buff > 0) {
                    status_root["can_cancel_status"]["cant_attack_btn"].SetTab();
                }
            }
            else if (main_action.m_target_user_id == UserData.GetUserId()) {
                if (occupied_slot_num > 0) {
                    status_root["can_cancel_status"].SetTab();
                    status_root["can_cancel_status"]["cancel_btn"]["label"].text = DocmData.GetLabel(17013);
                }
                else {
                    status_root["all_troop_status"].SetTab();
                }
            }
            else {
                status_root["all_troop_status"].SetTab();
            }
            break;
        // Status 1 shows a full bar, one caption, the frame sprite and all_troop_status for
        // everyone.
        case 1:
            m_countdown_status_tab_group.SetTab(m_ui_container["war_detail_page"]["time_progress_bar"]["normal_status"].transform);
            m_ui_container["war_detail_page"]["troops_root"]["time_progress_bar"].sliderValue = 1f;
            m_ui_container["war_detail_page"]["time_progress_bar"]["desc"].text = DocmData.GetLabel(43026);
            m_ui_container["war_detail_page"]["time_root"]["frame_sp"].active = true;
            status_root["all_troop_status"].SetTab();
            break;
        // For an unknown status, all_troop_status is shown and the window leaves for the war page
        // right away; the troop bar below is still filled.
        default:
            m_ui_container["war_detail_page"]["all_troop_status"].SetTab();
            UpdateDefaultStatus();
            break;
        }

        // Same sums as the list rows: the attack side adds the leader's march to the
        // reinforcements, and the defense side uses the total minus reinforcements plus the
        // reinforcement limit.
        m_ui_container["war_detail_page"]["attacker_info_root"]["force_progress_bar"].sliderValue = troop_num * 1f / troop_limit;
        m_ui_container["war_detail_page"]["attacker_info_root"]["force_progress_bar"]["desc"].text = DocmData.GetEscLabel(8, Util.LongValueToCommaString(troop_num) + "&" + Util.LongValueToCommaString(troop_limit));
        if (troop_num < troop_limit) {
            m_ui_container["war_detail_page"]["attacker_info_root"]["force_progress_bar"]["desc"].labelStyle = LabelStyle.White24N;
        }
        else {
            m_ui_container["war_detail_page"]["attacker_info_root"]["force_progress_bar"]["desc"].labelStyle = LabelStyle.Red24N;
        }

        m_ui_container["war_detail_page"]["troops_root"]["mass_icon"].icon = DataUtil.GetIconName(ICON_TYPE.ICON_MISSING, 93);
    }

    /// <summary>
    /// Writes the target line and the city line. With no target user (id 0 or below), both come
    /// from the target's wild type, with 26 meaning an alliance building named by
    /// m_target_sec_type; an unlisted wild type leaves both texts as they were. With a target user,
    /// the target line is the player's name and the city line falls back to m_target_city_name.
    /// </summary>
    private void SetAttackerTroopInfoRoot(Hashtable hash_param) {
        ActionDetail main_action = m_rally_war.m_main_action;
        ActionParamMarch param = (ActionParamMarch)main_action.m_param;

        if (main_action.m_target_user_id <= 0) {
            int svr_wild_type = MapModel.GetSvrWildTypeByTileType(param.m_target_wild_type);
            if (param.m_target_wild_type == 20 || param.m_target_wild_type == 111 || param.m_target_wild_type == 22) {
                string manor_name = ManorModel.GetManorName(param.m_target_wild_type, 2500600, main_action.m_svr_id.ToString());
                m_ui_container["target_info_root"]["target_desc"].text = DocmData.GetEscLabel(43074, manor_name);
                m_ui_container["city_info_root"]["city_name_desc"].text = DocmData.GetEscLabel(43010, ManorModel.GetManorName(param.m_target_wild_type, 2500600, main_action.m_svr_id.ToString()));
            }
            else if (param.m_target_wild_type == 520 || svr_wild_type == 17) {
                string wild_name = DocmData.GetEscLabel(43, param.m_target_wild_level + "&" + MapModel.TileName(param.m_target_wild_type));
                m_ui_container["target_info_root"]["target_desc"].text = DocmData.GetEscLabel(43074, wild_name);
                m_ui_container["city_info_root"]["city_name_desc"].text = DocmData.GetEscLabel(43010, wild_name);
            }
            else if (param.m_target_wild_type == 530) {
                string tile_name = MapModel.TileName(param.m_target_wild_type);
                m_ui_container["target_info_root"]["target_desc"].text = DocmData.GetEscLabel(43074, tile_name);
                m_ui_container["city_info_root"]["city_name_desc"].text = DocmData.GetEscLabel(43010, tile_name);
            }
            else if (param.m_target_wild_type == 23) {
                // Fortress names here are wrapped with the local server id and no alliance tag.
                m_ui_container["target_info_root"]["target_desc"].text = DocmData.GetEscLabel(43074, DataUtil.GetFullUserName(FortressModel.GetFortressName(main_action.m_target_alliance_nickname), UserData.GetServerId(), string.Empty, false));
                m_ui_container["city_info_root"]["city_name_desc"].text = DocmData.GetEscLabel(43010, DataUtil.GetFullUserName(FortressModel.GetFortressName(main_action.m_target_alliance_nickname), UserData.GetServerId(), string.Empty, false));
            }
            else if (param.m_target_wild_type == 24) {
                m_ui_container["target_info_root"]["target_desc"].text = DocmData.GetEscLabel(43074, CapitalModel.GetCapitalNameByPosId(main_action.m_target_sid, Util.CoordToInt(main_action.m_target_crood)));
                m_ui_container["city_info_root"]["city_name_desc"].text = DocmData.GetEscLabel(43010, CapitalModel.GetCapitalNameByPosId(main_action.m_target_sid, Util.CoordToInt(main_action.m_target_crood)));
            }
            else if (param.m_target_wild_type == 25) {
                m_ui_container["target_info_root"]["target_desc"].text = DocmData.GetEscLabel(43074, IronThroneModel.GetIronThroneNameByPosId(Util.CoordToInt(main_action.m_target_crood)));
                m_ui_container["city_info_root"]["city_name_desc"].text = DocmData.GetEscLabel(43010, IronThroneModel.GetIronThroneNameByPosId(Util.CoordToInt(main_action.m_target_crood)));
            }
            else if (param.m_target_wild_type == 26) {
                m_ui_container["target_info_root"]["target_desc"].text = DocmData.GetEscLabel(43074, AllianceBuildingModel.GetAllianceBuildingName(param.m_target_sec_type));
                m_ui_container["city_info_root"]["city_name_desc"].text = DocmData.GetEscLabel(43010, AllianceBuildingModel.GetAllianceBuildingName(param.m_target_sec_type));
            }
        }
        else {
            m_ui_container["target_info_root"]["target_desc"].text = DocmData.GetLabel(64003) + DataUtil.GetFullUserName(main_action.m_target_user_name, main_action.m_target_kid, main_action.m_target_alliance_nickname, !string.IsNullOrEmpty(main_action.m_target_alliance_nickname));

            if (param.m_target_wild_type == 20 || param.m_target_wild_type == 111 || param.m_target_wild_type == 22) {
                m_ui_container["city_info_root"]["city_name_desc"].text = DocmData.GetEscLabel(43010, ManorModel.GetManorName(param.m_target_wild_type, 2500600, main_action.m_svr_id.ToString()));
            }
            else if (param.m_target_wild_type == 23) {
                m_ui_container["city_info_root"]["city_name_desc"].text = DocmData.GetEscLabel(43010, FortressModel.GetFortressName(main_action.m_target_alliance_nickname));
            }
            else if (param.m_target_wild_type == 24) {
                m_ui_container["city_info_root"]["city_name_desc"].text = DocmData.GetEscLabel(43010, CapitalModel.GetCapitalNameByPosId(main_action.m_target_sid, Util.CoordToInt(main_action.m_target_crood)));
            }
            else if (param.m_target_wild_type == 25) {
                m_ui_container["city_info_root"]["city_name_desc"].text = DocmData.GetEscLabel(43010, IronThroneModel.GetIronThroneNameByPosId(Util.CoordToInt(main_action.m_target_crood)));
            }
            else if (param.m_target_wild_type == 26) {
                m_ui_container["city_info_root"]["city_name_desc"].text = DocmData.GetEscLabel(43010, AllianceBuildingModel.GetAllianceBuildingName(param.m_target_sec_type));
            }
            else {
                m_ui_container["city_info_root"]["city_name_desc"].text = DocmData.GetEscLabel(43010, main_action.m_target_city_name);
            }
        }

        // Coordinates are always written, as server, x and y joined with & for label 86.
        m_ui_container["city_info_root"]["city_crood_desc"].text = DocmData.GetEscLabel(86, main_action.m_target_sid + "&" + main_action.m_target_crood.m_x + "&" + main_action.m_target_crood.m_y);
    }

    /// <summary>
    /// Builds detail row index. Row 0 stands for the main action with slot status 0. Row i uses
    /// m_rally_slot_list[i - 1] and takes its action from m_slot_action_hash when the slot holds
    /// one; otherwise it uses a fresh ActionDetail marked INVALID_ACTION_ID. On the defense side
    /// row 0 shows the defended city instead.
    /// </summary>
    private void SetAssistListItem(Transform trans, int index) {
        ActionDetail main_action = m_rally_war.m_main_action;
        RallyWarSlot slot = new RallyWarSlot();
        ActionDetail slot_action = new ActionDetail();
        slot_action.m_action_id = ActionDetail.INVALID_ACTION_ID;

        if (index == 0) {
            slot_action = main_action;
            slot.m_status = 0;
        }
        else {
            slot = m_rally_slot_list[index - 1];
            if (slot.m_action_id > 0 && m_rally_war.m_slot_action_hash.ContainsKey(slot.m_action_id)) {
                slot_action = m_rally_war.m_slot_action_hash[slot.m_action_id];
            }
        }

        // The name is rebuilt from scratch each time; its first parameter is the row index that
        // UpdatePreparingSlot reads.
        trans.name = Util.AddParam(index) + Util.AddParam(slot_action.m_action_id) + "assist_list_item";
        m_ui_container[trans]["index_desc"].text = (index + 1).ToString();

        // Only occupied rows keep the show and hide toggle.
        if (slot.m_status != 0) {
            m_ui_container[trans]["show_status_root"].active = false;
        }

        // Defense row 0 returns early, so it skips the shadow placement below.
        if (m_status == 1 && index == 0) {
            ParamRallyCityInfo defender_city = m_rally_war.m_defender_city;
            SetDefendFirstSlot(trans, index, defender_city, slot);
            SetTroopDropDown(trans, index);
            return;
        }

        // Status 8 always uses SetPreparingSlot. Status 9 uses SetWaitingSlot on the attack side
        // and SetPreparingSlot on the defense side. Statuses 0 and 1 use SetOtherSlot on the
        // attack side and SetPreparingSlot for defense rows, since defense row 0 has already
        // returned. Other statuses set no slot content.
        switch (main_action.m_action_status) {
        case 8:
            SetPreparingSlot(trans, index, slot_action, slot);
            break;
        case 9:
            if (m_status == 0) {
                SetWaitingSlot(trans, index, slot_action, slot);
            }
            else {
                SetPreparingSlot(trans, index, slot_action, slot);
            }
            break;
        case 0:
            if (m_status == 0 || index == 0) {
                SetOtherSlot(trans, index, slot_action, slot);
            }
            else {
                SetPreparingSlot(trans, index, slot_action, slot);
            }
            break;
        case 1:
            if (m_status == 0 || index == 0) {
                SetOtherSlot(trans, index, slot_action, slot);
            }
            else {
                SetPreparingSlot(trans, index, slot_action, slot);
            }
            break;
        }

        SetTroopDropDown(trans, index);

        // Places the shadow against top_bg with offset -24 after SetTroopDropDown has sized
        // top_bg, so it must come after that call. Depth follows the row index.
        UiUtil.SetWidgetUpDown(m_ui_container[trans]["top_bg"].transform, m_ui_container[trans]["shadow_trans"].transform, -24f, true);
        UiUtil.SetShadowItemDepth(m_ui_container[trans]["top_bg"].transform, index);
    }

    /// <summary>
    /// Collapsed rows get a fixed 720 by 134 background and hide their troop details. Expanded rows
    /// size the background to the measured height of slot_status_root plus 40; for example, a
    /// height of 500 gives 540.
    /// </summary>
    private void SetTroopDropDown(Transform trans, int index) {
        if (!m_is_display_troop_drop_down[index]) {
            m_ui_container[trans]["show_status_root"]["hide_btn"].SetTab();
            m_ui_container[trans]["troop_detail_info_root"].active = false;
            m_ui_container[trans]["top_bg"].tex_size = new Vector2(720f, 134f);
        }
        else {
            m_ui_container[trans]["show_status_root"]["show_btn"].SetTab();
            float height = NGUIMath.CalculateRelativeWidgetBounds(m_ui_container[trans]["slot_status_root"].transform).size.y;
            m_ui_container[trans]["top_bg"].tex_size = new Vector2(720f, height + 40f);
        }
    }

    /// <summary>
    /// Shows a slot by its status. Status 0 is occupied, with name, troop count and march progress
    /// when the action is marching. Status 1 is private, showing the join button when the slot is
    /// reserved for the local user and a plain label otherwise. Statuses 2, 3 and 4 show the
    /// public, lock and limit tabs. An occupied slot whose action has no parameter broadcasts a
    /// close of the whole window.
    /// </summary>
    private void SetPreparingSlot(Transform trans, int index, ActionDetail action, RallyWarSlot rally_war_slot) {
        switch (rally_war_slot.m_status) {
        case 0:
            m_ui_container[trans]["occupy_status"].SetTab();
            // Attack side: row 0 names the source player, and other rows use the slot's user name
            // with the source kingdom and alliance. The defense side does the same with target
            // data, and asks for the alliance tag on row 0 only when the tag is non-empty.
            if (m_status == 0) {
                if (index == 0) {
                    m_ui_container[trans]["occupy_status"]["info_root"]["name_desc"].text = DataUtil.GetFullUserName(action.m_source_user_name, action.m_source_kid, action.m_source_alliance_nickname, true);
                }
                else {
                    m_ui_container[trans]["occupy_status"]["info_root"]["name_desc"].text = DataUtil.GetFullUserName(rally_war_slot.m_uname, action.m_source_kid, action.m_source_alliance_nickname, true);
                }
            }
            else if (index == 0) {
                m_ui_container[trans]["occupy_status"]["info_root"]["name_desc"].text = DataUtil.GetFullUserName(action.m_target_user_name, action.m_target_kid, action.m_target_alliance_nickname, !string.IsNullOrEmpty(action.m_target_alliance_nickname));
            }
            else {
                m_ui_container[trans]["occupy_status"]["info_root"]["name_desc"].text = DataUtil.GetFullUserName(rally_war_slot.m_uname, action.m_target_kid, action.m_target_alliance_nickname, true);
            }

            if (action.m_param == null) {
                MsgManager.Broadcast(MsgHelper.Action("RallyWar", "action_close"), new Hashtable());
            }
            else {
                ActionParamMarch param = (ActionParamMarch)action.m_param;
                // Action statuses 1, 3, 8, 9 and any unknown status show the rallied count, while
                // status 0 shows march progress with the same float-division bar as the list rows.
                switch (action.m_action_status) {
                case 1:
                case 3:
                case 8:
                case 9:
                    m_ui_container[trans]["occupy_status"]["rallied_status"].SetTab();
                    m_ui_container[trans]["occupy_status"]["rallied_status"]["num_desc"].text = DocmData.GetEscLabel(43017, Util.LongValueToCommaString(param.m_total_num));
                    break;
                case 0:
                    m_ui_container[trans]["occupy_status"]["march_status"].SetTab();
                    long left_time = action.m_time_end - TimerManager.GameTime();
                    m_ui_container[trans]["occupy_status"]["march_status"]["progress_bar"].sliderValue = 1f - 1f * left_time / action.m_time_cost;
                    m_ui_container[trans]["progress_bar"]["num_desc"].text = DocmData.GetEscLabel(43061, Util.LongValueToCommaString(param.m_total_num));
                    m_ui_container[trans]["progress_bar"]["time_desc"].text = Util.SecToDHMS((int)left_time);
                    break;
                default:
                    Debug.Log("invalid action status:" + action.m_action_status);
                    m_ui_container[trans]["occupy_status"]["rallied_status"].SetTab();
                    m_ui_container[trans]["occupy_status"]["rallied_status"]["num_desc"].text = DocmData.GetEscLabel(43017, Util.LongValueToCommaString(param.m_total_num));
                    break;
                }
                // Troop, dragon and knight details follow for every occupied slot that has a
                // parameter.
                SetTroopDetailInfoRoot(trans, index, action);
            }
            break;
        case 2:
            m_ui_container[trans]["public_status"].SetTab();
            break;
        case 1:
            m_ui_container[trans]["private_status"].SetTab();
            if (rally_war_slot.m_uid == UserData.GetUserId()) {
                m_ui_container[trans]["private_status"]["private_btn"].active = false;
                m_ui_container[trans]["private_status"]["private_join_btn"].active = true;
                if (m_status == 0) {
                    m_ui_container[trans]["private_join_btn"]["private_join_btn"]["btn_desc"].text = DocmData.GetEscLabel(43062, m_rally_war.m_main_action.m_source_alliance_nickname + "&" + rally_war_slot.m_uname);
                }
                else {
                    m_ui_container[trans]["private_join_btn"]["private_join_btn"]["btn_desc"].text = DocmData.GetEscLabel(43062, m_rally_war.m_main_action.m_target_alliance_nickname + "&" + rally_war_slot.m_uname);
                }
            }
            else {
                m_ui_container[trans]["private_status"]["private_btn"].active = true;
                m_ui_container[trans]["private_status"]["private_join_btn"].active = false;
                if (m_status == 0) {
                    m_ui_container[trans]["private_status"]["private_btn"]["btn_desc"].text = DocmData.GetEscLabel(43062, m_rally_war.m_main_action.m_source_alliance_nickname + "&" + rally_war_slot.m_uname);
                }
                else {
                    m_ui_container[trans]["private_status"]["private_btn"]["btn_desc"].text = DocmData.GetEscLabel(43062, m_rally_war.m_main_action.m_target_alliance_nickname + "&" + rally_war_slot.m_uname);
                }
            }
            break;
        case 3:
            m_ui_container[trans]["lock_status"].SetTab();
            break;
        case 4:
            m_ui_container[trans]["limit_status"].SetTab();
            break;
        default:
            break;
        }

        // The frame sprite is hidden for every slot status here.
        m_ui_container[trans]["item_frame_sp"].active = false;
    }

    /// <summary>
    /// Shared by SetWaitingSlot and SetOtherSlot. Unlike SetPreparingSlot, it always asks for the
    /// alliance tag, including on row 0 of the defense side.
    /// </summary>
    private void SetOccupyName(Transform trans, int index, ActionDetail action, RallyWarSlot rally_war_slot) {
        if (m_status == 0) {
            if (index == 0) {
                m_ui_container[trans]["occupy_status"]["info_root"]["name_desc"].text = DataUtil.GetFullUserName(action.m_source_user_name, action.m_source_kid, action.m_source_alliance_nickname, true);
            }
            else {
                m_ui_container[trans]["occupy_status"]["info_root"]["name_desc"].text = DataUtil.GetFullUserName(rally_war_slot.m_uname, action.m_source_kid, action.m_source_alliance_nickname, true);
            }
        }
        else if (index == 0) {
            m_ui_container[trans]["occupy_status"]["info_root"]["name_desc"].text = DataUtil.GetFullUserName(action.m_target_user_name, action.m_target_kid, action.m_target_alliance_nickname, true);
        }
        else {
            m_ui_container[trans]["occupy_status"]["info_root"]["name_desc"].text = DataUtil.GetFullUserName(rally_war_slot.m_uname, action.m_target_kid, action.m_target_alliance_nickname, true);
        }
    }

    /// <summary>
    /// Used on the attack side while the rally waits. Occupied slots show their troops, and a
    /// marching one gets the frame sprite and a progress bar. Slot statuses 1 to 4 show
    /// close_status.
    /// </summary>
    private void SetWaitingSlot(Transform trans, int index, ActionDetail action, RallyWarSlot rally_war_slot) {
        switch (rally_war_slot.m_status) {
        case 0:
            if (action.m_param == null) {
                MsgManager.Broadcast(MsgHelper.Action("RallyWar", "action_close"), new Hashtable());
            }
            else {
                ActionParamMarch param = (ActionParamMarch)action.m_param;
                m_ui_container[trans]["occupy_status"].SetTab();
                SetOccupyName(trans, index, action, rally_war_slot);

                // The rallied tab and count are set first as the default; action status 0 then
                // switches to the march tab.
                m_ui_container[trans]["occupy_status"]["rallied_status"].SetTab();
                m_ui_container[trans]["occupy_status"]["rallied_status"]["num_desc"].text = DocmData.GetEscLabel(43017, Util.LongValueToCommaString(param.m_total_num));

                switch (action.m_action_status) {
                case 1:
                case 8:
                case 9:
                    m_ui_container[trans]["occupy_status"]["rallied_status"].SetTab();
                    m_ui_container[trans]["occupy_status"]["rallied_status"]["num_desc"].text = DocmData.GetEscLabel(43017, Util.LongValueToCommaString(param.m_total_num));
                    m_ui_container[trans]["item_frame_sp"].active = false;
                    break;
                case 0:
                    m_ui_container[trans]["occupy_status"]["march_status"].SetTab();
                    m_ui_container[trans]["item_frame_sp"].active = true;
                    long left_time = action.m_time_end - TimerManager.GameTime();
                    m_ui_container[trans]["occupy_status"]["march_status"]["progress_bar"].sliderValue = 1f - 1f * left_time / action.m_time_cost;
                    m_ui_container[trans]["progress_bar"]["num_desc"].text = DocmData.GetEscLabel(43061, Util.LongValueToCommaString(param.m_total_num));
                    m_ui_container[trans]["progress_bar"]["time_desc"].text = Util.SecToDHMS((int)left_time);
                    break;
                default:
                    m_ui_container[trans]["item_frame_sp"].active = false;
                    break;
                }
                SetTroopDetailInfoRoot(trans, index, action);
            }
            break;
        case 1:
        case 2:
        case 3:
        case 4:
            m_ui_container[trans]["close_status"].SetTab();
            m_ui_container[trans]["item_frame_sp"].active = false;
            break;
        default:
            break;
        }
    }

    /// <summary>
    /// Row 0 on the defense side describes the defended city from m_defender_city. With dragon and
    /// knight, the knight goes to flag_widget_4 and the troops to y -444. With a dragon only, the
    /// troops move to flag_widget_5. With a knight only, the hero is hidden and flag_widget_1 and 3
    /// are used. With neither, have_hero_status is hidden and the troops go to flag_widget_2.
    /// </summary>
    private void SetDefendFirstSlot(Transform trans, int index, ParamRallyCityInfo rally_city, RallyWarSlot rally_war_slot) {
        m_ui_container[trans]["occupy_status"].SetTab();
        m_ui_container[trans]["occupy_status"]["rallied_status"].SetTab();
        m_ui_container[trans]["occupy_status"]["info_root"]["name_desc"].text = DataUtil.GetFullUserName(rally_city.m_name, rally_city.m_kid, rally_city.m_alnick, !string.IsNullOrEmpty(rally_city.m_alnick));
        m_ui_container[trans]["occupy_status"]["rallied_status"]["num_desc"].text = DocmData.GetEscLabel(43017, Util.LongValueToCommaString(rally_city.m_troop_num));
        m_ui_container[trans]["item_frame_sp"].active = false;

        SetTroopInfoRoot(trans, index, rally_city.m_troop_list);

        if (rally_city.m_has_dragon) {
            SetHeroInfoRoot(trans, index, rally_city.m_dragon);
            if (rally_city.m_has_knight) {
                SetKnightInfoRoot(trans, index, rally_city.m_knight);
                m_ui_container[trans]["knight_info_root"].transform.localPosition = m_ui_container[trans]["flag_widget_4"].transform.localPosition;
                m_ui_container[trans]["troop_info_root"].transform.localPosition = new Vector3(0f, -444f, 0f);
            }
            else {
                m_ui_container[trans]["knight_info_root"].active = false;
                m_ui_container[trans]["troop_info_root"].transform.localPosition = m_ui_container[trans]["flag_widget_5"].transform.localPosition;
            }
        }
        else if (rally_city.m_has_knight) {
            m_ui_container[trans]["hero_info_root"].active = false;
            SetKnightInfoRoot(trans, index, rally_city.m_knight);
            m_ui_container[trans]["knight_info_root"].transform.localPosition = m_ui_container[trans]["flag_widget_1"].transform.localPosition;
            m_ui_container[trans]["troop_info_root"].transform.localPosition = m_ui_container[trans]["flag_widget_3"].transform.localPosition;
        }
        else {
            m_ui_container[trans]["have_hero_status"].active = false;
            m_ui_container[trans]["troop_info_root"].transform.localPosition = m_ui_container[trans]["flag_widget_2"].transform.localPosition;
        }
    }

    /// <summary>
    /// Used while marching or fighting: occupied slots show the rallied count and troop details
    /// without progress, and slot statuses 1 to 4 show close_status. The frame sprite is hidden
    /// first for every status.
    /// </summary>
    private void SetOtherSlot(Transform trans, int index, ActionDetail action, RallyWarSlot rally_war_slot) {
        m_ui_container[trans]["item_frame_sp"].active = false;
        switch (rally_war_slot.m_status) {
        case 0:
            if (action.m_param == null) {
                MsgManager.Broadcast(MsgHelper.Action("RallyWar", "action_close"), new Hashtable());
            }
            else {
                ActionParamMarch param = (ActionParamMarch)action.m_param;
                m_ui_container[trans]["occupy_status"].SetTab();
                SetOccupyName(trans, index, action, rally_war_slot);

                m_ui_container[trans]["occupy_status"]["rallied_status"].SetTab();
                m_ui_container[trans]["occupy_status"]["rallied_status"]["num_desc"].text = DocmData.GetEscLabel(43017, Util.LongValueToCommaString(param.m_total_num));
                SetTroopDetailInfoRoot(trans, index, action);
            }
            break;
        case 1:
        case 2:
        case 3:
        case 4:
            m_ui_container[trans]["close_status"].SetTab();
            break;
        default:
            break;
        }
    }

    /// <summary>
    /// Lays out troop, dragon and knight blocks from the march parameter, using the same flag
    /// widgets and the -444 offset as SetDefendFirstSlot.
    /// </summary>
    private void SetTroopDetailInfoRoot(Transform trans, int index, ActionDetail action) {
        ActionParamMarch param = (ActionParamMarch)action.m_param;
        SetTroopInfoRoot(trans, index, param.m_troop_list);

        if (param.m_has_dragon) {
            SetHeroInfoRoot(trans, index, param.m_dragon);
            SetKnightInfoRoot(trans, index, param.m_knight);
            m_ui_container[trans]["knight_info_root"].transform.localPosition = m_ui_container[trans]["flag_widget_4"].transform.localPosition;
            m_ui_container[trans]["troop_info_root"].transform.localPosition = new Vector3(0f, -444f, 0f);
        }
        else if (param.m_has_knight) {
            SetKnightInfoRoot(trans, index, param.m_knight);
            m_ui_container[trans]["hero_info_root"].active = false;
            m_ui_container[trans]["knight_info_root"].transform.localPosition = m_ui_container[trans]["flag_widget_1"].transform.localPosition;
            m_ui_container[trans]["troop_info_root"].transform.localPosition = m_ui_container[trans]["flag_widget_3"].transform.localPosition;
        }
        else {
            m_ui_container[trans]["have_hero_status"].active = false;
            m_ui_container[trans]["troop_info_root"].transform.localPosition = m_ui_container[trans]["flag_widget_2"].transform.localPosition;
        }
    }

    private void ResizeTroopDetailBg(Transform detail_root) {
        TransContainer container = new TransContainer(detail_root);
        Transform troop_info_root = container["troop_info_root"].transform;
        UiUtil.SetWidgetUpDown(container["troop_info_root"]["troop_title"].transform, container["troop_info_root"]["troop_item_list"].transform, 1f, true);
        NGUIMath.CalculateRelativeWidgetBounds(troop_info_root);
    }

    /// <summary>
    /// Dragon icon, level through label 49356, and name.
    /// </summary>
    private void SetHeroInfoRoot(Transform trans, int index, DragonBrief m_hero) {
        m_ui_container[trans]["hero_info_root"]["hero_icon"].icon = DataUtil.GetIconName(ICON_TYPE.DRAGON_BIG, m_hero.m_icon_id);
        m_ui_container[trans]["hero_info_root"]["hero_desc"].text = DocmData.GetEscLabel(49356, m_hero.m_level.ToString());
        m_ui_container[trans]["hero_info_root"]["hero_name"].text = m_hero.m_name;
    }

    /// <summary>
    /// Knight frame, icon, level through label 49356, and name.
    /// </summary>
    private void SetKnightInfoRoot(Transform trans, int index, KnightBrief m_knight) {
        m_ui_container[trans]["knight_info_root"]["knight_bg"].icon = DataUtil.GetIconName(ICON_TYPE.ICON_SMALL_TEXTURE, 41);
        m_ui_container[trans]["knight_info_root"]["knight_icon"].icon = DataUtil.GetIconName(ICON_TYPE.KNIGHT_ICON_BIG, m_knight.m_id);
        m_ui_container[trans]["knight_info_root"]["knight_desc"].text = DocmData.GetEscLabel(49356, m_knight.m_level.ToString());
        m_ui_container[trans]["knight_info_root"]["knight_name"].text = m_knight.m_name;
    }

    /// <summary>
    /// Hides the troop block when the list is null or empty. Otherwise it creates one item per
    /// troop in troop_item_list with item width 220 and height 177, sorts the list through
    /// DataUtil.SortTroop, and fills item i from entry i, so on-screen order follows the sorted
    /// list.
    /// </summary>
    private void SetTroopInfoRoot(Transform trans, int index, List<TroopSize> m_troop_list) {
        if (m_troop_list == null || m_troop_list.Count == 0) {
            m_ui_container[trans]["troop_info_root"].active = false;
            return;
        }

        float item_width = 220f;
        ObjInstantian instantian = new ObjInstantian();
        List<Transform> troop_items = new List<Transform>();
        Transform troop_item_list = m_ui_container[trans]["troop_item_list"].transform;
        instantian.Init(troop_item_list, item_width, 177f, 4, false);
        instantian.Instantiate(m_troop_list.Count, ref troop_items, true);

        DataUtil.SortTroop(ref m_troop_list);

        for (int i = 0; i < m_troop_list.Count; i++) {
            // Items are renamed by position and reset to unit scale before they are filled.
            troop_items[i].name = "troop_item" + i;
            troop_items[i].localScale = Vector3.one;
            Transform troop_item = troop_items[i];
            m_ui_container[troop_item]["troop_num_desc"].text = DocmData.GetEscLabel(61, Util.LongValueToCommaString(m_troop_list[i].m_num));
            m_ui_container[troop_item]["troop_bg"].icon = DataUtil.GetIconName(ICON_TYPE.ICON_SMALL_TEXTURE, 64);
            m_ui_container[troop_item]["troop_icon"].icon = DataUtil.GetIconName(ICON_TYPE.TROOP, m_troop_list[i].m_id);
            UiUtil.SetTroopType(m_ui_container[troop_item]["troop_type_icon"], m_troop_list[i].m_category, m_troop_list[i].m_tier, m_ui_container[troop_item]["gem_root"].transform);
        }
    }

    private void SetTroopItem(Transform trans, int index) {
        m_ui_container[trans]["troop_name_desc"].text = "troop_name_desc";
        m_ui_container[trans]["troop_num_desc"].text = "troop_num_desc";
    }

    public void view_lock_btn(Hashtable hash_param) {
    }

    public void view_join_btn(Hashtable hash_param) {
    }

    /// <summary>
    /// Takes the new flags and rebuilds every detail row without re_pos, so SetTroopDropDown
    /// resizes each row against the new flag.
    /// </summary>
    public void view_show_btn(Hashtable hash_param) {
        if (hash_param.ContainsKey("display_troop_drop_down")) {
            m_is_display_troop_drop_down = (List<bool>)hash_param["display_troop_drop_down"];
        }
        m_rallywar_slot_obj_list.SetLayerMaxIdx(m_rally_slot_list.Count + 1, false, false, null);
    }

    public void view_hide_btn(Hashtable hash_param) {
        if (hash_param.ContainsKey("display_troop_drop_down")) {
            m_is_display_troop_drop_down = (List<bool>)hash_param["display_troop_drop_down"];
        }
        m_rallywar_slot_obj_list.SetLayerMaxIdx(m_rally_slot_list.Count + 1, false, false, null);
    }

    /// <summary>
    /// Rebuilds the detail page unconditionally, unlike view_real_refresh_rallywar_detail, which
    /// does so only while the page is visible.
    /// </summary>
    public void view_refresh_war_detail(Hashtable hash_param) {
        SetWarDetailPage(hash_param);
    }

    public void view_real_refresh_rallywar_detail(Hashtable hash_param) {
        if (m_ui_container["war_detail_page"].active) {
            SetWarDetailPage(hash_param);
        }
    }

    /// <summary>
    /// Opens the detail page for a chosen list row; hash_param must carry m_rally_war.
    /// </summary>
    public void view__d__d_attack_list_item(Hashtable hash_param) {
        SetWarDetailPage(hash_param);
    }

    /// <summary>
    /// Needs m_rally_history_list. An empty list shows the no-history block and leaves the list
    /// untouched, and re_pos defaults to true. The timer is cancelled first so repeated calls keep
    /// only one running.
    /// </summary>
    private void SetWarHistoryPage(Hashtable hash_param) {
        CancelInvoke("UpdateWarHistoryPage");
        m_rally_war_tab_group.SetTab("war_history_page");
        m_ui_container["war_history_page"]["window_top_root"]["window_title_desc"].text = DocmData.GetLabel(43075);

        m_rally_history_list = (List<RallyHistory>)hash_param["m_rally_history_list"];
        if (m_rally_history_list.Count <= 0) {
            m_ui_container["war_history_page"]["have_history_status"].active = false;
            m_ui_container["war_history_page"]["have_no_history_status"].active = true;
        }
        else {
            m_ui_container["war_history_page"]["have_history_status"].active = true;
            m_ui_container["war_history_page"]["have_no_history_status"].active = false;
            m_history_list_panel_inst.SetDynamic(SetHistoryListItem);

            bool re_pos = true;
            if (hash_param.ContainsKey("re_pos")) {
                re_pos = (bool)hash_param["re_pos"];
            }
            m_history_list_panel_inst.SetLayerMaxIdx(m_rally_history_list.Count, re_pos, false);
        }

        InvokeRepeating("UpdateWarHistoryPage", 1f, 1f);
    }

    /// <summary>
    /// Only watches for the history page being hidden, then stops itself.
    /// </summary>
    private void UpdateWarHistoryPage() {
        if (!m_ui_container["war_history_page"].active) {
            CancelInvoke("UpdateWarHistoryPage");
            return;
        }
    }

    /// <summary>
    /// A result of 0 uses result icon 0 and any other value uses icon 1. When the attacking
    /// alliance is the local user's, the attacker block uses own_status and the defender block
    /// other_status; otherwise the roles are swapped. An empty defender alliance tag shows kingdom
    /// label 105 for another kingdom and hides the tag for the local one.
    /// </summary>
    private void SetHistoryListItem(Transform trans, int index) {
        RallyHistory history = m_rally_history_list[index];
        // Only the index is prepended, as the first name parameter.
        trans.name = Util.AddParam(index) + trans.name;

        if (history.m_result == 0) {
            m_ui_container[trans]["result_icon"].icon = DataUtil.GetIconName(ICON_TYPE.ATTACK_REPORT_RESULT, 0);
        }
        else {
            m_ui_container[trans]["result_icon"].icon = DataUtil.GetIconName(ICON_TYPE.ATTACK_REPORT_RESULT, 1);
        }
        m_ui_container[trans]["result_icon"].limit_tex_size = 63f;

        if (history.m_source_aid == UserData.GetAllianceId()) {
            m_ui_container[trans]["attacker_root"]["own_status"].SetTab();
            m_ui_container[trans]["attacker_root"]["own_status"]["al_nick_name_desc"].text = DataUtil.GetFullUserName(DocmData.GetEscLabel(92, history.m_source_al_nick_name), history.m_source_kid, string.Empty, false);
            m_ui_container[trans]["attacker_root"]["own_status"]["name_desc"].text = history.m_source_user_name;

            m_ui_container[trans]["defend_root"]["other_status"].SetTab();
            if (history.m_target_al_nick_name.Equals(string.Empty)) {
                if (history.m_target_kid != UserData.GetKindomId()) {
                    m_ui_container[trans]["defend_root"]["other_status"]["al_nick_name_desc"].text = DocmData.GetEscLabel(105, history.m_target_kid.ToString());
                }
                else {
                    m_ui_container[trans]["defend_root"]["other_status"]["al_nick_name_desc"].active = false;
                }

                // When there is no defender player and the wild type is not -1, the name comes
                // from the tile, with the level added for type 520 or server type 17.
                if (history.m_target_user_name.Equals(string.Empty) && history.m_target_wild_type != -1) {
                    string tile_name = MapModel.TileName(history.m_target_wild_type);
                    int svr_wild_type = MapModel.GetSvrWildTypeByTileType(history.m_target_wild_type);
                    if (history.m_target_wild_type == 520 || svr_wild_type == 17) {
                        m_ui_container[trans]["defend_root"]["other_status"]["name_desc"].text = DocmData.GetEscLabel(43, history.m_target_wild_level + "&" + tile_name);
                    }
                    else {
                        m_ui_container[trans]["defend_root"]["other_status"]["name_desc"].text = tile_name;
                    }
                }
                else {
                    m_ui_container[trans]["defend_root"]["other_status"]["name_desc"].text = history.m_target_user_name;
                }
            }
            else {
                m_ui_container[trans]["defend_root"]["other_status"]["al_nick_name_desc"].text = DataUtil.GetFullUserName(DocmData.GetEscLabel(92, history.m_target_al_nick_name), history.m_target_kid, string.Empty, false);
                m_ui_container[trans]["defend_root"]["other_status"]["name_desc"].text = history.m_target_user_name;
            }
        }
        else {
            m_ui_container[trans]["attacker_root"]["other_status"].SetTab();
            m_ui_container[trans]["attacker_root"]["other_status"]["al_nick_name_desc"].text = DataUtil.GetFullUserName(DocmData.GetEscLabel(92, history.m_source_al_nick_name), history.m_source_kid, string.Empty, false);
            m_ui_container[trans]["attacker_root"]["other_status"]["name_desc"].text = history.m_source_user_name;

            m_ui_container[trans]["defend_root"]["own_status"].SetTab();
            if (history.m_target_al_nick_name.Equals(string.Empty)) {
                if (history.m_target_kid != UserData.GetKindomId()) {
                    m_ui_container[trans]["defend_root"]["own_status"]["al_nick_name_desc"].text = DocmData.GetEscLabel(105, history.m_target_kid.ToString());
                }
                else {
                    m_ui_container[trans]["defend_root"]["own_status"]["al_nick_name_desc"].active = false;
                }
            }
            else {
                m_ui_container[trans]["defend_root"]["own_status"]["al_nick_name_desc"].text = DataUtil.GetFullUserName(DocmData.GetEscLabel(92, history.m_target_al_nick_name), history.m_target_kid, string.Empty, false);
            }
            m_ui_container[trans]["defend_root"]["own_status"]["name_desc"].text = history.m_target_user_name;
        }

        // Elapsed seconds since the battle, from game time; a battle 3,600 seconds ago is
        // formatted from 3600.
        m_ui_container[trans]["time_desc"].text = Util.TimeToFormatString((int)(TimerManager.GameTime() - history.m_time));
        UiUtil.SetShadowItemDepth(m_ui_container[trans]["item_bg"].transform, index);
    }

    private float AddTroopHeight(ActionParamMarch param, float height, ref bool has_content) {
        if (param.m_has_dragon) {
            height += 120f;
            has_content = true;
        }
        if (param.m_has_knight) {
            height += 230f;
            has_content = true;
        }

        int troop_count = 0;
        for (int i = 0; i < param.m_troop_list.Count; i++) {
            if (param.m_troop_list[i].m_num != 0) {
                troop_count++;
                has_content = true;
            }
        }

        if (troop_count > 0) {
            height = height + 32f + ((troop_count - 1) / 4 + 1) * 240f;
        }
        else {
            height += 32f;
        }
        return height;
    }

    private float GetDetailBgHeight(long action_id) {
        bool has_content = false;
        float height = 150f;

        int rally_status = RallyWarModel.GetRallyStatus(action_id);
        if (rally_status == 1) {
            if (action_id == m_rally_war.m_main_action.m_action_id) {
                ParamRallyCityInfo city = m_rally_war.m_defender_city;
                if (city.m_has_dragon) {
                    height += 120f;
                    has_content = true;
                }
                if (city.m_has_knight) {
                    height += 230f;
                    has_content = true;
                }

                int troop_count = 0;
                for (int i = 0; i < city.m_troop_list.Count; i++) {
                    if (city.m_troop_list[i].m_num != 0) {
                        troop_count++;
                        has_content = true;
                    }
                }

                if (troop_count > 0) {
                    height = height + 32f + ((troop_count - 1) / 4 + 1) * 240f;
                }
                else {
                    height += 32f;
                }
            }
            else {
                height = AddTroopHeight((ActionParamMarch)m_rally_war.m_slot_action_hash[action_id].m_param, height, ref has_content);
            }
        }
        else if (action_id == m_rally_war.m_main_action.m_action_id) {
            height = AddTroopHeight((ActionParamMarch)m_rally_war.m_main_action.m_param, height, ref has_content);
        }
        else {
            height = AddTroopHeight((ActionParamMarch)m_rally_war.m_slot_action_hash[action_id].m_param, height, ref has_content);
        }

        if (!has_content) {
            height = 134f;
        }
        return height;
    }

    /// <summary>
    /// Node names handed to m_ui_container.Prepare in view_init. Being a static initializer, the
    /// array is set before any instance runs view_init.
    /// </summary>
    private static string[] needAddWidgetObj = new string[] {
        "war_page", "war_detail_page", "war_history_page", "war_tab_group", "war_btn_group", "attack_tab_status", "defense_tab_status", "force_progress_bar", "time_progress_bar", "progress_bar"
    };
}
