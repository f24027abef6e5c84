/// <summary>
/// Report results (ReportDetail.m_result) that the report window tells apart, numbered like
/// REPORT_RESULT where the code pins them: WIN is 0, DETECT_MISS is 31 (the anti-scouted scout that
/// ReportModel's briefs label), and the results whose labels ReportModel shows for the same code
/// (6 and 7 in the occupy list, 11 and 12 in reinforce titles). The other failures are numbered
/// after the last REPORT_RESULT (43) in the order the window first names them, so that no result
/// the server sends reads as one of them.
/// </summary>
public enum ReportResult
{
    WIN = (int)REPORT_RESULT.WIN,
    GARRISON_IN_DEMANDPOINT = (int)REPORT_RESULT.TARGET_COLLECTED_OUT,
    GARRISON_IN_MONSTER_NEST = (int)REPORT_RESULT.TARGET_HAS_OCCUPIED,
    ATTACKER_RELIVE_INSUFFICIENT = (int)REPORT_RESULT.BE_DISMISSED,
    ATTACKER_TEAM_NOT_ENOUGH = (int)REPORT_RESULT.RECALL,
    DETECT_MISS = (int)REPORT_RESULT.SCOUT_BE_PREVENT,
    UNLEASH_DRAGON_FAILED = 44,
    GARRISON_IN_CD = 45,
    GARRISON_IN_WORLD_BOSS = 46,
    TARGET_FLY = 47,
    CITY_NO_EXIST = 48,
    NOT_TURN_DRAGON = 49,
    SELF_DRAGON_LESS = 50,
    ATTACKER_NOT_LEADER = 51,
    CAN_NOT_ATTACK = 52,
    ON_WORLD_BOSS_TEAM = 53,
    HERO_IS_LIMITED = 54,
    WILD_LEVEL = 55,
    WILD_MOOD = 56,
    OCCUPY_KINGDOM_DIFF = 57,
    OCCUPY_CORP_DIFF = 58,
    IN_BATTLE = 59,
    IN_PROTECTION = 60,
    DETECT_COMPLETE = 61,
    CONDITION_NOT_ENOUGH = 62,
    RALLY_FULLY = 63,
    IN_THE_MISSION = 64,
    BUILDING_DESTROY = 65,
}
