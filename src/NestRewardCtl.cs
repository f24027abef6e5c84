/*
 * Controller for a reward list window. On open it reads the required reward_list and an optional
 * show_reward_num flag, which falls back to false on every open where it is absent, and hands both
 * to the view. Closing clears the parameters before rendering, and the ok button asks this
 * window's plugin to close.
 */
using System.Collections;
using System.Collections.Generic;

public class NestRewardCtl : WindowBaseCtl
{
    bool m_show_reward_num = false;
    List<Reward> m_reward_list = new List<Reward>();

    public NestRewardCtl()
    {

    }

    public override IEnumerator action_open(Hashtable hash_param)
    {
        yield return StartCoroutine(base.action_open(hash_param));
        m_reward_list = (List<Reward>)hash_param["reward_list"];

        m_show_reward_num = false;
        if(hash_param.ContainsKey("show_reward_num"))
            m_show_reward_num = (bool)hash_param["show_reward_num"];

        AddParam(hash_param,"reward_list",m_reward_list);
        AddParam(hash_param, "show_reward_num", m_show_reward_num);
        RenderView(hash_param);
    }

    public override IEnumerator action_close(Hashtable hash_param)
    {
        ClearParam(hash_param);
        RenderView(hash_param);
        yield break;
    }

    IEnumerator action_ok_btn(Hashtable hash_param)
    {
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());
        yield break;      
    }
}
