using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using UnityEngine;

/// <summary>
/// Runs the program from its own start against the game server stand-in, for the tests (one at a
/// time: the game keeps its state in static classes). Start launches the server stand-in as a
/// process on a free port with a copy of stubs/GameServer/data (overlaid by the test's own tables),
/// points the client at it through the settings (SOCKET_PORT in the player's config.json, as a
/// player's changed setting), and runs GameStart through the Unity stand-in; Login goes on to the
/// main city as a player would (the developer menu's "login_original_btn", then the login).
/// Dispose stops the game and the server.
/// </summary>
public sealed class Harness : IDisposable
{
    /// <summary>Game seconds per Step.</summary>
    public const float FRAME = 1f / 30f;

    /// <summary>The repository's root (the folder of Game.csproj).</summary>
    public static readonly string Root = FindRoot();

    /// <summary>The player's folder (persistentDataPath), one per test process; emptied by each Start.</summary>
    private static readonly string s_player_dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId);

    private readonly Process m_server;
    private readonly List<string> m_server_lines = new List<string>();
    private readonly List<string> m_exceptions = new List<string>();
    private readonly StringWriter m_log = new StringWriter();

    /// <summary>The server stand-in's port.</summary>
    public int Port { get; }

    /// <summary>The server stand-in's data folder (a copy; SetTable changes it while it runs).</summary>
    public string DataDir { get; }

    /// <summary>
    /// Starts the server stand-in with the shipped tables, overlaid by tables (table name, or
    /// "commands", to its JSON text), and runs GameStart.
    /// </summary>
    public static Harness Start(IDictionary<string, string> tables = null)
    {
        return new Harness(tables);
    }

    private Harness(IDictionary<string, string> tables)
    {
        Port = FreePort();
        DataDir = Path.Combine(Path.GetTempPath(), "game-tests-data-" + Guid.NewGuid().ToString("N"));
        CopyFolder(Path.Combine(Root, "stubs", "GameServer", "data"), DataDir);
        // The client reconnects to the first entry of svr_user_link after init: this server.
        SetTable("svr_user_link", "[{\"ip\": \"127.0.0.1\", \"port\": " + Port + "}]");
        if (tables != null)
        {
            foreach (KeyValuePair<string, string> table in tables)
            {
                SetTable(table.Key, table.Value);
            }
        }
        m_server = StartServer();

        StopGame();
        Engine.LogWriter = m_log;
        if (Directory.Exists(s_player_dir))
        {
            Directory.Delete(s_player_dir, true);
        }
        Application.persistentDataPath = Path.Combine(s_player_dir, "persistent");
        Application.temporaryCachePath = Path.Combine(s_player_dir, "cache");
        File.WriteAllText(Path.Combine(Application.persistentDataPath, "config.json"), "{\"SOCKET_PORT\": " + Port + "}");
        ConfigUtil.Reload();
        Application.logMessageReceived += OnLog;

        GameObject game = new GameObject("Game");
        GameStart start = game.AddComponent<GameStart>();
        start.m_base_font = new Font[0];
    }

    /// <summary>
    /// From the start to the main city: taps the developer menu's button that goes on with the
    /// settings' server (it opens on the first start of the process only), then steps until the
    /// login is over and the main window is open.
    /// </summary>
    public void Login(float timeout = 60f)
    {
        WaitUntil(() => IsOpen("AMeau") || IsOpen("Login"), timeout);
        if (IsOpen("AMeau"))
        {
            Tap("AMeau_uiwindow/login_original_btn");
        }
        WaitUntil(() => DataManager.LoginOver && IsOpen("Main") && !IsOpen("Login"), timeout);
    }

    /// <summary>One frame of the game.</summary>
    public void Step()
    {
        Engine.Step(FRAME);
    }

    /// <summary>Steps for that many game seconds.</summary>
    public void Wait(float seconds)
    {
        for (float t = 0f; t < seconds; t += FRAME)
        {
            Step();
        }
    }

    /// <summary>
    /// Steps until the condition holds; throws TimeoutException (with the game's log) after that
    /// many real seconds. The game runs faster than real time, a millisecond's pause a frame
    /// leaving the socket's thread and the server time to answer.
    /// </summary>
    public void WaitUntil(Func<bool> condition, float timeout = 30f)
    {
        Stopwatch clock = Stopwatch.StartNew();
        while (!condition())
        {
            if (clock.Elapsed.TotalSeconds > timeout)
            {
                throw new TimeoutException("the condition did not come true in " + timeout + " s; log:\n" + Log);
            }
            Step();
            Thread.Sleep(1);
        }
    }

    /// <summary>Broadcasts "plugin:action" with the map, as the game's own code does.</summary>
    public void Send(string plugin, string action, Hashtable map = null)
    {
        MsgManager.Broadcast(MsgHelper.Action(plugin, action), map ?? new Hashtable());
    }

    /// <summary>
    /// A tap on the object at path (from an open window's root, e.g. "Main_uiwindow/hero_btn"),
    /// as the host does: a placeholder gets the OnClickHandle of the prefabs' buttons (unless its
    /// prefab file gives it a click handler of its own), then the mouse button goes down on it
    /// (OnPress) and a frame later up (OnPress, OnClick). An object scaled to nothing is not tapped.
    /// </summary>
    public void Tap(string path)
    {
        GameObject target = Find(path);
        if (Flat(target.transform))
        {
            throw new ArgumentException("scaled to nothing: " + path);
        }
        if (Engine.IsPlaceholder(target) && !Engine.PrefabReceives(target, "OnClick"))
        {
            if (target.GetComponents<OnClickHandle>().Length == 0)
            {
                target.AddComponent<OnClickHandle>();
            }
            Engine.KeepComponents(target);
        }
        // A press of the pointer where the object is and, a frame later, its release, for Unity's
        // Input as for NGUI.
        UICamera cam = UICamera.FindCameraForLayer(target.layer);
        if (cam != null && cam.cachedCamera != null) Input.mousePosition = cam.cachedCamera.WorldToScreenPoint(target.transform.position);
        Input.SetMouseButton(0, true);
        UICamera.Notify(target, "OnPress", true);
        Step();
        Input.SetMouseButton(0, false);
        UICamera.Notify(target, "OnPress", false);
        UICamera.Notify(target, "OnClick", null);
    }

    /// <summary>Text into the UIInput at path, then submitted, as the host does.</summary>
    public void Type(string path, string text)
    {
        UIInput input = Find(path).GetComponent<UIInput>();
        input.value = text;
        input.Submit();
    }

    /// <summary>
    /// The object at path under an open window or the current scene (path starts with its name:
    /// "Main_uiwindow/...", "FreeMap_scene/..."), as the host finds it: of several children of one
    /// name (a list's recycled rows) the active one; on a placeholder a missing child is made.
    /// </summary>
    public GameObject Find(string path)
    {
        int slash = path.IndexOf('/');
        string root = slash < 0 ? path : path.Substring(0, slash);
        List<Transform> roots = new List<Transform>(WindowManager.GetActiveWindow());
        if (Scene() != null)
        {
            roots.Insert(0, Scene());
        }
        foreach (Transform window in roots)
        {
            if (window.name == root)
            {
                Transform found = slash < 0 ? window : Child(window, path.Substring(slash + 1), true);
                if (found != null)
                {
                    return found.gameObject;
                }
            }
        }
        throw new ArgumentException("no object at " + path);
    }

    /// <summary>
    /// The object at path under trans: of several children of one name the active one; with
    /// make, a placeholder makes a child that is not there.
    /// </summary>
    private static Transform Child(Transform trans, string path, bool make)
    {
        foreach (string name in path.Split('/'))
        {
            Transform next = null;
            for (int i = 0; i < trans.childCount; i++)
            {
                Transform child = trans.GetChild(i);
                if (child.name == name && (next == null || !next.gameObject.activeSelf && child.gameObject.activeSelf))
                {
                    next = child;
                }
            }
            trans = next != null || !make ? next : trans.Find(name);
            if (trans == null)
            {
                return null;
            }
        }
        return trans;
    }

    /// <summary>
    /// Whether the object at path (as for Find) is there and active. Unlike Find it makes no blank
    /// child on a placeholder, so it tells what the game itself has made.
    /// </summary>
    public bool Shows(string path)
    {
        int slash = path.IndexOf('/');
        string root = slash < 0 ? path : path.Substring(0, slash);
        Transform trans = root == Scene()?.name ? Scene() : WindowManager.GetPluginTrans(root);
        if (trans != null && slash >= 0)
        {
            trans = Child(trans, path.Substring(slash + 1), false);
        }
        return trans != null && trans.gameObject.activeInHierarchy && !Flat(trans);
    }

    /// <summary>
    /// Whether the object, with its parents' scale, is scaled to nothing on an axis, as a view hides
    /// a tab: the player neither draws nor hits it, and the host neither prints nor taps it.
    /// </summary>
    public static bool Flat(Transform trans)
    {
        Vector3 scale = trans.lossyScale;
        return scale.x == 0 || scale.y == 0 || scale.z == 0;
    }

    /// <summary>The current scene's object (the town: "FreeMap_scene"), null before the first.</summary>
    public Transform Scene()
    {
        if (SceneManager.GetCurScene().Length == 0)
        {
            return null;
        }
        return Manager.GetUIRoot().Find("scene_root/" + SceneManager.GetCurScene() + SceneManager.SCENE_END);
    }

    /// <summary>Whether the plugin's window is open.</summary>
    public bool IsOpen(string plugin)
    {
        return WindowManager.GetActive(plugin);
    }

    /// <summary>The names of the open windows ("Main_uiwindow" ...), in the order they were made.</summary>
    public List<string> Windows()
    {
        List<string> names = new List<string>();
        foreach (Transform window in WindowManager.GetActiveWindow())
        {
            names.Add(window.name);
        }
        return names;
    }

    /// <summary>
    /// The texts of the active labels under the window (e.g. "Main") or the current scene
    /// ("FreeMap"), by their path under it ("hero_btn/level_lb").
    /// </summary>
    public Dictionary<string, string> Labels(string plugin)
    {
        Dictionary<string, string> labels = new Dictionary<string, string>();
        Collect(Window(plugin), string.Empty, labels, null);
        return labels;
    }

    /// <summary>The sprite names of the active sprites under the window or scene, by their path under it.</summary>
    public Dictionary<string, string> Sprites(string plugin)
    {
        Dictionary<string, string> sprites = new Dictionary<string, string>();
        Collect(Window(plugin), string.Empty, null, sprites);
        return sprites;
    }

    /// <summary>The server's printed lines so far, one a request ("init key0=..."), oldest first.</summary>
    public List<string> ServerLines
    {
        get
        {
            lock (m_server_lines)
            {
                return new List<string>(m_server_lines);
            }
        }
    }

    /// <summary>The exceptions the game logged (message and stack), oldest first.</summary>
    public List<string> Exceptions
    {
        get { return new List<string>(m_exceptions); }
    }

    /// <summary>The game's log (Debug's lines) so far.</summary>
    public string Log
    {
        get { return m_log.ToString(); }
    }

    /// <summary>Writes the table's JSON text into the server's data folder (read at each request).</summary>
    public void SetTable(string name, string json)
    {
        File.WriteAllText(Path.Combine(DataDir, name + ".json"), json);
    }

    public void Dispose()
    {
        Application.logMessageReceived -= OnLog;
        StopGame();
        Engine.LogWriter = Console.Error;
        try
        {
            m_server.Kill(true);
            m_server.WaitForExit();
        }
        catch (InvalidOperationException)
        {
        }
        m_server.Dispose();
        Directory.Delete(DataDir, true);
    }

    /// <summary>
    /// Ends a game that runs (this one, or one a test left): the socket, the plugins and the
    /// Manager, then every object of the scene.
    /// </summary>
    private static void StopGame()
    {
        if (Manager.GameLua != null)
        {
            SocketNet.Disconnect();
            Manager.ManagerUnInit();
        }
        Engine.Reset();
        DataManager.LoginOver = false;
        // The store's state is static: a new start of the program begins without its products and
        // events, and with its init not yet asked (a second login of one game leaves it asked).
        IapUtil.Clear();
        typeof(IapUtil).GetField("m_can_init_iab", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, true);
        typeof(IapUtil).GetField("hasReceivedEvent", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
    }

    private void OnLog(string condition, string stack_trace, LogType type)
    {
        if (type == LogType.Exception)
        {
            m_exceptions.Add(condition + "\n" + stack_trace);
        }
    }

    private Transform Window(string plugin)
    {
        if (plugin == SceneManager.GetCurScene())
        {
            return Scene();
        }
        Transform window = WindowManager.GetPluginTrans(plugin);
        if (window == null || !window.gameObject.activeSelf)
        {
            throw new ArgumentException("the window " + plugin + " is not open");
        }
        return window;
    }

    private static void Collect(Transform trans, string path, Dictionary<string, string> labels, Dictionary<string, string> sprites)
    {
        for (int i = 0; i < trans.childCount; i++)
        {
            Transform child = trans.GetChild(i);
            if (!child.gameObject.activeSelf || Flat(child))
            {
                continue;
            }
            string child_path = path.Length == 0 ? child.name : path + "/" + child.name;
            // GetComponents, unlike GetComponent, adds nothing to a placeholder.
            foreach (UILabel label in child.GetComponents<UILabel>())
            {
                labels?.TryAdd(child_path, label.text);
            }
            foreach (UISprite sprite in child.GetComponents<UISprite>())
            {
                sprites?.TryAdd(child_path, sprite.spriteName);
            }
            Collect(child, child_path, labels, sprites);
        }
    }

    /// <summary>
    /// The server stand-in (built beside the tests through the test project's reference), started
    /// on Port with DataDir; returns once it listens.
    /// </summary>
    private Process StartServer()
    {
        string dll = null;
        foreach (string file in Directory.GetFiles(Path.Combine(Root, "stubs", "GameServer", "bin"), "GameServer.dll", SearchOption.AllDirectories))
        {
            if (dll == null || File.GetLastWriteTimeUtc(file) > File.GetLastWriteTimeUtc(dll))
            {
                dll = file;
            }
        }
        ProcessStartInfo info = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet");
        info.ArgumentList.Add(dll);
        info.ArgumentList.Add(Port.ToString());
        info.ArgumentList.Add(DataDir);
        info.RedirectStandardOutput = true;
        info.RedirectStandardError = true;
        info.UseShellExecute = false;
        Process process = new Process { StartInfo = info };
        ManualResetEventSlim listening = new ManualResetEventSlim();
        process.OutputDataReceived += (sender, e) =>
        {
            if (e.Data != null)
            {
                lock (m_server_lines)
                {
                    m_server_lines.Add(e.Data);
                }
            }
        };
        process.ErrorDataReceived += (sender, e) =>
        {
            if (e.Data != null && e.Data.Contains("listening"))
            {
                listening.Set();
            }
        };
        process.Start();
        process.BeginOutputReadLine();
        process.BeginErrorReadLine();
        if (!listening.Wait(TimeSpan.FromSeconds(30)))
        {
            process.Kill(true);
            throw new TimeoutException("the server stand-in did not start: " + dll);
        }
        return process;
    }

    private static int FreePort()
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    private static void CopyFolder(string from, string to)
    {
        Directory.CreateDirectory(to);
        foreach (string file in Directory.GetFiles(from))
        {
            File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
        }
    }

    private static string FindRoot()
    {
        for (DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
        {
            if (File.Exists(Path.Combine(dir.FullName, "Game.csproj")))
            {
                return dir.FullName;
            }
        }
        throw new DirectoryNotFoundException("no Game.csproj above " + AppContext.BaseDirectory);
    }
}
