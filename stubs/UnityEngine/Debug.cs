// Stand-in for Unity's engine API (UnityEngine): Debug (log lines go to Engine.LogWriter and to
// Application.logMessageReceived, as the player's log does), LogType and Time (advanced by
// Engine.Step).
using System;

namespace UnityEngine
{
	public enum LogType
	{
		Error = 0,
		Assert = 1,
		Warning = 2,
		Log = 3,
		Exception = 4
	}

	public static class Debug
	{

		public static void Log(object message) { Write(LogType.Log, message); }
		/// <summary>
		/// The context argument is dropped in this stub; Unity uses it to highlight that object
		/// when the console entry is selected.
		/// </summary>
		public static void Log(object message, Object context) { Write(LogType.Log, message); }
		public static void LogWarning(object message) { Write(LogType.Warning, message); }
		public static void LogWarning(object message, Object context) { Write(LogType.Warning, message); }
		public static void LogError(object message) { Write(LogType.Error, message); }
		public static void LogError(object message, Object context) { Write(LogType.Error, message); }
		public static void LogErrorFormat(string format, params object[] args) { Write(LogType.Error, string.Format(format, args)); }
		public static void LogException(Exception exception) { LogException(exception, null); }
		public static void LogException(Exception exception, Object context)
		{
			string condition = exception.GetType().Name + ": " + exception.Message;
			Emit(LogType.Exception, condition, exception.StackTrace ?? "");
		}

		static void Write(LogType type, object message)
		{
			string text = message == null ? "Null" : message.ToString();
			Emit(type, text, type == LogType.Log ? "" : Environment.StackTrace);
		}

		static void Emit(LogType type, string condition, string stack_trace)
		{
			var writer = Engine.LogWriter;
			if (writer != null)
			{
				lock (writer)
				{
					writer.WriteLine(type == LogType.Log ? condition : "[" + type + "] " + condition);
					if (type == LogType.Exception) writer.WriteLine(stack_trace);
				}
			}
			Application.RaiseLog(condition, stack_trace, type);
		}
	}

	/// The engine's clock; each Engine.Step(seconds) is one frame of that length.
	public static class Time
	{
		static float s_time_scale = 1f;

		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float time { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static int frameCount { get; private set; }
		public static float timeScale
		{
			get { return s_time_scale; }
			set
			{
				if (value < 0f) throw new ArgumentException("Time.timeScale is out of range. Needs to be between 0 and 100.");
				s_time_scale = value;
			}
		}

		internal static void Advance(float seconds)
		{
			frameCount++;
			unscaledDeltaTime = seconds;
			deltaTime = seconds * s_time_scale;
			time += deltaTime;
			realtimeSinceStartup += seconds;
		}

		internal static void Reset()
		{
			frameCount = 0;
			deltaTime = unscaledDeltaTime = 0f;
			time = realtimeSinceStartup = 0f;
			s_time_scale = 1f;
		}
	}
}
