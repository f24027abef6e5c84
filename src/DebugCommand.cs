/*
 * Tells whether a command name is a debug command. On the first query it loads the
 * Config/DebugCommand JSON from Resources into a static set of keys whose value's l is 1, and
 * every later query reuses that set.
 */
using UnityEngine;
using System.Collections.Generic;

public class DebugCommand
{
    public DebugCommand()
    {
    }

    /// <summary>
    /// Null means the config has not been loaded yet.
    /// </summary>
    private static HashSet<string> m_local_table_set = null;

    private static void LoadConfig()
    {
        TextAsset text_asset = (TextAsset)Resources.Load("Config/DebugCommand");

        JSONObject json_cfg = new JSONObject(text_asset.text);

        // The JSON must be valid and a table; if not, an error is logged and the set stays null.
        if (!JSONObject.IsValid(json_cfg) ||
            !json_cfg.IsTable())
        {
            Debug.LogError("DebugCommand.json Error!");
            return;
        }

        m_local_table_set = new HashSet<string>();
        JSONObject.JsonBetterList<string> list_keys = json_cfg.keys;
        foreach (string item_key in list_keys)
        {
            if (json_cfg[item_key].l == 1)
            {
                m_local_table_set.Add(item_key);
            }
        }
    }

    public static bool IsDebugCommand(string command)
    {
        if (m_local_table_set == null)
        {
            LoadConfig();
        }
        return m_local_table_set.Contains(command);
    }
}
