/*
 * Drives the alliance recommend window and its "more" search page as coroutine actions. Each
 * action gets a Hashtable from the message bus, sends a request through AllianceModel where
 * needed, then fills the map with parameters for RenderView. Opening loads the recommended list
 * and preselects its first entry. The more page runs paged searches whose type (2, 0 or 1) picks
 * the all, verifying or no-verifying tab, and load-more appends further pages. The fields carry
 * selection, search type, match text, page and page status between actions, and the search and
 * clear buttons re-enter the tab actions by broadcasting to them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

using UnityEngine.UI;

public class AllianceRecommendCtl : WindowBaseCtl
{
    /// <summary>
    /// Search results for every page loaded so far. Each tab action replaces it,
    /// action_add_more_item grows it, and action__d_alliance_more_item looks up a brief in it by
    /// id.
    /// </summary>
    private List<AllianceBrief> m_serach_alliance = new List<AllianceBrief>();

    /// <summary>
    /// Selected recommended alliance, or -1 when the recommended list is empty;
    /// action_join_alliance_btn does nothing while it is -1.
    /// </summary>
    private int m_recommend_aid;
    /// <summary>
    /// Selected alliance on the more page; -1 means nothing is selected and makes
    /// action_request_btn return at once.
    /// </summary>
    private int m_more_select_aid;

    /// <summary>
    /// Search kind sent to RequestSearch: 2 for the all tab, 0 for the verifying tab, 1 for the
    /// no-verifying tab; the search and clear buttons dispatch on it.
    /// </summary>
    private int m_search_type;
    private string m_search_match;

    /// <summary>
    /// 1-based page of the last search request; action_add_more_item advances it until it reaches
    /// the total page count.
    /// </summary>
    private int cur_page;

	/// <summary>
	/// Message name broadcast on close with m_call_back_param; it keeps its last value when a later
	/// open passes no callback.
	/// </summary>
	private string m_action_callback;
	private System.Collections.Hashtable m_call_back_param;
    /// <summary>
    /// It is 0 after close; action_open skips all reloading while it is 1.
    /// </summary>
    private int m_page_status;	// 1 为推荐页，2为搜索页

    public AllianceRecommendCtl()
    {

    }

	//action open swtich
	public override IEnumerator action_open(Hashtable map)
	{
        // A page_status from the caller overrides the stored one, so passing 1 forces the early
        // return below and any other value forces a reload.
        yield return StartCoroutine(base.action_open(map));
        if (map.ContainsKey("page_status"))
        {
            m_page_status = (int)(map["page_status"]);
        }

        // 正在阅览更多界面
        if (m_page_status == 1)
        {
            // The recommend page is already showing, so the current list and selection are kept
            // without a new request.
            yield break;
        }
        m_page_status = 1;

        // 网络查询征召令等信息
        MdNetParam mdnp = AllianceModel.RequestRecommend();
        yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));
        // A zero error code counts as success here; any other code closes this window and ends the
        // open before anything is rendered.
        bool has_net_error = NetProtocol.GetErrCode(mdnp, true) == 0;
        if(!has_net_error)
        {
            MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), null);
            yield break;
        }

		bool auto_join = false;
		if(map.ContainsKey("open_al_join"))
		{
			// When open_al_join is true, the join window opens as well, but only after the
			// recommend request has succeeded.
			auto_join = (bool)(map["open_al_join"]);
		}
		if(auto_join)
		{
			MsgManager.Broadcast( MsgHelper.Action( "AllianceJoin", "action_open" ), new Hashtable( ) );
		}

        // State is reset on each full open. If the first brief has id 42, m_recommend_aid becomes
        // 42; an empty list gives -1.
        List<AllianceBrief> lst = AllianceModel.GetAllianceBriefRecommendedList();
        // 重置数据
        m_more_select_aid = -1;
        m_search_type = 2;
        m_search_match = string.Empty;
        cur_page = 1;
        m_recommend_aid = GetDefaultAlId(lst);   //推荐的列表

        // 设置回调
        if (map.ContainsKey("callback"))
        {
            m_action_callback = (string)(map["callback"]);
        }
        // A fresh table each open means a missing callback_param does not reuse the previous one.
        m_call_back_param = new Hashtable();
        if (map.ContainsKey("callback_param"))
        {
            m_call_back_param = (Hashtable)(map["callback_param"]);
        }

        // 传参数,渲染 
        AddParam(map, "alliance_list", lst);

        AddParam(map, "aid", m_recommend_aid);

        // ClearParam is not called here, unlike the search actions, so keys the caller put in map
        // reach RenderView alongside the list and id.
        RenderView(map);

	}
	//actions callback hooks
	public IEnumerator action__d_alliance_recommend_item(Hashtable map)
    {
        // The button's name encodes its parameters, and the first one is the alliance id. A failed
        // parse is only logged, and id stays 0, which is still looked up.
        Transform button = (Transform)map["button"];
        List<String> param_list = Util.GetParamList(button.name);
        int id = 0;
        if (!int.TryParse(param_list[0], out id))
        {
            Debuger.LogError("parse error: id" + param_list[0]);
        }
        Hashtable map_t = new Hashtable();
        AllianceBrief lst = AllianceModel.GetAllianceBriefRecommended(id);
        map_t.Add("alliance_brief", lst);
        MsgManager.Broadcast(MsgHelper.Action("AllianceDetails", "action_open"), map_t);

        yield break;
    }
    // 选中某个推荐组织
    public IEnumerator action_alliance_recommend_select_click(Hashtable map)
    {
        Transform button = (Transform)map["button"];
        // Here the id comes from the parent's name, not the button's own; if the parse fails,
        // TryParse sets m_recommend_aid to 0.
        List<String> param_list = Util.GetParamList(button.parent.name);
        Int32.TryParse(param_list[0], out m_recommend_aid);

        AddParam(map, "aid", m_recommend_aid);

        RenderView(map);
        yield break;
    }

    //申请加入的按钮
    public IEnumerator action_join_alliance_btn(Hashtable map)
    {
        // -1 means the recommended list was empty.
        if (m_recommend_aid == -1)
        {
            yield break;
        }

        // Applying to the alliance the player already has a pending request with shows error 10144
        // instead of sending.
        if (m_recommend_aid == PlayerModel.GetSelfPlayerDetail().m_beg_alliance_id)
        {
            Hashtable hash1 = new Hashtable();
            hash1.Add("content", DocmData.GetErrorDesc(10144));
            MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), hash1);
            yield break;
        }

        AllianceBrief ab = AllianceModel.GetAllianceBriefRecommended(m_recommend_aid);

        // 然后网络查询申请加入
        MdNetParam mdnp = AllianceModel.RequestJoin(m_recommend_aid, false); 
        // HasJoin is read once this request finishes, whatever its error code.
        yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));

        // 根据是否加入跳转界面
        if (AllianceModel.HasJoin())
        {
            Hashtable par = new Hashtable();
            // With need_update false, action_close skips its menu refresh. The map cache is then
            // cleared before the map is fetched again.
            par.Add("need_update", false);
            MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), par);
            MsgManager.Broadcast(MsgHelper.Action("Alliance", "action_open"), null);
            MapModel.ClearCache();
            MsgManager.Broadcast("system:action_logic_get_map", new Hashtable());
        }
        else
        {
            // Without a join, only the Alliance window closes and this one stays open.
            MsgManager.Broadcast(MsgHelper.Action("Alliance", "action_close"), null);
        }
    }

    //创建军团按钮
    public IEnumerator action_create_btn(Hashtable map)
    {
        // The minimum level to create comes from basic factor 25; a player below it gets error
        // 20105.
        int create_lv = GameData.GetBasicFactor(25);
        
        if (PlayerModel.GetSelfPlayerDetail().m_level >= create_lv)
        {
            MsgManager.Broadcast(MsgHelper.Action("AllianceCreate", "action_open"), new Hashtable());
        }
        else
        {
            Hashtable error_map = new Hashtable();
            error_map.Add("content", DocmData.GetErrorDesc(20105));
            MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), error_map);
        }
        yield break;
    }

    // 查看更多的组织列表
    public IEnumerator action_more_btn(Hashtable map)
    {
        // 重置数据
        m_page_status = 2;
        // Switches to the more page without sending a search; cur_page and both selections are
        // left as they were.
        m_search_match = string.Empty;
        m_search_type = 2;

        // 传参数
        bool re_pos = true;
        if (map.ContainsKey("re_pos"))
        {
            re_pos = (bool)(map["re_pos"]);
        }
        // re_pos, which defaults to true, is read before ClearParam so it can be added back for
        // the render.
        ClearParam(map);
        AddParam(map, "re_pos", re_pos);

        RenderView(map);
        yield break;
    }

    /// <summary>
    /// All tab: resets to page 1 with search type 2 and an optional match from the search or clear
    /// button, then reloads page 1.
    /// </summary>
    public IEnumerator action_itme_all_btn_tab(Hashtable map)
    {
        // 重置数据
        m_search_match = string.Empty;
        if (map.ContainsKey("search_match"))
        {
            m_search_match = (string)(map["search_match"]);
        }
        m_more_select_aid = -1;
        m_search_type = 2;
        cur_page = 1;        

        // 网络查询搜Page= 1
        MdNetParam mdnp = AllianceModel.RequestSearch(m_search_type, cur_page, m_search_match);
        yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));
        // Here the flag is true for a nonzero code. On error nothing is rendered, though
        // m_more_select_aid has already been reset to -1.
        bool has_net_error = NetProtocol.GetErrCode(mdnp, true) != 0;
        bool re_pos = true;
        if (map.ContainsKey("re_pos"))
        {
            re_pos = (bool)(map["re_pos"]);
        }
        if(!has_net_error)
        {
            
            ClearParam(map);
            m_serach_alliance = AllianceModel.GetAllianceBrieSearchfList(cur_page);
            // Selects the first result: results with ids 7 and 9 select 7, and no results select
            // -1.
            m_more_select_aid = GetDefaultAlId(m_serach_alliance);

               AddParam(map, "aid", m_more_select_aid);
               AddParam(map, "alliance_list", m_serach_alliance);
               AddParam(map, "re_pos", re_pos);
               AddParam(map, "search_match", m_search_match);
            RenderView(map);
        }

    }
    /// <summary>
    /// Verifying tab, with the same flow as the all tab using search type 0; the first result is
    /// picked inline rather than through GetDefaultAlId.
    /// </summary>
    public IEnumerator action_itme_verifying_btn_tab(Hashtable map)
    {
        // 重置数据
        m_search_match = string.Empty;
        if (map.ContainsKey("search_match"))
        {
            m_search_match = (string)(map["search_match"]);
        }
        m_more_select_aid = -1;
        cur_page = 1;
        m_search_type = 0;
     
        // 网络查询搜索Page=1
        MdNetParam mdnp = AllianceModel.RequestSearch(m_search_type, cur_page, m_search_match);
        yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));
        bool has_net_error = NetProtocol.GetErrCode(mdnp, true) != 0;
        bool re_pos = true;
        if (map.ContainsKey("re_pos"))
        {
            re_pos = (bool)(map["re_pos"]);
        }
        if(!has_net_error)
        {
            ClearParam(map);
            m_serach_alliance = AllianceModel.GetAllianceBrieSearchfList(cur_page);
            if (m_serach_alliance.Count > 0)
            {
                m_more_select_aid = m_serach_alliance[0].m_id;
            }

     
            AddParam(map, "m_more_select_aid", m_more_select_aid);
            AddParam(map, "alliance_list", m_serach_alliance);
            AddParam(map, "re_pos", re_pos);
            AddParam(map, "search_match", m_search_match);
            RenderView(map);
        }

    }

    /// <summary>
    /// No-verifying tab: search type 1, otherwise the same as the verifying tab.
    /// </summary>
    public IEnumerator action_itme_no_verifying_btn_tab(Hashtable map)
    {
        // 重置数据
        m_search_match = string.Empty;
        if (map.ContainsKey("search_match"))
        {
            m_search_match = (string)(map["search_match"]);
        }
        m_more_select_aid = -1;
        cur_page = 1;
        m_search_type = 1;
        
        // 网络查询搜索，Page=1
       MdNetParam mdnp = AllianceModel.RequestSearch(m_search_type, cur_page, m_search_match);
        yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));
        bool has_net_error = NetProtocol.GetErrCode(mdnp, true) != 0;
        bool re_pos = true;
        if (map.ContainsKey("re_pos"))
        {
            re_pos = (bool)(map["re_pos"]);
        }
        if(!has_net_error)
        {
            ClearParam(map);
            m_serach_alliance = AllianceModel.GetAllianceBrieSearchfList(cur_page);
            if (m_serach_alliance.Count > 0)
            {
                m_more_select_aid = m_serach_alliance[0].m_id;
            }

            // 传参数
            AddParam(map, "m_more_select_aid", m_more_select_aid);
            AddParam(map, "alliance_list", m_serach_alliance);
            AddParam(map, "re_pos", re_pos);
            AddParam(map, "search_match", m_search_match);
            RenderView(map);
        }

    }

    // 查询按钮
    public IEnumerator action_search_btn(Hashtable map)
    {
        // A direct cast, so the map must carry search_input_label as a string.
        string search_param = (string)map["search_input_label"];

        // 重置数据

        cur_page = 1;

        // 验证输入是否合法
        EnumErrType error_type = Util.CheckInputName(search_param, 3);
        // CheckInputName is called with 3 as its second argument; a failure shows error 10008 and
        // sends nothing.
        if (error_type != EnumErrType.none)
        {
            Hashtable error_map = new Hashtable();
            error_map.Add("content", DocmData.GetErrorDesc(10008));
            MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), error_map);
        }
        else
        {
            m_search_match = search_param;

            // 网络查询搜索
            MdNetParam mdnp = AllianceModel.RequestSearch(m_search_type, cur_page, m_search_match);
            // Reuses the current m_search_type, so the search runs within the active tab; cur_page
            // was reset to 1 above.
            yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));
            bool has_net_error = NetProtocol.GetErrCode(mdnp, true) != 0;
            bool re_pos = true;
            if (!has_net_error)
            {
                ClearParam(map);
                m_serach_alliance = AllianceModel.GetAllianceBrieSearchfList(cur_page);
                // 传参数,渲染
                AddParam(map, "alliance_list", m_serach_alliance);
                // Passes re_pos as false, where the tab actions default to true; m_more_select_aid
                // is not updated by this search.
                AddParam(map, "re_pos", false);
                RenderView(map);
            }
        }

        yield break;
    }

    // 选中某个更多组织
    public IEnumerator action_alliance_more_select_click(Hashtable map)
    {
        Transform button = (Transform)map["button"];
        List<String> param_list = Util.GetParamList(button.parent.name);
        // As with the recommend list, the id is taken from the parent's name, and a failed parse
        // gives 0.
        Int32.TryParse(param_list[0], out m_more_select_aid);

        AddParam(map, "aid", m_more_select_aid);

        RenderView(map);
        yield break;
    }
    //关闭按钮
	public override IEnumerator action_close(Hashtable map)
	{
        // Resetting the status makes the next open reload the recommend page.
        m_page_status = 0;
		if(!string.IsNullOrEmpty(m_action_callback))
		{
			// The callback fires on every close, before need_update is checked.
			MsgManager.Broadcast(m_action_callback, m_call_back_param);
		}

		// The join paths pass need_update false to suppress the menu refresh with btn_type 2.
		bool need_update = true;
		if(map.ContainsKey("need_update"))
		{
			need_update = (bool)(map["need_update"]);
		}
		if(need_update)
		{
			Hashtable param1 = new Hashtable();
			param1.Add("btn_type", 2);
			MsgManager.Broadcast(MsgHelper.Action("refresh", "action_menu_window_closed"), param1);
		}

        RenderView(map);
		yield break;
    }
    public IEnumerator action_recommend_alliance_page_back_btn(Hashtable map)
    {
        // Closes the Alliance window first, then this one.
        MsgManager.Broadcast(MsgHelper.Action("Alliance", "action_close"), null);
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), null);

        yield break;
    }

    // 处理更多组织加载更多的事件
    private IEnumerator action_add_more_item(Hashtable map)
    {
        // 如果当前列表已经加载完
        if (cur_page > AllianceModel.GetSearchListTotalPage() || cur_page == AllianceModel.GetSearchListTotalPage())
        {
            // Returns once cur_page is at or past the total. With 3 total pages, calls made on
            // pages 1 and 2 fetch pages 2 and 3, and the next call returns here.
            yield break;
        }

        // The page is advanced before the request and stays advanced if the request fails.
        cur_page++;
        
        MdNetParam mdnp = AllianceModel.RequestSearch(m_search_type, cur_page, m_search_match);
        yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));
        bool has_net_error = NetProtocol.GetErrCode(mdnp, true) != 0;
        if(!has_net_error)
        {
            List<AllianceBrief> ab_list = AllianceModel.GetAllianceBrieSearchfList(cur_page);
            for (int i = 0; i < ab_list.Count; i++ )
            {
                // Appending keeps every loaded page in order in one list.
                m_serach_alliance.Add(ab_list[i]);
            }
        }
        else
        {
            yield break;
        }

        // 重置参数
        ClearParam(map);

        // 传参数
        AddParam(map, "alliance_list", m_serach_alliance);
        RenderView(map);
        yield break;
    }

    // 申请加入组织
    // 需要重生成界面或者切换到主界面
    private IEnumerator action_request_btn(Hashtable map)
    {
        // -1 means no result is selected.
        if (m_more_select_aid == -1)
        {
            yield break;
        }

        if (m_more_select_aid == PlayerModel.GetSelfPlayerDetail().m_beg_alliance_id)
        {
            Hashtable hash1 = new Hashtable();
            hash1.Add("content", DocmData.GetErrorDesc(10144));
            MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), hash1);
            yield break;
        }

        // 网络查询申请加入
        MdNetParam mdnp = AllianceModel.RequestJoin(m_more_select_aid, false); 
        yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));
        // Unlike action_join_alliance_btn, the error code decides the path. Success with HasJoin
        // moves to the Alliance window; any other result closes both windows.
        int err_code = NetProtocol.GetErrCode(mdnp,true);

        // 根据是否加入跳转界面
        Hashtable param = new Hashtable();

        if(err_code == 0)
        {
            if (AllianceModel.HasJoin())
            {
                param.Add("need_update", false);
                // need_update false stops action_close from broadcasting the menu refresh.
                MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), param);
                MsgManager.Broadcast(MsgHelper.Action("Alliance", "action_open"), new Hashtable());
                MapModel.ClearCache();
                MsgManager.Broadcast("system:action_logic_get_map", new Hashtable());
            }
            else
            {
                // param is empty here, so action_close keeps its default need_update true and
                // refreshes the menu.
                MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), param);
                MsgManager.Broadcast(MsgHelper.Action("Alliance", "action_close"), null);
            }
        }
        else
        {
            MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), param);
            MsgManager.Broadcast(MsgHelper.Action("Alliance", "action_close"), null);
        }

        yield break;
    }

    // 选择组织
    private IEnumerator action__d_alliance_more_item(Hashtable map)
    {
        Transform button = (Transform)map["button"];
        // The id comes from the button's own name. A failed parse is logged and leaves id 0.
        List<String> param_list = Util.GetParamList(button.name);
        int id = 0;
        if (!int.TryParse(param_list[0], out id))
        {
            Debuger.LogError("parse error: id" + param_list[0]);
        }
        Hashtable map_t = new Hashtable();
        AllianceBrief lst = new AllianceBrief();
        // Linear search of the loaded results; if no id matches, a new empty AllianceBrief is sent
        // instead.
        foreach (AllianceBrief item in m_serach_alliance)
        {
            if (item.m_id == id)
            {
                lst = item;
                break;
            }
        }

        map_t.Add("alliance_brief",lst);
        MsgManager.Broadcast(MsgHelper.Action("AllianceDetails", "action_open"), map_t);

        yield break;
    }

    //搜索按钮
    public IEnumerator action_itme_search_btn(Hashtable map)
    {
        m_search_match = string.Empty;
        string search_param = (string)map["search_input_label"];
        // The match is stored before validation, so rejected text still replaces m_search_match.
        m_search_match = search_param;

        // 验证输入是否合法
        EnumErrType error_type = Util.CheckInputName(search_param, 3);
        if (error_type != EnumErrType.none)
        {
            Hashtable error_map = new Hashtable();
            error_map.Add("content", DocmData.GetErrorDesc(10008));
            MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), error_map);
            yield break;
        }

        // The match is forwarded to the tab action for m_search_type, which resets to page 1; any
        // value other than 2 or 0 goes to the no-verifying tab.
        Hashtable map_t = new Hashtable();
        map_t.Add("search_match", m_search_match);
        if (m_search_type == 2)
        {
            MsgManager.Broadcast(MsgHelper.Action("AllianceRecommend", "action_itme_all_btn_tab"), map_t);
        }
        else if(m_search_type == 0)
        {
            MsgManager.Broadcast(MsgHelper.Action("AllianceRecommend", "action_itme_verifying_btn_tab"), map_t);            
        }
        else
        {
            MsgManager.Broadcast(MsgHelper.Action("AllianceRecommend", "action_itme_no_verifying_btn_tab"), map_t);
        }
    }

    //清除按钮
    private IEnumerator action_search_clear_btn(Hashtable map)
    {
        // Clearing empties the match and reloads the current tab through the same dispatch as the
        // search button.
        Hashtable map_t = new Hashtable();
        m_search_match = string.Empty;
        map_t.Add("search_match", m_search_match);
        if (m_search_type == 2)
        {
            MsgManager.Broadcast(MsgHelper.Action("AllianceRecommend", "action_itme_all_btn_tab"), map_t);
        }
        else if (m_search_type == 0)
        {
            MsgManager.Broadcast(MsgHelper.Action("AllianceRecommend", "action_itme_verifying_btn_tab"), map_t);
        }
        else
        {
            MsgManager.Broadcast(MsgHelper.Action("AllianceRecommend", "action_itme_no_verifying_btn_tab"), map_t);
        }
        yield break;
    }

    //返回按钮
    private IEnumerator action_more_alliance_page_back_btn(Hashtable map)
    {
        // No page_status is passed, so action_open uses the stored status, 2 on the more page, and
        // reloads the recommend page.
        cur_page = 1;
        Hashtable new_map = new Hashtable();
        new_map.Add("back", true);
        MsgManager.Broadcast(MsgHelper.Action("AllianceRecommend", "action_open"), new_map);
        yield break;
    }
    // 帮助按钮
    private IEnumerator action_help_btn(Hashtable map)
    {
        Hashtable table_map = new Hashtable();
        table_map.Add("src_type", 0);
        MsgManager.Broadcast(MsgHelper.Action("HelpInfo", "action_open"), table_map);
        yield break;
    }

    /// <summary>
    /// Returns the id of the first brief, or -1 for an empty list, which callers treat as no
    /// selection.
    /// </summary>
    private static int GetDefaultAlId( List<AllianceBrief> ab_list)
    {
        // 重置数据，选中第一个
        int more_select_aid = -1;
        if (ab_list.Count > 0)
        {
            more_select_aid = ab_list[0].m_id;
        }
        return more_select_aid;
    }
}
