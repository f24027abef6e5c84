/*
 * Exposes the InstantianObjList class to Lua scripts through ToLua. Register declares the
 * Lua-visible class and binds each Lua name to one static callback here. Each method callback
 * reads its arguments from the Lua stack, with slot 1 holding the InstantianObjList instance. It
 * converts the remaining slots to C# values, calls the matching instance member, pushes any result
 * back and returns how many values it pushed. Overloaded members are resolved by argument count
 * and, where counts collide, by the types found at fixed stack slots. C# exceptions are caught in
 * every callback and reported to Lua as Lua errors instead of crossing into native code.
 */
using System;
using LuaInterface;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Holds only static callbacks and keeps no state of its own; every call works on the object Lua
/// passes in slot 1, so one registration serves any number of instances.
/// </summary>
public class InstantianObjListWrap
{
	/// <summary>
	/// Must run once against a LuaState before any script can use the names below. The
	/// BeginClass/EndClass pair brackets the registrations, so every RegFunction and RegVar between
	/// them lands on the InstantianObjList class table.
	/// </summary>
	public static void Register(LuaState L)
	{
		// The Lua names given in the registrations below are the only names scripts can use.
		// Renaming a string breaks every script that calls the old name, even though the C# member
		// it points at is unchanged.
		L.BeginClass(typeof(InstantianObjList), typeof(System.Object), null);
		L.RegFunction("CenterLocalPos", new LuaCSFunction(InstantianObjListWrap.CenterLocalPos));
		L.RegFunction("ViewSize", new LuaCSFunction(InstantianObjListWrap.ViewSize));
		L.RegFunction("Init", new LuaCSFunction(InstantianObjListWrap.Init));
		L.RegFunction("GetOtherItemTrans", new LuaCSFunction(InstantianObjListWrap.GetOtherItemTrans));
		L.RegFunction("GetHeaderItemTrans", new LuaCSFunction(InstantianObjListWrap.GetHeaderItemTrans));
		L.RegFunction("RefreshAll", new LuaCSFunction(InstantianObjListWrap.RefreshAll));
		L.RegFunction("GetGraggableCamera", new LuaCSFunction(InstantianObjListWrap.GetGraggableCamera));
		L.RegFunction("ChangeCameraViewPort", new LuaCSFunction(InstantianObjListWrap.ChangeCameraViewPort));
		L.RegFunction("GetParentPos", new LuaCSFunction(InstantianObjListWrap.GetParentPos));
		L.RegFunction("LuaInstantiate", new LuaCSFunction(InstantianObjListWrap.LuaInstantiate));
		L.RegFunction("SetDynamic", new LuaCSFunction(InstantianObjListWrap.SetDynamic));
		L.RegFunction("SetDyItemSize", new LuaCSFunction(InstantianObjListWrap.SetDyItemSize));
		L.RegFunction("SetDragBottomCallback", new LuaCSFunction(InstantianObjListWrap.SetDragBottomCallback));
		L.RegFunction("SetDragReleaseBottom", new LuaCSFunction(InstantianObjListWrap.SetDragReleaseBottom));
		L.RegFunction("SetDragTopCallback", new LuaCSFunction(InstantianObjListWrap.SetDragTopCallback));
		L.RegFunction("SetDragTopBottomCallback", new LuaCSFunction(InstantianObjListWrap.SetDragTopBottomCallback));
		L.RegFunction("SetLayerMaxIdx", new LuaCSFunction(InstantianObjListWrap.SetLayerMaxIdx));
		L.RegFunction("GetTransfromList", new LuaCSFunction(InstantianObjListWrap.GetTransfromList));
		L.RegFunction("OnUpdate", new LuaCSFunction(InstantianObjListWrap.OnUpdate));
		L.RegFunction("PreviewIndex", new LuaCSFunction(InstantianObjListWrap.PreviewIndex));
		L.RegFunction("UpdateCamera", new LuaCSFunction(InstantianObjListWrap.UpdateCamera));
		L.RegFunction("CanLookVertical", new LuaCSFunction(InstantianObjListWrap.CanLookVertical));
		L.RegFunction("LookInVertical", new LuaCSFunction(InstantianObjListWrap.LookInVertical));
		L.RegFunction("LookTransformInViewTop", new LuaCSFunction(InstantianObjListWrap.LookTransformInViewTop));
		L.RegFunction("LookAtVertical", new LuaCSFunction(InstantianObjListWrap.LookAtVertical));
		L.RegFunction("LookAtTopVertical", new LuaCSFunction(InstantianObjListWrap.LookAtTopVertical));
		L.RegFunction("ConstrainToBounds", new LuaCSFunction(InstantianObjListWrap.ConstrainToBounds));
		L.RegFunction("AdjustCameraToBottom", new LuaCSFunction(InstantianObjListWrap.AdjustCameraToBottom));
		// New is the Lua-side constructor. It maps to _CreateInstantianObjList, which accepts no
		// arguments at all.
		L.RegFunction("New", new LuaCSFunction(InstantianObjListWrap._CreateInstantianObjList));
		// __tostring is a metamethod, so Lua's tostring on an instance goes through ToLua's shared
		// helper rather than through a callback defined in this class.
		L.RegFunction("__tostring", new LuaCSFunction(ToLua.op_ToString));
		// Each RegVar pairs a getter and a setter. This lets Lua read and assign the field with
		// plain syntax such as list.m_top_left = go, which routes to set_m_top_left.
		L.RegVar("m_top_left", new LuaCSFunction(InstantianObjListWrap.get_m_top_left), new LuaCSFunction(InstantianObjListWrap.set_m_top_left));
		L.RegVar("m_button_right", new LuaCSFunction(InstantianObjListWrap.get_m_button_right), new LuaCSFunction(InstantianObjListWrap.set_m_button_right));
		L.RegVar("cur_dragable_camera", new LuaCSFunction(InstantianObjListWrap.get_cur_dragable_camera), new LuaCSFunction(InstantianObjListWrap.set_cur_dragable_camera));
		L.RegVar("cur_dragable_camera_sp", new LuaCSFunction(InstantianObjListWrap.get_cur_dragable_camera_sp), new LuaCSFunction(InstantianObjListWrap.set_cur_dragable_camera_sp));
		L.RegVar("cur_parent", new LuaCSFunction(InstantianObjListWrap.get_cur_parent), new LuaCSFunction(InstantianObjListWrap.set_cur_parent));
		L.RegVar("m_cur_root", new LuaCSFunction(InstantianObjListWrap.get_m_cur_root), new LuaCSFunction(InstantianObjListWrap.set_m_cur_root));
		// SetItemValue is a delegate-typed field, so Lua can read the current callback or assign a
		// new one. The setter requires a value convertible to InstantianObjList.OnInitializeItem.
		L.RegVar("SetItemValue", new LuaCSFunction(InstantianObjListWrap.get_SetItemValue), new LuaCSFunction(InstantianObjListWrap.set_SetItemValue));
		// OnInitializeItem is registered as a function so Lua can build an
		// InstantianObjList.OnInitializeItem delegate from a Lua function. The result can then be
		// passed to SetDynamic or assigned to SetItemValue.
		L.RegFunction("OnInitializeItem", new LuaCSFunction(InstantianObjListWrap.InstantianObjList_OnInitializeItem));
		// Closes the block opened by BeginClass. Registrations placed after this call would not
		// belong to the InstantianObjList table.
		L.EndClass();
	}

	/// <summary>
	/// The MonoPInvokeCallback attribute lets the runtime hand this static method to the Lua
	/// library as a native LuaCSFunction pointer. Each callback in this class carries it for the
	/// same reason.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int _CreateInstantianObjList(IntPtr L)
	{
		// The returned int is the number of results left on the Lua stack. It is 1 after a
		// successful push, otherwise whatever luaL_throw or toluaL_exception returns.
		int result;
		try
		{
			// lua_gettop gives the number of values Lua passed. A plain InstantianObjList.New()
			// arrives with an empty stack, so only a count of zero builds an object.
			int num = LuaDLL.lua_gettop(L);
			if (num == 0)
			{
				InstantianObjList o = new InstantianObjList();
				// Wraps the new instance as Lua userdata; from here Lua code holds the reference
				// and passes it back as slot 1 to every method below.
				ToLua.PushObject(L, o);
				result = 1;
			}
			else
			{
				// Extra arguments are rejected with a Lua error rather than ignored, so New(x)
				// fails instead of silently dropping x.
				result = LuaDLL.luaL_throw(L, "invalid arguments to ctor method: InstantianObjList.New");
			}
		}
		catch (Exception e)
		{
			// A C# exception thrown by the constructor becomes a Lua error in the calling script
			// instead of unwinding through native code.
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int CenterLocalPos(IntPtr L)
	{
		int result;
		try
		{
			// CheckArgsCount raises a Lua error unless exactly one value, the instance, is on the
			// stack. A call with any extra argument fails here.
			ToLua.CheckArgsCount(L, 1);
			// Slot 1 must hold an InstantianObjList. The colon syntax obj:CenterLocalPos() is what
			// places the instance there, and any other type raises a Lua error.
			InstantianObjList instantianObjList = (InstantianObjList)ToLua.CheckObject<InstantianObjList>(L, 1);
			Vector3 o = instantianObjList.CenterLocalPos();
			// The Vector3 is pushed as one Lua value, which is why the callback returns 1.
			ToLua.Push(L, o);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int ViewSize(IntPtr L)
	{
		int result;
		try
		{
			ToLua.CheckArgsCount(L, 1);
			InstantianObjList instantianObjList = (InstantianObjList)ToLua.CheckObject<InstantianObjList>(L, 1);
			// Same shape as CenterLocalPos: the instance is the only argument, and one Vector3
			// comes back.
			Vector3 o = instantianObjList.ViewSize();
			ToLua.Push(L, o);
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
			// Init has ten Lua-callable forms. The branches pick one from the total count, with
			// self included, and, where two forms share a count, from the types starting at slot
			// 4. The tests run top to bottom, so with four values a GameObject in slot 4 is tried
			// before the item-list form.
			int num = LuaDLL.lua_gettop(L);
			if (num == 3)
			{
				// Three values means the instance plus two Transforms. The template slot is filled
				// with null, the width and height with 0, the arrange index with 1, the direction
				// with Vertical and the final flag with false.
				InstantianObjList instantianObjList = (InstantianObjList)ToLua.CheckObject<InstantianObjList>(L, 1);
				Transform transform = (Transform)ToLua.CheckObject<Transform>(L, 2);
				Transform transform2 = (Transform)ToLua.CheckObject<Transform>(L, 3);
				instantianObjList.Init(transform, transform2, null, 0f, 0f, 1, InstantianObjList.ScrollDirection.Vertical, false);
				result = 0;
			}
			else if (num == 4 && TypeChecker.CheckTypes<GameObject>(L, 4))
			{
				InstantianObjList instantianObjList2 = (InstantianObjList)ToLua.CheckObject<InstantianObjList>(L, 1);
				Transform transform3 = (Transform)ToLua.CheckObject<Transform>(L, 2);
				Transform transform4 = (Transform)ToLua.CheckObject<Transform>(L, 3);
				// ToObject without a further check is enough here, because CheckTypes has already
				// confirmed a GameObject at slot 4.
				GameObject gameObject = (GameObject)ToLua.ToObject(L, 4);
				instantianObjList2.Init(transform3, transform4, gameObject, 0f, 0f, 1, InstantianObjList.ScrollDirection.Vertical, false);
				result = 0;
			}
			else if (num == 4 && TypeChecker.CheckTypes<List<InstantianObjList.Item>>(L, 4))
			{
				InstantianObjList instantianObjList3 = (InstantianObjList)ToLua.CheckObject<InstantianObjList>(L, 1);
				Transform transform5 = (Transform)ToLua.CheckObject<Transform>(L, 2);
				Transform transform6 = (Transform)ToLua.CheckObject<Transform>(L, 3);
				// The item-list branches call the other Init overload, which takes a list,
				// direction, flag and index. Its defaults are Vertical, true and 1, so the flag
				// defaults to true here but to false in the GameObject forms.
				List<InstantianObjList.Item> itemIds = (List<InstantianObjList.Item>)ToLua.ToObject(L, 4);
				instantianObjList3.Init(transform5, transform6, itemIds, InstantianObjList.ScrollDirection.Vertical, true, 1);
				result = 0;
			}
			else if (num == 5 && TypeChecker.CheckTypes<List<InstantianObjList.Item>, InstantianObjList.ScrollDirection>(L, 4))
			{
				InstantianObjList instantianObjList4 = (InstantianObjList)ToLua.CheckObject<InstantianObjList>(L, 1);
				Transform transform7 = (Transform)ToLua.CheckObject<Transform>(L, 2);
				Transform transform8 = (Transform)ToLua.CheckObject<Transform>(L, 3);
				List<InstantianObjList.Item> itemIds2 = (List<InstantianObjList.Item>)ToLua.ToObject(L, 4);
				// The ScrollDirection comes back boxed from ToObject and is unboxed by the cast.
				// CheckTypes has already required that type in slot 5.
				InstantianObjList.ScrollDirection scrollDirection = (InstantianObjList.ScrollDirection)ToLua.ToObject(L, 5);
				instantianObjList4.Init(transform7, transform8, itemIds2, scrollDirection, true, 1);
				result = 0;
			}
			else if (num == 5 && TypeChecker.CheckTypes<GameObject, float>(L, 4))
			{
				InstantianObjList instantianObjList5 = (InstantianObjList)ToLua.CheckObject<InstantianObjList>(L, 1);
				Transform transform9 = (Transform)ToLua.CheckObject<Transform>(L, 2);
				Transform transform10 = (Transform)ToLua.CheckObject<Transform>(L, 3);
				GameObject gameObject2 = (GameObject)ToLua.ToObject(L, 4);
				// Example: obj:Init(a, b, prefab, 120) puts 5 values on the stack. It fails the
				// list-and-direction test, passes CheckTypes<GameObject, float> at slot 4, and
				// calls Init(a, b, prefab, 120, 0, 1, Vertical, false).
				float width = (float)LuaDLL.lua_tonumber(L, 5);
				instantianObjList5.Init(transform9, transform10, gameObject2, width, 0f, 1, InstantianObjList.ScrollDirection.Vertical, false);
				result = 0;
			}
			else if (num == 6 && TypeChecker.CheckTypes<GameObject, float, float>(L, 4))
			{
				InstantianObjList instantianObjList6 = (InstantianObjList)ToLua.CheckObject<InstantianObjList>(L, 1);
				Transform transform11 = (Transform)ToLua.CheckObject<Transform>(L, 2);
				Transform transform12 = (Transform)ToLua.CheckObject<Transform>(L, 3);
				GameObject gameObject3 = (GameObject)ToLua.ToObject(L, 4);
				float width2 = (float)LuaDLL.lua_tonumber(L, 5);
				// Six values with two numbers after the GameObject supply both width and height.
				// The same count with a list, direction and boolean is handled by the next branch.
				float height = (float)LuaDLL.lua_tonumber(L, 6);
				instantianObjList6.Init(transform11, transform12, gameObject3, width2, height, 1, InstantianObjList.ScrollDirection.Vertical, false);
				result = 0;
			}
			else if (num == 6 && TypeChecker.CheckTypes<List<InstantianObjList.Item>, InstantianObjList.ScrollDirection, bool>(L, 4))
			{
				InstantianObjList instantianObjList7 = (InstantianObjList)ToLua.CheckObject<InstantianObjList>(L, 1);
				Transform transform13 = (Transform)ToLua.CheckObject<Transform>(L, 2);
				Transform transform14 = (Transform)ToLua.CheckObject<Transform>(L, 3);
				List<InstantianObjList.Item> itemIds3 = (List<InstantianObjList.Item>)ToLua.ToObject(L, 4);
				InstantianObjList.ScrollDirection scrollDirection2 = (InstantianObjList.ScrollDirection)ToLua.ToObject(L, 5);
				bool isProperty = LuaDLL.lua_toboolean(L, 6);
				instantianObjList7.Init(transform13, transform14, itemIds3, scrollDirection2, isProperty, 1);
				result = 0;
			}
			else if (num == 7 && TypeChecker.CheckTypes<List<InstantianObjList.Item>, InstantianObjList.ScrollDirection, bool, int>(L, 4))
			{
				InstantianObjList instantianObjList8 = (InstantianObjList)ToLua.CheckObject<InstantianObjList>(L, 1);
				Transform transform15 = (Transform)ToLua.CheckObject<Transform>(L, 2);
				Transform transform16 = (Transform)ToLua.CheckObject<Transform>(L, 3);
				List<InstantianObjList.Item> itemIds4 = (List<InstantianObjList.Item>)ToLua.ToObject(L, 4);
				InstantianObjList.ScrollDirection scrollDirection3 = (InstantianObjList.ScrollDirection)ToLua.ToObject(L, 5);
				bool isProperty2 = LuaDLL.lua_toboolean(L, 6);
				// The arrange index is read as a Lua number and cast to int, which drops any
				// fraction. For example, 2.9 becomes 2.
				int arrangeidx = (int)LuaDLL.lua_tonumber(L, 7);
				instantianObjList8.Init(transform15, transform16, itemIds4, scrollDirection3, isProperty2, arrangeidx);
				result = 0;
			}
			else if (num == 7 && TypeChecker.CheckTypes<GameObject, float, float, int>(L, 4))
			{
				InstantianObjList instantianObjList9 = (InstantianObjList)ToLua.CheckObject<InstantianObjList>(L, 1);
				Transform transform17 = (Transform)ToLua.CheckObject<Transform>(L, 2);
				Transform transform18 = (Transform)ToLua.CheckObject<Transform>(L, 3);
				GameObject gameObject4 = (GameObject)ToLua.ToObject(L, 4);
				float width3 = (float)LuaDLL.lua_tonumber(L, 5);
				float height2 = (float)LuaDLL.lua_tonumber(L, 6);
				int arrangeidx2 = (int)LuaDLL.lua_tonumber(L, 7);
				// The GameObject form with an explicit arrange index. Direction still defaults to
				// Vertical and the flag to false.
				instantianObjList9.Init(transform17, transform18, gameObject4, width3, height2, arrangeidx2, InstantianObjList.ScrollDirection.Vertical, false);
				result = 0;
			}
			else if (num == 8)
			{
				// The eight- and nine-value forms are not type-tested up front. Each slot is
				// checked as it is read, so a wrong type raises a Lua error about that slot
				// instead of falling through to the invalid-arguments message.
				InstantianObjList instantianObjList10 = (InstantianObjList)ToLua.CheckObject<InstantianObjList>(L, 1);
				Transform transform19 = (Transform)ToLua.CheckObject<Transform>(L, 2);
				Transform transform20 = (Transform)ToLua.CheckObject<Transform>(L, 3);
				GameObject gameObject5 = (GameObject)ToLua.CheckObject(L, 4, typeof(GameObject));
				float width4 = (float)LuaDLL.luaL_checknumber(L, 5);
				float height3 = (float)LuaDLL.luaL_checknumber(L, 6);
				int arrangeidx3 = (int)LuaDLL.luaL_checknumber(L, 7);
				// Slot 8 must hold a ScrollDirection. CheckObject with the runtime type enforces
				// this before the cast unboxes it.
				InstantianObjList.ScrollDirection scrollDirection4 = (InstantianObjList.ScrollDirection)ToLua.CheckObject(L, 8, typeof(InstantianObjList.ScrollDirection));
				instantianObjList10.Init(transform19, transform20, gameObject5, width4, height3, arrangeidx3, scrollDirection4, false);
				result = 0;
			}
			else
			{
				// Any count outside 3 to 9 ends here. So does a count of 4 to 7 whose slot types
				// match none of that count's forms.
				if (num != 9)
				{
					// Returns directly rather than through result, so Lua receives luaL_throw's
					// return value.
					return LuaDLL.luaL_throw(L, "invalid arguments to method: InstantianObjList.Init");
				}
				InstantianObjList instantianObjList11 = (InstantianObjList)ToLua.CheckObject<InstantianObjList>(L, 1);
				Transform transform21 = (Transform)ToLua.CheckObject<Transform>(L, 2);
				Transform transform22 = (Transform)ToLua.CheckObject<Transform>(L, 3);
				GameObject gameObject6 = (GameObject)ToLua.CheckObject(L, 4, typeof(GameObject));
				float width5 = (float)LuaDLL.luaL_checknumber(L, 5);
				float height4 = (float)LuaDLL.luaL_checknumber(L, 6);
				int arrangeidx4 = (int)LuaDLL.luaL_checknumber(L, 7);
				InstantianObjList.ScrollDirection scrollDirection5 = (InstantianObjList.ScrollDirection)ToLua.CheckObject(L, 8, typeof(InstantianObjList.ScrollDirection));
				// luaL_checkboolean requires a boolean in slot 9. This is the only GameObject form
				// that lets Lua set the final flag instead of taking false.
				bool isProperty3 = LuaDLL.luaL_checkboolean(L, 9);
				instantianObjList11.Init(transform21, transform22, gameObject6, width5, height4, arrangeidx4, scrollDirection5, isProperty3);
				result = 0;
			}
		}
		catch (Exception e)
		{
			// Catches exceptions thrown inside any Init overload, not only argument mistakes, and
			// reports them to the calling script.
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int GetOtherItemTrans(IntPtr L)
	{
		int result;
		try
		{
			ToLua.CheckArgsCount(L, 1);
			InstantianObjList instantianObjList = (InstantianObjList)ToLua.CheckObject<InstantianObjList>(L, 1);
			Transform otherItemTrans = instantianObjList.GetOtherItemTrans();
			// The cast to UnityEngine.Object picks the Push overload for Unity objects rather than
			// the general object push.
			ToLua.Push(L, (UnityEngine.Object)otherItemTrans);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int GetHeaderItemTrans(IntPtr L)
	{
		int result;
		try
		{
			ToLua.CheckArgsCount(L, 1);
			InstantianObjList instantianObjList = (InstantianObjList)ToLua.CheckObject<InstantianObjList>(L, 1);
			Transform headerItemTrans = instantianObjList.GetHeaderItemTrans();
			// Pushed the same way as GetOtherItemTrans, as a single Unity-object result.
			ToLua.Push(L, (UnityEngine.Object)headerItemTrans);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int RefreshAll(IntPtr L)
	{
		int result;
		try
		{
			ToLua.CheckArgsCount(L, 1);
			InstantianObjList instantianObjList = (InstantianObjList)ToLua.CheckObject<InstantianObjList>(L, 1);
			// Nothing is pushed, so the callback returns 0 and the Lua call yields no values.
			instantianObjList.RefreshAll();
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int GetGraggableCamera(IntPtr L)
	{
		int result;
		try
		{
			ToLua.CheckArgsCount(L, 1);
			InstantianObjList instantianObjList = (InstantianObjList)ToLua.CheckObject<InstantianObjList>(L, 1);
			Camera graggableCamera = instantianObjList.GetGraggableCamera();
			// PushSealed pushes the Camera using the metatable of the declared type Camera.
			ToLua.PushSealed<Camera>(L, graggableCamera);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int ChangeCameraViewPort(IntPtr L)
	{
		int result;
		try
		{
			// Exactly three values are required, in this order: the instance, the target
			// Transform, then the camera Transform.
			ToLua.CheckArgsCount(L, 3);
			InstantianObjList instantianObjList = (InstantianObjList)ToLua.CheckObject<InstantianObjList>(L, 1);
			Transform target = (Transform)ToLua.CheckObject<Transform>(L, 2);
			Transform cameraTrans = (Transform)ToLua.CheckObject<Transform>(L, 3);
			instantianObjList.ChangeCameraViewPort(target, cameraTrans);
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int GetParentPos(IntPtr L)
	{
		int result;
		try
		{
			ToLua.CheckArgsCount(L, 1);
			InstantianObjList instantianObjList = (InstantianObjList)ToLua.CheckObject<InstantianObjList>(L, 1);
			// Vector3 is a struct, so Lua receives a value. Changing it in Lua does not move
			// anything in the scene.
			Vector3 o = instantianObjList.GetParentPos();
			ToLua.Push(L, o);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int LuaInstantiate(IntPtr L)
	{
		int result;
		try
		{
			// The forms differ only in how many trailing booleans are given. Missing ones default
			// to true for the first and false for the second, so obj:LuaInstantiate(5) calls
			// LuaInstantiate(5, true, false).
			int num = LuaDLL.lua_gettop(L);
			if (num == 2)
			{
				InstantianObjList instantianObjList = (InstantianObjList)ToLua.CheckObject<InstantianObjList>(L, 1);
				// The count is truncated to int, so 3.5 requests 3.
				int count = (int)LuaDLL.luaL_checknumber(L, 2);
				List<Transform> list = instantianObjList.LuaInstantiate(count, true, false);
				// The List<Transform> is pushed as a C# object rather than copied into a Lua
				// table. Lua reaches its elements through the list's own members.
				ToLua.PushSealed<List<Transform>>(L, list);
				result = 1;
			}
			else if (num == 3)
			{
				InstantianObjList instantianObjList2 = (InstantianObjList)ToLua.CheckObject<InstantianObjList>(L, 1);
				int count2 = (int)LuaDLL.luaL_checknumber(L, 2);
				bool isProperty = LuaDLL.luaL_checkboolean(L, 3);
				List<Transform> list2 = instantianObjList2.LuaInstantiate(count2, isProperty, false);
				ToLua.PushSealed<List<Transform>>(L, list2);
				result = 1;
			}
			else
			{
				if (num != 4)
				{
					return LuaDLL.luaL_throw(L, "invalid arguments to method: InstantianObjList.LuaInstantiate");
				}
				InstantianObjList instantianObjList3 = (InstantianObjList)ToLua.CheckObject<InstantianObjList>(L, 1);
				int count3 = (int)LuaDLL.luaL_checknumber(L, 2);
				bool isProperty2 = LuaDLL.luaL_checkboolean(L, 3);
				// Both booleans are checked strictly, so a nil or number in slot 3 or 4 raises a
				// Lua error before LuaInstantiate runs.
				bool isProperty3 = LuaDLL.luaL_checkboolean(L, 4);
				List<Transform> list3 = instantianObjList3.LuaInstantiate(count3, isProperty2, isProperty3);
				ToLua.PushSealed<List<Transform>>(L, list3);
				result = 1;
			}
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int SetDynamic(IntPtr L)
	{
		int result;
		try
		{
			ToLua.CheckArgsCount(L, 2);
			InstantianObjList instantianObjList = (InstantianObjList)ToLua.CheckObject<InstantianObjList>(L, 1);
			// Slot 2 must convert to an OnInitializeItem delegate, and CheckDelegate raises a Lua
			// error otherwise. The converted delegate is handed to the instance.
			InstantianObjList.OnInitializeItem item = (InstantianObjList.OnInitializeItem)((object)ToLua.CheckDelegate<InstantianObjList.OnInitializeItem>(L, 2));
			instantianObjList.SetDynamic(item);
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int SetDyItemSize(IntPtr L)
	{
		int result;
		try
		{
			ToLua.CheckArgsCount(L, 1);
			// Takes only the instance and returns nothing to Lua.
			InstantianObjList instantianObjList = (InstantianObjList)ToLua.CheckObject<InstantianObjList>(L, 1);
			instantianObjList.SetDyItemSize();
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int SetDragBottomCallback(IntPtr L)
	{
		int result;
		try
		{
			// With two values the threshold vLength defaults to 50. A third value overrides it
			// after truncation to int, so 80.6 becomes 80.
			int num = LuaDLL.lua_gettop(L);
			if (num == 2)
			{
				InstantianObjList instantianObjList = (InstantianObjList)ToLua.CheckObject<InstantianObjList>(L, 1);
				// Callback is a delegate type. CheckDelegate converts the value in slot 2 so the
				// instance can invoke it later.
				Callback callback = (Callback)((object)ToLua.CheckDelegate<Callback>(L, 2));
				instantianObjList.SetDragBottomCallback(callback, 50);
				result = 0;
			}
			else if (num == 3)
			{
				InstantianObjList instantianObjList2 = (InstantianObjList)ToLua.CheckObject<InstantianObjList>(L, 1);
				Callback callback2 = (Callback)((object)ToLua.CheckDelegate<Callback>(L, 2));
				int vLength = (int)LuaDLL.luaL_checknumber(L, 3);
				instantianObjList2.SetDragBottomCallback(callback2, vLength);
				result = 0;
			}
			else
			{
				result = LuaDLL.luaL_throw(L, "invalid arguments to method: InstantianObjList.SetDragBottomCallback");
			}
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int SetDragReleaseBottom(IntPtr L)
	{
		int result;
		try
		{
			// Four forms by count. Three values pass 50 and two nulls, four supply vLength, five
			// add a second drag callback and six add a second bottom callback. Example:
			// obj:SetDragReleaseBottom(f, g) has 3 values and calls SetDragReleaseBottom(f, g, 50,
			// null, null).
			int num = LuaDLL.lua_gettop(L);
			if (num == 3)
			{
				InstantianObjList instantianObjList = (InstantianObjList)ToLua.CheckObject<InstantianObjList>(L, 1);
				Callback callback_drag = (Callback)((object)ToLua.CheckDelegate<Callback>(L, 2));
				Callback callback_bottom = (Callback)((object)ToLua.CheckDelegate<Callback>(L, 3));
				instantianObjList.SetDragReleaseBottom(callback_drag, callback_bottom, 50, null, null);
				result = 0;
			}
			else if (num == 4)
			{
				InstantianObjList instantianObjList2 = (InstantianObjList)ToLua.CheckObject<InstantianObjList>(L, 1);
				Callback callback_drag2 = (Callback)((object)ToLua.CheckDelegate<Callback>(L, 2));
				Callback callback_bottom2 = (Callback)((object)ToLua.CheckDelegate<Callback>(L, 3));
				int vLength = (int)LuaDLL.luaL_checknumber(L, 4);
				instantianObjList2.SetDragReleaseBottom(callback_drag2, callback_bottom2, vLength, null, null);
				result = 0;
			}
			else if (num == 5)
			{
				InstantianObjList instantianObjList3 = (InstantianObjList)ToLua.CheckObject<InstantianObjList>(L, 1);
				Callback callback_drag3 = (Callback)((object)ToLua.CheckDelegate<Callback>(L, 2));
				Callback callback_bottom3 = (Callback)((object)ToLua.CheckDelegate<Callback>(L, 3));
				int vLength2 = (int)LuaDLL.luaL_checknumber(L, 4);
				// Slot 5 is the second drag callback. The second bottom callback stays null unless
				// a sixth value is given.
				Callback callback_drag_2 = (Callback)((object)ToLua.CheckDelegate<Callback>(L, 5));
				instantianObjList3.SetDragReleaseBottom(callback_drag3, callback_bottom3, vLength2, callback_drag_2, null);
				result = 0;
			}
			else
			{
				if (num != 6)
				{
					return LuaDLL.luaL_throw(L, "invalid arguments to method: InstantianObjList.SetDragReleaseBottom");
				}
				InstantianObjList instantianObjList4 = (InstantianObjList)ToLua.CheckObject<InstantianObjList>(L, 1);
				Callback callback_drag4 = (Callback)((object)ToLua.CheckDelegate<Callback>(L, 2));
				Callback callback_bottom4 = (Callback)((object)ToLua.CheckDelegate<Callback>(L, 3));
				int vLength3 = (int)LuaDLL.luaL_checknumber(L, 4);
				Callback callback_drag_3 = (Callback)((object)ToLua.CheckDelegate<Callback>(L, 5));
				// Every slot from 2 to 6 is checked, so a nil in any callback slot raises a Lua
				// error before the call.
				Callback callback_bottom_2 = (Callback)((object)ToLua.CheckDelegate<Callback>(L, 6));
				instantianObjList4.SetDragReleaseBottom(callback_drag4, callback_bottom4, vLength3, callback_drag_3, callback_bottom_2);
				result = 0;
			}
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int SetDragTopCallback(IntPtr L)
	{
		int result;
		try
		{
			// Mirrors SetDragBottomCallback: vLength is 50 with two values and comes from slot 3
			// with three.
			int num = LuaDLL.lua_gettop(L);
			if (num == 2)
			{
				InstantianObjList instantianObjList = (InstantianObjList)ToLua.CheckObject<InstantianObjList>(L, 1);
				Callback callback_drag = (Callback)((object)ToLua.CheckDelegate<Callback>(L, 2));
				instantianObjList.SetDragTopCallback(callback_drag, 50);
				result = 0;
			}
			else if (num == 3)
			{
				InstantianObjList instantianObjList2 = (InstantianObjList)ToLua.CheckObject<InstantianObjList>(L, 1);
				Callback callback_drag2 = (Callback)((object)ToLua.CheckDelegate<Callback>(L, 2));
				int vLength = (int)LuaDLL.luaL_checknumber(L, 3);
				instantianObjList2.SetDragTopCallback(callback_drag2, vLength);
				result = 0;
			}
			else
			{
				result = LuaDLL.luaL_throw(L, "invalid arguments to method: InstantianObjList.SetDragTopCallback");
			}
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int SetDragTopBottomCallback(IntPtr L)
	{
		int result;
		try
		{
			// The top callback is taken from slot 2 and the bottom one from slot 3. Both share the
			// Callback type, so swapping them in Lua raises no error.
			int num = LuaDLL.lua_gettop(L);
			if (num == 3)
			{
				InstantianObjList instantianObjList = (InstantianObjList)ToLua.CheckObject<InstantianObjList>(L, 1);
				Callback callback_drag_top = (Callback)((object)ToLua.CheckDelegate<Callback>(L, 2));
				Callback callback_drag_bottom = (Callback)((object)ToLua.CheckDelegate<Callback>(L, 3));
				instantianObjList.SetDragTopBottomCallback(callback_drag_top, callback_drag_bottom, 50);
				result = 0;
			}
			else
			{
				if (num != 4)
				{
					// Only three or four values are accepted; any other count raises this Lua
					// error.
					return LuaDLL.luaL_throw(L, "invalid arguments to method: InstantianObjList.SetDragTopBottomCallback");
				}
				InstantianObjList instantianObjList2 = (InstantianObjList)ToLua.CheckObject<InstantianObjList>(L, 1);
				Callback callback_drag_top2 = (Callback)((object)ToLua.CheckDelegate<Callback>(L, 2));
				Callback callback_drag_bottom2 = (Callback)((object)ToLua.CheckDelegate<Callback>(L, 3));
				int vLength = (int)LuaDLL.luaL_checknumber(L, 4);
				instantianObjList2.SetDragTopBottomCallback(callback_drag_top2, callback_drag_bottom2, vLength);
				result = 0;
			}
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int SetLayerMaxIdx(IntPtr L)
	{
		int result;
		try
		{
			// Omitted flags default to isProperty true and qnew false. For example,
			// obj:SetLayerMaxIdx(4) calls SetLayerMaxIdx(4, true, false).
			int num = LuaDLL.lua_gettop(L);
			if (num == 2)
			{
				InstantianObjList instantianObjList = (InstantianObjList)ToLua.CheckObject<InstantianObjList>(L, 1);
				int arrangeidx = (int)LuaDLL.luaL_checknumber(L, 2);
				instantianObjList.SetLayerMaxIdx(arrangeidx, true, false);
				result = 0;
			}
			else if (num == 3)
			{
				InstantianObjList instantianObjList2 = (InstantianObjList)ToLua.CheckObject<InstantianObjList>(L, 1);
				int arrangeidx2 = (int)LuaDLL.luaL_checknumber(L, 2);
				bool isProperty = LuaDLL.luaL_checkboolean(L, 3);
				instantianObjList2.SetLayerMaxIdx(arrangeidx2, isProperty, false);
				result = 0;
			}
			else if (num == 4)
			{
				InstantianObjList instantianObjList3 = (InstantianObjList)ToLua.CheckObject<InstantianObjList>(L, 1);
				int arrangeidx3 = (int)LuaDLL.luaL_checknumber(L, 2);
				bool isProperty2 = LuaDLL.luaL_checkboolean(L, 3);
				// The third flag, qnew, is only reachable through the four-value form.
				bool qnew = LuaDLL.luaL_checkboolean(L, 4);
				instantianObjList3.SetLayerMaxIdx(arrangeidx3, isProperty2, qnew);
				result = 0;
			}
			else
			{
				result = LuaDLL.luaL_throw(L, "invalid arguments to method: InstantianObjList.SetLayerMaxIdx");
			}
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int GetTransfromList(IntPtr L)
	{
		int result;
		try
		{
			ToLua.CheckArgsCount(L, 1);
			InstantianObjList instantianObjList = (InstantianObjList)ToLua.CheckObject<InstantianObjList>(L, 1);
			List<Transform> transfromList = instantianObjList.GetTransfromList();
			// Pushed as C# list userdata, like the result of LuaInstantiate.
			ToLua.PushSealed<List<Transform>>(L, transfromList);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int OnUpdate(IntPtr L)
	{
		int result;
		try
		{
			ToLua.CheckArgsCount(L, 1);
			InstantianObjList instantianObjList = (InstantianObjList)ToLua.CheckObject<InstantianObjList>(L, 1);
			// Takes only the instance and pushes nothing back. Nothing in this class calls it, so
			// Lua must invoke it itself.
			instantianObjList.OnUpdate();
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int PreviewIndex(IntPtr L)
	{
		int result;
		try
		{
			ToLua.CheckArgsCount(L, 2);
			InstantianObjList instantianObjList = (InstantianObjList)ToLua.CheckObject<InstantianObjList>(L, 1);
			// The index is truncated to int before PreviewIndex receives it.
			int index = (int)LuaDLL.luaL_checknumber(L, 2);
			instantianObjList.PreviewIndex(index);
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int UpdateCamera(IntPtr L)
	{
		int result;
		try
		{
			ToLua.CheckArgsCount(L, 3);
			InstantianObjList instantianObjList = (InstantianObjList)ToLua.CheckObject<InstantianObjList>(L, 1);
			// Both flags are required booleans and there is no shorter form, so CheckArgsCount
			// rejects calls that omit either one.
			bool bInstantiate = LuaDLL.luaL_checkboolean(L, 2);
			bool updateRoot = LuaDLL.luaL_checkboolean(L, 3);
			instantianObjList.UpdateCamera(bInstantiate, updateRoot);
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int CanLookVertical(IntPtr L)
	{
		int result;
		try
		{
			int num = LuaDLL.lua_gettop(L);
			// The optional fadjust defaults to 0. The bool result is pushed as a Lua boolean,
			// giving one return value in both forms.
			if (num == 2)
			{
				InstantianObjList instantianObjList = (InstantianObjList)ToLua.CheckObject<InstantianObjList>(L, 1);
				Transform trans = (Transform)ToLua.CheckObject<Transform>(L, 2);
				bool b = instantianObjList.CanLookVertical(trans, 0f);
				LuaDLL.lua_pushboolean(L, b);
				result = 1;
			}
			else if (num == 3)
			{
				InstantianObjList instantianObjList2 = (InstantianObjList)ToLua.CheckObject<InstantianObjList>(L, 1);
				Transform trans2 = (Transform)ToLua.CheckObject<Transform>(L, 2);
				float fadjust = (float)LuaDLL.luaL_checknumber(L, 3);
				bool b2 = instantianObjList2.CanLookVertical(trans2, fadjust);
				LuaDLL.lua_pushboolean(L, b2);
				result = 1;
			}
			else
			{
				result = LuaDLL.luaL_throw(L, "invalid arguments to method: InstantianObjList.CanLookVertical");
			}
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int LookInVertical(IntPtr L)
	{
		int result;
		try
		{
			ToLua.CheckArgsCount(L, 2);
			InstantianObjList instantianObjList = (InstantianObjList)ToLua.CheckObject<InstantianObjList>(L, 1);
			// Exactly two values are required, with a Transform in slot 2.
			Transform tVal = (Transform)ToLua.CheckObject<Transform>(L, 2);
			instantianObjList.LookInVertical(tVal);
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int LookTransformInViewTop(IntPtr L)
	{
		int result;
		try
		{
			ToLua.CheckArgsCount(L, 2);
			InstantianObjList instantianObjList = (InstantianObjList)ToLua.CheckObject<InstantianObjList>(L, 1);
			// The index is truncated to int, so 1.7 becomes 1.
			int idx = (int)LuaDLL.luaL_checknumber(L, 2);
			instantianObjList.LookTransformInViewTop(idx);
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int LookAtVertical(IntPtr L)
	{
		int result;
		try
		{
			// Both forms take two values, so the type in slot 2 decides. A Transform calls the
			// void overload and returns nothing; a number calls the index overload, whose
			// IEnumerator is pushed back as the single result.
			int num = LuaDLL.lua_gettop(L);
			if (num == 2 && TypeChecker.CheckTypes<Transform>(L, 2))
			{
				InstantianObjList instantianObjList = (InstantianObjList)ToLua.CheckObject<InstantianObjList>(L, 1);
				Transform tag = (Transform)ToLua.ToObject(L, 2);
				instantianObjList.LookAtVertical(tag);
				result = 0;
			}
			else if (num == 2 && TypeChecker.CheckTypes<int>(L, 2))
			{
				InstantianObjList instantianObjList2 = (InstantianObjList)ToLua.CheckObject<InstantianObjList>(L, 1);
				int index = (int)LuaDLL.lua_tonumber(L, 2);
				IEnumerator o = instantianObjList2.LookAtVertical(index);
				// The IEnumerator is handed to Lua unchanged. Nothing here advances it, so its
				// body does not run unless the caller drives it.
				ToLua.Push(L, o);
				result = 1;
			}
			else
			{
				result = LuaDLL.luaL_throw(L, "invalid arguments to method: InstantianObjList.LookAtVertical");
			}
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int LookAtTopVertical(IntPtr L)
	{
		int result;
		try
		{
			ToLua.CheckArgsCount(L, 2);
			InstantianObjList instantianObjList = (InstantianObjList)ToLua.CheckObject<InstantianObjList>(L, 1);
			// Unlike LookAtVertical, only a Transform form exists, so a number in slot 2 fails
			// this check.
			Transform tag = (Transform)ToLua.CheckObject<Transform>(L, 2);
			instantianObjList.LookAtTopVertical(tag);
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int ConstrainToBounds(IntPtr L)
	{
		int result;
		try
		{
			ToLua.CheckArgsCount(L, 1);
			InstantianObjList instantianObjList = (InstantianObjList)ToLua.CheckObject<InstantianObjList>(L, 1);
			// Takes only the instance and returns nothing to Lua.
			instantianObjList.ConstrainToBounds();
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int AdjustCameraToBottom(IntPtr L)
	{
		int result;
		try
		{
			// An omitted fAdjust and spring scale both default to 0. For example,
			// obj:AdjustCameraToBottom(10) calls AdjustCameraToBottom(10, 0).
			int num = LuaDLL.lua_gettop(L);
			if (num == 1)
			{
				InstantianObjList instantianObjList = (InstantianObjList)ToLua.CheckObject<InstantianObjList>(L, 1);
				instantianObjList.AdjustCameraToBottom(0f, 0f);
				result = 0;
			}
			else if (num == 2)
			{
				InstantianObjList instantianObjList2 = (InstantianObjList)ToLua.CheckObject<InstantianObjList>(L, 1);
				float fAdjust = (float)LuaDLL.luaL_checknumber(L, 2);
				instantianObjList2.AdjustCameraToBottom(fAdjust, 0f);
				result = 0;
			}
			else if (num == 3)
			{
				InstantianObjList instantianObjList3 = (InstantianObjList)ToLua.CheckObject<InstantianObjList>(L, 1);
				float fAdjust2 = (float)LuaDLL.luaL_checknumber(L, 2);
				float p_nSpringScale = (float)LuaDLL.luaL_checknumber(L, 3);
				instantianObjList3.AdjustCameraToBottom(fAdjust2, p_nSpringScale);
				result = 0;
			}
			else
			{
				result = LuaDLL.luaL_throw(L, "invalid arguments to method: InstantianObjList.AdjustCameraToBottom");
			}
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_m_top_left(IntPtr L)
	{
		// obj is declared outside the try so the catch can pass it to toluaL_exception. If slot 1
		// is nil, the cast yields null and the field access throws; the nil-value message supplied
		// there describes that case.
		object obj = null;
		int result;
		try
		{
			// ToObject does not type-check slot 1. A value of another type makes the cast throw
			// InvalidCastException inside the try, which is then reported as a Lua error.
			obj = ToLua.ToObject(L, 1);
			InstantianObjList instantianObjList = (InstantianObjList)obj;
			GameObject m_top_left = instantianObjList.m_top_left;
			// PushSealed pushes the GameObject using the metatable of the declared type
			// GameObject.
			ToLua.PushSealed<GameObject>(L, m_top_left);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, obj, "attempt to index m_top_left on a nil value");
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_m_button_right(IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = ToLua.ToObject(L, 1);
			InstantianObjList instantianObjList = (InstantianObjList)obj;
			GameObject m_button_right = instantianObjList.m_button_right;
			// Same pattern as get_m_top_left, for the m_button_right GameObject field.
			ToLua.PushSealed<GameObject>(L, m_button_right);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, obj, "attempt to index m_button_right on a nil value");
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_cur_dragable_camera(IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = ToLua.ToObject(L, 1);
			InstantianObjList instantianObjList = (InstantianObjList)obj;
			Transform cur_dragable_camera = instantianObjList.cur_dragable_camera;
			// The Transform field goes through the UnityEngine.Object push overload, like the
			// Transform method results above.
			ToLua.Push(L, (UnityEngine.Object)cur_dragable_camera);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, obj, "attempt to index cur_dragable_camera on a nil value");
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_cur_dragable_camera_sp(IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = ToLua.ToObject(L, 1);
			InstantianObjList instantianObjList = (InstantianObjList)obj;
			UIDraggableCamera cur_dragable_camera_sp = instantianObjList.cur_dragable_camera_sp;
			// UIDraggableCamera is pushed through the same UnityEngine.Object overload.
			ToLua.Push(L, (UnityEngine.Object)cur_dragable_camera_sp);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, obj, "attempt to index cur_dragable_camera_sp on a nil value");
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_cur_parent(IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = ToLua.ToObject(L, 1);
			InstantianObjList instantianObjList = (InstantianObjList)obj;
			Transform cur_parent = instantianObjList.cur_parent;
			ToLua.Push(L, (UnityEngine.Object)cur_parent);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, obj, "attempt to index cur_parent on a nil value");
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_m_cur_root(IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = ToLua.ToObject(L, 1);
			InstantianObjList instantianObjList = (InstantianObjList)obj;
			Transform m_cur_root = instantianObjList.m_cur_root;
			ToLua.Push(L, (UnityEngine.Object)m_cur_root);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, obj, "attempt to index m_cur_root on a nil value");
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_SetItemValue(IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = ToLua.ToObject(L, 1);
			InstantianObjList instantianObjList = (InstantianObjList)obj;
			InstantianObjList.OnInitializeItem setItemValue = instantianObjList.SetItemValue;
			// The cast to Delegate selects ToLua's delegate push overload for the stored callback.
			ToLua.Push(L, (Delegate)setItemValue);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, obj, "attempt to index SetItemValue on a nil value");
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int set_m_top_left(IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = ToLua.ToObject(L, 1);
			InstantianObjList instantianObjList = (InstantianObjList)obj;
			// Slot 2 holds the value being assigned and slot 1 the instance, which is how Lua lays
			// out obj.m_top_left = go. CheckObject rejects anything that is not a GameObject.
			GameObject m_top_left = (GameObject)ToLua.CheckObject(L, 2, typeof(GameObject));
			instantianObjList.m_top_left = m_top_left;
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, obj, "attempt to index m_top_left on a nil value");
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int set_m_button_right(IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = ToLua.ToObject(L, 1);
			InstantianObjList instantianObjList = (InstantianObjList)obj;
			// Same checks as set_m_top_left. The field is only written after slot 2 passes its
			// GameObject check.
			GameObject m_button_right = (GameObject)ToLua.CheckObject(L, 2, typeof(GameObject));
			instantianObjList.m_button_right = m_button_right;
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, obj, "attempt to index m_button_right on a nil value");
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int set_cur_dragable_camera(IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = ToLua.ToObject(L, 1);
			InstantianObjList instantianObjList = (InstantianObjList)obj;
			// CheckObject<Transform> rejects values of other types with a Lua error before
			// anything is assigned, so the old value stays in place.
			Transform cur_dragable_camera = (Transform)ToLua.CheckObject<Transform>(L, 2);
			instantianObjList.cur_dragable_camera = cur_dragable_camera;
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, obj, "attempt to index cur_dragable_camera on a nil value");
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int set_cur_dragable_camera_sp(IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = ToLua.ToObject(L, 1);
			InstantianObjList instantianObjList = (InstantianObjList)obj;
			// The field is only overwritten after the check passes, so a failed assignment leaves
			// the previous camera component in place.
			UIDraggableCamera cur_dragable_camera_sp = (UIDraggableCamera)ToLua.CheckObject<UIDraggableCamera>(L, 2);
			instantianObjList.cur_dragable_camera_sp = cur_dragable_camera_sp;
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, obj, "attempt to index cur_dragable_camera_sp on a nil value");
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int set_cur_parent(IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = ToLua.ToObject(L, 1);
			InstantianObjList instantianObjList = (InstantianObjList)obj;
			// Same checks as the other Transform setters; a failed check leaves cur_parent
			// unchanged.
			Transform cur_parent = (Transform)ToLua.CheckObject<Transform>(L, 2);
			instantianObjList.cur_parent = cur_parent;
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, obj, "attempt to index cur_parent on a nil value");
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int set_m_cur_root(IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = ToLua.ToObject(L, 1);
			InstantianObjList instantianObjList = (InstantianObjList)obj;
			// Same checks as the other Transform setters; a failed check leaves m_cur_root
			// unchanged.
			Transform m_cur_root = (Transform)ToLua.CheckObject<Transform>(L, 2);
			instantianObjList.m_cur_root = m_cur_root;
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, obj, "attempt to index m_cur_root on a nil value");
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int set_SetItemValue(IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = ToLua.ToObject(L, 1);
			InstantianObjList instantianObjList = (InstantianObjList)obj;
			// CheckDelegate converts the assigned value into an OnInitializeItem delegate, which
			// replaces whatever delegate the field held before.
			InstantianObjList.OnInitializeItem setItemValue = (InstantianObjList.OnInitializeItem)((object)ToLua.CheckDelegate<InstantianObjList.OnInitializeItem>(L, 2));
			instantianObjList.SetItemValue = setItemValue;
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, obj, "attempt to index SetItemValue on a nil value");
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int InstantianObjList_OnInitializeItem(IntPtr L)
	{
		int result;
		try
		{
			// Lua calls this as OnInitializeItem(func) or OnInitializeItem(func, self). Slot 1
			// must be a Lua function in both cases, or CheckLuaFunction raises a Lua error.
			int num = LuaDLL.lua_gettop(L);
			LuaFunction func = ToLua.CheckLuaFunction(L, 1);
			if (num == 1)
			{
				// With only the function given, the delegate wraps func alone.
				Delegate o = DelegateTraits<InstantianObjList.OnInitializeItem>.Create(func);
				ToLua.Push(L, o);
			}
			else
			{
				// Any count above one treats slot 2 as a self table that the delegate is bound to,
				// so a Lua method and its table can serve as the callback. Values past slot 2 are
				// ignored.
				LuaTable self = ToLua.CheckLuaTable(L, 2);
				Delegate o2 = DelegateTraits<InstantianObjList.OnInitializeItem>.Create(func, self);
				ToLua.Push(L, o2);
			}
			// Both paths push exactly one delegate, which is why one result is reported.
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}
}
