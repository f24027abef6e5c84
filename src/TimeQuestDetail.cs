using System.Collections.Generic;
/// <summary>
/// The TimeQuestBrief fields plus the reward list.
/// </summary>
public struct TimeQuestDetail
{
	/// <summary>
	/// m_status values, the server's time quest statuses (ETIME_QUEST_STSTUS): COMPLETE is a
	/// finished quest whose reward waits to be collected.
	/// </summary>
	public enum STATUS
	{
		COMPLETE = (int)ETIME_QUEST_STSTUS.EN_TIME_QUEST_STATUS_FINISH,
	}


	public int m_idx;
	public int m_cost;
	public int m_end_time;
	public int m_status;
	public int m_level;
	public string m_name;
	public string m_icon_name;
	public string m_short_desc;
	public string m_desc;
	public long m_begin_time;
	public bool m_is_auto_finish;
	/// <summary>
	/// Null by default; m_reward_str is kept as a separate field.
	/// </summary>
	public List<Reward> m_reward_list;
	public string m_reward_str;

}
