/*
 * Shows the report window: view_init builds the page and footer tab groups, scroll views, the
 * pooled detail items and the paged report lists, then view_open reads "report_type" and "status"
 * from the map and broadcasts one "Report" page action picked by that type. The detail part works
 * on the shared m_report_detail. SetReportParam casts its m_param into the typed field for its
 * display type, and the builders read those fields afterwards. Each builder takes an item from
 * m_item_pool, fills it, appends it to m_need_trans_list and calls CalChildTransPos.
 * SetNeedTransUpDown then stacks the items in the order they were appended. view_close returns all
 * pooled items and resets y.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;

public partial class ReportView : WindowBaseView
{
    private UIPlayTween m_play_tween;

    /// <summary>
    /// Only assigned or read outside what is shown here.
    /// </summary>
    private float offset;
    /// <summary>
    /// Taken from the map's "status" key in view_open. It keeps its previous value when the key is
    /// absent.
    /// </summary>
    private int status;

    /// <summary>
    /// The eight report pages, added in view_init in a fixed order that the tab index follows.
    /// </summary>
    private TabGroup m_page_tab = new TabGroup();
    /// <summary>
    /// The eight footer tabs, from the attack tab through the invalid report tab, in the order
    /// added in view_init.
    /// </summary>
    private TabGroup m_report_footer_tab = new TabGroup();
    private TabGroup m_attack_result_status = new TabGroup();
    private TabGroup m_defender_hero_status = new TabGroup();
    private TabGroup m_attacker_knight_status = new TabGroup();
    private TabGroup m_defender_knight_status = new TabGroup();
    private TabGroup m_scout_assign_knight = new TabGroup();
    private CameraView m_report_page_camera_view = new CameraView();
    private CameraView m_collect_tax_scroll_view = new CameraView();
    /// <summary>
    /// Grid helper for the tax list. view_init gives it the tax_list_root node, a 74 unit spacing,
    /// 0 and 1.
    /// </summary>
    private ObjInstantian m_collect_tax_obj = new ObjInstantian();
    private CameraView m_tollage_scroll_view = new CameraView();

    /// <summary>
    /// Pool of detail items cloned from the children of "detail_item_list". view_open and
    /// view_close return every item, so each build starts empty.
    /// </summary>
    private ListItemPool m_item_pool = new ListItemPool();

    /// <summary>
    /// Set to 330 at declaration and again in view_close, so each opening starts from the same
    /// value.
    /// </summary>
    private float y = 330f;
    /// <summary>
    /// Chooses the page in view_open. It keeps the last value when the map has no "report_type"
    /// key.
    /// </summary>
    private int m_report_type;
    private int m_new_report_num;

    /// <summary>
    /// The typed param fields below are filled by SetReportParam according to
    /// m_report_detail.m_display_type. Fields for other display types keep whatever they held
    /// before.
    /// </summary>
    private ReportParamThroneState m_report_param_throne_state;

    private ReportParamDispatch m_report_param_dispatch;
    private ReportParamAggression m_report_param_aggression;
    private ReportParamScout m_report_param_scout;
    private ReportParamDragonAttack m_report_param_hero_attack;
    /// <summary>
    /// BATTLE and TRIBE reports use the same ReportParamAggression type as attacks, but are kept in
    /// this separate field so they do not overwrite m_report_param_aggression.
    /// </summary>
    private ReportParamAggression m_report_param_tribe_battle;
    private ReportParamDragonDispose m_report_param_hero_dispose;
    private ReportParamVisit m_report_param_visit;
    private ReportParamCamp m_report_param_camp;
    /// <summary>
    /// Holds one ScrollInfo built in view_init for the "detail_item_list" node and its starting x
    /// position.
    /// </summary>
    private List<ScrollInfo> m_report_camera_list;
    private ReportDetail m_report_detail;
    private bool m_is_active = false;


    private DynamicScrollObjList m_resource_report_item = new DynamicScrollObjList();
    private List<ResourceReport> m_resource_report_list;
    private InstantianObjList m_visit_report_list = new InstantianObjList();
    private DynamicScrollObjList m_dragon_fight_list = new DynamicScrollObjList();
    private DynamicScrollObjList m_transport_list = new DynamicScrollObjList();
    private DynamicScrollObjList m_peace_time_list = new DynamicScrollObjList();
    private DetailReportList m_detail_report_list;

    /// <summary>
    /// Local position of the tollage king name label as read in view_init, kept so later code can
    /// compare against or restore the untouched layout.
    /// </summary>
    private Vector3 tollage_king_name_label;

    /// <summary>
    /// Detail items in the order the builders appended them. SetNeedTransUpDown chains neighbours
    /// in exactly this order, so the call order of the builders is the order on screen.
    /// </summary>
    List<Transform> m_need_trans_list = new List<Transform>();

    private TabGroup m_report_top_tab_status = new TabGroup();

    private const int MAX_LEVEL = 200;

    /// <summary>
    /// Called once to wire the window. It registers tabs, the two dynamic child nodes, the scroll
    /// views, the item pool and the four DynamicScrollObjList pages. Each page gets a fill
    /// callback, drag and release callbacks and a "load more" callback.
    /// </summary>
    public override void view_init(Hashtable map)
    {
        // Can be null. view_close checks for this and falls back to hiding the window directly.
        m_play_tween = m_trans.GetComponent<UIPlayTween>();

        m_page_tab.AddTab(m_ui_container["report_page"].transform);
        m_page_tab.AddTab(m_ui_container["resource_page"].transform);
        m_page_tab.AddTab(m_ui_container["visit_page"].transform);
        m_page_tab.AddTab(m_ui_container["collect_tax_page"].transform);
        m_page_tab.AddTab(m_ui_container["tollage_page"].transform);
        m_page_tab.AddTab(m_ui_container["dragon_attack_page"].transform);
        m_page_tab.AddTab(m_ui_container["transport_page"].transform);
        m_page_tab.AddTab(m_ui_container["peace_time_page"].transform);

        m_report_footer_tab.AddTab(m_ui_container["report_attack_tab"].transform);
        m_report_footer_tab.AddTab(m_ui_container["report_scout_tab"].transform);
        m_report_footer_tab.AddTab(m_ui_container["other_report_tab"].transform);
        m_report_footer_tab.AddTab(m_ui_container["alliance_report_tab"].transform);
        m_report_footer_tab.AddTab(m_ui_container["alliance_attack_tab"].transform);
        m_report_footer_tab.AddTab(m_ui_container["report_hero_tab"].transform);
        m_report_footer_tab.AddTab(m_ui_container["report_monster_tab"].transform);
        m_report_footer_tab.AddTab(m_ui_container["invalid_report_tab"].transform);
        // Runs before the scroll views and the item pool are set up, so the troop and knight
        // sub-nodes already sit inside the detail templates when m_item_pool.Init reads
        // "detail_item_list".
        DynamicLoadNode();
        m_report_page_camera_view.Init(m_ui_container["report_page"]["report_detail_list_panel"].transform, CameraView.ScrollDirection.Vertical);
        m_collect_tax_scroll_view.Init(m_ui_container["collect_tax_page"]["report_status_scroll_view"].transform, CameraView.ScrollDirection.Vertical);
        m_collect_tax_obj.Init(m_ui_container["collect_tax_page"]["report_status_scroll_view"]["have_report_status"]["tax_list_root"].transform, 74f, 0f, 1);
        m_tollage_scroll_view.Init(m_ui_container["tollage_page"]["report_status_scroll_view"].transform, CameraView.ScrollDirection.Vertical);

        m_item_pool.Init(m_ui_container["detail_item_list"].transform);

        GameObject prefab = (GameObject)ResourceManager.Load(m_item_path + "report_list_item");
        // Each list gets the panel, its item root, a setter that fills a row, the scroll
        // direction, drag and release handlers and a handler that requests more reports.
        m_resource_report_item.Init(
                m_ui_container["resource_page"]["report_list_panel"].transform,
                m_ui_container["resource_page"]["report_list_panel"]["report_item_list"].transform,
                SetResourceValue,
                DynamicScrollObjList.ScrollDirection.Vertical,
                ReportDragStatus,
                ReportReleaseStatus,
                AddMoreReport);

        m_dragon_fight_list.Init(
                m_ui_container["dragon_attack_page"]["report_list_panel"].transform,
                m_ui_container["dragon_attack_page"]["report_list_panel"]["report_item_list"].transform,
                SetDragonFightValue,
                DynamicScrollObjList.ScrollDirection.Vertical,
                ReportDragDragonFightStatus,
                ReportReleaseDragonFightStatus,
                AddMoreDragonFightReport);
        m_transport_list.Init(
                m_ui_container["transport_page"]["report_list_panel_scroll_view"]["report_list_panel"].transform, 
                m_ui_container["transport_page"]["report_list_panel_scroll_view"]["report_list_panel"]["report_item_list"].transform, 
                SetTransportValue, 
                DynamicScrollObjList.ScrollDirection.Vertical, 
                ReportDragTransportStatus,
                ReportReleaseTransportStatus, 
                AddMoreTransportReport);
        m_peace_time_list.Init(
                m_ui_container["peace_time_page"]["report_list_panel_scroll_view"]["report_list_panel"].transform,
                m_ui_container["peace_time_page"]["report_list_panel_scroll_view"]["report_list_panel"]["report_item_list"].transform,
                SetPeaceTimeValue,
                DynamicScrollObjList.ScrollDirection.Vertical,
                ReportDragPeaceTimeStatus,
                ReportReleasePeaceTimeStatus,
                AddMorePeaceTimetReport);

        // Two-state tab that switches the report page header between "gem_title_root" and
        // "page_status".
        m_report_top_tab_status.AddTab(m_ui_container["report_page"]["gem_title_root"].transform);
        m_report_top_tab_status.AddTab(m_ui_container["report_page"]["page_status"].transform);

        // The visit list uses InstantianObjList instead of DynamicScrollObjList. The dynamic
        // setter, the bottom-drag loader and the drag and release handlers are attached in
        // separate calls, each with the value 50.
        m_visit_report_list.Init(
                m_ui_container["visit_page"]["report_list_panel"].transform,
                m_ui_container["visit_page"]["report_list_panel"]["report_item_list"].transform);
        m_visit_report_list.SetDynamic(SetVisitValue);
        m_visit_report_list.SetDragBottomCallback(AddMoreVisitReport, 50);
        m_visit_report_list.SetDragReleaseBottom(VisitReportDragStatus, VisitReportReleaseStatus, 50);

        tollage_king_name_label = m_ui_container["tollage_page"]["king_info_root"]["king_name_desc"].transform.localPosition;


        // One entry that records the detail list transform together with its x offset at init
        // time.
        m_report_camera_list = new List<ScrollInfo>();
        ScrollInfo info = new ScrollInfo();
        info.m_trans = m_ui_container["detail_item_list"].transform;
        info.m_parent_x_offset = info.m_trans.localPosition.x;
        m_report_camera_list.Add(info);
    }

    /// <summary>
    /// Loads the troop and knight prefabs and parents them under the army and knight templates in
    /// "report_detail_list_panel".
    /// </summary>
    public void DynamicLoadNode()
    {
        GameObject ob = ResourceManager.LoadInstantiate(m_item_path + "troop_simple_item");
        UiUtil.SetParent(ob, m_ui_container["report_detail_list_panel"]["army_list_info_item"]["army_list_troops_info"]["troop_simple_root"].transform);

        ob = ResourceManager.LoadInstantiate(m_item_path + "knight_simple_item");
        UiUtil.SetParent(ob, m_ui_container["report_detail_list_panel"]["knight_info_item"]["have_knight_status"]["knight_simple_root"].transform);
    }

    /// <summary>
    /// Shows the window and plays the opening tween, then clears the pool and the layout list so
    /// nothing from the last report stays. It picks the page to show from m_report_type.
    /// </summary>
    public override IEnumerator view_open(Hashtable map)
    {
        Util.SetActive(m_trans, true);
        m_play_tween.Play(true);
        m_item_pool.ReturnItems();

        m_need_trans_list.Clear();

        if (map.ContainsKey("report_type"))
        {
            m_report_type = (int)map["report_type"];
        }

        if (map.ContainsKey("status"))
        {
            status = (int)map["status"];
        }

        // Types 4 and 10 both open the resource page. Each other explicit case maps one type to
        // one page action, and the whole map is forwarded with the broadcast.
        switch (m_report_type)
        {
            case 4:
            case 10:
                MsgManager.Broadcast(MsgHelper.Action("Report", "action_resource_page"), map);
                break;
            case 12:
                MsgManager.Broadcast(MsgHelper.Action("Report", "action_visit_page"), map);
                break;
            case 13:
                MsgManager.Broadcast(MsgHelper.Action("Report", "action_collect_tax_page"), map);
                break;
            case 14:
                MsgManager.Broadcast(MsgHelper.Action("Report", "action_tollage_page"), map);
                break;

            case 2:
                MsgManager.Broadcast(MsgHelper.Action("Report", "action_transport_page"), map);
                break;
            case 9:
                MsgManager.Broadcast(MsgHelper.Action("Report", "action_dragon_attack_page"), map);
                break;
            case 28:
                MsgManager.Broadcast(MsgHelper.Action("Report", "action_peace_time_page"), map);
                break;
            default:
                // Every other type from 0 to 58 except 53 opens the generic report page. Type 53,
                // negative types and types above 58 broadcast nothing, so the window opens with no
                // page action. Example: 30 goes to the report page, 53 and 60 do neither.
                if (m_report_type >= 0 && m_report_type <= 58 && m_report_type != 53)
                {
                    MsgManager.Broadcast(MsgHelper.Action("Report", "action_report_page"), map);
                }
                break;
        }

        yield break;
    }



    /// <summary>
    /// Returns pooled items and resets y first. With a tween it plays the tween in reverse and
    /// yields 0.1 s so the closing animation can start before the coroutine ends. Without one it
    /// hides m_trans at once.
    /// </summary>
    public override IEnumerator view_close(Hashtable map)
    {
        m_item_pool.ReturnItems();
        y = 330f;
        if (m_play_tween != null)
        {
            m_play_tween.Play(false);
            yield return new WaitForSeconds(0.1f);
        }
        else
        {
            Util.SetActive(m_trans, false);
        }

        yield break;
    }

    /// <summary>
    /// Must run after m_report_detail is set and before the builders below, because they read the
    /// typed fields it assigns. Display types not listed here assign nothing.
    /// </summary>
    private void SetReportParam()
    {
        switch (m_report_detail.m_display_type)
        {
            case REPORT_DISPLAY_TYPE.REINFORCE:
            case REPORT_DISPLAY_TYPE.TRANSPORT:
            case REPORT_DISPLAY_TYPE.OCCUPY:
            case REPORT_DISPLAY_TYPE.MONSTER_NEST_COLLECT:
            case REPORT_DISPLAY_TYPE.RALLY_REINFORCE:
            case REPORT_DISPLAY_TYPE.DRAGON_ASSIGN:
            case REPORT_DISPLAY_TYPE.THRONE_REINFORCE:
            case REPORT_DISPLAY_TYPE.THRONE_DISPATCH:
                m_report_param_dispatch = (ReportParamDispatch)m_report_detail.m_param;
                break;
            case REPORT_DISPLAY_TYPE.ATTACK:
            case REPORT_DISPLAY_TYPE.RALLY_WAR:
            case REPORT_DISPLAY_TYPE.THRONE_ATTACK:
            case REPORT_DISPLAY_TYPE.THRONE_RALLY_WAR:
            case REPORT_DISPLAY_TYPE.IDOL_ATTACK:
            case REPORT_DISPLAY_TYPE.DARK_FORCE_ATTACK:
            case REPORT_DISPLAY_TYPE.DARK_FORCE_RALLY:
                m_report_param_aggression = (ReportParamAggression)m_report_detail.m_param;
                break;
            case REPORT_DISPLAY_TYPE.BATTLE:
            case REPORT_DISPLAY_TYPE.TRIBE:
                m_report_param_tribe_battle = (ReportParamAggression)m_report_detail.m_param;
                break;
            case REPORT_DISPLAY_TYPE.SCOUT_CITY:
            case REPORT_DISPLAY_TYPE.SCOUT_WILD:
            case REPORT_DISPLAY_TYPE.SCOUT_BATTLE_TRIBE:
            case REPORT_DISPLAY_TYPE.SCOUT_THRONE:
            case REPORT_DISPLAY_TYPE.THRONE_SCOUT:
            case REPORT_DISPLAY_TYPE.IDOL_SCOUT:
                m_report_param_scout = (ReportParamScout)m_report_detail.m_param;
                break;
            case REPORT_DISPLAY_TYPE.DRAGON_FIGHT:
                m_report_param_hero_attack = (ReportParamDragonAttack)m_report_detail.m_param;
                break;
            case REPORT_DISPLAY_TYPE.DRAGON_RELEASE:
            case REPORT_DISPLAY_TYPE.DRAGON_KILLED:
            case REPORT_DISPLAY_TYPE.DRAGON_SUICIDE:
                m_report_param_hero_dispose = (ReportParamDragonDispose)m_report_detail.m_param;
                break;
            case REPORT_DISPLAY_TYPE.VISIT:
                m_report_param_visit = (ReportParamVisit)m_report_detail.m_param;
                break;
            case REPORT_DISPLAY_TYPE.CAMP:
                // A CAMP param is only taken when m_result is 0. For any other result
                // m_report_param_camp keeps its previous value.
                if (m_report_detail.m_result == 0)
                    m_report_param_camp = (ReportParamCamp)m_report_detail.m_param;
                break;
            case REPORT_DISPLAY_TYPE.THRONE_STATE_REPORT:
                m_report_param_throne_state = (ReportParamThroneState)m_report_detail.m_param;
                break;
        }
    }

    /// <summary>
    /// Positions each item relative to the one before it with a spacing of 2. With three items it
    /// handles pairs (0,1) and (1,2). With zero or one item the loop does not run.
    /// </summary>
    private void SetNeedTransUpDown()
    {
        for (int i = 0, cnt = m_need_trans_list.Count - 1; i < cnt; i++)
        {
            UiUtil.SetWidgetUpDown(m_ui_container[m_need_trans_list[i]].transform, m_ui_container[m_need_trans_list[i + 1]].transform, 2f);
        }
    }
    
    /// <summary>
    /// Always the first item added for a report, because it is the first entry in m_need_trans_list
    /// and so sits at the top. It sets the illustration icon, then a title chosen by display type.
    /// </summary>
    private void SetTitleContent()
    {
        Transform temp_trans = null;
        temp_trans = m_item_pool.AddItem("header_info_item");
        m_need_trans_list.Add(temp_trans);

        NGUITools.SetActive(temp_trans.gameObject, true);
        m_ui_container[temp_trans]["detail_report_bg_icon"].icon = m_report_detail.m_illust_icon_name;

        // Display types not listed here, such as VISIT, get no title text. They only get the icon
        // and the result sprite.
        switch (m_report_detail.m_display_type)
        {
            case REPORT_DISPLAY_TYPE.ATTACK:
            case REPORT_DISPLAY_TYPE.THRONE_ATTACK:
            case REPORT_DISPLAY_TYPE.IDOL_ATTACK:
            case REPORT_DISPLAY_TYPE.DARK_FORCE_ATTACK:
                SetAttackTitle(temp_trans);
                break;
            case REPORT_DISPLAY_TYPE.RALLY_WAR:
            case REPORT_DISPLAY_TYPE.THRONE_RALLY_WAR:
            case REPORT_DISPLAY_TYPE.DARK_FORCE_RALLY:
                SetRallyAttackTitle(temp_trans);
                break;
            case REPORT_DISPLAY_TYPE.BATTLE:
            case REPORT_DISPLAY_TYPE.TRIBE:
                SetTribeBattleTitle(temp_trans);
                break;
            case REPORT_DISPLAY_TYPE.DRAGON_FIGHT:
                SetHeroFightTitle(temp_trans);
                break;
            case REPORT_DISPLAY_TYPE.SCOUT_CITY:
            case REPORT_DISPLAY_TYPE.SCOUT_WILD:
            case REPORT_DISPLAY_TYPE.SCOUT_BATTLE_TRIBE:
            case REPORT_DISPLAY_TYPE.SCOUT_THRONE:
            case REPORT_DISPLAY_TYPE.THRONE_SCOUT:
            case REPORT_DISPLAY_TYPE.IDOL_SCOUT:
                SetScoutTitle(temp_trans);
                break;
            case REPORT_DISPLAY_TYPE.OCCUPY:
                SetOccupyTitle(temp_trans);
                break;
            case REPORT_DISPLAY_TYPE.MONSTER_NEST_COLLECT:
                SetHeroOcuppyTitle(temp_trans);
                break;
            case REPORT_DISPLAY_TYPE.REINFORCE:
            case REPORT_DISPLAY_TYPE.RALLY_REINFORCE:
            case REPORT_DISPLAY_TYPE.DRAGON_ASSIGN:
            case REPORT_DISPLAY_TYPE.THRONE_REINFORCE:
            case REPORT_DISPLAY_TYPE.THRONE_DISPATCH:
                SetReinforceTitle(temp_trans);
                break;
            case REPORT_DISPLAY_TYPE.TRANSPORT:
                SetTransportTitle(temp_trans);
                break;
            case REPORT_DISPLAY_TYPE.DRAGON_RELEASE:
            case REPORT_DISPLAY_TYPE.DRAGON_KILLED:
            case REPORT_DISPLAY_TYPE.DRAGON_SUICIDE:
                SetHeroTitle(temp_trans);
                break;
            case REPORT_DISPLAY_TYPE.CAMP:
                SetCampTitle(temp_trans);
                break;
            case REPORT_DISPLAY_TYPE.THRONE_STATE_REPORT:
                SetThroneStateTitle(temp_trans);
                break;
        }

        // Runs for every display type. It hides the result sprite on non-attack reports, so a
        // reused pooled header never keeps a win or lose mark from before.
        SetAttackReportResultSprite(temp_trans);

        CalChildTransPos(temp_trans);
    }

    /// <summary>
    /// For the seven attack-style display types, result 0 or OCCUPY shows the win icon and result 1
    /// shows the lose icon. Any other result, and every non-attack type, hides the sprite.
    /// </summary>
    private void SetAttackReportResultSprite( Transform cur_tran)
    {
        if (m_report_detail.m_display_type == REPORT_DISPLAY_TYPE.ATTACK ||
            m_report_detail.m_display_type == REPORT_DISPLAY_TYPE.RALLY_WAR ||
            m_report_detail.m_display_type == REPORT_DISPLAY_TYPE.THRONE_ATTACK ||
            m_report_detail.m_display_type == REPORT_DISPLAY_TYPE.THRONE_RALLY_WAR ||
            m_report_detail.m_display_type == REPORT_DISPLAY_TYPE.IDOL_ATTACK ||
            m_report_detail.m_display_type == REPORT_DISPLAY_TYPE.DARK_FORCE_ATTACK||
            m_report_detail.m_display_type == REPORT_DISPLAY_TYPE.DARK_FORCE_RALLY)
        {
            m_ui_container[cur_tran]["attack_result_sp"].active = true;

            if(m_report_detail.m_result == 0 ||
                m_report_detail.m_result == (int)BATTLE_RESULT_TYPE.OCCUPY)
            {
                IconCtrl.LoadIcon(m_ui_container[cur_tran]["attack_result_sp"].transform, DataUtil.GetIconName(ICON_TYPE.ICON_SMALL_TEXTURE, (int)TEX_SMALL_ICON.ATTACK_WIN_ICON));
            }
            else if (m_report_detail.m_result == 1)
            {
                IconCtrl.LoadIcon(m_ui_container[cur_tran]["attack_result_sp"].transform, DataUtil.GetIconName(ICON_TYPE.ICON_SMALL_TEXTURE, (int)TEX_SMALL_ICON.ATTACK_LOSE_ICON));
            }
            else
            {
                m_ui_container[cur_tran]["attack_result_sp"].active = false;
            }
        }
        else
        {
            m_ui_container[cur_tran]["attack_result_sp"].active = false;
        }
    }

    /// <summary>
    /// Uses the dispatch param's knight. A level of 0 is treated as "no knight" and shows the empty
    /// state instead of icon, level and name.
    /// </summary>
    private void SetReinforceKnightInfoItem()
    {
        Transform temp_trans = null;
        temp_trans = m_item_pool.AddItem("knight_info_item");
        m_need_trans_list.Add(temp_trans);

        NGUITools.SetActive(temp_trans.gameObject, true);

        if (m_report_param_dispatch.m_knight.m_level == 0)
        {
            m_ui_container[temp_trans]["have_knight_status"].active = false;
            m_ui_container[temp_trans]["no_knight_status"].active = true;
        }
        else
        {
            m_ui_container[temp_trans]["have_knight_status"].active = true;
            m_ui_container[temp_trans]["no_knight_status"].active = false;

            m_ui_container[temp_trans]["have_knight_status"]["knight_icon"].icon = m_report_param_dispatch.m_knight.m_icon_name;
            m_ui_container[temp_trans]["have_knight_status"]["knight_bg"].icon = DataUtil.GetIconName(ICON_TYPE.ICON_SMALL_TEXTURE, (int)TEX_SMALL_ICON.KNIGHT_ICON_BG);
            m_ui_container[temp_trans]["have_knight_status"]["hero_knight_lv_desc"].text = DocmData.GetEscLabel(14, m_report_param_dispatch.m_knight.m_level.ToString());
            m_ui_container[temp_trans]["have_knight_status"]["hero_knight_name_lb"].text = m_report_param_dispatch.m_knight.m_name;
        }

        CalChildTransPos(temp_trans);
    }

    /// <summary>
    /// Report types 21, 29, 31 and 40 get title label 38413 and all others get 38369. An empty
    /// knight list shows the empty state. Otherwise only the first knight in the list is shown.
    /// </summary>
    private void SetScoutOtherKnightInfoItem()
    {
        Transform temp_trans = null;
        temp_trans = m_item_pool.AddItem("knight_info_item");
        m_need_trans_list.Add(temp_trans);

        NGUITools.SetActive(temp_trans.gameObject, true);

        if(m_report_detail.m_type == 21 ||
            m_report_detail.m_type == 29 ||
            m_report_detail.m_type == 31 ||
            m_report_detail.m_type == 40)
        {
            m_ui_container[temp_trans]["hero_knight_title_lb"].text = DocmData.GetLabel(38413);
        }
        else
        {
            m_ui_container[temp_trans]["hero_knight_title_lb"].text = DocmData.GetLabel(38369);
        }
        

        if (m_report_param_scout.m_knight.Count == 0)
        {
            m_ui_container[temp_trans]["have_knight_status"].active = false;
            m_ui_container[temp_trans]["no_knight_status"].active = true;
        }
        else
        {
            m_ui_container[temp_trans]["have_knight_status"].active = true;
            m_ui_container[temp_trans]["no_knight_status"].active = false;

            m_ui_container[temp_trans]["have_knight_status"]["knight_icon"].icon = m_report_param_scout.m_knight[0].m_icon_name;
            m_ui_container[temp_trans]["have_knight_status"]["knight_bg"].icon = DataUtil.GetIconName(ICON_TYPE.ICON_SMALL_TEXTURE, (int)TEX_SMALL_ICON.KNIGHT_ICON_BG);
            m_ui_container[temp_trans]["have_knight_status"]["hero_knight_lv_desc"].text = DocmData.GetEscLabel(38194, m_report_param_scout.m_knight[0].m_level.ToString());
            m_ui_container[temp_trans]["have_knight_status"]["hero_knight_name_lb"].text = m_report_param_scout.m_knight[0].m_name;

        }

        CalChildTransPos(temp_trans);
    }

    /// <summary>
    /// Same layout as the dispatch knight item, but it reads m_report_param_camp. A knight level of
    /// 0 again means the empty state is shown.
    /// </summary>
    private void SetCampReinforceKnightInfoItem()
    {
        Transform temp_trans = null;
        temp_trans = m_item_pool.AddItem("knight_info_item");
        m_need_trans_list.Add(temp_trans);

        NGUITools.SetActive(temp_trans.gameObject, true);

        if(m_report_param_camp.m_knight.m_level == 0)
        {
            m_ui_container[temp_trans]["have_knight_status"].active = false;
            m_ui_container[temp_trans]["no_knight_status"].active = true;
        }
        else
        {
            m_ui_container[temp_trans]["have_knight_status"].active = true;
            m_ui_container[temp_trans]["no_knight_status"].active = false;
            m_ui_container[temp_trans]["have_knight_status"]["knight_icon"].icon = m_report_param_camp.m_knight.m_icon_name;
            m_ui_container[temp_trans]["have_knight_status"]["knight_bg"].icon = DataUtil.GetIconName(ICON_TYPE.ICON_SMALL_TEXTURE, (int)TEX_SMALL_ICON.KNIGHT_ICON_BG);
            m_ui_container[temp_trans]["have_knight_status"]["hero_knight_lv_desc"].text = DocmData.GetEscLabel(38194, m_report_param_camp.m_knight.m_level.ToString());
            m_ui_container[temp_trans]["have_knight_status"]["hero_knight_name_lb"].text = m_report_param_camp.m_knight.m_name;
        }
        CalChildTransPos(temp_trans);
    }

    /// <summary>
    /// Fills the army list from the scout param's target troops when that list exists, else from
    /// the dispatch troop list, else from an empty list. An empty list shows the "no troop" state
    /// with label 38303.
    /// </summary>
    private void SetArmyInfoItemContent()
    {
        Transform temp_trans = null;
        temp_trans = m_item_pool.AddItem("army_list_info_item");
        m_need_trans_list.Add(temp_trans);

        NGUITools.SetActive(temp_trans.gameObject, true);
        m_ui_container[temp_trans]["army_list_troops_title_lb"].text = DocmData.GetLabel(38011);

        Transform template = m_ui_container[temp_trans]["arm_troops_list_item"].transform;
        Transform troop_root_trans = m_ui_container[temp_trans]["army_list_troops_info"].transform;

        float interval_w = 220f;
        float interval_h = 160f;

        ObjInstantian army_list_instantiate = new ObjInstantian();
        List<Transform> target_trans = new List<Transform>();
        // Init gets the row template and the values 220, 160 and 4. Instantiate then puts
        // transforms in target_trans, and the loop below indexes one per troop.
        army_list_instantiate.Init(template, interval_w, interval_h, 4);

        List<TroopSize> data_troop_list = new List<TroopSize>();
        

        if(m_report_param_scout.m_target_troop_list != null)
        {
            data_troop_list = m_report_param_scout.m_target_troop_list;
        }
        else if(m_report_param_dispatch.m_troop_list != null)
        {
            data_troop_list = m_report_param_dispatch.m_troop_list;
        }

        army_list_instantiate.Instantiate(data_troop_list.Count, ref target_trans);

        if (data_troop_list.Count <= 0)
        {
            m_ui_container[temp_trans]["no_troop_status"].active = true;
            m_ui_container[temp_trans]["have_troop_status"].active = false;
            m_ui_container[temp_trans]["no_troop_desc"].text = DocmData.GetLabel(38303);
        }
        else
        {
            m_ui_container[temp_trans]["no_troop_status"].active = false;
            m_ui_container[temp_trans]["have_troop_status"].active = true;
            // Sorted before cells are filled, so cell i shows the i-th troop in sorted order. The
            // list passed in by ref may be the param's own list.
            DataUtil.SortTroop(ref data_troop_list);

            for (int i = 0; i < data_troop_list.Count; i++)
            {
                // Names cells by index, e.g. "army_list_troops_info0", "army_list_troops_info1",
                // and resets scale to 1.
                target_trans[i].name = "army_list_troops_info" + i;
                target_trans[i].localScale = Vector3.one;

                Transform cell = target_trans[i];
                m_ui_container[cell]["troop_bg"].icon = DataUtil.GetIconName(ICON_TYPE.ICON_SMALL_TEXTURE, (int)TEX_SMALL_ICON.TROOP_ITEM_BG_SMALL);
                m_ui_container[cell]["troop_icon"].icon = data_troop_list[i].m_icon_name;
                // The count is shown with comma grouping, for example 1234567 becomes "1,234,567".
                m_ui_container[cell]["item_num_desc"].text = Util.LongValueToCommaString(data_troop_list[i].m_num);

                UiUtil.SetTroopType(m_ui_container[cell]["troop_type_icon"], data_troop_list[i].m_category, data_troop_list[i].m_tier, m_ui_container[cell]["gem_root"].transform);
            }
        }
        // After the cells are filled, the background is fitted between the list item and bg_top
        // with 20. The title is then offset against info_root by -30.
        UiUtil.SetBackgroundHeight(m_ui_container[temp_trans]["arm_troops_list_item"].transform, m_ui_container[temp_trans]["bg_top"].transform, 20);
        UiUtil.SetWidgetUpDown(m_ui_container[temp_trans]["scout_title_info"].transform, m_ui_container[temp_trans]["info_root"].transform, -30);
        CalChildTransPos(temp_trans);
    }

    /// <summary>
    /// Same as SetArmyInfoItemContent, but the troops come only from the camp param and the title
    /// offset is 12 instead of -30.
    /// </summary>
    private void SetCampArmyInfoItemContent()
    {
        Transform temp_trans = null;
        temp_trans = m_item_pool.AddItem("army_list_info_item");
        m_need_trans_list.Add(temp_trans);

        NGUITools.SetActive(temp_trans.gameObject, true);
        m_ui_container[temp_trans]["army_list_troops_title_lb"].text = DocmData.GetLabel(38011);

        Transform template = m_ui_container[temp_trans]["arm_troops_list_item"].transform;
        Transform troop_root_trans = m_ui_container[temp_trans]["army_list_troops_info"].transform;

        float interval_w = 220f;
        float interval_h = 160f;

        ObjInstantian army_list_instantiate = new ObjInstantian();
        List<Transform> target_trans = new List<Transform>();
        army_list_instantiate.Init(template, interval_w, interval_h, 4);

        List<TroopSize> data_troop_list = new List<TroopSize>();

        // A null camp troop list falls back to the empty list, which shows the "no troop" state.
        if (m_report_param_camp.m_troop != null)
        {
            data_troop_list = m_report_param_camp.m_troop;
        }

        army_list_instantiate.Instantiate(data_troop_list.Count, ref target_trans);

        if(data_troop_list.Count <= 0)
        {
            m_ui_container[temp_trans]["no_troop_status"].active = true;
            m_ui_container[temp_trans]["have_troop_status"].active = false;
            m_ui_container[temp_trans]["no_troop_desc"].text = DocmData.GetLabel(38303);
        }
        else
        {
            m_ui_container[temp_trans]["no_troop_status"].active = false;
            m_ui_container[temp_trans]["have_troop_status"].active = true;
            DataUtil.SortTroop(ref data_troop_list);

            for (int i = 0; i < data_troop_list.Count; i++)
            {
                target_trans[i].name = "army_list_troops_info" + i;
                target_trans[i].localScale = Vector3.one;

                Transform cell = target_trans[i];
                m_ui_container[cell]["troop_bg"].icon = DataUtil.GetIconName(ICON_TYPE.ICON_SMALL_TEXTURE, (int)TEX_SMALL_ICON.TROOP_ITEM_BG_SMALL);
                m_ui_container[cell]["troop_icon"].icon = data_troop_list[i].m_icon_name;
                m_ui_container[cell]["item_num_desc"].text = Util.LongValueToCommaString(data_troop_list[i].m_num);

                UiUtil.SetTroopType(m_ui_container[cell]["troop_type_icon"], data_troop_list[i].m_category, data_troop_list[i].m_tier, m_ui_container[cell]["gem_root"].transform);
            }
        }

        UiUtil.SetBackgroundHeight(m_ui_container[temp_trans]["arm_troops_list_item"].transform, m_ui_container[temp_trans]["bg_top"].transform, 20);
        UiUtil.SetWidgetUpDown(m_ui_container[temp_trans]["scout_title_info"].transform, m_ui_container[temp_trans]["info_root"].transform, 12f);
        CalChildTransPos(temp_trans);
    }

    /// <summary>
    /// Takes rewards from the aggression param, then from the dispatch param. When both lists are
    /// non-null the dispatch list wins because it is assigned second.
    /// </summary>
    private void SetRewardsInfoItem()
    {
        List<Reward> data_reward_list = new List<Reward>();

        if(m_report_param_aggression.m_reward_list != null)
        {
            data_reward_list = m_report_param_aggression.m_reward_list;
        }
        if (m_report_param_dispatch.m_reward_list != null)
        {
            data_reward_list = m_report_param_dispatch.m_reward_list;
        }

        // With no rewards it returns before taking a pool item, so no rewards entry is added to
        // m_need_trans_list and the stacking skips it.
        if(data_reward_list.Count < 1)
        {
            return;
        }
        Transform temp_trans = null;
        temp_trans = m_item_pool.AddItem("rewards_info_item");
        m_need_trans_list.Add(temp_trans);

        NGUITools.SetActive(temp_trans.gameObject, true);
        m_ui_container[temp_trans]["generous_rewards_title_lb"].text = DocmData.GetLabel(38050);

        Transform template = m_ui_container[temp_trans]["reward_item"].transform;
        Transform reward_item_root_trans = m_ui_container[temp_trans]["reward_item_list"].transform;

        float interval_w = 120f;
        float interval_h = 120f;

        ObjInstantian army_list_instantiate = new ObjInstantian();
        List<Transform> target_trans = new List<Transform>();
        // Unlike the army lists, Init is given the reward list root, not the item template, with
        // spacing 120 by 120 and the value 5.
        army_list_instantiate.Init(reward_item_root_trans, interval_w, interval_h, 5);
        army_list_instantiate.Instantiate(data_reward_list.Count, ref target_trans);

        for (int i = 0; i < data_reward_list.Count; i++)
        {
            target_trans[i].name = "reward_item_info" + i;
            target_trans[i].localScale = Vector3.one;

            Transform cell = target_trans[i];
            RewardUtil.SetReward(m_ui_container[cell]["generous_rewards_icon"].transform, data_reward_list[i], true, false);
            // The plain number is shown here without comma grouping, unlike troop counts.
            m_ui_container[cell]["generous_rewards_num_desc"].text = data_reward_list[i].m_num.ToString();

        }
        CalChildTransPos(temp_trans);
    }
}
