using System.Collections.Generic;

/// <summary>
/// The alliances the HUD knows of (by id) and those the player has applied to join.
/// </summary>
public class AllianceHelp
{
    private static AllianceHelp s_instance;

    private Dictionary<long, AllianceBrief> m_data = new Dictionary<long, AllianceBrief>();
    private HashSet<long> m_applied = new HashSet<long>();

    public static AllianceHelp Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = new AllianceHelp();
            }
            return s_instance;
        }
    }

    /// <summary>
    /// A copy, so the caller may keep it while the list changes.
    /// </summary>
    public Dictionary<long, AllianceBrief> getDataAsClone()
    {
        return new Dictionary<long, AllianceBrief>(m_data);
    }

    public bool hasApplyed(long alliance_id)
    {
        return m_applied.Contains(alliance_id);
    }
}
