using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The hero part's rules as the lord, knight, skill, title, castle skin and loading windows read
// them: the player's svr_* tables and the game_* tables are put where the program reads them.
public class HeroTests
{
    const long NOW = 1000000;

    static void Reset()
    {
        Engine.Reset();
        MsgManager.RemoveAllListener();
        DataManager.WRITE_PROTOCOL = false;
        DataManager.Init();
        DataManager.SetTable("svr_unused", new JSONObject("{}"));
        GameData.Init();
        DocmData.Init();
        GuideModel.Init();
        PlayerModel.Clear();
        ActionModel.Clear();
        TitleManager.UnInit();
        CastleSkinModel.Init();
        TimerManager.SetGameTime(NOW);
    }

    static void Table(string name, string json)
    {
        DataManager.SetTable(name, new JSONObject(json));
    }

    static string Ints(int count, params (int id, int val)[] set)
    {
        int[] list = new int[count];
        foreach (var s in set) list[s.id] = s.val;
        return "[" + string.Join(",", list) + "]";
    }

    /// svr_player: the lord at `level` with `exp` in all, with the fields ParsePlayerDetail reads.
    static void Player(int level, long exp, string extra = "")
    {
        Table("svr_player", "{\"uid\":7,\"sid\":1,\"ksid\":1,\"csid\":1,\"uname\":\"lord\",\"alname\":\"\",\"al_nick_name\":\"\",\"aid\":0," +
            "\"alpos\":0,\"req_al\":0,\"utime\":0,\"status\":0,\"exp\":" + exp + ",\"level\":" + level + ",\"force\":0,\"force_got\":0," +
            "\"force_kill\":0,\"al_stat\":[0,0,0,0,0],\"vip_point\":0,\"vip_level\":1,\"vip_stage\":1,\"vip_etime\":0,\"avatar\":1," +
            "\"city_pos\":1230456,\"age\":1,\"doubloon\":0,\"can_invite\":1,\"has_dragon\":0" + extra + "}");
        PlayerModel.Clear();
    }

    [Fact]
    public void LordLevelsUpAsFarAsItsExpReachesUpToTheTop()
    {
        Reset();
        // levels 1..4 need 0, 100, 300 and 600 exp in all and give 0, 1, 3, 6 skill points
        Table("game_lord_exp", "[[0,0,0],[0,0,0],[100,1,0],[300,3,0],[600,6,0]]");
        Player(2, 350);
        PlayerDetail lord = PlayerModel.GetSelfPlayerDetail();
        Assert.Equal((300L, 200L, 250L, 4), (lord.m_level_up_exp, lord.m_next_level_exp, lord.m_cur_level_exp, lord.m_top_level));
        Assert.True(PlayerModel.CanLevelUp());
        Assert.False(PlayerModel.CanLevelUpMoreTimes());
        Assert.Equal(3, PlayerModel.GetAvailableMaxLevel());

        // enough for two levels and more: stops at the top
        Player(2, 700);
        Assert.True(PlayerModel.CanLevelUpMoreTimes());
        Assert.Equal(4, PlayerModel.GetAvailableMaxLevel());
        // at the top there is no more to gain
        Player(4, 700);
        Assert.False(PlayerModel.CanLevelUp());
        Assert.Equal((600L, 600L), (PlayerModel.GetSelfPlayerDetail().m_next_level_exp, PlayerModel.GetSelfPlayerDetail().m_cur_level_exp));
        Player(2, 250);
        Assert.False(PlayerModel.CanLevelUp());

        // skill points a level brings, and from one level to another
        Assert.Equal(2, HeroModel.GetNextLevelSkillPoint(2));
        Assert.Equal(5, HeroModel.GetSkillPoints(2, 4));
        Assert.Equal(int.MaxValue, HeroModel.GetNextLevelSkillPoint(4));
    }

    [Fact]
    public void KnightLevelFollowsItsExpAndMaxLevelKnightsListLast()
    {
        Reset();
        // levels need 0, 100, 300, 600 exp; knights top out at level 3; salary is the reward's num
        Table("game_basic", Ints(200, (107, 3)));
        Table("game_knight_exp", "[[0,0,[[0,0,1]]],[100,0,[[0,0,2]]],[300,0,[[0,0,3]]],[600,0,[[0,0,4]]]]");
        Table("game_knight", "{\"a\":{\"a0\":0,\"a1\":0,\"a2\":0},\"b\":[[120,50,0,1]]}");
        // knight 0: 150 exp, idle; knight 1: 350 exp, assigned to post 2; knight 2: 900 exp (max)
        Table("svr_knight_list", "[[0,0,0,150,0],[1,2,2,350,0],[2,0,0,900,0]]");

        KnightDetail first = KnightModel.GetKnightDetail(0);
        Assert.Equal((1, 50, 200, 2), (first.m_level, first.m_cur_exp, first.m_level_up_exp, first.m_salary));
        Assert.True(first.m_can_level_up);
        Assert.Equal(0.5f, first.m_march_buff_brief.Single().m_num);    // 50 a level, in hundredths
        KnightDetail top = KnightModel.GetKnightDetail(2);
        Assert.Equal((3, 300, 4), (top.m_level, top.m_cur_exp, top.m_salary));
        Assert.False(top.m_can_level_up);
        Assert.Equal(int.MaxValue, top.m_level_up_exp);

        // most exp first, but a knight at the cap goes last
        Assert.Equal(new[] { 1, 0, 2 }, KnightModel.GetKnightList().Select(k => k.m_id));
        Assert.Equal(1, KnightModel.GetAssignKnightList().Single().m_id);
        Assert.Equal(new[] { 2, 0 }, KnightModel.GetUnAssignKnightList().Select(k => k.m_id));
    }

    [Fact]
    public void LordSkillsUnlockByRequirementAndStopAtTheirTopPoint()
    {
        Reset();
        // skill 1: 3 points, each needing lord level 1, 5, 10; buff 300 gives 1%, 2.5%, 5%
        // skill 2: 2 points, the first needing lord level 20
        string skill(int top, string levels) => "{\"a\":{\"a0\":" + top + ",\"a1\":0},\"r\":{\"r0\":[" + levels + "]}," +
            "\"b\":{\"b0\":[{\"300\":[300,100,0,1]},{\"300\":[300,250,0,1]},{\"300\":[300,500,0,1]}]}}";
        string need(int level) => "{\"a0\":0,\"a1\":[[9,0," + level + "]]}";
        Table("game_lord_skill", "{\"1\":" + skill(3, need(1) + "," + need(5) + "," + need(10)) + ",\"2\":" + skill(2, need(20) + "," + need(20)) + "}");
        Table("game_lord_show_skill", "{\"0\":{\"a\":1},\"1\":{\"a\":2}}");
        Table("svr_lord_skill", "{\"1\":1}");
        Table("svr_buff", Ints(501, (204, 5)));     // 5 points earned
        Player(10, 0);

        List<HeroSkillBrief> tree = HeroSkillModel.GetHeroSkillBriefList();
        Assert.Equal((int)HeroSkillBrief.Status.AVAILABLE, tree[0].m_status);
        Assert.Equal((1, 2, 4), (tree[0].m_cur_point, tree[0].m_next_point, tree[0].m_remain_point));
        Assert.Equal((1f, 2.5f), (tree[0].m_cur_point_buff_value, tree[0].m_next_point_buff_value));
        Assert.Equal((int)HeroSkillBrief.Status.LOCKED, tree[1].m_status);

        // the lord reaches level 20: skill 2 opens and is reported as newly unlocked
        Player(20, 0);
        List<HeroSkillBrief> later = HeroSkillModel.GetHeroSkillBriefList();
        Assert.Equal(2, HeroSkillModel.GetUnlockSkillList(tree, later, -1).Single().m_id);

        // a skill at its top point is learned and shows no further point
        Table("svr_lord_skill", "{\"1\":3}");
        HeroSkillBrief full = HeroSkillModel.GetHeroSkillBrief(1, 0);
        Assert.Equal((int)HeroSkillBrief.Status.LEARNED, full.m_status);
        Assert.Equal((3, 5f), (full.m_next_point, full.m_next_point_buff_value));
        Assert.Equal(2, full.m_remain_point);
    }

    [Fact]
    public void TitlesAreKeptInDisplayOrderAndFillTheirKingdomSlots()
    {
        Reset();
        Player(10, 0);
        // kingdom titles 2 and 3 (3 shows first), 4 never given; one title of the kingdom table
        string title(int order) => "{\"type\":" + (int)TITLE_TYPE.KINGDOM + ",\"time\":86400,\"display_order\":" + order +
            ",\"effect\":" + (int)TITLE_EFFECT_TYPE.POSITIVE + ",\"buff\":{\"50\":[50,1000,0,1]}}";
        Table("game_title_new", "{\"2\":" + title(2) + ",\"3\":" + title(1) + ",\"4\":" + title(3) + "}");
        Table("game_kingdom_title_new", "{\"1\":" + title(1) + "}");
        string award(int title_id, int uid, string name, int kid) => "[" + title_id + "," + uid + ",0,\"AL\",\"" + name + "\"," + NOW + ",0,1," + kid + ",0,0,0]";
        // awards from server 1: alice holds title 2, bob title 3, both of kingdom 1
        Table("svr_all_title_info", "{\"1\":[" + award(2, 100, "alice", 1) + "," + award(3, 101, "bob", 1) + "]}");
        TitleManager.UpdateAllPlayerTitle();

        Assert.Equal(new[] { 3, 2 }, TitleManager.GetEntitledPlayerTitleListByPlayerKid(1).Select(t => t.m_info.m_id));
        Assert.Equal(TITLE_TYPE.KINGDOM, TitleManager.GetTitleTypeByTitleId(2));
        Assert.Equal(TITLE_TYPE.ALL, TitleManager.GetTitleTypeByTitleId(99));
        List<TitleDetail> slots = TitleManager.GetEntitlePlayerTitleList(1, TITLE_TYPE.KINGDOM);
        Assert.Equal(9, slots.Count);                                    // titles 2 to 10
        Assert.Equal(("alice", "bob"), (slots[0].m_owner.m_name, slots[1].m_owner.m_name));
        Assert.Equal(4, slots[2].m_info.m_id);                          // given to no one
        Assert.Null(slots[2].m_owner);
        Assert.Equal(20, slots[0].m_info.m_display_order);        // order 2, in tens

        // an update of the same title from the same source replaces the holder
        Table("svr_all_title_info_inc", "{\"1\":[" + award(3, 105, "dave", 1) + "]}");
        TitleManager.UpdateAllPlayerTitle_Inc();
        Assert.Equal("dave", TitleManager.GetEntitlePlayerTitleList(1, TITLE_TYPE.KINGDOM)[1].m_owner.m_name);
        Assert.Empty(TitleManager.GetEntitledPlayerTitleListByPlayerUid(101));

        // a packed id: the title in the low bits, its source server from bit 32
        TitleDetail packed = TitleManager.GetPlayerTitleDetailByLongId((1L << 32) | 3);
        Assert.Equal((3, 1), (packed.m_info.m_id, packed.m_source.m_sid));
    }

    [Fact]
    public void CastleSkinsListTheDefaultThenOwnedThenPurchasable()
    {
        Reset();
        Player(10, 0, ",\"castle_level\":2");
        Table("game_castle_skin", "[100,101,102]");         // the default skin of each castle level
        string item(int id, int version, int iap) => "{\"a0\":" + id + ",\"a1\":604800,\"a2\":" + version + ",\"b\":{},\"p\":" + iap + "}";
        Table("game_city_skin_item", "{\"1\":" + item(200, 1, 5) + ",\"2\":" + item(201, 2, 6) + ",\"3\":" + item(202, 3, 0) + "}");
        string owned(int id, int idx, long end) => "{\"id\":" + id + ",\"idx\":" + idx + ",\"end\":" + end + ",\"last\":0,\"begin\":" + (NOW - 10) + ",\"buff\":[]}";
        // skin 200 for a while, 203 for good (in use), 204 run out
        Table("svr_castle_image_new", "{\"cur_image_idx\":2,\"new_image_idx\":[],\"image_list\":[" +
            owned(200, 1, NOW + 100) + "," + owned(203, 2, 0) + "," + owned(204, 3, NOW - 1) + "]}");

        List<CastleSkin> mine = CastleSkinModel.GetUserCastleSkinList();
        Assert.Equal(new[] { 101, 200, 203 }, mine.Select(s => s.m_id));
        Assert.Equal(new[] { false, false, true }, mine.Select(s => s.m_is_using));
        Assert.Equal(203, CastleSkinModel.GetCurCastleSkinId());
        Assert.Equal(200, CastleSkinModel.GetCastleSkinByIdx(1).m_id);

        // the shop adds the skins on sale that the player lacks, after the owned ones
        List<CastleSkin> all = CastleSkinModel.GetAllCastleSkinList();
        Assert.Equal(new[] { 101, 200, 203, 201 }, all.Select(s => s.m_id));
        Assert.False(all[3].m_is_own);

        // skin 201 owned for a while that has run out is on sale again; 205 ties with it on
        // ownership, version and begin time and keeps its place after it
        void catalogue(string items) { GameData.Init(); Table("game_castle_skin", "[100,101,102]"); Table("game_city_skin_item", "{" + items + "}"); }
        catalogue("\"2\":" + item(201, 2, 6) + ",\"3\":" + item(205, 2, 7));
        Table("svr_castle_image_new", "{\"cur_image_idx\":0,\"new_image_idx\":[],\"image_list\":[" + owned(201, 1, NOW - 1) + "]}");
        all = CastleSkinModel.GetAllCastleSkinList();
        Assert.Equal(new[] { 101, 201, 205 }, all.Select(s => s.m_id));
        Assert.Equal(new[] { true, false, false }, all.Select(s => s.m_is_own));

        // nothing in use: the castle level's default skin
        Table("svr_castle_image_new", "{\"cur_image_idx\":0,\"new_image_idx\":[],\"image_list\":[]}");
        Assert.Equal(101, CastleSkinModel.GetCurCastleSkinId());
        Assert.True(CastleSkinModel.IsCastleDefaultSkin(101));
    }

    [Fact]
    public void DragonSkinsListTheBuiltInThenOwnedThenPurchasable()
    {
        Reset();
        string item(int id, int version, int iap) => "{\"a0\":" + id + ",\"a1\":604800,\"a2\":" + version + ",\"b\":{},\"p\":" + iap + "}";
        Table("game_dragon_skin_item", "{\"1\":" + item(1, 2, 5) + ",\"2\":" + item(2, 2, 6) + ",\"3\":" + item(3, 1, 7) + ",\"4\":" + item(4, 1, 8) + "}");
        string owned(int id, int idx, long last, long end, long begin) => "{\"id\":" + id + ",\"idx\":" + idx + ",\"last\":" + last + ",\"end\":" + end + ",\"begin\":" + begin + ",\"buff\":[]}";
        // skins 1 and 2 for good (2 begun later), 4 for a week that has run out
        Table("svr_dragon_image", "{\"cur_image_idx\":0,\"new_image_idx\":[],\"image_list\":[" +
            owned(1, 1, 0, 0, NOW - 20) + "," + owned(2, 2, 0, 0, NOW - 10) + "," + owned(4, 3, 604800, NOW - 1, NOW - 604801) + "]}");

        // the built-in skin, the owned ones (newer version, then later begun, first), then the
        // skins on sale, 4 among them again
        List<DragonSkin> all = DragonSkinModel.GetAllDragonSkinList();
        Assert.Equal(new[] { 0, 2, 1, 3, 4 }, all.Select(s => s.m_id));
        Assert.Equal(new[] { true, true, true, false, false }, all.Select(s => s.m_is_own));
    }

    [Fact]
    public void LoginPicksTheLanguageFilesBySettingAndSystemLanguage()
    {
        Assert.Equal(new[] { "english", "german", "french", "english", "spain", "russian", "chinese", "english" },
            Enumerable.Range(0, 8).Select(LoginModel.GetCurLanguageString));
        Assert.Equal((int)LANGUAGE_TYPE.CHINESE, LoginModel.GetLangId(SystemLanguage.ChineseSimplified));
        Assert.Equal((int)LANGUAGE_TYPE.ENGLISH, LoginModel.GetLangId((SystemLanguage)22));
        // the shipped setting is English
        Assert.Equal("document_english.bytes.txt", LoginModel.GetCurDocName());
        Assert.Equal("sub_document_english.bytes.txt", LoginModel.GetCurSubDocName());
    }
}
