/// <summary>
/// The call_back_status that the shop sends with an item request and reads back in
/// ShopCtl.action_item_open_success_callback to choose what to refresh. The shop also sends the
/// bare numbers 0 (equipment chest, nothing more to do), 2 (forge grid), 5 (pick chest) and 8
/// (confirmed extra queue), so these take the other numbers.
/// </summary>
public class BtnCallBackStatus
{
    public const int BUY_NOT_USE = 1;
    public const int USE_NOT_BUY = 3;
    public const int NOT_BUY_NOT_USE = 4;
    public const int ACTION_QUEUE_EX = 6;
    public const int PICK_USE_NOT_BUY = 7;
}
