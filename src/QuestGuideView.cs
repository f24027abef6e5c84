/*
 * Runs a step-by-step guide overlay for a quest. view_open takes a BaseGuideUtil and quest ids
 * from the map, and MoveToNextStep then pulls steps one at a time until the util reports it is
 * finished. InitCurStep prepares each step: an optional delay, a scene switch and the caption
 * dialog. A repeating DelayInitCurStep then dispatches on the step's action type to a coroutine
 * that finds a click target, scrolls a list, moves the scene camera or jumps on the world map.
 * Once m_has_init is set, Update redraws the fake click button, arrow and mask around the target
 * every frame. Clicks, camera callbacks and finished coroutines all go back through
 * MoveToNextStep, which finally sends the finish request and broadcasts the close action.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class QuestGuideView : WindowBaseView
{
    /// <summary>
    /// Source of guide steps, taken from the open map. It is asked whether the guide is invalid,
    /// whether other windows must close, whether it is finished, and for the next step.
    /// </summary>
    private BaseGuideUtil m_guide_util;
    /// <summary>
    /// Quest id from the open map. Depending on m_quest_type it is passed to different lookups
    /// (list item names, research, troop, hero and item indexes, map tile searches), and it is sent
    /// with the finish request.
    /// </summary>
    private int m_id;
    private bool m_play_quest_music;
    /// <summary>
    /// Gate for Update. It becomes true when FindClickObj has resolved the target, or right away in
    /// DelayInitCurStep for action types 3 to 5. It is cleared at the start of each step, on close
    /// and when a non-forced guide is dismissed.
    /// </summary>
    private bool m_has_init;
    /// <summary>
    /// Object the current click step highlights. It is null while FindClickObj is still searching
    /// and after a sub-target lookup fails; HandleLayerHide and Update both test it.
    /// </summary>
    private GameObject m_cur_target_click_obj;
    /// <summary>
    /// realtimeSinceStartup when FindClickObj began its search, or 0 when no search has started.
    /// HandleLayerHide uses it to close the guide if the target is still missing one second after
    /// the search began.
    /// </summary>
    private float m_find_click_obj_time;
    /// <summary>
    /// Starts as an empty step, so HandleLayerHide and Update can read its fields before the first
    /// real step is assigned.
    /// </summary>
    private BaseGuideStep m_guide_step = new BaseGuideStep();
    private int m_quest_type = -1;
    private int m_sp_guide_id = -1;
    /// <summary>
    /// Poll interval for every GameObject.Find loop in this class. At 0.05 seconds a missing object
    /// is retried about 20 times a second, and none of these loops has a limit.
    /// </summary>
    private float m_go_find_interval = 0.05f;
    /// <summary>
    /// World-map coordinate chosen by SwitchToWorldMap, with (-1,-1) meaning none. FindClickObj
    /// turns it into the object name "x,y" for MAP_CLICK_OBJECT targets.
    /// </summary>
    private Coord m_target_click_coord = new Coord(-1,-1);

    private Transform m_sceneCamera;
    private Camera m_ui_camera;
    /// <summary>
    /// Camera that renders the current target. Update uses it to project the target's position to
    /// screen space.
    /// </summary>
    private Camera m_render_camera;
    /// <summary>
    /// Set while a scene camera tween is pending, so Update does not start SetCamaraMove again on
    /// every frame. MoveCameraCallBack clears it.
    /// </summary>
    private bool m_set_move = false;
    /// <summary>
    /// Target position in screen pixels. Update converts it to the UI camera's world space and
    /// stores the result in m_fake_click_screen_pos.
    /// </summary>
    private Vector3 m_click_screen_pos = Vector3.zero;
    private Vector3 m_fake_click_screen_pos = Vector3.zero;

    /// <summary>
    /// Widget names registered with m_ui_container in view_init; the rest of the view looks these
    /// up by name.
    /// </summary>
    private static string[] needAddWidgetObj = { "ui_mask_layer_hide", "new_hand_caption", "arrow_root", "ui_mask_layer", "fake_click_button", "mask_layer_root", "left_mask_layer", "right_mask_layer", "top_mask_layer", "bottom_mask_layer", "center_mask_layer" ,"NewHandPanel", "new_hand_desc_bg"};

    /// <summary>
    /// Puts the window 85 above LAYER_BASIC so the overlay draws over ordinary windows, then
    /// registers the overlay widgets.
    /// </summary>
    public override void view_init(Hashtable map)
    {
        this.window_depth = Const.LAYER_BASIC +85;
        m_ui_container.Prepare(needAddWidgetObj);
    }

    /// <summary>
    /// Resets per-open state; view_open calls it just before the first step.
    /// </summary>
    private void Init()
    {
        m_set_move = false;
        m_find_click_obj_time = 0;
    }

    /// <summary>
    /// Requires the map to hold "guide_util", "id", "quest_type" and "sp_guide_id". The int casts
    /// unbox the values, so a missing key or a value of another type throws.
    /// </summary>
    public override IEnumerator view_open(Hashtable map)
    {
        Util.SetActive(m_trans, true);
        m_play_quest_music = false;
        m_guide_util = (BaseGuideUtil)map["guide_util"];
        // An invalid guide closes at once, before the other keys are read.
        if (m_guide_util.IsInvalidGuide())
        {
            Debug.Log("[invalid guide]");
            MsgManager.Broadcast(MsgHelper.Action("QuestGuide", "action_close"), null);
            yield break;
        }

        m_id = (int)map["id"];
        m_quest_type = (int)map["quest_type"];
        m_sp_guide_id = (int)map["sp_guide_id"];
        if (m_guide_util.IsNeedCloseAllWindow())
            MdUtil.CloseAllWindow();

        // Loads the arrow texture and the caption background texture before the first step is
        // shown.
        IconCtrl.LoadIcon(m_ui_container["arrow_root"]["guide_button_arrow"].transform, DataUtil.GetIconName(ICON_TYPE.ICON_SMALL_TEXTURE, 5), false);
        IconCtrl.LoadIcon(m_ui_container["new_hand_desc_bg"].transform, DataUtil.GetIconName(ICON_TYPE.ICON_BG, 40), false);

        Init();
        // Starts the step chain; every later step is also entered through MoveToNextStep.
        MoveToNextStep();
    }

    /// <summary>
    /// Single advance point. view_open, the caption buttons, the fake click, the camera tween
    /// callback and the scroll and world-map coroutines all call it. When the util reports finished
    /// it closes the guide; otherwise it takes the next step and starts InitCurStep.
    /// </summary>
    public void MoveToNextStep()
    {
        if (m_guide_util.IsFinish())
        {
            Debug.Log("[quest guide finish]");

            // 完成引导
            MdNetParam param = QuestGuideModel.RequestQuestFinish(m_quest_type, m_id, m_sp_guide_id);
            // The finish request is sent only when RequestQuestFinish returns a value and the
            // quest type is neither 129 nor 153. The close action is broadcast in every case.
            if (param != null && m_quest_type != 129
                && m_quest_type != 153)
            {
                base.StartCoroutine(NetProtocol.SyncRequest(param));
            }
            // 关闭引导
            MsgManager.Broadcast(MsgHelper.Action("QuestGuide", "action_close"), null);
        }
        else
        {
            // m_guide_step is replaced before InitCurStep starts, so the step argument and the
            // field refer to the same step inside that coroutine.
            m_guide_step = m_guide_util.NextStep();
            StartCoroutine("InitCurStep", m_guide_step);
        }
    }

    /// <summary>
    /// Clearing m_has_init and the search time stops Update and HandleLayerHide from acting on a
    /// stale step until the next step is ready.
    /// </summary>
    public override IEnumerator view_close(Hashtable map)
    {
        m_has_init = false;
        m_find_click_obj_time = 0;
        Util.SetActive(m_trans, false);
        yield break;
    }

    /// <summary>
    /// A tap on the hidden full-screen layer and a drag on it lead to the same handling.
    /// </summary>
    public IEnumerator view_ui_mask_layer_hide(Hashtable map)
    {
        HandleLayerHide();
        yield break;
    }


    public IEnumerator view_drag_ui_mask_layer_hide(Hashtable map)
    {
        HandleLayerHide();
        yield break;
    }

    /// <summary>
    /// On a non-forced step, any touch on the layer dismisses the guide. On a forced click step
    /// (action type 0 to 2), the guide closes only in two cases, since &amp;&amp; binds tighter
    /// than ||: the target has not appeared at least one second after the search began, or the
    /// target exists but is inactive. Forced steps of other action types ignore the touch.
    /// </summary>
    private void HandleLayerHide()
    {
        if (m_guide_step.m_force_check == false)
        {
            Debug.Log("[quest guide stop]");
            m_has_init = false;
            m_ui_container["ui_mask_layer_hide"].active = false;
            MsgManager.Broadcast(MsgHelper.Action("QuestGuide", "action_close"), null);
        }
        else if (m_guide_step.m_action_type == 0
                 || m_guide_step.m_action_type == 2
                 || m_guide_step.m_action_type == 1
                )
        {
            if (m_cur_target_click_obj == null
                 && m_find_click_obj_time > 0
                 && Time.realtimeSinceStartup - m_find_click_obj_time >= 1
                 || m_cur_target_click_obj != null && m_cur_target_click_obj.active == false)
            {
                MsgManager.Broadcast(MsgHelper.Action("QuestGuide", "action_close"), null);
            }
        }
    }

    /// <summary>
    /// Forwards an OnClick message either to the highlighted target or to the object named by
    /// m_msg_recev_obj. DontRequireReceiver means a missing handler raises no error. The guide
    /// advances even when the named receiver is not found.
    /// </summary>
    private void view_fake_click_button(Hashtable map)
    {
        if (string.IsNullOrEmpty(m_guide_step.m_msg_recev_obj))
        {
            m_cur_target_click_obj.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            GameObject go = GameObject.Find(m_guide_step.m_msg_recev_obj);
            if (go != null)
            {
                go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
            }
        }
        MoveToNextStep();
    }

    /// <summary>
    /// The next and ok caption buttons both just advance to the next step.
    /// </summary>
    private void view_new_hand_caption_next_button(Hashtable map)
    {
        MoveToNextStep();
    }

    private void view_new_hand_caption_ok_button(Hashtable map)
    {
        MoveToNextStep();
    }

    /// <summary>
    /// An action type of -1 marks an invalid step, and the guide closes without touching any
    /// widgets.
    /// </summary>
    private IEnumerator InitCurStep(BaseGuideStep step)
    {
        if (step.m_action_type == -1)
        {
            Debug.Log("[invalid quest guide]");
            MsgManager.Broadcast(MsgHelper.Action("QuestGuide", "action_close"), null);
            yield break;
        }
        
        // The whole panel stays hidden for the delay, so nothing of the previous step shows while
        // waiting.
        if (m_guide_step.m_delay_time > 0)
        {
            m_ui_container["NewHandPanel"].active = false;
            yield return new WaitForSeconds(m_guide_step.m_delay_time);
            m_ui_container["NewHandPanel"].active = true;
        }
        
        // Stops Update from drawing the previous step's highlight while this step is being
        // prepared.
        m_has_init = false;

        m_ui_container["new_hand_caption"].active = false;
        m_ui_container["ui_mask_layer"].active = m_guide_step.m_black_layer;

        // Scene type 0 requires FreeMap and 1 requires WorldMap. A switch happens only when the
        // current scene differs, and any other scene type leaves the scene as it is.
        if (step.m_scene_type == 0)
        {
            if (SceneManager.GetCurScene() != "FreeMap")
                MdUtil.SwitchToMainScene();
        }
        else if (step.m_scene_type == 1)
        {
            if (SceneManager.GetCurScene() != "WorldMap")
            {
                // When the map view belongs to another server, the map server is reset to the
                // user's and the world map opens at the user's city coordinate. Otherwise it opens
                // at (0,0) with different flags.
                int userServerId = UserData.GetServerId();
                int mapServerId = MapModel.GetMapSvrId();
                if (mapServerId != userServerId)  // 如果要定位的服务器不是当前服，先切回自己的服。
                {
                    MapModel.SetMapSvrId(userServerId);
                    Coord myCoord = CityModel.GetCurrCoord();
                    MdUtil.SwitchToWorldMap(myCoord.m_x, myCoord.m_y, false, false, false);
                }
                else
                {
                    MdUtil.SwitchToWorldMap(0, 0, false, true, false);
                }
            }
        }

        // 聊天对话框
        m_ui_container["new_hand_caption"].active = true;
        // Sets the caption portrait from the step and resizes it to its texture.
        m_ui_container["bg_people_icon"].icon = m_guide_step.m_people_icon_name;
        m_ui_container["bg_people_icon"].MakePixelPerfect();

        // Restarts the fade-in of each active TweenAlpha under other_root. Alpha is set to 0, then
        // tweened to 1 over that tween's own duration.
        TweenAlpha[] tween_alpha_arr = m_ui_container["other_root"].transform.GetComponentsInChildren<TweenAlpha>();
        for (int i = 0; i < tween_alpha_arr.Length; i++)
        {
            if (tween_alpha_arr[i].transform.gameObject.activeSelf)
            {
                tween_alpha_arr[i].value = 0;
                float duration = tween_alpha_arr[i].duration;
                TweenAlpha.Begin(tween_alpha_arr[i].transform.gameObject, duration, 1);
            }
        }

        // 0 : 隐藏

        if (m_guide_step.m_caption_status == 0)
        {
            m_ui_container["new_hand_caption"].active = false;
        }
        else if (m_guide_step.m_caption_status == 1)
        {
            MusicManager.Play(Enum_Music.people_talk_music.ToString(), false, 1, false);
            m_ui_container["new_hand_caption"].active = true;
            m_ui_container["new_hand_desc"].text = m_guide_step.m_label;
            m_ui_container["new_hand_caption_ok_button"].active = false;
            m_ui_container["new_hand_caption_next_button"].active = true;
        }
        else if (m_guide_step.m_caption_status == 2)
        {
            MusicManager.Play(Enum_Music.people_talk_music.ToString(), false, 1, false);
            m_ui_container["new_hand_caption"].active = true;
            m_ui_container["new_hand_desc"].text = m_guide_step.m_label;
            m_ui_container["new_hand_caption_next_button"].active = false;
            m_ui_container["new_hand_caption_ok_button"].active = true;
        }

        // The highlight widgets start hidden, and the mask starts at alpha 0. Update shows them
        // and fades the mask in once the target is found; after this point the step continues
        // through a repeating DelayInitCurStep.
        m_ui_container["arrow_root"].active = false;
        m_ui_container["fake_click_button"].active = false;
        m_ui_container["mask_layer_root"].active = false;
        m_ui_container["mask_layer_root"].alpha = 0;
       
        //延时确定是否存在的
        InvokeRepeating("DelayInitCurStep",0.1f,1f);
    }

    /// <summary>
    /// Runs every second, starting 0.1 seconds after InitCurStep, until the step's base id is one
    /// of the three OPEN values; until then it only logs and retries. On a match it cancels itself
    /// and dispatches on action type. Types 3 to 5 enable Update directly (Update moves the camera
    /// only for 3 and 4), 0 to 2 search for the click target, 6 scrolls a list camera, 7 scrolls a
    /// panel, and 8 jumps on the world map. Any other type starts nothing.
    /// </summary>
    private void DelayInitCurStep()
    {
        Debug.Log("[DelayInitCurStep]");
        if (m_guide_step.m_base_id == Guide_Base.OPEN_ZERO
            || m_guide_step.m_base_id == Guide_Base.OPEN_ONE
            || m_guide_step.m_base_id == Guide_Base.OPEN_TWO)
        {
            CancelInvoke("DelayInitCurStep");
            Debug.Log("[DelayInitCurStep finish]");
            switch (m_guide_step.m_action_type)
            {
                case 3:
                case 4:
                case 5:
                    {
                        m_has_init = true;
                        break;
                    }
                case 0:
                case 1:
                case 2:
                    {
                        StartCoroutine("FindClickObj");
                        break;
                    }
                case 6:
                    {
                        Debug.Log("[move scoll camera]:" + m_guide_step.m_scroll_camera_name);
                        StartCoroutine("SetScrollCameraView");
                        break;
                    }
                case 7:
                    {
                        StartCoroutine("SetScrollPanel");
                        break;
                    }
                case 8:
                    {
                        StartCoroutine("SwitchToWorldMap");
                        break;
                    }
            }
        }
    }

    /// <summary>
    /// Waits until the object named by m_target_click_obj exists, sets its local y to
    /// m_scroll_camera_pos and its UIPanel clip offset y to m_param, then advances. m_param must
    /// parse as an integer. For example, pos 200 and m_param "-200" give localPosition.y 200 and
    /// clipOffset.y -200.
    /// </summary>
    private IEnumerator SetScrollPanel()
    {
        GameObject scroll_panel_go = null;
        while (scroll_panel_go == null)
        {
            scroll_panel_go = GameObject.Find(m_guide_step.m_target_click_obj);
            yield return new WaitForSeconds(m_go_find_interval);
        }

        // local pos
        Vector3 pos = scroll_panel_go.transform.localPosition;
        scroll_panel_go.transform.localPosition = new Vector3(pos.x, m_guide_step.m_scroll_camera_pos, pos.z);

        // panel offset
        UIPanel panel = scroll_panel_go.GetComponent<UIPanel>();
        Vector2 clip_offset = panel.clipOffset;
        panel.clipOffset = new Vector2(clip_offset.x, int.Parse(m_guide_step.m_param));
        MoveToNextStep();
    }

    /// <summary>
    /// Searches once a second for a world-map coordinate. Type 129 uses m_id directly as a tile
    /// type, type 130 first maps m_id through GetTileTypeByResId, and types 131 and 144 use the
    /// nearest attacked player. Any other type leaves the loop at once with no coordinate. The loop
    /// keeps waiting while either coordinate is -1.
    /// </summary>
    private IEnumerator SwitchToWorldMap()
    {
        Debug.LogError("SwitchToWorldMap : start=" + TimerManager.GameTime());
        m_target_click_coord = new Coord(-1, -1);
        while (true)
        {
            Coord coord = new Coord(-1, -1);
            if (m_quest_type == 129)
            {
                coord = MapModel.GetMinDistanceCoordByTileType(m_id);
            }
            else if (m_quest_type == 130)
            {
                int tile_type = MapModel.GetTileTypeByResId(m_id);
                if (tile_type != -1)
                {
                    coord = MapModel.GetMinDistanceCoordByTileType(tile_type);
                }
                else
                {
                    Debug.LogError("invalid res_id=" + m_id);
                    // An unknown resource id closes the guide, but execution still falls through
                    // to MoveToNextStep after the loop.
                    MsgManager.Broadcast(MsgHelper.Action("QuestGuide", "action_close"), null);
                    break;
                }
            }
            else if (m_quest_type == 131 || m_quest_type == 144)
            {
                coord = MapModel.GetMinDistanceAttackedPlayerCoord();
            }
            else
            {
                break;
            }

            if (coord.m_x != -1 && coord.m_y != -1)
            {
                // After switching, the one-second wait lets the map settle before the tile is
                // centered. The coordinate is then stored for a later MAP_CLICK_OBJECT step.
                MdUtil.SwitchToWorldMap(coord.m_x, coord.m_y);
                yield return new WaitForSeconds(1);
                MdUtil.SelectCenterChild(coord);
                m_target_click_coord = coord;
                break;
            }
            else
            {
                yield return new WaitForSeconds(1);
            }
        }

        Debug.LogError("SwitchToWorldMap : end=" + TimerManager.GameTime());
        MoveToNextStep();
    }

    /// <summary>
    /// Waits for the named scroll camera, then brings the quest's item into view. Some branches
    /// center the camera on an item object found by name through LookAtVertical. Others call
    /// PreviewIndex on a list owned by the enclosing view, found with GetComponentInParent. The
    /// named-item branches read .transform on Find's result directly, so the item must already
    /// exist. The method advances in every branch.
    /// </summary>
    private IEnumerator SetScrollCameraView()
    {
        GameObject scroll_camera_go = null;
        while (scroll_camera_go == null)
        {
            scroll_camera_go = GameObject.Find(m_guide_step.m_scroll_camera_name);
            yield return new WaitForSeconds(m_go_find_interval);
        }

        int idx = 0;
        string item_name = null;
        Transform item_trans = null;
        switch (m_quest_type)
        {
            //内政
            case 100:
                //创建城建
                {

                        // The item name is built from m_id with Util.AddParam plus a fixed suffix;
                        // the same pattern with an index is used for research and tech items.
                        item_name = Util.AddParam(m_id) + "building_list_item";
                        item_trans = UnityEngine.GameObject.Find(item_name).transform;
                        LookAtVertical(scroll_camera_go, item_trans);
                        m_play_quest_music = true;
                       
                        break;
                }
            case 103:
                //升级科技
                {
                    // Research quests use different keys depending on the camera. The category
                    // list is keyed by the research's category, while the tech tree is keyed by
                    // the research's index in the brief list.
                    if (m_guide_step.m_scroll_camera_name == "research_list_panel_scroll_camera")
                    {
                        int research_category = ResearchModel.GetResearchCategory(m_id);
                        item_name = Util.AddParam(research_category) + "research_list_item";
                        item_trans = UnityEngine.GameObject.Find(item_name).transform;
                        LookAtVertical(scroll_camera_go, item_trans);
                    }
                    else if (m_guide_step.m_scroll_camera_name == "tech_tree_scroll_view_scroll_camera")
                    {
                        idx = ResearchModel.GetIndexInResearchBriefListByID(m_id);
                        item_name = Util.AddParam(idx) + "tech_item";
                        item_trans = UnityEngine.GameObject.Find(item_name).transform;
                        LookAtVertical(scroll_camera_go, item_trans);
                    }
                    break;
                }
            case 107:
                //  训练士兵
                {
                        idx = TrainModel.GetIndexInTroopBriefListByID(m_id);
                        // An index of -1 means the troop is not in the list. The error is logged
                        // and no preview happens, but the step still advances.
                        if (idx == -1)
                        {
                            Debug.LogError("the idx is invalid");
                        }
                        else
                        {
                            TrainView view = scroll_camera_go.transform.GetComponentInParent<TrainView>();
                            view.m_train_list_inst.PreviewIndex(idx);
                        }
                        break;
                }
            case 109:
                //  在修筑城墙里面训练士兵
                {
                    idx = CityWallModel.GetIndexInTroopBriefListByID(m_id);
                    // Unlike case 107, the index is passed to PreviewIndex without a -1 check.
                    CitywallView view = scroll_camera_go.transform.GetComponentInParent<CitywallView>();
                    view.m_train_list_inst.PreviewIndex(idx);
                    break;
                }
            case 121:
            case 124:
            case 125:
            case 126:
                {
                    // For these quest types the alliance view previews by the step's target object
                    // name rather than by an index.
                    AllianceView alliance_view = scroll_camera_go.transform.GetComponentInParent<AllianceView>();
                    alliance_view.PreviewResearchItem(m_guide_step.m_target_click_obj);
                    break;
                }
            case 140:
                {
                    idx = KnightModel.GetIndexInHeroListById(m_id);
                    if (idx == -1)
                    {
                        Debug.LogError("the idx is invalid");
                    }
                    else
                    {
                        KnightHallView view = scroll_camera_go.transform.GetComponentInParent<KnightHallView>();
                        view.m_hero_ui_list.PreviewIndex(idx);
                    }
                    break;
                }
            case 142:
                {//行军行动类型
                    item_name = Util.AddParam(idx) + "position_item";
                    item_trans = UnityEngine.GameObject.Find(item_name).transform;
                    LookAtVertical(scroll_camera_go, item_trans);
                    break;
                }
            case 116:
                {
                    //商店
                    idx = ItemModel.GetIndexInMyItemListById(m_id);
                    if (idx == -1)
                    {
                        Debug.LogError("the idx is invalid");
                    }
                    else
                    {
                        ShopView view = scroll_camera_go.transform.GetComponentInParent<ShopView>();
                        view.m_my_normal_item_list.PreviewIndex(idx);
                    }
                    break;
                }
            case 152:
                {
                    if (m_guide_step.m_scroll_camera_name == "tech_tree_scroll_view_scroll_camera")
                    {
                        idx = ResearchModel.GetIndexInResearchBriefListByID(m_id);
                        item_name = Util.AddParam(idx) + "tech_item";
                        item_trans = UnityEngine.GameObject.Find(item_name).transform;
                        LookAtVertical(scroll_camera_go, item_trans);
                    }
                    break;
                }
            case 154:
                {
                    if (m_guide_step.m_scroll_camera_name == "tech_tree_scroll_view_scroll_camera")
                    {
                        // Type 154 always shows the first tech tree item, index 0.
                        idx = 0;
                        item_name = Util.AddParam(idx) + "tech_item";
                        item_trans = UnityEngine.GameObject.Find(item_name).transform;
                        LookAtVertical(scroll_camera_go, item_trans);
                    }
                    break;
                }
            case 225:
            case 226:
                {
                    if(m_guide_step.m_scroll_camera_name == "buff_normal_list_panel_scroll_camera")
                    {
                        // The buff item name comes from BuffInfoModel, based on the whole step.
                        item_name = BuffInfoModel.GetGuideBuffNormalListItemName(m_guide_step);
                        item_trans = UnityEngine.GameObject.Find(item_name).transform;
                        LookAtVertical(scroll_camera_go, item_trans);
                    }
                    break;
                }
            default:
                //创建
                {
                    // All other quest types branch on the scroll camera name. A camera name that
                    // matches no branch scrolls nothing, and the method still advances.
                    if (m_guide_step.m_scroll_camera_name == "create_buliding_scroll_view_scroll_camera")
                    {
                            item_name = Util.AddParam(m_id) + "building_list_item";
                            item_trans = UnityEngine.GameObject.Find(item_name).transform;
                            LookAtVertical(scroll_camera_go, item_trans);
                    }
                    //科技
                    else if (m_guide_step.m_scroll_camera_name == "research_list_panel_scroll_camera")
                    {
                        // Converts the research id to its category, then to that category's index
                        // in the category list.
                        int category_id = ResearchModel.GetResearchCategory(m_id);
                        idx = ResearchModel.GetIndexByResearchCategory(category_id);
                        ResearchView view = scroll_camera_go.transform.GetComponentInParent<ResearchView>();
                        view.m_tect_type_ui_list.PreviewIndex(idx);
                    }
                    else if (m_guide_step.m_scroll_camera_name == "tech_tree_scroll_view_scroll_camera")
                    {
                        idx = ResearchModel.GetIndexInResearchBriefListByID(m_id);
                        item_name = Util.AddParam(idx) + "tech_item";
                        item_trans = UnityEngine.GameObject.Find(item_name).transform;
                        LookAtVertical(scroll_camera_go, item_trans);
                    }
                    //药水箱未开启时引导
                    else if(m_guide_step.m_scroll_camera_name == "speedup_list_root_scroll_camera")
                    {
                        // The target is optional here; when it is missing, an error is logged and
                        // the camera is not moved.
                        GameObject target_go = UnityEngine.GameObject.Find(m_guide_step.m_target_click_obj);
                        item_trans = target_go != null ? target_go.transform : null;
                        if(item_trans != null)
                        {
                            LookAtVertical(scroll_camera_go, item_trans);
                        }
                        else
                        {
                            Debug.LogError("target_trans is null, target=" + m_guide_step.m_target_click_obj);
                        }
                    }
                    //药水箱保留栏位引导
                    else if (m_guide_step.m_scroll_camera_name == "my_chest_item_list_panel_scroll_camera")
                    {
                        // For this list, m_param must hold the item id as an integer.
                        int item_id = int.Parse(m_guide_step.m_param);
                        idx = ItemModel.GetIndexInMyItemListById(item_id);
                        if (idx == -1)
                        {
                            Debug.LogError("the idx is invalid");
                        }
                        else
                        {
                            ShopView view = scroll_camera_go.transform.GetComponentInParent<ShopView>();
                            view.m_my_chest_item_list.PreviewIndex(idx);
                        }
                    }
                    break;
                }
        }
        MoveToNextStep();
    }

    /// <summary>
    /// Records the search start time, resolves the target name, and polls until the target exists.
    /// It can then narrow the target to an active sub-object; setting m_has_init at the end lets
    /// Update start drawing the highlight.
    /// </summary>
    private IEnumerator FindClickObj()
    {
        m_find_click_obj_time = Time.realtimeSinceStartup;
        Debug.Log("FindClickObj : start=" + TimerManager.GameTime());
        GameObject go = null;

        string target_click_obj = m_guide_step.m_target_click_obj;
        if (m_guide_step.m_target_click_obj == "MAP_CLICK_OBJECT")
        {
            // For example, a stored coordinate of (12,34) produces the object name "12,34".
            target_click_obj = m_target_click_coord.m_x + "," + m_target_click_coord.m_y;
        }

        if (target_click_obj == "[62]building_list_item")
        {
            // A target with exactly this name is always measured with the UI camera, whatever
            // camera the step names. The change is written into m_guide_step itself.
            m_guide_step.m_camera = "uiCamera";
        }

        // Cleared before polling so HandleLayerHide sees a missing target and can apply its
        // one-second rule.
        m_cur_target_click_obj = null;
        while (go == null)
        {
            go = GameObject.Find(target_click_obj);
            yield return new WaitForSeconds(m_go_find_interval);
        }

        m_cur_target_click_obj = go;
        // Only an empty string skips the sub-target lookup. If the named sub-object is not found
        // among the target's active children, the guide closes.
        if (m_guide_step.m_sub_target_click_obj != string.Empty)
        {
            Transform sub_target_click_trans = Util.GetActiveTrans(m_cur_target_click_obj.transform, m_guide_step.m_sub_target_click_obj);
            if (sub_target_click_trans != null)
            {
                m_cur_target_click_obj = sub_target_click_trans.gameObject;
            }
            else
            {
                m_cur_target_click_obj = null;
                MsgManager.Broadcast(MsgHelper.Action("QuestGuide", "action_close"), null);
                yield break;
            }
        }

        Debug.Log("FindClickObj : end=" + TimerManager.GameTime() + ", go = " + go);
        m_has_init = true;
    }

    /// <summary>
    /// Does nothing until m_has_init is set. Action types 3 and 4 start one camera move. Types 0 to
    /// 2 rebuild the highlight on every frame while the target exists and is active, and hide it
    /// otherwise. Other types draw nothing.
    /// </summary>
    void Update()
    {
        if (m_has_init == false)
            return;

        switch (m_guide_step.m_action_type)
        {
            // move camera，因为位置没有计算好，所以还不能初始化新手引导
            case 3:
            case 4:

                if (m_set_move == false)
                {
                    StartCoroutine("SetCamaraMove");
                }
                break;
            // 新手引导
            case 0:
            case 1:
            case 2:
                {
                    if (m_cur_target_click_obj != null
                        && m_cur_target_click_obj.active)
                    {
                        {
                            // "uiCamera" selects the UI camera that renders the target. Any other
                            // value is looked up as an object name, and that object must exist and
                            // carry a Camera.
                            if (m_guide_step.m_camera == "uiCamera")
                            {
                                m_render_camera = UICameraManeger.GetInstance().GetUICameraByTrans(m_cur_target_click_obj.transform);
                            }
                            else
                            {
                                m_render_camera = GameObject.Find(m_guide_step.m_camera).transform.GetComponent<Camera>();
                            }
                            m_ui_container["arrow_root"].active = true;
                            m_ui_container["fake_click_button"].active = true;
                            m_ui_container["mask_layer_root"].active = true;
                            // Restarts the mask fade with the tween's own duration and end value
                            // on every frame. The animation curve is read before Begin and written
                            // back after it.
                            TweenAlpha obj = m_ui_container["mask_layer_root"].transform.GetComponent<TweenAlpha>();
                            float duration = obj.duration;
                            float to = obj.to;
                            AnimationCurve animation_curve = obj.animationCurve;
                            TweenAlpha.Begin(m_ui_container["mask_layer_root"].gameObject, duration, to);
                            obj.animationCurve = animation_curve;

                            Bounds bound;
                            bound = new Bounds();
                            //需要相对于指定的父节点计算
                            if (m_cur_target_click_obj.name.EndsWith("]place")
                                || m_guide_step.m_target_click_obj == "MAP_CLICK_OBJECT")
                            {
                                bound = NGUIMath.CalculateRelativeWidgetBounds(m_ui_container[m_cur_target_click_obj]["color_root"]["building"].transform);
                                m_click_screen_pos = m_render_camera.WorldToScreenPoint(m_ui_container[m_cur_target_click_obj]["color_root"]["building"].transform.position);
                                SpriteRenderer spr = m_ui_container[m_cur_target_click_obj]["color_root"]["building"].transform.GetComponent<SpriteRenderer>();
                                if (spr != null)
                                {
                                    bound = spr.sprite.bounds;
                                }
                                else
                                {
                                    bound.size = Vector3.zero;
                                }
                            }
                            else
                            {
                                bound = NGUIMath.CalculateRelativeWidgetBounds(m_cur_target_click_obj.transform);
                                m_click_screen_pos = m_render_camera.WorldToScreenPoint(m_cur_target_click_obj.transform.position);
                            }

                            // Target world position goes to screen pixels through the render
                            // camera, then to UI world space through the UI camera. The fake
                            // button is placed there with z forced to 0.
                            m_ui_camera = UICameraManeger.GetInstance().GetUICamera();
                            m_fake_click_screen_pos = m_ui_camera.ScreenToWorldPoint(m_click_screen_pos);
                            m_ui_container["fake_click_button"].transform.position = new Vector3(m_fake_click_screen_pos.x, m_fake_click_screen_pos.y, 0);

                            // The collider is centered on the bounds. A zero size falls back to a
                            // 150 cube, and the step's border is added on both sides in x and y
                            // only. For example, 100x40 with border 10 becomes 120x60.
                            m_ui_container["fake_click_button"].boxcollider.center = bound.center;
                            if (bound.size == Vector3.zero)
                            {
                                bound.size = Vector3.one * 150;
                            }

                            if (m_guide_step.m_target_border != 0)
                            {
                                bound.size = bound.size + new Vector3((float)m_guide_step.m_target_border, (float)m_guide_step.m_target_border) * 2;
                            }
                            m_ui_container["fake_click_button"].boxcollider.size = bound.size;

                            m_ui_container["fake_click_button"]["button"].transform.localPosition = bound.center;

                            // The highlight size is the bounds divided by a camera's orthographic
                            // size, plus 20. For example, 120x60 with orthographic size 1 gives
                            // 140x80. Scroll-camera steps and the two named building buttons use
                            // the UI camera; all others use the render camera.
                            if (m_guide_step.m_camera.Contains("scroll_camera")  || m_cur_target_click_obj.name == "building_upgrade_btn" || m_cur_target_click_obj.name == "building_function_1_btn")
                            {
                                m_ui_container["fake_click_button"].tex_size = new Vector2(bound.size.x / m_ui_camera.orthographicSize + 20, bound.size.y / m_ui_camera.orthographicSize + 20);
                            }
                            else
                            {
                                m_ui_container["fake_click_button"].tex_size = new Vector2(bound.size.x / m_render_camera.orthographicSize + 20, bound.size.y / m_render_camera.orthographicSize + 20);
                            }

                            if (m_guide_step.m_show_arrow)
                            {
                                m_ui_container["arrow_root"].active = true;
                                SetArrow(m_ui_container["fake_click_button"].transform);
                            }
                            else
                            {
                                m_ui_container["arrow_root"].active = false;
                            }

                            // The mask is placed after the button size is known, because it reads
                            // tex_size from the fake button.
                            SetMaskLayer(m_ui_container["fake_click_button"].transform);
                        }
                    }
                    else
                    {
                        m_ui_container["arrow_root"].active = false;
                        m_ui_container["fake_click_button"].active = false;
                        m_ui_container["mask_layer_root"].active = false;
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// Sets m_set_move first so Update does not start a second move. The target is polled by name
    /// and clamped with CheckCameraPosition. The tween takes the planar distance divided by 1000,
    /// capped at 0.6 seconds and raised to 0.05 when it is zero. For example, a delta of (300,400)
    /// gives 500, so 0.5 seconds, and (600,800) gives 1000, which is capped to 0.6.
    /// </summary>
    private IEnumerator SetCamaraMove()
    {
        m_set_move = true;

        m_cur_target_click_obj = null;
        while (m_cur_target_click_obj == null)
        {
            m_cur_target_click_obj = GameObject.Find(m_guide_step.m_target_click_obj);
            yield return new WaitForSeconds(m_go_find_interval);
        }

        m_sceneCamera = GameObject.Find("scene_camera").transform;
        Vector3 dest_camera_pos = m_cur_target_click_obj.transform.position;

        FreeMapCamera scene_camera = m_sceneCamera.GetComponent<FreeMapCamera>();
        dest_camera_pos = scene_camera.CheckCameraPosition(dest_camera_pos);

        Vector3 dest_camera_local_pos = m_sceneCamera.parent.InverseTransformPoint(dest_camera_pos);//全部转换为局部坐标

        float delta_x = Mathf.Abs(dest_camera_local_pos.x - m_sceneCamera.localPosition.x);
        float delta_y = Mathf.Abs(dest_camera_local_pos.y - m_sceneCamera.localPosition.y);
        float delta_len = Mathf.Sqrt(Mathf.Pow(delta_x, 2) + Mathf.Pow(delta_y, 2));
        float delay_time = delta_len / 1000;
        if (delay_time > 0.6f)
        {
            delay_time = 0.6f;
        }
        if (delay_time == 0)
        {
            delay_time = 0.05f;
        }
        // Target x and y are truncated to whole units, and the camera keeps its current z.
        TweenPosition twps = TweenPosition.Begin(m_sceneCamera.gameObject, delay_time, new Vector3((int)dest_camera_local_pos.x, (int)dest_camera_local_pos.y, m_sceneCamera.localPosition.z));
        EventDelegate.Set(twps.onFinished, MoveCameraCallBack);

        yield break;
    }

    /// <summary>
    /// Runs when the tween finishes. It clears the guard, then moves on, so a camera step ends only
    /// after the pan completes.
    /// </summary>
    private void MoveCameraCallBack()
    {
        m_set_move = false;
        MoveToNextStep();
    }

    /// <summary>
    /// 设置箭头位置
    /// </summary>
    private void SetArrow(Transform trans)
    {
        Vector3 obj_pos = m_ui_container["fake_click_button"].transform.localPosition + m_ui_container["fake_click_button"]["button"].transform.localPosition;
        Vector3 tex_size = (Vector3)m_ui_container["fake_click_button"].tex_size;

        UIRoot ui_root = NGUITools.FindInParents<UIRoot>(this.gameObject);
        float width_half = (ui_root.manualHeight * Screen.width / Screen.height) / 2;
        float height_half = ui_root.manualHeight / 2;

        // 执行引导的时候去寻找最合适的箭头方向
        if (m_guide_step.m_action_type == 0
            || m_guide_step.m_action_type == 2
            || m_guide_step.m_action_type == 1
            )
        {
            bool set_arrow_flag = false;
            float arraw_space = 110;
            int loop_count = 4;
            // Tries up to four sides in the order right, below, left, above, starting from the
            // configured direction (the iPad value on iPad). A side is accepted when a point two
            // arrow spaces (220) past the highlight edge stays inside the half extents. The arrow
            // is then placed one space (110) past that edge and rotated to point back at it.
            int arrow_direction = Util.IsIpad() ? m_guide_step.m_ipad_arrow_direction : m_guide_step.m_arrow_direction;
            for (int i = loop_count; i > 0 && set_arrow_flag == false; i--)
            {
                // Example: obj_pos.x 400, width 100 and width_half 568 give 400+50+220=670 for the
                // right side. That is beyond 568, so the next direction, below, is tried. A
                // negative direction gives a negative remainder that matches no case until the
                // increments reach 0. If no side fits, the arrow keeps its previous placement.
                switch ((arrow_direction) % 4)
                {
                    //在当前按钮的右方
                    case 0:
                        float pos_x = obj_pos.x + tex_size.x / 2 + arraw_space * 2;
                        if (pos_x < width_half)
                        {
                            m_ui_container["arrow_root"].transform.localPosition = new Vector3(obj_pos.x + tex_size.x / 2 + arraw_space, obj_pos.y, 0);
                            m_ui_container["arrow_root"].transform.eulerAngles = new Vector3(0, 0, -90);
                            set_arrow_flag = true;
                        }
                        break;
                    //在当前按钮的下方
                    case 1:
                        float pos_y = obj_pos.y - tex_size.y / 2 - arraw_space * 2;
                        if (pos_y > -height_half)
                        {
                            m_ui_container["arrow_root"].transform.localPosition = new Vector3(obj_pos.x, obj_pos.y - tex_size.y / 2 - arraw_space, 0);
                            m_ui_container["arrow_root"].transform.eulerAngles = new Vector3(0, 0, 180);
                            set_arrow_flag = true;
                        }
                        break;
                    //在当前按钮的左方
                    case 2:
                        float pos_x1 = obj_pos.x - tex_size.x / 2 - arraw_space * 2;
                        if (pos_x1 > -width_half)
                        {
                            m_ui_container["arrow_root"].transform.localPosition = new Vector3(obj_pos.x - tex_size.x / 2 - arraw_space, obj_pos.y, 0);
                            m_ui_container["arrow_root"].transform.eulerAngles = new Vector3(180, 0, 90);
                            set_arrow_flag = true;
                        }
                        break;
                    //在当前按钮的上方
                    case 3:
                        float pox_y1 = obj_pos.y + tex_size.y / 2 + arraw_space * 2;
                        if (pox_y1 < height_half)
                        {
                            m_ui_container["arrow_root"].transform.localPosition = new Vector3(obj_pos.x, obj_pos.y + tex_size.y / 2 + arraw_space, 0);
                            m_ui_container["arrow_root"].transform.eulerAngles = new Vector3(0, 0, 0);
                            set_arrow_flag = true;
                        }
                        break;
                }
                arrow_direction++;
            }
        }
    }

    /// <summary>
    /// Surrounds the highlight with mask pieces, leaving a gap of 85 units beyond half the
    /// highlight size. For example, tex_size 140x80 gives halves of 70+85=155 and 40+85=125, since
    /// each half is rounded by adding 0.5 and truncating.
    /// </summary>
    private void SetMaskLayer(Transform trans)
    {
        Vector3 obj_pos = m_ui_container["fake_click_button"].transform.localPosition + m_ui_container["fake_click_button"]["button"].transform.localPosition;
        Vector3 tex_size = (Vector3)m_ui_container["fake_click_button"].tex_size;

        int pos_x = (int)obj_pos.x;
        int pos_y = (int)obj_pos.y;
        int half_tex_size_x = (int)(tex_size.x / 2 + 0.5) + 85;
        int half_tex_size_y = (int)(tex_size.y / 2 + 0.5) + 85;

        //左边裁剪部分
        m_ui_container["left_mask_layer"].transform.localPosition = new Vector3(pos_x - half_tex_size_x, 0);

        //右边遮挡部分
        m_ui_container["right_mask_layer"].transform.localPosition = new Vector3(pos_x + half_tex_size_x, 0);

        //上边裁剪部分
        m_ui_container["top_mask_layer"].transform.localPosition = new Vector3(pos_x - half_tex_size_x, pos_y + half_tex_size_y);
        // Top and bottom pieces start at the gap's left edge and span its full width of
        // 2*half_tex_size_x. They keep their existing height.
        m_ui_container["top_mask_layer"].tex_size = new Vector2(2 * half_tex_size_x, m_ui_container["top_mask_layer"].tex_size.y);

        //下边裁剪部分
        m_ui_container["bottom_mask_layer"].transform.localPosition = new Vector3(pos_x - half_tex_size_x, pos_y - half_tex_size_y);
        m_ui_container["bottom_mask_layer"].tex_size = new Vector2(2 * half_tex_size_x, m_ui_container["bottom_mask_layer"].tex_size.y);

        m_ui_container["center_mask_layer"].transform.localPosition = new Vector3(pos_x - half_tex_size_x, pos_y + half_tex_size_y);
        // The center piece covers exactly the gap rectangle, starting from its top-left corner.
        m_ui_container["center_mask_layer"].tex_size = new Vector2(2 * half_tex_size_x, 2 * half_tex_size_y);
    }

    /// <summary>
    /// 将目标item移动到当前容器中间,保证横向不滑动
    /// </summary>
    public void LookAtVertical(GameObject scroll_view_camera, Transform target_trans)
    {
        // Moves the scroll camera to the target's world y while keeping its x and z, so only
        // vertical scrolling happens.
        Vector3 camera_pos = scroll_view_camera.transform.position;
        scroll_view_camera.transform.position = new Vector3(camera_pos.x, target_trans.position.y, camera_pos.z);
       
        // The camera must carry a UIDraggableCamera. A SpringPosition is optional; when present it
        // is disabled so it cannot move the camera away from the new position.
        UIDraggableCamera dc = scroll_view_camera.GetComponent<UIDraggableCamera>();
        SpringPosition sp = scroll_view_camera.GetComponent<SpringPosition>();
        if (sp != null)
        {
            sp.enabled = false;
        }

        //把最远的点限制在摄像机移动的范围之内
        dc.CalculateBounds();
        dc.ConstrainToBounds(true);
    }

    /// <summary>
    /// Passes the message name and parameters straight to MsgManager.Broadcast.
    /// </summary>
    private void PreviewIndex(string msg, Hashtable param)
    {
        MsgManager.Broadcast(msg, param);
    }
}
