/*
 * Draws the reward window the reward controller prepares. Open reads the reward list, player name,
 * page status and number from the parameters. SetTopInfo picks the header tab and text by status.
 * SetRewardInfo builds one row for each reward of the first EventReward into the scroll view, and
 * the scroll view is updated after the rows exist. Close plays the tween backwards or hides the
 * root.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class EventRewardView : WindowBaseView 
{
	public override void view_init(Hashtable hash_param)
	{
		base.view_init(hash_param);	
		m_ui_container.Prepare(needAddWidgetObj);

		m_play_tween = m_trans.GetComponent<UIPlayTween>();
		m_play_tween.tweenTarget = m_trans.gameObject;

		m_reward_scroll_view.Init(m_ui_container["reward_scroll_view"].transform, CameraView.ScrollDirection.Vertical);
	}
	
	public override IEnumerator view_open(Hashtable hash_param)
	{
		UiUtil.SetClickable(m_trans, true);
		m_ui_container[m_trans].active = true;
		m_play_tween.Play(true);

		m_reward_list = (List<EventReward>)hash_param["reward_list"];
		m_player_name = (string)hash_param["player_name"];
		m_page_status = (EVENT_REWARD_PAGE_STATUS)hash_param["page_status"];
		// The cast needs an int under "number", which the controller writes for every status.
		m_number = (int)hash_param["number"];

		SetRewardPage();
		yield break;
	}
	
	public override IEnumerator view_close(Hashtable hash_param)
	{
		BoxCollider collider_ = UiUtil.SetClickable(transform, false);
		if (null != collider_)
		{
			collider_.enabled = true;
		}

		if(m_play_tween != null)
		{
			m_play_tween.Play(false);
		}
		else
		{
			m_ui_container[m_trans].active = false;
		}
		
		yield break;
	}
	/*---------------procedure---------------------------*/
	private void SetRewardPage()
	{
		SetTopInfo();
		SetRewardInfo();
		
		// Runs after the rows are instantiated, so it sees the newly built list.
		m_reward_scroll_view.UpdateView(true ,false, true);
	}
	
	void SetTopInfo()
	{
		TabGroupGameobject tab_group = m_ui_container["desc_root"].transform.GetComponent<TabGroupGameobject>();
		// Both single-reward statuses share one tab showing the player name. The two all-reward
		// statuses share the other tab and differ only in the label.
		switch(m_page_status)
		{
		case EVENT_REWARD_PAGE_STATUS.SOLO_ONE:
		case EVENT_REWARD_PAGE_STATUS.ALLIANCE_ONE:	
			tab_group.SetTab(m_ui_container["desc_root"]["one_reward_tab"].transform);
			m_ui_container["desc_root"]["one_reward_tab"]["name_desc"].text = m_player_name;
			break;
		case EVENT_REWARD_PAGE_STATUS.SOLO_ALL:
			tab_group.SetTab(m_ui_container["desc_root"]["all_reward_tab"].transform);
			m_ui_container["desc_root"]["all_reward_tab"]["info_desc"].text = DocmData.GetLabel(14120);
			break;
		case EVENT_REWARD_PAGE_STATUS.ALLIANCE_ALL:
			tab_group.SetTab(m_ui_container["desc_root"]["all_reward_tab"].transform);
			m_ui_container["desc_root"]["all_reward_tab"]["info_desc"].text = DocmData.GetLabel(14125);
			break;
		}
	}
	
	void SetRewardInfo()
	{
		m_place_instant = new ObjInstantian();
		// Each call builds a fresh ObjInstantian over reward_list_root, replacing the one held in
		// m_place_instant.
		m_place_instant.Init(m_ui_container["reward_scroll_view"]["reward_list_root"].transform, 125f, 0, 1);
		
		// Only the first EventReward is shown. An empty m_reward_list makes this index throw
		// ArgumentOutOfRangeException.
		EventReward cur_reward_detail = m_reward_list[0];

		List<Transform> inst_collect = new List<Transform>();
		m_place_instant.Instantiate(cur_reward_detail.m_reward_list.Count, ref inst_collect);

		// Assumes Instantiate returned at least as many transforms as there are rewards.
		for (int i = 0; i < cur_reward_detail.m_reward_list.Count; i++)
		{
			Reward reward = cur_reward_detail.m_reward_list[i];

			Transform reward_trans = inst_collect[i];
			reward_trans.localScale = Vector3.one;
			SetRewardItem(reward_trans, reward);
		}
	}
	
	void SetRewardValueList(Transform trans, EventReward cur_reward_detail)
	{
		List<Reward> reward_list = cur_reward_detail.m_reward_list;
		// An empty reward list hides the whole row instead of building zero entries.
		if(reward_list.Count == 0)
		{
			m_ui_container[trans].active = false;
			return;
		}
		
		m_place_instant = new ObjInstantian();
		m_place_instant.Init(m_ui_container[trans]["reward_list_root"].transform, 60f, 0, 1);
		
		List<Transform> inst_collect = new List<Transform>();
		m_place_instant.Instantiate(reward_list.Count, ref inst_collect);

		for (int i = 0; i < reward_list.Count; i++)
		{
			Reward reward = reward_list[i];

			Transform reward_trans = inst_collect[i];
			reward_trans.localScale = Vector3.one;
			SetRewardItem(reward_trans, reward);
		}
	}

	void SetRewardItem(Transform trans, Reward reward)
	{
		m_ui_container[trans]["name_desc"].text = reward.m_name;
		// Items get the full RewardUtil rendering, while other reward types are handed to the icon
		// widget directly.
		if (reward.m_type == (int)REWARD_TYPE.ITEM)
		{
			RewardUtil.SetReward(m_ui_container[trans]["reward_icon"].transform, reward, true, true, true);
		}
		else
		{
			m_ui_container[trans]["reward_icon"].reward = reward;
		}
		
		m_ui_container[trans]["num_desc"].text = "x" + reward.m_num.ToString();
	}
	
	
	/*---------------private---------------*/
	private static string[] needAddWidgetObj = 
	{
		"reward_scroll_view",
		"desc_root",
		"widget",
		"rank_list_root",
	};
	
	
	private UIPlayTween m_play_tween;
	private int m_number;
	private EVENT_REWARD_PAGE_STATUS m_page_status;
	private ObjInstantian m_rewards_detail_list;
	private List<EventReward> m_reward_list = new List<EventReward>();
	private string m_player_name = string.Empty;
	private CameraView m_reward_scroll_view = new CameraView();
	
	/// <summary>
	/// Replaced by each build, so it refers only to the most recently filled list.
	/// </summary>
	private ObjInstantian m_place_instant = new ObjInstantian();
}
