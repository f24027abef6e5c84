using System;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using UnityEngine;

/// <summary>
/// Files of the download folder: removes a downloaded asset so that it counts as missing again, and
/// unpacks the zip files that packages and compressed assets come as.
/// </summary>
public class AssetFileManager
{
    /// <summary>
    /// Deletes the asset's downloaded file. Its record stays, and AssetInfoManager reads a record
    /// without its file as an asset that has to be downloaded.
    /// </summary>
    public static void DeleteAssetFile(AssetInfo asset_info)
    {
        if (asset_info == null)
        {
            return;
        }
        string path = AssetInfoManager.GetAssetDownloadPath(asset_info.m_pkg_name, asset_info.m_asset_name);
        if (File.Exists(path))
        {
            File.Delete(path);
            Debug.Log("[AssetFileManager] delete " + path);
        }
    }

    /// <summary>
    /// Unpacks the zip at raw_path into the folder dest_path (made when missing), keeping the
    /// folders inside the zip. False when the zip is missing or cannot be read.
    /// </summary>
    public static bool ProcessCompressFile(string raw_path, string dest_path)
    {
        if (!File.Exists(raw_path))
        {
            Debug.LogError("[AssetFileManager] no compressed file: " + raw_path);
            return false;
        }
        try
        {
            if (!Directory.Exists(dest_path))
            {
                Directory.CreateDirectory(dest_path);
            }
            FastZip zip = new FastZip();
            zip.ExtractZip(raw_path, dest_path, null);
            return true;
        }
        catch (Exception e)
        {
            Debug.LogError("[AssetFileManager] unzip " + raw_path + " failed: " + e.Message);
            return false;
        }
    }
}
