/*
 * Controller for the mystery gift window. It reads the current gift from UserData on open and
 * refresh and passes it to the view under "gift". The collect button sends an asynchronous request
 * tagged COLLECT_MYSTERY_GIFT, and its success, failure and reset replies come back through the
 * prefixed listeners that the static Init registers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

public class MysteryGiftCtl : WindowBaseCtl
{
    private MysteryGift m_mystery_gift;
    /// <summary>
    /// Same button type the view checks when deciding whether to restore its buttons.
    /// </summary>
    private const BUTTON_TYPE m_cur_btn_type = BUTTON_TYPE.COLLECT_MYSTERY_GIFT;
    /// <summary>
    /// Starts true, is cleared on open and is set again on close.
    /// </summary>
    private bool m_window_closed = true;

    public MysteryGiftCtl()
    {
    }

    /// <summary>
    /// Static, so the reply listeners are registered without an instance.
    /// </summary>
    public static void Init()
    {
        MsgManager.AddListener(Const.ASY_REQ_PREFIX + MsgHelper.Action("MysteryGift", "action_reset_btn"), MsgHelper.Action("MysteryGift", "action_reset_btn"), false);
        MsgManager.AddListener(Const.ASY_REQ_PREFIX + MsgHelper.Action("MysteryGift", "action_success_callback"), MsgHelper.Action("MysteryGift", "action_success_callback"), false);
        MsgManager.AddListener(Const.ASY_REQ_PREFIX + MsgHelper.Action("MysteryGift", "action_fail_callback"), MsgHelper.Action("MysteryGift", "action_fail_callback"), false);
    }

    public override IEnumerator action_open(Hashtable map)
    {
        yield return base.StartCoroutine(this.iwj(map));
        // The gift is read again on each open, so the view sees its current status.
        this.m_mystery_gift = UserData.GetMysteryGift();
        this.AddParam(map, "gift", this.m_mystery_gift);
        this.m_window_closed = false;
        this.RenderView(map);
        yield break;
    }

    public IEnumerator action_can_collect_btn(Hashtable map)
    {
        // Set before the request; only the fail callback clears it in this controller.
        EffectModel.m_is_playing_tween = true;
        MdNetParam mdnp = UserData.RequestGetMystery();
        // Passing the button through lets view_can_collect_btn gray the window and put a loading
        // animation in its place.
        this.AddParam(map, "button", map["button"]);
        this.RenderView(map);
        mdnp.m_wait_time = 0.9f;
        // Success and failure each route to their own callback action; no extra map is sent.
        NetParamCtlModel.AsyncRequest(mdnp, this.m_cur_plugin, BUTTON_TYPE.COLLECT_MYSTERY_GIFT, (Transform)map["button"], MsgHelper.Action("MysteryGift", "action_success_callback"), null, MsgHelper.Action("MysteryGift", "action_fail_callback"), null);
        yield break;
    }

    private void action_success_callback(Hashtable map)
    {
        this.RenderView(map);
    }

    private void action_fail_callback(Hashtable map)
    {
        EffectModel.m_is_playing_tween = false;
        this.RenderView(map);
    }

    private IEnumerator action_reset_btn(Hashtable map)
    {
        SeqType seq_type = (SeqType)map["type"];
        this.AddParam(map, "type", seq_type);
        this.RenderView(map);
        yield break;
    }

    private void PlayCollectEffect(Hashtable map)
    {
        Hashtable param_map = new Hashtable();
        Transform button = (Transform)map["button"];
        List<Reward> show_award = new List<Reward>();
        show_award.Add(this.m_mystery_gift.m_reward);
        // The effect starts at the button's screen position, converted through the UI camera, and
        // shows the gift's single reward.
        Vector3 start_position = UICameraManeger.GetInstance().GetUICamera().WorldToScreenPoint(button.position);
        CollectEffectParam param = EffectModel.GetSimpleCollectParam(start_position, show_award, null, default(Vector3), false);
        param_map.Add("collect_effect_parma", param);
        MsgManager.Broadcast(MsgHelper.Action("Effect", "action_collect_effect"), param_map);
    }

    private IEnumerator action_refresh_gift(Hashtable map)
    {
        this.m_mystery_gift = UserData.GetMysteryGift();
        this.AddParam(map, "gift", this.m_mystery_gift);
        // An invalid gift closes the window, but the refresh is still rendered; the view then
        // skips the detail.
        if (!this.m_mystery_gift.m_is_valid)
        {
            MsgManager.Broadcast(MsgHelper.Action(this.m_cur_plugin, "action_close"), null);
        }
        this.RenderView(map);
        yield break;
    }

    public override IEnumerator action_close(Hashtable map)
    {
        // Cleared on open and set here before the close is rendered.
        this.m_window_closed = true;
        this.RenderView(map);
        yield break;
    }

    public IEnumerator action_close_btn(Hashtable map)
    {
        MsgManager.Broadcast(MsgHelper.Action(this.m_cur_plugin, "action_close"), null);
        yield break;
    }

    public IEnumerator action_set_acc_btn(Hashtable map)
    {
        // Closes this window, then opens the Account window.
        MsgManager.Broadcast(MsgHelper.Action(this.m_cur_plugin, "action_close"), null);
        MsgManager.Broadcast(MsgHelper.Action("Account", "action_open"), null);
        yield break;
    }

    [DebuggerHidden]
    private IEnumerator iwj(Hashtable map)
    {
        return base.action_open(map);
    }
}
