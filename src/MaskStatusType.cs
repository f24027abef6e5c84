/// <summary>
/// "status" of the Mask window's open params: 1 covers the screen so that it takes no input while
/// something runs (as the world map's tap and the city's upgrades open it).
/// </summary>
public enum MaskStatusType
{
    HANLDE_INPUT = 1,
}
