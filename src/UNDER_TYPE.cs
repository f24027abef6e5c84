/// <summary>
/// Three ground kinds, with BLOCK as the default value 0.
/// </summary>
public enum UNDER_TYPE
{
    BLOCK = 0,
    GRASS = 1,
    EMPTY = 2,
}
