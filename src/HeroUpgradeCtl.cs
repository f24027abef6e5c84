/*
 * Controls the lord level-up window. action_open collects the levels gained from the user's level
 * up to the highest available level, sums skill points and the force gain per level from the lord
 * exp table, removes the first lord skill point reward, and renders the totals. Both buttons
 * request the reward for m_target_lv and, on success, fire tracking events for the gained levels,
 * then reopen the window if another level-up is possible or close it. The ok button can first play
 * a collect effect on the map scenes, and the other button opens the Lord window.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class HeroUpgradeCtl : WindowBaseCtl
{
    /// <summary>
    /// Rewards from the last open, used as the items of the collect effect.
    /// </summary>
    List<Reward> m_reward_list;
    /// <summary>
    /// Every level reached in this open; going from 12 to 15 stores 13, 14 and 15.
    /// </summary>
    List<int> m_level_up_levels;
    /// <summary>
    /// Sent by both buttons as the level whose reward is collected.
    /// </summary>
    int m_target_lv;
    public static void Init()
    {
    }

    public override IEnumerator action_open(Hashtable hash_param)
    {
        MusicManager.StartPlayProminentMusic(Enum_Music.heroshengji.ToString(), 0.5f, 0.5f);

        if (false == this.gameObject.activeSelf)
        {
            this.gameObject.SetActive(true);
        }

        m_level_up_levels = new List<int>();
        int old_lv = UserData.GetUserLevel();
        m_target_lv = PlayerModel.GetAvailableMaxLevel();

        int skill_point = 0;
        long force_num = 0L;

        List<Reward> reward_list = PlayerModel.GetLevelUpToTargetLevelReward(m_target_lv);
        // Only the first LORD_SKILL_POINT reward is removed; the loop stops at once, so the index
        // shift caused by RemoveAt is never read.
        for (int i = 0; i < reward_list.Count; i++)
        {
            if (reward_list[i].m_type == (int)REWARD_TYPE.LORD_SKILL_POINT)
            {
                reward_list.RemoveAt(i);
                break;
            }
        }
        m_reward_list = reward_list;

        for (int i = old_lv; i < m_target_lv; i++)
        {
            m_level_up_levels.Add(i + 1);
            int delta_skill_point = HeroModel.GetNextLevelSkillPoint(i);
            skill_point += delta_skill_point;

            GameBaseData.LordExp cur_lord_exp = new GameBaseData.LordExp(); ;
            GameBaseData.LordExp next_lord_exp = new GameBaseData.LordExp(); ;
            // When either exp row is missing that level adds nothing to force_num; the MaxValue
            // start value is only replaced, never summed.
            long cur_force = long.MaxValue;

            if (GameData.TryGetLordExpById(i, ref cur_lord_exp)
             && GameData.TryGetLordExpById(i + 1, ref next_lord_exp))
            {
                // A level's force is the next row's a2 minus the current row's a2, e.g. 1200 and
                // 1500 add 300.
                cur_force = next_lord_exp.a2 - cur_lord_exp.a2;
                force_num += cur_force;
            }
        }
        AddParam(hash_param, "level", m_target_lv);

        AddParam(hash_param, "reward_list", reward_list);
        AddParam(hash_param, "skill_point", skill_point);
        AddParam(hash_param, "force", force_num);
        AddParam(hash_param, "moretimes", false);
        // Remaining points shown in the view include the skill points gained in this level-up.
        AddParam(hash_param, "remain_point", UserData.GetLordRemainPoint() + skill_point);

        // Stays true until action_close resets it.
        PlayerModel.UpgradeShowing = true;
        RenderView(hash_param);
        yield break;
    }

    public override IEnumerator action_close(Hashtable hash_param)
    {
        ClearParam(hash_param);

        PlayerModel.UpgradeShowing = false;
        RenderView(hash_param);
        yield break;
    }

    IEnumerator action_ok_btn(Hashtable hash_param)
    {
        MdNetParam mdnp = PlayerModel.RequestCollectLevelUpReward(m_target_lv);
        // The mask opens before the request and is closed below whether or not the request
        // succeeds.
        MsgManager.Broadcast(MsgHelper.Action("Mask", "action_open"));
        yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));
        int error_code = NetProtocol.GetErrCode(mdnp,true);
        if (error_code == 0)
        {
            CheckLordLevel();
            MsgManager.Broadcast(MsgHelper.Action("refresh", "action_player_exp_update"));
            // When another level-up is possible, action_open runs again and recomputes everything
            // from the new user level.
            if (false == PlayerModel.CanLevelUp())
            {
                if ((SceneManager.GetCurScene() == "FreeMap" || SceneManager.GetCurScene() == "WorldMap"))
                {
                    EffectModel.m_is_playing_tween = true;
                    // The collect effect starts after a half-second wait, with
                    // EffectModel.m_is_playing_tween set first.
                    yield return new WaitForSeconds(0.5f);
                    PlayCollectEffect(hash_param);
                }
                MsgManager.Broadcast(MsgHelper.Action("HeroUpgrade", "action_close"));
            }
            else
            {
                MsgManager.Broadcast(MsgHelper.Action("HeroUpgrade", "action_open"));
            }
        }
        MsgManager.Broadcast(MsgHelper.Action("Mask", "action_close"));
        yield break;
    }

    void PlayCollectEffect(Hashtable map)
    {
        // The table must hold a Transform under "button"; its screen position is where the collect
        // effect starts.
        Transform targetTr = (Transform)map["button"];

        Vector3 vector3 = UICameraManeger.GetInstance().GetUICamera().WorldToScreenPoint(targetTr.position);
        CollectEffectParam pm = EffectModel.GetSimpleCollectParam(vector3, m_reward_list);

        Hashtable map2 = new Hashtable();
        map2.Add("collect_effect_parma", pm);
        map2.Add("play_sound", (true));
        MsgManager.Broadcast(MsgHelper.Action("Effect", "action_collect_effect"), map2);
    }

    IEnumerator action_fenpei_btn(Hashtable hash_param)
    {
        // Waits half a second before the request; unlike the ok button, no mask is opened.
        yield return new WaitForSeconds(0.5f);
        MdNetParam mdnp = PlayerModel.RequestCollectLevelUpReward(m_target_lv);
        yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));
        int error_code = NetProtocol.GetErrCode(mdnp, true);
        if (error_code == 0)
        {
            CheckLordLevel();
            MsgManager.Broadcast(MsgHelper.Action("refresh", "action_player_exp_update"));
            if (false == PlayerModel.CanLevelUp())
            {
                MsgManager.Broadcast(MsgHelper.Action("HeroUpgrade", "action_close"));
                Hashtable data = new Hashtable();
                data.Add("top", true);
                data.Add("status", 1);
                MsgManager.Broadcast(MsgHelper.Action("Lord", "action_open"), data);
            }
            else
            {
                MsgManager.Broadcast(MsgHelper.Action("HeroUpgrade", "action_open"));
            }
        }
    }

    void CheckLordLevel()
    {
        // Every gained level is checked, so going from 14 to 21 fires both the level 15 and level
        // 20 events.
        foreach (var item in m_level_up_levels)
        {
            switch (item)
            {
                case 20:
                    KochavaUtil.TrackAction(MATEvent.USER_20);
                    break;
                case 15:
                    KochavaUtil.TrackAction(MATEvent.USER_15);
                    break;
                default:
                    break;
            }
        }
    }

    static void CloseAllWindow()
    {
        MdUtil.CloseAllWindow();
    }
}
