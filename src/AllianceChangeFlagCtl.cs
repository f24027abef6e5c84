/*
 * Controls the alliance flag change window. action_open gathers the options it was given, the flag
 * icon list, a gem value and the alliance's current flag id, then hands them to the view through
 * AddParam and RenderView. Clicking a list item or swiping the big icon reaches AddButtonParam,
 * which reads the item index and flag id back out of the transform name and records the picked id.
 * The buy button sends a change request only when the picked id differs from the current one; on
 * success it reopens the window with flag_change set, and closing then broadcasts the Alliance
 * window's action_open.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class AllianceChangeFlagCtl : WindowBaseCtl
{
    /// <summary>
    /// Flag id the alliance had when the window opened; m_last_select_id below holds the id the
    /// user last picked.
    /// </summary>
    private int m_flag_icon_id;
    private bool m_change;

    /// <summary>
    /// Message name to broadcast when the window closes; empty means no broadcast.
    /// </summary>
    private string callback = string.Empty;
    private int m_last_select_id = 1;

    public AllianceChangeFlagCtl()
        : base()
    {
    }

    public override IEnumerator action_open(Hashtable hash_param)
    {
        // Lets the base controller finish its opening work before the window's own parameters are
        // read.
        yield return StartCoroutine(base.action_open(hash_param));

        if (!gameObject.activeSelf)
            gameObject.SetActive(true);

        bool can_edit = true;

        if (hash_param.ContainsKey("can_edit"))
        {
            can_edit = (bool)hash_param["can_edit"];
        }

        if (hash_param.ContainsKey("callback"))
        {
            callback = (string)hash_param["callback"];
        }
        else
        {
            callback = string.Empty;
        }

        // Reset on every open, so only an open that passes flag_change = true makes the close
        // reopen the Alliance window.
        m_change = false;

        if (hash_param.ContainsKey("flag_change"))
        {
            m_change = (bool)hash_param["flag_change"];
        }

        List<SelectIconItem> icon_list = AllianceModel.GetAllianceFlagIconList();

        int gems = GameData.GetBasicFactor(46);

        // The current and picked ids both start at the alliance's flag, so the buy button does
        // nothing until a different flag is picked.
        int idx = AllianceModel.GetSelfAlliance().m_flag_id;

        m_flag_icon_id = idx;

        m_last_select_id = idx;

        AddParam(hash_param, "gems", gems);
        AddParam(hash_param, "icon_list", icon_list);
        AddParam(hash_param, "select_idx", idx);
        AddParam(hash_param, "can_edit", can_edit);

        RenderView(hash_param);

        yield break;
    }

    public override IEnumerator action_close(Hashtable hash_param)
    {
        ClearParam(hash_param);
        // The stored callback is broadcast with a null parameter table.
        if (!string.IsNullOrEmpty(callback))
        {
            MsgManager.Broadcast(callback, null);
        }
        // After a successful change the Alliance window is opened again with re_pos = false.
        if (m_change)
        {
            Hashtable hash = new Hashtable();
            hash.Add("re_pos", false);
            MsgManager.Broadcast(MsgHelper.Action("Alliance", "action_open"), hash);
        }

        RenderView(hash_param);

        yield break;
    }

    #region view_trigger

    private IEnumerator action_topright_button(Hashtable hash_param)
    {
        MsgManager.Broadcast(MsgHelper.Action("AllianceChangeFlag", "action_close"), null);
        yield break;
    }

    private IEnumerator action_buy_use_btn(Hashtable hash_param)
    {
        // Picking the flag already in use sends no request.
        if (m_last_select_id == m_flag_icon_id)
            yield break;

        int new_icon_id = m_last_select_id;
        int gems = GameData.GetBasicFactor(46);

        // Sends the picked id, the value 1 and the gem value, and waits for the synchronous reply
        // before reading its error code.
        MdNetParam mdnp = AllianceModel.RequestChangeAllianceFlagIcon(new_icon_id, 1, gems);
        yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));

        int error_code = NetProtocol.GetErrCode(mdnp);

        // Only error code 0 reacts; on other codes the window stays as it is.
        if (error_code == 0)
        {
            Hashtable hash = new Hashtable();
            hash.Add("callback", callback);
            hash.Add("flag_change", true);
            // Reopening runs action_open again, which resets both ids from the alliance's flag id
            // and keeps the same callback.
            MsgManager.Broadcast(MsgHelper.Action("AllianceChangeFlag", "action_open"), hash);
        }
    }

    private IEnumerator action_use_btn(Hashtable hash_param)
    {
        yield break;
    }

    private IEnumerator action__d__d_flag_change_list_item(Hashtable hash_param)
    {
        if (AddButtonParam(hash_param))
        {
            RenderView(hash_param);
        }

        yield break;
    }

    private IEnumerator action_drag_big_icon(Hashtable hash_param)
    {
        if (AddButtonParam(hash_param))
        {
            RenderView(hash_param);
        }

        RenderView(hash_param);

        yield break;
    }

    /// <summary>
    /// Item names carry the index first and the flag id second, as the view's SetIconItemValue
    /// writes them. Names with fewer than two parameters return false so nothing is redrawn, and
    /// int.Parse throws if either one is not numeric.
    /// </summary>
    private bool AddButtonParam(Hashtable hash_param)
    {
        Transform button = (Transform)hash_param["button"];

        List<string> params_list = Util.GetParamList(button.name);

        if (params_list.Count <= 1)
        {
            return false;
        }

        int cur_select_idx = int.Parse(params_list[0]);
        int cur_select_id = int.Parse(params_list[1]);

        m_last_select_id = cur_select_id;

        // Clears the parameters of an earlier render before cur_idx and cur_id are added for the view.
        ClearParam(hash_param);

        AddParam(hash_param, "cur_idx", cur_select_idx);
        AddParam(hash_param, "cur_id", cur_select_id);

        return true;
    }
    #endregion
}
