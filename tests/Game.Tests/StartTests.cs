using System.Collections.Generic;
using System.IO;
using Xunit;

public class StartTests
{
    [Fact]
    public void GameStartLogsInAndTheMainCityShowsThePlayersTables()
    {
        // The shipped player with a name and power of this test's own, so what the main window
        // shows can only have come from the server's table.
        JSONObject player = new JSONObject(File.ReadAllText(Path.Combine(Harness.Root, "stubs", "GameServer", "data", "svr_player.json")));
        player.SetField("uname", "Brianna");
        player.SetField("force", 98765L);
        Dictionary<string, string> tables = new Dictionary<string, string>();
        tables.Add("svr_player", player.ToString());

        using (Harness game = Harness.Start(tables))
        {
            game.Login();
            game.WaitUntil(() => game.Labels("Main").ContainsKey("gems_lb"));

            Dictionary<string, string> main = game.Labels("Main");
            Assert.Equal("Brianna", main["player_name_lb"]);
            Assert.Equal(player["level"].l.ToString(), main["player_level_lb"]);
            Assert.Equal("98,765", main["player_power_lb"]);
            Assert.Equal("500", main["gems_lb"]);
            // The town shows each building of the city's table at its place, with its level.
            JSONObject buildings = new JSONObject(File.ReadAllText(Path.Combine(game.DataDir, "svr_city_list.json")))[0]["building"];
            for (int i = 0; i < buildings.keys_count; i++)
            {
                Assert.True(game.Shows("FreeMap_scene/map_obj_root/" + buildings.keys_at(i) + "_d_place/level/level-" + buildings[i][1].l));
            }
            Assert.StartsWith("init ", game.ServerLines[0]);
            Assert.Empty(game.Exceptions);
        }
    }
}
