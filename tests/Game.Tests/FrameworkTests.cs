/*
 * Tests the framework in-process, with no server: StartWith resets the Engine, registers only the
 * named window plugins, initialises Manager and the data classes, then loads the given static
 * tables. Each stateful test runs in try/finally so that Stop always unregisters the plugins,
 * clears DataManager and resets the game clock. Frames steps the engine so that broadcast messages
 * reach windows and timers. Tap gives a button made by the test the prefabs' click handler and
 * sends it OnClick. The tests cover window messages, list-item names, timers and Util's
 * formatting.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class FrameworkTests
{
    [Fact]
    public void MsgHelperActionJoinsPluginAndAction()
    {
        // Plugin and action are joined with a colon.
        Assert.Equal("Hotel:action_open", MsgHelper.Action("Hotel", "action_open"));
        // A null action still leaves the colon, with nothing after it.
        Assert.Equal("Hotel:", MsgHelper.Action("Hotel", null));
    }

    /// <summary>
    /// Starts the framework as GameStart does, with only the given window plugins registered and
    /// the given static tables in DataManager.
    /// </summary>
    static void StartWith(string[] plugins, params (string name, string json)[] tables)
    {
        // The Engine is reset before any plugin is registered, so the scene holds none of an
        // earlier test's objects.
        Engine.Reset();
        foreach (string plugin in plugins)
        {
            Manager.RegistPlugin(plugin, Manager.PARENT_WINDOW);
        }
        Manager.ManagerInit();
        GameData.Init();
        DocmData.Init();
        foreach ((string name, string json) t in tables)
        {
            // Each test table is set after the Init calls, under its name, from the parsed JSON.
            DataManager.SetTable(t.name, new JSONObject(t.json));
        }
    }

    static void Stop()
    {
        Manager.ManagerUnInit();
        DataManager.UnInit();
        Engine.Reset();
        // The game clock goes back to real Unix time, so a clock a test set (1000 in the timer
        // test) does not carry over to the next test.
        TimerManager.SetGameTime(TimerManager.UnixTime());
    }

    static void Frames(int count = 5, float seconds = 0.1f)
    {
        // By default this is five steps of 0.1 s, half a game second.
        for (int i = 0; i < count; i++)
        {
            Engine.Step(seconds);
        }
    }

    /// <summary>
    /// A tap on a button of the window (an object made by the test, with the OnClickHandle that
    /// the window prefabs put on their buttons).
    /// </summary>
    static void Tap(Transform button)
    {
        button.gameObject.AddComponent<OnClickHandle>();
        // Only OnClick is sent, with no press; the Frames that follow let the handler's work, such
        // as an opened or closed window, take effect.
        UICamera.Notify(button.gameObject, "OnClick", null);
        Frames();
    }

    static Transform Child(Transform parent, string name)
    {
        GameObject go = new GameObject(name);
        // With worldPositionStays false the child keeps its local values and sits at its parent's
        // origin.
        go.transform.SetParent(parent, false);
        return go.transform;
    }

    [Fact]
    public void WindowOpensByMessageAndButtonSendsItsActionWithFormValues()
    {
        // doc_label supplies the window title (43112) and the buttons OK and Cancel (16, 17);
        // doc_err_info supplies the title Error (1000) and the message for code 10123.
        StartWith(new[] { "PlanRename", "Error", "PromptInfo" },
            ("doc_label", "{\"43112\":{\"info\":\"Rename plan\"},\"16\":{\"info\":\"OK\"},\"17\":{\"info\":\"Cancel\"}}"),
            ("doc_err_info", "{\"1000\":{\"info\":\"Error\"},\"10123\":{\"info\":\"Bad name\"}}"));
        try
        {
            List<string> heard = new List<string>();
            // The Error listener records the content it is opened with, and the two :end listeners
            // record when PlanRename's open and close have finished.
            MsgManager.AddListener("Error:action_open", (Hashtable h) => heard.Add((string)h["content"]));
            MsgManager.AddListener("PlanRename_uiwindow:action_open:end", () => heard.Add("open:end"));
            MsgManager.AddListener("PlanRename_uiwindow:action_close:end", () => heard.Add("close:end"));

            Hashtable open = new Hashtable();
            open.Add("name", "plan1");
            open.Add("rename_type", RENAME_TYPE.TROOP_PLAN);
            MsgManager.Broadcast(MsgHelper.Action("PlanRename", "action_open"), open);
            Frames();

            // The window is made under the UI root with its own controller and view; the view
            // got the controller's values (action_open reaches view_open).
            Transform win = Manager.GetUIRoot().Find("window_root/PlanRename" + WindowManager.WINDOW_END);
            Assert.NotNull(win);
            Assert.True(win.gameObject.activeInHierarchy);
            Assert.NotNull(win.GetComponent<PlanRenameCtl>());
            Assert.Equal("Rename plan", win.Find("info_root").Find("title_lb").GetComponent<UILabel>().text);
            UIInput input = win.Find("change_name_input").GetComponent<UIInput>();
            Assert.Equal("plan1", input.value);
            Assert.Equal(new[] { "open:end" }, heard);

            // As the prefab has it: the window is a form, the input's label its "label" value.
            win.gameObject.AddComponent<Form>();
            Transform label = Child(input.transform, "label");
            input.label = label.gameObject.AddComponent<UILabel>();
            label.gameObject.AddComponent<FormParam>();
            Transform confirm = Child(win, "confirm_btn");

            input.value = "ab";
            Tap(confirm);
            // A two-letter name is refused: Error opens with the doc_err_info text of 10123
            // followed by the code itself, and nothing else is heard.
            Assert.Equal(new[] { "open:end", "Bad name 10123" }, heard);

            Tap(Child(win, "close_btn"));
            // Only the last entry is checked, since close_btn is tapped after the confirm has
            // added its own entry.
            Assert.Equal("close:end", heard[heard.Count - 1]);

            // The buy prompt without labels of its own shows the prompt's, and the gem cost.
            MsgUtil.OpenGreenBuyPromInfo("PlanRename:action_open", "Use plan", "Spend gems?", 120);
            Frames();
            Transform buttons = Manager.GetUIRoot().Find("window_root/PromptInfo" + WindowManager.WINDOW_END).Find("red_green_tab_status");
            Assert.Equal("Cancel", buttons.Find("left_cancel_btn").GetComponent<UILabel>().text);
            Assert.Equal("OK", buttons.Find("right_green_buy_btn").Find("lb").GetComponent<UILabel>().text);
            Assert.Equal("120", buttons.Find("right_green_buy_btn").Find("gem_num").GetComponent<UILabel>().text);
        }
        finally
        {
            Stop();
        }
    }

    [Fact]
    public void ListItemTapReachesHandlerAndViewNamedWithoutTheItemsParams()
    {
        StartWith(new[] { "GoodsSelect" });
        try
        {
            Hashtable open = new Hashtable();
            open.Add("market_type", 0);
            MsgManager.Broadcast(MsgHelper.Action("GoodsSelect", "action_open"), open);
            Frames();
            Transform win = Manager.GetUIRoot().Find("window_root/GoodsSelect" + WindowManager.WINDOW_END);
            Transform tabs = win.Find("confirm_btn_tab_group");
            // With nothing selected yet, the cant_confirm tab is the one shown.
            Assert.True(tabs.Find("cant_confirm_status").gameObject.activeSelf);

            // A list item's name carries its values: "5_d_matter_item" is handled by the
            // controller's action__d_matter_item and drawn by the view's view__d_matter_item.
            Tap(Child(win, Util.AddParam(5) + "matter_item"));
            Assert.True(tabs.Find("can_confirm_status").gameObject.activeSelf);
            Assert.False(tabs.Find("cant_confirm_status").gameObject.activeSelf);
        }
        finally
        {
            Stop();
        }
    }

    [Fact]
    public void TimerOfATypeKeepsTheNearestTimeAndRunsOnceItIsDueAndAllowed()
    {
        StartWith(new string[0]);
        try
        {
            TimerManager.SetGameTime(1000);
            List<string> ran = new List<string>();
            // For timer type 7 the nearer time is kept: 1010 wins over 1020, and "later" never
            // runs.
            DataRefreshCtl.SetNearestTimer(7, 1010, h => ran.Add("due"));
            DataRefreshCtl.SetNearestTimer(7, 1020, h => ran.Add("later"));
            bool allowed = false;
            // Type 8 falls due at 1005, but its last delegate keeps it back while allowed is
            // false.
            DataRefreshCtl.SetNearestTimer(8, 1005, h => ran.Add("held"), null, t => allowed);
            Assert.Equal(1010, TimerManager.GetNextRunTime(7));

            // Eight one-second frames from 1000 reach 1008; nothing is due yet, and type 8 is
            // still held.
            Frames(8, 1f);
            Assert.Equal(1008, TimerManager.GameTime());
            Assert.Empty(ran);
            // Three more frames pass 1010, so type 7 runs once and afterwards reports no next time
            // (-1).
            Frames(3, 1f);
            Assert.Equal(new[] { "due" }, ran);
            Assert.Equal(-1, TimerManager.GetNextRunTime(7));
            allowed = true;
            // Once allowed is true, a single 0.1 s frame is enough to run the held timer.
            Frames(1);
            Assert.Equal(new[] { "due", "held" }, ran);
        }
        finally
        {
            Stop();
        }
    }

    [Fact]
    public void ParamsInNamesAndNumbersAndTimesAsWindowsShowThem()
    {
        string name = Util.AddParam(3) + Util.AddParam(7) + "item";
        Assert.Equal("3_d_7_d_item", name);
        Assert.Equal(new List<string> { "3", "7" }, Util.GetParamList(name));
        Assert.Equal(3, Util.GetLongParam(name));
        Assert.Empty(Util.GetParamList("close_btn"));

        Assert.Equal("1,234,567", Util.LongValueToCommaString(1234567));
        Assert.Equal(-1234, Util.CommaStringToLongValue("-1,234"));
        Assert.Equal("9,999", Util.LongValueToString(9999));
        // 19999 shows as 19.9K, not 20.0K: the value is cut at one decimal, not rounded.
        Assert.Equal("19.9K", Util.LongValueToString(19999));
        Assert.Equal("2.5M", Util.LongValueToString(2500000));
        // 93784 s is 86400 + 7200 + 180 + 4, so 1 day, 02 hours, 03 minutes and 04 seconds.
        // SecToHMS carries the day into the hours as 26, and a negative count shows as zeros.
        Assert.Equal("1d 02:03:04", Util.SecToDHMS(93784));
        Assert.Equal("26:03:04", Util.SecToHMS(93784));
        Assert.Equal("00:00:00", Util.SecToHMS(-5));
        Assert.Equal("1d 2h", Util.SecToString(93784));
        Assert.Equal("4m 10s", Util.SecToString(250));

        // The colour markup around "X:" is skipped, and the numbers after X: and Y: are read.
        Coord coord = Util.StringToCrood("[ff0000]X:[-]123 Y:456");
        Assert.Equal(123, coord.m_x);
        Assert.Equal(456, coord.m_y);
    }
}
