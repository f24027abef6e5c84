/// <summary>
/// The five resources a transport carries, by their RESOURCE_ID (the resource icons take the same
/// numbers): SILVER is gold, ROCK stone and COPPER ore.
/// </summary>
public enum RESOURCE
{
    SILVER = (int)RESOURCE_ID.GOLD,
    FOOD = (int)RESOURCE_ID.FOOD,
    WOOD = (int)RESOURCE_ID.WOOD,
    ROCK = (int)RESOURCE_ID.STRONE,
    COPPER = (int)RESOURCE_ID.ORE,
}
