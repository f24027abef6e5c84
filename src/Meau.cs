/// <summary>
/// Settings chosen in the debug menu window (AMeau). When USE_MEAU_PARAM is set, GameStart takes
/// the server addresses from here instead of its own defaults on the next reload. GAME_RELOAD
/// stays false until the first game start has shown the menu once.
/// </summary>
public static class Meau
{
    public static bool USE_MEAU_PARAM = false;
    public static bool GAME_RELOAD = false;

    public static string s_server_url = string.Empty;
    public static string m_rank_url = string.Empty;
    public static string s_static_url = string.Empty;
    public static string s_iap_url = string.Empty;
    public static string s_chat_url = string.Empty;
    public static string s_account_url = string.Empty;
    public static string s_help_url = string.Empty;
}
