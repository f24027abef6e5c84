/// <summary>
/// Command names of the medicament and monster core requests, in the server's verb-first style
/// of the commands beside them (sold_to_system, add_equip_grid, compose_material).
/// </summary>
public class ACTION_API_NAME
{
    public const string COMPOSE_MEDICAMENT = "compose_medicament";
    public const string SOLD_MEDIAMENT_TO_SYSTEM = "sold_medicament_to_system";
    public const string SOLD_TO_SYSTEM = "sold_to_system";
    public const string USE_MEDICAMENT = "use_medicament";
    public const string ADD_MEDICAMENT_GRID = "add_medicament_grid";
    public const string REMOVE_MEDICAMENT = "remove_medicament";
    public const string DISCARD_MONSTER_CORE = "discard_monster_core";
    public const string UNLOCK_MONSTER_CORE = "unlock_monster_core";
    public const string OPEN_MONSTER_CORE = "open_monster_core";
}
