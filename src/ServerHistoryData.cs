using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The servers the player has played on, with the account each one is to be rejoined with ("sid"
/// and the account data of a rejoin push).
/// </summary>
public class ServerHistoryData
{
    private static ServerHistoryData s_instance;

    private Dictionary<int, Hashtable> m_rejoin_account_dic = new Dictionary<int, Hashtable>();

    public static ServerHistoryData Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = new ServerHistoryData();
            }
            return s_instance;
        }
    }

    public void updateServerReJoinAccountInfo(Hashtable info)
    {
        if (info == null || !info.ContainsKey("sid"))
        {
            return;
        }
        int sid;
        if (int.TryParse(info["sid"].ToString(), out sid))
        {
            m_rejoin_account_dic[sid] = info;
        }
    }
}
