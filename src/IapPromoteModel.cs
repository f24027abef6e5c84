using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The shop's promotions (discounted packages shown in float boxes). The server answers
/// iap_promote_get with the table op_iap_promote, an object keyed by float box type whose values
/// are lists of promotions, and iap_special_promote_get with op_iap_special_promote, one
/// promotion. A promotion is an object with instant_id, project_id, ui_style, ui_theme, gems,
/// get_gems, present_gems, present_item_value, flag, name, desc, icon, price, product_id,
/// iap_type, begin_time and end_time; it is available from its begin time until its end time.
/// The subscription state is the table svr_iap_subscription.
/// </summary>
public class IapPromoteModel
{
    public enum FLOAT_BOX_TYPE
    {
        NORMAL = 1,
        THEME = 2,
    }

    #region request
    public static MdNetParam RequestIapPromote()
    {
        MdNetParam param = new MdNetParam(Const.s_server_url, "iap_promote_get", 0);
        return param;
    }

    public static MdNetParam RequestSpecialIapPromote(int iap_id)
    {
        MdNetParam param = new MdNetParam(Const.s_server_url, "iap_special_promote_get", 0);
        param.AddParam("key0", iap_id);
        return param;
    }
    #endregion

    #region promotion
    /// <summary>
    /// Both float boxes, each with its promotions; a box without promotions is there but not
    /// available.
    /// </summary>
    public static Dictionary<int, IapPromoteDetail> GetAllIapPromoteDetail()
    {
        Dictionary<int, IapPromoteDetail> dict = new Dictionary<int, IapPromoteDetail>();
        dict.Add((int)FLOAT_BOX_TYPE.NORMAL, GetIapPromoteDetail((int)FLOAT_BOX_TYPE.NORMAL));
        dict.Add((int)FLOAT_BOX_TYPE.THEME, GetIapPromoteDetail((int)FLOAT_BOX_TYPE.THEME));
        return dict;
    }

    /// <summary>
    /// The promotions of one float box. The box is available while one of them is, and ends when
    /// the first available one ends.
    /// </summary>
    public static IapPromoteDetail GetIapPromoteDetail(int float_box_type)
    {
        IapPromoteDetail detail = new IapPromoteDetail();
        detail.m_ipb_list = new List<IapPromoteBrief>();
        detail.m_is_available = false;
        detail.m_end_time = 0;

        JSONObject promote_json = GetPromoteJson();
        string key = float_box_type.ToString();
        if (JSONObject.IsValid(promote_json) && promote_json.HasField(key))
        {
            JSONObject list_json = promote_json[key];
            for (int i = 0; i < list_json.list_count; i++)
            {
                IapPromoteBrief brief = ParseIapPromoteBrief(list_json[i]);
                detail.m_ipb_list.Add(brief);
                if (brief.m_is_available)
                {
                    if (!detail.m_is_available || brief.m_end_time < detail.m_end_time)
                    {
                        detail.m_end_time = brief.m_end_time;
                    }
                    detail.m_is_available = true;
                }
            }
        }
        return detail;
    }

    public static bool HasIapPromote()
    {
        return GetTopIapPromote().m_is_available;
    }

    /// <summary>
    /// The promotion the main screen's float box shows: the first available one of the theme box,
    /// else of the normal box; not available when there is none.
    /// </summary>
    public static IapPromoteBrief GetTopIapPromote()
    {
        int[] box_order = new int[] { (int)FLOAT_BOX_TYPE.THEME, (int)FLOAT_BOX_TYPE.NORMAL };
        for (int i = 0; i < box_order.Length; i++)
        {
            IapPromoteDetail detail = GetIapPromoteDetail(box_order[i]);
            for (int j = 0; j < detail.m_ipb_list.Count; j++)
            {
                if (detail.m_ipb_list[j].m_is_available)
                {
                    return detail.m_ipb_list[j];
                }
            }
        }
        return ParseIapPromoteBrief(null);
    }

    /// <summary>
    /// The promotion with these ids in either box; not available when there is none.
    /// </summary>
    public static IapPromoteBrief GetIapPromoteById(long instant_id, long project_id)
    {
        foreach (KeyValuePair<int, IapPromoteDetail> kvp in GetAllIapPromoteDetail())
        {
            for (int i = 0; i < kvp.Value.m_ipb_list.Count; i++)
            {
                IapPromoteBrief brief = kvp.Value.m_ipb_list[i];
                if (brief.m_instant_id == instant_id && brief.m_project_id == project_id)
                {
                    return brief;
                }
            }
        }
        return ParseIapPromoteBrief(null);
    }

    /// <summary>
    /// The promotion of a castle skin, as the last RequestSpecialIapPromote brought it.
    /// </summary>
    public static IapPromoteBrief GetSpecialIapPromote()
    {
        DataTable table = DataManager.GetTable("op_iap_special_promote");
        if (table == null)
        {
            return ParseIapPromoteBrief(null);
        }
        return ParseIapPromoteBrief(table.m_data);
    }

    public static SubscribeBrief GetSubscribeBrief()
    {
        SubscribeBrief brief = new SubscribeBrief();
        brief.reward = new List<SubscribeReward>();
        brief.rewards = new List<Reward>();
        DataTable table = DataManager.GetTable("svr_iap_subscription");
        if (table == null || !JSONObject.IsValid(table.m_data))
        {
            return brief;
        }
        JSONObject json = table.m_data;
        if (json.HasField("subscribe_expire_time")) brief.subscribe_expire_time = json["subscribe_expire_time"].l;
        if (json.HasField("subscribe_count")) brief.subscribe_count = json["subscribe_count"].l;
        if (json.HasField("lastest_subscribe_begin_time")) brief.lastest_subscribe_begin_time = json["lastest_subscribe_begin_time"].l;
        if (json.HasField("collect_time")) brief.collect_time = json["collect_time"].l;
        if (json.HasField("reward_expire_time")) brief.reward_expire_time = json["reward_expire_time"].l;
        if (json.HasField("auto_subscribe")) brief.auto_subscribe = json["auto_subscribe"].n1;
        if (json.HasField("rewards"))
        {
            brief.rewards = DataUtil.ParseRewardList(json["rewards"]);
        }
        return brief;
    }
    #endregion

    #region resource
    /// <summary>
    /// The asset bundles that a promotion window of this style and theme shows, as
    /// AssetUpdateManager knows them; the same shape as CastleSkinModel.GetSkinResource.
    /// </summary>
    public static Dictionary<string, List<string>> GetIapPromoteResList(string ui_style, string ui_theme)
    {
        Dictionary<string, List<string>> resource_dict = new Dictionary<string, List<string>>();
        List<string> download_list = new List<string>();

        string window_file = "prefab%ui%iap_promote%" + ui_style + "-" + ui_theme;
        if (AssetUpdateManager.HasAssetKey(window_file))
        {
            download_list.Add(window_file + ".assetbundle");
        }
        string texture_file = "texture%iap_promote%" + ui_style + "-" + ui_theme;
        if (AssetUpdateManager.HasAssetKey(texture_file))
        {
            download_list.Add(texture_file + ".assetbundle");
        }
        resource_dict.Add("asset_bundle", download_list);
        return resource_dict;
    }

    /// <summary>
    /// Starts the download of the assets of every available promotion that are not there yet.
    /// </summary>
    public static void CheckIapHasDownload()
    {
        foreach (KeyValuePair<int, IapPromoteDetail> kvp in GetAllIapPromoteDetail())
        {
            for (int i = 0; i < kvp.Value.m_ipb_list.Count; i++)
            {
                IapPromoteBrief brief = kvp.Value.m_ipb_list[i];
                if (!brief.m_is_available)
                {
                    continue;
                }
                Dictionary<string, List<string>> res_dict = GetIapPromoteResList(brief.m_ui_style, brief.m_ui_theme);
                foreach (KeyValuePair<string, List<string>> res in res_dict)
                {
                    for (int j = 0; j < res.Value.Count; j++)
                    {
                        AssetUpdateManager.IsAssetDownloaded(res.Key, res.Value[j], true);
                    }
                }
            }
        }
    }
    #endregion

    #region parse
    private static JSONObject GetPromoteJson()
    {
        DataTable table = DataManager.GetTable("op_iap_promote");
        if (table == null)
        {
            return null;
        }
        return table.m_data;
    }

    private static IapPromoteBrief ParseIapPromoteBrief(JSONObject json)
    {
        IapPromoteBrief brief = new IapPromoteBrief();
        brief.m_name = string.Empty;
        brief.m_desc = string.Empty;
        brief.m_icon_name = string.Empty;
        brief.m_product_id = string.Empty;
        brief.m_price = string.Empty;
        brief.m_ui_style = string.Empty;
        brief.m_ui_theme = string.Empty;
        brief.m_bonus_list = new List<Reward>();
        brief.m_is_available = false;
        if (!JSONObject.IsValid(json) || !json.HasField("project_id"))
        {
            return brief;
        }
        if (json.HasField("instant_id")) brief.m_instant_id = json["instant_id"].l;
        brief.m_project_id = json["project_id"].l;
        if (json.HasField("ui_style")) brief.m_ui_style = json["ui_style"].str;
        if (json.HasField("ui_theme")) brief.m_ui_theme = json["ui_theme"].str;
        if (json.HasField("gems")) brief.m_gems = json["gems"].n1;
        if (json.HasField("get_gems")) brief.m_get_gems = json["get_gems"].n1;
        if (json.HasField("present_gems")) brief.m_present_gems = json["present_gems"].n1;
        if (json.HasField("present_item_value")) brief.m_present_item_value = json["present_item_value"].n1;
        if (json.HasField("flag")) brief.m_flag = json["flag"].n1;
        if (json.HasField("name")) brief.m_name = json["name"].str;
        if (json.HasField("desc")) brief.m_desc = json["desc"].str;
        if (json.HasField("icon")) brief.m_icon_name = json["icon"].str;
        if (json.HasField("price")) brief.m_price = json["price"].str;
        if (json.HasField("product_id")) brief.m_product_id = json["product_id"].str;
        if (json.HasField("iap_type")) brief.m_iap_type = json["iap_type"].n1;
        if (json.HasField("begin_time")) brief.m_begin_time = json["begin_time"].l;
        if (json.HasField("end_time")) brief.m_end_time = json["end_time"].l;
        if (json.HasField("bonus"))
        {
            brief.m_bonus_list = DataUtil.ParseRewardList(json["bonus"]);
        }
        long now = TimerManager.GameTime();
        brief.m_is_available = brief.m_begin_time <= now && now < brief.m_end_time;
        return brief;
    }
    #endregion
}
