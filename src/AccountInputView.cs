/*
 * Drives one account popup that switches among five pages (registration, forgotten password,
 * login, change login and binding), showing one page at a time through a tab group. view_open
 * reads page_state and routes to a Set*Page method. That method records the page in
 * m_cur_page_trans, clears its inputs, sets its submit button to the disabled tab and starts a
 * once-a-second poll that cancels itself when the page hides. Input callbacks wired in view_init
 * reread the current page's labels into the shared m_mail_input fields and switch that page's
 * button tab. Touching a field calls Util.ChangeWindowPos with 200, and the submit and background
 * handlers call it with 0.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AccountInputView : WindowBaseView
{
	/// <summary>
	/// Tween taken from this window's root in view_init. view_open plays it forward and view_close
	/// plays it backward; when it is absent, view_close hides the window directly.
	/// </summary>
	UIPlayTween	m_play_tween;

	/// <summary>
	/// Widget names handed to m_ui_container.Prepare in view_init before any lookup by name.
	/// </summary>
	private static string[] needAddWidgetObj = new string[]
	{
		"regist_page",
		"forget_page",
		"login_page",
		"change_page",

		"create_btn_tab_group",
		"forget_enter_tab_group",
		"login_tab_group",

		"mail_input",
		"password_input",
		"password_enter_input",
		"month_input",
		"day_input",

		"can_not_create_tab_status",
		"can_create_tab_status",
		"can_enter_tab_status",
		"can_not_enter_tab_status",
		"can_login_tab_status",
		"can_not_login_tab_status",

		"change_login_tab_group",
		"can_change_tab_status",
		"can_not_change_tab_status",

	};

	/// <summary>
	/// Last text read from the current page's mail, password and confirmation labels. Each page's
	/// change handler overwrites them, and SetAccountInputPage and view_forget_btn reset them to
	/// empty.
	/// </summary>
	private string m_mail_input = null;
	private string m_password_input = null;
	private string m_password_enter_input = null;
	/// <summary>
	/// Root of the page now shown. Every input handler looks its fields up under this transform, so
	/// each Set*Page assigns it before clearing and focusing that page's inputs.
	/// </summary>
	private Transform m_cur_page_trans = null;

	/// <summary>
	/// Holds the five page roots added in view_init, and SetTab with a page name shows one of them.
	/// Each of the other groups pairs an enabled and a disabled button state for one page.
	/// </summary>
	private TabGroup m_account_input_tab_group = new TabGroup();
	private TabGroup m_create_btn_tab_group = new TabGroup();
	private TabGroup m_forget_enter_tab_group = new TabGroup();
	private TabGroup m_login_tab_group = new TabGroup();
	private TabGroup m_change_login_tab_group = new TabGroup();
	private TabGroup m_binding_tab_group = new TabGroup();

	public AccountInputView()
	{
	}
		
	/// <summary>
	/// Prepares the widget cache, binds the tween to this window, fills the tab groups and wires
	/// every input. One handler serves a page's mail and password fields alike, because each
	/// handler rereads all fields of the current page rather than only the one that fired.
	/// </summary>
	public override void view_init(Hashtable hash_param)
    {
        base.view_init(hash_param);
		m_ui_container.Prepare(needAddWidgetObj);

		m_play_tween = m_trans.GetComponent<UIPlayTween>();
		m_play_tween.tweenTarget = m_trans.gameObject;

		m_account_input_tab_group.AddTab(m_ui_container["regist_page" ].transform);
		m_account_input_tab_group.AddTab(m_ui_container["forget_page"].transform);
		m_account_input_tab_group.AddTab(m_ui_container["login_page" ].transform);
		m_account_input_tab_group.AddTab(m_ui_container["change_page"].transform);
		m_account_input_tab_group.AddTab(m_ui_container["binding_page"].transform);

		m_create_btn_tab_group.AddTab(m_ui_container["create_btn_tab_group"]["can_not_create_tab_status"].transform);
		m_create_btn_tab_group.AddTab(m_ui_container["create_btn_tab_group"]["can_create_tab_status"].transform);

		m_forget_enter_tab_group.AddTab(m_ui_container["forget_enter_tab_group"]["can_enter_tab_status"]    .transform);
		m_forget_enter_tab_group.AddTab(m_ui_container["forget_enter_tab_group"]["can_not_enter_tab_status"].transform);

		m_login_tab_group.AddTab(m_ui_container["login_tab_group"]["can_login_tab_status"]    .transform);
		m_login_tab_group.AddTab(m_ui_container["login_tab_group"]["can_not_login_tab_status"].transform);

		m_change_login_tab_group.AddTab(m_ui_container["change_login_tab_group"]["can_change_tab_status"]    .transform);
		m_change_login_tab_group.AddTab(m_ui_container["change_login_tab_group"]["can_not_change_tab_status"].transform);

		m_binding_tab_group.AddTab(m_ui_container["binding_tab_group"]["can_binding_tab_status"]    .transform);
		m_binding_tab_group.AddTab(m_ui_container["binding_tab_group"]["can_not_binding_tab_status"].transform);

		// Initial depth only; SetAccountInputPage replaces it on every open.
		window_depth = Const.LAYER_BASIC + 93;

		m_ui_container["binding_mail_input_root"]    ["mail_input"    ].inputCallBack = this.BindingPageInputCallBack;
		m_ui_container["binding_mail_input_root"]    ["mail_input"    ].inputChange   = this.BindingPageInputChange;
		m_ui_container["binding_mail_input_root"]    ["mail_input"    ].touchCallBack = this.BindingPageTouchCallBack;
		m_ui_container["binding_password_input_root"]["password_input"].inputCallBack = this.BindingPageInputCallBack;
		m_ui_container["binding_password_input_root"]["password_input"].inputChange   = this.BindingPageInputChange;
		m_ui_container["binding_password_input_root"]["password_input"].touchCallBack = this.BindingPasswordTouchCallBack;

		m_ui_container["change_mail_input_root"]    ["mail_input"    ].inputCallBack = this.ChangePageInputCallBack;
		m_ui_container["change_mail_input_root"]    ["mail_input"    ].inputChange   = this.ChangePageInputChange;
		m_ui_container["change_mail_input_root"]    ["mail_input"    ].touchCallBack = this.ChangePageTouchCallBack;
		m_ui_container["change_password_input_root"]["password_input"].inputCallBack = this.ChangePageInputCallBack;
		m_ui_container["change_password_input_root"]["password_input"].inputChange   = this.ChangePageInputChange;
		m_ui_container["change_password_input_root"]["password_input"].touchCallBack = this.ChangePasswordTouchCallBack;

		m_ui_container["login_mail_input_root"]    ["mail_input"    ].inputCallBack = this.LoginPageInputCallBack;
		m_ui_container["login_mail_input_root"]    ["mail_input"    ].inputChange   = this.LoginPageInputChange;
		m_ui_container["login_mail_input_root"]    ["mail_input"    ].touchCallBack = this.LoginPageTouchCallBack;
		m_ui_container["login_password_input_root"]["password_input"].inputCallBack = this.LoginPageInputCallBack;
		m_ui_container["login_password_input_root"]["password_input"].inputChange   = this.LoginPageInputChange;
		m_ui_container["login_password_input_root"]["password_input"].touchCallBack = this.LoginPasswordTouchCallBack;

		// The forgot-password page has a single mail field, and it reacts only to its submit
		// callback, not to each change.
		m_ui_container["forget_mail_input_root"]   ["mail_input"    ].inputCallBack = this.ForgetPageInputCallBack;

		m_ui_container["regist_mail_input_root"]    ["mail_input"    ].inputCallBack = this.RegistPageInputCallBack;
		m_ui_container["regist_mail_input_root"]    ["mail_input"    ].inputChange   = this.RegistPageInputChange;
		m_ui_container["regist_mail_input_root"]    ["mail_input"    ].touchCallBack = this.RegistPageTouchCallBack;
		m_ui_container["regist_password_input_root"]["password_input"].inputCallBack = this.RegistPageInputCallBack;
		m_ui_container["regist_password_input_root"]["password_input"].inputChange   = this.RegistPageInputChange;
		m_ui_container["regist_password_input_root"]["password_input"].touchCallBack = this.RegistPasswordTouchCallBack;
		m_ui_container["password_enter_input_root"] ["password_enter_input"].inputCallBack = this.RegistPageInputCallBack;
		m_ui_container["password_enter_input_root"] ["password_enter_input"].inputChange   = this.RegistPageInputChange;
		m_ui_container["password_enter_input_root"] ["password_enter_input"].touchCallBack = this.RegistEnterPasswordTouchCallBack;

		// Both submit and each change go through BirthdayInputCallBack, so month and day are
		// clamped while the user types.
		m_ui_container["month_input"].inputCallBack = this.BirthdayInputCallBack;
		m_ui_container["month_input"].inputChange   = this.BirthdayInputCallBack;
		m_ui_container["day_input"  ].inputCallBack = this.BirthdayInputCallBack;
		m_ui_container["day_input"  ].inputChange   = this.BirthdayInputCallBack;

		// Selecting a birthday field wipes its value, placeholder and label, so the user starts
		// from a blank field rather than editing the clamped number.
		EventDelegate.Set(m_ui_container["month_input"].input.onSelect, new EventDelegate.Callback(() => { m_ui_container["month_input"].input.value = string.Empty; m_ui_container["month_input"].input.defaultText = string.Empty; m_ui_container["month_input"].input.label.text = string.Empty; }));
		EventDelegate.Set(m_ui_container["day_input"  ].input.onSelect, new EventDelegate.Callback(() => { m_ui_container["day_input"  ].input.value = string.Empty; m_ui_container["day_input"  ].input.defaultText = string.Empty; m_ui_container["day_input"  ].input.label.text = string.Empty; }));

		return;
    }
		
	/// <summary>
	/// Makes the window clickable and visible, starts the opening tween, then builds the requested
	/// page; it completes in a single step.
	/// </summary>
	public override IEnumerator view_open(Hashtable hash_param)
	{
		UiUtil.SetClickable(m_trans, true);

		m_ui_container[m_trans].active = true;
		m_play_tween.Play(true);

		SetAccountInputPage(hash_param);

		yield break;
	}

	/// <summary>
	/// hash_param must hold page_state as a boxed int, or the cast throws. Values 0 to 4 pick
	/// registration, forgot password, login, change and binding. Any other value keeps the previous
	/// page and only resets the cached strings and the depth.
	/// </summary>
	void SetAccountInputPage(Hashtable hash_param)
	{
		m_mail_input = string.Empty;
		m_password_input = string.Empty;
		m_password_enter_input = string.Empty;

		int page_state = (int)hash_param["page_state"];

		// Only the change page (3) gets the raised depth; every other value resets it to 0.
		if(3 == page_state)
		{
			window_depth = Const.LAYER_BASIC + 93;
		}
		else
		{
			window_depth = 0;
		}

		switch(page_state)
		{
			case 0:
				SetRegistPage(hash_param);
				break;

			case 1:
				SetForgetPage(hash_param);
				break;

			case 2:
				SetLoginPage(hash_param);
				break;

			case 3:
				SetChangePage(hash_param);
				break;

			case 4:
				SetBindingPage(hash_param);
				break;
		}
	}

	/// <summary>
	/// Calls UiUtil.SetClickable with false, then re-enables the collider it returns, if any. With
	/// a tween the reverse tween plays; without one the window is deactivated at once.
	/// </summary>
	public override IEnumerator view_close (Hashtable hash_param)
	{
		BoxCollider res = UiUtil.SetClickable(transform, false);

		if(null != res)
		{
			res.enabled = true;
		}

		if(null != m_play_tween)
		{
			m_play_tween.Play(false);
		}
		else
		{
			m_ui_container[m_trans].active = false;
		}

		yield break;
	}

	void RegistPasswordTouchCallBack()
	{
		ResizeHeightTouchCallBack(m_ui_container["regist_password_input_root"]["password_input"].input);
	}

	void RegistEnterPasswordTouchCallBack()
	{
		ResizeHeightTouchCallBack(m_ui_container["password_enter_input_root"]["password_enter_input"].input);
	}

	void LoginPasswordTouchCallBack()
	{
		ResizeHeightTouchCallBack(m_ui_container["login_password_input_root"]["password_input"].input);
	}

	void BindingPasswordTouchCallBack()
	{
		ResizeHeightTouchCallBack(m_ui_container["binding_password_input_root"]["password_input"].input);
	}

	void ChangePasswordTouchCallBack()
	{
		ResizeHeightTouchCallBack(m_ui_container["change_password_input_root"]["password_input"].input);
	}

	void BindingPageTouchCallBack()
	{
		ResizeHeightTouchCallBack(m_ui_container["binding_mail_input_root"]["mail_input"].input);
	}

	void RegistPageTouchCallBack()
	{
		ResizeHeightTouchCallBack(m_ui_container["regist_mail_input_root"]["mail_input"].input);
	}

	void LoginPageTouchCallBack()
	{
		ResizeHeightTouchCallBack(m_ui_container["login_mail_input_root"]["mail_input"].input);
	}

	void ChangePageTouchCallBack()
	{
		ResizeHeightTouchCallBack(m_ui_container["change_mail_input_root"]["mail_input"].input);
	}

	/// <summary>
	/// Shared by every touch handler. It clears the touched field and calls Util.ChangeWindowPos
	/// with 200, while the submit and background handlers call it with 0. It then points the
	/// field's native editor at the label rectangle and hands it the now empty text.
	/// </summary>
	void ResizeHeightTouchCallBack(UIInput cur_input)
	{
		cur_input.value = string.Empty;
		Util.ChangeWindowPos("AccountInput", 200, false);

		m_ui_container[cur_input.transform].nativeEdit.SetRectNative(cur_input.label.transform);
		m_ui_container[cur_input.transform].nativeEdit.SetTextNative(cur_input.value);
	}

	void RestoreHeightCallBack(UIInput cur_input)
	{
		m_ui_container[cur_input.transform].nativeEdit.SetRectNative(cur_input.label.transform);
	}

	/// <summary>
	/// Cancelling first keeps a repeated open from stacking a second UpdateRegistPage repeat. The
	/// new repeat first runs after 1 s and then every second.
	/// </summary>
	void SetRegistPage(Hashtable hash_param)
	{//注册
		CancelInvoke("UpdateRegistPage");

		m_account_input_tab_group.SetTab("regist_page");
		m_cur_page_trans = m_ui_container["regist_page"].transform;
		m_ui_container["regist_page"]["pop_window_frame"]["window_title_desc"].text = LoginModel.GetLoginAccountLabel(62004);


		SetRegistInfoRoot(hash_param);

		InvokeRepeating("UpdateRegistPage", 1f, 1f);
	}

	/// <summary>
	/// Polling tick whose only effect is to cancel itself once the registration page is no longer
	/// active.
	/// </summary>
	void UpdateRegistPage()
	{
		if(!m_ui_container["regist_page"].active)
		{
			CancelInvoke("UpdateRegistPage");
			return;
		}
	}

	public void view_regist_close_btn(Hashtable hash_param)
	{
	}

	/// <summary>
	/// hash_param must hold birthday as a boxed int encoded as month * 100 + day. For example, 1225
	/// gives month 12 and day 25, shown as "12 - 25". Zero or a negative value shows the
	/// empty-birthday tab instead.
	/// </summary>
	void SetRegistInfoRoot(Hashtable hash_param)
	{
		m_ui_container["regist_mail_input_root"]    ["mail_input"].input.value = string.Empty;
		m_ui_container["regist_password_input_root"]["password_input"].input.value = string.Empty;
		m_ui_container["password_enter_input_root"] ["password_enter_input"].input.value = string.Empty;

		int birthday = (int)hash_param["birthday"];

		if(birthday > 0)
		{
			m_ui_container["birthday_input_root"]["birthday_tab_group"]["has_birthday_status"].SetTab();

			int month = birthday / 100;
			int day = birthday % 100;

			m_ui_container["birthday_input_root"]["birthday_tab_group"]["has_birthday_status"]["desc"].text = month.ToString("D2") + " - " + day.ToString("D2");

			m_ui_container["birthday_input_root"]["desc_lb"].text = DocmData.GetLabel(62086);
		}
		else
		{
			m_ui_container["birthday_input_root"]["birthday_tab_group"]["no_birthday_status"].SetTab();

			m_ui_container["birthday_input_root"]["desc_lb"].text = DocmData.GetLabel(62081);
		}

		// The fields were just cleared, so the create button starts disabled; OnClick then focuses
		// the mail field.
		SetCanNotCreateTabStatus();

		m_ui_container["regist_mail_input_root"]["mail_input"].input.OnClick();
	}

	void RegistPageInputCallBack()
	{
		RegistPageInputChange();
	}

	/// <summary>
	/// Reads the display labels (desc) under the current page rather than the inputs' values. It
	/// enables create only when mail, password and confirmation are all non-empty.
	/// </summary>
	void RegistPageInputChange()
	{
		m_mail_input = m_ui_container[m_cur_page_trans]["mail_input"]["desc"].text;
		m_password_input = m_ui_container[m_cur_page_trans]["password_input"]["desc"].text;
		m_password_enter_input = m_ui_container[m_cur_page_trans]["password_enter_input"]["desc"].text;

		if (!string.IsNullOrEmpty(m_mail_input) && !string.IsNullOrEmpty(m_password_input) && !string.IsNullOrEmpty(m_password_enter_input))
		{
			SetCanCreateTabStatus();
		}
		else
		{
			SetCanNotCreateTabStatus();
		}
	}

	/// <summary>
	/// Normalises the month and day fields under the current page. Text that fails to parse becomes
	/// 0 and is written back as "0". A non-zero month is clamped to 1–12, so "15" becomes 12. The
	/// day is clamped to that month's length when the month is valid, so month 2 with day 31 gives
	/// 29; otherwise it is clamped to 1–31. A day of 0 stays 0.
	/// </summary>
	void BirthdayInputCallBack()
	{
		int month   = 0;
		int day     = 0;

		string month_str = m_ui_container[m_cur_page_trans]["month_input"].input.value;
		string day_str = m_ui_container[m_cur_page_trans]["day_input"].input.value;

		if(!string.IsNullOrEmpty(month_str))
		{
			int.TryParse(month_str, out month);
			month = (month == 0) ? 0 : Mathf.Clamp(month, 1, 12);
			m_ui_container[m_cur_page_trans]["month_input"].input.value = month.ToString();
		}

		if(!string.IsNullOrEmpty(day_str))
		{
			
			int.TryParse(day_str, out day);
			day = (day == 0) ? 0 : (month >= 1 && month <= 12) ? Mathf.Clamp(day, 1, MONTH_DAYS[month - 1]) : Mathf.Clamp(day, 1, 31);
			m_ui_container[m_cur_page_trans]["day_input"].input.value = day.ToString();
		}
	}

	/// <summary>
	/// Days per month, indexed by month - 1. February allows 29, so a leap-day birthday is
	/// accepted.
	/// </summary>
	readonly static int[] MONTH_DAYS = new int[]
	{
		31,
		29,
		31,
		30,
		31,
		30,
		31,
		31,
		30,
		31,
		30,
		31
	};

	void SetCanNotCreateTabStatus()
	{
		m_create_btn_tab_group.SetTab("can_not_create_tab_status");
	}

	void SetCanCreateTabStatus()
	{
		m_create_btn_tab_group.SetTab("can_create_tab_status");
	}

	public void view_create_btn(Hashtable hash_param)
	{
	}

	/// <summary>
	/// Calls Util.ChangeWindowPos with 0, the counterpart of the 200 used when a field is touched.
	/// </summary>
	void view_regist_btn(Hashtable hash_param)
	{
		Util.ChangeWindowPos("AccountInput", 0, false);
	}

	/// <summary>
	/// Follows the same order as the other pages: cancel the old poll, show the page, set
	/// m_cur_page_trans, fill texts, reset inputs, restart the poll. The title is replaced only
	/// when label 62050 yields text, so an empty lookup keeps what the frame already shows.
	/// </summary>
	void SetForgetPage(Hashtable hash_param)
	{//忘记密码
		CancelInvoke("UpdateForgetPage");

		m_account_input_tab_group.SetTab("forget_page");
		m_cur_page_trans = m_ui_container["forget_page"].transform;

		string frame_title_label = LoginModel.GetLoginAccountLabel(62050);

		if(!string.IsNullOrEmpty(frame_title_label))
		{
			m_ui_container["forget_page"]["pop_window_frame"]["window_title_desc"].text = frame_title_label;
		}

		m_ui_container["forget_page"]["forget_lb"].text = LoginModel.GetLoginAccountLabel(62051);

		SetForgetInfoRoot(hash_param);


		InvokeRepeating("UpdateForgetPage", 1f, 1f);
	}

	void UpdateForgetPage()
	{
		if(!m_ui_container["forget_page"].active)
		{
			CancelInvoke("UpdateForgetPage");
			return;
		}
	}

	/// <summary>
	/// Rebuilds whichever page the page_state in hash_param names, so the close message must carry
	/// page_state; view_forget_enter_callback does the same.
	/// </summary>
	public void view_forget_close_btn(Hashtable hash_param)
	{
		SetAccountInputPage(hash_param);
	}

	void SetForgetInfoRoot(Hashtable hash_param)
	{
		m_ui_container["forget_mail_input_root"]["mail_input"].input.value = string.Empty;

		SetCanNotEnterTabStatus();

		m_ui_container["forget_mail_input_root"]["mail_input"].input.OnClick();
	}

	/// <summary>
	/// Enter is enabled once the current page's mail label has any text.
	/// </summary>
	void ForgetPageInputCallBack()
	{
		m_mail_input = m_ui_container[m_cur_page_trans]["mail_input"]["desc"].text;

		if (!string.IsNullOrEmpty(m_mail_input))
		{
			SetCanEnterTabStatus();
		}
		else
		{
			SetCanNotEnterTabStatus();
		}
	}

	void SetCanEnterTabStatus()
	{
		m_forget_enter_tab_group.SetTab("can_enter_tab_status");
	}

	public void view_forget_enter_callback(Hashtable hash_param)
	{
		SetAccountInputPage(hash_param);

	}

	void SetCanNotEnterTabStatus()
	{
		m_forget_enter_tab_group.SetTab("can_not_enter_tab_status");
	}

	void SetLoginPage(Hashtable hash_param)
	{//登入
		CancelInvoke("UpdateLoginPage");

		m_account_input_tab_group.SetTab("login_page");
		m_cur_page_trans = m_ui_container["login_page"].transform;
		m_ui_container["login_page"]["pop_window_frame"]["window_title_desc"].text = LoginModel.GetLoginAccountLabel(62014);

		SetLoginInfoRoot(hash_param);

		InvokeRepeating("UpdateLoginPage", 1f, 1f);
	}

	void UpdateLoginPage()
	{
		if(!m_ui_container["login_page"].active)
		{
			CancelInvoke("UpdateLoginPage");
			return;
		}
	}

	public void view_login_close_btn(Hashtable hash_param)
	{
	}

	void SetLoginInfoRoot(Hashtable hash_param)
	{
		m_ui_container["login_mail_input_root"]["mail_input"].input.value = string.Empty;
		m_ui_container["login_password_input_root"]["password_input"].input.value = string.Empty;

		SetCanNotLoginTabStatus();

		m_ui_container["login_mail_input_root"]["mail_input"].input.OnClick();
	}

	void LoginPageInputCallBack()
	{
		LoginPageInputChange();
	}

	/// <summary>
	/// Login is enabled only when both the mail and password labels are non-empty.
	/// ChangePageInputChange and BindingPageInputChange apply the same rule to their own buttons.
	/// </summary>
	void LoginPageInputChange()
	{
		m_mail_input = m_ui_container[m_cur_page_trans]["mail_input"]["desc"].text;
		m_password_input = m_ui_container[m_cur_page_trans]["password_input"]["desc"].text;

		if (!string.IsNullOrEmpty(m_mail_input) && !string.IsNullOrEmpty(m_password_input))
		{
			SetCanLoginTabStatus();
		}
		else
		{
			SetCanNotLoginTabStatus();
		}
	}

	/// <summary>
	/// Switches straight to the forgot-password page without going through SetAccountInputPage, so
	/// it clears the cached strings itself and leaves window_depth unchanged.
	/// </summary>
	public void view_forget_btn(Hashtable hash_param)
	{
		m_mail_input = string.Empty;
		m_password_input = string.Empty;
		m_password_enter_input = string.Empty;

		SetForgetPage(hash_param);
	}

	void SetCanLoginTabStatus()
	{
		m_login_tab_group.SetTab("can_login_tab_status");
	}

	public void view_login_btn(Hashtable hash_param)
	{
		Util.ChangeWindowPos("AccountInput", 0, false);
	}

	void SetCanNotLoginTabStatus()
	{
		m_login_tab_group.SetTab("can_not_login_tab_status");
	}

	/// <summary>
	/// Unlike the other pages, it also fills the frame background, button captions and game icon.
	/// It does not focus the mail field after clearing.
	/// </summary>
	void SetChangePage(Hashtable hash_param)
	{
		CancelInvoke("UpdateChangePage");

		m_account_input_tab_group.SetTab("change_page");
		m_cur_page_trans = m_ui_container["change_page"].transform;

		m_ui_container["change_page"]["pop_window_frame"]["bg"].icon = DataUtil.GetIconName(1001, 32);
		m_ui_container["change_page"]["forget_btn"]["lb"].text = LoginModel.GetLoginAccountLabel(62016);
		m_ui_container["change_page"]["change_mail_input_root"]["lb"].text = LoginModel.GetLoginAccountLabel(62006);
		m_ui_container["change_page"]["change_password_input_root"]["lb"].text = LoginModel.GetLoginAccountLabel(62008);
		m_ui_container["change_page"]["can_change_tab_status"]["lb"].text = LoginModel.GetLoginAccountLabel(62015);
		m_ui_container["change_page"]["can_not_change_tab_status"]["lb"].text = LoginModel.GetLoginAccountLabel(62015);
		m_ui_container["change_page"]["new_game_btn"]["lb"].text = LoginModel.GetLoginAccountLabel(62017);
		m_ui_container["change_page"]["help_btn"]["lb"].text = LoginModel.GetLoginAccountLabel(62018);

		m_ui_container["change_login_info_root"]["game_icon"].texture = IconCtrl.LoadTexture(DataUtil.GetIconName(ICON_TYPE.LOADING_TITLE, 0));
		SetChangeLoginInfoRoot(hash_param);

		InvokeRepeating("UpdateChangePage", 1f, 1f);
	}

	void UpdateChangePage()
	{
		if(!m_ui_container["change_page"].active)
		{
			CancelInvoke("UpdateChangePage");
			return;
		}
	}

	void SetChangeLoginInfoRoot(Hashtable hash_param)
	{
		m_ui_container["change_mail_input_root"]["mail_input"].input.value = string.Empty;
		m_ui_container["change_password_input_root"]["password_input"].input.value = string.Empty;

		SetCanNotChangeTabStatus();
	}

	void ChangePageInputCallBack()
	{
		ChangePageInputChange();
	}

	void ChangePageInputChange()
	{
		m_mail_input = m_ui_container[m_cur_page_trans]["mail_input"]["desc"].text;
		m_password_input = m_ui_container[m_cur_page_trans]["password_input"]["desc"].text;

		if (!string.IsNullOrEmpty(m_mail_input) && !string.IsNullOrEmpty(m_password_input))
		{
			SetCanChangeTabStatus();
		}
		else
		{
			SetCanNotChangeTabStatus();
		}
	}

	void SetCanChangeTabStatus()
	{
		m_change_login_tab_group.SetTab("can_change_tab_status");
	}

	public void view_change_login_btn(Hashtable hash_param)
	{
		Util.ChangeWindowPos("AccountInput", 0, false);
	}

	void SetCanNotChangeTabStatus()
	{
		m_change_login_tab_group.SetTab("can_not_change_tab_status");
	}

	public void view_new_game_btn(Hashtable hash_param)
	{

	}

	public void view_help_btn(Hashtable hash_param)
	{

	}

	/// <summary>
	/// Mirrors the login flow: two fields, the same title label (62014) as login, and a button that
	/// is enabled only when both fields are filled.
	/// </summary>
	void SetBindingPage(Hashtable hash_param)
	{//账号绑定
		CancelInvoke("UpdateBindingPage");

		m_account_input_tab_group.SetTab("binding_page");
		m_cur_page_trans = m_ui_container["binding_page"].transform;

		m_ui_container["binding_page"]["pop_window_frame"]["window_title_desc"].text = LoginModel.GetLoginAccountLabel(62014);

		SetBindingInfoRoot(hash_param);

		InvokeRepeating("UpdateBindingPage", 1f, 1f);
	}

	void UpdateBindingPage()
	{
		if(!m_ui_container["binding_page"].active)
		{
			CancelInvoke("UpdateBindingPage");
			return;
		}
	}

	public void view_binding_close_btn(Hashtable hash_param)
	{
	}

	void SetBindingInfoRoot(Hashtable hash_param)
	{
		m_ui_container["binding_mail_input_root"]["mail_input"].input.value = string.Empty;
		m_ui_container["binding_password_input_root"]["password_input"].input.value = string.Empty;

		SetCanNotBindingTabStatus();

		m_ui_container["binding_mail_input_root"]["mail_input"].input.OnClick();
	}

	void BindingPageInputCallBack()
	{
		BindingPageInputChange();
	}

	void BindingPageInputChange()
	{
		m_mail_input = m_ui_container[m_cur_page_trans]["mail_input"]["desc"].text;
		m_password_input = m_ui_container[m_cur_page_trans]["password_input"]["desc"].text;

		if (!string.IsNullOrEmpty(m_mail_input) && !string.IsNullOrEmpty(m_password_input))
		{
			SetCanBindingTabStatus();
		}
		else
		{
			SetCanNotBindingTabStatus();
		}
	}

	void SetCanBindingTabStatus()
	{
		m_binding_tab_group.SetTab("can_binding_tab_status");
	}

	public void view_binding_btn(Hashtable hash_param)
	{

		Util.ChangeWindowPos("AccountInput", 0, false);
	}

	void SetCanNotBindingTabStatus()
	{
		m_binding_tab_group.SetTab("can_not_binding_tab_status");
	}

	void touchCallBack()
	{

	}

	void inputCallBack()
	{

	}

	/// <summary>
	/// Touching the background only calls Util.ChangeWindowPos with 0; it does not close the
	/// window.
	/// </summary>
	void view_black_bg(Hashtable hash_param)
	{
		Util.ChangeWindowPos("AccountInput", 0, false);
	}
}
