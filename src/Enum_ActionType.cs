/// <summary>
/// Whose marches the world map gathers (ActionModel's relations): the player's own attacks, and
/// the other players' marches coming back at the player's city.
/// </summary>
public enum Enum_ActionType
{
	ActST_attack = ActionType.ACTION_RELATION_TYPE_SELF,
	ActST_returncity = ActionType.ACTION_RELATION_TYPE_OTHER,
}
