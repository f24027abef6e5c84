/// <summary>
/// Which action lists ActionModel.GetActionDetail searches for a march: a reinforcement in the
/// consulate is another player's march, so every list is searched.
/// </summary>
public enum ACTION_PARAM_TYPE
{
    MARCH_PARAM = ActionType.ACTION_RELATION_TYPE_ALL,
}
