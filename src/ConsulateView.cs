/*
 * Renders the consulate screen's pages from maps the controller fills. view_init sets up a
 * title-plus-row list for the consulate and reinforce pages and a plain list for troop details. It
 * also groups the three pages and their with- and without-troops tabs into TabGroups selected with
 * SetTab. Each view_open_*_page method picks its page tab, fills rows from the map's data and
 * writes the capacity or title labels. SetTroopItemValue names each row by its index, which the
 * controller's button handlers parse back to find the troop.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ConsulateView : BuildingBaseView
{
    private TabGroup m_page_tab_group = new TabGroup();
    private TabGroup m_have_encamped_troops_tab_group = new TabGroup();
    private TabGroup m_reinforce_have_encamped_troops_tab_group = new TabGroup();
    /// <summary>
    /// Both troop lists use two templates, registered in view_init: 0 is the title row and 1 the
    /// troop row.
    /// </summary>
    private InstantianObjList m_have_encamped_troops_list = new InstantianObjList();
    private InstantianObjList m_reinforce_troops_list = new InstantianObjList();
    private InstantianObjList m_encamped_troops_details_list = new InstantianObjList();
    private UIPlayTween play_tween;
    /// <summary>
    /// List taken from the last page map; SetTroopItemValue indexes into it, so it is set before
    /// any rows are filled.
    /// </summary>
    List<ActionDetail> m_reinforce_list = new List<ActionDetail>();
    int have_encamped_troops_list_item_height= 150;
    int reinforce_troops_list_item_height = 150;
    int encamped_troops_details_list_item_height = 135;
    /// <summary>
    /// Re-armed on every view_open; the first non-empty consulate page render forces re_pos to true
    /// and clears it.
    /// </summary>
    bool m_first_set_camera = true;

    public override void view_init(Hashtable map)
    {
        base.view_init(map);
        m_ui_container.Prepare(new string[]
        {
            "consulate_page",
            "encamped_troops_details_page",
            "have_encamped_troops_tab",
            "no_encamped_troops_tab",
            "have_encamped_troops_list_panel",
            "have_encamped_troops_list_root",
            "encamped_troops_details_list_panel",
            "encamped_troops_details_list_root",
            "troop_detail_list_icon",
            "troop_detail_list_troop_type",
            "troop_detail_lv_desc",
            "troop_detail_num_desc",
            "troop_derail_sent_location",
            "troop_detail_item_icon",
            "troop_derail_troop_owner",
            "troop_derail_troop_num",
        });
        // The page methods instantiate one title row from template 0 and one troop row from
        // template 1 per reinforcement.
        List<InstantianObjList.Item> have_encamped_troops_list_item = new List<InstantianObjList.Item>();
        have_encamped_troops_list_item.Add(new InstantianObjList.Item { m_name ="allies_title",m_line_num =1});
        have_encamped_troops_list_item.Add(new InstantianObjList.Item { m_name = "have_encamped_troops_list_item", m_line_num = 1 });
        m_have_encamped_troops_list.Init(m_ui_container["have_encamped_troops_list_panel"].transform, m_ui_container["have_encamped_troops_list_panel"]["have_encamped_troops_list_root"].transform, have_encamped_troops_list_item);
        List<InstantianObjList.Item> reinforce_troops_list_item = new List<InstantianObjList.Item>();
        reinforce_troops_list_item.Add(new InstantianObjList.Item { m_name = "title_root", m_line_num = 1 });
        reinforce_troops_list_item.Add(new InstantianObjList.Item { m_name = "reinforce_troops_list_item", m_line_num = 1 });
        m_reinforce_troops_list.Init(m_ui_container["reinforce_troops_list_panel"].transform, m_ui_container["reinforce_troops_list_panel"]["reinforce_troops_list_root"].transform, reinforce_troops_list_item);
        // encamped_troops_details_list
        DynamicLoadNode();
        // DynamicLoadNode runs first, so troop_simple_item is already under
        // encamped_troops_details_list_item when this list is initialised.
        m_encamped_troops_details_list.Init(m_ui_container["encamped_troops_details_list_panel"].transform, m_ui_container["encamped_troops_details_list_root"].transform);


        // sub_tab_group initailize
        m_page_tab_group.AddTab(m_ui_container["consulate_page"].transform);
        m_page_tab_group.AddTab(m_ui_container["reinforce_page"].transform);
        m_page_tab_group.AddTab(m_ui_container["encamped_troops_details_page"].transform);
        m_have_encamped_troops_tab_group.AddTab(m_ui_container["have_encamped_troops_tab"].transform);
        m_have_encamped_troops_tab_group.AddTab(m_ui_container["no_encamped_troops_tab"].transform);
        m_reinforce_have_encamped_troops_tab_group.AddTab(m_ui_container["reinforce_have_encamped_troops_tab"].transform);
        m_reinforce_have_encamped_troops_tab_group.AddTab(m_ui_container["reinforce_no_encamped_troops_tab"].transform);

        // May be null; view_open and view_close both check for it.
        play_tween = m_trans.GetComponent<UIPlayTween>();
    }

    /// <summary>
    /// Loads the troop_simple_item prefab from m_item_path and parents it under
    /// encamped_troops_details_list_item.
    /// </summary>
    public void DynamicLoadNode()
    {

        GameObject go = ResourceManager.LoadInstantiate(m_item_path + "troop_simple_item");
        UiUtil.SetParent(go, m_ui_container["encamped_troops_details_list_panel"]["encamped_troops_details_list_item"].transform);
    }
    /// <summary>
    /// Makes the screen clickable and active, plays the tween forward when there is one, and
    /// re-arms m_first_set_camera.
    /// </summary>
    public override IEnumerator view_open(Hashtable map)
    {
        UiUtil.SetClickable(transform, true);
        Util.SetActive(m_trans, true);

        if (play_tween != null)
        {
            play_tween.Play(true);
        }
        m_first_set_camera = true;
        yield break;
    }

    /// <summary>
    /// Turns clicking off, but the collider that SetClickable returns is left enabled. With a tween
    /// the screen plays backward; otherwise its root is deactivated at once.
    /// </summary>
    public override IEnumerator view_close(Hashtable map)
    {
        BoxCollider bc = UiUtil.SetClickable(transform, false);
        if (bc != null)
        {
            bc.enabled = true;
        }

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
    /// Reads consulate_reinforce_list, re_pos and consulate_space, which action_open_consulate_page
    /// adds; all three must be present.
    /// </summary>
    void view_open_consulate_page(Hashtable map)
    {
        m_reinforce_list = (List<ActionDetail>)map["consulate_reinforce_list"];
        bool re_pos = (bool)map["re_pos"];
        m_page_tab_group.SetTab(m_ui_container["consulate_page"].transform);
        Hashtable param = new Hashtable();
        param.Add("page_trans", m_ui_container["consulate_page"].transform);
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_set_building_info"), param);
        
        // An empty list shows the no-troops tab, the no_reinforce_status state and label 22010;
        // otherwise the troop tab and can_cancel_status are shown.
        if (m_reinforce_list.Count == 0)
        {
            m_have_encamped_troops_tab_group.SetTab(m_ui_container["no_encamped_troops_tab"].transform);
            m_ui_container["consulate_page"]["no_reinforce_status"].SetTab();
            m_ui_container["no_encamped_troops_tab"]["no_desc"].text = DocmData.GetLabel (22010);
        }
        else
        {
            if (m_first_set_camera)
            {
                re_pos = true;
                m_first_set_camera = false;
            }
            m_have_encamped_troops_tab_group.SetTab(m_ui_container["have_encamped_troops_tab"].transform);
            m_ui_container["consulate_page"]["can_cancel_status"].SetTab();
            List<Transform> list = new List<Transform>();
            // Instantiates the single title row from template 0.
            m_have_encamped_troops_list.GopInstantiate(1, ref list,0);
            // Troop rows are appended after the title row (false, as InstantianObjList's flag
            // defaults to true). Each call clears list, so it holds the troop rows only and row i
            // gets m_reinforce_list[i].
            m_have_encamped_troops_list.GopInstantiate(m_reinforce_list.Count, ref list,1, false);
            for (int i = 0, max = list.Count;i< max;++i)
            {
                SetTroopItemValue(list[i], i);
            }
        }
        // Capacity text is label 22004 with used and total joined by '&', so 3 of 5 gives "3&5".
        // Both tabs get it, so whichever tab is shown is current.
        ConsulateSpace consulate_space = (ConsulateSpace)map["consulate_space"];
        m_ui_container["have_encamped_troops_tab"]["allies_title"]["lb"].text = DocmData.GetEscLabel(22004, consulate_space.m_used + "&" + consulate_space.m_total);
        m_ui_container["no_encamped_troops_tab"]["allies_title"]["lb"].text = DocmData.GetEscLabel(22004, consulate_space.m_used + "&" + consulate_space.m_total);
    }

    /// <summary>
    /// Needs city_name, city_coord, consulate_reinforce_list and consulate_space from
    /// action_open_reinforce_page. Unlike the consulate page, the whole map goes to
    /// action_set_building_info.
    /// </summary>
    void view_open_reinforce_page(Hashtable map)
    {
        string city_name = (string)map["city_name"];
        Coord city_coord = (Coord)map["city_coord"];
        m_reinforce_list = (List<ActionDetail>)map["consulate_reinforce_list"];
        m_page_tab_group.SetTab(m_ui_container["reinforce_page"].transform);
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_set_building_info"), map);
        // Title arguments are name, x and y joined by '&'; a city at 120,45 gives name&120&45 for
        // label 9.
        string value = city_name + '&' + city_coord.m_x.ToString() + '&' + city_coord.m_y.ToString();
        m_ui_container["reinforce_title"].text = DocmData.GetEscLabel(9,value);
        // An empty list shows only the no-troops tab; otherwise one title row is shown, then one
        // row per troop, filled from m_reinforce_list in order.
        if (m_reinforce_list.Count == 0)
        {
            m_reinforce_have_encamped_troops_tab_group.SetTab(m_ui_container["reinforce_no_encamped_troops_tab"].transform);
        }
        else
        {
            m_reinforce_have_encamped_troops_tab_group.SetTab(m_ui_container["reinforce_have_encamped_troops_tab"].transform);
            List<Transform> list = new List<Transform>();
            m_reinforce_troops_list.GopInstantiate(1, ref list, 0);
            m_reinforce_troops_list.GopInstantiate(m_reinforce_list.Count, ref list,1, false);
            for (int i = 0, max = list.Count; i < max; ++i)
            {
                SetTroopItemValue(list[i], i);
            }
        }
        ConsulateSpace consulate_space = (ConsulateSpace)map["consulate_space"];
        m_ui_container["title_root"]["lb"].text = DocmData.GetEscLabel(22004, consulate_space.m_used + "&" + consulate_space.m_total);
    }

    /// <summary>
    /// Fills the details page from troop_detail, an ActionDetail whose m_param must be an
    /// ActionParamMarch.
    /// </summary>
    void view_open_encamped_troops_details_page(Hashtable map)
    {
        m_page_tab_group.SetTab(m_ui_container["encamped_troops_details_page"].transform);
        ActionDetail troop = (ActionDetail)map["troop_detail"];
        ActionParamMarch troop_action = (ActionParamMarch)troop.m_param;
        KnightBrief Brief = troop_action.m_knight;
        m_ui_container["troop_detail_item_icon"]["sp"].icon = troop.m_source_player_icon_name;
        string owner_name = DataUtil.GetFullUserName(troop.m_source_user_name, troop.m_source_kid, troop.m_source_alliance_name, !string.IsNullOrEmpty(troop.m_source_alliance_name));
        // The full owner name, which includes the alliance when the source has one, is constrained
        // with a limit of 15 before display.
        owner_name = UiUtil.ConstrainStringSafe(owner_name, 15, true);
        m_ui_container["troop_derail_troop_owner"].text = owner_name;
        // Location arguments are server id, x and y joined by '&' for label 86.
        string value = troop.m_svr_id + "&" + troop.m_source_crood.m_x.ToString() + '&' + troop.m_source_crood.m_y.ToString();
        m_ui_container["troop_derail_sent_location"].text = DocmData.GetEscLabel(86, value);
        m_ui_container["troop_derail_troop_num"].text = DocmData.GetEscLabel(22007, Util.LongValueToCommaString(troop_action.m_total_num));
        // KNIGHT_ARRIVED_TARGET_POS selects the arrived state; every other status shows not
        // arrived.
        if (troop.m_action_status == (int)ACTION_STATUS.KNIGHT_ARRIVED_TARGET_POS)
        {
            m_ui_container["arrive_tab_status"].SetTab();
        }
        else
        {
            m_ui_container["not_arrive_tab_status"].SetTab();
        }
       
        // The collider is fitted after the location text is set, because its bounds are measured
        // from the widgets under that transform.
        SetBoxcllider(m_ui_container["troop_derail_sent_location"].transform, new Vector2(0, 0));
        SetTroopDetail(troop);
    }

    /// <summary>
    /// Fills one troop row from m_reinforce_list[idx] and renames the row Util.AddParam(idx) +
    /// "troop_item"; the controller's row, mail and location handlers parse that name for the
    /// index.
    /// </summary>
    void SetTroopItemValue(Transform cur_transform, int idx)
    {
        ActionDetail troop = m_reinforce_list[idx];
        ActionParamMarch troop_action = (ActionParamMarch)troop.m_param;
        KnightBrief Brief = troop_action.m_knight;
        cur_transform.name = Util.AddParam(idx) + "troop_item";
        m_ui_container[cur_transform]["item_general_icon"].icon = troop.m_source_player_icon_name;
        // The alliance appears in the name only when the source alliance name is non-empty.
        string owner_name = DataUtil.GetFullUserName(troop.m_source_user_name, troop.m_source_kid, troop.m_source_alliance_name, !string.IsNullOrEmpty(troop.m_source_alliance_name));
        m_ui_container[cur_transform]["item_troop_owner"].text = DocmData.GetEscLabel(22005, owner_name);
        m_ui_container[cur_transform]["item_troop_num"].text = DocmData.GetEscLabel(22007, Util.LongValueToCommaString(troop_action.m_total_num));
        string value = troop.m_svr_id + "&" + troop.m_source_crood.m_x.ToString() + '&' + troop.m_source_crood.m_y.ToString();
        m_ui_container[cur_transform]["item_sent_location"].text = DocmData.GetEscLabel(86, value);
        SetBoxcllider(m_ui_container[cur_transform]["item_sent_location"].transform, new Vector2(0, 0));
        // Shadow depth follows the row index.
        UiUtil.SetShadowItemDepth(m_ui_container[cur_transform]["bg"].transform, idx);
    }

    /// <summary>
    /// Creates one grid per troop type, sorts the list with DataUtil.SortTroop, then fills grid i
    /// from troop i. The local reference is passed by ref, so the rows show whatever list SortTroop
    /// leaves in troop_list.
    /// </summary>
    void  SetTroopDetail(ActionDetail cur_troop)
    {
        ActionParamMarch troop_action = (ActionParamMarch)cur_troop.m_param;
        KnightBrief Brief = troop_action.m_knight;
        List<TroopSize> troop_list = troop_action.m_troop_list;
        List<Transform> list = new List<Transform>();
        Transform troop_grid = null;
        m_encamped_troops_details_list.GopInstantiate(troop_list.Count, ref list);
        DataUtil.SortTroop(ref troop_list);
        TroopSize troop=new TroopSize();
        for (int i = 0, max = troop_list.Count; i < max; ++i)
        {
            troop = troop_list[i];
            troop_grid = list[i];
            m_ui_container[troop_grid]["troop_bg"].icon = DataUtil.GetIconName(ICON_TYPE.ICON_SMALL_TEXTURE, 64);
            m_ui_container[troop_grid]["troop_icon"].icon = troop.m_icon_name;
            m_ui_container[troop_grid]["name_desc"].text = troop.m_name;
            m_ui_container[troop_grid]["num_desc"].text = Util.LongValueToCommaString(troop.m_num);
            // The type icon comes from the troop's category and tier, with gem_root passed along.
            UiUtil.SetTroopType(m_ui_container[troop_grid]["troop_type_icon"], troop.m_category, troop.m_tier, m_ui_container[troop_grid]["gem_root"].transform);
        }
    }

    /// <summary>
    /// Sizes the BoxCollider on tran to the NGUI bounds of its widgets plus offset and centres it
    /// on them; tran must carry a BoxCollider. Both calls here pass a zero offset, and the z size
    /// is 0 because only x and y are given.
    /// </summary>
    void SetBoxcllider(Transform tran, Vector2 offset)
    {

        BoxCollider bc = tran.GetComponent<BoxCollider>();
        Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(tran);
        bc.size = new Vector3(bounds.size.x + offset.x, bounds.size.y + offset.y);
        bc.center = bounds.center;
    }

}
