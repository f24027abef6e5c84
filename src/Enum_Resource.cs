/// <summary>
/// Resource ids (the ids of RESOURCE_ID) that windows test a requirement or a collected resource
/// against.
/// </summary>
public enum Enum_Resource
{
    GOLDCOIN = (int)RESOURCE_ID.GOLD,
    FOOD = (int)RESOURCE_ID.FOOD,
    STONE = (int)RESOURCE_ID.STRONE,
}
