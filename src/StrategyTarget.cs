/// <summary>
/// Report types (ReportDetail.m_type, numbered like REPORT_TYPE) of the strategic targets whose
/// name the report title looks up in their own model. The pairs are the ones the scout title uses
/// under their numbers: the world throne (16, 17), the fortress (35, 36), the iron throne (43, 44),
/// the capital (48, 49), the alliance building (54, 55), the monsters named by level and name (29, 30,
/// rally 33) and the boss named by its name (32). HERO_CENTER_TAKE_BACK is a reinforcement at the
/// world throne that was sent back.
/// </summary>
public enum StrategyTarget
{
    HERO_CENTER = (int)REPORT_TYPE.THRONE_ATTACK,
    HERO_CENTER_BE_SCOUT = (int)REPORT_TYPE.THRONE_SCOUT,
    HERO_CENTER_TAKE_BACK = (int)REPORT_TYPE.THRONE_REINFORCE,
    LUSHAN_PALACE = (int)REPORT_TYPE.FORTRESS_ATTACK,
    LUSHAN_BE_SCOUT = (int)REPORT_TYPE.FORTRESS_SCOUT,
    IRON_THRONE = (int)REPORT_TYPE.IRON_THORNE_ATTACK,
    IRON_THRONE_BE_SCOUT = (int)REPORT_TYPE.IRON_THORNE_SCOUT,
    ROYAL_CAPITAL = (int)REPORT_TYPE.CAPITAL_ATTACK,
    ROYAL_CAPITAL_BE_SCOUT = (int)REPORT_TYPE.CAPITAL_SCOUT,
    ALLIANCE_BUILDING = (int)REPORT_TYPE.AL_BUILDING_ATTACK,
    ALLIANCE_BUILDING_BE_SCOUT = (int)REPORT_TYPE.AL_BUILDING_SCOUT,
    FIELD_BOSS = (int)REPORT_TYPE.DARK_KNIGHT_ATTACK,
    FIELD_BOSS_BE_SCOUT = (int)REPORT_TYPE.DARK_KNIGHT_SCOUT,
    BARBARIAN_KING = (int)REPORT_TYPE.DARK_BOSS_ATTACK,
    BARBARIAN_KING_1 = (int)REPORT_TYPE.DARK_KNIGHT_RALLY,
}
