/*
 * Sub-series record: parent series id, display text and icon, order, scroll and free type id
 * lists, and a timestamp.
 */
using System.Collections.Generic;
public struct SubSeriesBrief
{

	public int m_id;
	public int m_series_id;
	public string m_name;
	public string m_desc;
	public string m_icon_name;
	public List<int> m_free_type_list;
	public int m_display_order;
	public List<int> m_scrolls_list;
	public int m_buff_func_attr;
	public long time_stamp;

}
