// Stand-in for tolua's Lua_Debug: the activation record (lua_Debug of Lua 5.4's lua.h) that a
// debug hook (LuaHookFunc, src/LuaInterface/LuaDefines.cs) receives.
using System;
using System.Runtime.InteropServices;

namespace LuaInterface
{
	[StructLayout(LayoutKind.Sequential)]
	public struct Lua_Debug
	{
		public int eventcode;
		public IntPtr _name;
		public IntPtr _namewhat;
		public IntPtr _what;
		public IntPtr _source;
		public UIntPtr srclen;
		public int currentline;
		public int linedefined;
		public int lastlinedefined;
		public byte nups;
		public byte nparams;
		public byte isvararg;
		public byte istailcall;
		public ushort ftransfer;
		public ushort ntransfer;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 60)]
		public byte[] _short_src;
		public IntPtr i_ci;
	}
}
