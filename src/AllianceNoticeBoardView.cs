/*
 * Shows a notice both in a scrolling label and in a text box, and offers an edit button only to
 * users allowed to change that kind of notice. Touching the text box moves the window by 200 and
 * lays the native editor over display_desc. Finishing input moves the window back to 0. Each text
 * change swaps the save and no-save buttons. The text box's collider stays disabled until
 * view_desc_edit_button switches to the edit tab.
 */
using UnityEngine;
using System.Collections;

public class AllianceNoticeBoardView : WindowBaseView
{
    private UIPlayTween m_play_tween;
    private CameraView m_camera_view;
    private int m_sid = 0;
    /// <summary>
    /// Notice text as shown at open; the save button appears only when the input differs from it.
    /// </summary>
    private string m_original_con = string.Empty;

    public override void view_init(Hashtable map)
    {
        m_play_tween = m_trans.GetComponent<UIPlayTween>();
        
        m_camera_view = new CameraView();
        m_camera_view.Init(m_ui_container["alliancenoticeboard_scroll_view"].transform, CameraView.ScrollDirection.Vertical);

        m_ui_container["itme_text_box"].inputCallBack = TextBoxInputCallback;
        m_ui_container["itme_text_box"].touchCallBack = TextBoxTouchCallback;
        m_ui_container["itme_text_box"].inputChange = TextBoxInputChangeCallback;
    }

    private void TextBoxInputCallback()
    {
        Util.ChangeWindowPos("AllianceNoticeBoard", 0, false);
        
    }

    private void TextBoxTouchCallback()
    {
        // Moves the window by an offset of 200 while the box is being edited; TextBoxInputCallback
        // restores offset 0.
        Util.ChangeWindowPos("AllianceNoticeBoard", 200, false);
        m_ui_container["itme_text_box"].nativeEdit.SetRectNative(m_ui_container["display_desc"].transform);
    }

    private void TextBoxInputChangeCallback()
    {
        var input_text = m_ui_container["itme_text_box"].input.value;

        // Example: with the notice "Hi", typing "Hi" or "   " shows the no-save button, and "Hi!"
        // shows the save button.
        if (input_text.Equals(m_original_con) || string.IsNullOrEmpty(input_text.Trim()))
        {
            m_ui_container["desc_save_button"].active = false;
            m_ui_container["desc_no_save_button"].active = true;
        }
        else
        {
            m_ui_container["desc_save_button"].active = true;
            m_ui_container["desc_no_save_button"].active = false;
        }
    }

    public override IEnumerator view_open(Hashtable map)
    {
        Util.SetActive(m_trans, true);
        
       
        if (m_play_tween != null)
        {
            m_play_tween.Play(true);
        }



        // Types 1 and 2 get the manor story title; every other type gets the announcement title.
        var type = (int)map["notice_board_type"];    // 0: 聯盟  1: 庄園  
        if (type == 1 || type == 2)
        {
            m_ui_container["window_title_desc"].text = DocmData.GetLabel(LABEL_ID.T_MANOR_STORY);
        }
        else
        {
            m_ui_container["window_title_desc"].text = DocmData.GetLabel(LABEL_ID.ANNOUNCEMENT);
        }

        // sid and notice are cast without checks; AllianceNoticeBoardCtl adds both keys before
        // every render from action_open.
        m_sid = (int)map["sid"];
        var notice = (string)map["notice"];

        m_ui_container["alliance_desc_lb"].text = notice;
        m_ui_container["itme_text_box"].input.value = notice;
        
        m_original_con = notice;
        //宣言編輯按鈕
        if ((AllianceModel.CanManageAlliance() && (ENNOTICEBOARD_TYPE)type == ENNOTICEBOARD_TYPE.JAPANESE) ||            //  聯盟盟主
            (m_sid == UserData.GetServerId() && (ManorModel.IsKing(UserData.GetUserId(), m_sid)) && (ENNOTICEBOARD_TYPE)type == ENNOTICEBOARD_TYPE.MANOR_STORY) ||     // 日本列島國王
            (m_sid == UserData.GetServerId() && SuperManorModel.IsSelfSuperKing() && (ENNOTICEBOARD_TYPE)type == ENNOTICEBOARD_TYPE.SUPER_MANOR_STORY))               // 超級列島之上
        {
            m_ui_container["basic_detail_btn"].active = true;
            SetDescEditBtnTab();
        }
        else
        {
            m_ui_container["basic_detail_btn"].active = false;
            // Without edit rights the input collider is disabled, so the text box cannot be
            // focused by touch.
            var input_collider = m_ui_container["itme_text_box"].gameObject.GetComponent<BoxCollider>();
            input_collider.enabled = false;
        }


        //滑到最上層
        m_camera_view.UpdateView(true, false, true);
        yield break;
    }

    public override IEnumerator view_close(Hashtable map)
    {
        if (m_play_tween != null)
        {
            m_play_tween.Play(false);
        }
        
        yield break;
    }

    private void SetDescEditBtnTab()
    {
        m_ui_container["desc_edit_button"].SetTab();
        var input_collider = m_ui_container["itme_text_box"].gameObject.GetComponent<BoxCollider>();
        input_collider.enabled = false;
    }

    private void SetEditPartentTab()
    {
        // Entering edit mode enables the input and starts with the no-save button, the same state
        // TextBoxInputChangeCallback sets for unchanged text.
        m_ui_container["edit_partent"].SetTab();
        var input_collider = m_ui_container["itme_text_box"].gameObject.GetComponent<BoxCollider>();
        input_collider.enabled = true;
        m_ui_container["desc_save_button"].active = false;
        m_ui_container["desc_no_save_button"].active = true;
    }
    private void view_desc_edit_button(Hashtable map)
    {
        SetEditPartentTab();
        // Invokes the input's click handler directly to open it for typing as soon as the collider
        // is enabled.
        m_ui_container["itme_text_box"].input.OnClick();
    }

   private void view_desc_save_button(Hashtable map) 
   { 

   }
   private void view_desc_cancel_button(Hashtable map) 
   { 
    

   }
}
