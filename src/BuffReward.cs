/// <summary>
/// m_val (long) and m_display_val (float) are separate fields, and neither is computed from the
/// other here, so set both.
/// </summary>
public struct BuffReward
{
    public int m_id;
    public int m_type;       //类型
    public long m_val;       //数值
    public float m_display_val; 
    public int m_category;   //分类
    public string m_name;    //名字
    public string m_icon_name;  //图标名
    public int m_display_order; //排序
    public bool m_is_display;   //是否需要显示 对应字段is_show
    public int m_buff_equip_attr;       //装备属性类型
    public int m_diff;      //差值
}
