/// <summary>
/// Map cells that the rally war window tests: CASTLE is the city (WILD_NORMAL_TYPE.CITY), the
/// target of a march joining a rally on the attacking side; TOMB is the monster tomb
/// (SVR_WILD_TYPE.TOMB), whose rally hands out a monster core.
/// </summary>
public enum MAP_CELL_TYPE
{
    CASTLE = (int)WILD_NORMAL_TYPE.CITY,
    TOMB = (int)SVR_WILD_TYPE.TOMB,
}
