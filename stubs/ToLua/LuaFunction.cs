// Stand-in for tolua's LuaFunction: a C# handle on a Lua function, called in protected mode.
using System;

namespace LuaInterface
{
	public class LuaFunction : LuaBaseRef
	{
		public LuaFunction(int reference, LuaState state) : base(reference, state)
		{
		}

		/// <summary>
		/// Calls the function with the arguments; a Lua error is thrown as a LuaException.
		/// </summary>
		public void Call(params object[] args)
		{
			Invoke(null, args);
		}

		/// <summary>
		/// Calls the function with the arguments and gives back what it returns.
		/// </summary>
		public object[] LazyCall(params object[] args)
		{
			return Invoke(null, args);
		}

		/// <summary>
		/// Calls the function with self (when given) before the arguments.
		/// </summary>
		internal object[] Invoke(LuaTable self, object[] args)
		{
			luaState.FreeDeadRefs();
			IntPtr L = luaState.L;
			int old_top = LuaDLL.lua_gettop(L);
			luaState.PushTraceback(L);
			int errfunc = old_top + 1;
			Push(L);
			int count = 0;
			if (self != null)
			{
				self.Push(L);
				count++;
			}
			if (args != null)
			{
				LuaDLL.lua_checkstack(L, args.Length + 2);
				for (int i = 0; i < args.Length; i++)
				{
					ToLua.Push(L, args[i]);
				}
				count += args.Length;
			}
			if (LuaDLL.lua_pcall(L, count, LuaDLL.LUA_MULTRET, errfunc) != 0)
			{
				luaState.ThrowTop(old_top);
			}
			int results = LuaDLL.lua_gettop(L) - errfunc;
			object[] values = new object[results];
			for (int i = 0; i < results; i++)
			{
				values[i] = ToLua.ToVarObject(L, errfunc + 1 + i);
			}
			LuaDLL.lua_settop(L, old_top);
			return values;
		}
	}
}
