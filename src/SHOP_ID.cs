/// <summary>
/// Item ids that windows fetch by id from the item table.
/// </summary>
public enum SHOP_ID
{
    /// <summary>
    /// The item that executes a captured dragon at once (JailExecutePop).
    /// </summary>
    SHOP_ID_JAIL_DRAGON_KILL_ITEM,
}
