/// <summary>
/// The login map's part in the HUD: sends the coin records to the server's log.
/// </summary>
public class Map_Login_View
{
    /// <summary>
    /// Logs the coin-out record; at once when immediately is set, else with the next batch.
    /// </summary>
    public static void SendCoinOutDataToServer(bool immediately)
    {
        LogManager.CBLog(CB_LOG_TYPE.OTHER, "coin_out", null, true, immediately);
    }
}
