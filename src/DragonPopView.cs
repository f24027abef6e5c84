/*
 * A dragon status popup window. view_init caches the child lookups and tween, and it must run
 * before view_open. view_open reads an int "status" from the map and uses it to build one of four
 * pages. Each page sets the background, the dragon icon, a status tab and a title, and the button
 * tab is chosen by whether status is 1. The unlocking page starts a timer that fires once a second
 * and redraws the countdown through SetConstructionTime. That timer stops once the action's end
 * time has passed or the unlocking page is no longer active. view_close turns off clicking and
 * either plays the tween in reverse or hides the root.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DragonPopView : WindowBaseView 
{
    /// <summary>
    /// Cached in view_init from the root transform. When it is null, view_open skips the animation
    /// and view_close hides the root directly.
    /// </summary>
    private UIPlayTween play_tween = null;

    private LevelHelpInfo m_help_info = new LevelHelpInfo();

    /// <summary>
    /// Replaced from the map each time the unlocking page opens, then read by every timer tick in
    /// SetConstructionTime.
    /// </summary>
    private ActionDetail m_building_action = new ActionDetail();

    public DragonPopView()
    {
    }

    public override void view_init(Hashtable map)
    {     
        base.view_init(map);
        // These child names are prepared before any of the page setters look them up through
        // m_ui_container.
        m_ui_container.Prepare(new string[]{"info_root", "btn_status_root", "title_desc", "dragon_msg", "dragon_icon", "dragon_status_root"});

        play_tween = m_trans.GetComponent<UIPlayTween>();
    }

    public override IEnumerator view_open(Hashtable map)
    {
        UiUtil.SetClickable(this.transform, true);
        Util.SetActive(m_trans, true);

        if (play_tween != null)
        {
            play_tween.Play(true);
        }
        // The cast unboxes, so the map must hold a boxed int under "status". Any value other than
        // 1 to 4 sets no page, but the button tab below is still chosen.
        int status = (int)map[(object)"status"];
        if (status == 1)
        {
            SetUnlockPage(map);
        }
        else if (status == 2)
        {
            SetSvrLockPage(map);
        }
        else if (status == 3)
        {
            SetCanUnlockPage(map);
        }
        else if (status == 4)
        {
            SetUnlockingPage(map);
        }

        // Only the unlocked page (status 1) gives focus to ok_btn. Every other status, including
        // unknown ones, uses anchor_topright.
        if (status == 1)
        {
            m_ui_container["btn_status_root"]["ok_btn"].SetTab();
        }
        else
        {
            m_ui_container["btn_status_root"]["anchor_topright"].SetTab();
        }


        yield break;
    }

    void SetUnlockPage(Hashtable map)
    {
        m_ui_container["big_bg"].icon = DataUtil.GetIconName(1001, 32);
        m_ui_container["dragon_icon"].icon = DataUtil.GetIconName(1001, 16);
        m_ui_container["dragon_status_root"]["unlock_dragon_status"].SetTab();
        m_ui_container["title_desc"].text = DocmData.GetLabel(64057);
    }

    void SetSvrLockPage(Hashtable map)
    {
        m_ui_container["big_bg"].icon = DataUtil.GetIconName(1001, 32);
        m_ui_container["dragon_icon"].icon = DataUtil.GetIconName(1001, 18);
        m_ui_container["dragon_status_root"]["svr_lock_dragon_status"].SetTab();
        m_ui_container["title_desc"].text = DocmData.GetLabel(64011);
    }

    void SetCanUnlockPage(Hashtable map)
    {
        UITransform dragon_page=m_ui_container["dragon_status_root"]["can_unlock_dragon_status"];
        dragon_page.SetTab();
        m_ui_container["big_bg"].icon = DataUtil.GetIconName(1001, 32);
        m_ui_container["dragon_icon"].icon = DataUtil.GetIconName(1001, 18);
        m_ui_container["title_desc"].text = DocmData.GetLabel(64011);
        // The map must carry a CheckRequirement under "check_result"; its require list, gem cost,
        // result code and time fill this page.
        CheckRequirement check_res = (CheckRequirement)map["check_result"];
        dragon_page["resource_req_list"].active = false;
        dragon_page["resource_req_list"].selfActive = true;
        // Counts the rows actually shown, so the slots fill with no gaps. For example, types [3,
        // 5, 0] fill slots 0 and 1, and the type-5 entry uses no slot.
        int enabled_index = 0;
        for(uint i=0;i<check_res.m_require_list.Count;i++)
        {
            Requirement req = check_res.m_require_list[(int)i];
            string current_slot = Util.AddParam(enabled_index) + "requirement_item";
            // Only requirement types 3, 6 and 0 get a row. All other types are passed over without
            // using a slot.
            if (req.m_type == 3 || req.m_type == 6 || req.m_type == 0)
            {
                UITransform item_trans = dragon_page["resource_req_list"][current_slot];
                item_trans.active = true;
                // The icon index comes from the position in the require list (i), while the slot
                // name comes from enabled_index. The two differ once any entry has been skipped.
                item_trans["item_icon_sp"].icon = DataUtil.GetIconName(ICON_TYPE.RESOURCE_MIN_ICON, (int)i);
                //用户当前资源大于需求资源
                if(req.m_meeted)
                {
                    // A met requirement shows own and required together in one escaped label,
                    // joined by "&". An unmet one puts own and "/required" in two labels, which
                    // SetWidgetLeftRight then lays out side by side.
                    item_trans["requirement_item_status"]["no_meet_status"].active=false;
                    item_trans["requirement_item_status"]["meet_status"]["item_resource_lb"].text = DocmData.GetEscLabel(8, Util.LongValueToString(req.m_own, 1, 0) + "&" + Util.LongValueToString(req.m_require, 1, 0));
                }
                else
                {
                    item_trans["requirement_item_status"]["meet_status"].active = false;
                    item_trans["requirement_item_status"]["no_meet_status"]["item_resource_lb"].text = Util.LongValueToString(req.m_own, 1, 0);
                    item_trans["requirement_item_status"]["no_meet_status"]["r_lb"].text = "/"+ Util.LongValueToString(req.m_require, 1, 0);
                    UiUtil.SetWidgetLeftRight(item_trans["requirement_item_status"]["no_meet_status"]["item_resource_lb"].transform, item_trans["requirement_item_status"]["no_meet_status"]["r_lb"].transform, 0f, true);
                }
                item_trans["item_icon_sp"].limit_relative_size=0.7f;
                enabled_index++;
                continue;
            }
        }
        // The gem price is written whatever the check result is.
        dragon_page["btn_status_root"]["instant_unlock_btn"]["gem_lb"].text = Util.LongValueToCommaString(check_res.m_max_gem_cost);
        // Results 1 and 2 show the lack-resources block. Result 0 shows the unlock block with its
        // duration. Any other code also shows lack-resources and logs an error.
        if (check_res.m_check_result== 1|| check_res.m_check_result== 2)
        {
            dragon_page["btn_status_root"]["can_unlock_status"].active = false;
            dragon_page["btn_status_root"]["lack_resources_status"].active = true;
        }
        else if(check_res.m_check_result== 0)
        {
            dragon_page["btn_status_root"]["can_unlock_status"].active = true;
            dragon_page["btn_status_root"]["lack_resources_status"].active = false;
            dragon_page["btn_status_root"]["can_unlock_status"]["time_lb"].text = Util.SecToDHMS(check_res.m_time);
        }
        else
        {
            dragon_page["btn_status_root"]["can_unlock_status"].active = false;
            dragon_page["btn_status_root"]["lack_resources_status"].active = true;
            Debug.LogError("Fuck Data!");
        }

    }
    void SetUnlockingPage(Hashtable map)
    {
        m_ui_container["dragon_status_root"]["unlocking_dragon_status"].SetTab();
        m_ui_container["big_bg"].icon = DataUtil.GetIconName(1001, 32);
        m_ui_container["dragon_icon"].icon = DataUtil.GetIconName(1001, 18);
        // The map must hold an ActionDetail under "action_detail".
        m_building_action = (ActionDetail)map["action_detail"];
        m_ui_container["title_desc"].text = DocmData.GetLabel(64011);
        // This draws once straight away, because the first InvokeRepeating call comes only after a
        // one-second delay.
        SetConstructionTime();
        // Cancelling first means that opening the page again does not add a second repeating
        // timer.
        CancelInvoke("UpdateUpgradingTime");
        InvokeRepeating("UpdateUpgradingTime", 1, 1);
    }

    bool SetConstructionTime()
    {
        Transform upgrading_page = m_ui_container["dragon_status_root"]["unlocking_dragon_status"].transform;
        bool level_end=false;
        // Remaining seconds are the end time minus the game time. For example, end 1000 and now
        // 940 give 60. Zero or less marks the action as finished.
        long id_time_pass = m_building_action.m_time_end - TimerManager.GameTime();
        if (id_time_pass <= 0)
        {
            level_end = true;
        }


        // Only one of the three status roots stays visible. Only the free case (0) also changes
        // the progress bar sprite.
        int b_type = ActionModel.GetActionButtonType(m_building_action);
        if (b_type == 0) //free
        {
            m_ui_container[upgrading_page]["speed_up_status_root"].active = false;
            m_ui_container[upgrading_page]["free_status_root"].active = true;
            m_ui_container[upgrading_page]["help_status_root"].active = false;
            m_ui_container[upgrading_page]["progress_bar"]["Foreground"].sprite= "progressbar_purple";
        }
        else if (b_type == 1) //help
        {
            m_ui_container[upgrading_page]["speed_up_status_root"].active = false;
            m_ui_container[upgrading_page]["free_status_root"].active = false;
            m_ui_container[upgrading_page]["help_status_root"].active = true;
        }
        else //speedup
        {
            m_ui_container[upgrading_page]["speed_up_status_root"].active = true;
            m_ui_container[upgrading_page]["free_status_root"].active = false;
            m_ui_container[upgrading_page]["help_status_root"].active = false;
        }



        m_ui_container[upgrading_page]["span_time"]["time_desc"].text = Util.SecToDHMS(id_time_pass);
        // Progress is 1 minus remaining divided by total. For example, cost 300 with 60 remaining
        // gives 0.8.
        m_ui_container[upgrading_page]["span_time"]["progress_bar"].sliderValue = 1.0f- (1.0f*id_time_pass) / m_building_action.m_time_cost;
        return level_end;
    }

    void UpdateUpgradingTime()
    {
        // Stops the timer when the unlocking page has been hidden, for example when another status
        // opened.
        if (!m_ui_container["dragon_status_root"]["unlocking_dragon_status"].active)
        {
            CancelInvoke("UpdateUpgradingTime");
        }
        // Stops once the action has ended. The tick that ends it still draws the final time and
        // progress.
        if (SetConstructionTime())
            CancelInvoke("UpdateUpgradingTime");
    }


    public override IEnumerator view_close(Hashtable map)
    {
        BoxCollider collider = UiUtil.SetClickable(this.transform, false);
        if (collider != null)
            collider.enabled = true;

        // With a tween, it plays in reverse and returns without hiding the root. Without one, the
        // root is hidden at once.
        if (play_tween != null)
        {
            play_tween.Play(false);
            yield break;
        }
        m_ui_container[m_trans].active = false;

        yield break;
    }
}
