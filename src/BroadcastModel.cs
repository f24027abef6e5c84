using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Server broadcasts shown on the main screen, from the table svr_broadcast_new: a list of
/// objects with category, sub_category, type, params, action, action_params and time. The text of
/// a broadcast type is the doc_tips entry of that id: its name is the title and its content the
/// label, with the params ("a&amp;b&amp;...") filling the STRINGn places.
/// </summary>
public class BroadcastModel
{
    /// <summary>
    /// Whether the latest broadcast has reached the main screen; event reward tips wait for it.
    /// </summary>
    public static bool broatcast_receive = true;
    /// <summary>
    /// Whether a broadcast window is open; event reward tips wait while it is.
    /// </summary>
    public static bool broatcast_open = false;

    private static List<BroadcastBrief> m_broadcast_list = new List<BroadcastBrief>();
    private static long m_last_tick_time = 0;

    public static void Init()
    {
        m_broadcast_list.Clear();
        m_last_tick_time = 0;
        broatcast_receive = true;
        broatcast_open = false;
    }

    public static string GetBroadcastTitle(int type, string label_params)
    {
        return DocmData.GetEscLabel(DocmData.GetTipsNameLabel(type), label_params);
    }

    public static string GetBroadcastLabel(int type, string label_params)
    {
        return DocmData.GetEscLabel(DocmData.GetTipsContentLabel(type), label_params);
    }

    /// <summary>
    /// The broadcasts taken of that category (BROADCAST_CATEGORY), oldest first.
    /// </summary>
    public static List<BroadcastBrief> GetBroadcastList(BROADCAST_CATEGORY category)
    {
        return m_broadcast_list.FindAll(delegate (BroadcastBrief brief)
        {
            return brief.m_category == (int)category;
        });
    }

    /// <summary>
    /// Takes the broadcasts newer than the last one taken from svr_broadcast_new.
    /// </summary>
    public static void UpdateBroadcast()
    {
        DataTable table = DataManager.GetTable("svr_broadcast_new");
        if (table == null || !JSONObject.IsValid(table.m_data))
        {
            return;
        }
        JSONObject list_json = table.m_data;
        long newest_time = m_last_tick_time;
        for (int i = 0; i < list_json.list_count; i++)
        {
            BroadcastBrief brief = ParseBroadcastBrief(list_json[i]);
            if (!brief.m_valid || brief.m_tick_time <= m_last_tick_time)
            {
                continue;
            }
            m_broadcast_list.Add(brief);
            if (brief.m_tick_time > newest_time)
            {
                newest_time = brief.m_tick_time;
            }
        }
        m_last_tick_time = newest_time;
        m_broadcast_list.Sort(delegate (BroadcastBrief a, BroadcastBrief b)
        {
            return a.m_tick_time.CompareTo(b.m_tick_time);
        });
    }

    private static BroadcastBrief ParseBroadcastBrief(JSONObject json)
    {
        if (!JSONObject.IsValid(json) || !json.HasField("type"))
        {
            return BroadcastBrief.NULL;
        }
        BroadcastBrief brief = new BroadcastBrief();
        brief.m_valid = true;
        brief.m_type = json["type"].n1;
        brief.m_category = json.HasField("category") ? json["category"].n1 : 0;
        brief.m_sub_category = json.HasField("sub_category") ? json["sub_category"].n1 : 0;
        brief.m_label_params = json.HasField("params") ? json["params"].str : string.Empty;
        brief.m_action = json.HasField("action") ? json["action"].str : string.Empty;
        brief.m_tick_time = json.HasField("time") ? json["time"].l : 0;
        brief.m_action_params = new Hashtable();
        if (json.HasField("action_params") && JSONObject.IsValid(json["action_params"]))
        {
            JSONObject params_json = json["action_params"];
            foreach (string key in params_json.keys)
            {
                brief.m_action_params[key] = params_json[key].str;
            }
        }
        return brief;
    }
}
