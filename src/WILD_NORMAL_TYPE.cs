/// <summary>
/// Map tile kinds, with gaps in the numbering and two pairs of names that share a value.
/// </summary>
public enum WILD_NORMAL_TYPE
{
    NORMAL = 0,
    /// <summary>
    /// Shares 0 with NORMAL, so converting 0 to text can give either name.
    /// </summary>
    GLASSLAND = 0,
    PLAIN = 1,
    WOOD = 2,
    HILL = 3,
    MOUNTAIN = 4,
    NONE = 5,
    /// <summary>
    /// Shares 5 with NONE.
    /// </summary>
    SURFACE = 5,
    GLASS_FADE = 6,
    CITY = 7,
    LAKE = 10,
    SWAMP = 11,
    CAMP = 12,
    THRONE = 20,
    IDOL = 21,
    SUPER_THRONE = 22,
    FORTRESS = 23,
    CAPITAL = 24,
    IRON_THRONE = 25,
    AL_WAR_BUILDING = 26,
    AL_RSS_BUILDING = 27,
    GOLD_STATION = 101,
    FOOD_STATION = 102,
    WOOD_STATION = 103,
    STONE_STATION = 104,
    IRON_STATION = 105,
    GEM_STATION = 106,
    BATTLE = 107,
    HERO_COLLECT = 108,
    MONSTER = 109,
    PROVINCE = 111,
    DARK_KNIGHT = 520,
    DARK_BOSS = 530,
}
