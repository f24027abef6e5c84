using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Controller of the jail building's window: the list of captured dragons and one dragon's
/// detail page, from where the dragon is released or executed (JailExecutePop).
/// </summary>
public class JailCtl : BuildingBaseCtl
{
    private JailDetail m_jail_detail;

    // open
    public override IEnumerator action_open(Hashtable hash_param)
    {
        yield return StartCoroutine(base.action_open(hash_param));

        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }

        // The ransoms added since the last look are marked new once, so the time is read before
        // the server is told of this look.
        long last_check_jail_time = JailModel.GetLastCheckJailTime();
        NetProtocol.AsyncRequest(JailModel.RequestUpdateJailCheckTime());

        AddParam(hash_param, "last_check_jail_time", last_check_jail_time);
        AddJailPage(hash_param, true);
        RenderView(hash_param);
    }

    // close
    public override IEnumerator action_close(Hashtable hash_param)
    {
        yield return StartCoroutine(base.action_close(hash_param));
        RenderView(hash_param);
    }

    public IEnumerator action_back_btn(Hashtable hash_param)
    {
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());
        RenderView(hash_param);
        yield break;
    }

    /// <summary>
    /// The list item's name carries the captured dragon's owner uid.
    /// </summary>
    public IEnumerator action__d_capture_list_item(Hashtable hash_param)
    {
        Transform button = (Transform)hash_param["button"];
        long uid = long.Parse(Util.GetParamList(button.name)[0]);
        m_jail_detail = JailModel.GetJailDetail(uid);
        AddParam(hash_param, "jail_detail", m_jail_detail);
        RenderView(hash_param);
        yield break;
    }

    public IEnumerator action_detail_back_btn(Hashtable hash_param)
    {
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_refresh_jail_brief_list"), new Hashtable());
        RenderView(hash_param);
        yield break;
    }

    public IEnumerator action_refresh_jail_brief_list(Hashtable hash_param)
    {
        AddJailPage(hash_param, false);
        RenderView(hash_param);
        yield break;
    }

    /// <summary>
    /// "hero_uid" is the owner of the dragon whose detail is drawn anew.
    /// </summary>
    public IEnumerator action_refresh_jail_detail(Hashtable hash_param)
    {
        m_jail_detail = JailModel.GetJailDetail((long)hash_param["hero_uid"]);
        AddParam(hash_param, "jail_detail", m_jail_detail);
        RenderView(hash_param);
        yield break;
    }

    /// <summary>
    /// Sets the dragon of the detail page free; the list is shown again once the server agrees.
    /// </summary>
    public IEnumerator action_release_hero_btn(Hashtable hash_param)
    {
        RenderView(hash_param);
        MdNetParam mdnp = DragonModel.RequestDragonRelease(m_jail_detail.m_uid);
        yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));
        if (NetProtocol.GetErrCode(mdnp, true) != 0)
        {
            yield break;
        }
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_refresh_jail_brief_list"), new Hashtable());
    }

    public IEnumerator action_execute_hero_btn(Hashtable hash_param)
    {
        RenderView(hash_param);
        Hashtable map = new Hashtable();
        map.Add("page_state", (int)JAIL_EXECUTE_PAGE_STATE.JAIL_EXECUTE_PAGE);
        map.Add("jail_detail", m_jail_detail);
        MsgManager.Broadcast(MsgHelper.Action("JailExecutePop", "action_open"), map);
        yield break;
    }

    /// <summary>
    /// The list page: the captured dragons, the highest-levelled of them for the title.
    /// </summary>
    private void AddJailPage(Hashtable hash_param, bool re_pos)
    {
        AddParam(hash_param, "page_status", (int)JAIL_PAGE_STATUS.PAGE_JAILVIEW);
        List<JailBrief> jail_brief_list = JailModel.GetJailBriefList();
        AddParam(hash_param, "jail_brief_list", jail_brief_list);
        AddParam(hash_param, "max_level_hero", JailModel.GetMaxLevelDragon());
        AddParam(hash_param, "re_pos", re_pos);
    }
}
