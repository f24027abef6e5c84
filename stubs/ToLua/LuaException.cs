// Stand-in for tolua's LuaException: a Lua error (from a script, or from a failed check of an
// argument that a binding reads) as a C# exception.
using System;

namespace LuaInterface
{
	public class LuaException : Exception
	{
		public LuaException(string message) : base(message)
		{
		}
	}
}
