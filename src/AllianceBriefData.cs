/// <summary>
/// The alliance the player is in, as the HUD knows it: its id.
/// </summary>
public class AllianceBriefData
{
    public int m_id;
}
