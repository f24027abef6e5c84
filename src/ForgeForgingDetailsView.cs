/*
 * Fills and refreshes a three-page forging details window (equipment forge, soul forge and suit
 * forge) from Hashtables of prepared data, using path lookups into m_ui_container. view_open picks
 * a page by broadcasting an action message, chosen by whether a scrolls_equip_brief is passed and
 * by its category. The public view_ methods receive the data and call the private Set* builders in
 * a fixed order. The flag m_is_show_buff_list is shared by the first two pages and switches
 * between a compact buff summary and an expanded buff list. Scrolling lists draw their cells
 * through callbacks that read cached fields, so those fields must be set before each list is
 * resized.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Each page is built as a sequence of widget updates driven by keys in the Hashtable it receives.
/// A missing key or a wrong value type makes the cast or index throw.
/// </summary>
public class ForgeForgingDetailsView : WindowBaseView
{
    /// <summary>
    /// These names are handed to m_ui_container.Prepare in view_init, before any widget lookup is
    /// made.
    /// </summary>
    private static string[] needAddWidgetObj = new string[]{ 
        "forging_details_page"
        , "forge_detail_tab_group"
        , "matter_tab_status"
        , "buff_tab_status"
        , "forging_progress_bar"
        , "equip_quality_root"
        , "buff_list_root"
        , "materials_btn_group"
        , "matter_list_panel"
        , "material_list_bg"
        , "expanded_buff_list_panel"
        , "expanded_buff_list_root"
        , "buff_expanded_root"
        , "buff_info_root_bg"
        , "gold_require_root" };

    /// <summary>
    /// Set up in view_init to tween the window's own object and reset each time it plays; view_open
    /// plays it forward.
    /// </summary>
    private UIPlayTween m_play_tween;

    /// <summary>
    /// Holds the three page roots in the order forging, soul forging and suit forging. Each
    /// Set*DetailsPage selects its page here by name.
    /// </summary>
    private TabGroup m_forge_forging_details_window_tab_group = new TabGroup();
    /// <summary>
    /// Inner tabs of the forging page: the material list status and the scrolling expanded-buff
    /// status. SetMatterListStatus selects between them, or selects an empty name while the static
    /// buff list is in use.
    /// </summary>
    private TabGroup m_forge_detail_tab_group = new TabGroup();
    /// <summary>
    /// The soul page's counterpart of m_forge_detail_tab_group, driven by SetSoulMatterListStatus.
    /// </summary>
    private TabGroup m_soul_forge_detail_tab_group = new TabGroup();

    /// <summary>
    /// Material grid of the forging page. Cells are drawn on demand by SetMaterialItem, which reads
    /// m_own_mat_list and the selected slot fields.
    /// </summary>
    private InstantianObjList m_matter_list_panel_inst = new InstantianObjList();
    /// <summary>
    /// Material grid of the soul page. Cells are drawn by SetSoulMaterialItem from m_own_mat_list
    /// and m_select_fragment_id.
    /// </summary>
    private InstantianObjList m_soul_matter_list_panel_inst = new InstantianObjList();
    /// <summary>
    /// Scrolling buff list of the forging page. It is used only when the expanded view holds 10 or
    /// more buffs.
    /// </summary>
    private InstantianObjList m_expanded_buff_inst = new InstantianObjList();
    /// <summary>
    /// Scrolling buff list of the soul page. It shares the SetBuffListItem callback and
    /// m_expand_buff_list with the forging page.
    /// </summary>
    private InstantianObjList m_soul_expanded_buff_inst = new InstantianObjList();
    /// <summary>
    /// One-column requirement list of the suit page. Its cells come from m_suit_forge_require_list
    /// through SetSuitForgeRequireItem.
    /// </summary>
    private InstantianObjList m_suit_forge_require_list_panel_inst = new InstantianObjList();

    /// <summary>
    /// The last path segment, "forging_effect01", is also the child name looked up under the icon
    /// when the effect is removed.
    /// </summary>
    private string forging_ani_name_path = "animation/forge/forging_effect01";
    /// <summary>
    /// Used for the per-fragment effects on the soul page. Its last segment is likewise the child
    /// name removed when forging stops.
    /// </summary>
    private string soul_forging_ani_name_path = "animation/forge/soul_forging_effect01";

    //存储装备打造、锻魄详情所需属性
    private bool m_is_show_buff_list = false;
    private int m_forge_status;
    //材料列表界面所需属性
    private List<Matter> m_own_mat_list;
    /// <summary>
    /// Index of the selection slot currently being edited. SetMaterialItem highlights the owned
    /// material whose id matches the material in this slot.
    /// </summary>
    private int m_select_mats_idx = 0;
    /// <summary>
    /// The selected material for each slot, read by index 0 to 3. The same material id may appear
    /// in several slots, and SetMaterialItem subtracts each occurrence from the owned count.
    /// </summary>
    private List<Matter> m_select_mats_list;
    /// <summary>
    /// Shared by the forging and soul pages. It is replaced with the page's buff list each time the
    /// expanded view is built, and it is read later by the list status methods and SetBuffListItem.
    /// </summary>
    private List<EquipBuffBrief> m_expand_buff_list = new List<EquipBuffBrief>();
    //锻魄材料界面所需属性
    private int m_select_fragment_id;
    /// <summary>
    /// Selected fragments keyed by slot index 0 to 5. Its entry count also decides how many slots
    /// get the soul forging effect and whether forging is allowed.
    /// </summary>
    private Dictionary<int, Matter> m_select_fragment_dic = new Dictionary<int, Matter>();
    //套装打造
    private SuitForgeDetail m_suit_forge_detail = new SuitForgeDetail();
    /// <summary>
    /// Cost of the cached suit. Its gold flag, time and gem values drive the suit footer buttons.
    /// </summary>
    private EquipCost m_suit_equip_cost = new EquipCost();
    /// <summary>
    /// Derived from the two fields above. It is rebuilt only when new suit data arrives and is read
    /// by the requirement list callback.
    /// </summary>
    private List<Requirement> m_suit_forge_require_list = new List<Requirement>();
    //添加液化界面所需属性
    private List<EquipBuffBrief> m_equip_buff_list = new List<EquipBuffBrief>();

    public ForgeForgingDetailsView() : base() { }

    /// <summary>
    /// Prepare must run before any m_ui_container lookup below. The tabs are added in a fixed order
    /// per group, and each list is given its panel, its content root, sizes, a per-row count and a
    /// cell callback.
    /// </summary>
    public override void view_init(Hashtable hash_param)
    {
        base.view_init(hash_param);
        m_ui_container.Prepare(needAddWidgetObj);
        // The window root must carry a UIPlayTween; otherwise GetComponent returns null and the
        // next line throws.
        m_play_tween = m_trans.GetComponent<UIPlayTween>();
        m_play_tween.tweenTarget = m_trans.gameObject;
        m_play_tween.resetOnPlay = true;

        m_forge_forging_details_window_tab_group.AddTab(m_ui_container["forging_details_page"].transform);
        m_forge_forging_details_window_tab_group.AddTab(m_ui_container["soul_forging_details_page"].transform);
        m_forge_forging_details_window_tab_group.AddTab(m_ui_container["suit_forging_details_page"].transform);
        m_forge_detail_tab_group.AddTab(m_ui_container["forging_details_page"]["forge_detail_tab_group"]["matter_tab_status"].transform);
        m_forge_detail_tab_group.AddTab(m_ui_container["forging_details_page"]["forge_detail_tab_group"]["expand_buff_status"].transform);
        m_soul_forge_detail_tab_group.AddTab(m_ui_container["soul_forging_details_page"]["forge_detail_tab_group"]["matter_tab_status"].transform);
        m_soul_forge_detail_tab_group.AddTab(m_ui_container["soul_forging_details_page"]["forge_detail_tab_group"]["expand_buff_status"].transform);

        // The 4 passed here matches the rounding of max_idx to a multiple of four in
        // SetMatterListStatus and SetSoulMatterListStatus.
        m_matter_list_panel_inst.Init(m_ui_container["forging_details_page"]["matter_list_panel"].transform, m_ui_container["forging_details_page"]["matter_list_root"].transform, null, 186f, 188f, 4, InstantianObjList.ScrollDirection.Vertical);
        m_matter_list_panel_inst.SetDynamic(SetMaterialItem);
        m_soul_matter_list_panel_inst.Init(m_ui_container["soul_forging_details_page"]["matter_list_panel"].transform, m_ui_container["soul_forging_details_page"]["matter_list_root"].transform, null, 186f, 188f, 4, InstantianObjList.ScrollDirection.Vertical);
        m_soul_matter_list_panel_inst.SetDynamic(SetSoulMaterialItem);
        // One item per row for the suit requirement list. Its item count is set from
        // m_suit_forge_require_list.Count in SetSuitForgingDetailsPage.
        m_suit_forge_require_list_panel_inst.Init(m_ui_container["suit_forging_details_page"]["equip_require_panel"].transform, m_ui_container["suit_forging_details_page"]["item_list_root"].transform, null, 56f, 680f, 1, InstantianObjList.ScrollDirection.Vertical);
        m_suit_forge_require_list_panel_inst.SetDynamic(SetSuitForgeRequireItem);
        // Both expanded buff lists register the same callback, which is possible because both
        // pages store their buffs in m_expand_buff_list.
        m_expanded_buff_inst.Init(m_ui_container["forging_details_page"]["expanded_buff_list_panel"].transform, m_ui_container["forging_details_page"]["expanded_buff_list_root"].transform, null, 50f, 0f, 1, InstantianObjList.ScrollDirection.Vertical);
        m_expanded_buff_inst.SetDynamic(SetBuffListItem);
        m_soul_expanded_buff_inst.Init(m_ui_container["soul_forging_details_page"]["expanded_buff_list_panel"].transform, m_ui_container["soul_forging_details_page"]["expanded_buff_list_root"].transform, null, 50f, 0f, 1, InstantianObjList.ScrollDirection.Vertical);
        m_soul_expanded_buff_inst.SetDynamic(SetBuffListItem);
    }

    /// <summary>
    /// Shows the window, then chooses a page by broadcasting an action. Category 0 opens the
    /// forging page and category 1 opens the soul page. Any other category broadcasts nothing. With
    /// no scrolls_equip_brief, the suit page is opened.
    /// </summary>
    public override IEnumerator view_open(Hashtable hash_param)
    {
        UiUtil.SetClickable(m_trans, true);
        m_ui_container[m_trans].active = true;
        m_play_tween.Play(true);
        if (hash_param.ContainsKey("scrolls_equip_brief"))
        {
            ScrollsEquipBrief seb = (ScrollsEquipBrief)hash_param["scrolls_equip_brief"];
            // Every equipment or soul page opens in compact buff mode, whatever mode was left from
            // the last visit.
            m_is_show_buff_list = false;
            switch (seb.m_ge.m_category)
            {
                case 0:
                    MsgManager.Broadcast(MsgHelper.Action("ForgeForgingDetails", "action_forging_details_page"), hash_param);
                    break;
                case 1:
                    // Hashtable.Add throws if the caller has already put a re_pos key.
                    // SetSoulMatterListStatus passes this value on to SetLayerMaxIdx, and it would
                    // also default to true if the key were absent.
                    hash_param.Add("re_pos", true);
                    MsgManager.Broadcast(MsgHelper.Action("ForgeForgingDetails", "action_soul_forging_details_page"), hash_param);
                    break;
            }
        }
        else
        {
            MsgManager.Broadcast(MsgHelper.Action("ForgeForgingDetails", "action_suit_forging_details_page"), hash_param);
        }

        yield break;
    }

    /// <summary>
    /// Makes the window unclickable and hides it. CancelInvoke stops any MonoBehaviour.Invoke calls
    /// still pending on this component.
    /// </summary>
    public override IEnumerator view_close(Hashtable hash_param)
    {
        // SetClickable can return null, so the collider it returns is touched only after the null
        // check.
        BoxCollider bc = UiUtil.SetClickable(transform, false);
        if (bc != null)
        {
            bc.enabled = true;
        }
        m_ui_container[m_trans].active = false;

        CancelInvoke();

        yield break;
    }

    #region（一）装备打造&锻魄详情页
    #region 表现层
    /// <summary>
    /// Message entry point for the equipment forging page. hash_param must carry every key that the
    /// builders below read.
    /// </summary>
    public void view_forging_details_page(Hashtable hash_param)
    {
        SetForgingDetailsPage(hash_param);
    }

    /// <summary>
    /// The order matters: SetEquipQualityRoot stores m_expand_buff_list before SetMatterListStatus
    /// reads its count. The page tab is selected first so that the builders write into the visible
    /// page.
    /// </summary>
    private void SetForgingDetailsPage(Hashtable hash_param)
    {
        m_forge_forging_details_window_tab_group.SetTab("forging_details_page");

        SetBaseInfoRoot(hash_param);
        SetSelectMaterialRoot(hash_param);
        SetEquipQualityRoot(hash_param);
        SetMaterialListViewport();
        SetMatterListStatus(hash_param);
        SetFooterForgeStatus(hash_param);
    }

    private void SetMaterialListViewport()
    {
        Transform et = m_ui_container["forging_details_page"]["equip_quality_root"].transform;
        Transform bt = m_ui_container["forging_details_page"]["buff_list_root"]["buff_item_list"].transform;
        Transform mt = m_ui_container["forging_details_page"]["materials_btn_group"].transform;
    }

    #region 顶部基本信息根视图

    public void view_forging_details_page_back_btn(Hashtable hash_param)
    {

    }

    /// <summary>
    /// Fills the title, icon and gold cost of the forging page from game_equip, then starts or
    /// stops the forge effect. For example, owning 900 against a cost of 1000 shows the cost in
    /// Red24N; owning exactly 1000 shows it in White24N.
    /// </summary>
    private void SetBaseInfoRoot(Hashtable hash_param)
    {
        GameEquipment ge = (GameEquipment)hash_param["game_equip"];
        //设置装备名称
        m_ui_container["forging_details_page"]["window_top_root"]["title_desc"].text = ge.m_baisc.m_name;
        //设置装备图标
        m_ui_container["forging_details_page"]["base_info_root"]["forge_equip_icon"].icon = ge.m_baisc.m_icon_name;
        //设置装备背景图标
        m_ui_container["forging_details_page"]["base_info_root"]["forge_normal_title_bg_icon"].icon = DataUtil.GetIconName(ICON_TYPE.ICON_BG, 3);
        //设置所需金币
        //gold_sp
        m_ui_container["forging_details_page"]["gold_require_root"]["gold_sp"].icon = DataUtil.GetIconName(ICON_TYPE.RESOURCE_MIN_ICON, 0);
        //gold_num_desc
        m_ui_container["forging_details_page"]["gold_require_root"]["gold_num_desc"].text = Util.LongValueToCommaString(ge.m_cost_gold);

        long own_gold = ResourceModel.GetTotalResourceById(0);
        if (own_gold < ge.m_cost_gold)
        {
            m_ui_container["forging_details_page"]["gold_require_root"]["gold_num_desc"].labelStyle = LabelStyle.Red24N;
        }
        else
        {
            m_ui_container["forging_details_page"]["gold_require_root"]["gold_num_desc"].labelStyle = LabelStyle.White24N;
        }

        //设置装备打造动画
        SetForgingAnimation(hash_param);
    }

    /// <summary>
    /// Starts the forge effect when is_forging is true; a missing key counts as false and removes
    /// it. Starting plays the sound, loads the effect under the icon and restarts the icon's
    /// TweenPosition. Stopping destroys the effect child and disables the tween.
    /// </summary>
    private void SetForgingAnimation(Hashtable hash_param)
    {
        bool is_forging = false;
        if (hash_param.Contains("is_forging"))
        {
            is_forging = (bool)hash_param["is_forging"];
        }
        Transform en_tf = m_ui_container["forging_details_page"]["base_info_root"]["forge_equip_icon"].transform;
        if (is_forging)
        {
            MusicManager.Play(Enum_Music.Start_to_Forge.ToString());
            // Each call with is_forging true loads the animation again under the same icon.
            ResourceManager.LoadAnimation(en_tf, forging_ani_name_path, null);
            TweenPosition tp = en_tf.GetComponent<TweenPosition>();
            if (tp != null)
            {
                tp.enabled = true;
                // ResetToBeginning puts the NGUI tween back to its start, so it replays from the
                // beginning on each forge.
                tp.ResetToBeginning();
            }
        }
        else
        {
            // For example, "animation/forge/forging_effect01" splits into three parts, and the
            // last one, "forging_effect01", is the child name looked up under the icon.
            string[] nameInfos = forging_ani_name_path.Split(new char[]{'/'});
            string forging_ani_name = nameInfos[nameInfos.Length - 1];
            Transform rm_tf = Util.GetTrans(en_tf, forging_ani_name);
            if (rm_tf != null)
            {
                // DestroyImmediate removes the object at once rather than at the end of the frame.
                GameObject.DestroyImmediate(rm_tf.gameObject);
            }
            TweenPosition tp = en_tf.GetComponent<TweenPosition>();
            if (tp != null)
            {
                tp.enabled = false;
            }
        }
    }
    #endregion

    #region 装备介绍视图
    public void view_forge_equip_btn(Hashtable hash_param)
    {
    }

    /// <summary>
    /// Sets the flag before broadcasting, so the rebuild that follows the refresh action sees the
    /// expanded mode.
    /// </summary>
    public void view_show_buff_desc_btn(Hashtable hash_param)
    {
        m_is_show_buff_list = true;
        MsgManager.Broadcast(MsgHelper.Action("ForgeForgingDetails", "action_refresh"), new Hashtable());

    }

    /// <summary>
    /// Clears the flag first, so the refreshed page returns to the compact summary and the material
    /// buttons.
    /// </summary>
    public void view_hide_buff_desc_btn(Hashtable hash_param)
    {
        m_is_show_buff_list = false;
        MsgManager.Broadcast(MsgHelper.Action("ForgeForgingDetails", "action_refresh"), new Hashtable());
    }
    #endregion

    #region 上方材料信息视图

    /// <summary>
    /// Draws the four selection slots from select_mats_list, which must hold at least four entries.
    /// Only the slot at select_mats_idx shows its selected background; the others show the
    /// unselected one.
    /// </summary>
    private void SetSelectMaterialRoot(Hashtable hash_param)
    {
        List<Matter> select_mats_list = (List<Matter>)hash_param["select_mats_list"];
        int select_mats_idx = (int)hash_param["select_mats_idx"];
        Transform mit = m_ui_container["forging_details_page"]["material_info_root"].transform;

        for (int i = 0; i < 4; i++)
        {
            string widget_name = Util.AddParam(i) + "forge_material_btn";
            m_ui_container[mit][widget_name]["icon"].icon = select_mats_list[i].m_icon_name;
            m_ui_container[mit][widget_name]["icon"].limit_tex_size = 70;
            m_ui_container[mit][widget_name]["quality_icon"].icon = select_mats_list[i].m_quality_icon;

            bool is_selected = select_mats_idx == i ? true : false;
            m_ui_container[mit][widget_name]["tab_selected_bg"].active = is_selected;
            m_ui_container[mit][widget_name]["tab_unselect_bg"].active = !is_selected;
        }

        // Clicking the matching tab button through ButtonGroupGameobject keeps the button group in
        // step with select_mats_idx. The group object must carry that component.
        ButtonGroupGameobject bgg = m_ui_container["forging_details_page"]["materials_btn_group"].transform.GetComponent<ButtonGroupGameobject>();
        bgg.ClickOnObject(Util.AddParam(select_mats_idx) + "material_tab_btn");
    }
    #endregion
    #region 装备品质视图

    /// <summary>
    /// Lays out six quality buttons and then the buff area. forge_chance_list and bg_size are read
    /// at indices 1 to 6, so each list needs at least seven entries. Quality clicks pass set_size
    /// false, which leaves the sizes and positions as they are and redraws only the text and the
    /// highlight.
    /// </summary>
    private void SetEquipQualityRoot(Hashtable hash_param, bool set_size = true)
    {
        //设置装备品质区
        List<float> forge_chance_list = (List<float>)hash_param["forge_chance_list"];
        int select_quality_idx = (int)hash_param["select_quality_idx"];
        // Widths come from the chances with a total of 665 passed in. Each button gets that width,
        // its selected background gets 12 more, and its collider is 50 high.
        List<int> bg_size = EquipmentModel.GetQualityBgSize(forge_chance_list, 665);
        Transform eqt = m_ui_container["forging_details_page"]["equip_quality_root"].transform;
        UITransform unse_f = null;
        for (int i = 1; i <= 6; ++i)
        {
            Transform q_tf = m_ui_container[eqt][Util.AddParam(i) + "equip_quality_btn"].transform;
            m_ui_container[q_tf]["desc"].text = DocmData.GetEscLabel(5, forge_chance_list[i].ToString());

            bool is_selected = i == select_quality_idx ? true : false;
            if (is_selected)
            {
                unse_f = m_ui_container[q_tf]["tab_selected_bg"];
            }
            // Every background is hidden first, and only the selected one is shown again after the
            // loop. If select_quality_idx is outside 1 to 6, no button is highlighted.
            m_ui_container[q_tf]["tab_selected_bg"].active = false;
            m_ui_container[q_tf]["tab_unselect_bg"].active = false;
            if (set_size)
            {
                m_ui_container[q_tf]["tab_selected_bg"].tex_size = new Vector2(bg_size[i] + 12, 50f);
                m_ui_container[q_tf].tex_size = new Vector2(bg_size[i], 38f);
                m_ui_container[q_tf].boxcollider.size = new Vector3(bg_size[i], 50f, 0);
                if (i == 1)
                {
                    // The width is an int, so the division truncates. A width of 150 gives 69 + 30
                    // = 99, and a width of 151 gives 69 + 61/2 = 69 + 30 = 99 as well.
                    m_ui_container[q_tf].transform.localPosition = new Vector3(69f + (bg_size[i] - 90) / 2, 0, 0);
                }
                else
                {

                    // Each later button is placed against the previous one with a 3f offset, so
                    // the row follows the widths set just above.
                    UiUtil.SetWidgetLeftRight(m_ui_container[eqt][Util.AddParam(i - 1) + "equip_quality_btn"].transform, m_ui_container[q_tf].transform,
                                                  3f, true);
                }
            }
        }
        if (unse_f != null)
        {
            unse_f.active = true;
        }

        ///设置buff列表区
        List<EquipBuffBrief> ebb = (List<EquipBuffBrief>)hash_param["equip_buff_list"];

        // Expanded mode swaps the compact summary and the material buttons for the expanded root.
        if (m_is_show_buff_list)
        {
            m_ui_container["forging_details_page"]["buff_list_root"]["buff_item_list"].active = false;
            m_ui_container["forging_details_page"]["buff_info_root_bg"].active = false;
            m_ui_container["forging_details_page"]["buff_expanded_root"].active = true;
            m_ui_container["forging_details_page"]["materials_btn_group"].active = false;
            // With fewer than 10 buffs they are laid out as a static list with 28-unit rows. With
            // 10 or more they go into the scrolling list, which reads m_expand_buff_list.
            // SetMatterListStatus chooses between the two by the list kept here.
            m_expand_buff_list = ebb;
            if (ebb.Count < 10)
            {
                m_ui_container["forging_details_page"]["buff_expanded_root"]["expanded_buff_static_list"].active = true;
                //建立静态视图列表
                List<ObjInstantian.Item> objItemArray = new List<ObjInstantian.Item>();
                objItemArray.Add(new ObjInstantian.Item()
                {
                    m_name = "buff_item",
                    m_height = 28,
                    m_line_num = 1
                });

                // A new ObjInstantian is built from the single "buff_item" template on each call,
                // and GopInstantiate is asked for exactly ebb.Count items.
                ObjInstantian objInstant = new ObjInstantian();
                objInstant.Init(m_ui_container["forging_details_page"]["expanded_buff_static_list"].transform, objItemArray);

                List<Transform> ret_item = new List<Transform>();
                objInstant.GopInstantiate(ebb.Count, ref ret_item, 0, true, 0);

                // The loop assumes ret_item holds at least ebb.Count transforms.
                for (int i = 0; i < ebb.Count; ++i)
                {
                    ret_item[i].localScale = Vector3.one;
                    Transform item_tf = ret_item[i];
                    EquipBuffBrief bi = ebb[i];
                    m_ui_container[item_tf]["name_desc"].text = bi.m_name;
                    // Rows in this static list show only the minimum value, whereas SetBuffItem
                    // shows a min~max range.
                    m_ui_container[item_tf]["num_desc"].text = DataUtil.GetBuffNumDesc(bi.m_id, bi.m_type, bi.m_min_num);
                }
                Bounds old_bonud = NGUIMath.CalculateRelativeWidgetBounds(m_ui_container["forging_details_page"]["buff_expanded_root"]["expanded_buff_static_list"].transform);
                //修改背景的长度
                Vector2 old_size = m_ui_container["forging_details_page"]["buff_expanded_root"]["expanded_buff_list_bg"].tex_size;
                // The background is made 70 taller than the filled rows. Its width is kept.
                m_ui_container["forging_details_page"]["buff_expanded_root"]["expanded_buff_list_bg"].tex_size = new Vector2(old_size.x, old_bonud.size.y + 70f);
                //修改按钮的绝对位置
                Vector3 old_t = m_ui_container["buff_expanded_root"]["hide_buff_desc_btn"].transform.localPosition;
                // Each row is 28 high, so 5 buffs put the hide button at y = -5*28 - 10 = -150,
                // with its x and z kept.
                m_ui_container["forging_details_page"]["buff_expanded_root"]["hide_buff_desc_btn"].transform.localPosition = new Vector3(old_t.x, -ebb.Count * 28f - 10f, old_t.z);
            }
            else
            {
                // With 10 or more buffs, the static list stays hidden and SetMatterListStatus
                // fills the scrolling list instead.
                m_ui_container["forging_details_page"]["buff_expanded_root"]["expanded_buff_static_list"].active = false;
            }
        }
        else
        {
            // Compact mode: every child row is hidden first, and then up to three rows are shown
            // again by SetBuffItem, which activates each row it fills.
            m_ui_container["forging_details_page"]["buff_list_root"]["buff_item_list"].active = true;
            m_ui_container["forging_details_page"]["buff_info_root_bg"].active = true;
            m_ui_container["forging_details_page"]["buff_expanded_root"].active = false;
            m_ui_container["forging_details_page"]["materials_btn_group"].active = true;
            for (int i = 0; i < m_ui_container["forging_details_page"]["buff_list_root"]["buff_item_list"].transform.childCount; ++i)
            {
                Util.SetActive(m_ui_container["forging_details_page"]["buff_list_root"]["buff_item_list"].transform.GetChild(i), false);
            }
            // Whether the layout has a "[1]buff_item" row decides between one row and three. In
            // the three-row layout, 4 buffs fill rows 0 to 2 and show the button; in the one-row
            // layout, 2 buffs fill row 0 and show the button. An empty list shows no row and no
            // button.
            bool is_show_second = m_ui_container["forging_details_page"]["buff_list_root"]["buff_item_list"]["[1]buff_item"] == null ? false : true;
            m_ui_container["forging_details_page"]["buff_list_root"]["show_buff_desc_btn"].active = false;
            if (ebb.Count > 0)
            {
                SetBuffItem(m_ui_container["forging_details_page"]["buff_list_root"]["buff_item_list"]["[0]buff_item"].transform, ebb[0]);
            }
            if (is_show_second)
            {
                if (ebb.Count > 1)
                {
                    SetBuffItem(m_ui_container["forging_details_page"]["buff_list_root"]["buff_item_list"]["[1]buff_item"].transform, ebb[1]);
                }
                if (ebb.Count > 2)
                {
                    SetBuffItem(m_ui_container["forging_details_page"]["buff_list_root"]["buff_item_list"]["[2]buff_item"].transform, ebb[2]);
                }
                if (ebb.Count > 3)
                {
                    m_ui_container["forging_details_page"]["buff_list_root"]["show_buff_desc_btn"].active = true;
                }
            }
            else
            {
                if (ebb.Count > 1)
                {
                    m_ui_container["forging_details_page"]["buff_list_root"]["show_buff_desc_btn"].active = true;
                }
            }
        }
    }

    /// <summary>
    /// Shows one buff in a compact row and activates it. For example, a min of 5 and a max of 10
    /// give the text for 5, then "~", then the text for 10. Equal values give a single text.
    /// </summary>
    private void SetBuffItem(Transform tran, EquipBuffBrief ebb)
    {
        m_ui_container[tran].active = true;
        m_ui_container[tran]["name_desc"].text = ebb.m_name;
        if (ebb.m_min_num != ebb.m_max_num)
        {
            m_ui_container[tran]["num_desc"].text = DataUtil.GetBuffNumDesc(ebb.m_id, ebb.m_type, ebb.m_min_num) + "~"
                                                                             + DataUtil.GetBuffNumDesc(ebb.m_id, ebb.m_type, ebb.m_max_num);
        }
        else
            m_ui_container[tran]["num_desc"].text = DataUtil.GetBuffNumDesc(ebb.m_id, ebb.m_type, ebb.m_min_num);
    }
    #endregion

    #region 下方材料/属性衍生根视图

    private void SetMaterialBtnGroup(Hashtable hash_param)
    {

    }

    /// <summary>
    /// In expanded mode this only collapses the view and broadcasts a refresh, so the whole page is
    /// rebuilt. Otherwise it updates the grid and the slots in place from hash_param, which must
    /// then carry own_mat_list, select_mats_idx and select_mats_list.
    /// </summary>
    public void view__d_forge_material_btn(Hashtable hash_param)
    {
        if (m_is_show_buff_list)
        {
            m_is_show_buff_list = false;
            MsgManager.Broadcast(MsgHelper.Action("ForgeForgingDetails", "action_refresh"), new Hashtable());
        }
        else
        {
            SetMatterListStatus(hash_param);
            SetSelectMaterialRoot(hash_param);
        }
    }

    /// <summary>
    /// Redraws the material grid and the slot highlights for the material tab now selected.
    /// </summary>
    public void view__d_material_tab_btn(Hashtable hash_param)
    {
        SetMatterListStatus(hash_param);
        SetSelectMaterialRoot(hash_param);
    }

    /// <summary>
    /// Passes false so the quality buttons keep their current layout while the chance text and the
    /// highlight change.
    /// </summary>
    public void view__d_equip_quality_btn(Hashtable hash_param)
    {
        SetEquipQualityRoot(hash_param, false);
        SetSelectMaterialRoot(hash_param);
    }
    #endregion
    #region 底部状态按钮组视图

    /// <summary>
    /// Fills the forging page footer from equip_cost. m_is_gold_meeted chooses between the
    /// can_instant_status and cannot_instant_status widgets, and forging_footer_status is hidden on
    /// every call.
    /// </summary>
    private void SetFooterForgeStatus(Hashtable hash_param)
    {
        EquipCost ec = (EquipCost)hash_param["equip_cost"];   
        Transform ffst = m_ui_container["forging_details_page"]["forge_footer_status"].transform;
        long own_gem = ResourceModel.GetTotalResourceById(0);
        //宝石
        m_ui_container[ffst]["gem_info"]["gem_num_desc"].text = Util.LongValueToCommaString(ec.m_cost_gem);
        //时间
        m_ui_container[ffst]["time_info"]["time_desc"].text = Util.SecToDHMS(ec.m_cost_time);
        //按钮状态
        if (ec.m_is_gold_meeted)
        {
            m_ui_container[ffst]["cannot_instant_status"].active = false;
            m_ui_container[ffst]["can_instant_status"].active = true;
        }
        else
        {
            m_ui_container[ffst]["cannot_instant_status"].active = true;
            m_ui_container[ffst]["can_instant_status"].active = false;
        }
        m_ui_container["forging_details_page"]["forging_footer_status"].active = false;
    }

    /// <summary>
    /// Redraws the footer and the gold cost colour after resources change, using
    /// equip_cost.m_cost_gold and the same red-if-short rule as SetBaseInfoRoot.
    /// </summary>
    public void view_add_resource_callback(Hashtable hash_param)
    {
        SetFooterForgeStatus(hash_param);
        EquipCost ec = (EquipCost)hash_param["equip_cost"];
        m_ui_container["gold_require_root"]["gold_num_desc"].text = Util.LongValueToCommaString(ec.m_cost_gold);
        long own_gold = ResourceModel.GetTotalResourceById(0);
        if (own_gold < ec.m_cost_gold)
        {
            m_ui_container["gold_require_root"]["gold_num_desc"].labelStyle = LabelStyle.Red24N;
        }
        else
        {
            m_ui_container["gold_require_root"]["gold_num_desc"].labelStyle = LabelStyle.White24N;
        }
    }

    /// <summary>
    /// Chooses the lower area of the forging page. In expanded mode it uses m_expand_buff_list as
    /// set by SetEquipQualityRoot. Otherwise it caches the material data and resizes the grid.
    /// Those fields are set before SetLayerMaxIdx because SetMaterialItem reads them while cells
    /// are drawn.
    /// </summary>
    private void SetMatterListStatus(Hashtable hash_param)
    {
        if (m_is_show_buff_list)
        {
            if (m_expand_buff_list.Count < 10)
            {
                // Below 10 buffs no inner tab name is selected, because the static list inside
                // buff_expanded_root already shows the buffs.
                m_forge_detail_tab_group.SetTab(string.Empty);
            }
            else
            {
                m_forge_detail_tab_group.SetTab("expand_buff_status");
                m_expanded_buff_inst.SetLayerMaxIdx(m_expand_buff_list.Count);
                m_expanded_buff_inst.ConstrainToBounds();
                Bounds old_bonud = NGUIMath.CalculateRelativeWidgetBounds(m_ui_container["forging_details_page"]["expanded_buff_list_root"].transform);
                // The panel height comes from two anchor widgets. With top_left at y 200 and
                // bottom_right at y -300 it is 500, which gives a background height of 570 and a
                // button y of -520.
                float old_panel_height = m_ui_container["forging_details_page"]["expanded_buff_list_panel"]["top_left"].transform.localPosition.y -
                                         m_ui_container["forging_details_page"]["expanded_buff_list_panel"]["bottom_right"].transform.localPosition.y;
                //修改背景的长度
                Vector2 old_size = m_ui_container["forging_details_page"]["buff_expanded_root"]["expanded_buff_list_bg"].tex_size;
                m_ui_container["forging_details_page"]["buff_expanded_root"]["expanded_buff_list_bg"].tex_size = new Vector2(old_size.x, old_panel_height + 70f);
                //修改按钮的绝对位置
                Vector3 old_t = m_ui_container["forging_details_page"]["buff_expanded_root"]["hide_buff_desc_btn"].transform.localPosition;
                m_ui_container["forging_details_page"]["buff_expanded_root"]["hide_buff_desc_btn"].transform.localPosition = new Vector3(old_t.x, -old_panel_height - 20f, old_t.z);
            }
        }
        else
        {
            m_forge_detail_tab_group.SetTab("matter_tab_status");
            m_own_mat_list = (List<Matter>)hash_param["own_mat_list"];
            m_select_mats_idx = (int)hash_param["select_mats_idx"];
            m_select_mats_list = (List<Matter>)hash_param["select_mats_list"];
            // A missing re_pos key counts as true.
            bool is_reposition = hash_param.ContainsKey("re_pos") ? (bool)hash_param["re_pos"] : true;
            // Rounds up to whole rows of four with a minimum of 16 cells. Counts up to 16 give 16,
            // 17 gives 20/4*4 = 20, and 21 gives 24. The cells past the owned count are drawn
            // empty.
            int max_idx = m_own_mat_list.Count > 16 ? (m_own_mat_list.Count + 3) / 4 * 4 : 16;
            m_matter_list_panel_inst.SetLayerMaxIdx(max_idx, is_reposition);
            m_matter_list_panel_inst.ConstrainToBounds();
        }
    }

    /// <summary>
    /// Draws one row of the scrolling buff list from m_expand_buff_list[index]. When min and max
    /// differ, the two value texts are joined with "&amp;" and passed through
    /// DocmData.GetEscLabel(143, ...), rather than the "~" form used in the static rows.
    /// </summary>
    private void SetBuffListItem(Transform trans, int index)
    {
        m_ui_container[trans].active = true;
        m_ui_container[trans]["name_desc"].text = m_expand_buff_list[index].m_name;
        if (m_expand_buff_list[index].m_min_num != m_expand_buff_list[index].m_max_num)
        {
            m_ui_container[trans]["num_desc"].text = DocmData.GetEscLabel(143, DataUtil.GetBuffNumDesc(m_expand_buff_list[index].m_id, m_expand_buff_list[index].m_type, m_expand_buff_list[index].m_min_num)
                                                                             + "&" + DataUtil.GetBuffNumDesc(m_expand_buff_list[index].m_id, m_expand_buff_list[index].m_type, m_expand_buff_list[index].m_max_num));
        }
        else
        {
            m_ui_container[trans]["num_desc"].text = DataUtil.GetBuffNumDesc(m_expand_buff_list[index].m_id, m_expand_buff_list[index].m_type, m_expand_buff_list[index].m_min_num);
        }
    }

    /// <summary>
    /// Draws one grid cell, and the padding cells at or beyond the owned count show empty_mat_root.
    /// Each cell is renamed with the material id. It is marked selected when its id equals the id
    /// in the slot being edited.
    /// </summary>
    private void SetMaterialItem(Transform trans, int index)
    {
        if (index < m_own_mat_list.Count)
        {
            m_ui_container[trans]["mat_root"].SetTab();
            Matter mat = m_own_mat_list[index];
            m_ui_container[trans].transform.name = Util.AddParam(mat.m_id) + "material_item";
            //icon
            m_ui_container[trans]["icon"].icon = mat.m_icon_name;
            m_ui_container[trans]["icon"].limit_tex_size = 98;
            //quality
            m_ui_container[trans]["quality_icon"].icon = DataUtil.GetIconName(ICON_TYPE.EQUIPMENT_QUALITY, mat.m_level);
            //level
            m_ui_container[trans]["level_desc"].text = DocmData.GetEscLabel(6, mat.m_level.ToString());
            //name
            m_ui_container[trans]["name_desc"].text = mat.m_name;
            //is_select
            bool is_select = m_select_mats_list[m_select_mats_idx].m_id == mat.m_id ? true : false;
            m_ui_container[trans]["tab_selected_bg"].active = is_select;
            m_ui_container[trans]["tab_unselect_bg"].active = !is_select;
            //num
            int select_num = 0;
            // The shown count is owned minus the slots holding this id. For example, owning 5 of
            // id 7 with slots holding 7, 7, 3 and 7 shows 5 - 3 = 2.
            for (int i = 0; i < m_select_mats_list.Count; ++i)
            {
                if (mat.m_id == m_select_mats_list[i].m_id)
                {
                    ++select_num;
                }
            }
            m_ui_container[trans]["num_desc"].text = (mat.m_num - select_num).ToString();
        }
        else
        {
            m_ui_container[trans]["empty_mat_root"].SetTab();
        }
    }


    private void SetFooterForgingStatus(ActionDetail action)
    {
        long leftTime = action.m_time_end - TimerManager.GameTime();
        if (leftTime < 0)
            leftTime = 0;
        int free_instant_time = DataUtil.GetFreeInstantTime();
        if (free_instant_time >= leftTime)
        {
            m_ui_container["forging_footer_status"]["speed_up_status"].active = false;
            m_ui_container["forging_footer_status"]["free_status"].active = true;
            m_ui_container["forging_footer_status"]["help_status"].active = false;
        }
        else if(AllianceModel.HasJoin() && action.m_total_can_help == 0 && action.m_source_alliance_id == 0)//联盟帮助界面
        {
            m_ui_container["forging_footer_status"]["speed_up_status"].active = false;
            m_ui_container["forging_footer_status"]["free_status"].active = false;
            m_ui_container["forging_footer_status"]["help_status"].active = true;
        }
        else
        {
            m_ui_container["forging_footer_status"]["speed_up_status"].active = true;
            m_ui_container["forging_footer_status"]["free_status"].active = false;
            m_ui_container["forging_footer_status"]["help_status"].active = false;
        }
    }

    #endregion
    #endregion

    #region 事件响应
    public void view_compose_material_btn(Hashtable hash_param)
    {

    }

    public void view_forging_details_help_btn(Hashtable hash_param)
    {

    }

    /// <summary>
    /// equip_category chooses the effect: 0 plays it on the equipment icon, and any other value
    /// plays it on the soul page fragment slots. hash_param must contain that key as an int.
    /// </summary>
    public void view_forging_btn(Hashtable hash_param)
    {
        int category = (int)hash_param["equip_category"];
        if (category == 0)
        {
            SetForgingAnimation(hash_param);
        }
        else
        {
            SetSoulForgingAnimation(hash_param);
        }

    }

    /// <summary>
    /// Same dispatch as view_forging_btn. is_forging in hash_param decides whether the effect
    /// starts or is removed.
    /// </summary>
    public void view_instant_forging_btn_callback(Hashtable hash_param)
    {
        int category = (int)hash_param["equip_category"];
        if (category == 0)
        {
            SetForgingAnimation(hash_param);
        }
        else
        {
            SetSoulForgingAnimation(hash_param);
        }
    }

    public void view_suit_forging_btn(Hashtable hash_param)
    {
        SetSuitForgingAnimation(hash_param);
    }

    public void view_suit_instant_forging_btn_callback(Hashtable hash_param)
    {
        SetSuitForgingAnimation(hash_param);
    }

    /// <summary>
    /// The same start and stop steps as SetForgingAnimation, applied to the "[3]equip_icon" of the
    /// suit page with the forge effect path.
    /// </summary>
    private void SetSuitForgingAnimation(Hashtable hash_param)
    {
        bool is_forging = false;
        if (hash_param.Contains("is_forging"))
        {
            is_forging = (bool)hash_param["is_forging"];
        }
        Transform en_tf = m_ui_container["suit_forging_details_page"]["base_info_root"]["[3]equip_icon"].transform;
        if (is_forging)
        {
            MusicManager.Play(Enum_Music.Start_to_Forge.ToString());
            ResourceManager.LoadAnimation(en_tf, forging_ani_name_path, null);
            TweenPosition tp = en_tf.GetComponent<TweenPosition>();
            if (tp != null)
            {
                tp.enabled = true;
                tp.ResetToBeginning();
            }
        }
        else
        {
            string[] nameInfos = forging_ani_name_path.Split(new char[] { '/' });
            string forging_ani_name = nameInfos[nameInfos.Length - 1];
            Transform rm_tf = Util.GetTrans(en_tf, forging_ani_name);
            if (rm_tf != null)
            {
                GameObject.DestroyImmediate(rm_tf.gameObject);
            }
            TweenPosition tp = en_tf.GetComponent<TweenPosition>();
            if (tp != null)
            {
                tp.enabled = false;
            }
        }
    }

    public void view_instant_forging_btn(Hashtable hash_param)
    {

    }

    public void view_cancel_btn(Hashtable hash_param)
    {

    }

    public void view_forge_help_btn(Hashtable hash_param)
    {

    }

    public void view_forge_free_btn(Hashtable hash_param)
    {

    }


    public void view_speed_up_btn(Hashtable hash_param)
    {

    }
    #endregion
    #endregion

    #region（二）锻魄详情页

    #region 表现层
    /// <summary>
    /// Message entry point for the soul forging page. It is also the action broadcast when the soul
    /// buff view is toggled.
    /// </summary>
    public void view_soul_forging_details_page(Hashtable hash_param)
    {
        SetSoulForgingDetailsPage(hash_param);
    }

    /// <summary>
    /// SetSoulEquipBuffInfo sets m_expand_buff_list before SetSoulMatterListStatus reads it. It
    /// also hides fragment_btn_group in expanded mode, which makes SetFragBtnGroupTab return early.
    /// </summary>
    private void SetSoulForgingDetailsPage(Hashtable hash_param)
    {
        m_forge_forging_details_window_tab_group.SetTab("soul_forging_details_page");

        SetSoulBaseInfoRoot(hash_param);
        SetSelectFragmentRoot(hash_param);
        SetSoulEquipBuffInfo(hash_param);
        SetSoulMatterListStatus(hash_param);
        SetSoulFooterForgeStatus(hash_param);
        SetFragBtnGroupTab(hash_param);
    }

    #region 顶部基本信息根视图

    /// <summary>
    /// Fills the soul page title, icon and gold cost from game_equip, then starts or stops the soul
    /// effects. The text is red when owned is below the cost and white otherwise.
    /// </summary>
    private void SetSoulBaseInfoRoot(Hashtable hash_param)
    {
        GameEquipment ge = (GameEquipment)hash_param["game_equip"];
        //设置装备名称
        m_ui_container["soul_forging_details_page"]["window_top_root"]["title_desc"].text = ge.m_baisc.m_name;
        //设置装备图标
        m_ui_container["soul_forging_details_page"]["base_info_root"]["forge_equip_icon"].icon = ge.m_baisc.m_icon_name;
        //设置装备背景图标
        m_ui_container["soul_forging_details_page"]["base_info_root"]["forge_normal_title_bg_icon"].icon = DataUtil.GetIconName(ICON_TYPE.ICON_BG, 3); 
        //设置所需金币
        //gold_sp
        m_ui_container["soul_forging_details_page"]["gold_require_root"]["gold_sp"].icon = DataUtil.GetIconName(ICON_TYPE.RESOURCE_MIN_ICON, 0);
        //gold_num_desc
        m_ui_container["soul_forging_details_page"]["gold_require_root"]["gold_num_desc"].text = Util.LongValueToCommaString(ge.m_cost_gold);

        long own_gold = ResourceModel.GetTotalResourceById(0);
        if (own_gold < ge.m_cost_gold)
        {
            m_ui_container["soul_forging_details_page"]["gold_require_root"]["gold_num_desc"].labelStyle = LabelStyle.Red24N;
        }
        else
        {
            m_ui_container["soul_forging_details_page"]["gold_require_root"]["gold_num_desc"].labelStyle = LabelStyle.White24N;
        }
        //设置装备打造动画
        SetSoulForgingAnimation(hash_param);
    }
    #endregion

    #region 上方材料信息视图
    /// <summary>
    /// Draws six fragment slots and caches select_fragment_dic. With a slot_num of 3, slots 0 to 2
    /// are unlocked and slots 3 to 5 show lock_status. An unlocked slot shows an icon only when the
    /// dictionary has its index. The highlight follows select_fragment_idx.
    /// </summary>
    private void SetSelectFragmentRoot(Hashtable hash_param)
    {
        int slot_num = (int)hash_param["slot_num"];
        int select_fragment_idx = (int)hash_param["select_fragment_idx"];
        m_select_fragment_dic = (Dictionary<int, Matter>)hash_param["select_fragment_dic"];

        Transform fit = m_ui_container["fragment_info_root"].transform;

        for (int i = 0; i < 6; i++)
        {
            string widget_name = Util.AddParam(i) + "forge_fragment_btn";

            if (i < slot_num)
            {
                m_ui_container[fit][widget_name]["unlock_status"].SetTab();
                if (m_select_fragment_dic.ContainsKey(i))
                {
                    m_ui_container[fit][widget_name]["icon"].active = true;
                    m_ui_container[fit][widget_name]["icon"].icon = m_select_fragment_dic[i].m_icon_name;
                    m_ui_container[fit][widget_name]["icon"].limit_tex_size = 60;
                    m_ui_container[fit][widget_name]["quality_icon"].active = true;
                    m_ui_container[fit][widget_name]["quality_icon"].icon = m_select_fragment_dic[i].m_quality_icon;
                }
                else
                {
                    m_ui_container[fit][widget_name]["icon"].active = false;
                    m_ui_container[fit][widget_name]["quality_icon"].active = false;
                }

                bool is_selected = select_fragment_idx == i ? true : false;
                m_ui_container[fit][widget_name]["tab_selected_bg"].active = is_selected;
                m_ui_container[fit][widget_name]["tab_unselect_bg"].active = !is_selected;
            }
            else
            {
                m_ui_container[fit][widget_name]["lock_status"].SetTab();
            }
        }
    }
    #endregion

    #region 下方材料/属性衍生根视图

    /// <summary>
    /// The soul counterpart of SetMatterListStatus. In compact mode it caches own_mat_list and
    /// select_fragment_id for SetSoulMaterialItem, and it applies the same 16-cell minimum and
    /// rounding to rows of four.
    /// </summary>
    private void SetSoulMatterListStatus(Hashtable hash_param)
    {
        if (m_is_show_buff_list)//下方为属性衍生视图
        {
            if (m_expand_buff_list.Count < 10)
            {
                m_soul_forge_detail_tab_group.SetTab(string.Empty);
            }
            else
            {
                m_soul_forge_detail_tab_group.SetTab("expand_buff_status");
                m_soul_expanded_buff_inst.SetLayerMaxIdx(m_expand_buff_list.Count);
                m_soul_expanded_buff_inst.ConstrainToBounds();
                Bounds old_bonud = NGUIMath.CalculateRelativeWidgetBounds(m_ui_container["soul_forging_details_page"]["expanded_buff_list_root"].transform);
                float old_panel_height = m_ui_container["soul_forging_details_page"]["expanded_buff_list_panel"]["top_left"].transform.localPosition.y -
                                         m_ui_container["soul_forging_details_page"]["expanded_buff_list_panel"]["bottom_right"].transform.localPosition.y;
                //修改背景的长度
                Vector2 old_size = m_ui_container["soul_forging_details_page"]["buff_expanded_root"]["expanded_buff_list_bg"].tex_size;
                m_ui_container["soul_forging_details_page"]["buff_expanded_root"]["expanded_buff_list_bg"].tex_size = new Vector2(old_size.x, old_panel_height + 70f);
                //修改按钮的绝对位置
                Vector3 old_t = m_ui_container["soul_forging_details_page"]["buff_expanded_root"]["hide_soul_buff_desc_btn"].transform.localPosition;
                m_ui_container["soul_forging_details_page"]["buff_expanded_root"]["hide_soul_buff_desc_btn"].transform.localPosition = new Vector3(old_t.x, -old_panel_height - 20f, old_t.z);
            }
        }
        else//下方为材料列表视图
        {
            m_soul_forge_detail_tab_group.SetTab("matter_tab_status");
            m_own_mat_list = (List<Matter>)hash_param["own_mat_list"];
            m_select_fragment_id = (int)hash_param["select_fragment_id"];
            bool is_reposition = hash_param.ContainsKey("re_pos") ? (bool)hash_param["re_pos"] : true;
            // For example, 17 owned items give (17+3)/4*4 = 20 cells, and 10 give 16.
            int max_idx = m_own_mat_list.Count > 16 ? (m_own_mat_list.Count + 3) / 4 * 4 : 16;
            m_soul_matter_list_panel_inst.SetLayerMaxIdx(max_idx, is_reposition);
            m_soul_matter_list_panel_inst.ConstrainToBounds();
        }
    }
    #endregion

    #region 底部状态按钮组视图

    /// <summary>
    /// Fills the soul footer. With no fragment selected, both buttons show their cannot status.
    /// Otherwise forging is allowed and instant forging depends on m_is_gold_meeted, so two
    /// fragments with gold unmet give can_forge and cannot_instant.
    /// </summary>
    private void SetSoulFooterForgeStatus(Hashtable hash_param)
    {
        EquipCost ec = (EquipCost)hash_param["equip_cost"];
        Transform ffst = m_ui_container["soul_forging_details_page"]["forge_footer_status"].transform;
        long own_gem = ResourceModel.GetTotalResourceById(0);
        //宝石
        m_ui_container[ffst]["gem_info"]["gem_num_desc"].text = Util.LongValueToCommaString(ec.m_cost_gem);
        //时间
        m_ui_container[ffst]["time_info"]["time_desc"].text = Util.SecToDHMS(ec.m_cost_time);
        //按钮状态
        m_select_fragment_dic = (Dictionary<int, Matter>)hash_param["select_fragment_dic"];
        if (m_select_fragment_dic.Count == 0)
        {
            m_ui_container[ffst]["forge_btn_tab_group"]["cannot_forge_status"].SetTab();
            m_ui_container[ffst]["instant_btn_tab_group"]["cannot_instant_status"].SetTab();
        }
        else
        {
            m_ui_container[ffst]["forge_btn_tab_group"]["can_forge_status"].SetTab();
            if (ec.m_is_gold_meeted)
            {
                m_ui_container[ffst]["instant_btn_tab_group"]["can_instant_status"].SetTab();
            }
            else
            {
                m_ui_container[ffst]["instant_btn_tab_group"]["cannot_instant_status"].SetTab();
            }
        }
        m_ui_container["soul_forging_details_page"]["forging_footer_status"].active = false;
    }

    /// <summary>
    /// Draws one soul grid cell named with the material id. Unlike SetMaterialItem, it shows the
    /// raw owned count without subtracting anything, and the selection comes from
    /// m_select_fragment_id.
    /// </summary>
    private void SetSoulMaterialItem(Transform trans, int index)
    {
        if (index < m_own_mat_list.Count)
        {
            m_ui_container[trans]["mat_root"].SetTab();
            Matter mat = m_own_mat_list[index];
            m_ui_container[trans].transform.name = Util.AddParam(mat.m_id) + "fragment_item";
            //icon
            m_ui_container[trans]["icon"].icon = mat.m_icon_name;
            m_ui_container[trans]["icon"].limit_tex_size = 98;
            //quality
            m_ui_container[trans]["quality_icon"].icon = DataUtil.GetIconName(ICON_TYPE.EQUIPMENT_QUALITY, mat.m_level);
            //level
            m_ui_container[trans]["level_desc"].text = DocmData.GetEscLabel(6, mat.m_level.ToString());
            //name
            m_ui_container[trans]["name_desc"].text = mat.m_name;
            //is_select
            bool is_select = m_select_fragment_id == mat.m_id ? true : false;
            m_ui_container[trans]["tab_selected_bg"].active = is_select;
            m_ui_container[trans]["tab_unselect_bg"].active = !is_select;
            //num
            m_ui_container[trans]["num_desc"].text = mat.m_num.ToString();
        }
        else
        {
            m_ui_container[trans]["empty_mat_root"].SetTab();
        }
    }

    /// <summary>
    /// The soul counterpart of the buff area in SetEquipQualityRoot, with the same 10-buff
    /// threshold and the same two compact layouts. Its static rows show a min~max range when the
    /// values differ, and it toggles fragment_btn_group instead of materials_btn_group.
    /// </summary>
    private void SetSoulEquipBuffInfo(Hashtable hash_param)
    {
        List<EquipBuffBrief> ebb = (List<EquipBuffBrief>)hash_param["equip_buff_list"];
        if (m_is_show_buff_list)
        {
            m_ui_container["soul_forging_details_page"]["buff_list_root"]["buff_item_list"].active = false;
            m_ui_container["soul_forging_details_page"]["buff_info_root_bg"].active = false;
            m_ui_container["soul_forging_details_page"]["buff_expanded_root"].active = true;
            m_ui_container["soul_forging_details_page"]["fragment_btn_group"].active = false;
            m_expand_buff_list = ebb;
            if (ebb.Count < 10)
            {
                m_ui_container["soul_forging_details_page"]["buff_expanded_root"]["expanded_buff_static_list"].active = true;
                //建立静态视图列表
                List<ObjInstantian.Item> objItemArray = new List<ObjInstantian.Item>();
                objItemArray.Add(new ObjInstantian.Item()
                {
                    m_name = "buff_item",
                    m_height = 28,
                    m_line_num = 1
                });

                ObjInstantian objInstant = new ObjInstantian();
                objInstant.Init(m_ui_container["soul_forging_details_page"]["expanded_buff_static_list"].transform, objItemArray);

                List<Transform> ret_item = new List<Transform>();

                objInstant.GopInstantiate(ebb.Count, ref ret_item, 0, true, 0);

                for (int i = 0; i < ebb.Count; ++i)
                {
                    ret_item[i].localScale = Vector3.one;
                    Transform item_tf = ret_item[i];
                    EquipBuffBrief bi = ebb[i];
                    m_ui_container[item_tf]["name_desc"].text = bi.m_name;
                    if (bi.m_min_num != bi.m_max_num)
                    {
                        m_ui_container[item_tf]["num_desc"].text = DataUtil.GetBuffNumDesc(bi.m_id, bi.m_type, bi.m_min_num) + "~"
                                                                                         + DataUtil.GetBuffNumDesc(bi.m_id, bi.m_type, bi.m_max_num);
                    }
                    else
                        m_ui_container[item_tf]["num_desc"].text = DataUtil.GetBuffNumDesc(bi.m_id, bi.m_type, bi.m_min_num);
                }
                Bounds old_bonud = NGUIMath.CalculateRelativeWidgetBounds(m_ui_container["soul_forging_details_page"]["buff_expanded_root"]["expanded_buff_static_list"].transform);
                //修改背景的长度
                Vector2 old_size = m_ui_container["soul_forging_details_page"]["buff_expanded_root"]["expanded_buff_list_bg"].tex_size;
                m_ui_container["soul_forging_details_page"]["buff_expanded_root"]["expanded_buff_list_bg"].tex_size = new Vector2(old_size.x, old_bonud.size.y + 70f);
                //修改按钮的绝对位置
                Vector3 old_t = m_ui_container["soul_forging_details_page"]["buff_expanded_root"]["hide_soul_buff_desc_btn"].transform.localPosition;
                // With 28 per row, 3 buffs put the hide button at y = -3*28 - 10 = -94.
                m_ui_container["soul_forging_details_page"]["buff_expanded_root"]["hide_soul_buff_desc_btn"].transform.localPosition = new Vector3(old_t.x, -ebb.Count * 28f - 10f, old_t.z);
            }
            else
            {
                m_ui_container["soul_forging_details_page"]["buff_expanded_root"]["expanded_buff_static_list"].active = false;
            }
        }
        else
        {
            m_ui_container["soul_forging_details_page"]["buff_list_root"]["buff_item_list"].active = true;
            m_ui_container["soul_forging_details_page"]["buff_info_root_bg"].active = true;
            m_ui_container["soul_forging_details_page"]["buff_expanded_root"].active = false;
            m_ui_container["soul_forging_details_page"]["fragment_btn_group"].active = true;
            for (int i = 0; i < m_ui_container["soul_forging_details_page"]["buff_list_root"]["buff_item_list"].transform.childCount; ++i)
            {
                Util.SetActive(m_ui_container["soul_forging_details_page"]["buff_list_root"]["buff_item_list"].transform.GetChild(i), false);
            }
            // As on the forging page, the presence of "[1]buff_item" chooses between one compact
            // row and three, and so changes how many buffs it takes to show the expand button.
            bool is_show_second = m_ui_container["soul_forging_details_page"]["buff_list_root"]["buff_item_list"]["[1]buff_item"] == null ? false : true;
            m_ui_container["soul_forging_details_page"]["buff_list_root"]["show_soul_buff_desc_btn"].active = false;
            if (ebb.Count > 0)
            {
                SetBuffItem(m_ui_container["soul_forging_details_page"]["buff_list_root"]["buff_item_list"]["[0]buff_item"].transform, ebb[0]);
            }
            if (is_show_second)
            {
                if (ebb.Count > 1)
                {
                    SetBuffItem(m_ui_container["soul_forging_details_page"]["buff_list_root"]["buff_item_list"]["[1]buff_item"].transform, ebb[1]);
                }
                if (ebb.Count > 2)
                {
                    SetBuffItem(m_ui_container["soul_forging_details_page"]["buff_list_root"]["buff_item_list"]["[2]buff_item"].transform, ebb[2]);
                }
                if (ebb.Count > 3)
                {
                    m_ui_container["soul_forging_details_page"]["buff_list_root"]["show_soul_buff_desc_btn"].active = true;
                }
            }
            else
            {
                if (ebb.Count > 1)
                {
                    m_ui_container["soul_forging_details_page"]["buff_list_root"]["show_soul_buff_desc_btn"].active = true;
                }
            }
        }
    }
    #endregion

    #region 事件相应
    /// <summary>
    /// Sets the flag and then broadcasts the soul page action, so the page is rebuilt in expanded
    /// mode.
    /// </summary>
    public void view_show_soul_buff_desc_btn(Hashtable hash_param)
    {
        m_is_show_buff_list = true;
        MsgManager.Broadcast(MsgHelper.Action("ForgeForgingDetails", "action_soul_forging_details_page"), new Hashtable());
    }

    /// <summary>
    /// Clears the flag before rebuilding, so the soul page returns to the compact buff rows and the
    /// fragment buttons.
    /// </summary>
    public void view_hide_soul_buff_desc_btn(Hashtable hash_param)
    {
        m_is_show_buff_list = false;
        MsgManager.Broadcast(MsgHelper.Action("ForgeForgingDetails", "action_soul_forging_details_page"), new Hashtable());
    }

    /// <summary>
    /// Returns early when the group is inactive, as it is in expanded mode, so btn_group_status is
    /// not read then. Values 0 to 4 select one of five tab buttons, and any other value selects
    /// none.
    /// </summary>
    private void SetFragBtnGroupTab(Hashtable hash_param)
    {
        if (!m_ui_container["fragment_btn_group"].active)
            return;

        int q_quality_idx = (int)hash_param["btn_group_status"];

        switch (q_quality_idx)
        {
            case 0:
                m_ui_container["fragment_btn_group"]["all_tab_btn"].SetButton();
                break;
            case 1:
                m_ui_container["fragment_btn_group"]["ground_tab_btn"].SetButton();
                break;
            case 2:
                m_ui_container["fragment_btn_group"]["mounted_tab_btn"].SetButton();
                break;
            case 3:
                m_ui_container["fragment_btn_group"]["range_tab_btn"].SetButton();
                break;
            case 4:
                m_ui_container["fragment_btn_group"]["recommend_tab_btn"].SetButton();
                break;
        }
    }

    /// <summary>
    /// Starts or stops the soul effect on the effect_root of fragment slots. The loop runs i from 0
    /// up to the number of entries in m_select_fragment_dic and addresses slot i, so 2 selected
    /// fragments touch slots 0 and 1. Stopping removes the "soul_forging_effect01" child and
    /// disables each tween.
    /// </summary>
    private void SetSoulForgingAnimation(Hashtable hash_param)
    {
        bool is_forging = false;
        if (hash_param.Contains("is_forging"))
        {
            is_forging = (bool)hash_param["is_forging"];
        }
        if (is_forging)
        {
            MusicManager.Play(Enum_Music.Start_to_Forge.ToString());
            for (int i = 0; i < m_select_fragment_dic.Count; i++)
            {
                string widget_name = Util.AddParam(i) + "forge_fragment_btn";
                Transform en_tf = m_ui_container["soul_forging_details_page"]["base_info_root"]["fragment_info_root"][widget_name]["effect_root"].transform;
                ResourceManager.LoadAnimation(en_tf, soul_forging_ani_name_path, null);
                TweenPosition tp = en_tf.GetComponent<TweenPosition>();
                if (tp != null)
                {
                    tp.enabled = true;
                    tp.ResetToBeginning();
                }
            }
        }
        else
        {
            string[] nameInfos = soul_forging_ani_name_path.Split(new char[] { '/' });
            string forging_ani_name = nameInfos[nameInfos.Length - 1];
            for (int i = 0; i < m_select_fragment_dic.Count; i++)
            {
                string widget_name = Util.AddParam(i) + "forge_fragment_btn";
                Transform en_tf = m_ui_container["soul_forging_details_page"]["base_info_root"]["fragment_info_root"][widget_name]["effect_root"].transform;
                Transform rm_tf = Util.GetTrans(en_tf, forging_ani_name);
                if (rm_tf != null)
                {
                    GameObject.DestroyImmediate(rm_tf.gameObject);
                }
                TweenPosition tp = en_tf.GetComponent<TweenPosition>();
                if (tp != null)
                {
                    tp.enabled = false;
                }
            }
        }

    }
    #endregion

    #endregion
    #endregion

    #region （三）套装打造
    #region 表现层
    /// <summary>
    /// Refreshes the cached suit detail, cost and requirement list only when suit_forge_detail is
    /// present; suit_equip_cost must then be present too. Without those keys, the page is redrawn
    /// from the previous suit.
    /// </summary>
    public void view_suit_forging_details_page(Hashtable hash_param)
    {
        if (hash_param.ContainsKey("suit_forge_detail"))
        {
            m_suit_forge_detail = (SuitForgeDetail)hash_param["suit_forge_detail"];
            m_suit_equip_cost = (EquipCost)hash_param["suit_equip_cost"];
            m_suit_forge_require_list = EquipmentModel.GetRequirementListBySuitForgeDetail(m_suit_forge_detail, m_suit_equip_cost);
        }
        SetSuitForgingDetailsPage(hash_param);
    }

    /// <summary>
    /// m_suit_forge_require_list must be current before SetLayerMaxIdx, because its cells read it
    /// through SetSuitForgeRequireItem. The two SetWidgetUpDown calls at the end position the
    /// content against the footer and the header line with offsets of -5 and -23.
    /// </summary>
    private void SetSuitForgingDetailsPage(Hashtable hash_param)
    {
        m_forge_forging_details_window_tab_group.SetTab("suit_forging_details_page");

        SetSuitBaseInfoRoot();
        m_suit_forge_require_list_panel_inst.SetLayerMaxIdx(m_suit_forge_require_list.Count);        
        SetSuitForgeButton();
        SetSoulForgingAnimation(hash_param);

        UiUtil.SetWidgetUpDown(m_ui_container["suit_forging_details_page"]["content"]["bottom_right"].transform, m_ui_container["suit_forging_details_page"]["footer"]["di2"]["bg"].transform, -5f, false);
        UiUtil.SetWidgetUpDown(m_ui_container["suit_forging_details_page"]["content"]["line_sp"].transform, m_ui_container["suit_forging_details_page"]["content"]["top_left"].transform, -23f, true);
    }

    /// <summary>
    /// Fills the seven required-equipment icons "1" to "7" from m_condition_list[0] to [6], so the
    /// list needs at least seven entries. The suit gold is shown red only when it is strictly
    /// greater than the amount owned.
    /// </summary>
    private void SetSuitBaseInfoRoot()
    {
        Transform bt = m_ui_container["suit_forging_details_page"]["header"]["base_info_root"].transform;
        //设置所需金币
        m_ui_container["suit_forging_details_page"]["header"]["gold_icon"].icon = DataUtil.GetIconName(ICON_TYPE.RESOURCE_MIN_ICON, 0);
        m_ui_container["suit_forging_details_page"]["content"]["bg_under"].icon = DataUtil.GetIconName(ICON_TYPE.ICON_SMALL_TEXTURE, 32);
        m_ui_container[bt]["suit_forge_title_bg_icon"].icon = DataUtil.GetIconName(ICON_TYPE.ICON_BG, 45);
        //设置所需装备的ICON
        for (int i = 0; i < 7; i++)
        {
            string widget_name = Util.AddParam(i + 1) + "equip_icon";
            UITransform en_t = m_ui_container[bt][widget_name];
            EquipForgeCondition equip_con = m_suit_forge_detail.m_condition_list[i];
            en_t.icon = equip_con.m_scroll_brief.m_icon_name;
        }
        //设置所需部门金币
        long suit_gold = EquipmentModel.GetSuitForgeGoldBySuitForgedetail(m_suit_forge_detail);
        m_ui_container[bt]["gold_num_desc"].text = Util.LongValueToCommaString(suit_gold);
        if (suit_gold > ResourceModel.GetTotalResourceById(0))
        {
            m_ui_container[bt]["gold_num_desc"].labelStyle = LabelStyle.Red24N;
        }
        else
        {
            m_ui_container[bt]["gold_num_desc"].labelStyle = LabelStyle.White24N;
        }
    }

    /// <summary>
    /// Draws one requirement row. Types 8 and 45 show only the name, and other types append
    /// own/require, so own 2 and require 5 give "name   2/5". When Const.IS_RELEASE is false, the
    /// id is prefixed in brackets. Types 32 and 33 keep their icon size and show matter_status. The
    /// guide button shows only for an unmet type 3. Rows with an even index (0, 2, 4) show line_bg.
    /// </summary>
    private void SetSuitForgeRequireItem(Transform trans, int index)
    {
        Requirement req = m_suit_forge_require_list[index];

        m_ui_container[trans]["icon"].icon = req.m_icon_name;

        if (Const.IS_RELEASE)
        {
            if (req.m_type == 8 || req.m_type == 45)
            {
                m_ui_container[trans]["name_desc"].text = req.m_name;
            }
            else
            {
                m_ui_container[trans]["name_desc"].text = req.m_name + "   " + req.m_own + "/" + req.m_require;
            }
        }
        else
        {
            if (req.m_type == 8 || req.m_type == 45)
            {
                m_ui_container[trans]["name_desc"].text = "(" + req.m_id + ")" + req.m_name;
            }
            else
            {
                m_ui_container[trans]["name_desc"].text = "(" + req.m_id + ")" + req.m_name + "   " + req.m_own + "/" + req.m_require;
            }
        }

        if (req.m_type != 32 && req.m_type != 33)
        {
            m_ui_container[trans]["icon"].tex_size = new Vector2(40, 40);
        }

        if (req.m_meeted)
        {
            m_ui_container[trans]["own_status"].active = true;
            m_ui_container[trans]["lack_status"].active = false;
            m_ui_container[trans]["name_desc"].labelStyle = LabelStyle.Brown24N;
        }
        else
        {
            m_ui_container[trans]["own_status"].active = false;
            m_ui_container[trans]["lack_status"].active = true;
            m_ui_container[trans]["name_desc"].labelStyle = LabelStyle.Red24N;
        }

        if (req.m_type == 3 && !req.m_meeted)
        {
            m_ui_container[trans]["guide_btn"].active = true;
        }
        else
        {
            m_ui_container[trans]["guide_btn"].active = false;
        }

        if (req.m_type == 32 || req.m_type == 33)
        {
            m_ui_container[trans]["matter_status"].active = true;
            m_ui_container[trans]["matter_status"]["quality_icon"].icon = DataUtil.GetIconName(ICON_TYPE.EQUIPMENT_QUALITY, 6);

        }
        else
        {
            m_ui_container[trans]["matter_status"].active = false;
        }

        //设置是否显示线条
        if (index % 2 == 0)
        {
            m_ui_container[trans]["line_bg"].active = true;
        }
        else
        {
            m_ui_container[trans]["line_bg"].active = false;
        }
    }

    /// <summary>
    /// Every one of the five detail flags and the gold flag must be true to enable both buttons,
    /// and a single false flag shows both cannot statuses. The time and gem texts are written only
    /// in the enabled case.
    /// </summary>
    private void SetSuitForgeButton()
    {
        if (!m_suit_forge_detail.m_is_dragon_level_meet || !m_suit_forge_detail.m_is_scroll_meet || !m_suit_forge_detail.m_is_soul_meet ||
            !m_suit_forge_detail.m_is_fragment_meet || !m_suit_forge_detail.m_is_research_meet || !m_suit_equip_cost.m_is_gold_meeted)
        {
            m_ui_container["suit_forging_details_page"]["forge_footer_status"]["cannot_forge_status"].SetTab();
            m_ui_container["suit_forging_details_page"]["forge_footer_status"]["cannot_instant_status"].SetTab();
        }
        else
        {
            m_ui_container["suit_forging_details_page"]["forge_footer_status"]["can_forge_status"].SetTab();
            m_ui_container["suit_forging_details_page"]["forge_footer_status"]["can_instant_status"].SetTab();
            m_ui_container["suit_forging_details_page"]["forge_footer_status"]["can_forge_status"]["time_info"]["time_desc"].text = Util.SecToDHMS(m_suit_equip_cost.m_cost_time);
            m_ui_container["suit_forging_details_page"]["forge_footer_status"]["can_instant_status"]["gem_info"]["gem_num_desc"].text = Util.LongValueToCommaString(m_suit_equip_cost.m_cost_gem);
        }
    }
    #endregion
    #endregion
}
