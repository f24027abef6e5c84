/*
 * Loads candidate server addresses from JSON and starts the probe that chooses among them. Init
 * must run first: it attaches the UrlReplaceHelper and creates the dictionaries that UnInit and
 * the loaders use. StartReplaceUrl clears old data and reads the JSON, taking the downloaded file
 * if present and the built-in resource otherwise. It then descends to the node for the current
 * platform and build settings, fills the address lists and tails, and restarts the helper
 * coroutine. Callers wait on m_url_replace_over, which is set at once when replacement is switched
 * off.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class UrlReplaceModel
{
    /// <summary>
    /// 地址替换是否完成
    /// </summary>
    public static bool m_url_replace_over = false;

    public static string m_svr_tail = "platform=ios/vs=1.0/sid=0/cmd=login_get";
    static UrlReplaceHelper m_url_replace_helper;
    /// <summary>
    /// key对应的地址列表
    /// </summary>
    public static Dictionary<string, List<string>> m_url_list_dic;
    /// <summary>
    /// key替换链接尾
    /// </summary>
    public static Dictionary<string, string> m_url_tail_dic;
    /// <summary>
    /// 检测前置地址超时
    /// </summary>
    public static float m_time_out;

    public static string m_result_svr_tail = string.Empty;
    public static string m_result_rank_tail = string.Empty;
    public static string m_result_chat_tail = string.Empty;
    public static string m_result_iap_tail = string.Empty;

    public static void Init()
    {
        // 实例化地址替换工具
        m_url_replace_helper = Manager.GetManagerObj().AddComponent<UrlReplaceHelper>();
        // 设置为未完成
        m_url_replace_over = false;
        // The time-out is in seconds and the helper compares it against Time.realtimeSinceStartup;
        // the JSON may override it.
        m_time_out = 0.2f;
        m_url_list_dic = new Dictionary<string, List<string>>();
        m_url_tail_dic = new Dictionary<string, string>();
    }
    /// <summary>
    /// 反初始化地址替换
    /// </summary>
    public static void UnInit()
    {
        m_url_list_dic.Clear();
        m_url_tail_dic.Clear();
        m_url_replace_over = false;
    }
    /// <summary>
    /// 开始地址替换，获取单字动态下载脚本url_replace.lua里面的json数据
    /// </summary>
    public static void StartReplaceUrl()
    {
		// With replacement off, Const keeps its values and the flag is raised at once so anything
		// waiting on it is not blocked.
		if (Const.NEED_REPLACE_URL == false)
        {
            m_url_replace_over = true;
            return;
        }
        // Clearing is required because GetUrlFromJson uses Dictionary.Add, which throws on a key
        // already present.
        UnInit();
        LoadUrlFromDynamicAsset();
		// Stopping by name first means a repeated call restarts the probe instead of running two
		// at once. The string form is needed because StopCoroutine by name only affects coroutines
		// started by name.
		m_url_replace_helper.StopCoroutine("CheckUrlCanReach");
        m_url_replace_helper.StartCoroutine("CheckUrlCanReach");
    }

    public static void LoadUrlFromDynamicAsset()
    {
        // The downloaded file is preferred, and the bundled Config/UrlReplaceJson text asset is
        // the fallback.
        bool is_exist = File.Exists(AssetUpdateManager.GetAssetFullName("base", "url_replace.lua"));
        if (is_exist == true)
        {
            string content = Load.ForceLoadLua("base", "url_replace.lua");
            //-------------------------------------------------将地址信息转成相应的json数据类型
            JSONObject url_json = new JSONObject(content);
            LoadDataFromJson(url_json);
        }
        else
        {
            Debug.LogError("the url replace lua don't download");

            TextAsset ta = (TextAsset)Resources.Load("Config/UrlReplaceJson");
            JSONObject url_json = new JSONObject(ta.text);
            LoadDataFromJson(url_json);
        }
    }

    /// <summary>
    /// 获取地址json数据
    /// </summary>
    /// <param name="url_json"></param>
    public static void LoadDataFromJson(JSONObject url_json)
    {
        // This reads time_out from the root. A time_out inside the selected node later overrides
        // it in GetUrlTailFromJson.
        GetUrlTimeOut(url_json);
        
        // For example, a non-release encrypted build on platform "android" descends
        // root["android"]["debug"][backstage name]["encrypt"], while a release build skips the
        // backstage level: root["android"]["release"]["encrypt"].
        List<string> key_list = new List<string>();
        key_list.Add(Const.ACCOUNT_LOGIN_PLATFROM);
        // 获取json中具体的url的地址信息，根据Const提供的，比如 android pc ios带入的就是 "android", "release", "encrypt"
        if (Const.IS_RELEASE)
        {
            key_list.Add("release");
        }
        else
        {
            key_list.Add("debug");
            key_list.Add(((BACKSTAGE_SELECT_TYPE)Const.BACKSTAGE_SELECT).ToString());
        }
        if (Const.WITH_ENCRYPT)
        {
            key_list.Add("encrypt");
        }
        else
        {
            key_list.Add("decrypt");
        }

        url_json = GetUrlJson(url_json, key_list);

        // 对应就可以区分预发布和正式服，encrypt和decrypt，secret_key
        foreach (URL_TYPE url_type in System.Enum.GetValues(typeof(URL_TYPE)))
        {
            // Every URL_TYPE gets an entry, even an empty one, and the helper's dictionary lookup
            // relies on this.
            GetUrlFromJson(url_json, url_type.ToString());
        }
        GetUrlTailFromJson(url_json);
    }

    public static void GetUrlTimeOut(JSONObject url_json)
    {
        if (url_json.HasField("time_out") == true)
        {
            m_time_out = (float)url_json["time_out"].n;
        }
    }

    public static JSONObject GetUrlJson(JSONObject url_json, List<string> key_list)
    {
        // The loop follows key_list in order, replacing the node with its child at each step, and
        // the last node reached is returned.
        for (int i = 0, imax = key_list.Count; i < imax; i++)
        {
            url_json = url_json[key_list[i]];
        }

        return url_json;
    }
    /// <summary>
    /// 获取对应平台，debug和release，secret_key等地址
    /// </summary>
    /// <param name="url_json"></param>
    /// <param name="url_type"></param>
    public static void GetUrlFromJson(JSONObject url_json, string url_type)
    {
        string url;
        List<string> add_url_list = new List<string>();

        // A missing field yields an empty list, so the helper leaves that type unchanged.
        if (url_json.HasField(url_type) == true)
        {
            for (int i = 0, imax = url_json[url_type].list_count; i < imax; i++)
            {
                url = url_json[url_type][i].str;
                // Duplicates are dropped while first-seen order is kept, so the first distinct
                // address becomes the helper's unprobed fallback.
                if (add_url_list.Contains(url) == false)
                {
                    add_url_list.Add(url);
                }
            }
        }
        m_url_list_dic.Add(url_type, add_url_list);
    }

    public static void GetUrlTailFromJson(JSONObject url_json)
    {
        // The tails are static and UnInit does not reset them, so a tail from an earlier load
        // persists unless this JSON supplies a new one.
        if (url_json.HasField("svr_tail") == true)
        {
            m_result_svr_tail = url_json["svr_tail"].str;
        }
        if (url_json.HasField("rank_tail") == true)
        {
            m_result_rank_tail = url_json["rank_tail"].str;
        }
        if (url_json.HasField("chat_tail") == true)
        {
            m_result_chat_tail = url_json["chat_tail"].str;
        }
        if (url_json.HasField("iap_tail") == true)
        {
            m_result_iap_tail = url_json["iap_tail"].str;
        }

        // This is read again from the selected node, so a node-level value wins over the root
        // value read by GetUrlTimeOut.
        if (url_json.HasField("time_out") == true)
        {
            m_time_out = (float)url_json["time_out"].n;
        }
    }
}
