using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// View for the avatar picker: a big preview of the picked avatar, the avatar list (each item named
/// with its index and id, which the controller parses) and the change button, which uses an owned
/// avatar item (216), shows its gem price when none is owned, and cannot change while the picked
/// avatar is the one in use.
/// </summary>
public class PlayerAvatarChangeView : WindowBaseView
{
    private static string[] needAddWidgetObj = new string[]
    {
        "select_avatar_sp",
        "player_avatar_change_list_panel",
        "player_avatar_change_list_root",
        "btn_tab_group",
        "use_status",
        "buy_use_status",
        "cant_change_status",
        "own_num_desc",
        "gem_desc"
    };

    private UIPlayTween m_play_tween;
    private TabGroup m_btn_tab = new TabGroup();

    private InstantianObjList m_icon_list_obj = new InstantianObjList();
    private List<SelectIconItem> m_icon_list;
    private List<Transform> m_item_trans_list = new List<Transform>();
    private string m_item_name_str = "player_avatar_change_list_item";

    private Item m_item;
    private int m_using_id;
    private int m_last_select_index;

    public override void view_init(Hashtable map)
    {
        base.view_init(map);
        m_play_tween = m_trans.GetComponent<UIPlayTween>();
        m_play_tween.tweenTarget = m_trans.gameObject;
        m_ui_container.Prepare(needAddWidgetObj);

        m_btn_tab.AddTab(m_ui_container["use_status"].transform);
        m_btn_tab.AddTab(m_ui_container["buy_use_status"].transform);
        m_btn_tab.AddTab(m_ui_container["cant_change_status"].transform);

        // Horizontal list with 160 by 160 item cells.
        m_icon_list_obj.Init(m_ui_container["player_avatar_change_list_panel"].transform,
                             m_ui_container["player_avatar_change_list_root"].transform,
                             null, 160f, 160f, 1000,
                             InstantianObjList.ScrollDirection.Horizontal, true);
    }

    public override IEnumerator view_open(Hashtable map)
    {
        Util.SetActive(m_trans, true);
        m_play_tween.Play(true);

        m_icon_list = (List<SelectIconItem>)map["icon_list"];
        m_item = (Item)map["item"];
        m_using_id = (int)map["using_idx"];
        int select_id = (int)map["select_idx"];

        m_icon_list_obj.GopInstantiate(m_icon_list.Count, ref m_item_trans_list);
        int select_index = 0;
        for (int i = 0; i < m_icon_list.Count; ++i)
        {
            SetIconItemValue(i);
            if (m_icon_list[i].m_id == select_id)
            {
                select_index = i;
            }
        }
        m_last_select_index = select_index;
        SetSelectedIcon(select_id, select_index);
        // Scrolls the list so the picked avatar is visible.
        m_icon_list_obj.PreviewIndex(select_index);
        yield break;
    }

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

    IEnumerator view__d__d_player_avatar_change_list_item(Hashtable hash_param)
    {
        SetSelectedIcon((int)hash_param["cur_select_id"], (int)hash_param["cur_idx"]);
        yield break;
    }

    void SetIconItemValue(int idx)
    {
        Transform item_trans = m_item_trans_list[idx];
        // Index then id then the template name, as the controller parses it when the item is
        // tapped.
        item_trans.name = Util.AddParam(idx) + Util.AddParam(m_icon_list[idx].m_id) + m_item_name_str;
        m_ui_container[item_trans]["avatar_icon"].icon = m_icon_list[idx].m_icon_name;
        m_ui_container[item_trans]["using_mark"].active = m_icon_list[idx].m_id == m_using_id;
        m_ui_container[item_trans]["select_tab"].active = false;
    }

    /// <summary>
    /// Moves the highlight to cur_idx, shows that avatar in the big preview and sets the change
    /// button: none while the avatar in use is picked, else use an owned item or buy one.
    /// </summary>
    void SetSelectedIcon(int cur_id, int cur_idx)
    {
        m_ui_container[m_item_trans_list[m_last_select_index]]["select_tab"].active = false;
        m_ui_container[m_item_trans_list[cur_idx]]["select_tab"].active = true;
        m_ui_container["select_avatar_sp"].icon = m_icon_list[cur_idx].m_icon_name;
        m_last_select_index = cur_idx;

        if (cur_id == m_using_id)
        {
            m_btn_tab.SetTab(m_ui_container["cant_change_status"].transform);
        }
        else if (m_item.m_own > 0)
        {
            m_btn_tab.SetTab(m_ui_container["use_status"].transform);
            m_ui_container["own_num_desc"].text = DocmData.GetEscLabel((int)MessageType.CAN_USE, m_item.m_own.ToString());
        }
        else
        {
            m_btn_tab.SetTab(m_ui_container["buy_use_status"].transform);
            m_ui_container["gem_desc"].text = ItemModel.GetItemNowPrice(m_item.m_id).ToString();
        }
    }
}
