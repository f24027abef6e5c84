/*
 * Drives the pop-up window for a nest tile on the world map. action_open and action_refresh turn a
 * position id into a tile, redirect a city-heart tile to its owning tile, reject tiles whose
 * server type is neither 6 nor 4, and hand the tile and an equip flag to the view. The resolved
 * tile, coordinate and id stay in fields that every button handler reads, so open or refresh must
 * run first. Most buttons broadcast "plugin:action" messages with a Hashtable to other windows.
 * March buttons pass IsMeetMarchBaseCondition, then TurnMarchSelect opens a selection window and
 * closes this one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MapNestCtl : WindowBaseCtl
{
    /// <summary>
    /// Coordinate of the resolved tile. After a city-heart redirect it can differ from the
    /// coordinate derived from m_position_id.
    /// </summary>
    private Coord m_coord;

    private MapTileBase m_mtb;

    /// <summary>
    /// Id the window was opened with, kept before any redirect. action_refresh reuses it when its
    /// message has none, and treats zero as nothing to show.
    /// </summary>
    private int m_position_id;

    /// <summary>
    /// Sent to the view; cleared only for nest type 1.
    /// </summary>
    private bool m_show_equip_btn;

    /// <summary>
    /// Registers listeners: a camera drag closes the window, a map tip update refreshes it, and a
    /// bookmark rename re-renders it.
    /// </summary>
    private IEnumerator action_init(Hashtable hash_param)
    {
        // The base init must finish before the listeners are added.
        yield return this.StartCoroutine(base.action_init(hash_param));
        MsgManager.AddListener("system:action_camera_drag", MsgHelper.Action("MapNest", "action_close"), false);
        MsgManager.AddListener("data:action_svr_map_tip_update", MsgHelper.Action("MapNest", "action_refresh"), false);
        MsgManager.AddListener(MsgHelper.Action("user", "bookmark_rename"), MsgHelper.Action("MapNest", "action_refresh_bookmark"), false);
        yield break;
    }
    
    public override IEnumerator action_open(Hashtable hash_param)
    {
        yield return this.StartCoroutine(base.action_open(hash_param));
        // A direct unboxing cast, so "position_id" must be present and hold a boxed int or this
        // throws.
        this.m_position_id = (int)hash_param["position_id"];
        this.m_coord = CityModel.IdToCoord(this.m_position_id);
        this.m_mtb = MapModel.GetTile(this.m_coord);
        // A city-heart tile of type 2 is swapped for the tile at m_city_tile_id, so the window
        // shows the owning tile's data.
        if (this.m_mtb.m_city_heart_type == 2)
        {
            this.m_coord = CityModel.IdToCoord(this.m_mtb.m_city_tile_id);
            this.m_mtb = MapModel.GetTile(this.m_coord);
        }
        // On rejection the window closes itself. The log prints m_tile_type, not the server type
        // being tested.
        if (this.m_mtb.m_server_type != 6 && this.m_mtb.m_server_type != 4)
        {
            UnityEngine.Debug.LogError("the map_tile_type is not the nest, type=" + this.m_mtb.m_tile_type);
            MsgManager.Broadcast(MsgHelper.Action(this.m_cur_plugin, "action_close"), new Hashtable());
            yield break;
        }
        // Other map windows close only after the tile passes the check, so a rejected tile leaves
        // them open.
        MdUtil.CloseOtherMapWindow(this.m_cur_plugin);
        this.m_mtb.m_alliance_relation = AllianceModel.GetAllianceRelation(this.m_mtb.m_alliance_id);
        // The tile is passed by ref, so this call may change m_mtb or replace it outright.
        MapModel.UpdateTileBelongType(ref this.m_mtb);
        this.m_show_equip_btn = true;
        if (this.m_mtb.m_nest_type == 1)
        {
            this.m_show_equip_btn = false;
        }
        // The keys go into the caller's own hash, which RenderView then receives.
        base.AddParam(hash_param, "show_equip_btn", this.m_show_equip_btn);
        base.AddParam(hash_param, "position_id", this.m_position_id);
        base.AddParam(hash_param, "map_tile_base", this.m_mtb);
        base.RenderView(hash_param);
        yield break;
    }
    
    public override IEnumerator action_close(Hashtable hash_param)
    {
        yield return this.StartCoroutine(base.action_close(hash_param));
        base.RenderView(hash_param);
        yield break;
    }
    
    /// <summary>
    /// Repeats action_open's lookup and check but leaves other map windows open. Without a
    /// "position_id" key it reuses the stored id.
    /// </summary>
    public IEnumerator action_refresh(Hashtable hash_param)
    {
        if (hash_param.ContainsKey("position_id"))
        {
            this.m_position_id = (int)hash_param["position_id"];
        }
        // Zero is the field's default before any open, and it also guards an explicit 0 id.
        if (this.m_position_id == 0)
        {
            yield break;
        }
        this.m_coord = CityModel.IdToCoord(this.m_position_id);
        this.m_mtb = MapModel.GetTile(this.m_coord);
        if (this.m_mtb.m_city_heart_type == 2)
        {
            this.m_coord = CityModel.IdToCoord(this.m_mtb.m_city_tile_id);
            this.m_mtb = MapModel.GetTile(this.m_coord);
        }
        if (this.m_mtb.m_server_type != 6 && this.m_mtb.m_server_type != 4)
        {
            UnityEngine.Debug.LogError("the map_tile_type is not the nest, type=" + this.m_mtb.m_tile_type);
            MsgManager.Broadcast(MsgHelper.Action(this.m_cur_plugin, "action_close"), new Hashtable());
            yield break;
        }
        this.m_mtb.m_alliance_relation = AllianceModel.GetAllianceRelation(this.m_mtb.m_alliance_id);
        MapModel.UpdateTileBelongType(ref this.m_mtb);
        this.m_show_equip_btn = true;
        if (this.m_mtb.m_nest_type == 1)
        {
            this.m_show_equip_btn = false;
        }
        base.AddParam(hash_param, "show_equip_btn", this.m_show_equip_btn);
        base.AddParam(hash_param, "position_id", this.m_position_id);
        base.AddParam(hash_param, "map_tile_base", this.m_mtb);
        base.RenderView(hash_param);
        yield break;
    }
    
    public IEnumerator action_close_btn(Hashtable hash_param)
    {
        MsgManager.Broadcast(MsgHelper.Action(this.m_cur_plugin, "action_close"), new Hashtable());
        yield break;
    }
    
    public IEnumerator action_book_mark_btn(Hashtable hash_param)
    {
        Hashtable map = new Hashtable();
        map.Add("map_tile_base", this.m_mtb);
        MsgManager.Broadcast(MsgHelper.Action("BookmarkRename", "action_open"), map);
        base.RenderView(hash_param);
        yield break;
    }
    
    /// <summary>
    /// Re-renders after a bookmark rename, using whatever ClearParam leaves in the message hash.
    /// </summary>
    private IEnumerator action_refresh_bookmark(Hashtable param)
    {
        base.ClearParam(param);
        base.RenderView(param);
        yield break;
    }
    
    public IEnumerator action_nest_help_btn(Hashtable hash_param)
    {
        Hashtable map = new Hashtable();
        // Nest type 0 sends source 30 with the tile type as a long id. Type 1 sends source 75 with
        // no id. Any other type sends an empty map.
        if (this.m_mtb.m_nest_type == 0)
        {
            map.Add("src_type", 30);
            map.Add("id", (long)this.m_mtb.m_tile_type);
        }
        else if (this.m_mtb.m_nest_type == 1)
        {
            map.Add("src_type", 75);
        }
        MsgManager.Broadcast(MsgHelper.Action("HelpInfo", "action_open"), map);
        yield break;
    }
    
    public IEnumerator action_nest_icon(Hashtable hash_param)
    {
        Hashtable map = new Hashtable();
        // Same mapping as action_nest_help_btn, so the icon and the help button open the same help
        // entry.
        if (this.m_mtb.m_nest_type == 0)
        {
            map.Add("src_type", 30);
            map.Add("id", (long)this.m_mtb.m_tile_type);
        }
        else if (this.m_mtb.m_nest_type == 1)
        {
            map.Add("src_type", 75);
        }
        MsgManager.Broadcast(MsgHelper.Action("HelpInfo", "action_open"), map);
        yield break;
    }
    
    public IEnumerator action_rewards_detail_btn(Hashtable hash_param)
    {
        base.RenderView(hash_param);
        yield break;
    }
    
    public IEnumerator action_occupy_btn(Hashtable hash_param)
    {
        yield return this.StartCoroutine(this.TurnMarchSelect(MARCH_TYPE.OCCUPY));
        yield break;
    }
    
    public IEnumerator action_equip_btn(Hashtable hash_param)
    {
        Hashtable map = new Hashtable();
        map.Add("map_tile_base", this.m_mtb);
        map.Add("position_id", this.m_position_id);
        MsgManager.Broadcast(MsgHelper.Action("NestHelp", "action_open"), map);
        yield break;
    }
    
    public IEnumerator action_reward_btn(Hashtable hash_param)
    {
        Hashtable map = new Hashtable();
        // Copies the tile's reward list so RemoveAt does not change it, then drops the first
        // entry. Example: three rewards send two. The list must hold at least one entry, and
        // TurnMarchSelect reads that first entry for its occupy check.
        List<Reward> change_reward_list = new List<Reward>(this.m_mtb.m_wild_base.m_reward_list);
        change_reward_list.RemoveAt(0);
        map.Add("reward_list", change_reward_list);
        MsgManager.Broadcast(MsgHelper.Action("NestReward", "action_open"), map);
        yield break;
    }
    
    public IEnumerator action_recall_btn(Hashtable hash_param)
    {
        // Scans category-3 actions for one that targets this tile with status 4. The loop does not
        // break, so the last match wins. If nothing matches the id stays -1 and no request is
        // sent.
        List<ActionDetail> action_list = ActionModel.GetFullActionDetailListByCategory(3);
        long action_id = -1L;
        for (int i = 0; i < action_list.Count; i++)
        {
            ActionDetail action_detail = action_list[i];
            if (action_list[i].m_target_city_id == this.m_mtb.m_tile_id && action_detail.m_action_status == 4)
            {
                action_id = action_list[i].m_action_id;
            }
        }
        if (action_id != -1L)
        {
            MdNetParam net_param = ActionModel.RequestReCall(action_id, -1, 0, 0);
            yield return this.StartCoroutine(NetProtocol.SyncRequest(net_param));
            int err_code = NetProtocol.GetErrCode(net_param, true);
            // The window closes only when the recall succeeds. Any other error code leaves it
            // open.
            if (err_code == 0)
            {
                MsgManager.Broadcast(MsgHelper.Action(this.m_cur_plugin, "action_close"), new Hashtable());
            }
        }
        yield break;
    }
    
    public IEnumerator action_profile_btn(Hashtable hash_param)
    {
        Hashtable map = new Hashtable();
        map.Add("aid", this.m_mtb.m_alliance_id);
        MsgManager.Broadcast(MsgHelper.Action("AllianceDetails", "action_open"), map);
        yield break;
    }
    
    public IEnumerator action_scout_btn(Hashtable hash_param)
    {
        // Scout checks run with only is_scout set, and no march-selection window follows.
        if (!this.IsMeetMarchBaseCondition(false, true, false, false))
        {
            yield break;
        }
        Hashtable map = new Hashtable();
        map.Add("tile", this.m_mtb);
        MsgManager.Broadcast(MsgHelper.Action("MarchScout", "action_open"), map);
        yield break;
    }
    
    public IEnumerator action_attack_btn(Hashtable hash_param)
    {
        base.ClearParam(hash_param);
        // The confirmation is considered only when CanGetRenameTitle holds. Otherwise the attack
        // goes straight on.
        if (PlayerModel.CanGetRenameTitle())
        {
            if (this.m_mtb.m_server_type == 2 || this.m_mtb.m_server_type == 4)
            {
                // On server types 2 or 4, when the reward-get way is 0 and the tile's belong type
                // is neither 0 nor 1, a two-button confirmation is shown first. Its right button
                // calls action_continue_attack, which resumes the attack.
                if (this.m_mtb.m_wild_base.m_reward_get_way == 0 && this.m_mtb.m_belong_type != 0 && this.m_mtb.m_belong_type != 1)
                {
                    this.SetErrorWindow(DocmData.GetErrorDesc(10291), string.Empty, MsgHelper.Action(this.m_cur_plugin, "action_continue_attack"), DocmData.GetLabel(31), DocmData.GetLabel(30), 0, 2);
                    yield break;
                }
            }
        }
        // The attack resumes through a broadcast to this window's own plugin, the same route the
        // confirmation's right button takes.
        MsgManager.Broadcast(MsgHelper.Action(this.m_cur_plugin, "action_continue_attack"), new Hashtable());
        yield break;
    }
    
    private IEnumerator TurnMarchSelect(MARCH_TYPE type)
    {
        // ATTACK sets none of these flags, so it faces every check that is not specific to scout,
        // reinforce or transport.
        bool is_occupy = (type == MARCH_TYPE.OCCUPY) ? true : false;
        bool is_scout = (type == MARCH_TYPE.SCOUT) ? true : false;
        bool is_reinforce = (type == MARCH_TYPE.REINFORCE) ? true : false;
        bool is_transport = (type == MARCH_TYPE.TRANSPORT) ? true : false;
        if (!this.IsMeetMarchBaseCondition(is_occupy, is_scout, is_reinforce, is_transport))
        {
            yield break;
        }
        // Occupying needs the resource of the first reward entry to be unlocked. Its id is cast
        // from m_id to int.
        if (type == MARCH_TYPE.OCCUPY && !ResourceModel.IsResourceUnlock((int)(this.m_mtb.m_wild_base.m_reward_list[0].m_id)))
        {
            this.SetErrorWindow(DocmData.GetErrorDesc(10162), 0);
        }
        else
        {
            Hashtable map = new Hashtable();
            map.Add("tile", this.m_mtb);
            map.Add("type", (int)type);
            if (type == MARCH_TYPE.TRANSPORT)
            {
                MsgManager.Broadcast(MsgHelper.Action("TransportSelect", "action_open"), map);
            }
            else
            {
                MsgManager.Broadcast(MsgHelper.Action("MarchSelect", "action_open"), map);
            }
            // The close is sent two end-of-frame waits after the open broadcast, not in the same
            // frame.
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            MsgManager.Broadcast(MsgHelper.Action(this.m_cur_plugin, "action_close"), new Hashtable());
        }
        yield break;
    }
    
    private IEnumerator action_continue_attack(Hashtable param)
    {
        yield return this.StartCoroutine(this.TurnMarchSelect(MARCH_TYPE.ATTACK));
        yield break;
    }
    
    /// <summary>
    /// Single-button error window carrying a status and a text.
    /// </summary>
    private void SetErrorWindow(string content, int status = 0)
    {
        Hashtable map = new Hashtable();
        map.Add("status", status);
        map.Add("content", content);
        map.Add("button_num", 1);
        MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), map);
    }
    
    /// <summary>
    /// Two-button error window. The callbacks are message names the error window can broadcast, and
    /// action_attack_btn passes an empty left callback.
    /// </summary>
    private void SetErrorWindow(string content, string left_callback, string right_callback, string left_btn_lb, string right_btn_lb, int status = 0, int buttom_num = 2)
    {
        Hashtable map = new Hashtable();
        map.Add("status", status);
        map.Add("content", content);
        map.Add("left_callback", left_callback);
        map.Add("right_callback", right_callback);
        map.Add("left_btn_lb", left_btn_lb);
        map.Add("right_btn_lb", right_btn_lb);
        map.Add("button_num", buttom_num);
        MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), map);
    }
    
    /// <summary>
    /// Checks run in a fixed order, and the first failure shows its error and returns false, so a
    /// call opens at most one error window. With every flag false (attack) the checks are new-hand
    /// protection, peace time, building function 6, an idle knight, the march size limit and
    /// distance.
    /// </summary>
    private bool IsMeetMarchBaseCondition(bool is_occupy = false, bool is_scout = false, bool is_reinforce = false, bool is_transport = false)
    {
        // Occupy and transport skip the new-hand protection check.
        if (!is_occupy && !is_transport && UserData.IsNewHandProtecting())
        {
            this.SetErrorWindow(DocmData.GetErrorDesc(20016), 0);
            return false;
        }
        // Peace time blocks only marches that are not occupy, reinforce or transport, so attack
        // and scout.
        if (!is_occupy && !is_reinforce && !is_transport && MapModel.IsPeaceTime(this.m_mtb))
        {
            this.SetErrorWindow(DocmData.GetErrorDesc(20007), 0);
            return false;
        }
        if (is_scout && ResearchModel.GetLevel(62) <= 0)
        {
            this.SetErrorWindow(DocmData.GetErrorDesc(10015), 0);
            return false;
        }
        if (!is_transport && BuildingModel.GetMaxLevelByFunction(6) <= 0)
        {
            this.SetErrorWindow(DocmData.GetErrorDesc(20177), 0);
            return false;
        }
        // An idle knight is needed for attack and occupy only.
        if (!is_reinforce && !is_transport && !is_scout && !KnightModel.HasUnMarchKnight())
        {
            this.SetErrorWindow(DocmData.GetErrorDesc(10218), 0);
            return false;
        }
        if (is_reinforce && BuildingModel.GetMaxLevelByFunction(4) <= 0)
        {
            this.SetErrorWindow(DocmData.GetErrorDesc(10192), 0);
            return false;
        }
        if (is_transport && BuildingModel.GetMaxLevelByFunction(10) <= 0)
        {
            this.SetErrorWindow(DocmData.GetErrorDesc(10193), 0);
            return false;
        }
        if (!is_transport && MarchSelectModel.HasReachMarchSizeLimit())
        {
            this.SetErrorWindow(DocmData.GetErrorDesc(10194), 0);
            return false;
        }
        if (is_transport && MarchSelectModel.HasReachTransportSizeLimit())
        {
            this.SetErrorWindow(DocmData.GetErrorDesc(10217), 0);
            return false;
        }
        // Range is basic factor 81 scaled by buff 188 in hundredths of a percent, rounded.
        // Example: 100 with a 2500 buff gives 125.
        int totalMarchDistance = GameData.GetBasicFactor(81);
        totalMarchDistance = Mathf.RoundToInt((float)totalMarchDistance * (1f + (float)BuffModel.GetTotalBuff(188, true) / 10000f));
        // Distance from the player's city to the tile, rounded up. Example: 124.2 becomes 125,
        // which a range of 125 still allows because the check is strictly less-than.
        int marchDistance = Mathf.CeilToInt(MarchSelectModel.GetDistance(CityModel.IdToCoord(UserData.GetCityId()), this.m_mtb.m_tile_coord));
        if (!is_transport && totalMarchDistance < marchDistance)
        {
            this.SetErrorWindow(DocmData.GetErrorDesc(10185), 0);
            return false;
        }
        return true;
    }
    
    public IEnumerator action_improve_march_num(Hashtable hash_param)
    {
        Hashtable map = new Hashtable();
        map.Add("status", 0);
        MsgManager.Broadcast(MsgHelper.Action("MarchEffect", "action_open"), map);
        yield break;
    }
    
    public IEnumerator action_join_alliance_btn(Hashtable hash_param)
    {
        MsgManager.Broadcast(MsgHelper.Action(this.m_cur_plugin, "action_close"), null);
        MsgManager.Broadcast(MsgHelper.Action("Alliance", "action_open"), new Hashtable());
        yield break;
    }
    
    private IEnumerator action_share_btn(Hashtable hash_param)
    {
        Hashtable map = new Hashtable();
        // tb is a local handle that UpdateTileNameDesc fills by ref before the name and level are
        // read.
        MapTileBase tb = this.m_mtb;
        MapModel.UpdateTileNameDesc(ref tb);
        // The label arguments are joined with "&". Spaces are removed from the coordinate text,
        // and the two parts are then joined with one space.
        string content = DocmData.GetEscLabel(43, tb.m_tile_level.ToString() + "&" + tb.m_tile_name);
        string coord = DocmData.GetEscLabel(86, tb.m_server_id.ToString() + "&" + tb.m_tile_coord.m_x.ToString() + "&" + tb.m_tile_coord.m_y.ToString()).Replace(" ", string.Empty);
        ContactsModel.ShareCoord(content + " " + coord);
        // Sharing closes the window and passes a null hash.
        MsgManager.Broadcast(MsgHelper.Action(this.m_cur_plugin, "action_close"), null);
        yield break;
    }
}
