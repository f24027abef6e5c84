using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Controller of the alliance theme event window (AllianceThemeEventView), which also shows the
/// kingdom-versus-kingdom event ("is_kvk_event"). The event list opens it with the event's
/// "theme_detail"; a mail opens it without one, so the events are asked for first. Every tab is
/// drawn from the detail that svr_theme_al_event_list (or the kvk table) holds; a task is chosen
/// and its reward claimed from the event tab.
/// </summary>
public class AllianceThemeEventCtl : WindowBaseCtl
{
	private ThemeEventDetail m_theme_detail = new ThemeEventDetail();
	private bool m_is_kvk_event = false;

	public override IEnumerator action_open(Hashtable hash_param)
	{
		yield return StartCoroutine(base.action_open(hash_param));
		m_is_kvk_event = hash_param.ContainsKey("is_kvk_event") && (bool)hash_param["is_kvk_event"];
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
		// The first tab of the event unless the opener names one (a mail names the rank tab once
		// the event has ended).
		int page = m_is_kvk_event ? 4 : 0;
		if (hash_param.ContainsKey("theme_detail_page"))
		{
			page = (int)hash_param["theme_detail_page"];
		}
		AddParam(hash_param, "theme_detail", m_theme_detail);
		AddParam(hash_param, "theme_detail_page", page);
		AddParam(hash_param, "is_kvk_event", m_is_kvk_event);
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

	public IEnumerator action_rank_tab_btn(Hashtable hash_param)
	{
		RenderTab(hash_param);
		yield break;
	}

	public IEnumerator action_contribution_tab_btn(Hashtable hash_param)
	{
		RenderTab(hash_param);
		yield break;
	}

	public IEnumerator action_kvk_event_tab_btn(Hashtable hash_param)
	{
		RenderTab(hash_param);
		yield break;
	}

	public IEnumerator action_kvk_kingdom_tab_btn(Hashtable hash_param)
	{
		RenderTab(hash_param);
		yield break;
	}

	public IEnumerator action_kvk_contribution_tab_btn(Hashtable hash_param)
	{
		RenderTab(hash_param);
		yield break;
	}

	/// <summary>
	/// The event's time or the task refresh has come (the view's timers), or a task changed: the
	/// events are asked for again and the current tab drawn from them.
	/// </summary>
	public IEnumerator action_refresh_window(Hashtable hash_param)
	{
		MdNetParam mdnp = EventModel.RequestAllEventInfo();
		yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));
		if (NetProtocol.GetErrCode(mdnp) != 0)
		{
			yield break;
		}
		m_theme_detail = GetThemeDetail();
		RenderTab(hash_param);
	}

	/// <summary>
	/// A waiting task's select button (its row's name holds the task id): the task is taken on.
	/// </summary>
	public IEnumerator action_can_select_status(Hashtable hash_param)
	{
		Transform button = (Transform)hash_param["button"];
		List<string> param_list = Util.GetParamList(button.parent.parent.name);
		int task_id = 0;
		int.TryParse(param_list[0], out task_id);
		MdNetParam mdnp = ThemeEventModel.RequestSelectAllianceTask(task_id);
		yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));
		if (NetProtocol.GetErrCode(mdnp) == 0)
		{
			MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_refresh_window"), new Hashtable());
		}
	}

	/// <summary>
	/// A done task's claim button (its row's name holds the task id): its reward is claimed.
	/// </summary>
	public IEnumerator action_can_claim_status(Hashtable hash_param)
	{
		Transform button = (Transform)hash_param["button"];
		List<string> param_list = Util.GetParamList(button.parent.parent.name);
		int task_id = 0;
		int.TryParse(param_list[0], out task_id);
		MdNetParam mdnp = ThemeEventModel.RequestAllianceTaskRewardClaim(task_id);
		yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));
		if (NetProtocol.GetErrCode(mdnp) == 0)
		{
			MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_refresh_window"), new Hashtable());
		}
	}

	private void RenderTab(Hashtable hash_param)
	{
		AddParam(hash_param, "theme_detail", m_theme_detail);
		RenderView(hash_param);
	}

	private ThemeEventDetail GetThemeDetail()
	{
		return m_is_kvk_event ? ThemeEventModel.GetKvkEventDetail() : ThemeEventModel.GetAllianceEventDetail();
	}
}
