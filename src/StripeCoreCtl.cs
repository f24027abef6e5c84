/*
 * Controller for the StripeCore window. Its button actions pass the request to RenderView, and it
 * listens for the medicament chest update to refresh. An optional callback message given when the
 * window opens is broadcast once after the close and then cleared.
 */
using System.Collections;

public class StripeCoreCtl : WindowBaseCtl 
{
    string m_callback = string.Empty;

    IEnumerator action_init(Hashtable hash_param)
    {
        yield return StartCoroutine(base.action_init(hash_param));
        // Each medicament chest update from the data layer is routed to this plugin's
        // action_refresh.
        MsgManager.AddListener(MsgHelper.Action("data", "action_svr_medicament_chest_update"), MsgHelper.Action(this.m_cur_plugin, "action_refresh"), false);
    }

    public override IEnumerator action_open(Hashtable hash_param)
    {
        yield return StartCoroutine(base.action_open(hash_param));
        // A missing "callback" key leaves an empty string, and nothing is then broadcast on close.
        this.m_callback = hash_param.ContainsKey("callback") ? (string)hash_param["callback"] : string.Empty;
        this.RenderView(hash_param);
    }

    public IEnumerator action_refresh(Hashtable hash_param)
    {
        this.RenderView(hash_param);
        yield break;
    }

    public override IEnumerator action_close(Hashtable hash_param)
    {
        yield return StartCoroutine(base.action_close(hash_param));
        // Broadcast after the base close, with an empty table, then cleared so a later open
        // without a callback doesn't reuse it.
        if (!string.IsNullOrEmpty(this.m_callback))
        {
            MsgManager.Broadcast(this.m_callback, new Hashtable());
        }
        this.m_callback = string.Empty;
        this.RenderView(hash_param);
    }

    public IEnumerator action_back_btn(Hashtable hash_param)
    {
        Hashtable map = new Hashtable();
        // The back button closes through a broadcast to this plugin's own action_close rather than
        // a direct call.
        MsgManager.Broadcast(MsgHelper.Action(this.m_cur_plugin, "action_close"), map);
        yield break;
    }

    public IEnumerator action_help_info_btn(Hashtable hash_param)
    {
        Hashtable new_param = new Hashtable();
        new_param.Add("src_type", (int)HELP_INFO_TYPE.HIT_BARBARIAN);
        MsgManager.Broadcast(MsgHelper.Action("HelpInfo", "action_open"), new_param);
        yield break;
    }

    public IEnumerator action_collect_btn(Hashtable hash_param)
    {
        // The pressed button is passed along under "button" before the view is rendered.
        AddParam(hash_param, "button", hash_param["button"]);
        this.RenderView(hash_param);
        yield break;
    }

    public IEnumerator action_stripe_btn(Hashtable hash_param)
    {
        AddParam(hash_param, "button", hash_param["button"]);
        this.RenderView(hash_param);
        yield break;
    }

    public IEnumerator action_clean_btn(Hashtable hash_param)
    {
        // Asks for confirmation first. Confirming routes the original hash_param to
        // action_clean_btn_callback, which does the actual render.
        MsgUtil.OpenTwoBtnAttention(PROMPT_INFO_TYPE.BR_SUGGEST_CANCEL, DocmData.GetLabel(Label.L41037), DocmData.GetLabel(Label.L41036), DocmData.GetLabel(Label.L41039), MsgHelper.Action("StripeCore", "action_clean_btn_callback"), DocmData.GetLabel(Label.L41038), null, hash_param);
        yield break;
    }

    public IEnumerator action_clean_btn_callback(Hashtable hash_param)
    {
        AddParam(hash_param, "button", hash_param["button"]);
        this.RenderView(hash_param);
        yield break;
    }

    public IEnumerator action_empty_icon(Hashtable hash_param)
    {
        MsgUtil.OpenErrorWindow(DocmData.GetLabel(Label.L41041), DocmData.GetLabel(Label.L41040), DocmData.GetLabel(Label.L41042), null);
        yield break;
    }
}
