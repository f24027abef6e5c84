/*
 * Shows the post-notice input. view_init wires the text box's change, touch and input callbacks
 * and takes its character limit. view_open clears the text, focuses the input and shows the
 * disabled send button. InputChange keeps the send / not_send buttons and the "count/limit"
 * counter in step with the label text. Touching the box moves the window by 200 and places the
 * native edit rect over desc_widget; finishing input moves the window back to 0.
 */
using System.Collections;
using UnityEngine;

// 发布公告
public class PostNoticeView : WindowBaseView
{
    /// <summary>
    /// Set in view_init from the input's characterLimit, so the counter's limit always matches the
    /// input field's own limit.
    /// </summary>
    private int MAX_CONTENT_NUM;
    private static string[] needAddWidgetObj = new string[] { "root_page" };
    UIPlayTween m_play_tween;
    private CameraView m_alliancedescription_scroll_view = new CameraView();
    public override void view_init(Hashtable hash_param)
    {
        base.view_init(hash_param);
        m_ui_container.Prepare(needAddWidgetObj);

        m_play_tween = m_trans.GetComponent<UIPlayTween>();
        m_play_tween.tweenTarget = m_trans.gameObject;

        m_alliancedescription_scroll_view.Init(m_ui_container["alliancedescription_scroll_view"].transform, CameraView.ScrollDirection.Vertical);
        // These callbacks connect the text box to InputChange, TouchCalllBack and InputCalllBack
        // below.
        m_ui_container["alliancedescription_scroll_view"]["text_box"].inputChange = InputChange;
        m_ui_container["alliancedescription_scroll_view"]["text_box"].touchCallBack = TouchCalllBack;
        m_ui_container["alliancedescription_scroll_view"]["text_box"].inputCallBack = InputCalllBack;
        MAX_CONTENT_NUM = m_ui_container["alliancedescription_scroll_view"]["text_box"].input.characterLimit;
    }
    
    // 打开页面
    public override IEnumerator view_open(Hashtable hash_param)
    {
        UiUtil.SetClickable(m_trans, true);
        m_ui_container[m_trans].active = true;
        m_play_tween.Play(true);
        // The text is cleared before the box is focused, so each open starts with an empty notice.
        SetRootPage(hash_param);
        //与客户逻辑不同 自动获得焦点并可输入
        UICamera.selectedObject = m_ui_container["alliancedescription_scroll_view"]["text_box"].gameObject;
        m_ui_container["alliancedescription_scroll_view"]["text_box"].input.OnClick();
        // Forces the disabled-send state after focusing, which matches the empty text SetRootPage
        // just set.
        m_ui_container["send_btn"].active = false;
        m_ui_container["not_send_btn"].active = true;
        yield break;
    }

    // 关闭弹窗
    public override IEnumerator view_close(Hashtable hash_param)
    {
        BoxCollider box = UiUtil.SetClickable(transform, false);
        if (box != null)
        {
            box.enabled = true;
        }
        // Without a tween the window is hidden at once instead of animating out.
        if (m_play_tween != null)
        {
            m_play_tween.Play(false);
        }
        else
        {
            m_ui_container[m_trans].active = false;
        }
        yield break;
    }

    // 初始化面板
    void SetRootPage(Hashtable hash_param)
    {
        m_ui_container["alliancedescription_scroll_view"]["text_box"].input.value = string.Empty;
        m_ui_container["alliancedescription_scroll_view"]["alliance_desc"].text = string.Empty;
        // Recomputes buttons and counter right after clearing, so they show the empty state, e.g.
        // "0/100" with a limit of 100.
        InputChange();
        m_alliancedescription_scroll_view.UpdateView(true, false);
    }

    void InputChange()
    {
        // Button state and counter follow the alliance_desc label's text, not the input's value.
        string input_desc = m_ui_container["alliancedescription_scroll_view"]["alliance_desc"].text;
        if (string.IsNullOrEmpty(input_desc))
        {
            m_ui_container["send_btn"].active = false;
            m_ui_container["not_send_btn"].active = true;
        }
        else
        {
            m_ui_container["send_btn"].active = true;
            m_ui_container["not_send_btn"].active = false;
        }
        int desc_num = input_desc.Length;
        string num_desc;
        // At or above the limit the count gets an extra colour 2 inside the colour 3 string. With
        // a limit of 100, "100/100" has its "100" recoloured, while "12/100" is coloured 3
        // throughout.
        if (desc_num >= MAX_CONTENT_NUM)
        {
            num_desc = UiUtil.InsertColorForString(3, UiUtil.InsertColorForString(2, desc_num.ToString()) + "/" + MAX_CONTENT_NUM);
        }
        else
        {
            num_desc = UiUtil.InsertColorForString(3, desc_num + "/" + MAX_CONTENT_NUM);
        }
        m_ui_container["bg_root"]["text_desc"].text = num_desc;
    }

    void TouchCalllBack()
    {
        // Moves the window by 200 while editing and aligns the native edit box with desc_widget's
        // rect.
        Util.ChangeWindowPos("PostNotice", 200, false);
        m_ui_container["alliancedescription_scroll_view"]["text_box"].nativeEdit.SetRectNative(m_ui_container["desc_widget"].transform);
    }

    void InputCalllBack()
    {
        // Returns the window to offset 0 when input finishes.
        Util.ChangeWindowPos("PostNotice", 0, false);
    }
}
