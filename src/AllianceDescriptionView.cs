/*
 * Renders the alliance description. On open it fills the display label, the description label and
 * the text box with the stored text. For players who can manage the alliance it shows the edit
 * button, but the text box stays untouchable until edit is pressed. Edit switches to the editing
 * tab, enables the text box collider and focuses the box. While typing, the change callback trims
 * the text to a line limit. The touch and input callbacks shift the window and place the native
 * editor over the displayed text.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AllianceDescriptionView : WindowBaseView
{
    private UIPlayTween   m_play_tween;
    private CameraView    m_camera_view;
    private UIInput       m_input;
    /// <summary>
    /// SEND_MAX_CHAR starts at 200 but is replaced at init by the text box's own character limit.
    /// </summary>
    int SEND_MAX_LINE = 15;     //最大行数
    int SEND_MAX_CHAR = 200;    //最大字数
    public override void view_init(Hashtable map)
    {
        m_play_tween = m_trans.GetComponent<UIPlayTween>();
        m_camera_view = new CameraView();
        m_camera_view.Init(m_ui_container["alliancedescription_scroll_view"].transform, CameraView.ScrollDirection.Vertical);
        m_ui_container["text_box"].inputCallBack = TextBoxInputCallback;
        m_ui_container["text_box"].touchCallBack = TextBoxTouchCallback;
        m_ui_container["text_box"].inputChange = TextBoxChangeCallback;
        // Copies the input's own limit so both checks use the same number.
        SEND_MAX_CHAR = m_ui_container["text_box"].input.characterLimit;
    }

    void TextBoxInputCallback()
    {
        Util.ChangeWindowPos("AllianceDescription", 0);
    }

    void TextBoxTouchCallback()
    {
		Util.ChangeWindowPos("AllianceDescription", 150);
        m_ui_container["text_box"].nativeEdit.SetRectNative(m_ui_container["display_desc"].transform);
    }

    void TextBoxChangeCallback()
    {
        CheckInputValueRows();
    }

    void CheckInputValueRows()
    {
        string str = m_ui_container["text_box"].input.value;
        // Counts lines by splitting on '\n'. Text with 15 or more lines is cut back to its first
        // 15; for example, 16 lines become 15, and exactly 15 are rewritten unchanged.
        string[] arr = str.Split(new char[] {'\n'});
        if (arr.Length >= SEND_MAX_LINE)
        {
            m_ui_container["text_box"].input.value = LimitText(arr);
            m_ui_container["text_box"].input.label.text = LimitText(arr);
        }
    }

    void CheckInputLimitChar()
    {
        string str = m_ui_container["text_box"].input.value;
        if (str.Length > SEND_MAX_CHAR)
        {
            str = str.Substring(0, SEND_MAX_CHAR);
            m_ui_container["text_box"].input.value = str;
        }
    }

    string LimitText(string[] arr)
    {
        string rt = string.Empty;
        // Rejoins the first SEND_MAX_LINE pieces with '\n'. The caller uses it only when the array
        // has at least that many pieces, so each index is in range.
        for (int i = 0; i < SEND_MAX_LINE; ++i)
        {
            if (i == 0)
            {
                rt += arr[i];
            }
            else
            {
                rt += "\n" + arr[i];
            }
        }
        return rt;
    }

    public override IEnumerator view_open(Hashtable map)
    {
        Util.SetActive(m_trans, true);
        if (m_play_tween != null)
        {
            m_play_tween.Play(true);
        }

        AllianceDetail detail = (AllianceDetail)map["alliance_detail"];

        m_ui_container["display_desc"].text = detail.m_desc;
        m_ui_container["alliance_desc_lb"].text = detail.m_desc;
        m_ui_container["text_box"].input.value = detail.m_desc;

        // Non-managers get no edit button and a disabled text box collider, so the box cannot be
        // tapped into. Managers also start with it disabled until edit mode.
        if (AllianceModel.CanManageAlliance() == true)
        {
            m_ui_container["basic_detail_btn"].active = true;
            SetDescEditBtnTab();
        }
        else
        {
            m_ui_container["basic_detail_btn"].active = false;
            BoxCollider box_collider = m_ui_container["text_box"].gameObject.GetComponent<BoxCollider>();
            box_collider.enabled = false;
        }
        // Updates the scroll view after the labels have been given the new text.
        m_camera_view.UpdateView(true);
        yield break;
    }

    void SetDescEditBtnTab()
    {
        m_ui_container["desc_edit_btn"].SetTab();
        BoxCollider box_collider = m_ui_container["text_box"].gameObject.GetComponent<BoxCollider>();
        box_collider.enabled = false;
    }

    void SetEditPartentTab()
    {
        m_ui_container["edit_partent"].SetTab();
        BoxCollider box_collider = m_ui_container["text_box"].gameObject.GetComponent<BoxCollider>();
        box_collider.enabled = true;
    }

    public override IEnumerator view_close(Hashtable map)
    {
        if (m_play_tween != null)
        {
            m_play_tween.Play(false);
        }
        
        yield break;
    }

    void view_desc_edit_btn(Hashtable map)
    {
        SetEditPartentTab();
        // Opens the text box for typing right after the edit tab has enabled its collider.
        m_ui_container["text_box"].input.OnClick();
    }

    void view_desc_save_button(Hashtable map)
    {

    }

    void view_desc_cancel_button(Hashtable map)
    {

    }
}
