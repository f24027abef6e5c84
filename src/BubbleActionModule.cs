using System.Collections;

/// <summary>
/// Pushes that change the bubbles over the city's buildings ("bubble"): the main scene is asked to
/// draw its buildings again.
/// </summary>
public class BubbleActionModule
{
    private const string KEY_BUBBLE = "bubble";

    public void addBubbleList(Hashtable data)
    {
        if (data == null || !data.ContainsKey(KEY_BUBBLE))
        {
            return;
        }
        MsgManager.Broadcast(MsgHelper.Action("Main", "action_update_sceneinfo"), new Hashtable());
    }
}
