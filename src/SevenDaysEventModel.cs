/*
 * Turns the "svr_event_days" data table into a tree of seven-day event data. ParseEventInfo reads
 * the basic info, localized title and text, the ultimate reward, and each stage, which holds task
 * pools that hold tasks with their rewards. Each pool lists claimable tasks first, then
 * unfinished, then claimed ones, and tasks with any other status are left out. Stage reward counts
 * and the overall finished and total task counts are computed after parsing from the kept tasks.
 * GetClaimRewardRequest builds the request to claim one task's reward.
 */
using System.Collections.Generic;

public class SevenDaysEventInfo
{
    public EventInfoBasic m_basic;
    /// <summary>
    /// Counts only tasks kept in pools; tasks with a status outside the three handled ones are not
    /// included.
    /// </summary>
    public long m_total_task_count;
    /// <summary>
    /// Tasks whose status is CAN_CLAIM or CLAIMED, so rewards that are ready but unclaimed already
    /// count as finished.
    /// </summary>
    public long m_finished_task_count;
    public List<SevenDaysEventStageInfo> m_stage_list;
    public SevenDaysEventUltimateReward m_ultimate_reward;

    public SevenDaysEventInfo()
    {
    }
}

public class EventInfoBasic
{
    public long m_begin_time;
    public long m_task_end_time;
    public long m_end_time;
    public long m_main_btn_end_time;
    public long m_event_ui;
    public THEME_STATUS m_status;
    public long m_reward_num;
    public string m_title;
    public string m_info;
    /// <summary>
    /// Read from "one_round" only when present; otherwise it stays 0.
    /// </summary>
    public long m_stage_duration;
}

public class SevenDaysEventStageInfo
{
    /// <summary>
    /// True when the stage's "status" is 0.
    /// </summary>
    public bool m_locked;
    /// <summary>
    /// Number of tasks in this stage whose reward can be claimed now. It is computed locally, not
    /// read from JSON.
    /// </summary>
    public long m_reward_num;
    public List<SevenDaysEventTaskPool> m_task_pool_list;
}

public class SevenDaysEventTaskPool
{
    public string m_title;
    public List<SevenDaysEventTaskInfo> m_task_list;
}

public class SevenDaysEventUltimateReward
{
    public long m_chest_id;
    public long m_num;
    public REWARD_STATUS m_status;
    public long m_tid;
    public long m_ui_id;
}

public class SevenDaysEventTaskInfo
{
    public long m_tid;
    public string m_title;
    public long m_score;
    public long m_target;
    public List<Reward> m_reward_list;
    public REWARD_STATUS m_status;
}

public class SevenDaysEventModel
{
    public static MdNetParam GetClaimRewardRequest(long tid)
    {
        MdNetParam md = new MdNetParam(Const.s_server_url, "get_novice_event_reward", ApiPriority.P10_DIALOG_REQUEST, false, false, false, false, false);
        // The task id is sent as key1 between two fixed values of 1 in key0 and key2.
        md.AddParam("key0", 1);
        md.AddParam("key1", tid);
        md.AddParam("key2", 1);
        return md;
    }

    public static SevenDaysEventInfo GetEventInfo()
    {
        DataTable tbl = DataManager.GetTable("svr_event_days");
        // Returns null when the table, its data or the JSON is missing, so callers must handle
        // null.
        if (tbl == null || tbl.m_data == null || (!JSONObject.IsValid(tbl.m_data)))
            return null;
        return ParseEventInfo(tbl.m_data);
    }

    private static SevenDaysEventInfo ParseEventInfo(JSONObject event_json)
    {
        SevenDaysEventInfo res = new SevenDaysEventInfo();
        res.m_basic = ParseEventInfoBasic(event_json["basic"]);
        // Title and text come from the "localization" object and overwrite whatever the basic
        // parser left.
        res.m_basic.m_info = event_json["localization"]["info"].str;
        res.m_basic.m_title = event_json["localization"]["title"].str;
        res.m_ultimate_reward = ParseUltimateReward(event_json["ultimate_reward"]);
        res.m_stage_list = new List<SevenDaysEventStageInfo>();
        JSONObject stage_list = event_json["stage_list"];
        for (int i = 0, imax = stage_list.list_count; i < imax; i++)
        {
            JSONObject stage_json = stage_list[i];
            res.m_stage_list.Add(ParseStageInfo(stage_json));
        }
        res.m_finished_task_count = 0;
        res.m_total_task_count = 0;
        // Totals are taken after every stage is parsed, so they reflect the filtered and reordered
        // pool lists.
        foreach (SevenDaysEventStageInfo stage in res.m_stage_list)
        {
            foreach (SevenDaysEventTaskPool pool in stage.m_task_pool_list)
            {
                res.m_total_task_count += pool.m_task_list.Count;
                foreach (SevenDaysEventTaskInfo task in pool.m_task_list)
                {
                    if (task.m_status == REWARD_STATUS.CAN_CLAIM || task.m_status == REWARD_STATUS.CLAIMED)
                        res.m_finished_task_count++;
                }
            }
        }
        return res;
    }

    public static EventInfoBasic ParseEventInfoBasic(JSONObject basic_json)
    {
        EventInfoBasic res = new EventInfoBasic();
        res.m_begin_time = basic_json["begin"].l;
        res.m_task_end_time = basic_json["task_end"].l;
        res.m_end_time = basic_json["end"].l;
        res.m_main_btn_end_time = basic_json["main_button_end"].l;
        res.m_event_ui = basic_json["event_ui"].l;
        res.m_status = (THEME_STATUS)((int)basic_json["status"].l);
        res.m_reward_num = basic_json["reward_num"].l;
        // "one_round" is optional; the other basic fields are read unconditionally.
        if (basic_json.HasField("one_round"))
        {
            res.m_stage_duration = basic_json["one_round"].l;
        }
        return res;
    }

    private static SevenDaysEventUltimateReward ParseUltimateReward(JSONObject ultimate_reward_json)
    {
        SevenDaysEventUltimateReward res = new SevenDaysEventUltimateReward();
        res.m_chest_id = ultimate_reward_json["chest_id"].l;
        res.m_num = ultimate_reward_json["num"].l;
        res.m_status = (REWARD_STATUS)((int)ultimate_reward_json["status"].l);
        res.m_tid = ultimate_reward_json["tid"].l;
        res.m_ui_id = ultimate_reward_json["ui"].l;
        return res;
    }

    private static SevenDaysEventStageInfo ParseStageInfo(JSONObject stage_json)
    {
        SevenDaysEventStageInfo res = new SevenDaysEventStageInfo();
        // Any nonzero status unlocks the stage.
        res.m_locked = stage_json["status"].l == 0;
        JSONObject pools_json = stage_json["task_pool"];
        res.m_task_pool_list = new List<SevenDaysEventTaskPool>();
        for (int i = 0, imax = pools_json.list_count; i < imax;i++)
        {
            JSONObject pool_json = pools_json[i];
            res.m_task_pool_list.Add(ParseTaskPool(pool_json));
        }
        res.m_reward_num = 0;
        foreach (SevenDaysEventTaskPool pool in res.m_task_pool_list)
        {
            foreach(SevenDaysEventTaskInfo task in pool.m_task_list)
            {
                if (task.m_status == REWARD_STATUS.CAN_CLAIM)
                    res.m_reward_num++;
            }
        }
        return res;
    }

    private static SevenDaysEventTaskPool ParseTaskPool(JSONObject pool_json)
    {
        SevenDaysEventTaskPool res = new SevenDaysEventTaskPool();
        res.m_title = pool_json["title"].str;
        JSONObject task_list = pool_json["task_list"];
        res.m_task_list = new List<SevenDaysEventTaskInfo>();
        // Tasks are split into three buckets and appended in a fixed order. For example, the
        // statuses [CLAIMED, CAN_CLAIM, CANNOT_CLAIM] end up as [CAN_CLAIM, CANNOT_CLAIM,
        // CLAIMED], and the order within each bucket is kept.
        List<SevenDaysEventTaskInfo> claim_list = new List<SevenDaysEventTaskInfo>();
        List<SevenDaysEventTaskInfo> unfinished_list = new List<SevenDaysEventTaskInfo>();
        List<SevenDaysEventTaskInfo> claimed_list = new List<SevenDaysEventTaskInfo>();
        for (int i = 0, imax = task_list.list_count; i < imax; i++)
        {
            JSONObject task_json = task_list[i];
            SevenDaysEventTaskInfo task_info = ParseTaskInfo(task_json);
            // There is no default case, so a task with any other status is dropped from the pool
            // and from all counts.
            switch (task_info.m_status)
            {
                case REWARD_STATUS.CAN_CLAIM:
                    claim_list.Add(task_info);
                    break;
                case REWARD_STATUS.CANNOT_CLAIM:
                    unfinished_list.Add(task_info);
                    break;
                case REWARD_STATUS.CLAIMED:
                    claimed_list.Add(task_info);
                    break;
            }
        }
        res.m_task_list.AddRange(claim_list);
        res.m_task_list.AddRange(unfinished_list);
        res.m_task_list.AddRange(claimed_list);
        return res;
    }

    private static SevenDaysEventTaskInfo ParseTaskInfo(JSONObject task_json)
    {
        SevenDaysEventTaskInfo res = new SevenDaysEventTaskInfo();
        res.m_title = task_json["doc"].str;
        res.m_score = task_json["score"].l;
        res.m_target = task_json["target"].l;
        res.m_status = (REWARD_STATUS)((int)task_json["status"].l);
        res.m_tid = task_json["tid"].l;
        res.m_reward_list = new List<Reward>();
        JSONObject reward_list = task_json["reward"];
        for (int i = 0, imax = reward_list.list_count; i < imax;i++)
        {
            JSONObject reward_json = reward_list[i];
            Reward r = DataUtil.ParseReward(reward_json);
            // Rewards with a negative id are skipped.
            if (r.m_id >= 0)
                res.m_reward_list.Add(r);
        }
        return res;
    }
}
