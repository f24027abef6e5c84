/// <summary>
/// Request types of the requests that ask for a priority of their own (MdNetParam's request_type);
/// the number is in the name.
/// </summary>
public class ApiPriority
{
    public const int P0_NORMAL = 0;
    public const int P10_DIALOG_REQUEST = 10;
    public const int P16_SET_LANG = 16;
    public const int P20_MAX_NUM = 20;
}
