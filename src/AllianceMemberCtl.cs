using System.Collections;

/// <summary>
/// Controller of the AllianceMember window (the alliance's member list): it opens and closes the
/// window, by its close button too; other windows use its name to open it.
/// </summary>
public class AllianceMemberCtl : WindowBaseCtl
{
    /// <summary>
    /// Name this window is registered under (GamePlugin).
    /// </summary>
    public const string plugin_name = "AllianceMember";

    public override IEnumerator action_open(Hashtable map)
    {
        yield return StartCoroutine(base.action_open(map));
        RenderView(map);
    }

    public override IEnumerator action_close(Hashtable map)
    {
        RenderView(map);
        yield break;
    }

    public IEnumerator action_close_btn(Hashtable map)
    {
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());
        yield break;
    }
}
