/*
 * Draws one event reward tip. Init prepares the named widgets, binds the open/close tween and
 * registers the single event_reward_page tab. Open and the OK step both render through
 * SetEventRewardPage. That method sets the title, fills the header for gather-point or ranking
 * rewards with an animated progress bar, and picks the bottom button from has_next. Close plays
 * the tween backwards, or hides the root when there is no tween, and cancels pending Invoke calls.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class EventRewardTipView : WindowBaseView 
{
	public override void view_init(Hashtable hash_param)
	{
		base.view_init(hash_param);	
		m_ui_container.Prepare(needAddWidgetObj);
		
		m_play_tween = m_trans.GetComponent<UIPlayTween>();
		m_play_tween.tweenTarget = m_trans.gameObject;
		m_event_reward_tip_tab_group.AddTab(m_ui_container["event_reward_page"].transform);
	}
	
	public override IEnumerator view_open(Hashtable hash_param)
	{
		UiUtil.SetClickable(m_trans, true);
		m_ui_container[m_trans].active = true;
		m_play_tween.Play(true);

		// page_status is always 0 here, so the switch always takes the default branch.
		int page_status = 0;

		switch(page_status)
		{
		default:
			SetEventRewardPage(hash_param);
			break;
		}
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
			// Without a tween the root is hidden at once instead of being animated out.
			m_ui_container[m_trans].active = false;
		}

		CancelInvoke();
		yield break;
	}
	/*---------------procedure---------------------------*/
	#region
	public void view_ok_btn(Hashtable hash_param)
	{
		SetEventRewardPage(hash_param);
	}

	void SetEventRewardPage(Hashtable hash_param)
	{
		m_event_reward_tip_tab_group.SetTab("event_reward_page");
		m_ui_container["pop_window_center"]["decorate"].icon = DataUtil.GetIconName(1001, 33);

		EventRewardTipDetail tip_detail = (EventRewardTipDetail)hash_param["tip_detail"];
		bool has_next = (bool)hash_param["has_next"];

		// 新标题
		m_ui_container["pop_window_center"]["window_title_desc"].text = EventModel.GetEventTypeTitle(tip_detail.m_event_type);

		// 头部事件信息
		if (tip_detail.m_reward_type == (int)EVENT_REWARD_TYPE.GATHER_POINT)
		{
			m_ui_container["reward_type_root"]["completed_desc"].text = DocmData.GetLabel(65006) + " " + tip_detail.m_reached_goal.ToString();
			m_ui_container["reward_type_root"]["score_desc"].text = Util.LongValueToCommaString(tip_detail.m_score);
						
			MyOffsetProgress my_progress = m_ui_container["reward_type_root"]["point_progress_bar"].transform.GetComponent<MyOffsetProgress>();
			my_progress.InitProgress(tip_detail.m_goal_list, tip_detail.m_score);
			// The end value is whatever sliderValue holds after InitProgress. The animation then
			// restarts the bar from near zero up to it.
			float end = m_ui_container["reward_type_root"]["point_progress_bar"].sliderValue;
			float begin = 0.001f;
			StartCoroutine(SetGoalProgressBarAnim(begin, end));
		}
		else if(tip_detail.m_reward_type == (int)EVENT_REWARD_TYPE.RANKING)
		{
			m_ui_container["reward_type_root"]["completed_desc"].text = DocmData.GetLabel(30006) + " " + tip_detail.m_rank.ToString();
			m_ui_container["reward_type_root"]["score_desc"].text = Util.LongValueToCommaString(tip_detail.m_score);

			MyOffsetProgress my_progress = m_ui_container["reward_type_root"]["point_progress_bar"].transform.GetComponent<MyOffsetProgress>();
			my_progress.InitProgress(tip_detail.m_goal_list, tip_detail.m_score);
			float end = m_ui_container["reward_type_root"]["point_progress_bar"].sliderValue;
			float begin = 0.001f;
			StartCoroutine(SetGoalProgressBarAnim(begin, end));
		}

		// 底部按钮显示
		if (has_next)
		{
			m_ui_container["bottom_btn_status_root"]["ok_btn"].SetTab();
			m_ui_container["close_btn"].active = false;
		}
		else
		{
			m_ui_container["bottom_btn_status_root"]["go_to_claim_btn"].SetTab();
			m_ui_container["close_btn"].active = true;
		}
	}
#endregion
	void SetEventRewardItem(Transform trans, Reward reward)
	{
		m_ui_container[trans]["reward_name_desc"].text = reward.m_name;
		m_ui_container[trans]["reward_icon"].reward = reward;
		// The "n0" format adds group separators, e.g. 12345 becomes "12,345" under an English
		// culture.
		m_ui_container[trans]["reward_num_desc"].text = "x" + reward.m_num.ToString("n0");
	}
	
	/// <summary>
	/// Eases the bar from begin to end over one second of real time along a quarter sine wave.
	/// Example with begin 0.001 and end 0.6: the span is 0.599; at 0.5 s val = sin(π/4) ≈ 0.707 and
	/// the bar shows about 0.425; from 1 s on val = 1, the bar reaches 0.6 and the loop ends.
	/// </summary>
	IEnumerator SetGoalProgressBarAnim(float begin, float end)
	{
		float val = 0f;
		float total_lalue = end - begin;
		// val is recomputed inside the loop, so this only ensures the loop is entered.
		val = Mathf.Max(0.01f, val);
		// realtimeSinceStartup is not scaled by Time.timeScale, so the animation still runs while
		// the game is paused.
		float begin_time = Time.realtimeSinceStartup;
		
		m_ui_container["reward_type_root"]["point_progress_bar"].sliderValue = begin;
		
		while(val < 1.0f)
		{
			float temp = Mathf.Min(1f, (Time.realtimeSinceStartup - begin_time));
			val = Mathf.Sin(0.5f * Mathf.PI * temp);
			
			m_ui_container["reward_type_root"]["point_progress_bar"].sliderValue = begin + val * total_lalue;
			yield return new WaitForEndOfFrame();
		}
	}
	
	/*---------------private---------------*/
	private static string[] needAddWidgetObj = 
	{
		"event_reward_page",
		"pop_window_frame",
		"event_reward_list_panel",
		"event_reward_list_root",
		"reward_type_root",
		"reward_tip_root",
		"progress_bar_root",
		"event_type_root",
		"pop_window_center"
	};
	
	
	/// <summary>
	/// May be null, which view_close checks before playing it backwards.
	/// </summary>
	private UIPlayTween m_play_tween;
	private TabGroup m_event_reward_tip_tab_group = new TabGroup();
	private InstantianObjList m_event_reward_list_panel_inst = new InstantianObjList();
}
