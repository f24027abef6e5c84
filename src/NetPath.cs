/// <summary>
/// Request types (the queue a request waits in, NetParam.m_request_type) of the troop requests.
/// </summary>
public class NetPath
{
    /// <summary>
    /// The base queue (0) of the player's own actions: the request is queued and sent in turn by
    /// SocketNet.SendRequest, and its success refreshes the login and action tables
    /// (DataRefreshCtl.action_request_suc).
    /// </summary>
    public const int NET_SEND_LATER = 0;
}
