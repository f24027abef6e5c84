/*
 * Builds a help window with two pages, selected through a tab group: a building page of stacked
 * level tables and a word page listing text entries. view_init caches the UI nodes, list pools and
 * scroll views. Each page's open method then fills its widgets from a LevelHelpInfo held in the
 * map. On the building page, each visible section is anchored below the previous one through a
 * running last_tran, and hidden sections are left out of that chain. Row content, height, stripe
 * background and current-level highlight are set by the item helpers before the scroll view is
 * refreshed with the re_pos flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

public class HelpInfoView : WindowBaseView
{
    /// <summary>
    /// Optional tween on the window root; open and close play it when it is present.
    /// </summary>
    private UIPlayTween play_tween;
    /// <summary>
    /// Tab group on the window root that shows one page at a time (build, word or crystal).
    /// </summary>
    private TabGroupGameobject m_page_tab_group;
    /// <summary>
    /// Reassigned for every row in the typed SetHelpInfoItemValue, so after a fill it holds the
    /// group of the last row built.
    /// </summary>
    private TabGroupGameobject m_bg_tab_group;
    /// <summary>
    /// Pool of rows for the building help tables, used under build_help_item_root.
    /// </summary>
    private ObjInstantian m_build_help_list = new ObjInstantian();
    /// <summary>
    /// Pool of rows for the extra buff description list.
    /// </summary>
    private ObjInstantian m_build_help_buff_list = new ObjInstantian();
    private ObjInstantian m_top_build_help_list = new ObjInstantian();
    private ObjInstantian m_top_build_show_help_list = new ObjInstantian();
    private ObjInstantian m_top_build_factor_help_list = new ObjInstantian();
    private ObjInstantian m_word_help_list = new ObjInstantian();
    /// <summary>
    /// Vertical scroll views, refreshed at the end of each page fill so their content bounds match
    /// the rebuilt rows.
    /// </summary>
    private CameraView m_build_help_scroll_view = new CameraView();
    private CameraView m_word_help_scroll_view = new CameraView();

    /// <summary>
    /// Must run before any open method, because the pools, scroll views and tab group cached here
    /// are used by every fill.
    /// </summary>
    public override void view_init(Hashtable map)
    {
        m_ui_container.Prepare("build_help_page"
                                , "word_help_page"
                                , "build_help_top_desc_lb"
                                , "build_scroll_view"
                                , "build_help_list_panel"
                                , "build_help_list_root"
                                , "title"
                                , "word_help_split_bg"
                                , "word_help_list_panel"
                                , "word_help_list_root"
                                , "remove_tab_root"
                                , "help_bg");
        m_page_tab_group = this.m_trans.GetComponent<TabGroupGameobject>();
        m_build_help_buff_list.Init(this.m_ui_container["buff_build_help_list_root"].transform);
        m_top_build_help_list.Init(m_ui_container["top_build_help_item"]["build_help_list_root"].transform);
        m_top_build_factor_help_list.Init(m_ui_container["top_build_factor_help_item"]["build_help_list_root"].transform);
        m_top_build_show_help_list.Init(m_ui_container["top_build_show_help_item"]["build_help_list_root"].transform);
        m_build_help_list.Init(this.m_ui_container["build_help_item_root"].transform);
        // The word list pool is set up with two extra numeric arguments, unlike the other pools.
        m_word_help_list.Init(m_ui_container["word_help_list_root"].transform,114,598);
        m_build_help_scroll_view.Init(this.m_ui_container["build_scroll_view"].transform, CameraView.ScrollDirection.Vertical);
        m_word_help_scroll_view.Init(this.m_ui_container["word_scroll_view"].transform, CameraView.ScrollDirection.Vertical);
        // The word scroll view's camera carries a BoxCollider whose height drives the background
        // size.
        Transform camera_tran = m_word_help_scroll_view.GetCamera().transform;
        BoxCollider box = camera_tran.GetComponent<BoxCollider>();

        // Stretches help_bg to the collider height plus 20, keeping its width; a 500-unit collider
        // gives a 520-unit background.
        m_ui_container["help_bg"].tex_size = new Vector2(m_ui_container["help_bg"].tex_size.x, box.size.y + 20);
        play_tween = this.m_trans.GetComponent<UIPlayTween>();
    }

    /// <summary>
    /// Coroutine that ends at once: it activates the window and starts the forward tween if there
    /// is one.
    /// </summary>
    public override IEnumerator view_open(Hashtable map)
    {
        Util.SetActive(this.m_trans, true);

        if (play_tween != null)
        {
            play_tween.Play(true);
        }

        yield break;
    }

    /// <summary>
    /// With a tween, the window is hidden by playing it in reverse; without one, the root is
    /// deactivated directly.
    /// </summary>
    public override IEnumerator view_close(Hashtable map)
    {
        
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

    /// <summary>
    /// Fills the building page from map["help_info"], map["building_detail"] and map["re_pos"]. All
    /// three keys must be present, because they are cast without checks. Sections are laid out in a
    /// fixed order: remove tag, buff list, the upgrade table for display type 1/2 or 4, then the
    /// three top sections. Each shown section is anchored below last_tran, and last_tran then moves
    /// to it, so a hidden section leaves no gap.
    /// </summary>
    private void view_open_build_help_page(Hashtable map)
    {
        m_page_tab_group.SetTab(m_ui_container["build_help_page"].transform);
        var help_info = (LevelHelpInfo)map["help_info"];
        var building_detail = (BuildingDetail)map["building_detail"];
        // Passed to UpdateView at the end to control whether the scroll position is reset.
        bool re_pos = (bool)map["re_pos"];
        m_ui_container["build_help_page"]["window_top_root"]["title"].text = help_info.m_head_title;
        m_ui_container["build_help_top_desc_lb"].text = help_info.m_content;

        //设置建筑类型
        Transform last_tran = m_ui_container["build_scroll_view"]["win_info_root"].transform;

        //移除标签
        if (building_detail.m_id == -1)
        {
            // An id of -1 hides the remove tag.
            m_ui_container["remove_tab_root"].active = false;
        }
        else if (building_detail.m_can_remove == true)
        {
            // A removable building that is still constructing or upgrading shows the cannot-remove
            // tab; otherwise the can-remove tab is shown. A building that is not removable gets
            // the empty tab.
            if (building_detail.m_build_status == BuildingDetail.CONSTRUCTING
                || building_detail.m_build_status == BuildingDetail.UPGRADING)
            {
                m_ui_container["remove_tab_root"]["cannt_remove_status_root"].SetTab();
            }
            else
            {
                m_ui_container["remove_tab_root"]["can_remove_status_root"].SetTab();
            }
        }
        else
        {
            m_ui_container["remove_tab_root"]["remove_empty_status_root"].SetTab();
        }
        // Places the remove tag relative to the title_root of the info block.
        UiUtil.SetWidgetUpDown(m_ui_container["build_scroll_view"]["win_info_root"]["title_root"].transform, m_ui_container["remove_tab_root"].transform,0, true);

        //设置内容

        if (m_ui_container["build_scroll_view"]["win_info_root"]["can_remove_status_root"].active)
        {
            //serbuilding 加高 保证能移除建筑 item能超出移除建筑item的tag
            UiUtil.SetBackgroundHeight(m_ui_container["build_scroll_view"]["win_info_root"]["content_root"].transform, m_ui_container["build_scroll_view"]["win_info_root"]["bg"].transform,12, 6f);
        }
        else
        {
            // The can-remove state adds 12 units of extra height so the row reaches past the
            // remove tag; otherwise no extra height is added.
            UiUtil.SetBackgroundHeight(m_ui_container["build_scroll_view"]["win_info_root"]["content_root"].transform, m_ui_container["build_scroll_view"]["win_info_root"]["bg"].transform, 0, 5f);
        }

        #region buff数值
        // With no extra buff descriptions, the whole buff block is hidden and does not take part
        // in the last_tran chain.
        if (help_info.m_extra_buff_desc_list.Count > 0)
        {
            SetBuffHelpItem(m_build_help_buff_list, help_info);
            // Both the background and its frame are sized to the filled list; the frame uses an
            // extra argument of 4.
            UiUtil.SetBackgroundHeight(m_ui_container["buff_build_help_item"]["form_root"]["buff_build_help_list_root"].transform, m_ui_container["buff_build_help_item"]["form_root"]["big_bg"].transform);
            UiUtil.SetBackgroundHeight(m_ui_container["buff_build_help_item"]["form_root"]["buff_build_help_list_root"].transform, m_ui_container["buff_build_help_item"]["form_root"]["big_bg_kuang"].transform, 4);
            UiUtil.SetWidgetUpDown(m_ui_container["buff_build_help_item"]["split_root"].transform, m_ui_container["buff_build_help_item"]["form_root"].transform, 0, true);
            UiUtil.SetWidgetUpDown(last_tran, m_ui_container["buff_build_help_item"].transform, 0f, true);
            last_tran = m_ui_container["buff_build_help_item"].transform;
        }
        else
        {
            m_ui_container["buff_build_help_item"].active = false;
        }
        #endregion

            #region 建筑升级增益
        // Display types 1 and 2 build one table inside build_help_item. Type 4, in the else-if
        // below, builds one table per special level. The #region lines between the two branches do
        // not break the if/else chain. Any other type adds no upgrade table.
        if (help_info.m_display_type == 1 || help_info.m_display_type == 2)
        {
            {
                LevelBonus title_bonus = new LevelBonus();
                title_bonus.m_title = DocmData.GetLabel(15059);
                title_bonus.m_content_list = new List<string>();
                // Builds one column header per buff id. The name comes from the buff table, or the
                // raw id is used when the lookup fails. Outside release builds the id is put in
                // front, so id 1203 named "Attack" shows "1203 Attack".
                for (int i = 0; i < help_info.m_buff_level_id_list.Count; i++)
                {
                    string buff_str = string.Empty;
                    DocmBaseData.BuffInfo item = new DocmBaseData.BuffInfo();
                    if (DocmData.TryBuffInfoById(help_info.m_buff_level_id_list[i], ref item))
                    {
                        buff_str = item.name;
                    }
                    else
                    {
                        buff_str = help_info.m_buff_level_id_list[i].ToString();
                    }
                    if (!Const.IS_RELEASE)
                    {
                        buff_str = help_info.m_buff_level_id_list[i] + " " + buff_str;
                    }
                    title_bonus.m_content_list.Add(buff_str);
                }
                // With no buff ids, the table gets a single column headed by m_single_buff_name,
                // and is_center below becomes false, so the cells are left-aligned.
                if (title_bonus.m_content_list.Count == 0)
                {
                    title_bonus.m_content_list.Add(help_info.m_single_buff_name);
                }
                bool is_center = help_info.m_buff_level_id_list.Count > 0;
                List<Transform> temp_list = new List<Transform>();
                m_build_help_list.Instantiate(1, ref temp_list);
                ObjInstantian title_obj_info_list = new ObjInstantian();
                title_obj_info_list.Init(m_ui_container["build_help_item"]["build_help_list_root"].transform);
                // Row highlighting compares each row title with m_cur_level.
                SetBuildingItem(
                    m_ui_container["build_help_item"].transform,
                    title_obj_info_list,
                    title_bonus,
                    help_info.m_level_list,
                    is_center,
                    help_info.m_cur_level,
                    true);
                UiUtil.SetBackgroundHeight(m_ui_container["build_help_item"]["item_root"]["form_root"].transform, m_ui_container["build_help_item"]["item_root"]["big_bg"].transform);
                UiUtil.SetBackgroundHeight(m_ui_container["build_help_item"]["item_root"]["form_root"].transform, m_ui_container["build_help_item"]["item_root"]["big_bg_kuang"].transform, 4);
                UiUtil.SetWidgetUpDown(m_ui_container["build_help_item"]["split_root"].transform, m_ui_container["build_help_item"]["item_root"].transform, 0, true);
                // This table sits 5 units below the previous section, where most other sections
                // use a gap of 0.
                UiUtil.SetWidgetUpDown(last_tran, m_ui_container["build_help_item"].transform, 5f, true);
                last_tran = m_ui_container["build_help_item"].transform;
            }
        }
        #endregion

            #region 建筑升级增益2
        else if (help_info.m_display_type == 4)
        {
            List<Transform> temp_list = new List<Transform>();
            // One pooled table per entry of m_special_buff_factor_level_list. Each table is filled
            // from its own level list.
            m_build_help_list.Instantiate(help_info.m_special_buff_factor_level_list.Count, ref temp_list);

            // The four column headers are shared by every table. Only m_title changes per loop,
            // taking the one-based table number through GetEscLabel.
            LevelBonus title_bonus = new LevelBonus();
            title_bonus.m_content_list = new List<string>();
            title_bonus.m_content_list.Add(DocmData.GetLabel(67011));
            title_bonus.m_content_list.Add(DocmData.GetLabel(67012));
            title_bonus.m_content_list.Add(DocmData.GetLabel(67013));
            title_bonus.m_content_list.Add(DocmData.GetLabel(67043));
            Transform last_title = null;
            for (int i = 0; i < help_info.m_special_buff_factor_level_list.Count; i++)
            {
                // Only the first table (i == 0) keeps its split_root header line. SetBuildingItem
                // hides the split_root of the later tables.
                bool title_desc = false;
                if (i == 0)
                {
                    title_desc = true;
                }
                title_bonus.m_title = DocmData.GetEscLabel(67010, (i + 1).ToString());
                ObjInstantian factor_sp_level_obj = new ObjInstantian();
                factor_sp_level_obj.Init(m_ui_container[temp_list[i]]["build_help_list_root"].transform);
                // cur_level is passed as 0 here, so rows are only highlighted by a title equal to
                // "0" or a range that includes 0. The current level is marked per table below
                // instead.
                SetBuildingItem(
                    temp_list[i],
                    factor_sp_level_obj,
                    title_bonus,
                    help_info.m_special_buff_factor_level_list[i],
                    true, 0, title_desc);
                if (title_desc == true)
                {
                    UiUtil.SetWidgetUpDown(m_ui_container[temp_list[i]]["split_root"].transform, m_ui_container["build_help_item"]["item_root"].transform, 0, true);
                }
                // The first table is anchored to the section above, and each later one to the
                // table before it, with a 5-unit gap.
                if (last_title != null)
                {
                    UiUtil.SetWidgetUpDown(last_title, temp_list[i], 5f, true);
                }
                else
                {
                    UiUtil.SetWidgetUpDown(last_tran, temp_list[i], 5f, true);
                }
                // The table whose one-based number equals m_cur_level gets its title background
                // shown, sized to the title_root height. With m_cur_level 3, this is the table at
                // i == 2.
                if (i == help_info.m_cur_level - 1)
                {
                    float height = NGUIMath.CalculateRelativeWidgetBounds(m_ui_container[temp_list[i]]["title_root"].transform).size.y;
                    m_ui_container[temp_list[i]]["title_root"]["selected_bg"].active = true;
                    m_ui_container[temp_list[i]]["title_root"]["selected_bg"].tex_size = new Vector2(m_ui_container[temp_list[i]]["title_root"]["selected_bg"].tex_size.x, height);
                }
                last_title = temp_list[i];
            }
            // If the special list is empty, last_title stays null and last_tran becomes null for
            // the sections that follow.
            last_tran = last_title;
        }
        #endregion

            #region 建筑每一级buff成长
        // The shared title for the top sections is shown when any of the three top lists has
        // entries. Otherwise it is hidden and left out of the chain.
        if (help_info.m_top_buff_factor_level_list.Count > 0 || help_info.m_top_level_list.Count > 0 || help_info.m_top_buff_show_level_list.Count > 0)
        {
            UiUtil.SetWidgetUpDown(last_tran, m_ui_container["top_build_title_root"].transform, 5f, true);
            last_tran = m_ui_container["top_build_title_root"].transform;
        }
        else
        {
            m_ui_container["top_build_title_root"].active = false;
        }

        // Top sections are stacked in the order show, level, factor. Each one is skipped and
        // hidden when its list is empty, which also keeps SetBuildingItem from reading element 0
        // of an empty list.
        if (help_info.m_top_buff_show_level_list.Count > 0)
        {
            SetBuildingItem(m_ui_container["top_build_show_help_item"].transform, m_top_build_show_help_list, help_info.m_top_buff_show_title, help_info.m_top_buff_show_level_list, true, help_info.m_cur_level, true);
            UiUtil.SetBackgroundHeight(m_ui_container["top_build_show_help_item"]["form_root"].transform, m_ui_container["top_build_show_help_item"]["big_bg"].transform);
            UiUtil.SetBackgroundHeight(m_ui_container["top_build_show_help_item"]["form_root"].transform, m_ui_container["top_build_show_help_item"]["big_bg_kuang"].transform, 4);
            UiUtil.SetWidgetUpDown(last_tran, m_ui_container["top_build_show_help_item"].transform, 0f, true);
            last_tran = m_ui_container["top_build_show_help_item"].transform;
        }
        else
        {
            m_ui_container["top_build_show_help_item"].active = false;
        }

        if (help_info.m_top_level_list.Count > 0)
        {
            LevelBonus title_top_bonus = new LevelBonus();
            title_top_bonus.m_title = DocmData.GetLabel(15059);
            title_top_bonus.m_content_list = new List<string>();
            // Column headers come from m_top_buff_id_list with the same lookup, fallback and debug
            // id prefix as the type 1/2 table. The rows themselves come from m_top_level_list.
            for (int i = 0; i < help_info.m_top_buff_id_list.Count; i++)
            {
                string buff_str = string.Empty;
                DocmBaseData.BuffInfo item = new DocmBaseData.BuffInfo();
                if (DocmData.TryBuffInfoById(help_info.m_top_buff_id_list[i], ref item))
                {
                    buff_str = item.name;
                }
                else
                {
                    buff_str = help_info.m_top_buff_id_list[i].ToString();
                }
                if (!Const.IS_RELEASE)
                {
                    buff_str = help_info.m_top_buff_id_list[i] + " " + buff_str;
                }
                title_top_bonus.m_content_list.Add(buff_str);
            }

            bool is_center = help_info.m_top_buff_id_list.Count > 0;
            SetBuildingItem(
                m_ui_container["top_build_help_item"].transform,
                m_top_build_help_list,
                title_top_bonus,
                help_info.m_top_level_list,
                is_center,
                help_info.m_cur_level,
                true);
            UiUtil.SetBackgroundHeight(m_ui_container["top_build_help_item"]["form_root"].transform, m_ui_container["top_build_help_item"]["big_bg"].transform);
            UiUtil.SetBackgroundHeight(m_ui_container["top_build_help_item"]["form_root"].transform, m_ui_container["top_build_help_item"]["big_bg_kuang"].transform, 4);
            UiUtil.SetWidgetUpDown(last_tran, m_ui_container["top_build_help_item"].transform, 0f, true);
            last_tran = m_ui_container["top_build_help_item"].transform;
        }
        else
        {
            m_ui_container["top_build_help_item"].active = false;
        }

        if (help_info.m_top_buff_factor_level_list.Count > 0)
        {
            SetBuildingItem(
                m_ui_container["top_build_factor_help_item"].transform,
                m_top_build_factor_help_list,
                help_info.m_top_buff_factor_title,
                help_info.m_top_buff_factor_level_list,
                true,
                help_info.m_cur_level,
                true);
            UiUtil.SetBackgroundHeight(m_ui_container["top_build_factor_help_item"]["form_root"].transform, m_ui_container["top_build_factor_help_item"]["big_bg"].transform);
            UiUtil.SetBackgroundHeight(m_ui_container["top_build_factor_help_item"]["form_root"].transform, m_ui_container["top_build_factor_help_item"]["big_bg_kuang"].transform, 4);
            UiUtil.SetWidgetUpDown(last_tran, m_ui_container["top_build_factor_help_item"].transform, 0f, true);
            last_tran = m_ui_container["top_build_factor_help_item"].transform;
        }
        else
        {
            m_ui_container["top_build_factor_help_item"].active = false;
        }
        #endregion

        // Runs after every section has been sized and placed, so the scroll view sees the final
        // content.
        m_build_help_scroll_view.UpdateView(re_pos);
    }

    /// <summary>
    /// Fills the word page from map["help_info"] and map["re_pos"]: it sets the title, builds one
    /// row per level entry, then refreshes the scroll view.
    /// </summary>
    private void view_open_word_help_page(Hashtable map)
    {
        m_page_tab_group.SetTab(m_ui_container["word_help_page"].transform);
        LevelHelpInfo help_info = (LevelHelpInfo)map["help_info"];
        bool re_pos = (bool)map["re_pos"];
        m_ui_container["word_help_page"]["window_top_root"]["title"].text = help_info.m_head_title;
        SetHelpItem(m_word_help_list, help_info);
        m_word_help_scroll_view.UpdateView(re_pos);
    }

    /// <summary>
    /// Only switches the tab; nothing inside the crystal page is filled here.
    /// </summary>
    private void view_open_crystal_info_page(Hashtable map)
    {
        m_page_tab_group.SetTab(m_ui_container["crystal_info_page"].transform);
    }

    /// <summary>
    /// Fills one table under tran_root. The title_root row takes title_info with index 0, and each
    /// data row takes index i + 1, so stripes alternate counting from the title. Element 0 of
    /// help_info_list is read without a check, so the list needs at least one entry. The column
    /// count of that first row sets the grid for every row.
    /// </summary>
    private void SetBuildingItem(Transform tran_root, ObjInstantian help_list_obj, LevelBonus title_info, List<LevelBonus> help_info_list, bool is_center, int cur_level, bool show_title = true)
    {
        List<Transform> temp_list = new List<Transform>();
        help_list_obj.Instantiate(help_info_list.Count, ref temp_list);
        
        
        //设置Title
        LevelBonus cur_item = new LevelBonus();
        Transform cur_tran = temp_list[0];
        // Column count of the first data row, used as the divisor for the column width.
        float max_width = help_info_list[0].m_content_list.Count;
        //没有buff显示限制 解开限制 用满全屏宽度
        float hide_width = -140 - 28 * max_width;
        float grid_width = (360 - hide_width) / max_width;
        SetBuildingInfoItemValue(m_ui_container[tran_root]["title_root"].transform, title_info,cur_level,hide_width,grid_width, is_center, 0);
        Transform last_tran = m_ui_container[tran_root]["title_root"].transform;

        //设置每一行的内容
        for (int i = 0, max = help_info_list.Count; i < max; i++)
        {
            // Each row is anchored directly below the one before it, starting from title_root,
            // with no gap.
            cur_item = help_info_list[i];
            cur_tran = temp_list[i];
            SetBuildingInfoItemValue(cur_tran, cur_item, cur_level,hide_width,grid_width, is_center, i + 1);

            UiUtil.SetWidgetUpDown(last_tran, cur_tran, 0f, true);
            last_tran = cur_tran;
        }
        // show_title keeps the split header line and anchors form_root to it. When false, the
        // split line is hidden.
        if (show_title == true)
        {
            UiUtil.SetWidgetUpDown(m_ui_container[tran_root]["split_root"].transform, m_ui_container[tran_root]["form_root"].transform, 0, true);
        }else
        {
            m_ui_container[tran_root]["split_root"].active = false;
        }
        // Background and frame are resized after all rows are placed, so they cover the whole
        // form.
        UiUtil.SetBackgroundHeight(m_ui_container[tran_root]["form_root"].transform, m_ui_container[tran_root]["big_bg"].transform);
        UiUtil.SetBackgroundHeight(m_ui_container[tran_root]["form_root"].transform, m_ui_container[tran_root]["big_bg_kuang"].transform, 4);
    }

    private void SetHelpItem(ObjInstantian help_list_obj, LevelHelpInfo help_info)
    {
        List<LevelBonus> help_info_list = new List<LevelBonus>();
        help_info_list = help_info.m_level_list;
        int cur_level = help_info.m_cur_level;
        List<Transform> temp_list = new List<Transform>();
        help_list_obj.Instantiate(help_info_list.Count, ref temp_list);
        LevelBonus cur_item = new LevelBonus();
        Transform cur_tran = null;
        for (int i = 0, max = help_info_list.Count; i < max; i++)
        {
            cur_item = help_info_list[i];
            cur_tran = temp_list[i];
            if (help_info.m_display_type == 0)
                SetHelpInfoItemValue(ref cur_tran, cur_item);
            else
                SetHelpInfoItemValue(ref cur_tran, cur_item, i, cur_level, help_info.m_display_type);
            if (i > 0)
                UiUtil.SetWidgetUpDown(temp_list[i - 1], temp_list[i], 0f, true);
        }
    }

    /// <summary>
    /// Fills the extra buff list: one row per description, each row's background fitted to its
    /// wrapped text plus 18. Rows are stacked and striped by index, and the header line is then
    /// anchored to the form with an offset of 2.
    /// </summary>
    private void SetBuffHelpItem(ObjInstantian help_list_obj, LevelHelpInfo help_info)
    {
        m_ui_container["buff_build_help_item"]["title_desc"].text = DocmData.GetLabel(16055);

        List<Transform> temp_list = new List<Transform>();
        Transform cur_tran = null;
        Transform last_tran = null;
        help_list_obj.Instantiate(help_info.m_extra_buff_desc_list.Count, ref temp_list);
        for (int i = 0, max = help_info.m_extra_buff_desc_list.Count; i < max; i++)
        {
            cur_tran = temp_list[i];
            m_ui_container[cur_tran]["item_attr_lb"].text = help_info.m_extra_buff_desc_list[i];
            m_ui_container[cur_tran]["bg"].tex_size = new Vector2(m_ui_container[cur_tran]["bg"].tex_size.x, m_ui_container[cur_tran]["item_attr_lb"].lb_size.y + 18);
            if (i > 0)
            {
                UiUtil.SetWidgetUpDown(last_tran, temp_list[i], 0f, true);
            }
            // Even rows (i & 1 == 0) show their background and odd rows hide it, which gives the
            // stripe pattern.
            SetBgSprite(m_ui_container[cur_tran]["bg"].transform, (i & 1) == 0);
            last_tran = cur_tran;
        }
        UiUtil.SetWidgetUpDown(m_ui_container["buff_build_help_item"]["split_root"].transform, m_ui_container["buff_build_help_item"]["form_root"].transform, 2, true);
    }

    /// <summary>
    /// Despite the parameter name, this only switches the given background on or off.
    /// </summary>
    private void SetBgSprite(Transform bg_tran, bool is_title)
    {
        if (is_title == true)
        {
            m_ui_container[bg_tran].active = true;
        }
        else
        {
            m_ui_container[bg_tran].active = false;
        }
    }

    /// <summary>
    /// 设置建筑类型的具体内容
    /// </summary>
    private void SetBuildingInfoItemValue(Transform cur_tran, LevelBonus cur_item, int cur_level, float left_start_pos, float grid_width, bool is_center, int idx)
    {
        UILabel item_level_lb = m_ui_container[cur_tran]["item_level_lb"].transform.GetComponent<UILabel>();
        // Labels grow in height to fit wrapped text, so widths are set first and heights are
        // measured afterwards.
        item_level_lb.overflowMethod = UILabel.Overflow.ResizeHeight;
        item_level_lb.width = (int)( left_start_pos + 340 );
        item_level_lb.alignment = NGUIText.Alignment.Center;
        m_ui_container[cur_tran]["item_level_lb"].transform.localPosition = new Vector3(-180.0f + left_start_pos / 2 , m_ui_container[cur_tran]["item_level_lb"].transform.localPosition.y, 0);
        m_ui_container[cur_tran]["item_level_lb"].text = cur_item.m_title;
        int list_num = cur_item.m_content_list.Count;
        // Only slots 1 to 8 exist, so content past the eighth entry is not shown and unused slots
        // are hidden.
        for (int i = 1; i <= 8; i++)
        {
            if (i <= list_num)
            {
                m_ui_container[cur_tran]["item_attr_lb" + i].text = cur_item.m_content_list[i - 1];
                UILabel item_attr_lb = m_ui_container[cur_tran]["item_attr_lb" + i].transform.GetComponent<UILabel>();
                item_attr_lb.overflowMethod = UILabel.Overflow.ResizeHeight;
                // Cells use 90 percent of the column width and are centred on their column: column
                // i is centred at left_start_pos + grid_width × (i − 0.5).
                item_attr_lb.width = (int)(grid_width * 0.9f);
                item_attr_lb.alignment = is_center ? NGUIText.Alignment.Center : NGUIText.Alignment.Left;
                m_ui_container[cur_tran]["item_attr_lb" + i].transform.localPosition = new Vector3(grid_width * (i - 0.5f) + left_start_pos, 0, 0);
            }
            else
            {
                m_ui_container[cur_tran]["item_attr_lb" + i].active = false;
            }
        }

        //因为挪动了 所以取两边更大的
        Transform lb_tran = m_ui_container[cur_tran]["lb_root"].transform;
        // The row height is the taller of the value cells and the level label, plus 18 below for
        // padding. The same height is used by the background, the highlight and the split lines.
        float Height = Mathf.Max(NGUIMath.CalculateRelativeWidgetBounds(lb_tran).size.y, NGUIMath.CalculateRelativeWidgetBounds(m_ui_container[cur_tran]["item_level_lb"].transform).size.y);
        m_ui_container[cur_tran]["bg"].tex_size = new Vector2(m_ui_container[cur_tran]["bg"].tex_size.x, Height + 18);
        // Odd indices hide the background, so the title row (index 0) and every second data row
        // are shaded.
        SetBgSprite(m_ui_container[cur_tran]["bg"].transform, idx % 2 == 0);

        if (m_ui_container[cur_tran]["selected_bg"] != null)
        {
            // A title such as "3-5" is split on '-' into the range 3 to 5, so cur_level 4
            // highlights that row. A title without '-' leaves min at int.MaxValue and max at
            // int.MinValue, so only an exact text match with cur_level highlights it.
            string[] arr = cur_item.m_title.Split(new char[] { '-' });
            int min = int.MaxValue;
            int max = int.MinValue;
            if (arr.Length > 1)
            {
                int.TryParse(arr[0], out min);
                int.TryParse(arr[1], out max);
            }
            if (cur_item.m_title == cur_level.ToString())
            {
                m_ui_container[cur_tran]["selected_bg"].active = true;
                m_ui_container[cur_tran]["selected_bg"].tex_size = new Vector2(m_ui_container[cur_tran]["selected_bg"].tex_size.x, Height + 18);
            }
            else if (cur_level >= min && cur_level <= max)//特殊处理区间等级
            {
                m_ui_container[cur_tran]["selected_bg"].active = true;
                m_ui_container[cur_tran]["selected_bg"].tex_size = new Vector2(m_ui_container[cur_tran]["selected_bg"].tex_size.x, Height + 18);
            }
            else
            {
                m_ui_container[cur_tran]["selected_bg"].active = false;
            }
        }
        //设置竖分割线
        for (int i = 1; i <= 8; i++)
        {
            if (i <= list_num)
            {
                // Split line i sits on the left edge of column i, at left_start_pos + grid_width ×
                // (i − 1), so each cell lies between two lines.
                m_ui_container[cur_tran]["split_root"]["item_sp" + i].transform.localPosition = new Vector3(grid_width * (i - 1) + left_start_pos, 0, 0);
                m_ui_container[cur_tran]["split_root"]["item_sp" + i].tex_size = new Vector2(m_ui_container[cur_tran]["split_root"]["item_sp" + i].tex_size.x, Height + 18);
            }
            else
            {
                m_ui_container[cur_tran]["split_root"]["item_sp" + i].active = false;
            }
        }
    }


    /// <summary>
    /// 设置帮助条目的具体内容
    /// </summary>
    private void SetHelpInfoItemValue(ref Transform cur_tran, LevelBonus cur_item, int cur_index, int cur_level, int type)
    {
        List<string> content = cur_item.m_content_list;
        m_ui_container[cur_tran]["item_level_lb"].text = cur_item.m_title;

        string tmp_lb_show = string.Empty;
        // Joins the lines with a newline in front of each, then removes the first character; ["A",
        // "B"] becomes "A\nB". An empty list leaves an empty string.
        foreach (var item in content)
        {
            tmp_lb_show = tmp_lb_show + "\n" + item;
        }
        if (!string.IsNullOrEmpty(tmp_lb_show))
        {
            tmp_lb_show = tmp_lb_show.Substring(1);
        }

        m_ui_container[cur_tran]["item_attr_lb"].text = tmp_lb_show;

        UILabel con_lb = m_ui_container[cur_tran]["item_attr_lb"].transform.GetComponent<UILabel>();

        // Type 1 centres the text; every other type aligns it left.
        if (type == 1)
        {
            con_lb.alignment = NGUIText.Alignment.Center;
        }
        else
        {
            con_lb.alignment = NGUIText.Alignment.Left;
        }
        m_bg_tab_group = m_ui_container[cur_tran]["item_select_bg_status_root"].transform.GetComponent<TabGroupGameobject>();

        // The row level is the first run of digits in the title, so "Lv.12" gives 12. With no
        // digits the match fails and its value is empty, so parsing fails and the level becomes
        // cur_index + 1.
        Regex reg = new Regex(@"\d+");
        Match mat = reg.Match(cur_item.m_title);
        string str = cur_item.m_title;
        if (mat.Groups.Count > 0)
        {
            str = mat.Groups[0].Value;
        }

        int num;
        if (!int.TryParse(str, out num))
        {
            num = cur_index + 1;
        }
        // The current level gets the selected tab. Lower levels shade odd indices and higher
        // levels shade even indices, so the stripe parity flips on either side of the current row.
        if (num == cur_level)
        {
            m_bg_tab_group.SetTab(m_ui_container[cur_tran]["item_selected_tab"].transform);
        }
        else if (num < cur_level)
        {
            if (cur_index % 2 != 0)
            {
                m_bg_tab_group.SetTab(m_ui_container[cur_tran]["item_have_backdrop"].transform);
            }
            else
            {
                m_bg_tab_group.SetTab(m_ui_container[cur_tran]["item_no_backdrop"].transform);
            }
        }
        else if (num > cur_level)
        {
            if (cur_index % 2 == 0)
            {
                m_bg_tab_group.SetTab(m_ui_container[cur_tran]["item_have_backdrop"].transform);
            }
            else
            {
                m_bg_tab_group.SetTab(m_ui_container[cur_tran]["item_no_backdrop"].transform);
            }
        }
        #region 以Item_attr_lb为基准
        // Every background variant is sized from the attribute label with the same padding
        // arguments, so switching tabs keeps the row height.
        Transform item_attr_lb_tran = m_ui_container[cur_tran]["item_attr_lb"].transform;
        Transform item_bg_other_mask3_tran = m_ui_container[cur_tran]["item_bg_other_mask3"].transform;
        Transform item_selected_tab_tran = m_ui_container[cur_tran]["item_selected_tab"]["selected_bg_1"].transform;
        Transform item_have_backdrop_tran = m_ui_container[cur_tran]["item_have_backdrop"]["have_backdrop_1"].transform;
        Transform item_no_backdrop_tran = m_ui_container[cur_tran]["item_no_backdrop"]["no_backdrop"].transform;
        Transform item_sp_tran = m_ui_container[cur_tran]["item_sp"].transform;
        UiUtil.SetBackgroundHeight(item_attr_lb_tran, item_bg_other_mask3_tran, 20, 5, true);
        UiUtil.SetBackgroundHeight(item_attr_lb_tran, item_selected_tab_tran, 20, 5, true);
        UiUtil.SetBackgroundHeight(item_attr_lb_tran, item_have_backdrop_tran, 20, 5, true);
        UiUtil.SetBackgroundHeight(item_attr_lb_tran, item_no_backdrop_tran, 20, 5, true);
        UiUtil.SetBackgroundHeight(item_attr_lb_tran, item_sp_tran, 20, 5, true);
        #endregion
        // The collider is resized to the widget bounds after all sizing, so touches and scrolling
        // cover the whole row.
        BoxCollider cur_tran_box = cur_tran.GetComponent<BoxCollider>();
        Bounds b = NGUIMath.CalculateRelativeWidgetBounds(cur_tran);
        cur_tran_box.size = new Vector3(cur_tran_box.size.x, b.size.y);
        cur_tran_box.center = b.center;
    }

    /// <summary>
    /// 设置帮助条目的具体内容
    /// </summary>
    private void SetHelpInfoItemValue(ref Transform cur_tran, LevelBonus cur_item)
    {
        List<string> content = cur_item.m_content_list;
        m_ui_container[cur_tran]["item_title_lb"].text = cur_item.m_title;

        string tmp_lb_show = string.Empty;
        foreach (var item in content)
        {
            tmp_lb_show = tmp_lb_show + "\n" + item;
        }
        if (!string.IsNullOrEmpty(tmp_lb_show))
        {
            tmp_lb_show = tmp_lb_show.Substring(1);
        }

        m_ui_container[cur_tran]["item_content_lb"].text = tmp_lb_show;
        Vector3 item_content_lb_pos = m_ui_container[cur_tran]["item_content_lb"].transform.localPosition;
        // With an empty title, the content label moves up to y = 30 into the title's space;
        // otherwise it stays at y = 0.
        if (string.IsNullOrEmpty(cur_item.m_title) == true)
        {
            item_content_lb_pos.y = 30;
        }
        else
        {
            item_content_lb_pos.y = 0;
        }
        m_ui_container[cur_tran]["item_content_lb"].transform.localPosition = item_content_lb_pos;

        // The background is fitted to the content root rather than the single label, so the title
        // is included in its height.
        Transform item_content_lb_tran = m_ui_container[cur_tran]["item_content_root"].transform;
        Transform item_bg_other_mask3_tran = m_ui_container[cur_tran]["item_bg_other_mask3"].transform;
        UiUtil.SetBackgroundHeight(item_content_lb_tran, item_bg_other_mask3_tran, 20, 5, true);
        BoxCollider cur_tran_box = cur_tran.GetComponent<BoxCollider>();
        Bounds b = NGUIMath.CalculateRelativeWidgetBounds(cur_tran);
        cur_tran_box.size = new Vector3(cur_tran_box.size.x, b.size.y);
        cur_tran_box.center = b.center;
    }
}
