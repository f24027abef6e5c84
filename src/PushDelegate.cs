using System.Collections;

/// <summary>
/// Pushes that the HUD does not show but hands to their owners: a reward to hand out again, the
/// account to come back to on a server, and the request to send the coin records. checkPushData
/// answers false for such a push (nothing more to do with it) and true for any other.
/// </summary>
public class PushDelegate
{
    private const string KEY_RE_REWARD = "re_reward";
    private const string KEY_REJOIN_ACCOUNT = "rejoin_account";
    private const string KEY_COIN_OUT = "coin_out";

    public static Callback<Hashtable> m_reRewardDelegate;
    public static Callback<Hashtable> m_SetReJoinAccountInfo;
    public static Callback m_SendCoinOutDataDelegate;

    public static bool checkPushData(Hashtable data)
    {
        if (data == null)
        {
            return false;
        }
        if (data.ContainsKey(KEY_RE_REWARD))
        {
            if (m_reRewardDelegate != null)
            {
                m_reRewardDelegate(data[KEY_RE_REWARD] as Hashtable);
            }
            return false;
        }
        if (data.ContainsKey(KEY_REJOIN_ACCOUNT))
        {
            if (m_SetReJoinAccountInfo != null)
            {
                m_SetReJoinAccountInfo(data[KEY_REJOIN_ACCOUNT] as Hashtable);
            }
            return false;
        }
        if (data.ContainsKey(KEY_COIN_OUT))
        {
            if (m_SendCoinOutDataDelegate != null)
            {
                m_SendCoinOutDataDelegate();
            }
            return false;
        }
        return true;
    }
}
