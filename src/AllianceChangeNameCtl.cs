/*
 * Controls the window for renaming the player's own alliance or changing its nick name. Opening
 * takes a status, defaulting to 0, which the view turns into a request for the name page (0) or
 * the nick name page (1). Each page action adds the current value and the price before rendering.
 * Each submit button checks the typed text locally, sends a change request, and closes the window
 * when the error code is zero. Errors are shown by broadcasting to the Error window rather than
 * through this window's view.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AllianceChangeNameCtl : WindowBaseCtl
{
    public override IEnumerator action_open(Hashtable hash_param)
    {
        yield return StartCoroutine(base.action_open(hash_param));
        // Defaults to 0 when the caller passes no status, so the view's switch opens the name
        // page.
        int statuse = 0;
        if (hash_param.ContainsKey("status"))
        {
            statuse = (int)hash_param["status"];
        }
        AddParam(hash_param, "status", statuse);
        RenderView(hash_param);
        yield break;
    }

    public override IEnumerator action_close(Hashtable hash_param)
    {
        ClearParam(hash_param);
        RenderView(hash_param);
        yield break;
    }

    IEnumerator action_close_btn(Hashtable hash_param)
    {
        // Requests this window's own action_close through MsgManager with a fresh empty table
        // instead of reusing hash_param.
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());
        yield break;
    }

    IEnumerator action_change_name_page(Hashtable hash_param)
    {
        // The price argument matches the status value used for this page: 0 here, 1 for the nick
        // name page. Both pages put the current value under "notice", which the view pre-fills and
        // later compares against.
        int Money = AllianceModel.GetChangeNamePrice(0);
        string notice = AllianceModel.GetSelfAlliance().m_name;
        AddParam(hash_param, "price", Money);
        AddParam(hash_param, "notice", notice);
        RenderView(hash_param);
        yield break;
    }

    IEnumerator action_change_nick_name_page(Hashtable hash_param)
    {
        int Money = AllianceModel.GetChangeNamePrice(1);
        string nickname = AllianceModel.GetSelfAlliance().m_nick_name;
        AddParam(hash_param, "price", Money);
        AddParam(hash_param, "notice", nickname);
        RenderView(hash_param);
        yield break;
    }

    IEnumerator action_change_name_btn(Hashtable hash_param)
    {
        // Reads the text the view submitted under the label key. An unchanged name is rejected
        // before any format check or request.
        string name = (string)hash_param["change_name_label"];
        if (name == AllianceModel.GetSelfAlliance().m_name)
        {
            SetErrorWindow(DocmData.GetErrorDesc(10032));
            yield break;
        }
        // Any result other than none shows the same error text, whichever check failed.
        EnumErrType err_type = Util.CheckInputName(name, 3);
        bool hasError = err_type != EnumErrType.none ? true : false;
        if (hasError == true)
        {
            SetErrorWindow(DocmData.GetErrorDesc(10008));
        }
        else
        {
            //发送改名请求，逻辑判断
            MdNetParam mdp = AllianceModel.RequestChangeAlName(name);
            // Waits for the server reply. On a non-zero error code the window stays open and
            // nothing more happens here.
            yield return StartCoroutine(NetProtocol.SyncRequest(mdp));
            int ret = NetProtocol.GetErrCode(mdp);
            if (ret == 0)
            {
                MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());
            }
        }
    }

    IEnumerator action_change_nick_name_btn(Hashtable hash_param)
    {
        string nick_name = (string)hash_param["change_nick_name_label"];
        if (nick_name == AllianceModel.GetSelfAlliance().m_nick_name)
        {
            SetErrorWindow(DocmData.GetErrorDesc(10032));
            yield break;
        }
        // Nick names go through their own checker with no extra argument, and a failure shows a
        // different error text than names do.
        EnumErrType err_type = Util.CheckInputNickName(nick_name);
        bool hasError = err_type != EnumErrType.none ? true : false;
        if (hasError == true)
        {
            SetErrorWindow(DocmData.GetErrorDesc(10148));
        }
        else
        {
            //发送改名请求，逻辑判断
            MdNetParam mdp = AllianceModel.RequestChangeAlNickName(nick_name);
            yield return StartCoroutine(NetProtocol.SyncRequest(mdp));
            int ret = NetProtocol.GetErrCode(mdp);
            if (ret == 0)
            {
                MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());
            }
        }
    }

    /// <summary>
    /// Status defaults to 0 and is sent to the Error window with the message text. Each call builds
    /// a fresh table.
    /// </summary>
    void SetErrorWindow(string content, int status = 0)
    {
        Hashtable hash_param = new Hashtable();
        hash_param.Add("status", status);
        hash_param.Add("content", content);
        MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), hash_param);
    }
}
