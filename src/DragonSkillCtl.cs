using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Controller of the dragon's skill trees (DragonSkillView): the dragon tree (tab 2) and the
/// monster tree (tab 1), of the dragon's own points (plan_id 0) or of a combat plan's. The
/// combat plans' skill button opens it with "plan_id", the dragon's window and the level-up
/// without; a tapped skill opens HeroSkillAdd on it, the reset button HeroResetSkill on the
/// tree shown.
/// </summary>
public class DragonSkillCtl : WindowBaseCtl
{
    private int m_plan_id = 0;
    private int m_skill_tree_tab = (int)SkillType.DRAGON;

    /// <summary>
    /// HeroSkillAdd reports each skill whose state an added point changed.
    /// </summary>
    public static void Init()
    {
        MsgManager.AddListener(MsgHelper.Action("refresh", "hero_skill_point"), MsgHelper.Action("DragonSkill", "action_refresh_skill_point"), false);
    }

    /// <summary>
    /// Opens on "tab_status" when given, else on the dragon tree while it has points to spend,
    /// then on the monster tree while that has, else on the dragon tree.
    /// </summary>
    public override IEnumerator action_open(Hashtable hash_param)
    {
        yield return StartCoroutine(base.action_open(hash_param));

        m_plan_id = 0;
        if (hash_param.ContainsKey("plan_id"))
        {
            m_plan_id = (int)hash_param["plan_id"];
        }
        List<HeroSkillBrief> dragon_skill_brief_list = GetSkillBriefList((int)SkillType.DRAGON);
        List<HeroSkillBrief> monster_skill_brief_list = GetSkillBriefList((int)SkillType.DRAGON_MONSTER_SKILL);

        if (hash_param.ContainsKey("tab_status"))
        {
            m_skill_tree_tab = (int)hash_param["tab_status"];
        }
        else if (dragon_skill_brief_list.Count > 0 && dragon_skill_brief_list[0].m_remain_point > 0)
        {
            m_skill_tree_tab = (int)SkillType.DRAGON;
        }
        else if (monster_skill_brief_list.Count > 0 && monster_skill_brief_list[0].m_remain_point > 0)
        {
            m_skill_tree_tab = (int)SkillType.DRAGON_MONSTER_SKILL;
        }
        else
        {
            m_skill_tree_tab = (int)SkillType.DRAGON;
        }

        AddParam(hash_param, "plan_id", m_plan_id);
        AddParam(hash_param, "tab_status", m_skill_tree_tab);
        if (dragon_skill_brief_list.Count > 0)
        {
            AddParam(hash_param, "skill_remain_point", dragon_skill_brief_list[0].m_remain_point);
        }
        if (monster_skill_brief_list.Count > 0)
        {
            AddParam(hash_param, "monster_remain_point", monster_skill_brief_list[0].m_remain_point);
        }
        AddParam(hash_param, "hero_skill_brief", m_skill_tree_tab == (int)SkillType.DRAGON ? dragon_skill_brief_list : monster_skill_brief_list);
        RenderView(hash_param);
    }

    public override IEnumerator action_close(Hashtable hash_param)
    {
        RenderView(hash_param);
        yield break;
    }

    IEnumerator action_close_btn(Hashtable hash_param)
    {
        RenderView(hash_param);
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), null);
        yield break;
    }

    IEnumerator action_skill_tab_btn(Hashtable hash_param)
    {
        m_skill_tree_tab = (int)SkillType.DRAGON;
        AddParam(hash_param, "hero_skill_brief", GetSkillBriefList(m_skill_tree_tab));
        RenderView(hash_param);
        yield break;
    }

    IEnumerator action_monster_skill_tab_btn(Hashtable hash_param)
    {
        m_skill_tree_tab = (int)SkillType.DRAGON_MONSTER_SKILL;
        AddParam(hash_param, "hero_skill_brief", GetSkillBriefList(m_skill_tree_tab));
        RenderView(hash_param);
        yield break;
    }

    /// <summary>
    /// "id" and "show_id" name the skill, "is_unlock" whether the added point unlocked it.
    /// </summary>
    IEnumerator action_refresh_skill_point(Hashtable hash_param)
    {
        AddParam(hash_param, "hero_skill_brief", GetSkillDetail((int)hash_param["show_id"]).m_brief);
        AddParam(hash_param, "is_unlock", (bool)hash_param["is_unlock"]);
        AddParam(hash_param, "type", m_skill_tree_tab);
        RenderView(hash_param);
        yield break;
    }

    IEnumerator action__d_tech_item(Hashtable hash_param)
    {
        Transform clicked_button = (Transform)hash_param["button"];
        int show_id = int.Parse(Util.GetParamList(clicked_button.name)[0]);

        Hashtable map = new Hashtable();
        map.Add("skill_type", m_skill_tree_tab);
        map.Add("skill_detail", GetSkillDetail(show_id));
        map.Add("plan_id", m_plan_id);
        MsgManager.Broadcast(MsgHelper.Action("HeroSkillAdd", "action_open"), map);
        yield break;
    }

    IEnumerator action_reset_skill_btn(Hashtable hash_param)
    {
        Hashtable map = new Hashtable();
        map.Add("skill_type", m_skill_tree_tab);
        map.Add("plan_id", m_plan_id);
        MsgManager.Broadcast(MsgHelper.Action("HeroResetSkill", "action_open"), map);
        yield break;
    }

    /// <summary>
    /// The tree of the skill type (SkillType.DRAGON or DRAGON_MONSTER_SKILL), of the plan shown.
    /// </summary>
    private List<HeroSkillBrief> GetSkillBriefList(int skill_type)
    {
        if (skill_type == (int)SkillType.DRAGON)
        {
            return m_plan_id == 0 ? HeroSkillModel.GetDragonSkillBriefList() : CombatModeModel.GetDragonSkillBriefListByPlanId(m_plan_id);
        }
        return m_plan_id == 0 ? HeroSkillModel.GetMonsterSkillBriefList() : CombatModeModel.GetMonsterSkillBriefListByPlanId(m_plan_id);
    }

    private HeroSkillDetail GetSkillDetail(int show_id)
    {
        if (m_skill_tree_tab == (int)SkillType.DRAGON)
        {
            return m_plan_id == 0 ? HeroSkillModel.GetDragonSkillDetail(show_id) : CombatModeModel.GetPlanDragonSkillDetail(m_plan_id, show_id);
        }
        return m_plan_id == 0 ? HeroSkillModel.GetMonsterSkillDetail(show_id) : CombatModeModel.GetPlanMonsterSkillDetail(m_plan_id, show_id);
    }
}
