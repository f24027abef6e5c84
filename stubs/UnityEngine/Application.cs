// Stand-in for Unity's engine API (UnityEngine): Application, Screen, SystemInfo and Input, answering
// as a desktop Linux player with no touch screen would. Application.dataPath is the project's
// Assets/ folder (DESIGN.md, "The Unity stand-in"); the persistent and cache folders are under the
// system's temporary folder.
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13
	}

	public enum SystemLanguage
	{
		Chinese = 6,
		English = 10,
		French = 14,
		German = 15,
		Russian = 30,
		Spanish = 34,
		ChineseSimplified = 40
	}

	public enum NetworkReachability
	{
		NotReachable = 0,
		ReachableViaCarrierDataNetwork = 1,
		ReachableViaLocalAreaNetwork = 2
	}

	public static class Application
	{
		public delegate void LogCallback(string condition, string stack_trace, LogType type);

		static string s_data_path;
		static string s_persistent_data_path;
		static string s_temporary_cache_path;

		public static event LogCallback logMessageReceived;

		internal static void RaiseLog(string condition, string stack_trace, LogType type)
		{
			LogCallback handler = logMessageReceived;
			if (handler == null) return;
			try { handler(condition, stack_trace, type); }
			catch (Exception e) { Engine.LogWriter?.WriteLine("[Exception] in a log callback: " + e); }
		}

		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static bool isEditor { get { return false; } }
		public static bool isMobilePlatform { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
		public static int targetFrameRate { get; set; } = -1;

		/// The project's Assets/ folder: GAME_ASSETS if set, else "Assets" beside the first Game.csproj
		/// found upwards from the program's folder, then from the current folder. Settable.
		public static string dataPath
		{
			get
			{
				if (s_data_path == null) s_data_path = FindDataPath();
				return s_data_path;
			}
			set { s_data_path = value; }
		}

		static string FindDataPath()
		{
			string env = Environment.GetEnvironmentVariable("GAME_ASSETS");
			if (!string.IsNullOrEmpty(env)) return Path.GetFullPath(env);
			foreach (string start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
			{
				for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
					if (File.Exists(Path.Combine(d.FullName, "Game.csproj"))) return Path.Combine(d.FullName, "Assets");
			}
			return Path.Combine(Directory.GetCurrentDirectory(), "Assets");
		}

		public static string streamingAssetsPath { get { return dataPath + "/StreamingAssets"; } }

		/// A folder under the system's temporary folder, made on first use. Settable.
		public static string persistentDataPath
		{
			get { return s_persistent_data_path = Made(s_persistent_data_path ?? Path.Combine(Path.GetTempPath(), "game-player", "persistent")); }
			set { s_persistent_data_path = value; }
		}

		public static string temporaryCachePath
		{
			get { return s_temporary_cache_path = Made(s_temporary_cache_path ?? Path.Combine(Path.GetTempPath(), "game-player", "cache")); }
			set { s_temporary_cache_path = value; }
		}

		static string Made(string path)
		{
			Directory.CreateDirectory(path);
			return path;
		}

		/// A desktop player hands the address to the system's browser; here it is only kept in
		/// Engine.OpenedUrls (there is no browser).
		public static void OpenURL(string url) { Engine.OpenedUrls.Add(url); }

		/// The player would run OnApplicationQuit and end; here Engine.Quit() runs it and
		/// Engine.QuitRequested tells the host to stop.
		public static void Quit() { Engine.Quit(); }
	}

	public struct Resolution
	{
		public int width { get; set; }
		public int height { get; set; }
		public int refreshRate { get; set; }
		public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
	}

	/// A 1280x720 window.
	public static class Screen
	{
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
		public static Resolution currentResolution { get { return new Resolution { width = width, height = height, refreshRate = 60 }; } }
	}

	/// This machine's figures, as a desktop player reports them.
	public static class SystemInfo
	{
		public static int processorCount { get { return Environment.ProcessorCount; } }
		/// MHz, from /proc/cpuinfo where it says; else 0.
		public static int processorFrequency
		{
			get
			{
				try
				{
					foreach (string line in File.ReadLines("/proc/cpuinfo"))
						if (line.StartsWith("cpu MHz", StringComparison.Ordinal))
							return (int)double.Parse(line.Substring(line.IndexOf(':') + 1).Trim(), System.Globalization.CultureInfo.InvariantCulture);
				}
				catch (IOException) { }
				catch (UnauthorizedAccessException) { }
				return 0;
			}
		}
		/// MB.
		public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); } }
		/// MB; this player has no graphics card.
		public static int graphicsMemorySize { get { return 0; } }
		public static string deviceUniqueIdentifier
		{
			get
			{
				using (var sha = System.Security.Cryptography.SHA1.Create())
					return Convert.ToHexString(sha.ComputeHash(System.Text.Encoding.UTF8.GetBytes(Environment.MachineName))).ToLowerInvariant();
			}
		}
		public static string operatingSystem { get { return System.Runtime.InteropServices.RuntimeInformation.OSDescription; } }
		/// The machine's product name where the system tells it.
		public static string deviceModel
		{
			get
			{
				try { return File.ReadAllText("/sys/devices/virtual/dmi/id/product_name").Trim(); }
				catch (Exception e) when (e is IOException || e is UnauthorizedAccessException) { return "PC"; }
			}
		}
	}

	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3,
		Canceled = 4
	}

	public struct Touch
	{
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	/// No touch screen; the mouse is what the host (or a test) sets through mousePosition and
	/// SetMouseButton (setters of the stand-in only).
	public static class Input
	{
		static readonly bool[] s_held = new bool[3];
		static readonly int[] s_down_frame = { -1, -1, -1 };
		static readonly int[] s_up_frame = { -1, -1, -1 };

		public static int touchCount { get { return 0; } }
		public static Touch GetTouch(int index) { throw new ArgumentException("Index out of bounds."); }

		public static Vector3 mousePosition { get; set; }

		/// Presses or releases a mouse button; GetMouseButtonDown/Up answer true in the next frame.
		public static void SetMouseButton(int button, bool down)
		{
			if (s_held[button] == down) return;
			s_held[button] = down;
			if (down) s_down_frame[button] = Time.frameCount + 1;
			else s_up_frame[button] = Time.frameCount + 1;
		}

		public static bool GetMouseButton(int button) { return button >= 0 && button < 3 && s_held[button]; }
		public static bool GetMouseButtonDown(int button) { return button >= 0 && button < 3 && s_down_frame[button] == Time.frameCount; }
		public static bool GetMouseButtonUp(int button) { return button >= 0 && button < 3 && s_up_frame[button] == Time.frameCount; }

		internal static void Reset()
		{
			mousePosition = Vector3.zero;
			for (int i = 0; i < 3; i++) { s_held[i] = false; s_down_frame[i] = -1; s_up_frame[i] = -1; }
		}
	}
}
