/*
 * Draws the bid window and keeps the chosen bid, m_favor_price, between a minimum and the fixed
 * cap m_max_price. The minimum is the start price when the lot has no bidder name. Otherwise it is
 * the current bid plus the lot's step m_delta, capped at m_max_price. The plus and minus buttons
 * move the price by m_delta with clamping, and typed input is parsed from comma format. SetPage
 * redraws the price, step and token labels and ends in SetBidPrice, which writes the price into
 * the input and switches the plus and minus sprites at the limits.
 */
using System.Collections;

using UnityEngine;

public class BlackMarketBidView : WindowBaseView
{
    private UIPlayTween m_play_tween;
    /// <summary>
    /// Widget names handed to m_ui_container.Prepare at init.
    /// </summary>
    private static readonly string[] needAddWidgetObj = new string[] { "main_page" };

    /// <summary>
    /// Color wrapper applied to the owned-token count when it is below the lot's requirement;
    /// COLOR_SUFFIX closes it.
    /// </summary>
    private static readonly string LABEL_COLOR = "[c][982D2D]";
    private static readonly string COLOR_SUFFIX = "[-][/c]";

    private long m_favor_price;
    private long m_min_bid_price;
    /// <summary>
    /// Upper bound for every bid. Both the minimum and the chosen price are clamped to it.
    /// </summary>
    private long m_max_price = 999999999;
    private BlackMarketAuctionItem m_item;

    public override void view_init (Hashtable hash_param)
    {
        base.view_init (hash_param);
        m_ui_container.Prepare (needAddWidgetObj);
        m_play_tween = m_trans.GetComponent<UIPlayTween> ();
        m_play_tween.tweenTarget = m_trans.gameObject;
        // Typing and value changes run InputCallBack. Submit and cancel run OnSubmitCallback,
        // which is where the minimum is enforced.
        m_ui_container["price_input"].inputCallBack = InputCallBack;
        m_ui_container["price_input"].inputChange = InputCallBack;
        EventDelegate.Set (m_ui_container["price_input"].input.onSubmit, OnSubmitCallback);
        m_ui_container["price_input"].inputCancel = OnSubmitCallback;
    }

    public override IEnumerator view_open (Hashtable hash_param)
    {
        UiUtil.SetClickable (m_trans, true);
        m_ui_container[m_trans].active = true;
        m_play_tween.Play (true);

        m_item = (BlackMarketAuctionItem)hash_param["auction_item"];
        // Example: a current bid of 1,000 with a step of 100 gives a minimum of 1,100. A lot with
        // no bidder name uses m_start_price as is.
        if (string.IsNullOrEmpty (m_item.m_uname)) {
            m_min_bid_price = m_item.m_start_price;
        } else {
            m_min_bid_price = m_item.m_bid_price + m_item.m_delta;
            m_min_bid_price = m_min_bid_price > m_max_price ? m_max_price : m_min_bid_price;
        }
        // The chosen price starts at the minimum, so the minus button opens in its _off sprite.
        m_favor_price = m_min_bid_price;
        SetPage ();
        yield break;
    }

    public override IEnumerator view_close (Hashtable hash_param)
    {
        BoxCollider box_collider = UiUtil.SetClickable (transform, false);
        if (box_collider != null) {
            box_collider.enabled = true;
        }

        // Without a tween the window is hidden directly. CancelInvoke then stops any Invoke
        // scheduled on this component.
        if (m_play_tween != null) {
            m_play_tween.Play (false);
        } else {
            m_ui_container[m_trans].active = false;
        }
        CancelInvoke ();
        yield break;
    }

    private void SetPage ()
    {
        int token_own = ItemModel.GetItemOwn (1661);
        string str_token_own = string.Empty;
        // Shows the start price until someone has bid, the same rule used to pick the minimum.
        long cur_price = string.IsNullOrEmpty (m_item.m_uname) ? m_item.m_start_price : m_item.m_bid_price;

        m_ui_container["cur_bid_price"].text = Util.LongValueToCommaString(cur_price);
        m_ui_container["information_lb"].text = DocmData.GetEscLabel(58011, Util.LongValueToCommaString(m_item.m_delta));

        // Owned tokens are shown plain when there are enough, otherwise wrapped in LABEL_COLOR.
        // Label 8 receives "owned&required" as its argument.
        if (token_own >= m_item.m_token_num) {
            str_token_own = token_own + string.Empty;
        } else {
            str_token_own = LABEL_COLOR + token_own + COLOR_SUFFIX;
        }
        m_ui_container["token_price"].text = DocmData.GetEscLabel (8,str_token_own+"&"+m_item.m_token_num);

        // Places each caption beside its background, and each background beside its value text,
        // with gaps of 10 and 6.
        UiUtil.SetWidgetLeftRight(m_ui_container["cur_bid_price_lb"].transform,m_ui_container["gem_bg"].transform,10f,true);
        UiUtil.SetWidgetLeftRight(m_ui_container["gem_bg"].transform,m_ui_container["cur_bid_price"].transform,6f,true);

        UiUtil.SetWidgetLeftRight(m_ui_container["token_lb"].transform,m_ui_container["token_bg"].transform,10f,true);
        UiUtil.SetWidgetLeftRight(m_ui_container["token_bg"].transform,m_ui_container["token_price"].transform,6f,true);

        SetBidPrice ();
    }

    private void SetBidPrice ()
    {
        m_ui_container["price_input"].input.value = Util.LongValueToCommaString(m_favor_price);

        // Sprites switch to the _off variants at the limits: plus at or above the cap, minus at or
        // below the minimum.
        string add_btn = (m_favor_price >= m_max_price) ? "btn_exp_or_energy_plus_off" : "btn_exp_or_energy_plus";
        string minus_btn = (m_favor_price <= m_min_bid_price) ? "btn_exp_or_energy_minus_off" : "btn_exp_or_energy_minus";
        m_ui_container["add_btn"].sprite = add_btn;
        m_ui_container["minus_btn"].sprite = minus_btn;
    }

    public void view_add_btn (Hashtable hash_param)
    {
        // Example: a price of 1,100 with a step of 100 becomes 1,200. A step that would pass
        // 999,999,999 stops at the cap.
        m_favor_price += m_item.m_delta;
        m_favor_price = (m_favor_price > m_max_price) ? m_max_price : m_favor_price;
        SetBidPrice ();
    }

    public void view_minus_btn (Hashtable hash_param)
    {
        // A step below the minimum snaps back to the minimum instead of going lower.
        m_favor_price -= m_item.m_delta;
        m_favor_price = (m_favor_price < m_min_bid_price) ? m_min_bid_price : m_favor_price;
        SetBidPrice ();
    }

    private void InputCallBack ()
    {
        string str_value = m_ui_container["price_input"].input.value;
        long price_value = m_min_bid_price;
        // While typing, the lower clamp is 0 rather than the minimum, so a value below the minimum
        // can stand until submit. An empty field sets the price to 0 without redrawing.
        m_favor_price = 0;
        if (!string.IsNullOrEmpty (str_value)) {
            price_value = Util.CommaStringToLongValue (str_value);
            m_favor_price = Util.ClampLongValue (price_value, 0, m_max_price);
            SetBidPrice ();
        }
    }

    private void OnSubmitCallback ()
    {
        string str_value = m_ui_container["price_input"].input.value;
        long price_value = m_min_bid_price;
        // On submit or cancel, an empty field resets to the minimum; any other value is clamped to
        // the range from the minimum to the cap. For example, "50" with a minimum of 1,100 becomes
        // 1,100.
        m_favor_price = m_min_bid_price;
        if (!string.IsNullOrEmpty (str_value)) {
            price_value = Util.CommaStringToLongValue (str_value);
            m_favor_price = Util.ClampLongValue (price_value, m_min_bid_price, m_max_price);
        }
        SetBidPrice ();
    }

    private void view_refresh (Hashtable hash_param)
    {
        // Takes the fresh lot sent by the controller's action_refresh and recomputes the minimum
        // from it before redrawing.
        m_item = (BlackMarketAuctionItem)hash_param["auction_item"];
        if (string.IsNullOrEmpty (m_item.m_uname)) {
            m_min_bid_price = m_item.m_start_price;
        } else {
            // As in view_open, this minimum is capped at m_max_price, and m_favor_price is
            // raised to it when it falls below.
            m_min_bid_price = m_item.m_bid_price + m_item.m_delta;
            m_min_bid_price = m_min_bid_price > m_max_price ? m_max_price : m_min_bid_price;
        }
        m_favor_price = (m_favor_price < m_min_bid_price) ? m_min_bid_price : m_favor_price;
        SetPage ();
    }

    private void view_refresh_token_root (Hashtable hash_param)
    {
        // token_own must be a boxed int, as action_refresh_token_root supplies. Only the token
        // label is redrawn, using the same coloring rule as SetPage.
        int token_own = (int)hash_param["token_own"];
        string str_token_own = string.Empty;
        if (token_own >= m_item.m_token_num) {
            str_token_own = token_own + string.Empty;
        } else {
            str_token_own = LABEL_COLOR + token_own + COLOR_SUFFIX;
        }
        m_ui_container["token_price"].text = DocmData.GetEscLabel (8,str_token_own+"&"+m_item.m_token_num);
    }
}
