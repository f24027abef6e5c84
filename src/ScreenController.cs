using System.Collections;

/// <summary>
/// Switches screens and opens or closes windows for the HUD, through the windows' own open and
/// close actions (names as in GameDefines).
/// </summary>
public class ScreenController
{
    private static ScreenController s_instance;

    public static ScreenController getInstance()
    {
        if (s_instance == null)
        {
            s_instance = new ScreenController();
        }
        return s_instance;
    }

    /// <summary>
    /// Opens the screen; param is handed to its action_open (an empty table when null).
    /// </summary>
    public void showScreen(string screen, Hashtable param = null)
    {
        MsgManager.Broadcast(MsgHelper.Action(screen, "action_open"), param != null ? param : new Hashtable());
    }

    public void showWin(string window)
    {
        MsgManager.Broadcast(MsgHelper.Action(window, "action_open"), new Hashtable());
    }

    /// <summary>
    /// Closes the window on top of the screen.
    /// </summary>
    public void popUILayer(string window)
    {
        MsgManager.Broadcast(MsgHelper.Action(window, "action_close"), new Hashtable());
    }
}
