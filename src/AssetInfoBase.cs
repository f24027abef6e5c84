/*
 * Holds the raw record of an asset or package as read from JSON, with the combined name left
 * unsplit. AssetInfo.Parse splits that name later and derives the priority.
 */
using UnityEngine;

public class AssetInfoBase
{
	public string m_pkg_name;
	public string m_asset_full_name;

	public string m_md5;
	public long m_timestamp;
	public int m_size;
	
	public bool m_is_pkg;

	public bool m_is_local;
	public bool m_is_release = false;

	public bool HasFeature (string feature)
	{
		// Searches the whole combined name, parameter part included.
		return m_asset_full_name.Contains(feature);
	}

	public static AssetInfoBase Parse(JSONObject json, string pkg_name, string full_name, bool is_pkg)
	{
		if (json == null || json.type == JSONObject.Type.NULL)
		{
			return null;
		}

		if (!json.HasField("md5") || !json.HasField("size") || !json.HasField("ts"))
		{
			return null;
		}

		AssetInfoBase ab = new AssetInfoBase();

		ab.m_pkg_name = pkg_name;
		ab.m_asset_full_name = full_name;
		ab.m_md5 = json["md5"].str;
		ab.m_size = (int)json["size"].n;
		// ts is read only as a number, and every parsed entry starts as not local and not
		// released.
		ab.m_timestamp = json["ts"].l;
		ab.m_is_pkg = is_pkg;
		ab.m_is_local = false;
		ab.m_is_release = false;

		return ab;
	}
}
