/// <summary>
/// Controller of the TotalTroop window (every troop the city holds or has sent out). It opens and
/// closes the window as the manager's default controller does, by its close button too; other
/// windows use its name to open it.
/// </summary>
public class TotalTroopCtl : Manager.DefaultWindowCtl
{
    /// <summary>
    /// Name this window is registered under (GamePlugin).
    /// </summary>
    public const string plugin_name = "TotalTroop";
}
