/*
 * Drives the bookmark window: each tab handler loads one category of bookmarks from BookmarkModel
 * and hands it, with the current selection, to the view through AddParam and RenderView. Opening
 * goes through action_open, whose flags BookmarkView.view_open reads before it broadcasts back the
 * tab action for its stored tab, so a reopen ends in one of the tab handlers. Edit mode keeps the
 * selection as two parallel lists of pos and sid. Item clicks toggle pairs in them, and the footer
 * delete sends them in one request. Rename, go-to and select clicks read sid and pos back out of
 * the list item's object name.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BookmarkCtl : WindowBaseCtl
{
	/// <summary>
	/// Category of the tab last loaded; it is passed back as "status" when this window is reopened
	/// after a rename, refresh or delete.
	/// </summary>
	private BOOKMARK_TYPE m_cur_btn_type;
	private List<BookmarkBrief> m_bookmark_list = new List<BookmarkBrief>();
	/// <summary>
	/// The selection is two parallel lists: m_select_pos_list[i] and m_select_sid_list[i] name one
	/// bookmark. Every add and remove touches both at the same index, so they stay the same length.
	/// </summary>
	private List<int> m_select_pos_list = new List<int>();
	private List<int> m_select_sid_list = new List<int>();
	/// <summary>
	/// Target of the pending map tip, stored before one of the repeating Delay methods starts
	/// polling, because those methods read it.
	/// </summary>
	private Coord m_coord = new Coord();
	/// <summary>
	/// True while the list shows edit-mode rows; item clicks are ignored unless this is set.
	/// </summary>
	private bool m_is_editing = false;

	public BookmarkCtl()
	{
	}

	public override IEnumerator action_init(Hashtable map)
	{
		yield return StartCoroutine(base.action_init(map));
		// Subscribes to the "user bookmark_rename" message that BookmarkRenameCtl broadcasts after
		// a successful save, so the list here is rebuilt through action_refresh_bookmark.
		MsgManager.AddListener(MsgHelper.Action("user", "bookmark_rename"), MsgHelper.Action("Bookmark", "action_refresh_bookmark"), false);
		
	}

	public override IEnumerator action_open(Hashtable map)
	{
		yield return StartCoroutine(base.action_open(map));
		if (!this.gameObject.activeSelf)
		{
			this.gameObject.SetActive(true);
		}

		// Defaults for a plain open: reset and re_pos true and editing off. Callers that want to
		// keep the user's place pass reset and re_pos false and is_editing true.
		bool reset = true;
		bool re_pos = true;
		this.m_is_editing = false;

		if (map.ContainsKey("reset"))
		{
			reset = (bool)((bool)map["reset"]);
		}

		if (map.ContainsKey("is_editing"))
		{
			this.m_is_editing = (bool)((bool)map["is_editing"]);
		}

		if (map.ContainsKey("re_pos"))
		{
			re_pos = (bool)((bool)map["re_pos"]);
		}

		// The params of an earlier render are cleared before the three flags are added for
		// view_open.
		this.ClearParam(map);
		this.AddParam(map, "reset", reset);
		this.AddParam(map, "re_pos", re_pos);
		this.AddParam(map, "is_editing", this.m_is_editing);
		this.RenderView(map);
	}

	public override IEnumerator action_close(Hashtable map)
	{
		this.ClearParam(map);
		this.RenderView(map);

		yield break;
	}

	#region UI上的按钮点击上来后，响应的消息调用

	public IEnumerator action_back_btn(Hashtable map)
	{
		this.ClearParam(map);
		MsgManager.Broadcast(MsgHelper.Action("Bookmark", "action_close"));
		yield break;
	}

	/// <summary>
	/// Loads the ALL category and renders it; the friend, favourite and enemy handlers below follow
	/// the same steps with a different category.
	/// </summary>
	public IEnumerator action_all_tab_btn(Hashtable map)
	{
		m_cur_btn_type = BOOKMARK_TYPE.ALL;
		this.m_bookmark_list = BookmarkModel.GetBookmarkList((int)this.m_cur_btn_type);

		bool reset = true;
		bool re_pos = true;

		if (map.ContainsKey("re_pos"))
		{
			re_pos = (bool)((bool)map["re_pos"]);
		}

		if (map.ContainsKey("reset"))
		{
			reset = (bool)((bool)map["reset"]);
		}

		// A tab click without a reset key starts with empty selection lists, while a reopen that
		// passes reset false keeps the pairs already picked.
		if (reset)
		{
			// Fresh list objects are assigned instead of clearing the old ones, so any list the
			// view kept from an earlier render is left as it was.
			this.m_select_pos_list = new List<int>();
			this.m_select_sid_list = new List<int>();
		}

		this.ClearParam(map);
		this.AddParam(map, "re_pos", re_pos);
		this.AddParam(map, "bookmark_list", this.m_bookmark_list);
		this.AddParam(map, "select_pos_list", this.m_select_pos_list);
		this.AddParam(map, "select_sid_list", this.m_select_sid_list);
		this.RenderView(map);

		yield break;
	}

	/// <summary>
	/// Same flow as action_all_tab_btn for the FRIEND category.
	/// </summary>
	public IEnumerator action_friend_tab_btn(Hashtable map)
	{
		this.m_cur_btn_type = BOOKMARK_TYPE.FRIEND;
		this.m_bookmark_list = BookmarkModel.GetBookmarkList((int)this.m_cur_btn_type);
		bool reset = true;
		bool re_pos = true;

		if (map.ContainsKey("re_pos"))
		{
			re_pos = (bool)((bool)map["re_pos"]);
		}

		if (map.ContainsKey("reset"))
		{
			reset = (bool)((bool)map["reset"]);
		}

		if (reset)
		{
			this.m_select_pos_list = new List<int>();
			this.m_select_sid_list = new List<int>();
		}

		this.ClearParam(map);
		this.AddParam(map, "re_pos", re_pos);
		this.AddParam(map, "bookmark_list", this.m_bookmark_list);
		this.AddParam(map, "select_pos_list", this.m_select_pos_list);
		this.AddParam(map, "select_sid_list", this.m_select_sid_list);
		this.RenderView(map);

		yield break;
	}
	/// <summary>
	/// Same flow as action_all_tab_btn for the FAVORITE category.
	/// </summary>
	public IEnumerator action_favourite_tab_btn(Hashtable map)
	{
		this.m_cur_btn_type = BOOKMARK_TYPE.FAVORITE;
		this.m_bookmark_list = BookmarkModel.GetBookmarkList((int)this.m_cur_btn_type);

		bool reset = true;
		bool re_pos = true;

		if (map.ContainsKey("re_pos"))
		{
			re_pos = (bool)((bool)map["re_pos"]);
		}

		if (map.ContainsKey("reset"))
		{
			reset = (bool)((bool)map["reset"]);
		}

		if (reset)
		{
			this.m_select_pos_list = new List<int>();
			this.m_select_sid_list = new List<int>();
		}

		this.ClearParam(map);
		this.AddParam(map, "re_pos", re_pos);
		this.AddParam(map, "bookmark_list", this.m_bookmark_list);
		this.AddParam(map, "select_pos_list", this.m_select_pos_list);
		this.AddParam(map, "select_sid_list", this.m_select_sid_list);
		this.RenderView(map);

		yield break;
	}
	
	/// <summary>
	/// Same flow as action_all_tab_btn for the ENEMY category.
	/// </summary>
	public IEnumerator action_enemy_tab_btn(Hashtable map)
	{
		this.m_cur_btn_type = BOOKMARK_TYPE.ENEMY;
		this.m_bookmark_list = BookmarkModel.GetBookmarkList((int)this.m_cur_btn_type);
		bool reset = true;
		bool re_pos = true;

		if (map.ContainsKey("re_pos"))
		{
			re_pos = (bool)((bool)map["re_pos"]);
		}

		if (map.ContainsKey("reset"))
		{
			reset = (bool)((bool)map["reset"]);
		}

		if (reset)
		{
			this.m_select_pos_list = new List<int>();
			this.m_select_sid_list = new List<int>();
		}

		this.ClearParam(map);
		this.AddParam(map, "re_pos", re_pos);
		this.AddParam(map, "bookmark_list", this.m_bookmark_list);
		this.AddParam(map, "select_pos_list", this.m_select_pos_list);
		this.AddParam(map, "select_sid_list", this.m_select_sid_list);
		this.RenderView(map);

		yield break;
	}

	public IEnumerator action_item_edit_btn(Hashtable map)
	{
		Transform button = (Transform)map["button"];
		// The row's name sits six parents above the edit button. BookmarkView.CreateBookmarkList
		// writes it as sid, pos, editable, so index 0 is sid and index 1 is pos.
		Transform bg = button.parent.parent.parent.parent.parent.parent;
		List<string> param_list = Util.GetParamList(bg.name);
		int sid = int.Parse(param_list[0]);
		int pos = int.Parse(param_list[1]);
		BookmarkBrief bookmark = BookmarkModel.GetBookmark(sid, pos);

		// The rename window gets the bookmark plus a callback action whose params reopen this
		// window with reset and re_pos false and editing on, which keeps the selection and list
		// position.
		Hashtable info = new Hashtable();
		Hashtable rename_param = new Hashtable();
		rename_param.Add("status", m_cur_btn_type);
		rename_param.Add("reset", false);
		rename_param.Add("is_editing", true);
		rename_param.Add("re_pos", false);
		info.Add("bookmark", bookmark);
		info.Add("callback", MsgHelper.Action("Bookmark", "action_open"));
		info.Add("callback_param", rename_param);

		MsgManager.Broadcast(MsgHelper.Action("BookmarkRename", "action_open"), info);

		// 在action_open中会设置当前窗口的状态为激活状态
		yield break;
	}

	/// <summary>
	/// Runs on the "user bookmark_rename" message. It reopens the window on the current tab in edit
	/// mode, with the selection and list position kept, using the same params as the edit callback.
	/// </summary>
	IEnumerator action_refresh_bookmark(Hashtable param)
	{
		Hashtable rename_param = new Hashtable();
		rename_param.Add("status", m_cur_btn_type);
		rename_param.Add("reset", false);
		rename_param.Add("is_editing", true);
		rename_param.Add("re_pos", false);
		MsgManager.Broadcast(MsgHelper.Action("Bookmark", "action_open"), rename_param);
		yield break;
	}

	public IEnumerator action_item_goto_btn(Hashtable map)
	{
		Transform button = (Transform)map["button"];
		// The go-to button sits four parents below the row, a different depth from the edit
		// button.
		Transform bg = button.parent.parent.parent.parent;
		List<string> param_list = Util.GetParamList(bg.name);
		int sid = int.Parse(param_list[0]);
		int pos = int.Parse(param_list[1]);
		Coord coord = CityModel.IdToCoord(pos);

		// The window is closed, through the plugin name this controller runs under, only when the
		// map switch reports success.
		if (MdUtil.SwitchToWorldMap(sid, coord.m_x, coord.m_y, true, false))
		{
		    MsgManager.Broadcast(MsgHelper.Action(this.m_cur_plugin, "action_close"));
		}

		yield break;
	}

	public IEnumerator action_footer_delete_btn(Hashtable map)
	{
		// The delete request is sent only when something is selected; with nothing selected, the
		// window still reopens below.
		if (m_select_pos_list.Count > 0 && m_select_sid_list.Count > 0)
		{
			MdNetParam net_param = BookmarkModel.RequestDelete(this.m_select_pos_list, this.m_select_sid_list);
			yield return StartCoroutine(NetProtocol.SyncRequest(net_param));
			int error_code = NetProtocol.GetErrCode(net_param, true);

			// A nonzero error code stops here without reopening, so the selection and edit mode
			// stay as they were.
			if (error_code != 0)
			{
				yield break;
			}
		}

		// reset and is_editing are left out, so action_open falls back to reset true and editing
		// off. That empties the selection and returns to the normal footer, while re_pos false
		// keeps the list position.
		Hashtable has_param = new Hashtable();
		has_param.Add("status", m_cur_btn_type);
		has_param.Add("re_pos", false);
		MsgManager.Broadcast(MsgHelper.Action("Bookmark", "action_open"), has_param);
		yield break;
	}

	public IEnumerator action_footer_done_btn(Hashtable map)
	{
		// Leaves edit mode without touching the selection lists; the next edit click replaces
		// them.
		this.m_is_editing = false;

		this.ClearParam(map);
		this.AddParam(map, "re_pos", false);
		this.AddParam(map, "is_editing", this.m_is_editing);
		this.RenderView(map);

		yield break;
	}

	public IEnumerator action_footer_edit_btn(Hashtable map)
	{
		// Entering edit mode always starts from an empty selection.
		this.m_is_editing = true;
		this.m_select_pos_list = new List<int>();
		this.m_select_sid_list = new List<int>();

		this.ClearParam(map);
		this.AddParam(map, "re_pos", false);
		this.AddParam(map, "is_editing", this.m_is_editing);
		this.AddParam(map, "select_pos_list", this.m_select_pos_list);
		this.AddParam(map, "select_sid_list", this.m_select_sid_list);
		this.RenderView(map);

		yield break;
	}

	public IEnumerator action__d__d__d_bookmark_item(Hashtable map)
	{
		// Item clicks select only in edit mode; in normal mode this handler does nothing.
		if (!this.m_is_editing)
		{
			yield break;
		}

		Transform cur_bg = (Transform)map["button"];
		List<string> param_list = Util.GetParamList(cur_bg.name);
		int sid = int.Parse(param_list[0]);
		int pos = int.Parse(param_list[1]);
		// Index 2 is the editable flag, written as 1 or 0 by CreateBookmarkList.
		int editable = int.Parse(param_list[2]);

		// 若点击的收藏为自己的主基地，直接return
		PlayerDetail self = PlayerModel.GetSelfPlayerDetail();
		// The player's own main base can't be added to the selection. It is recognised by a
		// matching server id and city pos with editable 0.
		if (self.m_svr_id == sid && self.m_city_pos == pos && editable == 0)
		{
			yield break;
		}

		// Membership is tested on the sid and pos pair at the same index, and this toggle removes
		// that one entry from both lists.
		int sel_index = BookmarkModel.GetSelectedIndex(m_select_pos_list, m_select_sid_list, pos, sid);
		if (sel_index >= 0)
		{
			m_select_pos_list.RemoveAt(sel_index);
			m_select_sid_list.RemoveAt(sel_index);
		}
		else
		{
			m_select_pos_list.Add(pos);
			m_select_sid_list.Add(sid);
		}

		// Only the clicked row, its pair and the lists are sent, so the view can flip that one
		// row's marks without rebuilding the list.
		this.ClearParam(map);
		this.AddParam(map, "cur_transform", cur_bg);
		this.AddParam(map, "cur_select_pos", pos);
		this.AddParam(map, "cur_select_sid", sid);
		this.AddParam(map, "select_pos_list", m_select_pos_list);
		this.AddParam(map, "select_sid_list", m_select_sid_list);
		this.RenderView(map);

		yield break;
	}

	#endregion

	#region 实现一些小方法

	private void SwitchToWorldMap(Coord coord)
	{
		List<string> except_window = new List<string>();
		MdUtil.CloseAllWindow(string.Empty);
		MdUtil.SwitchToWorldMap(coord.m_x, coord.m_y, false, true, false);

		// The poll method is chosen by the scene current right after the switch call. Each poll
		// runs first after 0.01 s and then once a second until it cancels itself.
		if(SceneManager.GetCurScene() == "FreeMap")
		{
			this.m_coord = coord;
			this.InvokeRepeating("DelayOpenMapTip", 0.01f, 1);
		}
		else if(SceneManager.GetCurScene() == "WorldMap")
		{
			this.m_coord = coord;
			this.InvokeRepeating("DelayOpenMapTipOnWorldMap", 0.01f, 1);
		}
	}

	/// <summary>
	/// 从空闲地区(FreeMap)切换到WorldMap时，有界面调用这个方法
	/// 需要延迟一段时间再打开MapTip，否则坐标不对
	/// </summary>
	private void DelayOpenMapTip()
	{
		if(SceneManager.GetCurScene() != "FreeMap")
		{
			// The repeat is cancelled before the tip is opened, so the tip opens once.
			CancelInvoke("DelayOpenMapTip");
			Hashtable param = new Hashtable();
			param.Add("position_id", CityModel.CoordToId(m_coord));
			MsgManager.Broadcast(MsgHelper.Action("MapTip", "action_open"), param);
		}
	}

	private void DelayOpenMapTipOnWorldMap()
	{
		// Polls until this window's own object is inactive, then stops the repeat and opens the
		// map tip at m_coord's position id.
		if (!Util.GetActive(this.m_trans.gameObject))
		{
			CancelInvoke("DelayOpenMapTipOnWorldMap");
			Hashtable param = new Hashtable();
			param.Add("position_id", CityModel.CoordToId(m_coord));
			MsgManager.Broadcast(MsgHelper.Action("MapTip", "action_open"), param);
		}
	}

	#endregion
}
