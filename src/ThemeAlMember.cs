/// <summary>
/// One alliance member in a theme: a long id, a name and a long score.
/// </summary>
public struct ThemeAlMember
{

	public long m_id;
	public string m_name;
	public long m_score;

}
