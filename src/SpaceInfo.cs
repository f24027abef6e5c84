using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// State of one building slot in the city, including its building, timer and bubble.
/// </summary>
public struct SpaceInfo
{

	public int m_id;
	public int m_status;
	/// <summary>
	/// Stored as long like the other durations, to avoid int overflow.
	/// </summary>
	public long m_timeleft;
	public int m_building_id;
	public int m_function_type;
	public int m_building_level;
	/// <summary>
	/// Can be null in a default struct; m_extra_anim_mask is a separate int.
	/// </summary>
	public List<int> m_extra_list;
	public int m_extra_anim_mask;
	public int m_show_bubble;
	/// <summary>
	/// UnityEngine.Vector2, so this file depends on the engine.
	/// </summary>
	public Vector2 m_bubble_offset;
	public bool m_is_recommend;
	public bool m_is_mutex_extra;
	public bool m_can_level_up;
	public bool m_without_level;
	public bool m_is_building_done;
	public int m_size;
	public int m_type;
	public string m_cur_icon;
	public int m_under_type;
	public bool m_need_force_update;
	public int m_dragon_skin_id;

}
