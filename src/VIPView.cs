/*
 * Runs a VIP window with four pages: a main page (stage card, level icons, progress bar,
 * activation countdown), a per-level detail page listing buffs, and two item pages, one for
 * activating VIP and one for adding points. view_open only broadcasts a VIP action for the
 * requested page, and the view_* methods fill widgets from Hashtable maps. Point and level gains
 * are animated frame by frame: success callbacks store targets in m_cur_point and m_cur_level and
 * raise m_play_ani or m_stage_change_ani, then Update steps m_last_point toward the target.
 * Pending item requests grey the buttons and show one loading object per BUTTON_TYPE.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class VIPView : WindowBaseView
{
    /// <summary>
    /// Optional open/close tween on the window root; when it is missing, view_close hides the root
    /// directly instead.
    /// </summary>
    private UIPlayTween play_tween;
    private TabGroupGameobject m_page_tab_group;
    /// <summary>
    /// VIP expiry in game-time seconds, kept so the repeating UpdateActivingTime countdown can
    /// recompute the remaining time every second.
    /// </summary>
    private long m_activing_end_time;
    private TabGroupGameobject m_active_status_tab_group;
    private ButtonGroupGameobject m_detail_select_icon_btn_group;
    /// <summary>
    /// Two-section layout list (title row plus item root) for the buff list on the detail page; it
    /// is shown when the level is not in the status 1 or 2 plus active case.
    /// </summary>
    private InstantianObjList m_buff_list = new InstantianObjList();
    private string buff_prefab = "vip_detail_list_item";
    private TabGroupGameobject m_buff_item_status_tab_group;
    private InstantianObjList m_footer_empty_buff_list = new InstantianObjList();
    private string empty_buff_prefab = "empty_vip_detail_list_item";
    private float buff_item_height = 40;
    private TabGroupGameobject m_footer_status_tab_group;
    private InstantianObjList m_active_item_list = new InstantianObjList();
    private string active_prefab = "active_item_nomal_list_item";
    private float active_item_height = 145;
    private TabGroupGameobject m_active_item_tab_group;
    private InstantianObjList m_point_item_list = new InstantianObjList();
    private string point_prefab = "point_item_nomal_list_item";
    private float point_item_height = 142;
    private TabGroupGameobject m_point_item_tab_group;
    /// <summary>
    /// Length of the most recently loaded effect animator. Each loadAnimEffect call overwrites it,
    /// and the level-up coroutines time their waits from whatever value it holds.
    /// </summary>
    private float anim_length = 0.0f;
    /// <summary>
    /// Level last drawn on the main or detail header, or -1 when nothing has been drawn since init
    /// or close; -1 suppresses the level-up animation on the next open.
    /// </summary>
    private int m_last_vip_level = -1;
    /// <summary>
    /// Highest and lowest level of the current stage; the icon loops cover min_vip_lv..max_vip_lv
    /// and map each level onto one of ten slots.
    /// </summary>
    private int max_vip_lv = 0;
    private int min_vip_lv = 0;
    private int m_cur_stage = 0;
    /// <summary>
    /// Target point total that the frame-by-frame animations move toward; m_last_point below is the
    /// value currently displayed.
    /// </summary>
    private int m_cur_point = 0;
    private int m_cur_level = 0;
    /// <summary>
    /// Displayed point total. Update adds to it each frame until it equals m_cur_point, and it is
    /// reset to a band base whenever a level boundary is crossed.
    /// </summary>
    private int m_last_point = 0;
    /// <summary>
    /// Set by the add-point success callback so Update animates the add-point progress bar; cleared
    /// when the animation reaches its target.
    /// </summary>
    private bool m_play_ani = false;
    /// <summary>
    /// Set after a stage unlock or a point gain seen on the main page so Update animates the main
    /// stage card's progress bar.
    /// </summary>
    private bool m_stage_change_ani = false;
    // Queue是存储物体的队列，主要是为了后续销毁
    private Queue<GameObject> m_anim_queue = new Queue<GameObject>();
    // 请求类型
    private BUTTON_TYPE m_cur_btn_type;
    /// <summary>
    /// Loading object currently shown per request type; CleanLoadAnim destroys and removes an entry
    /// before a new one is added.
    /// </summary>
    Dictionary<BUTTON_TYPE, GameObject> m_load_list = new Dictionary<BUTTON_TYPE, GameObject>();
    
    private Vector3 m_down_item_position;
    private Vector3 m_up_item_position;
    /// <summary>
    /// Level-up tip payload and its pending flag; the tip is queued only once the progress
    /// animation finishes, then the flag is cleared.
    /// </summary>
    private string m_vip_data;
    private bool m_is_lv_up = false;
    /// <summary>
    /// True while a level-up scale coroutine runs; Update returns early so the progress bar does
    /// not advance during the label pop.
    /// </summary>
    private bool m_is_scale_changing = false;
    /// <summary>
    /// Fraction of a level band filled per second; with 0.6 a full band takes about 1.67 seconds,
    /// whatever its point size.
    /// </summary>
    private const float speed = 0.6f;
    private CameraView m_vip_camera_view = new CameraView();
    /// <summary>
    /// Row transforms filled by the list instantiators and reused each time the buff, active-item
    /// or point-item lists are rebuilt.
    /// </summary>
    private List<Transform> m_buff_child = new List<Transform>();
    private List<Transform> m_active_child = new List<Transform>();
    private List<Transform> m_point_child = new List<Transform>();

    public VIPView()
    {
    }

    /// <summary>
    /// One-time setup: caches named widgets, tab groups and the four scrolling lists, then resets
    /// the level sentinel.
    /// </summary>
    public override void view_init(Hashtable map)
    {
        // Registers the widget names that later m_ui_container["name"] lookups resolve.
        m_ui_container.Prepare(new string[] {
                                   "vip_main_page", "vip_detail_page", "active_page", "add_point_page",
                                   "btn_status_tab_group",
                                   "btn_can_add_point_tab", "btn_can_not_add_point_tab",
                                   "level_icon_root","select_icon_btn_group",
                                   "main_page_title","tomorrow_get_lb","today_get_lb","continous_days_lb","total_points_lb","level_progress_bar_root",
                                   "detail_level_icon_root","detail_select_icon_btn_group",
                                   "vip_detail_tab","footer_empty_tab","footer_not_empty_tab",
                                   "vip_detail_list_panel","vip_detail_list_root",
                                   "empty_vip_detail_list_panel","empty_vip_detail_list_root","footer_status_root",
                                   "detail_vip_not_active_tab","detail_vip_not_reach_tab","detail_vip_empty_tab",
                                   "detail_vip_need_points_desc","detail_vip_not_active_lb","detail_cur_level_lb",
                                   "active_item_nomal_list_panel","active_item_nomal_list_root",
                                   "active_item_nomal_tab_root","active_item_use_tab","active_item_buy_tab",
                                   "active_item_icon", "active_item_title","active_item_desc",
                                   "point_item_nomal_list_panel","point_item_nomal_list_root",
                                   "point_item_nomal_tab_root","point_item_use_tab","point_item_buy_tab",
                                   "point_item_icon", "point_item_title","point_item_desc",
                                   "addpoint_level_progress_bar", "ani_root", "lock_ani_root"});
        play_tween = m_trans.GetComponent<UIPlayTween>();

        m_page_tab_group = m_trans.GetComponent<TabGroupGameobject>();
        m_detail_select_icon_btn_group = m_ui_container["detail_select_icon_btn_group"].transform.GetComponent<ButtonGroupGameobject>();
        m_buff_item_status_tab_group = m_ui_container["vip_detail_tab"].transform.GetComponent<TabGroupGameobject>();

        // 详情页buff物品列表初始化
        GameObject cur_buff_object = (GameObject)ResourceManager.Load(m_item_path + buff_prefab, null);
        List<InstantianObjList.Item> layout_buff_item = new List<InstantianObjList.Item>();
        // The two layout entries are registered in order, title first (height 120) and item root
        // second (height 76); GopInstantiate later addresses them by index 0 and 1.
        layout_buff_item.Add(new InstantianObjList.Item { m_name = "list_title", m_height = 120, m_line_num = 1 });
        layout_buff_item.Add(new InstantianObjList.Item { m_name = "list_item_root", m_height = 76, m_line_num = 1 });
        m_buff_list.Init(m_ui_container["vip_detail_list_panel"].transform, m_ui_container["vip_detail_list_root"].transform, layout_buff_item,
			InstantianObjList.ScrollDirection.Vertical, false, 1);

        GameObject empty_buff_object = (GameObject)ResourceManager.Load(m_item_path + empty_buff_prefab, null);
        List<InstantianObjList.Item> empty_layout_buff_item = new List<InstantianObjList.Item>();
        empty_layout_buff_item.Add(new InstantianObjList.Item { m_name = "empty_list_title", m_height = 120, m_line_num = 1 });
        empty_layout_buff_item.Add(new InstantianObjList.Item { m_name = "empty_tiem_list_root", m_height = 76, m_line_num = 1 });
        m_footer_empty_buff_list.Init(m_ui_container["empty_vip_detail_list_panel"].transform, m_ui_container["empty_vip_detail_list_root"].transform, empty_layout_buff_item,
            InstantianObjList.ScrollDirection.Vertical, false, 1);

        m_footer_status_tab_group = m_ui_container["footer_status_root"].transform.GetComponent<TabGroupGameobject>();

        // 活动道具列表初始化
        GameObject cur_active_object = (GameObject)ResourceManager.Load(m_item_path + active_prefab, null);
        // The active-item and point-item lists use a single prefab with fixed row heights of 145
        // and 142.
        m_active_item_list.Init(m_ui_container["active_item_nomal_list_panel"].transform, m_ui_container["active_item_nomal_list_root"].transform, cur_active_object, active_item_height,
			0, 1, InstantianObjList.ScrollDirection.Vertical, false);

        // 增加点数页物品列表初始化
        GameObject cur_addpoint_object = (GameObject)ResourceManager.Load(m_item_path + point_prefab, null);
        m_point_item_list.Init(m_ui_container["point_item_nomal_list_panel"].transform, m_ui_container["point_item_nomal_list_root"].transform, cur_addpoint_object,
			point_item_height, 0, 1, InstantianObjList.ScrollDirection.Vertical, false);

        m_vip_camera_view.Init(m_ui_container["vip_main_scroll_view"].transform, CameraView.ScrollDirection.Vertical);

        // 调用图集接口设置
        m_ui_container["cur_stage_item"]["cur_stage_bg"].icon = DataUtil.GetIconName(1002, 36);
        m_ui_container["next_stage_item"]["cur_stage_bg"].icon = DataUtil.GetIconName(1002, 36);

        // 初始化为-1
        m_last_vip_level = -1;
    }

    /// <summary>
    /// Shows the window, plays the open tween and broadcasts the VIP action for the requested page;
    /// any unlisted VIP_PAGE value falls back to the main page.
    /// </summary>
    public override IEnumerator view_open(Hashtable map)
    {
        Util.SetActive(m_trans, true);
        if (play_tween != null)
        {
            play_tween.Play(true);
        }

        // Unboxing requires the key: a missing "page_status" gives null, and casting null to an
        // enum throws, so the default branch covers only unknown values.
        VIP_PAGE page_status = (VIP_PAGE)map["page_status"];
        switch (page_status)
        {
            case VIP_PAGE.VIP_MAIN_PAGE:
                MsgManager.Broadcast(MsgHelper.Action("VIP", "action_open_vip_main_page"), null);
                break;
            case VIP_PAGE.VIP_DETAIL_PAGE:
                MsgManager.Broadcast(MsgHelper.Action("VIP", "action_open_vip_detail_page"), null);
                break;
            case VIP_PAGE.ACTIVE_PAGE:
                MsgManager.Broadcast(MsgHelper.Action("VIP", "action_open_active_page"), null);
                break;
            case VIP_PAGE.ADD_POINT_PAGE:
                MsgManager.Broadcast(MsgHelper.Action("VIP", "action_open_add_point_page"), null);
                break;
            default:
                MsgManager.Broadcast(MsgHelper.Action("VIP", "action_open_vip_main_page"), null);
                break;
        }
        yield break;
    }

    /// <summary>
    /// Resets the level sentinel and the scale-pause flag so the next open neither replays a
    /// level-up nor stays frozen by a cut-off coroutine.
    /// </summary>
    public override IEnumerator view_close(Hashtable map)
    {
        m_last_vip_level = -1;
        m_is_scale_changing = false;
        if (play_tween != null)
        {
            play_tween.Play(false);
        }
        else
        {
            // Without a close tween the root is simply deactivated.
            m_ui_container[m_trans].active = false;
        }
        yield break;
    }

    #region VIP基础页
    /// <summary>
    /// Main page coroutine: draws the stage card, countdown, progress bar, buttons and level icons,
    /// then either animates the newly gained levels or marks the current level slot.
    /// </summary>
    private IEnumerator view_open_vip_main_page(Hashtable map)
    {
        // Stops any running progress animation from an earlier page before this page redraws the
        // bar statically.
        m_play_ani = false;
        m_stage_change_ani = false;
        m_page_tab_group.SetTab(m_ui_container["vip_main_page"].transform);

        // The second stage card is only used for the unlock slide and stays hidden otherwise.
        m_ui_container["next_stage_item"].active = false;

        // 调用系统图集接口加载图标
        IconCtrl.LoadIcon(m_ui_container["cur_stage_item"]["stage_root"]["cur_stage_hengfu"].transform, DataUtil.GetIconName(ICON_TYPE.ICON_SMALL_TEXTURE, 12),false);
        IconCtrl.LoadIcon(m_ui_container["cur_stage_item"]["next_stage_root"]["next_stage_hengfu"].transform, DataUtil.GetIconName(ICON_TYPE.ICON_SMALL_TEXTURE, 39),false);

        VipGain vip_gain = (VipGain)map["vip_gain"];
        int cur_vip_level = (int)map["cur_vip_level"];
        int cur_real_vip_level = (int)map["cur_real_vip_level"];
        int cur_vip_point = (int)map["cur_vip_point"];
        int cur_stage_max_vip_level = (int)map["cur_stage_max_vip_level"];
        int cur_stage_min_vip_level = (int)map["cur_stage_min_vip_level"];
        long cur_vip_end_time = (long)map["cur_vip_end_time"];
        int max_vip_level = (int)map["max_vip_level"];
        int cur_level_vip_point = (int)map["cur_level_vip_point"];

        this.m_cur_stage = (int)map["cur_vip_stage"];
        this.max_vip_lv = cur_stage_max_vip_level;
        this.min_vip_lv = cur_stage_min_vip_level;
        // Sets the baseline for later Update animations to the point total shown now.
        this.m_last_point = cur_vip_point;

        // A negative remainder means the VIP has expired; at exactly zero it is still treated as
        // active here, while SetVipActiveStatus shows the inactive label.
        long time_left = cur_vip_end_time - TimerManager.GameTime();
        bool active = true;
        if (time_left < 0)
        {
            active = false;
        }

        // 条目标题：VIP等级
        m_ui_container["main_page_title"].text = DocmData.GetEscLabel(12020, cur_vip_level.ToString());

        Transform btn_group_tran_root = m_ui_container["cur_stage_item"]["select_icon_btn_group"].transform;
        Transform icon_group_tran_root = m_ui_container["cur_stage_item"]["level_icon_root"].transform;

        Transform cur_item = m_ui_container["vip_main_page"]["cur_stage_item"].transform;
        ButtonGroupGameobject select_icon_btn_group = m_ui_container["cur_stage_item"]["select_icon_btn_group"].transform.GetComponent<ButtonGroupGameobject>();

        LoadStageIcon(cur_item, m_cur_stage);

        // vip激活描述
        SetVipActiveStatus(cur_vip_end_time);

        SetVipProgressBar(cur_item, cur_vip_level, max_vip_level, cur_vip_point, cur_level_vip_point);
        SetVipBtnGroup(cur_real_vip_level, max_vip_level, cur_stage_max_vip_level, cur_item);
        // When a previous level is known, icons are lit only up to that level so
        // PlayVipLevelUpAnim can light the new ones one by one. The selected slot is the level
        // folded into 1..10: level 13 selects slot 3, level 20 selects slot 10.
        SetVipLevelBtnGroup(select_icon_btn_group, btn_group_tran_root, icon_group_tran_root, (m_last_vip_level == -1) ? cur_vip_level : m_last_vip_level, (cur_vip_level % 10 == 0) ? 10 : cur_vip_level % 10);

        m_ui_container["cur_stage_item"]["cur_vip_stage_desc"].text = DocmData.GetEscLabel(12036, IntegerToRoma(m_cur_stage));
        m_ui_container["cur_stage_item"]["next_vip_stage_desc"].text = DocmData.GetEscLabel(12036, IntegerToRoma(m_cur_stage + 1));
        SetVipGain(vip_gain, cur_vip_level, (cur_vip_level == max_vip_level), active);

        // Keeps the old level for the comparison below before storing the new one, so the next
        // open compares against this one.
        int cur_level = m_last_vip_level;
        m_last_vip_level = cur_vip_level;

        m_vip_camera_view.UpdateView(true, false, true);
        // Animation plays only on a real increase seen during this open. The first open after init
        // or close (sentinel -1) skips it and just highlights the current slot.
        if (cur_level != -1 && cur_vip_level > cur_level)
        {
            Hashtable param = new Hashtable();
            param.Add("cur_vip_level", cur_vip_level);
            param.Add("cur_level", cur_level);
            param.Add("icon_group_tran_root", icon_group_tran_root);
            yield return StartCoroutine("PlayVipLevelUpAnim", param);
            // vip5级以上10级以下结束区间才播放结束动画
            if (cur_vip_level == max_vip_lv)
            {
                // Reaching the stage's top level plays the stage-complete effect on the whole card
                // after the per-level effects.
                loadAnimEffect(m_ui_container["cur_stage_item"].transform, "march_vip_ef02");
            }
        }
        else
        {
            // "{0,2:D2}" pads the slot number to two digits, so level 7 gives "level_07_root" and
            // level 10 gives "level_10_root".
            string cur_level_obj = string.Format("level_{0,2:D2}_root", (cur_vip_level % 10 == 0) ? 10 : cur_vip_level % 10);
            m_ui_container[icon_group_tran_root][cur_level_obj]["is_cur_level_status"].active = true;
            m_ui_container[icon_group_tran_root][cur_level_obj]["is_not_cur_level_status"].active = false;
        }
    }

    /// <summary>
    /// Builds a Roman numeral for stage labels; values above 10 return an empty string. For 4..8 it
    /// counts I's from the distance to 5 and places them before V below 5 or after V from 5: 4
    /// gives "IV" and 7 gives "VII".
    /// </summary>
    private string IntegerToRoma(int num)
    {
        if (num > 10)
        {
            return string.Empty;
        }
       string roma_num = string.Empty;
       if (num > 8)
       {
           roma_num = appendRoma(2);
           roma_num += "V";
       }
        else if (num> 3)
       {
           // Distance to 5 gives the number of I's: 6 gives 1, 8 gives 3.
           int last_num = Mathf.Abs(num - 5);
           roma_num = appendRoma(last_num);
           if (num - 5 < 0)
           {
               roma_num +="V";
           }
           else
           {
               roma_num = "V" + roma_num;
           }
       }
        else
       {
           roma_num =appendRoma(num);
       }
        return roma_num;
    }

    /// <summary>
    /// Returns count copies of "I"; zero or negative counts give an empty string.
    /// </summary>
    private string appendRoma(int count)
	{
		string roma_num = string.Empty;
        for (int i = 0; i < count; i++)
        {
            roma_num += "I";
        }
        return roma_num;
    }

    /// <summary>
    /// Instantiates an effect prefab under root with identity local transform and root's layer,
    /// records its animator length in anim_length, and schedules its destruction after that length.
    /// Returns false without touching anim_length if the prefab does not load.
    /// </summary>
    private bool loadAnimEffect(Transform root, string anim_name)
    {
        GameObject cur_anim_gameobject = ResourceManager.LoadInstantiate("animation/" + anim_name);
        if (cur_anim_gameobject == null)
        {
            return false;
        }

        anim_length = Util.GetAnimtorLength(cur_anim_gameobject.transform);
        cur_anim_gameobject.transform.parent = root;
        cur_anim_gameobject.transform.localScale = Vector3.one;
        cur_anim_gameobject.transform.localPosition = Vector3.zero;
        cur_anim_gameobject.transform.localEulerAngles = Vector3.zero;

        m_ui_container[cur_anim_gameobject].layer = root.gameObject.layer;
        m_ui_container[cur_anim_gameobject].active = true;

        // The queue and the Invoke are paired one to one; DelayDestroyAnim always dequeues the
        // oldest entry, so effects are removed in load order.
        m_anim_queue.Enqueue(cur_anim_gameobject);
        Invoke("DelayDestroyAnim", anim_length);

        return true;
    }

    /// <summary>
    /// Dequeues the oldest effect; an entry whose object has already been destroyed compares equal
    /// to null under Unity's overloaded equality and is skipped.
    /// </summary>
    private void DelayDestroyAnim()
    {
        GameObject anim_object = m_anim_queue.Dequeue();
        if (anim_object != null)
        {
            DestroyImmediate(anim_object);
        }
    }

    /// <summary>
    /// Switches between the countdown label and the inactive label. While time remains, it restarts
    /// a once-per-second refresh of the countdown.
    /// </summary>
    private void SetVipActiveStatus(long cur_vip_end_time)
    {
        long left = cur_vip_end_time - TimerManager.GameTime();
        if (left <= 0)
        {
            m_ui_container["actived_time_desc"].active = false;
            m_ui_container["InActived_time_lb"].active = true;
        }
        else
        {
            m_ui_container["actived_time_desc"].active = true;
            m_ui_container["InActived_time_lb"].active = false;
            // 激活时间描述
            m_ui_container["actived_time_desc"].text = DocmData.GetEscLabel(12021, Util.SecToDHMS(left));
            m_activing_end_time = cur_vip_end_time;

            // Cancelling first keeps repeated calls from stacking several one-second timers.
            CancelInvoke("UpdateActivingTime");
            InvokeRepeating("UpdateActivingTime", 1, 1);
        }
    }

    /// <summary>
    /// Stage unlock: fills the hidden next card with the new stage, slides both cards up under a
    /// mask, swaps their roles, then lights slot 1 and hands the remaining progress fill to Update.
    /// </summary>
    private IEnumerator view_unlock_stage_callback(Hashtable map)
    {
        // The old stage's top level is captured before max_vip_lv is overwritten; the first level
        // of the new stage is this value plus one.
        int max_stage_level = max_vip_lv;

        this.max_vip_lv = (int)map["cur_stage_max_vip_level"];
        this.min_vip_lv = (int)map["cur_stage_min_vip_level"];

        m_ui_container["next_stage_item"].active = true;

        IconCtrl.LoadIcon(m_ui_container["next_stage_item"]["stage_root"]["cur_stage_hengfu"].transform, DataUtil.GetIconName(ICON_TYPE.ICON_SMALL_TEXTURE, 12),false);
        IconCtrl.LoadIcon(m_ui_container["next_stage_item"]["next_stage_root"]["next_stage_hengfu"].transform, DataUtil.GetIconName(ICON_TYPE.ICON_SMALL_TEXTURE, 39),false);
        
        // Saved positions let the cards slide by exactly the gap between them and let the outgoing
        // card be put back afterwards.
        m_down_item_position = m_ui_container["next_stage_item"].transform.localPosition;
        m_up_item_position = m_ui_container["cur_stage_item"].transform.localPosition;
        // Offset from the lower card to the upper one; both cards move by it, so the lower card
        // ends where the upper one was.
        Vector3 move_value = m_up_item_position - m_down_item_position;

        Transform btn_group_tran_root = m_ui_container["next_stage_item"]["select_icon_btn_group"].transform;
        Transform icon_group_tran_root = m_ui_container["next_stage_item"]["level_icon_root"].transform;
        ButtonGroupGameobject select_icon_btn_group = m_ui_container["next_stage_item"]["select_icon_btn_group"].transform.GetComponent<ButtonGroupGameobject>();

        // Arguments 0,1,1 fail both earlier tests (0 >= 1 is false), so the fresh card always
        // shows the can-add-point button.
        SetVipBtnGroup(0, 1, 1, m_ui_container["next_stage_item"].transform);

        // 换入页面勋级图标
        LoadStageIcon(m_ui_container["next_stage_item"].transform, m_cur_stage + 1);
        m_ui_container["next_stage_item"]["cur_vip_stage_desc"].text = DocmData.GetEscLabel(12036, IntegerToRoma(m_cur_stage + 1));
        m_ui_container["next_stage_item"]["next_vip_stage_desc"].text = DocmData.GetEscLabel(12036, IntegerToRoma(m_cur_stage + 2));

        // Band size of the new stage's first level, from the difference of the two cumulative
        // thresholds; the bar starts empty at 0 of that.
        int next_point = VipModel.GetVipBrief(max_stage_level + 1).m_need_point - VipModel.GetVipBrief(max_stage_level).m_need_point;
        setProgressValue(m_ui_container["next_stage_item"].transform, 0, next_point, max_stage_level + 1);

        SetVipLevelBtnGroup(select_icon_btn_group, btn_group_tran_root, icon_group_tran_root, max_stage_level, 1);

        // Short pause so the freshly filled card is drawn before the slide starts.
        yield return new WaitForSeconds(0.3f);

        Hashtable param = new Hashtable();
        param.Add("status", 1);
        MsgManager.Broadcast(MsgHelper.Action("Mask", "action_open"), param);

        // Both tweens run 0.75 s with InQuint easing, matching the wait below, with input masked
        // until they finish.
        m_ui_container["next_stage_item"].transform.DOLocalMove(m_down_item_position + move_value, 0.75f).SetEase(Ease.InQuint);
        m_ui_container["cur_stage_item"].transform.DOLocalMove(m_up_item_position + move_value, 0.75f).SetEase(Ease.InQuint);

        yield return new WaitForSeconds(0.75f);

        MsgManager.Broadcast(MsgHelper.Action("Mask", "action_close"), param);

        Transform next_stage_item = m_ui_container["next_stage_item"].transform;
        Transform cur_stage_item = m_ui_container["cur_stage_item"].transform;

        // Swapping object names gives the card that slid into place the cur_stage_item role for
        // the string lookups that follow.
        next_stage_item.name = "cur_stage_item";
        cur_stage_item.name = "next_stage_item";

        // The outgoing card returns to the lower slot and is hidden, ready for the next unlock.
        m_ui_container["next_stage_item"].transform.localPosition = m_down_item_position;

        // Targets for the fill animation; m_last_vip_level is synced so a later main page open
        // does not replay these levels.
        m_cur_point = (int)map["cur_point"];
        m_cur_level = (int)map["cur_level"];
        m_cur_stage = (int)map["cur_stage"];
        m_last_vip_level = m_cur_level;

        m_ui_container["next_stage_item"].active = false;
        long cur_vip_end_time = (long)map["cur_vip_end_time"];
        SetVipActiveStatus(cur_vip_end_time);

        UiUtil.SetVipLevelIcon(m_ui_container["icon_root"]["level_icon"].transform, m_cur_level, cur_vip_end_time > TimerManager.GameTime(), false);

        // 当前页面播放切换页面动画
        m_vip_camera_view.UpdateView(true, false, true);
        // The first level of a new stage always sits in slot 01, which is lit here with the effect
        // and the new level icon.
        Transform root = m_ui_container["cur_stage_item"]["level_" + 1.ToString("D2") + "_root"].transform;
        loadAnimEffect(root, "march_vip_ef01");
        UiUtil.SetVipLevelIcon(m_ui_container[root]["level_icon"].transform, max_stage_level + 1, true, false);
        // Waits two thirds of the effect before the bar starts filling, so the fill overlaps the
        // tail of the effect.
        yield return new WaitForSeconds(anim_length * 2 / 3);

        // Hands over to Update, which calls SetMainPageAnimation each frame until m_last_point
        // reaches m_cur_point.
        this.m_stage_change_ani = true;
    }

    /// <summary>
    /// Chooses one of three bar states: overall max level (full bar, fixed text), at or past the
    /// stage's top level (previous band drawn full), or a normal partial band.
    /// </summary>
    private void SetVipProgressBar(Transform cur_item, int cur_vip_level, int max_vip_level,int cur_vip_point,int cur_level_vip_point)
    {
        // Overall max: the labels show the stage's last two levels and the bar text is label 40
        // rather than numbers.
        if (cur_vip_level >= max_vip_level)
        {
            m_ui_container[cur_item]["progress_bar"].sliderValue = 1;
            m_ui_container[cur_item]["progress_bar"].text = DocmData.GetLabel(40);
            m_ui_container[cur_item]["cur_level_lb"].text = DocmData.GetEscLabel(12004, (max_vip_lv - 1).ToString());
            m_ui_container[cur_item]["next_level_lb"].text = DocmData.GetEscLabel(12004, max_vip_lv.ToString());
        }
        else if (cur_vip_level >= max_vip_lv)
        {
            // Stage top but not overall max: the previous level's band is drawn as val/val, i.e.
            // full. At level 10 this is brief(9)-brief(8), labelled 9 and 10; val stays 0 for
            // levels 1 and 2.
            int val = 0;
            if (cur_vip_level > 1 && cur_vip_level > 2)
            {
                val = VipModel.GetVipBrief(cur_vip_level - 1).m_need_point - VipModel.GetVipBrief(cur_vip_level - 2).m_need_point;
            }

            setProgressValue(cur_item, val, val, cur_vip_level - 1);
        }
        else
        {
            // Normal case: the band starts at the level below's threshold. Example: level 3,
            // threshold(2) 1000, points 1500, next threshold 2500 gives 500 of 1500 and a
            // third-full bar.
            int cur_max_val = 0;
            if (cur_vip_level > 1)
            {
                cur_max_val = VipModel.GetVipBrief(cur_vip_level - 1).m_need_point;
            }

            int cur_point = cur_vip_point - cur_max_val;
            int next_point = cur_level_vip_point - cur_max_val;
            setProgressValue(cur_item, cur_point, next_point, cur_vip_level);
        }
        // Resets any scale left on the label by a cut-off level-up pop.
        m_ui_container[cur_item]["next_level_lb"].transform.localScale = Vector3.one;
    }

    /// <summary>
    /// Writes the level labels (level and level+1) and the bar; the text passes "cur&amp;next" with
    /// comma-grouped numbers to label 8.
    /// </summary>
    private void setProgressValue(Transform cur_item, int cur_point, int next_point, int cur_vip_level)
    {
        m_ui_container[cur_item]["cur_level_lb"].text = DocmData.GetEscLabel(12004, cur_vip_level.ToString());
        m_ui_container[cur_item]["next_level_lb"].text = DocmData.GetEscLabel(12004, (cur_vip_level + 1).ToString());
        // The cast to float avoids integer division, which would leave the bar at 0 until full.
        m_ui_container[cur_item]["progress_bar"].sliderValue = (float)cur_point / next_point;
        string label = Util.LongValueToCommaString(cur_point) + '&' + Util.LongValueToCommaString(next_point);
        m_ui_container[cur_item]["progress_bar"].text = DocmData.GetEscLabel(8, label);
    }

    /// <summary>
    /// Button priority: unlock-next-stage when the stage top is reached and a later stage exists,
    /// otherwise cannot-add when the overall max is reached, otherwise can-add.
    /// </summary>
    private void SetVipBtnGroup(int cur_vip_level, int max_vip_level, int cur_stage_max_vip_level, Transform cur_item)
    {
        if (cur_vip_level >= cur_stage_max_vip_level && m_cur_stage < VipModel.GetVipMaxStage())
        {
            m_ui_container[cur_item]["btn_unlock_vip_stage_tab"].SetTab();
        }
        else if (cur_vip_level >= max_vip_level)
        {
            m_ui_container[cur_item]["btn_can_not_add_point_tab"].SetTab();
        }
        else
        {
            m_ui_container[cur_item]["btn_can_add_point_tab"].SetTab();
        }
    }

    /// <summary>
    /// Redraws the lit or unlit state of all stage level icons, then selects the given slot button.
    /// </summary>
    private void SetVipLevelBtnGroup(ButtonGroupGameobject select_icon_btn_group, Transform btn_group_tran_root,
                                Transform icon_group_tran_root, int cur_vip_level,int cur_select_leve)
    {
        LoadVipIcon(icon_group_tran_root, cur_vip_level);
        ClickOnIcon(select_icon_btn_group, btn_group_tran_root, cur_select_leve);
    }

    /// <summary>
    /// Selects a slot by name, preferring "select_btn" and falling back to "detail_select_btn" when
    /// the first is absent under the group root.
    /// </summary>
    private void ClickOnIcon(ButtonGroupGameobject select_icon_btn_group, Transform btn_group_tran_root, int cur_select_leve)
    {
        string disable_btn_name = Util.AddParam(cur_select_leve) + "select_btn";
        string enable_btn_name = Util.AddParam(cur_select_leve) + "detail_select_btn";
        if (Util.GetTrans(btn_group_tran_root, disable_btn_name))
        {
            select_icon_btn_group.ClickOnObject(m_ui_container[btn_group_tran_root][disable_btn_name].transform);
        }
        else
        {
            select_icon_btn_group.ClickOnObject(m_ui_container[btn_group_tran_root][enable_btn_name].transform);
        }
    }

    /// <summary>
    /// Draws the stage badge; when a later stage exists it also shows the next stage badge and
    /// bottom info, otherwise the last-stage background.
    /// </summary>
    private void LoadStageIcon(Transform cur_item, int cur_stage)
	{
        m_ui_container[cur_item]["stage_root"]["level_icon"].icon = DataUtil.GetIconName(ICON_TYPE.VIP_BIG, cur_stage);
        m_ui_container[cur_item]["stage_root"]["stage_icon"].icon = DataUtil.GetIconName(ICON_TYPE.VIP_NUM, "vip");

        if (VipModel.GetVipMaxStage() > cur_stage)
        {
            m_ui_container[cur_item]["bottom_info_part"].active = true;
            m_ui_container[cur_item]["have_next_stage_bg"].active = true;
            m_ui_container[cur_item]["not_next_stage_bg"].active = false;

            m_ui_container[cur_item]["next_stage_root"]["level_icon"].icon = DataUtil.GetIconName(ICON_TYPE.VIP_BIG, cur_stage + 1);
            m_ui_container[cur_item]["next_stage_root"]["stage_icon"].icon = DataUtil.GetIconName(ICON_TYPE.VIP_NUM, "vip");

            m_ui_container[cur_item]["next_stage_bg"].icon = DataUtil.GetIconName(1002, 35);
        }
        else
        {
            m_ui_container[cur_item]["bottom_info_part"].active = false;
            m_ui_container[cur_item]["have_next_stage_bg"].active = false;
            m_ui_container[cur_item]["not_next_stage_bg"].active = true;
        }
    }

    /// <summary>
    /// For each level of the stage, sets its icon lit when i &lt;= cur_vip_level and clears every
    /// current-level highlight; callers highlight one slot afterwards.
    /// </summary>
    private void LoadVipIcon(Transform icon_group_tran_root, int cur_vip_level)
    {
        string vip_level;
        for (int i = min_vip_lv; i <= max_vip_lv; i++)
		{
            // Levels fold into ten slots: 11 and 21 use level_01_root, 20 uses level_10_root.
            vip_level = string.Format("level_{0,2:D2}_root", (i % 10 == 0) ? 10 : i % 10);
            UiUtil.SetVipLevelIcon(m_ui_container[icon_group_tran_root][vip_level]["level_icon"].transform, i, i <= cur_vip_level, false);
            m_ui_container[icon_group_tran_root][vip_level]["is_cur_level_status"].active = false;
            m_ui_container[icon_group_tran_root][vip_level]["is_not_cur_level_status"].active = true;
        }
    }

    /// <summary>
    /// Fills the daily gain and login-day texts and the header VIP icon. At max points the tomorrow
    /// text shows label 25 instead of a number.
    /// </summary>
    private void SetVipGain(VipGain vip_gain,int cur_vip_level, bool reach_max_point = false, bool active =true)
    {
        if (reach_max_point)
        {
            m_ui_container["tomorrow_get_desc"].text = DocmData.GetEscLabel(12023, DocmData.GetLabel(25));
        }
        else
        {
            m_ui_container["tomorrow_get_desc"].text = DocmData.GetEscLabel(12023, vip_gain.m_tomorrow_point.ToString());
        }

        m_ui_container["continous_days_desc"].text = DocmData.GetEscLabel(12010, vip_gain.m_login_days.ToString());

        UiUtil.SetVipLevelIcon(m_ui_container["icon_root"]["level_icon"].transform, cur_vip_level, active);
    }
    #endregion

    #region Vip详情页
    /// <summary>
    /// Switches to the detail tab and broadcasts the header, content and footer refresh actions in
    /// that order, each with a new empty map.
    /// </summary>
    private void view_open_vip_detail_page(Hashtable map)
    {
        m_page_tab_group.SetTab(m_ui_container["vip_detail_page"].transform);

        m_ui_container["vip_detail_title"].text = DocmData.GetLabel(12000);

        Hashtable detail_header_map = new Hashtable();
        MsgManager.Broadcast(MsgHelper.Action("VIP", "action_refresh_detail_header_part"), detail_header_map);

        Hashtable detail_content_map = new Hashtable();
        MsgManager.Broadcast(MsgHelper.Action("VIP", "action_refresh_detail_content_part"), detail_content_map);

        Hashtable detail_footer_map = new Hashtable();
        MsgManager.Broadcast(MsgHelper.Action("VIP", "action_refresh_detail_footer_part"), detail_footer_map);
    }

    /// <summary>
    /// Detail header: redraws slot frames and icons, selects the chosen level's slot, and animates
    /// levels gained since the last drawn level, like the main page.
    /// </summary>
    private IEnumerator view_refresh_detail_header_part(Hashtable map)
    {
        int cur_vip_level = (int)map["cur_vip_level"];
        int cur_select_level = (int)map["cur_select_level"];
        // Shares m_last_vip_level with the main page, so a gain already animated on one page is
        // not replayed on the other.
        int cur_level = m_last_vip_level;

        m_last_vip_level = cur_vip_level;
        Transform btn_group_tran_root = m_ui_container["detail_select_icon_btn_group"].transform;
        Transform icon_group_tran_root = m_ui_container["detail_level_icon_root"].transform;

        // 加载Vip描边
        LoadVipFrame(btn_group_tran_root);
        // With a known previous level, icons are lit only up to it so the animation lights the new
        // ones.
        SetVipLevelBtnGroup(m_detail_select_icon_btn_group, btn_group_tran_root, icon_group_tran_root, 
            (cur_level == -1) ? cur_vip_level : cur_level, (cur_select_level % 10 == 0) ? 10 : cur_select_level % 10);

        if (cur_level != -1 && cur_vip_level > cur_level)
        {
            Hashtable param = new Hashtable();
            param.Add("cur_vip_level", cur_vip_level);
            param.Add("cur_level", cur_level);
            param.Add("icon_group_tran_root", m_ui_container["detail_level_icon_root"].transform);
            yield return StartCoroutine("PlayVipLevelUpAnim", param);
        }
        else
        {
            string cur_level_obj = string.Format("level_{0,2:D2}_root", (cur_vip_level % 10 == 0) ? 10 : cur_vip_level % 10);
            m_ui_container[icon_group_tran_root][cur_level_obj]["is_cur_level_status"].active = true;
            m_ui_container[icon_group_tran_root][cur_level_obj]["is_not_cur_level_status"].active = false;
        }
    }

    /// <summary>
    /// Lights each level from the old level+1 up to the new one: plays the effect in its slot, sets
    /// the lit icon, waits two thirds of the effect, and highlights the final slot.
    /// </summary>
    private IEnumerator PlayVipLevelUpAnim(Hashtable param)
    {
        int last_vip_level = (int)param["cur_level"];
        int cur_vip_level = (int)param["cur_vip_level"];
        Transform root = (Transform)param["icon_group_tran_root"];

        for (int i = last_vip_level + 1; i <= cur_vip_level; i++)
        {
            // Example: from 8 to 11 the loop visits 9, 10 and 11, which use slots 09, 10 and 01.
            int index = (i % 10 == 0) ? 10 : i % 10;
            Transform parent = m_ui_container[root]["level_" + index.ToString("D2") + "_root"].transform;
            loadAnimEffect(parent, "march_vip_ef01");
            UiUtil.SetVipLevelIcon(m_ui_container[parent]["level_icon"].transform, i, true, false);
            // anim_length was just set by the loadAnimEffect call above unless that load failed.
            yield return new WaitForSeconds(anim_length * 2 / 3);

            // 自动升级后瞬间隐藏
            if (!m_ui_container[root].active)
            {
                break;
            }
            // The highlight is set only on the last level, after its wait, so it follows the final
            // effect.
            if (i == cur_vip_level)
            {
                m_ui_container[parent]["is_cur_level_status"].active = true;
                m_ui_container[parent]["is_not_cur_level_status"].active = false;
            }
        }
    }

    /// <summary>
    /// Sets the selected-frame icon on every slot button of the current stage.
    /// </summary>
    private void LoadVipFrame(Transform root)
    {
        string btn_name = string.Empty;
        for (int i = min_vip_lv; i <= max_vip_lv; i++)
        {
            int index = (i % 10 == 0) ? 10 : i % 10;
            btn_name = Util.AddParam(index) + "select_btn";
            m_ui_container[root][btn_name]["tab_selected_bg"].icon = DataUtil.GetIconName(ICON_TYPE.VIP_FRAME, 0);
        }
    }

    /// <summary>
    /// Builds the buff list for one level. Status 1 or 2 with active VIP uses the alternate list,
    /// otherwise the standard list; both fill a title row and then one row per buff, the first
    /// m_top_buff_num rows in the top style.
    /// </summary>
    private void view_refresh_detail_content_part(Hashtable map)
    {
        VipBrief vip_brief = (VipBrief)map["vip_brif"];

        bool is_active = (bool)map["is_active"];
        Transform cur_tran = null;
        BuffReward buff_item = new BuffReward();
        var buff_list = vip_brief.m_vip_bonus;
        int top_buff_num = vip_brief.m_top_buff_num;

        List<Transform> father_tran = new List<Transform>();
        // Either branch writes the title row text as label 12016 for status 1 and label 12004
        // otherwise, with the level number.
        if ((vip_brief.m_status == 1 || vip_brief.m_status == 2) && is_active)
        {
            m_buff_item_status_tab_group.SetTab(m_ui_container["footer_empty_tab"].transform);
            // Index 0 is the title layout registered in view_init; father_tran[0] is the created
            // title row.
            m_footer_empty_buff_list.GopInstantiate(1, ref father_tran, 0, true, true, false);

            if (vip_brief.m_status == 1)
            {
                m_ui_container[father_tran[0]]["detail_cur_level_lb"].text = DocmData.GetEscLabel(12016, vip_brief.m_level.ToString());
            }
            else
            {
                m_ui_container[father_tran[0]]["detail_cur_level_lb"].text = DocmData.GetEscLabel(12004, vip_brief.m_level.ToString());
            }

            // A new list is used for the item root (index 1) so the title transform from the first
            // call is not reused.
            father_tran = new List<Transform>();
            m_footer_empty_buff_list.GopInstantiate(1, ref father_tran, 1, false, true, false);
            ObjInstantian objinst = new ObjInstantian();
            // The buff rows go into m_buff_child, which is shared by both branches and refilled on
            // every refresh.
            objinst.Init(m_ui_container["empty_vip_detail_list_panel"]["empty_list_root"].transform, 0, 0, 1, false);
            objinst.Instantiate(buff_list.Count, ref m_buff_child);

             // Example: with 5 buffs and m_top_buff_num 2, rows 0 and 1 use the top style and rows
             // 2 to 4 the default style.
             for (int i = 0; i < buff_list.Count; i++)
            {
                bool is_first = false;
                if (i < top_buff_num)
                {
                    is_first = true;
                }
                cur_tran = m_buff_child[i];
                buff_item = buff_list[i];
                SetBuffValue(ref cur_tran, buff_item, i, is_first);
             }

            // Backgrounds are stretched to the final row content with margins 30 and 4, then the
            // item root is placed under the title, before the scroll camera refreshes.
            UiUtil.SetBackgroundHeight(m_ui_container["empty_vip_detail_list_panel"]["empty_list_root"].transform,
				m_ui_container["empty_vip_detail_list_panel"]["big_bg"].transform, 30, 0);
            UiUtil.SetBackgroundHeight(m_ui_container["empty_vip_detail_list_panel"]["empty_list_root"].transform,
				m_ui_container["empty_vip_detail_list_panel"]["frame_bg"].transform, 4, 0);
            UiUtil.SetWidgetUpDown(m_ui_container["empty_vip_detail_list_panel"]["empty_list_title"].transform,
				m_ui_container["empty_vip_detail_list_panel"]["empty_tiem_list_root"].transform, 0);
            m_footer_empty_buff_list.UpdateCamera(true, false);
        }
        else
        {
            m_buff_item_status_tab_group.SetTab(m_ui_container["footer_not_empty_tab"].transform);
            m_buff_list.GopInstantiate(1, ref father_tran, 0, true, true, false);

            if (vip_brief.m_status == 1)
            {
                m_ui_container[father_tran[0]]["detail_cur_level_lb"].text = DocmData.GetEscLabel(12016, vip_brief.m_level.ToString());
            }
            else
            {
                m_ui_container[father_tran[0]]["detail_cur_level_lb"].text = DocmData.GetEscLabel(12004, vip_brief.m_level.ToString());
            }

            father_tran = new List<Transform>();
            m_buff_list.GopInstantiate(1, ref father_tran, 1, false, true, false);

            ObjInstantian objinst = new ObjInstantian();
            objinst.Init(m_ui_container["vip_detail_list_panel"]["list_root"].transform, 0, 0, 1, false);
            objinst.Instantiate(buff_list.Count, ref m_buff_child);

            for (int i = 0; i < buff_list.Count; i++)
            {
                bool is_first = false;
                if (i < top_buff_num)
                {
                    is_first = true;
                }
                cur_tran = m_buff_child[i];
                buff_item = buff_list[i];
                SetBuffValue(ref cur_tran, buff_item, i, is_first);
            }

            UiUtil.SetBackgroundHeight(m_ui_container["vip_detail_list_panel"]["list_root"].transform,
				m_ui_container["vip_detail_list_panel"]["big_bg"].transform, 30, 0);
            UiUtil.SetBackgroundHeight(m_ui_container["vip_detail_list_panel"]["list_root"].transform,
				m_ui_container["vip_detail_list_panel"]["frame_bg"].transform, 4, 0);
            UiUtil.SetWidgetUpDown(m_ui_container["vip_detail_list_panel"]["list_title"].transform,
				m_ui_container["vip_detail_list_panel"]["list_item_root"].transform, 0);
            m_buff_list.UpdateCamera(true, false);
        }
    }

    /// <summary>
    /// Fills one buff row. The row name is prefixed with the buff id; a description "A:B" goes to
    /// the two labels, and even rows get the shaded mask background.
    /// </summary>
    private void SetBuffValue(ref Transform cur_tran, BuffReward buff_item , int index, bool is_top = false)
    {
        cur_tran.name = Util.AddParam(buff_item.m_id) + cur_tran.name;

        // 突破buff到达VIP启动时间的加时奖励
        if (buff_item.m_id == 91)
        {
            // Buff 91 gets the basic factor 37 added to its value before the value is formatted as
            // a time into its description.
            buff_item.m_val += GameData.GetBasicFactor(37);
            // 具体加多少时间请在CE中的VIP-》启动加时（以分钟为单位）修改
            string disc = DataUtil.GetBuffRewardDesc(buff_item.m_id);

            disc = DocmData.GetEscLabel(disc, Util.SecToString(buff_item.m_val));
            // For buff 91 the formatted text must contain a ':' because str[1] is read
            // unconditionally.
            string[] str = disc.Split(new char[] { ':' });
            m_ui_container[cur_tran]["detail_list_item_desc"].text = str[0];
            m_ui_container[cur_tran]["buff_bonus_desc"].text = str[1];
        }
        else
        {
            string disc = DataUtil.GetBuffRewardDesc(buff_item);
            string[] str = disc.Split(new char[] { ':' });
            m_ui_container[cur_tran]["detail_list_item_desc"].text = str[0];
            //两个描述时才显示
            if (str.Length == 2)
            {
                m_ui_container[cur_tran]["buff_bonus_desc"].text = str[1];
            }
            //物品时候不显示,Vip激活概述已经显示
            else
            {
                m_ui_container[cur_tran]["buff_bonus_desc"].text = string.Empty;
            }
         }
        
        // Both labels use the same style, top or default, so a row reads as one unit.
        m_ui_container[cur_tran]["detail_list_item_desc"].labelStyle = (LabelStyle)(is_top ? LabelStyle.STYLE_TOP : LabelStyle.STYLE_DEFAULT);
        m_ui_container[cur_tran]["buff_bonus_desc"].labelStyle = (LabelStyle)(is_top ? LabelStyle.STYLE_TOP : LabelStyle.STYLE_DEFAULT);

        // Rows 0, 2, 4 show the mask background, giving alternating stripes.
        if (index % 2 == 0)
        {
            m_ui_container[cur_tran]["mask_bg"].active = true;
        }
        else
        {
            m_ui_container[cur_tran]["mask_bg"].active = false;
        }
    }

    /// <summary>
    /// Footer state: not-reached shows the points still needed; current or locked shows an empty
    /// footer when active and the inactive notice otherwise; any other status only logs.
    /// </summary>
    private void view_refresh_detail_footer_part(Hashtable map)
    {
        VIP_STATUS status = (VIP_STATUS)map["vip_status"];
        int need_point = (int)map["need_point"];
        bool is_active = (bool)map["is_active"];

        switch(status)
        {
            case VIP_STATUS.BEYOND:             // 未到
                m_footer_status_tab_group.SetTab(m_ui_container["detail_vip_not_reach_tab"].transform);
                m_ui_container["detail_vip_need_points_desc"].text = DocmData.GetEscLabel(12001, Util.LongValueToString(need_point, 1));
                break;
            case VIP_STATUS.CURRENT:            // 当前
            case VIP_STATUS.LOCK:
                if (is_active)
                {
                   m_footer_status_tab_group.SetTab(m_ui_container["detail_vip_empty_tab"].transform);
                }
                else
                {
                    m_footer_status_tab_group.SetTab(m_ui_container["detail_vip_not_active_tab"].transform);
                    m_ui_container["detail_vip_not_active_lb"].text = DocmData.GetLabel(12003);
                }
                break;
            default:                            // 异常
                Debug.Log("VIP_STATUS erro");
                break;
        }
    }
    #endregion

    #region 激活道具页
    /// <summary>
    /// Active-item page: sets the request type first, so the loading object of an earlier
    /// activation request is removed and later greying checks this type, then rebuilds the item
    /// rows.
    /// </summary>
    private void view_open_active_page(Hashtable map)
    {
        m_cur_btn_type = BUTTON_TYPE.VIP_ACTIVE;
        CleanLoadAnim(m_cur_btn_type);

        m_page_tab_group.SetTab(m_ui_container["active_page"].transform);

        m_ui_container["active_title"].text = DocmData.GetLabel(12013);

        // repos defaults to true; the activation success callback passes false when it rebuilds
        // the page in place.
        bool repos = true;
        if (map.ContainsKey("repos"))
        {
            repos = (bool)map["repos"];
        }

        List<Item> active_item_list = (List<Item>)map["active_item_list"];
        Transform cur_tran = null;
        Item cur_item = new Item();
        // Rows are created into the reused m_active_child list and filled in item order.
        m_active_item_list.GopInstantiate(active_item_list.Count, ref m_active_child, repos);
        for (int i = 0; i < active_item_list.Count; i++)
        {
            cur_tran = m_active_child[i];
            cur_item = active_item_list[i];
            SetActiveItemValue(ref cur_tran, cur_item);

            // Each row's line gets a depth from its index.
            UiUtil.SetShadowItemDepth(m_ui_container[cur_tran]["line"].transform, i);
        }
    }

    /// <summary>
    /// After an activation, refreshes whichever page is showing: the item list in place, or the
    /// main page through the full open action.
    /// </summary>
    private void view_active_success_callback(Hashtable map)
    {
        if (m_ui_container["active_page"].active)
        {
            Hashtable param = new Hashtable();
            param.Add("repos", false);
            MsgManager.Broadcast(MsgHelper.Action("VIP", "action_open_active_page"), param);
        }
        else if(m_ui_container["vip_main_page"].active)
        {
            Hashtable param = new Hashtable();
            param.Add("page_status", VIP_PAGE.VIP_MAIN_PAGE);
            MsgManager.Broadcast(MsgHelper.Action("VIP", "action_open"), param);
        }
    }

    /// <summary>
    /// Fills one item row: icon, texts and owned count. Owned items show the use tab; otherwise the
    /// buy tab shows the current gem price.
    /// </summary>
    private void SetActiveItemValue(ref Transform cur_tran, Item active_item)
    {
        cur_tran.name = Util.AddParam(active_item.m_id) + cur_tran.name;

        m_ui_container[cur_tran]["active_item_icon"].icon = active_item.m_icon_name;
        m_ui_container[cur_tran]["active_item_title"].text = active_item.m_name;
        m_ui_container[cur_tran]["active_item_desc"].text = active_item.m_desc;
        m_ui_container[cur_tran]["own_num_lb"].text = DocmData.GetEscLabel(38, Util.LongValueToCommaString(active_item.m_own));

        m_active_item_tab_group = m_ui_container[cur_tran]["active_item_nomal_tab_root"].transform.GetComponent<TabGroupGameobject>();
        // Zero or negative ownership both fall into the buy branch.
        if (active_item.m_own > 0)
        {
            m_active_item_tab_group.SetTab(m_ui_container[cur_tran]["active_item_use_tab"].transform);
        }
        else
        {
            m_active_item_tab_group.SetTab(m_ui_container[cur_tran]["active_item_buy_tab"].transform);
            m_ui_container[cur_tran]["gems_cost_lb"].text = Util.LongValueToCommaString(ItemModel.GetItemNowPrice(active_item.m_id));
        }

        // Re-applies the pending-request grey state so rebuilt rows match any request still in
        // flight.
        RestoreGrayColor[] grays = cur_tran.GetComponentsInChildren<RestoreGrayColor>();
        SetGrayBtn(grays);
    }
    #endregion

    #region 增加点数页
    /// <summary>
    /// Add-point page: sets the request type, clears its loading object, resets both animation
    /// flags and the displayed-point baseline, draws the bar and rebuilds the item rows.
    /// </summary>
    private void view_open_add_point_page(Hashtable map)
    {
        m_cur_btn_type = BUTTON_TYPE.VIP_ADD_POINT;
        CleanLoadAnim(m_cur_btn_type);
        m_page_tab_group.SetTab(m_ui_container["add_point_page"].transform);

        // 镂空进度条变大动画
        m_ui_container["ani_root"].active = false;

        // Clears leftover label scale from an interrupted level-up pop.
        m_ui_container["addpoint_level_progress_bar"]["next_level_lb"].transform.localScale = Vector3.one;

        bool is_desc_order = (bool)map["is_desc_order"];
        // The sort button sprite reflects the current order flag passed in the map.
        m_ui_container["reverse_order_btn"].sprite = is_desc_order ? "light_descend_btn" : "light_ascend_btn";

        m_ui_container["add_point_title"].text = DocmData.GetLabel(12014);

        int cur_vip_level = (int)map["cur_vip_level"];
        int cur_vip_point = (int)map["cur_vip_point"];
        int max_vip_level = (int)map["max_vip_level"];
        int cur_level_vip_point = (int)map["cur_level_vip_point"];

        // Both flags are cleared so no frame animation writes to a bar drawn statically here.
        m_play_ani = false;
        m_stage_change_ani = false;
        this.m_last_point = cur_vip_point;
        Transform cur_item = m_ui_container["addpoint_level_progress_bar"].transform;
        SetVipProgressBar(cur_item, cur_vip_level, max_vip_level, cur_vip_point, cur_level_vip_point);

        List<Item> point_item_list = (List<Item>)map["point_item_list"];
        Transform cur_tran = null;
        Item cur_item_ = new Item();
        m_point_item_list.GopInstantiate(point_item_list.Count, ref m_point_child, true);
        for (int i = 0; i < point_item_list.Count; i++)
        {
            cur_tran = m_point_child[i];
            cur_item_ = point_item_list[i];
            SetPointItemValue(ref cur_tran, cur_item_);

            UiUtil.SetShadowItemDepth(m_ui_container[cur_tran]["line"].transform, i);
        }
    }

    /// <summary>
    /// After points are added, stores the new stage bounds and the target level and points, then
    /// starts the matching animation for the visible page.
    /// </summary>
    private void view_add_point_success_callback(Hashtable map)
    {
        m_cur_stage = (int)map["cur_vip_stage"];
        this.max_vip_lv = (int)map["cur_stage_max_vip_level"];
        this.min_vip_lv = (int)map["cur_stage_min_vip_level"];

        m_cur_level = (int)map["cur_vip_level"];
        m_cur_point = (int)map["cur_vip_point"];
        // On the add-point page Update animates the bar from m_last_point to m_cur_point, and the
        // rows are refreshed with owned counts.
        if (m_ui_container["add_point_page"].active)
        {
            m_play_ani = true;

            List<Item> point_item_list = (List<Item>)map["point_item_list"];
            Transform cur_tran = null;
            Item cur_item_ = new Item();
            // false is passed where the page open passes true, rebuilding the rows on the page
            // already shown.
            m_point_item_list.GopInstantiate(point_item_list.Count, ref m_point_child, false);
            for (int i = 0; i < point_item_list.Count; i++)
            {
                cur_tran = m_point_child[i];
                cur_item_ = point_item_list[i];
                SetPointItemValue(ref cur_tran, cur_item_);
                UiUtil.SetShadowItemDepth(m_ui_container[cur_tran]["line"].transform, i);
            }
        }
        else if (m_ui_container["vip_main_page"].active)
        {
            // On the main page the card animation runs instead; syncing m_last_vip_level keeps the
            // next main page open from replaying these levels.
            this.m_stage_change_ani = true;
            this.m_last_vip_level = this.m_cur_level;
        }
    }

    /// <summary>
    /// Same row filling as SetActiveItemValue, but for the point-item widgets and the add-point tab
    /// group.
    /// </summary>
    private void SetPointItemValue(ref Transform cur_tran, Item point_item)
    {
        cur_tran.name = Util.AddParam(point_item.m_id) + cur_tran.name;

        m_ui_container[cur_tran]["point_item_icon"].icon = point_item.m_icon_name;
        m_ui_container[cur_tran]["point_item_title"].text = point_item.m_name;
        m_ui_container[cur_tran]["point_item_desc"].text = point_item.m_desc;
        m_ui_container[cur_tran]["own_num_lb"].text = DocmData.GetEscLabel(38, Util.LongValueToCommaString(point_item.m_own));

        m_point_item_tab_group = m_ui_container[cur_tran]["point_item_nomal_tab_root"].transform.GetComponent<TabGroupGameobject>();
        if (point_item.m_own > 0)
        {
            m_point_item_tab_group.SetTab(m_ui_container[cur_tran]["point_item_use_tab"].transform);
        }
        else
        {
            m_point_item_tab_group.SetTab(m_ui_container[cur_tran]["point_item_buy_tab"].transform);
            m_ui_container[cur_tran]["gems_cost_lb"].text = Util.LongValueToCommaString(ItemModel.GetItemNowPrice(point_item.m_id));
        }

        RestoreGrayColor[] grays = cur_tran.GetComponentsInChildren<RestoreGrayColor>();
        SetGrayBtn(grays);
    }
    #endregion

    #region 其他

    /// <summary>
    /// Once-per-second countdown tick. It stops when the main page is hidden and reopens the main
    /// page when the time runs out, so the inactive state is drawn.
    /// </summary>
    private void UpdateActivingTime()
    {
        // 有道具在原有页面直接修改时间
        if (!m_ui_container["vip_main_page"].active)
        {
            CancelInvoke("UpdateActivingTime");
            return;
        }

        // Uses the expiry stored by SetVipActiveStatus.
        long left = m_activing_end_time - TimerManager.GameTime();
        if (left < 0)
        {
            CancelInvoke("UpdateActivingTime");
            MsgManager.Broadcast(MsgHelper.Action("VIP", "action_open_vip_main_page"), null);
            return;
        }
        m_ui_container["actived_time_desc"].text = DocmData.GetEscLabel(12021, Util.SecToDHMS(left));
    }

    /// <summary>
    /// Stores the level-up tip data when the map has a "vip" key; Update queues the tip once the
    /// running progress animation finishes.
    /// </summary>
    public void view_vip_level_up(Hashtable map)
    {
        if (map.ContainsKey("vip"))
        {
            m_vip_data = (string)map["vip"];
            m_is_lv_up = true;
        }
        else
        {
            m_is_lv_up = false;
        }
    }

    /// <summary>
    /// Per-frame driver for both progress animations. It steps m_last_point toward m_cur_point and
    /// ends by reopening the main page or queuing the level-up tip.
    /// </summary>
    private void Update()
    {
        // Pauses both animations while a label pop coroutine runs, so the bar does not move during
        // it.
        if (m_is_scale_changing)
        {
            return;
        }

        // Add-point page animation, active after view_add_point_success_callback.
        if (m_play_ani)
        {
            // Reaching the base of the stage's top level band means the stage is full, so the main
            // page is reopened, where the unlock button can appear. The checks below still run in
            // this frame.
            if (m_last_point == VipModel.GetVipBrief(max_vip_lv - 1).m_need_point)
            {
                m_play_ani = false;

                Hashtable param = new Hashtable();
                param.Add("page_status", VIP_PAGE.VIP_MAIN_PAGE);
                MsgManager.Broadcast(MsgHelper.Action("VIP", "action_open"), param);
            }

            // Still below target: advance one frame's step.
            if (m_cur_point > m_last_point)
            {
                SetProgressAnimation();
            }
            else if (m_last_point == m_cur_point)
            {
                // At target: one last call draws the final bar, then the animation stops and any
                // pending tip is queued.
                SetProgressAnimation();
                m_play_ani = false;

                if (m_is_lv_up)
                {
                    TipModel.AddTips(TipModel.ParseVipLevelUpTip(54, m_vip_data));
                    m_is_lv_up = false;
                }
            }
        }

        // Main page stage card animation, active after an unlock or a point gain seen on the main
        // page.
        if (m_stage_change_ani)
        {
            // Still below target: advance one frame's step.
            if (m_cur_point > m_last_point)
            {
                SetMainPageAnimation();
            }
            else if (m_last_point == m_cur_point)
            {
                // At target: highlights the slot of the target level, queues any tip and reopens
                // the main page to redraw the final state.
                string cur_level_obj = string.Format("level_{0,2:D2}_root", (m_cur_level % 10 == 0) ? 10 : m_cur_level % 10);
                m_ui_container["cur_stage_item"]["level_icon_root"][cur_level_obj]["is_cur_level_status"].active = true;
                m_ui_container["cur_stage_item"]["level_icon_root"][cur_level_obj]["is_not_cur_level_status"].active = false;

                m_stage_change_ani = false;

                if (m_is_lv_up)
                {
                    TipModel.AddTips(TipModel.ParseVipLevelUpTip(54, m_vip_data));
                    m_is_lv_up = false;
                }

                Hashtable detail_footer_map = new Hashtable();
                detail_footer_map.Add("page_status", VIP_PAGE.VIP_MAIN_PAGE);
                MsgManager.Broadcast(MsgHelper.Action("VIP", "action_open"), detail_footer_map);
            }
            else if (m_last_point == VipModel.GetVipBrief(max_vip_lv - 1).m_need_point)
            {
                // The point has stopped at the base of the stage's top band: slot 10 is
                // highlighted, since a stage's top level sits in slot 10 under the fold used here.
                m_stage_change_ani = false;

                string cur_level_obj = string.Format("level_{0,2:D2}_root", 10);
                m_ui_container["cur_stage_item"]["level_icon_root"][cur_level_obj]["is_cur_level_status"].active = true;
                m_ui_container["cur_stage_item"]["level_icon_root"][cur_level_obj]["is_not_cur_level_status"].active = false;

                Hashtable detail_footer_map = new Hashtable();
                detail_footer_map.Add("page_status", VIP_PAGE.VIP_MAIN_PAGE);
                MsgManager.Broadcast(MsgHelper.Action("VIP", "action_open"), detail_footer_map);

                if (m_is_lv_up)
                {
                    TipModel.AddTips(TipModel.ParseVipLevelUpTip(54, m_vip_data));
                    m_is_lv_up = false;
                }
            }
        }
    }

    /// <summary>
    /// One frame of the main card fill. It finds the band of the displayed points, adds a
    /// time-scaled step capped at the target, and on crossing a band end starts MainLevelUpAnim and
    /// jumps the displayed value to the target level's band base.
    /// </summary>
    private void SetMainPageAnimation()
    {
        // The level of the displayed points picks the band; cur_max_point is that band's base,
        // which is 0 for level 1.
        int cur_level = VipModel.VipPointToLevel(m_last_point);

        int next_point = VipModel.GetVipBrief(cur_level).m_need_point;
        int cur_max_point = 0;
        if (cur_level > 1)
        {
            cur_max_point = VipModel.GetVipBrief(cur_level - 1).m_need_point;
        }
        // Positions inside the band: cur_point is progress, difference_need_point is the band
        // size.
        int cur_point = m_last_point - cur_max_point;
        int difference_need_point = next_point - cur_max_point;

        // Example: band 1000 points, frame 0.016 s, speed 0.6 gives RoundToInt(9.6), or 10 points
        // this frame.
        int increase = Mathf.RoundToInt(Time.deltaTime * difference_need_point * speed);

        cur_point += increase;
        m_last_point += increase;

        //图片变化动画其实同数值变化不同步，存在大于上限的情况特此跳过上限
        cur_point = Mathf.Min(cur_point, m_cur_point - cur_max_point);

        //图片变化动画其实同数值变化不同步，存在大于上限的情况特此跳过上限
        m_last_point = Mathf.Min(m_last_point, m_cur_point);


        // Crossing the band end fills the bar, removes this slot's highlight and starts the
        // per-level pop for the levels gained.
        if (cur_point >= difference_need_point)
        {
            cur_point = difference_need_point;
            int index = (cur_level % 10 == 0) ? 10 : cur_level % 10;
            Transform parent = m_ui_container["cur_stage_item"]["level_" + index.ToString("D2") + "_root"].transform;
            m_ui_container[parent]["is_cur_level_status"].active = false;
            m_ui_container[parent]["is_not_cur_level_status"].active = true;

            // The displayed value jumps to the target level's band base, or to the stage top
            // band's base, so the next frames fill only the last band.
            StartCoroutine("MainLevelUpAnim", cur_level);
            if (m_cur_level < max_vip_lv)
            {
                m_last_point = VipModel.GetVipBrief(m_cur_level - 1).m_need_point;
            }
            else
            {
                m_last_point = VipModel.GetVipBrief(max_vip_lv - 1).m_need_point;
            }
        }
        // 最大点数-改变数字变化方式
        string label;
        float sliderValue;
        // At the overall max level the displayed value snaps to the target, which ends the
        // animation next frame, and the bar shows full with label 40.
        if (cur_level == VipModel.GetVipMaxLevel())
        {
            m_last_point = m_cur_point;
            sliderValue = 1;
            label = DocmData.GetLabel(40);
        }
        else
        {
            sliderValue = (float)cur_point / difference_need_point;
            string progress = Util.LongValueToCommaString(cur_point) + '&' + Util.LongValueToCommaString(difference_need_point);
            label = DocmData.GetEscLabel(8, progress);
        }
        m_ui_container["cur_stage_item"]["progress_bar"].sliderValue = sliderValue;
        m_ui_container["cur_stage_item"]["progress_bar"].text = label;
    }

    /// <summary>
    /// Pops the level labels once per gained level, from level+1 up to m_cur_level, each with an
    /// effect and a lit icon. The stage top level gets a larger pop and the stage-complete effect.
    /// Update is paused for the duration.
    /// </summary>
    private IEnumerator MainLevelUpAnim(int level)
     {
        m_is_scale_changing = true;
        int cur_level = level;
         // The count is fixed when the loop starts: from 3 to a target of 5, it runs twice, for
         // levels 4 and 5.
         for (int i = 0; i < m_cur_level - level; i++)
         {
             // Stops early if the card was hidden, for example by the window closing; the flag
             // below is still cleared.
             if (!m_ui_container["cur_stage_item"].active)
             {
                 break;
             }
             cur_level++;
             int index = (cur_level % 10 == 0) ? 10 : cur_level % 10;
             Transform parent = m_ui_container["cur_stage_item"]["level_" + index.ToString("D2") + "_root"].transform;
             loadAnimEffect(parent, "march_vip_ef01");

             UiUtil.SetVipLevelIcon(m_ui_container[parent]["level_icon"].transform, cur_level, true, false);
             // At the stage top level the labels keep their text, the next label scales to 2x, and
             // the card-wide effect follows.
             if (cur_level == max_vip_lv)
             {
                 m_ui_container["cur_stage_item"]["next_level_lb"].transform.DOScale(new Vector3(2f, 2f, 2f), anim_length / 3);
                 yield return new WaitForSeconds(anim_length / 3);
                 loadAnimEffect(m_ui_container["cur_stage_item"].transform, "march_vip_ef02");
             }
             else
             {
                 m_ui_container["cur_stage_item"]["cur_level_lb"].text = DocmData.GetEscLabel(12004, cur_level.ToString());
                 m_ui_container["cur_stage_item"]["next_level_lb"].text = DocmData.GetEscLabel(12004, (cur_level + 1).ToString());
                 m_ui_container["cur_stage_item"]["next_level_lb"].transform.DOScale(new Vector3(1.5f, 1.5f, 1.5f), anim_length / 4);
                 yield return new WaitForSeconds(anim_length / 3);
             }
             // Every pop ends by scaling back to normal over half the effect length before the
             // next level.
             m_ui_container["cur_stage_item"]["next_level_lb"].transform.DOScale(Vector3.one, anim_length / 2);
             yield return new WaitForSeconds(anim_length / 2);
         }
         // Unpauses Update once all pops are done.
         m_is_scale_changing = false;
     }

    /// <summary>
    /// One frame of the add-point bar fill, with the same band and step logic as
    /// SetMainPageAnimation. On a crossing it starts VipLevelUpAnim and restarts the ani_root
    /// highlight.
    /// </summary>
    private void SetProgressAnimation()
    {
        int cur_level = VipModel.VipPointToLevel(m_last_point);

        int next_point = VipModel.GetVipBrief(cur_level).m_need_point;
        int cur_max_point = 0;
        if (cur_level > 1)
        {
            cur_max_point = VipModel.GetVipBrief(cur_level - 1).m_need_point;
        }
        int cur_point = m_last_point - cur_max_point;
        int difference_need_point = next_point - cur_max_point;

        // Step size scales with the band, so every band takes the same time: band 1000 at 0.016 s
        // gives 10 points.
        int increase = Mathf.RoundToInt(Time.deltaTime * difference_need_point * speed);

        cur_point += increase;
        m_last_point += increase;

        //图片变化动画其实同数值变化不同步，存在大于上限的情况特此跳过上限
        cur_point = Mathf.Min(cur_point, m_cur_point - cur_max_point); 

        //图片变化动画其实同数值变化不同步，存在大于上限的情况特此跳过上限
        m_last_point = Mathf.Min(m_last_point, m_cur_point); 

        // After the fill, the displayed value jumps to the target band base, or to the stage top
        // band base, which Update then detects to reopen the main page.
        if (cur_point >= difference_need_point)
        {
            cur_point = difference_need_point;
            // Disabling first means an already visible ani_root goes through a fresh enable when
            // it is activated on the next line.
            if (m_ui_container["ani_root"].active)
            {
                m_ui_container["ani_root"].active =false ;

            }
            m_ui_container["ani_root"].active = true;
            StartCoroutine("VipLevelUpAnim", cur_level);

            if (m_cur_level < max_vip_lv)
            {
                m_last_point = VipModel.GetVipBrief(m_cur_level - 1).m_need_point;
            }
            else
            {
                m_last_point = VipModel.GetVipBrief(max_vip_lv - 1).m_need_point;
            }
        }

        // 最大点数-改变数字变化方式
        string label;
        float sliderValue;
        // At the overall max level the displayed value snaps to the target, and the bar is drawn
        // full with label 40.
        if (cur_level == VipModel.GetVipMaxLevel())
        {
            m_last_point = m_cur_point;
            sliderValue = 1;
            label = DocmData.GetLabel(40);
        }
        else
        {
            sliderValue = (float)cur_point / difference_need_point;
            string progress = Util.LongValueToCommaString(cur_point) + '&' + Util.LongValueToCommaString(difference_need_point);
            label = DocmData.GetEscLabel(8, progress);
        }
        m_ui_container["addpoint_level_progress_bar"]["progress_bar"].sliderValue = sliderValue;
        m_ui_container["addpoint_level_progress_bar"]["progress_bar"].text = label; 
    }

    /// <summary>
    /// Add-point label pop per gained level, with fixed 0.5 s steps: scale up (2x at the stage top,
    /// 1.5x otherwise), update the labels except at the stage top, then scale back. Update is
    /// paused meanwhile.
    /// </summary>
    private IEnumerator VipLevelUpAnim(int level)
    {
        m_is_scale_changing = true;
        int cur_level = level;
        // The loop count is m_cur_level - level, read once; a level of 4 with a target of 6 pops
        // for 5 and 6.
        for (int i = 0; i < m_cur_level - level; i++)
		{
            cur_level++;
            if (cur_level == max_vip_lv)
            {
                m_ui_container["addpoint_level_progress_bar"]["next_level_lb"].transform.DOScale(new Vector3(2, 2, 2), 0.5f);
            }
            else
            {
                m_ui_container["addpoint_level_progress_bar"]["next_level_lb"].transform.DOScale(new Vector3(1.5f, 1.5f, 1.5f), 0.5f);
            }

            // At the stage top the labels keep their previous text, matching the stage-top branch
            // of SetVipProgressBar.
            if (cur_level != max_vip_lv)
            {
                m_ui_container["addpoint_level_progress_bar"]["cur_level_lb"].text = DocmData.GetEscLabel(12004, cur_level.ToString());
                m_ui_container["addpoint_level_progress_bar"]["next_level_lb"].text = DocmData.GetEscLabel(12004, (cur_level + 1).ToString());
            }
            yield return new WaitForSeconds(0.5f);
            m_ui_container["addpoint_level_progress_bar"]["next_level_lb"].transform.DOScale(Vector3.one, 0.5f);
            yield return new WaitForSeconds(0.5f);
        }
        // Lets Update resume the bar.
        m_is_scale_changing = false;
    }

    //-------------------------------------------------Loading---------------------------------------------------

    private void view_active_item_use_btn(Hashtable map)
    {
        //发送激活道具请求--使用
        SetBtnGrayRequest(map);
    }

    /// <summary>
    /// The buy-and-use callbacks and the point-item use button all share the grey-and-loading
    /// request handling.
    /// </summary>
    private void view_active_item_buy_use_btn_callback(Hashtable map)
    {
        SetBtnGrayRequest(map);
    }

    private void view_point_item_use_btn(Hashtable map)
    {
        SetBtnGrayRequest(map);
    }

    private void view_point_item_buy_use_btn_callback(Hashtable map)
    {
        SetBtnGrayRequest(map);
    }

    /// <summary>
    /// Marks a request as pending: greys every RestoreGrayColor under the window, hides the pressed
    /// button and shows a loading object in its place, sized to its widget bounds.
    /// </summary>
    private void SetBtnGrayRequest(Hashtable map)
    {
        Transform cur_btn = (Transform)map["button"];
        // Greys the whole window, not only the pressed row, so no second request can be started
        // from another row.
        RestoreGrayColor[] grays = m_trans.GetComponentsInChildren<RestoreGrayColor>();
        foreach (RestoreGrayColor gray in grays)
        {
            gray.SetGray();
        }

        // 计算Widget相对路径与自身的Bounds
        Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(cur_btn);
        // The bounds are taken before the button is hidden; the loading object is placed under the
        // same parent at the button's local position.
        m_ui_container[cur_btn].active = false;
        // 传入需要loading动画挂载的节点、当前节点localPosition（相对偏移）和Bounds
        GameObject loading_gameobject = UiUtil.LoadWeadLoad(m_ui_container[cur_btn].parent, cur_btn.localPosition, bounds); 

        // Removing any earlier entry for this type first keeps Dictionary.Add from throwing on a
        // duplicate key.
        CleanLoadAnim(m_cur_btn_type);
        m_load_list.Add(m_cur_btn_type, loading_gameobject);
    }

    /// <summary>
    /// Destroys and forgets the loading object for one request type; nothing happens if none is
    /// recorded.
    /// </summary>
    private void CleanLoadAnim(BUTTON_TYPE type)
    {
        if (m_load_list.ContainsKey(type))
        {
            if (m_load_list[type] != null)
            {
                DestroyImmediate(m_load_list[type]);
            }
            m_load_list.Remove(type);
        }
    }

    /// <summary>
    /// Greys the given buttons while a request of the current button type is still pending, and
    /// restores them otherwise.
    /// </summary>
    private void SetGrayBtn(RestoreGrayColor[] grays)
    {
        if (NetParamCtlModel.IsWaitingForReq(m_cur_btn_type))
        {
            foreach (RestoreGrayColor gray in grays)
            {
                gray.SetGray();
            }
        }
        else
        {
            foreach (RestoreGrayColor gray in grays)
            {
                gray.Reset();
            }
        }
    }

    /// <summary>
    /// Called when a request finishes. Restores grey buttons and the hidden button only if the
    /// request belongs to the page's current button type, but always clears that type's loading
    /// object.
    /// </summary>
    private IEnumerator view_reset_btn(Hashtable map)
    {
        SeqType seq = (SeqType)map["type"];
        //只还原当前通讯组的发送btn状态
        if (m_cur_btn_type == seq.m_type)
        {
            //还原当前界面按钮灰色
            RestoreGrayColor[] grays = m_trans.GetComponentsInChildren<RestoreGrayColor>();
            foreach (RestoreGrayColor gray in grays)
            {
                gray.Reset();
            }

            //还原当前Button
            if (seq.m_btn != null)
            {
                m_ui_container[seq.m_btn].active = true;
            }
        }

        //清除该通讯组的加载动画
        CleanLoadAnim(seq.m_type);
        // Runs as a coroutine but finishes within the same call.
        yield break;
    }
    #endregion
}
