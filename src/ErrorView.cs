using System.Collections;
using UnityEngine;

/// <summary>
/// View of the Error window, the message box of every part: its title ("err_title", else label
/// 124) and "content", with the OK button alone, or OK and Cancel for a question
/// (ERROR_STATUS_TYPE.CONFIRM_OK_OR_CANCEL or ERROR_BUTTON_NUM.WITH_TWO_BUTTON), whose labels
/// "right_btn_lb" and "left_btn_lb" name when given.
/// </summary>
public class ErrorView : WindowBaseView
{
    private TabGroup m_button_tab_group = new TabGroup();

    public override void view_init(Hashtable map)
    {
        base.view_init(map);
        m_ui_container.Prepare(new string[] { "title_lb", "content_lb", "one_button_status", "two_button_status" });
        m_button_tab_group.AddTab(m_ui_container["one_button_status"].transform);
        m_button_tab_group.AddTab(m_ui_container["two_button_status"].transform);
    }

    public override IEnumerator view_open(Hashtable map)
    {
        m_ui_container[m_trans].active = true;
        m_ui_container["title_lb"].text = map.ContainsKey("err_title") ? (string)map["err_title"] : DocmData.GetLabel(124);
        m_ui_container["content_lb"].text = (string)map["content"];

        bool is_question = (map.ContainsKey("status") && (int)map["status"] == (int)ERROR_STATUS_TYPE.CONFIRM_OK_OR_CANCEL)
            || (map.ContainsKey("button_num") && (int)map["button_num"] == (int)ERROR_BUTTON_NUM.WITH_TWO_BUTTON);
        m_button_tab_group.SetTab(m_ui_container[is_question ? "two_button_status" : "one_button_status"].transform);
        if (map.ContainsKey("right_btn_lb"))
        {
            m_ui_container["two_button_status"]["ok_btn"]["btn_lb"].text = (string)map["right_btn_lb"];
        }
        if (map.ContainsKey("left_btn_lb"))
        {
            m_ui_container["two_button_status"]["cancel_btn"]["btn_lb"].text = (string)map["left_btn_lb"];
        }
        yield break;
    }
}
