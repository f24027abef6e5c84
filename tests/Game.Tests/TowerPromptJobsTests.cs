using System;
using System.Collections.Generic;
using Xunit;
using static JobSteps;

/// <summary>
/// The watchtower's rows, coordinates and details (tips and warnings job), and the alliance
/// leader's leave through its two prompts (alliance manage job), from the start.
/// </summary>
public class TowerPromptJobsTests
{
    const string TOWER = "GuardTower_uiwindow/";

    /// <summary>
    /// svr_p_action_list with one march on the city (100,100) that started a minute ago and
    /// arrives in nine: Brand's attack (type 12) from Brennan's city (98,100) of another alliance,
    /// or a reinforcement (type 9) of Aldric's alliance (101).
    /// </summary>
    static string March(long id, int alliance, int type, string param)
    {
        long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        string basic = id + ",20002,980100," + alliance + ",0,1000100,0," + (now - 60) + ",600," + (now + 540) + "," + type + ",0,0,0,0,1,0,1,3,1,1,1,1";
        return "{\"" + id + "\":{\"basic\":[" + basic + "],\"name_info\":{\"source\":[\"Brand\",\"\",\"\",\"\"],\"target\":[\"\",\"\",\"\",\"\"]},\"param\":" + param + "}}";
    }

    const string TROOPS = "{\"troop\":[100,0],\"battle_buff\":[],\"resource\":[]}";

    const string ROW = "page_tab_root/incoming_attack_page/incoming_attack_list_panel/incoming_attack_list_root/7001_d_incoming_attack_list_item";

    /// <summary>The world map with the popup of Brennan's city, once it shows.</summary>
    static void WaitBrennansTile(Harness game)
    {
        game.WaitUntil(() => SceneManager.GetCurScene() == "WorldMap" && game.IsOpen("WorldmapTile")
            && game.Labels("WorldmapTile").ContainsKey("player_city_page/detail_info/player_name_desc"));
        Assert.Contains("Brennan", game.Labels("WorldmapTile")["player_city_page/detail_info/player_name_desc"]);
        Assert.False(game.IsOpen("GuardTower"));
    }

    [Fact]
    public void TheAttacksDetailCountsDownAndItsOriginOpensTheTile()
    {
        using (Harness game = Start(("svr_p_action_list", March(7001, 102, 12, TROOPS))))
        {
            Open(game, "GuardTower", () => game.Tap("Main_uiwindow/attack_btn"));
            game.Tap(TOWER + ROW);
            string time = "page_tab_root/incoming_attack_detail_page/time_lb";
            game.WaitUntil(() => game.Labels("GuardTower").ContainsKey(time));
            Assert.False(game.Shows(TOWER + ROW));
            string before = game.Labels("GuardTower")[time];
            // The game's clock follows the server's answers: wait until a second has passed.
            game.WaitUntil(() => game.Labels("GuardTower")[time] != before, 10f);
            game.Tap(TOWER + "page_tab_root/incoming_attack_detail_page/from_xy_desc");
            WaitBrennansTile(game);
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void TheAttackRowsCoordinatesOpenTheTile()
    {
        using (Harness game = Start(("svr_p_action_list", March(7001, 102, 12, TROOPS))))
        {
            Open(game, "GuardTower", () => game.Tap("Main_uiwindow/attack_btn"));
            // The row's own coordinates, apart from the detail page's from_xy_desc.
            Assert.Equal("98,100", game.Labels("GuardTower")[ROW + "/item_from_xy_desc"]);
            game.Tap(TOWER + ROW + "/item_from_xy_desc");
            WaitBrennansTile(game);
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void AReinforcementsRowOpensItsDetail()
    {
        using (Harness game = Start(("svr_p_action_list", March(7002, 101, 9, TROOPS))))
        {
            Open(game, "GuardTower", () => game.Tap("Main_uiwindow/reinforce_btn"));
            string row = TOWER + "page_tab_root/reinforce_transport_page/reinforce_transport_list_panel/reinforce_transport_list_root/7002_d_reinforce_list_item";
            game.WaitUntil(() => game.Shows(row));
            Assert.False(game.Shows(TOWER + "page_tab_root/incoming_attack_page"));
            game.Tap(row);
            game.WaitUntil(() => game.Shows(TOWER + "page_tab_root/reinforce_details_page/name_lb"));
            Dictionary<string, string> detail = game.Labels("GuardTower");
            Assert.Contains("Brand", detail["page_tab_root/reinforce_details_page/name_lb"]);
            Assert.Equal("98,100", detail["page_tab_root/reinforce_details_page/from_xy_desc"]);
            Assert.Equal("100", detail["page_tab_root/reinforce_details_page/troops_num_lb"]);
            Assert.False(game.Shows(TOWER + "page_tab_root/reinforce_transport_page"));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void TheAllianceLeaderLeavesThroughBothPrompts()
    {
        // svr_player: Aldric leads Silver Oaks (alpos 6).
        using (Harness game = Start())
        {
            OpenAlliance(game);
            game.Tap("Alliance_uiwindow/alliance_main_page/manage_btn");
            game.WaitUntil(() => game.Labels("Alliance").ContainsKey("alliance_management_page/alliance_management_page_title"));
            const string OK = "PromptInfo_uiwindow/button_tab_group/blue_suggest_ok_tab_status/right_btn";
            Open(game, "PromptInfo", () => game.Tap("Alliance_uiwindow/alliance_management_page/leave_alliance_btn"));
            // The first OK opens the second prompt, whose OK sends the leave.
            game.Tap(OK);
            game.Wait(0.2f);
            game.Tap(OK);
            game.WaitUntil(() => Sent(game, "alliance_leave"));
            Assert.Empty(game.Exceptions);
        }
    }
}
