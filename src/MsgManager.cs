using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The message bus of the game. A message is a string, mostly "plugin:action" (MsgHelper.Action).
/// Broadcast hands the message's Hashtable to
/// - the plugin's controller when the message is "Plugin:action_x" and Plugin is registered with
///   Manager: its action_x runs (Manager.DispatchAction), opening the window first for action_open;
/// - every listener of the message, in the order they were added: delegates (Callback,
///   Callback&lt;Hashtable&gt;) are called, and a listener that is another message
///   ("data:x" -> "Plugin:action_y") is broadcast on with the same Hashtable; such a plugin
///   listener reaches a closed (inactive) window only when it was added with force true.
/// A null Hashtable is replaced by an empty one. Broadcast returns the plugin action's coroutine
/// (null when none was started), so a coroutine can wait for it with yield return.
/// An action_open of a plugin that another plugin's action sends while an action of the first is
/// still running (a window's button whose callback opens that window again) is queued to the next
/// frame, as the player runs it, so that the running action ends first (PromptInfoCtl's
/// action_right_btn clears its callback after the callback has opened the next prompt).
/// </summary>
public class MsgManager
{
    private class Listener
    {
        public Callback m_callback;
        public Callback<Hashtable> m_hash_callback;
        public string m_plugin_action;
        public bool m_force;

        public bool Same(Listener other)
        {
            if (m_plugin_action != null || other.m_plugin_action != null)
            {
                return m_plugin_action == other.m_plugin_action;
            }
            if (m_callback != null || other.m_callback != null)
            {
                return m_callback == other.m_callback;
            }
            return m_hash_callback == other.m_hash_callback;
        }
    }

    private static Dictionary<string, List<Listener>> s_listener_dic = new Dictionary<string, List<Listener>>();

    /// <summary>
    /// The plugins whose action is being started (its part before the first yield), the latest
    /// last.
    /// </summary>
    private static List<string> s_running_plugins = new List<string>();

    public static void AddListener(string msg, Callback callback)
    {
        Add(msg, new Listener { m_callback = callback });
    }

    public static void AddListener(string msg, Callback<Hashtable> callback)
    {
        Add(msg, new Listener { m_hash_callback = callback });
    }

    /// <summary>
    /// Passes msg on as plugin_action. With force false the plugin's action runs only while its
    /// window (or scene) is open; with force true it runs whenever the plugin's controller exists,
    /// and an action_open opens the window.
    /// </summary>
    public static void AddListener(string msg, string plugin_action, bool force = false)
    {
        Add(msg, new Listener { m_plugin_action = plugin_action, m_force = force });
    }

    public static void RemoveListener(string msg, Callback callback)
    {
        Remove(msg, new Listener { m_callback = callback });
    }

    public static void RemoveListener(string msg, Callback<Hashtable> callback)
    {
        Remove(msg, new Listener { m_hash_callback = callback });
    }

    /// <summary>
    /// Whether anything listens to msg (ContactsModel, before it removes a one-shot listener).
    /// </summary>
    public static bool OnHasListener(string msg)
    {
        List<Listener> list;
        return msg != null && s_listener_dic.TryGetValue(msg, out list) && list.Count > 0;
    }

    /// <summary>
    /// Drops every listener (Manager.ManagerUnInit, before the game starts again).
    /// </summary>
    public static void RemoveAllListener()
    {
        s_listener_dic.Clear();
    }

    public static Coroutine Broadcast(string msg)
    {
        return Broadcast(msg, null);
    }

    public static Coroutine Broadcast(string msg, Hashtable map)
    {
        return Send(msg, map, true);
    }

    private static Coroutine Send(string msg, Hashtable map, bool force)
    {
        if (string.IsNullOrEmpty(msg))
        {
            Debuger.LogError("MsgManager.Broadcast msg null.");
            return null;
        }
        if (map == null)
        {
            map = new Hashtable();
        }

        Coroutine ret = null;
        int split = msg.IndexOf(':');
        if (split > 0 && msg.IndexOf(':', split + 1) < 0)
        {
            string plugin = msg.Substring(0, split);
            string action = msg.Substring(split + 1);
            if (action == Manager.ACTION_OPEN && s_running_plugins.Contains(plugin) && s_running_plugins[s_running_plugins.Count - 1] != plugin)
            {
                return Manager.RunCoroutine(SendNextFrame(msg, map, force));
            }
            s_running_plugins.Add(plugin);
            try
            {
                ret = Manager.DispatchAction(plugin, action, map, force);
            }
            finally
            {
                s_running_plugins.RemoveAt(s_running_plugins.Count - 1);
            }
        }

        List<Listener> list;
        if (s_listener_dic.TryGetValue(msg, out list))
        {
            // A copy, because a listener may add or remove listeners while it runs.
            Listener[] listeners = list.ToArray();
            for (int i = 0; i < listeners.Length; i++)
            {
                Listener l = listeners[i];
                try
                {
                    if (l.m_plugin_action != null)
                    {
                        Send(l.m_plugin_action, map, l.m_force);
                    }
                    else if (l.m_callback != null)
                    {
                        l.m_callback();
                    }
                    else if (l.m_hash_callback != null)
                    {
                        l.m_hash_callback(map);
                    }
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
        return ret;
    }

    private static IEnumerator SendNextFrame(string msg, Hashtable map, bool force)
    {
        yield return null;
        yield return Send(msg, map, force);
    }

    private static void Add(string msg, Listener listener)
    {
        if (string.IsNullOrEmpty(msg))
        {
            Debuger.LogError("MsgManager.AddListener msg null.");
            return;
        }
        List<Listener> list;
        if (!s_listener_dic.TryGetValue(msg, out list))
        {
            list = new List<Listener>();
            s_listener_dic.Add(msg, list);
        }
        // The same listener is kept once, so a controller that registers again on each init is
        // not called twice.
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].Same(listener))
            {
                list[i].m_force = listener.m_force;
                return;
            }
        }
        list.Add(listener);
    }

    private static void Remove(string msg, Listener listener)
    {
        List<Listener> list;
        if (msg == null || !s_listener_dic.TryGetValue(msg, out list))
        {
            return;
        }
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].Same(listener))
            {
                list.RemoveAt(i);
                break;
            }
        }
        if (list.Count == 0)
        {
            s_listener_dic.Remove(msg);
        }
    }
}
