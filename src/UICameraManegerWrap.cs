/*
 * Exposes UICameraManeger to Lua through ToLua bindings. Register builds the Lua class table and
 * maps each Lua name to one of the static callbacks below. Each callback reads its arguments off
 * the Lua stack, calls the matching managed member, pushes any result, and returns how many values
 * it pushed. Overloads are picked by argument count (lua_gettop) and, where counts tie, by runtime
 * type checks. Managed exceptions are caught and raised as Lua errors, and static fields are
 * exposed as getter/setter pairs.
 */
using System;
using System.Collections.Generic;
using LuaInterface;

public class UICameraManegerWrap
{
	public static void Register(LuaState L)
	{
		// Everything registered between BeginClass and EndClass is attached to the UICameraManeger
		// table, so new RegFunction or RegVar calls must stay inside this pair.
		L.BeginClass(typeof(UICameraManeger), typeof(System.Object), null);
		// GetInstance is static and checks for exactly zero arguments, so Lua must call it with
		// dot syntax; colon syntax passes an extra argument and fails the count check.
		L.RegFunction("GetInstance", new LuaCSFunction(UICameraManegerWrap.GetInstance));
		// Instance methods read the manager itself from stack index 1, so Lua calls them with
		// colon syntax, e.g. mgr:Init(t).
		L.RegFunction("Init", new LuaCSFunction(UICameraManegerWrap.Init));
		L.RegFunction("GetCamera", new LuaCSFunction(UICameraManegerWrap.GetCamera));
		L.RegFunction("ReturnWindowCamera", new LuaCSFunction(UICameraManegerWrap.ReturnWindowCamera));
		L.RegFunction("ReturnWindowScrollCamera", new LuaCSFunction(UICameraManegerWrap.ReturnWindowScrollCamera));
		L.RegFunction("ReturnCamera", new LuaCSFunction(UICameraManegerWrap.ReturnCamera));
		L.RegFunction("GetUICamera", new LuaCSFunction(UICameraManegerWrap.GetUICamera));
		L.RegFunction("GetUICameraByWindow", new LuaCSFunction(UICameraManegerWrap.GetUICameraByWindow));
		L.RegFunction("GetUICameraByTrans", new LuaCSFunction(UICameraManegerWrap.GetUICameraByTrans));
		L.RegFunction("SetUILayerDepth", new LuaCSFunction(UICameraManegerWrap.SetUILayerDepth));
		L.RegFunction("HandleSpeicialCamera", new LuaCSFunction(UICameraManegerWrap.HandleSpeicialCamera));
		L.RegFunction("ReturnSpecialCamera", new LuaCSFunction(UICameraManegerWrap.ReturnSpecialCamera));
		// Lua's UICameraManeger.New() is routed to _CreateUICameraManeger, which only accepts zero
		// arguments.
		L.RegFunction("New", new LuaCSFunction(UICameraManegerWrap._CreateUICameraManeger));
		L.RegFunction("__tostring", new LuaCSFunction(ToLua.op_ToString));
		// Each RegVar pairs a getter with a setter; all seven fields are static on
		// UICameraManeger, so writes from Lua change the value seen by managed code too.
		L.RegVar("m_camera_prefab_name", new LuaCSFunction(UICameraManegerWrap.get_m_camera_prefab_name), new LuaCSFunction(UICameraManegerWrap.set_m_camera_prefab_name));
		L.RegVar("CAMERA_BEGIN_LAYER", new LuaCSFunction(UICameraManegerWrap.get_CAMERA_BEGIN_LAYER), new LuaCSFunction(UICameraManegerWrap.set_CAMERA_BEGIN_LAYER));
		L.RegVar("CAMERA_END_LAYER", new LuaCSFunction(UICameraManegerWrap.get_CAMERA_END_LAYER), new LuaCSFunction(UICameraManegerWrap.set_CAMERA_END_LAYER));
		L.RegVar("UI_CAMERA_DEPTH", new LuaCSFunction(UICameraManegerWrap.get_UI_CAMERA_DEPTH), new LuaCSFunction(UICameraManegerWrap.set_UI_CAMERA_DEPTH));
		L.RegVar("CAMERA_BEGIN_DEPTH", new LuaCSFunction(UICameraManegerWrap.get_CAMERA_BEGIN_DEPTH), new LuaCSFunction(UICameraManegerWrap.set_CAMERA_BEGIN_DEPTH));
		L.RegVar("WINDOW_DEPTH", new LuaCSFunction(UICameraManegerWrap.get_WINDOW_DEPTH), new LuaCSFunction(UICameraManegerWrap.set_WINDOW_DEPTH));
		L.RegVar("UI_TEMP_LAYER", new LuaCSFunction(UICameraManegerWrap.get_UI_TEMP_LAYER), new LuaCSFunction(UICameraManegerWrap.set_UI_TEMP_LAYER));
		L.EndClass();
	}

	/// <summary>
	/// The attribute marks the method as a callback invoked from native Lua code, which AOT
	/// platforms need to build a native entry point for it.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int _CreateUICameraManeger(IntPtr L)
	{
		int result;
		try
		{
			int num = LuaDLL.lua_gettop(L);
			// Only the parameterless constructor is bound; any argument count other than zero
			// raises a Lua error instead of constructing.
			if (num == 0)
			{
				UICameraManeger uICameraManeger = new UICameraManeger();
				ToLua.PushObject(L, uICameraManeger);
				// The return value is the number of results left on the Lua stack; 1 here for the
				// new object.
				result = 1;
			}
			else
			{
				result = LuaDLL.luaL_throw(L, "invalid arguments to ctor method: UICameraManeger.New");
			}
		}
		catch (Exception e)
		{
			// Converting the exception into a Lua error keeps managed exceptions from unwinding
			// through the native Lua stack; the same pattern closes every callback below.
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int GetInstance(IntPtr L)
	{
		int result;
		try
		{
			ToLua.CheckArgsCount(L, 0);
			UICameraManeger uICameraManeger = UICameraManeger.GetInstance();
			ToLua.PushObject(L, uICameraManeger);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int Init(IntPtr L)
	{
		int result;
		try
		{
			// Exactly two stack slots are required, the manager and the Transform; Init returns
			// nothing, so the callback reports 0 results.
			ToLua.CheckArgsCount(L, 2);
			UICameraManeger uICameraManeger = (UICameraManeger)ToLua.CheckObject<UICameraManeger>(L, 1);
			UnityEngine.Transform transform = (UnityEngine.Transform)ToLua.CheckObject<UnityEngine.Transform>(L, 2);
			uICameraManeger.Init(transform);
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int GetCamera(IntPtr L)
	{
		int result;
		try
		{
			// Overloads are chosen by argument count, filling missing values with defaults: 2 args
			// gives GetCamera(t, false, 0), 3 args gives GetCamera(t, flag, 0), and 4 args passes
			// all three. For example mgr:GetCamera(t, true) runs GetCamera(t, true, 0).
			int num = LuaDLL.lua_gettop(L);
			if (num == 2)
			{
				UICameraManeger uICameraManeger = (UICameraManeger)ToLua.CheckObject<UICameraManeger>(L, 1);
				UnityEngine.Transform transform = (UnityEngine.Transform)ToLua.CheckObject<UnityEngine.Transform>(L, 2);
				CameraQueueObj camera = uICameraManeger.GetCamera(transform, false, 0);
				ToLua.PushObject(L, camera);
				result = 1;
			}
			else if (num == 3)
			{
				UICameraManeger uICameraManeger2 = (UICameraManeger)ToLua.CheckObject<UICameraManeger>(L, 1);
				UnityEngine.Transform transform2 = (UnityEngine.Transform)ToLua.CheckObject<UnityEngine.Transform>(L, 2);
				// luaL_checkboolean raises a Lua error if slot 3 is not a boolean, so nil is not
				// treated as false here.
				bool createIfNull = LuaDLL.luaL_checkboolean(L, 3);
				CameraQueueObj camera2 = uICameraManeger2.GetCamera(transform2, createIfNull, 0);
				ToLua.PushObject(L, camera2);
				result = 1;
			}
			else if (num == 4)
			{
				UICameraManeger uICameraManeger3 = (UICameraManeger)ToLua.CheckObject<UICameraManeger>(L, 1);
				UnityEngine.Transform transform3 = (UnityEngine.Transform)ToLua.CheckObject<UnityEngine.Transform>(L, 2);
				bool createIfNull2 = LuaDLL.luaL_checkboolean(L, 3);
				// luaL_checknumber yields a double and the cast truncates toward zero, so a Lua
				// value of 2.7 becomes sortIndex 2.
				int sortIndex = (int)LuaDLL.luaL_checknumber(L, 4);
				CameraQueueObj camera3 = uICameraManeger3.GetCamera(transform3, createIfNull2, sortIndex);
				ToLua.PushObject(L, camera3);
				result = 1;
			}
			else
			{
				result = LuaDLL.luaL_throw(L, "invalid arguments to method: UICameraManeger.GetCamera");
			}
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int ReturnWindowCamera(IntPtr L)
	{
		int result;
		try
		{
			int num = LuaDLL.lua_gettop(L);
			// Two-argument and three-argument calls each have two overloads, told apart by the
			// type of slot 2. The Transform overloads push the boolean result of
			// ReturnWindowCamera; the CameraQueueObj overloads push nothing. When the flag is
			// omitted, must defaults to true.
			if (num == 2 && TypeChecker.CheckTypes<CameraQueueObj>(L, 2))
			{
				UICameraManeger uICameraManeger = (UICameraManeger)ToLua.CheckObject<UICameraManeger>(L, 1);
				// ToObject is used without further checking because CheckTypes has already
				// confirmed slot 2 holds a CameraQueueObj.
				CameraQueueObj cameraQueueObj = (CameraQueueObj)ToLua.ToObject(L, 2);
				uICameraManeger.ReturnWindowCamera(cameraQueueObj, true);
				result = 0;
			}
			else if (num == 2 && TypeChecker.CheckTypes<UnityEngine.Transform>(L, 2))
			{
				UICameraManeger uICameraManeger2 = (UICameraManeger)ToLua.CheckObject<UICameraManeger>(L, 1);
				UnityEngine.Transform transform = (UnityEngine.Transform)ToLua.ToObject(L, 2);
				bool o = uICameraManeger2.ReturnWindowCamera(transform, true);
				LuaDLL.lua_pushboolean(L, o);
				result = 1;
			}
			else if (num == 3 && TypeChecker.CheckTypes<UnityEngine.Transform, bool>(L, 2))
			{
				UICameraManeger uICameraManeger3 = (UICameraManeger)ToLua.CheckObject<UICameraManeger>(L, 1);
				UnityEngine.Transform transform2 = (UnityEngine.Transform)ToLua.ToObject(L, 2);
				// lua_toboolean is used here only after CheckTypes has matched slot 3 as a bool,
				// so the value read is the caller's actual boolean.
				bool must = LuaDLL.lua_toboolean(L, 3);
				bool o2 = uICameraManeger3.ReturnWindowCamera(transform2, must);
				LuaDLL.lua_pushboolean(L, o2);
				result = 1;
			}
			else if (num == 3 && TypeChecker.CheckTypes<CameraQueueObj, bool>(L, 2))
			{
				UICameraManeger uICameraManeger4 = (UICameraManeger)ToLua.CheckObject<UICameraManeger>(L, 1);
				CameraQueueObj cameraQueueObj2 = (CameraQueueObj)ToLua.ToObject(L, 2);
				bool must2 = LuaDLL.lua_toboolean(L, 3);
				uICameraManeger4.ReturnWindowCamera(cameraQueueObj2, must2);
				result = 0;
			}
			else
			{
				result = LuaDLL.luaL_throw(L, "invalid arguments to method: UICameraManeger.ReturnWindowCamera");
			}
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int ReturnWindowScrollCamera(IntPtr L)
	{
		int result;
		try
		{
			int num = LuaDLL.lua_gettop(L);
			// With only the Transform given, ignoreTotalCount defaults to true; any count other
			// than 2 or 3 raises an error.
			if (num == 2)
			{
				UICameraManeger uICameraManeger = (UICameraManeger)ToLua.CheckObject<UICameraManeger>(L, 1);
				UnityEngine.Transform transform = (UnityEngine.Transform)ToLua.CheckObject<UnityEngine.Transform>(L, 2);
				uICameraManeger.ReturnWindowScrollCamera(transform, true);
				result = 0;
			}
			else if (num == 3)
			{
				UICameraManeger uICameraManeger2 = (UICameraManeger)ToLua.CheckObject<UICameraManeger>(L, 1);
				UnityEngine.Transform transform2 = (UnityEngine.Transform)ToLua.CheckObject<UnityEngine.Transform>(L, 2);
				bool ignoreTotalCount = LuaDLL.luaL_checkboolean(L, 3);
				uICameraManeger2.ReturnWindowScrollCamera(transform2, ignoreTotalCount);
				result = 0;
			}
			else
			{
				result = LuaDLL.luaL_throw(L, "invalid arguments to method: UICameraManeger.ReturnWindowScrollCamera");
			}
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int ReturnCamera(IntPtr L)
	{
		int result;
		try
		{
			int num = LuaDLL.lua_gettop(L);
			// Same defaulting as ReturnWindowScrollCamera: omitting the third argument passes
			// ignoreTotalCount as true. CheckObject raises a Lua error if slot 2 is not a
			// CameraQueueObj.
			if (num == 2)
			{
				UICameraManeger uICameraManeger = (UICameraManeger)ToLua.CheckObject<UICameraManeger>(L, 1);
				CameraQueueObj obj = (CameraQueueObj)ToLua.CheckObject<CameraQueueObj>(L, 2);
				uICameraManeger.ReturnCamera(obj, true);
				result = 0;
			}
			else if (num == 3)
			{
				UICameraManeger uICameraManeger2 = (UICameraManeger)ToLua.CheckObject<UICameraManeger>(L, 1);
				CameraQueueObj obj2 = (CameraQueueObj)ToLua.CheckObject<CameraQueueObj>(L, 2);
				bool ignoreTotalCount = LuaDLL.luaL_checkboolean(L, 3);
				uICameraManeger2.ReturnCamera(obj2, ignoreTotalCount);
				result = 0;
			}
			else
			{
				result = LuaDLL.luaL_throw(L, "invalid arguments to method: UICameraManeger.ReturnCamera");
			}
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int GetUICamera(IntPtr L)
	{
		int result;
		try
		{
			// Only the manager itself is expected; any extra argument fails the count check.
			ToLua.CheckArgsCount(L, 1);
			UICameraManeger uICameraManeger = (UICameraManeger)ToLua.CheckObject<UICameraManeger>(L, 1);
			UnityEngine.Camera uICamera = uICameraManeger.GetUICamera();
			// PushSealed is the ToLua push used for the sealed Camera type.
			ToLua.PushSealed<UnityEngine.Camera>(L, uICamera);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int GetUICameraByWindow(IntPtr L)
	{
		int result;
		try
		{
			ToLua.CheckArgsCount(L, 2);
			UICameraManeger uICameraManeger = (UICameraManeger)ToLua.CheckObject<UICameraManeger>(L, 1);
			// CheckString raises a Lua error unless slot 2 holds a string, or a number Lua can
			// convert to one.
			string uiPrefabName = ToLua.CheckString(L, 2);
			UnityEngine.Camera uICameraByWindow = uICameraManeger.GetUICameraByWindow(uiPrefabName);
			ToLua.PushSealed<UnityEngine.Camera>(L, uICameraByWindow);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int GetUICameraByTrans(IntPtr L)
	{
		int result;
		try
		{
			// Takes the manager and a Transform and pushes the Camera that GetUICameraByTrans
			// returns.
			ToLua.CheckArgsCount(L, 2);
			UICameraManeger uICameraManeger = (UICameraManeger)ToLua.CheckObject<UICameraManeger>(L, 1);
			UnityEngine.Transform transform = (UnityEngine.Transform)ToLua.CheckObject<UnityEngine.Transform>(L, 2);
			UnityEngine.Camera uICameraByTrans = uICameraManeger.GetUICameraByTrans(transform);
			ToLua.PushSealed<UnityEngine.Camera>(L, uICameraByTrans);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int SetUILayerDepth(IntPtr L)
	{
		int result;
		try
		{
			// SetUILayerDepth is static, so there is no manager at slot 1: Lua calls it with dot
			// syntax and exactly three arguments, Transform, GameObject and CameraQueueObj, in
			// that order.
			ToLua.CheckArgsCount(L, 3);
			UnityEngine.Transform trans = (UnityEngine.Transform)ToLua.CheckObject<UnityEngine.Transform>(L, 1);
			// The GameObject is checked through the Type-based CheckObject overload rather than
			// the generic one used for the other arguments.
			UnityEngine.GameObject gameObject = (UnityEngine.GameObject)ToLua.CheckObject(L, 2, typeof(UnityEngine.GameObject));
			CameraQueueObj camera = (CameraQueueObj)ToLua.CheckObject<CameraQueueObj>(L, 3);
			UICameraManeger.SetUILayerDepth(trans, gameObject, camera);
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int HandleSpeicialCamera(IntPtr L)
	{
		int result;
		try
		{
			int num = LuaDLL.lua_gettop(L);
			// Both overloads take three arguments, so the type of slot 3 decides the branch: a
			// List<ScrollInfo> is tried first, then a single ScrollInfo. Any other count or type
			// raises an error. Either branch pushes the CameraQueueObj returned.
			if (num == 3 && TypeChecker.CheckTypes<List<ScrollInfo>>(L, 3))
			{
				UICameraManeger uICameraManeger = (UICameraManeger)ToLua.CheckObject<UICameraManeger>(L, 1);
				UnityEngine.Transform trans = (UnityEngine.Transform)ToLua.CheckObject<UnityEngine.Transform>(L, 2);
				List<ScrollInfo> scrollList = (List<ScrollInfo>)ToLua.ToObject(L, 3);
				CameraQueueObj o = uICameraManeger.HandleSpeicialCamera(trans, scrollList);
				ToLua.PushObject(L, o);
				result = 1;
			}
			else if (num == 3 && TypeChecker.CheckTypes<ScrollInfo>(L, 3))
			{
				UICameraManeger uICameraManeger2 = (UICameraManeger)ToLua.CheckObject<UICameraManeger>(L, 1);
				UnityEngine.Transform trans2 = (UnityEngine.Transform)ToLua.CheckObject<UnityEngine.Transform>(L, 2);
				ScrollInfo scrollInfo = (ScrollInfo)ToLua.ToObject(L, 3);
				CameraQueueObj o2 = uICameraManeger2.HandleSpeicialCamera(trans2, scrollInfo);
				ToLua.PushObject(L, o2);
				result = 1;
			}
			else
			{
				result = LuaDLL.luaL_throw(L, "invalid arguments to method: UICameraManeger.HandleSpeicialCamera");
			}
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int ReturnSpecialCamera(IntPtr L)
	{
		int result;
		try
		{
			int num = LuaDLL.lua_gettop(L);
			// Mirrors HandleSpeicialCamera's dispatch on slot 3, but the camera to return is read
			// from slot 2 and nothing is pushed back.
			if (num == 3 && TypeChecker.CheckTypes<List<ScrollInfo>>(L, 3))
			{
				UICameraManeger uICameraManeger = (UICameraManeger)ToLua.CheckObject<UICameraManeger>(L, 1);
				CameraQueueObj obj = (CameraQueueObj)ToLua.CheckObject<CameraQueueObj>(L, 2);
				List<ScrollInfo> scrollList = (List<ScrollInfo>)ToLua.ToObject(L, 3);
				uICameraManeger.ReturnSpecialCamera(obj, scrollList);
				result = 0;
			}
			else if (num == 3 && TypeChecker.CheckTypes<ScrollInfo>(L, 3))
			{
				UICameraManeger uICameraManeger2 = (UICameraManeger)ToLua.CheckObject<UICameraManeger>(L, 1);
				CameraQueueObj obj2 = (CameraQueueObj)ToLua.CheckObject<CameraQueueObj>(L, 2);
				ScrollInfo scrollInfo = (ScrollInfo)ToLua.ToObject(L, 3);
				uICameraManeger2.ReturnSpecialCamera(obj2, scrollInfo);
				result = 0;
			}
			else
			{
				result = LuaDLL.luaL_throw(L, "invalid arguments to method: UICameraManeger.ReturnSpecialCamera");
			}
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_m_camera_prefab_name(IntPtr L)
	{
		int result;
		try
		{
			// Getters read static fields, so they ignore any object passed at slot 1 and push
			// exactly one value.
			LuaDLL.lua_pushstring(L, UICameraManeger.m_camera_prefab_name);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_CAMERA_BEGIN_LAYER(IntPtr L)
	{
		int result;
		try
		{
			// The layer and depth fields are pushed with lua_pushinteger, so Lua sees them as
			// integers.
			LuaDLL.lua_pushinteger(L, UICameraManeger.CAMERA_BEGIN_LAYER);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_CAMERA_END_LAYER(IntPtr L)
	{
		int result;
		try
		{
			LuaDLL.lua_pushinteger(L, UICameraManeger.CAMERA_END_LAYER);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_UI_CAMERA_DEPTH(IntPtr L)
	{
		int result;
		try
		{
			LuaDLL.lua_pushinteger(L, UICameraManeger.UI_CAMERA_DEPTH);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_CAMERA_BEGIN_DEPTH(IntPtr L)
	{
		int result;
		try
		{
			LuaDLL.lua_pushinteger(L, UICameraManeger.CAMERA_BEGIN_DEPTH);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_WINDOW_DEPTH(IntPtr L)
	{
		int result;
		try
		{
			LuaDLL.lua_pushinteger(L, UICameraManeger.WINDOW_DEPTH);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_UI_TEMP_LAYER(IntPtr L)
	{
		int result;
		try
		{
			LuaDLL.lua_pushinteger(L, UICameraManeger.UI_TEMP_LAYER);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int set_m_camera_prefab_name(IntPtr L)
	{
		int result;
		try
		{
			// Setters read the new value from slot 2, because slot 1 holds the table or object
			// being indexed. CheckString raises a Lua error for a non-string value.
			string camera_prefab_name = ToLua.CheckString(L, 2);
			UICameraManeger.m_camera_prefab_name = camera_prefab_name;
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int set_CAMERA_BEGIN_LAYER(IntPtr L)
	{
		int result;
		try
		{
			// Numeric setters cast luaL_checknumber's double to int, so a value of 8.9 is stored
			// as 8. Passing a non-number raises a Lua error, and the field is left unchanged.
			int cAMERA_BEGIN_LAYER = (int)LuaDLL.luaL_checknumber(L, 2);
			UICameraManeger.CAMERA_BEGIN_LAYER = cAMERA_BEGIN_LAYER;
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int set_CAMERA_END_LAYER(IntPtr L)
	{
		int result;
		try
		{
			int cAMERA_END_LAYER = (int)LuaDLL.luaL_checknumber(L, 2);
			// Same truncating conversion as the other numeric setters; the new value takes effect
			// at once for all code that reads CAMERA_END_LAYER.
			UICameraManeger.CAMERA_END_LAYER = cAMERA_END_LAYER;
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int set_UI_CAMERA_DEPTH(IntPtr L)
	{
		int result;
		try
		{
			int uI_CAMERA_DEPTH = (int)LuaDLL.luaL_checknumber(L, 2);
			// Writes the static UI_CAMERA_DEPTH read by UICameraManeger; the value is truncated to
			// an int before it is stored.
			UICameraManeger.UI_CAMERA_DEPTH = uI_CAMERA_DEPTH;
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int set_CAMERA_BEGIN_DEPTH(IntPtr L)
	{
		int result;
		try
		{
			int cAMERA_BEGIN_DEPTH = (int)LuaDLL.luaL_checknumber(L, 2);
			// Stores the truncated value in the static CAMERA_BEGIN_DEPTH; no range check is
			// applied here.
			UICameraManeger.CAMERA_BEGIN_DEPTH = cAMERA_BEGIN_DEPTH;
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int set_WINDOW_DEPTH(IntPtr L)
	{
		int result;
		try
		{
			int wINDOW_DEPTH = (int)LuaDLL.luaL_checknumber(L, 2);
			// Stores the truncated value in the static WINDOW_DEPTH; no range check is applied
			// here either.
			UICameraManeger.WINDOW_DEPTH = wINDOW_DEPTH;
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int set_UI_TEMP_LAYER(IntPtr L)
	{
		int result;
		try
		{
			int uI_TEMP_LAYER = (int)LuaDLL.luaL_checknumber(L, 2);
			// UI_TEMP_LAYER is replaced with the truncated integer from slot 2, and the setter
			// returns no values to Lua.
			UICameraManeger.UI_TEMP_LAYER = uI_TEMP_LAYER;
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}
}
