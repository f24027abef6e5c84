/// <summary>
/// Action names that several windows broadcast (MsgHelper.Action(plugin, action)).
/// </summary>
public class Constant
{
    public const string k_action_open = "action_open";
    public const string k_action_close = "action_close";
    /// <summary>
    /// Sent by the "data" plugin when the svr_player table changes (DataRefreshCtl).
    /// </summary>
    public const string k_action_svr_player_update = "action_svr_player_update";
}
