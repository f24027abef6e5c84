/// <summary>
/// Exposes the static members of Manager to Lua through the tolua binding layer. Register opens a
/// class table for Manager with MonoBehaviour as its base, binds each private callback under a Lua
/// name (including the equality and tostring metamethods), and adds GameLua as a read-only property
/// before closing the table. Each callback reads its arguments from the Lua stack at L, forwards
/// them to Manager, pushes any result, and returns how many values it pushed. A thrown exception is
/// turned into a Lua error instead of escaping into native code.
/// </summary>
public class ManagerWrap
{
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int GetManagerObj(System.IntPtr L)
	{
		int result;
		try
		{
			// If Lua passes any argument, CheckArgsCount raises a Lua error, so this must be
			// called with none.
			LuaInterface.ToLua.CheckArgsCount(L, 0);
			UnityEngine.GameObject managerObj = Manager.GetManagerObj();
			LuaInterface.ToLua.PushSealed<UnityEngine.GameObject>(L, managerObj);
			// The return value counts the values pushed onto the Lua stack, so Lua receives the
			// GameObject as its single result.
			result = 1;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
		return result;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int ManagerInit(System.IntPtr L)
	{
		int result;
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 0);
			Manager.ManagerInit();
			// Nothing is pushed, so the Lua call returns no values.
			result = 0;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
		return result;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int ManagerUnInit(System.IntPtr L)
	{
		int result;
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 0);
			Manager.ManagerUnInit();
			result = 0;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
		return result;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int RegistPlugin(System.IntPtr L)
	{
		int result;
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			string name = LuaInterface.ToLua.CheckString(L, 1);
			// The Lua number arrives as a double and the cast truncates toward zero, so 2.9
			// becomes 2 and -1.5 becomes -1.
			int parentIndex = (int)LuaInterface.LuaDLL.luaL_checknumber(L, 2);
			Manager.RegistPlugin(name, parentIndex);
			result = 0;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
		return result;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int PluginRegister(System.IntPtr L)
	{
		int result;
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 0);
			Manager.PluginRegister();
			result = 0;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
		return result;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int ResetLua(System.IntPtr L)
	{
		int result;
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 0);
			Manager.ResetLua();
			result = 0;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
		return result;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int op_Equality(System.IntPtr L)
	{
		int result;
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			// If either argument is not a Unity object, this cast throws, and the catch turns that
			// into a Lua error.
			UnityEngine.Object lhs = (UnityEngine.Object)LuaInterface.ToLua.ToObject(L, 1);
			UnityEngine.Object rhs = (UnityEngine.Object)LuaInterface.ToLua.ToObject(L, 2);
			// This uses Unity's overloaded equality, so a destroyed object compares equal to a nil
			// argument.
			bool b = lhs == rhs;
			LuaInterface.LuaDLL.lua_pushboolean(L, b);
			result = 1;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
		return result;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int get_GameLua(System.IntPtr L)
	{
		int result;
		try
		{
			// There is no argument count check here, because this runs as the GameLua property
			// getter rather than as a called function.
			LuaInterface.ToLua.PushObject(L, Manager.GameLua);
			result = 1;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
		return result;
	}

	public static void Register(LuaInterface.LuaState L)
	{
		// Every RegFunction and RegVar call must sit between BeginClass and EndClass to land in
		// Manager's class table.
		L.BeginClass(typeof(Manager), typeof(UnityEngine.MonoBehaviour), null);
		L.RegFunction("GetManagerObj", new LuaInterface.LuaCSFunction(ManagerWrap.GetManagerObj));
		L.RegFunction("ManagerInit", new LuaInterface.LuaCSFunction(ManagerWrap.ManagerInit));
		L.RegFunction("ManagerUnInit", new LuaInterface.LuaCSFunction(ManagerWrap.ManagerUnInit));
		L.RegFunction("RegistPlugin", new LuaInterface.LuaCSFunction(ManagerWrap.RegistPlugin));
		L.RegFunction("PluginRegister", new LuaInterface.LuaCSFunction(ManagerWrap.PluginRegister));
		L.RegFunction("ResetLua", new LuaInterface.LuaCSFunction(ManagerWrap.ResetLua));
		L.RegFunction("__eq", new LuaInterface.LuaCSFunction(ManagerWrap.op_Equality));
		L.RegFunction("__tostring", new LuaInterface.LuaCSFunction(LuaInterface.ToLua.op_ToString));
		// Passing null as the setter leaves GameLua read-only from Lua.
		L.RegVar("GameLua", new LuaInterface.LuaCSFunction(ManagerWrap.get_GameLua), null);
		L.EndClass();
	}
}
