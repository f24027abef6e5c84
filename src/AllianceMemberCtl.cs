/// <summary>
/// Controller of the AllianceMember window (the alliance's member list). It opens and closes the
/// window as the manager's default controller does, by its close button too; other windows use
/// its name to open it.
/// </summary>
public class AllianceMemberCtl : Manager.DefaultWindowCtl
{
    /// <summary>
    /// Name this window is registered under (GamePlugin).
    /// </summary>
    public const string plugin_name = "AllianceMember";
}
