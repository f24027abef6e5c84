/// <summary>
/// Type of a kingdom title (GameBaseData.KingdomTitle.type). The titles of the iron thrones are
/// numbered after the self-use and super titles of Const.KINGDOM_TITLE_TYPE.
/// </summary>
public enum KINGDOM_TITLE_TYPE
{
    IRON_THRONE = 2,
}
