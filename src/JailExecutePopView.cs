/*
 * Displays the execute popup as two tabbed pages, "execute_page" and "other_page", switched by the
 * "page_state" value passed in on open. Opening plays the show tween and fills the chosen page
 * from the parameter table. Closing plays the tween backward, or hides the root directly when
 * there is no tween. Each page starts a once-per-second repeating invoke that only cancels itself
 * after its page becomes inactive.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class JailExecutePopView : WindowBaseView 
{
	/// <summary>
	/// Names passed to m_ui_container.Prepare during init.
	/// </summary>
	static string[] needAddWidgetObj =
	{
		"execute_page",
	};
	
	private UIPlayTween              m_play_tween;
	
	/// <summary>
	/// SetTab with a page name shows that page among the two added in view_init.
	/// </summary>
	private TabGroup m_jail_execute_pop_tab_group = new TabGroup();
	
	public override void view_init(Hashtable hash_param)
	{
		base.view_init(hash_param);
		m_ui_container.Prepare(needAddWidgetObj);
		m_play_tween = m_trans.GetComponent<UIPlayTween>();
		m_play_tween.tweenTarget = m_trans.gameObject;
		
		m_jail_execute_pop_tab_group.AddTab(m_ui_container["execute_page"].transform);
		m_jail_execute_pop_tab_group.AddTab(m_ui_container["other_page"].transform);
	}	
	
	public override IEnumerator view_open(Hashtable hash_param)
	{
		UiUtil.SetClickable(m_trans, true);
		m_ui_container[m_trans].active = true;
		m_play_tween.Play(true);
		
		// The key must hold a boxed int; any value other than the two pages leaves the current tab
		// as it was.
		int page_state = (int)hash_param["page_state"];
		switch (page_state) {
		case (int)JAIL_EXECUTE_PAGE_STATE.JAIL_EXECUTE_PAGE:
			SetExecutePage(hash_param);
			break;
		case (int)JAIL_EXECUTE_PAGE_STATE.JAIL_OTHER_PAGE:
			SetOtherPage(hash_param);
			break;
		}
		yield break;
	}
	
	public override IEnumerator view_close(Hashtable hash_param)
	{
		BoxCollider collider = UiUtil.SetClickable(transform, false);
		if (collider != null)
		{
			collider.enabled = true;
		}
		// With no tween to play backward, the root is hidden directly.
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

	private void SetExecutePage(Hashtable hash_param)
	{
		// Cancelling before InvokeRepeating keeps a reopen from stacking a second timer.
		CancelInvoke("UpdateExecutePage");
		m_jail_execute_pop_tab_group.SetTab("execute_page");

		SetExecuteInfoRoot(hash_param);
		
		// First tick after one second, then every second.
		InvokeRepeating("UpdateExecutePage", 1f, 1f);
	}

	private void UpdateExecutePage()
    {
        // The tick does no work besides stopping itself once the page is hidden.
        if (!m_ui_container["execute_page"].active)
        {
            CancelInvoke("UpdateExecutePage");
            return;
        }
    }

	public void view_close_btn(Hashtable hash_param)
	{

	}
	
	private void SetExecuteInfoRoot(Hashtable hash_param)
	{
		// The controller adds "item" before rendering this page.
		Item item = (Item)hash_param["item"];
		m_ui_container["item_info_root"]["icon"].icon = item.m_icon_name;
		m_ui_container["item_info_root"]["name_desc"].text = item.m_name;
		m_ui_container["item_info_root"]["desc"].text = item.m_desc;
		m_ui_container["item_info_root"]["own_desc"].text = DocmData.GetEscLabel(48005, item.m_own.ToString());

        // A positive own count shows the "have" status tab; zero shows the "not have" tab.
        if (item.m_own > 0)
        {
            m_ui_container["item_have_status"].SetTab();
        }
        else
        {
            m_ui_container["item_not_have_status"].SetTab();
        }
	}

	private void SetOtherPage(Hashtable hash_param)
	{
		// Same cancel-then-reschedule order as the execute page.
		CancelInvoke("UpdateOtherPage");
		m_jail_execute_pop_tab_group.SetTab("other_page");

		SetOtherInfoRoot(hash_param);

		InvokeRepeating("UpdateOtherPage", 1f, 1f);
	}

	private void UpdateOtherPage()
	{
		if (!m_ui_container["other_page"].active)
		{
			CancelInvoke("UpdateOtherPage");
			return;
		}
	}

	public void view_other_close_btn(Hashtable hash_param)
	{

	}

	private void SetOtherInfoRoot(Hashtable hash_param)
	{
		// These keys were copied by the controller only when all of them were present.
		m_ui_container["other_info_root"]["other_desc"].text = (string)hash_param["center_desc"];
		m_ui_container["left_btn"]["desc"].text = (string)hash_param["left_btn_desc"];
		m_ui_container["right_btn"]["desc"].text = (string)hash_param["right_btn_desc"];
	}

	public void view_left_btn(Hashtable hash_param)
	{
	}
	
	public void view_right_btn(Hashtable hash_param)
	{

	}
}
