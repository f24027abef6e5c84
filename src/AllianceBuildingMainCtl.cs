using System.Collections;

/// <summary>
/// Controller of the alliance buildings window: its war (buff) and resource pages, which the view
/// fills from AllianceBuildingModel and refreshes through action_refresh.
/// </summary>
public class AllianceBuildingMainCtl : WindowBaseCtl
{
    /// <summary>
    /// Name this window is registered under (GamePlugin).
    /// </summary>
    public const string plugin_name = "AllianceBuildingMain";

    public override IEnumerator action_open(Hashtable hash_param)
    {
        yield return StartCoroutine(base.action_open(hash_param));
        RenderView(hash_param);
    }

    public override IEnumerator action_close(Hashtable hash_param)
    {
        RenderView(hash_param);
        yield break;
    }

    public IEnumerator action_back_btn(Hashtable hash_param)
    {
        MsgManager.Broadcast(MsgHelper.Action(plugin_name, "action_close"), null);
        yield break;
    }

    public IEnumerator action_refresh(Hashtable hash_param)
    {
        RenderView(hash_param);
        yield break;
    }

    public IEnumerator action_buff_building_group_btn(Hashtable hash_param)
    {
        RenderView(hash_param);
        yield break;
    }

    public IEnumerator action_resource_building_group_btn(Hashtable hash_param)
    {
        RenderView(hash_param);
        yield break;
    }
}
