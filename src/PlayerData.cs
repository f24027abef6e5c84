/// <summary>
/// The HUD's view of the player's account.
/// </summary>
public class PlayerData
{
    private static PlayerData s_instance;

    public static PlayerData Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = new PlayerData();
            }
            return s_instance;
        }
    }

    /// <summary>
    /// When the account was made (server seconds).
    /// </summary>
    public long m_account_created_time
    {
        get { return AccountUtil.AccointRegistTime; }
    }
}
