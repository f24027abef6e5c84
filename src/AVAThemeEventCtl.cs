using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Controller of the alliance-versus-alliance event window (AVAThemeEventView). The event list
/// opens it with the event's "theme_detail"; a mail opens it without one, so the events are asked
/// for first. Every tab is drawn from the detail that svr_ava_event_list holds; a rival's fortress
/// location leads to it on the world map.
/// </summary>
public class AVAThemeEventCtl : WindowBaseCtl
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
			m_theme_detail = ThemeEventModel.GetAvaEventDetail();
		}
		AddParam(hash_param, "theme_detail", m_theme_detail);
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

	public IEnumerator action_competitor_tab_btn(Hashtable hash_param)
	{
		RenderTab(hash_param);
		yield break;
	}

	public IEnumerator action_reward_tab_btn(Hashtable hash_param)
	{
		RenderTab(hash_param);
		yield break;
	}

	public IEnumerator action_contribution_tab_btn(Hashtable hash_param)
	{
		RenderTab(hash_param);
		yield break;
	}

	/// <summary>
	/// The event's time or the jewels' score refresh has come (the view's timers): the events are
	/// asked for again and the current tab drawn from them.
	/// </summary>
	public IEnumerator action_refresh_window(Hashtable hash_param)
	{
		yield return StartCoroutine(RequestDetail());
		RenderTab(hash_param);
	}

	/// <summary>
	/// The event tab's scores, asked for again while the event goes on.
	/// </summary>
	public IEnumerator action_refresh_score(Hashtable hash_param)
	{
		yield return StartCoroutine(RequestDetail());
		RenderTab(hash_param);
	}

	/// <summary>
	/// A rival's fortress location (its row's name holds the alliance, server and position): to
	/// the world map there.
	/// </summary>
	public IEnumerator action_fortress_location_btn(Hashtable hash_param)
	{
		Transform button = (Transform)hash_param["button"];
		List<string> param_list = Util.GetParamList(button.parent.parent.parent.name);
		int sid = 0;
		int pos = 0;
		int.TryParse(param_list[1], out sid);
		int.TryParse(param_list[2], out pos);
		Coord coord = CityModel.IdToCoord(pos);
		MdUtil.CloseAllWindow();
		MdUtil.SwitchToWorldMap(sid, coord.m_x, coord.m_y);
		yield break;
	}

	private IEnumerator RequestDetail()
	{
		MdNetParam mdnp = EventModel.RequestAllEventInfo();
		yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));
		if (NetProtocol.GetErrCode(mdnp) == 0)
		{
			m_theme_detail = ThemeEventModel.GetAvaEventDetail();
		}
	}

	private void RenderTab(Hashtable hash_param)
	{
		AddParam(hash_param, "theme_detail", m_theme_detail);
		RenderView(hash_param);
	}
}
