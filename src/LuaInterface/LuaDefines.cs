/*
 * Lua interop types: callback signatures, hook and status codes, and flag bits that callers
 * combine bitwise.
 */
using System;

namespace LuaInterface
{
    public enum EventOp
    {
        None = 0,
        Add = 1,
        Sub = 2,
    }

    /// <summary>
    /// Each member is its own bit, so After | Before gives 3.
    /// </summary>
    [Flags]
    public enum InjectType
    {
        None = 0,
        After = 1,
        Before = 2,
        Replace = 4,
        ReplaceWithPreInvokeBase = 8,
        ReplaceWithPostInvokeBase = 16,
    }

    public delegate int LuaCSFunction(IntPtr luaState);

    public enum LuaHookFlag
    {
        LUA_HOOKCALL = 0,
        LUA_HOOKRET = 1,
        LUA_HOOKLINE = 2,
        LUA_HOOKCOUNT = 3,
        LUA_HOOKTAILRET = 4,
    }

    public delegate void LuaHookFunc(IntPtr L, ref Lua_Debug ar);

    /// <summary>
    /// Each mask is 1 shifted left by the matching LuaHookFlag code, so LUA_HOOKLINE 2 gives
    /// LUA_MASKLINE 4.
    /// </summary>
    public enum LuaMask
    {
        LUA_MASKCALL = 1,
        LUA_MASKRET = 2,
        LUA_MASKLINE = 4,
        LUA_MASKCOUNT = 8,
    }

    /// <summary>
    /// No member has the value 0, which is the success status.
    /// </summary>
    public enum LuaThreadStatus
    {
        LUA_YIELD = 1,
        LUA_ERRRUN = 2,
        LUA_ERRSYNTAX = 3,
        LUA_ERRMEM = 4,
        LUA_ERRERR = 5,
    }

    public static class ToLuaFlags
    {
        public const int INDEX_ERROR = 1;
        public const int USE_INT64 = 2;
    }
}
