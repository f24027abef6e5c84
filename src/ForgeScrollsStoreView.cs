/*
 * Runs a two-page scrolls store window, a series page and a theme page, switched through one tab
 * group. view_init wires the widget container, tab groups, button group and three scrolling lists.
 * view_open broadcasts an action chosen by m_public_page. The public view_ methods take a
 * Hashtable, copy its lists and dictionaries into fields and then refresh a list. The row
 * callbacks (SetSeriesListItem, SetThemeListItem, SetScrollsEquipItem) read those fields by row
 * index, so each field must be stored before its list is refreshed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Debugger = UnityEngine.Debug;

public class ForgeScrollsStoreView : WindowBaseView
{
    /// <summary>
    /// Passed to m_ui_container.Prepare in view_init before any lookup; the same names are later
    /// used as container keys, two as window tabs and one as the filter root.
    /// </summary>
    private static string[] needAddWidgetObj = new string[] { "select_series_page", "select_theme_page", "scroll_filter_root" };

	/// <summary>
	/// Played forward by view_open and backward by view_close; view_init points it at this view's
	/// own object.
	/// </summary>
	UIPlayTween m_play_tween;

    // The page view_open shows: 0 the series page, 1 the theme page.
    private int m_public_page = 0;

	/// <summary>
	/// Holds the series and theme pages; SetTab by page name decides which page is visible.
	/// </summary>
	private TabGroup m_forge_scrolls_store_window_tab_group = new TabGroup();

    /// <summary>
    /// Vertical list of series rows, filled through SetSeriesListItem once SetSelectSeriesTab
    /// supplies data.
    /// </summary>
    private InstantianObjList m_series_dyn_list_panel_inst = new InstantianObjList();
    /// <summary>
    /// Vertical list of theme rows, filled through SetThemeListItem from m_subseries_list.
    /// </summary>
    private InstantianObjList m_theme_dyn_list_panel_inst = new InstantianObjList();

    /// <summary>
    /// Inner tabs of the series page: the series list and the scrolls design list.
    /// </summary>
    private TabGroup m_scrolls_store_tab_group = new TabGroup();

    /// <summary>
    /// Store and bag buttons; ClickOnObject marks the active one.
    /// </summary>
    private ButtonGroup m_scrolls_store_btn_group = new ButtonGroup();
    /// <summary>
    /// Equip list whose rows are filled by SetScrollsEquipItem, the callback given at Init.
    /// </summary>
    private DynamicScrollObjList m_scrolls_equip_list_panel_inst = new DynamicScrollObjList();

    private List<SeriesBrief> m_series_brief_list = new List<SeriesBrief>();
    /// <summary>
    /// Keyed by scroll id with a 1-based quality value: value 3 selects m_display_buff_list[2].
    /// Every listed id must be present or the lookup throws.
    /// </summary>
    private Dictionary<int, int> m_select_quality_dic = new Dictionary<int, int>();
    /// <summary>
    /// Keyed by scroll id; true makes SetScrollsEquipItem call SetNormalRequireRoot, false hides
    /// the require root.
    /// </summary>
    private Dictionary<int, bool> m_require_display_dic = new Dictionary<int, bool>();
    /// <summary>
    /// One template name per equip entry, rebuilt by SetScrollsDesignTab and reused by
    /// view_display_btn.
    /// </summary>
    private List<string> m_tran_name_list = new List<string>();
    /// <summary>
    /// Null until SetScrollsDesignTab stores the list from its Hashtable.
    /// </summary>
    private List<ScrollsEquipBrief> m_scrolls_equip_list;
    private List<SubSeriesBrief> m_subseries_list = new List<SubSeriesBrief>();

    public override void view_init(Hashtable hash_param)
    {
        // The base call runs first, before this view touches m_ui_container.
        base.view_init(hash_param);

        m_ui_container.Prepare(needAddWidgetObj);

		// The window root must carry a UIPlayTween, because the next line dereferences it.
		m_play_tween = m_trans.GetComponent<UIPlayTween>();
        m_play_tween.tweenTarget = m_trans.gameObject;

		m_forge_scrolls_store_window_tab_group.AddTab(m_ui_container["select_series_page"].transform);
        m_forge_scrolls_store_window_tab_group.AddTab(m_ui_container["select_theme_page"].transform);

        // Both lists start with a null item callback; SetDynamic supplies the row filler later,
        // when data arrives.
        m_series_dyn_list_panel_inst.Init(m_ui_container["series_dyn_list_panel"].transform, m_ui_container["series_list_root"].transform, null, 0f, 0f, 1, InstantianObjList.ScrollDirection.Vertical, false);
        m_theme_dyn_list_panel_inst.Init(m_ui_container["theme_dyn_list_panel"].transform, m_ui_container["theme_list_root"].transform, null, 0f, 0f, 1, InstantianObjList.ScrollDirection.Vertical, false);

        m_scrolls_store_tab_group.AddTab(m_ui_container["select_series_page"]["select_series_tab"].transform);
        m_scrolls_store_tab_group.AddTab(m_ui_container["select_series_page"]["scrolls_design_tab"].transform);

        // InitGroup runs before buttons are added; the store button is added first and the bag
        // button second.
        m_scrolls_store_btn_group.InitGroup();
        m_scrolls_store_btn_group.AddButtonInGroup(m_ui_container["select_series_page"]["store_group_btn"].transform);
        m_scrolls_store_btn_group.AddButtonInGroup(m_ui_container["select_series_page"]["bag_group_btn"].transform);

        //dynamic equip list init
        m_scrolls_equip_list_panel_inst.Init(m_ui_container["scrolls_equip_list_panel"].transform, m_ui_container["scrolls_equip_list_root"].transform, this.SetScrollsEquipItem, DynamicScrollObjList.ScrollDirection.Vertical, null, null, null, 0, 50, false, null, null);
    }

    public override IEnumerator view_open(Hashtable hash_param)
    {
        // Clicking and visibility are turned on before the tween plays, so the opening animation
        // is visible and responds to input.
        UiUtil.SetClickable(base.m_trans, true);
        m_ui_container[m_trans].active = true;
        m_play_tween.Play(true);

		// The incoming hash_param goes unchanged into the page action; a page value other than 0
		// or 1 broadcasts nothing.
		switch (m_public_page)
		{
            #region select_series_page
            case 0:
                MsgManager.Broadcast(MsgHelper.Action("ForgeScrollsStore", "action_select_series_page"), hash_param);
                break;
            #endregion
            #region select_theme_page
            case 1:
                MsgManager.Broadcast(MsgHelper.Action("ForgeScrollsStore", "action_select_theme_page"), hash_param);
                break;
            #endregion
		}
        yield break;
    }

    public override IEnumerator view_close(Hashtable hash_param)
    {
        // Clicking is turned off for the close; a returned collider, if any, is enabled again.
        BoxCollider cache = UiUtil.SetClickable(transform, false);
        if (cache != null)
        {
            cache.enabled = true;
        }

        // Without a tween, the object is deactivated immediately instead of animating out.
        if (m_play_tween != null)
        {
            m_play_tween.Play(false);
        }
        else
        {
            m_ui_container[m_trans].active = false;
        }

        // With no argument this cancels every pending Invoke on the component, including the
        // repeating UpdateSelectThemePage.
        CancelInvoke();
        yield break;
    }

    #region select_series_page
    //select_series_page

    public void view_select_series_page(Hashtable hash_param)
    {
        SetSelectSeriesPage(hash_param);
    }

    private void SetSelectSeriesPage(Hashtable hash_param)
    {
        CancelInvoke("UpdateSelectSeriesPage");

        m_forge_scrolls_store_window_tab_group.SetTab("select_series_page");
        m_ui_container["select_series_page"]["window_top_root"]["title"].text = DocmData.GetLabel(49300);
        // btn_type must be present as a boxed int; a missing key makes the cast throw.
        // STORE_GROUP_BTN picks the store action, and any other value picks the bag action.
        int btn_type = (int)hash_param["btn_type"];
        if (btn_type == (int)PublicPublicMode.STORE_GROUP_BTN)
        {
            MsgManager.Broadcast(MsgHelper.Action("ForgeScrollsStore", "action_store_group_btn"), hash_param);
        }
        else
        {
            MsgManager.Broadcast(MsgHelper.Action("ForgeScrollsStore", "action_bag_group_btn"), hash_param);
        }
    }

    /// <summary>
    /// Only cancels itself once the series page is inactive; otherwise it does nothing.
    /// </summary>
    private void UpdateSelectSeriesPage()
    {
        if (!m_ui_container["select_series_page"].active)
        {
            CancelInvoke("UpdateSelectSeriesPage");
            return;
        }
    }

    /// <summary>
    /// Reads scrolls_num. The label shows only when the count is above zero and the
    /// FORGE_SCROLL_NUM config flag is on.
    /// </summary>
    private void SetScrollNumInfo(Transform tran, Hashtable hash_param)
    {
        int scroll_num = (int)hash_param["scrolls_num"];
        m_ui_container[tran]["scroll_num_desc"].text = scroll_num.ToString();
        m_ui_container[tran]["scroll_num_desc"].active = (scroll_num <= 0 || !ConfigUtil.GetBoolField(ConfigType.FORGE_SCROLL_NUM)) ? false : true;
        // The background is shrunk to width 5 first, so its old width cannot enlarge the measured
        // bounds. If the label measures 40 wide, the background ends up 45 by 34.
        m_ui_container[tran]["scroll_num_desc"]["bg"].tex_size = new Vector2(5, 34);
        Bounds scroll_num_desc_bound = NGUIMath.CalculateRelativeWidgetBounds(m_ui_container[tran]["scroll_num_desc"].transform);
        m_ui_container[tran]["scroll_num_desc"]["bg"].tex_size = new Vector2(scroll_num_desc_bound.size.x + 5, 34);
    }

    public void view_series_page_back_btn(Hashtable hash_param)
    {
    }
    public void view_series_list_item(Hashtable hash_param)
    {
    }

    /// <summary>
    /// Marks the chosen button, shows the filter root only in store mode, and then fills the
    /// matching inner tab.
    /// </summary>
    private void SetScrollStoreBtnGroup(Hashtable hash_param)
    {
        int btn_type = (int)hash_param["btn_type"];

        if (btn_type == (int)PublicPublicMode.STORE_GROUP_BTN)
        {
            m_scrolls_store_btn_group.ClickOnObject(m_ui_container["select_series_page"]["store_group_btn"].transform);
            m_ui_container["scroll_filter_root"].active = true;
            SetSelectSeriesTab(hash_param);
        }
        else
        {
            m_scrolls_store_btn_group.ClickOnObject(m_ui_container["select_series_page"]["bag_group_btn"].transform);
            m_ui_container["scroll_filter_root"].active = false;
            SetScrollsDesignTab(hash_param);
        }
    }

    /// <summary>
    /// The store and bag buttons share one path; btn_type in hash_param decides the mode, not which
    /// handler was called.
    /// </summary>
    public void view_store_group_btn(Hashtable hash_param)
    {
        SetScrollStoreBtnGroup(hash_param);
    }

    private void SetSelectSeriesTab(Hashtable hash_param)
    {
        m_scrolls_store_tab_group.SetTab(m_ui_container["select_series_page"]["select_series_tab"].transform);

        // Stored before SetLayerMaxIdx because SetSeriesListItem indexes this list while rows are
        // filled.
        m_series_brief_list = (List<SeriesBrief>)hash_param["series_brief_list"];

        m_series_dyn_list_panel_inst.SetDynamic(this.SetSeriesListItem);
        m_series_dyn_list_panel_inst.SetLayerMaxIdx(m_series_brief_list.Count);

        // The empty-state node is hidden for a non-empty list but is not re-shown here when the
        // list is empty.
        if (m_series_brief_list.Count > 0)
        {
            m_ui_container["select_series_page"]["non_series_list_status"].active = false;
        }
        m_ui_container["select_series_page"]["bag_lb"].active = false;
    }

    private void SetSeriesListItem(Transform trans, int index)
    {
        SeriesBrief sb = m_series_brief_list[index];
        // The row object is renamed from Util.AddParam of the series id followed by the fixed
        // suffix.
        m_ui_container[trans].transform.name = Util.AddParam(sb.m_id) + "series_list_item";

        m_ui_container[trans]["icon"].icon = sb.m_icon_name;
        m_ui_container[trans]["name_desc"].text = sb.m_name;
        m_ui_container[trans]["info_desc"].text = sb.m_desc;

        // A new-theme badge tab shows when EquipmentModel reports a new theme for this series,
        // otherwise the empty tab.
        if (EquipmentModel.IsScrollTypeHasNewTheme(sb.m_id))
        {
            m_ui_container[trans]["new_scroll_status"].SetTab();
        }
        else
        {
            m_ui_container[trans]["empty_status"].SetTab();
        }
    }

    public void view_bag_group_btn(Hashtable hash_param)
    {
        SetScrollStoreBtnGroup(hash_param);
    }

    private void SetScrollsDesignTab(Hashtable hash_param)
    {
        m_scrolls_store_tab_group.SetTab(m_ui_container["select_series_page"]["scrolls_design_tab"].transform);

        // The list and both dictionaries are stored before the refresh because SetScrollsEquipItem
        // reads all three by row.
        m_scrolls_equip_list = (List<ScrollsEquipBrief>)hash_param["scrolls_equip_list"];

        m_select_quality_dic = (Dictionary<int, int>)hash_param["select_quality_dic"];
        m_require_display_dic = (Dictionary<int, bool>)hash_param["require_display_dic"];

        m_tran_name_list = new List<string>();
        // Every row uses the same template name, so 3 entries give 3 copies of scrolls_equip_item.
        for (int i = 0; i < m_scrolls_equip_list.Count; i++)
        {
            m_tran_name_list.Add("scrolls_equip_item");
        }

        // re_pos defaults to true when the key is absent.
        bool re_pos = (hash_param.ContainsKey("re_pos")) ? (bool)hash_param["re_pos"] : true;
        m_scrolls_equip_list_panel_inst.SetItemListByMaxIdx(m_tran_name_list, re_pos, false, null, true, false);

        // For an empty list the empty-state node shows and bag_lb hides; for any entries the
        // reverse holds.
        m_ui_container["non_scrolls_list_status"].active = (m_scrolls_equip_list.Count > 0) ? false : true;
        m_ui_container["select_series_page"]["bag_lb"].active = (m_scrolls_equip_list.Count > 0) ? true : false;
    }

    private void SetScrollsEquipItem(Transform trans, int index)
    {
        // Only rows whose object name equals the template name are filled.
        if (trans.name == "scrolls_equip_item")
        {
            ScrollsEquipBrief brief = m_scrolls_equip_list[index];
            m_ui_container[trans].transform.name = Util.AddParam(brief.m_sb.m_id) + "scrolls_equip_item";
            Transform equip_base_root = m_ui_container[trans]["equip_base_root"].transform;
            SetEquipBaseRoot(equip_base_root, brief.m_sb, brief.m_ge);

            // Converts the 1-based selected quality to a buff-list index.
            List<EquipBuffBrief> bl = brief.m_display_buff_list[m_select_quality_dic[brief.m_sb.m_id] - 1];
            Transform equip_buff_root = m_ui_container[trans]["equip_buff_root"].transform;
            SetEquipBuffRoot(equip_buff_root, bl, brief.m_max_chance_index);

            Transform equip_quality_root = m_ui_container[trans]["equip_quality_root"].transform;
            SetEquipQualityRoot(equip_quality_root, m_select_quality_dic[brief.m_sb.m_id], brief.m_forge_chance_list, brief.m_ge.m_category, true);

            Transform equip_forge_root = m_ui_container[trans]["equip_forge_root"].transform;
            // SetEquipForgeRoot hides its root whatever flags it is given.
            SetEquipForgeRoot(equip_forge_root, brief.m_ge.m_is_meeted, m_require_display_dic[brief.m_sb.m_id]);

            Transform equip_require_root = m_ui_container[trans]["equip_require_root"].transform;

            if (m_require_display_dic[brief.m_sb.m_id])
            {
                SetNormalRequireRoot(equip_require_root, brief.m_ge.m_require_list, brief.m_mat_list);
            }
            else
            {
                m_ui_container[equip_require_root].active = false;
            }

            Transform equip_require_status_root = m_ui_container[trans]["equip_require_status_root"].transform;

            SetEquipRequireStatusRoot(equip_require_status_root, brief);

            // Stacks the sections top to bottom with gaps of 20, 7 and 20: base, quality, require
            // status, buffs. Each call places one section after the one above it.
            UiUtil.SetWidgetUpDown(equip_base_root, equip_quality_root, 20f, true);
            UiUtil.SetWidgetUpDown(equip_quality_root, equip_require_status_root, 7f, true);
            UiUtil.SetWidgetUpDown(equip_require_status_root, equip_buff_root, 20f, true);

            // Same shrink-then-measure step as SetScrollNumInfo: the background height is set to
            // 10, the row is measured, and the height becomes content plus 15 at a fixed width of
            // 722. A 300-high row gives 722 by 315.
            m_ui_container[trans]["item_bg"].tex_size = new Vector2(722, 10f);
            Bounds dynamic_frame_b = NGUIMath.CalculateRelativeWidgetBounds(trans);
            m_ui_container[trans]["item_bg"].tex_size = new Vector2(722.0f, dynamic_frame_b.size.y + 15.0f);
        }
    }

    /// <summary>
    /// Picks one status tab from the brief's flags. When the item can be forged, the max-quality
    /// text is shown. Otherwise the dragon level is checked first, then materials for category 0,
    /// or soul and then fragments for other categories.
    /// </summary>
    private void SetEquipRequireStatusRoot(Transform require_status_root, ScrollsEquipBrief scroll_brief)
    {
        TabGroupGameobject require_status = require_status_root.GetComponent<TabGroupGameobject>();
        if (scroll_brief.m_ge.m_is_meeted)
        {
            require_status.SetTab("can_forge_status");
            int max_quality = scroll_brief.m_max_chance_index;
            // Category 0 shows the chance at m_max_chance_index with that quality's name, two
            // values joined by '&' for GetEscLabel. Other categories show only the index number.
            if (scroll_brief.m_ge.m_category == 0)
            {
                string percent = scroll_brief.m_forge_chance_list[scroll_brief.m_max_chance_index].ToString();
                m_ui_container[require_status_root]["max_quality_lb"].text = DocmData.GetEscLabel(49357, percent + "&" + EquipmentModel.GetEquipmentQualityName(max_quality));
            }
            else
            {
                m_ui_container[require_status_root]["max_quality_lb"].text = DocmData.GetEscLabel(49441, max_quality.ToString());
            }
        }
        else
        {
            if (!scroll_brief.m_ge.m_is_dragon_lv_meeted)
            {
                require_status.SetTab("dragon_lv_not_meet_status");
                m_ui_container[require_status_root]["dragon_lv_not_meet_status"].text = DocmData.GetEscLabel(49360, scroll_brief.m_ge.m_forge_level.ToString());
            }
            else if (scroll_brief.m_ge.m_category == 0)
            {
                // If every checked flag is met while m_is_meeted is false, no tab is set and the
                // previous tab stays.
                if (!scroll_brief.m_ge.m_is_mat_meeted)
                {
                    require_status.SetTab("lack_material_status");
                }
            }
            else
            {
                if (!scroll_brief.m_ge.m_is_soul_meeted)
                {
                    require_status.SetTab("lack_soul_status");
                }
                else if (!scroll_brief.m_ge.m_is_fragment_meeted)
                {
                    require_status.SetTab("lack_fragment_status");
                }
            }
        }
    }

    private void SetEquipBaseRoot(Transform equip_base_root, ScrollsBrief sb, GameEquipment ge)
    {
        m_ui_container[equip_base_root]["equip_icon"].icon = sb.m_icon_name;
        m_ui_container[equip_base_root]["name_desc"].text = sb.m_name;
        // The owned count is formatted with comma grouping before going into label 38.
        m_ui_container[equip_base_root]["own_num_desc"].text = DocmData.GetEscLabel(38, Util.LongValueToCommaString(sb.m_own_num));
        DocmBaseData.EquipmentParts data;
        data = new DocmBaseData.EquipmentParts();
        // An unknown part id falls back to a text naming the missing id instead of leaving the old
        // label.
        if (DocmData.TryEquipmentPartsById(ge.m_pos, ref data))
        {
            m_ui_container[equip_base_root]["pos_desc"].text = data.name;
        }
        else
        {
            m_ui_container[equip_base_root]["pos_desc"].text = "parts name : " + ge.m_pos + " not exist";
        }
        m_ui_container[equip_base_root]["forge_lv_desc"].text = DocmData.GetEscLabel(49356, ge.m_forge_level.ToString());
    }

    private void SetEquipForgeRoot(Transform equip_forge_root, bool can_forge, bool show_display)
    {
        m_ui_container[equip_forge_root].active = false;
    }

    private void SetEquipQualityRoot(Transform quality_root, int select_quality_index, List<float> forge_chance_list, int equip_category, bool set_size = true)
    {
        m_ui_container[quality_root].active = false;
    }

    /// <summary>
    /// Fills one row's buff section: a title, one item per buff with alternating backgrounds, then
    /// resizes and restacks.
    /// </summary>
    private void SetEquipBuffRoot(Transform buff_root, List<EquipBuffBrief> equip_buff_list, int max_quality_idx)
    {
        Transform buff_title = m_ui_container[buff_root]["buff_title_item"].transform;
        m_ui_container[buff_title]["num_lb"].text = DocmData.GetLabel(49354);


        // The default title from label 49354 is replaced by the quality name only for indices
        // below 6.
        if (max_quality_idx < 6)
        {
            m_ui_container[buff_title]["num_lb"].text = EquipmentModel.GetEquipmentQualityName(max_quality_idx);
        }

        // A new ObjInstantian is built on every call, including re-renders from
        // view__d_equip_item_quality_btn.
        ObjInstantian buff_item_inst = new ObjInstantian();
        buff_item_inst.Init(m_ui_container[buff_root]["buff_item_list_root"].transform, 0, 0, 1, false);

        List<Transform> tran = new List<Transform>();
        buff_item_inst.Instantiate(equip_buff_list.Count, ref tran, true);

        for (int i = 0; i < equip_buff_list.Count; i++)
        {
            Transform equip_buff_item = tran[i];
            EquipBuffBrief ebb = equip_buff_list[i];

            m_ui_container[equip_buff_item]["name_desc"].text = ebb.m_name;

            // Unequal bounds show a min-max range through label 143; equal bounds show a single
            // value.
            if (ebb.m_min_num != ebb.m_max_num)
            {
                m_ui_container[equip_buff_item]["num_desc"].text =
                    DocmData.GetEscLabel(143,
                        DataUtil.GetBuffNumDesc(ebb.m_id, ebb.m_type, ebb.m_min_num) + "&" +
                        DataUtil.GetBuffNumDesc(ebb.m_id, ebb.m_type, ebb.m_max_num));
            }
            else
            {
                m_ui_container[equip_buff_item]["num_desc"].text =
                    DataUtil.GetBuffNumDesc(ebb.m_id, ebb.m_type, ebb.m_min_num);
            }


            // Counting from 1, even positions use even_bg: i=0 shows odd_bg and i=1 shows even_bg.
            bool is_even = ((i + 1) % 2 == 0) ? true : false;
            m_ui_container[equip_buff_item]["even_bg"].active = is_even;
            m_ui_container[equip_buff_item]["odd_bg"].active = !is_even;
        }

        Transform bg_big = m_ui_container[buff_root]["bg_big"].transform;

        // Sizes bg_big to the instantiated list with padding 10, before the title and item root
        // are stacked with no gap.
        UiUtil.SetBackgroundHeight(m_ui_container[buff_root]["buff_item_list_root"].transform, bg_big, 10);

        UiUtil.SetWidgetUpDown(m_ui_container[buff_root]["buff_title_item"].transform, m_ui_container[buff_root]["buff_item_root"].transform, 0, true);
    }

    private void SetNormalRequireRoot(Transform require_root, List< Requirement> require_list, List<Matter> mat_list)
    {
        m_ui_container[require_root].active = false;
    }



    #region d_equip_item event
    /// <summary>
    /// Re-renders only the buff and quality sections of the row passed as trans, not the whole
    /// list. Needs the select_quality_dic, scrolls_equip_brief and trans keys.
    /// </summary>
    public void view__d_equip_item_quality_btn(Hashtable hash_param)
    {
        m_select_quality_dic = (Dictionary<int, int>)hash_param["select_quality_dic"];
        ScrollsEquipBrief esb = (ScrollsEquipBrief)hash_param["scrolls_equip_brief"];
        Transform trans = (Transform)hash_param["trans"];
        List<EquipBuffBrief> bl = esb.m_display_buff_list[m_select_quality_dic[esb.m_sb.m_id] - 1];
        Transform equip_buff_root = m_ui_container[trans]["equip_buff_root"].transform;
        SetEquipBuffRoot(equip_buff_root, bl, esb.m_max_chance_index);

        Transform equip_quality_root = m_ui_container[trans]["equip_quality_root"].transform;
        SetEquipQualityRoot(equip_quality_root, m_select_quality_dic[esb.m_sb.m_id], esb.m_forge_chance_list, esb.m_ge.m_category, false);
    }

    /// <summary>
    /// Replaces the display flags and refreshes the equip list with the unchanged template names.
    /// Unlike SetScrollsDesignTab, re_pos must be present here or the cast throws.
    /// </summary>
    public void view_display_btn(Hashtable hash_param)
    {
        m_require_display_dic = (Dictionary<int, bool>)hash_param["require_display_dic"];

        bool re_pos = (bool)hash_param["re_pos"];
        m_scrolls_equip_list_panel_inst.SetItemListByMaxIdx(m_tran_name_list, re_pos, false, null, true, false);
    }
    #endregion
    #endregion
    #region select_theme_page
    //select_theme_page

    public void view_select_theme_page(Hashtable hash_param)
    {
        SetSelectThemePage(hash_param);
    }

    private void SetSelectThemePage(Hashtable hash_param)
    {
        // Cancelling first keeps repeated opens from stacking several repeating invokes of the
        // same poll.
        CancelInvoke("UpdateSelectThemePage");

        // re_pos is required; a missing key makes the cast throw.
        bool re_pos = (bool)hash_param["re_pos"];

        m_forge_scrolls_store_window_tab_group.SetTab("select_theme_page");

        SeriesBrief series_brief = (SeriesBrief)hash_param["series_brief"];
        m_ui_container["select_theme_page"]["window_top_root"]["title"].text = series_brief.m_name;
        m_subseries_list = (List<SubSeriesBrief>)hash_param["subseries_list"];

        // m_subseries_list is set before SetLayerMaxIdx because SetThemeListItem reads it by
        // index.
        m_theme_dyn_list_panel_inst.SetDynamic(this.SetThemeListItem);
        m_theme_dyn_list_panel_inst.SetLayerMaxIdx(m_subseries_list.Count, re_pos);

        if (m_subseries_list.Count > 0)
        {
            m_ui_container["select_theme_page"]["non_theme_list_status"].active = false;
        }

        // Polls every second after a one-second delay; the poll cancels itself once the theme page
        // is no longer active.
        InvokeRepeating("UpdateSelectThemePage", 1.0f, 1.0f);
    }

    private void UpdateSelectThemePage()
    {
        if (!m_ui_container["select_theme_page"].active)
        {
            CancelInvoke("UpdateSelectThemePage");
            return;
        }
    }

    public void view_theme_page_back_btn(Hashtable hash_param)
    {
    }

    private void SetThemeListItem(Transform trans, int index)
    {
        SubSeriesBrief sb = m_subseries_list[index];
        m_ui_container[trans].transform.name = Util.AddParam(sb.m_id) + "theme_list_item";

        m_ui_container[trans]["icon"].icon = sb.m_icon_name;
        m_ui_container[trans]["name_desc"].text = sb.m_name;
        m_ui_container[trans]["info_desc"].text = sb.m_desc;

        // Same badge rule as the series rows, but uses IsNewTheme with the subseries id.
        if (EquipmentModel.IsNewTheme(sb.m_id))
        {
            m_ui_container[trans]["new_scroll_status"].SetTab();
        }
        else
        {
            m_ui_container[trans]["empty_status"].SetTab();
        }
    }
    #endregion
}
