/// <summary>
/// Start, end and total times, all stored as long values.
/// </summary>
public struct SuperKingdomScore
{

	public long m_end_time;
	public long m_total_time;
	public long m_start_time;

}
