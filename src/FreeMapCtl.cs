/*
 * Scene controller for the free map. Most of its action_* coroutines are message handlers that
 * only add parameters and hand the map to RenderView. Block clicks read a position id from the
 * clicked object's name and look up its SpaceInfo in EditModel or CityModel. They then play a
 * click tween and sound and open a window chosen by the space's status and type; the
 * m_last_click_* fields carry state between clicks. Background music is polled by CheckMusic every
 * two seconds: an alarm plays while relevant unfriendly actions exist, and otherwise main_scene1
 * starts first after opening and main_scene2 on later picks.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

/// <summary>
/// Each action_* coroutine is reached by name through MsgManager broadcasts of
/// MsgHelper.Action("FreeMap", ...) or of m_cur_plugin, so renaming one breaks its routing.
/// </summary>
public class FreeMapCtl : SceneBaseCtl
{
    /// <summary>
    /// Backs BuildingMode. While true, block and background clicks only render with a BuildingMode
    /// flag in edit mode, and are ignored outside it.
    /// </summary>
    private bool m_building_mode;
    private string m_plugin_path = "prefab/scene/FreeMap/";
    private FreeMapCamera m_scene_camera;
    /// <summary>
    /// Space info of the most recent block click, set in action_block_mesh_collider. DoClickedTween
    /// reads it at once, and OnTweenColorCallBack may read it later as a tween kill callback.
    /// </summary>
    private SpaceInfo m_click_space_info;
    /// <summary>
    /// Id of the last clicked space, or -1 after the popup is closed or a building is clicked
    /// twice. It starts at the int default of 0.
    /// </summary>
    private int m_last_click_pos;
    /// <summary>
    /// Block root that was last clicked. PlayAnimationOnClick punches its scale and
    /// OnTweenColorCallBack passes it on, so it must be set before either runs.
    /// </summary>
    private Transform m_last_clicked_trans;
    /// <summary>
    /// Stops a type-2 click tint from restarting while one is still running; SetClickAble clears it
    /// when the tween is killed.
    /// </summary>
    private bool m_tween_on_play;

    private bool m_can_stop_start_music = true;
    /// <summary>
    /// Rotation of the two main track names. CheckMusic refills it when empty and cycles it by
    /// dequeuing and re-enqueuing, so it keeps both names once filled.
    /// </summary>
    private Queue<string> m_music_queue = new Queue<string>();
    /// <summary>
    /// When true, the next music pick plays main_scene1; it is set false after that pick and back
    /// to true at the end of action_stop_start_music.
    /// </summary>
    private bool m_is_open = true;
    /// <summary>
    /// Track CheckMusic last started; it is null until the first pick.
    /// </summary>
    private string m_last_play_music;

    public bool BuildingMode
    {
        get
        {
            return m_building_mode;
        }
        set
        {
            m_building_mode = value;
        }
    }

    /// <summary>
    /// Static wiring that forwards messages from other modules to this controller's actions. Two
    /// different sources both lead to action_svr_city_list_update, and action_age_change_end fires
    /// both action_check_music and action_age_change_end.
    /// </summary>
    public static void Init()
    {
        MsgManager.AddListener(MsgHelper.Action("data", "action_svr_action_list_update"), MsgHelper.Action("FreeMap", "action_svr_city_list_update"), false);
        MsgManager.AddListener(MsgHelper.Action("system", "guide_begin"), MsgHelper.Action("FreeMap", "action_guide_begin"), false);
        MsgManager.AddListener(MsgHelper.Action("system", "action_select_erase_model"), MsgHelper.Action("FreeMap", "action_select_erase_model"), false);
        MsgManager.AddListener(MsgHelper.Action("Main", "action_open"), MsgHelper.Action("FreeMap", "action_change_to_scene"), false);
        MsgManager.AddListener(MsgHelper.Action("system", "action_age_change_end"), MsgHelper.Action("FreeMap", "action_check_music"), false);
        MsgManager.AddListener(MsgHelper.Action("system", "action_age_change_end"), MsgHelper.Action("FreeMap", "action_age_change_end"), false);

        MsgManager.AddListener(MsgHelper.Action("BuildingBlockPop", "action_close"), MsgHelper.Action("FreeMap", "action_block_pop_close"), false);
        MsgManager.AddListener(MsgHelper.Action("user", "refresh_free_map_building"), MsgHelper.Action("FreeMap", "action_svr_city_list_update"), false);

    }

    public override IEnumerator action_init(Hashtable map)
    {
        // Caches the transform and activates the scene before parameters are rebuilt, so
        // RenderView has a live "trans".
        m_trans = transform;
        Util.SetActive(m_trans, true);

        ClearParam(map);
        AddParam(map, "trans", m_trans);
        m_scene_camera = Util.GetOneWidget<FreeMapCamera>(transform);

        // The base init runs as its own coroutine and is not awaited, so this one ends after one
        // frame whatever the base is doing.
        StartCoroutine(base.action_init(map));

        yield return null;
    }

    public override IEnumerator action_uninit(Hashtable map)
    {
        Debug.LogWarning(m_trans.name + " action_uninit");
        RenderView(map);
        yield return null;
    }

    public override IEnumerator action_open(Hashtable map)
    {
        Debug.LogWarning(m_trans.name + " action_open");
        // Starts music polling: the first CheckMusic runs after 0.1s and then every 2s. It stops
        // when CheckMusic finds the object inactive, or in action_stop_start_music.
        InvokeRepeating("CheckMusic", 0.1f, 2f);

        // With no "id" in the map, the map config for id 0 is used.
        int id = 0;
        if (map.Contains("id"))
        {
            id = (int)map["id"];
        }

        FreeMapInfo map_config = CityModel.GetMapInfo(id);
        AddParam(map, "map_config", map_config);

        List<SpaceInfo> space_info_list = CityModel.GetSpaceInfo();
        AddParam(map, "space_info_list", space_info_list);

        RenderView(map);
        yield return false;
    }

    public override IEnumerator action_close(Hashtable map)
    {
        // Silences every track this controller may start before the view closes.
        MusicManager.Stop(Enum_Music.o_comming_attack.ToString());
        MusicManager.Stop(Enum_Music.main_scene1.ToString());
        MusicManager.Stop(Enum_Music.main_scene2.ToString());
        MusicManager.Stop(Enum_Music.start_music.ToString());
        Debug.LogWarning(m_trans.name + " action_close");

        StopCoroutine("action_stop_start_music");

        RenderView(map);
        yield return null;
    }

    IEnumerator action_guide_begin(Hashtable map)
    {
        RenderView(map);
        yield break;
    }

    IEnumerator action_svr_city_list_update(Hashtable map)
    {
        // Only the presence of "force" counts, not its value; it lets a refresh through while
        // EditModel.isEdit is true.
        bool force = false;
        if (map.Contains("force"))
        {
            force = true;
        }

        if (map.Contains("build_done_anim"))
        {
            AddParam(map, "build_done_anim", map["build_done_anim"]);
        }

        if (EditModel.isEdit && !force)
        {
            yield break;
        }

        // Polls once per frame until the age change has finished, so the view is not rebuilt with
        // data from mid-change.
        while (!CityModel.AgeChangeOver)
        {
            yield return new WaitForEndOfFrame();
        }

 
        RenderView(map);
        yield return false;
    }

    IEnumerator action_pick_up_all_building(Hashtable map)
    {
        RenderView(map);
        yield return false;
    }

    IEnumerator action_settle_down_building(Hashtable map)
    {
        // "pos_id" and "building_id" must be present and boxed ints, or the casts throw.
        int pos_id = (int)map["pos_id"];
        AddParam(map, "pos_id", pos_id);
        AddParam(map, "building_id", (int)map["building_id"]);

        RenderView(map);
        yield return false;
    }

    IEnumerator action_pick_up_button(Hashtable map)
    {
        RenderView(map);
        yield return false;
    }

    /*--------------------FreeMapObj --------------------------------------*/

    IEnumerator action_block_bubble_collider(Hashtable map)
    {
        // The clicked object needs an ancestor named scale_root. The walk up reaches it, then
        // finds the block_mesh_collider below it and re-sends the click as a block click, so
        // bubble and block clicks share one path.
        Transform button = (Transform)map["button"];
        while (button.name != "scale_root")
        {
            button = button.parent;
        }
        button = Util.GetTrans(button, "block_mesh_collider");
        Hashtable param = new Hashtable();
        param.Add("button", button);
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_block_mesh_collider"), param);

        yield break;
    }

    IEnumerator action_block_pop_close(Hashtable map)
    {
        // Clears the last position so the next click counts as a fresh one. The transform is
        // forgotten only for objects of type 0; other types keep it.
        m_last_click_pos = -1;
        if (m_last_clicked_trans != null)
        {
            FreeObjHandle fo = m_last_clicked_trans.GetComponent<FreeObjHandle>();
            fo.SetExpandMenu(false);
            if (fo.m_obj_info.m_type == 0)
            {
                m_last_clicked_trans = null;
            }
        }

        yield break;
    }

    IEnumerator action_block_mesh_collider(Hashtable map)
    {
        Transform trans = (Transform)map["button"];
        // The collider sits two levels below the block root, which carries FreeObjHandle and the
        // name that holds the position id.
        trans = trans.parent.parent;
        if (BuildingMode)
        {
            if (EditModel.isEdit)
            {
                AddParam(map, "BuildingMode", true);
                RenderView(map);
            }
            yield break;
        }

        AddParam(map, "button", trans);
        Debug.Log("m_last_trans: " + trans.name);
        List<string> param_list = Util.GetParamList(trans.name);
        if (param_list.Count < 1)
        {
            Debuger.LogWarning("OnTweenColorCallBack last trans error: " + trans.name);
            yield break;
        }

        Debuger.LogWarning("click: " + trans.name + " , " + param_list[0]);
        // The first entry parsed from the root's name is the space position; int.Parse throws if
        // it is not numeric.
        int building_pos = int.Parse(param_list[0]);

        // In edit mode, type-1 spaces ignore clicks. Other types play the click sound and render,
        // passing "is_settle_down" through when it is given.
        if (EditModel.isEdit)
        {
            m_click_space_info = EditModel.GetOneSpaceInfo(building_pos);
            if (m_click_space_info.m_type == 1)
            {
                yield break;
            }
            MusicManager.Play(Enum_Music.dianjianzhu.ToString(), false, 1, false);
            if (map.Contains("is_settle_down"))
            {
                bool b = (bool)map["is_settle_down"];
                AddParam(map, "is_settle_down", b);
            }

            RenderView(map);
            yield break;
        }

        m_click_space_info = CityModel.GetOneSpaceInfo(building_pos);

        Hashtable send_param = new Hashtable();
        send_param.Add("force_hide", true);
        MsgManager.Broadcast(MsgHelper.Action("system", "action_main_scene_click_space"), send_param);
        // DoClickedTween updates m_last_click_pos before the check below. A first click on space 7
        // leaves it at 7, so the sound plays; a second click sets it to -1, so the closing click
        // is silent.
        DoClickedTween(trans);

        if (m_click_space_info.m_type == 0)
        {
            if (m_last_click_pos != -1)
            {
                MusicManager.Play(Enum_Music.dianjianzhu.ToString(), true, 1, false);
            }
            Hashtable water_param = new Hashtable();
            water_param.Add("pos_id", building_pos);
            MsgManager.Broadcast(MsgHelper.Action("system", "action_main_scene_click_building"), water_param);
        }
        else if (m_click_space_info.m_type == 1 || m_click_space_info.m_type == 2)
        {
            MusicManager.Play(Enum_Music.Click_Tree.ToString(), false, 1, false);
        }

        RenderView(map);
        yield return false;
    }

    void DoClickedTween(Transform trans)
    {
        FreeObjHandle fo = trans.GetComponent<FreeObjHandle>();
        // tc is the sprite object under main_root named after the built object; it is tinted by
        // PlayAnimationOnClick.
        Transform tc = Util.GetTrans(Util.GetTrans(trans, "main_root"), fo.m_building_inst_obj.m_builded_obj.name);

        //同一个建筑，点击2次
        if (m_last_click_pos == m_click_space_info.m_id && m_click_space_info.m_type == 0 && m_last_clicked_trans == trans)
        {
            MsgManager.Broadcast(MsgHelper.Action("BuildingBlockPop", "action_close"), null);
            fo.SetExpandMenu(false);
            m_last_click_pos = -1;
            return;
        }

        Hashtable mask_param = new Hashtable();
        mask_param.Add("status", 1);
        // Status 1 masks input until OnTweenColorCallBack closes the mask, which for type 1
        // happens only after the tint ends.
        MsgManager.Broadcast(MsgHelper.Action("Mask", "action_open"), mask_param);
        //点其他的建筑
        if (m_last_clicked_trans != null && m_last_click_pos != m_click_space_info.m_id)
        {
            // Closes the previous building's popup before another one opens. After a close
            // m_last_click_pos is -1, so this fires for any remembered transform.
            MsgManager.Broadcast(MsgHelper.Action("BuildingBlockPop", "action_close"), null);
        }

        m_last_clicked_trans = trans;
        // Type 0 opens its window at once. Type 1 opens it when the tint tween is killed. Type 2
        // opens at once and plays the tint only if none is running.
        if (m_click_space_info.m_type == 0)
        {
            OnTweenColorCallBack();
        }
        else if (m_click_space_info.m_type == 1)
        {
            PlayAnimationOnClick(tc, OnTweenColorCallBack);
        }
        else if (m_click_space_info.m_type == 2)
        {
            OnTweenColorCallBack();
            if (!m_tween_on_play)
            {
                m_tween_on_play = true;
                PlayAnimationOnClick(tc, SetClickAble);
            }
        }

        m_last_click_pos = m_click_space_info.m_id;
    }

    /// <summary>
    /// Tints the sprite from white over 0.2s and back with a yoyo loop (2 loops, about 0.4s), then
    /// punch-scales the last clicked block. The callback is tied to OnKill, which DOTween fires on
    /// completion under its default auto-kill.
    /// </summary>
    void PlayAnimationOnClick(Transform tc, TweenCallback call_back)
    {
        SpriteRenderer sr = Util.GetOneWidget<SpriteRenderer>(tc);
        Color to_color = new Color(0.5137255f, 0.5137255f, 0.4627451f);
        sr.color = Color.white;
        Tweener to = sr.DOColor(to_color, 0.2f);
        to.SetEase(Ease.Linear);
        to.SetLoops(2, LoopType.Yoyo);

        to.OnKill(call_back);

        // Resets the scale first so a punch started mid-punch does not build on a scale that is
        // already enlarged.
        m_last_clicked_trans.localScale = Vector3.one;
        m_last_clicked_trans.DOPunchScale(Vector3.one * 0.1f, 0.2f, 10, 1);
    }

    void SetClickAble()
    {
        m_tween_on_play = false;
    }

    void OnTweenColorCallBack()
    {
        MsgManager.Broadcast(MsgHelper.Action("Mask", "action_close"), new Hashtable());
        Hashtable param = new Hashtable();
        param.Add("building_pos", m_click_space_info.m_id);
        param.Add("building_trans", m_last_clicked_trans);

        string cur_action = System.String.Empty;
        // Status 1 opens CreateBuilding whatever the type. Otherwise types 0 and 2 open
        // BuildingBlockPop, type 1 opens BuildingDetail, and any other type opens nothing.
        switch (m_click_space_info.m_status)
        {
            case 1:
                {
                    cur_action = "CreateBuilding";
                }
                break;

            default:
                {
                    if (m_click_space_info.m_type == 0 || m_click_space_info.m_type == 2)
                    {
                        cur_action = "BuildingBlockPop";
                    }
                    else if (m_click_space_info.m_type == 1)
                    {
                        cur_action = "BuildingDetail";
                    }
                }
                break;
        }

        if (!string.IsNullOrEmpty(cur_action))
        {
            MsgManager.Broadcast(MsgHelper.Action(cur_action, "action_open"), param);
        }
    }

    IEnumerator action_reset_obj_color(Hashtable map)
    {
        RenderView(map);
        yield return false;
    }

    IEnumerator action_building(Hashtable map)
    {
        RenderView(map);
        yield return false;
    }

    IEnumerator action_select(Hashtable map)
    {
        RenderView(map);
        yield return false;
    }

    IEnumerator action_not_select(Hashtable map)
    {
        RenderView(map);
        yield return false;
    }

    IEnumerator action_select_erase_model(Hashtable map)
    {
        RenderView(map);
        yield return false;
    }

    IEnumerator action_change_to_scene(Hashtable map)
    {
        // scene_type defaults to 1, and only scene_type 0 refreshes this view.
        int cur_scene = 1;
        if (map.ContainsKey("scene_type"))
        {
            cur_scene = (int)map["scene_type"];
        }

        if (cur_scene == 0)
        {
            RenderView(map);
        }

        yield return false;
    }

    IEnumerator action_move_moving_block(Hashtable map)
    {
        // Hashtable.Add throws if "building" is already in the map, so callers must not set it.
        // The shared place handler is told whether a building is being moved.
        map.Add("building", true);
        MsgManager.Broadcast(MsgHelper.Action("FreeMap", "action_move__d_place"), map);
        yield return false;
    }

    IEnumerator action_move__d_moving_block(Hashtable map)
    {
        map.Add("building", false);
        MsgManager.Broadcast(MsgHelper.Action("FreeMap", "action_move__d_place"), map);
        yield return false;
    }

    IEnumerator action_move__d_place(Hashtable map)
    {
        RenderView(map);
        yield return false;
    }

    IEnumerator action_move_place_over(Hashtable map)
    {
        RenderView(map);
        yield return false;
    }

    IEnumerator action_edit_save(Hashtable map)
    {
        RenderView(map);
        yield return false;
    }

    IEnumerator action_edit_cancle(Hashtable map)
    {
        RenderView(map);
        yield return false;
    }

    IEnumerator action_edit_start(Hashtable map)
    {
        RenderView(map);
        yield return false;
    }

    IEnumerator action_edit_end(Hashtable map)
    {
        // Passes whether main-scene click menus are currently allowed, so the view can restore
        // clicks after editing.
        AddParam(map, "allow_click_menu", UserData.AllowMainSceneClickMenu());

        RenderView(map);
        yield return false;
    }

    IEnumerator action_single_edit_begin(Hashtable map)
    {
        AddParam(map, "pos_id", map["pos_id"]);
        RenderView(map);
        yield return false;
    }

    IEnumerator action_refresh_allow_click_background(Hashtable map)
    {
        // Re-sends action_edit_end so the allow_click_menu flag is recomputed.
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_edit_end"), new Hashtable());
        yield break;
    }

    IEnumerator action_map_background(Hashtable map)
    {
        if (BuildingMode)
        {
            if (EditModel.isEdit)
            {
                AddParam(map, "BuildingMode", true);
                RenderView(map);
            }
            yield break;
        }

        // A background click sends no force_hide, unlike block and icon clicks.
        Hashtable send_param = new Hashtable();
        MsgManager.Broadcast(MsgHelper.Action("system", "action_main_scene_click_space"), send_param);
        RenderView(map);
        yield return false;
    }

    IEnumerator action__d_collect_icon(Hashtable map)
    {
        Hashtable send_param = new Hashtable();
        send_param.Add("force_hide", true);
        MsgManager.Broadcast(MsgHelper.Action("system", "action_main_scene_click_space"), send_param);
        Transform trans = (Transform)map["button"];
        List<string> param_list = Util.GetParamList(trans.name);
        if (param_list.Count < 1)
        {
            Debuger.LogWarning("OnTweenColorCallBack last trans error: " + trans.name);
            yield break;
        }

        // The icon name's first entry selects the resource. Type 5 becomes reward type 1 with id
        // 0; any other value n becomes reward type 3 with id n, so type 2 gives type 3, id 2.
        int type = int.Parse(param_list[0]);

        Reward reward = new Reward();
        if (type == 5)
        {
            reward.m_type = 1;
            reward.m_id = 0;
        }
        else
        {
            reward.m_type = 3;
            reward.m_id = type;
        }
        // The amount is read before FreeMapCollect changes local data, so num is what the icon
        // showed.
        int num = CityModel.CollectNum(type);
        reward.m_num = num;

        Debuger.Log("COLLect!! : " + param_list[0] + " num: " + reward.m_num);
        EffectModel.m_is_playing_tween = true;

        //服务器返回前，将数值加上
        CityModel.FreeMapCollect(type);

        MdNetParam mdnp = CityModel.RequestCollectResource(type);
        // Waits for the server reply before touching the icon.
        yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));
        int err_code = NetProtocol.GetErrCode(mdnp, true);
        // The Unity null check also fails if the icon was destroyed during the wait.
        if (err_code == 0 && trans != null)
        {
            // Destroy is deferred to the end of the frame, so RenderView can still use the icon's
            // transform.
            GameObject.Destroy(trans.gameObject);
            AddParam(map, "icon", trans);
            AddParam(map, "type", type);
            AddParam(map, "num", num);
            RenderView(map);
        }
        yield return false;
    }

    IEnumerator action_age_change_end(Hashtable map)
    {
        RenderView(map);
        yield break;
    }

    IEnumerator action_age_change(Hashtable map)
    {

        RenderView(map);
        yield break;
    }

    IEnumerator action_check_music(Hashtable param)
    {
        // Ends the Start_to_Build sound once the age change has finished.
        MusicManager.Stop(Enum_Music.Start_to_Build.ToString());
        yield break;
    }

    IEnumerator action_stop_start_music(Hashtable param)
    {
        // Polling is paused so CheckMusic cannot start a main track while start_music fades out.
        CancelInvoke("CheckMusic");
        MusicManager.Stop(Enum_Music.o_comming_attack.ToString());
        MusicManager.Stop(Enum_Music.main_scene1.ToString());
        MusicManager.Stop(Enum_Music.main_scene2.ToString());


        Dictionary<string, List<AudioSource>> playing_dic = MusicManager.GetPlayingDic();
        if (playing_dic.ContainsKey(Enum_Music.start_music.ToString()))
        {
            List<AudioSource> music_list = playing_dic[Enum_Music.start_music.ToString()];
            if (music_list.Count > 0)
            {
                //等音乐播完
                AudioSource start_music = music_list[0];
                float cur_time = start_music.time;
                float totle_time = start_music.clip.length;
                // Plays what is left of start_music, capped at 1s: at 29.4s of a 30s clip the fade
                // lasts 0.6s, and at 10s it lasts 1s.
                float need_play_time = Mathf.Min(totle_time - cur_time, 1f);
                MusicManager.DynamicReduceMusicVolume(Enum_Music.start_music.ToString(), 0, need_play_time, 0, string.Empty);
                yield return new WaitForSeconds(need_play_time);
            }
        }
        // Polling resumes with m_is_open true, so the next pick is main_scene1.
        InvokeRepeating("CheckMusic", 0.1f, 2f);
        m_is_open = true;
    }

    void CheckMusic()
    {
        Dictionary<string, List<AudioSource>> playing_dic = MusicManager.GetPlayingDic();

        // start_music gives way once a main track is playing, but not while the Login window is
        // active.
        if (playing_dic.ContainsKey(Enum_Music.start_music.ToString()) && !WindowManager.GetActive("Login"))
        {
            if (playing_dic.ContainsKey(Enum_Music.main_scene1.ToString()) || playing_dic.ContainsKey(Enum_Music.main_scene2.ToString()))
            {
                MusicManager.Stop(Enum_Music.start_music.ToString());
            }
        }
        if (m_music_queue.Count == 0)
        {
            m_music_queue.Enqueue(Enum_Music.main_scene1.ToString());
            m_music_queue.Enqueue(Enum_Music.main_scene2.ToString());

        }

        // Polling stops for good while the scene is inactive; action_open starts it again.
        if (!m_trans.gameObject.activeSelf)
        {
            CancelInvoke("CheckMusic");
            return;
        }

        List<ActionDetail> attack_list = WatchTowerModel.GetUnfriendlyList();
        // Each filter removes in place and moves the index on only when it keeps an entry, so the
        // entry after a removed one is not skipped.
        if (!ConfigUtil.GetBoolField(ConfigType.RALLY_WAR_ANIMATION))//没有开关集结战动画
        {
            int i = 0;
            while (i < attack_list.Count)
            {
                if (attack_list[i].m_action_type == (int)ActionType.rally_war_attack_friend
                    || attack_list[i].m_action_type == (int)ActionType.rally_war_attack_unfriend
                    || attack_list[i].m_action_type == (int)ActionType.rally_war_start
                    || attack_list[i].m_action_type == (int)ActionType.rally_war_back
                    || attack_list[i].m_action_type == (int)ActionType.rally_war_defend
                    || attack_list[i].m_action_type == (int)ActionType.rally_war_wait
                    || attack_list[i].m_action_type == (int)ActionType.rally_war_occupy
                    || attack_list[i].m_action_type == (int)ActionType.rally_war_be_occupy_unfriend
                    )//集结战动画
                {
                    attack_list.RemoveAt(i);
                }
                else
                {
                    i++;
                }
            }
        }
        if (!ConfigUtil.GetBoolField(ConfigType.ATTACK_ANIMATION))//没有开关进攻动画
        {
            int i = 0;
            while (i < attack_list.Count)
            {
                if (attack_list[i].m_action_type == (int)ActionType.attack_movecity
                    || attack_list[i].m_action_type == (int)ActionType.attack_havecontact_attack
                    || attack_list[i].m_action_type == (int)ActionType.mass_be_occupy_unfriend
                    || attack_list[i].m_action_type == (int)ActionType.speed_be_occupy_unfriend
                    || attack_list[i].m_action_type == (int)ActionType.occupy_be_occupy
                    || attack_list[i].m_action_type == (int)ActionType.shadow_be_occupy_unfriend
                    || attack_list[i].m_action_type == (int)ActionType.hit_relic_by_spy)    
                {
                    attack_list.RemoveAt(i);
                }
                else
                {
                    i++;
                }
            }
        }

        // Any remaining unfriendly action calls for the alarm.
        if (attack_list.Count > 0)
        {
            if (!MusicManager.IsPlaying(Enum_Music.o_comming_attack.ToString()))
            {
                //没有播放警报，需要停止其他音乐，并播放警报

                if (MusicManager.Play(Enum_Music.o_comming_attack.ToString(), false, 1, false))
                {
                    MusicManager.Stop(m_last_play_music);
                }
                else if (!MusicManager.IsPlaying(m_last_play_music))
                {
                    MusicManager.Play(m_last_play_music, false, 1, false);
                }
            }
        }
        else
        {
            //没有警报，检查是否有其他 音乐正在播放
            MusicManager.Stop(Enum_Music.o_comming_attack.ToString());
            // With no alarm, a new track is picked only once the previous one has stopped.
            if (!MusicManager.IsPlaying(m_last_play_music))
            {
                //当前的其他音乐没有播放
                if (m_is_open)
                {
                    // Cycles the queue until main_scene1 comes up. Both names are queued, so this
                    // takes at most two turns. The track starts at volume 0.05 and is raised by
                    // DynamicAddMusicVolume.
                    while (true)
                    {
                        m_last_play_music = m_music_queue.Dequeue();
                        m_music_queue.Enqueue(m_last_play_music);
                        if (m_last_play_music == Enum_Music.main_scene1.ToString())
                        {
                            MusicManager.Play(m_last_play_music, false, 0.05f, false);
                            MusicManager.DynamicAddMusicVolume(m_last_play_music, 0.05f, 1, 0);
                            break;
                        }
                    }
                    m_is_open = false;
                }
                else
                {
                    // Prefers main_scene2. If it will not play, the next queued track,
                    // main_scene1, is tried instead.
                    while (true)
                    {
                        m_last_play_music = m_music_queue.Dequeue();
                        m_music_queue.Enqueue(m_last_play_music);
                        if (m_last_play_music == Enum_Music.main_scene2.ToString())
                        {
                            if (MusicManager.Play(m_last_play_music, false, 0.05f, false))
                            {
                                MusicManager.DynamicAddMusicVolume(m_last_play_music, 0.05f, 1, 0);
                                break;
                            }
                            else
                            {
                                m_last_play_music = m_music_queue.Dequeue();
                                m_music_queue.Enqueue(m_last_play_music);
                                if (MusicManager.Play(m_last_play_music, false, 0.05f, false))
                                {
                                    MusicManager.DynamicAddMusicVolume(m_last_play_music, 0.05f, 1, 0);
                                }
                            }
                            break;
                        }
                    }


                }
            }
            else
            {
                // A track that is still playing has its loop turned off, so it ends and a later
                // poll picks the next one.
                if (MusicManager.IsLoop(m_last_play_music))
                {
                    MusicManager.SetLoop(m_last_play_music, false);
                }
            }
        }
    }
}
