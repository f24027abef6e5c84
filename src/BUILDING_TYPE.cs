/// <summary>
/// BUILDING is 0, so an unset field reads as BUILDING.
/// </summary>
public enum BUILDING_TYPE
{
    BUILDING = 0,
    OBSTACLE = 1,
    DECORATION = 2,
}
