/*
 * Suit forging requirements: dragon level, scroll, soul, fragment and research each have a met
 * flag, alongside lists of conditions, fragments and research ids.
 */
using System.Collections.Generic;
public struct SuitForgeDetail
{

	public int m_suit_id;
	public int m_theme_id;
	public string m_suit_name;
	public string m_suit_desc;
	public string m_intro;
	public int m_dragon_level;
	public bool m_is_dragon_level_meet;
	public int m_display_order;
	public bool m_is_scroll_meet;
	public bool m_is_soul_meet;
	public List<EquipForgeCondition> m_condition_list;
	public bool m_is_fragment_meet;
	public bool m_is_research_meet;
	public List<Matter> m_fragment_list;
	public List<int> m_research_id_list;

}
