/*
 * Each test builds the game's Lua state through Manager, runs Lua that calls the bound C# types,
 * and reads results from the global table "out". Those results are compared with the C# side.
 * StartLua must run before any DoString, and Stop in a finally block disposes the state and resets
 * Engine and DataManager, so every test starts clean. The tests cover calls to statics, constants
 * and objects made in Lua that are the C# objects themselves, and Lua functions that become
 * callbacks. They also check that errors in Lua calls are raised as LuaException while the state
 * stays usable.
 */
using System;
using LuaInterface;
using UnityEngine;
using Xunit;

public class LibsTests
{
    /// <summary>
    /// The game's Lua state as Manager makes it (every Wrap bound), with a global table "out"
    /// that the scripts write their results into.
    /// </summary>
    static LuaState StartLua()
    {
        // Engine and DataManager are reset and initialised before ResetLua, so the new state binds
        // against fresh data.
        Engine.Reset();
        DataManager.Init();
        Manager.ResetLua();
        // out must exist before the scripts assign fields on it.
        Manager.GameLua.DoString("out = {}");
        return Manager.GameLua;
    }

    static void Stop()
    {
        Manager.GameLua.Dispose();
        // GameLua is cleared after Dispose, so no later code reaches a disposed state.
        Manager.GameLua = null;
        DataManager.UnInit();
        Engine.Reset();
    }

    static object Out(string key)
    {
        // The value comes back as whatever Lua holds, and the tests convert it as needed.
        return Manager.GameLua.GetTable("out")[key];
    }

    [Fact]
    public void LuaCallsTheBoundStaticsMethodsAndFieldsWithTheirTypes()
    {
        LuaState lua = StartLua();
        try
        {
            lua.DoString(@"
                out.action = MsgHelper.Action('Hotel', 'action_open')
                out.coord_ok = MdUtil.CheckCoordVaild(10, 20)
                out.coord_bad = MdUtil.CheckCoordVaild(0, 20)
                out.depth = UICameraManeger.WINDOW_DEPTH
                local p = NetParam.New()
                p:Init('http://127.0.0.1/?', 'mail_get', 3, false, false, true, false, false)
                p:AddParam('key0', 'a b')
                p.m_time_out = 30
                out.url = p:ToUrl()
                out.param = p
                local r = Reward.New()
                r.m_id = 9007199254740993
                r.m_name = 'Food'
                out.id = tostring(r.m_id)
                out.name = r.m_name");
            Assert.Equal("Hotel:action_open", Out("action"));
            Assert.Equal(true, Out("coord_ok"));
            Assert.Equal(false, Out("coord_bad"));
            // Lua numbers come back as double, so both sides are converted before comparing.
            Assert.Equal(Convert.ToDouble(UICameraManeger.WINDOW_DEPTH), Convert.ToDouble(Out("depth")));

            // The object Lua made is the C# object, with what Lua set on it.
            NetParam param = Assert.IsType<NetParam>(Out("param"));
            Assert.Equal("mail_get", param.m_command);
            Assert.Equal(3, param.m_request_type);
            Assert.True(param.m_is_socket);
            Assert.Equal(30f, param.m_time_out);
            Assert.Equal("a b", param.m_params["key0"]);
            // ToUrl called from Lua and from C# on the same object must agree.
            Assert.Equal(param.ToUrl(), Out("url"));

            // A struct's field set from Lua is kept, 64-bit ids whole.
            Assert.Equal("9007199254740993", Out("id"));
            Assert.Equal("Food", Out("name"));
        }
        finally
        {
            Stop();
        }
    }

    [Fact]
    public void LuaFunctionsBecomeTheRequestsCallbacks()
    {
        LuaState lua = StartLua();
        try
        {
            lua.DoString(@"
                local p = NetParam.New()
                p:SetCallBack(function(np) out.done = np.m_command end, function(np) out.failed = np.m_err_code end)
                p.m_command = 'mail_get'
                p.m_err_code = 5
                out.param = p");
            NetParam param = (NetParam)Out("param");
            // Invoking the callbacks from C# runs the Lua functions, and they write into out.
            param.m_suc_callback(param);
            param.m_fail_callback(param);
            Assert.Equal("mail_get", Out("done"));
            // m_err_code 5 reaches the Lua function, and it comes back as a Lua number.
            Assert.Equal(5.0, Convert.ToDouble(Out("failed")));
        }
        finally
        {
            Stop();
        }
    }

    [Fact]
    public void WrongCallsRaiseLuaErrorsAndTheStateGoesOn()
    {
        LuaState lua = StartLua();
        try
        {
            // Too few arguments, a wrong argument type, and a string assigned to a float field
            // must each throw LuaException.
            Assert.Throws<LuaException>(() => lua.DoString("MsgHelper.Action('Hotel')"));
            Assert.Throws<LuaException>(() => lua.DoString("NetParam.ToUrl(5)"));
            Assert.Throws<LuaException>(() => lua.DoString("local p = NetParam.New() p.m_time_out = 'soon'"));

            // After the errors, the same state still runs calls.
            lua.DoString("out.after = MsgHelper.Action('Mail', 'action_open')");
            Assert.Equal("Mail:action_open", Out("after"));

            // A new state for a reload has the bindings and none of the old state's globals.
            Manager.ResetLua();
            Manager.GameLua.DoString("out = { old = after, action = MsgHelper.Action('Mail', 'action_close') }");
            // "after" was a global of the old state, so in the new one it reads nil.
            Assert.Null(Out("old"));
            Assert.Equal("Mail:action_close", Out("action"));
        }
        finally
        {
            Stop();
        }
    }
}
