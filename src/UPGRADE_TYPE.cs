/// <summary>
/// Three upgrade modes; NORMAL is 0, the default.
/// </summary>
public enum UPGRADE_TYPE
{
    NORMAL = 0,
    INSTANT = 1,
    BUY = 2,
}
