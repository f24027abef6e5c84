/*
 * Shows the rally time choice list. view_init prepares the page, aims the tween at the window and
 * sets up an item spawner under item_list_root. view_open makes the window clickable and visible,
 * plays the tween and builds one row per entry of the model's time list. Each row's name gets an
 * index prefix and the row shows its time converted from seconds, with the first row marked
 * selected. view_select_box_btn moves the marker to the index the controller sends back. A
 * repeating check cancels itself once the page is inactive.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RallyTimeView : WindowBaseView
{
	private static string[] needAddWidgetObj = new string[] { "rally_time_page" };
	private UIPlayTween m_play_tween;
	private TabGroup m_rally_time_tab_group = new TabGroup();
	private ObjInstantian m_time_item = new ObjInstantian();
	private List<Transform> m_item_tran_list = new List<Transform>();

	public override void view_init(Hashtable hash_param)
	{
		base.view_init(hash_param);
		this.m_ui_container.Prepare(needAddWidgetObj);
		this.m_play_tween = base.m_trans.GetComponent<UIPlayTween>();
		this.m_play_tween.tweenTarget = base.m_trans.gameObject;
		this.m_rally_time_tab_group.AddTab(this.m_ui_container["rally_time_page"].transform);
		// The spawner places the row instances under item_list_root.
		this.m_time_item.Init(this.m_ui_container["item_list_root"].transform, 80f, 0f, 1, false);
	}

	public override IEnumerator view_open(Hashtable hash_param)
	{
		UiUtil.SetClickable(base.m_trans, true);
		this.m_ui_container[base.m_trans].active = true;
		this.m_play_tween.Play(true);
		this.SetRallyTimePage(hash_param);
		yield break;
	}

	public override IEnumerator view_close(Hashtable hash_param)
	{
		BoxCollider max_box_collider = UiUtil.SetClickable(base.transform, false);
		if (max_box_collider != null)
		{
			max_box_collider.enabled = true;
		}
		if (this.m_play_tween != null)
		{
			this.m_play_tween.Play(false);
		}
		else
		{
			this.m_ui_container[base.m_trans].active = false;
		}
		yield break;
	}

	private void SetRallyTimePage(Hashtable hash_param)
	{
		base.CancelInvoke("UpdateRallyTimePage");
		// The list is read from the model again rather than from the map, so row i lines up with
		// the controller's m_rally_time[i] only while both reads return the same list.
		List<int> rallyTimelist = MarchSelectModel.GetRallyTimelist();
		this.m_rally_time_tab_group.SetTab("rally_time_page");
		// Fills m_item_tran_list with as many rows as there are times.
		this.m_time_item.Instantiate(rallyTimelist.Count, ref this.m_item_tran_list, true);
		for (int i = 0; i < this.m_item_tran_list.Count; i++)
		{
			Transform item_tran = this.m_item_tran_list[i];
			// Names that already start with "[" are skipped, so a reused row is not prefixed again
			// when the list is rebuilt; the controller later parses this prefix back into the
			// index.
			if (!item_tran.name.StartsWith("["))
			{
				item_tran.name = Util.AddParam(i) + item_tran.name;
			}
			this.m_ui_container[item_tran]["time_desc"].text = Util.SecToHourTime(rallyTimelist[i]);
			// Row 0 is marked because the controller defaults the prepare time to m_rally_time[0].
			if (i == 0)
			{
				this.m_ui_container[item_tran]["select_box_btn"]["select_sp"].active = true;
			}
			else
			{
				this.m_ui_container[item_tran]["select_box_btn"]["select_sp"].active = false;
			}
		}
		// Same self-cancelling once-a-second check as in the lock dialog; the string must match
		// the method name.
		base.InvokeRepeating("UpdateRallyTimePage", 1f, 1f);
	}

	private void UpdateRallyTimePage()
	{
		if (!this.m_ui_container["rally_time_page"].active)
		{
			base.CancelInvoke("UpdateRallyTimePage");
		}
	}

	public void view_close_btn(Hashtable hash_param)
	{
	}

	public void view_select_box_btn(Hashtable hash_param)
	{
		// Exactly one row, the one at idx, ends with its marker on. An idx outside the list turns
		// every marker off.
		int num = (int) hash_param["idx"];
		for (int i = 0; i < this.m_item_tran_list.Count; i++)
		{
			Transform item_tran = this.m_item_tran_list[i];
			if (i == num)
			{
				this.m_ui_container[item_tran]["select_box_btn"]["select_sp"].active = true;
			}
			else
			{
				this.m_ui_container[item_tran]["select_box_btn"]["select_sp"].active = false;
			}
		}
	}

	public void view_cancel_btn(Hashtable hash_param)
	{
	}

	public void view_set_btn(Hashtable hash_param)
	{
	}
}
