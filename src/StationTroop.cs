/*
 * Holds a summary of a troop group: optional dragon and leader knight, totals and capacity, and
 * two troop lists. Call Init on the stored value itself, since default leaves the lists and
 * objects null.
 */
using System.Collections.Generic;
using UnityEngine;

public struct StationTroop
{
    public bool m_has_dragon;
    public bool m_has_knight;
    public TroopInfo m_dragon_owner;
    public DragonBrief m_dragon;
    public bool m_is_chancellor;
    public long m_troop_total_num;
    public long m_troop_total_force;
    public long m_troop_max_num;
    public KnightBrief m_leader_knight;
    public string m_leader_knight_owner;
    public List<TroopBrief> m_total_troop_list; //兵种详情
    public List<TroopInfo> m_detail_troop_list;

    public void Init()
    {
        m_dragon_owner = new TroopInfo();
        m_dragon = new DragonBrief();
        m_total_troop_list = new List<TroopBrief>();
        m_detail_troop_list = new List<TroopInfo>();
    }
}
