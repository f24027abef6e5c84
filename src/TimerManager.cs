using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's clock and its timers.
/// GameTime is the server's unix time in seconds: SetGameTime takes the server's timestamp and the
/// clock runs on with the player's time from there (before the first one it runs from the
/// device's clock). UnixTime is the device's own clock.
/// Timers (TimerInfo) run their call once the game time reaches their run time: one timer per
/// type (a new one of a type replaces the old), and any number of one-off timers of type -1. A
/// timer whose m_check_can_request answers false waits and is asked again on the next frame.
/// The instance (on the manager object) also calls registered TimerHandlers every few seconds.
/// </summary>
public class TimerManager : MonoBehaviour
{
    public static bool HasInitGameTime = false;

    private static long s_game_time = UnixTime();
    private static float s_game_time_set_at = 0f;

    private static Dictionary<int, TimerInfo> s_timer_dic = new Dictionary<int, TimerInfo>();
    private static List<TimerInfo> s_once_timer_list = new List<TimerInfo>();

    private class HandlerTimer
    {
        public string m_handler_name;
        public int m_type;
        public int m_id;
        public float m_interval;
        public float m_next_time;
    }

    private static TimerManager s_instance;
    private Dictionary<string, TimerHandler> m_handler_dic = new Dictionary<string, TimerHandler>();
    private List<HandlerTimer> m_handler_timer_list = new List<HandlerTimer>();
    private int m_handler_timer_id = 0;

    /// <summary>
    /// The instance on the manager object (Manager adds it), which runs the timers each frame.
    /// </summary>
    public static TimerManager Instance
    {
        get
        {
            if (s_instance == null)
            {
                GameObject go = Manager.GetManagerObj();
                s_instance = go.GetComponent<TimerManager>();
                if (s_instance == null)
                {
                    s_instance = go.AddComponent<TimerManager>();
                }
            }
            return s_instance;
        }
    }

    public static long GameTime()
    {
        return s_game_time + (long)(Time.realtimeSinceStartup - s_game_time_set_at);
    }

    public static void SetGameTime(long time)
    {
        s_game_time = time;
        s_game_time_set_at = Time.realtimeSinceStartup;
    }

    public static long UnixTime()
    {
        return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
    }

    public static void AddTimer(TimerInfo timer)
    {
        if (timer == null)
        {
            return;
        }
        if (timer.m_type == -1)
        {
            if (!s_once_timer_list.Contains(timer))
            {
                s_once_timer_list.Add(timer);
            }
        }
        else
        {
            s_timer_dic[timer.m_type] = timer;
        }
    }

    public static TimerInfo GetTimer(int type)
    {
        TimerInfo timer;
        return s_timer_dic.TryGetValue(type, out timer) ? timer : null;
    }

    public static void RemoveTimer(int type)
    {
        s_timer_dic.Remove(type);
    }

    /// <summary>
    /// The game time the timer of that type runs at, -1 when there is none.
    /// </summary>
    public static long GetNextRunTime(int type)
    {
        TimerInfo timer = GetTimer(type);
        return timer != null ? timer.m_run_time : -1;
    }

    /// <summary>
    /// Drops every timer (Manager.ManagerUnInit).
    /// </summary>
    public static void Clear()
    {
        s_timer_dic.Clear();
        s_once_timer_list.Clear();
        s_instance = null;
    }

    public void registerTimerHandler(TimerHandler handler)
    {
        if (handler == null)
        {
            return;
        }
        m_handler_dic[handler.getHandlerName()] = handler;
    }

    /// <summary>
    /// Calls the handler's timeOut(type, id) every interval seconds.
    /// </summary>
    public void SetTimer(string handler_name, int interval, int type)
    {
        removeTimeListener(handler_name, type);
        HandlerTimer timer = new HandlerTimer();
        timer.m_handler_name = handler_name;
        timer.m_type = type;
        timer.m_id = ++m_handler_timer_id;
        timer.m_interval = Mathf.Max(interval, 0);
        timer.m_next_time = Time.realtimeSinceStartup + timer.m_interval;
        m_handler_timer_list.Add(timer);
    }

    public void removeTimeListener(string handler_name, int type)
    {
        m_handler_timer_list.RemoveAll(t => t.m_handler_name == handler_name && t.m_type == type);
    }

    private void Awake()
    {
        s_instance = this;
    }

    private void Update()
    {
        RunTimers();
        RunHandlerTimers();
    }

    private static void RunTimers()
    {
        long now = GameTime();
        List<TimerInfo> due = new List<TimerInfo>();
        foreach (TimerInfo timer in s_timer_dic.Values)
        {
            if (timer.m_run_time <= now)
            {
                due.Add(timer);
            }
        }
        for (int i = 0; i < s_once_timer_list.Count; i++)
        {
            if (s_once_timer_list[i].m_run_time <= now)
            {
                due.Add(s_once_timer_list[i]);
            }
        }

        for (int i = 0; i < due.Count; i++)
        {
            TimerInfo timer = due[i];
            if (timer.m_check_can_request != null && !timer.m_check_can_request(timer))
            {
                continue;
            }
            // Taken out before the call, so that the call may set the next timer of its type.
            if (timer.m_type == -1)
            {
                s_once_timer_list.Remove(timer);
            }
            else
            {
                TimerInfo cur;
                if (s_timer_dic.TryGetValue(timer.m_type, out cur) && cur == timer)
                {
                    s_timer_dic.Remove(timer.m_type);
                }
            }
            if (timer.m_call_back == null)
            {
                continue;
            }
            try
            {
                timer.m_call_back(timer.m_param);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }

    private void RunHandlerTimers()
    {
        float now = Time.realtimeSinceStartup;
        HandlerTimer[] list = m_handler_timer_list.ToArray();
        for (int i = 0; i < list.Length; i++)
        {
            HandlerTimer timer = list[i];
            if (timer.m_next_time > now)
            {
                continue;
            }
            timer.m_next_time = now + timer.m_interval;
            TimerHandler handler;
            if (m_handler_dic.TryGetValue(timer.m_handler_name, out handler) && handler != null)
            {
                try
                {
                    handler.timeOut(timer.m_type, timer.m_id);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}
