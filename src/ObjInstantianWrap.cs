/*
 * Binds ObjInstantian instances to Lua through tolua, with Register creating the class table, its
 * methods and a cur_parent property. Every instance method expects the ObjInstantian itself at
 * stack index 1, so Lua calls them with colon syntax. Overloaded C# methods are resolved at call
 * time by argument count and, where counts collide, by the Lua types of the trailing arguments.
 * Omitted parameters are filled with fixed defaults. Each callback returns the number of values it
 * pushed, and exceptions become Lua errors.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using LuaInterface;

public class ObjInstantianWrap
{
	public static void Register(LuaState L)
	{
		L.BeginClass(typeof(ObjInstantian), typeof(System.Object), null);
		L.RegFunction("Init", new LuaCSFunction(ObjInstantianWrap.Init));
		L.RegFunction("Clear", new LuaCSFunction(ObjInstantianWrap.Clear));
		L.RegFunction("Instantiate", new LuaCSFunction(ObjInstantianWrap.Instantiate));
		L.RegFunction("AddItem", new LuaCSFunction(ObjInstantianWrap.AddItem));
		L.RegFunction("ReturnItem", new LuaCSFunction(ObjInstantianWrap.ReturnItem));
		L.RegFunction("GetItemCount", new LuaCSFunction(ObjInstantianWrap.GetItemCount));
		L.RegFunction("GetItem", new LuaCSFunction(ObjInstantianWrap.GetItem));
		L.RegFunction("ReturnAllItem", new LuaCSFunction(ObjInstantianWrap.ReturnAllItem));
		L.RegFunction("DeleteItem", new LuaCSFunction(ObjInstantianWrap.DeleteItem));
		L.RegFunction("DestoryAllItem", new LuaCSFunction(ObjInstantianWrap.DestoryAllItem));
		L.RegFunction("GopInstantiate", new LuaCSFunction(ObjInstantianWrap.GopInstantiate));
		L.RegFunction("New", new LuaCSFunction(ObjInstantianWrap._CreateObjInstantian));
		L.RegFunction("__tostring", new LuaCSFunction(ToLua.op_ToString));
		// cur_parent is registered as a variable with separate getter and setter callbacks, so Lua
		// reads and assigns it like a field.
		L.RegVar("cur_parent", new LuaCSFunction(ObjInstantianWrap.get_cur_parent), new LuaCSFunction(ObjInstantianWrap.set_cur_parent));
		L.EndClass();
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int _CreateObjInstantian(IntPtr L)
	{
		int result;
		try
		{
			// Only a zero-argument New is accepted, and extra arguments raise a Lua error.
			int num = LuaDLL.lua_gettop(L);
			if (num == 0)
			{
				ObjInstantian obj = new ObjInstantian();
				ToLua.PushObject(L, obj);
				result = 1;
			}
			else
			{
				result = LuaDLL.luaL_throw(L, "invalid arguments to ctor method: ObjInstantian.New");
			}
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int Init(IntPtr L)
	{
		int result;
		try
		{
			// Branches are tried in order and the first match wins, so with three arguments a
			// GameObject is tested before a number and a number before a List. With two arguments
			// the defaults are spacing 0, maxItemSize 0, initCount 1 and keepWidthAndHeight false.
			int num = LuaDLL.lua_gettop(L);
			if (num == 2)
			{
				ObjInstantian obj = (ObjInstantian)ToLua.CheckObject<ObjInstantian>(L, 1);
				Transform parent2 = (Transform)ToLua.CheckObject<Transform>(L, 2);
				obj.Init(parent2, 0f, 0f, 1, false);
				result = 0;
			}
			else if (num == 3 && TypeChecker.CheckTypes<GameObject>(L, 3))
			{
				ObjInstantian obj2 = (ObjInstantian)ToLua.CheckObject<ObjInstantian>(L, 1);
				Transform parent3 = (Transform)ToLua.CheckObject<Transform>(L, 2);
				// ToObject is used after CheckTypes has already vetted this slot, so no second
				// type check is made here.
				GameObject original = (GameObject)ToLua.ToObject(L, 3);
				obj2.Init(parent3, original, 0f, 0f, 1);
				result = 0;
			}
			else if (num == 3 && TypeChecker.CheckTypes<float>(L, 3))
			{
				ObjInstantian obj3 = (ObjInstantian)ToLua.CheckObject<ObjInstantian>(L, 1);
				Transform parent4 = (Transform)ToLua.CheckObject<Transform>(L, 2);
				float spacing = (float)LuaDLL.lua_tonumber(L, 3);
				obj3.Init(parent4, spacing, 0f, 1, false);
				result = 0;
			}
			else if (num == 3 && TypeChecker.CheckTypes<List<ObjInstantian.Item>>(L, 3))
			{
				ObjInstantian obj4 = (ObjInstantian)ToLua.CheckObject<ObjInstantian>(L, 1);
				Transform parent5 = (Transform)ToLua.CheckObject<Transform>(L, 2);
				List<ObjInstantian.Item> items = (List<ObjInstantian.Item>)ToLua.ToObject(L, 3);
				obj4.Init(parent5, items);
				result = 0;
			}
			else if (num == 4 && TypeChecker.CheckTypes<float, float>(L, 3))
			{
				ObjInstantian obj5 = (ObjInstantian)ToLua.CheckObject<ObjInstantian>(L, 1);
				Transform parent6 = (Transform)ToLua.CheckObject<Transform>(L, 2);
				float spacing2 = (float)LuaDLL.lua_tonumber(L, 3);
				float maxItemSize = (float)LuaDLL.lua_tonumber(L, 4);
				obj5.Init(parent6, spacing2, maxItemSize, 1, false);
				result = 0;
			}
			else if (num == 4 && TypeChecker.CheckTypes<GameObject, float>(L, 3))
			{
				ObjInstantian obj6 = (ObjInstantian)ToLua.CheckObject<ObjInstantian>(L, 1);
				Transform parent7 = (Transform)ToLua.CheckObject<Transform>(L, 2);
				GameObject original2 = (GameObject)ToLua.ToObject(L, 3);
				float spacing3 = (float)LuaDLL.lua_tonumber(L, 4);
				obj6.Init(parent7, original2, spacing3, 0f, 1);
				result = 0;
			}
			else if (num == 5 && TypeChecker.CheckTypes<GameObject, float, float>(L, 3))
			{
				ObjInstantian obj7 = (ObjInstantian)ToLua.CheckObject<ObjInstantian>(L, 1);
				Transform parent8 = (Transform)ToLua.CheckObject<Transform>(L, 2);
				GameObject original3 = (GameObject)ToLua.ToObject(L, 3);
				float spacing4 = (float)LuaDLL.lua_tonumber(L, 4);
				float maxItemSize2 = (float)LuaDLL.lua_tonumber(L, 5);
				obj7.Init(parent8, original3, spacing4, maxItemSize2, 1);
				result = 0;
			}
			else if (num == 5 && TypeChecker.CheckTypes<float, float, int>(L, 3))
			{
				ObjInstantian obj8 = (ObjInstantian)ToLua.CheckObject<ObjInstantian>(L, 1);
				Transform parent9 = (Transform)ToLua.CheckObject<Transform>(L, 2);
				float spacing5 = (float)LuaDLL.lua_tonumber(L, 3);
				float maxItemSize3 = (float)LuaDLL.lua_tonumber(L, 4);
				int initCount = (int)LuaDLL.lua_tonumber(L, 5);
				obj8.Init(parent9, spacing5, maxItemSize3, initCount, false);
				result = 0;
			}
			else if (num == 6 && TypeChecker.CheckTypes<GameObject, float, float, int>(L, 3))
			{
				ObjInstantian obj9 = (ObjInstantian)ToLua.CheckObject<ObjInstantian>(L, 1);
				Transform parent10 = (Transform)ToLua.CheckObject<Transform>(L, 2);
				GameObject original4 = (GameObject)ToLua.ToObject(L, 3);
				float spacing6 = (float)LuaDLL.lua_tonumber(L, 4);
				float maxItemSize4 = (float)LuaDLL.lua_tonumber(L, 5);
				int initCount2 = (int)LuaDLL.lua_tonumber(L, 6);
				obj9.Init(parent10, original4, spacing6, maxItemSize4, initCount2);
				result = 0;
			}
			else if (num == 6 && TypeChecker.CheckTypes<float, float, int, bool>(L, 3))
			{
				ObjInstantian obj10 = (ObjInstantian)ToLua.CheckObject<ObjInstantian>(L, 1);
				Transform parent11 = (Transform)ToLua.CheckObject<Transform>(L, 2);
				float spacing7 = (float)LuaDLL.lua_tonumber(L, 3);
				float maxItemSize5 = (float)LuaDLL.lua_tonumber(L, 4);
				int initCount3 = (int)LuaDLL.lua_tonumber(L, 5);
				bool keepWidthAndHeight = LuaDLL.lua_toboolean(L, 6);
				obj10.Init(parent11, spacing7, maxItemSize5, initCount3, keepWidthAndHeight);
				result = 0;
			}
			else
			{
				result = LuaDLL.luaL_throw(L, "invalid arguments to method: ObjInstantian.Init");
			}
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int Clear(IntPtr L)
	{
		int result;
		try
		{
			ToLua.CheckArgsCount(L, 1);
			ObjInstantian obj = (ObjInstantian)ToLua.CheckObject<ObjInstantian>(L, 1);
			obj.Clear();
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int Instantiate(IntPtr L)
	{
		int result;
		try
		{
			int num = LuaDLL.lua_gettop(L);
			// Two arguments reset layout by default (forceResetLayout true), unlike ReturnItem,
			// whose default is false.
			if (num == 2)
			{
				ObjInstantian obj = (ObjInstantian)ToLua.CheckObject<ObjInstantian>(L, 1);
				int itemCount = (int)LuaDLL.luaL_checknumber(L, 2);
				List<Transform> o = obj.Instantiate(itemCount, true);
				ToLua.PushSealed<List<Transform>>(L, o);
				result = 1;
			}
			else if (num == 3 && TypeChecker.CheckTypes<bool>(L, 3))
			{
				ObjInstantian obj2 = (ObjInstantian)ToLua.CheckObject<ObjInstantian>(L, 1);
				int itemCount2 = (int)LuaDLL.luaL_checknumber(L, 2);
				bool forceResetLayout = LuaDLL.lua_toboolean(L, 3);
				List<Transform> o2 = obj2.Instantiate(itemCount2, forceResetLayout);
				ToLua.PushSealed<List<Transform>>(L, o2);
				result = 1;
			}
			else if (num == 3 && TypeChecker.CheckTypes<List<Transform>>(L, 3))
			{
				ObjInstantian obj3 = (ObjInstantian)ToLua.CheckObject<ObjInstantian>(L, 1);
				int itemCount3 = (int)LuaDLL.luaL_checknumber(L, 2);
				List<Transform> objs = (List<Transform>)ToLua.ToObject(L, 3);
				obj3.Instantiate(itemCount3, ref objs, true);
				ToLua.PushSealed<List<Transform>>(L, objs);
				result = 1;
			}
			else if (num == 4)
			{
				ObjInstantian obj4 = (ObjInstantian)ToLua.CheckObject<ObjInstantian>(L, 1);
				int itemCount4 = (int)LuaDLL.luaL_checknumber(L, 2);
				List<Transform> objs2 = (List<Transform>)ToLua.CheckObject(L, 3, typeof(List<Transform>));
				bool forceResetLayout2 = LuaDLL.luaL_checkboolean(L, 4);
				obj4.Instantiate(itemCount4, ref objs2, forceResetLayout2);
				ToLua.PushSealed<List<Transform>>(L, objs2);
				result = 1;
			}
			else
			{
				result = LuaDLL.luaL_throw(L, "invalid arguments to method: ObjInstantian.Instantiate");
			}
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int AddItem(IntPtr L)
	{
		int result;
		try
		{
			ToLua.CheckArgsCount(L, 1);
			ObjInstantian obj = (ObjInstantian)ToLua.CheckObject<ObjInstantian>(L, 1);
			Transform o = obj.AddItem();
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
	private static int ReturnItem(IntPtr L)
	{
		int result;
		try
		{
			int num = LuaDLL.lua_gettop(L);
			// Two arguments return the item with forceResetLayout false. The three-argument form
			// reads the flag with luaL_checkboolean, so a non-boolean third argument is an error.
			if (num == 2)
			{
				ObjInstantian obj = (ObjInstantian)ToLua.CheckObject<ObjInstantian>(L, 1);
				Transform obj2 = (Transform)ToLua.CheckObject<Transform>(L, 2);
				obj.ReturnItem(obj2, false);
				result = 0;
			}
			else if (num == 3)
			{
				ObjInstantian obj3 = (ObjInstantian)ToLua.CheckObject<ObjInstantian>(L, 1);
				Transform obj4 = (Transform)ToLua.CheckObject<Transform>(L, 2);
				bool forceResetLayout = LuaDLL.luaL_checkboolean(L, 3);
				obj3.ReturnItem(obj4, forceResetLayout);
				result = 0;
			}
			else
			{
				result = LuaDLL.luaL_throw(L, "invalid arguments to method: ObjInstantian.ReturnItem");
			}
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int GetItemCount(IntPtr L)
	{
		int result;
		try
		{
			ToLua.CheckArgsCount(L, 1);
			ObjInstantian obj = (ObjInstantian)ToLua.CheckObject<ObjInstantian>(L, 1);
			int itemCount = obj.GetItemCount();
			LuaDLL.lua_pushinteger(L, itemCount);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int GetItem(IntPtr L)
	{
		int result;
		try
		{
			ToLua.CheckArgsCount(L, 2);
			ObjInstantian obj = (ObjInstantian)ToLua.CheckObject<ObjInstantian>(L, 1);
			// The index is truncated by the int cast before GetItem sees it, so 1.5 asks for item
			// 1.
			int index = (int)LuaDLL.luaL_checknumber(L, 2);
			Transform o = obj.GetItem(index);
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
	private static int ReturnAllItem(IntPtr L)
	{
		int result;
		try
		{
			// Exactly one argument, the instance, is required, and CheckArgsCount raises a Lua
			// error on any other count.
			ToLua.CheckArgsCount(L, 1);
			ObjInstantian obj = (ObjInstantian)ToLua.CheckObject<ObjInstantian>(L, 1);
			obj.ReturnAllItem();
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int DeleteItem(IntPtr L)
	{
		int result;
		try
		{
			// DeleteItem needs both the instance and the Transform to remove, and a non-Transform
			// second argument fails in CheckObject.
			ToLua.CheckArgsCount(L, 2);
			ObjInstantian obj = (ObjInstantian)ToLua.CheckObject<ObjInstantian>(L, 1);
			Transform transform = (Transform)ToLua.CheckObject<Transform>(L, 2);
			obj.DeleteItem(transform);
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int DestoryAllItem(IntPtr L)
	{
		int result;
		try
		{
			// Only the instance is passed, and nothing is returned to Lua, so the callback reports
			// zero results.
			ToLua.CheckArgsCount(L, 1);
			ObjInstantian obj = (ObjInstantian)ToLua.CheckObject<ObjInstantian>(L, 1);
			obj.DestoryAllItem();
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int GopInstantiate(IntPtr L)
	{
		int result;
		try
		{
			// GopInstantiate is resolved purely by count. Four arguments default forceResetLayout
			// to true and layer to 0, five add the flag, and six add the layer. Every form
			// requires a list in slot 3 and, as in Instantiate, pushes objs back after the ref
			// call.
			int num = LuaDLL.lua_gettop(L);
			if (num == 4)
			{
				ObjInstantian obj = (ObjInstantian)ToLua.CheckObject<ObjInstantian>(L, 1);
				int itemCount = (int)LuaDLL.luaL_checknumber(L, 2);
				List<Transform> objs = (List<Transform>)ToLua.CheckObject(L, 3, typeof(List<Transform>));
				// The render queue value is truncated to int, so 3000.5 becomes 3000.
				int uIRenderQueue = (int)LuaDLL.luaL_checknumber(L, 4);
				obj.GopInstantiate(itemCount, ref objs, uIRenderQueue, true, 0);
				ToLua.PushSealed<List<Transform>>(L, objs);
				result = 1;
			}
			else if (num == 5)
			{
				ObjInstantian obj2 = (ObjInstantian)ToLua.CheckObject<ObjInstantian>(L, 1);
				int itemCount2 = (int)LuaDLL.luaL_checknumber(L, 2);
				List<Transform> objs2 = (List<Transform>)ToLua.CheckObject(L, 3, typeof(List<Transform>));
				int uIRenderQueue2 = (int)LuaDLL.luaL_checknumber(L, 4);
				bool forceResetLayout = LuaDLL.luaL_checkboolean(L, 5);
				obj2.GopInstantiate(itemCount2, ref objs2, uIRenderQueue2, forceResetLayout, 0);
				ToLua.PushSealed<List<Transform>>(L, objs2);
				result = 1;
			}
			else if (num == 6)
			{
				ObjInstantian obj3 = (ObjInstantian)ToLua.CheckObject<ObjInstantian>(L, 1);
				int itemCount3 = (int)LuaDLL.luaL_checknumber(L, 2);
				List<Transform> objs3 = (List<Transform>)ToLua.CheckObject(L, 3, typeof(List<Transform>));
				int uIRenderQueue3 = (int)LuaDLL.luaL_checknumber(L, 4);
				bool forceResetLayout2 = LuaDLL.luaL_checkboolean(L, 5);
				int layer = (int)LuaDLL.luaL_checknumber(L, 6);
				obj3.GopInstantiate(itemCount3, ref objs3, uIRenderQueue3, forceResetLayout2, layer);
				ToLua.PushSealed<List<Transform>>(L, objs3);
				result = 1;
			}
			else
			{
				result = LuaDLL.luaL_throw(L, "invalid arguments to method: ObjInstantian.GopInstantiate");
			}
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_cur_parent(IntPtr L)
	{
		// obj is declared outside the try so the catch can pass it on. When self is nil it stays
		// null, the property access throws, and toluaL_exception receives null along with the
		// nil-index message.
		object obj = null;
		int result;
		try
		{
			// ToObject rather than CheckObject reads self here, so a nil self is not rejected
			// until the property access.
			obj = ToLua.ToObject(L, 1);
			ObjInstantian obj2 = (ObjInstantian)obj;
			Transform cur_parent = obj2.cur_parent;
			ToLua.Push(L, cur_parent);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, obj, "attempt to index cur_parent on a nil value");
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int set_cur_parent(IntPtr L)
	{
		object o = null;
		int result;
		try
		{
			o = ToLua.ToObject(L, 1);
			ObjInstantian obj = (ObjInstantian)o;
			// The new value must be a Transform, and CheckObject raises for other types before
			// cur_parent is touched.
			Transform value = (Transform)ToLua.CheckObject<Transform>(L, 2);
			obj.cur_parent = value;
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, o, "attempt to index cur_parent on a nil value");
		}
		return result;
	}
}
