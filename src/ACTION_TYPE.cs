/// <summary>
/// Action numbers (ActionDetail.m_action_type) of the city actions and marches, as ActionModel and
/// the guide's local actions use them: research 3, troop training 4, transport 8, reinforcement
/// 9, occupy 13, obstacle clearing 20. The hostile marches that WatchTowerModel keeps (RANDOM_*,
/// OCCUPY_* pairs) are ActionType's attack and rally numbers, which EffectCtl counts and
/// WorldMapView compares as 12, 24 ... 86: each pair an attack on a map building and its rally,
/// told apart by the same owner checks in both. The three ALLIANCE_RALLY_* values are the states
/// of a rally war's main action (m_action_status): marching to the gathering point, at the target,
/// attacking (1, as ActionModel's fighting rally attackers).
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
    RANDOM_RETURN = ActionType.MONSTER_RALLY,
    /// <summary>
    /// Its one use, ForgeCtl's cancel, looks the forge up with it as ActionModel.GetActionDetail's
    /// relation: the player's own actions.
    /// </summary>
    EQUIP_FORGE = ActionType.ACTION_RELATION_TYPE_SELF,
    REMOVE_OBSTACLE = 20,
    DRAGON_MARCH_RETURN = 23,
    RANDOM_RUN = ActionType.GENERAL_ATTACK,
    RANDOM_RUN_BACK = ActionType.RALLY_ATTACK,
    RANDOM_OUT = 31,
    OCCUPY_KING_CIVIL = ActionType.ATTACK_MANOR,
    OCCUPY_KING_CIVIL_BACK = ActionType.ATTACK_MANOR_RALLY,
    OCCUPY_RULER_CAPITAL = ActionType.ATTACK_SUPER_MANOR,
    OCCUPY_RULER_CAPITAL_BACK = ActionType.ATTACK_SUPER_MANOR_RALLY,
    OCCUPY_IRON_THRONE = ActionType.ATTACK_IRON_THRNOE,
    OCCUPY_IRON_THRONE_BACK = ActionType.ATTACK_IRON_THRNOE_RALLY,
    OCCUPY_CAPITAL = ActionType.ATTACK_CAPITAL,
    OCCUPY_CAPITAL_BACK = ActionType.ATTACK_CAPITAL_RALLY,
    OCCUPY_ALLIANCE_BUILDING = ActionType.ALLIANCE_BUILD_ACT,
    OCCUPY_ALLIANCE_BUILDING_BACK = ActionType.ALLIANCE_BUILD_RALLY_ACT,
    OCCUPY_FORTRESS = ActionType.ATTACK_BARRACKS,
    OCCUPY_FORTRESS_BACK = ActionType.NPC_BARRACKS_ATTACK_RALLY,
    LOAD_GLORY_RESOURCE = 89,
    COMPOSE_MEDICAMENT = 90,
    AT_BATTLE_WAR = 91,
    AT_STONE_WAR = 92,
}
