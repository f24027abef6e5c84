/// <summary>
/// A dragon skin of the HUD's data (DataLookupsCache) with its two head icons.
/// </summary>
public class DragonSkinData
{
    public int m_id;
    public string m_headicon;
    public string m_headicon_big;
}
