/*
 * Renders the rename window. On open it plays the show tween and, based on the status number,
 * broadcasts back to the controller for the name or nick name page; that page render then fills
 * its tab with the current value, the price and an icon. Typing into either input fires HandleName
 * or HandleNickName. These switch the page between its can-change and can-not-change tabs by
 * comparing the input with m_notice, the current value kept from the last page render. The nick
 * name handler also forces the input to upper case as the user types.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AllianceChangeNameView : WindowBaseView
{
    private UIPlayTween play_tween;
    /// <summary>
    /// Holds the current name or nick name from the most recent page render. Both input handlers
    /// compare against it, and it stays empty until a page view has run.
    /// </summary>
    private string m_notice = string.Empty;
    public override void view_init(Hashtable map)
    {
        play_tween = m_trans.GetComponent<UIPlayTween>();
        // Input callbacks are wired once at init and stay attached for every later open.
        m_ui_container["change_nick_name_page"]["change_nick_name_input"].inputChange = HandleNickName;
        m_ui_container["change_name_page"]["change_name_input"].inputChange = HandleName;
    }

    public override IEnumerator view_open(Hashtable map)
    {
        Util.SetActive(m_trans, true);
        play_tween.Play(true);
        // Status 0 asks for the name page and 1 for the nick name page. Any other value shows the
        // window with no page filled in.
        int status = (int)map["status"];
        switch (status)
        {
            case 0:
                MsgManager.Broadcast("AllianceChangeName:action_change_name_page", new Hashtable());
                break;
            case 1:
                MsgManager.Broadcast("AllianceChangeName:action_change_nick_name_page", new Hashtable());
                break;
            default:
                break;
        }

        yield break;
    }

    /// <summary>
    /// Without a tween, the window object is hidden directly instead of animated out.
    /// </summary>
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

    IEnumerator view_change_name_page(Hashtable map)
    {
        int nGem = (int)map["price"];
        m_notice = (string)map["notice"];
        // The page tab is selected and then its can-not-change tab, so the page starts in the
        // state that matches an input pre-filled with the unchanged name.
        m_ui_container["change_name_page"].SetTab();
        // Focuses the input before its value is set to the current name.
        m_ui_container["change_name_page"]["change_name_input"].input.OnClick();
        m_ui_container["change_name_page"]["can_not_change_status"].SetTab();
        m_ui_container["change_name_page"]["change_name_input"].input.value = m_notice;
        m_ui_container["change_name_page"]["change_name_label"].text = m_notice;
        m_ui_container["change_name_page"]["gem_lb"].text = nGem.ToString();
        m_ui_container["change_name_page"]["frame_front_bg_root"].icon = DataUtil.GetIconName(ICON_TYPE.ICON_BG, 32);
        Transform nTransform = m_ui_container["change_name_page"]["change_name_gem"].transform;
        DataUtil.SetBtnInnerInfo(nTransform);
        yield break;
    }

    IEnumerator view_change_nick_name_page(Hashtable map)
    {
        int nGem = (int)map["price"];
        m_notice = (string)map["notice"];
        m_ui_container["change_nick_name_page"].SetTab();
        m_ui_container["change_nick_name_page"]["change_nick_name_input"].input.OnClick();
        m_ui_container["change_nick_name_page"]["can_not_change_status"].SetTab();
        m_ui_container["change_nick_name_page"]["change_nick_name_input"].input.value = m_notice;
        m_ui_container["change_nick_name_page"]["change_nick_name_label"].text = m_notice;
        m_ui_container["change_nick_name_page"]["gem_lb"].text = nGem.ToString();
        m_ui_container["change_name_page"]["frame_front_bg_root"].icon = DataUtil.GetIconName(ICON_TYPE.ICON_BG, 32);
        Transform nTransform = m_ui_container["change_nick_name_page"]["change_nick_name_gem"].transform;
        DataUtil.SetBtnInnerInfo(nTransform);
        yield break;
    }

    void HandleName()
    {
        string name = m_ui_container["change_name_page"]["change_name_input"].input.value;
        // Empty text and text equal to the current name both count as unchanged. For example,
        // typing "Wolves" over a current name "Wolves" keeps the can-not-change tab.
        bool hasEmpty = (name == m_notice || string.IsNullOrEmpty(name)) ? true : false;
        if (hasEmpty == true)
        {
            m_ui_container["change_name_page"]["can_not_change_status"].SetTab();
        }
        else
        {
            m_ui_container["change_name_page"]["can_change_status"].SetTab();
        }
    }

    void HandleNickName()
    {
        // The value is upper-cased before comparison, so typing "abc" against a current nick name
        // "ABC" counts as unchanged.
        string nick_name = m_ui_container["change_nick_name_page"]["change_nick_name_input"].input.value.ToUpper();
        bool hasEmpty = string.IsNullOrEmpty(nick_name) ? true : false;
        if (hasEmpty == true)
        {
            m_ui_container["change_nick_name_page"]["can_not_change_status"].SetTab();
        }
        else
        {
            //新老昵称相同
            if (nick_name == m_notice)
            {
                m_ui_container["change_nick_name_page"]["can_not_change_status"].SetTab();
                // Writing the upper-cased text back is what makes typed lowercase letters show as
                // capitals. It happens in both branches, so only the tab choice differs.
                m_ui_container["change_nick_name_page"]["change_nick_name_input"].input.value = nick_name;
            }
            else
            {
                m_ui_container["change_nick_name_page"]["can_change_status"].SetTab();
                m_ui_container["change_nick_name_page"]["change_nick_name_input"].input.value = nick_name;
            }
        }
    }
}
