using System.Collections;

/// <summary>
/// Pushes that change the player's resources ("resource"): the resource header is refreshed
/// from them. isEmpty is false while such a refresh is under way.
/// </summary>
public class ResourceUpdateModule
{
    private const string KEY_RESOURCE = "resource";

    private int m_updating = 0;

    public bool canPush(Hashtable data)
    {
        if (data == null || !data.ContainsKey(KEY_RESOURCE))
        {
            return false;
        }
        m_updating++;
        Hashtable resource = data[KEY_RESOURCE] as Hashtable;
        MsgManager.Broadcast("system:action_res_header_update", resource != null ? resource : new Hashtable());
        m_updating--;
        return true;
    }

    public bool isEmpty()
    {
        return m_updating == 0;
    }
}
