using System.Collections.Generic;
using System.IO;
using Xunit;
using static JobSteps;

/// <summary>
/// The dragon's screen (HeroCtl, HeroView) opened as the program opens it: CombatMode's back
/// button. The shipped player has no dragon, so each test gives it one in svr_player, and a
/// dragon level limit of 10 (buff 195) in svr_buff.
/// </summary>
public class HeroScreenJobsTests
{
    /// <summary>
    /// The game logged in with a dragon of that status (level 3, 400 exp: 100 of game_dragon_exp's
    /// 300 to level 4) and the bag given, on the hero page.
    /// </summary>
    private static Harness OpenHeroPage(int status, string bag = null)
    {
        string data = Path.Combine(Harness.Root, "stubs", "GameServer", "data");
        JSONObject player = new JSONObject(File.ReadAllText(Path.Combine(data, "svr_player.json")));
        player.SetField("has_dragon", 1);
        player.AddField("dragon", new JSONObject("{\"name\": \"Cinder\", \"lv\": 3, \"exp\": 400, \"avatar\": 1, \"dragon_image\": 0, \"status\": " + status
            + ", \"plan_id\": 1, \"energy\": 80, \"next_recovery_time\": 0, \"action_id\": 0, \"equip\": {}}"));
        JSONObject buff = new JSONObject(File.ReadAllText(Path.Combine(data, "svr_buff.json")));
        buff.list[195] = new JSONObject(10);
        Dictionary<string, string> tables = new Dictionary<string, string> { { "svr_player", player.ToString() }, { "svr_buff", buff.ToString() } };
        if (bag != null)
        {
            tables["svr_bag"] = bag;
        }
        Harness game = Harness.Start(tables);
        game.Login();
        // Only the dragon lair, which is Lua's alone, opens CombatMode.
        game.Send("CombatMode", "action_open");
        game.WaitUntil(() => game.IsOpen("CombatMode"));
        game.Tap("CombatMode_uiwindow/back_btn");
        game.WaitUntil(() => game.IsOpen("Hero") && game.Labels("Hero").ContainsKey("hero_info_root/name_desc"));
        return game;
    }

    [Fact]
    public void CombatModesBackButtonOpensTheDragonsPage()
    {
        using (Harness game = OpenHeroPage(0))
        {
            Dictionary<string, string> hero = game.Labels("Hero");
            Assert.Equal("Cinder", hero["hero_info_root/name_desc"]);
            Assert.Equal("Lv.3", hero["exp_progress_bar/level_desc"]);
            Assert.Equal("100/300", hero["exp_progress_bar/exp_desc"]);
            // The built-in skin of doc_dragon_skin and the current plan of svr_dragon_plan.
            Assert.Equal("Ember", hero["hero_page/skin_name_desc"]);
            Assert.Equal("Assault", hero["list_head_btn/cur_plan_desc"]);
            Assert.True(game.Shows("Hero_uiwindow/dragon_status_tab_group/normal_status"));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void ThePlanListSwitchesToAnotherPlan()
    {
        using (Harness game = OpenHeroPage(0))
        {
            game.Tap("Hero_uiwindow/list_expand_bottom_btn");
            Assert.Equal("Defence", game.Labels("Hero")["plan_list_root/2_d_plan_list_item/plan_name_desc"]);
            game.Tap("Hero_uiwindow/plan_list_root/2_d_plan_list_item");
            Assert.Contains(" key0=2 ", Line(game, "change_dragon_plan") + " ");
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void ADeadDragonIsRevivedWithTheOwnedRevivalItem()
    {
        using (Harness game = OpenHeroPage(2, "{\"item_list\": {\"1024\": 1}}"))
        {
            Dictionary<string, string> hero = game.Labels("Hero");
            Assert.Equal("1024-Dragon Revival", hero["dragon_status_tab_group/dead_status/item_name_desc"]);
            Assert.Equal("Own: 1", hero["dragon_status_tab_group/dead_status/own_desc"]);
            game.Tap("Hero_uiwindow/dragon_status_tab_group/dead_status/revive_btn");
            string line = Line(game, "dragon_revive") + " ";
            Assert.Contains(" key0=-1 ", line);
            Assert.Contains(" key1=1024 ", line);
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void ADeadDragonIsRevivedForTheItemsGemsOnceThePromptIsConfirmed()
    {
        using (Harness game = OpenHeroPage(2))
        {
            // No revival item in svr_bag: it is bought at game_item's 500 gems.
            Assert.Equal("500", game.Labels("Hero")["dragon_status_tab_group/dead_status/instant_revive_btn/gem_desc"]);
            game.Tap("Hero_uiwindow/dragon_status_tab_group/dead_status/instant_revive_btn");
            game.WaitUntil(() => game.IsOpen("PromptInfo"));
            game.Tap("PromptInfo_uiwindow/blue_suggest_ok_tab_status/right_btn");
            string line = Line(game, "dragon_revive") + " ";
            Assert.Contains(" key0=500 ", line);
            Assert.Contains(" key1=0 ", line);
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void AnEquipmentSlotListsTheOwnedPiecesAndWearsOne()
    {
        using (Harness game = OpenHeroPage(0))
        {
            // The helmet's slot (pos 1) of the dragon's plan 1.
            game.Tap("Hero_uiwindow/equip_root/1_d_equipment_item");
            game.WaitUntil(() => game.IsOpen("HeroSelectEquip"));

            // svr_equip's piece 90001 is equip_equipment 1001, a helmet of doc_equipment.
            Dictionary<string, string> labels = game.Labels("HeroSelectEquip");
            Assert.Equal("Helmet", labels["window_top_root/title_desc"]);
            Assert.Equal("1001-1001-Iron Helm", labels["select_equip_info_root/equip_name_desc"]);
            Assert.True(game.Shows("HeroSelectEquip_uiwindow/equip_list_root/90001_d_equip_item"));

            game.Tap("HeroSelectEquip_uiwindow/hero_select_equip_page/equip_can_wear_tab_status/wear_btn");
            string line = Line(game, "set_dragon_plan_equip") + " ";
            Assert.Contains(" key0=1 ", line);
            Assert.Contains(" key1=90001 ", line);
            Assert.Contains(" key2=1 ", line);
            Assert.Contains(" key3=0 ", line);
            game.WaitUntil(() => !game.IsOpen("HeroSelectEquip"));
            Assert.Empty(game.Exceptions);
        }
    }
}
