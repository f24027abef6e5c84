/*
 * Runs the research building's screen, which has three pages: a list of research categories, a
 * technology tree for one category, and a detail page for one technology. One tab group shows one
 * page at a time. view_open reads "page_status" and broadcasts a Research action. The view_*
 * handlers then fill each page from the Hashtable they receive. Countdowns run on one-second
 * InvokeRepeating timers. Each timer cancels itself when its panel is hidden or its time runs out,
 * and then broadcasts an action to reload the page. Tree nodes come from the pool
 * m_tech_tree_item_inst and are placed by a coroutine, and the loaded tree prefab stays in
 * m_last_tree_frame_tran until the category changes or the view closes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// m_ui_container, m_trans and m_cur_plugin are inherited from BuildingBaseView. view_init must run
/// before view_open or any page handler, because it builds the tab groups, instantiators and scroll
/// views that they all read.
/// </summary>
public class ResearchView : BuildingBaseView
{
    /// <summary>
    /// Folder prefix for the per-category tree prefabs. LoadTechTreeRoot appends the
    /// category-prefixed "tech_tree_root" name to it.
    /// </summary>
    string m_tech_prefab_path = "prefab/ui/ui_research_tree/";
    /// <summary>
    /// Vertical list on the list page with two row templates. Template 0 is "split_bg" and template
    /// 1 is "research_list_item", and view_research_list_page requests them by those indices.
    /// </summary>
    public InstantianObjList m_tect_type_ui_list = new InstantianObjList();
    
    /// <summary>
    /// Holds the list, tree and detail pages. SetTab is how the handlers switch to the page they
    /// fill.
    /// </summary>
    private TabGroup m_page_tabs = new TabGroup();
    private TabGroup m_tech_tree_tab = new TabGroup();
    /// <summary>
    /// Holds the six status panels of the detail page. view_open_research_detail shows exactly one,
    /// chosen by level and research status.
    /// </summary>
    private TabGroup m_detail_page_status_tabs = new TabGroup();
    /// <summary>
    /// Can be null when the root has no UIPlayTween. view_open plays it forward and view_close
    /// plays it backward, each only after a null check.
    /// </summary>
    private UIPlayTween m_play_tween;

    /// <summary>
    /// Builds every lookup, tab group, instantiator and scroll view once. All later handlers depend
    /// on these fields being set here.
    /// </summary>
    public override void view_init(Hashtable map)
    {
        base.view_init(map);
        // Registers with the container the child names that the handlers below look up.
        m_ui_container.Prepare(new string[] {
            "gem_num_desc", "research_list_page", "research_tree_page", "research_detail_page", 
            "construction_icon", "tree_page_title_desc",
            "research_list_panel", "research_list_root", 
            "economics_tech_tree_scroll_view","wall_tech_tree_scroll_view","troop_tech_tree_scroll_view",
            "detail_page_title_desc", "detail_tech_icon", "detail_tech_info_desc",
            "require_list_root", "reward_list_root", "top_info",
            "require_info_root", "reward_info_root",
            "requirements_met_status", "researching_other_status", "lack_resources_status", "lack_rely_status", 
            "concent_scroll_view", 
            "selected_frame",
            "research_level_progress_bar", 
            "tech_tree_use_item_root",
            "have_researching_top_left_pos",
            "no_researching_top_left_pos",
        });

        List<InstantianObjList.Item> items = new List<InstantianObjList.Item>();
        items.Add(new InstantianObjList.Item { m_name = "split_bg", m_line_num = 1 });
        items.Add(new InstantianObjList.Item { m_name = "research_list_item", m_line_num = 1 });
        // The panel is the scrolling area and research_list_root is the parent of the instantiated
        // rows. Both templates above have m_line_num 1, so there is one row per line.
        m_tect_type_ui_list.Init(m_ui_container["research_list_panel"].transform,
            m_ui_container["research_list_panel"]["research_list_root"].transform, items, InstantianObjList.ScrollDirection.Vertical, false, 1);
        
        // Taken from the view root. It may be missing, so its uses are guarded.
        m_play_tween = m_trans.GetComponent<UIPlayTween>();

        m_page_tabs.AddTab(m_ui_container["research_list_page"].transform);
        m_page_tabs.AddTab(m_ui_container["research_tree_page"].transform);
        m_page_tabs.AddTab(m_ui_container["research_detail_page"].transform);

        m_tech_tree_tab.AddTab(m_ui_container["economics_tech_tree_scroll_view"].transform);
        m_tech_tree_tab.AddTab(m_ui_container["wall_tech_tree_scroll_view"].transform);
        m_tech_tree_tab.AddTab(m_ui_container["troop_tech_tree_scroll_view"].transform);

        // The six panels are registered by their transforms. Later SetTab calls pass one of these
        // same transforms to choose the visible status.
        m_detail_page_status_tabs.AddTab(m_ui_container["research_detail_page"]["requirements_met_status"].transform);
        m_detail_page_status_tabs.AddTab(m_ui_container["research_detail_page"]["researching_other_status"].transform);
        m_detail_page_status_tabs.AddTab(m_ui_container["research_detail_page"]["lack_resources_status"].transform);
        m_detail_page_status_tabs.AddTab(m_ui_container["research_detail_page"]["lack_rely_status"].transform);
        m_detail_page_status_tabs.AddTab(m_ui_container["research_detail_page"]["research_upgrading_status_root"].transform);
        m_detail_page_status_tabs.AddTab(m_ui_container["research_detail_page"]["max_level_status_root"].transform);

        // Requirement and reward rows are spaced 68 units apart. Rows for running research use
        // researching_action_height, the same step used to shift the list panel down for each
        // running action.
        m_require_list = new ObjInstantian();
        m_require_list.Init(m_ui_container["require_list_root"].transform, 68f, 0, 1,false);
        m_reward_list = new ObjInstantian();
        m_reward_list.Init(m_ui_container["reward_list_root"].transform, 68f, 0, 1,false);
        m_researching_list = new ObjInstantian();
        m_researching_list.Init(m_ui_container["researching_info_root"].transform, researching_action_height, 0, 1,false);

        // Scroll view for the detail page content. It is refreshed at the end of
        // view_open_research_detail.
        m_concent_camera_view = new CameraView();
        m_concent_camera_view.Init(m_ui_container["concent_scroll_view"].transform, CameraView.ScrollDirection.Vertical);
        // Scroll view of the tree page. SetResearchTreeDetail refreshes it and PreviewResearchItem
        // scrolls it to a node.
        m_tech_tree_camera_view = new CameraView();
        m_tech_tree_camera_view.Init(m_ui_container["research_tree_page"]["tech_tree_scroll_view"].transform, CameraView.ScrollDirection.Vertical);

        // Pools the tree-node prefab. InitTechTreeItem takes items with AddItem, category changes
        // return them with ReturnAllItem, and view_close clears the pool.
        string prefab_path = "prefab/ui/ui_use_item/research_status_root";
        m_tech_tree_item_inst.Init(m_ui_container["tech_tree_use_item_root"].transform,
            (GameObject)(object)ResourceManager.Load(prefab_path, null), 0f, 0f, 1);
    }

    /// <summary>
    /// Opens the view and forwards the caller's map unchanged to the Research action for the
    /// requested page.
    /// </summary>
    public override IEnumerator view_open(Hashtable map)
    {
        UiUtil.SetClickable(transform, true);
        m_ui_container[m_trans].active = true;

        if (m_play_tween!=null)
        {
            m_play_tween.Play(true);
        }

        // "page_status" must hold a boxed int; unboxing a missing key throws. Values other than
        // the detail page or the list page only make the view visible and fill no page.
        int open_page_status = (int)map["page_status"];
        if (open_page_status == (int)RESEARCH_PAGE_TYPE.RESEARCH_DETAIL_PAGE)
        {
            MsgManager.Broadcast(MsgHelper.Action("Research", "action_open_research_detail"), map);
        }
        else if (open_page_status == (int)RESEARCH_PAGE_TYPE.RESEARCH_LIST_PAGE)
        {
            MsgManager.Broadcast(MsgHelper.Action("Research", "action_research_list_page"), map);
        }
        // Everything above runs at once, so the coroutine finishes on its first step.
        yield break;
    }

    /// <summary>
    /// Fills the list page from the map keys gems, is_researching, cur_research_action_list and
    /// tech_type_list. re_pos is optional.
    /// </summary>
    void view_research_list_page(Hashtable map)
    {

        // A missing re_pos defaults to true, so scroll positions reset. The tree back button sends
        // false to keep them. UpdateResearchListPage sends an empty map, so the list repositions
        // after a research finishes.
        bool repos = true;
        if (map.ContainsKey("re_pos"))
        {
            repos = (bool)map["re_pos"];
        }

        // Stops any earlier countdown before it may be restarted at the end of this method.
        // Without this, reopening the page would stack a second repeating invoke.
        CancelInvoke("UpdateResearchListPage");
        m_page_tabs.SetTab(m_ui_container["research_list_page"].transform);

        // Asks the building plugin to fill its shared building info into this page's transform.
        Hashtable hash_building = new Hashtable();
        hash_building.Add("page_trans", m_ui_container["research_list_page"].transform);
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_set_building_info"), hash_building);

        m_ui_container["gem_num_desc"].text = string.Empty + (int)map["gems"];
        m_is_researching = (bool)map["is_researching"];

        Transform selected_tran = m_ui_container["selected_frame"].transform;
        m_cur_research_action_list = (List<ActionDetail>)map["cur_research_action_list"];

        // top_left is first reset to the anchor used when nothing is being researched, then
        // lowered by one row height per running action. With two actions it moves down 2 × 102 =
        // 204 local units, leaving room for the researching rows.
        m_ui_container["research_list_panel"]["top_left"].transform.position = m_ui_container["no_researching_top_left_pos"].transform.position;
        m_ui_container["research_list_panel"]["top_left"].transform.localPosition -= new Vector3(0, researching_action_height * m_cur_research_action_list.Count, 0f);

        // Collects the distinct categories that have running research; the Contains check drops
        // duplicates. SetTechTypeItem uses this list to animate those category rows.
        m_researching_category_list = new List<int>();
        for (int i = 0; i < m_cur_research_action_list.Count; i++)
        {
            ActionParamResearch action_param = (ActionParamResearch)m_cur_research_action_list[i].m_param;
            ResearchBrief rb = ResearchModel.GetResearchBrief(action_param.m_id);
            if (!m_researching_category_list.Contains(rb.m_category))
            {
                m_researching_category_list.Add(rb.m_category);
            }
        }

        m_tech_type_list = (List<ResearchCategoryBrief>)map["tech_type_list"];
        List<Transform> list = new List<Transform>();

        // The single header row is built from template 0. The list is cleared so the next call
        // returns only the category rows, and each row's index i then matches m_tech_type_list.
        m_tect_type_ui_list.GopInstantiate(1, ref list, 0, true, repos, false);
        list.Clear();
        m_tect_type_ui_list.GopInstantiate(m_tech_type_list.Count, ref list, 1, false, repos);
        for (int i = 0; i < list.Count; i++)
        {
            SetTechTypeItem(list[i], i);
        }

        List<Transform> researching_list = new List<Transform>();
        // One row per running action. Each row is named with its index prefix so
        // UpdateResearchListPage can find row i by name.
        m_researching_list.Instantiate(m_cur_research_action_list.Count, ref researching_list, true);
        for (int i = 0; i < researching_list.Count; i++)
        {
            Transform tran = researching_list[i];
            tran.name = Util.AddParam(i) + "researching_info_item";
            SetResearchingProgressBar(tran, i);
        }

        // The repeating refresh and the selection frame are turned on only when the map reports
        // research in progress.
        if(m_is_researching)
        {
            m_ui_container[selected_tran].active = true;
            InvokeRepeating("UpdateResearchListPage", 1f, 1f);
        }
        else
        {
            m_ui_container[selected_tran].active = false;
        }
    }

    /// <summary>
    /// Draws row idx of m_cur_research_action_list: its icon, one of the free, help or speed-up
    /// buttons, and the progress bar with the remaining time.
    /// </summary>
    void SetResearchingProgressBar(Transform trans, int idx)
    {
        ActionDetail action_detail = m_cur_research_action_list[idx];
        // Goes negative once the end time has passed. It is clamped to 0 below, so the text and
        // bar show completion.
        long time_left = action_detail.m_time_end - TimerManager.GameTime();
        ActionParamResearch action_param = (ActionParamResearch)action_detail.m_param;
        ResearchBrief rb = ResearchModel.GetResearchBrief(action_param.m_id);
        m_ui_container[trans]["icon"].icon = rb.m_icon_name;

        if (time_left < 0)
        {
            time_left = 0;
        }

        // When the remaining seconds fit within the free instant time, the free button shows. For
        // example, with 300 free seconds, 240 left shows free, while 301 left falls to help or
        // speed up.
        int free_time = DataUtil.GetFreeInstantTime();
        if (free_time >= time_left)
        {
            m_ui_container[trans]["speed_up_status"].active = false;
            m_ui_container[trans]["free_status"].active = true;
            m_ui_container[trans]["help_status"].active = false;
            m_ui_container[trans]["fg_sp"].sprite = "progressbar_purple";
        }
        else 
        {
            m_ui_container[trans]["researching_progress_bar"]["fg_sp"].sprite = "progressbar_green";
            // Help is offered only when the player has joined an alliance, the action has
            // m_total_can_help 0 and it has no source alliance id. Otherwise speed up is shown.
            if (AllianceModel.HasJoin() && action_detail.m_total_can_help == 0 && action_detail.m_source_alliance_id==0)
            {
                m_ui_container[trans]["speed_up_status"].active = false;
                m_ui_container[trans]["free_status"].active = false;
                m_ui_container[trans]["help_status"].active = true;
            }
            else
            {
                m_ui_container[trans]["speed_up_status"].active = true;
                m_ui_container[trans]["free_status"].active = false;
                m_ui_container[trans]["help_status"].active = false;
            }
        }

        // Fraction of time elapsed. A 600-second action with 150 seconds left gives (600 − 150) /
        // 600 = 0.75.
        m_ui_container[trans]["researching_progress_bar"].sliderValue = (float)(action_detail.m_time_cost - time_left) / action_detail.m_time_cost;
        m_ui_container[trans]["researching_progress_bar"].text = Util.SecToDHMS(time_left);

        // Runs last, so during the guide all three buttons are hidden whichever branch chose one.
        if (GuideModel.IsGuideing())
        {
            m_ui_container[trans]["speed_up_status"].active = false;
            m_ui_container[trans]["free_status"].active = false;
            m_ui_container[trans]["help_status"].active = false;
        }
    }

    /// <summary>
    /// One-second tick started by view_research_list_page.
    /// </summary>
    void UpdateResearchListPage()
    {
        // Leaving the list page, or hiding the researching rows, stops the tick here, because
        // switching pages does not cancel it elsewhere.
        if (!m_ui_container["research_list_page"].active || !m_ui_container["researching_info_root"].active)
        {
            CancelInvoke("UpdateResearchListPage");
            return;
        }

        if (m_is_researching)
        {

            for (int i = 0; i < m_cur_research_action_list.Count; ++i)
            {
                long time_left = m_cur_research_action_list[i].m_time_end - TimerManager.GameTime();
                // The first finished action stops the tick and re-requests the list page with an
                // empty map. The page is rebuilt and rows after this one are not redrawn in this
                // tick.
                if (time_left <= 0)
                {
                    CancelInvoke("UpdateResearchListPage");
                    MsgManager.Broadcast(MsgHelper.Action("Research", "action_research_list_page"), new Hashtable());
                    return;
                }
                else
                {
                    // Finds the row by the same index-prefixed name given in
                    // view_research_list_page, so it relies on the action list being unchanged
                    // since the rows were built.
                    SetResearchingProgressBar(m_ui_container["researching_info_root"][Util.AddParam(i) + "researching_info_item"].transform, i);
                }
            }

        }
    }

    void view_fake_btn(Hashtable map)
    {
        m_ui_container["[1]tech_tree_root"]["[1]tech_item"]["researching_status"].active = true;
    }

    /// <summary>
    /// Fills the detail page from map["tech_detail"]. When a countdown ends, the timers below
    /// broadcast action_open_research_detail with tech_id and re_pos false to ask for this page
    /// again.
    /// </summary>
    void view_open_research_detail(Hashtable map)
    {
        m_ui_container[m_trans].active = true;
        m_page_tabs.SetTab(m_ui_container["research_detail_page"].transform);

        ResearchDetail detail = (ResearchDetail)map["tech_detail"];
        // Kept so those re-requests name the same technology.
        m_cur_tech_id = detail.m_id;

        // The bar is level divided by top level. Multiplying by 1.0 forces floating division, so
        // level 3 of 10 gives 0.3 and not integer 0.
        m_ui_container["research_level_progress_bar"]["desc"].text = DocmData.GetEscLabel(8, detail.m_level + "&" + detail.m_top_level);
        m_ui_container["research_level_progress_bar"].sliderValue = (float)(detail.m_level*1.0 / detail.m_top_level);
        // Locked technologies get a grey icon. Every other status resets it to white, because the
        // widget keeps the colour from the last detail shown.
        if (detail.m_research_status == (int)RESEARCH_STATUS.LOCK)
        {
            m_ui_container["basic_info_root"]["top_info"]["detail_tech_icon"].color = Color.gray;
        }
        else
        {
            m_ui_container["basic_info_root"]["top_info"]["detail_tech_icon"].color = Color.white;
        }

        // Shows the current and next level buff texts. The max-level branch below hides this block
        // again.
        if (detail.m_need_show_level_buff)
        {
            m_ui_container["basic_info_root"]["top_info"]["buff_desc_root"].active = true;
            string cur_desc = GetRdBuffDetail(detail.m_cur_level_bonus_type, detail.m_cur_level_buff_value);
            string next_desc = GetRdBuffDetail(detail.m_next_level_bonus_type, detail.m_next_level_buff_value);
            m_ui_container["basic_info_root"]["top_info"]["buff_desc_root"]["cur_desc"].text
                = DocmData.GetEscLabel(18041, cur_desc);
            m_ui_container["basic_info_root"]["top_info"]["buff_desc_root"]["next_desc"].text
                = DocmData.GetEscLabel(18042, next_desc);
        }
        else
        {
            m_ui_container["basic_info_root"]["top_info"]["buff_desc_root"].active = false;
        }

        UITransform detail_page_trans = m_ui_container["research_detail_page"];
        detail_page_trans["detail_page_title_desc"].text = detail.m_name;
        detail_page_trans["detail_tech_icon"].icon = detail.m_icon_name;
        detail_page_trans["detail_tech_info_desc"].text = detail.m_desc;
        UiUtil.SetBackgroundHeight(detail_page_trans["detail_tech_info_desc"].transform,
            detail_page_trans["detail_tech_info_root"]["desc_bg"].transform, 24, 4f);

        List<Transform> list = new List<Transform>();
        // One requirement row per requirement. Reward rows hold the buffs followed by the rewards,
        // so their count is the sum of both lists.
        m_require_list.Instantiate(detail.m_requirement.Count, ref list, true);
        DataUtil.SetRequireListValues(list, detail.m_requirement, true);

        int count = detail.m_buff_list.Count + detail.m_reward_list.Count;
        List<Transform> reward_list = new List<Transform>();
        m_reward_list.Instantiate(count, ref reward_list, true);
        DataUtil.SetUpgradeRewardsListValues(reward_list, detail.m_buff_list, detail.m_reward_list);

        // At max level the mastered panel replaces the status panels, the buff, requirement and
        // reward sections are hidden, and the info section is linked straight to the help section.
        if (detail.m_level == detail.m_top_level)
        {
            m_detail_page_status_tabs.SetTab(detail_page_trans["max_level_status_root"].transform);

            m_ui_container["basic_info_root"]["top_info"]["buff_desc_root"].active = false;
            detail_page_trans["require_info_root"].active = false;
            detail_page_trans["reward_info_root"].active = false;

            // Shows the current buff when the detail asks for one, otherwise a fixed label.
            if (detail.m_need_show_level_buff)
            {
                string cur_desc = GetRdBuffDetail(detail.m_cur_level_bonus_type, detail.m_cur_level_buff_value);
                detail_page_trans["max_level_status_root"]["mastered_plus_desc"].text = DocmData.GetEscLabel(18041, cur_desc);
            }
            else
            {
                detail_page_trans["max_level_status_root"]["mastered_plus_desc"].text = DocmData.GetLabel(38000);
            }
            
            UiUtil.SetWidgetUpDown(detail_page_trans["detail_tech_info_root"].transform,
                detail_page_trans["help_info_root"].transform, 10f, true);
        }
        else
        {
            // The reward section shows for every status below max level. Whether requirements show
            // depends on the upgrading check further down.
            detail_page_trans["reward_info_root"].active = true;
            // CAN_RESEARCH shows the gem cost and times. Both researching statuses share one panel
            // with a countdown. LACK_RELY and LOCK share the dependency panel. RESEARCH_UPGRADING
            // gets its own timer. Any other value leaves the previously selected panel.
            switch (detail.m_research_status)
            {
                case (int)RESEARCH_STATUS.CAN_RESEARCH:
                    m_detail_page_status_tabs.SetTab(detail_page_trans["requirements_met_status"].transform);
                    detail_page_trans["requirements_met_status"]["gem_info"].text = Util.LongValueToCommaString(detail.m_gem_cost);
                    
                    DataUtil.SetBtnInnerInfo(detail_page_trans["requirements_met_status"]["gem_info"].transform);
                    detail_page_trans["requirements_met_status"]["time_info"].text = Util.SecToDHMS(detail.m_upgrade_time);
                    DataUtil.SetBtnInnerInfo(detail_page_trans["requirements_met_status"]["time_info"].transform);
                    detail_page_trans["requirements_met_status"]["bound_time_info_root"]["basic_time_root"]["time_desc"].text = 
                        Util.SecToDHMS(detail.m_basic_upgrade_time);

                    break;
                case (int)RESEARCH_STATUS.RESEARCHING:
                case (int)RESEARCH_STATUS.LACK_RESOURCE_AND_RESEARCHING:
                    m_detail_page_status_tabs.SetTab(detail_page_trans["researching_other_status"].transform);
                    // The lack-resources variant hides the gem price that the normal researching
                    // variant fills in.
                    if (detail.m_research_status == (int)RESEARCH_STATUS.LACK_RESOURCE_AND_RESEARCHING)
                    {
                        detail_page_trans["researching_other_status"]["normal_status"].active = false;
                        detail_page_trans["researching_other_status"]["lack_res_status"].active = true;
                    }
                    else
                    {
                        detail_page_trans["researching_other_status"]["lack_res_status"].active = false;
                        detail_page_trans["researching_other_status"]["normal_status"].active = true;
                        detail_page_trans["researching_other_status"]["normal_status"]["gem_info"].text = Util.LongValueToCommaString(detail.m_gem_cost);
                        DataUtil.SetBtnInnerInfo(detail_page_trans["researching_other_status"]["normal_status"]["gem_info"].transform);
                    }

                    // Written now so the text is right before RefreshDetailTimeLeft first runs one
                    // second later.
                    detail_page_trans["researching_other_status"]["researching_time_desc"].text
                            = Util.SecToDHMS(detail.m_end_time - TimerManager.GameTime());
                    // RefreshDetailTimeLeft counts down from this stored end time.
                    m_detail_end_time = detail.m_end_time;
                    InvokeRepeating("RefreshDetailTimeLeft", 1f, 1f);

                    break;
                case (int)RESEARCH_STATUS.LACK_RESOURCE:
                    m_detail_page_status_tabs.SetTab(detail_page_trans["lack_resources_status"].transform);
                    break;
                case (int)RESEARCH_STATUS.LACK_RELY:
                case (int)RESEARCH_STATUS.LOCK:
                    m_detail_page_status_tabs.SetTab(detail_page_trans["lack_rely_status"].transform);
                    break;
                case (int)RESEARCH_STATUS.RESEARCH_UPGRADING:
                    m_detail_page_status_tabs.SetTab(detail_page_trans["research_upgrading_status_root"].transform);
                    SetUpgradingValue(detail);
                    break;
            }

            // These calls chain the sections in display order. Titles link to their lists, then
            // info, requirements, rewards and help link in turn with the given gaps; requirements
            // are skipped while upgrading.
            UiUtil.SetWidgetUpDown(detail_page_trans["require_info_root"]["require_title"].transform,
                detail_page_trans["require_info_root"]["require_list_root"].transform, 0f, true);
            UiUtil.SetWidgetUpDown(detail_page_trans["reward_info_root"]["reward_title"].transform,
                detail_page_trans["reward_info_root"]["reward_list_root"].transform, 0f, true);

            if (detail.m_research_status == (int)RESEARCH_STATUS.RESEARCH_UPGRADING)
            {
                detail_page_trans["require_info_root"].active = false;
                UiUtil.SetWidgetUpDown(detail_page_trans["detail_tech_info_root"].transform,
                    detail_page_trans["reward_info_root"].transform, 10f, true);
            }
            else
            {
                detail_page_trans["require_info_root"].active = true;
                UiUtil.SetWidgetUpDown(detail_page_trans["detail_tech_info_root"].transform,
                    detail_page_trans["require_info_root"].transform, 10f, true);
                UiUtil.SetWidgetUpDown(detail_page_trans["require_info_root"].transform,
                    detail_page_trans["reward_info_root"].transform, 0f, true);
            }

            UiUtil.SetWidgetUpDown(detail_page_trans["reward_info_root"].transform,
                detail_page_trans["help_info_root"].transform, 10f, true);
        }

        // Unlike the list page, re_pos is required here; a missing key fails when unboxed.
        bool repos = (bool)map["re_pos"];
        m_concent_camera_view.UpdateView(repos, false);
    }

    /// <summary>
    /// Formats a buff value by type. For type 0, values below 10000 use the float's own text (2500
    /// → "2500", 12.5 → "12.5"), and larger values are truncated to long for LongValueToString.
    /// TIME values become "-" plus the whole seconds in hour-minute-second form. Any other type is
    /// passed into label 5.
    /// </summary>
    string GetRdBuffDetail(int type, float val)
    {

        string desc = string.Empty;
        if (type == 0)
        {
            if (val < 10000)
            {
                desc = val.ToString();
            }
            else
            {
                desc = Util.LongValueToString((long)val);
            }
        }
        else if (type == (int)BUFF_REWARD_TYPE.TIME)
        {
            desc = "-" + Util.SecToHMS((int)val);
        }
        else
        {
            desc = DocmData.GetEscLabel(5, val + "");
        }

        return desc;
    }

    /// <summary>
    /// Fetches the technology's action as a tech action, draws the panel once at once, then
    /// restarts the one-second tick. Cancelling first keeps only one tick running.
    /// </summary>
    void SetUpgradingValue(ResearchDetail detail)
    {
        m_action_detail = ActionModel.GetActionDetail(detail.m_action_id, (int)ACTION_MAIN_TYPE.MAIN_TECH);
        SetConstructionTime(m_ui_container["research_detail_page"]["research_upgrading_status_root"].transform);

        CancelInvoke("UpdateResearchUpgradingTime");
        InvokeRepeating("UpdateResearchUpgradingTime", 1f, 1f);
    }

    /// <summary>
    /// Each call looks the stored action up again by its id, so every tick uses the current end
    /// time. Returns true when the action no longer exists (id −1) or its time is up; callers take
    /// true as the signal to reload the detail.
    /// </summary>
    bool SetConstructionTime(Transform root)
    {
        m_action_detail = ActionModel.GetActionDetail(m_action_detail.m_action_id, (int)ACTION_MAIN_TYPE.MAIN_NONE);
        // With no action, it returns before touching any widget, so the panel keeps its last drawn
        // values.
        if (m_action_detail.m_action_id == -1)
        {
            return true;
        }

        bool bfinish = false;
        long tLeft = m_action_detail.m_time_end - TimerManager.GameTime();
        if (tLeft <= 0)
        {
            bfinish = true;
        }

        int free_time = DataUtil.GetFreeInstantTime();
        // Uses the same free, help or speed-up rule as the list rows, on the "_root" widgets and
        // without the guide override. tLeft is not clamped here.
        if (free_time >= tLeft)
        {
            m_ui_container[root]["speed_up_status_root"].active = false;
            m_ui_container[root]["free_status_root"].active = true;
            m_ui_container[root]["help_status_root"].active = false;
        }
        else if (AllianceModel.HasJoin() && m_action_detail.m_total_can_help == 0 && m_action_detail.m_source_alliance_id == 0)
        {
            m_ui_container[root]["speed_up_status_root"].active = false;
            m_ui_container[root]["free_status_root"].active = false;
            m_ui_container[root]["help_status_root"].active = true;
        }
        else
        {
            m_ui_container[root]["speed_up_status_root"].active = true;
            m_ui_container[root]["free_status_root"].active = false;
            m_ui_container[root]["help_status_root"].active = false;
        }

        m_ui_container[root]["span_time"]["time_desc"].text = Util.SecToDHMS(tLeft);
        // A 600-second action with 150 seconds left gives 1 − 150 / 600 = 0.75.
        m_ui_container[root]["span_time"]["progress_bar"].sliderValue = 1 - 1f * tLeft / m_action_detail.m_time_cost;
        return bfinish;
    }

    /// <summary>
    /// One-second tick started by SetUpgradingValue.
    /// </summary>
    void UpdateResearchUpgradingTime()
    {
        if (!m_ui_container["research_detail_page"]["research_upgrading_status_root"].active)
        {
            CancelInvoke("UpdateResearchUpgradingTime");
        }

        // When the action has finished or disappeared, the tick stops and the detail page is
        // re-requested for m_cur_tech_id without repositioning.
        if (SetConstructionTime(m_ui_container["research_detail_page"]["research_upgrading_status_root"].transform))
        {
            CancelInvoke("UpdateResearchUpgradingTime");
            Hashtable hash_param = new Hashtable();
            hash_param.Add("re_pos", false);
            hash_param.Add("tech_id", m_cur_tech_id);
            MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_open_research_detail"), hash_param);
            return;
        }
    }

    /// <summary>
    /// Tears down everything the pages started: the node coroutine, every timer, pooled nodes, the
    /// loaded tree and the tween.
    /// </summary>
    public override IEnumerator view_close(Hashtable map)
    {
        // Stopping by name works because FillTechTree starts this coroutine with its string name;
        // Unity stops only coroutines that were started by name.
        StopCoroutine("InitTechTreeItem");

        BoxCollider box = UiUtil.SetClickable(transform, false);
        if (box != null)
        {
            box.enabled = true;
        }

        // Without arguments this cancels every Invoke on this component, so all the countdowns
        // above stop together.
        CancelInvoke();
        m_tech_tree_item_inst.Clear();

        // A destroyed object compares equal to null in Unity, so the next tree page loads its
        // prefab again in LoadTechTreeRoot.
        if (m_last_tree_frame_tran != null)
        {
            GameObject.DestroyImmediate(m_last_tree_frame_tran.gameObject);
        }

        if (m_play_tween!=null)
        {
            m_play_tween.Play(false);
        }

        ClearParam();
        yield break;
    }

    void view_back_btn(Hashtable map)
    {
    }

    /// <summary>
    /// Returns to the list page with re_pos false so its scroll position is kept.
    /// </summary>
    void view_tree_back_btn(Hashtable map)
    {
        Hashtable hash_param = new Hashtable();
        hash_param.Add("re_pos", false);
        MsgManager.Broadcast(MsgHelper.Action("Research", "action_research_list_page"), hash_param);
    }

    /// <summary>
    /// A category was picked. Nodes go back to the pool and the old tree is destroyed, so
    /// SetResearchTreeDetail loads the prefab for the new category. view_refresh_tree_page skips
    /// this and refills the tree it already holds.
    /// </summary>
    void view__d_research_list_item(Hashtable hash_param)
    {
        m_tech_tree_item_inst.ReturnAllItem();
        if (m_last_tree_frame_tran != null)
        {
            GameObject.DestroyImmediate(m_last_tree_frame_tran.gameObject);
        }
        SetResearchTreeDetail(hash_param);
    }

    void view_refresh_tree_page(Hashtable hash_param)
    {
        SetResearchTreeDetail(hash_param);
    }

    /// <summary>
    /// Shows the tree page from the map keys type_brief, re_pos, tech_list and
    /// last_oprate_tech_dic. All are required, since each is cast directly.
    /// </summary>
    private void SetResearchTreeDetail(Hashtable hash_param)
    {
        m_page_tabs.SetTab(m_ui_container["research_tree_page"].transform);
        m_ui_container["tech_tree_use_item_root"].active = false;
        
        ResearchCategoryBrief type_brief = (ResearchCategoryBrief)hash_param["type_brief"];
        m_repos = (bool)hash_param["re_pos"];
        
        m_ui_container["tree_page_title_desc"].text = type_brief.m_desc;
        m_tech_list = (List<ResearchBrief>)hash_param["tech_list"];

        m_last_oprate_tech_dic = (Dictionary<int, int>)hash_param["last_oprate_tech_dic"];

        // The prefab is loaded only when no tree is held. If it cannot be loaded, filling is
        // skipped but the scroll view is still updated.
        if (m_last_tree_frame_tran == null)
        {
            m_last_tree_frame_tran = LoadTechTreeRoot(type_brief.m_category);
        }

        if (m_last_tree_frame_tran != null)
        {
            FillTechTree(m_last_tree_frame_tran, m_tech_list, type_brief.m_category);
        }

        m_tech_tree_camera_view.UpdateView(m_repos, false);
    }

    /// <summary>
    /// Builds the path as prefix plus the category's index prefix plus "tech_tree_root", and
    /// returns null when nothing loads at that path.
    /// </summary>
    Transform LoadTechTreeRoot(int category)
    {
        Transform target_transform = m_ui_container["research_tree_page"]["tree_tab_root"]["tech_tree_scroll_view"].transform;
        string prefab_name = Util.AddParam(category) + "tech_tree_root";
        string tree_path = m_tech_prefab_path + prefab_name;

        GameObject tree = ResourceManager.LoadInstantiate(tree_path);
        if (tree == null)
        {
            return null;
        }

        Util.SetLayer(tree, target_transform.gameObject.layer);

        // After reparenting, scale and position are reset so the tree sits at the scroll view's
        // origin at unit scale.
        m_ui_container[tree].parent = target_transform;
        m_ui_container[tree].transform.localScale = Vector3.one;
        m_ui_container[tree].transform.localPosition = Vector3.zero;
        return tree.transform;
    }

    /// <summary>
    /// One-second tick started by InitTechTreeItem for the node being researched. It stops when
    /// that node is gone or hidden, and asks for a tree refresh once the game time reaches the
    /// stored end time.
    /// </summary>
    private void UpdateResearchingTechStatus()
    {
        if (m_researching_tech == null || !m_ui_container[m_researching_tech].active)
        {
            CancelInvoke("UpdateResearchingTechStatus");
            return;
        }

        if (TimerManager.GameTime() >= m_researching_tech_end_time)
        {
            CancelInvoke("UpdateResearchingTechStatus");
            MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_refresh_tree_page"), new Hashtable());
            return;
        }
    }

    /// <summary>
    /// Sets the state of the tree's connecting lines and starts the node-placement coroutine. It
    /// then hides unused node slots and shows the last-operated technology for the category.
    /// </summary>
    void FillTechTree(Transform item_root, List<ResearchBrief> list, int research_category)
    {
        Dictionary<string, Transform> line_key_map = new Dictionary<string, Transform>();
        Dictionary<string, Transform> common_line_key_map = new Dictionary<string, Transform>();

        Transform line_root = m_ui_container[item_root]["tech_tree_line_root"].transform;

        // Each line's name carries the node indices it connects, read back by GetParamList. A line
        // naming any index at or beyond list.Count is hidden and skipped; with 5 technologies, a
        // line naming 3 and 5 is hidden.
        for (int i = 0; i < line_root.childCount; i++)
        {
            Transform line_trans = line_root.GetChild(i);

            List<string> index_list = Util.GetParamList(line_trans.name);

            bool bcontinue = false;
            foreach (string index_str in index_list)
            {
                if (int.Parse(index_str) >= list.Count)
                {
                    m_ui_container[line_trans].active = false;
                    bcontinue = true;
                    break;
                }
            }

            if (bcontinue)
            {
                continue;
            }

            // Names ending in "line_item" belong to a single node. Names ending in
            // "line_item_common" are shared by several nodes, start with unlock off and build up
            // their state in the loop below. Dictionary.Add throws on a repeated name.
            if (line_trans.name.EndsWith("line_item"))
            {
                line_key_map.Add(line_trans.name, line_trans);
            }
            else if (line_trans.name.EndsWith("line_item_common"))
            {
                m_ui_container[line_trans]["unlock_status"].active = false;
                common_line_key_map.Add(line_trans.name, line_trans);
            }
        }

        Hashtable hash_param = new Hashtable();
        hash_param.Add("item_root", item_root);
        hash_param.Add("list", list);
        // Started by string name so view_close can stop it. When re_pos is set, node placement may
        // run over several frames while the line setup below continues.
        StartCoroutine("InitTechTreeItem", hash_param);

        for (int i = 0; i < list.Count; i++)
        {
            ResearchBrief rb = list[i];
            string line_key = Util.AddParam(i) + "line_item";

            if (line_key_map.ContainsKey(line_key))
            {
                if (rb.m_node_status == (int)RESEARCH_NODE_STATUS.HIDE)
                {
                    m_ui_container[item_root]["tech_tree_line_root"][line_key].active = false;
                }
                else
                {
                    bool unlock = rb.m_is_unlock
                                  && rb.m_node_status == (int)RESEARCH_NODE_STATUS.NORMAL;
                    m_ui_container[item_root]["tech_tree_line_root"][line_key]["unlock_status"].active = unlock;
                    m_ui_container[item_root]["tech_tree_line_root"][line_key]["lock_status"].active = !unlock;
                }
            }

            // Only the first common line whose name contains node i's index prefix is updated,
            // because of the break below.
            string common_line_key = Util.AddParam(i);
            foreach (string key in common_line_key_map.Keys)
            {
                if (key.Contains(common_line_key))
                {

                    if (rb.m_node_status == (int)RESEARCH_NODE_STATUS.HIDE)
                    {
                        // A hidden node hides a shared line only when every node that line names
                        // is hidden.
                        if (CanCommonLineHide(list, key))
                        {
                            m_ui_container[common_line_key_map[key]].active = false;
                        }
                    }
                    else
                    {
                        // The unlock state builds up across nodes. It stays on when an earlier
                        // node already unlocked the line, provided this node is NORMAL. A node
                        // that is neither NORMAL nor HIDE turns it off.
                        bool unlock = (m_ui_container[common_line_key_map[key]]["unlock_status"].active || rb.m_is_unlock)
                                        && rb.m_node_status == (int)RESEARCH_NODE_STATUS.NORMAL;
                        m_ui_container[common_line_key_map[key]]["unlock_status"].active = unlock;
                        m_ui_container[common_line_key_map[key]]["lock_status"].active = !unlock;
                    }
                    break;
                }
            }
        }

        // Hides leftover node slots from list.Count upward. It stops at the first missing slot
        // name or at 100; with 12 technologies and 15 slots, slots 12 to 14 are hidden.
        for (int i = list.Count; i < 100; i++)
        {
            string item_key = Util.AddParam(i) + "tech_item";
            if (m_ui_container[item_root][item_key] != null)
            {
                m_ui_container[item_root][item_key].active = false;
            }
            else
            {
                break;
            }
        }

        // last_oprate_tech_dic maps a category to a research id. That id's name is shown only when
        // this category has an entry.
        if (m_last_oprate_tech_dic.ContainsKey(research_category))
        {
            ResearchBrief last_brief = ResearchModel.GetResearchBrief(m_last_oprate_tech_dic[research_category]);
            m_ui_container[item_root]["last_operate_research_status"].active = true;
            m_ui_container[item_root]["last_operate_research_status"]["last_operate_research_desc"].text
                = DocmData.GetEscLabel(18043, last_brief.m_name);
        }
        else
        {
            m_ui_container[item_root]["last_operate_research_status"].active = false;
        }
    }

    /// <summary>
    /// Fills one category row. The category's index prefix is added in front of the row name, and
    /// the met or not-met tab is chosen from m_can_research. An idx beyond the list only sets the
    /// shadow depth.
    /// </summary>
    void SetTechTypeItem(Transform cur_trans, int idx)
    {
        if (idx < m_tech_type_list.Count)
        {
            ResearchCategoryBrief type_brief = m_tech_type_list[idx];
            cur_trans.name = Util.AddParam(type_brief.m_category) + cur_trans.name;
            m_ui_container[cur_trans].active = true;
            if (type_brief.m_can_research)
            {
                m_ui_container[cur_trans]["requirements_not_meet_tab"].active = false;
                m_ui_container[cur_trans]["requirements_meet_tab"]["tech_type_meet_name_desc"].text = type_brief.m_desc;
                m_ui_container[cur_trans]["requirements_meet_tab"]["tech_type_icon"].icon = type_brief.m_icon_name;
            }
            else
            {
                m_ui_container[cur_trans]["requirements_meet_tab"].active = false;
                m_ui_container[cur_trans]["requirements_not_meet_tab"]["tech_type_meet_name_desc"].text = type_brief.m_desc;
                m_ui_container[cur_trans]["requirements_not_meet_tab"]["tech_type_not_meet_name_desc"].text = type_brief.m_not_meet_desc;
                m_ui_container[cur_trans]["requirements_not_meet_tab"]["tech_type_icon"].icon = type_brief.m_icon_name;
                m_ui_container[cur_trans]["arrow_sp"].active = false;
            }

            // The animation plays only on rows whose category has research running, as collected
            // in view_research_list_page.
            if (m_researching_category_list.Contains(type_brief.m_category))
            {
                m_ui_container[cur_trans]["anim_root"].active = true;
                ResourceManager.LoadAnimation(m_ui_container[cur_trans]["anim_root"].transform, "animation/CamlanThrone-ef01", null);
            }
            else
            {
                m_ui_container[cur_trans]["anim_root"].active = false;
            }
        }

        // Depth follows the row index. It runs even when idx is out of range.
        UiUtil.SetShadowItemDepth(m_ui_container[cur_trans]["bg"].transform, idx);
    }

    /// <summary>
    /// One-second tick for the detail page's researching countdown. It stops when the panel is
    /// hidden. At zero it clears the stored end time, stops, and re-requests the detail for
    /// m_cur_tech_id without repositioning.
    /// </summary>
    void RefreshDetailTimeLeft()
    {
        if (!m_ui_container["researching_other_status"].active)
        {
            CancelInvoke("RefreshDetailTimeLeft");
            return;
        }

        long time_left = m_detail_end_time - TimerManager.GameTime();
        if (time_left <= 0)
        {
            m_detail_end_time = 0;
            CancelInvoke("RefreshDetailTimeLeft");

            Hashtable hash_param = new Hashtable();
            hash_param.Add("re_pos", false);
            hash_param.Add("tech_id", m_cur_tech_id);
            MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_open_research_detail"), hash_param);

            return;
        }

        // The remaining time is computed again for display, from the same end time checked above.
        string time_desc = Util.SecToDHMS(m_detail_end_time - TimerManager.GameTime());
        m_ui_container["researching_other_status"]["researching_time_desc"].text = time_desc;
    }

    /// <summary>
    /// Scrolls the tree view vertically to the node slot whose index ResearchModel gives for
    /// item_id. The slot is found by the same index-prefixed "tech_item" name that InitTechTreeItem
    /// uses.
    /// </summary>
    public void PreviewResearchItem(int item_id)
    {
        int category = ResearchModel.GetResearchCategory(item_id);

        CameraView target_camera_view;
        Transform scrollview_root = m_ui_container["tech_tree_scroll_view"].transform;
        target_camera_view = m_tech_tree_camera_view;

        int idx = ResearchModel.GetIndexInResearchBriefListByID(item_id);
        Transform target_tran = m_ui_container[scrollview_root][Util.AddParam(idx) + "tech_item"].transform;

        target_camera_view.LookAtVertical(target_tran);
    }

    /// <summary>
    /// Returns every pooled node, then for each node that is not hidden takes a pooled item and
    /// places it under the slot named by the node's index prefix plus "tech_item".
    /// </summary>
    public IEnumerator InitTechTreeItem(Hashtable hash_param)
    {
        m_tech_tree_item_inst.ReturnAllItem();

        Transform item_root = (Transform)hash_param["item_root"];
        List<ResearchBrief> list = (List<ResearchBrief>)hash_param["list"];

        for (int i = 0; i < list.Count; i++)
        {
            ResearchBrief rb = list[i];

            if (rb.m_node_status == (int)RESEARCH_NODE_STATUS.HIDE)
            {
                continue;
            }

            // With m_repos set it waits a frame at i = 10, 20, 30 and so on. A hidden node at such
            // an index is skipped before this check, so no wait happens there. With m_repos false
            // every node is placed in one frame.
            if (i > 9 && i % 10 == 0 && m_repos)
            {
                yield return new WaitForEndOfFrame();
            }
            
            string item_name = Util.AddParam(i) + "tech_item";
            Transform item_tran = m_tech_tree_item_inst.AddItem();
            item_tran.parent = m_ui_container[item_root][item_name].transform;
            item_tran.localScale = Vector3.one;
            item_tran.localPosition = Vector3.zero;
            m_ui_container[item_tran].layer = m_ui_container[m_trans].layer;
            // Pooled items keep the states of their previous use, so every marker is cleared
            // before one is chosen below.
            m_ui_container[item_tran]["full_level_status"].active = false;
            m_ui_container[item_tran]["can_upgrade_status"].active = false;
            m_ui_container[item_tran]["lock_status"].active = false;
            m_ui_container[item_tran]["researching_status"].active = false;

            if (rb.m_node_status == (int)RESEARCH_NODE_STATUS.NORMAL)
            {
                m_ui_container[item_tran]["normal_status"].SetTab();
                m_ui_container[item_tran]["normal_status"]["tech_name_desc"].text = rb.m_name;
                m_ui_container[item_tran]["normal_status"]["tech_icon"].icon = rb.m_icon_name;
                m_ui_container[item_tran]["normal_status"]["tech_level_desc"].text = string.Empty + rb.m_level + "/" + rb.m_top_level;
                m_ui_container[item_tran]["normal_status"]["progress_bar"].sliderValue = (float)rb.m_level / (float)rb.m_top_level;
                IconCtrl.LoadIcon(m_ui_container[item_tran]["normal_status"]["bg_sp"].transform,
                        DataUtil.GetIconName(ICON_TYPE.ICON_SMALL_TEXTURE, 52),false);

                // Priority order: full level, then locked, then researching, otherwise upgradable.
                if (rb.m_level == rb.m_top_level)
                {
                    m_ui_container[item_tran]["full_level_status"].active = true;
                    IconCtrl.LoadIcon(m_ui_container[item_tran]["full_level_status"]["full_level_sp"].transform,
                        DataUtil.GetIconName(ICON_TYPE.ICON_SMALL_TEXTURE, 51),false);
                }
                else if (!rb.m_is_unlock)
                {
                    m_ui_container[item_tran]["lock_status"].active = true;
                }
                else if (rb.m_is_researching)
                {
                    m_ui_container[item_tran]["researching_status"].active = true;
                    IconCtrl.LoadIcon(m_ui_container[item_tran]["researching_status"]["researching_sp"].transform,
                        DataUtil.GetIconName(ICON_TYPE.ICON_SMALL_TEXTURE, 51),false);
                    // Remembered for UpdateResearchingTechStatus. If several nodes are
                    // researching, the last one placed is tracked, and restarting the tick keeps
                    // only one running.
                    m_researching_tech = m_ui_container[item_tran].transform;
                    m_researching_tech_end_time = rb.m_end_time;
                    m_researching_id = rb.m_id;

                    CancelInvoke("UpdateResearchingTechStatus");
                    InvokeRepeating("UpdateResearchingTechStatus", 1f, 1f);
                }
                else
                {
                    m_ui_container[item_tran]["can_upgrade_status"].active = true;
                }
            }
            else if (rb.m_node_status == (int)RESEARCH_NODE_STATUS.LOCK)
            {
                
                m_ui_container[item_tran]["common_info_tab_group"]["lock_status"].SetTab();
                m_ui_container[item_tran]["common_info_tab_group"]["lock_status"]["tech_icon"].icon = DataUtil.GetIconName(ICON_TYPE.ICON_SMALL_TEXTURE, 77);
                m_ui_container[item_tran]["common_info_tab_group"]["lock_status"]["lock_icon"].icon = DataUtil.GetIconName(ICON_TYPE.ICON_SMALL_TEXTURE, 78);
            }

            // The lock mask is applied when the node is not unlocked or its status is LOCK; every
            // other node gets the unlock mask.
            if (!rb.m_is_unlock || rb.m_node_status == (int)RESEARCH_NODE_STATUS.LOCK)
            {
                UiUtil.SetLockMask(m_ui_container[item_tran].transform);
            }
            else
            {
                UiUtil.SetUnLockMask(m_ui_container[item_tran].transform);
            }
        }
    }

    /// <summary>
    /// Returns true only when every node index in the line's name is HIDE, so an empty index list
    /// also gives true. FillTechTree has already skipped lines naming indices beyond the list, so
    /// list[idx] stays in range.
    /// </summary>
    bool CanCommonLineHide(List<ResearchBrief> list, string common_line_name)
    {
        bool can_hide = true;
        List<string> index_list = Util.GetParamList(common_line_name);
        foreach (string index_str in index_list)
        {
            int idx = int.Parse(index_str);
            ResearchBrief rb = list[idx];
            can_hide = can_hide && rb.m_node_status == (int)RESEARCH_NODE_STATUS.HIDE;
        }

        return can_hide;
    }

    private static BetterList<Transform> m_tech_item_pool = new BetterList<Transform>();

    /// <summary>
    /// Height of one researching row. It is used both to space those rows and to shift the list
    /// panel per running action.
    /// </summary>
    const float researching_action_height = 102;

    private List<ResearchCategoryBrief> m_tech_type_list;

    private ObjInstantian m_require_list;
    private ObjInstantian m_reward_list;
    private ObjInstantian m_researching_list;

    private List<ResearchBrief> m_tech_list;

    private CameraView m_economics_camera_view;
    private CameraView m_wall_camera_view;
    private CameraView m_troop_camera_view;
    private CameraView m_concent_camera_view;
    private CameraView m_tech_tree_camera_view;

    /// <summary>
    /// Set from the list page's map. It decides whether the list page's countdown runs.
    /// </summary>
    private bool m_is_researching;

    private List<int> m_researching_category_list = new List<int>();
    private int m_cur_tech_id;

    private ActionDetail m_action_detail;
    /// <summary>
    /// Tree instance kept across refreshes. It is destroyed on a category change and on close.
    /// </summary>
    private Transform m_last_tree_frame_tran;
    /// <summary>
    /// Taken from the tree page's map. It controls frame-spreading in InitTechTreeItem and the
    /// camera refresh.
    /// </summary>
    private bool m_repos;
    private Transform m_researching_tech;
    long m_researching_tech_end_time;
    int m_researching_id;
    private ObjInstantian m_tech_tree_item_inst = new ObjInstantian();
    /// <summary>
    /// End time for the detail countdown, reset to 0 once it finishes.
    /// </summary>
    long m_detail_end_time = 0;

    private List<ActionDetail> m_cur_research_action_list = new List<ActionDetail>();
    /// <summary>
    /// Maps a category to the research id last operated on in it.
    /// </summary>
    private Dictionary<int, int> m_last_oprate_tech_dic = new Dictionary<int, int>();
}
