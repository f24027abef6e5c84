using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Controller of the dragon's popup. PopTipsCtl opens it when the server flags the dragon's unlock
/// (svr_login dragon_unlock_flag), PopTipsHelper with "is_unlock". The page comes from the
/// dragon's state: 1 unlocked, 2 the server has no dragons yet, 3 the unlock's requirements
/// (game_dragon a9) with the buttons that unlock it, for resources and time or for gems.
/// </summary>
public class DragonPopCtl : WindowBaseCtl
{
    private const int STATUS_UNLOCK = 1;
    private const int STATUS_SVR_LOCK = 2;
    private const int STATUS_CAN_UNLOCK = 3;

    private CheckRequirement m_check_result;

    public override IEnumerator action_open(Hashtable hash_param)
    {
        yield return StartCoroutine(base.action_open(hash_param));

        int status = STATUS_CAN_UNLOCK;
        if ((hash_param.ContainsKey("is_unlock") && (bool)hash_param["is_unlock"]) || DragonModel.IsSelfDragonUnlock())
        {
            status = STATUS_UNLOCK;
        }
        else if (!DragonModel.IsSvrDragonUnlock())
        {
            status = STATUS_SVR_LOCK;
        }
        else
        {
            m_check_result = DragonModel.GetDragonUnlockRequirement();
            AddParam(hash_param, "check_result", m_check_result);
        }

        AddParam(hash_param, "status", status);
        RenderView(hash_param);
    }

    public override IEnumerator action_close(Hashtable hash_param)
    {
        RenderView(hash_param);
        yield break;
    }

    IEnumerator action_close_btn(Hashtable hash_param)
    {
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), null);
        yield break;
    }

    IEnumerator action_ok_btn(Hashtable hash_param)
    {
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), null);
        yield break;
    }

    /// <summary>
    /// Unlocks with the requirements' resources, over the requirements' time.
    /// </summary>
    IEnumerator action_unlock_btn(Hashtable hash_param)
    {
        yield return StartCoroutine(RequestUnlock(false, 0));
    }

    /// <summary>
    /// Unlocks at once for the gems shown on the button.
    /// </summary>
    IEnumerator action_instant_unlock_btn(Hashtable hash_param)
    {
        yield return StartCoroutine(RequestUnlock(true, m_check_result.m_max_gem_cost));
    }

    private IEnumerator RequestUnlock(bool instant, long cost)
    {
        MdNetParam mdnp = DragonModel.RequestDragonUnlock(instant, cost);
        yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));

        if (NetProtocol.GetErrCode(mdnp, true) == 0)
        {
            //刷新ui界面
            MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_open"), new Hashtable());
        }
    }
}
