/// <summary>
/// Action types (ActionDetail.m_action_type) that the march list tells apart. The eight attacks
/// are the main actions of rally wars (ActionDetail.TYPE_*): their troops are the rally
/// attacker's, they cannot be sped up on the way out, and recalling one costs gems. INIT_OCCUPY
/// (89) can be neither sped up nor recalled; STATION (17, the camp) and ALLIANCE_SUPPORT (9, a
/// reinforcement) are recalled for free while stationed; MARCH_ATTACK (12) brings loot home.
/// </summary>
public enum PLAYER_ACTION_TYPE
{
    ALLIANCE_SUPPORT = 9,
    MARCH_ATTACK = 12,
    STATION = 17,
    WORLD_EVIL_ATTACK = ActionDetail.TYPE_RALLYWAR_MAIN,
    WORLD_FORTRESS = ActionDetail.TYPE_KINGWAR_MAIN,
    UNION_CAPITAL = ActionDetail.TYPE_KINGDOM_BATTLE,
    UNION_FORTRESS = ActionDetail.TYPE_OCCUPY_FORT_MAIN,
    MAP_IDOL_ATTACK = ActionDetail.TYPE_TRIBE_BATTLE,
    WORLD_CAPITAL = ActionDetail.TYPE_CAPITAL,
    IRON_THRONE_ATTACK = ActionDetail.TYPE_IRON_THRONE,
    BOSS_ATTACK = ActionDetail.TYPE_GIANTWAR_MAIN,
    INIT_OCCUPY = 89,
}
