/*
 * Runs a rally war window with a list page (page_state 0) and a detail page (page_state 1). The
 * list page has an attack tab and a defense tab, chosen by m_status, and the detail page shows one
 * rally held in m_rally_war. Button and data events arrive as named actions through MsgManager
 * broadcasts. Each handler reads model caches, often after a synchronous network request, adds its
 * data to hash_param with AddParam and calls RenderView. Detail data is requested with
 * RequestRallyDetail and only then read back with GetRallyWarDetail, so the request must finish
 * before the read. Join, speed-up, lock and cancel hand off to other windows and name
 * action_refresh_war_detail as the callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Its action_* coroutines are addressed by string names in broadcasts, both as "RallyWar" and
/// through m_cur_plugin, so renaming one must be matched in every string that targets it.
/// </summary>
public class RallyWarCtl : WindowBaseCtl
{
    /// <summary>
    /// Id of the last defense list item that resolved to a valid action. It starts as
    /// INVALID_ACTION_ID, and action_defense_list_item_update reads it again when an update is
    /// pushed.
    /// </summary>
    private long m_defense_action_id = ActionDetail.INVALID_ACTION_ID;
    /// <summary>
    /// Side being shown: 0 for the attack tab and 1 for the defense tab. It chooses attacker or
    /// defender slots, targets and reinforcement counts, and it is passed as the side in
    /// RallyWarModel requests.
    /// </summary>
    private int m_status;
    /// <summary>
    /// Page being shown: 0 is the list and 1 is the detail page. Push handlers check it so list
    /// updates and detail updates only touch their own page. Value 2 is accepted by action_open but
    /// loads nothing.
    /// </summary>
    private int page_state;
    /// <summary>
    /// Detail of the open rally. action_open case 1, action_refresh_war_detail and the refresh
    /// callback replace it. Most buttons read m_main_action from it, so they depend on a detail
    /// having been loaded.
    /// </summary>
    RallyWarDetail m_rally_war = new RallyWarDetail();
    /// <summary>
    /// Set from open_al when the window opens. When true, closing refreshes the alliance main page
    /// and leaving for the world map also closes the Alliance window.
    /// </summary>
    bool m_open_al;
    /// <summary>
    /// Set from open_main on the detail branch of action_open. When true, the back button closes
    /// the whole window instead of going back to the list page.
    /// </summary>
    bool m_open_main;
    /// <summary>
    /// Rallies of the current tab. It is reassigned from RallyWarModel each time a tab or the list
    /// page is built, and action_target_desc_btn indexes into it by row.
    /// </summary>
    List<ActionDetail> m_rally_war_list = new List<ActionDetail>();
    List<RallyHistory> m_rally_history_list = new List<RallyHistory>();
    /// <summary>
    /// One flag per troop slot of the shown side, plus one extra entry. It is null until a detail
    /// is loaded, and the show and hide buttons index into it.
    /// </summary>
    List<bool> m_is_display_troop_drop_down;

    public RallyWarCtl()
    {
    }

    /// <summary>
    /// Registers the data events that drive pushed refreshes. The info update goes to
    /// action_refresh_detail_page, and the refresh update goes to
    /// action_push_to_get_rally_war_info.
    /// </summary>
    public static void Init()
    {
        MsgManager.AddListener("data:action_svr_rally_war_info_update", MsgHelper.Action("RallyWar", "action_refresh_detail_page"), false);
        MsgManager.AddListener("data:action_svr_rally_war_info_refresh_update", MsgHelper.Action("RallyWar", "action_push_to_get_rally_war_info"), false);
        // Each of the two index or list update events fans out to two handlers: one for the open
        // defense item and one for the defense tab list. Each handler checks page_state itself
        // before doing anything.
        MsgManager.AddListener("data:action_svr_al_p_action_index_update", MsgHelper.Action("RallyWar", "action_defense_list_item_update"), false);
        MsgManager.AddListener("data:action_svr_al_p_action_index_update", MsgHelper.Action("RallyWar", "action_rallywar_list_item_update"), false);
        MsgManager.AddListener("data:action_svr_p_action_list_update", MsgHelper.Action("RallyWar", "action_defense_list_item_update"), false);
        MsgManager.AddListener("data:action_svr_p_action_list_update", MsgHelper.Action("RallyWar", "action_rallywar_list_item_update"), false);
    }

    IEnumerator action_init(Hashtable hash_param)
    {
        yield return StartCoroutine(base.action_init(hash_param));
    }

    public override IEnumerator action_open(Hashtable hash_param)
    {
        yield return StartCoroutine(base.action_open(hash_param));
        // A missing page_state means the list page. The cast is an unboxing cast, so the value
        // must be a boxed int; a boxed long would throw InvalidCastException.
        if (hash_param.Contains("page_state"))
        {
            this.page_state = (int) hash_param["page_state"];
        }
        else
        {
            this.page_state = 0;
        }
        // Both flags are reset on every open so a previous opening cannot leak into this one.
        // open_main is read only on the detail branch.
        this.m_open_al = false;
        this.m_open_main = false;
        if(hash_param.ContainsKey("open_al"))
        {
            this.m_open_al = (bool)hash_param["open_al"];
        }
        switch (this.page_state)
        {
            case 0:
            {
                if (hash_param.ContainsKey("status"))
                {
                    this.m_status = (int) hash_param["status"];
                }
                
                // re_pos defaults to true on a fresh open. The reopen calls made from this class
                // pass false.
                bool re_pos = true;
                if (hash_param.ContainsKey("re_pos"))
                {
                    re_pos = (bool)hash_param["re_pos"];
                }
                List<ActionDetail> m_rally_war_attck_list = RallyWarModel.GetRallyWarAttack();
                List<ActionDetail> m_rally_war_defend_list = RallyWarModel.GetRallyWarDefend();
                // The tab is chosen from the counts. The defense tab is used only when there is no
                // attack rally but at least one defense rally; otherwise the attack tab is used,
                // even when both lists are empty. Example: 0 attack and 2 defense rallies give
                // m_status 1, while 3 attack and 5 defense give 0.
                if (m_rally_war_attck_list.Count == 0 && m_rally_war_defend_list.Count > 0)
                {
                    m_status = 1;
                    m_rally_war_list = m_rally_war_defend_list;
                }
                else
                {
                    m_status = 0;
                    m_rally_war_list = m_rally_war_attck_list;
                } 
                // Both counts are passed to the view, not only the count of the chosen tab,
                // together with the chosen list and side.
                AddParam(hash_param, "attack_war_num", m_rally_war_attck_list.Count);
                AddParam(hash_param, "defend_war_num", m_rally_war_defend_list.Count);
                AddParam(hash_param, "m_rally_war_list", m_rally_war_list);
                AddParam(hash_param, "status", m_status);
                AddParam(hash_param, "re_pos", re_pos);
                break;

            }
            case 1:
            {
                // The detail branch requires main_action_id as a boxed long. A missing key gives
                // null, and the unboxing cast then throws.
                long main_action = (long) hash_param["main_action_id"];
                if (hash_param.ContainsKey("open_main"))
                {
                    this.m_open_main = (bool)hash_param["open_main"];
                }        
                // The side comes from the model for this rally, so it can differ from the tab that
                // was last shown.
                m_status = RallyWarModel.GetRallyStatus(main_action);
                MdNetParam param = RallyWarModel.RequestRallyDetail(main_action, m_status);
                // The response is awaited before GetRallyWarDetail reads the model. Any non-zero
                // error code closes the window instead of rendering.
                yield return StartCoroutine(NetProtocol.SyncRequest(param));
                int err_code = NetProtocol.GetErrCode(param, true);
                if (err_code != 0)
                {
                    MsgManager.Broadcast(MsgHelper.Action("RallyWar", "action_close"), null);
                    yield break;
                }
            
                m_rally_war = RallyWarModel.GetRallyWarDetail(main_action);

                // Flags are rebuilt for the loaded rally: one per slot of the side in m_status,
                // plus one. Example: an attacker slot list of 3 gives 4 false flags, indices 0 to
                // 3.
                m_is_display_troop_drop_down = new List<bool>();
                int slot_cout = 0;
                if (m_status == 0)
                {
                    ActionParamMarch param_1 = (ActionParamMarch)m_rally_war.m_main_action.m_param;
                    slot_cout = param_1.m_attacker.m_slot_list.Count;
                }
                else
                {
                    ActionParamMarch param_3 = (ActionParamMarch)m_rally_war.m_main_action.m_param;
                    slot_cout = param_3.m_defender.m_slot_list.Count; 
                }
                slot_cout++;
                for(int i = 0; i < slot_cout; ++i)
                {
                    m_is_display_troop_drop_down.Add(false);
                }
                AddParam(hash_param, "display_troop_drop_down", m_is_display_troop_drop_down);
                AddParam(hash_param, "main_action", main_action);
                AddParam(hash_param, "m_rally_war", m_rally_war);
                AddParam(hash_param, "status", m_status);
                break;
            }
            // Page state 2 renders with only open_al and page_state added below.
            case 2:
            {
                break;
            }

        }
        // These two keys are added after the switch so every page state passes them, including
        // branches that added nothing else.
        AddParam(hash_param, "open_al", m_open_al);
        AddParam(hash_param, "page_state", page_state);
        RenderView(hash_param);
    }

    /// <summary>
    /// The base close runs first. The alliance refresh is sent only when this window was opened
    /// with open_al, and it passes re_pos false.
    /// </summary>
    public override IEnumerator action_close(Hashtable hash_param)
    {
        yield return StartCoroutine(base.action_close(hash_param));
        if (m_open_al)
        {
            Hashtable hash = new Hashtable();
            hash.Add("re_pos", false);
            MsgManager.Broadcast(MsgHelper.Action("Alliance", "action_refresh_alliance_main_page"), hash);
        }
        RenderView(hash_param);
    }

    /// <summary>
    /// When opened with open_main, back closes the whole window. Otherwise it rebuilds the list for
    /// the tab kept in m_status and switches page_state to 0 with re_pos false.
    /// </summary>
    public IEnumerator action_back_btn(Hashtable hash_param)
    {
        if (m_open_main)
        {
            MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), null);
        }
        else
        {
            if(m_status == 0)
            {
                // Lists and counts are read again from the model rather than reused, so changes
                // made while the detail page was open are shown.
                m_rally_war_list = RallyWarModel.GetRallyWarAttack();
                AddParam(hash_param, "attack_war_num", m_rally_war_list.Count);
                AddParam(hash_param, "defend_war_num", RallyWarModel.GetRallyWarDefend().Count);
            }
            else
            {
                m_rally_war_list = RallyWarModel.GetRallyWarDefend();
                AddParam(hash_param, "attack_war_num", RallyWarModel.GetRallyWarAttack().Count);
                AddParam(hash_param, "defend_war_num", m_rally_war_list.Count);
            }   
            AddParam(hash_param, "m_rally_war_list", m_rally_war_list);
            AddParam(hash_param, "status", m_status);
            AddParam(hash_param, "re_pos", false);
            page_state = 0;
            RenderView(hash_param);
        }
        yield break;
    }

    /// <summary>
    /// Reacts to index or list pushes only on the list page with the defense tab shown, by
    /// re-running action_defense_tab_btn with re_pos false; the attack tab is not refreshed here.
    /// Hashtable.Add throws if hash_param already holds re_pos, so the pushed table must not carry
    /// that key.
    /// </summary>
    public IEnumerator action_rallywar_list_item_update(Hashtable hash_param)
    {
        if(page_state == 0)
        {
            if(m_status == 1)
            {
            hash_param.Add("re_pos", false);
            MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin,  "action_defense_tab_btn"), hash_param);
            }
        }
        yield break;
    }

    public IEnumerator action_close_btn(Hashtable hash_param)
    {
        MsgManager.Broadcast(MsgHelper.Action("RallyWar", "action_close"), null);
        yield break;
    }

    /// <summary>
    /// Switching to the attack tab always sets re_pos to true and leaves page_state unchanged.
    /// </summary>
    public IEnumerator action_attack_tab_btn(Hashtable hash_param)
    {
        m_status = 0;
        bool re_pos = true;
        m_rally_war_list = RallyWarModel.GetRallyWarAttack();
        AddParam(hash_param, "attack_war_num", m_rally_war_list.Count);
        AddParam(hash_param, "defend_war_num", RallyWarModel.GetRallyWarDefend().Count);
        AddParam(hash_param, "m_rally_war_list", m_rally_war_list);
        AddParam(hash_param, "re_pos", re_pos);
        RenderView(hash_param);
        yield break;
    }

    /// <summary>
    /// re_pos defaults to true for a click. action_rallywar_list_item_update passes false so a push
    /// refreshes the list without repositioning.
    /// </summary>
    public IEnumerator action_defense_tab_btn(Hashtable hash_param)
    {
        m_status = 1;
        bool re_pos = true;
        if (hash_param.ContainsKey("re_pos"))
        {
            re_pos = (bool)hash_param["re_pos"];
        }
        m_rally_war_list = RallyWarModel.GetRallyWarDefend();
        AddParam(hash_param, "attack_war_num", RallyWarModel.GetRallyWarAttack().Count);
        AddParam(hash_param, "defend_war_num", m_rally_war_list.Count);
        AddParam(hash_param, "m_rally_war_list", m_rally_war_list);
        AddParam(hash_param, "re_pos", re_pos);
        RenderView(hash_param);
       
        yield break;
    }

    /// <summary>
    /// The button name is split by Util.GetParamList and must give at least two parts; the second
    /// part is read as the rally id. If it does not parse, TryParse leaves 0, and
    /// action_refresh_war_detail then stops at its id check without sending a request.
    /// </summary>
    public IEnumerator action__d__d_attack_list_item(Hashtable hash_param)
    {
        Transform btn_tran = (Transform)hash_param["button"];
        List<string> param = Util.GetParamList(btn_tran.name);
        long main_action_id = 0;
        long.TryParse(param[1], out main_action_id);

        Hashtable hash_table = new Hashtable();
        hash_table.Add("main_action_id", main_action_id);
        MsgManager.Broadcast(MsgHelper.Action("RallyWar", "action_refresh_war_detail"), hash_table);

        yield break;
    }

    /// <summary>
    /// The row index comes from the first name part of the button's grandparent and indexes
    /// m_rally_war_list. A parse failure gives row 0, and an index past the list end throws.
    /// </summary>
    public IEnumerator action_target_desc_btn(Hashtable hash_param)
    {
        Transform btn_tran = (Transform)hash_param["button"];
        Transform list_tran = btn_tran.parent.parent;
        List<string> param = Util.GetParamList(list_tran.name);
        int index = 0;
        int.TryParse(param[0], out index);
        Coord coord = m_rally_war_list[index].m_target_crood;
        yield break;
    }

    /// <summary>
    /// For a defense item, alliance passivity actions are fetched from the server first and then
    /// read from ActionModel. Other actions come from RallyWarModel with side 1. A network error
    /// ends the handler without any message.
    /// </summary>
    public IEnumerator action__d__d_defense_list_item(Hashtable hash_param)
    {
        Transform btn_tran = (Transform)hash_param["button"];
        List<string> param = Util.GetParamList(btn_tran.name);
        long main_action_id = 0;
        long.TryParse(param[1], out main_action_id);

        ActionDetail action = new ActionDetail();
        if (ActionModel.IsAlliancePassivityAction(main_action_id))
        {
            MdNetParam hpMdnp = ActionModel.RequestActionInfo(main_action_id);
            yield return StartCoroutine(NetProtocol.SyncRequest(hpMdnp));
            int err_code = NetProtocol.GetErrCode(hpMdnp, true);
            if (err_code != 0)
            {
                yield break;
            }
            action = ActionModel.GetAlliancePassivityActionDetail(main_action_id);
        }
        else
        {
            action = RallyWarModel.GetRallyMainAction(main_action_id, 1);
        }
        // If the action is gone, the list page is reopened on the current tab with re_pos false,
        // and m_defense_action_id keeps its old value.
        if (action.m_action_id == ActionDetail.INVALID_ACTION_ID)
        {
            Hashtable hash_table = new Hashtable();
            hash_table.Add("page_state", 0);
            hash_table.Add("status", m_status);
            hash_table.Add("re_pos", false);
            MsgManager.Broadcast(MsgHelper.Action("RallyWar", "action_open"), hash_table);
            yield break;
        }
        Hashtable map = new Hashtable();
        // Target wild types are routed by number. Types 20, 22 and 111 open ManorOccupy with
        // encamp_type THRONE for 20, SUPER_THRONE for 22 and none for 111. Types 23, 26, 24 and 25
        // map to FORTRESS, BUFF_BUILDING, CAPITAL and IRON_THRONE. Every cast assumes m_param is
        // an ActionParamMarch, otherwise it throws InvalidCastException.
        if (((ActionParamMarch) action.m_param).m_target_wild_type == 20 || ((ActionParamMarch) action.m_param).m_target_wild_type == 22 || ((ActionParamMarch)action.m_param).m_target_wild_type == 111)
        {
            map.Add("svr_id", action.m_target_sid);
            map.Add("tile_id", CityModel.CoordToId(action.m_target_crood));
            map.Add("open_rally", true);
            if(((ActionParamMarch) action.m_param).m_target_wild_type == 20)
            {
                map.Add("encamp_type", ENCAMP_TYPE.THRONE);
            }
            else if(((ActionParamMarch) action.m_param).m_target_wild_type == 22)
            {
                map.Add("encamp_type", ENCAMP_TYPE.SUPER_THRONE);
            }
            MsgManager.Broadcast(MsgHelper.Action("ManorOccupy", "action_open"), map);
        }
        else if (((ActionParamMarch) action.m_param).m_target_wild_type == 23)
        {
            // For types 23 and 26, the march's secondary target type is passed on as building_id.
            long building_id = ((ActionParamMarch) action.m_param).m_target_sec_type;
            map.Add("svr_id", action.m_target_sid);
            map.Add("tile_id", CityModel.CoordToId(action.m_target_crood));
            map.Add("open_rally", true);
            map.Add("encamp_type", ENCAMP_TYPE.FORTRESS);
            map.Add("building_id", building_id);
            MsgManager.Broadcast(MsgHelper.Action("ManorOccupy", "action_open"), map);
        }
        else if (((ActionParamMarch)action.m_param).m_target_wild_type == 26)
        {
            long building_id3 = ((ActionParamMarch)action.m_param).m_target_sec_type;
            map.Add("building_id", building_id3);
            map.Add("svr_id", action.m_target_sid);
            map.Add("tile_id", CityModel.CoordToId(action.m_target_crood));
            map.Add("open_rally", true);
            map.Add("encamp_type", ENCAMP_TYPE.BUFF_BUILDING);
            MsgManager.Broadcast(MsgHelper.Action("ManorOccupy", "action_open"), map);
        }
        else if (((ActionParamMarch)action.m_param).m_target_wild_type == 24)
        {
            map.Add("svr_id", action.m_target_sid);
            map.Add("tile_id", CityModel.CoordToId(action.m_target_crood));
            map.Add("open_rally", true);
            map.Add("encamp_type", ENCAMP_TYPE.CAPITAL);
            MsgManager.Broadcast(MsgHelper.Action("ManorOccupy", "action_open"), map);
        }
        else if (((ActionParamMarch)action.m_param).m_target_wild_type == 25)
        {
            map.Add("svr_id", action.m_target_sid);
            map.Add("tile_id", CityModel.CoordToId(action.m_target_crood));
            map.Add("open_rally", true);
            map.Add("encamp_type", ENCAMP_TYPE.IRON_THRONE);
            MsgManager.Broadcast(MsgHelper.Action("ManorOccupy", "action_open"), map);
        }
        else
        {
            // Any other target type opens this window's own detail page through
            // action_refresh_war_detail.
            map.Add("main_action_id", main_action_id);
            MsgManager.Broadcast(MsgHelper.Action("RallyWar", "action_refresh_war_detail"), map);
            RenderView(hash_param);
        }
        // Stored only once a valid action was found, whichever window it led to, so later pushes
        // refer to this item.
        m_defense_action_id = main_action_id;
        yield break;
    }

    /// <summary>
    /// Push handler for the open defense item. It acts only on the detail page and only when the
    /// stored id is an alliance passivity action, re-fetching and routing like the click handler.
    /// Here the 20/22/111 branch sends no encamp_type, and types 24 and 25 go to the detail
    /// refresh.
    /// </summary>
    public IEnumerator action_defense_list_item_update(Hashtable hash_param)
    {
        if (this.page_state == 1)
        {
            ActionDetail action = new ActionDetail();
            if (ActionModel.IsAlliancePassivityAction(m_defense_action_id))
            {
                MdNetParam hpMdnp = ActionModel.RequestActionInfo(m_defense_action_id);
                yield return StartCoroutine(NetProtocol.SyncRequest(hpMdnp));
                int err_code = NetProtocol.GetErrCode(hpMdnp, true);
                if (err_code != 0)
                {
                    yield break;
                }
                action = ActionModel.GetAlliancePassivityActionDetail(m_defense_action_id);
                // The invalid-id check sits inside the passivity branch, so only a fetched action
                // can send the view back to the list page.
                if (action.m_action_id == ActionDetail.INVALID_ACTION_ID)
                {
                    Hashtable hash_table = new Hashtable();
                    hash_table.Add("page_state", 0);
                    hash_table.Add("status", m_status);
                    hash_table.Add("re_pos", false);
                    MsgManager.Broadcast(MsgHelper.Action("RallyWar", "action_open"), hash_table);
                    yield break;
                }
                Hashtable map = new Hashtable();
                if (((ActionParamMarch) action.m_param).m_target_wild_type == 20 || ((ActionParamMarch) action.m_param).m_target_wild_type == 22 || ((ActionParamMarch)action.m_param).m_target_wild_type == 111)
                {
                    map.Add("svr_id", action.m_target_sid);
                    map.Add("tile_id", CityModel.CoordToId(action.m_target_crood));
                    map.Add("open_rally", true);
                    MsgManager.Broadcast(MsgHelper.Action("ManorOccupy", "action_open"), map);
                }
                else if (((ActionParamMarch) action.m_param).m_target_wild_type == 23)
                {
                    long building_id = ((ActionParamMarch) action.m_param).m_target_sec_type;
                    map.Add("building_id", building_id);
                    map.Add("svr_id", action.m_target_sid);
                    map.Add("tile_id", CityModel.CoordToId(action.m_target_crood));
                    map.Add("open_rally", true);
                    map.Add("encamp_type", ENCAMP_TYPE.FORTRESS);
                    MsgManager.Broadcast(MsgHelper.Action("ManorOccupy", "action_open"), map);
                }
                else if (((ActionParamMarch)action.m_param).m_target_wild_type == 26)
                {
                    long building_id2 = ((ActionParamMarch)action.m_param).m_target_sec_type;
                    map.Add("building_id", building_id2);
                    map.Add("svr_id", action.m_target_sid);
                    map.Add("tile_id", CityModel.CoordToId(action.m_target_crood));
                    map.Add("open_rally", true);
                    map.Add("encamp_type", ENCAMP_TYPE.BUFF_BUILDING);
                    MsgManager.Broadcast(MsgHelper.Action("ManorOccupy", "action_open"), map);
                }
                else
                {
                    map.Add("main_action_id", m_defense_action_id);
                    MsgManager.Broadcast(MsgHelper.Action("RallyWar", "action_refresh_war_detail"), map);
                    RenderView(hash_param);
                } 
            }
        
        }
        yield break;
    }

    public IEnumerator action_explain_btn(Hashtable hash_param)
    {
        Hashtable hash_table = new Hashtable();
        hash_table.Add("src_type", HelpInfoSrcType.RallyWar);        
        MsgManager.Broadcast(MsgHelper.Action("HelpInfo", "action_open"), hash_table);

        yield break;
    }

    /// <summary>
    /// Rally history is requested first, then one frame is awaited before GetRallyHistoryList is
    /// read and rendered. On an error nothing is rendered. page_state is not changed.
    /// </summary>
    public IEnumerator action_history_btn(Hashtable hash_param)
    {
        MdNetParam mdnp = RallyWarModel.RequestRallyHistory();
        yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));
        int err_code = NetProtocol.GetErrCode(mdnp, true);
        if (err_code != 0)
        {
            yield break;
        }
        yield return new WaitForEndOfFrame();
        m_rally_history_list = RallyWarModel.GetRallyHistoryList();   
        AddParam(hash_param, "m_rally_history_list", m_rally_history_list);
        RenderView(hash_param);
        yield break;
    }

    /// <summary>
    /// Closes this window, and the Alliance window when it was opened from there, before the map
    /// switches to the given server and coordinate.
    /// </summary>
    void SwitchToWorldMap(Coord coord, int server_id)
    {
        MsgManager.Broadcast(MsgHelper.Action("RallyWar", "action_close"), null);
        if (m_open_al)
        {
            MsgManager.Broadcast(MsgHelper.Action("Alliance", "action_close"), null);
        }
        MdUtil.SwitchToWorldMap(server_id, coord.m_x, coord.m_y, true, false);
    }

    /// <summary>
    /// The coordinate text is parsed into a coordinate and a server id by
    /// Util.StringToKindomCoords. The Alliance window is closed here and m_open_al is cleared
    /// first, so SwitchToWorldMap does not broadcast that close a second time.
    /// </summary>
    public IEnumerator action_city_crood_desc(Hashtable hash_param)
    {
        string city_crood_desc = (string)hash_param["city_crood_desc"];
        Coord coord = new Coord();        
        int server_id = 0;
        coord = Util.StringToKindomCoords(city_crood_desc, ref server_id);
        if (m_open_al)
        {
            MsgManager.Broadcast(MsgHelper.Action("Alliance", "action_close"), null);
        }
        m_open_al = false;

        SwitchToWorldMap(coord, server_id);
        yield break;
    }

    /// <summary>
    /// On the attack side (m_status 0), action status 0 or 2 opens TroopPop for the main action
    /// when it has march params, and otherwise jumps to its source. Status 1 jumps to its target,
    /// and any other status jumps to the source. The defense side always jumps to the target. Every
    /// jump uses m_svr_id as the server.
    /// </summary>
    public IEnumerator action_go_btn(Hashtable hash_param)
    {
        if (this.m_status == 0)
        {
			if (this.m_rally_war.m_main_action.m_action_status == 0)
			{
				if (this.m_rally_war.m_main_action.m_param != null)
				{
                    Hashtable table = new Hashtable();
                    table.Add("action", this.m_rally_war.m_main_action);
					MsgManager.Broadcast(MsgHelper.Action("TroopPop", "action_open"), table);
				}
				else
				{
					SwitchToWorldMap(this.m_rally_war.m_main_action.m_source_crood, this.m_rally_war.m_main_action.m_svr_id);
				}
			}
			else if (this.m_rally_war.m_main_action.m_action_status == 1)
			{
				SwitchToWorldMap(this.m_rally_war.m_main_action.m_target_crood, this.m_rally_war.m_main_action.m_svr_id);
			}
			else if (this.m_rally_war.m_main_action.m_action_status == 2)
			{
				if (this.m_rally_war.m_main_action.m_param != null)
				{
                    Hashtable table2 = new Hashtable();
                    table2.Add("action", this.m_rally_war.m_main_action);
                    MsgManager.Broadcast(MsgHelper.Action("TroopPop", "action_open"), table2);
				}
				else
				{
					SwitchToWorldMap(this.m_rally_war.m_main_action.m_source_crood, this.m_rally_war.m_main_action.m_svr_id);
				}
			}
			else
			{
				SwitchToWorldMap(this.m_rally_war.m_main_action.m_source_crood, this.m_rally_war.m_main_action.m_svr_id);
			}          
        }
        else
        {
            SwitchToWorldMap(m_rally_war.m_main_action.m_target_crood, m_rally_war.m_main_action.m_svr_id);
        }
        yield break;
    }

    /// <summary>
    /// Walks up from the button to the nearest ancestor whose name contains assist_list_item. If no
    /// ancestor matches, the walk reaches a null parent and throws NullReferenceException.
    /// </summary>
    public IEnumerator action_speedup_btn(Hashtable hash_param)
    {
        Transform btn_tran = (Transform)hash_param["button"];
        while(!btn_tran.name.Contains("assist_list_item"))
        {
            btn_tran = btn_tran.parent;
        }
        // On a parse failure, TryParse writes 0 into PId and replaces the -1 start value.
        long PId = -1L;
        List<string> param = Util.GetParamList(btn_tran.name);       
        long.TryParse(param[1], out PId);
        if (PId == ActionDetail.INVALID_ACTION_ID)
        {
            Debug.LogError("Invalid action id");
            yield break;
        }

        // SpeedUp receives the clicked item's action id, action_type 25, the main rally id and the
        // side from m_status.
        Hashtable hash_table = new Hashtable();
        hash_table.Add("action_id", PId);
        hash_table.Add("action_type", 25);
        hash_table.Add("rally_war_action", this.m_rally_war.m_main_action.m_action_id);
        hash_table.Add("rally_war_side", m_status);
        Hashtable refresh_hash_table = new Hashtable();
        refresh_hash_table.Add("re_pos", false);
        MsgManager.Broadcast(MsgHelper.Action("SpeedUp", "action_open"), hash_table);
    }

    /// <summary>
    /// Opens RallyLock for this side and rally. m_call_back names action_refresh_war_detail, and
    /// m_hash holds the main_action_id and re_pos keys that handler reads.
    /// </summary>
    public IEnumerator action_lock_btn(Hashtable hash_param)
    {
        Hashtable hash_table = new Hashtable();
        hash_table.Add("side", m_status);
        hash_table.Add("main_action", this.m_rally_war.m_main_action.m_action_id);
        hash_table.Add("m_call_back", MsgHelper.Action("RallyWar", "action_refresh_war_detail"));
        Hashtable hash = new Hashtable();
        hash.Add("main_action_id", this.m_rally_war.m_main_action.m_action_id);
        hash.Add("re_pos", false);
        hash_table.Add("m_hash", hash);
        MsgManager.Broadcast(MsgHelper.Action("RallyLock", "action_open"), hash_table);
        yield break;
    }

    /// <summary>
    /// Join runs its checks in order, and each failure stops with its own error text. The checks
    /// are: a building of function 6 above level 0, no private slot already held in this rally on
    /// this side, a building of function 4, the server and distance limits, and then the tomb
    /// check.
    /// </summary>
    public IEnumerator action_join_btn(Hashtable hash_param)
    {
        int rally_center_lvl = BuildingModel.GetMaxLevelByFunction(6);
        if (rally_center_lvl <= 0)
        {
            string tip = DocmData.GetErrorDesc(10230);
            SetErrorWindow(tip);
            yield break;
        }
        bool has_private = RallyWarModel.HasPrivateSlot(m_rally_war.m_main_action.m_action_id, m_status);
        if (has_private)
        {
            SetErrorWindow(DocmData.GetErrorDesc(10153));
            yield break;
        }
        bool hospitalLvl = BuildingModel.GetMaxLevelByFunction(4) > 0;
        if (!hospitalLvl)
        {
            string tip = DocmData.GetErrorDesc(10192);
            SetErrorWindow(tip);
            yield break;
        }

        // The range is basic factor 81 scaled by the reinforce-distance buff, counted in units of
        // 1/10000. Example: 100 with a buff of 2500 gives RoundToInt(100 × 1.25) = 125. The
        // distance is rounded up, so 12.1 counts as 13.
        int rallyMax = GameData.GetBasicFactor(81);
        int buffValue = BuffModel.GetTotalBuff((int)BuffModel.BuffType.REINFORCE_DISTANCE_ADD, true);
        rallyMax = Mathf.RoundToInt(rallyMax * (1f + buffValue / 10000f));
        int distance = Mathf.CeilToInt(MarchSelectModel.GetDistance(CityModel.IdToCoord(UserData.GetCityId()), m_rally_war.m_main_action.m_source_crood));
        bool isSelfAlliance = AllianceModel.IsSelfAlliance(m_rally_war.m_main_action.m_source_alliance_id);
        // A rally of the player's own alliance must start on the player's server, and a rally of
        // another alliance must target it. The rounded distance from the player's city to the
        // rally source must not exceed the range.
        if ((isSelfAlliance && m_rally_war.m_main_action.m_source_sid != UserData.GetServerId()) ||
            (!isSelfAlliance && m_rally_war.m_main_action.m_target_sid != UserData.GetServerId()) ||
            (distance > rallyMax))
        {
            string errtext = DocmData.GetErrorDesc(10185);
            SetErrorWindow(errtext);
            yield break;
        }

        // The check can open a prompt that continues through action_continue_tomb_reinforce_rally,
        // which builds the march itself. Join stops here in that case.
        if (!CheckReinforceRallyTombCanGetCore())
        {
            yield break;
        }

        // The rally's march params supply the target wild type and both sides' reinforcement
        // counts.
        ActionParamMarch action = (ActionParamMarch)this.m_rally_war.m_main_action.m_param;
        Hashtable hash_table = new Hashtable();
        MarchSelectParam march_param = new MarchSelectParam(false);
        march_param.m_troop_list = new List<TroopSize>();
        march_param.m_march_type =(int)MarchType.REINFORCE;
        march_param.m_rally_action_id = m_rally_war.m_main_action.m_action_id;
        march_param.m_side = m_status;
        // The attack side marches to the rally's source coordinate as a CASTLE. The defense side
        // marches to the rally target with its wild type.
        if (m_status == 0)
        {
            march_param.m_target_coord = m_rally_war.m_main_action.m_source_crood;
            march_param.m_target_wild_type = (int)MAP_CELL_TYPE.CASTLE;
        }
        else
        {
            march_param.m_target_coord = m_rally_war.m_main_action.m_target_crood;
            march_param.m_target_wild_type = action.m_target_wild_type;
        }
        // The server wild type is derived from the chosen normal type, so the attack side sends
        // the CASTLE mapping. final_target_svr_type always follows the rally target, whatever the
        // side.
        int m_target_svr_type = MapModel.GetSvrWildTypeFromWildNormalType(march_param.m_target_wild_type);
        march_param.m_target_svr_type = (int)m_target_svr_type;
        int finalCellType = (int)MapModel.GetSvrWildTypeFromWildNormalType(action.m_target_wild_type);
        hash_table.Add("final_target_svr_type", finalCellType);
        hash_table.Add("m_march_param", march_param);
        hash_table.Add("type", (int)MarchType.REINFORCE);
        // The attack-side reinforcement count adds the action's m_total_num to the attacker's
        // reinforce count, while the defense side uses the defender count alone. rallywar_status
        // is sent only for the attack side.
        if (m_status == 1)
        {
            hash_table.Add("rally_attack_reinforce_limit", action.m_defender.m_reinforce_troop_limit);
            hash_table.Add("rally_attack_reinforce_num", action.m_defender.m_reinforce_troop_num);
        }
        else
        {
            hash_table.Add("rallywar_status", true);
            hash_table.Add("rally_attack_reinforce_limit", action.m_attacker.m_reinforce_troop_limit);
            hash_table.Add("rally_attack_reinforce_num", action.m_attacker.m_reinforce_troop_num + action.m_total_num);
        }
        // MarchSelect receives action_refresh_war_detail as its callback, together with the rally
        // id and re_pos false that the handler reads.
        hash_table.Add("m_call_back", MsgHelper.Action("RallyWar", "action_refresh_war_detail"));
        Hashtable hash = new Hashtable();
        hash.Add("main_action_id", m_rally_war.m_main_action.m_action_id);
        hash.Add("re_pos", false);
        hash_table.Add("m_hash", hash);
        MsgManager.Broadcast(MsgHelper.Action("MarchSelect", "action_open"), hash_table);
    }

    /// <summary>
    /// Show button: the row index is the first name part of the assist_list_item ancestor, and
    /// int.Parse throws on a bad name. It sets the flag to false if it was true and then
    /// re-renders. Indices up to the slot count are valid.
    /// </summary>
    public IEnumerator action_show_btn(Hashtable hash_param)
    {
        Transform btn_tran = (Transform)hash_param["button"];
        while (!btn_tran.name.Contains("assist_list_item"))
        {
            btn_tran = btn_tran.parent;
        }
        List<string> param = Util.GetParamList(btn_tran.name);
        int index = int.Parse(param[0]);
        if (m_is_display_troop_drop_down[index])
        {
            m_is_display_troop_drop_down[index] = false;
        }
        AddParam(hash_param, "display_troop_drop_down", m_is_display_troop_drop_down);
        RenderView(hash_param);
        yield break;
    }

    /// <summary>
    /// Hide button: mirrors the show button but sets the flag at that index to true if it was
    /// false.
    /// </summary>
    public IEnumerator action_hide_btn(Hashtable hash_param)
    {
        Transform btn_tran = (Transform)hash_param["button"];
        while (!btn_tran.name.Contains("assist_list_item"))
        {
            btn_tran = btn_tran.parent;
        }
        List<string> param = Util.GetParamList(btn_tran.name);
        int index = int.Parse(param[0]);
        if (!m_is_display_troop_drop_down[index])
        {
            m_is_display_troop_drop_down[index] =true;
        }
        AddParam(hash_param, "display_troop_drop_down", m_is_display_troop_drop_down);
        RenderView(hash_param);
        yield break;
    }

    /// <summary>
    /// Private join runs only the two building checks. It skips the private slot, server, distance
    /// and tomb checks of action_join_btn, then fills the march params much like that method.
    /// </summary>
    public IEnumerator action_private_join_btn(Hashtable hash_param)
    {
        bool rallycenterLvl = BuildingModel.GetMaxLevelByFunction(6) > 0;
        if (!rallycenterLvl)
        {
            SetErrorWindow(DocmData.GetErrorDesc(10230));
            yield break;
        }

        bool hospitalLvl = BuildingModel.GetMaxLevelByFunction(4) > 0;
        if (!hospitalLvl)
        {
            string tip = DocmData.GetErrorDesc(10192);
            SetErrorWindow(tip);
            yield break;
        }

        Hashtable hash_table = new Hashtable();
        MarchSelectParam march_param = new MarchSelectParam(false);
        march_param.m_troop_list = new List<TroopSize>();
        march_param.m_march_type = (int)MarchType.REINFORCE;
        march_param.m_rally_action_id = m_rally_war.m_main_action.m_action_id;
        march_param.m_side = m_status;
        ActionParamMarch action = (ActionParamMarch)this.m_rally_war.m_main_action.m_param;
        if (m_status == 0)
        {
            march_param.m_target_coord = m_rally_war.m_main_action.m_source_crood;
            hash_table.Add("rallywar_status", true);
            hash_table.Add("rally_attack_reinforce_limit", action.m_attacker.m_reinforce_troop_limit);
            hash_table.Add("rally_attack_reinforce_num", action.m_attacker.m_reinforce_troop_num + action.m_total_num);
            march_param.m_target_wild_type = (int)MAP_CELL_TYPE.CASTLE;
        }
        else
        {
            hash_table.Add("rally_attack_reinforce_limit", action.m_defender.m_reinforce_troop_limit);
            hash_table.Add("rally_attack_reinforce_num", action.m_defender.m_reinforce_troop_num);
            march_param.m_target_wild_type = action.m_target_wild_type;
        }
        march_param.m_target_svr_type = MapModel.GetSvrWildTypeFromWildNormalType(march_param.m_target_wild_type);
        int finalCellType = (int)MapModel.GetSvrWildTypeFromWildNormalType(action.m_target_wild_type);        
        hash_table.Add("final_target_svr_type", finalCellType);
        hash_table.Add("m_march_param", march_param);
        hash_table.Add("type", (int)MarchType.REINFORCE);
        hash_table.Add("m_call_back", MsgHelper.Action("RallyWar", "action_refresh_war_detail"));
        Hashtable hash = new Hashtable();
        hash.Add("main_action_id", m_rally_war.m_main_action.m_action_id);
        hash.Add("re_pos", false);
        hash_table.Add("m_hash", hash);
        MsgManager.Broadcast(MsgHelper.Action("MarchSelect", "action_open"), hash_table);
    }

    /// <summary>
    /// Detail loader shared by list clicks and callbacks. The id comes from main_action_id or from
    /// the current rally, and ids of 0 or below end silently. After the request and read, a network
    /// error or an INVALID_ACTION_ID detail closes the window.
    /// </summary>
    public IEnumerator action_refresh_war_detail(Hashtable hash_param)
    {
        long main_action = 0L;
        bool re_pos = true;
        if (hash_param.ContainsKey("re_pos"))
        {
            re_pos = (bool)hash_param["re_pos"];
        }
        if (hash_param.ContainsKey("main_action_id"))
        {
            main_action = (long)hash_param["main_action_id"];
        }
        else
        {
            main_action = m_rally_war.m_main_action.m_action_id;
        }

        if (main_action <= 0)
        {
            yield break;
        }
        MdNetParam param = RallyWarModel.RequestRallyDetail(main_action,m_status);
        yield return StartCoroutine(NetProtocol.SyncRequest(param));
        int err_code = NetProtocol.GetErrCode(param, true);
        if (err_code != 0)
        {
            MsgManager.Broadcast(MsgHelper.Action("RallyWar", "action_close"), null);
            yield break;
        }

        m_rally_war = RallyWarModel.GetRallyWarDetail(main_action);
        if (m_rally_war.m_main_action.m_action_id == ActionDetail.INVALID_ACTION_ID)
        {
            MsgManager.Broadcast(MsgHelper.Action("RallyWar", "action_close"), null);
            yield break;
        }

        
        m_is_display_troop_drop_down = new List<bool>();
        int slot_cout = 0;
        if(m_status == 0)
        {
            ActionParamMarch param_1 = (ActionParamMarch)m_rally_war.m_main_action.m_param;
            slot_cout = param_1.m_attacker.m_slot_list.Count;
        }
        else
        {
            ActionParamMarch param_3 = (ActionParamMarch)m_rally_war.m_main_action.m_param;
            slot_cout = param_3.m_defender.m_slot_list.Count; 
        }
        slot_cout++;
        for(int i = 0; i <  slot_cout; ++i)
        {
            m_is_display_troop_drop_down.Add(false);
        }
        AddParam(hash_param, "display_troop_drop_down", m_is_display_troop_drop_down);
        AddParam(hash_param, "m_rally_war", m_rally_war);
        AddParam(hash_param, "re_pos", re_pos);
        AddParam(hash_param, "status", m_status);
        // page_state switches to 1 only after one more frame, just before rendering, so pushes
        // that arrive during the fetch still see the old page.
        yield return new WaitForEndOfFrame();
        page_state = 1;
        RenderView(hash_param);
    }

    /// <summary>
    /// Opens PlayerInfo for the rally's source user on the attack side and the target user on the
    /// defense side. The id is cast to int.
    /// </summary>
    public IEnumerator action_hero_icon(Hashtable hash_param)
    {
        int player_id = 0;
        if (m_status == 0)
        {
            player_id = (int)m_rally_war.m_main_action.m_source_user_id;
        }
        else
        {
            player_id = (int)m_rally_war.m_main_action.m_target_user_id;
        }

        Hashtable hash_table = new Hashtable();
        hash_table.Add("player_id", player_id);
        MsgManager.Broadcast(MsgHelper.Action("PlayerInfo", "action_open"), hash_table);

        yield break;
    }

    /// <summary>
    /// Cancel uses the model's status for this rally, not m_status. For status 0 with the main
    /// action in ALLIANCE_RALLY_WAR_WALK, it opens an item window for item 306 that calls back
    /// action_recall_use_gem_succ_callback. Other status 0 actions get a confirm prompt leading to
    /// action_action_cancel_callback, and status 1 gets the same prompt with another label.
    /// </summary>
    public IEnumerator action_cancel_btn(Hashtable hash_param)
    {
        int status = RallyWarModel.GetRallyStatus(m_rally_war.m_main_action.m_action_id);
        if (status == 0)
        {
            if (m_rally_war.m_main_action.m_action_status == (int)ACTION_TYPE.ALLIANCE_RALLY_WAR_WALK)
            {
                Hashtable hash_table = new Hashtable();
                hash_table.Add("status", 1);
                hash_table.Add("action_id", m_rally_war.m_main_action.m_action_id);
                hash_table.Add("call_back", MsgHelper.Action(m_cur_plugin, "action_recall_use_gem_succ_callback"));
                hash_table.Add("item_id", 306);
                MsgManager.Broadcast(MsgHelper.Action("ForgeUnlockEquipGride", "action_open"), hash_table);
            }
            else
            {
                string title = DocmData.GetLabel(28130);
				string callBack = MsgHelper.Action(m_cur_plugin, "action_action_cancel_callback");
				string string_ = DocmData.GetLabel(43083);
				Hashtable hash_table = new Hashtable();
				MdUtil.ConsumeRemind(callBack, string_, hash_table, title);
				}
        }
        else
        {
            string title = DocmData.GetLabel(28130);
            string hint = DocmData.GetLabel(17049);
            string callBack = MsgHelper.Action(m_cur_plugin, "action_action_cancel_callback");
            Hashtable hash_table = new Hashtable();
            MdUtil.ConsumeRemind(callBack, hint, hash_table, title);
        }
        yield break;
    }

    /// <summary>
    /// After confirmation, status 0 dismisses the rally with item -1 and price 0, while other
    /// statuses send ConsulateModel.RequestDismiss. On success the window reopens with only open_al
    /// set, so action_open shows the list page with its tab chosen from the counts.
    /// </summary>
    public IEnumerator action_action_cancel_callback()
    {
        int status = RallyWarModel.GetRallyStatus(m_rally_war.m_main_action.m_action_id);
        if (status == 0)
        {
            MdNetParam param = RallyWarModel.RequestRallyDismiss(m_rally_war.m_main_action.m_action_id, -1, 0);
            yield return StartCoroutine(NetProtocol.SyncRequest(param));
            int err_code = NetProtocol.GetErrCode(param, true);

            if (err_code != 0)
            {
                MsgManager.Broadcast(MsgHelper.Action("RallyWar", "action_close"), null);
                yield break;
            }
            Hashtable hash_tbale = new Hashtable();
            hash_tbale.Add("open_al", m_open_al);
            MsgManager.Broadcast(MsgHelper.Action("RallyWar", "action_open"), hash_tbale);
        }
        else
        {
            MdNetParam param = ConsulateModel.RequestDismiss();
            yield return StartCoroutine(NetProtocol.SyncRequest(param));
            int err_code = NetProtocol.GetErrCode(param, true);

            if (err_code != 0)
            {
                MsgManager.Broadcast(MsgHelper.Action("RallyWar", "action_close"), null);
                yield break;
            }
            Hashtable hash_tbale = new Hashtable();
            hash_tbale.Add("open_al", m_open_al);
            MsgManager.Broadcast(MsgHelper.Action("RallyWar", "action_open"), hash_tbale);
        }
        yield break;
    }

    /// <summary>
    /// Item 306 is spent when owned, with price 0. Otherwise -1 is sent as the item together with
    /// the item's sale price. An error closes the window, and success reopens the list page as the
    /// cancel callback does.
    /// </summary>
    public IEnumerator action_recall_use_gem_succ_callback(Hashtable hash_param)
    {
        int itemId = 306;
        int price = (ItemModel.GetItemById(itemId)).m_sale_price;
        MdNetParam param;
        if (ItemModel.GetItemOwn(itemId) > 0)
        {
            param = RallyWarModel.RequestRallyDismiss(m_rally_war.m_main_action.m_action_id, itemId, 0);
        }
        else
        {
            param = RallyWarModel.RequestRallyDismiss(m_rally_war.m_main_action.m_action_id, -1, price);
        }

        yield return StartCoroutine(NetProtocol.SyncRequest(param));
        int err_code = NetProtocol.GetErrCode(param, true);

        if (err_code != 0)
        {
            MsgManager.Broadcast(MsgHelper.Action("RallyWar", "action_close"), null);
            yield break;
        }
        Hashtable hash_tbale = new Hashtable();
        hash_tbale.Add("open_al", m_open_al);
        MsgManager.Broadcast(MsgHelper.Action("RallyWar", "action_open"), hash_tbale);
    }

    /// <summary>
    /// Troop totals come from the defender when the model reports status 1 and from the attacker
    /// otherwise, and they are sent to TotalTroop.
    /// </summary>
    public IEnumerator action_all_troop_btn(Hashtable hash_param)
    {
        ActionParamMarch param = (ActionParamMarch)m_rally_war.m_main_action.m_param;
        List<TroopSize> troop_list;
        long troop_num;
        if (RallyWarModel.GetRallyStatus(m_rally_war.m_main_action.m_action_id) == 1)
        {
            troop_list = param.m_defender.m_troop_list;
            troop_num = param.m_defender.m_total_troop_num;
        }
        else
        {
            troop_list = param.m_attacker.m_troop_list;
            troop_num = param.m_attacker.m_total_troop_num;
        }
        Hashtable hash_table = new Hashtable();
        hash_table.Add("troop_brief_list", troop_list);
		hash_table.Add("troop_num", troop_num);
        MsgManager.Broadcast(MsgHelper.Action("TotalTroop", "action_open"), hash_table);
        yield break;
    }

    #region  bottom window update
    /// <summary>
    /// Acts only on the detail page while the rally is in one of the three ACTION_TYPE states. It
    /// sends an async detail request whose failure closes the window. The coroutine never yields,
    /// so no response is awaited here.
    /// </summary>
    public IEnumerator action_push_to_get_rally_war_info(Hashtable hash_param)
    {
        if(page_state == 1)
        {
            if (m_rally_war.m_main_action.m_action_status == (int)ACTION_TYPE.ALLIANCE_RALLY_TARGET ||
            m_rally_war.m_main_action.m_action_status == (int)ACTION_TYPE.ALLIANCE_RALLY_ATTACK || 
            m_rally_war.m_main_action.m_action_status == (int)ACTION_TYPE.ALLIANCE_RALLY_WAR_WALK)
            {
                long main_action = 0L;
                if (hash_param.ContainsKey("main_action_id"))
                {
                    main_action = (long)hash_param["main_action_id"];
                }
                else
                {
                    main_action = m_rally_war.m_main_action.m_action_id;
                }

                if (main_action <= 0)
                {
                    yield break;
                }
                MdNetParam param = RallyWarModel.RequestRallyDetail(main_action, m_status);
                param.m_fail_callback = action_refresh_rallywar_detail_fail_callback;
                NetProtocol.AsyncRequest(param);
            }
        }    
    }

    /// <summary>
    /// Under the same page and state conditions, broadcasts action_refresh_rallywar_detail with an
    /// empty table, so the current rally id is used.
    /// </summary>
    public IEnumerator action_refresh_detail_page(Hashtable hash_param)
    {
        if(page_state == 1)
        {
            if (m_rally_war.m_main_action.m_action_status == (int)ACTION_TYPE.ALLIANCE_RALLY_TARGET ||
            m_rally_war.m_main_action.m_action_status == (int)ACTION_TYPE.ALLIANCE_RALLY_ATTACK || 
            m_rally_war.m_main_action.m_action_status == (int)ACTION_TYPE.ALLIANCE_RALLY_WAR_WALK)
            {
                MsgManager.Broadcast(MsgHelper.Action("RallyWar", "action_refresh_rallywar_detail"), new Hashtable());
            }
        }
        yield break;
    }

    /// <summary>
    /// The id check only guards the call; the callback reads the id from m_rally_war again.
    /// </summary>
    public IEnumerator action_refresh_rallywar_detail(Hashtable hash_param)
    {
        long main_action = 0L;
        if (hash_param.ContainsKey("main_action_id"))
        {
            main_action = (long)hash_param["main_action_id"];
        }
        else
        {
            main_action = m_rally_war.m_main_action.m_action_id;
        }

        if (main_action <= 0)
        {
            yield break;
        }
        action_refresh_rallywar_detail_suc_callback();    
    }

    /// <summary>
    /// Reads the cached detail without a network request and adopts it only if it is still the same
    /// valid rally; otherwise the old data stays. All drop-down flags go back to false, page_state
    /// becomes 1 and rendering is broadcast to action_real_refresh_rallywar_detail.
    /// </summary>
    public void action_refresh_rallywar_detail_suc_callback()
    {
        RallyWarDetail new_rally_war = RallyWarModel.GetRallyWarDetail(m_rally_war.m_main_action.m_action_id);
        if (new_rally_war.m_main_action.m_action_id == m_rally_war.m_main_action.m_action_id && new_rally_war.m_main_action.m_action_id != ActionDetail.INVALID_ACTION_ID)
        {
            m_rally_war = new_rally_war;
            m_is_display_troop_drop_down = new List<bool>();
            int slot_cout = 0;
            if(m_status == 0)
            {
                ActionParamMarch param_1 = (ActionParamMarch)m_rally_war.m_main_action.m_param;
                slot_cout = param_1.m_attacker.m_slot_list.Count;
            }
            else
            {
                ActionParamMarch param_3 = (ActionParamMarch)m_rally_war.m_main_action.m_param;
                slot_cout = param_3.m_defender.m_slot_list.Count; 
            }
            slot_cout++;
            for(int i = 0; i <  slot_cout; ++i)
            {
                m_is_display_troop_drop_down.Add(false);
            }
            Hashtable hash_param = new Hashtable();
            page_state = 1;
            MsgManager.Broadcast(MsgHelper.Action("RallyWar", "action_real_refresh_rallywar_detail"), hash_param);
        }
    }

    /// <summary>
    /// Renders the detail from the fields set by the callback, always with re_pos false.
    /// </summary>
    public IEnumerator action_real_refresh_rallywar_detail(Hashtable hash_param)
    {
        AddParam(hash_param, "display_troop_drop_down", m_is_display_troop_drop_down);
        AddParam(hash_param, "m_rally_war", m_rally_war);
        AddParam(hash_param, "re_pos", false);
        RenderView(hash_param);
        yield break;
    }

    /// <summary>
    /// Any failure of the pushed async detail request closes the window.
    /// </summary>
    public void action_refresh_rallywar_detail_fail_callback(NetParam param)
    {
        MsgManager.Broadcast(MsgHelper.Action("RallyWar", "action_close"), null);
    }

    #endregion

    #region common func
    /// <summary>
    /// Opens the Error window with the given text; status defaults to 0.
    /// </summary>
    void SetErrorWindow(string content,int status = 0)
    {
        Hashtable hash = new Hashtable();
        hash.Add("status", status);
        hash.Add("content", content);
        MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), hash);
    }
    #endregion

    #region attack btn
    /// <summary>
    /// An immediate attack asks for confirmation first, through a two-button Error window whose
    /// right button runs action_attack_now_btn_callback.
    /// </summary>
    public IEnumerator action_attack_now_btn(Hashtable hash_param)
    {        
        Hashtable hash_table = new Hashtable();
        hash_table.Add("right_btn_lb", DocmData.GetLabel(43086));
        hash_table.Add("button_num", 2);
        hash_table.Add("content", DocmData.GetErrorDesc(10260));
        hash_table.Add("right_callback", MsgHelper.Action(m_cur_plugin, "action_attack_now_btn_callback"));
        MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), hash_table);
        yield break;
    }

    public IEnumerator action_attack_now_btn_callback(Hashtable hash_param)
    {
         // Only an error-free response closes all windows and moves the world map to the player's
         // current coordinate. On an error the window stays open.
         MdNetParam hpMdnp = RallyWarModel.RequestRallyAttackImd(m_rally_war.m_main_action.m_action_id);
         yield return StartCoroutine(NetProtocol.SyncRequest(hpMdnp));
         bool has_net_error = NetProtocol.GetErrCode(hpMdnp, true) != 0;
        //前往世界地图
        if (!has_net_error)
        {
            MdUtil.CloseAllWindow(string.Empty);
            Coord coord = CityModel.GetCurrCoord();
            MdUtil.SwitchToWorldMap(coord.m_x, coord.m_y, false, true);
        }
    }
    #endregion

    /// <summary>
    /// Only rallies whose target maps to TOMB are checked: the player needs a MONSTER_TOMB building
    /// and then an empty core slot. A failed check opens a two-button prompt that can continue
    /// through action_continue_tomb_reinforce_rally and returns false. Every other target passes.
    /// </summary>
    private bool CheckReinforceRallyTombCanGetCore()
    {
        ActionParamMarch action = (ActionParamMarch)this.m_rally_war.m_main_action.m_param;
        int m_target_svr_type = MapModel.GetSvrWildTypeFromWildNormalType(action.m_target_wild_type);
        
        //1、检查是否有坟墓
        //2、检查是否有空余培养槽
        //3、弹出提示框
        if (m_target_svr_type == (int)MAP_CELL_TYPE.TOMB)
        {
            bool hasTomb = BuildingModel.HasBuilding((int)BUILDING_TYPE.MONSTER_TOMB);
            if (!hasTomb)
            {
                MsgUtil.OpenTwoBtnAttention(PROMPT_INFO_TYPE.BB_SUGGEST_CANCEL, DocmData.GetLabel(69078), DocmData.GetLabel(69077),
                    DocmData.GetLabel(69081), MsgHelper.Action(m_cur_plugin, "action_continue_tomb_reinforce_rally"), DocmData.GetLabel(69080), null, null);
                return false;
            }

            bool hasCore = MedicamentModel.HasEmptyMonterCoreSlot();
            if (!hasCore)
            {
                MsgUtil.OpenTwoBtnAttention(PROMPT_INFO_TYPE.BB_SUGGEST_CANCEL, DocmData.GetLabel(69079), DocmData.GetLabel(69077),
                    DocmData.GetLabel(69081), MsgHelper.Action(m_cur_plugin, "action_continue_tomb_reinforce_rally"), DocmData.GetLabel(69080), null, null);
                return false;
            }
        }
        return true;

    }
    /// <summary>
    /// Builds the reinforce march after the tomb prompt, like action_join_btn. Here the rally
    /// target's wild type is used on both sides and no final_target_svr_type is sent, while the
    /// attack side still marches to the source coordinate.
    /// </summary>
    private IEnumerator action_continue_tomb_reinforce_rally(Hashtable hash_param)
    {
		Hashtable hash_table = new Hashtable();

        MarchSelectParam march_param = new MarchSelectParam(false);
        march_param.m_troop_list = new List<TroopSize>();
        march_param.m_march_type = (int)MarchType.REINFORCE;
        march_param.m_rally_action_id = m_rally_war.m_main_action.m_action_id;
        march_param.m_side = m_status;
        if (m_status == 0)
        {
            march_param.m_target_coord = m_rally_war.m_main_action.m_source_crood;
        }
        else
        {
            march_param.m_target_coord = m_rally_war.m_main_action.m_target_crood;
        }
        ActionParamMarch action = (ActionParamMarch)this.m_rally_war.m_main_action.m_param;
        march_param.m_target_wild_type = action.m_target_wild_type;
        int m_target_svr_type = MapModel.GetSvrWildTypeFromWildNormalType(action.m_target_wild_type);
        march_param.m_target_svr_type = (int)m_target_svr_type;

        hash_table.Add("m_march_param", march_param);
        hash_table.Add("type", (int)MarchType.REINFORCE);
        if (m_status == 1)
        {
            hash_table.Add("rally_attack_reinforce_limit", action.m_defender.m_reinforce_troop_limit);
            hash_table.Add("rally_attack_reinforce_num", action.m_defender.m_reinforce_troop_num);
        }
        else
        {
            hash_table.Add("rallywar_status", true);
            hash_table.Add("rally_attack_reinforce_limit", action.m_attacker.m_reinforce_troop_limit);
            hash_table.Add("rally_attack_reinforce_num", action.m_attacker.m_reinforce_troop_num + action.m_total_num);
        }
        hash_table.Add("m_call_back", MsgHelper.Action("RallyWar", "action_refresh_war_detail"));
        Hashtable hash = new Hashtable();
        hash.Add("main_action_id", m_rally_war.m_main_action.m_action_id);
        hash.Add("re_pos", false);
        hash_table.Add("m_hash", hash);
        MsgManager.Broadcast(MsgHelper.Action("MarchSelect", "action_open"), hash_table);
        yield break;
    }

}
