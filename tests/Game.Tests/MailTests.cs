using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The mail part's rules as the mail windows use them: the main list and its unread counters, the
/// operations on a thread (read, delete, reward) and how they reach the main list's brief, and the
/// battle report parsing that the report list shows.
/// </summary>
public class MailTests : IDisposable
{
    const int SELF = 100;
    const long NOW = 1700000000;

    public MailTests()
    {
        Reset();
        DataManager.SetTable("svr_player", new JSONObject("{\"uid\":" + SELF + ",\"uname\":\"me\",\"aid\":0}"));
        MailModel.Init();
        ReportModel.Init();
    }

    public void Dispose()
    {
        Reset();
        MailModel.Init();
        ReportModel.Init();
        MsgManager.RemoveAllListener();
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
        // Labels come from doc_label once it is there; a label it lacks shows as "label" + id.
        DataManager.SetTable("doc_label", new JSONObject("{\"1\":{\"info\":\"ok\"}}"));
    }

    // One mail as the server sends it: base [id, time, send type, sender, sender name, receiver,
    // receiver aid, doc id, display type, args, ...], read/star/collect flags and its rewards.
    static string Mail(long id, int display_type, bool read, bool star = false, bool reward = false, bool collect = false)
    {
        return "{\"base\":[" + id + "," + NOW + ",2,0,\"\"," + SELF + ",0,0," + display_type
            + ",[],\"\",0,0,\"me\",\"\",0,0,0,-1,-1],\"text\":{\"title\":\"t" + id + "\",\"content\":\"c\",\"url\":\"\",\"jmp_type\":0}"
            + ",\"reward\":" + (reward ? "[[1,1,100]]" : "[]") + ",\"collect\":" + (collect ? 1 : 0)
            + ",\"read\":" + (read ? 1 : 0) + ",\"star\":" + (star ? 1 : 0) + "}";
    }

    static string Thread(string head_mail, int unread, int total)
    {
        return "{\"head_mail\":" + head_mail + ",\"unread_num\":" + unread + ",\"total_num\":" + total + "}";
    }

    static void LoadMainList(int page, int total, int unread, params string[] threads)
    {
        DataManager.SetTable("svr_mail_total_list", new JSONObject("{\"cur_page\":" + page + ",\"total_num\":" + total
            + ",\"unread_num\":" + unread + ",\"entries\":[" + string.Join(",", threads) + "]}"));
        MailModel.CheckAndUpdateMailTotalList();
    }

    static MailBrief Brief(int index)
    {
        return MailModel.GetMainMailList().m_mail_brief_list[index];
    }

    [Fact]
    public void MainListKeepsRewardsStarsAndUnreadCountsInStep()
    {
        // The status table: the first one only sets the newest id, a later new id is new mail.
        DataManager.SetTable("svr_stat", new JSONObject("{\"mail_newest_id\":5,\"has_mail\":1,\"unread_mail\":4,\"mail_music\":1}"));
        Assert.False(MailModel.UpdateStatus());
        DataManager.SetTable("svr_stat", new JSONObject("{\"mail_newest_id\":6,\"has_mail\":1,\"unread_mail\":4,\"mail_music\":1}"));
        Assert.True(MailModel.UpdateStatus());
        Assert.Equal(4, MailModel.GetUnreadMailNum());
        Assert.True(MailModel.MainMailListFirstPageIsNeedUpdate());

        LoadMainList(1, 45, 4, Thread(Mail(11, 2, false, reward: true), 3, 3), Thread(Mail(21, 6, true, star: true, reward: true, collect: true), 1, 2));
        Assert.Equal(2, MailModel.GetMainMailList().m_mail_brief_list.Count);
        Assert.True(Brief(0).m_has_reward);
        Assert.False(Brief(0).m_has_read);
        Assert.False(Brief(1).m_has_reward);
        Assert.True(Brief(1).m_star);
        Assert.Equal(6, MailModel.GetMailTypeInMailTotalList(21));
        Assert.Equal(-1, MailModel.GetMailTypeInMailTotalList(99));
        // 45 mails and pages of 20: another page is there to fetch.
        Assert.True(MailModel.MainMailListNewPageIsNeedUpdate());

        // Reading a whole thread takes its unread mails off the list's and the global counters.
        MailModel.MainMailListRead(new List<long> { 11 }, false);
        Assert.Equal(0, Brief(0).m_unread_num);
        Assert.True(Brief(0).m_has_read);
        Assert.Equal(1, MailModel.GetMainMailList().m_unread_num);
        Assert.Equal(1, MailModel.GetUnreadMailNum());
        Assert.False(MailModel.HasUnreadInMainList(11));
        Assert.True(MailModel.HasUnreadInMainList(21));

        // Unstarring a whole thread that was never fetched takes the star off its brief.
        MailModel.MainMailListUnStar(new List<long> { 21 });
        Assert.False(Brief(1).m_star);

        // A later page is appended, page 1 starts the list over.
        LoadMainList(2, 45, 1, Thread(Mail(31, 6, true), 0, 1));
        Assert.Equal(3, MailModel.GetMainMailList().m_mail_brief_list.Count);
        LoadMainList(1, 1, 0, Thread(Mail(41, 6, true), 0, 1));
        Assert.Single(MailModel.GetMainMailList().m_mail_brief_list);
        Assert.False(MailModel.MainMailListNewPageIsNeedUpdate());
    }

    [Fact]
    public void ThreadOperationsSpareStarredAndUnclaimedMailAndReachTheBrief()
    {
        LoadMainList(1, 1, 2, Thread(Mail(11, 2, false, reward: true), 2, 3));
        DataManager.SetTable("svr_mail_detail_list", new JSONObject("{\"cur_page\":1,\"total_num\":3,\"unread_num\":2,\"entries\":["
            + Mail(11, 2, false, reward: true) + "," + Mail(12, 2, true, star: true) + "," + Mail(13, 2, false) + "]}"));
        MailModel.CheckAndUpdateMailDetailList();
        DetailMailList thread = MailModel.GetDetailMailList(2);
        Assert.Equal(3, thread.m_mail_detail_list.Count);
        Assert.False(MailModel.DetailMailListIsNeedUpdate(Brief(0)));

        // Neither a starred mail nor one whose reward is not claimed can be deleted.
        Assert.False(MailModel.DetailMailListDelete(2, new List<long> { 12 }));
        Assert.False(MailModel.DetailMailListDelete(2, new List<long> { 11 }));
        Assert.Equal(3, MailModel.GetDetailMailList(2).m_mail_detail_list.Count);

        // Claiming the only reward of the thread clears the brief's reward mark.
        MailModel.CacheCollectMailReward(thread.m_mail_detail_list[0]);
        Assert.True(MailModel.GetDetailMailList(2).m_mail_detail_list[0].m_has_collect_reward);
        Assert.False(Brief(0).m_has_reward);

        // Reading single mails counts the brief's and the list's unread mails down one by one.
        MailModel.DetailMailListRead(2, new List<long> { 11, 13 }, false);
        Assert.Equal(0, MailModel.GetDetailMailList(2).m_unread_num);
        Assert.Equal(0, Brief(0).m_unread_num);
        Assert.Equal(0, MailModel.GetMainMailList().m_unread_num);

        // Once claimed the head mail goes; the brief then stands for the new head mail.
        Assert.True(MailModel.DetailMailListDelete(2, new List<long> { 11 }));
        Assert.Equal(2, MailModel.GetDetailMailList(2).m_mail_detail_list.Count);
        Assert.Equal(12, Brief(0).m_id);
        Assert.Equal(2, Brief(0).m_total_num);
        Assert.True(MailModel.DetailMailListDelete(2, new List<long> { 13 }));
        Assert.Equal(1, Brief(0).m_total_num);
    }

    // A report as the server sends it: base [id, time, type, result], from/to [user, city, alliance,
    // wild type, wild level, tile type, server, kingdom], and the names of both sides.
    static JSONObject Report(long id, int type, int result, int source_uid, int target_uid)
    {
        return new JSONObject("{\"base\":[" + id + "," + NOW + "," + type + "," + result + "],\"read\":0,\"has_content\":0,\"content\":{}"
            + ",\"from\":[" + source_uid + ",0,0,7,0,0,1,1],\"to\":[" + target_uid + ",0,0,7,0,0,1,1]"
            + ",\"name_info\":[\"attacker\",\"a_city\",\"\",\"\",\"defender\",\"d_city\",\"\",\"\"]}");
    }

    [Fact]
    public void ReportResultIsShownFromThePlayersSide()
    {
        // An attack (type 0) the player made and won.
        ReportDetail rd = new ReportDetail();
        Assert.True(ReportModel.ParseReportDetail(Report(1, 0, 0, SELF, 200), ref rd));
        Assert.Equal(1, rd.m_category);
        Assert.Equal(0, rd.m_result);
        Assert.True(rd.m_is_self_active);
        Assert.Equal(REPORT_DISPLAY_TYPE.ATTACK, rd.m_display_type);
        Assert.Equal("d_city", rd.m_target_city_name);

        // The same attack seen by its target: the attacker's win is the player's loss.
        rd = new ReportDetail();
        Assert.True(ReportModel.ParseReportDetail(Report(2, 0, 0, 200, SELF), ref rd));
        Assert.Equal(2, rd.m_category);
        Assert.Equal(1, rd.m_result);
        Assert.False(rd.m_is_self_active);

        // An occupation (type 4) has its own category and keeps its result.
        rd = new ReportDetail();
        Assert.True(ReportModel.ParseReportDetail(Report(3, 4, 0, SELF, 0), ref rd));
        Assert.Equal(3, rd.m_category);
        Assert.Equal(REPORT_DISPLAY_TYPE.OCCUPY, rd.m_display_type);

        Assert.False(ReportModel.IsInvalidReport(0));
        Assert.True(ReportModel.IsInvalidReport(2));

        // The report list: the group counts come from the entry, the type from the head report.
        DataManager.SetTable("svr_report_total_list", new JSONObject("{\"cur_page\":1,\"total_num\":1,\"unread_num\":1,\"entries\":[{\"head_report\":"
            + Report(2, 0, 0, 200, SELF).ToString() + ",\"unread_num\":1,\"total_num\":4}]}"));
        ReportModel.CheckAndUpdateReportTotalList();
        Assert.Equal(0, ReportModel.GetReportTypeInReportTotalList(2));
        Assert.Equal(-1, ReportModel.GetReportTypeInReportTotalList(1));
    }
}
