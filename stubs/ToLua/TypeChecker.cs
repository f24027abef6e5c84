// Stand-in for tolua's TypeChecker: tells whether the Lua arguments from a stack position on
// fit the given C# types, so that a binding can pick the overload to call.
using System;

namespace LuaInterface
{
	public static class TypeChecker
	{
		public static bool CheckTypes<T1>(IntPtr L, int pos)
		{
			return CheckType(L, typeof(T1), pos);
		}

		public static bool CheckTypes<T1, T2>(IntPtr L, int pos)
		{
			return CheckType(L, typeof(T1), pos) && CheckType(L, typeof(T2), pos + 1);
		}

		public static bool CheckTypes<T1, T2, T3>(IntPtr L, int pos)
		{
			return CheckType(L, typeof(T1), pos) && CheckType(L, typeof(T2), pos + 1) && CheckType(L, typeof(T3), pos + 2);
		}

		public static bool CheckTypes<T1, T2, T3, T4>(IntPtr L, int pos)
		{
			return CheckType(L, typeof(T1), pos) && CheckType(L, typeof(T2), pos + 1) && CheckType(L, typeof(T3), pos + 2) && CheckType(L, typeof(T4), pos + 3);
		}

		/// <summary>
		/// Numbers for number types, booleans for bool, strings (or nil) for string, a Lua table
		/// or function (or nil) for LuaTable/LuaFunction, a function or delegate (or nil) for a
		/// delegate type, and an object of the type (or nil, for a class) for anything else.
		/// </summary>
		public static bool CheckType(IntPtr L, Type type, int pos)
		{
			int lua_type = LuaDLL.lua_type(L, pos);
			if (type == typeof(object))
			{
				return lua_type != LuaDLL.LUA_TNONE;
			}
			if (type == typeof(string))
			{
				return lua_type == LuaDLL.LUA_TSTRING || lua_type == LuaDLL.LUA_TNIL;
			}
			if (type == typeof(bool))
			{
				return lua_type == LuaDLL.LUA_TBOOLEAN;
			}
			if (type.IsPrimitive)
			{
				return lua_type == LuaDLL.LUA_TNUMBER;
			}
			if (type == typeof(LuaFunction))
			{
				return lua_type == LuaDLL.LUA_TFUNCTION || lua_type == LuaDLL.LUA_TNIL;
			}
			if (type == typeof(LuaTable))
			{
				return lua_type == LuaDLL.LUA_TTABLE || lua_type == LuaDLL.LUA_TNIL;
			}
			if (lua_type == LuaDLL.LUA_TNIL)
			{
				return !type.IsValueType;
			}
			if (typeof(Delegate).IsAssignableFrom(type) && lua_type == LuaDLL.LUA_TFUNCTION)
			{
				return true;
			}
			if (lua_type == LuaDLL.LUA_TUSERDATA)
			{
				object obj = ToLua.ToObject(L, pos);
				return obj != null && type.IsInstanceOfType(obj);
			}
			return false;
		}
	}
}
