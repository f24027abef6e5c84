public class MsgHelper
{
    /// <summary>
    /// Builds a message key as "plugin:action"; a null or empty action yields "plugin:".
    /// </summary>
    public static string Action(string plugin, string action)
    {
        if (string.IsNullOrEmpty(action))
        {
            Debuger.LogError("MsgHelper.Event action null.");
            action = string.Empty;
        }

        return plugin + ":" + action;

    }
}
