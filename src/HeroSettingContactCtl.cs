/*
 * Controller for the contact window. Opening renders the view, then sends a request to clear the
 * AI help state and broadcasts a data action when it succeeds. The buttons close the window, open
 * an in-game message to customer service, open the device mail client with a prefilled message, or
 * open the help info page.
 */
using UnityEngine;
using System.Collections;

public class HeroSettingContactCtl : WindowBaseCtl
{
    public override IEnumerator action_open(Hashtable map)
    {
        yield return StartCoroutine(base.action_open(map));
        // The object is activated before rendering if it is inactive in the hierarchy.
        if (! gameObject.activeInHierarchy)
        {
            gameObject.SetActive(true);
        }
        RenderView(map);
        // The request is sent after the view is shown, so the window appears without waiting for
        // the server.
        MdNetParam mdnp = MoreModel.RequestClearAIHelp();
        yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));
        int err_code = NetProtocol.GetErrCode(mdnp, true);
        // Only error code 0 broadcasts the clear action, with need_refresh set to false.
        if (err_code == 0)
        {
            map = new Hashtable();
            map.Add("plugin_name", "HeroSettingContact");
            map.Add("need_refresh", false);
            MsgManager.Broadcast(MsgHelper.Action("data", "action_svr_ai_help_clear"), map);
        }
    }
    public override IEnumerator action_close(Hashtable map)
    {
        ClearParam(map);
        RenderView(map);
        yield break;
    }

    public IEnumerator action_close_btn(Hashtable map)
    {
        ClearParam(map);
        MsgManager.Broadcast(MsgHelper.Action("HeroSettingContact", "action_close"), null);
        yield break;
    }
    /// <summary>
    /// Opens the mail composer addressed by type and rule to customer service with empty content;
    /// the callback reopens the Mail window on its mail tab with an update request.
    /// </summary>
    public IEnumerator action_email_btn(Hashtable map)
    {
        string val = string.Empty;
        Debug.Log("val = "+val);
        
        Hashtable hash_table = new Hashtable();
        hash_table.Add("type", (int)MailModel.MailType.Mail_Type_Sys);
        hash_table.Add("uid", (int)MailModel.RuleType.Customer_Service);
        hash_table.Add("content", val);
        hash_table.Add("call_back", MsgHelper.Action("Mail", "action_open"));
        Hashtable call_back_param = new Hashtable();
        call_back_param.Add("status", (int)REPORT_MAIL_TAB.MAIL);
        call_back_param.Add("need_update", true);
        hash_table.Add("call_back_param", call_back_param);
        MsgManager.Broadcast(MsgHelper.Action("MailWrite", "action_open"), hash_table);
        yield return false;
    }

    public IEnumerator action_other_email_btn(Hashtable map)
    {
        // GameTime seconds are added to this base to get the timestamp written into the mail body.
        System.DateTime startTime = new System.DateTime(1970, 1, 1);
        startTime = startTime.AddSeconds(TimerManager.GameTime());
        string mail_addr = MailModel.GetSupportMailAddress(UserData.GetServerId());
        string val = string.Empty;
        HelpItem hi = MailModel.GetSupportMailInfo();
        // Builds a mailto URI with the subject and a body that starts with account, city, server,
        // device and platform details, followed by the support text.
        val = "mailto:" + mail_addr + "?&subject=";
        val += hi.m_title + "&body=";
        BaseBasic city_base = UserData.GetBaseBasic();
        val += "\n\n\nfrom:" + UserData.GetUserName() + "    ("
            + city_base.m_name + ")    CID:" + CityModel.CoordToId(
            city_base.m_coord) + ", SID:" + UserData.GetServerId()
            + ", UID:" + UserData.GetUserId() + ", GID:" + CGameCenter.GetLocalUser()
            + ", DID:" + Util.GetDeviceId() + ", ACCOUNT:"
            + AccountUtil.AccountMail + ", time:" + startTime.ToString("yyyy-MM-dd HH:mm:ss")
            + ", platform:" + Util.GetPlatform() + ", kflv:" + UserData.GetPlayerKeyLv() + "\n";
        val += hi.m_content;
        // The URI is escaped so spaces and newlines reach the mail client encoded.
        Application.OpenURL(System.Uri.EscapeUriString(val));
        yield return false;
    }

    public IEnumerator action_iap_btn(Hashtable map)
    {
        Hashtable hash_table = new Hashtable();
        hash_table.Add("src_type", (int)IapModel.IAP_BUY_SRC.TYPE_HELP);
        MsgManager.Broadcast(MsgHelper.Action("HelpInfo", "action_open"), hash_table);
        yield break;
    }
}
