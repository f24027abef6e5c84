/// <summary>
/// Action numbers (ActionDetail.m_action_type) of the city actions and marches, as ActionModel and
/// the guide's local actions use them: research 3, troop training 4, transport 8, reinforcement
/// 9, occupy 13, obstacle clearing 20, and each occupation of a map building with its
/// way back as a pair. The three ALLIANCE_RALLY_* values are the states of a rally war's main
/// action (m_action_status): marching to the gathering point, at the target, attacking (1, as
/// ActionModel's fighting rally attackers).
/// </summary>
public enum ACTION_TYPE
{
    ALLIANCE_RALLY_WAR_WALK = 0,
    ALLIANCE_RALLY_ATTACK = 1,
    ALLIANCE_RALLY_TARGET = 2,

    BUILD_UPGRADE = 2,
    RESEARCH = 3,
    RESEARCH_UPGRADE = 3,
    TROOP_TRAIN = 4,
    TRANSPORT_RESOURCE = 8,
    REINFORCEMENT = 9,
    REINFORCEMENT_BACK = 10,
    OCCUPY = 13,
    RANDOM_RETURN = 17,
    /// <summary>
    /// Its one use, ForgeCtl's cancel, looks the forge up with it as ActionModel.GetActionDetail's
    /// relation: the player's own actions.
    /// </summary>
    EQUIP_FORGE = ActionType.ACTION_RELATION_TYPE_SELF,
    REMOVE_OBSTACLE = 20,
    DRAGON_MARCH_RETURN = 23,
    RANDOM_RUN = 25,
    RANDOM_RUN_BACK = 26,
    RANDOM_OUT = 31,
    OCCUPY_KING_CIVIL = 41,
    OCCUPY_KING_CIVIL_BACK = 42,
    OCCUPY_RULER_CAPITAL = 53,
    OCCUPY_RULER_CAPITAL_BACK = 54,
    OCCUPY_IRON_THRONE = 70,
    OCCUPY_IRON_THRONE_BACK = 71,
    OCCUPY_CAPITAL = 76,
    OCCUPY_CAPITAL_BACK = 77,
    OCCUPY_ALLIANCE_BUILDING = 81,
    OCCUPY_ALLIANCE_BUILDING_BACK = 82,
    OCCUPY_FORTRESS = 87,
    OCCUPY_FORTRESS_BACK = 88,
    LOAD_GLORY_RESOURCE = 89,
    COMPOSE_MEDICAMENT = 90,
    AT_BATTLE_WAR = 91,
    AT_STONE_WAR = 92,
}
