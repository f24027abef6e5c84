using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;
using static JobSteps;

/// <summary>
/// Faults of a rally's join, another player's footer, the watchtower's coordinate of a
/// server off the map and KnightExp's use button, taken the host's way from the start.
/// </summary>
public class FaultsSixJobsTests
{
    [Fact]
    public void JoiningARallyShowsItsReinforcementsAndKeepsToItsRoom()
    {
        // Cedric's rally 8001 on Brennan's Hold: his 200 troops of its limit of 300, and one slot
        // kept for Aldric.
        using (Harness game = OpenCedricsRally(300, "[10001, 0, \"Aldric\"]", ""))
        {
            const string JOIN = "RallyWar_uiwindow/war_detail_page/assist_list_panel/assist_list_root/1_d_-1_d_assist_list_item/slot_status_root/private_status/private_join_btn";
            game.WaitUntil(() => game.Shows(JOIN));
            Open(game, JOIN, "MarchSelect");
            const string DESC = "select_troops_page/reinforce_tab_status/reinforce_troops_desc";
            game.WaitUntil(() => game.Labels("MarchSelect").ContainsKey(DESC));
            Assert.Equal("Reinforcements:200/300", game.Labels("MarchSelect")[DESC]);
            // The room left, 100, limits the march.
            Assert.Equal("0/100", game.Labels("MarchSelect")["troops_capacity_status_root/troops_limit_progress_bar"]);
            game.Tap("MarchSelect_uiwindow/select_troops_page/quick_select_btn");
            game.WaitUntil(() => game.Labels("MarchSelect")["troops_list_panel/troop_item_list_root/0_d_0_d_item/item_input"] == "100");
            Assert.Empty(game.Exceptions);
        }
    }

    /// <summary>
    /// Cedric's rally 8001 on Brennan's Hold, his 200 troops of its limit, its slots (game_basic 0
    /// their number) and the marches joining it (rally_war_info's reinforce_attacker), its detail
    /// opened from the Alliance War's row by Main's button.
    /// </summary>
    internal static Harness OpenCedricsRally(int limit, string slots, string joining)
    {
        long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        string rally = "{\"basic\": [8001, 10003, 1020100, 101, 20002, 980100, 102, " + (now - 60) + ", 900, " + (now + 840) + ", 24, 8, 0, 0, 0, 0, 1, 1, 3, 1, 1, 1, 1],"
            + " \"name_info\": {\"source\": [\"Cedric\", \"Cedric's Keep\", \"Silver Oaks\", \"SOK\"], \"target\": [\"Brennan\", \"Brennan's Hold\", \"Iron Wolf Fangs\", \"IWF\"]},"
            + " \"param\": {\"troop\": [200, 0], \"troop_num\": 200, \"target_wild_type\": 7},"
            + " \"rally_attacker\": {\"reinforce_troop_num\": 0, \"reinforce_troop_force\": 0, \"total_troop_num\": 200, \"total_troop_force\": 0, \"reinforce_troop_limit\": " + limit + ", \"total_troop\": [], \"slot\": [" + slots + "]}}";
        Harness game = Start(("svr_al_action_list", "{\"8001\": " + rally + "}"), ("svr_rally_war_info", "{\"main_action\": " + rally + ", \"reinforce_attacker\": [" + joining + "]}"),
            Shipped("commands", commands => commands["rally_war_info"] = new JsonArray("svr_rally_war_info")), Shipped("game_basic", basic => basic[0] = JsonNode.Parse("[" + slots + "]").AsArray().Count));
        Open(game, "RallyWar", () => game.Tap("Main_uiwindow/rally_war_btn"));
        const string ROW = "RallyWar_uiwindow/war_page/war_tab_group/attack_tab_status/have_war_status/attack_dyn_list_panel/attack_list_root/0_d_8001_d_attack_list_item";
        game.WaitUntil(() => game.Shows(ROW));
        game.Tap(ROW);
        return game;
    }

    const string FOOTER = "PlayerInfo_uiwindow/footer_tab_root/other_tab/";

    /// <summary>Brennan's profile from his city (98,100) on the world map.</summary>
    static void OpenBrennan(Harness game)
    {
        OpenTile(game, 98, 100);
        Open(game, "WorldmapTile_uiwindow/player_city_page/profile_btn", "PlayerInfo");
        game.WaitUntil(() => game.Labels("PlayerInfo").ContainsKey("basic_info/level_desc"));
    }

    [Fact]
    public void AnotherPlayersFooterOpensTheChatTheirAllianceAndOnceAMemberTheMembers()
    {
        // Brennan as a friend, with the channel of his private chat.
        string friends = "[[20002, \"Brennan\", 102, \"Iron Wolf Fangs\", \"IWF\", 1, 2, \"\", 0, \"f20002\"]]";
        using (Harness game = Start(("svr_friend_list", friends), Shipped("commands", commands => commands["init"].AsArray().Add("svr_friend_list"))))
        {
            OpenBrennan(game);
            Open(game, FOOTER + "friend_status/chat_btn", "ChatSingle");
            game.Tap(FOOTER + "not_ally_status/alliance_btn");
            game.WaitUntil(() => Sent(game, "alliance_info_get", "key0=102") && game.Labels("AllianceDetails").GetValueOrDefault("alliance_name_lb") == "K1 [IWF]Iron Wolf Fangs");
            // Brennan in Aldric's alliance at a lower position (2 to 6): the profile drawn again
            // offers his management.
            game.SetTable("svr_player_info_list", Shipped("svr_player_info_list", list => list[0]["aid"] = 101).Item2);
            OpenBrennan(game);
            game.WaitUntil(() => game.Shows(FOOTER + "ally_status/manage_btn"));
            Open(game, FOOTER + "ally_status/manage_btn", "AllianceMember");
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void TheWatchtowersCoordinateOfAServerOffTheMapKeepsItsMessageOverTheTown()
    {
        // Brand's attack from Brennan's city of server 3, which the server list does not hold.
        long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        string attack = "{\"7001\":{\"basic\":[7001,20002,980100,102,0,1000100,0," + (now - 60) + ",600," + (now + 540) + ",12,0,0,0,0,1,0,1,3,3,1,1,1],"
            + "\"name_info\":{\"source\":[\"Brand\",\"\",\"\",\"\"],\"target\":[\"\",\"\",\"\",\"\"]},\"param\":{\"troop\":[100,0],\"battle_buff\":[],\"resource\":[]}}}";
        using (Harness game = Start(("svr_p_action_list", attack)))
        {
            Open(game, "GuardTower", () => game.Tap("Main_uiwindow/attack_btn"));
            game.Tap("GuardTower_uiwindow/page_tab_root/incoming_attack_page/incoming_attack_list_panel/incoming_attack_list_root/7001_d_incoming_attack_list_item/item_from_xy_desc");
            game.WaitUntil(() => !game.IsOpen("GuardTower"));
            game.Wait(1);
            Assert.Equal("That spot is not on the map. 10155", game.Labels("PromptInfo")["base_info_root/info_desc"]);
            Assert.False(game.IsOpen("WorldmapTile"));
            Assert.Equal("FreeMap", SceneManager.GetCurScene());
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void KnightExpsUseButtonComesBackForASecondUse()
    {
        using (Harness game = Start())
        {
            // Gareth's upgrade from the town's knight hall (building 33 at 40,48).
            TroopsJobsTests.OpenBuilding(game, 400048, "Knights", "KnightHall");
            Open(game, "KnightHall_uiwindow/hero_list_panel/hero_list_root/0_d_hero_list_item", "KnightDetail");
            Open(game, "KnightDetail_uiwindow/knight_detail_page/knight_detail_root/upgrade_status_root/upgrade_tab_status/knight_upgrade_btn", "KnightExp");
            const string USE = "KnightExp_uiwindow/pop_window_page/exp_item_list_panel/exp_item_list_root/1401_d_exp_item_list_item/own_item_tab_group/owned_item_tab_status/use_root/use_btn";
            game.Tap(USE);
            game.WaitUntil(() => game.Labels("KnightExp").GetValueOrDefault("pop_window_page/basic_info_root/exp_progress_bar/desc") == "500/1,000");
            game.WaitUntil(() => game.Shows(USE));
            game.Tap(USE);
            game.WaitUntil(() => game.ServerLines.Count(line => line.StartsWith("item_use ")) == 2);
            Assert.Empty(game.Exceptions);
        }
    }
}
