/// <summary>
/// Names of the positional parameters of a request: the server reads a command's arguments as
/// key0, key1, ... in the order the command defines.
/// </summary>
public class NetUtil
{
    public const string KEY0 = "key0";
    public const string KEY1 = "key1";
    public const string KEY2 = "key2";
    public const string KEY3 = "key3";
    public const string KEY4 = "key4";
    public const string KEY5 = "key5";
    public const string KEY6 = "key6";
}
