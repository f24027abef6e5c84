/*
 * Controls the alliance details window for any alliance. It opens either by fetching an alliance
 * by id from the server or from a brief passed in. It keeps that brief for the buttons that mail
 * the leader, list members, open diplomacy, show the leader's profile or request to join. On close
 * it broadcasts an optional callback message supplied by the opener. Init forwards diplomacy
 * changes from the data channel to this window, where they close it. A join request either moves
 * the player into the alliance view and reloads the map, or closes the details, recommend and
 * alliance windows.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AllianceDetailsCtl : WindowBaseCtl
{
    /// <summary>
    /// Replaced on every open. The button actions read its id, owner and newhand fields, so they
    /// use whatever the last open loaded.
    /// </summary>
    private AllianceBrief m_al_brief;
    /// <summary>
    /// Message and parameters broadcast when the window closes. They are reset on each open, so a
    /// callback from an earlier opener is not repeated.
    /// </summary>
    private string m_action_callback;
    private Hashtable m_call_back_param;

    public static void Init()
    {
        MsgManager.AddListener(MsgHelper.Action("data", "action_alliance_diplomacy_change"),
        MsgHelper.Action("AllianceDetails", "action_alliance_diplomacy_change"));
    }

    public override IEnumerator action_open(Hashtable map)
    {
        yield return StartCoroutine(base.action_open(map));
        int aid = -1;
        m_action_callback = string.Empty;
        if (map.ContainsKey("callback"))
        {
            m_action_callback = (string)map["callback"];
        }
        m_call_back_param = new Hashtable();
        if (map.ContainsKey("callback_param"))
        {
            m_call_back_param = (Hashtable)map["callback_param"];
        }
        m_al_brief = new AllianceBrief();
        // An aid takes priority over a passed brief. A failed fetch closes the window before
        // anything is rendered.
        if (map.Contains("aid"))//如果含有id，发送请求
        {
            aid = (int)map["aid"];
            MdNetParam mdnp = AllianceModel.RequestAllianceInfo(aid);
            yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));
            bool has_net_error = (NetProtocol.GetErrCode(mdnp) == 0) ? false : true;
            if (has_net_error == false)
            {
                m_al_brief = AllianceModel.GetOtherAllianceBrief();
            }
            else
            {
                MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"));
                yield break;
            }
        }
        else//如果不含有，则通过brief打开窗口
        {
            // With neither aid nor alliance_brief, the coroutine ends without rendering, so the
            // view is not filled.
            if (map.ContainsKey("alliance_brief"))
                m_al_brief = (AllianceBrief)map["alliance_brief"];
            else
                yield break;
        }

        AddParam(map, "alliance_brief", m_al_brief);
        RenderView(map);
    }

    public override IEnumerator action_close(Hashtable map)
    {
        // Fires the opener's callback before re-rendering; an empty callback string sends nothing.
        if (string.IsNullOrEmpty(m_action_callback) == false)
        {
            MsgManager.Broadcast(m_action_callback, m_call_back_param);
        }
        RenderView(map);
        yield break;
    }

    public IEnumerator action_alliance_diplomacy_change(Hashtable map)
    {
        // Reached through the listener set up in Init, so any diplomacy change closes this window
        // and fires its close callback.
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"));
        yield break;
    }

    public IEnumerator action_close_button(Hashtable map)
    {
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"));
        yield break;
    }

    public IEnumerator action_mail_leader_btn(Hashtable map)
    {
        List<string> l = new List<string>();
        l.Add(m_al_brief.m_owner_name);
        Hashtable ht = new Hashtable();
        // The mail window opens addressed to the leader alone, with the address field not
        // editable.
        ht.Add("can_addr_edit", false);
        ht.Add("address_list", l);
        ht.Add("type", MAIL_SEND_TYPE.PLAYER_TO_PLAYERS);
        MsgManager.Broadcast(MsgHelper.Action("MailWrite", "action_open"), ht);
        yield break;
    }

    public IEnumerator action_show_members_btn(Hashtable map)
    {
        Hashtable param = new Hashtable();
        param.Add("top", true);
        param.Add("aid", m_al_brief.m_id);
        param.Add("newhand_alliance", m_al_brief.m_for_newhand);
        MsgManager.Broadcast(MsgHelper.Action("AllianceMember", "action_open"), param);
        yield break;
    }

    public IEnumerator action_diplomacy_btn(Hashtable map)
    {
        Hashtable ht = new Hashtable();
        ht.Add("aid", m_al_brief.m_id);
        // The relation is looked up from the model for this alliance id at click time, not taken
        // from the brief.
        ht.Add("al_relation", AllianceModel.GetAllianceRelation(m_al_brief.m_id));
        ht.Add("owner_id", m_al_brief.m_owner_id);
        MsgManager.Broadcast(MsgHelper.Action("AllianceDiplomacy", "action_open"), ht);
        yield break;
    }

    public IEnumerator action_leader_detail_btn(Hashtable map)
    {
        Hashtable param = new Hashtable();
        param.Add("player_id", m_al_brief.m_owner_id);
        MsgManager.Broadcast(MsgHelper.Action("PlayerInfo", "action_open"), param);
        yield break;
    }

    public IEnumerator action_can_request_to_jion_btn(Hashtable map)
    {
        MdNetParam mdnp = AllianceModel.RequestJoin(m_al_brief.m_id);
        yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));
        bool has_net_error = (NetProtocol.GetErrCode(mdnp) == 0) ? false : true;
        if (has_net_error == false)
        {
            // A zero error code alone does not decide the outcome; HasJoin does. If it is true,
            // all windows close, the alliance window opens with back set to true, and the map
            // cache is cleared before a fresh map request. Otherwise the details, recommend and
            // alliance windows are closed.
            bool join_success = AllianceModel.HasJoin();
            if (join_success == true)
            {
                MdUtil.CloseAllWindow(string.Empty);
                Hashtable ht = new Hashtable();
                ht.Add("back", true);
                MsgManager.Broadcast(MsgHelper.Action("Alliance", "action_open"), ht);
                MapModel.ClearCache();
                MsgManager.Broadcast("system:action_logic_get_map", new Hashtable());
            }
            else
            {
                MsgManager.Broadcast(MsgHelper.Action("AllianceDetails", "action_close"), new Hashtable());
                MsgManager.Broadcast(MsgHelper.Action("AllianceRecommend", "action_close"));
                MsgManager.Broadcast(MsgHelper.Action("Alliance", "action_close"));
            }
        }
        else
        {
            // On a network error only this window closes.
            MsgManager.Broadcast(MsgHelper.Action("AllianceDetails", "action_close"), new Hashtable());
        }
    }
}
