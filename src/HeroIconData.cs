/// <summary>
/// A hero head icon of the HUD's data (DataLookupsCache).
/// </summary>
public class HeroIconData
{
    public int m_id;
    public string m_small_icon_name;
}
