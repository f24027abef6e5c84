/*
 * Drives a skill point window for three skill kinds: hero skills (type 0), monster skills (type 1)
 * and dragon skills (any other type), the last two optionally tied to a plan id. action_open
 * copies the caller's skill detail into fields and into the render table. The add and subtract
 * actions change a pending point count and broadcast action_refresh_window, which renders the new
 * total. action_add_skill_btn sends a one-point upgrade request, reads the skill lists again,
 * broadcasts the skills it reports, and reopens this window with the new detail and an effect
 * flag.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class HeroSkillAddCtl : WindowBaseCtl
{
    /// <summary>
    /// Detail of the skill on screen, replaced on each open and read by every other action, so
    /// those actions expect a completed open first.
    /// </summary>
    private HeroSkillDetail m_skill_detail;
    /// <summary>
    /// Set once an upgrade request has been sent; action_topright_button hands the value to the
    /// view and then clears it.
    /// </summary>
    private bool m_is_add_skill;
    /// <summary>
    /// 0 is hero, 1 is monster, and any other value is dragon, as the branches in
    /// action_add_skill_btn read it.
    /// </summary>
    private int m_skill_type;
    /// <summary>
    /// Zero selects the player's own monster or dragon skill lists; any other value selects that
    /// plan's lists through CombatModeModel.
    /// </summary>
    private int m_plan_id;
    /// <summary>
    /// Points queued on top of the skill's current level; reset to 0 on every open.
    /// </summary>
    private int m_add_point;

    public override IEnumerator action_open(Hashtable hash_param)
    {
        yield return StartCoroutine(base.action_open(hash_param));

        if (false == this.gameObject.activeSelf)
        {
            this.gameObject.SetActive(true);
        }

        // Starts from the dragon plan id and is overridden by a plan_id in the table, which
        // action_add_skill_btn always passes when it reopens the window.
        m_plan_id = DragonModel.GetDragonPlanId();
        if (hash_param.ContainsKey("plan_id"))
        {
            m_plan_id = (int)hash_param["plan_id"];
        }

        // Without a skill detail the window closes itself and nothing is rendered.
        if (false == hash_param.ContainsKey("skill_detail"))
        {
            MsgManager.Broadcast(MsgHelper.Action("HeroSkillAdd", "action_close"));
            yield break;
        }

        // skill_type is cast without a key check, so any caller that passes skill_detail must pass
        // skill_type too.
        m_skill_type = (int)hash_param["skill_type"];
        m_skill_detail = (HeroSkillDetail)(hash_param["skill_detail"]);
        m_add_point = 0;
        // Defaults to false; action_add_skill_btn passes true when it reopens the window after an
        // upgrade.
        bool show_effect = false;
        if (hash_param.ContainsKey("show_effect"))
        {
            show_effect = (bool)hash_param["show_effect"];
        }

        AddParam(hash_param, "show_effect", show_effect);
        AddParam(hash_param, "add_point", m_add_point);
        // With no pending points cur_point equals the skill's level, e.g. a skill at 3 gives
        // cur_point 3.
        AddParam(hash_param, "cur_point", (m_add_point + m_skill_detail.m_brief.m_cur_point));
        AddParam(hash_param, "skill_detail", m_skill_detail);
        AddParam(hash_param, "skill_type", m_skill_type);

        RenderView(hash_param);
    }

    public override IEnumerator action_close(Hashtable hash_param)
    {
        ClearParam(hash_param);

        RenderView(hash_param);

        yield break;
    }

    IEnumerator action_topright_button(Hashtable hash_param)
    {
        ClearParam(hash_param);
        AddParam(hash_param, "is_add_skill", m_is_add_skill);
        m_is_add_skill = false;

        RenderView(hash_param);

        yield break;
    }

    IEnumerator action_point_subtract(Hashtable hash_param)
    {
        Hashtable param = new Hashtable();

        // Subtracting at zero leaves the count at 0, so the view never receives a negative pending
        // value.
        m_add_point--;
        if (m_add_point < 0) m_add_point = 0;
        MsgManager.Broadcast(MsgHelper.Action("HeroSkillAdd", "action_refresh_window"));

        yield break;
    }

    IEnumerator action_point_add(Hashtable hash_param)
    {
        Hashtable param = new Hashtable();

        // Pending points are capped so the displayed level stays within the skill's top level,
        // not at the player's remaining points.
        m_add_point++;
        // With top 10 and current 7 the limit is 3, so a fourth press raises the count to 4 and is
        // pulled back to 3.
        if (m_add_point > m_skill_detail.m_brief.m_top_point - m_skill_detail.m_brief.m_cur_point)
        {
            m_add_point = m_skill_detail.m_brief.m_top_point - m_skill_detail.m_brief.m_cur_point;
        }
        MsgManager.Broadcast(MsgHelper.Action("HeroSkillAdd", "action_refresh_window"));

        yield break;
    }

    IEnumerator action_refresh_window(Hashtable hash_param)
    {
        // Only the two point values are updated; with level 7 and 2 pending, the view gets
        // add_point 2 and cur_point 9.
        AddParam(hash_param, "add_point", m_add_point);
        AddParam(hash_param, "cur_point", (m_add_point + m_skill_detail.m_brief.m_cur_point));

        RenderView(hash_param);

        yield break;
    }

    IEnumerator action_add_skill_btn(Hashtable hash_param)
    {
        ClearParam(hash_param);

        MdNetParam req;
        // The list read before the request is kept so it can be compared with the list read
        // afterwards.
        List<HeroSkillBrief> brief_list = null;
        if (m_skill_type == 0)
        {
            brief_list = HeroSkillModel.GetHeroSkillBriefList();
            // Every branch passes the constant 1 and the skill's current level; m_add_point is not
            // passed to any request.
            req = HeroSkillModel.RequestSkillUpgrade(m_skill_detail.m_brief.m_id, 1, m_skill_detail.m_brief.m_cur_point, brief_list);
        }
        else if (m_skill_type == 1)
        {
            if (m_plan_id == 0)
            {
                brief_list = HeroSkillModel.GetMonsterSkillBriefList();
                req = HeroSkillModel.RequestMonsterSkillUpgrade(m_skill_detail.m_brief.m_id, 1, m_skill_detail.m_brief.m_cur_point, brief_list);
            }
            else
            {
                brief_list = CombatModeModel.GetMonsterSkillBriefListByPlanId(m_plan_id);
                // Plan requests pass 1 as the second argument for monster skills and 0 for dragon
                // skills.
                req = HeroSkillModel.RequestPlanSkillUpgrade(m_plan_id, 1, m_skill_detail.m_brief.m_id, 1, m_skill_detail.m_brief.m_cur_point, brief_list);
            }
        }
        else
        {
            if (m_plan_id == 0)
            {
                brief_list = HeroSkillModel.GetDragonSkillBriefList();
                req = HeroSkillModel.RequestDragonSkillUpgrade(m_skill_detail.m_brief.m_id, 1, m_skill_detail.m_brief.m_cur_point, brief_list);
            }
            else
            {
                brief_list = CombatModeModel.GetDragonSkillBriefListByPlanId(m_plan_id);
                req = HeroSkillModel.RequestPlanSkillUpgrade(m_plan_id, 0, m_skill_detail.m_brief.m_id, 1, m_skill_detail.m_brief.m_cur_point, brief_list);
            }
        }

        // AsyncRequest is not awaited, so the reads below run straight after the request is sent.
        NetProtocol.AsyncRequest(req);

        List<HeroSkillBrief> new_brief_list = null;
        Hashtable param = new Hashtable();
        HeroSkillDetail new_skill_detail;

        if (m_skill_type == 0)
        {
            new_brief_list = HeroSkillModel.GetHeroSkillBriefList();
            // The new detail comes from the same source the request used, looked up by show id.
            new_skill_detail = HeroSkillModel.GetHeroSkillDetail(m_skill_detail.m_brief.m_show_id);
        }
        else if (m_skill_type == 1)
        {
            if (m_plan_id == 0)
            {
                new_brief_list = HeroSkillModel.GetMonsterSkillBriefList();
                new_skill_detail = HeroSkillModel.GetMonsterSkillDetail(m_skill_detail.m_brief.m_show_id);
            }
            else
            {
                new_brief_list = CombatModeModel.GetMonsterSkillBriefListByPlanId(m_plan_id);
                new_skill_detail = CombatModeModel.GetPlanMonsterSkillDetail(m_plan_id, m_skill_detail.m_brief.m_show_id);
            }
           
        }
        else
        {
            if (m_plan_id == 0)
            {
                new_brief_list = HeroSkillModel.GetDragonSkillBriefList();
                new_skill_detail = HeroSkillModel.GetDragonSkillDetail(m_skill_detail.m_brief.m_show_id);
            }
            else
            {
                new_brief_list = CombatModeModel.GetDragonSkillBriefListByPlanId(m_plan_id);
                new_skill_detail = CombatModeModel.GetPlanDragonSkillDetail(m_plan_id, m_skill_detail.m_brief.m_show_id);
            }
        }
        // Compares the lists from before and after the request around the upgraded skill's id; a
        // null result sends no broadcasts.
        List<HeroSkillBrief> unlock_brief_list = HeroSkillModel.GetUnlockSkillList(brief_list, new_brief_list, new_skill_detail.m_brief.m_id);
        if (null != unlock_brief_list)
        {
            for (int i = 0; i < unlock_brief_list.Count; i++)
            {
                Hashtable brief_map = new Hashtable();
                brief_map.Add("id", unlock_brief_list[i].m_id);
                brief_map.Add("show_id", unlock_brief_list[i].m_show_id);
                // is_unlock is false for the upgraded skill itself and true for every other skill
                // in the result.
                brief_map.Add("is_unlock", (unlock_brief_list[i].m_id != m_skill_detail.m_brief.m_id));

                MsgManager.Broadcast(MsgHelper.Action("refresh", "hero_skill_point"), brief_map);                
            }
        }

        // Reopening with the fresh detail, show_effect true and the current plan id makes
        // action_open reset pending points to 0 and play the effect.
        param.Clear();
        param.Add("skill_type", m_skill_type);
        param.Add("skill_detail", new_skill_detail);
        param.Add("show_effect", true);
        param.Add("plan_id", m_plan_id);

        MsgManager.Broadcast(MsgHelper.Action("HeroSkillAdd", "action_open"), param);
        MusicManager.Play(Enum_Music.herojiadian.ToString());

        // Set after the reopen broadcast, so the next top-right close passes true to the view.
        m_is_add_skill = true;

        yield break;
    }

    IEnumerator action_help_btn(Hashtable hash_param)
    {
        Hashtable map = new Hashtable();
        // Type 0 uses the skill help source, the DRAGON enum value uses the dragon source, and any
        // other value uses the monster source.
        if (m_skill_type == 0)
        {
            map.Add("src_type", (int)HELP_INFO_SRC_TYPE.SKILL);

        }
        else if (m_skill_type == (int)SKILL_TYPE.DRAGON)
        {
            map.Add("src_type", (int)HELP_INFO_SRC_TYPE.DRAGON_SKILL);
        }
        else
        {
            map.Add("src_type", (int)HELP_INFO_SRC_TYPE.MONSTER_SKILL);
        }
        // The id is added as a long and the level as the skill's current point.
        map.Add("id", (long)m_skill_detail.m_brief.m_id);
        map.Add("lv", m_skill_detail.m_brief.m_cur_point);
        MsgManager.Broadcast(MsgHelper.Action("HelpInfo", "action_open"), map);

        yield break;
    }

}
