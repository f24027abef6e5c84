// Stand-in for tolua's generated LuaBinder: binds every *Wrap class of the project (each has a
// static Register(LuaState) method) to a Lua state, so that Lua can call what each registers.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace LuaInterface
{
	public static class LuaBinder
	{
		/// <summary>
		/// Registers every binding class built into the game (a class named *Wrap with a public
		/// static Register(LuaState)), in name order.
		/// </summary>
		public static void Bind(LuaState L)
		{
			List<MethodInfo> registers = new List<MethodInfo>();
			foreach (Type type in typeof(LuaBinder).Assembly.GetTypes())
			{
				if (!type.IsClass || !type.Name.EndsWith("Wrap", StringComparison.Ordinal))
				{
					continue;
				}
				MethodInfo register = type.GetMethod("Register", BindingFlags.Public | BindingFlags.Static, null, new Type[] { typeof(LuaState) }, null);
				if (register != null)
				{
					registers.Add(register);
				}
			}
			registers.Sort((a, b) => string.CompareOrdinal(a.DeclaringType.FullName, b.DeclaringType.FullName));
			foreach (MethodInfo register in registers)
			{
				register.Invoke(null, new object[] { L });
			}
		}
	}
}
