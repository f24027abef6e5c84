/*
 * Turns the server's event tables into display data for an event screen: brief lists, per-type
 * detail, history, reward tips, and the request parameters used to fetch them. Every reader pulls
 * the "svr_event_list" or "svr_event_history_list" table from DataManager and parses its JSON on
 * demand. Only the brief list is cached, keyed on the table's sequence number. Most helpers, such
 * as the status checks, the nearest or next-changing event, and the names, go through
 * GetEventBriefList. CheckEventTipsStatus keeps the previous brief list between calls so it can
 * detect an event moving from preview to going, and Initialize resets that snapshot. Event types 3
 * and 4 take separate parsing paths in several places.
 */
using UnityEngine;
using System.Collections.Generic;

// 活动
// 需要的数据：
// 活动列表，详细信息，改变时顶部广告提示
public class EventReward
{
    /// <summary>
    /// m_from and m_to bound a rank or score range. GetRankReward treats it as inclusive at both
    /// ends, while the level lookup in GetEventDetail uses from inclusive and to exclusive.
    /// </summary>
    public    long  m_from;
    public    long  m_to;
    public    int   m_rule;
    public    int   m_ui;
    public    List<Reward> m_reward_list;
    /// <summary>
    /// GetEventDetail sets this to true once the player's score has reached m_to and never clears
    /// it there. HasGetAllGoalRewards reads it.
    /// </summary>
    public    bool  m_has_get;
}

/// <summary>
/// A default-constructed EventBrief has m_id 0, not INVALID_ID. Methods that return new
/// EventBrief() for "nothing found" therefore give id 0, while parsed or placeholder briefs carry
/// INVALID_ID.
/// </summary>
public struct EventBrief
{
    public long  m_id;        // 活动ID 唯一
    public int   m_event_type;// TYPE
    public int   m_content_type;// content type 同时也对应事件图标

    public int   m_event_status; // 活动状态                  
    public string m_name;  // 活动名
    public string m_icon_name; // 活动icon

    public long  m_begin_time; //开始时间
    public long  m_end_time;   //结束时间
    
    public int   m_order;  // 优先级 
    public bool m_is_send_tips;   // 有开始的提示

    public int  m_difficulty;
    public int  m_event_ui;

    /// <summary>
    /// Sentinel for "no server id". ParseEventBrief, GetEventDetail, EventDetailIsVaild and the
    /// list filters all compare against it, and it is a mutable static field.
    /// </summary>
    public static long INVALID_ID = -1; 
};

// 用来显示的tip 详情
public struct EventRewardTipDetail
{ 
    public long m_id;
    public int m_event_type;
    public int m_reward_type;
    public int m_rank;
    public int m_reached_goal;
    public long m_score;
    public bool m_is_alliance;

    public List<long> m_goal_list;
    public List<Reward> m_reward_list;  // 奖励列表信息
    public bool m_has_next;
    public long m_mail_id;
    public int m_mail_sender_id;
    public int m_theme_event_type;
    public bool m_is_theme_event;
    public long m_event_ui;
    public int m_window_option;
    
    /// <summary>
    /// Needed because a struct created with new has null lists; ParseRewardTip calls it first so
    /// that m_goal_list.Add works. It does not touch m_id, the mail fields, m_event_ui or
    /// m_window_option.
    /// </summary>
    public void Init()
    {
        m_event_type = -1;
        m_reward_type = -1;
        m_rank = 0;
        m_reached_goal = 0;
        m_has_next = false;
        m_score = 0;
        m_goal_list = new List<long>();
        m_reward_list = new List<Reward>();
        m_theme_event_type = 0;
        m_is_theme_event = false;
        m_is_alliance = false;
    }
};

public static class EventModel
{
    private static long last_broadcast_opening_time;

    #region  初始化
    /// <summary>
    /// Sorts by m_order descending. For orders 5 and 2, comparing a=5 with b=2 gives 2-5 = -3, so 5
    /// comes first. List.Sort is not stable, so briefs with equal order have no fixed relative
    /// position.
    /// </summary>
    static System.Comparison<EventBrief> cmp_eventbrief = 
    delegate(EventBrief a, EventBrief b) 
    {
        return b.m_order - a.m_order;
    };
    
    // 初始化
    public static int Initialize()
    {
        // Clearing the snapshot means the next CheckEventTipsStatus compares against nothing and
        // so reports no tip. That call then fills the snapshot for the one after it.
        m_has_checked = false;
        m_last_list_tips = new List<EventBrief>();
        return 0;
    }

    /// <summary>
    /// Indexes the table data with the integer type directly, unlike GetEventDetail, which looks
    /// the type up as a string key. It returns -1 when the table, the entry or its "basic" object
    /// is missing, and EventIsGoing then treats that as not going.
    /// </summary>
    public static int GetEventStatusByType(int event_type)
    {
        DataTable tbl = DataManager.GetTable("svr_event_list");
        if (tbl != null && JSONObject.IsValid(tbl.m_data))
        {
            JSONObject data = tbl.m_data;
            JSONObject evt_json = data[event_type];
            if (JSONObject.IsValid(evt_json) && evt_json.HasField("basic"))
            {
                return evt_json["basic"]["status"].n1;
            }
        }
        return -1;
    }

    public static bool EventIsGoing(int event_type)
    {
        return GetEventStatusByType(event_type) == (int) EVENT_STATUS.GOING;
    }

    public static bool RechargeEventIsGoing()
    {
        // True when begin <= game time <= end, both bounds inclusive. If type 4 is absent,
        // GetEventDetail leaves both times at 0, so with a positive game time end comes out
        // negative and the result is false.
        EventDetail detail = GetEventDetail(4);
        long end = detail.m_basic.m_end_time - TimerManager.GameTime();
        long start = detail.m_basic.m_begin_time - TimerManager.GameTime();
        if (start <= 0 && end >= 0)
            return true;
        return false;
    }

    // 检查活动的状态下发的结果
    private static bool m_has_checked = false;
    /// <summary>
    /// Snapshot of the brief list from the previous CheckEventTipsStatus call. It holds the list
    /// instance GetEventBriefList returned then, and it stays intact because a rebuild allocates a
    /// fresh list instead of clearing the old one.
    /// </summary>
    private static List<EventBrief> m_last_list_tips = new List<EventBrief>();
    /// <summary>
    /// Sequence number of the table that m_brief_list was built from. Any value that differs from
    /// the table's m_seq_num forces a rebuild, so -1 forces one on first use.
    /// </summary>
    public static long m_event_brief_seq = -1;
    private static List<EventBrief> m_brief_list = new List<EventBrief>();

    public static EventBrief CheckEventTipsStatus()
    {
        // 拉取完第一次信息的时候判断下第一次进入后台的状态
        // 获取当前的活动列表
        var list = GetEventBriefList();
        // With no transition the caller gets this default brief, with m_is_send_tips false and
        // m_id 0.
        EventBrief brief = new EventBrief();
        long current_time = TimerManager.GameTime();

        // Each event type in the old snapshot is matched with the same type in the new list, and a
        // tip is produced when it was PREVIEW before and is GOING now. The break leaves only the
        // inner loop, so if several types qualify, the last one in snapshot order is returned.
        for (int j = 0; j < m_last_list_tips.Count; ++j)
        {
            for (int i = 0; i < list.Count; ++i)
            {
                if (m_last_list_tips[j].m_event_type == list[i].m_event_type)
                {
                    // The time condition passes when the old entry had a nonzero begin time, or
                    // when the event began at most 30 units of game time ago. With begin 1000,
                    // game time 1025 passes and 1031 fails.
                    if (m_last_list_tips[j].m_event_status == (int)EVENT_STATUS.PREVIEW &&
                       list[i].m_event_status == (int)EVENT_STATUS.GOING &&
                       // 发邮件未开始的也不提示
                       (m_last_list_tips[j].m_begin_time != 0 || current_time <= list[i].m_begin_time + 30)
                       )
                    {
                        brief = list[i];
                        brief.m_is_send_tips = true;
                        m_has_checked = true;
                        break;
                    }
                }
            }
        }
        // The snapshot is replaced on every call, so a transition is reported only once, on the
        // first call that sees it.
        m_last_list_tips = list;
        return brief;
    }

    /// <summary>
    /// Positive while the fortress peace period has not begun; zero or negative once its begin time
    /// has passed.
    /// </summary>
    public static long GetAvAPeaceTime(int aid)
    {
        FortressPeaceTime peace = FortressModel.GetFortressPeaceTime(aid);
        return peace.m_begin_time - TimerManager.GameTime();
    }

    public static bool IsAvAPeaceTime(int aid)
    {
        FortressPeaceTime peace = FortressModel.GetFortressPeaceTime(aid);
        long cur_time = TimerManager.GameTime();
        if (cur_time >= peace.m_begin_time && cur_time <= peace.m_end_time)
        {
            return false;
        }
        return true;
    }

    // AVA活动如果没开启不允许进城攻城战略资源事件
    public static bool CanJoinAvAEvent()
    {
        return true;
    }

    /// <summary>
    /// Requires both GOING status and an end time strictly after the current game time. A GOING
    /// entry in the cached list whose end has already passed does not count.
    /// </summary>
    public static bool HasGoningEvent()
    {
        long current_time = TimerManager.GameTime();
        List<EventBrief> tmp = GetEventBriefList();
        for (int i = 0; i < tmp.Count; ++i)
        {
            if (tmp[i].m_event_status == (int)EVENT_STATUS.GOING)
            {
                if (tmp[i].m_end_time > current_time)
                    return true;
            }
        }
        return false;
    }
    #endregion

    #region  简略信息
    // 获取列表信息
    public static List<EventBrief> GetEventBriefList()
    {
        DataTable table = new DataTable();
        table = DataManager.GetTable("svr_event_list");
        // A missing table returns a new empty list without touching the cache or
        // m_event_brief_seq.
        if (table == null)
            return new List<EventBrief>();
        // The same sequence number means the table has not changed since the last build, so the
        // cached list itself is returned. Callers share that instance, and any change they make to
        // it stays until the next rebuild.
        if (table.m_seq_num == m_event_brief_seq)
            return m_brief_list;
        m_event_brief_seq = table.m_seq_num;

        // A new list is allocated rather than the old one cleared, so lists handed out earlier,
        // including the tip snapshot, keep their old contents.
        m_brief_list = new List<EventBrief>();
        if (table != null && JSONObject.IsValid(table.m_data))
        {
            JSONObject data = table.m_data;
            // 遍历整个字典
            for (int i = 0; i < data.list_count; ++i)
            {
                // Each position in the table's list becomes one brief. The placeholder uses the
                // position as event type, status -1 and INVALID_ID, and stays that way when the
                // entry is invalid or has already ended.
                EventBrief brief = new EventBrief();
                brief.m_id = EventBrief.INVALID_ID;
                brief.m_event_type = i;
                brief.m_event_status = -1;
                brief.m_icon_name = DataUtil.GetIconName(77, brief.m_event_type);
                brief.m_name = GetEventTypeTitle(brief.m_event_type);

                var evt_json = data[i];
                // 针对不同的活动进行解析
                if (JSONObject.IsValid(evt_json))
                {
                    var cur_time = TimerManager.GameTime();
                    var basic = evt_json["basic"];
                    // 首先是时间必须有效
                    if (basic["end"].l > cur_time)
                    {
                        brief = ParseEventBrief(basic);
                    }

                    // 如果有订单，那么用订单
                    if (basic.HasField("order"))
                    {
                        // Order is applied even to an expired placeholder, so it still sorts by
                        // its server order.
                        brief.m_order = basic["order"].AsInt();
                    }
                }
                // Briefs whose type is 0 are dropped. At position 3 a placeholder is dropped too,
                // so that type appears only while it has a server id; other positions keep
                // placeholders with INVALID_ID.
                if (brief.m_event_type != 0)
                {
                    if (i == 3)
                    {
                        if (brief.m_id != EventBrief.INVALID_ID)
                        {
                            m_brief_list.Add(brief);
                        }
                    }
                    else
                    {
                        m_brief_list.Add(brief);
                    }
                }
            }
        }

        // 排序
        m_brief_list.Sort(cmp_eventbrief);
        return m_brief_list;
    }
    
    public static List<EventBrief> GetActiveEventBriefList(ref string top_icon)
    {
        List<EventBrief> list = GetEventBriefList();
        // The icon is chosen from the first sorted entry before filtering, so it can belong to a
        // placeholder that the returned list leaves out. An empty list falls back to the icon for
        // type 0.
        if (list.Count > 0)
            top_icon = list[0].m_icon_name;
        else
            top_icon = DataUtil.GetIconName(77, 0);
        // 去掉没有id的，注意这里主要是高级月卡需要处理的
        List<EventBrief> tmp = new List<EventBrief>();
        // Copies into a new list, so the cached list itself is not modified.
        foreach (EventBrief brief in list)
        {
            if (brief.m_id != EventBrief.INVALID_ID)
            {
                tmp.Add(brief);
            }
        } 
        return tmp;
    }
    
    // 返回最后进行中或者未开始的活动
    // 不会出现已经结束的事件
    public static EventBrief GetLastestEventBrief()
    {
        List<EventBrief> tmp = GetEventBriefList();
        // Picks the entry whose end time is nearest in the future. Because index starts at 0, the
        // first entry is returned when no entry ends after now; only an empty list yields a
        // default brief with m_id 0.
        int index = 0;
        long cur_time = TimerManager.GameTime();
        long last_time = long.MaxValue;
        // 取结束时间最近的活动 并且不是没数据的
        for (int i = 0; i< tmp.Count; ++i)
        {
            if (cur_time < tmp[i].m_end_time)
            {
                if (last_time > tmp[i].m_end_time)
                {
                    index = i;
                    last_time = tmp[i].m_end_time;
                }
            }
        }
        if (index < tmp.Count)
        {
            return tmp[index];
        }
        else
        {
            return new EventBrief();
        }  
    }
    
    // 取出最后开始或者下一个会开始的活动
    public static EventBrief GetLastestStatusChangeEventBrief()
    {
        List<EventBrief> tmp = GetEventBriefList();
        EventBrief brief = new EventBrief();
        long diff_time = long.MaxValue;
        long cur_time = TimerManager.GameTime();
        // 结束时间最近的活动，假如是预览活动，那么取开始时间，还要考虑开始时间，结束时间为0的情况
        // 如果活动状态是开始
        for (int i = 0; i < tmp.Count; ++i)
        { 
            // GOING entries count the time until they end and PREVIEW entries the time until they
            // begin; the smallest positive gap wins. For example, an event ending in 300 and
            // another starting in 120 give the one starting in 120. Ties keep the earlier entry
            // because the comparison is strict, and with no positive gap a default brief is
            // returned.
            if (tmp[i].m_event_status == (int)EVENT_STATUS.GOING)
            {
                long diff = tmp[i].m_end_time - cur_time;
                if (diff > 0 && diff < diff_time)
                {
                    diff_time = diff;
                    brief = tmp[i];
                }
            }
            if (tmp[i].m_event_status == (int)EVENT_STATUS.PREVIEW)
            {
                long diff = tmp[i].m_begin_time - cur_time;
                if (diff > 0 && diff < diff_time)
                {
                    diff_time = diff;
                    brief = tmp[i];
                }
            }
        }
        return brief;
    }

    public static int GetNewActiveCount()
    {
        long cur_time = TimerManager.GameTime();
        int num = 0;
        EventBrief brief = new EventBrief();
        List<EventBrief> tmp = GetEventBriefList();
        // Counts entries whose status is PREVIEW. Placeholders carry status -1 and are never
        // counted.
        for (int i = 0; i < tmp.Count; ++i)
        {
            if (tmp[i].m_event_status == (int)EVENT_STATUS.PREVIEW)
            {
                ++num;
            }
        }
        return num;
    }
    #endregion


    #region  详细信息
    public static bool EventDetailIsVaild(EventDetail detail)
    {
        // GetEventDetail presets INVALID_ID, and only ParseEventBrief on a valid "basic" object
        // replaces it. So a missing table or type counts as invalid.
        return detail.m_basic.m_id != EventBrief.INVALID_ID;
    }

    // 取得指定类型的活动信息
    public static EventDetail GetEventDetail(int event_type)
    {
        EventDetail brief = new EventDetail();
        DataTable table = new DataTable();
        table = DataManager.GetTable("svr_event_list");
        // Preset so that an absent table or type yields a detail that EventDetailIsVaild rejects.
        brief.m_basic.m_id = EventBrief.INVALID_ID;
        if (table != null && JSONObject.IsValid(table.m_data))
        {
            JSONObject data = table.m_data;
            if (data.HasField(event_type.ToString()))
            {
                JSONObject evt_json = data[event_type.ToString()];
                brief.m_basic = ParseEventBrief(evt_json["basic"]);
                // The requested type overrides whatever "event_type" the JSON held. A missing icon
                // name falls back to the icon for that type.
                brief.m_basic.m_event_type = event_type;
                if (string.IsNullOrEmpty(brief.m_basic.m_icon_name))
                {
                    brief.m_basic.m_icon_name = DataUtil.GetIconName(77, event_type);
                }
                // Types 3 and 4 have different payloads. Type 3 has no self result and takes its
                // goal rewards from MileStoneModel. Type 4 reads a top-level "goal_reward" and
                // "user_result" and skips the score rule, the rank rewards and the alliance
                // members.
                if (JSONObject.IsValid(evt_json))
                {
                    // 返回积分规则
                    if (event_type != 3 && 
                        event_type != 4 )
                    {
                        brief.m_result = ParseSelfResult(evt_json["result"]["self_result"]);
                    }

                    if (event_type != 4)
                    {
                        brief.m_score_rule = ParseScoreRule(evt_json["calc_score"]["score_type_list"]);
                    }

                    // 个人的活动达成奖励
                    if (event_type == 3)
                    {
                        brief.m_goal_reward = MileStoneModel.GetGoalReward();
                    }
                    else if (event_type == 4)
                    {
                        brief.m_goal_reward = ParseRewardDetail(evt_json["goal_reward"]);
                    }
                    else
                    {
                        brief.m_goal_reward = ParseRewardDetail(evt_json["reward"]["goal_reward"]);
                    }

                    // 排名奖励
                    if (event_type != 4)
                    {
                        brief.m_rank_reward = ParseRewardDetail(evt_json["reward"]["rank_reward"]);
                    }

                    // 盟友信息
                    if (event_type != 4)
                    {
                        brief.m_al_member = ParseMemberInfo(evt_json["result"]["self_alliance_member"]);
                    }

                    // 充值活动当前的充值状态
                    if (event_type == 4)
                    {
                        // The level is 1-based. Score 0 gives level 1, and a score at or above the
                        // last range's m_to gives the number of ranges. Otherwise the range with
                        // from <= score < to gives its position plus one. With ranges 0-100,
                        // 100-500 and 500-1000, score 250 gives level 2 and score 1000 gives 3.
                        brief.m_cur_score = evt_json["user_result"]["score"].l;
                        if (brief.m_cur_score == 0)
                        {
                            brief.m_cur_level = 1;
                        }
                        else if (brief.m_cur_score >= brief.m_goal_reward[brief.m_goal_reward.Count - 1].m_to)
                        {
                            brief.m_cur_level = brief.m_goal_reward.Count;
                        }
                        else
                        {
                            for (int j = 0; j < brief.m_goal_reward.Count; ++j)
                            {
                                if(brief.m_goal_reward[j].m_from <= brief.m_cur_score 
                                && brief.m_goal_reward[j].m_to > brief.m_cur_score )
                                {
                                    brief.m_cur_level = j + 1;
                                    break;
                                }
                            }
                        }

                    }

                    // Runs for every type. m_max_goal_point becomes the largest m_to, and each
                    // range whose m_to is at or below m_result.m_score is flagged as reached.
                    // EventReward is a class, so the flag is set on the objects held in
                    // m_goal_reward.
                    brief.m_max_goal_point = 0;
                    for (int i = 0; i < brief.m_goal_reward.Count; ++i)
                    {
                        if (brief.m_max_goal_point < brief.m_goal_reward[i].m_to)
                        {
                            brief.m_max_goal_point = brief.m_goal_reward[i].m_to;
                        }
                        if (brief.m_goal_reward[i].m_to <= brief.m_result.m_score)
                        {
                            brief.m_goal_reward[i].m_has_get = true;//已达成目标的目标点数量
                        }
                    }
                }
            }
        }
        return brief;
    }
    #endregion


    #region  历史信息
    //取出指定事件的历史信息
    public static List<HistoryDetail> GetHistoryDetail(int event_type)
    {
        List<HistoryDetail> history = new List<HistoryDetail>();
        DataTable table = new DataTable();
        table = DataManager.GetTable("svr_event_history_list");
        if (table != null && JSONObject.IsValid(table.m_data))
        {
            // The history table is keyed by the type as a string, and each element of that entry
            // is one past run of the event.
            JSONObject data = table.m_data[event_type.ToString()];
            if (JSONObject.IsValid(data))
            {
                for (int i = 0; i < data.list_count; ++i)
                {
                    HistoryDetail s_history = new HistoryDetail();
                    s_history.m_result = new List<SelfResult>();
                    s_history.m_even_reward = new List<EventReward>();
                    s_history.m_event_type = -1;

                    JSONObject basic = data[i]["basic"];
                    s_history.m_event_type = basic["event_type"].n1;

                    s_history.m_content_type = basic["type"].n1;

                    s_history.m_start_time = basic["begin"].l;
                    s_history.m_end_time = basic["end"].l;
                    s_history.m_start_str = Util.UnixTimeToDateTime(s_history.m_start_time).ToString();
                    s_history.m_end_str = Util.UnixTimeToDateTime(s_history.m_end_time).ToString();
                    
                    JSONObject rank = data[i]["reward"]["rank_reward"];
                    // 获取的所有奖励
                    List<EventReward> list = new List<EventReward>();
                    // The rank_reward ranges are parsed once per run and then matched against each
                    // ranked player's rank. This keeps m_result and m_even_reward as parallel
                    // lists of equal length.
                    if (JSONObject.IsValid(rank))
                    {
                        list = ParseRewardDetail(rank);
                    }
                    JSONObject user_results = data[i]["result"]["rank_result"];
                    if (JSONObject.IsValid(user_results))
                    {
                        for (int j = 0; j < user_results.list_count; ++j)
                        {
                            SelfResult rs_self = ParseSelfResult(user_results[j]);
                            s_history.m_result.Add(rs_self);
                            // 取其中的奖励
                            EventReward revent = GetRankReward(list, rs_self.m_rank);
                            s_history.m_even_reward.Add(revent);
                        }
                    }
                    history.Add(s_history);
                }
            }
            else
            {
                // Logged only when the table exists but has no entry for this type; a missing
                // table just returns an empty list.
                Debuger.LogError(event_type + " history not exist.");
            }
        }
        return history;
    }

    public static EventReward GetRankReward(List<EventReward> reward_list, long rank)
    {
         // Returns the first range containing the rank, both ends inclusive: with ranges 1-3 and
         // 4-10, rank 5 gives the second. With no match the last range is returned. An empty list
         // gives a new reward with an empty reward list and range 0-0.
         EventReward evnt = new EventReward();
         evnt.m_reward_list = new List<Reward>();
         for (int i = 0; i < reward_list.Count; ++i)
         {
             evnt = reward_list[i];
             if (rank >= evnt.m_from && rank <= evnt.m_to )
             {
                return evnt;
             }
         }
         return evnt;
    }
    
    public static bool HasGetAllGoalRewards(List<EventReward> reward_list)
    {
        // An empty list counts as all collected.
        for (int i = 0; i < reward_list.Count; ++i)
        {
            if (!reward_list[i].m_has_get)
            {
                return false;
            }
        }
        return true;
    }
    #endregion


    #region 解析平台
    private static EventBrief ParseEventBrief(JSONObject basic)
    {
        EventBrief brief = new EventBrief();
        // An invalid object yields a brief with only m_id set to INVALID_ID. "order" and
        // "event_ui" are optional and stay 0 when absent. Difficulty and content type are read for
        // every type except 3 and 4, which keep 0.
        brief.m_id = EventBrief.INVALID_ID;
        if (JSONObject.IsValid(basic))
        {
            brief.m_id = basic["id"].l;
            brief.m_event_type = (int)basic["event_type"].l;
            brief.m_name = GetEventTypeTitle(brief.m_event_type);
            brief.m_event_status = (int)basic["status"].l;
            brief.m_begin_time = basic["begin"].l;
            brief.m_end_time = basic["end"].l; 
            if (basic.HasField("order"))
            {
                brief.m_order = basic["order"].n1;
            }
            if (basic.HasField("event_ui"))
            {
                brief.m_event_ui = basic["event_ui"].n1;
            }
            if (brief.m_event_type != 3 && brief.m_event_type != 4)//将充值也跳过
            {
                brief.m_difficulty = basic["difficulty"].n1;
                brief.m_content_type = (int)basic["type"].l;
            }
            brief.m_icon_name = DataUtil.GetIconName(77, brief.m_event_type);
        }
        return brief;
    }

    private static EVENT_STATUS GetEventStatusByTime(JSONObject basic)
    {
        EVENT_STATUS status = EVENT_STATUS.INVALID;
        if (TimerManager.GameTime() < basic["begin"].l)
        {
            status = EVENT_STATUS.PREVIEW;
        }
        else if (TimerManager.GameTime() < basic["end"].l)
        {
            status = EVENT_STATUS.GOING;
        }
        return status;
    }


    // 返回规则说明 + 积分
    private static List<EventScoreRule> ParseScoreRule(JSONObject data)
    {
        // Each element is an array whose item 0 is the score type and whose optional item 1 is a
        // multiplier in ten-thousandths. The description comes from DocmData, falling back to the
        // type number as text. The base point comes from GameData, falling back to 1.
        List<EventScoreRule> rule_list = new List<EventScoreRule>();
        if (JSONObject.IsValid(data))
        {
            for (int i = 0; i < data.list_count; ++i)
            {
                EventScoreRule rule = new EventScoreRule();
                rule.m_type = (int)data[i][0].l;
                // 取出文本格式
                DocmBaseData.Event doc_baseevent = new DocmBaseData.Event();
                if (!DocmData.TryEventById((int)(data[i][0].l), ref doc_baseevent))
                {
                    doc_baseevent.name = (data[i][0].l.ToString());
                }
                rule.m_desc = doc_baseevent.name;
                GameBaseData.Event game_baseevent = new GameBaseData.Event();
                if ( !GameData.TryGetEventById((int)data[i][0].l, ref game_baseevent))
                {
                    game_baseevent.point = 1;
                }
                rule.m_score = game_baseevent.point;

                if (data[i].list_count >= 2)
                {
                    // With base point 5 and multiplier 15000, the score is 5 * 15000 / 10000 =
                    // 7.5. A multiplier of 0 or below leaves the base point unchanged.
                    int score_rule = (int)data[i][1].l;
                    if (score_rule > 0)
                    {
                        rule.m_score = rule.m_score * score_rule / 10000f;
                    }
                }


                rule_list.Add(rule);
            }
        }
        return rule_list;
    }

    private static List<EventReward> ParseRewardDetail(JSONObject reward_list)
    {
        // Each element supplies a from/to range and its reward list; "ui" is optional and stays 0.
        // Order follows the JSON, and GetEventDetail relies on that order when it treats the last
        // element as the highest range.
        List<EventReward> rewards = new List<EventReward>();
        if (JSONObject.IsValid(reward_list))
        {
            for (int i = 0; i < reward_list.list_count; ++i)
            {
                JSONObject reward = reward_list[i];
                EventReward er = new EventReward();

                long from = reward["from"].l;
                long to = reward["to"].l;

                er.m_reward_list = DataUtil.ParseRewardList(reward["reward"]);

                er.m_from = from;
                er.m_to = to;
                if (reward.HasField("ui"))
                {
                    er.m_ui = reward["ui"].n1;
                }


                rewards.Add(er);
            }
        }
        return rewards;
    }

    private static List<AlMemberInfo> ParseMemberInfo(JSONObject member_list)
    {
        List<AlMemberInfo> list = new List<AlMemberInfo>();
        if (JSONObject.IsValid(member_list))
        {
            for (int i = 0; i < member_list.list_count; ++i)
            {
                JSONObject member = member_list[i];
                AlMemberInfo am = new AlMemberInfo();
                am.m_id = member["uid"].l;
                am.m_score = member["score"].l;
                am.m_name = member["name"].str;
                am.m_pos = member["alpos"].n1;
                am.m_exist = member["exist"].n1 == 1 ? true : false;
                // Members with score 0 are left out of the list.
                if (am.m_score != 0)
                {
                    list.Add(am);
                }
            }
            // Higher scores come first. Equal scores fall back to name order, so two members on 40
            // named B and A give A before B.
            list.Sort(
            delegate (AlMemberInfo x, AlMemberInfo y)
            {
                if (x.m_score == y.m_score)
                {
                    return x.m_name.CompareTo(y.m_name);
                }
                else
                {
                    return y.m_score.CompareTo(x.m_score);
                }
            }
          );
        }
        return list;
    }

    private static SelfResult ParseSelfResult(JSONObject result)
    {
        SelfResult score = new SelfResult();
        JSONObject self = result;
        score.m_id = (int)self["id"].l;
        score.m_name = self["name"].str;
        score.m_score = self["score"].l;
        score.m_rank = self["rank"].l;
        score.m_sid = (int)self["sid"].l;
        score.m_al_short_name = self["al_short_name"].str;
        // 世界名称

        DocmBaseData.World world = new DocmBaseData.World();
        // The world name comes from DocmData by server id, or is the id as text when no world is
        // found.
        if (!DocmData.TryGetWorldById((int)score.m_sid, ref world))
        {
            world.svr_name = score.m_sid.ToString();
        }
        score.m_world_name = world.svr_name;
        return score;
    }
    #endregion

    #region help class

    // 间隔定时器
    public static int GetIntervalTime()
    {
        return Const.REQUEST_EVENT_UPDATE_INTERVAL;
    }
    public static string GetEventName(int event_type)
    {
        // Returns the name of the first brief in the cached list with that type, or an empty
        // string when none matches.
        string name = string.Empty;
        List<EventBrief> tmp = GetEventBriefList();
        for (int i = 0; i < tmp.Count; ++i)
        {
            if (tmp[i].m_event_type == event_type)
            {
                name = tmp[i].m_name;
                break;
            }
        }
        return name;
    }

    public static string GetEventTypeTitle(int event_type)
    {
        // Maps known EVENT_TYPE values to localized labels from DocmData; any other type gives an
        // empty string.
        string name = string.Empty;
        switch (event_type)
        {
            case (int)EVENT_TYPE.AVA:
                name = DocmData.GetLabel(14063);
                break;

            case (int)EVENT_TYPE.ALLIANCE:
                name = DocmData.GetLabel(14005);
                break;

            case (int)EVENT_TYPE.PERSONAL:
                name = DocmData.GetLabel(14096);
                break;

            case (int)EVENT_TYPE.SVR_THEME_ACTIVITY:
                name = DocmData.GetLabel(65077);
                break;

            case (int)EVENT_TYPE.CORP_RESOURCE_ACTIVITY:
                name = DocmData.GetLabel(65110);
                break;

            case (int)EVENT_TYPE.ALLIANCE_WAR:
                name = DocmData.GetLabel(65208);
                break;

            case (int)EVENT_TYPE.SCIENTIST_CHALLENGE:
                name = DocmData.GetLabel(65279);
                break;

            case (int)EVENT_TYPE.ALLIANCE_RESOURCES_RECOVERY:
                name = DocmData.GetLabel(14163);
                break;
            case (int)EVENT_TYPE.RECHARGE_ACTIVITY:
                name = DocmData.GetLabel(65304);
                break;
            default:
                break;
        }
        return name;
    }



    // 返回下发的活动结果
    public static List<EventRewardTipDetail> GetEventRewardTipList()
    {
        // Each tip in the user data becomes one entry, in the same order. Invalid or empty input
        // gives an empty list.
        List<EventRewardTipDetail> list = new List<EventRewardTipDetail>();
        JSONObject tip_jsons = UserData.GetEventRewardTipsJson();
        if (JSONObject.IsValid(tip_jsons) && tip_jsons.list_count > 0)
        {
            for (int i = 0, max = tip_jsons.list_count; i < max; ++i)
            {
                list.Add(ParseRewardTip(tip_jsons[i]));
            }
        }
        return list;
    }

    private static EventRewardTipDetail ParseRewardTip(JSONObject tip_json)
    {
        EventRewardTipDetail tip = new EventRewardTipDetail();
        tip.Init();
        if (JSONObject.IsValid(tip_json))
        {
            tip.m_id = tip_json["event_id"].l;
            tip.m_event_type = (int)tip_json["event_type"].l;
            tip.m_reward_type = (int)tip_json["reward_type"].l;
            tip.m_rank = (int)tip_json["num"].l;
            // m_reached_goal is a copy of the same "num" field stored in m_rank.
            tip.m_reached_goal = tip.m_rank;
            tip.m_score = tip_json["score_get"].l;
            tip.m_window_option = tip_json["window_option"].n1;
            tip.m_is_theme_event = tip_json["theme_event"].n1 == 1;
            // event_ui is read only for theme events; otherwise it stays 0.
            if (tip.m_is_theme_event)
            {
                tip.m_event_ui = tip_json["event_ui"].l;
            }
            // Types 999 and 1000 map to theme type 1; all others keep the 0 set by Init.
            if (tip.m_event_type == 999 ||
                tip.m_event_type == 1000)
            {
                tip.m_theme_event_type = 1; //目前只有 极光要塞 类型
            }
            JSONObject goals = tip_json["score_list"];
            // The score_list values are appended to the list that Init created.
            for (int j = 0, max2 = goals.list_count; j < max2; ++j)
            {
                tip.m_goal_list.Add(goals[j].l);
            }
            tip.m_reward_list = DataUtil.ParseRewardList(tip_json["reward"]);

            // The mail and alliance fields are optional. Without them the mail id and sender stay
            // 0, and m_is_alliance stays false from Init.
            if (tip_json.HasField("mail"))
            {
                tip.m_mail_id = tip_json["mail"]["id"].l;
                tip.m_mail_sender_id = tip_json["mail"]["suid"].n1;
            }

            if (tip_json.HasField("is_alliance"))
            {
                tip.m_is_alliance = tip_json["is_alliance"].n1 == 1;
            }

        }
        return tip;
    }

    public static bool CanPopEventRewardTipInOption()
    {
        // Makes the same checks as CanPopEventRewardTip, plus a scene type of 1 or 4.
        return  // 可以弹出界面
                (MdUtil.CanPopWindow()
                // 没有弹出广播界面
                 && !BroadcastModel.broatcast_open &&
                // 收到广播
                BroadcastModel.broatcast_receive
                // 而且是在主城
                 && (SceneManager.GetCurSceneType() == 1
                    || SceneManager.GetCurSceneType() == 4));
    }

    public static bool CanPopEventRewardTip()
    {
        // Needs popping a window to be allowed, the broadcast view to be closed, and a broadcast
        // to have been received.
        return (MdUtil.CanPopWindow()
                 && !BroadcastModel.broatcast_open &&
                      BroadcastModel.broatcast_receive);

    }


    public static bool CanPopRechargeEventRewardTip()
    {
        bool can_pop;

        // GetEventDetail parses the whole type 4 entry before the cheaper window checks run. The
        // tip is allowed only when that entry exists and the purchase-success window is not
        // active, on top of the broadcast checks.
        EventDetail detail = GetEventDetail(4);
        can_pop = (MdUtil.CanPopWindow() && !WindowManager.GetActive("IapPurchaseSuccess")
                 && !BroadcastModel.broatcast_open && BroadcastModel.broatcast_receive);

        if (EventDetailIsVaild(detail) && can_pop)
        {
            return true;
        }
        return false;
    }

    #endregion


    #region request

    public static MdNetParam RequestAllEventInfo()
    {
        string key0 = UserData.GetEventInfo();
        // Only builds the parameters; nothing is sent here. key0 carries the string from
        // UserData.GetEventInfo.
        MdNetParam param = new MdNetParam(Const.s_server_url, "all_event_get",
            10, false, false, false, false, false);
        param.AddParam("key0", key0);
        return param;
    }

    public static MdNetParam RequestEventHistory(int type)
    {
        string key1 = UserData.GetEventInfo();
        MdNetParam param = new MdNetParam(Const.s_server_url, "event_history_info_get",
            10, false, false, false, false, false);
        // Here the event type goes in key0, and the user info string moves to key1.
        param.AddParam("key0", type);
        param.AddParam("key1", key1);
        return param;
    }

    public static MdNetParam RequestEventInfo(int type)
    {
        string key1 = UserData.GetEventInfo();
        MdNetParam param = new MdNetParam(Const.s_server_url, "event_info_get",
            10, false, false, false, false, false);
        // Same key layout as RequestEventHistory, but for the "event_info_get" action.
        param.AddParam("key0", type);
        param.AddParam("key1", key1);
        return param;
    }


    #endregion
}
