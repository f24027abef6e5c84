/// <summary>
/// Keys of DataRefreshCtl's refresh timers in TimerManager; one timer per kind, so setting one
/// again replaces the pending run. One-off timers use -1 instead.
/// </summary>
public enum TIMER_TYPE
{
    TIMER_TYPE_BASE = 0,
    TIMER_TYPE_UPDATE = 1,
    TIMER_TYPE_IAP_PROMOTE = 2,
    TIMER_TYPE_CHAT = 3,
    TIMER_TYPE_EVENT = 4,
    TIMER_TYPE_RETRY_GET_DATA = 5,
    TIMER_TYPE_META = 6,
}
