/// <summary>
/// Building size classes: ALL is 0, then SMALL through HUGE take 1 to 4.
/// </summary>
public enum BUILDING_SIZE_TYPE
{
    ALL = 0,
    SMALL = 1,
    MEDIUM = 2,
    LARGE = 3,
    HUGE = 4,
}
