/*
 * Drives the world map scene by turning broadcast messages into view updates. The static Init
 * routes data, system and kvk events to this controller's actions, which each handler receives as
 * a Hashtable. Most handlers copy selected keys into the view parameters with AddParam and then
 * call RenderView. action_sync_map_data blocks further syncs behind a mask until the server
 * replies. Tile clicks go through action_block_click, which opens a mask, picks a detail panel
 * from the tile's server type and closes the mask again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class WorldMapCtl : SceneBaseCtl {
    #region 静态数据
    public static float OPEN_UIWINDOW_WAIT_SECOND = 0.01F;           //打开UIWindow的等待时间
    #endregion
    /// <summary>
    /// Set for the whole of action_sync_map_data so that a second sync request arriving mid-flight
    /// is dropped rather than queued.
    /// </summary>
    bool m_is_showing_mask;         //是否正在加载中
    /// <summary>
    /// Holds the last clicked block; OnTweenColorCallBack reads its name to find the clicked
    /// coordinate, so it must be set before that method runs.
    /// </summary>
    GameObject m_last_trans;        //增加获取点击的Block
    public string m_plugin_path = "prefab/scene/WorldMap/"; //插件路径

    public WorldMapCtl() { }
    /// <summary>
    /// 初始化
    /// </summary>      
    public static void Init() {
        // Static registration, so it must run before the listed events fire. Several source events
        // feed the same action: diplomacy changes, server change refresh and kvk animation
        // switches all lead to action_all_map_update, and the three kvk, skvk and ava event
        // updates all lead to action_refresh_map.
        MsgManager.AddListener(MsgHelper.Action("data", "action_alliance_diplomacy_change"), MsgHelper.Action("WorldMap", "action_all_map_update"));
        MsgManager.AddListener("system:action_svr_change_refresh", MsgHelper.Action("WorldMap", "action_all_map_update"));
        MsgManager.AddListener("system:action_logic_get_map", MsgHelper.Action("WorldMap", "action_logic_get_map"));
        MsgManager.AddListener(MsgHelper.Action("kvk", "action_kvk_anim_switch_update"), MsgHelper.Action("WorldMap", "action_all_map_update"));
        MsgManager.AddListener("data:action_svr_map_action_update", MsgHelper.Action("WorldMap", "action_draw_map_arrow"));
        MsgManager.AddListener("system:action_update_city_distance", MsgHelper.Action("WorldMap", "action_update_city_distance"));
        MsgManager.AddListener("system:action_follow_troop", MsgHelper.Action("WorldMap", "action_follow_troop"));
        MsgManager.AddListener("system:action_cancle_follow", MsgHelper.Action("WorldMap", "action_cancle_follow"));
        MsgManager.AddListener("system:action_update_max_status", MsgHelper.Action("WorldMap", "action_update_max_status"));
        MsgManager.AddListener("data:action_update_block_list", MsgHelper.Action("WorldMap", "action_update_block_list"));
        MsgManager.AddListener("data:kvk_event_update", MsgHelper.Action("WorldMap", "action_refresh_map"));
        MsgManager.AddListener("data:skvk_event_update", MsgHelper.Action("WorldMap", "action_refresh_map"));
        MsgManager.AddListener("data:ava_event_update", MsgHelper.Action("WorldMap", "action_refresh_map"));
        MsgManager.AddListener(MsgHelper.Action("system", "action_alliance_leave"), MsgHelper.Action("WorldMap", "action_alliance_leave"));
        MsgManager.AddListener(MsgHelper.Action("system", "action_join_alliance"), MsgHelper.Action("WorldMap", "action_fortress_buff_area_update"));
        MsgManager.AddListener(MsgHelper.Action("system", "action_svr_fortress_pos_inc_list_update"), MsgHelper.Action("WorldMap", "action_fortress_buff_area_update"));
    }

    /// <summary>
    /// 处理消息
    /// </summary>
    public override IEnumerator action_init(Hashtable map) {
        // Strips the suffix from the runtime type name, so WorldMapCtl yields WorldMap, matching
        // the plugin name the Init routes target and the name later used by action_open to
        // broadcast to itself.
        m_cur_plugin = (this.GetType().ToString()).Replace("Ctl", string.Empty);
        m_trans = this.transform;
        Util.SetActive(m_trans, true);
        // Parameters are cleared before the transform is added, so init starts the view from only
        // the trans entry.
        ClearParam(map);
        AddParam(map, "trans", m_trans);
        RenderView(map);
        yield return null;
    }

    public override IEnumerator action_uninit(Hashtable map) {
        Debug.LogWarning(m_trans.name + " action_uninit");
        RenderView(map);
        yield return null;
    }

    public override IEnumerator action_open(Hashtable map) {
        MusicManager.Play(Enum_Music.world_scene.ToString(), false, 1, true);
        // The world theme is faded in only if the play call actually started it; otherwise the
        // main scene track is played at 0.05 volume as a fallback.
        if (MusicManager.IsPlaying(Enum_Music.world_scene.ToString())) {
            MusicManager.DynamicAddMusicVolume(Enum_Music.world_scene.ToString(), 0.5f, 1, 0);
        }
        if (!MusicManager.IsPlaying(Enum_Music.world_scene.ToString())) {
            MusicManager.Play(Enum_Music.main_scene1.ToString(), false, (float)0.05, true);
            MusicManager.DynamicAddMusicVolume(Enum_Music.main_scene1.ToString(), (float)0.05, 1, 0);
        }
        Debug.LogWarning(m_trans.name + " action_open");
        // Each optional key is forwarded only when present; offs_center and open_tip are cast to
        // bool, so a non-bool value there throws an InvalidCastException.
        if (map.ContainsKey("cur_coord")) {
            AddParam(map, "cur_coord", map["cur_coord"]);
        }
        if (map.ContainsKey("offs_center")) {
            AddParam(map, "offs_center", (bool)map["offs_center"]);
        }
        if (map.ContainsKey("open_tip")) {
            AddParam(map, "open_tip", (bool)map["open_tip"]);
        }
        // Arrows are recomputed by broadcast before the view renders the open.
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_draw_map_arrow"));
        RenderView(map);
        yield return false;
    }

    public override IEnumerator action_close(Hashtable map) {
        MusicManager.Stop(Enum_Music.world_scene.ToString());
        Debug.LogWarning(m_trans.name + " action_close");
        RenderView(map);
        yield return null;
    }

    public IEnumerator action_logic_get_map(Hashtable map) {
        // is_foreground is forwarded only if the caller supplied it; otherwise the view gets no
        // value for it from this call.
        if (map.Contains("is_foreground")) {
            AddParam(map, "is_foreground", map["is_foreground"]);
        }
        RenderView(map);
        yield break;
    }

    /// <summary>
    /// 显示指定区域
    /// </summary>
    public IEnumerator action_sync_map_data(Hashtable map) {
        if (m_is_showing_mask) {
            yield break;
        }
        m_is_showing_mask = true;
        // refresh_rect must be a Vector4; each component is truncated to int before being passed
        // as the four bounds of the sync request.
        Vector4 vec = (Vector4)map["refresh_rect"];
        bool syc_suc = false;
        bool need_resend = false;
        float start_time = Time.realtimeSinceStartup;
        MdNetParam netparam = MapModel.RequestSyncData((int)vec.x, (int)vec.y, (int)vec.z, (int)vec.w);
        netparam.m_suc_callback = delegate (NetParam arg1) {
            syc_suc = true;
        };
        netparam.m_fail_callback = delegate (NetParam arg1) {
            need_resend = true;
        };
        Hashtable hash_param = new Hashtable();
        hash_param.Add("status", 3);
        // Mask status 3 is shown for the whole sync and closed only after success.
        MsgManager.Broadcast(MsgHelper.Action("Mask", "action_open"), hash_param);
        MsgManager.Broadcast(MsgHelper.Action("Mask", "action_mask_change"));
        NetProtocol.AsyncRequest(netparam);
        // Polls every 0.01 seconds and exits only on success. A failure callback or more than 10
        // seconds without a reply triggers a resend, which clears the error and timeout flags and
        // restarts the clock. For example, with no reply at 10.02 seconds need_resend is set, and
        // the next tick resends the same request.
        while (!syc_suc) {
            yield return new WaitForSeconds(0.01f);
            if (need_resend) {
                need_resend = false;
                start_time = Time.realtimeSinceStartup;
                netparam.m_error = null;
                netparam.m_is_time_out = false;
                NetProtocol.AsyncRequest(netparam);
            }
            else if ((Time.realtimeSinceStartup - start_time) > 10) {
                need_resend = true;
            }
        }
        MsgManager.Broadcast(MsgHelper.Action("Mask", "action_close"), new Hashtable());
        m_is_showing_mask = false;
        yield break;
    }

    public IEnumerator action_all_map_update(Hashtable map) {
        if (map.Contains("force_refresh")) {
            AddParam(map, "force_refresh", map["force_refresh"]);
        }
        RenderView(map);
        yield return false;
    }

    public IEnumerator action_alliance_leave(Hashtable param) {
        long begin_time = TimerManager.GameTime();
        // Polls once per frame until the alliance id reaches zero. If it is still positive after
        // more than 10 game-time units, the coroutine exits without broadcasting the fortress buff
        // update.
        while (AllianceModel.AllianceId() > 0) {
            yield return new WaitForEndOfFrame();
            if (TimerManager.GameTime() - begin_time > 10) {// 等待10秒
                yield break;
            }
        }
        MsgManager.Broadcast(MsgHelper.Action("WorldMap", "action_fortress_buff_area_update"), new Hashtable());
        yield break;
    }

    public IEnumerator action_fortress_buff_area_update(Hashtable map) {
        if (map.Contains("force_refresh")) {
            AddParam(map, "force_refresh", map["force_refresh"]);
        }
        RenderView(map);
        yield return false;
    }

    public IEnumerator action_update_block_list(Hashtable map) {
        // The map must carry cid_list; a missing entry casts to null and Count throws. An empty
        // list ends the coroutine with no render.
        List<int> cid_list = (List<int>)map["cid_list"];
        if (cid_list.Count == 0) {
            yield break;
        }
        List<string> block_list = new List<string>();
        for (int j = 0; j < cid_list.Count; j++) {
            // Each integer cell id becomes a coordinate and then a block name, so the view
            // receives names, not ids, in block_list.
            Coord m_Cor = Util.IntToCoord(cid_list[j]);
            string name = MapBlockCreate.CoordToName(m_Cor.m_x, m_Cor.m_y);
            block_list.Add(name);
        }
        AddParam(map, "block_list", block_list);
        // force_update defaults to false when absent, so the view always receives an explicit
        // value.
        bool force_update = false;
        if (map.Contains("force_update")) {
            force_update = (bool)map["force_update"];
        }
        AddParam(map, "force_update", force_update);
        RenderView(map);
        yield return false;
    }

    public IEnumerator action_update_city_distance(Hashtable map) {
        RenderView(map);
        yield return false;
    }

    public IEnumerator action_draw_map_arrow(Hashtable map) {
        // Collects the marches the view should draw arrows for, keyed by action id. The first
        // entry added for an id wins, so later sources never replace it.
        Dictionary<long, ActionDetail> sub_task = new Dictionary<long, ActionDetail>();
        // On the player's own server the attack marches, rally war attacks and positive return
        // marches are all gathered. When viewing another server's map only the attack march list
        // is used.
        if (MapModel.GetMapSvrId() == UserData.GetServerId()) {
            // Map本服
            List<ActionDetail> main_info = ActionModel.GetMarchList((int)Enum_ActionType.ActST_attack);
            List<ActionDetail> positive_list = ActionModel.GetPositiveMarchList((int)Enum_ActionType.ActST_returncity);
            List<ActionDetail> AllianceFortressRally = RallyWarModel.GetRallyWarAttack();
            // Rally attacks are appended onto the list returned by GetMarchList before filtering.
            main_info.AddRange(AllianceFortressRally);
            foreach (ActionDetail ad in main_info) {
                if (IsTargetActionStatus(ad) && !sub_task.ContainsKey(ad.m_action_id)) {
                    sub_task.Add(ad.m_action_id, ad);
                }
            }
            for (int i = 0; i < positive_list.Count; i++) {
                if (IsTargetActionStatus(positive_list[i])) {
                    if (!sub_task.ContainsKey(positive_list[i].m_action_id)) {
                        sub_task.Add(positive_list[i].m_action_id, positive_list[i]);
                    }
                }
            }
        }
        else {
            List<ActionDetail> main_info = ActionModel.GetMarchList((int)Enum_ActionType.ActST_attack);
            foreach (ActionDetail ad in main_info) {
                if (IsTargetActionStatus(ad) && !sub_task.ContainsKey(ad.m_action_id)) {
                    sub_task.Add(ad.m_action_id, ad);
                }
            }
        }
        // Map tasks are merged last and only fill ids not already present. For a rally that
        // CanSpeedRallyWar accepts, the rally's main action replaces the task. If that lookup
        // returns the invalid id, the task itself is kept and an error is logged.
        Dictionary<long, ActionDetail> other_map_task = MapModel.GetMapTask();
        foreach (KeyValuePair<long, ActionDetail> kv in other_map_task) {
            ActionDetail ad;
            if (RallyWarModel.CanSpeedRallyWar(kv.Value)) {
                ad = RallyWarModel.GetRallyMainAction(kv.Key, 0);
                if (ad.m_action_id == ActionDetail.INVALID_ACTION_ID) {
                    ad = (kv.Value);
                    Debug.LogError("action eroor ~ : " + kv.Key);
                }
            }
            else {
                ad = kv.Value;
            }
            if (IsTargetActionStatus(ad) && !sub_task.ContainsKey(ad.m_action_id)) {
                sub_task.Add(ad.m_action_id, ad);
            }
        }
        AddParam(map, "map_task", sub_task);
        RenderView(map);
        yield return false;
    }

    private bool IsTargetActionStatus(ActionDetail ad) {
        // Accepts six statuses: march, activity, back, garrison, not started and started. Any
        // other status is left out of the arrow set.
        return ad.m_action_status == (int)Enum_Task_State.ActStatus_march ||
               ad.m_action_status == (int)Enum_Task_State.ActStatus_activity ||
               ad.m_action_status == (int)Enum_Task_State.ActStatus_back ||
               ad.m_action_status == (int)Enum_Task_State.ActStatus_garrison ||
               ad.m_action_status == (int)Enum_Task_State.ActStatus_not_start ||
               ad.m_action_status == (int)Enum_Task_State.ActStatus_start;
    }

    /// <summary>
    /// block被点击
    /// </summary>
    private IEnumerator action_block_click(Hashtable map) {
        MusicManager.Play(Enum_Music.putdianj_4.ToString(), false, 1, false);
        // The map must carry a GameObject under block; a null value is logged and ignored before
        // any state changes.
        GameObject trans = (GameObject)map["block"];
        if (trans == null) {
            Debug.LogError("click null object");
            yield break;
        }
        m_last_trans = trans;
        CellControl cc = m_last_trans.GetComponent<CellControl>();
        // Without a CellControl the click only plays the sound and updates m_last_trans: no
        // selection, mask, panel or render.
        if (cc != null) {
            cc.SetSelected();
            Hashtable hash_param = new Hashtable();
            // Mask status 1 is opened here and closed at the end of OnTweenColorCallBack, which
            // runs synchronously before RenderView.
            hash_param.Add("status", 1);
            MsgManager.Broadcast(MsgHelper.Action("Mask", "action_open"), hash_param);
            OnTweenColorCallBack(map, cc);
            RenderView(map);
        }
        yield return false;
    }
    /// <summary>
    /// 地图任务被点击
    /// </summary>
    private IEnumerator action_map_task_click(Hashtable map) {
        Transform trans = (Transform)map["map_task"];
        if (trans != null) {
            // Assumes the transform has a WorldMapArrow; GetComponent returning null would make
            // ShowTroop throw.
            WorldMapArrow arrow = trans.GetComponent<WorldMapArrow>();
            arrow.ShowTroop();
            RenderView(map);
        }
        yield return false;

    }
    /// <summary>
    /// 增加点击颜色闪动回调
    /// </summary>
    private void OnTweenColorCallBack(Hashtable map, CellControl cc) {
        Debuger.LogWarning("[action_block_click]: " + m_last_trans.name);
        //判断点击类型
        Coord m_hit_coord = MapBlockCreate.NameToCoord(m_last_trans.name);
        Hashtable hash_param = new Hashtable();
        hash_param.Add("position_id", CityModel.CoordToId(m_hit_coord));
        hash_param.Add("is_click", true);
        hash_param.Add("cell_control", cc);
        // The screen position is passed through unchanged, so action_block_click callers must
        // supply block_screen_pos.
        hash_param.Add("block_screen_pos", map["block_screen_pos"]);
        MapTileBase minfo = MapModel.GetTile(m_hit_coord);
        string open_plugin = null;
        // Chooses a detail panel from the tile's server type: empty ground, walls, alliance
        // buildings, mines, citadels, fortresses and lichtturm go to WorldmapTile. Monsters, nioh
        // and pve go to MapMonster, and camps and greenland go to MapNest. The null type plus
        // MapPart.Small is treated like the empty tile.
        switch (minfo.m_server_type) {
            case (int)Enum_MapObjType.MapObjType_null:
            case (int)Enum_MapObjType.MapObjType_null + (int)MapPart.Small:
            case (int)Enum_MapObjType.MapObjTyep_citywall:
            case (int)Enum_MapObjType.MapObjType_alliancebuild:
            case (int)Enum_MapObjType.MapObjType_mineral_1:
            case (int)Enum_MapObjType.MapObjType_activate_mine:
            case (int)Enum_MapObjType.MapObjType_mineral_2:
            case (int)Enum_MapObjType.MapObjType_mineral_3:
            case (int)Enum_MapObjType.MapObjType_mineral_4:
            case (int)Enum_MapObjType.MapObjType_mineral_5:
            case (int)Enum_MapObjType.MapObjType_mineral_6:
            case (int)Enum_MapObjType.MapObjType_citadel:
            case (int)Enum_MapObjType.MapObjType_fortress:
            case (int)Enum_MapObjType.MapObjType_lichtturm:
                open_plugin = "WorldmapTile";
                break;
            case (int)Enum_MapObjType.MapObjType_monster:
            case (int)Enum_MapObjType.MapObjType_nioh:
            case (int)Enum_MapObjType.MapObjType_pve:
                open_plugin = "MapMonster";
                break;
            case (int)Enum_MapObjType.MapObjType_camp:
            case (int)Enum_MapObjType.MapObjType_greenland:
                open_plugin = "MapNest";
                break;
        }
        // Types outside the switch leave open_plugin null, so no panel opens, but the mask is
        // still closed below.
        if (!string.IsNullOrEmpty(open_plugin)) {
            MsgManager.Broadcast(MsgHelper.Action(open_plugin, "action_open"), hash_param);
        }
        MsgManager.Broadcast(MsgHelper.Action("Mask", "action_close"), new Hashtable());
    }
    /// <summary>
    /// 跟随部队
    /// </summary>
    private IEnumerator action_follow_troop(Hashtable map) {
        // The action entry is cast to ActionDetail before forwarding, so a value of another type
        // throws.
        AddParam(map, "action", (ActionDetail)map["action"]);
        RenderView(map);
        yield return false;
    }
    /// <summary>
    /// 取消跟随部队
    /// </summary>
    private IEnumerator action_cancle_follow(Hashtable map) {
        RenderView(map);
        yield return false;
    }
    /// <summary>
    /// 更新视图,触发更新单个格子
    /// </summary>
    private IEnumerator action_update_max_status(Hashtable map) {
        RenderView(map);
        yield return false;
    }
    /// <summary>
    /// 资源地采集奖励播放
    /// </summary>
    private IEnumerator action_play_collect_reward(Hashtable map) {
        // A copy of the whole incoming map is stored under action_param, taken before RenderView
        // runs.
        AddParam(map, "action_param", new Hashtable(map));
        RenderView(map);
        yield return false;
    }
    private IEnumerator action_refresh_map(Hashtable map) {
        // Arrows are rebuilt through action_draw_map_arrow before the map render, so kvk, skvk and
        // ava event updates refresh both.
        MsgManager.Broadcast(MsgHelper.Action("WorldMap", "action_draw_map_arrow"), new Hashtable());
        RenderView(map);
        yield return false;
    }
}
