/*
 * Reads the Config/DebugDynamicAsset JSON into two static name lists, one from its "contains"
 * section and one from its "start" section. Each list keeps only the keys whose value's l equals
 * 1.
 */
using UnityEngine;
using System.Collections.Generic;

public class DebugDynamicAsset
{
    public DebugDynamicAsset()
    {
    }

    private static List<string> m_contains_list = null;

    private static List<string> m_start_list;

    private static void LoadConfig()
    {
        TextAsset text_asset = (TextAsset)Resources.Load("Config/DebugDynamicAsset");

        JSONObject json_cfg = new JSONObject(text_asset.text);

        // Both sections must be present; if either is missing, an error is logged and both lists
        // stay null.
        if (!JSONObject.IsValid(json_cfg) ||
            !json_cfg.HasField("contains") ||
            !json_cfg.HasField("start"))
        {
            Debug.LogError("DebugDynamicAsset.json Error!");
            return;
        }

        // The lists are created only after validation, so they are either null or fully filled.
        m_contains_list = new List<string>();
        m_start_list = new List<string>();
        JSONObject contains_json_cfg = json_cfg["contains"];
        JSONObject.JsonBetterList<string> contains_list_keys = contains_json_cfg.keys;
        foreach (string item_key in contains_list_keys)
        {
            if (contains_json_cfg[item_key].l == 1)
            {
                m_contains_list.Add(item_key);
            }
        }
        JSONObject start_json_cfg = json_cfg["start"];
        JSONObject.JsonBetterList<string> start_list_keys = start_json_cfg.keys;
        foreach (string item_key in start_list_keys)
        {
            if (start_json_cfg[item_key].l == 1)
            {
                m_start_list.Add(item_key);
            }
        }
    }

    public static bool IsDebugAsset(string asset_name)
    {
        return false;
    }
}
