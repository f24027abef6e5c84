/// <summary>
/// The action lists (ActionModel.GetActionDetail's relation) that an action is looked up in by
/// what it belongs to.
/// </summary>
public class ACTION_CHANNEL
{
    /// <summary>
    /// Troops assigned to a building of the alliance: marches of the player's alliance.
    /// </summary>
    public const int ALLIANCE_BUILDING_ASSIGN = ActionType.ACTION_RELATION_TYPE_SELF_ALLIANCE;
}
