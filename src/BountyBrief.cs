/*
 * Bounty progress: stars earned against the total needed, each stage's star threshold, the stage
 * last claimed, and the rewards. BountyReward pairs one reward with its claim status, which is 0,
 * 1 or 2.
 */
using System.Collections.Generic;
public struct BountyBrief 
{
    public long m_cur_star;                                 //当前获得的星星数量
    public long m_total_star;                               //总共需要星星数量
    public List<long> m_star_list;                          //阶段星星列表
    public int m_cur_stage;                                 //已领取阶段

    public List<Reward> m_reward_list;

}


public struct BountyReward
{
    public int m_status;    //0:未领取 1:可领取 2:已领取
    public Reward m_reward;
}
