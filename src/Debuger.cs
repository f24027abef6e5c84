using UnityEngine;

/// <summary>
/// The game's own log switch in front of Unity's Debug. Each level can be turned off
/// (GameStart sets them from Const.LOG_CLOSE); while s_log_console is on the lines go to the
/// console through Debug, otherwise they are kept in the local log file (LogManager.LocalLog).
/// </summary>
public class Debuger
{
    public static bool s_log_console = false;
    public static bool s_log_close = false;
    public static bool s_logerror_close = false;
    public static bool s_logwarning_close = false;

    public static void Log(object message)
    {
        if (s_log_close)
        {
            return;
        }
        if (s_log_console)
        {
            Debug.Log(message);
        }
        else
        {
            LogManager.LocalLog("[Log]" + message);
        }
    }

    public static void LogWarning(object message)
    {
        if (s_logwarning_close)
        {
            return;
        }
        if (s_log_console)
        {
            Debug.LogWarning(message);
        }
        else
        {
            LogManager.LocalLog("[Warning]" + message);
        }
    }

    public static void LogError(object message)
    {
        if (s_logerror_close)
        {
            return;
        }
        if (s_log_console)
        {
            Debug.LogError(message);
        }
        else
        {
            LogManager.LocalLog("[Error]" + message);
        }
    }
}
