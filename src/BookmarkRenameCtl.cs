/*
 * Runs the create-or-rename dialog for one bookmark. action_open fills m_bookmark either from a
 * bookmark passed in or from a map tile, building a new one with SetBookmark when the tile isn't
 * marked yet, and records whether saving should add or change. action_confirm_btn only hands the
 * typed name to the view. action_confirm trims the name and sends an add or change request
 * according to m_is_create. On success it closes the dialog and broadcasts "user bookmark_rename",
 * which BookmarkCtl listens for.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BookmarkRenameCtl : WindowBaseCtl
{
	private BookmarkBrief m_bookmark = new BookmarkBrief();

	/// <summary>
	/// Set by each action_open; action_confirm uses it to choose between RequestAdd and
	/// RequestChange.
	/// </summary>
	private bool m_is_create = false;

	public BookmarkRenameCtl()
	{
	}

	public override IEnumerator action_init(Hashtable map)
	{
		yield return StartCoroutine(base.action_init(map));
		
	}

	public override IEnumerator action_open(Hashtable map)
	{
		yield return StartCoroutine(base.action_open(map));
		string province = string.Empty;

		if (map.ContainsKey("bookmark"))
		{
			this.m_is_create = false;
			this.m_bookmark = (BookmarkBrief)map["bookmark"];
		}
		else if(map.ContainsKey("map_tile_base"))
		{
			MapTileBase tile_base = (MapTileBase)map["map_tile_base"];
			// m_bookmark is assigned through the out parameter in both cases. When the tile isn't
			// marked, SetBookmark then fills that bookmark from the tile.
			bool has = BookmarkModel.HasMarked(tile_base.m_server_id, tile_base.m_tile_id, out m_bookmark);

			if(has)
			{
				m_is_create = false;
			}
			else
			{
				m_is_create = true;
				this.SetBookmark(tile_base);
			}

			// Both branches end with pos equal to the tile id.
			m_bookmark.m_pos = tile_base.m_tile_id;
		}

		// With neither key in map, the bookmark from the previous open is shown again.
		province = GetProvinceNameByCord(m_bookmark.m_coord);
		this.ClearParam(map);
		this.AddParam(map, "bookmark", this.m_bookmark);
		this.AddParam(map, "province", province);
		this.AddParam(map, "is_create", this.m_is_create);
		this.RenderView(map);
		
		yield return false;
	}

	public override IEnumerator action_close(Hashtable map)
	{
		this.ClearParam(map);
		this.RenderView(map);
		yield return null;
	}

	#region UI上的按钮点击上来后，响应的消息调用
	public IEnumerator action_close_btn(Hashtable map)
	{
		this.ClearParam(map);
		yield return MsgManager.Broadcast(MsgHelper.Action("BookmarkRename", "action_close"));
	}

	public IEnumerator action_sel_friend_group_btn(Hashtable map)
	{
		this.ClearParam(map);
		this.RenderView(map);
		yield return null;
	}

	public IEnumerator action_sel_favourite_group_btn(Hashtable map)
	{
		this.ClearParam(map);
		this.RenderView(map);
		yield return null;
	}

	public IEnumerator action_sel_enemy_group_btn(Hashtable map)
	{
		this.ClearParam(map);
		this.RenderView(map);
		yield return null;
	}


	public IEnumerator action_confirm_btn(Hashtable map)
	{
		Transform button = (Transform)map["button"];
		UITransform parent = new UITransform(button.parent);
		// The name comes from the input_lb label under the button's parent. Only the view is
		// updated here; nothing is sent to the server.
		string name = parent["input_lb"].text;
		m_bookmark.m_name = name;

		this.ClearParam(map);
		this.AddParam(map, "input_value", name);
		this.AddParam(map, "pos", m_bookmark.m_pos);
		this.RenderView(map);
		yield break;
	}

	public IEnumerator action_confirm(Hashtable map)
	{
		this.m_bookmark = (BookmarkBrief)map["bookmark"];
		// Trimming comes before the empty check, so a name of only spaces counts as empty and
		// shows error 10171.
		this.m_bookmark.m_name = this.m_bookmark.m_name.Trim();

		if (string.IsNullOrEmpty(this.m_bookmark.m_name))
		{
			this.SetErrorWindow(DocmData.GetErrorDesc(10171));
			yield break;
		}

		MdNetParam net_param = null;

		if (this.m_is_create)
		{
			net_param = BookmarkModel.RequestAdd(this.m_bookmark.m_pos, this.m_bookmark.m_type, this.m_bookmark.m_name, this.m_bookmark.m_sid);
		}
		else
		{
			net_param = BookmarkModel.RequestChange(this.m_bookmark.m_pos, this.m_bookmark.m_type, this.m_bookmark.m_name, this.m_bookmark.m_sid);
		}

		yield return StartCoroutine(NetProtocol.SyncRequest(net_param));
		int error_code = NetProtocol.GetErrCode(net_param, true);

		// Only success closes the dialog and sends "user bookmark_rename", which BookmarkCtl
		// answers by reopening its list through action_refresh_bookmark. On failure the dialog
		// stays open.
		if (error_code == 0)
		{
			MsgManager.Broadcast(MsgHelper.Action("BookmarkRename", "action_close"), new Hashtable());
			MsgManager.Broadcast(MsgHelper.Action("user", "bookmark_rename"), new Hashtable());
		}

		yield break;
	}
	#endregion

	#region 实现一些小方法

	private string GetProvinceNameByCord(Coord coord)
	{
		int province_id = CityModel.CoordToProvince(coord);
		DocmBaseData.Province province_docm = new DocmBaseData.Province();
		if (DocmData.TryGetProvinceById(province_id, ref province_docm))
		{
			return province_docm.name;
		}
		else
		{
			// Fallback text when the province id has no data entry.
			return "fake_province";
		}
	}

	private void SetBookmark(MapTileBase tile_base)
	{
		MapModel.UpdateTileNameDesc(ref tile_base);
		m_bookmark.m_coord = tile_base.m_tile_coord;
		m_bookmark.m_pos = tile_base.m_tile_id;
		// A new bookmark gets type 1 and the tile's server id. Its default name depends on
		// m_server_type, checked in the order below.
		m_bookmark.m_type = 1;
		m_bookmark.m_sid = tile_base.m_server_id;

		if (tile_base.m_server_type == 1)
		{
			m_bookmark.m_name = tile_base.m_owner_name;
		}
		else if (tile_base.m_server_type == 0 ||
			tile_base.m_server_type == 7)
		{
			m_bookmark.m_name = MapModel.TileName(tile_base.m_tile_type);
		}
		else if (tile_base.m_server_type == 8)
		{
			m_bookmark.m_name = ManorModel.GetManorName(tile_base);
		}
		else if (tile_base.m_server_type == 10)
		{
			m_bookmark.m_name = DocmData.GetLabel(33189);
		}
		else if (tile_base.m_server_type == 11)
		{
			m_bookmark.m_name = tile_base.m_tile_name;
		}
		else if (tile_base.m_server_type == 13)
		{
			m_bookmark.m_name = tile_base.m_tile_name;
		}
		else if (tile_base.m_server_type == 15)
		{
			m_bookmark.m_name = tile_base.m_tile_name;
		}
		else if (tile_base.m_server_type == 16)
		{
			m_bookmark.m_name = FortressModel.GetFortressName(tile_base.m_fortress_build_al_nick_name);
		}
		else if (tile_base.m_server_type == 20
			|| tile_base.m_server_type == 19)
		{
			m_bookmark.m_name = AllianceBuildingModel.GetAllianceBuildingName(tile_base.m_alliance_building_id);
		}
		else if (tile_base.m_server_type == 18)
		{
			m_bookmark.m_name = tile_base.m_tile_name;
		}
		else if (tile_base.m_wild_base.m_without_lv)
		{
			m_bookmark.m_name = tile_base.m_tile_name;
		}
		else
		{
			string lab = string.Empty;
			// Fallback for tiles with a level: the name and level are joined with '&', so a tile
			// named Farm at level 5 gives "Farm&5", which is fed to escaped label 3.
			lab = tile_base.m_tile_name + '&' + tile_base.m_tile_level.ToString();
			m_bookmark.m_name = DocmData.GetEscLabel(3, lab);
		}
	}

	void SetErrorWindow(string content, int status = 0)
	{
		Hashtable hashtable = new Hashtable();
		// Opens the shared Error window with the given text; status defaults to 0.
		hashtable.Add("status", status);
		hashtable.Add("content", content);
		MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), hashtable);
	}
	#endregion
}
