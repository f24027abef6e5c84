using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// The client's own logs, kept in files under the persistent data folder: CBLog keeps the
/// client-behaviour records (loading steps, purchases, clicks, errors) as one JSON object a line
/// in cb_log.txt, LocalLog the lines of the net layer and of Debuger in local_log.txt, and
/// DebugLog writes to the console in builds that are not release ones.
/// </summary>
public class LogManager
{
    private const string CB_LOG_FILE = "cb_log.txt";
    private const string LOCAL_LOG_FILE = "local_log.txt";
    /// <summary>
    /// CB records wait in memory until this many are queued or one asks to be written at once.
    /// </summary>
    private const int CB_LOG_FLUSH_NUM = 20;

    private static List<string> s_cb_log_list = new List<string>();

    /// <summary>
    /// Queues one record of the given type. param adds its fields to the record, with_time adds the
    /// local unix time and the time since start, and immediately writes the queue to the file now.
    /// </summary>
    public static void CBLog(CB_LOG_TYPE type, string content, Dictionary<string, JSONObject> param = null, bool with_time = false, bool immediately = false)
    {
        JSONObject record = new JSONObject(JSONObject.Type.OBJECT);
        record.AddField("type", (int)type);
        record.AddField("content", content == null ? string.Empty : content);
        if (param != null)
        {
            foreach (KeyValuePair<string, JSONObject> kv in param)
            {
                record.AddField(kv.Key, kv.Value);
            }
        }
        if (with_time)
        {
            record.AddField("unix_time", TimerManager.UnixTime());
            record.AddField("run_time", Time.realtimeSinceStartup);
        }
        s_cb_log_list.Add(record.ToString());

        if (immediately || s_cb_log_list.Count >= CB_LOG_FLUSH_NUM)
        {
            FlushCBLog();
        }
    }

    /// <summary>
    /// Writes the queued CB records to the end of the file and empties the queue.
    /// </summary>
    private static void FlushCBLog()
    {
        if (s_cb_log_list.Count == 0)
        {
            return;
        }
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < s_cb_log_list.Count; i++)
        {
            sb.Append(s_cb_log_list[i]).Append('\n');
        }
        s_cb_log_list.Clear();
        AppendFile(CB_LOG_FILE, sb.ToString());
    }

    /// <summary>
    /// Console output for developers; release builds print nothing.
    /// </summary>
    public static void DebugLog(string content)
    {
        if (Const.IS_RELEASE)
        {
            return;
        }
        Debug.Log(content);
    }

    /// <summary>
    /// Appends one line, stamped with the local time, to the local log file.
    /// </summary>
    public static void LocalLog(string content)
    {
        AppendFile(LOCAL_LOG_FILE, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + content + "\n");
    }

    private static void AppendFile(string file_name, string text)
    {
        try
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.AppendAllText(Path.Combine(Application.persistentDataPath, file_name), text);
        }
        catch (Exception e)
        {
            Debug.LogWarning("[LogManager] " + file_name + ": " + e.Message);
        }
    }
}
