// Stand-ins for the attributes of tolua that the project's code carries: MonoPInvokeCallback
// (marks a static method that native Lua calls; needed by AOT builds, a plain marker here),
// NoToLua (keeps a member out of generated bindings) and LuaByteBuffer (marks a byte[] that Lua
// sees as a string buffer).
using System;

namespace LuaInterface
{
	[AttributeUsage(AttributeTargets.Method)]
	public sealed class MonoPInvokeCallbackAttribute : Attribute
	{
		public Type DelegateType { get; private set; }

		public MonoPInvokeCallbackAttribute(Type delegateType)
		{
			DelegateType = delegateType;
		}
	}

	[AttributeUsage(AttributeTargets.Method | AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Constructor | AttributeTargets.Class)]
	public sealed class NoToLuaAttribute : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
	public sealed class LuaByteBufferAttribute : Attribute
	{
	}
}
