/*
 * Keeps two window queues. One is an ordered list that PopWindowHelper drains one window at a
 * time. The other is a delayed list whose entries open on their own once both a game-time and a
 * real-time threshold have passed. The ordered list is sorted ascending by m_display_order after
 * each insert or reorder, so order 0 comes first. When automatic popping is off, only items
 * flagged m_force_pop can be taken. An item with an m_can_pop callback is taken only while that
 * callback returns true.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PopWindowItem
{
    public string m_plugin_name;
    public int    m_display_order;
    public long   m_stay_time;
    public long   m_expired_time;
    public long   m_pop_game_time;
    public float  m_pop_statrt_up_time;
    public bool   m_force_pop;
    public Hashtable m_param;
    public CanPopCallback m_can_pop;
}

public class PopWindowModel
{
    public static bool              m_auto_pop                    = true;
    public static List<PopWindowItem> m_pop_window_list = new List<PopWindowItem>();
    public static List<PopWindowItem> m_delay_pop_window_list = new List<PopWindowItem>();
    private static PopWindowHelper    m_pop_window_helper           = null;

    public static void Init()
    {
        m_pop_window_helper = Manager.GetManagerObj().AddComponent<PopWindowHelper>();
        m_delay_pop_window_list = new List<PopWindowItem>();
        m_pop_window_list.Clear();
    }

    public static PopWindowHelper GetPopWindowHelper()
    {
        return m_pop_window_helper;
    }

    public static void AddDelayPopWindowItem(PopWindowItem pwi)
    {
        m_delay_pop_window_list.Add(pwi);
    }

    public static void RemoveDelayPopWindowItem(PopWindowItem pwi)
    {
        m_delay_pop_window_list.Remove(pwi);
    }

    /// <summary>
    /// Removing an entry steps i and count back by one so the entry that shifts into slot i is
    /// still checked. With [A, B] and A due, A is removed and B is read at index 0 on the next
    /// pass.
    /// </summary>
    public static void ProcessDelayPopWindowItem()
    {
        for(int i = 0,count = m_delay_pop_window_list.Count ; i < count; ++i)
        {
            PopWindowItem pwi = m_delay_pop_window_list[i];
            if (pwi.m_pop_game_time <= TimerManager.GameTime() && pwi.m_pop_statrt_up_time <= Time.realtimeSinceStartup)
            {
                MsgManager.Broadcast(MsgHelper.Action(pwi.m_plugin_name, "action_open"), pwi.m_param);
                m_delay_pop_window_list.RemoveAt(i);
                --i;
                --count;
            }
        }
    }

    public static void AddPopWindowItem(PopWindowItem pwi)
    {
        m_pop_window_list.Add(pwi);
        SortPopWindow();
    }

    private static void SortPopWindow()
    {
        m_pop_window_list.Sort((PopWindowItem x, PopWindowItem y) =>
        {
            return x.m_display_order.CompareTo(y.m_display_order);
        });
    }

    public static void SetAutoPop(bool auto_pop = true)
    {
        m_auto_pop = auto_pop;
    }

    public static bool HasPopWindow()
    {
        return m_pop_window_list.Count > 0;
    }

    public static bool HasPopWindow(string name)
    {
        for (int i = 0; i < m_pop_window_list.Count; ++i)
        {
            PopWindowItem pwi = m_pop_window_list[i];
            if (pwi.m_plugin_name == name)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Moves the first item with this name to the front by setting its order to 0 and resorting.
    /// Returns false if no queued item has the name.
    /// </summary>
    public static bool SetPopWindowTop(string plugin_name)
    {
        for (int i = 0; i < m_pop_window_list.Count; ++i)
        {
            PopWindowItem pwi = m_pop_window_list[i];
            if (pwi.m_plugin_name == plugin_name)
            {
                pwi.m_display_order = 0;
                m_pop_window_list[i] = pwi;
                SortPopWindow();
                return true;
            }
        }

        return false;
    }

    public static bool SetForcePop(string plugin_name)
    {
        return false;
    }

    /// <summary>
    /// Removes and returns the first item with the name, ignoring auto-pop and m_can_pop; returns
    /// null when there is none.
    /// </summary>
    public static PopWindowItem PopWindowByName(string name)
    {
        for (int i = 0; i < m_pop_window_list.Count; ++i)
        {
            PopWindowItem pwi = m_pop_window_list[i];
            if (name == pwi.m_plugin_name)
            {
                m_pop_window_list.RemoveAt(i);
                return pwi;
            }
        }
        return null;
    }

    /// <summary>
    /// Takes the first eligible item in display order. When none is eligible it returns a fresh
    /// item whose m_plugin_name is null, which PopWindowHelper treats as nothing to open.
    /// </summary>
    public static PopWindowItem PopWindow()
    {
        PopWindowItem pwi = new PopWindowItem();

        for (int i = 0; i < m_pop_window_list.Count; ++i)
        {
            PopWindowItem tmp_pwi = m_pop_window_list[i];
            if (!m_auto_pop && tmp_pwi.m_force_pop || m_auto_pop)
            {
                if (tmp_pwi.m_can_pop != null && tmp_pwi.m_can_pop() || tmp_pwi.m_can_pop == null)
                {
                    pwi = tmp_pwi;
                    m_pop_window_list.RemoveAt(i);
                    break;
                }
            }
        }

        return pwi;
    }

    /// <summary>
    /// Uses the same eligibility test as PopWindow but leaves the list untouched, so the helper can
    /// inspect what would open next.
    /// </summary>
    public static PopWindowItem TopWindow()
    {
        PopWindowItem pwi = new PopWindowItem();

        for (int i = 0; i < m_pop_window_list.Count; ++i)
        {
            PopWindowItem tmp_pwi = m_pop_window_list[i];
            if (!m_auto_pop && tmp_pwi.m_force_pop || m_auto_pop)
            {
                if (tmp_pwi.m_can_pop != null && tmp_pwi.m_can_pop() || tmp_pwi.m_can_pop == null)
                {
                    pwi = tmp_pwi;
                    break;
                }
            }
        }

        return pwi;
    }

    public static bool IsShowingWindow()
    {
        if (m_pop_window_helper != null)
        {
            return m_pop_window_helper.IsShowingWindow();
        }
        else
        {
            return false;
        }
    }
}
