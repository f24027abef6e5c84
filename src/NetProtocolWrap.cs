/*
 * Exposes NetProtocol's static request calls to Lua through tolua. Register builds the class
 * table. Each callback reads its arguments off the Lua stack, calls the matching NetProtocol
 * method, pushes one result and returns how many values it pushed. Any C# exception is turned into
 * a Lua error by toluaL_exception instead of escaping the callback.
 */
using System;
using LuaInterface;

public class NetProtocolWrap
{
	public static void Register(LuaState L)
	{
		// BeginClass and EndClass bracket the registrations, so every RegFunction between them
		// lands on the NetProtocol table.
		L.BeginClass(typeof(NetProtocol), typeof(System.Object), null);
		L.RegFunction("AsyncRequest", new LuaCSFunction(NetProtocolWrap.AsyncRequest));
		L.RegFunction("SyncRequest", new LuaCSFunction(NetProtocolWrap.SyncRequest));
		L.RegFunction("GetProgress", new LuaCSFunction(NetProtocolWrap.GetProgress));
		L.RegFunction("GetErrCode", new LuaCSFunction(NetProtocolWrap.GetErrCode));
		L.RegFunction("New", new LuaCSFunction(NetProtocolWrap._CreateNetProtocol));
		L.RegFunction("__tostring", new LuaCSFunction(ToLua.op_ToString));
		L.EndClass();
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int _CreateNetProtocol(IntPtr L)
	{
		int result;
		try
		{
			// New accepts no arguments, and any other argument count raises a Lua error rather
			// than being ignored.
			int num = LuaDLL.lua_gettop(L);
			if (num == 0)
			{
				NetProtocol obj = new NetProtocol();
				ToLua.PushObject(L, obj);
				result = 1;
			}
			else
			{
				result = LuaDLL.luaL_throw(L, "invalid arguments to ctor method: NetProtocol.New");
			}
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int AsyncRequest(IntPtr L)
	{
		int result;
		try
		{
			ToLua.CheckArgsCount(L, 1);
			NetParam p = (NetParam)ToLua.CheckObject<NetParam>(L, 1);
			int i = NetProtocol.AsyncRequest(p);
			LuaDLL.lua_pushinteger(L, i);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int SyncRequest(IntPtr L)
	{
		int result;
		try
		{
			ToLua.CheckArgsCount(L, 1);
			NetParam prama2 = (NetParam)ToLua.CheckObject<NetParam>(L, 1);
			// The request comes back as an IEnumerator pushed to Lua as an object, so stepping
			// through it is left to the Lua caller.
			System.Collections.IEnumerator o = NetProtocol.SyncRequest(prama2);
			ToLua.Push(L, o);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int GetProgress(IntPtr L)
	{
		int result;
		try
		{
			ToLua.CheckArgsCount(L, 1);
			// The int cast drops the fraction of the Lua number, so an id of 3.7 looks up id 3.
			int id = (int)LuaDLL.luaL_checknumber(L, 1);
			float num = NetProtocol.GetProgress(id);
			LuaDLL.lua_pushnumber(L, (double)num);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int GetErrCode(IntPtr L)
	{
		int result;
		try
		{
			// The overload is picked by argument count: one argument calls GetErrCode with
			// showErrorPanel true, and two arguments take the flag from Lua.
			int num = LuaDLL.lua_gettop(L);
			if (num == 1)
			{
				NetParam prama = (NetParam)ToLua.CheckObject<NetParam>(L, 1);
				int num2 = NetProtocol.GetErrCode(prama, true);
				LuaDLL.lua_pushinteger(L, num2);
				result = 1;
			}
			else if (num == 2)
			{
				NetParam prama2 = (NetParam)ToLua.CheckObject<NetParam>(L, 1);
				bool showErrorPanel = LuaDLL.luaL_checkboolean(L, 2);
				int num3 = NetProtocol.GetErrCode(prama2, showErrorPanel);
				LuaDLL.lua_pushinteger(L, num3);
				result = 1;
			}
			else
			{
				result = LuaDLL.luaL_throw(L, "invalid arguments to method: NetProtocol.GetErrCode");
			}
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e);
		}
		return result;
	}
}
