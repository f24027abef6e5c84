/*
 * Renders the bookmark window from the params its controller sends. view_init builds the scrolling
 * item list, the tab buttons and the two footers once, and each view_* callback stores the lists
 * it receives before redrawing. view_open doesn't draw the list itself: it reads the open flags
 * and broadcasts the controller tab action matching m_status, whose render arrives in one of the
 * tab callbacks. CreateBookmarkList draws each row in normal or edit layout and writes sid, pos
 * and the editable flag into the row's name, which the controller parses back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BookmarkView : WindowBaseView
{
	// view params
	private bool m_is_editing = false;
	/// <summary>
	/// Tab last drawn, as set by the tab callbacks: 0 all, 1 favourite, 2 friend, 3 enemy.
	/// view_open reloads this tab.
	/// </summary>
	private int m_status;
	private TabGroup m_footer_tab_group = new TabGroup();
	private ButtonGroup m_type_btn_group = new ButtonGroup();
	private List<BookmarkBrief> m_bookmark_list = new List<BookmarkBrief>();
	/// <summary>
	/// Row transforms from GopInstantiate, matched by index to m_bookmark_list.
	/// </summary>
	private List<Transform> m_bookmark_tran_list = new List<Transform>();
	private List<int> m_select_pos_list = new List<int>();
	private List<int> m_select_sid_list = new List<int>();

	private int bookmark_list_item_height = 182;
	private string m_bookmark_list_item_prefab = "bookmark_list_item";
	private InstantianObjList m_bookmark_item_list = new InstantianObjList();
	private UIPlayTween play_tween;

	public BookmarkView()
	{
	}

	public override void view_init(Hashtable map)
	{
		m_ui_container.Prepare(new string[]
		{
			"footer_normal_status", "footer_edit_status",
			"all_tab_btn", "friend_tab_btn", "favourite_tab_btn", "enemy_tab_btn",
			"bookmark_list_panel", "bookmark_list_root", "item_goto_btn"
		});

		GameObject man = (GameObject)ResourceManager.Load(this.m_item_path + this.m_bookmark_list_item_prefab);

		// 初始化grid
		this.m_bookmark_item_list.Init(m_ui_container["bookmark_list_panel"].transform, m_ui_container["bookmark_list_root"].transform, man, bookmark_list_item_height, 0, 1, InstantianObjList.ScrollDirection.Vertical);
		// The four tab buttons form one group that the tab callbacks select with ClickOnObject.
		// The two footers are toggled by SetFooterStatus.
		this.m_type_btn_group.InitGroup();
		this.m_type_btn_group.AddButtonInGroup(this.m_ui_container["all_tab_btn"].transform);
		this.m_type_btn_group.AddButtonInGroup(this.m_ui_container["friend_tab_btn"].transform);
		this.m_type_btn_group.AddButtonInGroup(this.m_ui_container["favourite_tab_btn"].transform);
		this.m_type_btn_group.AddButtonInGroup(this.m_ui_container["enemy_tab_btn"].transform);
		this.m_footer_tab_group.AddTab(this.m_ui_container["footer_normal_status"].transform);
		this.m_footer_tab_group.AddTab(this.m_ui_container["footer_edit_status"].transform);
		// The tween is optional; without it, view_close hides the window object directly.
		play_tween = m_trans.GetComponent<UIPlayTween>();
		
	}

	public override IEnumerator view_open(Hashtable map)
	{
		Util.SetActive(this.m_trans, true);

		if (play_tween != null)
		{
			play_tween.Play(true);    // 打开动画效果
		}

		// These three keys are cast without checks, so every render that reaches this method must
		// carry them, as BookmarkCtl.action_open adds them.
		bool reset = (bool)map["reset"];
		bool re_pos = (bool)map["re_pos"];
		this.m_is_editing = (bool)map["is_editing"];
		this.SetFooterStatus();
		Hashtable param = new Hashtable();
		param.Add("reset", reset);
		param.Add("re_pos", re_pos);

		if (param.ContainsKey("status"))
		{
			this.m_status = (int)param["status"];
		}

		// The category comes from m_status left by the last tab callback, so a reopen returns to
		// the same tab; any other value falls back to the all tab.
		switch (this.m_status)
		{
			case 0:
				MsgManager.Broadcast(MsgHelper.Action("Bookmark", "action_all_tab_btn"), param);
				break;
			case 2:
				MsgManager.Broadcast(MsgHelper.Action("Bookmark", "action_friend_tab_btn"), param);
				break;
			case 1:
				MsgManager.Broadcast(MsgHelper.Action("Bookmark", "action_favourite_tab_btn"), param);
				break;
			case 3:
				MsgManager.Broadcast(MsgHelper.Action("Bookmark", "action_enemy_tab_btn"), param);
				break;
			default:
				MsgManager.Broadcast(MsgHelper.Action("Bookmark", "action_all_tab_btn"), param);
				break;
		}
		yield return false;
	}

	public override IEnumerator view_close(Hashtable map)
	{
		if (play_tween != null)
		{
			play_tween.Play(false);	// 关闭动画效果
		}
		else
		{
			this.m_ui_container[m_trans].active = false;
		}
		yield return false;
	}

	#region action callback
	/// <summary>
	/// Each tab callback records its status number, selects its button, keeps the list objects the
	/// controller sent and rebuilds the rows.
	/// </summary>
	private void view_all_tab_btn(Hashtable map)
	{
		this.m_status = 0;

		this.m_type_btn_group.ClickOnObject(this.m_ui_container["all_tab_btn"].transform);

		this.m_bookmark_list = (List<BookmarkBrief>)map["bookmark_list"];
		this.m_select_pos_list = (List<int>)map["select_pos_list"];
		this.m_select_sid_list = (List<int>)map["select_sid_list"];

		bool re_pos = (bool)map["re_pos"];
		this.CreateBookmarkList(re_pos);
	}

	private void view_friend_tab_btn(Hashtable map)
	{
		this.m_status = 2;

		this.m_type_btn_group.ClickOnObject(this.m_ui_container["friend_tab_btn"].transform);

		this.m_bookmark_list = (List<BookmarkBrief>)map["bookmark_list"];
		this.m_select_pos_list = (List<int>)map["select_pos_list"];
		this.m_select_sid_list = (List<int>)map["select_sid_list"];

		bool re_pos = (bool)map["re_pos"];
		this.CreateBookmarkList(re_pos);
	}
	private void view_favourite_tab_btn(Hashtable map)
	{
		this.m_status = 1;

		this.m_type_btn_group.ClickOnObject(this.m_ui_container["favourite_tab_btn"].transform);

		this.m_bookmark_list = (List<BookmarkBrief>)map["bookmark_list"];
		this.m_select_pos_list = (List<int>)map["select_pos_list"];
		this.m_select_sid_list = (List<int>)map["select_sid_list"];

		bool re_pos = (bool)map["re_pos"];
		this.CreateBookmarkList(re_pos);
	}
	private void view_enemy_tab_btn(Hashtable map)
	{
		this.m_status = 3;

		this.m_type_btn_group.ClickOnObject(this.m_ui_container["enemy_tab_btn"].transform);

		this.m_bookmark_list = (List<BookmarkBrief>)map["bookmark_list"];
		this.m_select_pos_list = (List<int>)map["select_pos_list"];
		this.m_select_sid_list = (List<int>)map["select_sid_list"];

		bool re_pos = (bool)map["re_pos"];
		this.CreateBookmarkList(re_pos);
	}

	/// <summary>
	/// Only the edit flag and re_pos arrive here. Rows are redrawn from the bookmark and selection
	/// lists kept from the last render.
	/// </summary>
	private void view_footer_done_btn(Hashtable map)
	{
		this.m_is_editing = (bool)map["is_editing"];
		bool re_pos = (bool)map["re_pos"];
		this.CreateBookmarkList(re_pos);
		this.SetFooterStatus();
	}

	private void view_footer_edit_btn(Hashtable map)
	{
		// Edit mode arrives with new empty selection lists, so every row is drawn unselected.
		this.m_is_editing = (bool)map["is_editing"];
		this.m_select_pos_list = (List<int>)map["select_pos_list"];
		this.m_select_sid_list = (List<int>)map["select_sid_list"];
		bool re_pos = (bool)map["re_pos"];
		this.CreateBookmarkList(re_pos);
		this.SetFooterStatus();
	}

	#endregion

	#region 一些自定义方法

	private void CreateBookmarkList(bool re_pos = true)
	{
		Transform cur_bookmark_item = null;
		BookmarkBrief bookmark_brief = new BookmarkBrief();
		// The loop below expects GopInstantiate to leave one transform per bookmark in
		// m_bookmark_tran_list; an empty bookmark list draws no rows.
		m_bookmark_item_list.GopInstantiate(m_bookmark_list.Count, ref m_bookmark_tran_list, re_pos, false);

		for (int i = 0, j = m_bookmark_list.Count; i < j; ++i)
		{
			bookmark_brief = m_bookmark_list[i];
			cur_bookmark_item = m_bookmark_tran_list[i];
			int editable = (bookmark_brief.m_editable ? 1 : 0);
			// The name order sid, pos, editable must match the indexes BookmarkCtl reads after
			// Util.GetParamList.
			cur_bookmark_item.name = Util.AddParam(bookmark_brief.m_sid) + Util.AddParam(bookmark_brief.m_pos) + Util.AddParam(editable) + "bookmark_item";

			if (m_is_editing)
			{
				this.m_ui_container[cur_bookmark_item]["normal_status"].active = false;
				this.m_ui_container[cur_bookmark_item]["edit_status"].active = true;

				if (bookmark_brief.m_editable)
				{
					this.m_ui_container[cur_bookmark_item]["can_edit_status"].active = true;
					this.m_ui_container[cur_bookmark_item]["can_not_edit_status"].active = false;
				}
				else
				{
					this.m_ui_container[cur_bookmark_item]["can_edit_status"].active = false;
					this.m_ui_container[cur_bookmark_item]["can_not_edit_status"].active = true;
				}

				// Selection is tested on the pos and sid pair, the same way the controller does.
				if (BookmarkModel.GetSelectedIndex(m_select_pos_list, m_select_sid_list, bookmark_brief.m_pos, bookmark_brief.m_sid) >= 0)
				{
					this.m_ui_container[cur_bookmark_item]["select_status"].active = true;
					this.m_ui_container[cur_bookmark_item]["unselect_status"].active = false;
				}
				else
				{
					this.m_ui_container[cur_bookmark_item]["select_status"].active = false;
					this.m_ui_container[cur_bookmark_item]["unselect_status"].active = true;
				}

				m_ui_container[cur_bookmark_item]["edit_item_icon"].icon = bookmark_brief.m_icon_name;
                m_ui_container[cur_bookmark_item]["edit_item_icon"].limit_tex_size = 120;
				m_ui_container[cur_bookmark_item]["edit_item_name"].text = bookmark_brief.m_name;
				string lab = string.Empty;
				// The location text joins sid, x and y with '&'; sid 12 at (300, 450) gives
				// "12&300&450" for label 10091.
				lab = bookmark_brief.m_sid.ToString() + '&' + bookmark_brief.m_coord.m_x.ToString() + '&' + bookmark_brief.m_coord.m_y.ToString();
				m_ui_container[cur_bookmark_item]["edit_item_loc"].text = DocmData.GetEscLabel(10091, lab);
				// Depth is i - 10000, so row 0 gets -10000 and row 3 gets -9997, each row's
				// background one step above the previous one.
				m_ui_container[cur_bookmark_item]["edit_item_bg"].transform.GetComponent<UISprite>().depth = i - 10000;
			}
			else
			{
				// Normal layout fills the same fields under the normal_* names.
				this.m_ui_container[cur_bookmark_item]["normal_status"].active = true;
				this.m_ui_container[cur_bookmark_item]["edit_status"].active = false;

				m_ui_container[cur_bookmark_item]["normal_item_icon"].icon = bookmark_brief.m_icon_name;
                m_ui_container[cur_bookmark_item]["normal_item_icon"].limit_tex_size = 120;
				m_ui_container[cur_bookmark_item]["normal_item_name"].text = bookmark_brief.m_name;
				string lab = string.Empty;
				lab = bookmark_brief.m_sid.ToString() + '&' + bookmark_brief.m_coord.m_x.ToString() + '&' + bookmark_brief.m_coord.m_y.ToString();
				m_ui_container[cur_bookmark_item]["normal_item_loc"].text = DocmData.GetEscLabel(10091, lab);
				m_ui_container[cur_bookmark_item]["normal_item_bg"].transform.GetComponent<UISprite>().depth = i - 10000;
			}
		}
	}

	private void SetFooterStatus()
	{
		// Exactly one of the two footers is active at a time.
		if (m_is_editing)
		{
			this.m_ui_container["footer_normal_status"].active = false;
			this.m_ui_container["footer_edit_status"].active = true;
		}
		else
		{
			this.m_ui_container["footer_normal_status"].active = true;
			this.m_ui_container["footer_edit_status"].active = false;
		}
	}

	private void view__d__d__d_bookmark_item(Hashtable map)
	{
		// Updates only the clicked row's select marks from the toggled lists, without rebuilding
		// the list.
		Transform cur_transform = (Transform)map["cur_transform"];
		int cur_select_pos = (int)map["cur_select_pos"];
		int cur_select_sid = (int)map["cur_select_sid"];
		m_select_pos_list = (List<int>)map["select_pos_list"];
		m_select_sid_list = (List<int>)map["select_sid_list"];

		if (BookmarkModel.GetSelectedIndex(m_select_pos_list, m_select_sid_list, cur_select_pos, cur_select_sid) >= 0)
		{
			this.m_ui_container[cur_transform]["select_status"].active = true;
			this.m_ui_container[cur_transform]["unselect_status"].active = false;
		}
		else
		{
			this.m_ui_container[cur_transform]["select_status"].active = false;
			this.m_ui_container[cur_transform]["unselect_status"].active = true;
		}
	}
	#endregion
}
