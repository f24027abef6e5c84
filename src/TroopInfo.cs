/*
 * Value record for a troop group; copies share the same m_troop_list, and a default instance holds
 * null there.
 */
using UnityEngine;
using System.Collections.Generic;

public struct TroopInfo
{
	public int m_owner_uid;
	public string m_owner_name;
	public long m_action_id;
	public bool m_is_self;
	public long m_troop_total_num;
	public List<TroopSize> m_troop_list;
	public long m_troop_enter_time;
	public KnightBrief m_knight;
	public ActionDetail m_action;
}
