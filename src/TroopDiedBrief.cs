/// <summary>
/// Entry for dead troops: id, names, owned count, category, icons, tier and ethnicity.
/// </summary>
public struct TroopDiedBrief
{

	public int m_id;
	public string m_name;
	public string m_desc;
	public int m_own;
	public int m_category;
	public string m_icon_name;
	public string m_category_icon_name;
	public int m_tier;
	public int m_ethnicity;

}
