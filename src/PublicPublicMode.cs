/// <summary>
/// Button pair of the ForgeScrollsStore series page ("btn_type"): the store or the bag of owned
/// scrolls.
/// </summary>
public enum PublicPublicMode
{
    STORE_GROUP_BTN = 0,
    BAG_GROUP_BTN = 1,
}
