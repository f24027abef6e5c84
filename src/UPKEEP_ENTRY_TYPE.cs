/// <summary>
/// Two upkeep entry kinds; HOUSE is the default value 0.
/// </summary>
public enum UPKEEP_ENTRY_TYPE
{
    HOUSE = 0,
    FARM = 1,
}
