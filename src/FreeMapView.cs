/*
 * Runs the free-placement city map scene. On open it loads the background, builds the grid of
 * placement nodes and creates one handle object per space record. On later server updates it
 * compares the records with the live handles and rebuilds the ones that changed. m_space_hash maps
 * the cell id a space was committed at to its handle, while each handle's m_obj_info.m_id tracks
 * the cell it currently sits on; edit save sends the pairs that differ and edit cancel moves
 * handles back to their keys. Cell occupancy is kept in CityModel's node hash and the A* graph
 * together by SetBuildingStatus, so a handle must release its cells before it moves or is
 * destroyed and claim them again after it lands. Building from the menu needs view_building to run
 * first, because view_select reads the detail and upgrade type it stores.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class FreeMapView : SceneBaseView
{
    /// <summary>
    /// When true, view_init also loads the editor block prefab, view_open clears map_block_root and
    /// initialises the FreeMapCreate grid with it, and SetNodeStatus tints grid tiles green when
    /// occupied and red when freed.
    /// </summary>
    public bool MAP_EDITOR = false;

    string m_plugin_path;
    string m_building_path;
    string m_background_path;
    string m_fighting_path;
    string m_texture_path;

    /// <summary>
    /// A handle's name is its cell id passed through Util.AddParam followed by one of these two
    /// suffixes. The moving suffix marks the handle being dragged, and view_not_select parses the
    /// id back out of the name to return the handle to the cell it had before the drag.
    /// </summary>
    string m_moving_block_name = "moving_block";
    string m_static_block_name = "place";
    
    Transform m_camera;
    GameObject m_map_block;
    GameObject m_obj_block;

    /// <summary>
    /// Added anew each time a different map is opened; every PosToId and IdToPos conversion in the
    /// handlers goes through it.
    /// </summary>
    FreeMapCreate m_map_creater;
    /// <summary>
    /// Keyed by the cell id a space was committed at, or by a synthetic decoration key, while each
    /// handle's m_obj_info.m_id is the cell it currently occupies. The two differ after a handle is
    /// moved or parked and before the edit is saved or cancelled.
    /// </summary>
    Dictionary<int, FreeObjHandle> m_space_hash = new Dictionary<int, FreeObjHandle>();
    public FreeMapCamera m_scene_camera;
    FreeMapCtl m_freemap_ctl;
    SceneEffectControl m_scene_effect_control;

    /// <summary>
    /// Current background instance, replaced on every view_open.
    /// </summary>
    Transform m_map_obj;
    /// <summary>
    /// Starting at -1 makes the first view_open take the full build path for any non-negative map
    /// id; later opens of the same id only refresh.
    /// </summary>
    int m_last_map_id = -1;
    string m_last_map_backgound = string.Empty;

    /// <summary>
    /// Delay in seconds used before comparing server updates and before destroying a build preview
    /// after a request.
    /// </summary>
    const float WAIT_REFRESH_BLOCK_TIME = 0.15f;

    /// <summary>
    /// Caches prefab roots and components. m_obj_block is the template every handle is cloned from
    /// in AddObj, and the effect control is created here so that view_open can refresh it.
    /// </summary>
    public override void view_init(Hashtable map)
    {
        m_plugin_path = "prefab/scene/FreeMap/";
        m_building_path = "prefab/scene/FreeMap/Prefab/";
        m_background_path = "prefab/scene/FreeMap/Background/";
        m_texture_path = "prefab/scene/FreeMap/Texture/";

        m_camera = m_ui_container["scene_camera"].transform;

        if (MAP_EDITOR)
        {
            m_map_block = (GameObject)ResourceManager.Load(m_plugin_path + "free_map_block_editor");
        }
        m_obj_block = (GameObject)ResourceManager.Load(m_plugin_path + "free_obj_block");

        // Walking characters go under map_people_root, which the edit handlers hide and show.
        PeopleControlCtl.SetParent(m_ui_container["map_people_root"].transform);

        m_scene_camera = Util.GetOneWidget<FreeMapCamera>(m_camera);

        m_freemap_ctl = Util.GetOneWidget<FreeMapCtl>(this.transform);

        m_scene_effect_control = this.gameObject.AddComponent<SceneEffectControl>();
        m_scene_effect_control.Init(this.transform, m_ui_container["effect_camera"].transform, 0, 10);

        m_scene_camera.InitBirdCloud();
    }

    public override void view_uninit(Hashtable map)
    {
        Debuger.LogWarning(m_trans.name + ": view_uninit");
    }

    //场景界面跟着打开
    public override IEnumerator view_open(Hashtable map)
    {
        // Waits one frame, then rebuilds the background on every open but rebuilds the node grid
        // and all handles only when the map id changed. Reopening the same map instead asks for a
        // city list refresh and runs ForceUpdateBuild. The open:end broadcast goes out only after
        // a second frame wait.
        yield return new WaitForEndOfFrame();

        Debuger.LogWarning(m_trans.name + ": view_open");
        m_ui_container.root.selfActive = true;

        // map must carry map_config, and on a new map also space_info_list.
        FreeMapInfo map_info = (FreeMapInfo)map["map_config"];

        // The previous background is released before loading, so the old instance does not stay
        // under map_icon_root.
        UnloadBackground();

        Transform map_icon_root = m_ui_container["map_icon_root"].transform;

        GameObject obj_ins = ResourceManager.LoadInstantiate(m_background_path + map_info.m_icon);
        m_map_obj = obj_ins.transform;
        m_map_obj.parent = map_icon_root;
        m_map_obj.name = "map_background";
        Util.SetLayer(m_map_obj.gameObject, map_icon_root.gameObject.layer);
        m_map_obj.localScale = Vector3.one;
        // (14, 21, 0) is the same offset given to map_oracle_root below, which keeps the two
        // layers aligned.
        m_map_obj.localPosition = new Vector3(14, 21, 0);
        // The very low sorting order keeps the background behind other sorted renderers.
        m_ui_container[m_map_obj].sortingOrder = -10000;

        // The effect prefab, named after the background with an _effect suffix, is optional. When
        // it loads it is parented to the background, so it is destroyed together with it.
        GameObject map_ani = ResourceManager.LoadInstantiate(m_background_path + map_info.m_icon + "_effect");
        if (map_ani != null)
        {
            map_ani.transform.parent = m_map_obj;
            map_ani.transform.localPosition = Vector3.zero;
            m_ui_container[map_ani].layer = m_map_obj.gameObject.layer;
            map_ani.transform.localScale = Vector3.one;
        }

        m_scene_camera.InitSceneCamera(map_icon_root.gameObject, m_ui_container["free_map_root"].gameObject);

        if (m_last_map_id != map_info.m_id)
        {
            m_ui_container["map_oracle_root"].transform.localPosition = new Vector3(14, 21, 0);
            // The whole A* graph is scanned once per new map; later occupancy changes use the
            // partial updates in SetAstarGraph.
            AstarPath.active.Scan();

            // Every coordinate inside the map size gets a free MapNode in the shared node hash.
            // CheckCanBuilding treats cells missing from this hash as unplaceable, so this loop
            // defines the buildable area.
            List<int> node_ary = FreeMapCreate.GetAllCoords(0, map_info.m_size);
            foreach (int item in node_ary)
            {
                MapNode node;
                node = new MapNode();
                node.m_id = item;
                CityModel.GetNodeHash().Add(item, node);
            }
            m_map_creater = m_ui_container["map_block_root"].gameObject.AddComponent<FreeMapCreate>();
            if (MAP_EDITOR)
            {
                Transform map_block_root = m_ui_container["map_block_root"].transform;
                while (map_block_root.childCount > 0)
                {
                    UnityEngine.Object.DestroyImmediate(map_block_root.GetChild(0).gameObject);
                }
                m_map_creater.Init(m_ui_container["map_block_root"].transform, m_map_block, map_info.m_size, Const.FREE_MAP_WIDTH, Const.FREE_MAP_HEIGHT);
                m_map_creater.CalCell();
            }

            // Old handles are destroyed immediately rather than at end of frame, because new
            // handles with the same names are created right after and are looked up by name.
            Transform map_obj_root = m_ui_container["map_obj_root"].transform;
            while (map_obj_root.childCount > 0)
            {
                UnityEngine.Object.DestroyImmediate(map_obj_root.GetChild(0).gameObject);
            }

            List<SpaceInfo> info_list = (List<SpaceInfo>)map["space_info_list"];
            // Each record is added with its cells claimed (AddBuilding's default) and keyed by its
            // id; two records with the same id would make Dictionary.Add throw.
            m_space_hash.Clear();
            for (int i = 0; i < info_list.Count; i++)
            {
                SpaceInfo obj_info = info_list[i];

                FreeObjHandle handle = AddBuilding(obj_info);
                m_space_hash.Add(obj_info.m_id, handle);
            }

            foreach (var item in m_space_hash)
            {
                // Only type 0 records in the BUILDED status are announced, so unbuilt spaces get
                // no add-building event on the first open.
                if (item.Value.m_obj_info.m_type == 0 && item.Value.m_obj_info.m_status == (int)SPACE_STATUS.BUILDED)
                {
                    Hashtable hash = new Hashtable();
                    hash.Add("building", item.Value.gameObject);
                    MsgManager.Broadcast(MsgHelper.Action("building", "action_add_building"), hash);
                }
            }

            CityModel.SetSpaceChanged(info_list);

            m_last_map_id = map_info.m_id;
            m_last_map_backgound = map_info.m_icon;

            //设置UI层级
            Util.SetLayer(this.gameObject, this.gameObject.layer);

            // The castle handle is found by its static name, the castle cell id passed through
            // Util.AddParam plus the static suffix, and the camera pans to it.
            int castle_pos = BuildingModel.GetPosByType((int)BUILDING_FUNCTION.CASTLE);
            Transform castle = m_ui_container[Util.AddParam(castle_pos) + m_static_block_name].transform;
            if (castle != null)
            {
                MoveCamera(castle.localPosition);
            }
        }
        else
        {
            // Same map reopened: the handles are kept and only refreshed from the model.
            MsgManager.Broadcast(MsgHelper.Action("FreeMap", "action_svr_city_list_update"), new Hashtable());
            ForceUpdateBuild();
        }

        yield return new WaitForEndOfFrame();
        MsgManager.Broadcast(MsgHelper.Action("FreeMap", "action_refresh_allow_click_background"), new Hashtable());

        Hashtable temp = new Hashtable();
        // The plugin name is the view's transform name with SceneManager.SCENE_END removed, and
        // the same name prefixes the end event.
        temp.Add("plugin", m_trans.name.Replace(SceneManager.SCENE_END, string.Empty));
        MsgManager.Broadcast(m_trans.name.Replace(SceneManager.SCENE_END, string.Empty) + ":action_open:end", temp);

        //刷新场景粒子特效.
        m_scene_effect_control.RefreshSceneEffect();

        yield return false;
    }

    /// <summary>
    /// Unloads the resource by the last background name and destroys the instance. m_map_obj is not
    /// reset, but Unity's null comparison treats a destroyed object as null, so a second call does
    /// nothing.
    /// </summary>
    void UnloadBackground()
    {
        if (m_map_obj != null)
        {
            ResourceManager.UnLoad(m_background_path + m_last_map_backgound);
            UnityEngine.Object.DestroyImmediate(m_map_obj.gameObject);
        }
    }

    /// <summary>
    /// Releases the background and hides the root but leaves the handles and node state intact,
    /// which lets a reopen of the same map skip the rebuild.
    /// </summary>
    public override IEnumerator view_close(Hashtable map)
    {
        UnloadBackground();

        m_ui_container.root.selfActive = false;
        Debuger.LogWarning(m_ui_container.root.gameObject.name + " , " + m_ui_container.root.selfActive);

        Debuger.LogWarning(m_trans.name + ": view_close");

        Hashtable temp = new Hashtable();
        temp.Add("plugin", m_trans.name.Replace(SceneManager.SCENE_END, string.Empty));
        MsgManager.Broadcast(m_trans.name.Replace(SceneManager.SCENE_END, string.Empty) + ":action_close:end", temp);

        yield return false;
    }

    /// <summary>
    /// Clears all walking characters and then broadcasts add-building for every handle in
    /// m_space_hash, without the built type 0 filter that view_open applies.
    /// </summary>
    void view_age_change_end(Hashtable map)
    {
        PeopleControlCtl.Clear();
        foreach (var item in m_space_hash)
        {
            Hashtable hash = new Hashtable();
            hash.Add("building", item.Value.gameObject);
            MsgManager.Broadcast(MsgHelper.Action("building", "action_add_building"), hash);
        }
    }

    /// <summary>
    /// Re-announces every handle with add-building without clearing the characters first.
    /// </summary>
    void RecoverResourcePeople()
    { 
        foreach (var item in m_space_hash)
        {
            Hashtable hash = new Hashtable();
            hash.Add("building", item.Value.gameObject);
            MsgManager.Broadcast(MsgHelper.Action("building", "action_add_building"), hash);
        }
    }

    void ReturnChild(Transform parent)
    {
        while (parent.childCount > 0)
        {
            UnityEngine.Object.DestroyImmediate(parent.GetChild(0).gameObject);
        }
    }

    /// <summary>
    /// Resets zoom to the start size and stops the highlight tween on the selected handle;
    /// m_obj_handle itself stays set.
    /// </summary>
    void view_guide_begin(Hashtable map)
    {
        ResetCamera();

        if (m_obj_handle != null)
        {
            m_obj_handle.TweenColor(false);
        }
    }

    ///收到内部空间协议更新
    public IEnumerator view_svr_city_list_update(Hashtable map)
    {
        // Waits WAIT_REFRESH_BLOCK_TIME and skips everything while editing. Otherwise it compares
        // CityModel's space list with the live handles: handles to drop are released and
        // destroyed, and new or changed records are created without occupancy. A frame later every
        // queued handle claims its cells and gets an add or refresh event.
        yield return new WaitForSeconds(WAIT_REFRESH_BLOCK_TIME);
        if (EditModel.isEdit)
        {
            yield break;
        }

        List<SpaceInfo> space_info_list = CityModel.GetSpaceInfo();
        // Duplicate ids in the model list collapse to the last occurrence.
        Dictionary<int, SpaceInfo> new_space_hash = new Dictionary<int, SpaceInfo>();
        for (int i = 0; i < space_info_list.Count; i++)
        {
            if (new_space_hash.ContainsKey(space_info_list[i].m_id))
            {
                new_space_hash.Remove(space_info_list[i].m_id);
            }
            new_space_hash.Add(space_info_list[i].m_id, space_info_list[i]);
        }

        // Working copy that becomes m_space_hash. Handles parked by PickUpObj sit at
        // PosToId(10000, 10000) and are left out of it.
        Dictionary<int, FreeObjHandle> prefab_hash = new Dictionary<int, FreeObjHandle>();

        foreach (var item in m_space_hash)
        {
            FreeObjHandle temp_handle = item.Value;

            if (temp_handle.m_obj_info.m_id == m_map_creater.PosToId(10000, 10000))
            {
                continue;
            }

            prefab_hash.Add(temp_handle.m_obj_info.m_id, temp_handle);
        }

        List<int> lv_up_adding_scene_list = new List<int>();
        List<int> adding_scene_list = new List<int>();
        // A record with no live handle is added. A record whose handle exists and for which
        // CheckTwoSpaceInfo(old, new) is true is rebuilt: it goes to lv_up_adding_scene_list when
        // CheckIsBuildingDone(old, new) is true and to adding_scene_list otherwise. Records for
        // which the check is false keep their handle.
        for (int i = 0; i < space_info_list.Count; i++)
        {
            SpaceInfo temp_info = space_info_list[i];
            if (prefab_hash.ContainsKey(temp_info.m_id))
            {
                if (CityModel.CheckTwoSpaceInfo(prefab_hash[temp_info.m_id].m_obj_info, temp_info))
                {
                    if (CityModel.CheckIsBuildingDone(prefab_hash[temp_info.m_id].m_obj_info, temp_info))
                    {
                        lv_up_adding_scene_list.Add(temp_info.m_id);
                    }
                    else
                    {
                        adding_scene_list.Add(temp_info.m_id);
                    }
                }
            }
            else
            {
                adding_scene_list.Add(temp_info.m_id);
            }
        }

        List<int> removing_scene_list = new List<int>();
        // Mirror pass: a live handle is removed when its id is gone from the model or when
        // CheckTwoSpaceInfo(new, old) is true, so a rebuilt record's old handle is destroyed
        // before its replacement is created.
        foreach (var item in prefab_hash)
        {
            SpaceInfo prefab_info = item.Value.m_obj_info;
            if (new_space_hash.ContainsKey(prefab_info.m_id))
            {
                if (CityModel.CheckTwoSpaceInfo(new_space_hash[prefab_info.m_id], prefab_info))
                {
                    removing_scene_list.Add(prefab_info.m_id);
                }
            }
            else
            {
                removing_scene_list.Add(prefab_info.m_id);
            }
        }

        // build_done_anim forces the castle handle to be destroyed and recreated even if its
        // record is unchanged, and every added record is then marked done.
        if (map.ContainsKey("build_done_anim") && (bool)map["build_done_anim"])
        {
            int castle_pos = BuildingModel.GetPosById((int)BUILDING_ID.CASTLE_STONE);
            if (!adding_scene_list.Contains(castle_pos))
            {
                adding_scene_list.Add(castle_pos);
            }
            if (!removing_scene_list.Contains(castle_pos))
            {
                removing_scene_list.Add(castle_pos);
            }
        }

        // Removals run before additions because m_space_hash.Add below would throw on a key that
        // is still present; each removed handle also frees its cells and graph area first.
        for (int i = 0; i < removing_scene_list.Count; i++)
        {
            SetBuildingStatus(prefab_hash[removing_scene_list[i]], false);
            UnityEngine.Object.DestroyImmediate(prefab_hash[removing_scene_list[i]].gameObject);
            prefab_hash.Remove(removing_scene_list[i]);
        }

        m_space_hash = prefab_hash;

        for (int i = 0; i < adding_scene_list.Count; i++)
        {
            SpaceInfo space_info = new_space_hash[adding_scene_list[i]];
            // Example: a brand-new level-1 record arriving while nothing was removed is marked
            // done, which later triggers action_add_building for it.
            if (removing_scene_list.Count == 0 && space_info.m_building_level == 1)
            {
                space_info.m_is_building_done = true;
            }
            if (map.ContainsKey("build_done_anim") && (bool)map["build_done_anim"])
            {
                space_info.m_is_building_done = true;
            }

            // Added with set_status false; the cells are claimed only after the end-of-frame wait
            // below.
            FreeObjHandle handle = AddBuilding(space_info, false);
            m_space_hash.Add(adding_scene_list[i], handle);
            m_add_handle_list.Add(handle);
        }

        // Records whose build just finished are always marked done, so they get an add event at
        // level 1 or a refresh event at higher levels.
        for (int i = 0; i < lv_up_adding_scene_list.Count; i++)
        {
            SpaceInfo space_info = new_space_hash[lv_up_adding_scene_list[i]];
            space_info.m_is_building_done = true;
            FreeObjHandle handle = AddBuilding(space_info, false);
            m_space_hash.Add(lv_up_adding_scene_list[i], handle);
            m_add_handle_list.Add(handle);
        }

        yield return new WaitForEndOfFrame();

        // Walks backwards so that RemoveAt(i) never shifts an entry still to be visited; null
        // entries are dropped without work. The list is a field, so handles queued by
        // ForceUpdateBuild are processed here too.
        for (int i = m_add_handle_list.size - 1; i >= 0; i--)
        {
            if (m_add_handle_list[i] != null)
            {
                SetBuildingStatus(m_add_handle_list[i], true);

                FreeObjHandle handle = m_add_handle_list[i];

                if (handle.m_obj_info.m_is_building_done)
                {
                    Hashtable hash = new Hashtable();
                    hash.Add("building", handle.gameObject);
                    if (handle.m_obj_info.m_building_level == 1)
                    {
                        MsgManager.Broadcast(MsgHelper.Action("building", "action_add_building"), hash);
                    }
                    else
                    {
                        MsgManager.Broadcast(MsgHelper.Action("building", "action_refresh_building"), hash);
                    }
                }
            }
            m_add_handle_list.RemoveAt(i);
        }

        yield return false;
    }

    /// <summary>
    /// Starts a build preview from action_param. Any previous preview is destroyed, a free spot
    /// near the camera centre is searched for the space size, and a new handle named as moving is
    /// placed there with building mode on. The m_building_detail and m_upgrade_type stored here are
    /// what view_select later sends to the server.
    /// </summary>
    void view_building(Hashtable map)
    {
        Hashtable param = (Hashtable)map["action_param"];
        m_building_detail = (BuildingDetail)param["building_detail"];
        m_upgrade_type = (int)param["upgrade_type"];

        if (m_obj_handle != null)
        {
            m_obj_handle.TweenColor(false);
            GameObject.Destroy(m_obj_handle.gameObject);
            m_obj_handle = null;
        }

        SpaceInfo space_info = CityModel.GetOnePrepareBuildingSpace(m_building_detail.m_id);
        int get_pos_id = CityModel.GetValidPosByCameraPos(space_info.m_size, m_camera.localPosition.x, m_camera.localPosition.y);
        // -1 means no valid cell: the error popup is shown and no preview is created.
        if (get_pos_id == -1)
        {
            Hashtable hashtable = new Hashtable();
            hashtable.Add("content", DocmData.GetErrorDesc((int)ERR_CODE.NO_BUILDPLACE));
            MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), hashtable);
            return;
        }
        m_obj_handle = AddObj(space_info);
        m_obj_handle.name = m_moving_block_name;

        Vector3 build_pos = m_map_creater.IdToPos(get_pos_id);
        MoveCamera(build_pos);
        m_obj_handle.MoveTo(build_pos);
        // m_id is taken from the snapped position so that CheckCanBuilding tests the preview's
        // actual cells.
        m_obj_handle.m_obj_info.m_id = m_map_creater.PosToId(build_pos.x, build_pos.y);

        m_can_move = CheckCanBuilding(m_obj_handle);
        m_obj_handle.SetSelected(true);
        m_obj_handle.SetBuildStatus(true);

        m_freemap_ctl.BuildingMode = true;
    }

    /// <summary>
    /// Selects the handle whose current cell is pos_id for moving. Its own cells are freed first so
    /// CheckCanBuilding does not count the building as blocking itself. It returns with no
    /// selection when no handle sits on that cell.
    /// </summary>
    void view_single_edit_begin(Hashtable map)
    {
        int pos_id = (int)map["pos_id"];

        if (m_obj_handle != null)
        {
            m_obj_handle.TweenColor(false);
            GameObject.Destroy(m_obj_handle.gameObject);
            m_obj_handle = null;
        }

        foreach (var item in m_space_hash)
        {
            if (item.Value.m_obj_info.m_id == pos_id)
            {
                m_obj_handle = item.Value;
                break;
            }
        }

        if (m_obj_handle == null)
        {
            return;
        }

        SetBuildingStatus(m_obj_handle, false);
        SetBuildingInfoName(m_obj_handle, m_obj_handle.m_obj_info.m_id, m_moving_block_name);
        m_obj_handle.SetSelected(true);
        m_can_move = CheckCanBuilding(m_obj_handle);

        m_freemap_ctl.BuildingMode = true;
    }

    /// <summary>
    /// Any current selection is cancelled through action_not_select. Then every handle whose type
    /// is not 1 is parked off-map, and EditModel records the committed key of each.
    /// </summary>
    void view_pick_up_all_building(Hashtable map)
    {
        if (m_obj_handle != null)
        {
            MsgManager.Broadcast(MsgHelper.Action("FreeMap", "action_not_select"), new Hashtable());
        }

        EditModel.ClearPickUpList();
        foreach (var item in m_space_hash)
        {
            if (item.Value.m_obj_info.m_type != 1)
            {
                PickUpObj(item.Value);
                EditModel.AddPickUpPos(item.Key);
            }
        }
        m_obj_handle = null;

        ResetMoveValue();
    }

    /// <summary>
    /// Places a parked building (by its key) or a new decoration (DECORATION_POS.ID_MOVING_POS) on
    /// the nearest valid cell to the camera. A selection already in progress is resolved first: it
    /// is confirmed through action_select when placeable, or cancelled through action_not_select
    /// with m_is_settle_down cleared.
    /// </summary>
    void view_settle_down_building(Hashtable map)
    {
        int pos_id = (int)map["pos_id"];

        if (m_obj_handle != null)
        {
            if (!m_can_move)
            {
                m_is_settle_down = false;
                MsgManager.Broadcast(MsgHelper.Action("FreeMap", "action_not_select"), new Hashtable());
            }
            else
            {
                MsgManager.Broadcast(MsgHelper.Action("FreeMap", "action_select"), new Hashtable());
            }
        }

        if (pos_id != (int)DECORATION_POS.ID_MOVING_POS)
        {
            m_obj_handle = m_space_hash[pos_id];
        }
        else
        {
            SpaceInfo space_info = CityModel.GetOnePrepareBuildingSpace((int)map["building_id"]);
            m_obj_handle = AddObj(space_info);
        }

        if (SettleDownBuilding(m_obj_handle))
        {
            if (pos_id == (int)DECORATION_POS.ID_MOVING_POS)
            {
                // New decorations get a synthetic key with x fixed at -100 * FREE_MAP_WIDTH and y
                // stepping down by FREE_MAP_HEIGHT from -1, so each key is unique. For example,
                // the first uses y = -1 - FREE_MAP_HEIGHT and the second y = -1 - 2 *
                // FREE_MAP_HEIGHT. view_edit_cancle recognises them by that x.
                m_decoration_pos_id -= Const.FREE_MAP_HEIGHT;
                int decoration_pos_id = m_map_creater.PosToId(-1 * 100 * Const.FREE_MAP_WIDTH, m_decoration_pos_id);
                m_space_hash.Add(decoration_pos_id, m_obj_handle);

                // The name keeps the synthetic key while m_id is restored to the real cell, so
                // view_edit_save reports the decoration at the cell it sits on.
                int backup = m_obj_handle.m_obj_info.m_id;
                SetBuildingInfoName(m_obj_handle, decoration_pos_id, m_static_block_name);
                EditModel.AddDecorationUseById((int)map["building_id"]);
                EditModel.AddSpaceList(m_obj_handle.m_obj_info);

                //特殊处理：
                m_obj_handle.m_obj_info.m_id = backup;
            }

            ResetMoveValue();

            Hashtable hash = new Hashtable();
            // Re-sends a tap on the placed handle with is_settle_down, so it becomes the selected
            // object with m_is_settle_down set, which skips the cell release in that handler.
            hash.Add("button", m_ui_container[m_obj_handle.transform]["block_mesh_collider"].transform);
            hash.Add("is_settle_down", true);
            MsgManager.Broadcast(MsgHelper.Action("FreeMap", "action_block_mesh_collider"), hash);
        }
        else
        {
            // On failure a new decoration's handle is destroyed, while a parked building is put
            // back on the pick-up list.
            if (pos_id == (int)DECORATION_POS.ID_MOVING_POS)
            {
                UnityEngine.Object.DestroyImmediate(m_obj_handle.gameObject);
            }
            else
            {
                EditModel.AddPickUpPos(pos_id);
            }

            Hashtable hashtable = new Hashtable();
            hashtable.Add("content", DocmData.GetErrorDesc((int)ERR_CODE.NO_BUILDPLACE));
            MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), hashtable);
        }
    }

    /// <summary>
    /// Parks the selected handle off-map and ends moving; decorations also report can_save.
    /// </summary>
    void view_pick_up_button(Hashtable map)
    {
        if (m_obj_handle != null)
        {
            PickUpObj(m_obj_handle);
            m_obj_handle.SetSelected(false);

            Hashtable hash = new Hashtable();
            hash.Add("moving", false);
            if (m_obj_handle.m_obj_info.m_type == (int)BUILDING_TYPE.DECORATION)
            {
                hash.Add("can_save", true);
            }
            MsgManager.Broadcast(MsgHelper.Action("scene", "action_moving_building"), hash);
            m_obj_handle = null;

            ResetMoveValue();
        }
    }

    /// <summary>
    /// Reverts all unsaved edits. Decorations with synthetic keys are destroyed and dropped, and
    /// moved handles go back to the cell of their key. After a frame every handle is renamed from
    /// its key and claims its cells. Releasing in one pass and claiming in a later pass stops one
    /// building's release from clearing cells that another building has just claimed back.
    /// </summary>
    IEnumerator view_edit_cancle(Hashtable map)
    {
        int last_move_id = -1;

        if (m_obj_handle != null)
        {
            m_obj_handle.SetSelected(false);
            last_move_id = m_obj_handle.m_obj_info.m_id;
            SetBuildingInfoName(m_obj_handle, m_obj_handle.m_obj_info.m_id, m_static_block_name);
            m_obj_handle = null;

            ResetMoveValue();
        }

        List<int> decoration_id_list = new List<int>();
        foreach (var item in m_space_hash)
        {
            if (FreeMapCreate.IdToCoord(item.Key).m_x == -1 * 100 * Const.FREE_MAP_WIDTH)
            {
                SetBuildingStatus(item.Value, false);
                UnityEngine.Object.DestroyImmediate(item.Value.gameObject);
                decoration_id_list.Add(item.Key);
            }
            else if (item.Key != item.Value.m_obj_info.m_id)
            {
                Vector3 pos = m_map_creater.IdToPos(item.Key);
                if (last_move_id == item.Value.m_obj_info.m_id)
                {
                    if (m_can_move)
                    {
                        SetBuildingStatus(item.Value, false);
                    }
                }
                else
                {
                    SetBuildingStatus(item.Value, false);
                }
                item.Value.MoveTo(pos);
                item.Value.SetDepth();
            }
        }

        // Keys are removed after the loop because removing entries while enumerating the
        // dictionary would throw.
        for (int i = 0; i < decoration_id_list.Count; ++i)
        {
            m_space_hash.Remove(decoration_id_list[i]);
        }

        yield return new WaitForEndOfFrame();
        foreach (var item in m_space_hash)
        {
            SetBuildingInfoName(item.Value, item.Key, m_static_block_name);
            SetBuildingStatus(item.Value, true);
        }

        m_ui_container["map_people_root"].active = true;
    }

    /// <summary>
    /// Makes sure the background carries an OnClickHandle while editing, and hides the walking
    /// characters.
    /// </summary>
    void view_edit_start(Hashtable map)
    {
        GameObject map_background = m_ui_container["map_icon_root"]["map_background"].gameObject;
        OnClickHandle click_handle = map_background.GetComponent<OnClickHandle>();
        if (click_handle == null)
        {
            map_background.AddComponent<OnClickHandle>();
        }

        m_ui_container["map_people_root"].active = false;
    }

    /// <summary>
    /// allow_click_menu must be present; it decides whether the background keeps or loses its
    /// OnClickHandle.
    /// </summary>
    void view_edit_end(Hashtable map)
    {
        GameObject map_background = m_ui_container["map_icon_root"]["map_background"].gameObject;
        bool allow_click_menu = (bool)map["allow_click_menu"];
        OnClickHandle click_handle = map_background.GetComponent<OnClickHandle>();
        if (allow_click_menu)
        {
            if (click_handle == null)
            {
                map_background.AddComponent<OnClickHandle>();
            }
        }
        else
        {
            if (click_handle != null)
            {
                DestroyImmediate(click_handle);
            }
        }
    }

    /// <summary>
    /// Handles taps on a handle's block_mesh_collider. A message with BuildingMode set only
    /// confirms or cancels the current drag, by m_can_move, when the edit status is 0. Otherwise,
    /// while editing, the tapped handle becomes m_obj_handle: edit mode 1 parks it at once and edit
    /// mode 0 starts moving it. Outside editing the highlight is cleared.
    /// </summary>
    void view_block_mesh_collider(Hashtable map)
    {
        if (map.ContainsKey("BuildingMode"))
        {
            if (EditModel.GetEditStatus() == 0)
            {
                if (m_can_move)
                {
                    MsgManager.Broadcast(MsgHelper.Action("FreeMap", "action_select"), new Hashtable());
                }
                else
                {
                    MsgManager.Broadcast(MsgHelper.Action("FreeMap", "action_not_select"), new Hashtable());
                }
            }

            return;
        }

        Transform button = (Transform)map["button"];
        if (EditModel.isEdit)
        {
            m_obj_handle = Util.GetOneWidget<FreeObjHandle>(button);

            m_is_settle_down = false;
            if (map.ContainsKey("is_settle_down"))
            {
                m_is_settle_down = (bool)map["is_settle_down"];
            }

            Hashtable hash = new Hashtable();

            // Other screens receive the committed key, not the current cell, as pos_id; it is -1
            // when the handle is not tracked.
            int pos_id = GetRealPosId(m_obj_handle);

            hash.Add("pos_id", pos_id);
            MsgManager.Broadcast(MsgHelper.Action("scene", "action_scene_click_building"), hash);

            if (EditModel.GetEditMode() == 1)
            {
                MsgManager.Broadcast(MsgHelper.Action("FreeMap", "action_pick_up_button"), new Hashtable());
            }
            else if (EditModel.GetEditMode() == 0)
            {
                m_obj_handle.SetSelected(true);
                // Swapping the suffix keeps the id part of the name, which view_not_select later
                // parses to put the handle back.
                m_obj_handle.name = m_obj_handle.name.Replace(m_static_block_name, m_moving_block_name);
                if (!m_is_settle_down)
                {
                    SetBuildingStatus(m_obj_handle, false);
                }
                m_can_move = CheckCanBuilding(m_obj_handle);

                m_freemap_ctl.BuildingMode = true;

                m_obj_handle.DOKill();
                // A punch of 0.1 scale over 0.2 s with vibrato 10 and elasticity 1. DOKill first
                // stops a punch that is already running, so the scales do not stack.
                m_obj_handle.transform.DOPunchScale(Vector3.one * 0.1f, 0.2f, 10, 1.0f);

                Hashtable hashtable = new Hashtable();
                hashtable.Add("moving", true);
                hashtable.Add("pos_id", pos_id);
                MsgManager.Broadcast(MsgHelper.Action("scene", "action_moving_building"), hashtable);
            }
        }
        else
        {
            FreeObjHandle handle = Util.GetOneWidget<FreeObjHandle>(button);

            if (m_obj_handle != null)
            {
                m_obj_handle.TweenColor(false);
            }
            m_obj_handle = null;
        }
    }

    /// <summary>
    /// BuildingMode taps on the background confirm or cancel the drag by m_can_move, as in the
    /// collider handler but without the edit status check. Plain taps outside editing clear the
    /// highlight and the selection.
    /// </summary>
    void view_map_background(Hashtable map)
    {
        if (map.ContainsKey("BuildingMode"))
        {
            if (m_can_move)
            {
                MsgManager.Broadcast(MsgHelper.Action("FreeMap", "action_select"), new Hashtable());
            }
            else
            {
                MsgManager.Broadcast(MsgHelper.Action("FreeMap", "action_not_select"), new Hashtable());
            }

            return;
        }

        if (!EditModel.isEdit)
        {
            if (m_obj_handle != null)
            {
                m_obj_handle.TweenColor(false);
                m_obj_handle = null;
            }
        }
    }

    void view_reset_obj_color(Hashtable map)
    {
        if (m_obj_handle != null)
        {
            m_obj_handle.TweenColor(false);
            m_obj_handle = null;
        }
    }

    /// <summary>
    /// Confirms the current placement; an unplaceable spot only shows a tip. While editing, status
    /// 0 drops the building in place and claims its cells, and other statuses claim the cells and
    /// request an edit save. Outside editing the preview from view_building is turned into a server
    /// request and then destroyed.
    /// </summary>
    IEnumerator view_select(Hashtable map)
    {
        if (!m_can_move)
        {
            TipModel.AddTips(new TipDetail()
            {
                m_content = "NEED DOC: you can't place here.",
                m_icon_name = DataUtil.GetIconName(ICON_TYPE.ICON_MISSING, (int)MISSING_ICON.COMMON_CANT_PLACED),
                m_music = (int)Enum_Music.wuxiao,
                m_tip_type = (int)TipDetail.TIP_TYPE.ERROR
            });
            yield break;
        }

        if (EditModel.isEdit)
        {
            MusicManager.Play(Enum_Music.building_place.ToString(), false, 1.0f);

            if (EditModel.GetEditStatus() == 0)
            {
                m_obj_handle.SetSelected(false);
                m_obj_handle.SetDepth();

                SetBuildingInfoName(m_obj_handle, m_obj_handle.m_obj_info.m_id, m_static_block_name);
                SetBuildingStatus(m_obj_handle, true);

                m_obj_handle.DOKill();
                m_obj_handle.transform.DOPunchScale(Vector3.one * 0.1f, 0.2f, 10, 1.0f);

                if (EditModel.GetEditMode() == 0)
                {
                    Hashtable hashtable = new Hashtable();
                    hashtable.Add("moving", false);
                    MsgManager.Broadcast(MsgHelper.Action("scene", "action_moving_building"), hashtable);
                }
                m_obj_handle = null;
            }
            else
            {
                SetBuildingInfoName(m_obj_handle, m_obj_handle.m_obj_info.m_id, m_static_block_name);
                SetBuildingStatus(m_obj_handle, true);
                m_obj_handle.SetBuildStatus(false);
                m_obj_handle.SetDepth();
                MsgManager.Broadcast(MsgHelper.Action("FreeMap", "action_edit_save"), new Hashtable());
            }
        }
        else
        {
            // Fast path: outside a guide, for a BUILDING type that BuildingModel says needs no
            // sync, the request is sent asynchronously behind a 0.33 s input mask. The slow path
            // below waits for the server reply.
            if (!GuideModel.IsGuideing() && m_building_detail.m_type == (int)BUILDING_TYPE.BUILDING && !BuildingModel.IsBuildNeedSync(m_building_detail))
            {
                Hashtable hash_param = new Hashtable();
                hash_param.Add("status", (int)MaskStatusType.HANLDE_INPUT);
                MsgManager.Broadcast(MsgHelper.Action("Mask", "action_open"), hash_param);
                yield return new WaitForSeconds(0.33f);
                MsgManager.Broadcast(MsgHelper.Action("Mask", "action_close"), hash_param);
                m_ui_container[m_obj_handle.gameObject].clickable = false;

                MdNetParam mdnp = BuildingModel.RequestBuild(m_building_detail, m_upgrade_type, m_obj_handle.m_obj_info.m_id);
                NetProtocol.AsyncRequest(mdnp);

                MusicManager.Play(Enum_Music.Start_to_Build.ToString(), false, 1.0f);
                // Instant builds (build time 0) and upgrades (upgrade type not 0) play the
                // completion sound and show an immediate-finish tip.
                if (m_upgrade_type != 0 || m_building_detail.m_build_time == 0)
                {
                    MusicManager.Play(Enum_Music.wancheng.ToString(), false, 1.0f);
                }

                if (m_building_detail.m_build_time == 0 || m_upgrade_type != 0)
                {
                    TipDetail tip_detail = new TipDetail();
                    tip_detail.m_music = (int)Enum_Music.none;

                    int building_tips_id;
                    // Buildings flagged m_without_level use the common label, and the tip text is
                    // filled with the next level and the name joined by '&'.
                    if (BuildingModel.GetBuildingAttribute(m_building_detail.m_id).m_without_level)
                    {
                        building_tips_id = (int)LABEL_ID.IMMEDIATELY_COMMON;
                    }
                    else
                    {
                        building_tips_id = (int)LABEL_ID.IMMEDIATELY;
                    }

                    tip_detail.m_tip_type = (int)TipDetail.TIP_TYPE.NORMAL;
                    tip_detail.m_icon_name = m_building_detail.m_icon_name;
                    tip_detail.m_content_type = (int)TipDetail.CONTENT_TYPE.UPGRADE;

                    tip_detail.m_title = DocmData.GetTipsNameLabel(building_tips_id);
                    tip_detail.m_content = DocmData.GetEscLabel(DocmData.GetTipsContentLabel(building_tips_id), m_building_detail.m_next_level + "&" + m_building_detail.m_name);
                    TipModel.AddTips(tip_detail);
                }

                // The preview stays for WAIT_REFRESH_BLOCK_TIME before it is destroyed.
                yield return new WaitForSeconds(WAIT_REFRESH_BLOCK_TIME);

                m_obj_handle.TweenColor(false);
                UnityEngine.Object.DestroyImmediate(m_obj_handle.gameObject);
                m_obj_handle = null;

                yield return new WaitForEndOfFrame();
                ResetMoveValue();
                yield break;
            }

            MdNetParam mdnp_build;
            // Slow path: buildings use the sync build request and everything else uses the
            // decoration request. The preview is destroyed whatever the error code.
            if (m_building_detail.m_type == (int)BUILDING_TYPE.BUILDING)
            {
                mdnp_build = BuildingModel.RequestBuildSync(m_building_detail, m_upgrade_type, m_obj_handle.m_obj_info.m_id);
            }
            else
            {
                mdnp_build = BuildingModel.RequestBuildDecoration(m_building_detail, m_obj_handle.m_obj_info.m_id);
            }

            yield return StartCoroutine(NetProtocol.SyncRequest(mdnp_build));
            m_ui_container[m_obj_handle.gameObject].clickable = false;
            int err_code = NetProtocol.GetErrCode(mdnp_build, true);
            if (err_code == (int)ERR_CODE.SUCCESS)
            {
                if (m_upgrade_type == 0)
                {
                    MusicManager.Play(Enum_Music.Start_to_Build.ToString(), false, 1.0f);
                }
                else
                {
                    MusicManager.Play(Enum_Music.wancheng.ToString(), false, 1.0f);
                }
                yield return new WaitForSeconds(WAIT_REFRESH_BLOCK_TIME);
            }

            m_obj_handle.TweenColor(false);
            UnityEngine.Object.DestroyImmediate(m_obj_handle.gameObject);
            m_obj_handle = null;

            yield return new WaitForEndOfFrame();
        }

        ResetMoveValue();
    }

    /// <summary>
    /// Plays a collect effect from an icon's screen position. The icon's world position is
    /// projected through the scene camera, and a single reward of the given type and num is built,
    /// with GOLDCOIN counted as an item and any other type as a resource.
    /// </summary>
    void view__d_collect_icon(Hashtable map)
    {
        Transform icon = (Transform)map["icon"];
        int type = (int)map["type"];

        Vector3 pos = m_camera.GetComponent<Camera>().WorldToScreenPoint(icon.position);
        Hashtable hhh = new Hashtable();

        List<Reward> reward_list = new List<Reward>();
        Reward reward;
        reward = new Reward();
        if (type == (int)Enum_Resource.GOLDCOIN)
            reward.m_type = (int)REWARD_TYPE.ITEM;
        else
            reward.m_type = (int)REWARD_TYPE.RESOURCE;

        reward.m_id = type;
        reward.m_num = (int)map["num"];
        reward_list.Add(reward);
        CollectEffectParam param = EffectModel.GetSimpleCollectParam(pos, reward_list);

        hhh.Add("collect_effect_parma", param);
        hhh.Add("play_sound", true);

        MsgManager.Broadcast(MsgHelper.Action("Effect", "action_collect_effect"), hhh);
    }
    /// <summary>
    /// Plays the collect effect with the parameters EffectModel derives from a cell id.
    /// </summary>
    void PlayCollectEffect(int pos_id)
    {
        Hashtable hhh = new Hashtable();
        CollectEffectParam param = EffectModel.GetBuildingCollectParam(pos_id);
        hhh.Add("collect_effect_parma", param);
        MsgManager.Broadcast(MsgHelper.Action("Effect", "action_collect_effect"), hhh);
    }

    /// <summary>
    /// Cancels the current selection. While editing with status 0, a settled-down handle is handed
    /// to the pick-up button; otherwise the handle returns to the cell encoded in its name and
    /// claims it again. Other edit statuses cancel the whole edit. Outside editing the preview is
    /// destroyed. m_obj_handle is cleared at the end.
    /// </summary>
    void view_not_select(Hashtable map)
    {
        if (EditModel.isEdit)
        {
            if (EditModel.GetEditStatus() == 0)//只移
            {
                if (m_is_settle_down)
                {
                    MsgManager.Broadcast(MsgHelper.Action("Edit", "action_pick_up_btn"), new Hashtable());
                }
                else
                {
                    m_obj_handle.SetSelected(false);
                    m_obj_handle.gameObject.name = m_obj_handle.gameObject.name.Replace(m_moving_block_name, m_static_block_name);

                    // Example: a handle selected at cell 57 keeps 57 in its name while it is
                    // dragged, so after the suffix swap the first parameter restores m_id to 57
                    // even though dragging changed m_id.
                    List<string> name_list = Util.GetParamList(m_obj_handle.gameObject.name);
                    if (name_list.Count == 0)
                    {
                        Debuger.LogError("param_list error.");
                        return;
                    }

                    int pos_id = int.Parse(name_list[0]);
                    m_obj_handle.m_obj_info.m_id = pos_id;
                    Vector3 pos = m_map_creater.IdToPos(pos_id);

                    m_obj_handle.MoveTo(pos);

                    SetBuildingStatus(m_obj_handle, true);

                    m_obj_handle.DOKill();
                    m_obj_handle.transform.DOPunchScale(Vector3.one * 0.1f, 0.2f, 10, 1.0f);

                    if (EditModel.GetEditMode() == 0)
                    {
                        Hashtable hash = new Hashtable();
                        hash.Add("moving", false);
                        MsgManager.Broadcast(MsgHelper.Action("scene", "action_moving_building"), hash);
                    }
                }
            }
            else//还原
            {
                MsgManager.Broadcast(MsgHelper.Action("Edit", "action_edit_cancle"), null);
            }
        }
        else
        {
            if (m_obj_handle != null)
            {
                m_obj_handle.TweenColor(false);
                GameObject.Destroy(m_obj_handle.gameObject);
            }
        }

        m_obj_handle = null;

        ResetMoveValue();
    }

    /// <summary>
    /// Switching to erase mode first cancels any selection through action_not_select.
    /// </summary>
    void view_select_erase_model(Hashtable map)
    {
        if (m_obj_handle != null)
        {
            MsgManager.Broadcast(MsgHelper.Action("FreeMap", "action_not_select"), new Hashtable());
        }
    }

    /// <summary>
    /// Changing scene first cancels any selection through action_not_select.
    /// </summary>
    void view_change_to_scene(Hashtable map)
    {
        if (m_obj_handle != null)
        {
            MsgManager.Broadcast(MsgHelper.Action("FreeMap", "action_not_select"), new Hashtable());
        }
    }

    /// <summary>
    /// Drag update. The pointer position from action_param is snapped with FormatLocation, the
    /// handle moves there and its m_id follows the new cell, and placement is checked again. The
    /// moving sound starts only when the snapped cell differs from the previous one, and while
    /// editing the change is flagged as local.
    /// </summary>
    void view_move__d_place(Hashtable map)
    {
        if (EditModel.isEdit)
        {
            EditModel.hasLocalChange = true;
        }

        Hashtable param = (Hashtable)map["action_param"];
        Transform button = (Transform)param["button"];
        Vector3 pos = (Vector3)param["pos"];
        bool building = (bool)param["building"];

        pos = m_map_creater.FormatLocation(pos.x, pos.y);

        m_obj_handle.MoveTo(pos);
        if (m_map_creater.PosToId(pos.x, pos.y) != m_obj_handle.m_obj_info.m_id)
        {
            MusicManager.Play(Enum_Music.building_moving.ToString(), true, 1);
        }
        m_obj_handle.m_obj_info.m_id = m_map_creater.PosToId(pos.x, pos.y);
        m_can_move = CheckCanBuilding(m_obj_handle);
    }

    /// <summary>
    /// After a drag with edit status 0, a placeable spot is confirmed automatically through
    /// action_select; an unplaceable one stays selected.
    /// </summary>
    void view_move_place_over(Hashtable map)
    {
        if (EditModel.isEdit)
        {
            if (EditModel.GetEditStatus() == 0)
            {
                if (m_can_move)
                {
                    MsgManager.Broadcast(MsgHelper.Action("FreeMap", "action_select"), new Hashtable());
                }
            }
        }
    }

    /// <summary>
    /// Commits the edit. The current selection is dropped, then m_space_hash is scanned to build
    /// the server request. On success, handles whose current cell is not a map node are removed and
    /// destroyed. The Edit view closes and Main opens whatever the result.
    /// </summary>
    IEnumerator view_edit_save(Hashtable map)
    {
        if (m_obj_handle != null)
        {
            m_obj_handle.SetSelected(false);
            m_obj_handle = null;
            ResetMoveValue();
        }

        EditModel.hasLocalChange = false;

        int err_code = 0;
        string edit_result = string.Empty;
        List<string> change_list = new List<string>();
        List<string> decoration_list = new List<string>();
        List<int> id_list = new List<int>();

        List<int> remain_decoration_id_list = new List<int>();

        Dictionary<int, MapNode> node_hash = CityModel.GetNodeHash();
        foreach (var item in m_space_hash)
        {
            int pos_id = item.Value.m_obj_info.m_id;
            if (item.Value.m_obj_info.m_type == (int)BUILDING_TYPE.BUILDING)
            {
                // Moved buildings are sent as 'key:cell'; for example, a building committed at 40
                // and now on 52 gives '40:52'.
                if (pos_id != item.Key)
                {
                    change_list.Add(item.Key + ":" + pos_id.ToString());
                }
            }
            else if (item.Value.m_obj_info.m_type == (int)BUILDING_TYPE.DECORATION)
            {
                // Decorations on a real node are sent as 'cell:building_id', and their building
                // ids are remembered for the unload check below.
                if (node_hash.ContainsKey(pos_id))
                {
                    decoration_list.Add(pos_id.ToString() + ":" + item.Value.m_obj_info.m_building_id.ToString());
                    if (!remain_decoration_id_list.Contains(item.Value.m_obj_info.m_building_id))
                    {
                        remain_decoration_id_list.Add(item.Value.m_obj_info.m_building_id);
                    }
                }
            }

            // Any handle whose current cell is not a node, of either type, is scheduled for
            // removal by its key.
            if (!node_hash.ContainsKey(pos_id))
            {
                id_list.Add(item.Key);
            }
        }

        MdNetParam mdnp = CityModel.RequestEditorResult(change_list, decoration_list);
        yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));
        err_code = NetProtocol.GetErrCode(mdnp, true);

        if (err_code == (int)ERR_CODE.SUCCESS)
        {
            Debuger.LogError("move over!");

            List<int> backup_space_id = new List<int>();
            for (int i = 0; i < id_list.Count; i++)
            {
                int building_id = m_space_hash[id_list[i]].m_obj_info.m_building_id;
                FreeObjHandle handle = m_space_hash[id_list[i]];
                m_space_hash.Remove(id_list[i]);

                // The prefab resource is unloaded only when no kept decoration has the same
                // building id.
                if (!remain_decoration_id_list.Contains(building_id))
                {
                    ResourceManager.UnLoad("prefab/scene/FreeMap/Prefab/" + handle.m_building_inst_obj.m_builded_obj.name);
                }
                UnityEngine.Object.DestroyImmediate(handle.gameObject);
            }
        }

        MsgManager.Broadcast(MsgHelper.Action("Edit", "action_close"), new Hashtable());
        MsgManager.Broadcast(MsgHelper.Action("Main", "action_open"), new Hashtable());

        m_ui_container["map_people_root"].active = true;

        yield return false;
    }

    /// <summary>
    /// Plays the age transition. Windows close and input is masked, the camera pans to the castle
    /// and waits out the pan, then it zooms out for 3 s and asks the server to update the age until
    /// a request succeeds. The age effect opens and the mask closes only after a successful reply.
    /// </summary>
    IEnumerator view_age_change(Hashtable map)
    {
        MdUtil.CloseAllWindow(string.Empty);

        Hashtable param = new Hashtable();
        param.Add("status", (int)MaskStatusType.HANLDE_INPUT);
        MsgManager.Broadcast(MsgHelper.Action("Mask", "action_open"), param);

        ResetCamera();

        float move_time = 0;
        int castle_pos = BuildingModel.GetPosByType((int)BUILDING_FUNCTION.CASTLE);
        Transform castle = m_ui_container[Util.AddParam(castle_pos) + m_static_block_name].transform;
        if (castle != null)
        {
            move_time = MoveCamera(castle.localPosition);
        }
        yield return new WaitForSeconds(move_time);

        MusicManager.StartPlayProminentMusic(Enum_Music.shidaiguodu.ToString(), 0.5f, 0.5f);

        Camera main_camera = m_scene_camera.cur_camera;
        float start_time = Time.realtimeSinceStartup;
        float start_size = FreeMapCamera.m_camera_start_size;
        m_scene_camera.SetScaleBegin();
        // Uses real time, so the zoom does not depend on Time.timeScale; for example, 1.5 s in,
        // the size is halfway between the start size and the maximum size.
        while (Time.realtimeSinceStartup - start_time < 3f)
        {
            m_scene_camera.SetCameraSize(Mathf.Lerp(start_size, FreeMapCamera.camera_max_size, (Time.realtimeSinceStartup - start_time) / 3f));
            yield return new WaitForEndOfFrame();
        }
        CityModel.AgeChangeOver = false;
        // Retries with no delay and no limit, so the coroutine stays here while the server keeps
        // failing.
        while (true)
        {
            MdNetParam mdnp = CityModel.RequestUpdateAge();
            yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));
            int err_code = NetProtocol.GetErrCode(mdnp, true);
            if (err_code == (int)ERR_CODE.SUCCESS)
            {
                break;
            }
        }
        MsgManager.Broadcast(MsgHelper.Action("AgeEffect", "action_open"), new Hashtable());
        MsgManager.Broadcast(MsgHelper.Action("Mask", "action_close"), new Hashtable());
    }

    /// <summary>
    /// Sets m_used for one cell; ids missing from the node hash are ignored. The node is taken out
    /// and added back, so the change is stored in the hash even if MapNode is a value type.
    /// </summary>
    void SetNodeStatus(int id, bool status = false)
    {
        MapNode node;
        node = new MapNode();
        if (CityModel.GetNodeHash().ContainsKey(id))
        {
            node = CityModel.GetNodeHash()[id];
            CityModel.GetNodeHash().Remove(id);
            node.m_used = status;
            CityModel.GetNodeHash().Add(id, node);

            if (MAP_EDITOR)
            {
                // In editor mode the grid tile turns green when occupied and red when freed.
                GameObject obj = m_map_creater.GetObject()[id];
                if (obj != null)
                {
                    if (status)
                    {
                        m_ui_container[obj].color = Color.green;
                    }
                    else
                    {
                        m_ui_container[obj].color = Color.red;
                    }
                }
            }
        }
    }

    /// <summary>
    /// With set_status true the cells are claimed at once; the server update passes false and
    /// claims them a frame later.
    /// </summary>
    FreeObjHandle AddBuilding(SpaceInfo obj_info, bool set_status = true)
    {
        FreeObjHandle handle = AddObj(obj_info);
        if (set_status)
        {
            SetBuildingStatus(handle, true);
        }
        return handle;
    }

    /// <summary>
    /// Clones the block template under map_obj_root, names it from the id with the static suffix,
    /// attaches a FreeObjHandle set up with the record and moves it to the cell's position. No
    /// cells are claimed here.
    /// </summary>
    FreeObjHandle AddObj(SpaceInfo obj_info)
    {
        GameObject handle_obj = (GameObject)UnityEngine.Object.Instantiate(m_obj_block);
        handle_obj.name = Util.AddParam(obj_info.m_id) + m_static_block_name;
        handle_obj.transform.parent = m_ui_container["map_obj_root"].transform;
        handle_obj.transform.localScale = Vector3.one;
        handle_obj.transform.localPosition = new Vector3(0, 0, -2.0f);
        m_ui_container[handle_obj].active = true;
        m_ui_container[handle_obj].layer = m_ui_container["map_obj_root"].layer;
        FreeObjHandle handle = handle_obj.AddComponent<FreeObjHandle>();
        handle.Init(obj_info);

        Vector3 pos = m_map_creater.IdToPos(obj_info.m_id);

        handle.MoveTo(pos);

        handle.SetDepth();

        return handle;
    }

    /// <summary>
    /// A handle can be placed only when every cell it covers exists in the node hash and is unused;
    /// the check stops at the first failing cell. The result also sets the handle's build status
    /// display. Cells the handle itself holds count as used, so callers release them first.
    /// </summary>
    bool CheckCanBuilding(FreeObjHandle handle)
    {
        bool res = true;
        List<int> coord = handle.GetCoordList();
        for (int i = 0; i < coord.Count; i++)
        {
            if (!CityModel.GetNodeHash().ContainsKey(coord[i]))
            {
                res = false;
                break;
            }
            if (CityModel.GetNodeHash()[coord[i]].m_used)
            {
                res = false;
                break;
            }
        }

        handle.SetBuildStatus(res);

        return res;
    }

    /// <summary>
    /// Restores the camera to its start size.
    /// </summary>
    void ResetCamera()
    {
        m_scene_camera.SetCameraSize(FreeMapCamera.m_camera_start_size);
    }

    /// <summary>
    /// Moves the handle's astar_mesh_collider to z -1 when occupying and to z -10 when releasing,
    /// then has A* update the graph over the collider's bounds. Handles without that collider are
    /// skipped.
    /// </summary>
    void SetAstarGraph(Transform root, bool flag)
    {
        MeshCollider astar_graph = Util.GetOneWidget<MeshCollider>(m_ui_container[root]["astar_mesh_collider"].transform);
        if (astar_graph != null)
        {
            if (flag)
            {
                astar_graph.transform.localPosition = new Vector3(astar_graph.transform.localPosition.x, astar_graph.transform.localPosition.y, -1);
            }
            else
            {
                astar_graph.transform.localPosition = new Vector3(astar_graph.transform.localPosition.x, astar_graph.transform.localPosition.y, -10);
            }

            Bounds bound = astar_graph.bounds;
            bound.size = bound.size;
            AstarPath.active.UpdateGraphs(bound, Time.deltaTime);
        }
    }

    /// <summary>
    /// Parks a handle far off-map at (10000, 10000) and renames it with that position's id, marking
    /// a local change. Its cells are released first unless the handle is selected.
    /// </summary>
    void PickUpObj(FreeObjHandle handle)
    {
        EditModel.hasLocalChange = true;

        if (!handle.IsSelected())
        {
            SetBuildingStatus(handle, false);
        }
        handle.MoveTo(Vector3.one * 10000);
        int pos_id = m_map_creater.PosToId(10000, 10000);
        SetBuildingInfoName(handle, pos_id, m_static_block_name);
    }

    void ResetMoveValue()
    {
        m_freemap_ctl.BuildingMode = false;
    }

    /// <summary>
    /// Pans to pos after CheckCameraPosition clamps it. The duration is distance / 300, capped at
    /// 0.5 s; for example, 90 units take 0.3 s and 600 units take 0.5 s. It returns that duration
    /// so callers can wait for the pan.
    /// </summary>
    float MoveCamera(Vector3 pos)
    {
        Vector3 enable_position = m_scene_camera.CheckCameraPosition(pos);

        float camera_move_time = (m_camera.localPosition - enable_position).magnitude / 300f;
        camera_move_time = camera_move_time > 0.5f ? 0.5f : camera_move_time;
        m_camera.DOKill();
        m_camera.DOLocalMove(enable_position, camera_move_time).SetEase(Ease.Linear);

        return camera_move_time;
    }

    /// <summary>
    /// Drops a handle on the valid cell CityModel finds near the camera for its size, and returns
    /// false when there is none. The handle is renamed with the static suffix and the new cell, but
    /// its cells are not claimed; m_can_move is checked again for the later confirm.
    /// </summary>
    bool SettleDownBuilding(FreeObjHandle handle)
    {
        int pos_id = CityModel.GetValidPosByCameraPos(handle.m_obj_info.m_size, m_camera.localPosition.x, m_camera.localPosition.y);
        if (pos_id == -1)
        {
            return false;
        }

        //设置图块的选中状态
        handle.SetSelected(false);

        Vector3 pos = m_map_creater.IdToPos(pos_id);

        MoveCamera(pos);

        handle.MoveTo(pos);

        handle.SetDepth();

        //设置图块状态
        SetBuildingInfoName(handle, pos_id, m_static_block_name);
        m_can_move = CheckCanBuilding(handle);

        return true;
    }

    /// <summary>
    /// Keeps the A* collider and the node hash in step: every cell the handle covers is marked used
    /// or free along with the collider move.
    /// </summary>
    void SetBuildingStatus(FreeObjHandle handle, bool flag)
    {
        SetAstarGraph(handle.transform, flag);
        List<int> coord_list = handle.GetCoordList();
        for (int i = 0; i < coord_list.Count; i++)
        {
            SetNodeStatus(coord_list[i], flag);
        }
    }

    /// <summary>
    /// Finds a handle's committed key by a linear scan, and returns -1 when the handle is
    /// untracked.
    /// </summary>
    int GetRealPosId(FreeObjHandle handle)
    {
        foreach (var item in m_space_hash)
        {
            if (item.Value == handle)
            {
                return item.Key;
            }
        }
        Debuger.LogError("[ERROR]: Can't get GetRealPosId.");
        return -1;
    }

    /// <summary>
    /// Name and m_id change together here, so right after this call the id in the name matches
    /// m_id.
    /// </summary>
    void SetBuildingInfoName(FreeObjHandle handle, int id, string end)
    {
        handle.transform.name = Util.AddParam(id) + end;
        handle.m_obj_info.m_id = id;
    }


    /// <summary>
    /// Handles made by the server update that still need to claim their cells; the end-of-frame
    /// loop in view_svr_city_list_update empties it.
    /// </summary>
    BetterList<FreeObjHandle> m_add_handle_list = new BetterList<FreeObjHandle>();

    /// <summary>
    /// Running y coordinate for synthetic decoration keys; it only decreases.
    /// </summary>
    int m_decoration_pos_id = -1;


    /// <summary>
    /// Set by view_building and read by view_select outside editing.
    /// </summary>
    BuildingDetail m_building_detail;
    int m_upgrade_type;
    /// <summary>
    /// True when the selection came from settle-down. view_not_select then routes to the pick-up
    /// button instead of returning the handle to its old cell.
    /// </summary>
    bool m_is_settle_down;

    /// <summary>
    /// The single handle being previewed, dragged or selected; null when there is none.
    /// </summary>
    FreeObjHandle m_obj_handle;

    /// <summary>
    /// Result of the latest CheckCanBuilding on m_obj_handle; it decides whether the confirm
    /// handlers place the building or reject it.
    /// </summary>
    bool m_can_move = false;

    /// <summary>
    /// Rebuilds the first handle whose building id is 63 from its own record, with
    /// m_is_building_done cleared and no cells claimed. If the old handle was queued in
    /// m_add_handle_list, the new one takes its place. The method returns right after changing
    /// m_space_hash, so the foreach never continues over a modified dictionary.
    /// </summary>
    void ForceUpdateBuild()
    {
        foreach (var item in m_space_hash)
        {
            if (item.Value.m_obj_info.m_building_id == 63)
            {
                int pos_id = item.Key;
                SpaceInfo backup_info = item.Value.m_obj_info;
                backup_info.m_is_building_done = false;

                UnityEngine.Object.DestroyImmediate(item.Value.gameObject);

                m_space_hash.Remove(item.Key);
                FreeObjHandle new_handle = AddBuilding(backup_info, false);
                m_space_hash.Add(pos_id, new_handle);
                if (m_add_handle_list.Contains(item.Value))
                {
                    m_add_handle_list.Remove(item.Value);
                    m_add_handle_list.Add(new_handle);
                }

                return;
            }
        }
    }
}
