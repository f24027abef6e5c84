/// <summary>
/// Error codes (doc error info, ERR_CODE) under the names the march and the city move use.
/// </summary>
public class ErrorCode
{
    public const int ERR_SUCCESS = (int)ERR_CODE.SUCCESS;
    public const int ERR_SUCCEED = ERR_SUCCESS;
    public const int INVALID_INPUT = (int)ERR_CODE.TEXT_INPUT_INVALID;
    /// <summary>
    /// A server change item used on one's own kingdom.
    /// </summary>
    public const int CANNOT_USE_METND_ON_OURSELF = (int)ERR_CODE.MOVE_CITY_SAME_SVR;
    public const int NEW_HAND_PROTECT_CANT_MOVE_CITY_TO_SWAMP = (int)ERR_CODE.MOVE_TO_SWAMP_WITH_NEWHAND_PROTECT;
    /// <summary>
    /// The questions before a move: onto a swamp, or onto plain land.
    /// </summary>
    public const int CAN_USE_METEND_BUT_MOVE_TO_SWAMP_CITY = (int)ERR_CODE.MOVE_TO_SWAMP_CONFIRM;
    public const int CAN_USE_METEND = (int)ERR_CODE.MOVE_TO_NORMAL_CONFIRM;
    public const int NEED_SVR_JUMP_ITEM = (int)ERR_CODE.LACK_MOVE_SVR_ITEM;
}
