/// <summary>
/// Names of the server's data tables (DataManager.GetTable) that the rally war reads: the detail
/// of the rally last asked for ("rally_war_info"), the player's actions and the rally history.
/// </summary>
public static class DataTableConst
{
    public const string SVR_RALLY_WAR_INFO = "svr_rally_war_info";
    public const string SVR_ACTION_LIST = "svr_action_list";
    public const string SVR_RALLY_HISTORY = "svr_rally_history";
}
