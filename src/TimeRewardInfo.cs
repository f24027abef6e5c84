/*
 * Timed reward entry: IAP and reward types, register days, an end time, a collect flag and a
 * reward list.
 */
using System.Collections.Generic;
public struct TimeRewardInfo
{

	public int m_iap_type;
	public int m_time_reward_type;
	public int m_register_days;
	public long m_end_time;
	public bool m_can_collect;
	public List<Reward> m_reward_list;

}
