/*
 * Renders the two pages of the account window. The page is chosen by the page_state that
 * AccountCtl puts into hash_param. view_init registers both pages in one tab group, and view_open
 * plays the open tween and switches to the account page or the login page. The login page is
 * filled entirely from values the controller added (account_info, castle_level, svr_name,
 * birthday), so those keys must be present. Each page starts a once-per-second check that stops
 * itself as soon as that page is no longer active.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AccountView : WindowBaseView
{
    public override void view_init(Hashtable hash_param)//初始化
    {
        base.view_init(hash_param);
        // Only the widgets named in needAddWidgetObj are prepared, and they must be ready before
        // the tab group looks them up below.
        m_ui_container.Prepare(needAddWidgetObj);
        m_play_tween = m_trans.GetComponent<UIPlayTween>();
        m_play_tween.tweenTarget = m_trans.gameObject;

        m_account_tab_group.AddTab( m_ui_container["account_page"].transform );
        m_account_tab_group.AddTab( m_ui_container["login_page"].transform );
    }

    public override IEnumerator view_open(Hashtable hash_param)//打開
    {
        UiUtil.SetClickable(m_trans,true);
        m_ui_container[m_trans].active = true;
        m_play_tween.Play(true);

        // Unboxes the value the controller stored. A page_state matching neither case leaves the
        // tab group as it was.
        switch( (int)hash_param["page_state"] )
        {
            case (int)ACCOUNT_TYPE.ACCOUNT_PAGE_TYPE:
                SetAccountPage( hash_param );
                break;
            case (int)ACCOUNT_TYPE.LOGIN_PAGE_TYPE:
                SetLoginPage( hash_param );
                break;
        }
        yield break;
    }

    public override IEnumerator view_close(Hashtable hash_param)//關閉
    {
        // SetClickable returns the collider it toggled, and when one exists it is enabled again
        // right away.
        UnityEngine.BoxCollider collider = UiUtil.SetClickable(this.transform, false);
        if (collider != null)
            collider.enabled = true;
        // Without a tween the root is hidden at once; with one, hiding is left to the reverse
        // play.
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

    /// <summary>
    /// These names double as the tab keys used by SetTab.
    /// </summary>
    private static string[] needAddWidgetObj = { "account_page", "login_page" };

    private UIPlayTween m_play_tween;
    private TabGroup m_account_tab_group = new TabGroup();

    void SetAccountPage(Hashtable hash_param)
    {
        // Cancelling first keeps repeated opens from stacking several repeating invokes under the
        // same name.
        CancelInvoke("UpdateAccountPage");

        m_account_tab_group.SetTab( "account_page" );

        m_ui_container["account_page"]["pop_window_frame"]["window_title_desc"].text = DocmData.GetLabel( 62054 );

        // Clears the flag that the controller's status handler checks, so opening this page also
        // ends any pending reload request.
        AccountModel.AccountReload = false;
        long time = TimerManager.GameTime() - AccountUtil.AccointRegistTime;
        // The mail is shown only when an account exists and fewer than AccountRegistOverdueTime
        // units of game time have passed since registration. Otherwise a generic label is shown.
        if(AccountUtil.HaveAccount() && time < AccountModel.AccountRegistOverdueTime)
        {
            string desc = DocmData.GetLabel(63005) + "\n" + AccountUtil.AccountMail + "\n" + DocmData.GetLabel(63006);
            m_ui_container["account_root"]["account_desc"].text = desc;
        }
        else
        {
            m_ui_container["account_root"]["account_desc"].text = DocmData.GetLabel(62055);
        }
        SetAccountInfoRoot( hash_param );

        // The first call comes after one second and then repeats every second.
        InvokeRepeating("UpdateAccountPage", 1, 1);
    }

    void UpdateAccountPage()
    {
        // This only stops the repeating invoke once the page is hidden; while the page is active
        // the call does nothing.
        if( !m_ui_container["account_page"].active )
        {
            CancelInvoke("UpdateAccountPage");
            return;
        }
    }

    public void view_account_back_btn(Hashtable hash_param)
    {
    }

    void SetAccountInfoRoot(Hashtable hash_param)
    {
        SetAccountScrollView( hash_param );
    }

    void SetAccountScrollView(Hashtable hash_param)
    {
        // Both pages use the icon of type LOADING_TITLE with index 0.
        m_ui_container["account_root"]["game_icon"].texture = IconCtrl.LoadTexture( DataUtil.GetIconName(ICON_TYPE.LOADING_TITLE,0));
    }

    public void view_create_btn(Hashtable hash_param)
    {
    }

    public void view_bind_btn(Hashtable hash_param)
    {
    }

    public void view_login_btn(Hashtable hash_param)
    {
    }

    void SetLoginPage(Hashtable hash_param)
    {
        CancelInvoke("UpdateLoginPage");

        m_account_tab_group.SetTab( "login_page" );

        m_ui_container["login_page"]["pop_window_frame"]["window_title_desc"].text = DocmData.GetLabel( 62054 );

        SetLoginInfoRoot( hash_param );

        InvokeRepeating("UpdateLoginPage", 1, 1);
    }

    void UpdateLoginPage()
    {
        if( !m_ui_container["login_page"].active )
        {
            CancelInvoke("UpdateLoginPage");
            return;
        }
    }
    public void view_login_back_btn(Hashtable hash_param)
    {
    }

    void SetLoginInfoRoot(Hashtable hash_param)
    {
        SetLoginScrollView(hash_param);
    }

    void SetLoginScrollView(Hashtable hash_param)
    {
        m_ui_container["login_root"]["game_icon"].texture = IconCtrl.LoadTexture( DataUtil.GetIconName(ICON_TYPE.LOADING_TITLE,0));
        SetCurrentAccountInfoRoot( hash_param );
    }

    void SetCurrentAccountInfoRoot(Hashtable hash_param)
    {
        // Casts without checks, so a missing or wrongly typed key throws here.
        AccountInfo account_info = (AccountInfo)hash_param["account_info"];
        int castle_level = (int)hash_param["castle_level"];
        // Player name and castle level are passed to the label as a single argument string joined
        // by "&".
        m_ui_container["current_account_info_root"]["player_name_level_desc"].text = DocmData.GetEscLabel( 62060, account_info.m_player_name + "&" + castle_level );
        m_ui_container["current_account_info_root"]["account_desc"].text = account_info.m_player_mail;



		int svr_id = (int)hash_param["svr_id"];
		string svr_name =(string)hash_param["svr_name"];
		m_ui_container["current_account_info_root"]["svr_name_desc"].text = DocmData.GetEscLabel(62068,svr_name);
		m_ui_container["current_account_info_root"]["cur_uid_lb"].text = DocmData.GetEscLabel(62000,UserData.GetUserId().ToString());
		
		int birthday = (int)hash_param["birthday"];
		// Zero or a negative value counts as no birthday set.
		if(birthday > 0)
		{		
			m_ui_container["current_account_info_root"]["birthday_tab_group"]["has_birthday_status"].SetTab();

			// Birthday is stored as month times 100 plus day. For example, 1225 gives month 12 and
			// day 25 and displays as "12 - 25", and 305 displays as "03 - 05".
			int month = birthday/100;
			int day =  birthday % 100;
			m_ui_container["current_account_info_root"]["birthday_tab_group"]["has_birthday_status"]["desc"].text = DocmData.GetEscLabel( 62085, month.ToString("D2") + " - " + day.ToString("D2") );
		}
		else
		{
			m_ui_container["current_account_info_root"]["birthday_tab_group"]["no_birthday_status"].SetTab();
		}
    }

    public void view_change_password_btn(Hashtable hash_param)
    {
    }

    public void view_change_account_btn(Hashtable hash_param)
    {
    }

    public void view_multidevice_btn(Hashtable hash_param)
    {
    }
}
