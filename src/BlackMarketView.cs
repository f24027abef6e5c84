/*
 * Draws the black-market window with a shop tab and an auction tab, each a list whose rows are
 * filled by SetShopItemValue or SetAuctionItemValue. view_refresh and view_shop_group_btn take a
 * shop_detail, and view_auction_group_btn takes an auction_detail. Each stores the round end time
 * and calls SetTimeRoot, which shows a countdown that UpdateTime refreshes every second. Once the
 * countdown passes zero, either method broadcasts BlackMarket action_refresh to request new data
 * with repositioning. Pressing buy greys every RestoreGrayColor under the window and puts a
 * loading widget in place of the pressed button.
 */
using System;
using System.Collections.Generic;
using System.Collections;

using UnityEngine;

public class BlackMarketView : WindowBaseView
{
    /// <summary>
    /// Tab last selected. It is reset to Shop on init and on every open.
    /// </summary>
    private BlackMarketModel.BlackMarketTab m_cur_tab;
    /// <summary>
    /// Round end time, compared with TimerManager.GameTime. It comes from whichever detail was
    /// shown last.
    /// </summary>
    private long m_cur_round_end_time;
    /// <summary>
    /// Index of the shop item whose buy button was pressed last. Redrawn rows with any other index
    /// drop their loading widget, and -1 means no request has been made yet.
    /// </summary>
    private int m_last_request_id = -1;
    /// <summary>
    /// Loading widgets keyed by button type. SetBtnGrayRequest calls CleanLoadAnim for a key just
    /// before adding a new widget under it.
    /// </summary>
    private Dictionary<BUTTON_TYPE, GameObject> m_load_list = new Dictionary<BUTTON_TYPE, GameObject> ();
    private int m_self_uid;
    private UIPlayTween play_tween;

    //for shop
    private BlackMarketShopDetail m_shop_detail;

    /// <summary>
    /// Key used both for the loading widget in m_load_list and for the pending-request check in
    /// SetGrayBtn.
    /// </summary>
    private BUTTON_TYPE m_cur_btn_type;
    //for auction
    private BlackMarketAuctionDetail m_auction_detail;

    /// <summary>
    /// List helpers bound at init to their panel and root. Rows are filled through the callbacks
    /// set by SetDynamic.
    /// </summary>
    public InstantianObjList m_shop_item_list = new InstantianObjList ();
    public InstantianObjList m_auction_item_list = new InstantianObjList ();
    public override void view_init (Hashtable map)
    {
        string[] needAddWidgetObj = new string[] {"main_page"};
        m_ui_container.Prepare (needAddWidgetObj);
        play_tween = m_trans.GetComponent<UIPlayTween> ();
        play_tween.tweenTarget = m_trans.gameObject;
        m_cur_tab = BlackMarketModel.BlackMarketTab.Shop;

        m_shop_item_list.Init (m_ui_container["normal_item_list_panel"].transform,
            m_ui_container["items_normal_list_root"].transform);
        m_auction_item_list.Init (m_ui_container["auction_item_list_panel"].transform,
            m_ui_container["items_auction_list_root"].transform);
    }

    public override IEnumerator view_open (Hashtable map)
    {
        // Opening resets to the shop tab and hides main_page until view_refresh supplies data.
        m_ui_container[m_trans].active = true;
        play_tween.Play (true);
        m_cur_tab = BlackMarketModel.BlackMarketTab.Shop;
        m_self_uid = PlayerModel.GetSelfPlayerDetail ().m_user_id;

        m_ui_container["main_page"].active = false;
        yield return false;
    }

    public override IEnumerator view_close (Hashtable map)
    {
        if (play_tween != null) {
            play_tween.Play (false);
        } else {
            m_ui_container[m_trans].active = false;
        }
        yield break;
    }

    private IEnumerator view_refresh (Hashtable map)
    {
        m_ui_container["main_page"].active = true;
        bool repos = false;
        // repos is optional and defaults to false. shop_detail is required and must be a
        // BlackMarketShopDetail, or the cast fails.
        if (map.ContainsKey ("repos")) {
            repos = (bool)map["repos"];
        }

        m_shop_detail = (BlackMarketShopDetail)map["shop_detail"];
        m_cur_round_end_time = m_shop_detail.m_end_time;

        SetShopPage (repos);

        SetTimeRoot ();
        yield return false;
    }

    private void SetTimeRoot ()
    {
        // Example: an end time of 1,000 at game time 940 leaves 60, shown via SecToDHMS. Any
        // running UpdateTime repeat is cancelled first, so only one runs at a time.
        long left_time = m_cur_round_end_time - TimerManager.GameTime ();
        if (left_time >= 0L) {
            m_ui_container["time_root"]["time_tab_group"]["ongoing_status"].SetTab ();
            m_ui_container["time_root"]["time_tab_group"]["ongoing_status"]["time_desc"].text = Util.SecToDHMS ((int)left_time);
            CancelInvoke ("UpdateTime");
            InvokeRepeating ("UpdateTime", 1f, 1f);
        } else {
            // A round that has already ended asks for fresh, repositioned data instead of showing
            // a countdown.
            Hashtable send_map = new Hashtable ();
            send_map.Add ("repos", true);
            send_map.Add ("request_data", true);
            MsgManager.Broadcast (MsgHelper.Action ("BlackMarket", "action_refresh"), send_map);
        }
    }

    private void UpdateTime ()
    {
        // Stops the repeating timer once main_page is hidden, for example after the window has
        // been reopened.
        if (!m_ui_container["main_page"].active) {
            CancelInvoke ("UpdateTime");
            return;
        }

        // Applies the same remaining-time rule as SetTimeRoot, recomputed on each one-second tick.
        long left_time = m_cur_round_end_time - TimerManager.GameTime ();
        if (left_time >= 0L) {
            m_ui_container["time_root"]["time_tab_group"]["ongoing_status"]["time_desc"].text = Util.SecToDHMS ((int)left_time);
        } else {
            Hashtable send_map = new Hashtable ();
            send_map.Add ("repos", true);
            send_map.Add ("request_data", true);
            MsgManager.Broadcast (MsgHelper.Action ("BlackMarket", "action_refresh"), send_map);
        }
    }

    private void view_shop_group_btn (Hashtable map)
    {
        m_cur_tab = BlackMarketModel.BlackMarketTab.Shop;
        m_shop_detail = (BlackMarketShopDetail)map["shop_detail"];
        m_cur_round_end_time = m_shop_detail.m_end_time;
        SetTimeRoot ();
        SetShopPage (true);
    }

    private void SetShopPage (bool repos)
    {
        // Loading widgets in m_load_list are cleaned, with BUTTON_TYPE.NONE as the type, before
        // the rows are rebuilt.
        NetParamCtlModel.CleanLoadAnim (m_load_list, BUTTON_TYPE.NONE);
        m_shop_item_list.SetDynamic (SetShopItemValue);
        // The row count comes from the shop item list, and repos is passed through to the list.
        m_shop_item_list.SetLayerMaxIdx (m_shop_detail.m_item_list.Count, repos, false);
    }

    private void SetShopItemValue (Transform cur_transform, int idx)
    {
        BlackMarketShopItem item = m_shop_detail.m_item_list [idx];
        // Each row object is renamed from its item index plus a fixed suffix.
        cur_transform.name = Util.AddParam (item.m_idx) + "normal_item";
        m_ui_container[cur_transform]["item_item_img"].icon = item.m_icon_name;
        m_ui_container[cur_transform]["item_name"].text = item.m_item_name + " * " + item.m_num;
        m_ui_container[cur_transform]["item_desc"].text = item.m_item_desc;
        m_ui_container[cur_transform]["item_num"].text = DocmData.GetEscLabel (58022, Util.LongValueToCommaString (item.m_remain_num));

        //for 装备
        if (EquipmentModel.IsQualityReward (item.m_type)) {
            LevelType level_type = EquipmentModel.IdToLevelType (item.m_id);
            m_ui_container[cur_transform]["quality_icon"].active = true;
            m_ui_container[cur_transform]["quality_icon"].icon = DataUtil.GetIconName (ICON_TYPE.FACET, level_type.m_level);
            m_ui_container[cur_transform]["item_name"].text = DocmData.GetEscLabel (43,level_type.m_level+"&"+item.m_item_name + " * " + item.m_num);
            m_ui_container [cur_transform] ["item_item_img"].tex_size = new Vector2 (120f, 120f);
        } else {
            m_ui_container [cur_transform] ["quality_icon"].active = false;
            m_ui_container [cur_transform] ["item_item_img"].tex_size = new Vector2 (140f, 140f);
        }

        // A remaining count of zero or less shows the sold-out tab. Otherwise the buy tab shows
        // the price in comma format.
        if (item.m_remain_num <= 0) {
            m_ui_container[cur_transform]["btn_tab_group"]["sell_out_status"].SetTab ();
        } else {
            m_ui_container[cur_transform]["btn_tab_group"]["can_buy_status"].SetTab ();
            m_ui_container[cur_transform]["can_buy_status"]["gem_info"]["gem_num_desc"].text = Util.LongValueToCommaString(item.m_price);
        }

        // Each drawn row's buttons follow the pending-request state, and only the row of the last
        // request keeps its loading widget.
        RestoreGrayColor[] grays = cur_transform.GetComponentsInChildren<RestoreGrayColor> ();
        SetGrayBtn (grays);
        if (item.m_idx != m_last_request_id) {
            UiUtil.CleanWeakLoad (cur_transform);
        }
    }

    private void view_buy_btn_callback (Hashtable map)
    {
        // The key is removed first because Hashtable.Add throws on a duplicate key.
        if (map.ContainsKey ("is_scene_camera")) {
            map.Remove ("is_scene_camera");
        }
        map.Add ("is_scene_camera", false);
        SetBtnGrayRequest (map);
    }

    private void SetBtnGrayRequest (Hashtable map)
    {
        // map must hold the pressed button's Transform under "button" and last_select_id as a
        // boxed int.
        Transform cur_trans = (Transform)map ["button"];
        m_last_request_id = (int)map ["last_select_id"];
        RestoreGrayColor[] grays = m_trans.GetComponentsInChildren<RestoreGrayColor> ();
        foreach (RestoreGrayColor gray in grays) {
            gray.SetGray ();
        }

        // Bounds are measured before the button is hidden, so the loading widget can take its
        // local position and size under the same parent.
        Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds (cur_trans);
        m_ui_container[cur_trans].active = false;
        GameObject go = UiUtil.LoadWeadLoad (m_ui_container[cur_trans].parent, cur_trans.localPosition, bounds);
        NetParamCtlModel.CleanLoadAnim (m_load_list, m_cur_btn_type);
        m_load_list.Add (m_cur_btn_type, go);
    }

    private void SetGrayBtn (RestoreGrayColor[] grays)
    {
        // Greys every given button while a request of m_cur_btn_type is pending, and restores them
        // otherwise.
        if (NetParamCtlModel.IsWaitingForReq (m_cur_btn_type)) {
            foreach (RestoreGrayColor gray in grays) {
                gray.SetGray();
            }
        } else {
            foreach (RestoreGrayColor gray in grays) {
                gray.Reset();
            }
        }
    }

    private void view_auction_group_btn (Hashtable map)
    {
        m_cur_tab = BlackMarketModel.BlackMarketTab.Auction;
        m_auction_detail = (BlackMarketAuctionDetail)map["auction_detail"];
        m_cur_round_end_time = m_auction_detail.m_end_time;
        SetTimeRoot ();
        SetAuctionPage (true);
    }

    private void SetAuctionPage (bool repos)
    {
        // Selects the auction button, list tab and illustration, then aligns the picture root
        // against time_root with a -6 offset before filling the list.
        m_ui_container["shop_auction_btn_group"]["auction_group_btn"].SetButton ();
        m_ui_container["auction_item_list_tab"].SetTab ();

        m_ui_container["big_picture_root"]["have_status"].SetTab ();
        m_ui_container["big_picture_root"]["have_status"]["big_picture"].icon = DataUtil.GetIconName (ICON_TYPE.REPORT_ILLUST, 49);

        UiUtil.SetWidgetUpDown (m_ui_container["big_picture_root"].transform, m_ui_container["time_root"].transform, -6f,true);

        m_auction_item_list.SetDynamic (SetAuctionItemValue);
        m_auction_item_list.SetLayerMaxIdx (m_auction_detail.m_item_list.Count, repos, false);
    }

    private void SetAuctionItemValue (Transform cur_transform, int idx)
    {
        BlackMarketAuctionItem item = m_auction_detail.m_item_list [idx];
        cur_transform.name = Util.AddParam (item.m_idx) + "auction_item";
        m_ui_container[cur_transform]["item_item_img"].icon = item.m_icon_name;
        // Auction rows put the count before the name, unlike shop rows. Quality rewards still
        // overwrite it with the label 43 format.
        m_ui_container[cur_transform]["item_name"].text = item.m_num + " * " + item.m_item_name;
        m_ui_container[cur_transform]["item_desc"].text = item.m_item_desc;

        //for 装备
        if(EquipmentModel.IsQualityReward(item.m_type)){
            LevelType level_type = EquipmentModel.IdToLevelType(item.m_id);
            m_ui_container[cur_transform]["quality_icon"].active = true;
            m_ui_container[cur_transform]["quality_icon"].icon = DataUtil.GetIconName(ICON_TYPE.FACET, level_type.m_level);
            m_ui_container[cur_transform]["item_name"].text = DocmData.GetEscLabel(43,level_type.m_level+"&"+item.m_item_name + " * " + item.m_num);
            m_ui_container [cur_transform] ["item_item_img"].tex_size = new Vector2 (120f, 120f);
        }else{
            m_ui_container [cur_transform] ["quality_icon"].active = false;
            m_ui_container [cur_transform] ["item_item_img"].tex_size = new Vector2 (140f, 140f);
        }

        // No bidder name means no bid yet: the start price and label 58006 are shown, otherwise
        // the current bid and label 58008.
        long cur_price = string.IsNullOrEmpty (item.m_uname) ? item.m_start_price : item.m_bid_price;
        m_ui_container[cur_transform]["cur_price"].text = Util.LongValueToCommaString(cur_price);
        if (string.IsNullOrEmpty (item.m_uname)) {
            m_ui_container[cur_transform]["start_price"].text = DocmData.GetLabel (58006);
            m_ui_container[cur_transform]["no_person_status"].SetTab ();
        } else {
            m_ui_container[cur_transform]["start_price"].text = DocmData.GetLabel (58008);
            // The player's own lead shows the cur_person tab. Another player's lead shows their
            // full name, with alliance nick when m_aid is a valid id.
            if (item.m_uid == m_self_uid) {
                m_ui_container[cur_transform]["cur_person"].SetTab ();
            } else {
                m_ui_container[cur_transform]["other_person"].SetTab ();
                m_ui_container[cur_transform]["other_person"].text = DataUtil.GetFullUserName (item.m_uname, item.m_ksid, item.m_al_nick, AllianceModel.IsValidId (item.m_aid));
            }
        }

        // Button state checks the player's own lead first, then m_has_bid, and falls back to the
        // participate tab.
        if (item.m_uid == m_self_uid) {
            m_ui_container[cur_transform]["btn_tab_group"]["self_lead_status"].SetTab ();
        } else if (item.m_has_bid) {
            m_ui_container[cur_transform]["btn_tab_group"]["other_lead_status"].SetTab ();
        } else {
            m_ui_container[cur_transform]["btn_tab_group"]["participate_status"].SetTab ();
        }
    }
}
