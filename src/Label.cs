/// <summary>
/// Label ids of doc_label that the code names instead of writing the number. The Lnnnnn names
/// carry their own id; the others are numbered in the order the code first uses them, past the
/// ids that the code writes as numbers (up to 71164) and LABEL's.
/// </summary>
public static class Label
{
    public const int KINGDOM_INFO_CHANGE = 71170;
    public const int CASTLE_BEEN_REMOVED = 71171;
    public const int CASTLE_BEEN_MOVED = 71172;
    public const int CASTLE_BEEN_MOVED_BACK = 71173;
    public const int DRAGON_BATTLE_RESCUE_RANSOM_1 = 71174;
    public const int DRAGON_BATTLE_RESCUE_RANSOM_MORE = 71175;
    public const int DRAGON_BATTLE_RESCUE_RANSOM_TITLE = 71176;
    public const int CONFIRM = 71177;
    public const int DRAGON_BATTLE_RELEASE_RANSOM = 71178;
    public const int TYPE_HEX_ID = 71179;
    public const int RESIDENCE_RESOURCE_ADD_ALL = 71180;
    public const int RESIDENCE_TRAIN_TIME = 71181;

    public const int L15011 = 15011;
    public const int L41036 = 41036;
    public const int L41037 = 41037;
    public const int L41038 = 41038;
    public const int L41039 = 41039;
    public const int L41040 = 41040;
    public const int L41041 = 41041;
    public const int L41042 = 41042;
    public const int L48013 = 48013;
    public const int L59029 = 59029;
    public const int L60051 = 60051;
    public const int L60241 = 60241;
}
