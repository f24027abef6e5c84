/*
 * Reads the op_white_info table into a WhiteInfoBrief: maintain.is_white goes to m_isWhite, and
 * meta.is_white and meta.info's three version strings go to the matching fields. The method is
 * static, so it needs no component instance.
 */
using UnityEngine;

public class White_InfoModel :MonoBehaviour
{
	
	public static WhiteInfoBrief GetWhiteInfo ()
	{
		WhiteInfoBrief brief = new WhiteInfoBrief();
		DataTable op_white_info = DataManager.GetTable("op_white_info");
		// A missing table or data returns the brief with its defaults. Each field has its own
		// HasField guard, so partial JSON fills only what is present.
		if(op_white_info != null && op_white_info.m_data != null)
		{
			JSONObject op_white_json = op_white_info.m_data;
			if(op_white_json.HasField("maintain"))
			{
				JSONObject maintain = op_white_json.GetField("maintain");
				if(maintain.HasField("is_white"))
				{
					brief.m_isWhite = maintain["is_white"].n1;
				}
			}
			if(op_white_json.HasField("meta"))
			{
				JSONObject meta = op_white_json.GetField("meta");
				if(meta.HasField("is_white"))
				{
					brief.is_white = meta["is_white"].n1;
				}
				if(meta.HasField("info"))
				{
					JSONObject info = meta.GetField("info");
					if(info.HasField("req_version"))
					{
						brief.info.req_version = info["req_version"].str;
					}
					if(info.HasField("raw_version"))
					{
						brief.info.raw_version = info["raw_version"].str;
					}
					if(info.HasField("cur_version"))
					{
						brief.info.cur_version = info["cur_version"].str;
					}
				}
			}
		}
		return brief;
	}
}
