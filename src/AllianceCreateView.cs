/*
 * Renders the create-alliance form. On open it clears the three inputs, shows the language icon
 * and text passed by the controller, and focuses the name input. Change callbacks on the name and
 * nick name inputs turn on the create state only when both are non-empty, and the nick name is
 * upper-cased as typed. Touch callbacks shift the window and place the native editor over the
 * field being edited; the description field uses a larger offset than the others.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AllianceCreateView : WindowBaseView//UI窗体基类
{
    private UIPlayTween m_play_tween;
    public override void view_init(Hashtable map)
    {
        base.view_init(map);
        m_play_tween = m_trans.GetComponent<UIPlayTween>();
		// The widget names listed here are prepared before the callbacks below are attached to
		// them.
		m_ui_container.Prepare(new string[]{
			"create_alliance_name_insert"
			,"create_alliance_desc_insert"
            ,"create_alliance_nickname_insert"
			,"language_icon"
			,"select_language_lb"
		});
        m_ui_container["create_alliance_nickname_insert"].inputCallBack = HandleNickName;
        m_ui_container["create_alliance_nickname_insert"].touchCallBack = NickNameTouchCallBack;
        m_ui_container["create_alliance_name_insert"].inputCallBack = HandleName;
        m_ui_container["create_alliance_name_insert"].touchCallBack = NameTouchCallBack;
        m_ui_container["create_alliance_desc_insert"].inputCallBack = ContentInputCallBack;
        m_ui_container["create_alliance_desc_insert"].touchCallBack = ContentTouchCallBack;
    }

    public override IEnumerator view_open(Hashtable map)
    {
        Util.SetActive(m_trans, true);
        m_play_tween.Play(true);
    	m_ui_container["create_alliance_name_insert"].text = string.Empty;
    	m_ui_container["create_alliance_desc_insert"].text = string.Empty;
    	m_ui_container["create_alliance_nickname_insert"].text = string.Empty;
    	m_ui_container["create_alliance_name_insert"].input.value = string.Empty;
    	m_ui_container["create_alliance_desc_insert"].input.value = string.Empty;
        m_ui_container["create_alliance_nickname_insert"].input.value = string.Empty;
    	// Icon and language text are taken from the keys the controller added on open.
    	m_ui_container["language_icon"].icon = (string)map["language_icon"];
        m_ui_container["select_language_lb"].text = (string)map["language_desc"];
    	// Only the can-create state is hidden here; the input callbacks later toggle both states
    	// together.
    	m_ui_container["can_create_button_status"].active = false;
    	// Makes the name input the selected object and opens it for typing, so the user starts on
    	// the name field.
    	UICamera.selectedObject = m_ui_container["create_alliance_name_insert"].gameObject;
    	m_ui_container["create_alliance_name_insert"].input.OnClick();
    	yield break;
    }

    public override IEnumerator view_close(Hashtable map)
    {
        m_play_tween.Play(false);
    	yield break;
    }

    void view_change_language(Hashtable map)
    {
    	int id = (int)map["language_id"];
    	// Runs when the controller renders after a language change. The icon id is fixed, and only
    	// the label follows the selected id.
    	m_ui_container["language_icon"].icon = DataUtil.GetIconName(ICON_TYPE.ALLIANCE_ICON, 11);
    	m_ui_container["select_language_lb"].text = AllianceModel.GetLanguageDesc(id);
    }

    void NameTouchCallBack()
    {
		Util.ChangeWindowPos("AllianceCreate", 0);
		// Positions the native text editor over the input's label so platform editing lines up
		// with the field.
		m_ui_container["create_alliance_name_insert"].nativeEdit.SetRectNative(m_ui_container["create_alliance_name_insert"].input.label.transform);
    }

    void NickNameTouchCallBack()
    {
        Util.ChangeWindowPos("AllianceCreate", 0);
        m_ui_container["create_alliance_nickname_insert"].nativeEdit.SetRectNative(m_ui_container["create_alliance_nickname_insert"].input.label.transform);
    }

    void HandleNickName()
    {
        // Upper-cases the nick name while typing, and an empty value is not written back.
        // HandleName runs afterwards, so the create state also reflects this field.
        string nick_name = m_ui_container["create_alliance_nickname_insert"].input.value.ToUpper();
        if(string.IsNullOrEmpty(nick_name) == false)
        {
            m_ui_container["create_alliance_nickname_insert"].input.value = nick_name;
        }
        HandleName();
    }

    void HandleName()
    {
        
        if(IsEmpty() == true)
        {
            m_ui_container["can_create_button_status"].active = false;
            m_ui_container["can_not_create_button_status"].active = true;
        }
        else
        {
            m_ui_container["can_create_button_status"].active = true;
            m_ui_container["can_not_create_button_status"].active = false;
        }
    }

    bool IsEmpty()
    {
    	bool ret = false;
    	string name_val = m_ui_container["create_alliance_name_insert"].input.value;
        string nickname_val = m_ui_container["create_alliance_nickname_insert"].input.value;
    	// Either field being null or empty counts as empty; the description is not required. For
    	// example, name "Wolves" with an empty nick name keeps creation off.
    	ret = string.IsNullOrEmpty(name_val)||string.IsNullOrEmpty(nickname_val);
    	return ret;
    }

    void ContentInputCallBack()
    {
		Util.ChangeWindowPos("AllianceCreate", 0);
    }

    void ContentTouchCallBack()
    {
        // The description field moves the window by 290, where the name fields use 0. Its native
        // editor covers the desc_widget area rather than the input label.
        Util.ChangeWindowPos("AllianceCreate", 290);
		m_ui_container["create_alliance_desc_insert"].nativeEdit.SetRectNative(m_ui_container["create_alliance_desc_insert"]["desc_widget"].transform);
    }
}
