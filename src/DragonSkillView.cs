/*
 * Drives a window with two skill trees on separate tabs: the dragon tree (status 2) and the
 * monster tree (status 1). Each tree sits in a scroll view made of item slots and connector lines,
 * and their lock state follows each HeroSkillBrief. view_init must run first to prepare the widget
 * container, tab groups and camera views. view_open then reads the plan id, remaining points and
 * tab status from its Hashtable and passes control to SetSkillTab or SetMonsterSkillTab, which
 * build the tree through SetHeroSkillTree and the InitDragonSkillItem coroutine.
 * view_refresh_skill_point redraws a single item and both point badges, and view_close stops the
 * coroutine and destroys the instantiated items.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DragonSkillView : WindowBaseView
{
    /// <summary>
    /// Played forward on open and backward on close. If it is null at close time, the root is
    /// hidden directly instead.
    /// </summary>
    private UIPlayTween     m_play_tween    = null;
    private TabGroup        m_dragon_skill_window_tab_group = new TabGroup();
    /// <summary>
    /// Switches between the two tree panels. The dragon tree tab is added first and the monster
    /// tree tab second in view_init.
    /// </summary>
    private TabGroup        m_hero_tree_tab = new TabGroup();
    /// <summary>
    /// Holds the only page tab. view_open selects it on every open.
    /// </summary>
    private TabGroup        m_page_tab_root = new TabGroup();
    
    /// <summary>
    /// Vertical scroll view for the dragon tree. SetSkillTab refreshes it after the tree is
    /// rebuilt, passing the caller's re_pos flag.
    /// </summary>
    private CameraView      m_skill_tree_camera_view = new CameraView();
    /// <summary>
    /// Vertical scroll view for the monster tree. SetMonsterSkillTab refreshes it the same way.
    /// </summary>
    private CameraView      m_monster_skill_tree_camera_view = new CameraView();

    /// <summary>
    /// Suffix appended to Util.AddParam(show_id) to form the name of each item slot under a tree
    /// root, for example the slot looked up for a brief's m_show_id.
    /// </summary>
    private string          skill_tree_name                 = "tech_item";
    /// <summary>
    /// Prefab instantiated into every empty slot by InitDragonSkillItem. Its parts are later
    /// reached through the name research_status_root, both for the refresh animation and for
    /// destruction in view_close.
    /// </summary>
    private string          m_dragon_skill_use_item         = "prefab/ui/ui_use_item/research_status_root"; // 龙研究科技项
    
    /// <summary>
    /// Zero means the player's own skill data. Any other value routes consumed-point queries to
    /// CombatModeModel and remaining-point queries to the plan-specific UserData getters.
    /// </summary>
    private int             m_plan_id                       = 0;
    
    /// <summary>
    /// Widget names registered with the container in view_init before any of them is looked up by
    /// name.
    /// </summary>
    private static string[] needAddWidgetObj                = {
        "hero_skill_tree_scroll_view", 
        "hero_monster_skill_tree_scroll_view",
        "hero_skill_tree_tab",
        "hero_monster_skill_tree_tab",
        "hero_skill_root",
        "hero_monster_root",
        "hero_skill_tree_page"
    };
    
    /// <summary>
    /// Last dragon-tree list passed in through hero_skill_brief. It is replaced on every
    /// SetSkillTab call that carries a list.
    /// </summary>
    private List<HeroSkillBrief> m_normal_skill_brief = null;
    /// <summary>
    /// Last monster-tree list, replaced on every SetMonsterSkillTab call that carries a list.
    /// </summary>
    private List<HeroSkillBrief> m_monster_skill_brief = null;
    
    /// <summary>
    /// Not reset between opens. If view_open gets no tab_status, the previous tab is reused. The
    /// initial 0 falls through to the monster tab.
    /// </summary>
    private int m_skill_tree_tab_status;//1怪物2龙技能树 

    /// <summary>
    /// Seeded only from view_open parameters. view_refresh_skill_point reads fresh counts from
    /// UserData instead of this field.
    /// </summary>
    private int m_skill_remain_point = 0;
    private int m_monster_remain_point = 0;

    public override void view_init(Hashtable hash_param)
    {
        base.view_init(hash_param);
        // Must run before the lookups below, which index the container by these registered names.
        m_ui_container.Prepare(needAddWidgetObj);
        m_play_tween = m_trans.GetComponent<UIPlayTween>();
        // The tween animates the window root itself, so opening and closing play the same tween
        // forward and backward.
        m_play_tween.tweenTarget = m_trans.gameObject;

        // Both tree panels join one tab group, so selecting one through SetTab deselects the
        // other.
        m_hero_tree_tab.AddTab(m_ui_container["hero_skill_tree_tab"].transform);
        m_hero_tree_tab.AddTab(m_ui_container["hero_monster_skill_tree_tab"].transform);
        m_page_tab_root.AddTab(m_ui_container["hero_skill_tree_page"].transform);
        
        // Both camera views are bound once here and only updated afterwards, so view_open can be
        // called repeatedly without re-initialising scrolling.
        m_skill_tree_camera_view.Init(m_ui_container["hero_skill_tree_scroll_view"].transform, CameraView.ScrollDirection.Vertical);
        m_monster_skill_tree_camera_view.Init(m_ui_container["hero_monster_skill_tree_scroll_view"].transform, CameraView.ScrollDirection.Vertical);
    }

    public override IEnumerator view_open(Hashtable hash_param)
    {
        // Makes the window clickable and visible before the open tween plays forward.
        UiUtil.SetClickable(m_trans, true);
        m_ui_container[m_trans].active = true;

        m_play_tween.Play (true);

        m_page_tab_root.SetTab(m_ui_container["hero_skill_tree_page"].transform);


        // plan_id is required. Unboxing a missing entry to int throws, so every caller of
        // view_open must supply it.
        m_plan_id = (int)hash_param["plan_id"];

        // The dragon badge is shown only for a positive count. A missing key or a value of 0 hides
        // it. For example, skill_remain_point 3 shows "3", and 0 hides the badge.
        if (hash_param.ContainsKey("skill_remain_point"))
        {
            m_skill_remain_point = (int)hash_param["skill_remain_point"];
            if (m_skill_remain_point>0)
            {
                m_ui_container["hero_skill_root"].active = true;
                m_ui_container["hero_skill_root"]["num_lb"].text = m_skill_remain_point.ToString();
            }
            else
            {
                m_ui_container["hero_skill_root"].active = false;
            }
        }
        else
        {
            m_ui_container["hero_skill_root"].active = false;
        }

        // Same rule for the monster badge: shown with the number only when monster_remain_point is
        // above zero.
        if (hash_param.ContainsKey("monster_remain_point"))
        {
            m_monster_remain_point = (int)hash_param["monster_remain_point"];
            if (m_monster_remain_point>0)
            {
                m_ui_container["hero_monster_root"].active = true;
                m_ui_container["hero_monster_root"]["num_lb"].text = m_monster_remain_point.ToString();
            }
            else
            {
                m_ui_container["hero_monster_root"].active = false;
            }
        }
        else
        {
            m_ui_container["hero_monster_root"].active = false;
        }

        
        // Without tab_status, the value kept in the field from the previous open decides the tab.
        if (hash_param.ContainsKey("tab_status"))
        {
            m_skill_tree_tab_status = (int)hash_param["tab_status"];
        }

        // Only exactly 2 opens the dragon tree. Status 1, the initial 0 and any other value open
        // the monster tree.
        if (m_skill_tree_tab_status==2)
        {
            SetSkillTab(hash_param);
        }
        else
        {
            SetMonsterSkillTab(hash_param);
        }

        yield break;
    }
    
    public override IEnumerator view_close(Hashtable hash_param)
    {
        // Stopping by string name works only because SetHeroSkillTree starts the coroutine by the
        // same name. This halts item creation that is still in progress across frames.
        StopCoroutine("InitDragonSkillItem");
        
        // Collects every instantiated item under the tab root. Destroying them leaves the slots
        // empty, so the next open instantiates fresh prefabs.
        List<Transform> need_del_item = Util.GetAllTrans(m_ui_container["hero_skill_tree_tab_root"].transform, "research_status_root");
        // Iterates from the end while destroying immediately, which keeps the remaining list
        // entries valid.
        for (int i=need_del_item.Count-1;i>=0;i--)
        {
            DestroyImmediate(need_del_item[i].gameObject);
        }

        if (m_play_tween != null)
        {
            m_play_tween.Play(false);
        }
        else
        {
            m_ui_container[m_trans].active = false;
        }

        // Cancels any pending Invoke calls on this component before the window finishes closing.
        CancelInvoke();
        yield break;
    }

    /// <summary>
    /// Selects the dragon tab in both the tab group and the button group, and sets status 2 so
    /// later refreshes target the dragon tree. The tree and point display are rebuilt only when
    /// hero_skill_brief is supplied; without it, only the tab switches.
    /// </summary>
    private void SetSkillTab(Hashtable hash_param)
    {
        ButtonGroupGameobject group_ui = m_ui_container["hero_skill_tab_group"].transform.GetComponent<ButtonGroupGameobject>();
        m_hero_tree_tab.SetTab(m_ui_container["hero_skill_tree_tab"].transform);
        group_ui.ClickOnObject(m_ui_container["skill_tab_btn"].transform);
        m_skill_tree_tab_status = 2;
        
        // re_pos defaults to true and is forwarded to the camera view's UpdateView.
        bool re_pos = true;
        if (hash_param.ContainsKey("re_pos"))
        {
            re_pos = (bool)hash_param["re_pos"];
        }
            
        if (hash_param.ContainsKey("hero_skill_brief"))
        {
            
            m_normal_skill_brief = (List<HeroSkillBrief>)hash_param["hero_skill_brief"];
            Transform tech_item_root = m_ui_container["hero_skill_tree_scroll_view"].transform;

            SetHeroSkillTree(m_normal_skill_brief, tech_item_root);

            // The remaining-point figure comes from the first brief in the list. An empty list
            // shows "0" and hides the dragon badge.
            if (m_normal_skill_brief.Count>0)
            {
                m_ui_container["skill_point_desc"].text = DocmData.GetEscLabel(47077, m_normal_skill_brief[0].m_remain_point.ToString());
                if (m_normal_skill_brief[0].m_remain_point>0)
                {
                    m_ui_container["hero_skill_root"].active = true;
                    m_ui_container["hero_skill_root"]["num_lb"].text = m_normal_skill_brief[0].m_remain_point.ToString();
                }
                else
                {
                    m_ui_container["hero_skill_root"].active = false;
                }
            }
            else
            {
                m_ui_container["skill_point_desc"].text = DocmData.GetEscLabel(47077, "0");
                m_ui_container["hero_skill_root"].active = false;
            }

            int dragon_consumed_skill_point = 0;
            // Consumed points decide whether the reset button appears. Plan 0 asks HeroSkillModel;
            // any other plan asks CombatModeModel for that plan.
            if (m_plan_id == 0)
            {
                dragon_consumed_skill_point = HeroSkillModel.GetDragonConsumedSkillPoint();
            }
            else
            {
                dragon_consumed_skill_point = CombatModeModel.GetPlanDragonConsumedSkillPoint(m_plan_id);
            }
            // The reset button is visible only once at least one point has been spent in this
            // tree.
            if (dragon_consumed_skill_point == 0)
            {
                m_ui_container[tech_item_root]["reset_skill_btn"].active = false;
            }
            else
            {
                m_ui_container[tech_item_root]["reset_skill_btn"].active = true;
            }
            
            // Runs after SetHeroSkillTree has updated the lines and started item creation, so the
            // scroll view reflects the rebuilt tree.
            m_skill_tree_camera_view.UpdateView(re_pos, false, true);

        }
    }
    
    /// <summary>
    /// Mirrors SetSkillTab for the monster tree. It sets status 1 and uses the monster list, scroll
    /// view, badge and consumed-point queries.
    /// </summary>
    private void SetMonsterSkillTab(Hashtable hash_param)
    {
        
        ButtonGroupGameobject group_ui = m_ui_container["hero_skill_tab_group"].transform.GetComponent<ButtonGroupGameobject>();
        m_hero_tree_tab.SetTab(m_ui_container["hero_monster_skill_tree_tab"].transform);
        group_ui.ClickOnObject(m_ui_container["monster_skill_tab_btn"].transform);
        m_skill_tree_tab_status = 1;
        
        bool re_pos = true;
        if (hash_param.ContainsKey("re_pos"))
        {
            re_pos = (bool)hash_param["re_pos"];
        }
            
        if (hash_param.ContainsKey("hero_skill_brief"))
        {
            
            m_monster_skill_brief = (List<HeroSkillBrief>)hash_param["hero_skill_brief"];
            Transform tech_item_root = m_ui_container["hero_monster_skill_tree_scroll_view"].transform;

            SetHeroSkillTree(m_monster_skill_brief, tech_item_root);
            
            // Same first-brief rule as the dragon tab: an empty list shows "0".
            if (m_monster_skill_brief.Count>0)
            {
                m_ui_container["skill_point_desc"].text = DocmData.GetEscLabel(47077, m_monster_skill_brief[0].m_remain_point.ToString());                
            }
            else
            {
                m_ui_container["skill_point_desc"].text = DocmData.GetEscLabel(47077, "0");
            }

            // The monster badge shows only when the first brief has points left. An empty list
            // hides it.
            if (m_monster_skill_brief.Count>0)
            {
                if (m_monster_skill_brief[0].m_remain_point>0)
                {
                    m_ui_container["hero_monster_root"].active = true;
                    m_ui_container["hero_monster_root"]["num_lb"].text = m_monster_skill_brief[0].m_remain_point.ToString();
                }
                else
                {
                    m_ui_container["hero_monster_root"].active = false;
                }
            }
            else
            {
                m_ui_container["hero_monster_root"].active = false;
            }

            int monster_consumed_skill_point = 0;
            // Plan 0 reads the player's consumed monster points; any other plan reads that plan's
            // consumed monster points.
            if (m_plan_id == 0)
            {
                monster_consumed_skill_point = HeroSkillModel.GetMonsterConsumedSkillPoint();
            }
            else
            {
                monster_consumed_skill_point = CombatModeModel.GetPlanMonsterConsumedSkillPoint(m_plan_id);
            }
            // As with the dragon tree, the reset button shows only when some points are consumed.
            if (monster_consumed_skill_point == 0)
            {
                m_ui_container[tech_item_root]["reset_skill_btn"].active = false;
            }
            else
            {
                m_ui_container[tech_item_root]["reset_skill_btn"].active = true;
            }

            m_monster_skill_tree_camera_view.UpdateView(re_pos, false, true);
        }
    }

    public void view_close_btn(Hashtable hash_param)
    {

    }

    /// <summary>
    /// Button handler that reruns the dragon tab setup with the button's parameters. Without
    /// hero_skill_brief, only the tab switches.
    /// </summary>
    private IEnumerator view_skill_tab_btn(Hashtable hash_param)
    {
        SetSkillTab(hash_param);
        yield break;
    }
    
    /// <summary>
    /// Button handler for the monster tab with the same parameter rules as SetMonsterSkillTab.
    /// </summary>
    private IEnumerator view_monster_skill_tab_btn(Hashtable hash_param)
    {
        SetMonsterSkillTab(hash_param);
        yield break;
    }
    
    /// <summary>
    /// 用龙研究科技升级
    /// </summary>
    /// <param name="hash_param">"hero_skill_brief" = HeroSkillBrief<br/>"is_unlock" 为 true解锁</param>
    /// <returns></returns>
    private IEnumerator view_refresh_skill_point(Hashtable hash_param)
    {
        // is_unlock and type must be present, because unboxing a missing entry throws. A missing
        // hero_skill_brief casts to null instead.
        HeroSkillBrief hero_skill_brief = (HeroSkillBrief)hash_param["hero_skill_brief"];
        bool is_need_anim = (bool)hash_param["is_unlock"];
        int type = (int)hash_param["type"];
        
        Transform item_root ;
        // The current tab status, not the type parameter, decides which tree root is refreshed and
        // which consumed-point query runs.
        if (m_skill_tree_tab_status == 2)
        {
            //重置科技树按钮显示
            int dragon_consumed_skill_point = 0;
            if (m_plan_id == 0)
            {
                dragon_consumed_skill_point = HeroSkillModel.GetDragonConsumedSkillPoint();
            }
            else
            {
                dragon_consumed_skill_point = CombatModeModel.GetPlanDragonConsumedSkillPoint(m_plan_id);
            }

            item_root = m_ui_container["hero_skill_tree_scroll_view"].transform;
            // Reset button visible only when the dragon tree has consumed points.
            m_ui_container[item_root]["reset_skill_btn"].active = !(0 == dragon_consumed_skill_point);
        }
        else
        {
            //重置怪物科技树按钮显示
            int monster_consumed_skill_point = 0;
            if (m_plan_id == 0)
            {
                monster_consumed_skill_point = HeroSkillModel.GetMonsterConsumedSkillPoint();
            }
            else
            {
                monster_consumed_skill_point = CombatModeModel.GetPlanMonsterConsumedSkillPoint(m_plan_id);
            }

            item_root = m_ui_container["hero_monster_skill_tree_scroll_view"].transform;
            // Reset button visible only when the monster tree has consumed points.
            m_ui_container[item_root]["reset_skill_btn"].active = !(0 == monster_consumed_skill_point);
        }
        
        // Only the keys of these dictionaries are consulted by SetDragonSkillItemValue. Add throws
        // if two line children share a name.
        Dictionary<string,Transform> line_item_tran_dic = new Dictionary<string,Transform>();
        Dictionary<string,Transform> common_line_item_tran_dic = new Dictionary<string,Transform>();
        Transform line_root = m_ui_container[item_root]["line_wall_tech_tree_sp_root"].transform;
        for (int i=0;i<line_root.childCount;i++)
        {
            Transform child = line_root.GetChild(i);
            // A name ending in line_item_common does not end in line_item, so the two branches
            // never both match one child.
            if (child.name.EndsWith("line_item"))
            {
                line_item_tran_dic.Add(child.name,transform);
            }
            else if (child.name.EndsWith("line_item_common"))
            {
                common_line_item_tran_dic.Add(child.name,transform);
            }
            
        }
        
        
        // Locates the slot for the refreshed brief. Its children are checked below to see whether
        // the prefab exists yet.
        string temp_str = Util.AddParam(hero_skill_brief.m_show_id) + skill_tree_name;
        Transform trans = m_ui_container[item_root][temp_str].transform;
        
        int dragon_point = UserData.GetDragonRemainPoint();
        int monster_point = UserData.GetMonsterRemainPoint();
        // Plan 0 reads the player's own remaining points; any other plan reads that plan's
        // remaining points.
        if (m_plan_id == 0)
        {
            dragon_point = UserData.GetDragonRemainPoint();
            monster_point = UserData.GetMonsterRemainPoint();
        }
        else
        {
            dragon_point  = UserData.GetPlanDragonRemainPoint(m_plan_id);
            monster_point = UserData.GetPlanMonsterRemainPoint(m_plan_id);
        }

        int point = 0;
        // type picks which count goes into the shared label: 2 for dragon, 1 for monster, and any
        // other value shows 0. Both badges below are updated regardless of type.
        if (type == 2)
        {///龙科技
            point = dragon_point;
        }
        else if (type == 1)
        {// 怪兽科技
            point = monster_point;
        }
        m_ui_container["skill_point_desc"].text = DocmData.GetEscLabel(47077, point.ToString());
        // Badges follow the same positive-only rule as view_open. For example, dragon_point 0
        // hides the dragon badge.
        if (dragon_point>0)
        {
            m_ui_container["hero_skill_root"].active = true;
            m_ui_container["hero_skill_root"]["num_lb"].text = dragon_point.ToString();
        }
        else
        {
            m_ui_container["hero_skill_root"].active = false;
        }
        if (monster_point>0)
        {
            m_ui_container["hero_monster_root"].active = true;
            m_ui_container["hero_monster_root"]["num_lb"].text = monster_point.ToString();
        }
        else
        {
            m_ui_container["hero_monster_root"].active = false;
        }

        // When unlocking, the redraw waits one second before updating the item and playing the
        // unlock effect.
        if (is_need_anim)
        {
            yield return new WaitForSeconds(1);

            // If InitDragonSkillItem has not yet filled this slot, waits one end of frame. This
            // wait happens only once and is not repeated.
            if (m_ui_container[trans].transform.childCount == 0)
            {
                yield return new WaitForEndOfFrame();
            }
            // SetDragonSkillItemValue hides the item's anim_root, so the animation load and
            // activation must come after this call.
            SetDragonSkillItemValue(hero_skill_brief, item_root, line_item_tran_dic, common_line_item_tran_dic);

            MusicManager.Play(Enum_Music.Unlock_Skill.ToString(), false, 1.0f, false);
            ResourceManager.LoadAnimation (m_ui_container[trans]["research_status_root"]["anim_root"].transform, "animation/HeroSkill_effect01", null);
            m_ui_container[trans]["research_status_root"]["anim_root"].active = true;
        }
        else
        {
            // Without animation, the same single-frame wait applies when the slot is still empty.
            if (m_ui_container[trans].transform.childCount == 0)
            {
                yield return new WaitForEndOfFrame();
            }
            
            SetDragonSkillItemValue(hero_skill_brief, item_root, line_item_tran_dic, common_line_item_tran_dic);
            // Keeps the animation hidden for a plain refresh.
            m_ui_container[trans]["research_status_root"]["anim_root"].active = false;
        }
    }
    
    /// <summary>
    /// Updates every connector line's lock state, hides lines whose items are absent, and then
    /// starts asynchronous item creation. Items themselves are filled later by InitDragonSkillItem.
    /// </summary>
    private void SetHeroSkillTree(List<HeroSkillBrief> skill_brief_list, Transform item_root)
    {
         
        Dictionary<string,Transform> line_item_tran_dic = new Dictionary<string,Transform>();
        Dictionary<string,Transform> common_line_item_tran_dic = new Dictionary<string,Transform>();
        Transform line_root = m_ui_container[item_root]["line_wall_tech_tree_sp_root"].transform;
        for (int i=0;i<line_root.childCount;i++)
        {
            Transform child = line_root.GetChild(i);
            if (child.name.EndsWith("line_item"))
            {
                line_item_tran_dic.Add(child.name,transform);
            }
            else if (child.name.EndsWith("line_item_common"))
            {
                common_line_item_tran_dic.Add(child.name,transform);
            }

        }
        
        
        // Sets line states for each brief right away, before any item prefab exists.
        for (int i=0;i<skill_brief_list.Count;i++)
        {
            SetSkillTreeItemValue(skill_brief_list[i], item_root, line_item_tran_dic, common_line_item_tran_dic);
        }

        //隐藏掉没有的科技项对应的线条
        foreach (KeyValuePair<string, Transform> line_item in line_item_tran_dic)
        {
            // The first parameter of the line name is the item's show sequence. With 5 briefs, a
            // line whose first parameter is 5 is hidden, while one with 4 stays.
            int show_sequence = int.Parse(Util.GetParamList(line_item.Key)[0]);
            if (show_sequence>=skill_brief_list.Count)
            {
                m_ui_container[item_root]["line_wall_tech_tree_sp_root"][line_item.Key].active = false;
            }
            
        }
        // A common line is hidden only when every index it lists is out of range. With 5 briefs, a
        // line listing 3 and 6 stays visible because 3 is below 5.
        foreach (KeyValuePair<string, Transform> line_item_common in common_line_item_tran_dic)
        {
            List<string> show_sequence_list = Util.GetParamList(line_item_common.Key);
            bool is_active = true; 
            foreach (string i in show_sequence_list)
            {
                is_active = is_active && !(int.Parse(i) < skill_brief_list.Count);
            }
            
            if (is_active)
            {
                m_ui_container[item_root]["line_wall_tech_tree_sp_root"][line_item_common.Key].active = false;
            }
        }

        Hashtable param = new Hashtable();
        param.Add("skill_brief_list", skill_brief_list);
        param.Add("item_root", item_root);
        // Started by string name so that view_close can stop it with StopCoroutine using the same
        // name.
        StartCoroutine("InitDragonSkillItem", param);
    }

    /// <summary>
    /// Sets only the connector lines for one brief. Status 2 (full) and 0 (upgradable) count as
    /// unlocked; any other status is locked. Returns the slot transform.
    /// </summary>
    Transform SetSkillTreeItemValue(HeroSkillBrief skill_brief, Transform item_root, Dictionary<string, Transform> line_item_tran_dic, Dictionary<string, Transform> common_line_item_tran_dic)
    {
        string temp_str = string.Empty;
        int show_id = skill_brief.m_show_id;
        temp_str = Util.AddParam(show_id) + skill_tree_name;
        Transform trans = m_ui_container[item_root][temp_str].transform;
        
        
        bool is_unlock = true;
        if(skill_brief.m_status == 2)// 满级
        {
        }
        else if (skill_brief.m_status == 0)//可升级
        {
        }
        else//可解锁未解锁
        {
            is_unlock = false;
        }

        string line_item_temp_str = Util.AddParam(show_id) + "line_item";
        // A dedicated line exists only for some items, so a missing key simply leaves no line to
        // update.
        if (line_item_tran_dic.ContainsKey(line_item_temp_str))
        {
            m_ui_container[item_root]["line_wall_tech_tree_sp_root"][line_item_temp_str]["unlock_status"].active = is_unlock;
            m_ui_container[item_root]["line_wall_tech_tree_sp_root"][line_item_temp_str]["lock_status"].active = !is_unlock;
        }
        
        // Common lines are matched by a substring test on the AddParam prefix. The break means
        // only the first matching key, in dictionary enumeration order, is updated.
        string line_item_common_temp_str = Util.AddParam(show_id);
        foreach (string key in common_line_item_tran_dic.Keys)
        {
            if (key.Contains(line_item_common_temp_str))
            {
                m_ui_container[item_root]["line_wall_tech_tree_sp_root"][key]["unlock_status"].active = is_unlock;
                m_ui_container[item_root]["line_wall_tech_tree_sp_root"][key]["lock_status"].active = !is_unlock;  
                break;              
            }
        }
              
        return trans;
        
        
    }

    /// <summary>
    /// Walks the briefs in order, instantiates the prefab into each empty slot, fills its labels,
    /// progress, icon and status panels, then hides leftover slots and places the reset button. It
    /// spreads work across frames and can be stopped by view_close.
    /// </summary>
    public IEnumerator InitDragonSkillItem(Hashtable hash_param)
    {
        List<HeroSkillBrief> skill_brief_list = (List<HeroSkillBrief>)hash_param["skill_brief_list"];
        Transform item_root = (Transform)hash_param["item_root"];
        int instant_num = 0;
        for (int i=0;i < skill_brief_list.Count;i++)
        {
            HeroSkillBrief skill_brief = skill_brief_list[i];
            
            string        temp_str = string.Empty;
            int show_id    = skill_brief.m_show_id;
            temp_str       = Util.AddParam(show_id) + skill_tree_name;
            Transform trans = m_ui_container[item_root][temp_str].transform;

            // A slot that already has children is reused. Reopening without a close therefore
            // fills the existing prefab instead of adding another.
            if (trans.childCount<=0)
            {
                GameObject trans_obj = ResourceManager.LoadInstantiate(m_dragon_skill_use_item);
                trans_obj.transform.parent = trans;
                trans_obj.transform.localScale = Vector3.one;
                trans_obj.transform.localPosition = Vector3.zero;

                Transform uiWidgetTransform = trans_obj.transform;
                // Gives the new widget the slot's layer so it matches the rest of the tree.
                m_ui_container[trans][uiWidgetTransform.name].layer = m_ui_container[trans].layer;

                instant_num+=1;
            }
        
            // Counts only new instances. After the tenth instantiation it yields one frame and
            // resets. For example, 25 empty slots cause yields after the 10th and 20th.
            if (instant_num>9)
            {
                instant_num=0;
                yield return new WaitForEndOfFrame();
            }
            //添加科技升级研究适用项, 并设置值

            if (Const.IS_RELEASE)
            {
                m_ui_container[trans]["tech_name_desc"].text = skill_brief.m_name;
            }else{
                m_ui_container[trans]["tech_name_desc"].text = skill_brief.m_id + ":" + skill_brief.m_name;
            }
            
            // Label 8 receives current and top points joined by "&", for example "3&5".
            m_ui_container[trans]["tech_level_desc"].text = DocmData.GetEscLabel(8, skill_brief.m_cur_point + "&" + skill_brief.m_top_point); 

            // Float division gives 3 of 5 as 0.6. A top of 0 yields Infinity or NaN rather than an
            // exception.
            m_ui_container[trans]["progress_bar"].sliderValue = (skill_brief.m_cur_point * 1.0f) / (skill_brief.m_top_point);
            m_ui_container[trans]["tech_icon"].icon = skill_brief.m_icon_name;
            m_ui_container[trans]["researching_status"].active = false;
            
            // Status 2 shows the full-level panel, 0 shows the upgradable panel, and every other
            // value shows the lock panel.
            bool is_unlock = true;
            if(skill_brief.m_status == 2)// 满级
            {
                m_ui_container[trans]["full_level_status"].active = true;
                m_ui_container[trans]["can_upgrade_status"].active = false;
                m_ui_container[trans]["lock_status"].active = false;

                IconCtrl.LoadIcon (m_ui_container[trans]["full_level_status"]["full_level_sp"].transform, DataUtil.GetIconName(ICON_TYPE.ICON_SMALL_TEXTURE, (int)Enum_UI_Texture.SKILL_FULL_LEVEL), false);
            }
            else if (skill_brief.m_status == 0)//可升级
            {
                m_ui_container[trans]["can_upgrade_status"].active = true;
                m_ui_container[trans]["full_level_status"].active = false;
                m_ui_container[trans]["lock_status"].active = false;
                
            }
            else//可解锁未解锁
            {
                is_unlock = false;
                m_ui_container[trans]["lock_status"].active = true;
                m_ui_container[trans]["full_level_status"].active = false;
                m_ui_container[trans]["can_upgrade_status"].active = false;
                
            }
            
             
            
            m_ui_container[trans]["anim_root"].active = false;
                        
            IconCtrl.LoadIcon (m_ui_container[trans]["bg_sp"].transform, DataUtil.GetIconName(ICON_TYPE.ICON_SMALL_TEXTURE, (int)Enum_UI_Texture.SKILL_BG), false);
            
            // Reads the lock panel that was just set above, so the mask follows the brief's
            // status.
            if (m_ui_container[trans]["lock_status"].selfActive)
            {
                UiUtil.SetLockMask(m_ui_container[trans].transform);
            }
            else
            {     
                UiUtil.SetUnLockMask(m_ui_container[trans].transform);
            }
            
        } 
        
        // Hides every slot under tech_item_root whose first name parameter is at or beyond the
        // list length. int.Parse throws if a child's name lacks a numeric first parameter.
        Transform tech_item_root = m_ui_container[item_root]["tech_item_root"].transform;
        int item_count = tech_item_root.childCount;
        for (int i = 0; i < item_count; i++)
        {
            Transform child_trans = tech_item_root.GetChild(i);
            if(child_trans != null)
            {
                int show_id = int.Parse(Util.GetParamList(child_trans.name)[0]);
                if (show_id >= skill_brief_list.Count)
                {
                    m_ui_container[child_trans].active = false;
                }
            }
        }
        // Runs after all slots are set, so the reset button is positioned relative to the finished
        // item layout with a spacing of 10.
        UiUtil.SetWidgetUpDown(m_ui_container[item_root]["tech_item_root"].transform, m_ui_container[item_root]["reset_skill_btn"].transform, 10f, true);

    }
    
    
    
    
    
    /// <summary>
    /// Null-checked single-item version of the fill done in InitDragonSkillItem, plus the line
    /// update from SetSkillTreeItemValue. view_refresh_skill_point uses it. It returns null as soon
    /// as the root, slot or name label is missing, leaving later widgets untouched.
    /// </summary>
    public Transform SetDragonSkillItemValue(HeroSkillBrief skill_brief, Transform item_root, Dictionary<string, Transform> line_item_tran_dic, Dictionary<string, Transform> common_line_item_tran_dic)
    {
        if (item_root == null)
        {
            return null; 
        }

        string temp_str = string.Empty;
        int show_id = skill_brief.m_show_id;
        temp_str = Util.AddParam(show_id) + skill_tree_name;

        if (string.IsNullOrEmpty(temp_str))
        {
            return null;
        }

        // A missing slot ends the update with null before any widget is touched.
        if (m_ui_container[item_root][temp_str] == null)
        {
            return null;
        }
        Transform trans = m_ui_container[item_root][temp_str].transform;

        if (trans == null)
        {
            return null;
        }

        // The name label is required in both builds. Without it, the method stops and returns
        // null.
        if (Const.IS_RELEASE)
        {
            if (m_ui_container[trans]["tech_name_desc"] == null)
            {
                return null;
            }
            m_ui_container[trans]["tech_name_desc"].text = skill_brief.m_name;
        }
        else
        {
            if (m_ui_container[trans]["tech_name_desc"] == null)
            {
                return null;
            }
            m_ui_container[trans]["tech_name_desc"].text = skill_brief.m_id + ":" + skill_brief.m_name;
        }

        if (m_ui_container[trans]["tech_level_desc"] != null)
        {
            m_ui_container[trans]["tech_level_desc"].text = DocmData.GetEscLabel(8, skill_brief.m_cur_point + "&" + skill_brief.m_top_point);
        }

        // Optional widgets are skipped when absent instead of aborting, unlike the name label.
        if (m_ui_container[trans]["progress_bar"] != null)
        {
            m_ui_container[trans]["progress_bar"].sliderValue = (skill_brief.m_cur_point * 1.0f) / (skill_brief.m_top_point);
        }

        if (m_ui_container[trans]["tech_icon"] != null)
        {
            m_ui_container[trans]["tech_icon"].icon = skill_brief.m_icon_name;
        }
        if (m_ui_container[trans]["researching_status"] != null)
        {
            m_ui_container[trans]["researching_status"].active = false;
        }


        // Same status mapping as InitDragonSkillItem. is_unlock also drives the connector lines
        // below.
        bool is_unlock = true;
        if (skill_brief.m_status == 2)// 满级
        {
            if (m_ui_container[trans]["full_level_status"] != null)
            {
                m_ui_container[trans]["full_level_status"].active = true;
            }

            if (m_ui_container[trans]["can_upgrade_status"] != null)
            {
                m_ui_container[trans]["can_upgrade_status"].active = false;
            }
            if (m_ui_container[trans]["lock_status"] != null)
            {
                m_ui_container[trans]["lock_status"].active = false;
            }

            if (m_ui_container[trans]["full_level_status"]["full_level_sp"] != null)
            {
                IconCtrl.LoadIcon (m_ui_container[trans]["full_level_status"]["full_level_sp"].transform, DataUtil.GetIconName(ICON_TYPE.ICON_SMALL_TEXTURE, (int)Enum_UI_Texture.SKILL_FULL_LEVEL), false);
            }

        }
        else if (skill_brief.m_status == 0)//可升级
        {
            if (m_ui_container[trans]["can_upgrade_status"] != null)
            {
                m_ui_container[trans]["can_upgrade_status"].active = true;
            }
            if (m_ui_container[trans]["full_level_status"] != null)
            {
                m_ui_container[trans]["full_level_status"].active = false;
            }
            if (m_ui_container[trans]["lock_status"] != null)
            {
                m_ui_container[trans]["lock_status"].active = false;
            }

        }
        else//可解锁未解锁
        {
            is_unlock = false;
            if (m_ui_container[trans]["lock_status"] != null)
            {
                m_ui_container[trans]["lock_status"].active = true;
            }
            if (m_ui_container[trans]["full_level_status"] != null)
            {
                m_ui_container[trans]["full_level_status"].active = false;
            }
            if (m_ui_container[trans]["can_upgrade_status"] != null)
            {
                m_ui_container[trans]["can_upgrade_status"].active = false;
            }

        }



        // Hides the animation inside the instantiated item. view_refresh_skill_point turns it back
        // on afterwards when unlocking.
        if (m_ui_container[trans]["research_status_root"]["anim_root"] != null)
        {
            m_ui_container[trans]["research_status_root"]["anim_root"].active = false;
        }
        if (m_ui_container[trans]["bg_sp"] != null)
        {
            IconCtrl.LoadIcon (m_ui_container[trans]["bg_sp"].transform, DataUtil.GetIconName(ICON_TYPE.ICON_SMALL_TEXTURE, (int)Enum_UI_Texture.SKILL_BG), false);
        }

        // The mask follows the lock panel state set above. Without a lock panel, the mask is left
        // unchanged.
        if (m_ui_container[trans]["lock_status"] != null)
        {
            if (m_ui_container[trans]["lock_status"].selfActive)
            {
                if (m_ui_container[trans] != null)
                {
                    UiUtil.SetLockMask (m_ui_container[trans].transform);
                }
            }
            else
            {
                if (m_ui_container[trans] != null)
                {
                    UiUtil.SetUnLockMask (m_ui_container[trans].transform);
                }
            }
        }
        

        string line_item_temp_str = Util.AddParam(show_id) + "line_item";
        // Null dictionaries are tolerated here, unlike in SetSkillTreeItemValue.
        if (line_item_tran_dic != null && line_item_tran_dic.ContainsKey(line_item_temp_str))
        {
            if (m_ui_container[item_root]["line_wall_tech_tree_sp_root"][line_item_temp_str]["unlock_status"] != null)
            {
                m_ui_container[item_root]["line_wall_tech_tree_sp_root"][line_item_temp_str]["unlock_status"].active = is_unlock;
            }

            if (m_ui_container[item_root]["line_wall_tech_tree_sp_root"][line_item_temp_str]["lock_status"] != null)
            {
                m_ui_container[item_root]["line_wall_tech_tree_sp_root"][line_item_temp_str]["lock_status"].active = !is_unlock;
            }
        }

        string line_item_common_temp_str = Util.AddParam(show_id);
        if (common_line_item_tran_dic != null)
        {
            foreach (string key in common_line_item_tran_dic.Keys)
            {
                // As in SetSkillTreeItemValue, only the first key containing the prefix is
                // updated.
                if (key.Contains(line_item_common_temp_str))
                {
                    if(m_ui_container[item_root]["line_wall_tech_tree_sp_root"][key]["unlock_status"] != null)
                    {
                        m_ui_container[item_root]["line_wall_tech_tree_sp_root"][key]["unlock_status"].active = is_unlock;
                    } 
                    if(m_ui_container[item_root]["line_wall_tech_tree_sp_root"][key]["lock_status"] != null)
                    {
                        m_ui_container[item_root]["line_wall_tech_tree_sp_root"][key]["lock_status"].active = !is_unlock;
                    }  
                    break;              
                }
            }
        }
       
        // Returns the slot on success. Every early exit above returns null.
        return trans;
    }
}
