/*
 * Builds asset records either from an AssetInfoBase or from a JSON entry, and writes name, md5,
 * size and timestamp back out as JSON. Both Parse overloads split a combined name into an asset
 * name and a parameter. They also assign a priority: 1 for packages, 11 when the parameter
 * contains ".force", and 0 otherwise.
 */
using UnityEngine;

public class AssetInfo
{
	public string m_pkg_name = string.Empty;
	public string m_asset_name = string.Empty;
	public string m_param = string.Empty;
	public string m_md5 = string.Empty;
	public int m_size;
	public long m_timestamp;
	public int m_time_out;
	public int m_priority;

	public bool m_is_pkg;

	public string m_op_md5; //ios独有

	public JSONObject ToJson()
	{
		JSONObject json = new JSONObject(JSONObject.Type.OBJECT);

		// The key rejoins name and parameter with "---", so a record with an empty parameter is
		// written as "name---".
		json.SetField("key", new JSONObject(m_asset_name + "---" + m_param));
		json.SetField("md5", new JSONObject(m_md5));
		json.SetField("size", new JSONObject(m_size));
		json.SetField("ts", new JSONObject(m_timestamp));
		
		return json;
	}

	public bool HasFeature (string feature)
	{
		// This is a plain substring test, so ".force" also matches any longer parameter that
		// contains it.
		return m_param.Contains(feature);
	}

	public static AssetInfo Parse(AssetInfoBase asset_base)
	{
		if (asset_base == null)
		{
			return null;
		}

		AssetInfo ai = new AssetInfo();

		ai.m_pkg_name = asset_base.m_pkg_name;
		ai.m_md5 = asset_base.m_md5;
		ai.m_size = asset_base.m_size;

		// The full name is expected to split into at least two non-empty parts: the first becomes
		// the asset name and the second the parameter.
		string[] files = asset_base.m_asset_full_name.Split(AssetInfoManager.SPLIT_CHAR, System.StringSplitOptions.RemoveEmptyEntries);

		ai.m_asset_name = files[0];
		ai.m_param = files[1];

		ai.m_timestamp = asset_base.m_timestamp;
		ai.m_is_pkg = asset_base.m_is_pkg;

		if(ai.m_is_pkg){
			ai.m_priority = 1;
		}
		else {
			ai.m_priority = ai.HasFeature(".force") ? 11 : 0;
		}

		return ai;
	}

	public static AssetInfo Parse(JSONObject json, string pkg_name, string full_name, bool is_pkg)
	{
		if (json == null || json.type == JSONObject.Type.NULL)
		{
			return null;
		}

		// Missing JSON or a missing md5, size or ts field gives null, so callers must check the
		// result.
		if (!json.HasField("md5") || !json.HasField("size") || !json.HasField("ts"))
		{
			return null;
		}

		AssetInfo ai = new AssetInfo();
		ai.m_pkg_name = pkg_name;
		ai.m_md5 = json["md5"].str;
		ai.m_size = (int)json["size"].n;
		ai.m_is_pkg = is_pkg;

		if(is_pkg){
			//包名,需要加后缀
			ai.m_asset_name = full_name;

			//创建时间
			ai.m_timestamp = json["ts"].type == JSONObject.Type.STRING ? long.Parse(json["ts"].str) : json["ts"].l;
			// Packages always get the fixed ".zip" parameter and priority 1, whatever their name
			// holds.
			ai.m_param = ".zip";
			ai.m_priority = 1;
			ai.m_op_md5 = json.HasField("op_md5") ? json["op_md5"].str : null; //ios独有
		}else{
			//包含参数
			if(full_name.Contains("---")){
				string[] files = full_name.Split(AssetInfoManager.SPLIT_CHAR, System.StringSplitOptions.RemoveEmptyEntries);
				ai.m_asset_name = files[0];
				ai.m_param = files[1];
			}else{
				ai.m_asset_name = full_name;
			}

			// Unlike the package branch, ts is read here only as a number.
			ai.m_timestamp = json["ts"].l;
			ai.m_priority = ai.HasFeature(".force") ? 11 : 0;
		}

		return ai;
	}
}
