/*
 * Runs a march window that shows either a list of marches or one march's detail, handles the
 * buttons on both pages, and sends recall and speed-up requests. Most control passes through
 * broadcast messages sent to "March" actions. Opening a page broadcasts a refresh action, which
 * reads ActionDetail data from the models, adds it to the map and calls RenderView. Shared fields
 * carry state between those messages: m_cur_action_id picks the march on the detail page,
 * m_switch_back picks where its back button leads, and m_detail_close_callback is fired once when
 * the window is left. Recall buttons open a confirm window whose callback returns here, picks a
 * server request by action type, waits for it and refreshes the list on success.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

public class MarchCtl : WindowBaseCtl
{
    /// <summary>
    /// Id of the march the detail page shows. It is set from a refresh map or from a list item's
    /// name, and every detail-page button reads it. The default of zero fails the "&gt; 0" check in
    /// action_detail_pos_btn, so that button does nothing until an id is set.
    /// </summary>
    private long m_cur_action_id = 0;
    /// <summary>
    /// Message name broadcast when the window is left through the back button or through
    /// switch_back_page on NONE_PAGE. It is reset to empty after each broadcast, so it fires at
    /// most once per value stored.
    /// </summary>
    private string m_detail_close_callback = string.Empty;

    /// <summary>
    /// Last list read from ActionModel.GetMarchList, handed to the view under "march_list".
    /// </summary>
    private List<ActionDetail> m_march_list = new List<ActionDetail>();

    /// <summary>
    /// Where the detail page's back button leads. NONE_PAGE closes the window instead of switching
    /// pages.
    /// </summary>
    private MARCH_PAGE m_switch_back = MARCH_PAGE.NONE_PAGE;
    /// <summary>
    /// Set again on every open. When true, a successful recall refreshes the list with re_pos true
    /// instead of false.
    /// </summary>
    private bool m_open_from_troop_pop = false;
    private Coord m_coord = new Coord();

    public override IEnumerator action_init(Hashtable map)
    {
        yield return StartCoroutine(base.action_init(map));
    }

    public override IEnumerator action_open(Hashtable map)
    {
        // The base open runs first. The view is then rendered with the raw open map before any
        // page is chosen; the page content comes from the refresh broadcast at the end.
        yield return StartCoroutine(base.action_open(map));

        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }

        RenderView(map);

        // The list page is the default when the caller names no page.
        MARCH_PAGE page_status = MARCH_PAGE.MARCH_LIST_PAGE;
        // Holds the keys forwarded to the detail refresh only. The list refresh is broadcast with
        // null.
        Hashtable param = new Hashtable();
        if (map.ContainsKey("page_status"))
        {
            page_status = (MARCH_PAGE)map["page_status"];
        }
        if (map.ContainsKey("switch_back_page"))
        {
            param.Add("switch_back_page", (MARCH_PAGE)map["switch_back_page"]);
        }
        if (map.ContainsKey("action_id"))
        {
            // The value must be a boxed long. A boxed int here would make the unboxing cast throw
            // InvalidCastException.
            param.Add("action_id", (long)map["action_id"]);
        }
        if (map.ContainsKey("detail_close_callback"))
        {
            m_detail_close_callback = (string)map["detail_close_callback"];
        }
        if (map.ContainsKey("open_from_troop_pop"))
        {
            m_open_from_troop_pop = (bool)map["open_from_troop_pop"];
        }
        else
        {
            m_open_from_troop_pop = false;
        }
        
        // Any page value other than detail, including NONE_PAGE, falls back to the list refresh.
        switch (page_status)
        {
            case MARCH_PAGE.MARCH_LIST_PAGE:
                MsgManager.Broadcast(MsgHelper.Action("March", "action_refresh_march_list_page"), null);
                break;
            case MARCH_PAGE.MARCH_DETAIL_PAGE:
                MsgManager.Broadcast(MsgHelper.Action("March", "action_refresh_march_detail_page"), param);
                break;
            default:
                MsgManager.Broadcast(MsgHelper.Action("March", "action_refresh_march_list_page"), null);
                break;
        }
    }

    public override IEnumerator action_close(Hashtable map)
    {
        // Only re-renders with the given map. The base close is not called here.
        RenderView(map);
        yield break;
    }

    public IEnumerator action_back_btn(Hashtable map)
    {
        // add the back button function
        MsgManager.Broadcast(MsgHelper.Action("March", "action_close"), null);

        // Here the window close is broadcast before the stored callback. switch_back_page on
        // NONE_PAGE uses the reverse order.
        if (!String.IsNullOrEmpty(m_detail_close_callback))
        {
            MsgManager.Broadcast(m_detail_close_callback, null);
            m_detail_close_callback = string.Empty;
        }

        yield break;
    }

    public IEnumerator action_march_detail_back_btn(Hashtable map)
    {
        // Where this leads depends on m_switch_back, set either by the detail refresh map or by a
        // list item press.
        switch_back_page();
        yield break;
    }

    void switch_back_page()
    {
        switch (m_switch_back)
        {
            case MARCH_PAGE.MARCH_LIST_PAGE:
                MsgManager.Broadcast(MsgHelper.Action("March", "action_refresh_march_list_page"), null);
                break;
            case MARCH_PAGE.MARCH_DETAIL_PAGE:
                // Broadcast with null, so the detail refresh keeps using the stored
                // m_cur_action_id.
                MsgManager.Broadcast(MsgHelper.Action("March", "action_refresh_march_detail_page"), null);
                break;
            // With no page to return to, the stored callback fires first, is cleared, and then the
            // window closes.
            case MARCH_PAGE.NONE_PAGE:
                if (!String.IsNullOrEmpty(m_detail_close_callback))
                {
                    MsgManager.Broadcast(m_detail_close_callback, null);
                    m_detail_close_callback = string.Empty;
                }
                MsgManager.Broadcast(MsgHelper.Action("March", "action_close"), null);
                break;
            default:
                Debug.LogError("MARCH_PAGE error when switch back page!");
                break;
        }
    }

    IEnumerator action_refresh_march_list_page(Hashtable map)
    {
        // Fetched again on every list refresh, so the view always gets the model's current list.
        m_march_list = ActionModel.GetMarchList();
        // Defaults to true. The speed-up callback and the recall success paths pass an explicit
        // value, and the recall paths pass m_open_from_troop_pop.
        bool re_pos = true;
        if (map.ContainsKey("re_pos"))
        {
            re_pos = (bool)map["re_pos"];
        }
        // Both values are added to the incoming map, so the view sees them alongside any keys the
        // caller sent.
        AddParam(map, "march_list", m_march_list);
        AddParam(map, "re_pos", re_pos);
        RenderView(map);
        yield break;
    }

    /// <summary>
    /// Builds a new list in the same order and of the same length as the input. Each in-battle
    /// reinforce or merge action is swapped for its rally main action when the lookup returns a
    /// valid one. For example, [A reinforcing in battle, B] with main action M becomes [M, B]. Two
    /// reinforcements of the same rally both become M, so M can appear twice.
    /// </summary>
    List<ActionDetail> GetFilterActionList(List<ActionDetail> ad_list)
    {
        List<ActionDetail> re_actions = new List<ActionDetail>();

        for (int i = 0; i < ad_list.Count; i++)
        {
            ActionDetail ad = ad_list[i];
            if (IsRallyReinforceAction(ad))
            {
                ActionDetail rallyMainAction = RallyWarModel.GetRallyMainActionForReinforce(ad.m_action_id, 0);
                // An invalid id means no main action was found, so the original action is kept.
                if (rallyMainAction.m_action_id != ActionDetail.INVALID_ACTION_ID)
                {
                    ad = rallyMainAction;
                }
            }
            re_actions.Add(ad);
        }
        return re_actions;
    }

    /// <summary>
    /// Both conditions must hold. A reinforce or merge action that is still marching returns false
    /// and is left unchanged by the filter.
    /// </summary>
    bool IsRallyReinforceAction(ActionDetail ad)
    {
        return (ad.m_action_type == ActionDetail.RALLY_WAR_REAINFORCE || ad.m_action_type == ActionDetail.RALLY_WAR_MERGE) && ad.m_action_status == ActionDetail.ACTION_STATUS_IN_BATTLE;
    }

    IEnumerator action_refresh_march_detail_page(Hashtable map)
    {
        // Both keys are optional. When one is absent, the values stored by earlier calls are
        // reused, which is how the null-map broadcasts from the list item and switch_back_page
        // still show the right march.
        if (map.ContainsKey("switch_back_page"))
        {
            m_switch_back = (MARCH_PAGE)map["switch_back_page"];
        }
        if (map.ContainsKey("action_id"))
        {
            m_cur_action_id = (long)map["action_id"];
        }

        // Looks in ActionModel's march details first and falls back to MapModel's action for the
        // same id.
        ActionDetail march = ActionModel.GetActionDetail(m_cur_action_id, ActionModel.MARCH_DETAIL);
        if (march.m_action_id == ActionDetail.INVALID_ACTION_ID)
        {
            march = MapModel.GetMapAction(m_cur_action_id);
        }

        // True only when the march's source user is the local player. The result goes to the view
        // as "is_self_action".
        bool self_action = true;
        PlayerDetail player = PlayerModel.GetSelfPlayerDetail();
        if (march.m_source_user_id == player.m_user_id)
        {
            self_action = true;
        }
        else
        {
            self_action = false;
        }

        // If neither source knows the id, the window is closed instead of rendering an empty
        // detail page.
        if (march.m_action_id == ActionDetail.INVALID_ACTION_ID)
        {
            MsgManager.Broadcast(MsgHelper.Action("March", "action_close"), null);
        }
        else
        {
            AddParam(map, "march_detail", march);
            AddParam(map, "is_self_action", self_action);
            RenderView(map);
        }

        yield break;
    }

    IEnumerator action__d__d_march_item(Hashtable map)
    {
        Transform button = (Transform)map["button"];
        // The button's name carries the parameters. The first one must be a numeric action id, or
        // Int64.Parse throws FormatException.
        List<string> param = Util.GetParamList(button.name);
        m_cur_action_id = Int64.Parse(param[0]);
        // Makes the detail page's back button return to the list.
        m_switch_back = MARCH_PAGE.MARCH_LIST_PAGE;
        MsgManager.Broadcast(MsgHelper.Action("March", "action_refresh_march_detail_page"), null);
        yield break;
    }

    IEnumerator action_speed_up_btn(Hashtable map)
    {
        Transform button = (Transform)map["button"];
        // The id is read from the button's fourth ancestor, so the list item's hierarchy must keep
        // that depth for the parse to find the item name.
        List<string> param = Util.GetParamList(button.parent.parent.parent.parent.name);
        long action_id = Int64.Parse(param[0]);

        ActionDetail ad = ActionModel.GetActionDetail(action_id, ActionModel.COMMAND_BRIEF);
        // Speed-up is offered only while the march is moving out or returning. Any other status
        // does nothing.
        if (ad.m_action_status == ActionDetail.ACTION_STATUS_MARSHING || ad.m_action_status == ActionDetail.ACTION_STATUS_RETURNING)
        {
            Hashtable speed_up_param = new Hashtable();
            speed_up_param.Add("action_id", action_id);
            speed_up_param.Add("action_callback", MsgHelper.Action("March", "action_refresh_march_list_page"));
            Hashtable callback_param = new Hashtable();
            // The list refresh that the speed-up window triggers gets re_pos false, whereas a
            // plain list refresh defaults to true.
            callback_param.Add("re_pos", false);
            speed_up_param.Add("callback_param", callback_param);
            MsgManager.Broadcast(MsgHelper.Action("SpeedUp", "action_open"), speed_up_param);
        }

        yield break;
    }

    IEnumerator action_recall_use_gem_btn(Hashtable map)
    {
        Transform button = (Transform)map["button"];
        List<string> param = Util.GetParamList(button.parent.parent.parent.parent.name);
        long action_id = Int64.Parse(param[0]);

        Hashtable forge_param = new Hashtable();
        forge_param.Add("status", (int)ForgeModel.UNLOCK_EQUIP_GRIDP_TYPE);
        forge_param.Add("action_id", action_id);
        // The follow-up action is addressed to m_cur_plugin and receives the outcome from the
        // window it opens.
        forge_param.Add("call_back", MsgHelper.Action(m_cur_plugin, "action_recall_use_gem_succ_callback"));
        forge_param.Add("item_id", ActionModel.RECALL_ACTION_ITEM_ID);
        MsgManager.Broadcast(MsgHelper.Action("ForgeUnlockEquipGride", "action_open"), forge_param);
        yield break;
    }

    IEnumerator action_recall_use_gem_succ_callback(Hashtable map)
    {
        // A map without "action_id" leaves the invalid id, and the request is still built from it.
        long cur_action_id = ActionDetail.INVALID_ACTION_ID;
        if (map.Contains("action_id"))
        {
            cur_action_id = (long)map["action_id"];
        }
        int recall_type = 0;
        if (map.ContainsKey("recall_type"))
        {
            recall_type = (int)map["recall_type"];
        }
        int item_id = ActionModel.RECALL_ACTION_ITEM_ID;
        int price = 0;
        // Only this recall type switches the payment. Item id -1 is sent with the recall item's
        // sale price; any other type sends the recall item id with price 0. For example, a
        // matching type yields (id, -1, sale price), and type 0 yields (id, RECALL_ACTION_ITEM_ID,
        // 0).
        if (recall_type == (int)ForgeModel.UNLOCK_EQUIP_GRIDP_TYPE)
        {
            item_id = -1;
            price = ItemModel.GetItemById(ActionModel.RECALL_ACTION_ITEM_ID).m_sale_price;
        }
        ActionDetail ad = ActionModel.GetActionDetail(cur_action_id, ActionModel.COMMAND_BRIEF);        
        MdNetParam net_param;
        // Rally leader and defend types dismiss the whole rally. Reinforce and merge types recall
        // through the rally's main action. Every other type uses the generic recall.
        if (ad.m_action_type == ActionDetail.RALLY_WAR_INITIATE || ad.m_action_type == ActionDetail.RALLY_WAR_DEFEND
           || ad.m_action_type == ActionDetail.RALLY_WAR_PROXY_INITIATE || ad.m_action_type == ActionDetail.RALLY_WAR_ANCIENT || ad.m_action_type == ActionDetail.RALLY_WAR_BOSS
           || ad.m_action_type == ActionDetail.CAPITAL_RALLY_INITIATE || ad.m_action_type == ActionDetail.CAPITAL_RALLY_DEFEND || ad.m_action_type == ActionDetail.CAPITAL_RALLY_PROXY_INITIATE)
        {
            net_param = RallyWarModel.RequestRallyDismiss(cur_action_id, item_id, price);
        }
        else if (ad.m_action_type == ActionDetail.RALLY_WAR_REAINFORCE || ad.m_action_type == ActionDetail.RALLY_WAR_MERGE)
        {
            ActionDetail rallyMainAction = RallyWarModel.GetRallyMainActionForReinforce(cur_action_id, 2);
            net_param = RallyWarModel.RequestRallyRecall(cur_action_id, rallyMainAction.m_action_id,
                                                   item_id, price);
        }
        else
        {
            net_param = ActionModel.RequestReCall(cur_action_id, item_id, price);
        }
        // The coroutine waits here until the request finishes, then reads its error code.
        yield return StartCoroutine(NetProtocol.SyncRequest(net_param));
        int err_code = NetProtocol.GetErrCode(net_param);

        // Only success refreshes the list. On any error nothing further happens here.
        if (err_code == ErrorCode.ERR_SUCCESS)
        {
            bool re_pos = false;
            if (m_open_from_troop_pop)
            {
                re_pos = true;
            }
            Hashtable open_param = new Hashtable();
            open_param.Add("re_pos", re_pos);
            MsgManager.Broadcast(MsgHelper.Action("March", "action_refresh_march_list_page"), open_param);
        }
    }


    IEnumerator action_recall_use_noting_btn(Hashtable map)
    {
        Transform button = (Transform)map["button"];
        List<string> param = Util.GetParamList(button.parent.parent.parent.parent.name);
        long action_id = Int64.Parse(param[0]);
        // The second name parameter is the action type and must parse as an int. It only picks the
        // prompt text.
        int action_type = Int32.Parse(param[1]);

        Hashtable call_param = new Hashtable();
        call_param.Add("action_id", action_id);

        Hashtable prompt_param = new Hashtable();
        prompt_param.Add("prompt_type", PromptInfoCtl.STATUS_CONFIRM_RECALL);
        prompt_param.Add("title", DocmData.GetLabel(43079));
        // Each of the six dragon types gets one content label and every other type gets the
        // default one.
        switch (action_type)
        {
            case ActionDetail.MANOR_DRAGON:
            case ActionDetail.CAPITAL_DRAGON:
            case ActionDetail.SUPER_MANOR_DRAGON:
            case ActionDetail.IRON_THRONE_DRAGON:
            case ActionDetail.FORTRESS_DRAGON:
            case ActionDetail.IRONTHRONE_DRAGON:
                prompt_param.Add("content", DocmData.GetLabel(36019));
                break;
            default:
                prompt_param.Add("content", DocmData.GetLabel(36018));
                break;
        }
        prompt_param.Add("left_btn_lb", DocmData.GetLabel(17));
        prompt_param.Add("right_btn_lb", DocmData.GetLabel(35));
        // Confirming calls action_recall_use_noting_succ_callback, which receives call_param and
        // so the action id.
        prompt_param.Add("right_callback", MsgHelper.Action(m_cur_plugin, "action_recall_use_noting_succ_callback"));
        prompt_param.Add("call_back_param", call_param);

        MsgManager.Broadcast(MsgHelper.Action("PromptInfo", "action_open"), prompt_param);

        yield break;
    }

    IEnumerator action_march_list_pos_btn(Hashtable map)
    {
        Transform button = (Transform)map["button"];
        // Unlike the other list buttons, this one reads the third ancestor's name.
        List<string> param = Util.GetParamList(button.parent.parent.parent.name);
        if (param.Count > 0)
        {
            long action_id = 0;
            // TryParse leaves 0 on bad input, and the "> 0" check then skips every branch, so a
            // malformed name does nothing.
            Int64.TryParse(param[0], out action_id);
            if (action_id > 0)
            {
                ActionDetail ad = ActionModel.GetActionDetail(action_id, ActionModel.MARCH_DETAIL);
                // Moving marches open TroopPop with the action. In-battle marches open the rally
                // war window. Any other status jumps the world map to the target.
                if (ad.m_action_status == ActionDetail.ACTION_STATUS_MARSHING || ad.m_action_status == ActionDetail.ACTION_STATUS_RETURNING)
                {
                    Hashtable open_param = new Hashtable();
                    open_param.Add("action", ad);
                    MsgManager.Broadcast(MsgHelper.Action("TroopPop", "action_open"), open_param);
                }
                else if (ad.m_action_status == ActionDetail.ACTION_STATUS_IN_BATTLE)
                {
                    int status = 0;
                    List<ActionDetail> mas = RallyWarModel.GetRallyWarDefend();
                    if (mas.Count > 0)
                    {
                        // status becomes 1 when at least one rally defend action exists, and stays
                        // 0 when the list is empty.
                        status = 1;
                    }
                    Hashtable param_open_rally = new Hashtable();
                    param_open_rally.Add("page_state", RallyWar.YUANJUN_PAGE);
                    param_open_rally.Add("status", status);
                    param_open_rally.Add("open_al", false);
                    // All windows are closed before RallyWar opens, so it is not stacked over this
                    // one.
                    MdUtil.CloseAllWindow();
                    MsgManager.Broadcast(MsgHelper.Action("RallyWar", "action_open"), param_open_rally);
                }
                else
                {
                    Coord coord = ad.m_target_crood;
                    MdUtil.CloseAllWindow();
                    // Passes the target server id, so the jump can land on another kingdom.
                    MdUtil.SwitchToWorldMap(ad.m_target_sid, coord.m_x, coord.m_y);
                }
            }
        }
        yield break;
    }

    IEnumerator action_detail_pos_btn(Hashtable map)
    {
        // Acts on the stored detail id with the same three branches as the list position button.
        if (m_cur_action_id > 0)
        {
            ActionDetail ad = ActionModel.GetActionDetail(m_cur_action_id, ActionModel.MARCH_DETAIL);
            if (ad.m_action_status == ActionDetail.ACTION_STATUS_MARSHING || ad.m_action_status == ActionDetail.ACTION_STATUS_RETURNING)
            {
                Hashtable open_param = new Hashtable();
                open_param.Add("action", ad);
                MsgManager.Broadcast(MsgHelper.Action("TroopPop", "action_open"), open_param);
            }
            else if (ad.m_action_status == ActionDetail.ACTION_STATUS_IN_BATTLE)
            {
                int status = 0;
                List<ActionDetail> mas = RallyWarModel.GetRallyWarDefend();
                if (mas.Count > 0)
                {
                    status = 1;
                }
                Hashtable param_open_rally = new Hashtable();
                param_open_rally.Add("page_state", RallyWar.YUANJUN_PAGE);
                param_open_rally.Add("status", status);
                param_open_rally.Add("open_al", false);
                MdUtil.CloseAllWindow();
                MsgManager.Broadcast(MsgHelper.Action("RallyWar", "action_open"), param_open_rally);

            }
            else
            {
                Coord coord = ad.m_target_crood;
                MdUtil.CloseAllWindow();
                // Unlike the list button, this call passes only the coordinates, with no server
                // id.
                MdUtil.SwitchToWorldMap(coord.m_x, coord.m_y);
            }
        }
        yield break;
    }

    IEnumerator action_detail_recall_use_gem_btn(Hashtable map)
    {
        Hashtable param = new Hashtable();
        param.Add("status", (int)ForgeModel.UNLOCK_EQUIP_GRIDP_TYPE);
        // The same payment flow as the list gem button, but for the march the detail page shows.
        param.Add("action_id", m_cur_action_id);
        param.Add("call_back", MsgHelper.Action(m_cur_plugin, "action_recall_use_gem_succ_callback"));
        param.Add("item_id", ActionModel.RECALL_ACTION_ITEM_ID);
        MsgManager.Broadcast(MsgHelper.Action("ForgeUnlockEquipGride", "action_open"), param);
        yield break;
    }

    IEnumerator action_detail_recall_use_noting_btn(Hashtable map)
    {
        ActionDetail ad = ActionModel.GetActionDetail(m_cur_action_id, ActionModel.MARCH_DETAIL);
        Hashtable param = new Hashtable();
        param.Add("action_id", m_cur_action_id);

        Hashtable prompt_param = new Hashtable();
        prompt_param.Add("prompt_type", PromptInfoCtl.STATUS_CONFIRM_RECALL);
        prompt_param.Add("title", DocmData.GetLabel(43079));

        // Text choice: dragon types sent by the local user get one label, dragon types from others
        // get a second, rally leader and defend types a third, and everything else the default.
        if ((ad.m_action_type == (int)MDActionType.ACTION_TYPE_MANOR_DRAGON || ad.m_action_type == (int)MDActionType.ACTION_TYPE_SUPER_MANOR_DRAGON 
            || ad.m_action_type == (int)MDActionType.ACTION_TYPE_FORTRESS_DRAGON || ad.m_action_type == (int)MDActionType.ACTION_TYPE_CAPITAL_DRAGON
            || ad.m_action_type == (int)MDActionType.ACTION_TYPE_IRON_THRONE_DRAGON || ad.m_action_type == (int)MDActionType.ACTION_TYPE_IRONTHRONE_DRAGON)
            && ad.m_source_user_id == UserData.GetUserId())
        {
            prompt_param.Add("content", DocmData.GetLabel(36019));
        }
        else if (ad.m_action_type == (int)MDActionType.ACTION_TYPE_MANOR_DRAGON || ad.m_action_type == (int)MDActionType.ACTION_TYPE_SUPER_MANOR_DRAGON
               || ad.m_action_type == (int)MDActionType.ACTION_TYPE_FORTRESS_DRAGON || ad.m_action_type == (int)MDActionType.ACTION_TYPE_CAPITAL_DRAGON 
            || ad.m_action_type == (int)MDActionType.ACTION_TYPE_IRON_THRONE_DRAGON || ad.m_action_type == (int)MDActionType.ACTION_TYPE_IRONTHRONE_DRAGON)
        {
            prompt_param.Add("content", DocmData.GetLabel(36021));
        }
        else if (ad.m_action_type == ActionDetail.RALLY_WAR_INITIATE || ad.m_action_type == ActionDetail.RALLY_WAR_DEFEND
            || ad.m_action_type == ActionDetail.RALLY_WAR_PROXY_INITIATE || ad.m_action_type == ActionDetail.RALLY_WAR_ANCIENT || ad.m_action_type == ActionDetail.RALLY_WAR_BOSS
           || ad.m_action_type == ActionDetail.CAPITAL_RALLY_INITIATE || ad.m_action_type == ActionDetail.CAPITAL_RALLY_DEFEND || ad.m_action_type == ActionDetail.CAPITAL_RALLY_PROXY_INITIATE)
        {
            prompt_param.Add("content", DocmData.GetLabel(43083));

        }
        else
        {
            prompt_param.Add("content", DocmData.GetLabel(36018));
        }
        prompt_param.Add("left_btn_lb", DocmData.GetLabel(17));
        prompt_param.Add("right_btn_lb", DocmData.GetLabel(35));
        prompt_param.Add("right_callback", MsgHelper.Action(m_cur_plugin, "action_recall_use_noting_succ_callback"));
        prompt_param.Add("call_back_param", param);

        MsgManager.Broadcast(MsgHelper.Action("PromptInfo", "action_open"), prompt_param);

        yield break;
    }

    IEnumerator action_detail_speed_up_btn(Hashtable map)
    {
        ActionDetail ad = ActionModel.GetActionDetail(m_cur_action_id, ActionModel.MARCH_DETAIL);
        if (ad.m_action_status == ActionDetail.ACTION_STATUS_MARSHING || ad.m_action_status == ActionDetail.ACTION_STATUS_RETURNING)
        {
            Hashtable param = new Hashtable();
            param.Add("action_id", ad.m_action_id);
            // Only the detail refresh is given as the callback, with no parameters, so it redraws
            // the march held in m_cur_action_id.
            param.Add("action_callback", MsgHelper.Action("March", "action_refresh_march_detail_page"));
            MsgManager.Broadcast(MsgHelper.Action("SpeedUp", "action_open"), param);
        }
        yield break;
    }

    /// <summary>
    /// Free recall: every rally and generic request gets item id -1 and price 0. Rally types are
    /// checked first, then each manor, super manor, fortress, iron throne and capital reinforce or
    /// dragon type goes to its own model's request. Anything unmatched falls through to the generic
    /// recall.
    /// </summary>
    IEnumerator action_recall_use_noting_succ_callback(Hashtable map)
    {
        long cur_action_id = ActionDetail.INVALID_ACTION_ID;
        if (map.Contains("action_id"))
        {
            cur_action_id = (long)map["action_id"];
        }
        // The type is read from the command brief, and the brief's m_action_id is what the
        // model-specific requests receive.
        ActionDetail ad = ActionModel.GetActionDetail(cur_action_id, ActionModel.COMMAND_BRIEF);
        MdNetParam net_param;

        if (ad.m_action_type == ActionDetail.RALLY_WAR_INITIATE || ad.m_action_type == ActionDetail.RALLY_WAR_DEFEND
            || ad.m_action_type == ActionDetail.RALLY_WAR_PROXY_INITIATE || ad.m_action_type == ActionDetail.RALLY_WAR_ANCIENT || ad.m_action_type == ActionDetail.RALLY_WAR_BOSS
           || ad.m_action_type == ActionDetail.CAPITAL_RALLY_INITIATE || ad.m_action_type == ActionDetail.CAPITAL_RALLY_DEFEND || ad.m_action_type == ActionDetail.CAPITAL_RALLY_PROXY_INITIATE)
        {
            net_param = RallyWarModel.RequestRallyDismiss(cur_action_id, -1, 0);
        }
        else if (ad.m_action_type == ActionDetail.RALLY_WAR_REAINFORCE || ad.m_action_type == ActionDetail.RALLY_WAR_MERGE)
        {
            ActionDetail rallyMainAction = RallyWarModel.GetRallyMainActionForReinforce(cur_action_id, 2);
            net_param = RallyWarModel.RequestRallyRecall(cur_action_id, rallyMainAction.m_action_id,
                                                   -1, 0);
        }
        else if (ad.m_action_type == (int)MDActionType.ACTION_TYPE_MANOR_REINFORCE)
        {
            net_param = ManorModel.RequestRecallReinforce(ad.m_action_id);
        }
        else if (ad.m_action_type == (int)MDActionType.ACTION_TYPE_SUPER_MANOR_REINFORCE)
        {
            net_param = SuperManorModel.RequestRecallReinforce(ad.m_action_id);
        }
        else if (ad.m_action_type == (int)MDActionType.ACTION_TYPE_FORTRESS_REINFORCE)
        {
            net_param = FortressModel.RequestRecallReinforce(ad.m_action_id);
        }
        else if (ad.m_action_type == (int)MDActionType.ACTION_TYPE_MANOR_DRAGON)
        {
            net_param = ManorModel.RequestRecallDragon(ad.m_action_id);
        }
        else if (ad.m_action_type == (int)MDActionType.ACTION_TYPE_SUPER_MANOR_DRAGON)
        {
            net_param = SuperManorModel.RequestRecallDragon(ad.m_action_id);
        }
        else if (ad.m_action_type == (int)MDActionType.ACTION_TYPE_FORTRESS_DRAGON)
        {
            net_param = FortressModel.RequestRecallDragon(ad.m_action_id);
        }
        else if (ad.m_action_type == (int)MDActionType.ACTION_TYPE_IRON_THRONE_REINFORCE)
        {
            net_param = IronThroneModel.RequestRecallReinforce(ad.m_action_id);
        }
        else if (ad.m_action_type == (int)MDActionType.ACTION_TYPE_IRON_THRONE_DRAGON)
        {
            net_param = IronThroneModel.RequestRecallDragon(ad.m_action_id);
        }
        else if (ad.m_action_type == ActionDetail.CAPITAL_REINFORCE)
        {
            net_param = CapitalModel.RequestRecallReinforce(ad.m_action_id);
        }
        else if (ad.m_action_type == ActionDetail.CAPITAL_DRAGON)
        {
            net_param = CapitalModel.RequestRecallDragon(ad.m_action_id);
        }
        else if (ad.m_action_type == (int)MDActionType.ACTION_TYPE_IRONTHRONE_REINFORCE)
        {
            net_param = IronThroneModel.RequestRecallReinforce(ad.m_action_id);
        }
        else if (ad.m_action_type == (int)MDActionType.ACTION_TYPE_IRONTHRONE_DRAGON)
        {
            net_param = IronThroneModel.RequestRecallDragon(ad.m_action_id);
        }
        else
        {
            net_param = ActionModel.RequestReCall(cur_action_id, -1, 0);
        }
        yield return StartCoroutine(NetProtocol.SyncRequest(net_param));
        int err_code = NetProtocol.GetErrCode(net_param);

        // Success handling matches the gem path: the list refreshes with re_pos taken from
        // m_open_from_troop_pop.
        if (err_code == ErrorCode.ERR_SUCCESS)
        {
            bool re_pos = false;
            if (m_open_from_troop_pop)
            {
                re_pos = true;
            }
            Hashtable open_param = new Hashtable();
            open_param.Add("re_pos", re_pos);
            MsgManager.Broadcast(MsgHelper.Action("March", "action_refresh_march_list_page"), open_param);
        }
    }

    IEnumerator action_march_list_location(Hashtable map)
    {
        string ss = (string)map["march_list_location"];
        int svr_id = 0;
        // The parser returns the coordinate and writes the server id through the ref argument,
        // starting from 0.
        Coord coord = Util.StringToKindomCoords(ss, ref svr_id);
        SwitchToWorldMap(coord, svr_id);
        yield break;
    }

    IEnumerator action_detail_info_target_loc(Hashtable map)
    {
        string ss = (string)map["detail_info_target_loc"];
        int svr_id = 0;
        Coord coord = Util.StringToKindomCoords(ss, ref svr_id);
        SwitchToWorldMap(coord, svr_id);
        yield break;
    }

    void SwitchToWorldMap(Coord coord, int server_id)
    {
        // All windows close before the map moves. The true flag is passed through unchanged to
        // MdUtil.SwitchToWorldMap.
        MdUtil.CloseAllWindow();
        MdUtil.SwitchToWorldMap(server_id, coord.m_x, coord.m_y, true);
    }
}
