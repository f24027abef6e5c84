/// <summary>
/// Troop list entry: owned and dead counts, load, category and tier, icons, ethnicity, attack and
/// occupy order, purple price, an int mercenary marker and plan rate.
/// </summary>
public struct TroopBrief
{
	
	public int m_id;
	public string m_name;
	public string m_desc;
	public int m_own;
	public int m_load;
	public bool m_can_train;
	public int m_category;
	public int m_display_order;
	public string m_icon_name;
	public string m_category_icon_name;
	public int m_tier;
	public int m_ethnicity;
	public int m_function_type;
	public int m_attack_order;
	public int m_occupy_order;
	public int m_purple_price;
	public int m_is_mercenary;
	public int m_dead_num;
	public int m_plan_rate;
	
}
