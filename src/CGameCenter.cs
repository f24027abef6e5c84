/// <summary>
/// The game's use of the platform game center: sign-in, the signed-in player id that requests
/// carry, and the leaderboard score. Sign-in services are not part of this build, so signing in
/// finishes at once with no signed-in player, and scores are kept only for a signed-in player.
/// </summary>
public class CGameCenter
{
    private static bool m_login_done = false;
    private static string m_local_user = string.Empty;
    private static string m_last_user = string.Empty;
    private static long m_last_score = 0;

    public static void LogIn()
    {
        m_local_user = string.Empty;
        m_login_done = true;
    }

    public static bool IsLogInDone()
    {
        return m_login_done;
    }

    /// <summary>
    /// The id of the signed-in player; empty when nobody is signed in.
    /// </summary>
    public static string GetLocalUser()
    {
        return m_local_user;
    }

    /// <summary>
    /// Remembers who is signed in now, so that a later change of player can be seen.
    /// </summary>
    public static void SetLastUser()
    {
        m_last_user = m_local_user;
    }

    /// <summary>
    /// Whether another player signed in since SetLastUser.
    /// </summary>
    public static bool IsUserChanged()
    {
        return m_login_done && m_local_user != m_last_user;
    }

    public static void ReportScore(long score)
    {
        if (string.IsNullOrEmpty(m_local_user))
        {
            return;
        }
        m_last_score = score;
    }
}
