public class MsgHelper
{
    // Directions and plugin names (GamePlugin) that callers hand to Action.
    public const string DATA = Enum_MsgType.DATA;
    public const string Error = "Error";
    public const string PromptInfo = "PromptInfo";
    public const string AllianceDetails = "AllianceDetails";
    public const string AllianceListInfo = "AllianceListInfo";
    public const string AllianceManagePosition = "AllianceManagePosition";

    // Action names: the method that the plugin's controller runs.
    public const string ACTION_CLOSE = "action_close";
    public const string ACTION_OPEN = "action_open";
    public const string ACTION_REFRESH = "action_refresh";
    public const string ACTION_SEARCH_BTN = "action_search_btn";
    public const string ACTION_ADD_MORE_ITEM = "action_add_more_item";
    public const string ACTION_ALL_TAB_BTN = "action_all_tab_btn";
    public const string ACTION_FRIENDLY_TAB_BTN = "action_friendly_tab_btn";
    public const string ACTION_HOSTILE_TAB_BTN = "action_hostile_tab_btn";
    public const string ACTION_CHANGE_POS = "action_change_pos";
    public const string ACTION_KICK_CALLBACK = "action_kick_callback";
    public const string ACTION_ALLIANCE_DIPLOMACY_CHANGE = "action_alliance_diplomacy_change";
    public const string ACTION_ALLIANCE_POS_CHANGE = "action_alliance_pos_change";
    public const string ACTION_ALLIANCE_KICK_MEMBER = "action_alliance_kick_member";

    /// <summary>
    /// Builds a message key as "plugin:action"; a null or empty action yields "plugin:".
    /// </summary>
    public static string Action(string plugin, string action)
    {
        if (string.IsNullOrEmpty(action))
        {
            Debuger.LogError("MsgHelper.Event action null.");
            action = string.Empty;
        }

        return plugin + ":" + action;

    }

    /// <summary>
    /// Key of a "system" message, which the client itself broadcasts.
    /// </summary>
    public static string System(string action)
    {
        return Action("system", action);
    }

    /// <summary>
    /// Key of a "data" message, which a refreshed table broadcasts.
    /// </summary>
    public static string Data(string action)
    {
        return Action("data", action);
    }
}
