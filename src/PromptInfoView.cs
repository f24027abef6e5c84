/*
 * Shows the generic prompt dialog from parameters prepared by PromptInfoCtl. view_init registers
 * seven button layouts in one TabGroup. On open, the title and content are written, and
 * prompt_type picks exactly one layout. Types 1 and 2 use single buttons, 3 to 6 use blue or red
 * suggest pairs, and 7 uses a red/green pair with a gem price. Each layout receives only the
 * button labels that are non-empty. Only type 2 shows the close button.
 */
using System.Collections;
using UnityEngine;

public class PromptInfoView : WindowBaseView
{
    private static string[] needAddWidgetObj = new string[]
    {
        "prompt_info_page", "button_tab_group",
        "one_blue_tab_status", "blue_suggest_ok_tab_status", "blue_suggest_cancel_tab_status",
        "red_suggest_ok_tab_status", "red_suggest_cancel_tab_status", "red_green_tab_status"
    };

    UIPlayTween m_play_tween;

    /// <summary>
    /// SetTab shows one of these layouts by name.
    /// </summary>
    TabGroup m_button_tab_group = new TabGroup();

    public override void view_init(Hashtable hash_param)
    {
        base.view_init(hash_param);
        m_ui_container.Prepare(needAddWidgetObj);

        m_play_tween = m_trans.GetComponent<UIPlayTween>();
        m_play_tween.tweenTarget = m_trans.gameObject;
        m_button_tab_group.AddTab(m_ui_container["button_tab_group"]["one_blue_tab_status"].transform);
        m_button_tab_group.AddTab(m_ui_container["button_tab_group"]["one_green_tab_status"].transform);
        m_button_tab_group.AddTab(m_ui_container["button_tab_group"]["blue_suggest_ok_tab_status"].transform);
        m_button_tab_group.AddTab(m_ui_container["button_tab_group"]["blue_suggest_cancel_tab_status"].transform);
        m_button_tab_group.AddTab(m_ui_container["button_tab_group"]["red_suggest_ok_tab_status"].transform);
        m_button_tab_group.AddTab(m_ui_container["button_tab_group"]["red_suggest_cancel_tab_status"].transform);
        m_button_tab_group.AddTab(m_ui_container["button_tab_group"]["red_green_tab_status"].transform);
    }

    // 打开页面
    public override IEnumerator view_open(Hashtable hash_param)
    {
        UiUtil.SetClickable(m_trans, true);
        m_ui_container[m_trans].active = true;
        m_play_tween.Play(true);
        SetPromptInfoPage(hash_param);
        yield break;
    }

    // 关闭弹窗
    public override IEnumerator view_close(Hashtable hash_param)
    {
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

    /// <summary>
    /// 设置任务信息页面
    /// </summary>
    /// <param name="hash_param"></param>
    void SetPromptInfoPage(Hashtable hash_param)
    {
        // Clears any pending invoke of UpdatePromptInfoPage on this component before the page is
        // filled.
        CancelInvoke("UpdatePromptInfoPage");
        string title_desc = (string)hash_param["title_desc"];
        m_ui_container["pop_window_frame"]["window_title_desc"].text = title_desc;
        SetBaseInfoRoot(hash_param);
    }

    void UpdatePromptInfoPage()
    {
        if (!m_ui_container["prompt_info_page"].active)
        {
            CancelInvoke("UpdatePromptInfoPage");
            return;
        }
    }

    void SetBaseInfoRoot(Hashtable hash_param)
    {
        string content_desc = (string)hash_param["content_desc"];
        m_ui_container["base_info_root"]["info_desc"].text = content_desc;
        // Hidden by default; only the type 2 branch turns it back on.
        m_ui_container["close_btn"].active = false;

        // Unboxing needs an int; PromptInfoCtl always adds "prompt_type" as int.
        int prompt_type = (int)hash_param["prompt_type"];
        if (prompt_type == 1)
        {
            m_button_tab_group.SetTab("one_blue_tab_status");
            string center_lb = (string)hash_param["center_lb"];
            // An empty label keeps whatever text the button already has.
            if (!string.IsNullOrEmpty(center_lb))
            {
                m_ui_container["one_blue_tab_status"]["center_btn"].text = center_lb;
            }
        }
        else if (prompt_type == 2)
        {
            m_ui_container["close_btn"].active = true;
            m_button_tab_group.SetTab("one_green_tab_status");
            string center_lb = (string)hash_param["center_lb"];
            if (!string.IsNullOrEmpty(center_lb))
            {
                m_ui_container["one_green_tab_status"]["buy_btn"].text = center_lb;
            }

            // Type 2 writes the plain ToString of the cost, while type 7 uses the comma formatter.
            int cost_gems = (int)hash_param["cost_gems"];
            m_ui_container["gem_num_lb"].text = cost_gems.ToString();
        }
        else if (prompt_type == 3)
        {
            // Type 3 uses the blue pair with the suggested ok button; type 4 uses the blue pair
            // with the suggested cancel button.
            m_button_tab_group.SetTab("blue_suggest_ok_tab_status");
            string left_lb = (string)hash_param["left_lb"];
            if (!string.IsNullOrEmpty(left_lb))
            {
                m_ui_container["blue_suggest_ok_tab_status"]["left_btn"].text = left_lb;
            }
            string right_lb = (string)hash_param["right_lb"];
            if (!string.IsNullOrEmpty(right_lb))
            {
                m_ui_container["blue_suggest_ok_tab_status"]["right_btn"].text = right_lb;
            }
        }
        else if (prompt_type == 4)
        {
            m_button_tab_group.SetTab("blue_suggest_cancel_tab_status");
            string left_lb = (string)hash_param["left_lb"];
            if (!string.IsNullOrEmpty(left_lb))
            {
                m_ui_container["blue_suggest_cancel_tab_status"]["left_btn"].text = left_lb;
            }
            string right_lb = (string)hash_param["right_lb"];
            if (!string.IsNullOrEmpty(right_lb))
            {
                m_ui_container["blue_suggest_cancel_tab_status"]["right_btn"].text = right_lb;
            }
        }
        else if (prompt_type == 5)
        {
            // Types 5 and 6 are the red counterparts of types 3 and 4.
            m_button_tab_group.SetTab("red_suggest_ok_tab_status");
            string left_lb = (string)hash_param["left_lb"];
            if (!string.IsNullOrEmpty(left_lb))
            {
                m_ui_container["red_suggest_ok_tab_status"]["left_btn"].text = left_lb;
            }
            string right_lb = (string)hash_param["right_lb"];
            if (!string.IsNullOrEmpty(right_lb))
            {
                m_ui_container["red_suggest_ok_tab_status"]["right_btn"].text = right_lb;
            }
        }
        else if (prompt_type == 6)
        {
            m_button_tab_group.SetTab("red_suggest_cancel_tab_status");
            string left_lb = (string)hash_param["left_lb"];
            if (!string.IsNullOrEmpty(left_lb))
            {
                m_ui_container["red_suggest_cancel_tab_status"]["left_btn"].text = left_lb;
            }
            string right_lb = (string)hash_param["right_lb"];
            if (!string.IsNullOrEmpty(right_lb))
            {
                m_ui_container["red_suggest_cancel_tab_status"]["right_btn"].text = right_lb;
            }
        }
        else if (prompt_type == 7)
        {
            // Type 7 labels left_cancel_btn and right_green_buy_btn, which PromptInfoCtl handles
            // through action_left_cancel_btn and action_right_green_buy_btn.
            m_button_tab_group.SetTab("red_green_tab_status");
            string left_lb = (string)hash_param["left_lb"];
            if (!string.IsNullOrEmpty(left_lb))
            {
                m_ui_container["red_green_tab_status"]["left_cancel_btn"].text = left_lb;
            }
            string right_lb = (string)hash_param["right_lb"];
            int cost_gems = (int)hash_param["cost_gems"];
            // The gem number is written only together with a non-empty right label; with an empty
            // label the existing gem text stays.
            if (!string.IsNullOrEmpty(right_lb))
            {
                m_ui_container["red_green_tab_status"]["right_green_buy_btn"]["lb"].text = right_lb;
                m_ui_container["red_green_tab_status"]["right_green_buy_btn"]["gem_num"].text = Util.LongValueToCommaString(cost_gems);
            }
        }
    }
}
