/*
 * Drives a windowed event screen with three pages: the event list, the event detail with its tabs,
 * and the alliance member list, which m_event_tab_group swaps between. Control arrives as
 * Hashtable messages. view_open hides the target page and broadcasts action_load_event_page_data,
 * and view_load_event_page_data dispatches on page_state to SetEventListPage, SetEventDetailPage
 * or SetAllianceMemberPage. Data from those handlers is stored in fields (m_event_list, the theme
 * details, m_event_detail, m_event_type) that the scroll-list item callbacks and the per-second
 * countdown methods read afterwards. Countdowns run through InvokeRepeating by method name. Each
 * Set*Page cancels its timer before restarting it, and each timer cancels itself when its page is
 * inactive or a countdown runs out, then broadcasts a refresh action.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class EventView : WindowBaseView
{
    /// <summary>
    /// Tween on the window root. It plays forward on open and on a list refresh that arrives after
    /// closing, and backward on close.
    /// </summary>
    private UIPlayTween m_play_tween;

    /// <summary>
    /// Event type of the detail or history being shown, taken from message parameters and read by
    /// most detail builders. The value 3 switches layouts to the milestone variant, with goals and
    /// points read from MileStoneModel instead of m_event_detail.
    /// </summary>
    private int m_event_type;

    /// <summary>
    /// Selection state of the detail page's head tab buttons. ClickOnObject is called by button
    /// name to keep the highlight in step with the tab whose content is built.
    /// </summary>
    private ButtonGroup m_solo_event_btn_group = new ButtonGroup();
    /// <summary>
    /// Top-level page switch; the tabs are added in view_init in the order list, detail, alliance
    /// members, and are later chosen by these names.
    /// </summary>
    private TabGroup m_event_tab_group = new TabGroup();
    private TabGroup m_event_status_group = new TabGroup();
    private TabGroup m_history_status_group = new TabGroup();
    /// <summary>
    /// Scroll list of the event list page, which calls SetEventListItem with each slot's transform
    /// and index.
    /// </summary>
    private DynamicScrollObjList m_event_list_panel_inst = new DynamicScrollObjList();
    private TabGroup m_solo_event_tab_group = new TabGroup();
    /// <summary>
    /// Vertical scroll views of the current-event content and the milestone rules; UpdateView is
    /// called on them after their content has been laid out.
    /// </summary>
    private CameraView m_event_scroll_view = new CameraView();

    private CameraView m_rule_scroll_view = new CameraView();

    private DynamicScrollObjList m_history_list_panel_inst = new DynamicScrollObjList();
    /// <summary>
    /// Member list of the alliance member page, switched to dynamic mode in view_init so that
    /// SetMemberListItem fills each slot.
    /// </summary>
    private InstantianObjList m_member_list_panel_inst = new InstantianObjList();

    private DragonTrialBaseInfo m_dragon_trial_base_info;

    /// <summary>
    /// Default positions used by the ad layout: SetHasAdvStatus offsets the description, the list
    /// panel and its bottom_right corner from these values by the ad height, and SetNoAdvStatus
    /// restores them.
    /// </summary>
    private Vector3 m_head_default_pos;
    private Vector3 m_scroll_view_default_pos;
    private Vector3 m_scroll_view_bottom_right_default_pos;

    /// <summary>
    /// World positions of the event scroll view's top-left anchor for the no-event and have-event
    /// headers. They are captured in view_init and reapplied in SetEventTabStatus, so the content
    /// starts under whichever header is shown.
    /// </summary>
    private Vector3 m_no_event_top_left;
    private Vector3 m_have_event_top_left;

    /// <summary>
    /// Normal events shown on the list page; slot i + 1 of the list panel belongs to entry i,
    /// because slot 0 is the description item.
    /// </summary>
    private List<EventBrief> m_event_list = new List<EventBrief>();
    /// <summary>
    /// Slot transforms read back after the list is built; UpdateEventListPage indexes it with i + 1
    /// to reach the slot of m_event_list[i].
    /// </summary>
    private List<Transform> m_event_list_panel_trans_list = new List<Transform>();

    private EventDetail m_event_detail = new EventDetail();
    /// <summary>
    /// Theme details, each filling one fixed slot after the normal events. SetEventListItem hides a
    /// slot whose basic id is -1, and UpdateEventListPage skips a slot whose id equals INVALID_ID.
    /// </summary>
    private ThemeEventDetail m_theme_detail = new ThemeEventDetail();
    private ThemeEventDetail m_alliance_theme_detail = new ThemeEventDetail();
    private ThemeEventDetail m_kvk_theme_detail = new ThemeEventDetail();
    private ThemeEventDetail m_skvk_theme_detail = new ThemeEventDetail();
    private ThemeEventDetail m_ava_theme_detail = new ThemeEventDetail();
    private ThemeEventDetail m_iron_throne_theme_detail = new ThemeEventDetail();

    /// <summary>
    /// Last ad detail, kept between DealWithAD calls so that a call with refresh_adv false lays out
    /// the previous ad again.
    /// </summary>
    private AdvDetail m_adv_detail;

    /// <summary>
    /// History entries of the current event type, indexed by the history list's item callback
    /// SetHistoryItemValue.
    /// </summary>
    private List<HistoryDetail> m_history_detail_list = new List<HistoryDetail>();

    /// <summary>
    /// Tab last chosen through a head tab handler; view_refresh_event_detail rebuilds that tab. It
    /// starts at -1, which matches no tab case in SetEventScrollView, so a refresh before any tab
    /// handler ran builds no tab content.
    /// </summary>
    private int m_cur_tab = -1;
    /// <summary>
    /// True after view_close played the tween backward; view_refresh_event_list checks it to replay
    /// the open tween.
    /// </summary>
    private bool m_is_play_reverse = false;

    public override void view_init(Hashtable hash_param)
    {
        // Prepares the widget container with the names in needAddWidgetObj before any of the
        // lookups that follow.
        m_ui_container.Prepare(needAddWidgetObj);

        // The tween targets the window root, so playing it forward or backward animates the whole
        // window.
        m_play_tween = m_trans.GetComponent<UIPlayTween>();
        m_play_tween.tweenTarget = m_trans.gameObject;

        m_event_tab_group.AddTab(m_ui_container["event_list_page"].transform);
        m_event_tab_group.AddTab(m_ui_container["event_detail_page"].transform);
        m_event_tab_group.AddTab(m_ui_container["alliance_member_page"].transform);

        // The list panel's callback is SetEventListItem, which receives each slot with its index
        // in the item list built by SetEventListPage.
        m_event_list_panel_inst.Init(m_ui_container["event_list_panel"].transform, m_ui_container["event_list_root"].transform,
            SetEventListItem);

        // Head tab buttons in their on-screen order: detail, goal, rank. InitHeadTab later moves
        // and resizes them according to m_event_type.
        m_solo_event_btn_group.AddButtonInGroup(m_ui_container["solo_event_tab_group"]["solo_detail_tab_btn"].transform);
        m_solo_event_btn_group.AddButtonInGroup(m_ui_container["solo_event_tab_group"]["solo_goal_tab_btn"].transform);
        m_solo_event_btn_group.AddButtonInGroup(m_ui_container["solo_event_tab_group"]["solo_rank_tab_btn"].transform);

        // Content states of the detail page: current event, history and milestone rules. Setting
        // one tab through this group is how SetEventTabStatus, SetHistoryTabStatus and
        // view_mile_stone_rule_btn switch content.
        m_solo_event_tab_group.AddTab(m_ui_container["event_tab_group"]["event_tab_status"].transform);
        m_solo_event_tab_group.AddTab(m_ui_container["event_tab_group"]["history_tab_status"].transform);
        m_solo_event_tab_group.AddTab(m_ui_container["event_tab_group"]["milestone_rule_tab_status"].transform);

        // Two-state groups: with or without an event, and with or without history.
        // SetEventScrollView and SetHistoryTabStatus pick the state.
        m_event_status_group.AddTab(m_ui_container["event_tab_status"]["have_event_status"].transform);
        m_event_status_group.AddTab(m_ui_container["event_tab_status"]["no_event_status"].transform);

        m_history_status_group.AddTab(m_ui_container["history_tab_status"]["have_history_status"].transform);
        m_history_status_group.AddTab(m_ui_container["history_tab_status"]["have_no_history_status"].transform);

        m_event_scroll_view.Init(m_ui_container["event_scroll_view"].transform, CameraView.ScrollDirection.Vertical);
        m_rule_scroll_view.Init(m_ui_container["milestone_scroll_view "].transform, CameraView.ScrollDirection.Vertical);

        // History list with SetHistoryItemValue as its callback. Each slot's index addresses
        // m_history_detail_list.
        m_history_list_panel_inst.Init(m_ui_container["history_list_panel"].transform, m_ui_container["history_list_panel"]["history_list_root"].transform,
            SetHistoryItemValue);

        // Built without an item callback and then switched to dynamic mode with SetMemberListItem
        // on the next line.
        m_member_list_panel_inst.Init(m_ui_container["alliance_member_page"]["member_list_panel"].transform, m_ui_container["alliance_member_page"]["member_list_root"].transform,
            null, 0, 0, 1, InstantianObjList.ScrollDirection.Vertical, false);
        m_member_list_panel_inst.SetDynamic(SetMemberListItem);
        // Captured once, as world positions, while both header states are laid out at init time.
        m_no_event_top_left = m_ui_container["event_detail_page"]["header"]["event_status_root"]["no_event_top_status"]["top_left_no_event"].transform.position;
        m_have_event_top_left = m_ui_container["event_detail_page"]["header"]["event_status_root"]["have_event_top_status"]["top_left_have_event"].transform.position;
    }

    private void view_handle_event_update(Hashtable map)
    {
        // Only the list page reacts: a list refresh is broadcast with net_request false while that
        // page is visible, and the detail and history checks below take no action.
        if (m_ui_container["event_list_page"].active)
        {
            Hashtable ht = new Hashtable();
            ht.Add("net_request", false);
            MsgManager.Broadcast(MsgHelper.Action("Event", "action_refresh_event_list"), ht);
        }
        if (m_ui_container["event_detail_page"]["event_tab_status"].active)
        {

        }
        if (m_ui_container["event_detail_page"]["history_tab_status"].active)
        {

        }
    }

    // 动画效果处理
    public override IEnumerator view_open(Hashtable hash_param)
    {
        // Starts the base open coroutine without waiting for it, so the steps below run in the
        // same frame.
        StartCoroutine(base.view_open(hash_param));

        // Makes the window clickable and plays the open tween forward. Clearing m_is_play_reverse
        // tells view_refresh_event_list that no replay is needed.
        UiUtil.SetClickable(m_trans, true);

        m_ui_container[m_trans].active = true;
        m_play_tween.Play(true);
        m_is_play_reverse = false;
        // Clears the page tab first so that only the page chosen below is shown.
        m_event_tab_group.SetTab((Transform)null);

        // page_state is required: the unboxing cast throws if the key is missing or holds
        // something other than an EVENT_PAGE.
        EVENT_PAGE page_state = (EVENT_PAGE)hash_param["page_state"];
        switch (page_state)
        {
            case EVENT_PAGE.EVENT_LIST_PAGE:
                {
                    m_event_tab_group.SetTab("event_list_page");
                    // The list panel stays hidden until SetEventListPage turns it on with its
                    // data.
                    m_ui_container["event_list_page"]["event_list_panel"].active = false;
                }
                break;
            case EVENT_PAGE.EVENT_DETAIL_PAGE:
                {
                    // For the detail page, the content tab is cleared and the tab strip hidden
                    // until SetEventDetailPage shows the strip again.
                    m_solo_event_tab_group.SetTab((Transform)null);
                    m_ui_container["event_detail_page"]["event_tab_group"].active = false;
                }
                break;
            case EVENT_PAGE.ALLI_MEMBER_PAGE:
                {
                    // The member panel is hidden here and SetAllianceMemberPage hides it again.
                    m_event_tab_group.SetTab("alliance_member_page");
                    m_ui_container["alliance_member_page"]["member_list_panel"].active = false;
                }
                break;
        }

        // Forwards the open parameters with the load action. A key missing from hash_param reads
        // as null and is added with a null value, so receivers must treat those entries as
        // optional.
        Hashtable ht = new Hashtable();
        ht.Add("page_state", page_state);
        ht.Add("re_pos", hash_param["re_pos"]);
        ht.Add("refresh_adv", hash_param["refresh_adv"]);
        ht.Add("tab_state", hash_param["tab_state"]);
        ht.Add("event_type", hash_param["event_type"]);

        MsgManager.Broadcast(MsgHelper.Action("Event", "action_load_event_page_data"), ht as Hashtable);

        yield break;
    }

    // 处理AD界面
    private void DealWithAD(Hashtable map)
    {
        // refresh_adv defaults to true when the key is absent. When it is false, m_adv_detail from
        // an earlier call is laid out again and no ad info is broadcast, so an earlier call must
        // have stored one.
        bool refresh_adv = true;
        if (map.ContainsKey("refresh_adv"))
            refresh_adv = (bool)map["refresh_adv"];

        if (refresh_adv)
            m_adv_detail = (AdvDetail)map["adv_detail"];

        // An id equal to AdvModel.INVALID_ID means no ad: the ad item is removed and the list
        // returns to its default layout.
        if (m_adv_detail.m_id != AdvModel.INVALID_ID)
        {
            SetHasAdvStatus();
        }
        else
        {
            SetNoAdvStatus();
        }

        // Ad info is broadcast only for freshly received details, with the plugin name Event.
        if (refresh_adv)
        {
            Hashtable ht_adv = new Hashtable();
            ht_adv.Add("adv_detail", m_adv_detail);
            ht_adv.Add("cur_plugin", "Event");
            MsgManager.Broadcast(MsgHelper.Action("Event", "action_set_adv_info"), ht_adv);
        }
    }

    private void SetHasAdvStatus()
    {
        // The content root holds at most one ad item, whose name carries the ad type as its first
        // parameter. If that matches m_adv_detail.m_type, the item and the layout are left as they
        // are.
        m_ui_container["adv_info_content_root"].active = true;

        string adv_item_name = string.Empty;
        if (m_ui_container["adv_info_content_root"].transform.childCount > 0)
        {
            Transform temp_child_trans = m_ui_container["adv_info_content_root"].transform.GetChild(0);
            List<string> param_list = Util.GetParamList(temp_child_trans.name);
            if (param_list.Count > 0)
            {
                adv_item_name = param_list[0];
            }
        }
        if (adv_item_name == m_adv_detail.m_type.ToString())
            return;

        // DestroyImmediate, rather than a deferred destroy, removes the old item now, so the
        // bounds measured below cover only the new item.
        if (m_ui_container["adv_info_content_root"].transform.childCount > 0)
        {
            Transform temp_child_trans = m_ui_container["adv_info_content_root"].transform.GetChild(0);
            temp_child_trans.gameObject.SetActive(false);
            UnityEngine.Object.DestroyImmediate(temp_child_trans.gameObject);
        }

        GameObject ad_item_obj = AdvUtil.GetAdItemObject(m_adv_detail.m_type, m_trans.gameObject.layer, m_ui_container["adv_info_content_root"].transform);
        // When no prefab is found the method returns after removing the old item, so the offsets
        // below keep their previous values.
        if (ad_item_obj == null)
        {
            Debug.Log("Can't find " + AdvUtil.adv_item_name + "_" + m_adv_detail.m_type + "prefab!");
            return;
        }
        m_ui_container["adv_info_content_root"].active = true;

        // The height of the ad content drives the offsets below. For a height of 120, the
        // description moves 120 below its default, the panel's y becomes its default minus 120,
        // and bottom_right rises 120 inside the panel.
        Bounds ad_bound = NGUIMath.CalculateRelativeWidgetBounds(m_ui_container["adv_info_content_root"].transform);
        float height = ad_bound.size.y;

        ad_item_obj.transform.localPosition = new Vector3(0, -height * 0.5f, 0);

        m_ui_container["event_list_desc"].transform.localPosition = m_head_default_pos + new Vector3(0, -height, 0);

        Vector3 temp_pos = m_ui_container["event_list_panel"].transform.localPosition;
        temp_pos.y = m_scroll_view_default_pos.y - height;
        m_ui_container["event_list_panel"].transform.localPosition = temp_pos;

        // bottom_right is looked up under the moved panel. Raising it by the same height offsets
        // the panel's drop, so at unit scale its position stays put while the top of the list
        // moves down.
        m_ui_container["event_list_panel"]["bottom_right"].transform.localPosition = m_scroll_view_bottom_right_default_pos + new Vector3(0, height, 0);
    }

    private void SetNoAdvStatus()
    {
        // Puts the description, the panel and bottom_right back at their defaults, undoing the
        // offsets that SetHasAdvStatus applied.
        Bounds ad_bound = NGUIMath.CalculateRelativeWidgetBounds(m_ui_container["adv_info_content_root"].transform);
        float height = ad_bound.size.y;

        m_ui_container["event_list_desc"].transform.localPosition = m_head_default_pos;

        Vector3 temp_pos = m_ui_container["event_list_panel"].transform.localPosition;
        temp_pos.y = m_scroll_view_default_pos.y;
        m_ui_container["event_list_panel"].transform.localPosition = temp_pos;

        m_ui_container["event_list_panel"]["bottom_right"].transform.localPosition = m_scroll_view_bottom_right_default_pos;

        // The ad item is removed after the layout reset, with DestroyImmediate so that the child
        // count is zero at once.
        if (m_ui_container["adv_info_content_root"].transform.childCount > 0)
        {
            Transform temp_child_trans = m_ui_container["adv_info_content_root"].transform.GetChild(0);
            temp_child_trans.gameObject.SetActive(false);
            UnityEngine.Object.DestroyImmediate(temp_child_trans.gameObject);
        }
    }

    // 动画效果处理
    public override IEnumerator view_close(Hashtable hash_param)
    {
        // The collider returned by SetClickable is re-enabled when one exists.
        BoxCollider col = UiUtil.SetClickable(transform, false);
        if (col != null)
            col.enabled = true;
        // 添加动画处理
        if (m_play_tween != null)
        {
            // m_is_play_reverse records that the close tween ran, so a list refresh arriving
            // afterwards reopens the window in view_refresh_event_list. Without a tween the root
            // is simply deactivated.
            m_play_tween.Play(false);
            m_is_play_reverse = true;
        }
        else
            m_ui_container[m_trans].active = false;

        yield break;
    }

    // 读取UI数据并调用接口处理
    public void view_load_event_page_data(Hashtable hash_param)
    {
        // A page_state outside the three cases builds no page; a missing key makes the unboxing
        // cast throw.
        switch ((EVENT_PAGE)hash_param["page_state"])
        {
            case EVENT_PAGE.EVENT_LIST_PAGE:
                SetEventListPage(hash_param);
                break;
            case EVENT_PAGE.EVENT_DETAIL_PAGE:
                SetEventDetailPage(hash_param);
                break;
            case EVENT_PAGE.ALLI_MEMBER_PAGE:
                SetAllianceMemberPage(hash_param);
                break;
        }
    }

    private void SetEventListPage(Hashtable hash_param)
    {
        // Cancels the running countdown first, so the InvokeRepeating at the end never leaves two
        // timers running.
        CancelInvoke("UpdateEventListPage");

        // Selects the list page and shows its panel, which view_open had hidden.
        m_event_tab_group.SetTab("event_list_page");
        m_ui_container["event_list_page"]["event_list_panel"].active = true;
        m_event_list = (List<EventBrief>)hash_param["event_list"];
        // Walks backwards and removes only one entry of type 4, the last one; break ends the walk,
        // so earlier entries of that type stay. The list object is the one passed in hash_param,
        // so the sender's list loses that entry too.
        for (int i = m_event_list.Count - 1; i >= 0; i--)
        {
            if (m_event_list[i].m_event_type == 4)
            {
                m_event_list.RemoveAt(i);
                break;
            }
        }
        // The dragon trial info and the theme details are replaced on every call; SetEventListItem
        // and UpdateEventListPage read the theme details from these fields.
        m_dragon_trial_base_info = (DragonTrialBaseInfo)hash_param["dragon_trial_base_info"];
        m_skvk_theme_detail = (ThemeEventDetail)hash_param["skvk_theme_detail"];
        m_kvk_theme_detail = (ThemeEventDetail)hash_param["kvk_theme_detail"];
        m_ava_theme_detail = (ThemeEventDetail)hash_param["ava_theme_detail"];
        m_theme_detail = (ThemeEventDetail)hash_param["theme_detail"];
        m_alliance_theme_detail = (ThemeEventDetail)hash_param["alliance_theme_detail"];
        m_iron_throne_theme_detail = (ThemeEventDetail)hash_param["iron_throne_theme_detail"];
        bool re_pos = (bool)hash_param["re_pos"];

        // Slot layout: one description item, one item per normal event, then six theme slots. With
        // three events that is ten slots: 0 for the description, 1 to 3 for events and 4 to 9 for
        // themes.
        List<string> event_item_list = new List<string>();
        event_item_list.Add("event_list_desc_item");
        for (int i = 0, imax = m_event_list.Count; i < imax; i++)
        {
            event_item_list.Add("event_list_item");
        }

        // These six extra slots match the six index cases in SetEventListItem, so the two counts
        // must change together.
        event_item_list.Add("event_list_item");
        event_item_list.Add("event_list_item");
        event_item_list.Add("event_list_item");
        event_item_list.Add("event_list_item");
        event_item_list.Add("event_list_item");
        event_item_list.Add("event_list_item");
        m_event_list_panel_inst.SetItemListByMaxIdx(event_item_list, true, false);
        // Read after the list is built so that the transforms exist when UpdateEventListPage runs.
        m_event_list_panel_trans_list = m_event_list_panel_inst.GetTransfromList();
        // First tick after one second, then once per second. The method is found by its name
        // string, so renaming UpdateEventListPage stops the countdown without a compile error.
        InvokeRepeating("UpdateEventListPage", 1.0f, 1.0f);
    }

    private void UpdateEventListPage()
    {
        // Stops itself once the list page is inactive, so switching pages needs no separate
        // cancel.
        if (!m_ui_container["event_list_page"].active)
        {
            CancelInvoke("UpdateEventListPage");
            return;
        }
        for (int i = 0; i < m_event_list.Count; i++)
        {
            EventBrief evnet_brief = m_event_list[i];
            // i + 1 skips slot 0, the description item.
            Transform trans = m_ui_container[m_event_list_panel_trans_list[i + 1]].transform;
            long delay_time = 0;
            switch (evnet_brief.m_event_status)
            {
                // 不存在
                case (int)EVENT_STATUS.EMPTY:
                    m_ui_container[trans]["status_root"]["empty_status"].SetTab();
                    break;
                // 正在进行
                case (int)EVENT_STATUS.NORMAL:
                    {
                        // Remaining seconds until the end: an end of 5000 with game time 4880
                        // shows 120 seconds through SecToDHMS. Once the value is negative, the
                        // timer stops and a list refresh is broadcast with an empty table; the
                        // loop still finishes this tick, so each expired entry broadcasts.
                        delay_time = evnet_brief.m_end_time - TimerManager.GameTime();
                        if (delay_time >= 0)
                        {
                            m_ui_container[trans]["end_status"]["progress_bar"]["desc"].text = Util.SecToDHMS((int)delay_time);
                            m_ui_container[trans]["end_status"]["progress_bar"].sliderValue = GetEventProgress(evnet_brief);
                        }
                        else
                        {
                            CancelInvoke("UpdateEventListPage");
                            MsgManager.Broadcast(MsgHelper.Action("Event", "action_refresh_event_list"), new Hashtable());
                        }
                    }
                    break;
                // 还未开始
                case (int)EVENT_STATUS.PREVIEW:
                    {
                        // Same rule for events not yet started, counting down to m_begin_time; 0
                        // still counts as running.
                        delay_time = evnet_brief.m_begin_time - TimerManager.GameTime();
                        if (delay_time >= 0)
                            m_ui_container[trans]["start_status"]["desc"].text = Util.SecToDHMS((int)delay_time);
                        else
                        {
                            CancelInvoke("UpdateEventListPage");
                            MsgManager.Broadcast(MsgHelper.Action("Event", "action_refresh_event_list"), new Hashtable());
                        }
                    }
                    break;
            }
        }

        // Theme slots are found by the name prefix SetEventListItem gave them, not by index. Each
        // key (999 to 1004) must match the one used when the slot was filled.
        ThemeEventBrief basic = m_theme_detail.m_basic;
        if (basic.m_id != ThemeEventBrief.INVALID_ID)
        {
            UITransform theme_event = m_ui_container[Util.AddParam(999) + "event_list_item"];
            UpdateThemeEventListItem(basic, theme_event);
        }

        ThemeEventBrief alliance_basic = m_alliance_theme_detail.m_basic;
        if (alliance_basic.m_id != ThemeEventBrief.INVALID_ID)
        {
            UITransform theme_event = m_ui_container[Util.AddParam(1000) + "event_list_item"];
            UpdateThemeEventListItem(alliance_basic, theme_event);
        }

        ThemeEventBrief kvk_basch = m_kvk_theme_detail.m_basic;
        if (kvk_basch.m_id != ThemeEventBrief.INVALID_ID)
        {
            UITransform theme_event = m_ui_container[Util.AddParam(1001) + "event_list_item"];
            UpdateThemeEventListItem(kvk_basch, theme_event);
        }

        ThemeEventBrief skvk_basch = m_skvk_theme_detail.m_basic;
        if (skvk_basch.m_id != ThemeEventBrief.INVALID_ID)
        {
            UITransform theme_event = m_ui_container[Util.AddParam(1002) + "event_list_item"];
            UpdateThemeEventListItem(skvk_basch, theme_event);
        }

        ThemeEventBrief ava_basch = m_ava_theme_detail.m_basic;
        if (ava_basch.m_id != ThemeEventBrief.INVALID_ID)
        {
            UITransform theme_event = m_ui_container[Util.AddParam(1003) + "event_list_item"];
            UpdateThemeEventListItem(ava_basch, theme_event);
        }

        ThemeEventBrief iron_throne_basch = m_iron_throne_theme_detail.m_basic;
        if (iron_throne_basch.m_id != ThemeEventBrief.INVALID_ID)
        {
            UITransform theme_event = m_ui_container[Util.AddParam(1004) + "event_list_item"];
            UpdateThemeEventListItem(iron_throne_basch, theme_event);
        }
    }

    private void UpdateThemeEventListItem(ThemeEventBrief basic, UITransform theme_event)
    {
        // theme_event.transform is null when no slot carries the expected prefixed name, such as a
        // slot that SetEventListItem hid without renaming.
        if (theme_event.transform == null)
            return;
        if (basic.m_theme_status == (int)EVENT_STATUS.PREVIEW)
        {
            // Unlike the normal-event loop, the check is strictly greater than 0, so a remaining
            // time of exactly 0 already triggers the refresh. That refresh is sent with
            // net_request true.
            long delay_time_m = basic.m_begin_time - TimerManager.GameTime();
            if (delay_time_m > 0)
            {
                theme_event["theme_event_status"]["preview_status"]["time_desc"].text = Util.SecToDHMS((int)delay_time_m);
                // The caption placement and the time background width are recomputed after every
                // text change, because the width of the countdown text can change.
                UiUtil.SetWidgetLeftRight(theme_event["theme_event_status"]["preview_status"]["preview_lb"].transform, theme_event["theme_event_status"]["preview_status"]["time_desc"].transform,10.0f,true);
                UiUtil.SetBackgroundWidth(theme_event["theme_event_status"]["preview_status"]["time_desc"].transform, theme_event["theme_event_status"]["preview_status"]["time_bg"].transform, 24, 4.0f);
            }
            else
            {
                CancelInvoke("UpdateEventListPage");
                Hashtable ht = new Hashtable();
                ht.Add("net_request", true);
                MsgManager.Broadcast(MsgHelper.Action("Event", "action_refresh_event_list"), ht);
            }
        }
        else if (basic.m_theme_status == (int)EVENT_STATUS.NORMAL)
        {
            long delay_time_m = basic.m_end_time - TimerManager.GameTime();
            if (delay_time_m > 0)
            {
                theme_event["theme_event_status"]["ongoing_status"]["time_desc"].text = Util.SecToDHMS((int)delay_time_m);
                UiUtil.SetWidgetLeftRight(theme_event["theme_event_status"]["ongoing_status"]["ongoing_lb"].transform, theme_event["theme_event_status"]["ongoing_status"]["time_desc"].transform, 10.0f, true);
                UiUtil.SetBackgroundWidth(theme_event["theme_event_status"]["ongoing_status"]["time_desc"].transform, theme_event["theme_event_status"]["ongoing_status"]["time_bg"].transform, 24, 4.0f);
            }
            else
            {
                CancelInvoke("UpdateEventListPage");
                Hashtable ht = new Hashtable();
                ht.Add("net_request", true);
                MsgManager.Broadcast(MsgHelper.Action("Event", "action_refresh_event_list"), ht);
            }
        }
        else if (basic.m_theme_status == 2)
        {
            long delay_time_l = basic.m_lable_end - TimerManager.GameTime();
            if (delay_time_l < 0)
            {
                SetPictureGray(theme_event.transform);
            }
        }
    }

    public void view_normal_event_status(Hashtable hash_param)
    {
        SetEventDetailPage(hash_param);
    }

    private void SetEventListItem(Transform trans, int index)
    {
        // The description item is recognized by its name rather than by index 0, and keeps its
        // content as it is.
        if (trans.name.Contains("event_list_desc_item"))
            return;
        // Indices past the normal events map to fixed theme slots: Count+1 to Count+6 take the
        // skvk, iron throne, kvk, ava, theme and alliance details, in that order. With three
        // events, index 4 is the skvk slot and index 9 the alliance slot.
        if (index == (m_event_list.Count + 1))
        {
            ThemeEventBrief temp = m_skvk_theme_detail.m_basic;
            if (temp.m_id != -1)
            {
                // Prefixing the name with the slot key lets UpdateEventListPage find this item as
                // AddParam(1002) + event_list_item. A slot with id -1 is hidden instead and keeps
                // its plain name.
                trans.name = Util.AddParam(1002) + trans.name;
                SetThemeEventListItem(temp, trans, 1002);
            }
            else
            {
                m_ui_container[trans].active = false;
            }
            return;
        }
        else if (index == (m_event_list.Count + 2))
        {
            ThemeEventBrief temp = m_iron_throne_theme_detail.m_basic;
            if (temp.m_id != -1)
            {
                trans.name = Util.AddParam(1004) + trans.name;
                SetThemeEventListItem(temp, trans, 1004);
            }
            else
            {
                m_ui_container[trans].active = false;
            }
            return;
        }
        else if (index == (m_event_list.Count + 3))
        {
            ThemeEventBrief temp = m_kvk_theme_detail.m_basic;
            if (temp.m_id != -1)
            {
                trans.name = Util.AddParam(1001) + trans.name;
                SetThemeEventListItem(temp, trans, 1001);
            }
            else
            {
                m_ui_container[trans].active = false;
            }
            return;
        }
        else if (index == (m_event_list.Count + 4))
        {
            ThemeEventBrief temp = m_ava_theme_detail.m_basic;
            if (temp.m_id != -1)
            {
                trans.name = Util.AddParam(1003) + trans.name;
                SetThemeEventListItem(temp, trans, 1003);
            }
            else
            {
                m_ui_container[trans].active = false;
            }
            return;
        }
        else if (index == (m_event_list.Count + 5))
        {
            ThemeEventBrief temp = m_theme_detail.m_basic;
            if (temp.m_id != -1)
            {
                trans.name = Util.AddParam(999) + trans.name;
                SetThemeEventListItem(temp, trans, 999);
            }
            else
            {
                m_ui_container[trans].active = false;
            }
            return;
        }
        else if (index == (m_event_list.Count + 6))
        {
            ThemeEventBrief temp = m_alliance_theme_detail.m_basic;
            if (temp.m_id != -1)
            {
                trans.name = Util.AddParam(1000) + trans.name;
                SetThemeEventListItem(temp, trans, 1000);
            }
            else 
            {
                m_ui_container[trans].active = false;
            }
            return;
        }
        // Shifts past the description slot, so index 1 reads m_event_list[0].
        index--;
        // nomarl_event
        m_ui_container[trans]["normal_event_status"].SetTab();
        EventBrief evnet_brief = m_event_list[index];
        m_ui_container[trans]["normal_event_status"]["item_icon"].icon = evnet_brief.m_icon_name;
        m_ui_container[trans]["normal_event_status"]["name_desc"].text = evnet_brief.m_name;
        // The slot's name is prefixed with the event's type number.
        trans.name = Util.AddParam(evnet_brief.m_event_type) + trans.name;
        long delay_time = 0;
        // Unlike UpdateEventListPage, the remaining time is not checked for sign here, and
        // statuses outside the three cases fall back to the empty state.
        switch (evnet_brief.m_event_status)
        {
            // 不存在
            case (int)EVENT_STATUS.EMPTY:
                m_ui_container[trans]["normal_event_status"]["status_root"]["empty_status"].SetTab();
                break;
            // 正在进行
            case (int)EVENT_STATUS.NORMAL:
                delay_time = evnet_brief.m_end_time - TimerManager.GameTime();
                m_ui_container[trans]["normal_event_status"]["status_root"]["end_status"].SetTab();
                m_ui_container[trans]["normal_event_status"]["end_status"]["progress_bar"]["desc"].text = Util.SecToDHMS((int)delay_time);
                m_ui_container[trans]["normal_event_status"]["end_status"]["progress_bar"].sliderValue = GetEventProgress(evnet_brief);
                break;
            // 还未开始
            case (int)EVENT_STATUS.PREVIEW:
                delay_time = evnet_brief.m_begin_time - TimerManager.GameTime();
                m_ui_container[trans]["normal_event_status"]["status_root"]["start_status"].SetTab();
                m_ui_container[trans]["normal_event_status"]["start_status"]["desc"].text = Util.SecToDHMS((int)delay_time);
                break;
            default:
                m_ui_container[trans]["normal_event_status"]["status_root"]["empty_status"].SetTab();
                break;
        }
    }

    private void SetThemeEventListItem(ThemeEventBrief basic, UnityEngine.Transform trans,int event_type)
    {
        // Reactivates the slot, since an earlier fill of the same transform may have hidden it.
        m_ui_container[trans].active = true;
        m_ui_container[trans]["theme_event_status"].SetTab();
        m_ui_container[trans]["theme_event_status"]["name_desc"].text = basic.m_title;
        // The icon comes from the REPORT_ILLUST icon set, keyed by the theme's m_ui_name.
        m_ui_container[trans]["theme_event_status"]["theme_event_icon"].icon = DataUtil.GetIconName(ICON_TYPE.REPORT_ILLUST, basic.m_ui_name);

        // Colors are reset before the status branch, so a slot ends up gray only for status 2
        // after its m_lable_end has passed.
        SetPictureNormalColor(trans);

        // The kingdom corner mark shows with its label only when m_is_kingdom is nonzero.
        if (basic.m_is_kingdom == 0)
        {
            m_ui_container[trans]["theme_event_status"]["cornermark_status_root"]["kingdows_status"].active = false;
        }
        else
        {
            m_ui_container[trans]["theme_event_status"]["cornermark_status_root"]["kingdows_status"].active = true;
            m_ui_container[trans]["theme_event_status"]["cornermark_status_root"]["kingdows_status"]["lb"].text = DocmData.GetLabel("65057");
        }

        // The slot key picks the corner mark: 999 hides it, 1000 and 1003 share one label and icon
        // set, 1001 has its own, and 1002 and 1004 share another. Any other key shows the mark
        // without changing its label or icons.
        if(event_type == 999)
        {
            m_ui_container[trans]["theme_event_status"]["cornermark_status_root"]["show_status"].active = false;
            IconCtrl.LoadIcon(m_ui_container[trans]["theme_event_status"]["name_bg"].transform, DataUtil.GetIconName(ICON_TYPE.ICON_SMALL_TEXTURE, 76));
        }
        else 
        {
            m_ui_container[trans]["theme_event_status"]["cornermark_status_root"]["show_status"].active = true;
            if (event_type == 1000 || event_type == 1003)
            {
                m_ui_container[trans]["theme_event_status"]["cornermark_status_root"]["show_status"]["cornermark_lb"].text = DocmData.GetLabel("65060");
                IconCtrl.LoadIcon(m_ui_container[trans]["theme_event_status"]["cornermark_status_root"]["show_status"]["cornermark_sp"].transform, DataUtil.GetIconName(ICON_TYPE.ICON_SMALL_TEXTURE, 47));
                IconCtrl.LoadIcon(m_ui_container[trans]["theme_event_status"]["name_bg"].transform, DataUtil.GetIconName(ICON_TYPE.ICON_SMALL_TEXTURE, 76));
            }
            else if (event_type == 1001)
            {
                m_ui_container[trans]["theme_event_status"]["cornermark_status_root"]["show_status"]["cornermark_lb"].text = DocmData.GetLabel("65119");
                IconCtrl.LoadIcon(m_ui_container[trans]["theme_event_status"]["cornermark_status_root"]["show_status"]["cornermark_sp"].transform, DataUtil.GetIconName(ICON_TYPE.ICON_SMALL_TEXTURE, 74));
                IconCtrl.LoadIcon(m_ui_container[trans]["theme_event_status"]["name_bg"].transform, DataUtil.GetIconName(ICON_TYPE.ICON_SMALL_TEXTURE, 75));
            }
            else if (event_type == 1002)
            {
                m_ui_container[trans]["theme_event_status"]["cornermark_status_root"]["show_status"]["cornermark_lb"].text = DocmData.GetLabel("65202");
                IconCtrl.LoadIcon(m_ui_container[trans]["theme_event_status"]["cornermark_status_root"]["show_status"]["cornermark_sp"].transform, DataUtil.GetIconName(ICON_TYPE.ICON_SMALL_TEXTURE, 82));
                IconCtrl.LoadIcon(m_ui_container[trans]["theme_event_status"]["name_bg"].transform, DataUtil.GetIconName(ICON_TYPE.ICON_SMALL_TEXTURE, 81));
            }
            else if (event_type == 1004)
            {
                m_ui_container[trans]["theme_event_status"]["cornermark_status_root"]["show_status"]["cornermark_lb"].text = DocmData.GetLabel("65202");
                IconCtrl.LoadIcon(m_ui_container[trans]["theme_event_status"]["cornermark_status_root"]["show_status"]["cornermark_sp"].transform, DataUtil.GetIconName(ICON_TYPE.ICON_SMALL_TEXTURE, 82));
                IconCtrl.LoadIcon(m_ui_container[trans]["theme_event_status"]["name_bg"].transform, DataUtil.GetIconName(ICON_TYPE.ICON_SMALL_TEXTURE, 81));
            }
        }
        // m_theme_status 0, 1 and 2 pick the preview, ongoing and ended states. Any other value
        // leaves the previous state tab in place.
        long delay_time = 0;
        if (basic.m_theme_status == 0)
        {
            // Each state is selected before its widths are set, so the labels and backgrounds are
            // measured with their new text.
            m_ui_container[trans]["theme_event_status"]["status_root"]["preview_status"].SetTab();
            delay_time = basic.m_begin_time - TimerManager.GameTime();
            m_ui_container[trans]["theme_event_status"]["status_root"]["preview_status"]["time_desc"].text = Util.SecToDHMS((int)delay_time);
            UiUtil.SetWidgetLeftRight(m_ui_container[trans]["theme_event_status"]["status_root"]["preview_status"]["preview_lb"].transform, m_ui_container[trans]["theme_event_status"]["status_root"]["preview_status"]["time_desc"].transform, 10.0f, true);
            UiUtil.SetBackgroundWidth(m_ui_container[trans]["theme_event_status"]["status_root"]["preview_status"]["preview_lb"].transform, m_ui_container[trans]["theme_event_status"]["status_root"]["preview_status"]["label_bg"].transform, 24, 4.0f);
            UiUtil.SetBackgroundWidth(m_ui_container[trans]["theme_event_status"]["status_root"]["preview_status"]["time_desc"].transform, m_ui_container[trans]["theme_event_status"]["status_root"]["preview_status"]["time_bg"].transform, 24, 4.0f);
        }
        else if (basic.m_theme_status == 1)
        {
            m_ui_container[trans]["theme_event_status"]["status_root"]["ongoing_status"].SetTab();
            delay_time = basic.m_end_time - TimerManager.GameTime();
            m_ui_container[trans]["theme_event_status"]["status_root"]["ongoing_status"]["time_desc"].text = Util.SecToDHMS((int)delay_time);
            UiUtil.SetWidgetLeftRight(m_ui_container[trans]["theme_event_status"]["status_root"]["ongoing_status"]["ongoing_lb"].transform, m_ui_container[trans]["theme_event_status"]["status_root"]["ongoing_status"]["time_desc"].transform,10.0f, true);
            UiUtil.SetBackgroundWidth(m_ui_container[trans]["theme_event_status"]["status_root"]["ongoing_status"]["ongoing_lb"].transform, m_ui_container[trans]["theme_event_status"]["status_root"]["ongoing_status"]["label_bg"].transform, 24, 4.0f);
            UiUtil.SetBackgroundWidth(m_ui_container[trans]["theme_event_status"]["status_root"]["ongoing_status"]["time_desc"].transform, m_ui_container[trans]["theme_event_status"]["status_root"]["ongoing_status"]["time_bg"].transform, 24, 4.0f);
        }
        else if (basic.m_theme_status == 2)
        {
            // The ended state shows no countdown; m_lable_end only decides whether the slot is
            // grayed.
            m_ui_container[trans]["theme_event_status"]["status_root"]["ended_status"].SetTab();
            UiUtil.SetBackgroundWidth(m_ui_container[trans]["theme_event_status"]["status_root"]["ended_status"]["ended_lb"].transform, m_ui_container[trans]["theme_event_status"]["status_root"]["ended_status"]["label_bg"].transform, 24, 4.0f);
            delay_time = basic.m_lable_end - TimerManager.GameTime();
            if (delay_time < 0)
            {
                SetPictureGray(trans);
            }
        }

        // This runs after the status branch, so for slots 1000 and 1003 the join-alliance state
        // replaces the status whenever the player has not joined.
        if (event_type == 1000 || event_type == 1003)
        {
            if (!AllianceModel.HasJoin())
            {
                m_ui_container[trans]["theme_event_status"]["status_root"]["join_alliance_status"].SetTab();
                UiUtil.SetBackgroundWidth(m_ui_container[trans]["theme_event_status"]["status_root"]["join_alliance_status"]["join_alliance_lb"].transform, m_ui_container[trans]["theme_event_status"]["status_root"]["join_alliance_status"]["join_alliance_bg"].transform, 24, 4.0f);
            }
        }
    }

    private float GetEventProgress(EventBrief event_brief)
	{
		// Elapsed share of the event's span. With begin 1000, end 1600 and now 1300: total 600,
		// remaining 300, progress (600 - 300) / 600 = 0.5. Before the start the result is negative
		// and clamped to 0; past the end it exceeds 1 and is returned unclamped.
		long total_time = event_brief.m_end_time - event_brief.m_begin_time;
		long deleta_time = event_brief.m_end_time - TimerManager.GameTime();
		float progress_value = (float)(total_time - deleta_time)/(float)(total_time);
		if (progress_value < 0)
			progress_value = 0;
		return progress_value;
	}

    private void view_refresh_event_list(Hashtable hash_param)
    {
        SetEventListPage(hash_param);
        // If a close tween was played, clickability is restored and the tween runs forward again,
        // reopening the window with the new list.
        if (m_is_play_reverse) 
        {
            UiUtil.SetClickable(m_trans, true);
            m_play_tween.Play(true);
        }
    }

    /// <summary>
    /// Widget names handed to m_ui_container.Prepare in view_init. As a static initializer it is
    /// set before any instance exists, despite its place in the class.
    /// </summary>
    private static string[] needAddWidgetObj = new string[]{
        "event_list_page", "event_detail_page", "alliance_member_page",
        "solo_event_tab_group", "event_tab_group", "event_tab_status", "history_tab_status",
        "progress_bar", "event_desc_root"
    };

    private void SetEventDetailPage(Hashtable hash_param)
    {
        // Stops the detail countdown; SetEventInfoRoot starts it again when the detail tab is
        // built.
        CancelInvoke("UpdateEventDetailPage");

        // Clears the content tab and shows the tab strip that view_open hid.
        m_solo_event_tab_group.SetTab((Transform)null);
        m_ui_container["event_detail_page"]["event_tab_group"].active = true;
        EVENT_TAB_STATUS tab_state = EVENT_TAB_STATUS.EVENT_DETAIL_TAB;
        // event_type is required, and it is set before InitHeadTab, which lays out the head tabs
        // from it.
        m_event_type = (int)hash_param["event_type"];
        SetEventDetailPageTitle(m_event_type);
        InitHeadTab();
        // tab_state is optional and defaults to the detail tab.
        if (hash_param.ContainsKey("tab_state"))
            tab_state = (EVENT_TAB_STATUS)hash_param["tab_state"];

        switch (tab_state)
        {
            // The detail case selects the detail page and highlights the detail button; the tab
            // content itself comes from the broadcast action.
            case EVENT_TAB_STATUS.EVENT_DETAIL_TAB:
                m_event_tab_group.SetTab("event_detail_page");
                m_solo_event_btn_group.ClickOnObject("solo_detail_tab_btn");
                MsgManager.Broadcast(MsgHelper.Action("Event", "action_solo_detail_tab_btn"), null);
                break;
            case EVENT_TAB_STATUS.EVENT_HISTORY_TAB:
                m_solo_event_btn_group.ClickOnObject("solo_detail_tab_btn");
                MsgManager.Broadcast(MsgHelper.Action("Event", "action_solo_history_btn"), null);
                break;
            // Tab states other than these two are only logged as an error.
            default:
                Debuger.LogError("Event tab error!");
                break;
        }
    }

    // 更新时间
    private void UpdateEventDetailPage()
    {
        // Stops once the current-event content is no longer active.
        if (!m_ui_container["event_detail_page"]["event_tab_status"].active)
        {
            CancelInvoke("UpdateEventDetailPage");
            return;
        }
        EventBrief basic = m_event_detail.m_basic;
        long delay_time = 0;
        // Same rule as the list page: 0 or more updates the label, and below 0 stops the timer and
        // broadcasts a detail refresh with null parameters.
        if (basic.m_event_status == (int)EVENT_STATUS.NORMAL)
        {
            delay_time = basic.m_end_time - TimerManager.GameTime();
            if (delay_time >= 0)
            {
                m_ui_container["time_root"]["end_status"]["time_desc"].text = Util.SecToDHMS((int)delay_time);
            }
            else
            {
                CancelInvoke("UpdateEventDetailPage");
                MsgManager.Broadcast(MsgHelper.Action("Event", "action_refresh_event_detail"), null);
            }
        }
        else if (basic.m_event_status == (int)EVENT_STATUS.PREVIEW)
        {
            delay_time = basic.m_begin_time - TimerManager.GameTime();
            if (delay_time >= 0)
                m_ui_container["time_root"]["start_status"]["time_desc"].text = Util.SecToDHMS((int)delay_time);
            else
            {
                CancelInvoke("UpdateEventDetailPage");
                MsgManager.Broadcast(MsgHelper.Action("Event", "action_refresh_event_detail"), null);
            }
        }
    }

    // 刷新活动页面
    private void view_refresh_event_detail(Hashtable hash_param)
    {
        // Ignored unless the detail page is active. The tab rebuilt is m_cur_tab, the one last
        // chosen through a tab handler.
        if (!m_ui_container["event_detail_page"].active)
            return;
        m_event_tab_group.SetTab("event_detail_page");
        SetEventTabStatus(hash_param, m_cur_tab);
    }

    public void view_solo_detail_tab_btn(Hashtable hash_param)
    {
        // Each tab handler stores its tab in m_cur_tab before building it, so a later detail
        // refresh rebuilds the same tab.
        m_cur_tab = (int)EVENT_TAB_STATUS.EVENT_DETAIL_TAB;
        SetEventTabStatus(hash_param, (int)EVENT_TAB_STATUS.EVENT_DETAIL_TAB);
    }

    public void view_solo_goal_tab_btn(Hashtable hash_param)
    {
        m_cur_tab = (int)EVENT_TAB_STATUS.EVENT_GOAL_TAB;
        SetEventTabStatus(hash_param, (int)EVENT_TAB_STATUS.EVENT_GOAL_TAB);
    }

    public void view_solo_rank_tab_btn(Hashtable hash_param)
    {
        m_cur_tab = (int)EVENT_TAB_STATUS.EVENT_RANK_AND_REWARD;
        SetEventTabStatus(hash_param, (int)EVENT_TAB_STATUS.EVENT_RANK_AND_REWARD);
    }

    public void view_solo_history_btn(Hashtable hash_param)
    {
        SetHistoryTabStatus(hash_param);
        // Event type 3 picks a different cue label and also replaces the window title that
        // SetHistoryTabStatus has just set.
        int ld = m_event_type == 3 ? 14172 : 14083;
        m_ui_container["event_detail_page"]["header"]["event_status_root"]["history_top_status"]["event_list_desc_item"]["cue_lb"].text = DocmData.GetLabel(ld);
        if (m_event_type == 3) 
        {
            m_ui_container["event_detail_page"]["window_title_desc"].text = DocmData.GetLabel(14171);
        }
    }

    public void view_mile_stone_rule_btn(Hashtable hash_param)
    {
        // top
        m_ui_container["event_detail_page"]["header"]["event_status_root"]["no_top_status"].SetTab();
        //center
        m_solo_event_tab_group.SetTab("milestone_rule_tab_status");
        // The top is cleared, the content switches to the rules tab and the footer to its rule
        // state before the rows are built.
        m_ui_container["footer_status_root"]["rule_status"].SetTab();
        UITransform center = m_ui_container["milestone_rule_tab_status"]["milestone_scroll_view "];
        center["title_root"]["title_desc"].text = DocmData.GetLabel(14170);
        // One row per milestone from MileStoneModel, laid out 74 units apart by ObjInstantian.
        float item_height = 74;
        List<MileStonePoints> milstone = MileStoneModel.GetMileStonePointsList();
        ObjInstantian obj_inst = new ObjInstantian();
        List<Transform> milestone_item_list = new List<Transform>();
        Transform milestone_root = center["list_root"].transform;
        obj_inst.Init(milestone_root, item_height, 1.0f, 1, false);
        obj_inst.Instantiate(milstone.Count,ref milestone_item_list,true);
        // Each row's line sprite gets depth i - 10000 (-10000, -9999 and so on), so every row has
        // its own depth and later rows sit above earlier ones.
        for (int i = 0; i < milstone.Count; i++)
        {
            MileStonePoints mile_stone = milstone[i];
            Transform item_trans = milestone_item_list[i];
            item_trans.localScale = Vector3.one;
            m_ui_container[item_trans]["name_desc"].text = DocmData.GetEscLabel(DocmData.GetEventName(mile_stone.m_rule_id), mile_stone.m_target.ToString());
            // n0 groups digits, so 12345 becomes 12,345 in an en-US culture. The label key depends
            // on whether the points exceed 1.
            m_ui_container[item_trans]["point_desc"].text = DocmData.GetEscLabel((mile_stone.m_points > 1 ? 14152 : 14072), mile_stone.m_points.ToString("n0"));

            //顺带添加颜色条的深度
            m_ui_container[item_trans]["line_sp"].transform.GetComponent<UISprite>().depth = i - 10000;
        }
        // Places the list under the title once the rows exist; UpdateView then recomputes the
        // scroll view from the final layout.
        UiUtil.SetWidgetUpDown(center["title_root"].transform, center["list_root"].transform, 0.0f, true);
        m_rule_scroll_view.UpdateView();
    }

    // 展示活动子界面
    private void SetEventDetailPageTitle(int event_type)
    {
        m_ui_container["event_detail_page"]["window_title_desc"].text = EventModel.GetEventTypeTitle(event_type);
    }

    // 设置任务子界面状态
    private void SetEventTabStatus(Hashtable hash_param, int tab)
    {
        // Stops the detail countdown; SetEventInfoRoot restarts it only when the detail tab is
        // built.
        CancelInvoke("UpdateEventDetailPage");
        m_solo_event_tab_group.SetTab("event_tab_status");
        // event_detail is required. event_type is optional and, when present, replaces
        // m_event_type before anything below reads it.
        m_event_detail = (EventDetail)hash_param["event_detail"];
        if (hash_param.ContainsKey("event_type"))
        {
            m_event_type = (int)hash_param["event_type"];
        }
        // The event header shows only for a valid id with status NORMAL or PREVIEW. Every other
        // case gets the no-event header and the matching top-left anchor.
        if (m_event_detail.m_basic.m_id != EventBrief.INVALID_ID)
        {
            if (m_event_detail.m_basic.m_event_status == (int)EVENT_STATUS.NORMAL ||
                m_event_detail.m_basic.m_event_status == (int)EVENT_STATUS.PREVIEW)
            {
                // event_info
                m_ui_container["event_detail_page"]["header"]["event_status_root"]["have_event_top_status"].SetTab();
                // point_bar
                //获取目标列表
                if (m_event_type != 3) 
                {
                    // Other event types take their goal thresholds from the rewards' m_to values.
                    // With thresholds 1000, 5000 and 20000 and a score of 6200, the bar gets those
                    // three goals and 6200 as its value.
                    List<EventReward> rewards_list = m_event_detail.m_goal_reward;
                    List<long> re_list = new List<long>();
                    for (int i = 0; i < rewards_list.Count; i++)
                    {
                        re_list.Add(rewards_list[i].m_to);
                    }
                    long score = m_event_detail.m_result.m_score;
                    Transform save = m_ui_container["event_detail_page"]["header"]["goal_root"]["point_progress_bar"].transform;
                    SetProgressBar(save, re_list, score);
                    m_ui_container["event_detail_page"]["header"]["goal_root"]["cur_points"].text = Util.LongValueToCommaString(score);
                }
                else 
                {
                    // Type 3 uses MileStoneModel's goal list and progress instead of the event
                    // detail, and shows the progress through a formatted label.
                    Transform save = m_ui_container["event_detail_page"]["header"]["goal_root"]["point_progress_bar"].transform;
                    List<long> goals_list = MileStoneModel.GetGoalList();
                    int progress = MileStoneModel.GetProcess();
                    SetProgressBar(save, goals_list, progress);
                    m_ui_container["event_detail_page"]["header"]["goal_root"]["cur_points"].text = DocmData.GetEscLabel(14165, progress.ToString());
                }
                //set scroll view
                m_ui_container["event_detail_page"]["event_scroll_view"]["top_left"].transform.position = m_have_event_top_left;
            }
            else
            {
                // no_event_info
                m_ui_container["event_detail_page"]["header"]["event_status_root"]["no_event_top_status"].SetTab();
                //set scroll_view
                m_ui_container["event_detail_page"]["event_scroll_view"]["top_left"].transform.position = m_no_event_top_left;
                
            }
        }
        else
        {
            // no_event_info
            m_ui_container["event_detail_page"]["header"]["event_status_root"]["no_event_top_status"].SetTab();
            //set scroll_view
            m_ui_container["event_detail_page"]["event_scroll_view"]["top_left"].transform.position = m_no_event_top_left;
        }

        // The title is taken from the detail's own event type rather than from m_event_type.
        SetEventDetailPageTitle(m_event_detail.m_basic.m_event_type);
        SetEventScrollView(hash_param, tab);
        // The milestone layout applies only to the detail tab of type 3. There the footer hides
        // and the goal list is shown inside the info area, 2 units under the description; other
        // cases show the history button and the detail footer.
        UITransform mile_root = m_ui_container["event_detail_page"]["event_tab_group"]["have_event_status"]["info_root"]["mile_stone_goal_list_root"];
        //判断是否为大乱炖活动
        bool is_mile_stone = (tab == (int)EVENT_TAB_STATUS.EVENT_DETAIL_TAB && (m_event_type == 3));
        // footer
        m_ui_container["footer_status_root"].active = !is_mile_stone;
        mile_root.active = is_mile_stone;
        if (is_mile_stone)
        {
            InitGoalsRewards(mile_root.transform);
            UiUtil.SetWidgetUpDown(m_ui_container["event_detail_page"]["event_tab_group"]["have_event_status"]["info_root"]["event_desc_root"].transform, mile_root.transform, 2.0f,true);
        }
        else
        {
            // 历史活动按扭
            m_ui_container["event_detail_page"]["history_btn_root"].active = true;
            //内容底部
            m_ui_container["footer_status_root"]["detail_status"].SetTab();
            // The milestone rule button appears only for type 3, which then reaches it through a
            // non-detail tab.
            m_ui_container["footer_status_root"]["mile_stone_rule_btn_root"].active = m_event_type == 3;
        }
        // bottom_right moves to one of two stored anchors before UpdateView, so the scroll view
        // reads its new extent.
        Vector3 v = is_mile_stone ? m_ui_container["event_detail_page"]["haveno_bar_bottom_right"].transform.position : m_ui_container["event_detail_page"]["have_bar_bottom_right"].transform.position;
        m_ui_container["event_detail_page"]["event_tab_group"]["event_scroll_view"]["bottom_right"].transform.position = v;
        m_event_scroll_view.UpdateView();
    }

    private void InitHeadTab()
    {
        UITransform head_trans = m_ui_container["event_detail_page"]["header"]["event_status_root"]["solo_event_tab_group"]["bg_small"];
        // Type 3 moves the goal tab to y 100000, out of the strip, and splits the width between
        // two tabs of 375 at x -187.5 and 187.5, covering -375 to 375. Otherwise three tabs of 250
        // sit at -250, 0 and 250, covering the same span, and the goal tab is passed to
        // ResetOneButton.
        float deltalPos = m_event_type == 3 ? 100000 : 0;
        head_trans["solo_goal_tab_btn"].transform.localPosition = new Vector3(0.0f,deltalPos,0.0f);

        if (m_event_type == 3)
        {
            SetHeadTab(head_trans["solo_detail_tab_btn"], -187.5f, 375);
            SetHeadTab(head_trans["solo_rank_tab_btn"], 187.5f, 375);
        }
        else 
        {
            SetHeadTab(head_trans["solo_detail_tab_btn"], -250, 250);
            SetHeadTab(head_trans["solo_rank_tab_btn"], 250, 250);
            ButtonGroup.ResetOneButton(head_trans["solo_goal_tab_btn"].transform);
        }
    }

    private void SetHeadTab(UITransform ui_tab, float x,float w) 
    {
        // The collider is 92 high and both backgrounds are 90 high, all with the given width.
        ui_tab.transform.localPosition = new Vector3(x, 0, 0);
        ui_tab.boxcollider.size = new Vector3(w, 92, 1);
        ui_tab["tab_selected_bg"].widget_size = new Vector2(w, 90);
        ui_tab["tab_unselect_bg"].widget_size =new Vector2(w, 90);
    }

    // 设置任务内容
    private void SetEventScrollView(Hashtable hash_param, int tab)
    {
        // Chooses between the have-event and no-event states by the same rule as the header in
        // SetEventTabStatus.
        if (m_event_detail.m_basic.m_id != EventBrief.INVALID_ID)
        {
            if (m_event_detail.m_basic.m_event_status == (int)EVENT_STATUS.NORMAL ||
                m_event_detail.m_basic.m_event_status == (int)EVENT_STATUS.PREVIEW)
            {
                // have_event_info
                m_event_status_group.SetTab(m_ui_container["event_tab_status"]["have_event_status"].transform);
                // A tab value outside the three cases, such as the initial m_cur_tab of -1, builds
                // no content.
                switch (tab)
                {
                    case (int)EVENT_TAB_STATUS.EVENT_DETAIL_TAB:
                        m_ui_container["event_tab_status"]["have_event_status"]["info_root"].SetTab();
                        // The guide list is hidden for type 3, matching SetGuideInfoRoot returning
                        // early for that type.
                        m_ui_container["event_tab_status"]["have_event_status"]["info_root"]["guide_root"].active = m_event_type != 3;
                        m_solo_event_btn_group.ClickOnObject("solo_detail_tab_btn");
                        SetEventInfoRoot(hash_param);
                        break;
                    case (int)EVENT_TAB_STATUS.EVENT_GOAL_TAB:
                        m_ui_container["event_tab_status"]["have_event_status"]["goals_rewards_root"].SetTab();
                        m_solo_event_btn_group.ClickOnObject("solo_goal_tab_btn");
                        SetGoalsRewards(hash_param);
                        break;
                    case (int)EVENT_TAB_STATUS.EVENT_RANK_AND_REWARD:
                        m_ui_container["event_tab_status"]["have_event_status"]["rank_rewards_root"].SetTab();
                        m_solo_event_btn_group.ClickOnObject("solo_rank_tab_btn");
                        SetRankRewards(hash_param);
                        break;
                }
            }
            else
            {
                m_event_status_group.SetTab(m_ui_container["event_tab_status"]["no_event_status"].transform);
                // Only types 0, 1 and 2 have a no-event text; other types keep whatever text was
                // set before.
                switch (m_event_type) 
                {
                    case 2:
                        m_ui_container["no_event_status"]["info_desc"].text = DocmData.GetLabel(14141);
                        break;
                    case 0:
                        m_ui_container["no_event_status"]["info_desc"].text = DocmData.GetLabel(14142);
                        break;
                    case 1:
                        m_ui_container["no_event_status"]["info_desc"].text = DocmData.GetLabel(14160);
                        break;
                    default:
                        break;
                }
            }
        }
        else
        {
            // An invalid id takes the same no-event path, with the same texts per type.
            m_event_status_group.SetTab(m_ui_container["event_tab_status"]["no_event_status"].transform);
            switch(m_event_type)
            {
                case 2:
                    m_ui_container["no_event_status"]["info_desc"].text = DocmData.GetLabel(14141);
                    break;
                case 0:
                    m_ui_container["no_event_status"]["info_desc"].text = DocmData.GetLabel(14142);
                    break;
                case 1:
                    m_ui_container["no_event_status"]["info_desc"].text = DocmData.GetLabel(14160);
                    break;
                default:
                    break;
            }
        }
    }

    // EVENT_INFO
    private void SetEventInfoRoot(Hashtable hash_param)
    {
        EventBrief basic = m_event_detail.m_basic;
        m_ui_container["event_info_root"]["event_icon"].icon = basic.m_icon_name;

        // delay_time stays 0 for statuses other than NORMAL and PREVIEW, and 0 still starts the
        // timer below.
        long delay_time = 0;
        if (basic.m_event_status == (int)EVENT_STATUS.NORMAL)
        {
            m_ui_container["time_root"]["end_status"].SetTab();
            delay_time = basic.m_end_time - TimerManager.GameTime();
            m_ui_container["time_root"]["end_status"]["time_desc"].text = Util.SecToDHMS((int)delay_time);
        }
        else if (basic.m_event_status == (int)EVENT_STATUS.PREVIEW)
        {
            m_ui_container["time_root"]["start_status"].SetTab();
            delay_time = basic.m_begin_time - TimerManager.GameTime();
            m_ui_container["time_root"]["start_status"]["time_desc"].text = Util.SecToDHMS((int)delay_time);
        }

        // Difficulty 0 and 1 have their own labels; every other value gets the third.
        if (basic.m_difficulty == 0)
        {
            m_ui_container["event_detail_page"]["difficulty_desc"].text = DocmData.GetLabel(65008);
        }
        else if (basic.m_difficulty == 1)
        {
            m_ui_container["event_detail_page"]["difficulty_desc"].text = DocmData.GetLabel(65009);
        }
        else
        {
            m_ui_container["event_detail_page"]["difficulty_desc"].text = DocmData.GetLabel(65010);
        }
        
        // Starts the per-second detail countdown unless the time is already negative. Callers
        // cancel any earlier timer first, so only one runs.
        if (delay_time >= 0)
            InvokeRepeating("UpdateEventDetailPage", 1, 1);

        // Type 3 shows MileStoneModel points as a plain number; other types show the score with
        // digit grouping.
        if (basic.m_event_type == 3)
        {
            m_ui_container["point_root"]["point_desc"].text = MileStoneModel.GetPoints().ToString();
        }
        else
        {
            m_ui_container["point_root"]["point_desc"].text = m_event_detail.m_result.m_score.ToString("n0");
        }
        // The milestone block replaces the difficulty text for type 3.
        m_ui_container["have_event_status"]["milestone_root"].active = (basic.m_event_type == 3);
        m_ui_container["event_detail_page"]["difficulty_desc"].active = !(basic.m_event_type == 3);
        // The description text and the point caption depend on the event type. Type 1 keeps the
        // point caption it already had, and unknown types change neither.
        switch (basic.m_event_type)
        {
            case 2:
                if (EventModel.HasGetAllGoalRewards(m_event_detail.m_goal_reward))
                    m_ui_container["event_desc_root"]["desc1"].text = DocmData.GetLabel(65048);
                else
                    m_ui_container["event_desc_root"]["desc1"].text = DocmData.GetLabel(65048);
                m_ui_container["point_root"]["point_lb"].text = DocmData.GetLabel(14067);
                break;
            case 1:
                if (EventModel.HasGetAllGoalRewards(m_event_detail.m_goal_reward))
                    m_ui_container["event_desc_root"]["desc1"].text = DocmData.GetLabel(65049);
                else
                    m_ui_container["event_desc_root"]["desc1"].text = DocmData.GetLabel(65049);
                break;
            case 0:
                if (EventModel.HasGetAllGoalRewards(m_event_detail.m_goal_reward))
                    m_ui_container["event_desc_root"]["desc1"].text = DocmData.GetLabel(14135);
                else
                    m_ui_container["event_desc_root"]["desc1"].text = DocmData.GetLabel(14101);
                m_ui_container["point_root"]["point_lb"].text = DocmData.GetLabel(14151);
                break;
            case 3:
                m_ui_container["event_desc_root"]["desc1"].text = DocmData.GetLabel(14166);
                m_ui_container["point_root"]["point_lb"].text = DocmData.GetLabel(14067);
                m_ui_container["milestone_root"]["point_lb"].text = DocmData.GetLabel(14175);
                m_ui_container["milestone_root"]["point_desc"].text = DocmData.GetEscLabel(6, MileStoneModel.GetProcess().ToString());
                break;
            default:
                break;
        }

        // Layout runs last and in order: the description background is sized to its text, the
        // description is placed under the info block, then the guide under the description, so
        // each step measures the one before it.
        UiUtil.SetBackgroundHeight(m_ui_container["event_desc_root"]["desc1"].transform,
            m_ui_container["event_desc_root"]["cue_sp"].transform, 24, 4.0f, true, 0, int.MaxValue);


        UiUtil.SetWidgetUpDown(m_ui_container["event_info_root"].transform,
            m_ui_container["event_desc_root"].transform, 0.0f, true);

        UiUtil.SetWidgetUpDown(m_ui_container["event_desc_root"].transform, m_ui_container["guide_root"].transform, 5.0f,true);

        SetGuideInfoRoot(hash_param);
    }



    // scrollView里面的数据
    #region
    private void SetProgressBar(Transform trans, List<long> goals_list, long get_point = 0)
    {
        // The caller passes the bar's own transform, so the component is read from trans itself.
        MyOffsetProgress bar = trans.GetComponent<MyOffsetProgress>();
        // get_point defaults to 0, and the int progress passed for type 3 widens to long.
        // Milestone styling is applied only after InitProgress.
        bar.InitProgress(goals_list, get_point);
        if (m_event_type == 3) 
        {
            bar.SetMileStoneStye();
        }
    }



    // GUIDE_INFO
    private void SetGuideInfoRoot(Hashtable hash_param)
    {
        // Type 3 has no guide list, and SetEventScrollView also hides its root for that type.
        if (m_event_type == 3)
        {
            return;
        }
        m_ui_container["guide_info_root"]["title_root"]["title_desc"].text = DocmData.GetLabel(14070);
        List<EventScoreRule> item_list = m_event_detail.m_score_rule;
        float item_height = 74;
        // One row per score rule, 74 units apart. A score above 1 switches the label key, and the
        // score is formatted with digit grouping.
        ObjInstantian obj_inst = new ObjInstantian();
        List<Transform> list = new List<Transform>();
        Transform guide_item = m_ui_container["guide_info_root"]["list_root"].transform;
        obj_inst.Init(guide_item, item_height, 1.0f, 1, false);
        obj_inst.Instantiate(item_list.Count, ref list, true);
        for (int i = 0; i < item_list.Count; i++)
        {
            EventScoreRule item = item_list[i];
            list[i].localScale = Vector3.one;
            Transform cur_tran = list[i];
            m_ui_container[cur_tran]["name_desc"].text = item.m_desc;
            if (item.m_score > 1)
            {
                m_ui_container[cur_tran]["point_desc"].text = DocmData.GetEscLabel(14152, item.m_score.ToString("n0"));
            }
            else {

                m_ui_container[cur_tran]["point_desc"].text = DocmData.GetEscLabel(14072, item.m_score.ToString("n0"));
            }
            // Row background depths follow the same i - 10000 scheme as the milestone rows.
            m_ui_container[cur_tran]["line_sp"].transform.GetComponent<UISprite>().depth = i - 10000;
        }
        UiUtil.SetWidgetUpDown(m_ui_container["guide_info_root"]["title_root"].transform, m_ui_container["guide_info_root"]["list_root"].transform, 0.0f, true);
    }

    private void SetGoalsRewards(Hashtable hash_param)
    {
        // Types 1 and 2 share one heading; other types keep the previous text.
        switch (m_event_detail.m_basic.m_event_type)
        {
            case 1:
            case 2:
                m_ui_container["goals_rewards_root"]["goals_rewards_info_desc"].text = DocmData.GetLabel(14075);
                break;
            case 0:
                m_ui_container["goals_rewards_root"]["goals_rewards_info_desc"].text = DocmData.GetLabel(14150);
                break;
            case 3:
                m_ui_container["goals_rewards_root"]["goals_rewards_info_desc"].text = DocmData.GetLabel(14167);
                break;
            default:
                break;
        }

        Transform goal_list_root = m_ui_container["goals_rewards_root"]["goal_list_root"].transform;
        InitGoalsRewards(goal_list_root);

        // The title background is sized to the heading text before the goal list is placed under
        // the title.
        UiUtil.SetBackgroundHeight(m_ui_container["title_root"]["goals_rewards_info_desc"].transform,
            m_ui_container["title_root"]["title_bg"].transform, 24, 4.0f, true, 0, int.MaxValue);

        UiUtil.SetWidgetUpDown(m_ui_container["title_root"].transform,
            m_ui_container["goals_rewards_root"]["goal_list_root"].transform, 0.0f, true);
    }

    private void InitGoalsRewards(Transform root)
    {
        List<EventReward> goal_rewards = m_event_detail.m_goal_reward;
        ObjInstantian obj_inst = new ObjInstantian();
        List<Transform> goals_list = new List<Transform>();
        // Rows are built with spacing 0 and are positioned by the SetWidgetUpDown calls below,
        // once each row's reward list exists.
        obj_inst.Init(root, 0, 0, 1, false);
        obj_inst.Instantiate(goal_rewards.Count, ref goals_list, true);
      
        for (int i = 0; i < goal_rewards.Count; i++)
        {
            EventReward goal_reward = goal_rewards[i];
            goals_list[i].localScale = Vector3.one;
            Transform cur_tran = goals_list[i];
            switch (m_event_type)
            {
                case 2:
                    // The goal number and the threshold are joined with '&' into one argument: for
                    // i = 0 and m_to 5000 it is 1&5,000.
                    m_ui_container[cur_tran]["goal_desc"].text = DocmData.GetEscLabel(65045, (i + 1) + "&" + goal_reward.m_to.ToString("n0"));
                    break;
                case 1:
                    m_ui_container[cur_tran]["goal_desc"].text = DocmData.GetEscLabel(65052, (i + 1) + "&" + goal_reward.m_to.ToString("n0"));
                    break;
                case 0:
                    m_ui_container[cur_tran]["goal_desc"].text = DocmData.GetEscLabel(14107, (i + 1) + "&" + goal_reward.m_to.ToString("n0"));
                    break;
                case 3:
                    // Type 3 takes its label key from the goal's rule, with the threshold as the
                    // argument.
                    m_ui_container[cur_tran]["goal_desc"].text = DocmData.GetEscLabel(DocmData.GetEventName(goal_reward.m_rule), goal_reward.m_to.ToString("n0"));
                    break;
                default:
                    break;
            }
            SetGoalRewardItem(cur_tran, goal_reward, i);

            // Each row's reward list is placed under its own heading first, then the row under the
            // previous row, so positions build from the top down.
            UiUtil.SetWidgetUpDown(m_ui_container[cur_tran]["reward_desc_root"].transform, m_ui_container[cur_tran]["reward_list_root"].transform, 0.0f, true);
            if (i > 0) 
            {
                Transform pre_tran = goals_list[i-1];
                UiUtil.SetWidgetUpDown(pre_tran, cur_tran, 0.0f, true);
            }
        }
    }

    private void SetGoalRewardItem(Transform cur_tran, EventReward goal_reward, int index)
    {
        List<Reward> reward = goal_reward.m_reward_list;
        float item_height = 106;
        ObjInstantian obj_inst = new ObjInstantian();
        List<Transform> rewards_list = new List<Transform>();
        Transform rewards_root = m_ui_container[cur_tran]["reward_list_root"].transform;
        // Reward icons are laid out 106 apart. Type 1 rewards pass true as SetReward's fourth
        // argument; all other types pass false.
        obj_inst.Init(rewards_root, item_height, 1.0f, 1, false);
        obj_inst.Instantiate(reward.Count, ref rewards_list, true);

        for (int i = 0; i < reward.Count; i++)
        {
            Reward temp = reward[i];
            rewards_list[i].localScale = Vector3.one;
            Transform item_tran = rewards_list[i];
            m_ui_container[item_tran]["num_desc"].text = "*" + temp.m_num.ToString("n0");
            if (temp.m_type == 1)
            {
                RewardUtil.SetReward(m_ui_container[item_tran]["reward_icon"].transform, temp, true, true, true);
            }
            else {
                RewardUtil.SetReward(m_ui_container[item_tran]["reward_icon"].transform, temp, true, false, true);
            }

            // Release builds show only the name; other builds prefix the type and id, so type 1
            // with id 2005 shows as (1)(2005) followed by the name.
            if (Const.IS_RELEASE)
            {
                m_ui_container[item_tran]["name_desc"].text = temp.m_name;
            }
            else
            {
                m_ui_container[item_tran]["name_desc"].text = "(" + temp.m_type + ")(" + temp.m_id + ")" + temp.m_name;
            }

            UiUtil.SetWidgetLeftRight(m_ui_container[item_tran]["reward_icon"].transform, m_ui_container[item_tran]["name_desc"].transform , 10.0f, true);

            // 获得标志
            if (goal_reward.m_has_get)
            {
                // Every reward of a goal shows the goal's own m_has_get flag, so all of a goal's
                // rewards are marked as got or not got together.
                m_ui_container[item_tran]["result_icon_root"]["has_get"].active = true;
                m_ui_container[item_tran]["result_icon_root"]["not_get"].active = false;
            }
            else
            {
                m_ui_container[item_tran]["result_icon_root"]["has_get"].active = false;
                m_ui_container[item_tran]["result_icon_root"]["not_get"].active = true;
            }
            m_ui_container[item_tran]["goals_rewards_bg"].transform.GetComponent<UISprite>().depth = i - 10000;
        }
    }

    private void SetRankRewards(Hashtable hash_param)
    {
        UITransform UITransform_detail_tab1_tab2_tab3 = m_ui_container["event_detail_page"]["content"]["event_tab_status"]["have_event_status"]["rank_rewards_root"]["title_root"];
        if (m_event_type == 3) 
        {
            m_ui_container["rank_rewards_root"]["rank_rewards_info_desc"].text = DocmData.GetLabel(14168);
        }
        else
        {
            m_ui_container["rank_rewards_root"]["rank_rewards_info_desc"].text = DocmData.GetLabel(14109);
        }

        List<EventReward> rank_rewards = m_event_detail.m_rank_reward;
        ObjInstantian obj_inst = new ObjInstantian();
        List<Transform> rank_item_list = new List<Transform>();
        Transform rank_item = m_ui_container["rank_rewards_root"]["rank_list_root"].transform;
        obj_inst.Init(rank_item, 0, 0, 1, false);
        obj_inst.Instantiate(rank_rewards.Count, ref rank_item_list, true);
        for (int i = 0; i < rank_rewards.Count; i++)
        {
            EventReward rank_reward = rank_rewards[i];
            rank_item_list[i].localScale = Vector3.one;
            Transform cur_tran = rank_item_list[i];
            // A rank label shows a single rank when m_from equals m_to and a range otherwise. Type
            // 3 joins the bounds with '-' (4 to 10 gives 4-10); every other type joins them with
            // '&' (4&10).
            if (m_event_detail.m_basic.m_event_type == 2)
            {
                // camp_sacrifice
                if (rank_reward.m_from == rank_reward.m_to)
                {
                    m_ui_container[cur_tran]["rank_desc"].text = DocmData.GetEscLabel(65046, rank_reward.m_from.ToString());
                }
                else
                {
                    m_ui_container[cur_tran]["rank_desc"].text = DocmData.GetEscLabel(65047, rank_reward.m_from.ToString() + "&" + rank_reward.m_to.ToString());
                }
            }
            else if (m_event_detail.m_basic.m_event_type == 3)
            {
                if (rank_reward.m_from == rank_reward.m_to)
                {
                    m_ui_container[cur_tran]["rank_desc"].text = DocmData.GetEscLabel(14173, rank_reward.m_from.ToString());
                }
                else
                {
                    m_ui_container[cur_tran]["rank_desc"].text = DocmData.GetEscLabel(14174, rank_reward.m_from.ToString() + "-" + rank_reward.m_to.ToString());
                }
            }
            else
            {
                // personal_point
                if (rank_reward.m_from == rank_reward.m_to)
                {
                    m_ui_container[cur_tran]["rank_desc"].text = DocmData.GetEscLabel(65053, rank_reward.m_from.ToString());
                }
                else
                {
                    m_ui_container[cur_tran]["rank_desc"].text = DocmData.GetEscLabel(65054, rank_reward.m_from.ToString() + "&" + rank_reward.m_to.ToString());
                }
            }

            List<Reward> reward = rank_reward.m_reward_list;
            float item_height_1 = 104;
            ObjInstantian obj_inst_1 = new ObjInstantian();
            List<Transform> rewards_list = new List<Transform>();
            Transform rewards_root = m_ui_container[cur_tran]["reward_list_root"].transform;
            // Reward icons are laid out 104 apart inside each rank row.
            obj_inst_1.Init(rewards_root, item_height_1, 1.0f, 1, false);
            obj_inst_1.Instantiate(reward.Count, ref rewards_list, true);
            for (int j = 0; j < reward.Count; j++)
            {
                Reward temp = reward[j];
                rewards_list[j].localScale = Vector3.one;
                Transform item_tran = rewards_list[j];
                SetRewardItem(item_tran, temp);
                m_ui_container[item_tran]["rank_rewards_bg"].transform.GetComponent<UISprite>().depth = j - 10000;
            }
            // Each row's rewards are placed under its heading before the row is stacked 2 units
            // under the previous one.
            UiUtil.SetWidgetUpDown(m_ui_container[cur_tran]["rank_desc_root"].transform, m_ui_container[cur_tran]["reward_list_root"].transform, 0.0f, true);
            if (i > 0)
            {
                Transform pre_tran = rank_item_list[i - 1];
                UiUtil.SetWidgetUpDown(pre_tran, cur_tran, 2.0f, true);
            }
        }
        // The title background is sized to the heading text, and then the rank list is placed
        // under the title.
        UiUtil.SetBackgroundHeight(m_ui_container["rank_rewards_root"]["title_root"]["rank_rewards_info_desc"].transform,
            m_ui_container["rank_rewards_root"]["title_root"]["title_bg"].transform, 24, 4.0f, true, 0, int.MaxValue);

        UiUtil.SetWidgetUpDown(m_ui_container["rank_rewards_root"]["title_root"].transform,
            m_ui_container["rank_rewards_root"]["rank_list_root"].transform, 0.0f, true);
    }

    private void SetRewardItem(Transform trans, Reward reward)
    {
        if (Const.IS_RELEASE)
        {
            m_ui_container[trans]["name_desc"].text = reward.m_name;
        }
        else {
            m_ui_container[trans]["name_desc"].text = "(" + reward.m_type + ")(" + reward.m_id + ")" + reward.m_name;
        }
        RewardUtil.SetReward(m_ui_container[trans]["reward_icon"].transform, reward, true, false, true);
        // The count has no digit grouping here, unlike goal rewards, so 12345 shows as *12345.
        m_ui_container[trans]["num_desc"].text = "*" + reward.m_num.ToString();
    }
    #endregion

    // 点击返回活动列表
    public void view_event_list_back_btn(Hashtable hash_param)
    {
        // Leaving the detail page only stops its countdown; the list page is not rebuilt here.
        CancelInvoke("UpdateEventDetailPage");
    }

    // 联盟成员贡献信息
    #region
    private void SetMemberInfoRoot(Hashtable hash_param)
    {
        m_ui_container["alliance_member_root"]["member_info_desc"].text = DocmData.GetLabel(14112);
        List<AlMemberInfo> item_list = m_event_detail.m_al_member;
        float item_height = 70;
        // At most three members are shown, as Min(3, count) rows: two members give two rows, and
        // none gives no rows.
        int max = Mathf.Min(3, item_list.Count);
        ObjInstantian obj_inst = new ObjInstantian();
        List<Transform> list = new List<Transform>();
        Transform member_item = m_ui_container["alliance_member_root"]["member_list_root"].transform;
        obj_inst.Init(member_item, item_height, 1.0f, 1, false);
        obj_inst.Instantiate(max, ref list, true);
        for (int i = 0; i < max; i++)
        {
            AlMemberInfo item = item_list[i];
            list[i].localScale = Vector3.one;
            Transform cur_tran = list[i];
            m_ui_container[cur_tran]["name_desc"].text = item.m_name;
            m_ui_container[cur_tran]["num_desc"].text = item.m_score.ToString("n0");
        }
        // Layout order: the view button goes under the list, the background is sized to the
        // content, then the info block goes under the description and the whole root under the
        // rank rewards, both 30 units apart.
        UiUtil.SetWidgetUpDown(m_ui_container["alliance_member_root"]["member_list_root"].transform, m_ui_container["alliance_member_root"]["member_view_btn"].transform, 10.0f, true);

        Transform use_renderTexture_al = m_ui_container["alliance_member_root"]["member_info_root"]["member_bg"].transform;
        Transform use_child_al = m_ui_container["alliance_member_root"]["member_info_root"]["member_content"].transform;
        UiUtil.SetBackgroundHeight(use_child_al, use_renderTexture_al, 24, 4.0f, true, 0, int.MaxValue);

        UiUtil.SetWidgetUpDown(m_ui_container["alliance_member_root"]["member_info_desc"].transform, m_ui_container["alliance_member_root"]["member_info_root"].transform, 30, true);

        UiUtil.SetWidgetUpDown(m_ui_container["rank_rewards_root"].transform, m_ui_container["alliance_member_root"].transform, 30, true);
    }
    #endregion

    private void SetHistoryTabStatus(Hashtable hash_param)
    {
        CancelInvoke("UpdateEventDetailPage");
        // Selects the history button, the detail page and the history content before the header
        // and footer switch to their history states.
        m_solo_event_btn_group.ClickOnObject("solo_history_tab_btn");
        m_event_tab_group.SetTab("event_detail_page");
        m_solo_event_tab_group.SetTab("history_tab_status");
        // top_tab
        m_ui_container["event_detail_page"]["header"]["event_status_root"]["history_top_status"].SetTab();
        // The list is read under the key histort_detail_list, which the sender must use verbatim;
        // event_type is required as well.
        m_history_detail_list = (List<HistoryDetail>)hash_param["histort_detail_list"];
        m_event_type = (int)hash_param["event_type"];
        SetEventDetailPageTitle(m_event_type);
        m_ui_container["event_detail_page"]["history_btn_root"].active = false;
        // content
        m_ui_container["footer_status_root"]["history_status"].SetTab();
        // An empty list shows the no-history state, with its own text for type 0. re_pos is read
        // only when there are entries.
        if (m_history_detail_list.Count <= 0)
        {
            m_history_status_group.SetTab(m_ui_container["history_tab_status"]["have_no_history_status"].transform);
            if (m_event_type == 0) 
            {
                m_ui_container["have_no_history_status"]["history_info_desc"].text = DocmData.GetLabel(14140);
            }
            else 
            {
                m_ui_container["have_no_history_status"]["history_info_desc"].text = DocmData.GetLabel(14138);
            }
        }
        else
        {
            m_history_status_group.SetTab(m_ui_container["history_tab_status"]["have_history_status"].transform);
            bool re_pos = (bool)hash_param["re_pos"];
            List<string> history_item = new List<string>();
            for (int i = 0; i < m_history_detail_list.Count; i++)
            {
                history_item.Add("history_list_item");
            }
            // One history_list_item per entry, so item index i addresses m_history_detail_list[i]
            // in SetHistoryItemValue.
            m_history_list_panel_inst.SetItemListByMaxIdx(history_item, re_pos, false);
        }
    }

    private void SetHistoryItemValue(Transform trans, int index)
    {
        HistoryDetail history_detail = m_history_detail_list[index];
        m_ui_container[trans]["title_root"]["title_desc"].text = EventModel.GetEventTypeTitle(m_event_type);
        m_ui_container[trans]["time_desc"].text = DocmData.GetEscLabel(14085, history_detail.m_start_str + "&" + history_detail.m_end_str);
        List<SelfResult> result_list = history_detail.m_result;
        //这么做由于列表只有top10所以比写通用的节省时间
	
        int max = Mathf.Min(10, result_list.Count);
        float item_height = 72;
        ObjInstantian obj_inst = new ObjInstantian();
        List<Transform> list = new List<Transform>();
        Transform player_item = m_ui_container[trans]["player_list_root"].transform;
        obj_inst.Init(player_item, item_height, 1.0f, 1, false);
        obj_inst.Instantiate(max, ref list, true);
        for (int i = 0; i < max; i++)
        {
            SelfResult result = result_list[i];
            // Each row name carries both the history entry's index and the row's index.
            list[i].name =Util.AddParam(index) + Util.AddParam(i)+"player_item";
            list[i].localScale = Vector3.one;
            Transform cur_tran = list[i];
            // Type 0 history shows the alliance short name and the player name, joined with '&'
            // into one argument.
            if (history_detail.m_event_type == 0)
            {
                m_ui_container[cur_tran]["name_desc"].text = DocmData.GetEscLabel(76, result.m_al_short_name + "&" + result.m_name);
            }
            else
            {
                m_ui_container[cur_tran]["name_desc"].text = result.m_name;

            }
            // Ranks 1 to 3 show an icon chosen by i and hide the number. Rank 4 onward shows i + 1
            // and hides the icon.
            if (i + 1 <= 3)
            {
                m_ui_container[cur_tran]["num_desc"].active = false;
                m_ui_container[cur_tran]["serial_icon"].icon = DataUtil.GetIconName(92, i);
            }
            else
            {
                m_ui_container[cur_tran]["num_desc"].text = (i + 1).ToString();
                m_ui_container[cur_tran]["serial_icon"].active = false;
            }
			
            m_ui_container[cur_tran]["king_num_desc"].text = "K" + result.m_sid;
            m_ui_container[cur_tran]["bg_sp"].transform.GetComponent<UISprite>().depth = i - 10000;
        }
        UiUtil.SetWidgetUpDown(m_ui_container[trans]["title_root"].transform, m_ui_container[trans]["player_list_root"].transform, 0.0f, true);
    }

    private void SetHistoryListItem(Transform trans, int index)
    {
        m_ui_container[trans]["title_root"]["title_desc"].text = "title_desc";
        m_ui_container[trans]["title_root"]["time_desc"].text = "time_desc";
    }
    public void view__d__d_player_item(Hashtable hash_param)
    {
		
    }

    private void SetPlayerItem(Transform trans, int index)
    {
        m_ui_container[trans]["name_desc"].text = "name_desc";
        m_ui_container[trans]["king_name_desc"].text = "king_name_desc";
        m_ui_container[trans]["view_desc"].text = "view_desc";
        m_ui_container[trans]["serial_icon"].icon = string.Empty;
        m_ui_container[trans]["num_desc"].text = "num_desc";
    }

    private void SetAllianceMemberPage(Hashtable hash_param)
    {
        // Builds one slot per member from the stored m_event_detail, so an earlier detail message
        // must have filled its m_al_member list.
        CancelInvoke("UpdateAllianceMemberPage");
        m_event_tab_group.SetTab("alliance_member_page");
        m_ui_container["alliance_member_page"]["member_list_panel"].active = false;
        m_ui_container["alliance_member_page"]["window_title_desc"].text = DocmData.GetLabel(14094);
        m_ui_container["alliance_member_page"]["header"]["info_desc"].text = DocmData.GetLabel(14095);
        List<AlMemberInfo> member_info = m_event_detail.m_al_member;
        m_member_list_panel_inst.SetLayerMaxIdx(member_info.Count, true, false);
        // This timer only checks whether the page is still active and cancels itself once it is
        // not.
        InvokeRepeating("UpdateAllianceMemberPage", 1, 1);
    }

    private void UpdateAllianceMemberPage()
    {
        if (!m_ui_container["alliance_member_page"].active)
        {
            CancelInvoke("UpdateAllianceMemberPage");
            return;
        }
    }

    public void view_member_list_item(Hashtable hash_param)
    {

    }

    private void SetMemberListItem(Transform trans, int index)
    {
        // Members still present get the normal state. Others get the exit state, with their name
        // passed as the argument of a formatted label.
        AlMemberInfo member_info = m_event_detail.m_al_member[index];
        trans.name = Util.AddParam(member_info.m_id) + trans.name;
        m_ui_container[trans]["num_desc"].text = member_info.m_score.ToString("n0");
        if (member_info.m_exist)
        {
            m_ui_container[trans]["name_desc"].text = member_info.m_name;
            m_ui_container[trans]["normal_status"].SetTab();
        }
        else
        {
            m_ui_container[trans]["name_desc"].text = DocmData.GetEscLabel(14133, member_info.m_name);
            m_ui_container[trans]["exit_status"].SetTab();
        }
    }



    #region
    private void SetSoloEventRankItemValue(Transform cur_trans, int index)
    {
        // Builds one rank row: the single or range label, its rewards 70 apart, and then the
        // background sized to the content.
        EventReward rank_reward = m_event_detail.m_rank_reward[index];
        if (rank_reward.m_from == rank_reward.m_to)
        {
            m_ui_container[cur_trans]["rank_desc"].text = DocmData.GetEscLabel(14143, rank_reward.m_from.ToString());
        }
        else
        {
            m_ui_container[cur_trans]["rank_desc"].text = DocmData.GetEscLabel(14149, rank_reward.m_from.ToString() + "&" + rank_reward.m_to.ToString());
        }
        List<Reward> reward = rank_reward.m_reward_list;
        float item_height = 70;
        ObjInstantian obj_inst = new ObjInstantian();
        List<Transform> rewards_list = new List<Transform>();
        Transform rewards_root = m_ui_container[cur_trans]["reward_list_root"].transform;
        obj_inst.Init(rewards_root, item_height, 1.0f, 1, false);
        obj_inst.Instantiate(reward.Count, ref rewards_list, true);
        for (int i = 0; i < reward.Count; i++)
        {
            Reward temp = reward[i];
            rewards_list[i].localScale = Vector3.one;
            Transform item_tran = rewards_list[i];
            SetRewardItem(item_tran, temp);
            m_ui_container[item_tran]["rank_rewards_bg"].transform.GetComponent<UISprite>().depth = i - 10000;
        }
        // The reward list is placed 30 units under the rank heading, and the whole rank list under
        // the info description.
        UiUtil.SetWidgetUpDown(m_ui_container[cur_trans]["rank_desc_root"].transform, m_ui_container[cur_trans]["reward_list_root"].transform, 30.0f, true);

        Transform use_renderTexture = m_ui_container[cur_trans]["rank_rewards_bg"].transform;
        Transform use_child = m_ui_container[cur_trans]["reward_content"].transform;
        UiUtil.SetBackgroundHeight(use_child, use_renderTexture, 24, 4.0f, true, 0, int.MaxValue);

        UiUtil.SetWidgetUpDown(m_ui_container["rank_rewards_root"]["rank_rewards_info_desc"].transform, m_ui_container["rank_rewards_root"]["rank_list_root"].transform, 0.0f, true);
    }
    #endregion

    //游戏中心把几个活动变灰的函数
    private void SetPictureGray(Transform trans)
    {
        // Multiplies the icon, the corner mark, the name background and the arrow by a gray of
        // 100/255, about 0.39 per channel. SetPictureNormalColor resets the same four widgets.
        UITexture colour = m_ui_container[trans]["theme_event_status"]["theme_event_icon"].gameObject.GetComponent<UITexture>();
        colour.color = new Color(100f / 255, 100f / 255, 100f / 255);
        UITexture colou = m_ui_container[trans]["theme_event_status"]["cornermark_sp"].gameObject.GetComponent<UITexture>();
        colou.color = new Color(100f / 255, 100f / 255, 100f / 255);
        UITexture colo = m_ui_container[trans]["theme_event_status"]["name_bg"].gameObject.GetComponent<UITexture>();
        colo.color = new Color(100f / 255, 100f / 255, 100f / 255);
        UISprite col = m_ui_container[trans]["theme_event_status"]["arrow_sp"].gameObject.GetComponent<UISprite>();
        col.color = new Color(100f / 255, 100f / 255, 100f / 255);
    }

    private void SetPictureNormalColor(Transform trans)
    {
        // Resets the four widgets that SetPictureGray darkens; SetThemeEventListItem calls it
        // before each fill.
        UITexture colour = m_ui_container[trans]["theme_event_status"]["theme_event_icon"].gameObject.GetComponent<UITexture>();
        colour.color = new Color(255f, 255f, 255f);
        UITexture colou = m_ui_container[trans]["theme_event_status"]["cornermark_sp"].gameObject.GetComponent<UITexture>();
        colou.color = new Color(255f, 255f, 255f);
        UITexture colo = m_ui_container[trans]["theme_event_status"]["name_bg"].gameObject.GetComponent<UITexture>();
        colo.color = new Color(255f, 255f, 255f);
        UISprite col = m_ui_container[trans]["theme_event_status"]["arrow_sp"].gameObject.GetComponent<UISprite>();
        col.color = new Color(255f, 255f, 255f);
    }
}
