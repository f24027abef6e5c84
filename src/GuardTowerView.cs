using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// View of the watchtower's window: two pages, the incoming attacks and the reinforcements and
/// transports coming to the city, each a list of marches whose rows are the buttons that
/// GuardTowerCtl reads ("action id_d_incoming_attack_list_item", "_d_reinforce_list_item",
/// "_d_transport_list_item"), with the count of each list on its page's tab; a row opens its
/// march's detail page, and a row's coordinates (item_from_xy_desc) the tile on the world map.
/// </summary>
public class GuardTowerView : BuildingBaseView
{
	private UIPlayTween m_play_tween;
	private TabGroup m_page_tab_group = new TabGroup();
	private InstantianObjList m_incoming_attack_list = new InstantianObjList();
	private InstantianObjList m_reinforce_transport_list = new InstantianObjList();
	private List<Transform> m_refresh_trans_list = new List<Transform>();
	private Dictionary<Transform, long> m_end_time_dic = new Dictionary<Transform, long>();

	public override void view_init(Hashtable map)
	{
		base.view_init(map);
		m_ui_container.Prepare(new string[] { "incoming_attack_page", "reinforce_transport_page", "incoming_attack_detail_page", "incoming_attack_group_btn",
			"reinforce_transport_group_btn", "guard_tower_level_lb", "incoming_attack_list_panel", "incoming_attack_list_root",
			"reinforce_transport_list_panel", "reinforce_transport_list_root", "reinforce_details_page", "transport_details_page" });
		m_play_tween = m_trans.GetComponent<UIPlayTween>();
		m_page_tab_group.AddTab(m_ui_container["incoming_attack_page"].transform);
		m_page_tab_group.AddTab(m_ui_container["reinforce_transport_page"].transform);
		m_page_tab_group.AddTab(m_ui_container["incoming_attack_detail_page"].transform);
		m_page_tab_group.AddTab(m_ui_container["reinforce_details_page"].transform);
		m_page_tab_group.AddTab(m_ui_container["transport_details_page"].transform);
		m_incoming_attack_list.Init(m_ui_container["incoming_attack_list_panel"].transform, m_ui_container["incoming_attack_list_root"].transform,
			null, 120f, 0f, 1, InstantianObjList.ScrollDirection.Vertical, false);
		m_reinforce_transport_list.Init(m_ui_container["reinforce_transport_list_panel"].transform, m_ui_container["reinforce_transport_list_root"].transform,
			null, 120f, 0f, 1, InstantianObjList.ScrollDirection.Vertical, false);
	}

	/// <summary>
	/// "status" is the page to show (GuardTowerPageType), "guard_tower_level" the tower's level;
	/// the page's list comes with its group action.
	/// </summary>
	public override IEnumerator view_open(Hashtable map)
	{
		Util.SetActive(m_trans, true);
		if (m_play_tween != null)
		{
			m_play_tween.Play(true);
		}
		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_set_building_info"), new Hashtable());
		m_ui_container["guard_tower_level_lb"].text = DocmData.GetEscLabel(6, map["guard_tower_level"].ToString());
		if ((int)map["status"] == (int)GuardTowerPageType.TYPE_REINFORCE_TRANSPORT_PAGE)
		{
			MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_reinforce_transport_group_btn"), new Hashtable());
		}
		else
		{
			MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_incoming_attack_group_btn"), new Hashtable());
		}
		CancelInvoke("UpdateTimeLeft");
		InvokeRepeating("UpdateTimeLeft", 1.0f, 1.0f);
		yield break;
	}

	public override IEnumerator view_close(Hashtable map)
	{
		CancelInvoke("UpdateTimeLeft");
		if (m_play_tween != null)
		{
			m_play_tween.Play(false);
		}
		else
		{
			m_ui_container[m_trans].active = false;
		}
		yield break;
	}

	private void view_incoming_attack_group_btn(Hashtable map)
	{
		m_page_tab_group.SetTab(m_ui_container["incoming_attack_page"].transform);
		SetCount(map);
		SetIncomingAttackList((List<ActionDetail>)map["incoming_action_list"]);
	}

	private void view_reinforce_transport_group_btn(Hashtable map)
	{
		m_page_tab_group.SetTab(m_ui_container["reinforce_transport_page"].transform);
		SetCount(map);
		SetReinforceTransportList((List<ActionDetail>)map["reinforce_transport_action_list"]);
	}

	/// <summary>
	/// A tapped incoming attack: its detail page from "action_detail", the march: who sends it, from
	/// where (from_xy_desc) to where (to_xy_desc), the troops and when it arrives, counting down
	/// with the rows. GuardTowerCtl draws it again on an update of the march.
	/// </summary>
	private void view__d_incoming_attack_list_item(Hashtable map)
	{
		ActionDetail action = (ActionDetail)map["action_detail"];
		UITransform page = ShowDetailPage("incoming_attack_detail_page", action);
		page["to_xy_desc"].text = action.m_target_crood.m_x + "," + action.m_target_crood.m_y;
		// A rally of another alliance brings its count only (ActionModel's passive actions).
		ActionParamMarch march = (ActionParamMarch)action.m_param;
		long troops_num = march.m_troop_list != null && march.m_troop_list.Count > 0 ? DataUtil.GetTotalTroopNum(march.m_troop_list) : march.m_attacker.m_total_troop_num;
		page["troops_num_lb"].text = Util.LongValueToCommaString(troops_num);
	}

	/// <summary>
	/// A tapped reinforcement: its detail page from "action_detail": who sends it, from where
	/// (from_xy_desc), the troops and when it arrives.
	/// </summary>
	private void view__d_reinforce_list_item(Hashtable map)
	{
		ActionDetail action = (ActionDetail)map["action_detail"];
		UITransform page = ShowDetailPage("reinforce_details_page", action);
		page["troops_num_lb"].text = Util.LongValueToCommaString(DataUtil.GetTotalTroopNum(((ActionParamMarch)action.m_param).m_troop_list));
	}

	/// <summary>
	/// A tapped transport: its detail page from "action_detail": who sends it, from where
	/// (from_xy_desc), each resource it carries ("resource id_d_resource_item") and when it arrives.
	/// </summary>
	private void view__d_transport_list_item(Hashtable map)
	{
		ActionDetail action = (ActionDetail)map["action_detail"];
		UITransform page = ShowDetailPage("transport_details_page", action);
		foreach (Resource resource in ((ActionParamMarch)action.m_param).m_resource_list)
		{
			page[Util.AddParam(resource.m_id) + "resource_item"]["num_lb"].text = Util.LongValueToCommaString(resource.m_own);
		}
	}

	/// <summary>
	/// Shows a detail page with what every march's detail has: who sends it, from where
	/// (from_xy_desc), and when it arrives, counting down with the rows.
	/// </summary>
	private UITransform ShowDetailPage(string page_name, ActionDetail action)
	{
		UITransform page = m_ui_container[page_name];
		m_page_tab_group.SetTab(page.transform);
		page["name_lb"].text = DataUtil.GetFullUserName(action.m_source_user_name, 0, action.m_source_alliance_nickname);
		page["from_xy_desc"].text = action.m_source_crood.m_x + "," + action.m_source_crood.m_y;
		page["time_lb"].text = Util.SecToHMS(System.Math.Max(0L, action.m_time_end - TimerManager.GameTime()));
		m_end_time_dic[page.transform] = action.m_time_end;
		return page;
	}

	private void view_incoming_attack_list_item_update(Hashtable map)
	{
		view__d_incoming_attack_list_item(map);
	}

	/// <summary>
	/// A warning changed the marches: the counts, and the list of the page shown.
	/// </summary>
	private void view_attack_warning_update(Hashtable map)
	{
		SetCount(map);
		if (map.ContainsKey("incoming_action_list"))
		{
			SetIncomingAttackList((List<ActionDetail>)map["incoming_action_list"]);
		}
		if (map.ContainsKey("reinforce_transport_action_list"))
		{
			SetReinforceTransportList((List<ActionDetail>)map["reinforce_transport_action_list"]);
		}
	}

	private void SetCount(Hashtable map)
	{
		m_ui_container["incoming_attack_group_btn"]["num_lb"].text = map["incoming_attack_count"].ToString();
		m_ui_container["reinforce_transport_group_btn"]["num_lb"].text = map["reinforce_transport_count"].ToString();
	}

	private void SetIncomingAttackList(List<ActionDetail> list)
	{
		m_refresh_trans_list.Clear();
		m_end_time_dic.Clear();
		m_incoming_attack_list.GopInstantiate(list.Count, ref m_refresh_trans_list, true, false, null);
		for (int i = 0; i < list.Count; i++)
		{
			SetMarchItem(m_refresh_trans_list[i], list[i], "incoming_attack_list_item");
		}
	}

	private void SetReinforceTransportList(List<ActionDetail> list)
	{
		m_refresh_trans_list.Clear();
		m_end_time_dic.Clear();
		m_reinforce_transport_list.GopInstantiate(list.Count, ref m_refresh_trans_list, true, false, null);
		for (int i = 0; i < list.Count; i++)
		{
			string item_name = list[i].m_march_type == ActionDetail.ACTION_TYPE_SEND_MATERIAL ? "transport_list_item" : "reinforce_list_item";
			SetMarchItem(m_refresh_trans_list[i], list[i], item_name);
		}
	}

	/// <summary>
	/// A row: who sends the march, from where, and when it arrives.
	/// </summary>
	private void SetMarchItem(Transform trans, ActionDetail action, string item_name)
	{
		trans.name = Util.AddParam(action.m_action_id) + item_name;
		m_ui_container[trans]["name_lb"].text = action.m_source_user_name;
		m_ui_container[trans]["item_from_xy_desc"].text = action.m_source_crood.m_x + "," + action.m_source_crood.m_y;
		m_ui_container[trans]["time_lb"].text = Util.SecToHMS(System.Math.Max(0L, action.m_time_end - TimerManager.GameTime()));
		m_end_time_dic[trans] = action.m_time_end;
	}

	/// <summary>
	/// Each second while the window is open: the time left of the list's rows and of the detail
	/// shown.
	/// </summary>
	private void UpdateTimeLeft()
	{
		foreach (KeyValuePair<Transform, long> end_time in m_end_time_dic)
		{
			m_ui_container[end_time.Key]["time_lb"].text = Util.SecToHMS(System.Math.Max(0L, end_time.Value - TimerManager.GameTime()));
		}
	}
}
