using System.Collections.Generic;

/// <summary>
/// All four lists (m_requirement and three others) are null in a default instance and shared by
/// every copy.
/// </summary>
public struct BuildingDetail 
{
    // m_build_status values. NORMAL (0) is a building that can start its build now; UPGRADING is
    // the one status under which a building at its top level still shows its upgrade slot.
    public const int NORMAL = 0;
    public const int CONSTRUCTING = 1;
    public const int UPGRADING = 2;
    public const int ERROR = 3;
    public const int BUILD_GEM_COST = 4;
    public const int SOLD_OUT = 5;
    public const int REQUIRE_LACK = 6;
    public const int QUEUE = 7;
    public const int UNBLOCK = 8;

    public int m_id;    
    public string m_name;        
    public string m_desc;        
    public string m_short_desc;

    public int m_level;          
    public int m_next_level;       
    public int m_top_level;     

    public long m_end_time;         
    public long m_basic_build_time; 
    public long m_build_time;  
    public long m_remove_time;      
    public int m_building_gem_cost;   

    public List< Requirement> m_requirement; 
    public int m_build_status;        
    public bool m_can_remove;   
    public string m_icon_name;

    public long m_action_id;

    public int m_pos_id;

    public List<Reward> m_reward_list;

    public List<BuffReward> m_buff_list;

    public List<BuffReward> m_top_buff_list;


    //验证建筑类型

    public int m_area_type;   //区域类型
    public int m_type;       //建筑类型
    public int m_function_type;    //功能类型

    /// <summary>
    /// These are two separate item counts, and neither is derived from the other here.
    /// </summary>
    public int m_unblock_num; //解封所需道具数量
    public int m_unblock_limit;//解限所需道具数量
}
