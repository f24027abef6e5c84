// Stand-in for tolua's LuaBaseRef: a C# handle on a Lua value (a registry reference), the base of
// LuaTable and LuaFunction.
using System;

namespace LuaInterface
{
	public abstract class LuaBaseRef : IDisposable
	{
		protected LuaState luaState;
		protected int reference;

		protected LuaBaseRef(int reference, LuaState state)
		{
			this.reference = reference;
			luaState = state;
		}

		~LuaBaseRef()
		{
			// Finalizers run on another thread: the reference is freed later on the main one.
			if (reference > 0 && luaState != null && !luaState.IsDisposed)
			{
				luaState.m_dead_refs.Enqueue(reference);
			}
		}

		public void Dispose()
		{
			if (reference > 0 && luaState != null && !luaState.IsDisposed)
			{
				LuaDLL.luaL_unref(luaState.L, LuaDLL.LUA_REGISTRYINDEX, reference);
			}
			reference = -1;
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Pushes the value onto the stack of L.
		/// </summary>
		internal void Push(IntPtr L)
		{
			if (reference <= 0 || luaState.IsDisposed)
			{
				throw new LuaException("the Lua value has been disposed");
			}
			LuaDLL.lua_rawgeti(L, LuaDLL.LUA_REGISTRYINDEX, reference);
		}
	}
}
