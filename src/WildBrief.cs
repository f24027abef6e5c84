using UnityEngine;

/// <summary>
/// A default instance has zero id and level and null name and icon strings.
/// </summary>
public struct WildBrief
{
	public long m_id;			// wildmap_id
	public int m_type;			// wild_type
	public int m_level;			// castle or troop level
	public string m_name;		// wild map name
	public Coord m_wild_coord;	// coord
	public string m_icon_name;	// wild map icon name
}
