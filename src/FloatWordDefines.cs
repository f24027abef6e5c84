/// <summary>
/// Kinds of floating word the HUD shows (HudModule.makeFloatWord); FloatWordData names the text of
/// each.
/// </summary>
public static class FloatWordDefines
{
    public const int GOLD_COST = 0;
    public const int RESOURCE_REWARD_LIMIT = 1;
    public const int MATTER_REWARD_LIMIT = 2;
    public const int ITEM_REWARD_LIMIT = 3;
    public const int IN_BATTLE = 4;
    public const int STRING_1 = 5;
    public const int STRING_2 = 6;
    public const int BOUNTY_TARGET_UPDATE = 7;
    public const int BOUNTY_BUY_SUCCESS = 8;
    public const int NOT_ENOUGH_PACKAGE = 9;
    public const int NPC_UNLOCK_TIP = 10;
    public const int LIMIT_REWARD = 11;
    public const int NO_FORTRESS = 12;
    public const int ATTACK_NOT_VALID = 13;
    public const int NO_PERMISSION_BUILD = 14;
    public const int NO_ENOUGH_INVENTORY = 15;
}
