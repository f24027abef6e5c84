/*
 * Holds static debug state for data tables and request types. A set of table names is loaded
 * lazily from Config/DebugJson, keeping keys whose value's l is 1. It works with runtime
 * dictionaries for tables added by AddDebugTable and for per-type save flags.
 * LoadLocalJson(string) answers true for a table found in either source. Init empties the runtime
 * dictionaries but keeps the loaded set.
 */
using UnityEngine;
using System.Collections.Generic;

public class DebugJson
{

    /// <summary>
    /// Per request type save flag; a type that was never set counts as false.
    /// </summary>
    private static Dictionary<int, bool> m_req_type_debug_dic = new Dictionary<int, bool>();

    /// <summary>
    /// Tables added at runtime; every stored value is true, so only the keys matter.
    /// </summary>
    private static Dictionary<string, bool> m_table_debug_dic = new Dictionary<string, bool>();

    private static HashSet<string> m_local_table_set = null;

    private static void LoadConfig()
    {
        TextAsset text_asset = (TextAsset)Resources.Load("Config/DebugJson");

        JSONObject json_cfg = new JSONObject(text_asset.text);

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

    public static bool LoadLocalJson(int type)
    {
        return false;
    }

    /// <summary>
    /// Returns a new list, so callers can change it without touching the cached set. Its order
    /// follows HashSet enumeration and is not defined.
    /// </summary>
    public static List<string> GetDebugTableList()
    {
        if (m_local_table_set == null)
        {
            LoadConfig();
        }

        List<string> table_list = new List<string>();
        foreach (string table_name in m_local_table_set)
        {
            table_list.Add(table_name);
        }
        return table_list;
    }
    public static bool LoadLocalJson(string table_name)
    {
        if (m_local_table_set == null)
        {
            LoadConfig();
        }

        // Tables added at runtime are checked before the config set.
        if (m_table_debug_dic.ContainsKey(table_name))
        {
            return true;
        }
        return m_local_table_set.Contains(table_name);
    }

    public static void Init()
    {
        m_req_type_debug_dic = new Dictionary<int, bool>();
        m_table_debug_dic = new Dictionary<string, bool>();
    }

    public static bool IsSavedReqType(int type)
    {
        if (m_req_type_debug_dic.ContainsKey(type))
        {
            return m_req_type_debug_dic[type];
        }
        return false;
    }

    /// <summary>
    /// Removing before Add overwrites an earlier value instead of throwing on a duplicate key.
    /// </summary>
    public static void SetReqTypeSave(int type, bool saved)
    {
        if (m_req_type_debug_dic.ContainsKey(type))
        {
            m_req_type_debug_dic.Remove(type);
        }
        m_req_type_debug_dic.Add(type, saved);
    }

    /// <summary>
    /// Remove before Add makes a repeat call for the same table harmless.
    /// </summary>
    public static void AddDebugTable(string table)
    {
        if (m_table_debug_dic.ContainsKey(table))
        {
            m_table_debug_dic.Remove(table);
        }
        m_table_debug_dic.Add(table, true);
    }
}
