/*
 * Reads operations data from tables held by DataManager and hands out parts of it through static
 * accessors, each of which looks up a table by name and returns a subtree, or null when the table
 * or field is absent. Client config is keyed by the app id and server config by the current server
 * id from UserData. Init must run first: it resets the sequence tracker, empties the cached meta,
 * reads the meta version from config and subscribes UpdateMeta to a message. Each later
 * notification can then copy the newest meta table into the shared static cache and, after login,
 * start an asset meta reload.
 */
using UnityEngine;
using System.Collections;

public class OpData
{
    /// <summary>
    /// Cached meta JSON, replaced by SetMetaData and returned by GetMetaData.
    /// </summary>
    private static JSONObject m_meta_data = null;
    /// <summary>
    /// Sequence number of the last meta table applied; Init sets it to -1 so that a table with
    /// sequence 0 is still accepted the first time.
    /// </summary>
    private static long m_last_seq = 0;

    private static string m_meta_version;

    public OpData() { }

    public static void Init()
    {
        m_last_seq = -1;
        m_meta_data = new JSONObject();
        // The version starts from the config value; the MetaVersion setter can replace it later.
        m_meta_version = ConfigUtil.GetStringField(ConfigType.MetaVersion);

        MsgManager.AddListener(MsgHelper.Action("data", "action_op_new_meta_update"), UpdateMeta);
    }

    // 当前meta版本
    public static string MetaVersion
    {
        get { return m_meta_version; }
        set { m_meta_version = value; }
    }

    /// <summary>
    /// Returns the "promote" subtree of op_iap_promote, or null while that table is not loaded.
    /// </summary>
    public static JSONObject GetIapPromoteData()
    {
        DataTable table = DataManager.GetTable("op_iap_promote");

        if (table != null)
            return table.m_data["promote"];

        return null;
    }

    public static JSONObject GetSpecialIapPromoteData()
    {
        DataTable table = DataManager.GetTable("op_special_iap_promote");

        if (table != null)
            return table.m_data["special_promote"];

        return null;
    }

    public static JSONObject GetConfigData()
    {
        DataTable table = DataManager.GetTable("op_client_conf");

        if (table != null)
            return table.m_data;

        return null;
    }

    /// <summary>
    /// True only off Android, when the client config entry for the app id has an "ad" string equal
    /// to the text of the client ad version; for example, a version of 2 needs "ad" to be the
    /// string "2". Any missing level gives false.
    /// </summary>
    public static bool HasIdfaAd()
    {
        if (Application.platform != RuntimePlatform.Android)
        {
            JSONObject json = GetConfigData();
            string key = Const.APP_ID;

            if (JSONObject.IsValid(json) && json.HasField(key))
            {
                json = json[key];

                if (JSONObject.IsValid(json))
                {
                    return json.HasField("ad") && json["ad"].str == Const.CLIENT_AD_VERSION.ToString();
                }
            }
        }

        return false;
    }

    /// <summary>
    /// custom_config is held as a string of JSON, so its text is parsed into a new JSONObject on
    /// each call, separate from the table.
    /// </summary>
    public static JSONObject GetCustomConfig()
    {
        JSONObject json = GetConfigData();
        string key = Const.APP_ID;

        if (JSONObject.IsValid(json) && json.HasField(key))
        {
            json = json[key];

            if (JSONObject.IsValid(json) && JSONObject.IsValid(json["custom_config"]))
            {
                JSONObject custom_json = new JSONObject(json["custom_config"].str);
                return custom_json;
            }
        }
        return null;
    }

    public static float GetMinReportPrice()
    {
        // float.TryParse sets the value to 0 on failure, so a missing field and unparsable text
        // both give 0.
        float minPrice = 0;
        JSONObject customJson = OpData.GetCustomConfig();
        if (JSONObject.IsValid(customJson) && customJson.HasField("min_report_price") && customJson["min_report_price"] != null)
            float.TryParse(customJson["min_report_price"].ToString(), out minPrice);

        return minPrice;
    }

    public static float GetMinKochavaReportPrice()
    {
        float minPrice = 0;
        JSONObject customJson = OpData.GetCustomConfig();
        if (JSONObject.IsValid(customJson) && customJson.HasField("min_kochava_report_price") && customJson["min_kochava_report_price"] != null)
            float.TryParse(customJson["min_kochava_report_price"].ToString(), out minPrice);

        // Writes the result to the error log on every call.
        Debug.LogError("min_kochava_report_price = " + minPrice);

        return minPrice;
    }

    public static float GetMinFaceBookReportPrice()
    {
        float minPrice = 0;
        JSONObject customJson = OpData.GetCustomConfig();
        if (JSONObject.IsValid(customJson) && customJson.HasField("min_facebook_report_price") && customJson["min_facebook_report_price"] != null)
            float.TryParse(customJson["min_facebook_report_price"].ToString(), out minPrice);

        return minPrice;
    }

    /// <summary>
    /// This getter and the guide getters below all read op_guide and return one named subtree, or
    /// null if the table or field is missing.
    /// </summary>
    public static JSONObject GetGuidConfig()
    {
        DataTable table = DataManager.GetTable("op_guide");

        if (table != null)
        {
            if (table.m_data.HasField("guid_config"))
            {
                return table.m_data["guid_config"];
            }
        }

        return null;
    }

    public static JSONObject GetQuestGuideConfig()
    {
        DataTable table = DataManager.GetTable("op_guide");

        if (table != null)
        {
            if (table.m_data.HasField("quest_guide_config"))
            {
                return table.m_data["quest_guide_config"];
            }
        }

        return null;
    }

    public static JSONObject GetGuidRequirement()
    {
        DataTable table = DataManager.GetTable("op_guide");

        if (table != null)
        {
            if (table.m_data.HasField("requirement"))
            {
                return table.m_data["requirement"];
            }
        }

        return null;
    }

    public static JSONObject GetGuideTrigger()
    {
        DataTable table = DataManager.GetTable("op_guide");

        if (table != null)
        {
            if (table.m_data.HasField("guide_trigger"))
            {
                return table.m_data["guide_trigger"];
            }
        }

        return null;
    }

    /// <summary>
    /// Text of guide_param captured the first time it is read; later calls ignore changes to the
    /// table.
    /// </summary>
    static string m_new_hand_param = null;
    public static JSONObject GetGuideParam()
    {
        DataTable table = DataManager.GetTable("op_guide");

        if (table != null)
        {
            if (table.m_data.HasField("guide_param"))
            {
                if (m_new_hand_param == null)
                {
                    m_new_hand_param = table.m_data["guide_param"].ToString();
                }

                // Parsing the cached text again gives each caller its own object, so edits by one
                // caller do not reach the next.
                return new JSONObject(m_new_hand_param);
            }
        }

        return null;
    }

    public static JSONObject GetSpGuideConfig()
    {
        DataTable table = DataManager.GetTable("op_guide");

        if (table != null)
        {
            if (table.m_data.HasField("sp_guide_config"))
            {
                return table.m_data["sp_guide_config"];
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the "svr_switch" subtree from the server config entry for the current server id, or
    /// null if the table, the server entry or the field is missing.
    /// </summary>
    public static JSONObject GetFuncOpen()
    {
        DataTable table = DataManager.GetTable("op_svr_conf");
        if (table == null)
            return null;

        JSONObject json = table.m_data;

        if (JSONObject.IsValid(json))
        {
            int sid = UserData.GetServerId();

            if (!json.HasField(sid.ToString()))
                return null;

            json = json[sid.ToString()];

            if (JSONObject.IsValid(json) && json.HasField("svr_switch"))
            {
                return json["svr_switch"];
            }
        }

        return null;
    }

    /// <summary>
    /// Builds an IdfaAd from the first key under "ad" in the current server's entry, and from
    /// element 0 of that key's list: a1 gives the stay time, a2 the target url, a3 and a4 the start
    /// and end times. m_valid stays false unless every level is found.
    /// </summary>
    public static IdfaAd GetIdfaAd()
    {
        IdfaAd ad_info = new IdfaAd();
        ad_info.m_valid = false;
        DataTable table = DataManager.GetTable("op_svr_conf");

        if (table != null)
        {
            JSONObject json = table.m_data;

            if (JSONObject.IsValid(json))
            {
                int sid = UserData.GetServerId();
                json = json[sid.ToString()];

                if (JSONObject.IsValid(json))
                {
                    json = json["ad"];

                    if (JSONObject.IsValid(json) && json.keys_count > 0)
                    {
                        json = json[json.keys_at(0)];

                        // The break means the body runs at most once, so the loop only checks that
                        // the list is not empty.
                        for (int i = 0; i < json.list_count; ++i)
                        {
                            json = json[0];

                            ad_info.m_icon_name = DataUtil.GetIconName(ICON_TYPE.ICON_MISSING, 23);
                            ad_info.m_stay_time = (int)json["a1"].l;
                            ad_info.m_target_url = json["a2"].str;
                            ad_info.m_start_time = json["a3"].l;
                            ad_info.m_end_time = json["a4"].l;
                            ad_info.m_valid = true;

                            break;
                        }
                    }
                }
            }
        }
        
        return ad_info;
    }

    /// <summary>
    /// 获取op_new_meta
    /// </summary>
    public static JSONObject GetAssetData()
    {
        DataTable table = DataManager.GetTable("op_new_meta");

        if (table != null)
            return table.m_data;

        return null;
    }

    /// <summary>
    /// Returns the whole DataTable rather than its m_data, so its sequence number and other fields
    /// can be read.
    /// </summary>
    public static DataTable GetAssetTable()
    {
        DataTable table = DataManager.GetTable("op_new_meta");

        if (table != null)
            return table;

        return null;
    }
    /// <summary>
    /// 获取从服务器传过来的Md5值
    /// </summary>
    public static JSONObject GetMd5Json()
    {
        DataTable table = DataManager.GetTable("op_md5");

        if (table != null)
            return table.m_data;

        return null;
    }

    public static DataTable GetMd5Table()
    {
        DataTable table = DataManager.GetTable("op_md5");

        if (table != null)
            return table;

        return null;
    }

    /// <summary>
    /// Handles the meta update message. The parameter is not read; the table is fetched again from
    /// DataManager. A table whose sequence number is not above the last applied one is ignored. For
    /// example, with the last applied at 5, a table at 5 returns at once, while a table at 6 is
    /// cached and the tracker becomes 6.
    /// </summary>
    public static void UpdateMeta(Hashtable param)
    {
        DataTable table = DataManager.GetTable("op_new_meta");

        if (table != null)
        {
            if (table.m_seq_num <= m_last_seq)
                return;

            SetMetaData(table.m_data);
            m_last_seq = table.m_seq_num;

            // Before login the meta is only cached; a reload is considered only once login is
            // over.
            if (DataManager.LoginOver)
            {
                bool reload = false;

                if (m_meta_data != null && m_meta_data.type == JSONObject.Type.OBJECT && m_meta_data.HasField("reload_flag"))
                {
                    // Only a numeric reload_flag of 1 makes AssetUpdateManager load the meta
                    // again; any other value, or no flag, leaves it alone.
                    reload = m_meta_data["reload_flag"].n1 == 1 ? true : false;
                }

                if (reload)
                {
                    AssetUpdateManager.LoadMeta();
                }
            }
        }
    }

    /// <summary>
    /// Replaces the cache without any sequence check; UpdateMeta does that check before it calls
    /// this.
    /// </summary>
    public static void SetMetaData(JSONObject json)
    {
        m_meta_data = json;
    }

    public static JSONObject GetMetaData()
    {
        return m_meta_data;
    }
}
