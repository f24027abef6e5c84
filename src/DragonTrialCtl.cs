using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Controller of the dragon trial (DragonTrialView), which the event list's enter button opens:
/// the trial's monster and the player's shards and free attacks from svr_trial. A tap on the
/// trial's background attacks the monster once, in the trial's mode (normal or rage); each attack
/// wins the next reward of the monster's list. The shards' button opens the shard shop; the rage
/// switch changes the trial's mode.
/// </summary>
public class DragonTrialCtl : WindowBaseCtl
{
    public override IEnumerator action_open(Hashtable hash_param)
    {
        yield return StartCoroutine(base.action_open(hash_param));

        if (!DragonTrialModel.CheckDragonTrialHasInit())
        {
            MdNetParam mdnp = DragonTrialModel.RequestDragonTrialInit();
            yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));
            if (NetProtocol.GetErrCode(mdnp, true) != 0)
            {
                MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), null);
                yield break;
            }
        }

        AddParam(hash_param, "monster", GetMonster());
        AddParam(hash_param, "base_info", DragonTrialModel.GetDragonTrialBaseInfo());
        RenderView(hash_param);
    }

    public override IEnumerator action_close(Hashtable hash_param)
    {
        RenderView(hash_param);
        yield break;
    }

    /// <summary>
    /// The view sends the rewards won to the collect effect; then the window closes.
    /// </summary>
    IEnumerator action_back_btn(Hashtable hash_param)
    {
        RenderView(hash_param);
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), null);
        yield break;
    }

    /// <summary>
    /// One attack more: key1 is the attack count to reach, as far as the shards and free attacks
    /// allow. The view plays the hit with the reward it won.
    /// </summary>
    IEnumerator action_trial_bg(Hashtable hash_param)
    {
        DragonTrialMonster monster = GetMonster();
        if (monster.m_has_lucky_bag)
        {
            yield break;
        }
        int attack_times = DragonTrialModel.CurrentAttackTimes(monster.m_cur_attack_times + 1);
        if (attack_times <= monster.m_cur_attack_times)
        {
            yield break;
        }

        MdNetParam mdnp = DragonTrialModel.RequestAttackMonster(DragonTrialModel.GetDragonTrialStatus(), attack_times);
        yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));
        if (NetProtocol.GetErrCode(mdnp, true) != 0)
        {
            yield break;
        }

        monster = GetMonster();
        AddParam(hash_param, "monster", monster);
        AddParam(hash_param, "base_info", DragonTrialModel.GetDragonTrialBaseInfo());
        AddParam(hash_param, "cur_reward", monster.m_cur_reward);
        RenderView(hash_param);
    }

    /// <summary>
    /// The shard shop, which calls back once shards were got; the view hides the button meanwhile.
    /// </summary>
    IEnumerator action_get_dragonshard_btn(Hashtable hash_param)
    {
        Hashtable map = new Hashtable();
        map.Add("callback", MsgHelper.Action(m_cur_plugin, "action_get_dragonshard_btn_callback"));
        MsgManager.Broadcast(MsgHelper.Action("DragonShardBuy", "action_open"), map);
        RenderView(hash_param);
        yield break;
    }

    IEnumerator action_get_dragonshard_btn_callback(Hashtable hash_param)
    {
        AddParam(hash_param, "base_info", DragonTrialModel.GetDragonTrialBaseInfo());
        RenderView(hash_param);
        yield break;
    }

    IEnumerator action_violent_btn(Hashtable hash_param)
    {
        int cur_times = DragonTrialModel.GetDragonTrialMonsterInfo().m_cur_attack_times;
        yield return StartCoroutine(ChangeMode(hash_param, DragonTrialModel.RequestViolentMode(cur_times)));
    }

    IEnumerator action_normal_btn(Hashtable hash_param)
    {
        int cur_times = DragonTrialModel.GetDragonTrialMonsterInfo().m_cur_attack_times;
        yield return StartCoroutine(ChangeMode(hash_param, DragonTrialModel.RequestNormalMode(cur_times)));
    }

    /// <summary>
    /// The mode's request: the view covers the tapped button while it runs (request_step 0, then
    /// 1), then draws the monster and the costs of the new mode (2).
    /// </summary>
    private IEnumerator ChangeMode(Hashtable hash_param, MdNetParam mdnp)
    {
        AddParam(hash_param, "action_param", new Hashtable(hash_param));
        AddParam(hash_param, "request_step", 0);
        PreRenderView(hash_param);
        yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));
        AddParam(hash_param, "request_step", 1);
        PreRenderView(hash_param);
        if (NetProtocol.GetErrCode(mdnp, true) != 0)
        {
            yield break;
        }
        AddParam(hash_param, "request_step", 2);
        AddParam(hash_param, "monster", GetMonster());
        AddParam(hash_param, "base_info", DragonTrialModel.GetDragonTrialBaseInfo());
        RenderView(hash_param);
    }

    /// <summary>
    /// The monster with the rewards its attacks so far have won, the last of them as m_cur_reward.
    /// </summary>
    private DragonTrialMonster GetMonster()
    {
        DragonTrialMonster monster = DragonTrialModel.GetDragonTrialMonsterInfo();
        monster.m_reward_list = new List<Reward>();
        if (monster.m_total_reward_list != null)
        {
            int won = Mathf.Min(monster.m_cur_attack_times, monster.m_total_reward_list.Count);
            monster.m_reward_list = monster.m_total_reward_list.GetRange(0, won);
            if (won > 0)
            {
                monster.m_cur_reward = monster.m_total_reward_list[won - 1];
            }
        }
        return monster;
    }
}
