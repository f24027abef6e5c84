/// <summary>
/// Whose assistances the map looks at (ActionModel's relations): the player's own, sent to the
/// alliance's building.
/// </summary>
public enum Enum_Assistance
{
    teleport = ActionType.ACTION_RELATION_TYPE_SELF,
}
