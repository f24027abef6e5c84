using UnityEngine;
using LuaInterface;

/// <summary>
/// The component on the "Game" object that keeps the game's Lua running. The login adds it once
/// the downloads are done (LoginCtl); it then loads the base Lua package (MainLua) into the game's
/// Lua state (Manager.GameLua). A reload of the game throws that state away and makes a new one,
/// while this component stays on "Game", so the base package is loaded again into each new state.
/// </summary>
public class LuaManager : MonoBehaviour
{
    /// <summary>
    /// The Lua state the base package was last loaded into.
    /// </summary>
    private LuaState m_loaded_lua = null;

    void Start()
    {
        CheckBasePkg();
    }

    void Update()
    {
        CheckBasePkg();
    }

    /// <summary>
    /// Loads the base package when the game's Lua state is one it has not been loaded into yet.
    /// Between a Manager shutdown and the next start there is no state, and nothing is loaded.
    /// </summary>
    private void CheckBasePkg()
    {
        LuaState lua = Manager.GameLua;
        if (lua == null || lua == m_loaded_lua)
        {
            return;
        }
        m_loaded_lua = lua;
        MainLua.LoadBasePkg();
    }
}
