// Stand-in for tolua's ToLua: reads arguments off the Lua stack (Check*/To*) and pushes C# values
// onto it (Push*), for the generated *Wrap.cs bindings. A failed check throws a LuaException,
// which the binding's catch turns into a Lua error (LuaDLL.toluaL_exception).
using System;

namespace LuaInterface
{
	public static class ToLua
	{
		static LuaState State(IntPtr L)
		{
			LuaState state = LuaState.Get(L);
			if (state == null)
			{
				throw new LuaException("no LuaState for this Lua state");
			}
			return state;
		}

		public static void CheckArgsCount(IntPtr L, int count)
		{
			int n = LuaDLL.lua_gettop(L);
			if (n != count)
			{
				throw new LuaException(string.Format("no overload for method takes '{0}' arguments", n));
			}
		}

		/// <summary>
		/// The C# object that the userdata at stackPos stands for; null for any other value.
		/// </summary>
		public static object ToObject(IntPtr L, int stackPos)
		{
			LuaState state = State(L);
			int index;
			if (state.TryGetObjectIndex(L, stackPos, out index))
			{
				return state.GetObject(index);
			}
			return null;
		}

		/// <summary>
		/// Any Lua value as a C# value: nil as null, numbers as double, strings, booleans, tables
		/// as LuaTable, functions as LuaFunction, objects as themselves.
		/// </summary>
		public static object ToVarObject(IntPtr L, int stackPos)
		{
			switch (LuaDLL.lua_type(L, stackPos))
			{
				case LuaDLL.LUA_TBOOLEAN:
					return LuaDLL.lua_toboolean(L, stackPos);
				case LuaDLL.LUA_TNUMBER:
					return LuaDLL.lua_tonumber(L, stackPos);
				case LuaDLL.LUA_TSTRING:
					return LuaDLL.lua_tostring(L, stackPos);
				case LuaDLL.LUA_TTABLE:
					return new LuaTable(NewRef(L, stackPos), State(L));
				case LuaDLL.LUA_TFUNCTION:
					return new LuaFunction(NewRef(L, stackPos), State(L));
				case LuaDLL.LUA_TUSERDATA:
					return ToObject(L, stackPos);
				case LuaDLL.LUA_TLIGHTUSERDATA:
					return LuaDLL.lua_touserdata(L, stackPos);
				default:
					return null;
			}
		}

		static int NewRef(IntPtr L, int stackPos)
		{
			LuaDLL.lua_pushvalue(L, stackPos);
			return LuaDLL.luaL_ref(L, LuaDLL.LUA_REGISTRYINDEX);
		}

		/// <summary>
		/// A string or number as text; nil as null.
		/// </summary>
		public static string CheckString(IntPtr L, int stackPos)
		{
			int type = LuaDLL.lua_type(L, stackPos);
			if (type == LuaDLL.LUA_TNIL)
			{
				return null;
			}
			if (type == LuaDLL.LUA_TSTRING || type == LuaDLL.LUA_TNUMBER)
			{
				return LuaDLL.lua_tostring(L, stackPos);
			}
			throw LuaDLL.ArgError(L, stackPos, "string");
		}

		/// <summary>
		/// The object at stackPos, which must be nil or an object of type T.
		/// </summary>
		public static object CheckObject<T>(IntPtr L, int stackPos)
		{
			return CheckObject(L, stackPos, typeof(T));
		}

		public static object CheckObject(IntPtr L, int stackPos, Type type)
		{
			int lua_type = LuaDLL.lua_type(L, stackPos);
			if (lua_type == LuaDLL.LUA_TNIL)
			{
				return null;
			}
			if (lua_type == LuaDLL.LUA_TUSERDATA)
			{
				object obj = ToObject(L, stackPos);
				if (obj == null || type.IsInstanceOfType(obj))
				{
					return obj;
				}
				throw new LuaException(string.Format("bad argument #{0} ({1} expected, got {2})", stackPos, type.Name, obj.GetType().Name));
			}
			throw LuaDLL.ArgError(L, stackPos, type.Name);
		}

		public static LuaFunction CheckLuaFunction(IntPtr L, int stackPos)
		{
			int type = LuaDLL.lua_type(L, stackPos);
			if (type == LuaDLL.LUA_TNIL)
			{
				return null;
			}
			if (type != LuaDLL.LUA_TFUNCTION)
			{
				throw LuaDLL.ArgError(L, stackPos, "function");
			}
			return new LuaFunction(NewRef(L, stackPos), State(L));
		}

		public static LuaTable CheckLuaTable(IntPtr L, int stackPos)
		{
			int type = LuaDLL.lua_type(L, stackPos);
			if (type == LuaDLL.LUA_TNIL)
			{
				return null;
			}
			if (type != LuaDLL.LUA_TTABLE)
			{
				throw LuaDLL.ArgError(L, stackPos, "table");
			}
			return new LuaTable(NewRef(L, stackPos), State(L));
		}

		/// <summary>
		/// A delegate of type T: nil gives null, a Lua function gives a delegate that calls it,
		/// and a delegate object passes as it is.
		/// </summary>
		public static Delegate CheckDelegate<T>(IntPtr L, int stackPos) where T : Delegate
		{
			return CheckDelegate(L, stackPos, typeof(T));
		}

		internal static Delegate CheckDelegate(IntPtr L, int stackPos, Type type)
		{
			switch (LuaDLL.lua_type(L, stackPos))
			{
				case LuaDLL.LUA_TNIL:
					return null;
				case LuaDLL.LUA_TFUNCTION:
					return DelegateFactory.Create(type, CheckLuaFunction(L, stackPos), null);
				case LuaDLL.LUA_TUSERDATA:
					object obj = ToObject(L, stackPos);
					if (obj == null || type.IsInstanceOfType(obj))
					{
						return (Delegate)obj;
					}
					break;
			}
			throw LuaDLL.ArgError(L, stackPos, type.Name);
		}

		/// <summary>
		/// A value of any type for the argument at stackPos: numbers, booleans, strings, Lua
		/// tables and functions, delegates and objects.
		/// </summary>
		internal static object CheckVar(IntPtr L, int stackPos, Type type)
		{
			if (type == typeof(object))
			{
				return ToVarObject(L, stackPos);
			}
			if (type == typeof(string))
			{
				return CheckString(L, stackPos);
			}
			if (type == typeof(bool))
			{
				return LuaDLL.luaL_checkboolean(L, stackPos);
			}
			if (type.IsPrimitive)
			{
				if (type == typeof(long))
				{
					return LuaDLL.tolua_checkint64(L, stackPos);
				}
				return Convert.ChangeType(LuaDLL.luaL_checknumber(L, stackPos), type);
			}
			if (type == typeof(LuaFunction))
			{
				return CheckLuaFunction(L, stackPos);
			}
			if (type == typeof(LuaTable))
			{
				return CheckLuaTable(L, stackPos);
			}
			if (typeof(Delegate).IsAssignableFrom(type))
			{
				return CheckDelegate(L, stackPos, type);
			}
			object obj = CheckObject(L, stackPos, type);
			if (obj == null && type.IsValueType)
			{
				throw LuaDLL.ArgError(L, stackPos, type.Name);
			}
			return obj;
		}

		/// <summary>
		/// Pushes a C# value: null as nil, numbers, booleans and strings as Lua values, LuaTable and
		/// LuaFunction as what they hold, anything else as an object.
		/// </summary>
		public static void Push(IntPtr L, object obj)
		{
			if (obj == null)
			{
				LuaDLL.lua_pushnil(L);
				return;
			}
			switch (Type.GetTypeCode(obj.GetType()))
			{
				case TypeCode.String:
					LuaDLL.lua_pushstring(L, (string)obj);
					return;
				case TypeCode.Boolean:
					LuaDLL.lua_pushboolean(L, (bool)obj);
					return;
				case TypeCode.SByte:
				case TypeCode.Byte:
				case TypeCode.Int16:
				case TypeCode.UInt16:
				case TypeCode.Int32:
				case TypeCode.UInt32:
				case TypeCode.Int64:
				case TypeCode.Char:
					if (!obj.GetType().IsEnum)
					{
						LuaDLL.lua_pushinteger(L, Convert.ToInt64(obj));
						return;
					}
					break;
				case TypeCode.UInt64:
				case TypeCode.Single:
				case TypeCode.Double:
				case TypeCode.Decimal:
					if (!obj.GetType().IsEnum)
					{
						LuaDLL.lua_pushnumber(L, Convert.ToDouble(obj));
						return;
					}
					break;
			}
			LuaBaseRef reference = obj as LuaBaseRef;
			if (reference != null)
			{
				reference.Push(L);
				return;
			}
			if (obj is UnityEngine.Object)
			{
				Push(L, (UnityEngine.Object)obj);
				return;
			}
			PushObject(L, obj);
		}

		/// <summary>
		/// A destroyed Unity object is pushed as nil.
		/// </summary>
		public static void Push(IntPtr L, UnityEngine.Object obj)
		{
			if (obj == null)
			{
				LuaDLL.lua_pushnil(L);
				return;
			}
			PushObject(L, obj);
		}

		public static void PushObject(IntPtr L, object obj)
		{
			State(L).PushObject(L, obj);
		}

		public static void PushSealed<T>(IntPtr L, T obj)
		{
			if (obj is UnityEngine.Object)
			{
				Push(L, (UnityEngine.Object)(object)obj);
				return;
			}
			PushObject(L, obj);
		}

		/// <summary>
		/// Pushes a record that the binding treats as a value (a struct is pushed as a copy; its
		/// setters put the changed copy back with SetBack).
		/// </summary>
		public static void PushValue(IntPtr L, object value)
		{
			PushObject(L, value);
		}

		/// <summary>
		/// Puts the changed copy of a struct back into the userdata at stackPos.
		/// </summary>
		public static void SetBack(IntPtr L, int stackPos, object obj)
		{
			LuaState state = State(L);
			int index;
			if (state.TryGetObjectIndex(L, stackPos, out index))
			{
				state.SetObject(index, obj);
			}
		}

		/// <summary>
		/// __tostring: the object's ToString().
		/// </summary>
		[MonoPInvokeCallback(typeof(LuaCSFunction))]
		public static int op_ToString(IntPtr L)
		{
			object obj = ToObject(L, 1);
			LuaDLL.lua_pushstring(L, obj != null ? obj.ToString() : "null");
			return 1;
		}
	}
}
