/*
 * Shows the rally slot unlock dialog. view_init prepares the page widget, points the tween at the
 * window's own object and registers the page with a TabGroup. view_open makes the window clickable
 * and visible, plays the tween and fills the page. The title is set, and for the private and
 * public items one of two tabs is shown. can_use_status shows the icon and owned count when the
 * item is owned, and buy_status shows the price otherwise. A repeating once-a-second check then
 * cancels itself once the page goes inactive. The view_*_btn handlers are empty.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RallyLockView : WindowBaseView
{
	/// <summary>
	/// Widget names given to Prepare so the page can be looked up by name below.
	/// </summary>
	private static string[] needAddWidgetObj = new string[] { "RallyLock_page" };
	private UIPlayTween m_play_tween;
	private TabGroup m_rallly_lock_tab_group = new TabGroup();

	public override void view_init(Hashtable hash_param)
	{
		base.view_init(hash_param);
		this.m_ui_container.Prepare(needAddWidgetObj);
		this.m_play_tween = base.m_trans.GetComponent<UIPlayTween>();
		// Aiming the tween at the root game object makes open and close animate the whole window.
		this.m_play_tween.tweenTarget = base.m_trans.gameObject;
		this.m_rallly_lock_tab_group.AddTab(this.m_ui_container["RallyLock_page"].transform);
	}

	public override IEnumerator view_open(Hashtable hash_param)
	{
		UiUtil.SetClickable(base.m_trans, true);
		this.m_ui_container[base.m_trans].active = true;
		this.m_play_tween.Play(true);
		this.SetRallyLockPage(hash_param);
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

	private void SetRallyLockPage(Hashtable hash_param)
	{
		// Cancelling first keeps a reopen from stacking a second repeating call on top of the one
		// still running.
		base.CancelInvoke("UpdateRallyLockPage");
		this.m_rallly_lock_tab_group.SetTab("RallyLock_page");
		this.m_ui_container["pop_window_frame"]["window_title_desc"].text = DocmData.GetLabel(0xa7fa);
		// Both items come from the controller's AddParam calls; the cast expects Item values under
		// these keys.
		Item item = (Item) hash_param["private_item"];
		Item item2 = (Item) hash_param["public_item"];
		// An owned count above zero shows the use tab; zero or a negative count shows the buy tab
		// with the price.
		if (item.m_own > 0)
		{
			this.m_ui_container["private_status_root"]["can_use_status"].SetTab();
			this.m_ui_container["private_status_root"]["can_use_status"]["item_icon"].icon = item.m_icon_name;
			this.m_ui_container["private_status_root"]["can_use_status"]["item_own_desc"].text = item.m_own.ToString();
			DataUtil.SetBtnInnerInfo(this.m_ui_container["private_status_root"]["can_use_status"]["own_root"].transform, null);
		}
		else
		{
			this.m_ui_container["private_status_root"]["buy_status"].SetTab();
			this.m_ui_container["private_status_root"]["buy_status"]["gem_num_desc"].text = Util.LongValueToCommaString(item.m_price);
			DataUtil.SetBtnInnerInfo(this.m_ui_container["private_status_root"]["buy_status"]["gem_root"].transform, null);
		}
		// The public item follows the same rule as the private item above, in its own status root.
		if (item2.m_own > 0)
		{
			this.m_ui_container["public_status_root"]["can_use_status"].SetTab();
			this.m_ui_container["public_status_root"]["can_use_status"]["item_icon"].icon = item2.m_icon_name;
			this.m_ui_container["public_status_root"]["can_use_status"]["item_own_desc"].text = item2.m_own.ToString();
			DataUtil.SetBtnInnerInfo(this.m_ui_container["public_status_root"]["can_use_status"]["own_root"].transform, null);
		}
		else
		{
			this.m_ui_container["public_status_root"]["buy_status"].SetTab();
			this.m_ui_container["public_status_root"]["buy_status"]["gem_num_desc"].text = Util.LongValueToCommaString(item2.m_price);
			DataUtil.SetBtnInnerInfo(this.m_ui_container["public_status_root"]["buy_status"]["gem_root"].transform, null);
		}
		// The first call comes after one second and then one every second; the string has to match
		// the method name below.
		base.InvokeRepeating("UpdateRallyLockPage", 1f, 1f);
	}

	private void UpdateRallyLockPage()
	{
		// While the page is active the method does nothing; it only stops the repeat once the page
		// is hidden.
		if (!this.m_ui_container["RallyLock_page"].active)
		{
			base.CancelInvoke("UpdateRallyLockPage");
		}
	}

	/// <summary>
	/// The button work for these handlers is done in RallyLockCtl; these view handlers have empty
	/// bodies.
	/// </summary>
	public void view_close_btn(Hashtable hash_param)
	{
	}

	public void view_private_btn(Hashtable hash_param)
	{
	}

	public void view_unlock_btn(Hashtable hash_param)
	{
	}

	public void view_public_btn(Hashtable hash_param)
	{
	}

	public void view_buy_btn(Hashtable hash_param)
	{
	}
}
