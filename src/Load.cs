/*
 * AssetType names the file kinds that AssetUpdateManager.GetAssetType resolves. Load's constructor
 * resolves name and path that way and reads the file at once, so isDone is always true; a bundle
 * that fails to open is reported to Bugly and re-downloaded. The static helpers read files without
 * the download check, ForceLoadLua from the load path and ForceLoadBytes and LoadAssetPrefab from
 * the download path.
 */
using UnityEngine;
using System;
using System.IO;

public enum AssetType
{
    ASSETBUNDLE,
    TEXT,
    LUA,
    TEXTURE,
    BYTES,
    NONE
}

public class Load
{
    AssetBundle m_asset_bundle = null;
    byte[] m_bytes = null;
    string m_text = null;
    Texture2D m_texture = null;
    AssetType m_asset_type = AssetType.NONE;
    string m_pkg_name = null;
    string m_asset_name = null;
    string m_full_name = null;

    AssetInfo m_asset_info = null;

    public Load(string pkg_name, string asset_name)
    {
        // asset_name comes back lowercased and, when a suffix was matched, with that suffix, so
        // the info lookup and stored name use the resolved file name.
        m_asset_type = AssetUpdateManager.GetAssetType(ref m_full_name, pkg_name, ref asset_name);
        m_asset_info = AssetUpdateManager.GetAssetInfo(pkg_name, asset_name);
        m_pkg_name = pkg_name;
        m_asset_name = asset_name;
        switch (m_asset_type)
        {
            case AssetType.ASSETBUNDLE:
                    try
                    {
                        m_asset_bundle = AssetBundle.LoadFromFile(m_full_name);
                        if (m_asset_bundle == null)
                            throw new Exception("AssetBundle load failed: " + m_full_name);
                    }
                    catch (Exception e)
                    {
                        m_asset_bundle = null;
                        BuglyAgent.ReportException(e, "Asset Error!");
                        // 有资源错误
                        AssetUpdateManager.AssetReDownload(pkg_name, asset_name);
                    }
                break;
            case AssetType.TEXT:
            case AssetType.LUA:
                // Text and Lua go through the encrypted reader, while textures and raw bytes read
                // the file as stored.
                m_bytes = CFileUtil.LoadEncryptBytes(m_full_name);
                break;
            case AssetType.TEXTURE:
                m_bytes = CFileUtil.LoadObject(m_full_name);
                // LoadImage resizes the empty texture to the image's own size.
                m_texture = new Texture2D(0, 0);
                m_texture.LoadImage(m_bytes);
                m_texture.name = m_asset_name;
                break;
            case AssetType.BYTES:
                m_bytes = CFileUtil.LoadObject(m_full_name);
                break;
            default:
                break;
        }
    }

    //强制加载
    public static string ForceLoadLua
        (string pkg_name, string asset_name)
    {
        string full_name = AssetUpdateManager.GetAssetLoadFullPath(pkg_name, asset_name);
        string ret = CFileUtil.LoadEncryptString(full_name);
        return ret;
    }

    public static byte[] ForceLoadBytes
        (string pkg_name, string asset_name)
    {
        string full_name = AssetUpdateManager.GetAssetFullName(pkg_name, asset_name);
        byte[] ret = CFileUtil.LoadObject(full_name);
        return ret;
    }

    public bool isDone
    {
        get { return true; }
    }

    public string error
    {
        get
        {
            if (m_asset_type == AssetType.NONE)
            {
                return "asset not exist, package :[" + m_pkg_name + "]" + m_asset_name;
            }
            else if (m_asset_type == AssetType.ASSETBUNDLE && m_asset_bundle == null)
            {
                return "asset is bad, package :[" + m_pkg_name + "]" + m_asset_name;
            }
            else if (!isDone)
            {
                return "asset not loaded, package :[" + m_pkg_name + "]" + m_asset_name;
            }

            return null;
        }
    }

    public bool IsOption()
    {
        if (string.IsNullOrEmpty(m_asset_info.m_param))
            return false;
        return m_asset_info.m_param.Contains(AssetUpdateManager.FEATURE_OPTION);
    }

    public byte[] bytes
    {
        get { 
            // When nothing was loaded, as for bundles, the getter reads the file on each call
            // without caching it.
            if (m_bytes == null && File.Exists(m_full_name))
                return CFileUtil.LoadObject(m_full_name);
            return m_bytes; 
        }
        set { m_bytes = value; }
    }

    public string text
    {
        get { return m_text; }
    }

    public AssetBundle assetBundle
    {
        get
		{ 
			return m_asset_bundle; 
		}
    }

    private void FixLuaBug()
    {
        AssetBundle bundle = new AssetBundle();
        try
        {
            bundle.LoadAsset("none");
        }
        catch
        {
        }
        bundle.Unload(false);
    }

    //加载拉取的资源包
    public static AssetBundle LoadAssetPrefab(string package, string asset)
    {
        AssetBundle bundle = null;
        // ".assetbundle" is appended and the file checked first, so a missing file gives null
        // rather than a load error.
        string asset_full_path = AssetUpdateManager.GetAssetFullName(package, asset + ".assetbundle");
        if (File.Exists (asset_full_path)) {
            bundle = AssetBundle.LoadFromFile(asset_full_path);
        }
        return bundle;
    }
}
