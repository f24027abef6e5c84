/*
 * Draws the province picker: a title taken from an item's name and a scrolling list whose rows
 * show each province label with the current server name and a selected or unselected marker.
 * view_open and the row-click view both go through InitProvinceList, which keeps the last province
 * list it was given and rebuilds the rows through the SetProvinceValue callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
public class ItemDimensionDoorView : WindowBaseView 
{
	UIPlayTween play_tween;
    string m_item_name = "itemdimensiondoor_list_item";
    int m_item_hight = 60;
    string m_svr_name = string.Empty;
    GameObject m_item_gb;
    InstantianObjList m_item_list = new InstantianObjList();
	List<province> m_province_list = new List<province>();
	int m_last_select_id = 0;
	public ItemDimensionDoorView():base()
	{
	}

	public override void view_init(Hashtable map)
	{
		m_ui_container.Prepare("itemdimensiondoor_list_panel", "itemdimensiondoor_list_root", "title_desc");

        m_item_gb = (GameObject)ResourceManager.Load(m_item_path + m_item_name);
        m_item_list.Init(m_ui_container["itemdimensiondoor_list_panel"].transform, m_ui_container["itemdimensiondoor_list_root"].transform, m_item_gb, m_item_hight);

		play_tween = m_trans.GetComponent<UIPlayTween>();
	}

	public override IEnumerator view_open(Hashtable map)
	{
		Util.SetActive(m_trans, true);

		if (play_tween != null)
		{
			play_tween.Play(true);
		}

		Item item = ItemModel.GetItemById(0);
		// For a name such as "A-B" the title shows "B"; a name without a dash is shown whole.
		string[] param_list = item.m_name.Split('-');
		if (param_list.Length >= 2)
		{
			m_ui_container["title_desc"].text = param_list[1];
		}
		else
		{
			m_ui_container["title_desc"].text = item.m_name;
		}

		InitProvinceList(map);
		yield break;
	}

	public override IEnumerator view_close(Hashtable map)
	{
		if (play_tween != null)
		{
			play_tween.Play(false);
		}
		else
		{
			m_ui_container[m_trans].active = false;
		}

		yield return false;
	}

	IEnumerator view__d_province_item(Hashtable map)
	{
		if (!map.ContainsKey("m_last_select_id"))
		{
			yield break;
		}
		InitProvinceList(map);
		yield return false;
	}

	void InitProvinceList(Hashtable map)
	{
		bool add_title = false;
		// Only an open passes province_list; a row click passes just the selection, so the cached
		// m_province_list is reused and add_title stays false.
		if (map.ContainsKey("province_list"))
		{
			m_province_list = (List<province>)map["province_list"];
			add_title = true;
		}
		DocmBaseData.World tmp_world = new DocmBaseData.World();
        int curr_svr_id = PlayerModel.GetSelfPlayerDetail().m_svr_id;
		if (DocmData.TryGetWorldById(curr_svr_id, ref tmp_world) )
		{
			m_svr_name = tmp_world.svr_name;
		}
		else
		{
			m_svr_name = curr_svr_id.ToString();
		}
	
		// Cast without a check, so both callers must supply m_last_select_id;
		// view__d_province_item checks this before calling.
		m_last_select_id = (int)map["m_last_select_id"];
		
		m_item_list.SetDynamic(new InstantianObjList.OnInitializeItem(SetProvinceValue));
		m_item_list.SetLayerMaxIdx(m_province_list.Count, add_title);
	}

	void SetProvinceValue(Transform cur_transform, int idx)
	{
		province single_world = m_province_list[idx];
		// Encodes the province id in the row name; the controller's click handler parses it back
		// to learn which row was pressed.
		cur_transform.name = Util.AddParam(single_world.id) + "province_item";
		// The label key is 33212 offset by the row index, so row 0 uses 33212 and row 2 uses
		// 33214, each formatted with the server name.
		m_ui_container[cur_transform]["name_desc"].text = DocmData.GetEscLabel(33212 + idx, m_svr_name);
		if (int.Parse(single_world.id) == m_last_select_id)
		{
			m_ui_container[cur_transform]["select_status"].selfActive = true;
			m_ui_container[cur_transform]["unselect_status"].selfActive = false;
		}
		else
		{
			m_ui_container[cur_transform]["select_status"].selfActive = false;
			m_ui_container[cur_transform]["unselect_status"].selfActive = true;
		}
	}
}
