/*
 * Controls a reward popup that shows either a bounty reward (page_state 1) or a goal-stage reward
 * (page_state 0). action_open checks BountyModel, picks the reward list for the chosen page, and
 * passes the brief and page_state to the view through AddParam and RenderView. Any other input
 * makes the window close itself. The list kept in m_reward_list is read later by
 * PlayCollectEffect, so each confirm button plays the collect effect from its own screen position
 * before broadcasting the close.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class BountyRewardCtl : WindowBaseCtl
{
    /// <summary>
    /// Rewards of the page last opened; replaced on every open and used as the payload of the
    /// collect effect.
    /// </summary>
    private List<Reward> m_reward_list = new List<Reward>();

    public BountyRewardCtl()
    {
    }

#region init
    IEnumerator action_init(Hashtable hash_param)
    {
        yield return StartCoroutine(base.action_init(hash_param));
    }
#endregion

    public override IEnumerator action_open(Hashtable hash_param)
    {
        yield return StartCoroutine(base.action_open(hash_param));
        // With no bounty the window closes at once and nothing is rendered.
        if (!BountyModel.HasBounty())
        {
            MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());
            yield break;
        }

        MusicManager.Play(Enum_Music.taskwanc.ToString());

        int page_state = -1;
        // Reset first so that a close path below keeps no list from an earlier open.
        m_reward_list = new List<Reward>();
        if (hash_param.ContainsKey("page_state"))
        {
            page_state = (int)hash_param["page_state"];
            if (page_state == 1) //bounty reward
            {
                BountyBrief bounty_brief = (BountyBrief)hash_param["bounty_brief"];
                m_reward_list = bounty_brief.m_reward_list;

                AddParam(hash_param, "bounty_brief", bounty_brief);
                AddParam(hash_param, "page_state", page_state);
                RenderView(hash_param);
            }
            else if (page_state == 0) //goal reward
            {
                GoalBrief goal_brief = (GoalBrief)hash_param["goal_brief"];
                // Goal rewards are stored per stage, and the list at m_finish_stage_idx is the one
                // just earned; for example, index 2 picks the third stage's rewards.
                m_reward_list = goal_brief.m_reward_list[goal_brief.m_finish_stage_idx];
                // is_last is passed through unchecked; the view casts it to bool, so the caller
                // must supply it for goal pages.
                AddParam(hash_param, "is_last", hash_param["is_last"]);

                AddParam(hash_param, "goal_brief", goal_brief);
                AddParam(hash_param, "page_state", page_state);
                RenderView(hash_param);
            }
            else
            {
                MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());
            }
        }
        else
        {
            MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());
        }
    }

    public override IEnumerator action_close(Hashtable hash_param)
    {
        yield return StartCoroutine(base.action_close(hash_param));
        RenderView(hash_param);
        // Cleared on every close path, since all the button actions end in action_close.
        PopTipsCtl.PopTipsShowing = false;
    }

    void PlayCollectEffect(Hashtable map)
    {
        Transform button_trans = (Transform)map["button"];
        // The button's world position is projected through the UI camera to screen space, which is
        // where the collect effect starts.
        Vector3 break_pos = UICameraManeger.GetInstance().GetUICamera().WorldToScreenPoint(button_trans.position);
        CollectEffectParam collect_param = EffectModel.GetSimpleCollectParam(break_pos, m_reward_list);

        Hashtable param = new Hashtable();
        param.Add("collect_effect_parma", collect_param);
        param.Add("play_sound", true);
        MsgManager.Broadcast(MsgHelper.Action("Effect", "action_collect_effect"), param);
    }

    public IEnumerator action_close_btn(Hashtable hash_param)
    {
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());
        RenderView(hash_param);
        yield break;
    }

    public IEnumerator action_check_bounty_btn(Hashtable hash_param)
    {
        PlayCollectEffect(hash_param);

        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());
        // After the close, the Bounty window is opened with empty parameters.
        MsgManager.Broadcast(MsgHelper.Action("Bounty", "action_open"), new Hashtable());
        RenderView(hash_param);
        yield break;
    }

    public IEnumerator action_next_bounty_btn(Hashtable hash_param)
    {
        PlayCollectEffect(hash_param);
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());
        RenderView(hash_param);
        yield break;
    }

    public IEnumerator action_ok_bounty_btn(Hashtable hash_param)
    {
        PlayCollectEffect(hash_param);
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());
        RenderView(hash_param);
        yield break;
    }
}
