/*
 * Scroll record: ids, status, text, icon, order, owned count, get time, gold and gem costs, a type
 * list, theme and a store flag.
 */
using System.Collections.Generic;
public struct ScrollsBrief
{

	public int m_id;
	public int m_equip_id;
	public int m_status;
	public string m_name;
	public string m_desc;
	public string m_icon_name;
	public int m_display_order;
	public int m_own_num;
	public long m_get_time;
	public int m_cost_gold;
	public int m_cost_gem;
	public List<int> m_scroll_type;
	public int m_scroll_theme;
	public bool m_show_store;

}
