/// <summary>
/// Alliance roles as a member's position id (ALLIANCE_POSITION), with the leader of a new-hand
/// alliance above them all.
/// </summary>
public enum ALLIANCE_ROLE
{
    VICE_LEADER = ALLIANCE_POSITION.VICE_CHANCELOR,
    LEADER = ALLIANCE_POSITION.CHANCELLOR,
    NEWHAND_LEADER = ALLIANCE_POSITION.CHANCELLOR + 1,
}
