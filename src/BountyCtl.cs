/*
 * Drives the two-page Bounty window, with the main page as state 0 and the detail page as state 1.
 * Each page action closes the window when BountyModel reports no bounty. Otherwise it loads the
 * bounty detail, adds it and a re_pos flag to the params, and renders. The static Init hooks
 * server bounty updates, which action_refresh turns into a re-request of whichever page is current
 * with re_pos false. Buttons move between pages by broadcasting actions to this same plugin rather
 * than calling methods directly.
 */
using System.Collections;
using System.Collections.Generic;

public class BountyCtl : WindowBaseCtl
{
    /// <summary>
    /// Set by the two page actions and read only by action_refresh to decide which page to rebuild.
    /// </summary>
    private int m_page_state = 0;

    public BountyCtl()
    {
    }

    #region lifecycle button
    /// <summary>
    /// The handler is static, so the listener does not depend on a window instance being open.
    /// </summary>
    public static void Init()
    {
        MsgManager.AddListener(MsgHelper.Action("data", "action_svr_bounty_update"), action_svr_bounty_update);
    }
    private IEnumerator action_init(Hashtable hash_param)
    {
        yield return StartCoroutine(base.action_init(hash_param));
    }
    public override IEnumerator action_open(Hashtable hash_param)
    {
        yield return StartCoroutine(base.action_open(hash_param));

        // Without a bounty the window is asked to close and rendering is skipped.
        if (!BountyModel.HasBounty())
        {
            MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());
            yield break;
        }

        RenderView(hash_param);
    }
    public override IEnumerator action_close(Hashtable hash_param)
    {
        yield return StartCoroutine(base.action_close(hash_param));
        RenderView(hash_param);
    }
    #endregion

    public IEnumerator action_main_bounty_page(Hashtable hash_param)
    {
        if (!BountyModel.HasBounty())
        {
            MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());
            yield break;
        }

        m_page_state = 0;
        BountyDetail bounty_detail = BountyModel.GetBountyDetail();
        // A missing re_pos defaults to true, which resets the scroll. For example, view_open
        // forwards params without it, while action_refresh sends false to keep the scroll
        // position.
        bool re_pos = hash_param.ContainsKey("re_pos") ? (bool)hash_param["re_pos"] : true;
        AddParam(hash_param, "bounty_detail", bounty_detail);
        AddParam(hash_param, "re_pos", re_pos);
        RenderView(hash_param);
    }
    public IEnumerator action_main_bounty_page_back_btn(Hashtable hash_param)
    {
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());
        RenderView(hash_param);
        yield break;
    }

    public IEnumerator action_help_info_btn(Hashtable hash_param)
    {
        Hashtable param = new Hashtable();
        param.Add("src_type", 47);
        MsgManager.Broadcast(MsgHelper.Action("HelpInfo", "action_open"), param);
        RenderView(hash_param);
        yield break;
    }

    public IEnumerator action_bounty_info_root(Hashtable hash_param)
    {
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_bounty_detail_page"), new Hashtable());
        RenderView(hash_param);
        yield break;
    }
    public IEnumerator action_check_bounty_detail_btn(Hashtable hash_param)
    {
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_bounty_detail_page"), new Hashtable());
        RenderView(hash_param);
        yield break;
    }

    public IEnumerator action_bounty_detail_page(Hashtable hash_param)
    {
        if (!BountyModel.HasBounty())
        {
            MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());
            yield break;
        }

        m_page_state = 1;
        BountyDetail bounty_detail = BountyModel.GetBountyDetail();
        bool re_pos = hash_param.ContainsKey("re_pos") ? (bool)hash_param["re_pos"] : true;
        AddParam(hash_param, "bounty_detail", bounty_detail);
        AddParam(hash_param, "re_pos", re_pos);
        RenderView(hash_param);
    }
    public IEnumerator action_bounty_detail_page_back_btn(Hashtable hash_param)
    {
        // Going back rebuilds the main page through its action, so the bounty check and fresh
        // detail apply again.
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_main_bounty_page"), new Hashtable());
        RenderView(hash_param);
        yield break;
    }

    public IEnumerator action_refresh(Hashtable hash_param)
    {
        Hashtable param = new Hashtable();
        param.Add("re_pos", false);
        // Rebuilds whichever page was last shown. For example, state 1 re-broadcasts
        // action_bounty_detail_page with re_pos false.
        if (m_page_state == 0)
        {
            MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_main_bounty_page"), param);
        }
        else
        {
            MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_bounty_detail_page"), param);
        }

        RenderView(hash_param);
        yield break;
    }

    private static void action_svr_bounty_update(Hashtable hash_param)
    {
        // Updates that arrive while the Bounty window is not active are dropped. The page is
        // rebuilt from BountyModel when it is next opened.
        if (WindowManager.GetActive("Bounty"))
        {
            MsgManager.Broadcast(MsgHelper.Action("Bounty", "action_refresh"), hash_param);
        }
    }
}
