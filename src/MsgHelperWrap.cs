/*
 * Binds MsgHelper to Lua in the same tolua pattern: Register opens the class, maps Action, a
 * zero-argument New and __tostring, and then closes it.
 */
using System;
using LuaInterface;

public class MsgHelperWrap
{
	public static void Register(LuaState L)
	{
		L.BeginClass(typeof(MsgHelper), typeof(System.Object));
		L.RegFunction("Action", new LuaCSFunction(Action));
		L.RegFunction("New", new LuaCSFunction(_CreateMsgHelper));
		L.RegFunction("__tostring", new LuaCSFunction(ToLua.op_ToString));
		L.EndClass();
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int _CreateMsgHelper(System.IntPtr L)
	{
		try
		{
			int count = LuaDLL.lua_gettop(L);

			// New rejects any argument with a Lua error.
			if (count == 0)
			{
				MsgHelper obj = new MsgHelper();
				ToLua.PushObject(L, obj);
				return 1;
			}
			else
			{
				return LuaDLL.luaL_throw(L, "invalid arguments to ctor method: MsgHelper.New");
			}
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int Action(System.IntPtr L)
	{
		try
		{
			// Needs exactly two string arguments and always returns one value, the string from
			// MsgHelper.Action, pushed back to Lua.
			ToLua.CheckArgsCount(L, 2);
			System.String arg0 = ToLua.CheckString(L, 1);
			System.String arg1 = ToLua.CheckString(L, 2);
			string o = MsgHelper.Action(arg0, arg1);
			LuaDLL.lua_pushstring(L, o);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}
}
