/// <summary>
/// Chest kinds ("chest_type" of the Get window, CHEST_TYPE's numbers) by where they are asked
/// for: the nest help asks for the crystal chests.
/// </summary>
public enum ChestType
{
    TYPE_NEST = (int)CHEST_TYPE.CRYSTAL,
}
