/// <summary>
/// A hero of the HUD's data (DataLookupsCache).
/// </summary>
public class HeroData
{
    public int m_id;
    public string m_name;
}
