using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

// The Login window from the program's start: the loading bar's percentage and a loading tip while
// the game loads, and the loading error box, whose OK loads again.
public class LoginJobsTests
{
    [Fact]
    public void TheLoginWindowShowsTheLoadingAndItsErrorBoxLoadsAgainOnOk()
    {
        // The player's server 2 has no lake file among the shipped static files: the loading
        // fails after the init answer.
        string player = File.ReadAllText(Path.Combine(Harness.Root, "stubs", "GameServer", "data", "svr_player.json"));
        JSONObject other_server = new JSONObject(player);
        other_server.SetField("sid", 2L);
        JSONObject tips = new JSONObject(File.ReadAllText(Path.Combine(Harness.Root, "Assets", "Resources", "Config", "loading_english.json")))["data"];

        using (Harness game = Harness.Start(new Dictionary<string, string> { { "svr_player", other_server.ToString() } }))
        {
            game.WaitUntil(() => game.IsOpen("AMeau") || game.IsOpen("Login"));
            if (game.IsOpen("AMeau"))
            {
                game.Tap("AMeau_uiwindow/login_original_btn");
            }
            game.WaitUntil(() => game.IsOpen("Login") && game.Labels("Login").ContainsKey("progress_lb"));
            Dictionary<string, string> login = game.Labels("Login");
            // The first stage: the bar below 20 %, a tip of the loading texts.
            Assert.InRange(int.Parse(login["progress_lb"].TrimEnd('%')), 0, 20);
            Assert.Contains(login["loading_desc_lb"], tips.list.Select(tip => tip.str));

            game.WaitUntil(() => game.IsOpen("Error"));
            Assert.Equal("Loading failed. Please check the network and try again.", game.Labels("Error")["content_lb"]);
            // Under the box the bar ends at the init stage's end.
            game.WaitUntil(() => game.Labels("Login")["progress_lb"] == "80%");

            // The server's player is right again: OK loads again, to the main city.
            game.SetTable("svr_player", player);
            game.Tap("Error_uiwindow/one_button_status/ok_btn");
            game.Login();
            Assert.Equal(2, game.ServerLines.Count(line => line.StartsWith("init ")));
            Assert.Empty(game.Exceptions);
        }
    }
}
