/// <summary>
/// Controller of the TotalTroop window (every troop the city holds or has sent out). It adds
/// nothing to the base window's open and close; other windows use its name to open it.
/// </summary>
public class TotalTroopCtl : WindowBaseCtl
{
    /// <summary>
    /// Name this window is registered under (GamePlugin).
    /// </summary>
    public const string plugin_name = "TotalTroop";
}
