/// <summary>
/// Exposes the C# NetParam object to Lua scripts through the ToLua binding layer. Register must run
/// against a LuaState to build the Lua class table: it binds ten callable entries (eight methods,
/// the New constructor and __tostring) and thirty-eight fields, each backed by one get_ and one
/// set_ function. Each bound function follows the Lua C calling convention: it reads its arguments
/// from the Lua stack L, does its work, pushes any result and returns how many values it pushed.
/// Apart from the constructor, each one treats stack slot 1 as the NetParam instance. C# exceptions
/// raised inside any bound function are caught and handed to toluaL_exception instead of escaping
/// into native code.
/// </summary>
public class NetParamWrap
{
	/// <summary>
	/// BeginClass opens the NetParam class with object as its base type and must come before every
	/// RegFunction and RegVar call; EndClass closes it, so all registrations have to stay between
	/// the two. The strings given here are the exact keys Lua code looks up, so renaming one
	/// changes the Lua-visible name even when the C# member stays the same.
	/// </summary>
	public static void Register(LuaInterface.LuaState L)
	{
		L.BeginClass(typeof(NetParam), typeof(object), null);
		// Methods bound below are called from Lua with colon syntax, such as p:Init(...), so the
		// instance arrives in slot 1 and the explicit arguments start at slot 2.
		L.RegFunction("Init", new LuaInterface.LuaCSFunction(NetParamWrap.Init));
		L.RegFunction("AddParam", new LuaInterface.LuaCSFunction(NetParamWrap.AddParam));
		L.RegFunction("SetIsLogin", new LuaInterface.LuaCSFunction(NetParamWrap.SetIsLogin));
		L.RegFunction("SetRetryTimes", new LuaInterface.LuaCSFunction(NetParamWrap.SetRetryTimes));
		L.RegFunction("SetTimeOut", new LuaInterface.LuaCSFunction(NetParamWrap.SetTimeOut));
		L.RegFunction("SetCallBack", new LuaInterface.LuaCSFunction(NetParamWrap.SetCallBack));
		L.RegFunction("ToUrl", new LuaInterface.LuaCSFunction(NetParamWrap.ToUrl));
		L.RegFunction("SetCleanLocalTableCallBack", new LuaInterface.LuaCSFunction(NetParamWrap.SetCleanLocalTableCallBack));
		// New is routed to _CreateNetParam, so Lua creates instances with NetParam.New() and the
		// parameterless C# constructor runs.
		L.RegFunction("New", new LuaInterface.LuaCSFunction(NetParamWrap._CreateNetParam));
		// __tostring uses ToLua's generic op_ToString rather than a function from this wrapper, so
		// tostring(p) in Lua produces a string for the wrapped object.
		L.RegFunction("__tostring", new LuaInterface.LuaCSFunction(LuaInterface.ToLua.op_ToString));
		// Each RegVar pairs a getter with a setter, so every field listed is both readable and
		// writable from Lua; the getters read the instance from slot 1, and the setters read the
		// instance from slot 1 and the new value from slot 2.
		L.RegVar("m_host", new LuaInterface.LuaCSFunction(NetParamWrap.get_m_host), new LuaInterface.LuaCSFunction(NetParamWrap.set_m_host));
		L.RegVar("m_command", new LuaInterface.LuaCSFunction(NetParamWrap.get_m_command), new LuaInterface.LuaCSFunction(NetParamWrap.set_m_command));
		L.RegVar("m_request_type", new LuaInterface.LuaCSFunction(NetParamWrap.get_m_request_type), new LuaInterface.LuaCSFunction(NetParamWrap.set_m_request_type));
		L.RegVar("m_can_abandon", new LuaInterface.LuaCSFunction(NetParamWrap.get_m_can_abandon), new LuaInterface.LuaCSFunction(NetParamWrap.set_m_can_abandon));
		L.RegVar("m_abandon_other", new LuaInterface.LuaCSFunction(NetParamWrap.get_m_abandon_other), new LuaInterface.LuaCSFunction(NetParamWrap.set_m_abandon_other));
		L.RegVar("m_suc_callback", new LuaInterface.LuaCSFunction(NetParamWrap.get_m_suc_callback), new LuaInterface.LuaCSFunction(NetParamWrap.set_m_suc_callback));
		L.RegVar("m_fail_callback", new LuaInterface.LuaCSFunction(NetParamWrap.get_m_fail_callback), new LuaInterface.LuaCSFunction(NetParamWrap.set_m_fail_callback));
		L.RegVar("m_over_callback", new LuaInterface.LuaCSFunction(NetParamWrap.get_m_over_callback), new LuaInterface.LuaCSFunction(NetParamWrap.set_m_over_callback));
		L.RegVar("m_abandon_callback", new LuaInterface.LuaCSFunction(NetParamWrap.get_m_abandon_callback), new LuaInterface.LuaCSFunction(NetParamWrap.set_m_abandon_callback));
		L.RegVar("m_url", new LuaInterface.LuaCSFunction(NetParamWrap.get_m_url), new LuaInterface.LuaCSFunction(NetParamWrap.set_m_url));
		L.RegVar("m_sync", new LuaInterface.LuaCSFunction(NetParamWrap.get_m_sync), new LuaInterface.LuaCSFunction(NetParamWrap.set_m_sync));
		L.RegVar("m_is_time_out", new LuaInterface.LuaCSFunction(NetParamWrap.get_m_is_time_out), new LuaInterface.LuaCSFunction(NetParamWrap.set_m_is_time_out));
		L.RegVar("m_error", new LuaInterface.LuaCSFunction(NetParamWrap.get_m_error), new LuaInterface.LuaCSFunction(NetParamWrap.set_m_error));
		L.RegVar("m_result", new LuaInterface.LuaCSFunction(NetParamWrap.get_m_result), new LuaInterface.LuaCSFunction(NetParamWrap.set_m_result));
		L.RegVar("m_err_code", new LuaInterface.LuaCSFunction(NetParamWrap.get_m_err_code), new LuaInterface.LuaCSFunction(NetParamWrap.set_m_err_code));
		L.RegVar("m_time_cost", new LuaInterface.LuaCSFunction(NetParamWrap.get_m_time_cost), new LuaInterface.LuaCSFunction(NetParamWrap.set_m_time_cost));
		L.RegVar("m_seq_num", new LuaInterface.LuaCSFunction(NetParamWrap.get_m_seq_num), new LuaInterface.LuaCSFunction(NetParamWrap.set_m_seq_num));
		L.RegVar("m_cur_page", new LuaInterface.LuaCSFunction(NetParamWrap.get_m_cur_page), new LuaInterface.LuaCSFunction(NetParamWrap.set_m_cur_page));
		L.RegVar("m_per_page", new LuaInterface.LuaCSFunction(NetParamWrap.get_m_per_page), new LuaInterface.LuaCSFunction(NetParamWrap.set_m_per_page));
		L.RegVar("m_retry_time", new LuaInterface.LuaCSFunction(NetParamWrap.get_m_retry_time), new LuaInterface.LuaCSFunction(NetParamWrap.set_m_retry_time));
		// m_begin_time is the only 64-bit field here; its getter and setter use the tolua int64
		// calls instead of the plain number ones.
		L.RegVar("m_begin_time", new LuaInterface.LuaCSFunction(NetParamWrap.get_m_begin_time), new LuaInterface.LuaCSFunction(NetParamWrap.set_m_begin_time));
		L.RegVar("m_time_out", new LuaInterface.LuaCSFunction(NetParamWrap.get_m_time_out), new LuaInterface.LuaCSFunction(NetParamWrap.set_m_time_out));
		// m_is_login is an int, not a bool, so its getter and setter move numbers rather than true
		// or false.
		L.RegVar("m_is_login", new LuaInterface.LuaCSFunction(NetParamWrap.get_m_is_login), new LuaInterface.LuaCSFunction(NetParamWrap.set_m_is_login));
		L.RegVar("m_params", new LuaInterface.LuaCSFunction(NetParamWrap.get_m_params), new LuaInterface.LuaCSFunction(NetParamWrap.set_m_params));
		L.RegVar("m_wait_time", new LuaInterface.LuaCSFunction(NetParamWrap.get_m_wait_time), new LuaInterface.LuaCSFunction(NetParamWrap.set_m_wait_time));
		L.RegVar("m_show_mask", new LuaInterface.LuaCSFunction(NetParamWrap.get_m_show_mask), new LuaInterface.LuaCSFunction(NetParamWrap.set_m_show_mask));
		L.RegVar("m_is_response_valid", new LuaInterface.LuaCSFunction(NetParamWrap.get_m_is_response_valid), new LuaInterface.LuaCSFunction(NetParamWrap.set_m_is_response_valid));
		L.RegVar("m_session_over", new LuaInterface.LuaCSFunction(NetParamWrap.get_m_session_over), new LuaInterface.LuaCSFunction(NetParamWrap.set_m_session_over));
		L.RegVar("m_receive_pkg_over", new LuaInterface.LuaCSFunction(NetParamWrap.get_m_receive_pkg_over), new LuaInterface.LuaCSFunction(NetParamWrap.set_m_receive_pkg_over));
		L.RegVar("m_can_process_pkg", new LuaInterface.LuaCSFunction(NetParamWrap.get_m_can_process_pkg), new LuaInterface.LuaCSFunction(NetParamWrap.set_m_can_process_pkg));
		L.RegVar("m_socket_response_list", new LuaInterface.LuaCSFunction(NetParamWrap.get_m_socket_response_list), new LuaInterface.LuaCSFunction(NetParamWrap.set_m_socket_response_list));
		L.RegVar("m_is_socket", new LuaInterface.LuaCSFunction(NetParamWrap.get_m_is_socket), new LuaInterface.LuaCSFunction(NetParamWrap.set_m_is_socket));
		L.RegVar("m_service_type", new LuaInterface.LuaCSFunction(NetParamWrap.get_m_service_type), new LuaInterface.LuaCSFunction(NetParamWrap.set_m_service_type));
		L.RegVar("m_is_pb_data", new LuaInterface.LuaCSFunction(NetParamWrap.get_m_is_pb_data), new LuaInterface.LuaCSFunction(NetParamWrap.set_m_is_pb_data));
		L.RegVar("m_need_retry", new LuaInterface.LuaCSFunction(NetParamWrap.get_m_need_retry), new LuaInterface.LuaCSFunction(NetParamWrap.set_m_need_retry));
		L.RegVar("m_abandon_by_commond", new LuaInterface.LuaCSFunction(NetParamWrap.get_m_abandon_by_commond), new LuaInterface.LuaCSFunction(NetParamWrap.set_m_abandon_by_commond));
		L.RegVar("m_need_local_data", new LuaInterface.LuaCSFunction(NetParamWrap.get_m_need_local_data), new LuaInterface.LuaCSFunction(NetParamWrap.set_m_need_local_data));
		L.RegVar("m_local_table", new LuaInterface.LuaCSFunction(NetParamWrap.get_m_local_table), new LuaInterface.LuaCSFunction(NetParamWrap.set_m_local_table));
		L.EndClass();
	}

	/// <summary>
	/// Constructor behind NetParam.New. lua_gettop counts the values on the stack, so
	/// NetParam.New() gives 0 and succeeds, while NetParam:New() passes the class table as a hidden
	/// first argument, gives 1 and is rejected. On success one userdata is pushed and 1 is
	/// returned, so Lua receives the new object as the single result.
	/// </summary>
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int _CreateNetParam(System.IntPtr L)
	{
		int result;
		try
		{
			int num = LuaInterface.LuaDLL.lua_gettop(L);
			if (num == 0)
			{
				NetParam o = new NetParam();
				LuaInterface.ToLua.PushObject(L, o);
				result = 1;
			}
			else
			{
				// Any argument count other than zero raises a Lua error with this message, and no
				// object is created.
				result = LuaInterface.LuaDLL.luaL_throw(L, "invalid arguments to ctor method: NetParam.New");
			}
		}
		catch (System.Exception e)
		{
			// Exceptions from the NetParam constructor or from PushObject end up here; no receiver
			// object is passed because no instance exists yet.
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	/// <summary>
	/// Overload dispatcher for NetParam.Init. The instance counts as argument 1, so lua_gettop
	/// ranges from 3 (instance, host, command) to 9; each extra argument fills the next Init
	/// parameter in order and the rest default to 0 or false. For example p:Init("h", "c", 2, true)
	/// leaves 5 values on the stack, takes the num == 5 branch and calls Init(host, command, 2,
	/// true, false, false, false, false). Returning 0 means the Lua call yields no result.
	/// </summary>
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int Init(System.IntPtr L)
	{
		int result;
		try
		{
			int num = LuaInterface.LuaDLL.lua_gettop(L);
			// Shortest form: retryTimes becomes 0 and all five booleans are false.
			if (num == 3)
			{
				// Slot 1 must hold a NetParam; a call made with a dot instead of a colon shifts
				// every argument one slot left, so the count and the type checks no longer line
				// up.
				NetParam netParam = (NetParam)LuaInterface.ToLua.CheckObject<NetParam>(L, 1);
				// host and command are read from slots 2 and 3 and passed unchanged as Init's
				// first two parameters in every branch.
				string host = LuaInterface.ToLua.CheckString(L, 2);
				string command = LuaInterface.ToLua.CheckString(L, 3);
				netParam.Init(host, command, 0, false, false, false, false, false);
				result = 0;
			}
			else if (num == 4)
			{
				NetParam netParam2 = (NetParam)LuaInterface.ToLua.CheckObject<NetParam>(L, 1);
				string host2 = LuaInterface.ToLua.CheckString(L, 2);
				string command2 = LuaInterface.ToLua.CheckString(L, 3);
				// luaL_checknumber yields a double and the cast truncates toward zero, so a Lua
				// value of 2.9 becomes 2 retries and -0.5 becomes 0.
				int retryTimes = (int)LuaInterface.LuaDLL.luaL_checknumber(L, 4);
				netParam2.Init(host2, command2, retryTimes, false, false, false, false, false);
				result = 0;
			}
			else if (num == 5)
			{
				NetParam netParam3 = (NetParam)LuaInterface.ToLua.CheckObject<NetParam>(L, 1);
				string host3 = LuaInterface.ToLua.CheckString(L, 2);
				string command3 = LuaInterface.ToLua.CheckString(L, 3);
				int retryTimes2 = (int)LuaInterface.LuaDLL.luaL_checknumber(L, 4);
				// Slot 5 supplies cansinglesend; it is read with luaL_checkboolean rather than a
				// truthiness test, so the value has to be a boolean rather than nil or a number.
				bool cansinglesend = LuaInterface.LuaDLL.luaL_checkboolean(L, 5);
				netParam3.Init(host3, command3, retryTimes2, cansinglesend, false, false, false, false);
				result = 0;
			}
			else if (num == 6)
			{
				NetParam netParam4 = (NetParam)LuaInterface.ToLua.CheckObject<NetParam>(L, 1);
				string host4 = LuaInterface.ToLua.CheckString(L, 2);
				string command4 = LuaInterface.ToLua.CheckString(L, 3);
				int retryTimes3 = (int)LuaInterface.LuaDLL.luaL_checknumber(L, 4);
				bool cansinglesend2 = LuaInterface.LuaDLL.luaL_checkboolean(L, 5);
				// Slot 6 supplies needloopblock; from here on each branch repeats the previous one
				// and reads exactly one more slot.
				bool needloopblock = LuaInterface.LuaDLL.luaL_checkboolean(L, 6);
				netParam4.Init(host4, command4, retryTimes3, cansinglesend2, needloopblock, false, false, false);
				result = 0;
			}
			else if (num == 7)
			{
				NetParam netParam5 = (NetParam)LuaInterface.ToLua.CheckObject<NetParam>(L, 1);
				string host5 = LuaInterface.ToLua.CheckString(L, 2);
				string command5 = LuaInterface.ToLua.CheckString(L, 3);
				int retryTimes4 = (int)LuaInterface.LuaDLL.luaL_checknumber(L, 4);
				bool cansinglesend3 = LuaInterface.LuaDLL.luaL_checkboolean(L, 5);
				bool needloopblock2 = LuaInterface.LuaDLL.luaL_checkboolean(L, 6);
				// Slot 7 supplies useLocalTable. A caller that wants to set a later flag must
				// still pass explicit values for every earlier slot, because the dispatch looks
				// only at the count.
				bool useLocalTable = LuaInterface.LuaDLL.luaL_checkboolean(L, 7);
				netParam5.Init(host5, command5, retryTimes4, cansinglesend3, needloopblock2, useLocalTable, false, false);
				result = 0;
			}
			else if (num == 8)
			{
				NetParam netParam6 = (NetParam)LuaInterface.ToLua.CheckObject<NetParam>(L, 1);
				string host6 = LuaInterface.ToLua.CheckString(L, 2);
				string command6 = LuaInterface.ToLua.CheckString(L, 3);
				int retryTimes5 = (int)LuaInterface.LuaDLL.luaL_checknumber(L, 4);
				bool cansinglesend4 = LuaInterface.LuaDLL.luaL_checkboolean(L, 5);
				bool needloopblock3 = LuaInterface.LuaDLL.luaL_checkboolean(L, 6);
				bool useLocalTable2 = LuaInterface.LuaDLL.luaL_checkboolean(L, 7);
				// Slot 8 supplies cleanBefore; needCallBack still defaults to false in this
				// branch.
				bool cleanBefore = LuaInterface.LuaDLL.luaL_checkboolean(L, 8);
				netParam6.Init(host6, command6, retryTimes5, cansinglesend4, needloopblock3, useLocalTable2, cleanBefore, false);
				result = 0;
			}
			else if (num == 9)
			{
				NetParam netParam7 = (NetParam)LuaInterface.ToLua.CheckObject<NetParam>(L, 1);
				string host7 = LuaInterface.ToLua.CheckString(L, 2);
				string command7 = LuaInterface.ToLua.CheckString(L, 3);
				int retryTimes6 = (int)LuaInterface.LuaDLL.luaL_checknumber(L, 4);
				bool cansinglesend5 = LuaInterface.LuaDLL.luaL_checkboolean(L, 5);
				bool needloopblock4 = LuaInterface.LuaDLL.luaL_checkboolean(L, 6);
				bool useLocalTable3 = LuaInterface.LuaDLL.luaL_checkboolean(L, 7);
				bool cleanBefore2 = LuaInterface.LuaDLL.luaL_checkboolean(L, 8);
				// Full form: all nine slots are read and no parameter falls back to a default.
				bool needCallBack = LuaInterface.LuaDLL.luaL_checkboolean(L, 9);
				netParam7.Init(host7, command7, retryTimes6, cansinglesend5, needloopblock4, useLocalTable3, cleanBefore2, needCallBack);
				result = 0;
			}
			else
			{
				// Counts below 3 or above 9 land here; for example p:Init("h") gives 2 and raises
				// a Lua error with this message instead of calling Init.
				result = LuaInterface.LuaDLL.luaL_throw(L, "invalid arguments to method: NetParam.Init");
			}
		}
		catch (System.Exception e)
		{
			// C# exceptions thrown while reading arguments or inside NetParam.Init are turned into
			// a Lua error here; Init has either been called with a complete argument list or not
			// at all.
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	/// <summary>
	/// Forwards one key/value pair to NetParam.AddParam. CheckArgsCount demands exactly three stack
	/// values (instance, key, value), so p:AddParam("k") or an extra trailing argument is rejected
	/// before anything is added.
	/// </summary>
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int AddParam(System.IntPtr L)
	{
		int result;
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 3);
			NetParam netParam = (NetParam)LuaInterface.ToLua.CheckObject<NetParam>(L, 1);
			// ToVarObject converts whatever Lua value sits in the slot into a C# object, so
			// strings, numbers, booleans and userdata all reach AddParam for both key and value;
			// how each kind is stored is decided by NetParam.AddParam.
			object key = LuaInterface.ToLua.ToVarObject(L, 2);
			object val = LuaInterface.ToLua.ToVarObject(L, 3);
			netParam.AddParam(key, val);
			result = 0;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	/// <summary>
	/// Takes only the instance (CheckArgsCount of 1) and calls the parameterless SetIsLogin;
	/// passing any value along with it fails the count check instead of being ignored.
	/// </summary>
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int SetIsLogin(System.IntPtr L)
	{
		int result;
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 1);
			NetParam netParam = (NetParam)LuaInterface.ToLua.CheckObject<NetParam>(L, 1);
			netParam.SetIsLogin();
			result = 0;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	/// <summary>
	/// Requires exactly the instance and one number. The number is truncated to int as in Init, so
	/// p:SetRetryTimes(3.7) passes 3. This goes through NetParam.SetRetryTimes, unlike an
	/// assignment to m_retry_time, which uses set_m_retry_time and writes the field directly.
	/// </summary>
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int SetRetryTimes(System.IntPtr L)
	{
		int result;
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			NetParam netParam = (NetParam)LuaInterface.ToLua.CheckObject<NetParam>(L, 1);
			int retryTimes = (int)LuaInterface.LuaDLL.luaL_checknumber(L, 2);
			netParam.SetRetryTimes(retryTimes);
			result = 0;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	/// <summary>
	/// The Lua number is truncated to an int before SetTimeOut sees it, so a timeout of 1.5 arrives
	/// as 1, while assigning m_time_out through its field setter keeps the fraction because that
	/// path casts to float.
	/// </summary>
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int SetTimeOut(System.IntPtr L)
	{
		int result;
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			NetParam netParam = (NetParam)LuaInterface.ToLua.CheckObject<NetParam>(L, 1);
			int time_out = (int)LuaInterface.LuaDLL.luaL_checknumber(L, 2);
			netParam.SetTimeOut(time_out);
			result = 0;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	/// <summary>
	/// Needs exactly three values: the instance, then the success and failure handlers in that
	/// order. CheckDelegate turns the Lua values in slots 2 and 3 into Callback&lt;NetParam&gt;
	/// delegates; the extra cast through object only changes the static type of what CheckDelegate
	/// returns.
	/// </summary>
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int SetCallBack(System.IntPtr L)
	{
		int result;
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 3);
			NetParam netParam = (NetParam)LuaInterface.ToLua.CheckObject<NetParam>(L, 1);
			Callback<NetParam> callback = (Callback<NetParam>)(object)LuaInterface.ToLua.CheckDelegate<Callback<NetParam>>(L, 2);
			Callback<NetParam> failback = (Callback<NetParam>)(object)LuaInterface.ToLua.CheckDelegate<Callback<NetParam>>(L, 3);
			netParam.SetCallBack(callback, failback);
			result = 0;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	/// <summary>
	/// Besides New, the only bound method here that hands a value back: the string from
	/// NetParam.ToUrl is pushed and 1 is returned, so Lua receives it as the call's single result.
	/// </summary>
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int ToUrl(System.IntPtr L)
	{
		int result;
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 1);
			NetParam netParam = (NetParam)LuaInterface.ToLua.CheckObject<NetParam>(L, 1);
			string s = netParam.ToUrl();
			LuaInterface.LuaDLL.lua_pushstring(L, s);
			result = 1;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	/// <summary>
	/// Argument 2 is checked against List&lt;string&gt; by CheckObject and passed on as func, so it
	/// is a list of strings rather than a Lua function; the call needs exactly two stack values.
	/// </summary>
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int SetCleanLocalTableCallBack(System.IntPtr L)
	{
		int result;
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			NetParam netParam = (NetParam)LuaInterface.ToLua.CheckObject<NetParam>(L, 1);
			System.Collections.Generic.List<string> func = (System.Collections.Generic.List<string>)LuaInterface.ToLua.CheckObject(L, 2, typeof(System.Collections.Generic.List<string>));
			netParam.SetCleanLocalTableCallBack(func);
			result = 0;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	/// <summary>
	/// Getters follow one pattern: ToObject fetches slot 1 without a type check, and the direct
	/// cast does the checking, throwing InvalidCastException for a non-NetParam. If slot 1 is nil,
	/// obj stays null, reading the field throws NullReferenceException, and the catch reports it
	/// together with the message naming m_host.
	/// </summary>
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int get_m_host(System.IntPtr L)
	{
		// obj is declared outside the try so the catch can hand the receiver, or null if none was
		// found, to toluaL_exception.
		object obj = null;
		int result;
		try
		{
			obj = LuaInterface.ToLua.ToObject(L, 1);
			NetParam netParam = (NetParam)obj;
			string m_host = netParam.m_host;
			// The string is pushed and 1 is returned, so exactly one value goes back to the Lua
			// expression p.m_host.
			LuaInterface.LuaDLL.lua_pushstring(L, m_host);
			result = 1;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, obj, "attempt to index m_host on a nil value");
		}
		return result;
	}

	/// <summary>
	/// Same shape as get_m_host, for the command string that Init also receives as its third
	/// argument.
	/// </summary>
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int get_m_command(System.IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = LuaInterface.ToLua.ToObject(L, 1);
			NetParam netParam = (NetParam)obj;
			string m_command = netParam.m_command;
			LuaInterface.LuaDLL.lua_pushstring(L, m_command);
			result = 1;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, obj, "attempt to index m_command on a nil value");
		}
		return result;
	}

	/// <summary>
	/// Integer fields such as m_request_type are pushed with lua_pushinteger, so Lua sees a whole
	/// number matching the C# int.
	/// </summary>
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int get_m_request_type(System.IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = LuaInterface.ToLua.ToObject(L, 1);
			NetParam netParam = (NetParam)obj;
			int m_request_type = netParam.m_request_type;
			LuaInterface.LuaDLL.lua_pushinteger(L, m_request_type);
			result = 1;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, obj, "attempt to index m_request_type on a nil value");
		}
		return result;
	}

	/// <summary>
	/// Boolean fields use lua_pushboolean and arrive in Lua as true or false, not as 1 or 0.
	/// </summary>
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int get_m_can_abandon(System.IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = LuaInterface.ToLua.ToObject(L, 1);
			NetParam netParam = (NetParam)obj;
			bool m_can_abandon = netParam.m_can_abandon;
			LuaInterface.LuaDLL.lua_pushboolean(L, m_can_abandon);
			result = 1;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, obj, "attempt to index m_can_abandon on a nil value");
		}
		return result;
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int get_m_abandon_other(System.IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = LuaInterface.ToLua.ToObject(L, 1);
			NetParam netParam = (NetParam)obj;
			bool m_abandon_other = netParam.m_abandon_other;
			LuaInterface.LuaDLL.lua_pushboolean(L, m_abandon_other);
			result = 1;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, obj, "attempt to index m_abandon_other on a nil value");
		}
		return result;
	}

	/// <summary>
	/// Callback getters hand the stored Callback&lt;NetParam&gt; back to Lua; the same four
	/// callback fields can be replaced through their setters.
	/// </summary>
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int get_m_suc_callback(System.IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = LuaInterface.ToLua.ToObject(L, 1);
			NetParam netParam = (NetParam)obj;
			Callback<NetParam> m_suc_callback = netParam.m_suc_callback;
			// The cast to System.Delegate selects the delegate overload of ToLua.Push, so the
			// callback is pushed through the delegate path rather than as a generic object.
			LuaInterface.ToLua.Push(L, (System.Delegate)m_suc_callback);
			result = 1;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, obj, "attempt to index m_suc_callback on a nil value");
		}
		return result;
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int get_m_fail_callback(System.IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = LuaInterface.ToLua.ToObject(L, 1);
			NetParam netParam = (NetParam)obj;
			Callback<NetParam> m_fail_callback = netParam.m_fail_callback;
			LuaInterface.ToLua.Push(L, (System.Delegate)m_fail_callback);
			result = 1;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, obj, "attempt to index m_fail_callback on a nil value");
		}
		return result;
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int get_m_over_callback(System.IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = LuaInterface.ToLua.ToObject(L, 1);
			NetParam netParam = (NetParam)obj;
			Callback<NetParam> m_over_callback = netParam.m_over_callback;
			LuaInterface.ToLua.Push(L, (System.Delegate)m_over_callback);
			result = 1;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, obj, "attempt to index m_over_callback on a nil value");
		}
		return result;
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int get_m_abandon_callback(System.IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = LuaInterface.ToLua.ToObject(L, 1);
			NetParam netParam = (NetParam)obj;
			Callback<NetParam> m_abandon_callback = netParam.m_abandon_callback;
			LuaInterface.ToLua.Push(L, (System.Delegate)m_abandon_callback);
			result = 1;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, obj, "attempt to index m_abandon_callback on a nil value");
		}
		return result;
	}

	/// <summary>
	/// m_url is a plain string field, read independently of ToUrl, which builds its string in
	/// NetParam itself.
	/// </summary>
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int get_m_url(System.IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = LuaInterface.ToLua.ToObject(L, 1);
			NetParam netParam = (NetParam)obj;
			string m_url = netParam.m_url;
			LuaInterface.LuaDLL.lua_pushstring(L, m_url);
			result = 1;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, obj, "attempt to index m_url on a nil value");
		}
		return result;
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int get_m_sync(System.IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = LuaInterface.ToLua.ToObject(L, 1);
			NetParam netParam = (NetParam)obj;
			bool m_sync = netParam.m_sync;
			LuaInterface.LuaDLL.lua_pushboolean(L, m_sync);
			result = 1;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, obj, "attempt to index m_sync on a nil value");
		}
		return result;
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int get_m_is_time_out(System.IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = LuaInterface.ToLua.ToObject(L, 1);
			NetParam netParam = (NetParam)obj;
			bool m_is_time_out = netParam.m_is_time_out;
			LuaInterface.LuaDLL.lua_pushboolean(L, m_is_time_out);
			result = 1;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, obj, "attempt to index m_is_time_out on a nil value");
		}
		return result;
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int get_m_error(System.IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = LuaInterface.ToLua.ToObject(L, 1);
			NetParam netParam = (NetParam)obj;
			string m_error = netParam.m_error;
			LuaInterface.LuaDLL.lua_pushstring(L, m_error);
			result = 1;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, obj, "attempt to index m_error on a nil value");
		}
		return result;
	}

	/// <summary>
	/// m_result holds a UnityEngine.WWW; its setter checks incoming values against
	/// typeof(UnityEngine.WWW).
	/// </summary>
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int get_m_result(System.IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = LuaInterface.ToLua.ToObject(L, 1);
			NetParam netParam = (NetParam)obj;
			UnityEngine.WWW m_result = netParam.m_result;
			// PushSealed<UnityEngine.WWW> pushes the object by its exact type; the List fields
			// further down use the same call.
			LuaInterface.ToLua.PushSealed<UnityEngine.WWW>(L, m_result);
			result = 1;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, obj, "attempt to index m_result on a nil value");
		}
		return result;
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int get_m_err_code(System.IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = LuaInterface.ToLua.ToObject(L, 1);
			NetParam netParam = (NetParam)obj;
			int m_err_code = netParam.m_err_code;
			LuaInterface.LuaDLL.lua_pushinteger(L, m_err_code);
			result = 1;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, obj, "attempt to index m_err_code on a nil value");
		}
		return result;
	}

	/// <summary>
	/// m_time_cost is a float that Lua receives as a number.
	/// </summary>
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int get_m_time_cost(System.IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = LuaInterface.ToLua.ToObject(L, 1);
			NetParam netParam = (NetParam)obj;
			float m_time_cost = netParam.m_time_cost;
			// Widening float to double is exact, so Lua sees precisely the value the float holds;
			// a stored 0.1f reads back as about 0.10000000149.
			LuaInterface.LuaDLL.lua_pushnumber(L, (double)m_time_cost);
			result = 1;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, obj, "attempt to index m_time_cost on a nil value");
		}
		return result;
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int get_m_seq_num(System.IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = LuaInterface.ToLua.ToObject(L, 1);
			NetParam netParam = (NetParam)obj;
			int m_seq_num = netParam.m_seq_num;
			LuaInterface.LuaDLL.lua_pushinteger(L, m_seq_num);
			result = 1;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, obj, "attempt to index m_seq_num on a nil value");
		}
		return result;
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int get_m_cur_page(System.IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = LuaInterface.ToLua.ToObject(L, 1);
			NetParam netParam = (NetParam)obj;
			int m_cur_page = netParam.m_cur_page;
			LuaInterface.LuaDLL.lua_pushinteger(L, m_cur_page);
			result = 1;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, obj, "attempt to index m_cur_page on a nil value");
		}
		return result;
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int get_m_per_page(System.IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = LuaInterface.ToLua.ToObject(L, 1);
			NetParam netParam = (NetParam)obj;
			int m_per_page = netParam.m_per_page;
			LuaInterface.LuaDLL.lua_pushinteger(L, m_per_page);
			result = 1;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, obj, "attempt to index m_per_page on a nil value");
		}
		return result;
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int get_m_retry_time(System.IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = LuaInterface.ToLua.ToObject(L, 1);
			NetParam netParam = (NetParam)obj;
			int m_retry_time = netParam.m_retry_time;
			LuaInterface.LuaDLL.lua_pushinteger(L, m_retry_time);
			result = 1;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, obj, "attempt to index m_retry_time on a nil value");
		}
		return result;
	}

	/// <summary>
	/// m_begin_time is a long.
	/// </summary>
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int get_m_begin_time(System.IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = LuaInterface.ToLua.ToObject(L, 1);
			NetParam netParam = (NetParam)obj;
			long m_begin_time = netParam.m_begin_time;
			// tolua_pushint64 keeps the full 64-bit range instead of passing through a double,
			// where values above 2^53 would lose their low bits.
			LuaInterface.LuaDLL.tolua_pushint64(L, m_begin_time);
			result = 1;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, obj, "attempt to index m_begin_time on a nil value");
		}
		return result;
	}

	/// <summary>
	/// The float timeout is read back as a double; unlike a value sent through SetTimeOut, a
	/// fraction assigned through set_m_time_out survives here.
	/// </summary>
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int get_m_time_out(System.IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = LuaInterface.ToLua.ToObject(L, 1);
			NetParam netParam = (NetParam)obj;
			float m_time_out = netParam.m_time_out;
			LuaInterface.LuaDLL.lua_pushnumber(L, (double)m_time_out);
			result = 1;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, obj, "attempt to index m_time_out on a nil value");
		}
		return result;
	}

	/// <summary>
	/// m_is_login is an int, so Lua gets a number.
	/// </summary>
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int get_m_is_login(System.IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = LuaInterface.ToLua.ToObject(L, 1);
			NetParam netParam = (NetParam)obj;
			int m_is_login = netParam.m_is_login;
			// In Lua 0 counts as true in a condition, so scripts have to compare this value with a
			// number rather than test it directly.
			LuaInterface.LuaDLL.lua_pushinteger(L, m_is_login);
			result = 1;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, obj, "attempt to index m_is_login on a nil value");
		}
		return result;
	}

	/// <summary>
	/// m_params is a System.Collections.Hashtable.
	/// </summary>
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int get_m_params(System.IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = LuaInterface.ToLua.ToObject(L, 1);
			NetParam netParam = (NetParam)obj;
			System.Collections.Hashtable m_params = netParam.m_params;
			// PushObject pushes the Hashtable as userdata, so Lua reaches its entries through the
			// Hashtable's own bound members, not as a Lua table.
			LuaInterface.ToLua.PushObject(L, m_params);
			result = 1;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, obj, "attempt to index m_params on a nil value");
		}
		return result;
	}

	/// <summary>
	/// m_wait_time is another float field, widened to double the same way as m_time_cost.
	/// </summary>
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int get_m_wait_time(System.IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = LuaInterface.ToLua.ToObject(L, 1);
			NetParam netParam = (NetParam)obj;
			float m_wait_time = netParam.m_wait_time;
			LuaInterface.LuaDLL.lua_pushnumber(L, (double)m_wait_time);
			result = 1;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, obj, "attempt to index m_wait_time on a nil value");
		}
		return result;
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int get_m_show_mask(System.IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = LuaInterface.ToLua.ToObject(L, 1);
			NetParam netParam = (NetParam)obj;
			bool m_show_mask = netParam.m_show_mask;
			LuaInterface.LuaDLL.lua_pushboolean(L, m_show_mask);
			result = 1;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, obj, "attempt to index m_show_mask on a nil value");
		}
		return result;
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int get_m_is_response_valid(System.IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = LuaInterface.ToLua.ToObject(L, 1);
			NetParam netParam = (NetParam)obj;
			bool m_is_response_valid = netParam.m_is_response_valid;
			LuaInterface.LuaDLL.lua_pushboolean(L, m_is_response_valid);
			result = 1;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, obj, "attempt to index m_is_response_valid on a nil value");
		}
		return result;
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int get_m_session_over(System.IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = LuaInterface.ToLua.ToObject(L, 1);
			NetParam netParam = (NetParam)obj;
			bool m_session_over = netParam.m_session_over;
			LuaInterface.LuaDLL.lua_pushboolean(L, m_session_over);
			result = 1;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, obj, "attempt to index m_session_over on a nil value");
		}
		return result;
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int get_m_receive_pkg_over(System.IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = LuaInterface.ToLua.ToObject(L, 1);
			NetParam netParam = (NetParam)obj;
			bool m_receive_pkg_over = netParam.m_receive_pkg_over;
			LuaInterface.LuaDLL.lua_pushboolean(L, m_receive_pkg_over);
			result = 1;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, obj, "attempt to index m_receive_pkg_over on a nil value");
		}
		return result;
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int get_m_can_process_pkg(System.IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = LuaInterface.ToLua.ToObject(L, 1);
			NetParam netParam = (NetParam)obj;
			bool m_can_process_pkg = netParam.m_can_process_pkg;
			LuaInterface.LuaDLL.lua_pushboolean(L, m_can_process_pkg);
			result = 1;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, obj, "attempt to index m_can_process_pkg on a nil value");
		}
		return result;
	}

	/// <summary>
	/// The list element type is client_netio_protocol.ClientResponse.
	/// </summary>
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int get_m_socket_response_list(System.IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = LuaInterface.ToLua.ToObject(L, 1);
			NetParam netParam = (NetParam)obj;
			System.Collections.Generic.List<client_netio_protocol.ClientResponse> m_socket_response_list = netParam.m_socket_response_list;
			// The whole list is pushed as one object by PushSealed; elements are not copied into a
			// Lua table here.
			LuaInterface.ToLua.PushSealed<System.Collections.Generic.List<client_netio_protocol.ClientResponse>>(L, m_socket_response_list);
			result = 1;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, obj, "attempt to index m_socket_response_list on a nil value");
		}
		return result;
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int get_m_is_socket(System.IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = LuaInterface.ToLua.ToObject(L, 1);
			NetParam netParam = (NetParam)obj;
			bool m_is_socket = netParam.m_is_socket;
			LuaInterface.LuaDLL.lua_pushboolean(L, m_is_socket);
			result = 1;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, obj, "attempt to index m_is_socket on a nil value");
		}
		return result;
	}

	/// <summary>
	/// m_service_type is an int and goes out through lua_pushinteger like the other integer fields.
	/// </summary>
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int get_m_service_type(System.IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = LuaInterface.ToLua.ToObject(L, 1);
			NetParam netParam = (NetParam)obj;
			int m_service_type = netParam.m_service_type;
			LuaInterface.LuaDLL.lua_pushinteger(L, m_service_type);
			result = 1;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, obj, "attempt to index m_service_type on a nil value");
		}
		return result;
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int get_m_is_pb_data(System.IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = LuaInterface.ToLua.ToObject(L, 1);
			NetParam netParam = (NetParam)obj;
			bool m_is_pb_data = netParam.m_is_pb_data;
			LuaInterface.LuaDLL.lua_pushboolean(L, m_is_pb_data);
			result = 1;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, obj, "attempt to index m_is_pb_data on a nil value");
		}
		return result;
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int get_m_need_retry(System.IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = LuaInterface.ToLua.ToObject(L, 1);
			NetParam netParam = (NetParam)obj;
			bool m_need_retry = netParam.m_need_retry;
			LuaInterface.LuaDLL.lua_pushboolean(L, m_need_retry);
			result = 1;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, obj, "attempt to index m_need_retry on a nil value");
		}
		return result;
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int get_m_abandon_by_commond(System.IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = LuaInterface.ToLua.ToObject(L, 1);
			NetParam netParam = (NetParam)obj;
			bool m_abandon_by_commond = netParam.m_abandon_by_commond;
			LuaInterface.LuaDLL.lua_pushboolean(L, m_abandon_by_commond);
			result = 1;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, obj, "attempt to index m_abandon_by_commond on a nil value");
		}
		return result;
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int get_m_need_local_data(System.IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = LuaInterface.ToLua.ToObject(L, 1);
			NetParam netParam = (NetParam)obj;
			bool m_need_local_data = netParam.m_need_local_data;
			LuaInterface.LuaDLL.lua_pushboolean(L, m_need_local_data);
			result = 1;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, obj, "attempt to index m_need_local_data on a nil value");
		}
		return result;
	}

	/// <summary>
	/// m_local_table has the same List&lt;string&gt; type that SetCleanLocalTableCallBack takes,
	/// and is pushed with PushSealed.
	/// </summary>
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int get_m_local_table(System.IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = LuaInterface.ToLua.ToObject(L, 1);
			NetParam netParam = (NetParam)obj;
			System.Collections.Generic.List<string> m_local_table = netParam.m_local_table;
			LuaInterface.ToLua.PushSealed<System.Collections.Generic.List<string>>(L, m_local_table);
			result = 1;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, obj, "attempt to index m_local_table on a nil value");
		}
		return result;
	}

	/// <summary>
	/// Setters follow one pattern: slot 1 is the instance, slot 2 the new value. The value is read
	/// and converted before the assignment, so a bad value leaves the field untouched. With a nil
	/// receiver the value is still read, and the NullReferenceException comes from the assignment
	/// itself, reported with the m_host message.
	/// </summary>
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int set_m_host(System.IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = LuaInterface.ToLua.ToObject(L, 1);
			NetParam netParam = (NetParam)obj;
			// The replacement host is read from slot 2; returning 0 tells Lua the assignment
			// produced no values.
			string m_host = LuaInterface.ToLua.CheckString(L, 2);
			netParam.m_host = m_host;
			result = 0;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, obj, "attempt to index m_host on a nil value");
		}
		return result;
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int set_m_command(System.IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = LuaInterface.ToLua.ToObject(L, 1);
			NetParam netParam = (NetParam)obj;
			string m_command = LuaInterface.ToLua.CheckString(L, 2);
			netParam.m_command = m_command;
			result = 0;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, obj, "attempt to index m_command on a nil value");
		}
		return result;
	}

	/// <summary>
	/// Integer setters all convert the same way.
	/// </summary>
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int set_m_request_type(System.IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = LuaInterface.ToLua.ToObject(L, 1);
			NetParam netParam = (NetParam)obj;
			// luaL_checknumber returns a double and the (int) cast drops the fraction, so
			// assigning 4.8 stores 4 and -4.8 stores -4.
			int m_request_type = (int)LuaInterface.LuaDLL.luaL_checknumber(L, 2);
			netParam.m_request_type = m_request_type;
			result = 0;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, obj, "attempt to index m_request_type on a nil value");
		}
		return result;
	}

	/// <summary>
	/// Boolean setters read slot 2 with luaL_checkboolean.
	/// </summary>
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int set_m_can_abandon(System.IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = LuaInterface.ToLua.ToObject(L, 1);
			NetParam netParam = (NetParam)obj;
			// The value has to be a boolean, so assigning nil to clear the flag raises an error
			// instead of storing false.
			bool m_can_abandon = LuaInterface.LuaDLL.luaL_checkboolean(L, 2);
			netParam.m_can_abandon = m_can_abandon;
			result = 0;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, obj, "attempt to index m_can_abandon on a nil value");
		}
		return result;
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int set_m_abandon_other(System.IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = LuaInterface.ToLua.ToObject(L, 1);
			NetParam netParam = (NetParam)obj;
			bool m_abandon_other = LuaInterface.LuaDLL.luaL_checkboolean(L, 2);
			netParam.m_abandon_other = m_abandon_other;
			result = 0;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, obj, "attempt to index m_abandon_other on a nil value");
		}
		return result;
	}

	/// <summary>
	/// Callback setters replace the delegate held in the field with the one built from slot 2.
	/// </summary>
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int set_m_suc_callback(System.IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = LuaInterface.ToLua.ToObject(L, 1);
			NetParam netParam = (NetParam)obj;
			// CheckDelegate converts the Lua value in slot 2 into a Callback<NetParam> before the
			// assignment, so a value that cannot be converted leaves the old handler in place.
			Callback<NetParam> m_suc_callback = (Callback<NetParam>)(object)LuaInterface.ToLua.CheckDelegate<Callback<NetParam>>(L, 2);
			netParam.m_suc_callback = m_suc_callback;
			result = 0;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, obj, "attempt to index m_suc_callback on a nil value");
		}
		return result;
	}

	/// <summary>
	/// Same as set_m_suc_callback, for the failure handler field.
	/// </summary>
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int set_m_fail_callback(System.IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = LuaInterface.ToLua.ToObject(L, 1);
			NetParam netParam = (NetParam)obj;
			Callback<NetParam> m_fail_callback = (Callback<NetParam>)(object)LuaInterface.ToLua.CheckDelegate<Callback<NetParam>>(L, 2);
			netParam.m_fail_callback = m_fail_callback;
			result = 0;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, obj, "attempt to index m_fail_callback on a nil value");
		}
		return result;
	}

	/// <summary>
	/// Same conversion for m_over_callback.
	/// </summary>
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int set_m_over_callback(System.IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = LuaInterface.ToLua.ToObject(L, 1);
			NetParam netParam = (NetParam)obj;
			Callback<NetParam> m_over_callback = (Callback<NetParam>)(object)LuaInterface.ToLua.CheckDelegate<Callback<NetParam>>(L, 2);
			netParam.m_over_callback = m_over_callback;
			result = 0;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, obj, "attempt to index m_over_callback on a nil value");
		}
		return result;
	}

	/// <summary>
	/// Same conversion for m_abandon_callback.
	/// </summary>
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int set_m_abandon_callback(System.IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = LuaInterface.ToLua.ToObject(L, 1);
			NetParam netParam = (NetParam)obj;
			Callback<NetParam> m_abandon_callback = (Callback<NetParam>)(object)LuaInterface.ToLua.CheckDelegate<Callback<NetParam>>(L, 2);
			netParam.m_abandon_callback = m_abandon_callback;
			result = 0;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, obj, "attempt to index m_abandon_callback on a nil value");
		}
		return result;
	}

	/// <summary>
	/// Writing m_url stores the string as given; ToUrl is not involved.
	/// </summary>
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int set_m_url(System.IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = LuaInterface.ToLua.ToObject(L, 1);
			NetParam netParam = (NetParam)obj;
			string m_url = LuaInterface.ToLua.CheckString(L, 2);
			netParam.m_url = m_url;
			result = 0;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, obj, "attempt to index m_url on a nil value");
		}
		return result;
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int set_m_sync(System.IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = LuaInterface.ToLua.ToObject(L, 1);
			NetParam netParam = (NetParam)obj;
			bool m_sync = LuaInterface.LuaDLL.luaL_checkboolean(L, 2);
			netParam.m_sync = m_sync;
			result = 0;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, obj, "attempt to index m_sync on a nil value");
		}
		return result;
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int set_m_is_time_out(System.IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = LuaInterface.ToLua.ToObject(L, 1);
			NetParam netParam = (NetParam)obj;
			bool m_is_time_out = LuaInterface.LuaDLL.luaL_checkboolean(L, 2);
			netParam.m_is_time_out = m_is_time_out;
			result = 0;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, obj, "attempt to index m_is_time_out on a nil value");
		}
		return result;
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int set_m_error(System.IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = LuaInterface.ToLua.ToObject(L, 1);
			NetParam netParam = (NetParam)obj;
			string m_error = LuaInterface.ToLua.CheckString(L, 2);
			netParam.m_error = m_error;
			result = 0;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, obj, "attempt to index m_error on a nil value");
		}
		return result;
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int set_m_result(System.IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = LuaInterface.ToLua.ToObject(L, 1);
			NetParam netParam = (NetParam)obj;
			UnityEngine.WWW m_result = (UnityEngine.WWW)LuaInterface.ToLua.CheckObject(L, 2, typeof(UnityEngine.WWW));
			netParam.m_result = m_result;
			result = 0;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, obj, "attempt to index m_result on a nil value");
		}
		return result;
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int set_m_err_code(System.IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = LuaInterface.ToLua.ToObject(L, 1);
			NetParam netParam = (NetParam)obj;
			int m_err_code = (int)LuaInterface.LuaDLL.luaL_checknumber(L, 2);
			netParam.m_err_code = m_err_code;
			result = 0;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, obj, "attempt to index m_err_code on a nil value");
		}
		return result;
	}

	/// <summary>
	/// Float setters narrow the Lua double.
	/// </summary>
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int set_m_time_cost(System.IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = LuaInterface.ToLua.ToObject(L, 1);
			NetParam netParam = (NetParam)obj;
			// Narrowing to float keeps about seven significant digits, so 1.23456789 is stored as
			// roughly 1.2345679.
			float m_time_cost = (float)LuaInterface.LuaDLL.luaL_checknumber(L, 2);
			netParam.m_time_cost = m_time_cost;
			result = 0;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, obj, "attempt to index m_time_cost on a nil value");
		}
		return result;
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int set_m_seq_num(System.IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = LuaInterface.ToLua.ToObject(L, 1);
			NetParam netParam = (NetParam)obj;
			int m_seq_num = (int)LuaInterface.LuaDLL.luaL_checknumber(L, 2);
			netParam.m_seq_num = m_seq_num;
			result = 0;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, obj, "attempt to index m_seq_num on a nil value");
		}
		return result;
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int set_m_cur_page(System.IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = LuaInterface.ToLua.ToObject(L, 1);
			NetParam netParam = (NetParam)obj;
			int m_cur_page = (int)LuaInterface.LuaDLL.luaL_checknumber(L, 2);
			netParam.m_cur_page = m_cur_page;
			result = 0;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, obj, "attempt to index m_cur_page on a nil value");
		}
		return result;
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int set_m_per_page(System.IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = LuaInterface.ToLua.ToObject(L, 1);
			NetParam netParam = (NetParam)obj;
			int m_per_page = (int)LuaInterface.LuaDLL.luaL_checknumber(L, 2);
			netParam.m_per_page = m_per_page;
			result = 0;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, obj, "attempt to index m_per_page on a nil value");
		}
		return result;
	}

	/// <summary>
	/// Assigning m_retry_time writes the field directly and bypasses NetParam.SetRetryTimes.
	/// </summary>
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int set_m_retry_time(System.IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = LuaInterface.ToLua.ToObject(L, 1);
			NetParam netParam = (NetParam)obj;
			// Truncation matches SetRetryTimes: 3.7 is stored as 3.
			int m_retry_time = (int)LuaInterface.LuaDLL.luaL_checknumber(L, 2);
			netParam.m_retry_time = m_retry_time;
			result = 0;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, obj, "attempt to index m_retry_time on a nil value");
		}
		return result;
	}

	/// <summary>
	/// The setter counterpart of get_m_begin_time.
	/// </summary>
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int set_m_begin_time(System.IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = LuaInterface.ToLua.ToObject(L, 1);
			NetParam netParam = (NetParam)obj;
			// tolua_checkint64 reads slot 2 as a 64-bit integer, so the full long range can be
			// written without passing through a double.
			long m_begin_time = LuaInterface.LuaDLL.tolua_checkint64(L, 2);
			netParam.m_begin_time = m_begin_time;
			result = 0;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, obj, "attempt to index m_begin_time on a nil value");
		}
		return result;
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int set_m_time_out(System.IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = LuaInterface.ToLua.ToObject(L, 1);
			NetParam netParam = (NetParam)obj;
			// The cast to float keeps a fraction such as 1.5, unlike SetTimeOut, which truncates
			// to int.
			float m_time_out = (float)LuaInterface.LuaDLL.luaL_checknumber(L, 2);
			netParam.m_time_out = m_time_out;
			result = 0;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, obj, "attempt to index m_time_out on a nil value");
		}
		return result;
	}

	/// <summary>
	/// m_is_login takes numbers only.
	/// </summary>
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int set_m_is_login(System.IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = LuaInterface.ToLua.ToObject(L, 1);
			NetParam netParam = (NetParam)obj;
			// Assigning true fails the number check while 1 or 0 works; 1.9 would be stored as 1
			// after truncation.
			int m_is_login = (int)LuaInterface.LuaDLL.luaL_checknumber(L, 2);
			netParam.m_is_login = m_is_login;
			result = 0;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, obj, "attempt to index m_is_login on a nil value");
		}
		return result;
	}

	/// <summary>
	/// The whole Hashtable is replaced, not merged.
	/// </summary>
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int set_m_params(System.IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = LuaInterface.ToLua.ToObject(L, 1);
			NetParam netParam = (NetParam)obj;
			// CheckObject<Hashtable> requires a Hashtable userdata in slot 2, so a plain Lua table
			// cannot be assigned here.
			System.Collections.Hashtable m_params = (System.Collections.Hashtable)LuaInterface.ToLua.CheckObject<System.Collections.Hashtable>(L, 2);
			netParam.m_params = m_params;
			result = 0;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, obj, "attempt to index m_params on a nil value");
		}
		return result;
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int set_m_wait_time(System.IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = LuaInterface.ToLua.ToObject(L, 1);
			NetParam netParam = (NetParam)obj;
			// m_wait_time is narrowed from double to float in the same way as m_time_cost.
			float m_wait_time = (float)LuaInterface.LuaDLL.luaL_checknumber(L, 2);
			netParam.m_wait_time = m_wait_time;
			result = 0;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, obj, "attempt to index m_wait_time on a nil value");
		}
		return result;
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int set_m_show_mask(System.IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = LuaInterface.ToLua.ToObject(L, 1);
			NetParam netParam = (NetParam)obj;
			bool m_show_mask = LuaInterface.LuaDLL.luaL_checkboolean(L, 2);
			netParam.m_show_mask = m_show_mask;
			result = 0;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, obj, "attempt to index m_show_mask on a nil value");
		}
		return result;
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int set_m_is_response_valid(System.IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = LuaInterface.ToLua.ToObject(L, 1);
			NetParam netParam = (NetParam)obj;
			bool m_is_response_valid = LuaInterface.LuaDLL.luaL_checkboolean(L, 2);
			netParam.m_is_response_valid = m_is_response_valid;
			result = 0;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, obj, "attempt to index m_is_response_valid on a nil value");
		}
		return result;
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int set_m_session_over(System.IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = LuaInterface.ToLua.ToObject(L, 1);
			NetParam netParam = (NetParam)obj;
			bool m_session_over = LuaInterface.LuaDLL.luaL_checkboolean(L, 2);
			netParam.m_session_over = m_session_over;
			result = 0;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, obj, "attempt to index m_session_over on a nil value");
		}
		return result;
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int set_m_receive_pkg_over(System.IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = LuaInterface.ToLua.ToObject(L, 1);
			NetParam netParam = (NetParam)obj;
			bool m_receive_pkg_over = LuaInterface.LuaDLL.luaL_checkboolean(L, 2);
			netParam.m_receive_pkg_over = m_receive_pkg_over;
			result = 0;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, obj, "attempt to index m_receive_pkg_over on a nil value");
		}
		return result;
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int set_m_can_process_pkg(System.IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = LuaInterface.ToLua.ToObject(L, 1);
			NetParam netParam = (NetParam)obj;
			bool m_can_process_pkg = LuaInterface.LuaDLL.luaL_checkboolean(L, 2);
			netParam.m_can_process_pkg = m_can_process_pkg;
			result = 0;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, obj, "attempt to index m_can_process_pkg on a nil value");
		}
		return result;
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int set_m_socket_response_list(System.IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = LuaInterface.ToLua.ToObject(L, 1);
			NetParam netParam = (NetParam)obj;
			// Slot 2 must hold a List<client_netio_protocol.ClientResponse>, checked by
			// CheckObject with the explicit type; the result is cast back from object before the
			// assignment.
			System.Collections.Generic.List<client_netio_protocol.ClientResponse> m_socket_response_list = (System.Collections.Generic.List<client_netio_protocol.ClientResponse>)LuaInterface.ToLua.CheckObject(L, 2, typeof(System.Collections.Generic.List<client_netio_protocol.ClientResponse>));
			netParam.m_socket_response_list = m_socket_response_list;
			result = 0;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, obj, "attempt to index m_socket_response_list on a nil value");
		}
		return result;
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int set_m_is_socket(System.IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = LuaInterface.ToLua.ToObject(L, 1);
			NetParam netParam = (NetParam)obj;
			bool m_is_socket = LuaInterface.LuaDLL.luaL_checkboolean(L, 2);
			netParam.m_is_socket = m_is_socket;
			result = 0;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, obj, "attempt to index m_is_socket on a nil value");
		}
		return result;
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int set_m_service_type(System.IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = LuaInterface.ToLua.ToObject(L, 1);
			NetParam netParam = (NetParam)obj;
			// The service type is truncated to int like the other integer fields, so 2.5 is stored
			// as 2.
			int m_service_type = (int)LuaInterface.LuaDLL.luaL_checknumber(L, 2);
			netParam.m_service_type = m_service_type;
			result = 0;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, obj, "attempt to index m_service_type on a nil value");
		}
		return result;
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int set_m_is_pb_data(System.IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = LuaInterface.ToLua.ToObject(L, 1);
			NetParam netParam = (NetParam)obj;
			bool m_is_pb_data = LuaInterface.LuaDLL.luaL_checkboolean(L, 2);
			netParam.m_is_pb_data = m_is_pb_data;
			result = 0;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, obj, "attempt to index m_is_pb_data on a nil value");
		}
		return result;
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int set_m_need_retry(System.IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = LuaInterface.ToLua.ToObject(L, 1);
			NetParam netParam = (NetParam)obj;
			bool m_need_retry = LuaInterface.LuaDLL.luaL_checkboolean(L, 2);
			netParam.m_need_retry = m_need_retry;
			result = 0;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, obj, "attempt to index m_need_retry on a nil value");
		}
		return result;
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int set_m_abandon_by_commond(System.IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = LuaInterface.ToLua.ToObject(L, 1);
			NetParam netParam = (NetParam)obj;
			bool m_abandon_by_commond = LuaInterface.LuaDLL.luaL_checkboolean(L, 2);
			netParam.m_abandon_by_commond = m_abandon_by_commond;
			result = 0;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, obj, "attempt to index m_abandon_by_commond on a nil value");
		}
		return result;
	}

	/// <summary>
	/// m_need_local_data is written from a boolean in slot 2, like the other flag fields.
	/// </summary>
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int set_m_need_local_data(System.IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = LuaInterface.ToLua.ToObject(L, 1);
			NetParam netParam = (NetParam)obj;
			bool m_need_local_data = LuaInterface.LuaDLL.luaL_checkboolean(L, 2);
			netParam.m_need_local_data = m_need_local_data;
			result = 0;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, obj, "attempt to index m_need_local_data on a nil value");
		}
		return result;
	}

	/// <summary>
	/// The list assigned here has the same type that SetCleanLocalTableCallBack accepts.
	/// </summary>
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int set_m_local_table(System.IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = LuaInterface.ToLua.ToObject(L, 1);
			NetParam netParam = (NetParam)obj;
			// CheckObject with typeof(List<string>) checks slot 2, and the result is cast back
			// from object before the assignment replaces the previous list.
			System.Collections.Generic.List<string> m_local_table = (System.Collections.Generic.List<string>)LuaInterface.ToLua.CheckObject(L, 2, typeof(System.Collections.Generic.List<string>));
			netParam.m_local_table = m_local_table;
			result = 0;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, obj, "attempt to index m_local_table on a nil value");
		}
		return result;
	}
}
