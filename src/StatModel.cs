/*
 * Records load start and end times in seconds and reports the load duration in milliseconds; a
 * negative result marks an invalid load.
 */
using UnityEngine;

public class StatModel
{
    private static float m_begin_time = 0;
    private static float m_end_time = 0;
    private static bool  m_is_valid_load = false;
    public StatModel()
    {
    }


    public static void SetLoadBeginTime(float time)
    {
        m_begin_time = time;
    }

    public static void SetLoadEndTime(float time)
    {
        m_end_time = time;
    }
 
    /// <summary>
    /// Example: begin 2.0 and end 5.5 give 3500 when the load is valid and -3500 when it is not. If
    /// end is still below begin on a valid load, the time is measured up to the current
    /// realtimeSinceStartup.
    /// </summary>
    public static int GetLoadTotalTime()
    {
        int total_time = 0;
        if (m_is_valid_load)
        {
            if (m_end_time >= m_begin_time)
            {
                total_time = (int)( 1000f  * (m_end_time - m_begin_time));
            }
            else  // m_end_time < m_begin_time, 相当于在loading界面杀掉app，计算到目前杀掉的总时间
            {
                total_time = (int)(1000f * (Time.realtimeSinceStartup - m_begin_time));
            }
        }
        else // 非正常退出login界面
        {
            total_time = (int)(-1000f * (m_end_time - m_begin_time));
        }
        return total_time;
    }

    public static void SetValidLoad(bool valid)
    {
        m_is_valid_load = valid;
    }
}
