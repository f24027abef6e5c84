/*
 * Drives the alliance assistance window as coroutine actions reached through MsgManager
 * broadcasts. Opening fetches assistance data over the network and renders only on success; on
 * failure it broadcasts its own close. The two tab actions record the active tab in m_page_state,
 * add the data that tab needs to the parameter table and hand it to RenderView.
 * action_refresh_window reads m_page_state to replay the right tab. Sending a request and starting
 * a transport are checked locally first, and a failed check opens the Error window through
 * SetErrorWindow.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

public class AllianceAssistanceCtl : WindowBaseCtl
{
    /// <summary>
    /// Name this window is registered under (GamePlugin).
    /// </summary>
    public const string plugin_name = "AllianceAssistance";

    /// <summary>
    /// Active tab: 0 for the requirement list, 1 for the player's own request page. The tab actions
    /// set it and action_refresh_window reads it; any other value makes a refresh do nothing.
    /// </summary>
    private int m_page_state;

    public AllianceAssistanceCtl()
    {
    }

    private IEnumerator action_init(Hashtable hash_param)
    {
        yield return StartCoroutine(base.action_init(hash_param));
    }

    public override IEnumerator action_open(Hashtable hash_param)
    {
        yield return this.StartCoroutine(base.action_open(hash_param));
        this.m_page_state = 0;
        // page_state defaults to 0 when the caller gives none. The resolved value is stored back
        // because the view's view_open casts hash_param["page_state"] without checking that it is
        // there.
        if (hash_param.Contains("page_state"))
        {
            this.m_page_state = (int)hash_param["page_state"];
        }
        this.AddParam(hash_param, "page_state", this.m_page_state);
        MdNetParam o_netParam = AllianceModel.RequestAssistGet();
        yield return this.StartCoroutine(NetProtocol.SyncRequest(o_netParam));
        // A non-zero code means the fetch failed, and the window closes itself instead of
        // rendering without data.
        int num_error = NetProtocol.GetErrCode(o_netParam, true);
        if (0 == num_error)
        {
            this.RenderView(hash_param);
        }
        else
        {
            MsgManager.Broadcast(MsgHelper.Action(base.m_cur_plugin, "action_close"), null);
        }
        yield break;
    }

    public override IEnumerator action_close(Hashtable hash_param)
    {
        yield return base.StartCoroutine(base.action_close(hash_param));
        this.RenderView(hash_param);
        yield break;
    }

    public IEnumerator action_back_btn(Hashtable hash_param)
    {
        MsgManager.Broadcast(MsgHelper.Action(base.m_cur_plugin, "action_close"), null);
        Hashtable hash = new Hashtable();
        hash.Add("re_pos", false);
        MsgManager.Broadcast(MsgHelper.Action("Alliance", "action_open"), hash);
        yield break;
    }

    public IEnumerator action_refresh_window(Hashtable hash_param)
    {
        Hashtable hash = new Hashtable();
        // Replays the current tab's action so it reloads its data. The requirement tab gets re_pos
        // false instead of its default true. The request tab gets reset_res true, which makes the
        // view clear the amounts entered in m_resource_dic.
        switch (this.m_page_state)
        {
            case 0:
                hash.Add("re_pos", false);
                MsgManager.Broadcast(MsgHelper.Action("AllianceAssistance", "action_requirement_tab_btn"), hash);
                break;
            case 1:
                hash.Add("reset_res", true);
                MsgManager.Broadcast(MsgHelper.Action("AllianceAssistance", "action_request_tab_btn"), hash);
                break;
        }
        yield break;
    }

    public IEnumerator action_requirement_tab_btn(Hashtable hash_param)
    {
        this.m_page_state = 0;
        // re_pos is true unless the caller passes it, as action_refresh_window does with false.
        bool re_pos = true;
        if (hash_param.Contains("re_pos"))
        {
            re_pos = (bool)hash_param["re_pos"];
        }
        List<AllianceResourceHelp> arh_list = AllianceModel.GetAssistResource();
        this.AddParam(hash_param, "arh_list", arh_list);
        this.AddParam(hash_param, "re_pos", re_pos);
        this.RenderView(hash_param);
        yield break;
    }

    public IEnumerator action_request_tab_btn(Hashtable hash_param)
    {
        this.m_page_state = 1;
        AllianceResourceHelp arh = AllianceModel.GetSelfAssistResource();
        long interval_time = GameData.GetBasicFactor(94);
        int capacity = BuffModel.GetTotalBuff(176, true);
        List<Resource> res_list = UserData.GetResoureList();
        bool reset_res = false;
        if (hash_param.Contains("reset_res"))
        {
            reset_res = (bool)hash_param["reset_res"];
        }
        // These are the keys that the view's SetRequestScrollView reads and casts. interval_time
        // is the cooldown it compares against the time since the player's own last request, and
        // capacity is divided by 1000 there.
        this.AddParam(hash_param, "arh", arh);
        this.AddParam(hash_param, "interval_time", interval_time);
        this.AddParam(hash_param, "capacity", capacity);
        this.AddParam(hash_param, "reset_res", reset_res);
        this.RenderView(hash_param);
        yield break;
    }

    public IEnumerator action_send_btn(Hashtable hash_param)
    {
        RenderView(hash_param);
        yield break;
    }

    private IEnumerator action_send_request(Hashtable hash_param)
    {
        // A request is refused before any network call when no building with this function has a
        // level above 0.
        bool has_market = BuildingModel.GetMaxLevelByFunction(10) > 0;
        if (!has_market)
        {
            SetErrorWindow(DocmData.GetErrorDesc(10197));
            yield break;
        }

        int selected_resource_num = 0;
        Dictionary<int, int> res_dic = (Dictionary<int, int>)(hash_param["res_dic"]);
        List<int> res_list = new List<int>();
        // Reads keys 0 to 4 from the view's m_resource_dic, which ResetResource always fills, and
        // scales each amount by 1000, so an entry of 12 becomes 12000. The total only checks that
        // something was chosen.
        for (int i = 0; i < 5; i++)
        {
            int temp = res_dic[i] * 1000;
            selected_resource_num += temp;
            res_list.Add(temp);
        }

        if (selected_resource_num == 0)
        {
            SetErrorWindow(DocmData.GetErrorDesc(10114));
            yield break;
        }

        MdNetParam o_netParam = AllianceModel.RequestResourceNeed(res_list);
        yield return this.StartCoroutine(NetProtocol.SyncRequest(o_netParam));
        int num_error = NetProtocol.GetErrCode(o_netParam, true);
        // On success the window refreshes, which on the request tab also clears the entered
        // amounts; on failure it closes.
        if (0 == num_error)
        {
            MsgManager.Broadcast(MsgHelper.Action("AllianceAssistance", "action_refresh_window"), null);
        }
        else
        {
            MsgManager.Broadcast(MsgHelper.Action("AllianceAssistance", "action_close"), null);
        }
    }

    public IEnumerator action_request_help_btn(Hashtable hash_param)
    {
        RenderView(hash_param);
        Hashtable hash = new Hashtable();
        hash.Add("src_type", (int)(HELP_INFO_SRC_TYPE.ALLIANCE_ASSISTANCE));
        MsgManager.Broadcast(MsgHelper.Action("HelpInfo", "action_open"), hash);
        yield break;
    }

    public IEnumerator action_transport_btn(Hashtable hash_param)
    {
        Transform transportItem = (Transform)hash_param["button"];
        // The button's parent is a transport row that SetTransportItem renamed with three
        // parameters: city position, distance and the entry's m_sid, which lands in res_id here. A
        // value that fails to parse stays 0.
        List<string> param_list = Util.GetParamList(transportItem.parent.name);
        int city_pos = 0; int distance = 0; int res_id = 0;
        int.TryParse(param_list[0], out city_pos);
        int.TryParse(param_list[1], out distance);
        int.TryParse(param_list[2], out res_id);

        Hashtable hash = new Hashtable();
        // The tile is built locally to describe the target city for the TransportSelect window;
        // res_id serves both as its server id and in the transport check.
        MapTileBase tile = new MapTileBase();
        tile.m_tile_coord = Util.IntToCoord(city_pos);
        tile.m_owner_id = UserData.GetUserId();
        tile.m_server_type = (int)SVR_WILD_TYPE.CITY;
        tile.m_server_id = res_id;

        int error_code = MarchSelectModel.GetTransportErrorCode(tile.m_tile_coord, res_id);
        if (0 != error_code)
        {
            SetErrorWindow(DocmData.GetErrorDesc(error_code));
            yield break;
        }

        hash.Add("tile", tile);
        hash.Add("type", (int)MARCH_TYPE.TRANSPORT);
        MsgManager.Broadcast(MsgHelper.Action("TransportSelect", "action_open"), hash);
        yield break;
    }

    private void SetErrorWindow(string content, int status = 0)
    {
        Hashtable hash = new Hashtable();
        hash.Add("status", status);
        hash.Add("content", content);
        MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), hash);
    }
}
