/*
 * Holds one task's display data, rewards and conditions, and merges a newer copy of the same task
 * into it. CombineTaskDetail takes most scalar fields from the newer copy. It then folds the
 * reward and unlock lists through CombineRewardList, which sums amounts per id and puts gold items
 * first. Conditions go through AddConditionList, which merges entries per id and sorts them by id.
 * Init must run first so that the lists exist. Condition and TaskGuideParam carry per-condition
 * progress and guide settings.
 */
using System.Collections.Generic;

public struct TaskDetail
{
    public int m_id;
    public string m_name;
    public string m_desc;
    public string m_title_desc;
    public int m_character_id;
    public string m_character_icon;
    public string m_encourage_desc;
    public string m_statement_desc;
    public string m_finish_desc;
    public long m_end_time;
    public bool m_has_fireworks;
    public int m_status;
    public string m_reward_icon;
    public bool m_is_limit;
    public int m_style;
    public List<Reward> m_reward_list;
    public List<Reward> m_unlock_list;
    public List<Condition> m_condition_list;
    public bool m_vaild;
    public List<TaskGuideParam> m_guide_param_list;

    /// <summary>
    /// Leaves m_guide_param_list unset and marks the task not valid; the three lists must exist
    /// before CombineTaskDetail or AddConditionList append to them.
    /// </summary>
    public void Init()
    {
        m_vaild = false;
        m_reward_list = new List<Reward>();
        m_unlock_list = new List<Reward>();
        m_condition_list = new List<Condition>();
    }

    /// <summary>
    /// Two tasks compare equal when validity, id and status match, whatever their text, rewards and
    /// conditions, so a change only in m_desc still compares equal.
    /// </summary>
    public static bool Equal(TaskDetail tl, TaskDetail tr)
    {
        return tl.m_vaild == tr.m_vaild
            && tl.m_id == tr.m_id
            && tl.m_status == tr.m_status;
    }

    /// <summary>
    /// Because TaskDetail is a struct, this updates only the instance it is called on. Fireworks
    /// stays set once either side has it, validity survives only if both sides are valid, and
    /// m_guide_param_list is left as it was.
    /// </summary>
    public void CombineTaskDetail(TaskDetail new_task)
    {
        m_id = new_task.m_id;
        m_name = new_task.m_name;
        m_desc = new_task.m_desc;
        m_title_desc = new_task.m_title_desc;
        m_character_id = new_task.m_character_id;
        m_character_icon = new_task.m_character_icon;
        m_encourage_desc = new_task.m_encourage_desc;
        m_statement_desc = new_task.m_statement_desc;
        m_finish_desc = new_task.m_finish_desc;
        m_end_time = new_task.m_end_time;
        m_has_fireworks = m_has_fireworks || new_task.m_has_fireworks;
        m_status = new_task.m_status;
        m_reward_icon = new_task.m_reward_icon;
        m_is_limit = new_task.m_is_limit;
        m_style = new_task.m_style;
        m_vaild = (m_vaild && new_task.m_vaild);

        // CombineRewardList appends the new entries into the current list object before returning
        // a fresh merged list.
        m_reward_list = CombineRewardList(m_reward_list, new_task.m_reward_list);
        m_unlock_list = CombineRewardList(m_unlock_list, new_task.m_unlock_list);
        AddConditionList(new_task.m_condition_list);
    }

    /// <summary>
    /// An entry whose id was already seen overwrites progress and target fields, m_can_finish is
    /// ANDed, and the two finish flags are ORed; m_icon_name keeps the first entry's value. For
    /// example, id 5 at progress 2 followed by id 5 at progress 4 leaves one id 5 at progress 4.
    /// </summary>
    public void AddConditionList(List<Condition> conditions)
    {
        m_condition_list.AddRange(conditions);
        Dictionary<long, Condition> dic_conditions = new Dictionary<long, Condition>();
        foreach (Condition condition in m_condition_list)
        {
            if (dic_conditions.ContainsKey(condition.m_id))
            {
                Condition condition_inset = dic_conditions[condition.m_id];
                condition_inset.m_cur_progress = condition.m_cur_progress;
                condition_inset.m_total_progress = condition.m_total_progress;
                condition_inset.m_can_finish = (condition_inset.m_can_finish && condition.m_can_finish);
                condition_inset.m_has_finished = (condition_inset.m_has_finished || condition.m_has_finished);
                condition_inset.m_is_finishing = (condition_inset.m_is_finishing || condition.m_is_finishing);
                condition_inset.m_target_id = condition.m_target_id;
                condition_inset.m_target_num = condition.m_target_num;
                condition_inset.m_target_level = condition.m_target_level;
                dic_conditions[condition.m_id] = condition_inset;
            }
            else
            {
                dic_conditions.Add(condition.m_id, condition);
            }
        }

        // Rebuilding from the dictionary leaves one entry per id, and the sort then sets the final
        // order by id.
        m_condition_list = new List<Condition>();
        foreach (KeyValuePair<long, Condition> condition_item in dic_conditions)
        {
            Condition condition = condition_item.Value;
            m_condition_list.Add(condition);
        }
        m_condition_list.Sort(delegate (Condition left, Condition right) {
            return left.m_id.CompareTo(right.m_id);
        });
    }
    /// <summary>
    /// Merges by m_id alone and sums m_num, so id 9 with 2 and id 9 with 3 become one id 9 with 5,
    /// even if their m_type differs. Appends right_list into left_list itself.
    /// </summary>
    private List<Reward> CombineRewardList(List<Reward> left_list, List<Reward> right_list)
    {
        Dictionary<long, Reward> dic_rewards = new Dictionary<long, Reward>();
        left_list.AddRange(right_list);
        foreach(Reward reward in left_list)
        {
            if(dic_rewards.ContainsKey(reward.m_id))
            {
                Reward tmp_reward = dic_rewards[reward.m_id];
                dic_rewards.Remove(reward.m_id);
                tmp_reward.m_num += reward.m_num;
                dic_rewards.Add(reward.m_id, tmp_reward);
            }
            else
            {
                dic_rewards.Add(reward.m_id, reward);
            }
        }

        List<Reward> reward_list = new List<Reward>();
        foreach(KeyValuePair<long, Reward> reward_item in dic_rewards)
        {
            Reward reward = reward_item.Value;
            reward_list.Add(reward);
        }

        // Gold-category items come first, otherwise ids ascend, e.g. gold id 7 sorts before
        // non-gold id 3. Categories are only looked up for rewards that are items.
        reward_list.Sort(delegate (Reward left, Reward right) {
            bool left_gold = IsGoldReward(left);
            bool right_gold = IsGoldReward(right);
            if(left_gold != right_gold)
            {
                return left_gold ? -1 : 1;
            }
            return left.m_id.CompareTo(right.m_id);
        });

        return reward_list;
    }

    /// <summary>
    /// Only ITEM-type rewards are looked up in ItemModel, so rewards of any other type never count
    /// as gold.
    /// </summary>
    private static bool IsGoldReward(Reward reward)
    {
        if(reward.m_type != (int)ItemDefine.ITEM_TYPE.ITEM)
        {
            return false;
        }
        Item item = ItemModel.GetItemById((int)reward.m_id);
        return item.m_category == ItemDefine.ITEM_CATEGORY.GOLD;
    }
}

public struct Condition
{
    public int m_id;
    public string m_icon_name;
    public int m_cur_progress;
    public int m_total_progress;
    public bool m_can_finish;
    public bool m_has_finished;
    public bool m_is_finishing;
    public int m_target_id;
    public int m_target_num;
    public int m_target_level;

    /// <summary>
    /// The argument is unused. m_can_finish starts true so that the AND-merge in AddConditionList
    /// depends only on the entries being merged.
    /// </summary>
    public Condition(bool reset)
    {
        m_id = -1;
        m_icon_name = string.Empty;
        m_cur_progress = 0;
        m_total_progress = 0;
        m_has_finished = false;
        m_is_finishing = false;
        m_can_finish = true;
        m_target_id = 0;
        m_target_num = 0;
        m_target_level = 0;
    }
}

public struct TaskGuideParam
{
    //引导gotemplate ID
    public List<int> m_template_guide_id;    
    //前置loading界面
    public List<string> m_lb_key_list;
    //提示
    public List<string> m_label_list;
    //强制引导
    public bool m_force;

    /// <summary>
    /// Creates empty lists so callers can add to them; the argument is unused.
    /// </summary>
    public TaskGuideParam(bool reset)
    {
        m_template_guide_id = new List<int>();
        m_lb_key_list = new List<string>();
        m_label_list = new List<string>();
        m_force = false;
    }
}
