/// <summary>
/// Summary of a timed quest. The end time is an int, while the begin time is a long.
/// </summary>
public struct TimeQuestBrief
{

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
	public string m_reward_str;
	public bool m_is_auto_finish;

}
