/// <summary>
/// Runs a ranking window: each action_ coroutine takes a Hashtable of view parameters, usually
/// fetches ranking data through RankModel.Request and NetProtocol.SyncRequest, refills the map and
/// passes it to RenderView. The fields form shared state across calls: rank class, rank type,
/// current page, total pages and search text. A group button or rank item sets the type, and later
/// paging and search use it. Paging, search and clear buttons only adjust the page or search fields
/// and broadcast Rank's action_get_detail, which reads those fields back, requests and renders. A
/// failed request closes the window in the group, rank-item and get_detail paths, while the
/// add-more paths just stop.
/// </summary>
public class RankCtl : WindowBaseCtl
{
    public RankCtl()
    {
    }

    /// <summary>
    /// The base open coroutine runs to completion before the object is activated, and only then is
    /// the view rendered with the same map.
    /// </summary>
    public override System.Collections.IEnumerator action_open(System.Collections.Hashtable map)
    {
        yield return base.StartCoroutine(base.action_open(map));
        if (!base.gameObject.activeInHierarchy)
        {
            base.gameObject.SetActive(true);
        }
        this.RenderView(map);
        yield break;
    }

    /// <summary>
    /// Closing only re-renders with the given map and does not run any base close coroutine.
    /// </summary>
    public override System.Collections.IEnumerator action_close(System.Collections.Hashtable map)
    {
        this.RenderView(map);
        yield break;
    }

    /// <summary>
    /// Selects the alliance ranking (class 1, type 100) and loads page 1 with no search text,
    /// keeping the champion list in m_alli_rank_list.
    /// </summary>
    private System.Collections.IEnumerator action_alliance_group_btn(System.Collections.Hashtable map)
    {
        this.m_rank_class = 1;
        this.m_rank_type = 100;
        bool re_pos = true;
        // re_pos defaults to true and is read from the caller's map before ClearParam runs, then
        // added back afterwards so the caller's value reaches the view.
        if (map.ContainsKey("re_pos"))
        {
            re_pos = (bool)map["re_pos"];
        }
        MdNetParam net_param = RankModel.Request(this.m_rank_type, 1, string.Empty);
        yield return base.StartCoroutine(NetProtocol.SyncRequest(net_param));
        int err_code = NetProtocol.GetErrCode(net_param, true);
        // A non-zero error code broadcasts Rank's action_close and ends the coroutine without
        // rendering.
        if (err_code != 0)
        {
            MsgManager.Broadcast(MsgHelper.Action("Rank", "action_close"), new System.Collections.Hashtable());
            yield break;
        }
        this.m_alli_rank_list = RankModel.GetChampionRankList(this.m_rank_type);
        this.ClearParam(map);
        base.AddParam(map, "rank_list", this.m_alli_rank_list);
        base.AddParam(map, "re_pos", re_pos);
        // This path waits for the end of the current frame before rendering, while the kingdom
        // path renders at once.
        yield return new UnityEngine.WaitForEndOfFrame();
        this.RenderView(map);
        yield return false;
        yield break;
    }

    /// <summary>
    /// Selects the kingdom ranking (class 0, type 0), using the same request, error and re_pos
    /// handling as the alliance button and storing the list in m_kingdom_rank_list.
    /// </summary>
    private System.Collections.IEnumerator action_kingdom_group_btn(System.Collections.Hashtable map)
    {
        this.m_rank_class = 0;
        this.m_rank_type = 0;
        bool re_pos = true;
        if (map.ContainsKey("re_pos"))
        {
            re_pos = (bool)map["re_pos"];
        }
        MdNetParam net_param = RankModel.Request(this.m_rank_type, 1, string.Empty);
        yield return base.StartCoroutine(NetProtocol.SyncRequest(net_param));
        int err_code = NetProtocol.GetErrCode(net_param, true);
        if (err_code != 0)
        {
            MsgManager.Broadcast(MsgHelper.Action("Rank", "action_close"), new System.Collections.Hashtable());
            yield break;
        }
        this.m_kingdom_rank_list = RankModel.GetChampionRankList(this.m_rank_type);
        this.ClearParam(map);
        base.AddParam(map, "rank_list", this.m_kingdom_rank_list);
        base.AddParam(map, "re_pos", re_pos);
        this.RenderView(map);
        yield return false;
        yield break;
    }

    private System.Collections.IEnumerator action_back_btn(System.Collections.Hashtable map)
    {
        this.RenderView(map);
        yield return false;
        yield break;
    }

    /// <summary>
    /// Rebuilds the map with only the current class and re_pos set to false, whereas the group
    /// buttons default re_pos to true.
    /// </summary>
    private System.Collections.IEnumerator action_rank_detail_back_btn(System.Collections.Hashtable map)
    {
        this.ClearParam(map);
        base.AddParam(map, "rank_class", this.m_rank_class);
        base.AddParam(map, "re_pos", false);
        this.RenderView(map);
        yield return false;
        yield break;
    }

    /// <summary>
    /// A request happens only when the map has a need_request key, whose value is never read, and
    /// then request_page must hold an int. The page is fetched for m_rank_type with empty search
    /// text, not m_search_match.
    /// </summary>
    private System.Collections.IEnumerator action_add_more_rank_item(System.Collections.Hashtable map)
    {
        if (map.ContainsKey("need_request"))
        {
            int page = (int)map["request_page"];
            MdNetParam net_param = RankModel.Request(this.m_rank_type, page, string.Empty);
            yield return base.StartCoroutine(NetProtocol.SyncRequest(net_param));
            int err_code = NetProtocol.GetErrCode(net_param, true);
            System.Collections.Generic.List<Rank> rank_list = new System.Collections.Generic.List<Rank>();
            // On error the coroutine stops without rendering, so the view keeps what it already
            // shows.
            if (err_code != 0)
            {
                yield break;
            }
            rank_list = RankModel.GetRankDetail(this.m_rank_type).m_rank_list;
            // An empty page adds no rank_list or page keys, so the view is rendered with the map
            // exactly as received.
            if (rank_list.Count > 0)
            {
                base.AddParam(map, "rank_list", rank_list);
                base.AddParam(map, "page", page);
            }
        }
        this.RenderView(map);
        yield return false;
        yield break;
    }

    /// <summary>
    /// Follows the same flow as action_add_more_rank_item, and it also pages m_rank_type, so
    /// whichever type the last group or item action set decides what is loaded.
    /// </summary>
    private System.Collections.IEnumerator action_add_more_alliance_rank_item(System.Collections.Hashtable map)
    {
        if (map.ContainsKey("need_request"))
        {
            int page = (int)map["request_page"];
            MdNetParam net_param = RankModel.Request(this.m_rank_type, page, string.Empty);
            yield return base.StartCoroutine(NetProtocol.SyncRequest(net_param));
            int err_code = NetProtocol.GetErrCode(net_param, true);
            System.Collections.Generic.List<Rank> rank_list = new System.Collections.Generic.List<Rank>();
            if (err_code != 0)
            {
                yield break;
            }
            rank_list = RankModel.GetRankDetail(this.m_rank_type).m_rank_list;
            if (rank_list.Count > 0)
            {
                base.AddParam(map, "rank_list", rank_list);
                base.AddParam(map, "page", page);
            }
        }
        this.RenderView(map);
        yield return false;
        yield break;
    }

    /// <summary>
    /// The first element parsed from the button's name by Util.GetParamList becomes the rank type,
    /// and paging and search restart at page 1 with no filter.
    /// </summary>
    private System.Collections.IEnumerator action__d_rank_item(System.Collections.Hashtable map)
    {
        UnityEngine.Transform cur_tran = (UnityEngine.Transform)map["button"];
        System.Collections.Generic.List<string> param = Util.GetParamList(cur_tran.name);
        this.m_rank_type = int.Parse(param[0]);
        this.m_page_num = 1;
        this.m_search_match = string.Empty;
        // RankDetail and Rank are value types, given that their members are assigned right after
        // default(...). A placeholder with an empty list and the chosen type lets PreRenderView
        // show the window with requesting true and total_page 1 before the server answers.
        RankDetail rank_detail = default(RankDetail);
        rank_detail.m_user_rank = default(Rank);
        rank_detail.m_rank_list = new System.Collections.Generic.List<Rank>();
        rank_detail.m_user_rank.m_type = this.m_rank_type;
        rank_detail.m_rank_type_name = RankModel.GetRankTypeName(this.m_rank_type);
        base.AddParam(map, "newhand_alliance", AllianceModel.GetSelfAlliance().m_for_newhand);
        base.AddParam(map, "rank_class", this.m_rank_class);
        base.AddParam(map, "total_page", 1);
        base.AddParam(map, "rank_detail", rank_detail);
        base.AddParam(map, "page", this.m_page_num);
        base.AddParam(map, "requesting", true);
        this.PreRenderView(map);
        MdNetParam net_param = RankModel.Request(this.m_rank_type, this.m_page_num, this.m_search_match);
        yield return base.StartCoroutine(NetProtocol.SyncRequest(net_param));
        int err_code = NetProtocol.GetErrCode(net_param, true);
        if (err_code != 0)
        {
            MsgManager.Broadcast(MsgHelper.Action("Rank", "action_close"), new System.Collections.Hashtable());
            yield break;
        }
        rank_detail = RankModel.GetRankDetail(this.m_rank_type);
        // The server's page count is kept for the last-page and next-page buttons, which compare
        // m_page_num against it.
        this.m_total_page = rank_detail.m_total_page_num;
        // The parameters of an earlier render are cleared before the loaded detail is added.
        this.ClearParam(map);
        base.AddParam(map, "newhand_alliance", AllianceModel.GetSelfAlliance().m_for_newhand);
        base.AddParam(map, "rank_class", this.m_rank_class);
        base.AddParam(map, "total_page", this.m_total_page);
        base.AddParam(map, "rank_detail", rank_detail);
        base.AddParam(map, "page", this.m_page_num);
        base.AddParam(map, "requesting", false);
        this.RenderView(map);
        yield return false;
        yield break;
    }

    /// <summary>
    /// The search text is read from the search_input_lable child of the pressed button's parent and
    /// checked by Util.CheckInputName.
    /// </summary>
    private System.Collections.IEnumerator action_search_btn(System.Collections.Hashtable map)
    {
        UITransform tran = new UITransform(((UnityEngine.Transform)map["button"]).parent);
        this.m_search_match = tran["search_input_lable"].text;
        EnumErrType err_type = Util.CheckInputName(this.m_search_match, 3);
        switch (err_type)
        {
            // A valid name resets to page 1 and broadcasts action_get_detail with an empty map, so
            // it requests using the stored m_search_match.
            case EnumErrType.none:
            {
                this.m_page_num = 1;
                System.Collections.Hashtable param_1 = new System.Collections.Hashtable();
                MsgManager.Broadcast(MsgHelper.Action("Rank", "action_get_detail"), param_1);
                yield break;
            }
            // Empty, short or special-character input opens the Error window with description
            // 10008 and status 0, without requesting. For any other result nothing is broadcast,
            // though m_search_match already holds the typed text.
            case EnumErrType.name_empty_err:
            case EnumErrType.name_short_err:
            case EnumErrType.name_sp_char_err:
            {
                string error_str = DocmData.GetErrorDesc(10008);
                int level = 0;
                System.Collections.Hashtable param = new System.Collections.Hashtable();
                param.Add("status", level);
                param.Add("content", error_str);
                MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), param);
                yield break;
            }
        }
        yield break;
    }

    /// <summary>
    /// When the label is already empty nothing happens. Otherwise the search text becomes empty and
    /// page 1 is reloaded through action_get_detail. The label's own text is not changed here.
    /// </summary>
    private System.Collections.IEnumerator action_clear_btn(System.Collections.Hashtable map)
    {
        UITransform tran = new UITransform(((UnityEngine.Transform)map["button"]).parent);
        this.m_search_match = tran["search_input_lable"].text;
        if (string.IsNullOrEmpty(this.m_search_match))
        {
            yield break;
        }
        System.Collections.Hashtable param = new System.Collections.Hashtable();
        this.m_page_num = 1;
        this.m_search_match = string.Empty;
        MsgManager.Broadcast(MsgHelper.Action("Rank", "action_get_detail"), param);
        yield return false;
        yield break;
    }

    /// <summary>
    /// Each paging button returns early when already at its bound, so no redundant request is made.
    /// For example, on page 1 the first-page button does nothing.
    /// </summary>
    private System.Collections.IEnumerator action_first_page_btn(System.Collections.Hashtable map)
    {
        if (this.m_page_num == 1)
        {
            yield break;
        }
        this.m_page_num = 1;
        System.Collections.Hashtable param = new System.Collections.Hashtable();
        MsgManager.Broadcast(MsgHelper.Action("Rank", "action_get_detail"), param);
        yield break;
    }

    /// <summary>
    /// Jumps to m_total_page as recorded by the last detail load, so on page 2 of 5 it sets page 5
    /// and reloads.
    /// </summary>
    private System.Collections.IEnumerator action_last_page_btn(System.Collections.Hashtable map)
    {
        if (this.m_page_num == this.m_total_page)
        {
            yield break;
        }
        this.m_page_num = this.m_total_page;
        System.Collections.Hashtable param = new System.Collections.Hashtable();
        MsgManager.Broadcast(MsgHelper.Action("Rank", "action_get_detail"), param);
        yield break;
    }

    /// <summary>
    /// On page 3, moving back sets page 2 and reloads. On page 1 it returns early.
    /// </summary>
    private System.Collections.IEnumerator action_pre_page_btn(System.Collections.Hashtable map)
    {
        if (this.m_page_num == 1)
        {
            yield break;
        }
        this.m_page_num--;
        System.Collections.Hashtable param = new System.Collections.Hashtable();
        MsgManager.Broadcast(MsgHelper.Action("Rank", "action_get_detail"), param);
        yield break;
    }

    /// <summary>
    /// On page 4 of 5, moving forward sets page 5 and reloads. On page 5 it returns early.
    /// </summary>
    private System.Collections.IEnumerator action_next_page_btn(System.Collections.Hashtable map)
    {
        if (this.m_page_num == this.m_total_page)
        {
            yield break;
        }
        this.m_page_num++;
        System.Collections.Hashtable param = new System.Collections.Hashtable();
        MsgManager.Broadcast(MsgHelper.Action("Rank", "action_get_detail"), param);
        yield break;
    }

    private System.Collections.IEnumerator action_go_btn(System.Collections.Hashtable map)
    {
        this.RenderView(map);
        yield return false;
        yield break;
    }

    /// <summary>
    /// The alliance id is the first parameter parsed from the button's name, and it is passed as
    /// aid to AllianceDetails.
    /// </summary>
    private System.Collections.IEnumerator action__d_rank_alliance_detail_list_item(System.Collections.Hashtable map)
    {
        UnityEngine.Transform btn = (UnityEngine.Transform)map["button"];
        System.Collections.Generic.List<string> param0 = Util.GetParamList(btn.name);
        int aid = int.Parse(param0[0]);
        System.Collections.Hashtable param = new System.Collections.Hashtable();
        param.Add("aid", aid);
        MsgManager.Broadcast(MsgHelper.Action("AllianceDetails", "action_open"), param);
        yield break;
    }

    /// <summary>
    /// The player id is the first parameter parsed from the button's name, and it is passed as
    /// player_id to PlayerInfo.
    /// </summary>
    private System.Collections.IEnumerator action__d_rank_kingdom_detail_list_item(System.Collections.Hashtable map)
    {
        UnityEngine.Transform btn = (UnityEngine.Transform)map["button"];
        System.Collections.Generic.List<string> param0 = Util.GetParamList(btn.name);
        int player_id = int.Parse(param0[0]);
        System.Collections.Hashtable param = new System.Collections.Hashtable();
        param.Add("player_id", player_id);
        MsgManager.Broadcast(MsgHelper.Action("PlayerInfo", "action_open"), param);
        yield break;
    }

    /// <summary>
    /// Optional name and page keys in the map override the stored search and page, and both are
    /// written back so later paging continues from them. The buttons broadcast an empty map, so the
    /// page they just changed is the one requested.
    /// </summary>
    private System.Collections.IEnumerator action_get_detail(System.Collections.Hashtable map)
    {
        string name = (!map.ContainsKey("name")) ? this.m_search_match : ((string)map["name"]);
        int page_num = (!map.ContainsKey("page")) ? this.m_page_num : ((int)map["page"]);
        this.m_page_num = page_num;
        this.m_search_match = name;
        MdNetParam net_param = RankModel.Request(this.m_rank_type, this.m_page_num, this.m_search_match);
        yield return base.StartCoroutine(NetProtocol.SyncRequest(net_param));
        int err_code = NetProtocol.GetErrCode(net_param, true);
        RankDetail rank_detail = default(RankDetail);
        rank_detail.m_rank_list = new System.Collections.Generic.List<Rank>();
        if (err_code != 0)
        {
            MsgManager.Broadcast(MsgHelper.Action("Rank", "action_close"), new System.Collections.Hashtable());
            yield break;
        }
        rank_detail = RankModel.GetRankDetail(this.m_rank_type);
        this.m_total_page = rank_detail.m_total_page_num;
        // The rendered map carries class, page, total pages, detail and search_match, but not the
        // newhand_alliance or requesting keys that the rank-item path adds.
        this.ClearParam(map);
        base.AddParam(map, "rank_class", this.m_rank_class);
        base.AddParam(map, "page", this.m_page_num);
        base.AddParam(map, "total_page", this.m_total_page);
        base.AddParam(map, "rank_detail", rank_detail);
        base.AddParam(map, "search_match", this.m_search_match);
        this.RenderView(map);
        yield break;
    }

    /// <summary>
    /// The help window gets src_type 8 for class 0 and 9 for any other class.
    /// </summary>
    private System.Collections.IEnumerator action_info_btn(System.Collections.Hashtable map)
    {
        System.Collections.Hashtable param = new System.Collections.Hashtable();
        if (this.m_rank_class == 0)
        {
            param.Add("src_type", 8);
        }
        else
        {
            param.Add("src_type", 9);
        }
        MsgManager.Broadcast(MsgHelper.Action("HelpInfo", "action_open"), param);
        yield break;
    }

    /// <summary>
    /// Set to 0 by the kingdom button and to 1 by the alliance button. It chooses the help source
    /// and is passed to the view.
    /// </summary>
    private int m_rank_class;

    /// <summary>
    /// Stays 0 until a rank-item or get_detail load stores the server's page count.
    /// </summary>
    private int m_total_page;

    /// <summary>
    /// Starts at 3 until a group button or rank item replaces it, and every request in this class
    /// uses it.
    /// </summary>
    private int m_rank_type = 3;

    /// <summary>
    /// The 1-based current page, shared by the paging buttons and action_get_detail.
    /// </summary>
    private int m_page_num = 1;

    /// <summary>
    /// Sent with detail requests. It is emptied by a rank item or the clear button and set by the
    /// search button.
    /// </summary>
    private string m_search_match = string.Empty;

    /// <summary>
    /// Champion list from the last successful alliance group load.
    /// </summary>
    private System.Collections.Generic.List<RankBrief> m_alli_rank_list = new System.Collections.Generic.List<RankBrief>();

    /// <summary>
    /// Champion list from the last successful kingdom group load.
    /// </summary>
    private System.Collections.Generic.List<RankBrief> m_kingdom_rank_list = new System.Collections.Generic.List<RankBrief>();
}
