using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The alliance part's rules as its windows use them: contacts and their letter groups, what the
/// chat shows (black list, whispers, time marks, unread counts) and the alliance buildings' status
/// and build figures. Tables are put where the program reads them, as the server hands them.
/// </summary>
public class AllianceTests : IDisposable
{
    const int SELF = 100;
    const long NOW = 1700000000;

    public AllianceTests()
    {
        Reset();
        Table("svr_player", "{\"uid\":" + SELF + ",\"uname\":\"me\",\"aid\":9,\"level\":5}");
    }

    // The models read the emptied tables again, so nothing of this test stays in them.
    public void Dispose()
    {
        Reset();
        BlackListModel.Init();
        ChatChannelModel.Init();
        ContactsModel.Initialize();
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
        ActionModel.Clear();
        TimerManager.SetGameTime(NOW);
        Table("doc_label", "{\"1\":{\"info\":\"ok\"}}");
    }

    static void Table(string name, string json)
    {
        DataManager.SetTable(name, new JSONObject(json));
    }

    // A table's update as DataManager announces it once the server has sent the table.
    static void Update(string name, string json)
    {
        Table(name, json);
        MsgManager.Broadcast(MsgHelper.Action("data", "action_" + name + "_update"), new Hashtable());
    }

    // A friend entry: [uid, name, aid, alliance name, alliance nick, kingdom, avatar, mark, favour, channel].
    static string Friend(int uid, string name, string mark = "", int favour = 0)
    {
        return "[" + uid + ",\"" + name + "\",0,\"\",\"\",1,0,\"" + mark + "\"," + favour + ",\"indiv_" + uid + "\"]";
    }

    [Fact]
    public void ContactsKeepMarksAndFavouritesAndGroupByLetter()
    {
        ContactsModel.Initialize();
        Table("game_basic", "[" + string.Join(",", Enumerable.Range(0, 200).Select(i => i == 166 ? 4 : 0)) + "]");
        Update("svr_friend_list", "[" + Friend(1, "bob") + "," + Friend(2, "alice", "Zed", 1) + "," + Friend(3, "7up") + "," + Friend(4, "Éva") + "]");
        Assert.Equal(4, ContactsModel.GetFriendCount());
        Assert.True(ContactsModel.IsFriendFull());
        Assert.Equal("Zed", ContactsModel.GetFriendByUID(2).m_show_name);

        // Favourites first under "*", then letters, then the rest under "#" (letters before digits).
        Dictionary<string, List<Friend>> groups = ContactsModel.GetFriendDicSortedByLetter();
        Assert.Equal(new[] { "*", "B", "Z", "#" }, groups.Keys.ToArray());
        Assert.Equal(2, groups["*"][0].m_id);
        Assert.Equal(new long[] { 4, 3 }, groups["#"].Select(f => f.m_id).ToArray());

        // A change of a friend keeps the player's own mark and favour; a removal drops the friend.
        Update("svr_contacts_status", "{\"channel_type\":3,\"status_type\":3,\"info\":" + Friend(2, "alice2") + "}");
        Friend alice = ContactsModel.GetFriendByUID(2);
        Assert.Equal("alice2", alice.m_name);
        Assert.Equal("Zed", alice.m_mark);
        Assert.True(alice.m_is_favor);
        Assert.Equal("Zed", alice.m_show_name);
        Update("svr_contacts_status", "{\"channel_type\":3,\"status_type\":2,\"info\":" + Friend(1, "bob") + "}");
        Assert.False(ContactsModel.IsFriend(1));
        Assert.False(ContactsModel.IsFriendFull());

        // The friend request badge stops at 99.
        Table("svr_invite_list", "[" + string.Join(",", Enumerable.Range(1000, 120).Select(i => "[" + i + ",\"p\",0,0,\"\",\"\",1]")) + "]");
        Assert.Equal(120, ContactsModel.GetFriendRequestCount());
        Assert.Equal(99, ContactsModel.GetFriendRequestShowNum());
    }

    // A chat message: [tick, seq, client time, type (2 chat), language, content, target language,
    // translation, "uid,name,aid,alname,alnick,kingdom,title,vip,icon,is_vip", translatable, whisper, whisper target].
    static JSONObject Msg(long tick, int uid, long client_time = 0, string whisper_to = null)
    {
        return new JSONObject("[" + tick + "," + tick + "," + client_time + ",2,0,\"hi\",-1,\"\",\"" + uid + ",p" + uid + ",9,,,1,,0,0,0\",0,"
            + (whisper_to == null ? "0,\"\"" : "1,\"" + whisper_to + "\"") + "]");
    }

    [Fact]
    public void ChatHidesBlockedPlayersAndOthersWhispersAndCountsUnread()
    {
        // The black list skips entries without a player.
        Table("svr_blacklist", "[[7,0,\"troll\",0],[0,0,\"\",0]]");
        BlackListModel.Init();
        Assert.True(BlackListModel.IsInBlackList(7));
        Assert.Single(BlackListModel.GetBlackListBriefList());
        ChatChannelModel.Init();

        // A blocked player is hidden in the alliance channel but not in the kingdom's.
        ChatDetail alliance = new ChatDetail("alliance_9");
        Assert.False(alliance.InsertMsgData(Msg(1000000, 7)).m_is_show);
        Assert.True(alliance.InsertMsgData(Msg(2000000, 8)).m_is_show);
        Assert.Equal(new[] { 8 }, alliance.GetAndClearIncChatList().Select(c => c.m_user_id).ToArray());
        ChatDetail kingdom = new ChatDetail("kingdom_1");
        Assert.True(kingdom.InsertMsgData(Msg(1000000, 7)).m_is_show);

        // A whisper shows only to its target; the time shows again after more than 300 s.
        Assert.False(kingdom.InsertMsgData(Msg(2000000, 8, 0, "someone")).m_is_show);
        Chat to_me = kingdom.InsertMsgData(Msg(3000000, 8, 0, "me"));
        Assert.True(to_me.m_is_show);
        Assert.False(to_me.m_need_show_time);
        Assert.True(kingdom.InsertMsgData(Msg(400000000, 8)).m_need_show_time);

        // The player's own message, sent and then echoed by the server, is listed once.
        Chat sent = new Chat { m_client_time = 500000000, m_tick_time = 500000000, m_user_id = SELF, m_is_show = true };
        kingdom.SendNewMsg(sent);
        Assert.True(kingdom.InsertMsgData(Msg(500000001, SELF, 500000000)).m_is_self);
        Assert.Equal(4, kingdom.GetAllChatList().Count);

        // Unread messages of a channel: its newest sequence less what was read, never below 0.
        Update("svr_channel_list", "[{\"channel_id\":\"indiv_8\",\"channel_type\":3,\"read_seq\":4,\"newest_msg_seq\":10},"
            + "{\"channel_id\":\"group_3\",\"channel_type\":4,\"read_seq\":12,\"newest_msg_seq\":10}]");
        Assert.Equal(6, ChatChannelModel.GetFriendChannelUnreadNum());
    }

    // One alliance building of game_alliance_building: attribute a0..a13 (a3 its type, a7 its top
    // level), per level the build time and what the build asks for (r0), what activating asks for
    // (r1), its donation (r2) and its buffs (b).
    const string BUILDING = "{\"2\":{\"a\":{\"a0\":2,\"a1\":1,\"a2\":0,\"a3\":1,\"a4\":1,\"a5\":1,\"a6\":1,\"a7\":2,\"a8\":0,\"a9\":0,\"a10\":0,\"a11\":0,\"a12\":0,\"a13\":0},"
        + "\"b\":[{},{}],\"r\":{\"r0\":[{\"a0\":600,\"a1\":[[65,0,1000],[9,0,LV]]},{\"a0\":900,\"a1\":[[65,0,2000]]}],\"r1\":[[],[]],\"r2\":[0,0]}}}";

    // The alliance's building as svr_al_building holds it: [id, aid, level, sid, pos, expire, init
    // state, server status, donated points, upgrade points, builder, builder name, queue, troops].
    static void SvrBuilding(int level, int init_state, int status)
    {
        Table("svr_al_building", "{\"2\":[2,9," + level + ",1,0,0," + init_state + "," + status + ",300,0,0,\"\",0,0]}");
    }

    [Fact]
    public void AllianceBuildingStatusFollowsTheServerAndTheRequirements()
    {
        Table("game_alliance_building", BUILDING.Replace("LV", "5"));
        Table("svr_buff", "[" + string.Join(",", Enumerable.Range(0, 400).Select(i => i == 381 ? 2000 : 0)) + "]");

        // Not on the server yet: it can be activated.
        AllianceBuildingDetail detail = AllianceBuildingModel.GetAllianceBuildingDetailById(2);
        Assert.Equal(1, detail.m_client_building_status);
        Assert.False(detail.m_has_in_server);

        SvrBuilding(0, 0, 1);
        Assert.Equal(2, AllianceBuildingModel.GetAllianceBuildingDetailById(2).m_client_building_status);
        Assert.Equal(1, AllianceBuildingModel.GetCanDonateNum());

        // Donations count toward the points asked and never block the build; the build time is
        // shortened by the build speed buff (600 s at +20% is 500 s).
        SvrBuilding(0, 0, 2);
        detail = AllianceBuildingModel.GetAllianceBuildingDetailById(2);
        Assert.Equal(4, detail.m_client_building_status);
        Assert.Equal(1000, detail.m_need_donate_point);
        Assert.Equal(300, detail.m_build_requirement_list[0].m_own);
        Assert.Equal(500, detail.m_build_time);
        Assert.Equal(1, AllianceBuildingModel.GetTargetLevel(detail));
        Table("game_alliance_building", BUILDING.Replace("LV", "6"));
        GameData.Init();
        Assert.Equal(3, AllianceBuildingModel.GetAllianceBuildingDetailById(2).m_client_building_status);

        SvrBuilding(0, 0, 3);
        Assert.Equal(5, AllianceBuildingModel.GetAllianceBuildingDetailById(2).m_client_building_status);

        // A built level that is not set up again is rebuilt at that level, from that level's row.
        SvrBuilding(1, 0, 0);
        detail = AllianceBuildingModel.GetAllianceBuildingDetailById(2);
        Assert.True(AllianceBuildingModel.AllianceBuildingNeedReBuild(detail));
        Assert.Equal(1, AllianceBuildingModel.GetTargetLevel(detail));
        Assert.Equal(1, detail.m_next_level);

        // At its top level and set up it stands finished, whatever the server status.
        SvrBuilding(2, 1, 2);
        Assert.Equal(6, AllianceBuildingModel.GetAllianceBuildingDetailById(2).m_client_building_status);
    }

    // A technique of game_alliance_research: a0 id, a1 display order, a2 category, a3 listed; per
    // level its research time and the tech points it asks (r0), activation (r1), donation (r2).
    static string Research(int id, int order, int listed)
    {
        return "\"" + id + "\":{\"a\":{\"a0\":" + id + ",\"a1\":" + order + ",\"a2\":1,\"a3\":" + listed + ",\"a4\":0,\"a5\":0,\"a6\":0},\"b\":[{},{}],"
            + "\"r\":{\"r0\":[{\"a0\":3600,\"a1\":[[66,0,500]]},{\"a0\":7200,\"a1\":[[66,0,900]]}],\"r1\":[[],[]],\"r2\":[0,0]}}";
    }

    [Fact]
    public void AllianceResearchShowsLevelProgressAndRunningResearch()
    {
        Table("game_alliance_research", "{" + Research(101, 2, 1) + "," + Research(102, 1, 1) + "," + Research(103, 0, 0) + "}");
        Table("svr_buff", "[" + string.Join(",", Enumerable.Range(0, 400).Select(i => i == 382 ? 2000 : 0)) + "]");
        // The alliance's techniques: [progress, tech points, status change time, level].
        Table("svr_al_research", "{\"101\":[1,250,1000,1],\"102\":[3,0,500,0]}");

        // Listed techniques of a category in display order; at level 1 the next level's row counts.
        List<AllianceResearchBrief> list = AllianceResearchModel.GetResearchBriefListByCategory(1);
        Assert.Equal(new[] { 102, 101 }, list.Select(r => r.m_id).ToArray());
        AllianceResearchBrief donating = list[1];
        Assert.Equal((int)AllianceResearchProgress.Donateing, donating.m_progress_status);
        Assert.Equal(2, donating.m_next_level);
        Assert.Equal(900, donating.m_need_tech_point);
        Assert.Equal(250, donating.m_curr_tech_point);
        Assert.Equal(6000, donating.m_upgrade_time);
        Assert.Equal(1, AllianceResearchModel.GetCanDonateResearchNum());

        // "Researching" without a running research action falls back; one slot stays free.
        Assert.Equal(0, list[0].m_progress_status);
        Assert.Equal(1, AllianceResearchModel.GetResearchSlotNum());
        Assert.True(AllianceResearchModel.HasIdleResearchingSlot());

        // With the alliance's research action running, it shows as running and takes the slot.
        string basic = "900,1,0,9,0,0,9," + (NOW - 100) + ",3000," + (NOW + 2900) + ",91,1,0,0,0,0,0,1,0,1,1,1,1";
        Table("svr_al_action_list", "{\"900\":{\"basic\":[" + basic + "],\"name_info\":{\"source\":[\"\",\"\",\"\",\"\"],\"target\":[\"\",\"\",\"\",\"\"]},\"param\":{\"id\":102,\"target_lv\":1}}}");
        AllianceResearchBrief running = AllianceResearchModel.GetResearchBrief(102);
        Assert.Equal((int)AllianceResearchProgress.Researching, running.m_progress_status);
        Assert.Equal(900, running.m_action_id);
        Assert.Equal(NOW + 2900, running.m_end_time);
        Assert.False(AllianceResearchModel.HasIdleResearchingSlot());
        Assert.Equal(0, AllianceResearchModel.GetCanStartResearchNum());
    }
}
