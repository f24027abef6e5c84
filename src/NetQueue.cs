using System.Collections.Generic;

/// <summary>
/// The requests of one request type waiting to be sent. SocketNet sends one at a time per type:
/// GetRequest takes the oldest and closes the queue until SetCanRequest reopens it (the reply
/// came in or the request timed out). The Clear* methods drop waiting requests only, never the
/// one on its way, and return the dropped ones so that SocketNet can end their sessions.
/// </summary>
public class NetQueue
{
    private List<NetParam> m_request_list = new List<NetParam>();
    private bool m_waiting_response = false;

    /// <summary>
    /// A request whose seq number is already waiting here is refused.
    /// </summary>
    public bool AddRequest(NetParam param)
    {
        for (int i = 0; i < m_request_list.Count; i++)
        {
            if (m_request_list[i].m_seq_num == param.m_seq_num)
            {
                return false;
            }
        }
        m_request_list.Add(param);
        return true;
    }

    public bool CanRequest()
    {
        return !m_waiting_response && m_request_list.Count > 0;
    }

    public NetParam GetRequest()
    {
        if (m_request_list.Count == 0)
        {
            return null;
        }
        NetParam param = m_request_list[0];
        m_request_list.RemoveAt(0);
        m_waiting_response = true;
        return param;
    }

    public void SetCanRequest()
    {
        m_waiting_response = false;
    }

    public List<NetParam> ClearAllRequest()
    {
        List<NetParam> clear_list = new List<NetParam>(m_request_list);
        m_request_list.Clear();
        return clear_list;
    }

    /// <summary>
    /// Drops the waiting requests with the same command.
    /// </summary>
    public List<NetParam> ClearAbandonRequestByCommand(string command)
    {
        List<NetParam> clear_list = new List<NetParam>();
        for (int i = 0; i < m_request_list.Count;)
        {
            if (m_request_list[i].m_command == command)
            {
                clear_list.Add(m_request_list[i]);
                m_request_list.RemoveAt(i);
            }
            else
            {
                ++i;
            }
        }
        return clear_list;
    }

    /// <summary>
    /// Drops the waiting requests that were made with can_abandon.
    /// </summary>
    public List<NetParam> ClearCanAbandonRequest()
    {
        List<NetParam> clear_list = new List<NetParam>();
        for (int i = 0; i < m_request_list.Count;)
        {
            if (m_request_list[i].m_can_abandon)
            {
                clear_list.Add(m_request_list[i]);
                m_request_list.RemoveAt(i);
            }
            else
            {
                ++i;
            }
        }
        return clear_list;
    }

    public void Uninit()
    {
        m_request_list.Clear();
        m_waiting_response = false;
    }
}
