using System.Collections;

/// <summary>
/// The forced task guide: checkForceGuide notes whether the tasks call for it now, and
/// showGuideNow opens it once.
/// </summary>
public class BaseGuideModule
{
    private bool m_need_guide = false;

    public void checkForceGuide()
    {
        m_need_guide = TaskModel.CheckTaskGuideForce();
    }

    public void showGuideNow()
    {
        if (!m_need_guide)
        {
            return;
        }
        m_need_guide = false;
        MsgManager.Broadcast(MsgHelper.Action("QuestGuide", "action_open"), new Hashtable());
    }
}
