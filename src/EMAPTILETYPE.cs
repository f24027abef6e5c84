/// <summary>
/// Tile types (MapTileBase.m_tile_type) by the names the tile popup gives them; the numbers are
/// those of WILD_NORMAL_TYPE, but for the east island's, which WILD_NORMAL_TYPE does not name.
/// </summary>
public enum EMAPTILETYPE
{
	EMAPTILETYPE_ALLIANCE_TOWER = (int)WILD_NORMAL_TYPE.FORTRESS,
	EMAPTILETYPE_CAPITAL = (int)WILD_NORMAL_TYPE.CAPITAL,
	EMAPTILETYPE_IRON_THRONE = (int)WILD_NORMAL_TYPE.IRON_THRONE,
	EMAPTILETYPE_ALLIANCE_FLAG = (int)WILD_NORMAL_TYPE.AL_WAR_BUILDING,
	EMAPTILETYPE_ALLIANCE_WARE_HOUSE = (int)WILD_NORMAL_TYPE.AL_RSS_BUILDING,
	EMAPTILETYPE_HOSPITAL_CODE = (int)WILD_NORMAL_TYPE.HERO_COLLECT,
	EMAPTILETYPE_MONSTER = (int)WILD_NORMAL_TYPE.MONSTER,
	EMAPTILETYPE_FORTRESS_MONSTER = (int)WILD_NORMAL_TYPE.DARK_KNIGHT,
	/// <summary>
	/// The black market's tile (server type EMAPTYPE_EAST_ISLAND, 15), numbered as the dark knight's
	/// (520, server type 12) and the dark boss's (530, 13) are. Rallied only from the level that
	/// basic factor 63 sets.
	/// </summary>
	EMAPTILETYPE_EAST_ISLAND = 550,
}
