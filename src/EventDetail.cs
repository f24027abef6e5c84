using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// 活动详细信息
/// </summary>
public struct EventDetail
{
	/// <summary>
	/// 基础细心信息
	/// </summary>
	public EventBrief m_basic;

	/// <summary>
	/// 自己的结果
	/// </summary>
	public SelfResult m_result;

	/// <summary>
	/// 积分规则
	/// </summary>
	public List<EventScoreRule> m_score_rule;

	/// <summary>
	/// 击杀奖励
	/// </summary>
	public List<EventReward> m_goal_reward;

	/// <summary>
	/// 排名奖励
	/// </summary>
	public List<EventReward> m_rank_reward;



	/// <summary>
	/// 联盟成员信息
	/// </summary>
	public List<AlMemberInfo> m_al_member;

	/// <summary>
	/// 最大目标分数
	/// </summary>
	public long m_max_goal_point;

	/// <summary>
	/// 当前得分
	/// </summary>
	public long m_cur_score;

	/// <summary>
	/// The m_cur_level.
	/// </summary>
	public int m_cur_level;
	/// <summary>
	/// The m_order.
	/// </summary>
	public int m_order;
}


/// <summary>
/// 活动积分规则
/// </summary>
public struct EventScoreRule
{
	/// <summary>
	/// 类型
	/// </summary>
	public int m_type;

	/// <summary>
	/// 简介
	/// </summary>
	public string m_desc;

	/// <summary>
	/// 积分
	/// </summary>
	public float m_score;
}
