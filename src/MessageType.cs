/// <summary>
/// Label ids (doc_label, with "&amp;" parameters) of the item and market windows: the count owned
/// (label 38, as the other windows show it), how long a listing lasts and the market's fees.
/// </summary>
public enum MessageType
{
    CAN_USE = 38,
    CAN_TRADE_NUM = CAN_USE,
    TRADE_VALID_TIME = 18,
    TRADE_TIPS = 19,
}
