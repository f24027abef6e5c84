/// <summary>
/// MapTileBase.m_status of a dark boss tile (server type 13), as MAP_DARK_BOSS_STATUS numbers it:
/// it walks the map (0), stands protected from war (1, its protection counting down) and is dead
/// (2). The protection breaks when it goes from 1 to walking.
/// </summary>
public enum DARK_BOSS_AI_STATUS
{
    AI_WALK = (int)MAP_DARK_BOSS_STATUS.NORMAL,
    AI_UNPROTECT = (int)MAP_DARK_BOSS_STATUS.AVOID_WAR,
    AI_DEAD = (int)MAP_DARK_BOSS_STATUS.DEAD,
}
