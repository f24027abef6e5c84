using System.Collections;

/// <summary>
/// The notices on the main screen's menu: refreshed after every push, and the alliance one
/// refreshed when the alliance's functions have been seen.
/// </summary>
public class NoticeMainModule
{
    public void checkNoticeMain()
    {
        MsgManager.Broadcast(MsgHelper.Action("MainMetro", "action_update_icon_status"), new Hashtable());
    }

    public void delAllianceFuncNotice()
    {
        MsgManager.Broadcast(MsgHelper.Action("MainMetro", "action_refresh_alliance_count"), new Hashtable());
    }
}
