/*
 * Shows a popup over a tapped building on the free map, with its name and, for normal buildings, a
 * ring of upgrade and function buttons. view_open looks up the building by position, pans the
 * scene camera so the popup fits a screen band, shows a mask, lays out the buttons in
 * SetStatusInfo, then reveals them in timed steps via Invoke. After DelayCloseMask sets
 * m_window_opened, LateUpdate keeps the popup pinned over the building's scale_root. It syncs the
 * UI camera zoom to the scene camera. A touch that starts elsewhere on the UI closes it through a
 * broadcast, unless opening or a guide is running.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

//建筑块弹出按钮界面
public class BuildingBlockPopView : WindowBaseView
{
    /// <summary>
    /// Values compared with BuildingDetail.m_type: normal buildings get function buttons, a camera
    /// pan and sounds, while decorations get only a name label and close themselves after 3
    /// seconds.
    /// </summary>
    private const int BUILDING_TYPE_NORMAL = 0;
    private const int BUILDING_TYPE_DECORATION = 2;

    /// <summary>
    /// Building ids that SetStatusInfo treats specially, either showing a badge count on a slot or
    /// swapping a slot to its fake_status variant.
    /// </summary>
    private const int BUILDING_ID_TRADE = 29;
    private const int BUILDING_ID_CONSULATE = 35;
    private const int BUILDING_ID_ASSET_MAP = 41;
    private const int BUILDING_ID_CREATURE = 62;
    private const int BUILDING_ID_DRAGON_TRIAL_NEST = 63;
    private const int BUILDING_ID_MEDICAMENT = 65;

    /// <summary>
    /// Camera of this window's UI layer, set in view_open. Update ignores touches until it is
    /// non-null.
    /// </summary>
    private Camera m_cur_camera = null;
    private Camera m_scene_camera = null;
    /// <summary>
    /// Set true only by DelayCloseMask and cleared by view_close. It gates the per-frame following
    /// in LateUpdate and the closing sound.
    /// </summary>
    private bool m_window_opened = false;
    /// <summary>
    /// True for the whole of view_open, including the camera pan and the 0.5 s button reveal.
    /// CloseWindow ignores touches while it is set.
    /// </summary>
    private bool m_window_opening = false;
    /// <summary>
    /// Bitmask of the UI camera layers, built once in view_init and used by CloseWindow.
    /// </summary>
    private int m_ui_mask = 0;
    /// <summary>
    /// After view_open this holds the building's scale_root child, not the building root, and the
    /// popup tracks its screen position.
    /// </summary>
    private Transform m_scene_trans = null;
    /// <summary>
    /// Ratio of the 1334 reference height to the UIRoot's active height, used to match the UI
    /// camera's zoom to the scene camera's.
    /// </summary>
    private float m_scale_factor = 1.0f;
    /// <summary>
    /// Screen band the popup must fit in: full width, from 25% of screen height up to 80%. For a
    /// 1334-pixel-high screen that is y 333.5 to 1067.2. It is fixed at init time.
    /// </summary>
    private Rect m_constraint_rect = new Rect();
    /// <summary>
    /// Popup bounds in screen pixels, rebuilt on each open from the four bound_* markers.
    /// </summary>
    private Rect m_winow_rect = new Rect();
    /// <summary>
    /// Building currently shown. It is replaced on each open and read again by view_close for the
    /// type check.
    /// </summary>
    private BuildingDetail m_bd = new BuildingDetail();

    public BuildingBlockPopView()
        : base()
    {
    }

    //初始化
    public override void view_init(Hashtable hash_param)
    { 
        base.view_init(hash_param);

        m_ui_container.Prepare(new string[] { "building_information_btn", "building_move_btn", 
            "building_upgrade_btn",
            "building_function_1_btn", "building_function_2_btn",
            "pop_root",
            "common_page", "building_info_root",
            "bound_top",
            "bound_bottom",
            "bound_left",
            "bound_right"});

        window_depth = 2;

        //过滤摄像机层掩码
        m_ui_mask = 0;

        // Sets one bit per layer from CAMERA_BEGIN_LAYER up to, but not including,
        // CAMERA_END_LAYER. For example, layers 8 to 10 give 0x700.
        for (int i = UICameraManeger.CAMERA_BEGIN_LAYER; i < UICameraManeger.CAMERA_END_LAYER; ++ i)
        {
            m_ui_mask = (1 << i) | m_ui_mask;
        }

        m_constraint_rect.Set(0, Screen.height * 0.25f, Screen.width, Screen.height * 0.55f);

        UIRoot ui_root = Util.FindInParents<UIRoot>(gameObject);

        // For example, an active height of 750 gives about 1.779. UpdateCameraPosition multiplies
        // the zoom ratio by this.
        m_scale_factor = 1334.0f / (float)ui_root.activeHeight;
    }

    //打开界面
    public override IEnumerator view_open(Hashtable hash_param)
    { 
        //建筑位置
        int building_pos = (int)hash_param["building_pos"];

        // Everything below branches on this detail's m_type and m_id.
        m_bd = BuildingModel.GetBuildingDetailByPos(building_pos);

        // Set before the first yield so touches during the pan and the button reveal cannot close
        // the popup.
        m_window_opening = true;

        // Drops a pending 3-second auto-close from an earlier decoration popup so it cannot close
        // this new one.
        CancelInvoke("DisappearName");

        if (m_bd.m_type == BUILDING_TYPE_NORMAL)
        {
            // Normal buildings start with every child of the window root hidden, while other types
            // only hide function_root.
            Util.SetActiveChildren(m_trans.gameObject, false);
        }
        else
        {
            m_ui_container["function_root"].active = false;
        }

        //场景摄像机
        GameObject scene_go = GameObject.Find("FreeMap_scene");

        // The scene camera is found under the FreeMap_scene object, looked up by name each time
        // the popup opens.
        m_scene_camera = m_ui_container[scene_go]["scene_camera"].transform.GetComponent<Camera>();

        List<string> building_lb_list = (List<string>)hash_param["building_lb_list"];

        m_scene_trans = (Transform)hash_param["building_trans"];

        // Read from the building root before m_scene_trans is replaced by its scale_root child on
        // the next line.
        FreeObjHandle scene_handle = m_scene_trans.GetComponent<FreeObjHandle>();

        m_scene_trans = m_ui_container[m_scene_trans]["scale_root"].transform;    

        //界面层级摄像机;
        m_cur_camera = m_camera_obj.m_camera.GetComponent<Camera>();

        //进行边界检查
        m_winow_rect.x = m_cur_camera.WorldToScreenPoint(m_ui_container["bound_left"].transform.position).x;
        // The rect's size comes from the bound markers as seen by the UI camera: x from left, y
        // from bottom, width as right minus left, height as top minus bottom.
        m_winow_rect.y = m_cur_camera.WorldToScreenPoint(m_ui_container["bound_bottom"].transform.position).y;
        m_winow_rect.width = m_cur_camera.WorldToScreenPoint(m_ui_container["bound_right"].transform.position).x - m_winow_rect.x;
        m_winow_rect.height = m_cur_camera.WorldToScreenPoint(m_ui_container["bound_top"].transform.position).y - m_winow_rect.y;

        bool need_move = false;
        Vector3 screen_offset_len = new Vector3();

        // Only the size is kept. Recentring on the building's scene-camera screen position
        // predicts where the popup will sit.
        m_winow_rect.center = m_scene_camera.WorldToScreenPoint(m_scene_trans.position);

        // Top is checked before bottom, so a popup taller than the band is only pulled down.
        // Example: band top 1067 and popup top 1200 give offset.y = -133.
        if (m_winow_rect.yMax > m_constraint_rect.yMax)
        {
            screen_offset_len.y = m_constraint_rect.yMax - m_winow_rect.yMax;
            need_move = true;
        }
        else if (m_winow_rect.yMin < m_constraint_rect.yMin)
        {
            screen_offset_len.y = m_constraint_rect.yMin - m_winow_rect.yMin;
            need_move = true;
        }

        // Left is checked before right, in the same way as the vertical check.
        if (m_winow_rect.xMin < m_constraint_rect.xMin)
        {
            screen_offset_len.x = m_constraint_rect.xMin - m_winow_rect.xMin;
            need_move = true;
        }
        else if (m_winow_rect.xMax > m_constraint_rect.xMax)
        {
            screen_offset_len.x = m_constraint_rect.xMax - m_winow_rect.xMax;
            need_move = true;
        }

        Hashtable mask_hash = new Hashtable();
        mask_hash.Add("status", 1);
        // The mask is opened before any pan and closed 0.15 s after the popup is placed, by
        // DelayCloseMask.
        MsgManager.Broadcast(MsgHelper.Action("Mask", "action_open"), mask_hash);

        //相互重叠 移动到一边;
        if (need_move && m_bd.m_type == BUILDING_TYPE_NORMAL)
        {
            // Subtracting the world point of the screen origin turns a screen-space offset into a
            // world-space delta, independent of where the camera currently is.
            Vector3 offset_pos = m_scene_camera.ScreenToWorldPoint(screen_offset_len) - m_scene_camera.ScreenToWorldPoint(Vector3.zero);

            // Moving content by +offset on screen means moving the camera by -offset.
            Vector3 tar_pos = m_scene_camera.transform.position - offset_pos;

            // The map bounds may shorten the move, so the popup can still end partly outside the
            // band.
            tar_pos = m_scene_camera.GetComponent<FreeMapCamera>().ConstrainBounds(tar_pos);

            // Pans at 700 pixels per second, capped at 0.3 s. An offset of 133 px takes 0.19 s,
            // and 300 px would take 0.43 s, clamped to 0.3 s.
            float duration = screen_offset_len.magnitude / 700.0f;

            duration = duration > 0.3f ? 0.3f : duration;

            // Stops any running camera tween so two moves do not fight.
            m_scene_camera.transform.DOKill();

            m_scene_camera.transform.DOMove(tar_pos, duration).SetEase(Ease.Linear);

            // Waits for the pan to finish so the popup is placed from the camera's final position.
            yield return new WaitForSeconds(duration);
        }

        if (scene_handle != null && m_bd.m_type == BUILDING_TYPE_NORMAL)
        {
            scene_handle.SetExpandMenu(true);
            MusicManager.Play(Enum_Music.Click_Building_2.ToString(), true);
        }

        // Places the popup once before showing it. LateUpdate takes over after DelayCloseMask
        // runs.
        UpdateCameraPosition();

        m_ui_container[m_trans].active = true;

        Invoke("DelayCloseMask", 0.15f);

        #region 设置建筑信息

        // Runs after the root is made active.
        SetStatusInfo(building_lb_list, m_bd);

        if (m_bd.m_type == BUILDING_TYPE_NORMAL)
        {
            // Resets every button to Normal, in case one was left pressed or hovered from the last
            // opening.
            UIButton[] btns = m_trans.GetComponentsInChildren<UIButton>();

            for (int i = 0; i < btns.Length; ++i)
            {
                btns[i].SetState(UIButtonColor.State.Normal, true);
            }

            // Dims every slot of both the 4-slot and 5-slot layouts to 0.01. DelayOpenBtn1 to
            // DelayOpenBtn5 restore them highest slot first, each step pairing slot k of
            // function_4_root with slot k+1 of function_5_root.
            m_ui_container["function_4_root"]["root_4"].panel.alpha = 0.01f;
            m_ui_container["function_5_root"]["root_5"].panel.alpha = 0.01f;

            m_ui_container["function_4_root"]["root_3"].panel.alpha = 0.01f;
            m_ui_container["function_5_root"]["root_4"].panel.alpha = 0.01f;

            m_ui_container["function_4_root"]["root_2"].panel.alpha = 0.01f;
            m_ui_container["function_5_root"]["root_3"].panel.alpha = 0.01f;

            m_ui_container["function_4_root"]["root_1"].panel.alpha = 0.01f;
            m_ui_container["function_5_root"]["root_2"].panel.alpha = 0.01f;

            m_ui_container["function_5_root"]["root_1"].panel.alpha = 0.01f;

            // Cancels reveals still pending from a previous opening so they cannot fire twice or
            // out of order.
            CancelInvoke("DelayOpenBtn1");
            CancelInvoke("DelayOpenBtn2");
            CancelInvoke("DelayOpenBtn3");
            CancelInvoke("DelayOpenBtn4");
            CancelInvoke("DelayOpenBtn5");

            // Reveal steps fire 0.05 s apart, from 0.2 s to 0.4 s.
            Invoke("DelayOpenBtn1", 0.2f);
            Invoke("DelayOpenBtn2", 0.25f);
            Invoke("DelayOpenBtn3", 0.3f);
            Invoke("DelayOpenBtn4", 0.35f);
            Invoke("DelayOpenBtn5", 0.4f);

            // Keeps m_window_opening true until after the last reveal at 0.4 s.
            yield return new WaitForSeconds(0.5f);
        }
        else if (m_bd.m_type == BUILDING_TYPE_DECORATION)
        {
            // Decorations close themselves after 3 s unless another open cancels this first.
            Invoke("DisappearName", 3.0f);
        }

        #endregion

        m_window_opening = false;

        yield break;
    }

    //消失名字;
    private void DisappearName()
    {
        // click_btn = true tells view_close not to play the closing sound.
        Hashtable building_block_hash = new Hashtable();
        building_block_hash.Add("click_btn", true);
        MsgManager.Broadcast(MsgHelper.Action("BuildingBlockPop", "action_close"), building_block_hash);
    }

    //延时关闭掩盖;
    private void DelayCloseMask()
    {
        //关闭掩码
        MsgManager.Broadcast(MsgHelper.Action("Mask", "action_close"), null);

        // From here LateUpdate follows the building every frame, and view_close may play its
        // sound.
        m_window_opened = true;
    }

    //延时打开按钮;
    private void DelayOpenBtn1()
    {
        // First reveal step: the last slot of each layout.
        m_ui_container["function_4_root"]["root_4"].panel.alpha = 1.0f;
        m_ui_container["function_5_root"]["root_5"].panel.alpha = 1.0f;

        PlayAnim(new List<Transform>() { m_ui_container["function_4_root"]["root_4"].transform, m_ui_container["function_5_root"]["root_5"].transform });
    }

    private void DelayOpenBtn2()
    {
        m_ui_container["function_4_root"]["root_3"].panel.alpha = 1.0f;
        m_ui_container["function_5_root"]["root_4"].panel.alpha = 1.0f;

        PlayAnim(new List<Transform>() { m_ui_container["function_4_root"]["root_3"].transform, m_ui_container["function_5_root"]["root_4"].transform });
    }

    private void DelayOpenBtn3()
    {
        m_ui_container["function_4_root"]["root_2"].panel.alpha = 1.0f;
        m_ui_container["function_5_root"]["root_3"].panel.alpha = 1.0f;

        PlayAnim(new List<Transform>() { m_ui_container["function_4_root"]["root_2"].transform, m_ui_container["function_5_root"]["root_3"].transform });
    }

    private void DelayOpenBtn4()
    {
        m_ui_container["function_4_root"]["root_1"].panel.alpha = 1.0f;
        m_ui_container["function_5_root"]["root_2"].panel.alpha = 1.0f;

        PlayAnim(new List<Transform>() { m_ui_container["function_4_root"]["root_1"].transform, m_ui_container["function_5_root"]["root_2"].transform });
    }

    private void DelayOpenBtn5()
    {
        // Only the 5-slot layout has a fifth slot, so this step shows a single root.
        m_ui_container["function_5_root"]["root_1"].panel.alpha = 1.0f;

        PlayAnim(new List<Transform>() { m_ui_container["function_5_root"]["root_1"].transform});
    }

    //界面出现延迟动画;
    private void PlayAnim(List<Transform> trans_root_list)
    {
        // Gathers the tweeners of every given root, then restarts each from its start so a
        // reopened popup replays the animation.
        List<UITweener> tweeners = new List<UITweener>();

        foreach (Transform root in trans_root_list)
        {
            tweeners.AddRange(root.GetComponentsInChildren<UITweener>());
        }

        foreach (UITweener tw in tweeners)
        {
            tw.ResetToBeginning();

            tw.PlayForward();
        }
    }

    private void LateUpdate()
    {
        // Following only starts once DelayCloseMask has run, so it does not run during the pan or
        // the first 0.15 s.
        if (m_window_opened)
        {
            UpdateCameraPosition();
        }
    }

    //更新摄像机
    private void UpdateCameraPosition()
    {
        if (m_scene_trans != null && m_scene_camera != null)
        {
            // The UI zoom tracks the scene zoom relative to the scene camera's start size. At
            // start size with a factor of 1.779, the UI size is 1.779.
            m_cur_camera.orthographicSize = m_scene_camera.orthographicSize / FreeMapCamera.m_camera_start_size * m_scale_factor;

            // Screen position from the scene camera, mapped back to world space through the UI
            // camera, keeps common_page over the building.
            Vector3 screen_pos = m_scene_camera.WorldToScreenPoint(m_scene_trans.position);

            m_ui_container["common_page"].transform.position = m_cur_camera.ScreenToWorldPoint(screen_pos);
        }
        else
        {
            // If the building or the scene camera is gone, the popup asks to be closed instead.
            MsgManager.Broadcast(MsgHelper.Action("BuildingBlockPop", "action_close"), null);
        }
    }

    //设置建筑信息
    #region SetStatusInfo

    //设置状态信息
    private void SetStatusInfo(List<string> building_lb_list, BuildingDetail bd)
    {
        BuildingAttribute attr = BuildingModel.GetBuildingAttribute(bd.m_id);

        m_ui_container["common_page"]["building_name_desc"].text = bd.m_name;

        if (!Const.IS_RELEASE)
        {
            // Non-release builds show "position id : building id" for debugging.
            m_ui_container["common_page"]["debug_desc"].text = bd.m_pos_id + " : " + bd.m_id;
        }
        else
        {
            m_ui_container["common_page"]["debug_desc"].active = false;
        }

        //装饰信息;
        if (bd.m_type == BUILDING_TYPE_DECORATION)
        {
            m_ui_container["common_page"]["building_info_root"]["building_name_desc"].labelStyle = LabelStyle.DecorationPop;
            m_ui_container["common_page"]["building_info_root"]["name_bg"].active = false;

            // The four branches cover every size. As size grows, pop_root is lowered and the info
            // root raised, so the label clears taller art.
            if (attr.m_size <= 3)
            {
                m_ui_container["pop_root"].transform.localPosition = new Vector3(0.0f, 120.0f, 0.0f);
                m_ui_container["building_info_root"].transform.localPosition = new Vector3(0.0f, 0.0f);
            }
            else if (attr.m_size == 4)
            {
                m_ui_container["pop_root"].transform.localPosition = new Vector3(0.0f, 90.0f, 0.0f);
                m_ui_container["building_info_root"].transform.localPosition = new Vector3(0.0f, 40.0f, 0.0f);
            }
            else if (attr.m_size == 5)
            {
                m_ui_container["pop_root"].transform.localPosition = new Vector3(0.0f, 60.0f, 0.0f);
                m_ui_container["building_info_root"].transform.localPosition = new Vector3(0.0f, 100.0f, 0.0f);
            }
            else if (attr.m_size >= 6)
            {
                m_ui_container["pop_root"].transform.localPosition = new Vector3(0.0f, 25.0f, 0.0f);
                m_ui_container["building_info_root"].transform.localPosition = new Vector3(0.0f, 190.0f, 0.0f);
            }

            // Decorations never show function buttons.
            m_ui_container["function_root"].active = false;
        }
        //建筑信息;
        else if (bd.m_type == BUILDING_TYPE_NORMAL)
        {
            m_ui_container["common_page"]["building_info_root"]["building_name_desc"].labelStyle = LabelStyle.BuildingPop;
            UiUtil.SetBackgroundSize(m_ui_container["common_page"]["building_info_root"]["building_name_desc"].transform, 
                                     m_ui_container["common_page"]["building_info_root"]["name_bg"].transform,
                                     new Vector2(80.0f, 43.0f));

            //建筑按钮个数;
            int building_lb_count = building_lb_list.Count;

            // Slots present besides the function buttons: an upgrade slot (only for leveled
            // buildings) plus two fixed trailing slots.
            int def_count = (attr.m_without_level) ? 2 : 3;

            //下标
            int cur_index = building_lb_count + def_count;

            // Layout chosen by total slot count. Example: a leveled building with 2 labels gives 2
            // + 3 = 5, so function_5_root. root_1 is upgrade, root_2 and root_3 are functions, and
            // root_4 and root_5 are the trailing slots.
            string cur_root = "function_" + cur_index + "_root";

            m_ui_container[cur_root].SetTab();

            int current_grid = 1;

            if (!attr.m_without_level)
            {
                UITransform function_status = null;

                // A placeholder is used at top level (unless build status is 2), at level 0, or
                // for the creature building while the dragon is locked.
                if ((bd.m_top_level <= bd.m_level && bd.m_build_status != 2) || bd.m_level == 0)
                {
                    function_status = m_ui_container[cur_root]["root_1"]["fake_status"];
                    function_status.SetTab();
                }
                else if (bd.m_id == BUILDING_ID_CREATURE && !DragonModel.IsSelfDragonUnlock())
                {
                    function_status = m_ui_container[cur_root]["root_1"]["fake_status"];
                    function_status.SetTab();
                }
                else
                {
                    function_status = m_ui_container[cur_root]["root_1"]["function_status"];
                    // Renames the real upgrade button to match building_upgrade_btn, registered in
                    // view_init. The badge and red tip are hidden.
                    function_status.transform.GetChild(0).name = "building_upgrade_btn";
                    function_status.SetTab();
                    function_status["num_root"].active = false;
                    function_status["red_tip_root"].active = false;
                }

                // The label id depends only on whether the level has reached top level.
                function_status.text = DocmData.GetLabel((bd.m_top_level <= bd.m_level) ? 16035 : 16034);
                function_status["icon"].icon = DataUtil.GetIconName(ICON_TYPE.MAIN_SCENE_POP, "1000-1");

                current_grid++;
            }

            int icon_root_grid = cur_index - 1;

            int icon_root_id = 2;

            // Always sets exactly the last two slots, cur_index-1 and cur_index, to icons 1000-2
            // and 1000-3.
            while (icon_root_grid <= cur_index)
            {
                m_ui_container[cur_root]["root_" + icon_root_grid]["icon"].icon = DataUtil.GetIconName(ICON_TYPE.MAIN_SCENE_POP, "1000-" + icon_root_id);
                icon_root_grid++;
                icon_root_id++;
            }

            //建筑block子按钮布局
            if (attr.m_size == 3)
            {
                // Sizes 3, 4 and 7 have their own offsets. Every other size, including 5 and 6,
                // uses the fallback branch.
                m_ui_container["pop_root"].transform.localPosition = new Vector3(0.0f, 120.0f, 0.0f);
                m_ui_container["building_info_root"].transform.localPosition = new Vector3(0.0f, 0.0f);
            }
            else if (attr.m_size == 4)
            {
                m_ui_container["pop_root"].transform.localPosition = new Vector3(0.0f, 90.0f, 0.0f);
                m_ui_container["building_info_root"].transform.localPosition = new Vector3(0.0f, 40.0f, 0.0f);
            }
            else if (attr.m_size == 7)
            {
                m_ui_container["pop_root"].transform.localPosition = new Vector3(0.0f, 25.0f, 0.0f);
                m_ui_container["building_info_root"].transform.localPosition = new Vector3(0.0f, 190.0f, 0.0f);
            }
            else
            {
                m_ui_container["pop_root"].transform.localPosition = new Vector3(0.0f, 60.0f, 0.0f);
                m_ui_container["building_info_root"].transform.localPosition = new Vector3(0.0f, 100.0f, 0.0f);
            }

            //建筑按钮;
            for (int i = 0; i < building_lb_count; ++ i)
            {
                // Each function button defaults to a real button with no badge. Per-building rules
                // below may set a badge count or switch to the placeholder, keyed on the slot
                // number.
                string func_btn = "function_status";

                int num = 0;

                if (bd.m_id == BUILDING_ID_DRAGON_TRIAL_NEST)
                {
                    // The regular-gift slot becomes a placeholder when no regular gift is
                    // available.
                    if (current_grid == 3)
                    {
                        if (!DragonTrialModel.GetRegularGiftData().m_have_regular_gift)
                        {
                            func_btn = "fake_status";
                        }
                    }
                    else if (current_grid == 2)
                    {
                        DragonTrialBaseInfo trial_info = DragonTrialModel.GetDragonTrialBaseInfo();

                        if (trial_info.m_dragon_trial_status == 2 && trial_info.m_player_has_dragon)
                        {
                            // Badge shows the owned count of item 836, only when trial status is 2
                            // and the player has a dragon.
                            num = ItemModel.GetItemOwn(836);
                        }
                    }
                }
                else if (bd.m_id == BUILDING_ID_ASSET_MAP)
                {
                    if (current_grid == 2)
                    {
                        // The scroll count is shown only when the FORGE_SCROLL_NUM config flag is
                        // on.
                        num = ConfigUtil.GetBoolField(ConfigType.FORGE_SCROLL_NUM) ? EquipmentModel.GetOwnSrollsNum() : 0;
                    }
                }
                else if (bd.m_id == BUILDING_ID_MEDICAMENT)
                {
                    if (current_grid == 2)
                    {
                        num = MedicamentModel.GetCanCollectMonterCoreNum(); ;
                    }
                }
                else if (bd.m_id == BUILDING_ID_CONSULATE)
                {
                    if (current_grid == 2)
                    {
                        num = ConsulateModel.GetReinforceList().Count; ;
                    }
                }
                else if (bd.m_id == BUILDING_ID_CREATURE)
                {
                    if (current_grid == 3)
                    {
                        if (DragonModel.IsSelfDragonUnlock())
                        {
                            num = UserData.GetDragonRemainPoint() + UserData.GetMonsterRemainPoint();
                        }
                        else
                        {
                            func_btn = "fake_status";
                        }
                    }
                }
                else if (bd.m_id == BUILDING_ID_TRADE)
                {
                    if (current_grid == 3)
                    {
                        if (!TradeFairModel.CanEnterTradeFair())
                        {
                            func_btn = "fake_status";
                        }
                    }
                }

                // Level 0 forces a placeholder for every function button, overriding the checks
                // above.
                if (bd.m_level == 0)
                {
                    func_btn = "fake_status";
                }

                UITransform function = m_ui_container[cur_root]["root_" + current_grid][func_btn];

                function.SetTab();

                // Names the button building_function_N_btn, with N counting from 1. For example, i
                // = 0 gives building_function_1_btn.
                function.transform.GetChild(0).name = "building_function_" + (i + 1) + "_btn";

                function.text = building_lb_list[i];

                // The icon key is the building's function type plus the 1-based button index, for
                // example "4-1".
                function["icon"].icon = DataUtil.GetIconName(ICON_TYPE.MAIN_SCENE_POP, bd.m_function_type + "-" + (i + 1));

                // Badges and red tips are only touched on real buttons, not placeholders.
                if (func_btn == "function_status")
                {
                    if (num > 0)
                    {
                        function["num_root"]["num_desc"].text = num.ToString();

                        // A narrow background is used for one or two digits and a wide one for
                        // three or more. For example, 99 uses 44 wide and 100 uses 60 wide.
                        if (num < 100)
                        {
                            function["num_root"]["bg"].tex_size = new Vector2(44.0f, 44.0f);
                        }
                        else
                        {
                            function["num_root"]["bg"].tex_size = new Vector2(60.0f, 44.0f);
                        }
                    }
                    else
                    {
                        if (bd.m_id == BUILDING_ID_TRADE)//商店特殊处理上新闪烁;
                        {
                            // The trade building's grid-3 slot gets a red tip when its goods are
                            // updated.
                            if (current_grid == 3 && TradeFairModel.IsMyTradeUpdated())
                            {
                                function["red_tip_root"].active = true;
                            }
                            else
                            {
                                function["red_tip_root"].active = false;
                            }

                            function["num_root"].active = false;
                        }
                        else
                        {
                            function["red_tip_root"].active = false;
                            function["num_root"].active = false;
                        }
                    }
                }

                // Moves to the next slot for the next label.
                current_grid++;
            }
        }

    }


    #endregion

    //关闭界面
    public override IEnumerator view_close(Hashtable hash_param)
    { 
        // The closing sound plays only when the popup had fully opened, for a normal building, and
        // when the close did not come with click_btn true.
        if (m_window_opened)
        {
            bool clk_btn = false;

            if(hash_param.ContainsKey("click_btn"))
            {
                clk_btn = (bool)hash_param["click_btn"];
            }

            if (clk_btn == false && m_bd.m_type == BUILDING_TYPE_NORMAL)
            {
                MusicManager.Play(Enum_Music.Click_Building_2.ToString(), true);
            }
        }

        // Cleared in every case so LateUpdate stops following after close.
        m_window_opened = false;

        m_ui_container[m_trans].active = false;

        yield break;
    }

    //触摸事件
    private void Update()
    {
        if (m_cur_camera != null && Input.touchCount > 0)
        {
            // Only the first touch is checked, and only in the frame it begins.
            TouchPhase touch_phase = Input.GetTouch(0).phase;

            if (touch_phase == TouchPhase.Began)
            {
                CloseWindow(Input.GetTouch(0).position);
            }
        }
    }

    //关闭窗口
    private void CloseWindow(Vector3 pos)
    {
        // Touches are ignored while opening and during either kind of guide.
        if (m_window_opening || GuideModel.IsGuideing() || GuideModel.IsNotForceGuideing())
        {
            return;
        }

        RaycastHit hit;

        Ray ray = m_cur_camera.ScreenPointToRay(pos);

        // A hit on this popup's own layers keeps it open. Otherwise a second ray from the main UI
        // camera tests the remaining UI layers, where XOR keeps the bits set in exactly one of the
        // two masks.
        if (!Physics.Raycast(ray, out hit, Mathf.Infinity, m_cur_camera.cullingMask))
        {
            ray = UICameraManeger.GetInstance().GetUICamera().ScreenPointToRay(pos);

            if (Physics.Raycast(ray, out hit, Mathf.Infinity, m_ui_mask ^ m_cur_camera.cullingMask))
            {
                // Closes only if the second ray hits something. A touch that hits nothing on
                // either ray leaves the popup open.
                MsgManager.Broadcast(MsgHelper.Action("BuildingBlockPop", "action_close"), null);
            }
        }
    }
}
