/*
 * Provides a window whose buttons change backend URL settings and the quick-login identity, and
 * which, outside release builds, can hold back the game load until it is closed. Init registers
 * GameStartLoad for the start-load message. On the first start outside release, GameStartLoad
 * opens this window with game_load set instead of broadcasting "system:game_load"; action_close
 * then sends that broadcast once. The backend buttons write the shared Meau and Const fields and
 * then broadcast a system reload. The UID buttons edit three quick-login config fields and call
 * RenderView so the view can update its status label.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class AMeauCtl : WindowBaseCtl
{
    /// <summary>
    /// Receives the custom_avatar text from action_custom_json_btn; when it is unassigned, that
    /// button logs an error and changes nothing.
    /// </summary>
    public UILabel m_label;
    /// <summary>
    /// True only while this window is open as a result of GameStartLoad. It makes the next close
    /// broadcast "system:game_load", and that close then clears it, so the broadcast happens once
    /// per such opening.
    /// </summary>
    private bool m_game_load = false;

    /// <summary>
    /// Static, so the listener can be registered before any instance of this window exists.
    /// </summary>
    public static void Init()
    {
        MsgManager.AddListener("system:game_start_load", GameStartLoad);
    }

    public override IEnumerator action_open(Hashtable hash_param)
    {
        yield return base.StartCoroutine(base.action_open(hash_param));
        // Once this is true, later calls to GameStartLoad broadcast the load directly and do not
        // reopen this window. This applies to any opening, not only the one made by GameStartLoad.
        Meau.GAME_RELOAD = true;
        // Reset on every open, so an open without the "game_load" key never resumes loading on
        // close.
        m_game_load = false;
        if(hash_param.ContainsKey("game_load"))
        {
            // The value must be a boxed bool or the cast throws; GameStartLoad always passes true.
            m_game_load = (bool)hash_param["game_load"];
        }

        RenderView(hash_param);
        yield break;
    }

    public override IEnumerator action_close(Hashtable map)
    {
        // Clearing the flag before the broadcast keeps a second close from loading twice.
        if(m_game_load)
        {
            m_game_load = false;
            MsgManager.Broadcast("system:game_load", new Hashtable());
        }
        RenderView(map);
        yield break;
    }

    private IEnumerator action_return_btn(Hashtable map)
    {
        // Routes the close through this plugin's own action_close, so a pending game load is
        // resumed.
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), map);
        yield break;
    }

    private IEnumerator action_skip_btn(Hashtable map)
    {
        // Backstage 0 with USE_MEAU_PARAM off. Only the help URL is replaced; every other Meau URL
        // keeps its current value.
        Const.BACKSTAGE_SELECT = 0;
        Meau.USE_MEAU_PARAM = false;
        Meau.s_help_url = "http://203.0.113.10:9090/op.portal.example/help_sys/index_de.php?";
        // Sent after all fields are written, so the reload reads the new values.
        MsgManager.Broadcast(MsgHelper.Action("system", "reload"), null);
        yield break;
    }

    private IEnumerator action_login_original_btn(Hashtable map)
    {
        // Changes no URL; it only turns off USE_MEAU_PARAM before reloading.
        Meau.USE_MEAU_PARAM = false;
        MsgManager.Broadcast(MsgHelper.Action("system", "reload"), null);
        yield break;
    }
        
    private IEnumerator action_svr_use_btn_e(Hashtable map)
    {	

        // The encrypted branch writes seven URLs. The other branch writes only help, static and
        // IAP, so the server, rank, chat and account URLs stay as they were.
        if(Const.WITH_ENCRYPT)
        {
            Meau.s_help_url = "http://help.portal.example:9090/help/";
            Meau.s_server_url = "http://test.portal.example:9090/module=test_group_hu/";
            Meau.m_rank_url = "http://test.portal.example:9090/module=test_group_rank/";
            Meau.s_static_url = "http://static.portal.example:9090/op.portal.example/test_group_op_sys/pro_sys/index_android_en.php?";
            Meau.s_iap_url = "http://test.portal.example:9090/module=test_group_purchase_check/";
			Meau.s_chat_url = "http://test.portal.example:9090/module=test_group_chat_svr/";

            Meau.s_account_url = "http://static.portal.example:9090/op.portal.example/test_group_account_sys/account/index_en.php?";
        }
        else
        {
            Meau.s_help_url = "http://help.portal.example:9090/help/";
            Meau.s_static_url = "http://test-pro.portal.example:9090/op.portal.example/test_group_op_sys/pro_sys/index_android_de.php?";
            Meau.s_iap_url = "http://test-group.portal.example:9090/module=test_group_purchase_check/";
        }
        // The three backend buttons set BACKSTAGE_SELECT to 0, 1 or 2 respectively.
        Const.BACKSTAGE_SELECT = 1;
        Meau.USE_MEAU_PARAM = true;
        MsgManager.Broadcast(MsgHelper.Action("system", "reload"), null);
        yield break;
    }

    private IEnumerator action_test_use_btn_e(Hashtable map)
    {
        // Both branches write the same help and IAP URLs; only the static URL differs between
        // them.
        if(Const.WITH_ENCRYPT)
        {
            Meau.s_help_url = "http://help.portal.example:9090/help/";
            Meau.s_static_url = "http://num-pro.portal.example:9090/op.portal.example/num_group_op_sys/pro_sys/index_android_en.php?";
            Meau.s_iap_url = "http://num-group.portal.example:9090/module=num_group_purchase_check/";
        }
        else
        {
            Meau.s_help_url = "http://help.portal.example:9090/help/";
            Meau.s_static_url = "http://num-pro.portal.example:9090/op.portal.example/num_group_op_sys/pro_sys/index_android_de.php?";
            Meau.s_iap_url = "http://num-group.portal.example:9090/module=num_group_purchase_check/";
        }

        Const.BACKSTAGE_SELECT = 2;
        Meau.USE_MEAU_PARAM = true;
        MsgManager.Broadcast(MsgHelper.Action("system", "reload"), null);
        yield break;
    }

    private IEnumerator action_hide_pos_btn(Hashtable map)
    {
        yield break;
    }

    private IEnumerator action_show_pos_btn(Hashtable map)
    {
        yield break;
    }

    private IEnumerator action_custom_json_btn(Hashtable map)
    {
        if(m_label == null)
        {
            Debug.LogError(string.Empty);
            yield break;
        }

        // The table is read with no null check. The HasField test then chooses between showing the
        // field's JSON text and showing a fixed message.
        DataTable _dt = DataManager.GetTable("svr_player");

        if(_dt.m_data.HasField("custom_avatar"))
        {
            m_label.text = _dt.m_data["custom_avatar"].ToString();
        }
        else
        {
            m_label.text = "svr_player has not field custom_avatar";
        }

        yield break;
    }

    private IEnumerator action_get_token_btn(Hashtable map)
    {
        RenderView(map);
        yield break;
    }
        
    /// <summary>
    /// In release builds this always broadcasts "system:game_load" at once. Otherwise the first
    /// call, while GAME_RELOAD is false, sets GAME_RELOAD and opens this window with game_load =
    /// true, which moves the load to action_close. Every later call broadcasts directly.
    /// </summary>
    public static void GameStartLoad(Hashtable map)
    {
        if(!Const.IS_RELEASE)
        {
            if(Meau.GAME_RELOAD)
            {
                MsgManager.Broadcast("system:game_load", new Hashtable());
            }
            else
            {
                // Set before the open broadcast; action_open sets it again anyway.
                Meau.GAME_RELOAD = true;
                Hashtable na_map = new Hashtable();
                na_map.Add("game_load", true);
                MsgManager.Broadcast(MsgHelper.Action("AMeau", "action_open"), na_map);
            }
        }
        else
        {
            MsgManager.Broadcast("system:game_load", new Hashtable());
        }
    }

    /// <summary>
    /// Expects the input text under "login_uid_desc". A null or non-numeric string fails TryParse.
    /// Example: "123" with a stored key of 456 updates the config; "123" with a stored key of 123,
    /// or "0", "-5" or "abc", opens the Error window instead.
    /// </summary>
    public IEnumerator action_set_uid_btn(Hashtable hash_param)
    {
        string _uid_str = (string)hash_param["login_uid_desc"];
        int _ui_int = 0;
        Hashtable _hashtable = new Hashtable();
        // Status 0 goes to the Error window in both failure branches.
        _hashtable.Add("status", 0);

        if(int.TryParse(_uid_str, out _ui_int) && _ui_int > 0)
        {
            // Entering the same UID as the stored key leaves the config unchanged and opens the
            // Error window.
            if(_ui_int != ConfigUtil.GetIntField(ConfigType.QUICK_LOGIN_KEY))
            {
                // Clearing IS_ACCOUNT_REPLACE and setting USE_QUICK_LOGIN makes the view's status
                // precedence fall through to the UID text.
                ConfigUtil.ModifyField(ConfigType.IS_ACCOUNT_REPLACE, new JSONObject(false));
                ConfigUtil.ModifyField(ConfigType.USE_QUICK_LOGIN, new JSONObject(true));
                ConfigUtil.ModifyField(ConfigType.QUICK_LOGIN_KEY, new JSONObject(_ui_int));

                RenderView(hash_param);
                yield break;
            }
            else
            {
                _hashtable.Add("content", "UID没有发生变化");
                MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), _hashtable);
                yield break;
            }
        }
        else
        {
            _hashtable.Add("content", "输入的UID格式不正确(全数字并且大于0，不做其他验证)。");
            MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), _hashtable);
            yield break;
        }
    }

    /// <summary>
    /// Resets all three fields. The view's precedence then shows the normal-flow text, and the
    /// input shows 0.
    /// </summary>
    public IEnumerator action_clear_uid_btn(Hashtable hash_param)
    {
        ConfigUtil.ModifyField(ConfigType.IS_ACCOUNT_REPLACE, new JSONObject(false));
        ConfigUtil.ModifyField(ConfigType.USE_QUICK_LOGIN, new JSONObject(false));
        ConfigUtil.ModifyField(ConfigType.QUICK_LOGIN_KEY, new JSONObject(0));
        RenderView(hash_param);
        yield break;
    }

    /// <summary>
    /// Quick login is turned off and the key is zeroed here; IS_ACCOUNT_REPLACE is not written in
    /// this method.
    /// </summary>
    public IEnumerator action_new_account_btn(Hashtable hash_param)
    {
        ConfigUtil.ModifyField(ConfigType.USE_QUICK_LOGIN, new JSONObject(false));
        ConfigUtil.ModifyField(ConfigType.QUICK_LOGIN_KEY, new JSONObject(0));
        AccountUtil.ReplaceAccount();
        RenderView(hash_param);
        yield break;
    }
}
