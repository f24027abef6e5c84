/// <summary>
/// One map bookmark with its id, name, position and coordinate, type, time, icon and m_sid.
/// m_editable says whether the player may change it.
/// </summary>
public struct BookmarkBrief
{
    public long m_id;                         //标记编号
    public string m_name;                     //标记名称
    public int m_pos;                    //标记地点
    public Coord m_coord;                       //标记坐标
    public int m_type;                   //标记类型
    public long m_time;                       //标记时间
    public bool m_editable;                 //是否可修改
    public string m_icon_name;                //头像
    public int m_sid;
}
