/*
 * Reads the locally stored bookmark JSON and turns its entries into BookmarkBrief values for
 * listing and lookup. Each entry is an array: index 0 supplies both m_id and m_sid, then position,
 * type, name and time. A synthetic, non-editable entry stands for the player's own current city.
 * The Request methods only build MdNetParam calls for bookmark_add, bookmark_updt and
 * bookmark_del, and the shown code never changes the stored JSON.
 */
using System;
using System.Collections.Generic;

public class BookmarkModel
{
	/// <summary>
	/// A type of 0 keeps every entry and any other value keeps only entries of that type. With type
	/// 0 the self entry is inserted after sorting, so it is always first.
	/// </summary>
	public static List<BookmarkBrief> GetBookmarkList(int type)
	{
		List<BookmarkBrief> list = new List<BookmarkBrief>();

		JSONObject jsonObject = UserData.GetBookmarkJson();
		if (JSONObject.IsValid(jsonObject))
		{
			for (int i = 0, len = jsonObject.list_count; i < len; i++)
			{
				JSONObject jsonTitle = jsonObject[i];
				int type2 = (int)jsonTitle[2].l;
				if (type2 == type || type == 0)
				{
					BookmarkBrief data = new BookmarkBrief();
					data.m_id = jsonTitle[0].l;
					data.m_sid = (int)jsonTitle[0].l;
					data.m_pos = (int)jsonTitle[1].l;
					data.m_coord = CityModel.IdToCoord(data.m_pos);
					data.m_type = type2;
					data.m_name = jsonTitle[3].str;
					data.m_time = jsonTitle[4].l;
					data.m_editable = true;
					data.m_icon_name = DataUtil.GetIconName(ICON_TYPE.BOOKMARK_FLAG, data.m_type);
					list.Add(data);
				}
			}
		}

		// Newest first: entries with times 50 and 80 come out as 80, then 50.
		list.Sort((BookmarkBrief x, BookmarkBrief y) => { return y.m_time.CompareTo(x.m_time); });

		if (type == 0)
		{
			list.Insert(0, FakeSelfBookmark());
		}

		return list;
	}

	public static BookmarkBrief GetBookmark(int sid, int pos)
	{
		BookmarkBrief data = new BookmarkBrief();
		// The found flag is ignored. On no match the result carries only the pos and sid of the
		// last entry scanned.
		HasMarked(sid, pos, out data);
		return data;
	}


	public static bool HasMarked(int sid, int pos, out BookmarkBrief bb)
	{
		// The player's own city on their own server matches before the JSON is read and returns
		// true even if nothing is stored.
		if (pos == CityModel.GetCurrId() && sid == PlayerModel.GetSelfPlayerDetail().m_svr_id) 
		{
			bb = FakeSelfBookmark();
			return true;
		}
		
		JSONObject jsonObject = UserData.GetBookmarkJson();
		bb = new BookmarkBrief();
		if (JSONObject.IsValid(jsonObject))
		{
			for (int i = 0, len = jsonObject.list_count; i < len; i++)
			{
				JSONObject jsonTitle = jsonObject[i];
				bb.m_pos = (int)jsonTitle[1].l;
				bb.m_sid = (int)jsonTitle[0].l;
				if (bb.m_pos == pos && bb.m_sid == sid)
				{
					bb.m_id = jsonTitle[0].l;
					bb.m_coord = CityModel.IdToCoord(bb.m_pos);
					bb.m_type = (int)jsonTitle[2].l;
					bb.m_name = jsonTitle[3].str;
					bb.m_editable = true;
					bb.m_icon_name = DataUtil.GetIconName(ICON_TYPE.BOOKMARK_FLAG, bb.m_type);
					return true;
				}
			}
		}
		return false;
	}

	private static BookmarkBrief FakeSelfBookmark()
	{
		return new BookmarkBrief()
		{
			m_id = -1,
			m_sid = PlayerModel.GetSelfPlayerDetail().m_svr_id,
			m_pos = CityModel.GetCurrId(),
			m_coord = CityModel.GetCurrCoord(),
			m_type = (int)BOOKMARK_TYPE.SELF,
			m_name = UserData.GetUserName(),
			m_editable = false,
			m_icon_name = DataUtil.GetIconName(ICON_TYPE.BOOKMARK_FLAG, (int)BOOKMARK_TYPE.SELF)
		};
	}

	public static MdNetParam RequestChange(int pos, int type, string name, int sid)
	{
		MdNetParam param = new MdNetParam(Const.s_server_url, "bookmark_updt", 13, false, false, false, false, false);

		param.AddParam("key0", pos);
		param.AddParam("key1", name);
		param.AddParam("key2", type);
		param.AddParam("key3", sid);

		return param;
	}

	public static MdNetParam RequestAdd(int pos, int type, string name, int sid)
	{
		MdNetParam param = new MdNetParam(Const.s_server_url, "bookmark_add", 13, false, false, false, false, false);

		param.AddParam("key0", pos);
		param.AddParam("key1", name);
		param.AddParam("key2", type);
		param.AddParam("key3", sid);

		return param;
	}

	/// <summary>
	/// The index at which the two parallel selection lists hold this pos and sid together, or -1.
	/// </summary>
	public static int GetSelectedIndex(List<int> pos_list, List<int> sid_list, int pos, int sid)
	{
		// Stops at the shorter list, so an index past either list's end is never returned.
		for (int i = 0; i < pos_list.Count && i < sid_list.Count; i++)
		{
			if (pos_list[i] == pos && sid_list[i] == sid)
			{
				return i;
			}
		}
		return -1;
	}

	public static MdNetParam RequestDelete(List<int> pos_list, List<int> sid_list)
	{
		MdNetParam param = new MdNetParam(Const.s_server_url, "bookmark_del", 13, false, false, false, false, false);

		// Joins with a leading comma, then strips it: [3, 7] becomes ",3,7" and then "3,7". An
		// empty list is sent as an empty string.
		string pos_str = string.Empty;
		foreach (int i in pos_list)
		{
			pos_str += "," + i;
		}
		if (!string.IsNullOrEmpty(pos_str))
		{
			pos_str = pos_str.Substring(1);
		}
		param.AddParam("key0", pos_str);

		string sid_str = string.Empty;
		foreach (int i in sid_list)
		{
			sid_str += "," + i;
		}
		if (!string.IsNullOrEmpty(sid_str))
		{
			sid_str = sid_str.Substring(1);
		}
		param.AddParam("key1", sid_str);

		return param;
	}
}
