// Stand-in for the Bugly crash-report SDK (BuglyAgent): keeps its settings, the scene data and the
// logs and exceptions that the game reports, in memory; nothing is sent. LogSeverity is the
// game's own enum (src/IConfig.cs).
using System;
using System.Collections.Generic;

public static class BuglyAgent
{
	static bool s_debug_mode;
	static string s_channel;
	static string s_version;
	static string s_user;
	static long s_delay;
	static LogSeverity s_auto_report_level = LogSeverity.LogError;
	static string s_app_id;
	static bool s_exception_handler;
	static string s_user_id;
	static readonly Dictionary<string, string> s_scene_data = new Dictionary<string, string>();
	static readonly List<string> s_reports = new List<string>();

	public static void ConfigDebugMode(bool enable)
	{
		s_debug_mode = enable;
	}

	public static void ConfigDefault(string channel, string version, string user, long delay)
	{
		s_channel = channel;
		s_version = version;
		s_user = user;
		s_delay = delay;
	}

	public static void ConfigAutoReportLogLevel(LogSeverity level)
	{
		s_auto_report_level = level;
	}

	public static void InitWithAppId(string appId)
	{
		s_app_id = appId;
	}

	public static void EnableExceptionHandler()
	{
		s_exception_handler = true;
	}

	public static void SetUserId(string userId)
	{
		s_user_id = userId;
	}

	public static void AddSceneData(string key, string value)
	{
		s_scene_data[key] = value;
	}

	/// <summary>
	/// A log line (formatted with args) kept for the crash report.
	/// </summary>
	public static void PrintLog(LogSeverity level, string format, params object[] args)
	{
		string message = args == null || args.Length == 0 ? format : string.Format(format, args);
		s_reports.Add(level + ": " + message);
	}

	public static void ReportException(Exception e, string message)
	{
		s_reports.Add(message + ": " + e);
	}

	public static void ReportException(string name, string message, string stackTrace)
	{
		s_reports.Add(name + ": " + message + "\n" + stackTrace);
	}
}
