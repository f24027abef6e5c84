/*
 * Supplies the view side of the window. It fills the UID input and a status label from the
 * quick-login config fields and plays a UIPlayTween to show and hide the window. The status label
 * follows one precedence in view_open: the account-replace flag first, then quick login being off,
 * then the stored UID. The per-button views set the matching text after each controller change.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AMeauView : WindowBaseView
{
    /// <summary>
    /// Taken from the window root in view_init. view_open calls Play on it without a null check, so
    /// view_init must run first; view_close falls back to hiding the container when the tween is
    /// missing.
    /// </summary>
    private UIPlayTween m_play_tween;
    public static float TEST_VERSION = 0.9f;

    public static bool TEST_USER = true;

    public static bool DEVELOPER_USER;

    public override void view_init(Hashtable map)
    {
        m_ui_container.Prepare();
        m_play_tween = m_trans.GetComponent<UIPlayTween>();
        m_play_tween.tweenTarget = m_trans.gameObject;
    }

    public override IEnumerator view_open(Hashtable hash_param)
    {
        int _uid = ConfigUtil.GetIntField(ConfigType.QUICK_LOGIN_KEY);
        m_ui_container["login_uid_input"].input.value = _uid.ToString();

        bool login_ret = DataManager.LoginOver;

        m_ui_container[m_trans].active = true;
        m_play_tween.Play(true);

        // The return button shows only after DataManager.LoginOver.
        if(!DataManager.LoginOver)
        {
            m_ui_container["return_btn"].active = false;
        }
        else
        {
            m_ui_container["return_btn"].active = true;
        }

        // Checked in this order, so a replaced account wins even when quick login is also on.
        if(ConfigUtil.GetField(ConfigType.IS_ACCOUNT_REPLACE).b)
        {
            m_ui_container["load_status_info_lb"].text = "当前使用新账号";
        }
        else if(!ConfigUtil.GetField(ConfigType.USE_QUICK_LOGIN).b)
        {
            m_ui_container["load_status_info_lb"].text = "当前走正常账号流程";
        }
        else
        {
            m_ui_container["load_status_info_lb"].text = "当前使用UID ：" + _uid;
        }
        yield break;
    }

    public override IEnumerator view_close(Hashtable hash_param)
    {
        if(m_play_tween != null)
        {
            m_play_tween.Play(false);
        }
        else
        {
            m_ui_container[m_trans].active = false;
        }
        yield break;
    }

    public IEnumerator view_clear_uid_btn(Hashtable hash_param)
    {
        // Shows the stored key, which action_clear_uid_btn has just set to 0.
        m_ui_container["login_uid_input"].input.value = ConfigUtil.GetIntField(ConfigType.QUICK_LOGIN_KEY).ToString();
        m_ui_container["load_status_info_lb"].text = "当前走正常账号流程";
        yield break;
    }

    public IEnumerator view_set_uid_btn(Hashtable hash_param)
    {
        m_ui_container["load_status_info_lb"].text = "当前使用UID ：" + ConfigUtil.GetIntField(ConfigType.QUICK_LOGIN_KEY);
        yield break;
    }

    public IEnumerator view_new_account_btn(Hashtable hash_param)
    {
        m_ui_container["load_status_info_lb"].text = "当前使用新账号";
        yield break;
    }

    private void view_get_token_btn(Hashtable map)
    {
    }

    private IEnumerator GetAndSendNotiToken()
    {
        yield break;
    }
}
