/*
 * Exposes the fields of IapPromoteBrief to Lua scripts through tolua. Register builds a Lua class
 * table with a constructor, a __tostring metamethod and one getter/setter pair per field. Each
 * getter reads the object at stack slot 1 and pushes one field value. Each setter reads slot 1,
 * converts slot 2 to the field's C# type, assigns it and then writes the object back with SetBack.
 * Every callback catches exceptions and turns them into Lua errors through toluaL_exception,
 * passing the receiver and a fixed message naming the field. Register must run on a LuaState
 * before scripts can use IapPromoteBrief.
 */
using System;
using LuaInterface;

/// <summary>
/// The class holds only static callbacks and no fields, so the same delegates serve every LuaState
/// that Register is called on.
/// </summary>
public class IapPromoteBriefWrap
{
    /// <summary>
    /// Call this once per LuaState. Every registration between BeginClass and EndClass attaches to
    /// the IapPromoteBrief class table, so any new field must be registered inside that pair.
    /// </summary>
    public static void Register(LuaState L)
    {
        // The null base type means the class table is set up with no parent class.
        L.BeginClass(typeof(IapPromoteBrief), null, null);
        // Lua code calls IapPromoteBrief.New() to get a fresh instance from
        // _CreateIapPromoteBrief.
        L.RegFunction("New", _CreateIapPromoteBrief);
        // __tostring sends Lua's tostring() on an instance to the library's generic formatter for
        // C# objects.
        L.RegFunction("__tostring", LuaInterface.ToLua.op_ToString);
        // Each RegVar pairs a Lua field name with a getter and a setter. Reading obj.m_instant_id
        // in Lua calls get_m_instant_id, and assigning to it calls set_m_instant_id. The name
        // string must match exactly, since Lua looks fields up by it.
        L.RegVar("m_instant_id", get_m_instant_id, set_m_instant_id);
        L.RegVar("m_project_id", get_m_project_id, set_m_project_id);
        L.RegVar("m_ui_style", get_m_ui_style, set_m_ui_style);
        L.RegVar("m_ui_theme", get_m_ui_theme, set_m_ui_theme);
        L.RegVar("m_gems", get_m_gems, set_m_gems);
        L.RegVar("m_flag", get_m_flag, set_m_flag);
        L.RegVar("m_name", get_m_name, set_m_name);
        L.RegVar("m_desc", get_m_desc, set_m_desc);
        L.RegVar("m_icon_name", get_m_icon_name, set_m_icon_name);
        // The two time fields are 64-bit, like the two ids, so their callbacks use the int64 push
        // and check calls rather than Lua numbers.
        L.RegVar("m_begin_time", get_m_begin_time, set_m_begin_time);
        L.RegVar("m_end_time", get_m_end_time, set_m_end_time);
        L.RegVar("m_is_available", get_m_is_available, set_m_is_available);
        // m_bonus_list is the only field passed as a C# object rather than a Lua primitive, so Lua
        // gets a reference to the list itself.
        L.RegVar("m_bonus_list", get_m_bonus_list, set_m_bonus_list);
        L.RegVar("m_price", get_m_price, set_m_price);
        L.RegVar("m_product_id", get_m_product_id, set_m_product_id);
        L.RegVar("m_get_gems", get_m_get_gems, set_m_get_gems);
        L.RegVar("m_present_gems", get_m_present_gems, set_m_present_gems);
        L.RegVar("m_present_item_value", get_m_present_item_value, set_m_present_item_value);
        L.RegVar("m_iap_type", get_m_iap_type, set_m_iap_type);
        // Closes the class table opened by BeginClass; a registration placed after this line would
        // not belong to IapPromoteBrief.
        L.EndClass();
    }

    /// <summary>
    /// The attribute lets ahead-of-time compiled builds hand this static method to native Lua code
    /// as a callback; every callback in this class carries it.
    /// </summary>
    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static int _CreateIapPromoteBrief(IntPtr L)
    {
        // Any arguments passed to New are ignored, so every instance starts with default field
        // values. Returning 1 tells Lua that one result was pushed.
        ToLua.PushValue(L, new IapPromoteBrief());
        return 1;
    }

    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static int get_m_instant_id(IntPtr L)
    {
        // o is declared outside the try so the catch can pass whatever was read from slot 1,
        // possibly null, to the error report.
        object o = null;

        try
        {
            // Slot 1 is the receiver, because a Lua field access on obj passes obj itself as the
            // first argument.
            o = ToLua.ToObject(L, 1);
            // A nil or wrong-typed slot 1 makes this cast or the field read throw, and control
            // goes to the catch instead of unwinding into the native caller.
            IapPromoteBrief obj = (IapPromoteBrief)o;
            long ret = obj.m_instant_id;
            // tolua_pushint64 keeps all 64 bits. A plain Lua number is a double and is exact only
            // up to 2^53, so an id such as 2^53 + 1 would otherwise round to a neighbouring value.
            LuaDLL.tolua_pushint64(L, ret);
            return 1;
        }
        catch (Exception e)
        {
            // toluaL_exception raises a Lua error from the caught exception; the message names the
            // field so a script author can find the failing access.
            return LuaDLL.toluaL_exception(L, e, o, "attempt to index m_instant_id on a nil value");
        }
    }

    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static int get_m_project_id(IntPtr L)
    {
        object o = null;

        try
        {
            o = ToLua.ToObject(L, 1);
            IapPromoteBrief obj = (IapPromoteBrief)o;
            long ret = obj.m_project_id;
            LuaDLL.tolua_pushint64(L, ret);
            return 1;
        }
        catch (Exception e)
        {
            return LuaDLL.toluaL_exception(L, e, o, "attempt to index m_project_id on a nil value");
        }
    }

    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static int get_m_ui_style(IntPtr L)
    {
        object o = null;

        try
        {
            o = ToLua.ToObject(L, 1);
            IapPromoteBrief obj = (IapPromoteBrief)o;
            string ret = obj.m_ui_style;
            // The string is pushed as a Lua value. Reassigning it in Lua does not change the C#
            // field; only a call through set_m_ui_style does.
            LuaDLL.lua_pushstring(L, ret);
            return 1;
        }
        catch (Exception e)
        {
            return LuaDLL.toluaL_exception(L, e, o, "attempt to index m_ui_style on a nil value");
        }
    }

    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static int get_m_ui_theme(IntPtr L)
    {
        object o = null;

        try
        {
            o = ToLua.ToObject(L, 1);
            IapPromoteBrief obj = (IapPromoteBrief)o;
            string ret = obj.m_ui_theme;
            LuaDLL.lua_pushstring(L, ret);
            return 1;
        }
        catch (Exception e)
        {
            return LuaDLL.toluaL_exception(L, e, o, "attempt to index m_ui_theme on a nil value");
        }
    }

    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static int get_m_gems(IntPtr L)
    {
        object o = null;

        try
        {
            o = ToLua.ToObject(L, 1);
            IapPromoteBrief obj = (IapPromoteBrief)o;
            int ret = obj.m_gems;
            // The int is pushed as a Lua integer. All six int fields (m_gems, m_flag, m_get_gems,
            // m_present_gems, m_present_item_value, m_iap_type) follow this same read path.
            LuaDLL.lua_pushinteger(L, ret);
            return 1;
        }
        catch (Exception e)
        {
            return LuaDLL.toluaL_exception(L, e, o, "attempt to index m_gems on a nil value");
        }
    }

    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static int get_m_flag(IntPtr L)
    {
        object o = null;

        try
        {
            o = ToLua.ToObject(L, 1);
            IapPromoteBrief obj = (IapPromoteBrief)o;
            int ret = obj.m_flag;
            LuaDLL.lua_pushinteger(L, ret);
            return 1;
        }
        catch (Exception e)
        {
            return LuaDLL.toluaL_exception(L, e, o, "attempt to index m_flag on a nil value");
        }
    }

    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static int get_m_name(IntPtr L)
    {
        object o = null;

        try
        {
            o = ToLua.ToObject(L, 1);
            IapPromoteBrief obj = (IapPromoteBrief)o;
            string ret = obj.m_name;
            LuaDLL.lua_pushstring(L, ret);
            return 1;
        }
        catch (Exception e)
        {
            return LuaDLL.toluaL_exception(L, e, o, "attempt to index m_name on a nil value");
        }
    }

    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static int get_m_desc(IntPtr L)
    {
        object o = null;

        try
        {
            o = ToLua.ToObject(L, 1);
            IapPromoteBrief obj = (IapPromoteBrief)o;
            string ret = obj.m_desc;
            LuaDLL.lua_pushstring(L, ret);
            return 1;
        }
        catch (Exception e)
        {
            return LuaDLL.toluaL_exception(L, e, o, "attempt to index m_desc on a nil value");
        }
    }

    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static int get_m_icon_name(IntPtr L)
    {
        object o = null;

        try
        {
            o = ToLua.ToObject(L, 1);
            IapPromoteBrief obj = (IapPromoteBrief)o;
            string ret = obj.m_icon_name;
            LuaDLL.lua_pushstring(L, ret);
            return 1;
        }
        catch (Exception e)
        {
            return LuaDLL.toluaL_exception(L, e, o, "attempt to index m_icon_name on a nil value");
        }
    }

    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static int get_m_begin_time(IntPtr L)
    {
        object o = null;

        try
        {
            o = ToLua.ToObject(L, 1);
            IapPromoteBrief obj = (IapPromoteBrief)o;
            long ret = obj.m_begin_time;
            // Times reach Lua in the library's int64 form, not as plain numbers, so Lua code must
            // handle that representation.
            LuaDLL.tolua_pushint64(L, ret);
            return 1;
        }
        catch (Exception e)
        {
            return LuaDLL.toluaL_exception(L, e, o, "attempt to index m_begin_time on a nil value");
        }
    }

    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static int get_m_end_time(IntPtr L)
    {
        object o = null;

        try
        {
            o = ToLua.ToObject(L, 1);
            IapPromoteBrief obj = (IapPromoteBrief)o;
            long ret = obj.m_end_time;
            // m_end_time uses the same int64 path as m_begin_time, so both values arrive in Lua in
            // one representation.
            LuaDLL.tolua_pushint64(L, ret);
            return 1;
        }
        catch (Exception e)
        {
            return LuaDLL.toluaL_exception(L, e, o, "attempt to index m_end_time on a nil value");
        }
    }

    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static int get_m_is_available(IntPtr L)
    {
        object o = null;

        try
        {
            o = ToLua.ToObject(L, 1);
            IapPromoteBrief obj = (IapPromoteBrief)o;
            bool ret = obj.m_is_available;
            // The value is pushed as a real Lua boolean, so false tests as false in Lua
            // conditions.
            LuaDLL.lua_pushboolean(L, ret);
            return 1;
        }
        catch (Exception e)
        {
            return LuaDLL.toluaL_exception(L, e, o, "attempt to index m_is_available on a nil value");
        }
    }

    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static int get_m_bonus_list(IntPtr L)
    {
        object o = null;

        try
        {
            o = ToLua.ToObject(L, 1);
            IapPromoteBrief obj = (IapPromoteBrief)o;
            System.Collections.Generic.List<Reward> ret = obj.m_bonus_list;
            // PushSealed hands Lua the same List object the field refers to. Adding or removing
            // Reward entries from Lua changes the list that C# sees, with no setter call.
            ToLua.PushSealed(L, ret);
            return 1;
        }
        catch (Exception e)
        {
            return LuaDLL.toluaL_exception(L, e, o, "attempt to index m_bonus_list on a nil value");
        }
    }

    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static int get_m_price(IntPtr L)
    {
        object o = null;

        try
        {
            o = ToLua.ToObject(L, 1);
            IapPromoteBrief obj = (IapPromoteBrief)o;
            string ret = obj.m_price;
            // m_price is held and pushed as text, so Lua code receives a string here, not a
            // number.
            LuaDLL.lua_pushstring(L, ret);
            return 1;
        }
        catch (Exception e)
        {
            return LuaDLL.toluaL_exception(L, e, o, "attempt to index m_price on a nil value");
        }
    }

    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static int get_m_product_id(IntPtr L)
    {
        object o = null;

        try
        {
            o = ToLua.ToObject(L, 1);
            IapPromoteBrief obj = (IapPromoteBrief)o;
            string ret = obj.m_product_id;
            LuaDLL.lua_pushstring(L, ret);
            return 1;
        }
        catch (Exception e)
        {
            return LuaDLL.toluaL_exception(L, e, o, "attempt to index m_product_id on a nil value");
        }
    }

    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static int get_m_get_gems(IntPtr L)
    {
        object o = null;

        try
        {
            o = ToLua.ToObject(L, 1);
            IapPromoteBrief obj = (IapPromoteBrief)o;
            int ret = obj.m_get_gems;
            LuaDLL.lua_pushinteger(L, ret);
            return 1;
        }
        catch (Exception e)
        {
            return LuaDLL.toluaL_exception(L, e, o, "attempt to index m_get_gems on a nil value");
        }
    }

    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static int get_m_present_gems(IntPtr L)
    {
        object o = null;

        try
        {
            o = ToLua.ToObject(L, 1);
            IapPromoteBrief obj = (IapPromoteBrief)o;
            int ret = obj.m_present_gems;
            LuaDLL.lua_pushinteger(L, ret);
            return 1;
        }
        catch (Exception e)
        {
            return LuaDLL.toluaL_exception(L, e, o, "attempt to index m_present_gems on a nil value");
        }
    }

    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static int get_m_present_item_value(IntPtr L)
    {
        object o = null;

        try
        {
            o = ToLua.ToObject(L, 1);
            IapPromoteBrief obj = (IapPromoteBrief)o;
            int ret = obj.m_present_item_value;
            LuaDLL.lua_pushinteger(L, ret);
            return 1;
        }
        catch (Exception e)
        {
            return LuaDLL.toluaL_exception(L, e, o, "attempt to index m_present_item_value on a nil value");
        }
    }

    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static int get_m_iap_type(IntPtr L)
    {
        object o = null;

        try
        {
            o = ToLua.ToObject(L, 1);
            IapPromoteBrief obj = (IapPromoteBrief)o;
            int ret = obj.m_iap_type;
            // This returns one result, like every getter. The setters below return zero because
            // they push nothing.
            LuaDLL.lua_pushinteger(L, ret);
            return 1;
        }
        catch (Exception e)
        {
            return LuaDLL.toluaL_exception(L, e, o, "attempt to index m_iap_type on a nil value");
        }
    }

    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static int set_m_instant_id(IntPtr L)
    {
        // Every setter runs in the same order: read the receiver, check and convert argument 2,
        // assign, then SetBack. If the check in step two fails, the field is left unchanged.
        object o = null;

        try
        {
            // Slot 2 holds the right-hand side of the Lua assignment obj.m_instant_id = value.
            o = ToLua.ToObject(L, 1);
            IapPromoteBrief obj = (IapPromoteBrief)o;
            // If slot 2 is not a valid 64-bit value, the check fails before the field is touched.
            long arg0 = LuaDLL.tolua_checkint64(L, 2);
            obj.m_instant_id = arg0;
            // SetBack stores obj back into the Lua value at slot 1. It must come after the
            // assignment so that the Lua side holds the updated object.
            ToLua.SetBack(L, 1, obj);
            // This returns zero results because a Lua assignment expects no return values.
            return 0;
        }
        catch (Exception e)
        {
            return LuaDLL.toluaL_exception(L, e, o, "attempt to index m_instant_id on a nil value");
        }
    }

    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static int set_m_project_id(IntPtr L)
    {
        object o = null;

        try
        {
            o = ToLua.ToObject(L, 1);
            IapPromoteBrief obj = (IapPromoteBrief)o;
            long arg0 = LuaDLL.tolua_checkint64(L, 2);
            obj.m_project_id = arg0;
            ToLua.SetBack(L, 1, obj);
            return 0;
        }
        catch (Exception e)
        {
            return LuaDLL.toluaL_exception(L, e, o, "attempt to index m_project_id on a nil value");
        }
    }

    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static int set_m_ui_style(IntPtr L)
    {
        object o = null;

        try
        {
            o = ToLua.ToObject(L, 1);
            IapPromoteBrief obj = (IapPromoteBrief)o;
            // CheckString requires slot 2 to be usable as a string; the field is assigned only
            // after the check passes.
            string arg0 = ToLua.CheckString(L, 2);
            obj.m_ui_style = arg0;
            ToLua.SetBack(L, 1, obj);
            return 0;
        }
        catch (Exception e)
        {
            return LuaDLL.toluaL_exception(L, e, o, "attempt to index m_ui_style on a nil value");
        }
    }

    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static int set_m_ui_theme(IntPtr L)
    {
        object o = null;

        try
        {
            o = ToLua.ToObject(L, 1);
            IapPromoteBrief obj = (IapPromoteBrief)o;
            string arg0 = ToLua.CheckString(L, 2);
            obj.m_ui_theme = arg0;
            ToLua.SetBack(L, 1, obj);
            return 0;
        }
        catch (Exception e)
        {
            return LuaDLL.toluaL_exception(L, e, o, "attempt to index m_ui_theme on a nil value");
        }
    }

    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static int set_m_gems(IntPtr L)
    {
        object o = null;

        try
        {
            o = ToLua.ToObject(L, 1);
            IapPromoteBrief obj = (IapPromoteBrief)o;
            // Lua numbers arrive as doubles and the cast truncates toward zero: 2.9 becomes 2 and
            // -2.9 becomes -2. Fractional values are cut rather than rejected.
            int arg0 = (int)LuaDLL.luaL_checknumber(L, 2);
            obj.m_gems = arg0;
            ToLua.SetBack(L, 1, obj);
            return 0;
        }
        catch (Exception e)
        {
            return LuaDLL.toluaL_exception(L, e, o, "attempt to index m_gems on a nil value");
        }
    }

    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static int set_m_flag(IntPtr L)
    {
        object o = null;

        try
        {
            o = ToLua.ToObject(L, 1);
            IapPromoteBrief obj = (IapPromoteBrief)o;
            // The conversion truncates the same way as in set_m_gems, so a flag set from Lua as
            // 1.5 is stored as 1.
            int arg0 = (int)LuaDLL.luaL_checknumber(L, 2);
            obj.m_flag = arg0;
            ToLua.SetBack(L, 1, obj);
            return 0;
        }
        catch (Exception e)
        {
            return LuaDLL.toluaL_exception(L, e, o, "attempt to index m_flag on a nil value");
        }
    }

    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static int set_m_name(IntPtr L)
    {
        object o = null;

        try
        {
            o = ToLua.ToObject(L, 1);
            IapPromoteBrief obj = (IapPromoteBrief)o;
            string arg0 = ToLua.CheckString(L, 2);
            obj.m_name = arg0;
            ToLua.SetBack(L, 1, obj);
            return 0;
        }
        catch (Exception e)
        {
            return LuaDLL.toluaL_exception(L, e, o, "attempt to index m_name on a nil value");
        }
    }

    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static int set_m_desc(IntPtr L)
    {
        object o = null;

        try
        {
            o = ToLua.ToObject(L, 1);
            IapPromoteBrief obj = (IapPromoteBrief)o;
            string arg0 = ToLua.CheckString(L, 2);
            obj.m_desc = arg0;
            ToLua.SetBack(L, 1, obj);
            return 0;
        }
        catch (Exception e)
        {
            return LuaDLL.toluaL_exception(L, e, o, "attempt to index m_desc on a nil value");
        }
    }

    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static int set_m_icon_name(IntPtr L)
    {
        object o = null;

        try
        {
            o = ToLua.ToObject(L, 1);
            IapPromoteBrief obj = (IapPromoteBrief)o;
            string arg0 = ToLua.CheckString(L, 2);
            obj.m_icon_name = arg0;
            ToLua.SetBack(L, 1, obj);
            return 0;
        }
        catch (Exception e)
        {
            return LuaDLL.toluaL_exception(L, e, o, "attempt to index m_icon_name on a nil value");
        }
    }

    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static int set_m_begin_time(IntPtr L)
    {
        object o = null;

        try
        {
            o = ToLua.ToObject(L, 1);
            IapPromoteBrief obj = (IapPromoteBrief)o;
            // Times are read with the int64 check to match get_m_begin_time, so a value read from
            // this field and written back keeps all 64 bits.
            long arg0 = LuaDLL.tolua_checkint64(L, 2);
            obj.m_begin_time = arg0;
            ToLua.SetBack(L, 1, obj);
            return 0;
        }
        catch (Exception e)
        {
            return LuaDLL.toluaL_exception(L, e, o, "attempt to index m_begin_time on a nil value");
        }
    }

    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static int set_m_end_time(IntPtr L)
    {
        object o = null;

        try
        {
            o = ToLua.ToObject(L, 1);
            IapPromoteBrief obj = (IapPromoteBrief)o;
            long arg0 = LuaDLL.tolua_checkint64(L, 2);
            obj.m_end_time = arg0;
            ToLua.SetBack(L, 1, obj);
            return 0;
        }
        catch (Exception e)
        {
            return LuaDLL.toluaL_exception(L, e, o, "attempt to index m_end_time on a nil value");
        }
    }

    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static int set_m_is_available(IntPtr L)
    {
        object o = null;

        try
        {
            o = ToLua.ToObject(L, 1);
            IapPromoteBrief obj = (IapPromoteBrief)o;
            // luaL_checkboolean reads slot 2 as a boolean, matching the lua_pushboolean call in
            // get_m_is_available.
            bool arg0 = LuaDLL.luaL_checkboolean(L, 2);
            obj.m_is_available = arg0;
            ToLua.SetBack(L, 1, obj);
            return 0;
        }
        catch (Exception e)
        {
            return LuaDLL.toluaL_exception(L, e, o, "attempt to index m_is_available on a nil value");
        }
    }

    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static int set_m_bonus_list(IntPtr L)
    {
        object o = null;

        try
        {
            o = ToLua.ToObject(L, 1);
            IapPromoteBrief obj = (IapPromoteBrief)o;
            // CheckObject validates slot 2 against List<Reward> before the cast. The field then
            // refers to that same list object, so later Lua edits to the list show up in the C#
            // field.
            System.Collections.Generic.List<Reward> arg0 = (System.Collections.Generic.List<Reward>)ToLua.CheckObject(L, 2, typeof(System.Collections.Generic.List<Reward>));
            obj.m_bonus_list = arg0;
            // SetBack follows the assignment here too, and from then on get_m_bonus_list returns
            // the newly assigned list.
            ToLua.SetBack(L, 1, obj);
            return 0;
        }
        catch (Exception e)
        {
            return LuaDLL.toluaL_exception(L, e, o, "attempt to index m_bonus_list on a nil value");
        }
    }

    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static int set_m_price(IntPtr L)
    {
        object o = null;

        try
        {
            o = ToLua.ToObject(L, 1);
            IapPromoteBrief obj = (IapPromoteBrief)o;
            string arg0 = ToLua.CheckString(L, 2);
            obj.m_price = arg0;
            ToLua.SetBack(L, 1, obj);
            return 0;
        }
        catch (Exception e)
        {
            return LuaDLL.toluaL_exception(L, e, o, "attempt to index m_price on a nil value");
        }
    }

    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static int set_m_product_id(IntPtr L)
    {
        object o = null;

        try
        {
            o = ToLua.ToObject(L, 1);
            IapPromoteBrief obj = (IapPromoteBrief)o;
            string arg0 = ToLua.CheckString(L, 2);
            obj.m_product_id = arg0;
            ToLua.SetBack(L, 1, obj);
            return 0;
        }
        catch (Exception e)
        {
            return LuaDLL.toluaL_exception(L, e, o, "attempt to index m_product_id on a nil value");
        }
    }

    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static int set_m_get_gems(IntPtr L)
    {
        object o = null;

        try
        {
            o = ToLua.ToObject(L, 1);
            IapPromoteBrief obj = (IapPromoteBrief)o;
            // m_get_gems, m_present_gems and m_present_item_value all truncate like set_m_gems, so
            // 99.99 from Lua is stored as 99.
            int arg0 = (int)LuaDLL.luaL_checknumber(L, 2);
            obj.m_get_gems = arg0;
            ToLua.SetBack(L, 1, obj);
            return 0;
        }
        catch (Exception e)
        {
            return LuaDLL.toluaL_exception(L, e, o, "attempt to index m_get_gems on a nil value");
        }
    }

    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static int set_m_present_gems(IntPtr L)
    {
        object o = null;

        try
        {
            o = ToLua.ToObject(L, 1);
            IapPromoteBrief obj = (IapPromoteBrief)o;
            int arg0 = (int)LuaDLL.luaL_checknumber(L, 2);
            obj.m_present_gems = arg0;
            ToLua.SetBack(L, 1, obj);
            return 0;
        }
        catch (Exception e)
        {
            return LuaDLL.toluaL_exception(L, e, o, "attempt to index m_present_gems on a nil value");
        }
    }

    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static int set_m_present_item_value(IntPtr L)
    {
        object o = null;

        try
        {
            o = ToLua.ToObject(L, 1);
            IapPromoteBrief obj = (IapPromoteBrief)o;
            int arg0 = (int)LuaDLL.luaL_checknumber(L, 2);
            obj.m_present_item_value = arg0;
            ToLua.SetBack(L, 1, obj);
            return 0;
        }
        catch (Exception e)
        {
            return LuaDLL.toluaL_exception(L, e, o, "attempt to index m_present_item_value on a nil value");
        }
    }

    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static int set_m_iap_type(IntPtr L)
    {
        object o = null;

        try
        {
            o = ToLua.ToObject(L, 1);
            IapPromoteBrief obj = (IapPromoteBrief)o;
            // m_iap_type goes through the same double-to-int cast, so Lua must supply a whole
            // number for the stored value to equal what was written.
            int arg0 = (int)LuaDLL.luaL_checknumber(L, 2);
            obj.m_iap_type = arg0;
            ToLua.SetBack(L, 1, obj);
            return 0;
        }
        catch (Exception e)
        {
            // The catch returns whatever toluaL_exception returns, so an error here surfaces in
            // the Lua script that attempted the assignment.
            return LuaDLL.toluaL_exception(L, e, o, "attempt to index m_iap_type on a nil value");
        }
    }
}
