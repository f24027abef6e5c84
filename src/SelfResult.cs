/// <summary>
/// Ranked result for one entry: id, long rank and score, world and names.
/// </summary>
public struct SelfResult
{

	public int m_id;
	public long m_rank;
	public long m_score;
	public int m_sid;
	public string m_world_name;
	public string m_name;
	public string m_al_short_name;

}
