/// <summary>
/// Build-menu entry for one building: name, short description and icon, whether it can be built or
/// is recommended, display order, area and size types, and its m_own, m_undecorated and m_get_time
/// values.
/// </summary>
public struct BuildingBrief 
{
    public int m_id; 
    public string m_name;   
    public string m_short_desc;   
    public bool m_can_build; 
    public bool m_recommend;
    public string m_icon_name; 
    public int m_display_order;
    public int m_area_type;
    public int m_own;
    public int m_undecorated;
    public int m_size_type;
    public long m_get_time;
}
