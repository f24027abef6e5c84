/*
 * Drives the consulate screen's three pages: the consulate overview, the reinforce page and one
 * encamped troop's details. Requests arrive as broadcast action names. action_open checks the
 * building position, records the page index in m_cur_page and renders. It then broadcasts that
 * page's action, which loads the reinforce list and space from ConsulateModel into the map and
 * renders again. Row buttons carry their row index in a transform name; action__d_troop_item
 * stores it in m_cur_select_index, which the details, mail, recall and location handlers use to
 * index m_reinforce_list. m_switchback_page holds the page to reopen after the details page or a
 * recall.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ConsulateCtl : BuildingBaseCtl
{
    /// <summary>
    /// Reinforcing troop actions as last loaded from ConsulateModel by a page action; the
    /// selected-index and location handlers read rows from here.
    /// </summary>
    private List<ActionDetail> m_reinforce_list = new List<ActionDetail>();
    /// <summary>
    /// Index into m_reinforce_list of the troop row last clicked, set by action__d_troop_item.
    /// </summary>
    private int m_cur_select_index;
    /// <summary>
    /// Page on show: -1 before any open, 0 consulate, 1 reinforce, 2 troop details;
    /// action_svr_p_action_list_update refreshes only on 0.
    /// </summary>
    private int m_cur_page = -1;
    /// <summary>
    /// Page to reopen from the details page or after a recall; switch_back_page resets it to
    /// INVALID_PAGE once used.
    /// </summary>
    private CONSULATE_PAGE m_switchback_page = CONSULATE_PAGE.INVALID_PAGE;
    private ConsulateSpace m_consulate_space;

    /// <summary>
    /// Routes the server's action-list update message to action_svr_p_action_list_update on the
    /// Consulate plugin; it must run before those updates can reach this controller.
    /// </summary>
    public static void Init()
    {
        MsgManager.AddListener("data:action_svr_p_action_list_update", MsgHelper.Action("Consulate", "action_svr_p_action_list_update"));
    }

    public override IEnumerator action_init(Hashtable map)
    {
        yield return StartCoroutine(base.action_init(map));
    }

    public override IEnumerator action_open(Hashtable map)
    {
        // When the caller gives no building_pos, the consulate's position is looked up by building
        // type and added before base.action_open sees the map.
        if (!map.ContainsKey("building_pos"))
        {
            int pos = BuildingModel.GetPosByType((int)BUILDING_FUNCTION_TYPE.CONSULATE);
            map.Add("building_pos", pos);
        }

        yield return StartCoroutine(base.action_open(map));

        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }

        // Without page_status the consulate page opens; callers in this class pass
        // m_switchback_page here.
        CONSULATE_PAGE page_status = CONSULATE_PAGE.CONSULATE_PAGE;
        if (map.ContainsKey("page_status"))
        {
            page_status = (CONSULATE_PAGE)map["page_status"];
        }

        int pos_id;
        if (map.ContainsKey("building_pos"))
        {
            pos_id = (int)map["building_pos"];
        }
        else
        {
            pos_id = m_building_detail.m_pos_id;
        }

        // A negative position aborts: error text 20217 is shown, a close is broadcast and no page
        // renders.
        if (pos_id < 0)
        {
            string label = string.Empty;
            SetErrorWindow(DocmData.GetErrorDesc(20217));
            MsgManager.Broadcast(MsgHelper.Action("Consulate", "action_close"));
            yield break;
        }

        // Each case sets m_cur_page first, renders, then broadcasts the page action that loads
        // that page's data and renders again with it; an unknown value only logs.
        switch (page_status)
        {
            case CONSULATE_PAGE.CONSULATE_PAGE:
                m_cur_page = 0;
                RenderView(map);
                MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_open_consulate_page"));
                break;
            case CONSULATE_PAGE.REINFORCE_PAGE:
                m_cur_page = 1;
                RenderView(map);
                MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_open_reinforce_page"));
                break;
            case CONSULATE_PAGE.ENCAMPED_TROOPS_DETAILS_PAGE:
                m_cur_page = 2;
                RenderView(map);
                MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_open_encamped_troops_details_page"));
                break;
            default:
                Debug.LogError("CONSULATE_PAGE type error!");
                break;
        }
    }

    public override IEnumerator action_close(Hashtable map)
    {
        yield return StartCoroutine(base.action_close(map));
        RenderView(map);
    }


    private IEnumerator action_back_btn(Hashtable map)
    {
        MsgManager.Broadcast(MsgHelper.Action("Consulate", "action_close"));
        yield break;
    }

    /// <summary>
    /// A player in an alliance (id above 0) gets that alliance's member list with newhand_alliance
    /// false; otherwise the consulate closes and the alliance screen opens.
    /// </summary>
    private IEnumerator action_reinforce_btn(Hashtable map)
    {
        PlayerDetail user_info = PlayerModel.GetSelfPlayerDetail();
        if (user_info.m_alliance_id > 0)
        {
            Hashtable hash_param = new Hashtable();
            hash_param.Add("aid", user_info.m_alliance_id);
            hash_param.Add("newhand_alliance", false);
            MsgManager.Broadcast(MsgHelper.Action(AllianceMemberCtl.plugin_name, "action_open"), hash_param);
        }
        else
        {
            MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"));
            MsgManager.Broadcast(MsgHelper.Action(AllianceCtl.plugin_name, "action_open"), new Hashtable());
        }
        yield break;
    }

    private IEnumerator action_consulate_detail_back_btn(Hashtable map)
    {
        switch_back_page();
        yield break;
    }

    /// <summary>
    /// Asks for confirmation with label 22021 and status 1; the confirm action is
    /// action_recall_btn_callback, which performs the recall.
    /// </summary>
    private IEnumerator action_recall_btn(Hashtable map)
    {
        Hashtable hash = new Hashtable();
        hash.Add("status", 1);
        hash.Add("content", DocmData.GetLabel(22021));
        hash.Add("confirm", MsgHelper.Action(m_cur_plugin, "action_recall_btn_callback"));
        MsgManager.Broadcast(MsgHelper.Action(ErrorCtl.plugin_name, "action_open"), hash);
        yield break;
    }

    /// <summary>
    /// Recalls the troop at m_cur_select_index, so that index must still point into the current
    /// list. A nonzero error code stops here; on success the page in m_switchback_page is reopened,
    /// which reloads the list.
    /// </summary>
    private IEnumerator action_recall_btn_callback(Hashtable map)
    {
        ActionDetail cur_troop = m_reinforce_list[m_cur_select_index];
        MdNetParam mdnp = ConsulateModel.RequestRecall(cur_troop.m_action_id);
        yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));
        int err_code = NetProtocol.GetErrCode(mdnp, true);
        if (err_code != 0)
        {
            yield break;
        }

        Hashtable hash_param = new Hashtable();
        hash_param.Add("page_status", m_switchback_page);
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_open"), hash_param);
        yield break;
    }

    /// <summary>
    /// Reopens the page saved in m_switchback_page; for the consulate page it also passes this
    /// building's position, so action_open skips the lookup. The saved page is cleared after the
    /// broadcast.
    /// </summary>
    private void switch_back_page()
    {
        Hashtable hash = new Hashtable();
        hash.Add("page_status", m_switchback_page);
        if (m_switchback_page == CONSULATE_PAGE.CONSULATE_PAGE)
        {
            hash.Add("building_pos", m_building_detail.m_pos_id);
        }

        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_open"), hash);

        m_switchback_page = CONSULATE_PAGE.INVALID_PAGE;
    }

    /// <summary>
    /// Shows content in the shared error window; status defaults to 0, whereas the recall
    /// confirmation uses 1.
    /// </summary>
    private void SetErrorWindow(string content, int status=0)
    {
        Hashtable hash = new Hashtable();
        hash.Add("status", status);
        hash.Add("content", content);
        MsgManager.Broadcast(MsgHelper.Action(ErrorCtl.plugin_name, "action_open"), hash);
    }


    /// <summary>
    /// Reloads the reinforce list and space, marks the consulate page as the one to return to, and
    /// adds re_pos (true unless the caller passed one), space and list to the map for
    /// view_open_consulate_page.
    /// </summary>
    private IEnumerator action_open_consulate_page(Hashtable map)
    {
        m_cur_page = 0;
        m_reinforce_list = ConsulateModel.GetReinforceList();
        m_switchback_page = CONSULATE_PAGE.CONSULATE_PAGE;
        m_consulate_space = ConsulateModel.GetConsulateSpace();

        bool re_pos = true;
        if (map.ContainsKey("re_pos"))
        {
            re_pos = (bool)map["re_pos"];
        }
        AddParam(map, "re_pos", re_pos);
        AddParam(map, "consulate_space", m_consulate_space);
        AddParam(map, "consulate_reinforce_list", m_reinforce_list);

        RenderView(map);
        yield break;
    }

    /// <summary>
    /// Reopens the consulate page with re_pos false; reached from server list updates while page 0
    /// is shown.
    /// </summary>
    private IEnumerator action_refresh_consulate_page(Hashtable map)
    {
        Hashtable hash_param = new Hashtable();
        hash_param.Add("re_pos", false);
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_open_consulate_page"), hash_param);
        yield break;
    }

    /// <summary>
    /// Same branching as action_reinforce_btn, but keyed on a non-empty alliance name, and it opens
    /// the alliance assistance screen on its ASSISTANCE_ALLIANCE page.
    /// </summary>
    private IEnumerator action_reinfore_btn(Hashtable map)
    {
        PlayerDetail user_info = PlayerModel.GetSelfPlayerDetail();
        if (!string.IsNullOrEmpty(user_info.m_alliance_name))
        {
            Hashtable param = new Hashtable();
            param.Add("page_state", (int)ASSISTANCE_PAGE.ASSISTANCE_ALLIANCE);
            yield return MsgManager.Broadcast(MsgHelper.Action(AllianceAssistanceCtl.plugin_name, "action_open"), param);
        }
        else
        {
            Hashtable hash = new Hashtable();
            yield return MsgManager.Broadcast(MsgHelper.Action(AllianceCtl.plugin_name, "action_open"), hash);
        }
        yield break;
    }

    /// <summary>
    /// The mail button sits directly under the row, whose name carries the row index as its first
    /// parameter.
    /// </summary>
    private IEnumerator action_troop_list_item_mail_btn(Hashtable map)
    {
        Transform btn_tran = (Transform)map["button"];
        Transform cur_tran = btn_tran.parent;
        List<string> param_list = Util.GetParamList(cur_tran.name);
        int idx = int.Parse(param_list[0]);
        // Reads the list fresh from ConsulateModel rather than m_reinforce_list, then fetches the
        // march-param detail for that action id to get the sender's name.
        List<ActionDetail> troop_list = ConsulateModel.GetReinforceList();
        ActionDetail cur_troop = ActionModel.GetActionDetail(troop_list[idx].m_action_id, (int)ACTION_PARAM_TYPE.MARCH_PARAM);

        string owner_name = string.Empty;
        owner_name = cur_troop.m_source_user_name;
        List<string> address_list = new List<string>();
        address_list.Add(owner_name);
        // The mail is addressed to the troop's sender only, and the address cannot be edited.
        Hashtable hash = new Hashtable();
        hash.Add("type", (int)MAIL_WRITE_TYPE.DEFAULT);
        hash.Add("address_list", address_list);
        hash.Add("can_addr_edit", false);

        MsgManager.Broadcast(MsgHelper.Action(MailWriteCtl.plugin_name, "action_open"), hash);
        yield break;
    }

    /// <summary>
    /// Like action_open_consulate_page, plus the city name and coordinates for the reinforce title;
    /// no re_pos is added.
    /// </summary>
    private IEnumerator action_open_reinforce_page(Hashtable map)
    {
        m_cur_page = 1;
        m_reinforce_list = ConsulateModel.GetReinforceList();
        string city_name = UserData.GetCityName();
        Coord city_coord = UserData.GetBaseBasic().m_coord;
        m_switchback_page = CONSULATE_PAGE.REINFORCE_PAGE;
        m_consulate_space = ConsulateModel.GetConsulateSpace();
        AddParam(map, "consulate_space", m_consulate_space);
        AddParam(map, "city_name", city_name);
        AddParam(map, "city_coord", city_coord);
        AddParam(map, "consulate_reinforce_list", m_reinforce_list);
        RenderView(map);
        yield break;
    }

    /// <summary>
    /// Same mail as from a list row, but for the troop at m_cur_select_index.
    /// </summary>
    private IEnumerator action_troop_detail_mail_btn(Hashtable map)
    {
        ActionDetail cur_troop = m_reinforce_list[m_cur_select_index];
        string owner_name = string.Empty;
        owner_name = cur_troop.m_source_user_name;
        List<string> address_list = new List<string>();
        address_list.Add(owner_name);
        Hashtable hash = new Hashtable();
        hash.Add("type", (int)MAIL_WRITE_TYPE.DEFAULT);
        hash.Add("address_list", address_list);
        hash.Add("can_addr_edit", false);

        MsgManager.Broadcast(MsgHelper.Action(MailWriteCtl.plugin_name, "action_open"), hash);
        yield break;
    }

    /// <summary>
    /// Saves the page that was showing (m_cur_page cast to CONSULATE_PAGE) before setting
    /// m_cur_page to 2, so the details back button returns there.
    /// </summary>
    private IEnumerator action_open_encamped_troops_details_page(Hashtable map)
    {
        m_switchback_page = (CONSULATE_PAGE)m_cur_page;
        m_cur_page = 2;
        // An action with INVALID_ACTION_ID logs and stops before rendering, after m_cur_page and
        // m_switchback_page have already changed.
        ActionDetail action = m_reinforce_list[m_cur_select_index];
        if (action.m_action_id == ActionDetail.INVALID_ACTION_ID)
        {
            Debug.LogError("[Consulate]Action id is invalid!");
            yield break;
        }
        AddParam(map, "troop_detail", action);
        RenderView(map);
        yield break;
    }

    /// <summary>
    /// SetTroopItemValue names rows Util.AddParam(idx) + "troop_item", so the first parsed
    /// parameter is the row index; for example, the third troop row yields 2.
    /// </summary>
    public IEnumerator action__d_troop_item(Hashtable map)
    {
        Transform cur_tran = (Transform)map["button"];
        List<string> param_list = Util.GetParamList(cur_tran.name);
        int idx = int.Parse(param_list[0]);
        m_cur_select_index = idx;
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_open_encamped_troops_details_page"));
        yield break;
    }

    /// <summary>
    /// The location label is two levels below the row, so the index comes from the grandparent's
    /// name; the consulate closes before the map jumps to the sender's coordinates.
    /// </summary>
    private IEnumerator action_item_sent_location(Hashtable map)
    {
        Transform cur_tran = (Transform)map["button"];
        Transform parent_tran = cur_tran.parent.parent;
        List<string> param_list = Util.GetParamList(parent_tran.name);
        int idx = int.Parse(param_list[0]);
        Coord to_coord = m_reinforce_list[idx].m_source_crood;

        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"));
        SwitchToWorldMap(to_coord);
        yield break;
    }

    /// <summary>
    /// Jumps to the selected troop's source coordinates, then closes the consulate.
    /// </summary>
    private IEnumerator action_troop_derail_sent_location(Hashtable map)
    {
        Coord to_coord = m_reinforce_list[m_cur_select_index].m_source_crood;
        SwitchToWorldMap(to_coord);

        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());
        yield break;
    }

    /// <summary>
    /// Shows a consume reminder with label 28130 and title 17049; its confirm action is
    /// action_dismiss_btn_callback, with an empty parameter table.
    /// </summary>
    private IEnumerator action_dismiss_btn(Hashtable map)
    {
        string label = DocmData.GetLabel (28130);
        string title = DocmData.GetLabel (17049);
        string callback_path = MsgHelper.Action (m_cur_plugin, "action_dismiss_btn_callback");
        Hashtable param = new Hashtable();

        MdUtil.ConsumeRemind (callback_path, title, param, label);
        yield break;
    }

    /// <summary>
    /// On a nonzero error the consulate closes. On success it reopens with an empty map, so
    /// action_open looks up the position and shows the consulate page.
    /// </summary>
    private IEnumerator action_dismiss_btn_callback(Hashtable map)
    {
        MdNetParam mdnp = ConsulateModel.RequestDismiss();
        yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));
        int err_code = NetProtocol.GetErrCode(mdnp, true);
        if (err_code != 0)
        {
            MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());
            yield break;
        }

        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_open"), new Hashtable());
    }

    /// <summary>
    /// Totals every reinforcement: total_num adds each march's m_total_num, and troop entries with
    /// the same m_id merge into one whose m_num is the sum. For example, id 5 ×100 in one march and
    /// id 5 ×50 in another give a single id 5 ×150.
    /// </summary>
    public IEnumerator action_all_troop_btn(Hashtable hash_param)
    {
        List<TroopSize> total_troop_brief = new List<TroopSize>();
        long total_num = 0;
        for (int i = 0; i < m_reinforce_list.Count; ++i)
        {
            ActionParamMarch action_param = (ActionParamMarch)m_reinforce_list[i].m_param;
            total_num += action_param.m_total_num;
            for (int j = 0; j < action_param.m_troop_list.Count; ++j)
            {
                bool first_add = true;
                for (int k = 0; k < total_troop_brief.Count; ++k)
                {
                    if (total_troop_brief[k].m_id == action_param.m_troop_list[j].m_id)
                    {
                        first_add = false;
                        // The matched entry is taken out, its count raised and put back at index
                        // k, so merged entries keep the order in which each id first appeared.
                        TroopSize troop_size = total_troop_brief[k];
                        total_troop_brief.RemoveAt(k);
                        troop_size.m_num += action_param.m_troop_list[j].m_num;
                        total_troop_brief.Insert(k, troop_size);
                        break;
                    }
                }
                if (first_add)
                {
                    total_troop_brief.Add(action_param.m_troop_list[j]);
                }
            }
        }
        Hashtable hash = new Hashtable();
        hash.Add("troop_brief_list", total_troop_brief);
        hash.Add("troop_num", total_num);
        MsgManager.Broadcast(MsgHelper.Action(TotalTroopCtl.plugin_name, "action_open"), hash);
        yield break;
    }

    /// <summary>
    /// Refreshes only when the consulate page (0) is current; other pages ignore the update.
    /// </summary>
    public IEnumerator action_svr_p_action_list_update(Hashtable hash_param)
    {
        if (m_cur_page == 0)
        {
            MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_refresh_consulate_page"));   
        }
        yield break;
    }

    void SwitchToWorldMap(Coord coord)
    {
        MdUtil.SwitchToWorldMap(coord.m_x, coord.m_y);
    }
}
