/*
 * Drives a confirm-style tip window. Opening and closing render the view after the base step, and
 * each close also clears the shared PopTipsCtl.PopTipsShowing flag. The OK button asks the
 * AllianceRecommend plugin to open and then closes this window. The close button only closes it.
 */
using System.Collections;


/// <summary>
/// 盟聯退出驗證
/// </summary>
public class AllianceNewhandQuitTipCtl : WindowBaseCtl
{
    private IEnumerator action_init(Hashtable hash_param)
    {
        yield return StartCoroutine(base.action_init(hash_param));
    }

    public override IEnumerator action_open(Hashtable hash_param)
    {
        yield return StartCoroutine(base.action_open(hash_param));
        RenderView(hash_param);
    }

    public override IEnumerator action_close(Hashtable hash_param)
    {
        yield return StartCoroutine(base.action_close(hash_param));
        RenderView(hash_param);
        // Resets the static flag shared with PopTipsCtl on every close, whichever button led here.
        PopTipsCtl.PopTipsShowing = false;
    }

    /// <summary>
    /// 確認
    /// </summary>
    public IEnumerator action_ok_btn(Hashtable hash_param)
    {
        // Both requests go out as MsgManager broadcasts: the recommend window is asked to open
        // first, then this window is asked to close.
        MsgManager.Broadcast(MsgHelper.Action("AllianceRecommend", "action_open"), new Hashtable());
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());
        yield break;
    }

    /// <summary>
    /// 關閉
    /// </summary>
    public IEnumerator action_close_btn(Hashtable hash_param)
    {
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());
        yield break;
    }
}
