/// <summary>
/// Action lookups of the map and the city wall: the dragon's attack on a monster (action type 22,
/// a march of the dragon alone, fighting when its time is up), and the city wall's actions, which
/// are the player's own (the relation ActionModel keeps them under).
/// </summary>
public enum Enum_Action_Type
{
    CITYWALL = ActionType.ACTION_RELATION_TYPE_SELF,
    march_dragon_battle_attack = 22,
}
