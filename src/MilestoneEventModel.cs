/*
 * Defines the parsed shape of the milestone event and builds it from the "svr_event_milestone"
 * data table. The event holds its stages, each stage holds its tasks and rewards, and the event
 * also has one ultimate reward. GetEventInfo re-parses the table on every call and returns null
 * when the table or its data is unavailable. GetClaimRewardRequest uses that parse to decide one
 * parameter of the claim request for a given tid.
 */
using System.Collections.Generic;
using UnityEngine;

public class MilestoneEventInfo
{
    public EventInfoBasic m_basic;
    public List<MilestoneEventStageInfo> m_stage_list;
    /// <summary>
    /// Number of stages whose status is CLAIMED, set by ParseEventInfo.
    /// </summary>
    public int m_finished_stage_count;
    public MilestoneEventUltimateReward m_ultimate_reward;
}

public class MilestoneEventStageInfo
{
    public MilestoneStageStatus m_status;
    public List<MilestoneEventTaskInfo> m_task_list;
    public List<Reward> m_reward_list;
    /// <summary>
    /// Number of tasks in m_task_list whose m_finished is true.
    /// </summary>
    public int m_finished_task_count;
    public long m_tid;
    public long m_ui_id;
    public string m_title;
}

public class MilestoneEventTaskInfo
{
    public string m_title;
    /// <summary>
    /// True only when the task's status value equals 1.
    /// </summary>
    public bool m_finished;
    public long m_score;
    public long m_target;
}

public class MilestoneEventUltimateReward
{
    public long m_tid;
    public List<Reward> m_reward_list;
    public REWARD_STATUS m_status;
    public long m_ui_id;
}

public class MilestoneEventModel
{
    public static MdNetParam GetClaimRewardRequest(long tid)
    {
        MdNetParam param = new MdNetParam(Const.s_server_url, "get_novice_event_reward", 10, false, false, false, false, false);

        param.AddParam("key0", 0);
        param.AddParam("key1", tid);

        // key2 starts at 1 and drops to 0 only when event info exists and its ultimate reward has
        // a different tid. With ultimate tid 9, claiming tid 9 sends 1 and claiming tid 4 sends 0.
        // If the table cannot be read, 1 is sent.
        int key2 = 1;
        MilestoneEventInfo info = GetEventInfo();
        if (info!=null&&info.m_ultimate_reward.m_tid != tid)
        {
            key2 = 0;
        }

        param.AddParam("key2", key2);

        /*key2根据是否领取最终奖励决定，领取最终奖励时key2为1*/

        return param;
    }

    public static MilestoneEventInfo GetEventInfo()
    {
        DataTable table = DataManager.GetTable("svr_event_milestone");
        if (table == null || table.m_data == null || (!JSONObject.IsValid(table.m_data))) return null;

        return ParseEventInfo(table.m_data);
    }

    #region ParseData

    /// <summary>
    /// Builds the whole tree in one pass. Basic fields come from
    /// SevenDaysEventModel.ParseEventInfoBasic, and then m_info and m_title are taken from the
    /// localization node. The ultimate reward is parsed next, then each stage in array order.
    /// </summary>
    private static MilestoneEventInfo ParseEventInfo(JSONObject event_json)
    {
        MilestoneEventInfo info = new MilestoneEventInfo();
        info.m_basic = SevenDaysEventModel.ParseEventInfoBasic(event_json["basic"]);
        info.m_basic.m_info = event_json["localization"]["info"].str;
        info.m_basic.m_title = event_json["localization"]["title"].str;

        info.m_ultimate_reward = ParseUltimateReward(event_json["ultimate_reward"]);
        info.m_stage_list = new List<MilestoneEventStageInfo>();
        JSONObject stage_list_json = event_json["stage_list"];
        for (int i = 0; i < stage_list_json.list_count; i++)
        {
            JSONObject stage_json = stage_list_json[i];
            info.m_stage_list.Add(ParseStageInfo(stage_json));
        }
        // Counted after all stages are parsed. Only CLAIMED stages count, so a stage whose tasks
        // are all finished but whose reward is unclaimed is left out.
        info.m_finished_stage_count = 0;
        foreach (MilestoneEventStageInfo stage in info.m_stage_list)
        {
            if (stage.m_status == MilestoneStageStatus.CLAIMED)
            {
                info.m_finished_stage_count++;
            }
        }
        return info;
    }

    private static MilestoneEventUltimateReward ParseUltimateReward(JSONObject ultimate_reward_json)
    {
        MilestoneEventUltimateReward reward = new MilestoneEventUltimateReward();
        reward.m_tid = ultimate_reward_json["tid"].l;
        reward.m_status = (REWARD_STATUS)ultimate_reward_json["status"].l;

        reward.m_reward_list = new List<Reward>();
        JSONObject reward_list_json = ultimate_reward_json["reward"];
        for (int j = 0; j < reward_list_json.list_count; j++)
        {
            JSONObject reward_json = reward_list_json[j];
            Reward temp_reward = DataUtil.ParseReward(reward_json);
            // Rewards whose parsed id is negative are dropped, so the list can be shorter than the
            // JSON array.
            if (temp_reward.m_id >= 0)
            {
                reward.m_reward_list.Add(temp_reward);
            }
        }

        reward.m_ui_id = ultimate_reward_json["ui"].l;
        return reward;
    }

    private static MilestoneEventStageInfo ParseStageInfo(JSONObject stage_json)
    {
        MilestoneEventStageInfo new_stage = new MilestoneEventStageInfo();
        new_stage.m_status = (MilestoneStageStatus)stage_json["status"].l;
        new_stage.m_tid = stage_json["tid"].l;
        JSONObject task_list_json = stage_json["task_list"];
        new_stage.m_task_list = new List<MilestoneEventTaskInfo>();
        // The finished count is tallied while the tasks are parsed, so it always matches the tasks
        // in m_task_list.
        new_stage.m_finished_task_count = 0;
        for (int j = 0; j < task_list_json.list_count; j++)
        {
            JSONObject task_json = task_list_json[j];
            MilestoneEventTaskInfo task = ParseTaskInfo(task_json);
            if (task.m_finished)
            {
                new_stage.m_finished_task_count += 1;
            }
            new_stage.m_task_list.Add(task);
        }

        new_stage.m_reward_list = new List<Reward>();
        JSONObject reward_list_json = stage_json["reward"];
        for (int j = 0; j < reward_list_json.list_count; j++)
        {
            JSONObject reward_json = reward_list_json[j];
            Reward reward = DataUtil.ParseReward(reward_json);
            // Same negative-id filter as for the ultimate reward.
            if (reward.m_id >= 0)
            {
                new_stage.m_reward_list.Add(reward);
            }
        }
        new_stage.m_ui_id = stage_json["ui"].l;
        // The stage title comes from the "doc" field, as each task title does.
        new_stage.m_title = stage_json["doc"].str;

        return new_stage;
    }

    private static MilestoneEventTaskInfo ParseTaskInfo(JSONObject task_json)
    {
        MilestoneEventTaskInfo task = new MilestoneEventTaskInfo()
        {
            m_title = task_json["doc"].str,
            m_finished = task_json["status"].l == 1L,
            m_score = task_json["score"].l,
            m_target = task_json["target"].l,
        };
        return task;
    }

    #endregion ParseData
}
