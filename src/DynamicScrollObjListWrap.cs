/*
 * Exposes the DynamicScrollObjList class to Lua through the ToLua binding layer: Register installs
 * a Lua class table whose functions and fields map onto the static callbacks in this class. Each
 * callback receives the raw Lua state and reads its arguments from the stack; for instance
 * members, self sits at index 1 and real arguments start at index 2. It then calls the matching C#
 * member, pushes any result and returns how many values it pushed. Optional parameters are
 * emulated by switching on the stack height and filling absent trailing parameters with fixed
 * literals. Fields are reached through paired get_/set_ callbacks, and a factory turns Lua
 * functions into the SetItemValueDelegate that Init takes.
 */
using System;
using System.Collections.Generic;
using LuaInterface;

/// <summary>
/// Holds only static members and keeps no state between calls, so each callback works purely from
/// what is on the Lua stack.
/// </summary>
public class DynamicScrollObjListWrap
{
	/// <summary>
	/// Must run while the Lua state is being set up, before any script touches
	/// DynamicScrollObjList. All registrations between BeginClass and EndClass land on the same
	/// class table, so EndClass has to come last.
	/// </summary>
	public static void Register(LuaState L)
	{
		// Declaring System.Object as the base means Lua sees no parent class besides the root
		// object type.
		L.BeginClass(typeof(DynamicScrollObjList), typeof(System.Object));
		// Each RegFunction string is the name Lua code calls, and it need not match the C#
		// callback name, as New and SetItemValueDelegate show below.
		L.RegFunction("GetGraggableCamera", GetGraggableCamera);
		L.RegFunction("Init", Init);
		L.RegFunction("SetLayerMaxIdx", SetLayerMaxIdx);
		L.RegFunction("SetItemListByMaxIdx", SetItemListByMaxIdx);
		L.RegFunction("AddItemList", AddItemList);
		L.RegFunction("ReSetItemList", ReSetItemList);
		L.RegFunction("LookAtItemByIdx", LookAtItemByIdx);
		L.RegFunction("RefreshItem", RefreshItem);
		L.RegFunction("RefreshAll", RefreshAll);
		L.RegFunction("GetTransfromList", GetTransfromList);
		L.RegFunction("AddItemToPool", AddItemToPool);
		L.RegFunction("OnUpdate", OnUpdate);
		L.RegFunction("CenterLocalPos", CenterLocalPos);
		// This is the Lua-side constructor; it maps to _CreateDynamicScrollObjList, which accepts
		// only a call with no arguments.
		L.RegFunction("New", _CreateDynamicScrollObjList);
		// Makes tostring(obj) in Lua use ToLua's shared conversion instead of a callback defined
		// in this class.
		L.RegFunction("__tostring", ToLua.op_ToString);
		// RegVar pairs a getter and a setter, so Lua reads and writes of obj.m_content_root and
		// the fields below go through the get_/set_ callbacks rather than straight to C#.
		L.RegVar("m_content_root", get_m_content_root, set_m_content_root);
		L.RegVar("m_scrollview_panel", get_m_scrollview_panel, set_m_scrollview_panel);
		L.RegVar("m_column_num", get_m_column_num, set_m_column_num);
		L.RegVar("m_row_num", get_m_row_num, set_m_row_num);
		L.RegVar("m_scrollview_direction", get_m_scrollview_direction, set_m_scrollview_direction);
		L.RegVar("m_is_debug", get_m_is_debug, set_m_is_debug);
		// Registered as a function on the class table, so Lua calls
		// DynamicScrollObjList.SetItemValueDelegate(fn) or (fn, self) to build the delegate that
		// Init expects as its third real argument.
		L.RegFunction("SetItemValueDelegate", DynamicScrollObjList_SetItemValueDelegate);
		L.EndClass();
	}

	/// <summary>
	/// The attribute marks the static method as a native callback of the LuaCSFunction type, which
	/// ahead-of-time compiled platforms need so the Lua runtime can call it.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int _CreateDynamicScrollObjList(IntPtr L)
	{
		try
		{
			// lua_gettop gives the number of values on the stack, which is the argument count for
			// this call.
			int count = LuaDLL.lua_gettop(L);

			// Only DynamicScrollObjList.New() with nothing passed is accepted; any argument at all
			// makes the call fail with the error below instead of being ignored.
			if (count == 0)
			{
				DynamicScrollObjList obj = new DynamicScrollObjList();
				// PushObject wraps the new instance for Lua, so later method calls can pass it
				// back as self at stack index 1.
				ToLua.PushObject(L, obj);
				return 1;
			}
			else
			{
				return LuaDLL.luaL_throw(L, "invalid arguments to ctor method: DynamicScrollObjList.New");
			}
		}
		catch(Exception e)
		{
			// Any C# exception, including argument-check failures raised by ToLua, is turned into
			// a Lua error here instead of escaping into native code.
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Returns the camera that the object reports. PushSealed pushes it under its exact type, and
	/// returning 1 tells Lua that one result was pushed.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int GetGraggableCamera(IntPtr L)
	{
		try
		{
			// Self counts as an argument, so exactly one stack value means
			// obj:GetGraggableCamera() with no extra arguments; any other count raises a Lua
			// error.
			ToLua.CheckArgsCount(L, 1);
			DynamicScrollObjList obj = (DynamicScrollObjList)ToLua.CheckObject<DynamicScrollObjList>(L, 1);
			UnityEngine.Camera o = obj.GetGraggableCamera();
			ToLua.PushSealed(L, o);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Emulates Init's optional parameters by stack height. Four values (self plus 3) is the
	/// minimum and 12 the maximum, and each larger count reads the same leading arguments plus one
	/// more.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int Init(IntPtr L)
	{
		try
		{
			int count = LuaDLL.lua_gettop(L);

			// For example, obj:Init(content, panel, fn) puts 4 values on the stack and runs with
			// direction Vertical, three null callbacks, 0, 50, false and two nulls.
			if (count == 4)
			{
				DynamicScrollObjList obj = (DynamicScrollObjList)ToLua.CheckObject<DynamicScrollObjList>(L, 1);
				UnityEngine.Transform arg0 = (UnityEngine.Transform)ToLua.CheckObject<UnityEngine.Transform>(L, 2);
				UnityEngine.Transform arg1 = (UnityEngine.Transform)ToLua.CheckObject<UnityEngine.Transform>(L, 3);
				DynamicScrollObjList.SetItemValueDelegate arg2 = (DynamicScrollObjList.SetItemValueDelegate)ToLua.CheckDelegate<DynamicScrollObjList.SetItemValueDelegate>(L, 4);
				// The literals stand in for the parameters Lua left out; because the call is
				// positional, they must stay in the same order as Init's parameter list.
				obj.Init(arg0, arg1, arg2, DynamicScrollObjList.ScrollDirection.Vertical, null, null, null, 0, 50, false, null, null);
				return 0;
			}
			else if (count == 5)
			{
				DynamicScrollObjList obj = (DynamicScrollObjList)ToLua.CheckObject<DynamicScrollObjList>(L, 1);
				UnityEngine.Transform arg0 = (UnityEngine.Transform)ToLua.CheckObject<UnityEngine.Transform>(L, 2);
				UnityEngine.Transform arg1 = (UnityEngine.Transform)ToLua.CheckObject<UnityEngine.Transform>(L, 3);
				DynamicScrollObjList.SetItemValueDelegate arg2 = (DynamicScrollObjList.SetItemValueDelegate)ToLua.CheckDelegate<DynamicScrollObjList.SetItemValueDelegate>(L, 4);
				// From 5 values on, the direction comes from Lua instead of defaulting to
				// Vertical.
				DynamicScrollObjList.ScrollDirection arg3 = (DynamicScrollObjList.ScrollDirection)ToLua.CheckObject(L, 5, typeof(DynamicScrollObjList.ScrollDirection));
				obj.Init(arg0, arg1, arg2, arg3, null, null, null, 0, 50, false, null, null);
				return 0;
			}
			else if (count == 6)
			{
				DynamicScrollObjList obj = (DynamicScrollObjList)ToLua.CheckObject<DynamicScrollObjList>(L, 1);
				UnityEngine.Transform arg0 = (UnityEngine.Transform)ToLua.CheckObject<UnityEngine.Transform>(L, 2);
				UnityEngine.Transform arg1 = (UnityEngine.Transform)ToLua.CheckObject<UnityEngine.Transform>(L, 3);
				DynamicScrollObjList.SetItemValueDelegate arg2 = (DynamicScrollObjList.SetItemValueDelegate)ToLua.CheckDelegate<DynamicScrollObjList.SetItemValueDelegate>(L, 4);
				DynamicScrollObjList.ScrollDirection arg3 = (DynamicScrollObjList.ScrollDirection)ToLua.CheckObject(L, 5, typeof(DynamicScrollObjList.ScrollDirection));
				Callback arg4 = (Callback)ToLua.CheckDelegate<Callback>(L, 6);
				obj.Init(arg0, arg1, arg2, arg3, arg4, null, null, 0, 50, false, null, null);
				return 0;
			}
			else if (count == 7)
			{
				DynamicScrollObjList obj = (DynamicScrollObjList)ToLua.CheckObject<DynamicScrollObjList>(L, 1);
				UnityEngine.Transform arg0 = (UnityEngine.Transform)ToLua.CheckObject<UnityEngine.Transform>(L, 2);
				UnityEngine.Transform arg1 = (UnityEngine.Transform)ToLua.CheckObject<UnityEngine.Transform>(L, 3);
				DynamicScrollObjList.SetItemValueDelegate arg2 = (DynamicScrollObjList.SetItemValueDelegate)ToLua.CheckDelegate<DynamicScrollObjList.SetItemValueDelegate>(L, 4);
				DynamicScrollObjList.ScrollDirection arg3 = (DynamicScrollObjList.ScrollDirection)ToLua.CheckObject(L, 5, typeof(DynamicScrollObjList.ScrollDirection));
				Callback arg4 = (Callback)ToLua.CheckDelegate<Callback>(L, 6);
				Callback arg5 = (Callback)ToLua.CheckDelegate<Callback>(L, 7);
				obj.Init(arg0, arg1, arg2, arg3, arg4, arg5, null, 0, 50, false, null, null);
				return 0;
			}
			else if (count == 8)
			{
				DynamicScrollObjList obj = (DynamicScrollObjList)ToLua.CheckObject<DynamicScrollObjList>(L, 1);
				UnityEngine.Transform arg0 = (UnityEngine.Transform)ToLua.CheckObject<UnityEngine.Transform>(L, 2);
				UnityEngine.Transform arg1 = (UnityEngine.Transform)ToLua.CheckObject<UnityEngine.Transform>(L, 3);
				DynamicScrollObjList.SetItemValueDelegate arg2 = (DynamicScrollObjList.SetItemValueDelegate)ToLua.CheckDelegate<DynamicScrollObjList.SetItemValueDelegate>(L, 4);
				DynamicScrollObjList.ScrollDirection arg3 = (DynamicScrollObjList.ScrollDirection)ToLua.CheckObject(L, 5, typeof(DynamicScrollObjList.ScrollDirection));
				Callback arg4 = (Callback)ToLua.CheckDelegate<Callback>(L, 6);
				Callback arg5 = (Callback)ToLua.CheckDelegate<Callback>(L, 7);
				Callback arg6 = (Callback)ToLua.CheckDelegate<Callback>(L, 8);
				obj.Init(arg0, arg1, arg2, arg3, arg4, arg5, arg6, 0, 50, false, null, null);
				return 0;
			}
			else if (count == 9)
			{
				DynamicScrollObjList obj = (DynamicScrollObjList)ToLua.CheckObject<DynamicScrollObjList>(L, 1);
				UnityEngine.Transform arg0 = (UnityEngine.Transform)ToLua.CheckObject<UnityEngine.Transform>(L, 2);
				UnityEngine.Transform arg1 = (UnityEngine.Transform)ToLua.CheckObject<UnityEngine.Transform>(L, 3);
				DynamicScrollObjList.SetItemValueDelegate arg2 = (DynamicScrollObjList.SetItemValueDelegate)ToLua.CheckDelegate<DynamicScrollObjList.SetItemValueDelegate>(L, 4);
				DynamicScrollObjList.ScrollDirection arg3 = (DynamicScrollObjList.ScrollDirection)ToLua.CheckObject(L, 5, typeof(DynamicScrollObjList.ScrollDirection));
				Callback arg4 = (Callback)ToLua.CheckDelegate<Callback>(L, 6);
				Callback arg5 = (Callback)ToLua.CheckDelegate<Callback>(L, 7);
				Callback arg6 = (Callback)ToLua.CheckDelegate<Callback>(L, 8);
				// luaL_checknumber yields a double, and the C# cast truncates toward zero, so 2.9
				// becomes 2 and -1.5 becomes -1. The same applies to every int read in this file.
				int arg7 = (int)LuaDLL.luaL_checknumber(L, 9);
				obj.Init(arg0, arg1, arg2, arg3, arg4, arg5, arg6, arg7, 50, false, null, null);
				return 0;
			}
			else if (count == 10)
			{
				DynamicScrollObjList obj = (DynamicScrollObjList)ToLua.CheckObject<DynamicScrollObjList>(L, 1);
				UnityEngine.Transform arg0 = (UnityEngine.Transform)ToLua.CheckObject<UnityEngine.Transform>(L, 2);
				UnityEngine.Transform arg1 = (UnityEngine.Transform)ToLua.CheckObject<UnityEngine.Transform>(L, 3);
				DynamicScrollObjList.SetItemValueDelegate arg2 = (DynamicScrollObjList.SetItemValueDelegate)ToLua.CheckDelegate<DynamicScrollObjList.SetItemValueDelegate>(L, 4);
				DynamicScrollObjList.ScrollDirection arg3 = (DynamicScrollObjList.ScrollDirection)ToLua.CheckObject(L, 5, typeof(DynamicScrollObjList.ScrollDirection));
				Callback arg4 = (Callback)ToLua.CheckDelegate<Callback>(L, 6);
				Callback arg5 = (Callback)ToLua.CheckDelegate<Callback>(L, 7);
				Callback arg6 = (Callback)ToLua.CheckDelegate<Callback>(L, 8);
				int arg7 = (int)LuaDLL.luaL_checknumber(L, 9);
				// With 10 values, the parameter that otherwise defaults to 50 takes the Lua value.
				int arg8 = (int)LuaDLL.luaL_checknumber(L, 10);
				obj.Init(arg0, arg1, arg2, arg3, arg4, arg5, arg6, arg7, arg8, false, null, null);
				return 0;
			}
			else if (count == 11)
			{
				DynamicScrollObjList obj = (DynamicScrollObjList)ToLua.CheckObject<DynamicScrollObjList>(L, 1);
				UnityEngine.Transform arg0 = (UnityEngine.Transform)ToLua.CheckObject<UnityEngine.Transform>(L, 2);
				UnityEngine.Transform arg1 = (UnityEngine.Transform)ToLua.CheckObject<UnityEngine.Transform>(L, 3);
				DynamicScrollObjList.SetItemValueDelegate arg2 = (DynamicScrollObjList.SetItemValueDelegate)ToLua.CheckDelegate<DynamicScrollObjList.SetItemValueDelegate>(L, 4);
				DynamicScrollObjList.ScrollDirection arg3 = (DynamicScrollObjList.ScrollDirection)ToLua.CheckObject(L, 5, typeof(DynamicScrollObjList.ScrollDirection));
				Callback arg4 = (Callback)ToLua.CheckDelegate<Callback>(L, 6);
				Callback arg5 = (Callback)ToLua.CheckDelegate<Callback>(L, 7);
				Callback arg6 = (Callback)ToLua.CheckDelegate<Callback>(L, 8);
				int arg7 = (int)LuaDLL.luaL_checknumber(L, 9);
				int arg8 = (int)LuaDLL.luaL_checknumber(L, 10);
				bool arg9 = LuaDLL.luaL_checkboolean(L, 11);
				obj.Init(arg0, arg1, arg2, arg3, arg4, arg5, arg6, arg7, arg8, arg9, null, null);
				return 0;
			}
			else if (count == 12)
			{
				DynamicScrollObjList obj = (DynamicScrollObjList)ToLua.CheckObject<DynamicScrollObjList>(L, 1);
				UnityEngine.Transform arg0 = (UnityEngine.Transform)ToLua.CheckObject<UnityEngine.Transform>(L, 2);
				UnityEngine.Transform arg1 = (UnityEngine.Transform)ToLua.CheckObject<UnityEngine.Transform>(L, 3);
				DynamicScrollObjList.SetItemValueDelegate arg2 = (DynamicScrollObjList.SetItemValueDelegate)ToLua.CheckDelegate<DynamicScrollObjList.SetItemValueDelegate>(L, 4);
				DynamicScrollObjList.ScrollDirection arg3 = (DynamicScrollObjList.ScrollDirection)ToLua.CheckObject(L, 5, typeof(DynamicScrollObjList.ScrollDirection));
				Callback arg4 = (Callback)ToLua.CheckDelegate<Callback>(L, 6);
				Callback arg5 = (Callback)ToLua.CheckDelegate<Callback>(L, 7);
				Callback arg6 = (Callback)ToLua.CheckDelegate<Callback>(L, 8);
				int arg7 = (int)LuaDLL.luaL_checknumber(L, 9);
				int arg8 = (int)LuaDLL.luaL_checknumber(L, 10);
				bool arg9 = LuaDLL.luaL_checkboolean(L, 11);
				Callback arg10 = (Callback)ToLua.CheckDelegate<Callback>(L, 12);
				// Even at the largest accepted count, the last Init parameter is passed as null,
				// so Lua code cannot set it through this binding.
				obj.Init(arg0, arg1, arg2, arg3, arg4, arg5, arg6, arg7, arg8, arg9, arg10, null);
				return 0;
			}
			else
			{
				// Counts below 4 or above 12 end here; luaL_throw raises a Lua error carrying this
				// message.
				return LuaDLL.luaL_throw(L, "invalid arguments to method: DynamicScrollObjList.Init");
			}
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Uses the same count-based dispatch as Init, accepting 2 to 5 stack values. Missing trailing
	/// parameters become true, false and null, in that order.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int SetLayerMaxIdx(IntPtr L)
	{
		try
		{
			int count = LuaDLL.lua_gettop(L);

			if (count == 2)
			{
				DynamicScrollObjList obj = (DynamicScrollObjList)ToLua.CheckObject<DynamicScrollObjList>(L, 1);
				int arg0 = (int)LuaDLL.luaL_checknumber(L, 2);
				// For example, obj:SetLayerMaxIdx(10) has count 2 and calls SetLayerMaxIdx(10,
				// true, false, null).
				obj.SetLayerMaxIdx(arg0, true, false, null);
				return 0;
			}
			else if (count == 3)
			{
				DynamicScrollObjList obj = (DynamicScrollObjList)ToLua.CheckObject<DynamicScrollObjList>(L, 1);
				int arg0 = (int)LuaDLL.luaL_checknumber(L, 2);
				bool arg1 = LuaDLL.luaL_checkboolean(L, 3);
				obj.SetLayerMaxIdx(arg0, arg1, false, null);
				return 0;
			}
			else if (count == 4)
			{
				DynamicScrollObjList obj = (DynamicScrollObjList)ToLua.CheckObject<DynamicScrollObjList>(L, 1);
				int arg0 = (int)LuaDLL.luaL_checknumber(L, 2);
				bool arg1 = LuaDLL.luaL_checkboolean(L, 3);
				bool arg2 = LuaDLL.luaL_checkboolean(L, 4);
				obj.SetLayerMaxIdx(arg0, arg1, arg2, null);
				return 0;
			}
			else if (count == 5)
			{
				DynamicScrollObjList obj = (DynamicScrollObjList)ToLua.CheckObject<DynamicScrollObjList>(L, 1);
				int arg0 = (int)LuaDLL.luaL_checknumber(L, 2);
				bool arg1 = LuaDLL.luaL_checkboolean(L, 3);
				bool arg2 = LuaDLL.luaL_checkboolean(L, 4);
				// The string argument is read only in the 5-value form; the shorter forms pass
				// null for it.
				string arg3 = ToLua.CheckString(L, 5);
				obj.SetLayerMaxIdx(arg0, arg1, arg2, arg3);
				return 0;
			}
			else
			{
				// Fewer than 2 or more than 5 stack values land here.
				return LuaDLL.luaL_throw(L, "invalid arguments to method: DynamicScrollObjList.SetLayerMaxIdx");
			}
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Accepts 2 to 7 stack values. The list at index 2 must be a value that ToLua can hand back as
	/// a List&lt;string&gt;; any other type fails the check.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int SetItemListByMaxIdx(IntPtr L)
	{
		try
		{
			int count = LuaDLL.lua_gettop(L);

			if (count == 2)
			{
				DynamicScrollObjList obj = (DynamicScrollObjList)ToLua.CheckObject<DynamicScrollObjList>(L, 1);
				List<string> arg0 = (List<string>)ToLua.CheckObject(L, 2, typeof(List<string>));
				// Missing trailing parameters default to true, false, null, true and false in that
				// order. For example, obj:SetItemListByMaxIdx(list, false) yields (list, false,
				// false, null, true, false).
				obj.SetItemListByMaxIdx(arg0, true, false, null, true, false);
				return 0;
			}
			else if (count == 3)
			{
				DynamicScrollObjList obj = (DynamicScrollObjList)ToLua.CheckObject<DynamicScrollObjList>(L, 1);
				List<string> arg0 = (List<string>)ToLua.CheckObject(L, 2, typeof(List<string>));
				bool arg1 = LuaDLL.luaL_checkboolean(L, 3);
				obj.SetItemListByMaxIdx(arg0, arg1, false, null, true, false);
				return 0;
			}
			else if (count == 4)
			{
				DynamicScrollObjList obj = (DynamicScrollObjList)ToLua.CheckObject<DynamicScrollObjList>(L, 1);
				List<string> arg0 = (List<string>)ToLua.CheckObject(L, 2, typeof(List<string>));
				bool arg1 = LuaDLL.luaL_checkboolean(L, 3);
				bool arg2 = LuaDLL.luaL_checkboolean(L, 4);
				obj.SetItemListByMaxIdx(arg0, arg1, arg2, null, true, false);
				return 0;
			}
			else if (count == 5)
			{
				DynamicScrollObjList obj = (DynamicScrollObjList)ToLua.CheckObject<DynamicScrollObjList>(L, 1);
				List<string> arg0 = (List<string>)ToLua.CheckObject(L, 2, typeof(List<string>));
				bool arg1 = LuaDLL.luaL_checkboolean(L, 3);
				bool arg2 = LuaDLL.luaL_checkboolean(L, 4);
				List<BlockParam> arg3 = (List<BlockParam>)ToLua.CheckObject(L, 5, typeof(List<BlockParam>));
				obj.SetItemListByMaxIdx(arg0, arg1, arg2, arg3, true, false);
				return 0;
			}
			else if (count == 6)
			{
				DynamicScrollObjList obj = (DynamicScrollObjList)ToLua.CheckObject<DynamicScrollObjList>(L, 1);
				List<string> arg0 = (List<string>)ToLua.CheckObject(L, 2, typeof(List<string>));
				bool arg1 = LuaDLL.luaL_checkboolean(L, 3);
				bool arg2 = LuaDLL.luaL_checkboolean(L, 4);
				List<BlockParam> arg3 = (List<BlockParam>)ToLua.CheckObject(L, 5, typeof(List<BlockParam>));
				bool arg4 = LuaDLL.luaL_checkboolean(L, 6);
				obj.SetItemListByMaxIdx(arg0, arg1, arg2, arg3, arg4, false);
				return 0;
			}
			else if (count == 7)
			{
				DynamicScrollObjList obj = (DynamicScrollObjList)ToLua.CheckObject<DynamicScrollObjList>(L, 1);
				List<string> arg0 = (List<string>)ToLua.CheckObject(L, 2, typeof(List<string>));
				bool arg1 = LuaDLL.luaL_checkboolean(L, 3);
				bool arg2 = LuaDLL.luaL_checkboolean(L, 4);
				List<BlockParam> arg3 = (List<BlockParam>)ToLua.CheckObject(L, 5, typeof(List<BlockParam>));
				bool arg4 = LuaDLL.luaL_checkboolean(L, 6);
				bool arg5 = LuaDLL.luaL_checkboolean(L, 7);
				obj.SetItemListByMaxIdx(arg0, arg1, arg2, arg3, arg4, arg5);
				return 0;
			}
			else
			{
				// Counts outside 2 to 7 end here with a Lua error.
				return LuaDLL.luaL_throw(L, "invalid arguments to method: DynamicScrollObjList.SetItemListByMaxIdx");
			}
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Needs at least 3 stack values, because both a List&lt;int&gt; and a List&lt;string&gt; are
	/// required. The five later parameters follow the same true, false, null, true, false defaults
	/// as SetItemListByMaxIdx.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int AddItemList(IntPtr L)
	{
		try
		{
			int count = LuaDLL.lua_gettop(L);

			if (count == 3)
			{
				DynamicScrollObjList obj = (DynamicScrollObjList)ToLua.CheckObject<DynamicScrollObjList>(L, 1);
				List<int> arg0 = (List<int>)ToLua.CheckObject(L, 2, typeof(List<int>));
				List<string> arg1 = (List<string>)ToLua.CheckObject(L, 3, typeof(List<string>));
				// Count 3 means obj:AddItemList(ints, names), so all five trailing parameters take
				// their defaults.
				obj.AddItemList(arg0, arg1, true, false, null, true, false);
				return 0;
			}
			else if (count == 4)
			{
				DynamicScrollObjList obj = (DynamicScrollObjList)ToLua.CheckObject<DynamicScrollObjList>(L, 1);
				List<int> arg0 = (List<int>)ToLua.CheckObject(L, 2, typeof(List<int>));
				List<string> arg1 = (List<string>)ToLua.CheckObject(L, 3, typeof(List<string>));
				bool arg2 = LuaDLL.luaL_checkboolean(L, 4);
				obj.AddItemList(arg0, arg1, arg2, false, null, true, false);
				return 0;
			}
			else if (count == 5)
			{
				DynamicScrollObjList obj = (DynamicScrollObjList)ToLua.CheckObject<DynamicScrollObjList>(L, 1);
				List<int> arg0 = (List<int>)ToLua.CheckObject(L, 2, typeof(List<int>));
				List<string> arg1 = (List<string>)ToLua.CheckObject(L, 3, typeof(List<string>));
				bool arg2 = LuaDLL.luaL_checkboolean(L, 4);
				bool arg3 = LuaDLL.luaL_checkboolean(L, 5);
				obj.AddItemList(arg0, arg1, arg2, arg3, null, true, false);
				return 0;
			}
			else if (count == 6)
			{
				DynamicScrollObjList obj = (DynamicScrollObjList)ToLua.CheckObject<DynamicScrollObjList>(L, 1);
				List<int> arg0 = (List<int>)ToLua.CheckObject(L, 2, typeof(List<int>));
				List<string> arg1 = (List<string>)ToLua.CheckObject(L, 3, typeof(List<string>));
				bool arg2 = LuaDLL.luaL_checkboolean(L, 4);
				bool arg3 = LuaDLL.luaL_checkboolean(L, 5);
				List<BlockParam> arg4 = (List<BlockParam>)ToLua.CheckObject(L, 6, typeof(List<BlockParam>));
				obj.AddItemList(arg0, arg1, arg2, arg3, arg4, true, false);
				return 0;
			}
			else if (count == 7)
			{
				DynamicScrollObjList obj = (DynamicScrollObjList)ToLua.CheckObject<DynamicScrollObjList>(L, 1);
				List<int> arg0 = (List<int>)ToLua.CheckObject(L, 2, typeof(List<int>));
				List<string> arg1 = (List<string>)ToLua.CheckObject(L, 3, typeof(List<string>));
				bool arg2 = LuaDLL.luaL_checkboolean(L, 4);
				bool arg3 = LuaDLL.luaL_checkboolean(L, 5);
				List<BlockParam> arg4 = (List<BlockParam>)ToLua.CheckObject(L, 6, typeof(List<BlockParam>));
				bool arg5 = LuaDLL.luaL_checkboolean(L, 7);
				obj.AddItemList(arg0, arg1, arg2, arg3, arg4, arg5, false);
				return 0;
			}
			else if (count == 8)
			{
				DynamicScrollObjList obj = (DynamicScrollObjList)ToLua.CheckObject<DynamicScrollObjList>(L, 1);
				List<int> arg0 = (List<int>)ToLua.CheckObject(L, 2, typeof(List<int>));
				List<string> arg1 = (List<string>)ToLua.CheckObject(L, 3, typeof(List<string>));
				bool arg2 = LuaDLL.luaL_checkboolean(L, 4);
				bool arg3 = LuaDLL.luaL_checkboolean(L, 5);
				List<BlockParam> arg4 = (List<BlockParam>)ToLua.CheckObject(L, 6, typeof(List<BlockParam>));
				bool arg5 = LuaDLL.luaL_checkboolean(L, 7);
				bool arg6 = LuaDLL.luaL_checkboolean(L, 8);
				obj.AddItemList(arg0, arg1, arg2, arg3, arg4, arg5, arg6);
				return 0;
			}
			else
			{
				// Fewer than 3 or more than 8 stack values land here.
				return LuaDLL.luaL_throw(L, "invalid arguments to method: DynamicScrollObjList.AddItemList");
			}
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// ReSetItemList has a single fixed signature, so CheckArgsCount enforces exactly self plus one
	/// list instead of branching on the count.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int ReSetItemList(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 2);
			DynamicScrollObjList obj = (DynamicScrollObjList)ToLua.CheckObject<DynamicScrollObjList>(L, 1);
			List<string> arg0 = (List<string>)ToLua.CheckObject(L, 2, typeof(List<string>));
			obj.ReSetItemList(arg0);
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Takes an item index as a Lua number, which is truncated to int before it reaches
	/// LookAtItemByIdx; nothing is returned to Lua.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int LookAtItemByIdx(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 2);
			DynamicScrollObjList obj = (DynamicScrollObjList)ToLua.CheckObject<DynamicScrollObjList>(L, 1);
			int arg0 = (int)LuaDLL.luaL_checknumber(L, 2);
			obj.LookAtItemByIdx(arg0);
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Has the same shape as LookAtItemByIdx: exactly self and one truncated index, with no result
	/// pushed back.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int RefreshItem(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 2);
			DynamicScrollObjList obj = (DynamicScrollObjList)ToLua.CheckObject<DynamicScrollObjList>(L, 1);
			int arg0 = (int)LuaDLL.luaL_checknumber(L, 2);
			obj.RefreshItem(arg0);
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Only self is accepted, and the call returns nothing to Lua, hence the return of 0.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int RefreshAll(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 1);
			DynamicScrollObjList obj = (DynamicScrollObjList)ToLua.CheckObject<DynamicScrollObjList>(L, 1);
			obj.RefreshAll();
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Pushes the list that GetTransfromList returns as a single result under its exact
	/// List&lt;Transform&gt; type.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int GetTransfromList(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 1);
			DynamicScrollObjList obj = (DynamicScrollObjList)ToLua.CheckObject<DynamicScrollObjList>(L, 1);
			List<UnityEngine.Transform> o = obj.GetTransfromList();
			ToLua.PushSealed(L, o);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Expects a List&lt;Transform&gt; object at index 2, the same type that GetTransfromList hands
	/// out.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int AddItemToPool(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 2);
			DynamicScrollObjList obj = (DynamicScrollObjList)ToLua.CheckObject<DynamicScrollObjList>(L, 1);
			List<UnityEngine.Transform> arg0 = (List<UnityEngine.Transform>)ToLua.CheckObject(L, 2, typeof(List<UnityEngine.Transform>));
			obj.AddItemToPool(arg0);
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// This callback only forwards one call to OnUpdate; nothing in the binding runs it on its own,
	/// so Lua code decides when and how often it happens.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int OnUpdate(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 1);
			DynamicScrollObjList obj = (DynamicScrollObjList)ToLua.CheckObject<DynamicScrollObjList>(L, 1);
			obj.OnUpdate();
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// The Vector3 result goes out through ToLua.Push's vector overload as one return value.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int CenterLocalPos(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 1);
			DynamicScrollObjList obj = (DynamicScrollObjList)ToLua.CheckObject<DynamicScrollObjList>(L, 1);
			UnityEngine.Vector3 o = obj.CenterLocalPos();
			ToLua.Push(L, o);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Getters read self with ToObject rather than CheckObject, so index 1 is not type-checked. o
	/// is declared outside the try so the catch can pass it to toluaL_exception along with the
	/// nil-index message; if self is nil, the cast gives null and the field access throws into that
	/// catch.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_m_content_root(IntPtr L)
	{
		object o = null;

		try
		{
			o = ToLua.ToObject(L, 1);
			DynamicScrollObjList obj = (DynamicScrollObjList)o;
			UnityEngine.Transform ret = obj.m_content_root;
			ToLua.Push(L, ret);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o, "attempt to index m_content_root on a nil value");
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_m_scrollview_panel(IntPtr L)
	{
		object o = null;

		try
		{
			o = ToLua.ToObject(L, 1);
			DynamicScrollObjList obj = (DynamicScrollObjList)o;
			UnityEngine.Transform ret = obj.m_scrollview_panel;
			ToLua.Push(L, ret);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o, "attempt to index m_scrollview_panel on a nil value");
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_m_column_num(IntPtr L)
	{
		object o = null;

		try
		{
			o = ToLua.ToObject(L, 1);
			DynamicScrollObjList obj = (DynamicScrollObjList)o;
			// Int fields go straight onto the stack with lua_pushinteger rather than through
			// ToLua.Push.
			int ret = obj.m_column_num;
			LuaDLL.lua_pushinteger(L, ret);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o, "attempt to index m_column_num on a nil value");
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_m_row_num(IntPtr L)
	{
		object o = null;

		try
		{
			o = ToLua.ToObject(L, 1);
			DynamicScrollObjList obj = (DynamicScrollObjList)o;
			int ret = obj.m_row_num;
			LuaDLL.lua_pushinteger(L, ret);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o, "attempt to index m_row_num on a nil value");
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_m_scrollview_direction(IntPtr L)
	{
		object o = null;

		try
		{
			o = ToLua.ToObject(L, 1);
			DynamicScrollObjList obj = (DynamicScrollObjList)o;
			DynamicScrollObjList.ScrollDirection ret = obj.m_scrollview_direction;
			ToLua.Push(L, ret);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o, "attempt to index m_scrollview_direction on a nil value");
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_m_is_debug(IntPtr L)
	{
		object o = null;

		try
		{
			o = ToLua.ToObject(L, 1);
			DynamicScrollObjList obj = (DynamicScrollObjList)o;
			bool ret = obj.m_is_debug;
			LuaDLL.lua_pushboolean(L, ret);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o, "attempt to index m_is_debug on a nil value");
		}
	}

	/// <summary>
	/// Setters type-check only the new value at index 2. Self is still cast unchecked, so a nil
	/// self is reported through the same nil-index message as in the getters.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int set_m_content_root(IntPtr L)
	{
		object o = null;

		try
		{
			o = ToLua.ToObject(L, 1);
			DynamicScrollObjList obj = (DynamicScrollObjList)o;
			UnityEngine.Transform arg0 = (UnityEngine.Transform)ToLua.CheckObject<UnityEngine.Transform>(L, 2);
			// This writes the field directly; no other member of the object is called as a result.
			obj.m_content_root = arg0;
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o, "attempt to index m_content_root on a nil value");
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int set_m_scrollview_panel(IntPtr L)
	{
		object o = null;

		try
		{
			o = ToLua.ToObject(L, 1);
			DynamicScrollObjList obj = (DynamicScrollObjList)o;
			UnityEngine.Transform arg0 = (UnityEngine.Transform)ToLua.CheckObject<UnityEngine.Transform>(L, 2);
			obj.m_scrollview_panel = arg0;
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o, "attempt to index m_scrollview_panel on a nil value");
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int set_m_column_num(IntPtr L)
	{
		object o = null;

		try
		{
			o = ToLua.ToObject(L, 1);
			DynamicScrollObjList obj = (DynamicScrollObjList)o;
			// A fractional Lua number is truncated, so setting 3.7 stores 3.
			int arg0 = (int)LuaDLL.luaL_checknumber(L, 2);
			obj.m_column_num = arg0;
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o, "attempt to index m_column_num on a nil value");
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int set_m_row_num(IntPtr L)
	{
		object o = null;

		try
		{
			o = ToLua.ToObject(L, 1);
			DynamicScrollObjList obj = (DynamicScrollObjList)o;
			int arg0 = (int)LuaDLL.luaL_checknumber(L, 2);
			obj.m_row_num = arg0;
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o, "attempt to index m_row_num on a nil value");
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int set_m_scrollview_direction(IntPtr L)
	{
		object o = null;

		try
		{
			o = ToLua.ToObject(L, 1);
			DynamicScrollObjList obj = (DynamicScrollObjList)o;
			DynamicScrollObjList.ScrollDirection arg0 = (DynamicScrollObjList.ScrollDirection)ToLua.CheckObject(L, 2, typeof(DynamicScrollObjList.ScrollDirection));
			obj.m_scrollview_direction = arg0;
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o, "attempt to index m_scrollview_direction on a nil value");
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int set_m_is_debug(IntPtr L)
	{
		object o = null;

		try
		{
			o = ToLua.ToObject(L, 1);
			DynamicScrollObjList obj = (DynamicScrollObjList)o;
			bool arg0 = LuaDLL.luaL_checkboolean(L, 2);
			obj.m_is_debug = arg0;
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o, "attempt to index m_is_debug on a nil value");
		}
	}

	/// <summary>
	/// Builds a SetItemValueDelegate from a Lua function. With one argument the function is wrapped
	/// on its own; with a second argument, the table at index 2 is kept as self for colon-style
	/// methods.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int DynamicScrollObjList_SetItemValueDelegate(IntPtr L)
	{
		try
		{
			int count = LuaDLL.lua_gettop(L);
			// The function is checked before the count is examined, so calling this with no
			// arguments fails here with a type error.
			LuaFunction func = ToLua.CheckLuaFunction(L, 1);

			if (count == 1)
			{
				Delegate ret = DelegateTraits<DynamicScrollObjList.SetItemValueDelegate>.Create(func);
				ToLua.Push(L, ret);
			}
			else
			{
				// Any count other than 1 takes this branch, so index 2 must be a table, and values
				// beyond it are ignored.
				LuaTable self = ToLua.CheckLuaTable(L, 2);
				Delegate ret = DelegateTraits<DynamicScrollObjList.SetItemValueDelegate>.Create(func, self);
				ToLua.Push(L, ret);
			}

			// Both branches push exactly one delegate, so a single return covers them.
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}
}
