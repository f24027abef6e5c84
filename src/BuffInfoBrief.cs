using System.Collections.Generic;


/// <summary>
/// m_function_list is a reference, so it is null by default and shared between copies.
/// </summary>
public struct BuffInfoBrief
{
    public int m_id;    
    public string m_name;              //Buff名
    public string m_desc;              //Buff描述
    public string m_icon_name;              //Icon资源名
    public bool m_in_bonus;                   //Buff是否生效
    public long m_end_time;                      //Buff结束时间
    public long m_time_total;                 //整体展示时间
    public float m_bonus;                //Buff加成数值

    public int m_display_order;             //显示优先级
    public int m_bound_type;               //绑定类型

    public List<int> m_function_list;      //功能列表

    /// <summary>
    /// The m_title_* fields and this description are noted as fief-only, so don't rely on them for
    /// other buffs.
    /// </summary>
    public string m_title_buff_desc;       //封地特有，BUFF文本描述

    public int m_brief_type;                    //简略类型

    public bool m_show_detail;                  //展示详细
    public int m_title_sid;                     //封地称谓Buff绑定的领地 ksid
    public int m_title_type;                    //封地称谓type
    public int m_title_source_pos_id;           //封地获取对应的 pos_id
}
