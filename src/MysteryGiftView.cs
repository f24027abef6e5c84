/*
 * Shows the mystery gift from MysteryGiftCtl. Status 0 counts down to m_end_time and turns
 * collectable at or after it. Statuses 1 and 2 share one layout and differ only in whether the
 * set-account or the collect button is shown. Two TabGroups switch between the three action tabs
 * and the two images. Collecting grays the window and puts one loading animation in m_load_anim.
 * Reset and open remove it, and a successful collect plays the collect effect and closes the
 * window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MysteryGiftView : WindowBaseView
{
    private UIPlayTween m_play_tween;
    private MysteryGift m_mystery_gift;
    private const BUTTON_TYPE m_cur_btn_type = BUTTON_TYPE.COLLECT_MYSTERY_GIFT;
    /// <summary>
    /// Holds at most one loading animation. CleanLoadAnim destroys it without nulling the field,
    /// and Unity's == treats a destroyed object as null, so a second clean does nothing.
    /// </summary>
    private GameObject m_load_anim;
    /// <summary>
    /// Switches between can_collect_tab, not_collect_tab and set_acc_tab.
    /// </summary>
    private TabGroup m_tab_group = new TabGroup();
    /// <summary>
    /// Switches between collect_img and uncollect_img.
    /// </summary>
    private TabGroup m_img_tab_group = new TabGroup();

    public MysteryGiftView()
    {
    }

    public override void view_init(Hashtable map)
    {
        base.view_init(map);
        this.m_play_tween = this.m_trans.GetComponent<UIPlayTween>();
        this.m_ui_container.Prepare(new string[]
    {
	    "collect_rest_time",
	    "collect_img",
	    "uncollect_img",
	    "collect_desc",
	    "can_collect_tab",
	    "beauty_bg",
	    "can_not_collect_tab",
	    "mysterious_girl"
    });
        this.m_tab_group.AddTab(this.m_ui_container["can_collect_tab"].transform);
        this.m_tab_group.AddTab(this.m_ui_container["not_collect_tab"].transform);
        this.m_tab_group.AddTab(this.m_ui_container["set_acc_tab"].transform);
        this.m_img_tab_group.AddTab(this.m_ui_container["collect_img"].transform);
        this.m_img_tab_group.AddTab(this.m_ui_container["uncollect_img"].transform);
    }

    public override IEnumerator view_open(Hashtable map)
    {
        this.m_mystery_gift = (MysteryGift)map["gift"];
        // For an invalid gift the open does nothing, so the window stays hidden.
        if (!this.m_mystery_gift.m_is_valid)
        {
            yield break;
        }
        Util.SetActive(this.m_trans, true);
        this.m_play_tween.Play(true);
        this.SetMysteryGiftDetail();
        // Keeps the buttons gray if a collect request is still pending when the window opens, then
        // removes any leftover loading animation.
        RestoreGrayColor[] grays = this.m_trans.GetComponentsInChildren<RestoreGrayColor>();
        this.SetGrayBtn(grays);
        this.CleanLoadAnim();
        yield break;
    }

    private void view_refresh_gift(Hashtable map)
    {
        this.m_mystery_gift = (MysteryGift)map["gift"];
        if (this.m_mystery_gift.m_is_valid)
        {
            this.SetMysteryGiftDetail();
        }
    }

    private void SetMysteryGiftDetail()
    {
        // Cancelled before every status setup, so at most one countdown runs; only the waiting
        // branch of status 0 starts it again.
        this.CancelInvoke("RefreshMysteryBoxTimeLeft");
        // Other status values leave the display as it was, with the timer stopped.
        switch (this.m_mystery_gift.m_status)
        {
            case 0:
                this.SetNoramlStatus();
                break;
            case 1:
                this.SetAccStatus();
                break;
            case 2:
                this.SetAccStatus();
                break;
        }
    }

    private void SetNoramlStatus()
    {
        long lfp_time = this.m_mystery_gift.m_end_time - TimerManager.GameTime();
        // With end time 1000 and game time 995 there are 5 seconds left, so the countdown shows;
        // at 1000 or later the reward becomes collectable.
        if (lfp_time <= 0L)
        {
            this.m_img_tab_group.SetTab(this.m_ui_container["collect_img"].transform);
            this.m_tab_group.SetTab(this.m_ui_container["can_collect_tab"].transform);
            this.m_ui_container["box_img"].icon = GameData.GetMysteryGiftRes(2);
            if (this.m_mystery_gift.m_reward.m_type == 1)
            {
                // Reward type 1 uses a fixed icon name instead of the reward's own.
                this.m_ui_container["collect_img"].icon = "72-1";
            }
            else
            {
                this.m_ui_container["collect_img"].icon = this.m_mystery_gift.m_reward.m_icon_name;
            }
            this.m_ui_container["collect_desc"].text = m_mystery_gift.m_reward.m_name + " " + DocmData.GetEscLabel(48, Util.LongValueToCommaString(m_mystery_gift.m_reward.m_num));
            this.m_ui_container["collect_img"].transform.localPosition = new Vector3(2f, 99f, 0f);
            this.m_ui_container["uncollect_img"].active = false;
        }
        else
        {
            this.m_img_tab_group.SetTab(this.m_ui_container["uncollect_img"].transform);
            this.m_ui_container["uncollect_img"].icon = GameData.GetMysteryGiftRes(1);
            this.m_tab_group.SetTab(this.m_ui_container["not_collect_tab"].transform);
            this.m_ui_container["collect_img"].transform.localPosition = new Vector3(2f, 99f, 0f);
            // The first tick comes almost at once, so the label fills right away, then it updates
            // every second.
            this.InvokeRepeating("RefreshMysteryBoxTimeLeft", 0.01f, 1f);
        }
    }

    private void SetAccStatus()
    {
        this.m_img_tab_group.SetTab(this.m_ui_container["collect_img"].transform);
        this.m_tab_group.SetTab(this.m_ui_container["set_acc_tab"].transform);
        this.m_ui_container["acc_bg_img"].active = true;
        this.m_ui_container["acc_bg_img"].icon = DataUtil.GetIconName(1001, 8);
        this.m_ui_container["acc_bg_img"].MakePixelPerfect();
        this.m_ui_container["acc_bg"].icon = DataUtil.GetIconName(1000, 102);
        this.m_ui_container["acc_bg"].MakePixelPerfect();
        if (this.m_mystery_gift.m_reward.m_type == 1)
        {
            this.m_ui_container["collect_img"].icon = "72-1";
        }
        else
        {
            this.m_ui_container["collect_img"].icon = this.m_mystery_gift.m_reward.m_icon_name;
        }
        this.m_ui_container["box_img"].icon = DataUtil.GetIconName(1000, 123);
        // The account layout places the reward image higher than the status 0 layout does.
        this.m_ui_container["collect_img"].transform.localPosition = new Vector3(0f, 165f, 0f);
        this.m_ui_container["gems_desc"].text = m_mystery_gift.m_reward.m_name + " " + DocmData.GetEscLabel(48, " " + Util.LongValueToCommaString(m_mystery_gift.m_reward.m_num));
        this.m_ui_container["acc_title_lb"].text = DocmData.GetEscLabel(62070, Util.LongValueToCommaString(this.m_mystery_gift.m_reward.m_num));
        this.m_ui_container["uncollect_img"].active = false;
        // Status 1 shows the set-account button; status 2 shows the collect button inside the same
        // tab.
        if (this.m_mystery_gift.m_status == 1)
        {
            this.m_ui_container["set_acc_tab"]["set_acc_btn"].active = true;
            this.m_ui_container["set_acc_tab"]["can_collect_btn"].active = false;
        }
        else
        {
            this.m_ui_container["set_acc_tab"]["set_acc_btn"].active = false;
            this.m_ui_container["set_acc_tab"]["can_collect_btn"].active = true;
        }
    }

    private void RefreshMysteryBoxTimeLeft()
    {
        if (!this.m_ui_container[this.m_trans].active)
        {
            this.CancelInvoke("RefreshMysteryBoxTimeLeft");
            return;
        }
        long lfp_time = this.m_mystery_gift.m_end_time - TimerManager.GameTime();
        // Uses < 0 while SetNoramlStatus uses <= 0, so at 0 the label shows zero and the next tick
        // at -1 switches to the collectable tab and stops the timer.
        if (lfp_time < 0L)
        {
            this.SetMysteryGiftDetail();
        }
        else
        {
            // The remaining seconds are cast to int before formatting.
            this.m_ui_container["collect_rest_time"].text = Util.SecToDHMS((int)lfp_time);
            DataUtil.SetBtnInnerInfo(this.m_ui_container["time_left"].transform);
        }
    }

    public void view_can_collect_btn(Hashtable map)
    {
        Transform btn_trans = (Transform)map["button"];
        RestoreGrayColor[] grays = this.m_trans.GetComponentsInChildren<RestoreGrayColor>();
        RestoreGrayColor[] array = grays;
        for (int i = 0; i < array.Length; i++)
        {
            RestoreGrayColor gray = array[i];
            gray.SetGray();
        }
        // Measured before hiding the button so the loading animation takes its size and position.
        Bounds relative_bounds = NGUIMath.CalculateRelativeWidgetBounds(btn_trans);
        this.m_ui_container[btn_trans].active = false;
        GameObject obj = UiUtil.LoadWeadLoad(this.m_ui_container[btn_trans].parent, btn_trans.localPosition, relative_bounds);
        // Removes any earlier animation first, so only the new one is tracked.
        this.CleanLoadAnim();
        this.m_load_anim = obj;
    }

    private void CleanLoadAnim()
    {
        if (this.m_load_anim != null)
        {
            UnityEngine.Object.DestroyImmediate(this.m_load_anim);
        }
    }

    private void SetGrayBtn(RestoreGrayColor[] grays)
    {
        // Gray while a collect request is still pending, otherwise restore normal colours.
        if (NetParamCtlModel.IsWaitingForReq(BUTTON_TYPE.COLLECT_MYSTERY_GIFT))
        {
            RestoreGrayColor[] array = grays;
            for (int i = 0; i < array.Length; i++)
            {
                RestoreGrayColor gray = array[i];
                gray.SetGray();
            }
        }
        else
        {
            RestoreGrayColor[] array2 = grays;
            for (int j = 0; j < array2.Length; j++)
            {
                RestoreGrayColor gray2 = array2[j];
                gray2.Reset();
            }
        }
    }

    private IEnumerator view_reset_btn(Hashtable map)
    {
        SeqType seq_type = (SeqType)map["type"];
        // Colours come back only for a collect reset; the loading animation is removed for any
        // type.
        if (seq_type.m_type == BUTTON_TYPE.COLLECT_MYSTERY_GIFT)
        {
            RestoreGrayColor[] grays = this.m_trans.GetComponentsInChildren<RestoreGrayColor>();
            RestoreGrayColor[] array = grays;
            for (int i = 0; i < array.Length; i++)
            {
                RestoreGrayColor gray = array[i];
                gray.Reset();
            }
        }
        this.CleanLoadAnim();
        yield break;
    }

    private void view_success_callback(Hashtable map)
    {
        // The effect starts from can_collect_btn's position, then the window is closed through the
        // controller.
        this.PlayCollectEffect();
        MsgManager.Broadcast(MsgHelper.Action("MysteryGift", "action_close"), null);
    }

    private void view_fail_callback(Hashtable map)
    {
        // Shows again the collect button that view_can_collect_btn hid.
        this.m_ui_container["can_collect_btn"].active = true;
    }

    private void PlayCollectEffect()
    {
        Hashtable param_map = new Hashtable();
        Transform button = m_ui_container["can_collect_btn"].transform;
        List<Reward> show_award = new List<Reward>();
        show_award.Add(this.m_mystery_gift.m_reward);
        Vector3 start_position = UICameraManeger.GetInstance().GetUICamera().WorldToScreenPoint(button.position);
        CollectEffectParam param = EffectModel.GetSimpleCollectParam(start_position, show_award, null, default(Vector3), false);
        param_map.Add("collect_effect_parma", param);
        MsgManager.Broadcast(MsgHelper.Action("Effect", "action_collect_effect"), param_map);
    }

    public override IEnumerator view_close(Hashtable map)
    {
        if (this.m_play_tween != null)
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
}
