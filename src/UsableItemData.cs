/// <summary>
/// An item of the HUD's data (DataLookupsCache).
/// </summary>
public class UsableItemData
{
    public int m_id;
    public string m_name;
}
