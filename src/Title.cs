/*
 * Full record of one title: its id, names and icons, buffs with a multiplier, who occupies it and
 * who granted it by player and alliance, award time and duration, server ids, display order,
 * effect, end time and gender type.
 */
using System.Collections.Generic;
public struct Title
{
	/// <summary>
	/// m_id of a Title that stands for no title.
	/// </summary>
	public const int INVALID_ID = -1;

	public int m_id;
	public string m_name;
	public int m_type;
	public string m_icon_name;
	public string m_no_bg_icon_name;
	public List<BuffInfoBrief> m_buff_list;
	public int m_buff_multi;
	public bool m_has_occupy;
	public string m_occupy_player_name;
	public string m_occupy_al_nick;
	public int m_occupy_player_id;
	public int m_oocupy_alliance_id;
	public int m_grant_alliance_id;
	public int m_grant_player_id;
	public long m_awarded_time;
	public long m_duration_time;
	public int m_owner_cid;
	public string m_desc;
	public string m_buff_desc;
	public int m_sid;
	public int m_kid;
	public int m_title_sid;
	public int display_order;
	public int m_effect;
	public long m_end_time;
	public bool m_is_bouns;
	public int gender_type;
	public int m_title_type;
	public int m_source_pos_id;

}
