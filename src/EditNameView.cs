/*
 * Shows the rename input and switches its button area among three tabs: name unchanged, use an
 * owned rename item, or buy and use one. view_open loads the item, the title and the current name
 * from the parameters and starts on the unchanged tab. Each input change calls OnChangeCallback,
 * which picks the tab from the typed text and the item's owned count.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;


public class EditNameView : WindowBaseView
{
    private UIPlayTween play_tween;
    private Item m_item;
    //输入框中是否是默认文字
    private bool first_open;
    /// <summary>
    /// Widget names prepared in view_init before they are looked up through m_ui_container.
    /// </summary>
    private static string[] needAddWidgetObj = new string[] {"gem_lb","own_num","buy_use_status", "use_status", "change_name_input", "change_name_title","cant_change_status","buy_use_gem"
                                                           };
    TabGroup m_btn_tab = new TabGroup();
    private string m_name = string.Empty;
    public EditNameView():base()
    {

    }
    public override void view_init(Hashtable map)
    {
        play_tween = m_trans.GetComponent<UIPlayTween>();
        m_ui_container.Prepare(needAddWidgetObj);
        // The three button states are added to one TabGroup and switched with SetTab.
        m_btn_tab.AddTab(m_ui_container["buy_use_status"].transform);
        m_btn_tab.AddTab(m_ui_container["use_status"].transform);
        m_btn_tab.AddTab(m_ui_container["cant_change_status"].transform);

		m_ui_container["change_name_input"].inputCallBack = OnChangeCallback;
		m_ui_container["change_name_input"].inputChange = OnChangeCallback;
    }



    void OnTouchCallback()
    {
        // Clears the prefilled name only on the first touch after opening, so later touches keep
        // the typed text. The native edit text is cleared as well.
        if (first_open)
        {
            first_open = false;
            m_ui_container["change_name_input"].text = string.Empty;
            m_ui_container["change_name_input"].input.value = string.Empty;
            m_ui_container["change_name_input"].input.defaultText = string.Empty;

            m_ui_container["change_name_input"].nativeEdit.SetTextNative(string.Empty);
        }
    }

    void OnChangeCallback()
    {
        string newStr = m_ui_container["change_name_input"].input.value;
        // Typing the current name back returns the area to the unchanged tab.
        if (newStr == m_name)
        {
            m_btn_tab.SetTab(m_ui_container["cant_change_status"].transform);
            return;
        }
        // m_item is set in view_open, so this needs the view to have been opened first. With owned
        // items the use tab shows the count; otherwise the buy tab shows the current price.
        if (m_item.m_own > 0)
        {
            m_btn_tab.SetTab(m_ui_container["use_status"].transform);
            m_ui_container["own_num_desc"].text = DocmData.GetEscLabel((int)MessageType.CAN_USE, m_item.m_own.ToString());
            DataUtil.SetBtnInnerInfo(m_ui_container["item_info"].transform);
        }
        else
        {
            m_btn_tab.SetTab(m_ui_container["buy_use_status"].transform);
            m_ui_container["gem_desc"].text = ItemModel.GetItemNowPrice(m_item.m_id).ToString();
            DataUtil.SetBtnInnerInfo(m_ui_container["buy_use_gem"].transform);
        }
    }

    public override IEnumerator view_open(Hashtable map)
    {
        Util.SetActive(m_trans, true);
        play_tween.Play(true);
        m_item = (Item)map["item"];
        string title = (string)map["title"];
        m_name     = (string)map["name"];
        first_open = (bool)map["first_open"];
        // The current name fills the text, the value and the default text, so the field starts out
        // showing it.
        m_ui_container["change_name_input"].text = m_name;
        m_ui_container["change_name_input"].input.value = m_name;
        m_ui_container["change_name_input"].input.defaultText = m_name;
        m_ui_container["change_name_title"].text = title;
        m_ui_container["change_name_input"].input.OnClick();
        // Starts on the unchanged tab because the field equals m_name.
        m_btn_tab.SetTab(m_ui_container["cant_change_status"].transform);
        yield break;
    }



    public override IEnumerator view_close(Hashtable hash_param)
    {
        // Cleared on close, so the flag stays false until the next view_open sets it from its
        // parameters.
        first_open = false;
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

    IEnumerator view_topright_btn(Hashtable hash_param)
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
}
