/*
 * Drives the world map scene: it builds the camera controller and its stacked map block layers,
 * positions the camera when the view opens, and keeps tiles, march arrows, troop following and
 * background music in step with model data. view_init must run first, because it creates
 * m_camera_sp and every later handler goes through it. view_open positions the camera and
 * refreshes the layers over several frames. It then starts two repeating timers: CheckMusic every
 * 2 s and RefreshChangedMapTileList every 1 s. LateUpdate also calls the tile refresh at once when
 * the immediate flag is set. The view_* handlers react to broadcast messages, and view_close
 * clears effects, arrow assets, music and the map cache.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class WorldMapView : SceneBaseView
{
    /// <summary>
    /// Prefix for every prefab this view loads; it is assigned in view_init, so the public default
    /// is replaced.
    /// </summary>
    public string m_plugin_path;
    public string m_building_path;
    public string m_texture_path;
    /// <summary>
    /// Camera transform and the WorldMapCamera added to it in view_init. Each map layer, coordinate
    /// conversion and camera position call goes through m_camera_sp.
    /// </summary>
    private Transform m_camera;
    private WorldMapCamera m_camera_sp;
    private GameObject m_map_obj;
    private SceneEffectControl m_scene_effect_control;
    private ObjInstantian m_place_instant = new ObjInstantian();
    /// <summary>
    /// Pool of arrow objects under AnimationRoot, one item per march action currently drawn.
    /// </summary>
    private ObjInstantian m_arrow_instant = new ObjInstantian();
    private List<Transform> m_place_trans = new List<Transform>();
    /// <summary>
    /// Layer index handed to SceneEffectControl.Init.
    /// </summary>
    private static int m_layer_world_map = 9;
    /// <summary>
    /// Set on each open so LateUpdate runs the changed-tile refresh in the very next frame instead
    /// of waiting for the 1 s repeat. It is cleared only after a pass that found changed map tiles.
    /// </summary>
    private bool m_need_refresh_immediately;
    /// <summary>
    /// Action id to the arrow transform drawn for it. view_draw_map_arrow keeps it in step with
    /// m_arrow_instant, and view_close clears both.
    /// </summary>
    private Dictionary<long, Transform> m_arrow_action_dic = new Dictionary<long, Transform>();
    /// <summary>
    /// Re-entry guard so only one collect-reward animation runs at a time.
    /// </summary>
    private bool m_is_playing_collect_anim;
    /// <summary>
    /// False until the first view_open completes. On that first open the view falls back to the
    /// city coordinate and waits an extra frame.
    /// </summary>
    private bool m_init;
    private int last_source_block_size;
    private int last_target_block_size;
    /// <summary>
    /// The "move_root" child of the followed arrow. It is always assigned in view_follow_troop
    /// before m_move_camera is set true, so LateUpdate can read it safely.
    /// </summary>
    private Transform m_troop_trans;
    private bool m_move_camera;

    public WorldMapView()
    {
    }

    /// <summary>
    /// Builds the camera controller and four MapBlockCreate layers (main, fortress area, under,
    /// lake under) on the camera object, then the arrow pool and scene effects. Every layer must be
    /// assigned to m_camera_sp before InitWorldMap runs.
    /// </summary>
    public override void view_init(Hashtable map)
    {
        this.m_plugin_path = "prefab/scene/WorldMap/";
        this.m_building_path = "prefab/scene/WorldMap/Prefab/";
        this.m_texture_path = "prefab/scene/WorldMap/Texture/";
        this.m_camera = base.m_ui_container["world_map_camera"].transform;
        Transform trans_world = base.m_ui_container["world_map_panel"]["world_map"].transform;
        base.m_ui_container[trans_world].sortingLayerID = 4;
        base.m_ui_container["world_map_camera"]["render_mask"].sortingLayerID = 3;
        // WorldMapCamera is added at runtime, so the zoom range 0.63–0.99 and start size 0.9 are
        // set here rather than in the prefab.
        this.m_camera_sp = this.m_camera.gameObject.AddComponent<WorldMapCamera>();
        this.m_camera_sp.camera_min_size = 0.63f;
        this.m_camera_sp.camera_max_size = 0.99f;
        this.m_camera_sp.camera_start_size = 0.9f;
        // num and num2 are passed to the main and under layers. On Android screens wider than
        // 0x2ee pixels each is raised, 1 to 2 and 4 to 6 respectively.
        int num = 1;
        int num2 = 4;
        if (Application.platform == RuntimePlatform.Android && Screen.width > 0x2ee)
        {
            num++;
            num2 += 2;
        }
        this.m_camera_sp.m_world_map_creat = this.m_camera.gameObject.AddComponent<MapBlockCreate>();
        GameObject plugin_obj = (GameObject)ResourceManager.Load(this.m_plugin_path + "WorldMapBlock", null);
        // The main, fortress and under layers all use the same 90, 0x42 pair that InitWorldMap
        // receives below. The lake layer uses 400, 400 and a count of 1.
        this.m_camera_sp.m_world_map_creat.Init(trans_world, plugin_obj, 90, 0x42, num, true, true);
        Transform trans_fort = base.m_ui_container["world_map_panel"]["world_fortress_area"].transform;
        this.m_camera_sp.m_world_map_fortress_area = this.m_camera.gameObject.AddComponent<MapBlockCreate>();
        GameObject plugin_fort_obj = (GameObject)ResourceManager.Load(this.m_plugin_path + "WorldMapFortress", null);
        // The fortress layer gets a fixed 15 and is flagged as a fortress area. It is the only
        // layer that later code null-checks before use.
        this.m_camera_sp.m_world_map_fortress_area.Init(trans_fort, plugin_fort_obj, 90, 0x42, 15, false, false);
        this.m_camera_sp.m_world_map_fortress_area.SetIsFortressArea(true);
        // A very low sorting order keeps the under camera's output behind the other layers.
        base.m_ui_container["world_map_camera"]["camera_under"].sortingOrder = -5000;
        Transform trans_world_under = base.m_ui_container["world_map_panel"]["world_map_under"].transform;
        this.m_camera_sp.m_world_map_under = this.m_camera.gameObject.AddComponent<MapBlockCreate>();
        GameObject plugin_under_obj = (GameObject)ResourceManager.Load(this.m_plugin_path + "WorldMapUnder", null);
        this.m_camera_sp.m_world_map_under.Init(trans_world_under, plugin_under_obj, 90, 0x42, num2, true, false);
        Transform trans_lake_world_under = base.m_ui_container["world_map_panel"]["world_map_lake_under"].transform;
        this.m_camera_sp.m_world_map_lake_under = this.m_camera.gameObject.AddComponent<MapBlockCreate>();
        GameObject plugin_lake_under_obj = (GameObject)ResourceManager.Load(this.m_plugin_path + "WorldMapLakeUnder", null);
        this.m_camera_sp.m_world_map_lake_under.Init(trans_lake_world_under, plugin_lake_under_obj, 400, 400, 1, false, false);
        this.m_camera_sp.InitWorldMap(500, 0x4b0, 90, 0x42, 0);
        GameObject arrow_prefab = (GameObject)ResourceManager.Load(this.m_plugin_path + "WorldMapArrow", null);
        this.m_arrow_instant.Init(base.m_ui_container["AnimationRoot"].transform, arrow_prefab, 0f, 0f, 1);

        m_scene_effect_control = gameObject.AddComponent<SceneEffectControl>();
        // Scene effects are attached to this view but tied to the world map camera and layer
        // m_layer_world_map.
        m_scene_effect_control.Init(transform, m_ui_container["world_map_camera"].transform, 1, m_layer_world_map);

        this.m_move_camera = false;
    }

    public override void view_uninit(Hashtable map)
    {
        // Teardown happens in view_close; this only logs.
        Debuger.LogWarning(this.m_trans.name + ": view_uninit");
    }

    /// <summary>
    /// Coroutine run each time the scene opens. Map keys are all optional: cur_coord, offs_center
    /// and open_tip. The map server id and theme are resolved first, because SetRenderMask and the
    /// later tile fetch depend on which server is shown.
    /// </summary>
    public override IEnumerator view_open(Hashtable map)
    {
        Debuger.LogWarning(this.m_trans.name + ": view_open");
        base.m_ui_container.root.selfActive = true;



        MapModel.CurrMapSvrId = MapModel.GetMapSvrId();



        MapModel.SetSvrTheme(MapModel.CurrMapSvrId);

        SetRenderMask();
        // Music is checked 0.05 s after opening and then every 2 s. CheckMusic cancels itself once
        // the view is inactive.
        base.InvokeRepeating("CheckMusic", 0.05f, 2f);
        Coord cur_coord = new Coord();
        if (map.Contains("cur_coord"))
        {
            cur_coord = (Coord)map["cur_coord"];
        }
        bool offs_center = false;
        if (map.Contains("offs_center"))
        {
            offs_center = (bool)map["offs_center"];
        }
        Coord set_coord = cur_coord;
        // A zero x means no coordinate was requested. Only on the first open does that fall back
        // to the city coordinate. On later opens set_coord stays (0, y), fails the positive check
        // below, and the camera keeps its last position.
        if (!this.m_init && (cur_coord.m_x == 0))
        {
            set_coord = CityModel.GetCurrCoord();
        }
        // Only strictly positive coordinates move the camera. offs_center chooses the offset
        // placement over plain centering.
        if ((set_coord.m_x > 0) && (set_coord.m_y > 0))
        {
            if (offs_center)
            {
                this.m_camera_sp.InitCameraOffPos(set_coord);
            }
            else
            {
                this.m_camera_sp.InitCameraPos(set_coord);
            }
        }
        // The controller is re-synced after any move, so its stored last position and max status
        // match the camera before tiles are fetched.
        this.m_camera_sp.SetCameraLastPos();
        this.m_camera_sp.UpdateMaxStatus();
        this.m_camera_sp.CheckPosition();
        this.m_camera_sp.SetLastLocalPos(this.m_camera.localPosition);
        this.m_move_camera = false;
        if (!this.m_init)
        {
            // On the first open, the tile fetch waits until the end of the frame.
            yield return new WaitForEndOfFrame();
        }
        this.m_camera_sp.LogicGetMapCell();
        // Centre selection only happens when the caller supplied a coordinate. In that case
        // set_coord equals cur_coord.
        if (cur_coord.m_x != 0)
        {
            MdUtil.SelectCenterChild(set_coord);
        }
        bool open_tip = false;
        if (map.Contains("open_tip"))
        {
            open_tip = (bool)map["open_tip"];
        }
        // The first argument is true only here on open. The later update handlers pass false.
        this.m_camera_sp.m_world_map_creat.UpdateAllWorldMap(true, false);
        this.m_camera_sp.m_world_map_under.UpdateAllWorldMap(true, false);
        if (this.m_camera_sp.m_world_map_fortress_area != null)
        {
            this.m_camera_sp.m_world_map_fortress_area.UpdateAllWorldMap(true, false);
        }
        yield return new WaitForEndOfFrame();
        Hashtable temp = new Hashtable();
        // The plugin name is the transform name with SceneManager.SCENE_END stripped, and the
        // broadcast event is "<name>:action_open:end".
        temp.Add("plugin", this.m_trans.name.Replace(SceneManager.SCENE_END, string.Empty));
        MsgManager.Broadcast(this.m_trans.name.Replace(SceneManager.SCENE_END, string.Empty) + ":action_open:end", temp);
        this.m_camera_sp.CalDistanceFromCity();
        yield return new WaitForEndOfFrame();
        Hashtable hash = new Hashtable();
        // The tile tip opens only when asked for and the coordinate is valid. Otherwise a close is
        // broadcast, so a tip left from before does not stay open.
        if (open_tip && MdUtil.CheckCoordVaild(cur_coord.m_x, cur_coord.m_y, true))
        {
            hash.Add("position_id", CityModel.CoordToId(cur_coord));
            MsgManager.Broadcast(MsgHelper.Action("WorldmapTile", "action_open"), hash);
        }
        else
        {
            MsgManager.Broadcast(MsgHelper.Action("WorldmapTile", "action_close"), hash);
        }
        this.m_need_refresh_immediately = true;
        // CancelInvoke before InvokeRepeating stops a second open from stacking a second 1 s
        // refresh timer.
        base.CancelInvoke("RefreshChangedMapTileList");
        base.InvokeRepeating("RefreshChangedMapTileList", 1f, 1f);
        this.m_init = true;
        m_scene_effect_control.RefreshSceneEffect();
        yield return false;
    }

    /// <summary>
    /// The render mask is shown exactly when the displayed map server differs from the user's own
    /// server.
    /// </summary>
    private void SetRenderMask()
    {
        if (UserData.GetServerId() == MapModel.GetMapSvrId())
        {
            base.m_ui_container["world_map_camera"]["render_mask"].active = false;
        }
        else
        {
            base.m_ui_container["world_map_camera"]["render_mask"].active = true;
        }
    }
    /// <summary>
    /// Clears transient visuals, releases arrow assets, stops both music tracks and empties the map
    /// cache. A later view_open rebuilds everything it needs.
    /// </summary>
    public override IEnumerator view_close(Hashtable map)
    {
        Transform trans_collect_effect = base.m_ui_container["collect_effect_root"].transform;
        // DestroyImmediate removes the child at once, so childCount drops every pass and the loop
        // ends when the root is empty.
        while (trans_collect_effect.childCount > 0)
        {
            UnityEngine.Object.DestroyImmediate(trans_collect_effect.GetChild(0).gameObject);
        }
        // Each asset path recorded by WorldMapArrow is dropped from the camera's object pool by
        // file name, then unloaded. The list is cleared afterwards so the next open starts empty.
        foreach (string path in WorldMapArrow.s_loaded_asset_list)
        {
            string name = Path.GetFileNameWithoutExtension(path);
            WorldMapCamera.m_gameobject_pool.Destory(name);
            ResourceManager.UnLoad(path);
        }
        WorldMapArrow.s_loaded_asset_list.Clear();
        base.m_ui_container.root.selfActive = false;
        Debuger.LogWarning(base.m_ui_container.root.gameObject.name + " , " + base.m_ui_container.root.selfActive);
        Debuger.LogWarning(this.m_trans.name + ": view_close");
        Hashtable temp = new Hashtable();
        temp.Add("plugin", this.m_trans.name.Replace(SceneManager.SCENE_END, string.Empty));
        MsgManager.Broadcast(this.m_trans.name.Replace(SceneManager.SCENE_END, string.Empty) + ":action_close:end", temp);
        // The arrow dictionary and pool are reset together, so no action id points at a returned
        // item.
        this.m_arrow_action_dic.Clear();
        this.m_arrow_instant.ReturnAllItem();
        base.CancelInvoke("CheckMusic");
        MusicManager.Stop(Enum_Music.world_scene.ToString());
        MusicManager.Stop(Enum_Music.o_comming_attack.ToString());
        MapModel.ClearCache();
        yield return false;
    }

    /// <summary>
    /// Runs only while the map root is active. Without the is_foreground key the camera fetches
    /// tiles itself. With it, the current refresh rectangle is broadcast as action_sync_map_data
    /// instead.
    /// </summary>
    public void view_logic_get_map(Hashtable map)
    {
        Debuger.LogWarning("[view_logic_get_map]");
        if (base.m_ui_container.root.selfActive)
        {
            SetRenderMask();
            if (!map.Contains("is_foreground"))
            {
                this.m_camera_sp.LogicGetMapCell();
            }
            else
            {
                Vector4 refresh_rect = this.m_camera_sp.GetRefreshRect();
                Hashtable temp = new Hashtable();
                temp.Add("refresh_rect", refresh_rect);
                MsgManager.Broadcast(MsgHelper.Action("WorldMap", "action_sync_map_data"), temp);
            }
        }
    }

    private void view_update_city_distance(Hashtable map)
    {
        this.m_camera_sp.CalDistanceFromCity();
    }

    /// <summary>
    /// force_refresh defaults to false. Only the main and fortress layers are updated; the under
    /// layers are not.
    /// </summary>
    public IEnumerator view_all_map_update(Hashtable map)
    {
     
        bool force_refresh = false;
        if (map.Contains("force_refresh"))
        {
            force_refresh = (bool) map["force_refresh"];
        }
        m_camera_sp.m_world_map_creat.UpdateAllWorldMap(false, force_refresh);
        if (m_camera_sp.m_world_map_fortress_area != null)
        {
            m_camera_sp.m_world_map_fortress_area.UpdateAllWorldMap(false, force_refresh);
        }
        yield return false;
    }

    /// <summary>
    /// Like view_all_map_update, but it touches only the fortress buff area layer, when it exists.
    /// </summary>
    public IEnumerator view_fortress_buff_area_update(Hashtable map)
    {
        bool force_refresh = false;
        if (map.Contains("force_refresh"))
        {
            force_refresh = (bool) map["force_refresh"];
        }
        if (m_camera_sp.m_world_map_fortress_area != null)
        {
            m_camera_sp.m_world_map_fortress_area.UpdateAllWorldMap(false, force_refresh);
        }
        yield return false;
    }

    public void view_update_block_list(Hashtable map)
    {
        // Both keys must be present. Unboxing a missing force_update value throws.
        List<string> block_list = (List<string>) map["block_list"];
        bool force_update = (bool) map["force_update"];
        this.m_camera_sp.m_world_map_creat.UpdateBlockList(block_list, force_update);
    }

    /// <summary>
    /// Diffs the arrows already drawn against map_task. Ids in both are redrawn, new ids get a
    /// pooled arrow, and ids no longer listed are hidden and returned. Example: drawn {1,2},
    /// map_task {2,3}: 2 is updated, 3 gets a new arrow, and 1 is released.
    /// </summary>
    private void view_draw_map_arrow(Hashtable map)
    {
        Dictionary<long, ActionDetail> list = (Dictionary<long, ActionDetail>) map["map_task"];
        List<long> list2 = new List<long>();
        foreach (KeyValuePair<long, Transform> pair in this.m_arrow_action_dic)
        {
            if (list.ContainsKey(pair.Key))
            {
                Transform trans = pair.Value;
                this.SetMarchTask(trans, list[pair.Key]);
                // Matched ids are removed from the caller's dictionary, so the next loop sees only
                // new actions. This mutates the passed-in map_task.
                list.Remove(pair.Key);
            }
            else
            {
                list2.Add(pair.Key);
            }
        }
        foreach (KeyValuePair<long, ActionDetail> pair2 in list)
        {
            Transform transform2 = this.m_arrow_instant.AddItem();
            this.m_arrow_action_dic.Add(pair2.Key, transform2);
            this.SetMarchTask(transform2, pair2.Value);
        }
        // Stale ids are removed after the enumeration, because changing m_arrow_action_dic inside
        // its foreach would throw.
        foreach (long num in list2)
        {
            Transform transform3 = this.m_arrow_action_dic[num];
            base.m_ui_container[transform3].active = false;
            this.m_arrow_instant.ReturnItem(transform3, false);
            this.m_arrow_action_dic.Remove(num);
        }
    }

    private void SetMarchTask(Transform trans, ActionDetail action)
    {
        Vector3 from_pos = new Vector3();
        Vector3 to_pos = new Vector3();
        this.GetEndPoints(action, ref from_pos, ref to_pos);
        WorldMapArrow component = trans.GetComponent<WorldMapArrow>();
        component.SetMapArrow(this.m_camera_sp, from_pos, to_pos, action);
    }

    /// <summary>
    /// A status of 0 or 1 draws the arrow from source to target. Any other status swaps the ends.
    /// For example, status 2 gives from = target coordinate and to = source coordinate.
    /// </summary>
    private void GetEndPoints(ActionDetail action, ref Vector3 from_pos, ref Vector3 to_pos)
    {
        bool flag = (action.m_action_status == 0) || (action.m_action_status == 1);
        from_pos = this.CoordToLocalPos(action, flag);
        to_pos = this.CoordToLocalPos(action, !flag);
    }

    /// <summary>
    /// Chooses the source or target server id and coordinate, adds the offset returned by
    /// MapModel.CheckAndGetRealCoord, then converts the result with the main layer. Example: source
    /// coord (100, 200) with offsets (0.5, 0) gives (100.5, 200, 0) before conversion.
    /// </summary>
    private Vector3 CoordToLocalPos(ActionDetail action, bool from = true)
    {
        if (action.m_source_city_size != 0)
        {
            this.last_source_block_size = action.m_source_city_size;
        }
        if (action.m_target_city_size != 0)
        {
            this.last_target_block_size = action.m_target_city_size;
        }
        float offset_x = 0f;
        float offset_y = 0f;
        if (from)
        {
            MapModel.CheckAndGetRealCoord(action.m_source_sid, ref offset_x, ref offset_y);
        }
        else
        {
            MapModel.CheckAndGetRealCoord(action.m_target_sid, ref offset_x, ref offset_y);
        }
        Vector3 fix_prs = from ? new Vector3(((float) action.m_source_crood.m_x) + offset_x, ((float) action.m_source_crood.m_y) + offset_y, 0f) : new Vector3(((float) action.m_target_crood.m_x) + offset_x, ((float) action.m_target_crood.m_y) + offset_y, 0f);
        Vector3 res = this.m_camera_sp.m_world_map_creat.CoordToLocalPos(fix_prs);
        return res;
    }

    /// <summary>
    /// Starts camera follow for an action's arrow. The troop's world position is mapped to a
    /// coordinate on the main layer. An invalid coordinate shows error 10258 and closes TroopPop. A
    /// valid one snaps the camera there and enables following. An unknown action id just stops
    /// following.
    /// </summary>
    private void view_follow_troop(Hashtable map)
    {
        ActionDetail action = (ActionDetail) map["action"];
        if (this.m_arrow_action_dic.ContainsKey(action.m_action_id))
        {
            Transform trans = this.m_arrow_action_dic[action.m_action_id];
            this.m_troop_trans = base.m_ui_container[trans]["move_root"].transform;
            Vector3 local_pos = this.m_camera_sp.m_world_map_creat.m_map_block_parent.InverseTransformPoint(this.m_troop_trans.position);
            Coord tar_coord = this.m_camera_sp.m_world_map_creat.LocalPosToCoord(local_pos);
            if (!MdUtil.CheckCoordVaild(tar_coord.m_x, tar_coord.m_y, false))
            {
                Hashtable temp = new Hashtable();
                temp.Add("status", 0);
                temp.Add("content", DocmData.GetErrorDesc(10258));
                temp.Add("button_num", 1);
                MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), temp);
                MsgManager.Broadcast(MsgHelper.Action("TroopPop", "action_close"), new Hashtable());
            }
            else
            {
                this.m_camera.position = this.m_troop_trans.position;
                this.m_camera_sp.SetLastLocalPos(this.m_camera.localPosition);
                this.m_move_camera = true;
            }
        }
        else
        {
            this.m_move_camera = false;
        }
    }

    /// <summary>
    /// Repeated every 1 s and also called from LateUpdate. It has two independent passes: changed
    /// map tiles, then changed fortress buff area tiles. Each pass re-renders only blocks that
    /// exist and are active, then clears its model dictionary. It cancels its own repeat once the
    /// object is inactive.
    /// </summary>
    private void RefreshChangedMapTileList()
    {
        if (!base.gameObject.activeSelf)
        {
            base.CancelInvoke("RefreshChangedMapTileList");
        }
        else
        {
            // The immediate flag is cleared only inside this pass. If no map tiles changed,
            // LateUpdate keeps calling this method every frame until some do.
            if (MapModel.NeedRefreshChangedMapTile())
            {
                Dictionary<int, MapTileBase> changed_map_list = MapModel.GetChangedMapDict();
                List<GameObject> gameObject_add = new List<GameObject>();
                foreach (KeyValuePair<int, MapTileBase> pair in changed_map_list)
                {
                    GameObject g = this.m_camera_sp.m_world_map_creat.GetBlock(pair.Value.m_tile_coord);
                    if ((g != null) && g.activeSelf)
                    {
                        gameObject_add.Add(g);
                    }
                }
                for (int i = 0; i < gameObject_add.Count; i++)
                {
                    CellControl cellControl = gameObject_add[i].GetComponent<CellControl>();
                    cellControl.SetMapBlock(false);
                }
                MapModel.ClearChangedMapDict();
                this.m_need_refresh_immediately = false;
            }
            if (MapModel.NeedRefreshChangedFortressBuffAreaTile())
            {
                Dictionary<int, Color_master.AidColorNode> changed_map_list = MapModel.GetChangedFortressBuffAreaDict();
                List<GameObject> gameObject_add = new List<GameObject>();
                foreach (KeyValuePair<int, Color_master.AidColorNode> pair in changed_map_list)
                {
                    // Fortress entries store the position as an int, which is converted to a Coord
                    // before looking up the fortress layer block.
                    GameObject g = this.m_camera_sp.m_world_map_fortress_area.GetBlock(Util.IntToCoord(pair.Value.pos));
                    if ((g != null) && g.activeSelf)
                    {
                        gameObject_add.Add(g);
                    }
                }
                for (int i = 0; i < gameObject_add.Count; i++)
                {
                    CellControl cellControl = gameObject_add[i].GetComponent<CellControl>();
                    cellControl.SetMapBlock(false);
                }
                MapModel.ClearChangedFortressBuffAreaDict();
            }
        }
    }

    /// <summary>
    /// Following runs in LateUpdate, so the camera is placed after the troop has moved this frame.
    /// An inactive troop pauses following without clearing m_move_camera.
    /// </summary>
    private void LateUpdate()
    {
        if (this.m_move_camera && this.m_troop_trans.gameObject.activeSelf)
        {
            this.m_camera.position = this.m_troop_trans.position;
            this.m_camera_sp.CalDistanceFromCity();
        }
        if (this.m_need_refresh_immediately)
        {
            this.RefreshChangedMapTileList();
        }
    }

    private void view_cancle_follow(Hashtable map)
    {
        this.m_move_camera = false;
    }

    private Vector3 GetEndPos(ActionDetail action)
    {
        Vector3 pos;
        if (action.m_action_status == 2)
        {
            pos = this.CoordToLocalPos(action, false);
        }
        else
        {
            pos = this.CoordToLocalPos(action, true);
        }
        return pos;
    }

    private void view_update_max_status(Hashtable map)
    {
        this.m_camera_sp.UpdateMaxStatus();
    }

    /// <summary>
    /// Switches between the world theme and the incoming-attack track based on the unfriendly
    /// action list. When a config flag is off, the action types in its group are removed from the
    /// list first. The while loops advance i only when nothing was removed, so RemoveAt never skips
    /// the element that slides into index i.
    /// </summary>
    private void CheckMusic()
    {
        if (!this.m_trans.gameObject.activeSelf)
        {
            base.CancelInvoke("CheckMusic");
        }
        else
        {
            List<ActionDetail> unfriendly_list = WatchTowerModel.GetUnfriendlyList();
            if (!ConfigUtil.GetBoolField(ConfigType.RALLY_WAR_ANIMATION))
            {
                int i = 0;
                while (i < unfriendly_list.Count)
                {
                    if (((((unfriendly_list[i].m_action_type == 0x18) || (unfriendly_list[i].m_action_type == 40)) || ((unfriendly_list[i].m_action_type == 0x34) || (unfriendly_list[i].m_action_type == 0x41))) || (((unfriendly_list[i].m_action_type == 0x45) || (unfriendly_list[i].m_action_type == 80)) || (unfriendly_list[i].m_action_type == 0x4b))) || (unfriendly_list[i].m_action_type == 86))
                    {
                        unfriendly_list.RemoveAt(i);
                    }
                    else
                    {
                        i++;
                    }
                }
            }
            if (!ConfigUtil.GetBoolField(ConfigType.ATTACK_ANIMATION))
            {
                int i = 0;
                while (i < unfriendly_list.Count)
                {
                    if ((((unfriendly_list[i].m_action_type == 12) || (unfriendly_list[i].m_action_type == 0x27)) || ((unfriendly_list[i].m_action_type == 0x33) || (unfriendly_list[i].m_action_type == 0x44))) || (((unfriendly_list[i].m_action_type == 0x4f) || (unfriendly_list[i].m_action_type == 0x4a)) || (unfriendly_list[i].m_action_type == 0x55)))
                    {
                        unfriendly_list.RemoveAt(i);
                    }
                    else
                    {
                        i++;
                    }
                }
            }
            // With threats present, the attack track is started only if it is not already playing.
            // If starting it fails, the world theme is kept running instead. With no threats, the
            // attack track stops and the world theme plays with the last argument true.
            if (unfriendly_list.Count > 0)
            {
                if (!MusicManager.IsPlaying(Enum_Music.o_comming_attack.ToString()))
                {
                    if (MusicManager.Play(Enum_Music.o_comming_attack.ToString(), false, 1f, false))
                    {
                        MusicManager.Stop(Enum_Music.world_scene.ToString());
                    }
                    else if (!MusicManager.IsPlaying(Enum_Music.world_scene.ToString()))
                    {
                        MusicManager.Play(Enum_Music.world_scene.ToString(), false, 1f, false);
                    }
                }
            }
            else
            {
                MusicManager.Stop(Enum_Music.o_comming_attack.ToString());
                MusicManager.Play(Enum_Music.world_scene.ToString(), false, 1f, true);
            }
        }
    }

    /// <summary>
    /// Shows the dragon attack reward popup at a screen position, then either removes it after 3 s
    /// or sends each reward off as a collect effect. The parameters sit under "action_param".
    /// reward_list, start_screen_pos and anim_type are required, and sort_order is required
    /// whenever sort_layer is present.
    /// </summary>
    private IEnumerator view_play_collect_reward(Hashtable hash_param)
    {
        if (this.m_is_playing_collect_anim)
        {
            yield break;
        }
        this.m_is_playing_collect_anim = true;
        hash_param = (Hashtable) hash_param["action_param"];
        if (hash_param.ContainsKey("play_sound"))
        {
            MusicManager.Play(Enum_Music.sgouji.ToString(), true, 1f, false);
        }
        Vector3 vector = (Vector3) hash_param["start_screen_pos"];
        List<DragonAttackReward> reward_list = (List<DragonAttackReward>) hash_param["reward_list"];
        ResourceManager.LoadAnimation(base.m_ui_container["collect_effect_root"].transform, "animation/dragon_attack_effect_reward", null);
        Transform reward_trans = base.m_ui_container["collect_effect_root"]["dragon_attack_effect_reward"].transform;
        // The given screen position is turned into a world position through the map camera, so the
        // popup appears where the caller pointed.
        reward_trans.position = this.m_camera.GetComponent<Camera>().ScreenToWorldPoint(vector);
        if (hash_param.ContainsKey("sort_layer"))
        {
            base.m_ui_container[reward_trans].sortingLayerID = (int) hash_param["sort_layer"];
            base.m_ui_container[reward_trans].sortingLayerID = (int) hash_param["sort_layer"];
            base.m_ui_container[reward_trans].sortingOrder = (int) hash_param["sort_order"];
        }
        else
        {
            base.m_ui_container[reward_trans].sortingLayerID = 5;
            base.m_ui_container[reward_trans].sortingLayerID = 5;
        }
        // Special rewards fill wupin-special-02 to 04 in list order, and unused special slots are
        // hidden. The other rewards go to wupin-01 to 05 by their own index, skipping special
        // indices. Example: 4 rewards with index 1 special gives special-02 = reward 1,
        // wupin-01/03/04 = rewards 0/2/3, and wupin-02 and wupin-05 hidden.
        List<int> special_index_list = new List<int>();
        for (int k = 0; k < reward_list.Count; k++)
        {
            if (reward_list[k].m_is_special)
            {
                special_index_list.Add(k);
            }
        }
        int num = 3;
        for (int i = 0; i < num; i++)
        {
            string str = "wupin-special-0" + (i + 2);
            if (special_index_list.Count > i)
            {
                Reward reward = reward_list[special_index_list[i]].m_reward;
                Transform trans2 = base.m_ui_container[reward_trans][str]["ui"].transform;
                RewardUtil.SetReward(base.m_ui_container[trans2].transform, reward, true, false, true);
                base.m_ui_container[trans2].clickable = false;
            }
            else
            {
                base.m_ui_container[reward_trans][str].active = false;
            }
        }
        int count = 5;
        for (int j = 0; j < count; j++)
        {
            string str2 = "wupin-0" + (j + 1);
            if ((j >= reward_list.Count) || special_index_list.Contains(j))
            {
                base.m_ui_container[reward_trans][str2].active = false;
            }
            else
            {
                Reward reward2 = reward_list[j].m_reward;
                Transform transform = base.m_ui_container[reward_trans][str2]["ui"].transform;
                RewardUtil.SetReward(base.m_ui_container[transform].transform, reward2, true, false, true);
                base.m_ui_container[transform].clickable = false;
            }
        }
        // The popup stays until every animator under it has finished, then for the optional
        // stay_time.
        yield return base.StartCoroutine(this.WaitForAnimatorFinish(reward_trans));
        if (hash_param.ContainsKey("stay_time"))
        {
            yield return new WaitForSeconds((float) hash_param["stay_time"]);
        }
        int anim_type = (int) hash_param["anim_type"];
        if (anim_type == 1)
        {
            yield return new WaitForSeconds(3f);
            UnityEngine.Object.DestroyImmediate(reward_trans.gameObject);
        }
        else if (anim_type == 2)
        {
            // Collect effects start from each wupin slot's current screen position and scale, for
            // the first five rewards by list index. The sound flag is sent only with the first, so
            // it plays once.
            Camera world_cam = this.m_camera.GetComponent<Camera>();
            int l = 0;
            int count2 = reward_list.Count;
            while (l < count2)
            {
                if (l >= count)
                {
                    break;
                }
                string str3 = "wupin-0" + (l + 1);
                Transform trans3 = base.m_ui_container[reward_trans][str3].transform;
                Vector3 v = world_cam.WorldToScreenPoint(trans3.position);
                Vector3 transform_animation_start_screen_pos = v;
                CollectEffectParam param = EffectModel.GetSimpleCollectParam(transform_animation_start_screen_pos, new List<Reward> { reward_list[l].m_reward }, null, new Vector3(), false);
                param.scale_start = base.m_ui_container[trans3]["ui"].transform.localScale;
                param.play_immediately = true;
                Hashtable temp = new Hashtable();
                temp.Add("collect_effect_parma", param);
                if (l == 0)
                {
                    temp.Add("play_sound", true);
                }
                MsgManager.Broadcast(MsgHelper.Action("Effect", "action_collect_effect"), temp);
                l++;
            }
            UnityEngine.Object.DestroyImmediate(reward_trans.gameObject);
        }
        // Reached for any anim_type. With a value other than 1 or 2 the popup is left in place,
        // but the guard is still released.
        this.m_is_playing_collect_anim = false;
    }

    /// <summary>
    /// Waits for the animators in order, checking layer 0 of the first one each frame. An animator
    /// is dropped once it is inactive or its normalized time reaches 1. An empty list returns at
    /// once.
    /// </summary>
    private IEnumerator WaitForAnimatorFinish(Transform trans_root)
    {
        List<Animator> anims = new List<Animator>();
        Util.GetAllWidget<Animator>(trans_root, ref anims);
        while (anims.Count > 0)
        {
            AnimatorStateInfo asi = anims[0].GetCurrentAnimatorStateInfo(0);
            if (anims[0].gameObject.activeSelf && (asi.normalizedTime < 1f))
            {
                yield return new WaitForEndOfFrame();
            }
            else
            {
                anims.RemoveAt(0);
            }
        }
    }

    /// <summary>
    /// Forces a full refresh of the main, under and fortress layers, but not the lake layer.
    /// </summary>
    private IEnumerator view_refresh_map(Hashtable map)
    {
        this.m_camera_sp.m_world_map_creat.UpdateAllWorldMap(false, true);
        this.m_camera_sp.m_world_map_under.UpdateAllWorldMap(false, true);
        if (this.m_camera_sp.m_world_map_fortress_area != null)
        {
            this.m_camera_sp.m_world_map_fortress_area.UpdateAllWorldMap(false, true);
        }
        yield break;
    }
}
