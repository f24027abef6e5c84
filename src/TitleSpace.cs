/// <summary>
/// Title slots as a used count out of a total sum.
/// </summary>
public struct TitleSpace
{

	public int m_used;
	public int m_sum;

}
