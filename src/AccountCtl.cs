/*
 * Drives the account window and reacts to account status changes. Init registers a static listener
 * that, depending on AccountModel.AccountLoginStatus, opens an error popup, clears the stored
 * account or reopens this window. action_open first requests the account status from the server
 * and waits for the reply, then picks a page_state, adds the data that page needs to hash_param,
 * and passes it to RenderView. The button actions mostly open other windows (AccountInput,
 * AccountPop, BirthdayInput, HelpInfo) by broadcasting action names. Popup callbacks named by
 * action strings route back here through m_cur_plugin, and some of them lead to a reload or a
 * quit.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class AccountCtl : WindowBaseCtl
{
    /// <summary>
    /// Static, so the status listener is registered once for the class rather than per window
    /// instance.
    /// </summary>
    public static void Init()
    {
        MsgManager.AddListener(MsgHelper.Action("data", "action_op_account_status_update"), action_op_account_status_update);
    }

    IEnumerator action_init(Hashtable hash_param)
    {
        // Runs the base initialisation to completion before returning; nothing account-specific is
        // set up here.
        yield return StartCoroutine( base.action_init( hash_param ) );
        yield break;
    }

    public override IEnumerator action_open(Hashtable hash_param)
    {
        yield return StartCoroutine( base.action_open( hash_param ) );

        // Waits for the status reply before choosing a page, because the choice below reads
        // AccountModel.AccountLoginStatus.
        MdNetParam mdnp = AccountModel.RequestAccountStatus();
        yield return StartCoroutine( NetProtocol.SyncRequest( mdnp ) );
        int err_code = NetProtocol.GetErrCode( mdnp );
        // On any non-zero error code the window is hidden and no page is rendered.
        if( err_code != 0 )
        {
            Util.SetActive( gameObject, false );
            yield break;
        }

        // A page_state supplied by the caller takes priority over the status-based choice, and no
        // account details are added in that case.
        if( hash_param.ContainsKey( "page_state" ) )
        {
            AddParam( hash_param, "page_state", hash_param["page_state"] );
        }
        else if( AccountModel.AccountLoginStatus == 2 )
        {
            // The login page reads account_info, castle_level, svr_id, svr_name and birthday from
            // the table, so all of them are added in this branch.
            AddParam( hash_param, "page_state", ACCOUNT_TYPE.LOGIN_PAGE_TYPE );
            AddParam( hash_param, "account_info", AccountModel.GetAccountInfo() );
            // The highest level among buildings whose function is CASTLE.
            int castle_level  = BuildingModel.GetMaxLevelByFunction( (int)BUILDING_FUNCTION.CASTLE );
            AddParam( hash_param, "castle_level", castle_level );

			PlayerDetail player = PlayerModel.GetSelfPlayerDetail();

			int svr_id = player.m_svr_id;
			AddParam( hash_param,"svr_id", svr_id);
			
			// If no world entry matches svr_id, svr_name stays empty and the empty name is still
			// passed on.
			string svr_name = string.Empty;
			DocmBaseData.World svr_info = new DocmBaseData.World();
			if(DocmData.TryGetWorldById(svr_id,ref svr_info))
			{
				svr_name= svr_info.svr_name;
			}

			AddParam(hash_param, "svr_name", svr_name);
		

			int birthday = player.m_birthday;
			AddParam(hash_param,"birthday", birthday);
		
		}
        else
        {
            // Any other status falls back to the account page, which needs no extra parameters.
            AddParam( hash_param, "page_state", ACCOUNT_TYPE.ACCOUNT_PAGE_TYPE );
        }
        RenderView( hash_param );
        yield break;
    }

    public override IEnumerator action_close(Hashtable hash_param)
    {
        yield return StartCoroutine( base.action_close( hash_param ) );
        RenderView( hash_param );
        yield break;
    }

    /// <summary>
    /// Each status value gets its own response. Status 3 and 4 open the Error window with different
    /// texts and OK callbacks, reload and quit respectively. Status 1 acts only while
    /// AccountModel.AccountReload is set.
    /// </summary>
    static void action_op_account_status_update(Hashtable hash_param)
    {
        if( AccountModel.AccountLoginStatus == 3 )
        {
            Hashtable param = new Hashtable();
            param.Add("content", DocmData.GetErrorDesc(40016));
            param.Add("ok_callback", MsgHelper.Action("Account","action_err_reload_callback"));
            MsgManager.Broadcast(MsgHelper.Action("Error","action_open"), param );
        }
        else if( AccountModel.AccountLoginStatus == 4 )
        {
            Hashtable param = new Hashtable();
            param.Add("content", DocmData.GetErrorDesc(40017));
            param.Add("ok_callback", MsgHelper.Action("Account","action_err_quit_callback"));
            MsgManager.Broadcast(MsgHelper.Action("Error","action_open"), param );
        }
        else if( AccountModel.AccountLoginStatus == 1 && AccountModel.AccountReload )
        {
            // Clearing the flag first means one reload request is handled at most once.
            AccountModel.AccountReload = false;
            // Elapsed game time since AccountUtil.AccointRegistTime. For example, registered at
            // 1000 with game time 1500 gives 500; with an overdue limit of 300 the account is
            // cleared, and with a limit of 600 the window is reopened instead.
            long time = TimerManager.GameTime() - AccountUtil.AccointRegistTime;
            if ( time > AccountModel.AccountRegistOverdueTime)
            {
                AccountUtil.ClearAccount();
            }
            else
            {
                MsgManager.Broadcast( MsgHelper.Action("Account","action_open"),null );
            }
        }
    }

    public IEnumerator action_err_reload_callback(Hashtable hash_param)
    {
        MsgManager.Broadcast( MsgHelper.Action("system","reload"),null );
        yield break;
    }

    public IEnumerator action_err_quit_callback(Hashtable hash_param)
    {
        AccountUtil.Quit();
        yield break;
    }

    public IEnumerator action_err_close_callback(Hashtable hash_param)
    {
        MsgManager.Broadcast( MsgHelper.Action("system","reload"),null );
        yield break;
    }

    public IEnumerator action_account_back_btn(Hashtable hash_param)
    {
        // Closes the plugin this controller is bound to and still re-renders with the incoming
        // parameters.
        MsgManager.Broadcast( MsgHelper.Action( m_cur_plugin, "action_close" ), null );
        RenderView( hash_param );
        yield break;
    }

    public IEnumerator action_create_btn(Hashtable hash_param)
    {
        Hashtable param = new Hashtable();
        // Each of the create, bind and login buttons opens AccountInput, differing only in the
        // page_state they pass.
        param.Add("page_state", ACCOUNT_INPUT_TYPE.REGIST_PAGE_TYPE);
        MsgManager.Broadcast( MsgHelper.Action( "AccountInput", "action_open" ), param );
        RenderView( hash_param );
        yield break;
    }

    public IEnumerator action_bind_btn(Hashtable hash_param)
    {
        Hashtable param = new Hashtable();
        param.Add("page_state", ACCOUNT_INPUT_TYPE.BINGDING_PAGE_TYPE);
        MsgManager.Broadcast( MsgHelper.Action( "AccountInput", "action_open" ), param );
        RenderView( hash_param );
        yield break;
    }

    public IEnumerator action_login_btn(Hashtable hash_param)
    {
        Hashtable param = new Hashtable();
        param.Add("page_state", ACCOUNT_INPUT_TYPE.LOGIN_PAGE_TYPE);
        MsgManager.Broadcast( MsgHelper.Action( "AccountInput", "action_open" ), param );
        RenderView( hash_param );
        yield break;
    }

    public IEnumerator action_login_back_btn(Hashtable hash_param)
    {
        MsgManager.Broadcast( MsgHelper.Action( m_cur_plugin, "action_close" ), null );
        RenderView( hash_param );
        yield break;
    }

    public IEnumerator action_change_password_btn(Hashtable hash_param)
    {
        MdNetParam mdnp = AccountModel.RequestChangePassword();
        yield return StartCoroutine( NetProtocol.SyncRequest( mdnp ) );
        int err_code = NetProtocol.GetErrCode( mdnp );
        // On failure the method returns early, so neither the tips popup nor the re-render
        // happens.
        if( err_code != 0 )
        {
            yield break;
        }

        Hashtable param = new Hashtable();
        param.Add("page_state", ACCOUNT_POP_TYPE.TIPS_PAGE_TYPE);
        param.Add("center_desc", DocmData.GetLabel(62030));
        param.Add("title_desc", DocmData.GetLabel(62029));
        param.Add("center_btn_desc", DocmData.GetLabel(62031));
        // The single button of the tips popup just closes the popup.
        param.Add("center_btn_callback", MsgHelper.Action("AccountPop", "action_close"));
        MsgManager.Broadcast( MsgHelper.Action( "AccountPop", "action_open" ), param );

        RenderView( hash_param );
        yield break;
    }

    public IEnumerator action_change_account_btn(Hashtable hash_param)
    {
        Hashtable param = new Hashtable();
        param.Add("page_state", ACCOUNT_POP_TYPE.CHOSE_PAGE_TYPE);
        param.Add("center_desc", DocmData.GetLabel(62037));
        param.Add("title_desc", DocmData.GetLabel(62036));
        param.Add("left_btn_desc", DocmData.GetLabel(62038));
        param.Add("right_btn_desc", DocmData.GetLabel(62039));
        // The left button routes back to this controller to replace the account. The right button
        // only closes the popup.
        param.Add("left_btn_callback", MsgHelper.Action( m_cur_plugin, "action_change_account_btn_callback"));
        param.Add("right_btn_callback", MsgHelper.Action("AccountPop", "action_close"));
		param.Add("status", m_btn_tab_status);
        MsgManager.Broadcast( MsgHelper.Action( "AccountPop", "action_open" ), param );

        RenderView( hash_param );
        yield break;
    }

    public IEnumerator action_change_account_btn_callback(Hashtable hash_param)
    {
        // The account is replaced before the system reload is broadcast, so the reload starts with
        // the new account.
        AccountUtil.ReplaceAccount();
        MsgManager.Broadcast( MsgHelper.Action( "system", "reload" ), null );
        yield break;
    }

    public IEnumerator action_multidevice_btn(Hashtable hash_param)
    {
        Hashtable param = new Hashtable();
        param.Add("page_state", ACCOUNT_POP_TYPE.MULTIDEVUCE_PAGE_TYPE );
        MsgManager.Broadcast( MsgHelper.Action("AccountPop","action_open"), param );
        RenderView( hash_param );
        yield break;
    }

    /// <summary>
    /// Opens the birthday input window without parameters.
    /// </summary>
    public IEnumerator action_no_birthday_status(Hashtable hash_param)
    {
        MsgManager.Broadcast( MsgHelper.Action("BirthdayInput", "action_open"), null );
        yield break;
    }

    public IEnumerator action_birthday_help_btn(Hashtable hash_param)
    {
        Hashtable param = new Hashtable();
        // Opens the help window keyed to the birthday source type.
        param.Add("src_type", HELP_INFO_SRC_TYPE.BIRTHDAY);
        MsgManager.Broadcast( MsgHelper.Action("HelpInfo", "action_open"), param );
        yield break;
    }

	/********變數********/
	private int m_btn_tab_status;
}
