// Stand-in for tolua's StackTraits<T>: reads an argument of type T off the Lua stack.
using System;

namespace LuaInterface
{
	public static class StackTraits<T>
	{
		/// <summary>
		/// The argument at pos as a T; a Lua error (LuaException) where it is not one.
		/// </summary>
		public static T Check(IntPtr L, int pos)
		{
			return (T)ToLua.CheckVar(L, pos, typeof(T));
		}
	}
}
