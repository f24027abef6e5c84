/*
 * Exposes CameraQueueObj to Lua scripts through ToLua. Register builds the class table with a
 * zero-argument constructor, a string conversion and seven fields, each field bound to a getter
 * and setter callback. Every field callback takes the instance from Lua stack slot 1 and casts it.
 * Getters push one value and return 1; setters read the new value from slot 2 and return 0. Any
 * exception is turned into a Lua error instead of escaping into native code.
 */
using System;
using LuaInterface;

public class CameraQueueObjWrap
{
    /// <summary>
    /// Must run on the LuaState before any script touches CameraQueueObj. Every RegFunction and
    /// RegVar call has to sit between BeginClass and EndClass to land on this class table.
    /// </summary>
    public static void Register(LuaState L)
    {
        L.BeginClass(typeof(CameraQueueObj), typeof(System.Object));
        L.RegFunction("New", _CreateCameraQueueObj);
        L.RegFunction("__tostring", ToLua.op_ToString);
        // RegVar pairs a field name with its get and set callbacks, so `q.m_uiwindow` and
        // `q.m_uiwindow = t` in Lua both route to the functions below.
        L.RegVar("m_uiwindow", get_m_uiwindow, set_m_uiwindow);
        L.RegVar("m_camera", get_m_camera, set_m_camera);
        L.RegVar("m_use_tran", get_m_use_tran, set_m_use_tran);
        L.RegVar("m_camera_depth", get_m_camera_depth, set_m_camera_depth);
        L.RegVar("m_layer", get_m_layer, set_m_layer);
        L.RegVar("m_is_static_depth", get_m_is_static_depth, set_m_is_static_depth);
        L.RegVar("m_depth_use_list", get_m_depth_use_list, set_m_depth_use_list);
        L.EndClass();
    }

    /// <summary>
    /// The attribute lets the native Lua runtime call this static method under AOT compilation;
    /// every callback in this class carries it for that reason.
    /// </summary>
    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static int _CreateCameraQueueObj(IntPtr L)
    {
        try
        {
            // lua_gettop counts the arguments passed. `CameraQueueObj.New()` gives a count of 0
            // and builds an object, while `CameraQueueObj.New(5)` gives 1 and reaches the error
            // branch.
            int count = LuaDLL.lua_gettop(L);

            if (count == 0)
            {
                CameraQueueObj obj = new CameraQueueObj();
                ToLua.PushObject(L, obj);
                return 1;
            }
            else
            {
                // Reports the wrong argument count to the Lua caller as an error instead of
                // returning an object.
                return LuaDLL.luaL_throw(L, "invalid arguments to ctor method: CameraQueueObj.New");
            }
        }
        catch (Exception e)
        {
            // An exception thrown by the constructor becomes a Lua error here instead of unwinding
            // through the native call frame.
            return LuaDLL.toluaL_exception(L, e);
        }
    }

    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static int get_m_uiwindow(IntPtr L)
    {
        // Declared outside the try so the catch can pass along whatever slot 1 held, which stays
        // null when the read fails before assignment, together with the nil-index message.
        object o = null;

        try
        {
            // Slot 1 holds the receiver, the `q` in `q.m_uiwindow`.
            o = ToLua.ToObject(L, 1);
            // If slot 1 is not a CameraQueueObj the cast throws, and if it is nil the field read
            // throws. Both cases end in the catch below.
            CameraQueueObj obj = (CameraQueueObj)o;
            UnityEngine.Transform ret = obj.m_uiwindow;
            // The Transform is pushed with a typed overload, so Lua receives it as a Transform
            // object.
            ToLua.Push(L, ret);
            return 1;
        }
        catch(Exception e)
        {
            return LuaDLL.toluaL_exception(L, e, o, "attempt to index m_uiwindow on a nil value");
        }
    }

    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static int get_m_camera(IntPtr L)
    {
        object o = null;

        try
        {
            o = ToLua.ToObject(L, 1);
            CameraQueueObj obj = (CameraQueueObj)o;
            UnityEngine.Transform ret = obj.m_camera;
            ToLua.Push(L, ret);
            return 1;
        }
        catch(Exception e)
        {
            return LuaDLL.toluaL_exception(L, e, o, "attempt to index m_camera on a nil value");
        }
    }

    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static int get_m_use_tran(IntPtr L)
    {
        object o = null;

        try
        {
            o = ToLua.ToObject(L, 1);
            CameraQueueObj obj = (CameraQueueObj)o;
            UnityEngine.Transform ret = obj.m_use_tran;
            ToLua.Push(L, ret);
            return 1;
        }
        catch(Exception e)
        {
            return LuaDLL.toluaL_exception(L, e, o, "attempt to index m_use_tran on a nil value");
        }
    }

    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static int get_m_camera_depth(IntPtr L)
    {
        object o = null;

        try
        {
            o = ToLua.ToObject(L, 1);
            CameraQueueObj obj = (CameraQueueObj)o;
            System.Int32 ret = obj.m_camera_depth;
            // The int field becomes a Lua integer; the m_layer getter works the same way.
            LuaDLL.lua_pushinteger(L, ret);
            return 1;
        }
        catch(Exception e)
        {
            return LuaDLL.toluaL_exception(L, e, o, "attempt to index m_camera_depth on a nil value");
        }
    }

    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static int get_m_layer(IntPtr L)
    {
        object o = null;

        try
        {
            o = ToLua.ToObject(L, 1);
            CameraQueueObj obj = (CameraQueueObj)o;
            System.Int32 ret = obj.m_layer;
            LuaDLL.lua_pushinteger(L, ret);
            return 1;
        }
        catch(Exception e)
        {
            return LuaDLL.toluaL_exception(L, e, o, "attempt to index m_layer on a nil value");
        }
    }

    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static int get_m_is_static_depth(IntPtr L)
    {
        object o = null;

        try
        {
            o = ToLua.ToObject(L, 1);
            CameraQueueObj obj = (CameraQueueObj)o;
            System.Boolean ret = obj.m_is_static_depth;
            // The C# bool maps directly onto a Lua boolean.
            LuaDLL.lua_pushboolean(L, ret);
            return 1;
        }
        catch(Exception e)
        {
            return LuaDLL.toluaL_exception(L, e, o, "attempt to index m_is_static_depth on a nil value");
        }
    }

    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static int get_m_depth_use_list(IntPtr L)
    {
        object o = null;

        try
        {
            o = ToLua.ToObject(L, 1);
            CameraQueueObj obj = (CameraQueueObj)o;
            BetterList<System.Boolean> ret = obj.m_depth_use_list;
            // The generic BetterList<bool> is pushed through PushObject, the general object path,
            // rather than a type-specific Push overload.
            ToLua.PushObject(L, ret);
            return 1;
        }
        catch(Exception e)
        {
            return LuaDLL.toluaL_exception(L, e, o, "attempt to index m_depth_use_list on a nil value");
        }
    }

    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static int set_m_uiwindow(IntPtr L)
    {
        object o = null;

        try
        {
            o = ToLua.ToObject(L, 1);
            CameraQueueObj obj = (CameraQueueObj)o;
            // Slot 2 holds the assigned value. CheckObject raises a Lua error when that value is
            // not a Transform, so the field is left unchanged.
            UnityEngine.Transform arg0 = (UnityEngine.Transform)ToLua.CheckObject<UnityEngine.Transform>(L, 2);
            obj.m_uiwindow = arg0;
            // Returns 0 because a setter leaves no results for Lua.
            return 0;
        }
        catch(Exception e)
        {
            return LuaDLL.toluaL_exception(L, e, o, "attempt to index m_uiwindow on a nil value");
        }
    }

    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static int set_m_camera(IntPtr L)
    {
        object o = null;

        try
        {
            o = ToLua.ToObject(L, 1);
            CameraQueueObj obj = (CameraQueueObj)o;
            UnityEngine.Transform arg0 = (UnityEngine.Transform)ToLua.CheckObject<UnityEngine.Transform>(L, 2);
            obj.m_camera = arg0;
            return 0;
        }
        catch(Exception e)
        {
            return LuaDLL.toluaL_exception(L, e, o, "attempt to index m_camera on a nil value");
        }
    }

    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static int set_m_use_tran(IntPtr L)
    {
        object o = null;

        try
        {
            o = ToLua.ToObject(L, 1);
            CameraQueueObj obj = (CameraQueueObj)o;
            UnityEngine.Transform arg0 = (UnityEngine.Transform)ToLua.CheckObject<UnityEngine.Transform>(L, 2);
            obj.m_use_tran = arg0;
            return 0;
        }
        catch(Exception e)
        {
            return LuaDLL.toluaL_exception(L, e, o, "attempt to index m_use_tran on a nil value");
        }
    }

    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static int set_m_camera_depth(IntPtr L)
    {
        object o = null;

        try
        {
            o = ToLua.ToObject(L, 1);
            CameraQueueObj obj = (CameraQueueObj)o;
            // luaL_checknumber returns a double, and the cast truncates toward zero: assigning 2.7
            // stores 2 and assigning -2.7 stores -2. A non-number raises a Lua error before the
            // field is touched.
            System.Int32 arg0 = (System.Int32)LuaDLL.luaL_checknumber(L, 2);
            obj.m_camera_depth = arg0;
            return 0;
        }
        catch(Exception e)
        {
            return LuaDLL.toluaL_exception(L, e, o, "attempt to index m_camera_depth on a nil value");
        }
    }

    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static int set_m_layer(IntPtr L)
    {
        object o = null;

        try
        {
            o = ToLua.ToObject(L, 1);
            CameraQueueObj obj = (CameraQueueObj)o;
            // Same conversion as for m_camera_depth: a fractional layer value is truncated, so 3.9
            // becomes 3.
            System.Int32 arg0 = (System.Int32)LuaDLL.luaL_checknumber(L, 2);
            obj.m_layer = arg0;
            return 0;
        }
        catch(Exception e)
        {
            return LuaDLL.toluaL_exception(L, e, o, "attempt to index m_layer on a nil value");
        }
    }

    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static int set_m_is_static_depth(IntPtr L)
    {
        object o = null;

        try
        {
            o = ToLua.ToObject(L, 1);
            CameraQueueObj obj = (CameraQueueObj)o;
            // luaL_checkboolean demands a Lua boolean in slot 2, and a value of any other type
            // ends in an error.
            System.Boolean arg0 = LuaDLL.luaL_checkboolean(L, 2);
            obj.m_is_static_depth = arg0;
            return 0;
        }
        catch(Exception e)
        {
            return LuaDLL.toluaL_exception(L, e, o, "attempt to index m_is_static_depth on a nil value");
        }
    }

    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static int set_m_depth_use_list(IntPtr L)
    {
        object o = null;

        try
        {
            o = ToLua.ToObject(L, 1);
            CameraQueueObj obj = (CameraQueueObj)o;
            // The list is type-checked like the Transform setters, and the field then holds the
            // reference to the list object in slot 2.
            BetterList<System.Boolean> arg0 = (BetterList<System.Boolean>)ToLua.CheckObject<BetterList<System.Boolean>>(L, 2);
            obj.m_depth_use_list = arg0;
            return 0;
        }
        catch(Exception e)
        {
            // As in every setter, the message names the field, so a nil receiver in
            // `q.m_depth_use_list = list` reports which field was being set.
            return LuaDLL.toluaL_exception(L, e, o, "attempt to index m_depth_use_list on a nil value");
        }
    }
}
