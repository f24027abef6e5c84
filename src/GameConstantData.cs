/// <summary>
/// Constants of the game that the server's operation config (game_op_conf) carries under their
/// own names; each is read from the loaded config when asked for.
/// </summary>
public class GameConstantData
{
    private static GameConstantData s_instance;

    public static GameConstantData Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = new GameConstantData();
            }
            return s_instance;
        }
    }

    /// <summary>
    /// Gold a march speed-up costs per minute of time taken off.
    /// </summary>
    public int server_gold_speedup_cost_per_minute
    {
        get { return GameData.GetOPConfigInt("server_gold_speedup_cost_per_minute"); }
    }

    /// <summary>
    /// Days after an account is made before the game recommends creating an alliance.
    /// </summary>
    public int recommend_created_al_need_day
    {
        get { return GameData.GetOPConfigInt("recommend_created_al_need_day"); }
    }
}
