using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The adverts that the event, quest and buff windows show in their advert block, from the
/// server's advert table ("svr_adv"): one row per advert with its kind, texts, button action,
/// time window and show rate; an alliance advert names its alliance ("aid"), a recommended one.
/// </summary>
public class AdvModel
{
    /// <summary>
    /// m_id of the AdvDetail returned when there is no advert to show.
    /// </summary>
    public const int INVALID_ID = -1;

    /// <summary>
    /// The advert to show now: one of the adverts that are switched on (status 1) and inside their
    /// time window, drawn with their show rates as weights (rates 1 and 3 show the second three
    /// times in four); m_id is INVALID_ID when there is none.
    /// </summary>
    public static AdvDetail GetAdvDetail()
    {
        List<AdvDetail> list = GetShowAdvList();
        int total_rate = 0;
        for (int i = 0; i < list.Count; i++)
        {
            total_rate += list[i].m_show_rate;
        }
        if (total_rate > 0)
        {
            int roll = Random.Range(0, total_rate);
            for (int i = 0; i < list.Count; i++)
            {
                roll -= list[i].m_show_rate;
                if (roll < 0)
                {
                    return list[i];
                }
            }
        }
        AdvDetail none = new AdvDetail();
        none.m_id = INVALID_ID;
        return none;
    }

    /// <summary>
    /// The adverts that may show now, in the table's order.
    /// </summary>
    private static List<AdvDetail> GetShowAdvList()
    {
        List<AdvDetail> list = new List<AdvDetail>();
        DataTable table = DataManager.GetTable("svr_adv");
        if (table == null || !JSONObject.IsValid(table.m_data))
        {
            return list;
        }
        JSONObject adv_list = table.m_data;
        long now = TimerManager.GameTime();
        for (int i = 0; i < adv_list.list_count; i++)
        {
            AdvDetail adv = ParseAdvDetail(adv_list[i]);
            if (adv.m_status == 1 && adv.m_start_time <= now && now < adv.m_end_time && adv.m_show_rate > 0)
            {
                list.Add(adv);
            }
        }
        return list;
    }

    private static AdvDetail ParseAdvDetail(JSONObject data)
    {
        AdvDetail adv = new AdvDetail();
        adv.m_id = INVALID_ID;
        if (!JSONObject.IsValid(data))
        {
            return adv;
        }
        adv.m_id = (int)data["id"].l;
        adv.m_type = (int)data["type"].l;
        adv.m_status = (int)data["status"].l;
        adv.m_show_rate = (int)data["show_rate"].l;
        adv.m_title = data["title"].str;
        adv.m_content = data["content"].str;
        adv.m_btn_doc = data["btn_doc"].str;
        adv.m_bg_icon = data["bg_icon"].str;
        adv.m_btn_action = data["btn_action"].str;
        adv.m_start_time = data["start_time"].l;
        adv.m_end_time = data["end_time"].l;
        if (data.HasField("aid"))
        {
            adv.m_obj_param = AllianceModel.GetAllianceBriefRecommended((int)data["aid"].l);
        }
        return adv;
    }
}
