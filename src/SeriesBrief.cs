/*
 * Series record with display text and icon, display order, UI status, a timestamp, and id lists of
 * suits, sub-series, scrolls, themes and free types.
 */
using System.Collections.Generic;
public struct SeriesBrief
{

	public int m_id;
	public string m_name;
	public string m_desc;
	public string m_icon_name;
	public List<int> m_free_type_list;
	public List<int> m_suit_id_list;
	public int m_display_order;
	public List<int> m_sub_series_list;
	public int m_ui_status;
	public List<int> m_scrolls_list;
	public List<int> m_theme_list;
	public int m_buff_func_attr;
	public long time_stamp;

}
