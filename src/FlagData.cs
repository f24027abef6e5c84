/// <summary>
/// An alliance flag of the HUD's data (DataLookupsCache), with its big and small icons.
/// </summary>
public class FlagData
{
    public int m_id;
    public string m_icon_name;
    public string m_small_icon_name;
}
