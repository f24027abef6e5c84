/*
 * Drives the Event window. Init registers message listeners. Open checks for a required building,
 * fills in default parameters and passes them to the view. action_load_event_page_data fetches all
 * event info from the server and caches what the requested page needs: either the event briefs,
 * dragon trial info and six theme event details, or the detail tab and event type. Button handlers
 * read ids from the clicked button's own name or its parent's name, then either re-read cached
 * model data and call RenderView, or broadcast messages that open other windows. The fields
 * m_event_type, m_event_detail_page, m_from_out, m_open_history and m_open_rule carry state
 * between handlers, so the back buttons know whether to return to a tab, go back to the list or
 * close the window.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class EventCtl : WindowBaseCtl
{
    /// <summary>
    /// Event type codes, parsed from the first parameter of a list item's parent name. -1 is
    /// rejected outright, and 0 is the only type that requires alliance membership.
    /// </summary>
    const int INVALID_EVENT_TYPE = -1;
    const int NORMAL_EVENT_TYPE_ALLI = 0;
    const int NORMAL_EVENT_TYPE_SOLO = 1;
    const int NORMAL_EVENT_TYPE_DRAGON = 2;
    const int NORMAL_EVENT_TYPE_ENEMY = 3;

    public EventCtl()
    {
        
    }

    /// <summary>
    /// Base init runs first. Updates to both the normal and the theme event lists go to
    /// action_handle_event_update, a purchase success refreshes the open detail, and ad refreshes
    /// go to the current plugin rather than to "Event".
    /// </summary>
    public override IEnumerator action_init(Hashtable hash_param)
    {
        yield return StartCoroutine(base.action_init(hash_param));
        
        MsgManager.AddListener(MsgHelper.Action("data", "action_svr_event_list_update"), MsgHelper.Action("Event", "action_handle_event_update"), false);
		MsgManager.AddListener(MsgHelper.Action("refresh", "adv_data_refresh"), MsgHelper.Action(m_cur_plugin, "action_refresh_adv_window"), false);
        MsgManager.AddListener(MsgHelper.Action("system", "action_iap_purchase_success"), MsgHelper.Action("Event", "action_refresh_event_detail"), false);
        // theme events
        MsgManager.AddListener(MsgHelper.Action("data", "action_svr_theme_event_list_update"), MsgHelper.Action("Event", "action_handle_event_update"), false);
        m_from_out = false;
        yield break;
    }

    /// <summary>
    /// Server pushes only re-render while the Event window is active; otherwise the update is
    /// dropped and the next open or refresh shows the new data.
    /// </summary>
    IEnumerator action_handle_event_update(Hashtable map)
    {
        if (!WindowManager.GetActive("Event"))
            yield break;

        RenderView(map);
    }
    public override IEnumerator action_open(Hashtable hash_param)
    {
        yield return StartCoroutine(base.action_open(hash_param));

        // Without building 63 the window shows error 10251 and broadcasts its own close, so
        // nothing is rendered.
        if (!BuildingModel.HasBuilding(63))
        {
            this.SetErrorWindow(DocmData.GetErrorDesc(10251));
            MsgManager.Broadcast(MsgHelper.Action("Event", "action_close"), null);
            yield break;
        }

        // Defaults are the list page, with repositioning and ad refresh on. Each is replaced by
        // the caller's value if present, then written back so the view always gets all three keys.
        // For example, opening with only page_state = EVENT_DETAIL_PAGE yields re_pos true and
        // refresh_adv true.
        EVENT_PAGE page_state = EVENT_PAGE.EVENT_LIST_PAGE;
        bool re_pos = true;
        bool refresh_adv = true;

        if (hash_param.ContainsKey("page_state"))
            page_state = (EVENT_PAGE)hash_param["page_state"];
        AddParam(hash_param, "page_state", page_state);

        if (hash_param.ContainsKey("re_pos"))
            re_pos = (bool)hash_param["re_pos"];
        AddParam(hash_param, "re_pos", re_pos);

        if (hash_param.ContainsKey("refresh_adv"))
            refresh_adv = (bool)hash_param["refresh_adv"];
        AddParam(hash_param, "refresh_adv", refresh_adv);

        // Copied as given. A missing key reads as null from a Hashtable, but the detail page
        // branch of action_load_event_page_data casts both values, so callers opening the detail
        // page must supply them.
        AddParam(hash_param, "tab_state", hash_param["tab_state"]);
        AddParam(hash_param, "event_type", hash_param["event_type"]);

        RenderView(hash_param);
    }
    #region self use

    /// <summary>
    /// Type of the event currently shown. It is set from the list button or from the open
    /// parameters and is reused by the tab, refresh and history handlers.
    /// </summary>
    int m_event_type;
    DragonTrialBaseInfo m_dragon_trial_base_info;
    List<EventBrief> m_event_list = new List<EventBrief>();
    // theme events
    ThemeEventDetail m_theme_detail = new ThemeEventDetail();   
    /// <summary>
    /// Theme detail snapshots taken at the last list load or refresh. action_theme_event_status
    /// forwards them without a new request.
    /// </summary>
    ThemeEventDetail m_alliance_theme_detail = new ThemeEventDetail();
    ThemeEventDetail m_kvk_theme_detail = new ThemeEventDetail();
    ThemeEventDetail m_skvk_theme_detail = new ThemeEventDetail();
    ThemeEventDetail m_ava_theme_detail = new ThemeEventDetail();
    ThemeEventDetail m_iron_throne_theme_detail = new ThemeEventDetail();
    // Event detail
    EventDetail m_event_detail = new EventDetail();
    /// <summary>
    /// True when the detail page was opened directly through the open parameters. The list back
    /// button then closes the window instead of returning to the list.
    /// </summary>
    bool m_from_out;
    /// <summary>
    /// Set while the history view or the rule view is shown. The list back button uses them to
    /// return to the tab in m_event_detail_page instead of leaving the detail page.
    /// </summary>
    bool m_open_history;
    bool m_open_rule;
    /// <summary>
    /// Last detail tab shown: 0 is detail, 1 is goal, 2 is rank.
    /// </summary>
    int m_event_detail_page;
    // history page detail
    List<HistoryDetail> m_histort_detail_list = new List<HistoryDetail>();

    public override IEnumerator action_close(Hashtable hash_param)
    {
        yield return StartCoroutine(base.action_close(hash_param));

        RenderView(hash_param);
    }

    /// <summary>
    /// Reads the three keys that action_open always writes. The navigation flags are reset before
    /// the request so each fresh load starts with no history or rule view open.
    /// </summary>
    public IEnumerator action_load_event_page_data(Hashtable hash_param)
    {
        EVENT_PAGE page_state = (EVENT_PAGE)hash_param["page_state"];
        bool re_pos = (bool)hash_param["re_pos"];
        bool refresh_adv = (bool)hash_param["refresh_adv"];
        m_from_out = false;
        m_open_history = false;
        m_open_rule = false;

        // Synchronous fetch of all event info. Any nonzero error code closes the window before
        // anything is cached.
        MdNetParam mdnp = EventModel.RequestAllEventInfo();
        yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));
        int err_code = NetProtocol.GetErrCode(mdnp, true);
        if (err_code != 0)
        {
            // close self
            MsgManager.Broadcast(MsgHelper.Action("Event", "action_close"), null);
            yield break;
        }

        switch (page_state)
        {
            case EVENT_PAGE.EVENT_LIST_PAGE:
                // List page: model snapshots are cached in the fields, so later theme buttons and
                // back navigation use the same data that was rendered.
                m_event_list = EventModel.GetEventBriefList();
                m_dragon_trial_base_info = DragonTrialModel.GetDragonTrialBaseInfo();
                // theme events
                m_theme_detail = ThemeEventModel.GetEventDetail();
                m_alliance_theme_detail = ThemeEventModel.GetAllianceEventDetail();
                m_kvk_theme_detail = ThemeEventModel.GetKvkEventDetail();
                m_skvk_theme_detail = ThemeEventModel.GetSKvkEventDetail();
                m_ava_theme_detail = ThemeEventModel.GetAvaEventDetail();
                m_iron_throne_theme_detail = ThemeEventModel.GetIronThoneEventDetail();
                AddParam(hash_param, "event_list", m_event_list);
                AddParam(hash_param, "dragon_trial_base_info", m_dragon_trial_base_info);
                //theme events
                AddParam(hash_param, "theme_detail", m_theme_detail);
                AddParam(hash_param, "alliance_theme_detail", m_alliance_theme_detail);
                AddParam(hash_param, "kvk_theme_detail", m_kvk_theme_detail);
                AddParam(hash_param, "skvk_theme_detail", m_skvk_theme_detail);
                AddParam(hash_param, "ava_theme_detail", m_ava_theme_detail);
                AddParam(hash_param, "iron_throne_theme_detail", m_iron_throne_theme_detail);
                AddParam(hash_param, "re_pos", re_pos);
                break;
            case EVENT_PAGE.EVENT_DETAIL_PAGE:
                // Detail page: the tab page is reset to 0 and m_from_out marks that the back
                // button should close the window.
                EVENT_TAB_STATUS eve_tab_status = (EVENT_TAB_STATUS)hash_param["tab_state"];
                m_event_type = (int)hash_param["event_type"];
                m_event_detail_page = 0;
                AddParam(hash_param, "tab_state", eve_tab_status);
                AddParam(hash_param, "event_type", m_event_type);
                
                m_from_out = true;
                break;
            // This page adds no page-specific parameters here.
            case EVENT_PAGE.ALLI_MEMBER_PAGE:
                break;
            default:
                Debuger.LogError("event page error!");
                break;
        }
        // Ad detail and the flags are added whatever the page state, including the logged default
        // case.
        AdvDetail adv_detail = AdvModel.GetAdvDetail();
        AddParam(hash_param, "refresh_adv", refresh_adv);
        AddParam(hash_param, "adv_detail", adv_detail);
        AddParam(hash_param, "page_state", page_state);

        RenderView(hash_param);
    }

    public IEnumerator action_back_btn(Hashtable hash_param)
    {
        MsgManager.Broadcast(MsgHelper.Action("Event", "action_close"), null);
        yield break;
    }

    public IEnumerator action_normal_event_status(Hashtable hash_param)
    {
        Transform tr_btn = (Transform)hash_param["button"];
        List<string> param_list = Util.GetParamList(tr_btn.parent.name);
        // TryParse writes 0 when the name does not parse, which selects the alliance case.
        int.TryParse(param_list[0], out m_event_type);

        switch (m_event_type)
        {
            case NORMAL_EVENT_TYPE_ALLI:
                // Not being in an alliance opens a two-button dialog whose left button calls
                // action_ok_join_alliance. Nothing is rendered, but m_event_type has already been
                // updated.
                if (AllianceModel.HasJoin())
                {
                    m_event_detail = EventModel.GetEventDetail(NORMAL_EVENT_TYPE_ALLI);
                    AddParam(hash_param, "event_detail", m_event_detail);
                }
                else
                {
                    Hashtable show_data = new Hashtable();
                    show_data.Add("status", 0);
                    show_data.Add("content", DocmData.GetErrorDesc(10157));
                    show_data.Add("button_num", 2);
                    show_data.Add("left_btn_lb", DocmData.GetLabel(27019));
                    show_data.Add("right_btn_lb", DocmData.GetLabel(17));
                    show_data.Add("left_callback", MsgHelper.Action("Event", "action_ok_join_alliance"));
                    MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), show_data);
                    yield break;
                }
                break;
            // Types 1 to 3 fetch their detail directly, with no membership check.
            case NORMAL_EVENT_TYPE_SOLO:
            case NORMAL_EVENT_TYPE_DRAGON:
            case NORMAL_EVENT_TYPE_ENEMY:
                m_event_detail = EventModel.GetEventDetail(m_event_type);
                AddParam(hash_param, "event_detail", m_event_detail);
                break;
            case INVALID_EVENT_TYPE:
                Debug.LogError("has no invalid event");
                yield break;
            // Any other code renders without an event_detail parameter; m_event_detail keeps its
            // previous value.
            default:
                break;
        }
        AddParam(hash_param, "event_type", m_event_type);
        RenderView(hash_param);
    }

    /// <summary>
    /// Theme type comes from the button parent's name, and the cached details are forwarded to
    /// other windows. 999 goes to ThemeEvent. 1000 and 1001 both go to AllianceThemeEvent, with
    /// 1001 flagged by is_kvk_event. 1002 and 1004 both go to SKVKThemeEvent, with 1004 marked
    /// through theme_event_type. Unknown codes do nothing, and the Event window is never
    /// re-rendered here.
    /// </summary>
    public IEnumerator action_theme_event_status(Hashtable hash_param)
    {
        int ori_type = 0;
        Transform tr_btn = (Transform)hash_param["button"];
        List<string> param_list = Util.GetParamList(tr_btn.parent.name);
        int.TryParse(param_list[0], out ori_type);

        switch (ori_type)
        {
            case 1000:
                // theme event common
                Hashtable param_common = new Hashtable();
                param_common.Add("theme_detail", m_alliance_theme_detail);
                MsgManager.Broadcast(MsgHelper.Action("AllianceThemeEvent", "action_open"), param_common);
                break;
            case 999:
                // theme event daily
                Hashtable param_daily = new Hashtable();
                param_daily.Add("theme_detail", m_theme_detail);
                MsgManager.Broadcast(MsgHelper.Action("ThemeEvent", "action_open"), param_daily);
                break;
            case 1001:
                // theme event kvk
                Hashtable param_kvk = new Hashtable();
                param_kvk.Add("is_kvk_event", true);
                param_kvk.Add("theme_detail", m_kvk_theme_detail);
                MsgManager.Broadcast(MsgHelper.Action("AllianceThemeEvent", "action_open"), param_kvk);
                break;
            case 1002:
                // theme event skvk
                Hashtable param_skvk = new Hashtable();
                param_skvk.Add("theme_detail", m_skvk_theme_detail);
                MsgManager.Broadcast(MsgHelper.Action("SKVKThemeEvent", "action_open"), param_skvk);
                break;
            case 1003:
                // theme event ava
                Hashtable param_ava = new Hashtable();
                param_ava.Add("theme_detail", m_ava_theme_detail);
                MsgManager.Broadcast(MsgHelper.Action("AVAThemeEvent", "action_open"), param_ava);
                break;
            case 1004:
                // theme event iron throne
                Hashtable btn_param = new Hashtable();
                btn_param.Add("theme_event_type", 1004);
                btn_param.Add("theme_detail", m_iron_throne_theme_detail);
                MsgManager.Broadcast(MsgHelper.Action("SKVKThemeEvent", "action_open"), btn_param);
                break;
            default:
                break;
        }
        yield break;
    }

    /// <summary>
    /// The Alliance window is opened first, then the Event window closes itself.
    /// </summary>
    public IEnumerator action_ok_join_alliance(Hashtable hash_param)
    {
        MsgManager.Broadcast(MsgHelper.Action("Alliance", "action_open"), null);
        MsgManager.Broadcast(MsgHelper.Action("Event", "action_close"), new Hashtable());
        yield break;
    }
    /// <summary>
    /// net_request defaults to true; passing false only re-reads the models' current data.
    /// </summary>
    public IEnumerator action_refresh_event_list(Hashtable hash_param)
    {
        bool net_request = true;
        if (hash_param.ContainsKey("refresh_dragon_trial"))
        {
            // An optional login "event info" request runs before the event request. If it fails,
            // the window closes.
            bool request_dragon_trial = (bool)hash_param["refresh_dragon_trial"];
            if(request_dragon_trial)
            {
                MdNetParam param = LoginModel.RequestLoginGet("event info", false);
                yield return StartCoroutine(NetProtocol.SyncRequest(param));
                int ret = NetProtocol.GetErrCode(param, true);
                if (ret != 0)
                {
                    MsgManager.Broadcast(MsgHelper.Action("Event", "action_close"), new Hashtable());
                    yield break;
                }
            }
        }

        if (hash_param.ContainsKey("net_request"))
        {
            net_request = (bool)hash_param["net_request"];
        }
        if (net_request)
        {
            MdNetParam mdnp = EventModel.RequestAllEventInfo();
            yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));
            int err_code = NetProtocol.GetErrCode(mdnp, true);
            // A failed event request stops without closing or rendering, so the list keeps its
            // previous data.
            if (err_code != 0)
            {
                yield break;
            }
        }
        m_event_list = EventModel.GetEventBriefList();
        m_dragon_trial_base_info = DragonTrialModel.GetDragonTrialBaseInfo();
        // theme events
        m_theme_detail = ThemeEventModel.GetEventDetail();
        m_alliance_theme_detail = ThemeEventModel.GetAllianceEventDetail();
        m_kvk_theme_detail = ThemeEventModel.GetKvkEventDetail();
        m_skvk_theme_detail = ThemeEventModel.GetSKvkEventDetail();
        m_ava_theme_detail = ThemeEventModel.GetAvaEventDetail();
        m_iron_throne_theme_detail = ThemeEventModel.GetIronThoneEventDetail();
        AddParam(hash_param, "event_list", m_event_list);
        AddParam(hash_param, "dragon_trial_base_info", m_dragon_trial_base_info);

        //theme events
        AddParam(hash_param, "theme_detail", m_theme_detail);
        AddParam(hash_param, "alliance_theme_detail", m_alliance_theme_detail);
        AddParam(hash_param, "kvk_theme_detail", m_kvk_theme_detail);
        AddParam(hash_param, "skvk_theme_detail", m_skvk_theme_detail);
        AddParam(hash_param, "ava_theme_detail", m_ava_theme_detail);
        AddParam(hash_param, "iron_throne_theme_detail", m_iron_throne_theme_detail);

        // re_pos false so a refreshed list keeps its scroll position.
        AddParam(hash_param, "re_pos", false);
        RenderView(hash_param);
    }

    public IEnumerator action__d__d_player_item(Hashtable hash_param)
    {
        Transform tr_btn = (Transform)hash_param["button"];
        // The button's own name carries two parameters: a history index and a result index.
        // ranking indexes the list from the last history request, and number indexes both m_result
        // and m_even_reward of that entry. For example, parameters "2","0" pick the third history
        // entry and its first result.
        List<string> tr_param = Util.GetParamList(tr_btn.name);

        int ranking = 0;
        int number = 0;
        int.TryParse(tr_param[0], out ranking);
        int.TryParse(tr_param[1], out number);

        HistoryDetail history = m_histort_detail_list[ranking];
        Hashtable ht = new Hashtable();
        // The reward page style depends only on whether the stored event type is the solo type; every
        // other type falls through to the alliance style.
        if (m_event_type == NORMAL_EVENT_TYPE_SOLO)
            ht.Add("page_status", EVENT_REWARD_PAGE_STATUS.SOLO_ONE);
        else
            ht.Add("page_status", EVENT_REWARD_PAGE_STATUS.ALLIANCE_ONE);
        // Shown 1-based, so result index 0 is sent as 1.
        ht.Add("number", number + 1);
        ht.Add("player_name", history.m_result[number].m_name);
        ht.Add("reward", history.m_even_reward[number]);
        MsgManager.Broadcast(MsgHelper.Action("EventReward", "action_open"), ht);

        RenderView(hash_param);
        yield break;
    }

    /// <summary>
    /// Called directly, from the purchase success listener, and from the detail back button. It
    /// re-fetches everything and re-reads only the detail for m_event_type.
    /// </summary>
    public IEnumerator action_refresh_event_detail(Hashtable hash_param)
    {
        MdNetParam mdnp = EventModel.RequestAllEventInfo();
        yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));
        int err_code = NetProtocol.GetErrCode(mdnp, true);
        if (err_code != 0)
        {
            // close self
            MsgManager.Broadcast(MsgHelper.Action("Event", "action_close"), null);
            yield break;
        }
        m_event_detail = EventModel.GetEventDetail(m_event_type);
        AddParam(hash_param, "event_detail", m_event_detail);
        AddParam(hash_param, "event_type", m_event_type);
        RenderView(hash_param);
    }

    public IEnumerator action_event_list_back_btn(Hashtable hash_param)
    {
        // While history or rules are shown, back returns to the remembered tab by broadcasting
        // that tab's handler, then clears both flags without rendering here. For example, history
        // opened from the rank tab (page 2) goes back through action_solo_rank_tab_btn.
        if (m_open_history || m_open_rule)
        {
            switch (m_event_detail_page)
            {
                case 0:
                    MsgManager.Broadcast(MsgHelper.Action("Event", "action_solo_detail_tab_btn"), null);
                    break;
                case 1:
                    MsgManager.Broadcast(MsgHelper.Action("Event", "action_solo_goal_tab_btn"), null);
                    break;
                case 2:
                    MsgManager.Broadcast(MsgHelper.Action("Event", "action_solo_rank_tab_btn"), null);
                    break;
                default:
                    break;
            }
            m_open_history = false;
            m_open_rule = false;
            yield break;
        }
        // Otherwise the view is rendered first. Detail opened from outside then closes the window;
        // detail opened from the list asks for a list refresh with a null parameter table.
        RenderView(hash_param);
        if (m_from_out)
        {
            MsgManager.Broadcast(MsgHelper.Action("Event", "action_close"), null);
        }
        else
        {
            MsgManager.Broadcast(MsgHelper.Action("Event", "action_refresh_event_list"), null);
        }
    }

    public IEnumerator action_solo_detail_tab_btn(Hashtable hash_param)
    {        
        // The three tab handlers differ only in the page index they store. Each re-reads the
        // detail from the model without a network request.
        m_event_detail = EventModel.GetEventDetail(m_event_type);
        m_event_detail_page = 0;
        AddParam(hash_param, "event_detail", m_event_detail);
        AddParam(hash_param, "event_type", m_event_type);
        RenderView(hash_param);
        yield break;
    }

    public IEnumerator action_solo_goal_tab_btn(Hashtable hash_param)
    {
        m_event_detail = EventModel.GetEventDetail(m_event_type);
        m_event_detail_page = 1;
        AddParam(hash_param, "event_detail", m_event_detail);
        AddParam(hash_param, "event_type", m_event_type);
        RenderView(hash_param);
        yield break;
    }

    public IEnumerator action_solo_rank_tab_btn(Hashtable hash_param)
    {
        m_event_detail = EventModel.GetEventDetail(m_event_type);
        m_event_detail_page = 2;

        AddParam(hash_param, "event_detail", m_event_detail);
        AddParam(hash_param, "event_type", m_event_type);
        RenderView(hash_param);
        yield break;
    }

    public IEnumerator action_solo_history_btn(Hashtable hash_param)
    {
        // History is fetched for the current event type. On failure nothing changes and
        // m_open_history stays false.
        MdNetParam mdnp = EventModel.RequestEventHistory(m_event_type);
        yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));
        int err_code = NetProtocol.GetErrCode(mdnp, true);
        if (err_code != 0)
        {
            yield break;
        }
        m_histort_detail_list = EventModel.GetHistoryDetail(m_event_type);
        AddParam(hash_param, "histort_detail_list", m_histort_detail_list);
        AddParam(hash_param, "re_pos", true);
        AddParam(hash_param, "event_type", m_event_type);
        // Marks history as open so the list back button returns to the last tab instead of
        // leaving.
        m_open_history = true;
        RenderView(hash_param);
    }

    /// <summary>
    /// The rule view needs no data; only the flag that the back button checks is set.
    /// </summary>
    public IEnumerator action_mile_stone_rule_btn(Hashtable hash_param)
    {
        m_open_rule = true;
        RenderView(hash_param);
        yield break;
    }
    public IEnumerator action_enter_btn(Hashtable hash_param)
    {
        // Opens the DragonTrial window on top without closing the Event window.
        MsgManager.Broadcast(MsgHelper.Action("DragonTrial", "action_open"), new Hashtable());
        yield break;
    }
    public IEnumerator action__d_member_list_item(Hashtable hash_param)
    {
        Transform tr_btn = (Transform)hash_param["button"];
        List<string> id_list = Util.GetParamList(tr_btn.name);

        int id = 0;
        // Player id comes from the first parameter of the button's own name; an unparsable value
        // sends 0.
        int.TryParse(id_list[0], out id);
        Hashtable ht = new Hashtable();
        ht.Add("player_id", id);
        MsgManager.Broadcast(MsgHelper.Action("PlayerInfo", "action_open"), ht);
        RenderView(hash_param);
        yield break;
    }

    /// <summary>
    /// Back from the detail does not navigate. It broadcasts action_refresh_event_detail, which
    /// re-fetches and re-renders the current event.
    /// </summary>
    public IEnumerator action_event_detail_back_btn(Hashtable hash_param)
    {
        MsgManager.Broadcast(MsgHelper.Action("Event", "action_refresh_event_detail"), null);

        yield break;
    }

    /// <summary>
    /// Shows a single-message error dialog, with status defaulting to 0. The caller still decides
    /// whether to close the window.
    /// </summary>
    void SetErrorWindow(string content, int status = 0)
    {
        Hashtable show_data = new Hashtable();
        show_data.Add("status", status);
        show_data.Add("content", content);
        MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), show_data);
    }
    #endregion

}
