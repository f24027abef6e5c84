/*
 * Drives the research screen. Every action_* coroutine is a handler reached by a MsgManager
 * broadcast whose name is built with MsgHelper.Action, and most handlers end by broadcasting the
 * next step instead of calling it directly. Work moves through three pages. The list page loads
 * categories and the running research actions. The tree page loads the techs of m_last_click_type.
 * The detail page loads m_research_detail. Button handlers on each page read the state the last
 * render stored, so a detail must be opened before its buttons fire, and a list or tree index is
 * valid only for the rendering that produced it. Server calls go through NetProtocol.SyncRequest
 * and check NetProtocol.GetErrCode before updating the shared
 * ResearchModel.m_last_oprate_tech_dic.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// Screen controller built on BuildingBaseCtl. Broadcasts such as MsgHelper.Action(m_cur_plugin,
/// "action_research_list_page") reach the handlers below by name, and each hands its Hashtable to
/// RenderView for display.
/// </summary>
public class ResearchCtl : BuildingBaseCtl
{
    /// <summary>
    /// Set to the RESEARCH_PAGE_TYPE of the page most recently rendered by the list, tree and
    /// detail handlers.
    /// </summary>
    int m_status;//界面状态。用于指导初始化界面内容的多种情况
    List<ResearchCategoryBrief> m_tech_type_list; //科技分类列表
    List<ResearchBrief> m_tech_list;    //科技简要信息列表
    /// <summary>
    /// Set from the open parameters and reset to null in action_close once it has been broadcast.
    /// </summary>
    string m_callback;  //回调字符串, 空字符表示不需要回调函数.
    /// <summary>
    /// The page the screen was opened on, assigned only in action_open. action_detail_back_btn uses
    /// it to close the screen rather than return to the tree, and action_guide_btn uses it to skip
    /// reopening a detail.
    /// </summary>
    int m_page_status;

    bool m_is_researching;  //是否正在进行科技研发工作
    ResearchDetail m_research_detail; //当前显示的研究详情

    /// <summary>
    /// Set by action_open for a direct detail open and by action_open_research_detail's caller in
    /// the category list. It keys the tree page and the lookup in
    /// action_last_operate_research_status, and stays 0 until one of these assigns it.
    /// </summary>
    int m_last_click_type;  //记录上次点击的科技类型

    /// <summary>
    /// Replaced on every list render. Indices parsed from item button names point into this list,
    /// so they only match the rendering they came from.
    /// </summary>
    List<ActionDetail> m_cur_research_action_list = new List<ActionDetail>();//当前正在研究的科技动作列表
    /// <summary>
    /// Chosen by the list-item buttons and read later by action_ok_cancel after the confirm prompt.
    /// </summary>
    ActionDetail m_cur_select_research = default(ActionDetail); //当前点击的正在研究的item，如果没有点击，则是null
    /// <summary>
    /// Stays -1 until action_open_research_detail runs. action_resource_callback reopens the detail
    /// for this id.
    /// </summary>
    int m_cur_tech_id = -1;//当前科技id
    //-------------------------------------------
    public ResearchCtl() : base()
	{
	}
	
    /// 初始化
    public static void Init()
    {
        // The reply to an asynchronous Resource action_refresh request is routed to this class's
        // action_resource_callback, which reopens the current tech's detail.
        MsgManager.AddListener(Const.ASY_REQ_PREFIX + MsgHelper.Action("Resource", "action_refresh"),
            MsgHelper.Action("Research", "action_resource_callback"), false);
    }
    //-------------------------------------------
    public override IEnumerator action_init(Hashtable hash_param)
    {
        // Runs the base initialisation to completion before finishing.
        yield return StartCoroutine(base.action_init(hash_param));
        yield break;
    }
    //-------------------------------------------
    public override IEnumerator action_open(Hashtable hash_param)
    {
        // When the caller gives no building position, the research building's position is looked
        // up by its function type before the base open uses it.
        if (!hash_param.ContainsKey("building_pos"))
        {
            int building_pos = BuildingModel.GetPosByType((int)BUILDING_FUNCTION_TYPE.RESEARCH);
            hash_param.Add("building_pos", building_pos);
        }

        yield return StartCoroutine(base.action_open(hash_param));

        // Defaults to the list page. A page_status entry in the parameters overrides it.
        m_page_status = (int)RESEARCH_PAGE_TYPE.RESEARCH_LIST_PAGE; //page_status: 0-科技列表 1-科技树 2-科技详情
        if (hash_param.ContainsKey("page_status"))
        {
            m_page_status = (int)hash_param["page_status"];
        }

        if (m_page_status == (int)RESEARCH_PAGE_TYPE.RESEARCH_DETAIL_PAGE)
        {
            // A direct detail open requires tech_id. If the key is missing, unboxing null throws.
            int tech_id = (int)hash_param["tech_id"];
            // Records the tech's category so the tree shown on back navigation is the right one.
            m_last_click_type = ResearchModel.GetResearchCategory(tech_id);
            AddParam(hash_param, "tech_id", tech_id);
        }
        else if (m_page_status == (int)RESEARCH_PAGE_TYPE.RESEARCH_LIST_PAGE)
        {
            ClearParam(hash_param);
        }

        // The chosen page status is always passed on to RenderView, whichever branch ran.
        AddParam(hash_param, "page_status", m_page_status);

        // 读取回调参数
        m_callback = null;
        if (hash_param.ContainsKey("callback"))
        {
            m_callback = (string)hash_param["callback"];
        }

        RenderView(hash_param);
        yield break;
    }
    //-------------------------------------------
    public override IEnumerator action_close(Hashtable hash_param)
    {
        yield return StartCoroutine(base.action_close(hash_param));

        ClearParam(hash_param);
        // The stored callback is broadcast once, after the base close finishes and with an empty
        // Hashtable. Clearing it afterwards keeps a later close from firing it again.
        if (!string.IsNullOrEmpty(m_callback))
        {
            MsgManager.Broadcast(m_callback, new Hashtable());
        }
        m_callback = null;
        RenderView(hash_param);

        yield return false;
    }
    //-------------------------------------------
    IEnumerator action_research_list_page(Hashtable hash_param)
    {
        m_status = (int)RESEARCH_PAGE_TYPE.RESEARCH_LIST_PAGE;

        // The gem count is passed to the view with every list render.
        int nCurGleam = UserData.GetGems();
        AddParam(hash_param, "gems", nCurGleam);
        if (hash_param.ContainsKey("re_pos"))
        {
            AddParam(hash_param, "re_pos", (bool)hash_param["re_pos"]);
        }

        // Cached here so the tree handlers can reuse it without reloading.
        m_tech_type_list = ResearchModel.GetResearchCategoryBriefList();
        AddParam(hash_param, "tech_type_list", m_tech_type_list);

        // 读取当前研究中的科技动作
        m_is_researching = false;
        // Cleared first so that, with no running actions, the view gets an empty list instead of
        // the previous one.
        m_cur_research_action_list = new List<ActionDetail>();
        List<ActionDetail> readingActions = ActionModel.GetActionDetailList((int)ACTION_TYPE.RESEARCH_UPGRADE, 0); //以时间顺序排序所得list
        if (readingActions.Count > 0)
        {
            m_is_researching = true;
			m_cur_research_action_list = readingActions;
            // Sorts newest first by m_time_begin. For example, begin times 100, 300, 200 become
            // 300, 200, 100.
            m_cur_research_action_list.Sort(delegate (ActionDetail x, ActionDetail y)
            {
                return y.m_time_begin.CompareTo(x.m_time_begin);
            });

            // Walks from the oldest entry to the newest, so the newest action in each category is
            // written last and wins. With ids 11 (older) and 12 (newer) in category 2, the entry
            // for category 2 ends as 12.
            for(int i = m_cur_research_action_list.Count - 1; i >= 0; --i)
            {
                ActionDetail sAction = m_cur_research_action_list[i];
                // Each research upgrade action's m_param is cast to ActionParamResearch to get the
                // tech id. Any other type throws.
                int nResearchID = ((ActionParamResearch)sAction.m_param).m_id;
                ResearchBrief sBrief = ResearchModel.GetResearchBrief(nResearchID);
                if(ResearchModel.m_last_oprate_tech_dic.ContainsKey(sBrief.m_category))
                {
                    ResearchModel.m_last_oprate_tech_dic[sBrief.m_category] = nResearchID;
                }
                else
                {
                    ResearchModel.m_last_oprate_tech_dic.Add(sBrief.m_category, nResearchID);
                }
            }
        }

        AddParam(hash_param, "is_researching", m_is_researching);
        AddParam(hash_param, "cur_research_action_list", m_cur_research_action_list);

        RenderView(hash_param);
        yield break;
    }
    /// 正在进行中的科技动作列表项上，点击取消按钮
    public IEnumerator action_researching_cancel_btn(Hashtable hash_param)
    {
        Transform target_btn = (Transform)hash_param["button"];
        // The item's index is the first field parsed from the button's parent name. The cancel
        // button sits one level below the item, while the speed-up, help and free buttons sit two
        // levels below.
        List<string> item_param = Util.GetParamList(target_btn.parent.name);

        int idx = int.Parse(item_param[0]);
        // Saved because the confirm prompt returns later through action_ok_cancel, which reads
        // this field.
        m_cur_select_research = m_cur_research_action_list[idx];

        // A two-button prompt whose confirm action routes back to action_ok_cancel on this plugin.
        MsgUtil.OpenTwoBtnAttention(PROMPT_INFO_TYPE.BR_SUGGEST_CANCEL, DocmData.GetErrorDesc(10129), 
            null, null,
            MsgHelper.Action(m_cur_plugin, "action_ok_cancel"));

        yield break;
    }

    public IEnumerator action_ok_cancel(Hashtable hash_param)
    {
        // After the cancel request, the main progress display is refreshed and the list page is
        // rebuilt by broadcast.
        MdNetParam mdnp = ActionModel.RequestCancel(m_cur_select_research.m_action_id);
        yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));

        MsgManager.Broadcast(MsgHelper.Action("Main", "action_refresh_progress_status"), new Hashtable());

        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_research_list_page"), new Hashtable());
        RenderView(hash_param);
        yield break;
    }
    /// 正在进行中的科技动作列表项上，点击加速按钮
    public IEnumerator action_researching_speed_up_btn(Hashtable hash_param)
    {
        Transform target_btn = (Transform)hash_param["button"];
        List<string> item_param = Util.GetParamList(target_btn.parent.parent.name);

        int idx = int.Parse(item_param[0]);
        m_cur_select_research = m_cur_research_action_list[idx];
        
        Hashtable param = new Hashtable();
        param.Add("action_id", m_cur_select_research.m_action_id);
        // Tells the speed-up screen to rebuild this list page when it finishes.
        param.Add("action_callback", MsgHelper.Action(m_cur_plugin, "action_research_list_page"));

        MsgManager.Broadcast(MsgHelper.Action("SpeedUp", "action_open"), param);
        yield break;
    }

    public IEnumerator action_researching_help_btn(Hashtable hash_param)
    {
        Transform btn = (Transform)hash_param["button"];
        List<string> item_param = Util.GetParamList(btn.parent.parent.name);
        
        int idx = int.Parse(item_param[0]);
        m_cur_select_research = m_cur_research_action_list[idx];

        MdNetParam param = AllianceModel.RequestHelpSelf(m_cur_select_research.m_action_id);
        yield return StartCoroutine(NetProtocol.SyncRequest(param));
        int err_code = NetProtocol.GetErrCode(param);    
        // A non-zero error code ends here without rebuilding the list.
        if(err_code != 0)
        {
            yield break;
        }

        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_research_list_page"), new Hashtable());
        yield break;
    }

    public IEnumerator action_researching_free_btn(Hashtable hash_param)
    {
        Transform item_btn = (Transform)hash_param["button"];
        List<string> item_param = Util.GetParamList(item_btn.parent.parent.name);

        int idx = int.Parse(item_param[0]);
        m_cur_select_research = m_cur_research_action_list[idx];

        MdNetParam mdnp = ActionModel.RequestFreeSpeedUp(m_cur_select_research.m_action_id);
        yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));
        int err_code = NetProtocol.GetErrCode(mdnp);
        // On failure the list is left as it was. On success it is rebuilt so the action's new
        // state shows.
        if (err_code != 0)
        {
            yield break;
        }
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_research_list_page"), new Hashtable());
        yield break;
    }
    //-------------------------------------------
    /// 从科技列表页发来的科技详情弹窗请求
    IEnumerator action_open_research_detail(Hashtable map)
    {
        m_status = (int)RESEARCH_PAGE_TYPE.RESEARCH_DETAIL_PAGE;

        int tech_id = (int)map["tech_id"];
        m_cur_tech_id = tech_id;
        // Every detail-page button below reads this field, so it must be set before any of them
        // can run.
        m_research_detail = ResearchModel.GetResearchDetail(tech_id);
        AddParam(map, "tech_detail", m_research_detail);
        // re_pos is passed through when given and defaults to true. The help-upgrade handler
        // passes false.
        if (map.ContainsKey("re_pos"))
        {
            AddParam(map, "re_pos", map["re_pos"]);
        }
        else
        {
            AddParam(map, "re_pos", true);
        }
        RenderView(map);
        yield break;
    }
    /// 退回按钮，退出界面
    IEnumerator action_back_btn(Hashtable hash_param)
    {
        // The close goes through a broadcast so the normal action_close path runs, including the
        // stored callback.
        MsgManager.Broadcast(MsgHelper.Action("Research", "action_close"), new Hashtable());
        yield return false;
    }
    /// 科技树详情页面的退回按钮
    IEnumerator action_tree_back_btn(Hashtable hash_param)
    {
        RenderView(hash_param);
        yield return false;
    }
	IEnumerator action_detail_back_btn(Hashtable hash_param)
	{
        // A screen opened straight onto a detail closes on back. Otherwise back returns to the
        // tree of m_last_click_type.
        if (m_page_status == (int)RESEARCH_PAGE_TYPE.RESEARCH_DETAIL_PAGE)
        {
            MsgManager.Broadcast(MsgHelper.Action("Research", "action_close"), new Hashtable());
        }
        else
        {
            MsgManager.Broadcast(MsgHelper.Action("Research", "action_refresh_tree_page"), new Hashtable());
        }
        yield return false;
    }
    //-------------------------------------------
    // “提前完成”界面的“取消”按钮
    public IEnumerator action_research_cancel_btn(Hashtable map)
    {
        Hashtable param = new Hashtable();
        // The confirm box is shown by the Error plugin, and its confirm action routes to
        // action_research_confirm_cancel.
        param.Add("status", (int)MESSAGEBOX_STATUS.LESS_MATERIAL);
        param.Add("content", DocmData.GetErrorDesc(10129));//确定取消当前研发吗？
        param.Add("confirm", MsgHelper.Action(m_cur_plugin, "action_research_confirm_cancel"));

        MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), param);
        yield break;
    }
    //-------------------------------------------
    // “提前完成”界面的“确认”按钮
    public IEnumerator action_research_confirm_cancel(Hashtable map)
    {
        // Cancels the action linked to the displayed detail, not the list selection in
        // m_cur_select_research.
        MdNetParam mdnp = ActionModel.RequestCancel(m_research_detail.m_action_id);
        yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));
    }
    //-------------------------------------------
    // 进度条上的加速按钮
    public IEnumerator action_research_speed_up_btn(Hashtable map)
    {
        Hashtable param = new Hashtable();
        param.Add("action_id", m_research_detail.m_action_id);
        // Unlike the list-page speed-up, no action_callback is given here.
        MsgManager.Broadcast(MsgHelper.Action("SpeedUp", "action_open"), param);

        yield break;
    }
    //-------------------------------------------
    // 进度条上的协助按钮
    public IEnumerator action_research_help_upgrade_btn(Hashtable map)
    {
        MdNetParam param = AllianceModel.RequestHelpSelf(m_research_detail.m_action_id);
        yield return StartCoroutine(NetProtocol.SyncRequest(param));
        int err_code = NetProtocol.GetErrCode(param);    
        // Only on success is the same tech's detail reopened, with re_pos false, to show the
        // updated help state.
        if(err_code == 0)
        {
            Hashtable hash_param = new Hashtable();
            hash_param.Add("re_pos", false);
            hash_param.Add("tech_id", m_research_detail.m_id);
            MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_open_research_detail"), hash_param);
        }
        yield break;
    }
    //-------------------------------------------
    // 进度条上的免费按钮
    public IEnumerator action_research_free_btn(Hashtable map)
    {
        MdNetParam mdnp = ActionModel.RequestFreeSpeedUp(m_research_detail.m_action_id);
        yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));
        // Returns through action_detail_back_btn, so the result depends on m_page_status.
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_detail_back_btn"), new Hashtable());
        yield break;
    }
    //-------------------------------------------
    // “ResearchTechTreeItem”科技树上的某个科技项
    IEnumerator action__d_tech_item(Hashtable param)
    {
        Transform target_btn = (Transform)param["button"];
        // The index comes from the tree item's own name and points into m_tech_list from the
        // latest tree render.
        int idx = int.Parse(Util.GetParamList(target_btn.name)[0]);
        ResearchBrief research_brief = m_tech_list[idx];

        // Only nodes in the NORMAL state open details. Any other state shows the prerequisite tip.
        if (research_brief.m_node_status == (int)RESEARCH_NODE_STATUS.NORMAL)
        {
            Hashtable map = new Hashtable();
            map.Add("tech_id", research_brief.m_id);
            MsgManager.Broadcast(MsgHelper.Action("Research", "action_open_research_detail"), map);
        }
        else
        {
            Hashtable tips_param = new Hashtable();
            tips_param.Add("prompt_type", (int)MESSAGEBOX_STATUS.CONTENT);
            tips_param.Add("title", DocmData.GetLabel(144));//当前科技无法研发
            tips_param.Add("content", DocmData.GetLabel(145));//研发此科技需要解锁前置科技。拨动科技树查看详情。
            tips_param.Add("center_btn_lb", DocmData.GetLabel(146));//“好的”
            MsgManager.Broadcast(MsgHelper.Action("PromptInfo", "action_open"), tips_param);
        }
        yield break;
    }
    //-------------------------------------------
    IEnumerator action_buy_btn(Hashtable hash_param)
    {
        ClearParam(hash_param);
        // The BUY request is built now. If the value under key3 is below
        // DataUtil.GetConsumeRemind(), it is sent at once. For example, with a threshold of 100
        // and key3 of 50, there is no prompt. Otherwise MdUtil.ConsumeRemind asks first and
        // confirms into the same callback.
        MdNetParam param = ResearchModel.RequestResearchUpgrade(m_research_detail.m_id, (int)ACTION_IMMED.BUY);
        if(long.Parse(param.m_params["key3"].ToString()) < DataUtil.GetConsumeRemind())
        {
            Hashtable map = new Hashtable();
            map.Add("param", param);
            MsgManager.Broadcast(MsgHelper.Action("Research", "action_buy_btn_callback"), map);
            yield break;
        }
        string confirm = MsgHelper.Action("Research", "action_buy_btn_callback");
        string msg = DocmData.GetLabel(16026);
        Hashtable data = new Hashtable();
        data.Add("param", param);
        MdUtil.ConsumeRemind(confirm, msg, data, string.Empty, string.Empty, string.Empty);
        yield break;
    }

    IEnumerator action_buy_btn_callback(Hashtable hash_param)
    {
        // Sends the request built in action_buy_btn instead of building a new one.
        MdNetParam param = (MdNetParam)hash_param["param"];

        yield return StartCoroutine(NetProtocol.SyncRequest(param));
        int err_code = NetProtocol.GetErrCode(param);
        if (err_code != 0)
        {
            yield break;
        }

        // Remove-then-add replaces the category's last-operated tech, so the dictionary never
        // holds a duplicate key.
        if (ResearchModel.m_last_oprate_tech_dic.ContainsKey(m_research_detail.m_category))
        {
            ResearchModel.m_last_oprate_tech_dic.Remove(m_research_detail.m_category);
        }
        ResearchModel.m_last_oprate_tech_dic.Add(m_research_detail.m_category, m_research_detail.m_id);

        string audio_file_name = Enum_Music.kaisyanjiu.ToString();
        MusicManager.Play(audio_file_name, true);
        // Broadcast with null parameters, unlike most other close broadcasts.
        MsgManager.Broadcast(MsgHelper.Action("Research", "action_close"), null);

        yield return false;
    }
    //-------------------------------------------
    // “研发”按钮（这里表示升级）
    IEnumerator action_research_btn(Hashtable hash_param)
    {
        ClearParam(hash_param);
        // A normal upgrade request. On failure the detail is reopened through
        // action_resource_callback, so the view reflects current resources.
        MdNetParam param = ResearchModel.RequestResearchUpgrade(m_research_detail.m_id, (int)ACTION_IMMED.COMMON);
        yield return StartCoroutine(NetProtocol.SyncRequest(param));

        int err_code = NetProtocol.GetErrCode(param);    
		if (err_code != 0)
        {
            MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_resource_callback"), new Hashtable());
            yield break;
        } 
        
        //播放开始研究音效
        string audio_file_name = Enum_Music.kaisyanjiu.ToString();
        MusicManager.Play(audio_file_name, true);


        if (ResearchModel.m_last_oprate_tech_dic.ContainsKey(m_research_detail.m_category))
        {
            ResearchModel.m_last_oprate_tech_dic.Remove(m_research_detail.m_category);
        }
        ResearchModel.m_last_oprate_tech_dic.Add(m_research_detail.m_category, m_research_detail.m_id);

        // While the guide is at stage index 2, the list page is shown instead of closing, so the
        // guide can continue on it.
        if (GuideModel.IsGuideing() && GuideModel.GetCurStageIndex()==2)
        {
            MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_research_list_page"), null);
        }
        else
        {
            MsgManager.Broadcast(MsgHelper.Action("Research", "action_close"), null);
        }

        // Sent whichever branch above ran, after the close or list broadcast.
        MsgManager.Broadcast(MsgHelper.Action("system", "action_refresh_build_progress"), new Hashtable());
        
        yield return false;
    }
    //-------------------------------------------
    // “提前完成”按钮
    IEnumerator action_research_instant_btn(Hashtable hash_param)
    {
        ClearParam(hash_param);
        // Techs with NOT_UNLOCKED status go through the buy flow instead of an instant upgrade.
        if (m_research_detail.m_research_status == (int)RESEARCH_STATUS.NOT_UNLOCKED)
        {
			MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_buy_btn"), null);
            yield break;
        }

        // This request is built only to read key3 for the threshold check. The callback builds its
        // own IMMED request, so the data passed to ConsumeRemind is empty.
        MdNetParam param = ResearchModel.RequestResearchUpgrade(m_research_detail.m_id, (int)ACTION_IMMED.IMMED);
        if(long.Parse(param.m_params["key3"].ToString()) < DataUtil.GetConsumeRemind())
        {
            MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_research_instant_btn_callback"), new Hashtable());
            yield break;
        }
        string confirm = MsgHelper.Action(m_cur_plugin, "action_research_instant_btn_callback");
        string msg = DocmData.GetLabel(16026);
        Hashtable data = new Hashtable();
        MdUtil.ConsumeRemind(confirm, msg, data, string.Empty, string.Empty, string.Empty);
        yield break;
    }

    IEnumerator action_research_instant_btn_callback(Hashtable hash_param)
    {
        // Rebuilt here because action_research_instant_btn passes no request along.
        MdNetParam param = ResearchModel.RequestResearchUpgrade(m_research_detail.m_id, (int)ACTION_IMMED.IMMED);
        yield return StartCoroutine(NetProtocol.SyncRequest(param));

        int err_code = NetProtocol.GetErrCode(param);
		if (err_code != 0)
        {
            MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_resource_callback"), new Hashtable());
            yield break;
        }

        if (ResearchModel.m_last_oprate_tech_dic.ContainsKey(m_research_detail.m_category))
        {
            ResearchModel.m_last_oprate_tech_dic.Remove(m_research_detail.m_category);
        }
        ResearchModel.m_last_oprate_tech_dic.Add(m_research_detail.m_category, m_research_detail.m_id);

        // After a successful instant finish, back navigation follows m_page_status.
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_detail_back_btn"), new Hashtable());
        
        yield break;
    }

    void PlayCollectEffect(BuildingDetail building_detail, ResearchDetail research_detail)
    {
        // The effect parameters come from the building's position, the tech id and its level, and
        // are handed to the Effect plugin under "collect_effect_parma".
        CollectEffectParam param = EffectModel.GetResearchCollectParam(building_detail.m_pos_id, research_detail.m_id, research_detail.m_level);

        Hashtable hs_param = new Hashtable();
        hs_param.Add("collect_effect_parma", param);

        MsgManager.Broadcast(MsgHelper.Action("Effect", "action_collect_effect"), hs_param);
    }
    //-------------------------------------------
    // 响应“科技树”里的“返回”按钮
    IEnumerator action_refresh_tree_page(Hashtable hash_param)
    {
        // Rebuilds the tree for the stored category without checking whether it is locked, unlike
        // the list-item handler.
        m_tech_list = ResearchModel.GetResearchBriefList(m_last_click_type);
        AddParam(hash_param, "tech_list", m_tech_list);
            
        // 给HelpScreen添加科技说明
        if (m_tech_type_list == null)
        {
            m_tech_type_list = ResearchModel.GetResearchCategoryBriefList();
        }

        // Linear search for the first matching category. If none matches, no type_brief is added.
        for (int i = 0; i < m_tech_type_list.Count; i++)
        {
            if (m_last_click_type == m_tech_type_list[i].m_category)
            {
                AddParam(hash_param, "type_brief", m_tech_type_list[i]);
                break;
            }
        }

        m_status = (int)RESEARCH_PAGE_TYPE.RESEARCH_TREE_PAGE;
		// re_pos is false when returning to the tree and true when entering it from the list.
		AddParam(hash_param, "re_pos", false);
        AddParam(hash_param, "last_oprate_tech_dic", ResearchModel.m_last_oprate_tech_dic);

        RenderView(hash_param);
        yield break;
    }
    //-------------------------------------------
    // 响应“ResearchListItem”科技分类列表项按钮
    IEnumerator action__d_research_list_item(Hashtable hash_param)
    {
        ClearParam(hash_param);

        Transform target_btn = (Transform)hash_param["button"];
        List<string> item_param = Util.GetParamList(target_btn.name);
        int category = int.Parse(item_param[0]);
        string message = string.Empty;
        // A locked category is only logged, and the tree is not opened.
        if (!ResearchModel.CanResearchCategory(category, ref message))
        {
            Debug.Log("the research is lock, category=" + category);
            yield break;
        }
        // Stored only after the lock check passes, so a locked click leaves the previous category
        // in place.
        m_last_click_type = category;
        m_tech_list = ResearchModel.GetResearchBriefList(m_last_click_type);
        AddParam(hash_param, "tech_list", m_tech_list);

        // 给HelpScreen添加科技说明
        if (m_tech_type_list == null)
        {
            m_tech_type_list = ResearchModel.GetResearchCategoryBriefList();
        }

        for (int i = 0; i < m_tech_type_list.Count; i++)
        {
            if (m_last_click_type == m_tech_type_list[i].m_category)
            {
                AddParam(hash_param, "type_brief", m_tech_type_list[i]);
                break;
            }
        }

        m_status = (int)RESEARCH_PAGE_TYPE.RESEARCH_TREE_PAGE;
        AddParam(hash_param, "re_pos", true);
        AddParam(hash_param, "last_oprate_tech_dic", ResearchModel.m_last_oprate_tech_dic);

        RenderView(hash_param);
        yield return false;
    }
    //-------------------------------------------
    // 科技详情页上点击“协助”按钮
    public IEnumerator action_research_help_btn(Hashtable map)
    {
        Hashtable param = new Hashtable();
        param.Add("src_type", 1001); //1001-要求协助
        // The id is boxed as a long, while the level stays in its own type.
        param.Add("id", (long)m_research_detail.m_id);
        param.Add("lv", m_research_detail.m_level);

        MsgManager.Broadcast(MsgHelper.Action("HelpInfo", "action_open"), param);
        yield break;
    }
    //-------------------------------------------
    public IEnumerator action_guide_btn(Hashtable map)
    {
        Transform btn = (Transform)map["button"];
        // The item name four levels above the button holds the fields. Index 0 selects the guide
        // kind, index 1 is an id and index 2 is a direction.
        List<string> param = Util.GetParamList(btn.parent.parent.parent.parent.name);

        int npc_res_id = int.Parse(param[0]);

        int behavior = 0;
        int res_id = 0;
        // Kind 3 opens the Resource screen with the detail's requirement ids and returns to
        // action_resource_callback. It exits before index 2 is read, so such items need only two
        // fields.
        if (npc_res_id == 3)
        {
            // 加载资源中点的页面
            res_id = int.Parse(param[1]);
            Hashtable msg = new Hashtable();
            msg.Add("resource_id", res_id);
            msg.Add("require_dic", DataUtil.GetRequireResourceIdList(m_research_detail.m_requirement, 1));
            msg.Add("resource_callback", MsgHelper.Action(m_cur_plugin, "action_resource_callback"));
            MsgManager.Broadcast(MsgHelper.Action("Resource", "action_open"), msg);
            yield break;
        }

        int direction = int.Parse(param[2]);
        
        // Kinds 7 and 31 map direction 0 to LEFT and any other direction to RIGHT. Kind 8 maps to
        // RESEARCH, and every other kind maps to -1.
        if (npc_res_id == 7 || npc_res_id == 31)
        {
            if (direction == 0)
            {
                behavior = (int)GUIDE_DIRECT.LEFT;
            }
            else
            {
                behavior = (int)GUIDE_DIRECT.RIGHT;
            }
        }
        else if (npc_res_id == 8)
        {
            behavior = (int)GUIDE_TASK.RESEARCH;
        }
        else
        {
            behavior = -1;
        }

        int id = int.Parse(param[1]);
        // When this applies, the id is treated as a tech id and the flow ends by opening its
        // detail without closing the screen.
        if (npc_res_id == 8 && m_page_status != 2)//gamestage3引导科技升级，弹出详情，page_status==2表示详情
        {
            Hashtable msg = new Hashtable();
            msg.Add("tech_id", id);
            MsgManager.Broadcast(MsgHelper.Action("Research", "action_open_research_detail"), msg);
            yield break;
        }
        if (behavior == (int)GUIDE_DIRECT.LEFT || behavior == (int)GUIDE_DIRECT.RIGHT)
        {
            // For the two direction behaviours, the id is read as a building type and replaced
            // with that type's building attribute m_id.
            id = BuildingModel.GetBuildingAttrByType(id).m_id;
        }

        // 检测升级位置的空间是否足够：如果不够，要求用户移除建筑
        if(behavior == (int)GUIDE_DIRECT.LEFT)
        {
            // A LEFT guide becomes CONSTRUCTION_DELETE whenever GetConstructBuildingPos returns
            // anything other than -1.
            int pos = BuildingModel.GetConstructBuildingPos(id);
            if(pos != -1)
            {
                behavior = (int)GUIDE_TYPE.CONSTRUCTION_DELETE;
            }
        }

        Hashtable map_param = new Hashtable();
        map_param.Add("quest_guide_type", behavior);
        map_param.Add("id", id);
        // QuestGuide opens first, then this screen closes.
        MsgManager.Broadcast(MsgHelper.Action("QuestGuide", "action_open"), map_param);
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());
        yield break;
    }
    //-------------------------------------------
    IEnumerator action_resource_callback(Hashtable map)
    {
        Hashtable param = new Hashtable();
        // Holds -1 if no detail has been opened since the screen started.
        param.Add("tech_id", m_cur_tech_id);
        MsgManager.Broadcast(MsgHelper.Action("Research", "action_open_research_detail"), param);
        yield break;
    }
    //-------------------------------------------
	/// 主界面节点里请求上次操作的科技详情
    public IEnumerator action_last_operate_research_status(Hashtable hash_param)
    {
        // Nothing opens if no research has been recorded for m_last_click_type.
        int tech_id;
        if (!ResearchModel.m_last_oprate_tech_dic.TryGetValue(m_last_click_type, out tech_id))
        {
            yield break;
        }
        Hashtable map = new Hashtable();
        // Asks QuestGuide to show the tech recorded for the current category.
        map.Add("quest_guide_type", (int)GUIDE_TYPE.LAST_OPERATE_RESEARCH);
        map.Add("id", tech_id);
        MsgManager.Broadcast(MsgHelper.Action("QuestGuide", "action_open"), map);
        yield break;
    }
    //-------------------------------------------
}
