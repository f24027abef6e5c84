using System.Collections.Generic;
using System.Text;

/// <summary>
/// The game's analytics events and purchases (the app events it reports to the Facebook SDK on a
/// phone). No analytics SDK is linked here, so the events go to the operate log, and only after
/// InitFacebook has run, as the SDK would take them.
/// </summary>
public class FlurryStat
{
    private static bool m_is_init = false;

    /// <summary>
    /// Called at game start and on every return from background.
    /// </summary>
    public static void InitFacebook()
    {
        if (!m_is_init)
        {
            m_is_init = true;
            LogUtil.OperateLog("[STAT]init");
        }
        TrackFacebookEvent("fb_mobile_activate_app");
    }

    public static void TrackFacebookEvent(string event_name)
    {
        if (!m_is_init || string.IsNullOrEmpty(event_name))
        {
            return;
        }
        LogUtil.OperateLog("[STAT]event:" + event_name);
    }

    public static void LogPurchase(float price, string currency, Dictionary<string, object> parameters)
    {
        if (!m_is_init)
        {
            return;
        }
        StringBuilder builder = new StringBuilder();
        builder.Append("[STAT]purchase:");
        builder.Append(price.ToString("0.00"));
        builder.Append(" ");
        builder.Append(currency);
        if (parameters != null)
        {
            foreach (KeyValuePair<string, object> kvp in parameters)
            {
                builder.Append(", ");
                builder.Append(kvp.Key);
                builder.Append("=");
                builder.Append(kvp.Value);
            }
        }
        LogUtil.OperateLog(builder.ToString());
    }
}
