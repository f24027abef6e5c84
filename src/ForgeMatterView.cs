/*
 * Drives a forge-materials window with two pages: a crystal/material page that switches among
 * crystal, material and crystal-suit tabs, and a soul/parts page that switches between soul and
 * parts tabs. view_open picks the page from the "page_state" entry and broadcasts a ForgeMatter
 * action carrying the same hashtable. Most view_* methods take hashtables holding a list, a filter
 * flag and an optional reload flag; they store the list in a field, then resize the matching
 * scroll list. Each scroll list fills its rows through a per-item callback that reads the stored
 * list by index, so the list must be stored before the resize. The soul and parts lists share one
 * field, the crystal and material lists share another, and the material rows and soul/parts rows
 * share one selected id.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ForgeMatterView : WindowBaseView {
  /// <summary>
  /// Widget names handed to m_ui_container.Prepare in view_init before any of them are looked up by
  /// name.
  /// </summary>
  private static string[] needAddWidgetObj = new string[] {
                "soul_parts_page", "crystal_material_page", "soul_parts_tab_group", "caystal_material_tab_group",
                "soul_parts_btn_group", "soul_tab_status", "parts_tab_status", "caystal_material_btn_group", "crystal_tab_status",
                "special_crystal_tab_status", "material_tab_status", "soul_type_tab_group", "parts_type_tab_group",
                "scroll_filter_root","crystal_suit_tab_status"
        };

  /// <summary>
  /// Tween on the window root; played forward on open and backward on close.
  /// </summary>
  private UIPlayTween m_play_tween;
  /// <summary>
  /// Switches between the two pages by transform name; view_init registers the crystal/material
  /// page and the soul/parts page.
  /// </summary>
  private TabGroup m_forge_matter_tab_group = new TabGroup();
  /// <summary>
  /// Switches among the crystal, material and crystal-suit status panels inside the
  /// crystal/material page.
  /// </summary>
  private TabGroup m_caystal_material_tab_group = new TabGroup();
  private InstantianObjList m_crystal_mat_list_panel_inst = new InstantianObjList();
  private DynamicScrollObjList m_crystal_suit_list_panel_inst = new DynamicScrollObjList(); //水晶套装滚动ui
  private InstantianObjList m_material_mat_list_panel_inst = new InstantianObjList();
  private InstantianObjList m_soul_mat_list_panel_inst = new InstantianObjList();
  private InstantianObjList m_parts_mat_list_panel_inst = new InstantianObjList();
  /// <summary>
  /// Shared by the soul and parts lists, so whichever of view_soul_tab or view_parts_tab ran last
  /// decides what SetSoulPartMatItem draws.
  /// </summary>
  private List<Matter> m_soul_parts_mat_list = new List<Matter>();
  /// <summary>
  /// Equip position that SetSoulTabGroupBtn turns into a highlighted button.
  /// </summary>
  private int m_soul_pos_type;
  /// <summary>
  /// Matter type that SetCrystalMaterialBtnGroup uses to choose the crystal or material tab; any
  /// other value chooses neither.
  /// </summary>
  private int m_crystal_material_mat_type = (int)MATTER_TYPE.CRYSTAL;
  /// <summary>
  /// Shared by the crystal and material lists; each tab overwrites what the other stored.
  /// </summary>
  private List<Matter> m_crystal_material_mat_list = new List<Matter>();
  /// <summary>
  /// Selected ids, with -1 meaning none; view_open resets both. The material id also highlights
  /// soul and part rows.
  /// </summary>
  private int m_cur_select_cry_id = -1;
  private int m_cur_select_mat_id = -1;
  /// <summary>
  /// Template names fed to the suit scroll list, with the tip row always first.
  /// </summary>
  private const string Crystal_Suit_Item_Name = "crystal_suit_item";
  private const string Crystal_Suit_Tip_Item_Name = "crystal_suit_tip_btn";
  /// <summary>
  /// Stays null until view_open with page_state 4, SetCrystalSuitTabStatus or
  /// SetCrystalSetItemValue loads it from CrystalSuitModel; none of them reload it while it is
  /// non-null.
  /// </summary>
  private List<CrystalSuit> m_crystal_suit_list;


  /// <summary>
  /// Must run before view_open: it prepares the named widgets, registers the tabs, and wires each
  /// scroll list to its row callback. The four material lists get the same layout arguments, and
  /// the soul and parts lists share SetSoulPartMatItem, which reads the one shared list.
  /// </summary>
  public override void view_init(Hashtable hash_param) {
    base.view_init(hash_param);
    m_ui_container.Prepare(needAddWidgetObj);
    m_play_tween = m_trans.GetComponent<UIPlayTween>();
    m_play_tween.tweenTarget = m_trans.gameObject;
    m_forge_matter_tab_group.AddTab(m_ui_container["crystal_material_page"].transform);
    m_forge_matter_tab_group.AddTab(m_ui_container["soul_parts_page"].transform);

    m_caystal_material_tab_group.AddTab(m_ui_container["caystal_material_tab_group"]["crystal_tab_status"].transform);
    m_caystal_material_tab_group.AddTab(m_ui_container["caystal_material_tab_group"]["material_tab_status"].transform);
    m_caystal_material_tab_group.AddTab(m_ui_container["caystal_material_tab_group"]["crystal_suit_tab_status"].transform);

    m_crystal_mat_list_panel_inst.Init(
      m_ui_container["crystal_mat_list_panel"].transform,
      m_ui_container["crystal_mat_list_root"].transform,
      null, 184f, 188f, 4, InstantianObjList.ScrollDirection.Vertical, true);
    m_crystal_mat_list_panel_inst.SetDynamic(SetCrystalMatItem);

    m_crystal_suit_list_panel_inst.Init(m_ui_container["crystal_suit_list_panel"].transform, m_ui_container["crystal_suit_list_root"].transform,
              SetCrystalSetItemValue);

    m_material_mat_list_panel_inst.Init(
      m_ui_container["material_mat_list_panel"].transform,
      m_ui_container["material_mat_list_root"].transform,
      null, 184f, 188f, 4, InstantianObjList.ScrollDirection.Vertical, true);
    m_material_mat_list_panel_inst.SetDynamic(SetMaterialMatItem);

    m_soul_mat_list_panel_inst.Init(
      m_ui_container["soul_list_panel"].transform,
      m_ui_container["soul_list_root"].transform,
      null, 184f, 188f, 4, InstantianObjList.ScrollDirection.Vertical, true);
    m_soul_mat_list_panel_inst.SetDynamic(SetSoulPartMatItem);

    m_parts_mat_list_panel_inst.Init(
      m_ui_container["parts_list_panel"].transform,
      m_ui_container["parts_list_root"].transform,
      null, 184f, 188f, 4, InstantianObjList.ScrollDirection.Vertical, true);
    m_parts_mat_list_panel_inst.SetDynamic(SetSoulPartMatItem);
  }

  /// <summary>
  /// Resets both selections so no row stays highlighted from an earlier opening, then maps
  /// "page_state" to a page and a ForgeMatter action: 0 soul tab, 1 parts tab, 2 crystal/material
  /// page, 3 crystal tab, 4 crystal-suit tab. Any other value changes no tab and broadcasts
  /// nothing, and a missing or non-int entry throws at the cast.
  /// </summary>
  public override IEnumerator view_open(Hashtable hash_param) {
    UiUtil.SetClickable(m_trans, true);
    m_ui_container[m_trans].active = true;
    m_play_tween.Play(true);
    m_cur_select_cry_id = -1;
    m_cur_select_mat_id = -1;
    switch ((int)hash_param["page_state"]) {
      case 0:
        m_forge_matter_tab_group.SetTab("soul_parts_page");
        MsgManager.Broadcast(MsgHelper.Action("ForgeMatter", "action_soul_page"), hash_param);
        break;
      case 1:
        m_forge_matter_tab_group.SetTab("soul_parts_page");
        MsgManager.Broadcast(MsgHelper.Action("ForgeMatter", "action_parts_tab"), hash_param);
        break;
      case 2:
        m_forge_matter_tab_group.SetTab("crystal_material_page");
        MsgManager.Broadcast(MsgHelper.Action("ForgeMatter", "action_crystal_material_page"), hash_param);
        break;
      case 3:
        m_forge_matter_tab_group.SetTab("crystal_material_page");
        MsgManager.Broadcast(MsgHelper.Action("ForgeMatter", "action_crystal_tab_btn"), hash_param);
        break;
      case 4:
        m_forge_matter_tab_group.SetTab("crystal_material_page");
        // Loaded here so the suit data is ready before the suit tab is drawn.
        m_crystal_suit_list = CrystalSuitModel.GetCrystalSuits();
        MsgManager.Broadcast(MsgHelper.Action("ForgeMatter", "action_crystal_suit_tab_btn"), hash_param);
        break;

    }
    yield break;


  }

  /// <summary>
  /// Turns off clicking on the window, re-enables the box collider that UiUtil.SetClickable
  /// returns, and plays the tween backward; with no tween the window is hidden at once.
  /// </summary>
  public override IEnumerator view_close(Hashtable hash_param) {
   BoxCollider cache_box = UiUtil.SetClickable(transform, false);
    if (cache_box != null) {
      cache_box.enabled = true;
    }
    if (m_play_tween != null) {
      m_play_tween.Play(false);
    } else {
      m_ui_container[m_trans].active = false;
    }


    yield break;
  }



  #region forge_soul_parts

  //soul_tab_btn_group////////////////////////////////
  private void view_soul_tab(Hashtable hash_param) {
    // Shows the soul-type buttons and hides the filter bar, the reverse of view_parts_tab. Expects
    // "soul_parts_mat_list" and "soul_pos_type"; "re_pos" is optional, defaults to true and is
    // passed through to SetLayerMaxIdx, while selection redraws pass false.
    m_ui_container["soul_type_btn_group"].active = true;
    m_ui_container["soul_parts_page"]["scroll_filter_root"].active = false;

    m_ui_container["soul_parts_group"]["soul_status"].SetTab();
    m_ui_container["soul_parts_page"]["window_top_root"]["title"].text = DocmData.GetLabel(49411);

    m_soul_parts_mat_list = (List<Matter>)hash_param["soul_parts_mat_list"];
    m_soul_pos_type = (int)hash_param["soul_pos_type"];
    SetSoulTabGroupBtn();
    bool re_pos = hash_param.ContainsKey("re_pos") ? (bool)hash_param["re_pos"] : true;
    SetListItem(m_soul_mat_list_panel_inst, m_soul_parts_mat_list.Count, re_pos);


    // The empty-state panel is hidden once the list has entries.
    if (m_soul_parts_mat_list.Count > 0) {
      m_ui_container["soul_status"]["no_soul_status"].active = false;
    }
  }

  /// <summary>
  /// Mirrors view_soul_tab for the parts list, but shows the filter bar and needs the
  /// "is_filter_on" bool, which picks both the filter label and its green or white style.
  /// </summary>
  private void view_parts_tab(Hashtable hash_param) {
    m_ui_container["soul_type_btn_group"].active = false;
    m_ui_container["soul_parts_page"]["scroll_filter_root"].active = true;

    m_ui_container["soul_parts_group"]["parts_status"].SetTab();
    m_ui_container["soul_parts_page"]["window_top_root"]["title"].text = DocmData.GetLabel(49412);

    bool is_on = (bool)hash_param["is_filter_on"];
    if (is_on) {
      m_ui_container["soul_parts_page"]["scroll_filter_root"]["filter_status_desc"].text = DocmData.GetLabel(49377);
      m_ui_container["soul_parts_page"]["scroll_filter_root"]["filter_status_desc"].labelStyle = LabelStyle.Green24N;
    } else {
      m_ui_container["soul_parts_page"]["scroll_filter_root"]["filter_status_desc"].text = DocmData.GetLabel(49378);
      m_ui_container["soul_parts_page"]["scroll_filter_root"]["filter_status_desc"].labelStyle = LabelStyle.White24N;
    }


    m_soul_parts_mat_list = (List<Matter>)hash_param["soul_parts_mat_list"];
    bool re_pos = hash_param.ContainsKey("re_pos") ? (bool)hash_param["re_pos"] : true;
    SetListItem(m_parts_mat_list_panel_inst, m_soul_parts_mat_list.Count, re_pos);


    if (m_soul_parts_mat_list.Count > 0) {
      m_ui_container["parts_status"]["no_parts_status"].active = false;
    }
  }

  /// <summary>
  /// Highlights the button for the stored equip position; values outside the six listed cases
  /// highlight none.
  /// </summary>
  private void SetSoulTabGroupBtn() {
    switch (m_soul_pos_type) {
      case (int)EQUIP_POS.ALL:
        m_ui_container["soul_type_btn_group"]["all_soul_tab_btn"].SetButton(); break;
      case (int)EQUIP_POS.HEAD:
        m_ui_container["soul_type_btn_group"]["head_soul_tab_btn"].SetButton(); break;
      case (int)EQUIP_POS.CHEST:
        m_ui_container["soul_type_btn_group"]["chest_soul_tab_btn"].SetButton(); break;
      case (int)EQUIP_POS.LEG:
        m_ui_container["soul_type_btn_group"]["leg_soul_tab_btn"].SetButton(); break;
      case (int)EQUIP_POS.TAIL:
        m_ui_container["soul_type_btn_group"]["tail_soul_tab_btn"].SetButton(); break;
      case (int)EQUIP_POS.WIDGET1:
        m_ui_container["soul_type_btn_group"]["widget_soul_tab_btn"].SetButton(); break;
    }
  }

  //conduct_soul_parts_mat_item///////////////////////////////////
  private void view__d_soul_part_mat_item(Hashtable hash_param) {
    // Stores the clicked id and redraws only the list that matches "matter_type", without
    // repositioning, so the selected background moves to the new row; other matter types store the
    // id but redraw nothing.
    m_cur_select_mat_id = (int)hash_param["select_id"];
    int mat_type = (int)hash_param["matter_type"];
    if (mat_type == (int)MATTER_TYPE.SOUL) {
      SetListItem(m_soul_mat_list_panel_inst, m_soul_parts_mat_list.Count, false);
    } else if (mat_type == (int)MATTER_TYPE.FRAGMENT) {
      SetListItem(m_parts_mat_list_panel_inst, m_soul_parts_mat_list.Count, false);
    }
  }
  #endregion

  #region forge_crystal_material        //conduct_crystal_material_page_open//////////////////////////////
  /// <summary>
  /// Public entry point that forwards straight to SetCrystalMaterialPage.
  /// </summary>
  public void view_crystal_material_page(Hashtable hash_param)
  {

    SetCrystalMaterialPage(hash_param);
  }

  /// <summary>
  /// CancelInvoke first keeps repeated calls from stacking several one-second repeats. The filter
  /// bar and crystal tab group are hidden and a default title is set; the crystal path of
  /// SetCrystalMaterialBtnGroup then shows them again and changes the title, while the material
  /// path keeps them hidden.
  /// </summary>
  private void SetCrystalMaterialPage(Hashtable hash_param) {
    CancelInvoke("UpdateCrystalMaterialPage");
    m_forge_matter_tab_group.SetTab("crystal_material_page");
    m_ui_container["scroll_filter_root"].active = false;
    m_ui_container["crystal_tab_group"].active = false;
    m_ui_container["crystal_material_page"]["window_top_root"]["title"].text = DocmData.GetLabel(49296);

    // Must be stored before SetCrystalMaterialBtnGroup reads it.
    m_crystal_material_mat_type = (int)hash_param["crystal_material_mat_type"];
    SetCrystalMaterialBtnGroup(hash_param);

    // First tick after one second, then once a second until UpdateCrystalMaterialPage finds the
    // page inactive.
    InvokeRepeating("UpdateCrystalMaterialPage", 1f, 1f);
  }

  /// <summary>
  /// Its only action is to stop the repeat once the crystal/material page is no longer active.
  /// </summary>
  private void UpdateCrystalMaterialPage() {
    if (!m_ui_container["crystal_material_page"].active) {
      CancelInvoke("UpdateCrystalMaterialPage");
      return;
    }
  }
  //conduct_crytal_material_tab_btn///////////////////////////////////
  private void SetCrystalMaterialBtnGroup(Hashtable hash_param) {
    // Dispatches on the stored type; a type other than crystal or material shows no tab and loads
    // no list.
    switch (m_crystal_material_mat_type) {
      case (int)MATTER_TYPE.CRYSTAL:
        SetCrystalTabBtn(hash_param);
        break;
      case (int)MATTER_TYPE.MATERIAL:
        SetMaterialTabBtn(hash_param);
        break;
    }
  }

  //conduct_crystal_tab_btn///////////////////////////////////
  public void view_crystal_tab_btn(Hashtable hash_param)
  {

    SetCrystalTabBtn(hash_param);
  }

  /// <summary>
  /// Re-reads the type from the hashtable, so calls through view_crystal_tab_btn update it as well,
  /// then shows the filter bar and crystal tab group that SetCrystalMaterialPage hid.
  /// </summary>
  private void SetCrystalTabBtn(Hashtable hash_param) {
    m_crystal_material_mat_type = (int)hash_param["crystal_material_mat_type"];
    m_ui_container["crystal_material_page"]["window_top_root"]["title"].text = DocmData.GetLabel(49297);
    m_ui_container["scroll_filter_root"].active = true;
    m_ui_container["crystal_tab_group"].active = true;
    SetCrystalTabStatus(hash_param);
  }

  //conduct_material_tab_btn///////////////////////////////////
  public void view_material_tab_btn(Hashtable hash_param)
  {

    SetMaterialTabBtn(hash_param);
  }

  /// <summary>
  /// Unlike the crystal path, leaves the filter bar and crystal tab group in whatever state they
  /// were.
  /// </summary>
  private void SetMaterialTabBtn(Hashtable hash_param) {
    m_crystal_material_mat_type = (int)hash_param["crystal_material_mat_type"];
    m_ui_container["crystal_material_page"]["window_top_root"]["title"].text = DocmData.GetLabel(49296);
    SetMaterialTabStatus(hash_param);
  }


  //conduct_crystal_tab_status///////////////////////////////////
  private void SetCrystalTabStatus(Hashtable hash_param) {
    // Needs "is_filter_on", "crystal_type" and "crystal_material_mat_list" in the hashtable.
    // CT_NORMAL highlights the normal crystal button and any other crystal type the special one.
    m_caystal_material_tab_group.SetTab("crystal_tab_status");
    bool is_on = (bool)hash_param["is_filter_on"];
    if (is_on) {
      m_ui_container["crystal_material_page"]["scroll_filter_root"]["filter_status_desc"].text = DocmData.GetLabel(49377);
      m_ui_container["crystal_material_page"]["scroll_filter_root"]["filter_status_desc"].labelStyle = LabelStyle.Green24N;
    } else {
      m_ui_container["crystal_material_page"]["scroll_filter_root"]["filter_status_desc"].text = DocmData.GetLabel(49378);
      m_ui_container["crystal_material_page"]["scroll_filter_root"]["filter_status_desc"].labelStyle = LabelStyle.White24N;
    }
    int crystal_type = (int)hash_param["crystal_type"];
    if ((CRYSTAL_TYPE)crystal_type == CRYSTAL_TYPE.CT_NORMAL) {
      m_ui_container["crystal_group_btn"].SetButton();
    } else {
      m_ui_container["special_crystal_group_btn"].SetButton();
    }
    // Stored before SetListItem so the row callback SetCrystalMatItem reads the new entries.
    m_crystal_material_mat_list = (List<Matter>)hash_param["crystal_material_mat_list"];
    bool re_pos = hash_param.ContainsKey("re_pos") ? (bool)hash_param["re_pos"] : true;
    SetListItem(m_crystal_mat_list_panel_inst, m_crystal_material_mat_list.Count, re_pos);

    // An empty crystal list shows the empty panel, with a message chosen by the crystal type.
    if (m_crystal_material_mat_list.Count > 0) {
      m_ui_container["crystal_tab_status"]["no_material_status"].active = false;
    } else {
      m_ui_container["crystal_tab_status"]["no_material_status"].active = true;
      if ((CRYSTAL_TYPE)crystal_type == CRYSTAL_TYPE.CT_NORMAL) {
        m_ui_container["crystal_tab_status"]["no_material_status"]["level_desc"].text = DocmData.GetLabel(49270);
      } else {
        m_ui_container["crystal_tab_status"]["no_material_status"]["level_desc"].text = DocmData.GetLabel(49271);
      }
    }

  }

  //conduct_crystal_mat_item///////////////////////////////////
  public void view__d_crystal_mat_item(Hashtable hash_param)
  {

    // Redraws without repositioning so the newly selected crystal row gets the selected
    // background.
    m_cur_select_cry_id = (int)hash_param["select_id"];
    SetListItem(m_crystal_mat_list_panel_inst, m_crystal_material_mat_list.Count, false);
  }

  //conduct_list_item_util///////////////////////////////
  private void SetListItem(InstantianObjList instan, int count, bool re_pos = true) {
    // Pads the slot count to a multiple of four with at least 28 slots: a count of 0 gives 0, 1 to
    // 28 give 28, and 30 gives (30 + 3) / 4 * 4 = 32. Slots at or past the list length are drawn
    // with the empty layout by the row callbacks.
    int max_idx = 0;
    if (count > 0) {
      max_idx = (count > 28) ? (((count + 3) / 4) * 4) : 28;
    }
    instan.SetLayerMaxIdx(max_idx, re_pos, false);
  }

  /// <summary>
  /// Row callback for the crystal list: an index inside the list shows the matter's icon, a quality
  /// icon from its level, the level, name and comma-formatted count, with the selected background
  /// only where the id equals m_cur_select_cry_id; padded indexes show the empty layout.
  /// </summary>
  private void SetCrystalMatItem(Transform trans, int index) {
    if (index < m_crystal_material_mat_list.Count) {
      m_ui_container[trans]["mat_root"].SetTab();
      Matter mat = m_crystal_material_mat_list[index];
      // The row's transform name is built from Util.AddParam of the matter id plus a fixed suffix.
      m_ui_container[trans].transform.name = Util.AddParam(mat.m_id) + "crystal_mat_item";
      m_ui_container[trans]["icon"].icon = mat.m_icon_name;
      m_ui_container[trans]["quality_icon"].icon = DataUtil.GetIconName((int)DataUtil.IconType.Quality, mat.m_level);
      m_ui_container[trans]["level_desc"].text = DocmData.GetEscLabel(14, mat.m_level.ToString());
      m_ui_container[trans]["name_desc"].text = mat.m_name;
      m_ui_container[trans]["num_desc"].text = Util.LongValueToCommaString(mat.m_num);
      m_ui_container[trans]["tab_selected_bg"].active = mat.m_id == m_cur_select_cry_id;
      m_ui_container[trans]["tab_unselect_bg"].active = false;
    } else {
      m_ui_container[trans]["empty_mat_root"].SetTab();
    }
  }

  #endregion

  #region forge_material
  //conduct_material_tab_status///////////////////////////////////
  private void SetMaterialTabStatus(Hashtable hash_param) {
    // Writes the shared crystal/material field, replacing any crystal list stored earlier.
    m_caystal_material_tab_group.SetTab("material_tab_status");
    m_crystal_material_mat_list = (List<Matter>)hash_param["crystal_material_mat_list"];
    bool re_pos = hash_param.ContainsKey("re_pos") ? (bool)hash_param["re_pos"] : true;
    SetListItem(m_material_mat_list_panel_inst, m_crystal_material_mat_list.Count, re_pos);

    if (m_crystal_material_mat_list.Count > 0) {
      m_ui_container["material_tab_status"]["no_material_status"].active = false;
    }
  }

  //conduct_material_mat_item///////////////////////////////////
  public void view__d_material_mat_item(Hashtable hash_param)
  {

    // Only the material list is redrawn, though m_cur_select_mat_id is also compared by
    // SetSoulPartMatItem.
    m_cur_select_mat_id = (int)hash_param["select_id"];
    SetListItem(m_material_mat_list_panel_inst, m_crystal_material_mat_list.Count, false);
  }

  /// <summary>
  /// Same layout as SetCrystalMatItem, but compares against m_cur_select_mat_id and uses its own
  /// name suffix.
  /// </summary>
  private void SetMaterialMatItem(Transform trans, int index) {
    if (index < m_crystal_material_mat_list.Count) {
      m_ui_container[trans]["mat_root"].SetTab();
      Matter mat = m_crystal_material_mat_list[index];
      m_ui_container[trans].transform.name = Util.AddParam(mat.m_id) + "material_mat_item";
      m_ui_container[trans]["icon"].icon = mat.m_icon_name;
      m_ui_container[trans]["quality_icon"].icon = DataUtil.GetIconName((int)DataUtil.IconType.Quality, mat.m_level);
      m_ui_container[trans]["level_desc"].text = DocmData.GetEscLabel(14, mat.m_level.ToString());
      m_ui_container[trans]["name_desc"].text = mat.m_name;
      m_ui_container[trans]["num_desc"].text = Util.LongValueToCommaString(mat.m_num);
      m_ui_container[trans]["tab_selected_bg"].active = mat.m_id == m_cur_select_mat_id;
      m_ui_container[trans]["tab_unselect_bg"].active = false;
    } else {
      m_ui_container[trans]["empty_mat_root"].SetTab();
    }
  }

  /// <summary>
  /// Shared by the soul and parts lists; both read m_soul_parts_mat_list, so each shows whatever
  /// the last soul or parts tab stored.
  /// </summary>
  private void SetSoulPartMatItem(Transform trans, int index) {
    if (index < m_soul_parts_mat_list.Count) {
      m_ui_container[trans]["mat_root"].SetTab();
      Matter mat = m_soul_parts_mat_list[index];
      m_ui_container[trans].transform.name = Util.AddParam(mat.m_id) + "soul_part_mat_item";
      m_ui_container[trans]["icon"].icon = mat.m_icon_name;
      m_ui_container[trans]["quality_icon"].icon = DataUtil.GetIconName((int)DataUtil.IconType.Quality, mat.m_level);
      m_ui_container[trans]["level_desc"].text = DocmData.GetEscLabel(14, mat.m_level.ToString());
      m_ui_container[trans]["name_desc"].text = mat.m_name;
      m_ui_container[trans]["num_desc"].text = Util.LongValueToCommaString(mat.m_num);
      m_ui_container[trans]["tab_selected_bg"].active = mat.m_id == m_cur_select_mat_id;
      m_ui_container[trans]["tab_unselect_bg"].active = false;
    } else {
      m_ui_container[trans]["empty_mat_root"].SetTab();
    }
  }
  #endregion


  #region crystal_suit
  /// <summary>
  /// Ignores its hashtable; shows the crystal tab group without the filter bar and highlights the
  /// suit button before building the suit list.
  /// </summary>
  public void view_crystal_suit_tab_btn(Hashtable hash_param) {
    m_ui_container["scroll_filter_root"].active = false;
    m_ui_container["crystal_tab_group"].active = true;
    m_ui_container["crystal_material_page"]["window_top_root"]["title"].text = DocmData.GetLabel(49562);
    m_ui_container["crystal_suit_group_btn"].SetButton();
    SetCrystalSuitTabStatus();
  }

  /// <summary>
  /// Builds one template name per row: the tip row first, then one suit row per suit, so 3 suits
  /// give 4 names. A null suit list leaves just the tip row.
  /// </summary>
  private void SetCrystalSuitTabStatus() {
    m_caystal_material_tab_group.SetTab("crystal_suit_tab_status");

    if (m_crystal_suit_list == null) {
      m_crystal_suit_list = CrystalSuitModel.GetCrystalSuits();
    }

    List<string> tip_name_list = new List<string>();
    tip_name_list.Add(Crystal_Suit_Tip_Item_Name);
    if (m_crystal_suit_list != null) {
      foreach (CrystalSuit _suit in m_crystal_suit_list) {
        tip_name_list.Add(Crystal_Suit_Item_Name);
      }
    }
    m_crystal_suit_list_panel_inst.SetItemListByMaxIdx(tip_name_list, true, false, null, true, false);
  }

  /// <summary>
  /// Row callback for the suit list. Index 0 is the tip row and is left as it is; index n fills
  /// suit n - 1, so index 3 shows the third suit. Indexes past the list leave the row untouched.
  /// </summary>
  private void SetCrystalSetItemValue(Transform trans, int index) {
    if (m_crystal_suit_list == null) {
      m_crystal_suit_list = CrystalSuitModel.GetCrystalSuits();
    }
    if (index == 0) {
      return;
    }
    int real_index = index - 1;
    if (m_crystal_suit_list != null && real_index < m_crystal_suit_list.Count) {
      CrystalSuit _equipment_suit = m_crystal_suit_list[real_index];
      m_ui_container[trans].transform.name = Util.AddParam(_equipment_suit.m_id) + Crystal_Suit_Item_Name;
      m_ui_container[trans]["name_desc"].text = _equipment_suit.m_name;
      UITransform crystal_root_widget = m_ui_container[trans]["crystal_list"];
      // Reads the first four required crystals, so each suit needs at least four entries in
      // m_required_crystals.
      for (int i = 0; i < 4; i++) {
        string name = "[" + i + "]crystal";
        IconCtrl.LoadIcon(crystal_root_widget[name]["icon"].transform, DataUtil.GetCrystalIconName(35, _equipment_suit.m_required_crystals[i], 6), false);
        IconCtrl.LoadIcon(crystal_root_widget[name]["quality_icon"].transform, DataUtil.GetIconName((int)DataUtil.IconType.Quality, 6), false);
        DocmBaseData.EquipmentCrystal equipmentCrystal = new DocmBaseData.EquipmentCrystal();
        // For an unknown crystal id, placeholder name and description text are filled in so the
        // row still shows a name.
        if (!DocmData.TryEquipmentCrystalById(_equipment_suit.m_required_crystals[i], ref equipmentCrystal)) {
          equipmentCrystal.name = "Crystal name : " + _equipment_suit.m_required_crystals[i].ToString() + " not exist";
          equipmentCrystal.desc = "Crystal desc : " + _equipment_suit.m_required_crystals[i].ToString() + " not exist";
        }
        crystal_root_widget[name]["name_desc"].text = equipmentCrystal.name;
      }

      // A locked suit shows its first requirement's value and research name in red, and needs at
      // least one entry in m_require_list; an unknown research gets a placeholder name. An
      // unlocked suit shows a fixed label in brown.
      if (_equipment_suit.locked) {
        DocmBaseData.Research _need_research = new DocmBaseData.Research();
        if (!DocmData.TryGetResearchById(_equipment_suit.m_require_list[0].m_id, ref _need_research)) {
          _need_research.name = "Research name not found: " + _equipment_suit.m_require_list[0].m_id;
        }
        string limit_desc = DocmData.GetEscLabel(49569, _equipment_suit.m_require_list[0].m_require + "&" + _need_research.name);
        m_ui_container[trans]["limit_desc"].text = limit_desc;
        m_ui_container[trans]["limit_desc"].labelStyle = LabelStyle.Red22N;
      } else {
        m_ui_container[trans]["limit_desc"].text = DocmData.GetLabel(49565);
        m_ui_container[trans]["limit_desc"].labelStyle = LabelStyle.Brown22N;
      }

      UITransform bg = m_ui_container[trans]["bg"];
      UITransform size_bound_widget = m_ui_container[trans]["size_bound_widget"];
      UITransform conentbg = m_ui_container[trans]["suit_boost"]["conent_bg"];
      GameObject boost_item = m_ui_container[trans]["suit_boost"]["boost_item"].gameObject;
      UITransform boost_item_root = m_ui_container[trans]["suit_boost"]["boost_item_root"];


      // The template stays hidden; only its clones are shown.
      boost_item.SetActive(false);

      m_ui_container[trans]["suit_boost"]["suit_name"].text = DocmData.GetEscLabel(49567, _equipment_suit.m_name);
      Transform last_trans = null;
      // Rows are reused, so buff rows from a previous fill are removed first; going from the last
      // child down keeps the remaining indexes valid while DestroyImmediate removes each one at
      // once.
      for (int i = boost_item_root.transform.childCount - 1; i >= 0; i--)
      {
        DestroyImmediate(boost_item_root.transform.GetChild(i).gameObject);
      }
      for (int j = 0, item_count = _equipment_suit.m_buff_list.Count; j < item_count; j++)
      {
        BuffReward buff = _equipment_suit.m_buff_list[j];
        // Each clone is named "[j]boost_item" so the container lookups below find it by that name.
        GameObject obj = Instantiate(boost_item, boost_item_root.transform) as GameObject;
        obj.SetActive(true);
        obj.name = "[" + j + "]boost_item";
        m_ui_container[trans]["suit_boost"][obj.name]["name_desc"].text = buff.m_name;
        m_ui_container[trans]["suit_boost"][obj.name]["num_desc"].text = DataUtil.GetBuffNumDesc(buff.m_id, buff.m_type, (int)buff.m_val);

        // Every clone after the first is linked to the previous one through
        // UiUtil.SetWidgetUpDown.
        if (last_trans != null) {
          UiUtil.SetWidgetUpDown(last_trans, m_ui_container[trans]["suit_boost"][obj.name].transform);
        }
        last_trans = m_ui_container[trans]["suit_boost"][obj.name].transform;
      }

      // Heights grow by 40 for each buff beyond the first: with 3 buffs the background and size
      // bound become 471 + 2 * 40 = 551 and the content background 58 + 2 * 40 = 138.
      float height = 471 + ((_equipment_suit.m_buff_list.Count - 1) * 40);
      bg.widget_size = new Vector2(bg.widget_size.x, height);
      size_bound_widget.widget_size = new Vector2(size_bound_widget.widget_size.x, height);
      height = 58 + ((_equipment_suit.m_buff_list.Count - 1) * 40);
      conentbg.widget_size = new Vector2(conentbg.widget_size.x, height);

    }

  }
  #endregion
}
