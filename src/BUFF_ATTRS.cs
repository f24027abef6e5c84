/// <summary>
/// Positions in a GameBaseData.Buff's list: the buff id, then its bonus.
/// </summary>
public enum BUFF_ATTRS
{
    BUFF_ID = 0,
    BUFF_BONUS = 1,
}
