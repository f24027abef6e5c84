/// <summary>
/// Service types (NetParam.m_service_type) whose reply moves the player to the server it names:
/// DataManager takes the response's sid as the current server instead of merging.
/// </summary>
public class RequestType
{
    public const int SWITCH_SERVER = (int)NetProtoType.NETPROTO_SERVERURL;
    public const int SWITCH_ACCOUNT_SERVER = (int)NetProtoType.NETPROTO_ACCOUNT_URL;
}
