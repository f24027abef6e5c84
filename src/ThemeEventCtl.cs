using System.Collections;
using UnityEngine;

/// <summary>
/// Controller of the daily theme event window (ThemeEventView). The event list opens it with the
/// event's "theme_detail"; a mail opens it without one, so the events are asked for first. Every
/// tab is drawn from the detail that svr_theme_event_list holds; the rank tab asks for the events
/// again unless its opener says "get_svr_data" false.
/// </summary>
public class ThemeEventCtl : WindowBaseCtl
{
	private ThemeEventDetail m_theme_detail = new ThemeEventDetail();

	public override IEnumerator action_open(Hashtable hash_param)
	{
		yield return StartCoroutine(base.action_open(hash_param));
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
			m_theme_detail = ThemeEventModel.GetEventDetail();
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

	public IEnumerator action_alliance_tab_btn(Hashtable hash_param)
	{
		RenderTab(hash_param);
		yield break;
	}

	/// <summary>
	/// The event's time, the kingdoms' refresh or the rank's refresh has come (the view's timers):
	/// the events are asked for again and the current tab drawn from them.
	/// </summary>
	public IEnumerator action_refresh_window(Hashtable hash_param)
	{
		yield return StartCoroutine(RequestDetail());
		RenderTab(hash_param);
	}

	private IEnumerator RequestDetail()
	{
		MdNetParam mdnp = EventModel.RequestAllEventInfo();
		yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));
		if (NetProtocol.GetErrCode(mdnp) == 0)
		{
			m_theme_detail = ThemeEventModel.GetEventDetail();
		}
	}

	private void RenderTab(Hashtable hash_param)
	{
		AddParam(hash_param, "theme_detail", m_theme_detail);
		RenderView(hash_param);
	}
}
