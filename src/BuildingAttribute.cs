/*
 * Static attributes of one building kind. They cover display order, the multiple and deconstruct
 * flags kept as ints, area and function types, icon, size, type and age, and top level. Two lists
 * hold its under-types and its ages.
 */
using System.Collections.Generic;

public struct BuildingAttribute
{
    public int m_id;
    public int m_display_order;
    public int m_can_multiple;
    public int m_can_deconstruct;
    
    public int m_area_type;    
    public int m_function_type;
    public string m_icon_id;
    public int m_in_used;
    public int m_changed_to;
    public int m_size;
    public int m_type;
    public int m_age;
    public int m_top_level;
    public bool m_without_level;

    public List<int> m_under_type_list;

    public List<int> m_age_list;
}
