/// <summary>
/// The kinds of map object (MapTileBase.m_server_type) by the names the tile popup
/// (WorldmapTileCtl) gives them; each is the SVR_WILD_TYPE number that MapModel sets from the
/// tile type, so the popup and the map views read one field alike.
/// </summary>
public enum EMAPTYPE
{
	EMAPTYPE_NONE = (int)SVR_WILD_TYPE.NORMAL,
	/// <summary>
	/// A player's city.
	/// </summary>
	EMAPTYPE_MOTHERLAND = (int)SVR_WILD_TYPE.CITY,
	/// <summary>
	/// A resource station that can be occupied and gathered.
	/// </summary>
	EMAPTYPE_WILD = (int)SVR_WILD_TYPE.RESOURCE_STATION,
	// Monsters open the MapMonster window.
	EMAPTYPE_MONSTER = (int)SVR_WILD_TYPE.MONSTER,
	EMAPTYPE_RALLY_AREA_LV1 = (int)SVR_WILD_TYPE.ELITE_MONSTER,
	EMAPTYPE_RALLY_AREA_LV5 = (int)SVR_WILD_TYPE.BLACK_MARKET_MONSTER,
	// Nests open the MapNest window.
	EMAPTYPE_NATIVE_FORTRESS = (int)SVR_WILD_TYPE.MONSTER_NEST,
	EMAPTYPE_CANYON = (int)SVR_WILD_TYPE.BATTLE,
	/// <summary>
	/// The throne of a kingdom (the super throne on the super server).
	/// </summary>
	EMAPTYPE_ALLIANCE_CAPITAL = (int)SVR_WILD_TYPE.THRONE,
	EMAPTYPE_EMPTY = (int)SVR_WILD_TYPE.CAMP,
	EMAPTYPE_FORTRESS_MONSTER = (int)SVR_WILD_TYPE.IDOL,
	EMAPTYPE_ALLIANCE_FLAG_POP = (int)SVR_WILD_TYPE.DARK_KNIGHT,
	/// <summary>
	/// The dark boss, whose help changes once its hp is gone.
	/// </summary>
	EMAPTYPE_ALLIANCE_WISH_LAMP = (int)SVR_WILD_TYPE.DARK_BOSS,
	/// <summary>
	/// The black market's tile; its special button opens the black market.
	/// </summary>
	EMAPTYPE_EAST_ISLAND = (int)SVR_WILD_TYPE.BLACK_MARKET,
	/// <summary>
	/// An alliance fortress, reinforced as a fortress.
	/// </summary>
	EMAPTYPE_ALLIANCE_TOWER = (int)SVR_WILD_TYPE.FORTRESS,
	EMAPTYPE_RALLY_TOMB = (int)SVR_WILD_TYPE.TOMB,
	/// <summary>
	/// A capital server tile: the capital or the iron throne by its tile type.
	/// </summary>
	EMAPTYPE_CAPITAL = (int)SVR_WILD_TYPE.CAPITAL,
	/// <summary>
	/// The alliance war (buff) building.
	/// </summary>
	EMAPTYPE_ALLIANCE_FLAG = (int)SVR_WILD_TYPE.AL_WAR_BUILDING,
	/// <summary>
	/// The alliance resource building, gathered by alliance members.
	/// </summary>
	EMAPTYPE_ALLIANCE_WARE_HOUSE = (int)SVR_WILD_TYPE.AL_RSS_BUILDING,
}
