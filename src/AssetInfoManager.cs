/*
 * Tracks which asset bundle files the client has and which it must download, by checking the
 * server file list, the downloaded-file record and the release file list against each other. Init
 * reads the JSON saved under the persistent download folder and merges pending partial records
 * into the main record. It then checks all saved data, falls back to the release copies if needed,
 * and builds an in-memory table per package and asset. Download code then asks this table what to
 * fetch and from which URL, reports each finished file, and calls OnHotFixChecked so the state is
 * written back to disk. All state is static and shared, and Init must run first because it also
 * sets SPLIT_CHAR.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System.Linq;
using System.Security.Cryptography;

/// <summary>
/// 资源下载配置文件，保存下载的资源信息，检查资源情况
/// </summary>
public class AssetInfoManager
{
	// 静态资源路径
	public static string ASSET_RELEASE_ROOT_PATH = Application.streamingAssetsPath + "/ResourcesAssetBundle/Android/";

	// 动态资源路径
	public static string ASSET_DOWNLOAD_ROOT_PATH = Application.persistentDataPath + "/AssetBundles/Android/";

	// 配置源文件
	public const string ASSET_INFO_PKG_NAME = "asset_info_pkg.json";
	/// <summary>
	/// Server file list saved locally: the download URLs under "url" and "url_bak", and per-package
	/// asset records under "pkg".
	/// </summary>
	public const string SVR_FILE_LIST_NAME = "svr_file_list.json";
	// 配置保存文件
	public const string ASSET_INFO_FILE_NAME = "asset_info_file.json";
	/// <summary>
	/// Holds records of files downloaded since the last full save; Init merges it into
	/// ASSET_INFO_FILE_NAME and deletes it.
	/// </summary>
	public const string ASSET_INFO_FILE_PART_NAME = "asset_info_file_part.json";
	/// <summary>
	/// Part records are saved at most once per this many seconds, unless the count limit below is
	/// reached first.
	/// </summary>
	private const int SAVE_ASSET_FILE_LIST_TIME_INTERVAL = 5; // seconds
	/// <summary>
	/// After this many downloads since the last count-based save, the part records are saved even
	/// if the interval has not passed.
	/// </summary>
	private const int SAVE_ASSET_FILE_LIST_SIZE_LIMIT = 30;   // assets
	
	// 文件属性
	public const string FEATURE_FORCE = ".force";
	public const string FEATURE_ZIP = ".zip";
	public const string FEATURE_COMPRESS = ".compress";
	public const string FEATURE_OPTION = ".option";
	public const string FEATURE_ASSETBUNDLE = ".assetbundle";
	public const string FEATURE_TEXT = ".txt";
	public const string FEATURE_LUA = ".lua";
    public const string FEATURE_PNG = ".png";
    public const string FEATURE_BYTES = ".bytes";

	// 资源名中间使用的分割符
	public const string SPLIT = "---";
	/// <summary>
	/// Stays null until Init runs, so any Split call before Init fails.
	/// </summary>
	public static string[] SPLIT_CHAR;

	// 持久化文件后缀名
	public const string PERSIST_EXP = ".cdel";
	/// <summary>
	/// Both paths are relative to the project folder and are not used in this class.
	/// </summary>
	public const string PACKAGE_GEN_PATH                         = "./Assets/ResourcesAssetBundle/Android/";
	public const string PACKAGE_PLATFORM_PUBLISH_PATH			 = "./Assets/StreamingAssets/ResourcesAssetBundle/Android/";

	// 服务器资源列表（包括强制热更依赖的文件和分包配置文件）
	static Dictionary<string, Dictionary<string, AssetInfoBase>> m_downloaded_server_file_list_dict = new Dictionary<string, Dictionary<string, AssetInfoBase>>();
	/// <summary>
	/// Server list as JSON; set to null by OnHotFixChecked after it is saved.
	/// </summary>
	static JSONObject m_downloaded_server_file_list_json;
	static string m_load_url = string.Empty;
	static string m_load_bak_url = string.Empty;
	static string m_load_pkg_url = string.Empty;
	static string m_load_pkg_bak_url = string.Empty;
	static string m_server_pkg_version = string.Empty;

	// 已经下载完成的文件
	static JSONObject m_downloaded_asset_info_file_json;
	/// <summary>
	/// Records of downloads not yet merged; saved by SaveDownloadedAssetPartList and
	/// OnHotFixChecked.
	/// </summary>
	static JSONObject m_downloaded_asset_info_file_part_json;
	/// <summary>
	/// Unix seconds of the last part-record save; 0 turns off periodic saving until OnHotFixChecked
	/// runs.
	/// </summary>
	static long m_last_save_time;
	/// <summary>
	/// Downloads since the last count-based save; a time-based save does not reset it.
	/// </summary>
	static int m_last_download_count;

	// 包文件属性文件（用于包文件热更新）
	static JSONObject m_downloaded_asset_info_pkg_json;

	/// <summary>
	/// 初始化加载
	/// </summary>
	public static void Init()
	{
		// 创建动态资源索引目录
		if (!Directory.Exists(ASSET_DOWNLOAD_ROOT_PATH))
		{
			// The folder has to exist before anything is read from or saved into it.
			Debug.Log("create asset path=" + ASSET_DOWNLOAD_ROOT_PATH);
			CFileUtil.CreateDirectory(ASSET_DOWNLOAD_ROOT_PATH);
		}
		// 初始化分割符
		SPLIT_CHAR = new string[] { SPLIT };

		// 初始化变量
		m_downloaded_asset_info_file_json = new JSONObject(JSONObject.Type.OBJECT);
		// Each JSON starts as an empty object, because ReadAssetsInfoFile leaves the reference
		// unchanged when the file is missing.
		m_downloaded_server_file_list_json = new JSONObject(JSONObject.Type.OBJECT);
		m_downloaded_asset_info_pkg_json = new JSONObject(JSONObject.Type.OBJECT);
		m_downloaded_asset_info_file_part_json = new JSONObject(JSONObject.Type.OBJECT);

		// 加载本地保存的信息
		// 加载本地下载的配置文件
		ReadAssetsInfoFile(ref m_downloaded_asset_info_file_json, ASSET_INFO_FILE_NAME);
		// Reads the part records saved by SaveDownloadedAssetPartList or OnHotFixChecked in an
		// earlier run.
		ReadAssetsInfoFile(ref m_downloaded_asset_info_file_part_json, ASSET_INFO_FILE_PART_NAME);
		// 加载本地的配置文件
		ReadAssetsInfoFile(ref m_downloaded_asset_info_pkg_json, ASSET_INFO_PKG_NAME);
		ReadAssetsInfoFile(ref m_downloaded_server_file_list_json, SVR_FILE_LIST_NAME);

		// 检查读取的分包配置文件是否有效
		if (m_downloaded_asset_info_file_part_json != null && !CheckDownloadedAssetInfoListOrClean(ref m_downloaded_asset_info_file_part_json))
		{
			// The check has already deleted every downloaded file, so the part records start
			// empty.
			m_downloaded_asset_info_file_part_json = new JSONObject(JSONObject.Type.OBJECT);
			Debug.LogError("[Asset info file part json is not valid]");
		}

		// 检查加载的本地的asset_info_file_json文件
		if (m_downloaded_asset_info_file_json == null || m_downloaded_asset_info_file_json.type != JSONObject.Type.OBJECT)
		{
			m_downloaded_asset_info_file_json = new JSONObject(JSONObject.Type.OBJECT);
		}
		// 把分包文件配置写入到asset_info_file_json中
		var keys = m_downloaded_asset_info_file_part_json.keys;
		// Copies each part record into the main record, package by package, and replaces entries
		// with the same asset key. Example: part {"ui":{"a---1":X}} on main
		// {"ui":{"a---1":Y,"b---2":Z}} leaves "ui" as {a---1:X, b---2:Z}.
		for (int i = 0, count = m_downloaded_asset_info_file_part_json.keys_count; i < count; i++)
		{
			string pkg_name = keys[i];
			JSONObject pkg_json = m_downloaded_asset_info_file_part_json[pkg_name];
			JSONObject asset_dic = m_downloaded_asset_info_file_json[pkg_name];
			if (asset_dic == null)
			{
				asset_dic = new JSONObject(JSONObject.Type.OBJECT);
			}
			var sub_keys = pkg_json.keys;
			for (int j = 0, sub_count = pkg_json.keys_count; j < sub_count; j++)
			{
				string asset_name = sub_keys[j];
				// Reads the entry by index, which lines up with sub_keys[j].
				JSONObject asset_sub_info = pkg_json[j];
				asset_dic.SetField(asset_name, asset_sub_info);
			}
			m_downloaded_asset_info_file_json.SetField(pkg_name, asset_dic);
		}
		// 保存新的asset_info_file_json
		string partA_path = ASSET_DOWNLOAD_ROOT_PATH + ASSET_INFO_FILE_PART_NAME;
		// The merged record is saved right after this delete, so its contents are not lost even
		// though the part file is gone.
		if (File.Exists(partA_path))
		{
			File.Delete(partA_path);
		}
		CFileUtil.SaveDecryptString(m_downloaded_asset_info_file_json.ToString(), ASSET_DOWNLOAD_ROOT_PATH + ASSET_INFO_FILE_NAME);
		// 清空分包
		m_downloaded_asset_info_file_part_json = new JSONObject(JSONObject.Type.OBJECT);

		// 检查asset_info_file_json文件是否有效，如果无效，清理已下载的资源包，重新下载
		if (!CheckDownloadedAssetInfoListOrClean(ref m_downloaded_asset_info_file_json))
		{
			// On failure the check has already reset the record and emptied the download folder,
			// so every asset counts as not local.
			Debug.LogError("[AssetInfoManager] asset_info_file.json is not valid.");
		}

		// 如果加载的asset_info_pkg.json不正确，或者server_file_list.json不正确，从release目录重新加载这两个文件
		if (!CheckDownloadedAssetInfoPkgOrClean(ref m_downloaded_asset_info_pkg_json) || !CheckDownloadedSvrFileListOrClean(ref m_downloaded_server_file_list_json))
		{
			Debug.Log("[AssetInfoManager] Load local data fail, re-load from release.");
			// Falls back to the copies shipped under streaming assets, which are read as plain
			// decrypted text.
			ReadAssetsInfoFile(ref m_downloaded_asset_info_pkg_json, ASSET_INFO_PKG_NAME, true);
			ReadAssetsInfoFile(ref m_downloaded_server_file_list_json, SVR_FILE_LIST_NAME, true);
			// If the checks pass, the release copies are saved into the download folder so the
			// next Init reads them there.
			if (CheckDownloadedAssetInfoPkgOrClean(ref m_downloaded_asset_info_pkg_json) || CheckDownloadedSvrFileListOrClean(ref m_downloaded_server_file_list_json))
			{
				Debug.Log("[AssetInfoManager] Save release files to download.");
				CFileUtil.SaveDecryptString(m_downloaded_asset_info_pkg_json.ToString(), ASSET_DOWNLOAD_ROOT_PATH + ASSET_INFO_PKG_NAME);
				CFileUtil.SaveDecryptString(m_downloaded_server_file_list_json.ToString(), ASSET_DOWNLOAD_ROOT_PATH + SVR_FILE_LIST_NAME);
			}
			else
			{
				Debug.Log("[AssetInfoManager] All data not valid.");
				m_downloaded_asset_info_pkg_json = new JSONObject(JSONObject.Type.OBJECT);
				m_downloaded_server_file_list_json = new JSONObject(JSONObject.Type.OBJECT);
			}
		}

		// 获得资源下载的url
		if (m_downloaded_server_file_list_json["url"] != null)
		{
			// These URLs are used for single-asset downloads. They stay empty when the list has no
			// "url" fields, until UpdateServerFileList sets them.
			m_load_url = m_downloaded_server_file_list_json["url"].str;
		}
		if (m_downloaded_server_file_list_json["url_bak"] != null)
		{
			m_load_bak_url = m_downloaded_server_file_list_json["url_bak"].str;
		}

		// 初始化服务器文件列表字典
		InitSvrFileListDict();
	}

	public static void UnInit()
	{
	}

	// 下载最新的服务器热更新列表
	public static void CheckServerMetaDataForHotFix(ref List<AssetInfo> pkg_info_list, ref bool need_reload)
	{
		// Leaves pkg_info_list and need_reload unchanged when the meta data has no "pkg" object.
		JSONObject meta_data = OpData.GetMetaData();

		JSONObject pkg_json = meta_data["pkg"];
		if (pkg_json != null && pkg_json.type == JSONObject.Type.OBJECT)
		{
			// Package URLs and version are stored in static fields for GetDownloadUrl and
			// OnHotFixChecked.
			m_load_pkg_url = meta_data["url"].str;
			m_load_pkg_bak_url = meta_data["url_bak"].str;
			m_server_pkg_version = meta_data["version"].str;
			string svr_base_version = meta_data["base_version"].str;
			// Only a numeric reload_flag of exactly 1 asks for a reload.
			need_reload = meta_data["reload_flag"].n1 == 1 ? true : false;

			var keys = pkg_json.keys;
			pkg_info_list = new List<AssetInfo>();
			for (int i = 0, count = pkg_json.keys_count; i < count; i++)
			{
				// 解析所有pkg信息
				string pkg_name = keys[i];
				// Each package becomes a zip asset named from the base version. Example: package
				// "ui" with base_version "1.0" gives "ui.1.0.zip".
				AssetInfo asset_info = AssetInfo.Parse(pkg_json[pkg_name], pkg_name, pkg_name + "." + svr_base_version + FEATURE_ZIP, true);
				pkg_info_list.Add(asset_info);
			}
		}
	}

	/// <summary>
	/// Goes through every asset of every known package. An asset is queued if it is missing or
	/// outdated and also marked ".force", or if its name is in asset_name_dic for that package.
	/// </summary>
	public static void CheckDownloadedBaseAssets(Dictionary<string, List<string>> asset_name_dic, ref List<AssetInfo> require_asset_list)
	{
		require_asset_list = new List<AssetInfo>();
		foreach (var pkg in m_downloaded_server_file_list_dict)
		{
			// 对每个包的文件检查，如果文件不是本地最新文件，添加到下载列表中
			string pkg_name = pkg.Key;
			List<string> base_name_list = new List<string>();
			// Packages not in asset_name_dic have no named assets, so only forced assets can be
			// queued for them.
			if (asset_name_dic.ContainsKey(pkg_name))
			{
				base_name_list = asset_name_dic[pkg_name];
			}
			Dictionary<string, AssetInfoBase> map = m_downloaded_server_file_list_dict[pkg_name];
			foreach (var asset in map)
			{
				string asset_name = asset.Key;
				AssetInfoBase asset_info_base = map[asset_name];
				bool need_update = false;
				// Only forced assets that need an update take this path. Any other asset is queued
				// only when it is named in base_name_list, even if it is already up to date.
				if (CheckAssetRequiresUpdate(pkg_name, asset_name) && asset_info_base.HasFeature(FEATURE_FORCE))
				{
					// 强制下载的资源 或 不存在的资源
					need_update = true;
				}
				else
				{
					// 指定的Asset
					foreach (var name in base_name_list)
					{
						if (name == asset_name)
						{
							need_update = true;
							break;
						}
					}
				}
				if (need_update == true)
				{
					AssetInfo asset_info = AssetInfo.Parse(asset_info_base);
					require_asset_list.Add(asset_info);
				}
			}
		}
	}

	/// <summary>
	/// Merges one package's server file list into both the saved JSON and the in-memory table. The
	/// URLs are replaced every time, even when "file_list" is absent.
	/// </summary>
	public static void UpdateServerFileList(JSONObject file_list_json, string pkg_name)
	{
		JSONObject server_file_list_dict_json = file_list_json["file_list"];

		m_load_url = file_list_json["url"].str;
		m_load_bak_url = file_list_json["url_bak"].str;
		m_downloaded_server_file_list_json.SetField("url", file_list_json["url"]);
		m_downloaded_server_file_list_json.SetField("url_bak", file_list_json["url_bak"]);

		if (server_file_list_dict_json != null)
		{
			// 写入前，inject或复制一个JSONObject
			JSONObject json_info = m_downloaded_server_file_list_json["pkg"];
			if (json_info == null || json_info.type != JSONObject.Type.OBJECT)
			{
				json_info = new JSONObject(JSONObject.Type.OBJECT);
			}
			JSONObject pkg_json_info = json_info[pkg_name];
			if (pkg_json_info == null)
			{
				pkg_json_info = new JSONObject(JSONObject.Type.OBJECT);
			}

			var server_file_list_dict_keys = server_file_list_dict_json.keys;
			for (int i = 0, count = server_file_list_dict_json.keys_count; i < count; i++)
			{
				string name = server_file_list_dict_keys[i];
				JSONObject item = server_file_list_dict_json[name];

				// 写入
				pkg_json_info.SetField(name, item);

				// 检查服务器下载asset列表是否要更新
				AssetInfoBase asset_info = AssetInfoBase.Parse(item, pkg_name, name, false);
				// The record key is shortened to the part before "---" to get the table key.
				// Example: "hero.assetbundle---v3" gives "hero.assetbundle".
				string asset_name = name.Split(SPLIT_CHAR, StringSplitOptions.RemoveEmptyEntries)[0];
				if (!m_downloaded_server_file_list_dict.ContainsKey(pkg_name))
				{
					Dictionary<string, AssetInfoBase> pkg_table = new Dictionary<string, AssetInfoBase>();
					m_downloaded_server_file_list_dict.Add(pkg_name, pkg_table);
				}
				if (m_downloaded_server_file_list_dict[pkg_name].ContainsKey(asset_name))
				{
					AssetInfoBase tmp = m_downloaded_server_file_list_dict[pkg_name][asset_name];
					// A changed MD5 clears both the local and release flags, so
					// CheckAssetRequiresUpdate reports the asset as needing a download.
					if (asset_info.m_md5 != tmp.m_md5)
					{
						// 更新的Asset，需要重新下载
						tmp.m_is_local = false;
						tmp.m_is_release = false;
						tmp.m_md5 = asset_info.m_md5;
					}
					// The timestamp is updated even when the MD5 matches, because download URLs
					// end with it.
					tmp.m_timestamp = asset_info.m_timestamp;
				}
				else
				{
					// A new asset enters as parsed, with no local or release flag, so it counts as
					// needing a download.
					m_downloaded_server_file_list_dict[pkg_name].Add(asset_name, asset_info);
				}
			}

			// 写入新的server_file_list
			json_info.SetField(pkg_name, pkg_json_info);
			m_downloaded_server_file_list_json.SetField("pkg", json_info);
		}
	}

    /// <summary>
    /// A package download copies that package's meta data entry into the package record, where
    /// CheckPkgRequiresHotFixUpdate later finds its op_md5. A single-asset download updates the
    /// table and adds a part record.
    /// </summary>
    public static void UpdateDownloadedAssetInfo(AssetInfo downloaded_asset_info)
	{
		if (downloaded_asset_info.m_is_pkg)
		{
			JSONObject meta_data = OpData.GetMetaData();
			// The package must still appear under the meta data's "pkg"; if the entry is missing
			// or not an object, nothing is recorded.
			JSONObject assets = meta_data["pkg"][downloaded_asset_info.m_pkg_name];
			if (assets != null && assets.type == JSONObject.Type.OBJECT)
			{
				JSONObject pkg_json = m_downloaded_asset_info_pkg_json["pkg"];
				if (pkg_json == null || pkg_json.type != JSONObject.Type.OBJECT)
				{
					pkg_json = new JSONObject(JSONObject.Type.OBJECT);
				}
				pkg_json.SetField(downloaded_asset_info.m_pkg_name, assets);
				m_downloaded_asset_info_pkg_json.SetField("pkg", pkg_json);
			}
		}
		else
		{
			// 更新m_downloaded_server_file_list_dict
			string pkg_name = downloaded_asset_info.m_pkg_name;
			string asset_name = downloaded_asset_info.m_asset_name;
			// The part record key is rebuilt as name---param, the same form as server list keys,
			// so InitSvrFileListDict can match it next run.
			string asset_name_in_record = asset_name + SPLIT + downloaded_asset_info.m_param;

			AssetInfoBase tmp = GetAssetInfoBaseFromDict(pkg_name, asset_name);
			if (tmp == null)
			{
				Debug.LogError("[UpdateAssetInfo] 有新资源添加到dict中: " + asset_name);
			}
			else
			{
				// The asset is now marked as downloaded and not from release, so
				// GetAssetLoadFullPath points to the download folder.
				m_downloaded_server_file_list_dict[pkg_name][asset_name].m_md5 = downloaded_asset_info.m_md5;
				m_downloaded_server_file_list_dict[pkg_name][asset_name].m_size = downloaded_asset_info.m_size;
				m_downloaded_server_file_list_dict[pkg_name][asset_name].m_timestamp = downloaded_asset_info.m_timestamp;
				m_downloaded_server_file_list_dict[pkg_name][asset_name].m_is_release = false;
				m_downloaded_server_file_list_dict[pkg_name][asset_name].m_is_local = true;
			}

			JSONObject info = new JSONObject(JSONObject.Type.OBJECT);
			info.SetField("md5", new JSONObject(downloaded_asset_info.m_md5));
			info.SetField("size", new JSONObject(downloaded_asset_info.m_size));
			info.SetField("ts", new JSONObject(downloaded_asset_info.m_timestamp));

			JSONObject pkg_json_info = m_downloaded_asset_info_file_part_json[pkg_name];
			if (pkg_json_info == null)
			{
				pkg_json_info = new JSONObject(JSONObject.Type.OBJECT);
			}
			pkg_json_info.SetField(asset_name_in_record, info);
			m_downloaded_asset_info_file_part_json.SetField(pkg_name, pkg_json_info);
			// The count drives the size-based save in SaveDownloadedAssetPartList.
			m_last_download_count++;

			// 每过固定时间或者处理固定个数的数据保存一次
			SaveDownloadedAssetPartList();
		}
	}

	// 所有热更都完成，重新保存所有数据
	public static void OnHotFixChecked()
	{
		Debug.Log("[OnHotFixChecked]");
		// Saves the server package version as the current meta version, both in config and in
		// memory.
		ConfigUtil.ModifyField(ConfigType.MetaVersion, new JSONObject(m_server_pkg_version));
		OpData.MetaVersion = m_server_pkg_version;

		CFileUtil.SaveDecryptString(m_downloaded_asset_info_pkg_json.ToString(), ASSET_DOWNLOAD_ROOT_PATH + ASSET_INFO_PKG_NAME);
		// A second call of one start (loading again after the loading error box's OK) finds the
		// list saved and cleared by the first.
		if (m_downloaded_server_file_list_json != null)
		{
			CFileUtil.SaveDecryptString(m_downloaded_server_file_list_json.ToString(), ASSET_DOWNLOAD_ROOT_PATH + SVR_FILE_LIST_NAME);
		}
		Debug.Log("Save asset_info_pkg.json");
		Debug.Log("Save server_file_list.json");

		// Saves the part records in full, rather than merging them, so the next Init merges them
		// on startup.
		CFileUtil.SaveDecryptString(m_downloaded_asset_info_file_part_json.ToString(), ASSET_DOWNLOAD_ROOT_PATH + ASSET_INFO_FILE_PART_NAME);
		Debug.Log("Save asset_info_file_part.json");
		m_downloaded_server_file_list_json = null;
		// Setting this non-zero turns on the periodic part saves for downloads that follow.
		m_last_save_time = TimerManager.UnixTime();
	}

	public static void SaveDownloadedAssetPartList()
	{
		// Before the first OnHotFixChecked no periodic save happens; the part records are kept in
		// memory only.
		if (m_last_save_time == 0)
		{
			return;
		}
		var now = TimerManager.UnixTime();
		// Example: the 30th download since the last count-based save writes the file and resets
		// the count to 0. Otherwise a download 5 or more seconds after the last save writes it.
		if (m_last_download_count >= SAVE_ASSET_FILE_LIST_SIZE_LIMIT)
		{
			CFileUtil.SaveDecryptString(m_downloaded_asset_info_file_part_json.ToString(), ASSET_DOWNLOAD_ROOT_PATH + ASSET_INFO_FILE_PART_NAME);
			m_last_save_time = now;
			m_last_download_count = 0;
		}
		else if (now - m_last_save_time >= SAVE_ASSET_FILE_LIST_TIME_INTERVAL)
		{
			CFileUtil.SaveDecryptString(m_downloaded_asset_info_file_part_json.ToString(), ASSET_DOWNLOAD_ROOT_PATH + ASSET_INFO_FILE_PART_NAME);
			m_last_save_time = now;
		}
	}

	/// <summary>
	/// Accepts a name with or without ".assetbundle" and searches every package. Example: "hero" is
	/// looked up as "hero.assetbundle".
	/// </summary>
	public static bool IsDynamicAsset(string asset_name)
	{
		if (asset_name == null)
		{
			Debug.LogError("[IsDynamicAsset] Asset name is null!!");
			return false;
		}
		if (!asset_name.EndsWith(FEATURE_ASSETBUNDLE))
		{
			asset_name += FEATURE_ASSETBUNDLE;
		}
		foreach (var kv1 in m_downloaded_server_file_list_dict)
		{
			Dictionary<string, AssetInfoBase> map = kv1.Value;
			if (map.ContainsKey(asset_name))
			{
				return true;
			}
		}
		return false;
	}

	public static AssetInfo GetAssetInfo(string pkg_name, string asset_name)
	{
		// Removes any "---" suffix so the short name matches the table key.
		if (asset_name.Contains(SPLIT))
		{
			asset_name = asset_name.Split(SPLIT_CHAR, StringSplitOptions.RemoveEmptyEntries)[0];
		}
		AssetInfoBase asset_info_base = GetAssetInfoBaseFromDict(pkg_name, asset_name);
		// The result comes from AssetInfo.Parse given null when the asset is not in the table.
		return AssetInfo.Parse(asset_info_base);
	}

    /// <summary>
    /// Builds base/package/name.timestamp. Package zips use their asset name; single assets use the
    /// full recorded file name. Example: base "B", package "ui", full name "a---1", timestamp 42
    /// gives "B/ui/a---1.42".
    /// </summary>
    public static string GetDownloadUrl(AssetInfo asset_info, bool use_backup)
	{
		string url = null;
		if (use_backup)
		{
			if (asset_info.m_is_pkg)
			{
				url = m_load_pkg_bak_url + "/" + asset_info.m_pkg_name + "/" + asset_info.m_asset_name + "." + asset_info.m_timestamp;
			}
			else
			{
				url = m_load_bak_url + "/" + asset_info.m_pkg_name + "/" + GetAssetFullName(asset_info.m_pkg_name, asset_info.m_asset_name) + "." + asset_info.m_timestamp;
			}
		}
		else
		{
			if (asset_info.m_is_pkg)
			{
				url = m_load_pkg_url + "/" + asset_info.m_pkg_name + "/" + asset_info.m_asset_name + "." + asset_info.m_timestamp;
			}
			else
			{
				url = m_load_url + "/" + asset_info.m_pkg_name + "/" + GetAssetFullName(asset_info.m_pkg_name, asset_info.m_asset_name) + "." + asset_info.m_timestamp;
			}
		}
		// Escapes characters such as spaces that cannot appear raw in a URI; "/" separators are
		// kept.
		url = Uri.EscapeUriString(url);
		return url;
	}

	/// <summary>
	/// Returns null for assets not in the table, and the URL then has an empty name part.
	/// </summary>
	static string GetAssetFullName(string pkg_name, string asset_name)
	{
		AssetInfoBase asset_info_base = GetAssetInfoBaseFromDict(pkg_name, asset_name);
		if (asset_info_base != null)
		{
			return asset_info_base.m_asset_full_name;
		}
		return null;
	}

	/// <summary>
	/// Accepts either a short name or a full record key, because any "---" suffix is removed before
	/// the lookup.
	/// </summary>
	static AssetInfoBase GetAssetInfoBaseFromDict(string pkg_name, string asset_name)
	{
		if (asset_name.Contains(SPLIT))
		{
			asset_name = asset_name.Split(SPLIT_CHAR, StringSplitOptions.RemoveEmptyEntries)[0];
		}
		if (m_downloaded_server_file_list_dict.ContainsKey(pkg_name))
		{
			if (m_downloaded_server_file_list_dict[pkg_name].ContainsKey(asset_name))
			{
				return m_downloaded_server_file_list_dict[pkg_name][asset_name];
			}
		}
		return null;
	}

	/// <summary>
	/// Release assets load from streaming assets, all others from the download folder. Unrecorded
	/// assets return null.
	/// </summary>
	public static string GetAssetLoadFullPath(string pkg_name, string asset_name)
	{
		AssetInfoBase asset_info_base = GetAssetInfoBaseFromDict(pkg_name, asset_name);
		if (asset_info_base == null)
		{
			Debug.LogError("Searching asset is not recorded: " + pkg_name + "/" + asset_name);
			return null;
		}
		if (asset_info_base.m_is_release)
		{
			return GetAssetReleasePath(pkg_name, asset_name);
		}
		return GetAssetDownloadPath(pkg_name, asset_name);
    }
	
	public static string GetAssetDownloadPath(string pkg_name, string asset_name)
	{
		// The name is used as given; no "---" suffix is removed here.
		return ASSET_DOWNLOAD_ROOT_PATH + pkg_name + "/" + asset_name;
    }

    static string GetAssetReleasePath(string pkg_name, string asset_name)
	{
		// Release files are named with "@" in place of "%", so the name is changed the same way.
		return ASSET_RELEASE_ROOT_PATH + pkg_name + "/" + asset_name.Replace("%", "@");
    }

    /// <summary>
    /// Release files are read as decrypted text, and downloaded files as raw bytes passed to
    /// JSONObject. If the file is missing, json_data keeps its previous value.
    /// </summary>
    static void ReadAssetsInfoFile(ref JSONObject json_data, string file_name, bool is_release_asset = false)
	{
		string data_path = is_release_asset ? ASSET_RELEASE_ROOT_PATH : ASSET_DOWNLOAD_ROOT_PATH;
		string assetinfo_path = data_path + file_name;
		
		if(File.Exists(assetinfo_path))
		{
			if (is_release_asset)
			{
				string filedata = CFileUtil.LoadDecryptString(assetinfo_path);
				
				if (!string.IsNullOrEmpty(filedata))
				{
					json_data = new JSONObject(filedata);
				}
				else
				{
					json_data = new JSONObject(JSONObject.Type.OBJECT);
				}
			}
			else
			{
				byte[] content = null;
				try
				{
					content = CFileUtil.LoadObject(assetinfo_path);
				}
				catch (Exception e)
				{
					Debug.LogError(e.ToString());
					// A read failure is logged and reported, and parsing still goes ahead with the
					// null content.
					BuglyReportManager.AddException(e);
				}
				json_data = new JSONObject(content, false);
			}
		}
		else
		{
			Debug.Log("[AssetInfoManager] Read file err, file does not exist: " + assetinfo_path);
		}
	}

	/// <summary>
	/// 检查字典中每一项的信息是否正确
	/// </summary>
	/// <param name="asset_dict_json"></param>
	/// <returns></returns>
	static bool CheckAssetInfoListJsonValidity(JSONObject asset_dict_json)
	{
		// Every entry must have both "md5" and "size"; the first bad entry makes the whole
		// dictionary fail.
		if (!JSONObject.IsValid(asset_dict_json) || asset_dict_json.type != JSONObject.Type.OBJECT)
		{
			Debug.Log("[CheckAssetInfoListJsonValidity] Input json is null.");
			return false;
		}
		var keys = asset_dict_json.keys;
		for (int i = 0, count = asset_dict_json.keys_count; i < count; i++)
		{
			string asset_file_name = keys[i];
			JSONObject v = asset_dict_json[asset_file_name];
			if (!v.HasField("md5") || !v.HasField("size"))
			{
				Debug.LogError("[CheckAssetInfoListJsonValidity] Asset item is not valid: " + asset_file_name);
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// 检查分包Assets的json文件
	/// </summary>
	/// <returns></returns>
	static bool CheckDownloadedAssetInfoListOrClean(ref JSONObject asset_info_file_json)
	{
		bool valid = true;

		if (!JSONObject.IsValid(asset_info_file_json) || asset_info_file_json.type != JSONObject.Type.OBJECT)
		{
			valid = false;
		}
		else
		{
			JSONObject json_dict = asset_info_file_json;
			var keys = json_dict.keys;
			for (int i = 0, count = json_dict.keys_count; i < count; i++)
			{
				string pkg_name = keys[i];
				JSONObject asset_dict_json = json_dict[pkg_name];
				if (!CheckAssetInfoListJsonValidity(asset_dict_json))
				{
					valid = false;
					break;
				}
			}
		}

		if (!valid)
		{
			asset_info_file_json = new JSONObject(JSONObject.Type.OBJECT);
			CleanLocalAsset();
			Debug.LogError("[AssetInfoFile is not valid]");
		}
		return valid;
	}

	/// <summary>
	/// 检查server file list json字典类型
	/// </summary>
	/// <param name="svr_file_list_json"></param>
	/// <returns></returns>
	static bool CheckDownloadedSvrFileListOrClean(ref JSONObject svr_file_list_json)
	{
		bool valid = false;

		if (JSONObject.IsValid(svr_file_list_json) && JSONObject.IsValid(svr_file_list_json["pkg"]))
		{
			JSONObject file_list_json = svr_file_list_json["pkg"];
			// The inner check gets a copy of the reference to "pkg", so its reset affects only
			// that copy. The reset below then replaces the whole list.
			valid = CheckDownloadedAssetInfoListOrClean(ref file_list_json);
		}

		if (!valid)
		{
			svr_file_list_json = new JSONObject(JSONObject.Type.OBJECT);
			CleanLocalAsset();
			Debug.LogError("[svr_file_list.json is not valid]");
		}
		return valid;
	}

	/// <summary>
	/// 检查asset_info_pkg_json
	/// </summary>
	/// <param name="asset_info_pkg_json"></param>
	/// <returns></returns>
	static bool CheckDownloadedAssetInfoPkgOrClean(ref JSONObject asset_info_pkg_json)
	{
		bool valid = false;

		if (JSONObject.IsValid(asset_info_pkg_json) && JSONObject.IsValid(asset_info_pkg_json["pkg"]))
		{
			// The package record is checked as one flat dictionary, with each package entry
			// needing md5 and size.
			valid = CheckAssetInfoListJsonValidity(asset_info_pkg_json["pkg"]);
		}

		if (!valid)
		{
			asset_info_pkg_json = new JSONObject(JSONObject.Type.OBJECT);
			CleanLocalAsset();
			Debug.LogError("[asset_info_pkg.json is not valid]");
		}
		return valid;
	}

	static void CleanLocalAsset()
	{
		// Deletes files in every subfolder, including the saved JSON records, but leaves the
		// folders.
		DirectoryInfo root_dir = new DirectoryInfo(ASSET_DOWNLOAD_ROOT_PATH);
		FileInfo[] file_info_list = root_dir.GetFiles("*.*", SearchOption.AllDirectories);
		Debug.LogError("[Delete file] found file count: " + file_info_list.Length);
		foreach (FileInfo file_info in file_info_list)
		{
			File.Delete(file_info.FullName);
			Debug.LogError("[Delete file] " + file_info.FullName);
		}
	}

	/// <summary>
	/// A package needs a hot fix unless the package record holds the same op_md5 as the server
	/// package. Missing records or fields count as needing one.
	/// </summary>
	public static bool CheckPkgRequiresHotFixUpdate(AssetInfo svr_pkg_info)
	{
		JSONObject assets = m_downloaded_asset_info_pkg_json["pkg"];
		if (assets != null && assets.type != JSONObject.Type.NULL)
		{
			JSONObject local_pkg = assets[svr_pkg_info.m_pkg_name];
			if (local_pkg != null && local_pkg.type != JSONObject.Type.NULL && local_pkg["op_md5"] != null && local_pkg["op_md5"].str == svr_pkg_info.m_op_md5)
			{
				// 不需要下载的情况
                return false;
			}
		}
        return true;
	}

	public static bool CheckAssetRequiresUpdate(string pkg_name, string asset_name)
	{
		AssetInfoBase asset_info_base = GetAssetInfoBaseFromDict(pkg_name, asset_name);
		if (asset_info_base == null)
		{
			Debug.Log("[CheckAssetRequiresUpdate] Could not find asset: " + asset_name);
			return true;
		}
		// The local flag is checked first. A zero-length downloaded file counts as missing, so an
		// empty file is fetched again.
		if (asset_info_base.m_is_local)
		{
			string asset_download_path = GetAssetDownloadPath(pkg_name, asset_name);
			FileInfo file = new FileInfo(asset_download_path);
			if (!file.Exists || file.Length == 0)
			{
				Debug.Log("[CheckAssetRequiresUpdate] Could not find asset download file: " + asset_name);
				return true;
			}
			return false;
		}
		if (asset_info_base.m_is_release)
		{
			string asset_release_path = GetAssetReleasePath(pkg_name, asset_name);
			FileInfo file = new FileInfo(asset_release_path);
			if (!file.Exists || file.Length == 0)
			{
				Debug.Log("[CheckAssetRequiresUpdate] Could not find asset release file: " + asset_name);
				return true;
			}
			return false;
		}
		// Assets that are neither local nor release, such as new assets or ones whose MD5 changed,
		// always need a download.
		return true;
	}

	/// <summary>
	/// Builds the table in two passes. The server list sets each asset and marks it local when the
	/// downloaded record's MD5 for the same full key matches. The release list then marks matching
	/// assets as release or adds assets the server list lacks.
	/// </summary>
	private static void InitSvrFileListDict()
	{
		if (m_downloaded_server_file_list_json.HasField("pkg"))
		{
			JSONObject all_pkgs = m_downloaded_server_file_list_json["pkg"];
			var pkg_keys = all_pkgs.keys;
			for (int i = 0, count = all_pkgs.keys_count; i < count; i++)
			{
				string pkg_name = pkg_keys[i];
				if (!m_downloaded_server_file_list_dict.ContainsKey(pkg_name))
				{
					Dictionary<string, AssetInfoBase> pkg_table = new Dictionary<string, AssetInfoBase>();
					m_downloaded_server_file_list_dict.Add(pkg_name, pkg_table);
				}
				JSONObject svr_list_json_map = all_pkgs[pkg_name];
				JSONObject download_list_json_map = m_downloaded_asset_info_file_json[pkg_name];

				var sub_keys = svr_list_json_map.keys;
				// 遍历每个文件
				for (int j = 0, sub_count = svr_list_json_map.keys_count; j < sub_count; j++)
				{
					///// asset name
					string asset_file_name = sub_keys[j];
					AssetInfoBase asset_info = AssetInfoBase.Parse(svr_list_json_map[asset_file_name], pkg_name, asset_file_name, false);
					if (asset_info != null)
					{
						// 将信息同步到m_downloaded_server_file_list_dict
						string asset_name = asset_file_name;
						if (asset_name.Contains(SPLIT))
						{
							asset_name = asset_name.Split(SPLIT_CHAR, StringSplitOptions.RemoveEmptyEntries)[0];
						}

						if (!m_downloaded_server_file_list_dict[pkg_name].ContainsKey(asset_name))
						{
							m_downloaded_server_file_list_dict[pkg_name].Add(asset_name, asset_info);
						}
						else
						{
							// A later key with the same short name replaces the earlier entry in
							// the table.
							m_downloaded_server_file_list_dict[pkg_name][asset_name] = asset_info;
						}
                        if (download_list_json_map != null)
						{
							// Looks up the downloaded record by the full key, so a changed "---"
							// suffix means no match and no local flag.
							JSONObject downloaded_info = download_list_json_map[asset_file_name];
							if (downloaded_info != null)
							{
								string server_file_md5 = asset_info.m_md5;
								string downloaded_file_md5 = downloaded_info["md5"].str;
								if (server_file_md5 == downloaded_file_md5)
								{
									asset_info.m_is_local = true;
								}
							}
						}
					}
				}
			}
		}

		// 读取release里的文件列表信息
		JSONObject release_json = new JSONObject(JSONObject.Type.OBJECT);
		// Reads the shipped file list from streaming assets; if it is missing, the empty object
		// makes this loop do nothing.
		ReadAssetsInfoFile(ref release_json, ASSET_INFO_FILE_NAME, true);
		var release_pkg_keys = release_json.keys;
		for (int i = 0, count = release_json.keys_count; i < count; i++)
		{
			// 遍历每个包
			string pkg_name = release_pkg_keys[i];
			JSONObject release_pkg_info = release_json[pkg_name];

			var release_pkg_keys_k = release_pkg_info.keys;
			for (int j = 0, count_j = release_pkg_info.keys_count; j < count_j; j++)
			{
				///// asset name
				string asset_file_name = release_pkg_keys_k[j];
				AssetInfoBase release_asset_info = AssetInfoBase.Parse(release_pkg_info[asset_file_name], pkg_name, asset_file_name, false);
				if (release_asset_info != null)
				{
					// 将信息同步到m_downloaded_server_file_list_dict
					string asset_name = asset_file_name.Split(SPLIT_CHAR, StringSplitOptions.RemoveEmptyEntries)[0];
					// The full key is shortened inside the lookup, so this finds the same entry
					// that asset_name refers to.
					AssetInfoBase downloaded_asset_info = GetAssetInfoBaseFromDict(pkg_name, asset_file_name);
					if (downloaded_asset_info != null)
					{
						// An asset can be both local and release. CheckAssetRequiresUpdate tests
						// the local flag first, while GetAssetLoadFullPath prefers the release
						// path.
						if (downloaded_asset_info.m_md5 == release_asset_info.m_md5)
							m_downloaded_server_file_list_dict[pkg_name][asset_name].m_is_release = true;
					}
					else
					{
						if (!m_downloaded_server_file_list_dict.ContainsKey(pkg_name))
						{
							Dictionary<string, AssetInfoBase> pkg_table = new Dictionary<string, AssetInfoBase>();
							m_downloaded_server_file_list_dict.Add(pkg_name, pkg_table);
						}
						release_asset_info.m_is_release = true;
						// Release-only assets are added already marked release, so they load from
						// streaming assets without a download.
						m_downloaded_server_file_list_dict[pkg_name].Add(asset_name, release_asset_info);
						Debug.LogError("[Init Dict] " + asset_name + " is not in sever_list but in release_list");
					}
				}
			}
		}
		release_json = null;
		// The main download record is no longer needed in memory after this pass, because local
		// state now lives in the table.
		m_downloaded_asset_info_file_json = null;
	}
}
