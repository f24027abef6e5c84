/// <summary>
/// Chest content kinds, numbered from ITEM at 1 to GIFT at 10; no member takes 0.
/// </summary>
public enum CHEST_TYPE
{
    ITEM = 1,
    MATERAIL = 2,
    CRYSTAL = 3,
    EQUIPMENT = 4,
    SOUL = 5,
    PARTS = 6,
    MONSTER_MATTER = 7,
    LORD_IMAGE = 8,
    DECORATION = 9,
    GIFT = 10,
}
