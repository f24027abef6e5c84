/// <summary>
/// Begin and end times for server maintenance and for protection.
/// </summary>
public struct SvrMaintainTime
{

	public long m_maintain_begin_time;
	public long m_maintain_end_time;
	public long m_protect_begin_time;
	public long m_protect_end_time;

}
