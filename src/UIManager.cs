/// <summary>
/// The HUD's view of the game's windows.
/// </summary>
public class UIManager
{
    private static UIManager s_instance;

    public static UIManager Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = new UIManager();
            }
            return s_instance;
        }
    }

    /// <summary>
    /// Closes every open window, as the HUD does when it is let go.
    /// </summary>
    public void clearCacheUI()
    {
        MdUtil.CloseAllWindow();
    }
}
