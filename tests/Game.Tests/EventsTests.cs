using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The events part's rules as the event, quest and bounty windows use them: the event list and
/// its time windows, an event's goals, ranks and recharge level, the personal milestones, the
/// timed quests and what may be started or claimed, and the bounty's stages and goals.
/// </summary>
public class EventsTests : IDisposable
{
    const int SELF = 100;
    const long NOW = 1700000000;

    public EventsTests()
    {
        Reset();
        Table("svr_player", Player(0, 0));
        EventModel.Initialize();
    }

    public void Dispose()
    {
        Reset();
        EventModel.Initialize();
    }

    static void Reset()
    {
        Engine.Reset();
        MsgManager.RemoveAllListener();
        DataManager.WRITE_PROTOCOL = false;
        DataManager.Init();
        GameData.Init();
        DocmData.Init();
        PlayerModel.Clear();
        TimerManager.SetGameTime(NOW);
        Table("doc_label", "{\"1\":{\"info\":\"ok\"}}");
    }

    static void Table(string name, string json)
    {
        DataManager.SetTable(name, new JSONObject(json));
    }

    // svr_player as PlayerModel reads it, in the alliance aid, VIP until vip_end.
    static string Player(int aid, long vip_end)
    {
        return "{\"sid\":1,\"uid\":" + SELF + ",\"ksid\":1,\"csid\":1,\"uname\":\"me\",\"alname\":\"\",\"al_nick_name\":\"\",\"aid\":" + aid + ",\"alpos\":0,"
            + "\"utime\":" + NOW + ",\"status\":0,\"exp\":0,\"level\":5,\"force\":0,\"force_got\":0,\"force_kill\":0,\"req_al\":0,\"al_stat\":[0,0,0,0,0],"
            + "\"vip_point\":0,\"vip_level\":1,\"vip_stage\":1,\"vip_etime\":" + vip_end + ",\"avatar\":0,\"city_pos\":0,\"age\":0,\"doubloon\":0,\"can_invite\":0}";
    }

    static string Basic(int type, int status, long begin, long end, int order)
    {
        return "{\"id\":" + (10 + type) + ",\"event_type\":" + type + ",\"status\":" + status + ",\"begin\":" + begin + ",\"end\":" + end
            + ",\"order\":" + order + ",\"difficulty\":1,\"type\":1}";
    }

    static string Tiers(params int[] bounds)
    {
        return "[" + string.Join(",", Enumerable.Range(0, bounds.Length - 1).Select(i => "{\"from\":" + bounds[i] + ",\"to\":" + bounds[i + 1] + ",\"reward\":[]}")) + "]";
    }

    // svr_event_list, keyed by event type: 1 running, 2 announced (preview_status), 3 the personal
    // milestones, 4 the recharge event.
    static void Events(int preview_status, long preview_begin)
    {
        Table("svr_event_list", "{\"0\":{\"basic\":" + Basic(0, 1, NOW - 100, NOW + 100, 99) + "},"
            + "\"1\":{\"basic\":" + Basic(1, 1, NOW - 100, NOW + 3600, 5) + ",\"result\":{\"self_result\":{\"id\":" + SELF + ",\"name\":\"me\",\"score\":250,\"rank\":5,\"sid\":1,\"al_short_name\":\"\"},"
            + "\"self_alliance_member\":[{\"uid\":1,\"score\":10,\"name\":\"b\",\"alpos\":1,\"exist\":1},{\"uid\":2,\"score\":30,\"name\":\"a\",\"alpos\":1,\"exist\":1},{\"uid\":3,\"score\":0,\"name\":\"c\",\"alpos\":1,\"exist\":1}]},"
            + "\"calc_score\":{\"score_type_list\":[[11,15000],[12]]},\"reward\":{\"goal_reward\":" + Tiers(0, 100, 300) + ",\"rank_reward\":[{\"from\":1,\"to\":1,\"reward\":[]},{\"from\":2,\"to\":10,\"reward\":[]}]}},"
            + "\"2\":{\"basic\":" + Basic(2, preview_status, preview_begin, NOW + 4000, 9) + "},"
            + "\"3\":{\"basic\":" + Basic(3, 1, NOW - 10, NOW + 100, 0) + ",\"calc_score\":{\"points_task_list\":[],\"reward_task_list\":["
            + "{\"target\":100,\"rule_id\":1,\"reward\":[]},{\"target\":300,\"rule_id\":2,\"reward\":[]},{\"target\":500,\"rule_id\":3,\"reward\":[]}]},"
            + "\"result\":{\"user_result\":{\"task_process\":300,\"task_start\":0,\"score\":42},\"self_alliance_member\":[]},\"reward\":{\"rank_reward\":[]}},"
            + "\"4\":{\"basic\":" + Basic(4, 1, NOW - 100, NOW + 100, 1) + ",\"goal_reward\":" + Tiers(0, 100, 300) + ",\"user_result\":{\"score\":150}}}");
    }

    [Fact]
    public void EventListGoalsRanksAndRechargeLevel()
    {
        Events((int)EVENT_STATUS.PREVIEW, NOW + 600);
        // Highest order first; type 0 is never listed.
        Assert.Equal(new[] { 2, 1, 4, 3 }, EventModel.GetEventBriefList().Select(e => e.m_event_type).ToArray());
        Assert.True(EventModel.EventIsGoing(1));
        Assert.False(EventModel.EventIsGoing(2));
        Assert.True(EventModel.HasGoningEvent());
        Assert.Equal(1, EventModel.GetNewActiveCount());
        // The nearest change: an end within 100 s comes before a start in 600 s.
        Assert.Equal(4, EventModel.GetLastestStatusChangeEventBrief().m_event_type);
        Assert.True(EventModel.RechargeEventIsGoing());

        // Goals reached by the player's score, the score rules, the members who scored, the rank tiers.
        EventDetail detail = EventModel.GetEventDetail(1);
        Assert.True(EventModel.EventDetailIsVaild(detail));
        Assert.Equal(new[] { true, false }, detail.m_goal_reward.Select(r => r.m_has_get).ToArray());
        Assert.Equal(300, detail.m_max_goal_point);
        Assert.False(EventModel.HasGetAllGoalRewards(detail.m_goal_reward));
        Assert.Equal(new[] { 1.5f, 1f }, detail.m_score_rule.Select(r => r.m_score).ToArray());
        Assert.Equal(new long[] { 2, 1 }, detail.m_al_member.Select(m => m.m_id).ToArray());
        Assert.Equal(2, EventModel.GetRankReward(detail.m_rank_reward, detail.m_result.m_rank).m_from);
        Assert.False(EventModel.EventDetailIsVaild(EventModel.GetEventDetail(7)));

        // The personal milestones: each target reached by the progress; the targets start from task_start.
        detail = EventModel.GetEventDetail(3);
        Assert.Equal(new[] { true, true, false }, detail.m_goal_reward.Select(r => r.m_has_get).ToArray());
        Assert.Equal(new long[] { 0, 100, 300, 500 }, MileStoneModel.GetGoalList().ToArray());
        Assert.Equal(42, MileStoneModel.GetPoints());

        // The recharge level is the tier the recharged amount falls in.
        detail = EventModel.GetEventDetail(4);
        Assert.Equal(150, detail.m_cur_score);
        Assert.Equal(2, detail.m_cur_level);

        // An announced event that starts is told once.
        Assert.False(EventModel.CheckEventTipsStatus().m_is_send_tips);
        Events((int)EVENT_STATUS.GOING, NOW - 5);
        EventBrief tip = EventModel.CheckEventTipsStatus();
        Assert.True(tip.m_is_send_tips);
        Assert.Equal(2, tip.m_event_type);
        Assert.False(EventModel.CheckEventTipsStatus().m_is_send_tips);
    }

    // A timed quest: [begin, cost, end, status (1 wait, 2 running, 3 finished, 5 auto finish), level, rewards].
    static string Quest(int status, int level)
    {
        return "[" + (NOW - 10) + ",0," + (NOW + 100) + "," + status + "," + level + ",[[3,1,100]]]";
    }

    [Fact]
    public void TimedQuestsSortByStatusAndCountWhatMayStartOrBeClaimed()
    {
        string list = "{\"refresh_time\":" + (NOW + 3600) + ",\"quest_list\":[" + string.Join(",", Quest(1, 1), Quest(2, 2), Quest(5, 3), Quest(4, 1), Quest(3, 1)) + "]}";
        Table("svr_time_quest_new", "{\"daily\":" + list + ",\"alliance\":" + list + ",\"vip\":" + list + "}");
        TimeQuest daily = QuestModel.GetTimeQuest(1);
        // Auto-finishing quests wait first; status 4 is not shown.
        Assert.Equal(new[] { 2, 0 }, daily.m_time_quest_list.m_waitstart_list.Select(q => q.m_idx).ToArray());
        Assert.True(daily.m_time_quest_list.m_waitstart_list[0].m_is_auto_finish);
        Assert.Equal(new[] { 1 }, daily.m_time_quest_list.m_running_list.Select(q => q.m_idx).ToArray());
        Assert.Equal(new[] { 4 }, daily.m_time_quest_list.m_finish_list.Select(q => q.m_idx).ToArray());
        Assert.Empty(daily.m_time_quest_list.m_unknow_list);
        Assert.Equal(1, QuestModel.GetTimeQuestDetailByIdx(1, 2).m_status);
        Assert.Single(QuestModel.GetTimeQuestDetailByIdx(1, 4).m_reward_list);

        // The alliance quests count only in an alliance, the VIP quests only while VIP is active.
        Table("svr_time_quest_idx", "{\"corn_mark\":[2,1,1],\"can_collect\":[0,1,0],\"mistery_gift\":{\"end_time\":0},\"end_time\":[" + (NOW + 100) + "," + (NOW + 200) + "," + (NOW + 300) + "]}");
        Assert.Equal(2, QuestModel.GetCanStartQuestCount());
        Assert.False(QuestModel.HasClaimQuest());
        Assert.Equal(NOW + 300, QuestModel.GetTimeQuestRunningEndTime(6));
        Table("svr_player", Player(9, NOW + 60));
        Assert.Equal(4, QuestModel.GetCanStartQuestCount());
        Assert.True(QuestModel.HasClaimQuest());
    }

    // A bounty goal of "base": [[progress, total, finished stages, start, stars], target type,
    // target id, target value, goal type, stage targets, stage rewards, display order, stars].
    static string Goal(int finished_stages, int order)
    {
        return "[[7,30,"+ finished_stages + ",0,1],10003,0,0,1,[5,10,20],[[[0,5,1],[3,1,100]]]," + order + ",[1,2,3]]";
    }

    [Fact]
    public void BountyStagesAndGoalsFollowStarsAndProgress()
    {
        Table("svr_bounty", "{\"has_bounty\":1,\"next_refresh_time\":" + (NOW + 600) + ",\"goal\":{\"get_star\":25,\"s_stage\":[10,20,30],"
            + "\"reward\":[[[0,5,1],[3,1,100]],[],[]]},\"base\":{\"7\":" + Goal(1, 2) + ",\"8\":" + Goal(3, 1) + "},\"finish_node\":[[8,3]]}");
        BountyDetail bounty = BountyModel.GetBountyDetail();
        Assert.Equal(new[] { 1, 1, 0 }, bounty.m_status_list.ToArray());
        Assert.Equal(2, bounty.m_cur_stage);
        Assert.Equal(30, bounty.m_total_star);
        Assert.False(bounty.m_finish);
        // Gold (resource) rewards come first.
        Assert.Equal((int)REWARD_TYPE.GOLD, bounty.m_reward_list[0][0].m_type);

        // Goals in display order; an unfinished goal's bar runs to its next stage's target.
        Assert.Equal(new[] { 8, 7 }, bounty.m_goals_list.Select(g => g.m_id).ToArray());
        Assert.True(bounty.m_goals_list[0].m_finish);
        Assert.Equal(2, bounty.m_goals_list[0].m_cur_stage_idx);
        Assert.False(bounty.m_goals_list[1].m_finish);
        Assert.Equal(10, bounty.m_goals_list[1].m_cur_total_progress);
        Assert.True(BountyModel.HasCompleteTask());
        Assert.Equal(NOW + 600, BountyModel.GetNextRefreshTime());

        // Once every stage's stars are in, the bounty is finished and the stage stays on the last.
        Table("svr_bounty", "{\"has_bounty\":1,\"next_refresh_time\":0,\"goal\":{\"get_star\":30,\"s_stage\":[10,20,30],\"reward\":[]},\"base\":{}}");
        bounty = BountyModel.GetBountyDetail();
        Assert.True(bounty.m_finish);
        Assert.Equal(2, bounty.m_cur_stage);
        Assert.Equal(long.MaxValue, BountyModel.GetNextRefreshTime());
    }
}
