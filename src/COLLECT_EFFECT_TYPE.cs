/// <summary>
/// Collect effect kinds, numbered from HERO_EXP at 0 to Err at 13, which is the last entry.
/// </summary>
public enum COLLECT_EFFECT_TYPE
{
    HERO_EXP,
    FORCE,
    GEMS,
    ITEM,
    RESOURCE_FOOD,
    RESOURCE_WOOD,
    RESOURCE_STONE,
    RESOURCE_IRON,
    RESOURCE_GOLD,
    SCROLL,
    OTHER,
    CRYSTAL,
    LUCKY_BAG,
    Err
}
