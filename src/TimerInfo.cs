using System.Collections;

/// <summary>
/// One timer that TimerManager keeps by its type: at m_run_time (game time, seconds) it calls
/// m_call_back with m_param, unless m_check_can_request is set and answers false. A type of -1
/// marks a one-off timer that is not looked up by type.
/// </summary>
public class TimerInfo
{
    public long m_run_time;
    public int m_type;
    public Callback<Hashtable> m_call_back;
    public Hashtable m_param;
    public Callback2<bool, TimerInfo> m_check_can_request;

    public TimerInfo(long run_time, Callback<Hashtable> call_back, int type, Hashtable param = null)
    {
        m_run_time = run_time;
        m_call_back = call_back;
        m_type = type;
        m_param = param;
        m_check_can_request = null;
    }
}
