/// <summary>
/// Times and gem counts of one speed-up action: begin, end and cost times, owned and cost gems,
/// type and status.
/// </summary>
public struct SpeedUpBase
{

	public long m_action_id;
	public int m_own_gem;
	public long m_begin_time;
	public long m_end_time;
	public long m_cost_time;
	public int m_cost_gem;
	public int m_action_type;
	public int m_action_status;
	public int m_free_time;
	public int m_speedup_type;
	public long m_raw_left_time;

}
