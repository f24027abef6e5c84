/*
 * Looks up the vertical offset between two UI blocks in a table loaded from a config text
 * resource. Keys have the form "upName-downName", built from the background transforms that each
 * block's UIAlignInfo component references. The table is parsed once with spaces stripped, then
 * cached in a static field; a missing resource caches an empty table. Lookups return false and
 * leave offset unchanged when a component, background or key is missing.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIAlignInfo : MonoBehaviour
{
	static Dictionary<string, float> ui_up_down_info_dic=null;

	public static Dictionary<string, float> GetUpDownInfo(){
		if (ui_up_down_info_dic == null) {
			TextAsset asset = Resources.Load<TextAsset>("Config/Block_Distance");
			if(asset == null){
				ui_up_down_info_dic = new Dictionary<string, float>();
			}else{
				string txt = asset.text.Replace(" ",string.Empty);
				ui_up_down_info_dic = UIToolsUtil.BlockDistanceParseFromTXT(txt);
				// The parsed dictionary stays cached, so the asset can be unloaded right after
				// parsing.
				Resources.UnloadAsset(asset) ;
			}
		}
		return ui_up_down_info_dic;
	}

	public static bool GetUpDownInfo(Transform up,Transform down,ref float offset){
		bool ret = false;

		UIAlignInfo upAlignInfo = up.GetComponent<UIAlignInfo> ();
		if (upAlignInfo == null) {
			return ret;
		}
	
		Transform upBlockBG = upAlignInfo.down_bg;
		if (upBlockBG == null) {
			return ret;
		}

		string upBlockBGName = UIToolsUtil.GetUIName(upBlockBG);
		string downBlockBGName = string.Empty;
		// A block compared with itself uses its own down background on both sides, giving a key
		// like "A-A".
		if (up == down) {
			downBlockBGName = upBlockBGName;
		} else {
			UIAlignInfo downAlignInfo = down.GetComponent<UIAlignInfo>();
			if(downAlignInfo == null){
				return ret;
			}
	
			Transform downBlockBG = downAlignInfo.up_bg;
			if(downBlockBG == null){
				return ret;
			}

			downBlockBGName = UIToolsUtil.GetUIName(downBlockBG);
		}
		
		// For example, backgrounds named "A" and "B" give the key "A-B", so order matters.
		string key = upBlockBGName + "-" + downBlockBGName;
		
		Dictionary<string, float> dic = GetUpDownInfo ();
		if (dic.ContainsKey (key)) {
			offset=dic[key];
			ret = true;
		}

		return ret;
	}

	public static bool GetUpDownInfo(string up,string down,ref float offset){
		string key = up + "-" + down;
		Dictionary<string, float> dic = GetUpDownInfo ();
		if (dic.ContainsKey (key)) {
			offset=dic[key];
			return true;
		}
		return false;
	}

	public static bool HasUpDownInfo(string up,string down){
		string key = up + "-" + down;
		Dictionary<string, float> dic = GetUpDownInfo ();
		return dic.ContainsKey (key);
	}

	public Transform up;
	public Transform up_bg;
	public Transform down_bg;

	public bool bScroolView = false;

	public Transform GetUIAlignInfoBG(){
		// A single background is returned only when both fields point to the same transform; if
		// both are null, this returns null.
		if (up_bg != down_bg) {
			return null;		
		}
		return up_bg;
	}

	public static Transform GetUIAlignInfoBG(Transform tran){
		UIAlignInfo alignInfo = tran.GetComponent<UIAlignInfo> ();
		if (alignInfo == null) {
			return null;
		}
		return alignInfo.GetUIAlignInfoBG ();
	}
}
