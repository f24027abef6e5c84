/// <summary>
/// Something TimerManager calls back at intervals: it is registered under m_handler_name, and
/// TimerManager.SetTimer(name, interval, type) then calls timeOut(type, id) every interval.
/// </summary>
public abstract class TimerHandler
{
    protected string m_handler_name = string.Empty;

    public string getHandlerName()
    {
        return m_handler_name;
    }

    public abstract void timeOut(int type, int id);
}
