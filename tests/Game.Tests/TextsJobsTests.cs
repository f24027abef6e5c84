using System.Collections.Generic;
using System.IO;
using Xunit;

/// <summary>
/// The texts and tables that the jobs read, as the program opens the windows: a job's
/// own check shown in the error box (doc_err_info), titles that were raw label ids (doc_label),
/// the castle's production row (svr_city_list), the lord's level-up past level 6 (game_lord_exp)
/// and the quest guide of a quest's guide button (op_guide, doc_guide).
/// </summary>
public class TextsJobsTests
{
    /// <summary>svr_player with the lord at that level and exp.</summary>
    static string Lord(long level, long exp)
    {
        JSONObject player = new JSONObject(File.ReadAllText(Path.Combine(Harness.Root, "stubs", "GameServer", "data", "svr_player.json")));
        player.SetField("level", level);
        player.SetField("exp", exp);
        return player.ToString();
    }

    [Fact]
    public void MailWithoutRecipientShowsItsMistakeInTheErrorBox()
    {
        using (Harness game = JobSteps.Start())
        {
            JobSteps.Open(game, "Mail", () => game.Tap("MainMetro_uiwindow/main_mail_btn"));
            JobSteps.Open(game, "MailWrite", () => game.Tap("Mail_uiwindow/mail_page/write_btn"));
            game.Tap("MailWrite_uiwindow/send_btn");
            game.WaitUntil(() => game.IsOpen("Error"));
            // doc_err_info 10116; a build that is not a release adds the id.
            Assert.Equal("Enter a recipient. 10116", game.Labels("Error")["content_lb"]);
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void VipPagesShowTheirTitles()
    {
        using (Harness game = JobSteps.Start())
        {
            JobSteps.Open(game, "VIP", () => game.Tap("Main_uiwindow/vip_btn"));
            game.Tap("VIP_uiwindow/vip_main_page/main_page_active_vip_btn");
            game.Wait(0.2f);
            Assert.Equal("Activate VIP", game.Labels("VIP")["active_page/active_title"]);
            game.Tap("VIP_uiwindow/active_page/active_page_back_btn");
            game.Tap("VIP_uiwindow/vip_main_page/vip_main_scroll_view/cur_stage_item/btn_status_tab_group/btn_can_add_point_tab/main_page_add_vip_point_btn");
            game.Wait(0.2f);
            Assert.Equal("Add VIP Points", game.Labels("VIP")["add_point_page/add_point_title"]);
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void TheCastlesProductionRowOpensItsBonuses()
    {
        using (Harness game = JobSteps.Start())
        {
            // The castle's first function button in its popup.
            game.Tap("FreeMap_scene/map_obj_root/480048_d_place/scale_root/block_mesh_collider");
            game.WaitUntil(() => game.IsOpen("BuildingBlockPop"));
            game.Wait(0.6f);
            JobSteps.Open(game, "Castle", () => game.Tap("BuildingBlockPop_uiwindow/function_5_root/root_2/function_status/building_function_1_btn"));
            // svr_city_list's food row: base, final, capacity, upkeep, then the bonuses.
            game.Tap("Castle_uiwindow/production_root/1_d_production_detail");
            game.Wait(0.2f);
            Assert.True(game.IsOpen("Castle"));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void ALordPastLevelSixLevelsUpOnceAndTheWindowStaysClosed()
    {
        // game_lord_exp: level 7 at 2,500.
        using (Harness game = JobSteps.Start(("svr_player", Lord(6, 2600))))
        {
            game.WaitUntil(() => game.IsOpen("HeroUpgrade"));
            Assert.Equal("7", game.Labels("HeroUpgrade")["rate_desc"]);
            // The server's answer to the collect: the lord at level 7.
            game.SetTable("svr_player", Lord(7, 2600));
            game.Tap("HeroUpgrade_uiwindow/normal_status/ok_btn");
            Assert.Equal("7", JobSteps.Request(game, "lord_level_up_multiple")["key0"]);
            game.WaitUntil(() => !game.IsOpen("HeroUpgrade"));
            game.Wait(3f);
            Assert.False(game.IsOpen("HeroUpgrade"));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void AQuestsGuideButtonOpensTheGuideWhichStaysOpen()
    {
        // Quest 102, the farm to level 4, listed to claim (QuestModel lists only those).
        using (Harness game = JobSteps.Start(("svr_quest", "{\"top_quest_list\": [], \"top_quest_list_to_claim\": [102]}")))
        {
            JobSteps.Open(game, "Quest", () => game.Tap("MainMetro_uiwindow/main_quests_btn"));
            const string ROW = "Quest_uiwindow/quest_list_page/list_tab_root/empire_list_root/102_d_top_quest_to_claim_item";
            game.WaitUntil(() => game.Shows(ROW));
            game.Tap(ROW);
            game.Tap("Quest_uiwindow/quest_detail_page/quest_detail_guide_btn");
            game.WaitUntil(() => game.IsOpen("QuestGuide"));
            game.Wait(2f);
            Assert.True(game.IsOpen("QuestGuide"));
            // op_guide's guide 101 (a building's upgrade), its caption from doc_guide.
            Assert.StartsWith("Tap the building, then its upgrade button.", game.Labels("QuestGuide")["new_hand_desc"]);
            Assert.Empty(game.Exceptions);
        }
    }
}
