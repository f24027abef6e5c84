/*
 * Controls the post-notice window. Open and close first run the base class coroutine, then render
 * the view. The cancel button only broadcasts this plugin's close. The send button trims the
 * "alliance_desc" text. Non-empty text is sent as a message-wall add request and awaited; on
 * success the alliance comment list is refreshed and the window closes. Blank text opens the Error
 * window with error description 10201.
 */
using System.Collections;
using UnityEngine;

// 发布公告
public class PostNoticeCtl : WindowBaseCtl
{
    //===================================
    IEnumerator action_init(Hashtable hash_param)
    {
        yield return StartCoroutine(base.action_init(hash_param));
    }

    // 打开页面
    public override IEnumerator action_open(Hashtable hash_param)
    {
        yield return StartCoroutine(base.action_open(hash_param));
        RenderView(hash_param);
    }

    // 关闭弹窗
    public override IEnumerator action_close(Hashtable hash_param)
    {
        yield return StartCoroutine(base.action_close(hash_param));
        RenderView(hash_param);
    }

    // 取消按钮
    public IEnumerator action_close_btn(Hashtable hash_param)
    {
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"));
        yield break;
    }

    // 发送
    public IEnumerator action_send_btn(Hashtable hash_param)
    {
        string content = (string)hash_param["alliance_desc"];
        // Trim makes whitespace-only text such as "   " count as empty, so it takes the error
        // branch instead of being sent.
        if (!string.IsNullOrEmpty(content.Trim()))
        {
            MdNetParam mdnp = AllianceModel.RequestMessageWallAdd(content);
            yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));
            int err_code = NetProtocol.GetErrCode(mdnp);
            // A non-zero error code leaves the window open, and nothing more is broadcast here.
            if (err_code == 0)
            {
                // The comment list refresh is broadcast before this window's close.
                MsgManager.Broadcast(MsgHelper.Action("Alliance", "action_refresh_comment_list"));
                MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"));
            }
        }
        else
        {
            Hashtable hash = new Hashtable();
            hash.Add("content", DocmData.GetErrorDesc(10201));
            MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), hash);
        }
    }
}
