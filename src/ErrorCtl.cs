using System.Collections;

/// <summary>
/// The names of the Error window (the message box that every part opens with "Error:action_open"):
/// its plugin name and the "status" of its open params. VALID is the plain box whose buttons work;
/// INVALID a box whose retry is of no use, which offers only the mail to support. Its "ok_btn" closes
/// it and broadcasts "ok_callback" (with "ok_param"), "right_callback" for a two-button box
/// (ERROR_BUTTON_NUM.WITH_TWO_BUTTON, its right button), or "confirm" for a CONFIRM_OK_OR_CANCEL
/// question; its "cancel_btn" (the left one) closes it and broadcasts "cancel_callback" or
/// "left_callback".
/// </summary>
public class ErrorCtl : WindowBaseCtl
{
    public const string plugin_name = Const.DIR_ERROR;

    public enum STATUS
    {
        VALID = ERROR_STATUS_TYPE.OTHER,
        INVALID = 2,
    }

    private string m_ok_callback;
    private string m_cancel_callback;
    private Hashtable m_ok_param = new Hashtable();

    public override IEnumerator action_open(Hashtable map)
    {
        yield return StartCoroutine(base.action_open(map));
        m_ok_callback = map.ContainsKey("ok_callback") ? (string)map["ok_callback"] : map.ContainsKey("right_callback") ? (string)map["right_callback"] : (string)map["confirm"];
        m_cancel_callback = map.ContainsKey("cancel_callback") ? (string)map["cancel_callback"] : (string)map["left_callback"];
        m_ok_param = map.ContainsKey("ok_param") ? (Hashtable)map["ok_param"] : new Hashtable();
        RenderView(map);
    }

    public override IEnumerator action_close(Hashtable map)
    {
        RenderView(map);
        yield break;
    }

    IEnumerator action_ok_btn(Hashtable map)
    {
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());
        if (!string.IsNullOrEmpty(m_ok_callback))
        {
            MsgManager.Broadcast(m_ok_callback, m_ok_param);
        }
        yield break;
    }

    IEnumerator action_cancel_btn(Hashtable map)
    {
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());
        if (!string.IsNullOrEmpty(m_cancel_callback))
        {
            MsgManager.Broadcast(m_cancel_callback, new Hashtable());
        }
        yield break;
    }

    /// <summary>
    /// The OK of a failed request's box (DataRefreshCtl): the game loads again.
    /// </summary>
    IEnumerator action_err_reload(Hashtable map)
    {
        MsgManager.Broadcast(MsgHelper.Action("system", "reload"), null);
        yield break;
    }
}
