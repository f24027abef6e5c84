/*
 * Keeps a table of timed waits for Lua and calls the Lua function CheckCoroutine with a wait's
 * slot index once its interval has passed. AddWaitSeconds stores the start time and interval in
 * the first free slot and returns that index. RemoveWait frees a slot by marking its interval -1.
 * CheckWait, driven by LuaWaitSecondsHelper, fires and frees expired slots. Init must run before
 * any of these, because it creates the list, the helper and the Lua function reference.
 */
using UnityEngine;
using LuaInterface;


/// <summary>
/// for lua wait_seconds function
/// </summary>
public static class LuaWaitSeconds
{
    public static LuaWaitSecondsHelper waitforsecondHelper;

    private const float INVALID_INTERVAL = -1f;
    private const int INVALID_INDEX = -1;

    static string m_call_func_name = "CheckCoroutine";
    public static LuaFunction m_lua_func = null;
    /// <summary>
    /// A single argument array, reused for every call into Lua.
    /// </summary>
    static object[] m_call_param = new object[1];

    static BetterList<WaitSecondPair> m_wait_list;

    public struct WaitSecondPair
    {
        public float m_add_time;
        public float m_interval;
    }

    public static void Init(LuaState lua)
    {
        waitforsecondHelper = Manager.GetManagerObj().AddComponent<LuaWaitSecondsHelper>();
        m_wait_list = new BetterList<WaitSecondPair>();
        m_lua_func = lua.GetFunction(m_call_func_name, true);
    }

    public static int AddWaitSeconds(float interval)
    {
        int r = INVALID_INDEX;

        // Reuses the lowest freed slot. With slots 0 and 2 active and slot 1 free, a new wait gets
        // index 1.
        for (int i = 0; i < m_wait_list.size; i++)
        {
            if (m_wait_list[i].m_interval == INVALID_INTERVAL)
            {
                r = i;
                break;
            }
        }

        WaitSecondPair pair;
        pair.m_interval = interval;
        pair.m_add_time = Time.realtimeSinceStartup;

        if (r != INVALID_INDEX)
        {
            m_wait_list[r] = pair;
        }
        else
        {
            m_wait_list.Add(pair);
            r = m_wait_list.size - 1;
        }

        // A zero-length wait is checked again at the end of this frame instead of waiting for the
        // next fifth-frame poll.
        if (interval == 0f && waitforsecondHelper != null)
        {
            waitforsecondHelper.CheckForEndOfFrame();
        }

        return r;
    }

    public static void RemoveWait(int index)
    {
        // Indices at or past the list size are ignored.
        if (index < m_wait_list.size)
        {
            WaitSecondPair pair;
            pair.m_add_time = 0;
            pair.m_interval = INVALID_INTERVAL;
            m_wait_list[index] = pair;
        }
    }

    public static void CheckWait()
    {
        if (m_lua_func == null)
        {
            return;
        }

        for (int i = 0; i < m_wait_list.size; i++)
        {
            if (m_wait_list[i].m_interval == INVALID_INTERVAL)
            {
                continue;
            }

            // Elapsed time must strictly exceed the interval. A 2-second wait added at 10.0 fires
            // on the first check after 12.0.
            if (Time.realtimeSinceStartup - m_wait_list[i].m_add_time > m_wait_list[i].m_interval)
            {
                // The slot is freed before Lua is called, so the index handed to Lua is already
                // free for reuse.
                RemoveWait(i);

                if (m_lua_func != null)
                {
                    m_call_param[0] = i;
                    m_lua_func.LazyCall(m_call_param);
                }
            }
        }
    }
}
