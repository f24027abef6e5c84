/*
 * Holds the settings gathered for one march as a value type, and its constructor fills in starting
 * values, including empty lists and -1 in the id and target type fields.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public struct MarchSelectParam
{
    /// <summary>
    /// The init argument is never read; calling this constructor still matters, because
    /// default(MarchSelectParam) leaves every list null and those fields at 0 instead of -1.
    /// </summary>
    public MarchSelectParam(bool init)
    {
        this.m_knight_id    = -1;
        this.m_has_dragon   = false;
        this.m_cost_time    = 30;
        this.m_buff         = 0.0f;
        this.m_is_instant   = false;
        this.m_resource_list = new List<Resource>();
        this.m_tax_list     = new List<Resource>();
        this.m_troop_list   = new List<TroopSize>();
        this.m_target_coord = default(Coord);
        this.m_march_type   = 19;
        this.m_is_max_attack = false;
        this.m_rally_action_id = -1;
        this.m_prepare_time = 0;
        this.m_side = 0;
        this.m_occupy_load_value =  0;
        this.m_reinforce_limit = 0;
        this.m_reinforce_num = 0;
        this.m_target_wild_type = -1;
        this.m_target_svr_type = -1;
    }

	public int m_march_type;
    public int m_cost_time;
    public float m_buff;
    /// <summary>
    /// Copying the struct copies these list references, so both copies share and change the same
    /// lists.
    /// </summary>
    public List<Resource> m_resource_list;
    public List<Resource> m_tax_list;
    public List<TroopSize> m_troop_list;
    public Coord m_target_coord;
    public int m_knight_id;
    public bool m_has_dragon;
    public bool m_is_instant;
    public bool m_is_max_attack;
    public long m_rally_action_id;
    public int m_prepare_time;
    public int m_side;

    public long m_occupy_load_value;
    public long m_reinforce_limit;
    public long m_reinforce_num;

    public int m_target_wild_type;
    public int m_target_svr_type;
}
