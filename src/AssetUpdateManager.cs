/*
 * Tracks hot-fix and base asset update progress and routes asset queries to AssetInfoManager,
 * AssetDownloadManager and AssetFileManager. LoadMeta and CheckBaseFile reset the shared static
 * counters, add every listed asset's size to the total, count up-to-date assets as checked and
 * queue the rest for download. OnAssetChecked, hooked in Init, adds each processed download's
 * size, so IsFinishedBaseUpdate turns true once checked reaches total. Lookups lowercase names
 * first, and GetAssetType resolves a name to a load path and AssetType. Init must run before any
 * check so the callback is wired.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;

public class AssetUpdateManager
{
    public const string FEATURE_FORCE = ".force";//强制更新
    public const string FEATURE_OPTION = ".option";//可选更新
    public const string FORCE_ZIP_NAME = ".zip";//强制更新压缩文件

    public const string FEATURE_COMPRESS = ".compress";//压缩文件标记

    public const string SPLIT = "---";
    public const string PERSIST_EXP = ".cdel";//持久化启动文件

    public const string PACKAGE_GEN_PATH = "./Assets/ResourcesAssetBundle/Android/";

    public const string ASSET_FILE_NAME = "asset_info_file.json";

    public static string ASSETS_RELEASE_PATH = AssetInfoManager.ASSET_RELEASE_ROOT_PATH;
    /// <summary>
    /// Assets queued by the latest check and not yet reported processed; OnAssetChecked removes
    /// them by package and asset name.
    /// </summary>
    static private List<AssetInfo> m_checking_asset_list = new List<AssetInfo>();
    /// <summary>
    /// Sum of m_size over every asset in the latest check. With sizes 100, 200 and 300 where only
    /// the 300 one is current, the check starts at 300 of 600 and reaches 600 of 600 once both
    /// downloads are processed.
    /// </summary>
    static private int m_checking_assets_total_size = 0;
    static private int m_checking_assets_checked_size = 0;

    public static void Init()
    {
        AssetInfoManager.Init();
        AssetDownloadManager.Init();
        // Without this hook the checked size would never rise for queued assets, and
        // IsFinishedBaseUpdate would stay false.
        AssetDownloadManager.OnAssetProcessed = OnAssetChecked;
    }

    public static void UnInit()
    {
        AssetInfoManager.UnInit();
        AssetDownloadManager.UnInit();
    }

    // 异常情况下重加载
    public static void LoadMeta()
    {
        // Clearing all three first keeps counts from an earlier check out of this one.
        m_checking_assets_checked_size = 0;
        m_checking_assets_total_size = 0;
        m_checking_asset_list.Clear();

        List<AssetInfo> asset_info_list = new List<AssetInfo>();
        bool need_reload = false;
        //获取所有资源
        AssetInfoManager.CheckServerMetaDataForHotFix(ref asset_info_list, ref need_reload);

        foreach (AssetInfo asset_info in asset_info_list)
        {
            m_checking_assets_total_size += asset_info.m_size;

            if (AssetInfoManager.CheckPkgRequiresHotFixUpdate(asset_info))
            { // 有更新则直接下载 
                // 如果是登陆完成后
                if (DataManager.LoginOver && need_reload)
                {
                    // 重载资源
                    MsgManager.Broadcast("system:reload", null);
                    return;
                }
                AssetDownloadManager.AddDownload(asset_info);
                m_checking_asset_list.Add(asset_info);
            }
            else
            {
                m_checking_assets_checked_size += asset_info.m_size;
            }
        }
    }

    //[更新base文件]
    public static void CheckBaseFile(Dictionary<string, List<string>> asset_key_dic)
    {
        m_checking_assets_checked_size = 0;
        m_checking_assets_total_size = 0;
        m_checking_asset_list.Clear();

        List<AssetInfo> asset_info_list = new List<AssetInfo>();
        AssetInfoManager.CheckDownloadedBaseAssets(asset_key_dic, ref asset_info_list);
        foreach (AssetInfo asset_info in asset_info_list)
        {
            m_checking_assets_total_size += asset_info.m_size;
            if (AssetInfoManager.CheckAssetRequiresUpdate(asset_info.m_pkg_name, asset_info.m_asset_name))
            {
                // 有更新则直接下载 
                if (AssetDownloadManager.AddDownload(asset_info))
                    m_checking_asset_list.Add(asset_info);
            }
            else
            {
                m_checking_assets_checked_size += asset_info.m_size;
            }
        }
    }

    //检查是否已下载
    public static bool IsAssetDownloaded(string pkg_name, string asset_name, bool start_download = false, int priority = 10)
    {
        // Returns false without queuing anything when no asset info exists for the name.
        asset_name = asset_name.ToLower();
        AssetInfo asset_info = AssetInfoManager.GetAssetInfo(pkg_name, asset_name);
        if (asset_info == null)
            return false;

        bool download_finished = !AssetInfoManager.CheckAssetRequiresUpdate(pkg_name, asset_name);
        // Queues only a known, outdated asset when start_download is set, writing the priority
        // onto the AssetInfo first.
        if (!download_finished && start_download)
        {
            asset_info.m_priority = priority;
            AssetDownloadManager.AddDownload(asset_info);
        }
        return download_finished;
    }

    public static void AssetReDownload(string pkg_name, string asset_name)
    {
        // Slashes become "%" before lookup; the file is then deleted and the asset passed to
        // TryDownLoadAsset at its stored priority.
        asset_name = asset_name.Replace("/", "%").ToLower();
        AssetInfo asset_info = GetAssetInfo(pkg_name, asset_name);
        if (asset_info == null)
            return;
        AssetFileManager.DeleteAssetFile(asset_info);
        TryDownLoadAsset(asset_info, asset_info.m_priority, false);
    }


    //手动下载
    public static void TryDownLoadAsset(AssetInfo asset_info, int priority = 0, bool need_check = true)
    {
        // Nothing is queued when the asset is current.
        if (AssetInfoManager.CheckAssetRequiresUpdate(asset_info.m_pkg_name, asset_info.m_asset_name))
        {
            // 有更新则直接下载 
            asset_info.m_priority = priority;
            AssetDownloadManager.AddDownload(asset_info);
        }
    }

    public static void SetStopDownload(bool stop)
    {
        // Passing false does nothing.
        if (stop)
        {
            AssetDownloadManager.ClearDownload();
        }
    }

    public static bool HasAssetKey(string asset_name)
    {
        // A null name logs an error and returns false instead of throwing on ToLower.
        if (asset_name == null)
        {
            Debug.LogError("[HasAssetKey] Check asset_name is null!!");
            return false;
        }
        asset_name = asset_name.ToLower();
        return AssetInfoManager.IsDynamicAsset(asset_name);
    }

#region 对外接口

    public static bool IsFinishedBaseUpdate()
    {
        // Also true when no check ran or nothing was listed, since 0 >= 0.
        return m_checking_assets_checked_size >= m_checking_assets_total_size;
    }

    public static void GetUpdateProgress(ref int cur_size, ref int total_size)
    {
        AssetDownloadManager.GetDownloadProgress(ref cur_size, ref total_size);
    }

    static private void OnAssetChecked(AssetInfo asset_info)
    {
        // Scanning backwards and stopping at the first match credits one entry per callback;
        // assets never listed here, such as ones queued by IsAssetDownloaded, add nothing.
        for (int i = m_checking_asset_list.Count - 1; i >= 0; --i)
        {
            AssetInfo info = m_checking_asset_list[i];
            if(info.m_pkg_name == asset_info.m_pkg_name && info.m_asset_name == asset_info.m_asset_name)
            {
                m_checking_asset_list.RemoveAt(i);
                m_checking_assets_checked_size = m_checking_assets_checked_size + asset_info.m_size;
                break;
            }
        }
    }

    static public AssetType GetAssetType(ref string load_full_path, string pkg_name, ref string asset_name)
    {
        // The NONE returns at the start and end leave the path empty; an unknown suffix on a
        // downloaded asset returns NONE with the path set.
        load_full_path = string.Empty;
        asset_name = asset_name.ToLower();
        if(string.IsNullOrEmpty(pkg_name) || string.IsNullOrEmpty(asset_name))
        {
            return AssetType.NONE;
        }

        string[] tmp = asset_name.Split('.');
        if (tmp.Length > 1)
        { // 有后缀名则直接加载
            // With a suffix no download is started, so an outdated or unknown asset yields NONE.
            if (IsAssetDownloaded(pkg_name, asset_name) == false)
                return AssetType.NONE;
            load_full_path = GetAssetLoadFullPath(pkg_name, asset_name);
            // Only the text after the last dot is matched, so "a.b.lua" gives ".lua".
            switch ("." + tmp[tmp.Length - 1])
            {
                case ".lua":
                    return AssetType.LUA;
                case ".txt":
                    return AssetType.TEXT;
                case ".png":
                    return AssetType.TEXTURE;
                case ".assetbundle":
                    return AssetType.ASSETBUNDLE;
                case ".bytes":
                    return AssetType.BYTES;
                default:
                    return AssetType.NONE;
            }
        }

        // 无后缀名则增加后缀名匹配
        string full_name = string.Empty;
        // Suffixes are tried in the order lua, png, txt, assetbundle, each with start_download
        // set, so an outdated candidate is queued at priority 10 before the next is tried. For
        // "bg" with only "bg.png" current, the result is TEXTURE and asset_name becomes "bg.png"
        // for the caller.
        full_name = asset_name + ".lua";
        if (IsAssetDownloaded(pkg_name, full_name, true))
        {
            asset_name = full_name;
            load_full_path = GetAssetLoadFullPath(pkg_name, full_name);
            return AssetType.LUA;
        }

        full_name = asset_name + ".png";
        if (IsAssetDownloaded(pkg_name, full_name, true))
        {
            asset_name = full_name;
            load_full_path = GetAssetLoadFullPath(pkg_name, full_name);
            return AssetType.TEXTURE;
        }

        full_name = asset_name + ".txt";
        if (IsAssetDownloaded(pkg_name, full_name, true))
        {
            asset_name = full_name;
            load_full_path = GetAssetLoadFullPath(pkg_name, full_name);
            return AssetType.TEXT;
        }

        full_name = asset_name + ".assetbundle";
        if (IsAssetDownloaded(pkg_name, full_name, true))
        {
            asset_name = full_name;
            load_full_path = GetAssetLoadFullPath(pkg_name, full_name);
            return AssetType.ASSETBUNDLE;
        }
        return AssetType.NONE;
    }

    static public AssetInfo GetAssetInfo(string pkg_name, string asset_name)
    {
        asset_name = asset_name.ToLower();
        return AssetInfoManager.GetAssetInfo(pkg_name, asset_name);
    }

    static public string GetAssetFullName(string pkg_name, string asset_name)
    {
        asset_name = asset_name.ToLower();
        return AssetInfoManager.GetAssetDownloadPath(pkg_name, asset_name);
    }

    static public string GetAssetLoadFullPath(string pkg_name, string asset_name)
    {
        asset_name = asset_name.ToLower();
        return AssetInfoManager.GetAssetLoadFullPath(pkg_name, asset_name);
    }

    static public JSONObject AssetInfoToJson(AssetInfo asset_info) { return asset_info.ToJson(); }

    static public void SetDiskFull()
    {
        AssetDownloadManager.IsDiskFull = true;
    }

    //初始化下载参数 包括已经缓存的数据请求， 下载失败数据列表，更新已经成功下载标记
    static public void InitDownLoadSize()
    {
        m_checking_assets_checked_size = 0;
        m_checking_assets_total_size = 0;
        m_checking_asset_list.Clear();
        // Also resets the download manager's own counts.
        AssetDownloadManager.InitDownloadSize();
    }

    static public void UpdatePkgVersion()
    {
        AssetInfoManager.OnHotFixChecked();
    }

        //解压文件
    static public bool UnZipFile(string raw_path, string dest_path)
    {
        return AssetFileManager.ProcessCompressFile(raw_path, dest_path);
    }
#endregion
}
