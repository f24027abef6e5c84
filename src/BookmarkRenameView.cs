/*
 * Shows a dialog for creating or editing a bookmark's name and group type. view_open reads the
 * bookmark, province and create flag from the map and snapshots the original name and type, and
 * refresh then fills the labels and highlights the matching type button. Typing and the three type
 * buttons write into m_bookmark and call SetBtnStatus. In edit mode, SetBtnStatus shows the
 * confirm button only while the name or type differs from the snapshot. Confirm broadcasts
 * BookmarkRename action_confirm with the bookmark.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BookmarkRenameView : WindowBaseView
{
    private UIPlayTween play_tween;

    private BookmarkBrief m_bookmark = new BookmarkBrief();
    private string m_province = string.Empty;
    private bool m_is_create;

    /// <summary>
    /// Snapshot of the name at open time; HasChange compares the live name against it.
    /// </summary>
    private string m_original_name;
    private int m_original_type = 0;

    /// <summary>
    /// Holds the friend, favourite and enemy buttons in that order; ClickOnObject highlights one of
    /// them.
    /// </summary>
    private ButtonGroup m_type_btn_group = new ButtonGroup();

    public BookmarkRenameView()
    {
    }

    public override void view_init(Hashtable map)
    {
        m_ui_container.Prepare(new string[]{
            "win_title_lb",//--书签编辑。创建书签
            "desc_lb",//--{0}号地区的{1},{2}
            "input_bar",
            "input_lb",
            "sel_friend_group_btn",//--友方按钮
            "sel_favourite_group_btn",
            "sel_enemy_group_btn",//--敌方按钮
            "confirm_btn"});//--确认按钮。

        m_type_btn_group.InitGroup(UiUtil.StaticColor.White, UiUtil.StaticColor.White);
        m_type_btn_group.AddButtonInGroup(m_ui_container["sel_friend_group_btn"].transform);
        m_type_btn_group.AddButtonInGroup(m_ui_container["sel_favourite_group_btn"].transform);
        m_type_btn_group.AddButtonInGroup(m_ui_container["sel_enemy_group_btn"].transform);

        // Each edit in the input bar reaches InputChangeCallBack, which keeps m_bookmark.m_name in
        // step and re-evaluates the confirm button.
        m_ui_container["input_bar"].inputChange = InputChangeCallBack;

        play_tween = m_trans.GetComponent<UIPlayTween>();
    }

    public override IEnumerator view_open(Hashtable map)
    {
        Util.SetActive(m_trans, true);
        if (play_tween != null)
        {
            play_tween.Play(true);
        }

        m_bookmark = (BookmarkBrief)map["bookmark"];
        m_province = (string)map["province"];
        m_is_create = (bool)map["is_create"];

        // The snapshot has to be taken before refresh, because refresh ends in SetBtnStatus, which
        // compares the bookmark against these originals.
        m_original_name = m_bookmark.m_name;
        m_original_type = m_bookmark.m_type;

        refresh();

        yield return false;
    }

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

        yield return false;
    }

    public IEnumerator view_sel_friend_group_btn(Hashtable map)
    {
        // Type 2 belongs to the friend button, 1 to favourite and 3 to enemy; refresh uses the
        // same mapping.
        m_bookmark.m_type = 2;
        m_type_btn_group.ClickOnObject(m_ui_container["sel_friend_group_btn"].transform);
        SetBtnStatus();
        yield return null;
    }
    public IEnumerator view_sel_favourite_group_btn(Hashtable map)
    {
        m_bookmark.m_type = 1;
        m_type_btn_group.ClickOnObject(m_ui_container["sel_favourite_group_btn"].transform);
        SetBtnStatus();
        yield return null;
    }
    public IEnumerator view_sel_enemy_group_btn(Hashtable map)
    {
        m_bookmark.m_type = 3;
        m_type_btn_group.ClickOnObject(m_ui_container["sel_enemy_group_btn"].transform);
        SetBtnStatus();
        yield return null;
    }

    public IEnumerator view_confirm_btn(Hashtable map)
    {
        // The submitted name comes from the map's input_value rather than from the name kept by
        // InputChangeCallBack.
        m_bookmark.m_name = (string)map["input_value"];
        Hashtable param = new Hashtable();
        param.Add("bookmark", m_bookmark);
        yield return MsgManager.Broadcast(MsgHelper.Action("BookmarkRename", "action_confirm"), param);
    }

    #region User method

    private void refresh()
    {
        m_ui_container["sel_friend_group_btn"]["icon"].icon = DataUtil.GetIconName(ICON_TYPE.BOOKMARK_SELECTED, 2);
        m_ui_container["sel_enemy_group_btn"]["icon"].icon = DataUtil.GetIconName(ICON_TYPE.BOOKMARK_SELECTED, 3);
        m_ui_container["sel_favourite_group_btn"]["icon"].icon = DataUtil.GetIconName(ICON_TYPE.BOOKMARK_SELECTED, 1);

        if (m_is_create)
        {
            m_ui_container["win_title_lb"].text = DocmData.GetLabel(35011);
        }
        else
        {
            m_ui_container["win_title_lb"].text = DocmData.GetLabel(35015);
        }
        m_ui_container["desc_lb"].text = DocmData.GetEscLabel(60020, m_bookmark.m_sid + "&" + m_bookmark.m_coord.m_x + "&" + m_bookmark.m_coord.m_y);
        m_ui_container["input_bar"].input.value = m_bookmark.m_name;
        m_ui_container["input_lb"].text = m_bookmark.m_name;
        // An unknown type highlights the favourite button but leaves m_type as it is. For example,
        // a bookmark of type 0 shows favourite selected and still counts as unchanged.
        switch (m_bookmark.m_type)
        {
            case 2:
                {
                    m_type_btn_group.ClickOnObject(m_ui_container["sel_friend_group_btn"].transform);
                    break;
                }
            case 1:
                {
                    m_type_btn_group.ClickOnObject(m_ui_container["sel_favourite_group_btn"].transform);
                    break;
                }
            case 3:
                {
                    m_type_btn_group.ClickOnObject(m_ui_container["sel_enemy_group_btn"].transform);
                    break;
                }
            default:
                {
                    m_type_btn_group.ClickOnObject(m_ui_container["sel_favourite_group_btn"].transform);
                    break;
                }
        }
        // The confirm and no_confirm buttons get the same caption, so the label stays the same
        // whichever of the two SetBtnStatus shows.
        if (m_is_create)
        {
            m_ui_container["confirm_btn"].text = DocmData.GetLabel(59);
            m_ui_container["no_confirm_btn"].text = DocmData.GetLabel(59);
        }
        else
        {
            m_ui_container["confirm_btn"].text = DocmData.GetLabel(35014);
            m_ui_container["no_confirm_btn"].text = DocmData.GetLabel(35014);
        }
        SetBtnStatus();
    }

    private void InputChangeCallBack()
    {
        m_bookmark.m_name = m_ui_container["input_bar"].input.value;
        SetBtnStatus();
    }

    private bool HasChange()
    {
        // Both fields must match to count as unchanged. Renaming "A" to "B" and back to "A"
        // returns false again.
        if (m_bookmark.m_name == m_original_name && m_bookmark.m_type == m_original_type)
        {
            return false;
        }
        return true;
    }

    private void SetBtnStatus()
    {
        // In create mode confirm is always offered; when editing, it appears only after a real
        // change.
        if (m_is_create || HasChange())
        {
            m_ui_container["confirm_btn"].active = true;
            m_ui_container["no_confirm_btn"].active = false;
        }
        else
        {
            m_ui_container["confirm_btn"].active = false;
            m_ui_container["no_confirm_btn"].active = true;
        }

    }


    #endregion
}
