using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// View for the city wall window (the "Citywall" plugin): the training page lists the wall troops
/// of the chosen category to train, the repair page the wounded ones to repair; above the list
/// stand the building info, the running training or repair and the category tabs. Each view_
/// handler draws the table built by the controller handler of the same suffix.
/// </summary>
public class CitywallView : BuildingBaseView
{
	private static String[] needAddWidgetObj = new String[]{"train_page",
"repair_page",
"train_list_panel",
"train_list_root",
"heal_list_panel",
"heal_list_root",
"training_item_tab",
"citywall_btn_group",
"space_root"
};

	private UIPlayTween play_tween;
	private TabGroup m_page_tab_group = new TabGroup();
	private string train_item_name = "troop_list_item";

	/// <summary>
	/// Page shown: 0 training, 1 repair, as CitywallCtl's "citywall_status".
	/// </summary>
	private int m_citywall_status;
	/// <summary>
	/// Troop category: 0 normal, 1 savage, 2 elves.
	/// </summary>
	private int m_cur_status;

	private CityWallTrain m_running;
	public InstantianObjList m_train_list_inst = new InstantianObjList();
	private InstantianObjList m_heal_list_inst = new InstantianObjList();
	private List<CityWallBrief> m_brief_list = new List<CityWallBrief>();

	public override void view_init(Hashtable map)
	{
		base.view_init(map);

		play_tween = m_trans.GetComponent<UIPlayTween>();
		m_ui_container.Prepare(needAddWidgetObj);
		m_page_tab_group.AddTab(m_ui_container["train_page"].transform);
		m_page_tab_group.AddTab(m_ui_container["repair_page"].transform);

		// The loaded troop item becomes the template of both lists.
		GameObject train_list_obj = ResourceManager.LoadInstantiate(m_item_path + train_item_name);
		UiUtil.SetParent(train_list_obj, m_ui_container["train_list_panel"]["train_list_item"].transform);
		GameObject heal_list_obj = ResourceManager.LoadInstantiate(m_item_path + train_item_name);
		UiUtil.SetParent(heal_list_obj, m_ui_container["heal_list_panel"]["heal_list_item"].transform);

		m_train_list_inst.Init(
			m_ui_container["train_list_panel"].transform,
			m_ui_container["train_list_root"].transform,
			m_ui_container["train_list_panel"]["train_list_item"].gameObject,
			240.0f,
			200.0f,
			3,
			InstantianObjList.ScrollDirection.Vertical,
			false);
		m_heal_list_inst.Init(
			m_ui_container["heal_list_panel"].transform,
			m_ui_container["heal_list_root"].transform,
			m_ui_container["heal_list_panel"]["heal_list_item"].gameObject,
			240.0f,
			200.0f,
			3,
			InstantianObjList.ScrollDirection.Vertical,
			false);
	}

	public override IEnumerator view_open(Hashtable map)
	{
		UiUtil.SetClickable(transform, true);
		Util.SetActive(m_trans, true);
		if (play_tween != null)
		{
			play_tween.Play(true);
		}
		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_set_building_info"), new Hashtable());

		m_citywall_status = (int)map["citywall_status"];
		m_cur_status = (int)map["train_status"];
		SetPage();
		SetCounts(map);
		SetRunning(map);

		// The list itself comes from the tab action of the category shown.
		Hashtable params_hash = new Hashtable();
		params_hash.Add("re_position", map["re_position"]);
		BroadcastTab(params_hash);
		yield break;
	}

	public override IEnumerator view_close(Hashtable hash_param)
	{
		CancelInvoke("UpdateRunning");
		UnityEngine.BoxCollider collider = UiUtil.SetClickable(transform, false);
		if (collider != null)
		{
			collider.enabled = true;
		}
		if (play_tween != null)
		{
			play_tween.Play(false);
		}
		else
		{
			m_ui_container[m_trans].active = false;
		}
		yield break;
	}

	private IEnumerator view_normal_tab_btn(Hashtable map)
	{
		SetTabList(map, "normal_tab_btn");
		yield break;
	}

	private IEnumerator view_savage_tab_btn(Hashtable map)
	{
		SetTabList(map, "savage_tab_btn");
		yield break;
	}

	private IEnumerator view_elves_tab_btn(Hashtable map)
	{
		SetTabList(map, "elves_tab_btn");
		yield break;
	}

	/// <summary>
	/// The repair page opens on the category CitywallCtl chose, the first with wounded troops.
	/// </summary>
	private IEnumerator view_set_repair_page(Hashtable map)
	{
		m_citywall_status = (int)map["citywall_status"];
		m_cur_status = (int)map["cur_status"];
		SetPage();
		SetCounts(map);
		Hashtable params_hash = new Hashtable();
		params_hash.Add("re_position", true);
		BroadcastTab(params_hash);
		yield break;
	}

	/// <summary>
	/// After a train or repair the counts and the running action are drawn anew, and the list of
	/// the category shown is asked for again; with nothing left to repair the controller sends the
	/// window back to the training page of the normal troops.
	/// </summary>
	private IEnumerator view_train_or_heal_callback(Hashtable map)
	{
		if (map.ContainsKey("city_status"))
		{
			m_citywall_status = (int)map["city_status"];
		}
		if (map.ContainsKey("cur_status"))
		{
			m_cur_status = (int)map["cur_status"];
		}
		SetPage();
		SetCounts(map);
		SetRunning(map);
		Hashtable params_hash = new Hashtable();
		params_hash.Add("re_position", false);
		BroadcastTab(params_hash);
		yield break;
	}

	private void view__d_train_list_item(Hashtable map)
	{
		Hashtable hash = new Hashtable();
		hash.Add("troop_id", map["troop_id"]);
		hash.Add("cur_status", m_cur_status);
		MsgManager.Broadcast(MsgHelper.Action("CitywallTrain", "action_open"), hash);
	}

	private void view__d_heal_list_item(Hashtable map)
	{
		Hashtable hash = new Hashtable();
		hash.Add("troop_id", map["troop_id"]);
		hash.Add("cur_status", m_cur_status);
		MsgManager.Broadcast(MsgHelper.Action("CitywallHeal", "action_open"), hash);
	}

	private void BroadcastTab(Hashtable params_hash)
	{
		// Any category other than 0 or 1 is the elves'.
		if (m_cur_status == 0)
		{
			MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_normal_tab_btn"), params_hash);
		}
		else if (m_cur_status == 1)
		{
			MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_savage_tab_btn"), params_hash);
		}
		else
		{
			MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_elves_tab_btn"), params_hash);
		}
	}

	private void SetPage()
	{
		if (m_citywall_status == 1)
		{
			m_page_tab_group.SetTab(m_ui_container["repair_page"].transform);
		}
		else
		{
			m_page_tab_group.SetTab(m_ui_container["train_page"].transform);
		}
	}

	/// <summary>
	/// The repair button shows how many wounded troops wait, the tabs of the repair page how many
	/// of each category, and the space line the wall's used and total room.
	/// </summary>
	private void SetCounts(Hashtable map)
	{
		if (map.ContainsKey("can_heal_count"))
		{
			int can_heal_count = (int)map["can_heal_count"];
			m_ui_container["citywall_btn_group"]["repair_btn"].active = can_heal_count > 0;
			m_ui_container["citywall_btn_group"]["repair_btn"]["num_desc"].text = can_heal_count.ToString();
		}
		if (map.ContainsKey("normal_can_heal_count"))
		{
			m_ui_container["repair_page"]["normal_tab_btn"]["num_desc"].text = ((int)map["normal_can_heal_count"]).ToString();
		}
		if (map.ContainsKey("savage_can_heal_count"))
		{
			m_ui_container["repair_page"]["savage_tab_btn"]["num_desc"].text = ((int)map["savage_can_heal_count"]).ToString();
		}
		if (map.ContainsKey("elevs_can_heal_count"))
		{
			m_ui_container["repair_page"]["elves_tab_btn"]["num_desc"].text = ((int)map["elevs_can_heal_count"]).ToString();
		}
		if (map.ContainsKey("defense_space"))
		{
			CityWallSpace space = (CityWallSpace)map["defense_space"];
			m_ui_container["space_root"]["defense_space_desc"].text = Util.LongValueToCommaString(space.m_used) + "/" + Util.LongValueToCommaString(space.m_max);
		}
		if (map.ContainsKey("heal_space"))
		{
			CityWallSpace space = (CityWallSpace)map["heal_space"];
			m_ui_container["space_root"]["heal_space_desc"].text = Util.LongValueToCommaString(space.m_used) + "/" + Util.LongValueToCommaString(space.m_max);
		}
	}

	/// <summary>
	/// Shows the training, or else the repair, that is running, with its count, the help or speed
	/// up button and a countdown that ticks each second.
	/// </summary>
	private void SetRunning(Hashtable map)
	{
		if (!map.ContainsKey("is_training"))
		{
			return;
		}
		bool is_training = (bool)map["is_training"];
		bool is_healing = (bool)map["is_healing"];
		CancelInvoke("UpdateRunning");
		if (!is_training && !is_healing)
		{
			m_running.m_id = -1;
			m_ui_container["training_item_tab"].active = false;
			return;
		}
		m_running = is_training ? (CityWallTrain)map["defense_train"] : (CityWallTrain)map["defense_heal"];
		m_ui_container["training_item_tab"].active = true;
		m_ui_container["training_item_tab"]["troop_icon"].icon = m_running.m_icon_name;
		m_ui_container["training_item_tab"]["name_desc"].text = m_running.m_name;
		m_ui_container["training_item_tab"]["num_desc"].text = DocmData.GetEscLabel(61, Util.LongValueToCommaString(m_running.m_num));
		// Button type 1 is the alliance help, the others speed up.
		if (m_running.action_btn_type == 1)
		{
			m_ui_container["training_item_tab"]["item_help_btn"].SetTab();
		}
		else
		{
			m_ui_container["training_item_tab"]["item_speed_up_btn"].SetTab();
		}
		UpdateRunning();
		InvokeRepeating("UpdateRunning", 1.0f, 1.0f);
	}

	/// <summary>
	/// The bar fills as the time runs out: with a cost of 100 and 25 left it stands at 0.75. Once
	/// the action is over the window is opened again on the same page and category.
	/// </summary>
	private void UpdateRunning()
	{
		if (m_running.m_id == -1 || !m_ui_container["training_item_tab"].active)
		{
			CancelInvoke("UpdateRunning");
			return;
		}
		ActionDetail action = ActionModel.GetActionDetail(m_running.m_action_id);
		long time_left = action.m_time_end - TimerManager.GameTime();
		if (time_left >= 0)
		{
			float value = action.m_time_cost == 0 ? 1.0f : 1.0f - (float)time_left / (float)action.m_time_cost;
			m_ui_container["training_item_tab"]["item_progress_bar"].sliderValue = value;
			m_ui_container["training_item_tab"]["time_desc"].text = Util.SecToDHMS(time_left);
		}
		else
		{
			CancelInvoke("UpdateRunning");
			Hashtable param = new Hashtable();
			param.Add("citywall_status", m_citywall_status);
			param.Add("train_status", m_cur_status);
			param.Add("re_position", false);
			MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_open"), param);
		}
	}

	/// <summary>
	/// Fills the list of the page shown from "train_brief" or "heal_brief"; an empty list shows
	/// the no-troop label in its place.
	/// </summary>
	private void SetTabList(Hashtable map, string tab_btn)
	{
		m_cur_status = (int)map["train_status"];
		bool re_position = (bool)map["re_position"];
		bool is_repair = m_citywall_status == 1;
		string page = is_repair ? "repair_page" : "train_page";
		m_ui_container[page][tab_btn].SetButton();

		string key = is_repair ? "heal_brief" : "train_brief";
		m_brief_list = map.ContainsKey(key) ? (List<CityWallBrief>)map[key] : new List<CityWallBrief>();
		InstantianObjList list_inst = is_repair ? m_heal_list_inst : m_train_list_inst;
		string panel = is_repair ? "heal_list_panel" : "train_list_panel";
		if (m_brief_list.Count > 0)
		{
			m_ui_container[page][panel].SetTab();
			List<Transform> objs = new List<Transform>();
			list_inst.GopInstantiate(m_brief_list.Count, ref objs, re_position, false, null);
			for (int i = 0; i < m_brief_list.Count && i < objs.Count; i++)
			{
				SetListItemValue(objs[i], m_brief_list[i], is_repair);
			}
		}
		else
		{
			m_ui_container[page]["no_troop_list_lb"].SetTab();
		}
		list_inst.UpdateCamera(re_position, false);
	}

	private void SetListItemValue(Transform trans, CityWallBrief brief, bool is_repair)
	{
		// The troop id goes in front of the item name; the controller's list item action reads it
		// back from there; an id left from an earlier fill is dropped first.
		int split = trans.name.LastIndexOf(Util.PARAM_SPLIT);
		string base_name = split < 0 ? trans.name : trans.name.Substring(split + Util.PARAM_SPLIT.Length);
		trans.name = Util.AddParam(brief.m_id) + base_name;
		m_ui_container[trans]["troop_list_item"]["troop_icon"].icon = brief.m_icon_name;
		UiUtil.SetTroopType(m_ui_container[trans]["troop_list_item"]["troop_type_icon"],
							brief.m_category,
							brief.m_tier,
							m_ui_container[trans]["troop_list_item"]["gem_root"].transform);
		m_ui_container[trans]["troop_list_item"]["troop_name_desc"].text = brief.m_name;
		m_ui_container[trans]["troop_list_item"]["item_own_lb"].text = Util.LongValueToCommaString(brief.m_own);
		// Wounded troops can always be repaired; troops that cannot be trained show the lock.
		if (is_repair || brief.m_can_train)
		{
			m_ui_container[trans]["normal_status"].SetTab();
			UiUtil.SetUnLockMask(m_ui_container[trans]["troop_list_item"].transform);
		}
		else
		{
			m_ui_container[trans]["lock_status"].SetTab();
			UiUtil.SetLockMask(m_ui_container[trans]["troop_list_item"].transform);
		}
	}
}
