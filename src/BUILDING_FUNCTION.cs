/// <summary>
/// Building functions that BuildingModel looks buildings up by; the numbers are those of
/// BUILDING_FUNCTION_TYPE, with the event building after its building block; the lab storage is the
/// research building, which Research opens in.
/// </summary>
public enum BUILDING_FUNCTION
{
    CASTLE = BUILDING_FUNCTION_TYPE.CASTLE,
    WATCH_TOWER = BUILDING_FUNCTION_TYPE.WATCH_TOWER,
    EVENT_BUILDING = 29,
    LAB_STORAGE = BUILDING_FUNCTION_TYPE.RESEARCH,
}
