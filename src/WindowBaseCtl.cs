using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;

/// <summary>
/// Base of every window controller (PluginCtl). Manager adds it to the window object together
/// with the view and runs its actions by name when "Plugin:action_x" messages arrive: action_init
/// once when the window is made, then action_open, the button actions (OnClickHandle sends
/// "Plugin:action_" + button name) and action_close. An action gathers what the window shows into
/// the Hashtable with AddParam and hands it to the view with RenderView, which calls the view's
/// method of the same name with "view_" in place of "action_" (action_open -> view_open).
/// </summary>
public class WindowBaseCtl : MonoBehaviour
{
    /// <summary>
    /// The key under which Manager puts the name of the action into each action's Hashtable.
    /// ClearParam keeps it, and RenderView reads it to pick the view's method.
    /// </summary>
    public const string ACTION_KEY = "__action";

    private const string ACTION_PREFIX = "action_";
    private const string VIEW_PREFIX = "view_";

    public string m_cur_plugin;
    public Transform m_trans;
    protected WindowBaseView m_view;

    /// <summary>
    /// The action Manager ran last, for a Hashtable that does not name its action.
    /// </summary>
    protected string m_cur_action = string.Empty;

    public void Setup(string plugin, WindowBaseView view)
    {
        m_cur_plugin = plugin;
        m_trans = transform;
        m_view = view;
    }

    protected virtual void Awake()
    {
        if (m_trans == null)
        {
            m_trans = transform;
        }
        if (string.IsNullOrEmpty(m_cur_plugin))
        {
            m_cur_plugin = GetType().Name.Replace("Ctl", string.Empty);
        }
    }

    /// <summary>
    /// Runs once, when the window has been made: the view gets its view_init.
    /// </summary>
    public virtual IEnumerator action_init(Hashtable map)
    {
        RenderView(map);
        yield break;
    }

    /// <summary>
    /// The shared start of opening a window: plays the open sound unless the Hashtable holds
    /// "close_sound" (windows that open by themselves, such as Login and Main, set it).
    /// </summary>
    public virtual IEnumerator action_open(Hashtable map)
    {
        if (map == null || !map.ContainsKey("close_sound"))
        {
            MusicManager.Play(Enum_Music.people_talk_music.ToString(), false, 1f, false);
        }
        yield break;
    }

    public virtual IEnumerator action_close(Hashtable map)
    {
        yield break;
    }

    /// <summary>
    /// Runs before the window is destroyed: the view gets its view_uninit.
    /// </summary>
    public virtual IEnumerator action_uninit(Hashtable map)
    {
        RenderView(map);
        yield break;
    }

    /// <summary>
    /// The keys that AddParam has put into each Hashtable, which ClearParam takes out again.
    /// </summary>
    private static readonly ConditionalWeakTable<Hashtable, List<string>> s_added_keys = new ConditionalWeakTable<Hashtable, List<string>>();

    /// <summary>
    /// Puts a value for the view into the Hashtable, replacing an earlier value of that key.
    /// </summary>
    public void AddParam(Hashtable map, string key, object value)
    {
        if (map == null || key == null)
        {
            return;
        }
        map[key] = value;
        s_added_keys.GetOrCreateValue(map).Add(key);
    }

    /// <summary>
    /// Takes the parameters that AddParam put in before out of the Hashtable, so that the view
    /// gets only what is added after; the caller's own keys and the name of the action stay, for
    /// the action to read.
    /// </summary>
    public void ClearParam(Hashtable map)
    {
        List<string> added;
        if (map == null || !s_added_keys.TryGetValue(map, out added))
        {
            return;
        }
        foreach (string key in added)
        {
            map.Remove(key);
        }
        added.Clear();
    }

    /// <summary>
    /// Hands the Hashtable to the view's method for this action (view_x for action_x). When the
    /// view's method has ended (a coroutine: when it has run out) "Window_uiwindow:action_x:end" is
    /// broadcast with "plugin" and "trans"; for action_open and action_close of a window
    /// "window_action_open:begin" (or close) is broadcast before and ":end" after.
    /// </summary>
    public void RenderView(Hashtable map)
    {
        Render(map, true);
    }

    /// <summary>
    /// Like RenderView, for a first drawing before the action's data is complete (a request still
    /// running, a progress step): the view's preview_x runs where it has one, else the same view
    /// method, but no end of the action is announced; the RenderView that follows does that.
    /// </summary>
    public void PreRenderView(Hashtable map)
    {
        Render(map, false);
    }

    private void Render(Hashtable map, bool is_end)
    {
        if (map == null)
        {
            map = new Hashtable();
        }
        string action = map[ACTION_KEY] as string;
        if (string.IsNullOrEmpty(action))
        {
            action = m_cur_action;
        }
        if (string.IsNullOrEmpty(action))
        {
            Debuger.LogWarning("[RenderView] " + m_cur_plugin + ": no action.");
            return;
        }
        if (m_view == null)
        {
            m_view = GetComponent<WindowBaseView>();
        }
        if (m_view == null)
        {
            return;
        }

        string view_method = action.StartsWith(ACTION_PREFIX) ? VIEW_PREFIX + action.Substring(ACTION_PREFIX.Length) : VIEW_PREFIX + action;
        if (!is_end && m_view.HasMethod("pre" + view_method))
        {
            view_method = "pre" + view_method;
        }
        bool is_window = m_trans != null && m_trans.name.EndsWith(WindowManager.WINDOW_END);
        bool signal_window = is_end && is_window && (action == Manager.ACTION_OPEN || action == Manager.ACTION_CLOSE);
        if (signal_window)
        {
            MsgManager.Broadcast("window_" + action + ":begin", WindowParam());
        }

        Coroutine co = m_view.Render(view_method, map);
        if (!is_end)
        {
            return;
        }
        if (co == null)
        {
            RenderEnd(action, signal_window);
        }
        else
        {
            Manager.RunCoroutine(WaitRenderEnd(co, action, signal_window));
        }
    }

    private IEnumerator WaitRenderEnd(Coroutine co, string action, bool signal_window)
    {
        yield return co;
        RenderEnd(action, signal_window);
    }

    private void RenderEnd(string action, bool signal_window)
    {
        if (this == null || m_trans == null)
        {
            return;
        }
        if (signal_window)
        {
            MsgManager.Broadcast("window_" + action + ":end", WindowParam());
        }
        MsgManager.Broadcast(m_trans.name + ":" + action + ":end", WindowParam());
    }

    private Hashtable WindowParam()
    {
        Hashtable param = new Hashtable();
        param.Add("plugin", m_cur_plugin);
        param.Add("trans", m_trans);
        return param;
    }

    /// <summary>
    /// Called by Manager right before it runs an action of this controller.
    /// </summary>
    public void SetCurAction(string action)
    {
        m_cur_action = action;
    }
}
