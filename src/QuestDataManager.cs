/*
 * Plain data holders for quests: regular quests grouped by category, with a recommended quest and
 * a finished list, and timed quests split by state, with a refresh time.
 */
using System.Collections.Generic;
using UnityEngine;

public struct QuestList
{
    // condition: has_recommend_quest
    public bool m_has_recommend;
    // condition: quest_list
    public Quest m_recommended;
    public List<Quest> m_economy_list;
    public List<Quest> m_research_list;
    public List<Quest> m_army_list;
    public List<Quest> m_war_list;
    public List<Quest> m_other_list;
    // explicit finished
    public List<Quest> m_finish_list;

    /// <summary>
    /// The struct's list fields start out null; call this before adding quests. Calling it again
    /// replaces every list with an empty one.
    /// </summary>
    public void NewList()
    {
        m_economy_list = new List<Quest>();
        m_research_list = new List<Quest>();
        m_army_list = new List<Quest>();
        m_war_list = new List<Quest>();
        m_other_list = new List<Quest>();
        m_finish_list = new List<Quest>();
    }
}

public struct TimeQuest
{
    public long m_refresh_time;
    public TimeQuestList m_time_quest_list;


    /// <summary>
    /// Zeroes the refresh time and creates the nested lists through TimeQuestList.Init.
    /// </summary>
    public void Init()
    {
        m_refresh_time = 0;
        m_time_quest_list = new TimeQuestList();
        m_time_quest_list.Init();
    }
}

public struct TimeQuestList
{
    public List<TimeQuestBrief> m_unknow_list;
    public List<TimeQuestBrief> m_waitstart_list;
    public List<TimeQuestBrief> m_running_list;
    public List<TimeQuestBrief> m_finish_list;

    public void Init()
    {
        m_unknow_list = new List<TimeQuestBrief>();
        m_waitstart_list = new List<TimeQuestBrief>();
        m_running_list = new List<TimeQuestBrief>();
        m_finish_list = new List<TimeQuestBrief>();
    }
}
