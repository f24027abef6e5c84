/// <summary>
/// Item kinds and the fixed item ids that callers name: ITEM is the shop tab of plain items, the
/// *_ADD_EXP values are item function types (ItemModel.GetItemsByFunction), and the nested enums
/// hold item ids.
/// </summary>
public class ItemType
{
    public const int ITEM = 0;
    public const int PLAYER_ADD_EXP = ItemFunction.Exp;
    public const int DRAGON_ADD_EXP = 8;

    /// <summary>
    /// Resource items; RESOURCE_5 is the one whose icon stands for the trade currency.
    /// </summary>
    public enum RESOURCE
    {
        RESOURCE_5 = 5,
    }

    /// <summary>
    /// Items for the player's own changes: the ids that the shop's use and the rename requests
    /// (UserData.ChangePlayerName, ChangeBaseName) pin.
    /// </summary>
    public enum PERSONAL_SPECIAL
    {
        USER_NICK_CHANGE = 6,
        CASTLE_RENAME = 8,
    }
}
