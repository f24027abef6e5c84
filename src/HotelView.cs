/*
 * Drives the hotel building window. view_init sets up a vertical CameraView on the scroll view and
 * records its default positions. view_open enables clicks, plays the tween, asks the plugin to set
 * building info, and fills the march speed row from the "hotel_brief" that HotelCtl supplies. The
 * reinforce speed row and the march row's shadow show only when the reinforce rate is above zero.
 * view_close turns clicks off, switches back on the collider SetClickable returns, and then tweens
 * or hides the window.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HotelView : BuildingBaseView
{
	private UIPlayTween play_tween;

	private CameraView m_camera_view;

	private Vector3 m_hotel_scroll_view_default_pos;
	private Vector3 m_hotel_scroll_view_bottom_right_default_pos;
	
	public HotelView()
	{	
		
	}
	
	public override void view_init(Hashtable map)
	{		
		base.view_init(map);
		// No extra widget names are prepared here.
		m_ui_container.Prepare(new string[]{
		});
		
		play_tween = m_trans.GetComponent<UIPlayTween> ();
		
		m_camera_view = new CameraView();
		m_camera_view.Init(m_ui_container["hotel_scroll_view"].transform, CameraView.ScrollDirection.Vertical);
		m_hotel_scroll_view_default_pos = m_ui_container["hotel_scroll_view"].transform.localPosition;
		m_hotel_scroll_view_bottom_right_default_pos = m_ui_container["hotel_scroll_view"]["bottom_right"].transform.localPosition;
	}
	
	public override IEnumerator view_open(Hashtable map)
	{
		UiUtil.SetClickable(this.transform, true);
		Util.SetActive(m_trans, true);
		if(play_tween != null)
		{
			play_tween.Play(true);
		}
		
		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_set_building_info"), new Hashtable());
		
		// Requires the "hotel_brief" entry added by HotelCtl.action_open.
		HotelBrief hotel_brief = (HotelBrief)map["hotel_brief"];
		
		m_ui_container["march_speed_rate"]["desc"].text = DocmData.GetEscLabel(2, hotel_brief.m_march_speed_rate.ToString());
		m_ui_container["march_speed_rate"]["text_box"]["icon"].icon = DataUtil.GetIconName(ICON_TYPE.BUFF_SMALL_ICON, 185);
		
		if(hotel_brief.m_reinforce_speed_rate <= 0f)
		{
			m_ui_container["reinforce_speed_rate"].active = false;
			m_ui_container["march_speed_rate"]["shadow_trans"].active = false;
		}
		else
		{
			DocmBaseData.BuffInfo info = new DocmBaseData.BuffInfo();
			// Uses the buff's name when it is found, otherwise the buff id as text.
			if(DocmData.TryBuffInfoById(66, ref info))
			{
				m_ui_container["reinforce_speed_rate"]["item_lb"].text = info.name;
			}
			else
			{
				m_ui_container["reinforce_speed_rate"]["item_lb"].text = 66.ToString();
			}

			m_ui_container["reinforce_speed_rate"]["desc"].text = DocmData.GetEscLabel(2, hotel_brief.m_reinforce_speed_rate.ToString());
			m_ui_container["reinforce_speed_rate"]["text_box"]["icon"].icon = DataUtil.GetIconName(ICON_TYPE.BUFF_SMALL_ICON, 66);
			m_ui_container["reinforce_speed_rate"].active = true;
			m_ui_container["march_speed_rate"]["shadow_trans"].active = true;
		}
		
		// Refreshes the scroll view after the reinforce row may have been shown or hidden.
		m_camera_view.UpdateView(true);
		
		yield return false;
	}
	
	public override IEnumerator view_close(Hashtable map)
	{

		// Clicks are turned off under the window, but the collider this returns, when not null, is
		// switched back on.
		BoxCollider max_box_collider = UiUtil.SetClickable(this.transform, false);
		if(max_box_collider != null)
		{
			max_box_collider.enabled = true;
		}
		
		if(play_tween != null)
		{
			play_tween.Play(false);
		}
		else
		{
			m_ui_container[m_trans].active = false;
		}
		
		yield return false;
	}
}
