// Stand-in for tolua's LuaState: one Lua 5.4 state (KeraLua's native liblua54) with the standard
// libraries, the class tables that the *Wrap.cs bindings register (BeginClass, RegFunction,
// RegVar, EndClass), and the table of C# objects that Lua holds as userdata.
//
// How it runs: a C# object pushed to Lua is a userdata holding an index into this state's object
// table, with the class table of its type (or of its nearest registered base type) as metatable;
// the class table's __index and __newindex find the registered functions, getters and setters
// along the base classes. Every C# function reaches Lua through one native dispatcher (a C closure
// holding the function's number), wrapped in a small Lua function that raises, with Lua's own
// error(), the error that the C# function reported, so no Lua error crosses managed frames.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;

namespace LuaInterface
{
	public class LuaState : IDisposable
	{
		/// <summary>
		/// The Lua side of the runtime; run once per state, it returns a table of helpers.
		/// </summary>
		const string BOOTSTRAP = @"
local error, rawget, rawset, getmetatable, setmetatable, type, tostring = error, rawget, rawset, getmetatable, setmetatable, type, tostring
local gmatch = string.gmatch
local G = _G
local T = {}
local ERR = {}
T.err = ERR
T.traceback = debug.traceback

local function check(...)
	if ... == ERR then
		local _, msg = ...
		error(msg, 0)
	end
	return ...
end

function T.wrap(cf)
	return function(...) return check(cf(...)) end
end

local function index(obj, key)
	local c = getmetatable(obj)
	while c do
		local v = rawget(c, key)
		if v ~= nil then return v end
		local g = rawget(c, '.get')[key]
		if g ~= nil then return g(obj) end
		c = rawget(c, '.base')
	end
	return nil
end

local function newindex(obj, key, value)
	local c = getmetatable(obj)
	while c do
		local s = rawget(c, '.set')[key]
		if s ~= nil then
			s(obj, value)
			return
		end
		if rawget(c, '.get')[key] ~= nil then
			error('field or property ' .. tostring(key) .. ' is read-only', 2)
		end
		c = rawget(c, '.base')
	end
	error('field or property ' .. tostring(key) .. ' does not exist', 2)
end

local static_mt = {}
static_mt.__index = function(cls, key)
	local g = rawget(cls, '.get')[key]
	if g ~= nil then return g(cls) end
	local c = rawget(cls, '.base')
	while c do
		local v = rawget(c, key)
		if v ~= nil then return v end
		g = rawget(c, '.get')[key]
		if g ~= nil then return g(cls) end
		c = rawget(c, '.base')
	end
	return nil
end
static_mt.__newindex = function(cls, key, value)
	local c = cls
	while c do
		local s = rawget(c, '.set')[key]
		if s ~= nil then
			s(cls, value)
			return
		end
		if rawget(c, '.get')[key] ~= nil then
			error('field or property ' .. tostring(key) .. ' is read-only', 2)
		end
		c = rawget(c, '.base')
	end
	error('field or property ' .. tostring(key) .. ' does not exist', 2)
end

function T.newclass(name)
	local cls = {}
	rawset(cls, '.get', {})
	rawset(cls, '.set', {})
	rawset(cls, '.name', name)
	cls.__index = index
	cls.__newindex = newindex
	return setmetatable(cls, static_mt)
end

local inherited = { '__tostring', '__eq' }
function T.link(cls, base)
	rawset(cls, '.base', base)
	for i = 1, #inherited do
		local k = inherited[i]
		if rawget(cls, k) == nil and base ~= nil then
			local v = base[k]
			if v ~= nil then rawset(cls, k, v) end
		end
	end
end

function T.getpath(path)
	local v = G
	for part in gmatch(path, '[^%.]+') do
		if type(v) ~= 'table' then return nil end
		v = v[part]
	end
	return v
end

function T.get(t, k)
	return t[k]
end

T.ubox = setmetatable({}, { __mode = 'v' })
return T
";

		/// <summary>
		/// The main thread of the state.
		/// </summary>
		public IntPtr L;

		static readonly Dictionary<IntPtr, LuaState> s_states = new Dictionary<IntPtr, LuaState>();
		static IntPtr s_last_L;
		static LuaState s_last_state;

		// Every C# function pushed to Lua, by number (the dispatcher's upvalue).
		static readonly List<LuaCSFunction> s_functions = new List<LuaCSFunction>();
		static readonly Dictionary<LuaCSFunction, int> s_function_ids = new Dictionary<LuaCSFunction, int>();
		static readonly LuaCSFunction s_dispatch = Dispatch;
		static readonly IntPtr s_dispatch_ptr = Marshal.GetFunctionPointerForDelegate(s_dispatch);
		static readonly LuaCSFunction s_collect = Collect;
		static readonly IntPtr s_collect_ptr = Marshal.GetFunctionPointerForDelegate(s_collect);

		// Registry references to the helpers that BOOTSTRAP returns.
		int m_ref_wrap;
		int m_ref_err;
		int m_ref_traceback;
		int m_ref_newclass;
		int m_ref_link;
		int m_ref_getpath;
		int m_ref_get;
		int m_ref_ubox;
		int m_ref_base_class;

		// The object table: index -> object, and, for reference types, object -> index.
		readonly List<object> m_objects = new List<object>();
		readonly Stack<int> m_free_indices = new Stack<int>();
		readonly Dictionary<object, int> m_object_indices = new Dictionary<object, int>(ReferenceEqualityComparer.Instance);

		// Registered classes: type -> registry reference of its class table, and the base type
		// that its binding declared.
		readonly Dictionary<Type, int> m_class_refs = new Dictionary<Type, int>();
		readonly Dictionary<Type, Type> m_class_bases = new Dictionary<Type, Type>();
		readonly Dictionary<Type, int> m_metatable_cache = new Dictionary<Type, int>();

		// The class between BeginClass and EndClass.
		Type m_class_type;
		Type m_class_base_type;
		string m_class_name;
		int m_class_ref = -1;

		// References that finalizers of LuaTable/LuaFunction gave up; freed on the main thread.
		internal readonly ConcurrentQueue<int> m_dead_refs = new ConcurrentQueue<int>();

		bool m_disposed;
		bool m_started;

		/// <summary>
		/// Makes a Lua state with the standard libraries.
		/// </summary>
		public LuaState()
		{
			L = LuaDLL.luaL_newstate();
			if (L == IntPtr.Zero)
			{
				throw new LuaException("can not create a Lua state");
			}
			s_states[L] = this;
			m_objects.Add(null); // index 0 stays unused
			LuaDLL.luaL_openlibs(L);
		}

		/// <summary>
		/// Starts the runtime on the state: the Lua side of the classes, objects and error
		/// handling. Binding, running a chunk or reading a global start it when it has not been
		/// started; starting again does nothing.
		/// </summary>
		public void Start()
		{
			if (m_started)
			{
				return;
			}
			m_started = true;
			byte[] chunk = Encoding.UTF8.GetBytes(BOOTSTRAP);
			if (LuaDLL.luaL_loadbufferx(L, chunk, (UIntPtr)(ulong)chunk.Length, "=tolua", null) != 0
				|| LuaDLL.lua_pcall(L, 0, 1, 0) != 0)
			{
				string error = LuaDLL.lua_tostring(L, -1);
				throw new LuaException(error);
			}
			m_ref_wrap = RefField("wrap");
			m_ref_err = RefField("err");
			m_ref_traceback = RefField("traceback");
			m_ref_newclass = RefField("newclass");
			m_ref_link = RefField("link");
			m_ref_getpath = RefField("getpath");
			m_ref_get = RefField("get");
			m_ref_ubox = RefField("ubox");
			LuaDLL.lua_pop(L, 1);

			// The class of every object whose type has no binding of its own.
			m_ref_base_class = NewClassTable("System.Object");
			LuaDLL.lua_rawgeti(L, LuaDLL.LUA_REGISTRYINDEX, m_ref_base_class);
			SetRawField(-1, "__tostring", ToLua.op_ToString);
			SetGc(-1);
			LuaDLL.lua_pop(L, 1);
		}

		/// <summary>
		/// The state that a Lua thread (or the main thread) belongs to.
		/// </summary>
		public static LuaState Get(IntPtr L)
		{
			if (L == s_last_L && s_last_state != null)
			{
				return s_last_state;
			}
			LuaState state;
			if (!s_states.TryGetValue(L, out state))
			{
				LuaDLL.lua_rawgeti(L, LuaDLL.LUA_REGISTRYINDEX, LuaDLL.LUA_RIDX_MAINTHREAD);
				IntPtr main = LuaDLL.lua_tothread(L, -1);
				LuaDLL.lua_pop(L, 1);
				s_states.TryGetValue(main, out state);
			}
			if (state != null)
			{
				s_last_L = L;
				s_last_state = state;
			}
			return state;
		}

		int RefField(string name)
		{
			LuaDLL.lua_getfield(L, -1, name);
			return LuaDLL.luaL_ref(L, LuaDLL.LUA_REGISTRYINDEX);
		}

		/// <summary>
		/// Runs a chunk of Lua. A syntax or run-time error is thrown as a LuaException carrying
		/// Lua's message and traceback.
		/// </summary>
		public void DoString(string chunk, string chunkName = "LuaState.cs")
		{
			Start();
			FreeDeadRefs();
			byte[] bytes = Encoding.UTF8.GetBytes(chunk ?? string.Empty);
			int old_top = LuaDLL.lua_gettop(L);
			LuaDLL.lua_rawgeti(L, LuaDLL.LUA_REGISTRYINDEX, m_ref_traceback);
			int errfunc = old_top + 1;
			if (LuaDLL.luaL_loadbufferx(L, bytes, (UIntPtr)(ulong)bytes.Length, "@" + chunkName, null) != 0)
			{
				ThrowTop(old_top);
			}
			if (LuaDLL.lua_pcall(L, 0, LuaDLL.LUA_MULTRET, errfunc) != 0)
			{
				ThrowTop(old_top);
			}
			LuaDLL.lua_settop(L, old_top);
		}

		/// <summary>
		/// Throws the error message on top of the stack, after putting the stack back to top.
		/// </summary>
		internal void ThrowTop(int top)
		{
			string message = LuaDLL.lua_tostring(L, -1) ?? "error object is not a string";
			LuaDLL.lua_settop(L, top);
			throw new LuaException(message);
		}

		/// <summary>
		/// The global table at a (dotted) name, or null; a miss is logged when asked.
		/// </summary>
		public LuaTable GetTable(string name, bool beLogMiss = true)
		{
			object value = GetPath(name);
			LuaTable table = value as LuaTable;
			if (table == null)
			{
				DisposeUnused(value);
				if (beLogMiss)
				{
					UnityEngine.Debug.LogWarning("Lua table " + name + " not exists");
				}
			}
			return table;
		}

		/// <summary>
		/// The global function at a (dotted) name, or null; a miss is logged when asked.
		/// </summary>
		public LuaFunction GetFunction(string name, bool beLogMiss = true)
		{
			object value = GetPath(name);
			LuaFunction function = value as LuaFunction;
			if (function == null)
			{
				DisposeUnused(value);
				if (beLogMiss)
				{
					UnityEngine.Debug.LogWarning("Lua function " + name + " not exists");
				}
			}
			return function;
		}

		static void DisposeUnused(object value)
		{
			LuaBaseRef reference = value as LuaBaseRef;
			if (reference != null)
			{
				reference.Dispose();
			}
		}

		object GetPath(string name)
		{
			Start();
			int old_top = LuaDLL.lua_gettop(L);
			LuaDLL.lua_rawgeti(L, LuaDLL.LUA_REGISTRYINDEX, m_ref_getpath);
			LuaDLL.lua_pushstring(L, name);
			if (LuaDLL.lua_pcall(L, 1, 1, 0) != 0)
			{
				ThrowTop(old_top);
			}
			object value = ToLua.ToVarObject(L, -1);
			LuaDLL.lua_settop(L, old_top);
			return value;
		}

		/// <summary>
		/// Pushes t[key] (metamethods included) for the table on top of the stack, replacing it.
		/// </summary>
		internal void GetIndexed(IntPtr L, object key)
		{
			int table = LuaDLL.lua_gettop(L);
			LuaDLL.lua_rawgeti(L, LuaDLL.LUA_REGISTRYINDEX, m_ref_get);
			LuaDLL.lua_pushvalue(L, table);
			ToLua.Push(L, key);
			if (LuaDLL.lua_pcall(L, 2, 1, 0) != 0)
			{
				ThrowTop(table - 1);
			}
			LuaDLL.lua_remove(L, table);
		}

		internal void PushTraceback(IntPtr L)
		{
			Start();
			LuaDLL.lua_rawgeti(L, LuaDLL.LUA_REGISTRYINDEX, m_ref_traceback);
		}

		internal void FreeDeadRefs()
		{
			int reference;
			while (m_dead_refs.TryDequeue(out reference))
			{
				LuaDLL.luaL_unref(L, LuaDLL.LUA_REGISTRYINDEX, reference);
			}
		}

		// ---- classes ----

		int NewClassTable(string name)
		{
			LuaDLL.lua_rawgeti(L, LuaDLL.LUA_REGISTRYINDEX, m_ref_newclass);
			LuaDLL.lua_pushstring(L, name);
			if (LuaDLL.lua_pcall(L, 1, 1, 0) != 0)
			{
				ThrowTop(LuaDLL.lua_gettop(L) - 1);
			}
			return LuaDLL.luaL_ref(L, LuaDLL.LUA_REGISTRYINDEX);
		}

		/// <summary>
		/// Opens the class table of a type; the functions and fields registered until EndClass go
		/// into it. The table is the global of that name (the type's name unless one is given).
		/// </summary>
		public void BeginClass(Type t, Type baseType, string name = null)
		{
			Start();
			m_class_type = t;
			m_class_base_type = baseType;
			m_class_name = name ?? t.Name;
			int existing;
			if (m_class_refs.TryGetValue(t, out existing))
			{
				m_class_ref = existing;
			}
			else
			{
				m_class_ref = NewClassTable(m_class_name);
			}
		}

		/// <summary>
		/// A function (or metamethod such as __eq, __tostring) of the open class.
		/// </summary>
		public void RegFunction(string name, LuaCSFunction func)
		{
			LuaDLL.lua_rawgeti(L, LuaDLL.LUA_REGISTRYINDEX, m_class_ref);
			SetRawField(-1, name, func);
			LuaDLL.lua_pop(L, 1);
		}

		/// <summary>
		/// A field of the open class: obj.name calls get, obj.name = v calls set (with obj and v);
		/// a null set makes the field read-only.
		/// </summary>
		public void RegVar(string name, LuaCSFunction get, LuaCSFunction set)
		{
			LuaDLL.lua_rawgeti(L, LuaDLL.LUA_REGISTRYINDEX, m_class_ref);
			if (get != null)
			{
				LuaDLL.lua_pushstring(L, ".get");
				LuaDLL.lua_rawget(L, -2);
				SetRawField(-1, name, get);
				LuaDLL.lua_pop(L, 1);
			}
			if (set != null)
			{
				LuaDLL.lua_pushstring(L, ".set");
				LuaDLL.lua_rawget(L, -2);
				SetRawField(-1, name, set);
				LuaDLL.lua_pop(L, 1);
			}
			LuaDLL.lua_pop(L, 1);
		}

		/// <summary>
		/// Closes the open class: it becomes the global of its name and the metatable of the
		/// objects of its type, and every registered class is linked to its nearest registered
		/// base class.
		/// </summary>
		public void EndClass()
		{
			LuaDLL.lua_rawgeti(L, LuaDLL.LUA_REGISTRYINDEX, m_class_ref);
			SetGc(-1);
			LuaDLL.lua_setglobal(L, m_class_name);
			m_class_refs[m_class_type] = m_class_ref;
			m_class_bases[m_class_type] = m_class_base_type;
			m_class_type = null;
			m_class_base_type = null;
			m_class_name = null;
			m_class_ref = -1;
			m_metatable_cache.Clear();
			LinkClasses();
		}

		void LinkClasses()
		{
			foreach (KeyValuePair<Type, int> pair in m_class_refs)
			{
				int base_ref = m_ref_base_class;
				for (Type t = m_class_bases[pair.Key]; t != null; t = t.BaseType)
				{
					int found;
					if (m_class_refs.TryGetValue(t, out found))
					{
						base_ref = found;
						break;
					}
				}
				LuaDLL.lua_rawgeti(L, LuaDLL.LUA_REGISTRYINDEX, m_ref_link);
				LuaDLL.lua_rawgeti(L, LuaDLL.LUA_REGISTRYINDEX, pair.Value);
				LuaDLL.lua_rawgeti(L, LuaDLL.LUA_REGISTRYINDEX, base_ref);
				if (LuaDLL.lua_pcall(L, 2, 0, 0) != 0)
				{
					ThrowTop(LuaDLL.lua_gettop(L) - 1);
				}
			}
		}

		/// <summary>
		/// t[name] = the C# function, for the table at idx (raw set).
		/// </summary>
		void SetRawField(int idx, string name, LuaCSFunction func)
		{
			int table = idx < 0 ? LuaDLL.lua_gettop(L) + idx + 1 : idx;
			LuaDLL.lua_pushstring(L, name);
			PushCSFunction(L, func);
			LuaDLL.lua_rawset(L, table);
		}

		void SetGc(int idx)
		{
			int table = idx < 0 ? LuaDLL.lua_gettop(L) + idx + 1 : idx;
			LuaDLL.lua_pushstring(L, "__gc");
			LuaDLL.lua_pushcclosure(L, s_collect_ptr, 0);
			LuaDLL.lua_rawset(L, table);
		}

		/// <summary>
		/// Pushes a C# function as a Lua function.
		/// </summary>
		internal void PushCSFunction(IntPtr L, LuaCSFunction func)
		{
			Start();
			int id;
			if (!s_function_ids.TryGetValue(func, out id))
			{
				id = s_functions.Count;
				s_functions.Add(func);
				s_function_ids[func] = id;
			}
			LuaDLL.lua_rawgeti(L, LuaDLL.LUA_REGISTRYINDEX, m_ref_wrap);
			LuaDLL.lua_pushinteger(L, id);
			LuaDLL.lua_rawgeti(L, LuaDLL.LUA_REGISTRYINDEX, m_ref_err);
			LuaDLL.lua_pushcclosure(L, s_dispatch_ptr, 2);
			if (LuaDLL.lua_pcall(L, 1, 1, 0) != 0)
			{
				ThrowTop(LuaDLL.lua_gettop(L) - 1);
			}
		}

		/// <summary>
		/// The native entry of every C# function: runs it and, where it reported an error, returns
		/// the error marker and the message for the Lua wrapper to raise.
		/// </summary>
		[MonoPInvokeCallback(typeof(LuaCSFunction))]
		static int Dispatch(IntPtr L)
		{
			int result;
			LuaDLL.s_pending_error = null;
			try
			{
				int isnum;
				int id = (int)LuaDLL.lua_tointegerx(L, LuaDLL.lua_upvalueindex(1), out isnum);
				result = s_functions[id](L);
			}
			catch (Exception e)
			{
				result = LuaDLL.toluaL_exception(L, e);
			}
			string error = LuaDLL.s_pending_error;
			if (error != null)
			{
				LuaDLL.s_pending_error = null;
				LuaDLL.lua_settop(L, 0);
				LuaDLL.lua_pushvalue(L, LuaDLL.lua_upvalueindex(2));
				LuaDLL.lua_pushstring(L, error);
				return 2;
			}
			return result;
		}

		/// <summary>
		/// __gc of every class: the object leaves the object table with its userdata.
		/// </summary>
		[MonoPInvokeCallback(typeof(LuaCSFunction))]
		static int Collect(IntPtr L)
		{
			try
			{
				IntPtr udata = LuaDLL.lua_touserdata(L, 1);
				LuaState state = Get(L);
				if (udata != IntPtr.Zero && state != null)
				{
					state.RemoveObject(Marshal.ReadInt32(udata));
				}
			}
			catch (Exception e)
			{
				UnityEngine.Debug.LogError(e.ToString());
			}
			return 0;
		}

		// ---- objects ----

		int AddObject(object obj)
		{
			if (m_free_indices.Count > 0)
			{
				int index = m_free_indices.Pop();
				m_objects[index] = obj;
				return index;
			}
			m_objects.Add(obj);
			return m_objects.Count - 1;
		}

		void RemoveObject(int index)
		{
			if (index <= 0 || index >= m_objects.Count)
			{
				return;
			}
			object obj = m_objects[index];
			int mapped;
			if (obj != null && m_object_indices.TryGetValue(obj, out mapped) && mapped == index)
			{
				m_object_indices.Remove(obj);
			}
			m_objects[index] = null;
			m_free_indices.Push(index);
		}

		internal object GetObject(int index)
		{
			if (index <= 0 || index >= m_objects.Count)
			{
				return null;
			}
			return m_objects[index];
		}

		internal void SetObject(int index, object obj)
		{
			if (index > 0 && index < m_objects.Count)
			{
				m_objects[index] = obj;
			}
		}

		/// <summary>
		/// Pushes a C# object as userdata (the same userdata again for an object already in Lua;
		/// a new one for each value-type copy).
		/// </summary>
		internal void PushObject(IntPtr L, object obj)
		{
			Start();
			if (obj == null)
			{
				LuaDLL.lua_pushnil(L);
				return;
			}
			bool by_reference = !obj.GetType().IsValueType;
			int index;
			if (by_reference && m_object_indices.TryGetValue(obj, out index))
			{
				LuaDLL.lua_rawgeti(L, LuaDLL.LUA_REGISTRYINDEX, m_ref_ubox);
				if (LuaDLL.lua_rawgeti(L, -1, index) == LuaDLL.LUA_TUSERDATA)
				{
					LuaDLL.lua_remove(L, -2);
					return;
				}
				// Its userdata is being collected; the object gets a new one.
				LuaDLL.lua_pop(L, 2);
				m_object_indices.Remove(obj);
			}
			index = AddObject(obj);
			IntPtr udata = LuaDLL.lua_newuserdatauv(L, (UIntPtr)4u, 0);
			Marshal.WriteInt32(udata, index);
			LuaDLL.lua_rawgeti(L, LuaDLL.LUA_REGISTRYINDEX, GetMetatableRef(obj.GetType()));
			LuaDLL.lua_setmetatable(L, -2);
			LuaDLL.lua_rawgeti(L, LuaDLL.LUA_REGISTRYINDEX, m_ref_ubox);
			LuaDLL.lua_pushvalue(L, -2);
			LuaDLL.lua_rawseti(L, -2, index);
			LuaDLL.lua_pop(L, 1);
			if (by_reference)
			{
				m_object_indices[obj] = index;
			}
		}

		int GetMetatableRef(Type type)
		{
			int reference;
			if (m_metatable_cache.TryGetValue(type, out reference))
			{
				return reference;
			}
			reference = m_ref_base_class;
			for (Type t = type; t != null; t = t.BaseType)
			{
				int found;
				if (m_class_refs.TryGetValue(t, out found))
				{
					reference = found;
					break;
				}
			}
			m_metatable_cache[type] = reference;
			return reference;
		}

		/// <summary>
		/// The object-table index of the userdata at stackPos; false for any value that is not an
		/// object of this runtime.
		/// </summary>
		internal bool TryGetObjectIndex(IntPtr L, int stackPos, out int index)
		{
			index = 0;
			if (!m_started || LuaDLL.lua_type(L, stackPos) != LuaDLL.LUA_TUSERDATA)
			{
				return false;
			}
			int pos = stackPos < 0 && stackPos > LuaDLL.LUA_REGISTRYINDEX ? LuaDLL.lua_gettop(L) + stackPos + 1 : stackPos;
			IntPtr udata = LuaDLL.lua_touserdata(L, pos);
			index = Marshal.ReadInt32(udata);
			LuaDLL.lua_rawgeti(L, LuaDLL.LUA_REGISTRYINDEX, m_ref_ubox);
			LuaDLL.lua_rawgeti(L, -1, index);
			bool ours = LuaDLL.lua_rawequal(L, -1, pos) != 0;
			LuaDLL.lua_pop(L, 2);
			return ours;
		}

		/// <summary>
		/// Closes the state.
		/// </summary>
		public void Dispose()
		{
			if (m_disposed)
			{
				return;
			}
			m_disposed = true;
			LuaDLL.lua_close(L);
			s_states.Remove(L);
			if (s_last_state == this)
			{
				s_last_state = null;
				s_last_L = IntPtr.Zero;
			}
			m_objects.Clear();
			m_object_indices.Clear();
			L = IntPtr.Zero;
		}

		internal bool IsDisposed
		{
			get { return m_disposed; }
		}
	}
}
