/// <summary>
/// Battle outcomes: 0 and 1 are for the attacking side, 2 and 3 for the defending side.
/// </summary>
public enum WAR_STATUS
{
    ATTACK_WIN = 0,
    ATTACK_LOSE = 1,
    DEFEND_WIN = 2,
    DEFEND_LOSE = 3,
}
