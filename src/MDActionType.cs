/// <summary>
/// Action types (ActionDetail.m_action_type) of troops and dragons sent to hold another place,
/// which the march list recalls each with its place's own request. Each dragon dispatch is the
/// number after its place's troop reinforcement: the throne 41/42 and the super throne 53/54
/// (SpeedUpModel), the fortress, the iron throne and the capital as ActionDetail numbers them,
/// and IRONTHRONE, the second iron throne pair 87/88.
/// </summary>
public enum MDActionType
{
    ACTION_TYPE_MANOR_REINFORCE = 41,
    ACTION_TYPE_MANOR_DRAGON = ActionDetail.MANOR_DRAGON,
    ACTION_TYPE_SUPER_MANOR_REINFORCE = 53,
    ACTION_TYPE_SUPER_MANOR_DRAGON = ActionDetail.SUPER_MANOR_DRAGON,
    ACTION_TYPE_FORTRESS_REINFORCE = ActionDetail.ACTION_REINFORCE_FORTRESS,
    ACTION_TYPE_FORTRESS_DRAGON = ActionDetail.FORTRESS_DRAGON,
    ACTION_TYPE_IRON_THRONE_REINFORCE = ActionDetail.ACTION_IRON_THRONE_REINFORCE,
    ACTION_TYPE_IRON_THRONE_DRAGON = ActionDetail.IRON_THRONE_DRAGON,
    ACTION_TYPE_CAPITAL_DRAGON = ActionDetail.CAPITAL_DRAGON,
    ACTION_TYPE_IRONTHRONE_REINFORCE = ActionDetail.ACTION_REINFORCE_ALLIANCE_BUILDING,
    ACTION_TYPE_IRONTHRONE_DRAGON = ActionDetail.IRONTHRONE_DRAGON,
}
