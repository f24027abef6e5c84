/*
 * Lets the player set a unit price and a quantity for one owned item and place it on the trading
 * market. view_init reads the price and quantity limits from basic factors and wires both input
 * fields. view_open takes the item and the market type from the open parameters, then fills in the
 * default price, the item details, the quantity buttons and the expected profit, in that order,
 * because the defaults feed the later steps. Live edits and submits clamp each field into its
 * limits and recompute the profit. The place button sends m_unit_price and m_goods_num to the
 * server and closes the window whatever the reply.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;


public class EditGoodsInfoView : WindowBaseView
{
    
    private UIPlayTween m_play_tween;

	/// <summary>
	/// Passed straight into the put-on request and replaced from the open parameters on every
	/// view_open.
	/// </summary>
	private int m_market_type = 0;
    //商品单价
    private long m_unit_price = 0;
    //商品出售数量
    private int m_goods_num = 0;
    //收益数量
    private long m_profit = 0;
    //单价最小限额
    int min_price;

    //单价最大限额
    int max_price;

    //最小出售数量
    int min_num;

    //最大出售数量
    int max_num;
    //物品信息
    private Matter m_matter = new Matter();
    private GameBaseData.TradingPit game_data = new GameBaseData.TradingPit();

    public EditGoodsInfoView()
        : base()
    {

    }

    /// <summary>
    /// The live change and the input callback share one handler that clamps while typing; submit
    /// and cancel share another that also fills a blank field with the minimum. EventDelegate.Set
    /// replaces any handlers already on onSubmit instead of adding to them.
    /// </summary>
    public override void view_init(Hashtable hash_param)
    {
        m_play_tween = m_trans.GetComponent<UIPlayTween>();
        m_play_tween.tweenTarget = m_trans.gameObject;

        min_price = GameData.GetBasicFactor((int)TradingPitFactorType.SINGLE_PRICE_MIN);
        max_price = GameData.GetBasicFactor((int)TradingPitFactorType.SINGLE_PRICE_MAX);
        min_num = GameData.GetBasicFactor((int)TradingPitFactorType.SINGLE_QTY_MIN);
        max_num = GameData.GetBasicFactor((int)TradingPitFactorType.SINGLE_QTY_MAX);


        m_ui_container["unit_price_input"].inputCallBack = UnitPriceInputCallback;
        m_ui_container["unit_price_input"].inputChange = UnitPriceInputCallback;
        EventDelegate.Set(m_ui_container["unit_price_input"].input.onSubmit, UnitPriceOnSubmitCallback);
        m_ui_container["unit_price_input"].inputCancel = UnitPriceOnSubmitCallback;

        m_ui_container["goods_num_input"].inputCallBack = GoodsNumInputCallback;
        m_ui_container["goods_num_input"].inputChange = GoodsNumInputCallback;
        EventDelegate.Set(m_ui_container["goods_num_input"].input.onSubmit, GoodsNumOnSubmitCallback);
        m_ui_container["goods_num_input"].inputCancel = GoodsNumOnSubmitCallback;
    }

    public override IEnumerator view_open(Hashtable hash_param)
    {
        // The base open runs as its own coroutine and is not awaited, so the rest of this method
        // continues in the same frame.
        StartCoroutine(base.view_open(hash_param));

        UiUtil.SetClickable(m_trans, true);
        m_ui_container[m_trans].active = true;
        m_play_tween.Play(true);
        // The item has to be set before SetDefaultInput and SetNumInfo, which read its NPC price
        // and its owned count.
        m_matter = (Matter)hash_param["matter"];
		m_market_type = (int)hash_param[ "market_type"];
        m_ui_container["frame_front_bg"].icon = DataUtil.GetIconName((int)ButtonIconType.ICON_CATEGORY.ICON_CATEGORY_BG, (int)IconBgType.ICON_BACKGROUND.ICON_BACKGROUND_BROWN);
        // The defaults set m_unit_price and m_goods_num, which SetNumInfo and SetProfitRoot then
        // display.
        SetDefaultInput();
        SetGoodsInfo();
        SetNumInfo();
        SetProfitRoot();
        yield break;
    }


    public override IEnumerator view_close(Hashtable hash_param)
    {
        // Without a tween the root is hidden at once; otherwise the tween plays backwards.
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

    /// <summary>
    /// No clamp happens here; the upper bound depends on SetNumInfo showing the cant_plus_btn tab
    /// once m_goods_num reaches min(max_num, owned count).
    /// </summary>
    private void view_can_plus_btn(Hashtable hash_param)
    {
        m_goods_num++;
        SetNumInfo();
    }

    /// <summary>
    /// Likewise depends on SetNumInfo showing cant_minus_btn at or below min_num.
    /// </summary>
    private void view_can_minus_btn(Hashtable hash_param)
    {
        m_goods_num--;
        SetNumInfo();
    }

    private IEnumerator view_place_btn(Hashtable hash_param)
    {
		int reward_type = TradeFairModel.MatterTypeToRewardType(m_matter.m_matter_type);
        // The fifth argument is sent as 0, and price and count go out exactly as currently stored.
        MdNetParam mdnp = TradeFairModel.RequestGoodsPutOn(m_market_type, reward_type, m_matter.m_id, m_goods_num, 0, m_unit_price);

        yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));

        int err_code = NetProtocol.GetErrCode(mdnp);

        if (err_code == 0)
        {
            MsgManager.Broadcast(MsgHelper.Action("SellGoodsSuccess", "action_open"), null);
        }
        // The window closes on success and on every error code; only a zero code also opens the
        // sale-success window.
        MsgManager.Broadcast(MsgHelper.Action("EditGoodsInfo", "action_close"), null);
    }

    private void SetDefaultInput()
    {
        // The sell default factor is scaled by 0.0001 and added as a markup on the NPC price: a
        // factor of 500 gives 0.05, so an NPC price of 200 becomes round(200 × 1.05) = 210. This
        // default is not clamped to min_price or max_price.
        float basic_unit_price = GameData.GetBasicFactor((int)TradingPitFactorType.SELL_DEF) * 0.0001f;
		m_unit_price = (long)Mathf.Round((float)m_matter.m_npc_price *(1f + basic_unit_price));
        m_ui_container["unit_price_input"].input.value = Util.LongValueToCommaString(m_unit_price);

        // Quantity starts at min_num regardless of the owned count.
        m_goods_num = min_num;
        m_ui_container["goods_num_input"].input.value = Util.LongValueToCommaString(m_goods_num);
    }

    private void SetGoodsInfo()
    {
        m_ui_container["icon"].icon = m_matter.m_icon_name;
        m_ui_container["quality_icon"].icon = m_matter.m_quality_icon;
        // The label arguments are packed into one string joined with &, here the level followed by
        // the name.
        m_ui_container["goods_name"].text = DocmData.GetEscLabel((int)LB_TYPE.LB_FRONT_L_WHITE, m_matter.m_level + "&" + m_matter.m_name);
        m_ui_container["own_num_desc"].text = DocmData.GetEscLabel((int)MessageType.CAN_TRADE_NUM, Util.LongValueToCommaString(m_matter.m_num));
		// Fills game_data by reference. If that fails, the validity time, currency icons and fee
		// texts keep whatever they showed before, and only an error is logged.
		if (GameData.TryGetTradingPit (ref game_data)) {
			m_ui_container ["left_time_lb"].text = DocmData.GetEscLabel ((int)MessageType.TRADE_VALID_TIME, Util.SecToDHMS (game_data.valid_period));
			m_ui_container ["profit_root"] ["currency_icon"].icon = DataUtil.GetIconName ((int)ButtonIconType.ICON_CATEGORY.ICON_CATEGORY_ITEM, (int)ItemType.RESOURCE.RESOURCE_5);

			m_ui_container ["place_btn"] ["currency_icon"].icon = DataUtil.GetIconName ((int)ButtonIconType.ICON_CATEGORY.ICON_CATEGORY_ITEM, (int)ItemType.RESOURCE.RESOURCE_5);
			m_ui_container ["place_btn"] ["fee_lb"].text = Util.LongValueToCommaString (game_data.service_fee);
			// The hint uses the rate at a 0.01 scale and rounds it to an int, so a
			// transaction_rate of 500 shows 5. SetProfitRoot applies the same rate at a 0.0001
			// scale.
			int transition_fee = Mathf.RoundToInt (game_data.transaction_rate * 0.01f);
			string service_fee = Util.LongValueToCommaString (game_data.service_fee);
			m_ui_container ["hint_root"] ["hint_desc"].text = DocmData.GetEscLabel ((int)MessageType.TRADE_TIPS, transition_fee + "&" + service_fee);
		} else {
			Debug.LogError ("game_trading_pit loading error");
		}
    }

    void SetNumInfo()
    {
        m_ui_container["goods_num_input"].input.value = Util.LongValueToCommaString(m_goods_num);
        if (m_goods_num <= min_num)
        {
            m_ui_container["minus_btn_tab_group"]["cant_minus_btn"].SetTab();
        }
        else
        {
            m_ui_container["minus_btn_tab_group"]["can_minus_btn"].SetTab();
        }
        // The ceiling is the smaller of the configured maximum and the owned count: with max_num
        // 99 and 30 owned, plus is disabled from 30 on.
        if (m_goods_num >= Mathf.Min(max_num, m_matter.m_num))
        {
            m_ui_container["plus_btn_tab_group"]["cant_plus_btn"].SetTab();
        }
        else
        {
            m_ui_container["plus_btn_tab_group"]["can_plus_btn"].SetTab();
        }
    }

    void SetProfitRoot()
    {
		if (GameData.TryGetTradingPit (ref game_data)) {
			// The fee fraction is taken off the gross. A rate of 500 keeps 1 - 0.05 = 0.95, so a
			// price of 210 with a count of 10 shows round(2100 × 0.95) = 1995.
			float transition_fee = 1 - (float)game_data.transaction_rate * 0.0001f;
			long temp = (long)Mathf.Round (m_unit_price * m_goods_num * transition_fee);
			m_ui_container ["profit_root"] ["profit_lb"].text = Util.LongValueToCommaString (temp);
		} else {
			Debug.LogError ("game_trading_pit loading error");
		}
    }

    void UnitPriceInputCallback()
    {
        int price_min = min_price;
        int price_max = max_price;
        long temp = min_price;
        string str_unit_price = m_ui_container["unit_price_input"].input.value;
        // Starting from 0 means a blank field leaves the price at 0, and the profit shows 0 until
        // a submit.
        m_unit_price = 0;
        if (!string.IsNullOrEmpty(str_unit_price))
        {
            temp = Util.CommaStringToLongValue(str_unit_price);
            // The parsed value is cast to int, clamped into [min_price, max_price] and written
            // back with commas, so typing 12345 shows 12,345 when it is in range.
            m_unit_price = Mathf.Clamp((int)temp, price_min, price_max);
            m_ui_container["unit_price_input"].input.value = Util.LongValueToCommaString(m_unit_price);
        }
        SetProfitRoot();
    }

    void GoodsNumInputCallback()
    {
        int num_min = min_num;
        int num_max = Mathf.Min(max_num, m_matter.m_num);
        int temp = num_min;
        string str_goods_num = m_ui_container["goods_num_input"].input.value;
        // A blank field leaves the count at 0 and the plus and minus tabs unchanged, since
        // SetNumInfo runs only for a non-empty value.
        m_goods_num = 0;
        if (!string.IsNullOrEmpty(str_goods_num))
        {
            temp = (int)Util.CommaStringToLongValue(str_goods_num);
            // Typing 1,000 with a ceiling of 30 clamps to 30, and SetNumInfo rewrites the field to
            // match.
            m_goods_num = Mathf.Clamp(temp, num_min, num_max);
            SetNumInfo();
        }
        SetProfitRoot();
    }

    void UnitPriceOnSubmitCallback()
    {
        int price_min = min_price;
        int price_max = max_price;
        long temp = min_price;
        string str_unit_price = m_ui_container["unit_price_input"].input.value;
        // On submit or cancel a blank field falls back to min_price, and the field is always
        // rewritten, unlike in the live handler.
        m_unit_price = min_price;
        if (!string.IsNullOrEmpty(str_unit_price))
        {
            temp = Util.CommaStringToLongValue(str_unit_price);
            m_unit_price = Mathf.Clamp((int)temp, price_min, price_max);
        }
        m_ui_container["unit_price_input"].input.value = Util.LongValueToCommaString(m_unit_price);
        SetProfitRoot();
    }

    void GoodsNumOnSubmitCallback()
    {
        int num_min = min_num;
        int num_max = Mathf.Min(max_num, m_matter.m_num);
        int temp = num_min;
        string str_goods_num = m_ui_container["goods_num_input"].input.value;
        // A blank field falls back to min_num, and SetNumInfo runs in every case so the field and
        // the buttons match the stored count.
        m_goods_num = min_num;
        if (!string.IsNullOrEmpty(str_goods_num))
        {
            temp = (int)Util.CommaStringToLongValue(str_goods_num);
            m_goods_num = Mathf.Clamp(temp, num_min, num_max);
        }
        SetNumInfo();
        SetProfitRoot();
    }
}
