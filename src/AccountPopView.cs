/*
 * Shows one of three account dialog pages inside a tweened window. view_init registers the widget
 * names with m_ui_container, adds the three pages to a TabGroup and sets up the device list once.
 * view_open reads page_state from the parameters and hands the same Hashtable to one Set...Page
 * method, which switches the tab and fills that page's labels. view_close plays the tween
 * backwards, or hides the window at once when it has no tween.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// View for the account dialogs: the tips page (a text and one button, enter_btn), the chose page
/// (a text and left_btn/right_btn) and the multi-device page (the numbered device list), picked by
/// page_state (ACCOUNT_POP_TYPE; page 3 is a chose page whose texts the prefab carries).
/// </summary>
public class AccountPopView : WindowBaseView
{
	/// <summary>
	/// Widget names handed to m_ui_container.Prepare in view_init; the pages and list parts are
	/// then looked up by these same strings.
	/// </summary>
	private static string[] needAddWidgetObj = { "tips_page", "chose_page", "multidevice_page", "multidevice_list_panel", "multidevice_list_root" };

	private UIPlayTween m_play_tween;
	/// <summary>
	/// Holds the three pages in the order view_init adds them; each Set...Page method picks its
	/// page by calling SetTab with the page's name.
	/// </summary>
	private TabGroup m_page_tab_group = new TabGroup();
	private InstantianObjList m_device_list = new InstantianObjList();
	/// <summary>
	/// Filled by GopInstantiate in SetMultiDevicePage and passed back by ref on every open of the
	/// device page.
	/// </summary>
	private List<Transform> m_device_trans_list = new List<Transform>();

	public override void view_init(Hashtable hash_param)
	{
		base.view_init(hash_param);
		// Must run before the lookups below, which use the names registered here.
		m_ui_container.Prepare(needAddWidgetObj);
		m_play_tween = m_trans.GetComponent<UIPlayTween>();
		m_play_tween.tweenTarget = m_trans.gameObject;

		m_page_tab_group.AddTab(m_ui_container["tips_page"].transform);
		m_page_tab_group.AddTab(m_ui_container["chose_page"].transform);
		m_page_tab_group.AddTab(m_ui_container["multidevice_page"].transform);

		// Set up once here; SetMultiDevicePage only asks it for items.
		m_device_list.Init(m_ui_container["multidevice_list_panel"].transform, m_ui_container["multidevice_list_root"].transform, null, 80f, 0f, 1, InstantianObjList.ScrollDirection.Vertical, true);
	}

	public override IEnumerator view_open(Hashtable hash_param)
	{
		UiUtil.SetClickable(m_trans, true);
		m_ui_container[m_trans].active = true;
		m_play_tween.Play(true);

		// Both window_depth and page_state are unboxed with casts, so the caller must put int
		// values under these keys; a missing key or another type throws.
		window_depth = (int)hash_param["window_depth"];

		// A page_state that matches no case sets no page.
		switch ((int)hash_param["page_state"])
		{
			case (int)ACCOUNT_POP_TYPE.TIPS_PAGE_TYPE:
				SetTipsPage(hash_param);
				break;
			case (int)ACCOUNT_POP_TYPE.CHOSE_PAGE_TYPE:
			case 3:
				SetChosePage(hash_param);
				break;
			case (int)ACCOUNT_POP_TYPE.MULTIDEVUCE_PAGE_TYPE:
				SetMultiDevicePage(hash_param);
				break;
		}
		yield break;
	}

	public override IEnumerator view_close(Hashtable hash_param)
	{
		UnityEngine.BoxCollider collider = UiUtil.SetClickable(this.transform, false);
		if (collider != null)
			collider.enabled = true;
		// With a tween the window closes by playing it in reverse; without one it is hidden at
		// once.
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

	void SetTitle(Transform page, Hashtable hash_param)
	{
		// The title is optional; without title_desc the frame keeps its current text, which may be
		// left over from an earlier open.
		if (hash_param.ContainsKey("title_desc"))
		{
			m_ui_container[page]["pop_window_frame"]["window_title_desc"].text = (string)hash_param["title_desc"];
		}
	}

	void SetTipsPage(Hashtable hash_param)
	{
		m_page_tab_group.SetTab("tips_page");
		// Labels are looked up under this page's transform, so the same names (center_desc, lb)
		// resolve separately for each page.
		Transform page = m_ui_container["tips_page"].transform;
		SetTitle(page, hash_param);
		m_ui_container[page]["center_desc"].text = (string)hash_param["center_desc"];
		m_ui_container[page]["enter_btn"]["lb"].text = (string)hash_param["center_btn_desc"];
	}

	void SetChosePage(Hashtable hash_param)
	{
		m_page_tab_group.SetTab("chose_page");
		Transform page = m_ui_container["chose_page"].transform;
		// Page 3 brings only the callbacks; its texts stay the prefab's.
		if (!hash_param.ContainsKey("center_desc"))
		{
			return;
		}
		SetTitle(page, hash_param);
		m_ui_container[page]["center_desc"].text = (string)hash_param["center_desc"];
		m_ui_container[page]["left_btn"]["lb"].text = (string)hash_param["left_btn_desc"];
		m_ui_container[page]["right_btn"]["lb"].text = (string)hash_param["right_btn_desc"];
	}

	void SetMultiDevicePage(Hashtable hash_param)
	{
		m_page_tab_group.SetTab("multidevice_page");
		List<MultiDeviceBrief> brief_list = (List<MultiDeviceBrief>)hash_param["multi_device_brief_list"];
		// Asks the list for brief_list.Count entries in m_device_trans_list; the loop then uses
		// the same count, so each brief fills the row at its own index.
		m_device_list.GopInstantiate(brief_list.Count, ref m_device_trans_list);
		for (int i = 0; i < brief_list.Count; i++)
		{
			m_ui_container[m_device_trans_list[i]]["num_lb"].text = brief_list[i].m_num.ToString();
			m_ui_container[m_device_trans_list[i]]["desc"].text = brief_list[i].desc;
		}
	}
}
