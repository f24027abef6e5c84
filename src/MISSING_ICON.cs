/// <summary>
/// Icon ids of ICON_TYPE.ICON_MISSING that the city map shows: numbered in the order of first
/// use.
/// </summary>
public enum MISSING_ICON
{
    COMMON_CANT_PLACED = 0,
}
