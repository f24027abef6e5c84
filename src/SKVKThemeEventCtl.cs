using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Controller of the super kingdom event window (SKVKThemeEventView), which also shows the iron
/// throne event ("theme_event_type" 1004; 1002 is the super kingdom event). The event list opens
/// it with the event's "theme_detail"; a mail opens it without one, so the events are asked for
/// first. Both events stand in svr_super_throne_event_list, told apart by its event_type; the iron
/// throne's position leads to it on the world map.
/// </summary>
public class SKVKThemeEventCtl : WindowBaseCtl
{
	private ThemeEventDetail m_theme_detail = new ThemeEventDetail();
	private int m_theme_event_type = ThemeEventConst.SKVK_EVENT_TYPE;

	public override IEnumerator action_open(Hashtable hash_param)
	{
		yield return StartCoroutine(base.action_open(hash_param));
		m_theme_event_type = ThemeEventConst.SKVK_EVENT_TYPE;
		if (hash_param.ContainsKey("theme_event_type"))
		{
			m_theme_event_type = (int)hash_param["theme_event_type"];
		}
		if (hash_param.ContainsKey("theme_detail"))
		{
			m_theme_detail = (ThemeEventDetail)hash_param["theme_detail"];
		}
		else
		{
			MdNetParam mdnp = EventModel.RequestAllEventInfo();
			yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));
			if (NetProtocol.GetErrCode(mdnp) != 0)
			{
				yield break;
			}
			m_theme_detail = GetThemeDetail();
		}
		// The event tab unless the opener names one (a mail names the rank tab once the event has
		// ended).
		int page = 0;
		if (hash_param.ContainsKey("theme_detail_page"))
		{
			page = (int)hash_param["theme_detail_page"];
		}
		AddParam(hash_param, "theme_detail", m_theme_detail);
		AddParam(hash_param, "theme_detail_page", page);
		RenderView(hash_param);
	}

	public override IEnumerator action_close(Hashtable hash_param)
	{
		RenderView(hash_param);
		yield break;
	}

	public IEnumerator action_close_btn(Hashtable hash_param)
	{
		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), null);
		yield break;
	}

	public IEnumerator action_event_tab_btn(Hashtable hash_param)
	{
		RenderTab(hash_param);
		yield break;
	}

	public IEnumerator action_goal_tab_btn(Hashtable hash_param)
	{
		RenderTab(hash_param);
		yield break;
	}

	/// <summary>
	/// The rank tab: its button asks for the events again, for the ranking as it stands; the
	/// window's own opening passes "get_svr_data" false and draws the detail it has.
	/// </summary>
	public IEnumerator action_rank_tab_btn(Hashtable hash_param)
	{
		if (!hash_param.ContainsKey("get_svr_data") || (bool)hash_param["get_svr_data"])
		{
			yield return StartCoroutine(RequestDetail());
		}
		RenderTab(hash_param);
	}

	/// <summary>
	/// The event's time or the rank's refresh has come (the view's timers): the events are asked
	/// for again and the current tab drawn from them.
	/// </summary>
	public IEnumerator action_refresh_window(Hashtable hash_param)
	{
		yield return StartCoroutine(RequestDetail());
		RenderTab(hash_param);
	}

	/// <summary>
	/// The iron throne's position (its name holds the throne's position id): to the world map
	/// there, on the super throne's server.
	/// </summary>
	public IEnumerator action__d_iron_throne_pos(Hashtable hash_param)
	{
		Transform button = (Transform)hash_param["button"];
		List<string> param_list = Util.GetParamList(button.name);
		int pos_id = 0;
		int.TryParse(param_list[0], out pos_id);
		Coord coord = CityModel.IdToCoord(pos_id);
		MdUtil.CloseAllWindow();
		MdUtil.SwitchToWorldMap(Const.SUPER_THRONE_SVR_ID, coord.m_x, coord.m_y);
		yield break;
	}

	private IEnumerator RequestDetail()
	{
		MdNetParam mdnp = EventModel.RequestAllEventInfo();
		yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));
		if (NetProtocol.GetErrCode(mdnp) == 0)
		{
			m_theme_detail = GetThemeDetail();
		}
	}

	private void RenderTab(Hashtable hash_param)
	{
		AddParam(hash_param, "theme_detail", m_theme_detail);
		RenderView(hash_param);
	}

	private ThemeEventDetail GetThemeDetail()
	{
		return m_theme_event_type == ThemeEventConst.IRON_THRONE_EVETN_TYPE ? ThemeEventModel.GetIronThoneEventDetail() : ThemeEventModel.GetSKvkEventDetail();
	}
}
