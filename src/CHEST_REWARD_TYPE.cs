/// <summary>
/// How a chest gives its reward (game_chest a0). 0 is the fixed list of the chest; SELECT lets the
/// player pick one reward (the ItemChestPick window). Every other get type draws its reward on the
/// server, which reports it as the chest result.
/// </summary>
public enum CHEST_REWARD_TYPE
{
    SELECT = 1,
}
