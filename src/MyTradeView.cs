/*
 * Draws the trade-fair listings from MyTradeCtl in a reused vertical list whose rows
 * SetMyGoodsInfo fills by index from m_goods_list. view_refresh swaps in a new list, picks the
 * empty or filled tab and restarts a one-second timer that updates on-sale countdowns. When a
 * countdown passes zero the timer stops and asks the controller to refresh. Claim and recycle
 * clicks gray the window and swap the clicked button for a loading animation kept per button type
 * in m_load_list. view_reset_btn undoes this when the reset matches the pending type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

public class MyTradeView : WindowBaseView
{
    private UIPlayTween m_play_tween;
    /// <summary>
    /// Button kind whose request is pending; view_reset_btn restores buttons only when a reset of
    /// this same kind arrives.
    /// </summary>
    private BUTTON_TYPE m_cur_btn_type;
    /// <summary>
    /// Reuses row objects; SetMyGoodsInfo is called to fill a row for a given list index.
    /// </summary>
    private InstantianObjList m_goods_inst = new InstantianObjList();
    /// <summary>
    /// Replaced on every refresh and indexed by row position in SetMyGoodsInfo.
    /// </summary>
    private List<Goods> m_goods_list = new List<Goods>();
    /// <summary>
    /// One loading animation per button type; an existing entry must be cleaned before Add, because
    /// Dictionary.Add throws on a duplicate key.
    /// </summary>
    private Dictionary<BUTTON_TYPE, GameObject> m_load_list = new Dictionary<BUTTON_TYPE, GameObject>();

    public MyTradeView()
    {
    }

    public override void view_init(Hashtable hash_param)
    {
        this.m_play_tween = this.m_trans.GetComponent<UIPlayTween>();
        this.m_play_tween.tweenTarget = this.m_trans.gameObject;
        this.m_goods_inst.Init(this.m_ui_container["my_trade_list_panel"].transform, this.m_ui_container["my_trade_list_root"].transform, null, 140f, 0f, 1, InstantianObjList.ScrollDirection.Vertical, false);
        // Registers SetMyGoodsInfo as the callback that fills each row.
        m_goods_inst.SetDynamic(new InstantianObjList.OnInitializeItem(this.SetMyGoodsInfo));
    }

    public override IEnumerator view_open(Hashtable hash_param)
    {
        // The base open is started but not awaited, so the clickable flag and tween below run at
        // once.
        base.StartCoroutine(this.iwi(hash_param));
        UiUtil.SetClickable(this.m_trans, true);
        this.m_play_tween.Play(true);
        yield break;
    }

    private void view_claim_btn(Hashtable map)
    {
        this.m_cur_btn_type = BUTTON_TYPE.CLAIM_TRADE;
        this.SetBtnGrayRequest(map);
    }

    private void view_recycle_btn(Hashtable map)
    {
        this.m_cur_btn_type = BUTTON_TYPE.RECYCLE_TRADE;
        this.SetBtnGrayRequest(map);
    }

    private IEnumerator view_reset_btn(Hashtable map)
    {
        SeqType seq_type = (SeqType)map["type"];
        // Buttons are un-grayed and shown again only for the pending type, but the loading
        // animation for the reset type is always removed.
        if (this.m_cur_btn_type == seq_type.m_type)
        {
            this.SetBtnGray(false);
            if (seq_type.m_btn != null)
            {
                // m_btn is a container key for the button hidden when the request started.
                this.m_ui_container[seq_type.m_btn].active = true;
            }
        }
        NetParamCtlModel.CleanLoadAnim(this.m_load_list, seq_type.m_type);
        yield break;
    }

    private void SetBtnGrayRequest(Hashtable map)
    {
        Transform btn_trans = (Transform)map["button"];
        this.SetBtnGray(true);
        // Bounds are measured before the button is hidden, so the loading animation takes its size
        // and place in the same parent.
        Bounds relative_bounds = NGUIMath.CalculateRelativeWidgetBounds(btn_trans);
        this.m_ui_container[btn_trans].active = false;
        GameObject obj = UiUtil.LoadWeadLoad(this.m_ui_container[btn_trans].parent, btn_trans.localPosition, relative_bounds);
        // Removes any earlier animation of this type so the Add below cannot hit an existing key.
        NetParamCtlModel.CleanLoadAnim(this.m_load_list, this.m_cur_btn_type);
        this.m_load_list.Add(this.m_cur_btn_type, obj);
    }

    private void SetBtnGray(bool flag)
    {
        // Only active children are collected, so the hidden button is neither grayed nor reset
        // here.
        RestoreGrayColor[] rgcs_arr = this.m_trans.GetComponentsInChildren<RestoreGrayColor>(false);
        foreach (RestoreGrayColor set_color in rgcs_arr)
        {
            if (flag)
                set_color.SetGray();
            else
                set_color.Reset();
        }
    }

    public override IEnumerator view_close(Hashtable hash_param)
    {
        if (m_play_tween != null)
        {
            this.m_play_tween.Play(false);
        }
        else
        {
            // Without a tween the window is simply deactivated.
            m_ui_container[this.m_trans].active = false;
        }
        yield break;
    }

    private void view_refresh(Hashtable hash_param)
    {
        // Cancelled first because InvokeRepeating would otherwise stack a second timer on each
        // refresh.
        this.CancelInvoke("UpdateGoodsExpiredTime");
        NetParamCtlModel.CleanLoadAnim(this.m_load_list, BUTTON_TYPE.NONE);
        this.m_ui_container[this.m_trans].active = true;
        this.m_goods_list = (List<Goods>)hash_param["goods_list"];
        // An empty list shows no_trade_status and leaves the row list untouched; re_pos is only
        // read when there are rows, and action_refresh always supplies it.
        if (this.m_goods_list.Count > 0)
        {
            this.m_ui_container["trade_list_tab_group"]["have_trade_status"].SetTab();
            bool re_pos = (bool)hash_param["re_pos"];
            this.m_goods_inst.SetLayerMaxIdx(this.m_goods_list.Count, re_pos, false);
        }
        else
        {
            this.m_ui_container["trade_list_tab_group"]["no_trade_status"].SetTab();
        }
        // First tick after one second, then every second.
        this.InvokeRepeating("UpdateGoodsExpiredTime", 1f, 1f);
    }

    private void SetMyGoodsInfo(Transform trans, int idx)
    {
        Goods goods = m_goods_list[idx];
        // Encodes the trade id into the row name, which the controller's button handlers and
        // UpdateGoodsExpiredTime parse back.
        this.m_ui_container[trans].transform.name = Util.AddParam(goods.m_trade_id) + "my_trade_list_item";
        this.m_ui_container[trans]["icon"].icon = goods.m_matter.m_icon_name;
        this.m_ui_container[trans]["quality_icon"].icon = goods.m_matter.m_quality_icon;
        this.m_ui_container[trans]["name_desc"].text = goods.m_matter.m_name;
        this.m_ui_container[trans]["num_desc"].text = Util.LongValueToCommaString(goods.m_num);
        this.m_ui_container[trans]["level_desc"].text = DocmData.GetEscLabel(14, goods.m_matter.m_level.ToString());
        // Market type 0 shows the owner's alliance nick and 1 shows the market sid; other values
        // leave channel_desc as it was.
        if (goods.m_market_type == 0)
        {
            this.m_ui_container[trans]["channel_desc"].text = DocmData.GetEscLabel(25041, goods.m_owner_al_nick);
        }
        else if (goods.m_market_type == 1)
        {
            this.m_ui_container[trans]["channel_desc"].text = DocmData.GetEscLabel(25085, goods.m_market_sid.ToString());
        }
        GameBaseData.TradingPit gd_tp = new GameBaseData.TradingPit();
        if (GameData.TryGetTradingPit(ref gd_tp))
        {
            // transaction_rate counts ten-thousandths: a rate of 500 gives 1 - 0.05 = 0.95, so a
            // total price of 1001 shows Round(950.95) = 951.
            float pit_rate = 1f - gd_tp.transaction_rate * 0.0001f;
            long profit = (long)Mathf.Round(goods.m_total_price * pit_rate);
            this.m_ui_container[trans]["profit_desc"].text = DocmData.GetEscLabel(25044, Util.LongValueToCommaString(profit));
        }
        else
        {
            UnityEngine.Debug.LogError("game_trading_pit loading error");
        }
        // Status 0 shows remove_status with a countdown, 2 shows claim_profit_status with the
        // buyer, and 1 shows recycle_status with the profit hidden.
        if (goods.m_status == 0)
        {
            this.m_ui_container[trans]["status_tab_group"]["remove_status"].SetTab();
            // Not checked for sign here; the timer handles a negative time by refreshing.
            long time_lft = goods.m_expired_time - TimerManager.GameTime();
            this.m_ui_container[trans]["remove_status"]["expired_time_lb"].text = DocmData.GetEscLabel(25043, Util.SecToDHMS(time_lft));
            this.m_ui_container[trans]["profit_desc"].active = true;
        }
        else if (goods.m_status == 2)
        {
            this.m_ui_container[trans]["status_tab_group"]["claim_profit_status"].SetTab();
            // The last argument is true only when the buyer has an alliance nick.
            string buyer_name = DataUtil.GetFullUserName(goods.m_buyer_name, goods.m_buyer_ksid, goods.m_buyer_al_nick, !string.IsNullOrEmpty(goods.m_buyer_al_nick));
            this.m_ui_container[trans]["buyer_btn"].text = DocmData.GetEscLabel(25045, buyer_name);
            this.m_ui_container[trans]["profit_desc"].active = true;
        }
        else if (goods.m_status == 1)
        {
            this.m_ui_container[trans]["status_tab_group"]["recycle_status"].SetTab();
            this.m_ui_container[trans]["profit_desc"].active = false;
        }
    }

    private void UpdateGoodsExpiredTime()
    {
        // Stops the timer once the page is hidden, so it does not keep running in the background.
        if (!m_ui_container["my_trade_page"].active)
        {
            this.CancelInvoke("UpdateGoodsExpiredTime");
            return;
        }
        // Only rows that currently exist are updated; each reads its goods from the model by the
        // id in its name.
        List<Transform> trans_list = this.m_goods_inst.GetTransfromList();
        for (int i = 0; i < trans_list.Count; i++)
        {
            Transform trans = this.m_ui_container[trans_list[i]].transform;
            List<string> param_list = Util.GetParamList(trans.name);
            long goods_id = 0L;
            if (param_list.Count > 0 && long.TryParse(param_list[0], out goods_id))
            {
                Goods tmp = TradeFairModel.GetGoodsById(goods_id, 1);
                if (tmp.m_status == 0)
                {
                    long time_lft = tmp.m_expired_time - TimerManager.GameTime();
                    // With expiry 100 and game time 101, time_lft is -1, so the timer stops and a
                    // refresh is broadcast, and that refresh starts it again.
                    if (time_lft >= 0L)
                    {
                        this.m_ui_container[trans]["remove_status"]["expired_time_lb"].text = DocmData.GetEscLabel(25043, Util.SecToDHMS(time_lft));
                    }
                    else
                    {
                        this.CancelInvoke("UpdateGoodsExpiredTime");
                        MsgManager.Broadcast(MsgHelper.Action("MyTrade", "action_refresh"), null);
                    }
                }
            }
        }
    }

    [DebuggerHidden]
    private IEnumerator iwi(Hashtable map)
    {
        // Returns the base open iterator so view_open can start it as a coroutine.
        return base.view_open(map);
    }
}
