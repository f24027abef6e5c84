/*
 * Buffers exceptions under a lock and hands them to BuglyAgent one at a time; the
 * BuglyReportHelper component added in Init calls ReportException every fifth frame. AddException
 * drops messages containing "WebConnectionStream", caps the queue and throttles repeats of an
 * exception type within 30 seconds. Init must run first, since locking on the still-null lock
 * object throws.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BuglyReportManager {

    static private object m_exception_lock;
    public static Hashtable m_exception_type_hash;
    public static List<System.Exception> m_exception_list;
    /// <summary>
    /// Local-time Unix epoch; AddException divides the tick difference by 10,000,000 ticks per
    /// second to get whole seconds.
    /// </summary>
    public static System.DateTime startTime = System.TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1, 0, 0, 0, 0));

    static BuglyReportHelper m_bugly_report_helper;

    public static void Init()
    {
        m_exception_lock = new object();
        if (m_exception_list == null)
        {
            m_exception_list = new List<System.Exception>();
        }
        m_exception_type_hash = new Hashtable();

        m_bugly_report_helper = Manager.GetManagerObj().AddComponent<BuglyReportHelper>();
    }

    public static void AddException(System.Exception e)
    {
        lock (m_exception_lock)
        {
            if (m_exception_list == null)
            {
                m_exception_list = new List<System.Exception>();
            }
            if (!NeedReportException(e))
            {
                return;
            }
            // Adding stops once six exceptions are queued.
            if (m_exception_list.Count > 5)
            {
                return;
            }
            string excption_type_name = e.GetType().Name;
            long nowTicks = (System.DateTime.Now.Ticks - startTime.Ticks) / 10000000;
            // A type seen under 30 seconds ago is dropped; one seen longer ago is queued and the
            // table is cleared, so it then holds only that type. Example: a second
            // NullReferenceException 12 s after the first is dropped, one 45 s after is queued.
            if (m_exception_type_hash.ContainsKey(excption_type_name))
            {
                long lastTicks = (long)m_exception_type_hash[excption_type_name];
                if (nowTicks - lastTicks < 30)// 30s
                {
                    return;
                }
                m_exception_list.Add(e);
                m_exception_type_hash.Clear();
                m_exception_type_hash.Add(excption_type_name, nowTicks);
            }
            else
            {
                m_exception_list.Add(e);
                m_exception_type_hash.Add(excption_type_name, nowTicks);
            }
        }
    }

    public static void ReportException()
    {
        lock (m_exception_lock)
        {
            if (m_exception_list.Count > 0)
            {
                BuglyAgent.ReportException(m_exception_list[0], "catch a exception in new thread");
                m_exception_list.RemoveAt(0);
            }
        }
    }

    static bool NeedReportException( System.Exception ex )
    {
        string error_message = ex.Message;
        if(error_message.Contains( "WebConnectionStream" ) ){
            return false;
        }
        return true;
    }

}
