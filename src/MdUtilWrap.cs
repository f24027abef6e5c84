/*
 * Exposes the static MdUtil helpers to Lua through tolua-style callbacks, along with a
 * zero-argument constructor and a tostring metamethod. Register must run against a LuaState so
 * that every Lua name is bound inside one BeginClass/EndClass pair. After that, each Lua call
 * lands in the matching static callback below. Each callback reads its arguments from the Lua
 * stack by position and picks a C# overload from the argument count, or, where counts collide,
 * from the Lua type of a later argument. It then pushes any result and returns how many values it
 * pushed, turning C# exceptions into Lua errors.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LuaInterface;

/// <summary>
/// Holds no state of its own; every member is static and only converts between Lua stack values and
/// MdUtil calls.
/// </summary>
public class MdUtilWrap
{
	/// <summary>
	/// Each RegFunction must sit between BeginClass and EndClass. BeginClass opens the Lua class
	/// table for MdUtil with System.Object as its base, and EndClass closes it. The string in each
	/// call is the name Lua code must use, independent of the C# method it points to.
	/// </summary>
	public static void Register(LuaState L)
	{
		L.BeginClass(typeof(MdUtil), typeof(System.Object));
		L.RegFunction("SwitchToMainScene", new LuaCSFunction(SwitchToMainScene));
		L.RegFunction("SwitchToWorldMap", new LuaCSFunction(SwitchToWorldMap));
		L.RegFunction("SwitchToServerMap", new LuaCSFunction(SwitchToServerMap));
		L.RegFunction("SwitchToDargonScene", new LuaCSFunction(SwitchToDargonScene));
		L.RegFunction("CheckCoordVaild", new LuaCSFunction(CheckCoordVaild));
		L.RegFunction("CheckSvrIdVaild", new LuaCSFunction(CheckSvrIdVaild));
		L.RegFunction("GetCoordErrorDesc", new LuaCSFunction(GetCoordErrorDesc));
		L.RegFunction("CheckVaild", new LuaCSFunction(CheckVaild));
		L.RegFunction("SelectCenterChild", new LuaCSFunction(SelectCenterChild));
		L.RegFunction("CallBackHash", new LuaCSFunction(CallBackHash));
		L.RegFunction("CloseAllWindow", new LuaCSFunction(CloseAllWindow));
		L.RegFunction("RemoveAllWindow", new LuaCSFunction(RemoveAllWindow));
		L.RegFunction("CloseOtherMapWindow", new LuaCSFunction(CloseOtherMapWindow));
		L.RegFunction("IapMail", new LuaCSFunction(IapMail));
		L.RegFunction("IapPromoteServerPurchaseFail", new LuaCSFunction(IapPromoteServerPurchaseFail));
		L.RegFunction("IapPromoteDefaultMorePurchaseFail", new LuaCSFunction(IapPromoteDefaultMorePurchaseFail));
		L.RegFunction("IapPromoteDefaultNewMorePurchaseFail", new LuaCSFunction(IapPromoteDefaultNewMorePurchaseFail));
		L.RegFunction("ConsumeRemind", new LuaCSFunction(ConsumeRemind));
		L.RegFunction("CanPopWindow", new LuaCSFunction(CanPopWindow));
		L.RegFunction("IsOnlyMainSceneOpen", new LuaCSFunction(IsOnlyMainSceneOpen));
		L.RegFunction("CanPopIapWindow", new LuaCSFunction(CanPopIapWindow));
		L.RegFunction("RequestUpdate", new LuaCSFunction(RequestUpdate));
		L.RegFunction("CanPopBountyRewardWindow", new LuaCSFunction(CanPopBountyRewardWindow));
		L.RegFunction("CanPopSpGuideWindow", new LuaCSFunction(CanPopSpGuideWindow));
		// New lets Lua build instances with MdUtil.New(), and __tostring routes tostring() on a
		// pushed MdUtil through ToLua.op_ToString.
		L.RegFunction("New", new LuaCSFunction(_CreateMdUtil));
		L.RegFunction("__tostring", new LuaCSFunction(ToLua.op_ToString));
		L.EndClass();
	}

	/// <summary>
	/// The attribute marks this static method as a native callback, which Mono AOT targets need
	/// before a managed method can be handed to Lua as a C function.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int _CreateMdUtil(System.IntPtr L)
	{
		try
		{
			int count = LuaDLL.lua_gettop(L);

			// Only a call with no arguments constructs an object. Any argument goes to luaL_throw,
			// which raises a Lua error, and its int return serves as the callback result.
			if (count == 0)
			{
				MdUtil obj = new MdUtil();
				// PushObject wraps the new instance for Lua, and returning 1 tells Lua that one
				// result was left on the stack.
				ToLua.PushObject(L, obj);
				return 1;
			}
			else
			{
				return LuaDLL.luaL_throw(L, "invalid arguments to ctor method: MdUtil.New");
			}
		}
		catch (Exception e)
		{
			// Converts the managed exception into a Lua error so it does not unwind through native
			// Lua frames. Every callback in this file ends with the same catch.
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int SwitchToMainScene(System.IntPtr L)
	{
		try
		{
			// CheckArgsCount raises a Lua error unless the stack holds exactly zero values, so
			// extra Lua arguments are rejected rather than ignored.
			ToLua.CheckArgsCount(L, 0);
			MdUtil.SwitchToMainScene();
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int SwitchToWorldMap(System.IntPtr L)
	{
		try
		{
			// The branches are ordered so that counts 0, 1 and 2, which have only one overload
			// each, skip type checks. Counts 3, 4 and 5 test Lua types from position 3 onward to
			// tell an int overload from a bool one.
			int count = LuaDLL.lua_gettop(L);

			if (count == 0)
			{
				MdUtil.SwitchToWorldMap();
				return 0;
			}
			else if (count == 1)
			{
				// luaL_checknumber raises a Lua error for a non-numeric value. The double it
				// returns is cast to int, which truncates toward zero, so 3.7 becomes 3 and -2.5
				// becomes -2.
				System.Int32 arg0 = (int)LuaDLL.luaL_checknumber(L, 1);
				MdUtil.SwitchToWorldMap(arg0);
				return 0;
			}
			else if (count == 2)
			{
				System.Int32 arg0 = (int)LuaDLL.luaL_checknumber(L, 1);
				System.Int32 arg1 = (int)LuaDLL.luaL_checknumber(L, 2);
				MdUtil.SwitchToWorldMap(arg0, arg1);
				return 0;
			}
			else if (count == 3 && TypeChecker.CheckTypes<System.Int32>(L, 3))
			{
				System.Int32 arg0 = (int)LuaDLL.luaL_checknumber(L, 1);
				System.Int32 arg1 = (int)LuaDLL.luaL_checknumber(L, 2);
				// lua_tonumber is used unchecked because CheckTypes has already confirmed position
				// 3.
				System.Int32 arg2 = (int)LuaDLL.lua_tonumber(L, 3);
				bool o = MdUtil.SwitchToWorldMap(arg0, arg1, arg2);
				LuaDLL.lua_pushboolean(L, o);
				return 1;
			}
			else if (count == 3 && TypeChecker.CheckTypes<System.Boolean>(L, 3))
			{
				System.Int32 arg0 = (int)LuaDLL.luaL_checknumber(L, 1);
				System.Int32 arg1 = (int)LuaDLL.luaL_checknumber(L, 2);
				System.Boolean arg2 = LuaDLL.lua_toboolean(L, 3);
				MdUtil.SwitchToWorldMap(arg0, arg1, arg2);
				return 0;
			}
			else if (count == 4 && TypeChecker.CheckTypes<System.Int32, System.Boolean>(L, 3))
			{
				System.Int32 arg0 = (int)LuaDLL.luaL_checknumber(L, 1);
				System.Int32 arg1 = (int)LuaDLL.luaL_checknumber(L, 2);
				System.Int32 arg2 = (int)LuaDLL.lua_tonumber(L, 3);
				System.Boolean arg3 = LuaDLL.lua_toboolean(L, 4);
				bool o = MdUtil.SwitchToWorldMap(arg0, arg1, arg2, arg3);
				LuaDLL.lua_pushboolean(L, o);
				return 1;
			}
			else if (count == 4 && TypeChecker.CheckTypes<System.Boolean, System.Boolean>(L, 3))
			{
				System.Int32 arg0 = (int)LuaDLL.luaL_checknumber(L, 1);
				System.Int32 arg1 = (int)LuaDLL.luaL_checknumber(L, 2);
				System.Boolean arg2 = LuaDLL.lua_toboolean(L, 3);
				System.Boolean arg3 = LuaDLL.lua_toboolean(L, 4);
				MdUtil.SwitchToWorldMap(arg0, arg1, arg2, arg3);
				return 0;
			}
			else if (count == 5 && TypeChecker.CheckTypes<System.Boolean, System.Boolean, System.Boolean>(L, 3))
			{
				System.Int32 arg0 = (int)LuaDLL.luaL_checknumber(L, 1);
				System.Int32 arg1 = (int)LuaDLL.luaL_checknumber(L, 2);
				System.Boolean arg2 = LuaDLL.lua_toboolean(L, 3);
				System.Boolean arg3 = LuaDLL.lua_toboolean(L, 4);
				System.Boolean arg4 = LuaDLL.lua_toboolean(L, 5);
				MdUtil.SwitchToWorldMap(arg0, arg1, arg2, arg3, arg4);
				return 0;
			}
			else if (count == 5 && TypeChecker.CheckTypes<System.Int32, System.Boolean, System.Boolean>(L, 3))
			{
				System.Int32 arg0 = (int)LuaDLL.luaL_checknumber(L, 1);
				System.Int32 arg1 = (int)LuaDLL.luaL_checknumber(L, 2);
				System.Int32 arg2 = (int)LuaDLL.lua_tonumber(L, 3);
				System.Boolean arg3 = LuaDLL.lua_toboolean(L, 4);
				System.Boolean arg4 = LuaDLL.lua_toboolean(L, 5);
				bool o = MdUtil.SwitchToWorldMap(arg0, arg1, arg2, arg3, arg4);
				LuaDLL.lua_pushboolean(L, o);
				return 1;
			}
			else
			{
				// Reached for more than five arguments, or for three to five arguments whose
				// trailing types match no branch above.
				return LuaDLL.luaL_throw(L, "invalid arguments to method: MdUtil.SwitchToWorldMap");
			}
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int SwitchToServerMap(System.IntPtr L)
	{
		try
		{
			// Unlike SwitchToWorldMap, the two-argument split here is on position 2. A boolean
			// there returns a bool to Lua, while a number calls the void overload and pushes
			// nothing.
			int count = LuaDLL.lua_gettop(L);

			if (count == 0)
			{
				bool o = MdUtil.SwitchToServerMap();
				LuaDLL.lua_pushboolean(L, o);
				return 1;
			}
			else if (count == 1)
			{
				System.Int32 arg0 = (int)LuaDLL.luaL_checknumber(L, 1);
				bool o = MdUtil.SwitchToServerMap(arg0);
				LuaDLL.lua_pushboolean(L, o);
				return 1;
			}
			else if (count == 2 && TypeChecker.CheckTypes<System.Boolean>(L, 2))
			{
				System.Int32 arg0 = (int)LuaDLL.luaL_checknumber(L, 1);
				// lua_toboolean is safe to use here because CheckTypes has already confirmed that
				// position 2 holds a boolean.
				System.Boolean arg1 = LuaDLL.lua_toboolean(L, 2);
				bool o = MdUtil.SwitchToServerMap(arg0, arg1);
				LuaDLL.lua_pushboolean(L, o);
				return 1;
			}
			else if (count == 2 && TypeChecker.CheckTypes<System.Int32>(L, 2))
			{
				System.Int32 arg0 = (int)LuaDLL.luaL_checknumber(L, 1);
				System.Int32 arg1 = (int)LuaDLL.lua_tonumber(L, 2);
				MdUtil.SwitchToServerMap(arg0, arg1);
				return 0;
			}
			else if (count == 3)
			{
				System.Int32 arg0 = (int)LuaDLL.luaL_checknumber(L, 1);
				System.Int32 arg1 = (int)LuaDLL.luaL_checknumber(L, 2);
				// luaL_checkboolean is the checking form and raises a Lua error for a non-boolean.
				// This differs from lua_toboolean in the branches above, which is only reached
				// after CheckTypes.
				System.Boolean arg2 = LuaDLL.luaL_checkboolean(L, 3);
				MdUtil.SwitchToServerMap(arg0, arg1, arg2);
				return 0;
			}
			else if (count == 4)
			{
				System.Int32 arg0 = (int)LuaDLL.luaL_checknumber(L, 1);
				System.Int32 arg1 = (int)LuaDLL.luaL_checknumber(L, 2);
				System.Boolean arg2 = LuaDLL.luaL_checkboolean(L, 3);
				// The four-argument form reads an int after the boolean, so (1, 2, true, 3) is
				// accepted while (1, 2, 3, true) fails the boolean check at position 3.
				System.Int32 arg3 = (int)LuaDLL.luaL_checknumber(L, 4);
				MdUtil.SwitchToServerMap(arg0, arg1, arg2, arg3);
				return 0;
			}
			else
			{
				return LuaDLL.luaL_throw(L, "invalid arguments to method: MdUtil.SwitchToServerMap");
			}
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int SwitchToDargonScene(System.IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 0);
			MdUtil.SwitchToDargonScene();
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int CheckCoordVaild(System.IntPtr L)
	{
		try
		{
			int count = LuaDLL.lua_gettop(L);

			// Two ints, optionally followed by a strictly checked boolean. Either form pushes
			// exactly one boolean result.
			if (count == 2)
			{
				System.Int32 arg0 = (int)LuaDLL.luaL_checknumber(L, 1);
				System.Int32 arg1 = (int)LuaDLL.luaL_checknumber(L, 2);
				bool o = MdUtil.CheckCoordVaild(arg0, arg1);
				LuaDLL.lua_pushboolean(L, o);
				return 1;
			}
			else if (count == 3)
			{
				System.Int32 arg0 = (int)LuaDLL.luaL_checknumber(L, 1);
				System.Int32 arg1 = (int)LuaDLL.luaL_checknumber(L, 2);
				System.Boolean arg2 = LuaDLL.luaL_checkboolean(L, 3);
				bool o = MdUtil.CheckCoordVaild(arg0, arg1, arg2);
				LuaDLL.lua_pushboolean(L, o);
				return 1;
			}
			else
			{
				return LuaDLL.luaL_throw(L, "invalid arguments to method: MdUtil.CheckCoordVaild");
			}
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int CheckSvrIdVaild(System.IntPtr L)
	{
		try
		{
			// Needs exactly one numeric argument, truncated to int before the check.
			ToLua.CheckArgsCount(L, 1);
			System.Int32 arg0 = (int)LuaDLL.luaL_checknumber(L, 1);
			bool o = MdUtil.CheckSvrIdVaild(arg0);
			LuaDLL.lua_pushboolean(L, o);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int GetCoordErrorDesc(System.IntPtr L)
	{
		try
		{
			// Takes no arguments and returns the description string pushed as a Lua string.
			ToLua.CheckArgsCount(L, 0);
			string o = MdUtil.GetCoordErrorDesc();
			LuaDLL.lua_pushstring(L, o);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int CheckVaild(System.IntPtr L)
	{
		try
		{
			// Needs exactly three numbers, each truncated to int independently before the call.
			ToLua.CheckArgsCount(L, 3);
			System.Int32 arg0 = (int)LuaDLL.luaL_checknumber(L, 1);
			System.Int32 arg1 = (int)LuaDLL.luaL_checknumber(L, 2);
			System.Int32 arg2 = (int)LuaDLL.luaL_checknumber(L, 3);
			bool o = MdUtil.CheckVaild(arg0, arg1, arg2);
			LuaDLL.lua_pushboolean(L, o);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int SelectCenterChild(System.IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 1);
			// StackTraits<Coord>.Check converts position 1 to a Coord and raises a Lua error if
			// the value cannot be read as one.
			Coord arg0 = StackTraits<Coord>.Check(L, 1);
			MdUtil.SelectCenterChild(arg0);
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int CallBackHash(System.IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 2);
			System.String arg0 = ToLua.CheckString(L, 1);
			// The second argument must be an object ToLua accepts as a Hashtable. The returned
			// Hashtable is pushed as a C# object, so Lua receives a reference to it rather than a
			// Lua table.
			System.Collections.Hashtable arg1 = (System.Collections.Hashtable)ToLua.CheckObject<System.Collections.Hashtable>(L, 2);
			System.Collections.Hashtable o = MdUtil.CallBackHash(arg0, arg1);
			ToLua.PushObject(L, o);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int CloseAllWindow(System.IntPtr L)
	{
		try
		{
			int count = LuaDLL.lua_gettop(L);

			if (count == 0)
			{
				// The zero-argument Lua form is mapped onto the string overload with string.Empty,
				// so both forms reach the same C# method.
				MdUtil.CloseAllWindow(string.Empty);
				return 0;
			}
			else if (count == 1)
			{
				System.String arg0 = ToLua.CheckString(L, 1);
				MdUtil.CloseAllWindow(arg0);
				return 0;
			}
			else
			{
				return LuaDLL.luaL_throw(L, "invalid arguments to method: MdUtil.CloseAllWindow");
			}
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int RemoveAllWindow(System.IntPtr L)
	{
		try
		{
			int count = LuaDLL.lua_gettop(L);

			if (count == 0)
			{
				MdUtil.RemoveAllWindow();
				return 0;
			}
			else if (count == 1)
			{
				// The single argument must be an object that ToLua.CheckObject accepts as
				// List<string>. With no arguments, the parameterless overload runs instead.
				System.Collections.Generic.List<System.String> arg0 = (System.Collections.Generic.List<System.String>)ToLua.CheckObject(L, 1, typeof(System.Collections.Generic.List<System.String>));
				MdUtil.RemoveAllWindow(arg0);
				return 0;
			}
			else
			{
				return LuaDLL.luaL_throw(L, "invalid arguments to method: MdUtil.RemoveAllWindow");
			}
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int CloseOtherMapWindow(System.IntPtr L)
	{
		try
		{
			int count = LuaDLL.lua_gettop(L);

			// Zero arguments call the parameterless overload, and one argument must be a string.
			if (count == 0)
			{
				MdUtil.CloseOtherMapWindow();
				return 0;
			}
			else if (count == 1)
			{
				System.String arg0 = ToLua.CheckString(L, 1);
				MdUtil.CloseOtherMapWindow(arg0);
				return 0;
			}
			else
			{
				return LuaDLL.luaL_throw(L, "invalid arguments to method: MdUtil.CloseOtherMapWindow");
			}
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int IapMail(System.IntPtr L)
	{
		try
		{
			// IapMail and the three purchase-fail callbacks below share this shape: exactly zero
			// arguments, one call into MdUtil, and no result pushed.
			ToLua.CheckArgsCount(L, 0);
			MdUtil.IapMail();
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int IapPromoteServerPurchaseFail(System.IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 0);
			MdUtil.IapPromoteServerPurchaseFail();
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int IapPromoteDefaultMorePurchaseFail(System.IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 0);
			MdUtil.IapPromoteDefaultMorePurchaseFail();
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int IapPromoteDefaultNewMorePurchaseFail(System.IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 0);
			MdUtil.IapPromoteDefaultNewMorePurchaseFail();
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int ConsumeRemind(System.IntPtr L)
	{
		try
		{
			int count = LuaDLL.lua_gettop(L);

			// Each larger count adds one trailing argument to the previous form: two strings, then
			// a Hashtable at position 3, then up to three more strings at positions 4 to 6. A Lua
			// caller that wants the later strings must still supply a Hashtable at position 3.
			// None of the forms push a result.
			if (count == 2)
			{
				System.String arg0 = ToLua.CheckString(L, 1);
				System.String arg1 = ToLua.CheckString(L, 2);
				MdUtil.ConsumeRemind(arg0, arg1);
				return 0;
			}
			else if (count == 3)
			{
				System.String arg0 = ToLua.CheckString(L, 1);
				System.String arg1 = ToLua.CheckString(L, 2);
				System.Collections.Hashtable arg2 = (System.Collections.Hashtable)ToLua.CheckObject<System.Collections.Hashtable>(L, 3);
				MdUtil.ConsumeRemind(arg0, arg1, arg2);
				return 0;
			}
			else if (count == 4)
			{
				System.String arg0 = ToLua.CheckString(L, 1);
				System.String arg1 = ToLua.CheckString(L, 2);
				System.Collections.Hashtable arg2 = (System.Collections.Hashtable)ToLua.CheckObject<System.Collections.Hashtable>(L, 3);
				System.String arg3 = ToLua.CheckString(L, 4);
				MdUtil.ConsumeRemind(arg0, arg1, arg2, arg3);
				return 0;
			}
			else if (count == 5)
			{
				System.String arg0 = ToLua.CheckString(L, 1);
				System.String arg1 = ToLua.CheckString(L, 2);
				System.Collections.Hashtable arg2 = (System.Collections.Hashtable)ToLua.CheckObject<System.Collections.Hashtable>(L, 3);
				System.String arg3 = ToLua.CheckString(L, 4);
				System.String arg4 = ToLua.CheckString(L, 5);
				MdUtil.ConsumeRemind(arg0, arg1, arg2, arg3, arg4);
				return 0;
			}
			else if (count == 6)
			{
				System.String arg0 = ToLua.CheckString(L, 1);
				System.String arg1 = ToLua.CheckString(L, 2);
				System.Collections.Hashtable arg2 = (System.Collections.Hashtable)ToLua.CheckObject<System.Collections.Hashtable>(L, 3);
				System.String arg3 = ToLua.CheckString(L, 4);
				System.String arg4 = ToLua.CheckString(L, 5);
				System.String arg5 = ToLua.CheckString(L, 6);
				MdUtil.ConsumeRemind(arg0, arg1, arg2, arg3, arg4, arg5);
				return 0;
			}
			else
			{
				// Reached for fewer than two or more than six arguments.
				return LuaDLL.luaL_throw(L, "invalid arguments to method: MdUtil.ConsumeRemind");
			}
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int CanPopWindow(System.IntPtr L)
	{
		try
		{
			// This and the other CanPop and IsOnlyMainSceneOpen callbacks take no arguments and
			// always push exactly one boolean.
			ToLua.CheckArgsCount(L, 0);
			bool o = MdUtil.CanPopWindow();
			LuaDLL.lua_pushboolean(L, o);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int IsOnlyMainSceneOpen(System.IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 0);
			bool o = MdUtil.IsOnlyMainSceneOpen();
			LuaDLL.lua_pushboolean(L, o);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int CanPopIapWindow(System.IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 0);
			bool o = MdUtil.CanPopIapWindow();
			LuaDLL.lua_pushboolean(L, o);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int RequestUpdate(System.IntPtr L)
	{
		try
		{
			// Takes no arguments and returns nothing to Lua.
			ToLua.CheckArgsCount(L, 0);
			MdUtil.RequestUpdate();
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int CanPopBountyRewardWindow(System.IntPtr L)
	{
		try
		{
			// Same zero-argument, one-boolean shape as CanPopWindow.
			ToLua.CheckArgsCount(L, 0);
			bool o = MdUtil.CanPopBountyRewardWindow();
			LuaDLL.lua_pushboolean(L, o);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int CanPopSpGuideWindow(System.IntPtr L)
	{
		try
		{
			// Same zero-argument, one-boolean shape as CanPopWindow; this is the last binding in
			// the class.
			ToLua.CheckArgsCount(L, 0);
			bool o = MdUtil.CanPopSpGuideWindow();
			LuaDLL.lua_pushboolean(L, o);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}
}
