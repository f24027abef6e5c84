using System.Collections.Generic;

public struct ActionDetail
{
    /// <summary>
    /// Marks an action with no valid id; it is static, so changing it affects every use.
    /// </summary>
    public static long INVALID_ACTION_ID = -1;
    public long m_action_id;

    public long m_source_user_id;
    public int m_source_city_id;
    public Coord m_source_crood;
    public int m_source_alliance_id;

    public long m_target_user_id;
    public int m_target_city_id;
    public Coord m_target_crood;
    public string m_target_user_name;
    public string m_target_city_name;
    public string m_target_alliance_name;
    public int m_target_alliance_id;

    public string m_source_user_name;
    public string m_source_city_name;
    public string m_source_alliance_name;

    public long m_time_begin;
    public long m_time_cost;
    public long m_time_end;

    public int m_action_type;
    public int m_march_type;
    public int m_action_status;
    public int m_action_category;
    public int m_total_can_help;
    public int m_cur_get_help;
    public object m_param;
    public int m_display_order;
    public int m_load_total_num;

    public string m_source_alliance_nickname;
    public string m_target_alliance_nickname;

    public int m_main_class;
    public int m_second_class;

    public int m_source_city_size;
    public int m_target_city_size;
	public string m_source_player_icon_name;
    public int m_svr_id;
    public bool m_can_recall;
    /// <summary>
    /// Several int fields are declared on one line and default to zero like the rest of the struct.
    /// </summary>
    public int m_source_sid, m_target_sid, m_source_kid, m_target_kid;
};

/// <summary>
/// The default constructor leaves both lists null, so build it with the bool constructor before
/// adding slots or troops.
/// </summary>
public struct ParamRallyWar
{
    /// <summary>
    /// The flag is ignored; it only selects this constructor so the lists are created and the
    /// counters zeroed.
    /// </summary>
    public ParamRallyWar(bool init)
    {
        m_slot_list = new List<RallyWarSlot>();
        m_troop_list = new List<TroopSize>();
        m_reinforce_troop_num = 0;
        m_reinforce_troop_force = 0;
        m_total_troop_num = 0;
        m_total_troop_force = 0;
        m_reinforce_troop_limit = 0;
    }

    public List<RallyWarSlot> m_slot_list;
    public long m_reinforce_troop_num;
    public long m_reinforce_troop_force;
    public long m_total_troop_num;
    public long m_total_troop_force;
    public long m_reinforce_troop_limit;
    public List<TroopSize> m_troop_list;
}
