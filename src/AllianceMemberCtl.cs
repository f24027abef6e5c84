/// <summary>
/// Controller of the AllianceMember window (the alliance's member list). It adds nothing to the
/// base window's open and close; other windows use its name to open it.
/// </summary>
public class AllianceMemberCtl : WindowBaseCtl
{
    /// <summary>
    /// Name this window is registered under (GamePlugin).
    /// </summary>
    public const string plugin_name = "AllianceMember";
}
