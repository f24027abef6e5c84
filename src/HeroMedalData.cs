/// <summary>
/// A hero medal of the HUD's data (DataLookupsCache): its icon and its text.
/// </summary>
public class HeroMedalData
{
    public int m_id;
    public string m_icon_name;
    public string m_doc;
}
