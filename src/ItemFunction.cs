/// <summary>
/// Item function types that models look items up by. An item that grants a buff has the buff id
/// as its function type, so BUFF_PEACE is also the id of the peace buff in an item action.
/// </summary>
public static class ItemFunction
{
    public const int BUFF_PEACE = (int)BUFF_TYPE.PEACE_TIME;
    public const int BUFF_SLOT = 0;
    public const int ALLIANCE_HELP = 1;
    public const int ALLIANCE_HELP_HEALING = 2;
    public const int ALLIANCE_HELP_TRAINING = 3;
    public const int ALLIANCE_TRAINING_REDUCE = 4;
    public const int ALLIANCE_REINFORCEMENT_DURA_REDUCE = 5;
    public const int Exp = 6;
    public const int DragonEnergy = 7;
}
