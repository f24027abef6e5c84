/// <summary>
/// Window category: NORMAL is 0 and the default, the other choice is BLACK_MARKET.
/// </summary>
public enum WIN_TYPE_CATEGORY
{
    NORMAL = 0,
    BLACK_MARKET = 1
}
