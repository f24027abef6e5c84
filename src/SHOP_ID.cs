/// <summary>
/// Item ids that windows fetch by id from the item table.
/// </summary>
public enum SHOP_ID
{
    /// <summary>
    /// The item that executes a captured dragon at once (JailExecutePop): numbered on after the
    /// items of ItemData, since item 0 is the dimension door that the shop and the city move use.
    /// </summary>
    SHOP_ID_JAIL_DRAGON_KILL_ITEM = 1030,
}
