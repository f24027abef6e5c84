/*
 * Value types for the report cache. They are the list containers with their counters, plus the
 * param structs that report details carry for dispatch, scout, dragon fight and tribe battle
 * reports. Because these are structs, copies share their lists but not their counters. Lists stay
 * null until Init or a constructor allocates them.
 */
using System.Collections.Generic;

/// <summary>
/// Main report list, only include the report brief
/// </summary>
public struct MainReportList
{
	public List<ReportBrief>	m_report_brief_list;                      // 报告列表
	public int					m_sum;                                    // 全部报告总数	
	public int					m_unread_num;                             // 未读报告数量
	public int					m_cur_page;                               // 当前页码
	public long					m_update_time;                            // 最后更新时间

	/// <summary>
	/// Allocates a new list, so anything holding the old list no longer sees this container's
	/// entries.
	/// </summary>
	public void Init()
	{
		m_report_brief_list = new List<ReportBrief> ();
		m_sum = 0;
		m_unread_num = 0;
		m_cur_page = 0;
		m_update_time = 0;
	}

	/// <summary>
	/// Empties the existing list in place, so every copy sharing it is emptied too. Init must have
	/// run first.
	/// </summary>
	public void Clear()
	{
		m_report_brief_list.Clear();
		m_sum = 0;
		m_unread_num = 0;
		m_cur_page = 0;
		m_update_time = 0;
	}
}

/// <summary>
/// Detail report list.
/// </summary>
public struct DetailReportList
{
	public List<ReportDetail>	m_report_detail_list;                     // 报告列表
	public int 					m_sum;                                    // 分类报告总数
	public int					m_unread_num;                             // 未读报告数量
	public int					m_cur_page;                               // 当前页码
	public long					m_update_time;                            // 最后更新时间
	/// <summary>
	/// On a page-1 reload, this receives the previous m_update_time before the new time is stored.
	/// </summary>
	public long					m_last_updata_time;		   // 最近详细报告的时间

	public string title;

	
	public void Init()
	{
		m_report_detail_list = new List<ReportDetail> ();
		m_sum = 0;
		m_unread_num = 0;
		m_cur_page = 0;
		m_update_time = 0;
		m_update_time = 0;
	}

	public void Clear()
	{
		m_report_detail_list.Clear();
		m_sum = 0;
		m_unread_num = 0;
		m_cur_page = 0;
		m_update_time = 0;
	}
}

/// <summary>
/// used to quick access dispatch report data
/// </summary>
public struct ReportParamDispatch {
	//Main list
	public List<TroopSize> m_troop_list;
	public List<Resource> m_resource_list;
	public List<Reward> m_reward_list;
	public List<Reward> m_extra_reward_list;

	//Detail list
	public ReportKnight m_knight;
	public ReportDragon m_dragon;
	public int	m_gems_num;
	
	/// <summary>
	/// Allocates every list and default knight and dragon values, so readers can use Count even on
	/// reports whose content was not parsed.
	/// </summary>
	public ReportParamDispatch(bool init) {
		m_troop_list = new List<TroopSize>();
		m_resource_list = new List<Resource>();
		m_reward_list = new List<Reward>();
		m_extra_reward_list = new List<Reward>();
		m_knight = new ReportKnight ();
		m_dragon = new ReportDragon ();
		m_gems_num = 0;
	}
}

/// <summary>
/// The int show fields are 0 when hidden and 1 to 3 otherwise, rising with scout level. They are
/// set by ReportModel's scout-level rules.
/// </summary>
public struct ReportParamScout {
	//Main list
	public int	m_scout_level;
	public bool m_show_scout_desc;
	public bool m_show_resource;
	public bool m_show_building;
	public bool m_show_research;
	public int	m_show_troop_type;
	public int	m_show_citywall_type;
	public bool m_show_knight;
	public int	m_show_dragon_type;
	public bool m_show_dragon;
	public int	m_show_reinforce_troop;
	public int	m_icon_series;

	//Detail list
	public List<Resource>		m_resource_list;
	public List<BuildingBasic>	m_building_list;
	public List<ResearchBasic> 	m_research_list;
	public List<TroopSize>		m_target_troop_list;
	public List<TroopSize>		m_target_citywall_list;
	public List<ReportKnight>	m_knight;
	public ReportDragon 		m_dragon;
	public List<ReportBuff>		m_buff_list;
	public List<ReportWarHelper>			m_helper_list;
	public List<TroopSize>		m_reinforce_troop_list;

	/// <summary>
	/// Called before each scout-level rule, so flags from an earlier pass never carry over; the
	/// data lists are untouched.
	/// </summary>
	public void ResetFlag() {
		m_show_scout_desc = false;
		m_show_resource = false;
		m_show_building = false;
		m_show_research = false;
		m_show_dragon = false;
		m_show_troop_type = 0;
		m_show_citywall_type = 0;
		m_show_reinforce_troop = 0;
		m_show_knight = false;
		m_show_dragon_type = 0;
	}
}

/// <summary>
/// m_reward_list_dic groups rewards by drop rate. m_cur_bonus and m_next_bonus come from the
/// current and next combo levels.
/// </summary>
public struct ReportParamDragonAttack {
	//Main list
	public bool m_show_attack_reward;
	public bool m_show_extra_reward;
	public bool m_show_combo_effect;
	public bool m_show_dragon_maxlevel;
	public bool m_show_next_bonus;

	//Detail list
	public ReportDragon m_dragon;
	public DragonAttackInfo m_dragon_attack_info;
	public List<Reward> m_reward_list;
	public List<int> m_reward_rate_list;
	public Dictionary<int, List<DragonAttackRewardItem>> m_reward_list_dic;
	public List<bool> m_is_special_reward_list;
	public List<Reward> m_extra_list;
	public List<Reward> m_challenger_reward_list;
	public bool m_is_challenger_report;
	public float m_cur_bonus;
	public float m_next_bonus;

	public ReportMonster m_monster;

	/// <summary>
	/// Clears the five show flags only; the data fields keep their values.
	/// </summary>
	public void ResetFlag() {
		m_show_attack_reward = false;
		m_show_dragon_maxlevel = false;
		m_show_extra_reward = false;
		m_show_combo_effect = false;
		m_show_next_bonus = false;

	}
}

public struct ReportParamTribeBattle {
	//Main list
	public ReportWarTroopsResult m_source_troop_result;
	public ReportWarTroopsResult m_defender_troop_result;
	public List<Resource> m_resource_list;
	public List<Reward> m_reward_list;

	//Detail list
	public ReportKnight m_source_knight;

	public bool m_show_reward_item;
	
	public void ResetFlag() {
		m_show_reward_item = false;
	}
}
