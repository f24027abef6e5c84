/// <summary>
/// Names in the server's push data and in the HUD's window queue: the key of a push that stands
/// for pushes the client missed while away, and the two window names that switch screens instead
/// of opening a window.
/// </summary>
public static class ProtoIndexDefines
{
    public const string PROT_OBSOLETE_PUSH = "obsolete_push";
    public const string PROT_HOME = "home";
    public const string PROT_ALLIANCE_INFO = "alliance_info";
}
