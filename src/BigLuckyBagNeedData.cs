/*
 * State of a lucky bag draw: collected rewards keyed by int, the full reward list, counters for
 * times, an end flag, the current selection and the bag count.
 */
using System.Collections.Generic;

public struct BigLuckyBagNeedData
{
    public Dictionary<int, Reward> m_collected_dic;
    public List<Reward> m_all_reward_list;
    public int m_can_collect_times;
    public int m_cur_times;
    public bool m_end;
    public int m_cur_select;
    public int m_bag_num;
}
