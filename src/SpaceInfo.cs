using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// State of one building slot in the city, including its building, timer and bubble.
/// </summary>
public struct SpaceInfo
{
	// m_status, as FreeObjHandle draws it: 0 an empty plot, 2 and 4 a build running (the
	// building with its in-building overlay), 3 a standing building, 5 one placed ahead of time.
	public const int STATUS_BUILDING = 2;
	public const int STATUS_NONE = 3;
	public const int STATUS_DECORATING = 4;

	// m_type of the castle's plot; the age change shows it as building.
	public const int TYPE_CASTLE = 3;

	// m_show_bubble: the bubble art is "<building id>-bubble-<n>", shown for n above 0.
	public const int BUBBLE_NONE = -1;
	public const int BUBBLE_AVAILABLE = 1;
	public const int BUBBLE_FREE = 2;

	// Ids in m_extra_list, each an animation "<building>-extra-p<id>" of that building.
	public const int EXTRA_FREE = 0;
	public const int EXTRA_WORKING = 1;
	public const int EXTRA_ONFORGE = 1;
	public const int EXTRA_BROKEN = 3;
	public const int EXTRA_FIRE_DOOR1 = 1;
	public const int EXTRA_FIRE_DOOR2 = 2;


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
