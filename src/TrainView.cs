/*
 * Displays the training window: a tab row, an optional panel for the troop in training, and a
 * scrolling list of troop briefs. view_init prepares the widgets and the list template once.
 * view_open picks the tab-button group and forwards to the controller handler for the tab in
 * train_status; the view_ tab handlers then read the is_training, troop_train and troop_brief_list
 * entries that those handlers add. SetTrainingInfo arranges the widgets depending on whether a job
 * is running and starts the one-second SetInTraining timer, which advances the progress bar and
 * countdown and asks for a reopen once time runs out. Clicking a list item is routed by the troop
 * id stored in the item's name.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class TrainView : BuildingBaseView
{
	/// <summary>
	/// Widget names handed to m_ui_container.Prepare in view_init before any of them is looked up.
	/// </summary>
	private static String[] needAddWidgetObj = new String[]{"train_list_tab",
"training_list_tab",
"Training_tab_btn",
"lock_status",
"normal_status",
"no_troop_queue_status",
"have_troop_queue_status",
"train_list_panel",
"train_list_root",
"training_list_panel",
"training_list_root",
"train_top_left",
"train_btn_group"
};


	private UIPlayTween play_tween;
	private TabGroup tab_train_item_group = new TabGroup();
	private string train_item_name = "troop_list_item";
	private GameObject train_list_obj;

	/// <summary>
	/// Chooses between the type_3_tab and type_2_tab button groups; it keeps its last value when an
	/// open message has no open_elves entry.
	/// </summary>
	private bool m_b_open_elves = false;
	private LevelHelpInfo m_help_info;
	private int m_cur_status;
	private bool m_is_training;

	/// <summary>
	/// Job shown in the training panel; an m_id of -1 means none, and SetInTraining then stops its
	/// timer.
	/// </summary>
	private TroopTrain m_troop_train;
	public InstantianObjList m_train_list_inst = new InstantianObjList();
	/// <summary>
	/// Briefs behind the list, indexed in the same order as the instantiated items.
	/// </summary>
	private List<TroopBrief> m_troop_brief_list;

    #region logic functions
	public override void view_init(Hashtable map)
	{
		base.view_init(map);

		play_tween = m_trans.GetComponent<UIPlayTween>();
		m_ui_container.Prepare(needAddWidgetObj);
		//init tab group of train item
		tab_train_item_group.AddTab(m_ui_container["lock_status"].transform);
		tab_train_item_group.AddTab(m_ui_container["normal_status"].transform);

		// Runs before the list init, so the loaded troop_list_item already sits under the
		// train_list_item node that Init receives as its item object.
		DynamicLoadNode();
 
		//init instantiante object of train list
		m_train_list_inst.Init(
			m_ui_container["train_list_panel"].transform, 
 			m_ui_container["train_list_root"].transform, 
 			m_ui_container["train_list_panel"]["train_list_item"].gameObject, 
 			240.0f, 
 			200.0f,
			3,
 			InstantianObjList.ScrollDirection.Vertical, 
			false);
	}

	public void DynamicLoadNode()
	{
		// The item prefab loses its BoxCollider, if it has one, before being parented under the
		// list template node.
		train_list_obj = ResourceManager.LoadInstantiate(m_item_path + train_item_name);
		BoxCollider boxCollider = train_list_obj.GetComponent<BoxCollider>();
		if (boxCollider != null)
		{
			UnityEngine.Object.DestroyObject(boxCollider);
		}
		UiUtil.SetParent(train_list_obj, m_ui_container["train_list_panel"]["train_list_item"].transform);

		GameObject item_troop_simple = ResourceManager.LoadInstantiate(m_item_path + "troop_simple_item");
		UiUtil.SetParent(item_troop_simple, m_ui_container["training_item_tab"]["healing_info_item"]["troop_simple_root"].transform);
	}

	public override IEnumerator view_open(Hashtable map)
	{
		UiUtil.SetClickable(transform, true);
		Util.SetActive(m_trans, true);
		// Plays the window tween forward; view_close plays it back.
		play_tween.Play(true);
		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_set_building_info"), new Hashtable());
		// The cast fails if train_status is missing; the controller's action_open always adds it.
		m_cur_status = (int)map["train_status"];
		Hashtable params_hash = new Hashtable();
		// Only re_position is forwarded; the controller tab handler fills the rest of the table
		// itself.
		params_hash.Add("re_position", map["re_position"]);
		if (map.ContainsKey("open_elves"))
		{
			m_b_open_elves = (bool)map["open_elves"];
		}
		//show elves pannel or not
		if (m_b_open_elves)
		{
			m_ui_container["train_btn_group"]["type_3_tab"].SetTab();
		}
		else
		{
			m_ui_container["train_btn_group"]["type_2_tab"].SetTab();
		}
		// 0 selects the normal handler, 1 savage, and any other value elves.
		if (m_cur_status == 0)//normal status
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
		yield break;
	}

	private void SetTrainingInfo(Hashtable map)
	{
		//set tranning status
		m_is_training = (bool)map["is_training"];
		// While training, SetWidgetUpDown chains building_info_root, training_item_tab,
		// train_btn_group and train_top_left in that order; without training, training_item_tab is
		// hidden and left out of the chain.
		if (m_is_training)
		{
			m_ui_container["training_item_tab"].active = true;
			SetTrainingItemTabValue(map);
			UiUtil.SetWidgetUpDown(m_ui_container["building_info_root"].transform, m_ui_container["training_item_tab"].transform, 2.0f, true);
			UiUtil.SetWidgetUpDown(m_ui_container["training_item_tab"].transform, m_ui_container["train_btn_group"].transform, -10.0f, true);
			UiUtil.SetWidgetUpDown(m_ui_container["train_btn_group"].transform, m_ui_container["train_top_left"].transform, -10.0f, true);
			//修复不能移动滚动条的bug
			m_ui_container["train_list_panel"]["train_list_root"].transform.position += m_ui_container["train_top_left"].transform.position - m_ui_container["train_list_panel"]["top_left"].transform.position;
			// Together with the shift above, this moves the list root by the gap between
			// train_top_left and the panel's top_left, then puts top_left on train_top_left. For
			// example, with train_top_left at y -300 and top_left at y -200, the root moves down
			// 100 and top_left ends at -300, so their spacing is kept.
			m_ui_container["train_list_panel"]["top_left"].transform.position = m_ui_container["train_top_left"].transform.position;
		}
		else
		{
			m_ui_container["training_item_tab"].active = false;
			UiUtil.SetWidgetUpDown(m_ui_container["building_info_root"].transform, m_ui_container["train_btn_group"].transform, -10.0f, true);
			UiUtil.SetWidgetUpDown(m_ui_container["train_btn_group"].transform, m_ui_container["train_top_left"].transform, -10.0f, true);
			//修复不能移动滚动条的bug
			m_ui_container["train_list_panel"]["train_list_root"].transform.position += m_ui_container["train_top_left"].transform.position - m_ui_container["train_list_panel"]["top_left"].transform.position;
			m_ui_container["train_list_panel"]["top_left"].transform.position = m_ui_container["train_top_left"].transform.position;
		}
		m_train_list_inst.UpdateCamera(true, false);
	}

	private void SetTrainingItemTabValue(Hashtable map)
	{
		m_troop_train = (TroopTrain)map["troop_train"];
		// An id of -1 means nothing is training; returning here also skips starting the timer.
		if (m_troop_train.m_id == -1)
		{
			return;
		}

		m_ui_container["training_item_tab"]["troop_bg"].icon = DataUtil.GetIconName(ICON_TYPE.ICON_SMALL_TEXTURE, 64);
		m_ui_container["training_item_tab"]["troop_icon"].icon = m_troop_train.m_icon_name;
		TroopBrief troop = TrainModel.GetTroopBriefSimpleById(m_troop_train.m_id);
		UiUtil.SetTroopType(m_ui_container["training_item_tab"]["troop_type_icon"], 
							troop.m_category, 
							troop.m_tier, 
							m_ui_container["training_item_tab"]["gem_root"].transform);
		m_ui_container["training_item_tab"]["num_desc"].text = DocmData.GetEscLabel(61, Util.LongValueToCommaString(m_troop_train.m_num));
		// action_btn_type 1 shows the help button; any other value shows the speed-up button.
		if (m_troop_train.action_btn_type == 1)//help button
		{
			m_ui_container["training_item_tab"]["item_help_btn"].SetTab();
		}
		else
		{
			m_ui_container["training_item_tab"]["item_speed_up_btn"].SetTab();
		}

		ActionDetail action = ActionModel.GetActionDetail(m_troop_train.m_action_id, 4);
		// Remaining seconds come from the action's end time and the game clock; once negative, the
		// bar and countdown keep their old values.
		long time_left = action.m_time_end - TimerManager.GameTime();
		if (time_left >= 0)
		{
			if (action.m_time_cost == 0)
			{
				m_ui_container["training_item_tab"]["item_progress_bar"].sliderValue = 1.0f;
			}
			else
			{
				// The bar shows the elapsed share: with m_time_cost 600 and 150 s left, 150/600 =
				// 0.25 becomes 0.75. A zero cost fills the bar instead of dividing by zero.
				m_ui_container["training_item_tab"]["item_progress_bar"].sliderValue = ConvertSliderValue((float)time_left/(float)action.m_time_cost);
			}
			m_ui_container["training_item_tab"]["time_desc"].text = Util.SecToDHMS(time_left);
		}

		// Cancelling first keeps repeated renders from stacking timers; ticks come every second,
		// the first after one second.
		CancelInvoke("SetInTraining");
		InvokeRepeating("SetInTraining", 1.0f, 1.0f);
	}

    private void SetTroopListInfo(Hashtable map)
    {
        m_troop_brief_list = (List<TroopBrief>)map["troop_brief_list"];
        // An empty list shows the no-troop label instead of the panel.
        if (m_troop_brief_list.Count > 0)
        {
			m_ui_container["train_tab_root"]["train_list_tab"]["train_list_panel"].SetTab();
            List<Transform> objs = new List<Transform>();
            // Asks the list for as many items as there are briefs, then fills item i from brief i.
            m_train_list_inst.GopInstantiate(m_troop_brief_list.Count, ref objs, true, false, null);
            for (int i = 0; i < m_troop_brief_list.Count; i++)
            {
                SetTrainItemValue(objs[i], i);
            }
        }
        else
        {
			//hide train list panel and show no troop label
			m_ui_container["train_tab_root"]["train_list_tab"]["no_train_list_lb"].SetTab();
        }
    }

	public override IEnumerator view_close(Hashtable hash_param)
	{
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

	private IEnumerator view_back_btn(Hashtable map)
	{
		yield break;
	}

	private IEnumerator view_item_cancel_btn(Hashtable map)
	{
		yield break;
	}

	private IEnumerator view_normal_tab_btn(Hashtable map)
	{
		m_cur_status = (int)map["train_status"];
		bool re_position = (bool)map["re_position"];
		// Highlights the tab button in whichever group view_open chose.
		if (m_b_open_elves)
		{
			m_ui_container["type_3_tab"]["normal_tab_btn"].SetButton();
		}
		else
		{
			m_ui_container["type_2_tab"]["normal_tab_btn"].SetButton();
		}
		// The training panel is laid out before the list is filled.
		SetTrainingInfo(map);
		SetTroopListInfo(map);
		yield break;
	}

	private IEnumerator view_savage_tab_btn(Hashtable map)
	{
		m_cur_status = (int)map["train_status"];
		bool re_position = (bool)map["re_position"];
		if (m_b_open_elves)
		{
			m_ui_container["type_3_tab"]["savage_tab_btn"].SetButton();
		}
		else
		{
			m_ui_container["type_2_tab"]["savage_tab_btn"].SetButton();
		}
		SetTrainingInfo(map);
		SetTroopListInfo(map);
		yield break;
	}

	private IEnumerator view_elves_tab_btn(Hashtable map)
	{
		m_cur_status = (int)map["train_status"];
		bool re_position = (bool)map["re_position"];
		// Only the type_3_tab group has an elves button.
		m_ui_container["type_3_tab"]["elves_tab_btn"].SetButton();
		SetTrainingInfo(map);
		SetTroopListInfo(map);
		yield break;
	}

    private void SetTrainItemValue(Transform trans, int idx)
    {
        // Prefixes the troop id onto the item name; TrainCtl.action__d_train_list_item parses it
        // back from the clicked button's name.
        trans.name = Util.AddParam(m_troop_brief_list[idx].m_id) + trans.name;
		m_ui_container[trans]["troop_bg"].icon = DataUtil.GetIconName(ICON_TYPE.ICON_SMALL_TEXTURE, 63);
        m_ui_container[trans]["troop_list_item"]["troop_icon"].icon = m_troop_brief_list[idx].m_icon_name;
        UiUtil.SetTroopType(m_ui_container[trans]["troop_list_item"]["troop_type_icon"], 
							m_troop_brief_list[idx].m_category, 
							m_troop_brief_list[idx].m_tier, 
							m_ui_container[trans]["troop_list_item"]["gem_root"].transform);
		m_ui_container[trans]["troop_list_item"]["troop_name_desc"].text = m_troop_brief_list[idx].m_name;
		m_ui_container[trans]["troop_list_item"]["item_own_lb"].text = Util.LongValueToCommaString(m_troop_brief_list[idx].m_own);
        // Trainable troops get the normal status tab with the lock mask removed; the others get
        // the lock status tab and the lock mask.
        if (m_troop_brief_list[idx].m_can_train)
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

	private void view__d_train_list_item(Hashtable map)
	{
		Hashtable hash = new Hashtable();
		hash.Add("troop_id", map["troop_id"]);
		// The current tab travels with the troop id to the TrainTroops window.
		hash.Add("cur_status", m_cur_status);
		MsgManager.Broadcast(MsgHelper.Action("TrainTroops", "action_open"), hash);
	}

	private IEnumerator view_train_btn_callback(Hashtable hash_param)
	{
		m_is_training = (bool)hash_param["is_training"];
		// Unlike the tab handlers, this fills the list before the training panel; the layout steps
		// below match SetTrainingInfo.
		SetTroopListInfo(hash_param);
		if (m_is_training)
		{
			m_ui_container["training_item_tab"].active = true;
			SetTrainingItemTabValue(hash_param);
			UiUtil.SetWidgetUpDown(m_ui_container["building_info_root"].transform, m_ui_container["training_item_tab"].transform, 2.0f, true);
			UiUtil.SetWidgetUpDown(m_ui_container["training_item_tab"].transform, m_ui_container["train_btn_group"].transform, -10.0f, true);
			UiUtil.SetWidgetUpDown(m_ui_container["train_btn_group"].transform, m_ui_container["train_top_left"].transform, -10.0f, true);
			//修复不能移动滚动条的bug
			m_ui_container["train_list_panel"]["train_list_root"].transform.position += m_ui_container["train_top_left"].transform.position - m_ui_container["train_list_panel"]["top_left"].transform.position;
			m_ui_container["train_list_panel"]["top_left"].transform.position = m_ui_container["train_top_left"].transform.position;
		}
		else
		{
			m_ui_container["training_item_tab"].active = false;
			UiUtil.SetWidgetUpDown(m_ui_container["building_info_root"].transform, m_ui_container["train_btn_group"].transform, -10.0f, true);
			UiUtil.SetWidgetUpDown(m_ui_container["train_btn_group"].transform, m_ui_container["train_top_left"].transform, -10.0f, true);
			//修复不能移动滚动条的bug
			m_ui_container["train_list_panel"]["train_list_root"].transform.position += m_ui_container["train_top_left"].transform.position - m_ui_container["train_list_panel"]["top_left"].transform.position;
			m_ui_container["train_list_panel"]["top_left"].transform.position = m_ui_container["train_top_left"].transform.position;
		}
		m_train_list_inst.UpdateCamera(true, false);
		yield break;
	}
    #endregion

    #region animation
    private void SetInTraining()
    {
		// Stops itself when no job is shown, the panel is inactive, or its height scale is zero.
		if (m_troop_train.m_id == -1 || 
			!m_ui_container["training_item_tab"].active ||
			m_ui_container["training_item_tab"].transform.localScale.y == 0.0f)
		{
			CancelInvoke("SetInTraining");
			return;
		}
		ActionDetail action = ActionModel.GetActionDetail(m_troop_train.m_action_id, 4);
		long time_left = action.m_time_end - TimerManager.GameTime();
		if (time_left >= 0)
		{
			if(action.m_time_cost == 0)
			{
				m_ui_container["training_item_tab"]["item_progress_bar"].sliderValue = 1.0f;
			}
			else
			{
				m_ui_container["training_item_tab"]["item_progress_bar"].sliderValue = ConvertSliderValue((float)time_left/(float)action.m_time_cost);
			}
			
			m_ui_container["training_item_tab"]["time_desc"].text = Util.SecToDHMS(time_left);
		}
		else
		{
			//reflush train info
			Hashtable param = new Hashtable();
			// When time runs out, reopens through Train action_open with the current status so the
			// same tab is rebuilt.
			param.Add("train_status", m_cur_status);
			MsgManager.Broadcast(MsgHelper.Action("Train", "action_open"), param);
		}
    }

	private float ConvertSliderValue(float left)
	{
		// Turns a remaining fraction into an elapsed one: 0.25 left gives 0.75.
		return 1.0f - left;
	}
    #endregion
}
