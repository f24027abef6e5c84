/*
 * Collects the parameters for renaming a preset or a troop plan, opens the rename view, checks the
 * typed name and sends the rename request. The parameters live in static fields, so a key missing
 * from a later open keeps the value from an earlier one. action_open writes rename_type and name
 * back into the table, so the view can always read them. On success, action_confirm_btn sends one
 * synchronous request for the rename type, broadcasts the caller's callback action and closes the
 * window.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlanRenameCtl : WindowBaseCtl
{
    private static Hashtable action_hash;

    private static int m_id;

    private static string m_name;

    private static RENAME_TYPE m_rename_type;

    /// <summary>
    /// While this is empty, a successful rename broadcasts no callback.
    /// </summary>
    private static string action_name = string.Empty;

    public override IEnumerator action_open(Hashtable hash_param)
    {
        yield return StartCoroutine(base.action_open(hash_param));
        if (!base.gameObject.activeSelf)
        {
            base.gameObject.SetActive(true);
        }
        if (hash_param.Contains("callback"))
        {
            action_name = (string)hash_param["callback"];
        }
        if (hash_param.Contains("callback_param"))
        {
            action_hash = (Hashtable)hash_param["callback_param"];
        }
        if (hash_param.Contains("id"))
        {
            m_id = (int)hash_param["id"];
        }
        if (hash_param.Contains("name"))
        {
            m_name = (string)hash_param["name"];
        }
        if (hash_param.Contains("rename_type"))
        {
            m_rename_type = (RENAME_TYPE)hash_param["rename_type"];
        }
        AddParam(hash_param, "rename_type", m_rename_type);
        AddParam(hash_param, "name", m_name);
        RenderView(hash_param);
    }

    public override IEnumerator action_close(Hashtable hash_param)
    {
        RenderView(hash_param);
        yield break;
    }

    private IEnumerator action_close_btn(Hashtable hash_param)
    {
        MsgManager.Broadcast(MsgHelper.Action("PlanRename", "action_close"), null);
        yield break;
    }

    private IEnumerator action_confirm_btn(Hashtable hash_param)
    {
        if (m_rename_type == RENAME_TYPE.PRESET && MsgUtil.HasCrystalPresetBuffPop())
        {
            yield break;
        }
        string new_name = (string)hash_param["label"];
        // The order of checks matters. A name that fails Util.CheckInputName with argument 3 shows
        // error 10123 before the unchanged-name check can show 10032. Either way no request is
        // sent.
        if (Util.CheckInputName(new_name, 3) != EnumErrType.none)
        {
            SetErrorWindow(DocmData.GetErrorDesc(10123));
            yield break;
        }
        if (new_name.Equals(m_name))
        {
            SetErrorWindow(DocmData.GetErrorDesc(10032));
            yield break;
        }
        MdNetParam mdnp = null;
        if (m_rename_type == RENAME_TYPE.PRESET)
        {
            mdnp = EquipmentModel.RequestCrystalPresetRename(m_id, new_name);
        }
        else if (m_rename_type == RENAME_TYPE.TROOP_PLAN)
        {
            mdnp = TroopPresetModel.RequestRenameTroopPreset(m_id, new_name);
        }
        yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));
        int error_code = NetProtocol.GetErrCode(mdnp, true);
        // Any nonzero error code leaves the window open and broadcasts nothing, so the user can
        // edit the name and confirm again.
        if (error_code == 0)
        {
            if (action_name != string.Empty)
            {
                // A caller that gave a callback but no callback_param still gets a broadcast,
                // carrying a new empty table.
                if (action_hash != null)
                {
                    MsgManager.Broadcast(action_name, action_hash);
                }
                else
                {
                    MsgManager.Broadcast(action_name, new Hashtable());
                }
            }
            MsgManager.Broadcast(MsgHelper.Action("PlanRename", "action_close"), null);
        }
    }

    private void SetErrorWindow(string content, int status = 0)
    {
        // The error window receives a status, which is 0 unless one is given, and the message
        // text.
        Hashtable hashtable = new Hashtable();
        hashtable.Add("status", status);
        hashtable.Add("content", content);
        MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), hashtable);
    }
}
