/*
 * Reads the milestone event JSON from UserData.GetMileStonel and turns parts of it into view data:
 * the basic event record, the point-task list, the goal rewards and goal values, the current
 * process and the score. Each method fetches the JSON afresh and keeps no state of its own, so the
 * methods can be called in any order. When the JSON fails JSONObject.IsValid, each one returns an
 * empty or zero result.
 */
using System.Collections.Generic;

public class MileStoneModel
{
    public static MileStoneDetail GetMileStoneInfo()
    {
        MileStoneDetail milesotne_detail;
        milesotne_detail = new MileStoneDetail();

        // When the data is invalid, the detail is returned exactly as constructed. Callers cannot
        // tell missing data apart from real zero values.
        JSONObject json_milestone = UserData.GetMileStonel();
        if (JSONObject.IsValid(json_milestone))
        {
           JSONObject info=json_milestone["basic"];

            milesotne_detail.m_id = info["id"].AsLong();
            milesotne_detail.m_type = info["type"].AsInt();
            milesotne_detail.m_state = info["status"].AsInt();
            milesotne_detail.m_forecast = info["forecast_time"].AsLong();
            milesotne_detail.m_begin = info["begin"].AsLong();
            milesotne_detail.m_end = info["end"].AsLong();
        }

        return milesotne_detail;
    }

    public static List<MileStonePoints> GetMileStonePointsList()
    {
        List<MileStonePoints> milesotne_detail = new List<MileStonePoints>();

        JSONObject json_milestone = UserData.GetMileStonel();
        if (JSONObject.IsValid(json_milestone))
        {
            JSONObject json_point_list = json_milestone["calc_score"]["points_task_list"];

            // The list is read only when it exists and is an array; otherwise the result stays
            // empty.
            if (json_point_list != null && json_point_list.IsArray())
            {
                for(int i = 0; i < json_point_list.list_count; i ++)
                {
                    MileStonePoints new_point;
                    new_point = new MileStonePoints();
                    new_point.Parse(json_point_list[i]);
                    milesotne_detail.Add(new_point);
                }
            }
        }

        return milesotne_detail;
    }

    public static List<EventReward> GetGoalReward()
    {
        List<EventReward> goal_rewards = new List<EventReward>();

        JSONObject json_milestone = UserData.GetMileStonel();
        if (JSONObject.IsValid(json_milestone))
        {
            // process is read once and compared with every target in the loop below.
            long process = json_milestone["result"]["user_result"]["task_process"].l;

            JSONObject json_reward_list = json_milestone["calc_score"]["reward_task_list"];

            for(int i =0 ;i< json_reward_list.list_count ;i ++)
            {
                JSONObject json = json_reward_list[i];

                EventReward new_reward = new EventReward();

                // Each goal reward is a single threshold, so m_from and m_to both hold the target.
                // m_has_get is true once process reaches it: with process 120, a target of 100
                // gives true and a target of 150 gives false.
                new_reward.m_from = json["target"].l;
                new_reward.m_to = new_reward.m_from;
                new_reward.m_rule = json["rule_id"].AsInt();
                new_reward.m_has_get = (process >= new_reward.m_to);
                new_reward.m_reward_list = DataUtil.ParseRewardList(json["reward"]);

                goal_rewards.Add(new_reward);
            }
        }

        return goal_rewards;
    }

    public static int GetProcess()
    {
        JSONObject json = UserData.GetMileStonel();
        if (JSONObject.IsValid(json))
        {
            // Returns 0 both when the data is invalid and when the stored process really is 0.
            int process = json["result"]["user_result"]["task_process"].AsInt();
            return process;
        }
        return 0;
    }

    public static List<long> GetGoalList()
    {
        List<long> goal_value_list = new List<long>();

        JSONObject json_milestone = UserData.GetMileStonel();
        if (JSONObject.IsValid(json_milestone))
        {
            JSONObject json_reward_list = json_milestone["calc_score"]["reward_task_list"];
            JSONObject json_task_start = json_milestone["result"]["user_result"]["task_start"];
            // The first value is task_start, or 0 when that field is absent. It is followed by
            // each reward target in the order of reward_task_list. For task_start 20 and targets
            // 100 and 300, the list is [20, 100, 300], one longer than the reward list.
            long task_start = (json_task_start == null ? 0 : json_task_start.l);
            goal_value_list.Add(task_start);
            for(int i =0 ;i< json_reward_list.list_count ;i ++)
            {
                JSONObject json = json_reward_list[i];
                long new_reward = json["target"].l;
                goal_value_list.Add(new_reward);
            }
        }

        return goal_value_list;
    }

    public static long GetPoints()
    {
        JSONObject json = UserData.GetMileStonel();
        if(JSONObject.IsValid(json))
        {
            JSONObject scoreResult=json["result"]["user_result"]["score"];
            // A missing score gives 0, the same as invalid data.
            if(scoreResult!=null)
            {
                return scoreResult.AsLong();
            }
           
        }
        return 0;
    }
}
