/*
 * Renders the player experience window from the table filled by PlayerAddExpCtl: the level label,
 * progress bar, sort button and a scrolling list of experience items. The list is an
 * InstantianObjList that fills rows through SetExpItemValue, which reads the shared m_item_list.
 * For that reason view_open and view_reverse_order_btn both assign m_item_list before calling
 * SetLayerMaxIdx. A use or buy-and-use press grays every button and swaps the pressed one for a
 * loading animation, stored in m_load_list by button type. view_reset_btn undoes this when the
 * request finishes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerAddExpView : WindowBaseView
{
    private UIPlayTween m_play_tween;

    private List<Item> m_item_list;

    private InstantianObjList m_exp_item_list = new InstantianObjList();

    private BUTTON_TYPE m_cur_btn_type;

    /// <summary>
    /// Holds at most one loading object per button type, because Dictionary.Add throws on a key
    /// already present. SetBtnGrayRequest cleans the entry for its type before adding.
    /// </summary>
    private Dictionary<BUTTON_TYPE, GameObject> m_load_list = new Dictionary<BUTTON_TYPE, GameObject>();

    private static string[] needAddWidgetObj = new string[] { "hero_buy_experience_page", "level_progress_info", "hero_buy_experience_list_panel", "hero_buy_experience_list_root" };

    public override void view_init(Hashtable hash_param)
    {
        base.view_init(hash_param);
        m_ui_container.Prepare(needAddWidgetObj);
        m_play_tween = m_trans.GetComponent<UIPlayTween>();
        m_play_tween.tweenTarget = m_trans.gameObject;
        // Row height is 170 in a single vertical column.
        m_exp_item_list.Init(m_ui_container["hero_buy_experience_list_panel"].transform, m_ui_container["hero_buy_experience_list_root"].transform, null, 170f, 0f, 1, InstantianObjList.ScrollDirection.Vertical, force_bounds: false);
        m_exp_item_list.SetDynamic(SetExpItemValue);
    }

    public override IEnumerator view_open(Hashtable hash_param)
    {
        // The base open is started but not awaited, so the rest of this method runs without
        // waiting for it.
        StartCoroutine(base.view_open(hash_param));
        UiUtil.SetClickable(m_trans, is_clickable: true);
        m_ui_container[m_trans].active = true;
        m_play_tween.Play(is_forward: true);
        m_cur_btn_type = BUTTON_TYPE.PLAYER_ADD_EXP;
        NetParamCtlModel.CleanLoadAnim(m_load_list, BUTTON_TYPE.NONE);
        bool flag = (bool)hash_param["is_desc_order"];
        m_ui_container["reverse_order_btn"].sprite = (flag ? "light_descend_btn" : "light_ascend_btn");
        PlayerDetail playerDetail = (PlayerDetail)hash_param["player_detail"];
        m_ui_container["level_progress_info"]["level_lb"].text = DocmData.GetEscLabel(6, playerDetail.m_level.ToString());
        if (playerDetail.m_level < playerDetail.m_top_level)
        {
            m_ui_container["level_progress_info"]["progress_bar"]["count_desc"].text = DocmData.GetEscLabel(8, Util.LongValueToCommaString(playerDetail.m_cur_level_exp) + "&" + Util.LongValueToCommaString(playerDetail.m_next_level_exp));
            // A next-level requirement of zero shows a full bar instead of dividing by zero.
            // Otherwise the fill is the ratio: 300 of 1,200 gives 0.25.
            if (playerDetail.m_next_level_exp == 0L)
            {
                m_ui_container["level_progress_info"]["progress_bar"].sliderValue = 1f;
            }
            else
            {
                m_ui_container["level_progress_info"]["progress_bar"].sliderValue = (float)playerDetail.m_cur_level_exp / (float)playerDetail.m_next_level_exp;
            }
        }
        else
        {
            m_ui_container["level_progress_info"]["progress_bar"]["count_desc"].text = DocmData.GetLabel(47000);
            m_ui_container["level_progress_info"]["progress_bar"].sliderValue = 1f;
        }
        m_item_list = (List<Item>)hash_param["item_list"];
        // The empty-list tab takes precedence over the top-level one: at top level with no items,
        // label 155 is shown, not 156.
        if (m_item_list.Count <= 0)
        {
            m_ui_container["no_item_tab"].SetTab();
            m_ui_container["no_item_tab"]["no_item_lb"].text = DocmData.GetLabel(155);
        }
        else if (playerDetail.m_level >= playerDetail.m_top_level)
        {
            m_ui_container["no_item_tab"].SetTab();
            m_ui_container["no_item_tab"]["no_item_lb"].text = DocmData.GetLabel(156);
        }
        else
        {
            m_ui_container["hero_buy_experience_tab"].SetTab();
            bool bIsForceMoveCenter = true;
            // re_pos defaults to true, so the list recenters unless the controller passes false,
            // as action_player_exp_update does.
            if (hash_param.ContainsKey("re_pos"))
            {
                bIsForceMoveCenter = (bool)hash_param["re_pos"];
            }
            m_exp_item_list.SetLayerMaxIdx(m_item_list.Count, bIsForceMoveCenter);
        }
        yield break;
    }

    public override IEnumerator view_close(Hashtable hash_param)
    {
        BoxCollider boxCollider = UiUtil.SetClickable(base.transform, is_clickable: false);
        if (boxCollider != null)
        {
            boxCollider.enabled = true;
        }
        if (m_play_tween != null)
        {
            m_play_tween.Play(is_forward: false);
        }
        else
        {
            m_ui_container[m_trans].active = false;
        }
        CancelInvoke();
        yield break;
    }

    private void view_reverse_order_btn(Hashtable hash_param)
    {
        bool flag = (bool)hash_param["is_desc_order"];
        m_ui_container["reverse_order_btn"].sprite = (flag ? "light_descend_btn" : "light_ascend_btn");
        m_item_list = (List<Item>)hash_param["item_list"];
        m_exp_item_list.SetLayerMaxIdx(m_item_list.Count);
    }

    private void SetExpItemValue(Transform trans, int idx)
    {
        // This guard keeps indexes from the list component within m_item_list; rows out of range
        // keep their previous content.
        if (idx >= m_item_list.Count)
        {
            return;
        }
        // The item id is prepended to the row name through Util.AddParam. PlayerAddExpCtl parses
        // the first entry of Util.GetParamList on that name to know which item to use or buy.
        trans.name = Util.AddParam(m_item_list[idx].m_id) + trans.name;
        m_ui_container[trans]["item_name"].text = m_item_list[idx].m_name;
        m_ui_container[trans]["item_icon"].icon = m_item_list[idx].m_icon_name;
        m_ui_container[trans]["item_desc"].text = m_item_list[idx].m_desc;
        m_ui_container[trans]["own_lb"].text = DocmData.GetEscLabel(38, Util.LongValueToCommaString(m_item_list[idx].m_own));
        // With one or more owned, the use status shows. With zero or fewer, the buy status shows,
        // priced by ItemModel.GetItemNowPrice.
        if (m_item_list[idx].m_own > 0)
        {
            m_ui_container[trans]["have_item_status"].active = true;
            m_ui_container[trans]["buy_item_status"].active = false;
        }
        else
        {
            m_ui_container[trans]["have_item_status"].active = false;
            m_ui_container[trans]["buy_item_status"].active = true;
            m_ui_container[trans]["buy_item_status"]["need_lb"].text = Util.LongValueToCommaString(ItemModel.GetItemNowPrice(m_item_list[idx].m_id));
        }
        // Rows filled while a request of m_cur_btn_type is pending come out gray like the rest of
        // the buttons.
        RestoreGrayColor[] grays = trans.GetComponentsInChildren<RestoreGrayColor>();
        SetGrayBtn(grays);
    }

    private void view_use_btn(Hashtable map)
    {
        SetBtnGrayRequest(map);
    }

    private void view_buy_use_btn_callback(Hashtable map)
    {
        SetBtnGrayRequest(map);
    }

    private void SetGrayBtn(RestoreGrayColor[] grays)
    {
        if (NetParamCtlModel.IsWaitingForReq(m_cur_btn_type))
        {
            RestoreGrayColor[] array = grays;
            foreach (RestoreGrayColor restoreGrayColor in array)
            {
                restoreGrayColor.SetGray();
            }
        }
        else
        {
            RestoreGrayColor[] array2 = grays;
            foreach (RestoreGrayColor restoreGrayColor2 in array2)
            {
                restoreGrayColor2.Reset();
            }
        }
    }

    private IEnumerator view_reset_btn(Hashtable map)
    {
        SeqType seq_type = (SeqType)map["type"];
        // Colors and the hidden button are restored only for a reset of this window's button type.
        // The loading object is cleaned for whatever type is reported.
        if (m_cur_btn_type == seq_type.m_type)
        {
            RestoreGrayColor[] componentsInChildren = m_trans.GetComponentsInChildren<RestoreGrayColor>();
            RestoreGrayColor[] array = componentsInChildren;
            foreach (RestoreGrayColor restoreGrayColor in array)
            {
                restoreGrayColor.Reset();
            }
            if (seq_type.m_btn != null)
            {
                m_ui_container[seq_type.m_btn].active = true;
            }
        }
        NetParamCtlModel.CleanLoadAnim(m_load_list, seq_type.m_type);
        yield break;
    }

    private void SetBtnGrayRequest(Hashtable map)
    {
        Transform trans = (Transform)map["button"];
        RestoreGrayColor[] componentsInChildren = m_trans.GetComponentsInChildren<RestoreGrayColor>();
        RestoreGrayColor[] array = componentsInChildren;
        foreach (RestoreGrayColor restoreGrayColor in array)
        {
            restoreGrayColor.SetGray();
        }
        // Bounds are measured while the button is still active, then the loading animation is
        // placed under its parent at the button's local position.
        Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(trans);
        m_ui_container[trans].active = false;
        GameObject gameObject = UiUtil.LoadWeadLoad(m_ui_container[trans].parent, trans.localPosition, bounds);
        NetParamCtlModel.CleanLoadAnim(m_load_list, m_cur_btn_type);
        m_load_list.Add(m_cur_btn_type, gameObject);
    }
}
