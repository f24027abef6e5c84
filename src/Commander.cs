using System.Collections;

/// <summary>
/// Reads the server's own data of a command it pushed.
/// </summary>
public class Commander
{
    /// <summary>
    /// The server time (seconds) at which the command was made, "svr_time" of its params; 0 when
    /// it has none.
    /// </summary>
    public static long getCommandSvrTime(Hashtable push_params)
    {
        if (push_params == null || !push_params.ContainsKey("svr_time") || push_params["svr_time"] == null)
        {
            return 0;
        }
        long time;
        return long.TryParse(push_params["svr_time"].ToString(), out time) ? time : 0;
    }
}
