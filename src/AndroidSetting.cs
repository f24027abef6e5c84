/*
 * Fetches an advertising identifier on Android through a Java proxy class, and reports whether
 * Google Play services are available. Both methods share the current Unity activity, which is
 * fetched lazily and passed to each Java call. GetIdfa keeps its result in a static field, so
 * later calls return it without calling into Java. A failure returns an empty string and caches
 * nothing, so the next call tries again.
 */
using UnityEngine;

public class AndroidSetting
{
    /// <summary>
    /// Cached identifier. Empty means it has not been fetched yet or the last attempt failed, and
    /// either way GetIdfa tries again.
    /// </summary>
    static string idfa = string.Empty;
    const string LIB_NAME_PREFIX = "symera.android.notification.";
    static private AndroidJavaObject activityContext = null;

    public static string GetIdfa()
    {
        if (idfa != string.Empty)
        {
            return idfa;
        }

        if (activityContext == null)
        {
            AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            if (unityPlayer != null)
            {
                // Taken once and kept for both methods, so later calls skip this lookup.
                activityContext = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            }
            else
            {
                Debug.LogError("Android Player Null!");
                return string.Empty;
            }
        }
        
        if (activityContext == null)
        {
            Debug.LogError("Android Context Null!");
            return string.Empty;
        }
        try {
            AndroidJavaClass javaNotificationPluginClass = new AndroidJavaClass(LIB_NAME_PREFIX + "GooglePlayServiceProxy");
            if (javaNotificationPluginClass != null)
            {
                if (javaNotificationPluginClass.CallStatic<bool>("IsGooglePlayServicescEnable", activityContext))
                {
                    idfa = javaNotificationPluginClass.CallStatic<string>("GetIdfa", activityContext);
                }
                else
                {
                    // Without Play services, the device's unique identifier is used instead and is
                    // cached the same way.
                    idfa = SystemInfo.deviceUniqueIdentifier;
                }
            }
            else
            {
                Debug.LogError("Android GooglePlayServiceProxy NULL!");
                return string.Empty;
            }
        }
        catch (AndroidJavaException e)
        {
            Debug.LogError("AndroidJavaException:" + e.Message);
            return string.Empty;
        }

        // A result that carries an exception text is cleared, so it is neither returned nor kept,
        // and the next call retries.
        if (idfa.Contains("Exception"))
        {
            idfa = string.Empty;
        }
        return idfa;
    }


    public static bool IsGooglePlayServiceEnabled(){
        if (activityContext == null)
        {
            AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            if (unityPlayer != null)
            {
                activityContext = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            }
            else
            {
                Debug.LogError("Android Player Null!");
                return false;
            }
        }

        if (activityContext == null)
        {
            Debug.LogError("Android Context Null!");
            return false;
        }
        AndroidJavaClass javaNotificationPluginClass = new AndroidJavaClass(LIB_NAME_PREFIX + "GooglePlayServiceProxy");
        if (javaNotificationPluginClass == null)
        {
            return false;
        }

        return javaNotificationPluginClass.CallStatic<bool>("IsGooglePlayServicescEnable", activityContext);
    }
}
