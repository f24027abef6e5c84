/// <summary>
/// "reward_type" of an event reward notice (EventRewardTipDetail.m_reward_type): 0 a goal of
/// gathered points was reached ("num" is the goal), 1 the final ranking ("num" is the rank).
/// </summary>
public enum EVENT_REWARD_TYPE
{
    GATHER_POINT = 0,
    RANKING = 1,
}
