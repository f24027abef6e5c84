/// <summary>
/// A resource of the HUD's data (DataLookupsCache) with its small icon.
/// </summary>
public class ResourceTypeData
{
    public int m_id;
    public string m_small_icon;
}
