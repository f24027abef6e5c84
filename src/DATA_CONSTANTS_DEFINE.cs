/// <summary>
/// Values of the Error window's open params: "status" ERR_COMM_ONE_BTN is a plain notice,
/// ERR_COMM_TWO_BTN a question whose OK broadcasts the "confirm" (or "ok_callback") message;
/// "button_num" CLOSE_BTN_NUM_2 shows two buttons.
/// </summary>
public class DATA_CONSTANTS_DEFINE
{
    public const int ERR_COMM_ONE_BTN = (int)ERROR_STATUS_TYPE.OTHER;
    public const int ERR_COMM_TWO_BTN = (int)ERROR_STATUS_TYPE.CONFIRM_OK_OR_CANCEL;
    public const int CLOSE_BTN_NUM_2 = (int)ERROR_BUTTON_NUM.WITH_TWO_BUTTON;
}
