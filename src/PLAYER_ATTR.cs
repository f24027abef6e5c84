/// <summary>
/// The player's figures that the rally field shows, as the buff ids they are read from
/// (RallyFieldModel.GetRallyFieldBrief); the buff icons take the same ids.
/// </summary>
public static class PLAYER_ATTR
{
    public const int MAX_MARCH_COUNT = (int)BUFF_TYPE.QUEUE_NUM;
    public const int MAX_TROOP_NUM = (int)BUFF_TYPE.TROOP_SIZE;
    public const int MAX_RALLYWAR_ASSEMBLE = (int)BUFF_TYPE.RALLY_WAR_SIZE;
    public const int MAX_MARCH_SIZE = (int)BUFF_TYPE.MARCH_DISTANCE;
    public const int TROOP_DEFEND = (int)BUFF_TYPE.RALLY_DEFENSE;
}
