/// <summary>
/// "status" of the Mask window when it guides a tap onto one button: 2 darkens the screen around
/// the button given with its bounds and screen place, and only that button takes the tap.
/// </summary>
public enum BUTTON_GUIDE_STATUS
{
    NORMAL_ONLY = 2,
}
