/// <summary>
/// Request types (the queue, NetParam.m_request_type) of the gift requests: the alliance's gift
/// to its members and the gifts between players. They are numbers no other request uses (past
/// REQUEST_TYPE and the Const request types), so a gift request waits only behind another.
/// </summary>
public enum REMIND_TYPE
{
    GIFT_SEND = 38,
    USER_GIFT_SEND = 39,
}
