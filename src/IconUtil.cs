/*
 * Puts a named icon on a transform through ResourceManager and falls back to a fixed default icon
 * when that load fails. GetDefaultName builds a fallback name from a dash-separated icon name and
 * checks the asset key and its download.
 */
using UnityEngine;
using System;

public class IconUtil
{
	static private string m_pkg_name = "dyn_resource_icon";
	static private string m_default_icon = "1000-1";
	static private string m_bg_default = 1000 + "-" + 1000;

	public static void LoadIcon(Transform obj, string icon_name)
	{
		// On failure the default icon loads with the last flag set, and any DynamicLoadIcon on the
		// object caches its texture info.
		if(icon_name == null) icon_name = string.Empty;
		if(ResourceManager.LoadIcon(obj, icon_name, string.Empty, false))
		{
			return;
		}
		else
		{
			ResourceManager.LoadIcon(obj, m_default_icon, string.Empty, true);
			DynamicLoadIcon dyn_icon = Util.GetOneWidget<DynamicLoadIcon>(obj);
			if(dyn_icon != null)
			{
				dyn_icon.CacheTexInfo();
			}
		}
	}

	/// <summary>
	/// Replaces the last dash segment with 0, so "205-3-7" becomes "205-3-0". A key that exists but
	/// is not downloaded gives the default icon.
	/// </summary>
	private static string GetDefaultName(string icon_name)
	{
		if(icon_name.Contains("-"))
		{
			string[] icon_name_array = icon_name.Split('-');
			int first_id = -1;
			int.TryParse(icon_name_array[0], out first_id);
			if(first_id == -1)
			{
				return icon_name;
			}
			switch(first_id)
			{
				case 1001: // 一个背景的1001，传递进来形成了 1001-1101，这里处理一下
				case 105:
					return m_bg_default;
				default:
					string default_name_no_suffix = first_id + "";
					for(int i = 0; i < icon_name_array.Length - 1; i++)
					{
						if(i == 0)
							default_name_no_suffix = icon_name_array[0];
						else
							default_name_no_suffix += "-" + icon_name_array[i];
					}
					default_name_no_suffix += "-0";

					var is_has_default = AssetUpdateManager.HasAssetKey(default_name_no_suffix);
					if(is_has_default)
					{
						if(AssetUpdateManager.IsAssetDownloaded(m_pkg_name, default_name_no_suffix + ".assetbundle", false, 10))
							return default_name_no_suffix;
						else
							return m_default_icon;
					}
					else
					{
						return default_name_no_suffix;
					}
			}
		}
		else
		{
			return icon_name;
		}
	}
}
