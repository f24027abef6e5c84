/// <summary>
/// A placed building's id, level, position and top level, with its display name, icon and an extra
/// string.
/// </summary>
public struct BuildingBasic 
{
    public int m_id;
    public int m_level;
    public int m_pos;
    public int m_top_level;

    public string m_name;
    public string m_icon_name;
    public string m_extra_str;
}
