/*
 * Tests open building and alliance windows from the program's start and read the labels their
 * views set on pages, rows and inputs. The troop tests build action tables with
 * TroopsJobsTests.Actions or Reinforcement and open the building through
 * TroopsJobsTests.OpenBuilding. Time labels are matched against a range rather than one value,
 * because the clock runs between building the table and reading the label. One test swaps a table
 * with SetTable during the run to change what the next answer holds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using static JobSteps;

/// <summary>
/// Windows whose prefab files give the pages and states that their views switch a parent of their
/// own, and the rows and inputs where their code reads them: each from the program's start.
/// </summary>
public class LayoutJobsTests
{
    [Fact]
    public void TrainShowsTheTrainingCountAndTimeAfterARefresh()
    {
        // 50 Swordsmen in training, 20 minutes to go.
        using (Harness game = Start(TroopsJobsTests.Actions(7001, (int)MOVEMENT_TYPE.CAMP, 1200, "{\"id\":0,\"num\":50}")))
        {
            Open(game, "Train", () => game.Tap("Main_uiwindow/train_start_btn"));
            // The tab tapped again draws the panel again.
            game.Tap("Train_uiwindow/train_btn_group/type_3_tab/normal_tab_btn");
            game.Wait(0.2f);
            Dictionary<string, string> labels = game.Labels("Train");
            Assert.Equal("x50", labels["training_item_tab/num_desc"]);
            // With 1200 seconds left the label reads 00:20:00 at most, and a second or more may
            // pass before it is read, so both 00:19:xx and 00:20:00 are accepted.
            Assert.Matches("^00:(19:[0-5][0-9]|20:00)$", labels["training_item_tab/time_desc"]);
            Assert.True(game.Shows("Train_uiwindow/training_item_tab/action_btn_root/item_help_btn"));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void HospitalShowsTheHealingCountAndTimeAndTheTypedCount()
    {
        // 20 Swordsmen healing, 10 minutes to go (type 6, a heal).
        using (Harness game = Start(TroopsJobsTests.Actions(7001, 6, 600, "{\"id\":0,\"num\":20}")))
        {
            TroopsJobsTests.OpenBuilding(game, 500052, "Heal", "Hospital");
            Dictionary<string, string> labels = game.Labels("Hospital");
            Assert.Equal("x20", labels["hospital_page/healing_item_tab/num_desc"]);
            // The same range rule as for training: 600 seconds give 00:10:00 or, once time has
            // passed, 00:09:xx.
            Assert.Matches("^00:(09:[0-5][0-9]|10:00)$", labels["hospital_page/healing_item_tab/time_desc"]);
            Assert.True(game.Shows("Hospital_uiwindow/hospital_page/healing_item_tab/item_progress_bar"));

            // The count under the input shows what is typed in it.
            Open(game, "HospitalHeal", () => game.Tap("Hospital_uiwindow/heal_status_root/heal_list_panel/heal_list_root/0_d_troop_list_item"));
            game.Type("HospitalHeal_uiwindow/short_input", "30");
            // The count label under the input must follow what was typed, here 30.
            Assert.Equal("30", game.Labels("HospitalHeal")["short_input/num_lb"]);
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void ConsulateShowsATroopsDetailsThenTheRowsAgainAndNoneOnceDismissed()
    {
        // ROW ends with '/' so label names can be appended to it; TrimEnd removes it where the row
        // itself is tapped or checked.
        const string ROW = "consulate_page/have_encamped_troops_tab/have_encamped_troops_list_panel/have_encamped_troops_list_root/0_d_troop_item/";
        using (Harness game = Start(TroopsJobsTests.Reinforcement()))
        {
            TroopsJobsTests.OpenBuilding(game, 520052, "Allies", "Consulate");
            game.Tap("Consulate_uiwindow/" + ROW.TrimEnd('/'));
            game.Wait(0.2f);
            Dictionary<string, string> labels = game.Labels("Consulate");
            // The owner and the location are compared together as one tuple.
            Assert.Equal(("K1 Brenna", "#1 X:100 Y:200"), (labels["encamped_troops_details_page/troop_derail_troop_owner"], labels["encamped_troops_details_page/troop_derail_sent_location"]));
            Assert.Equal("Swordsman", labels["encamped_troops_details_page/encamped_troops_details_list_panel/encamped_troops_details_list_root/encamped_troops_details_list_item/name_desc"]);

            game.Tap("Consulate_uiwindow/encamped_troops_details_page/consulate_detail_back_btn");
            game.Wait(0.2f);
            // Back on the list, the row's owner label carries the "From: " prefix.
            Assert.Equal("From: K1 Brenna", game.Labels("Consulate")[ROW + "item_troop_owner"]);

            // Dismissed: the answer holds no troops.
            game.SetTable("svr_p_action_list", "{}");
            Open(game, "PromptInfo", () => game.Tap("Consulate_uiwindow/consulate_page/dismiss_btn"));
            // The PromptInfo window asks for confirmation; its right button confirms.
            game.Tap("PromptInfo_uiwindow/blue_suggest_ok_tab_status/right_btn");
            const string EMPTY = "consulate_page/no_encamped_troops_tab/no_desc";
            // The empty tab's label shows only once the new answer is drawn.
            game.WaitUntil(() => game.Labels("Consulate").ContainsKey(EMPTY));
            Assert.Equal("No allied troops are stationed here.", game.Labels("Consulate")[EMPTY]);
            // The troop row must be gone along with the labels.
            Assert.False(game.Shows("Consulate_uiwindow/" + ROW.TrimEnd('/')));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void ConsulateRowsLocationOpensTheWorldMap()
    {
        using (Harness game = Start(TroopsJobsTests.Reinforcement()))
        {
            TroopsJobsTests.OpenBuilding(game, 520052, "Allies", "Consulate");
            const string LOCATION = "consulate_page/have_encamped_troops_tab/have_encamped_troops_list_panel/have_encamped_troops_list_root/0_d_troop_item/location_root/item_sent_location";
            // The row's location label reads "#1 X:100 Y:200" before it is tapped.
            Assert.Equal("#1 X:100 Y:200", game.Labels("Consulate")[LOCATION]);
            game.Tap("Consulate_uiwindow/" + LOCATION);
            game.WaitUntil(() => SceneManager.GetCurScene() == "WorldMap");
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void AnEmptyTileShowsItsLocation()
    {
        using (Harness game = Start())
        {
            game.Tap("MainMetro_uiwindow/world_map_btn");
            // The tile is checked as valid before the tap, so the map has loaded before the tap
            // reaches it.
            game.WaitUntil(() => SceneManager.GetCurScene() == "WorldMap" && MapModel.GetTile(1000100).m_is_valid);
            // The map's tiles are named by their coordinates, here "103,103".
            Open(game, "WorldmapTile", () => game.Tap("WorldMap_scene/world_map_panel/world_map/103,103"));
            Dictionary<string, string> labels = game.Labels("WorldmapTile");
            Assert.Equal("#1 X:103 Y:103", labels["space_tile_page/location_desc"]);
            Assert.Equal("Open land. Your troops can camp here.", labels["space_tile_page/tile_desc"]);
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void AllianceAssistanceSendsTheTypedRequest()
    {
        using (Harness game = Start())
        {
            OpenAlliance(game);
            Open(game, "AllianceAssistance", () => game.Tap("Alliance_uiwindow/alliance_main_page/alliance_normal_root/alliance_request_list_item"));
            // The members' requests come with the answer; then the request page.
            game.WaitUntil(() => game.Shows("AllianceAssistance_uiwindow/page_tab_root/requirement_page_tab/requirement_list_panel/requirement_list_root/1000102_d_2_d_1_d_transport_item"));
            game.Tap("AllianceAssistance_uiwindow/request_tab_btn");
            const string STATUS = "page_tab_root/request_page_tab/request_scroll_view/status_root/can_send_status/";
            // ITEM is the input of resource item 1 inside resource_item[1]; its "/desc" label
            // shows the typed count.
            const string ITEM = STATUS + "resource_item[1]/1_d_resource_item/input";
            game.Type("AllianceAssistance_uiwindow/" + ITEM, "30");
            // The market takes 100 thousand (svr_buff 176).
            Dictionary<string, string> labels = game.Labels("AllianceAssistance");
            Assert.Equal("30", labels[ITEM + "/desc"]);
            // The load label shows the typed 30 against the limit of 100, with the colour codes
            // the view writes.
            Assert.Equal("[FFFFFF]Load: [00FF00]30[-]/100[-]", labels[STATUS + "capacity_desc"]);
            game.Tap("AllianceAssistance_uiwindow/request_page_footer_root/send_btn");
            // The typed 30 is sent as 30000 in the second of five comma-separated amounts, the
            // slot of resource item 1.
            Assert.Equal("0,30000,0,0,0", Request(game, "alliance_assist_ask")["key0"]);
            Assert.Empty(game.Exceptions);
        }
    }
}
