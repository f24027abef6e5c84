/// <summary>
/// Which kinds of troop a march may take, after TROOP_TYPE's TROOP (0) and FORT (1). It is passed
/// as the march type of MarchSelectModel.GetTroopsLimit, where any type other than a rally gives
/// the plain march limit.
/// </summary>
public enum TROOP_TYPE_CAN_MARCH
{
    BOTH = 2,
}
