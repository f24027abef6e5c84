/// <summary>
/// Chest kinds the Get window lists ("chest_type", "chest_type_list"). Where CHEST_TYPE names the
/// kind its number is kept; the other kinds follow on after CHEST_TYPE's last.
/// </summary>
public enum Enum_ChestType
{
    MATTER = CHEST_TYPE.MATERAIL,
    CRYSTAL = CHEST_TYPE.CRYSTAL,
    EQUIPMENT = CHEST_TYPE.EQUIPMENT,
    LIANDANG = CHEST_TYPE.GIFT + 1,
    REWARD = CHEST_TYPE.GIFT + 2,
}
