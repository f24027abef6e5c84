/// <summary>
/// The player's link to the customer-support desk (the AIHelp service). At login the desk is told
/// who the player is: user id, name and server, the details a support conversation is opened
/// with. The service's own SDK is not part of this build, so the details are kept here and nothing
/// is sent.
/// </summary>
public static class AIHelpUtil
{
    private static bool m_is_init = false;
    private static int m_user_id = 0;
    private static string m_user_name = string.Empty;
    private static int m_server_id = 0;

    /// <summary>
    /// Sets up the desk for the player of this login; a later login (another account or server)
    /// replaces the details.
    /// </summary>
    public static void InitAIHelp()
    {
        m_user_id = UserData.GetUserId();
        m_user_name = UserData.GetUserName();
        m_server_id = UserData.GetServerId();
        m_is_init = true;
        Debuger.Log("[AIHelp] init, uid: " + m_user_id + ", name: " + m_user_name + ", sid: " + m_server_id);
    }
}
