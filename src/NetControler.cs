using System.Collections;

/// <summary>
/// The HUD's way to the game's network side: the server time, the windows that a push asks to
/// open, and the reward windows that a push asks to show again.
/// </summary>
public class NetControler
{
    private static NetControler s_instance;

    public static NetControler getInstance()
    {
        if (s_instance == null)
        {
            s_instance = new NetControler();
        }
        return s_instance;
    }

    /// <summary>
    /// The server's time in seconds (TimerManager's game time).
    /// </summary>
    public long curServerTime()
    {
        return TimerManager.GameTime();
    }

    /// <summary>
    /// Opens the window of the plugin that a push names.
    /// </summary>
    public void pushPopWnd(string window_name)
    {
        if (string.IsNullOrEmpty(window_name))
        {
            return;
        }
        MsgManager.Broadcast(MsgHelper.Action(window_name, "action_open"), new Hashtable());
    }

    /// <summary>
    /// A reward the server hands out again: the reward windows it has waiting are shown anew.
    /// </summary>
    public void sendPackReward(Hashtable reward_data)
    {
        MsgManager.Broadcast("data:action_svr_reward_window_new_update", reward_data != null ? reward_data : new Hashtable());
    }
}
