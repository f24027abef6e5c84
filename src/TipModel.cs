using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The queue of short tips (the floating messages of the main screen). Tips come from the server
/// table svr_tips, a list of [time, content type, param] where the content type is also the id of
/// the doc_tips text and param fills its STRINGn places, or are built by the windows and added
/// here. Tips of a content type that is held back (during a march fight) wait in the queue until
/// the type is released.
/// </summary>
public class TipModel
{
    /// <summary>
    /// Seconds taken off the two seconds a tip stays on screen.
    /// </summary>
    public static float m_offset_time = 0f;

    private static List<TipDetail> m_tips_list = new List<TipDetail>();
    private static List<int> m_delay_content_type_list = new List<int>();

    public static void Init()
    {
        m_tips_list.Clear();
        m_delay_content_type_list.Clear();

        MsgManager.RemoveListener(MsgHelper.Action("data", "action_svr_tips_update"), UpdateServerTips);
        MsgManager.AddListener(MsgHelper.Action("data", "action_svr_tips_update"), UpdateServerTips);
    }

    #region add
    /// <summary>
    /// Adds a tip built by the caller. With null, the tips of the table svr_tips are added instead
    /// (after a request whose answer carries tips).
    /// </summary>
    public static void AddTips(TipDetail tip_detail)
    {
        if (tip_detail == null)
        {
            ParseServerTips();
            return;
        }
        // A top tip goes before every tip that is not a top tip.
        if (tip_detail.m_is_top)
        {
            int index = 0;
            while (index < m_tips_list.Count && m_tips_list[index].m_is_top)
            {
                index++;
            }
            m_tips_list.Insert(index, tip_detail);
        }
        else
        {
            m_tips_list.Add(tip_detail);
        }
    }

    public static void AddTips(string content, int content_type)
    {
        TipDetail tip_detail = new TipDetail();
        tip_detail.m_content = content;
        tip_detail.m_content_type = content_type;
        tip_detail.m_tip_type = (int)TIP_TYPE.NORMAL;
        tip_detail.m_icon_name = DataUtil.GetIconName(ICON_TYPE.ICON_MISSING, 18);
        AddTips(tip_detail);
    }

    /// <summary>
    /// A tip of resources gained: the doc_tips text tip_doc_id with tip_param filled in, shown
    /// with the given icon.
    /// </summary>
    public static void AddGetResTips(int tip_doc_id, string tip_icon, string tip_param)
    {
        TipDetail tip_detail = new TipDetail();
        tip_detail.m_content = DocmData.GetEscLabel(DocmData.GetTipsContentLabel(tip_doc_id), tip_param);
        tip_detail.m_content_type = tip_doc_id;
        tip_detail.m_tip_type = (int)TIP_TYPE.REWARD;
        tip_detail.m_icon_name = tip_icon;
        AddTips(tip_detail);
    }
    #endregion

    #region parse
    /// <summary>
    /// The tip that a troop training (or healing) started, named by the content type.
    /// </summary>
    public static TipDetail ParseTroopTip(int content_type, int troop_id)
    {
        TroopDetail troop = TrainModel.GetTroopDetail(troop_id);
        TipDetail tip_detail = new TipDetail();
        tip_detail.m_content_type = content_type;
        tip_detail.m_tip_type = (int)TIP_TYPE.NORMAL;
        tip_detail.m_content = DocmData.GetEscLabel(DocmData.GetTipsContentLabel(content_type), troop.m_name);
        tip_detail.m_icon_name = DataUtil.GetIconName(ICON_TYPE.TROOP, troop_id);
        return tip_detail;
    }

    /// <summary>
    /// The tip that the VIP level rose; vip_data is the new level as the server sent it.
    /// </summary>
    public static TipDetail ParseVipLevelUpTip(int content_type, string vip_data)
    {
        TipDetail tip_detail = new TipDetail();
        tip_detail.m_content_type = content_type;
        tip_detail.m_tip_type = (int)TIP_TYPE.NORMAL;
        tip_detail.m_content = DocmData.GetEscLabel(DocmData.GetTipsContentLabel(content_type), vip_data);
        int vip_level = 0;
        int.TryParse(vip_data, out vip_level);
        tip_detail.m_icon_name = DataUtil.GetIconName(ICON_TYPE.VIP_BIG, vip_level);
        return tip_detail;
    }

    private static TipDetail ParseServerTip(JSONObject tip_json)
    {
        int content_type = tip_json[1].n1;
        string param = tip_json.list_count > 2 ? tip_json[2].str : string.Empty;

        TipDetail tip_detail = new TipDetail();
        tip_detail.m_content_type = content_type;
        tip_detail.m_content = DocmData.GetEscLabel(DocmData.GetTipsContentLabel(content_type), param);
        tip_detail.m_icon_name = DataUtil.GetIconName(ICON_TYPE.ICON_MISSING, 18);
        if (content_type == (int)TIP_CONTENT_TYPE.WAR_RESULT)
        {
            tip_detail.m_tip_type = (int)TIP_TYPE.WAR;
        }
        else if (content_type == (int)TIP_CONTENT_TYPE.ATTACKING)
        {
            tip_detail.m_tip_type = (int)TIP_TYPE.ATTACKING;
        }
        else
        {
            tip_detail.m_tip_type = (int)TIP_TYPE.NORMAL;
        }
        return tip_detail;
    }

    private static void ParseServerTips()
    {
        DataTable table = DataManager.GetTable("svr_tips");
        if (table == null || !JSONObject.IsValid(table.m_data))
        {
            return;
        }
        JSONObject tips_json = table.m_data;
        for (int i = 0; i < tips_json.list_count; i++)
        {
            JSONObject tip_json = tips_json[i];
            if (JSONObject.IsValid(tip_json) && tip_json.list_count >= 2)
            {
                AddTips(ParseServerTip(tip_json));
            }
        }
        // The table is taken as read, so the next answer without tips adds none again.
        DataManager.SetTable("svr_tips", new JSONObject(JSONObject.Type.ARRAY));
    }

    private static void UpdateServerTips(Hashtable map)
    {
        ParseServerTips();
    }
    #endregion

    #region queue
    /// <summary>
    /// Whether a tip waits to be shown; held back content types do not count.
    /// </summary>
    public static bool HasTips()
    {
        for (int i = 0; i < m_tips_list.Count; i++)
        {
            if (!m_delay_content_type_list.Contains(m_tips_list[i].m_content_type))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Takes the first waiting tip of the content type out of the queue; null when there is none.
    /// </summary>
    public static TipDetail PopTipsByContentType(int content_type)
    {
        for (int i = 0; i < m_tips_list.Count; i++)
        {
            if (m_tips_list[i].m_content_type == content_type)
            {
                TipDetail tip_detail = m_tips_list[i];
                m_tips_list.RemoveAt(i);
                return tip_detail;
            }
        }
        return null;
    }

    public static void RemoveTopTips()
    {
        if (m_tips_list.Count > 0)
        {
            m_tips_list.RemoveAt(0);
        }
    }

    public static void AddDelayTipsContentType(int content_type)
    {
        if (!m_delay_content_type_list.Contains(content_type))
        {
            m_delay_content_type_list.Add(content_type);
        }
    }

    public static void DeleteDelayTipsContentType(int content_type)
    {
        m_delay_content_type_list.Remove(content_type);
    }
    #endregion
}
