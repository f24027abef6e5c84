/// <summary>
/// A player head icon of the HUD's data (DataLookupsCache).
/// </summary>
public class PlayerHeadIconData
{
    public int m_id;
    public string m_icon_name;
}
