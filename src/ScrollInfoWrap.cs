/*
 * Exposes ScrollInfo to Lua through tolua, with the same Register, getter and setter layout as
 * RewardWrap but for four fields: a Transform, two ints and a float. New builds the object only
 * when called with no arguments and pushes it with PushObject. The setters assign straight into
 * the object taken from slot 1 and never call SetBack. They therefore depend on that object being
 * the same instance Lua holds rather than a copy.
 */
using System;
using LuaInterface;

public class ScrollInfoWrap
{
	public static void Register(LuaState L)
	{
		L.BeginClass(typeof(ScrollInfo), typeof(object));
		L.RegFunction("New", _CreateScrollInfo);
		L.RegFunction("__tostring", ToLua.op_ToString);
		L.RegVar("m_trans", get_m_trans, set_m_trans);
		L.RegVar("m_depth", get_m_depth, set_m_depth);
		L.RegVar("m_layer", get_m_layer, set_m_layer);
		L.RegVar("m_parent_x_offset", get_m_parent_x_offset, set_m_parent_x_offset);
		L.EndClass();
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int _CreateScrollInfo(IntPtr L)
	{
		try
		{
			// lua_gettop gives the number of arguments Lua passed, and only zero is accepted.
			// ScrollInfo.New() succeeds while ScrollInfo.New(1) raises the ctor error.
			int count = LuaDLL.lua_gettop(L);

			if (count == 0)
			{
				ScrollInfo obj = new ScrollInfo();
				ToLua.PushObject(L, obj);
				return 1;
			}
			else
			{
				return LuaDLL.luaL_throw(L, "invalid arguments to ctor method: ScrollInfo.New");
			}
		}
		catch(Exception e)
		{
			// There is no target object or field at this point, so only the exception is passed
			// on.
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_m_trans(IntPtr L)
	{
		object o = null;

		try
		{
			o = ToLua.ToObject(L, 1);
			ScrollInfo obj = (ScrollInfo)o;
			UnityEngine.Transform ret = obj.m_trans;
			// Transform is a reference type, so Lua receives a handle to the same object the field
			// points at.
			ToLua.Push(L, ret);
			return 1;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o, "attempt to index m_trans on a nil value");
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_m_depth(IntPtr L)
	{
		object o = null;

		try
		{
			o = ToLua.ToObject(L, 1);
			ScrollInfo obj = (ScrollInfo)o;
			int ret = obj.m_depth;
			LuaDLL.lua_pushinteger(L, ret);
			return 1;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o, "attempt to index m_depth on a nil value");
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_m_layer(IntPtr L)
	{
		object o = null;

		try
		{
			o = ToLua.ToObject(L, 1);
			ScrollInfo obj = (ScrollInfo)o;
			int ret = obj.m_layer;
			LuaDLL.lua_pushinteger(L, ret);
			return 1;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o, "attempt to index m_layer on a nil value");
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_m_parent_x_offset(IntPtr L)
	{
		object o = null;

		try
		{
			o = ToLua.ToObject(L, 1);
			ScrollInfo obj = (ScrollInfo)o;
			float ret = obj.m_parent_x_offset;
			// The float widens to a double with no loss, so 0.5f arrives as 0.5.
			LuaDLL.lua_pushnumber(L, ret);
			return 1;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o, "attempt to index m_parent_x_offset on a nil value");
		}
	}

	/// <summary>
	/// Unlike the Reward setters, these write into obj and return 0 with no SetBack step.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int set_m_trans(IntPtr L)
	{
		object o = null;

		try
		{
			o = ToLua.ToObject(L, 1);
			ScrollInfo obj = (ScrollInfo)o;
			// CheckObject<Transform> checks slot 2 before the cast. A value of another type
			// errors, and m_trans keeps its old reference.
			UnityEngine.Transform arg0 = (UnityEngine.Transform)ToLua.CheckObject<UnityEngine.Transform>(L, 2);
			obj.m_trans = arg0;
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o, "attempt to index m_trans on a nil value");
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int set_m_depth(IntPtr L)
	{
		object o = null;

		try
		{
			o = ToLua.ToObject(L, 1);
			ScrollInfo obj = (ScrollInfo)o;
			// The fraction is dropped toward zero, so 2.8 sets m_depth to 2.
			int arg0 = (int)LuaDLL.luaL_checknumber(L, 2);
			obj.m_depth = arg0;
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o, "attempt to index m_depth on a nil value");
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int set_m_layer(IntPtr L)
	{
		object o = null;

		try
		{
			o = ToLua.ToObject(L, 1);
			ScrollInfo obj = (ScrollInfo)o;
			int arg0 = (int)LuaDLL.luaL_checknumber(L, 2);
			obj.m_layer = arg0;
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o, "attempt to index m_layer on a nil value");
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int set_m_parent_x_offset(IntPtr L)
	{
		object o = null;

		try
		{
			o = ToLua.ToObject(L, 1);
			ScrollInfo obj = (ScrollInfo)o;
			// Narrowing the double to float can round: 0.1 from Lua is stored as the nearest
			// float, 0.100000001490116.
			float arg0 = (float)LuaDLL.luaL_checknumber(L, 2);
			obj.m_parent_x_offset = arg0;
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o, "attempt to index m_parent_x_offset on a nil value");
		}
	}
}
