using UnityEngine;
using System.Collections;

/// <summary>
/// Controller for the account input window (AccountInputView): opens the page that page_state
/// names (ACCOUNT_INPUT_TYPE) and sends what its pages ask of the account server, the register,
/// login, forgotten password and binding requests, with the mail and password the page's form
/// hands to its buttons (keys mail_input, password_input). An account that the server took is
/// kept in the settings (AccountUtil) and the account window opened again on it; on the change
/// page, which the login opens after a switch of account, the switch ends with the account kept
/// or a new game.
/// </summary>
public class AccountInputCtl : WindowBaseCtl
{
	IEnumerator action_init(Hashtable hash_param)
	{
		yield return StartCoroutine(base.action_init(hash_param));
		yield break;
	}

	public override IEnumerator action_open(Hashtable hash_param)
	{
		yield return StartCoroutine(base.action_open(hash_param));

		AddParam(hash_param, "page_state", (int)hash_param["page_state"]);
		AddParam(hash_param, "birthday", PlayerModel.GetSelfPlayerDetail().m_birthday);
		RenderView(hash_param);
		yield break;
	}

	public override IEnumerator action_close(Hashtable hash_param)
	{
		yield return StartCoroutine(base.action_close(hash_param));
		RenderView(hash_param);
		yield break;
	}

	public IEnumerator action_regist_close_btn(Hashtable hash_param)
	{
		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), null);
		yield break;
	}

	public IEnumerator action_login_close_btn(Hashtable hash_param)
	{
		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), null);
		yield break;
	}

	public IEnumerator action_binding_close_btn(Hashtable hash_param)
	{
		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), null);
		yield break;
	}

	public IEnumerator action_create_btn(Hashtable hash_param)
	{
		return SendAccount(hash_param, AccountModel.RequestRegist, KeepAccount);
	}

	public IEnumerator action_login_btn(Hashtable hash_param)
	{
		return SendAccount(hash_param, AccountModel.RequestLogin, KeepAccount);
	}

	/// <summary>
	/// The check comes first; only an account it passes is bound to this game.
	/// </summary>
	public IEnumerator action_binding_btn(Hashtable hash_param)
	{
		string mail, password;
		if (!GetAccountInput(hash_param, out mail, out password))
		{
			yield break;
		}
		MdNetParam check = AccountModel.RequestBindingProductCheck(mail, password);
		yield return StartCoroutine(NetProtocol.SyncRequest(check));
		if (NetProtocol.GetErrCode(check) != 0)
		{
			yield break;
		}
		MdNetParam mdnp = AccountModel.RequestBindingProduct(mail, password);
		yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));
		if (NetProtocol.GetErrCode(mdnp) != 0)
		{
			yield break;
		}
		KeepAccount(mail, password);
		RenderView(hash_param);
	}

	/// <summary>
	/// The login page's link to the forgotten password page.
	/// </summary>
	public IEnumerator action_forget_btn(Hashtable hash_param)
	{
		RenderView(hash_param);
		yield break;
	}

	/// <summary>
	/// Back from the forgotten password page to the login page.
	/// </summary>
	public IEnumerator action_forget_close_btn(Hashtable hash_param)
	{
		AddParam(hash_param, "page_state", (int)ACCOUNT_INPUT_TYPE.LOGIN_PAGE_TYPE);
		RenderView(hash_param);
		yield break;
	}

	/// <summary>
	/// Asks for the mail that resets the password; its tip's button leads back to the login page.
	/// </summary>
	public IEnumerator action_forget_enter_btn(Hashtable hash_param)
	{
		MdNetParam mdnp = AccountModel.RequestForgetPassword((string)hash_param["mail_input"]);
		yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));
		if (NetProtocol.GetErrCode(mdnp) != 0)
		{
			yield break;
		}

		Hashtable param = new Hashtable();
		param.Add("page_state", ACCOUNT_POP_TYPE.TIPS_PAGE_TYPE);
		param.Add("title_desc", DocmData.GetLabel(62029));
		param.Add("center_desc", DocmData.GetLabel(62030));
		param.Add("center_btn_desc", DocmData.GetLabel(62031));
		param.Add("center_btn_callback", MsgHelper.Action(m_cur_plugin, "action_forget_enter_callback"));
		MsgManager.Broadcast(MsgHelper.Action("AccountPop", "action_open"), param);
	}

	public IEnumerator action_forget_enter_callback(Hashtable hash_param)
	{
		MsgManager.Broadcast(MsgHelper.Action("AccountPop", "action_close"), null);
		AddParam(hash_param, "page_state", (int)ACCOUNT_INPUT_TYPE.LOGIN_PAGE_TYPE);
		RenderView(hash_param);
		yield break;
	}

	/// <summary>
	/// The change page, which the login opens after a switch of account (LoginCtl's
	/// CheckSymeraAccountReplace): logs in to the account typed and keeps it; the switch ends and
	/// the login goes on with that account.
	/// </summary>
	public IEnumerator action_change_login_btn(Hashtable hash_param)
	{
		return SendAccount(hash_param, AccountModel.RequestLogin, delegate(string mail, string password)
		{
			SaveAccount(mail, password);
			EndAccountReplace();
		});
	}

	/// <summary>
	/// The change page's new game: no account kept, and the login's init asks for a new game
	/// (AccountModel.AccountNewGame).
	/// </summary>
	public IEnumerator action_new_game_btn(Hashtable hash_param)
	{
		AccountUtil.ClearAccount();
		AccountModel.AccountNewGame = true;
		EndAccountReplace();
		RenderView(hash_param);
		yield break;
	}

	/// <summary>
	/// The change page's help: the help page (WebPageHelp), over this window.
	/// </summary>
	public IEnumerator action_help_btn(Hashtable hash_param)
	{
		MsgManager.Broadcast(MsgHelper.Action("WebPageHelp", "action_open"), new Hashtable());
		RenderView(hash_param);
		yield break;
	}

	/// <summary>
	/// Sends the request that the page's mail and password make; once the account server takes it,
	/// keep has the account, and the view follows the button.
	/// </summary>
	IEnumerator SendAccount(Hashtable hash_param, System.Func<string, string, MdNetParam> request, System.Action<string, string> keep)
	{
		string mail, password;
		if (!GetAccountInput(hash_param, out mail, out password))
		{
			yield break;
		}
		MdNetParam mdnp = request(mail, password);
		yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));
		if (NetProtocol.GetErrCode(mdnp) != 0)
		{
			yield break;
		}
		keep(mail, password);
		RenderView(hash_param);
	}

	/// <summary>
	/// The mail and password that the page's form hands to its button. A page enables its button
	/// only with both filled (AccountInputView); one left empty gets the account server's message
	/// for an invalid mail or password, and no request.
	/// </summary>
	bool GetAccountInput(Hashtable hash_param, out string mail, out string password)
	{
		mail = hash_param["mail_input"] as string;
		password = hash_param["password_input"] as string;
		int err_code = string.IsNullOrEmpty(mail) ? (int)ERR_CODE.INVALID_MAIL : string.IsNullOrEmpty(password) ? (int)ERR_CODE.PASSWORD_FORMAT_ERR : 0;
		if (err_code != 0)
		{
			Hashtable param = new Hashtable();
			param.Add("status", 0);
			param.Add("content", DocmData.GetErrorDesc(err_code));
			MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), param);
		}
		return err_code == 0;
	}

	/// <summary>
	/// Ends the switch of account that LoginCtl waits for, and closes this window.
	/// </summary>
	void EndAccountReplace()
	{
		ConfigUtil.ModifyField(ConfigType.IS_ACCOUNT_REPLACE, new JSONObject(false));
		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), null);
	}

	/// <summary>
	/// Keeps the account, closes this window and opens the account window on it.
	/// </summary>
	void KeepAccount(string mail, string password)
	{
		SaveAccount(mail, password);
		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), null);
		MsgManager.Broadcast(MsgHelper.Action("Account", "action_open"), new Hashtable());
	}

	/// <summary>
	/// Keeps the account in the settings as AccountUtil reads it (the password as its MD5, the rid
	/// the account server sent).
	/// </summary>
	void SaveAccount(string mail, string password)
	{
		JSONObject account = new JSONObject(JSONObject.Type.OBJECT);
		account.AddField("mail", mail);
		account.AddField("password", AccountUtil.GetPasswordMD5(password));
		account.AddField("rid", AccountModel.ParseAccountRid());
		account.AddField("regist_time", TimerManager.GameTime());
		ConfigUtil.ModifyField(ConfigType.ACCOUNT, account);
	}
}
