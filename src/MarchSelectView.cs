/*
 * Drives a three-page march setup window (hero, troops, resources), with m_page_tab switching
 * between the pages. Each page is entered through a view_* handler that receives a Hashtable,
 * copies the MarchSelectParam and lists it carries into fields, and then refreshes tabs, labels
 * and per-row sliders. On the troops and resources pages, each row's slider and input callbacks
 * clamp the amount to the remaining capacity (m_max_troop_num or m_resource_limit) and write the
 * choice into m_march_param. The capacity bars, march time and marching-queue icons are then
 * recomputed from m_march_param. The troops-page helpers dereference m_map_tile_base, which only
 * view_select_troops_page assigns, so that handler has to run before the troop, knight and dragon
 * refresh handlers.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A WindowBaseView whose view_init must run before view_open, because view_open calls play_tween
/// and m_ui_container lookups that view_init prepares.
/// </summary>
public class MarchSelectView : WindowBaseView
{
    #region member var
    /// <summary>
    /// Tab groups whose AddTab order in view_init defines which child each SetTab call can show;
    /// m_page_tab switches the three pages and the rest switch status widgets inside them.
    /// </summary>
    private TabGroup m_page_tab         = new TabGroup();
    private TabGroup m_hero_status_tab  = new TabGroup();
    private TabGroup m_troop_list_tab   = new TabGroup();
    private TabGroup m_troop_capacity_tab  = new TabGroup();
    private TabGroup m_troop_load_tab   = new TabGroup();
    private TabGroup m_resource_status_tab = new TabGroup();

    /// <summary>
    /// Fetched from m_trans in view_init; view_open plays it without a null check, while view_close
    /// falls back to deactivating the root when it is missing.
    /// </summary>
    private UIPlayTween play_tween      = null;

    /// <summary>
    /// The selection being built. Most handlers replace it wholesale with the instance passed in
    /// their map, so slider edits land in whichever instance was supplied last; view_open resets it
    /// to a fresh one.
    /// </summary>
    private MarchSelectParam m_march_param  = new MarchSelectParam();

    /// <summary>
    /// Scroll view over the troops panel; its UpdateView is called after the knight item and troop
    /// rows are laid out in SetTroopKnightInfo.
    /// </summary>
    private CameraView m_knight_troop_list  = new CameraView();
    /// <summary>
    /// Row pool under troop_item_list_root; Instantiate fills m_brief_trans_list with one transform
    /// per entry in m_brief_list.
    /// </summary>
    private ObjInstantian m_troop_list      = new ObjInstantian();
    /// <summary>
    /// Per-row slider fractions (0..1) computed by quick select, indexed like m_brief_list and
    /// m_brief_trans_list.
    /// </summary>
    private List<float> m_troop_list_value  = new List<float>();

    /// <summary>
    /// Prefab name appended to m_item_path in view_init; the loaded object becomes the item
    /// template for resource_list.
    /// </summary>
    private string resource_item_name       = "resource_list_item";
    private InstantianObjList resource_list = new InstantianObjList();
    private GameObject resource_obj         = null;
    /// <summary>
    /// Scroll view for the empty-state layout shown when m_brief_list has no troops.
    /// </summary>
    private CameraView m_no_troops_status     = new CameraView();

    /// <summary>
    /// Pooled icons for the marching queue display; SetTroopsQueueInfo rebuilds them from
    /// m_troops_queue_list.
    /// </summary>
    private ObjInstantian m_troops_queue          = new ObjInstantian();
    /// <summary>
    /// Filled in view_init with the names of slider child widgets.
    /// </summary>
    private List<string> m_drag_camera_without_list = new List<string>();

    /// <summary>
    /// Message names broadcast after a dragon select or unselect. They are kept across calls and
    /// only replaced when a handler's map carries the matching key.
    /// </summary>
    private string m_select_dragon_callback = string.Empty;
    private string m_unselect_dragon_callback = string.Empty;

    /// <summary>
    /// Toggle state for the quick select button. It is reset to false on each open and flipped by
    /// view_quick_select_update.
    /// </summary>
    private bool has_quick_select;
    private bool has_dragon;
    /// <summary>
    /// Scratch flag used only inside OnTroopsItemSliderChange to decide whether the queue icons
    /// must be rebuilt.
    /// </summary>
    private bool need_change_troops_queue;
    /// <summary>
    /// Total troop capacity for this march. It bounds every row's selection and is the divisor of
    /// the capacity bar.
    /// </summary>
    private long m_max_troop_num;
    private MapTileBase m_map_tile_base;
    private long m_resource_limit;
    private int m_march_time;

    /// <summary>
    /// m_knight_list and m_knight_trans_list are read with the same index in SetItemSelectById and
    /// GetListSelectedId.
    /// </summary>
    private List<KnightDetail> m_knight_list        = new List<KnightDetail>();
    private List<Transform> m_knight_trans_list     = new List<Transform>();
    /// <summary>
    /// m_brief_list and m_brief_trans_list are index-aligned: row i shows troop i, and rows carry
    /// that index in their names.
    /// </summary>
    private List<TroopBrief> m_brief_list           = new List<TroopBrief>();
    /// <summary>
    /// Troops currently shown in the marching queue, in the order they were first given a non-zero
    /// count.
    /// </summary>
    private List<TroopSize> m_troops_queue_list     = new List<TroopSize>();
    private List<Transform> m_brief_trans_list      = new List<Transform>();
    /// <summary>
    /// A load limit of -1 (or any value &lt;= 0) makes SetLoadCapacityInfo show the raw load with
    /// no bar. m_real_troop_load_max is m_troop_load_max / m_rate with integer division, so 2500 /
    /// 1000 gives 2.
    /// </summary>
    private int m_troop_load_max                    = -1;
    private int m_real_troop_load_max               = -1;
    private int m_rate                              = 1;
    /// <summary>
    /// m_resource_list and m_resource_trans_list are index-aligned in the same way as the troop
    /// lists.
    /// </summary>
    private List<Resource> m_resource_list          = new List<Resource>();
    private List<Transform> m_resource_trans_list   = new List<Transform>();

    /// <summary>
    /// The three marching-queue layouts. GetMarchQueueStatus picks one, and the panel position,
    /// queue slots and knight and dragon tabs follow it.
    /// </summary>
    private enum MARCH_QUEUE_STATUS
    {
        REINFORCE = 0,
        LOCK_DRAGON,
        UNLOCK_DRAGON,
    }

    /// <summary>
    /// Widget names handed to m_ui_container.Prepare at the start of view_init, before any lookup
    /// by name.
    /// </summary>
    private static string[] needAddWidgetObj = {
        "title",
        "select_hero_page",
        "select_troops_page",
        "select_resources_page",
        "no_qishi_list_status",
        "no_need_list_status",

        "normal_list_status",
        "no_hero_knight_list_status",
        "no_hero_no_knight_list_status",

        "no_availabe_hero_status",
        "availabe_hero_status",
        "no_need_hero_status",

        "hero_select_box_btn",
        "qishi_list_panel",
        "qishi_list_root",
        "knight_list_panel",
        "knight_list_root",
        "troops_list_panel",
        "troops_list_root",
        "no_troops_status",
        "troops_list_status",
        "troops_capacity_status_root",
        "load_capacity_status_root",
        "troops_within_the_limit",
        "troops_beyond_the_limit",
        "load_beyond_the_limit",
        "load_within_the_limit",
        "resource_list_panel",
        "resource_list_root",
        "resource_beyond_the_limit",
        "resource_within_the_limit",
        "time_root",

        "tax_rate_desc",
        "exp_btn",


        "back_btn",
        "next_btn",
        "none_status",
        "attack_status",
        "reinforce_status",
        "transport_status",
        "occupy_status",
        "next_status",
        "next_gray_status",
        "knight_list_item",

        "troops_up_pos",
        "troops_down_pos",
    };
    #endregion

    #region view base methods

    public override void view_init(Hashtable map)
    {
        // play_tween and Prepare come first; every later line in this method looks widgets up
        // through m_ui_container.
        play_tween = m_trans.GetComponent<UIPlayTween>();
        m_ui_container.Prepare(needAddWidgetObj);

        // Runs before m_troop_list.Init, so the loaded troop_simple_item is already under
        // troop_item_list_root when that pool is set up.
        DynamicLoadNode();

        m_knight_troop_list.Init( m_ui_container["troops_list_panel"].transform, CameraView.ScrollDirection.Vertical );
        m_troop_list.Init( m_ui_container["troops_list_panel"]["troop_item_list_root"].transform, 0f, 0f, 1, false);

        resource_obj = (GameObject)ResourceManager.Load(m_item_path + resource_item_name);
        resource_list.Init(m_ui_container["resource_list_panel"].transform, m_ui_container["resource_list_root"].transform, resource_obj, 150f, 0f, 1, InstantianObjList.ScrollDirection.Vertical, false);

        // Page order here is hero, troops, resources; SetTab is always called with the page
        // transform itself rather than an index.
        m_page_tab.AddTab(m_ui_container["select_hero_page"].transform);
        m_page_tab.AddTab(m_ui_container["select_troops_page"].transform);
        m_page_tab.AddTab(m_ui_container["select_resources_page"].transform);
        m_hero_status_tab.AddTab(m_ui_container["no_availabe_hero_status"].transform);
        m_hero_status_tab.AddTab(m_ui_container["availabe_hero_status"].transform);
        m_hero_status_tab.AddTab(m_ui_container["no_need_hero_status"].transform);

        // Index 0 is the empty-state scroll view and index 1 the populated list;
        // SetTroopKnightInfo switches between them based on m_brief_list.Count.
        m_troop_list_tab.AddTab(m_ui_container["no_troops_status_scroll_view"].transform);
        m_troop_list_tab.AddTab(m_ui_container["troops_list_status"].transform);

        m_troop_capacity_tab.AddTab( m_ui_container["troops_within_the_limit"].transform );
        m_troop_capacity_tab.AddTab( m_ui_container["troops_beyond_the_limit"].transform );

        // The load and resource groups add the beyond tab before the within tab, the opposite of
        // the troop capacity group; SetTab takes transforms, so the order does not affect lookups.
        m_troop_load_tab.AddTab( m_ui_container["load_beyond_the_limit"].transform );
        m_troop_load_tab.AddTab( m_ui_container["load_within_the_limit"].transform );

        m_resource_status_tab.AddTab( m_ui_container["resource_beyond_the_limit"].transform );
        m_resource_status_tab.AddTab( m_ui_container["resource_within_the_limit"].transform );

        m_no_troops_status.Init(m_ui_container["no_troops_status_scroll_view"].transform, CameraView.ScrollDirection.Vertical);

        m_troops_queue.Init(m_ui_container["troops_queue_root"].transform, 0f, 0f, 1, false);

        // The BoxCollider on the empty-state scroll camera is switched off here, and no code in
        // this view turns it back on.
        var box_collider = m_ui_container["no_troops_status_scroll_view_scroll_camera"].transform.GetComponent<UnityEngine.BoxCollider>();
        box_collider.enabled = false;

        // The list is rebuilt on every init, so repeated inits do not accumulate duplicate names.
        m_drag_camera_without_list = new List<string>();
        m_drag_camera_without_list.Add("item_slider");
        m_drag_camera_without_list.Add("slider_thumb");
    }


    public void DynamicLoadNode()
    {
        // Instantiates the troop_simple_item prefab from m_item_path and parents it under the
        // simple_troop_list_item node inside the troops panel.
        GameObject go = ResourceManager.LoadInstantiate(m_item_path + "troop_simple_item");
        UiUtil.SetParent(go, m_ui_container["troops_list_panel"]["troop_item_list_root"]["simple_troop_list_item"].transform);
    }

    public override IEnumerator view_open(Hashtable map)
    {
        Util.SetActive(m_trans, true);
        play_tween.Play(true);
        // Starts each open with an empty selection; page handlers later replace it with the param
        // passed in their maps.
        m_march_param = new MarchSelectParam();
        string first_page = (string)map["first_page"];

        // has_dragon is only overwritten when the key is present, so an open without it keeps the
        // value from the previous open.
        if(map.ContainsKey("has_dragon"))
        {
            has_dragon = (bool)map["has_dragon"];
        }

        // Broadcasts the MarchSelect action named by map["first_page"], so the caller's map
        // decides which page request goes out first.
        MsgManager.Broadcast(MsgHelper.Action("MarchSelect", first_page), null);

        has_quick_select = false;
        yield break;
    }

    public override IEnumerator view_close(Hashtable map)
    {
        // With a tween the window animates out; without one the root is hidden at once.
        if (play_tween != null)
        {
            play_tween.Play(false);
        }
        else
        {
            m_ui_container[m_trans].active = false;
        }

        yield break;
    }

    private IEnumerator view_select_hero_page(Hashtable map)
    {
        m_page_tab.SetTab(m_ui_container["select_hero_page"].transform);

        // Both casts require the keys to be present; unboxing a missing entry throws.
        m_march_param = (MarchSelectParam)map["march_param"];
        m_knight_list = (List<KnightDetail>)map["knight_list"];

        // 按钮状态
        bool is_first_page = (bool)map["is_first_page"];
        bool is_end_page = (bool)map["is_end_page"];
        // The hero page has no troop rows, but SetBtnStatus still reads m_brief_list.Count, so its
        // result depends on the last troop list loaded.
        SetBtnStatus( "select_hero_page", is_first_page, is_end_page, m_march_param.m_march_type );

        m_ui_container["select_hero_page"]["title"].text = DocmData.GetLabel(33034);

        yield break;
    }

    private void view_unselect_dragon_btn(Hashtable hash_param)
    {
        // Dragon, capacity and march time are refreshed before the callback broadcast, so
        // listeners see the updated window.
        m_march_param = (MarchSelectParam)hash_param["march_param"];
        m_max_troop_num = (long)hash_param["max_troop_num"];
        SetDragonInfo(hash_param);
        SetTroopsCapacity();
        SetMarchTimeBuffInfo();
        // The stored message is broadcast with an empty Hashtable, and only when this call's map
        // carried a non-empty name.
        if (hash_param.ContainsKey("unselect_dragon_callback"))
        {
            m_unselect_dragon_callback = (string)hash_param["unselect_dragon_callback"];
            // 执行回调
            if (!string.IsNullOrEmpty(m_unselect_dragon_callback))
            {
                Hashtable ht = new Hashtable();
                MsgManager.Broadcast(m_unselect_dragon_callback, ht);
            }
        }
    }

    private void view_unselect_dragon_callback(Hashtable hash_param)
    {
        // With no troops the knight item lives in the empty-state scroll view, so the two-argument
        // overload targets that transform; otherwise the list-panel overload is used.
        if (m_brief_list.Count == 0)
        {
            SetKnightInfo(hash_param, m_ui_container["no_troops_status_scroll_view"]["knight_list_item"].transform);
        }
        else
        {
            SetKnightInfo(hash_param);
        }
        // Passing true for both first and end takes SetBtnStatus's end-page branch, so the next
        // button is re-evaluated against the march type.
        SetBtnStatus("select_troops_page", true, true, m_march_param.m_march_type,hash_param);
    }

    private void view_select_dragon_btn(Hashtable hash_param)
    {
        // Mirrors view_unselect_dragon_btn, using the select_dragon_callback key instead.
        m_march_param = (MarchSelectParam)hash_param["march_param"];
        m_max_troop_num = (long)hash_param["max_troop_num"];
        SetDragonInfo(hash_param);
        SetTroopsCapacity();
        SetMarchTimeBuffInfo();
        if (hash_param.ContainsKey("select_dragon_callback"))
        {
            m_select_dragon_callback = (string)hash_param["select_dragon_callback"];
            // 执行回调
            if (!string.IsNullOrEmpty(m_select_dragon_callback))
            {
                Hashtable ht = new Hashtable();
                MsgManager.Broadcast(m_select_dragon_callback, ht);
            }
        }
    }

    private void view_select_dragon_callback(Hashtable hash_param)
    {
        // Same routing as the unselect callback: the empty-state knight item when there are no
        // troops, the list panel otherwise.
        if (m_brief_list.Count == 0)
        {
            SetKnightInfo(hash_param, m_ui_container["no_troops_status_scroll_view"]["knight_list_item"].transform);
        }
        else
        {
            SetKnightInfo(hash_param);
        }

        // With zero or one unassigned knight there is nothing to switch to, so the select-knight
        // button on the list layout is hidden.
        if (KnightModel.GetUnAssignKnightList().Count <= 1)
        {
            m_ui_container["troops_list_status"]["select_knight_btn"].active = false;
        }
        SetBtnStatus("select_troops_page", true, true, m_march_param.m_march_type,hash_param);
    }

    private void view_knight_upgrade_callback(Hashtable hash_param)
    {
        // Only the knight widgets are refreshed; button status is left as it was.
        if (m_brief_list.Count == 0)
        {
            SetKnightInfo(hash_param, m_ui_container["no_troops_status_scroll_view"]["knight_list_item"].transform);
        }
        else
        {
            SetKnightInfo(hash_param);
        }
    }

    private void view_select_knight_callback(Hashtable hash_param)
    {
        // Same routing as the other knight callbacks; buttons are not touched.
        if (m_brief_list.Count == 0)
        {
            SetKnightInfo(hash_param, m_ui_container["no_troops_status_scroll_view"]["knight_list_item"].transform);
        }
        else
        {
            SetKnightInfo(hash_param);
        }
    }

    private void view_call_knight_callback(Hashtable hash_param)
    {
        // Refreshes the knight widgets in whichever layout is showing.
        if (m_brief_list.Count == 0)
        {
            SetKnightInfo(hash_param, m_ui_container["no_troops_status_scroll_view"]["knight_list_item"].transform);
        }
        else
        {
            SetKnightInfo(hash_param);
        }
        // No map is passed, so SetBtnStatus skips its knight_select_status check for kings.
        SetBtnStatus("select_troops_page", true, true, m_march_param.m_march_type);
    }

    private void SetDragonInfo(Hashtable hash_param)
    {
        // The select group is re-enabled on every call so a hide from a previous call does not
        // stick; only the UNLOCK_DRAGON layout changes anything else.
        MARCH_QUEUE_STATUS pos = GetMarchQueueStatus();
        m_ui_container["unlock_dragon_tab_status"]["dragon_info_root"]["select_dragon_tab_group"].selfActive = true;
        if (pos == MARCH_QUEUE_STATUS.UNLOCK_DRAGON)
        {
            UITransform dragon_tab_status = m_ui_container["unlock_dragon_tab_status"]["dragon_info_root"];

            // Required in the map whenever the layout is UNLOCK_DRAGON; 0 combined with an
            // unlocked own dragon is the only state that shows the dragon model.
            int dragon_status = (int)hash_param["dragon_status"];

            dragon_tab_status["dragon_bg_icon"].icon = DataUtil.GetIconName(ICON_TYPE.ICON_MISSING, 108);

            // The param from this map is taken before the m_has_dragon check below, so the pose
            // matches the caller's latest selection.
            if (hash_param.ContainsKey("march_param"))
            {
                m_march_param = (MarchSelectParam)hash_param["march_param"];
            }

            GameObject go_dragon_role_root = m_ui_container["troops_queue_info_root"]["dragon_role_root"].gameObject;

            if (dragon_status == 0 && DragonModel.IsSelfDragonUnlock())
            {
                Util.SetActive(go_dragon_role_root, true);
                // A march without the dragon shows the resting model with anim_root visible; a
                // march with the dragon shows the ready model and hides anim_root.
                if (!m_march_param.m_has_dragon)
                {
                    LoadDragonPrefab(false);
                    dragon_tab_status["not_select_dragon_tab_status"].SetTab();
                    dragon_tab_status["anim_root"].active = true;
                }
                else
                {
                    LoadDragonPrefab(true);
                    dragon_tab_status["select_dragon_tab_status"].SetTab();
                    dragon_tab_status["anim_root"].active = false;
                }

                //龙骑关闭选择按钮
                if(hash_param.ContainsKey("march_param"))
                {
                    // m_map_tile_base must already be set here; view_select_troops_page assigns
                    // it.
                    var is_capital_occupier = CapitalModel.IsCapitalOccupier(m_map_tile_base.m_tile_id, m_map_tile_base.m_server_id);
                    var is_capital_march = m_march_param.m_march_type == 3;
                    // The select group is hidden only when knight_select_status is 1 and one of
                    // these holds: a manor or super-manor king on march type 16, an alliance
                    // manager on type 18, or a capital occupier on type 3.
                    if (((ManorModel.IsKing() ||
                        SuperManorModel.IsInSuperKing()) && m_march_param.m_march_type == 16)
                        || (AllianceModel.CanManageAlliance() && m_march_param.m_march_type == 18)
                        || (is_capital_occupier && is_capital_march)
                        )
                    {
                        if(hash_param.ContainsKey("knight_select_status") && (int)hash_param["knight_select_status"] == 1)
                            m_ui_container["unlock_dragon_tab_status"]["dragon_info_root"]["select_dragon_tab_group"].selfActive = false;
                    }
                }
            }
            else
            {
                // Locked or unavailable dragon: the model root is hidden and the not-selected tab
                // is shown without animation.
                Util.SetActive(go_dragon_role_root, false);
                dragon_tab_status["not_select_dragon_tab_status"].SetTab();
                dragon_tab_status["anim_root"].active = false;
            }
        }
    }

    private void SetKnightInfo(Hashtable hash_param)
    {
        // Select type 2 on the tile's knight limit means SetTroopKnightInfo hides the knight item,
        // so nothing is drawn and SetKnightRoleInfo is skipped as well.
        if (m_map_tile_base.m_knight_limit.m_select_type == 2)
        {
            return;
        }
        // Status codes handled: 0 with a knight, 1 none, 2 already assigned, 3 locked, 4
        // dispatched. In this overload any other value falls into the dispatched branch.
        int knight_select_status = (int)hash_param["knight_select_status"];
        UITransform tab = m_ui_container["troops_list_panel"]["knight_list_tab_group"];
        if (knight_select_status == 0)
        {
            tab["have_knight_status"].SetTab();
            // knight_detail must be in the map whenever the status is 0. The label takes name and
            // level joined by "&", the argument format used for every GetEscLabel call in this
            // view.
            KnightDetail knight_detail = (KnightDetail)hash_param["knight_detail"];
            tab["knight_icon"].icon = knight_detail.m_icon_name_small;
            tab["knight_name_desc"].text = DocmData.GetEscLabel(55004, knight_detail.m_name + "&" + knight_detail.m_level);
        }
        else if (knight_select_status == 2)
        {
            tab["have_assign_knight_status"].SetTab();
        }
        else if (knight_select_status == 1)
        {
            tab["no_knight_status"].SetTab();
        }
        else if (knight_select_status == 3)
        {
            tab["lock_knight_status"].SetTab();
            tab["lock_knight_status"]["knight_icon"].icon = DataUtil.GetIconName(ICON_TYPE.ICON_MISSING, 139);
        }
        else // 4
        {
            tab["dispatched_knight_status"].SetTab();
        }
        SetKnightRoleInfo(knight_select_status, hash_param);
    }

    private void SetKnightInfo(Hashtable hash_param, Transform trans)
    {
        // Unlike the list-panel overload, this one does not check m_knight_limit, and unknown
        // status values fall to the no-knight tab rather than the dispatched tab.
        int knight_select_status = (int)hash_param["knight_select_status"];
        UITransform tab = m_ui_container[trans];
        if (knight_select_status == 0)
        {
            tab["have_knight_status"].SetTab();
            KnightDetail knight_detail = (KnightDetail)hash_param["knight_detail"];
            tab["knight_icon"].icon = knight_detail.m_icon_name_small;
            tab["knight_name_desc"].text = DocmData.GetEscLabel(55004, knight_detail.m_name + "&" + knight_detail.m_level);
        }
        else if (knight_select_status == 2)
        {
            tab["have_assign_knight_status"].SetTab();
        }
        else if (knight_select_status == 4)
        {
            tab["dispatched_knight_status"].SetTab();
        }
        else if (knight_select_status == 3)
        {
            tab["lock_knight_status"].SetTab();
            tab["lock_knight_status"]["knight_icon"].icon = DataUtil.GetIconName(ICON_TYPE.ICON_MISSING, 139);
        }
        else // 1 没有骑士，就显示空
        {
            tab["no_knight_status"].SetTab();
        }
        SetKnightRoleInfo(knight_select_status, hash_param);
    }

    private IEnumerator view_select_box_btn(Hashtable map)
    {
        // Highlights the knight row whose id matches; all other rows are cleared.
        int knight_id = (int)map["knight_id"];
        SetItemSelectById(knight_id);
        yield break;
    }

    private IEnumerator view_hero_select_box_btn(Hashtable map)
    {
        // The select mark follows the dragon flag of the passed param, and capacity and march time
        // are recomputed because both depend on that param.
        m_march_param = (MarchSelectParam)map["march_param"];
        m_ui_container["hero_select_box_btn"]["select_sp"].active = m_march_param.m_has_dragon;
        if (map.ContainsKey("max_troop_num"))
        {
            m_max_troop_num = (long)map["max_troop_num"];
        }
        SetTroopsCapacity();
        SetMarchTimeBuffInfo();
        yield break;
    }

    private MARCH_QUEUE_STATUS GetMarchQueueStatus()
    {
        // tile_id type统一读取自m_map_tile.m_base
        bool is_target_bevilla = m_map_tile_base.m_server_type == 16;
        bool is_target_fortress = FortressModel.IsFortressKing(m_map_tile_base.m_server_id, m_map_tile_base.m_tile_id);
        bool is_pick_march = m_march_param.m_march_type == 3;
        bool is_reinforce_march = m_march_param.m_march_type == 8;
        bool is_super_reinforce_march = m_march_param.m_march_type == 16;
        bool is_feud_march = m_march_param.m_march_type == 18;
        bool can_manage_alliance = AllianceModel.CanManageAlliance();
        bool is_in_manor_king = ManorModel.IsKing();
        bool is_in_super_manor_king = SuperManorModel.IsInSuperKing();
        bool is_self_dragon_unlock = DragonModel.IsSelfDragonUnlock();
        bool is_target_dragon_lock = m_map_tile_base.m_dragon_limit.m_select_type == 2;
        bool is_occupied_capital = CapitalModel.IsCapitalOccupier(m_map_tile_base.m_tile_id,m_map_tile_base.m_server_id);
        bool is_target_capital_server = m_map_tile_base.m_server_type == 19;

        // && binds tighter than ||, so the last clause reads: type 8, or type 16 when neither
        // manor king nor super king, or type 18 without alliance management. Earlier clauses cover
        // the tile with server type 16 and type-3 marches to a server-type-19 tile.
        if ((is_target_bevilla && has_dragon && !is_target_fortress)
            || (is_pick_march && !is_occupied_capital && is_target_capital_server && (has_dragon || !can_manage_alliance))
            || (is_reinforce_march || (is_super_reinforce_march && !is_in_manor_king && !is_in_super_manor_king
            || (is_feud_march && !can_manage_alliance))))
        {
            // Logs the tile's server type each time the REINFORCE layout is chosen.
            Debug.LogError("m_map_tile_base.m_server_type " + m_map_tile_base.m_server_type);
            return MARCH_QUEUE_STATUS.REINFORCE;
        }
        else if (!is_self_dragon_unlock && !is_in_manor_king
            && !is_in_super_manor_king || is_target_dragon_lock)
        {
            return MARCH_QUEUE_STATUS.LOCK_DRAGON;
        }
        return MARCH_QUEUE_STATUS.UNLOCK_DRAGON;
    }

    private void SetMarchQueueStatusInfo()
    {
        MARCH_QUEUE_STATUS pos = GetMarchQueueStatus();
        // Only x changes per layout; y and z of the queue panel are kept.
        Vector3 go_pos = m_ui_container["troops_queue_panel"].transform.localPosition;
        switch (pos)
        {
            case MARCH_QUEUE_STATUS.REINFORCE:
                {
                    go_pos.x = 73f;
                    m_ui_container["troops_queue_panel"].transform.localPosition = go_pos;
                    m_ui_container["troops_queue_tab_group"]["reinforce_tab_status"].SetTab();
                }
                break;
            case MARCH_QUEUE_STATUS.LOCK_DRAGON:
                {
                    go_pos.x = -44f;
                    m_ui_container["troops_queue_panel"].transform.localPosition = go_pos;
                    m_ui_container["troops_queue_tab_group"]["lock_dragon_tab_status"].SetTab();
                }
                break;
            case MARCH_QUEUE_STATUS.UNLOCK_DRAGON:
                {
                    go_pos.x = 200f;
                    m_ui_container["troops_queue_panel"].transform.localPosition = go_pos;
                    m_ui_container["troops_queue_tab_group"]["unlock_dragon_tab_status"].SetTab();
                }
                break;
            default:
                break;
        }
    }

    private void SetTroopsQueueInfo()
    {
        // Every pooled icon is returned first, so the display always mirrors m_troops_queue_list
        // from scratch.
        m_troops_queue.ReturnAllItem();
        List<MarchQueuePosBrief> brief_list = GetCurMarchQueueList();
        for (int i = 0; i < m_troops_queue_list.Count; i++)
        {
            TroopSize troop_size = m_troops_queue_list[i];
            Transform brief_trans = m_troops_queue.AddItem();
            // Entry i of the layout's brief list gives slot i its position, scale, alpha and draw
            // order; the loop ends once the queued troops outnumber the slots.
            if (i >= brief_list.Count)
            {
                break;
            }
            MarchQueuePosBrief brief = brief_list[i];
            brief_trans.localPosition = brief.pos;
            brief_trans.localScale = brief.scale;
            m_ui_container[brief_trans].alpha = brief.alpha;
            m_ui_container[brief_trans]["troops_icon"].depth = brief.order;
            m_ui_container[brief_trans]["troops_icon"].icon = DataUtil.GetIconName(ICON_TYPE.TROOPS_ROLE, troop_size.m_id);
        }
    }

    private List<MarchQueuePosBrief> GetCurMarchQueueList()
    {
        // Each layout has its own slot table in MarchSelectModel; the empty list only survives if
        // the status matches no case.
        List<MarchQueuePosBrief> list = new List<MarchQueuePosBrief>();
        MARCH_QUEUE_STATUS pos = GetMarchQueueStatus();
        switch (pos)
        {
            case MARCH_QUEUE_STATUS.REINFORCE:
                list = MarchSelectModel.GetReinforceMarchQueueBriefList();
                break;
            case MARCH_QUEUE_STATUS.LOCK_DRAGON:
                list = MarchSelectModel.GetNoDragonMarchQueueBriefList();
                break;
            case MARCH_QUEUE_STATUS.UNLOCK_DRAGON:
                list = MarchSelectModel.GetHaveDragonMarchQueueBriefList();
                break;
        }
        return list;
    }


    private Transform GetCurMarchQueueTab()
    {
        // The reinforce tab is the fallback if no case matches.
        Transform tab = m_ui_container["troops_queue_tab_group"]["reinforce_tab_status"].transform;
        MARCH_QUEUE_STATUS pos = GetMarchQueueStatus();
        switch (pos)
        {
            case MARCH_QUEUE_STATUS.REINFORCE:
                tab = m_ui_container["troops_queue_tab_group"]["reinforce_tab_status"].transform;
                break;
            case MARCH_QUEUE_STATUS.LOCK_DRAGON:
                tab = m_ui_container["troops_queue_tab_group"]["lock_dragon_tab_status"].transform;
                break;
            case MARCH_QUEUE_STATUS.UNLOCK_DRAGON:
                tab = m_ui_container["troops_queue_tab_group"]["unlock_dragon_tab_status"].transform;
                break;
        }
        return tab;
    }

    private void SetKnightRoleInfo(int status, Hashtable hash_param)
    {
        // Targets the queue tab of the current layout, so the knight portrait appears beside that
        // layout's troop slots.
        Transform tab = GetCurMarchQueueTab();
        MARCH_QUEUE_STATUS pos = GetMarchQueueStatus();

        if (status == 0)
        {
            // In the REINFORCE layout a selected knight (status 0) does not show a portrait;
            // instead the MarchSelect action_close message is broadcast.
            if (pos != MARCH_QUEUE_STATUS.REINFORCE)
            {
                m_ui_container[tab]["have_knight_tab_status"].SetTab();
                KnightDetail knight_detail = (KnightDetail)hash_param["knight_detail"];
                m_ui_container[tab]["knight_icon"].icon = knight_detail.m_icon_name;
            }
            else
            {
                MsgManager.Broadcast(MsgHelper.Action("MarchSelect", "action_close"), new Hashtable());
            }
        }
        else
        {
            // Any status other than 0 shows the no-knight tab, whatever the layout.
            m_ui_container[tab]["no_knight_tab_status"].SetTab();
        }
    }

    private void LoadDragonPrefab(bool is_dragon_ready)
    {
        // The ready and rest poses use different resources for the same skin.
        int skin_id = DragonSkinModel.GetCurrDragonSkinId();
        string dragon_res_name = is_dragon_ready ? DragonSkinModel.GetDragonReadyResNameBySkinId(skin_id) :
            DragonSkinModel.GetDragonRestResNameBySkinId(skin_id);
        // 1.删除当前龙
        GameObject go_dragon_role_root = m_ui_container["troops_queue_info_root"]["dragon_role_root"].gameObject;
        // If the current child's name already contains the wanted resource name, the model stays
        // and nothing is reloaded.
        if (go_dragon_role_root.transform.childCount > 0)
        {
            GameObject cur_dragon_prefab = go_dragon_role_root.transform.GetChild(0).gameObject;
            if (cur_dragon_prefab.name.Contains(dragon_res_name))
            {
                return;
            }
            // DestroyImmediate removes the old model at once, so GetChild(0) on the next call
            // cannot return a model that is still pending destruction.
            UnityEngine.Object.DestroyImmediate(cur_dragon_prefab);
        }
        // 2.加载新的
        GameObject anim_prefab = ResourceManager.Load("prefab/scene/FreeMap/BuildingAnimation/" + dragon_res_name) as GameObject;
        // If the resource fails to load, the root stays empty because the old model was already
        // removed.
        if (anim_prefab == null)
        {
            return;
        }
        GameObject build = Util.AddChild(m_ui_container[go_dragon_role_root].gameObject, anim_prefab);
        // Skin 7 uses the same offset and scale in both poses; other skins get a pose-specific
        // offset at scale 1.
        if (is_dragon_ready)
        {
            if (skin_id == 7)
            {
                build.transform.localPosition = new Vector3(0f, 0f, 1f);
                build.transform.localScale = new Vector3(1.1f, 1.1f, 1f);
            }
            else
            {
                build.transform.localPosition = new Vector3(22f, -5f, 3f);
                build.transform.localScale = new Vector3(1f, 1f, 1f);
            }
        }
        else
        {
            if (skin_id == 7)
            {
                build.transform.localPosition = new Vector3(0f, 0f, 1f);
                build.transform.localScale = new Vector3(1.1f, 1.1f, 1f);
            }
            else
            {
                build.transform.localPosition = new Vector3(22f, 4f, 1f);
                build.transform.localScale = new Vector3(1f, 1f, 1f);
            }
        }
        // Sets the sorting layer on the new model's transform so it draws in a chosen layer.
        m_ui_container[build.transform].sortingLayerID = 5;
    }

    private IEnumerator view_select_troops_page(Hashtable map)
    {
        m_march_param = (MarchSelectParam)map["march_param"];
        m_page_tab.SetTab(m_ui_container["select_troops_page"].transform);
        // The queue list and its icons are emptied, so the page starts with no troops queued.
        m_troops_queue_list.Clear();
        m_troops_queue.ReturnAllItem();
        m_ui_container["troops_bg_icon"].icon = DataUtil.GetIconName(ICON_TYPE.ICON_BG, 14);


        bool is_first_page = (bool)map["is_first_page"];
        bool is_end_page = (bool)map["is_end_page"];
        m_brief_list = (List<TroopBrief>)map["brief_list"];
        // Without load_max_num the load bar falls back to the no-limit display; without rate the
        // divisor is 1.
        if (map.ContainsKey("load_max_num"))
        {
            m_troop_load_max = (int)map["load_max_num"];
        }
        else
        {
            m_troop_load_max = -1;
        }

        if (map.ContainsKey("rate"))
        {
            m_rate = (int)map["rate"];
        }
        else
        {
            m_rate = 1;
        }

        // Integer division: a load limit of 2500 at rate 1000 gives 2, and any limit below the
        // rate gives 0.
        m_real_troop_load_max = m_troop_load_max / m_rate;

        // Both values keep their previous contents when the map omits the key.
        if (map.ContainsKey("map_tile_base"))
        {
            m_map_tile_base = (MapTileBase)map["map_tile_base"];
        }
        if(map.ContainsKey("max_troop_num"))
        {
            m_max_troop_num = (long)map["max_troop_num"];
        }
        // Order matters: the queue layout and capacity need the tile and max troop count set
        // above, and SetTroopKnightInfo creates the rows that the quick-select status reads.
        SetMarchQueueStatusInfo();
        SetTroopsCapacity();

        // 龙状态信息
        SetDragonInfo(map);

        SetTroopKnightInfo(map);

        SetQuickSelectBtnStatus();

        SetMarchTimeBuffInfo();

        // 按钮状态
        SetBtnStatus( "select_troops_page", is_first_page, is_end_page, m_march_param.m_march_type, map );

        yield break;
    }

    private void SetTroopKnightInfo(Hashtable map, bool re_pos = true)
    {
        // Two layouts: the empty-state scroll view when there are no troops, otherwise the troop
        // list with a knight item on top.
        if (m_brief_list.Count == 0)
        {
            m_troop_list_tab.SetTab(m_ui_container["no_troops_status_scroll_view"].transform);
            // Knight select type 2 hides the knight item; otherwise it is shown and filled through
            // the overload that targets a given transform.
            if (m_map_tile_base.m_knight_limit.m_select_type == 2)
            {
                m_ui_container["no_troops_status_scroll_view"]["knight_list_item"].active = false;
            }
            else
            {
                m_ui_container["no_troops_status_scroll_view"]["knight_list_item"].active = true;
                SetKnightInfo(map, m_ui_container["no_troops_status_scroll_view"]["knight_list_item"].transform);
            }
            // UpdateView is called with fixed arguments here; the list layout below forwards
            // re_pos instead.
            m_no_troops_status.UpdateView(true, false, false);

            if (map.ContainsKey("hide_knight_select_bt"))
            {
                m_ui_container["no_troops_status_scroll_view"]["select_knight_btn"].active = false;
            }
        }
        else
        {
            m_troop_list_tab.SetTab(m_ui_container["troops_list_status"].transform);
            if (m_map_tile_base.m_knight_limit.m_select_type == 2)
            {
                m_ui_container["troops_list_panel"]["knight_list_item"].active = false;
            }
            else
            {
                m_ui_container["troops_list_panel"]["knight_list_item"].active = true;
                SetKnightInfo(map);
            }
            // 开始为循环设定数据
            if (m_brief_list.Count > 0)
            {
                // Instantiate writes one transform per troop into m_brief_trans_list; each row is
                // then filled and may replay a saved count from m_march_param.
                m_troop_list.Instantiate(m_brief_list.Count, ref m_brief_trans_list);
                for (int i = 0; i < m_brief_list.Count; i++)
                {
                    SetTroopItemValue(m_brief_trans_list[i], i);
                }
            }
            // The caller can hide the select-knight button by putting the hide_knight_select_bt
            // key in the map; its value is not read.
            if (map.ContainsKey("hide_knight_select_bt"))
            {
                m_ui_container["troops_list_status"]["select_knight_btn"].active = false;
            }
            UiUtil.SetWidgetUpDown(m_ui_container["troops_list_panel"]["knight_list_item"].transform,
                                     m_ui_container["troops_list_panel"]["troop_item_list_root"].transform,
                                     0f);
            // re_pos is passed through as UpdateView's first argument; the refresh handlers pass
            // false, or pass_knight.
            m_knight_troop_list.UpdateView(re_pos, false, true);
        }
    }

    private void SetQuickSelectBtnStatus()
    {
        // A tile whose troop limit has select type 2 always enables quick select; otherwise it is
        // greyed when there are no troops or the capacity is 0.
        if (m_map_tile_base.m_troop_limit.m_select_type == 2)
        {
            m_ui_container["select_troops_page"]["grey_btn"].active = false;
            m_ui_container["select_troops_page"]["quick_select_btn"].active = true;
        }
        else if (m_brief_list.Count == 0 || m_max_troop_num == 0)
        {
            m_ui_container["select_troops_page"]["grey_btn"].active = true;
            m_ui_container["select_troops_page"]["quick_select_btn"].active = false;
        }
        else
        {
            m_ui_container["select_troops_page"]["grey_btn"].active = false;
            m_ui_container["select_troops_page"]["quick_select_btn"].active = true;
        }
        // With the preset VIP level, both button labels move to x = -22 and the open or close flag
        // reflects whether TroopPresetSelectPop is active. Without it, both flags are hidden and
        // the labels return to x = 0. y and z are kept in both cases.
        if (TroopPresetModel.HasReachTroopPresetVipLevel())
        {
            var pos_transform = m_ui_container["select_troops_page"]["quick_select_btn"]["quick_select_btn_lb"].transform;
            var pos = pos_transform.localPosition;
            m_ui_container["select_troops_page"]["quick_select_btn"]["quick_select_btn_lb"].transform.localPosition = new Vector3(-22, pos.y, pos.z);
            var pos_gray_transform = m_ui_container["select_troops_page"]["grey_btn"]["quick_select_btn_lb"].transform;
            var pos_gray = pos_gray_transform.localPosition;
            m_ui_container["select_troops_page"]["grey_btn"]["quick_select_btn_lb"].transform.localPosition = new Vector3(-22, pos_gray.y, pos_gray.z);
            if (WindowManager.GetActive("TroopPresetSelectPop"))
            {
                m_ui_container["open_flag_sp"].active = true;
                m_ui_container["close_flag_sp"].active = false;
            }
            else
            {
                m_ui_container["open_flag_sp"].active = false;
                m_ui_container["close_flag_sp"].active = true;
            }
        }
        else
        {
            m_ui_container["open_flag_sp"].active = false;
            m_ui_container["close_flag_sp"].active = false;
            var pos_transform = m_ui_container["select_troops_page"]["quick_select_btn"]["quick_select_btn_lb"].transform;
            var pos = pos_transform.localPosition;
            m_ui_container["select_troops_page"]["quick_select_btn"]["quick_select_btn_lb"].transform.localPosition = new Vector3(0, pos.y, pos.z);
            var pos_gray_transform = m_ui_container["select_troops_page"]["grey_btn"]["quick_select_btn_lb"].transform;
            var pos_gray = pos_gray_transform.localPosition;
            m_ui_container["select_troops_page"]["grey_btn"]["quick_select_btn_lb"].transform.localPosition = new Vector3(0, pos_gray.y, pos_gray.z);
        }
    }

    private void SetMarchTimeBuffInfo()
    {
        // GetMarchTime takes the param by reference; the buff it writes out is not used, and only
        // the returned seconds are shown, formatted by SecToDHMS.
        float buff = 0f;
        int value = MarchSelectModel.GetMarchTime(ref m_march_param, ref buff);
        m_ui_container["troop_info_root"]["march_time_root"]["time_lb"].text = Util.SecToDHMS(value);
    }

    private IEnumerator view_troop_fit_btn(Hashtable map)
    {
        // troop_id is unboxed as int and then widened to long for comparison with list ids.
        int idx = (int)map["troop_idx"];
        long id = (int)map["troop_id"];

        long current_troop_capacity = GetTroopsCapacity();
        long troop_should_be = m_max_troop_num;
        long own_num = 0;
        long select_num = 0;

        // select_num stays 0 when the troop is not in m_march_param yet.
        own_num = m_brief_list[idx].m_own;
        for (int i = 0; i < m_march_param.m_troop_list.Count; i++)
        {
            if (id == m_march_param.m_troop_list[i].m_id)
            {
                select_num = m_march_param.m_troop_list[i].m_num;
                break;
            }
        }

        long capacity_diff = troop_should_be - current_troop_capacity;
        long own_to_select_diff = own_num - select_num;
        long target_select_num = 0;
        // Example: capacity 1000 with 700 selected gives 300 free. A row owning 500 with 100
        // selected has 400 unselected, which is more than 300, so the target is 300 + 100 = 400
        // and the slider is set to 0.8. If only 250 were unselected, the row would take everything
        // it owns.
        if (capacity_diff > 0)
        {
            // 容量可加，获取目前选择的总数，把不足的数补上,同时不能超过可选择上限
            if (own_to_select_diff <= capacity_diff)
            {
                target_select_num = own_num;
            }
            else
            {
                target_select_num = capacity_diff + select_num;
            }
        }
        else
        {
            // 容量过量，减去已超额的总数
            capacity_diff = -capacity_diff;
            if (select_num > capacity_diff)
            {
                target_select_num = select_num - capacity_diff;
            }
            else
            {
                target_select_num = 0;
            }
        }
        // Only the slider is set; this handler does not write to m_march_param itself.
        m_ui_container[m_brief_trans_list[idx]]["item_slider"].sliderValue = target_select_num * 1f / own_num;
        yield break;
    }

    private IEnumerator view_open_troop_preset_select_pop(Hashtable map)
    {
        // Shows the open flag while the preset popup is up; the close handler reverses it.
        m_ui_container["open_flag_sp"].active = true;
        m_ui_container["close_flag_sp"].active = false;
        yield break;
    }

    private IEnumerator view_close_troop_preset_select_pop(Hashtable map)
    {
        m_ui_container["open_flag_sp"].active = false;
        m_ui_container["close_flag_sp"].active = true;
        yield break;
    }


    private IEnumerator view_quick_select_update(Hashtable map)
    {
        m_march_param = (MarchSelectParam)map["march_param"];
        // The incoming flag is the state after the press (true fills, false clears). It is inverted
        // here, so the branch below fills when it came true and clears when it came false.
        has_quick_select = !(bool)map["has_quick_select"];

        // A copied list is used because GetOptimizedSelectList writes reduced counts back into the
        // list it receives, while the rates are taken against the original counts in m_brief_list.
        List<TroopBrief> brief_list = new List<TroopBrief>(m_brief_list);
        if (!has_quick_select)
        {
            // Types 4 and 2 fill by load capacity; every other type fills by troop count, spread
            // across tiers.
            if (m_march_param.m_march_type == 4 ||
                m_march_param.m_march_type == 2)
            {
                m_troop_list_value = GetOptimizedSelectMaxLoaList(brief_list, m_max_troop_num, m_troop_load_max, m_march_param.m_has_dragon, true);
            }
            else
            {
                m_troop_list_value = GetOptimizedSelectList(brief_list, m_max_troop_num);
            }
            // The old selection is cleared before the sliders are moved, so only the new counts
            // remain.
            m_march_param.m_troop_list.Clear();

            for (int i = 0; i < brief_list.Count; i++)
            {
                // When the slider already holds the target, it is set to half the target first, so
                // the final assignment is always a change from the current value.
                if (m_ui_container[m_brief_trans_list[i]]["item_slider"].sliderValue == m_troop_list_value[i] &&
                    m_troop_list_value[i] != 0)
                {
                    m_ui_container[m_brief_trans_list[i]]["item_slider"].sliderValue = m_troop_list_value[i] / 2;
                }
                m_ui_container[m_brief_trans_list[i]]["item_slider"].sliderValue = m_troop_list_value[i];
            }
            has_quick_select = true;
        }
        else
        {
            // Clearing sets every row's slider to 0 and leaves m_march_param as passed in.
            for (int i = 0; i < brief_list.Count; i++)
            {
                m_ui_container[m_brief_trans_list[i]]["item_slider"].sliderValue = 0f;
            }

            has_quick_select = false;
        }
        // Knight info and dragon info are redrawn from this map after the sliders change.
        if (m_brief_list.Count == 0)
        {
            SetKnightInfo(map, m_ui_container["no_troops_status"]["knight_list_item"].transform);
        }
        else
        {
            SetKnightInfo(map);
        }
        SetDragonInfo(map);
        yield break;
    }

	// 快捷选兵
	public IEnumerator view_use_troop_plan(Hashtable hash_param)
    {
        // GetTroopPresetById is used directly; each preset entry's m_plan_rate is read in parts
        // per 10000.
        int plan_id = (int)hash_param["plan_id"];
        TroopPreset troop_preset = TroopPresetModel.GetTroopPresetById(plan_id);
        for (int trans_idx = 0; trans_idx < m_brief_trans_list.Count; trans_idx++)
        {
            // 解析检查是否有相同id的部队
            List<string> param_list = Util.GetParamList(m_brief_trans_list[trans_idx].name);
            // Row names start with the row index and troop id, prepended by SetTroopItemValue, so
            // param 1 is the troop id.
            int troops_id = int.Parse(param_list[1]);
            for (int preset_index = 0; preset_index < troop_preset.m_troop_list.Count; ++preset_index)
            {
                if (troop_preset.m_troop_list[preset_index].m_id == troops_id)
                {
                    // 选择
                    float slider_value = (float)troop_preset.m_troop_list[preset_index].m_plan_rate * (float)m_max_troop_num / 10000f;
                    slider_value = slider_value / troop_preset.m_troop_list[preset_index].m_own;
                    // The same halve-then-set step as quick select, so a slider that already holds
                    // the value still receives a change.
                    if (m_ui_container[m_brief_trans_list[trans_idx]]["item_slider"].sliderValue == slider_value &&
                        slider_value != 0)
                    {
                        m_ui_container[m_brief_trans_list[trans_idx]]["item_slider"].sliderValue = slider_value / 2;
                    }
                    m_ui_container[m_brief_trans_list[trans_idx]]["item_slider"].sliderValue = slider_value;
                    break;
                }
            }
        }
        yield break;
    }

    private List<float> GetOptimizedSelectList(List<TroopBrief> brief_list, long max_troop_num)
    {
        // Pre-fills one zero per troop type from TrainModel; list index i is then used as brief
        // index i, so rows past the type count would be out of range.
        List<float> list = new List<float>();
        // 默认所有都是0
        for (int i = 0, count = TrainModel.GetTroopTypeNum(); i < count; i++)
        {
            list.Insert(i, 0);
        }
        // The budget is read from m_max_troop_num. Tiers are filled from the highest down, and
        // each tier repeats equal-share passes until none of its troops changes.
        long calq_troop_num = m_max_troop_num;
        bool to_end = false;
        int max_tier = TrainModel.GetTroopMaxTier();
        for (int tier = max_tier; tier > 0; tier--)
        {
            if (to_end)
                break;
            bool isFresh = true;
            while (isFresh)
            {
                if (to_end)
                    break;
                isFresh = false;
                // Starting from the full capacity, avg becomes the smallest non-zero count left in
                // this tier, so one pass can take that much from every troop without emptying any
                // of them early.
                long avg = m_max_troop_num;
                int num = 0;
                int residue = 0;
                for (int i = 0; i < brief_list.Count; i++)
                {
                    if (tier == brief_list[i].m_tier)
                    {
                        if (brief_list[i].m_own != 0)
                        {
                            if (avg > brief_list[i].m_own)
                                avg = brief_list[i].m_own;
                            num++;
                        }
                    }
                }

                // If the budget cannot give every troop avg, it is split evenly and the remainder
                // goes one each to the first troops. Example: 7 left for two troops owning 10
                // gives avg 3 and residue 1, so they take 4 and 3.
                if (calq_troop_num - avg * num < 0)
                {
                    avg = calq_troop_num / num;
                    residue = (int)calq_troop_num % num;
                }

                for (int i = 0; i < brief_list.Count; i++)
                {
                    // brief holds a troop's remaining count, and the taken amount is original
                    // minus remaining. Example: a budget of 1000 over tier troops owning 300 and
                    // 500 takes 300 from each (rates 1 and 0.6), then the last 200 of the second
                    // troop, leaving 200 for lower tiers.
                    TroopBrief brief = new TroopBrief();
                    brief = brief_list[i];
                    if (tier == brief.m_tier && brief.m_own != 0)
                    {
                        brief.m_own = (int)(brief.m_own - avg);
                        calq_troop_num -= avg;
                        if (residue > 0)
                        {
                            if (brief_list[i].m_own > 0)
                            {
                                calq_troop_num--;
                                brief.m_own--;
                                residue--;
                            }
                        }
                        if (brief.m_own != 0)
                        {
                            // The budget ran out in the middle of a troop: record its partial rate
                            // and stop every loop.
                            if (calq_troop_num == 0)
                            {
                                // 需要完成
                                float rate = (m_brief_list[i].m_own - brief.m_own) * 1f / m_brief_list[i].m_own;
                                list[i] = rate;
                                to_end = true;
                                break;
                            }
                            isFresh = true;
                            brief_list[i] = brief;
                            float rate_cal = (m_brief_list[i].m_own - brief.m_own) * 1f / m_brief_list[i].m_own;
                            list[i] = rate_cal;
                        }
                        else
                        {
                            // A troop used up completely gets rate 1; if this also exhausted the
                            // budget, the outer loops end on their next check.
                            list[i] = 1;
                            if (calq_troop_num == 0)
                            {
                                to_end = true;
                            }
                            brief_list[i] = brief;

                        }
                    }
                }
            }
        }
        return list;
    }

    private List<float> GetOptimizedSelectMaxLoaList(List<TroopBrief> brief_list, long max_troop_num, long max_load, bool has_hero = true, bool over = true)
    {
        // Takes troops in list order, each fully when both limits allow. Load per troop is scaled
        // by buff 34 in parts per 10000, so 2000 gives a load 1.2 times the base.
        List<float> list = new List<float>();
        // 默认所有都是0
        for (int i = 0; i < TrainModel.GetTroopTypeNum(); i++)
        {
            list.Insert(i, 0);
        }
        long already_load = 0;
        int buff = BuffModel.GetTotalBuff(34, has_hero);
        long would_load = 0;
        long would_num = 0;
        for (int i = 0; i < brief_list.Count; i++)
        {
            if (already_load != max_load)
            {
                TroopSize size = new TroopSize();
                float load = brief_list[i].m_load * (1 + buff * 0.0001f);
                // A non-positive scaled load falls back to the unscaled base load.
                if (load <= 0)
                {
                    load = brief_list[i].m_load;
                }
                bool isMax = false;
                // would_load first holds the troop count after taking this row; when that exceeds
                // max_troop_num, only the remainder is counted and isMax is set. It is then
                // overwritten with the resulting load.
                would_load = would_num + brief_list[i].m_own;
                if (would_load > max_troop_num)
                {
                    would_load = already_load + (int)(load * (max_troop_num - would_num));
                    isMax = true;
                }
                else
                {
                    would_load = already_load + (int)(load * brief_list[i].m_own);
                }
                // The load limit is reached partway through this row. Example: 1000 free load at
                // 30 per troop gives 33.3, plus 1 when over is true, truncating to 34.
                // already_load is then pinned to the limit, so the next iteration stops.
                if (would_load > max_load)
                {
                    size.m_id = brief_list[i].m_id;
                    // whether part select
                    size.m_num = (int)((max_load - already_load) / load + (over == true ? 1 : 0));
                    already_load = max_load;
                }
                else
                {
                    // The row fits: add its load and take either all of it or the remainder of the
                    // troop capacity.
                    already_load += (int)(brief_list[i].m_own * load);
                    size.m_id = brief_list[i].m_id;
                    if (isMax)
                    {
                        size.m_num = (int)(max_troop_num - would_num);
                    }
                    else
                    {
                        size.m_num = brief_list[i].m_own;
                    }
                }
                // Each rate is the count taken over the row's original count in m_brief_list.
                list[i] = size.m_num * 1f / m_brief_list[i].m_own;
                would_num += size.m_num;
                // Stops once the troop capacity is filled exactly.
                if (would_num == max_troop_num)
                {
                    break;
                }
            }
            else
            {
                break;
            }
        }
        return list;
    }

    private IEnumerator view_select_resources_page(Hashtable map)
    {
        m_march_param = (MarchSelectParam)map["march_param"];
        m_page_tab.SetTab(m_ui_container["select_resources_page"].transform);
        // resource_list, resource_limit, march_time and tax_rate are all required keys; unboxing
        // any missing one throws.
        bool is_first_page = (bool)map["is_first_page"];
        bool is_end_page = (bool)map["is_end_page"];
        m_resource_list = (List<Resource>)map["resource_list"];
        m_resource_limit = (long)map["resource_limit"];
        m_march_time = (int)map["march_time"];
        float tax_rate = (float)map["tax_rate"];

        SetBtnStatus( "select_resources_page", is_first_page, is_end_page, m_march_param.m_march_type );

        // 开始为循环设定数据
        resource_list.GopInstantiate( m_resource_list.Count, ref m_resource_trans_list );
        for (int i = 0; i < m_resource_list.Count; i++)
        {
            SetResourceItem( m_resource_trans_list[i], i );
        }

        // The capacity tab is set after the rows, because rows replaying saved amounts change
        // nothing in m_march_param, which is what this sums.
        SetResourceCapacity();
        m_ui_container["time_root"]["time_lb"].text = Util.SecToDHMS(m_march_time);
        m_ui_container["tax_rate_desc"].text = DocmData.GetEscLabel( 33039, tax_rate.ToString() );
        m_ui_container["select_resources_page"]["title"].text = DocmData.GetLabel(33038);
        m_ui_container["resource_within_the_limit"]["limit_icon"].icon = DataUtil.GetIconName(1000, 32);
        m_ui_container["resource_beyond_the_limit"]["limit_icon"].icon = DataUtil.GetIconName(1000, 32);
        yield break;
    }

    private long GetSelectedResourceNum()
    {
        // Sums every resource currently chosen in m_march_param.
        long num = 0;
        for (int i = 0; i < m_march_param.m_resource_list.Count; i++)
        {
            num += m_march_param.m_resource_list[i].m_own;
        }

        return num;
    }

    private long GetSelectedResourceNum(int except_id)
    {
        // Leaves out the resource being edited, so its old amount does not count against its own
        // new limit.
        long num = 0;
        for (int i = 0; i < m_march_param.m_resource_list.Count; i++)
        {
            if (m_march_param.m_resource_list[i].m_id != except_id)
            {
                num += m_march_param.m_resource_list[i].m_own;
            }
        }

        return num;
    }

    private long GetSelectedTroopNum(int except_id)
    {
        // Same exclusion for troops. Example: capacity 1000 with 400 of this troop and 300 of
        // another selected gives 700 free for this row.
        long num = 0;
        for (int i = 0; i < m_march_param.m_troop_list.Count; i++)
        {
            if (m_march_param.m_troop_list[i].m_id != except_id)
            {
                num += m_march_param.m_troop_list[i].m_num;
            }
        }

        return num;
    }

    private void SetResourceCapacity()
    {
        long num = GetSelectedResourceNum();
        // Equal to the limit counts as within; both branches write the same "num&limit" label and
        // differ only in the tab shown.
        if (num <= m_resource_limit)
        {
            m_resource_status_tab.SetTab( m_ui_container["resource_within_the_limit"].transform );
            m_ui_container["resource_within_the_limit"]["limit_lb"].text = DocmData.GetEscLabel( 8, Util.LongValueToCommaString(num) + "&" + Util.LongValueToCommaString(m_resource_limit) );
        }
        else
        {
            m_resource_status_tab.SetTab( m_ui_container["resource_beyond_the_limit"].transform );
            m_ui_container["resource_beyond_the_limit"]["limit_lb"].text = DocmData.GetEscLabel( 8, Util.LongValueToCommaString(num) + "&" + Util.LongValueToCommaString(m_resource_limit));
        }
    }

    private void SetKnightItem(Transform trans, int idx)
    {
        if (idx >= m_knight_list.Count)
        {
            return;
        }

        // The index and id are prepended to the row name; callbacks read them back with
        // GetParamList.
        trans.name = Util.AddParam(idx) + Util.AddParam(m_knight_list[idx].m_id) + trans.name;

        UITransform tr = m_ui_container[trans]["item_level"];
        int level_id = 6;
        KnightDetail knight = m_knight_list[idx];
        tr.text = DocmData.GetEscLabel(level_id, knight.m_level.ToString());
        m_ui_container[trans]["item_name"].text = m_knight_list[idx].m_name;
        m_ui_container[trans]["item_icon"].icon = m_knight_list[idx].m_icon_name;
        m_ui_container[trans]["select_box_btn"]["select_sp"].active = false;
        // The exp button is shown only for knights that can level up.
        if (!m_knight_list[idx].m_can_level_up)
        {
            m_ui_container[trans]["exp_btn"].active = false;
        }
        else
        {
            m_ui_container[trans]["exp_btn"].active = true;
        }
    }

    private void SetTroopItemValue(Transform trans, int idx)
    {
        // Rows beyond the brief list are left untouched.
        if (idx >= m_brief_list.Count)
        {
            return;
        }
        // Index and id go in front of the existing name, and the callbacks read param 0 as the row
        // index and param 1 as the troop id.
        trans.name = Util.AddParam(idx) + Util.AddParam(m_brief_list[idx].m_id) + trans.name;
        m_ui_container[trans]["troop_bg"].icon = DataUtil.GetIconName(ICON_TYPE.ICON_SMALL_TEXTURE, 64);
        m_ui_container[trans]["item_name"].text = m_brief_list[idx].m_name;
        m_ui_container[trans]["own_num"].text = Util.LongValueToCommaString( m_brief_list[idx].m_own );
        m_ui_container[trans]["troop_icon"].icon = m_brief_list[idx].m_icon_name;
        UiUtil.SetTroopType(m_ui_container[trans]["troop_type_icon"], m_brief_list[idx].m_category, m_brief_list[idx].m_tier, m_ui_container[trans]["gem_root"].transform);
        // 开始设定调整, 若是第一次开启，设定为0，若是第二次开启，则设定为上次为之。清除回调
        m_ui_container[trans]["item_input"].inputCallBack = null;
        m_ui_container[trans]["item_slider"].sliderCallBack = null;
        m_ui_container[trans]["item_input"].input.value = "0";
        m_ui_container[trans]["item_slider"].sliderValue = 0;
        // 设定回调
        m_ui_container[trans]["item_input"].inputCallBack = TroopsInputOverCallBack;
        m_ui_container[trans]["item_slider"].sliderCallBack = OnTroopsItemSliderChange;
        // A troop already in m_march_param has its count replayed through TroopsInputOverCallBack.
        // UIInput.current is pointed at this row because that callback finds its row through it,
        // and it is cleared again afterwards.
        for (int i = 0; i < m_march_param.m_troop_list.Count; i++)
        {
            if (m_march_param.m_troop_list[i].m_id == m_brief_list[idx].m_id)
            {
                // The row's item_line depth is set from its index whenever a saved count is
                // replayed.
                m_ui_container[trans]["item_line"].depth = idx - 10000;
                UIInput input = m_ui_container[trans]["item_input"].input;
                TroopSize troop = m_march_param.m_troop_list[i];
                input.value = troop.m_num.ToString();
                UIInput.current = m_ui_container[trans]["item_input"].input;
                TroopsInputOverCallBack();
                UIInput.current = null;
            }
        }
    }

    private void SetResourceItem(Transform trans, int idx)
    {
        if (idx >= m_resource_list.Count)
        {
            return;
        }
        // Row names carry index and id in the same way as troop rows.
        trans.name = Util.AddParam(idx) + Util.AddParam(m_resource_list[idx].m_id) + trans.name;
        m_ui_container[trans]["item_name"].text = m_resource_list[idx].m_name;
        m_ui_container[trans]["item_icon"].icon = m_resource_list[idx].m_icon_name;
        m_ui_container[trans]["item_max_num"].text = Util.LongValueToCommaString(m_resource_list[idx].m_own);

        // 开始设定调整, 若是第一次开启，设定为0，若是第二次开启，则设定为上次为之。清除回调
        m_ui_container[trans]["item_input"].inputCallBack = null;
        m_ui_container[trans]["item_slider"].sliderCallBack = null;

        // When m_march_param already holds resources, saved amounts are replayed and rows without
        // a saved entry keep their current values; only an empty selection resets every row to 0.
        if (m_march_param.m_resource_list.Count > 0 )
        {
            for (int i = 0; i < m_march_param.m_resource_list.Count; i++)
            {
                if (m_march_param.m_resource_list[i].m_id == m_resource_list[idx].m_id)
                {
                    UIInput input = m_ui_container[trans]["item_input"].input;
                    Resource resource = m_march_param.m_resource_list[i];
                    input.value = resource.m_own.ToString();
                    UIInput.current = m_ui_container[trans]["item_input"].input;
                    ResourceInputOverCallBack();
                    UIInput.current = null;
                }
            }
        }
        else
        {
            // 初次打开界面不调用inputoverback
            m_ui_container[trans]["item_input"].input.value = "0";
            m_ui_container[trans]["item_slider"].sliderValue = 0;
        }
        // 设定回调
        m_ui_container[trans]["item_input"].inputCallBack = ResourceInputOverCallBack;
        m_ui_container[trans]["item_slider"].sliderCallBack = OnResourceItemSliderChange;


    }

    private void ResourceInputOverCallBack()
    {
        // The row is found from UIInput.current's parent, so UIInput.current must point at an
        // input in a resource row when this runs.
        Transform trans = UIInput.current.transform.parent;
        List<string> list = Util.GetParamList(trans.name);
        int resource_idx = int.Parse(list[0]);
        string value = m_ui_container[trans]["item_input"].text;
        value = Util.CommaStringToLongValue(value).ToString();

        long num = 0;
        if (string.IsNullOrEmpty(value))
        {
            value = "0";
        }
        // Text that does not parse falls back to the full owned amount, which the clamps below
        // then limit.
        if ( !long.TryParse(value, out num) )
        {
            num = m_resource_list[resource_idx].m_own;
        }

        // Example: limit 10000 with 7000 chosen elsewhere leaves 3000. Typing 4000 for a resource
        // owning 5000 gives 3000, shown as "3,000" with a slider value of 0.6.
        long capacity = m_resource_limit - GetSelectedResourceNum(m_resource_list[resource_idx].m_id);
        // The capacity clamp is skipped when the resource owns nothing; the owned clamp below then
        // forces 0.
        if (m_resource_list[resource_idx].m_own != 0 && capacity < num)
        {
            num = capacity;
        }

        if (num < 0)
        {
            num = 0;
        }
        else if (num > m_resource_list[resource_idx].m_own)
        {
            num = m_resource_list[resource_idx].m_own;
        }

        float slider_value = 0;
        if (m_resource_list[resource_idx].m_own > 0)
        {
            slider_value = (float)num / (float)m_resource_list[resource_idx].m_own;
        }

        // Only the input text and slider are written here; m_march_param changes through
        // OnResourceItemSliderChange.
        UIInput.current.value = Util.LongValueToCommaString(num);
        m_ui_container[trans]["item_slider"].sliderValue = slider_value;
    }

    private void OnResourceItemSliderChange()
    {
        Transform trans = UIProgressBar.current.transform.parent;
        List<string> list = Util.GetParamList(trans.name);
        int resource_idx = int.Parse(list[0]);
        int resource_id = int.Parse(list[1]);

        // The slider is capped at remaining capacity over owned. Example: 3000 free and 5000 owned
        // caps it at 0.6, so a drag to 0.8 snaps back and gives 3000.
        long capacity = m_resource_limit - GetSelectedResourceNum(resource_id);
        if (m_resource_list[resource_idx].m_own != 0)
        {
            float can_slider_value = (float)capacity / m_resource_list[resource_idx].m_own;
            if (m_ui_container[trans]["item_slider"].sliderValue > can_slider_value)
            {
                m_ui_container[trans]["item_slider"].sliderValue = can_slider_value;
            }
        }

        // The amount is rounded to the nearest whole unit, so the input shows exactly what goes
        // into m_march_param.
        int num = Mathf.RoundToInt(m_resource_list[resource_idx].m_own * m_ui_container[trans]["item_slider"].sliderValue);
        m_ui_container[trans]["item_input"].input.value = Util.LongValueToCommaString(num);

        Resource rs = new Resource();
        rs.m_id = resource_id;
        rs.m_own = num;
        // The chosen amount is stored and the capacity tab is recomputed after every slider
        // change.
        AddResourceListInParam(rs);
        SetResourceCapacity();
    }


    private void TroopsInputOverCallBack()
    {
        Transform trans = UIInput.current.transform.parent;
        List<string> list = Util.GetParamList( trans.name );
        int troop_idx = int.Parse( list[0] );
        string value = m_ui_container[trans]["item_input"].text;
        value = Util.CommaStringToLongValue(value).ToString();
        int num = 0;
        if (string.IsNullOrEmpty(value))
        {
            value = "0";
        }
        // int parsing means a typed value beyond the int range fails and falls back to the full
        // owned count before clamping.
        if (!int.TryParse(value, out num))
        {
            num = m_brief_list[troop_idx].m_own;
        }

        // Same capacity rule as resources: the room left is capacity minus every other troop's
        // count. Example: 1000 capacity with 700 elsewhere limits this row to 300.
        long capacity = m_max_troop_num - GetSelectedTroopNum(m_brief_list[troop_idx].m_id);
        if (m_brief_list[troop_idx].m_own != 0 && capacity < num)
        {
            num = (int)capacity;
        }

        if (num < 0)
        {
            num = 0;
        }
        else if (num > m_brief_list[troop_idx].m_own)
        {
            num = m_brief_list[troop_idx].m_own;
        }

        float slider_value = 0;
        if (m_brief_list[troop_idx].m_own > 0)
        {
            slider_value = (float)num / (float)m_brief_list[troop_idx].m_own;
        }

        // As with resources, this writes only the input and slider; the troop list in
        // m_march_param is updated by OnTroopsItemSliderChange.
        UIInput.current.value = Util.LongValueToCommaString(num);
        m_ui_container[trans]["item_slider"].sliderValue = slider_value;
    }

    private void OnTroopsItemSliderChange()
    {
        Transform trans = UIProgressBar.current.transform.parent;
        List<string> list = Util.GetParamList( trans.name );
        int troop_idx = int.Parse( list[0] );
        int troop_id = int.Parse( list[1] );

        // Caps the slider at free capacity over owned count, then rounds to a whole troop count.
        long capacity = m_max_troop_num - GetSelectedTroopNum(troop_id);
        if (m_brief_list[troop_idx].m_own != 0)
        {
            float can_slider_value = ((float)capacity / m_brief_list[troop_idx].m_own);
            if (m_ui_container[trans]["item_slider"].sliderValue > can_slider_value)
            {
                m_ui_container[trans]["item_slider"].sliderValue = can_slider_value;
            }
        }

        int num = Mathf.RoundToInt(m_brief_list[troop_idx].m_own * m_ui_container[trans]["item_slider"].sliderValue);
        m_ui_container[trans]["item_input"].input.value = Util.LongValueToCommaString(num);

        TroopSize ts = new TroopSize();
        ts.m_id = troop_id;
        ts.m_num = num;

        // Force is the per-troop force times the count; the icon is copied so queue displays can
        // use the TroopSize alone.
        TroopDetail tp = TrainModel.GetTroopDetail(troop_id);
        ts.m_force = tp.m_attribute.m_force * num;
        ts.m_icon_name = tp.m_icon_name;


        // 设定部队队列
        need_change_troops_queue = true;
        // Searches from the end for this troop. Reaching 0 removes it and rebuilds the icons, a
        // non-zero count for a queued troop needs no rebuild, and a troop not in the queue is
        // appended when its count is positive.
        for (int i = m_troops_queue_list.Count - 1; i >= 0; i--)
        {
            if (ts.m_id == m_troops_queue_list[i].m_id)
            {
                if (ts.m_num <= 0)
                {
                    m_troops_queue_list.RemoveAt(i);
                }
                else
                {
                    need_change_troops_queue = false;
                }
                break;
            }
        }
        if (need_change_troops_queue)
        {
            if (ts.m_num > 0)
            { // 确保m_troops_queue_list里面没有0的伤兵
                m_troops_queue_list.Add( ts );
            }
            SetTroopsQueueInfo();
        }
        // Entries are stored even at count 0; the capacity and march time refresh after every
        // change.
        AddTroopsListInParam( ts );

        SetTroopsCapacity();
        SetMarchTimeBuffInfo();
    }

    private int GetTroopsCapacity()
    {
        // Sums every entry's count in m_march_param, zero-count entries included.
        int num = 0;
        for (int i = 0; i < m_march_param.m_troop_list.Count; i++)
        {
            int temp = m_march_param.m_troop_list[i].m_num;
            num += temp;
        }

        return num;
    }

    private long GetTroopsLoad()
    {
        long num = 0;
        // Load here is each row's typed count times the base m_load, parsed from the input text
        // without any buff.
        for (int i = 0; i < m_brief_trans_list.Count && i < m_brief_list.Count; i++)
        {
            long value = Util.CommaStringToLongValue(m_ui_container[m_brief_trans_list[i]]["item_input"].input.value);
            num += (value * m_brief_list[i].m_load);
        }

        return num;
    }

    private void SetTroopsCapacity()
    {
        // Select type 2 on the tile's troop limit hides the capacity area and moves bottom_right
        // to the troops_down_pos marker; otherwise it goes to troops_up_pos and both bars are
        // filled.
        if (m_map_tile_base.m_troop_limit.m_select_type == 2)
        {
            m_ui_container["no_capacity_tab_status"].SetTab();
            m_ui_container["capacity_status_root"].active = false;
            m_ui_container["troops_list_panel"]["bottom_right"].transform.position = m_ui_container["troops_down_pos"].transform.position;
            return;
        }
        else
        {
            m_ui_container["capacity_tab_status"].SetTab();
            m_ui_container["capacity_status_root"].active = true;
            m_ui_container["troops_list_panel"]["bottom_right"].transform.position = m_ui_container["troops_up_pos"].transform.position;
            SetTroopsCapacityInfo();
            SetLoadCapacityInfo();
        }

    }

    private void SetTroopsCapacityInfo()
    {
        UITransform transform = m_ui_container["troops_capacity_status_root"];
        transform["limit_icon"].icon = DataUtil.GetIconName(1000, 31);
        int num = GetTroopsCapacity();
        // Fraction of capacity used. Example: 750 of 1000 gives 0.75, with the label "750&1000".
        float slider_value = ((float)num / m_max_troop_num);

        transform["troops_limit_progress_bar"].sliderValue = slider_value;
        transform["troops_limit_progress_bar"].text = DocmData.GetEscLabel(8, Util.LongValueToCommaString(num) + "&" + Util.LongValueToCommaString(m_max_troop_num));
        // The reinforce count text is written for march types 18, 3, 8 and 16; it shows the
        // param's reinforce count against its limit.
        if (m_march_param.m_march_type == 18
            || m_march_param.m_march_type == 3
            || m_march_param.m_march_type == 8
            || m_march_param.m_march_type == 16)
        {
            m_ui_container["select_troops_page"]["reinforce_tab_status"]["reinforce_troops_desc"].text = DocmData.GetLabel(60039) + ":" +
                DocmData.GetEscLabel(60052, Util.LongValueToCommaString(m_march_param.m_reinforce_num)+ "&" + Util.LongValueToCommaString(m_march_param.m_reinforce_limit));
        }

        // The unlock-dragon reinforce text is hidden first, then shown for types 16 and 18, or
        // type 3 on a tile with server type 18 or 19 (&& binds tighter than || in the last
        // clause).
        m_ui_container["select_troops_page"]["unlock_dragon_tab_status"]["bg"].active = false;
        m_ui_container["select_troops_page"]["unlock_dragon_tab_status"]["reinforce_troops_desc"].active = false;
        bool is_camp_give_up_occupiy_capital = m_map_tile_base.m_server_type == 18 && m_march_param.m_march_type == 3;
        if (m_march_param.m_march_type == 16
            || m_march_param.m_march_type == 18
            || is_camp_give_up_occupiy_capital
            || m_map_tile_base.m_server_type == 19
            && m_march_param.m_march_type == 3)
        {
            m_ui_container["select_troops_page"]["unlock_dragon_tab_status"]["bg"].active = true;
            m_ui_container["select_troops_page"]["unlock_dragon_tab_status"]["reinforce_troops_desc"].active = true;
            m_ui_container["select_troops_page"]["unlock_dragon_tab_status"]["reinforce_troops_desc"].text = DocmData.GetLabel(60039) + ":" +
                                                                                                              DocmData.GetEscLabel(60052, Util.LongValueToCommaString(m_march_param.m_reinforce_num) + "&" + Util.LongValueToCommaString(m_march_param.m_reinforce_limit));
        }
    }

    private void SetLoadCapacityInfo()
    {
        UITransform transform = m_ui_container["load_capacity_status_root"];
        // The load bar is hidden for types 3, 8, 13, 16 and 18, but its values are still written
        // below.
        if (m_march_param.m_march_type == 3
            || m_march_param.m_march_type == 8
            || m_march_param.m_march_type == 13
            || m_march_param.m_march_type == 16
            || m_march_param.m_march_type == 18)
        {
            transform.active = false;
        }
        else
        {
            transform.active = true;
        }
        transform["limit_icon"].icon = DataUtil.GetIconName(1000, 32);
        // Load comes from MarchSelectModel, based on the chosen troops and whether the dragon goes
        // along.
        long num = MarchSelectModel.GetLoadNum(m_march_param.m_troop_list, m_march_param.m_has_dragon);

        if (m_troop_load_max <= 0)
        {
            transform["load_limit_progress_bar"].sliderValue = 0;
            transform["load_limit_progress_bar"].text = Util.LongValueToString(num, 1, 0);
        }
        else
        {
            // Integer division by m_rate first: a load of 2500 at rate 1000 shows as 2 against
            // m_real_troop_load_max, and the bar is 2 / max.
            float slider_value = (num / m_rate) * 1f / m_real_troop_load_max;
            transform["load_limit_progress_bar"].sliderValue = slider_value;
            transform["load_limit_progress_bar"].text = DocmData.GetEscLabel(8, Util.LongValueToString( (num / m_rate), 1, 0) + "&" + Util.LongValueToString( m_real_troop_load_max, 1, 0) );
        }
    }

    private void AddTroopsListInParam(TroopSize size)
    {
        // Each call removes the existing entry for the id and then appends the new one, so the
        // list keeps one entry per troop, with the most recently edited troop last.
        for (int i = 0; i < m_march_param.m_troop_list.Count; i++ )
        {
            if (size.m_id == m_march_param.m_troop_list[i].m_id)
            {
                m_march_param.m_troop_list.RemoveAt(i);
            }
        }
        m_march_param.m_troop_list.Add( size );
    }

    private void AddResourceListInParam(Resource item)
    {
        // Same replace-and-append rule for resources, keeping one entry per resource id.
        for (int i = 0; i < m_march_param.m_resource_list.Count; i++ )
        {
            if (item.m_id == m_march_param.m_resource_list[i].m_id)
            {
                m_march_param.m_resource_list.RemoveAt(i);
            }
        }
        m_march_param.m_resource_list.Add( item );
    }

    private void SetItemSelectById(int id)
    {
        // The select mark is on for every row whose id matches and off for the rest.
        for (int j = 0; j < m_knight_list.Count; j++)
        {
            if (m_knight_list[j].m_id != id)
            {
                m_ui_container[m_knight_trans_list[j]]["select_box_btn"]["select_sp"].active = false;
            }
            else
            {
                m_ui_container[m_knight_trans_list[j]]["select_box_btn"]["select_sp"].active = true;
            }
        }
    }

    private int GetListSelectedId()
    {
        // Returns the id of the first marked row, or -1 when none is marked.
        for (int j = 0; j < m_knight_list.Count; j++)
        {
            if (m_ui_container[m_knight_trans_list[j]]["select_box_btn"]["select_sp"].active)
            {
                return m_knight_list[j].m_id;
            }
        }
        return -1;
    }

    private void SetBtnStatus( string page_name, bool is_first, bool is_end, int next_type, Hashtable map = null)
    {
        // 初始化
        m_ui_container[page_name]["back_btn"].active = true;
        if ( is_end )
        {
            // 判断是否要禁用按钮
            m_ui_container[page_name]["next_btn"].active = true;
            // length comes from m_brief_list on every page, so the hero and resource pages use the
            // last troop list loaded.
            int length = m_brief_list.Count;
            switch (next_type)
            {
                // Types 1 and 19 only log an error and leave the button as it is.
                case 1:
                case 19:
                    Debug.LogError("fatal---------------error next_type");
                    break;
                // For most types an empty troop list sets a type-specific grey label and hides the
                // next button; otherwise the type's own status tab is shown. Types 9 and 2 do not
                // hide the grey status.
                case 0:
                case 7:
                    if (length == 0)
                    {
                        m_ui_container[page_name]["next_gray_status"]["next_btn_lb"].text = DocmData.GetLabel(33004);
                        m_ui_container[page_name]["next_btn"].active = false;
                    }
                    else
                    {
                        m_ui_container[page_name]["attack_status"].SetTab();
                        m_ui_container[page_name]["next_gray_status"].active = false;
                    }
                    break;
                case 3:
                case 8:
                case 16:
                case 18:
                    if (length == 0)
                    {
                        m_ui_container[page_name]["next_gray_status"]["next_btn_lb"].text = DocmData.GetLabel(33007);
                        m_ui_container[page_name]["next_btn"].active = false;
                    }
                    else
                    {
                        m_ui_container[page_name]["reinforce_status"].SetTab();
                        m_ui_container[page_name]["next_gray_status"].active = false;
                    }
                    // For a manor or super-manor king, a knight status of 2 in the map hides the
                    // next button and shows the grey status instead, even when troops are
                    // available.
                    if (ManorModel.IsKing(UserData.GetUserId()) ||
                        SuperManorModel.IsInSuperKing())
                    {
                        // 骑士已经选过了，则不允许发送请求
                        if (map != null && map.ContainsKey("knight_select_status") && (int)map["knight_select_status"] == 2)
                        {
                            m_ui_container[page_name]["next_btn"].active = false;
                            m_ui_container[page_name]["next_gray_status"].active = true;
                            m_ui_container[page_name]["next_gray_status"]["next_btn_lb"].text = DocmData.GetLabel(33007);
                        }
                    }
                    break;
                case 2:
                    if (length == 0)
                    {
                        m_ui_container[page_name]["next_gray_status"]["next_btn_lb"].text = DocmData.GetLabel(33006);
                        m_ui_container[page_name]["next_btn"].active = false;
                    }
                    else
                    {
                        m_ui_container[page_name]["transport_status"].SetTab();
                    }
                    break;
                case 4:
                    if (length == 0)
                    {
                        m_ui_container[page_name]["next_gray_status"]["next_btn_lb"].text = DocmData.GetLabel(33018);
                        m_ui_container[page_name]["next_btn"].active = false;
                    }
                    else
                    {
                        m_ui_container[page_name]["occupy_status"].SetTab();
                        m_ui_container[page_name]["next_gray_status"].active = false;
                    }
                    break;
                case 9:
                    m_ui_container[page_name]["assign_status"].SetTab();
                    m_ui_container[page_name]["next_gray_status"].active = false;
                    break;
                case 13:
                    if (length == 0)
                    {
                        m_ui_container[page_name]["next_gray_status"]["next_btn_lb"].text = DocmData.GetLabel(33189);
                        m_ui_container[page_name]["next_btn"].active = false;
                    }
                    else
                    {
                        m_ui_container[page_name]["camp_status"].SetTab();
                        m_ui_container[page_name]["next_gray_status"].active = false;
                    }
                    break;
            }
        }
        else
        {
            // Non-end pages enable the next_btn found from the container root, not the page, and
            // show the page's next tab.
            m_ui_container["next_btn"].active = true;
            m_ui_container[page_name]["next_status"].SetTab();
            m_ui_container[page_name]["next_gray_status"].active = false;
        }	
    }

    private IEnumerator view_resource_max_btn(Hashtable map)
    {
        int idx = (int)map["resource_idx"];
        // Sets the slider to full; OnResourceItemSliderChange caps it to the remaining capacity
        // whenever it runs for this row.
        m_ui_container[m_resource_trans_list[idx]]["item_slider"].sliderValue = 1;
        yield break;
    }

    private IEnumerator view_refresh_troop_capacity(Hashtable map)
    {
        // The capacity bars are refreshed only; rows and quick select keep their current state.
        m_max_troop_num = (long)map["max_troop_num"];
        SetTroopsCapacity();
        yield break;
    }

    private void view_refresh_troop_status(Hashtable map)
    {
        bool pass_knight = false;
        // pass_knight is true when there are no troops, and it becomes SetTroopKnightInfo's
        // re_pos.
        m_brief_list = (List<TroopBrief>)map["brief_list"];
        if (m_brief_list.Count == 0)
        {
            pass_knight = true;
        }
        m_march_param = (MarchSelectParam)map["march_param"];
        SetTroopsCapacity();

        // 队列
        bool need_set_que = false;
        // Removes queued troops whose count in the new param is 0 or less; icons are rebuilt only
        // if something was removed.
        for (int i = 0; i < m_march_param.m_troop_list.Count; i++)
        {
            TroopSize ts = m_march_param.m_troop_list[i];

            for (int j = m_troops_queue_list.Count - 1; j >= 0; j--)
            {
                if (ts.m_id == m_troops_queue_list[j].m_id)
                {
                    if (ts.m_num <= 0)
                    {
                        m_troops_queue_list.RemoveAt(j);
                        need_set_que = true;
                    }
                    break;
                }
            }
        }

        if(need_set_que)
        {
            SetTroopsQueueInfo();
        }

        // 骑士
        SetTroopKnightInfo(map, pass_knight);

        SetQuickSelectBtnStatus();

        SetBtnStatus("select_troops_page",true, true, m_march_param.m_march_type, map);

    }

    private void view_refresh_knight_status(Hashtable hash_param)
    {
        // 龙状态信息
        SetDragonInfo(hash_param);
        // 骑士部队队列
        SetTroopKnightInfo(hash_param, false);
        SetQuickSelectBtnStatus();
        SetBtnStatus("select_troops_page",true, true, m_march_param.m_march_type,hash_param);
    }

    private void view_refresh_dragon_status(Hashtable hash_param)
    {
        // Same load-limit defaults as view_select_troops_page: -1 and a rate of 1 when the keys
        // are missing.
        if (hash_param.ContainsKey("load_max_num"))
        {
            m_troop_load_max = (int)hash_param["load_max_num"];
        }
        else
        {
            m_troop_load_max = -1;
        }

        if (hash_param.ContainsKey("rate"))
        {
            m_rate = (int)hash_param["rate"];
        }
        else
        {
            m_rate = 1;
        }

        // Integer division, as on page entry.
        m_real_troop_load_max = m_troop_load_max / m_rate;

        // Capacity is redrawn with the new limits before the dragon info, knight layout and march
        // time.
        SetTroopsCapacity();

        SetDragonInfo(hash_param);

        // 骑士部队队列
        SetTroopKnightInfo(hash_param, false);

        SetMarchTimeBuffInfo();

        SetQuickSelectBtnStatus();

        SetBtnStatus("select_troops_page",true, true, m_march_param.m_march_type,hash_param);
    }

    private void view_real_refresh_reinforce_detail_page(Hashtable hash_param)
    {
        // Takes a new param and, optionally, a new capacity, then refreshes capacity, quick select
        // and buttons without rebuilding rows.
        m_march_param = (MarchSelectParam)hash_param["march_param"];
        if(hash_param.ContainsKey("max_troop_num"))
        {
            m_max_troop_num = (long)hash_param["max_troop_num"];
        }
        SetTroopsCapacity();
        SetQuickSelectBtnStatus();

        SetBtnStatus("select_troops_page", true, true, m_march_param.m_march_type, hash_param);
    }
    #endregion
}
