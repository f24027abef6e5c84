/// <summary>
/// Table data for one buff: id, name, bound value and type, and display order.
/// </summary>
public struct BuffBasic 
{
    public int m_buff_id;

    public string m_buff_name;

    public int m_buff_bound;

    public int m_buff_bound_type;

    public int m_display_order;
}
