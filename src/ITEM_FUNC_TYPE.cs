/// <summary>
/// Item function of the resource packs the resource window lists: 10100 plus the RESOURCE_ID of
/// the resource the pack gives.
/// </summary>
public enum ITEM_FUNC_TYPE
{
    GOLD = 10100 + (int)RESOURCE_ID.GOLD,
    FOOD = 10100 + (int)RESOURCE_ID.FOOD,
    WOOD = 10100 + (int)RESOURCE_ID.WOOD,
    STONE = 10100 + (int)RESOURCE_ID.STRONE,
    IRON = 10100 + (int)RESOURCE_ID.ORE,
}
