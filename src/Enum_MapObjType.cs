/// <summary>
/// Map objects (MapTileBase.m_server_type) by the names the world map's tap dispatch gives them;
/// the numbers are those of SVR_WILD_TYPE, so each tapped tile opens the window its kind has:
/// the tile popup, the monster popup (monster, elite monster, black market monster) or the nest
/// popup (nest, battle).
/// </summary>
public enum Enum_MapObjType
{
	MapObjType_null = (int)SVR_WILD_TYPE.NORMAL,
	MapObjTyep_citywall = (int)SVR_WILD_TYPE.CITY,
	MapObjType_mineral_1 = (int)SVR_WILD_TYPE.RESOURCE_STATION,
	MapObjType_monster = (int)SVR_WILD_TYPE.MONSTER,
	MapObjType_camp = (int)SVR_WILD_TYPE.MONSTER_NEST,
	MapObjType_greenland = (int)SVR_WILD_TYPE.BATTLE,
	MapObjType_citadel = (int)SVR_WILD_TYPE.THRONE,
	MapObjType_nioh = (int)SVR_WILD_TYPE.ELITE_MONSTER,
	MapObjType_mineral_2 = (int)SVR_WILD_TYPE.CAMP,
	MapObjType_mineral_3 = (int)SVR_WILD_TYPE.IDOL,
	MapObjType_mineral_4 = (int)SVR_WILD_TYPE.DARK_KNIGHT,
	MapObjType_mineral_5 = (int)SVR_WILD_TYPE.DARK_BOSS,
	MapObjType_pve = (int)SVR_WILD_TYPE.BLACK_MARKET_MONSTER,
	MapObjType_fortress = (int)SVR_WILD_TYPE.FORTRESS,
	MapObjType_mineral_6 = (int)SVR_WILD_TYPE.TOMB,
	MapObjType_lichtturm = (int)SVR_WILD_TYPE.CAPITAL,
	MapObjType_alliancebuild = (int)SVR_WILD_TYPE.AL_WAR_BUILDING,
	MapObjType_activate_mine = (int)SVR_WILD_TYPE.AL_RSS_BUILDING,
}
