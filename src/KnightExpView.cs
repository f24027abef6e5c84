/*
 * Shows the knight experience window: the knight's level, an experience bar and a list of
 * experience items, each row showing either an owned count or a buy price. Each row's name is
 * prefixed with its item id, which the controller reads back to find the pressed item. While a use
 * request is waiting, every RestoreGrayColor in the window is greyed and the pressed button is
 * replaced by a loading object kept in m_load_list, and view_reset_btn undoes this. After
 * view_open, Update moves the bar from m_pre_total_exp toward the knight's m_total_exp, rolling
 * over levels and replaying an effect at each new level.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class KnightExpView : WindowBaseView {

	private static string[] needAddWidgetObj = {"pop_window_page", "exp_progress_bar",
												"hero_status_tab_group", "normal_tab_status", "out_tab_status", "positioned_tab_status",
												"own_item_tab_group", "owned_item_tab_status", "need_buy_tab_status"};

	private UIPlayTween m_play_tween;
	private TabGroup m_knight_exp_window_tab_group = new TabGroup();
	private TabGroup m_hero_status_tab_group = new TabGroup();
	private KnightDetail m_knight_detail;
	/// <summary>
	/// Experience total the bar currently shows; ProgressGrowUp raises it toward
	/// m_knight_detail.m_total_exp.
	/// </summary>
	private int m_pre_total_exp;
	private List<Item> m_knight_item_list;
	private BUTTON_TYPE m_cur_btn_type;
	/// <summary>
	/// Keeps one loading object per button type; CleanLoadAnim is called for the same type just
	/// before each Add.
	/// </summary>
	private Dictionary<BUTTON_TYPE, GameObject> m_load_list = new Dictionary<BUTTON_TYPE, GameObject>();
	/// <summary>
	/// Stops Update from animating until view_open has filled the page, and is cleared again on
	/// close.
	/// </summary>
	private bool m_open_finish;
	private InstantianObjList m_exp_item_list_panel_inst = new InstantianObjList();

	public override void view_init(Hashtable hash_param)
	{
		base.view_init(hash_param);
		m_ui_container.Prepare(needAddWidgetObj);

		m_play_tween = m_trans.GetComponent<UIPlayTween>();
		m_play_tween.tweenTarget = m_trans.gameObject;

		m_knight_exp_window_tab_group.AddTab(m_ui_container["pop_window_page"].transform);

		m_exp_item_list_panel_inst.Init( m_ui_container["exp_item_list_panel"].transform,
				m_ui_container["exp_item_list_root"].transform, null, 0, 0);
	}

	public override IEnumerator view_open(Hashtable hash_param)
	{
		UiUtil.SetClickable(m_trans);
		m_ui_container[m_trans].active = true;
		m_play_tween.Play(true);

		m_cur_btn_type = BUTTON_TYPE.KNIGHT_EXP;
		NetParamCtlModel.CleanLoadAnim(m_load_list, BUTTON_TYPE.NONE);

		// The controller adds re_pos on every open that renders, so the unboxing cast has a value.
		bool re_pos = (bool)hash_param["re_pos"];
		SetPopWindowPage(hash_param, false, re_pos);
		m_open_finish = true;
		yield break;
	}

	public override IEnumerator view_close(Hashtable hash_param)
	{
		BoxCollider window_collider = UiUtil.SetClickable(transform, false);
		if (window_collider != null)
			window_collider.enabled = true;

		if (m_play_tween != null) {
			m_play_tween.Play(false);
		}
		else {
			m_ui_container[m_trans].active = false;
		}
		m_open_finish = false;
		CancelInvoke();
		yield break;
	}

	/// <summary>
	/// Switches the sort button sprite and rebuilds the rows from the reordered list.
	/// </summary>
	private void view_reverse_order_btn(Hashtable hash_param)
	{
		bool is_desc_order = (bool)hash_param["is_desc_order"];
		m_ui_container["reverse_order_btn"].sprite = is_desc_order ? "light_descend_btn" : "light_ascend_btn";
		m_knight_item_list = (List<Item>)hash_param["knight_item_list"];
		List<Transform> instance_list = new List<Transform>();
		m_exp_item_list_panel_inst.GopInstantiate(m_knight_item_list.Count, ref instance_list, true, false);
		for (int i = 0; i < instance_list.Count; i++)
		{
			SetExpItem(instance_list[i], i);
		}
	}

	private void SetPopWindowPage(Hashtable hash_param, bool grow_up = false, bool re_pos = true)
	{
		CancelInvoke("UpdatePopWindowPage");
		m_knight_exp_window_tab_group.SetTab("pop_window_page");
		bool is_desc_order = (bool)hash_param["is_desc_order"];
		m_ui_container["reverse_order_btn"].sprite = is_desc_order ? "light_descend_btn" : "light_ascend_btn";
		m_knight_detail = (KnightDetail)hash_param["knight_detail"];
		SetHeroItem(hash_param, grow_up);
		m_knight_item_list = (List<Item>)hash_param["knight_item_list"];
		List<Transform> instance_list = new List<Transform>();
		// re_pos from the open parameters is passed on here, and the refresh path gives false.
		m_exp_item_list_panel_inst.GopInstantiate(m_knight_item_list.Count, ref instance_list, re_pos, false);
		for (int i = 0; i < instance_list.Count; i++)
		{
			SetExpItem(instance_list[i], i);
		}
		// The level-up effect stays hidden until PlayExpEffect turns it on.
		m_ui_container["effect_root"].active = false;
		InvokeRepeating("UpdatePopWindowPage", 1f, 1f);
	}

	private void UpdatePopWindowPage()
	{
		if (!m_ui_container["pop_window_page"].active)
		{
			CancelInvoke("UpdatePopWindowPage");
			return;
		}
	}

	private void Update()
	{
		if (!m_open_finish)
		{
			return;
		}
		ProgressGrowUp();
	}

	private void ProgressGrowUp()
	{
		int total_exp = m_knight_detail.m_total_exp;
		if (total_exp > m_pre_total_exp)
		{
			int level = KnightModel.KnightExpToLevel(m_pre_total_exp);
			int next_level_exp = KnightModel.GetKnightNextLevelExp(level);
			// Speed is one level's worth per 0.3 seconds: with next_level_exp 600 it is 2000 per
			// second, so about 33 per frame at 60 fps.
			float speed = next_level_exp / 0.3f;
			int temp_exp = (int)(speed * Time.deltaTime);
			// At least 1 is added each frame so a small step still moves the bar toward the
			// target.
			if (temp_exp <= 0)
			{
				temp_exp = 1;
			}
			m_pre_total_exp += temp_exp;
			if (m_pre_total_exp > total_exp)
			{
				// Clamped so the shown total never goes past the knight's real total.
				m_pre_total_exp = total_exp;
			}

			int cur_level_exp = KnightModel.GetCurLevelExp(m_pre_total_exp, level);
			float cur_value = (float)(cur_level_exp * 1.0 / next_level_exp);
			// Reaching a full bar means a level was crossed: the fraction is reduced by one, the
			// level is found again from the new total, and the effect plays.
			if (cur_value >= 1)
			{
				cur_value--;
				level = KnightModel.KnightExpToLevel(m_pre_total_exp);
				next_level_exp = KnightModel.GetKnightNextLevelExp(level);
				cur_level_exp = KnightModel.GetCurLevelExp(m_pre_total_exp, level);
				PlayExpEffect();
			}

			m_ui_container["basic_info_root"]["knight_name_level_desc"].text = DocmData.GetEscLabel(14, level.ToString());
			// At the maximum level the bar is full and the window is asked to close.
			if (level < KnightModel.GetKnightMaxLevel())
			{
				m_ui_container["basic_info_root"]["exp_progress_bar"].sliderValue = cur_value;
				m_ui_container["exp_progress_bar"]["desc"].text =
						DocmData.GetEscLabel(8, Util.LongValueToCommaString(cur_level_exp) + "&" + Util.LongValueToCommaString(next_level_exp));
			}
			else
			{
				m_ui_container["basic_info_root"]["exp_progress_bar"].sliderValue = 1;
				m_ui_container["exp_progress_bar"]["desc"].text = DocmData.GetLabel(20032);
				MsgManager.Broadcast(MsgHelper.Action("KnightExp", "action_close"), null);
			}
		}
	}

	private void PlayExpEffect()
	{
		m_ui_container["effect_root"].active = false;
		// Turning the effect off and then on makes it play again.
		m_ui_container["effect_root"].active = true;
	}

	private void SetHeroItem(Hashtable hash_param, bool grow_up)
	{
		SetBasicInfoRoot(hash_param, grow_up);
	}

	private void SetBasicInfoRoot(Hashtable hash_param, bool grow_up)
	{
		// Only a non-animated fill sets the label and bar, and it sets m_pre_total_exp to the real
		// total so Update has no gap to animate.
		if (!grow_up)
		{
			m_ui_container["basic_info_root"]["knight_name_level_desc"].text = DocmData.GetEscLabel(14, m_knight_detail.m_level.ToString());
			if (m_knight_detail.m_can_level_up)
			{
				m_ui_container["basic_info_root"]["exp_progress_bar"].sliderValue = (float)((double)m_knight_detail.m_cur_exp / m_knight_detail.m_level_up_exp);
				m_ui_container["exp_progress_bar"]["desc"].text =
						DocmData.GetEscLabel(8, Util.LongValueToCommaString(m_knight_detail.m_cur_exp) + "&" + Util.LongValueToCommaString(m_knight_detail.m_level_up_exp));
			}
			else
			{
				m_ui_container["basic_info_root"]["exp_progress_bar"].sliderValue = 1;
				m_ui_container["exp_progress_bar"]["desc"].text = DocmData.GetLabel(20032);
			}
			m_pre_total_exp = m_knight_detail.m_total_exp;
		}
	}

	private void SetExpItem(Transform trans, int index)
	{
		Item info = m_knight_item_list[index];
		// The item id goes in front of the row name so action_use_btn and action_buy_use_btn can
		// parse it.
		trans.name = Util.AddParam(info.m_id) + trans.name;
		m_ui_container[trans]["exp_item_icon"].icon = info.m_icon_name;
		m_ui_container[trans]["exp_item_name_desc"].text = info.m_name;
		m_ui_container[trans]["exp_item_info_desc"].text = info.m_desc;
		m_ui_container[trans]["own_num_desc"].text = DocmData.GetEscLabel(38, info.m_own.ToString());
		m_ui_container[trans]["need_buy_tab_status"]["price_desc"].text = Util.LongValueToCommaString(info.m_sale_price);
		// New rows match the waiting state, greyed if a request of the current button type is
		// still pending.
		RestoreGrayColor[] grays = trans.GetComponentsInChildren<RestoreGrayColor>();
		SetGrayBtn(grays);
		// Owning at least one item shows the owned tab, and zero shows the buy tab.
		if (info.m_own > 0)
		{
			SetOwnedItemTabStatus(trans, index);
		}
		else
		{
			SetNeedBuyTabStatus(trans, index);
		}
	}

	private void SetOwnedItemTabStatus(Transform trans, int index)
	{
		m_ui_container[trans]["owned_item_tab_status"].active = true;
		m_ui_container[trans]["need_buy_tab_status"].active = false;
	}

	public void view_use_btn(Hashtable map)
	{
		SetBtnGrayRequest(map);
	}

	private void SetNeedBuyTabStatus(Transform trans, int index)
	{
		m_ui_container[trans]["owned_item_tab_status"].active = false;
		m_ui_container[trans]["need_buy_tab_status"].active = true;
	}

	public void view_buy_use_btn_callback(Hashtable map)
	{
		SetBtnGrayRequest(map);
	}

	private void SetGrayBtn(RestoreGrayColor[] grays)
	{
		if (NetParamCtlModel.IsWaitingForReq(m_cur_btn_type))
		{
			foreach (RestoreGrayColor gray in grays)
			{
				gray.SetGray();
			}
		}
		else
		{
			foreach (RestoreGrayColor gray in grays)
			{
				gray.Reset();
			}
		}
	}

	private IEnumerator view_reset_btn(Hashtable map)
	{
		SeqType act = (SeqType)map["type"];
		// Only a reset for this window's button type restores the greys and shows the pressed
		// button again, but the loading object is cleaned for that type either way.
		if (m_cur_btn_type == act.m_type)
		{
			// Passing true also finds greys on inactive children.
			RestoreGrayColor[] grays = m_trans.GetComponentsInChildren<RestoreGrayColor>(true);
			foreach (RestoreGrayColor gray in grays)
			{
				gray.Reset();
			}
			if (act.m_btn != null)
			{
				m_ui_container[act.m_btn].active = true;
			}
		}
		NetParamCtlModel.CleanLoadAnim(m_load_list, act.m_type);
		yield break;
	}

	private void SetBtnGrayRequest(Hashtable map)
	{
		Transform btn = (Transform)map["button"];
		RestoreGrayColor[] grays = m_trans.GetComponentsInChildren<RestoreGrayColor>(true);
		foreach (RestoreGrayColor gray in grays)
		{
			gray.SetGray();
		}
		// Bounds are measured before the button is hidden, so the loading object can be placed at
		// the button's position with the same size.
		Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(btn);
		m_ui_container[btn].active = false;
		GameObject load = UiUtil.LoadWeadLoad(m_ui_container[btn].parent, btn.localPosition, bounds);
		NetParamCtlModel.CleanLoadAnim(m_load_list, m_cur_btn_type);
		m_load_list.Add(m_cur_btn_type, load);
	}
}
