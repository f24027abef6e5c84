/// <summary>
/// The HUD's view of the player's alliance.
/// </summary>
public class AllianceManager
{
    private static AllianceManager s_instance;

    public static AllianceManager Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = new AllianceManager();
            }
            return s_instance;
        }
    }

    /// <summary>
    /// The player's alliance, null while the player is in none.
    /// </summary>
    public AllianceBriefData m_player_alliance_brief
    {
        get
        {
            int aid = UserData.GetAllianceId();
            if (aid <= 0)
            {
                return null;
            }
            AllianceBriefData data = new AllianceBriefData();
            data.m_id = aid;
            return data;
        }
    }
}
