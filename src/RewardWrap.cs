/*
 * Exposes the Reward type to Lua through tolua. Register opens a class table for Reward and binds
 * a New constructor, a __tostring handler and a getter/setter pair for each of fourteen fields,
 * then closes the table. Each getter reads the Reward in Lua stack slot 1 and pushes one field
 * back, choosing the push call by the field's C# type. Each setter reads slot 2, assigns it to the
 * field and passes the object back to slot 1 through ToLua.SetBack. An exception thrown while
 * resolving or accessing the object becomes a Lua error naming the field.
 */
using System;
using LuaInterface;

public class RewardWrap
{
	/// <summary>
	/// Everything registered between BeginClass and EndClass lands on the Reward table, so new
	/// RegVar or RegFunction lines must stay inside that pair. The string given to RegVar is the
	/// key Lua code indexes, e.g. reward.m_level, and m_dispaly_order is the spelling Lua must use.
	/// </summary>
	public static void Register(LuaState L)
	{
		L.BeginClass(typeof(Reward), null, null);
		L.RegFunction("New", _CreateReward);
		// Routes Lua's tostring() on a Reward through ToLua.op_ToString.
		L.RegFunction("__tostring", ToLua.op_ToString);
		L.RegVar("m_type", get_m_type, set_m_type);
		L.RegVar("m_id", get_m_id, set_m_id);
		L.RegVar("m_num", get_m_num, set_m_num);
		L.RegVar("m_rate", get_m_rate, set_m_rate);
		L.RegVar("m_name", get_m_name, set_m_name);
		L.RegVar("m_desc", get_m_desc, set_m_desc);
		L.RegVar("m_price", get_m_price, set_m_price);
		L.RegVar("m_icon_name", get_m_icon_name, set_m_icon_name);
		L.RegVar("m_big_icon_name", get_m_big_icon_name, set_m_big_icon_name);
		L.RegVar("m_dispaly_order", get_m_dispaly_order, set_m_dispaly_order);
		L.RegVar("m_level", get_m_level, set_m_level);
		L.RegVar("m_quality_icon", get_m_quality_icon, set_m_quality_icon);
		L.RegVar("m_purple_price", get_m_purple_price, set_m_purple_price);
		L.RegVar("m_is_advance", get_m_is_advance, set_m_is_advance);
		L.EndClass();
	}

	/// <summary>
	/// Reward.New() in Lua lands here. It pushes a default-constructed Reward with PushValue and
	/// returns 1, the number of results left on the Lua stack. Arguments passed to New are not
	/// read, so Reward.New(5) yields the same default value as Reward.New().
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int _CreateReward(IntPtr L)
	{
		ToLua.PushValue(L, new Reward());
		return 1;
	}

	/// <summary>
	/// Every get_ method below follows this pattern. Slot 1 holds the Reward being indexed. The
	/// field is pushed with the call matching its type: lua_pushinteger for int, tolua_pushint64
	/// for long, lua_pushstring for string and lua_pushboolean for bool. The method returns 1 as
	/// the result count.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_m_type(IntPtr L)
	{
		// o starts as null before the try so the catch can pass it on. When slot 1 is nil, o stays
		// null and the cast or field read throws, which the catch reports with the nil-index
		// message.
		object o = null;

		try
		{
			o = ToLua.ToObject(L, 1);
			Reward obj = (Reward)o;
			int ret = obj.m_type;
			LuaDLL.lua_pushinteger(L, ret);
			return 1;
		}
		catch(Exception e)
		{
			// Turns the .NET exception into a Lua error so it does not propagate out of a callback
			// that Lua invokes from native code. The returned value is what Lua receives as this
			// function's result count.
			return LuaDLL.toluaL_exception(L, e, o, "attempt to index m_type on a nil value");
		}
	}

	/// <summary>
	/// m_id is a long, so it goes out through tolua_pushint64 rather than as a plain Lua number. A
	/// double cannot represent a value such as 9007199254740993 exactly.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_m_id(IntPtr L)
	{
		object o = null;

		try
		{
			o = ToLua.ToObject(L, 1);
			Reward obj = (Reward)o;
			long ret = obj.m_id;
			LuaDLL.tolua_pushint64(L, ret);
			return 1;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o, "attempt to index m_id on a nil value");
		}
	}

	/// <summary>
	/// Like m_id, m_num is read as a long and pushed through tolua_pushint64.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_m_num(IntPtr L)
	{
		object o = null;

		try
		{
			o = ToLua.ToObject(L, 1);
			Reward obj = (Reward)o;
			long ret = obj.m_num;
			LuaDLL.tolua_pushint64(L, ret);
			return 1;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o, "attempt to index m_num on a nil value");
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_m_rate(IntPtr L)
	{
		object o = null;

		try
		{
			o = ToLua.ToObject(L, 1);
			Reward obj = (Reward)o;
			int ret = obj.m_rate;
			LuaDLL.lua_pushinteger(L, ret);
			return 1;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o, "attempt to index m_rate on a nil value");
		}
	}

	/// <summary>
	/// lua_pushstring copies the characters into a Lua string, so reassigning obj.m_name in C#
	/// afterwards does not change a string Lua already holds.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_m_name(IntPtr L)
	{
		object o = null;

		try
		{
			o = ToLua.ToObject(L, 1);
			Reward obj = (Reward)o;
			string ret = obj.m_name;
			LuaDLL.lua_pushstring(L, ret);
			return 1;
		}
		catch(Exception e)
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
			Reward obj = (Reward)o;
			string ret = obj.m_desc;
			LuaDLL.lua_pushstring(L, ret);
			return 1;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o, "attempt to index m_desc on a nil value");
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_m_price(IntPtr L)
	{
		object o = null;

		try
		{
			o = ToLua.ToObject(L, 1);
			Reward obj = (Reward)o;
			int ret = obj.m_price;
			LuaDLL.lua_pushinteger(L, ret);
			return 1;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o, "attempt to index m_price on a nil value");
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_m_icon_name(IntPtr L)
	{
		object o = null;

		try
		{
			o = ToLua.ToObject(L, 1);
			Reward obj = (Reward)o;
			string ret = obj.m_icon_name;
			LuaDLL.lua_pushstring(L, ret);
			return 1;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o, "attempt to index m_icon_name on a nil value");
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_m_big_icon_name(IntPtr L)
	{
		object o = null;

		try
		{
			o = ToLua.ToObject(L, 1);
			Reward obj = (Reward)o;
			string ret = obj.m_big_icon_name;
			LuaDLL.lua_pushstring(L, ret);
			return 1;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o, "attempt to index m_big_icon_name on a nil value");
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_m_dispaly_order(IntPtr L)
	{
		object o = null;

		try
		{
			o = ToLua.ToObject(L, 1);
			Reward obj = (Reward)o;
			int ret = obj.m_dispaly_order;
			LuaDLL.lua_pushinteger(L, ret);
			return 1;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o, "attempt to index m_dispaly_order on a nil value");
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_m_level(IntPtr L)
	{
		object o = null;

		try
		{
			o = ToLua.ToObject(L, 1);
			Reward obj = (Reward)o;
			int ret = obj.m_level;
			LuaDLL.lua_pushinteger(L, ret);
			return 1;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o, "attempt to index m_level on a nil value");
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_m_quality_icon(IntPtr L)
	{
		object o = null;

		try
		{
			o = ToLua.ToObject(L, 1);
			Reward obj = (Reward)o;
			string ret = obj.m_quality_icon;
			LuaDLL.lua_pushstring(L, ret);
			return 1;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o, "attempt to index m_quality_icon on a nil value");
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_m_purple_price(IntPtr L)
	{
		object o = null;

		try
		{
			o = ToLua.ToObject(L, 1);
			Reward obj = (Reward)o;
			int ret = obj.m_purple_price;
			LuaDLL.lua_pushinteger(L, ret);
			return 1;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o, "attempt to index m_purple_price on a nil value");
		}
	}

	/// <summary>
	/// Pushes a Lua boolean, so Lua sees true or false rather than 1 or 0.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_m_is_advance(IntPtr L)
	{
		object o = null;

		try
		{
			o = ToLua.ToObject(L, 1);
			Reward obj = (Reward)o;
			bool ret = obj.m_is_advance;
			LuaDLL.lua_pushboolean(L, ret);
			return 1;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o, "attempt to index m_is_advance on a nil value");
		}
	}

	/// <summary>
	/// Every set_ method below follows this pattern. Slot 1 is the target and slot 2 is the new
	/// value. The method returns 0 because it pushes nothing.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int set_m_type(IntPtr L)
	{
		object o = null;

		try
		{
			o = ToLua.ToObject(L, 1);
			Reward obj = (Reward)o;
			// luaL_checknumber yields a double, and the cast to int drops any fraction toward
			// zero: 3.9 stores 3 and -2.7 stores -2. A non-number in slot 2 raises an error before
			// the assignment is reached.
			int arg0 = (int)LuaDLL.luaL_checknumber(L, 2);
			obj.m_type = arg0;
			// If Reward is a value type, the cast above produced a copy and only that copy was
			// changed. SetBack hands obj back to stack slot 1 so the value Lua holds picks up the
			// new field. Without this call such assignments would appear to do nothing.
			ToLua.SetBack(L, 1, obj);
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o, "attempt to index m_type on a nil value");
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int set_m_id(IntPtr L)
	{
		object o = null;

		try
		{
			o = ToLua.ToObject(L, 1);
			Reward obj = (Reward)o;
			// tolua_checkint64 reads slot 2 as a 64-bit integer, so m_id keeps its full range
			// instead of passing through a double as the int fields do.
			long arg0 = LuaDLL.tolua_checkint64(L, 2);
			obj.m_id = arg0;
			ToLua.SetBack(L, 1, obj);
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o, "attempt to index m_id on a nil value");
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int set_m_num(IntPtr L)
	{
		object o = null;

		try
		{
			o = ToLua.ToObject(L, 1);
			Reward obj = (Reward)o;
			// Same 64-bit read as m_id, keeping large counts exact.
			long arg0 = LuaDLL.tolua_checkint64(L, 2);
			obj.m_num = arg0;
			ToLua.SetBack(L, 1, obj);
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o, "attempt to index m_num on a nil value");
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int set_m_rate(IntPtr L)
	{
		object o = null;

		try
		{
			o = ToLua.ToObject(L, 1);
			Reward obj = (Reward)o;
			int arg0 = (int)LuaDLL.luaL_checknumber(L, 2);
			obj.m_rate = arg0;
			ToLua.SetBack(L, 1, obj);
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o, "attempt to index m_rate on a nil value");
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int set_m_name(IntPtr L)
	{
		object o = null;

		try
		{
			o = ToLua.ToObject(L, 1);
			Reward obj = (Reward)o;
			// ToLua.CheckString reads slot 2 as the new string. A value it rejects raises an error
			// before the field is touched.
			string arg0 = ToLua.CheckString(L, 2);
			obj.m_name = arg0;
			ToLua.SetBack(L, 1, obj);
			return 0;
		}
		catch(Exception e)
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
			Reward obj = (Reward)o;
			string arg0 = ToLua.CheckString(L, 2);
			obj.m_desc = arg0;
			ToLua.SetBack(L, 1, obj);
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o, "attempt to index m_desc on a nil value");
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int set_m_price(IntPtr L)
	{
		object o = null;

		try
		{
			o = ToLua.ToObject(L, 1);
			Reward obj = (Reward)o;
			// This uses the same truncating conversion as m_type, so a price of 99.5 from Lua is
			// stored as 99.
			int arg0 = (int)LuaDLL.luaL_checknumber(L, 2);
			obj.m_price = arg0;
			ToLua.SetBack(L, 1, obj);
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o, "attempt to index m_price on a nil value");
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int set_m_icon_name(IntPtr L)
	{
		object o = null;

		try
		{
			o = ToLua.ToObject(L, 1);
			Reward obj = (Reward)o;
			string arg0 = ToLua.CheckString(L, 2);
			obj.m_icon_name = arg0;
			ToLua.SetBack(L, 1, obj);
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o, "attempt to index m_icon_name on a nil value");
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int set_m_big_icon_name(IntPtr L)
	{
		object o = null;

		try
		{
			o = ToLua.ToObject(L, 1);
			Reward obj = (Reward)o;
			string arg0 = ToLua.CheckString(L, 2);
			obj.m_big_icon_name = arg0;
			ToLua.SetBack(L, 1, obj);
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o, "attempt to index m_big_icon_name on a nil value");
		}
	}

	/// <summary>
	/// The Lua key and the C# field share the spelling m_dispaly_order. Renaming the field means
	/// changing the RegVar string in Register too, or Lua code indexing the old key breaks.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int set_m_dispaly_order(IntPtr L)
	{
		object o = null;

		try
		{
			o = ToLua.ToObject(L, 1);
			Reward obj = (Reward)o;
			int arg0 = (int)LuaDLL.luaL_checknumber(L, 2);
			obj.m_dispaly_order = arg0;
			ToLua.SetBack(L, 1, obj);
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o, "attempt to index m_dispaly_order on a nil value");
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int set_m_level(IntPtr L)
	{
		object o = null;

		try
		{
			o = ToLua.ToObject(L, 1);
			Reward obj = (Reward)o;
			int arg0 = (int)LuaDLL.luaL_checknumber(L, 2);
			obj.m_level = arg0;
			ToLua.SetBack(L, 1, obj);
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o, "attempt to index m_level on a nil value");
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int set_m_quality_icon(IntPtr L)
	{
		object o = null;

		try
		{
			o = ToLua.ToObject(L, 1);
			Reward obj = (Reward)o;
			string arg0 = ToLua.CheckString(L, 2);
			obj.m_quality_icon = arg0;
			ToLua.SetBack(L, 1, obj);
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o, "attempt to index m_quality_icon on a nil value");
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int set_m_purple_price(IntPtr L)
	{
		object o = null;

		try
		{
			o = ToLua.ToObject(L, 1);
			Reward obj = (Reward)o;
			// The fraction is dropped here as well, so 120.9 stores 120.
			int arg0 = (int)LuaDLL.luaL_checknumber(L, 2);
			obj.m_purple_price = arg0;
			ToLua.SetBack(L, 1, obj);
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o, "attempt to index m_purple_price on a nil value");
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int set_m_is_advance(IntPtr L)
	{
		object o = null;

		try
		{
			o = ToLua.ToObject(L, 1);
			Reward obj = (Reward)o;
			// luaL_checkboolean reads slot 2 as a Lua boolean. The result then goes through
			// SetBack like every other Reward setter.
			bool arg0 = LuaDLL.luaL_checkboolean(L, 2);
			obj.m_is_advance = arg0;
			ToLua.SetBack(L, 1, obj);
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o, "attempt to index m_is_advance on a nil value");
		}
	}
}
