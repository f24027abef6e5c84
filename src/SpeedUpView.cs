/*
 * Shows the speed-up window for one action: a vertical, camera-scrolled list of item rows, each
 * set to a free, use, buy or unavailable state, plus a progress bar. view_open and
 * view_refresh_window read the action id, action type and item list from the map, then
 * SetItemListInfo rebuilds the rows and starts CheckTaskStatus, which runs every second. That
 * check refreshes the progress text, may switch to the free tab, or broadcasts a refresh or close.
 * A floating free header appears while the free row is scrolled out of the camera band. A button
 * press grays all buttons and shows a loading object until view_reset_btn restores them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// spped up view for action
/// </summary>
public
class SpeedUpView : WindowBaseView
{
    /// <summary>
    /// The play_tween.
    /// </summary>
    private
    UIPlayTween play_tween;
    
    
    /// <summary>
    /// The m_camera_scroll.
    /// </summary>
    private
    ScrollInfo m_camera_scroll = null;

    /// <summary>
    /// The m_free_tran.
    /// </summary>
    private
    Transform m_free_tran;

    /// <summary>
    /// The m_free_tran_lb.
    /// </summary>
    private
    Transform m_free_tran_lb;

    /// <summary>
    /// The m_camera_view.
    /// </summary>
    private
    CameraView m_camera_view = new CameraView ();

    /// <summary>
    /// The m_item_panel.
    /// </summary>
    private
    Transform m_item_panel;

    /// <summary>
    /// The m_obj_ins.
    /// </summary>
    private 
    ObjInstantian m_obj_ins = new ObjInstantian ();

    /// <summary>
    /// The m_free_root_uitrans.
    /// </summary>
    private
    UITransform m_free_root_uitrans;

    /// <summary>
    /// The m_camera_bc.
    /// </summary>
    private
    BoxCollider m_camera_bc;

    /// <summary>
    /// The m_free_tran_bounds.
    /// </summary>
    private
    Bounds m_free_tran_bounds;

    /// <summary>
    /// The m_status_camera.
    /// </summary>
    private
    CameraQueueObj m_status_camera = new CameraQueueObj ();

    /// <summary>
    /// The m_last_camera_pos.
    /// </summary>
    private
    Vector3 m_last_camera_pos = Vector3.zero;

    /// <summary>
    /// The m_camera_trans.
    /// </summary>
    private
    Transform m_camera_trans;

    /// <summary>
    /// The m_action_id.
    /// </summary>
    private
    long m_action_id = -1;
    /// <summary>
    /// The m_action_type.
    /// </summary>
    private
    int m_action_type = -1;
    /// <summary>
    /// The  m_speedup_tabgrp.
    /// </summary>
    private
    TabGroup m_speedup_tabgrp = new TabGroup ();
    
    /// <summary>
    /// The m_load_list.
    /// </summary>
    private
    Dictionary<BUTTON_TYPE, GameObject> m_load_list = new Dictionary<BUTTON_TYPE, GameObject> ();
    
    /// <summary>
    /// The m_cur_btn_type.
    /// </summary>
    private
    BUTTON_TYPE m_cur_btn_type;

    /// <summary>
    /// The m_item_list.
    /// </summary>
    private 
    List<Item> m_item_list;

    /// <summary>
    /// The LABEL_COLOR_1.
    /// </summary>
    private readonly
    string LABEL_COLOR_1 = "[f0eccd]";

    /// <summary>
    /// The LABEL_COLOR_2.
    /// </summary>
    private readonly
    string LABEL_COLOR_2 = "[bb5bdb]";

    /// <summary>
    /// The COLO r_ SUFFIX.
    /// </summary>
    private readonly
    string COLOR_SUFFIX = "[-]";
    /// <summary>
    /// The needAddWidgetObj.
    /// </summary>
    private static
    string[] needAddWidgetObj = {
        "speedup_list_root",
        "speedup_list_item",
        "speedup_progress_item",
        "speedup_item_root",
        "free_root",
        "title_desc",
        "speedup_item_header_pos_root",
        "speedup_item_content_pos_root"
    };
    /// <summary>
    /// view init.
    /// </summary>
    /// <param name="map">parameters.</param>
    public override
    void view_init(Hashtable map)
    {
        // The widget names in needAddWidgetObj are passed to the container before any of the
        // lookups below use those names.
        this.m_ui_container.Prepare(needAddWidgetObj);

        this.play_tween = this.m_trans.GetComponent<UIPlayTween> ();
        // Both tabs go into one group, so InitNormalSpeedupView can switch between them with a
        // single SetTab call.
        this.m_speedup_tabgrp.AddTab(this.m_ui_container["normal_tab"].transform);
        this.m_speedup_tabgrp.AddTab(this.m_ui_container["free_tab"].transform);
        // The list scrolls vertically; SetItemListInfo calls UpdateView on it after each rebuild.
        this.m_camera_view.Init (this.m_ui_container ["speedup_list_root"].transform, 
                                CameraView.ScrollDirection.Vertical);
        // Row pool under speedup_item_root; SetItemListInfo asks it for one row per item.
        this.m_obj_ins.Init (this.m_ui_container ["speedup_item_root"].transform, 222, 0, 1, false);
        
        // The ScrollInfo describes free_root and is passed to the camera manager both when the
        // special camera is taken and when it is returned in view_close.
        this.m_camera_scroll = new ScrollInfo ();
        this.m_camera_scroll.m_trans = this.m_ui_container["free_root"].transform;
        // Records free_root's starting local x as the parent offset.
        this.m_camera_scroll.m_parent_x_offset = this.m_camera_scroll.m_trans.localPosition.x;

        this.m_camera_trans = this.m_ui_container ["speedup_list_root_scroll_camera"].transform;
        // The size and center of this collider define the visible vertical band used by
        // IsFreeTransInView, and SetItemListInfo resizes it to the list area.
        this.m_camera_bc = m_camera_trans.GetComponent<BoxCollider> ();

        this.m_free_root_uitrans = this.m_ui_container ["free_root"];
        this.m_item_panel = this.m_ui_container["speedup_list_root"].transform;
        // Reset here; CameraMoveCallback stores the real camera position once the list is built.
        this.m_last_camera_pos = Vector3.zero;
    }

    /// <summary>
    /// view open.
    /// </summary>
    /// <param name="map">parameters.</param>
    public override
    IEnumerator view_open(Hashtable map)
    {
        Util.SetActive(this.m_trans, true);
        play_tween.Play(true);

        // Opening always starts with the SPEED_UP button type; it keys m_load_list and is what
        // SetGrayBtn and view_reset_btn match against.
        this.m_cur_btn_type = BUTTON_TYPE.SPEED_UP;

        // Both keys must be present as bools; unboxing a missing (null) entry to bool throws a
        // NullReferenceException.
        bool re_pos = (bool)map ["re_pos"];
        bool is_desc_order = (bool)map["is_desc_order"];
        // Only the sort button sprite follows is_desc_order; the row order comes from the item
        // list as given in the map.
        this.m_ui_container["reverse_order_btn"].sprite = is_desc_order ? "light_descend_btn" : "light_ascend_btn";
        // Must run before InitNormalSpeedupView, which builds rows from the m_item_list filled
        // here.
        this.GetHashParam (map);
        // Opens on the normal tab; CheckTaskStatus switches to the free tab later if the free
        // window has begun.
        this.InitNormalSpeedupView (false, re_pos);
        yield break;
    }

    /// <summary>
    /// Views the use item button.
    /// </summary>
    /// <param name="map">Map.</param>
    void view_use_item_btn (Hashtable map)
    {
        // The use, buy-and-use, instant, free and help handlers all do the same thing: gray the
        // buttons and show a loading marker at the pressed button.
        this.SetBtnGrayRequest (map);
    }

    /// <summary>
    /// Views the buy and use item button callback.
    /// </summary>
    /// <param name="map">Map.</param>
    void view_buy_and_use_item_btn_callback (Hashtable map)
    {
        this.SetBtnGrayRequest (map);
    }

    /// <summary>
    /// Views the instant button.
    /// </summary>
    /// <param name="map">Map.</param>
    void view_instant_btn (Hashtable map)
    {
        this.SetBtnGrayRequest (map);
    }

    /// <summary>
    /// Views the free button.
    /// </summary>
    /// <param name="map">Map.</param>
    void view_free_btn (Hashtable map)
    {
        this.SetBtnGrayRequest (map);
    }

    /// <summary>
    /// Views the help button.
    /// </summary>
    /// <param name="map">Map.</param>
    void view_help_btn (Hashtable map)
    {
        this.SetBtnGrayRequest (map);
    }

    /// <summary>
    /// Sets the button gray request.
    /// </summary>
    /// <param name="map">Map.</param>
    void SetBtnGrayRequest (Hashtable map)
    {
        // The map must carry the pressed button's Transform under "button".
        Transform btn = (Transform)map["button"];
        // Every RestoreGrayColor under the window is grayed, not just the pressed one;
        // view_reset_btn resets them all once the matching reply arrives.
        RestoreGrayColor[] grays = m_trans.GetComponentsInChildren<RestoreGrayColor>();
        foreach (RestoreGrayColor item in grays) 
        {
            item.SetGray();        
        }

        // Bounds are measured before the button is hidden, so the loading object can take its
        // place and size in the same parent.
        Bounds btn_bounds = NGUIMath.CalculateRelativeWidgetBounds(btn);
        m_ui_container[btn].active = false;
        GameObject load = UiUtil.LoadWeadLoad(m_ui_container[btn].parent, btn.localPosition, btn_bounds);
        
        // Dictionary.Add throws on a key already present, so the old loading entry for
        // m_cur_btn_type has to be cleaned before the new one is added.
        NetParamCtlModel.CleanLoadAnim(this.m_load_list, this.m_cur_btn_type);
        m_load_list.Add(this.m_cur_btn_type, load);
    }
    /// <summary>
    /// view close.
    /// </summary>
    /// <param name="map">parameters.</param>
    public override
    IEnumerator view_close(Hashtable map)
    {
        // With a tween the window plays backwards and waits 0.1 s before returning the special
        // camera taken in SetItemListInfo. Without one it is simply deactivated.
        if (this.play_tween != null) 
        {
            play_tween.Play(false);
            yield return new WaitForSeconds(0.1f);
            UICameraManeger.GetInstance().ReturnSpecialCamera (m_status_camera, m_camera_scroll);
        }
        else
        {
            Util.SetActive(this.m_trans, false);
        }
    }

    /// <summary>
    /// Sets the speed up item value.
    /// </summary>
    /// <param name="trans">Trans.</param>
    /// <param name="idx">Index.</param>
    private
    void SetSpeedUpItemValue (Transform trans, int idx)
    {
        // idx indexes both m_item_list and the pooled rows, which SetItemListInfo creates in the
        // same order.
        Item item = this.m_item_list [idx];
        this.m_ui_container [trans] ["icon"].icon = item.m_icon_name;
        // The item id, formatted by Util.AddParam, is prepended to the row's name, so the name
        // carries the item id.
        trans.name = Util.AddParam(item.m_id) + trans.name;

        // Looked up with action type -1 here, while CheckTaskStatus passes m_action_type.
        SpeedUpBase speed_up_base = SpeedUpModel.GetSpeedUpBase (this.m_action_id, -1);

        //set right part's status.
        if (item.m_own == -1) 
        {
            // m_own == -1 marks the free entry. Other values pick the state: any nonzero count
            // gives the use tab, 0 with m_is_show gives the buy tab, and 0 otherwise gives a use
            // tab with a disabled button.
            m_ui_container [trans] ["speedup_free_status"].SetTab ();
            
            long time_diff = speed_up_base.m_end_time - TimerManager.GameTime ();
            m_ui_container [trans] ["speedup_free_status"] ["desc"].text = item.m_desc;
            // Remembers the free row for the progress refresh and the floating header. If several
            // items have m_own == -1, the last one wins.
            this.m_free_tran = trans;
            // Type 0 means the free speed-up is available now. Otherwise desc2 counts down the
            // time left until it becomes free, for example 600 s remaining with m_free_time 300
            // shows 300 s.
            if (speed_up_base.m_speedup_type == 0) 
            {
                m_ui_container [trans] ["free_btn"].active = true;
                m_ui_container [trans] ["can_not_free_btn"].active = false;

                m_ui_container [trans] ["speedup_free_status"] ["desc1"].active = false;
                m_ui_container [trans] ["speedup_free_status"] ["desc2"].active = false;
            } 
            else 
            {
                m_ui_container [trans] ["free_btn"].active = false;
                m_ui_container [trans] ["can_not_free_btn"].active = true;
                m_ui_container [trans] ["speedup_free_status"] ["desc1"].text 
                    = DocmData.GetLabel (Label.L15011);
                m_ui_container [trans] ["speedup_free_status"] ["desc2"].text 
                    = Util.SecToDHMS (time_diff - speed_up_base.m_free_time);
                int vip_level = PlayerModel.GetSelfPlayerDetail().m_vip_level;
                // The description is replaced with the VIP text, which includes the level, or the
                // plain text, each showing the free time.
                if (VipModel.IsSelfVipActive())
                {
                    m_ui_container[trans]["speedup_free_status"]["desc"].text =
                              DocmData.GetEscLabel(EscLabel.E48014, vip_level.ToString() + "&" +
                                        Util.SecToString(speed_up_base.m_free_time));
                }
                else
                {
                    m_ui_container[trans]["speedup_free_status"]["desc"].text =
                              DocmData.GetEscLabel(EscLabel.E48015,
                                        Util.SecToString(speed_up_base.m_free_time));
                }
            }
        } 
        else if (item.m_own != 0) 
        {
            // Any nonzero owned count gets an active use button and a comma-formatted count, for
            // example 1200 shows as "1,200" inside label E48005.
            m_ui_container [trans] ["speedup_use_status"].SetTab ();
            m_ui_container [trans] ["speedup_use_status"] ["desc"].text = item.m_desc;
            m_ui_container [trans] ["use_item_btn"].active = true;
            m_ui_container [trans] ["can_not_use_item_btn"].active = false;
            m_ui_container [trans] ["own_num_label"].text 
                = DocmData.GetEscLabel (EscLabel.E48005, Util.LongValueToCommaString (item.m_own));
        } 
        else if (item.m_is_show) 
        {
            // Item not owned but sold: shows the buy state with its sale price.
            m_ui_container [trans] ["speedup_buy_status"].SetTab ();
            m_ui_container [trans] ["speedup_buy_status"] ["desc"].text = item.m_desc;
            m_ui_container [trans] ["gem_num_desc"].text 
                = Util.LongValueToCommaString (item.m_sale_price);
        } 
        else 
        {
            // Not owned and not sold: the use state is shown, but with the disabled button and a
            // count of 0.
            m_ui_container [trans] ["speedup_use_status"].SetTab ();
            m_ui_container [trans] ["speedup_use_status"] ["desc"].text = item.m_desc;
            m_ui_container [trans] ["use_item_btn"].active = false;
            m_ui_container [trans] ["can_not_use_item_btn"].active = true;
            m_ui_container [trans] ["own_num_label"].text 
                = DocmData.GetEscLabel (EscLabel.E48005, Util.LongValueToCommaString (item.m_own));
        }

        m_ui_container [trans] ["title"].text = item.m_name;

        // The loyalty line shows only for the two war action types and is hidden for every other
        // type.
        if (speed_up_base.m_action_type == (int)ACTION_TYPE.AT_BATTLE_WAR || 
            speed_up_base.m_action_type == (int)ACTION_TYPE.AT_STONE_WAR) 
        {
            m_ui_container[trans]["loyalty_desc"].active = true;
            long loyalty = SpeedUpModel.GetLoyaltyPointBySpeedupItem(item);
            m_ui_container[trans]["loyalty_desc"].text =
                      DocmData.GetEscLabel(EscLabel.E71107,
                                Util.LongValueToCommaString(loyalty));
        }
        else
        {
            m_ui_container[trans]["loyalty_desc"].active = false;
        }

        // The fresh row's buttons are grayed if a request for the current button type is still
        // pending; otherwise they are reset.
        RestoreGrayColor[] grays = trans.GetComponentsInChildren<RestoreGrayColor> ();
        SetGrayBtn (grays);
    }

    /// <summary>
    /// Inits the normal speedup view.
    /// </summary>
    /// <param name="force_free">If set to <c>true</c> force free.</param>
    private
    void InitNormalSpeedupView (bool force_free = false, bool re_pos = true)
    {
        // Both branches rebuild the list, so switching tabs always re-creates every row.
        if (force_free) 
        {
            m_speedup_tabgrp.SetTab(m_ui_container ["free_tab"].transform);
        } 
        else 
        {
            m_speedup_tabgrp.SetTab(m_ui_container ["normal_tab"].transform);
        }
        this.SetItemListInfo (re_pos);
    }

    /// <summary>
    /// Checks the wether need guide.
    /// </summary>
    /// <returns><c>true</c>, if wether need guide was checked, <c>false</c> otherwise.</returns>
    /// <param name="speed_up_base">Speed up base.</param>
    public
    bool CheckGuideRefreshWindow (SpeedUpBase speed_up_base)
    {
        // All four conditions must hold: a guide is running, the base is for this window's action,
        // its end time has passed (end minus now is 0 or less), and the window is active.
        bool need_refresh = false;
        if (GuideModel.IsGuideing () && 
            speed_up_base.m_action_id == this.m_action_id && 
            0 >= (speed_up_base.m_end_time - TimerManager.GameTime ()) &&
            Util.GetActive(m_trans.gameObject))
        {
            need_refresh = true;
        }
        return need_refresh;
    }

    /// <summary>
    /// Checks wether need close.
    /// </summary>
    /// <returns><c>true</c>, if wether need close was checked, <c>false</c> otherwise.</returns>
    public
    bool CheckNeedClose (SpeedUpBase speed_up_base)
    {
        // Any one condition is enough: the window is inactive, the time has run out (end equal to
        // now counts), the action differs, or the status no longer allows speed-up.
        bool need_close = false;
        if (!Util.GetActive(m_trans.gameObject)) 
        {
            need_close = true;
        }
        if (0 >= (speed_up_base.m_end_time - TimerManager.GameTime ())) 
        {
            need_close = true;
        }
        if (speed_up_base.m_action_id != m_action_id) 
        {
            need_close = true;
        }
        if (!SpeedUpModel.CanSpeedUp(speed_up_base.m_action_status))
        {
            need_close = true;
        }
        return need_close;
    }
    /// <summary>
    /// Checks the task status.
    /// </summary>
    public
    void CheckTaskStatus ()
    {
        // Polled once a second via InvokeRepeating from SetItemListInfo.
        SpeedUpBase speed_up_base 
            = SpeedUpModel.GetSpeedUpBase (this.m_action_id, this.m_action_type);
        // The guide refresh is checked before close because an expired timer satisfies both.
        // During a guide the window asks to be refreshed instead of closing.
        if (CheckGuideRefreshWindow (speed_up_base)) 
        {
            // The repeat is stopped here; SetItemListInfo starts it again when the refresh
            // rebuilds the list.
            CancelInvoke("CheckTaskStatus");
            Hashtable map = new Hashtable ();
            map.Add ("action_id", this.m_action_id);
            MsgManager.Broadcast (MsgHelper.Action("SpeedUp", "action_refresh_window"), map);
            return;
        }

        if (CheckNeedClose (speed_up_base)) 
        {
            CancelInvoke("CheckTaskStatus");
            // The close is broadcast with a null map.
            MsgManager.Broadcast (MsgHelper.Action("SpeedUp", "action_close"), null);
            return;
        }

        switch (speed_up_base.m_speedup_type) 
        {
            // Types 1 and 2 stay on the normal tab and rebuild only if it was switched away.
            case 1: //according to current action type whether can free speedup.
            case 2:
                if (!m_ui_container ["normal_tab"].active) 
                {
                    InitNormalSpeedupView ();
                }
                break;
            // Type 0 moves to the free tab once the action type allows it and the time left is
            // within m_free_time. For example, 299 s left with a 300 s limit switches, while 301 s
            // does not. The tab is only rebuilt when it is not already active.
            case 0: //according to time for free speedup.
                if (ActionModel.ActionCanFreeSpeedUp (speed_up_base.m_action_type) &&
                    speed_up_base.m_end_time - TimerManager.GameTime () 
                <= speed_up_base.m_free_time) 
                {
                    if (!this.m_ui_container ["free_tab"].active) 
                    {
                        InitNormalSpeedupView (true);
                    }
                }
                break;
            default:
                break;
        }
        // Runs every tick unless a refresh or close returned above.
        this.UpdateGemsAndProgress (speed_up_base);
    }

    /// <summary>
    /// Updates the gems and progress.
    /// </summary>
    /// <param name="speed_up_base">Speed up base.</param>
    public
    void UpdateGemsAndProgress (SpeedUpBase speed_up_base)
    {
        // Seconds left; CheckTaskStatus has already closed the window if this is 0 or less.
        long time_diff = speed_up_base.m_end_time - TimerManager.GameTime ();
        
        if (speed_up_base.m_speedup_type == 0) 
        {
            this.m_ui_container["free_tab"]["progress_bar"].text = Util.SecToDHMS(time_diff);
            // Fraction done is 1 - remaining/cost; for example 250 s left of a 1000 s cost gives
            // 0.75.
            this.m_ui_container["free_tab"].sliderValue 
                    = 1 - (float)time_diff / speed_up_base.m_cost_time;
        } 
        else 
        {
            this.m_ui_container["normal_tab"]["progress_bar"].text = Util.SecToDHMS(time_diff);
            this.m_ui_container["normal_tab"].sliderValue 
                    = 1 - (float)time_diff / speed_up_base.m_cost_time;
            // While a free row exists, its countdown to the free window is rewritten every tick.
            // desc1 and desc2 are then laid out again against desc with spacing 10, since their
            // text changes.
            if (this.m_free_tran != null) 
            {
                this.m_ui_container [this.m_free_tran] ["speedup_free_status"] ["desc1"].text 
                    = DocmData.GetLabel (Label.L15011);
                this.m_ui_container [this.m_free_tran] ["speedup_free_status"] ["desc2"].text 
                    = Util.SecToDHMS (time_diff - speed_up_base.m_free_time);
                
                UiUtil.SetWidgetUpDown (this.m_ui_container [this.m_free_tran] ["speedup_free_status"] ["desc"].transform,
                                        this.m_ui_container [this.m_free_tran] ["speedup_free_status"] ["desc1"].transform,
                                        10, true);
                UiUtil.SetWidgetUpDown (this.m_ui_container [this.m_free_tran] ["speedup_free_status"] ["desc"].transform,
                                        this.m_ui_container [this.m_free_tran] ["speedup_free_status"] ["desc2"].transform,
                                        10, true);
            }
        }
        // The floating header text is only kept current while the header is shown.
        if (m_free_root_uitrans.active) 
        {
            this.SetFreeTitleInfo (speed_up_base);
        }
    }

    /// <summary>
    /// Views the refresh window.
    /// </summary>
    /// <param name="map">Map.</param>
    public
    void view_refresh_window (Hashtable map)
    {
        // Reads the same keys as view_open but leaves the current tab as it is.
        GetHashParam (map);
        bool re_pos = (bool)map ["re_pos"];
        bool is_desc_order = (bool)map["is_desc_order"];
        m_ui_container["reverse_order_btn"].sprite = is_desc_order ? "light_descend_btn" : "light_ascend_btn";
        this.SetItemListInfo (re_pos);
    }

    /// <summary>
    /// Sets the item list info.
    /// </summary>
    /// <param name="re_pos">If set to <c>true</c> re position.</param>
    private 
    void SetItemListInfo (bool re_pos)
    {
        // The repeating check and all loading markers (BUTTON_TYPE.NONE) are cleared before rows
        // are rebuilt. The check restarts at the end of this method.
        CancelInvoke("CheckTaskStatus");
        NetParamCtlModel.CleanLoadAnim(m_load_list, BUTTON_TYPE.NONE);

        List<Transform> trans_list = new List<Transform> ();
        // Fills trans_list with one row per item; SetSpeedUpItemValue below relies on that count.
        m_obj_ins.Instantiate (this.m_item_list.Count, ref trans_list, re_pos);
        // Cleared so that only a free row from this list is tracked.
        this.m_free_tran = null;
        for (int i = 0; i < this.m_item_list.Count; i++) 
        {
            this.SetSpeedUpItemValue (trans_list[i], i);
        }

        Vector3 top_left_pos = m_ui_container ["speedup_list_root"] ["top_left"].transform.position;
        // With a free row, the progress item moves into the content root and the list's top edge
        // drops to free_pos. Without one, it sits in the header root and the top uses normal_pos.
        if (this.m_free_tran != null) 
        {
            this.m_ui_container ["speedup_progress_item"].parent 
                = this.m_ui_container ["speedup_item_content_pos_root"].transform;
            // The free row's desc1 and its bounds are cached here for IsFreeTransInView, which
            // runs whenever the camera moves.
            this.m_free_tran_lb = this.m_ui_container [this.m_free_tran] ["speedup_free_status"] ["desc1"].transform;
            this.m_free_tran_bounds = NGUIMath.CalculateRelativeWidgetBounds(m_free_tran_lb);
            top_left_pos.y = this.m_ui_container["free_pos"].transform.position.y; 
            this.m_ui_container ["speedup_progress_item"].selfActive = false;
            this.m_ui_container ["speedup_progress_item"].selfActive = true;
        } 
        else 
        {
            this.m_ui_container ["speedup_progress_item"].parent 
                = this.m_ui_container ["speedup_item_header_pos_root"].transform;
            top_left_pos.y = this.m_ui_container["normal_pos"].transform.position.y; 
        }
        // The progress item is recentred in whichever root it was just parented to.
        this.m_ui_container ["speedup_progress_item"].transform.localPosition = Vector3.zero;


        Transform top_left_trans = m_ui_container ["speedup_list_root"] ["top_left"].transform;
        Transform bottom_right_trans = m_ui_container ["speedup_list_root"] ["bottom_right"].transform;
        // The corners are placed before UpdateView, so the camera view uses the new list area.
        top_left_trans.position = top_left_pos;
        bottom_right_trans.position = m_ui_container ["br_pos"].transform.position;

        m_camera_view.UpdateView (re_pos, false, true);

        // The collider spans the two corners. For example, corners at y 300 and y -300 give a
        // height of 600, which IsFreeTransInView uses as the visible band.
        Vector3 camera_size = top_left_trans.localPosition - bottom_right_trans.localPosition;
        this.m_camera_bc.size = camera_size;

        // Decides header visibility for the new layout and records the camera position that Update
        // compares against.
        this.CameraMoveCallback ();

        // The handle is kept so view_close can give the same camera back.
        this.m_status_camera = UICameraManeger.GetInstance ().HandleSpeicialCamera (
                                this.m_ui_container ["status_camera"].transform, 
                                this.m_camera_scroll);
        // The first check runs after 0.01 s, then once per second.
        InvokeRepeating("CheckTaskStatus", 0.01f, 1.0f);
    }

    /// <summary>
    /// Gets the hash parameter.
    /// </summary>
    /// <param name="map">Map.</param>
    private 
    void GetHashParam (Hashtable map)
    {
        // action_id must be boxed as a long and speed_up as a SpeedUp. action_type is optional and
        // otherwise keeps its earlier value, starting at -1.
        this.m_action_id = (long)map ["action_id"];
        SpeedUp speedup = (SpeedUp)map ["speed_up"];
        if (map.ContainsKey ("action_type")) 
        {
            this.m_action_type = (int)map ["action_type"];
        }

        this.m_item_list = speedup.m_item_list;
    }

    /// <summary>
    /// Cameras the move callback.
    /// </summary>
    private
    void CameraMoveCallback () 
    {
        // Stored so Update only calls back after the camera moves more than 0.1.
        this.m_last_camera_pos = m_camera_trans.localPosition;
        // Without a free row there is nothing to pin, so the header stays hidden.
        if (this.m_free_tran == null) 
        {
            this.m_free_root_uitrans.active = false;
            return;
        }
        // The header is shown only while the free row's label is outside the camera band. Its text
        // is filled the moment it appears and kept current by UpdateGemsAndProgress.
        if (this.IsFreeTransInView ()) 
        {
            if (m_free_root_uitrans.active) 
            {
                m_free_root_uitrans.active = false;
                
            }
        } 
        else 
        {
            if (!m_free_root_uitrans.active) 
            {
                m_free_root_uitrans.active = true;
                SpeedUpBase speed_up_base = SpeedUpModel.GetSpeedUpBase (this.m_action_id, this.m_action_type);
                this.SetFreeTitleInfo (speed_up_base);
                
            }
        }
    }

    /// <summary>
    /// Sets the free title info.
    /// </summary>
    /// <param name="speed_up_base">Speed up base.</param>
    private 
    void SetFreeTitleInfo (SpeedUpBase speed_up_base)
    {
        // Time until the free window is remaining time minus m_free_time; for example, 500 s left
        // and 300 s free gives 200 s.
        long time_diff = speed_up_base.m_end_time - TimerManager.GameTime() - speed_up_base.m_free_time;
        string s;
        if (time_diff > 0) 
        {
            // A positive wait is shown as DHMS inside the E48016 text, with the inner value and
            // the whole line each wrapped in a color tag and closed by COLOR_SUFFIX.
            s = LABEL_COLOR_1 + DocmData.GetEscLabel (EscLabel.E48016, LABEL_COLOR_2 + Util.SecToDHMS (time_diff) + COLOR_SUFFIX) + COLOR_SUFFIX;
        } 
        else 
        {
            // Zero or less means the free window has begun, so a fixed label is shown.
            s = DocmData.GetLabel (Label.L48013);
        }
        m_free_root_uitrans ["title_desc"].text = s;
    }
    
    /// <summary>
    /// Whether the Trans is In view or not.
    /// </summary>
    private
    bool IsFreeTransInView ()
    {
        // Visible band: camera y plus collider center, plus or minus half the collider height. For
        // example, y 0, height 600 and center 0 give (-300, 300).
        float downArea = this.m_camera_trans.localPosition.y - 
                         this.m_camera_bc.size.y / 2 + m_camera_bc.center.y;
        float upArea = this.m_camera_trans.localPosition.y + 
                         this.m_camera_bc.size.y / 2 + m_camera_bc.center.y;
        // The label's top and bottom come from its cached bounds in its parent's space, with the
        // bottom raised by 3.
        float up = this.m_free_tran_bounds.extents.y + 
                         this.m_free_tran_lb.localPosition.y + m_free_tran_bounds.center.y;
        float down = -this.m_free_tran_bounds.extents.y + 
                         this.m_free_tran_lb.localPosition.y + m_free_tran_bounds.center.y + 3;
        Vector3 upPos = new Vector3 (0, up, 0);
        Vector3 downPos = new Vector3 (0, down, 0);
        // Both edges go to world space, then into the list root's space to compare with the band.
        upPos = m_free_tran_lb.parent.TransformPoint (upPos);
        downPos = m_free_tran_lb.parent.TransformPoint (downPos);

        upPos = m_item_panel.InverseTransformPoint (upPos);
        downPos = m_item_panel.InverseTransformPoint (downPos);
        up = upPos.y;
        down = downPos.y;

        // In view if either edge lies strictly inside the band. For example, edges 310 and 290
        // against (-300, 300) count as in view. A label taller than the band with both edges
        // outside counts as not in view.
        bool result = ((downArea < up && upArea > up) || (downArea < down && upArea > down));
        return result;
    }
    /// <summary>
    /// Update this instance.
    /// </summary>
    void Update ()
    {
        // Only movement above 0.1 triggers a visibility update, so the check doesn't run every
        // frame.
        if ((this.m_last_camera_pos - this.m_camera_trans.localPosition).magnitude > 0.1f) 
        {
            CameraMoveCallback();
        }
    }





    #region btn gray
    /// <summary>
    /// Sets the grey button.
    /// </summary>
    /// <param name="grays">Grays.</param>
    private void SetGrayBtn(RestoreGrayColor[] grays) 
    {
        // Grays the given buttons while a request of the current button type is pending; otherwise
        // restores them.
        if (NetParamCtlModel.IsWaitingForReq(this.m_cur_btn_type)) 
        {
            foreach (RestoreGrayColor item in grays) 
            {
                item.SetGray();
            }
        } 
        else 
        {
            foreach (RestoreGrayColor item in grays) 
            {
                item.Reset();
            }
        }
    }

    /// <summary>
    /// Views the reset button.
    /// </summary>
    /// <param name="map">Map.</param>
    IEnumerator view_reset_btn(Hashtable map) 
    {
        // The map's "type" must be a SeqType. The buttons are restored only if its type matches
        // the current button type.
        SeqType seqType = (SeqType)map["type"];
        if (this.m_cur_btn_type == seqType.m_type) 
        {
            // Inactive children are included, so a grayed button that was hidden meanwhile is also
            // reset.
            RestoreGrayColor[] grays = this.m_trans.GetComponentsInChildren<RestoreGrayColor>(true);
            foreach (RestoreGrayColor item in grays) 
            {
                item.Reset();
            }
            
            // The button hidden by SetBtnGrayRequest is shown again if the reply names it.
            if (seqType.m_btn != null) 
            {
                this.m_ui_container [seqType.m_btn].active = true;
            }
        }
        // The loading marker for the reply's type is cleaned even when the type didn't match.
        NetParamCtlModel.CleanLoadAnim(m_load_list, seqType.m_type);
        yield break;
    }
    #endregion
}
