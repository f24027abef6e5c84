// Stand-in for tolua's LuaTable: a C# handle on a Lua table.
using System;

namespace LuaInterface
{
	public class LuaTable : LuaBaseRef
	{
		public LuaTable(int reference, LuaState state) : base(reference, state)
		{
		}

		/// <summary>
		/// table[key] as a C# value (a LuaFunction for a function, a LuaTable for a table).
		/// </summary>
		public object this[string key]
		{
			get
			{
				IntPtr L = luaState.L;
				int old_top = LuaDLL.lua_gettop(L);
				Push(L);
				luaState.GetIndexed(L, key);
				object value = ToLua.ToVarObject(L, -1);
				LuaDLL.lua_settop(L, old_top);
				return value;
			}
		}
	}
}
