/*
 * Controls the alliance description window. Opening hands the player's own alliance detail to the
 * view. The edit button only re-renders, so the view can switch to edit mode. Saving sends a
 * change request only when the text differs from the stored description. Cancel, an unchanged save
 * and a successful save all reopen the window, which reads the stored alliance again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AllianceDescriptionCtl : WindowBaseCtl
{
	public override IEnumerator action_open(Hashtable map)
    {
        yield return StartCoroutine(base.action_open(map));
        AllianceDetail cur_detail = AllianceModel.GetSelfAlliance();
        AddParam(map, "alliance_detail", cur_detail);
        RenderView(map);
    }

    public override IEnumerator action_close(Hashtable map)
    {
        RenderView(map);
        yield break;
    }

    IEnumerator action_desc_edit_btn(Hashtable param)
    {
        RenderView(param);
        yield break;
    }

    IEnumerator action_close_button(Hashtable param)
    {
        ClearParam(param);
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());
        yield break;
    }

    public IEnumerator action_desc_cancel_button(Hashtable map)
    {
        // Reopening with an empty table reloads the stored description, so the text edited in the
        // view is replaced.
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_open"), new Hashtable());
        RenderView(map);
        yield break;
    }

    public IEnumerator action_desc_save_button(Hashtable map)
    {
        // Unchanged text skips the request and simply reopens. A non-zero error code closes the
        // window instead of reopening it.
        string cur_text = (string)map["alliance_desc_lb"];
        string str = AllianceModel.GetSelfAlliance().m_desc;
        
        if (cur_text != str)
        {
			MdNetParam param = AllianceModel.RequestChangeDescription(cur_text);
			yield return StartCoroutine(NetProtocol.SyncRequest(param));
            int ret = NetProtocol.GetErrCode(param);
            if (ret != 0)
            {
                MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());
                yield break;
            }
        }
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_open"), new Hashtable());
        yield break;
    }
}
