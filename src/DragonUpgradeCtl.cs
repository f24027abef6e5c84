/*
 * Drives the dragon level-up window. action_open asks DragonModel for the current level and the
 * highest level now reachable, then gathers the rewards and skill points for every level in
 * between, stores them in the hash and hands it to RenderView. The confirm and fenpei buttons both
 * wait for the unlock animation and send the collect request for m_target_lv. On success they
 * report milestone levels and broadcast a refresh. If DragonModel.CanLevelUp still returns true,
 * the window re-opens itself for the next batch; otherwise it closes, with the confirm path
 * possibly playing a reward fly-out and the fenpei path opening DragonSkill.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 巨龙升级窗口
/// </summary>
public class DragonUpgradeCtl : WindowBaseCtl
{
    /// <summary>
    /// Set true in action_open and false in action_close, alongside DragonModel.UpgradeShowing.
    /// </summary>
    private static bool is_open = false;

    private List<Reward> m_reward_list;
    private int m_target_lv;
    /// <summary>
    /// Levels passed in this upgrade, rebuilt on each open and read by CheckDragonLevel after a
    /// successful collect.
    /// </summary>
    private List<int> m_level_up_levels;

    public DragonUpgradeCtl() : base()
    {
    }

    public static void Init()
    {

    }

    public override IEnumerator action_open(Hashtable hash_param)
    {
        //播放背景音乐
        MusicManager.StartPlayProminentMusic(Enum_Music.dragon_levelup.ToString(), 0.5f, 0.5f);

        //检测ui层是否打开
        if (gameObject.activeSelf == false)
        {
            gameObject.SetActive(true);
        }
        //读取巨龙等级信息
        int hero_lv = DragonModel.GetSelfDragonLevel();
        m_target_lv = DragonModel.GetAvailableMaxLevel();
        m_reward_list = DragonModel.GetLevelUpToTargetLevelReward(m_target_lv);
        //排除巨龙经验
        for (int i = 0; i < m_reward_list.Count; i++)
        {
            // Only the first DRAGON_EXP entry is removed, and the break ends the scan right after
            // the removal shifts the later items down.
            if (m_reward_list[i].m_type == (int)REWARD_TYPE.DRAGON_EXP)
            {
                m_reward_list.RemoveAt(i);
                break;
            }
        }

        m_level_up_levels = new List<int>();
        int skillPoint = 0;
        int monsterSkillPoint = 0;
        // Level i adds the points for going to i+1. For example, hero_lv 3 and m_target_lv 6
        // record levels 4, 5 and 6 and sum the points for i = 3, 4 and 5. If the dragon is already
        // at the target, the loop is skipped and both sums stay 0.
        for (int i = hero_lv; i < m_target_lv; i++)
        {
            m_level_up_levels.Add(i + 1);
            int temp_skill_point = HeroModel.GetNextLevelSkillPoint(i);
            skillPoint += DragonModel.GetNextLevelDragonSkillPoint(i);
            monsterSkillPoint += DragonModel.GetNextLevelMonsterSkillPoint(i);
        }

        AddParam(hash_param, "level", m_target_lv);
        AddParam(hash_param, "reward_list", m_reward_list);
        AddParam(hash_param, "skill_point", skillPoint);
        AddParam(hash_param, "monster_skill_point", monsterSkillPoint);
        // This controller always passes false, so the view shows its normal status with the
        // skill-point row.
        AddParam(hash_param, "moretimes", false);

        is_open = true;
        DragonModel.UpgradeShowing = true;
        //刷新ui界面
        RenderView(hash_param);
        yield break;
    }

    public override IEnumerator action_close(Hashtable hash_param)
    {
        ClearParam(hash_param);
        is_open = false;
        DragonModel.UpgradeShowing = false;
        //刷新ui界面
        RenderView(hash_param);
        yield break;
    }

    /// <summary>
    /// 确定按钮事件
    /// </summary>
    private IEnumerator action_ok_btn(Hashtable hash_param)
    {
        //等待解锁动画结束
        yield return new WaitForSeconds(0.5f);

        MdNetParam mdnp = DragonModel.RequestCollectLevelUpReward(m_target_lv);
        yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));

        // A nonzero error code skips everything below and leaves the window open with the same
        // target level.
        int error_code = NetProtocol.GetErrCode(mdnp, true);
        if (error_code == 0)
        {
            CheckDragonLevel();
            MsgManager.Broadcast(MsgHelper.Action("refresh", "action_hero_exp_update"));

            // If more levels can still be gained, the window is opened again, which recomputes the
            // target, rewards and points from DragonModel.
            if (!DragonModel.CanLevelUp())
            {
                if (SceneManager.GetCurScene() == "FreeMap" || SceneManager.GetCurScene() == "WorldMap")
                {
                    // Only on FreeMap and WorldMap is the tween flag raised, followed by a
                    // half-second wait and the reward fly-out before the close.
                    EffectModel.m_is_playing_tween = true;
                    yield return new WaitForSeconds(0.5f);
                    PlayCollectEffect(hash_param);
                }
                //刷新ui界面
                MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"));
                yield break;
            }
            else
            {
                //刷新ui界面
                MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_open"));
            }
        }


        yield break;
    }

    //创建奖励飞向飞向目标点的效果
    private void PlayCollectEffect(Hashtable map)
    {
        // Needs the pressed button's Transform under "button" in the hash. Its world position is
        // turned into a screen point through the UI camera and used as the start of the collect
        // effect for m_reward_list.
        Transform t = map["button"] as Transform;
        Vector3 start_pos = UICameraManeger.GetInstance().GetUICamera().WorldToScreenPoint(t.position);
        CollectEffectParam p = EffectModel.GetSimpleCollectParam(start_pos, m_reward_list);

        Hashtable p_ht = new Hashtable();
        p_ht.Add("collect_effect_parma", p);
        p_ht.Add("play_sound", true);
        MsgManager.Broadcast(MsgHelper.Action("Effect", "action_collect_effect"), p_ht);
    }
    private IEnumerator action_fenpei_btn(Hashtable hash_param)
    {
        //等待解锁动画结束
        yield return new WaitForSeconds(0.5f);

        MdNetParam mdnp = DragonModel.RequestCollectLevelUpReward(m_target_lv);
        yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));

        int error_code = NetProtocol.GetErrCode(mdnp, true);
        if (error_code == 0)
        {
            CheckDragonLevel();
            MsgManager.Broadcast(MsgHelper.Action("refresh", "action_hero_exp_update"));

            if (!DragonModel.CanLevelUp())
            {
                // Unlike the confirm button, finishing here plays no fly-out; it closes the window
                // and opens DragonSkill with an empty hash.
                MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"));
                MsgManager.Broadcast(MsgHelper.Action("DragonSkill", "action_open"), new Hashtable());
                yield break;
            }
            else
            {
                //刷新ui界面
                MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_open"));
            }
        }


        yield break;
    }

    void CheckDragonLevel()
    {
        // Each gained level is checked, so a jump from 3 to 6 reports DRAGON_5 once, and any jump
        // that passes 18 reports DRAGON_18.
        foreach (int level in m_level_up_levels)
        {
            switch (level)
            {
                case 18:
                    KochavaUtil.TrackAction(MATEvent.DRAGON_18);
                    break;
                case 5:
                    KochavaUtil.TrackAction(MATEvent.DRAGON_5);
                    break;
                default:
                    break;
            }
        }
    }
    //关闭所有窗口
    private static void CloseAllWindow()
    {
        MdUtil.CloseAllWindow(string.Empty);
    }

}
