/*
 * Subscription state as long times and a count, an int auto-subscribe value, and two separate
 * reward lists.
 */
using System.Collections.Generic;
public struct SubscribeBrief
{

	public long subscribe_expire_time;
	public long subscribe_count;
	public long lastest_subscribe_begin_time;
	public long collect_time;
	public long reward_expire_time;
	public int auto_subscribe;
	public List<SubscribeReward> reward;
	public List<Reward> rewards;

}
