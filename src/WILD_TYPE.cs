/// <summary>
/// Targets of a march (ActionParamMarch.m_target_wild_type) that the march list names by their
/// own models; the numbers are WILD_NORMAL_TYPE's. MANOR_T1 is the throne and MANOR_T3 the super
/// throne; the two alliance buildings are named from m_target_sec_type.
/// </summary>
public enum WILD_TYPE
{
    WORLD_PLAYER_CITY = (int)WILD_NORMAL_TYPE.CITY,
    MANOR_T1 = (int)WILD_NORMAL_TYPE.THRONE,
    MAP_IDOL = (int)WILD_NORMAL_TYPE.IDOL,
    MANOR_T3 = (int)WILD_NORMAL_TYPE.SUPER_THRONE,
    FORTRESS = (int)WILD_NORMAL_TYPE.FORTRESS,
    CAPITAL = (int)WILD_NORMAL_TYPE.CAPITAL,
    IRON_THRONE = (int)WILD_NORMAL_TYPE.IRON_THRONE,
    ALLIANCE_HOLDER_DRAGON = (int)WILD_NORMAL_TYPE.AL_WAR_BUILDING,
    ALLIANCE_WORLD_RALLY = (int)WILD_NORMAL_TYPE.AL_RSS_BUILDING,
}
