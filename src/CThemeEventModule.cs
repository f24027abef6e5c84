/*
 * Plain data holders for theme events, filled and read elsewhere, with no logic beyond resetting
 * defaults. ThemeEventDetail is the full record: it owns a ThemeEventBrief as m_basic and adds
 * score rules, ranking lists of KindomResult and AvaAllianceResult, reward bands of
 * ThemeEventReward, and counters. ThemeBasicEventBrief, ThemeEventStatusDetail and
 * HistoryThemeEventPlayerDetail are lighter value-type summaries. The structs only get their
 * sentinel values when Init is called, while the classes set theirs in constructors.
 */
using UnityEngine;
using System.Collections.Generic;

public struct ThemeBasicEventBrief
{
    /// <summary>
    /// This is a static field, not a const, so it can be changed at runtime, and Init copies
    /// whatever it holds at that moment into m_id. It is a long here, while ThemeEventBrief uses an
    /// int.
    /// </summary>
    public static long INVALID_ID = -1;
    public long m_id;                                       // 活动id
    public string m_name;                                   // 活动名称
    public long m_icon_name;                                // 头像图标id
    public ThemeEventStatus m_status;                       // 活动状态
    public long m_begin_time;                               // 开始时间
    public long m_end_time;                                 // 结束时间
    public bool m_has_multi_kindom;                         // 多个王国参与
    public long m_button_end;                               // 活动入口开启时间
    public bool m_show_rank_score;                                   // 争霸赛显示积分奖励
    public List<KindomResult> m_sid_list;                   // 跨服玩家列表

    /// <summary>
    /// A default-constructed struct has m_id 0, not -1, until Init runs. Init resets only the id,
    /// name, icon, times, multi-kingdom flag and status. It leaves m_button_end, m_show_rank_score
    /// and m_sid_list with their old values. Because this is a struct, calling Init on a copy, such
    /// as one read from a list or returned by a property, does not reset the stored value.
    /// </summary>
    public void Init()
    {
        m_id            = INVALID_ID;
        m_name          = string.Empty;
        m_icon_name     = 0;
        m_begin_time    = 0;
        m_end_time      = 0;
        m_has_multi_kindom = false;
        m_status        = ThemeEventStatus.INVAILD;
    }
}

public struct ThemeEventStatusDetail
{
    public ThemeEventStatus m_status;       // 活动状态
    public long m_nearest_time;             // 距离状态时间
    public bool m_should_display;           // 是否要抛窗
    public long m_event_id;                 // 活动ID，多个活动时需要做区分

    /// <summary>
    /// Only the status is reset. m_nearest_time, m_should_display and m_event_id keep their
    /// previous values, which are zero or false on a fresh struct.
    /// </summary>
    public void Init()
    {
        m_status = ThemeEventStatus.INVAILD;
    }
}

public struct HistoryThemeEventPlayerDetail
{
    public long last_update_time;
    public long m_event_id;
    public List<HistoryThemeEventPlayerInfo> m_player_list;
    public List<ThemeEventReward> m_event_rewards_list;
    /// <summary>
    /// Init gives m_player_list a new empty list, so callers can add to it at once, and sets the
    /// event id to -1. m_event_rewards_list is not touched and stays null on a freshly created
    /// struct.
    /// </summary>
    public void Init()
    {
        last_update_time = 0;
        m_event_id = -1;
        m_player_list = new List<HistoryThemeEventPlayerInfo>();
    }
}

public class ThemeEventBrief
{
    /// <summary>
    /// This int sentinel is widened to long when the constructor assigns it to m_id, so the stored
    /// id is -1L.
    /// </summary>
    public static int INVALID_ID = -1;
    public long m_forecast_time;             // 预告开始时间
    public long m_begin_time;                // 活动开始时间
    public long m_end_time;                  // 活动结束时间
    public long m_main_button_end;           // 主界面按钮开启时间
    public long m_lable_end;                 // 活动标签开启时间
    /// <summary>
    /// Field initializers like this one run before the constructor body. Fields without one,
    /// including every string and m_sid_list, start as null.
    /// </summary>
    public int m_user_goal_get = 0;                 // 获取个人目标
    public int m_al_goal_get = 0;                   // 获取联盟目标
    public long m_id;                        // 活动id
    public long m_last_update_time;          // 最后更新时间
    public int m_is_kingdom;                 // 是否跨服
    public int m_ui_name;                    // UI名称
    public int m_theme_status;               // 活动状态
    public string m_title;                   // 活动名称
    public string m_content;                 // 活动描述
    public string m_theme_info;              // 活动详情
    public string m_victory_reward_title;    // 胜利奖励
    public string m_victory_reward_info;     // 胜利奖励信息
    public int m_auto_refresh_interval;      // 刷新间隔
    public int m_share_mode;                 // 分享模式
    public bool m_show_rank_score;                    // 争霸赛显示积分奖励
    public bool m_show_contribution_score;            // 争霸赛显示贡献奖励
    public List<KindomResult> m_sid_list;   // 跨服玩家列表
    public int m_alliance_event_level;       // 联盟战争赛季等级
    public bool m_is_reach_requirement;      // 阶段赛是否达到条件
    public string m_requirement_content;     // 阶段赛未达到条件需要提示的内容
    public long m_alliance_task_refresh_time;// 任务刷新时间
    public int m_event_type;                 // 活动类型
    public int m_event_sid;                  // 活动活动的服务器开服服

    /// <summary>
    /// The constructor sets only the id sentinel and the two score-display flags. The times,
    /// counters and lists keep their default zero or null values until the object is filled.
    /// </summary>
    public ThemeEventBrief()
    {
        m_id = INVALID_ID;
        m_show_rank_score = false;
        m_show_contribution_score = false;
    }
}

public class KindomResult
{
	public int m_sid;       // 王国ID
	public string m_name;   // 王国名称
	public int m_rank;      // 王国排名
	public long m_score;    // 王国积分
    public string m_icon_name;  // 王国图标名字
}

public class AvaAllianceResult
{
    public int m_sid;       // 王国ID
    public int m_aid;       // 联盟ID
    public string m_al_nick; // 联盟昵称
    public int m_rank;      // 王国排名
    public long m_score;    // 王国积分
    public long m_ancient_jewel_num;    // 持有宝石数
    public int m_occupant_aid;  // 要塞拥有者所属联盟ID
    public string m_occupant_uname; // 要塞拥有者名字
    public int m_pos;       // 要塞方位
    public string m_owner_al_icon_name; // 要塞拥有者联盟图标
}

public class AvaPaticipateAlliance
{
    public int m_sid;
    public int m_aid;
}

public class ThemeEventReward
{
	public long m_from;
	public long m_to;
    public List<Reward> m_reward_list;
    public bool m_has_get;
}

public class ThemeEventDetail
{
    public ThemeEventBrief m_basic;                                 // 基础信息
    public UserResult m_self_result;                                 // 玩家自身数据
    public AllianceResult m_alliance_result;                     // 联盟自身数据
    public List<ThemeEventScoreRule> m_score_rule;                   // 玩家积分规则
    public List<ThemeEventScoreRule> m_ava_personal_score_rule;      // 争霸赛玩家的规则
    public List<ThemeEventScoreRule> m_ava_alliance_score_rule;      // 争霸赛联盟的规则
    public List<AllianceThemeEventScoreRule> m_alliance_score_rule;  // 联盟积分规则
    public List<AllianceThemeEventScoreRule> m_ongoing_list;         // 联盟竞争活动进行中列表
    public List<AllianceThemeEventScoreRule> m_waiting_list;         // 联盟竞争活动等待开始列表
    public List<UserResult> m_rank_result;                           // 个人排行榜
    public List<AllianceResult> m_alliance_rank_result;              // 联盟排行榜
    public List<KindomResult> m_kindom_rank_result;                  // 王国排行榜
    public List<AvaAllianceResult> m_ava_alliance_rank_result;       // 争霸赛玩家可见的联盟排行榜
    public List<Reward> m_top_reward;                                // 头奖奖励
    public List<ThemeEventReward> m_user_goal_reward;                // 玩家目标奖励
    public List<ThemeEventReward> m_rank_reward;                     // 玩家排名奖励
    public List<ThemeEventReward> m_alliance_goal_reward;            // 联盟目标奖励
    public List<ThemeAlMember> m_alliance_contribution;              // 联盟贡献排名
    public List<UserResult> m_kindom_contribution;                   // 王国贡献排名
    public List<UserResult> m_ava_alliance_contribution;             // 争霸赛玩家可见的联盟贡献排名
    public KindomReward m_kindom_reward;                             // 王国结算奖励
    public List<ThemeEventReward> m_contribution_rank_reward;        // 贡献排名结算奖励
    /// <summary>
    /// The list is left null, not empty, until it is assigned. Code that reads it must handle null.
    /// </summary>
    public List<int> m_kindom_list = null;                           // 争霸赛，活动列表，用于阶段2报名
    public long m_ava_personal_score = 0;                            // 争霸赛个人总刷分分数
    public long m_ava_alliance_score = 0;                            // 争霸赛联盟总刷分分数
    public long m_ava_ancient_jewel_num = 0;                         // 争霸赛持有的宝石数
    public long m_ava_ancient_jewel_score = 0;                       // 争霸赛持有宝石获得的积分
    public long m_ava_jewel_score_refresh_time = 0;                 // 宝石积分刷新时间
    public int m_max_choose_num = 0;                                 // 争霸赛报名上限(次)
    public long m_kindom_refresh_time = 0;                           // 王国排行整一小时刷一次
    public float m_hunt_factor = 0;                                  // 持有宝石数乘数

    /// <summary>
    /// Creating m_basic here means every detail starts with m_basic.m_id at -1. All of the list
    /// fields and the result objects, such as m_self_result and m_kindom_reward, remain null until
    /// they are assigned.
    /// </summary>
    public ThemeEventDetail()
    {
        m_basic = new ThemeEventBrief();
    }
}
