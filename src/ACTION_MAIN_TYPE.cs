/// <summary>
/// Which action lists ActionModel.GetActionDetail searches for the research detail's progress: a
/// research is one of the player's own actions, and NONE searches every list.
/// </summary>
public enum ACTION_MAIN_TYPE
{
    MAIN_TECH = ActionType.ACTION_RELATION_TYPE_SELF,
    MAIN_NONE = ActionType.ACTION_RELATION_TYPE_ALL,
}
