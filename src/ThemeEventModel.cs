/*
 * Turns the event data tables held by DataManager into model objects for six event kinds: theme,
 * alliance theme, KVK, SKVK, AVA and iron throne. Each Get method looks up a table by name, checks
 * it with JSONObject.IsValid, and hands its JSON to private Parse helpers that build briefs,
 * details, rankings, contributions and reward tiers. Several brief and member getters cache their
 * result in static fields keyed by the table's m_seq_num and re-parse only when that number
 * changes. Status setters (SetKvkStatus, SetAvaStatus and the others) store a snapshot of
 * GetEventStatusByTime in static ints that the Has/Is queries read, so a Set call must come before
 * the matching query. The Request methods only build MdNetParam objects for the server actions;
 * sending them happens elsewhere.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public static class ThemeEventModel
{
	/// <summary>
	/// Event ids, one per event kind; Init sets all six back to 0.
	/// </summary>
	public static long m_alliance_theme_event_id = 0L;
	public static long m_theme_event_id = 0L;
	public static long m_kvk_event_id = 0L;
	public static long m_skvk_event_id = 0L;
	public static long m_ava_event_id = 0L;
    public static long m_iron_throne_event_id = 0L;

    /// <summary>
    /// Starts at 0 from its initializer, but Init sets it to -1.
    /// </summary>
    public static long m_alliance_theme_event_last_goal_point = 0L;

	/// <summary> 初始化 </summary>
	public static void Init()
	{
        // Resets the six event ids, the cached KVK status and the alliance goal point. The SKVK,
        // AVA, iron throne and dark force status ints, the brief caches and their seq numbers are
        // left alone, so they keep their last values until their own Set or Get methods run.
        ThemeEventModel.m_alliance_theme_event_id = 0L;
        ThemeEventModel.m_theme_event_id = 0L;
        ThemeEventModel.m_kvk_event_id = 0L;
		ThemeEventModel.m_skvk_event_id = 0L;
		ThemeEventModel.m_ava_event_id = 0L;
        ThemeEventModel.m_iron_throne_event_id = 0L;
		// -1 is the same value SetKvkStatus writes before it reads the table.
		ThemeEventModel.m_has_kvk_status = -1;//kvk是否有活动 0，1
		ThemeEventModel.m_alliance_theme_event_last_goal_point = -1L;
	}

    /// <summary>
    /// Builds the super throne detail only when GetSKVKDataTable returns a table, which it does
    /// only when basic.event_type is absent or 0. Otherwise the caller gets a new ThemeEventDetail
    /// with none of the parsed parts filled.
    /// </summary>
    public static ThemeEventDetail GetSKvkEventDetail()
    {
        ThemeEventDetail detail = new ThemeEventDetail();
        DataTable evetList = new DataTable();
        evetList = GetSKVKDataTable();

        if (evetList != null && JSONObject.IsValid(evetList.m_data))
        {
            JSONObject eventData = evetList.m_data;
            if (JSONObject.IsValid(eventData))
            {
                detail.m_basic = ParseThemeEventBrief(eventData);
                // m_self_result is parsed before the reward lists below because its score decides
                // which user goal tiers count as reached.
                detail.m_self_result = ParseUserResult(eventData["result"]["user_result"]);
                detail.m_score_rule = ParseScoreRuleList(eventData["calc_score"]["score_type_list"]);
                detail.m_rank_result = ParseRankResult(eventData["result"]["rank_result"]);

                detail.m_top_reward = DataUtil.ParseRewardList(eventData["reward"]["top_reward"]);
                // Passing the parsed self score flags each tier whose "to" is at or below that
                // score. Rank rewards pass 0, so only tiers with "to" of 0 or less get flagged
                // there.
                detail.m_user_goal_reward = ParseGoalRewardList(eventData["reward"]["user_goal_reward"], detail.m_self_result.m_score);
                detail.m_rank_reward = ParseGoalRewardList(eventData["reward"]["user_rank_reward"], 0);
            }
        }
        return detail;
    }
    /// <summary>
    /// The KVK detail ranks kingdoms rather than players. It also reads the hunt kingdom list, the
    /// kingdom contribution list and the victory reward, all from svr_kvk_event_list.
    /// </summary>
    public static ThemeEventDetail GetKvkEventDetail()
    {
        ThemeEventDetail detail = new ThemeEventDetail();
        DataTable evetList = new DataTable();
        evetList = DataManager.GetTable("svr_kvk_event_list");

        if (evetList != null && JSONObject.IsValid(evetList.m_data))
        {
            JSONObject eventData = evetList.m_data;
            if (JSONObject.IsValid(eventData))
            {
                detail.m_basic = ParseThemeEventBrief(eventData);
                detail.m_self_result = ParseUserResult(eventData["result"]["user_result"]);
                detail.m_score_rule = ParseScoreRuleList(eventData["calc_score"]["score_type_list"]);
                // Entries parsed here carry only the name the rank_result JSON gives them; the
                // loop at the end of this block overwrites each name from the event's sid_list.
                detail.m_kindom_rank_result = ParseKindomResultList(eventData["result"]["rank_result"]);
                detail.m_kindom_list = ParseKindomList(eventData["calc_score"]["hunt"]);
                detail.m_kindom_contribution = ParseKindomContribution(eventData["result"]["kindom_contribution"]);
                detail.m_kindom_reward = ParseKindomReward(eventData["victory_reward"]);

                detail.m_contribution_rank_reward = ParseGoalRewardList(eventData["contribution_reward"], 0);
                // hunt_refresh and hunt_factor are optional. When either is missing or invalid,
                // the detail keeps whatever value ThemeEventDetail starts with.
                if (JSONObject.IsValid(eventData["calc_score"]["hunt_refresh"]))
                {
                    detail.m_kindom_refresh_time = eventData["calc_score"]["hunt_refresh"].l;
                }
                if (JSONObject.IsValid(eventData["calc_score"]["hunt_factor"]))
                {
                    detail.m_hunt_factor = eventData["calc_score"]["hunt_factor"].l;
                }
                // Names each ranked kingdom by matching its sid in m_basic.m_sid_list.
                // ParseThemeEventBrief fills that list only when basic has sid_list, and
                // GetSvrNameBySid returns string.Empty for a sid it cannot find, so unmatched
                // kingdoms end up with an empty name.
                for (int i = 0; i < detail.m_kindom_rank_result.Count; ++i)
                {
                    detail.m_kindom_rank_result[i].m_name =GetSvrNameBySid(detail.m_basic.m_sid_list,detail.m_kindom_rank_result[i].m_sid);
                }
            } 
        }
        return detail;
    }

    /// <summary> 获取主题活动信息 </summary>
    public static ThemeEventDetail GetEventDetail()
    {
        // Theme event detail combining the personal result with an alliance result.
        // ParseAllianceResult is called without isAllianceEvent here, so only the alliance score
        // is read, and that score is what the alliance goal tiers are measured against.
        ThemeEventDetail detail = new ThemeEventDetail();

        DataTable evetList = new DataTable();
        evetList = DataManager.GetTable("svr_theme_event_list");

        if (evetList != null
            && JSONObject.IsValid(evetList.m_data))
        {
            JSONObject eventData = evetList.m_data;
            detail.m_basic = ParseThemeEventBrief(eventData);
            detail.m_self_result = ParseUserResult(eventData["result"]["user_result"]);
            detail.m_alliance_result = ParseAllianceResult(eventData["result"]["alliance_result"]);
            detail.m_score_rule = ParseScoreRuleList(eventData["calc_score"]["score_type_list"]);
            detail.m_kindom_list = ParseKindomList(eventData["calc_score"]["hunt"]);
            detail.m_rank_result = ParseRankResult(eventData["result"]["rank_result"]);
            detail.m_top_reward = DataUtil.ParseRewardList(eventData["reward"]["top_reward"]);
            detail.m_user_goal_reward = ParseGoalRewardList(eventData["reward"]["user_goal_reward"], detail.m_self_result.m_score);
            detail.m_rank_reward = ParseGoalRewardList(eventData["reward"]["user_rank_reward"], 0);
            // Alliance goal tiers are flagged against the alliance score parsed above, while user
            // goal tiers use the personal score.
            detail.m_alliance_goal_reward = ParseGoalRewardList(eventData["reward"]["al_goal_reward"], detail.m_alliance_result.m_score);
            if (JSONObject.IsValid(eventData["calc_score"]["hunt_refresh"]))
            {
                detail.m_kindom_refresh_time = eventData["calc_score"]["hunt_refresh"].l;
            }
            if (JSONObject.IsValid(eventData["calc_score"]["hunt_factor"]))
            {
                detail.m_hunt_factor = eventData["calc_score"]["hunt_factor"].l;
            }
        }
        return detail;
    }

    /// <summary>
    /// Returns the full brief of the theme event. When the table is missing or its data invalid,
    /// the result is a newly constructed ThemeEventBrief, not one stamped with INVALID_ID by
    /// ParseThemeEventBrief.
    /// </summary>
    public static ThemeEventBrief GetThemeEventBrief()
    {
        ThemeEventBrief brief = new ThemeEventBrief();
        DataTable evetList = DataManager.GetTable("svr_theme_event_list");

        if (evetList != null && JSONObject.IsValid(evetList.m_data))
        {
            brief = ParseThemeEventBrief(evetList.m_data);
        }
        return brief;
    }

    /// <summary> 获取联盟主题活动信息 </summary>
    public static ThemeEventDetail GetAllianceEventDetail()
    {
        // The alliance theme detail parses the alliance result with isAllianceEvent true to get
        // name, rank, sid and accuracy. Its score rules go through ParseAllianceScoreRuleList,
        // which writes three lists straight onto detail through ref instead of returning a value.
        ThemeEventDetail detail = new ThemeEventDetail();
        DataTable evetList = new DataTable();
        evetList = DataManager.GetTable("svr_theme_al_event_list");

        if (evetList != null
            && JSONObject.IsValid(evetList.m_data))
        {
            JSONObject eventData = evetList.m_data;
            if (JSONObject.IsValid(eventData))
            {
                detail.m_basic = ParseThemeEventBrief(eventData);
                detail.m_alliance_result = ParseAllianceResult(eventData["result"]["alliance_result"], true);
                ParseAllianceScoreRuleList(eventData["calc_score"]["score_type_list"], ref detail);
                // max_choose is read without a HasField check, so calc_score is expected to carry
                // it.
                detail.m_max_choose_num = eventData["calc_score"]["max_choose"].n1;
                
                detail.m_alliance_rank_result = ParseAllianceRankResult(eventData["result"]["rank_result"]);
                detail.m_top_reward = DataUtil.ParseRewardList(eventData["reward"]["top_reward"]);

                detail.m_rank_reward = ParseGoalRewardList(eventData["reward"]["al_rank_reward"], 0);
                // Uses the alliance score parsed at the top of this block, so that line has to run
                // first.
                detail.m_alliance_goal_reward = ParseGoalRewardList(eventData["reward"]["al_goal_reward"], detail.m_alliance_result.m_score);
                detail.m_alliance_contribution = ParseAllianceContribution(eventData["result"]["alliance_contribution"]);
                detail.m_contribution_rank_reward = ParseGoalRewardList(eventData["reward"]["al_contribution_reward"], 0);
            }
        }
        return detail;
    }

    /// <summary> 解析活动基本信息 </summary>
    static private ThemeEventBrief ParseThemeEventBrief(JSONObject event_data)
    {
        // The brief is stamped INVALID_ID before any parsing, and the id is overwritten only when
        // event_data is valid. Callers can therefore spot a brief built from unusable data by its
        // id.
        ThemeEventBrief brief = new ThemeEventBrief();
        brief.m_id = ThemeEventBrief.INVALID_ID;
        if (JSONObject.IsValid(event_data))
        {
            // Fields read without HasField (the five time fields, id, last_update_time, event_ui,
            // auto_refresh_interval, title, content, info) are expected to be present. Fields
            // behind HasField keep their defaults when absent.
            JSONObject basicData = event_data["basic"];
            // ParseLocalization picks the block for the configured language and falls back to the
            // "1" block, so the title and content reads below always have a block to read from.
            JSONObject localizationData = ParseLocalization(event_data["localization"]);
            brief.m_forecast_time = basicData["forecast_time"].l;
            brief.m_begin_time = basicData["begin"].l;
            brief.m_end_time = basicData["end"].l;
            brief.m_main_button_end = basicData["main_button_end"].l;
            brief.m_lable_end = basicData["lable_end"].l;
            if (basicData.HasField("user_goal_get"))
            {
                brief.m_user_goal_get = basicData["user_goal_get"].n1;
            }
            if (basicData.HasField("al_goal_get"))
            {
                brief.m_al_goal_get = basicData["al_goal_get"].n1;
            }
            brief.m_id = basicData["id"].l;
            brief.m_last_update_time = basicData["last_update_time"].l;
            if (basicData.HasField("is_kingdom"))
            {
                brief.m_is_kingdom = basicData["is_kingdom"].n1;
            }
            brief.m_ui_name = basicData["event_ui"].n1;
            // The status is computed from game time once, at parse time. A brief that is kept
            // while time moves on still reports the old status.
            brief.m_theme_status = (int)GetEventStatusByTime(basicData);
            brief.m_auto_refresh_interval = basicData["auto_refresh_interval"].n1;
            brief.m_title = localizationData["title"].str;
            brief.m_content = localizationData["content"].str;
            brief.m_theme_info = localizationData["info"].str;
            if (localizationData.HasField("victory_reward_title"))
            {
                brief.m_victory_reward_title = localizationData["victory_reward_title"].str;
            }
            if (localizationData.HasField("victory_reward_info"))
            {
                brief.m_victory_reward_info = localizationData["victory_reward_info"].str;
            }
            if (basicData.HasField("share_mode"))
            {
                brief.m_share_mode = basicData["share_mode"].n1;
            }
            if (basicData.HasField("sid_list"))
            {
                // Reuses the kingdom result parser. Each sid_list entry becomes a KindomResult
                // with its sid, optional name, rank and score, and an icon name.
                brief.m_sid_list = ParseKindomResultList(basicData["sid_list"]);
            }
            if (basicData.HasField("show_rank_score"))
            {
                // These flags are true only when n1 equals 1; 0, 2 or any other value reads as
                // false.
                brief.m_show_rank_score = basicData["show_rank_score"].n1 == 1;
            }
            if (basicData.HasField("show_contribution_score"))
            {
                brief.m_show_contribution_score = basicData["show_contribution_score"].n1 == 1;
            }
            if (basicData.HasField("event_lv"))
            {
                brief.m_alliance_event_level = basicData["event_lv"].n1;
            }
            if (basicData.HasField("is_reach_requirement"))
            {
                brief.m_is_reach_requirement = basicData["is_reach_requirement"].n1 == 1;
            }
            if (basicData.HasField("request_content"))
            {
                brief.m_requirement_content = basicData["request_content"].str;
            }
            if (basicData.HasField("refresh_time"))
            {
                brief.m_alliance_task_refresh_time = basicData["refresh_time"].l;
            }
            // event_type must both exist and be valid before n1 is read.
            if (basicData.HasField("event_type") && JSONObject.IsValid(basicData["event_type"]))
            {
                brief.m_event_type = basicData["event_type"].n1;
            }
            if (basicData.HasField("event_sid"))
            {
                brief.m_event_sid = basicData["event_sid"].n1;
            }
        }
        return brief;
    }

    /// <summary>
    /// Builds, but does not send, the request for theme event history; key0 carries
    /// UserData.GetEventInfo(). The four history requests after this one differ only in their
    /// action name.
    /// </summary>
    static public MdNetParam RequestEventHistory()
    {
        string userId = UserData.GetEventInfo();
        MdNetParam param = new MdNetParam(Const.s_server_url, "theme_event_history_info_get",
            10, false, false, false, false, false);
		param.AddParam("key0", userId);
        return param;
    }

    /// <summary>
    /// Same request shape, for alliance theme event history.
    /// </summary>
    static public MdNetParam RequestAllianceThemeEventHistory()
    {
        string userId = UserData.GetEventInfo();
        MdNetParam param = new MdNetParam(Const.s_server_url, "al_theme_event_history_info_get",
            10, false, false, false, false, false);
        param.AddParam("key0", userId);
        return param;
    }

    /// <summary>
    /// Same request shape, for super throne event history.
    /// </summary>
    static public MdNetParam RequestSKVKEventHistory()
    {
        string userId = UserData.GetEventInfo();
        MdNetParam param = new MdNetParam(Const.s_server_url, "super_throne_event_history_info_get",
            10, false, false, false, false, false);
        param.AddParam("key0", userId);
        return param;
    }

	/// <summary>
	/// Same request shape, for AVA event history.
	/// </summary>
	static public MdNetParam RequestAVAEventHistory()
	{
		string userId = UserData.GetEventInfo();
		MdNetParam param = new MdNetParam(Const.s_server_url, "ava_event_history_info_get",
			10, false, false, false, false, false);
		param.AddParam("key0", userId);
		return param;
	}

	/// <summary>
	/// Same request shape, for KVK event history.
	/// </summary>
	public static MdNetParam RequestKVKEventHistory()
	{
		string userId = UserData.GetEventInfo();
		MdNetParam param = new MdNetParam(Const.s_server_url, "kvk_event_history_info_get",
			10, false, false, false, false, false);
		param.AddParam("key0", userId);
		return param;
	}


    /// <summary>
    /// Unlike the other history requests, this one sends the time range and kingdom id as key0,
    /// key1 and key2 and no user event info.
    /// </summary>
    public static MdNetParam RequestKVKEventHistoryContribution(long begin_time, long end_time, int kingdom_id)
    {
        MdNetParam param = new MdNetParam(Const.s_server_url, "kvk_event_history_contribution",
            10, false, false, false, false, false);
        param.AddParam("key0", begin_time);
        param.AddParam("key1", end_time);
        param.AddParam("key2", kingdom_id);
        return param;
    }
    
    /// <summary>
    /// Sends the chosen alliance task id as key0.
    /// </summary>
    static public MdNetParam RequestSelectAllianceTask(int task_id)
    {
        MdNetParam param = new MdNetParam(Const.s_server_url, "al_event_select_quest",
            10, false, false, false, false, false);
        param.AddParam("key0", task_id);
        return param;
    }

    /// <summary>
    /// Sends the alliance task id whose reward is being claimed as key0.
    /// </summary>
    static public MdNetParam RequestAllianceTaskRewardClaim(int task_id)
    {
        MdNetParam param = new MdNetParam(Const.s_server_url, "al_event_claim_quest",
            10, false, false, false, false, false);
        param.AddParam("key0", task_id);
        return param;
    }

    /// <summary>
    /// Re-parses the whole alliance event detail on every call, then scans its rules one by one and
    /// stops at the first m_id that matches. When nothing matches, the result is a new
    /// AllianceThemeEventScoreRule with default values.
    /// </summary>
    static public AllianceThemeEventScoreRule GetAllianceScoreRuleById(int task_id)
    {
        AllianceThemeEventScoreRule task = new AllianceThemeEventScoreRule();
        ThemeEventDetail detail = GetAllianceEventDetail();
        List<AllianceThemeEventScoreRule> task_list = detail.m_alliance_score_rule;
        for (int i = 0; i < task_list.Count; ++i)
        {
            if (task_list[i].m_id == task_id)
            {
                task = task_list[i];
                break;
            }
        }
        return task;
    }

    /// <summary>
    /// Picks one history table by the first true flag in the order alliance, SKVK, AVA; if none is
    /// true it uses the theme history. Passing several true flags picks the earliest one in that
    /// order.
    /// </summary>
    public static List<ThemeBasicEventBrief> GetHistoryEventBriefList(bool is_alliance_theme = false, bool is_skvk_theme = false, bool is_ava_theme = false)
    {
        DataTable dt = new DataTable();
        if (is_alliance_theme)
        {
            dt = DataManager.GetTable("svr_theme_al_event_history_list");
        }
        else if (is_skvk_theme)
        {
            dt = DataManager.GetTable("svr_super_throne_event_history_list");
        }
        else if (is_ava_theme)
        {
            dt = DataManager.GetTable("svr_ava_event_history_list");
        }
        else
        {
            dt = DataManager.GetTable("svr_theme_event_history_list");
        }

        if (dt == null)
        {
            return new List<ThemeBasicEventBrief>();
        }
        // On a seq match the cached list object itself is returned, so a caller that edits it also
        // edits the cache.
        if (dt.m_seq_num == m_history_event_brief_seq)
            return m_history_brief_list;

        m_history_event_brief_seq = dt.m_seq_num;
        // The cache is replaced before parsing. If the data is invalid, an empty list is stored
        // under the new seq and returned until the seq changes.
        m_history_brief_list = new List<ThemeBasicEventBrief>();

        if (JSONObject.IsValid(dt.m_data))
        {
            JSONObject jsonAllEvent = dt.m_data;
            for (int i = 0; i < jsonAllEvent.list_count; i++)
            {
                ThemeBasicEventBrief themeEventBrief = new ThemeBasicEventBrief();
                JSONObject eventData = jsonAllEvent[i];
                if (JSONObject.IsValid(eventData))
                {
                    themeEventBrief = ParseHistoryEventBrief(eventData);
                    m_history_brief_list.Add(themeEventBrief);
                }
                // The cutoff is checked after the add, so at most eleven entries are kept (indices
                // 0 to 10): at i = 10 the entry is added and then the loop breaks. An invalid
                // entry still uses up its index.
                if (i > 9)
                {
                    break;
                }
            }
        }
        return m_history_brief_list;
    }

    /// <summary>
    /// Starting at -1 means the first call parses the table unless its seq happens to be -1.
    /// </summary>
    static long m_event_brief_seq = -1;
    static ThemeBasicEventBrief m_brief = new ThemeBasicEventBrief();
    ////显示首页按钮的简要info
    public static ThemeBasicEventBrief GetEventBrief()
    {
        DataTable evetList = new DataTable();
        evetList = DataManager.GetTable("svr_theme_event_list");
        // A missing table gives back a fresh Init'd brief, and that brief also becomes the cached
        // one.
        if (evetList == null)
        {
            ThemeEventModel.m_brief = new ThemeBasicEventBrief();
            ThemeEventModel.m_brief.Init();
            return ThemeEventModel.m_brief;
        }

        // Same seq as last time: the stored brief is returned as the same object, with no
        // re-parse.
        if (evetList.m_seq_num == ThemeEventModel.m_event_brief_seq)
            return ThemeEventModel.m_brief;

        ThemeEventModel.m_event_brief_seq = evetList.m_seq_num;
        ThemeEventModel.m_brief = new ThemeBasicEventBrief();
        ThemeEventModel.m_brief.Init();

        if (JSONObject.IsValid(evetList.m_data))
        {
            JSONObject eventData = evetList.m_data;
            // ParseEventBrief creates its own Init'd brief, so the one built just above survives
            // only when m_data is invalid.
            ThemeEventModel.m_brief = ParseEventBrief(eventData);
        }
        
        return ThemeEventModel.m_brief;
    }

    /// <summary>
    /// Same caching scheme as GetEventBrief, with its own seq and brief. The table comes through
    /// GetSKVKDataTable, so a super throne table whose event_type is non-zero counts as missing and
    /// produces a blank brief.
    /// </summary>
    static long m_skvk_event_brief_seq = -1;
    static ThemeBasicEventBrief m_skvk_brief = new ThemeBasicEventBrief();
    ////显示首页按钮的简要info
    public static ThemeBasicEventBrief GetSKvkEventBrief()
    {
        DataTable evetList = new DataTable();
        evetList = GetSKVKDataTable();

        //如果当前是铁王座的活动，不需要显示
        
        if (evetList == null)
        {
            m_skvk_brief = new ThemeBasicEventBrief();
            m_skvk_brief.Init();
            return m_skvk_brief;
        }

        if (evetList.m_seq_num == m_skvk_event_brief_seq)
            return m_skvk_brief;

        m_skvk_event_brief_seq = evetList.m_seq_num;
        m_skvk_brief = new ThemeBasicEventBrief();
        m_skvk_brief.Init();

        if (JSONObject.IsValid(evetList.m_data))
        {
            JSONObject eventData = evetList.m_data;
            m_skvk_brief = ParseEventBrief(eventData);
        }

        return m_skvk_brief;
    }

    /// <summary>
    /// Same caching scheme, fed by GetIronThroneDataTable. That getter keeps the super throne table
    /// only when event_type is exactly 1, so the SKVK and iron throne briefs come from the same
    /// table under opposite conditions.
    /// </summary>
    static long m_iron_throne_event_brief_seq = -1;
    static ThemeBasicEventBrief m_iron_throne_brief = new ThemeBasicEventBrief();
    ////显示首页按钮的简要info
    public static ThemeBasicEventBrief GetIronThroneEventBrief()
    {
        DataTable evetList = new DataTable();
        evetList = GetIronThroneDataTable();

        if (evetList == null)
        {
            m_iron_throne_brief = new ThemeBasicEventBrief();
            m_iron_throne_brief.Init();
            return m_iron_throne_brief;
        }

        if (evetList.m_seq_num == m_iron_throne_event_brief_seq)
            return m_iron_throne_brief;

        m_iron_throne_event_brief_seq = evetList.m_seq_num;
        m_iron_throne_brief = new ThemeBasicEventBrief();
        m_iron_throne_brief.Init();

        if (JSONObject.IsValid(evetList.m_data))
        {
            JSONObject eventData = evetList.m_data;
            m_iron_throne_brief = ParseEventBrief(eventData);
        }

        return m_iron_throne_brief;
    }


    /// <summary>
    /// Same caching scheme over svr_theme_al_event_list, with its own seq and brief.
    /// </summary>
    static long m_alliance_event_brief_seq = -1;
    static ThemeBasicEventBrief m_alliance_brief = new ThemeBasicEventBrief();
    ////显示首页按钮的简要info
    public static ThemeBasicEventBrief GetAllianceEventBrief()
    {
        DataTable evetList = new DataTable();
        evetList = DataManager.GetTable("svr_theme_al_event_list");
        if (evetList == null)
        {
            m_alliance_brief = new ThemeBasicEventBrief();
            m_alliance_brief.Init();
            return m_alliance_brief;
        }

        if (evetList.m_seq_num == m_alliance_event_brief_seq)
            return m_alliance_brief;

        m_alliance_event_brief_seq =evetList.m_seq_num;
        m_alliance_brief = new ThemeBasicEventBrief();
        m_alliance_brief.Init();

        if (JSONObject.IsValid(evetList.m_data))
        {
            JSONObject eventData = evetList.m_data;
            m_alliance_brief = ParseEventBrief(eventData);
        }

        return m_alliance_brief;
    }


    /// <summary>
    /// Same caching scheme over svr_kvk_event_list, with its own seq and brief.
    /// </summary>
    static long m_kvk_event_brief_seq = -1;
    static ThemeBasicEventBrief m_kvk_brief = new ThemeBasicEventBrief();
    ////显示首页按钮的简要info
    public static ThemeBasicEventBrief GetKvkEventBrief()
    {
        DataTable evetList = new DataTable();
        evetList = DataManager.GetTable("svr_kvk_event_list");
        if (evetList == null)
        {
            m_kvk_brief = new ThemeBasicEventBrief();
            m_kvk_brief.Init();
            return m_kvk_brief;
        }

        if (evetList.m_seq_num == m_kvk_event_brief_seq)
            return m_kvk_brief;

        m_kvk_event_brief_seq = evetList.m_seq_num;
        m_kvk_brief = new ThemeBasicEventBrief();
        m_kvk_brief.Init();

        if (JSONObject.IsValid(evetList.m_data))
        {
            JSONObject eventData = evetList.m_data;
            m_kvk_brief = ParseEventBrief(eventData);
        }

        return m_kvk_brief;
    }


    /// <summary>
    /// Sends each known type to its cached brief getter. THEME_COMA and any unknown type fall to
    /// the default branch and get the theme event brief.
    /// </summary>
    public static ThemeBasicEventBrief GetBriefByEventType(int event_type)
    {
        ThemeBasicEventBrief brief;
        switch(event_type)
        {
            case ThemeEventConst.ALLIANCE_THEME_EVENT_TYPE:
                {
                    brief = GetAllianceEventBrief();
                }
                break;
            case ThemeEventConst.KINGDOM_EVENT_TYPE:
                {
                    brief = GetKvkEventBrief();
                }
                break;
            case ThemeEventConst.SKVK_EVENT_TYPE:
                {
                    brief = GetSKvkEventBrief();
                }
                break;
	        case ThemeEventConst.AVA_EVENT_TYPE:
		    	{
			    	brief = GetAvaEventBrief();
		    	}
		    break;
            case ThemeEventConst.IRON_THRONE_EVETN_TYPE:
                {
                    brief = GetIronThroneEventBrief();
                }
            break;
	        default:
                {
                    brief = GetEventBrief();
                }
                break;
        }
        return brief;
    }

    /// <summary>
    /// Shared by the three history list getters. Each call that finds its table assigns a new
    /// object here, so a detail returned earlier is not changed by later calls; this field only
    /// holds the most recent one.
    /// </summary>
    static HistoryThemeEventPlayerDetail m_rank_detail = new HistoryThemeEventPlayerDetail();
    static long m_event_player_seq = -1L;
    /// <summary> 查看历史信息 </summary>
    public static HistoryThemeEventPlayerDetail GetHistoryEventPlayerList(long id, bool is_skvk_history = false)
    {
        // Rebuilds the detail on every call, with no seq check. It finds the history event whose
        // basic.id equals id and builds a list whose index 0 is the caller's own entry, or a
        // rank-0 placeholder when user_result is missing, followed by the ranking in table order.
        // If no event matches, the Init'd empty detail is returned.
        DataTable dt = new DataTable();
        if (is_skvk_history)
        {
            dt = DataManager.GetTable("svr_super_throne_event_history_list");
        }
        else
        {
            dt = DataManager.GetTable("svr_theme_event_history_list");
        }
        
        if (dt == null)
            return new HistoryThemeEventPlayerDetail();

        m_event_player_seq = dt.m_seq_num;
        m_rank_detail = new HistoryThemeEventPlayerDetail();

        m_rank_detail.Init();

        if (JSONObject.IsValid(dt.m_data))
        {
            JSONObject jsonAllEvent = dt.m_data;

            // Entries whose basic block is invalid are skipped without reading their id.
            for (int i = 0; i < jsonAllEvent.list_count; ++i)
            {
                if (JSONObject.IsValid(jsonAllEvent[i]["basic"]))
                {
                    if (jsonAllEvent[i]["basic"]["id"].l == id)
                    {
                        JSONObject eventData = jsonAllEvent[i];  //对应该事件中的数据
                        m_rank_detail.m_event_id = id;
                        // last_update_time is filled from the event's end time, not from
                        // basic.last_update_time.
                        m_rank_detail.last_update_time = eventData["basic"]["end"].l;
                        List<HistoryThemeEventPlayerInfo> playrInfoList = new List<HistoryThemeEventPlayerInfo>();

                        if (JSONObject.IsValid(eventData) && JSONObject.IsValid(eventData["result"]["user_result"]))
                        {
                            JSONObject userJson = eventData["result"]["user_result"];
                            HistoryThemeEventPlayerInfo selfInfo = ParseThemeEventPlayerInfo(userJson);
                            // Convert.ToBoolean on the number makes any non-zero is_accurate true
                            // and 0 false.
                            selfInfo.m_is_accurate = System.Convert.ToBoolean(userJson["is_accurate"].n1);
                            playrInfoList.Add(selfInfo);
                        }
                        else
                        {
                            HistoryThemeEventPlayerInfo playerInfo = new HistoryThemeEventPlayerInfo();
                            playerInfo.rank = 0;
                            playrInfoList.Add(playerInfo);
                        }

                        if (JSONObject.IsValid(eventData["result"]["rank_result"]))
                        {
                            JSONObject rankJson = eventData["result"]["rank_result"];
                            for (int j = 0; j < rankJson.list_count; ++j)
                            {
                                JSONObject playerInfoJson = rankJson[j];
                                HistoryThemeEventPlayerInfo playerInfo = ParseThemeEventPlayerInfo(playerInfoJson);
                                playrInfoList.Add(playerInfo);
                            }
                        }
                        m_rank_detail.m_player_list = playrInfoList;
                        // ParseRewardDetail copies the from/to ranges and rewards but, unlike
                        // ParseGoalRewardList, never sets m_has_get.
                        JSONObject rewardsjson = eventData["reward"]["rank_reward"];
                        m_rank_detail.m_event_rewards_list = ParseRewardDetail(rewardsjson);
                        // Stops at the first event with a matching id, so later entries with the
                        // same id are ignored.
                        break;
                    }
                }
            }
        }
        return m_rank_detail;
    }

    //联盟主题活动，联盟列表
    public static HistoryThemeEventPlayerDetail GetAllianceHistoryEventAllianceList(long id)
    {
        // Same shape as the player history, including the self or placeholder entry at index 0.
        // Entries come from alliance_result and rank_result through ParseThemeEventAllianceInfo,
        // which stores the alliance id in m_uid and the alliance name in both m_name and
        // m_al_name.
        DataTable dt = new DataTable();
        dt = DataManager.GetTable("svr_theme_al_event_history_list");
    
        if (dt == null)
            return new HistoryThemeEventPlayerDetail();

        m_event_player_seq = dt.m_seq_num;
        m_rank_detail = new HistoryThemeEventPlayerDetail();
        m_rank_detail.Init();

        if (JSONObject.IsValid(dt.m_data))
        {
            JSONObject jsonAllEvent = dt.m_data;

            for (int i = 0; i < jsonAllEvent.list_count; ++i)
            {
                if (JSONObject.IsValid(jsonAllEvent[i]["basic"]))
                {
                    if (jsonAllEvent[i]["basic"]["id"].l == id)
                    {
                        JSONObject eventData = jsonAllEvent[i];  //对应该事件中的数据
                        m_rank_detail.m_event_id = id;
                        m_rank_detail.last_update_time = eventData["basic"]["end"].l;
                        List<HistoryThemeEventPlayerInfo> playrInfoList = new List<HistoryThemeEventPlayerInfo>();
                        if (JSONObject.IsValid(eventData) && JSONObject.IsValid(eventData["result"]["alliance_result"]))
                        {
                            JSONObject allianceJson = eventData["result"]["alliance_result"];
                            HistoryThemeEventPlayerInfo selfInfo = ParseThemeEventAllianceInfo(allianceJson);
                            selfInfo.m_is_accurate = System.Convert.ToBoolean(allianceJson["is_accurate"].n1);
                            playrInfoList.Add(selfInfo);
                        }
                        else
                        {
                            HistoryThemeEventPlayerInfo playerInfo = new HistoryThemeEventPlayerInfo();
                            playerInfo.rank = 0;
                            playrInfoList.Add(playerInfo);
                        }

                        if (JSONObject.IsValid(eventData["result"]["rank_result"]))
                        {
                            JSONObject rankJson = eventData["result"]["rank_result"];
                            for (int j = 0; j < rankJson.list_count; ++j)
                            {
                                JSONObject playerInfoJson = rankJson[j];
                                HistoryThemeEventPlayerInfo playerInfo = ParseThemeEventAllianceInfo(playerInfoJson);
                                playrInfoList.Add(playerInfo);
                            }
                        }
                        m_rank_detail.m_player_list = playrInfoList;
                        JSONObject rewardsjson = eventData["reward"]["rank_reward"];
                        m_rank_detail.m_event_rewards_list = ParseRewardDetail(rewardsjson);
                        break;
                    }
                }
            }
        }
        return m_rank_detail;
    }

	//AVA活动，联盟列表
	public static HistoryThemeEventPlayerDetail GetAVAHistoryEventAllianceList(long id)
	{
		// Unlike the other two history getters, no self entry is put first: the list holds only
		// the ranking, and rewards come from al_rank_reward instead of rank_reward.
		DataTable dt = new DataTable();
		dt = DataManager.GetTable("svr_ava_event_history_list");

		if (dt == null)
			return new HistoryThemeEventPlayerDetail();

		m_event_player_seq = dt.m_seq_num;
		m_rank_detail = new HistoryThemeEventPlayerDetail();
		m_rank_detail.Init();

		if (JSONObject.IsValid(dt.m_data))
		{
			JSONObject jsonAllEvent = dt.m_data;

			for (int i = 0; i < jsonAllEvent.list_count; ++i)
			{
                if (JSONObject.IsValid(jsonAllEvent[i]["basic"]))
				{
                    if (jsonAllEvent[i]["basic"]["id"].l == id)
					{
						JSONObject eventData = jsonAllEvent[i];  //对应该事件中的数据
						m_rank_detail.m_event_id = id;
						m_rank_detail.last_update_time = eventData["basic"]["end"].l;
						List<HistoryThemeEventPlayerInfo> playrInfoList = new List<HistoryThemeEventPlayerInfo>();
						if (JSONObject.IsValid(eventData["result"]["rank_result"]))
						{
							JSONObject rankJson = eventData["result"]["rank_result"];
							for (int j = 0; j < rankJson.list_count; ++j)
							{
								JSONObject playerInfoJson = rankJson[j];
								HistoryThemeEventPlayerInfo playerInfo = ParseAVAThemeEventAllianceInfo(playerInfoJson);
								playrInfoList.Add(playerInfo);
							}
						}
						m_rank_detail.m_player_list = playrInfoList;
						JSONObject rewardsjson = eventData["reward"]["al_rank_reward"];
						m_rank_detail.m_event_rewards_list = ParseRewardDetail(rewardsjson);
						break;
					}
				}
			}
		}
		return m_rank_detail;
	}

	public static long m_event_member_seq = -1L;
	static List<ThemeAlMember> m_member_list = new List<ThemeAlMember>();
	//贡献蛋列表
	public static List<ThemeAlMember> GetThemeEventAlMember()
	{
		// Reads svr_theme_event_list and returns the cached member list while the table's seq is
		// unchanged. A missing table returns a new empty list and leaves the cache as it was.
		DataTable kvk_kindom_alliance_mem = new DataTable();
		kvk_kindom_alliance_mem = DataManager.GetTable("svr_theme_event_list");

		if (kvk_kindom_alliance_mem == null)
			return new List<ThemeAlMember>();

		if (kvk_kindom_alliance_mem.m_seq_num == m_event_member_seq)
			return m_member_list;

		m_event_member_seq = kvk_kindom_alliance_mem.m_seq_num;
		// The cache is reset first, so invalid data or a missing alliance_contribution array
		// stores an empty list under the new seq.
		m_member_list = new List<ThemeAlMember>();

		if (JSONObject.IsValid(kvk_kindom_alliance_mem.m_data))
		{
			JSONObject jsonContribution = kvk_kindom_alliance_mem.m_data;

			if (JSONObject.IsValid(jsonContribution["result"]["alliance_contribution"]))
			{
				m_member_list = ParseAllianceContribution(jsonContribution["result"]["alliance_contribution"]);
			}
		}

		return m_member_list;
	}

	public static long m_select_event_member_seq = -1L;
	static List<UserResult> m_select_member_list = new List<UserResult>();
	//kvk 贡献蛋
	public static List<UserResult> GetSelectThemeEventAlMember()
	{
        // Reads the KVK kingdom contribution table. A missing table returns a new empty list
        // without touching the cache; otherwise the parsed list is stored under the table's seq,
        // and the returned list is the same object as the cache.
        List<UserResult> kingdom_member = new List<UserResult>();
		DataTable kvk_kindom_alliance_mem = new DataTable();
		kvk_kindom_alliance_mem = DataManager.GetTable("svr_kvk_kindom_contribution");
		if (kvk_kindom_alliance_mem == null)
            return kingdom_member;

        if (kvk_kindom_alliance_mem.m_seq_num == m_select_event_member_seq)
            return m_select_member_list;
		
        m_select_event_member_seq = kvk_kindom_alliance_mem.m_seq_num;

        if (JSONObject.IsValid(kvk_kindom_alliance_mem.m_data))
		{
			JSONObject jsonContribution = kvk_kindom_alliance_mem.m_data;
            // For this table, m_data itself is the contribution array, not an object with a result
            // block.
            kingdom_member = ParseKindomContribution(jsonContribution);
		}
        // When m_data is invalid, the empty list from the top is what gets cached for this seq.
        m_select_member_list = kingdom_member;
        return kingdom_member;
	}

	//解析联盟贡献蛋
	public static List<ThemeAlMember> ParseAllianceContribution(JSONObject contributionList)
	{
        // Keeps only entries with a positive score, in their original order. For example, scores
        // [120, 0, 45] give two members, 120 then 45. contributionList is not checked with IsValid
        // first, so callers pass a usable array.
        List<ThemeAlMember> member_list = new List<ThemeAlMember>();
		for (int i = 0; i < contributionList.list_count; ++i)
		{
			JSONObject contributionData = contributionList[i];
			if (contributionData["score"].l > 0L)
            {
                ThemeAlMember member = new ThemeAlMember();
				member.m_id = contributionData["uid"].l;
				member.m_name = contributionData["uname"].str;
				member.m_score = contributionData["score"].l;
				member_list.Add(member);
			}
		}
        return member_list;
	}

	//kvk 贡献蛋
    public static List<UserResult> ParseKindomContribution(JSONObject contributionList)
    {
        // Keeps every entry, zero scores included, and adds each contributor's alliance id and
        // short name, which the alliance version leaves out.
        List<UserResult> contribution_list = new List<UserResult>();
        for (int i = 0; i < contributionList.list_count; ++i)
        {
            JSONObject contributionData = contributionList[i];

            UserResult user = new UserResult();
            user.m_uid = contributionData["uid"].n1;
            user.m_uname = contributionData["uname"].str;
            user.m_aid = contributionData["alid"].n1;
            user.m_al_short_name = contributionData["alnick"].str;
            user.m_score = contributionData["score"].l;
            contribution_list.Add(user);
        }
        return contribution_list;
    }
    //ava 贡献蛋
    public static List<UserResult> ParseAVAAllianceContribution(JSONObject contributionList)
    {
        // Returns the contribution list with a header slot at index 0 that holds either the
        // current user's entry or an empty UserResult. The ranked entries follow in input order.
        List<UserResult> contribution_list = new List<UserResult>();
        int selfUid = UserData.GetUserId();
        for (int i = 0; i < contributionList.list_count; ++i)
        {
            JSONObject contributionData = contributionList[i];

            UserResult user = new UserResult();
            user.m_uid = contributionData["uid"].n1;
            user.m_uname = contributionData["uname"].str;
            user.m_score = contributionData["score"].l;
            // Rank is just the position plus one, so the input has to arrive already sorted.
            user.m_rank = i + 1;
            contribution_list.Add(user);

            if (user.m_uid == selfUid)
            {
                // The current user is inserted at the front as well as kept at their ranked
                // position, so they appear twice. For input A (uid 5) and B (the user), the result
                // is [B, A, B].
                contribution_list.Insert(0, user); 
            }
        }

        // Guarantees the header slot. Empty input gives one blank entry. If the user was not
        // found, a blank is put first: input [A] gives [blank, A].
        if (contribution_list.Count <= 0)
        {
            contribution_list.Add(new UserResult());
        }
        else if (contribution_list[0].m_uid != selfUid)
        {
            contribution_list.Insert(0, new UserResult());
        }
        return contribution_list;
    }

    /// <summary>
    /// Maps the type to its table, using the filtered getters for SKVK and iron throne. It then
    /// decides whether the event should show: hidden while INVAILD, or once END and past
    /// main_button_end. m_nearest_time is begin during PREVIEW and end otherwise, so after the end
    /// it keeps reporting the end time.
    /// </summary>
    public static ThemeEventStatusDetail GetThemeEventStatus(int event_type)
    {
        DataTable evetList = new DataTable();
        switch (event_type)
        {
            case ThemeEventConst.THEME_COMA_EVENT_TYPE:
                evetList = DataManager.GetTable("svr_theme_event_list");
                break;
            case ThemeEventConst.ALLIANCE_THEME_EVENT_TYPE:
                evetList = DataManager.GetTable("svr_theme_al_event_list");
                break;
            case ThemeEventConst.KINGDOM_EVENT_TYPE:
                evetList = DataManager.GetTable("svr_kvk_event_list");
                break;
            case ThemeEventConst.SKVK_EVENT_TYPE:
                evetList = GetSKVKDataTable();
                break;
			case ThemeEventConst.AVA_EVENT_TYPE:
				evetList = DataManager.GetTable("svr_ava_event_list");
				break;
            case ThemeEventConst.IRON_THRONE_EVETN_TYPE:
				evetList = GetIronThroneDataTable();
				break;
        }
        // Init sets the defaults, and a missing table returns them unchanged.
        ThemeEventStatusDetail status = new ThemeEventStatusDetail();
        status.Init();
        if (evetList == null)
            return status;

        if (JSONObject.IsValid(evetList.m_data))
        {
            // basic is read without HasField, so a table with valid data is expected to have it.
            JSONObject eventData = evetList.m_data["basic"];
            status.m_should_display = false;

            status.m_event_id = eventData["id"].l;
            status.m_status = GetEventStatusByTime(eventData);
            // Example with end 1000 and main_button_end 1500: at game time 1200 the status is END
            // but still displayed, with nearest time 1000. At 1600 it is hidden. At exactly 1500
            // it still shows, because the check is strictly greater.
            if (status.m_status == ThemeEventStatus.INVAILD
                || (status.m_status == ThemeEventStatus.END && TimerManager.GameTime() > eventData["main_button_end"].l))
            {
                return status;
            }

            status.m_should_display = true;
            if (status.m_status == ThemeEventStatus.PREVIEW)
            {
                status.m_nearest_time = eventData["begin"].l;
            }
            else
            {
                //正在进行中与结束后状态合并
                status.m_nearest_time = eventData["end"].l;
            }
        }
        return status;
    }

    /// <summary>
    /// Returns the super throne table only when it exists, has valid data with a basic block, and
    /// has basic.event_type absent or 0. A non-zero event_type gives null. Together with
    /// GetIronThroneDataTable, which needs event_type exactly 1, at most one of the two returns the
    /// table; a value such as 2 makes both return null.
    /// </summary>
    static DataTable GetSKVKDataTable()
    {
        DataTable evetList = DataManager.GetTable("svr_super_throne_event_list");
        if (evetList == null) return null;
        if (!JSONObject.IsValid(evetList.m_data)) return null;
        if (!evetList.m_data.HasField("basic")) return null;

        JSONObject eventData = evetList.m_data["basic"];
        if (eventData.HasField("event_type"))
        {
            if (eventData["event_type"].n1 != 0)
            {
                evetList = null;    //铁王座活动事件
            }
        }

        return evetList;
    }

    /// <summary>
    /// Checks forecast_time, then begin, then end against TimerManager.GameTime(), and the first
    /// bound still in the future decides. With forecast 100, begin 200 and end 300: time 50 gives
    /// INVAILD, 150 gives PREVIEW, 200 gives GOING (begin is no longer greater), and 300 gives END.
    /// Out-of-order times simply land in the first branch that matches.
    /// </summary>
    static ThemeEventStatus GetEventStatusByTime(JSONObject basic)
    {
        ThemeEventStatus themeStatus = ThemeEventStatus.INVAILD;
        if (basic["forecast_time"].l > TimerManager.GameTime())
        {
            themeStatus = ThemeEventStatus.INVAILD;
        }
        else if (basic["begin"].l > TimerManager.GameTime())
        {
            themeStatus = ThemeEventStatus.PREVIEW;
        }
        else if (basic["end"].l > TimerManager.GameTime())
        {
            themeStatus = ThemeEventStatus.GOING;
        }
        else
        {
            themeStatus = ThemeEventStatus.END;
        }
        return themeStatus;
    }

    /// <summary>
    /// Same visibility rule as GetThemeEventStatus, but it only covers the theme, alliance, KVK and
    /// AVA tables. In the END phase the nearest time becomes main_button_end, so a countdown can
    /// run to when the button disappears.
    /// </summary>
    public static ThemeEventStatusDetail GetThemeEventDataFreshStatus(int event_type)
    {
        DataTable evetList = new DataTable();

        switch (event_type)
        {
            case ThemeEventConst.THEME_COMA_EVENT_TYPE:
                evetList = DataManager.GetTable("svr_theme_event_list");
                break;
            case ThemeEventConst.ALLIANCE_THEME_EVENT_TYPE:
                evetList = DataManager.GetTable("svr_theme_al_event_list");
                break;
            case ThemeEventConst.KINGDOM_EVENT_TYPE:
                evetList = DataManager.GetTable("svr_kvk_event_list");
                break;
            case ThemeEventConst.AVA_EVENT_TYPE:
                evetList = DataManager.GetTable("svr_ava_event_list");
                break;
        }

        ThemeEventStatusDetail status = new ThemeEventStatusDetail();
        status.Init();
        if (evetList == null)
            return status;

        if (JSONObject.IsValid(evetList.m_data))
        {
            JSONObject eventData = evetList.m_data["basic"];
            status.m_status = GetEventStatusByTime(eventData);

            status.m_should_display = false;
            status.m_event_id = eventData["id"].l;
            if (status.m_status == ThemeEventStatus.INVAILD
                || (status.m_status == ThemeEventStatus.END && TimerManager.GameTime() > eventData["main_button_end"].l))
            {
                return status;
            }

            status.m_should_display = true;
            if (status.m_status == ThemeEventStatus.PREVIEW)
            {
                status.m_nearest_time = eventData["begin"].l;
            }
            else if (status.m_status == ThemeEventStatus.GOING)
            {

                status.m_nearest_time = eventData["end"].l;
            }
            else if (status.m_status == ThemeEventStatus.END)
            {
                // Reached only while game time is at or before main_button_end, because the
                // earlier return handles later times.
                status.m_nearest_time = eventData["main_button_end"].l;
            }
        }
        return status;
    }

    /// <summary>
    /// True only when the current table for the type has basic.id equal to id. Time is not checked,
    /// so an ended event whose data is still loaded counts as active. The default branch covers
    /// THEME_COMA and unknown types.
    /// </summary>
    static public bool IsThemeEventActive(long id, int event_type)
    {
        DataTable evetList = new DataTable();
        switch (event_type)
        {
            case ThemeEventConst.ALLIANCE_THEME_EVENT_TYPE:
                evetList = DataManager.GetTable("svr_theme_al_event_list");
                break;
            case ThemeEventConst.KINGDOM_EVENT_TYPE:
                evetList = DataManager.GetTable("svr_kvk_event_list");
                break;
            case ThemeEventConst.SKVK_EVENT_TYPE:
                evetList = GetSKVKDataTable();
                break;
		    case ThemeEventConst.AVA_EVENT_TYPE:
				evetList = DataManager.GetTable("svr_ava_event_list");
				break;
            case ThemeEventConst.IRON_THRONE_EVETN_TYPE:
				evetList = GetIronThroneDataTable();
				break;
	        default:
                evetList = DataManager.GetTable("svr_theme_event_list");
                break;
        }
        if (evetList == null)
            return false;
        bool has_theme_event = false;
        if (JSONObject.IsValid(evetList.m_data))
        {
            JSONObject eventData = evetList.m_data["basic"];
            if (eventData["id"].l == id)
            {
                return true;
            }
        }
        return has_theme_event;
    }

    /// <summary>
    /// rank is read as a long and cast to int, which truncates values outside the int range.
    /// </summary>
    private static HistoryThemeEventPlayerInfo ParseThemeEventPlayerInfo(JSONObject event_data)
    {
        HistoryThemeEventPlayerInfo info = new HistoryThemeEventPlayerInfo()
        {
            m_al_short_name = event_data["al_short_name"].str,
            m_name = event_data["uname"].str,
            m_uid = event_data["uid"].l,
            m_sid = event_data["sid"].l,
            rank = (int)event_data["rank"].l
        };
        return info;
    }

    /// <summary>
    /// Puts the alliance id in m_uid and the alliance name in both name fields, so alliance rows
    /// can use the same display code as player rows.
    /// </summary>
    private static HistoryThemeEventPlayerInfo ParseThemeEventAllianceInfo(JSONObject event_data)
    {
        HistoryThemeEventPlayerInfo info = new HistoryThemeEventPlayerInfo()
        {
            m_al_short_name = event_data["al_short_name"].str,
            m_al_name = event_data["alname"].str,
            m_name = event_data["alname"].str,
            m_uid = event_data["aid"].l,
            m_sid = event_data["sid"].l,
            rank = (int)event_data["rank"].l
        };
        return info;
    }

	/// <summary>
	/// Like the alliance version but without al_short_name.
	/// </summary>
	private static HistoryThemeEventPlayerInfo ParseAVAThemeEventAllianceInfo(JSONObject event_data)
	{
		HistoryThemeEventPlayerInfo info = new HistoryThemeEventPlayerInfo()
		{
			m_al_name = event_data["alname"].str,
			m_name = event_data["alname"].str,
			m_uid = event_data["aid"].l,
			m_sid = event_data["sid"].l,
			rank = (int)event_data["rank"].l
		};
		return info;
	}

	/// <summary>
	/// Cache for GetHistoryEventBriefList: the list is rebuilt only when the chosen table's seq
	/// differs from this value.
	/// </summary>
	static long m_history_event_brief_seq = -1L;
	static List<ThemeBasicEventBrief> m_history_brief_list = new List<ThemeBasicEventBrief>();
	/// <summary>
	/// Builds a compact brief for a history entry. The name is taken only from the configured
	/// language key; unlike ParseLocalization there is no fallback to "1", so a missing language
	/// leaves the name Init gave it. An invalid basic block returns the Init'd brief.
	/// </summary>
	private static ThemeBasicEventBrief ParseHistoryEventBrief(JSONObject event_data)
	{
		JSONObject eventBasicData = event_data["basic"];
        ThemeBasicEventBrief evetItem = new ThemeBasicEventBrief();
        evetItem.Init();
		if (JSONObject.IsValid(eventBasicData))
		{
			evetItem.m_id = eventBasicData["id"].l;
			evetItem.m_icon_name = eventBasicData["event_ui"].l;
			evetItem.m_begin_time = eventBasicData["begin"].l;
			evetItem.m_end_time = eventBasicData["end"].l;
			if (eventBasicData.HasField("is_kingdom"))
			{
				int is_kingdom = eventBasicData["is_kingdom"].n1;
				if (is_kingdom == 1)
				{
					evetItem.m_has_multi_kindom = true;
				}
			}

			int is_local = ConfigUtil.GetIntField(ConfigType.LANGUAGE);
			// Uses the same +1 key offset as ParseLocalization: a configured value of 2 looks up
			// key "3".
			is_local = is_local + 1;
			JSONObject localizationData = event_data["localization"];
			if (localizationData.HasField(is_local.ToString()))
			{
				evetItem.m_name = localizationData[is_local.ToString()]["title"].str;
			}

			if (eventBasicData.HasField("sid_list"))
			{
				evetItem.m_sid_list = ParseKindomResultList(eventBasicData["sid_list"]);
			}
			if (eventBasicData.HasField("show_rank_score"))
			{
				evetItem.m_show_rank_score = eventBasicData["show_rank_score"].n1 == 1 ? true : false;
            }
		}
		return evetItem;
	}

	/// <summary>
	/// Like ParseHistoryEventBrief, but it also records the time-based status and main_button_end,
	/// and it skips sid_list and show_rank_score.
	/// </summary>
	private static ThemeBasicEventBrief ParseEventBrief(JSONObject event_data)
	{
		JSONObject eventBasicData = event_data["basic"];
        ThemeBasicEventBrief evetItem = new ThemeBasicEventBrief();
        evetItem.Init();

		if (JSONObject.IsValid(eventBasicData))
		{
			evetItem.m_id = eventBasicData["id"].l;
			evetItem.m_icon_name = eventBasicData["event_ui"].l;
			evetItem.m_begin_time = eventBasicData["begin"].l;
			evetItem.m_end_time = eventBasicData["end"].l;
            evetItem.m_status = GetEventStatusByTime(eventBasicData);
            evetItem.m_button_end = eventBasicData["main_button_end"].l;
			if (eventBasicData.HasField("is_kingdom"))
			{
				int is_kingdom = eventBasicData["is_kingdom"].n1;
				if (is_kingdom == 1)
				{
					evetItem.m_has_multi_kindom = true;
				}
			}
			int is_local = ConfigUtil.GetIntField(ConfigType.LANGUAGE);
			is_local = is_local + 1;
			JSONObject localizationData = event_data["localization"];
			if (localizationData.HasField(is_local.ToString()))
			{
				evetItem.m_name = localizationData[is_local.ToString()]["title"].str;
			}

		}
		return evetItem;
	}

    /// <summary>
    /// Turns each entry into a ThemeEventReward with its from/to range and parsed rewards. An
    /// invalid reward_list gives an empty list.
    /// </summary>
    private static List<ThemeEventReward> ParseRewardDetail(JSONObject reward_list)
    {
        List<ThemeEventReward> themeReward = new List<ThemeEventReward>();
        if (JSONObject.IsValid(reward_list))
        {
            for (int i = 0; i < reward_list.list_count; ++i)
            {
                JSONObject rewardData = reward_list[i];
                ThemeEventReward themeRewardItem = new ThemeEventReward();
                long goalFrom = rewardData["from"].l;
                long goalTo = rewardData["to"].l;
                themeRewardItem.m_reward_list = DataUtil.ParseRewardList(rewardData["reward"]);
                themeRewardItem.m_from = goalFrom;
                themeRewardItem.m_to = goalTo;
                themeReward.Add(themeRewardItem);
            }
        }
        return themeReward;
    }

	/// <summary>
	/// Returns the block keyed by the configured language plus one, or the "1" block when that key
	/// is absent. With a configured value of 0 both lookups use "1". localization itself is not
	/// checked for validity.
	/// </summary>
	static private JSONObject ParseLocalization(JSONObject localization)
	{
		int language = ConfigUtil.GetIntField(ConfigType.LANGUAGE);
		language += 1;
		if (localization.HasField(language.ToString()))
		{
			return localization[language.ToString()];
		}
		return localization["1"];
	}

	/// <summary>
	/// m_doc is the string of the language-picked block. Multiplying by 1f turns the long points
	/// into a float, which stores integers exactly only up to 16,777,216.
	/// </summary>
	static private ThemeEventScoreRule ParseScoreRule(JSONObject scoreRuleJson)
	{
		return new ThemeEventScoreRule()
		{
			m_doc = ParseLocalization(scoreRuleJson["doc"]).str,
			m_points = scoreRuleJson["points"].l * 1f,
		};
	}

	/// <summary>
	/// Parses each entry in order; the input array is not checked with IsValid first.
	/// </summary>
	static private List<ThemeEventScoreRule> ParseScoreRuleList(JSONObject scoreRuleList)
	{
		List<ThemeEventScoreRule> scoreRules = new List<ThemeEventScoreRule>();
		for (int i = 0; i < scoreRuleList.list_count; i++)
		{
			scoreRules.Add(ParseScoreRule(scoreRuleList[i]));
		}
		return scoreRules;
	}

    /// <summary>
    /// Replaces all three lists on detail. Each rule goes into m_alliance_score_rule and into
    /// exactly one of m_ongoing_list (choose == 1) or m_waiting_list (any other value). Example:
    /// choose values [1, 0, 1] give two ongoing, one waiting, and three in the full list.
    /// </summary>
    static private void ParseAllianceScoreRuleList(JSONObject scoreRuleList, ref ThemeEventDetail detail)
    {
        detail.m_alliance_score_rule = new List<AllianceThemeEventScoreRule>();
        detail.m_ongoing_list = new List<AllianceThemeEventScoreRule>();
        detail.m_waiting_list = new List<AllianceThemeEventScoreRule>();
        for (int i = 0; i < scoreRuleList.list_count; i++)
        {
            AllianceThemeEventScoreRule scoreRule = ParseAllianceScoreRule(scoreRuleList[i]);
            detail.m_alliance_score_rule.Add(scoreRule);
            if (scoreRule.m_is_chosen == 1)
            {
                detail.m_ongoing_list.Add(scoreRule);
            }
            else
            { 
                detail.m_waiting_list.Add(scoreRule);
            }
        }
    }
    /// <summary>
    /// Maps the server's task fields onto the rule: cnt_num is the current count, target_num the
    /// goal, choose and receive are the chosen and claimed flags, and task_id is the id that
    /// GetAllianceScoreRuleById looks up.
    /// </summary>
    static private AllianceThemeEventScoreRule ParseAllianceScoreRule(JSONObject scoreRuleJson)
    {
        return new AllianceThemeEventScoreRule()
        {
            m_doc = ParseLocalization(scoreRuleJson["doc"]).str,
            m_cur_complete_num = scoreRuleJson["cnt_num"].n1,
            m_target_num = scoreRuleJson["target_num"].n1,
            m_reward_points = scoreRuleJson["points"].l,
            m_is_chosen = scoreRuleJson["choose"].n1,
            m_is_claimed = scoreRuleJson["receive"].n1,
            m_id = scoreRuleJson["task_id"].n1,
            m_reward_list = DataUtil.ParseRewardList(scoreRuleJson["reward"]),
        };
    }

	/// <summary>
	/// An invalid hunt value gives an empty list; otherwise each element's n1 becomes one int.
	/// </summary>
	static private List<int> ParseKindomList(JSONObject hunt)
	{
		List<int> resultList = new List<int>();
		if (JSONObject.IsValid(hunt))
		{
			for (int i = 0; i < hunt.list_count; ++i)
			{
				resultList.Add((int)hunt[i].n1);
			}
		}
		return resultList;
	}

	/// <summary>
	/// Every field is optional and keeps its default when absent. al_short_name fills both
	/// m_al_name and m_al_short_name.
	/// </summary>
	static private UserResult ParseUserResult(JSONObject resultJson)
	{
		UserResult userResult = new UserResult();
		if (JSONObject.IsValid(resultJson))
		{
			if (resultJson.HasField("uid"))
			{
				userResult.m_uid = resultJson["uid"].n1;
			}

			if (resultJson.HasField("uname"))
			{
				userResult.m_uname = resultJson["uname"].str;
			}

			if (resultJson.HasField("rank"))
			{
				userResult.m_rank = resultJson["rank"].n1;
			}

			if (resultJson.HasField("is_accurate"))
			{
				userResult.m_is_accurate = resultJson["is_accurate"].n1;
			}

			if (resultJson.HasField("score"))
			{
				userResult.m_score = resultJson["score"].l;
			}

			if (resultJson.HasField("sid"))
			{
				userResult.m_sid = resultJson["sid"].n1;
			}

			if (resultJson.HasField("al_short_name"))
			{
				userResult.m_al_name = resultJson["al_short_name"].str;
				userResult.m_al_short_name = userResult.m_al_name;
			}

		}
		return userResult;
	}

	/// <summary>
	/// The score is always read. The identity fields are read only for alliance events, where
	/// is_accurate and lv_change are optional and checked through keys.Contains.
	/// </summary>
	static private AllianceResult ParseAllianceResult(JSONObject resultJson, bool isAllianceEvent = false)
	{
		AllianceResult allianceResult = new AllianceResult();
		if (JSONObject.IsValid(resultJson))
		{
			allianceResult.m_score = resultJson["score"].l;
			if (isAllianceEvent)
			{
				allianceResult.m_al_short_name = resultJson["al_short_name"].str;
				allianceResult.m_aid = resultJson["aid"].n1;
				allianceResult.m_al_name = resultJson["alname"].str;
				allianceResult.m_rank = resultJson["rank"].n1;
				if (resultJson.keys.Contains("is_accurate"))
				{
					allianceResult.m_is_accurate = resultJson["is_accurate"].n1;
				}
				allianceResult.m_sid = resultJson["sid"].n1;
				if (resultJson.keys.Contains("lv_change"))
				{
					allianceResult.m_level_change = resultJson["lv_change"].n1;
				}
			}
		}
		return allianceResult;
	}

	/// <summary>
	/// sid is required; name, rank and score are optional. The icon name joins a fixed prefix and
	/// the server's manor resource id with a hyphen.
	/// </summary>
	static private KindomResult ParseKindomResult(JSONObject kindomResult)
	{
		KindomResult result = new KindomResult();
		if (JSONObject.IsValid(kindomResult))
		{
			result.m_sid = kindomResult["sid"].n1;
			if (kindomResult.keys.Contains("name"))
			{
				result.m_name = kindomResult["name"].str;
			}
			if (kindomResult.keys.Contains("rank"))
			{
				result.m_rank = kindomResult["rank"].n1;
			}
			if (kindomResult.keys.Contains("score"))
			{
				result.m_score = kindomResult["score"].l;
			}
			result.m_icon_name = 90 + "-" + ServerModel.GetSerManorResId(result.m_sid);
		}
		return result;
	}

	//for ava
	static private AvaAllianceResult ParseAvaResult(JSONObject resultJson)
	{
		// Looks up the alliance's server id in the participant dict; an aid missing from it leaves
		// m_sid at its default. Score and magic_crystal fall back to -1 so a missing value can be
		// told apart from a real 0. Each call re-reads the AVA table through GetAvaAllianceDict,
		// so ParseAvaResultList does that once per ranked alliance.
		AvaAllianceResult result = new AvaAllianceResult();
		if (JSONObject.IsValid(resultJson))
		{
			result.m_aid = resultJson["aid"].n1;
			Dictionary<int, AvaPaticipateAlliance> sidMap = GetAvaAllianceDict();
			if (sidMap.ContainsKey(result.m_aid))
			{
				result.m_sid = sidMap[result.m_aid].m_sid;
			}
			result.m_al_nick = resultJson["alname"].str;
			result.m_rank = resultJson["rank"].n1;
			if (resultJson.HasField("score"))
			{
				result.m_score = resultJson["score"].l;
			}
			else
			{
				result.m_score = -1L;
			}
			if (resultJson.HasField("magic_crystal"))
			{
				result.m_ancient_jewel_num = resultJson["magic_crystal"].l;
			}else
			{
				result.m_ancient_jewel_num = -1L;
			}
			result.m_occupant_aid = resultJson["oaid"].n1;
			result.m_occupant_uname = resultJson["oalname"].str;
			result.m_pos = resultJson["pos"].n1;

			int al_avatar_id = resultJson["al_avatar"].n1;
			// The occupant's flag icon comes from al_avatar through DataUtil.GetIconName.
			result.m_owner_al_icon_name = DataUtil.GetIconName(ICON_TYPE.ALLIANCE_FLAG_BIG,al_avatar_id);
		}
		return result;
	}

    /// <summary>
    /// Elements that are not valid still add a default UserResult, because ParseUserResult checks
    /// validity itself, so the list length always equals list_count.
    /// </summary>
    static private List<UserResult> ParseRankResult(JSONObject userResultList)
    {
        List<UserResult> rank_result = new List<UserResult>();
        for (int i = 0; i < userResultList.list_count; ++i)
        {
            rank_result.Add(ParseUserResult(userResultList[i]));
        }
        return rank_result;
    }

    /// <summary>
    /// Each entry is parsed as a full alliance result with isAllianceEvent true.
    /// </summary>
    static private List<AllianceResult> ParseAllianceRankResult(JSONObject allianceResultList)
    {
        List<AllianceResult> rank_result = new List<AllianceResult>();
        for (int i = 0; i < allianceResultList.list_count; ++i)
        {
            rank_result.Add(ParseAllianceResult(allianceResultList[i], true));
        }
        return rank_result;
    }

    static private List<KindomResult> ParseKindomResultList(JSONObject kindomResultList)
    {
        // Invalid elements still add a KindomResult with default values, so the count matches the
        // input.
        List<KindomResult> rank_result = new List<KindomResult>();
        for (int i = 0; i < kindomResultList.list_count; ++i)
        {
            rank_result.Add(ParseKindomResult(kindomResultList[i]));
        }
        return rank_result;
    }
    //ava
    static private List<AvaAllianceResult> ParseAvaResultList(JSONObject json)
    {
        // One AvaAllianceResult per ranked entry, in input order.
        List<AvaAllianceResult> rank_result = new List<AvaAllianceResult>();
        for (int i = 0; i < json.list_count; ++i)
        {
			rank_result.Add(ParseAvaResult(json[i]));
        }
        return rank_result;
    }

    //ava
    static private Dictionary<int, AvaPaticipateAlliance> ParsePaticipateAllianceDict(JSONObject json)
    {
        // Keyed by aid, so a lookup needs only the alliance id. Invalid entries are skipped. A
        // repeated aid makes Dictionary.Add throw ArgumentException.
        Dictionary<int, AvaPaticipateAlliance> dict = new Dictionary<int, AvaPaticipateAlliance>();
        for (int i = 0; i < json.list_count; ++i)
        {
            AvaPaticipateAlliance data = new AvaPaticipateAlliance();
            if (JSONObject.IsValid(json[i]))
            {
                data.m_sid = (int)json[i]["sid"].n1;
                data.m_aid = (int)json[i]["aid"].n1;
                dict.Add(data.m_aid, data);
            }
        }
        return dict;
    }

    /// <summary>
    /// Flags a tier m_has_get when its "to" is at or below selfScore. With tiers 0–1000 and
    /// 1000–2000, a score of 1500 flags only the first; a score of 2000 flags both.
    /// </summary>
    static private List<ThemeEventReward> ParseGoalRewardList(JSONObject reward_list, long selfScore = 0)
    {
        List<ThemeEventReward> themeReward = new List<ThemeEventReward>();
        if (JSONObject.IsValid(reward_list))
        {
            for (int i = 0; i < reward_list.list_count; ++i)
            {
                JSONObject rewardData = reward_list[i];
                ThemeEventReward themeRewardItem = new ThemeEventReward();
                
                long goalFrom = rewardData["from"].l;
                long goalTo = rewardData["to"].l;
                themeRewardItem.m_reward_list = DataUtil.ParseRewardList(rewardData["reward"]);
                themeRewardItem.m_from = goalFrom;
                themeRewardItem.m_to = goalTo;
                themeReward.Add(themeRewardItem);
                // The flag is set after Add, which still works because the list holds the same
                // object.
                if (themeRewardItem.m_to <= selfScore)
                {
                    themeRewardItem.m_has_get = true;
                }
            }
        }

        return themeReward;
    }

    /// <summary>
    /// An invalid kindom_reward returns a KindomReward with default values. Otherwise the wild id
    /// also picks the icon name.
    /// </summary>
    static private KindomReward ParseKindomReward(JSONObject kindom_reward)
    {
        KindomReward reward = new KindomReward();
        if (JSONObject.IsValid(kindom_reward))
        {
            reward.m_wild_id = kindom_reward["wild_id"].n1;
            reward.m_icon_name = DataUtil.GetIconName(ICON_TYPE.WILD, (int)reward.m_wild_id);
        }
        return reward;
    }

    /// <summary>
    /// Builds the donate request with the target uid as key0 and the score as key1.
    /// </summary>
    public static MdNetParam RequestDonateScore(int uid, long score)
    {
        MdNetParam param = new MdNetParam(Const.s_server_url, "send_event_score",0, false, false, false, false, false);
        param.AddParam("key0", uid);
        param.AddParam("key1", score);
        return param;
    }

    /// <summary>
    /// Rebuilds the list on every call with no seq cache. It keeps at most eleven entries (the same
    /// i &gt; 9 cutoff after the add) and names each ranked kingdom from that entry's own sid_list.
    /// </summary>
    public static List<KVKHistoryDetail> GetKvkHistoryInfo()
    {

        DataTable evetList = new DataTable();
        evetList = DataManager.GetTable("svr_kvk_event_history_list");
        List<KVKHistoryDetail> historyList = new List<KVKHistoryDetail>();
        if (evetList == null)
            return historyList;
        if (JSONObject.IsValid(evetList.m_data))
        {
            JSONObject jsonAllEvent = evetList.m_data;
            for (int i = 0; i < jsonAllEvent.list_count; ++i)
            {
                KVKHistoryDetail historyInfo = new KVKHistoryDetail();
                JSONObject eventData = jsonAllEvent[i];
                if (JSONObject.IsValid(eventData))
                {
                    historyInfo.m_history_brief = ParseHistoryEventBrief(eventData);
                    historyInfo.m_result = ParseKindomResultList(eventData["result"]["rank_result"]);
                    for (int j = 0; j < historyInfo.m_result.Count; ++j)
                    {
                        historyInfo.m_result[j].m_name = GetSvrNameBySid(historyInfo.m_history_brief.m_sid_list, historyInfo.m_result[j].m_sid);
                    }
                    historyList.Add(historyInfo);
                }
                if (i > 9)
                {
                    break;
                }
            }
        }
        return historyList;
    }

    /// <summary>
    /// Returns the participating kingdoms only while the KVK event is in PREVIEW or GOING,
    /// otherwise an empty list. sid_list is read without HasField.
    /// </summary>
    public static List<KindomResult> GetKvkKindomsList()
    {
        List<KindomResult> tempKindomList = new List<KindomResult>();
        DataTable evetList = DataManager.GetTable("svr_kvk_event_list");
        if (evetList == null)
        {
            return tempKindomList;
        }
        if (JSONObject.IsValid(evetList.m_data))
        {
            JSONObject eventData = evetList.m_data;
            if (eventData.HasField("basic"))
            {
                int status = (int)GetEventStatusByTime(eventData["basic"]);
                if (status == (int)ThemeEventStatus.GOING || status == (int)ThemeEventStatus.PREVIEW)
                {
                    tempKindomList = ParseKindomResultList(eventData["basic"]["sid_list"]);
                }
            }
        }
        return tempKindomList;
    }

    /// <summary>
    /// The same list object is handed out by GetKvkKindomIdList and refilled in place by
    /// SetKvkKindomIdList, so anyone holding it sees later updates.
    /// </summary>
    static List<int> m_kvk_kindomid_list = new List<int>();
    public static List<int> GetKvkKindomIdList()
    {
        return m_kvk_kindomid_list;
    }

    public static void SetKvkKindomIdList()
    {
        // Cleared first, so a table with no active event leaves the list empty.
        m_kvk_kindomid_list.Clear();
        List<KindomResult> tempKindomList = GetKvkKindomsList();
        foreach (KindomResult kskindom in tempKindomList)
        {
            m_kvk_kindomid_list.Add((int)kskindom.m_sid);
        }
    }
    /// <summary> 获取所有该活动参与的服务器对应的名称 </summary>
    public static string GetSvrNameBySid(List<KindomResult> kingdom_list, int sid)
    {
        // Returns the name of the first entry with a matching sid, or string.Empty when there is
        // none. A null list would throw when foreach starts.
        foreach (KindomResult result in kingdom_list)
        {
            if (result.m_sid == sid)
            {
                return result.m_name;
            }
        }
        return string.Empty;
    }

    //是否是敌方城池  KVK,SKVK
    public static bool IsEnemiesCity(int server_id)
    {
        // Works only on the id lists filled by SetKvkKindomIdList and SetSKvkKindomIdList; before
        // those run, every server reads as not an enemy.
        List<int> kvkList = new List<int>();
        kvkList.AddRange(GetKvkKindomIdList());
        kvkList.AddRange(GetSKvkKindomIdList());

        // The player's own kingdom is never an enemy, even though it is normally in the
        // participant lists.
        if (server_id == UserData.GetKindomId())
        {
            return false;
        }
        int kvkSize = kvkList.Count;
        for (int i = 0; i < kvkSize; ++i)
        {
            if (kvkList[i] == server_id)
            {
                return true;
            }
        }
        return false;
    }

    static int m_has_kvk_status = -1;   //1为正在进行活动，0为预览阶段
    public static void SetKvkStatus(Hashtable map)
    {
        // The stored value is -1 when the table is missing, its data invalid or basic absent.
        // Otherwise it is the status at the moment of this call.
        DataTable evetList = DataManager.GetTable("svr_kvk_event_list");
        m_has_kvk_status = -1;
        if (evetList != null)
        {
            if (JSONObject.IsValid(evetList.m_data))
            {
                JSONObject eventData = evetList.m_data;
                if (eventData.HasField("basic"))
                {
                    m_has_kvk_status = (int)GetEventStatusByTime(eventData["basic"]);
                }
            }
        }
    }

    //是否有kvk活动
    public static bool HasKvkEvent()
    {
        // Reads the snapshot from the last SetKvkStatus call without recomputing it, so a PREVIEW
        // stored earlier stays until SetKvkStatus runs again.
        return m_has_kvk_status == (int)ThemeEventStatus.PREVIEW ||
            m_has_kvk_status == (int)ThemeEventStatus.GOING;
    }

    //联盟贡献蛋Lv奖励
    public static string GetEventLvString(int level)
    {
        string levelString;
        // Levels 0 to 5 each have their own label. Any other level, negatives included, reuses the
        // level-0 label.
        switch (level)
        {
            case 0:
                levelString = DocmData.GetLabel(65150);
                break;
            case 1:
                levelString = DocmData.GetLabel(65151);
                break;
            case 2:
                levelString = DocmData.GetLabel(65152);
                break;
            case 3:
                levelString = DocmData.GetLabel(65153);
                break;
            case 4:
                levelString = DocmData.GetLabel(65154);
                break;
            case 5:
                levelString = DocmData.GetLabel(65155);
                break;
            default:
                levelString = DocmData.GetLabel(65150);
                break;
        }
        return levelString;
    }

    //联盟贡献蛋Lv奖励图标
    public static string GetEventLvIcon(int level)
    {
        // The level goes straight to the icon lookup, without the fallback GetEventLvString
        // applies.
        string iconString =DataUtil.GetIconName(ICON_TYPE.ALLIANCE_EVENT_LV, level); 
        return iconString;
    }

    /// <summary> 是不是近期活动,用于模型包含这些数值 </summary>
    public static bool IsThemeType(int event_type)
    {
        // True exactly for the six event type constants listed below, which are the types handled
        // by this class.
        bool isThemeType = false;
        if (event_type == ThemeEventConst.THEME_COMA_EVENT_TYPE
            || event_type == ThemeEventConst.ALLIANCE_THEME_EVENT_TYPE
            || event_type == ThemeEventConst.KINGDOM_EVENT_TYPE
            || event_type == ThemeEventConst.SKVK_EVENT_TYPE
			|| event_type == ThemeEventConst.AVA_EVENT_TYPE
            || event_type == ThemeEventConst.IRON_THRONE_EVETN_TYPE)
        {
            isThemeType = true;
        }
        return isThemeType;
    }

    static int m_has_skvk_status = -1;   //1为正在进行活动，0为预览阶段
    public static void SetSKvkStatus()
    {
        // Uses the filtered SKVK table, so an iron throne event leaves the status at -1.
        DataTable evetList = GetSKVKDataTable();
        m_has_skvk_status = -1;
        if (evetList != null)
        {
            if (JSONObject.IsValid(evetList.m_data))
            {
                JSONObject eventData = evetList.m_data;
                if (eventData.HasField("basic"))
                {
                    m_has_skvk_status = (int)GetEventStatusByTime(eventData["basic"]);
                }
            }
        }
    }

    //是否有skvk活动
    public static bool HasSKvkEvent()
    {
        // Reads the snapshot stored by SetSKvkStatus.
        return m_has_skvk_status == (int)ThemeEventStatus.PREVIEW ||
            m_has_skvk_status == (int)ThemeEventStatus.GOING;
    }

    /// <summary>  //获取混战服务器的kindomlist </summary>
    public static List<KindomResult> GetSKvkKindomsList()
    {
        // Same rule as GetKvkKindomsList, but over the filtered super throne table: kingdoms are
        // returned only while PREVIEW or GOING.
        List<KindomResult> tempKindomList = new List<KindomResult>();
        DataTable evetList = GetSKVKDataTable();
        if (evetList == null)
        {
            return tempKindomList;
        }
        if (JSONObject.IsValid(evetList.m_data))
        {
            JSONObject eventData = evetList.m_data;
            if (eventData.HasField("basic"))
            {
                int status = (int)GetEventStatusByTime(eventData["basic"]);

                if (status == (int)ThemeEventStatus.GOING ||
                    status == (int)ThemeEventStatus.PREVIEW)
                {
                    tempKindomList = ParseKindomResultList(eventData["basic"]["sid_list"]);
                }
            }
        }
        return tempKindomList;
    }

    /// <summary>
    /// Shared list refilled in place by SetSKvkKindomIdList and read by IsEnemiesCity.
    /// </summary>
    static List<int> m_skvk_kindomid_list = new List<int>();
    public static List<int> GetSKvkKindomIdList()
    {
        return m_skvk_kindomid_list;
    }

    public static void SetSKvkKindomIdList()
    {
        // Cleared first, so an iron throne event or an inactive SKVK leaves it empty.
        m_skvk_kindomid_list.Clear();
        List<KindomResult> tempKindomList = GetSKvkKindomsList();
        foreach (KindomResult kskindom in tempKindomList)
        {
            m_skvk_kindomid_list.Add((int)kskindom.m_sid);
        }
    }

	//_____________________________________________________________________________________________DarkForceEvent
	static int m_dark_force_event_status = -1;
    /// <summary>
    /// Holds event_sid for the dark force event, or -1 when no such event was found by the last
    /// SetDarkForceEventStatus call.
    /// </summary>
    static int m_dark_force_event_sid = -1;
    public static void SetDarkForceEventStatus()
    {
        // Both values are reset to -1 before reading. They are filled only when the theme table's
        // basic.event_type is 2, and event_sid is then read without HasField.
        DataTable evetList = DataManager.GetTable("svr_theme_event_list");
        m_dark_force_event_status = -1;
        m_dark_force_event_sid = -1;
        if (evetList != null && JSONObject.IsValid(evetList.m_data))
        {
            JSONObject eventData = evetList.m_data;
            if(eventData.HasField("basic"))
            {
                if (eventData["basic"].HasField("event_type") && 
                    eventData["basic"]["event_type"].n1 == 2)//event_type: 是否为暗黑来袭活动类型  1 ：集火活动  2 ：暗黑来袭
                {
                    m_dark_force_event_status = (int)GetEventStatusByTime(eventData["basic"]);
                    m_dark_force_event_sid = (int) eventData["basic"]["event_sid"].n1;
                }
            }
        }
    }

    public static int GetDarkForceEventServer()
    {
        return m_dark_force_event_sid;
    }

    public static int GetDarkForceEventStatus()
    {
        return m_dark_force_event_status;
    }

    //是否有暗黑来袭活动进行中
    public static bool IsDarkForceEventActive()
    {
        // True only while the snapshot is GOING; HasDarkForceEvent below also accepts PREVIEW.
        return m_dark_force_event_status == (int)ThemeEventStatus.GOING;
    }

    public static bool HasDarkForceEvent()
    {
        return m_dark_force_event_status == (int)ThemeEventStatus.PREVIEW
            || m_dark_force_event_status == (int)ThemeEventStatus.GOING;
    }

    //____________________________________________________________________________________________AVA
	//活动数据
	static public ThemeEventDetail GetAvaEventDetail()
	{
		// Builds the AVA detail from svr_ava_event_list: personal and alliance scores, crystal
		// values, two score rule lists, the contribution list, the alliance ranking and four
		// reward lists.
		ThemeEventDetail detail = new ThemeEventDetail();
		DataTable eventList = new DataTable();
		eventList = DataManager.GetTable("svr_ava_event_list");
		if (eventList != null
		    && JSONObject.IsValid(eventList.m_data))
		{
			JSONObject eventData = eventList.m_data;
			if (JSONObject.IsValid(eventData))
			{
				detail.m_basic = ParseThemeEventBrief(eventData);

				// These result fields are read without HasField, so the AVA table is expected to
				// always carry them.
				detail.m_ava_personal_score = eventData["result"]["user_score"].l;
				detail.m_ava_alliance_score = eventData["result"]["al_score"].l;
				detail.m_ava_ancient_jewel_num = eventData["result"]["magic_crystal"].l;
				detail.m_ava_ancient_jewel_score = eventData["result"]["magic_crystal_score"].l;
				detail.m_ava_jewel_score_refresh_time = eventData["result"]["next_refresh_time"].l;
				detail.m_ava_personal_score_rule = ParseScoreRuleList(eventData["calc_score"]["personal_score_type_list"]);
                detail.m_ava_alliance_score_rule = ParseScoreRuleList(eventData["calc_score"]["al_score_type_list"]);
 
				// Index 0 of this list is the user's own entry or a blank (see
				// ParseAVAAllianceContribution).
				detail.m_ava_alliance_contribution = ParseAVAAllianceContribution(eventData["result"]["contribution"]);   //for贡献蛋
				detail.m_ava_alliance_rank_result = ParseAvaResultList(eventData["result"]["rank_result"]);   //for帅气联盟榜

				detail.m_top_reward = DataUtil.ParseRewardList(eventData["reward"]["top_reward"]);
                // User goal tiers are measured against the personal score, and alliance goal
                // tiers, further down, against the alliance score.
                detail.m_user_goal_reward = ParseGoalRewardList(eventData["reward"]["user_goal_reward"], detail.m_ava_personal_score);
                detail.m_contribution_rank_reward = ParseGoalRewardList(eventData["reward"]["contribution_reward"], 0);
                detail.m_rank_reward = ParseGoalRewardList(eventData["reward"]["al_rank_reward"], 0);

				detail.m_alliance_goal_reward = ParseGoalRewardList(eventData["reward"]["al_goal_reward"], detail.m_ava_alliance_score);
			}
		}
		return detail;
	}

	//活动数据
	static long m_ava_event_brief_seq = -1L;
	/// <summary>
	/// Cache for GetAvaEventBrief, which follows the same seq-keyed scheme as the other brief
	/// getters.
	/// </summary>
	static ThemeBasicEventBrief m_ava_brief = new ThemeBasicEventBrief();
	public static ThemeBasicEventBrief GetAvaEventBrief()
	{
		DataTable evetList = new DataTable();
		evetList = DataManager.GetTable("svr_ava_event_list");
		if (evetList == null)
		{
			ThemeEventModel.m_ava_brief = new ThemeBasicEventBrief();
			ThemeEventModel.m_ava_brief.Init();
			return ThemeEventModel.m_ava_brief;
		}

		if (evetList.m_seq_num == ThemeEventModel.m_ava_event_brief_seq)
		    return ThemeEventModel.m_ava_brief;

		ThemeEventModel.m_ava_event_brief_seq = evetList.m_seq_num;
		ThemeEventModel.m_ava_brief = new ThemeBasicEventBrief();
		ThemeEventModel.m_ava_brief.Init();

		if (JSONObject.IsValid(evetList.m_data))
		{
			JSONObject eventData = evetList.m_data;
			ThemeEventModel.m_ava_brief = ParseEventBrief(eventData);
		}
		return ThemeEventModel.m_ava_brief;
	}


	/**************************************** 是否存在 **************************************/
	static int m_has_ava_status = -1;   //1为正在进行活动，0为预览阶段
	public static void SetAvaStatus()
	{
		// Reset to -1 before reading, then set to the status at the moment of the call when basic
		// is present.
		DataTable evetList = DataManager.GetTable("svr_ava_event_list");
		m_has_ava_status = -1;
		if (evetList != null)
		{
			if (JSONObject.IsValid(evetList.m_data))
			{
				JSONObject eventData = evetList.m_data;
				if (eventData.HasField("basic"))
				{
					m_has_ava_status = (int)GetEventStatusByTime(eventData["basic"]);
				}
			}
		}
	}

	//是否有ava活动
	public static bool HasAvaEvent()
	{
		return m_has_ava_status == (int)ThemeEventStatus.PREVIEW ||
			m_has_ava_status == (int)ThemeEventStatus.GOING;
	}

	public static bool IsAvaEventPreview()
	{
		// Reads the snapshot from the last SetAvaStatus call.
		return m_has_ava_status == (int)ThemeEventStatus.PREVIEW;
	}

	public static bool IsAvaEventOngoing()
	{
		return m_has_ava_status == (int)ThemeEventStatus.GOING;
	}

	/**************************************** aid list **************************************/
	public static Dictionary<int, AvaPaticipateAlliance> GetAvaAllianceDict()
	{
        // Builds a new dictionary on every call; a missing table gives an empty one. aid_list is
        // read without HasField.
        Dictionary<int, AvaPaticipateAlliance> aid_sid_pair_list = new Dictionary<int, AvaPaticipateAlliance>();
		DataTable evetList = DataManager.GetTable("svr_ava_event_list");
		if (evetList == null)
        {
            return aid_sid_pair_list;
		}
		if (JSONObject.IsValid(evetList.m_data))
		{
			JSONObject eventData = evetList.m_data;
			if (eventData.HasField("basic"))
			{
                aid_sid_pair_list = ParsePaticipateAllianceDict(eventData["basic"]["aid_list"]);
			}
		}

        return aid_sid_pair_list;
	}

	/// <summary>
	/// Filled by SetAvaSidAndAidList and handed out as the same object.
	/// </summary>
	static List<int> m_ava_aid_list = new List<int>();

	public static List<int> GetAvaAidList()
	{
		return m_ava_aid_list;
	}

	/// <summary>
	/// Holds each participating server id once, filled by SetAvaSidAndAidList.
	/// </summary>
	static List<int> m_ava_sid_list = new List<int>();
	public static List<int> GetAvaSidList()
	{
		return m_ava_sid_list;
	}

	public static void SetAvaSidAndAidList()
	{
		// Both lists are cleared and rebuilt from the participant dict. Sids are deduplicated with
		// Contains, because several alliances can share one server: two alliances on server 7 add
		// 7 once.
		m_ava_sid_list.Clear();
		m_ava_aid_list.Clear();

        Dictionary<int, AvaPaticipateAlliance> temp_list = GetAvaAllianceDict();
        foreach (KeyValuePair<int, AvaPaticipateAlliance> pair in temp_list)
        {
            if (!m_ava_sid_list.Contains(pair.Value.m_sid))
            {
                m_ava_sid_list.Add(pair.Value.m_sid);
            }
            if (!m_ava_aid_list.Contains(pair.Value.m_aid))
            {
                m_ava_aid_list.Add(pair.Value.m_aid);
            }
        }
	}


    //____________________________________________________ SKVK 铁王座活动

    static DataTable GetIronThroneDataTable()
    {
        // Returns the super throne table only when basic.event_type exists and equals 1; in every
        // other case it returns null.
        DataTable evetList = DataManager.GetTable("svr_super_throne_event_list");

        if (evetList == null || !JSONObject.IsValid(evetList.m_data) || !evetList.m_data.HasField("basic"))
        {
            return null;
        }

        JSONObject eventData = evetList.m_data["basic"];
        if (!eventData.HasField("event_type") || eventData["event_type"].n1 != 1)
        {
            evetList = null;      //目前只有铁王座事件1为铁王座
        }

        return evetList;
    }

    /// <summary>
    /// Same layout as the SKVK detail, but read through the iron throne filter. The self score is
    /// parsed before the user goal tiers that depend on it.
    /// </summary>
    public static ThemeEventDetail GetIronThoneEventDetail()
    {
        ThemeEventDetail detail = new ThemeEventDetail();
        DataTable evetList = new DataTable();
        evetList = GetIronThroneDataTable(); 

        if (evetList != null && JSONObject.IsValid(evetList.m_data))
        {
            JSONObject eventData = evetList.m_data;
            if (JSONObject.IsValid(eventData))
            {
                detail.m_basic = ParseThemeEventBrief(eventData);
                detail.m_self_result = ParseUserResult(eventData["result"]["user_result"]);
                detail.m_score_rule = ParseScoreRuleList(eventData["calc_score"]["score_type_list"]);
                detail.m_rank_result = ParseRankResult(eventData["result"]["rank_result"]);

                detail.m_top_reward = DataUtil.ParseRewardList(eventData["reward"]["top_reward"]);
                detail.m_user_goal_reward = ParseGoalRewardList(eventData["reward"]["user_goal_reward"], detail.m_self_result.m_score);
                detail.m_rank_reward = ParseGoalRewardList(eventData["reward"]["user_rank_reward"], 0);
            }
        }
        return detail;
    }

    static int m_has_iron_throne_status = -1;   //1为正在进行活动，0为预览阶段
    public static void SetIronThroneEventStatus()
    {
        // The status is -1 unless the filtered table has a basic block, in which case it is the
        // status at the time of the call.
        DataTable evetList = GetIronThroneDataTable(); 
        m_has_iron_throne_status = -1;
        if (evetList != null)
        {
            if (JSONObject.IsValid(evetList.m_data))
            {
                JSONObject eventData = evetList.m_data;
                if (eventData.HasField("basic"))
                {
                    m_has_iron_throne_status = (int)GetEventStatusByTime(eventData["basic"]);
                }
            }
        }
    }

    //是否有铁王座活动
    public static bool HasIronThroneEvent()
    {
        // Reads the snapshot stored by SetIronThroneEventStatus.
        return m_has_iron_throne_status == (int)ThemeEventStatus.PREVIEW ||
            m_has_iron_throne_status == (int)ThemeEventStatus.GOING;
    }
}
