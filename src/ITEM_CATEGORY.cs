/// <summary>
/// The shop's item tabs, as game_item a1 numbers them (ItemModel.GetShopItemList and GetMyItemList
/// take the number; 1 is the speed-up items). NONE is no tab.
/// </summary>
public enum ITEM_CATEGORY
{
    NONE = -1,
    MISC = 0,
    SPEED_UP = 1,
    COMBAT = 2,
    RESOURCE = 3,
    CHEST = 4,
}
