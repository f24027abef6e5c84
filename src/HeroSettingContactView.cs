/*
 * View for the contact window: on open it shows the panel, plays its tween, and fills the email
 * label with the support mail address for the current server. On close it plays the tween back, or
 * hides the panel directly when there is no tween component.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HeroSettingContactView : WindowBaseView
{
    private UIPlayTween m_tween;

    public override void view_init(Hashtable map)
    {
        string[] private_widget_name_list = {
            "setting_contact_lb",
            "email_desc",
        };
        m_ui_container.Prepare(private_widget_name_list);
        m_tween = m_trans.GetComponent<UIPlayTween>();
    }

    public override IEnumerator view_open(Hashtable map)
    {
        m_ui_container[m_trans].active = true;
        // The tween is optional here, so opening works without the component.
        if (m_tween != null)
        {
            m_tween.Play(true);
        }
        string mail_addr = MailModel.GetSupportMailAddress(UserData.GetServerId());

        m_ui_container["email_desc"].text = mail_addr;
        
        yield break;
    }

    public override IEnumerator view_close(Hashtable map)
    {
        if (m_tween != null)
        {
            m_tween.Play(false);
        }
        else
        {
            m_ui_container[m_trans].active = false;
        }
        
        yield break;
    }
}
