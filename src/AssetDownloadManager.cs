using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using UnityEngine;

/// <summary>
/// Downloads the assets that AssetUpdateManager queues, one at a time and the highest m_priority
/// first (equal priorities in the order queued). Each is fetched from the asset list's url, then
/// from its backup url; a file with the listed md5 is written into the download folder (a package
/// or a compressed asset is unpacked there), recorded with AssetInfoManager and handed to
/// OnAssetProcessed. Assets that fail are tried again once the queue has run dry.
/// </summary>
public class AssetDownloadManager
{
    /// <summary>
    /// Called for every asset that has been downloaded and recorded.
    /// </summary>
    public static Callback<AssetInfo> OnAssetProcessed;

    /// <summary>
    /// Set when an asset did not fit on the disk (or by AssetUpdateManager.SetDiskFull); nothing is
    /// downloaded while it is set.
    /// </summary>
    public static bool IsDiskFull = false;

    // Seconds a download may take when its asset names no time out.
    private const float DEFAULT_TIME_OUT = 30f;
    // Seconds between the end of a pass and the retry of the assets that failed in it.
    private const float RETRY_INTERVAL = 3f;

    private static List<AssetInfo> m_download_list = new List<AssetInfo>();
    private static List<AssetInfo> m_fail_list = new List<AssetInfo>();
    private static AssetInfo m_cur_asset = null;
    private static bool m_is_downloading = false;
    // Bumped when the queue is dropped, so that a download loop already running ends.
    private static int m_run_id = 0;
    private static int m_downloaded_size = 0;
    private static int m_total_size = 0;

    public static void Init()
    {
        m_run_id++;
        m_download_list.Clear();
        m_fail_list.Clear();
        m_cur_asset = null;
        m_is_downloading = false;
        m_downloaded_size = 0;
        m_total_size = 0;
        IsDiskFull = false;
        OnAssetProcessed = null;
    }

    public static void UnInit()
    {
        ClearDownload();
        OnAssetProcessed = null;
    }

    /// <summary>
    /// Queues the asset. False when it is already queued or being downloaded; a higher priority
    /// given again moves a queued asset up.
    /// </summary>
    public static bool AddDownload(AssetInfo asset_info)
    {
        if (asset_info == null)
        {
            return false;
        }
        if (m_cur_asset != null && IsSameAsset(m_cur_asset, asset_info))
        {
            return false;
        }
        for (int i = 0; i < m_download_list.Count; i++)
        {
            if (IsSameAsset(m_download_list[i], asset_info))
            {
                if (asset_info.m_priority > m_download_list[i].m_priority)
                {
                    m_download_list[i].m_priority = asset_info.m_priority;
                }
                return false;
            }
        }
        m_fail_list.RemoveAll(info => IsSameAsset(info, asset_info));

        m_download_list.Add(asset_info);
        m_total_size += asset_info.m_size;
        if (!m_is_downloading)
        {
            m_is_downloading = true;
            Manager.RunCoroutine(DownloadLoop(m_run_id));
        }
        return true;
    }

    /// <summary>
    /// Drops the queue, the failed assets and the download running now.
    /// </summary>
    public static void ClearDownload()
    {
        m_run_id++;
        m_download_list.Clear();
        m_fail_list.Clear();
        m_cur_asset = null;
        m_is_downloading = false;
    }

    /// <summary>
    /// Bytes downloaded against bytes queued since the sizes were last reset.
    /// </summary>
    public static void GetDownloadProgress(ref int cur_size, ref int total_size)
    {
        cur_size = m_downloaded_size;
        total_size = m_total_size;
    }

    /// <summary>
    /// Starts the counting anew for the next stage: the failed assets are forgotten, and the total
    /// is what is still queued or downloading.
    /// </summary>
    public static void InitDownloadSize()
    {
        m_fail_list.Clear();
        m_downloaded_size = 0;
        m_total_size = 0;
        for (int i = 0; i < m_download_list.Count; i++)
        {
            m_total_size += m_download_list[i].m_size;
        }
        if (m_cur_asset != null)
        {
            m_total_size += m_cur_asset.m_size;
        }
    }

    private static bool IsSameAsset(AssetInfo a, AssetInfo b)
    {
        return a.m_pkg_name == b.m_pkg_name && a.m_asset_name == b.m_asset_name;
    }

    private static AssetInfo TakeNext()
    {
        int best = 0;
        for (int i = 1; i < m_download_list.Count; i++)
        {
            if (m_download_list[i].m_priority > m_download_list[best].m_priority)
            {
                best = i;
            }
        }
        AssetInfo asset_info = m_download_list[best];
        m_download_list.RemoveAt(best);
        return asset_info;
    }

    private static IEnumerator DownloadLoop(int run_id)
    {
        while (run_id == m_run_id)
        {
            if (IsDiskFull)
            {
                break;
            }
            if (m_download_list.Count == 0)
            {
                if (m_fail_list.Count == 0)
                {
                    break;
                }
                yield return new WaitForSeconds(RETRY_INTERVAL);
                if (run_id != m_run_id)
                {
                    yield break;
                }
                m_download_list.AddRange(m_fail_list);
                m_fail_list.Clear();
                continue;
            }

            AssetInfo asset_info = TakeNext();
            m_cur_asset = asset_info;
            bool success = false;
            // The asset list's url first, then its backup url.
            for (int attempt = 0; attempt < 2 && !success && !IsDiskFull; attempt++)
            {
                string url = AssetInfoManager.GetDownloadUrl(asset_info, attempt == 1);
                WWW www = new WWW(url);
                float time_out = asset_info.m_time_out > 0 ? asset_info.m_time_out : DEFAULT_TIME_OUT;
                float start_time = Time.realtimeSinceStartup;
                while (!www.isDone && Time.realtimeSinceStartup - start_time < time_out)
                {
                    yield return null;
                }
                if (run_id != m_run_id)
                {
                    www.Dispose();
                    yield break;
                }
                if (www.isDone && string.IsNullOrEmpty(www.error))
                {
                    success = SaveAsset(asset_info, www.bytes);
                }
                else
                {
                    Debug.LogError("[AssetDownloadManager] " + url + " : " + (www.isDone ? www.error : "time out"));
                }
                www.Dispose();
            }
            m_cur_asset = null;

            if (success)
            {
                AssetInfoManager.UpdateDownloadedAssetInfo(asset_info);
                m_downloaded_size += asset_info.m_size;
                if (OnAssetProcessed != null)
                {
                    OnAssetProcessed(asset_info);
                }
            }
            else
            {
                m_fail_list.Add(asset_info);
            }
        }
        if (run_id == m_run_id)
        {
            m_is_downloading = false;
        }
    }

    /// <summary>
    /// Checks the bytes against the listed md5 and writes them where the asset is loaded from; a
    /// package or a compressed asset arrives as a zip, which is unpacked into its folder.
    /// </summary>
    private static bool SaveAsset(AssetInfo asset_info, byte[] bytes)
    {
        if (bytes == null)
        {
            return false;
        }
        if (!string.IsNullOrEmpty(asset_info.m_md5) && !string.Equals(GetMd5(bytes), asset_info.m_md5, StringComparison.OrdinalIgnoreCase))
        {
            Debug.LogError("[AssetDownloadManager] md5 differs: " + asset_info.m_pkg_name + "/" + asset_info.m_asset_name);
            return false;
        }

        string path = AssetInfoManager.GetAssetDownloadPath(asset_info.m_pkg_name, asset_info.m_asset_name);
        string folder = Path.GetDirectoryName(path);
        bool is_zip = asset_info.m_is_pkg || asset_info.HasFeature(AssetInfoManager.FEATURE_COMPRESS);
        string write_path = is_zip && !asset_info.m_is_pkg ? path + AssetInfoManager.FEATURE_COMPRESS : path;
        try
        {
            if (!Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }
            DriveInfo drive = new DriveInfo(Path.GetPathRoot(Path.GetFullPath(folder)));
            if (drive.IsReady && drive.AvailableFreeSpace < bytes.Length)
            {
                IsDiskFull = true;
                Debug.LogError("[AssetDownloadManager] disk full.");
                return false;
            }
            File.WriteAllBytes(write_path, bytes);
        }
        catch (Exception e)
        {
            Debug.LogError("[AssetDownloadManager] write " + write_path + " failed: " + e.Message);
            return false;
        }

        if (is_zip)
        {
            bool unzipped = AssetFileManager.ProcessCompressFile(write_path, folder);
            File.Delete(write_path);
            return unzipped;
        }
        return true;
    }

    private static string GetMd5(byte[] bytes)
    {
        using (MD5 md5 = MD5.Create())
        {
            return BitConverter.ToString(md5.ComputeHash(bytes)).Replace("-", string.Empty).ToLowerInvariant();
        }
    }
}
