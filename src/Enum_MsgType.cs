/// <summary>
/// The message directions that MsgHelper.Action puts before an action name.
/// </summary>
public class Enum_MsgType
{
    public const string DATA = "data";
    public const string SYSTEM = "system";
}
