/// <summary>
/// Requirement.m_type of the costs that are paid in gems or with items, numbered as the reward
/// types of the data (REWARD_TYPE).
/// </summary>
public enum REQUIRE_TYPE
{
    TYPE_ITEM = (int)REWARD_TYPE.ITEM,
    TYPE_GEM = (int)REWARD_TYPE.GEM,
}
