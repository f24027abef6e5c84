using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// View of the quest window (QuestCtl): the empire quests and the daily, alliance and VIP time
/// quests, one tab each on the list page, and the detail page of the quest picked. Rows are named
/// as QuestCtl reads them back: an empire quest by its id ("12_d_normal_quest", one to claim
/// "12_d_top_quest_to_claim_item" with its top_quest_collect_btn as a direct child); a time quest
/// by its index in its tab ("3_d_time_quest_normal_item", a running one
/// "3_d_time_quest_ongoing_item") with its start, collect and speed-up buttons three levels down.
/// The refresh button and refresh time show on the time quests' tabs only.
/// </summary>
public class QuestView : WindowBaseView
{
    private UIPlayTween m_play_tween;
    private TabGroup m_page_tab_group = new TabGroup();
    private TabGroup m_list_tab_group = new TabGroup();
    private ObjInstantian m_empire_list = new ObjInstantian();
    private ObjInstantian m_time_quest_list = new ObjInstantian();
    private long m_refresh_time = 0;
    private Dictionary<Transform, long> m_end_time_dic = new Dictionary<Transform, long>();

    public override void view_init(Hashtable map)
    {
        base.view_init(map);
        m_ui_container.Prepare("quest_list_page", "quest_detail_page", "empire_list_root", "time_quest_list_root");
        m_play_tween = m_trans.GetComponent<UIPlayTween>();
        m_page_tab_group.AddTab(m_ui_container["quest_list_page"].transform);
        m_page_tab_group.AddTab(m_ui_container["quest_detail_page"].transform);
        m_list_tab_group.AddTab(m_ui_container["empire_list_root"].transform);
        m_list_tab_group.AddTab(m_ui_container["time_quest_list_root"].transform);
        m_empire_list.Init(m_ui_container["empire_list_root"].transform);
        m_time_quest_list.Init(m_ui_container["time_quest_list_root"].transform);
    }

    /// <summary>
    /// "status" names the tab to show (0 the empire quests). The tab is picked as its button picks
    /// it, so that QuestCtl keeps the tab that its later requests are for; "re_pos" and
    /// "vip_active" go on to the tab.
    /// </summary>
    public override IEnumerator view_open(Hashtable map)
    {
        m_ui_container[m_trans].active = true;
        if (m_play_tween != null)
        {
            m_play_tween.Play(true);
        }
        m_page_tab_group.SetTab(m_ui_container["quest_list_page"].transform);
        int status = (int)map["status"];
        string tab_action = "action_empire_tab_btn";
        if (status == (int)SeqType.TIME_QUEST_DAILY)
        {
            tab_action = "action_daily_tab_btn";
        }
        else if (status == (int)SeqType.TIME_QUEST_ALLIANCE)
        {
            tab_action = "action_alliance_tab_btn";
        }
        else if (status == (int)SeqType.TIME_QUEST_VIP)
        {
            tab_action = "action_vip_tab_btn";
        }
        Hashtable tab_param = new Hashtable();
        tab_param.Add("re_pos", map["re_pos"]);
        tab_param.Add("vip_active", map["vip_active"]);
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, tab_action), tab_param);
        yield break;
    }

    public override IEnumerator view_close(Hashtable map)
    {
        if (m_play_tween != null)
        {
            m_play_tween.Play(false);
        }
        else
        {
            m_ui_container[m_trans].active = false;
        }
        CancelInvoke();
        yield break;
    }

    private void view_empire_tab_btn(Hashtable map)
    {
        m_page_tab_group.SetTab(m_ui_container["quest_list_page"].transform);
        SetEmpireList((QuestList)map["quest_list"]);
    }

    private void view_daily_tab_btn(Hashtable map)
    {
        SetTimeQuestTab(map);
    }

    private void view_alliance_tab_btn(Hashtable map)
    {
        SetTimeQuestTab(map);
    }

    private void view_vip_tab_btn(Hashtable map)
    {
        SetTimeQuestTab(map);
    }

    private void view_window_reset(Hashtable map)
    {
        m_page_tab_group.SetTab(m_ui_container["quest_list_page"].transform);
    }

    private void view_quest_detail_page_back_btn(Hashtable map)
    {
        m_page_tab_group.SetTab(m_ui_container["quest_list_page"].transform);
    }

    private void view__d_normal_quest(Hashtable map)
    {
        SetQuestDetail((QuestDetail)map["quest_detail"]);
    }

    private void view__d_quest_recommended_item(Hashtable map)
    {
        SetQuestDetail((QuestDetail)map["quest_detail"]);
    }

    private void view__d_top_quest_to_claim_item(Hashtable map)
    {
        SetQuestDetail((QuestDetail)map["quest_detail"]);
    }

    private void view__d_time_quest_normal_item(Hashtable map)
    {
        SetTimeQuestDetail((TimeQuestDetail)map["time_quest_detail"]);
    }

    private void view__d_time_quest_ongoing_item(Hashtable map)
    {
        SetTimeQuestDetail((TimeQuestDetail)map["time_quest_detail"]);
    }

    private void view_refresh_quest_detail(Hashtable map)
    {
        SetTimeQuestDetail((TimeQuestDetail)map["time_quest_detail"]);
    }

    private void SetTimeQuestTab(Hashtable map)
    {
        CancelInvoke("UpdateTimeQuestTab");
        m_page_tab_group.SetTab(m_ui_container["quest_list_page"].transform);
        m_refresh_time = (long)map["refresh_time"];
        m_ui_container["refresh_time_lb"].text = m_refresh_time > 0 ? Util.SecToDHMS(m_refresh_time - TimerManager.GameTime()) : string.Empty;
        SetTimeQuestList((TimeQuestList)map["time_quest_list"]);
        InvokeRepeating("UpdateTimeQuestTab", 1.0f, 1.0f);
    }

    /// <summary>
    /// Each second while the time quest list is the chosen one (behind the detail page too): the
    /// refresh time and the running quests' time left.
    /// </summary>
    private void UpdateTimeQuestTab()
    {
        if (!m_ui_container["time_quest_list_root"].selfActive)
        {
            CancelInvoke("UpdateTimeQuestTab");
            return;
        }
        if (m_refresh_time > 0)
        {
            m_ui_container["refresh_time_lb"].text = Util.SecToDHMS(m_refresh_time - TimerManager.GameTime());
        }
        foreach (KeyValuePair<Transform, long> end_time in m_end_time_dic)
        {
            m_ui_container[end_time.Key]["time_left_lb"].text = Util.SecToDHMS(end_time.Value - TimerManager.GameTime());
        }
    }

    /// <summary>
    /// The quests to claim first (each with its collect button), then the recommended one and the
    /// others by kind.
    /// </summary>
    private void SetEmpireList(QuestList quest_list)
    {
        m_list_tab_group.SetTab(m_ui_container["empire_list_root"].transform);
        m_ui_container["time_quest_refresh_use_buton"].active = false;
        m_ui_container["refresh_time_lb"].active = false;
        List<Quest> show_list = new List<Quest>();
        List<string> name_list = new List<string>();
        AddQuests(show_list, name_list, quest_list.m_finish_list, "top_quest_to_claim_item");
        if (quest_list.m_has_recommend)
        {
            show_list.Add(quest_list.m_recommended);
            name_list.Add("quest_recommended_item");
        }
        AddQuests(show_list, name_list, quest_list.m_economy_list, "normal_quest");
        AddQuests(show_list, name_list, quest_list.m_research_list, "normal_quest");
        AddQuests(show_list, name_list, quest_list.m_army_list, "normal_quest");
        AddQuests(show_list, name_list, quest_list.m_war_list, "normal_quest");
        AddQuests(show_list, name_list, quest_list.m_other_list, "normal_quest");

        List<Transform> row_list = new List<Transform>();
        m_empire_list.Instantiate(show_list.Count, ref row_list);
        for (int i = 0; i < show_list.Count; i++)
        {
            Transform row = row_list[i];
            row.name = Util.AddParam(show_list[i].m_id) + name_list[i];
            m_ui_container[row]["quest_icon"].icon = show_list[i].m_icon_name;
            m_ui_container[row]["quest_name_lb"].text = show_list[i].m_name;
            m_ui_container[row]["top_quest_collect_btn"].active = name_list[i] == "top_quest_to_claim_item";
        }
    }

    private static void AddQuests(List<Quest> show_list, List<string> name_list, List<Quest> quests, string row_name)
    {
        if (quests == null)
        {
            return;
        }
        for (int i = 0; i < quests.Count; i++)
        {
            show_list.Add(quests[i]);
            name_list.Add(row_name);
        }
    }

    /// <summary>
    /// The finished quests (to collect), the running ones (with their time left) and those
    /// waiting to start. A tab without its quests (VIP off, no alliance) comes as the controller's
    /// new TimeQuest, whose lists are null: an empty list.
    /// </summary>
    private void SetTimeQuestList(TimeQuestList time_quest_list)
    {
        if (time_quest_list.m_finish_list == null)
        {
            time_quest_list.Init();
        }
        m_list_tab_group.SetTab(m_ui_container["time_quest_list_root"].transform);
        m_ui_container["time_quest_refresh_use_buton"].active = true;
        m_ui_container["refresh_time_lb"].active = true;
        List<TimeQuestBrief> show_list = new List<TimeQuestBrief>();
        show_list.AddRange(time_quest_list.m_finish_list);
        show_list.AddRange(time_quest_list.m_running_list);
        show_list.AddRange(time_quest_list.m_waitstart_list);

        List<Transform> row_list = new List<Transform>();
        m_time_quest_list.Instantiate(show_list.Count, ref row_list);
        m_end_time_dic.Clear();
        for (int i = 0; i < show_list.Count; i++)
        {
            TimeQuestBrief brief = show_list[i];
            Transform row = row_list[i];
            bool is_running = time_quest_list.m_running_list.Contains(brief);
            bool is_finish = time_quest_list.m_finish_list.Contains(brief);
            row.name = Util.AddParam(brief.m_idx) + (is_running ? "time_quest_ongoing_item" : "time_quest_normal_item");
            m_ui_container[row]["quest_icon"].icon = brief.m_icon_name;
            m_ui_container[row]["quest_name_lb"].text = brief.m_name;
            m_ui_container[row]["quest_desc_lb"].text = brief.m_short_desc;
            m_ui_container[row]["reward_lb"].text = brief.m_reward_str;
            m_ui_container[row]["btn_root"]["start_status"].active = !is_running && !is_finish;
            m_ui_container[row]["btn_root"]["ongoing_status"].active = is_running;
            m_ui_container[row]["btn_root"]["collect_status"].active = is_finish;
            m_ui_container[row]["btn_root"]["start_status"]["quest_list_start_btn"].active = true;
            m_ui_container[row]["btn_root"]["ongoing_status"]["speedup_btn"].active = true;
            m_ui_container[row]["btn_root"]["collect_status"]["quest_finish_collect_btn"].active = true;
            m_ui_container[row]["time_left_lb"].text = is_running ? Util.SecToDHMS(brief.m_end_time - TimerManager.GameTime()) : string.Empty;
            if (is_running)
            {
                m_end_time_dic[row] = brief.m_end_time;
            }
        }
    }

    private void SetQuestDetail(QuestDetail quest_detail)
    {
        m_page_tab_group.SetTab(m_ui_container["quest_detail_page"].transform);
        m_ui_container["quest_detail_page"]["detail_name_lb"].text = quest_detail.m_name;
        m_ui_container["quest_detail_page"]["detail_desc_lb"].text = quest_detail.m_desc;
    }

    private void SetTimeQuestDetail(TimeQuestDetail time_quest_detail)
    {
        m_page_tab_group.SetTab(m_ui_container["quest_detail_page"].transform);
        m_ui_container["quest_detail_page"]["detail_name_lb"].text = time_quest_detail.m_name;
        m_ui_container["quest_detail_page"]["detail_desc_lb"].text = time_quest_detail.m_desc;
        m_ui_container["quest_detail_page"]["detail_reward_lb"].text = time_quest_detail.m_reward_str;
    }
}
