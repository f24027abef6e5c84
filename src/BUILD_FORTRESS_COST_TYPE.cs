/// <summary>
/// Two ways a fortress build is paid, with gems (0) or with an item (1).
/// </summary>
public enum BUILD_FORTRESS_COST_TYPE
{
    GEM = 0,
    ITEM = 1,
}
