/*
 * Shows the flag change window: a horizontal list of flag icons, a large preview of the picked
 * flag, a gem figure, and tabs for edit rights and for the buy button. view_open builds one list
 * item per icon, names each with its index and flag id, and highlights the item whose id matches
 * the current flag. Clicks and swipes on the big icon go to the controller, which parses the item
 * name and calls back into view__d__d_flag_change_list_item or view_drag_big_icon. Both lead to
 * SetSelectedIcon, which moves the highlight, updates the preview and shows the buy button only
 * for a flag other than the current one. m_last_select_index and m_cur_display_idx carry the
 * selection between these calls.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class AllianceChangeFlagView : WindowBaseView
{
    /// <summary>
    /// Widget names passed to m_ui_container.Prepare in view_init before any of them is looked up.
    /// </summary>
    private static string[] needAddWidgetObj = new string[] 
    {
        "select_alliance_flag_sp",
        "gem_root",
        "gem_lb",
        "item_info",
        "own_num",
        "edit_tab_group",
        "can_edit_tab_root",
        "can_not_edit_root",
        "edit_btn_tab_group",
        "buy_use_status",
        "use_status",
        "flag_change_list_panel",
        "flag_change_list_root"
    };

    UIPlayTween play_tween;
    TabGroupGameobject m_edit_tab_group;
    TabGroupGameobject m_edit_btn_tab_group;

    InstantianObjList m_icon_list_obj = new InstantianObjList();
    List<SelectIconItem> m_icon_list;
    string m_icon_name_str = "flag_change_list_item";
    List<Transform> m_item_trans_list = new List<Transform>();

    /// <summary>
    /// m_last_select_index is the highlighted list item, m_cur_select_id is the flag id in use when
    /// the window opened, and m_cur_display_idx is the item the list previews.
    /// </summary>
    int m_last_select_index;
    int m_cur_select_id = -1;
    int m_cur_display_idx;

    public override void view_init(Hashtable map)
    {
        play_tween = m_trans.GetComponent<UIPlayTween>();
        m_ui_container.Prepare(needAddWidgetObj);

        m_edit_tab_group = m_ui_container["edit_tab_group"].transform.
                           GetComponent<TabGroupGameobject>();
        m_edit_btn_tab_group = m_ui_container["edit_btn_tab_group"].transform.
                               GetComponent<TabGroupGameobject>();
        // The icon list scrolls horizontally with 180 by 160 cells; no item callback is passed,
        // because view_open fills the items itself.
        m_icon_list_obj.Init(m_ui_container["flag_change_list_panel"].transform,
                             m_ui_container["flag_change_list_root"].transform,
                             null, 180f, 160f, 1000,
                             InstantianObjList.ScrollDirection.Horizontal, true);
        m_ui_container["AllianceChange_window_center"]["title_lb"].text =
            DocmData.GetLabel(28359);
    }

    public override IEnumerator view_open(Hashtable map)
    {
        Util.SetActive(m_trans, true);
        play_tween.Play(true);

        int gems = (int)map["gems"];
        m_icon_list = (List<SelectIconItem>)map["icon_list"];
        bool can_edit = (bool)map["can_edit"];

        if (can_edit)
        {
            // can_edit picks which of the two edit tab roots is shown.
            m_edit_tab_group.SetTab(m_ui_container["can_edit_tab_root"].transform);
        }
        else
        {
            m_edit_tab_group.SetTab(m_ui_container["can_not_edit_root"].transform);
        }

        // The preview starts on the current flag, so the buy button begins in its can-not-change
        // state.
        m_edit_btn_tab_group.SetTab(m_ui_container["can_not_change_status"].transform);

        m_ui_container["gem_lb"].text = gems.ToString();
        DataUtil.SetBtnInnerInfo(m_ui_container["gem_root"].transform);

        // The controller puts the alliance's current flag id under "select_idx", so this holds an
        // id, not a list index.
        m_cur_select_id = (int)map["select_idx"];
        m_ui_container["select_alliance_flag_sp"].icon = DataUtil.GetIconName(43, m_cur_select_id);

        // Makes one item per icon in m_item_trans_list, which SetIconItemValue and SetSelectedIcon
        // then index.
        m_icon_list_obj.GopInstantiate(m_icon_list.Count, ref m_item_trans_list);
        for (int i = 0; i < m_icon_list.Count; ++i)
        {
            SetIconItemValue(i);
        }

        SetBigIconDrag();

        // Scrolls to the item recorded by SetIconItemValue; if no icon matches the current id, the
        // index from an earlier open, or 0, is used.
        m_icon_list_obj.PreviewIndex(m_cur_display_idx);

        yield break;
    }

    public override IEnumerator view_close(Hashtable hash_param)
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

    IEnumerator view_topright_button(Hashtable hash_param)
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

    void SetIconItemValue(int idx)
    {
        Transform flag_item_trans = m_item_trans_list[idx];

        // For index 2 and flag id 7 the name is AddParam(2) + AddParam(7) +
        // "flag_change_list_item"; the controller reads these back as parameters 0 and 1.
        flag_item_trans.name = Util.AddParam(idx) + Util.AddParam(m_icon_list[idx].m_id) + m_icon_name_str;
        m_ui_container[flag_item_trans]["flag_icon"].icon = DataUtil.GetIconName(43, m_icon_list[idx].m_id);
        m_ui_container[flag_item_trans]["flag_icon"].limit_tex_size = 140f;

        // The item holding the current flag is highlighted, and its index becomes both the
        // selected index and the previewed index.
        if (m_icon_list[idx].m_id == m_cur_select_id)
        {
            m_last_select_index = idx;
            m_cur_display_idx = idx;
            m_ui_container[flag_item_trans]["select_flag_tab"].active = true;
            m_ui_container[flag_item_trans]["unselect_flag_tab"].active = false;
        }
        else
        {
            m_ui_container[flag_item_trans]["select_flag_tab"].active = false;
            m_ui_container[flag_item_trans]["unselect_flag_tab"].active = true;
        }
    }

    IEnumerator view__d__d_flag_change_list_item(Hashtable hash_param)
    {
        int cur_id = (int)hash_param["cur_id"];
        int cur_idx = (int)hash_param["cur_idx"];

        SetSelectedIcon(cur_id, cur_idx);

        yield return false;
    }

    void view_drag_big_icon(Hashtable hash_param)
    {
        int cur_id = (int)hash_param["cur_id"];
        int cur_idx = (int)hash_param["cur_idx"];

        SetSelectedIcon(cur_id, cur_idx);
        // Unlike a click, a swipe also scrolls the list so the newly picked item comes into view.
        m_icon_list_obj.PreviewIndex(m_cur_display_idx);
    }

    void SetSelectedIcon(int cur_id, int cur_idx)
    {
        // Clears the old highlight before setting the new one; when both indexes are the same, the
        // item ends highlighted.
        m_ui_container[m_item_trans_list[m_last_select_index]]["select_flag_tab"]
            .active = false;

        m_ui_container[m_item_trans_list[cur_idx]]["select_flag_tab"]
            .active = true;

        m_ui_container["select_alliance_flag_sp"].icon = DataUtil.GetIconName(43, cur_id);

        m_last_select_index = cur_idx;
        m_cur_display_idx = cur_idx;

        // Compares the picked flag id with the current flag id to decide whether the buy button is
        // shown.
        if (cur_id == m_cur_select_id)
        {
            m_edit_btn_tab_group.SetTab(m_ui_container["can_not_change_status"].transform);
        }
        else
        {
            m_edit_btn_tab_group.SetTab(m_ui_container["buy_use_status"].transform);
        }
    }

    void SetBigIconDrag()
    {
        AllianceFlagIconDrag icon_drag_script = m_ui_container["select_alliance_flag_sp"]
                                                .gameObject.GetComponent<AllianceFlagIconDrag>();

        // The drag component is added only if missing, so reopening reuses it; its callbacks are
        // set again on every open.
        if (icon_drag_script == null)
        {
            icon_drag_script = m_ui_container["select_alliance_flag_sp"].gameObject.AddComponent<AllianceFlagIconDrag>();
        }

        icon_drag_script.DragLeftCallback = BigIconDragLeft;
        icon_drag_script.DragRightCallback = BigIconDragRight;
        icon_drag_script.OnDragCallback = IconOnDrag;
    }

    void IconOnDrag(Vector2 delta)
    {
        Debug.Log("delta.x = " + delta.x + ",delta.y = " + delta.y);
        Transform trans = m_ui_container["select_alliance_flag_sp"].transform;

        Vector3 pos = trans.localPosition;
        pos = new Vector3(pos.x + delta.x, pos.y, pos.z);
    }


    /// <summary>
    /// A left swipe moves to the next item and stops at the last one. With 5 items and index 4
    /// shown, nothing happens.
    /// </summary>
    void BigIconDragLeft()
    {
        if (m_cur_display_idx == m_item_trans_list.Count - 1)
            return;

        // Sends the neighbouring item's transform as "button", so the controller can parse its
        // name just as it would for a click.
        Transform trans = m_ui_container[m_item_trans_list[m_cur_display_idx + 1]].transform;

        Hashtable hash = new Hashtable();
        hash.Add("button", trans);

        MsgManager.Broadcast(MsgHelper.Action("AllianceChangeFlag", "action_drag_big_icon"), hash);
    }

    void BigIconDragRight()
    {
        // A right swipe moves to the previous item and does nothing at index 0.
        if (m_cur_display_idx == 0)
            return;

        Transform trans = m_ui_container[m_item_trans_list[m_cur_display_idx - 1]].transform;

        Hashtable hash = new Hashtable();
        hash.Add("button", trans);

        MsgManager.Broadcast(MsgHelper.Action("AllianceChangeFlag", "action_drag_big_icon"), hash);
    }
}
