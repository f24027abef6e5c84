/// <summary>
/// Tax ranking row: an int uid, two names and a long gold count.
/// </summary>
public struct TaxRank
{

	public int m_uid;
	public string m_al_nick;
	public string m_uname;
	public long m_gold_num;

}
