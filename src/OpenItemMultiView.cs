/*
 * Runs a window with a single-use and a multiple-use button, showing a use limit and an owned
 * count passed in by the caller. view_init prepares select_oneitem_page as the only tab. view_open
 * plays the show tween, fills that page and sets the buttons' gray state from any pending
 * SHOP_CHEST_USE request. A button press grays every button and swaps the pressed one for a
 * loading animation, which view_reset_btn undoes when the request finishes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OpenItemMultiView : WindowBaseView
{
	private UIPlayTween m_play_tween;

	private const BUTTON_TYPE m_cur_btn_type = BUTTON_TYPE.SHOP_CHEST_USE;

	/// <summary>
	/// Loading animation over the last pressed button. CleanLoadAnim destroys it when the window
	/// opens, before a new one is stored, and on every reset.
	/// </summary>
	private GameObject m_load_anim;

	private static string[] needAddWidgetObj = new string[] { "select_oneitem_page" };

	private TabGroup m_open_item_multi_window_tab_group = new TabGroup();

	public override void view_init(Hashtable hash_param)
	{
		base.view_init(hash_param);
		m_ui_container.Prepare(needAddWidgetObj);
		m_play_tween = m_trans.GetComponent<UIPlayTween>();
		m_play_tween.tweenTarget = m_trans.gameObject;
		m_open_item_multi_window_tab_group.AddTab(m_ui_container["select_oneitem_page"].transform);
	}

	public override IEnumerator view_open(Hashtable hash_param)
	{
		UiUtil.SetClickable(m_trans, is_clickable: true);
		m_ui_container[m_trans].active = true;
		m_play_tween.Play(is_forward: true);
		bool flag = true;
		if (flag)
		{
			SetSelectOneitemPage(hash_param);
		}
		CleanLoadAnim();
		RestoreGrayColor[] grays = m_trans.GetComponentsInChildren<RestoreGrayColor>();
		SetGrayBtn(grays);
		yield break;
	}

	private void SetGrayBtn(RestoreGrayColor[] grays)
	{
		// While a SHOP_CHEST_USE request is still pending, reopening the window keeps every button
		// gray; otherwise the colors are restored.
		if (NetParamCtlModel.IsWaitingForReq(BUTTON_TYPE.SHOP_CHEST_USE))
		{
			RestoreGrayColor[] array = grays;
			foreach (RestoreGrayColor restoreGrayColor in array)
			{
				restoreGrayColor.SetGray();
			}
		}
		else
		{
			RestoreGrayColor[] array2 = grays;
			foreach (RestoreGrayColor restoreGrayColor2 in array2)
			{
				restoreGrayColor2.Reset();
			}
		}
	}

	public override IEnumerator view_close(Hashtable hash_param)
	{
		BoxCollider boxCollider = UiUtil.SetClickable(base.transform, is_clickable: false);
		if (boxCollider != null)
		{
			boxCollider.enabled = true;
		}
		// Without a tween the window is hidden at once instead of being animated out.
		if (m_play_tween != null)
		{
			m_play_tween.Play(is_forward: false);
		}
		else
		{
			m_ui_container[m_trans].active = false;
		}
		CancelInvoke();
		yield break;
	}

	private void SetSelectOneitemPage(Hashtable hash_param)
	{
		m_open_item_multi_window_tab_group.SetTab("select_oneitem_page");
		// Both values are unboxed directly, so the caller must pass ints under use_limit and
		// own_item_count, or the cast throws.
		int num = (int)hash_param["use_limit"];
		int num2 = (int)hash_param["own_item_count"];
		m_ui_container["open_muti_btn"]["desc"].text = DocmData.GetEscLabel(12028, num.ToString());
		m_ui_container["own_item_count_lb"].active = true;
		m_ui_container["own_item_count_lb"].text = DocmData.GetEscLabel(12049, num2.ToString());
	}

	public void view_close_btn(Hashtable hash_param)
	{
	}

	public void view_open_single_btn(Hashtable hash_param)
	{
		SetBtnGrayRequest(hash_param);
	}

	public void view_open_muti_btn(Hashtable hash_param)
	{
		// Only the multiple button hides the owned-count label; the single button leaves it
		// visible.
		m_ui_container["own_item_count_lb"].active = false;
		SetBtnGrayRequest(hash_param);
	}

	private void SetBtnGrayRequest(Hashtable map)
	{
		Transform trans = (Transform)map["button"];
		RestoreGrayColor[] componentsInChildren = m_trans.GetComponentsInChildren<RestoreGrayColor>();
		RestoreGrayColor[] array = componentsInChildren;
		foreach (RestoreGrayColor restoreGrayColor in array)
		{
			restoreGrayColor.SetGray();
		}
		// The bounds are measured before the button is deactivated, and the loading animation is
		// created under the button's parent with those bounds. The old animation is destroyed only
		// after the new one exists.
		Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(trans);
		m_ui_container[trans].active = false;
		GameObject load_anim = UiUtil.LoadWeadLoad(m_ui_container[trans].parent, trans.localPosition, bounds);
		CleanLoadAnim();
		m_load_anim = load_anim;
	}

	private IEnumerator view_reset_btn(Hashtable map)
	{
		SeqType seq_type = (SeqType)map["type"];
		// Only a SHOP_CHEST_USE reset restores the colors and shows the button again, but the
		// loading animation is cleared for any type.
		if (seq_type.m_type == BUTTON_TYPE.SHOP_CHEST_USE)
		{
			RestoreGrayColor[] componentsInChildren = m_trans.GetComponentsInChildren<RestoreGrayColor>();
			RestoreGrayColor[] array = componentsInChildren;
			foreach (RestoreGrayColor restoreGrayColor in array)
			{
				restoreGrayColor.Reset();
			}
			if (seq_type.m_btn != null)
			{
				m_ui_container[seq_type.m_btn].active = true;
			}
		}
		CleanLoadAnim();
		yield break;
	}

	private void CleanLoadAnim()
	{
		if (m_load_anim != null)
		{
			UnityEngine.Object.DestroyImmediate(m_load_anim);
		}
	}
}
