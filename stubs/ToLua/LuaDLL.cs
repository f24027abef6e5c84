// Stand-in for tolua's LuaDLL: the Lua C API that the generated *Wrap.cs bindings call, over the
// real Lua 5.4 that the KeraLua package ships (native liblua54). The functions that would raise a
// Lua error (luaL_check*, luaL_throw, toluaL_exception) never longjmp through managed frames here:
// the checks throw a LuaException, and a raised error is handed to the dispatcher of LuaState,
// which returns it to a Lua-side wrapper that raises it with Lua's own error().
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace LuaInterface
{
	public static class LuaDLL
	{
		const string LUADLL = "lua54";

		internal const int LUA_REGISTRYINDEX = -1001000;
		internal const int LUA_RIDX_MAINTHREAD = 1;
		internal const int LUA_MULTRET = -1;

		internal const int LUA_TNONE = -1;
		internal const int LUA_TNIL = 0;
		internal const int LUA_TBOOLEAN = 1;
		internal const int LUA_TLIGHTUSERDATA = 2;
		internal const int LUA_TNUMBER = 3;
		internal const int LUA_TSTRING = 4;
		internal const int LUA_TTABLE = 5;
		internal const int LUA_TFUNCTION = 6;
		internal const int LUA_TUSERDATA = 7;
		internal const int LUA_TTHREAD = 8;

		/// <summary>
		/// The error that the running C# function raised (luaL_throw, toluaL_exception); the
		/// dispatcher takes it as soon as the function returns.
		/// </summary>
		[ThreadStatic]
		internal static string s_pending_error;

		// ---- the native Lua 5.4 API (macros of lua.h spelled out below) ----

		[DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
		internal static extern IntPtr luaL_newstate();

		[DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void luaL_openlibs(IntPtr L);

		[DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void lua_close(IntPtr L);

		[DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl, EntryPoint = "lua_gettop")]
		static extern int native_gettop(IntPtr L);

		[DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void lua_settop(IntPtr L, int idx);

		[DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void lua_pushvalue(IntPtr L, int idx);

		[DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void lua_rotate(IntPtr L, int idx, int n);

		[DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
		internal static extern int lua_checkstack(IntPtr L, int n);

		[DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
		internal static extern int lua_type(IntPtr L, int idx);

		[DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl, EntryPoint = "lua_typename")]
		static extern IntPtr native_typename(IntPtr L, int tp);

		[DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
		internal static extern double lua_tonumberx(IntPtr L, int idx, out int isnum);

		[DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
		internal static extern long lua_tointegerx(IntPtr L, int idx, out int isnum);

		[DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
		internal static extern int lua_isinteger(IntPtr L, int idx);

		[DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl, EntryPoint = "lua_toboolean")]
		static extern int native_toboolean(IntPtr L, int idx);

		[DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
		internal static extern IntPtr lua_tolstring(IntPtr L, int idx, out UIntPtr len);

		[DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
		internal static extern IntPtr lua_touserdata(IntPtr L, int idx);

		[DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
		internal static extern IntPtr lua_tothread(IntPtr L, int idx);

		[DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
		internal static extern int lua_rawequal(IntPtr L, int idx1, int idx2);

		[DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void lua_pushnil(IntPtr L);

		[DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl, EntryPoint = "lua_pushnumber")]
		static extern void native_pushnumber(IntPtr L, double n);

		[DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl, EntryPoint = "lua_pushinteger")]
		static extern void native_pushinteger(IntPtr L, long n);

		[DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
		internal static extern IntPtr lua_pushlstring(IntPtr L, byte[] s, UIntPtr len);

		[DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl, EntryPoint = "lua_pushboolean")]
		static extern void native_pushboolean(IntPtr L, int b);

		[DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void lua_pushcclosure(IntPtr L, IntPtr fn, int n);

		[DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void lua_createtable(IntPtr L, int narr, int nrec);

		[DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
		internal static extern IntPtr lua_newuserdatauv(IntPtr L, UIntPtr size, int nuvalue);

		[DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
		internal static extern int lua_getmetatable(IntPtr L, int objindex);

		[DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
		internal static extern int lua_setmetatable(IntPtr L, int objindex);

		[DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
		internal static extern int lua_getglobal(IntPtr L, string name);

		[DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void lua_setglobal(IntPtr L, string name);

		[DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
		internal static extern int lua_getfield(IntPtr L, int idx, string k);

		[DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
		internal static extern int lua_rawget(IntPtr L, int idx);

		[DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void lua_rawset(IntPtr L, int idx);

		[DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
		internal static extern int lua_rawgeti(IntPtr L, int idx, long n);

		[DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void lua_rawseti(IntPtr L, int idx, long n);

		[DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
		internal static extern int lua_pcallk(IntPtr L, int nargs, int nresults, int errfunc, IntPtr ctx, IntPtr k);

		[DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
		internal static extern int luaL_loadbufferx(IntPtr L, byte[] buff, UIntPtr sz, string name, string mode);

		[DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
		internal static extern int luaL_ref(IntPtr L, int t);

		[DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void luaL_unref(IntPtr L, int t, int r);

		// ---- lua.h macros ----

		internal static int lua_upvalueindex(int i)
		{
			return LUA_REGISTRYINDEX - i;
		}

		internal static void lua_pop(IntPtr L, int n)
		{
			lua_settop(L, -n - 1);
		}

		internal static void lua_insert(IntPtr L, int idx)
		{
			lua_rotate(L, idx, 1);
		}

		internal static void lua_remove(IntPtr L, int idx)
		{
			lua_rotate(L, idx, -1);
			lua_pop(L, 1);
		}

		internal static void lua_newtable(IntPtr L)
		{
			lua_createtable(L, 0, 0);
		}

		internal static int lua_pcall(IntPtr L, int nargs, int nresults, int errfunc)
		{
			return lua_pcallk(L, nargs, nresults, errfunc, IntPtr.Zero, IntPtr.Zero);
		}

		internal static string lua_typename(IntPtr L, int tp)
		{
			return Marshal.PtrToStringAnsi(native_typename(L, tp));
		}

		/// <summary>
		/// The string at idx (numbers are turned into their text, as Lua does); null for any other
		/// value.
		/// </summary>
		internal static string lua_tostring(IntPtr L, int idx)
		{
			UIntPtr len;
			IntPtr str = lua_tolstring(L, idx, out len);
			if (str == IntPtr.Zero)
			{
				return null;
			}
			int length = (int)len.ToUInt64();
			byte[] bytes = new byte[length];
			Marshal.Copy(str, bytes, 0, length);
			return Encoding.UTF8.GetString(bytes);
		}

		internal static bool lua_isnil(IntPtr L, int idx)
		{
			return lua_type(L, idx) == LUA_TNIL;
		}

		// ---- the members that the bindings call ----

		public static int lua_gettop(IntPtr L)
		{
			return native_gettop(L);
		}

		/// <summary>
		/// tolua's Lua kept every number as a double and printed 2.0 as "2"; Lua 5.4 tells floats
		/// from integers, so a number with an integral value goes in as an integer to keep that
		/// behaviour (tostring, string concatenation, table keys).
		/// </summary>
		public static void lua_pushnumber(IntPtr L, double number)
		{
			if (number == Math.Floor(number) && Math.Abs(number) <= 9007199254740992.0)
			{
				native_pushinteger(L, (long)number);
				return;
			}
			native_pushnumber(L, number);
		}

		public static void lua_pushinteger(IntPtr L, long n)
		{
			native_pushinteger(L, n);
		}

		public static void lua_pushboolean(IntPtr L, bool value)
		{
			native_pushboolean(L, value ? 1 : 0);
		}

		/// <summary>
		/// Pushes the text as a Lua string (UTF-8); a null string is pushed as nil.
		/// </summary>
		public static void lua_pushstring(IntPtr L, string str)
		{
			if (str == null)
			{
				lua_pushnil(L);
				return;
			}
			byte[] bytes = Encoding.UTF8.GetBytes(str);
			lua_pushlstring(L, bytes, (UIntPtr)(ulong)bytes.Length);
		}

		/// <summary>
		/// The number at idx, 0 where the value is not a number (nor a numeric string).
		/// </summary>
		public static double lua_tonumber(IntPtr L, int idx)
		{
			int isnum;
			return lua_tonumberx(L, idx, out isnum);
		}

		/// <summary>
		/// false only for nil and false, as Lua's truth.
		/// </summary>
		public static bool lua_toboolean(IntPtr L, int idx)
		{
			return native_toboolean(L, idx) != 0;
		}

		public static double luaL_checknumber(IntPtr L, int stackPos)
		{
			int isnum;
			double number = lua_tonumberx(L, stackPos, out isnum);
			if (isnum == 0)
			{
				throw ArgError(L, stackPos, "number");
			}
			return number;
		}

		public static bool luaL_checkboolean(IntPtr L, int stackPos)
		{
			if (lua_type(L, stackPos) != LUA_TBOOLEAN)
			{
				throw ArgError(L, stackPos, "boolean");
			}
			return native_toboolean(L, stackPos) != 0;
		}

		/// <summary>
		/// Lua integers stand for the 64-bit values (Lua 5.4 has them natively).
		/// </summary>
		public static void tolua_pushint64(IntPtr L, long n)
		{
			native_pushinteger(L, n);
		}

		/// <summary>
		/// An integer, a float with an integral value or a numeric string, as a long.
		/// </summary>
		public static long tolua_checkint64(IntPtr L, int stackPos)
		{
			int isnum;
			long n = lua_tointegerx(L, stackPos, out isnum);
			if (isnum == 0)
			{
				throw ArgError(L, stackPos, "int64");
			}
			return n;
		}

		/// <summary>
		/// Raises a Lua error with the message once the running C# function returns. The result
		/// is what the function returns.
		/// </summary>
		public static int luaL_throw(IntPtr L, string message)
		{
			s_pending_error = message;
			return 0;
		}

		/// <summary>
		/// Raises the exception as a Lua error once the running C# function returns. The result
		/// is what the function returns.
		/// </summary>
		public static int toluaL_exception(IntPtr L, Exception e)
		{
			return toluaL_exception(L, e, null, null);
		}

		public static int toluaL_exception(IntPtr L, Exception e, object o)
		{
			return toluaL_exception(L, e, o, null);
		}

		/// <summary>
		/// With no object (o is null) and a message, the message is raised instead of the
		/// exception: the getters and setters pass "attempt to index X on a nil value".
		/// </summary>
		public static int toluaL_exception(IntPtr L, Exception e, object o, string msg)
		{
			string message;
			if (o == null && msg != null)
			{
				message = msg;
			}
			else if (e is LuaException)
			{
				message = e.Message;
			}
			else
			{
				message = e.ToString();
			}
			s_pending_error = message;
			return 0;
		}

		internal static LuaException ArgError(IntPtr L, int stackPos, string expected)
		{
			int type = lua_type(L, stackPos);
			string got = type == LUA_TNONE ? "no value" : lua_typename(L, type);
			return new LuaException(string.Format("bad argument #{0} ({1} expected, got {2})", stackPos, expected, got));
		}
	}
}
