/*
 * Runs the player icon picker. It opens with the icon list, the current icon and item 216, and
 * tracks the row the user taps. It then sends an icon change in one of two ways: one call passes
 * the price of item 216, the other passes item id 216. m_using_id keeps the icon in use at open,
 * m_last_select_id holds the latest choice, and m_is_change decides whether closing broadcasts
 * refresh lord_icon_change.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerAvatarChangeCtl : WindowBaseCtl
{
	private int m_last_select_id;

	private int m_cur_id;

	private bool m_is_change;

	private int m_using_id;

	public override IEnumerator action_open(Hashtable map)
	{
		yield return StartCoroutine(base.action_open(map));
		if (!base.gameObject.activeSelf)
		{
			base.gameObject.SetActive(value: true);
		}
		List<SelectIconItem> icon_list = PlayerModel.GetPlayerIconList();
		Item item = ItemModel.GetItemById(216);
		m_cur_id = PlayerModel.GetSelfPlayerDetail().m_player_icon_id;
		int using_idx = m_cur_id;
		m_using_id = m_cur_id;
		bool is_open_from_info = true;
		if (map.ContainsKey("select_id"))
		{
			// A select_id from the caller replaces the current icon as the initial selection,
			// while using_idx still reports the icon in use.
			m_cur_id = (int)map["select_id"];
		}
		m_last_select_id = m_cur_id;
		// An id above the icon count marks the open as not from info. With 10 icons, select_id 12
		// gives false and 10 gives true.
		if (m_cur_id > icon_list.Count)
		{
			is_open_from_info = false;
		}
		// With an empty icon list nothing is rendered, and m_is_change keeps its previous value.
		if (icon_list.Count >= 1)
		{
			m_is_change = false;
			AddParam(map, "icon_list", icon_list);
			AddParam(map, "item", item);
			AddParam(map, "select_idx", m_cur_id);
			AddParam(map, "using_idx", using_idx);
			AddParam(map, "is_open_from_info", is_open_from_info);
			RenderView(map);
		}
	}

	public override IEnumerator action_close(Hashtable map)
	{
		if (m_is_change)
		{
			MsgManager.Broadcast(MsgHelper.Action("refresh", "lord_icon_change"), null);
		}
		RenderView(map);
		yield break;
	}

	public IEnumerator action_close_btn(Hashtable map)
	{
		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), null);
		yield break;
	}

	private IEnumerator action__d__d_player_avatar_change_list_item(Hashtable map)
	{
		Transform button = (Transform)map["button"];
		List<string> name_list = Util.GetParamList(button.name);
		// The button name must yield at least two entries: the first is sent as cur_idx, and the
		// second becomes the icon id used by both change requests.
		if (name_list.Count > 1)
		{
			int cur_select_id = int.Parse(name_list[0]);
			m_last_select_id = int.Parse(name_list[1]);
			AddParam(map, "cur_idx", cur_select_id);
			AddParam(map, "cur_select_id", m_last_select_id);
			RenderView(map);
		}
		yield break;
	}

	private IEnumerator action_buy_use_btn(Hashtable hash_param)
	{
		MdNetParam mdnp = UserData.RequestChangePlayerIcon(m_last_select_id, 1, ItemModel.GetItemNowPrice(216), -1);
		yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));
		// On a nonzero error code, m_is_change is left unchanged and the window stays open.
		int error_code = NetProtocol.GetErrCode(mdnp, true);
		if (error_code == 0)
		{
			// A refresh is only broadcast on close when the chosen icon differs from the player's
			// icon when the window opened.
			m_is_change = m_last_select_id != m_using_id;
			MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), null);
		}
	}

	private IEnumerator action_use_btn(Hashtable hash_param)
	{
		MdNetParam mdnp = UserData.RequestChangePlayerIcon(m_last_select_id, 0, 0, 216);
		yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));
		int error_code = NetProtocol.GetErrCode(mdnp, true);
		if (error_code == 0)
		{
			m_is_change = m_last_select_id != m_using_id;
			MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), null);
		}
	}
}
