/// <summary>
/// A crystal of the HUD's data (DataLookupsCache): its quality and level name it.
/// </summary>
public class CrystalData
{
    public int m_id;
    public int m_quality;
    public int m_level;
    public string m_name;
}
