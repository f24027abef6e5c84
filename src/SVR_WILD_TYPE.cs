/// <summary>
/// Kinds of world map tile content, numbered 0 to 20. END follows the last kind, so its value 21
/// equals the number of kinds before it.
/// </summary>
public enum SVR_WILD_TYPE
{

	NORMAL = 0,
	CITY = 1,
	RESOURCE_STATION = 2,
	MONSTER = 3,
	MONSTER_NEST = 4,
	TRIBLE = 5,
	BATTLE = 6,
	PROVINCE = 7,
	THRONE = 8,
	ELITE_MONSTER = 9,
	CAMP = 10,
	IDOL = 11,
	DARK_KNIGHT = 12,
	DARK_BOSS = 13,
	BLACK_MARKET_MONSTER = 14,
	BLACK_MARKET = 15,
	FORTRESS = 16,
	TOMB = 17,
	CAPITAL = 18,
	AL_WAR_BUILDING = 19,
	AL_RSS_BUILDING = 20,
	END = 21,

}
